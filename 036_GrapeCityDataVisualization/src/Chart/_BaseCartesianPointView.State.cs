using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Filtered when the legend filters the point out; otherwise shown normally (no source marks
    /// a point disabled).
    /// </summary>
    public abstract partial class _BaseCartesianPointView<TSeriesView, TDataModel>
    {
        public DataPointState _getDataPointState() => _legendFiltered ? DataPointState.Filtered : DataPointState.Default;
    }
}
