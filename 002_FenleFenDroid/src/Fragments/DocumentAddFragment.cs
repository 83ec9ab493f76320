/*
 * Shows the document upload screen by binding DocumentAddViewModel to fragment_document_add inside
 * MainViewModel's content frame, with setup from BaseFragment.
 */
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments {
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.DocumentAddFragment")]
    public class DocumentAddFragment : BaseFragment<DocumentAddViewModel> {
        protected override int FragmentId => Resource.Layout.fragment_document_add;
    }
}
