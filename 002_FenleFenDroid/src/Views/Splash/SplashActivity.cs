using Android.App;
using MvvmCross.Droid.Support.V7.AppCompat;

namespace FenleFen.Droid.Views.Splash
{
    /// <summary>
    /// The launcher: runs the MvvmCross setup, then the app start, which opens the first screen.
    /// </summary>
    [Activity(MainLauncher = true, NoHistory = true, Theme = "@style/MyAppTheme", Icon = "@mipmap/icon",
              Name = "fenlefen.droid.views.splash.SplashActivity")]
    public class SplashActivity : MvxSplashScreenAppCompatActivity
    {
    }
}
