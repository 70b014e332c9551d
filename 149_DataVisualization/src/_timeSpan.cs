/*
 * Holds a duration as a count of ticks, ten million per second, and converts it to and from
 * seconds and days.
 */
namespace DataVisualization
{
    /// <summary>
    /// 时间间隔
    /// </summary>
    internal class _timeSpan
    {
        public static double TicksPerSecond = 10000000;

        private double ticks;
        public _timeSpan(double ticks)
        {
            this.ticks = ticks;
        }

        public double Ticks
        {
            get
            {
                return ticks;
            }
        }
        /// <summary>
        /// 总秒数
        /// </summary>
        public double TotalSeconds { get { return ticks / TicksPerSecond; } }
        /// <summary>
        /// 总天数
        /// </summary>
        public double TotalDays { get { return ticks / TicksPerSecond / 86400d; } }
        public static _timeSpan fromSeconds(double seconds)
        {
            return new _timeSpan(seconds * TicksPerSecond);
        }
        public static _timeSpan fromDays(double days)
        {
            // Converts days to ticks at 86400 seconds per day. For example, 1 day is
            // 864,000,000,000 ticks, and TotalDays turns that back into 1.
            return new _timeSpan(days * TicksPerSecond * 24 * 60 * 60);
        }

    }
}
