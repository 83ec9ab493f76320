/*
 * Presents the send step of an approval by binding ApprovalSendViewModel to fragment_approval_send
 * inside MainViewModel's content frame. Toolbar, title and drawer toggle come from BaseFragment.
 */
using Android.Content;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V7.Widget;
using FenleFen.Core.ViewModels;
using FenleFen.Droid.Helpers;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Core.ViewModels;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.ApprovalSendFragment")]
    public class ApprovalSendFragment : BaseFragment<ApprovalSendViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_approval_send;
    }
}
