/*
 * Shows one news item by binding NewsDetailViewModel to fragment_news_detail inside
 * MainViewModel's content frame, with setup from BaseFragment.
 */
using MvvmCross.Droid.Views.Attributes;
using FenleFen.Core.ViewModels;
using Android.Runtime;

namespace FenleFen.Droid.Fragments
{
    [MvxFragmentPresentation(typeof(MainViewModel), Resource.Id.content_frame)]
    [Register("fenlefen.droid.fragments.NewsDetailFragment")]
    public class NewsDetailFragment : BaseFragment<NewsDetailViewModel>
    {
		protected override int FragmentId => Resource.Layout.fragment_news_detail;
	}
}
