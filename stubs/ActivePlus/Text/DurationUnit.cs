// Stand-in for the maker's ActivePlus library (ActivePlus.Text.DurationUnit): a duration shown in its largest whole unit.
using System;

namespace ActivePlus.Text
{
    public class DurationUnit
    {
        readonly TimeSpan _span;

        public DurationUnit(TimeSpan span)
        {
            _span = span;
        }

        // The number is formatted with the given numeric format, e.g. "N2" gives "1.50 h".
        public string ToString(string format)
        {
            TimeSpan t = _span.Duration();
            if (t.TotalDays >= 1) return _span.TotalDays.ToString(format) + " d";
            if (t.TotalHours >= 1) return _span.TotalHours.ToString(format) + " h";
            if (t.TotalMinutes >= 1) return _span.TotalMinutes.ToString(format) + " min";
            return _span.TotalSeconds.ToString(format) + " s";
        }
    }
}
