/*
 * Persists app preferences through the cross-platform settings plugin, each under a key equal to
 * its property's name via nameof, while the PIN code alone goes to Xamarin.Essentials
 * SecureStorage. Getters fall back to null or false when nothing was stored. Clear wipes both
 * stores, after which DeviceId produces a new identifier on its next read.
 */
using System;
using MonkeyCache.LiteDB;
using Xamarin.Essentials;

namespace FenleFen.Core.Helpers
{
	public static class Settings
	{
		/// <summary>
		/// Expression-bodied, so every access goes through CrossSettings.Current instead of a
		/// stored reference.
		/// </summary>
		static Plugin.Settings.Abstractions.ISettings AppSettings =>
			Plugin.Settings.CrossSettings.Current;

		internal static void Clear()
		{
			AppSettings.Clear();

			SecureStorage.RemoveAll();
		}

		/// <summary>
		/// Keys come from nameof, so renaming any property here changes its storage key, and values
		/// saved under the old name are no longer found.
		/// </summary>
		public static string DeviceId
		{
			get
			{
				var deviceId = AppSettings.GetValueOrDefault(nameof(DeviceId), default(string));
				// Created lazily: the first read with nothing stored generates a GUID string and
				// saves it, so later reads return that same value until Clear or the setter
				// replaces it.
				if (deviceId == null)
				{
					deviceId = Guid.NewGuid().ToString();
					AppSettings.AddOrUpdateValue(nameof(DeviceId), deviceId);
				}
				return deviceId;
			}
			set => AppSettings.AddOrUpdateValue(nameof(DeviceId), value);
		}

		public static bool DeviceIsRegistered
		{
			get => AppSettings.GetValueOrDefault(nameof(DeviceIsRegistered), false);
			set => AppSettings.AddOrUpdateValue(nameof(DeviceIsRegistered), value);
		}

		public static string CustomEndpoint
		{
			get => AppSettings.GetValueOrDefault(nameof(CustomEndpoint), default(string));
			set => AppSettings.AddOrUpdateValue(nameof(CustomEndpoint), value);
		}

		public static bool RegisteredForNotifications
		{
			get => AppSettings.GetValueOrDefault(nameof(RegisteredForNotifications), false);
			set => AppSettings.AddOrUpdateValue(nameof(RegisteredForNotifications), value);
		}

		public static bool UseBiometricalAuthentication
		{
			get => AppSettings.GetValueOrDefault(nameof(UseBiometricalAuthentication), false);
			set => AppSettings.AddOrUpdateValue(nameof(UseBiometricalAuthentication), value);
		}

		/// <summary>
		/// This is the only key given as a literal, and it names an entry in SecureStorage, not in
		/// the plugin settings.
		/// </summary>
		readonly static string PincodeKey = "fenlefen_pincode";

		public static System.Threading.Tasks.Task<string> GetPincode()
		{
			return SecureStorage.GetAsync(PincodeKey);
		}

		public static System.Threading.Tasks.Task SetPincode(string value)
		{
			return SecureStorage.SetAsync(PincodeKey, value);
		}

		public static string HeaderImagePath
		{
			get => AppSettings.GetValueOrDefault(nameof(HeaderImagePath), default(string));
			set => AppSettings.AddOrUpdateValue(nameof(HeaderImagePath), value);
		}

		public static string SelectedBrandId
		{
			get => AppSettings.GetValueOrDefault(nameof(SelectedBrandId), default(string));
			set => AppSettings.AddOrUpdateValue(nameof(SelectedBrandId), value);
		}

		public static string SelectedThemeId
		{
			get => AppSettings.GetValueOrDefault(nameof(SelectedThemeId), default(string));
			set => AppSettings.AddOrUpdateValue(nameof(SelectedThemeId), value);
		}

		public static bool FirebaseInitialized
		{
			get => AppSettings.GetValueOrDefault(nameof(FirebaseInitialized), false);
			set => AppSettings.AddOrUpdateValue(nameof(FirebaseInitialized), value);
		}
	}
}
