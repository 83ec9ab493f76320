/*
 * Declares three ways to read one downloaded document: as a stream, as a string, or as bytes with
 * a file name.
 */
using System.Threading.Tasks;
using Fusillade;
using System.IO;

namespace FenleFen.Core
{
    public interface IFileService
    {
        Task<Stream> GetDocumentAsStreamAsync(string documentUrl, Priority priority = Priority.UserInitiated);
        Task<string> GetDocumentAsStringAsync(string documentUrl, Priority priority = Priority.UserInitiated);
        Task<FileDownload> GetDocumentBytesAsync(string documentUrl, Priority priority = Priority.UserInitiated);
    }
}
