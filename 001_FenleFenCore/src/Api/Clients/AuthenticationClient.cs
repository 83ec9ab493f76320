/*
 * Builds the sign-in, pincode, logout and device-removal requests for the rest.php5 endpoint and
 * passes each one to the inherited ExecuteRemoteRequest. Each method fills a Tavis UriTemplate,
 * resolves it to a relative URI and wraps the apiClient call in an async lambda. That lambda, and
 * so the request, only starts when ExecuteRemoteRequest invokes it. Credential sign-in returns an
 * AccessCodeResult. The pincode calls take pincode, device and access-code strings and return an
 * AuthTokenResult.
 */
using System.Collections.Generic;
using System.Threading;
using System.Threading.Tasks;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Models;
using Fusillade;
using Tavis.UriTemplates;

namespace FenleFen.Core.Api.Clients
{
	public class AuthenticationClient : BaseClient, IAuthenticationClient
	{
		/// <summary>
		/// Sent as app_identifier on every call except Logout, and fixed for the lifetime of the
		/// client.
		/// </summary>
		private readonly string appIdentifier;

		public AuthenticationClient(IWebApiClient apiClient, string appIdentifier = null) : base(apiClient)
		{
			// When no identifier is passed, the shared value from COConstants is used, so every
			// caller that omits it sends the same identifier.
			this.appIdentifier = appIdentifier ?? COConstants.SharedAppIdentifier;
		}

		public Task<AccessCodeResult> AuthenticateWithCredentials(string username, string password, string deviceId)
		{

			// RFC 6570 form-style expansion writes variables in template order, not SetParameter
			// order, and percent-encodes the values. For example, deviceId "d1", username "u1" and
			// identifier "a1" give rest.php5?unique_device_id=d1&username=u1&app_identifier=a1.
			var uri = new UriTemplate("rest.php5{?unique_device_id,username,app_identifier}");
			uri.SetParameter("app_identifier", appIdentifier);
			uri.SetParameter("unique_device_id", deviceId);
			uri.SetParameter("username", username);
			// The password goes in the form body, so it stays out of the URL and its logs.
			var credentials = new Dictionary<string, string> { { "password", password } };
			
		    // The URI is resolved inside the lambda, after all parameters are set.
		    // ConfigureAwait(false) keeps the continuation off the caller's synchronization
		    // context.
		    return this.ExecuteRemoteRequest(async () => await apiClient.PostAsync<Dictionary<string, string>, AccessCodeResult>(Priority.UserInitiated, uri.Resolve(), credentials)
		        .ConfigureAwait(false));
		}

		public Task<AuthTokenResult> AuthenticateWithPincode(string pincode, string deviceId)
		{
			var uri = new UriTemplate("rest.php5{?unique_device_id,pincode,app_identifier}");
			uri.SetParameter("app_identifier", appIdentifier);
			uri.SetParameter("unique_device_id", deviceId);
			uri.SetParameter("pincode", pincode);

			// Pincode sign-in is a GET: device id, pincode and app identifier all go in the query
			// string, and no body is sent.
			return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<AuthTokenResult>(Priority.UserInitiated, uri.Resolve())
				.ConfigureAwait(false));
		}

		public Task<AuthTokenResult> SetPincodeWithSms(string smscode, string accessCode, string pincode, string deviceName, string deviceId)
		{
			// Same GET as SetPincode with sms_code added; in this template the app identifier
			// expands second.
			var uri = new UriTemplate("rest.php5{?unique_device_id,app_identifier,pincode,sms_code,access_code,device_name}");
			uri.SetParameter("app_identifier", appIdentifier);
			uri.SetParameter("sms_code", smscode);
			uri.SetParameter("unique_device_id", deviceId);
			uri.SetParameter("access_code", accessCode);
			uri.SetParameter("pincode", pincode);
			uri.SetParameter("device_name", deviceName);

			return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<AuthTokenResult>(Priority.UserInitiated, uri.Resolve()).ConfigureAwait(false));
		}

		public Task<AuthTokenResult> SetPincode(string accessCode, string pincode, string deviceName, string deviceId)
		{
			var uri = new UriTemplate("rest.php5{?unique_device_id,pincode,access_code,app_identifier,device_name}");
			uri.SetParameter("app_identifier", appIdentifier);
			uri.SetParameter("unique_device_id", deviceId);
			uri.SetParameter("access_code", accessCode);
			uri.SetParameter("pincode", pincode);
			uri.SetParameter("device_name", deviceName);

			return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<AuthTokenResult>(Priority.UserInitiated, uri.Resolve()).ConfigureAwait(false));
		}

		public Task<dynamic> Logout(string auth_token, Priority priority = Priority.UserInitiated, CancellationToken cancellationToken = default(CancellationToken))
		{
			// The template already contains ?logout=1, so the & operator appends to that query. A
			// token "t1" resolves to rest.php5?logout=1&auth_token=t1, with no app_identifier.
			var uri = new UriTemplate("rest.php5?logout=1{&auth_token}");
			uri.SetParameter("auth_token", auth_token);

			 return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<dynamic>(Priority.UserInitiated, uri.Resolve(), cancellationToken).ConfigureAwait(false));
		}

		public Task<dynamic> Deregister(string deviceId, Priority priority = Priority.UserInitiated, CancellationToken cancellationToken = default(CancellationToken))
		{
			// The device id is sent as deletedevicelink rather than unique_device_id, and no auth
			// token is included. Because the result is dynamic, the response shape is not checked
			// at compile time.
			var uri = new UriTemplate("rest.php5{?deletedevicelink,app_identifier}");
			uri.SetParameter("app_identifier", appIdentifier);
			uri.SetParameter("deletedevicelink", deviceId);

			return this.ExecuteRemoteRequest(async () => await apiClient.GetAsync<dynamic>(Priority.UserInitiated, uri.Resolve(), cancellationToken).ConfigureAwait(false));
		}
	}
}
