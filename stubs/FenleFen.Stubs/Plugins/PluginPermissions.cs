// Stand-in for Plugin.Permissions (before 6.0): the device's runtime permissions. A request is granted
// when Device.GrantPermissions is set, else denied; the answers are remembered per phone.
using System.Collections.Generic;
using System.Threading.Tasks;
using FenleFen.Stubs;
using Plugin.Permissions.Abstractions;

namespace Plugin.Permissions.Abstractions
{
	public enum Permission
	{
		Camera,
		Storage
	}

	public enum PermissionStatus
	{
		Denied,
		Granted,
		Unknown
	}

	public interface IPermissions
	{
		Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission);
		Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission);
		Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions);
	}
}

namespace Plugin.Permissions
{
	public static class CrossPermissions
	{
		public static IPermissions Current { get; } = new DevicePermissions();
	}

	class DevicePermissions : IPermissions
	{
		readonly Dictionary<string, Dictionary<Permission, PermissionStatus>> phones = new Dictionary<string, Dictionary<Permission, PermissionStatus>>();

		/// <summary>The answers given on this phone (its data folder): a new phone has none.</summary>
		Dictionary<Permission, PermissionStatus> answers
		{
			get
			{
				lock (phones)
				{
					if (!phones.TryGetValue(Device.DataFolder, out var found))
						phones[Device.DataFolder] = found = new Dictionary<Permission, PermissionStatus>();
					return found;
				}
			}
		}

		/// <summary>Granted once a request was granted; Denied before that, as on Android.</summary>
		public Task<PermissionStatus> CheckPermissionStatusAsync(Permission permission)
		{
			lock (answers)
				return Task.FromResult(answers.TryGetValue(permission, out var status) && status == PermissionStatus.Granted ? PermissionStatus.Granted : PermissionStatus.Denied);
		}

		/// <summary>True after the user denied an earlier request, as on Android.</summary>
		public Task<bool> ShouldShowRequestPermissionRationaleAsync(Permission permission)
		{
			lock (answers)
				return Task.FromResult(answers.TryGetValue(permission, out var status) && status == PermissionStatus.Denied);
		}

		public Task<Dictionary<Permission, PermissionStatus>> RequestPermissionsAsync(params Permission[] permissions)
		{
			var results = new Dictionary<Permission, PermissionStatus>();
			lock (answers)
				foreach (var permission in permissions)
				{
					if (!answers.TryGetValue(permission, out var status) || status != PermissionStatus.Granted)
						answers[permission] = status = Device.GrantPermissions ? PermissionStatus.Granted : PermissionStatus.Denied;
					results[permission] = status;
				}
			return Task.FromResult(results);
		}
	}
}
