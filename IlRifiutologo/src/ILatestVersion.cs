/*
 * Declares version checks: a read-only installed version string plus three asynchronous operations
 * that return bool, string or nothing.
 */
using System.Threading.Tasks;

namespace IlRifiutologo
{
    public interface ILatestVersion
    {
        string InstalledVersionNumber { get; }

        Task<bool> IsUsingLatestVersion();

        Task<string> GetLatestVersionNumber();

        Task OpenAppInStore();
    }
}
