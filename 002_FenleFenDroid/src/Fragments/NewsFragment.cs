/*
 * Shows the news list by binding NewsViewModel to fragment_news inside MainViewModel's content
 * frame, with setup from BaseFragment.
 */
using Android.Runtime;
using FenleFen.Core.ViewModels;
using MvvmCross.Binding.Droid.BindingContext;
using MvvmCross.Droid.Views.Attributes;
namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.NewsFragment")]
    public class NewsFragment : BaseFragment<NewsViewModel>
    {
        protected override int FragmentId => Resource.Layout.fragment_news;
    }
}
