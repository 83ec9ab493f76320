/*
 * Reacts to a 410 Gone response by telling the user the session expired and sending them to pin
 * code login; any other status code is ignored.
 */
using System;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using MvvmCross.Core.ViewModels;
using FenleFen.Core.ViewModels;
using Acr.UserDialogs;
using System.Net.Http;
using System.Net;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Localization;

namespace FenleFen.Core
{
	public class SessionExpirationNavigationHandler : MvxNavigatingObject
    {
		public void HandleSessionExpiration(HttpResponseMessage response)
		{
			if(response.StatusCode != HttpStatusCode.Gone)
				return;

			// The work is queued on the main thread. Once the localised SessionExpired alert is
			// dismissed, the sign-out hint is sent and pin code login is shown. A null dispatcher
			// means nothing happens.
			Mvx.Resolve<IMvxMainThreadDispatcher> ()?.RequestMainThreadAction (async () =>
			{
				var localisationService = new MvxLanguageBinder (Settings.DefaultLocalisationNamespaceKey, "ErrorMessages");
				await UserDialogs.Instance.AlertAsync (localisationService.GetText ("SessionExpired"));
				ChangePresentation (new SignOutPresentationHint(){ });
				ShowViewModel<PinCodeLoginViewModel> ();
			});
		}
    }
}
