/*
 * Shows the approval comment screen by binding ApprovalCommentViewModel to
 * fragment_approval_comment inside MainViewModel's content frame, with toolbar and drawer setup
 * from BaseFragment.
 */
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments
{
	[MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
	[Register("fenlefen.droid.fragments.ApprovalCommentFragment")]
	public class ApprovalCommentFragment : BaseFragment<ApprovalCommentViewModel>
	{
		protected override int FragmentId => Resource.Layout.fragment_approval_comment;
	}
}
