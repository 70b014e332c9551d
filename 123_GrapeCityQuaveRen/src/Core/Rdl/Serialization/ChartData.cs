/*
 * Holds a chart's list of series, which starts empty.
 */
using System.Collections.ObjectModel;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal class ChartData
    {
        public Collection<ChartSeries2> ChartSeriesCollection = new Collection<ChartSeries2>();
    }
}
