/*
 * Produces an IStyle for a point view in the normal, selected, unselected and hover states. Only
 * the selected variant also takes an API selection style option, and a point colour builder is
 * exposed alongside.
 */
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPointStyleBuilder
    {
        IPointColorBuilder _pointColorBuilder { get; }
        IStyle _buildPointStyle(IPointView pointView);
        IStyle _buildSelectedPointStyle(IPointView pointView, ISelectionStyleOption apiSelectedStyle);
        IStyle _buildUnselectedPointStyle(IPointView pointView);
        IStyle _buildHoverPointStyle(IPointView pointView);
    }
}
