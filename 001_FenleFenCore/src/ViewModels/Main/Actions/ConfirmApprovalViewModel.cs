/*
 * The final confirmation step. It shows the document's name, client and status from the
 * AgreementReview and sends the review with a code through SendReviewedAgreement. The context's
 * confirmation method decides where the code comes from. LOCAL_AUTH tries biometrics and otherwise
 * uses the pincode entry, PIN uses a separate typed PIN, and SMS requests a text message and uses
 * the pincode entry. Each time the view appears before success, ResetAuth starts the flow for the
 * method. A rejected send resets without a new SMS or biometric prompt, and a successful send sets
 * ShowConfirmation, after which CloseCommand goes to MainViewModel.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.Services;
using FenleFen.Core.ViewModels.Main.RuntimeData;
using MvvmCross;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using Sharpnado.Tasks;
using System;
using System.Threading.Tasks;
using Xamarin.Essentials;

namespace FenleFen.Core.ViewModels.Main.Actions
{
	public class ConfirmApprovalViewModelContext
	{
        public AgreementReview Review { get; set; }
        public ConfirmationMethod ConfirmationMethod { get; set; }
    }
    public class ConfirmApprovalViewModel : BaseViewModel<ConfirmApprovalViewModelContext>
    {
        public override string AnalyticsName => "Approval Confirm Approval";
        public PincodeModel Pincode { get; set; }
        public string Label_AuthenticationType_long { get; set; } = "uw vingerafdruk";

        public ConfirmApprovalViewModel()
        {
            // The pincode entry is sized to five digits and handed IsValidPincode and
            // ContinueCommand.
            Pincode = new PincodeModel(5);
            Pincode.SetValidation(IsValidPincode, ContinueCommand);
            Pincode.SetPropertyChangedOnParentViewModel(this, () => Pincode);
        }
        private async Task<bool> IsValidPincode(PincodeModel pincode)
        {
            // Valid here only means every position is filled; whether the code is right is decided
            // by the server response in Continue.
            bool valid = pincode.IsFilled;

            if (valid)
            {
                KeyboardService.HideKeyboard();
            }

            return valid;
        }

        /// <summary>
        /// Set by the view. When it is null, StartLocalAuthWithPincodeOrSMS only clears the entry
        /// and no keyboard is opened.
        /// </summary>
        public Func<Task> OpenKeyboardTask;

        private bool _showConfirmation;
        public bool ShowConfirmation
        {
            get
            {
                return _showConfirmation;
            }
            set
            {
                SetProperty(ref _showConfirmation, value);
            }
        }

        private string _PIN;
        public string PIN
        {
            get
            {
                return _PIN;
            }
            set
            {
                SetProperty(ref _PIN, value);
            }
        }
        
        public bool ConfirmationModeIsSMS => _context.ConfirmationMethod == ConfirmationMethod.SMS;
        public bool ConfirmationModeIsPIN => _context.ConfirmationMethod == ConfirmationMethod.PIN;
        public bool ConfirmationModeIsLocalAuth => _context.ConfirmationMethod == ConfirmationMethod.LOCAL_AUTH;

        /// <summary>
        /// ContinueCommand sends the pincode entry used by SMS and LOCAL_AUTH; ContinuePINCommand
        /// sends the separate PIN field used by PIN mode.
        /// </summary>
        public MvxAsyncCommand ContinueCommand => new MvxAsyncCommand(() => Continue(Pincode.Value));
        public MvxAsyncCommand ContinuePINCommand => new MvxAsyncCommand(() => Continue(PIN));

        private async Task Continue(string pincode)
        {
            Result<ApiResult> result = await FenleFenService.SendReviewedAgreement(_context.Review, pincode);

            if (result.Success)
            {
                // A server message is shown only when it is non-empty, before the confirmation
                // state is set.
                if (!string.IsNullOrEmpty(result.Data?.Message))
                    await UserDialogs.AlertAsync(result.Data.Message);

                ShowConfirmation = true;
                KeyboardService.HideKeyboard();
            }
            else
            {
                // Passing false means SMS mode does not request another text and LOCAL_AUTH goes
                // straight to code entry instead of biometrics.
                await ResetAuth(false);
            }
        }

        public async override Task Initialize()
        {
            // Only iOS changes the label: Face maps to Face ID and any other type to Touch ID.
            // Other platforms keep the fingerprint text.
            if (DeviceInfo.Platform == DevicePlatform.iOS)
            {
                var type = await CrossFingerprint.Current.GetAuthenticationTypeAsync();
                if (type == AuthenticationType.Face) Label_AuthenticationType_long = "Face ID";
                else Label_AuthenticationType_long = "Touch ID";
            }
        }

        public override void ViewAppeared()
        {
            base.ViewAppeared();
            if (!ShowConfirmation)
            {
                // ViewAppeared is synchronous, so ResetAuth is started through TaskMonitor instead
                // of being awaited. The ShowConfirmation guard keeps the flow from restarting
                // after a successful send.
                TaskMonitor.Create(ResetAuth());
            }
        }

        private async Task ResetAuth(bool requestNewSMS = true)
        {
            // Every flow starts from an empty pincode entry.
            Pincode.Value = String.Empty;
            switch (_context.ConfirmationMethod)
            {
                case ConfirmationMethod.LOCAL_AUTH:
                    // Biometrics are offered when the page first appears; after a rejected code
                    // the passcode is typed.
                    if (requestNewSMS) await StartLocalAuth();
                    else await StartLocalAuthWithPincodeOrSMS();
                    break;

                case ConfirmationMethod.PIN:
                    StartPINAuth();
                    break;

                case ConfirmationMethod.SMS:
                    // Passes false on this automatic request, while ResendCommand passes true.
                    if (requestNewSMS) await FenleFenService.RequestConfirmationSms(false);
                    await StartLocalAuthWithPincodeOrSMS();
                    break;
            }
        }

        public async Task StartLocalAuth()
        {
            // Biometrics are tried only when the setting is true. On success the stored pincode is
            // sent in place of a typed one; a failure or a disabled setting falls through to
            // keyboard entry.
            if (Settings.UseBiometricalAuthentication == true)
            {
                var config = new AuthenticationRequestConfiguration("Log in met " + Label_AuthenticationType_long);
                var result = await CrossFingerprint.Current.AuthenticateAsync(config);
                if (result.Authenticated)
                {
                    string pincode = await Settings.GetPincode();
                    await Continue(pincode);
                    // Returning here keeps the keyboard from opening after the code has already
                    // been sent.
                    return;
                }
            }

            // Login with Pincode
            await StartLocalAuthWithPincodeOrSMS();
        }

        private async Task StartLocalAuthWithPincodeOrSMS()
        {
            if (OpenKeyboardTask != null) await OpenKeyboardTask();
            Pincode.Value = String.Empty;
        }

        private void StartPINAuth()
        {
            PIN = String.Empty;
        }

        protected override string GetTitle => "Bevestigen";
        ConfirmApprovalViewModelContext _context;

        private string _filename;
        private string _clientName;
        private string _status = string.Empty;

        public override void Prepare(ConfirmApprovalViewModelContext context)
        {
            _context = context;
            Filename = context.Review.Agreement.DocumentTitle;
            Status = context.Review.StatusDisplay;
            ClientName = context.Review.Agreement.GeplaatstVoorClient;
        }

        public string Filename
        {
            get => _filename;
            set => SetProperty(ref _filename, value);
        }

        public string ClientName
        {
            get => _clientName;
            set => SetProperty(ref _clientName, value);
        }

        public string Label_Status => "Status";
        public string Status
        {
            get => _status;
            set => SetProperty(ref _status, value);
        }

        public string Label_ConfirmSending => ConfirmationModeIsSMS ?
            "Vul de bevestigingscode in die u via SMS ontvangt" :
            "Bevestig het insturen van dit document";
        public string Label_EnterPin
        {
            get
            {
                // SMS and any other method get an empty label, because SMS uses
                // Label_ConfirmSending instead.
                switch (_context.ConfirmationMethod)
                {
                    case ConfirmationMethod.PIN:
                        return "Voer de PIN code in.";
                    case ConfirmationMethod.LOCAL_AUTH:
                        return "Voer uw vijfcijferige toegangscode in.";
                }
                return string.Empty;
            }
        }

        public string Label_Confirmation => "Het document is bevestigd en verzonden.";
        public string Label_Close => "Sluiten";
        public string Label_PIN => "PIN";
        public string Label_Resend => "Code opnieuw versturen";

        public MvxAsyncCommand ResendCommand => new MvxAsyncCommand(async () =>
        {
            Result<ApiResult> result = await FenleFenService.RequestConfirmationSms(true);
        });

		public override MvxAsyncCommand CloseCommand => new MvxAsyncCommand(async () =>
		{
			await NavigationService.Navigate<MainViewModel>();
		});
	}
}
