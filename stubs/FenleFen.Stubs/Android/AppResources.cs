// Stand-in for the Android resource system: maps the ids of the app's generated Resource class to names and reads the resource files (Resources/layout, menu, values) and Assets copied next to the program.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Xml;
using System.Xml.Linq;

namespace FenleFen.Stubs
{
	public static class AppResources
	{
		/// <summary>Resource kinds as written in references (@kind/name) and the Resource class's nested class for each.</summary>
		static readonly Dictionary<string, string> KindClasses = new Dictionary<string, string>
		{
			{ "id", "Id" }, { "layout", "Layout" }, { "menu", "Menu" }, { "string", "String" }, { "color", "Color" },
			{ "drawable", "Drawable" }, { "mipmap", "Mipmap" }, { "style", "Style" }, { "attr", "Attribute" },
			{ "dimen", "Dimension" }, { "bool", "Boolean" }, { "integer", "Integer" }, { "array", "Array" }, { "xml", "Xml" }
		};

		static readonly object gate = new object();
		static Type resourceClass;
		static Dictionary<string, Dictionary<string, int>> ids;
		static Dictionary<string, Dictionary<int, string>> names;
		static Dictionary<string, string> strings;
		static Dictionary<string, string> colors;
		static Dictionary<string, (string Parent, Dictionary<string, string> Items)> styles;
		static string packageName;
		static int nextId = 0x7f7f0000;

		/// <summary>Where Resources/ and Assets/ are; the program's folder unless set.</summary>
		public static string Folder { get; set; } = AppContext.BaseDirectory;

		/// <summary>The app's generated Resource class: found in the application object's assembly unless set.</summary>
		public static Type ResourceClass
		{
			get
			{
				lock (gate)
					return resourceClass ?? (resourceClass = FindResourceClass());
			}
			set
			{
				lock (gate)
				{
					resourceClass = value;
					ids = null;
					names = null;
				}
			}
		}

		/// <summary>Forgets what was read, so the files and the Resource class are read again.</summary>
		public static void Reset()
		{
			lock (gate)
			{
				resourceClass = null;
				ids = null;
				names = null;
				strings = null;
				colors = null;
				styles = null;
				packageName = null;
			}
		}

		static Type FindResourceClass()
		{
			var app = Android.App.Application.Context;
			var assemblies = app != null ? new[] { app.GetType().Assembly } : AppDomain.CurrentDomain.GetAssemblies().Where(a => a != typeof(AppResources).Assembly).ToArray();
			foreach (var assembly in assemblies)
				foreach (var type in TypesOf(assembly))
					if (type.Name == "Resource" && (type.GetNestedType("Id") != null || type.GetNestedType("Layout") != null))
						return type;
			return null;
		}

		/// <summary>The stand-ins' assembly and the loaded assemblies that use it (the app's).</summary>
		internal static IEnumerable<Assembly> AppAssemblies()
		{
			var stubs = typeof(AppResources).Assembly;
			return AppDomain.CurrentDomain.GetAssemblies()
				.Where(a => a == stubs || a.GetReferencedAssemblies().Any(n => n.Name == stubs.GetName().Name));
		}

		internal static IEnumerable<Type> TypesOf(Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				return e.Types.Where(t => t != null);
			}
		}

		/// <summary>The app's package name: from AndroidManifest.xml next to the program (or in Properties/), else from the Resource class's namespace.</summary>
		public static string PackageName
		{
			get
			{
				lock (gate)
					return packageName ?? (packageName = ReadPackageName());
			}
		}

		static string ReadPackageName()
		{
			foreach (var manifest in new[] { Path.Combine(Folder, "AndroidManifest.xml"), Path.Combine(Folder, "Properties", "AndroidManifest.xml") })
			{
				if (!File.Exists(manifest))
					continue;
				var package = (string)XDocument.Load(manifest).Root.Attribute("package");
				if (!string.IsNullOrEmpty(package))
					return package;
			}
			return (ResourceClass?.Namespace ?? "app").ToLowerInvariant();
		}

		static void LoadIds()
		{
			if (ids != null)
				return;
			ids = new Dictionary<string, Dictionary<string, int>>();
			names = new Dictionary<string, Dictionary<int, string>>();
			foreach (var kind in KindClasses)
			{
				var byName = ids[kind.Key] = new Dictionary<string, int>();
				var byId = names[kind.Key] = new Dictionary<int, string>();
				var nested = ResourceClass?.GetNestedType(kind.Value);
				if (nested == null)
					continue;
				foreach (var field in nested.GetFields(BindingFlags.Public | BindingFlags.Static))
				{
					if (field.FieldType != typeof(int))
						continue;
					var id = (int)field.GetValue(null);
					byName[field.Name] = id;
					if (!byId.ContainsKey(id))
						byId[id] = field.Name;
				}
			}
		}

		/// <summary>The id of a resource (kind as in "@kind/name", e.g. "id", "layout", "string"); 0 when there is none.</summary>
		public static int Id(string kind, string name)
		{
			lock (gate)
			{
				LoadIds();
				if (kind == "style")
					name = name.Replace('.', '_');
				return ids.TryGetValue(kind, out var byName) && byName.TryGetValue(name, out var id) ? id : 0;
			}
		}

		/// <summary>The name of a resource id of a kind; null when there is none.</summary>
		public static string Name(string kind, int id)
		{
			lock (gate)
			{
				LoadIds();
				return names.TryGetValue(kind, out var byId) && byId.TryGetValue(id, out var name) ? name : null;
			}
		}

		/// <summary>
		/// The id a reference stands for: "@+id/x", "@id/x", "@layout/x", "@string/x", "@android:id/x", ...; 0 when there is none.
		/// An "@+id/x" the Resource class does not have gets a new id, as the build would have given it.
		/// </summary>
		public static int Reference(string value)
		{
			if (string.IsNullOrEmpty(value) || value[0] != '@')
				return 0;
			var slash = value.IndexOf('/');
			if (slash < 0)
				return 0;
			var kind = value.Substring(1, slash - 1);
			var name = value.Substring(slash + 1);
			var create = kind.StartsWith("+");
			kind = kind.TrimStart('+');
			if (kind.StartsWith("android:"))
			{
				var framework = typeof(Android.Resource).GetNestedType(KindClasses.TryGetValue(kind.Substring(8), out var cls) ? cls : "")
					?.GetFields().FirstOrDefault(f => string.Equals(f.Name, name.Replace("_", ""), StringComparison.OrdinalIgnoreCase));
				return framework == null ? 0 : (int)framework.GetValue(null);
			}
			lock (gate)
			{
				var id = Id(kind, name);
				if (id == 0 && create && kind == "id")
				{
					while (names["id"].ContainsKey(nextId))
						nextId++;
					id = nextId++;
					ids["id"][name] = id;
					names["id"][id] = name;
				}
				return id;
			}
		}

		/// <summary>A layout or menu file: Resources/&lt;folder&gt;/&lt;name&gt;.axml or .xml.</summary>
		public static string FilePath(string kind, int id)
		{
			var name = Name(kind, id);
			if (name == null)
				throw new Android.Content.Res.Resources.NotFoundException($"Resource ID #0x{id:x} is not a {kind}");
			var dir = Path.Combine(Folder, "Resources", kind);
			if (Directory.Exists(dir))
			{
				var file = Directory.GetFiles(dir).FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase));
				if (file != null)
					return file;
			}
			throw new Android.Content.Res.Resources.NotFoundException($"No file for {kind} {name} in {dir}");
		}

		/// <summary>A text of values/strings.xml; null when there is none.</summary>
		public static string GetString(string name)
		{
			LoadValues();
			return strings.TryGetValue(name, out var text) ? text : null;
		}

		/// <summary>A colour of values/colors.xml as ARGB; null when there is none.</summary>
		public static int? GetColor(string name)
		{
			return ParseColor(ColorText(name));
		}

		internal static string ColorText(string name)
		{
			LoadValues();
			for (int i = 0; i < 10 && name != null; i++)
			{
				if (!colors.TryGetValue(name, out var value))
					return null;
				if (!value.StartsWith("@color/"))
					return value;
				name = value.Substring(7);
			}
			return null;
		}

		/// <summary>"#RGB", "#ARGB", "#RRGGBB" or "#AARRGGBB" as ARGB; null for anything else.</summary>
		public static int? ParseColor(string value)
		{
			if (value == null || !value.StartsWith("#"))
				return null;
			var hex = value.Substring(1);
			if (hex.Length == 3 || hex.Length == 4)
				hex = string.Concat(hex.Select(c => new string(c, 2)));
			if (hex.Length == 6)
				hex = "FF" + hex;
			if (hex.Length != 8 || !uint.TryParse(hex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out var argb))
				return null;
			return unchecked((int)argb);
		}

		/// <summary>A text attribute's value: "@string/x" becomes the text, anything else stays as written.</summary>
		public static string Text(string value)
		{
			if (value != null && value.StartsWith("@string/"))
				return GetString(value.Substring(8)) ?? value;
			return value;
		}

		/// <summary>The value an attribute has in a style or the styles it inherits; null when none sets it.</summary>
		internal static string ThemeValue(string style, string attr)
		{
			LoadValues();
			var root = style;
			for (int depth = 0; depth < 40 && style != null; depth++)
			{
				if (!styles.TryGetValue(style, out var entry))
					return null;
				if (entry.Items.TryGetValue(attr, out var value) || entry.Items.TryGetValue("android:" + attr, out value))
				{
					if (!value.StartsWith("?"))
						return value;
					attr = value.Substring(value.IndexOf('/') + 1).TrimStart('?');
					style = root;
					continue;
				}
				style = entry.Parent;
			}
			return null;
		}

		static void LoadValues()
		{
			lock (gate)
			{
				if (strings != null)
					return;
				var s = new Dictionary<string, string>();
				var c = new Dictionary<string, string>();
				var st = new Dictionary<string, (string, Dictionary<string, string>)>();
				var dir = Path.Combine(Folder, "Resources", "values");
				if (Directory.Exists(dir))
				{
					foreach (var file in Directory.GetFiles(dir, "*.xml").OrderBy(f => f))
					{
						foreach (var e in XDocument.Load(file).Root.Elements())
						{
							var name = (string)e.Attribute("name");
							if (name == null)
								continue;
							switch (e.Name.LocalName)
							{
								case "string":
									s[name] = UnescapeString(e.Value);
									break;
								case "color":
									c[name] = e.Value.Trim();
									break;
								case "style":
									var parent = (string)e.Attribute("parent");
									if (parent != null)
										parent = parent.StartsWith("@style/") ? parent.Substring(7) : parent;
									else if (name.Contains('.'))
										parent = name.Substring(0, name.LastIndexOf('.'));
									st[name] = (parent, e.Elements().Where(i => i.Attribute("name") != null).ToDictionary(i => (string)i.Attribute("name"), i => i.Value.Trim()));
									break;
							}
						}
					}
				}
				colors = c;
				styles = st;
				strings = s;
			}
		}

		static string UnescapeString(string raw)
		{
			var text = raw.Trim();
			if (text.Length >= 2 && text[0] == '"' && text[text.Length - 1] == '"')
				text = text.Substring(1, text.Length - 2);
			var sb = new System.Text.StringBuilder();
			for (int i = 0; i < text.Length; i++)
			{
				if (text[i] == '\\' && i + 1 < text.Length)
				{
					var next = text[++i];
					sb.Append(next == 'n' ? '\n' : next == 't' ? '\t' : next);
				}
				else
					sb.Append(text[i]);
			}
			return sb.ToString();
		}

		/// <summary>Reads an XML resource file keeping each attribute's name as written (e.g. "local:MvxBind").</summary>
		internal static XmlElementNode ReadXml(string path)
		{
			var settings = new XmlReaderSettings { IgnoreComments = true, IgnoreWhitespace = true, IgnoreProcessingInstructions = true, DtdProcessing = DtdProcessing.Ignore };
			using (var reader = XmlReader.Create(path, settings))
			{
				reader.MoveToContent();
				return XmlElementNode.Read(reader);
			}
		}
	}

	/// <summary>An element of a layout or menu file.</summary>
	internal class XmlElementNode
	{
		public string Name;
		public readonly List<KeyValuePair<string, string>> Attributes = new List<KeyValuePair<string, string>>();
		public readonly List<XmlElementNode> Children = new List<XmlElementNode>();

		/// <summary>The value of the attribute with this local name (any prefix), or null.</summary>
		public string Get(string localName)
		{
			foreach (var a in Attributes)
				if (a.Key == localName || a.Key.EndsWith(":" + localName))
					return a.Value;
			return null;
		}

		public static XmlElementNode Read(XmlReader reader)
		{
			var node = new XmlElementNode { Name = reader.Name };
			if (reader.MoveToFirstAttribute())
			{
				do
				{
					if (reader.Name != "xmlns" && !reader.Name.StartsWith("xmlns:"))
						node.Attributes.Add(new KeyValuePair<string, string>(reader.Name, reader.Value));
				}
				while (reader.MoveToNextAttribute());
				reader.MoveToElement();
			}
			if (reader.IsEmptyElement)
			{
				reader.Read();
				return node;
			}
			reader.Read();
			while (!reader.EOF && reader.NodeType != XmlNodeType.EndElement)
			{
				if (reader.NodeType == XmlNodeType.Element)
					node.Children.Add(Read(reader));
				else
					reader.Read();
			}
			reader.Read();
			return node;
		}
	}
}
