/*
 * Exposes the device's name as a read-only string property.
 */
namespace FenleFen.Core.Api.Services
{
    public interface IDeviceInfo
    {
      string DeviceName { get; }
    }
}
