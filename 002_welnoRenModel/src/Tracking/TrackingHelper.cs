/*
 * Pads an hourly dictionary so it holds every key from 0 through 23.
 */
namespace welnoRen.Model.Tracking
{
    internal static class TrackingHelper
    {
        internal static void AddMissingHours(StatisticPerHourDictionary dictionary)
        {
            // An empty dictionary stays empty; otherwise, e.g. data only at hours 9 and 14 gains
            // the other 22 hours.
            if (dictionary.Count == 0)
            {
                return;
            }
            //add missing hours
            for (int hour = 0; hour <= 23; hour++)
            {
                if (!dictionary.ContainsKey(hour))
                {
                    dictionary.Add(hour, new HourStatistic(hour));
                }
            }
        }
    }
}
