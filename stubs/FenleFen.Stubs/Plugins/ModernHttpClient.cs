// Stand-in for ModernHttpClient: the device's HTTP handler; requests count as device work and fail when the device is offline.
using System.Net.Http;
using System.Threading;
using System.Threading.Tasks;
using FenleFen.Stubs;

namespace ModernHttpClient
{
	public class NativeMessageHandler : HttpClientHandler
	{
		public NativeMessageHandler()
		{
		}

		public NativeMessageHandler(bool throwOnCaptiveNetwork, bool customSSLVerification, NativeCookieHandler cookieHandler = null)
		{
		}

		protected override async Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
		{
			Device.BeginWork();
			try
			{
				if (!Device.IsConnected)
					throw new HttpRequestException("The device has no network connection.");
				return await base.SendAsync(request, cancellationToken).ConfigureAwait(false);
			}
			finally
			{
				Device.EndWork();
			}
		}
	}

	/// <summary>Only named by the core (a constructor parameter); holds nothing.</summary>
	public class NativeCookieHandler
	{
	}
}
