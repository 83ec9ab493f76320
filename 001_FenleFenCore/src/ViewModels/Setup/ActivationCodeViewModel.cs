/*
 * Setup step where the user enters the five-digit code received by SMS. The username and password
 * come in through Prepare and are used only to request a new code. A filled code is handed on to
 * PinCodeViewModel, which sets the pincode with it.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using MvvmCross;
using MvvmCross.Commands;
using System;
using System.Threading.Tasks;

namespace FenleFen.Core.ViewModels.Setup
{
    public class ActivationCodeViewModelContext
    {
        public string Username { get; set; }
        public string Password { get; set; }
    }

    public class ActivationCodeViewModel : BaseViewModel<ActivationCodeViewModelContext>
    {
        private ActivationCodeViewModelContext _context;

        public ActivationCodeViewModel()
        {
            ActivationCode = new PincodeModel(5);

            // Links the model to IsValidActivationCode and ContinueCommand, so continuing depends
            // on the code being completely filled; any filled value passes, with no further check
            // here.
            ActivationCode.SetValidation(IsValidActivationCode, ContinueCommand);
            ActivationCode.SetPropertyChangedOnParentViewModel(this, () => ActivationCode);
        }

        public override string AnalyticsName { get => "Setup ActivationCode"; }

        protected override string GetTitle => "Activeren";

        public string Label_Description => "Vul de bevestigingscode in die u via SMS ontvangt";

        public string Label_Resend => "Code opnieuw versturen";

        public PincodeModel ActivationCode { get; set; }

        /// <summary>
        /// Each read builds a new command instance around Continue.
        /// </summary>
        public MvxAsyncCommand ContinueCommand => new MvxAsyncCommand(Continue);

        private Task<bool> IsValidActivationCode(PincodeModel activationCode)
        {
            if (activationCode.IsFilled == false) return Task.FromResult(false);

            return Task.FromResult(true);
        }
        private async Task Continue()
        {
            // NOTE: We read the ActivationCode before navigating to the next ViewModel
            // to prevent the hiding of the keyboard which triggers a view reset...
            // Workaround for a weird bug in which the Nagivation service triggers a view reset
            var code = ActivationCode.Value;
            // Clearing happens only after the value is copied into code, which is what gets passed
            // on.
            ActivationCode.Value = string.Empty;

            await NavigationService.Navigate<PinCodeViewModel, PinCodeViewModelContext>(new PinCodeViewModelContext() { ActivationCode = code });
        }

        public override void Prepare(ActivationCodeViewModelContext context)
        {
            _context = context;
        }

        public MvxAsyncCommand ResendCommand => new MvxAsyncCommand(async () =>
        {
            // Re-runs authentication with the stored credentials to trigger a new SMS; the field
            // is cleared and the confirmation shown only when Execution.Try returns true. Without
            // Prepare, null credentials are passed.
            if (await Execution.Try(() => FenleFenService.Authenticate(_context?.Username, _context?.Password), null, false, true))
            {
                ActivationCode.Value = string.Empty;

                await UserDialogs.AlertAsync("Er is een bevestigingscode via SMS naar het bij ons bekende 06-nummer verstuurd.", "Bevestigingscode verstuurd");
            }
        });
    }
}
