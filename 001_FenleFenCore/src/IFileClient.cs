/*
 * Declares the raw file transport: fetching a document by URI and uploading base64 file content to
 * a folder. Both return the unparsed HttpResponseMessage.
 */
using System.Threading.Tasks;
using System.Net.Http;
using Fusillade;

namespace FenleFen.Core
{
    public interface IFileClient
    {
        /// <summary>
        /// authToken defaults to null, so a document can be requested without passing a token.
        /// </summary>
        Task<HttpResponseMessage>
            GetDocument(string documentUri, string authToken = null,
                Priority priority = Priority.UserInitiated,
                System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
        Task<HttpResponseMessage>
            UploadFile(string auth_token, string upload_type, string fileName, string folderId, string base64filecontent,
                Priority priority = Priority.UserInitiated,
                System.Threading.CancellationToken cancellationToken = default(System.Threading.CancellationToken));
    }
}
