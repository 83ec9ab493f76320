/*
 * Drives the detail screen for one agreement that awaits the user's approval or signature. Prepare
 * stores the context. Initialize then copies the agreement's filename, note, attachment count and
 * signing flag into bindable properties and builds DetailItems. Commands open the document, the
 * attachment list or the shared approve/reject screen, or open the signing URL in a browser.
 * CanApprove needs the agreement to have been viewed and not to need signing. Opening the document
 * marks it viewed, and ViewAppearing recomputes CanApprove when the screen comes back.
 */
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Login;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using FenleFen.Core.Theming;
using FenleFen.Core.Models.Database;
using FenleFen.Core.Services;
using FenleFen.Core.Views;

namespace FenleFen.Core.ViewModels.Main.Actions {
    public class ActionDetailViewModel : BaseViewModel<ActionDetailViewModelContext> {
        #region AnalyticsReference

        public override string AnalyticsName => "Approval Detail";

        #endregion

        #region Localization

        private bool _needsSigning;

        /// <summary>
        /// The title switches between signing and approval wording on NeedsSigning, so the
        /// NeedsSigning setter must also announce a Title change.
        /// </summary>
        protected override string GetTitle => NeedsSigning ? "Ondertekenen" : "Accorderen";
        public bool NeedsSigning {
            get => _needsSigning;
            set {
                SetProperty(ref _needsSigning, value);
                RaisePropertyChanged(() => Title);
            }
        }

        private bool _canApprove;
        public bool CanApprove {
            get => _canApprove;
            set => SetProperty(ref _canApprove, value);
        }

        public string Label_DocumentToApprove => "Te accorderen document";

        private string _filename;
        public string Filename {
            get => _filename;
            set => SetProperty(ref _filename, value);
        }

        public string Label_OpenDocument => "Open document";

        public MvxAsyncCommand OpenDocumentCommand => new MvxAsyncCommand(async () => {
            // The agreement is marked viewed before navigating. When the user returns,
            // ViewAppearing reruns UpdateCanApprove, and this flag lets approval become possible
            // unless signing is needed.
            _context.Agreement.ViewedByUser = true;
            await NavigationService.Navigate<DocumentViewModel, DocumentViewModelContext>(new DocumentViewModelContext {
                Agreement = _context.Agreement
            });
        });



        /// <summary>
        /// With a null brand, the null-conditional access adds empty text to the sentence instead
        /// of throwing.
        /// </summary>
        public string Label_SigningDescription => "Dit document moet digitaal ondertekend worden. Dit is niet mogelijk in de " +
            BrandService.GetCurrentBrand()?.AppName + " app. Log in bij " + BrandService.GetCurrentBrand()?.Company + " op de website om verder te gaan.";
        public string Label_OpenInBrowser => "Open in browser";

        public MvxAsyncCommand SignInBrowserCommand => new MvxAsyncCommand(async () => {
            // A missing context, agreement or URL all give null here, which shows the alert
            // instead of opening the browser.
            var url = _context?.Agreement?.DocumentSigningUrl;
            if (String.IsNullOrEmpty(url))
                await UserDialogs.AlertAsync("Er mist een URL naar de pagina waar dit document getekend kan worden.");
            else
                await Xamarin.Essentials.Browser.OpenAsync(url);
        });


        public string Label_Approve => "Akkoord";
        public MvxAsyncCommand ApproveDocumentCommand => new MvxAsyncCommand(async () => {
            // Approve and reject open the same screen. Only Approve = true tells them apart; the
            // reject path leaves it at its default of false.
            await NavigationService.Navigate<ApproveDocumentViewModel, ApproveDocumentViewModelContext>(
                new ApproveDocumentViewModelContext { Agreement = _context.Agreement, Approve = true });
        });

        public string Label_Reject => "Afkeuren";
        public MvxAsyncCommand RejectDocumentCommand => new MvxAsyncCommand(async () => {
            await NavigationService.Navigate<ApproveDocumentViewModel, ApproveDocumentViewModelContext>(
                new ApproveDocumentViewModelContext { Agreement = _context.Agreement });
        });

        public string Label_Note => "Notitie";

        private string _note;
        public string Note {
            get => _note;
            set => SetProperty(ref _note, value);
        }



        public string Label_Attachments => "Bijlagen";


        private int _attachmentCount;
        public int AttachmentCount {
            get => _attachmentCount;
            set => SetProperty(ref _attachmentCount, value);
        }

        public MvxAsyncCommand AttachmentsCommand => new MvxAsyncCommand(async () => {
            await NavigationService.Navigate<AttachmentsViewModel, AttachmentsViewModelContext>(
                new AttachmentsViewModelContext { Attachments = _context.Agreement.Attachments });
        });

        public string Label_Details => "Details";
        public string Label_LegalEntity => "Rechtspersoon";
        public string Label_Type => "Type";
        public string Label_Period => "Periode";
        public string Label_PlacedOn => "Geplaatst op";
        public string Label_StatusAnnualReport => "Status jaarrekening";
        public string Label_IsSetBy => "Vaststelling door";
        #endregion

        #region Init

        /// <summary>
        /// Set in Prepare before Initialize runs. The commands and UpdateCanApprove read the
        /// agreement through it.
        /// </summary>
        private ActionDetailViewModelContext _context;

        public override void Prepare(ActionDetailViewModelContext parameter) {
            _context = parameter;
        }

        public List<object> DetailItems { get; private set; }

        public override async Task Initialize() {
            // With no agreement, none of the bound properties or DetailItems are filled.
            if (_context?.Agreement != null) {
                var a = _context.Agreement;
                var attachments = a.Attachments;
                Filename = attachments.RenderOrDefault?.Name;
                Note = a.GeplaatstNotitie;
                AttachmentCount = a.Attachments.Count;
                NeedsSigning = a.DocumentNeedsSigning;
                UpdateCanApprove();

                // One header followed by four property rows. GeplaatstOp is nullable, so a missing
                // date gives a null value for its row.
                DetailItems = new List<object> {
                    LabelItem.CreateHeader(Label_Details),
                    PropertyItem.CreateProperty(Label_LegalEntity, a.BedrijfNaam),
                    PropertyItem.CreateProperty(Label_Type, a.TypeDescription),
                    PropertyItem.CreateProperty(Label_Period, a.ExtendedPeriodTitle),
                    PropertyItem.CreateProperty(Label_PlacedOn, a.GeplaatstOp?.ToString()),
                };

                // Two more rows are added only when the agreement is an annual report whose report
                // is set, giving six items in total.
                if (a.IsAnnualReport && a.AnnualReportIsSet) {
                    DetailItems.AddRange(new[] {
                        PropertyItem.CreateProperty(Label_StatusAnnualReport, a.StatusJaarrekening),
                        PropertyItem.CreateProperty(Label_IsSetBy, a.WhoChangedDatumVastelling)
                    });
                }
                // DetailItems has a plain private setter that sends no notification, so the change
                // is announced by hand once the list is complete.
                RaisePropertyChanged(() => DetailItems);
            }
            await base.Initialize();
        }

        private void UpdateCanApprove() {
            // Example: a viewed agreement that needs signing gives false, a viewed one without
            // signing gives true, and an unviewed one gives false.
            CanApprove = _context.Agreement.ViewedByUser && !NeedsSigning;
        }

        /// <summary>
        /// Runs each time the screen reappears, for example after returning from DocumentViewModel,
        /// so CanApprove picks up ViewedByUser.
        /// </summary>
        public override void ViewAppearing() {
            base.ViewAppearing();
            UpdateCanApprove();
        }

        #endregion
    }

    /// <summary>
    /// Navigation parameter that carries the agreement to show.
    /// </summary>
    public class ActionDetailViewModelContext {
        public Agreement Agreement { get; set; }
    }
}
