// Stand-in for the maker's ActivePlus library (ActivePlus.Text.Dates): dates shown in the current culture.
using System;

namespace ActivePlus.Text
{
    public static class Dates
    {
        public static string ToDateString(DateTime date)
        {
            return date.ToString("d");
        }
    }
}
