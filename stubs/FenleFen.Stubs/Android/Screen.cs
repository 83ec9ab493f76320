// Stand-in for the device's screen and Android's activity manager: starts and finishes the app's activities with their lifecycle, hands other apps' intents to the device, and gives the runner and the tests the user's operations (type, tap, list item, menu, back) and a text picture of the screen.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Text;
using Android.App;
using Android.Content;
using Android.Content.PM;
using Android.Runtime;
using Android.Support.Design.Widget;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.App;
using Android.Support.V7.Widget;
using Android.Views;
using Android.Views.InputMethods;
using Android.Widget;
using AndroidUri = Android.Net.Uri;

namespace FenleFen.Stubs
{
	/// <summary>
	/// The device's screen: the app's activity stack (the last one is on top) and the user's operations.
	/// Call it on the device's main thread (the runner's thread).
	/// </summary>
	public static class Screen
	{
		static readonly List<Activity> stack = new List<Activity>();
		static readonly Queue<Action> pending = new Queue<Action>();
		static int busy;

		internal static readonly List<Android.App.DialogFragment> DialogFragments = new List<Android.App.DialogFragment>();

		public static Activity Top
		{
			get
			{
				lock (stack)
					return stack.Count > 0 ? stack[stack.Count - 1] : null;
			}
		}

		/// <summary>The activities, bottom first.</summary>
		public static IReadOnlyList<Activity> Activities
		{
			get
			{
				lock (stack)
					return stack.ToList();
			}
		}

		/// <summary>Runs the action now on the device's main thread, or posts it there from another thread.</summary>
		public static void OnMainThread(Action action)
		{
			var loop = Device.MainThread;
			if (loop.Thread == null || loop.IsMainThread)
				action();
			else
				loop.Post(action);
		}

		/// <summary>Runs work as one step of the device; activity changes asked for meanwhile follow once it is done.</summary>
		static void Dispatch(Action work)
		{
			busy++;
			try
			{
				work();
			}
			finally
			{
				busy--;
			}
			while (busy == 0 && pending.Count > 0)
			{
				busy++;
				try
				{
					pending.Dequeue()();
				}
				finally
				{
					busy--;
				}
			}
		}

		/// <summary>Runs a change of the screen now, or once the step in progress (a lifecycle call, a tap) is done.</summary>
		internal static void Later(Action change)
		{
			OnMainThread(() =>
			{
				if (busy > 0)
					pending.Enqueue(change);
				else
					Dispatch(change);
			});
		}

		/// <summary>Makes the app's application object (as Android does when the app starts) and runs its OnCreate.</summary>
		public static Application StartApplication(Type applicationType)
		{
			var ctor = applicationType.GetConstructor(new[] { typeof(IntPtr), typeof(JniHandleOwnership) });
			var application = (Application)Invoke(() => ctor != null
				? ctor.Invoke(new object[] { IntPtr.Zero, JniHandleOwnership.DoNotTransfer })
				: Activator.CreateInstance(applicationType));
			AppResources.Reset();
			application.OnCreate();
			return application;
		}

		/// <summary>Starts the app's launcher activity ([Activity(MainLauncher = true)]), as the home screen does.</summary>
		public static Activity Launch()
		{
			var application = Application.Context ?? throw new InvalidOperationException("No application: call StartApplication first");
			var launcher = AppResources.TypesOf(application.GetType().Assembly)
				.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && t.GetCustomAttribute<ActivityAttribute>()?.MainLauncher == true)
				?? throw new InvalidOperationException("The app has no activity with MainLauncher = true");
			var intent = new Intent(Intent.ActionMain) { Component = new ComponentName(application, launcher) };
			intent.AddFlags(ActivityFlags.NewTask);
			StartActivity(intent);
			return Top;
		}

		/// <summary>Finishes every activity (with their lifecycle) and closes dialog fragments and the keyboard.</summary>
		public static void Reset()
		{
			Dispatch(() =>
			{
				foreach (var activity in Activities.Reverse())
					Destroy(activity);
			});
			lock (DialogFragments)
				DialogFragments.Clear();
			InputMethodManager.ShownFor = null;
		}

		/// <summary>
		/// Starts an activity of the app (the intent names its type or Java name), or hands the intent to
		/// another app: the device shows what that app would (browser, map, dial, mail, open, share);
		/// ActivityNotFoundException when no app handles it.
		/// </summary>
		public static void StartActivity(Intent intent)
		{
			var type = ActivityType(intent);
			if (type == null)
			{
				External(intent);
				return;
			}
			Later(() => LaunchActivity(type, intent));
		}

		internal static void Finish(Activity activity)
		{
			Later(() => FinishNow(activity));
		}

		static Type ActivityType(Intent intent)
		{
			var component = intent.Component;
			if (component == null)
				return null;
			if (component.ActivityType != null)
				return component.ActivityType;
			if (component.PackageName != null && component.PackageName != AppResources.PackageName)
				return null;
			return AppResources.AppAssemblies().SelectMany(AppResources.TypesOf)
				.FirstOrDefault(t => typeof(Activity).IsAssignableFrom(t) && !t.IsAbstract && new[]
				{
					t.FullName,
					t.GetCustomAttribute<RegisterAttribute>()?.Name,
					t.GetCustomAttribute<ActivityAttribute>()?.Name
				}.Any(n => string.Equals(n, component.ClassName, StringComparison.OrdinalIgnoreCase)));
		}

		static bool NoHistory(Activity activity)
		{
			return activity.GetType().GetCustomAttribute<ActivityAttribute>()?.NoHistory == true
				|| (activity.Intent != null && activity.Intent.Flags.HasFlag(ActivityFlags.NoHistory));
		}

		static void LaunchActivity(Type type, Intent intent)
		{
			var mode = type.GetCustomAttribute<ActivityAttribute>()?.LaunchMode ?? LaunchMode.Multiple;
			var flags = intent.Flags;
			if (flags.HasFlag(ActivityFlags.NewTask) && flags.HasFlag(ActivityFlags.ClearTask))
			{
				foreach (var old in Activities.Reverse())
					Destroy(old);
			}
			else if (flags.HasFlag(ActivityFlags.ClearTop) || mode == LaunchMode.SingleTask || mode == LaunchMode.SingleInstance)
			{
				var all = Activities;
				var index = all.ToList().FindLastIndex(a => a.GetType() == type);
				if (index >= 0)
				{
					foreach (var above in all.Skip(index + 1).Reverse())
						Destroy(above);
					if (mode != LaunchMode.Multiple || flags.HasFlag(ActivityFlags.SingleTop))
					{
						Deliver(all[index], intent);
						return;
					}
					Destroy(all[index]);
				}
			}
			var top = Top;
			if (top != null && top.GetType() == type && (mode == LaunchMode.SingleTop || flags.HasFlag(ActivityFlags.SingleTop)))
			{
				Deliver(top, intent);
				return;
			}

			var activity = (Activity)Invoke(() => Activator.CreateInstance(type, true));
			activity.Intent = intent;
			if (top != null && top.state == 4)
				top.PerformPause();
			HideKeyboard();
			lock (stack)
				stack.Add(activity);
			activity.PerformCreate();
			if (!activity.IsFinishing)
				activity.PerformStart();
			if (!activity.IsFinishing)
				activity.PerformResume();
			if (activity.IsFinishing)
			{
				Destroy(activity);
				if (top != null && !top.destroyed)
					Resume(top);
				return;
			}
			if (top != null && !top.destroyed)
			{
				if (top.state >= 3)
					top.PerformStop();
				if (NoHistory(top))
					Destroy(top);
			}
		}

		/// <summary>The activity gets the intent again (single top): paused, OnNewIntent, resumed.</summary>
		static void Deliver(Activity activity, Intent intent)
		{
			if (activity.state == 4)
				activity.PerformPause();
			activity.PerformNewIntent(intent);
			Resume(activity);
		}

		static void Resume(Activity activity)
		{
			if (activity.state < 3)
				activity.PerformStart();
			if (activity.state < 4)
				activity.PerformResume();
		}

		static void FinishNow(Activity activity)
		{
			if (!Activities.Contains(activity))
				return;
			var wasTop = activity == Top;
			if (activity.state == 4)
				activity.PerformPause();
			lock (stack)
				stack.Remove(activity);
			if (wasTop)
			{
				HideKeyboard();
				if (Top != null)
					Resume(Top);
			}
			Destroy(activity);
		}

		/// <summary>Ends an activity at once: paused, stopped, destroyed, off the stack.</summary>
		static void Destroy(Activity activity)
		{
			activity.IsFinishing = true;
			if (activity.state == 4)
				activity.PerformPause();
			if (activity.state >= 3)
				activity.PerformStop();
			if (!activity.destroyed)
				activity.PerformDestroy();
			lock (stack)
				stack.Remove(activity);
			lock (DialogFragments)
				DialogFragments.RemoveAll(d => d.Activity == activity);
		}

		static void HideKeyboard()
		{
			InputMethodManager.ShownFor = null;
		}

		/// <summary>Another app handles the intent: the device shows what it would do.</summary>
		static void External(Intent intent)
		{
			if (intent.Action == Intent.ActionChooser && intent.GetParcelableExtra(Intent.ExtraIntent) is Intent inner)
				intent = inner;
			var data = intent.Data;
			var scheme = data?.Scheme?.ToLowerInvariant();
			switch (intent.Action)
			{
				case Intent.ActionView:
					if (scheme == "http" || scheme == "https")
					{
						Device.Show("browser", data.ToString());
						return;
					}
					if (scheme == "geo")
					{
						Device.Show("map", data.ToString());
						return;
					}
					if (scheme == "tel")
					{
						Device.Show("dial", data.ToString());
						return;
					}
					if (scheme == "mailto")
					{
						Device.Show("mail", data.ToString());
						return;
					}
					if (scheme == "content" || scheme == "file")
					{
						var path = FilePath(data);
						var type = string.IsNullOrEmpty(intent.Type)
							? Android.Webkit.MimeTypeMap.Singleton.GetMimeTypeFromExtension(Android.Webkit.MimeTypeMap.GetFileExtensionFromUrl(path))
							: intent.Type;
						if (type != null)
						{
							Device.Show("open", path + " " + type);
							return;
						}
					}
					break;
				case Intent.ActionDial:
				case Intent.ActionCall:
					if (scheme == "tel")
					{
						Device.Show("dial", data.ToString());
						return;
					}
					break;
				case Intent.ActionSendto:
					if (scheme == "mailto")
					{
						var subject = intent.GetStringExtra(Intent.ExtraSubject);
						Device.Show("mail", data + (subject != null ? " " + subject : ""));
						return;
					}
					break;
				case Intent.ActionSend:
				case Intent.ActionSendMultiple:
					var shared = new List<string>();
					if (intent.GetParcelableExtra(Intent.ExtraStream) is AndroidUri stream)
						shared.Add(FilePath(stream));
					foreach (var item in intent.GetParcelableArrayListExtra(Intent.ExtraStream)?.OfType<AndroidUri>() ?? Enumerable.Empty<AndroidUri>())
						shared.Add(FilePath(item));
					var text = intent.GetStringExtra(Intent.ExtraText);
					if (text != null)
						shared.Add(text);
					Device.Show("share", (intent.Type ?? "*/*") + " " + string.Join(" ", shared));
					return;
			}
			throw new ActivityNotFoundException("No Activity found to handle " + intent);
		}

		/// <summary>The file a file:// or FileProvider content:// URI stands for; other URIs as they are.</summary>
		static string FilePath(AndroidUri uri)
		{
			if (uri.Scheme == "file")
				return uri.Path;
			if (uri.Scheme == "content" && uri.Authority != null && uri.Authority.EndsWith(".fileprovider"))
				return AndroidX.Core.Content.FileProvider.FilePath(uri);
			return uri.ToString();
		}

		static object Invoke(Func<object> make)
		{
			try
			{
				return make();
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
				throw;
			}
		}

		// ---- What the user sees and does ----

		static IEnumerable<View> Roots()
		{
			var top = Top;
			if (top == null)
				yield break;
			yield return top.decor;
			List<Android.App.DialogFragment> dialogs;
			lock (DialogFragments)
				dialogs = DialogFragments.Where(d => d.Activity == top && d.View != null).ToList();
			foreach (var dialog in dialogs)
				yield return dialog.View;
		}

		/// <summary>The views the user sees, in tree order (closed drawers and hidden views left out).</summary>
		static IEnumerable<View> Visible(View view)
		{
			if (view.Visibility != ViewStates.Visible)
				yield break;
			yield return view;
			if (view is ViewGroup group)
				foreach (var child in group.Children.ToList())
				{
					if (IsClosedDrawer(group, child))
						continue;
					foreach (var inner in Visible(child))
						yield return inner;
				}
		}

		static IEnumerable<View> All(View view)
		{
			yield return view;
			if (view is ViewGroup group)
				foreach (var child in group.Children.ToList())
					foreach (var inner in All(child))
						yield return inner;
		}

		static bool IsClosedDrawer(ViewGroup parent, View child)
		{
			return parent is DrawerLayout drawers && DrawerLayout.DrawerSide(child) != 0 && !drawers.IsDrawerOpen(child);
		}

		static string IdName(View view) => view.Id == -1 ? null : AppResources.Name("id", view.Id);

		static string TextOf(View view) => view is TextView text ? text.Text : view is Toolbar toolbar ? toolbar.Title : null;

		static string HintOf(View view) => view is TextView text ? text.Hint : null;

		/// <summary>A view the user sees: by its id name, else by its text (then ignoring case, then by hint).</summary>
		public static View Find(string idOrText)
		{
			var views = Roots().SelectMany(Visible).ToList();
			return views.FirstOrDefault(v => IdName(v) == idOrText)
				?? views.FirstOrDefault(v => TextOf(v) == idOrText)
				?? views.FirstOrDefault(v => string.Equals(TextOf(v), idOrText, StringComparison.OrdinalIgnoreCase))
				?? views.FirstOrDefault(v => HintOf(v) == idOrText);
		}

		static T Require<T>(string idOrText, string what) where T : View
		{
			var view = Find(idOrText);
			if (view == null)
				throw new InvalidOperationException($"No '{idOrText}' on the screen");
			if (!(view is T found))
				throw new InvalidOperationException($"'{idOrText}' is a {view.GetType().Name}, not {what}");
			if (!found.Enabled)
				throw new InvalidOperationException($"'{idOrText}' is disabled");
			return found;
		}

		/// <summary>Types into a text field: it gets the focus and the keyboard, and its text becomes this text.</summary>
		public static void Type(string id, string text)
		{
			Dispatch(() =>
			{
				var field = Require<TextView>(id, "a text field");
				if (field.RequestFocus())
					InputMethodManager.ShownFor = field.WindowToken;
				field.Text = text;
			});
		}

		/// <summary>
		/// Taps a view (by id name or text): it gets the focus if it takes it, then is clicked (a check box
		/// or switch toggles). Else an options menu item or a navigation view item (by id name or title).
		/// </summary>
		public static void Tap(string idOrText)
		{
			Dispatch(() =>
			{
				var view = Find(idOrText);
				if (view != null)
				{
					if (!view.Enabled)
						throw new InvalidOperationException($"'{idOrText}' is disabled");
					if (view.RequestFocus() && view is EditText)
						InputMethodManager.ShownFor = view.WindowToken;
					view.PerformClick();
					return;
				}
				var top = Top ?? throw new InvalidOperationException("No app on the screen");
				var item = OptionsItem(top, idOrText);
				if (item != null)
				{
					SelectOptionsItem(top, item, idOrText);
					return;
				}
				foreach (var navigation in All(top.decor).OfType<NavigationView>())
				{
					var navItem = navigation.Items.FirstOrDefault(i => i.IsVisible && Matches(i, idOrText));
					if (navItem == null)
						continue;
					if (!navItem.IsEnabled)
						throw new InvalidOperationException($"'{idOrText}' is disabled");
					navigation.SelectItem(navItem);
					return;
				}
				throw new InvalidOperationException($"No '{idOrText}' on the screen");
			});
		}

		static bool Matches(MenuItemImpl item, string idOrTitle)
		{
			return AppResources.Name("id", item.ItemId) == idOrTitle || item.Title == idOrTitle;
		}

		static MenuItemImpl OptionsItem(Activity activity, string idOrTitle)
		{
			if (!activity.optionsMenuShown)
				return null;
			return activity.optionsMenu.Items.FirstOrDefault(i => i.IsVisible && Matches(i, idOrTitle));
		}

		static void SelectOptionsItem(Activity activity, MenuItemImpl item, string name)
		{
			if (!item.IsEnabled)
				throw new InvalidOperationException($"'{name}' is disabled");
			activity.PerformOptionsItemSelected(item);
		}

		/// <summary>
		/// Selects an item of the options menu (by id name or title): its click listener, else the activity's
		/// OnOptionsItemSelected, else the fragments'. "home" is the toolbar's navigation (home / drawer) button.
		/// </summary>
		public static void Menu(string itemId)
		{
			Dispatch(() =>
			{
				var top = Top ?? throw new InvalidOperationException("No app on the screen");
				if (itemId == "home")
				{
					var toolbar = (top as AppCompatActivity)?.SupportActionBar?.Toolbar;
					if (toolbar == null || !toolbar.PerformNavigationClick())
						top.PerformOptionsItemSelected(new MenuItemImpl { ItemId = Android.Resource.Id.Home, Title = "home" });
					return;
				}
				var item = OptionsItem(top, itemId) ?? throw new InvalidOperationException($"No menu item '{itemId}'");
				SelectOptionsItem(top, item, itemId);
			});
		}

		/// <summary>Taps row n (from 0) of a list.</summary>
		public static void Item(string listId, int n)
		{
			Dispatch(() => Require<AdapterView>(listId, "a list").PerformItemClick(n));
		}

		/// <summary>Long-presses row n (from 0) of a list.</summary>
		public static void LongItem(string listId, int n)
		{
			Dispatch(() => Require<AdapterView>(listId, "a list").PerformItemLongClick(n));
		}

		/// <summary>Presses the keyboard's action key in a text field: the action its android:imeOptions names (Done when none), unless given.</summary>
		public static void Editor(string id, ImeAction? action = null)
		{
			Dispatch(() =>
			{
				var field = Require<TextView>(id, "a text field");
				field.OnEditorAction(action ?? ImeOption(field));
			});
		}

		static ImeAction ImeOption(TextView field)
		{
			field.Attributes.TryGetValue("android:imeOptions", out var options);
			switch (options)
			{
				case "actionGo":
					return ImeAction.Go;
				case "actionNext":
					return ImeAction.Next;
				case "actionSend":
					return ImeAction.Send;
				case "actionSearch":
					return ImeAction.Search;
				default:
					return ImeAction.Done;
			}
		}

		/// <summary>The back key: closes a dialog fragment, an open drawer or the keyboard first, else the top activity's OnBackPressed.</summary>
		public static void Back()
		{
			Dispatch(() =>
			{
				var top = Top;
				if (top == null)
					return;
				Android.App.DialogFragment dialog;
				lock (DialogFragments)
					dialog = DialogFragments.LastOrDefault(d => d.Activity == top);
				if (dialog != null)
				{
					dialog.Dismiss();
					return;
				}
				var drawers = All(top.decor).OfType<DrawerLayout>().FirstOrDefault(d => d.Children.Any(c => DrawerLayout.DrawerSide(c) != 0 && d.IsDrawerOpen(c)));
				if (drawers != null)
				{
					drawers.CloseDrawers();
					return;
				}
				if (InputMethodManager.ShownFor != null && InputMethodManager.ShownFor == top.token)
				{
					HideKeyboard();
					return;
				}
				top.OnBackPressed();
			});
		}

		/// <summary>
		/// A text picture of the screen: the top activity and its fragments, then each visible view, indented
		/// by nesting: [id] Type "text" hint="..." (disabled) (checked); lists with their rows, the options menu,
		/// the navigation menu, dialog fragments, the keyboard and the device's open dialog.
		/// </summary>
		public static string Dump()
		{
			var sb = new StringBuilder();
			var top = Top;
			if (top == null)
				sb.AppendLine("(no app on the screen)");
			else
			{
				var fragments = (top as FragmentActivity)?.SupportFragmentManager.Fragments.Where(f => !f.IsHidden).Select(f => TypeName(f.GetType())).ToList() ?? new List<string>();
				sb.AppendLine(TypeName(top.GetType()) + (fragments.Count > 0 ? ": " + string.Join(", ", fragments) : ""));
				foreach (var child in top.decor.Children.ToList())
					DumpView(sb, child, 1);
				if (top.optionsMenuShown)
					foreach (var item in top.optionsMenu.Items.Where(i => i.IsVisible))
						sb.Append("  menu: ").AppendLine(Describe(item));
				List<Android.App.DialogFragment> dialogs;
				lock (DialogFragments)
					dialogs = DialogFragments.Where(d => d.Activity == top).ToList();
				foreach (var dialog in dialogs)
				{
					sb.AppendLine("  dialog fragment: " + TypeName(dialog.GetType()));
					if (dialog.View != null)
						DumpView(sb, dialog.View, 2);
				}
				if (InputMethodManager.ShownFor != null && InputMethodManager.ShownFor == top.token)
					sb.AppendLine("  keyboard: shown");
			}
			var deviceDialog = Device.TopDialog;
			if (deviceDialog != null)
				sb.AppendLine("dialog: " + deviceDialog);
			return sb.ToString();
		}

		static void DumpView(StringBuilder sb, View view, int depth)
		{
			if (view.Visibility != ViewStates.Visible)
				return;
			var line = Describe(view);
			if (line != null)
				sb.Append(' ', depth * 2).AppendLine(line);
			var inner = line != null ? depth + 1 : depth;
			if (view is AdapterView list)
			{
				var adapter = list.RawAdapter;
				var count = adapter?.Count ?? 0;
				if (count == 0)
					sb.Append(' ', inner * 2).AppendLine("(empty)");
				for (int i = 0; i < count; i++)
				{
					var row = adapter.GetView(i, null, list);
					var texts = row == null ? new List<string>() : Visible(row).Select(RowText).Where(t => !string.IsNullOrEmpty(t)).ToList();
					var isChecked = list is AbsListView choices && choices.IsItemChecked(i);
					sb.Append(' ', inner * 2).AppendLine($"#{i}: {string.Join(" | ", texts)}{(isChecked ? " (checked)" : "")}");
				}
			}
			if (view is NavigationView navigation)
				foreach (var item in navigation.Items.Where(i => i.IsVisible))
					sb.Append(' ', inner * 2).Append("nav: ").AppendLine(Describe(item));
			if (view is ViewGroup group)
				foreach (var child in group.Children.ToList())
				{
					if (IsClosedDrawer(group, child))
					{
						var id = IdName(child);
						sb.Append(' ', inner * 2).AppendLine((id != null ? $"[{id}] " : "") + "(closed drawer)");
						continue;
					}
					DumpView(sb, child, inner);
				}
		}

		static string RowText(View view)
		{
			if (view is TextView text && !string.IsNullOrEmpty(text.Text))
				return Shorten(text.IsPassword ? new string('•', text.Text.Length) : text.Text) + (view is CompoundButton button && button.Checked ? " (checked)" : "");
			if (view is ImageView image && image.ImageDescription != null)
				return "<" + image.ImageDescription + ">";
			return null;
		}

		/// <summary>"[id] Type "text" hint="..." (disabled) (checked)", or null for a view with no id and nothing to read.</summary>
		static string Describe(View view)
		{
			var id = IdName(view);
			var parts = new List<string>();
			if (id != null)
				parts.Add("[" + id + "]");
			parts.Add(view.xmlName ?? TypeName(view.GetType()));
			var text = TextOf(view);
			if (view is TextView field && field.IsPassword && text != null)
				text = new string('•', text.Length);
			if (!string.IsNullOrEmpty(text))
				parts.Add("\"" + Shorten(text) + "\"");
			var hint = HintOf(view);
			if (!string.IsNullOrEmpty(hint) && (view is EditText || string.IsNullOrEmpty(text)))
				parts.Add("hint=\"" + Shorten(hint) + "\"");
			if (view is ImageView image)
				parts.Add("<" + (image.ImageDescription ?? "empty") + ">");
			if (view is Toolbar toolbar && toolbar.NavigationShown)
				parts.Add("(navigation button)");
			if (!view.Enabled)
				parts.Add("(disabled)");
			if (view is CompoundButton button && button.Checked)
				parts.Add("(checked)");
			var worth = id != null || !string.IsNullOrEmpty(text) || !string.IsNullOrEmpty(hint) || view is AdapterView || view is ImageView;
			return worth ? string.Join(" ", parts) : null;
		}

		static string Describe(MenuItemImpl item)
		{
			var id = AppResources.Name("id", item.ItemId);
			return (id != null ? "[" + id + "] " : "") + item.Title + (item.IsChecked ? " (checked)" : "") + (item.IsEnabled ? "" : " (disabled)");
		}

		static string Shorten(string text)
		{
			text = text.Replace("\r", "").Replace("\n", "\\n");
			return text.Length > 200 ? text.Substring(0, 200) + "…" : text;
		}

		static string TypeName(Type type)
		{
			var name = type.Name;
			var tick = name.IndexOf('`');
			return tick < 0 ? name : name.Substring(0, tick);
		}
	}
}
