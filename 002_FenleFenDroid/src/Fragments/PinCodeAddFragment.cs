/*
 * Shows the PIN setup screen by binding PinCodeAddViewModel to fragment_pincode_add inside
 * AuthViewModel's content frame, with setup from BaseFragment.
 */
using MvvmCross.Droid.Views.Attributes;
using Android.Runtime;
using FenleFen.Core.ViewModels;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(AuthViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.PinCodeAddFragment")]
    public class PinCodeAddFragment : BaseFragment<PinCodeAddViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_pincode_add;
    }
}
