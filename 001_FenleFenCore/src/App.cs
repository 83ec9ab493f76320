 /*
  * Sets up the app's dependency container and picks the first screen. Initialize registers the
  * native HTTP handler, the cache application name, every creatable Client and Service type,
  * localisation, the file manager, dialogs, and a web API client whose 410 Gone responses go to a
  * session expiration handler. It then calls SetAppStart. SetAppStart must run after those
  * registrations because it resolves the authentication service to choose between the dashboard,
  * pin code login and plain login.
  */
 using System;
using System.Collections.Generic;

using MvvmCross.Core.ViewModels;
using Akavache;
using FenleFen.Core.ViewModels;

using MvvmCross.Localization;
using MvvmCross.Platform;
using FenleFen.Core.Api.Client;
using FenleFen.Core.Api.Services;
using MvvmCross.Platform.IoC;
using FenleFen.Core.Helpers;
using MvvmCross.Plugins.JsonLocalization;
using ModernHttpClient;
using Splat;
using System.Net.Http;
using FenleFen.Core.File;
using System.Net;
using Acr.UserDialogs;
using Plugin.Permissions;
using Plugin.Permissions.Abstractions;

namespace FenleFen.Core
{
	public class App : MvxApplication
    {
        public App()
        {
		}

		public static bool IsRunningInUnitTest { get; set; }

		public override void Initialize()
		{
			Locator.CurrentMutable.RegisterConstant (new NativeMessageHandler (), typeof(HttpMessageHandler));

			BlobCache.ApplicationName = "FenleFen";

			// Each creatable type whose name ends in Client is registered under its interfaces and
			// is built once, on first resolve.
			CreatableTypes()
				.EndingWith("Client")
				.AsInterfaces()
				.RegisterAsLazySingleton();

			CreatableTypes()
				.EndingWith("Service")
				.AsInterfaces()
				.RegisterAsLazySingleton();

			var builder = new TextProviderBuilder();

			// The builder and its text provider are registered separately so that each can be
			// resolved on its own.
			Mvx.RegisterSingleton<IMvxTextProviderBuilder> (builder);
			Mvx.RegisterSingleton<IMvxTextProvider> (builder.TextProvider);

			Mvx.LazyConstructAndRegisterSingleton<File.IFileManager, File.FileManager> ();

			Mvx.RegisterSingleton (() => UserDialogs.Instance);

			var respHandler = new SessionExpirationNavigationHandler ();
			// A custom endpoint from Helpers.Settings wins; when it is null, the fixed
			// Settings.ApiBaseUrl is used.
			var ApiBaseUrl = Helpers.Settings.CustomEndpoint ?? Settings.ApiBaseUrl;
			var client = new WebApiClient (ApiBaseUrl, new Dictionary<HttpStatusCode, System.Action<HttpResponseMessage>>
			{
				{ HttpStatusCode.Gone, respHandler.HandleSessionExpiration}
			});

			Mvx.RegisterSingleton<IWebApiClient> (client);

			SetAppStart ();
		}

		public void SetAppStart()
		{
			var authService = Mvx.Resolve<IAuthenticationService> ();

			// A logged-in user starts on the dashboard. Otherwise pin code login is used when the
			// service allows it, and the login screen is the fallback.
			if (authService.IsLoggedIn ().Result) {
				RegisterNavigationServiceAppStart<DashboardViewModel> ();
			} else {
				if (authService.CanLoginWithPincode ().Result) {
					RegisterNavigationServiceAppStart<PinCodeLoginViewModel> ();
				} else {
					RegisterNavigationServiceAppStart<LoginViewModel> ();
				}
			}
		}
	}
}
