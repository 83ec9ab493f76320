/*
 * Converts a numeric period code to a Dutch display text. Codes 1 to 12 are months, 21 to 24
 * quarters, 31 and 32 half years, and 40 the whole year. Codes 51 to 63 are four-week periods, and
 * 71 to 94 are multi-month spans. The week range is checked before the table.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using MvvmCross.Platform.Converters;

namespace FenleFen.Core
{
	public class PeriodeToStringValueConverter
		: MvxValueConverter<int, string>
	{
		private Dictionary<int, string> periodes = new Dictionary<int, string> {
			{ 1, "januari" },
			{ 2, "februari" },
			{ 3, "maart" },
			{ 4, "april" },
			{ 5, "mei" },
			{ 6, "juni" },
			{ 7, "juli" },
			{ 8, "augustus" },
			{ 9, "september" },
			{ 10, "oktober" },
			{ 11, "november" },
			{ 12, "december" },
			{ 21, "1e kwartaal" },
			{ 22, "2e kwartaal" },
			{ 23, "3e kwartaal" },
			{ 24, "4e kwartaal" },
			{ 31, "1e halfjaar" },
			{ 32, "2e halfjaar" },
			{ 40, "heel jaar" },
			{ 51, "Wk 1-4 (per. 1)" },
			{ 52, "Wk 5-8 (per. 2)" },
			{ 53, "Wk 9-12 (per. 3)" },
			{ 54, "Wk 13-16 (per. 4)" },
			{ 55, "Wk 17-20 (per. 5)" },
			{ 56, "Wk 21-24 (per. 6)" },
			{ 57, "Wk 25-28 (per. 7)" },
			{ 58, "Wk 29-32 (per. 8)" },
		{ 59, "Wk 33-36 (per. 9)" },
		{ 60, "Wk 37-40 (per. 10)" },
		{ 61, "Wk 41-44 (per. 11)" },
		{ 62, "Wk 45-48 (per. 12)" },
		{ 63, "Wk 49-52/53 (per. 13)" },
		{ 71, "februari-april" },
		{ 72, "mei-juli" },
		{ 73, "augustus-oktober" },
		{ 74, "november-januari" },
		{ 81, "maart-mei" },
		{ 82, "juni-augustus" },
		{ 83, "september-november" },
		{ 84, "december-februari" },
		{ 91, "januari/februari" },
		{ 92, "april/mei" },
		{ 93, "juli/augustus" },
			{ 94, "oktober/november" }
		};
		
		protected override string Convert (int value, Type targetType, object parameter, CultureInfo culture)
		{
			// Codes 100 to 152 are week numbers plus 100. For example, 105 gives "Week 5".
			if (value >= 100 && value < 153)
				return $"Week {value - 100}";

			// Any code outside the week range and the table gives an empty string; for example 0,
			// 13 and 153 all do.
			return periodes.ContainsKey(value)
				? periodes [value]
				: "";
		}
	}
}
