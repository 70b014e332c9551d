using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The arrays of chart groups and axes in a plot area, as ChartJsonWriter writes a repeated
    /// element: one entry per element, read by the element's own reader (null for a JSON null);
    /// and the 3-D area chart group.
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

        private static IReadOnlyList<Chart.ChartWrapperData> ReadAreaChartArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtAreaChart", () => ReadAreaChart(reader, handler));
        }

        private static IReadOnlyList<Chart.ChartPlotView> ReadLineChartArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtLineChart", () => ReadLineChart2(reader, handler));
        }

        /// <summary>
        /// c:area3DChart (ChartJsonWriter.WriteBarChartGroup): the area chart's keys as ReadAreaChart
        /// reads them, plus "gapDepth".
        /// </summary>
        private static Chart.ChartGroupContainer ReadArea3dChart(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.ChartGroupContainer>(reader, handler, "SjsCtArea3DChart", (r, target, name) =>
            {
                switch (name)
                {
                    case "gapDepth": target.Title = ReadGapAmount(r, handler); return true;
                    case "axId": target.ValueSources = ReadUnsignedInts(r, handler); return true;
                    case "extLst": target.Extensions = ReadExtensionEntryList(r, handler); return true;
                    case "grouping": target.GroupFlags = ReadChartGrouping(r, handler); return true;
                    case "varyColors": target.Shape = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "ser": target.Items = ReadAreaSeries(r, handler); return true;
                    case "dLbls": target.Plot = ReadDataLabels2(r, handler); return true;
                    case "dropLines": target.Anchor = ReadChartLines2(r, handler); return true;
                }
                return false;
            });
        }
    }
}
