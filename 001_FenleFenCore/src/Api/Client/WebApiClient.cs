using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FenleFen.Core.Api.Client.Resolvers;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.HttpExtensions;
using Fusillade;
using Splat;

namespace FenleFen.Core.Api.Client
{
	/// <summary>
	/// The HTTP transport of the API clients: relative URIs against the portal's base address.
	/// </summary>
	public interface IWebApiClient
	{
		Task<T> GetAsync<T>(Priority priority, string uri);

		Task<T> GetAsync<T>(Priority priority, string uri, CancellationToken cancellationToken);

		Task<HttpResponseMessage> GetAsync(Priority priority, string uri, CancellationToken cancellationToken);

		Task<TOut> PostAsync<TIn, TOut>(Priority priority, string uri, TIn content);

		Task<TOut> PostAsync<TIn, TOut>(Priority priority, string uri, TIn content, IHttpContentResolver contentResolver);
	}

	/// <summary>
	/// Sends through the message handler registered with Splat. A status with a handler goes to
	/// that handler; any other failure throws HttpResponseException. The body is read as JSON, or
	/// handed over as it is when HttpResponseMessage is asked for.
	/// </summary>
	public class WebApiClient : IWebApiClient
	{
		private readonly HttpClient client;
		private readonly FenleFenApi api;
		private readonly Dictionary<HttpStatusCode, Action<HttpResponseMessage>> errorHandlers;

		public WebApiClient(string baseUrl, Dictionary<HttpStatusCode, Action<HttpResponseMessage>> errorHandlers)
		{
			var handler = Locator.Current.GetService<HttpMessageHandler>() ?? new HttpClientHandler();
			client = new HttpClient(handler, false) { BaseAddress = new Uri(baseUrl) };
			api = new FenleFenApi(client);
			this.errorHandlers = errorHandlers;
		}

		public Task<T> GetAsync<T>(Priority priority, string uri)
		{
			return GetAsync<T>(priority, uri, CancellationToken.None);
		}

		public async Task<T> GetAsync<T>(Priority priority, string uri, CancellationToken cancellationToken)
		{
			var response = await client.GetAsync(uri, cancellationToken).ConfigureAwait(false);
			await response.EnsureSuccessStatusCodeAsync(errorHandlers).ConfigureAwait(false);
			return await api.ResolveResponse<T>(response).ConfigureAwait(false);
		}

		public Task<HttpResponseMessage> GetAsync(Priority priority, string uri, CancellationToken cancellationToken)
		{
			return GetAsync<HttpResponseMessage>(priority, uri, cancellationToken);
		}

		public Task<TOut> PostAsync<TIn, TOut>(Priority priority, string uri, TIn content)
		{
			return PostAsync<TIn, TOut>(priority, uri, content, null);
		}

		/// <summary>
		/// Without a resolver the content is sent as a form.
		/// </summary>
		public async Task<TOut> PostAsync<TIn, TOut>(Priority priority, string uri, TIn content, IHttpContentResolver contentResolver)
		{
			var httpContent = contentResolver != null
				? contentResolver.ResolveHttpContent(content)
				: new DictionaryContentResolver().ResolveHttpContent(content as Dictionary<string, string>);
			var response = await client.PostAsync(uri, httpContent).ConfigureAwait(false);
			await response.EnsureSuccessStatusCodeAsync(errorHandlers).ConfigureAwait(false);
			return await api.ResolveResponse<TOut>(response).ConfigureAwait(false);
		}
	}
}
