// Stand-in for the Xamarin.Essentials device features the code calls: SecureStorage (the JSON file
// Device.DataFolder/securestorage.json) and MainThread (the device's main thread).
using System;
using System.Collections.Generic;
using System.IO;
using System.Threading.Tasks;
using Newtonsoft.Json;
using StubDevice = FenleFen.Stubs.Device;

namespace Xamarin.Essentials
{
	public static class SecureStorage
	{
		static readonly object fileLock = new object();

		static string FilePath => Path.Combine(StubDevice.DataFolder, "securestorage.json");

		static Dictionary<string, string> Load()
		{
			return File.Exists(FilePath)
				? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(FilePath)) ?? new Dictionary<string, string>()
				: new Dictionary<string, string>();
		}

		static void Save(Dictionary<string, string> values)
		{
			Directory.CreateDirectory(StubDevice.DataFolder);
			File.WriteAllText(FilePath, JsonConvert.SerializeObject(values, Formatting.Indented));
		}

		/// <summary>The stored value, or null when there is none.</summary>
		public static Task<string> GetAsync(string key)
		{
			lock (fileLock)
				return Task.FromResult(Load().TryGetValue(key, out var value) ? value : null);
		}

		public static Task SetAsync(string key, string value)
		{
			if (value == null)
				throw new ArgumentNullException(nameof(value));
			lock (fileLock)
			{
				var values = Load();
				values[key] = value;
				Save(values);
			}
			return Task.CompletedTask;
		}

		public static void RemoveAll()
		{
			lock (fileLock)
				File.Delete(FilePath);
		}
	}

	/// <summary>
	/// Work runs at once when the caller is on the device's main thread (or when no main thread is
	/// attached, e.g. outside the device runner); otherwise it is posted to it and the task completes
	/// when it has run.
	/// </summary>
	public static class MainThread
	{
		public static Task InvokeOnMainThreadAsync(Action action)
		{
			return Invoke(() =>
			{
				action();
				return Task.FromResult(true);
			});
		}

		public static Task InvokeOnMainThreadAsync(Func<Task> funcTask)
		{
			return Invoke(async () =>
			{
				await funcTask();
				return true;
			});
		}

		public static Task<T> InvokeOnMainThreadAsync<T>(Func<Task<T>> funcTask)
		{
			return Invoke(funcTask);
		}

		static Task<T> Invoke<T>(Func<Task<T>> funcTask)
		{
			var loop = StubDevice.MainThread;
			if (loop.Thread == null || loop.IsMainThread)
				return Run(funcTask);
			var done = new TaskCompletionSource<T>(TaskCreationOptions.RunContinuationsAsynchronously);
			loop.Post(async () =>
			{
				try
				{
					done.SetResult(await funcTask());
				}
				catch (Exception ex)
				{
					done.SetException(ex);
				}
			});
			return done.Task;
		}

		static async Task<T> Run<T>(Func<Task<T>> funcTask)
		{
			return await funcTask();
		}
	}
}
