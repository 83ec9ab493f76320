/*
 * Shows the agreements the user has reviewed and sends them back with a confirmation code. Init
 * reads the locally stored agreement collection and keeps only agreements whose approval status is
 * known. It fills the texts that depend on the count and on the confirmation method. For the SMS
 * method it also asks the service to send a code and shows a toast with the outcome. Typing a code
 * enables the send command, which submits the filtered list with that code. A non-empty success
 * message clears the cache, alerts the user and closes this view model; otherwise the error text
 * is shown.
 */
using System;
using System.Collections.ObjectModel;
using System.Linq;
using System.Threading.Tasks;
using Acr.UserDialogs;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Localization;
using MvvmCross.Platform;

namespace FenleFen.Core.ViewModels
{
    public class ApprovalSendViewModel : BaseViewModel
    {
        private readonly IAgreementService agreementService;

        public OptimizedObservableCollection<Agreement> Agreements { get; } = new OptimizedObservableCollection<Agreement>();

        public override string Title => this.LocalisedText("post");

        public string Header => this.LocalisedText("approval");

        public string Introduction => this.LocalisedText("introduction");

        public string Instruction => this.LocalisedText("instruction");

        public string SendDocumentsButtonLabel => this.LocalisedText("send");

        public string SmsCodeRequested => this.LocalisedText("sms_code_requested");

        public string SmsSent => this.LocalisedText("smssent");

        public string SmsNotSent => this.LocalisedText("smsnotsent");

        public string SentSuccessful => this.LocalisedText("numsent");

        public string SentWithError => this.LocalisedText("numsent_witherror");

        public string BankText => this.LocalisedText("bank_instruction");

        public string Bank1 => this.LocalisedText("bank_abn_amro");

        public string Bank2 => this.LocalisedText("bank_ing");

        public string Bank3 => this.LocalisedText("bank_rabobank");

        public string Bank4 => this.LocalisedText("bank_regiobank");

        /// <summary>
        /// Fills the localised introduction with Agreements.Count, so three known agreements put 3
        /// into its placeholder; Init raises this property after refilling the list because a count
        /// change alone does not notify it.
        /// </summary>
        public string IntroductionText => string.Format(Introduction, Agreements.Count);

        /// <summary>
        /// The method name is upper-cased into the instruction, so "sms" becomes "SMS"; a null
        /// collection or method falls back to "PIN".
        /// </summary>
        public string CodeText => string.Format(Instruction, Collection?.ConfirmationMethod?.ToUpper() ?? "PIN");

        private AgreementCollection collection;
        public AgreementCollection Collection
        {
            get => collection;
            // ContainsCreditReport is computed from this collection, so a new collection also
            // raises a change for it.
            private set
            {
                SetProperty(ref collection, value);
                RaisePropertyChanged(() => ContainsCreditReport);
            }
        }

        private string pinCode = string.Empty;
        public string PinCode
        {
            get => pinCode;
            set
            {
                SetProperty(ref pinCode, value);
                // The send command's can-execute rule reads PinCode, so each code change also
                // raises a change for the command property.
                RaisePropertyChanged(() => SendDocumentsCommand);
            }
        }

        private string codeFieldLabel;
        public string CodeFieldLabel
        {
            get => codeFieldLabel;
            set => SetProperty(ref codeFieldLabel, value);
        }

        /// <summary>
        /// True only when a known-status agreement has the exact Typename "Kredietrapportage"; a
        /// null collection or agreement list gives false.
        /// </summary>
        public bool ContainsCreditReport => Collection?.Agreements?.FirstOrDefault(a => a.ApprovalStatus != AgreementStatus.Unknown && a.Typename == "Kredietrapportage") != null;

        public ApprovalSendViewModel(IAgreementService agreementService)
        {
            this.agreementService = agreementService;
        }

        public async Task Init()
        {
            Collection = await agreementService.GetAgreementsLocalAsync();
            // Only this filtered list is sent later; agreements with Unknown status are never
            // shown or submitted.
            Agreements.ReplaceWith(Collection.Agreements.Where(a => a.ApprovalStatus != AgreementStatus.Unknown));
            RaisePropertyChanged(() => IntroductionText);
            // For example, "sms" gives "SMS-code" and a missing method gives "PIN-code".
            CodeFieldLabel = $"{Collection?.ConfirmationMethod?.ToUpper() ?? "PIN"}-code";
            RaisePropertyChanged(() => CodeText);
            // ToLower makes the check case-insensitive; a null method requests no SMS.
            if (Collection.ConfirmationMethod?.ToLower() == "sms")
            {
                if (await agreementService.RequestConfirmationSms())
                {
                    UserDialogs.Instance.Toast(SmsSent, TimeSpan.FromMilliseconds(2000));
                }
                else
                {
                    UserDialogs.Instance.Toast(SmsNotSent, TimeSpan.FromMilliseconds(2000));
                }
            }
        }


        private MvxAsyncCommand sendDocumentsCommand;
        public MvxAsyncCommand SendDocumentsCommand =>
            sendDocumentsCommand ??
            (sendDocumentsCommand = new MvxAsyncCommand(doSendDocumentsAsync, () => !string.IsNullOrEmpty(PinCode)));

        private async Task doSendDocumentsAsync()
        {
            try
            {
                IsLoading = true;
                var result = await agreementService.SendReviewedAsync(Agreements.ToList(), PinCode, Priority.UserInitiated);
                // Success is judged only by a non-empty SuccessMessage; any other result is
                // treated as an error, including one with an empty ErrorMessage.
                if (!string.IsNullOrEmpty(result.SuccessMessage))
                {
                    // The local cache is cleared before the alert is shown and the view model
                    // closes.
                    await agreementService.ClearCache();
                    await UserDialogs.Instance.AlertAsync(SentSuccessful);
                    await Mvx.Resolve<IMvxNavigationService>().Close(this);
                }
                else
                {
                    UserDialogs.Instance.AlertAsync(string.Format(SentWithError, result.ErrorMessage));
                }
            }
            finally
            {
                // Runs even when the service throws, so the loading flag is reset; the exception
                // itself is not caught here.
                IsLoading = false;
            }
        }
    }
}
