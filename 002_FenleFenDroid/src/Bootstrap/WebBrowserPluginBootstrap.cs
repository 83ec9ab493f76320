/*
 * Registers the MvvmCross WebBrowser plugin's loader for the plugin bootstrap step.
 */
using MvvmCross.Platform.Plugins;
using MvvmCross.Plugins.WebBrowser;

namespace FenleFen.Droid.Bootstrap
{
    public class WebBrowserPluginBootstrap : MvxPluginBootstrapAction<MvvmCross.Plugins.WebBrowser.PluginLoader>
    {
    }
}
