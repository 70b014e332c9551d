using System.Collections.Generic;
using System.Text.Json;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    /// <summary>
    /// Bars take their style from the plot's data point style.
    /// </summary>
    public partial class _BarCartesianPointStyleBuilder<TPointView>
    {
        private DataPointStyleFillLevel _getFillLevels()
        {
            return DataPointStyleFillLevel.BarStyle;
        }
    }
}
