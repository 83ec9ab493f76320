/*
 * Unlocks a registered device with a fingerprint when the screen starts, or with a numeric
 * pincode. Either success opens the dashboard with a sign-in presentation hint. The user can also
 * unregister the device and return to the login screen. CanContinue and the login command's
 * can-execute follow both Pincode and IsLoading. The login button is therefore disabled while a
 * request runs.
 */
using Acr.UserDialogs;
using FenleFen.Core.Resources;
using MvvmCross.Core.ViewModels;
using System;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using MvvmCross.Platform;
using Plugin.Fingerprint;
using FenleFen.Core.Api.Exceptions;

namespace FenleFen.Core.ViewModels
{
    public class PinCodeLoginViewModel : BaseViewModel
    {
        private string pincode;
        private MvxAsyncCommand loginPincodeCommand;
        private MvxAsyncCommand decoupleDeviceCommand;

        public PinCodeLoginViewModel()
        {
            // One handler re-evaluates CanContinue and the command whenever Pincode or IsLoading
            // changes, so neither setter needs to do it.
            PropertyChanged += (sender, e) =>
            {
                if (e.PropertyName == nameof(Pincode) || e.PropertyName == nameof(IsLoading))
                {
                    RaisePropertyChanged(() => CanContinue);
                    LoginPincodeCommand.RaiseCanExecuteChanged();
                }
            };
        }

        public override string Title { get => this.LocalisedText("title"); }

        public string IntroductionMessage => this.LocalisedText("header");
        public string PincodeHint => this.LocalisedText("pincode");
        public string LoginLabel { get => this.LocalisedText("login"); }
        public string ForgotPinMessage { get => this.LocalisedText("forgot"); }
        public string DecoupleLabel { get => this.LocalisedText("decouple"); }
        public string FingerprintReason { get => this.LocalisedText("fingerprint_reason"); }
        public string FingerprintFailedText { get => this.LocalisedText("fingerprint_failed"); }
        public string FingerprintFailedTitle { get => this.LocalisedText("fingerprint_failedtitle"); }
        public string LoginFailedText { get => this.LocalisedText("loginfailed"); }
        public string GeneralError { get => this.LocalisedText("generalerror"); }

        public string Pincode
        {
            get { return pincode; }
            set { SetProperty(ref pincode, value); }
        }

        /// <summary>
        /// For example, "1234" gives true, while "12a4" or an empty code gives false. Any code also
        /// gives false while a request is loading.
        /// </summary>
        public bool CanContinue => !string.IsNullOrEmpty(Pincode) && Regex.IsMatch(pincode, @"^\d+$") && !IsLoading;

        /// <summary>
        /// Fingerprint is tried only when the stored user setting is on and the device reports it
        /// available. A successful scan with a failed auto-login leaves the user on the pincode
        /// screen with no message. A failed scan shows an alert.
        /// </summary>
        public override async void Start()
        {
            base.Start();

            var fpService = CrossFingerprint.Current;
            var useFingerprint = await Mvx.Resolve<IAuthenticationService>().GetUseFingerprintAsync();
            if (useFingerprint)
            {
                useFingerprint = await fpService.IsAvailableAsync();
            }
            if (useFingerprint)
            {
                var authenticated = await fpService.AuthenticateAsync(FingerprintReason);
                if (authenticated.Authenticated)
                {
                    var reLogInResult = await Mvx.Resolve<IAuthenticationService>().AutoLogin();
                    if (reLogInResult)
                    {
                        ShowViewModel<DashboardViewModel>();
                        ChangePresentation(new SignInPresentationHint());
                    }
                }else
                {
                    await UserDialogs.Instance.AlertAsync(FingerprintFailedText, FingerprintFailedTitle);
                }
            }
        }

        /// <summary>
        /// The command can run only while CanContinue is true.
        /// </summary>
        public MvxAsyncCommand LoginPincodeCommand
        {
            get
            {
                return loginPincodeCommand ?? (loginPincodeCommand = new MvxAsyncCommand(async () =>
                {
                    await LoginPincode();
                }, () => CanContinue));
            }
        }

        async Task LoginPincode()
        {
            IsLoading = true;
            try
            {
                // Only LoginFailedException is shown to the user; other exceptions leave this
                // method, after IsLoading is reset.
                await Mvx.Resolve<IAuthenticationService>().ReLogin(pincode);
                // Navigation happens only if ReLogin returns without throwing.
                ShowViewModel<DashboardViewModel>();
                ChangePresentation(new SignInPresentationHint());
            }
            catch (LoginFailedException ex)
            {
                await UserDialogs.Instance.AlertAsync(ex.Message, LoginFailedText);
            }
            finally
            {
                IsLoading = false;
            }
        }

        public MvxAsyncCommand DecoupleDeviceCommand
        {
            get
            {
                return decoupleDeviceCommand ?? (decoupleDeviceCommand = new MvxAsyncCommand(async () =>
                {
                    await DecoupleDevice();
                }));
            }
        }

        /// <summary>
        /// A true result from unregistering goes to the login screen, and false shows the general
        /// error. IsLoading is reset in both cases.
        /// </summary>
        async Task DecoupleDevice()
        {
            IsLoading = true;
            var result = await Mvx.Resolve<IAuthenticationService>().UnregisterDevice();
            if (result)
            {
                ShowViewModel<LoginViewModel>();
            }
            else
            {
                await UserDialogs.Instance.AlertAsync(GeneralError);
            }
            IsLoading = false;
        }

    }
}
