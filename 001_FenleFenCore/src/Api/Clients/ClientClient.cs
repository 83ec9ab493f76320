/*
 * Fetches BasicInfo from rest.php5 with fixed module and command values, with or without a
 * switch_to_company_id value. Both methods fill the template from an anonymous object and resolve
 * it. Each wraps the GET in a lambda handed to the inherited ExecuteRemoteRequest, passing the
 * caller's priority and cancellation token through.
 */
using System.Threading;
using System.Threading.Tasks;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Models;
using Fusillade;
using Tavis.UriTemplates;

namespace FenleFen.Core.Api.Clients
{
    public class ClientClient : BaseClient, IClientClient
    {
        public ClientClient(IWebApiClient apiClient, string appIdentifier = null) : base(apiClient)
        {
            
        }

        public Task<BasicInfo> GetBasicInfo(string authToken, Priority priority = Priority.UserInitiated, CancellationToken cancellationToken = default(CancellationToken))
        {
            
			var uri = new UriTemplate("rest.php5{?auth_token,set_active_module_id,command_id}");
            // AddParameters matches each property name of the anonymous object to the template
            // variable of the same name. A renamed property is therefore left undefined and, under
            // RFC 6570, dropped from the query.
            uri.AddParameters(new
            {
                auth_token = authToken,
                set_active_module_id = "base",
                command_id = "baset90"
            });

            return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<BasicInfo>(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));
        }

        public Task<BasicInfo> SwitchToCompany(string authToken, int companyId, Priority priority = Priority.UserInitiated, CancellationToken cancellationToken = default(CancellationToken))
        {
            
			var uri = new UriTemplate("rest.php5{?auth_token,switch_to_company_id,set_active_module_id,command_id}");
            // companyId is an int and expands as its decimal text, so 42 gives
            // switch_to_company_id=42. Expansion still follows template order, so auth_token comes
            // first.
            uri.AddParameters(new
            {
                set_active_module_id = "base",
                command_id = "baset90",
                auth_token = authToken,
                switch_to_company_id = companyId
            });

            return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<BasicInfo>(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));
        }
    }
}
