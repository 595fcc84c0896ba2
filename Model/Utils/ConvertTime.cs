/*
 * Converts whole minutes or hours to and from int milliseconds through TimeSpan.
 */
using System;

namespace DR60Configurator.Model.Utils
{
    public static class ConvertTime
    {
        #region Static methods
        #region From milliseconds
        public static int MilisecondsToMinutes(int value)
        {
            var d = TimeSpan.FromMilliseconds(value);
            // Convert.ToInt32 rounds to nearest with ties to even, so 90000 ms (1.5 minutes) gives
            // 2 and 150000 ms (2.5 minutes) also gives 2.
            int minutes = Convert.ToInt32(d.TotalMinutes);

            return minutes;
        }

        public static int MilisecondsToHours(int value)
        {
            var d = TimeSpan.FromMilliseconds(value);
            int hours = Convert.ToInt32(d.TotalHours);

            return hours;
        }

        #endregion

        #region To milliseconds
        /// <summary>
        /// Results too large for an int are clamped: 35791 minutes is 2147460000 ms, but 35792
        /// overflows and returns int.MaxValue.
        /// </summary>
        public static int MinutesToMiliseconds(int value)
        {
            try
            {
                TimeSpan d = TimeSpan.FromMinutes(value);
                int milis = Convert.ToInt32(d.TotalMilliseconds);

                return milis;
            }
            catch (OverflowException)
            {
                return int.MaxValue;
            }
        }

        /// <summary>
        /// 596 hours still fits in an int, while 597 hours, or 2149200000 ms, is clamped to
        /// int.MaxValue.
        /// </summary>
        public static int HoursToMiliseconds(int value)
        {
            try
            {
                TimeSpan d = TimeSpan.FromHours(value);
                int milis = Convert.ToInt32(d.TotalMilliseconds);

                return milis;
            }
            catch (OverflowException)
            {
                return int.MaxValue;
            }
        }
        #endregion
        #endregion
    }
}
