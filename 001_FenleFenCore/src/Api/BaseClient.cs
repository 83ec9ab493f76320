/*
 * Runs remote calls for derived API clients only when the device reports a network connection. It
 * retries calls that fail with a WebException, waiting longer before each try. When offline, it
 * returns the default of the result type without calling the action. The wrapped IWebApiClient is
 * stored once here for subclasses.
 */
using FenleFen.Core.Api.Client;
using Polly;
using Polly.Retry;
using System;
using System.Net;
using System.Threading.Tasks;
using Plugin.Connectivity;

namespace FenleFen.Core.Api
{
    public abstract class BaseClient
    {
        protected readonly IWebApiClient apiClient;

        /// <summary>
        /// The client is required, so a null argument fails at construction rather than at the
        /// first request.
        /// </summary>
        public BaseClient(IWebApiClient apiClient)
        {
            if (apiClient == null)
            {
                throw new ArgumentNullException(nameof(apiClient));
            }

            this.apiClient = apiClient;
        }

        /// <summary>
        /// When offline the action is never run, so callers get default(TResult), which is null for
        /// reference types, and must handle that. Only WebException is retried; any other exception
        /// propagates at once.
        /// </summary>
        protected async Task<TResult> ExecuteRemoteRequest<TResult>(Func<Task<TResult>> action)
        {
            TResult result = default(TResult);

            if (CrossConnectivity.Current.IsConnected)
            {
                result = await Policy
                    .Handle<WebException>()
                    .WaitAndRetryAsync(retryCount: 5, sleepDurationProvider: retryAttempt => TimeSpan.FromSeconds(Math.Pow(2, retryAttempt)))
                    .ExecuteAsync(action)
                    .ConfigureAwait(false);
            }

            return result;
        }
    }
}
