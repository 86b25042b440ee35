using System;

namespace MobileAlert.Common
{
    public static class Time
    {
        /// <summary>
        /// The device's offset from UTC, in hours.
        /// </summary>
        public static double GetTimeSpan()
        {
            return TimeZoneInfo.Local.GetUtcOffset(DateTime.Now).TotalHours;
        }
    }
}
