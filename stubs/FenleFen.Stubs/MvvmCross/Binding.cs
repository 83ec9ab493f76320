// Stand-in for MvvmCross's data binding (MvvmCross.Binding.*): BindingInflate applies each view's
// local:MvxBind / local:MvxLang attribute to the view model, one or two ways, with value converters,
// commands, custom target bindings, and lists with item templates.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Windows.Input;
using Android.Content;
using Android.Util;
using Android.Views;
using Android.Widget;
using MvvmCross.Binding.Bindings.Target;
using MvvmCross.Binding.Bindings.Target.Construction;
using MvvmCross.Localization;
using MvvmCross.Platform;
using MvvmCross.Platform.Converters;
using MvvmCross.Platform.Core;

namespace MvvmCross.Binding.BindingContext
{
	public interface IMvxBindingContext
	{
		object DataContext { get; set; }
	}

	public interface IMvxBindingContextOwner
	{
		IMvxBindingContext BindingContext { get; set; }
	}

	/// <summary>Holds the bindings of one inflated view tree; a new data context rebinds them all.</summary>
	public class MvxBindingContext : IMvxBindingContext
	{
		readonly List<MvxViewBinding> bindings = new List<MvxViewBinding>();
		object dataContext;

		public object DataContext
		{
			get => dataContext;
			set
			{
				dataContext = value;
				foreach (var binding in bindings)
					binding.SetSource(value);
			}
		}

		internal void Add(MvxViewBinding binding)
		{
			bindings.Add(binding);
			binding.SetSource(dataContext);
		}
	}

	/// <summary>
	/// One "Target Path[, Converter=X][, ConverterParameter=Y][, FallbackValue=Z][, CommandParameter=W]" clause on one view.
	/// </summary>
	public class MvxViewBinding
	{
		readonly View view;
		readonly string target;
		readonly string[] path;
		readonly IMvxValueConverter converter;
		readonly object converterParameter;
		readonly string fallback;
		readonly object commandParameter;
		readonly IMvxTargetBinding custom;
		readonly List<(INotifyPropertyChanged, PropertyChangedEventHandler)> watched = new List<(INotifyPropertyChanged, PropertyChangedEventHandler)>();
		object source;
		ICommand command;
		bool updatingView;

		public MvxViewBinding(View view, string clause, bool language)
		{
			this.view = view;
			var parts = clause.Split(',').Select(p => p.Trim()).ToArray();
			var head = parts[0].Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
			target = head[0];
			var sourcePath = head.Length > 1 ? head[1].Trim() : "";
			foreach (var option in parts.Skip(1).Select(p => p.Split(new[] { '=' }, 2)))
			{
				var value = option.Length > 1 ? option[1].Trim() : null;
				switch (option[0].Trim())
				{
					case "Converter": converter = FindConverter(value); break;
					case "ConverterParameter": converterParameter = value?.Trim('\''); break;
					case "FallbackValue": fallback = value?.Trim('\''); break;
					case "CommandParameter": commandParameter = value?.Trim('\''); break;
				}
			}
			if (language)
			{
				converter = new LanguageConverter();
				converterParameter = sourcePath;
				sourcePath = "TextSource";
			}
			path = sourcePath.Length == 0 ? new string[0] : sourcePath.Split('.');
			custom = ((MvxTargetBindingFactoryRegistry)Mvx.Resolve<IMvxTargetBindingFactoryRegistry>()).Create(view, target);
			ListenToView();
		}

		static IMvxValueConverter FindConverter(string name)
		{
			var type = AppDomain.CurrentDomain.GetAssemblies().Where(a => !a.IsDynamic).SelectMany(a => { try { return a.GetTypes(); } catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); } })
				.FirstOrDefault(t => typeof(IMvxValueConverter).IsAssignableFrom(t) && !t.IsAbstract
					&& (t.Name == name + "ValueConverter" || t.Name == name + "Converter" || t.Name == "Mvx" + name + "ValueConverter"));
			// A converter is found by scanning every loaded assembly for a class named after the
			// name given, and a miss throws. MvvmCross instead looks names up among its registered
			// converters and only logs a warning when none is found.
			return type == null ? throw new InvalidOperationException("No value converter " + name) : (IMvxValueConverter)Activator.CreateInstance(type);
		}

		class LanguageConverter : IMvxValueConverter
		{
			public object Convert(object value, Type targetType, object parameter, CultureInfo culture) => (value as IMvxLanguageBinder)?.GetText((string)parameter);
			public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture) => throw new NotSupportedException();
		}

		public void SetSource(object dataContext)
		{
			source = dataContext;
			Refresh();
		}

		/// <summary>Reads the path, watching every object on it, and puts the value on the view.</summary>
		void Refresh()
		{
			foreach (var (notifier, handler) in watched)
				notifier.PropertyChanged -= handler;
			watched.Clear();
			if (source == null)
				return;
			object value = source;
			foreach (var name in path)
			{
				if (value == null)
					break;
				if (value is INotifyPropertyChanged notifier)
				{
					var property = name;
					PropertyChangedEventHandler handler = (s, e) =>
					{
						if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == property)
							MvxMainThreadDispatcher.Run(Refresh);
					};
					notifier.PropertyChanged += handler;
					watched.Add((notifier, handler));
				}
				value = value.GetType().GetProperty(name)?.GetValue(value);
			}
			if (converter != null)
				value = converter.Convert(value, typeof(object), converterParameter, CultureInfo.CurrentCulture);
			if (value == null && fallback != null)
				value = fallback;
			updatingView = true;
			try { Apply(value); }
			finally { updatingView = false; }
		}

		void Apply(object value)
		{
			if (custom != null)
			{
				custom.SetValue(value);
				return;
			}
			switch (target)
			{
				case "Visible": view.Visibility = true.Equals(value) ? ViewStates.Visible : ViewStates.Gone; return;
				case "Hidden": view.Visibility = true.Equals(value) ? ViewStates.Gone : ViewStates.Visible; return;
			}
			var property = view.GetType().GetProperty(target, BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly)
				?? view.GetType().GetProperties().FirstOrDefault(p => p.Name == target);
			if (property != null && property.CanWrite)
			{
				property.SetValue(view, ToType(value, property.PropertyType));
				return;
			}
			if (view.GetType().GetEvent(target) != null)
			{
				if (command != null)
					command.CanExecuteChanged -= CommandCanExecuteChanged;
				command = value as ICommand;
				if (command != null)
				{
					command.CanExecuteChanged += CommandCanExecuteChanged;
					CommandCanExecuteChanged(null, EventArgs.Empty);
				}
				return;
			}
			// A target that is neither a writable property nor an event throws here. MvvmCross
			// logs a warning when it cannot create a target binding and leaves the view unbound.
			throw new InvalidOperationException($"Can't bind {target} on {view.GetType().Name}");
		}

		static object ToType(object value, Type type)
		{
			if (value == null || type.IsInstanceOfType(value))
				return value;
			if (type == typeof(string))
				return value.ToString();
			if (type == typeof(ViewStates) && value is bool visible)
				return visible ? ViewStates.Visible : ViewStates.Gone;
			return System.Convert.ChangeType(value, Nullable.GetUnderlyingType(type) ?? type, CultureInfo.InvariantCulture);
		}

		void CommandCanExecuteChanged(object sender, EventArgs e)
		{
			if (target == "Click" && command != null)
				view.Enabled = command.CanExecute(commandParameter);
		}

		/// <summary>The view's own events: a bound command runs; typed text and checks flow back to the view model.</summary>
		void ListenToView()
		{
			var viewEvent = view.GetType().GetEvent(target);
			if (custom == null && viewEvent != null && view.GetType().GetProperty(target) == null)
			{
				var handlerType = viewEvent.EventHandlerType;
				var invoke = handlerType.GetMethod("Invoke").GetParameters();
				var run = GetType().GetMethod(nameof(RunCommand), BindingFlags.NonPublic | BindingFlags.Instance);
				var sender = System.Linq.Expressions.Expression.Parameter(invoke[0].ParameterType);
				var args = System.Linq.Expressions.Expression.Parameter(invoke[1].ParameterType);
				var call = System.Linq.Expressions.Expression.Call(System.Linq.Expressions.Expression.Constant(this), run);
				viewEvent.AddEventHandler(view, System.Linq.Expressions.Expression.Lambda(handlerType, call, sender, args).Compile());
			}
			if (target == "Text" && view is EditText edit)
				edit.TextChanged += (s, e) => WriteBack(edit.Text);
			if (target == "Checked" && view is CompoundButton button)
				button.CheckedChange += (s, e) => WriteBack(button.Checked);
		}

		void RunCommand()
		{
			if (command != null && command.CanExecute(commandParameter))
				command.Execute(commandParameter);
		}

		void WriteBack(object value)
		{
			if (updatingView || source == null || path.Length == 0)
				return;
			object owner = source;
			foreach (var name in path.Take(path.Length - 1))
				owner = owner?.GetType().GetProperty(name)?.GetValue(owner);
			var property = owner?.GetType().GetProperty(path[path.Length - 1]);
			if (property == null || !property.CanWrite)
				return;
			if (converter != null)
				value = converter.ConvertBack(value, property.PropertyType, converterParameter, CultureInfo.CurrentCulture);
			if (!Equals(property.GetValue(owner), value))
				property.SetValue(owner, ToType(value, property.PropertyType));
		}
	}
}

namespace MvvmCross.Binding.Droid.BindingContext
{
	using MvvmCross.Binding.BindingContext;

	public static class MvxBindingContextOwnerExtensions
	{
		/// <summary>Inflates the layout and binds each view that has binding attributes to the owner's data context.</summary>
		public static View BindingInflate(this IMvxBindingContextOwner owner, int resourceId, ViewGroup viewGroup)
		{
			var context = (owner as Context) ?? (owner as global::Android.Support.V4.App.Fragment)?.Activity ?? Android.App.Application.Context;
			var view = LayoutInflater.From(context).Inflate(resourceId, viewGroup, false);
			Bind((MvxBindingContext)owner.BindingContext, view);
			return view;
		}

		internal static void Bind(MvxBindingContext context, View view)
		{
			foreach (var attribute in view.Attributes)
			{
				var language = attribute.Key.EndsWith(":MvxLang");
				if (!language && !attribute.Key.EndsWith(":MvxBind"))
					continue;
				foreach (var clause in attribute.Value.Split(';').Select(c => c.Trim()).Where(c => c.Length > 0))
					context.Add(new MvxViewBinding(view, clause, language));
			}
			if (view is ViewGroup group && !(view is global::MvvmCross.Binding.Droid.Views.MvxListView))
				for (var i = 0; i < group.ChildCount; i++)
					Bind(context, group.GetChildAt(i));
		}
	}
}

namespace MvvmCross.Binding.Bindings.Target
{
	/// <summary>
	/// Custom target bindings in this stub only receive values, with no event to send them back, so
	/// a view bound through a registered factory never writes to the view model. MvvmCross target
	/// bindings can raise a value-changed event for two-way binding.
	/// </summary>
	public interface IMvxTargetBinding
	{
		void SetValue(object value);
	}
}

namespace MvvmCross.Binding.Droid.Target
{
	using MvvmCross.Binding.Bindings.Target;

	public abstract class MvxAndroidTargetBinding : IMvxTargetBinding
	{
		protected MvxAndroidTargetBinding(object target)
		{
			Target = target;
		}

		public object Target { get; }
		public abstract Type TargetType { get; }
		public void SetValue(object value) => SetValueImpl(Target, value);
		protected abstract void SetValueImpl(object target, object value);
	}
}

namespace MvvmCross.Binding.Bindings.Target.Construction
{
	public interface IMvxTargetBindingFactoryRegistry
	{
		void RegisterFactory(Type viewType, string targetName, Func<object, IMvxTargetBinding> factory);
	}

	public class MvxTargetBindingFactoryRegistry : IMvxTargetBindingFactoryRegistry
	{
		readonly List<(Type viewType, string name, Func<object, IMvxTargetBinding> factory)> factories = new List<(Type, string, Func<object, IMvxTargetBinding>)>();

		public void RegisterFactory(Type viewType, string targetName, Func<object, IMvxTargetBinding> factory) => factories.Add((viewType, targetName, factory));

		public IMvxTargetBinding Create(object view, string targetName)
			=> factories.LastOrDefault(f => f.name == targetName && f.viewType.IsInstanceOfType(view)).factory?.Invoke(view);
	}

	public static class MvxTargetBindingFactoryRegistryExtensions
	{
		public static void RegisterCustomBindingFactory<TView>(this IMvxTargetBindingFactoryRegistry registry, string customName, Func<TView, IMvxTargetBinding> creator) where TView : class
			=> registry.RegisterFactory(typeof(TView), customName, view => creator((TView)view));
	}
}

namespace MvvmCross.Binding.Droid.Views
{
	using MvvmCross.Binding.BindingContext;
	using MvvmCross.Binding.Droid.BindingContext;

	/// <summary>A list whose rows are the item template (local:MvxItemTemplate) bound to each item of ItemsSource.</summary>
	public class MvxListView : ListView
	{
		public MvxListView(Context context, IAttributeSet attrs) : base(context, attrs)
		{
			Adapter = new MvxAdapter(this);
			base.ItemClick += (s, e) => Run(ItemClick, e.Position);
			base.ItemLongClick += (s, e) => Run(ItemLongClick, e.Position);
		}

		/// <summary>The rows are read afresh each time the list is drawn, so a changing collection shows as it is.</summary>
		public IEnumerable ItemsSource { get; set; }

		public new ICommand ItemClick { get; set; }
		public new ICommand ItemLongClick { get; set; }

		public List<object> Items => ItemsSource?.Cast<object>().ToList() ?? new List<object>();

		void Run(ICommand command, int position)
		{
			var item = Items[position];
			if (command != null && command.CanExecute(item))
				command.Execute(item);
		}

		public int ItemTemplateId => FenleFen.Stubs.AppResources.Reference(Attributes.FirstOrDefault(a => a.Key.EndsWith(":MvxItemTemplate")).Value);

		class MvxAdapter : BaseAdapter
		{
			readonly MvxListView list;

			public MvxAdapter(MvxListView list)
			{
				this.list = list;
			}

			public override int Count => list.Items.Count;
			public override Java.Lang.Object GetItem(int position) => null;
			public override long GetItemId(int position) => position;

			/// <summary>
			/// convertView is ignored, so every row is inflated and bound anew, with a fresh
			/// binding context, each time it is drawn. MvvmCross's adapter reuses a bindable
			/// convertView and only swaps its data context.
			/// </summary>
			public override View GetView(int position, View convertView, ViewGroup parent)
			{
				var context = new MvxBindingContext();
				var view = LayoutInflater.From(list.Context).Inflate(list.ItemTemplateId, null, false);
				MvxBindingContextOwnerExtensions.Bind(context, view);
				context.DataContext = list.Items[position];
				return view;
			}
		}
	}
}

namespace MvvmCross.Droid.Support.V7.RecyclerView
{
	/// <summary>
	/// This stub makes the recycler view a list view, with its adapter, ItemsSource and item
	/// commands. MvvmCross's MvxRecyclerView derives from Android's RecyclerView and uses its own
	/// adapter and view holders.
	/// </summary>
	public class MvxRecyclerView : global::MvvmCross.Binding.Droid.Views.MvxListView
	{
		public MvxRecyclerView(Context context, IAttributeSet attrs) : base(context, attrs) { }
	}
}
