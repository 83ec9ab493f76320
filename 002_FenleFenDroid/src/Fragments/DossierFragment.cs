/*
 * Shows a dossier's folder listing with sort, upload and share actions in the toolbar. A long
 * press switches the list to multiple choice, and Share later hands the checked rows to the view
 * model. The sort items are kept as fields so OnMenuItemClick can tell them apart, set the shared
 * sort order and reload. The Add item's visibility follows GoToUploadCommand: its
 * CanExecuteChanged event, subscribed in OnViewModelSet and removed in OnDetach, invalidates the
 * menu so OnPrepareOptionsMenu runs again.
 */
using Android.Content;
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;
using System.Linq;
using Android.Views;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;

namespace FenleFen.Droid.Fragments {
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.DossierFragment")]
    public class DossierFragment : BaseFragment<DossierViewModel>, IMenuItemOnMenuItemClickListener {
        /// <summary>
        /// These are reassigned each time the menu is created, so comparisons in OnMenuItemClick
        /// always use the items of the current menu.
        /// </summary>
        private IMenuItem sort_docdate_asc;
        private IMenuItem sort_docdate_desc;
        private IMenuItem sort_docname_asc;
        private IMenuItem sort_docname_desc;

        protected override int FragmentId => Resource.Layout.fragment_dossier;

        public override Android.Views.View OnCreateView(Android.Views.LayoutInflater inflater, Android.Views.ViewGroup container, Android.OS.Bundle savedInstanceState) {
            HasOptionsMenu = true;

            var view = base.OnCreateView(inflater, container, savedInstanceState);
            // A long press starts selection mode: taps then check rows instead of opening them.
            var list = view.FindViewById<Android.Widget.ListView>(Resource.Id.lstDossier);
            list.ItemLongClick += (s, e) => { list.ChoiceMode = Android.Widget.ChoiceMode.Multiple; list.SetItemChecked(e.Position, true); ViewModel.SetSelectionMode(true); };
            return view;
        }

        public override void OnViewModelSet() {
            base.OnViewModelSet();

            // Monitor changes in the Can_Execute command
            ViewModel.GoToUploadCommand.CanExecuteChanged += handleGoToUploadChanged;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) {
            inflater.Inflate(Resource.Menu.menu_dossier, menu);
            sort_docdate_asc = menu.FindItem(Resource.Id.sort_docdate_asc).SetOnMenuItemClickListener(this);
            sort_docdate_desc = menu.FindItem(Resource.Id.sort_docdate_desc).SetOnMenuItemClickListener(this);
            sort_docname_asc = menu.FindItem(Resource.Id.sort_docname_asc).SetOnMenuItemClickListener(this);
            sort_docname_desc = menu.FindItem(Resource.Id.sort_docname_desc).SetOnMenuItemClickListener(this);
            base.OnCreateOptionsMenu(menu, inflater);
        }

        public override void OnPrepareOptionsMenu(global::Android.Views.IMenu menu) {
            base.OnPrepareOptionsMenu(menu);

            menu.FindItem(Resource.Id.DocumentAdd).SetVisible(ViewModel.GoToUploadCommand.CanExecute());
        }

		public bool OnMenuItemClick(IMenuItem item) {
            // SortingMode is static on DossierViewModel, so the chosen order is shared by every
            // instance and lasts for the process. Clicking any other item only reloads.
            if (item == sort_docdate_asc)
                DossierViewModel.SortingMode = DossierSortOrder.docdate_asc;
            if (item == sort_docdate_desc)
                DossierViewModel.SortingMode = DossierSortOrder.docdate_desc;
            if (item == sort_docname_asc)
                DossierViewModel.SortingMode = DossierSortOrder.docname_asc;
            if (item == sort_docname_desc)
                DossierViewModel.SortingMode = DossierSortOrder.docname_desc;

            // The reload is not awaited, so the click returns at once while the data loads.
            ViewModel.ReloadData();

            return true;
        }

        public override async void OnResume() {
            base.OnResume();
            // No reload happens until the view model holds a Dossier.
            if (ViewModel.Dossier != null)
                await ViewModel.ReloadData();

           
        }

        public override void OnDetach() {
            // Remove event from viewmodel
            ViewModel.GoToUploadCommand.CanExecuteChanged -= handleGoToUploadChanged;

            base.OnDetach();
        }

        private void handleGoToUploadChanged(object sender, System.EventArgs e) {
            Activity.InvalidateOptionsMenu();
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            switch (item.ItemId) {
                case Resource.Id.DocumentAdd:
                    if (ViewModel.GoToUploadCommand.CanExecute())
                        ViewModel.GoToUploadCommand.Execute();
                    return true;
                case Resource.Id.DocumentShare:
                    // The checked rows of the selection are handed on.
                    var list = View.FindViewById<Android.Widget.ListView>(Resource.Id.lstDossier);
                    // The indexed Where pairs each FolderItems entry with list position i, so the
                    // adapter order must match FolderItems. For example, checked positions 0 and 2
                    // send the first and third items.
                    ViewModel.DownloadAndShare(ViewModel.FolderItems.Where((file, i) => list.IsItemChecked(i)).ToList());
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
