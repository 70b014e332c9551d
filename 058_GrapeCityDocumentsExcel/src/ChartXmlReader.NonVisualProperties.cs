/*
 * Converts chart-style and drawing-property XML into model objects by walking one forward-only
 * XmlReader that every method shares with its caller. The readers nest in chains. ReadChartSpace2
 * passes its named entries to ReadChartShape, which passes style references to ReadColorChoice2,
 * which passes transform lists to ReadColorTransforms2. ReadGraphicFrame passes to ReadGraphicData
 * and then to the chart and slicer reference readers, and the non-visual property readers pass to
 * their matching lock readers. Each method must be entered while the reader is on its element's
 * start tag. It reads attributes by local name, then most methods consume child nodes until the
 * depth returns to the element's own, stopping on its end tag. Unknown names are ignored, and a
 * failed numeric, boolean or enum parse throws out of the whole chain, because nothing here
 * catches it.
 */
using System;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    internal partial class ChartXmlReader
    {
        /// <summary>
        /// Reads one element holding color transform children into a ChartLayers: the val attribute
        /// becomes Caption, and each recognized child is parsed by its own reader and appended to
        /// the collection chosen for that name. Repeated children accumulate in document order, so
        /// two tint children give two Areas entries. ReadColorChoice2 calls this for a styleClr
        /// child.
        /// </summary>
        public static ChartLayers ReadColorTransforms2(XmlReader reader)
        {
            // A new instance is the result even when nothing is read, so callers never receive
            // null from this method.
            ChartLayers result = new ChartLayers();

            // An element that is empty and has no attributes has nothing to read. The reader is
            // not moved, so the caller's next Read steps past it.
            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            // Attributes are matched by local name only, so a namespace prefix makes no
            // difference, and any attribute other than val is skipped.
            while (reader.MoveToNextAttribute())
                if (reader.LocalName == "val")
                    result.Caption = reader.ReadContentAsString();

            // Returns from the attribute axis to the element node. While the reader is on an
            // attribute, IsEmptyElement reports false and Depth is one level too deep, so the
            // checks below would misjudge the element.
            reader.MoveToElement();

            // Covers a self-closed element that carried only attributes, such as one with just
            // val: there is no content to consume, and the reader stays on it.
            if (reader.IsEmptyElement)
                return result;

            // This is the depth of the element's own start tag; reaching any node at this depth or
            // shallower means its content is finished. For example, if the element sits at depth
            // 4, its children are at 5 and its closing tag brings the depth back to 4, which stops
            // the loop.
            var depth = reader.Depth;
            // isRead lets a branch that has already advanced the reader skip the loop's own Read
            // for one pass (ReadChartShape uses it for lineWidthScale). No branch in this method
            // sets it, so every pass here calls Read.
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            // Stops on the element's own closing tag as soon as Read reaches it, before the switch
            // could look at it.
            if (reader.Depth <= depth) { break; }
                // Only element nodes are dispatched; text, whitespace, comments and child end tags
                // just pass through. Because Read visits every descendant, a matching name nested
                // inside an unrecognized child is dispatched as well.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The readers in this file that consume children stop on that child's end tag,
                    // or on the child itself when it is empty, one level deeper than depth. This
                    // loop expects the same of every reader it calls, since one that moved further
                    // would make the next Read skip a node.
                    switch (reader.LocalName)
                    {
                        // tint, shade and alpha all go through ReadModifierValue but land in three
                        // separate lists: Areas, Lines and Trendlines.
                        case "tint":
                            result.Areas.Add(ReadModifierValue(reader));
                            break;

                        case "shade":
                            result.Lines.Add(ReadModifierValue(reader));
                            break;

                        // comp, inv and gray each have a dedicated reader, and their results go to
                        // Markers, Labels and ErrorBars.
                        case "comp":
                            result.Markers.Add(ReadCompTransform(reader));
                            break;

                        case "inv":
                            result.Labels.Add(ReadInvertTransform(reader));
                            break;

                        case "gray":
                            result.ErrorBars.Add(ReadGrayTransform(reader));
                            break;

                        case "alpha":
                            result.Trendlines.Add(ReadModifierValue(reader));
                            break;

                        // alphaMod and hueMod share ReadNestedValue, and alphaOff, hue and hueOff
                        // each use a different value reader.
                        case "alphaMod":
                            result.DropLines.Add(ReadNestedValue(reader));
                            break;

                        case "alphaOff":
                            result.Pies.Add(ReadOptionalValue(reader));
                            break;

                        case "hue":
                            result.Bubbles.Add(ReadIntSetting(reader));
                            break;

                        case "hueMod":
                            result.Scatters.Add(ReadNestedValue(reader));
                            break;

                        case "hueOff":
                            result.Radars.Add(ReadIntValue2(reader));
                            break;

                        // The fifteen names from sat through blueOff are all parsed by
                        // ReadStringValue2, each into its own list, so the name alone decides
                        // where a value is stored.
                        case "sat":
                            result.Gridlines.Add(ReadStringValue2(reader));
                            break;

                        case "satMod":
                            result.Surfaces.Add(ReadStringValue2(reader));
                            break;

                        case "satOff":
                            result.TickMarks.Add(ReadStringValue2(reader));
                            break;

                        case "lum":
                            result.Ranges.Add(ReadStringValue2(reader));
                            break;

                        case "lumMod":
                            result.Frames.Add(ReadStringValue2(reader));
                            break;

                        case "lumOff":
                            result.Borders.Add(ReadStringValue2(reader));
                            break;

                        case "red":
                            result.Fills.Add(ReadStringValue2(reader));
                            break;

                        case "redMod":
                            result.Shadows.Add(ReadStringValue2(reader));
                            break;

                        case "redOff":
                            result.Glows.Add(ReadStringValue2(reader));
                            break;

                        case "green":
                            result.Reflections.Add(ReadStringValue2(reader));
                            break;

                        case "greenMod":
                            result.Bevels.Add(ReadStringValue2(reader));
                            break;

                        case "greenOff":
                            result.Textures.Add(ReadStringValue2(reader));
                            break;

                        case "blue":
                            result.Patterns.Add(ReadStringValue2(reader));
                            break;

                        case "blueMod":
                            result.Gradients.Add(ReadStringValue2(reader));
                            break;

                        case "blueOff":
                            result.Strokes.Add(ReadStringValue2(reader));
                            break;

                        // gamma and invGamma use readers of their own; any other child name
                        // matches no case and is walked past.
                        case "gamma":
                            result.Annotations.Add(ReadGammaTransform(reader));
                            break;

                        case "invGamma":
                            result.Legends.Add(ReadAnyTransform(reader));
                            break;
                    }
                }

                // Catches the case where a branch advanced the reader past its child and onto this
                // element's closing tag. Without this break, the next Read would run into the
                // following siblings of the element.
                if (reader.Depth <= depth) { break; }
            }
            // After the loop the reader is on a node, not an attribute, so this leaves it on the
            // closing tag. The caller resumes from that position.
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a style reference element into a ShapeStyle2: idx becomes ZOrder, and each kind of
        /// color child fills its own property. ReadChartShape calls this for lnRef, fillRef and
        /// effectRef, and it passes styleClr down to ReadColorTransforms2.
        /// </summary>
        public static ShapeStyle2 ReadColorChoice2(XmlReader reader)
        {
            // With no attributes and no children, the result keeps the values a new ShapeStyle2
            // starts with.
            ShapeStyle2 result = new ShapeStyle2();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "idx":
                        // UInt32.Parse turns "3" into 3. A negative, fractional or non-numeric
                        // value throws, which aborts the whole read because nothing here catches
                        // it.
                        result.ZOrder = UInt32.Parse(reader.ReadContentAsString());
                        break;
                }

            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            // The same depth rule as in ReadColorTransforms2 applies. For a fillRef at depth 3
            // containing one schemeClr at depth 4, the loop reads the schemeClr, the sub-reader
            // stops on its end, and the next Read reaches the closing fillRef at depth 3, which
            // ends the loop.
            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // These are single properties, not lists, so a repeated child of the same
                        // kind replaces the earlier value and the last one wins. Children of
                        // different kinds fill different properties side by side.
                        case "scrgbClr":
                            result.Fill = ReadRgbColor(reader);
                            break;

                        case "srgbClr":
                            result.Line = ReadSpreadsheetColor(reader);
                            break;

                        case "hslClr":
                            result.Shadow = ReadHslColor(reader);
                            break;

                        case "sysClr":
                            result.Glow = ReadSystemColor(reader);
                            break;

                        case "schemeClr":
                            result.Effect = ReadPresetColor(reader);
                            break;

                        case "prstClr":
                            result.Reflection = ReadColorModifiers(reader);
                            break;

                        // styleClr recurses into ReadColorTransforms2, which consumes it up to its
                        // own end tag. This loop's next Read then moves to the following sibling.
                        case "styleClr":
                            result.Scene = ReadColorTransforms2(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads only attributes into a ShapeLocks: symbol becomes Locks and size becomes Priority.
        /// It has no content loop, so the reader is left on this element's start tag. Any children
        /// it has are then read by the calling loop, which dispatches those whose names it knows.
        /// </summary>
        public static ShapeLocks ReadMarkerLayout(XmlReader reader)
        {
            ShapeLocks result = new ShapeLocks();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "symbol":
                        // Enum.Parse is used without ignoreCase, so the text must match a
                        // MarkerSymbol member name with the same casing, or be a number. Any other
                        // text throws ArgumentException.
                        result.Locks = (MarkerSymbol)Enum.Parse(typeof(MarkerSymbol), reader.ReadContentAsString());
                        break;

                    case "size":
                        // Byte.Parse limits size to 0 through 255: "7" gives 7, while "300" throws
                        // OverflowException.
                        result.Priority = Byte.Parse(reader.ReadContentAsString());
                        break;
                }

            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads one chart style entry into a ShapeOptions2: the mods attribute becomes AltText,
        /// and each recognized child fills one property. ReadChartSpace2 calls this for almost
        /// every entry name it knows. A repeated child overwrites the earlier value.
        /// </summary>
        public static ShapeOptions2 ReadChartShape(XmlReader reader)
        {
            ShapeOptions2 result = new ShapeOptions2();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "mods":
                        result.AltText = reader.ReadContentAsString();
                        break;
                }

            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // lnRef, fillRef and effectRef share ReadColorChoice2 and go to Style,
                        // FillSettings and LineSettings respectively.
                        case "lnRef":
                            result.Style = ReadColorChoice2(reader);
                            break;

                        // ReadElementContentAsDouble reads the text as an XML schema double and
                        // moves past the end tag onto the next node. For example, a lineWidthScale
                        // holding 1.5 yields 1.5 and leaves the reader on whatever follows the
                        // element.
                        case "lineWidthScale":
                            result.Scale = reader.ReadElementContentAsDouble();
                            // The reader already sits on the next node, so isRead stops the loop
                            // condition from calling Read again. Without it, a following sibling
                            // such as fillRef would be skipped unread.
                            isRead = true;
                            break;

                        case "fillRef":
                            result.FillSettings = ReadColorChoice2(reader);
                            break;

                        case "effectRef":
                            result.LineSettings = ReadColorChoice2(reader);
                            break;

                        // fontRef, spPr, defRPr, bodyPr and extLst each have a dedicated reader
                        // and fill one property apiece.
                        case "fontRef":
                            result.TextStyle = ReadFontReference(reader);
                            break;

                        case "spPr":
                            result.Heading = ReadShapeProperties2(reader);
                            break;

                        case "defRPr":
                            result.Body = ReadRunProperties(reader);
                            break;

                        case "bodyPr":
                            result.LegendInfo = ReadBodyProperties(reader);
                            break;

                        case "extLst":
                            result.Color = ReadExtensionList(reader);
                            break;
                    }
                }

                // This is where the lineWidthScale step matters. If that child was the last one,
                // the content read lands on this element's closing tag at depth, and this check
                // ends the loop before another Read could leave the element.
                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads the top-level style element into a ChartOptions: its id attribute becomes Version,
        /// and each recognized child name sets one property. Every entry except
        /// dataPointMarkerLayout and extLst is parsed by ReadChartShape, so this is where the style
        /// chain starts. A repeated name overwrites the earlier result.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions ReadChartSpace2(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions result = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "id":
                        // The same UInt32.Parse rule applies as for idx: only a non-negative whole
                        // number is accepted, and anything else throws.
                        result.Version = UInt32.Parse(reader.ReadContentAsString());
                        break;
                }

            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        // The child name alone picks the target property; the property names are
                        // kept as they stand and do not follow the element names.
                        case "axisTitle":
                            result.Title = ReadChartShape(reader);
                            break;

                        case "categoryAxis":
                            result.Subtitle = ReadChartShape(reader);
                            break;

                        case "chartArea":
                            result.Legend = ReadChartShape(reader);
                            break;

                        case "dataLabel":
                            result.Axis = ReadChartShape(reader);
                            break;

                        case "dataLabelCallout":
                            result.XAxis = ReadChartShape(reader);
                            break;

                        case "dataPoint":
                            result.YAxis = ReadChartShape(reader);
                            break;

                        case "dataPoint3D":
                            result.ZAxis = ReadChartShape(reader);
                            break;

                        case "dataPointLine":
                            result.Grid = ReadChartShape(reader);
                            break;

                        case "dataPointMarker":
                            result.Series = ReadChartShape(reader);
                            break;

                        // dataPointMarkerLayout goes through ReadMarkerLayout, which reads only
                        // attributes. Any nested nodes are walked by this loop, which dispatches
                        // those whose names appear in this switch.
                        case "dataPointMarkerLayout":
                            result.Plot = ReadMarkerLayout(reader);
                            break;

                        case "dataPointWireframe":
                            result.Labels = ReadChartShape(reader);
                            break;

                        case "dataTable":
                            result.Ticks = ReadChartShape(reader);
                            break;

                        case "downBar":
                            result.Markers = ReadChartShape(reader);
                            break;

                        case "dropLine":
                            result.Lines = ReadChartShape(reader);
                            break;

                        case "errorBar":
                            result.Areas = ReadChartShape(reader);
                            break;

                        case "floor":
                            result.Bars = ReadChartShape(reader);
                            break;

                        case "gridlineMajor":
                            result.Pies = ReadChartShape(reader);
                            break;

                        case "gridlineMinor":
                            result.Rings = ReadChartShape(reader);
                            break;

                        case "hiLoLine":
                            result.Bubbles = ReadChartShape(reader);
                            break;

                        case "leaderLine":
                            result.Stocks = ReadChartShape(reader);
                            break;

                        case "legend":
                            result.Ranges = ReadChartShape(reader);
                            break;

                        case "plotArea":
                            result.Errors = ReadChartShape(reader);
                            break;

                        case "plotArea3D":
                            result.Trends = ReadChartShape(reader);
                            break;

                        case "seriesAxis":
                            result.Callouts = ReadChartShape(reader);
                            break;

                        case "seriesLine":
                            result.Notes = ReadChartShape(reader);
                            break;

                        case "title":
                            result.Tooltips = ReadChartShape(reader);
                            break;

                        case "trendline":
                            result.Highlights = ReadChartShape(reader);
                            break;

                        case "trendlineLabel":
                            result.Animations = ReadChartShape(reader);
                            break;

                        case "upBar":
                            result.Shadows = ReadChartShape(reader);
                            break;

                        case "valueAxis":
                            result.Borders = ReadChartShape(reader);
                            break;

                        case "wall":
                            result.Fills = ReadChartShape(reader);
                            break;

                        // Extension lists are kept through ReadExtensionList in Palette, so an
                        // unknown extension child is never parsed by ReadChartShape.
                        case "extLst":
                            result.Palette = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads ten boolean lock attributes into a ShapeFlagsA, then keeps only an extLst child.
        /// ReadNonVisualConnectorProps calls this for cxnSpLocks. An attribute that is absent
        /// leaves its property at the value a new instance has.
        /// </summary>
        public static ShapeFlagsA ReadShapeLocks(XmlReader reader)
        {
            ShapeFlagsA result = new ShapeFlagsA();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "noGrp":
                        // ReadContentAsBoolean accepts the XML schema forms "true", "false", "1"
                        // and "0". Any other text, such as "yes", throws.
                        result.Locked = reader.ReadContentAsBoolean();
                        break;
                    case "noSelect":
                        result.Hidden = reader.ReadContentAsBoolean();
                        break;
                    case "noRot":
                        result.Printable = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeAspect":
                        result.AutoSize = reader.ReadContentAsBoolean();
                        break;
                    case "noMove":
                        result.Wrap = reader.ReadContentAsBoolean();
                        break;
                    case "noResize":
                        result.Anchored = reader.ReadContentAsBoolean();
                        break;
                    case "noEditPoints":
                        result.Rotated = reader.ReadContentAsBoolean();
                        break;
                    case "noAdjustHandles":
                        result.Flipped = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeArrowheads":
                        result.Aligned = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeShapeType":
                        result.Scaled = reader.ReadContentAsBoolean();
                        break;

                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Only extLst is kept; every other child and its subtree are passed over by
                    // the depth loop without being parsed.
                    if (reader.LocalName == "extLst")
                        result.Color = ReadExtensionList(reader);
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads the same ten lock attributes as ReadShapeLocks, plus noTextEdit, which goes to
        /// Bordered. ReadNonVisualShapeProps calls this for spLocks. Child handling is the same:
        /// only extLst is kept.
        /// </summary>
        public static ShapeFlagsB ReadTextShapeLocks(XmlReader reader)
        {
            ShapeFlagsB result = new ShapeFlagsB();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "noGrp":
                        result.Locked = reader.ReadContentAsBoolean();
                        break;
                    case "noSelect":
                        result.Hidden = reader.ReadContentAsBoolean();
                        break;
                    case "noRot":
                        result.Printable = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeAspect":
                        result.AutoSize = reader.ReadContentAsBoolean();
                        break;
                    case "noMove":
                        result.Wrap = reader.ReadContentAsBoolean();
                        break;
                    case "noResize":
                        result.Anchored = reader.ReadContentAsBoolean();
                        break;
                    case "noEditPoints":
                        result.Rotated = reader.ReadContentAsBoolean();
                        break;
                    case "noAdjustHandles":
                        result.Flipped = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeArrowheads":
                        result.Aligned = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeShapeType":
                        result.Scaled = reader.ReadContentAsBoolean();
                        break;
                    case "noTextEdit":
                        // noTextEdit is the only attribute this reader accepts that ReadShapeLocks
                        // ignores.
                        result.Bordered = reader.ReadContentAsBoolean();
                        break;
                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "extLst")
                        result.Color = ReadExtensionList(reader);
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads the ten common lock attributes plus noCrop into a ShapeFlagsC, whose property
        /// names differ from those of ShapeFlagsA and ShapeFlagsB. ReadNonVisualPictureProps calls
        /// this for picLocks.
        /// </summary>
        public static ShapeFlagsC ReadPictureLocks(XmlReader reader)
        {
            ShapeFlagsC result = new ShapeFlagsC();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "noGrp":
                        result.Enabled = reader.ReadContentAsBoolean();
                        break;
                    case "noSelect":
                        result.Visible = reader.ReadContentAsBoolean();
                        break;
                    case "noRot":
                        result.Editable = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeAspect":
                        result.Focusable = reader.ReadContentAsBoolean();
                        break;
                    case "noMove":
                        result.Selectable = reader.ReadContentAsBoolean();
                        break;
                    case "noResize":
                        result.Draggable = reader.ReadContentAsBoolean();
                        break;
                    case "noEditPoints":
                        result.Resizable = reader.ReadContentAsBoolean();
                        break;
                    case "noAdjustHandles":
                        result.Snappable = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeArrowheads":
                        result.Groupable = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeShapeType":
                        result.Linked = reader.ReadContentAsBoolean();
                        break;
                    case "noCrop":
                        // noCrop is the attribute that separates this reader from ReadShapeLocks.
                        result.Embedded = reader.ReadContentAsBoolean();
                        break;

                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "extLst")
                        result.Color = ReadExtensionList(reader);
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads seven lock attributes into a ShapeFlagsD, including noUngrp but none of
        /// noEditPoints, noAdjustHandles, noChangeArrowheads or noChangeShapeType, which are
        /// skipped like any unknown attribute. ReadNonVisualGroupProps calls this for grpSpLocks.
        /// </summary>
        public static ShapeFlagsD ReadGroupShapeLocks(XmlReader reader)
        {
            ShapeFlagsD result = new ShapeFlagsD();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "noGrp":
                        result.Bold = reader.ReadContentAsBoolean();
                        break;
                    case "noUngrp":
                        result.Italic = reader.ReadContentAsBoolean();
                        break;
                    case "noSelect":
                        result.Underline = reader.ReadContentAsBoolean();
                        break;
                    case "noRot":
                        result.Strikethrough = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeAspect":
                        result.AllCaps = reader.ReadContentAsBoolean();
                        break;
                    case "noMove":
                        result.Shadowed = reader.ReadContentAsBoolean();
                        break;
                    case "noResize":
                        result.Outlined = reader.ReadContentAsBoolean();
                        break;

                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "extLst")
                        result.Color = ReadExtensionList(reader);
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads six lock attributes into a ShapeFlagsE, including noDrilldown. noRot is not among
        /// them, so a noRot on this element is ignored. ReadNonVisualGraphicFrameProps calls this
        /// for graphicFrameLocks.
        /// </summary>
        public static ShapeFlagsE ReadGraphicFrameLocks(XmlReader reader)
        {
            ShapeFlagsE result = new ShapeFlagsE();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "noGrp":
                        result.Subscript = reader.ReadContentAsBoolean();
                        break;
                    case "noDrilldown":
                        result.Superscript = reader.ReadContentAsBoolean();
                        break;
                    case "noSelect":
                        result.Kerning = reader.ReadContentAsBoolean();
                        break;
                    case "noChangeAspect":
                        result.Spacing = reader.ReadContentAsBoolean();
                        break;
                    case "noMove":
                        result.Ligatures = reader.ReadContentAsBoolean();
                        break;
                    case "noResize":
                        result.Numbered = reader.ReadContentAsBoolean();
                        break;

                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "extLst")
                        result.Color = ReadExtensionList(reader);
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads the common drawing properties element into an ImageOptions. Of its attributes, id,
        /// name, title, descr and hidden are stored, and hlinkClick, hlinkHover and extLst children
        /// are dispatched. Both hyperlink kinds share ReadHyperlink but go to separate properties.
        /// </summary>
        public static ImageOptions ReadNonVisualDrawingProps(XmlReader reader)
        {
            ImageOptions result = new ImageOptions();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "id":
                        // Int32.Parse accepts a signed whole number. For example, "2" gives 2,
                        // while text outside the int range throws OverflowException.
                        result.Dpi = Int32.Parse(reader.ReadContentAsString());
                        break;
                    case "name":
                        result.Caption = reader.ReadContentAsString();
                        break;
                    case "title":
                        result.SourceUrl = reader.ReadContentAsString();
                        break;
                    case "descr":
                        result.LinkTarget = reader.ReadContentAsString();
                        break;
                    case "hidden":
                        // hidden uses the same boolean rules as the lock readers, and any value
                        // other than the four accepted forms throws.
                        result.IsLinked = reader.ReadContentAsBoolean();
                        break;
                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "hlinkClick":
                            result.Crop = ReadHyperlink(reader);
                            break;
                        case "hlinkHover":
                            result.Border = ReadHyperlink(reader);
                            break;
                        case "extLst":
                            result.Color = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a shape's non-visual properties: txBox becomes IsDecorative, spLocks is parsed by
        /// ReadTextShapeLocks, and extLst is kept.
        /// </summary>
        public static ShapeAltText ReadNonVisualShapeProps(XmlReader reader)
        {
            ShapeAltText result = new ShapeAltText();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "txBox":
                        result.IsDecorative = reader.ReadContentAsBoolean();
                        break;
                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "spLocks":
                            result.Flags = ReadTextShapeLocks(reader);
                            break;
                        case "extLst":
                            result.Color = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a connector's non-visual properties. No attributes are read; cxnSpLocks goes
        /// through ReadShapeLocks, and the start and end connection children share ReadShapeIdRef
        /// but fill Primary and Secondary.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 ReadNonVisualConnectorProps(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2 result = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartOptions2();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            // Because the attribute axis is never entered, no MoveToElement is needed. This check
            // returns for any self-closed element, whatever attributes it carries.
            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "cxnSpLocks":
                            result.Flags = ReadShapeLocks(reader);
                            break;
                        case "stCxn":
                            result.Primary = ReadShapeIdRef(reader);
                            break;
                        case "endCxn":
                            result.Secondary = ReadShapeIdRef(reader);
                            break;
                        case "extLst":
                            result.Color = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a picture's non-visual properties: preferRelativeResize becomes IsVisible,
        /// picLocks is parsed by ReadPictureLocks, and extLst is kept.
        /// </summary>
        public static ChartAxisOptions ReadNonVisualPictureProps(XmlReader reader)
        {
            ChartAxisOptions result = new ChartAxisOptions();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "preferRelativeResize":
                        result.IsVisible = reader.ReadContentAsBoolean();
                        break;
                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "picLocks":
                            result.Flags = ReadPictureLocks(reader);
                            break;
                        case "extLst":
                            result.Color = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a group's non-visual properties without looking at attributes: grpSpLocks goes
        /// through ReadGroupShapeLocks and extLst is kept. A self-closed element returns the empty
        /// result.
        /// </summary>
        public static ChartLegendOptions ReadNonVisualGroupProps(XmlReader reader)
        {
            ChartLegendOptions result = new ChartLegendOptions();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "grpSpLocks":
                            result.Flags = ReadGroupShapeLocks(reader);
                            break;

                        case "extLst":
                            result.Color = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();

            return result;
        }
        /// <summary>
        /// Reads a graphic frame's non-visual properties without looking at attributes:
        /// graphicFrameLocks goes through ReadGraphicFrameLocks and extLst is kept.
        /// </summary>
        public static ChartTitleOptions ReadNonVisualGraphicFrameProps(XmlReader reader)
        {
            ChartTitleOptions result = new ChartTitleOptions();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "graphicFrameLocks":
                            result.Flags = ReadGraphicFrameLocks(reader);
                            break;
                        case "extLst":
                            result.Color = ReadExtensionList(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();

            return result;
        }
        /// <summary>
        /// Reads a chart reference: the id attribute is stored as text in Label, and any content is
        /// passed over so the reader ends on the closing tag as the calling loop expects.
        /// </summary>
        public static ChartDataBinding ReadChartReference(XmlReader reader)
        {
            ChartDataBinding result = new ChartDataBinding();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "id":
                        result.Label = reader.ReadContentAsString();
                        break;
                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            // This loop dispatches nothing and only advances. For example, a chart element at
            // depth 3 with one child: Read reaches the child at depth 4, then the closing tag at
            // depth 3 breaks the loop.
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a graphicData element: uri becomes Name, a chart child becomes Binding, and a
        /// slicer child becomes Reference. Both children may appear, each filling its own property,
        /// and a repeated one overwrites the earlier value.
        /// </summary>
        public static ChartSeriesBinding ReadGraphicData(XmlReader reader)
        {
            ChartSeriesBinding result = new ChartSeriesBinding();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "uri":
                        result.Name = reader.ReadContentAsString();
                        break;
                }
            reader.MoveToElement();

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "chart":
                            result.Binding = ReadChartReference(reader);
                            break;


                        // ReadSlicerReference reads only attributes and leaves the reader on the
                        // slicer start tag. Any content it has is then walked by this loop, which
                        // dispatches nested chart or slicer names if they occur.
                        case "slicer":
                            result.Reference = ReadSlicerReference(reader);
                            break;
                    }
                }

                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads only the name attribute of a slicer reference. The text passes through
        /// NewlineEscaper.UnescapeNewlines before being stored as Formula, and no child content is
        /// consumed here.
        /// </summary>
        static ChartFormulaRef ReadSlicerReference(XmlReader reader)
        {
            ChartFormulaRef result = new ChartFormulaRef();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            while (reader.MoveToNextAttribute())
                switch (reader.LocalName)
                {
                    case "name":
                        result.Formula = NewlineEscaper.UnescapeNewlines(reader.ReadContentAsString());
                        break;
                }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a graphic frame without looking at its attributes, keeping only the graphicData
        /// child in Series. Every other child is walked past, although a graphicData nested deeper
        /// would still be dispatched because the loop visits all descendants.
        /// </summary>
        public static ChartSeriesSet ReadGraphicFrame(XmlReader reader)
        {
            ChartSeriesSet result = new ChartSeriesSet();

            if (reader.IsEmptyElement && !reader.HasAttributes)
                return result;

            if (reader.IsEmptyElement)
                return result;

            var depth = reader.Depth;
            bool isRead = false;
            while (isRead || reader.Read())
            {
                isRead = false;
            if (reader.Depth <= depth) { break; }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (reader.LocalName == "graphicData")
                    {
                        // ReadGraphicData consumes the child up to its closing tag, so the next
                        // Read continues with the following sibling or reaches this element's end.
                        result.Series = ReadGraphicData(reader);
                    }
                }


                if (reader.Depth <= depth) { break; }
            }
            reader.MoveToElement();
            return result;
        }
    }
}
