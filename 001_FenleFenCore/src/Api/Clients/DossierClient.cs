/*
 * Issues two GET requests to the dossierpro module of rest.php5: one for a dossier folder listing
 * and one for the online archive documents of a folder. Each response is deserialized into its
 * model type through the shared IWebApiClient, with the call wrapped by ExecuteRemoteRequest.
 */
namespace FenleFen.Core.Api.Clients
{
    using Fusillade;
    using Models;
    using System.Threading;
    using System.Threading.Tasks;
    using Tavis.UriTemplates;

    public class DossierClient : BaseClient, IDossierClient
    {
        public DossierClient(Api.Client.IWebApiClient apiClient) : base(apiClient)
        {
        }

        public Task<Dossier> GetDossierFolder(
            string authToken,
            string folder,
            int companyId,
            Priority priority = Priority.UserInitiated,
            string sortOrder = null,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // sortOrder is optional: when it is null the variable is undefined and the template
            // leaves it out of the query.
            var uri = new UriTemplate("rest.php5{?auth_token,set_active_module_id,command_id,show_folder,company_id,switch_to_company_id,sortOrder}");
            // The int companyId is always written, 0 included, and fills both company_id and
            // switch_to_company_id, so 12 gives company_id=12 and switch_to_company_id=12.
            uri.AddParameters(new
            {
                set_active_module_id = "dossierpro",
                command_id = "documentso10",
                auth_token = authToken,
                show_folder = folder,
                company_id = companyId,
                sortOrder = sortOrder,
                switch_to_company_id = companyId
            });

            return ExecuteRemoteRequest(async () => await apiClient.GetAsync<Dossier>(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));
        }

        public Task<DossierOnlineArchive> GetOnlineArchive(
            string authToken,
            string folderId,
            string fileUrl,
            Priority priority = Priority.UserInitiated,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // folder_id and file_url are percent-encoded by the form-style expansion, so a
            // file_url containing / or ? still stays inside one query value.
            var uri = new UriTemplate("rest.php5{?auth_token,set_active_module_id,command_id,folder_id,file_url}");
            uri.AddParameters(new
            {
                set_active_module_id = "dossierpro",
                command_id = "listDocumentsForDossierOnline",
                auth_token = authToken,
                folder_id = folderId,
                file_url = fileUrl
            });

            return ExecuteRemoteRequest(async () => await apiClient.GetAsync<DossierOnlineArchive>(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));
        }
    }
}
