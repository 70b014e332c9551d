using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a straight (line) axis; without a view builder of its own it is drawn by
    /// the line axis view builder.
    /// </summary>
    public class _LineAxisDefinition : _AxisDefinition
    {
        public _LineAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IAxisOption option, Orientation orientation, IAxisViewBuilder axisViewBuilder)
            : base(coordinateSystemDefinition, option, orientation, axisViewBuilder ?? new _LineAxisViewBuilder())
        {
        }
    }
}
