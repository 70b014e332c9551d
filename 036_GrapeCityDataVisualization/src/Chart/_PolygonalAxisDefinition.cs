using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of an axis of a polygonal (radar) coordinate system; without a view builder of its own it is drawn by the
    /// PolygonalAxisViewBuilder.
    /// </summary>
    public class _PolygonalAxisDefinition : _AxisDefinition
    {
        public _PolygonalAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IAxisOption option, Orientation orientation, IAxisViewBuilder axisViewBuilder)
            : base(coordinateSystemDefinition, option, orientation, axisViewBuilder ?? new _PolygonalAxisViewBuilder())
        {
        }
    }
}
