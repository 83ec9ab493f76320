/*
 * Declares a contract that asynchronously turns an HTTP response message into a result of a
 * caller-chosen type.
 */
using System.Threading.Tasks;
using System.Net.Http;

namespace FenleFen.Core.Api.Client
{
    public interface IHttpResponseResolver
    {
        Task<TResult> ResolveHttpResponseAsync<TResult>(HttpResponseMessage responseMessage);
    }
}
