/*
 * A color option defined by a gradient angle and a list of color stops.
 */
namespace GrapeCity.DataVisualization.Options
{
    using System.Collections.Generic;

    public interface ILinearGradientOption
        : IColorOption, IOption
    {
        double angle { get; set; }
        List<IColorStopOption> colorStops { get; set; }
    }
}
