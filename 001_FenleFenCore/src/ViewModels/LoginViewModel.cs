/*
 * Drives the login screen. The login command is enabled only while a username and password are
 * entered and no login is running. A login checks connectivity, calls the authentication service
 * and moves to the PIN code screen with the result. A failed login shows an alert, and the loading
 * flag is reset whether or not the call succeeds.
 */
using Acr.UserDialogs;
using FenleFen.Core.Api.Exceptions;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.Services;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Plugin.Connectivity;
using System;
using System.Net.NetworkInformation;
using System.Threading.Tasks;

namespace FenleFen.Core.ViewModels
{
	public class LoginViewModel : BaseViewModel
	{
		private string username;

		/// <summary>
		/// Raised at the very start of each login attempt, before the connectivity check, so
		/// handlers run even when the attempt stops offline.
		/// </summary>
		public event EventHandler OnLoggingIn;

		private string password;
		public override string Title => this.LocalisedText("title");
		public string NotConnected => this.LocalisedText("notconnected");
		public string IntroText => this.LocalisedText("intro");
		public string UsernameText => this.LocalisedText("username");
		public string PasswordText => this.LocalisedText("password");
		public string LoginText => this.LocalisedText("login");
		public string InvalidLogin => this.LocalisedText("invalidlogin");
		public string NoInternet => this.LocalisedText("nointernet");
		/// <summary>
		/// Unlike the localized texts above, these four labels are fixed strings.
		/// </summary>
		public string LoginIntroduction => "Maak eenmalig verbinding door in te loggen met uw gebruikersnaam en wachtwoord";
		public string UsernameFieldLabel => "Gebruikersnaam";
		public string PasswordFieldLabel => "Wachtwoord";
		public string LoginButtonLabel => "Verbinden";

		public MvxAsyncCommand LoginCommand { get; private set; }

		public string Username
		{
			get { return username; }
			set { SetProperty(ref username, value); }
		}

		public string Password
		{
			get { return password; }
			set { SetProperty(ref password, value); }
		}

		public bool CanLogIn => !string.IsNullOrEmpty(Username)
			&& !string.IsNullOrEmpty(Password)
			&& !IsLoading;

		public LoginViewModel()
		{

			LoginCommand = new MvxAsyncCommand(async () =>
			{
				await Login();
			}, () => CanLogIn);


			// Re-evaluates CanLogIn and the command's enabled state whenever one of its three
			// inputs changes. For example, setting IsLoading to true disables the button during a
			// login.
			PropertyChanged += (sender, e) =>
			{
				if (e.PropertyName == nameof(Username)
					|| e.PropertyName == nameof(Password)
					|| e.PropertyName == nameof(IsLoading))
				{
					RaisePropertyChanged(() => CanLogIn);
					// Workaround for issue that sometimes the button isn't refreshed
					LoginCommand.RaiseCanExecuteChanged();
				}
			};
		}

		private async Task Login()
		{
			OnLoggingIn?.Invoke(this, EventArgs.Empty);
			if (!CrossConnectivity.Current.IsConnected)
			{
				await UserDialogs.Instance.AlertAsync(NoInternet);
				return;
			}

			// Set only after the connectivity check, so an offline attempt never disables the
			// button.
			IsLoading = true;
			// Only LoginFailedException is caught here. Any other exception propagates after the
			// finally block has reset IsLoading.
			try
			{
				var result = await Mvx.Resolve<IAuthenticationService>().Login(username, password);

				// The fields are cleared only on success, before navigating, so a failed login
				// keeps them for correction.
				this.Username = string.Empty;
				this.Password = string.Empty;
				ShowViewModel<PinCodeAddViewModel, AccessCodeResult>(result);

			}
			catch (LoginFailedException)
			{
				await UserDialogs.Instance.AlertAsync(this.InvalidLogin);
			}
			finally
			{
				IsLoading = false;
			}
		}
	}
}
