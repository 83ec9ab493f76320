/*
 * First setup step, where the user signs in with username and password. On success the service
 * result decides whether an SMS code is needed, which leads to ActivationCodeViewModel with the
 * credentials, or goes straight to PinCodeViewModel. A long click lets the user view and override
 * the service endpoint stored in Settings.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Acr.UserDialogs;
using MvvmCross.Commands;
using System;
using FenleFen.Core.Interfaces.Services;

namespace FenleFen.Core.ViewModels.Setup
{
    public class AuthenticationViewModel : BaseViewModel
    {
        private string _userName = string.Empty;
        private string _password = string.Empty;

        public AuthenticationViewModel()
        {
        }

        public override string AnalyticsName { get => "Setup Authentication"; }

        protected override string GetTitle => "Activeren";

        public string Label_Username => "Gebruikersnaam";

        public string Label_Password => "Wachtwoord";


        public string Label_Description => $"Activeer uw {BrandService.GetCurrentBrand()?.AppName} app met uw gebruikersnaam en wachtwoord van {BrandService.GetCurrentBrand()?.Company}";

        public string Label_Login_Failed => "Het is niet gelukt om u aan te melden met deze combinatie van gebruikersnaam en wachtwoord.";

        public string Label_Activate => "Activeren";

        public string Label_ForgotAccount => "Accountgegevens vergeten?";


        public string UserName { get => _userName; set => SetProperty(ref _userName, value); }
        public string Password { get => _password; set => SetProperty(ref _password, value); }
        


        public MvxAsyncCommand ActivateCommand => new MvxAsyncCommand(async () =>
        {
            // Registration is marked false before any check, so even a failed or empty attempt
            // leaves the device unregistered until PinCodeViewModel sets it true again.
            Settings.DeviceIsRegistered = false;

            if (string.IsNullOrEmpty(UserName) || string.IsNullOrEmpty(Password))
            {
                UserDialogs.Alert("Gebruikersnaam en wachtwoord zijn vereist om in te loggen.");

                return;
            }

            // Label_Login_Failed is passed as the message, and nothing navigates unless
            // result.Success is true.
            var result = await Execution.TryGetResult(() => FenleFenService.Authenticate(UserName, Password), Label_Login_Failed, true, true);
            if (result.Success)
            {
                if (result.Data.SMSRequired)
                {
                    // The raw credentials are carried forward so the next page can request another
                    // SMS code.
                    await NavigationService.Navigate<ActivationCodeViewModel, ActivationCodeViewModelContext>(new ActivationCodeViewModelContext() 
                    {
                        Username = _userName,
                        Password = _password
                    });
                }
                else
                {
                    await NavigationService.Navigate<PinCodeViewModel>();
                }
            }

        });

        public MvxAsyncCommand ForgotAccountCommand => new MvxAsyncCommand(async () =>
        {
            var endpoint = BrandService.GetEndpoint();
            // Opens the current endpoint with an account_request query in the system browser.
            await Xamarin.Essentials.Browser.OpenAsync($"{endpoint}/?account_request=1");
        });
        
        public MvxAsyncCommand LongClickCommand => new MvxAsyncCommand(async () =>
        {
            var currentValue = BrandService.GetEndpoint();
            
            // Prefills the prompt with the endpoint now in use, and adds a hint only when a custom
            // endpoint is already set.
            var result = await UserDialogs.PromptAsync(new PromptConfig()
            {
                Title = "Endpoint",
                Message = Settings.CustomEndpoint != null ? "CustomEndpoint is set. Clear value to reset to default." : null,
                Text = currentValue,
                
            });

            if (!result.Ok) return;

            // An empty answer removes the override, as the prompt hint describes; only absolute,
            // well-formed URIs are stored, while a relative path such as api/v1 is rejected with
            // an alert and the setting stays unchanged.
            if (string.IsNullOrEmpty(result.Text))
            {
                Settings.CustomEndpoint = null;
            }
            else if (Uri.IsWellFormedUriString(result.Text, UriKind.Absolute))
            {
                Settings.CustomEndpoint = result.Text;
            }
            else
            {
                UserDialogs.Alert("This is not a valid URL");
            }
            
        });
    }
}
