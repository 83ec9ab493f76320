/*
 * Turns an HttpResponseMessage into a typed result, cutting any text before the JSON payload
 * before Json.NET parses it.
 */
using System.Net.Http;
using System.Threading.Tasks;
using FenleFen.Core.Api.DTO;
using Newtonsoft.Json;

namespace FenleFen.Core.Api.Clients
{
	public class FenleFenApi
	{

		private HttpClient Client;

		public FenleFenApi(HttpClient client)
		{
			this.Client = client;
		}

		public async Task<T> ResolveResponse<T>(HttpResponseMessage response)
		{
			if (response.StatusCode == System.Net.HttpStatusCode.NoContent)
			{
				return default(T);
			}

			// Asking for HttpResponseMessage itself returns the response with its content unread.
			if (typeof(T) == typeof(HttpResponseMessage))
			{
				return (T)(object)response;
			}

			var stringContent = await response.Content.ReadAsStringAsync();
			
			if (!string.IsNullOrEmpty(stringContent))
			{
				// IndexOfAny returns -1 when neither bracket occurs, so Max keeps index 0 and the
				// whole text is parsed. For ok{"a":1}, parsing starts at index 2.
				stringContent = stringContent.Substring(System.Math.Max(0, stringContent.IndexOfAny(new char[] { '{', '[' })));

				return JsonConvert.DeserializeObject<T>(stringContent);
			}

			return default(T);
		}
	}
}
