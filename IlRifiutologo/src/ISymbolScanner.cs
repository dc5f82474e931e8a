/*
 * Declares a contract with an availability check and an asynchronous scan that takes a Stream.
 */
using System.IO;
using System.Threading.Tasks;

namespace IlRifiutologo
{
    public interface ISymbolScanner
    {
        bool IsAvailable();

        Task ScanAsync(Stream stream);
    }
}
