/*
 * Shows one agreement passed in through Prepare as localised label/value rows plus its file list,
 * and lets the user approve or reject it. Approve and reject stay disabled until a file has been
 * opened, which marks the agreement as viewed and saves it, and while the agreement still needs
 * signing. Opening a file that needs signing first offers a portal login in the browser. Both
 * decisions prompt for a comment, save through the agreement service and close the view. Approving
 * an annual XBRL report first navigates to a page that collects establishment details.
 */
using Akavache;

namespace FenleFen.Core.ViewModels
{
    using FenleFen.Core.Api.Services;
    using FenleFen.Core.Helpers;
    using FenleFen.Core.Models;
    using MvvmCross.Core.Navigation;
    using MvvmCross.Core.ViewModels;
    using MvvmCross.Platform;
    using Acr.UserDialogs;
    using System.Threading.Tasks;
    using File;
    using MvvmCross.Plugins.WebBrowser;

    /// <summary>
    /// Takes its Agreement as the navigation parameter; the agreement and file services come from
    /// the constructor, and other services are resolved from Mvx when needed.
    /// </summary>
    public class ApprovalDetailViewModel : BaseViewModel<Agreement>
    {
        private Agreement agreement;
        private IFileService fileService;
        private readonly IAgreementService agreementService;

        public ApprovalDetailViewModel(IAgreementService agreementService,
            IFileService fileService)
        {
            this.agreementService = agreementService;
            this.fileService = fileService;
        }

        public override string Title => this.LocalisedText("approval");
        public string Approve => this.LocalisedText("approve");
        public string Reject => this.LocalisedText("reject");
        public string ReadDocumentFirstText => this.LocalisedText("readdocument");

        public Agreement Agreement
        {
            get
            {
                return this.agreement;
            }
            set
            {
                this.SetProperty(ref this.agreement, value);
            }
        }

        public string Client => this.LocalisedText("client");
        public string ID => this.LocalisedText("id");
        public string Period => this.LocalisedText("period");
        public string PlacedTimestamp => this.LocalisedText("placedtimestamp");
        public string Comment => this.LocalisedText("comment");
        public string PaymentReference => this.LocalisedText("paymentreference");

        public OptimizedObservableCollection<LabelWithValue> Metadata { get; }
            = new OptimizedObservableCollection<LabelWithValue>();

        public OptimizedObservableCollection<AgreementFile> Files { get; }
            = new OptimizedObservableCollection<AgreementFile>();

        public string CommentTitle => this.LocalisedText("comment_title");
        public string CommentMessage => this.LocalisedText("comment_message");
        public string StatusApproved => this.LocalisedText("status_approved");
        public string StatusRejected => this.LocalisedText("status_rejected");
        public string CommentOK => this.LocalisedText("comment_ok");
        public string CommentCancel => this.LocalisedText("comment_cancel");
        public string CommentRequired => this.LocalisedText("comment_required");
        public string CommentRequiredReason => this.LocalisedText("comment_required_reason");

        /// <summary>
        /// Only stores the agreement; the metadata rows and files are filled later, when ReloadData
        /// runs LoadData.
        /// </summary>
        public override void Prepare(Agreement parameter)
        {
            Agreement = parameter;
        }

        public override async Task ReloadData()
        {
            IsRefreshing = true;
            await LoadData();
            IsRefreshing = false;
        }

        /// <summary>
        /// Does nothing when no agreement was prepared. It returns a completed task because all its
        /// work is handed to the main thread, where the bound collections must be changed.
        /// </summary>
        private Task LoadData()
        {
            if (Agreement != null)
            {
                InvokeOnMainThread(() =>
                {
                    // Missing values show as "-": a null placed timestamp, or a blank note or
                    // payment reference.
                    Metadata.ReplaceWith(new[]
                    {
                        new LabelWithValue(Client, Agreement.GeplaatstVoorClient),
                        new LabelWithValue(ID, Agreement.Id),
                        new LabelWithValue(Period, Agreement.PeriodeText),
                        new LabelWithValue(PlacedTimestamp, Agreement.GeplaatstOp?.ToString() ?? "-"),
                        new LabelWithValue(Comment, string.IsNullOrWhiteSpace(Agreement.GeplaatstNotitie) ? "-" : Agreement.GeplaatstNotitie),
                        new LabelWithValue(PaymentReference, string.IsNullOrWhiteSpace(Agreement.Betalingskenmerk) ? "-" : Agreement.Betalingskenmerk),
                    });
                    Files.ReplaceWith(Agreement.Files);
                    // Refreshes every binding, including CanApprove, so the buttons match the
                    // agreement that was just loaded.
                    RaiseAllPropertiesChanged();
                });
            }

            return Task.FromResult(0);
        }

        private MvxAsyncCommand<AgreementFile> openFileCommand;
        private IMvxAsyncCommand rejectCommand;
        private IMvxAsyncCommand approveCommand;

        /// <summary>
        /// Each command is created on first access and cached in its field, so bindings and
        /// RaiseCanExecuteChanged work on the same instance.
        /// </summary>
        public MvxAsyncCommand<AgreementFile> OpenFileCommand => openFileCommand ?? (openFileCommand = new MvxAsyncCommand<AgreementFile>(OpenOrSignFile));

        public IMvxAsyncCommand RejectCommand => rejectCommand ?? (rejectCommand =
            new MvxAsyncCommand(doRejectAsync, () => CanApprove));

        public IMvxAsyncCommand ApproveCommand => approveCommand ?? (approveCommand =
            new MvxAsyncCommand(doApproveAsync, () => CanApprove));

        /// <summary>
        /// Both parts use null-safe comparisons. Viewed true with NeedsSigning null gives true;
        /// NeedsSigning true gives false; a null agreement gives false.
        /// </summary>
        public bool CanApprove => agreement?.ViewedByUser == true && agreement?.NeedsSigning != true;

        private async Task OpenOrSignFile(AgreementFile file)
        {
            if (agreement?.NeedsSigning == true)
            {
                var text = string.Format(
                    "Dit document moet digitaal ondertekend worden. Log in op {0} om dit document te ondertekenen.", "Voorbeeldportaal");
                // A confirm result of true (the view-file button) falls through to open the file.
                // The cancel button gives false and opens the portal page instead.
                var confirmed = await UserDialogs.Instance.ConfirmAsync(text, null, "Bestand bekijken", "Inloggen");
                if (!confirmed)
                {
                    var url = string.Format("{0}/index.php5?set_active_module_id=eaa&command=eaat40", "https://portal.example");
                    Mvx.Resolve<IMvxWebBrowserTask>().ShowWebPage(url);
                    return;
                }
            }

            await OpenFile(file);
        }

        public struct LabelWithValue
        {
            public LabelWithValue(string label, string value)
            {
                Label = label;
                Value = value;
            }

            public string Label { get; }
            public string Value { get; }
        }

        private async Task OpenFile(AgreementFile file)
        {
            try
            {
                // A failed open is reported as a minor error and does not stop the agreement from
                // being marked as viewed below.
                await Mvx.Resolve<IFileManager>().TryOpenFileAsync(file);
            }
            catch (OpenFileFailedException exc)
            {
                this.HandleException(exc, Severity.Minor);
            }

            // Runs only on the first open. The saved flag changes CanApprove, but the commands'
            // can-execute lambdas are not re-evaluated by themselves, so both commands are told to
            // check again.
            if (!agreement.ViewedByUser)
            {
                agreement.ViewedByUser = true;
                await this.agreementService.UpdateAgreement(agreement);

                RaisePropertyChanged(() => CanApprove);
                ApproveCommand.RaiseCanExecuteChanged();
                RejectCommand.RaiseCanExecuteChanged();
            }
        }

        private Task doRejectAsync()
        {
            return doUpdateStatusAsync(AgreementStatus.Rejected);
        }

        private async Task doApproveAsync()
        {
            // Other agreement types skip straight to the comment prompt.
            if (agreement.IsAnnualXBRLReport)
            {
                var navigation = Mvx.Resolve<IMvxNavigationService>();
                var reportInfo = await navigation.Navigate<ApprovalAnnualReportViewModel, AnnualReportEstablishedInfo>();
                // A null result means the report page was left without an answer, so approval
                // stops here without prompting or closing.
                if (reportInfo == null)
                {
                    return;
                } 

                // The establishment fields are copied only when a date was given; they are saved
                // together with the status by the later update.
                if (reportInfo.EstablishDate != null)
                {
                    agreement.EstablishDate = reportInfo.EstablishDate;
                    agreement.IsEstablished = reportInfo.IsEstablished;
                }
            }

            await doUpdateStatusAsync(AgreementStatus.Approved);
        }

        private async Task doUpdateStatusAsync(AgreementStatus status)
        {
            // Guards against the enum's default value; only Approved and Rejected reach this
            // method from the commands.
            if (status == default(AgreementStatus))
            {
                throw new System.ArgumentException("Status has to be one of (approved, rejected)");
            }

            // The chosen localised status word fills the placeholder in the comment message
            // format.
            var statusString = status == AgreementStatus.Approved ? StatusApproved : StatusRejected;

            var dialogService = Mvx.Resolve<IUserDialogs>();
            var commentResult = await dialogService.PromptAsync(new PromptConfig
            {
                Message = string.Format(CommentMessage, statusString),
                InputType = InputType.Default,
                Title = CommentTitle,
                OkText = CommentOK,
                Placeholder = "",
                IsCancellable = true,
                CancelText = CommentCancel,
            });

            if (commentResult.Ok)
            {
                // A rejection needs a reason. Returning here skips the close, so the view stays
                // open and the user can reject again.
                if (status == AgreementStatus.Rejected && string.IsNullOrWhiteSpace(commentResult.Text))
                {
                    await dialogService.AlertAsync(CommentRequiredReason, CommentRequired);
                    return;
                }

                // Agreement and agreement refer to the same field, so this also updates the
                // instance that CanApprove reads.
                Agreement.Remark = commentResult.Text;
                Agreement.ApprovalStatus = status;
                await agreementService.UpdateAgreement(Agreement);
            }

            // Also reached when the prompt is cancelled, so cancelling closes the view without
            // saving anything.
            this.Close(this);
        }
    }
}
