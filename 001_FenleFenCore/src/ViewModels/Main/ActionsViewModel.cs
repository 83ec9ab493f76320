/*
 * Shows a list of action items built from agreements fetched through FenleFenService, optionally
 * narrowed to one company. Picking a company on the filter screen, or clearing the filter, sets
 * SelectedCompany and then reruns the refresh. The refresh empties ActionItems, fetches either
 * that company's agreements or all of them, and wraps each result in an ActionItem. Change
 * notifications for the derived flags are raised by hand, because ShowEmptyLabel,
 * ShowEmptyLabelAndFilterSet and HideLogo are computed from other state and do not notify on their
 * own.
 */
using System.Collections.Generic;
using MvvmCross.Commands;
using MvvmCross.ViewModels;
using System.Linq;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using FenleFen.Core.ViewModels.Main.Actions;
using FenleFen.Core.ViewModels.Main.Files;
using System.Threading.Tasks;
using MvvmCross.Logging;
using System.IO;


namespace FenleFen.Core.ViewModels.Main
{
    public class ActionsViewModel : BaseRefreshableViewModel
    {
        public override string AnalyticsName { get; }
        protected override string GetTitle => "Acties";

        public string Label_Upload => "Upload";
        public string Label_Filter => "Filter";
        public string Label_NoActions => "Geen openstaande acties.";
        public string Label_RemoveFilter => "Verwijder filter";
        public MvxObservableCollection<ActionItem> ActionItems { get; set; } = new MvxObservableCollection<ActionItem>();
        /// <summary>
        /// The empty label shows only when the base condition holds and the list has no items; a
        /// null collection counts as empty.
        /// </summary>
        public override bool ShowEmptyLabel => base.ShowEmptyLabel && (ActionItems?.Count ?? 0) == 0;
        private string _imageHeaderUrl;
        public string ImageHeaderUrl
        {

            get => _imageHeaderUrl;
            set
            {
                SetProperty(ref _imageHeaderUrl, value);
                // HideLogo is computed from the backing field, so it has to be notified again
                // after each assignment for bound views to update.
                RaisePropertyChanged(() => HideLogo);
            }
        }

        /// <summary>
        /// True only when the path is non-empty and names an existing local file; any other value,
        /// including one that points to no file on the device, gives false.
        /// </summary>
        public bool HideLogo => !string.IsNullOrEmpty(_imageHeaderUrl) && File.Exists(_imageHeaderUrl);

        /// <summary>
        /// True when the list is empty while a company filter is active, for example after
        /// filtering to a company that has no agreements.
        /// </summary>
        public bool ShowEmptyLabelAndFilterSet => ShowEmptyLabel && SelectedCompany?.Company != null;

        public bool HasSelectedCompany => SelectedCompany?.Company?.Name != null;


        private CompanyItem _selectedCompany;
        public CompanyItem SelectedCompany
        {
            get => _selectedCompany;
            set
            {
                SetProperty(ref _selectedCompany, value);
                // These three properties all read SelectedCompany, so each one is notified after
                // it changes.
                RaisePropertyChanged(() => CurrentFilterText);
                RaisePropertyChanged(() => ShowEmptyLabelAndFilterSet);
                RaisePropertyChanged(() => HasSelectedCompany);

            }
        }

        public MvxAsyncCommand<ActionItem> ActionItemClickedCommand =>
            new MvxAsyncCommand<ActionItem>(async a =>
                {
                    // Taps on read-only items are ignored; other items open the detail screen with
                    // the item's agreement.
                    if (!a.IsReadOnlyAction)
                    {
                        await NavigationService.Navigate<ActionDetailViewModel, ActionDetailViewModelContext>(
                            new ActionDetailViewModelContext() { Agreement = a.Agreement });
                    }
                });

        /// <summary>
        /// The filter button shows the chosen company's name, or the generic filter label when no
        /// company name is available.
        /// </summary>
        public string CurrentFilterText => SelectedCompany?.Company?.Name ?? Label_Filter;

        public MvxCommand ClearFilterCommand => new MvxCommand(() =>
        {
            // The filter is reset to null before the refresh, so the refresh takes the
            // all-agreements branch.
            SelectedCompany = null;
            RefreshCommand.Execute();
        });

        public MvxAsyncCommand UploadCommand => new MvxAsyncCommand(() => FilesViewModel.Upload(null));

        public override async Task Initialize()
        {
            // The empty text is set here, before any refresh runs, so the empty state already has
            // a message.
            EmptyLabel = this.Label_NoActions;
            var imageHeaderUrlResult = await BrandService.GetHeaderImagePath(true);
            ImageHeaderUrl = imageHeaderUrlResult?.Data;
            var whiteHeaderUrlResult = await BrandService.GetHeaderImagePath(false);
            ImageHeaderUrl = whiteHeaderUrlResult?.Data;
        }

        public override Task RefreshFinished()
        {
            // A finished refresh may have changed the item count, so both empty-state flags are
            // notified again before the base handling runs.
            RaisePropertyChanged(() => ShowEmptyLabel);
            RaisePropertyChanged(() => ShowEmptyLabelAndFilterSet);
            return base.RefreshFinished();
        }

        public MvxAsyncCommand SelectFilterCommand => new MvxAsyncCommand(async () =>
        {
            // The filter screen receives the current company id, or 0 when no company is chosen,
            // and returns a CompanyItem; a null result leaves both the filter and the list
            // unchanged.
            var company = await this.NavigationService
                .Navigate<ClientFilterViewModel, int, CompanyItem>(SelectedCompany?.Company?.Id ?? 0);
            if (company != null)
            {
                SelectedCompany = company;
                await RefreshCommand.ExecuteAsync();
            }
        });

        public override async Task RefreshCommandImplementation()
        {
            // The list is cleared and the empty flags are raised before the fetch, so a refresh
            // never appends to stale items.
            ActionItems.Clear();
            await RaisePropertyChanged(() => ShowEmptyLabel);
            await RaisePropertyChanged(() => ShowEmptyLabelAndFilterSet);
            // With a company id the fetch is limited to that company; otherwise all agreements are
            // requested.
            var actionResult = SelectedCompany?.Company?.Id != null ? await FenleFenService.GetAgreements(SelectedCompany.Company.Id) : await FenleFenService.GetAllAgreements();
            // A failed call or null data leaves the list empty.
            if (actionResult.Success && actionResult.Data != null)
            {
                // Each result is mapped by its runtime type. Agreement and ReviewedAgreementCache
                // each have their own constructor, and anything else becomes a default ActionItem,
                // so no result is dropped.
                var actions = actionResult.Data.Select(a =>
                {
                    if (a is Agreement) return new ActionItem(a as Agreement);
                    if (a is ReviewedAgreementCache) return new ActionItem(a as ReviewedAgreementCache);
                    return new ActionItem();
                });
                ActionItems.AddRange(actions);
            }
        }
    }
}
