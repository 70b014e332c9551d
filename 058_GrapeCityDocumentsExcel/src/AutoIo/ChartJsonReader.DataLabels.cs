using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The chart part's data labels as ChartJsonWriter writes them: c:dLbls with its c:dLbl
    /// entries, their number format, position and text (a reference or rich text). Unknown keys
    /// are skipped.
    /// </summary>
    internal partial class ChartJsonReader
    {
        /// <summary>c:dLbls: { "dLbl": [ ... ], "extLst", "delete", "showLeaderLines", "leaderLines", "numFmt", "spPr", "txPr", "dLblPos", "show*", "separator" }.</summary>
        private static Chart.ChartOptions ReadDataLabels2(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.ChartOptions>(reader, handler, "SjsCtDLbls", (r, target, name) =>
            {
                switch (name)
                {
                    case "dLbl": target.Series = ReadDataLabels(r, handler); return true;
                    case "extLst": target.Extensions = ReadExtensionEntryList(r, handler); return true;
                    case "delete": target.PrimaryShape = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showLeaderLines": target.SecondaryShape = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "leaderLines": target.Plot = ReadChartLines2(r, handler); return true;
                    case "numFmt": target.Layout = ReadDataLabelNumberFormat(r, handler); return true;
                    case "spPr": target.Position = ReadShapeProperties(r, handler); return true;
                    case "txPr": target.AxisRef = ReadTextBody2(r, handler); return true;
                    case "dLblPos": target.Caption = ReadDataLabelPosition(r, handler); return true;
                    case "showLegendKey": target.Border = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showVal": target.Fill = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showCatName": target.Outline = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showSerName": target.Shadow = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showPercent": target.Glow = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showBubbleSize": target.Bevel = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "separator": target.TextStyle = ReadByRefString(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:dLbl: { "idx", "extLst", "delete", "layout", "tx", "numFmt", "spPr", "txPr", "dLblPos", "show*", "separator" }.</summary>
        private static Chart.ChartSeriesWrapper ReadDataLabel(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.ChartSeriesWrapper>(reader, handler, "SjsCtDLbl", (r, target, name) =>
            {
                switch (name)
                {
                    case "idx": target.PrimarySeries = ReadUnsignedIntValue(r, handler); return true;
                    case "extLst": target.ChartLayout = ReadExtensionEntryList(r, handler); return true;
                    case "delete": target.BorderFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "layout": target.GridLines = ReadPlotLayout(r, handler); return true;
                    case "tx": target.AxisInfo = ReadTextBody(r, handler); return true;
                    case "numFmt": target.SeriesLabels = ReadDataLabelNumberFormat(r, handler); return true;
                    case "spPr": target.FontFormat = ReadShapeProperties(r, handler); return true;
                    case "txPr": target.DataTable = ReadTextBody2(r, handler); return true;
                    case "dLblPos": target.ErrorStyle = ReadDataLabelPosition(r, handler); return true;
                    case "showLegendKey": target.FillFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showVal": target.OutlineFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showCatName": target.ShadowFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showSerName": target.GlowFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showPercent": target.SoftEdgeFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "showBubbleSize": target.ReflectionFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "separator": target.ShapeFormat = ReadByRefString(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:numFmt: { "formatCode", "sourceLinked" }.</summary>
        private static Chart.TextValue ReadDataLabelNumberFormat(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.TextValue>(reader, handler, "SjsCtNumFmt", (r, target, name) =>
            {
                if (name == "formatCode")
                    target.Primary = JsonObjectReader.ReadString(r);
                else if (name == "sourceLinked")
                    target.Secondary = JsonObjectReader.ReadString(r);
                else
                    return false;
                return true;
            });
        }

        /// <summary>c:dLblPos: { "val" }.</summary>
        private static Chart.NameValue ReadDataLabelPosition(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.NameValue>(reader, handler, "SjsCtDLblPos", (r, target, name) =>
            {
                if (name != "val")
                    return false;
                target.Name = JsonObjectReader.ReadString(r);
                return true;
            });
        }

        /// <summary>c:tx of a label or title: { "strRef", "rich" }.</summary>
        private static Chart.SeriesLinkSet ReadTextBody(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.SeriesLinkSet>(reader, handler, "SjsCtTx", (r, target, name) =>
            {
                if (name == "strRef")
                    target.SeriesRef = ReadStrRef(r, handler);
                else if (name == "rich")
                    target.ValueFormatRef = ReadTextBody2(r, handler);
                else
                    return false;
                return true;
            });
        }
    }
}
