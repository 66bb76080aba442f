// Stand-in for the maker's ActivePlus library (ActivePlus.Globalization.Date): the week days in the current culture's order.
using System;
using System.Globalization;

namespace ActivePlus.Globalization
{
    public static class Date
    {
        public static DayOfWeek[] GetDayOfWeeks()
        {
            DayOfWeek[] days = new DayOfWeek[7];
            int first = (int)DateTimeFormatInfo.CurrentInfo.FirstDayOfWeek;
            for (int i = 0; i < 7; i++) days[i] = (DayOfWeek)((first + i) % 7);
            return days;
        }
    }
}
