/*
 * Requests the news article list from rest.php5 with the news module and a fixed command id. The
 * GET goes through the inherited ExecuteRemoteRequest with the caller's priority and cancellation
 * token, and the response is parsed as a sequence of NewsArticle.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Models;
using Fusillade;
using Tavis.UriTemplates;

namespace FenleFen.Core.Api.Clients
{

	public class NewsClient : BaseClient, INewsClient
	{

		public NewsClient(IWebApiClient apiClient) : base(apiClient)
		{
		}

		public Task<IEnumerable<NewsArticle>> GetArticles(string authToken, Priority priority = Priority.UserInitiated, CancellationToken cancellationToken = default(CancellationToken))
		{
			// Variables expand in template order, so auth_token comes first even though it is
			// listed last in the object.
			var uri = new UriTemplate("rest.php5{?auth_token,set_active_module_id,command_id}");
			uri.AddParameters(new
			{
				set_active_module_id = "news",
				command_id = "newso10",
				auth_token = authToken
			});

            return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<IEnumerable<NewsArticle>>(priority, uri.Resolve(), cancellationToken)
                .ConfigureAwait(false));
        }
	}
}
