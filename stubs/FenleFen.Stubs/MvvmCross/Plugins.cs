// Stand-in for MvvmCross's plugins (MvvmCross.Platform.Plugins and MvvmCross.Plugins.*): the bootstrap
// actions that load them, the messenger, JSON localisation, resource loader, web browser and
// picture chooser (the last two are the device's, so they go through FenleFen.Stubs.Device).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading.Tasks;
using FenleFen.Stubs;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Core;
using MvvmCross.Platform.Plugins;
using Newtonsoft.Json;

namespace MvvmCross.Platform.Plugins
{
	public interface IMvxPluginLoader
	{
		void EnsureLoaded();
	}

	public interface IMvxBootstrapAction
	{
		void Run();
	}

	/// <summary>Found by the setup in the app's assembly; running it loads the plugin.</summary>
	public class MvxPluginBootstrapAction<TPlugin> : IMvxBootstrapAction where TPlugin : IMvxPluginLoader, new()
	{
		public virtual void Run() => new TPlugin().EnsureLoaded();
	}
}

namespace MvvmCross.Plugins.Messenger
{
	public abstract class MvxMessage
	{
		protected MvxMessage(object sender)
		{
			// A null sender is accepted here. MvvmCross's MvxMessage throws ArgumentNullException
			// for it.
			Sender = sender;
		}

		public object Sender { get; }
	}

	public enum MvxReference { Weak }

	public sealed class MvxSubscriptionToken : IDisposable
	{
		readonly Action dispose;

		internal MvxSubscriptionToken(Action dispose)
		{
			this.dispose = dispose;
		}

		public void Dispose() => dispose();
	}

	public interface IMvxMessenger
	{
		MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
		MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage;
		void Publish<TMessage>(TMessage message) where TMessage : MvxMessage;
	}

	public class MvxMessengerHub : IMvxMessenger
	{
		readonly List<(Type type, Action<MvxMessage> deliver)> subscriptions = new List<(Type, Action<MvxMessage>)>();

		MvxSubscriptionToken Add<TMessage>(Action<MvxMessage> deliver)
		{
			var entry = (typeof(TMessage), deliver);
			lock (subscriptions)
				subscriptions.Add(entry);
			return new MvxSubscriptionToken(() => { lock (subscriptions) subscriptions.Remove(entry); });
		}

		/// <summary>
		/// The reference and tag arguments are ignored in this stub. Each subscription holds its
		/// action strongly until the token is disposed. MvvmCross keeps a weak reference when Weak
		/// is passed, so a subscriber can be collected while its token is still alive.
		/// </summary>
		public MvxSubscriptionToken Subscribe<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
			=> Add<TMessage>(m => deliveryAction((TMessage)m));

		public MvxSubscriptionToken SubscribeOnMainThread<TMessage>(Action<TMessage> deliveryAction, MvxReference reference = MvxReference.Weak, string tag = null) where TMessage : MvxMessage
			=> Add<TMessage>(m => Mvx.Resolve<IMvxMainThreadDispatcher>().RequestMainThreadAction(() => deliveryAction((TMessage)m)));

		public void Publish<TMessage>(TMessage message) where TMessage : MvxMessage
		{
			List<Action<MvxMessage>> targets;
			lock (subscriptions)
				targets = subscriptions.Where(s => s.type.IsInstanceOfType(message)).Select(s => s.deliver).ToList();
			foreach (var deliver in targets)
				deliver(message);
		}
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public void EnsureLoaded() => Mvx.RegisterSingleton<IMvxMessenger>(new MvxMessengerHub());
	}
}

namespace MvvmCross.Plugins.ResourceLoader
{
	public interface IMvxResourceLoader
	{
		string GetTextResource(string resourcePath);
		bool ResourceExists(string resourcePath);
	}

	/// <summary>Reads the app's assets, which the build copies beside the program.</summary>
	public class MvxResourceLoader : IMvxResourceLoader
	{
		static string PathOf(string resourcePath) => Path.Combine(AppContext.BaseDirectory, "Assets", resourcePath);
		public bool ResourceExists(string resourcePath) => System.IO.File.Exists(PathOf(resourcePath));
		public string GetTextResource(string resourcePath) => System.IO.File.ReadAllText(PathOf(resourcePath));
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public void EnsureLoaded() => Mvx.RegisterSingleton<IMvxResourceLoader>(new MvxResourceLoader());
	}
}

namespace MvvmCross.Localization
{
	public interface IMvxTextProvider
	{
		string GetText(string namespaceKey, string typeKey, string name);
	}

	public interface IMvxLanguageBinder
	{
		string GetText(string entryKey);
	}

	public class MvxLanguageBinder : IMvxLanguageBinder
	{
		readonly string namespaceName;
		readonly string typeName;

		public MvxLanguageBinder(string namespaceName, string typeName)
		{
			this.namespaceName = namespaceName;
			this.typeName = typeName;
		}

		public string GetText(string entryKey) => Mvx.Resolve<IMvxTextProvider>().GetText(namespaceName, typeName, entryKey);
	}
}

namespace MvvmCross.Plugins.JsonLocalization
{
	using MvvmCross.Plugins.ResourceLoader;

	public interface IMvxTextProviderBuilder
	{
	}

	/// <summary>Texts from JSON files (one object of key → text per file) under the assets' resource folder.</summary>
	public class MvxJsonDictionaryTextProvider : IMvxTextProvider
	{
		readonly Dictionary<string, string> texts = new Dictionary<string, string>();

		static string Key(string namespaceKey, string typeKey, string name) => namespaceKey + "|" + typeKey + "|" + name;

		public void Load(string namespaceKey, string typeKey, string json)
		{
			foreach (var pair in JsonConvert.DeserializeObject<Dictionary<string, string>>(json))
				texts[Key(namespaceKey, typeKey, pair.Key)] = pair.Value;
		}

		public void Clear() => texts.Clear();

		/// <summary>A missing text shows as its key, so the screen still says what belongs there.</summary>
		public string GetText(string namespaceKey, string typeKey, string name)
			=> texts.TryGetValue(Key(namespaceKey, typeKey, name), out var text) ? text : name;
	}

	public abstract class MvxTextProviderBuilder : IMvxTextProviderBuilder
	{
		readonly string generalNamespaceKey;
		readonly string rootFolderForResources;
		readonly MvxJsonDictionaryTextProvider provider = new MvxJsonDictionaryTextProvider();

		protected MvxTextProviderBuilder(string generalNamespaceKey, string rootFolderForResources)
		{
			this.generalNamespaceKey = generalNamespaceKey;
			this.rootFolderForResources = rootFolderForResources;
			LoadResources(string.Empty);
		}

		protected abstract IDictionary<string, string> ResourceFiles { get; }

		public IMvxTextProvider TextProvider => provider;

		/// <summary>Files that are missing are passed over.</summary>
		public void LoadResources(string whichLocalisationFolder)
		{
			var loader = Mvx.CanResolve<IMvxResourceLoader>() ? Mvx.Resolve<IMvxResourceLoader>() : new MvxResourceLoader();
			provider.Clear();
			foreach (var file in ResourceFiles)
			{
				var path = string.IsNullOrEmpty(whichLocalisationFolder)
					? $"{rootFolderForResources}/{file.Value}.json"
					: $"{rootFolderForResources}/{whichLocalisationFolder}/{file.Value}.json";
				if (loader.ResourceExists(path))
					provider.Load(generalNamespaceKey, file.Key, loader.GetTextResource(path));
			}
		}
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public void EnsureLoaded() { }
	}
}

namespace MvvmCross.Plugins.WebBrowser
{
	public interface IMvxWebBrowserTask
	{
		void ShowWebPage(string url);
	}

	/// <summary>The device opens its browser at the address.</summary>
	public class MvxWebBrowserTask : IMvxWebBrowserTask
	{
		public void ShowWebPage(string url) => Device.Show("browser", url);
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public void EnsureLoaded() => Mvx.RegisterSingleton<IMvxWebBrowserTask>(new MvxWebBrowserTask());
	}
}

namespace MvvmCross.Plugins.PictureChooser
{
	public interface IMvxPictureChooserTask
	{
		void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled);
		void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled);
		void ContinueFileOpenPicker(object args);
	}

	/// <summary>The device's gallery and camera: a picker dialog on screen, answered with a file (the runner's "pick").</summary>
	public class MvxPictureChooserTask : IMvxPictureChooserTask
	{
		static async void Pick(string title, Action<Stream> pictureAvailable, Action assumeCancelled)
		{
			var dialog = await Device.Open(new DeviceDialog { Kind = "picker", Title = title, CancelText = "Annuleren" }).Closed;
			if (dialog.Ok && System.IO.File.Exists(dialog.Text))
				pictureAvailable(new MemoryStream(System.IO.File.ReadAllBytes(dialog.Text)));
			else
				assumeCancelled();
		}

		/// <summary>
		/// Here maxPixelDimension and percentQuality are ignored, and the chosen file's bytes are
		/// returned unchanged. MvvmCross scales the picture down to that largest dimension and
		/// recompresses it at that quality.
		/// </summary>
		public void ChoosePictureFromLibrary(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
			=> Pick("gallery", pictureAvailable, assumeCancelled);

		public void TakePicture(int maxPixelDimension, int percentQuality, Action<Stream> pictureAvailable, Action assumeCancelled)
			=> Pick("camera", pictureAvailable, assumeCancelled);

		public void ContinueFileOpenPicker(object args) { }
	}

	public static class MvxPictureChooserExtensionMethods
	{
		static Task<Stream> AsTask(Action<Action<Stream>, Action> start)
		{
			var result = new TaskCompletionSource<Stream>();
			start(stream => result.TrySetResult(stream), () => result.TrySetResult(null));
			return result.Task;
		}

		public static Task<Stream> ChoosePictureFromLibraryAsync(this IMvxPictureChooserTask task, int maxPixelDimension, int percentQuality)
			=> AsTask((ok, cancel) => task.ChoosePictureFromLibrary(maxPixelDimension, percentQuality, ok, cancel));

		public static Task<Stream> TakePictureAsync(this IMvxPictureChooserTask task, int maxPixelDimension, int percentQuality)
			=> AsTask((ok, cancel) => task.TakePicture(maxPixelDimension, percentQuality, ok, cancel));
	}

	public class PluginLoader : IMvxPluginLoader
	{
		public void EnsureLoaded() => Mvx.RegisterSingleton<IMvxPictureChooserTask>(new MvxPictureChooserTask());
	}
}

namespace MvvmCross.Plugins.Json { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
namespace MvvmCross.Plugins.DownloadCache { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
namespace MvvmCross.Plugins.File { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
namespace MvvmCross.Plugins.Visibility { public class PluginLoader : IMvxPluginLoader { public void EnsureLoaded() { } } }
