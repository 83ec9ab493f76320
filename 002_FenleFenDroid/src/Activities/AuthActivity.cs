/*
 * Hosts the sign-in screens as an MvvmCross AppCompat activity bound to AuthViewModel. It inflates
 * the login layout. The login and PIN fragments name AuthViewModel as their host, and they call
 * HideSoftKeyboard before running their commands.
 */
using Android.Views;
using Android.App;
using Android.OS;
using FenleFen.Core.ViewModels;
using Android.Content.PM;
using Android.Runtime;
using MvvmCross.Droid.Support.V7.AppCompat;
using MvvmCross.Droid.Views.Attributes;
using Android.Views.InputMethods;

namespace FenleFen.Droid.Activities
{
    /// <summary>
    /// With SingleTop, Android reuses an instance already at the top of the task instead of
    /// stacking a second one. AdjustResize shrinks the window while the keyboard is open.
    /// </summary>
    [MvxActivityPresentation]
    [Activity(Label = "@string/app_name", Theme = "@style/MyAppTheme", 
              Icon = "@mipmap/icon", LaunchMode = LaunchMode.SingleTop, 
              ScreenOrientation = ScreenOrientation.Portrait,
              Name = "fenlefen.droid.activities.AuthActivity",
              WindowSoftInputMode = SoftInput.AdjustResize)]
    public class AuthActivity : MvxAppCompatActivity<AuthViewModel>
	{
        protected override void OnCreate(Bundle bundle)
        {
			base.OnCreate (bundle);
            SetContentView(Resource.Layout.LoginActivity);
        }

		public void HideSoftKeyboard()
		{
			InputMethodManager inputMethodManager = (InputMethodManager)GetSystemService(Android.Content.Context.InputMethodService);
			// The window token of the focused view identifies which input window to close. A null
			// service, or no focused view, is skipped.
			if (CurrentFocus != null)
				inputMethodManager?.HideSoftInputFromWindow(CurrentFocus.WindowToken, HideSoftInputFlags.None);
		}
	}
}
