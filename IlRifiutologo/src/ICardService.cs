/*
 * Declares a contract with one parameterless StartListening method; the implementing class
 * supplies all the behaviour.
 */
namespace IlRifiutologo
{
    public interface ICardService
    {
        void StartListening();
    }
}
