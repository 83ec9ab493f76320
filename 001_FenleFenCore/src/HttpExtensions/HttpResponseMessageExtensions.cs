/*
 * Turns a failed HTTP response into a handler call or an exception. EnsureSuccessStatusCodeAsync
 * lets successes through and runs the handler mapped to the status code if there is one. Otherwise
 * it throws HttpResponseException carrying the status, reason phrase and body.
 */
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;
using System.Collections.Generic;
using Plugin.Connectivity;

namespace FenleFen.Core.HttpExtensions
{
	public static class HttpResponseMessageExtensions
	{
		/// <summary>
		/// Used only when the caller passes null: a 410 Gone then throws NoSessionException with
		/// the reason phrase.
		/// </summary>
		private static IDictionary<HttpStatusCode, System.Action<HttpResponseMessage>> _standardHandlers = new Dictionary<HttpStatusCode, System.Action<HttpResponseMessage>>
		{
			{ HttpStatusCode.Gone, response => { throw new NoSessionException(response.ReasonPhrase); } }
		};

		public static async Task EnsureSuccessStatusCodeAsync(this HttpResponseMessage response, IDictionary<HttpStatusCode, System.Action<HttpResponseMessage>> errorHandlers)
		{
			if (response.IsSuccessStatusCode)
				return;

			if (errorHandlers == null)
				errorHandlers = _standardHandlers;

			// A caller's map replaces the standard one entirely, so a 410 reaches
			// HttpResponseException unless the map has its own Gone entry. A handler that returns
			// normally makes this call succeed.
			if (errorHandlers != null && errorHandlers.ContainsKey(response.StatusCode))
			{
				errorHandlers[response.StatusCode](response);
				return;
			}

			// The body is read before the content is disposed so it can be carried in the
			// exception.
			var content = await response.Content.ReadAsStringAsync();
			response.Content?.Dispose();
			throw new HttpResponseException(response.StatusCode, response.ReasonPhrase, content);
		}
	}

	public class HttpResponseException : System.Exception
	{
		public HttpStatusCode StatusCode { get; private set; }

		public string Content { get; private set; }

		public HttpResponseException(HttpStatusCode statusCode, string reasonPhrase, string content) 
		  : base(reasonPhrase)
		{
			this.StatusCode = statusCode;
			this.Content = content;
		}
	}
}
