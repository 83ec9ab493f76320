// Stand-in for Plugin.Connectivity: the device's network state (Device.IsConnected).
using Plugin.Connectivity.Abstractions;
using FenleFen.Stubs;

namespace Plugin.Connectivity.Abstractions
{
	/// <summary>
	/// Only IsConnected; the plugin's interface also raises ConnectivityChanged.
	/// </summary>
	public interface IConnectivity
	{
		bool IsConnected { get; }
	}
}

namespace Plugin.Connectivity
{
	public static class CrossConnectivity
	{
		public static IConnectivity Current { get; } = new DeviceConnectivity();
	}

	class DeviceConnectivity : IConnectivity
	{
		public bool IsConnected => Device.IsConnected;
	}
}
