using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    internal sealed partial class MapSerializer : ReportItemSurrogate<Map>
    {
        /// <summary>
        /// Places given <paramref name="mapLimits"/> in to the <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Xml writer to write the rendered data to.</param>
        /// <param name="mapLimits">Source <see cref="MapLimits"/>.</param>
        private void WriteMapLimits(XmlWriter writer, MapLimits mapLimits)
        {
            // NaN is the default for every limit, so only limits that were actually set are
            // written; an unset viewport bound leaves no element behind.
            WriteExpressionWithDefault(writer, mapLimits, m => m.MinimumX, double.NaN);
            WriteExpressionWithDefault(writer, mapLimits, m => m.MinimumY, double.NaN);
            WriteExpressionWithDefault(writer, mapLimits, m => m.MaximumX, double.NaN);
            WriteExpressionWithDefault(writer, mapLimits, m => m.MaximumY, double.NaN);
        }

        /// <summary>
        /// Attempts to parse given <paramref name="reader"/> current state as <see cref="MapDockableSubItem"/> and
        /// places result into <paramref name="mapDockableSubItem"/> instance.
        /// </summary>
        /// <param name="reader">An instance of <see cref="XmlElementReader"/> to parse as <see cref="MapDockableSubItem"/>.</param>
        /// <param name="mapDockableSubItem">Resulting <see cref="MapDockableSubItem"/> instance.</param>
        /// <returns><see langword="true" /> if it <see cref="MapDockableSubItem"/> was parsed; otherwise, <see langword="false"/>.</returns>
        private bool ReadMapDockableSubItem(XmlElementReader reader, MapDockableSubItem mapDockableSubItem)
        {
            // Shared sub-item elements are tried first, so a name such as "Style" is always taken
            // by the base reader and never reaches the switch below.
            bool result = ReadMapSubItem(reader, mapDockableSubItem);
            if (result)
                return true;
            // Only element names owned by dockable items are handled here; anything else returns
            // false so the calling reader can try its own names.
            switch (reader.LocalName)
            {
                case "ActionInfo":
                    mapDockableSubItem.ActionInfo = ReadElement<ActionInfo>("ActionInfo", reader);
                    break;
                case "Hidden":
                    mapDockableSubItem.Hidden = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "ToolTip":
                    mapDockableSubItem.ToolTip = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "DockOutsideViewport":
                    mapDockableSubItem.DockOutsideViewport = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Position":
                    mapDockableSubItem.Position = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    // Returning false tells the caller the element was not consumed, which lets
                    // the readers for color scales, titles and legends chain on top of this one.
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Attempts to parse given <paramref name="reader"/> current state as <see cref="MapSubItem"/> and
        /// places result into <paramref name="mapSubItem"/> instance.
        /// </summary>
        /// <param name="reader">An instance of <see cref="XmlElementReader"/> to parse as <see cref="MapSubItem"/>.</param>
        /// <param name="mapSubItem">Resulting <see cref="MapSubItem"/> instance.</param>
        /// <returns><see langword="true" /> if it <see cref="MapSubItem"/> was parsed; otherwise, <see langword="false"/>.</returns>
        private bool ReadMapSubItem(XmlElementReader reader, MapSubItem mapSubItem)
        {
            // This is the innermost reader in the chain, so any element that is not a sub-item
            // property falls through to the caller with false.
            switch (reader.LocalName)
            {
                case "Style":
                    mapSubItem.Style = ReadElement<Style>("Style", reader);
                    break;
                case "ZIndex":
                    // ZIndex is parsed with an integer result type, unlike the margins, which keep
                    // the untyped parse.
                    mapSubItem.ZIndex = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                    break;
                case "LeftMargin":
                    mapSubItem.LeftMargin = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "RightMargin":
                    mapSubItem.RightMargin = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "TopMargin":
                    mapSubItem.TopMargin = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "BottomMargin":
                    mapSubItem.BottomMargin = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MapLocation":
                    // Location and size are nested objects read with their own element readers
                    // rather than as plain expressions.
                    mapSubItem.MapLocation = ReadObject<MapLocation>(reader, ReadMapLocation);
                    break;
                case "MapSize":
                    mapSubItem.MapSize = ReadObject<MapSize>(reader, ReadMapSize);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Attempts to parse given <paramref name="reader"/> current state as <see cref="MapColorScale"/> and
        /// places result into <paramref name="mapColorScaleItem"/> instance.
        /// </summary>
        /// <param name="reader">An instance of <see cref="XmlElementReader"/> to parse as <see cref="MapColorScale"/>.</param>
        /// <param name="mapColorScaleItem">Resulting <see cref="MapColorScale"/> instance.</param>
        /// <returns><see langword="true" /> if it <see cref="MapColorScale"/> was parsed; otherwise, <see langword="false"/>.</returns>
        private bool ReadMapColorScale(XmlElementReader reader, MapColorScale mapColorScaleItem)
        {
            // Dockable and sub-item elements are checked before the color scale ones, so the same
            // names in both places always resolve to the shared properties.
            bool result = ReadMapDockableSubItem(reader, mapColorScaleItem);
            if (result)
                return true;
            switch (reader.LocalName)
            {
                case "MapColorScaleTitle":
                    mapColorScaleItem.MapColorScaleTitle = ReadObject<MapColorScaleTitle>(reader, ReadMapColorScaleTitle);
                    break;
                case "ColorBarBorderColor":
                    mapColorScaleItem.ColorBarBorderColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "TickMarkLength":
                    mapColorScaleItem.TickMarkLength = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "LabelInterval":
                    // LabelInterval is the only color scale property parsed with an integer result
                    // type; its write default of 1 matches that type.
                    mapColorScaleItem.LabelInterval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                    break;
                case "LabelFormat":
                    mapColorScaleItem.LabelFormat = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "LabelPlacement":
                    mapColorScaleItem.LabelPlacement = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "LabelBehavior":
                    mapColorScaleItem.LabelBehavior = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "HideEndLabels":
                    mapColorScaleItem.HideEndLabels = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "RangeGapColor":
                    mapColorScaleItem.RangeGapColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "NoDataText":
                    mapColorScaleItem.NoDataText = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Places given <paramref name="mapColorScale"/> in to the <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Xml writer to write the rendered data to.</param>
        /// <param name="mapColorScale">Source <see cref="MapColorScale"/>.</param>
        private void WriteMapColorScale(XmlWriter writer, MapColorScale mapColorScale)
        {
            // The title is written before the scalar properties and the shared dockable properties
            // are written last. Readers match by element name, so this order only shapes the
            // output file.
            WriteObjectElement(writer, mapColorScale.MapColorScaleTitle, WriteMapColorScaleTitle);
            // Each default listed here is left out of the output when the value equals it. For
            // example, a TickMarkLength of "2.25pt" produces no element, while "3pt" is written.
            WriteExpressionWithDefault(writer, mapColorScale, m => m.TickMarkLength, "2.25pt");
            WriteExpressionWithDefault(writer, mapColorScale, m => m.ColorBarBorderColor, "Black");
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelInterval, 1);
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelFormat, "#,##0.##");
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelPlacement, MapColorScale.MapLabelPlacement.Alternate);
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelBehavior, MapColorScale.MapLabelBehavior.Auto);
            WriteExpressionWithDefault(writer, mapColorScale, m => m.HideEndLabels, "False");
            WriteExpressionWithDefault(writer, mapColorScale, m => m.RangeGapColor, "White");
            // NoDataText has no default value, so it goes through WriteExpression instead of the
            // default-skipping writer.
            WriteExpression(writer, mapColorScale, m => m.NoDataText, false);
            // The shared dockable and sub-item elements come after the color scale's own elements
            // in the written output.
            WriteMapDockableSubItem(writer, mapColorScale);
        }

        /// <summary>
        /// Attempts to parse given <paramref name="reader"/> current state as <see cref="MapColorScaleTitle"/> and
        /// places result into <paramref name="mapColorScaleTitle"/> instance.
        /// </summary>
        /// <param name="reader">An instance of <see cref="XmlElementReader"/> to parse as <see cref="MapColorScaleTitle"/>.</param>
        /// <param name="mapColorScaleTitle">Resulting <see cref="MapColorScaleTitle"/> instance.</param>
        /// <returns><see langword="true" /> if it <see cref="MapColorScaleTitle"/> was parsed; otherwise, <see langword="false"/>.</returns>
        private bool ReadMapColorScaleTitle(XmlElementReader reader, MapColorScaleTitle mapColorScaleTitle)
        {
            switch (reader.LocalName)
            {
                case "Caption":
                    mapColorScaleTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Style":
                    mapColorScaleTitle.Style = ReadElement<Style>("Style", reader);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Places given <paramref name="mapColorScaleTitle"/> in to the <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Xml writer to write the rendered data to.</param>
        /// <param name="mapColorScaleTitle">Source <see cref="MapColorScaleTitle"/>.</param>
        private void WriteMapColorScaleTitle(XmlWriter writer, MapColorScaleTitle mapColorScaleTitle)
        {
            // Unlike the other plain expressions in this file, Caption is written with true as the
            // last argument.
            WriteExpression(writer, mapColorScaleTitle, m => m.Caption, true);
            WriteElement(writer, mapColorScaleTitle.Style);
        }

        /// <summary>
        /// Attempts to parse given <paramref name="reader"/> current state as <see cref="MapTitle"/> and
        /// places result into <paramref name="mapTitle"/> instance.
        /// </summary>
        /// <param name="reader">An instance of <see cref="XmlElementReader"/> to parse as <see cref="MapTitle"/>.</param>
        /// <param name="mapTitle">Resulting <see cref="MapTitle"/> instance.</param>
        /// <returns><see langword="true" /> if it <see cref="MapTitle"/> was parsed; otherwise, <see langword="false"/>.</returns>
        private bool ReadMapTitle(XmlElementReader reader, MapTitle mapTitle)
        {
            // The same chaining as the color scale is used here, so a title accepts every dockable
            // and sub-item element as well as its own.
            bool result = ReadMapDockableSubItem(reader, mapTitle);
            if (result)
                return true;
            switch (reader.LocalName)
            {
                case "Text":
                    mapTitle.Text = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Angle":
                    // Angle is parsed as a float, and its write default is 0d to match.
                    mapTitle.Angle = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "TextShadowOffset":
                    mapTitle.TextShadowOffset = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Places given <paramref name="mapTitle"/> in to the <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Xml writer to write the rendered data to.</param>
        /// <param name="mapTitle">Source <see cref="MapTitle"/>.</param>
        private void WriteMapTitle(XmlWriter writer, MapTitle mapTitle)
        {
            // The name goes out as an attribute before any child element is written, since
            // XmlWriter accepts attributes only while the start tag is still open.
            writer.WriteAttributeString("Name", mapTitle.Name);
            // The shared dockable elements are written before the title's own elements, which is
            // the reverse of the order used for the color scale.
            WriteMapDockableSubItem(writer, mapTitle);
            WriteExpression(writer, mapTitle, m => m.Text, false);
            WriteExpressionWithDefault(writer, mapTitle, m => m.Angle, 0d);
            // A shadow offset of "0pt" is the default and is left out; any other length is
            // written.
            WriteExpressionWithDefault(writer, mapTitle, m => m.TextShadowOffset, "0pt");
        }

        /// <summary>
        /// Attempts to parse given <paramref name="reader"/> current state as <see cref="MapLegend"/> and
        /// places result into <paramref name="mapLegend"/> instance.
        /// </summary>
        /// <param name="reader">An instance of <see cref="XmlElementReader"/> to parse as <see cref="MapLegend"/>.</param>
        /// <param name="mapLegend">Resulting <see cref="MapLegend"/> instance.</param>
        /// <returns><see langword="true" /> if it <see cref="MapLegend"/> was parsed; otherwise, <see langword="false"/>.</returns>
        private bool ReadMapLegend(XmlElementReader reader, MapLegend mapLegend)
        {
            // Legend-specific names are checked only after the dockable and sub-item readers have
            // declined the element.
            bool result = ReadMapDockableSubItem(reader, mapLegend);
            if (result)
                return true;
            switch (reader.LocalName)
            {
                case "Layout":
                    mapLegend.Layout = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MapLegendTitle":
                    // The legend title is a nested object and needs its own reader; the other
                    // legend properties are single expressions.
                    mapLegend.MapLegendTitle = ReadObject<MapLegendTitle>(reader, ReadMapLegendTitle);
                    break;
                case "InterlacedRows":
                    mapLegend.InterlacedRows = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "InterlacedRowsColor":
                    mapLegend.InterlacedRowsColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "EquallySpacedItems":
                    mapLegend.EquallySpacedItems = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "AutoFitTextDisabled":
                    mapLegend.AutoFitTextDisabled = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MinFontSize":
                    mapLegend.MinFontSize = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "TextWrapThreshold":
                    // TextWrapThreshold is parsed with an integer result type, while MinFontSize
                    // keeps the untyped parse.
                    mapLegend.TextWrapThreshold = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Places given <paramref name="mapDockableSubItem"/> in to the <paramref name="writer"/>.
        /// </summary>
        /// <param name="writer">Xml writer to write the rendered data to.</param>
        /// <param name="mapDockableSubItem">Source <see cref="MapDockableSubItem"/>.</param>
        private void WriteMapDockableSubItem(XmlWriter writer, MapDockableSubItem mapDockableSubItem)
        {
            // ActionInfo is written before the expression properties, and the sub-item margins,
            // location and size come after them.
            WriteElement(writer, mapDockableSubItem.ActionInfo);
            // The enum's default value is used as the default here, so a position equal to
            // default(MapPosition) is never written.
            WriteExpressionWithDefault(writer, mapDockableSubItem, m => m.Position, default(MapDockableSubItem.MapPosition));
            // false.ToString() gives "False", so DockOutsideViewport and Hidden are left out
            // whenever they hold that literal text.
            WriteExpressionWithDefault(writer, mapDockableSubItem, m => m.DockOutsideViewport, false.ToString());
            WriteExpressionWithDefault(writer, mapDockableSubItem, m => m.Hidden, false.ToString());
            WriteExpression(writer, mapDockableSubItem, m => m.ToolTip, false);
            // WriteMapSubItem writes the shared sub-item properties. Location and size are then
            // written separately, directly after it.
            WriteMapSubItem(writer, mapDockableSubItem);
            WriteObjectElement(writer, mapDockableSubItem.MapLocation, WriteMapLocation);
            WriteObjectElement(writer, mapDockableSubItem.MapSize, WriteMapSize);
        }
    }
}
