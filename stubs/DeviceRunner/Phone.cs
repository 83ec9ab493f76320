// Stand-in for the Android host's part: it makes the application object, starts the launcher
// activity and passes a person's actions to the device's screen, waiting after each until the app
// is idle. The device runner program and the tests both use it.
using System;
using System.Linq;
using System.Reflection;
using Android.App;
using FenleFen.Stubs;

namespace DeviceRunner
{
	public class Phone
	{
		static readonly Assembly app = typeof(FenleFen.Droid.Setup).Assembly;

		/// <summary>Starts the app on a device whose storage is the data folder, pointed at the portal's address.</summary>
		public static Phone Start(string dataFolder, string endpoint = null, bool fingerprint = false)
		{
			Device.Reset();
			Screen.Reset();
			Device.DataFolder = dataFolder;
			// As on Android, the app's home (Personal, LocalApplicationData) is its files folder, and Personal exists.
			Environment.SetEnvironmentVariable("HOME", System.IO.Path.GetFullPath(System.IO.Path.Combine(dataFolder, "files")));
			Environment.SetEnvironmentVariable("XDG_DATA_HOME", null);
			Environment.GetFolderPath(Environment.SpecialFolder.Personal, Environment.SpecialFolderOption.Create);
			Device.HasFingerprint = fingerprint;
			Device.MainThread.Attach();
			if (endpoint != null)
				FenleFen.Core.Helpers.Settings.CustomEndpoint = endpoint;
			var phone = new Phone();
			phone.Do(() =>
			{
				Screen.StartApplication(app.GetTypes().Single(t => t.GetCustomAttribute<ApplicationAttribute>() != null));
				Screen.Launch();
			});
			return phone;
		}

		/// <summary>Runs the action on the main thread, then waits until the app has settled.</summary>
		public string Do(Action action)
		{
			Device.MainThread.Post(action);
			Device.MainThread.RunUntilIdle();
			return Screen.Dump();
		}

		public string Type(string id, string text) => Do(() => Screen.Type(id, text));
		public string Tap(string idOrText) => Do(() => Screen.Tap(idOrText));
		public string Editor(string id) => Do(() => Screen.Editor(id));
		public string Item(string listId, int n) => Do(() => Screen.Item(listId, n));
		public string LongItem(string listId, int n) => Do(() => Screen.LongItem(listId, n));
		public string Menu(string itemId) => Do(() => Screen.Menu(itemId));
		public string Back() => Do(Screen.Back);
		public string Ok() => Answer(true, null);
		public string Cancel() => Answer(false, null);
		public string Answer(string text) => Answer(true, text);
		public string Pick(string file) => Answer(true, System.IO.Path.GetFullPath(file));
		public string Finger(bool ok) => Answer(ok, null);
		public string Net(bool on) => Do(() => Device.IsConnected = on);
		public string Screenshot => Screen.Dump();

		string Answer(bool ok, string text) => Do(() =>
		{
			var dialog = Device.TopDialog ?? throw new InvalidOperationException("No dialog is open");
			dialog.Answer(ok, text);
		});
	}
}
