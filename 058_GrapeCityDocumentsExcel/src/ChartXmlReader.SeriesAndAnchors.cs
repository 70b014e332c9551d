/*
 * Reads chart and drawing XML into model objects through static methods that share one XmlReader,
 * each called with the reader on the start tag of the element it owns. Each method returns a fresh
 * object at once for an empty element. Otherwise it loops with Read until the depth drops back to
 * that element's own depth, sending each child element by local name either to another reader
 * method or to a direct content read. A nested reader method ends on its child's closing tag, so
 * the caller's next Read moves on. A direct content read has already moved past the child, so the
 * skipRead flag suppresses one Read. Collection readers such as ReadCategoryFilters,
 * ReadDataLabelFieldTable, ReadDrawingAnchors and ReadColorDefinition call the single-item readers
 * here once per matching child and gather the results.
 */
using System;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
    partial class ChartXmlReader
    {
        /// <summary>
        /// Builds a LegendEntryText whose Text is the string content of an sqref child. The reader
        /// must start on the parent element's start tag. If no sqref is present, Text keeps
        /// whatever value a new LegendEntryText gives it.
        /// </summary>
        public static LegendEntryText ReadDataValidationRanges(XmlReader xr)
        {
            var value = new LegendEntryText();
            // An empty element has no children, so the new object is returned with the reader
            // still on that element, and the caller's next Read moves past it.
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            // An empty element that does have attributes also returns here, because no attributes
            // are read by this method.
            if (xr.IsEmptyElement)
                return value;
            // The parent's depth is where the loop stops: children sit at innerDepth + 1, and the
            // parent's closing tag is back at innerDepth. For <a><sqref>B2</sqref></a> with a at
            // depth 1, sqref is read at depth 2 and the loop ends on </a> at depth 1.
            var innerDepth = xr.Depth;
            // Set after a content read that has already advanced the reader, so the loop condition
            // skips one Read and the node now under the reader is not passed over.
            bool skipRead = false;
            // Read runs only when the previous pass did not advance the reader itself. Read
            // returning false at the end of input also ends the loop.
            while (skipRead || xr.Read())
            {
                skipRead = false;
                // Being back at innerDepth means the reader is on the parent's closing tag and
                // every child has been seen.
                if (xr.Depth <= innerDepth)
                    break;
                // Only the local name is compared, so any namespace prefix is accepted. Unknown
                // children are not skipped but read node by node, so an sqref nested deeper inside
                // another child also matches.
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="sqref")
                {
                    // ReadElementContentAsString consumes the whole sqref element and leaves the
                    // reader on the next node, which may be a sibling or the parent's closing tag.
                    // Calling Read again here would step over that node.
                    value.Text = xr.ReadElementContentAsString();
                    skipRead = true;
                }
                // After a content read the reader can already be on the parent's closing tag, so
                // the depth is checked again before another pass.
                if (xr.Depth <= innerDepth)
                    break;
            }
            // MoveToElement only changes the position when the reader is on an attribute. After
            // the loop the reader stays on the node where it stopped.
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Uses the same loop as ReadDataValidationRanges, producing a DataLabelText from an sqref
        /// child. Each sqref overwrites Text, so the last one in the element wins.
        /// </summary>
        public static DataLabelText ReadConditionalFormatRanges(XmlReader xr)
        {
            var value = new DataLabelText();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="sqref")
                {
                    value.Text = xr.ReadElementContentAsString();
                    skipRead = true;
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Passes a tx child to ReadStringDataSource and stores the result in Target of a new
        /// ShapeReference.
        /// </summary>
        public static ShapeReference ReadTextBody(XmlReader xr)
        {
            var value = new ShapeReference();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="tx")
                {
                    // No skipRead is set here. The nested reader returns on the tx closing tag, or
                    // on tx itself when tx is empty, so the loop's next Read reaches the following
                    // sibling.
                    value.Target = ReadStringDataSource(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Passes a cat child to ReadCategoryDataSource and stores the result in Options. Other
        /// children are read through without effect.
        /// </summary>
        public static OptionsWrapper ReadCategoryAxisData(XmlReader xr)
        {
            var value = new OptionsWrapper();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="cat")
                {
                    // Each cat child replaces Options, so only the last one found is kept.
                    value.Options = ReadCategoryDataSource(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Parses each ser child with ReadBarSeries into Binding. Every ser replaces the previous
        /// result, so only the last ser in the element is kept.
        /// </summary>
        public static AxisBinding ReadBarSeries2(XmlReader xr)
        {
            var value = new AxisBinding();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.Binding = ReadBarSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Same loop for a ser child parsed by ReadLineSeries and stored in Marker; the last ser
        /// wins.
        /// </summary>
        public static MarkerOptions ReadLineSeries2(XmlReader xr)
        {
            var value = new MarkerOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.Marker = ReadLineSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// The ser child here is parsed by ReadScatterSeries and stored in Point; the last ser
        /// wins.
        /// </summary>
        public static DataPointOptions ReadPieSeries2(XmlReader xr)
        {
            var value = new DataPointOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.Point = ReadScatterSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// The ser child is parsed by ReadBarPictureSeries and stored in Label. The return and
        /// created type is written with its full namespace.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.LabelOptions ReadAreaSeries2(XmlReader xr)
        {
            var value = new GrapeCity.Documents.Excel.Drawing.OOModels.LabelOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.Label = ReadBarPictureSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// The ser child is parsed by ReadPieSeries and stored in Trendline; repeated ser children
        /// overwrite it.
        /// </summary>
        public static TrendlineOptions ReadScatterSeries2(XmlReader xr)
        {
            var value = new TrendlineOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.Trendline = ReadPieSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// The ser child is parsed by ReadBubbleSeries and stored in ErrorBar; repeated ser
        /// children overwrite it.
        /// </summary>
        public static ErrorBarOptions ReadRadarSeries2(XmlReader xr)
        {
            var value = new ErrorBarOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.ErrorBar = ReadBubbleSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// The ser child is parsed by ReadAreaSeries and stored in DropLine; repeated ser children
        /// overwrite it.
        /// </summary>
        public static DropLineOptions ReadBubbleSeries2(XmlReader xr)
        {
            var value = new DropLineOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.DropLine = ReadAreaSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// The ser child is parsed by ReadRadarSeries and stored in SeriesLines; repeated ser
        /// children overwrite it.
        /// </summary>
        public static SeriesLinesOptions ReadSurfaceSeries(XmlReader xr)
        {
            var value = new SeriesLinesOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="ser")
                {
                    value.SeriesLines = ReadRadarSeries(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads a formula together with its cached strings. The text of an f child goes to
        /// Formula, and a dlblRangeCache child is parsed by ReadStringCache into FormulaSettings.
        /// Either child may be missing, in which case its property keeps its initial value.
        /// </summary>
        public static FormulaHolder ReadSeriesTextRef(XmlReader xr)
        {
            var value = new FormulaHolder();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "f":
                            // Only this case sets skipRead. The content read has already moved
                            // past the f element, while ReadStringCache stops on its own closing
                            // tag.
                            value.Formula = xr.ReadElementContentAsString();
                            skipRead = true;
                            break;
                        case "dlblRangeCache":
                            // The reader is handed to ReadStringCache on the dlblRangeCache start
                            // tag, and the loop resumes with Read afterwards.
                            value.FormulaSettings = ReadStringCache(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Fills one SeriesStyle; ReadCategoryFilters calls it once for each
        /// categoryFilterException element. Children can appear in any order. Each one writes its
        /// own property, and a repeated child overwrites the earlier value.
        /// </summary>
        public static SeriesStyle ReadDataPoint3(XmlReader xr)
        {
            var value = new SeriesStyle();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "sqref":
                            // sqref is the only child read directly as text, so it is the only
                            // case here that needs skipRead.
                            value.Name = xr.ReadElementContentAsString();
                            skipRead = true;
                            break;
                        case "spPr":
                            // The remaining cases pass the reader, positioned on the child's start
                            // tag, to a dedicated reader method and let the loop's Read continue
                            // from wherever that method stops.
                            value.Fill = ReadShapeProperties2(xr);
                            break;
                        case "explosion":
                            value.Axis = ReadUnsignedIntValue(xr);
                            break;
                        case "invertIfNegative":
                            value.Format = ReadBoolValue(xr);
                            break;
                        case "bubble3D":
                            value.Outline = ReadBoolValue(xr);
                            break;
                        case "marker":
                            value.StyleLayout = ReadMarker(xr);
                            break;
                        case "dLbl":
                            value.StyleEffects = ReadDataLabel(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Collects one SeriesStyle per categoryFilterException child, in document order.
        /// Duplicates are kept as separate entries. An element with no such child returns a
        /// SeriesStyleList with nothing added.
        /// </summary>
        public static SeriesStyleList ReadCategoryFilters(XmlReader xr)
        {
            var value = new SeriesStyleList();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="categoryFilterException")
                {
                    // ReadDataPoint3 ends on the child's closing tag, so the next Read reaches the
                    // next sibling. Those children are not matched here because their local names
                    // differ.
                    value.SeriesStyles.Add(ReadDataPoint3(xr));
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads one dlblFTEntry. The text of txfldGUID goes to SheetName, the text of f goes to
        /// Address, and a dlblFieldTableCache child is parsed by ReadStringCache into Cache.
        /// </summary>
        public static DataPointReference ReadDataLabelFieldRef(XmlReader xr)
        {
            var value = new DataPointReference();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "txfldGUID":
                            // Both text cases set skipRead for the same reason: the content read
                            // already leaves the reader past the element.
                            value.SheetName = xr.ReadElementContentAsString();
                            skipRead = true;
                            break;
                        case "f":
                            value.Address = xr.ReadElementContentAsString();
                            skipRead = true;
                            break;
                        case "dlblFieldTableCache":
                            value.Cache = ReadStringCache(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Builds a ReferenceList from dlblFTEntry children, appended in document order through
        /// ReadDataLabelFieldRef, plus an optional dumy flag.
        /// </summary>
        public static ReferenceList ReadDataLabelFieldTable(XmlReader xr)
        {
            var value = new ReferenceList();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "dlblFTEntry":
                            value.References.Add(ReadDataLabelFieldRef(xr));
                            break;
                        case "dumy":
                            // ReadElementContentAsBoolean accepts the XML Schema forms true,
                            // false, 1 and 0 and throws for any other text. So a dumy holding yes
                            // ends the whole read with an exception.
                            value.IsCached = xr.ReadElementContentAsBoolean();
                            skipRead = true;
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Maps five drop-zone children to FlagSet booleans via ReadBoolValue. A child that is
        /// absent leaves its flag at its initial value. Order does not matter, and a repeated child
        /// overwrites the earlier value.
        /// </summary>
        public static FlagSet ReadPivotDropZones(XmlReader xr)
        {
            var value = new FlagSet();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "dropZoneFilter":
                            value.IsVisible = ReadBoolValue(xr);
                            break;
                        case "dropZoneCategories":
                            value.IsLocked = ReadBoolValue(xr);
                            break;
                        case "dropZoneData":
                            value.IsHidden = ReadBoolValue(xr);
                            break;
                        case "dropZoneSeries":
                            value.IsSelected = ReadBoolValue(xr);
                            break;
                        case "dropZonesVisible":
                            value.IsEnabled = ReadBoolValue(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads a showExpandCollapseFieldButtons child through ReadBoolValue into Flag. Any other
        /// child leaves the BoolHolder unchanged.
        /// </summary>
        public static BoolHolder ReadExpandCollapseButtons(XmlReader xr)
        {
            var value = new BoolHolder();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="showExpandCollapseFieldButtons")
                {
                    value.Flag = ReadBoolValue(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads a dispNaAsBlank child through ReadBoolValue into Flag. The last such child wins.
        /// </summary>
        public static FlagHolder ReadDisplayNaAsBlank(XmlReader xr)
        {
            var value = new FlagHolder();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element && xr.LocalName =="dispNaAsBlank")
                {
                    value.Flag = ReadBoolValue(xr);
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Unlike the child-only readers, this one reads attributes first: macro into Name and
        /// fPublished into IsHidden. It then reads the nvGraphicFramePr and xfrm children into
        /// Title and Fill.
        /// </summary>
        public static ChartSeriesOptions ReadOleObjectShape(XmlReader xr)
        {
            var value = new ChartSeriesOptions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            // MoveToNextAttribute walks the attributes in order and returns false after the last
            // one. Attributes not named in the switch are left unread.
            while (xr.MoveToNextAttribute())
            {
                switch(xr.LocalName)
                {
                    case "macro":
                        value.Name = xr.ReadContentAsString();
                        break;
                    case "fPublished":
                        // ReadContentAsBoolean on the attribute value accepts true, false, 1 or 0
                        // and throws on any other text.
                        value.IsHidden = xr.ReadContentAsBoolean();
                        break;
                }
            }
            // The reader must return to the element before IsEmptyElement is checked. While it is
            // on an attribute, IsEmptyElement reports false, so an empty element with attributes
            // would be treated as having content and the loop would read into the following nodes.
            xr.MoveToElement();
            // This check covers empty elements that have attributes. The check above returns
            // before any attribute work when there are none.
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "nvGraphicFramePr":
                            value.Title = ReadGraphicFrameProperties(xr);
                            break;
                        case "xfrm":
                            value.Fill = ReadTransform2D(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads cNvPr through ReadNonVisualDrawingProps into Stroke and cNvGraphicFramePr through
        /// ReadNonVisualGraphicFrameProps into Shadow.
        /// </summary>
        public static StrokeFormat ReadGraphicFrameProperties(XmlReader xr)
        {
            var value = new StrokeFormat();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "cNvPr":
                            value.Stroke = ReadNonVisualDrawingProps(xr);
                            break;
                        case "cNvGraphicFramePr":
                            value.Shadow = ReadNonVisualGraphicFrameProps(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads x and y children as doubles into Width and Height. ReadRelativeSizeAnchor and
        /// ReadAbsoluteSizeAnchor use it for their from and to positions.
        /// </summary>
        public static Dimensions ReadChartPoint(XmlReader xr)
        {
            var value = new Dimensions();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "x":
                            // ReadElementContentAsDouble parses with XML number rules, not the
                            // current culture. So 0.5 reads as 0.5 on every locale, and 0,5
                            // throws. The reader ends past the element, hence skipRead.
                            value.Width = xr.ReadElementContentAsDouble();
                            skipRead = true;
                            break;
                        case "y":
                            value.Height = xr.ReadElementContentAsDouble();
                            skipRead = true;
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads one relSizeAnchor: the from and to positions through ReadChartPoint, plus
        /// whichever shape child is present. Each shape kind has its own nested reader, and some
        /// results are assigned through an AnchoredShape cast of the value.
        /// </summary>
        public static RangeSegment ReadRelativeSizeAnchor(XmlReader xr)
        {
            var value = new RangeSegment();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "from":
                            value.Geometry = ReadChartPoint(xr);
                            break;
                        case "to":
                            value.Connector = ReadChartPoint(xr);
                            break;
                        case "sp":
                            ((AnchoredShape)value).Definition = ReadShape(xr);
                            break;
                        case "grpSp":
                            value.Group = ReadGroupShape(xr);
                            break;
                        case "graphicFrame":
                            ((AnchoredShape)value).Geometry = ReadGraphicFrame2(xr);
                            break;
                        case "cxnSp":
                            ((AnchoredShape)value).Connector = ReadConnector(xr);
                            break;
                        case "pic":
                            value.Chart = ReadPicture(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads one absSizeAnchor: a from position through ReadChartPoint, an ext size through
        /// ReadExtent, and the shape child in whichever of its five forms appears.
        /// </summary>
        public static SizedSegment ReadAbsoluteSizeAnchor(XmlReader xr)
        {
            var value = new SizedSegment();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "from":
                            value.Group = ReadChartPoint(xr);
                            break;
                        case "ext":
                            value.Connector = ReadExtent(xr);
                            break;
                        case "sp":
                            ((AnchoredShape)value).Definition = ReadShape(xr);
                            break;
                        case "grpSp":
                            ((AnchoredShape)value).Group = ReadGroupShape(xr);
                            break;
                        case "graphicFrame":
                            value.Geometry = ReadGraphicFrame2(xr);
                            break;
                        case "cxnSp":
                            ((AnchoredShape)value).Connector = ReadConnector(xr);
                            break;
                        case "pic":
                            value.Chart = ReadPicture(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Splits anchors by kind, appending each relSizeAnchor to RangeSegments and each
        /// absSizeAnchor to SizedSegments in document order. The relative order between the two
        /// kinds is not recorded in either list.
        /// </summary>
        public static SegmentCollection ReadDrawingAnchors(XmlReader xr)
        {
            var value = new SegmentCollection();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "relSizeAnchor":
                            value.RangeSegments.Add(ReadRelativeSizeAnchor(xr));
                            break;
                        case "absSizeAnchor":
                            value.SizedSegments.Add(ReadAbsoluteSizeAnchor(xr));
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads a sequence of color transform children. Each name appends to its own list, so
        /// repeated transforms of one kind are kept in order; for example, two lumMod children add
        /// two entries to Frames.
        /// </summary>
        public static ChartElements ReadColorTransforms(XmlReader xr)
        {
            var value = new ChartElements();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "tint":
                            // Several kinds share a nested reader. tint, shade and alpha use
                            // ReadModifierValue. alphaMod and hueMod use ReadNestedValue. Every
                            // name from sat through blueOff uses ReadStringValue2.
                            value.Areas.Add(ReadModifierValue(xr));
                            break;
                        case "shade":
                            value.Lines.Add(ReadModifierValue(xr));
                            break;
                        case "comp":
                            value.Markers.Add(ReadCompTransform(xr));
                            break;
                        case "inv":
                            value.Labels.Add(ReadInvertTransform(xr));
                            break;
                        case "gray":
                            value.ErrorBars.Add(ReadGrayTransform(xr));
                            break;
                        case "alpha":
                            value.Trendlines.Add(ReadModifierValue(xr));
                            break;
                        case "alphaMod":
                            value.DropLines.Add(ReadNestedValue(xr));
                            break;
                        case "alphaOff":
                            value.Pies.Add(ReadOptionalValue(xr));
                            break;
                        case "hue":
                            value.Bubbles.Add(ReadIntSetting(xr));
                            break;
                        case "hueMod":
                            value.Scatters.Add(ReadNestedValue(xr));
                            break;
                        case "hueOff":
                            value.Radars.Add(ReadIntValue2(xr));
                            break;
                        case "sat":
                            value.Gridlines.Add(ReadStringValue2(xr));
                            break;
                        case "satMod":
                            value.Surfaces.Add(ReadStringValue2(xr));
                            break;
                        case "satOff":
                            value.TickMarks.Add(ReadStringValue2(xr));
                            break;
                        case "lum":
                            value.Ranges.Add(ReadStringValue2(xr));
                            break;
                        case "lumMod":
                            value.Frames.Add(ReadStringValue2(xr));
                            break;
                        case "lumOff":
                            value.Borders.Add(ReadStringValue2(xr));
                            break;
                        case "red":
                            value.Fills.Add(ReadStringValue2(xr));
                            break;
                        case "redMod":
                            value.Shadows.Add(ReadStringValue2(xr));
                            break;
                        case "redOff":
                            value.Glows.Add(ReadStringValue2(xr));
                            break;
                        case "green":
                            value.Reflections.Add(ReadStringValue2(xr));
                            break;
                        case "greenMod":
                            value.Bevels.Add(ReadStringValue2(xr));
                            break;
                        case "greenOff":
                            value.Textures.Add(ReadStringValue2(xr));
                            break;
                        case "blue":
                            value.Patterns.Add(ReadStringValue2(xr));
                            break;
                        case "blueMod":
                            value.Gradients.Add(ReadStringValue2(xr));
                            break;
                        case "blueOff":
                            value.Strokes.Add(ReadStringValue2(xr));
                            break;
                        case "gamma":
                            value.Annotations.Add(ReadGammaTransform(xr));
                            break;
                        case "invGamma":
                            value.Legends.Add(ReadAnyTransform(xr));
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
        /// <summary>
        /// Reads a color element. An id attribute is parsed as an unsigned integer into Version.
        /// Then come color children, variation blocks through ReadColorTransforms, and an extLst
        /// through ReadExtensionList.
        /// </summary>
        public static ChartDataSet ReadColorDefinition(XmlReader xr)
        {
            var value = new ChartDataSet();
            if(xr.IsEmptyElement && !xr.HasAttributes)
                return value;
            while (xr.MoveToNextAttribute())
            {
                switch(xr.LocalName)
                {
                    case "meth":
                        // meth is recognized, but its value is not stored.
                        break;
                    case "id":
                        // uint.Parse throws for text that is not an unsigned integer or is out of
                        // range, such as -1 or 4294967296, and that ends the whole read.
                        value.Version = uint.Parse(xr.ReadContentAsString());
                        break;
                }
            }
            // As in ReadOleObjectShape, the reader has to return from the last attribute before
            // IsEmptyElement gives the element's own answer.
            xr.MoveToElement();
            if (xr.IsEmptyElement)
                return value;
            var innerDepth = xr.Depth;
            bool skipRead = false;
            while (skipRead || xr.Read())
            {
                skipRead = false;
                if (xr.Depth <= innerDepth)
                    break;
                if (xr.NodeType == XmlNodeType.Element)
                {
                    switch(xr.LocalName)
                    {
                        case "scrgbClr":
                            value.Rows.Add(ReadRgbColor(xr));
                            break;
                        case "srgbClr":
                            value.Columns.Add(ReadSpreadsheetColor(xr));
                            break;
                        case "hslClr":
                            value.Merges.Add(ReadHslColor(xr));
                            break;
                        case "sysClr":
                            value.Validations.Add(ReadSystemColor(xr));
                            break;
                        case "schemeClr":
                            value.Hyperlinks.Add(ReadPresetColor(xr));
                            break;
                        case "prstClr":
                            value.Comments.Add(ReadColorModifiers(xr));
                            break;
                        case "variation":
                            // Each variation child is a nested group of transforms.
                            // ReadColorTransforms reads it, and it is kept as a separate
                            // ChartElements entry.
                            value.Elements.Add(ReadColorTransforms(xr));
                            break;
                        case "extLst":
                            // A repeated extLst replaces Theme, unlike the list-valued children
                            // above, which accumulate.
                            value.Theme = ReadExtensionList(xr);
                            break;
                    }
                    
                }
                if (xr.Depth <= innerDepth)
                    break;
            }
            xr.MoveToElement();
            return value;
        }
    }
}
