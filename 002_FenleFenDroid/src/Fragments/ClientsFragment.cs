/*
 * Shows the clients screen by binding ClientsViewModel to fragment_clients inside MainViewModel's
 * content frame, with setup from BaseFragment.
 */
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Support.V4;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.ClientsFragment")]
    public class ClientsFragment : BaseFragment<ClientsViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_clients;
    }
}
