/*
 * Holds a fixed tick count as a double at ten million ticks per second and converts it to and from
 * seconds and days.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _TimeSpan
    {
        public const double TicksPerSecond = 10000000;

        private readonly double _ticks;

        public _TimeSpan(double ticks)
        {
            _ticks = ticks;
        }

        public double Ticks
        {
            get
            {
                return _ticks;
            }
        }

        public double TotalSeconds
        {
            get
            {
                return _ticks / TicksPerSecond;
            }
        }

        /// <summary>
        /// Divides by 86,400 seconds, e.g. 864,000,000,000 ticks is 1 day.
        /// </summary>
        public double TotalDays
        {
            get
            {
                return _ticks / TicksPerSecond / 24 / 60 / 60;
            }
        }

        public static _TimeSpan fromSeconds(double seconds)
        {
            return new _TimeSpan(seconds * TicksPerSecond);
        }

        public static _TimeSpan fromDays(double days)
        {
            return new _TimeSpan(days * TicksPerSecond * 24 * 60 * 60);
        }
    }
}
