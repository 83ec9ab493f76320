/*
 * Serves news articles from an Akavache cache under the key news, refreshing them through
 * INewsClient with a token from the authentication service. GetNewsAsync emits the cached list and
 * may fetch a newer one. GetArticle searches only what has already been stored under that key.
 */
namespace FenleFen.Core.Api.Services
{
    using Clients;
    using Fusillade;
    using Models;
    using Resolvers;
    using System.Collections.Generic;
    using System.Linq;
    using System.Reactive.Linq;
    using Akavache;
    using System;
    using System.Threading.Tasks;

    class NewsService : INewsService
    {
        private readonly IAuthenticationService authenticationService;
        private readonly INewsClient newsClient;
        private readonly Client.IHttpResponseResolver newsHttpResponseResolver;
        private IBlobCache cache;
        
        public NewsService(INewsClient newsClient, IAuthenticationService authenticationService, IBlobCache cache = null)
        {
            if (authenticationService == null)
            {
                throw new ArgumentNullException("authenticationService");
            }

            this.authenticationService = authenticationService;

            this.newsClient = newsClient;
            newsHttpResponseResolver = new DefaultHttpResponseResolver();
            
            // With no cache supplied, the service uses the shared BlobCache.LocalMachine.
            this.cache = cache ?? BlobCache.LocalMachine;   
        }

        public IObservable<IEnumerable<NewsArticle>> GetNewsAsync(
            Priority priority = Priority.UserInitiated)
        {
            // The observable can emit twice, first the cached list and then the fetched one. The
            // predicate receives the time the cached entry was created and refetches when it is
            // over an hour old, e.g. cached at 09:00 and read at 10:30.
            return cache.GetAndFetchLatest("news",
                        async () =>
                        {
                            var tokenResult = await authenticationService.GetTokenAsync();
                            return await newsClient.GetArticles(tokenResult.AuthToken, priority);
                        },
                        (offset) => DateTimeOffset.Now - offset > TimeSpan.FromHours(1));
        }

        public async Task<NewsArticle> GetArticle(int articleId)
        {
            var news = await cache.GetObject<IEnumerable<NewsArticle>>("news");

            // article_id is a string, so the id is compared as text: 42 matches "42" but not
            // "042", and no match returns null.
            return news.FirstOrDefault(a => a.article_id == articleId.ToString());
        }
    }
}
