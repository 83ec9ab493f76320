// Stand-in for MvvmCross's value converters (MvvmCross.Platform.Converters) and the types of the v6
// namespaces that only the linker hint file names (MvvmCross.Core, .IoC, .Commands, .Binding.BindingContext).
using System;
using System.Globalization;

namespace MvvmCross.Platform.Converters
{
	public interface IMvxValueConverter
	{
		object Convert(object value, Type targetType, object parameter, CultureInfo culture);
		object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture);
	}

	public abstract class MvxValueConverter<TFrom, TTo> : IMvxValueConverter
	{
		public object Convert(object value, Type targetType, object parameter, CultureInfo culture)
			=> Convert(value is TFrom from ? from : default, targetType, parameter, culture);

		protected virtual TTo Convert(TFrom value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();

		public object ConvertBack(object value, Type targetType, object parameter, CultureInfo culture)
			=> ConvertBack(value is TTo to ? to : default, targetType, parameter, culture);

		protected virtual TFrom ConvertBack(TTo value, Type targetType, object parameter, CultureInfo culture) => throw new NotImplementedException();
	}
}

namespace MvvmCross.Platform.UI { internal static class NamespacePlaceholder { } }
namespace MvvmCross.Core { public class MvxSettings { } public class MvxStringToTypeParser { } }
namespace MvvmCross.IoC { public class MvxPropertyInjector { } }
namespace MvvmCross.Commands { public class MvxCommandCollectionBuilder { } }
namespace MvvmCross.Binding.BindingContext { public class MvxTaskBasedBindingContext : System.IDisposable { public void Dispose() { } } }
