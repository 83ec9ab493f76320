/*
 * Turns a DateTime into display text for bindings, showing "-" for an unset value. It uses the
 * binding parameter as a format string when one is given.
 */
using System;
using MvvmCross.Platform;
using System.Globalization;
using MvvmCross.Localization;
using MvvmCross.Platform.UI;
using MvvmCross.Platform.Converters;

namespace FenleFen.Core.Converters
{
    public class DateTimeFormatValueConverter
        : MvxValueConverter<DateTime, string>
    {
        protected override string Convert(DateTime value, Type targetType, object parameter, CultureInfo culture)
        {
            // DateTime.MinValue stands for "no date", so it shows a dash rather than the year
            // 0001.
            if (value == DateTime.MinValue)
            {
                return "-";
            }

            var format = parameter as string;
            // A missing or non-string parameter falls back to the default ToString() format.
            if (string.IsNullOrEmpty(format))
            {
                return value.ToString();
            }

            return value.ToString(parameter.ToString());
        }
    }
}
