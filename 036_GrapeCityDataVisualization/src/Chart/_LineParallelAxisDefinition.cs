using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of an axis of a straight parallel coordinate system; without a view builder of its own it is drawn by the
    /// LineParallelAxisViewBuilder.
    /// </summary>
    public class _LineParallelAxisDefinition : _AxisDefinition
    {
        public _LineParallelAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IAxisOption option, Orientation orientation, IAxisViewBuilder axisViewBuilder)
            : base(coordinateSystemDefinition, option, orientation, axisViewBuilder ?? new _LineParallelAxisViewBuilder())
        {
        }
    }
}
