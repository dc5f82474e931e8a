/*
 * Checks that weekday names start from the chosen first day and that day numbers run from Monday 1
 * to Sunday 7.
 */
using System;
using System.Globalization;
using IlRifiutologo;
using Xunit;

namespace IlRifiutologo.Tests
{
    public class DateUtilityTests
    {
        [Fact]
        public void WeekStartsOnMondayAndSundayIsSeven()
        {
            var days = DateUtility.GetLocalizedDayOfWeekValues(CultureInfo.InvariantCulture, DayOfWeek.Monday);
            Assert.Equal("Monday", days[0]);
            Assert.Equal("Sunday", days[6]);
            // 13 December 2026 is a Sunday and the 14th a Monday.
            Assert.Equal(7, DateUtility.GetDayOfWeekNumber(new DateTime(2026, 12, 13)));
            Assert.Equal(1, DateUtility.GetDayOfWeekNumber(new DateTime(2026, 12, 14)));
        }
    }
}
