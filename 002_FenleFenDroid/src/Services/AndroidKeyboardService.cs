/*
 * Hides the soft keyboard of the activity MvvmCross reports as topmost. It clears focus from that
 * activity's content view and asks the input method manager to hide input for the view's window.
 * Nothing happens when there is no activity or content view.
 */
using Android.Views;
using Android.Views.InputMethods;
using FenleFen.Core.Services;
using MvvmCross.Platform;
using MvvmCross.Platforms.Android;
using Xamarin.Essentials;

namespace FenleFen.Droid.Services
{
    public class AndroidKeyboardService : IKeyboardService
    {
        public void HideKeyboard()
        {
            var activity = Mvx.IoCProvider.Resolve<IMvxAndroidCurrentTopActivity>().Activity;
            if (activity != null)
            {
                View view = activity.FindViewById(Android.Resource.Id.Content);
                if (view != null)
                {
                    // The work is posted to the main thread and not awaited, so the call returns
                    // before the keyboard is hidden; any exception inside is swallowed.
                    MainThread.InvokeOnMainThreadAsync(() =>
                    {
                        try
                        {
                            view.ClearFocus();
                            InputMethodManager manager = activity.GetSystemService(Android.Content.Context.InputMethodService) as InputMethodManager;
                            manager.HideSoftInputFromWindow(view.WindowToken, 0);
                        }
                        catch
                        {

                        }
                    });

                }

            }
        }

    }
}
