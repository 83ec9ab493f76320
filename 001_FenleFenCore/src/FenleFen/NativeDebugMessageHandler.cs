using System;
using ModernHttpClient;
using System.Net.Http;
using System.Threading.Tasks;
using System.Threading;

namespace FenleFen
{
    /// <summary>
    /// Native handler that wraps any send failure but a cancellation in one generic exception.
    /// </summary>
    public class NativeDebugMessageHandler : ModernHttpClient.NativeMessageHandler
    {
        public NativeDebugMessageHandler ()
            : base ()
        {
        }

        public NativeDebugMessageHandler (bool throwOnCaptiveNetwork, bool customSSLVerification, NativeCookieHandler cookieHandler)
            : base (throwOnCaptiveNetwork, customSSLVerification, cookieHandler)
        {
        }

        protected async override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            try
            {
                // ConfigureAwait(false) lets the continuation run without returning to the
                // caller's context.
                return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
            }
            catch(Exception ex) when (!(ex is OperationCanceledException))
            {
                // Connection error e.g. no internet; the original stays as the inner exception.
                throw new Exception("Network connection failure", ex);
            }
        }
    }
}
