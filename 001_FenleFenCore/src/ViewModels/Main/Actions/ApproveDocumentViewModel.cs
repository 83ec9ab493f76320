/*
 * Drives the approve-or-reject form for one agreement. Prepare copies the display fields from the
 * context and sorts the document into a mode, and the Show* properties use that mode and the
 * Approve flag to decide which extra inputs appear. A rejection needs a reason. Approving an XBRL
 * annual report that is not yet set needs a shareholders-meeting answer and, on yes, a date.
 * Approving an XBRL credit report needs a receiving bank. NextCommand checks these inputs, asks
 * the service whether the agreement still exists, and then either opens ConfirmApprovalViewModel
 * with an AgreementReview built from the inputs or reports that someone else handled it and
 * returns to MainViewModel.
 */
using Acr.UserDialogs;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.RuntimeData;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Linq;

namespace FenleFen.Core.ViewModels.Main.Actions
{
    public class ApproveDocumentViewModel : BaseViewModel<ApproveDocumentViewModelContext>
    {
		public override string AnalyticsName => "Approval Approve/Reject";
		/// <summary>
		/// Set in Prepare. GetTitle is the only member that tolerates null here; the others read it
		/// directly, so Prepare must run first.
		/// </summary>
		private ApproveDocumentViewModelContext _context = null;

		private string _filename;
		private string _clientName;
		private string _status = string.Empty;
		private string _rejectReason = string.Empty;
		/// <summary>
		/// Three states: null means the yes/no question is still unanswered, which
		/// ShareholdersDateNotSet treats as missing input just like a yes without a date.
		/// </summary>
		private bool? _dateSetDuringShareholdersMeeting = null;
		private DateTime? _shareholdersDate = null;
		private Bank? _receivingBank = null;

		protected override string GetTitle => _context?.Approve == true ? "Accorderen" : "Afkeuren";

		private DocumentTypeMode Mode { get; set; } = DocumentTypeMode.Default;
		private bool AnnualReportIsSet { get; set; } = false;

		public override void Prepare(ApproveDocumentViewModelContext parameter)
		{
			_context = parameter;

			ClientName = _context.Agreement.GeplaatstVoorClient;
			Filename = _context.Agreement.DocumentTitle;
			Status = _context.Approve ? "Akkoord" : "Afkeuren";

			// Both special modes require XBRL format, and annual report is tested first, so an
			// XBRL document flagged as both annual and credit report becomes AnnualReport. Any
			// non-XBRL document is Default.
			Mode = _context.Agreement?.IsXBRLFormat == true && _context.Agreement.IsAnnualReport ? DocumentTypeMode.AnnualReport :
				_context.Agreement?.IsXBRLFormat == true && _context.Agreement.IsCreditReport ? DocumentTypeMode.CreditReport :
				DocumentTypeMode.Default;

			if (Mode == DocumentTypeMode.AnnualReport)
			{
				// Copied only for annual reports; in the other modes it keeps false, which never
				// hides anything because those modes show no shareholders block.
				AnnualReportIsSet = _context.Agreement.AnnualReportIsSet;
			}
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

		public bool ShowRejectionFields => _context.Approve == false;
		public string Label_RejectReason => "Toelichting voor afkeuren";
		public string Label_RejectReasonHint => "Licht uw keuze voor afkeuren kort toe";
		public string RejectReason
		{
			get => _rejectReason;
			set => SetProperty(ref _rejectReason, value);
		}

		public bool ShowApprovalFields => _context.Approve == true;

		/// <summary>
		/// The bank picker appears only when approving a credit report; BankIsUnspecified checks
		/// the same combination, so the bank is never required while hidden.
		/// </summary>
		public bool ShowBank => Mode == DocumentTypeMode.CreditReport && ShowApprovalFields;

		/// <summary>
		/// An annual report that is already set skips the shareholders block, and
		/// ShareholdersDateNotSet exempts it too.
		/// </summary>
		public bool ShowShareholders => Mode == DocumentTypeMode.AnnualReport && ShowApprovalFields && !AnnualReportIsSet;

		public string Label_DateSetDuringShareholdersMeeting => "Datum vaststelling";
		public string Label_DateSetDuringShareholdersMeetingHeader => "Vaststelling";
		public string Label_SelectDate => "Selecteer Datum";
		public string Label_DateSetDuringShareholdersMeetingDescription => "Is deze jaarrekening vastgesteld door algemene vergadering?";
		public string Label_Yes => "Ja";
		public string Label_No => "Nee";
		public bool? DateSetDuringShareholdersMeeting
		{
			get => _dateSetDuringShareholdersMeeting;
			set
			{
				SetProperty(ref _dateSetDuringShareholdersMeeting, value);
				// NoDateSetDuringShareholdersMeeting is computed from the field, so its change
				// must be raised here or bindings to it would keep the old value.
				RaisePropertyChanged(() => NoDateSetDuringShareholdersMeeting);
			}
		}
		public bool NoDateSetDuringShareholdersMeeting => _dateSetDuringShareholdersMeeting == false;

		public MvxAsyncCommand SetShareholdersYes => new MvxAsyncCommand(async () =>
		{
			DateSetDuringShareholdersMeeting = true;
		});
		public MvxAsyncCommand SetShareholdersNo => new MvxAsyncCommand(async () =>
		{
			DateSetDuringShareholdersMeeting = false;
			// Answering no also clears a date picked earlier, so that stale date does not travel
			// into the AgreementReview.
			ShareholdersDate = null;
		});

		public DateTime? ShareholdersDate
		{
			get => _shareholdersDate;
			set
			{
				SetProperty(ref _shareholdersDate, value);
				// The display text is derived from the date, so it is refreshed explicitly, for
				// example switching from the select-date label to the short date string.
				RaisePropertyChanged(() => SelectedShareholdersDateDisplayText);
			}
		}
		public string SelectedShareholdersDateDisplayText => ShareholdersDate == null ? Label_SelectDate : ShareholdersDate.Value.ToShortDateString();
		public MvxAsyncCommand PickShareholdersDateCommand => new MvxAsyncCommand(async () =>
		{
			// The picker opens on the chosen date, or on today when none is chosen yet. A
			// cancelled dialog (Ok false) leaves ShareholdersDate unchanged.
			DatePromptConfig cfg = new DatePromptConfig()
			{
				Title = Label_DateSetDuringShareholdersMeeting,
				iOSPickerStyle = iOSPickerStyle.Compact,
				SelectedDate = ShareholdersDate ?? DateTime.Today
			};
			DatePromptResult result = await UserDialogs.DatePromptAsync(cfg);
			if (result.Ok)
				ShareholdersDate = result.Value;

		});

		public string Label_Provisional => "Het publicatiestuk zal gedeponeerd worden met de status 'voorlopig'.\n\nLet op: Als u niet tijdig alsnog een vastgestelde versie deponeert dan loopt u het risico op een boete. Neem contact op met uw contactpersoon als u hier vragen over heeft.";

		public string Label_SelectBank => "Selecteer bank";
		public string Label_Bank => "Bank";
		public Bank? ReceivingBank
		{
			get => _receivingBank;
			set
			{
				SetProperty(ref _receivingBank, value);
				RaisePropertyChanged(() => SelectedBankDisplayText);
			}
		}
		public string SelectedBankDisplayText => ReceivingBank == null ? Label_SelectBank : ReceivingBank.ToString();
		public MvxAsyncCommand SelectBankCommand => new MvxAsyncCommand(async () =>
		{
			// Offers one option per Bank enum value, labelled with its ToString. Cancelling clears
			// any bank chosen earlier, so the bank check in NextCommand fails again until a bank
			// is picked.
			UserDialogs.ActionSheet(new ActionSheetConfig()
			{
				Title = "Selecteer bank",
				Options = Enum.GetValues(typeof(Bank)).Cast<Bank>().Select(b => new ActionSheetOption(
					b.ToString(),
					() =>
					{
						ReceivingBank = b;
					}
				)).ToList(),
				Cancel = new ActionSheetOption("Annuleren", () =>
				{
					ReceivingBank = null;
				})
			});
		});

		public string Label_Next => "Volgende";
		public MvxAsyncCommand NextCommand => new MvxAsyncCommand(async () =>
		{
			// validate input
			if (RejectReasonNotProvided())
			{
				await UserDialogs.AlertAsync("Geef een toelichting voor het afkeuren.");
				return;
			}
			// The checks run in order: reason, then shareholders, then bank. The first one that
			// fails shows its alert and returns, so each tap shows at most one message.
			if (ShareholdersDateNotSet())
			{
				await UserDialogs.AlertAsync("Geef de vaststelling aan.");
				return;
			}
			if (BankIsUnspecified())
			{
				await UserDialogs.AlertAsync("Geef een bank op.");
				return;
			}

			// check if agreement is already processed
			Result<bool> existResult = await Execution.TryGetResult(
				() => FenleFenService.AgreementStillExists(_context.Agreement.CompanyId, _context.Agreement.Id),
				"Kan document niet valideren",
				true, true);

			// When the existence lookup itself fails, Success is false and neither branch runs, so
			// the form stays open with its input intact.
			if (existResult.Success && existResult.Data)
			{
				// The review carries every input regardless of mode; for example, a rejection
				// passes a null shareholders answer and date and a null bank unless these were
				// set. The confirmation method is read per company from the local cache.
				await NavigationService.Navigate<ConfirmApprovalViewModel, ConfirmApprovalViewModelContext>(new ConfirmApprovalViewModelContext
				{
					Review = new AgreementReview
					{
						Agreement = _context.Agreement,
						Approved = _context.Approve,
						StatusDisplay = Status,
						RejectReason = RejectReason,
						DateSetDuringShareholdersMeeting = DateSetDuringShareholdersMeeting,
						ShareholdersDate = ShareholdersDate,
						ReceivingBank = ReceivingBank,
					},
					ConfirmationMethod = LocalCacheService.GetConfirmationMethod(_context.Agreement.CompanyId)
				});
			}
			else if (existResult.Success && !existResult.Data)
			{
				await UserDialogs.AlertAsync("Dit document is al door iemand anders verwerkt. U hoeft niets meer te doen.", "Reeds verwerkt");

				await NavigationService.Navigate<MainViewModel>();
			}
		});

		private bool ShareholdersDateNotSet()
		{
			// Example: approving an annual report that is not set, with the answer yes and no
			// date, returns true. The answer no returns false, because no date is needed. A credit
			// report or a rejection always returns false.
			return _context.Approve &&
				   !AnnualReportIsSet &&
				   ((Mode == DocumentTypeMode.AnnualReport && ShowApprovalFields && (DateSetDuringShareholdersMeeting == null || (DateSetDuringShareholdersMeeting == true && ShareholdersDate == null))
				   ));
		}

		private bool RejectReasonNotProvided()
		{
			// Only null or "" count as missing, so a reason made only of spaces passes. Approvals
			// never trip this check.
			return ShowRejectionFields && string.IsNullOrEmpty(RejectReason);
		}

		private bool BankIsUnspecified()
		{
			// Example: approving a credit report with ReceivingBank null returns true. A rejection
			// returns false whatever the bank.
			return _context.Approve &&
				(Mode == DocumentTypeMode.CreditReport && ReceivingBank == null);
		}

		private enum DocumentTypeMode
		{
			Default,
			AnnualReport,
			CreditReport
		}
	}
}
