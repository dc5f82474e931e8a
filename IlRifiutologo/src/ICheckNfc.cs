/*
 * Declares a contract with two parameterless boolean queries and one parameterless void action,
 * all left to implementers.
 */
namespace IlRifiutologo
{
    public interface ICheckNfc
    {
        bool IsAvailable();

        bool IsEnabled();

        void OpenSettings();
    }
}
