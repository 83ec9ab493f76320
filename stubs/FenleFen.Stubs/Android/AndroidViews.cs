// Stand-in for Android.Views and Android.Views.InputMethods: the view tree, the layout inflater (reads Resources/layout/*.axml), menus and the menu inflater (Resources/menu/*.xml), the window manager and the soft keyboard.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Android.App;
using Android.Content;
using Android.Graphics.Drawables;
using Android.OS;
using Android.Util;
using Android.Widget;
using FenleFen.Stubs;

namespace Android.Views
{
	public enum ViewStates
	{
		Visible = 0,
		Invisible = 4,
		Gone = 8
	}

	[Flags]
	public enum GravityFlags
	{
		Start = 8388611
	}

	[Flags]
	public enum SoftInput
	{
		AdjustResize = 16
	}

	public interface IViewParent : Android.Runtime.IJavaObject
	{
	}

	/// <summary>
	/// A view on the screen. Attributes holds every attribute the layout gave it, keyed as written
	/// (e.g. "android:id", "local:MvxBind").
	/// </summary>
	public class View : Java.Lang.Object
	{
		internal ViewGroup parent;
		internal string xmlName;

		public View(Context context)
		{
			Context = context;
		}

		public View(Context context, IAttributeSet attrs)
			: this(context)
		{
			if (attrs != null)
				for (int i = 0; i < attrs.AttributeCount; i++)
					Attributes[attrs.GetAttributeName(i)] = attrs.GetAttributeValue(i);
		}

		public Context Context { get; }
		public int Id { get; set; } = -1;
		public IViewParent Parent => parent;
		public IDictionary<string, string> Attributes { get; } = new Dictionary<string, string>();
		public virtual ViewStates Visibility { get; set; }
		public virtual bool Enabled { get; set; } = true;
		public bool Focusable { get; set; }
		public string ContentDescription { get; set; }

		public event EventHandler Click;
		public event EventHandler<LongClickEventArgs> LongClick;

		public virtual bool PerformClick()
		{
			var handler = Click;
			if (handler == null)
				return false;
			handler(this, EventArgs.Empty);
			return true;
		}

		public View FindViewById(int id) => FindViewTraversal(id);

		public T FindViewById<T>(int id) where T : View => (T)FindViewById(id);

		internal virtual View FindViewTraversal(int id) => Id == id ? this : null;

		public View RootView
		{
			get
			{
				View view = this;
				while (view.parent != null)
					view = view.parent;
				return view;
			}
		}

		/// <summary>Visible, with all its parents, in an activity's window.</summary>
		public bool IsShown
		{
			get
			{
				for (View view = this; view != null; view = view.parent)
				{
					if (view.Visibility != ViewStates.Visible)
						return false;
					if (view is DecorView)
						return true;
				}
				return false;
			}
		}

		internal Activity Window => (RootView as DecorView)?.Activity;

		public IBinder WindowToken => Window?.token;

		public bool IsFocused => Window != null && Window.focused == this;

		public bool RequestFocus()
		{
			if (!Focusable || !Enabled || !IsShown)
				return false;
			Window.focused = this;
			return true;
		}

		public void ClearFocus()
		{
			if (IsFocused)
				Window.focused = null;
		}

		protected virtual void OnFinishInflate()
		{
		}

		internal void FinishInflate() => OnFinishInflate();

		/// <summary>Applies the standard attributes of the layout (id, visibility, enabled, ...); widgets add theirs.</summary>
		internal virtual void ApplyLayoutAttributes()
		{
			if (Attributes.TryGetValue("android:id", out var id))
				Id = AppResources.Reference(id);
			if (Attributes.TryGetValue("android:visibility", out var visibility))
				Visibility = visibility == "gone" ? ViewStates.Gone : visibility == "invisible" ? ViewStates.Invisible : ViewStates.Visible;
			if (Attributes.TryGetValue("android:enabled", out var enabled))
				Enabled = enabled != "false";
			if (Attributes.TryGetValue("android:focusable", out var focusable))
				Focusable = focusable == "true";
			if (Attributes.TryGetValue("android:contentDescription", out var description))
				ContentDescription = AppResources.Text(description);
		}

		public class LongClickEventArgs : EventArgs
		{
			public LongClickEventArgs(bool handled)
			{
				Handled = handled;
			}

			public bool Handled { get; set; }
		}
	}

	public class ViewGroup : View, IViewParent
	{
		readonly List<View> children = new List<View>();

		public ViewGroup(Context context)
			: base(context)
		{
		}

		public ViewGroup(Context context, IAttributeSet attrs)
			: base(context, attrs)
		{
		}

		public int ChildCount => children.Count;

		internal IReadOnlyList<View> Children => children;

		public View GetChildAt(int index) => index >= 0 && index < children.Count ? children[index] : null;

		public virtual void AddView(View child)
		{
			AddView(child, -1);
		}

		public virtual void AddView(View child, int index)
		{
			if (child.parent != null)
				throw new InvalidOperationException("The specified child already has a parent. You must call RemoveView() on the child's parent first.");
			child.parent = this;
			if (index < 0 || index > children.Count)
				children.Add(child);
			else
				children.Insert(index, child);
		}

		public virtual void RemoveView(View view)
		{
			if (children.Remove(view))
				view.parent = null;
		}

		public virtual void RemoveAllViews()
		{
			foreach (var child in children)
				child.parent = null;
			children.Clear();
		}

		internal override View FindViewTraversal(int id)
		{
			if (Id == id)
				return this;
			foreach (var child in children)
			{
				var found = child.FindViewTraversal(id);
				if (found != null)
					return found;
			}
			return null;
		}
	}

	/// <summary>The root of an activity's window; its id is android.R.id.content.</summary>
	internal class DecorView : FrameLayout
	{
		internal readonly Activity Activity;

		internal DecorView(Activity activity)
			: base(activity)
		{
			Activity = activity;
			Id = Android.Resource.Id.Content;
		}
	}

	/// <summary>The attributes of a layout element, names as written.</summary>
	internal class AttributeSet : IAttributeSet
	{
		readonly List<KeyValuePair<string, string>> attributes;

		public AttributeSet(List<KeyValuePair<string, string>> attributes)
		{
			this.attributes = attributes;
		}

		public int AttributeCount => attributes.Count;
		public string GetAttributeName(int index) => attributes[index].Key;
		public string GetAttributeValue(int index) => attributes[index].Value;
	}

	/// <summary>
	/// Builds views from Resources/layout/&lt;name&gt;.axml. An element names its view class (the last dotted
	/// segment is looked up in the stand-ins and the app's assemblies); the class is built with its
	/// (Context, IAttributeSet) constructor, else its (Context) one. Unknown names become a ViewGroup
	/// when the element has children, else a View.
	/// </summary>
	public class LayoutInflater : Java.Lang.Object
	{
		static readonly Dictionary<string, Type> viewTypes = new Dictionary<string, Type>();

		public LayoutInflater(Context context)
		{
			Context = context;
		}

		/// <summary>The context the views are made with (the activity).</summary>
		public Context Context { get; }

		public static LayoutInflater From(Context context) => new LayoutInflater(context);

		public View Inflate(int resource, ViewGroup root, bool attachToRoot)
		{
			var element = AppResources.ReadXml(AppResources.FilePath("layout", resource));
			if (element.Name == "merge")
			{
				if (root == null || !attachToRoot)
					throw new InvalidOperationException("<merge /> can be used only with a valid ViewGroup root and attachToRoot=true");
				AddChildren(element, root);
				return root;
			}
			var view = Create(element);
			if (root != null && attachToRoot)
			{
				root.AddView(view);
				return root;
			}
			return view;
		}

		View Create(XmlElementNode element)
		{
			var type = FindViewType(element.Name);
			var attrs = new AttributeSet(element.Attributes);
			View view;
			// An element whose class cannot be found becomes a plain View or ViewGroup in this
			// stub, unlike Android, where inflating an unknown class throws an InflateException.
			if (type == null)
			{
				view = element.Children.Count > 0 ? new ViewGroup(Context, attrs) : new View(Context, attrs);
				view.xmlName = element.Name.Substring(element.Name.LastIndexOf('.') + 1);
			}
			else
				view = Construct(type, attrs);
			foreach (var a in element.Attributes)
				view.Attributes[a.Key] = a.Value;
			view.ApplyLayoutAttributes();
			if (view is ViewGroup group)
				AddChildren(element, group);
			view.FinishInflate();
			return view;
		}

		View Construct(Type type, IAttributeSet attrs)
		{
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
			try
			{
				var withAttrs = type.GetConstructor(flags, null, new[] { typeof(Context), typeof(IAttributeSet) }, null);
				if (withAttrs != null)
					return (View)withAttrs.Invoke(new object[] { Context, attrs });
				// Falling back to a (Context) constructor is stub-only; Android's inflater builds
				// views only through their (Context, AttributeSet) constructor and throws without
				// one.
				var plain = type.GetConstructor(flags, null, new[] { typeof(Context) }, null);
				if (plain != null)
					return (View)plain.Invoke(new object[] { Context });
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			throw new InvalidOperationException($"Error inflating class {type.FullName}: it has no (Context, IAttributeSet) or (Context) constructor");
		}

		void AddChildren(XmlElementNode element, ViewGroup parent)
		{
			foreach (var child in element.Children)
			{
				// A requestFocus element is dropped in this stub, unlike Android, where it makes
				// its parent view request focus once inflated.
				if (child.Name == "requestFocus")
					continue;
				if (child.Name == "include")
				{
					var included = AppResources.ReadXml(AppResources.FilePath("layout", AppResources.Reference(child.Get("layout"))));
					if (included.Name == "merge")
					{
						AddChildren(included, parent);
						continue;
					}
					var view = Create(included);
					// Every attribute of the include element is copied over the included root
					// here, unlike Android, where an include overrides only the id, the visibility
					// and the layout_ attributes.
					foreach (var a in child.Attributes)
						if (a.Key != "layout")
							view.Attributes[a.Key] = a.Value;
					view.ApplyLayoutAttributes();
					parent.AddView(view);
					continue;
				}
				parent.AddView(Create(child));
			}
		}

		/// <summary>The view class an element names, by its simple name; null when none is known.</summary>
		static Type FindViewType(string elementName)
		{
			var simple = elementName.Substring(elementName.LastIndexOf('.') + 1);
			lock (viewTypes)
			{
				if (viewTypes.TryGetValue(elementName, out var known))
					return known;
				var stubs = typeof(View).Assembly;
				var candidates = AppResources.AppAssemblies()
					.SelectMany(AppResources.TypesOf)
					.Where(t => t.Name == simple && !t.IsAbstract && !t.IsGenericTypeDefinition && typeof(View).IsAssignableFrom(t))
					.ToList();
				var type = candidates.FirstOrDefault(t => string.Equals(t.FullName, elementName, StringComparison.OrdinalIgnoreCase))
					?? candidates.FirstOrDefault(t => t.Assembly != stubs)
					?? candidates.FirstOrDefault();
				viewTypes[elementName] = type;
				return type;
			}
		}
	}

	public interface IMenu : Android.Runtime.IJavaObject
	{
		IMenuItem Add(int groupId, int itemId, int order, string title);
		IMenuItem FindItem(int id);
		IMenuItem GetItem(int index);
		int Size();
	}

	public interface IMenuItem : Android.Runtime.IJavaObject
	{
		int ItemId { get; }
		Drawable Icon { get; }
		IMenuItem SetTitle(Java.Lang.ICharSequence title);
		IMenuItem SetIcon(Drawable icon);
		IMenuItem SetVisible(bool visible);
		IMenuItem SetEnabled(bool enabled);
		IMenuItem SetCheckable(bool checkable);
		IMenuItem SetChecked(bool @checked);
		IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener);
	}

	public interface IMenuItemOnMenuItemClickListener : Android.Runtime.IJavaObject
	{
		bool OnMenuItemClick(IMenuItem item);
	}

	public static class IMenuItemExtensions
	{
		public static IMenuItem SetTitle(this IMenuItem menuItem, string title)
		{
			return menuItem.SetTitle(new Java.Lang.CharSequence(title));
		}
	}

	/// <summary>A menu: the options menu of an activity or a navigation view's menu.</summary>
	internal class MenuBuilder : Java.Lang.Object, IMenu
	{
		internal readonly List<MenuItemImpl> Items = new List<MenuItemImpl>();

		public IMenuItem Add(int groupId, int itemId, int order, string title)
		{
			var item = new MenuItemImpl { ItemId = itemId, GroupId = groupId, Order = order, Title = title };
			var index = Items.FindIndex(i => i.Order > order);
			if (index < 0)
				Items.Add(item);
			else
				Items.Insert(index, item);
			return item;
		}

		public IMenuItem FindItem(int id) => Items.FirstOrDefault(i => i.ItemId == id);
		public IMenuItem GetItem(int index) => Items[index];
		public int Size() => Items.Count;
		public void Clear() => Items.Clear();
	}

	internal class MenuItemImpl : Java.Lang.Object, IMenuItem
	{
		public int ItemId { get; set; }
		public int GroupId { get; set; }
		public int Order { get; set; }
		public string Title { get; set; }
		public string ShowAsAction { get; set; }
		public IMenuItemOnMenuItemClickListener Listener { get; private set; }
		public Drawable Icon { get; private set; }
		public bool IsVisible { get; private set; } = true;
		public bool IsEnabled { get; private set; } = true;
		public bool IsCheckable { get; private set; }
		public bool IsChecked { get; private set; }

		public IMenuItem SetTitle(Java.Lang.ICharSequence title)
		{
			Title = title?.ToString();
			return this;
		}

		public IMenuItem SetIcon(Drawable icon)
		{
			Icon = icon;
			return this;
		}

		public IMenuItem SetVisible(bool visible)
		{
			IsVisible = visible;
			return this;
		}

		public IMenuItem SetEnabled(bool enabled)
		{
			IsEnabled = enabled;
			return this;
		}

		public IMenuItem SetCheckable(bool checkable)
		{
			IsCheckable = checkable;
			return this;
		}

		public IMenuItem SetChecked(bool @checked)
		{
			IsChecked = @checked;
			return this;
		}

		public IMenuItem SetOnMenuItemClickListener(IMenuItemOnMenuItemClickListener menuItemClickListener)
		{
			Listener = menuItemClickListener;
			return this;
		}

		public override string ToString() => Title;
	}

	/// <summary>Fills a menu from Resources/menu/&lt;name&gt;.xml.</summary>
	public class MenuInflater : Java.Lang.Object
	{
		public MenuInflater(Context context)
		{
		}

		public void Inflate(int menuRes, IMenu menu)
		{
			AddItems(AppResources.ReadXml(AppResources.FilePath("menu", menuRes)), menu, 0, true, true, false);
		}

		static void AddItems(XmlElementNode element, IMenu menu, int groupId, bool visible, bool enabled, bool checkable)
		{
			foreach (var child in element.Children)
			{
				if (child.Name == "group")
				{
					var behaviour = child.Get("checkableBehavior");
					AddItems(child, menu, AppResources.Reference(child.Get("id")), visible && child.Get("visible") != "false",
						enabled && child.Get("enabled") != "false", behaviour == "single" || behaviour == "all");
					continue;
				}
				if (child.Name != "item")
					continue;
				int.TryParse(child.Get("orderInCategory"), out var order);
				var item = menu.Add(groupId, AppResources.Reference(child.Get("id")), order, AppResources.Text(child.Get("title")));
				item.SetVisible(visible && child.Get("visible") != "false");
				item.SetEnabled(enabled && child.Get("enabled") != "false");
				item.SetCheckable(checkable || child.Get("checkable") == "true");
				item.SetChecked(child.Get("checked") == "true");
				if (item is MenuItemImpl impl)
					impl.ShowAsAction = child.Get("showAsAction");
				if (child.Get("icon") != null)
					item.SetIcon(new ResourceDrawable(child.Get("icon")));
				// Items of a nested menu are added flat into the same menu in this stub, unlike
				// Android, which puts them in a submenu that belongs to the parent item.
				foreach (var submenu in child.Children.Where(c => c.Name == "menu"))
					AddItems(submenu, menu, groupId, visible, enabled, checkable);
			}
		}
	}

	public class Display : Java.Lang.Object
	{
		/// <summary>The size apps may use (without the navigation bar).</summary>
		public void GetMetrics(DisplayMetrics outMetrics) => outMetrics.CopyFrom(DisplayMetrics.ForDevice(false));

		/// <summary>The whole screen.</summary>
		public void GetRealMetrics(DisplayMetrics outMetrics) => outMetrics.CopyFrom(DisplayMetrics.ForDevice(true));
	}

	public interface IWindowManager : Android.Runtime.IJavaObject
	{
		Display DefaultDisplay { get; }
	}

	internal class WindowManager : Java.Lang.Object, IWindowManager
	{
		internal static readonly WindowManager Instance = new WindowManager();

		public Display DefaultDisplay { get; } = new Display();
	}
}

namespace Android.Views.InputMethods
{
	public enum ImeAction
	{
		Go = 2,
		Search = 3,
		Send = 4,
		Next = 5,
		Done = 6
	}

	[Flags]
	public enum HideSoftInputFlags
	{
		None = 0
	}

	/// <summary>The device's soft keyboard.</summary>
	public class InputMethodManager : Java.Lang.Object
	{
		internal static readonly InputMethodManager Instance = new InputMethodManager();

		/// <summary>Whether the keyboard is up, and over which window.</summary>
		internal static IBinder ShownFor;

		public bool HideSoftInputFromWindow(IBinder windowToken, HideSoftInputFlags flags)
		{
			if (windowToken == null || ShownFor != windowToken)
				return false;
			ShownFor = null;
			return true;
		}
	}
}
