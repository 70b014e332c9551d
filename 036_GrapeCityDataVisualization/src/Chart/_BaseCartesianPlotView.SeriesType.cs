using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// The kind of the plot's series is decided by a part that is not in the sources, so no kind
    /// is known: axes are not expanded for it and percentage stacking is off.
    /// </summary>
    public abstract partial class _BaseCartesianPlotView<TOwnerView, TGroupView, TSeriesView, TPointView>
    {
        protected SeriesType? _getType() => null;
    }
}
