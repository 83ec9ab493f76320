/*
 * Shows a text viewer by binding TxtViewerViewModel to fragment_txtviewer inside MainViewModel's
 * content frame, with setup from BaseFragment.
 */
using MvvmCross.Droid.Views.Attributes;
using Android.Runtime;
using FenleFen.Core.ViewModels;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.TxtViewerFragment")]
    public class TxtViewerFragment : BaseFragment<TxtViewerViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_txtviewer;
    }
}
