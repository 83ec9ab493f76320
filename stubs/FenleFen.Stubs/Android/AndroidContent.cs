// Stand-in for Android.Content (Context, Intent), Android.Content.PM (package manager) and Android.Content.Res (resources, themes, assets): backed by the app's Resource class, its resource files and the device's data folder.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Android.Content.PM;
using Android.Content.Res;
using Android.Graphics;
using Android.OS;
using Android.Util;
using FenleFen.Stubs;

namespace Android.Content
{
	/// <summary>Base of the application and the activities.</summary>
	public abstract class Context : Java.Lang.Object
	{
		/// <summary>
		/// Each context hands out the shared resources, assets and package manager singletons, and
		/// a new Theme on every call built from its style name. A Theme turns an attribute id into
		/// its name, looks that name up in the style and reads the value as a colour, a number or
		/// else a resource reference. An Intent keeps its extras in a Bundle made on the first put.
		/// </summary>
		public const string InputMethodService = "input_method";
		public const string WindowService = "window";

		/// <summary>The style (name in values/styles.xml) the context's theme comes from.</summary>
		internal string ThemeStyle;

		public virtual Context ApplicationContext => Android.App.Application.Context;
		public virtual string PackageName => AppResources.PackageName;
		public virtual Resources Resources => Resources.Instance;
		public virtual AssetManager Assets => AssetManager.Instance;
		public virtual PackageManager PackageManager => PackageManager.Instance;
		public virtual Resources.Theme Theme => new Resources.Theme(ThemeStyle);

		public Color GetColor(int id) => Resources.GetColor(id);

		/// <summary>
		/// Only the input-method and window services exist here and every other name gives null,
		/// whereas Android returns a service for each of its known names, such as connectivity or
		/// clipboard.
		/// </summary>
		public virtual Java.Lang.Object GetSystemService(string name)
		{
			switch (name)
			{
				case InputMethodService:
					return Android.Views.InputMethods.InputMethodManager.Instance;
				case WindowService:
					return Android.Views.WindowManager.Instance;
				default:
					return null;
			}
		}

		public virtual Java.IO.File GetExternalFilesDir(string type)
		{
			return DataDir(type == null ? Path.Combine("external", "files") : Path.Combine("external", "files", type));
		}

		static Java.IO.File DataDir(string relative)
		{
			var path = Path.Combine(Device.DataFolder, relative);
			Directory.CreateDirectory(path);
			return new Java.IO.File(path);
		}

		public virtual void StartActivity(Intent intent)
		{
			Screen.StartActivity(intent);
		}
	}

	[Flags]
	public enum ActivityFlags
	{
		GrantReadUriPermission = 0x1,
		ClearTask = 0x8000,
		ClearTop = 0x4000000,
		NewTask = 0x10000000,
		SingleTop = 0x20000000,
		NoHistory = 0x40000000
	}

	/// <summary>Names an activity: of this app (by type or Java name) or of another app.</summary>
	public class ComponentName : Java.Lang.Object
	{
		public ComponentName(string pkg, string cls)
		{
			PackageName = pkg;
			ClassName = cls;
		}

		public ComponentName(Context pkg, string cls)
			: this(pkg.PackageName, cls)
		{
		}

		public ComponentName(Context pkg, Type cls)
			: this(pkg?.PackageName ?? AppResources.PackageName, cls.FullName)
		{
			ActivityType = cls;
		}

		public string PackageName { get; }
		public string ClassName { get; }

		internal Type ActivityType { get; }

		public override string ToString() => PackageName + "/" + ClassName;
	}

	/// <summary>A request to start an activity: one of the app's own (Component) or another app's (action, data, type).</summary>
	public class Intent : Java.Lang.Object, IParcelable
	{
		public const string ActionMain = "android.intent.action.MAIN";
		public const string ActionView = "android.intent.action.VIEW";
		public const string ActionSend = "android.intent.action.SEND";
		public const string ActionSendMultiple = "android.intent.action.SEND_MULTIPLE";
		public const string ActionSendto = "android.intent.action.SENDTO";
		public const string ActionDial = "android.intent.action.DIAL";
		public const string ActionCall = "android.intent.action.CALL";
		public const string ActionChooser = "android.intent.action.CHOOSER";
		public const string ExtraStream = "android.intent.extra.STREAM";
		public const string ExtraText = "android.intent.extra.TEXT";
		public const string ExtraSubject = "android.intent.extra.SUBJECT";
		public const string ExtraIntent = "android.intent.extra.INTENT";
		public const string ExtraTitle = "android.intent.extra.TITLE";

		Bundle extras;

		public Intent(string action)
		{
			Action = action;
		}

		public Intent(string action, Android.Net.Uri uri)
		{
			Action = action;
			Data = uri;
		}

		public Intent(Context packageContext, Type type)
		{
			SetClass(packageContext, type);
		}

		public string Action { get; set; }
		public Android.Net.Uri Data { get; set; }
		public string Type { get; set; }
		public ActivityFlags Flags { get; set; }
		public ComponentName Component { get; set; }

		public Intent SetData(Android.Net.Uri data)
		{
			Data = data;
			Type = null;
			return this;
		}

		public Intent SetType(string type)
		{
			Type = type;
			Data = null;
			return this;
		}

		public Intent SetDataAndType(Android.Net.Uri data, string type)
		{
			Data = data;
			Type = type;
			return this;
		}

		public Intent AddFlags(ActivityFlags flags)
		{
			Flags |= flags;
			return this;
		}

		public Intent SetClass(Context packageContext, Type cls)
		{
			Component = new ComponentName(packageContext, cls);
			return this;
		}

		Bundle Bag => extras ?? (extras = new Bundle());

		public Intent PutExtra(string name, string value)
		{
			Bag.PutString(name, value);
			return this;
		}

		public Intent PutExtra(string name, IParcelable value)
		{
			Bag.PutParcelable(name, value);
			return this;
		}

		public Intent PutExtras(Bundle extras)
		{
			Bag.PutAll(extras);
			return this;
		}

		public Intent PutParcelableArrayListExtra(string name, IList<IParcelable> value)
		{
			Bag.Put(name, value.ToList());
			return this;
		}
		public string GetStringExtra(string name) => extras?.GetString(name);
		public Java.Lang.Object GetParcelableExtra(string name) => extras?.Get(name) as Java.Lang.Object;
		public IList GetParcelableArrayListExtra(string name) => extras?.Get(name) as IList;

		public static Intent CreateChooser(Intent target, string title)
		{
			var chooser = new Intent(ActionChooser);
			chooser.PutExtra(ExtraIntent, target);
			if (title != null)
				chooser.PutExtra(ExtraTitle, title);
			return chooser;
		}

		public override string ToString()
		{
			var parts = new List<string>();
			if (Action != null)
				parts.Add("act=" + Action);
			if (Data != null)
				parts.Add("dat=" + Data);
			if (Type != null)
				parts.Add("typ=" + Type);
			if (Flags != 0)
				parts.Add("flg=0x" + ((int)Flags).ToString("x"));
			if (Component != null)
				parts.Add("cmp=" + Component);
			return "Intent { " + string.Join(" ", parts) + " }";
		}
	}

	/// <summary>No activity, of this app or another, handles the intent.</summary>
	public class ActivityNotFoundException : Exception
	{
		public ActivityNotFoundException(string message)
			: base(message)
		{
		}
	}
}

namespace Android.Content.PM
{
	public enum ComponentEnabledState
	{
		Enabled = 1,
		Disabled = 2
	}

	[Flags]
	public enum ComponentEnableOption
	{
		DontKillApp = 1
	}

	public enum LaunchMode
	{
		Multiple = 0,
		SingleTop = 1,
		SingleTask = 2,
		SingleInstance = 3
	}

	public enum ScreenOrientation
	{
		Portrait = 1
	}

	/// <summary>The device's package manager: which of the app's components (e.g. launcher aliases) are enabled.</summary>
	public class PackageManager : Java.Lang.Object
	{
		internal static readonly PackageManager Instance = new PackageManager();

		readonly Dictionary<string, ComponentEnabledState> states = new Dictionary<string, ComponentEnabledState>();

		/// <summary>
		/// The flags are ignored, so the app keeps running, whereas Android stops the app after the
		/// change unless DontKillApp is passed.
		/// </summary>
		public void SetComponentEnabledSetting(ComponentName componentName, ComponentEnabledState newState, ComponentEnableOption flags)
		{
			lock (states)
				states[componentName.ClassName] = newState;
			Device.Show("launcher", componentName.ClassName + " " + newState.ToString().ToLowerInvariant());
		}
	}
}

namespace Android.Content.Res
{
	public class Configuration : Java.Lang.Object
	{
	}

	/// <summary>The app's resources: values/strings.xml, colors.xml, styles.xml, and the ids of its Resource class.</summary>
	public class Resources : Java.Lang.Object
	{
		internal static readonly Resources Instance = new Resources();

		internal Resources()
		{
		}

		public DisplayMetrics DisplayMetrics => DisplayMetrics.ForDevice(false);

		public Color GetColor(int id)
		{
			var name = AppResources.Name("color", id);
			var color = name == null ? null : AppResources.GetColor(name);
			if (color == null)
				throw new NotFoundException("Color resource ID #0x" + id.ToString("x"));
			return new Color(color.Value);
		}

		public class NotFoundException : Exception
		{
			public NotFoundException(string message)
				: base(message)
			{
			}
		}

		/// <summary>A theme: a style of values/styles.xml with its parents.</summary>
		public class Theme : Java.Lang.Object
		{
			readonly string style;

			internal Theme(string style)
			{
				this.style = style;
			}

			/// <summary>Finds the theme's value of an attribute (Resource.Attribute id); colours come back as ARGB in Data.</summary>
			public bool ResolveAttribute(int resid, TypedValue outValue, bool resolveRefs)
			{
				var name = AppResources.Name("attr", resid);
				var value = name == null ? null : AppResources.ThemeValue(style, name);
				if (value == null)
					return false;
				// Only @color references are followed, and any other reference ends up as its id
				// in Data, whereas Android with resolveRefs set follows references of every kind.
				if (resolveRefs && value.StartsWith("@color/"))
					value = AppResources.ColorText(value.Substring(7)) ?? value;
				outValue.String = value;
				var color = AppResources.ParseColor(value);
				if (color != null)
					outValue.Data = color.Value;
				else if (int.TryParse(value, out var number))
					outValue.Data = number;
				else
					outValue.Data = AppResources.Reference(value);
				return true;
			}
		}
	}

	/// <summary>The app's Assets folder, next to the program.</summary>
	public class AssetManager : Java.Lang.Object
	{
		internal static readonly AssetManager Instance = new AssetManager();

		public Stream Open(string fileName)
		{
			return File.OpenRead(Path.Combine(AppResources.Folder, "Assets", fileName));
		}
	}
}
