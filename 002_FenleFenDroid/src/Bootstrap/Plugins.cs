/*
 * Declares empty MvvmCross bootstrap classes, one per plugin, where the loader named as the type
 * argument selects the plugin and the inherited base class does the loading.
 */
using MvvmCross.Platform.Plugins;

namespace FenleFen.Droid.Bootstrap
{
    /// <summary>
    /// No members are needed because the generic base supplies the behavior, so adding a plugin
    /// means adding another empty subclass naming its loader.
    /// </summary>
    public class JsonPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Json.PluginLoader>
    {
    }

    public class JsonLocalizationPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.JsonLocalization.PluginLoader>
    {
    }

    public class PictureChooserPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.PictureChooser.PluginLoader>
    {
    }

    public class DownloadCachePluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.DownloadCache.PluginLoader>
    {
    }

    public class FilePluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.File.PluginLoader>
    {
    }

    public class VisibilityPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Visibility.PluginLoader>
    {
    }

    public class MessengerPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.Messenger.PluginLoader>
    {
    }
}
