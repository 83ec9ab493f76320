/*
 * Reads a successful response body as text and deserializes it with Json.NET into the requested
 * type.
 */
using System.Threading.Tasks;
using System.Net.Http;
using Newtonsoft.Json;

namespace FenleFen.Core.Api.Client.Resolvers
{
    public class SimpleJsonResponseResolver: IHttpResponseResolver
    {
        public async Task<TResult> ResolveHttpResponseAsync<TResult>(HttpResponseMessage responseMessage)
        {
            // A non-success status returns default(TResult) without reading the body, so the
            // caller gets null for reference types instead of an exception.
            if (!responseMessage.IsSuccessStatusCode)
            {
                return default(TResult);
            }

            var content = await responseMessage.Content.ReadAsStringAsync();

            return JsonConvert.DeserializeObject<TResult>(content);
        }
    }
}
