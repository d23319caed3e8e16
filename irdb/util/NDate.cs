using System;
using System.Globalization;

namespace irdb
{
    /// <summary>
    /// Date helpers of the import language (WEEK, DATEPART ww, DATEDIFF m/q/yy).
    /// </summary>
    public static class NDate
    {
        // -1: the rule of the current culture
        private static int calendarWeekRule = -1;

        /// <summary>
        /// Sets how the first week of a year is counted (SET CALENDARWEEKRULE, ini calendarweekrule):
        /// 0 FirstDay, 1 FirstFullWeek, 2 FirstFourDayWeek (System.Globalization.CalendarWeekRule);
        /// a negative value goes back to the rule of the current culture.
        /// </summary>
        public static void setCalendarWeekRule(int rule)
        {
            // Any negative value is stored as -1.
            if (rule < 0)
            {
                calendarWeekRule = -1;
            }
            else if (Enum.IsDefined(typeof(CalendarWeekRule), rule))
            {
                calendarWeekRule = rule;
            }
            else
            {
                // An invalid rule is only logged; the previous rule stays in force.
                ConLogger.WriteLine("Invalid Calendar Week Rule " + rule + ". Use 0 (FirstDay), 1 (FirstFullWeek) or 2 (FirstFourDayWeek).");
            }
        }

        /// <summary>
        /// Week of the year of a date under the calendar week rule in force and the culture's first day of week.
        /// </summary>
        public static int getWeekInYear(DateTime date)
        {
            CultureInfo culture = CultureInfo.CurrentCulture;
            // The culture is read on every call, so a change of the thread's culture takes effect
            // at once.
            CalendarWeekRule rule = calendarWeekRule < 0 ? culture.DateTimeFormat.CalendarWeekRule : (CalendarWeekRule)calendarWeekRule;
            return culture.Calendar.GetWeekOfYear(date, rule, culture.DateTimeFormat.FirstDayOfWeek);
        }

        /// <summary>
        /// Number of month boundaries crossed from start to end (negative when end is before start).
        /// </summary>
        public static long MonthDiff(DateTime start, DateTime end)
        {
            // Days are ignored. Year 1 month 11 to year 2 month 2 gives 12 + (2 - 11) = 3, and the
            // last day of one month to the first day of the next gives 1.
            return (end.Year - start.Year) * 12L + (end.Month - start.Month);
        }

        /// <summary>
        /// Number of year boundaries crossed from start to end (negative when end is before start).
        /// </summary>
        public static long YearDiff(DateTime start, DateTime end)
        {
            // Only years are compared, so the last day of a year to the first day of the next
            // gives 1.
            return (long)end.Year - start.Year;
        }
    }
}
