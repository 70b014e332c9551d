/*
 * Plain holder of optional minimum and maximum X and Y values; each of the four may be null.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _OverlayRange : IOverlayRange
    {
        public double? minX { get; set; }

        public double? maxX { get; set; }

        public double? minY { get; set; }

        public double? maxY { get; set; }
    }
}
