using System;

namespace DataVisualization
{
    /// <summary>
    /// Steps and bounds of a time axis: a raw step is raised to a readable one (seconds, minutes,
    /// hours, days, weeks, months, years), and an axis bound is moved to a whole day.
    /// </summary>
    internal static class _timeHelper
    {
        private static readonly double[] s_niceSeconds =
        {
            1, 2, 5, 10, 15, 30, 60, 120, 300, 600, 900, 1800, 3600, 7200, 10800, 21600, 43200,
            86400, 2 * 86400, 7 * 86400, 14 * 86400, 30 * 86400, 60 * 86400, 91 * 86400, 182 * 86400, 365 * 86400
        };

        /// <summary>
        /// The smallest readable step not shorter than <paramref name="raw"/>; whole years above a
        /// year. A format without hours, minutes or seconds asks for at least a day.
        /// </summary>
        public static _timeSpan NiceTimeSpan(_timeSpan raw, string format)
        {
            double seconds = raw.TotalSeconds;
            if (!string.IsNullOrEmpty(format) && format.IndexOfAny(new[] { 'h', 'H', 'm', 's' }) < 0)
                seconds = Math.Max(seconds, 86400);
            foreach (double nice in s_niceSeconds)
            {
                if (seconds <= nice)
                    return _timeSpan.fromSeconds(nice);
            }
            return _timeSpan.fromDays(365 * Math.Ceiling(seconds / (365 * 86400d)));
        }

        /// <summary>
        /// Moves a time in milliseconds down (or up) to midnight when the step is a day or more;
        /// NaN (no rounding) for shorter steps.
        /// </summary>
        public static double RoundTime(double milliseconds, int days, bool up = false)
        {
            if (days < 1 || double.IsNaN(milliseconds))
                return double.NaN;
            const double day = 86400000d;
            return (up ? Math.Ceiling(milliseconds / day) : Math.Floor(milliseconds / day)) * day;
        }
    }
}
