/*
 * Wraps a string-to-string dictionary as form-URL-encoded HTTP content, so each pair becomes one
 * key=value field.
 */
using System.Collections.Generic;
using System.Net.Http;

namespace FenleFen.Core.Api.Client.Resolvers
{
    public class DictionaryContentResolver
    {
        public HttpContent ResolveHttpContent(Dictionary<string, string> content)
        {
            return new FormUrlEncodedContent(content);
        }
    }
}
