using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo
{
    /// <summary>
    /// The plot area's category and value axes as ChartJsonWriter writes them (WriteCategoryAxisFull,
    /// WriteValueAxisWithCrosses): the axis kind's own keys, the keys shared by every axis, then
    /// crosses and crossesAt, each into the member its writer reads; and the axis or chart title
    /// (WriteChartTitle). Unknown keys are skipped.
    /// </summary>
    internal partial class ChartJsonReader
    {
        private static IReadOnlyList<Chart.ChartModel2> ReadValueAxisArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtValAx", () => ReadValueAxis2(reader, handler));
        }

        private static IReadOnlyList<Chart.CategoryAxisModel> ReadCategoryAxisArray(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadArray(reader, handler, "IReadOnlyListOfSjsCtCatAx", () => ReadCategoryAxis2(reader, handler));
        }

        /// <summary>c:catAx: { "auto", "lblAlgn", "lblOffset", "tickLblSkip", "tickMarkSkip", "noMultiLvlLbl", "extLst", shared axis keys, "crosses", "crossesAt" }.</summary>
        private static Chart.CategoryAxisModel ReadCategoryAxis2(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.CategoryAxisModel>(reader, handler, "SjsCtCatAx", (r, target, name) =>
            {
                switch (name)
                {
                    case "auto": target.Frame = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "lblAlgn": target.Fill = ReadLabelAlignment(r, handler); return true;
                    case "lblOffset": target.Layout = ReadLabelOffset(r, handler); return true;
                    case "tickLblSkip": target.Position = ReadSkip(r, handler); return true;
                    case "tickMarkSkip": target.Alignment = ReadSkip(r, handler); return true;
                    case "noMultiLvlLbl": target.Border = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "extLst": target.Format = ReadExtensionEntryList(r, handler); return true;
                    case "axId": target.Labels = ReadUnsignedIntValue(r, handler); return true;
                    case "scaling": target.Text = ReadScaling(r, handler); return true;
                    case "delete": target.Outline = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "axPos": target.Marker = ReadAxisPosition(r, handler); return true;
                    case "majorGridlines": target.Legend = ReadChartLines2(r, handler); return true;
                    case "minorGridlines": target.Title = ReadChartLines2(r, handler); return true;
                    case "title": target.Style = ReadChartTitle(r, handler); return true;
                    case "numFmt": target.Gridlines = ReadDataLabelNumberFormat(r, handler); return true;
                    case "majorTickMark": target.Ticks = ReadTickMark(r, handler); return true;
                    case "minorTickMark": target.NumberFormat = ReadTickMark(r, handler); return true;
                    case "tickLblPos": target.Orientation = ReadTickLabelPosition(r, handler); return true;
                    case "spPr": target.Transform = ReadShapeProperties(r, handler); return true;
                    case "txPr": target.Effects = ReadTextBody2(r, handler); return true;
                    case "crossAx": target.Anchor = ReadUnsignedIntValue(r, handler); return true;
                    case "crosses": target.Palette = ReadCrosses(r, handler); return true;
                    case "crossesAt": target.Scheme = ReadDoubleValue(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:valAx: { "crossBetween", "majorUnit", "minorUnit", "dispUnits", "extLst", shared axis keys, "crosses", "crossesAt" }.</summary>
        private static Chart.ChartModel2 ReadValueAxis2(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.ChartModel2>(reader, handler, "SjsCtValAx", (r, target, name) =>
            {
                switch (name)
                {
                    case "crossBetween": target.LayoutFrame = ReadCrossBetween(r, handler); return true;
                    case "majorUnit": target.LeftOptions = ReadAxisUnit(r, handler); return true;
                    case "minorUnit": target.RightOptions = ReadAxisUnit(r, handler); return true;
                    case "dispUnits": target.SpacingOptions = ReadDispUnits(r, handler); return true;
                    case "extLst": target.SettingsOptions = ReadExtensionEntryList(r, handler); return true;
                    case "axId": target.ThemeStyle = ReadUnsignedIntValue(r, handler); return true;
                    case "scaling": target.PaletteStyle = ReadScaling(r, handler); return true;
                    case "delete": target.StrokeStyle = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "axPos": target.GradientStyle = ReadAxisPosition(r, handler); return true;
                    case "majorGridlines": target.HeaderFormat = ReadChartLines2(r, handler); return true;
                    case "minorGridlines": target.FooterFormat = ReadChartLines2(r, handler); return true;
                    case "title": target.FormatStyle = ReadChartTitle(r, handler); return true;
                    case "numFmt": target.TextFormat = ReadDataLabelNumberFormat(r, handler); return true;
                    case "majorTickMark": target.AxisFormat = ReadTickMark(r, handler); return true;
                    case "minorTickMark": target.SecondaryAxisFormat = ReadTickMark(r, handler); return true;
                    case "tickLblPos": target.GridFormat = ReadTickLabelPosition(r, handler); return true;
                    case "spPr": target.SymbolFormat = ReadShapeProperties(r, handler); return true;
                    case "txPr": target.BackgroundFormat = ReadTextBody2(r, handler); return true;
                    case "crossAx": target.ExtraFormat = ReadUnsignedIntValue(r, handler); return true;
                    case "crosses": target.AnnotationData = ReadCrosses(r, handler); return true;
                    case "crossesAt": target.NoteData = ReadDoubleValue(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:title: { "tx", "layout", "overlay", "spPr", "txPr", "extLst" }.</summary>
        private static Chart.AxisGroup2 ReadChartTitle(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.AxisGroup2>(reader, handler, "SjsCtTitle", (r, target, name) =>
            {
                switch (name)
                {
                    case "tx": target.SeriesLink = ReadTextBody(r, handler); return true;
                    case "layout": target.TrendLineGroup = ReadPlotLayout(r, handler); return true;
                    case "overlay": target.AxisFormat = DrawingJsonReader2.ReadBooleanElement(r, handler); return true;
                    case "spPr": target.GridFormat = ReadShapeProperties(r, handler); return true;
                    case "txPr": target.TickFormat = ReadTextBody2(r, handler); return true;
                    case "extLst": target.ExtensionItems = ReadExtensionEntryList(r, handler); return true;
                }
                return false;
            });
        }

        /// <summary>c:gapWidth, c:gapDepth, c:overlap: { "val" } (WriteGapDepth).</summary>
        internal static Chart.TitleHolder ReadGapAmount(JsonReader reader, UnknownValueHandler handler)
        {
            return JsonObjectReader.ReadObject<Chart.TitleHolder>(reader, handler, "SjsCtGapAmount", (r, target, name) =>
            {
                if (name != "val") return false;
                target.Text = ReadIntegerValue(r, handler);
                return true;
            });
        }
    }
}
