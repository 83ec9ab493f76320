// Stand-in for Android.OS, Android.Net, Android.Util, Android.Text and Android.Webkit: bundles, the build info, URIs, logging, metrics and the MIME type table.
using System;
using System.Collections.Generic;

namespace Android.OS
{
	public interface IParcelable : Android.Runtime.IJavaObject
	{
	}

	public interface IBinder : Android.Runtime.IJavaObject
	{
	}

	/// <summary>A window's token.</summary>
	public class Binder : Java.Lang.Object, IBinder
	{
	}

	/// <summary>Key/value state passed between screens.</summary>
	public class Bundle : Java.Lang.Object, IParcelable
	{
		readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public Bundle()
		{
		}

		/// <summary>
		/// A null bundle is ignored in this stub, unlike Android, where putAll with null throws a
		/// NullPointerException.
		/// </summary>
		public void PutAll(Bundle other)
		{
			if (other != null)
				foreach (var kv in other.values)
					values[kv.Key] = kv.Value;
		}

		public void PutString(string key, string value) => values[key] = value;
		public void PutParcelable(string key, IParcelable value) => values[key] = value;

		public string GetString(string key) => values.TryGetValue(key, out var v) ? v as string : null;

		internal object Get(string key) => values.TryGetValue(key, out var v) ? v : null;
		internal void Put(string key, object value) => values[key] = value;
	}

	public enum BuildVersionCodes
	{
		Q = 29
	}

	public static class Build
	{
		/// <summary>The stand-in device reports itself as the SDK's emulator.</summary>
		public static string Manufacturer => "Google";
		public static string Model => "Android SDK built for x86_64";

		public static class VERSION
		{
			/// <summary>The stand-in device runs Android 10.</summary>
			public static BuildVersionCodes SdkInt => BuildVersionCodes.Q;
		}
	}

	public static class Environment
	{
		public static string DirectoryDownloads => "Download";
	}
}

namespace Android.Net
{
	/// <summary>A URI as Android passes it between apps (file://, content://, http://, geo:, tel:, mailto:).</summary>
	public class Uri : Java.Lang.Object, Android.OS.IParcelable
	{
		readonly string text;

		Uri(string text)
		{
			this.text = text;
		}

		/// <summary>
		/// A null string becomes an empty URI in this stub, unlike Android, where Uri.parse(null)
		/// throws a NullPointerException.
		/// </summary>
		public static Uri Parse(string uriString) => new Uri(uriString ?? "");

		/// <summary>Percent-encodes all but letters, digits and _-!.~'()*.</summary>
		public static string Encode(string s)
		{
			if (s == null)
				return null;
			var sb = new System.Text.StringBuilder();
			foreach (var b in System.Text.Encoding.UTF8.GetBytes(s))
			{
				if (b < 128 && (char.IsLetterOrDigit((char)b) || "_-!.~'()*".IndexOf((char)b) >= 0))
					sb.Append((char)b);
				else
					sb.Append('%').Append(b.ToString("X2"));
			}
			return sb.ToString();
		}

		public string Scheme
		{
			get
			{
				var colon = text.IndexOf(':');
				var slash = text.IndexOf('/');
				return colon > 0 && (slash < 0 || colon < slash) ? text.Substring(0, colon) : null;
			}
		}

		/// <summary>The part after the scheme (and authority, for hierarchical URIs), unescaped.</summary>
		public string Path
		{
			get
			{
				if (Scheme == null)
					return text;
				var rest = text.Substring(Scheme.Length + 1);
				if (rest.StartsWith("//"))
				{
					var slash = rest.IndexOf('/', 2);
					rest = slash < 0 ? "" : rest.Substring(slash);
				}
				var cut = rest.IndexOfAny(new[] { '?', '#' });
				return System.Uri.UnescapeDataString(cut < 0 ? rest : rest.Substring(0, cut));
			}
		}

		public string Authority
		{
			get
			{
				if (Scheme == null || !text.Substring(Scheme.Length + 1).StartsWith("//"))
					return null;
				var rest = text.Substring(Scheme.Length + 3);
				var slash = rest.IndexOf('/');
				return slash < 0 ? rest : rest.Substring(0, slash);
			}
		}

		public override string ToString() => text;
		public override bool Equals(object obj) => obj is Uri other && other.text == text;
		public override int GetHashCode() => text.GetHashCode();
	}
}

namespace Android.Util
{
	/// <summary>The attributes an element of a layout file was written with.</summary>
	public interface IAttributeSet
	{
		int AttributeCount { get; }
		string GetAttributeName(int index);
		string GetAttributeValue(int index);
	}

	/// <summary>Holds a resolved resource value (a colour as ARGB in Data).</summary>
	public class TypedValue : Java.Lang.Object
	{
		public int Data { get; set; }
		public string String { get; set; }
	}

	public class DisplayMetrics : Java.Lang.Object
	{
		public float Density { get; set; }
		public int WidthPixels { get; set; }
		public int HeightPixels { get; set; }

		/// <summary>The stand-in device's screen (without the navigation bar): 1080 x 2148 px at 420 dpi.</summary>
		internal static DisplayMetrics ForDevice(bool withNavigationBar)
		{
			return new DisplayMetrics { Density = 2.625f, WidthPixels = 1080, HeightPixels = withNavigationBar ? 2280 : 2148 };
		}

		internal void CopyFrom(DisplayMetrics other)
		{
			Density = other.Density;
			WidthPixels = other.WidthPixels;
			HeightPixels = other.HeightPixels;
		}
	}

	/// <summary>The device log (logcat); not shown on the screen.</summary>
	public static class Log
	{
		/// <summary>
		/// This stub writes only to the debugger output and returns 0, unlike Android, where Log.i
		/// returns the number of bytes written.
		/// </summary>
		public static int Info(string tag, string msg)
		{
			System.Diagnostics.Debug.WriteLine("I/" + tag + ": " + msg);
			return 0;
		}
	}
}

namespace Android.Text
{
	public interface IEditable : Java.Lang.ICharSequence
	{
	}

	/// <summary>The text of an edit field after a change.</summary>
	internal class Editable : Java.Lang.Object, IEditable
	{
		readonly string text;

		public Editable(string text)
		{
			this.text = text ?? "";
		}
		public override string ToString() => text;
	}

	public class TextChangedEventArgs : EventArgs
	{
		public TextChangedEventArgs(IEnumerable<char> text, int start, int beforeCount, int afterCount)
		{
			Text = text;
			Start = start;
			BeforeCount = beforeCount;
			AfterCount = afterCount;
		}

		public IEnumerable<char> Text { get; }
		public int Start { get; }
		public int BeforeCount { get; }
		public int AfterCount { get; }
	}

	public class AfterTextChangedEventArgs : EventArgs
	{
		public AfterTextChangedEventArgs(IEditable editable)
		{
			Editable = editable;
		}

		public IEditable Editable { get; }
	}
}

namespace Android.Webkit
{
	/// <summary>The device's table of file extensions and MIME types.</summary>
	public class MimeTypeMap : Java.Lang.Object
	{
		/// <summary>
		/// Only these extensions are known in this stub, so any other extension gives null, unlike
		/// Android, whose table covers many more types.
		/// </summary>
		static readonly string[,] Table =
		{
			{ "pdf", "application/pdf" },
			{ "txt", "text/plain" },
			{ "csv", "text/csv" },
			{ "htm", "text/html" },
			{ "html", "text/html" },
			{ "xml", "text/xml" },
			{ "json", "application/json" },
			{ "rtf", "application/rtf" },
			{ "jpg", "image/jpeg" },
			{ "jpeg", "image/jpeg" },
			{ "png", "image/png" },
			{ "gif", "image/gif" },
			{ "bmp", "image/bmp" },
			{ "webp", "image/webp" },
			{ "tif", "image/tiff" },
			{ "tiff", "image/tiff" },
			{ "heic", "image/heic" },
			{ "svg", "image/svg+xml" },
			{ "doc", "application/msword" },
			{ "docx", "application/vnd.openxmlformats-officedocument.wordprocessingml.document" },
			{ "xls", "application/vnd.ms-excel" },
			{ "xlsx", "application/vnd.openxmlformats-officedocument.spreadsheetml.sheet" },
			{ "ppt", "application/vnd.ms-powerpoint" },
			{ "pptx", "application/vnd.openxmlformats-officedocument.presentationml.presentation" },
			{ "odt", "application/vnd.oasis.opendocument.text" },
			{ "ods", "application/vnd.oasis.opendocument.spreadsheet" },
			{ "zip", "application/zip" },
			{ "eml", "message/rfc822" },
			{ "msg", "application/vnd.ms-outlook" },
			{ "mp3", "audio/mpeg" },
			{ "wav", "audio/x-wav" },
			{ "mp4", "video/mp4" },
			{ "mov", "video/quicktime" }
		};

		public static MimeTypeMap Singleton { get; } = new MimeTypeMap();

		public bool HasExtension(string extension) => GetMimeTypeFromExtension(extension) != null;

		public string GetMimeTypeFromExtension(string extension)
		{
			if (string.IsNullOrEmpty(extension))
				return null;
			for (int i = 0; i < Table.GetLength(0); i++)
				if (Table[i, 0] == extension.ToLowerInvariant())
					return Table[i, 1];
			return null;
		}

		/// <summary>
		/// This stub takes the extension of any file name, unlike Android, which gives "" when the
		/// name has characters other than letters, digits and _.-()%, such as a space.
		/// </summary>
		public static string GetFileExtensionFromUrl(string url)
		{
			if (string.IsNullOrEmpty(url))
				return "";
			var cut = url.IndexOfAny(new[] { '?', '#' });
			var path = cut < 0 ? url : url.Substring(0, cut);
			var name = path.Substring(path.LastIndexOf('/') + 1);
			var dot = name.LastIndexOf('.');
			return dot < 0 ? "" : name.Substring(dot + 1);
		}
	}
}
