/*
 * Turns an HTTP response into a typed result by unwrapping a JSON string stored under the Result
 * property of the body.
 */
namespace FenleFen.Core.Api.Resolvers
{
    using Newtonsoft.Json;
    using Newtonsoft.Json.Linq;
    using System.Net.Http;
    using System.Threading.Tasks;

    class DefaultHttpResponseResolver : Client.IHttpResponseResolver
    {
        public async Task<TResult> ResolveHttpResponseAsync<TResult>(HttpResponseMessage responseMessage)
        {
            if (!responseMessage.IsSuccessStatusCode)
            {
                // A failed status yields default(TResult), null for reference types, without
                // reading the body.
                return default(TResult);
            }

            var jsonResponseString = await responseMessage.Content.ReadAsStringAsync();

            // Result must hold JSON as a string, e.g. {"Result":"{\"id\":5}"}, whose text is then
            // deserialized a second time.
            string jsonString = (string)JObject.Parse(jsonResponseString).SelectToken("Result");
            return JsonConvert.DeserializeObject<TResult>(jsonString);
        }
    }
}
