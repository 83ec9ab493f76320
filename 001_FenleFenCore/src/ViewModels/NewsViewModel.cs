/*
 * Fetches news articles from the news service into NewsItems, replacing the whole list on each
 * result. Selecting an article navigates to NewsDetailViewModel with that article. Init and
 * ReloadData both call LoadMore, which subscribes and returns a completed task at once.
 */
using System.Threading.Tasks;
using FenleFen.Core.Api.Services;
using FenleFen.Core.Helpers;
using FenleFen.Core.Models;
using Fusillade;
using MvvmCross.Core.ViewModels;
using System;
using System.Reactive.Linq;

namespace FenleFen.Core.ViewModels
{
    public class NewsViewModel : BaseViewModel
    {
        INewsService newsService;
        public override string Title => this.LocalisedText("news");

        public OptimizedObservableCollection<NewsArticle> NewsItems { get; set; } = new OptimizedObservableCollection<NewsArticle>();

        public NewsViewModel(INewsService newsService)
        {
            this.newsService = newsService;
        }

        MvxCommand<NewsArticle> showDetailCommand;
        public IMvxCommand ShowDetailCommand => showDetailCommand ?? (showDetailCommand = new MvxCommand<NewsArticle>(ShowArticleDetail));

        public override Task ReloadData()
        {
            IsRefreshing = true;

            LoadMore();

            IsRefreshing = false;

            return Task.FromResult(0);
        }

        public Task Init()
        {
            LoadMore();

            return Task.FromResult(0);
        }

        /// <summary>
        /// Subscribing does not wait for results, so IsLoading is set back to false before any
        /// article arrives. Errors are reported later through HandleException.
        /// </summary>
        Task LoadMore()
        {
            IsLoading = true;

            newsService.GetNewsAsync(Priority.Explicit).Subscribe(result =>
            {
                // Each emission replaces the list rather than appending to it, and the change runs
                // on the main thread because the collection is bound.
                RunOnMainThread(() => NewsItems.ReplaceWith(result));
            }, ex => HandleException(ex));

            IsLoading = false;

            return Task.FromResult(0);
        }

        void ShowArticleDetail(NewsArticle article)
        {
            // Hands the article to NewsDetailViewModel, whose Prepare stores it as Item.
            ShowViewModel<NewsDetailViewModel, NewsArticle>(article);
        }
    }
}
