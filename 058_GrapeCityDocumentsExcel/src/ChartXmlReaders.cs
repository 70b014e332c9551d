/*
 * Parses the XML of an extended chart part into an in-memory model by recursive descent.
 * ReadChartSpace walks the root element and hands each known child to a dedicated reader. That
 * reader calls readers for its own children, down to leaf readers that only pick up attributes.
 * The readers share one XmlReader and follow one cursor contract: a reader starts on its start
 * element, reads attributes with MoveToNextAttribute, returns to the element with MoveToElement,
 * then reads forward until the depth falls back to the element's own depth, skipping unknown
 * elements. Shapes, text bodies, colours and extension lists go to ChartXmlReader. After the tree
 * is read, ApplySeriesColors and BuildColorMap link each series to its data set.
 */
namespace GrapeCity.Documents.Excel
{
    using System;
    using System.Collections.Generic;
    using System.Xml;
    using GrapeCity.Documents.Excel.Drawing.OOModels;

    /// <summary>
    /// Holds only static readers and no fields, so the only thing passed from one reader to the
    /// next is the position of the shared XmlReader; the caller must not move it between a reader's
    /// return and the caller's next Read.
    /// </summary>
    internal class ChartXmlReaders
    {
        // Methods
        public static FlaggedText ReadNumberFormat(XmlReader reader)
        {
            FlaggedText numberFormat = new FlaggedText();
            // An empty element with no attributes has nothing to read, so the new object comes
            // back with its defaults and the reader stays on the element. HasAttributes also
            // counts xmlns declarations, so an empty element that only declares a namespace goes
            // on to the attribute loop, which then matches nothing.
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return numberFormat;
            }
            // MoveToNextAttribute visits the attributes in document order and returns false after
            // the last one, leaving the reader on that last attribute. Attribute names that match
            // no case are passed over.
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "formatCode":
                        // ReadContentAsString on an attribute returns its value with entities
                        // already expanded, so a formatCode written as 0.0&quot;%&quot; arrives as
                        // 0.0"%".
                        numberFormat.Name = reader.ReadContentAsString();
                        break;
                    case "sourceLinked":
                        numberFormat.Visible = reader.ReadContentAsBoolean();
                        break;
                }
            }
            // Puts the reader back on the owning element so that the caller's Depth and
            // IsEmptyElement tests refer to the element and not to its last attribute.
            reader.MoveToElement();
            return numberFormat;
        }

        /// <summary>
        /// Reads a three-colour scale. The minColor, midColor and maxColor children each go through
        /// ChartXmlReader.ReadSolidFill and land in Left, Right and Bottom of the EdgeBorders. A
        /// missing child leaves its slot at the default of a new EdgeBorders.
        /// </summary>
        public static EdgeBorders ReadColorScale(XmlReader reader)
        {
            EdgeBorders colors = new EdgeBorders();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return colors;
            }
            // No attributes are read in this reader, so an empty element ends here whether or not
            // it has attributes, just as it does at the first guard.
            if (reader.IsEmptyElement)
            {
                return colors;
            }
            // The element's own depth is the stop mark. For a colour scale at depth 4, its
            // children sit at depth 5, their contents deeper, and the end tag comes back at depth
            // 4, which ends the loop.
            int depth = reader.Depth;
            while (reader.Read())
            {
                // Fires on this element's end tag. A non-empty element with no child nodes reaches
                // that end tag on the first Read.
                if (reader.Depth <= depth)
                {
                    break;
                }
                // Only elements are dispatched. Text, whitespace, comments and the end tags of
                // children fall through to the next Read.
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // Matching uses LocalName, so the namespace prefix is ignored. An element of
                    // that local name from any namespace is read the same way.
                    switch (reader.LocalName)
                    {
                        case "minColor":
                            colors.Left = ChartXmlReader.ReadSolidFill(reader);
                            break;
                        case "midColor":
                            colors.Right = ChartXmlReader.ReadSolidFill(reader);
                            break;
                        case "maxColor":
                            colors.Bottom = ChartXmlReader.ReadSolidFill(reader);
                            break;
                    }
                }
                // A child reader may leave the reader past its own node. Checking again after the
                // switch ends the loop if that node is already this element's end tag, instead of
                // letting another Read step outside the element.
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            // After the loop the reader is on an element or an end tag, where MoveToElement
            // changes nothing. It matters only if a child reader left the reader on an attribute.
            reader.MoveToElement();
            return colors;
        }

        /// <summary>
        /// Fills an IdValuePair from the element's content. A dir child element sets Id through
        /// Enum.Parse on PlotDirection, and a text node sets Value. The data readers use it for
        /// their f and nf children, and ReadFormulaString uses it for f.
        /// </summary>
        public static IdValuePair ReadTextDirection(XmlReader reader)
        {
            IdValuePair text = new IdValuePair();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return text;
            }
            if (reader.IsEmptyElement)
            {
                return text;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "dir"))
                {
                    // Enum.Parse with no ignoreCase argument is case-sensitive. It throws
                    // ArgumentException on a name it does not know, but a digit string parses even
                    // when no member has that number.
                    text.Id = (PlotDirection) Enum.Parse(typeof(PlotDirection), reader.ReadContentAsString());
                }
                // ReadContentAsString joins adjacent text, CDATA and whitespace nodes into one
                // string and stops on the next node that is not text. For <f>Sheet1!$A$2:$A$5</f>,
                // Value becomes Sheet1!$A$2:$A$5 and the reader lands on </f>.
                if (reader.NodeType == XmlNodeType.Text)
                {
                    text.Value = reader.ReadContentAsString();
                }
                // After the text is read the reader is on this element's end tag, back at the stop
                // depth. This check ends the loop there, before another Read would leave the
                // element.
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return text;
        }

        /// <summary>
        /// Reads the val attribute as a uint into Counter.Count. uint.Parse throws FormatException
        /// on non-digits, and OverflowException on a negative value or one above 4294967295.
        /// Without val, Count keeps its default. ReadSeries stores the result for dataId, and
        /// ApplySeriesColors uses Count as the key into the map of data sets.
        /// </summary>
        public static Counter ReadUnsignedValue(XmlReader reader)
        {
            Counter counter = new Counter();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return counter;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    counter.Count = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return counter;
        }

        /// <summary>
        /// Same pattern as ReadUnsignedValue, but val goes into IndexHolder.Index. ReadSeries adds
        /// one IndexHolder per axisId child, so a series with two axisId elements ends with two
        /// entries, in document order.
        /// </summary>
        public static IndexHolder ReadUnsignedSetting(XmlReader reader)
        {
            IndexHolder holder = new IndexHolder();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return holder;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    holder.Index = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return holder;
        }

        /// <summary>
        /// Reads only the idx attribute of a pt element into CategoryItem.Id. The element's content
        /// is left unread, so the caller's loop walks through it next, and its children match no
        /// case there.
        /// </summary>
        public static CategoryItem ReadIndexedUint(XmlReader reader)
        {
            CategoryItem item = new CategoryItem();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return item;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "idx")
                {
                    item.Id = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return item;
        }

        /// <summary>
        /// Reads a string level. ptCount becomes Level as a uint and name becomes FormatCode as
        /// text, then each pt child is appended to Items through ReadIndexedUint. Items therefore
        /// keeps pt order, not idx order. Level is the declared count and Items holds the points
        /// actually present; for ptCount="3" with two pt children, Level is 3 and Items holds 2.
        /// </summary>
        public static CategoryLevel ReadStringCache(XmlReader reader)
        {
            CategoryLevel level = new CategoryLevel();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return level;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "ptCount":
                        level.Level = uint.Parse(reader.ReadContentAsString());
                        break;
                    case "name":
                        level.FormatCode = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            // This test must come after MoveToElement. On an attribute IsEmptyElement is false, so
            // a self-closing element with attributes would be taken as having content and read
            // past its end.
            if (reader.IsEmptyElement)
            {
                return level;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "pt"))
                {
                    // The pt element is handed over while the reader is still on it.
                    // ReadIndexedUint returns on the element, so the next Read here moves into the
                    // pt's own content.
                    level.Items.Add(ReadIndexedUint(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return level;
        }

        /// <summary>
        /// Reads a strDim. type is parsed into MapDataColumn for Settings, lvl children are
        /// appended to Levels, and f and nf go through ReadTextDirection into Start and End. A
        /// second f or nf replaces the first.
        /// </summary>
        public static CategoryAxisRange ReadMultiLevelData(XmlReader reader)
        {
            CategoryAxisRange range = new CategoryAxisRange();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return range;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "type")
                {
                    // The parse is case-sensitive, so the attribute text must match a
                    // MapDataColumn member name exactly, or be a number; any other text throws
                    // ArgumentException.
                    range.Settings = (MapDataColumn) Enum.Parse(typeof(MapDataColumn), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return range;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "lvl":
                            // Appended rather than assigned, so Levels keeps every lvl in document
                            // order; nothing here sorts them or checks their count.
                            range.Levels.Add(ReadStringCache(reader));
                            break;
                        case "nf":
                            range.End = ReadTextDirection(reader);
                            break;
                        case "f":
                            range.Start = ReadTextDirection(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return range;
        }

        /// <summary>
        /// Numeric counterpart of ReadIndexedUint: the idx attribute goes to NumericPoint.Index,
        /// and the content of the pt element is left to the caller's loop.
        /// </summary>
        public static NumericPoint ReadIndexedUintItem(XmlReader reader)
        {
            NumericPoint point = new NumericPoint();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return point;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "idx")
                {
                    point.Index = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return point;
        }

        /// <summary>
        /// Reads a numeric level. ptCount goes to Count as a uint, formatCode to Formula and name
        /// to Label as text, then each pt child is appended to Points through ReadIndexedUintItem.
        /// It has the same shape as ReadStringCache, with one more attribute and a different model
        /// type.
        /// </summary>
        public static NumericSeriesData ReadStringCacheData(XmlReader reader)
        {
            NumericSeriesData data = new NumericSeriesData();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return data;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "ptCount":
                        // uint.Parse accepts surrounding whitespace and a leading plus sign under
                        // the default integer style, but a value such as 3.0 throws
                        // FormatException.
                        data.Count = uint.Parse(reader.ReadContentAsString());
                        break;
                    case "formatCode":
                        data.Formula = reader.ReadContentAsString();
                        break;
                    case "name":
                        data.Label = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return data;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "pt"))
                {
                    data.Points.Add(ReadIndexedUintItem(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return data;
        }

        /// <summary>
        /// Reads a numDim. type is parsed into BubbleDataField for Options, lvl children become
        /// Series through ReadStringCacheData, and f and nf fill Start and End as in
        /// ReadMultiLevelData. BuildColorMap later takes Start.Value of the first numDim in each
        /// data set.
        /// </summary>
        public static DataSourceRange ReadMultiLevelStringData(XmlReader reader)
        {
            DataSourceRange range = new DataSourceRange();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return range;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "type")
                {
                    range.Options = (BubbleDataField) Enum.Parse(typeof(BubbleDataField), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return range;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "lvl":
                            // Each lvl adds one NumericSeriesData, so a dimension with two levels
                            // yields two entries in Series, in document order.
                            range.Series.Add(ReadStringCacheData(reader));
                            break;
                        case "nf":
                            range.End = ReadTextDirection(reader);
                            break;
                        case "f":
                            range.Start = ReadTextDirection(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return range;
        }

        /// <summary>
        /// Reads one data element. id becomes Order, which BuildColorMap uses as the key that links
        /// data sets to series. numDim and strDim children are appended to Ranges and Axes in
        /// document order, and extLst replaces Transform.
        /// </summary>
        public static CategoryDataSet ReadChartDataSet(XmlReader reader)
        {
            CategoryDataSet dataSet = new CategoryDataSet();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return dataSet;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "id")
                {
                    // The id is kept as a uint. A data set without id keeps the default Order, and
                    // BuildColorMap keys it by that default like any other.
                    dataSet.Order = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return dataSet;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "extLst":
                            dataSet.Transform = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                        case "numDim":
                            // numDim children go to Ranges and strDim children go to Axes.
                            // BuildColorMap reads index 0 of each, so only the first of each kind
                            // feeds the series texts.
                            dataSet.Ranges.Add(ReadMultiLevelStringData(reader));
                            break;
                        case "strDim":
                            dataSet.Axes.Add(ReadMultiLevelData(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return dataSet;
        }

        /// <summary>
        /// Reads chartData. externalData goes to Layout through ChartXmlReader.ReadExternalData,
        /// each data child is appended to DataSets, and extLst sets Transform. DataSets is the list
        /// that ReadChartSpace later passes to ApplySeriesColors.
        /// </summary>
        public static ChartDataModel ReadExternalChartData(XmlReader reader)
        {
            ChartDataModel chartData = new ChartDataModel();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return chartData;
            }
            if (reader.IsEmptyElement)
            {
                return chartData;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "externalData":
                            chartData.Layout = ChartXmlReader.ReadExternalData(reader);
                            break;
                        case "data":
                            // Each data element adds a CategoryDataSet, so several data sets in
                            // one chartData all reach BuildColorMap.
                            chartData.DataSets.Add(ReadChartDataSet(reader));
                            break;
                        case "extLst":
                            chartData.Transform = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return chartData;
        }

        /// <summary>
        /// Reads a text-data element. The f child goes through ReadTextDirection into Id, and the
        /// text of the v child goes into Name.
        /// </summary>
        public static ExternalReference ReadFormulaString(XmlReader reader)
        {
            ExternalReference reference = new ExternalReference();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return reference;
            }
            if (reader.IsEmptyElement)
            {
                return reference;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "f":
                            reference.Id = ReadTextDirection(reader);
                            break;
                        case "v":
                            // ReadElementContentAsString returns the text and leaves the reader on
                            // the node after </v>. The Read at the top of the loop then moves on
                            // from there, and the check below ends the loop when that node is
                            // already this element's end tag.
                            reference.Name = reader.ReadElementContentAsString();
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return reference;
        }

        /// <summary>
        /// Reads a tx element. txData goes through ReadFormulaString into Layout, and rich goes to
        /// Font through ChartXmlReader.ReadTextBody2. Chart titles, axis titles, unit labels and
        /// series names all reach their text through this reader.
        /// </summary>
        public static GroupedExtension ReadTextBody(XmlReader reader)
        {
            GroupedExtension text = new GroupedExtension();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return text;
            }
            if (reader.IsEmptyElement)
            {
                return text;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "txData":
                            text.Layout = ReadFormulaString(reader);
                            break;
                        case "rich":
                            text.Font = ChartXmlReader.ReadTextBody2(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return text;
        }

        /// <summary>
        /// Reads the chart title. pos and align are parsed into DataLabelAnchor and ScaleAnchor,
        /// and overlay is converted to BoolFlag. The tx, spPr, txPr and extLst children fill
        /// Position, Transform, Outline and Format.
        /// </summary>
        public static DataSeries ReadChartTitle(XmlReader reader)
        {
            DataSeries title = new DataSeries();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return title;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "pos":
                        // Enum.Parse throws ArgumentException if pos names no DataLabelAnchor
                        // member, and that exception stops the whole chart read.
                        title.ArrowType = (DataLabelAnchor) Enum.Parse(typeof(DataLabelAnchor), reader.ReadContentAsString());
                        break;
                    case "align":
                        title.Alignment = (ScaleAnchor) Enum.Parse(typeof(ScaleAnchor), reader.ReadContentAsString());
                        break;
                    case "overlay":
                        // C# has no built-in cast from bool to another type, so this line depends
                        // on a conversion from bool declared by BoolFlag. The value passes through
                        // ReadContentAsBoolean first, so overlay="1" and overlay="true" give the
                        // same result.
                        title.Geometry = (BoolFlag) reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return title;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "tx":
                            title.Position = ReadTextBody(reader);
                            break;
                        case "spPr":
                            title.Transform = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            title.Outline = ChartXmlReader.ReadTextBody2(reader);
                            break;
                        case "extLst":
                            // extLst replaces Format as a whole container here, while
                            // ReadAxisTitle adds single items to Format.Entries instead.
                            title.Format = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return title;
        }

        /// <summary>
        /// Reads the gapWidth attribute of catScaling as a double and stores it multiplied by 100
        /// as an int in Value. Without gapWidth, Value keeps its default.
        /// </summary>
        public static IntegerValue ReadCategoryScaling(XmlReader reader)
        {
            IntegerValue scaling = new IntegerValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return scaling;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "gapWidth")
                {
                    // Convert.ToInt32 rounds to the nearest integer and sends exact halves to the
                    // even neighbour. gapWidth 1.5 gives 150; 0.125 gives 12.5 and then 12; 0.375
                    // gives 37.5 and then 38. NaN, or a product outside the int range, throws
                    // OverflowException.
                    scaling.Value = Convert.ToInt32(reader.ReadContentAsDouble() * 100d);
                }
            }
            reader.MoveToElement();
            return scaling;
        }

        /// <summary>
        /// Reads valScaling. max, min, majorUnit and minorUnit are kept as raw strings in Prefix,
        /// Namespace, SchemaUri and Alias, with no numeric parsing. Non-numeric text passes through
        /// unchanged, and an absent attribute leaves its member at the default.
        /// </summary>
        public static NamespaceDeclaration ReadValueScaling(XmlReader reader)
        {
            NamespaceDeclaration scaling = new NamespaceDeclaration();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return scaling;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "max":
                        scaling.Prefix = reader.ReadContentAsString();
                        break;
                    case "min":
                        scaling.Namespace = reader.ReadContentAsString();
                        break;
                    case "majorUnit":
                        scaling.SchemaUri = reader.ReadContentAsString();
                        break;
                    case "minorUnit":
                        scaling.Alias = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            return scaling;
        }

        /// <summary>
        /// Reads an axis title the same way ReadChartTitle reads the chart title, but without
        /// attributes. Each extLst is read with ChartXmlReader.ReadExtensionItem and added to
        /// Format.Entries, instead of replacing Format.
        /// </summary>
        public static DataSeries ReadAxisTitle(XmlReader reader)
        {
            DataSeries title = new DataSeries();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return title;
            }
            if (reader.IsEmptyElement)
            {
                return title;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "tx":
                            title.Position = ReadTextBody(reader);
                            break;
                        case "spPr":
                            title.Transform = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            title.Outline = ChartXmlReader.ReadTextBody2(reader);
                            break;
                        case "extLst":
                            // Adding rather than assigning means several extLst children all end
                            // up in Entries, in document order.
                            title.Format.Entries.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return title;
        }

        /// <summary>
        /// Reads unitsLabel. Only its tx child is taken, into Marker through ReadTextBody; any
        /// other child is passed over.
        /// </summary>
        public static MarkerFormat ReadUnitsLabel(XmlReader reader)
        {
            MarkerFormat label = new MarkerFormat();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return label;
            }
            if (reader.IsEmptyElement)
            {
                return label;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "tx"))
                {
                    label.Marker = ReadTextBody(reader);
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return label;
        }

        /// <summary>
        /// Reads a display-units element. unit becomes Options through Enum.Parse on
        /// DisplayUnitType, unitsLabel fills Container, and each extLst adds one entry to Entries.
        /// </summary>
        public static ChartExtensionModel ReadUnits(XmlReader reader)
        {
            ChartExtensionModel units = new ChartExtensionModel();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return units;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "unit")
                {
                    // An unknown or differently cased unit name throws ArgumentException, so the
                    // text must match a DisplayUnitType member exactly.
                    units.Options = (DisplayUnitType) Enum.Parse(typeof(DisplayUnitType), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return units;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "unitsLabel":
                            units.Container = ReadUnitsLabel(reader);
                            break;
                        case "extLst":
                            units.Entries.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return units;
        }

        /// <summary>
        /// Reads majorGridlines or minorGridlines. spPr becomes Settings and each extLst adds one
        /// entry to Entries. ReadAxis calls it for both kinds, and only the axis member the caller
        /// assigns keeps them apart.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.EntryList ReadGridlines(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.EntryList gridlines = new GrapeCity.Documents.Excel.Drawing.OOModels.EntryList();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return gridlines;
            }
            if (reader.IsEmptyElement)
            {
                return gridlines;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "spPr":
                            gridlines.Settings = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "extLst":
                            gridlines.Entries.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return gridlines;
        }

        /// <summary>
        /// Reads majorTickMarks or minorTickMarks. The type attribute is mapped by hand rather than
        /// with Enum.Parse, and each extLst child adds one item to Items.
        /// </summary>
        public static AxisTickSettings ReadTickMarks(XmlReader reader)
        {
            AxisTickSettings tickMarks = new AxisTickSettings();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return tickMarks;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "type")
                {
                    // Starts at None, so none, an unknown word or a different letter case all
                    // leave Mark as None instead of throwing. Only in, out and cross, written
                    // exactly, map to Inside, Outside and Cross.
                    Drawing.TickMark mark = Drawing.TickMark.None;
                    switch (reader.ReadContentAsString())
                    {
                        case "in":
                            mark = Drawing.TickMark.Inside;
                            break;
                        case "out":
                            mark = Drawing.TickMark.Outside;
                            break;
                        case "cross":
                            mark = Drawing.TickMark.Cross;
                            break;
                    }
                    // Assigned once per type attribute after the switch, so Mark is always set
                    // when the attribute exists, even when the word was not recognised.
                    tickMarks.Mark = mark;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return tickMarks;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "extLst"))
                {
                    tickMarks.Items.Add(ChartXmlReader.ReadExtensionItem(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return tickMarks;
        }

        /// <summary>
        /// Reads tickLabels. No attributes are read; only its extLst children are kept, and each is
        /// added to LegendEntries.
        /// </summary>
        public static LegendEntryList ReadTickLabels(XmlReader reader)
        {
            LegendEntryList tickLabels = new LegendEntryList();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return tickLabels;
            }
            if (reader.IsEmptyElement)
            {
                return tickLabels;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "extLst"))
                {
                    tickLabels.LegendEntries.Add(ChartXmlReader.ReadExtensionItem(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return tickLabels;
        }

        /// <summary>
        /// Reads one axis. id becomes ZOrder, and hidden is stored in Visible as read, with no
        /// inversion. Children go to the title, units, gridlines, tick-mark, tick-label,
        /// number-format, shape and text readers, and the scaling child also sets the kind of axis.
        /// </summary>
        public static ShapeModel ReadAxis(XmlReader reader)
        {
            ShapeModel axis = new ShapeModel();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return axis;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "id":
                        // uint.Parse here, as in the other id and idx readers, throws
                        // OverflowException on a negative id, which stops the chart read.
                        axis.ZOrder = uint.Parse(reader.ReadContentAsString());
                        break;
                    case "hidden":
                        axis.Visible = reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return axis;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "title":
                            axis.Effect = ReadAxisTitle(reader);
                            break;
                        case "units":
                            axis.Shadow3 = ReadUnits(reader);
                            break;
                        case "majorGridlines":
                            // Major gridlines land in Entries and minor gridlines in Options. Both
                            // come from ReadGridlines, so the member assigned here is the only
                            // thing that tells them apart.
                            axis.Entries = ReadGridlines(reader);
                            break;
                        case "minorGridlines":
                            axis.Options = ReadGridlines(reader);
                            break;
                        case "majorTickMarks":
                            // Major tick marks go to StartArrow and minor tick marks to EndArrow,
                            // each read by ReadTickMarks.
                            axis.StartArrow = ReadTickMarks(reader);
                            break;
                        case "minorTickMarks":
                            axis.EndArrow = ReadTickMarks(reader);
                            break;
                        case "tickLabels":
                            axis.TextBody = ReadTickLabels(reader);
                            break;
                        case "numFmt":
                            axis.Fill = ReadNumberFormat(reader);
                            break;
                        case "spPr":
                            axis.Style = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            axis.Shadow = ChartXmlReader.ReadTextBody2(reader);
                            break;
                        case "extLst":
                            axis.Items.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                        case "catScaling":
                            // catScaling and valScaling each set their scaling member and
                            // Visibility. If an axis carried both, the one later in the document
                            // decides Visibility, while both scaling members stay filled.
                            axis.Fill2 = ReadCategoryScaling(reader);
                            axis.Visibility = AxisType2.Category;
                            break;
                        case "valScaling":
                            axis.Line = ReadValueScaling(reader);
                            axis.Visibility = AxisType2.Value;
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return axis;
        }

        /// <summary>
        /// Reads the val attribute of parentLabelLayout into Style through Enum.Parse on
        /// TitleOverlayMode. Without val, Style keeps its default.
        /// </summary>
        public static StyleContainer ReadParentLabelLayout(XmlReader reader)
        {
            StyleContainer layout = new StyleContainer();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return layout;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    layout.Style = (TitleOverlayMode) Enum.Parse(typeof(TitleOverlayMode), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return layout;
        }

        /// <summary>
        /// Same pattern for regionLabelLayout: val is parsed into DataLabelDisplayMode for Effect,
        /// and an unknown name throws ArgumentException.
        /// </summary>
        public static EffectContainer ReadRegionLabelLayout(XmlReader reader)
        {
            EffectContainer layout = new EffectContainer();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return layout;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    layout.Effect = (DataLabelDisplayMode) Enum.Parse(typeof(DataLabelDisplayMode), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return layout;
        }

        /// <summary>
        /// Reads the layout visibility flags. connectorLines, meanLine, meanMarker, nonoutliers and
        /// outliers go, in that order, into Hidden, Selected, Printable, Resizable and Editable,
        /// each through ReadContentAsBoolean. An absent attribute leaves its flag at the default.
        /// </summary>
        public static ShapeFlags ReadVisibility(XmlReader reader)
        {
            ShapeFlags visibility = new ShapeFlags();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return visibility;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "connectorLines":
                        visibility.Hidden = reader.ReadContentAsBoolean();
                        break;
                    case "meanLine":
                        visibility.Selected = reader.ReadContentAsBoolean();
                        break;
                    case "meanMarker":
                        visibility.Printable = reader.ReadContentAsBoolean();
                        break;
                    case "nonoutliers":
                        visibility.Resizable = reader.ReadContentAsBoolean();
                        break;
                    case "outliers":
                        visibility.Editable = reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
            return visibility;
        }

        /// <summary>
        /// Creates an empty ShapeMarker and returns without reading attributes or moving the
        /// reader, so the caller's loop goes on from the aggregation element itself.
        /// </summary>
        public static ShapeMarker ReadAggregation(XmlReader reader)
        {
            ShapeMarker aggregation = new ShapeMarker();
            return aggregation;
        }

        /// <summary>
        /// Returns the val attribute as a double, or null when the element has no attributes or
        /// none named val. ReadContentAsDouble uses the invariant XML number format, so 2.5 parses
        /// under any culture, and INF, -INF and NaN are accepted.
        /// </summary>
        public static double? ReadOptionalDouble(XmlReader reader)
        {
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return null;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    // Returns straight from the attribute loop without MoveToElement, so the
                    // reader is still on the val attribute. The caller's next Read goes on into
                    // the element's content from there.
                    return reader.ReadContentAsDouble();
                }
            }
            // Reached only when no attribute is named val. The reader is put back on the element
            // before null is returned.
            reader.MoveToElement();
            return null;
        }

        /// <summary>
        /// Long counterpart of ReadOptionalDouble. val is read with ReadContentAsLong, so a
        /// fractional value such as 2.5 throws rather than being cut to 2. Like ReadOptionalDouble,
        /// it returns while still on the attribute.
        /// </summary>
        public static long? ReadOptionalLong(XmlReader reader)
        {
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return null;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    return reader.ReadContentAsLong();
                }
            }
            reader.MoveToElement();
            return null;
        }

        /// <summary>
        /// Reads binning. intervalClosed is parsed into SideAlignment for Alignment, and underflow
        /// and overflow are kept as strings in Name and Description. binSize and binCount children
        /// set Scale and Offset only when they carry val, so a child without val leaves the default
        /// instead of writing zero.
        /// </summary>
        public static LayoutMetrics ReadBinning(XmlReader reader)
        {
            LayoutMetrics binning = new LayoutMetrics();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return binning;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "intervalClosed":
                        // Parsed with Enum.Parse, so the attribute text must match a SideAlignment
                        // member name exactly or be a number.
                        binning.Alignment = (SideAlignment) Enum.Parse(typeof(SideAlignment), reader.ReadContentAsString());
                        break;
                    case "underflow":
                        binning.Name = reader.ReadContentAsString();
                        break;
                    case "overflow":
                        binning.Description = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return binning;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "binSize":
                            // All sections of a switch share one scope in C#, which is why binSize
                            // and binCount need distinct names. A null result leaves Scale
                            // untouched.
                            double? binSize = ReadOptionalDouble(reader);
                            if (binSize.HasValue)
                            {
                                binning.Scale = binSize.Value;
                            }
                            break;
                        case "binCount":
                            long? binCount = ReadOptionalLong(reader);
                            if (binCount.HasValue)
                            {
                                // The long from binCount is stored in Offset as is. For <binCount
                                // val="10"/>, Offset becomes 10.
                                binning.Offset = binCount.Value;
                            }
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return binning;
        }

        /// <summary>
        /// Reads only the attributes of geoLocationQuery. countryRegion, adminDistrict1,
        /// adminDistrict2 and postalCode go as strings into Name, Title, Label and Caption, and
        /// entityType goes through Enum.Parse on LocationLevel into Color.
        /// </summary>
        public static ConnectorInfo ReadGeoLocationQuery(XmlReader reader)
        {
            ConnectorInfo query = new ConnectorInfo();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return query;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "countryRegion":
                        query.Name = reader.ReadContentAsString();
                        break;
                    case "adminDistrict1":
                        query.Title = reader.ReadContentAsString();
                        break;
                    case "adminDistrict2":
                        query.Label = reader.ReadContentAsString();
                        break;
                    case "postalCode":
                        query.Caption = reader.ReadContentAsString();
                        break;
                    case "entityType":
                        // LocationLevel is parsed the same way in every geo reader in this class,
                        // so an entityType word it does not know stops the read with
                        // ArgumentException wherever it appears.
                        query.Color = (LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadContentAsString());
                        break;
                }
            }
            reader.MoveToElement();
            return query;
        }

        /// <summary>
        /// Reads the seven string attributes of an address element into FontInfo2 with no
        /// conversion. address1 goes to Name, countryRegion to Family, adminDistrict1 to Style,
        /// adminDistrict2 to Weight, postalCode to Script, locality to Charset and isoCountryCode
        /// to Scheme.
        /// </summary>
        public static FontInfo2 ReadGeoAddress(XmlReader reader)
        {
            FontInfo2 address = new FontInfo2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return address;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "address1":
                        address.Name = reader.ReadContentAsString();
                        break;
                    case "countryRegion":
                        address.Family = reader.ReadContentAsString();
                        break;
                    case "adminDistrict1":
                        address.Style = reader.ReadContentAsString();
                        break;
                    case "adminDistrict2":
                        address.Weight = reader.ReadContentAsString();
                        break;
                    case "postalCode":
                        address.Script = reader.ReadContentAsString();
                        break;
                    case "locality":
                        address.Charset = reader.ReadContentAsString();
                        break;
                    case "isoCountryCode":
                        address.Scheme = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            return address;
        }

        /// <summary>
        /// Reads geoLocation. latitude and longitude go as doubles into FontSize and Spacing,
        /// entityName goes to Language, entityType to Color, and the address child to Font. A
        /// second address child replaces the first.
        /// </summary>
        public static CharacterFormat ReadGeoLocation(XmlReader reader)
        {
            CharacterFormat location = new CharacterFormat();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return location;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "latitude":
                        // ReadContentAsDouble takes the invariant form, so a latitude written with
                        // a decimal comma, such as 47,6, throws instead of being read under the
                        // current culture.
                        location.FontSize = reader.ReadContentAsDouble();
                        break;
                    case "longitude":
                        location.Spacing = reader.ReadContentAsDouble();
                        break;
                    case "entityName":
                        location.Language = reader.ReadContentAsString();
                        break;
                    case "entityType":
                        location.Color = (LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadContentAsString());
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return location;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "address"))
                {
                    location.Font = ReadGeoAddress(reader);
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return location;
        }

        /// <summary>
        /// Reads geoLocations. Every geoLocation child is read, but each one replaces Format, so
        /// only the last in document order stays.
        /// </summary>
        public static TextRunStyle ReadGeoLocations(XmlReader reader)
        {
            TextRunStyle locations = new TextRunStyle();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return locations;
            }
            if (reader.IsEmptyElement)
            {
                return locations;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoLocation"))
                {
                    locations.Format = ReadGeoLocation(reader);
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return locations;
        }

        /// <summary>
        /// Pairs a geoLocationQuery, stored in Connector, with its geoLocations, stored in
        /// RunStyle, to form one result.
        /// </summary>
        public static LinkEntry ReadGeoLocationQueryResult(XmlReader reader)
        {
            LinkEntry result = new LinkEntry();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "geoLocationQuery":
                            result.Connector = ReadGeoLocationQuery(reader);
                            break;
                        case "geoLocations":
                            result.RunStyle = ReadGeoLocations(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Appends each geoLocationQueryResult child to Links in document order; other children are
        /// passed over.
        /// </summary>
        public static LinkCollection ReadGeoLocationQueryResults(XmlReader reader)
        {
            LinkCollection results = new LinkCollection();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return results;
            }
            if (reader.IsEmptyElement)
            {
                return results;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoLocationQueryResult"))
                {
                    results.Links.Add(ReadGeoLocationQueryResult(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return results;
        }

        /// <summary>
        /// Reads one polygon entry: polygonId into Key and pcaRings into Unit, both as plain
        /// strings. The content of pcaRings is kept as text and not parsed here.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry ReadGeoPolygons(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry polygon = new GrapeCity.Documents.Excel.Drawing.OOModels.PropertyEntry();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return polygon;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "polygonId":
                        polygon.Key = reader.ReadContentAsString();
                        break;
                    case "pcaRings":
                        polygon.Unit = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            return polygon;
        }

        public static PathGeometry ReadGeoEntityData(XmlReader reader)
        {
            PathGeometry geoData = new PathGeometry();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return geoData;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "entityName":
                        geoData.Pattern = reader.ReadContentAsString();
                        break;
                    case "entityId":
                        geoData.Expression = reader.ReadContentAsString();
                        break;
                    case "east":
                        geoData.Left = reader.ReadContentAsDouble();
                        break;
                    case "west":
                        geoData.Top = reader.ReadContentAsDouble();
                        break;
                    case "north":
                        geoData.Width = reader.ReadContentAsDouble();
                        break;
                    case "south":
                        geoData.Height = reader.ReadContentAsDouble();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return geoData;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "geoPolygons":
                            // Each geoPolygons element becomes one entry read from its own
                            // attributes, appended in document order.
                            geoData.Parameters.Add(ReadGeoPolygons(reader));
                            break;
                        case "copyrights":
                            // Each copyright child holds one text; the reader stops on the
                            // wrapper's end tag.
                            if (!reader.IsEmptyElement)
                            {
                                int copyrightsDepth = reader.Depth;
                                bool skipRead = false;
                                while ((skipRead || reader.Read()) && reader.Depth > copyrightsDepth)
                                {
                                    skipRead = false;
                                    if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "copyright"))
                                    {
                                        geoData.Labels.Add(reader.ReadElementContentAsString());
                                        skipRead = true;
                                    }
                                }
                            }
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return geoData;
        }

        /// <summary>
        /// Reads geoDataEntityQuery: entityType into Color through Enum.Parse on LocationLevel, and
        /// entityId into Name as text.
        /// </summary>
        public static ColorChoice ReadGeoDataEntityQuery(XmlReader reader)
        {
            ColorChoice query = new ColorChoice();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return query;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "entityType":
                        query.Color = (LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadContentAsString());
                        break;
                    case "entityId":
                        query.Name = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            return query;
        }

        /// <summary>
        /// Pairs a geoDataEntityQuery, stored in Color, with the geoData it returned, stored in
        /// Geometry. A repeated child replaces the earlier one.
        /// </summary>
        public static FillGeometry ReadGeoDataEntityQueryResult(XmlReader reader)
        {
            FillGeometry result = new FillGeometry();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "geoDataEntityQuery":
                            result.Color = ReadGeoDataEntityQuery(reader);
                            break;
                        case "geoData":
                            result.Geometry = ReadGeoEntityData(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Appends each geoDataEntityQueryResult child to Geometries in document order.
        /// </summary>
        public static GeometryCollection ReadGeoDataEntityQueryResults(XmlReader reader)
        {
            GeometryCollection results = new GeometryCollection();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return results;
            }
            if (reader.IsEmptyElement)
            {
                return results;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoDataEntityQueryResult"))
                {
                    results.Geometries.Add(ReadGeoDataEntityQueryResult(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return results;
        }

        /// <summary>
        /// Reads geoDataPointQuery: entityType into Color, latitude into Position and longitude
        /// into Opacity, the last two as doubles in invariant format.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.GradientStop2 ReadGeoDataPointQuery(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.GradientStop2 query = new GrapeCity.Documents.Excel.Drawing.OOModels.GradientStop2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return query;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "entityType":
                        query.Color = (LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadContentAsString());
                        break;
                    case "latitude":
                        query.Position = reader.ReadContentAsDouble();
                        break;
                    case "longitude":
                        query.Opacity = reader.ReadContentAsDouble();
                        break;
                }
            }
            reader.MoveToElement();
            return query;
        }

        /// <summary>
        /// Reads an entity reference: entityType into Color through Enum.Parse on LocationLevel,
        /// and entityId into Name.
        /// </summary>
        public static ColorStyle ReadGeoEntityReference(XmlReader reader)
        {
            ColorStyle reference = new ColorStyle();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return reference;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "entityType":
                        reference.Color = (LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadContentAsString());
                        break;
                    case "entityId":
                        reference.Name = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            return reference;
        }

        /// <summary>
        /// Pairs the point query, stored in Stop, with the entity it resolved to, stored in Style,
        /// to form one result.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.GradientFill ReadGeoDataPointToEntityQueryResult(XmlReader reader)
        {
            Drawing.OOModels.GradientFill result = new Drawing.OOModels.GradientFill();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "geoDataPointQuery":
                            result.Stop = ReadGeoDataPointQuery(reader);
                            break;
                        case "geoDataPointToEntityQuery":
                            result.Style = ReadGeoEntityReference(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Appends each geoDataPointToEntityQueryResult child to Gradients in document order.
        /// </summary>
        public static GradientCollection ReadGeoDataPointToEntityQueryResults(XmlReader reader)
        {
            GradientCollection results = new GradientCollection();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return results;
            }
            if (reader.IsEmptyElement)
            {
                return results;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoDataPointToEntityQueryResult"))
                {
                    results.Gradients.Add(ReadGeoDataPointToEntityQueryResult(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return results;
        }

        /// <summary>
        /// Reads a list of entityType children, each holding a LocationLevel name as text, into
        /// Colors in document order. A name that Enum.Parse does not know, or one in a different
        /// letter case, throws ArgumentException.
        /// </summary>
        public static ColorCollection ReadEntityTypes(XmlReader reader)
        {
            ColorCollection entityTypes = new ColorCollection();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return entityTypes;
            }
            if (reader.IsEmptyElement)
            {
                return entityTypes;
            }
            int depth = reader.Depth;
            // After ReadElementContentAsString the reader already sits on the node after the end tag.
            // skipRead looks at that node before reading again, so that a following entityType
            // isn't skipped.
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "entityType"))
                {
                    // For <entityType>X</entityType>, ReadElementContentAsString returns X with no
                    // trimming and leaves the reader past the end tag. Surrounding whitespace
                    // would then reach Enum.Parse, which ignores leading and trailing spaces.
                    entityTypes.Colors.Add((LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadElementContentAsString()));
                    skipRead = true;
                }
                // When the last entityType is followed directly by this element's end tag, the
                // reader is already on it here, so the loop ends without another Read.
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return entityTypes;
        }

        /// <summary>
        /// Reads geoChildEntitiesQuery. entityId goes into Label, then the text of each
        /// geoChildTypes child is parsed into LocationLevel and appended to Palette, with the same
        /// skipRead handling as ReadEntityTypes.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme ReadGeoChildEntitiesQuery(XmlReader reader)
        {
            GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme query = new GrapeCity.Documents.Excel.Drawing.OOModels.ColorScheme();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return query;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "entityId")
                {
                    query.Label = reader.ReadContentAsString();
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return query;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoChildTypes"))
                {
                    // Setting skipRead after this read lets two geoChildTypes children in a row
                    // both be read. Without it, the next Read would move past the second start
                    // tag.
                    query.Palette.Add((LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadElementContentAsString()));
                    skipRead = true;
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return query;
        }

        /// <summary>
        /// Reads one entity's attributes: entityName into Name, entityId into Description, and
        /// entityType into Color through Enum.Parse on LocationLevel.
        /// </summary>
        public static NamedColor2 ReadGeoHierarchyEntity(XmlReader reader)
        {
            NamedColor2 entity = new NamedColor2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return entity;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "entityName":
                        entity.Name = reader.ReadContentAsString();
                        break;
                    case "entityId":
                        entity.Description = reader.ReadContentAsString();
                        break;
                    case "entityType":
                        entity.Color = (LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadContentAsString());
                        break;
                }
            }
            reader.MoveToElement();
            return entity;
        }

        /// <summary>
        /// Appends each geoHierarchyEntity child to NamedColors in document order.
        /// </summary>
        public static NamedColorList ReadGeoHierarchyEntities(XmlReader reader)
        {
            NamedColorList entities = new NamedColorList();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return entities;
            }
            if (reader.IsEmptyElement)
            {
                return entities;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoHierarchyEntity"))
                {
                    entities.NamedColors.Add(ReadGeoHierarchyEntity(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return entities;
        }

        /// <summary>
        /// Pairs geoChildEntitiesQuery, stored in Scheme, with the entities found. Each
        /// geoChildEntities element is read from its own attributes through ReadGeoHierarchyEntity
        /// and appended to Colors.
        /// </summary>
        public static ColorSchemeEntry ReadGeoChildEntitiesQueryResult(XmlReader reader)
        {
            ColorSchemeEntry result = new ColorSchemeEntry();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "geoChildEntitiesQuery":
                            result.Scheme = ReadGeoChildEntitiesQuery(reader);
                            break;
                        case "geoChildEntities":
                            result.Colors.Add(ReadGeoHierarchyEntity(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Appends each geoChildEntitiesQueryResult child to ColorSets in document order.
        /// </summary>
        public static ColorSetCollection ReadGeoChildEntitiesQueryResults(XmlReader reader)
        {
            ColorSetCollection results = new ColorSetCollection();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return results;
            }
            if (reader.IsEmptyElement)
            {
                return results;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoChildEntitiesQueryResult"))
                {
                    results.ColorSets.Add(ReadGeoChildEntitiesQueryResult(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return results;
        }

        /// <summary>
        /// Reads the entityId attribute of geoParentEntitiesQuery into Text; other attributes are
        /// passed over.
        /// </summary>
        public static TextValue2 ReadGeoParentEntitiesQuery(XmlReader reader)
        {
            TextValue2 query = new TextValue2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return query;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "entityId")
                {
                    query.Text = reader.ReadContentAsString();
                }
            }
            reader.MoveToElement();
            return query;
        }

        /// <summary>
        /// Reads geoEntity: entityName into Text, and entityType into Color through Enum.Parse on
        /// LocationLevel.
        /// </summary>
        public static ColoredText ReadGeoEntity(XmlReader reader)
        {
            ColoredText entity = new ColoredText();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return entity;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "entityName":
                        entity.Text = reader.ReadContentAsString();
                        break;
                    case "entityType":
                        entity.Color = (LocationLevel) Enum.Parse(typeof(LocationLevel), reader.ReadContentAsString());
                        break;
                }
            }
            reader.MoveToElement();
            return entity;
        }

        /// <summary>
        /// Reads the entityId attribute of geoParentEntity into Label.
        /// </summary>
        public static LabelValue ReadGeoParentEntity(XmlReader reader)
        {
            LabelValue parent = new LabelValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return parent;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "entityId")
                {
                    parent.Label = reader.ReadContentAsString();
                }
            }
            reader.MoveToElement();
            return parent;
        }

        /// <summary>
        /// Gathers one parent lookup: the query goes into Value, the entity into Colored and its
        /// parent into Label. Each child replaces any earlier one of the same name.
        /// </summary>
        public static GrapeCity.Documents.Excel.Drawing.OOModels.RichTextRun ReadGeoParentEntityData(XmlReader reader)
        {
            Drawing.OOModels.RichTextRun result = new Drawing.OOModels.RichTextRun();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return result;
            }
            if (reader.IsEmptyElement)
            {
                return result;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "geoParentEntitiesQuery":
                            result.Value = ReadGeoParentEntitiesQuery(reader);
                            break;
                        case "geoEntity":
                            result.Colored = ReadGeoEntity(reader);
                            break;
                        case "geoParentEntity":
                            result.Label = ReadGeoParentEntity(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return result;
        }

        /// <summary>
        /// Appends each geoParentEntitiesQueryResult child to Runs in document order.
        /// </summary>
        public static RichTextCollection ReadGeoParentEntitiesQueryResult(XmlReader reader)
        {
            RichTextCollection results = new RichTextCollection();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return results;
            }
            if (reader.IsEmptyElement)
            {
                return results;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoParentEntitiesQueryResult"))
                {
                    results.Runs.Add(ReadGeoParentEntityData(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return results;
        }

        /// <summary>
        /// Gathers geo query results into five lists. Each of the five known child elements is
        /// passed to the result reader of its kind, and that result is appended to Links, Fills,
        /// GradientFills, ColorSchemes or RichRuns.
        /// </summary>
        public static FormatCollections ReadGeoQueryResults(XmlReader reader)
        {
            FormatCollections results = new FormatCollections();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return results;
            }
            if (reader.IsEmptyElement)
            {
                return results;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "geoLocationQueryResults":
                            results.Links.Add(ReadGeoLocationQueryResult(reader));
                            break;
                        case "geoDataEntityQueryResults":
                            results.Fills.Add(ReadGeoDataEntityQueryResult(reader));
                            break;
                        case "geoDataPointToEntityQueryResults":
                            results.GradientFills.Add(ReadGeoDataPointToEntityQueryResult(reader));
                            break;
                        case "geoChildEntitiesQueryResults":
                            results.ColorSchemes.Add(ReadGeoChildEntitiesQueryResult(reader));
                            break;
                        case "geoParentEntitiesQueryResults":
                            results.RichRuns.Add(ReadGeoParentEntityData(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return results;
        }

        /// <summary>
        /// Reads the attributes of geoCache. provider goes into Summary and binary into Title, both
        /// as unparsed strings; a clear attribute sets Formatting through ReadGeoQueryResults.
        /// </summary>
        public static TextContent ReadGeoCache(XmlReader reader)
        {
            TextContent cache = new TextContent();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return cache;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "provider":
                        cache.Summary = reader.ReadContentAsString();
                        break;
                    case "binary":
                        cache.Title = reader.ReadContentAsString();
                        break;
                    case "clear":
                        cache.Formatting = ReadGeoQueryResults(reader);
                        break;
                }
            }
            reader.MoveToElement();
            return cache;
        }

        /// <summary>
        /// Reads geography. projectionType and viewedRegionType are parsed into MapProjection and
        /// MapRegionScope. cultureLanguage, cultureRegion and attribution are kept as strings in
        /// Caption, Hint and Placeholder, and the geoCache child goes to Content.
        /// </summary>
        public static ShapeTextOptions ReadGeography(XmlReader reader)
        {
            ShapeTextOptions geography = new ShapeTextOptions();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return geography;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "projectionType":
                        // Both enum attributes must match member names exactly. An unknown
                        // projection name throws ArgumentException and stops the layout read.
                        geography.Anchor = (MapProjection) Enum.Parse(typeof(MapProjection), reader.ReadContentAsString());
                        break;
                    case "viewedRegionType":
                        geography.Overflow = (MapRegionScope) Enum.Parse(typeof(MapRegionScope), reader.ReadContentAsString());
                        break;
                    case "cultureLanguage":
                        geography.Caption = reader.ReadContentAsString();
                        break;
                    case "cultureRegion":
                        geography.Hint = reader.ReadContentAsString();
                        break;
                    case "attribution":
                        geography.Placeholder = reader.ReadContentAsString();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return geography;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "geoCache"))
                {
                    geography.Content = ReadGeoCache(reader);
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return geography;
        }

        /// <summary>
        /// Reads statistics: quartileMethod is parsed into RangeBoundary for Target, and other
        /// attributes are passed over.
        /// </summary>
        public static ConnectionInfo ReadStatistics(XmlReader reader)
        {
            ConnectionInfo statistics = new ConnectionInfo();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return statistics;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "quartileMethod")
                {
                    statistics.Target = (RangeBoundary) Enum.Parse(typeof(RangeBoundary), reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return statistics;
        }

        /// <summary>
        /// Returns val as a uint, or null when it is absent. Unlike ReadOptionalDouble, it finishes
        /// the attribute loop and moves back to the element before returning, so the reader always
        /// ends on the element.
        /// </summary>
        public static uint? ReadOptionalUint(XmlReader reader)
        {
            uint? value = null;
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return null;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    value = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return value;
        }

        /// <summary>
        /// Reads subtotals. Each idx child with a val attribute adds that index to Indices; an idx
        /// without val is skipped instead of adding zero. For &lt;idx
        /// val="0"/&gt;&lt;idx/&gt;&lt;idx val="3"/&gt;, Indices becomes 0, 3.
        /// </summary>
        public static IndexList ReadSubtotals(XmlReader reader)
        {
            IndexList subtotals = new IndexList();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return subtotals;
            }
            if (reader.IsEmptyElement)
            {
                return subtotals;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "idx"))
                {
                    uint? index = ReadOptionalUint(reader);
                    if (index.HasValue)
                    {
                        subtotals.Indices.Add(index.Value);
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return subtotals;
        }

        /// <summary>
        /// Reads layoutPr, the layout block of a series. Each known child goes to its own reader
        /// and member, and extLst entries build up in Items. A repeated child other than extLst
        /// keeps its last occurrence.
        /// </summary>
        public static ShapeSpec ReadLayoutProperties(XmlReader reader)
        {
            ShapeSpec layout = new ShapeSpec();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return layout;
            }
            if (reader.IsEmptyElement)
            {
                return layout;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "parentLabelLayout":
                            layout.Style = ReadParentLabelLayout(reader);
                            break;
                        case "regionLabelLayout":
                            layout.Effect = ReadRegionLabelLayout(reader);
                            break;
                        case "visibility":
                            // Visibility flags go to Flags; ReadVisibility reads only attributes,
                            // so the reader is back on the visibility element when the loop goes
                            // on.
                            layout.Flags = ReadVisibility(reader);
                            break;
                        case "geography":
                            layout.TextOptions = ReadGeography(reader);
                            break;
                        case "statistics":
                            layout.Connection = ReadStatistics(reader);
                            break;
                        case "subtotals":
                            layout.Indices = ReadSubtotals(reader);
                            break;
                        case "extLst":
                            layout.Items.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                        case "aggregation":
                            layout.Marker = ReadAggregation(reader);
                            break;
                        case "binning":
                            layout.Metrics = ReadBinning(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return layout;
        }

        /// <summary>
        /// Reads dataPt. The idx attribute is wrapped in a new UIntValue for Paragraph, then spPr
        /// goes into Transform and extLst into Format. Without idx, Paragraph keeps its default.
        /// </summary>
        public static ComplexShape ReadDataPoint(XmlReader reader)
        {
            ComplexShape dataPoint = new ComplexShape();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return dataPoint;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "idx")
                {
                    dataPoint.Paragraph = new UIntValue { Index = uint.Parse(reader.ReadContentAsString()) };
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return dataPoint;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "spPr":
                            dataPoint.Transform = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "extLst":
                            dataPoint.Format = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return dataPoint;
        }

        /// <summary>
        /// Returns a new EmptyModel without reading or moving the reader. ReadColorStop stores it,
        /// so Model is set whenever an extremeValue element appears.
        /// </summary>
        public static EmptyModel ReadExtremeValue(XmlReader reader)
        {
            EmptyModel extremeValue = new EmptyModel();
            return extremeValue;
        }

        /// <summary>
        /// Reads val as a double into Inset. Without val, Inset keeps its default.
        /// </summary>
        public static InsetValue ReadNumberValue(XmlReader reader)
        {
            InsetValue number = new InsetValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return number;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    number.Inset = reader.ReadContentAsDouble();
                }
            }
            reader.MoveToElement();
            return number;
        }

        /// <summary>
        /// Reads val as a double into Spacing as written, with no scaling: val 50 stays 50, unlike
        /// gapWidth, which is multiplied by 100.
        /// </summary>
        public static SpacingValue ReadPercentValue(XmlReader reader)
        {
            SpacingValue percent = new SpacingValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return percent;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "val")
                {
                    percent.Spacing = reader.ReadContentAsDouble();
                }
            }
            reader.MoveToElement();
            return percent;
        }

        /// <summary>
        /// Reads a min or max colour position. extremeValue, number and percent each fill their own
        /// member, so more than one can be set if the element has several of these children.
        /// </summary>
        public static BodyPadding ReadColorStop(XmlReader reader)
        {
            BodyPadding stop = new BodyPadding();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return stop;
            }
            if (reader.IsEmptyElement)
            {
                return stop;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "extremeValue":
                            stop.Model = ReadExtremeValue(reader);
                            break;
                        case "number":
                            stop.Inset = ReadNumberValue(reader);
                            break;
                        case "percent":
                            stop.Spacing = ReadPercentValue(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return stop;
        }

        /// <summary>
        /// Reads the mid position the same way as ReadColorStop, but only number and percent are
        /// recognised; an extremeValue child is passed over.
        /// </summary>
        public static PaddingSet ReadMidColorStop(XmlReader reader)
        {
            PaddingSet stop = new PaddingSet();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return stop;
            }
            if (reader.IsEmptyElement)
            {
                return stop;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "number":
                            stop.Inset = ReadNumberValue(reader);
                            break;
                        case "percent":
                            stop.Spacing = ReadPercentValue(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return stop;
        }

        /// <summary>
        /// Reads valueColorPositions. count goes through ReadContentAsInt into Version, min and max
        /// go through ReadColorStop into Body and Frame, and mid goes through ReadMidColorStop into
        /// Margins.
        /// </summary>
        public static BodyProperties ReadValueColorPositions(XmlReader reader)
        {
            BodyProperties positions = new BodyProperties();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return positions;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "count")
                {
                    // ReadContentAsInt throws on text that is not a whole number in the XML
                    // integer format, such as 3.0 or an empty value.
                    positions.Version = reader.ReadContentAsInt();
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return positions;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "min":
                            positions.Body = ReadColorStop(reader);
                            break;
                        case "mid":
                            positions.Margins = ReadMidColorStop(reader);
                            break;
                        case "max":
                            positions.Frame = ReadColorStop(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return positions;
        }

        /// <summary>
        /// Reads seriesName, categoryName and value into Wrapped, Vertical and Locked as booleans.
        /// Absent attributes leave their flags at the default.
        /// </summary>
        public static TextFlags ReadDataLabelVisibility(XmlReader reader)
        {
            TextFlags visibility = new TextFlags();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return visibility;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "seriesName":
                        visibility.Wrapped = reader.ReadContentAsBoolean();
                        break;
                    case "categoryName":
                        visibility.Vertical = reader.ReadContentAsBoolean();
                        break;
                    case "value":
                        visibility.Locked = reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
            return visibility;
        }

        /// <summary>
        /// Reads one dataLabel override. idx is wrapped in UIntValue for Paragraph, and pos is
        /// parsed into DataLabelPosition2 and wrapped in MarkerRef for Marker. Then the format
        /// children fill their members, and the separator text goes to Name.
        /// </summary>
        public static GroupShape ReadDataLabelEntry(XmlReader reader)
        {
            GroupShape dataLabel = new GroupShape();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return dataLabel;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "idx":
                        dataLabel.Paragraph = new UIntValue { Index = uint.Parse(reader.ReadContentAsString()) };
                        break;
                    case "pos":
                        // A new MarkerRef is built for each pos attribute, so Marker is null or
                        // default only when pos is absent, never half-filled.
                        dataLabel.Marker = new MarkerRef { Marker = (DataLabelPosition2) Enum.Parse(typeof(DataLabelPosition2), reader.ReadContentAsString()) };
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return dataLabel;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "numFmt":
                            dataLabel.TextBody = ReadNumberFormat(reader);
                            break;
                        case "spPr":
                            dataLabel.Transform = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            dataLabel.Outline = ChartXmlReader.ReadTextBody2(reader);
                            break;
                        case "visibility":
                            dataLabel.AltText = ReadDataLabelVisibility(reader);
                            break;
                        case "separator":
                            dataLabel.Name = reader.ReadElementContentAsString();
                            // ReadElementContentAsString has already moved past </separator>, so
                            // the next pass looks at that node instead of reading past it. Without
                            // this, a sibling that follows at once, such as visibility, would be
                            // skipped.
                            skipRead = true;
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return dataLabel;
        }

        /// <summary>
        /// Reads the idx attribute of a dataLabelHidden element into Id as a uint.
        /// </summary>
        public static ShapeIdValue ReadDataLabelIndex(XmlReader reader)
        {
            ShapeIdValue index = new ShapeIdValue();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return index;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "idx")
                {
                    index.Id = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            return index;
        }

        /// <summary>
        /// Reads the dataLabels of a series. pos sets the series-wide Marker, and the shared
        /// children fill the same members as in ReadDataLabelEntry. Each dataLabel and
        /// dataLabelHidden child is appended to Children and Comments in document order.
        /// </summary>
        public static ChartGroup ReadDataLabels(XmlReader reader)
        {
            ChartGroup dataLabels = new ChartGroup();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return dataLabels;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "pos")
                {
                    dataLabels.Marker = new MarkerRef { Marker = (DataLabelPosition2) Enum.Parse(typeof(DataLabelPosition2), reader.ReadContentAsString()) };
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return dataLabels;
            }
            int depth = reader.Depth;
            bool skipRead = false;
            while (skipRead || reader.Read())
            {
                skipRead = false;
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "numFmt":
                            dataLabels.TextBody = ReadNumberFormat(reader);
                            break;
                        case "spPr":
                            dataLabels.Transform = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            dataLabels.Outline = ChartXmlReader.ReadTextBody2(reader);
                            break;
                        case "visibility":
                            dataLabels.AltText = ReadDataLabelVisibility(reader);
                            break;
                        case "separator":
                            dataLabels.Name = reader.ReadElementContentAsString();
                            // Same skipRead step as in ReadDataLabelEntry: a dataLabel that comes
                            // right after the separator is still dispatched.
                            skipRead = true;
                            break;
                        case "dataLabel":
                            dataLabels.Children.Add(ReadDataLabelEntry(reader));
                            break;
                        case "dataLabelHidden":
                            dataLabels.Comments.Add(ReadDataLabelIndex(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return dataLabels;
        }

        /// <summary>
        /// Reads one series. layoutId is parsed into ExtendedChartType for Locks, hidden goes into
        /// IsHidden, ownerIdx and formatIdx go as uints into Id and Labels, and uniqueId goes as
        /// text into Drawings. The dataId child gives the value that ApplySeriesColors later
        /// matches against a data set's id.
        /// </summary>
        public static ShapeData ReadSeries(XmlReader reader)
        {
            ShapeData series = new ShapeData();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return series;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "layoutId":
                        // layoutId must name an ExtendedChartType member exactly; an unknown chart
                        // layout name throws ArgumentException and stops the whole chart read.
                        series.Locks = (ExtendedChartType) Enum.Parse(typeof(ExtendedChartType), reader.ReadContentAsString());
                        break;
                    case "hidden":
                        series.IsHidden = reader.ReadContentAsBoolean();
                        break;
                    case "ownerIdx":
                        series.Id = uint.Parse(reader.ReadContentAsString());
                        break;
                    case "uniqueId":
                        series.Drawings = reader.ReadContentAsString();
                        break;
                    case "formatIdx":
                        series.Labels = uint.Parse(reader.ReadContentAsString());
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return series;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "tx":
                            series.PrimaryAxis = ReadTextBody(reader);
                            break;
                        case "spPr":
                            series.SecondaryAxis = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "valueColors":
                            series.PlotFormat = ReadColorScale(reader);
                            break;
                        case "valueColorPositions":
                            series.Fill = ReadValueColorPositions(reader);
                            break;
                        case "dataPt":
                            series.Layout.Add(ReadDataPoint(reader));
                            break;
                        case "dataLabels":
                            ((PlotAreaModel) series).Frame = ReadDataLabels(reader);
                            break;
                        case "dataId":
                            // ApplySeriesColors reads this Frame.Count as the key into the data
                            // set map. For <dataId val="2"/> the series is matched with the data
                            // element whose id is 2.
                            series.Frame = ReadUnsignedValue(reader);
                            break;
                        case "layoutPr":
                            series.Picture = ReadLayoutProperties(reader);
                            break;
                        case "axisId":
                            // Each axisId child adds one IndexHolder, so Connections lists the
                            // axes in document order.
                            series.Connections.Add(ReadUnsignedSetting(reader));
                            break;
                        case "extLst":
                            series.Extensions.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return series;
        }

        /// <summary>
        /// Reads legend. pos is parsed into LegendLayoutPosition and wrapped in FormatRef for Size,
        /// align goes into Mode, and overlay is converted into Owner. spPr, txPr and extLst fill
        /// Frame, Style and Fill.
        /// </summary>
        public static ShapeOptions ReadLegend(XmlReader reader)
        {
            ShapeOptions legend = new ShapeOptions();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return legend;
            }
            while (reader.MoveToNextAttribute())
            {
                switch (reader.LocalName)
                {
                    case "pos":
                        // A new FormatRef wraps each pos value; an unknown position name throws
                        // ArgumentException before the wrapper is built.
                        legend.Size = new FormatRef { Value = (LegendLayoutPosition) Enum.Parse(typeof(LegendLayoutPosition), reader.ReadContentAsString()) };
                        break;
                    case "align":
                        legend.Mode = (ScaleAnchor) Enum.Parse(typeof(ScaleAnchor), reader.ReadContentAsString());
                        break;
                    case "overlay":
                        legend.Owner = (BoolFlag) reader.ReadContentAsBoolean();
                        break;
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return legend;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "spPr":
                            legend.Frame = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            legend.Style = ChartXmlReader.ReadTextBody2(reader);
                            break;
                        case "extLst":
                            legend.Fill = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return legend;
        }

        /// <summary>
        /// Reads plotSurface: spPr goes into Outline and each extLst into Extensions.
        /// </summary>
        public static ShapeOutlineGroup ReadPlotSurface(XmlReader reader)
        {
            ShapeOutlineGroup plotSurface = new ShapeOutlineGroup();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return plotSurface;
            }
            if (reader.IsEmptyElement)
            {
                return plotSurface;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "spPr":
                            plotSurface.Outline = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "extLst":
                            plotSurface.Extensions.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return plotSurface;
        }

        /// <summary>
        /// Reads plotAreaRegion. plotSurface goes into OutlineGroup and each series is appended to
        /// Shapes in document order. Shapes is the list that ReadChartSpace passes to
        /// ApplySeriesColors.
        /// </summary>
        public static DrawingContainer2 ReadPlotAreaRegion(XmlReader reader)
        {
            DrawingContainer2 region = new DrawingContainer2();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return region;
            }
            if (reader.IsEmptyElement)
            {
                return region;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "plotSurface":
                            region.OutlineGroup = ReadPlotSurface(reader);
                            break;
                        case "series":
                            region.Shapes.Add(ReadSeries(reader));
                            break;
                        case "extLst":
                            region.Extensions.Add(ChartXmlReader.ReadExtensionItem(reader));
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return region;
        }

        /// <summary>
        /// Reads plotArea. plotAreaRegion goes into Palette, each axis into Links, spPr into Theme
        /// and extLst into Format.
        /// </summary>
        public static ObjectContainer ReadPlotArea(XmlReader reader)
        {
            ObjectContainer plotArea = new ObjectContainer();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return plotArea;
            }
            if (reader.IsEmptyElement)
            {
                return plotArea;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "plotAreaRegion":
                            plotArea.Palette = ReadPlotAreaRegion(reader);
                            break;
                        case "axis":
                            // ReadAxis returns a ShapeModel, and the explicit cast converts it to
                            // SeriesFormatDetail before it is added to Links.
                            plotArea.Links.Add((SeriesFormatDetail) ReadAxis(reader));
                            break;
                        case "spPr":
                            plotArea.Theme = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "extLst":
                            plotArea.Format = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return plotArea;
        }

        /// <summary>
        /// Reads chart. title, plotArea, legend and extLst fill Layout, Container, Options and
        /// Effects. Container.Palette.Shapes is the series list that ApplySeriesColors walks.
        /// </summary>
        public static DrawingModel ReadChart(XmlReader reader)
        {
            DrawingModel chart = new DrawingModel();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return chart;
            }
            if (reader.IsEmptyElement)
            {
                return chart;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "title":
                            chart.Layout = ReadChartTitle(reader);
                            break;
                        case "plotArea":
                            chart.Container = ReadPlotArea(reader);
                            break;
                        case "legend":
                            chart.Options = ReadLegend(reader);
                            break;
                        case "extLst":
                            chart.Effects = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return chart;
        }

        /// <summary>
        /// Reads fmtOvr: idx goes into Index as a uint, spPr into Outline and extLst into Style.
        /// </summary>
        public static ShapeStyleReference ReadFormatOverride(XmlReader reader)
        {
            ShapeStyleReference formatOverride = new ShapeStyleReference();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return formatOverride;
            }
            while (reader.MoveToNextAttribute())
            {
                if (reader.LocalName == "idx")
                {
                    formatOverride.Index = uint.Parse(reader.ReadContentAsString());
                }
            }
            reader.MoveToElement();
            if (reader.IsEmptyElement)
            {
                return formatOverride;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "spPr":
                            formatOverride.Outline = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "extLst":
                            formatOverride.Style = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return formatOverride;
        }

        /// <summary>
        /// Appends each fmtOvr child to References in document order.
        /// </summary>
        public static StyleReferenceList ReadFormatOverrides(XmlReader reader)
        {
            StyleReferenceList overrides = new StyleReferenceList();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return overrides;
            }
            if (reader.IsEmptyElement)
            {
                return overrides;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if ((reader.NodeType == XmlNodeType.Element) && (reader.LocalName == "fmtOvr"))
                {
                    overrides.References.Add(ReadFormatOverride(reader));
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return overrides;
        }

        /// <summary>
        /// Top-level reader for the chartSpace root, entered with the reader on the root start
        /// element, as after MoveToContent. It reads chartData, chart and the part-wide shape,
        /// text, colour map, format override and print settings children, then links series to data
        /// sets.
        /// </summary>
        public static ChartPartModel ReadChartSpace(XmlReader reader)
        {
            ChartPartModel chartSpace = new ChartPartModel();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return chartSpace;
            }
            if (reader.IsEmptyElement)
            {
                return chartSpace;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "chartData":
                            chartSpace.DataLabels = ReadExternalChartData(reader);
                            break;
                        case "chart":
                            chartSpace.Background = ReadChart(reader);
                            break;
                        case "spPr":
                            chartSpace.Fill = ChartXmlReader.ReadShapeProperties2(reader);
                            break;
                        case "txPr":
                            chartSpace.Effects = ChartXmlReader.ReadTextBody2(reader);
                            break;
                        case "clrMapOvr":
                            // The colour map override goes to AxisSet, read by
                            // ChartXmlReader.ReadColorMapOverride, which is one of several readers
                            // of this class's sibling used here.
                            chartSpace.AxisSet = ChartXmlReader.ReadColorMapOverride(reader);
                            break;
                        case "fmtOvrs":
                            chartSpace.Stylesheet = ReadFormatOverrides(reader);
                            break;
                        case "printSettings":
                            chartSpace.Theme = ChartXmlReader.ReadPrintSettings(reader);
                            break;
                        case "extLst":
                            chartSpace.Transform = ChartXmlReader.ReadExtensionContainer(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            // Runs after the loop so that chartData and chart are both fully read whatever order
            // they appear in. It reaches the series through Background.Container.Palette.Shapes
            // and the data sets through DataLabels.DataSets.
            ApplySeriesColors(chartSpace.Background.Container.Palette.Shapes, chartSpace.DataLabels.DataSets);
            reader.MoveToElement();
            return chartSpace;
        }

        /// <summary>
        /// Copies the text of each series' matching data set into its AltText. The series' dataId
        /// value is looked up among the data set ids, and on a match a new AltTextInfo with the
        /// same Description and Title is assigned. A series without a match keeps its AltText.
        /// </summary>
        public static void ApplySeriesColors(List<ShapeData> seriesList, List<CategoryDataSet> dataSets)
        {
            Dictionary<uint, AltTextInfo> colorMap = BuildColorMap(dataSets);
            for (int i = 0; i < seriesList.Count; i++)
            {
                ShapeData series = seriesList[i];
                // A series with no Frame has no data link and is passed over.
                if (series.Frame != null)
                {
                    uint key = series.Frame.Count;
                    AltTextInfo info = null;
                    // TryGetValue leaves info null on a miss, so an unmatched key changes nothing.
                    // For a series with dataId 1 and data sets with ids 0 and 1, the texts of the
                    // second data set are copied.
                    colorMap.TryGetValue(key, out info);
                    if (info != null)
                    {
                        // A fresh copy per series keeps two series with the same dataId from
                        // sharing one AltTextInfo, so changing one series' AltText changes neither
                        // the other series nor the map.
                        AltTextInfo copy = new AltTextInfo {
                            Description = info.Description,
                            Title = info.Title
                        };
                        series.AltText = copy;
                    }
                }
            }
        }

        /// <summary>
        /// Builds a map from data set id to an AltTextInfo. Its Description is the text of the
        /// first numDim's f element and its Title is the text of the first strDim's f element. A
        /// data set with neither keeps both at the AltTextInfo defaults. Dictionary.Add throws
        /// ArgumentException when two data sets share an id.
        /// </summary>
        public static Dictionary<uint, AltTextInfo> BuildColorMap(List<CategoryDataSet> dataSets)
        {
            Dictionary<uint, AltTextInfo> colorMap = new Dictionary<uint, AltTextInfo>();
            for (int i = 0; i < dataSets.Count; i++)
            {
                uint key = dataSets[i].Order;
                AltTextInfo info = new AltTextInfo();
                // Only the first numDim counts. With two numDim children, the formula text of the
                // second is not used.
                if ((dataSets[i].Ranges != null) && (dataSets[i].Ranges.Count > 0))
                {
                    // Start is the IdValuePair that ReadTextDirection filled from f, so Value is
                    // the formula text, for example Sheet1!$B$2:$B$5.
                    info.Description = dataSets[i].Ranges[0].Start.Value;
                }
                if ((dataSets[i].Axes != null) && (dataSets[i].Axes.Count > 0))
                {
                    // Same rule for the strDim list: only the f text of the first entry in Axes
                    // becomes Title.
                    info.Title = dataSets[i].Axes[0].Start.Value;
                }
                colorMap.Add(key, info);
            }
            return colorMap;
        }

        /// <summary>
        /// Reads a colour-transform document from a package entry. The root's meth and id
        /// attributes go into Language and Text, and schemeClr, variation and srgbClr children are
        /// appended to Runs, LineEnds and Effects in document order.
        /// </summary>
        public static RichText2 ReadColorTransform(IPackageEntry entry, IPackageArchive archive)
        {
            RichText2 colors = new RichText2();
            // The using block disposes the XmlReader on every return path, including the early
            // returns for an empty root.
            using (XmlReader reader = XmlReader.Create(entry.OpenStream()))
            {
                // MoveToContent skips the XML declaration, comments and whitespace and stops on
                // the root element, so the attribute and depth checks below apply to the root.
                reader.MoveToContent();
                if (reader.IsEmptyElement && !reader.HasAttributes)
                {
                    return colors;
                }
                while (reader.MoveToNextAttribute())
                {
                    switch (reader.LocalName)
                    {
                        case "meth":
                            colors.Language = reader.ReadContentAsString();
                            break;
                        case "id":
                            colors.Text = reader.ReadContentAsString();
                            break;
                    }
                }
                reader.MoveToElement();
                if (reader.IsEmptyElement)
                {
                    return colors;
                }
                // The root is at depth 0, so its direct children are at depth 1 and the loop ends
                // when the root's end tag brings the depth back to 0.
                int depth = reader.Depth;
                while (reader.Read())
                {
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        switch (reader.LocalName)
                        {
                            case "schemeClr":
                                colors.Runs.Add(ChartXmlReader.ReadPresetColor(reader));
                                break;
                            case "variation":
                                colors.LineEnds.Add(ReadColorVariation(reader));
                                break;
                            case "srgbClr":
                                colors.Effects.Add(ChartXmlReader.ReadSpreadsheetColor(reader));
                                break;
                        }
                    }
                    if (reader.Depth <= depth)
                    {
                        break;
                    }
                }
                reader.MoveToElement();
                return colors;
            }
        }

        /// <summary>
        /// Reads a variation element: its lumMod and lumOff children go through
        /// ChartXmlReader.ReadStringValue2 into StartArrow and EndArrow. A repeated child replaces
        /// the earlier one.
        /// </summary>
        private static LineEnds ReadColorVariation(XmlReader reader)
        {
            LineEnds variation = new LineEnds();
            if (reader.IsEmptyElement && !reader.HasAttributes)
            {
                return variation;
            }
            if (reader.IsEmptyElement)
            {
                return variation;
            }
            int depth = reader.Depth;
            while (reader.Read())
            {
                if (reader.Depth <= depth)
                {
                    break;
                }
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "lumMod":
                            variation.StartArrow = ChartXmlReader.ReadStringValue2(reader);
                            break;
                        case "lumOff":
                            variation.EndArrow = ChartXmlReader.ReadStringValue2(reader);
                            break;
                    }
                }
                if (reader.Depth <= depth)
                {
                    break;
                }
            }
            reader.MoveToElement();
            return variation;
        }
    }
}
