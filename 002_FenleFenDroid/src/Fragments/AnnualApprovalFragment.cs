/*
 * Shows the annual approval report by binding ApprovalAnnualReportViewModel to
 * fragment_approval_annual inside MainViewModel's content frame, with setup from BaseFragment.
 */
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments {
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("AnnualApprovalFragment")]
    public class AnnualApprovalFragment : BaseFragment<ApprovalAnnualReportViewModel> {
        protected override int FragmentId => Resource.Layout.fragment_approval_annual;
    }
}
