using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The arrays of chart groups and axes in a plot area, as ChartJsonWriter writes a repeated
    /// element: one entry per element, read by the element's own reader (null for a JSON null).
    /// </summary>
    internal partial class ChartJsonReader
    {
        private static IReadOnlyList<Chart.SeriesGroupAccessor> ReadBarChartArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtBarChart", () => ReadBarChart4(reader, handler));
        }

        private static IReadOnlyList<Chart.AxisModelAccessor> ReadPieChartArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtPieChart", () => ReadPieChart3(reader, handler));
        }

        private static IReadOnlyList<Chart.ChartAreaData> ReadStockChartArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtStockChart", () => ReadStockChart2(reader, handler));
        }

        private static IReadOnlyList<Chart.ChartLayoutData> ReadScatterChartArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtScatterChart", () => ReadScatterChart2(reader, handler));
        }

        private static IReadOnlyList<Chart.SeriesAxisModel> ReadSeriesAxisArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtSerAx", () => ReadSeriesAxis(reader, handler));
        }

        private static IReadOnlyList<Chart.DateAxisModel> ReadDateAxisArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtDateAx", () => ReadDateAxis2(reader, handler));
        }
    }
}
