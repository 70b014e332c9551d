using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// A stock point with a style of its own takes that style; otherwise it takes its series'.
    /// </summary>
    public partial class _StockPointView
    {
        public SeriesTargetElement _getTargetElement() => _internalStyle() != null ? SeriesTargetElement.Predefined : SeriesTargetElement.Series;
    }
}
