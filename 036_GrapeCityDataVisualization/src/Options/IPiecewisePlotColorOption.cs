/*
 * Piecewise coloring: a list of color ranges plus one color for out-of-range values.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface IPiecewisePlotColorOption
        : IOption
    {
        List<IColorRangeOption> ranges { get; set; }
        IColorOption outOfRangeColor { get; set; }
    }
}
