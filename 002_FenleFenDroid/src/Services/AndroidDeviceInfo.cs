using FenleFen.Core.Api.Services;

namespace FenleFen.Droid.Services
{
    /// <summary>
    /// The device name sent to the portal when a PIN is registered, e.g. "Google Pixel 3".
    /// </summary>
    public class AndroidDeviceInfo : IDeviceInfo
    {
        public string DeviceName => Android.OS.Build.Manufacturer + " " + Android.OS.Build.Model;
    }
}
