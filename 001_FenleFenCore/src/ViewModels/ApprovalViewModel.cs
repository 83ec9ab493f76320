/*
 * Loads an agreement collection from the agreement service and keeps a copy of its agreements,
 * sorted by name, for binding, with commands to open one agreement and to go on to sending. Each
 * collection reaches the AgreementCollection setter on the main thread, whether LoadAgreements
 * fetched it or the messenger pushed it. That setter refills Agreements, re-evaluates the send
 * command and calls the optional CanExecuteSendAction callback. A cleared message starts a reload
 * through ReloadCommand. Init and ReloadData both run the same load.
 */
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Core.Navigation;
using MvvmCross.Core.ViewModels;
using MvvmCross.Platform;
using MvvmCross.Plugins.Messenger;
using System;
using System.Linq;
using System.Reactive.Linq;
using System.Threading.Tasks;

namespace FenleFen.Core.ViewModels
{
    public class ApprovalViewModel : BaseViewModel
    {
        IAgreementService agreementService;
        
        /// <summary>
        /// Bound list, rebuilt as a whole by the AgreementCollection setter and never edited item
        /// by item.
        /// </summary>
        public OptimizedObservableCollection<Agreement> Agreements { get; } = new OptimizedObservableCollection<Agreement>();
        public ApprovalViewModel(IAgreementService agreementService, IMvxMessenger messenger)
        {
            this.agreementService = agreementService;

            // Pushed collections go through the property setter, so Agreements and the send
            // command are refreshed by this message.
            agreementsChangedSubscription = messenger.SubscribeOnMainThread<AgreementsChangedMessage>(a => AgreementCollection = a.AgreementCollection);
            // A clear message becomes a reload only when ReloadCommand allows execution at that
            // moment.
            agreementsClearedSubscription = messenger.SubscribeOnMainThread<AgreementsClearedMessage>(a =>
            {
                if (this.ReloadCommand.CanExecute())
                    this.ReloadCommand.Execute();
            });
        }
        public override string Title => this.LocalisedText("approval");
        public string NoDocuments => this.LocalisedText("nodocuments");
        public string NoPincode => this.LocalisedText("nopincode");

        /// <summary>
        /// Uses the same text key as NoDocuments. It is re-announced from the AgreementCollection
        /// setter so the empty-state text refreshes with the list.
        /// </summary>
        public string NoResultsText => this.LocalisedText("nodocuments");

        AgreementCollection agreementCollection;
        public AgreementCollection AgreementCollection
        {
            get
            {
                return agreementCollection;
            }

            set
            {
                SetProperty(ref agreementCollection, value);
                // Agreements named "B" and "A" end up as A, B, and any earlier items are dropped.
                Agreements.ReplaceWith(agreementCollection.Agreements.OrderBy(a => a.DisplayName));
                // The command is created lazily. If it does not exist yet, it reads the current
                // list when first built, so it needs no notification.
                if (goToSendCommand != null)
                    goToSendCommand.RaiseCanExecuteChanged();
                // Lets a view that tracks send availability outside the command learn that the
                // list changed.
                if (CanExecuteSendAction != null)
                    CanExecuteSendAction();
                base.RaisePropertyChanged(() => NoResultsText);
            }
        }

        MvxSubscriptionToken agreementsChangedSubscription;
        MvxSubscriptionToken agreementsClearedSubscription;

        MvxCommand<Agreement> openAgreementCommand;
        public MvxCommand<Agreement> OpenAgreementCommand => openAgreementCommand ?? (openAgreementCommand = new MvxCommand<Agreement>(doOpenAgreement));

        MvxCommand goToSendCommand;
        /// <summary>
        /// Send is enabled once any agreement has a status other than Unknown. An empty list or an
        /// all-Unknown list keeps it disabled.
        /// </summary>
        public MvxCommand GoToSendCommand => goToSendCommand ?? (goToSendCommand = new MvxCommand(goToSend, () => Agreements.Any(a => a.ApprovalStatus != AgreementStatus.Unknown)));

        public Action CanExecuteSendAction { get; set; }

        public override async Task ReloadData()
        {
            IsRefreshing = true;

            await LoadAgreements();

            IsRefreshing = false;
        }

        public async Task Init(string folderId = null)
        {
            await LoadAgreements();
        }

        /// <summary>
        /// Only the call that returns the observable is awaited. The collection arrives later
        /// through the subscription, so the returned task can finish before any data is shown.
        /// </summary>
        async Task LoadAgreements()
        {
            IsLoading = true;

            (await agreementService.GetAgreementsAsync(Priority.UserInitiated)).Subscribe(agreementCollection =>
            {
                // The callback can run off the UI thread, and the setter changes a bound
                // collection, so the assignment is marshalled.
                RunOnMainThread(() =>
                {
                    AgreementCollection = agreementCollection;
                });
            },
            ex =>
            {
                // Both the error callback and the completion callback clear IsLoading, so the
                // indicator goes off either way.
                HandleException(ex, Severity.Severe);
                IsLoading = false;
            },
            () =>
            {
                IsLoading = false;
            });
        }

        void doOpenAgreement(Agreement agreement)
        {
            // Passes the tapped agreement to the detail view model as its navigation parameter.
            InvokeOnMainThread(() => Mvx.Resolve<IMvxNavigationService>().Navigate<ApprovalDetailViewModel, Agreement>(agreement));
        }

        void goToSend()
        {
            ShowViewModel<ApprovalSendViewModel>();
        }
    }
}
