/*
 * Fetches documents by a relative URI supplied by the caller and uploads files as url-encoded form
 * posts to the dossierpro module. GetDocument appends an optional auth token to the given URI and
 * goes through ExecuteRemoteRequest. UploadFile builds a form body, encodes it with
 * FormUrlEncodedContentResolver, and returns the task from the IWebApiClient post directly.
 */
namespace FenleFen.Core.Api.Clients
{
    using Fusillade;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Tavis.UriTemplates;
    using Resolvers;
    using System.Collections.Generic;

    public class FileClient : BaseClient, IFileClient
    {
        public FileClient(Api.Client.IWebApiClient apiClient) : base(apiClient)
        {
        }

        public Task<HttpResponseMessage> GetDocument(string documentUri, string authToken = null, Priority priority = Priority.UserInitiated, CancellationToken cancellationToken = default(CancellationToken))
        {
            // The {&auth_token} continuation assumes documentUri already has a query:
            // doc.php5?id=7 with token t resolves to doc.php5?id=7&auth_token=t. The whole string
            // is parsed as a template, so any braces inside documentUri become expressions.
            var uri = new UriTemplate(documentUri + "{&auth_token}");
            // With no token the variable stays undefined and the expression expands to nothing,
            // leaving the URI as given.
            if (authToken != null)
            {
                uri.SetParameter("auth_token", authToken);
            }

            return ExecuteRemoteRequest(async () => await apiClient.GetAsync(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));
        }

        /// <summary>
        /// Uploads the file.
        /// </summary>
        /// <returns>The response of the upload.</returns>
        /// <param name="auth_token">Auth token.</param>
        /// <param name="uploadType">Upload type</param>
        /// <param name="fileName">File name</param>
        /// <param name="folderId">Folder identifier</param>
        /// <param name="base64filecontent">The file converted to base64</param>
        /// <param name="priority">Priority.</param>
        /// <param name="cancellationToken">Cancellation token.</param>
        public Task<HttpResponseMessage> UploadFile(string auth_token, string uploadType, 
                                   string fileName, string folderId, 
                                   string base64filecontent,                                  
                                   Priority priority = Priority.UserInitiated, 
                                   CancellationToken cancellationToken = default(CancellationToken))
        {
            // The resolver turns the dictionary into a LargeFormUrlEncodedContent body, so the
            // base64 file content travels in the body and the URL carries only the token variable.
            var resolver = new FormUrlEncodedContentResolver();
          var uri = new UriTemplate("rest.php5?auth_token={auth_token}&set_active_module_id=dossierpro&command_id=uploadFiles");
            uri.SetParameter("auth_token", auth_token);

            var keyValues = new Dictionary<string, string>
            {
                {"base64filecontent", base64filecontent},
                {"upload_type", uploadType},
                { "file_name", fileName },
                { "current_folder_id", folderId }
            };

              // Unlike GetDocument, this post is not passed through ExecuteRemoteRequest.
              return apiClient.PostAsync<Dictionary<string, string>, HttpResponseMessage>(priority, uri.Resolve(), keyValues, resolver);
        }
    }
}
