/*
 * Reads and writes the Chart report item of an RDL document, converting between Chart objects and
 * XML. ReadElement walks the chart element with a ManagedXmlReader and hands each child to a
 * nested reader for axes, groupings, series, data points, legend, titles and extension-namespace
 * data. After that it may add a static series grouping and then calls Upgrade, which moves the
 * single value axis into ChartValueAxes. WriteElement emits the same structure through an
 * XmlWriter, skips parts that the IsDefault helpers judge unchanged, and puts extension data under
 * the dd prefix. When IsBaseRdl2008 is set, reading maps 2008-only enumeration names to fallbacks,
 * and writing registers errors for elements that scheme does not accept.
 */
using GrapeCity.QuaveRen.Extensibility.Definition.Components;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.ReportObjectModel.Rdl.Persistence;
using GrapeCity.QuaveRen.ReportsCore.ReportObjectModel.Rdl.Surrogates;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.ReportObjectModel.Rdl.Surrogates
{
    /// <summary>
    /// Surrogate for the Chart model type. Most private readers below expect the reader to sit on
    /// the start tag they parse. They return either on that element's matching end tag or, for an
    /// empty element, still on its start tag. This lets the calling loop go on with reader.Read()
    /// without skipping a sibling.
    /// </summary>
    internal sealed class ChartSurrogate : DataRegionSurrogate<Chart>
    {
        /// <summary>
        /// Passes the base the manager returned by Fork2005 and the element name "Chart", the same
        /// name WriteElement uses for its start tag.
        /// </summary>
        public ChartSurrogate(Manager manager)
            : base(manager.Fork2005(), "Chart")
        {
        }

        /// <summary>
        /// Fills chart from the Chart element at the reader. Each node is first offered to
        /// ReadDataRegionProperty. Children in the extension namespace, as judged by
        /// IsDDRdlExtensionNamespace, go to the first switch and all other children go to the RDL
        /// switch. A local name such as ReferenceLine can therefore mean different things in each
        /// namespace. Children may come in any order because each one is dispatched on its own.
        /// Reading stops at the end tag whose local name equals ElementName.
        /// </summary>
        protected override void ReadElement(ManagedXmlReader reader, Chart chart)
        {
            // Cleared before anything else because Upgrade treats a non-empty ChartValueAxes as
            // proof that dd:ChartAreas was read. Axes left over from an earlier load into the same
            // object would otherwise stop the upgrade.
            chart.ChartValueAxes.Clear();
            // An empty <Chart/> returns here. Neither the static series synthesis below nor
            // Upgrade runs, so ChartValueAxes stays empty.
            if (reader.IsEmptyElement)
                return;
            // Only the Name attribute is taken. MoveToElement makes sure the reader is on the
            // element node, not on an attribute, before the loop calls Read to enter the children.
            if (reader.AttributeCount > 0)
            {
                chart.Name = reader.GetAttribute("Name");
                reader.MoveToElement();
            }
            while (reader.Read())
            {
                // ReadDataRegionProperty returns true when it has consumed the node as a shared
                // data region property. Only nodes it declines reach the chart-specific switches
                // below.
                if (!ReadDataRegionProperty(chart, reader))
                {
                    if (reader.NodeType == XmlNodeType.Element)
                    {
                        // Extension children: Properties and ChartCustomPaletteColors append to
                        // their collections, ReferenceLine, LayerName and ChartPalette replace
                        // single values, and ChartAreas supplies the multi-axis list. Any other
                        // extension name registers the same fixed warning text.
                        if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                        {
                            switch (reader.LocalName)
                            {
                                case "Properties":
                                    chart.Properties.AddRange(ReadProperties(reader));
                                    break;
                                case "ChartCustomPaletteColors":
                                    chart.ChartCustomPaletteColors.AddRange(ReadCustomPaletteColors(reader));
                                    break;
                                case "ReferenceLine":
                                    chart.ReferenceLine = ReadReferenceLine(reader);
                                    break;
                                case "LayerName":
                                    // LayerName and ChartPalette are stored as plain text. Because
                                    // ChartPalette is a string, it can hold a name the Palette
                                    // enum cannot represent, and WriteElement uses the two values
                                    // to choose which palette element to emit.
                                    chart.LayerName = reader.ReadString();
                                    break;
                                case "ChartPalette":
                                    chart.ChartPalette = reader.ReadString();
                                    break;
                                case "ChartAreas":
                                    // Adds the axes found under
                                    // ChartAreas/ChartArea/ChartValueAxes. A non-empty result
                                    // later makes Upgrade skip the single-axis conversion.
                                    chart.ChartValueAxes.AddRange(ReadChartAreas(reader));
                                    break;
                                default:
                                    Manager.RegisterWarning("Expected element 'Properties'.");
                                    break;
                            }
                        }
                        else
                        {
                            // The position is captured before any ReadString call moves the
                            // reader, so invalid-value errors from the cases below point at the
                            // start tag of the offending element.
                            int lineNumber = reader.LineNumber;
                            int linePosition = reader.LinePosition;
                            switch (reader.LocalName)
                            {
                                case "Action":
                                    chart.Action = ReadUsingSurrogate<Action>(reader);
                                    break;
                                case "Bookmark":
                                    chart.Bookmark = ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case "CategoryAxis":
                                    chart.CategoryAxis = ReadValueCategoryAxis(reader);
                                    break;
                                case "CategoryGroupings":
                                    chart.CategoryGroupings.AddRange(ReadCategoryGroupings(reader));
                                    break;
                                case "ChartData":
                                    chart.ChartData.AddRange(ReadChartSeries(reader));
                                    break;
                                case "ChartElementOutput":
                                    chart.ChartElementOutput = reader.ReadEnum(chart.ChartElementOutput);
                                    break;
                                case "Custom":
                                    chart.Custom = ReadUsingSurrogate<Custom>(reader);
                                    break;
                                case "DataElementName":
                                    chart.DataElementName = reader.ReadString();
                                    break;
                                case "DataElementOutput":
                                    chart.DataElementOutput = reader.ReadEnum(chart.DataElementOutput);
                                    break;
                                case "DataSetName":
                                    chart.DataSetName = reader.ReadString();
                                    break;
                                case "Filters":
                                    Manager.RegisterVerbose("Finding Filters Surrogate");
                                    // The Filters surrogate is looked up by name in the manager's
                                    // namespace, and its result is cast with as to IList<Filter>
                                    // before AddRange. When no surrogate is registered, nothing is
                                    // added to Filters.
                                    SurrogateBase filtersSurrogate = Manager.Surrogates.GetSurrogate("Filters", Manager.NamespaceUri);
                                    if (filtersSurrogate != null)
                                    {
                                        Manager.RegisterVerbose("Returned from Filters surrogate");
                                        chart.Filters.AddRange(filtersSurrogate.Read(reader) as System.Collections.Generic.IList<Filter>);
                                        break;
                                    }
                                    break;
                                case "Height":
                                    // Height, Left, Top and Width all go through ValidateLength
                                    // with the bounds 0 and 160, and range handling is left to
                                    // that helper.
                                    chart.Height = SurrogateCommon.ValidateLength(reader.ReadString(), "Height", 0.0f, 160f);
                                    break;
                                case "KeepTogether":
                                    chart.KeepTogether = reader.Read(chart.KeepTogether);
                                    break;
                                case "Label":
                                    chart.Label = ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case "Left":
                                    chart.Left = SurrogateCommon.ValidateLength(reader.ReadString(), "Left", 0.0f, 160f);
                                    break;
                                case "Legend":
                                    chart.Legend = ReadLegend(reader);
                                    break;
                                case "LinkToChild":
                                    chart.LinkToChild = reader.ReadString();
                                    break;
                                case "NoRows":
                                    chart.NoRows = ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case "PageBreakAtEnd":
                                    chart.PageBreakAtEnd = reader.Read(chart.PageBreakAtEnd);
                                    break;
                                case "PageBreakAtStart":
                                    chart.PageBreakAtStart = reader.Read(chart.PageBreakAtStart);
                                    break;
                                // Under the 2008 base, a name that ChartPalette lacks but
                                // RDL2008_ChartPalette lists is accepted and stored as
                                // ChartPalette.Default. Any other text goes to Enum.Parse, whose
                                // ArgumentException for unknown names becomes an invalid-data-type
                                // error at the captured position. Subtype, Type, the data label
                                // Position, the marker Type, the legend Layout and ProjectionMode
                                // follow the same pattern, each with its own fallback.
                                case "Palette":
                                    try
                                    {
                                        string str = reader.ReadString();
                                        if (IsBaseRdl2008 && !Enum.IsDefined(typeof(ChartPalette), str) && Enum.IsDefined(typeof(RDL2008_ChartPalette), str))
                                        {
                                            chart.Palette = ChartPalette.Default;
                                            break;
                                        }
                                        // This Enum.Parse overload is case-sensitive, so "default"
                                        // fails where "Default" succeeds. It also accepts a
                                        // numeric string and converts it without checking that the
                                        // number is a defined member.
                                        chart.Palette = (ChartPalette)Enum.Parse(typeof(ChartPalette), str);
                                        break;
                                    }
                                    catch (ArgumentException)
                                    {
                                        // ReadString has already consumed the text, so the error
                                        // uses the position captured at the start tag, and
                                        // chart.Palette keeps its previous value.
                                        SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                        break;
                                    }
                                case "PlotArea":
                                    chart.PlotArea = ReadPlotArea(reader);
                                    break;
                                case "PointWidth":
                                    // PointWidth is nullable, so an absent element leaves it null.
                                    // ValidateNullableInteger gets the range 0 to int.MaxValue
                                    // plus the start-tag position for error reporting.
                                    chart.PointWidth = SurrogateCommon.ValidateNullableInteger(reader.ReadString(), "PointWidth", 0, int.MaxValue, lineNumber, linePosition);
                                    break;
                                case "RepeatWith":
                                    chart.RepeatWith = reader.ReadString();
                                    break;
                                case "SeriesGroupings":
                                    chart.SeriesGroupings.AddRange(ReadSeriesGroupings(reader));
                                    break;
                                case "Style":
                                    chart.Style = ReadUsingSurrogate<Style>(reader);
                                    break;
                                case "Subtype":
                                    try
                                    {
                                        string str = reader.ReadString();
                                        // Same mapping as Palette: a 2008-only subtype name
                                        // becomes ChartSubtype.Plain.
                                        if (IsBaseRdl2008 && !Enum.IsDefined(typeof(ChartSubtype), str) && Enum.IsDefined(typeof(RDL2008_ChartSubtype), str))
                                        {
                                            chart.Subtype = ChartSubtype.Plain;
                                            break;
                                        }
                                        chart.Subtype = (ChartSubtype)Enum.Parse(typeof(ChartSubtype), str);
                                        break;
                                    }
                                    catch (ArgumentException)
                                    {
                                        SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                        break;
                                    }
                                case "ThreeDProperties":
                                    chart.ThreeDProperties = ReadThreeDProperties(reader);
                                    break;
                                case "Title":
                                    chart.Title = ReadTitle(reader);
                                    break;
                                case "ToolTip":
                                    chart.ToolTip = ExpressionInfo.Parse(reader.ReadString());
                                    break;
                                case "Top":
                                    chart.Top = SurrogateCommon.ValidateLength(reader.ReadString(), "Top", 0.0f, 160f);
                                    break;
                                case "Type":
                                    try
                                    {
                                        string str = reader.ReadString();
                                        // Same mapping as Palette: a 2008-only chart type name
                                        // becomes ChartType.Column.
                                        if (IsBaseRdl2008 && !Enum.IsDefined(typeof(ChartType), str) && Enum.IsDefined(typeof(RDL2008_ChartType), str))
                                        {
                                            chart.Type = ChartType.Column;
                                            break;
                                        }
                                        chart.Type = (ChartType)Enum.Parse(typeof(ChartType), str);
                                        break;
                                    }
                                    catch (ArgumentException)
                                    {
                                        SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                        break;
                                    }
                                case "ValueAxis":
                                    chart.ValueAxis = ReadValueCategoryAxis(reader);
                                    break;
                                case "Visibility":
                                    chart.Visibility = ReadUsingSurrogate<Visibility>(reader);
                                    break;
                                case "Width":
                                    chart.Width = SurrogateCommon.ValidateLength(reader.ReadString(), "Width", 0.0f, 160f);
                                    break;
                                case "ZIndex":
                                    // ZIndex is not nullable and uses the same 0 to int.MaxValue
                                    // range as PointWidth.
                                    chart.ZIndex = SurrogateCommon.ValidateInteger(reader.ReadString(), "ZIndex", 0, int.MaxValue, lineNumber, linePosition);
                                    break;
                                default:
                                    Manager.RegisterWarning("Unexpected node for Chart: {0},", reader.LocalName);
                                    break;
                            }
                        }
                    }
                    else if (reader.NodeType == XmlNodeType.EndElement && ElementName == reader.LocalName)
                        break;
                }
            }
            // Scans the series groupings for one that already carries static series. The scan
            // stops at the first one it finds.
            bool flag = false;
            foreach (SeriesGrouping seriesGrouping in chart.SeriesGroupings)
            {
                if (seriesGrouping.StaticSeries != null && seriesGrouping.StaticSeries.Count > 0)
                {
                    flag = true;
                    break;
                }
            }
            // When no static series exist but ChartData has series, a grouping with one unlabeled
            // StaticMember per series is appended. Example: three ChartSeries and a single dynamic
            // SeriesGrouping end with two groupings, and the appended one holds three members
            // whose Label is ExpressionInfo.EmptyString.
            if (!flag && chart.ChartData.Count > 0)
            {
                SeriesGrouping seriesGrouping = new SeriesGrouping();
                for (int index = 0; index < chart.ChartData.Count; ++index)
                {
                    StaticMember staticMember = new StaticMember();
                    staticMember.Label = ExpressionInfo.EmptyString;
                    seriesGrouping.StaticSeries.Add(staticMember);
                }
                chart.SeriesGroupings.Add(seriesGrouping);
            }
            Manager.RegisterVerbose("End Chart surrogate OnRead");
            // Upgrade runs last because it copies ChartData, Type, Subtype, ValueAxis and
            // ReferenceLine, which must all have been read by then.
            Upgrade(chart);
        }

        /// <summary>
        /// Converts the single-axis layout into the multi-axis one when no dd:ChartAreas was read.
        /// The Axis of chart.ValueAxis is placed in a new ValueCategoryAxis inside ChartValueAxes,
        /// renamed Y1 and given the chart-level ReferenceLine. Each series is bound to Y1 and takes
        /// the chart's Type and Subtype, overriding any dd:Type or dd:Subtype read for that series.
        /// The chart's ValueAxis and ReferenceLine are then replaced by new objects.
        /// </summary>
        private static void Upgrade(Chart chart)
        {
            // A non-empty list means the axes came from dd:ChartAreas, and in that case nothing is
            // converted.
            if (chart.ChartValueAxes.Count > 0)
                return;
            var axis = chart.ValueAxis.Axis;
            axis.ReferenceLine = chart.ReferenceLine;
            // Giving the axis a non-null name means IsDefaultAxis never treats it as default, so
            // WriteChartValueAxes always writes it back, together with its reference line.
            axis.Name = "Y1";
            foreach (var series in chart.ChartData)
            {
                series.ValueAxisName = "Y1";
                series.Type = chart.Type;
                series.Subtype = chart.Subtype;
            }
            // Fresh objects replace the legacy values so that the axis data and the reference line
            // are held only by the entry in ChartValueAxes.
            chart.ValueAxis = new ValueCategoryAxis();
            chart.ReferenceLine = new ReferenceLine();
            chart.ChartValueAxes.Add(new ValueCategoryAxis() { Axis = axis });
        }

        /// <summary>
        /// Scans the children of dd:ChartAreas and returns the axes of the first ChartArea it
        /// finds. Other elements met before it register warnings, and a list with no ChartArea
        /// yields an empty array. Because it returns early, the remaining ChartArea and ChartAreas
        /// end tags are met afterwards by ReadElement's loop. Local names are compared without a
        /// namespace check, matching WriteChartValueAxes, which writes ChartArea and its children
        /// without the dd prefix.
        /// </summary>
        private IEnumerable<ValueCategoryAxis> ReadChartAreas(ManagedXmlReader reader)
        {
            string endName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "ChartArea":
                            return ReadChartArea(reader);
                        default:
                            Manager.RegisterWarning("Unexpected node for ChartAreas: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endName)
                    break;
            }
            return new ValueCategoryAxis[0];
        }

        /// <summary>
        /// Same scan one level down: returns the axes read from the first ChartValueAxes child of a
        /// ChartArea, or an empty array if there is none.
        /// </summary>
        private IEnumerable<ValueCategoryAxis> ReadChartArea(ManagedXmlReader reader)
        {
            string endName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "ChartValueAxes":
                            return ReadChartValueAxes(reader);
                        default:
                            Manager.RegisterWarning("Unexpected node for ChartArea: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endName)
                    break;
            }
            return new ValueCategoryAxis[0];
        }

        /// <summary>
        /// Collects one ValueCategoryAxis per ChartAxis child, in document order. Each is parsed by
        /// ReadValueCategoryAxis, so its inner Axis element is handled exactly like the RDL
        /// CategoryAxis and ValueAxis.
        /// </summary>
        private IEnumerable<ValueCategoryAxis> ReadChartValueAxes(ManagedXmlReader reader)
        {
            var axes = new List<ValueCategoryAxis>();
            string endName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "ChartAxis":
                            axes.Add(ReadValueCategoryAxis(reader));
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for ChartValueAxes: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == endName)
                    break;
            }
            return axes;
        }

        /// <summary>
        /// Shared reader for CategoryAxis, ValueAxis and ChartAxis. It stops at the end tag with
        /// the local name it started on, which lets all three element names use it. An empty
        /// element yields a ValueCategoryAxis with its constructed Axis, and with several Axis
        /// children the last one wins.
        /// </summary>
        private ValueCategoryAxis ReadValueCategoryAxis(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadValue/CategoryAxis");
            string localName = reader.LocalName;
            ValueCategoryAxis valueCategoryAxis = new ValueCategoryAxis();
            if (reader.IsEmptyElement)
                return valueCategoryAxis;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "Axis":
                            valueCategoryAxis.Axis = ReadAxis(reader);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Value/CategoryAxis: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End Read Value/CategoryAxis");
            return valueCategoryAxis;
        }

        /// <summary>
        /// Parses an Axis element. Extension children are matched first, and unknown extension
        /// names are skipped without a warning, while unknown RDL names register one. Location goes
        /// through AxisLocationFromString, and any exception from it becomes an invalid-data-type
        /// error. Offset is parsed with Length.TryParse; on failure it keeps its previous value and
        /// an error is registered.
        /// </summary>
        private Axis ReadAxis(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin Read Axis");
            string localName = reader.LocalName;
            var axis = new Axis();
            if (reader.IsEmptyElement)
                return axis;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    int lineNumber = reader.LineNumber;
                    int linePosition = reader.LinePosition;
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {
                            case "EndCap":
                                // EndCap is parsed as a String-typed expression. IsDefaultAxis and
                                // WriteAxis compare it with the expression for "None".
                                axis.EndCap = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.String);
                                break;
                            case "AngledLabels":
                                axis.AngledLabels = reader.ReadBool();
                                break;
                            case "LabelsTextOrientation":
                                axis.LabelsTextOrientation = reader.ReadEnum(axis.LabelsTextOrientation);
                                break;
                            case "Location":
                                try
                                {
                                    axis.Location = AxisLocationFromString(reader.ReadString());
                                    break;
                                }
                                catch (Exception)
                                {
                                    SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                    break;
                                }
                            case "Name":
                                axis.Name = reader.ReadString();
                                break;
                            case "Offset":
                                Length result;
                                if (Length.TryParse(reader.ReadString(), out result))
                                {
                                    axis.Offset = result;
                                    break;
                                }
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                break;
                            case "ReferenceLine":
                                axis.ReferenceLine = ReadReferenceLine(reader);
                                break;
                        }
                        // continue skips the RDL switch below for every extension element,
                        // recognised or not.
                        continue;
                    }
                    switch (reader.LocalName)
                    {
                        case "CrossAt":
                            // CrossAt, MajorInterval, MinorInterval, Max and Min are parsed as
                            // Variant-typed expressions, and WriteAxis omits each of them while
                            // IsEmptyString is true.
                            axis.CrossAt = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                            break;
                        case "Interlaced":
                            axis.Interlaced = reader.Read(axis.Interlaced);
                            break;
                        case "LogScale":
                            axis.LogScale = reader.Read(axis.LogScale);
                            break;
                        case "MajorGridLines":
                            axis.MajorGridLines = ReadGridLines(reader);
                            break;
                        case "MajorInterval":
                            axis.MajorInterval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                            break;
                        case "MajorTickMarks":
                            axis.MajorTickMarks = reader.ReadEnum(axis.MajorTickMarks);
                            break;
                        case "Margin":
                            axis.Margin = reader.Read(axis.Margin);
                            break;
                        case "Max":
                            axis.Max = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                            break;
                        case "Min":
                            axis.Min = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                            break;
                        case "MinorGridLines":
                            axis.MinorGridLines = ReadGridLines(reader);
                            break;
                        case "MinorInterval":
                            axis.MinorInterval = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                            break;
                        case "MinorTickMarks":
                            axis.MinorTickMarks = reader.ReadEnum(axis.MinorTickMarks);
                            break;
                        case "Reverse":
                            axis.Reverse = reader.Read(axis.Reverse);
                            break;
                        case "Scalar":
                            axis.Scalar = reader.Read(axis.Scalar);
                            break;
                        case "Style":
                            axis.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        case "Title":
                            axis.Title = ReadAxisTitle(reader);
                            break;
                        case "Visible":
                            axis.Visible = reader.Read(axis.Visible);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Axis: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End Read Axis");
            return axis;
        }

        /// <summary>
        /// Reads MajorGridLines or MinorGridLines. The end-tag check uses the starting local name,
        /// so one method serves both; a repeated Style child replaces the earlier one.
        /// </summary>
        private GridLines ReadGridLines(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadGridLines");
            string localName = reader.LocalName;
            var gridLines = new GridLines();
            if (reader.IsEmptyElement)
                return gridLines;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "ShowGridLines":
                            gridLines.ShowGridLines = reader.Read(gridLines.ShowGridLines);
                            break;
                        case "Style":
                            gridLines.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Major/MinorGridLines: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadGridLines");
            return gridLines;
        }

        /// <summary>
        /// Treats every child element of CategoryGroupings as a CategoryGrouping, whatever its
        /// name. The inner loop ends on a CategoryGrouping end tag. DynamicCategories and
        /// StaticCategories consume their own subtrees, so the end tags inside them never stop the
        /// loop early. Unknown grandchildren register a warning.
        /// </summary>
        private CategoryGroupingCollection ReadCategoryGroupings(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadCategoryGroupings");
            string localName = reader.LocalName;
            CategoryGroupingCollection groupingCollection = new CategoryGroupingCollection();
            if (reader.IsEmptyElement)
                return groupingCollection;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The grouping is created before the emptiness test, so an empty
                    // <CategoryGrouping/> still adds a grouping with default content.
                    var categoryGrouping = new CategoryGrouping();
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.LocalName)
                                {
                                    case "DynamicCategories":
                                        categoryGrouping.DynamicCategories = ReadDynamicCategoriesSeries(reader);
                                        break;
                                    case "StaticCategories":
                                        categoryGrouping.StaticCategories.AddRange(ReadStaticCategoriesSeries(reader));
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for MatrixColumn: {0},", reader.LocalName);
                                        break;
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "CategoryGrouping")
                                break;
                        }
                    }
                    groupingCollection.Add(categoryGrouping);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadCategoryGrouping");
            return groupingCollection;
        }

        /// <summary>
        /// Serves DynamicCategories and DynamicSeries. It reads up to the end tag matching its
        /// starting name and reports that name in verbose and warning messages. Grouping goes
        /// through the Grouping surrogate, and Label is parsed as an expression, with the last one
        /// winning if it repeats.
        /// </summary>
        private DynamicCategoriesSeries ReadDynamicCategoriesSeries(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin Read" + reader.LocalName);
            string localName = reader.LocalName;
            var dynamicCategoriesSeries = new DynamicCategoriesSeries();
            if (reader.IsEmptyElement)
                return dynamicCategoriesSeries;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "Grouping":
                            dynamicCategoriesSeries.Grouping = ReadUsingSurrogate<Grouping>(reader);
                            break;
                        case "Sorting":
                            Manager.RegisterVerbose("Finding Sorting Surrogate");
                            // The Sorting surrogate's result is cast as SortByCollection and
                            // appended. If no such surrogate is registered, the Sorting collection
                            // is left untouched.
                            SurrogateBase surrogate = Manager.Surrogates.GetSurrogate("Sorting", Manager.NamespaceUri);
                            if (surrogate != null)
                            {
                                Manager.RegisterVerbose("Returned from Sorting Surrogate");
                                dynamicCategoriesSeries.Sorting.AddRange(surrogate.Read(reader) as SortByCollection);
                            }
                            break;
                        case "Label":
                            dynamicCategoriesSeries.Label = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for {0}: {1},", localName, reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End Read" + localName);
            return dynamicCategoriesSeries;
        }

        /// <summary>
        /// Serves StaticCategories and StaticSeries. Every child becomes one StaticMember, and only
        /// a Label is read inside it. The inner loop ends on a StaticMember end tag.
        /// </summary>
        private StaticMemberCollection ReadStaticCategoriesSeries(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadStaticCategoriesSeries");
            string localName = reader.LocalName;
            StaticMemberCollection memberCollection = new StaticMemberCollection();
            if (reader.IsEmptyElement)
                return memberCollection;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // An empty <StaticMember/> still produces a member, carrying the Label its
                    // constructor gave it.
                    var staticMember = new StaticMember();
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.LocalName)
                                {
                                    case "Label":
                                        staticMember.Label = ExpressionInfo.Parse(reader.ReadString());
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for StaticMember: {0},", reader.LocalName);
                                        break;
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "StaticMember")
                                break;
                        }
                    }
                    memberCollection.Add(staticMember);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadStaticCategoriesSeries");
            return memberCollection;
        }

        /// <summary>
        /// Each child of ChartData becomes one ChartSeries, even when empty. Inside a series,
        /// extension children set ValueAxisName, Type and Subtype, and unknown extension names are
        /// skipped without a warning. RDL children supply DataPoints and PlotType. The inner loop
        /// ends on a ChartSeries end tag.
        /// </summary>
        private ChartSeriesCollection ReadChartSeries(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadChartSeries");
            string localName = reader.LocalName;
            ChartSeriesCollection chartSeriesCollection = new ChartSeriesCollection();
            if (reader.IsEmptyElement)
                return chartSeriesCollection;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // An empty ChartSeries still yields a series, so the series count matches the
                    // source and the static-series check in ReadElement counts it.
                    var chartSeries = new ChartSeries();
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                                {
                                    switch (reader.LocalName)
                                    {
                                        case "ValueAxisName":
                                            chartSeries.ValueAxisName = reader.ReadString();
                                            break;
                                        case "Type":
                                            // ReadEnum receives the current value. A series Type
                                            // or Subtype read here is overwritten by Upgrade when
                                            // the chart has no dd:ChartAreas.
                                            chartSeries.Type = reader.ReadEnum(chartSeries.Type);
                                            break;
                                        case "Subtype":
                                            chartSeries.Subtype = reader.ReadEnum(chartSeries.Subtype);
                                            break;
                                    }
                                    continue;
                                }
                                switch (reader.LocalName)
                                {
                                    case "DataPoints":
                                        chartSeries.DataPoints.AddRange(ReadDataPoints(reader));
                                        break;
                                    case "PlotType":
                                        chartSeries.PlotType = reader.ReadEnum(chartSeries.PlotType);
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for ChartSeries: {0},", reader.LocalName);
                                        break;
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ChartSeries")
                                break;
                        }
                    }
                    chartSeriesCollection.Add(chartSeries);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadChartSeries");
            return chartSeriesCollection;
        }

        /// <summary>
        /// Each child becomes one DataPoint. A point with no Style child has its
        /// BorderColor.Default set to an empty expression after its children are read. A point with
        /// a Style child gets the same reset when the Style surrogate reports
        /// DefaultBorderColorMissing. A point whose Style names a default border color keeps it.
        /// </summary>
        private DataPointCollection ReadDataPoints(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadDataPoints");
            string localName = reader.LocalName;
            DataPointCollection pointCollection = new DataPointCollection();
            if (reader.IsEmptyElement)
                return pointCollection;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    // The flag is reset for each data point, so one point's Style does not affect
                    // the next.
                    var dataPoint = new DataPoint();
                    bool flag = false;
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                                {
                                    switch (reader.LocalName)
                                    {
                                        case "ShowBeginEndMarkersOnly":
                                            dataPoint.ShowBeginEndMarkersOnly = reader.ReadBool();
                                            break;
                                    }
                                    continue;
                                }
                                switch (reader.LocalName)
                                {
                                    case "Action":
                                        dataPoint.Action = ReadUsingSurrogate<Action>(reader);
                                        break;
                                    case "DataElementName":
                                        dataPoint.DataElementName = reader.ReadString();
                                        break;
                                    case "DataElementOutput":
                                        dataPoint.DataElementOutput = reader.ReadEnum(dataPoint.DataElementOutput);
                                        break;
                                    case "DataValues":
                                        Manager.RegisterVerbose("Finding DataValues Surrogate");
                                        SurrogateBase dataValuesSurrogate = Manager.Surrogates.GetSurrogate("DataValues", Manager.NamespaceUri);
                                        if (dataValuesSurrogate != null)
                                        {
                                            // DataValues comes from the registered surrogate, cast
                                            // as DataValueCollection. If the surrogate is missing,
                                            // nothing is added and no warning is raised.
                                            dataPoint.DataValues.AddRange(dataValuesSurrogate.Read(reader) as DataValueCollection);
                                        }
                                        break;
                                    case "DataLabel":
                                        dataPoint.DataLabel = ReadDataLabel(reader);
                                        break;
                                    case "Marker":
                                        dataPoint.Marker = ReadMarker(reader);
                                        break;
                                    case "Style":
                                        Manager.RegisterVerbose("Finding Style Surrogate");
                                        // The flag is set before the lookup, so even when no Style
                                        // surrogate is registered, the border-color reset after
                                        // the loop is skipped for this point.
                                        flag = true;
                                        SurrogateBase styleSurrogateBase = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
                                        if (styleSurrogateBase != null)
                                        {
                                            Style style = styleSurrogateBase.Read(reader) as Style;
                                            StyleSurrogate styleSurrogate = styleSurrogateBase as StyleSurrogate;
                                            // The as cast yields null for any SurrogateBase that
                                            // is not a StyleSurrogate, and then no reset happens.
                                            // DefaultBorderColorMissing is read right after this
                                            // Read call.
                                            if (styleSurrogate != null && styleSurrogate.DefaultBorderColorMissing)
                                                style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
                                            dataPoint.Style = style;
                                        }
                                        break;
                                    case "ToolTip":
                                        dataPoint.ToolTip = ExpressionInfo.FromString(reader.ReadString());
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for DataPoint: {0},", reader.LocalName);
                                        break;
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "DataPoint")
                                break;
                        }
                    }
                    // Also applies to an empty <DataPoint/>, which never enters the inner loop.
                    if (!flag)
                        dataPoint.Style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
                    pointCollection.Add(dataPoint);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadDataPoints");
            return pointCollection;
        }

        /// <summary>
        /// Reads DataLabel. A 2008-only Position name becomes Position.Auto, and Visible and the
        /// other children are taken as they come.
        /// </summary>
        private DataLabel ReadDataLabel(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadDataLabel");
            string localName = reader.LocalName;
            DataLabel dataLabel = new DataLabel();
            if (reader.IsEmptyElement)
                return dataLabel;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    int lineNumber = reader.LineNumber;
                    int linePosition = reader.LinePosition;
                    switch (reader.LocalName)
                    {
                        case "Position":
                            try
                            {
                                string str = reader.ReadString();
                                if (IsBaseRdl2008 && !Enum.IsDefined(typeof(Position), str) && Enum.IsDefined(typeof(RDL2008_DataLabelPosition), str))
                                {
                                    dataLabel.Position = Position.Auto;
                                    break;
                                }
                                dataLabel.Position = (Position)Enum.Parse(typeof(Position), str);
                                break;
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                break;
                            }
                        case "Rotation":
                            // Rotation passes the whole int range, from int.MinValue to
                            // int.MaxValue, and stays null when the element is absent.
                            dataLabel.Rotation = SurrogateCommon.ValidateNullableInteger(reader.ReadString(), "Rotation", int.MinValue, int.MaxValue, lineNumber, linePosition);
                            break;
                        case "Style":
                            dataLabel.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        case "Value":
                            dataLabel.Value = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Visible":
                            dataLabel.Visible = reader.Read(dataLabel.Visible);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for DataLabel: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadDataLabel");
            return dataLabel;
        }

        /// <summary>
        /// Reads Marker. Size uses the same 0 to 160 bounds as the chart's own size and position,
        /// and a 2008-only marker type name becomes MarkerType.None.
        /// </summary>
        private Marker ReadMarker(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadMarker");
            string localName = reader.LocalName;
            Marker marker = new Marker();
            if (reader.IsEmptyElement)
                return marker;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    int lineNumber = reader.LineNumber;
                    int linePosition = reader.LinePosition;
                    switch (reader.LocalName)
                    {
                        case "Size":
                            marker.Size = SurrogateCommon.ValidateLength(reader.ReadString(), "Size", 0.0f, 160f);
                            break;
                        case "Style":
                            marker.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        case "Type":
                            try
                            {
                                string str = reader.ReadString();
                                if (IsBaseRdl2008 && !Enum.IsDefined(typeof(MarkerType), str) && Enum.IsDefined(typeof(RDL2008_MarkerType), str))
                                {
                                    marker.Type = MarkerType.None;
                                    break;
                                }
                                marker.Type = (MarkerType)Enum.Parse(typeof(MarkerType), str);
                                break;
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                break;
                            }
                        default:
                            Manager.RegisterWarning("Unexpected node for Marker: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadMarker");
            return marker;
        }

        /// <summary>
        /// Reads Legend. Among extension children only UseSmartSettings is taken, and other
        /// extension names are skipped. Visible is read with ReadBool inside a FormatException
        /// handler, which turns bad text into an invalid-data-type error instead of an exception. A
        /// 2008-only Layout name becomes LegendLayout.Column.
        /// </summary>
        private Legend ReadLegend(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadLegend");
            string localName = reader.LocalName;
            var legend = new Legend();
            if (reader.IsEmptyElement)
                return legend;
            // Records whether dd:UseSmartSettings appeared, for the reset after the loop.
            bool smartDefinedUsettings = false;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {
                            case "UseSmartSettings":
                                legend.UseSmartSettings = reader.ReadBool();
                                smartDefinedUsettings = true;
                                break;
                        }
                        continue;
                    }
                    int lineNumber = reader.LineNumber;
                    int linePosition = reader.LinePosition;
                    switch (reader.LocalName)
                    {
                        case "InsidePlotArea":
                            legend.InsidePlotArea = reader.Read(legend.InsidePlotArea);
                            break;
                        case "Layout":
                            try
                            {
                                string str = reader.ReadString();
                                if (IsBaseRdl2008 && !Enum.IsDefined(typeof(LegendLayout), str) && Enum.IsDefined(typeof(RDL2008_LegendLayout), str))
                                {
                                    legend.Layout = LegendLayout.Column;
                                    break;
                                }
                                legend.Layout = (LegendLayout)Enum.Parse(typeof(LegendLayout), str);
                                break;
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                break;
                            }
                        case "Position":
                            legend.Position = reader.ReadEnum(legend.Position);
                            break;
                        case "Style":
                            legend.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        case "Visible":
                            try
                            {
                                legend.Visible = reader.ReadBool();
                                break;
                            }
                            catch (FormatException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError("Visible", lineNumber, linePosition);
                                break;
                            }
                        default:
                            Manager.RegisterWarning("Unexpected node for Legend: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            // A non-empty Legend without dd:UseSmartSettings ends with UseSmartSettings false. An
            // empty <Legend/> returned earlier and keeps whatever value Legend's constructor gave
            // it.
            if (!smartDefinedUsettings)
                legend.UseSmartSettings = false;
            Manager.RegisterVerbose("End ReadLegend");
            return legend;
        }

        /// <summary>
        /// Style and SeriesLineStyle both hold Style objects. The element name is passed explicitly
        /// to ReadUsingSurrogate because SeriesLineStyle is read through the Style surrogate even
        /// though its local name is not Style.
        /// </summary>
        private PlotArea ReadPlotArea(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadPlotAread");
            string localName = reader.LocalName;
            PlotArea plotArea = new PlotArea();
            if (reader.IsEmptyElement)
                return plotArea;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "Style":
                            plotArea.Style = ReadUsingSurrogate<Style>("Style", reader);
                            break;
                        case "SeriesLineStyle":
                            plotArea.SeriesLineStyle = ReadUsingSurrogate<Style>("SeriesLineStyle", reader);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for PlotArea: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadPlotArea");
            return plotArea;
        }

        /// <summary>
        /// Every child becomes a SeriesGrouping. DynamicSeries and StaticSeries reuse the category
        /// readers, and Style is read per grouping. The grouping loop ends on a SeriesGrouping end
        /// tag. These groupings feed the static-series check at the end of ReadElement.
        /// </summary>
        private SeriesGroupingCollection ReadSeriesGroupings(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadDataValues");
            string localName = reader.LocalName;
            SeriesGroupingCollection groupingCollection = new SeriesGroupingCollection();
            if (reader.IsEmptyElement)
                return groupingCollection;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    var seriesGrouping = new SeriesGrouping();
                    if (!reader.IsEmptyElement)
                    {
                        while (reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.Element)
                            {
                                switch (reader.LocalName)
                                {
                                    case "DynamicSeries":
                                        seriesGrouping.DynamicSeries = ReadDynamicCategoriesSeries(reader);
                                        break;
                                    case "StaticSeries":
                                        seriesGrouping.StaticSeries.AddRange(ReadStaticCategoriesSeries(reader));
                                        break;
                                    case "Style":
                                        seriesGrouping.Style = ReadUsingSurrogate<Style>(reader);
                                        break;
                                    default:
                                        Manager.RegisterWarning("Unexpected node for SeriesGrouping: {0},", reader.LocalName);
                                        break;
                                }
                            }
                            else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "SeriesGrouping")
                                break;
                        }
                    }
                    groupingCollection.Add(seriesGrouping);
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadSeriesGroupings");
            return groupingCollection;
        }

        /// <summary>
        /// Inclination, Perspective, Rotation and WallThickness are nullable and accept the full
        /// int range. An absent element leaves null, and IsDefaultThreeDProperties treats any value
        /// as non-default. A 2008-only ProjectionMode name becomes Orthographic.
        /// </summary>
        private ThreeDProperties ReadThreeDProperties(
          ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadThreeDProperties");
            string localName = reader.LocalName;
            ThreeDProperties threeDProperties = new ThreeDProperties();
            if (reader.IsEmptyElement)
                return threeDProperties;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    int lineNumber = reader.LineNumber;
                    int linePosition = reader.LinePosition;
                    switch (reader.LocalName)
                    {
                        case "Clustered":
                            threeDProperties.Clustered = reader.Read(threeDProperties.Clustered);
                            break;
                        case "DrawingStyle":
                            threeDProperties.DrawingStyle = reader.ReadEnum(threeDProperties.DrawingStyle);
                            break;
                        case "Enabled":
                            threeDProperties.Enabled = reader.Read(threeDProperties.Enabled);
                            break;
                        case "Inclination":
                            threeDProperties.Inclination = SurrogateCommon.ValidateNullableInteger(reader.ReadString(), "Inclination", int.MinValue, int.MaxValue, lineNumber, linePosition);
                            break;
                        case "Perspective":
                            threeDProperties.Perspective = SurrogateCommon.ValidateNullableInteger(reader.ReadString(), "Perspective", int.MinValue, int.MaxValue, lineNumber, linePosition);
                            break;
                        case "ProjectionMode":
                            try
                            {
                                string str = reader.ReadString();
                                if (IsBaseRdl2008 && !Enum.IsDefined(typeof(ThreeDPropertiesProjectionMode), str) && Enum.IsDefined(typeof(RDL2008_ThreeDPropertiesProjectionMode), str))
                                {
                                    threeDProperties.ProjectionMode = ThreeDPropertiesProjectionMode.Orthographic;
                                    break;
                                }
                                threeDProperties.ProjectionMode = (ThreeDPropertiesProjectionMode)Enum.Parse(typeof(ThreeDPropertiesProjectionMode), str);
                                break;
                            }
                            catch (ArgumentException)
                            {
                                SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
                                break;
                            }
                        case "Rotation":
                            threeDProperties.Rotation = SurrogateCommon.ValidateNullableInteger(reader.ReadString(), "Rotation", int.MinValue, int.MaxValue, lineNumber, linePosition);
                            break;
                        case "Shading":
                            threeDProperties.Shading = reader.ReadEnum(threeDProperties.Shading);
                            break;
                        case "WallThickness":
                            threeDProperties.WallThickness = SurrogateCommon.ValidateNullableInteger(reader.ReadString(), "WallThickness", int.MinValue, int.MaxValue, lineNumber, linePosition);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for ThreeDProperties: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadThreeDProperties");
            return threeDProperties;
        }

        /// <summary>
        /// Axis titles differ from chart titles only by TextOrientation. Vertical comes from the
        /// extension namespace, and other extension names are skipped.
        /// </summary>
        private ChartAxisTitle ReadAxisTitle(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadAxisTitle");
            string localName = reader.LocalName;
            var title = new ChartAxisTitle();
            if (reader.IsEmptyElement)
                return title;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {
                            case "Vertical":
                                title.Vertical = reader.ReadBool();
                                break;
                        }
                        continue;
                    }
                    switch (reader.LocalName)
                    {
                        case "Caption":
                            title.Caption = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Position":
                            title.Position = reader.ReadEnum(title.Position);
                            break;
                        case "TextOrientation":
                            title.TextOrientation = reader.ReadEnum(title.TextOrientation);
                            break;
                        case "Style":
                            title.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Title: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadAxisTitle");
            return title;
        }

        /// <summary>
        /// Chart title reader, the same as ReadAxisTitle without TextOrientation.
        /// </summary>
        private Title ReadTitle(ManagedXmlReader reader)
        {
            Manager.RegisterVerbose("Begin ReadTitle");
            string localName = reader.LocalName;
            var title = new Title();
            if (reader.IsEmptyElement)
                return title;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        switch (reader.LocalName)
                        {
                            case "Vertical":
                                title.Vertical = reader.ReadBool();
                                break;
                        }
                        continue;
                    }
                    switch (reader.LocalName)
                    {
                        case "Caption":
                            title.Caption = ExpressionInfo.Parse(reader.ReadString());
                            break;
                        case "Position":
                            title.Position = reader.ReadEnum(title.Position);
                            break;
                        case "Style":
                            title.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Title: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadTitle");
            return title;
        }

        /// <summary>
        /// Builds one Property for each extension-namespace child. RDL-namespace children are
        /// skipped without a warning. The value is the last text node before the Property end tag.
        /// </summary>
        private PropertyCollection ReadProperties(ManagedXmlReader reader)
        {
            var propertyCollection = new PropertyCollection();
            Manager.RegisterVerbose("Begin ReadProperties");
            string localName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        var name = string.Empty;
                        var value = ExpressionInfo.EmptyString;
                        // Name stays empty only when the element has no attributes. Otherwise it
                        // takes what GetAttribute returns for Name in the RDL extension namespace,
                        // which is where WriteProperties writes it.
                        if (reader.AttributeCount > 0)
                        {
                            name = reader.GetAttribute("Name", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                            // Makes sure the reader is on the Property element before
                            // IsEmptyElement is tested, because that test is meaningful only on an
                            // element node.
                            reader.MoveToElement();
                        }
                        // An empty Property has no children, so the inner loop is skipped and the
                        // pair is added with ExpressionInfo.EmptyString as its value.
                        var isEmptyProperty = reader.IsEmptyElement;
                        while (!isEmptyProperty && reader.Read())
                        {
                            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Property")
                                break;
                            // Each text node overwrites value, so with several text nodes the last
                            // one wins.
                            if (reader.NodeType == XmlNodeType.Text)
                                value = ExpressionInfo.Parse(reader.Value);
                        }
                        // Added even when both name and value are empty.
                        propertyCollection.Add(new Property(name, value));
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadProperties");
            return propertyCollection;
        }

        /// <summary>
        /// Collects the text of each ChartCustomPaletteColor as a Variant expression, in document
        /// order. Meeting an empty element at any point ends the method at once, returning the
        /// colors gathered so far. Only extension-namespace children are scanned.
        /// </summary>
        private CustomPaletteColorsCollection ReadCustomPaletteColors(ManagedXmlReader reader)
        {
            var chartCustomPaletteColors = new CustomPaletteColorsCollection();
            Manager.RegisterVerbose("Begin ReadCustomPaletteColors");
            string localName = reader.LocalName;
            while (reader.Read())
            {
                if (reader.IsEmptyElement)
                    return chartCustomPaletteColors;
                if (reader.NodeType == XmlNodeType.Element)
                {
                    if (Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI))
                    {
                        while (reader.Read())
                        {
                            // The inner loop ends on a ChartCustomPaletteColor end tag, and each
                            // text node before it adds its own color.
                            if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ChartCustomPaletteColor")
                                break;
                            if (reader.NodeType == XmlNodeType.Text)
                            {
                                var colorValue = ExpressionInfo.Parse(reader.Value, ExpressionResultType.Variant);
                                chartCustomPaletteColors.Add(colorValue);
                            }
                        }
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadCustomPaletteColors");
            return chartCustomPaletteColors;
        }

        /// <summary>
        /// Used both for the chart-level dd:ReferenceLine and for one nested in an Axis. Its
        /// children LegendLabel, Style and Value are matched by local name alone, since
        /// WriteReferenceLine writes them without a prefix.
        /// </summary>
        private ReferenceLine ReadReferenceLine(ManagedXmlReader reader)
        {
            var result = new ReferenceLine();
            Manager.RegisterVerbose("Begin ReadReferenceLine");
            string localName = reader.LocalName;
            if (reader.IsEmptyElement)
                return result;
            while (reader.Read())
            {
                if (reader.NodeType == XmlNodeType.Element)
                {
                    switch (reader.LocalName)
                    {
                        case "LegendLabel":
                            result.LegendLabel = reader.ReadString();
                            break;
                        case "Style":
                            result.Style = ReadUsingSurrogate<Style>(reader);
                            break;
                        case "Value":
                            result.Value = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
                            break;
                        default:
                            Manager.RegisterWarning("Unexpected node for Marker: {0},", reader.LocalName);
                            break;
                    }
                }
                else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                    break;
            }
            Manager.RegisterVerbose("End ReadReferenceLine");
            return result;
        }

        /// <summary>
        /// Writes the chart as a Chart element with a Name attribute. RDL children come first in
        /// roughly alphabetical order. Extension data is interleaved after Type and at the end:
        /// Properties, custom palette colors, LayerName and ChartAreas. Optional values are skipped
        /// when they equal a Manager default or an empty expression, or when an IsDefault helper
        /// accepts them.
        /// </summary>
        protected override void WriteElement(XmlWriter writer, Chart element)
        {
            Manager.RegisterVerbose("Begin Chart Surrogate OnWrite");
            // The null test comes first, so element.Name is only read for a real chart. A chart
            // with an empty name produces no output at all.
            if (element == null || element.Name.Length == 0)
            {
                Manager.RegisterVerbose("Chart object passed in is null");
            }
            else
            {
                writer.WriteStartElement("Chart");
                writer.WriteAttributeString("Name", element.Name);

                Manager.RegisterVerbose("Finding Action Surrogate");
                Write(writer, element.Action);
                if (element.Bookmark != null && element.Bookmark != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Bookmark", element.Bookmark);
                WriteValueCategoryAxis(element.CategoryAxis, writer, "CategoryAxis");
                WriteCategoryGroupings(element.CategoryGroupings, writer);
                WriteChartData(element.ChartData, writer);
                // ChartElementOutput is written whenever it differs from Output. Under the 2008
                // base an error is registered, but the element is still written; most 2008 checks
                // below behave the same way.
                if (element.ChartElementOutput != DataElementOutput.Output)
                {
                    if (IsBaseRdl2008)
                        Manager.RegisterError("Chart ChartElementOutput is not valid element in RDL2008 scheme");
                    writer.WriteElementString("ChartElementOutput", element.ChartElementOutput.ToString());
                }
                if (element.Custom.InnerXML.Length > 0)
                    Write(writer, element.Custom);
                // DataElementName is omitted when it is empty or equal to the chart name.
                if (element.DataElementName.Length > 0 && element.DataElementName != element.Name)
                    writer.WriteElementString("DataElementName", element.DataElementName);
                // DataElementOutput, KeepTogether, the page-break flags and ZIndex are compared
                // with Manager.Defaults, so which values are omitted depends on that object, not
                // on constants in this method.
                if (element.DataElementOutput != Manager.Defaults.DataElementOutputDefault)
                    writer.WriteElementString("DataElementOutput", element.DataElementOutput.ToString());
                WriteDataRegionProperties(writer, element);
                // Filters use the surrogate registered under this surrogate's NamespaceURI. If
                // none is registered, the filters are not written.
                if (element.Filters != null && element.Filters.Count > 0)
                {
                    Manager.RegisterVerbose("Finding Filters Surrogate");
                    SurrogateBase surrogateBase = Manager.Surrogates.GetSurrogate("Filters", NamespaceURI);
                    if (surrogateBase != null)
                    {
                        Manager.RegisterVerbose("Returned Filters Surrogate");
                        surrogateBase.Write(element.Filters, writer);
                    }
                }
                // Height and Width are written when IsCellLocated is false and the length is
                // defined and valid, even when it is zero. Left and Top also skip a value of zero
                // twips.
                if (!IsCellLocated(element) && !element.Height.IsUndefined)
                {
                    if (element.Height.IsValid)
                    {
                        writer.WriteElementString("Height", element.Height);
                    }
                }
                if (element.KeepTogether != Manager.Defaults.KeepTogetherDefault)
                    writer.WriteElementString("KeepTogether", System.Xml.XmlConvert.ToString(element.KeepTogether));
                if (element.Label != null && element.Label != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Label", element.Label);
                if (!IsCellLocated(element) && !element.Left.IsUndefined)
                {
                    if (element.Left.IsValid)
                    {
                        if (element.Left.ToTwips() != 0.0)
                            writer.WriteElementString("Left", element.Left);
                    }
                }
                WriteLegend(element.Legend, writer);
                if (element.LinkToChild.Length > 0)
                    writer.WriteElementString("LinkToChild", element.LinkToChild);
                if (element.NoRows != ExpressionInfo.EmptyString)
                    writer.WriteElementString("NoRows", element.NoRows);
                if (element.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault)
                    writer.WriteElementString("PageBreakAtEnd", System.Xml.XmlConvert.ToString(element.PageBreakAtEnd));
                if (element.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault)
                    writer.WriteElementString("PageBreakAtStart", System.Xml.XmlConvert.ToString(element.PageBreakAtStart));

                // Under the 2008 base, a palette whose enum name is missing from
                // RDL2008_ChartPalette registers an error.
                var palette = element.Palette.ToString();
                if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_ChartPalette), palette))
                {
                    Manager.RegisterError("Chart Palette {0} is not valid element in RDL2008 scheme", palette);
                    palette = RDL2008_ChartPalette.Default.ToString();
                }

                // When the Palette enum name equals the ChartPalette string, the standard Palette
                // element is written. Otherwise only dd:ChartPalette with the ChartPalette text is
                // written; reading that back sets ChartPalette while Palette keeps the value Chart
                // was constructed with. Example: Palette Default with ChartPalette "Default" gives
                // <Palette>Default</Palette>.
                if (element.Palette.ToString() == element.ChartPalette)
                    writer.WriteElementString("Palette", element.Palette.ToString());
                else
                    writer.WriteElementString("dd", "ChartPalette", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), element.ChartPalette);

                WritePlotArea(element.PlotArea, writer);
                // PointWidth is written whenever it has a value, including zero, and the 2008
                // error is registered alongside.
                if (element.PointWidth.HasValue)
                {
                    if (IsBaseRdl2008)
                        Manager.RegisterError("Chart PointWidth is not valid element in RDL2008 scheme");
                    writer.WriteElementString("PointWidth", System.Xml.XmlConvert.ToString(element.PointWidth.Value));
                }
                // The chart-level reference line. After Upgrade it is a fresh ReferenceLine, and
                // WriteReferenceLine skips it when IsDefaultReferenceLine holds.
                WriteReferenceLine(element.ReferenceLine, writer);
                if (element.RepeatWith.Length > 0)
                    writer.WriteElementString("RepeatWith", element.RepeatWith);
                WriteSeriesGroupings(element.SeriesGroupings, writer);
                Write(writer, element.Style);

                // Subtype and Type are always written, and under the 2008 base each one registers
                // an error.
                var subtype = element.Subtype;
                if (IsBaseRdl2008)
                    Manager.RegisterError("Chart Subtype is not valid element in RDL2008 scheme");
                writer.WriteElementString("Subtype", subtype.ToString());

                WriteThreeDProperties(element.ThreeDProperties, writer);
                WriteTitle(element.Title, writer);
                if (element.ToolTip != ExpressionInfo.EmptyString)
                    writer.WriteElementString("ToolTip", element.ToolTip);
                if (!IsCellLocated(element) && !element.Top.IsUndefined)
                {
                    if (element.Top.IsValid)
                    {
                        if (element.Top.ToTwips() != 0.0)
                            writer.WriteElementString("Top", element.Top);
                    }
                }

                var type = element.Type.ToString();
                if (IsBaseRdl2008)
                    Manager.RegisterError("Chart Type is not valid element in RDL2008 scheme");
                writer.WriteElementString("Type", type);

                // Properties and custom palette colors are written only when non-empty; both
                // helpers repeat this check.
                if (element.Properties.Count > 0)
                    WriteProperties(element.Properties, writer);
                if (element.ChartCustomPaletteColors.Count > 0)
                    WriteCustomPaletteColors(element.ChartCustomPaletteColors, writer);
                WriteValueCategoryAxis(element.ValueAxis, writer, "ValueAxis");
                Write(writer, element.Visibility);
                if (!IsCellLocated(element) && !element.Width.IsUndefined)
                {
                    if (element.Width.IsValid)
                        writer.WriteElementString("Width", element.Width);
                }
                if (element.ZIndex != Manager.Defaults.ZIndexDefault)
                    writer.WriteElementString("ZIndex", System.Xml.XmlConvert.ToString(element.ZIndex));

                // LayerName is written in the extension namespace unless it is empty or equal to
                // "default" in any letter case.
                if (!string.IsNullOrEmpty(element.LayerName) && !string.Equals(element.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
                    writer.WriteElementString("dd", "LayerName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), element.LayerName);

                // The multi-axis data goes last, inside dd:ChartAreas.
                WriteChartValueAxes(element.ChartValueAxes, writer);

                writer.WriteEndElement();
                Manager.RegisterVerbose("End Chart Surrogate OnWrite");
            }
        }

        /// <summary>
        /// Writes dd:ChartAreas/ChartArea/ChartValueAxes with one ChartAxis per entry, the
        /// structure that ReadChartAreas, ReadChartArea and ReadChartValueAxes walk. Nothing is
        /// written for an empty list. Only the outer element carries the dd prefix; the inner ones
        /// are written without a namespace argument, which XmlWriter places in the default
        /// namespace in scope. Entries that WriteValueCategoryAxis judges default are dropped, so
        /// fewer ChartAxis elements than list entries can appear.
        /// </summary>
        private void WriteChartValueAxes(ICollection<ValueCategoryAxis> chartValueAxes, XmlWriter writer)
        {
            if (chartValueAxes.Count == 0)
                return;
            writer.WriteStartElement("dd", "ChartAreas", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
            writer.WriteStartElement("ChartArea");
            writer.WriteStartElement("ChartValueAxes");

            foreach (var axis in chartValueAxes)
                WriteValueCategoryAxis(axis, writer, "ChartAxis");

            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Wraps WriteAxis in an element named by the caller: CategoryAxis, ValueAxis or ChartAxis.
        /// The wrapper is skipped when the entry or its Axis is null or IsDefaultAxis holds, so an
        /// empty wrapper is never written. Under the 2008 base an error is registered on every
        /// call, including skipped ones.
        /// </summary>
        private void WriteValueCategoryAxis(ValueCategoryAxis axisItem, XmlWriter writer, string elementName)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart {0} is not valid element in RDL2008 scheme", elementName);

            Manager.RegisterVerbose("Begin WriteValueCategoryAxis");
            if (axisItem == null || axisItem.Axis == null || IsDefaultAxis(axisItem.Axis))
            {
                Manager.RegisterVerbose(elementName + " object passed in is null or empty");
            }
            else
            {
                writer.WriteStartElement(elementName);
                WriteAxis(axisItem.Axis, writer);
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteValueCategoryAxis");
            }
        }

        /// <summary>
        /// Overload with no owner, so every baseline value is "Inherit".
        /// </summary>
        private static bool IsDefaultStyle(Style style)
        {
            return IsDefaultStyle(style, null);
        }

        /// <summary>
        /// Decides whether a style matches the baseline for its owner. FontSize and the default
        /// border color, style and width are compared as strings with owner-specific values; every
        /// other property must report IsInheritedValue. Example: for a GridLines owner, a border
        /// default of Gainsboro, Solid, 1pt fails on width, so WriteGridLines writes the style.
        /// </summary>
        private static bool IsDefaultStyle(Style style, object owner)
        {
            string fontSize = "Inherit";
            string borderColor = "Inherit";
            string borderStyle = "Inherit";
            string borderWidth = "Inherit";
            // The owner picks the baseline. Title gets an 8pt font. Axis gets 8pt with DarkGray
            // solid 0.25pt borders. GridLines gets Gainsboro solid 0.25pt, and ReferenceLine gets
            // DarkGray dotted 0.25pt. Any other owner, or none, keeps "Inherit" for all four.
            if (owner != null)
            {
                if (owner is Title)
                {
                    fontSize = "8pt";
                }
                else if (owner is Axis)
                {
                    fontSize = "8pt";
                    borderColor = "DarkGray";
                    borderStyle = "Solid";
                    borderWidth = "0.25pt";
                }
                else if (owner is GridLines)
                {
                    borderColor = "Gainsboro";
                    borderStyle = "Solid";
                    borderWidth = "0.25pt";
                }
                else if (owner is ReferenceLine)
                {
                    borderColor = "DarkGray";
                    borderStyle = "Dotted";
                    borderWidth = "0.25pt";
                }
            }
            if (!style.FontFamily.IsInheritedValue())
                return false;
            if (style.FontSize.ToString() != fontSize)
                return false;
            if (!style.FontStyle.IsInheritedValue())
                return false;
            if (!style.BackgroundColor.IsInheritedValue())
                return false;
            if (!style.BackgroundGradientEndColor.IsInheritedValue())
                return false;
            if (!style.BackgroundGradientType.IsInheritedValue())
                return false;
            if (!style.PaddingBottom.IsInheritedValue())
                return false;
            if (!style.PaddingLeft.IsInheritedValue())
                return false;
            if (!style.PaddingRight.IsInheritedValue())
                return false;
            if (!style.PaddingTop.IsInheritedValue())
                return false;
            if (!style.TextAlign.IsInheritedValue())
                return false;
            if (!style.TextDecoration.IsInheritedValue())
                return false;
            if (!style.BackgroundImage.MIMEType.IsInheritedValue())
                return false;
            // Each border check requires the Default side to match the baseline and the Top,
            // Right, Left and Bottom sides to be inherited. A single explicit side makes the style
            // non-default.
            if (style.BorderColor.Default.ToString() != borderColor || !style.BorderColor.Top.IsInheritedValue() || (!style.BorderColor.Right.IsInheritedValue() || !style.BorderColor.Left.IsInheritedValue()) || !style.BorderColor.Bottom.IsInheritedValue())
                return false;
            if (style.BorderStyle.Default.ToString() != borderStyle || !style.BorderStyle.Top.IsInheritedValue() || (!style.BorderStyle.Right.IsInheritedValue() || !style.BorderStyle.Left.IsInheritedValue()) || !style.BorderStyle.Bottom.IsInheritedValue())
                return false;
            if (style.BorderWidth.Default.ToString() != borderWidth || !style.BorderWidth.Top.IsInheritedValue() || (!style.BorderWidth.Right.IsInheritedValue() || !style.BorderWidth.Left.IsInheritedValue()) || !style.BorderWidth.Bottom.IsInheritedValue())
                return false;
            if (!style.Calendar.IsInheritedValue())
                return false;
            if (!style.Color.IsInheritedValue())
                return false;
            if (!style.Direction.IsInheritedValue())
                return false;
            if (!style.FontWeight.IsInheritedValue())
                return false;
            if (!style.Format.IsInheritedValue())
                return false;
            if (!style.Language.IsInheritedValue())
                return false;
            if (!style.LineHeight.IsInheritedValue())
                return false;
            if (!style.NumeralLanguage.IsInheritedValue())
                return false;
            if (!style.NumeralVariant.IsInheritedValue())
                return false;
            if (!style.UnicodeBiDi.IsInheritedValue())
                return false;
            if (!style.VerticalAlign.IsInheritedValue())
                return false;
            return style.WritingMode.IsInheritedValue();
        }

        /// <summary>
        /// Gridlines are default when hidden and their style matches the GridLines baseline;
        /// WriteGridLines then omits them.
        /// </summary>
        private bool IsDefaultGridline(GridLines gridLines)
        {
            if (gridLines.ShowGridLines)
                return false;
            if (!IsDefaultStyle(gridLines.Style, gridLines))
                return false;
            return true;
        }

        /// <summary>
        /// A title is default only with an empty caption, Center position, a style at the Title
        /// baseline and Vertical set to true. IsDefaultAxis uses this test on the axis title.
        /// </summary>
        private bool IsDefaultTitle(Title title)
        {
            if (title.Caption != ExpressionInfo.EmptyString)
                return false;
            if (title.Position != TitlePosition.Center)
                return false;
            if (!IsDefaultStyle(title.Style, title))
                return false;
            if (!title.Vertical)
                return false;
            return true;
        }

        /// <summary>
        /// An axis is default only when every check below passes: hidden, with default title,
        /// gridlines and style. Every expression must be empty, every flag false and both tick
        /// marks None. EndCap must equal the "None" expression, Location must be Left, Name null
        /// and Offset equal to DefaultOffset. A named axis, such as Y1 from Upgrade, is therefore
        /// never default. LabelsTextOrientation, AngledLabels and ReferenceLine are not part of the
        /// test.
        /// </summary>
        private bool IsDefaultAxis(Axis axis)
        {
            if (axis.Visible)
                return false;
            if (!IsDefaultTitle(axis.Title))
                return false;
            if (!IsDefaultGridline(axis.MajorGridLines))
                return false;
            if (!IsDefaultGridline(axis.MinorGridLines))
                return false;
            if (!IsDefaultStyle(axis.Style, axis))
                return false;
            if (!axis.CrossAt.IsEmptyString)
                return false;
            if (axis.Interlaced)
                return false;
            if (axis.LogScale)
                return false;
            if (!axis.MajorInterval.IsEmptyString)
                return false;
            if (axis.MajorTickMarks != TickMark.None)
                return false;
            if (axis.Margin)
                return false;
            if (!axis.Max.IsEmptyString)
                return false;
            if (!axis.Min.IsEmptyString)
                return false;
            if (!axis.MinorInterval.IsEmptyString)
                return false;
            if (axis.MinorTickMarks != TickMark.None)
                return false;
            if (axis.Reverse)
                return false;
            if (axis.Scalar)
                return false;
            if (axis.EndCap != ExpressionInfo.FromString("None"))
                return false;
            if (axis.Location != Axis.AxisLocation.Left || axis.Name != null || axis.Offset != axis.DefaultOffset)
                return false;
            return true;
        }

        /// <summary>
        /// Writes the RDL children first, then extension children with the dd prefix: EndCap,
        /// LabelsTextOrientation, Location, Name, Offset and, for named axes only, the reference
        /// line. Each optional child is written only when it differs from the value IsDefaultAxis
        /// treats as default.
        /// </summary>
        private void WriteAxis(Axis axis, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteAxis");
            if (axis == null || IsDefaultAxis(axis))
            {
                Manager.RegisterVerbose("Axis object passed in is either null or set to default values");
            }
            else
            {
                writer.WriteStartElement("Axis");
                if (!axis.CrossAt.IsEmptyString)
                    writer.WriteElementString("CrossAt", axis.CrossAt);
                if (axis.Interlaced)
                    writer.WriteElementString("Interlaced", System.Xml.XmlConvert.ToString(axis.Interlaced));
                if (axis.LogScale)
                    writer.WriteElementString("LogScale", System.Xml.XmlConvert.ToString(axis.LogScale));
                WriteGridLines(axis.MajorGridLines, writer, "MajorGridLines");
                if (!axis.MajorInterval.IsEmptyString)
                    writer.WriteElementString("MajorInterval", axis.MajorInterval);
                if (axis.MajorTickMarks != TickMark.None)
                    writer.WriteElementString("MajorTickMarks", axis.MajorTickMarks.ToString());
                if (axis.Margin)
                    writer.WriteElementString("Margin", System.Xml.XmlConvert.ToString(axis.Margin));
                if (!axis.Max.IsEmptyString)
                    writer.WriteElementString("Max", axis.Max);
                if (!axis.Min.IsEmptyString)
                    writer.WriteElementString("Min", axis.Min);
                WriteGridLines(axis.MinorGridLines, writer, "MinorGridLines");
                if (!axis.MinorInterval.IsEmptyString)
                    writer.WriteElementString("MinorInterval", axis.MinorInterval);
                if (axis.MinorTickMarks != TickMark.None)
                    writer.WriteElementString("MinorTickMarks", axis.MinorTickMarks.ToString());
                if (axis.Reverse)
                    writer.WriteElementString("Reverse", System.Xml.XmlConvert.ToString(axis.Reverse));
                if (axis.Scalar)
                    writer.WriteElementString("Scalar", System.Xml.XmlConvert.ToString(axis.Scalar));
                if (!IsDefaultStyle(axis.Style, axis))
                    Write(writer, axis.Style);
                WriteAxisTitle(axis.Title, writer);
                if (axis.Visible)
                    writer.WriteElementString("Visible", System.Xml.XmlConvert.ToString(axis.Visible));
                if (axis.EndCap != ExpressionInfo.FromString("None"))
                    writer.WriteElementString("dd", "EndCap", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.EndCap);
                if (axis.LabelsTextOrientation != AxisLabelOrientation.Auto)
                    writer.WriteElementString("dd", "LabelsTextOrientation", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.LabelsTextOrientation.ToString(CultureInfo.InvariantCulture));
                // Location is written as "Opposite" through AxisLocationToString, which this test
                // only reaches for non-Left values.
                if (axis.Location != Axis.AxisLocation.Left)
                    writer.WriteElementString("dd", "Location", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), AxisLocationToString(axis.Location));
                if (axis.Name != null)
                    writer.WriteElementString("dd", "Name", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.Name);
                // Offset is formatted with the invariant culture, so the text does not depend on
                // the current culture.
                if (axis.Offset != axis.DefaultOffset)
                    writer.WriteElementString("dd", "Offset", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.Offset.ToString(CultureInfo.InvariantCulture));
                // The nested reference line is written only for named axes, and after Upgrade this
                // is where a chart-level reference line ends up.
                if (axis.Name != null)
                    WriteReferenceLine(axis.ReferenceLine, writer);
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteAxis");
            }
        }

        /// <summary>
        /// Writes the gridlines under the given name unless they are null or default. ShowGridLines
        /// appears only when true, and the Style is passed to Write whenever the element is
        /// written.
        /// </summary>
        private void WriteGridLines(GridLines gridLines, XmlWriter writer, string elementName)
        {
            Manager.RegisterVerbose("Begin WriteGridLines");
            if (gridLines == null || IsDefaultGridline(gridLines))
            {
                Manager.RegisterVerbose("Gridlines object passed in is either null or set to default.");
            }
            else
            {
                writer.WriteStartElement(elementName);
                if (gridLines.ShowGridLines)
                {
                    writer.WriteElementString("ShowGridLines", System.Xml.XmlConvert.ToString(gridLines.ShowGridLines));
                }
                Write(writer, gridLines.Style);
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteGridLines");
            }
        }

        /// <summary>
        /// Writes an axis Title whenever the object is non-null, even when all its values are
        /// default. Position and TextOrientation go through writer.Write with Center and Auto as
        /// their defaults. Style is written only when it departs from the Title baseline.
        /// dd:Vertical is written only when false, since true is the value IsDefaultTitle treats as
        /// default.
        /// </summary>
        private void WriteAxisTitle(ChartAxisTitle title, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart Title is not valid element in RDL2008 scheme");

            Manager.RegisterVerbose("Begin WriteTitle");
            if (title == null)
            {
                Manager.RegisterVerbose("Title object passed in is null");
            }
            else
            {
                writer.WriteStartElement("Title");
                if (title.Caption != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Caption", title.Caption);
                writer.Write("Position", title.Position, TitlePosition.Center);
                writer.Write("TextOrientation", title.TextOrientation, AxisTextOrientation.Auto);
                if (!IsDefaultStyle(title.Style, title))
                    Write(writer, title.Style);
                if (!title.Vertical)
                    writer.WriteElementString("dd", "Vertical", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(title.Vertical));
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteTitle");
            }
        }

        /// <summary>
        /// Chart title writer, the same as WriteAxisTitle without TextOrientation.
        /// </summary>
        private void WriteTitle(Title title, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart Title is not valid element in RDL2008 scheme");
            Manager.RegisterVerbose("Begin WriteTitle");
            if (title == null)
            {
                Manager.RegisterVerbose("Title object passed in is null");
            }
            else
            {
                writer.WriteStartElement("Title");
                if (title.Caption != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Caption", title.Caption);
                writer.Write("Position", title.Position, TitlePosition.Center);
                if (!IsDefaultStyle(title.Style, title))
                    Write(writer, title.Style);
                if (!title.Vertical)
                    writer.WriteElementString("dd", "Vertical", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(title.Vertical));
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteTitle");
            }
        }

        /// <summary>
        /// Writes CategoryGroupings with one CategoryGrouping per entry, each holding its
        /// DynamicCategories and StaticCategories when present. Nothing is written for null or
        /// empty input, but the 2008 error is registered first in every case.
        /// </summary>
        private void WriteCategoryGroupings(CategoryGroupingCollection categoryGroupings, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart CategoryGroupings is not valid element in RDL2008 scheme");
            Manager.RegisterVerbose("Begin WriteCategoryGroupings");
            if (categoryGroupings == null || categoryGroupings.Count == 0)
            {
                Manager.RegisterVerbose("CategoryGroupings pass in is null or empty");
            }
            else
            {
                writer.WriteStartElement("CategoryGroupings");
                foreach (CategoryGrouping categoryGrouping in categoryGroupings)
                {
                    writer.WriteStartElement("CategoryGrouping");
                    WriteDynamicCategoriesSeries(categoryGrouping.DynamicCategories, writer, "DynamicCategories");
                    WriteStaticCategoriesSeries(categoryGrouping.StaticCategories, writer, "StaticCategories");
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteCategoryGroupings");
            }
        }

        /// <summary>
        /// The dynamic part is default when Label is empty, Grouping is null or unnamed, and
        /// Sorting is null or empty.
        /// </summary>
        private bool IsDefaultDynamicCategoriesSeries(DynamicCategoriesSeries dynamicItem)
        {
            if (dynamicItem.Label != ExpressionInfo.EmptyString)
                return false;
            if (dynamicItem.Grouping != null && dynamicItem.Grouping.Name.Length > 0)
                return false;
            if (dynamicItem.Sorting != null && dynamicItem.Sorting.Count > 0)
                return false;
            return true;
        }

        /// <summary>
        /// Serves DynamicCategories and DynamicSeries. The Sorting surrogate is called whenever
        /// Sorting is non-null, which includes an empty collection in a series that is non-default
        /// for another reason.
        /// </summary>
        private void WriteDynamicCategoriesSeries(DynamicCategoriesSeries dynamicItem, XmlWriter writer, string elementName)
        {
            Manager.RegisterVerbose("Begin WriteDynamicCategoriesSeries");
            if (dynamicItem == null || IsDefaultDynamicCategoriesSeries(dynamicItem))
            {
                Manager.RegisterVerbose(elementName + " object passed in is either null or set to default values");
            }
            else
            {
                // Grouping is tested again because a series can be non-default through Label or
                // Sorting alone while its Grouping is unnamed.
                writer.WriteStartElement(elementName);
                if (dynamicItem.Grouping != null && dynamicItem.Grouping.Name.Length > 0)
                    Write(writer, dynamicItem.Grouping);
                if (dynamicItem.Label != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Label", dynamicItem.Label);
                if (dynamicItem.Sorting != null)
                {
                    Manager.RegisterVerbose("Finding Soring Surrogate");
                    SurrogateBase surrogateBase = Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI);
                    if (surrogateBase != null)
                    {
                        Manager.RegisterVerbose("Returned Sorting Surrogate");
                        surrogateBase.Write(dynamicItem.Sorting, writer);
                    }
                }
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteDynamicCategoriesSeries");
            }
        }

        /// <summary>
        /// Serves StaticCategories and StaticSeries. Each member is written as a StaticMember with
        /// a Label child, which is an empty &lt;Label/&gt; when the label is the empty expression.
        /// Every member therefore keeps its own element, and ReadStaticCategoriesSeries recreates
        /// the same number of members.
        /// </summary>
        private void WriteStaticCategoriesSeries(StaticMemberCollection staticMembers, XmlWriter writer, string elementName)
        {
            Manager.RegisterVerbose("Begin WriteStaticCategoriesSeries");
            if (staticMembers == null || staticMembers.Count == 0)
            {
                Manager.RegisterVerbose(elementName + " in is null or empty");
            }
            else
            {
                writer.WriteStartElement(elementName);
                foreach (StaticMember staticMember in staticMembers)
                {
                    writer.WriteStartElement("StaticMember");
                    if (staticMember.Label != ExpressionInfo.EmptyString)
                    {
                        writer.WriteElementString("Label", staticMember.Label);
                    }
                    else
                    {
                        writer.WriteStartElement("Label");
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteStaticCategoriesSeries");
            }
        }

        /// <summary>
        /// Writes ChartData with one ChartSeries per entry: DataPoints, then PlotType when not
        /// Auto. Extension Type and Subtype follow when they differ from the series' DefaultType
        /// and DefaultSubtype, and ValueAxisName when set. After Upgrade every series has
        /// ValueAxisName Y1, so that element is always written for upgraded charts.
        /// </summary>
        private void WriteChartData(ChartSeriesCollection chartData, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart ChartData is has different structure in RDL2008 scheme");
            Manager.RegisterVerbose("Begin WriteChartData");
            if (chartData == null || chartData.Count == 0)
            {
                Manager.RegisterVerbose("ChartData object passed in is either null or empty");
            }
            else
            {
                writer.WriteStartElement("ChartData");
                foreach (ChartSeries chartSeries in chartData)
                {
                    writer.WriteStartElement("ChartSeries");
                    WriteDataPoints(chartSeries.DataPoints, writer);
                    // Enum values are written by name, which is the form ReadEnum parses on the
                    // way in.
                    if (chartSeries.PlotType != ChartSeriesPlotType.Auto)
                        writer.WriteElementString("PlotType", chartSeries.PlotType.ToString());
                    if (chartSeries.Type != chartSeries.DefaultType)
                        writer.WriteElementString("dd", "Type", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), chartSeries.Type.ToString());
                    if (chartSeries.Subtype != chartSeries.DefaultSubtype)
                        writer.WriteElementString("dd", "Subtype", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), chartSeries.Subtype.ToString());
                    if (chartSeries.ValueAxisName != null)
                        writer.WriteElementString("dd", "ValueAxisName", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), chartSeries.ValueAxisName);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteChartData");
            }
        }

        /// <summary>
        /// Writes one DataPoint per entry, in the order Action, DataElementName, DataElementOutput,
        /// DataLabel, DataValues, Marker, dd:ShowBeginEndMarkersOnly, Style and ToolTip. DataValues
        /// go through their surrogate only when the collection is non-empty.
        /// </summary>
        private void WriteDataPoints(DataPointCollection dataPoints, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteDataPoints");
            if (dataPoints == null || dataPoints.Count == 0)
            {
                Manager.RegisterVerbose("DataPoints object passed in is either null or empty");
            }
            else
            {
                writer.WriteStartElement("DataPoints");
                foreach (DataPoint dataPoint in dataPoints)
                {
                    writer.WriteStartElement("DataPoint");
                    Manager.RegisterVerbose("Finding Action Surrogate");
                    Write(writer, dataPoint.Action);
                    if (dataPoint.DataElementName.Length > 0)
                        writer.WriteElementString("DataElementName", dataPoint.DataElementName);
                    if (dataPoint.DataElementOutput != DataElementOutput.Output)
                        writer.WriteElementString("DataElementOutput", dataPoint.DataElementOutput.ToString());
                    WriteDataLabel(dataPoint.DataLabel, writer);
                    if (dataPoint.DataValues != null && dataPoint.DataValues.Count > 0)
                    {
                        Manager.RegisterVerbose("Finding DataValues Surrogate");
                        SurrogateBase surrogateBase = Manager.Surrogates.GetSurrogate("DataValues", NamespaceURI);
                        if (surrogateBase != null)
                        {
                            Manager.RegisterVerbose("Returned DataValues Surrogate");
                            surrogateBase.Write(dataPoint.DataValues, writer);
                        }
                    }
                    WriteMarker(dataPoint.Marker, writer);
                    if (dataPoint.ShowBeginEndMarkersOnly)
                        writer.WriteElementString("dd", "ShowBeginEndMarkersOnly", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(dataPoint.ShowBeginEndMarkersOnly));
                    Manager.RegisterVerbose("Finding Style Surrogate");
                    // The Style surrogate is fetched for each point and handed the DataPoint
                    // itself rather than its Style. If none is registered, the point's style is
                    // not written.
                    SurrogateBase styleSurrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
                    if (styleSurrogate != null)
                    {
                        Manager.RegisterVerbose("Returned Style Surrogate");
                        styleSurrogate.Write(dataPoint, writer);
                    }
                    if (dataPoint.ToolTip != ExpressionInfo.EmptyString)
                        writer.WriteElementString("ToolTip", dataPoint.ToolTip);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteDataPoints");
            }
        }

        /// <summary>
        /// Writes DataLabel whenever the object is non-null: Position when not Auto, Rotation when
        /// set, Style through Write, Value when non-empty, and Visible only when true.
        /// </summary>
        private void WriteDataLabel(DataLabel dataLabel, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteDataLabel");
            if (dataLabel == null)
            {
                Manager.RegisterVerbose("DataLabel object passed in is null");
            }
            else
            {
                writer.WriteStartElement("DataLabel");
                if (dataLabel.Position != Position.Auto)
                    writer.WriteElementString("Position", dataLabel.Position.ToString());
                if (dataLabel.Rotation.HasValue)
                    writer.WriteElementString("Rotation", System.Xml.XmlConvert.ToString(dataLabel.Rotation.Value));
                Write(writer, dataLabel.Style);
                if (dataLabel.Value != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Value", dataLabel.Value);
                if (dataLabel.Visible)
                    writer.WriteElementString("Visible", System.Xml.XmlConvert.ToString(dataLabel.Visible));
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteDataLabel");
            }
        }

        /// <summary>
        /// Writes Marker for any non-null marker; Type is written only when it is not None.
        /// </summary>
        private void WriteMarker(Marker marker, XmlWriter writer)
        {
            Manager.RegisterVerbose("Begin WriteMarker");
            if (marker == null)
            {
                Manager.RegisterVerbose("Marker object passed in is null");
            }
            else
            {
                writer.WriteStartElement("Marker");
                // Size is compared as text with "0in". Example: a size whose string form is "0in"
                // is omitted, while a defined "0.1in" is written.
                if (!marker.Size.IsUndefined && (string)marker.Size != "0in")
                    writer.WriteElementString("Size", marker.Size);
                Write(writer, marker.Style);
                if (marker.Type != MarkerType.None)
                    writer.WriteElementString("Type", marker.Type.ToString());
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteMarker");
            }
        }

        /// <summary>
        /// A legend is default when it is hidden, not using smart settings, outside the plot area,
        /// with Auto layout and position, and with a style at the owner-less baseline.
        /// </summary>
        private bool IsDefaultLegend(Legend legend)
        {
            if (legend.Visible)
                return false;
            if (legend.UseSmartSettings)
                return false;
            if (legend.InsidePlotArea)
                return false;
            if (legend.Layout != LegendLayout.Auto)
                return false;
            if (legend.Position != LegendPosition.Auto)
                return false;
            if (!IsDefaultStyle(legend.Style))
                return false;
            return true;
        }

        /// <summary>
        /// Writes Legend unless it is null or default. Under the 2008 base, a layout name missing
        /// from RDL2008_LegendLayout registers an error and is written as AutoTable.
        /// UseSmartSettings and Visible are written only when true, the first in the extension
        /// namespace.
        /// </summary>
        private void WriteLegend(Legend legend, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart Legend is has different structure in RDL2008 scheme");
            Manager.RegisterVerbose("Begin WriteLegend");
            if (legend == null || IsDefaultLegend(legend))
            {
                Manager.RegisterVerbose("Legend object passed in is either null or set to default values.");
            }
            else
            {
                writer.WriteStartElement("Legend");
                if (legend.InsidePlotArea)
                    writer.WriteElementString("InsidePlotArea", System.Xml.XmlConvert.ToString(legend.InsidePlotArea));
                if (legend.Layout != LegendLayout.Auto)
                {
                    string layout = legend.Layout.ToString();
                    if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_LegendLayout), layout))
                    {
                        Manager.RegisterError("Chart Legend {0} is has different structure in RDL2008 scheme", layout);
                        layout = RDL2008_LegendLayout.AutoTable.ToString();
                    }
                    writer.WriteElementString("Layout", layout);
                }
                if (legend.Position != LegendPosition.Auto)
                    writer.WriteElementString("Position", legend.Position.ToString());
                Write(writer, legend.Style);
                if (legend.UseSmartSettings)
                    writer.WriteElementString("dd", "UseSmartSettings", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), System.Xml.XmlConvert.ToString(legend.UseSmartSettings));
                if (legend.Visible)
                    writer.WriteElementString("Visible", System.Xml.XmlConvert.ToString(legend.Visible));
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteLegend");
            }
        }

        /// <summary>
        /// Each style is tested against the owner-less baseline. PlotArea is written only when at
        /// least one of them differs, and then it contains only the differing ones. SeriesLineStyle
        /// is written through WriteUsingSurrogate under its own element name, matching
        /// ReadPlotArea.
        /// </summary>
        private void WritePlotArea(PlotArea plotArea, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart PlotArea is not valid element in RDL2008 scheme");
            Manager.RegisterVerbose("Begin WritePloatArea");
            if (plotArea == null)
            {
                Manager.RegisterVerbose("PlotArea object passed in is null.");
            }
            else
            {
                bool isDefaultAreaStyle = IsDefaultStyle(plotArea.Style);
                bool isDefaultStyle = IsDefaultStyle(plotArea.SeriesLineStyle);
                if (isDefaultAreaStyle && isDefaultStyle)
                {
                    Manager.RegisterVerbose("PlotArea object passed in is set to default values.");
                }
                else
                {
                    writer.WriteStartElement("PlotArea");
                    if (!isDefaultAreaStyle)
                        Write(writer, plotArea.Style);
                    if (!isDefaultStyle)
                        WriteUsingSurrogate(plotArea.SeriesLineStyle, "SeriesLineStyle", writer);
                    writer.WriteEndElement();
                    Manager.RegisterVerbose("End WritePlotArea");
                }
            }
        }

        /// <summary>
        /// Writes SeriesGroupings with one SeriesGrouping per entry: DynamicSeries, StaticSeries
        /// and a non-default Style. Groupings that ReadElement added for static series are written
        /// back too, so a reloaded chart already has static series and ReadElement adds no further
        /// grouping.
        /// </summary>
        private void WriteSeriesGroupings(SeriesGroupingCollection seriesGroupings, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart SeriesGroupings is not valid element in RDL2008 scheme");
            Manager.RegisterVerbose("Begin WriteSeriesGroupings");
            if (seriesGroupings == null || seriesGroupings.Count == 0)
            {
                Manager.RegisterVerbose("SeriesGroupings object passed in is either null or empty");
            }
            else
            {
                writer.WriteStartElement("SeriesGroupings");
                foreach (SeriesGrouping seriesGrouping in seriesGroupings)
                {
                    writer.WriteStartElement("SeriesGrouping");
                    WriteDynamicCategoriesSeries(seriesGrouping.DynamicSeries, writer, "DynamicSeries");
                    WriteStaticCategoriesSeries(seriesGrouping.StaticSeries, writer, "StaticSeries");
                    if (!IsDefaultStyle(seriesGrouping.Style))
                        Write(writer, seriesGrouping.Style);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteSeriesGroupings");
            }
        }

        /// <summary>
        /// 3D settings are default when disabled, with Regular projection, Cube drawing style and
        /// Real shading, not clustered, and with no nullable angle or thickness set.
        /// </summary>
        private bool IsDefaultThreeDProperties(ThreeDProperties threeDProperties)
        {
            if (threeDProperties.Enabled)
                return false;
            if (threeDProperties.ProjectionMode != ThreeDPropertiesProjectionMode.Regular)
                return false;
            if (threeDProperties.Perspective.HasValue)
                return false;
            if (threeDProperties.Clustered)
                return false;
            if (threeDProperties.DrawingStyle != ThreeDPropertiesDrawingStyle.Cube)
                return false;
            if (threeDProperties.Inclination.HasValue)
                return false;
            if (threeDProperties.Rotation.HasValue)
                return false;
            if (threeDProperties.Shading != ThreeDPropertiesShading.Real)
                return false;
            if (threeDProperties.WallThickness.HasValue)
                return false;
            return true;
        }

        /// <summary>
        /// Writes only the non-default members. Under the 2008 base, a projection mode missing from
        /// RDL2008_ThreeDPropertiesProjectionMode registers an error and is written as Oblique.
        /// </summary>
        private void WriteThreeDProperties(ThreeDProperties threeDProperties, XmlWriter writer)
        {
            if (IsBaseRdl2008)
                Manager.RegisterError("Chart ThreeDProperties is not valid element in RDL2008 scheme");
            Manager.RegisterVerbose("Begin WriteThreeDProperties");
            if (threeDProperties == null || IsDefaultThreeDProperties(threeDProperties))
            {
                Manager.RegisterVerbose("ThreeDProperties object passed in is either null or set to default values.");
            }
            else
            {
                writer.WriteStartElement("ThreeDProperties");
                if (threeDProperties.Clustered)
                    writer.WriteElementString("Clustered", System.Xml.XmlConvert.ToString(threeDProperties.Clustered));
                if (threeDProperties.DrawingStyle != ThreeDPropertiesDrawingStyle.Cube)
                    writer.WriteElementString("DrawingStyle", threeDProperties.DrawingStyle.ToString());
                if (threeDProperties.Enabled)
                    writer.WriteElementString("Enabled", System.Xml.XmlConvert.ToString(threeDProperties.Enabled));
                if (threeDProperties.Inclination.HasValue)
                    writer.WriteElementString("Inclination", System.Xml.XmlConvert.ToString(threeDProperties.Inclination.Value));
                if (threeDProperties.Perspective.HasValue)
                    writer.WriteElementString("Perspective", System.Xml.XmlConvert.ToString(threeDProperties.Perspective.Value));
                if (threeDProperties.ProjectionMode != ThreeDPropertiesProjectionMode.Regular)
                {
                    string projectionMode = threeDProperties.ProjectionMode.ToString();
                    if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_ThreeDPropertiesProjectionMode), projectionMode))
                    {
                        Manager.RegisterError("Chart RDL2008_ThreeDPropertiesProjectionMode {0} is not valid element in RDL2008 scheme", projectionMode);
                        projectionMode = RDL2008_ThreeDPropertiesProjectionMode.Oblique.ToString();
                    }
                    writer.WriteElementString("ProjectionMode", projectionMode);
                }
                if (threeDProperties.Rotation.HasValue)
                    writer.WriteElementString("Rotation", System.Xml.XmlConvert.ToString(threeDProperties.Rotation.Value));
                if (threeDProperties.Shading != ThreeDPropertiesShading.Real)
                    writer.WriteElementString("Shading", threeDProperties.Shading.ToString());
                if (threeDProperties.WallThickness.HasValue)
                    writer.WriteElementString("WallThickness", System.Xml.XmlConvert.ToString(threeDProperties.WallThickness.Value));
                writer.WriteEndElement();
                Manager.RegisterVerbose("End WriteThreeDProperties");
            }
        }

        /// <summary>
        /// Writes dd:Properties with one Property per entry in the extension namespace. The Name
        /// attribute goes in that namespace only when non-empty, and the value is written as text
        /// only when non-empty. An entry with neither name nor value is written as an empty
        /// Property, which ReadProperties reads back as an empty pair.
        /// </summary>
        private void WriteProperties(PropertyCollection properties, XmlWriter writer)
        {
            if (properties == null || properties.Count == 0)
            {
                Manager.RegisterVerbose("Properties passed in is either null or empty");
            }
            else
            {
                writer.WriteStartElement("dd", "Properties", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                foreach (var Item in properties)
                {
                    writer.WriteStartElement("Property", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                    if (Item.Name.Length > 0)
                    {
                        writer.WriteAttributeString("Name", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), Item.Name);
                    }
                    if (!Item.Value.IsEmptyString)
                    {
                        writer.WriteString(Item.Value);
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes each color expression as the text of a ChartCustomPaletteColor in the extension
        /// namespace; ReadCustomPaletteColors parses that text back as Variant expressions.
        /// </summary>
        private void WriteCustomPaletteColors(CustomPaletteColorsCollection colorsCollection, XmlWriter writer)
        {
            if (colorsCollection == null || colorsCollection.Count == 0)
            {
                Manager.RegisterVerbose("CustomPaletteColorsCollection passed in is either null or empty");
            }
            else
            {
                writer.WriteStartElement("dd", "ChartCustomPaletteColors", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                foreach (var color in colorsCollection)
                {
                    writer.WriteStartElement("ChartCustomPaletteColor", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                    writer.WriteString(color);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes dd:ReferenceLine with Value, a Style that differs from the ReferenceLine
        /// baseline, and LegendLabel. The children are written without a namespace argument. It is
        /// called for the chart-level line and, from WriteAxis, for named axes.
        /// </summary>
        private void WriteReferenceLine(ReferenceLine referenceLine, XmlWriter writer)
        {
            if (referenceLine == null || IsDefaultReferenceLine(referenceLine))
            {
                Manager.RegisterVerbose("ReferenceLine passed in is either null or default");
            }
            else
            {
                writer.WriteStartElement("dd", "ReferenceLine", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

                if (referenceLine.Value != ExpressionInfo.EmptyString)
                    writer.WriteElementString("Value", referenceLine.Value);
                if (!IsDefaultStyle(referenceLine.Style, referenceLine))
                    Write(writer, referenceLine.Style);
                if (!string.IsNullOrEmpty(referenceLine.LegendLabel))
                    writer.WriteElementString("LegendLabel", referenceLine.LegendLabel);
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Default means an empty value, no legend label, and a style at the ReferenceLine
        /// baseline.
        /// </summary>
        private bool IsDefaultReferenceLine(ReferenceLine referenceLine)
        {
            if (referenceLine.Value != ExpressionInfo.EmptyString)
                return false;
            if (!string.IsNullOrEmpty(referenceLine.LegendLabel))
                return false;
            if (!IsDefaultStyle(referenceLine.Style, referenceLine))
                return false;
            return true;
        }

        /// <summary>
        /// Maps Left to "Default" and Right to "Opposite"; any other member throws
        /// ArgumentOutOfRangeException.
        /// </summary>
        private string AxisLocationToString(Axis.AxisLocation axis)
        {
            switch (axis)
            {
                case Axis.AxisLocation.Left:
                    return "Default";
                case Axis.AxisLocation.Right:
                    return "Opposite";
                default:
                    throw new ArgumentOutOfRangeException("axis");
            }
        }

        /// <summary>
        /// Inverse of AxisLocationToString, ignoring case under the invariant culture, so
        /// "opposite" gives Right. Any other text throws FormatException, which ReadAxis reports as
        /// an invalid-data-type error.
        /// </summary>
        private Axis.AxisLocation AxisLocationFromString(string axis)
        {
            if (string.Equals("Default", axis, StringComparison.InvariantCultureIgnoreCase))
                return Axis.AxisLocation.Left;
            if (string.Equals("Opposite", axis, StringComparison.InvariantCultureIgnoreCase))
                return Axis.AxisLocation.Right;
            throw new FormatException();
        }

        /// <summary>
        /// Palette names the 2008 base accepts. Only the member names matter, because the code uses
        /// them through Enum.IsDefined with strings and through ToString, never through their
        /// numeric values.
        /// </summary>
        [SmartAssembly.Attributes.DoNotObfuscateType]
        private enum RDL2008_ChartPalette
        {
            Default,
            EarthTones,
            Excel,
            GrayScale,
            Light,
            Pastel,
            SemiTransparent,
            Berry,
            Chocolate,
            Fire,
            SeaGreen,
            BrightPastel,
            Custom,
        }

        /// <summary>
        /// Subtype names of the 2008 base; one that ChartSubtype does not define is read as Plain.
        /// </summary>
        [SmartAssembly.Attributes.DoNotObfuscateType]
        private enum RDL2008_ChartSubtype
        {
            Plain,
            Stacked,
            PercentStacked,
            Smooth,
            Stepped,
            Pie,
            ExplodedPie,
            Doughnut,
            ExplodedDoughnut,
            Funnel,
            Pyramid,
            Bubble,
            Candlestick,
            Stock,
            Bar,
            Column,
            BoxPlot,
            ErrorBar,
            Radar
        }

        /// <summary>
        /// Chart type names of the 2008 base; one missing from ChartType is read as Column.
        /// </summary>
        [SmartAssembly.Attributes.DoNotObfuscateType]
        private enum RDL2008_ChartType
        {
            Column,
            Bar,
            Line,
            Shape,
            Scatter,
            Area,
            Range,
            Polar
        }

        /// <summary>
        /// Data label positions of the 2008 base; one missing from Position is read as Auto.
        /// </summary>
        [SmartAssembly.Attributes.DoNotObfuscateType]
        private enum RDL2008_DataLabelPosition
        {
            Auto,
            Top,
            TopLeft,
            TopRight,
            Left,
            Center,
            Right,
            BottomRight,
            Bottom,
            BottomLeft,
            Outside,
        }

        /// <summary>
        /// Legend layouts of the 2008 base; the reader falls back to Column and the writer to
        /// AutoTable.
        /// </summary>
        [SmartAssembly.Attributes.DoNotObfuscateType]
        private enum RDL2008_LegendLayout
        {
            AutoTable,
            Column,
            Row,
            WideTable,
            TallTable,
        }

        /// <summary>
        /// Marker types of the 2008 base; one missing from MarkerType is read as None.
        /// </summary>
        [SmartAssembly.Attributes.DoNotObfuscateType]
        private enum RDL2008_MarkerType
        {
            None,
            Square,
            Circle,
            Diamond,
            Triangle,
            Cross,
            Star4,
            Star5,
            Star6,
            Star10,
            Auto,
        }

        /// <summary>
        /// Projection modes of the 2008 base; the reader falls back to Orthographic and the writer
        /// to Oblique.
        /// </summary>
        [SmartAssembly.Attributes.DoNotObfuscateType]
        private enum RDL2008_ThreeDPropertiesProjectionMode
        {
            Oblique,
            Perspective,
        }
    }
}
