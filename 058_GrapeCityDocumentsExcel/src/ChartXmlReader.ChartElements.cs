/*
 * Reads chart elements from a forward-only XmlReader into model objects, with one static method
 * per element kind. Every method expects the reader on its element's start tag. Attribute-only
 * readers step through the attributes with MoveToNextAttribute and then return to the element.
 * Container readers record the element's Depth and walk its descendants until the depth falls back
 * to that level, passing each child element by LocalName to another reader; for example ReadTitle
 * calls ReadLayout, which calls ReadManualLayout, which calls ReadLayoutTarget and ReadLayoutMode.
 * Matching ignores namespaces, and child names not listed in a switch are passed over.
 */
using System;
using System.Xml;
using System.Runtime.Versioning;
using System.Runtime.CompilerServices;
using System.Xml.Linq;
namespace GrapeCity.Documents.Excel{
    internal partial class ChartXmlReader
    {
        /// <summary>
        /// Collects each pt element below the current element into result.Values in document order.
        /// The reader must sit on the list element's start tag; an empty list element gives a
        /// result with no values.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueList ReadPointList(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueList();
            // An element with neither attributes nor content has nothing to read, so the new
            // default result is returned with the reader left on that element.
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            // This also catches an empty element that does carry attributes; this method never
            // reads attributes, so they are dropped and the default result is returned.
            if (reader.IsEmptyElement)
            {
                return result;
            }
            // Depth of the list element itself. Its descendants are all deeper, so seeing this
            // depth again means the list's end tag has been reached.
            var startDepth = reader.Depth;
            // advanced marks that a child read has already moved the reader onto the next node, so
            // the loop must skip one Read() or it would jump over that node. Nothing in this
            // method sets it.
            var advanced = false;
            // A false from Read() means the input has ended, which also ends the loop.
            while (advanced || reader.Read())
            {
                advanced = false;
                // Stops on the list's end tag so the loop never reads into the parent's later
                // siblings.
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                // Only LocalName is compared, so any namespace prefix is accepted. Nodes with
                // other names get no handling here and are stepped over by the loop's own Read
                // calls.
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "pt")
                {
                    // ReadStringPoint starts on this pt start tag. The loop's next Read continues
                    // from wherever ReadStringPoint leaves the reader.
                    var point = ReadStringPoint(reader);
                    result.Values.Add(point);
                }
                // Checked again after the child read in case that read left the reader back at the
                // list's own depth.
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            // MoveToElement has no effect unless the reader is on an attribute. It keeps the exit
            // state the same as in the attribute-reading methods.
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Builds a multi-level string cache. The value of ptCount goes to Index, each lvl child
        /// becomes one group appended to Groups, and extLst goes to Extensions. For example, a
        /// cache with ptCount val="3" and two lvl children ends with Index from 3 and two groups,
        /// the first lvl first.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueGroupSet ReadMultiLevelStringCache(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.NamedValueGroupSet();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                // Each child element is dispatched by LocalName. Elements not named in the switch
                // fall through, and their inner nodes are walked past by later Read calls.
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "ptCount":
                            // If ptCount appears more than once, the last one wins, because each
                            // assignment replaces the previous value.
                            result.Index = ReadUnsignedIntValue(reader);
                            break;
                        case "lvl":
                            // Each level is read by ReadStringCache, which walks to the lvl end
                            // tag before this loop reads on.
                            var level = ReadStringCache(reader);
                            result.Groups.Add(level);
                            break;
                        case "extLst":
                            result.Extensions = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a multi-level string reference made of an f formula, a multiLvlStrCache and an
        /// extLst, storing them in the ChartText fields Text, Fill and Outline as they stand.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartText ReadMultiLevelStringReference(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartText();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "f":
                            // ReadElementContentAsString consumes the whole f element, including
                            // its end tag, and leaves the reader on the following node. advanced
                            // then makes the loop examine that node without another Read. For
                            // <f>A1:B2</f><multiLvlStrCache>, the reader ends on the
                            // multiLvlStrCache start tag, which the next pass dispatches. An f
                            // element that holds child elements makes this call throw
                            // XmlException.
                            result.Text = reader.ReadElementContentAsString();
                            advanced = true;
                            break;
                        case "multiLvlStrCache":
                            // The nested cache reader walks to its own end tag, so this loop
                            // continues from there with a normal Read.
                            result.Fill = ReadMultiLevelStringCache(reader);
                            break;
                        case "extLst":
                            result.Outline = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a category data source, which may be a multi-level string reference, a number
        /// reference, a number literal, a string reference or a string literal. Each form goes to
        /// its own ChartSeries field, so if several forms appear in one element, all of them are
        /// kept.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeries ReadCategoryDataSource(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartSeries();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "multiLvlStrRef":
                            result.Title = ReadMultiLevelStringReference(reader);
                            break;
                        case "numRef":
                            result.Line = ReadNumberReference(reader);
                            break;
                        // The literal forms reuse the cache readers: numLit goes through
                        // ReadNumberCache and strLit through ReadStringCache.
                        case "numLit":
                            result.Marker = ReadNumberCache(reader);
                            break;
                        case "strRef":
                            result.Label = ReadStringReference(reader);
                            break;
                        case "strLit":
                            result.Tooltip = ReadStringCache(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads series text given either as a strRef reference, stored in Font, or as inline v
        /// text, stored in Caption. If both appear, both are read.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitle ReadSeriesText(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.AxisTitle();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "strRef":
                            result.Font = ReadStringReference(reader);
                            break;
                        case "v":
                            // As with f in ReadMultiLevelStringReference, reading the content
                            // moves past the v end tag, so advanced stops the loop from skipping
                            // the node after it. An empty <v/> gives an empty string.
                            result.Caption = reader.ReadElementContentAsString();
                            advanced = true;
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads only the val attribute into Placement. Child nodes are not consumed, and a missing
        /// val leaves Placement at its default.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.LabelPlacementOptions ReadLayoutTarget(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.LabelPlacementOptions();
            // With no attributes there is nothing to parse, so the default result is returned and
            // the reader stays on the element.
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            // MoveToNextAttribute starts from the element and visits each attribute once.
            // Attribute names other than val are ignored.
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    // Enum.Parse is case-sensitive and accepts a member name or a numeric string.
                    // A numeric string is converted even if it matches no named member, and any
                    // other text throws ArgumentException.
                    result.Placement = (GrapeCity.Documents.Excel.Drawing.OOModels.LayoutTarget)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.LayoutTarget), reader.ReadContentAsString());
                }
            }
            // Brings the reader back from the last attribute to the element, so the caller's Depth
            // checks and Read calls continue from the element node.
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Same attribute pattern as ReadLayoutTarget, parsing val into a DimensionMode stored in
        /// Unit. ReadManualLayout uses it for each of xMode, yMode, wMode and hMode.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ScaleOptions ReadLayoutMode(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ScaleOptions();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    // The same Enum.Parse rules apply: exact, case-sensitive names or numbers
                    // only, and ArgumentException otherwise.
                    result.Unit = (GrapeCity.Documents.Excel.Drawing.OOModels.DimensionMode)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.DimensionMode), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a manual layout. layoutTarget and the four mode elements go through the attribute
        /// readers, the four numbers x, y, w and h go through ReadDoubleValue, and extLst goes
        /// through ReadExtensionContainer. Each element has its own PlotArea field, so swapping two
        /// case labels would swap layout values without any error.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.PlotArea ReadManualLayout(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.PlotArea();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "layoutTarget":
                            // ReadLayoutTarget leaves the reader on the layoutTarget element
                            // itself. For an empty layoutTarget, the next Read moves straight to
                            // its sibling.
                            result.Layout = ReadLayoutTarget(reader);
                            break;
                        case "xMode":
                            // xMode and yMode both use ReadLayoutMode, so they accept the same
                            // DimensionMode names; only the target field differs.
                            result.Frame = ReadLayoutMode(reader);
                            break;
                        case "yMode":
                            result.Grid = ReadLayoutMode(reader);
                            break;
                        case "wMode":
                            result.Wall = ReadLayoutMode(reader);
                            break;
                        case "hMode":
                            result.Floor = ReadLayoutMode(reader);
                            break;
                        case "x":
                            // x, y, w and h each hold a single number read by ReadDoubleValue. A
                            // repeated element replaces the earlier value.
                            result.LineStyle = ReadDoubleValue(reader);
                            break;
                        case "y":
                            result.BarStyle = ReadDoubleValue(reader);
                            break;
                        case "w":
                            result.Ribbon = ReadDoubleValue(reader);
                            break;
                        case "h":
                            result.Shadow = ReadDoubleValue(reader);
                            break;
                        case "extLst":
                            result.Geometry = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Wraps an optional manualLayout and extLst. A layout element with no children returns
        /// early, leaving Body and Format at their defaults.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions ReadLayout(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.LegendOptions();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "manualLayout":
                            // ReadManualLayout runs its own depth loop and stops on the
                            // manualLayout end tag, one level below this loop's start depth, so
                            // this loop goes on.
                            result.Body = ReadManualLayout(reader);
                            break;
                        case "extLst":
                            result.Format = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a title in two stages over the same element: first its pos, align and overlay
        /// attributes, then its tx, layout, overlay, spPr, txPr and extLst children.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries ReadTitle(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.DataSeries();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            // The attributes are read before any Read() call, while the reader still sits on the
            // title start tag.
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "pos":
                        // pos and align are parsed with Enum.Parse, so unknown text throws
                        // ArgumentException and stops the whole title read.
                        result.ArrowType = (GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelAnchor)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelAnchor), reader.ReadContentAsString());
                        break;
                    case "align":
                        result.Alignment = (GrapeCity.Documents.Excel.Drawing.OOModels.ScaleAnchor)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.ScaleAnchor), reader.ReadContentAsString());
                        break;
                    case "overlay":
                        // ReadContentAsBoolean accepts xs:boolean text (true, false, 1 or 0) and
                        // throws on anything else. The resulting bool is then cast to BoolFlag.
                        result.Geometry = (GrapeCity.Documents.Excel.Drawing.OOModels.BoolFlag)reader.ReadContentAsBoolean();
                        break;
                }
            }
            // This must come before the IsEmptyElement test and before startDepth is recorded.
            // After the attribute loop the reader is on an attribute node, whose IsEmptyElement is
            // false and whose Depth is one more than the element's.
            reader.MoveToElement();
            // An empty title that has attributes ends here, after those attributes have been
            // stored.
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "tx":
                            // tx is read through ReadStringDataSource, the same reader
                            // ReadDataLabel uses for its tx child.
                            result.Position = ReadStringDataSource(reader);
                            break;
                        case "layout":
                            // ReadLayout in turn calls ReadManualLayout, so a title's manual
                            // layout is read three calls deep.
                            result.Legend = ReadLayout(reader);
                            break;
                        // Both the overlay attribute and an overlay child write Geometry. The
                        // child is read later, so for <title overlay="1"><overlay
                        // val="0"/></title> the final Geometry comes from the child.
                        case "overlay":
                            result.Geometry = ReadBoolValue(reader);
                            break;
                        case "spPr":
                            result.Transform = ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            result.Outline = ReadTextBody2(reader);
                            break;
                        case "extLst":
                            result.Format = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses the val attribute as sbyte, so only -128 to 127 fit. val="-20" gives -20,
        /// val="200" throws OverflowException, and text such as "abc" throws FormatException.
        /// Without val, the default Value is kept.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.SByteValue ReadRotationX(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.SByteValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = sbyte.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Same pattern with ushort, which accepts 0 to 65535. val="100" parses, while val="-1"
        /// throws OverflowException.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.UShortPercentValue ReadHeightPercent(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.UShortPercentValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = ushort.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Also parses val as ushort, with the same 0 to 65535 range and the same exceptions as
        /// ReadHeightPercent.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.UShortZeroValue ReadRotationY(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.UShortZeroValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = ushort.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Same ushort parsing into UShortHundredValue. A missing val keeps the new object's
        /// default Value.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.UShortHundredValue ReadDepthPercent(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.UShortHundredValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = ushort.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses val as byte, 0 to 255. val="30" gives 30, and val="256" throws OverflowException.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ByteThirtyValue ReadPerspective(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ByteThirtyValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = byte.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads 3D view settings. rotX, hPercent, rotY, depthPercent and perspective each go
        /// through their own typed reader, so each value's accepted range comes from that reader's
        /// integer type; rAngAx goes through ReadBoolValue.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ShapeStyle ReadView3D(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ShapeStyle();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "rotX":
                            // For these assigned fields, a child that appears twice is read twice
                            // and the later value replaces the earlier one.
                            result.Opacity = ReadRotationX(reader);
                            break;
                        case "hPercent":
                            result.Width = ReadHeightPercent(reader);
                            break;
                        case "rotY":
                            result.Height = ReadRotationY(reader);
                            break;
                        case "depthPercent":
                            result.Rotation = ReadDepthPercent(reader);
                            break;
                        case "rAngAx":
                            result.Geometry = ReadBoolValue(reader);
                            break;
                        case "perspective":
                            // ReadPerspective's byte parse means a perspective above 255 throws,
                            // and the exception escapes this method.
                            result.Depth = ReadPerspective(reader);
                            break;
                        case "extLst":
                            result.Format = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a surface element: thickness through ReadUnsignedIntValue, plus spPr,
        /// pictureOptions and extLst, each into a separate TextBox2 field.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.TextBox2 ReadSurface(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.TextBox2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "thickness":
                            result.Paragraph = ReadUnsignedIntValue(reader);
                            break;
                        case "spPr":
                            result.Transform = ReadShapeProperties2(reader);
                            break;
                        case "pictureOptions":
                            // ReadPictureOptions reads the nested element and leaves the reader at
                            // or inside it, so this loop's depth check still governs where reading
                            // stops.
                            result.Hyperlink = ReadPictureOptions(reader);
                            break;
                        case "extLst":
                            result.Format = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a data table's four show flags through ReadBoolValue, plus spPr, txPr and extLst,
        /// each into a separate Picture2 field.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.Picture2 ReadDataTable(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.Picture2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "showHorzBorder":
                            // The four border and key flags go to four distinct fields, so their
                            // order in the document does not matter.
                            result.Geometry = ReadBoolValue(reader);
                            break;
                        case "showVertBorder":
                            result.LineGeometry = ReadBoolValue(reader);
                            break;
                        case "showOutline":
                            result.ShapeGeometry = ReadBoolValue(reader);
                            break;
                        case "showKeys":
                            result.EffectGeometry = ReadBoolValue(reader);
                            break;
                        case "spPr":
                            result.Transform = ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            result.Outline = ReadTextBody2(reader);
                            break;
                        case "extLst":
                            result.Format = ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// General ushort val reader, with the same 0 to 65535 range and the same exceptions as the
        /// other ushort readers.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ShadowBlurValue ReadUnsignedShortValue(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ShadowBlurValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = ushort.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// General sbyte val reader for -128 to 127. For example, val="-50" gives -50.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.SByteZeroValue ReadSignedByteValue(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.SByteZeroValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = sbyte.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses val as a Bar3DShape name through Enum.Parse, with the same case-sensitive
        /// matching and ArgumentException on unknown text as ReadLayoutTarget.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.BoxShapeOption ReadFanValue(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.BoxShapeOption();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Shape = (GrapeCity.Documents.Excel.Drawing.OOModels.Bar3DShape)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.Bar3DShape), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses val as uint, 0 to 4294967295. A negative number such as -5 throws
        /// OverflowException.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.UIntHundredValue ReadUnsignedIntValue2(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.UIntHundredValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses val into a SizeTarget stored in Area, under the same Enum.Parse rules as the
        /// other enum readers.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.FillAreaOption ReadEnumValueElement(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.FillAreaOption();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Area = (GrapeCity.Documents.Excel.Drawing.OOModels.SizeTarget)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.SizeTarget), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Another ushort val reader, storing into UShortNoneValue. A missing val keeps the
        /// default.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.UShortNoneValue ReadUnsignedShortElement(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.UShortNoneValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = ushort.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// byte val reader for 0 to 255, storing into ByteTenValue. For example, val="10" gives 10.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ByteTenValue ReadUnsignedByteValue(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ByteTenValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = byte.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses val into a ValueSourceType stored in Mode, under the same Enum.Parse rules.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.AutoModeOption ReadEnumValueA(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.AutoModeOption();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Mode = (GrapeCity.Documents.Excel.Drawing.OOModels.ValueSourceType)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.ValueSourceType), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Collects the value of each secondPiePt child, read by ReadUnsignedIntValue, into Items
        /// in document order; other children are passed over. For two children with val 3 and val
        /// 4, Items ends with two entries, the one for 3 first.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ItemList ReadSecondPiePoints(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ItemList();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element && reader.LocalName == "secondPiePt")
                {
                    // Each match is added, not assigned, so repeated secondPiePt elements all
                    // appear in Items.
                    var pointIndex = ReadUnsignedIntValue(reader);
                    result.Items.Add(pointIndex);
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// ushort val reader into UShortSeventyFiveValue, with the same range and failure rules as
        /// the other ushort readers.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.UShortSeventyFiveValue ReadChartIndex(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.UShortSeventyFiveValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Value = ushort.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads a number format from attributes only: the formatCode text goes to Name unchanged,
        /// and sourceLinked goes to Visible.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.FlaggedText ReadNumberFormat(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.FlaggedText();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "formatCode":
                        result.Name = reader.ReadContentAsString();
                        break;
                    case "sourceLinked":
                        // sourceLinked="1" and "true" both give true. Text that is not an
                        // xs:boolean makes ReadContentAsBoolean throw.
                        result.Visible = reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses val into a TextAlignment2 stored in Inner, under the same Enum.Parse rules.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.Wrapper ReadEnumValueB(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.Wrapper();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Inner = (GrapeCity.Documents.Excel.Drawing.OOModels.TextAlignment2)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.TextAlignment2), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Parses val into a DataLabelPosition2 stored in Marker. ReadDataLabel and ReadDataLabels
        /// both use it for their dLblPos child.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.MarkerRef ReadDataLabelPosition(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.MarkerRef();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    result.Marker = (GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelPosition2)System.Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.DataLabelPosition2), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads one data label: idx, delete, layout, tx, numFmt, spPr, txPr, dLblPos, the six show
        /// flags, separator and extLst, each into its own GroupShape field. ReadDataLabels calls it
        /// once per dLbl child.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape ReadDataLabel(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.GroupShape();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "idx":
                            // idx goes through the same ReadUnsignedIntValue reader that ptCount
                            // and secondPiePt use.
                            result.Paragraph = ReadUnsignedIntValue(reader);
                            break;
                        case "delete":
                            result.Geometry = ReadBoolValue(reader);
                            break;
                        case "layout":
                            result.Legend = ReadLayout(reader);
                            break;
                        case "tx":
                            result.Position = ReadStringDataSource(reader);
                            break;
                        case "numFmt":
                            result.TextBody = ReadNumberFormat(reader);
                            break;
                        case "spPr":
                            result.Transform = ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            result.Outline = ReadTextBody2(reader);
                            break;
                        case "dLblPos":
                            result.Marker = ReadDataLabelPosition(reader);
                            break;
                        case "showLegendKey":
                            result.Fill = ReadBoolValue(reader);
                            break;
                        case "showVal":
                            result.Line = ReadBoolValue(reader);
                            break;
                        case "showCatName":
                            result.Shadow = ReadBoolValue(reader);
                            break;
                        case "showSerName":
                            result.Glow = ReadBoolValue(reader);
                            break;
                        case "showPercent":
                            result.SoftEdge = ReadBoolValue(reader);
                            break;
                        case "showBubbleSize":
                            result.Effect = ReadBoolValue(reader);
                            break;
                        case "separator":
                            // separator may come as an empty element or with text content. The
                            // empty form is passed to ReadStringValue and advanced stays false, so
                            // the loop's own Read moves on. The text form is consumed by
                            // ReadElementContentAsString, which also passes the end tag, so
                            // advanced is set; <separator>; </separator> gives "; ".
                            if (reader.IsEmptyElement)
                            {
                                result.Name = ReadStringValue(reader);
                                break;
                            }
                            result.Name = reader.ReadElementContentAsString();
                            advanced = true;
                            break;
                        case "extLst":
                            // Here extLst goes to ReadChartExtensions, unlike the
                            // ReadExtensionContainer used by most readers in this file.
                            result.GlowPart = ReadChartExtensions(reader);
                            break;

                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
        /// <summary>
        /// Reads the data labels of a group. Each dLbl child is read by ReadDataLabel and appended
        /// to Children in document order, while the remaining children set fields of the ChartGroup
        /// itself.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup ReadDataLabels(System.Xml.XmlReader reader)
        {
            var result = new GrapeCity.Documents.Excel.Drawing.OOModels.ChartGroup();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            var startDepth = reader.Depth;
            var advanced = false;
            while (advanced || reader.Read())
            {
                advanced = false;
                if (reader.Depth <= startDepth)
                {
                    break;
                }
                if (reader.NodeType == System.Xml.XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "dLbl":
                            // Appending keeps every dLbl, including two with the same idx; nothing
                            // here merges them.
                            result.Children.Add(ReadDataLabel(reader));
                            break;
                        case "delete":
                            result.Geometry = ReadBoolValue(reader);
                            break;
                        case "numFmt":
                            result.TextBody = ReadNumberFormat(reader);
                            break;
                        case "spPr":
                            result.Transform = ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            result.Outline = ReadTextBody2(reader);
                            break;
                        case "dLblPos":
                            result.Marker = ReadDataLabelPosition(reader);
                            break;
                        case "showLegendKey":
                            result.Fill = ReadBoolValue(reader);
                            break;
                        case "showVal":
                            result.Line = ReadBoolValue(reader);
                            break;
                        case "showCatName":
                            result.Shadow = ReadBoolValue(reader);
                            break;
                        case "showSerName":
                            result.Glow = ReadBoolValue(reader);
                            break;
                        case "showPercent":
                            result.SoftEdge = ReadBoolValue(reader);
                            break;
                        case "showBubbleSize":
                            result.Effect = ReadBoolValue(reader);
                            break;
                        // Same two-form handling of separator as in ReadDataLabel, including
                        // setting advanced only for the text form.
                        case "separator":
                            if (reader.IsEmptyElement)
                            {
                                result.Name = ReadStringValue(reader);
                                break;
                            }
                            result.Name = reader.ReadElementContentAsString();
                            advanced = true;
                            break;
                        case "showLeaderLines":
                            result.Shape = ReadBoolValue(reader);
                            break;
                        case "leaderLines":
                            // leaderLines is read by ReadChartLines, which walks the nested
                            // element before this loop continues.
                            result.SoftEdgeLayer = ReadChartLines(reader);
                            break;
                        case "extLst":
                            // Here extLst goes to ReadExtensionsWithFlag, a different reader from
                            // the one ReadDataLabel uses for the same name.
                            result.Reflection = ReadExtensionsWithFlag(reader);
                            break;

                    }
                }
                if (reader.Depth <= startDepth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }
    }
}
