// Stand-in for Plugin.Settings (Xam.Plugins.Settings): key/value settings in the JSON file
// Device.DataFolder/settings.json, read and written on each call.
using System.Collections.Generic;
using System.IO;
using FenleFen.Stubs;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Plugin.Settings.Abstractions;

namespace Plugin.Settings.Abstractions
{
	public interface ISettings
	{
		string GetValueOrDefault(string key, string defaultValue);
		bool GetValueOrDefault(string key, bool defaultValue);
		bool AddOrUpdateValue(string key, string value);
		bool AddOrUpdateValue(string key, bool value);
		void Clear();
	}
}

namespace Plugin.Settings
{
	public static class CrossSettings
	{
		public static ISettings Current { get; } = new DeviceSettings();
	}

	class DeviceSettings : ISettings
	{
		static readonly object fileLock = new object();
		static readonly JsonSerializerSettings jsonSettings = new JsonSerializerSettings { DateParseHandling = DateParseHandling.None };

		static string FilePath => Path.Combine(Device.DataFolder, "settings.json");

		static Dictionary<string, JToken> Load()
		{
			return File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, JToken>>(File.ReadAllText(FilePath), jsonSettings) ?? new Dictionary<string, JToken>()
				: new Dictionary<string, JToken>();
		}

		static void Save(Dictionary<string, JToken> values)
		{
			Directory.CreateDirectory(Device.DataFolder);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}

		static T Get<T>(string key, T defaultValue)
		{
			lock (fileLock)
				return Load().TryGetValue(key, out var value) && value.Type != JTokenType.Null ? value.ToObject<T>() : defaultValue;
		}

		// A null value removes the key, so it reads back as the default.
		static bool Set(string key, object value)
		{
			lock (fileLock)
			{
				var values = Load();
				if (value == null)
					values.Remove(key);
				else
					values[key] = JToken.FromObject(value);
				Save(values);
				return true;
			}
		}

		public string GetValueOrDefault(string key, string defaultValue) => Get(key, defaultValue);

		public bool GetValueOrDefault(string key, bool defaultValue) => Get(key, defaultValue);

		public bool AddOrUpdateValue(string key, string value) => Set(key, value);

		public bool AddOrUpdateValue(string key, bool value) => Set(key, value);

		public void Clear()
		{
			lock (fileLock)
				File.Delete(FilePath);
		}
	}
}
