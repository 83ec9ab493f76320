/*
 * Registers the MvvmCross ResourceLoader plugin's loader for the plugin bootstrap step.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.ResourceLoader;

namespace FenleFen.Droid.Bootstrap
{
    public class ResourceLoaderPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.ResourceLoader.PluginLoader>
    {
    }
}
