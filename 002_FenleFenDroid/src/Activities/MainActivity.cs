using Android.App;
using Android.Content.PM;
using Android.OS;
using Android.Support.V4.Widget;
using Android.Views;
using Android.Views.InputMethods;
using FenleFen.Core.ViewModels;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views.Attributes;

namespace FenleFen.Droid.Activities
{
    /// <summary>
    /// Hosts the screens after login: the content frame and, in the side drawer, the menu.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Label = "@string/app_name", Theme = "@style/MyAppTheme",
              Icon = "@mipmap/icon", LaunchMode = LaunchMode.SingleTop,
              ScreenOrientation = ScreenOrientation.Portrait,
              Name = "fenlefen.droid.activities.MainActivity",
              WindowSoftInputMode = SoftInput.AdjustResize)]
    public class MainActivity : MvxAppCompatActivity<MainViewModel>
    {
        public DrawerLayout DrawerLayout { get; private set; }

        protected override void OnCreate(Bundle bundle)
        {
            base.OnCreate(bundle);
            SetContentView(Resource.Layout.activity_main);
            DrawerLayout = FindViewById<DrawerLayout>(Resource.Id.drawer_layout);

            // The menu is shown once; a restored activity still has its fragment.
            if (bundle == null)
                ViewModel.ShowMenu();
        }

        /// <summary>
        /// Opening the drawer calls this, so the keyboard does not cover the menu.
        /// </summary>
        public void HideSoftKeyboard()
        {
            InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
            if (CurrentFocus != null)
                inputMethodManager?.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
        }
    }
}
