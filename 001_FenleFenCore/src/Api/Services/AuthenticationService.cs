/*
 * Keeps a sign-in session: the current auth token lives only in memory, while the device id,
 * pincode and fingerprint flag are kept in a blob cache, the secure cache unless one is passed in.
 * Login with credentials returns an access code, and RegisterPincode trades that code and a
 * pincode for a token and stores both. After that, ReLogin and AutoLogin can get a new token from
 * the stored pincode and device id. GetTokenAsync throws while no token is held, and IsLoggedIn
 * and Logout rely on that. UnregisterDevice clears the session, the stored settings and the
 * caches.
 */
using Akavache;
using FenleFen.Core.Api.Clients;
using FenleFen.Core.Api.Exceptions;
using FenleFen.Core.HttpExtensions;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Platform;
using System;
using System.Collections.Generic;
using System.Net;
using System.Reactive.Linq;
using System.Reactive.Threading.Tasks;
using System.Threading.Tasks;
using FenleFen.Core.Messages;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Api.Resolvers;

namespace FenleFen.Core.Api.Services
{
	public class AuthenticationService : IAuthenticationService
	{
		/// <summary>
		/// Null means not logged in, and GetTokenAsync throws UnauthorizedException while it is
		/// null.
		/// </summary>
		private AuthTokenResult token;
		private readonly IBlobCache cache;
		IAuthenticationClient authClient;

		public AuthenticationService(IAuthenticationClient authClient, IBlobCache cache = null)
		{
			this.cache = cache ?? BlobCache.Secure;
			this.authClient = authClient;
		}

		public async Task<AccessCodeResult> Login(string username, string password)
		{
			// The first login creates and stores a device id, so later pincode calls send the same
			// id.
			var deviceId = await GetOrCreateDeviceIdAsync().ConfigureAwait(false);
			try
			{
				return await authClient.AuthenticateWithCredentials(username, password, deviceId);

			} catch (HttpResponseException)
			{
				// Only HTTP errors become this Dutch login failure message; any other exception
				// passes through unchanged.
				throw new LoginFailedException("Inloggen mislukt. Check de ingevoerde gegevens");
			}
		}

		public async Task<bool> Logout()
		{
			// Throws before any server call when no token is held. The server logout may fail
			// silently, and the local token is still cleared.
			var currentToken = await GetTokenAsync().ConfigureAwait(false);
			try
			{				
				await authClient.Logout(currentToken.AuthToken);
			}
			catch (Exception)
			{
			}
			token = null;

			return true;
		}

		public async Task<bool> CanLoginWithPincode()
		{
			var canLogin = true;
			try
			{
				// GetDeviceIdAsync already turns a missing key into null, so an empty result gives
				// false; other read errors propagate.
				var deviceId = await GetDeviceIdAsync().ConfigureAwait(false);
				canLogin = !String.IsNullOrEmpty(deviceId);
			}
			catch (KeyNotFoundException)
			{
				canLogin = false;
			}
			return canLogin;
		}

        public async Task<bool> IsLoggedIn()
		{
			try
			{
				// Holding no token makes GetTokenAsync throw, so the catch below is the usual
				// not-logged-in path.
				var token = await GetTokenAsync();
				if (token == null)
					return false;
			}
			catch
			{
				return false;
			}

			return true;
		}

		public async Task<AuthTokenResult> RegisterPincode(string accessCode, string pincode)
		{
			try
			{
				var device = Mvx.Resolve<IDeviceInfo>()?.DeviceName ?? string.Empty;
				token = await authClient.SetPincode(
					accessCode, 
					pincode, 
					device,
					await GetDeviceIdAsync()
				).ConfigureAwait(false);
				
				// The token is set before the pincode is stored. This overload wraps every
				// exception in LoginFailedException, while the SMS overload wraps only HTTP
				// errors.
				await SetToken(token);
				await SetPincodeAsync(pincode).ConfigureAwait(false);
			}
			catch (Exception ex)
			{
				throw new LoginFailedException(ex.Message, ex);
			}
			return token;
		}

		public async Task<AuthTokenResult> RegisterPincode(string accessCode, string pincode, string smscode)
		{
			try
			{
				var deviceName = Mvx.Resolve<IDeviceInfo>()?.DeviceName ?? string.Empty;
				token = await authClient.SetPincodeWithSms(
					smscode,
					accessCode,
					pincode,
					deviceName,
					await GetDeviceIdAsync()
				).ConfigureAwait(false);
												
				await SetToken(token);
				await SetPincodeAsync(pincode).ConfigureAwait(false);
			}
			catch (HttpResponseException ex)
			{
				throw new LoginFailedException(ex.Message, ex);
			}
			return token;
		}

		public async Task<bool> ReLogin(string pincode)
		{
			try
			{
				var token = await authClient.AuthenticateWithPincode(pincode, await GetDeviceIdAsync()).ConfigureAwait(false);
				// Only a token with a non-empty AuthToken passes.
				if (token != null && !String.IsNullOrEmpty(token.AuthToken))
				{
					await SetToken(token);
					return true;
				}
			}
			catch (HttpResponseException ex)
			{
				// A 403 or 404 becomes a login failure with its own message; any other status
				// rethrows the original exception.
				switch (ex.StatusCode)
				{
					case HttpStatusCode.Forbidden:
						throw new LoginFailedException(ex.Message);
					case HttpStatusCode.NotFound:
						throw new LoginFailedException("Apparaat niet bekend. Ontkoppel en log opnieuw in");

				}
				throw;
			}
			// Reached when the server gives no token or an empty AuthToken, and the held token is
			// left as it was.
			return false;
		}

		public async Task<bool> UnregisterDevice()
		{
			// Logout runs only when a token is held, because it throws without one.
			if (await IsLoggedIn().ConfigureAwait(false))
				await Logout();

			// With an empty pincode and the fingerprint flag off, AutoLogin returns false
			// afterwards.
			await SetPincodeAsync(String.Empty);
			await SetUseFingerprintAsync(false);

			try
			{
				await authClient.Deregister(await GetDeviceIdAsync());
			}
			catch (HttpResponseException ex)
			{
				// A server reply with this exact message counts as already deregistered.
				if(ex.Message != "Device Not Found")
					throw;
			}

			// Clear the cache to make sure login is not stuck.
			await BlobCache.UserAccount.InvalidateAll();
			await BlobCache.LocalMachine.InvalidateAll();
			await cache.InvalidateAll();

			return true;
		}

		#region private methods
		protected Task SetToken(AuthTokenResult token)
		{
			this.token = token;
			return Task.FromResult(0);
		}

		public Task<AuthTokenResult> GetTokenAsync()
		{
			if (token == null)
				throw new UnauthorizedException();
			return Task.FromResult(token);
		}

		protected async Task<string> GetDeviceIdAsync()
		{
			// A missing device id is reported as null; any other read failure is thrown, so a
			// registered id is never replaced by a new one.
			return await Task.Run(async () =>
			{
				try
				{
					return await cache.GetObject<string>(Settings.DeviceIdCacheKey);
				}
				catch (KeyNotFoundException)
				{
					return null;
				}
				catch (Exception)
				{
					throw;
				}
			}).ConfigureAwait(false);
		}

		protected async Task<string> GetOrCreateDeviceIdAsync()
		{
			var deviceId = await GetDeviceIdAsync();
			if (String.IsNullOrEmpty(deviceId))
			{
				// A new GUID string is stored under the device id key and reused from then on.
				deviceId = Guid.NewGuid().ToString();
				await cache.InsertObject<string>(Settings.DeviceIdCacheKey, deviceId).ToTask().ConfigureAwait(false);
			}

			return deviceId;
		}

        public async Task<bool> GetUseFingerprintAsync()
        {
            try
            {
                return await cache.GetObject<bool>(Settings.UseFingerprintKey).ToTask().ConfigureAwait(false);
            }
            catch (KeyNotFoundException)
            {
                return false;
            }
        }

        public async Task SetUseFingerprintAsync(bool useFingerprint)
        {
			await cache.InsertObject<bool>(Settings.UseFingerprintKey, useFingerprint).ToTask().ConfigureAwait(false);
        }

        public async Task<string> GetPincodeAsync()
        {
            try
            {
				return await cache.GetObject<string>(Settings.PincodeKey).ToTask().ConfigureAwait(false);
            }
            catch (KeyNotFoundException)
            {
                // A missing pincode reads as an empty string, which AutoLogin treats as having no
                // pincode.
                return string.Empty;
            }
		}

        public async Task SetPincodeAsync(string pincode)
        {
			await cache.InsertObject<string>(Settings.PincodeKey, pincode).ToTask().ConfigureAwait(false);
        }

        public async Task<bool> AutoLogin()
        {
			string code = null;
			var useFingerprint = await GetUseFingerprintAsync();
			if (useFingerprint)
			{
				code = await GetPincodeAsync();
				// Example: the fingerprint flag is on but the stored pincode is empty, so
				// useFingerprint becomes false and the && below skips ReLogin.
				useFingerprint = code != string.Empty;
			}

            return useFingerprint && await ReLogin(code);
        }

		#endregion
	}
}
