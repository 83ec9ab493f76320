// Stand-in for the Android Support library, AndroidX and Material parts the app uses: fragments with their manager and back stack, FragmentActivity/AppCompatActivity with the support action bar, Toolbar, DrawerLayout with its toggle, NavigationView, FileProvider and RecyclerView.ViewHolder.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content;
using Android.Content.Res;
using Android.OS;
using Android.Runtime;
using Android.Support.V4.App;
using Android.Support.V4.Widget;
using Android.Support.V7.Widget;
using Android.Util;
using Android.Views;
using Android.Widget;
using FenleFen.Stubs;

namespace Android.Support.V4.App
{
	/// <summary>A fragment: a part of an activity's screen with its own view and lifecycle, run by the activity's FragmentManager.</summary>
	public class Fragment : Java.Lang.Object
	{
		/// <summary>0 none, 1 created (no view), 2 view and activity created, 3 started, 4 resumed.</summary>
		internal int state;
		internal bool added;
		internal bool hidden;
		internal int containerId;
		bool hasOptionsMenu;

		public Fragment()
		{
		}

		public FragmentActivity Activity { get; internal set; }
		public View View { get; internal set; }
		public bool RetainInstance { get; set; }
		public FragmentManager FragmentManager { get; internal set; }
		public string Tag { get; internal set; }
		public bool IsHidden => hidden;

		public bool HasOptionsMenu
		{
			get => hasOptionsMenu;
			set => SetHasOptionsMenu(value);
		}

		/// <summary>Whether OnCreateOptionsMenu is called; changing it rebuilds the activity's options menu.</summary>
		public void SetHasOptionsMenu(bool hasMenu)
		{
			if (hasOptionsMenu == hasMenu)
				return;
			hasOptionsMenu = hasMenu;
			if (added && !hidden)
				Activity?.InvalidateOptionsMenu();
		}

		public virtual void OnAttach(Android.App.Activity activity)
		{
		}

		public virtual void OnInflate(Context context, IAttributeSet attrs, Bundle savedInstanceState)
		{
		}

		public virtual void OnCreate(Bundle savedInstanceState)
		{
		}

		public virtual View OnCreateView(LayoutInflater inflater, ViewGroup container, Bundle savedInstanceState) => null;

		public virtual void OnViewCreated(View view, Bundle savedInstanceState)
		{
		}

		public virtual void OnActivityCreated(Bundle savedInstanceState)
		{
		}

		public virtual void OnViewStateRestored(Bundle savedInstanceState)
		{
		}

		public virtual void OnStart()
		{
		}

		public virtual void OnResume()
		{
		}

		public virtual void OnPause()
		{
		}

		public virtual void OnStop()
		{
		}

		public virtual void OnDestroyView()
		{
		}

		public virtual void OnDestroy()
		{
		}

		public virtual void OnDetach()
		{
		}

		public virtual void OnHiddenChanged(bool hidden)
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
		}

		public virtual void OnCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
		}

		public virtual void OnPrepareOptionsMenu(IMenu menu)
		{
		}

		public virtual bool OnOptionsItemSelected(IMenuItem item) => false;
	}

	/// <summary>An activity that hosts support fragments.</summary>
	public class FragmentActivity : Android.App.Activity
	{
		public FragmentActivity()
		{
			SupportFragmentManager = new FragmentManager(this);
		}

		public FragmentManager SupportFragmentManager { get; }

		/// <summary>Pops the fragment back stack when it has entries, else finishes.</summary>
		public override void OnBackPressed()
		{
			if (!SupportFragmentManager.PopBackStackImmediate())
				base.OnBackPressed();
		}

		public override void OnConfigurationChanged(Configuration newConfig)
		{
			base.OnConfigurationChanged(newConfig);
			foreach (var fragment in SupportFragmentManager.Fragments)
				fragment.OnConfigurationChanged(newConfig);
		}

		internal override void DispatchState(int level) => SupportFragmentManager.MoveHost(level);
		internal override bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater) => SupportFragmentManager.DispatchCreateOptionsMenu(menu, inflater);
		internal override bool DispatchPrepareOptionsMenu(IMenu menu) => SupportFragmentManager.DispatchPrepareOptionsMenu(menu);
		internal override bool DispatchOptionsItemSelected(IMenuItem item) => SupportFragmentManager.DispatchOptionsItemSelected(item);
	}

	/// <summary>
	/// Runs an activity's fragments: transactions are carried out when committed, moving each fragment
	/// through its lifecycle to the activity's state and putting its view into its container.
	/// </summary>
	public class FragmentManager : Java.Lang.Object
	{
		public const int PopBackStackInclusive = 1;

		readonly FragmentActivity host;
		readonly List<Fragment> added = new List<Fragment>();
		readonly List<Fragment> active = new List<Fragment>();
		readonly List<FragmentTransaction> backStack = new List<FragmentTransaction>();
		int hostState;

		internal FragmentManager(FragmentActivity host)
		{
			this.host = host;
		}

		/// <summary>The added fragments, in the order they were added.</summary>
		public IList<Fragment> Fragments => added.ToList();

		public FragmentTransaction BeginTransaction() => new FragmentTransaction(this);

		public Fragment FindFragmentById(int id) => added.LastOrDefault(f => f.containerId == id) ?? active.LastOrDefault(f => f.containerId == id);

		public bool PopBackStackImmediate()
		{
			return PopBackStackImmediate(null, 0);
		}

		/// <summary>Undoes the back stack's transactions down to the named one (with it, when inclusive); null name: the top one (all, when inclusive).</summary>
		public bool PopBackStackImmediate(string name, int flags)
		{
			var inclusive = (flags & PopBackStackInclusive) != 0;
			int keep;
			if (name == null)
				keep = inclusive ? 0 : backStack.Count - 1;
			else
			{
				var index = backStack.FindLastIndex(t => t.Name == name);
				if (index < 0)
					return false;
				keep = inclusive ? index : index + 1;
			}
			if (keep < 0 || keep >= backStack.Count)
				return false;
			while (backStack.Count > keep)
			{
				var transaction = backStack[backStack.Count - 1];
				backStack.RemoveAt(backStack.Count - 1);
				Undo(transaction);
			}
			host.InvalidateOptionsMenu();
			return true;
		}

		internal int Run(FragmentTransaction transaction)
		{
			foreach (var op in transaction.Ops)
			{
				switch (op.Kind)
				{
					case OpKind.Add:
						AddFragment(op.Fragment, op.ContainerId, op.Tag);
						break;
					case OpKind.Replace:
						op.Removed = added.Where(f => f.containerId == op.ContainerId && f != op.Fragment).ToList();
						foreach (var old in op.Removed)
							RemoveFragment(old, transaction.AddedToBackStack);
						if (!op.Fragment.added)
							AddFragment(op.Fragment, op.ContainerId, op.Tag);
						break;
					case OpKind.Remove:
						RemoveFragment(op.Fragment, transaction.AddedToBackStack);
						break;
					case OpKind.Hide:
						SetHidden(op.Fragment, true);
						break;
					case OpKind.Show:
						SetHidden(op.Fragment, false);
						break;
				}
			}
			var index = -1;
			if (transaction.AddedToBackStack)
			{
				backStack.Add(transaction);
				index = backStack.Count - 1;
			}
			host.InvalidateOptionsMenu();
			return index;
		}

		void Undo(FragmentTransaction transaction)
		{
			for (int i = transaction.Ops.Count - 1; i >= 0; i--)
			{
				var op = transaction.Ops[i];
				switch (op.Kind)
				{
					case OpKind.Add:
						RemoveFragment(op.Fragment, false);
						break;
					case OpKind.Replace:
						RemoveFragment(op.Fragment, false);
						foreach (var old in op.Removed)
							AddFragment(old, old.containerId, null);
						break;
					case OpKind.Remove:
						AddFragment(op.Fragment, op.Fragment.containerId, null);
						break;
					case OpKind.Hide:
						SetHidden(op.Fragment, false);
						break;
					case OpKind.Show:
						SetHidden(op.Fragment, true);
						break;
				}
			}
		}

		void AddFragment(Fragment fragment, int containerId, string tag)
		{
			if (fragment.added)
				throw new InvalidOperationException("Fragment already added: " + fragment.GetType().Name);
			fragment.added = true;
			fragment.containerId = containerId;
			if (tag != null)
				fragment.Tag = tag;
			fragment.FragmentManager = this;
			fragment.Activity = host;
			added.Add(fragment);
			if (!active.Contains(fragment))
				active.Add(fragment);
			MoveToState(fragment, hostState);
		}

		/// <summary>Takes a fragment off the screen; kept for the back stack it stays created (without a view), else it is destroyed.</summary>
		void RemoveFragment(Fragment fragment, bool keep)
		{
			if (!added.Remove(fragment))
				return;
			fragment.added = false;
			if (keep)
			{
				MoveToState(fragment, Math.Min(fragment.state, 1));
				return;
			}
			MoveToState(fragment, 0);
			active.Remove(fragment);
			fragment.FragmentManager = null;
			fragment.Activity = null;
		}

		void SetHidden(Fragment fragment, bool hidden)
		{
			if (fragment.hidden == hidden)
				return;
			fragment.hidden = hidden;
			if (fragment.View != null)
				fragment.View.Visibility = hidden ? ViewStates.Gone : ViewStates.Visible;
			fragment.OnHiddenChanged(hidden);
		}

		/// <summary>The activity reached a state: its added fragments follow (all of them end when it is destroyed).</summary>
		internal void MoveHost(int level)
		{
			hostState = level;
			foreach (var fragment in added.ToList())
				MoveToState(fragment, level);
			if (level == 0)
				foreach (var fragment in active.ToList())
				{
					MoveToState(fragment, 0);
					active.Remove(fragment);
				}
		}

		void MoveToState(Fragment f, int target)
		{
			while (f.state < target)
			{
				switch (f.state)
				{
					case 0:
						f.Activity = host;
						f.OnAttach(host);
						f.OnCreate(null);
						f.state = 1;
						break;
					case 1:
						CreateView(f);
						f.OnActivityCreated(null);
						f.OnViewStateRestored(null);
						f.state = 2;
						break;
					case 2:
						f.OnStart();
						f.state = 3;
						break;
					default:
						f.OnResume();
						f.state = 4;
						break;
				}
			}
			while (f.state > target)
			{
				switch (f.state)
				{
					case 4:
						f.OnPause();
						f.state = 3;
						break;
					case 3:
						f.OnStop();
						f.state = 2;
						break;
					case 2:
						f.OnDestroyView();
						if (f.View?.Parent is ViewGroup container)
							container.RemoveView(f.View);
						f.View = null;
						f.state = 1;
						break;
					default:
						f.OnDestroy();
						f.OnDetach();
						f.state = 0;
						break;
				}
			}
		}

		void CreateView(Fragment f)
		{
			ViewGroup container = null;
			if (f.containerId != 0)
			{
				container = host.FindViewById(f.containerId) as ViewGroup;
				if (container == null)
					throw new InvalidOperationException($"No view found for id 0x{f.containerId:x} ({AppResources.Name("id", f.containerId) ?? "unknown"}) for fragment {f.GetType().Name}");
			}
			var view = f.OnCreateView(host.LayoutInflater, container, null);
			f.View = view;
			if (view == null)
				return;
			if (container != null)
				container.AddView(view);
			if (f.hidden)
				view.Visibility = ViewStates.Gone;
			f.OnViewCreated(view, null);
		}

		IEnumerable<Fragment> MenuFragments => added.Where(f => !f.hidden && f.HasOptionsMenu && f.state >= 1).ToList();

		internal bool DispatchCreateOptionsMenu(IMenu menu, MenuInflater inflater)
		{
			var show = false;
			foreach (var fragment in MenuFragments)
			{
				fragment.OnCreateOptionsMenu(menu, inflater);
				show = true;
			}
			return show;
		}

		internal bool DispatchPrepareOptionsMenu(IMenu menu)
		{
			var show = false;
			foreach (var fragment in MenuFragments)
			{
				fragment.OnPrepareOptionsMenu(menu);
				show = true;
			}
			return show;
		}

		internal bool DispatchOptionsItemSelected(IMenuItem item)
		{
			foreach (var fragment in MenuFragments)
				if (fragment.OnOptionsItemSelected(item))
					return true;
			return false;
		}
	}

	internal enum OpKind
	{
		Add,
		Replace,
		Remove,
		Hide,
		Show
	}

	internal class FragmentOp
	{
		public OpKind Kind;
		public Fragment Fragment;
		public int ContainerId;
		public string Tag;
		public List<Fragment> Removed = new List<Fragment>();
	}

	/// <summary>A set of fragment changes, carried out at once on Commit; with AddToBackStack, Back undoes them.</summary>
	public class FragmentTransaction : Java.Lang.Object
	{
		readonly FragmentManager manager;
		internal readonly List<FragmentOp> Ops = new List<FragmentOp>();
		internal bool AddedToBackStack;
		bool committed;
		int index = -1;

		internal FragmentTransaction(FragmentManager manager)
		{
			this.manager = manager;
		}

		public string Name { get; private set; }

		FragmentTransaction Op(OpKind kind, Fragment fragment, int containerId = 0, string tag = null)
		{
			Ops.Add(new FragmentOp { Kind = kind, Fragment = fragment, ContainerId = containerId, Tag = tag });
			return this;
		}
		/// <summary>
		/// Replace is the only op this stub builds, unlike the support library, whose
		/// FragmentTransaction also offers Add, Remove, Hide and Show. Run and Undo still handle
		/// those kinds.
		/// </summary>
		public FragmentTransaction Replace(int containerViewId, Fragment fragment, string tag) => Op(OpKind.Replace, fragment, containerViewId, tag);

		public FragmentTransaction AddToBackStack(string name)
		{
			AddedToBackStack = true;
			Name = name;
			return this;
		}

		/// <summary>
		/// Runs the transaction at once when called on the device's main thread, unlike Android,
		/// where Commit only schedules it for the main thread and CommitNow runs it at once. A
		/// second call throws InvalidOperationException here, where Android throws
		/// IllegalStateException.
		/// </summary>
		public int Commit()
		{
			if (committed)
				throw new InvalidOperationException("commit already called");
			committed = true;
			Screen.OnMainThread(() => index = manager.Run(this));
			return index;
		}
	}
}

namespace Android.Support.V4.Widget
{
	/// <summary>
	/// A layout with sliding drawers: the children whose android:layout_gravity is start/left or
	/// end/right are drawers, shown only while open.
	/// </summary>
	public class DrawerLayout : ViewGroup
	{
		readonly List<IDrawerListener> listeners = new List<IDrawerListener>();
		readonly HashSet<View> open = new HashSet<View>();

		public DrawerLayout(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public void SetDrawerListener(IDrawerListener listener)
		{
			listeners.Clear();
			if (listener != null)
				listeners.Add(listener);
		}

		public void OpenDrawer(int gravity) => OpenDrawer(Drawer(gravity));

		/// <summary>
		/// The drawer opens at once, and each listener gets a single slide of 1 and then
		/// OnDrawerOpened. Android instead animates, reporting a run of slide offsets and state
		/// changes before the open call. Closing behaves the same way here, with a single slide of
		/// 0.
		/// </summary>
		public void OpenDrawer(View drawerView)
		{
			CheckDrawer(drawerView);
			if (!open.Add(drawerView))
				return;
			foreach (var listener in listeners.ToList())
			{
				listener.OnDrawerSlide(drawerView, 1);
				listener.OnDrawerOpened(drawerView);
			}
		}

		public void CloseDrawer(int gravity) => CloseDrawer(Drawer(gravity));

		public void CloseDrawer(View drawerView)
		{
			CheckDrawer(drawerView);
			if (!open.Remove(drawerView))
				return;
			foreach (var listener in listeners.ToList())
			{
				listener.OnDrawerSlide(drawerView, 0);
				listener.OnDrawerClosed(drawerView);
			}
		}

		public void CloseDrawers()
		{
			foreach (var drawer in open.ToList())
				CloseDrawer(drawer);
		}

		public bool IsDrawerOpen(int gravity) => open.Contains(Drawer(gravity));

		public bool IsDrawerOpen(View drawer) => open.Contains(drawer);

		/// <summary>3 for a start/left drawer, 5 for an end/right one, 0 for the content.</summary>
		internal static int DrawerSide(View child)
		{
			if (!child.Attributes.TryGetValue("android:layout_gravity", out var gravity))
				return 0;
			return gravity.Contains("start") || gravity.Contains("left") ? 3 : gravity.Contains("end") || gravity.Contains("right") ? 5 : 0;
		}

		View Drawer(int gravity)
		{
			var side = gravity & 7;
			return Children.FirstOrDefault(c => DrawerSide(c) == side) ?? throw new ArgumentException("No drawer view found with gravity " + gravity);
		}

		void CheckDrawer(View view)
		{
			if (view?.Parent != this || DrawerSide(view) == 0)
				throw new ArgumentException("View " + view + " is not a sliding drawer");
		}

		public interface IDrawerListener : IJavaObject
		{
			void OnDrawerClosed(View drawerView);
			void OnDrawerOpened(View drawerView);
			void OnDrawerSlide(View drawerView, float slideOffset);
		}
	}
}

namespace Android.Support.V7.Widget
{
	/// <summary>A toolbar: title and a navigation button (home, or the drawer toggle).</summary>
	public class Toolbar : ViewGroup
	{
		public Toolbar(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public string Title { get; set; }

		public event EventHandler<NavigationClickEventArgs> NavigationClick;

		/// <summary>What the navigation button does when NavigationClick has no handler (set by the action bar or the drawer toggle).</summary>
		internal Action NavigationListener;
		internal bool NavigationShown;

		internal bool PerformNavigationClick()
		{
			var handler = NavigationClick;
			if (handler != null)
			{
				handler(this, new NavigationClickEventArgs(this));
				return true;
			}
			if (NavigationListener == null)
				return false;
			NavigationListener();
			return true;
		}

		internal override void ApplyLayoutAttributes()
		{
			base.ApplyLayoutAttributes();
			if (Attributes.TryGetValue("app:title", out var title) || Attributes.TryGetValue("android:title", out title))
				Title = AppResources.Text(title);
		}

		public class NavigationClickEventArgs : EventArgs
		{
			public NavigationClickEventArgs(View view)
			{
				View = view;
			}

			public View View { get; }
		}
	}
}

namespace Android.Support.V7.App
{
	/// <summary>The action bar of an AppCompatActivity, shown by its toolbar.</summary>
	public class ActionBar : Java.Lang.Object
	{
		readonly Toolbar toolbar;

		internal ActionBar(Toolbar toolbar)
		{
			this.toolbar = toolbar;
		}

		internal Toolbar Toolbar => toolbar;

		public string Title
		{
			get => toolbar.Title;
			set => toolbar.Title = value;
		}

		public void SetDisplayHomeAsUpEnabled(bool showHomeAsUp)
		{
			toolbar.NavigationShown = showHomeAsUp;
		}
	}

	public class AppCompatActivity : FragmentActivity
	{
		public ActionBar SupportActionBar { get; private set; }

		/// <summary>Makes the toolbar the activity's action bar: it shows the title, and its navigation button selects the home item.</summary>
		public void SetSupportActionBar(Toolbar toolbar)
		{
			if (toolbar == null)
			{
				SupportActionBar = null;
				return;
			}
			SupportActionBar = new ActionBar(toolbar);
			if (string.IsNullOrEmpty(toolbar.Title))
				toolbar.Title = Title;
			toolbar.NavigationListener = () => PerformOptionsItemSelected(new MenuItemImpl { ItemId = Android.Resource.Id.Home, Title = "home" });
			InvalidateOptionsMenu();
		}

		internal override void OnTitleChanged()
		{
			if (SupportActionBar != null)
				SupportActionBar.Title = Title;
		}
	}

	/// <summary>Links a toolbar's navigation button to a drawer: a tap opens or closes the start drawer.</summary>
	public class ActionBarDrawerToggle : Java.Lang.Object, DrawerLayout.IDrawerListener
	{
		readonly DrawerLayout drawerLayout;

		public ActionBarDrawerToggle(Android.App.Activity activity, DrawerLayout drawerLayout, Toolbar toolbar, int openDrawerContentDescRes, int closeDrawerContentDescRes)
		{
			this.drawerLayout = drawerLayout;
			if (toolbar != null)
			{
				toolbar.NavigationShown = true;
				toolbar.NavigationListener = () =>
				{
					if (DrawerIndicatorEnabled)
						Toggle();
				};
			}
		}

		public bool DrawerIndicatorEnabled { get; set; } = true;

		/// <summary>Matches the indicator to the drawer's state (nothing is drawn on the stand-in device).</summary>
		public virtual void SyncState()
		{
		}

		public virtual void OnConfigurationChanged(Configuration newConfig)
		{
			SyncState();
		}

		void Toggle()
		{
			var start = (int)GravityFlags.Start;
			if (drawerLayout.IsDrawerOpen(start))
				drawerLayout.CloseDrawer(start);
			else
				drawerLayout.OpenDrawer(start);
		}

		public virtual void OnDrawerOpened(View drawerView)
		{
		}

		public virtual void OnDrawerClosed(View drawerView)
		{
		}

		public virtual void OnDrawerSlide(View drawerView, float slideOffset)
		{
		}
	}
}

namespace Android.Support.Design.Widget
{
	/// <summary>A navigation menu (the side menu): its app:menu attribute fills Menu; a tap on an item goes to the listener.</summary>
	public class NavigationView : FrameLayout
	{
		readonly MenuBuilder menu = new MenuBuilder();
		IOnNavigationItemSelectedListener listener;

		public NavigationView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public IMenu Menu => menu;

		internal IReadOnlyList<MenuItemImpl> Items => menu.Items;

		public void InflateMenu(int resId)
		{
			new MenuInflater(Context).Inflate(resId, menu);
		}

		public void SetNavigationItemSelectedListener(IOnNavigationItemSelectedListener listener)
		{
			this.listener = listener;
		}

		internal bool SelectItem(IMenuItem item) => listener != null && listener.OnNavigationItemSelected(item);

		internal override void ApplyLayoutAttributes()
		{
			base.ApplyLayoutAttributes();
			if (Attributes.TryGetValue("app:menu", out var menuRes) && menu.Size() == 0)
				InflateMenu(AppResources.Reference(menuRes));
			if (Attributes.TryGetValue("app:headerLayout", out var header) && ChildCount == 0)
				new LayoutInflater(Context).Inflate(AppResources.Reference(header), this, true);
		}

		public interface IOnNavigationItemSelectedListener : IJavaObject
		{
			bool OnNavigationItemSelected(IMenuItem menuItem);
		}
	}
}

namespace AndroidX.Core.Content
{
	/// <summary>Gives content:// URIs for the app's files, so other apps can be handed them.</summary>
	public class FileProvider : Java.Lang.Object
	{
		/// <summary>content://&lt;authority&gt;/&lt;path under the device's data folder&gt; (or /root/&lt;absolute path&gt; outside it).</summary>
		public static Android.Net.Uri GetUriForFile(Context context, string authority, Java.IO.File file)
		{
			// The context is ignored here, along with the app's configured file paths. A file
			// under the device's data folder gets its path relative to that folder, and any other
			// file gets "root" followed by its absolute path. Android's FileProvider instead names
			// the path by the matching configured root, and it throws IllegalArgumentException for
			// a file under none of them.
			var full = file.AbsolutePath;
			var root = Path.GetFullPath(Device.DataFolder).TrimEnd('/') + "/";
			var path = full.StartsWith(root) ? full.Substring(root.Length) : "root" + full;
			return Android.Net.Uri.Parse("content://" + authority + "/" + string.Join("/", path.Split('/').Select(Uri.EscapeDataString)));
		}

		/// <summary>The file a URI of GetUriForFile stands for.</summary>
		internal static string FilePath(Android.Net.Uri uri)
		{
			// Reverses GetUriForFile. A path after "root" is taken as absolute, and anything else
			// is joined to the device's data folder. The path is read from uri.Path, so the
			// escaping applied by GetUriForFile should come back undone.
			var path = uri.Path.TrimStart('/');
			return path.StartsWith("root/") ? path.Substring(4) : Path.Combine(Device.DataFolder, path);
		}
	}
}

namespace AndroidX.RecyclerView.Widget
{
	public class RecyclerView : ViewGroup
	{
		public RecyclerView(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public abstract class ViewHolder : Java.Lang.Object
		{
			public ViewHolder(View itemView)
			{
				ItemView = itemView;
			}

			public View ItemView { get; }
		}
	}
}
