// Stand-in for Plugin.Fingerprint 1.x: the device's fingerprint sensor (Device.HasFingerprint); an
// authentication is a "fingerprint" dialog on the device, authenticated when answered OK.
// The Android entry points of CrossFingerprint are in another file (partial class).
using System.Threading.Tasks;
using FenleFen.Stubs;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
	public interface IFingerprint
	{
		Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
		Task<FingerprintAuthenticationResult> AuthenticateAsync(string reason);
	}

	public class FingerprintAuthenticationResult
	{
		public bool Authenticated { get; set; }
	}
}

namespace Plugin.Fingerprint
{
	public static partial class CrossFingerprint
	{
		public static IFingerprint Current { get; } = new DeviceFingerprint();
	}

	class DeviceFingerprint : IFingerprint
	{
		public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false)
		{
			return Task.FromResult(Device.HasFingerprint);
		}

		public async Task<FingerprintAuthenticationResult> AuthenticateAsync(string reason)
		{
			if (!Device.HasFingerprint)
				return new FingerprintAuthenticationResult { Authenticated = false };
			var dialog = await Device.Open(new DeviceDialog { Kind = "fingerprint", Message = reason }).Closed.ConfigureAwait(false);
			return new FingerprintAuthenticationResult { Authenticated = dialog.Ok };
		}
	}
}
