/*
 * Android application entry point that starts MvvmCross with Setup and App, then registers the
 * current-activity tracker, starts App Center analytics and crash reporting, and initializes
 * Firebase push notifications.
 */
using System;
using Android.App;
using Plugin.CurrentActivity;
using MvvmCross.Droid.Support.V7.AppCompat;
using FenleFen.Core;
using Microsoft.AppCenter;
using Plugin.FirebasePushNotification;
using Microsoft.AppCenter.Analytics;
using Microsoft.AppCenter.Crashes;

namespace FenleFen.Droid
{
    [Application(Debuggable = false)]
    public class MainApplication : MvxAppCompatApplication<Setup, App>
    {
        public MainApplication(IntPtr javaReference, Android.Runtime.JniHandleOwnership transfer) : base(javaReference, transfer)
        {

        }

        public override void OnCreate()
        {
            // Base startup runs first, so the framework is initialized before the plugin
            // registrations below.
            base.OnCreate();

            // To be registered in OnCreate()
            CrossCurrentActivity.Current.Init(this);

            AppCenter.Start("YOUR_APPCENTER_APP_SECRET", typeof(Analytics), typeof(Crashes));

            // Initialize Firebase
            FirebasePushNotificationManager.Initialize(this, false, true, false);
            // The flag is set only after Initialize returns without throwing, so code reading this
            // setting sees true only once Firebase setup has completed.
            Core.Helpers.Settings.FirebaseInitialized = true;
        }
    }
}
