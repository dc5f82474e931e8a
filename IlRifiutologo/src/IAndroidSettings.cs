/*
 * Declares a contract with one parameterless method that returns nothing; implementers supply all
 * the behaviour.
 */
namespace IlRifiutologo
{
    public interface IAndroidSettings
    {
        void OpenDefaultSettings();
    }
}
