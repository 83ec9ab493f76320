/*
 * Shows the contact screen by binding ContactViewModel to fragment_contact inside MainViewModel's
 * content frame, with the shared toolbar and drawer setup from BaseFragment.
 */
using Android.Runtime;
using Android.Support.V7.Widget;
using FenleFen.Core.ViewModels;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.ContactFragment")]
    public class ContactFragment : BaseFragment<ContactViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_contact;
    }
}
