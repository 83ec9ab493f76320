/*
 * Serializes any value with Json.NET into a UTF-8 string body marked as application/json, ready to
 * send as request content.
 */
using System.Text;
using System.Net.Http;
using Newtonsoft.Json;

namespace FenleFen.Core.Api.Client.Resolvers
{
    public class SimpleJsonContentResolver: IHttpContentResolver
    {
        public HttpContent ResolveHttpContent<TContent>(TContent content)
        {
            return new StringContent(JsonConvert.SerializeObject(content), Encoding.UTF8, "application/json");
        }
    }
}
