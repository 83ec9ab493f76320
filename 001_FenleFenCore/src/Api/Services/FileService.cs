/*
 * Downloads a document through IFileClient after getting an auth token from
 * IAuthenticationService. The body is returned as a string, as a stream, or as bytes with the file
 * name sent by the server. All three public methods go through getDocumentResponse, so each call
 * first awaits a token and then makes one GetDocument request.
 */
using System.IO;
using System.Net.Http;
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using Fusillade;

namespace FenleFen.Core.Api.Services
{
    public class FileService : IFileService
    {
        private readonly IAuthenticationService authService;
        private readonly IFileClient fileClient;
        public FileService(IAuthenticationService authService, IFileClient fileClient)
        {
            this.authService = authService;
            this.fileClient = fileClient;
        }

        public async Task<string> GetDocumentAsStringAsync(string documentUrl, Priority priority = Priority.UserInitiated)
        {
            // The using declaration disposes the response when the method returns, after the body
            // has been read into a string.
            using var response = await getDocumentResponse(documentUrl).ConfigureAwait(false);
            return await response.Content.ReadAsStringAsync();
        }

        public async Task<Stream> GetDocumentAsStreamAsync(string documentUrl, Priority priority = Priority.UserInitiated)
        {
            // The response is not disposed here, because the returned stream is read from its
            // content after this method has returned.
            var response = await getDocumentResponse(documentUrl).ConfigureAwait(false);
            return await response.Content.ReadAsStreamAsync();
        }

        public async Task<FileDownload> GetDocumentBytesAsync(string documentUrl, Priority priority = Priority.UserInitiated)
        {
            using var response = await getDocumentResponse(documentUrl).ConfigureAwait(false);
            // Removing every double quote turns a quoted header value such as "a.pdf" into a.pdf.
            // A null anywhere along the chain gives a null FileName.
            var fileNameFromServer = response?.Content?.Headers?.ContentDisposition?.FileName?.Replace("\"", "");
            var bytes = await response.Content.ReadAsByteArrayAsync();
            return new FileDownload { Bytes = bytes, FileName = fileNameFromServer };
        }

        private async Task<HttpResponseMessage> getDocumentResponse(string documentUrl)
        {
            // A token is fetched for every request, so each download uses whatever token the
            // authentication service returns at that moment.
            var authToken = await authService.GetTokenAsync().ConfigureAwait(false);
            return await fileClient.GetDocument(documentUrl, authToken.AuthToken);
        }
    }
}
