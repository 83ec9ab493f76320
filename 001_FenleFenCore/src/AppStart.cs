/*
 * Chooses the first view model at launch with the same three-way rule as App.SetAppStart: the
 * dashboard when logged in, otherwise pin code login when allowed, otherwise login. The navigation
 * service is checked for null at construction and throws ArgumentNullException if it is missing.
 */
using System;

using MvvmCross.Plugins.Messenger;
using MvvmCross.Core.ViewModels;
using FenleFen.Core.Api.Services;
using MvvmCross.Core.Navigation;
using FenleFen.Core.ViewModels;

namespace FenleFen.Core
{
	public class AppStart : MvxNavigatingObject, IMvxAppStart
    {
		IAuthenticationService authenticationService;
		private readonly IMvxNavigationService navigationService;

		public AppStart(IAuthenticationService authService, IMvxNavigationService navigationService)
		{
			authenticationService = authService;
			this.navigationService = navigationService ?? throw new ArgumentNullException(nameof(navigationService));
		}

		public void Start(object hint = null)
		{
			if (authenticationService.IsLoggedIn().Result)
			{
				navigationService.Navigate<DashboardViewModel>();
			}
			else {
				if (authenticationService.CanLoginWithPincode ().Result) {
					navigationService.Navigate<PinCodeLoginViewModel>();
				}
				else 
				{
					navigationService.Navigate<LoginViewModel>();
				}
			}
		}
	}
}
