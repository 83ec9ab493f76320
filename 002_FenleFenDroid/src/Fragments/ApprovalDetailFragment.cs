/*
 * Shows one approval item in MainViewModel's content frame and refreshes it each time the screen
 * resumes. Most overrides only forward to the base, so layout, toolbar and drawer come from
 * BaseFragment.
 */
using System;
using System.Threading.Tasks;
using Android.OS;
using Android.Runtime;
using Android.Views;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments {
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("ApprovalDetailFragment")]
    public class ApprovalDetailFragment : BaseFragment<ApprovalDetailViewModel> {
        protected override int FragmentId => Resource.Layout.fragment_approval_detail;

        public override void OnCreate(Bundle savedInstanceState) {
            base.OnCreate(savedInstanceState);
        }

        public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) {
            return base.OnCreateView(inflater, container, savedInstanceState);
        }

        public override async void OnResume() {
            base.OnResume();
            // OnResume hands control back to Android at this await, and the reload check runs
            // about 100 ms later.
            await Task.Delay(100);

            // No request is made while the view model holds no Agreement. The method is async
            // void, so nothing awaits the reload.
            if (ViewModel.Agreement != null)
                await ViewModel.ReloadData();
        }

        public override void OnViewCreated(View view, Bundle savedInstanceState) {
            base.OnViewCreated(view, savedInstanceState);
        }

        public override void OnInflate(global::Android.Content.Context context, global::Android.Util.IAttributeSet attrs, global::Android.OS.Bundle savedInstanceState) {
            base.OnInflate(context, attrs, savedInstanceState);
        }

        public override void OnViewStateRestored(global::Android.OS.Bundle savedInstanceState) {
            base.OnViewStateRestored(savedInstanceState);
        }
    }
}
