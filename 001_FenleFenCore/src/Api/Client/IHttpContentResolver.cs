/*
 * Declares a contract that turns a value of any type into HTTP request content.
 */
using System.Net.Http;

namespace FenleFen.Core.Api.Client
{
    public interface IHttpContentResolver
    {
        HttpContent ResolveHttpContent<TContent>(TContent content);
    }
}
