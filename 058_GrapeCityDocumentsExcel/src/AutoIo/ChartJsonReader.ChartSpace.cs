using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The chart space's own settings as ChartJsonWriter writes them (WriteLanguageSetting,
    /// WriteStyleSetting, WriteColorScheme, WriteProtectionSettings, WriteChartContent): each key
    /// into the member its writer reads. Unknown keys are skipped.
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
    }
}
