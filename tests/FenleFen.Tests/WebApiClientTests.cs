/*
 * Checks the web API client stack against a real local HTTP server rather than a mock. Listener
 * logs each request as method, path with query, and body, then answers through a function the test
 * supplies. The tests assert on the parsed results, on the logged request text and on the
 * exceptions raised.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Api.Exceptions;
using FenleFen.Core.Api.Services;
using FenleFen.Core.HttpExtensions;
using FenleFen.Stubs;
using Fusillade;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace FenleFen.Tests
{
	/// <summary>A listener on 127.0.0.1 that answers each request with the given status and body.</summary>
	sealed class Listener : IDisposable
	{
		readonly HttpListener listener = new HttpListener();
		public readonly List<string> Requests = new List<string>();

		public Listener(Func<HttpListenerRequest, (int status, string body)> answer)
		{
			// Starts at a random port from 41000 to 42999 and moves upward until Start succeeds; a
			// taken port throws HttpListenerException, which is caught so the next port is tried.
			for (var port = 41000 + Random.Shared.Next(2000); ; port++)
			{
				try
				{
					// Drops the prefix left from a failed attempt, so only the current port is
					// registered.
					listener.Prefixes.Clear();
					listener.Prefixes.Add($"http://127.0.0.1:{port}/");
					listener.Start();
					Url = $"http://127.0.0.1:{port}/";
					break;
				}
				catch (HttpListenerException) { }
			}
			// Requests are served on a background task while the listener runs; each log entry is
			// added before the response is closed, so a test that has awaited its client call can
			// read that entry.
			_ = Task.Run(async () =>
			{
				while (listener.IsListening)
				{
					var context = await listener.GetContextAsync();
					Requests.Add(context.Request.HttpMethod + " " + context.Request.Url.PathAndQuery + " " + new StreamReader(context.Request.InputStream).ReadToEnd());
					var (status, body) = answer(context.Request);
					context.Response.StatusCode = status;
					var bytes = Encoding.UTF8.GetBytes(body);
					context.Response.OutputStream.Write(bytes);
					context.Response.Close();
				}
			});
		}

		public string Url { get; }
		public void Dispose() => listener.Close();
	}

	public class WebApiClientTests
	{
		public WebApiClientTests()
		{
			// Each test gets its own new folder under the temp path, so files written by one test
			// are not seen by the next.
			Device.DataFolder = Path.Combine(Path.GetTempPath(), "fenlefen-tests-" + Guid.NewGuid());
		}

		[Fact]
		public async Task ThePasswordGoesInThePostedFormAndARefusalBecomesLoginFailed()
		{
			// Any username other than jan gets 403, which the service must turn into
			// LoginFailedException.
			using var portal = new Listener(r => r.QueryString["username"] == "jan"
				? (200, "{\"access_code\":\"ac-1\",\"sms_required\":\"1\"}")
				: (403, "{\"error\":\"Onbekende gebruiker\"}"));
			var service = new AuthenticationService(new AuthenticationClient(new WebApiClient(portal.Url, null)));

			var result = await service.Login("jan", "geheim");
			Assert.Equal("ac-1", result.AccessCode);
			Assert.True(result.SMSRequired);
			// The password must appear only in the posted form body and never in the query string.
			Assert.Matches(@"^POST /rest\.php5\?unique_device_id=[0-9a-f-]{36}&username=jan&app_identifier=fenlefen-app password=geheim$", portal.Requests[0]);

			await Assert.ThrowsAsync<LoginFailedException>(() => service.Login("piet", "geheim"));
		}

		[Fact]
		public async Task AGoneAnswerGoesToItsHandlerAndOtherFailuresThrow()
		{
			// Token old gets 410 Gone, which the registered handler takes, so GetAsync returns
			// null; any other token gets 500 with body kapot, which surfaces as
			// HttpResponseException carrying that status and content.
			using var portal = new Listener(r => r.QueryString["auth_token"] == "old" ? (410, "") : (500, "kapot"));
			HttpResponseMessage handled = null;
			var client = new WebApiClient(portal.Url, new Dictionary<HttpStatusCode, Action<HttpResponseMessage>> { { HttpStatusCode.Gone, r => handled = r } });

			Assert.Null(await client.GetAsync<object>(Priority.UserInitiated, "rest.php5?auth_token=old"));
			Assert.Equal(HttpStatusCode.Gone, handled.StatusCode);

			var failure = await Assert.ThrowsAsync<HttpResponseException>(() => client.GetAsync<object>(Priority.UserInitiated, "rest.php5?auth_token=new"));
			Assert.Equal(HttpStatusCode.InternalServerError, failure.StatusCode);
			Assert.Equal("kapot", failure.Content);
		}
	}
}
