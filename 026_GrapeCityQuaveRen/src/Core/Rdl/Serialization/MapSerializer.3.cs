/*
 * Reads and writes the parts of a map definition: coordinate limits, dockable sub-items, the color
 * scale, titles, legends and color scale titles. Each Try reader looks at the element the
 * ReportXmlReader is on, stores it in the matching model property, and returns false for names it
 * does not know so the caller can handle them another way. Readers are layered: color scale, title
 * and legend readers first call the dockable reader, and that one first calls the base sub-item
 * reader, so shared elements are parsed in one place. Writers go the same way in reverse, each
 * handing the shared part to SerializeMapDockableSubItem.
 */
namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using System.Linq.Expressions;
    using System.Xml;
    using GrapeCity.QuaveRen.PageReportModel;
    using GrapeCity.Enterprise.Data.DataEngine.Expressions;

    /// <summary>
    /// Serializer for <see cref="Map"/>.
    /// </summary>
    internal sealed partial class MapSerializer : ElementSerializer<Map>
    {
        /// <summary>
        /// Assigns one of the four limit coordinates from the current element and returns true, or
        /// returns false without reading anything when the name is not a limit. All four are parsed
        /// as Float expressions.
        /// </summary>
        private bool TrySerializeMapLimits(ReportXmlReader reader, MapLimits mapLimits)
        {
            switch (reader.LocalName)
            {
                case "MinimumX":
                    mapLimits.MinimumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "MinimumY":
                    mapLimits.MinimumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "MaximumX":
                    mapLimits.MaximumX = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                case "MaximumY":
                    mapLimits.MaximumY = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the four limit coordinates with double.NaN as the default for each, matching the
        /// Float type the reader parses them as.
        /// </summary>
        private void SerializeMapLimits(System.Xml.XmlWriter writer, MapLimits mapLimits)
        {
            WriteExpressionWithDefault(writer, mapLimits, m => m.MinimumX, double.NaN);
            WriteExpressionWithDefault(writer, mapLimits, m => m.MinimumY, double.NaN);
            WriteExpressionWithDefault(writer, mapLimits, m => m.MaximumX, double.NaN);
            WriteExpressionWithDefault(writer, mapLimits, m => m.MaximumY, double.NaN);
        }

        /// <summary>
        /// Handles elements shared by dockable map items such as the title, legend and color scale,
        /// on top of those already shared by every map sub-item. It returns true when either level
        /// recognised the element.
        /// </summary>
        private bool TrySerializeMapDockableSubItem(ReportXmlReader reader, MapDockableSubItem mapDockableSubItem)
        {
            // The base sub-item elements are checked first, so a name known to both levels would
            // always go to the base reader.
            bool handled = TryReadMapSubItem(reader, mapDockableSubItem);
            if (handled)
            {
                return true;
            }

            // These expressions are parsed without a result type, unlike the Float and Integer
            // ones elsewhere in this class.
            switch (reader.LocalName)
            {
                case "ActionInfo":
                    mapDockableSubItem.ActionInfo = ReadSurrogate<ActionInfo>("ActionInfo", reader);
                    break;
                case "ToolTip":
                    mapDockableSubItem.ToolTip = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Hidden":
                    mapDockableSubItem.Hidden = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "DockOutsideViewport":
                    mapDockableSubItem.DockOutsideViewport = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Position":
                    mapDockableSubItem.Position = ExpressionInfo.Parse(reader.ReadString());
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads the elements common to every map sub-item: style, the four margins, size, location
        /// and z-order. Size and location are nested objects, so they are read through ReadObject
        /// with their own child readers instead of as a single string.
        /// </summary>
        private bool TryReadMapSubItem(ReportXmlReader reader, MapSubItem mapSubItem)
        {
            switch (reader.LocalName)
            {
                case "Style":
                    mapSubItem.Style = ReadSurrogate<Style>("Style", reader);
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
                case "MapSize":
                    mapSubItem.MapSize = ReadObject<MapSize>(reader, ReadMapSizeChild);
                    break;
                case "MapLocation":
                    mapSubItem.MapLocation = ReadObject<MapLocation>(reader, ReadMapLocationChild);
                    break;
                // ZIndex is the only property here given an Integer result type.
                case "ZIndex":
                    mapSubItem.ZIndex = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Reads a color scale element. Dockable and base elements are tried first; for example,
        /// "Style" is handled down in TryReadMapSubItem and true comes back up through both calls,
        /// while an unknown name such as "Caption" misses all three switches and returns false.
        /// </summary>
        private bool TrySerializeMapColorScale(ReportXmlReader reader, MapColorScale mapColorScaleItem)
        {
            bool handled = TrySerializeMapDockableSubItem(reader, mapColorScaleItem);
            if (handled)
            {
                return true;
            }

            switch (reader.LocalName)
            {
                case "MapColorScaleTitle":
                    // The title is a nested object whose own children go through
                    // TrySerializeMapColorScaleTitle, which keeps its own Style separate from the
                    // scale's Style.
                    mapColorScaleItem.MapColorScaleTitle = ReadObject<MapColorScaleTitle>(reader, this.TrySerializeMapColorScaleTitle);
                    break;
                case "TickMarkLength":
                    mapColorScaleItem.TickMarkLength = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "ColorBarBorderColor":
                    mapColorScaleItem.ColorBarBorderColor = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "LabelInterval":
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
        /// Writes the color scale's own properties before the shared dockable and sub-item ones,
        /// which is the reverse of the order the reader tries them in.
        /// </summary>
        private void SerializeMapColorScale(System.Xml.XmlWriter writer, MapColorScale mapColorScale)
        {
            this.WriteNamedObject(writer, mapColorScale.MapColorScaleTitle, this.SerializeMapColorScaleTitle);
            WriteExpressionWithDefault(writer, mapColorScale, m => m.TickMarkLength, "2.25pt");
            WriteExpressionWithDefault(writer, mapColorScale, m => m.ColorBarBorderColor, "Black");
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelInterval, 1);
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelFormat, "#,##0.##");
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelPlacement, MapColorScale.MapLabelPlacement.Alternate);
            WriteExpressionWithDefault(writer, mapColorScale, m => m.LabelBehavior, MapColorScale.MapLabelBehavior.Auto);
            // The default is given as the string that false.ToString() returns, "False", not as a
            // bool value.
            WriteExpressionWithDefault(writer, mapColorScale, m => m.HideEndLabels, false.ToString());
            WriteExpressionWithDefault(writer, mapColorScale, m => m.RangeGapColor, "White");
            // NoDataText has no default, so it goes through WriteExpression instead; the false
            // argument is also passed for the tooltip and title text below, while the caption uses
            // true.
            WriteExpression(writer, mapColorScale, m => m.NoDataText, false);

            // The shared dockable part is written last here, while SerializeMapTitle writes it
            // before the title text.
            this.SerializeMapDockableSubItem(writer, mapColorScale);
        }

        /// <summary>
        /// Reads the color scale title's children, which are only a caption and a style; any other
        /// name returns false.
        /// </summary>
        private bool TrySerializeMapColorScaleTitle(ReportXmlReader reader, MapColorScaleTitle mapColorScaleTitle)
        {
            switch (reader.LocalName)
            {
                case "Caption":
                    mapColorScaleTitle.Caption = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Style":
                    mapColorScaleTitle.Style = ReadSurrogate<Style>("Style", reader);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the caption, then the style only when WriteIfNotEmpty lets it through.
        /// </summary>
        private void SerializeMapColorScaleTitle(System.Xml.XmlWriter writer, MapColorScaleTitle mapColorScaleTitle)
        {
            // Unlike the other text expressions in this class, the caption is written with true as
            // the last argument.
            WriteExpression(writer, mapColorScaleTitle, m => m.Caption, true);
            this.WriteIfNotEmpty(writer, mapColorScaleTitle.Style);
        }

        /// <summary>
        /// Reads a map title. Shared dockable and base elements are tried first, then the title's
        /// text, angle and shadow offset; Angle is parsed as a Float expression.
        /// </summary>
        private bool TrySerializeMapTitle(ReportXmlReader reader, MapTitle mapTitle)
        {
            bool handled = TrySerializeMapDockableSubItem(reader, mapTitle);
            if (handled)
            {
                return true;
            }

            switch (reader.LocalName)
            {
                case "Text":
                    mapTitle.Text = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "Angle":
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
        /// Writes a map title: the Name attribute, then shared dockable content, then the title's
        /// own text, angle and shadow offset, with 0 and "0pt" as the defaults for the last two.
        /// </summary>
        private void SerializeMapTitle(System.Xml.XmlWriter writer, MapTitle mapTitle)
        {
            // XmlWriter accepts attributes only while the start tag is still open, so Name has to
            // be written before any child element; the caller must have opened the element and
            // written nothing into it yet.
            writer.WriteAttributeString("Name", mapTitle.Name);

            this.SerializeMapDockableSubItem(writer, mapTitle);

            WriteExpression(writer, mapTitle, m => m.Text, false);
            WriteExpressionWithDefault(writer, mapTitle, m => m.Angle, 0d);
            WriteExpressionWithDefault(writer, mapTitle, m => m.TextShadowOffset, "0pt");
        }

        /// <summary>
        /// Reads a map legend the same layered way as the title and color scale. TextWrapThreshold
        /// is the only Integer expression; the other legend settings are parsed without a result
        /// type.
        /// </summary>
        private bool TrySerializeMapLegend(ReportXmlReader reader, MapLegend mapLegend)
        {
            bool handled = TrySerializeMapDockableSubItem(reader, mapLegend);
            if (handled)
            {
                return true;
            }

            switch (reader.LocalName)
            {
                case "MapLegendTitle":
                    // The legend title is a nested object read with ReadMapLegendTitle.
                    mapLegend.MapLegendTitle = ReadObject<MapLegendTitle>(reader, this.ReadMapLegendTitle);
                    break;
                case "Layout":
                    mapLegend.Layout = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "AutoFitTextDisabled":
                    mapLegend.AutoFitTextDisabled = ExpressionInfo.Parse(reader.ReadString());
                    break;
                case "MinFontSize":
                    mapLegend.MinFontSize = ExpressionInfo.Parse(reader.ReadString());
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
                case "TextWrapThreshold":
                    mapLegend.TextWrapThreshold = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Integer);
                    break;
                default:
                    return false;
            }

            return true;
        }

        /// <summary>
        /// Writes the dockable part shared by titles, legends and color scales: action info,
        /// position, docking, visibility and tooltip, then the base sub-item content, then location
        /// and size.
        /// </summary>
        private void SerializeMapDockableSubItem(System.Xml.XmlWriter writer, MapDockableSubItem mapDockableSubItem)
        {
            this.WriteIfNotEmpty(writer, mapDockableSubItem.ActionInfo);

            // The default position is whatever default() gives for the MapPosition enum, that is,
            // its member with value zero.
            WriteExpressionWithDefault(writer, mapDockableSubItem, m => m.Position, default(MapDockableSubItem.MapPosition));
            WriteExpressionWithDefault(writer, mapDockableSubItem, m => m.DockOutsideViewport, false.ToString());
            WriteExpressionWithDefault(writer, mapDockableSubItem, m => m.Hidden, false.ToString());
            WriteExpression(writer, mapDockableSubItem, m => m.ToolTip, false);

            // WriteMapSubItem writes the base sub-item content between the dockable settings and
            // the location and size elements.
            this.WriteMapSubItem(writer, mapDockableSubItem);

            // Location and size come last, each as a named nested element written by its own
            // callback.
            this.WriteNamedObject(writer, mapDockableSubItem.MapLocation, this.WriteMapLocation);
            this.WriteNamedObject(writer, mapDockableSubItem.MapSize, this.WriteMapSize);
        }
    }
}
