/*
 * Converts POST content given as string key/value pairs into a url-encoded form body for requests
 * such as the file upload.
 */
namespace FenleFen.Core.Api.Resolvers
{
    using HttpExtensions;
    using System;
    using System.Collections.Generic;
    using System.Net.Http;

    /// <summary>
    /// Supports <see cref="FormUrlEncodedContent"/> for POST requests.
    /// </summary>
    public class FormUrlEncodedContentResolver : Client.IHttpContentResolver
    {
        public HttpContent ResolveHttpContent<TContent>(TContent content)
        {
            // Null content, or any type that is not a sequence of string pairs, fails here with
            // ArgumentException; a Dictionary<string, string> passes.
            if (!(content is IEnumerable<KeyValuePair<string, string>>))
            {
                throw new ArgumentException("Content parameter is of the wrong type. The parameter should derive from 'IEnumerable<KeyValuePair<string, string>>'.", "content");
            }

            var enumerable = content as IEnumerable<KeyValuePair<string, string>>;

            return new LargeFormUrlEncodedContent(enumerable);
        }
    }
}
