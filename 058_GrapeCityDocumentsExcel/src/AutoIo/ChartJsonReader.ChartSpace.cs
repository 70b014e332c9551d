using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The chart space's own settings as ChartJsonWriter writes them (WriteLanguageSetting,
    /// WriteStyleSetting, WriteColorScheme, WriteProtectionSettings, WriteChartContent) and one plot
    /// area entry (ChartJsonWriter.PlotAreaAndLists WritePlotArea): each key into the member its writer reads.
    /// Unknown keys are skipped.
    /// </summary>
    internal partial class ChartJsonReader
    {
        /// <summary>c:lang: { "val" }.</summary>
        private static Chart.CaptionText ReadTextLanguageValue(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.CaptionText>(reader, handler, "SjsCtTextLanguageID", (r, target, name) =>
            {
                if (name != "val")
                    return false;
                target.Text = JsonObjectReader.ReadString(r);
                return true;
            });
        }

        /// <summary>c:style: { "val" } (a number).</summary>
        private static Chart.LegendInfo ReadChartStyle(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.LegendInfo>(reader, handler, "SjsCtStyle", (r, target, name) =>
            {
                if (name != "val")
                    return false;
                target.Info = ReadIntegerValue(r, handler);
                return true;
            });
        }

        /// <summary>c:clrMapOvr: one text per colour-map slot, bg1 .. folHlink.</summary>
        private static Chart.AxisLabelSet ReadColorMapping(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.AxisLabelSet>(reader, handler, "SjsCtColorMapping", (r, target, name) =>
            {
                switch (name)
                {
                    case "bg1": target.Title = JsonObjectReader.ReadString(r); return true;
                    case "tx1": target.Subtitle = JsonObjectReader.ReadString(r); return true;
                    case "bg2": target.Header = JsonObjectReader.ReadString(r); return true;
                    case "tx2": target.Footer = JsonObjectReader.ReadString(r); return true;
                    case "accent1": target.XAxisTitle = JsonObjectReader.ReadString(r); return true;
                    case "accent2": target.YAxisTitle = JsonObjectReader.ReadString(r); return true;
                    case "accent3": target.ZAxisTitle = JsonObjectReader.ReadString(r); return true;
                    case "accent4": target.CategoryLabel = JsonObjectReader.ReadString(r); return true;
                    case "accent5": target.ValueLabel = JsonObjectReader.ReadString(r); return true;
                    case "accent6": target.SeriesLabel = JsonObjectReader.ReadString(r); return true;
                    case "hlink": target.NoteText = JsonObjectReader.ReadString(r); return true;
                    case "folHlink": target.Tooltip = JsonObjectReader.ReadString(r); return true;
                }
                return false;
            });
        }

        /// <summary>c:protection: { "chartObject", "data", "formatting", "selection", "userInterface" }.</summary>
        private static Chart.SeriesFormatSet ReadSheetProtection(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.SeriesFormatSet>(reader, handler, "SjsCtProtection", (r, target, name) =>
            {
                switch (name)
                {
                    case "chartObject": target.FillFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "data": target.LineFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "formatting": target.ShadowFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "selection": target.GlowFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "userInterface": target.ThemeFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:chart: { "title", "autoTitleDeleted", "view3D", "floor", "sideWall", "backWall", "plotArea", "legend", "plotVisOnly", "dispBlanksAs", "showDLblsOverMax", "extLst" }.</summary>
        private static Chart.PlotAreaModel ReadChartElement(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.PlotAreaModel>(reader, handler, "SjsCtChart", (r, target, name) =>
            {
                switch (name)
                {
                    case "title": target.PrimaryAxes = ReadChartTitle(r, handler); return true;
                    case "autoTitleDeleted": target.PlotFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "view3D": target.Walls = ReadView3d(r, handler); return true;
                    case "floor": target.Floor = ReadSurface(r, handler); return true;
                    case "sideWall": target.BackWall = ReadSurface(r, handler); return true;
                    case "backWall": target.SideWall = ReadSurface(r, handler); return true;
                    case "plotArea": target.Depth3D = ReadPlotArea(r, handler); return true;
                    case "legend": target.PlotOptions = ReadLegend(r, handler); return true;
                    case "plotVisOnly": target.DataTableFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "dispBlanksAs": target.Gridlines = ReadDisplayBlanksAs(r, handler); return true;
                    case "showDLblsOverMax": target.ViewFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "extLst": target.ExtensionItems = ReadExtensionEntryList(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>
        /// One plot area entry of a plot area array (ChartJsonWriter.PlotAreaAndLists WritePlotArea): layout, one
        /// object per chart group kind, the four axis kinds, spPr and extLst.
        /// </summary>
        private static Chart.ChartPartSet2 ReadPlotAreaContent(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.ChartPartSet2>(reader, handler, "SjsCtPlotArea", (r, target, name) =>
            {
                switch (name)
                {
                    case "layout": target.PlotArea = ReadPlotLayout(r, handler); return true;
                    case "areaChart": target.ChartArea = ReadAreaChart(r, handler); return true;
                    case "area3DChart": target.Layout = ReadArea3dChart(r, handler); return true;
                    case "lineChart": target.Axis = ReadLineChart2(r, handler); return true;
                    case "line3DChart": target.Gridlines = ReadLine3dChart(r, handler); return true;
                    case "stockChart": target.Series = ReadStockChart2(r, handler); return true;
                    case "radarChart": target.DataLabels = ReadRadarChart2(r, handler); return true;
                    case "scatterChart": target.Category = ReadScatterChart2(r, handler); return true;
                    case "pieChart": target.Trendline = ReadPieChart3(r, handler); return true;
                    case "pie3DChart": target.ErrorBars = ReadPie3dChart(r, handler); return true;
                    case "doughnutChart": target.Marker = ReadDoughnutChart4(r, handler); return true;
                    case "barChart": target.Fill = ReadBarChart4(r, handler); return true;
                    case "bar3DChart": target.Frame = ReadBar3dChart(r, handler); return true;
                    case "ofPieChart": target.Shadow = ReadPieChart4(r, handler); return true;
                    case "surfaceChart": target.Glow = ReadSurfaceChart3(r, handler); return true;
                    case "surface3DChart": target.Effect = ReadSurface3dChart(r, handler); return true;
                    case "bubbleChart": target.Scene = ReadBubbleChart4(r, handler); return true;
                    case "catAx": target.Caption = ReadCategoryAxis2(r, handler); return true;
                    case "valAx": target.Outline = ReadValueAxis2(r, handler); return true;
                    case "dateAx": target.TextFrame = ReadDateAxis2(r, handler); return true;
                    case "serAx": target.Highlight = ReadSeriesAxis(r, handler); return true;
                    case "spPr": target.Border = ReadShapeProperties(r, handler); return true;
                    case "extLst": target.Label = ReadExtensionEntryList(r, handler); return true;
                }
                return false;
            });
        }
    }
}
