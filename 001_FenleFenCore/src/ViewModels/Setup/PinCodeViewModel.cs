/*
 * Setup step where the user picks a five-digit pincode and then types it again to confirm. A flag
 * switches the page between the choose and confirm phases. After confirmation the pincode is sent
 * to the service, together with the SMS activation code when one came from
 * ActivationCodeViewModel, then stored locally before moving on to biometric or notification
 * setup.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using MvvmCross;
using MvvmCross.Commands;
using Plugin.Fingerprint;
using Plugin.Fingerprint.Abstractions;
using System;
using System.Threading.Tasks;
using FenleFen.Core.Interfaces.Services;

namespace FenleFen.Core.ViewModels.Setup
{
    public class PinCodeViewModelContext
    {
        public string ActivationCode { get; set; }
    }
    
    public class PinCodeViewModel : BaseViewModel<PinCodeViewModelContext>
    {
        private PinCodeViewModelContext _context;

        public PinCodeViewModel()
        {
            Pincode = new PincodeModel(5);

            Pincode.SetValidation(IsValidPincode, ContinueCommand);
            Pincode.SetPropertyChangedOnParentViewModel(this, () => Pincode);

            // Starts in the choose phase with its matching description.
            Label_Description = Label_DescriptionInitial;
            _initialPincode = true;
        }

        public override string AnalyticsName { get => "Setup PinCode"; }

        public PincodeModel Pincode { get; set; }

        public MvxAsyncCommand ContinueCommand => new MvxAsyncCommand(Continue);

        /// <summary>
        /// In the choose phase any filled code passes. In the confirm phase it must equal the first
        /// entry; on a mismatch an alert is shown and the field is cleared before false is
        /// returned. For example, 12345 followed by 12354 fails and empties the field.
        /// </summary>
        private async Task<bool> IsValidPincode(PincodeModel pincode)
        {
            if (pincode.IsFilled == false) return false;
            if (_initialPincode == true) return true;

            var valid = pincode.Value == _initialPincodeValue;
            if (valid == false)
            {
                await UserDialogs.AlertAsync(Label_DescriptionInvalid);

                pincode.Value = string.Empty;
            }
            
            return valid;
        }

        /// <summary>
        /// The first call saves the entered value, switches to the confirm phase and clears the
        /// field; the second call, reached only after validation matched, submits the saved value.
        /// </summary>
        private async Task Continue()
        {
            if (_initialPincode)
            {
                _initialPincodeValue = Pincode.Value;

                _initialPincode = false;
                Label_Description = Label_DescriptionConfirm;
                Pincode.Value = string.Empty;
            }
            else
            {
                KeyboardService.HideKeyboard();

                // Without an activation code the plain SetPincode call is used. With one,
                // SetPincodeWithSms sends both, and if that fails the page is closed instead of
                // staying open.
                if (string.IsNullOrEmpty(_context?.ActivationCode))
                {
                    if (await Execution.Try(() => FenleFenService.SetPincode(_initialPincodeValue), Label_PincodeSetFailed, true, true))
                    {
                        await StorePincodeAndNavigateToNextViewModel();
                    }
                }
                else
                {
                    if (await Execution.Try(() => FenleFenService.SetPincodeWithSms(_context?.ActivationCode, _initialPincodeValue), Label_PincodeSetFailed, true, true))
                    {
                        await StorePincodeAndNavigateToNextViewModel();
                    }
                    else await NavigationService.Close(this);
                }
            }
        }

        /// <summary>
        /// Stores the pincode in Settings and marks the device registered, then offers biometric
        /// setup only when the platform reports it available, passing along the detected
        /// authentication type.
        /// </summary>
        private async Task StorePincodeAndNavigateToNextViewModel()
        {
            await Execution.Try(async () =>
            {
                await Settings.SetPincode(_initialPincodeValue);
                Settings.DeviceIsRegistered = true;

                var biometricAvailable = await CrossFingerprint.Current.IsAvailableAsync(false);

                if (!biometricAvailable) await NavigationService.Navigate<NotificationSetupViewModel>();
                else
                {
                    var authType = await CrossFingerprint.Current.GetAuthenticationTypeAsync();

                    await NavigationService.Navigate<BiometricalSettingsViewModel, BiometricalSettingsViewModelContext>(new BiometricalSettingsViewModelContext() { AuthenticationType = authType });
                }
            }, null, true, true);
        }


        public override void Prepare(PinCodeViewModelContext context)
        {
            _context = context;
        }



        protected override string GetTitle => "Toegangscode";
        public string Label_DescriptionInitial => $"Kies een nieuwe vijfcijferige toegangscode voor {BrandService.GetCurrentBrand()?.AppName}.";
        public string Label_DescriptionConfirm => $"Bevestig de door u gekozen toegangscode.";
        public string Label_DescriptionInvalid => $"De toegangscode komt niet overeen.";
        public string Label_PincodeSetFailed => $"Het is niet gelukt om uw pincode in te stellen.";

        private string _initialPincodeValue = string.Empty;
        /// <summary>
        /// True while the first entry is awaited; Continue sets it false after saving
        /// _initialPincodeValue.
        /// </summary>
        private bool _initialPincode = true;

        private string _label_Description;
        public string Label_Description { get => _label_Description; set => SetProperty(ref _label_Description, value); }
    }
}
