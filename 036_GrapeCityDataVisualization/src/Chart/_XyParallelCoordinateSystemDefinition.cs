using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The definition of a straight (xy) parallel coordinate system, drawn by the xy parallel
    /// coordinate system view builder.
    /// </summary>
    public class _XyParallelCoordinateSystemDefinition : _BaseParallelCoordinateSystemDefinition
    {
        public _XyParallelCoordinateSystemDefinition(IPlotListLayoutDefinition layoutDefinition, string type, HAlign? hAlign, VAlign? vAlign)
            : base(layoutDefinition, type, hAlign, vAlign, _XyParallelCoordinateSystemViewBuilder._viewBuilder)
        {
        }
    }
}
