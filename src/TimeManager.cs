/*
 * Static calendar helpers built on DateTime: the day count of a month and a weekday number from
 * Monday=1 to Sunday=7, both used by GenerateCalendar to lay out its grid.
 */
using System;

public class TimeManager
{
    /// <summary>
    /// 获取某月的天数
    /// </summary>
    public static int GetMouthDays(int year, int mouth)
    {
        // DateTime.DaysInMonth accounts for leap years and throws for a month outside 1 to 12.
        return DateTime.DaysInMonth(year, mouth);
    }

    /// <summary>
    /// 获取某天是星期几（星期一为1，星期日为7）
    /// </summary>
    public static int GetDayOfWeek(int year, int mouth, int day)
    {
        // Constructing the DateTime throws ArgumentOutOfRangeException for an invalid date, such
        // as day 31 in a 30-day month.
        DateTime date = new DateTime(year, mouth, day);
        switch (date.DayOfWeek)
        {
            case DayOfWeek.Monday:
                return 1;
            case DayOfWeek.Tuesday:
                return 2;
            case DayOfWeek.Wednesday:
                return 3;
            case DayOfWeek.Thursday:
                return 4;
            case DayOfWeek.Friday:
                return 5;
            case DayOfWeek.Saturday:
                return 6;
            case DayOfWeek.Sunday:
                return 7;
            // All seven DayOfWeek values are handled above, so 0 can only come from a value
            // outside the enum.
            default:
                return 0;
        }
    }
}
