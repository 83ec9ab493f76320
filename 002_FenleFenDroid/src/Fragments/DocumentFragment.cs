/*
 * Shows a single document by binding DocumentViewModel to fragment_document inside MainViewModel's
 * content frame, with setup from BaseFragment.
 */
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments {
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.DocumentFragment")]
    public class DocumentFragment : BaseFragment<DocumentViewModel> {
        protected override int FragmentId => Resource.Layout.fragment_document;
    }
}
