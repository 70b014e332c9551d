/*
 * Describes a polygon element for a render engine. Vertex coordinates come as two read-only lists
 * of x and y values. Fill, stroke, stroke dash pattern and the stroke settings are settable, and
 * the opacity, width and scaling values are nullable.
 */
using System.Collections.Generic;

namespace GrapeCity.DataVisualization.Chart
{
    public interface IPolygonRenderEngineElement : IRenderEngineElement
    {
        List<double> xs { get; }

        List<double> ys { get; }

        double? fillOpacity { get; set; }

        IColor fill { get; set; }

        double? strokeOpacity { get; set; }

        IColor stroke { get; set; }

        double? strokeWidth { get; set; }

        string strokeDasharray { get; set; }

        bool? scalingStroke { get; set; }
    }
}
