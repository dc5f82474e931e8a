/*
 * Helpers that rotate a culture's day names to begin on a chosen day and place dates within a
 * week.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;

namespace IlRifiutologo
{
	public static class DateUtility
	{
		public static List<string> GetLocalizedDayOfWeekValues(CultureInfo culture)
		{
			return GetLocalizedDayOfWeekValues(culture, culture.DateTimeFormat.FirstDayOfWeek);
		}

		public static List<string> GetLocalizedDayOfWeekValues(CultureInfo culture, DayOfWeek startDay)
		{
			string[] daysOfWeek = culture.DateTimeFormat.DayNames;
			// With startDay Monday (1), Sunday moves from the front of the list to the end.
			return daysOfWeek.Skip((int)startDay).Concat(daysOfWeek.Take((int)startDay)).ToList();
		}

		public static int GetDayOfWeekNumber(DateTime date)
		{
			// Sunday (0) becomes (0+6)%7+1 = 7, and Monday (1) becomes 1.
			return (((int)date.DayOfWeek + 6) % 7) + 1;
		}

		public static DateTime StartOfWeek(DateTime dt, DayOfWeek startOfWeek)
		{
			int diff = dt.Date.DayOfWeek - startOfWeek;
			if (diff < 0)
			{
				diff += 7;
			}

			return dt.AddDays(-1 * diff).Date;
		}
	}
}
