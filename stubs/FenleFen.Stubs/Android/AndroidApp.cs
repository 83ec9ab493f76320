// Stand-in for Android.App (the application, activities with their lifecycle driven by FenleFen.Stubs.Screen, the manifest attributes, framework dialog fragments) and the framework's Android.Resource ids.
using System;
using System.Collections.Generic;
using System.Reflection;
using Android.Content;
using Android.Content.PM;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Widget;
using FenleFen.Stubs;

namespace Android
{
	/// <summary>The framework's resource ids (android.R).</summary>
	public sealed class Resource
	{
		/// <summary>
		/// Screen drives each Activity through PerformCreate, Start, Resume, Pause, Stop and
		/// Destroy. Each of these sets the state level, passes it to DispatchState and then tells
		/// the registered lifecycle callbacks, which are copied under the lock so a callback may
		/// unregister during the call. The options menu is rebuilt on resume and after
		/// InvalidateOptionsMenu. An activity's theme and label come from its own attribute, else
		/// from the last-made application's.
		/// </summary>
		public static class Id
		{
			public const int Content = 16908290;
			public const int Home = 16908332;
		}
	}
}

namespace Android.App
{
	[AttributeUsage(AttributeTargets.Class | AttributeTargets.Assembly)]
	public class ApplicationAttribute : Attribute
	{
		public bool Debuggable { get; set; }
		public string Label { get; set; }
		public string Theme { get; set; }
	}

	[AttributeUsage(AttributeTargets.Class)]
	public class ActivityAttribute : Attribute
	{
		public string Label { get; set; }
		public string Theme { get; set; }
		public string Icon { get; set; }
		public string Name { get; set; }
		public bool MainLauncher { get; set; }
		public bool NoHistory { get; set; }
		public LaunchMode LaunchMode { get; set; }
		public ScreenOrientation ScreenOrientation { get; set; }
		public SoftInput WindowSoftInputMode { get; set; }
	}

	/// <summary>The app's application object; Application.Context is the one made last.</summary>
	public class Application : Context
	{
		static Application current;
		internal static readonly List<IActivityLifecycleCallbacks> Callbacks = new List<IActivityLifecycleCallbacks>();

		public Application()
		{
			current = this;
			ThemeStyle = Style(GetType().GetCustomAttribute<ApplicationAttribute>()?.Theme);
		}

		public Application(IntPtr javaReference, JniHandleOwnership transfer)
			: this()
		{
		}

		public static Context Context => current;

		public virtual void OnCreate()
		{
		}

		public void RegisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			lock (Callbacks)
				Callbacks.Add(callback);
		}

		public void UnregisterActivityLifecycleCallbacks(IActivityLifecycleCallbacks callback)
		{
			lock (Callbacks)
				Callbacks.Remove(callback);
		}

		internal static void Notify(Action<IActivityLifecycleCallbacks> call)
		{
			IActivityLifecycleCallbacks[] all;
			lock (Callbacks)
				all = Callbacks.ToArray();
			foreach (var callback in all)
				call(callback);
		}

		/// <summary>"@style/X" → "X".</summary>
		internal static string Style(string reference) => reference == null ? null : reference.StartsWith("@style/") ? reference.Substring(7) : reference;

		public interface IActivityLifecycleCallbacks : IJavaObject
		{
			void OnActivityCreated(Activity activity, Bundle savedInstanceState);
			void OnActivityStarted(Activity activity);
			void OnActivityResumed(Activity activity);
			void OnActivityPaused(Activity activity);
			void OnActivityStopped(Activity activity);
			void OnActivityDestroyed(Activity activity);
		}
	}

	/// <summary>
	/// An activity: a window with a view tree under a content root (android.R.id.content), an options
	/// menu, and the lifecycle FenleFen.Stubs.Screen drives.
	/// </summary>
	public class Activity : Context
	{
		/// <summary>0 not created or destroyed, 1 in OnCreate, 2 created or stopped, 3 started or paused, 4 resumed.</summary>
		internal int state;
		internal bool destroyed;
		internal readonly IBinder token = new Android.OS.Binder();
		internal readonly DecorView decor;
		internal View focused;
		internal readonly MenuBuilder optionsMenu = new MenuBuilder();
		internal bool optionsMenuShown;
		bool stopped;
		string title;

		public Activity()
		{
			decor = new DecorView(this);
			var attribute = GetType().GetCustomAttribute<ActivityAttribute>();
			ThemeStyle = Application.Style(attribute?.Theme) ?? (global::Android.App.Application.Context as Context)?.ThemeStyle;
			var label = attribute?.Label ?? (global::Android.App.Application.Context?.GetType().GetCustomAttribute<ApplicationAttribute>()?.Label);
			title = label == null ? GetType().Name : AppResources.Text(label);
		}

		public Intent Intent { get; set; }

		public string Title
		{
			get => title;
			set
			{
				title = value;
				OnTitleChanged();
			}
		}

		internal virtual void OnTitleChanged()
		{
		}

		public Application Application => global::Android.App.Application.Context as Application;
		public bool IsFinishing { get; internal set; }
		public LayoutInflater LayoutInflater => new LayoutInflater(this);
		public MenuInflater MenuInflater => new MenuInflater(this);

		/// <summary>The view with the focus; when none was focused, the first edit field (as the window gives focus on showing).</summary>
		public View CurrentFocus
		{
			get
			{
				if (focused != null && focused.IsShown)
					return focused;
				return FirstFocusable(decor);
			}
		}

		static View FirstFocusable(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				return null;
			if (view is EditText && view.Enabled)
				return view;
			if (view is ViewGroup group)
				foreach (var child in group.Children)
				{
					var found = FirstFocusable(child);
					if (found != null)
						return found;
				}
			return null;
		}

		public virtual void SetContentView(int layoutResID)
		{
			decor.RemoveAllViews();
			LayoutInflater.Inflate(layoutResID, decor, true);
		}

		public virtual void SetContentView(View view)
		{
			decor.RemoveAllViews();
			decor.AddView(view);
		}

		public virtual View FindViewById(int id) => decor.FindViewById(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		public virtual void Finish()
		{
			if (IsFinishing)
				return;
			IsFinishing = true;
			Screen.Finish(this);
		}

		public virtual void StartActivityForResult(Intent intent, int requestCode)
		{
			// The request code is dropped and no result ever comes back to this activity, whereas
			// Android delivers one to OnActivityResult when the started activity finishes.
			StartActivity(intent);
		}

		/// <summary>Builds the options menu again (once the activity has been shown), when the step in progress is done.</summary>
		public void InvalidateOptionsMenu()
		{
			Screen.Later(() =>
			{
				if (optionsMenuShown && !destroyed)
					BuildOptionsMenu();
			});
		}

		internal void BuildOptionsMenu()
		{
			optionsMenu.Clear();
			var show = OnCreateOptionsMenu(optionsMenu);
			show |= DispatchCreateOptionsMenu(optionsMenu, MenuInflater);
			if (show)
				show = OnPrepareOptionsMenu(optionsMenu) | DispatchPrepareOptionsMenu(optionsMenu);
			optionsMenuShown = true;
			if (!show)
				optionsMenu.Clear();
		}

		/// <summary>A tap on an options menu item: its click listener, else the activity's OnOptionsItemSelected, else the fragments'.</summary>
		internal bool PerformOptionsItemSelected(IMenuItem item)
		{
			if (item is MenuItemImpl impl && impl.Listener != null && impl.Listener.OnMenuItemClick(item))
				return true;
			return OnOptionsItemSelected(item) || DispatchOptionsItemSelected(item);
		}

		internal virtual bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater) => false;
		internal virtual bool DispatchPrepareOptionsMenu(IMenu menu) => false;
		internal virtual bool DispatchOptionsItemSelected(IMenuItem item) => false;

		/// <summary>Moves the activity's fragments along with it (FragmentActivity).</summary>
		internal virtual void DispatchState(int level)
		{
		}

		public virtual bool OnCreateOptionsMenu(IMenu menu) => true;
		public virtual bool OnPrepareOptionsMenu(IMenu menu) => true;
		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;

		public virtual void OnBackPressed()
		{
			Finish();
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		protected virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		protected virtual void OnStart()
		{
		}

		protected virtual void OnRestart()
		{
		}

		protected virtual void OnResume()
		{
		}

		protected virtual void OnPause()
		{
		}

		protected virtual void OnStop()
		{
		}

		protected virtual void OnDestroy()
		{
		}

		protected virtual void OnNewIntent(Intent intent)
		{
		}

		internal void PerformCreate()
		{
			state = 1;
			DispatchState(1);
			// The saved state is always null here, whereas Android passes the bundle it saved
			// earlier when it re-creates an activity.
			OnCreate(null);
			state = 2;
			DispatchState(2);
			Application.Notify(c => c.OnActivityCreated(this, null));
		}

		internal void PerformStart()
		{
			if (stopped)
				OnRestart();
			stopped = false;
			OnStart();
			state = 3;
			DispatchState(3);
			Application.Notify(c => c.OnActivityStarted(this));
		}

		internal void PerformResume()
		{
			OnResume();
			state = 4;
			DispatchState(4);
			Application.Notify(c => c.OnActivityResumed(this));
			BuildOptionsMenu();
		}

		internal void PerformNewIntent(Intent intent)
		{
			OnNewIntent(intent);
		}

		internal void PerformPause()
		{
			DispatchState(3);
			OnPause();
			state = 3;
			Application.Notify(c => c.OnActivityPaused(this));
		}

		internal void PerformStop()
		{
			DispatchState(2);
			OnStop();
			state = 2;
			stopped = true;
			Application.Notify(c => c.OnActivityStopped(this));
		}

		internal void PerformDestroy()
		{
			DispatchState(0);
			OnDestroy();
			state = 0;
			destroyed = true;
			Application.Notify(c => c.OnActivityDestroyed(this));
		}
	}

	/// <summary>A framework dialog fragment (base of the fingerprint dialog): its view built by OnCreateView; Dismiss takes it off the screen.</summary>
	public class DialogFragment : Java.Lang.Object
	{
		public Activity Activity { get; private set; }
		public Context Context => Activity;
		public View View { get; private set; }

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

		public virtual void OnDestroyView()
		{
		}

		public void Dismiss()
		{
			lock (Screen.DialogFragments)
				if (!Screen.DialogFragments.Remove(this))
					return;
			OnDestroyView();
			View = null;
		}
	}
}
