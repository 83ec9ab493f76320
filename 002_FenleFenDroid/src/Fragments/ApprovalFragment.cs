/*
 * Lists approvals in MainViewModel's content frame and adds a send action to the toolbar whose
 * visibility follows the view model. OnViewModelSet hands the view model a callback that
 * invalidates the options menu. Android then calls OnPrepareOptionsMenu, which shows the send item
 * only while GoToSendCommand can execute. The callback is cleared in OnDetach. The list reloads on
 * each resume once AgreementCollection is set.
 */
using System;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FenleFen.Core.ViewModels;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments {
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.ApprovalFragment")]
    public class ApprovalFragment : BaseFragment<ApprovalViewModel> {
        protected override int FragmentId => Resource.Layout.fragment_approval;

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            // Without this flag, Android never calls OnCreateOptionsMenu or OnPrepareOptionsMenu
            // for this fragment.
            HasOptionsMenu = true;

            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override void OnViewModelSet() {
            base.OnViewModelSet();

            ViewModel.CanExecuteSendAction = handleGoToSendChanged;
        }

        public override void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater) {
            base.OnCreateOptionsMenu(menu, inflater);
            inflater.Inflate(Resource.Menu.menu_approval, menu);
        }

        public override void OnPrepareOptionsMenu(global::Android.Views.IMenu menu) {
            base.OnPrepareOptionsMenu(menu);

            menu.FindItem(Resource.Id.ApprovalSend).SetVisible(ViewModel.GoToSendCommand.CanExecute());
        }

        public override async void OnResume() {
            base.OnResume();
            if (ViewModel.AgreementCollection != null)
                await ViewModel.ReloadData();
        }

        public override void OnDetach() {
            // Cleared so the view model stops calling a handler that reads Activity after the
            // fragment has left it.
            ViewModel.CanExecuteSendAction = null;
            base.OnDetach();
        }

        private void handleGoToSendChanged() {
            Activity.InvalidateOptionsMenu();
        }

        public override bool OnOptionsItemSelected(IMenuItem item) {
            switch (item.ItemId) {
                case Resource.Id.ApprovalSend:
                    if (ViewModel.GoToSendCommand.CanExecute())
                        ViewModel.GoToSendCommand.Execute();
                    // The tap counts as handled even when the command cannot run, so it is not
                    // passed on to the base.
                    return true;
                default:
                    return base.OnOptionsItemSelected(item);
            }
        }
    }
}
