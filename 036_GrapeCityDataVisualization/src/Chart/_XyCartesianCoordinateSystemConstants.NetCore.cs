/*
 * Holds the layout-type string returned by the Xy coordinate system view.
 */
namespace GrapeCity.DataVisualization.Chart
{
    public class _XyCartesianCoordinateSystemConstants
    {
        public const string _layoutType = "Xy";
    }
}
