/*
 * MvvmCross converter that shows a single underscore in place of a null or empty string and passes
 * any other text through unchanged.
 */
using System;
using MvvmCross.Platform.Converters;

namespace FenleFen.Core.Helpers.ValueConverters
{
	public class SMSCodeValueConverter : MvxValueConverter<string, string>
	{
		protected override string Convert(string value, Type targetType, object parameter, System.Globalization.CultureInfo culture)
		{
			if(string.IsNullOrEmpty(value))
				return "_";

			return value;
		}
	}
}
