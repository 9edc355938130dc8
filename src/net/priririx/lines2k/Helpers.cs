using System;

namespace net.priririx.lines2k
{
    /// <summary>
    /// Time and number formatting shared by the game's scripts.
    /// </summary>
    public static class Helpers
    {
        public static double GetCurrentUnixTimestamp()
        {
            return DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }

        /// <summary>
        /// Seconds left as hours:minutes:seconds, for example 10800 as "03:00:00".
        /// </summary>
        public static string FormatTimeWithHours(double seconds)
        {
            var time = TimeSpan.FromSeconds(Math.Max(0, Math.Floor(seconds)));
            return string.Format("{0:00}:{1:00}:{2:00}", (int)time.TotalHours, time.Minutes, time.Seconds);
        }

        /// <summary>
        /// A tile's label: the digits below 1000, then whole thousands with K and whole millions
        /// with M, so 2048 shows as "2K".
        /// </summary>
        public static string FormatGameNumber(int number)
        {
            if (number < 1000)
                return number.ToString();
            if (number < 1000000)
                return number / 1000 + "K";
            if (number < 1000000000)
                return number / 1000000 + "M";
            return number.ToString();
        }
    }
}
