/*
 * Builds requests for the agreement operations of the rest.php5 endpoint: listing agreements,
 * posting a reviewed set under a pincode, and asking for a confirmation SMS. Each method fills a
 * Tavis URI template with query values and resolves it to a relative URL. It then passes the call
 * on the IWebApiClient held by BaseClient to ExecuteRemoteRequest as a lambda. The methods share
 * no state beyond that client.
 */
namespace FenleFen.Core.Api.Clients
{
    using Fusillade;
    using Models;
    using Newtonsoft.Json;
    using System.Collections.Generic;
    using System.Linq;
    using System.Net.Http;
    using System.Threading;
    using System.Threading.Tasks;
    using Tavis.UriTemplates;
    using DTO;

    public class AgreementClient : BaseClient, IAgreementClient
    {
        public AgreementClient(Api.Client.IWebApiClient apiClient) : base(apiClient)
        {
        }

        public Task<AgreementCollectionDTO> GetAgreements(string authToken,
            Priority priority = Priority.UserInitiated,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // The {?...} form-style expansion writes the variables in template order, not in the
            // order of the anonymous object, and drops any left undefined; a token abc gives
            // rest.php5?auth_token=abc&set_active_module_id=eaa&command_id=eaat40.
            var uri = new UriTemplate("rest.php5{?auth_token,set_active_module_id,command_id}");
            uri.AddParameters(new
            {
                set_active_module_id = "eaa",
                command_id = "eaat40",
                auth_token = authToken
            });

            // Because the call sits in a lambda, the GET starts only when ExecuteRemoteRequest
            // invokes it.
            return ExecuteRemoteRequest(async () => await apiClient.GetAsync<AgreementCollectionDTO>(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));
        }

        public Task<AccordeerFileResult> SendReviewedAgreementAsync(string authToken, string pincode, 
            Dictionary<string, string> approved = null,
            Dictionary<string, string> rejected = null,
            Dictionary<string, string> remarks = null,
            Dictionary<string, string> annualApprovals = null,
            Priority priority = Priority.UserInitiated,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            var uri = new UriTemplate("rest.php5{?auth_token,set_active_module_id,command_id}");
            uri.AddParameters(new
            {
                set_active_module_id = "eaa",
                command_id = "accorderen_doorvoeren",
                auth_token = authToken
            });

            var data = new Dictionary<string, string>
            {
                { "pincode", pincode }
            };

            // Each of these three maps travels as one form field holding JSON text, e.g. approved
            // {"7":"1"} becomes the field approved with value {"7":"1"}; a null or empty map adds
            // no field.
            if (approved != null && approved.Count() > 0)
                data["approved"] = JsonConvert.SerializeObject(approved);

            if (rejected != null && rejected.Count() > 0)
                data["rejected"] = JsonConvert.SerializeObject(rejected);

            if (remarks != null && remarks.Count() > 0)
                data["remarks"] = JsonConvert.SerializeObject(remarks);

            if (annualApprovals != null && annualApprovals.Any())
            {
                foreach (var approval in annualApprovals)
                {
                    // Annual approvals are merged as top-level fields instead; Add throws
                    // ArgumentException if a key repeats one already present, such as pincode or
                    // approved.
                    data.Add(approval.Key, approval.Value);
                }
            }

            return ExecuteRemoteRequest(async () => await apiClient.PostAsync<Dictionary<string, string>, AccordeerFileResult>(priority, uri.Resolve(), data)
                .ConfigureAwait(false));
        }

        public Task<HttpResponseMessage> RequestConfirmationSMS(string authToken, string appIdentifier, string appVersion, Priority priority = Priority.UserInitiated,
            CancellationToken cancellationToken = default(CancellationToken))
        {
            // Unlike the other calls, this template fixes module_id and command_id in the literal
            // and uses simple expansion for the token, which percent-encodes reserved characters.
            var uri = new UriTemplate("rest.php5?module_id=tools&command_id=sendConfirmationSMSJSon&auth_token={auth_token}");
            uri.SetParameter("auth_token", authToken);

            return ExecuteRemoteRequest(async () => await apiClient.GetAsync<HttpResponseMessage>(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));

        }
    }
}
