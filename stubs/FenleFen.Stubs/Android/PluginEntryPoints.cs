// Stand-in for the Android entry points of the plugins: Acr.UserDialogs.Init, Plugin.Fingerprint's activity resolver and dialog fragment, Plugin.CurrentActivity and Plugin.FirebasePushNotification (push is not rebuilt: its initialisation does nothing).
using System;
using Android.App;
using Android.Content;
using Android.Graphics;
using Android.OS;
using Android.Views;
using Android.Widget;
using FenleFen.Stubs;

namespace Acr.UserDialogs
{
	public static partial class UserDialogs
	{
		/// <summary>Gives the activity dialogs are shown over.</summary>
		public static Func<Activity> TopActivityResolver { get; private set; }

		public static void Init(Func<Activity> topActivityFactory)
		{
			TopActivityResolver = topActivityFactory;
		}
	}
}

namespace Plugin.Fingerprint
{
	public static partial class CrossFingerprint
	{
		public static Func<Activity> CurrentActivityResolver { get; private set; }

		/// <summary>The dialog fragment shown while the sensor waits for a finger.</summary>
		public static Type DialogFragmentType { get; private set; } = typeof(Dialog.FingerprintDialogFragment);

		public static void SetCurrentActivityResolver(Func<Activity> resolver)
		{
			CurrentActivityResolver = resolver;
		}

		public static void SetDialogFragmentType<TFragment>() where TFragment : Dialog.FingerprintDialogFragment
		{
			DialogFragmentType = typeof(TFragment);
		}
	}
}

namespace Plugin.Fingerprint.Dialog
{
	/// <summary>The fingerprint prompt: a cancel button in DefaultColor (the theme's colour, when a subclass sets it).</summary>
	public class FingerprintDialogFragment : DialogFragment
	{
		protected Color? DefaultColor { get; set; }

		public override View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState)
		{
			var layout = new LinearLayout(Context);
			var cancel = new Button(Context) { Text = "Cancel" };
			if (DefaultColor.HasValue)
				cancel.SetTextColor(DefaultColor.Value);
			cancel.Click += (sender, e) => Dismiss();
			layout.AddView(cancel);
			return layout;
		}
	}
}

namespace Plugin.CurrentActivity
{
	public interface ICurrentActivity
	{
		void Init(Application application);
	}

	public static class CrossCurrentActivity
	{
		public static ICurrentActivity Current { get; } = new CurrentActivityImplementation();
	}

	/// <summary>Follows the activities through the application's lifecycle callbacks.</summary>
	class CurrentActivityImplementation : Java.Lang.Object, ICurrentActivity, Application.IActivityLifecycleCallbacks
	{
		Application application;

		public Activity Activity { get; set; }

		public void Init(Application application)
		{
			if (this.application != null)
				this.application.UnregisterActivityLifecycleCallbacks(this);
			this.application = application;
			application.RegisterActivityLifecycleCallbacks(this);
		}

		public void OnActivityCreated(Activity activity, Bundle savedInstanceState) => Activity = activity;
		public void OnActivityStarted(Activity activity) => Activity = activity;
		public void OnActivityResumed(Activity activity) => Activity = activity;

		public void OnActivityPaused(Activity activity)
		{
		}

		public void OnActivityStopped(Activity activity)
		{
		}

		public void OnActivityDestroyed(Activity activity)
		{
			if (Activity == activity)
				Activity = Screen.Top;
		}
	}
}

namespace Plugin.FirebasePushNotification
{
	public static class FirebasePushNotificationManager
	{
		/// <summary>Push notifications are not part of the stand-in device: nothing to set up.</summary>
		public static void Initialize(Context context, bool resetToken, bool createDefaultNotificationChannel = true, bool autoRegistration = true)
		{
		}
	}
}
