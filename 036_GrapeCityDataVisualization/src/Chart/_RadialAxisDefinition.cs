using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of an axis of a radial (polar) coordinate system; without a view builder of its own it is drawn by the
    /// RadialAxisViewBuilder.
    /// </summary>
    public class _RadialAxisDefinition : _AxisDefinition
    {
        public _RadialAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IAxisOption option, Orientation orientation, IAxisViewBuilder axisViewBuilder)
            : base(coordinateSystemDefinition, option, orientation, axisViewBuilder ?? new _RadialAxisViewBuilder())
        {
        }
    }
}
