using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a category (text) axis; without a view builder of its own it is drawn by the
    /// TextAxisViewBuilder.
    /// </summary>
    public class _TextAxisDefinition : _AxisDefinition
    {
        public _TextAxisDefinition(ICoordinateSystemDefinition coordinateSystemDefinition, IAxisOption option, Orientation orientation, IAxisViewBuilder axisViewBuilder)
            : base(coordinateSystemDefinition, option, orientation, axisViewBuilder ?? new _TextAxisViewBuilder())
        {
        }
    }
}
