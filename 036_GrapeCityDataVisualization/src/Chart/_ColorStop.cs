/*
 * Holds one gradient color stop, a color string and a stop position that stay settable after
 * construction, and compares stops by value.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _ColorStop : IColorStop
    {
        public _ColorStop(string color, double stop)
        {
            this.color = color;
            this.stop = stop;
        }

        public string color { get; set; }
        public double stop { get; set; }

        /// <summary>
        /// Equal when other is this same object, or when both the color strings and the stop
        /// numbers match exactly.
        /// </summary>
        public bool equalsWith(IColorStop other)
        {
            if (other == null)
            {
                return false;
            }
            else if (this == other)
            {
                return true;
            }
            else if (color == other.color)
            {
                return stop == other.stop;
            }
            else
            {
                return false;
            }
        }
    }
}
