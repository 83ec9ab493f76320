/*
 * Registers a numeric PIN, plus an SMS code when one is required, against the access code received
 * as the parameter. Prepare stores the access code and the SMS requirement. A PropertyChanged
 * handler set up in the constructor recomputes CanContinue and the save command state whenever the
 * inputs or the loading flag change. SavePincode checks connectivity and calls the authentication
 * service. On success it offers fingerprint unlock, resets the app start and shows the dashboard;
 * on failure it shows an alert.
 */
using System;
using System.ComponentModel;
using System.Text.RegularExpressions;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FenleFen.Core.Api.Exceptions;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using Plugin.Connectivity;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;

namespace FenleFen.Core.ViewModels
{
    public class PinCodeAddViewModel : BaseViewModel<AccessCodeResult>
    {
        /// <summary>
        /// Set only by Prepare, which has to run before a save.
        /// </summary>
        string accessCode;
        string smscode;
        string pincode;

        public override void Prepare(AccessCodeResult parameter)
        {
            accessCode = parameter.AccessCode;
            IsSmsRequired = parameter.SMSRequired;
        }

        bool isSmsRequired;
        public bool IsSmsRequired
        {
            get { return isSmsRequired; }
            private set { SetProperty(ref isSmsRequired, value); }
        }

        public override string Title => this.LocalisedText("title");
        public string NotConnected => this.LocalisedText("notconnected");
        public string ProtectApp => this.LocalisedText("protectapp");
        public string PINCodeText => this.LocalisedText("pincode");
        public string SmsIntroduction => this.LocalisedText("smscode");
        public string SaveButtonLabel => this.LocalisedText("save");
        public string NoInternet => this.LocalisedText("nointernet");
        public string ConfirmFingerprint => this.LocalisedText("confirmfingerprint");
        public string FingerprintYes => this.LocalisedText("fingerprint_yes");
        public string FingerprintNo => this.LocalisedText("fingerprint_no");
        public string FingerprintReason => this.LocalisedText("fingerprint_reason");
        public string GeneralError => this.LocalisedText("generalerror");
        public string SmscodeError => this.LocalisedText("smscodeerror");

        /// <summary>
        /// These labels are fixed Dutch strings, not localised keys.
        /// </summary>
        public string PincodeIntroduction => "Met deze PIN-code beveiligt u de app.";
        public string MinPinLengthLabel => "Minimale lengte: 5 cijfers.";

        public string SMSFieldLabel => "SMS-code";
        public string PincodeFieldLabel => "PIN-code";

        public string Smscode
        {
            get { return smscode; }
            set { SetProperty(ref smscode, value); }
        }
        public string Pincode
        {
            get { return pincode; }
            set { SetProperty(ref pincode, value); }
        }

        /// <summary>
        /// All four checks must hold: not loading, PIN at least the minimum length, SMS code
        /// present when required, and PIN made only of digits. Example with a minimum of 5: '1234'
        /// fails on length, '12a45' fails on the pattern, and '12345' passes when no SMS code is
        /// needed.
        /// </summary>
        public bool CanContinue
        {
            get
            {
                return
                    !IsLoading &&
                    !string.IsNullOrEmpty(Pincode) && Pincode.Length >= COConstants.MinPinCodeLength &&
                    (!IsSmsRequired || !string.IsNullOrEmpty(Smscode)) &&
                    Regex.IsMatch(pincode, "^\\d+$");
            }
        }

        public PinCodeAddViewModel()
        {
            // Listening to its own notifications keeps CanContinue and the command state in step
            // without each setter raising them.
            this.PropertyChanged += HandlePropertyChanged;
        }

        MvxAsyncCommand savePincodeCommand;
        /// <summary>
        /// The second lambda is the CanExecute check. It is re-evaluated only when
        /// HandlePropertyChanged calls RaiseCanExecuteChanged.
        /// </summary>
        public MvxAsyncCommand SavePincodeCommand =>
            savePincodeCommand ??
            (savePincodeCommand = new MvxAsyncCommand(async () => await SavePincode(), () => CanContinue));

        async Task SavePincode()
        {         
            // Returns before IsLoading is set, so the form stays enabled.
            if (!CrossConnectivity.Current.IsConnected)
            {
                await UserDialogs.Instance.AlertAsync(NoInternet);
                return;
            }

            IsLoading = true;

            AuthTokenResult token = null;
            // Only LoginFailedException is caught. Its SMS message is passed at Minor severity,
            // which shows no dialog, so the null token then leads to the general error alert.
            try
            {
                token = IsSmsRequired
                    ? await Mvx.Resolve<IAuthenticationService>().RegisterPincode(accessCode, Pincode, smscode)
					: await Mvx.Resolve<IAuthenticationService>().RegisterPincode(accessCode, Pincode);
            }
            catch (LoginFailedException e)
            {
                if (IsSmsRequired)
                {
                    HandleException(e, Severity.Minor, SmscodeError);
                }
            }

            if (token != null)
            {
                // Clearing the inputs also disables the save command through
                // HandlePropertyChanged.
                Pincode = string.Empty;
                Smscode = string.Empty;

                IFingerprint fpService = CrossFingerprint.Current;

                // Declining the prompt or failing the scan leaves the fingerprint setting
                // unchanged, and the flow still goes on to the dashboard.
                if (await fpService.IsAvailableAsync(false))
                {
                    if (await UserDialogs.Instance.ConfirmAsync(this.ConfirmFingerprint, "", this.FingerprintYes, this.FingerprintNo))
                    {
                        FingerprintAuthenticationResult result = await fpService.AuthenticateAsync(this.FingerprintReason);
                        if (result.Authenticated)
                        {
                            await Mvx.Resolve<IAuthenticationService>().SetUseFingerprintAsync(true);
                        }
                    }
                }

                (Mvx.Resolve<MvvmCross.Core.ViewModels.IMvxApplication>() as App)?.SetAppStart();

                // The app start was reset just before this call, and only when the resolved
                // application is an App.
                ShowViewModel<DashboardViewModel>();
            }
			else
			{
                await UserDialogs.Instance.AlertAsync(GeneralError);
            }

            // Reached on both success and failure, after any dialog has been dismissed.
            IsLoading = false;
        }

        private void HandlePropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(Smscode) || e.PropertyName == nameof(Pincode) || e.PropertyName == nameof(IsLoading))
            {
                RaisePropertyChanged(() => CanContinue);
                SavePincodeCommand.RaiseCanExecuteChanged();
            }
        }
    }
}
