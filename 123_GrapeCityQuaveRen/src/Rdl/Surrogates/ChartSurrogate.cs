/*
 * Reads and writes the chart report item as RDL XML. ReadElement passes each child element to
 * ReadChartProp, which hands nested elements to dedicated readers that build the model objects.
 * After reading, it adds empty-labelled static series when none were read and runs Upgrade, which
 * moves a single value axis into the ChartValueAxes list. WriteElement writes the model back in a
 * fixed element order and skips any part whose IsDefault test finds only default values. Newer
 * settings go into the DD extension namespace through the WriteDD helpers. When the base format is
 * RDL 2008, the nested RDL2008_ enums let reading map names that only the 2008 schema knows, and
 * let writing replace legend layout and projection mode names that schema lacks.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml;
using System.Xml.Linq;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Persistence;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;

namespace GrapeCity.QuaveRen.Rdl.Surrogates
{
	using Action = GrapeCity.QuaveRen.PageReportModel.Action;
    using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

    /// <summary>
    /// A surrogate for the chart report item.
    /// </summary>
    internal sealed class ChartSurrogate : DataRegionSurrogate<Chart>
    {
        #region Constructor

        /// <summary>
        /// Construct an instance for a specific manager.
        /// </summary>
        /// <param name="manager">Definition manager this surrogate should work with.</param>
        public ChartSurrogate( Manager manager ) : base( manager.Fork2005( ), "Chart" )
        { }

        #endregion
        #region ReadWrite
        #region ReadFrom

        /// <summary>
        /// Method for reading element using manager.
        /// </summary>
        /// <param name="reader">Managed XML reader.</param>
        /// <param name="chart">Chart element.</param>
        protected override void ReadElement( ManagedXmlReader reader, Chart chart )
        {
            // Clearing first means the list holds only the axes found by this read, so Upgrade can
            // treat an empty list as a chart that still keeps its single axis in ValueAxis.
            chart.ChartValueAxes.Clear( );

            // A self-closing Chart element has no children, so the method returns before the
            // static series fill and before Upgrade, and ChartValueAxes stays empty.
            if ( reader.IsEmptyElement )
            {
                return;
            }
            // Each child element is passed to ReadChartProp, which fills the chart as a side
            // effect; everything below works on the fully read chart.
            ReadNode( reader, chart, ReadChartProp, ReadNameFromAttr );
            // Only StaticSeries lists are checked, so a grouping that holds only a DynamicSeries
            // still counts as having no static series.
            var noStaticSeries = !chart.SeriesGroupings.Any(x => x.StaticSeries != null && x.StaticSeries.Count > 0);
            // When series data exists but no grouping lists static series, one grouping is added
            // with one member per ChartSeries, so the member count matches the series count.
            // Example: three ChartSeries and no StaticSeries give one new SeriesGrouping with
            // three StaticMember entries, each with an empty label.
            if (noStaticSeries && chart.ChartData.Count > 0)
            {
                var seriesGrouping = new SeriesGrouping();
                for (int i = 0; i < chart.ChartData.Count; i++)
                {
                    var member = new StaticMember();
                    // WriteStaticCategoriesSeries writes an empty label as an empty Label element,
                    // so these generated members are kept through a write and a later read.
                    member.Label = ExpressionInfo.EmptyString;
                    seriesGrouping.StaticSeries.Add(member);
                }
                chart.SeriesGroupings.Add(seriesGrouping);
            }
            // Upgrade runs last because it needs ValueAxis, ReferenceLine, Type, Subtype and
            // ChartData to be fully read first.
            Upgrade(chart);
        }

        /// <summary>
        /// Read chart definition.
        /// </summary>
        /// <param name="chart">Target <see cref="Chart"/>.</param>
        /// <param name="reader">XmlReader to read from.</param>
        /// <param name="surr">Manager surrogate.</param>
        /// <returns>true if element was read; otherwise - false.</returns>
        private static bool ReadChartProp(Chart chart, ManagedXmlReader reader, SurrogateBase<Chart> surr)
        {
            // Elements common to all data regions are tried first; the chart switch runs only when
            // the base reader does not claim the element.
            if (ReadDataRegionProperty(chart, reader, surr))
            {
                return true;
            }
            // Each handled case consumes the current element and ends with true. Action and
            // unknown names return false, which reports the element as not read by this method.
            switch (reader.LocalName)
            {
                case "Properties":
                    // AddRange appends, so when the same collection element appears more than once
                    // its entries accumulate instead of replacing each other.
                    chart.Properties.AddRange(((ChartSurrogate)surr).ReadProperties(reader));
                    break;
                case "ChartCustomPaletteColors":
                    chart.ChartCustomPaletteColors.AddRange(((ChartSurrogate)surr).ReadCustomPaletteColors(reader));
                    break;
                case "ReferenceLine":
                    chart.ReferenceLine = ((ChartSurrogate)surr).ReadReferenceLine(reader);
                    break;
                case "LayerName":
                    chart.LayerName = reader.ReadString();
                    break;
                case "ChartPalette":
                    chart.ChartPalette = reader.ReadString();
                    break;
                case "ChartAreas":
                    // Axes found under ChartAreas are appended to ChartValueAxes, which makes the
                    // list non-empty and makes Upgrade leave the chart unchanged.
                    chart.ChartValueAxes.AddRange(((ChartSurrogate)surr).ReadChartAreas(reader));
                    break;
                case "NewPage":
                    chart.NewPage = reader.ReadEnum(chart.NewPage);
                    break;
                case "Action":
                    return false;
                case "CategoryAxis":
                    chart.CategoryAxis = ((ChartSurrogate)surr).ReadValueCategoryAxis(reader);
                    break;
                case "CategoryGroupings":
                    chart.CategoryGroupings.AddRange(((ChartSurrogate)surr).ReadCategoryGroupings(reader));
                    break;
                case "ChartData":
                    chart.ChartData.AddRange(((ChartSurrogate)surr).ReadChartSeries(reader));
                    break;
                case "ChartElementOutput":
                    chart.ChartElementOutput = reader.ReadEnum(chart.ChartElementOutput);
                    break;
                case "DataSetName":
                    chart.DataSetName = reader.ReadString();
                    break;
                case "Filters":
                    chart.Filters.AddRange(surr.ReadUsingSurrogate<IList<Filter>>("Filters", reader));
                    break;
                case "KeepTogether":
                    chart.KeepTogether = reader.Read(chart.KeepTogether);
                    break;
                case "Legend":
                    chart.Legend = ((ChartSurrogate)surr).ReadLegend(reader);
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
                case "Palette":
                    // For Palette the 2008 fallback is the chart's current palette and the
                    // parse-error fallback is ChartPalette.Default. A name known only to the 2008
                    // list keeps the current value. Text that fails to parse is reported and then
                    // gives Default.
                    chart.Palette = Read2008Enum<RDL2008_ChartPalette, ChartPalette>(surr, reader, chart.Palette, ChartPalette.Default);
                    break;
                case "PlotArea":
                    chart.PlotArea = ((ChartSurrogate)surr).ReadPlotArea(reader);
                    break;
                case "PointWidth":
                    // PointWidth accepts 0 through int.MaxValue and is nullable, so a chart
                    // without this element keeps its previous value.
                    chart.PointWidth = reader.ReadNullableInt(0, int.MaxValue);
                    break;
                case "SeriesGroupings":
                    chart.SeriesGroupings.AddRange(((ChartSurrogate)surr).ReadSeriesGroupings(reader));
                    break;
                case "Subtype":
                    // The defaults are passed in the opposite order from Palette. A 2008-only
                    // subtype name becomes Plain, and text that fails to parse is reported and
                    // keeps the current subtype.
                    chart.Subtype = Read2008Enum<RDL2008_ChartSubtype, ChartSubtype>(surr, reader, ChartSubtype.Plain, chart.Subtype);
                    break;
                case "ThreeDProperties":
                    chart.ThreeDProperties = ((ChartSurrogate)surr).ReadThreeDProperties(reader);
                    break;
				case "Title":
                    chart.Title = ((ChartSurrogate)surr).ReadTitle(reader);
                    break;
                case "Type":
                    // A 2008-only chart type name becomes Column. Text that fails to parse is
                    // reported and keeps the current type; Upgrade later copies this value onto
                    // every series.
                    chart.Type = Read2008Enum<RDL2008_ChartType, ChartType>(surr, reader, ChartType.Column, chart.Type);
                    break;
                case "ValueAxis":
                    chart.ValueAxis = ((ChartSurrogate)surr).ReadValueCategoryAxis(reader);
                    break;
				case "AccessibleDescription":
                    chart.AccessibleDescription = ReadStringExpr(reader);
                    break;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Reads enum value
        /// </summary>
        /// <param name="surr">Surrogate</param>
        /// <param name="reader">Xml reader</param>
        /// <param name="defFor2008">Default value for 2008</param>
        /// <param name="def">Default value</param>
        /// <typeparam name="TOld">Enum type</typeparam>
        /// <typeparam name="TNew">Another enum type</typeparam>
        /// <returns>Enum value</returns>
        private static TNew Read2008Enum<TOld, TNew>(SurrogateBase<Chart> surr, ManagedXmlReader reader, TNew defFor2008, TNew def)
        {
            // The text is read before any check, so every path, including the error path, consumes
            // the element's content.
            var str = reader.ReadString();
            // This case applies only to an RDL 2008 base: the name is unknown to TNew but listed
            // in TOld. It returns defFor2008 without parsing. Example: Type text that appears only
            // in RDL2008_ChartType yields ChartType.Column. Enum.IsDefined compares names
            // case-sensitively.
            if (surr.IsBaseRdl2008 && !Enum.IsDefined(typeof(TNew), str) && Enum.IsDefined(typeof(TOld), str))
            {
                return defFor2008;
            }
            // The reader's line, position and local name are captured here so the error report can
            // name the offending element.
            var ln = reader.LineNumber;
            var lp = reader.LinePosition;
            var le = reader.LocalName;
            try
            {
                // Enum.Parse without the ignore-case flag is case-sensitive and also accepts
                // numeric text; a name that TNew lacks throws ArgumentException.
                return (TNew)Enum.Parse(typeof(TNew), str);
            }
            catch (ArgumentException)
            {
                // The parse failure is passed to the shared error handler, and then control
                // reaches the return of def below.
                SurrogateCommon.ProcessInvalidDataTypeError(le, ln, lp);
            }
            return def;
        }

        /// <summary>
        /// Converts a chart that was read without ChartAreas into the multi-axis form: the single
        /// value axis becomes the one entry in ChartValueAxes, and every series points to it.
        /// Charts that already have axes in the list are left untouched.
        /// </summary>
        private static void Upgrade(Chart chart)
        {
            if (chart.ChartValueAxes.Count > 0)
                return;

            // The Axis object is moved to the new entry by reference. The chart-level reference
            // line is attached to it, and the name Y1 is what links the series to it.
            Axis axis = chart.ValueAxis.Axis;
            axis.ReferenceLine = chart.ReferenceLine;
            axis.Name = "Y1";

            // Every series gets ValueAxisName Y1 and the chart-level Type and Subtype, so any
            // per-series Type or Subtype read from the file is overwritten. Example: a Line chart
            // with two series ends with both series typed Line and bound to Y1.
            foreach (ChartSeries chartSeries in (IEnumerable<ChartSeries>)chart.ChartData)
            {
                chartSeries.ValueAxisName = "Y1";
                chartSeries.Type = chart.Type;
                chartSeries.Subtype = chart.Subtype;
            }
            // New objects replace the chart-level ValueAxis and ReferenceLine, so the moved axis
            // and reference line are reachable only through ChartValueAxes afterwards.
            chart.ValueAxis = new ValueCategoryAxis();
            chart.ReferenceLine = new ReferenceLine();
            // Exactly one axis entry is added, which is the entry that WriteChartValueAxes later
            // writes under ChartAreas.
            chart.ChartValueAxes.Add(new ValueCategoryAxis() { Axis = axis });
        }

        /// <summary>
        /// Scans forward from the ChartAreas element and returns the axes of the first ChartArea it
        /// meets. If the closing ChartAreas tag comes first, the result is an empty array.
        /// </summary>
        private IEnumerable<ValueCategoryAxis> ReadChartAreas(ManagedXmlReader reader)
        {
            string localName = reader.LocalName;
            while (reader.Read())
            {
                var xmlNodeType = reader.NodeType;
                if (xmlNodeType != XmlNodeType.Element)
                {
                    if (xmlNodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                        break;
                }
                else if (reader.LocalName == "ChartArea")
                    return ReadChartArea(reader);
            }

            return new ValueCategoryAxis[0];
        }

        /// <summary>
        /// Scans the ChartArea element in the same way and returns the axes of its first
        /// ChartValueAxes child, or an empty array when the ChartArea closes before one is found.
        /// </summary>
        private IEnumerable<ValueCategoryAxis> ReadChartArea(ManagedXmlReader reader)
        {
            string localName = reader.LocalName;
            while (reader.Read())
            {
                var xmlNodeType = reader.NodeType;
                if (xmlNodeType != XmlNodeType.Element)
                {
                    if (xmlNodeType == XmlNodeType.EndElement && reader.LocalName == localName)
                        break;
                }
                else if (reader.LocalName == "ChartValueAxes")
                    return ReadChartValueAxes(reader);
            }

            return new ValueCategoryAxis[0];
        }

        private IEnumerable<ValueCategoryAxis> ReadChartValueAxes(ManagedXmlReader reader)
        {
            // Each ChartAxis element is read by ReadValueCategoryAxis, the same reader used for
            // CategoryAxis and ValueAxis, so the three element kinds share one content format.
            return ReadCollection(reader, new List<ValueCategoryAxis>(), (XName)"ChartAxis", (r, s) => ((ChartSurrogate)s).ReadValueCategoryAxis(r));
        }

        private ValueCategoryAxis ReadValueCategoryAxis(ManagedXmlReader reader)
        {
            // Axis is the only child that is understood; any other child name returns false.
            return ReadNode(reader, new ValueCategoryAxis(), (Func<ValueCategoryAxis, ManagedXmlReader, SurrogateBase<Chart>, bool>)((axis, r, surr) =>
            {
                if (r.LocalName == "Axis")
                {
                    axis.Axis = ((ChartSurrogate)surr).ReadAxis(r);
                    return true;
                }
                return false;
            }));
        }

        private Axis ReadAxis(ManagedXmlReader reader)
        {
            // Each child sets one property of a new Axis. Expressions are parsed with a result
            // type: EndCap as an enum, and CrossAt, intervals, Max and Min as floats.
            return ReadNode(reader, new Axis(), (Func<Axis, ManagedXmlReader, SurrogateBase<Chart>, bool>)((axis, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "EndCap":
                        axis.EndCap = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Enum);
                        break;
                    case "AngledLabels":
                        // The boolean AngledLabels maps true to Rotate45 and false to Horizontal.
                        // If LabelsTextOrientation also appears, whichever element comes later
                        // sets the final value.
                        axis.LabelsTextOrientation = r.ReadBool() ? AxisLabelOrientation.Rotate45 : AxisLabelOrientation.Horizontal;
                        break;
                    case "LabelsTextOrientation":
                        axis.LabelsTextOrientation = r.ReadEnum(axis.LabelsTextOrientation);
                        break;
                    case "Location":
                        // The location text is mapped by AxisLocationFromString, which accepts
                        // only the Default and Opposite spellings.
                        axis.Location = ((ChartSurrogate)surr).AxisLocationFromString(r, axis.Location);
                        break;
                    case "Name":
                        axis.Name = r.ReadString();
                        break;
                    case "Offset":
                        axis.Offset = r.ReadLength(axis.Offset);
                        break;
                    case "ReferenceLine":
                        // An axis-level reference line uses the same reader as the chart-level
                        // one.
                        axis.ReferenceLine = ((ChartSurrogate)surr).ReadReferenceLine(r);
                        break;
                    case "CrossAt":
                        axis.CrossAt = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
                        break;
                    case "Interlaced":
                        axis.Interlaced = r.Read(axis.Interlaced);
                        break;
                    case "LogScale":
                        axis.LogScale = r.Read(axis.LogScale);
                        break;
                    case "MajorGridLines":
                        // Major and minor grid lines share one reader and differ only by the
                        // property they are stored in.
                        axis.MajorGridLines = ((ChartSurrogate)surr).ReadGridLines(r);
                        break;
                    case "MajorInterval":
                        axis.MajorInterval = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
                        break;
                    case "MajorTickMarks":
                        axis.MajorTickMarks = r.ReadEnum(axis.MajorTickMarks);
                        break;
                    case "Margin":
                        axis.Margin = r.Read(axis.Margin);
                        break;
                    case "Max":
                        axis.Max = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
                        break;
                    case "Min":
                        axis.Min = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
                        break;
                    case "MinorGridLines":
                        axis.MinorGridLines = ((ChartSurrogate)surr).ReadGridLines(r);
                        break;
                    case "MinorInterval":
                        axis.MinorInterval = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Float);
                        break;
                    case "MinorTickMarks":
                        axis.MinorTickMarks = r.ReadEnum(axis.MinorTickMarks);
                        break;
                    case "Reverse":
                        axis.Reverse = r.Read(axis.Reverse);
                        break;
                    case "Scalar":
                        axis.Scalar = r.Read(axis.Scalar);
                        break;
                    case "Style":
                        axis.Style = surr.ReadUsingSurrogate<Style>(r);
                        break;
                    case "Title":
                        axis.Title = ((ChartSurrogate)surr).ReadAxisTitle(r);
                        break;
                    case "Visible":
                        axis.Visible = r.Read(axis.Visible);
                        break;
                    default:
                        return false;
                }
                return true;
            }));
        }

        /// <summary>
        /// Builds a GridLines object from its ShowGridLines flag and Style; every other child
        /// returns false.
        /// </summary>
        private GridLines ReadGridLines(ManagedXmlReader reader)
        {
            return ReadNode(reader, new GridLines(), (Func<GridLines, ManagedXmlReader, SurrogateBase<Chart>, bool>)((lines, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "ShowGridLines":
                        lines.ShowGridLines = r.Read(lines.ShowGridLines);
                        return true;
                    case "Style":
                        lines.Style = surr.ReadUsingSurrogate<Style>(r);
                        return true;
                    default:
                        return false;
                }
            }));
        }

        private ICollection<CategoryGrouping> ReadCategoryGroupings(ManagedXmlReader reader)
        {
            // Reads each CategoryGrouping element. DynamicCategories is replaced by the last one
            // read, and StaticCategories entries are appended.
            return ReadCollection(reader, new CategoryGroupingCollection(), "CategoryGrouping", ((grouping, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "DynamicCategories":
                        // The same reader handles DynamicSeries in ReadSeriesGroupings, so dynamic
                        // categories and dynamic series share one format.
                        grouping.DynamicCategories = ((ChartSurrogate)surr).ReadDynamicCategoriesSeries(r);
                        return true;
                    case "StaticCategories":
                        grouping.StaticCategories.AddRange(((ChartSurrogate)surr).ReadStaticCategoriesSeries(r));
                        return true;
                    default:
                        return false;
                }
            }));
        }

        /// <summary>
        /// Fills a DynamicCategoriesSeries from its grouping, sort list and label;
        /// WriteDynamicCategoriesSeries writes the same three parts back.
        /// </summary>
        private DynamicCategoriesSeries ReadDynamicCategoriesSeries(ManagedXmlReader reader)
        {
            return ReadNode(reader, new DynamicCategoriesSeries(), (series, r, surr) =>
            {
                switch (r.LocalName)
                {
                    // Both Group and Grouping are accepted as the grouping element, and both go
                    // through the Grouping surrogate.
                    case "Group":
                    case "Grouping":
                        series.Grouping = surr.ReadUsingSurrogate<Grouping>(r);
                        break;
                    case "Sorting":
                        // Sorting entries are appended to the existing list instead of replacing
                        // it.
                        series.Sorting.AddRange(surr.ReadUsingSurrogate<SortByCollection>("Sorting", r));
                        break;
                    case "Label":
                        series.Label = ReadStringExpr(r);
                        break;
                    default:
                        return false;
                }
                return true;
            });
        }

        private ICollection<StaticMember> ReadStaticCategoriesSeries(ManagedXmlReader reader)
        {
            // Each StaticMember takes only a Label expression; any other child returns false.
            return ReadCollection(reader, new StaticMemberCollection(), (XName)"StaticMember", ((member, r, s) =>
            {
                if (r.LocalName == "Label")
                {
                    member.Label = ReadStringExpr(r);
                    return true;
                }
                return false;
            }));
        }

        private ICollection<ChartSeries> ReadChartSeries(ManagedXmlReader reader)
        {
            // Reads each ChartSeries element. When the chart has no ChartAreas, Upgrade later
            // overwrites the ValueAxisName, Type and Subtype read here.
            return ReadCollection(reader, new ChartSeriesCollection(), "ChartSeries", (series, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "ValueAxisName":
                        series.ValueAxisName = r.ReadString();
                        break;
                    case "Type":
                        series.Type = r.ReadEnum(series.Type);
                        break;
                    case "Subtype":
                        series.Subtype = r.ReadEnum(series.Subtype);
                        break;
                    case "DataPoints":
                        series.DataPoints.AddRange(((ChartSurrogate)surr).ReadDataPoints(r));
                        break;
                    case "PlotType":
                        series.PlotType = r.ReadEnum(series.PlotType);
                        break;
                    default:
                        return false;
                }
                return true;
            }, true);
        }

        private ICollection<DataPoint> ReadDataPoints(ManagedXmlReader reader)
        {
            // The outer lambda wraps ReadNode so that each point can be adjusted after all of its
            // children are read. styleElementExists records whether a Style child was seen.
            return ReadCollection(reader, new DataPointCollection(), (XName)"DataPoint", ((r2, surr2) =>
            {
                bool styleElementExists = false;
                var point = surr2.ReadNode(r2, new DataPoint(), (dataPoint, r, surr) =>
                {
                    switch (r.LocalName)
                    {
                        case "ShowBeginEndMarkersOnly":
                            // ShowBeginEndMarkersOnly is accepted only in the DD extension
                            // namespace; the same name in any other namespace returns false.
                            if (r.IsDDRdlExtensionNamespace())
                            {
                                dataPoint.ShowBeginEndMarkersOnly = r.ReadBool();
                                break;
                            }
                            return false;
                        case "Action":
                            dataPoint.Action = surr.ReadUsingSurrogate<Action>(r);
                            break;
                        case "DataElementName":
                            dataPoint.DataElementName = r.ReadString();
                            break;
                        case "DataElementOutput":
                            dataPoint.DataElementOutput = r.ReadEnum(dataPoint.DataElementOutput);
                            break;
                        case "DataValues":
                            dataPoint.DataValues.AddRange(surr.ReadUsingSurrogate<DataValueCollection>("DataValues", reader));
                            break;
                        case "DataLabel":
                            dataPoint.DataLabel = ((ChartSurrogate)surr).ReadDataLabel(r);
                            break;
                        case "Marker":
                            dataPoint.Marker = ((ChartSurrogate)surr).ReadMarker(r);
                            break;
                        case "Style":
                            styleElementExists = true;
                            // The Style surrogate is looked up directly instead of through
                            // ReadUsingSurrogate, so that its DefaultBorderColorMissing flag can
                            // be checked after reading. If no surrogate is registered, the point's
                            // style is left as it was.
                            var s = Manager.Surrogates.GetSurrogate("Style", Manager.NamespaceUri);
                            if (s != null)
                            {
                                var style = s.Read(r) as Style;

                                var styleSurrogate = s as StyleSurrogate;
                                // When the surrogate reports that the default border color was
                                // absent, that default is set to an empty expression instead of
                                // keeping whatever the Style object starts with.
                                if (styleSurrogate != null && styleSurrogate.DefaultBorderColorMissing)
                                {
                                    style.BorderColor.Default = ExpressionInfo.FromString(String.Empty);
                                }

                                dataPoint.Style = style;
                            }
                            break;
                        case "ToolTip":
                            dataPoint.ToolTip = ReadStringExpr(r);
                            break;
                        default:
                            return false;
                    }
                    return true;
                });
                // This works together with the Style branch above: the default border color is
                // left empty whenever the point has no Style element, or when the surrogate
                // reports the default as missing.
                if (!styleElementExists)
                {
                    point.Style.BorderColor.Default = ExpressionInfo.FromString(String.Empty);
                }
                return point;
            }));
        }

        private DataLabel ReadDataLabel(ManagedXmlReader reader)
        {
            return ReadNode(reader, new DataLabel(), ((dataLabel, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "Position":
                        // A position name known only to the 2008 list becomes Auto. Text that
                        // fails to parse is reported and keeps the current position.
                        dataLabel.Position = Read2008Enum<RDL2008_DataLabelPosition, Position>(surr, r, Position.Auto, dataLabel.Position);
                        break;
                    case "Rotation":
                        // Rotation is nullable and accepts the full int range, so a label without
                        // this element keeps its previous value.
                        dataLabel.Rotation = r.ReadNullableInt(int.MinValue, int.MaxValue);
                        break;
                    case "Style":
                        dataLabel.Style = surr.ReadUsingSurrogate<Style>(r);
                        break;
                    case "Value":
                        dataLabel.Value = ReadStringExpr(r);
                        break;
                    case "Visible":
                        dataLabel.Visible = r.Read(dataLabel.Visible);
                        break;
                    default:
                        return false;
                }
                return true;
            }));
        }

        private Marker ReadMarker(ManagedXmlReader reader)
        {
            return ReadNode(reader, new Marker(), (marker, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "Size":
                        // The length is read with the bounds 0 and 160 passed to ReadLength.
                        marker.Size = ReadLength(r, 0, 160);
                        break;
                    case "Style":
                        marker.Style = surr.ReadUsingSurrogate<Style>(r);
                        break;
                    case "Type":
                        // A marker type name known only to the 2008 list becomes None. Text that
                        // fails to parse is reported and keeps the current type.
                        marker.Type = Read2008Enum<RDL2008_MarkerType, MarkerType>(surr, r, MarkerType.None, marker.Type);
                        break;
                    default:
                        return false;
                }
                return true;
            });
        }

        private Legend ReadLegend(ManagedXmlReader reader)
        {
            // The legend starts with UseSmartSettings false, so a Legend element without that
            // child reads as false whatever Legend's own initial value is.
            return ReadNode(reader, new Legend() { UseSmartSettings = false }, ((legend, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "UseSmartSettings":
                        // UseSmartSettings counts only in the DD extension namespace; otherwise it
                        // returns false like an unknown element.
                        if (r.IsDDRdlExtensionNamespace())
                        {
                            legend.UseSmartSettings = r.ReadBool();
                            break;
                        }
                        return false;
                    case "InsidePlotArea":
                        legend.InsidePlotArea = r.Read(legend.InsidePlotArea);
                        break;
                    case "Layout":
                        // A layout name known only to the 2008 list becomes Column. Text that
                        // fails to parse is reported and keeps the current layout.
                        legend.Layout = Read2008Enum<RDL2008_LegendLayout, LegendLayout>(surr, r, LegendLayout.Column, legend.Layout);
                        break;
                    case "Position":
                        legend.Position = r.ReadEnum(legend.Position);
                        break;
                    case "Style":
                        legend.Style = surr.ReadUsingSurrogate<Style>(r);
                        break;
                    case "Visible":
                        legend.Visible = r.Read(legend.Visible);
                        break;
                    default:
                        return false;
                }
                return true;
            }));
        }

        private PlotArea ReadPlotArea(ManagedXmlReader reader)
        {
            // Style and SeriesLineStyle are both Style objects, read through the surrogate under
            // their own element names, which matches how WritePlotArea writes them.
            return ReadNode(reader, new PlotArea(), ((plotArea, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "Style":
                        plotArea.Style = surr.ReadUsingSurrogate<Style>("Style", r);
                        return true;
                    case "SeriesLineStyle":
                        plotArea.SeriesLineStyle = surr.ReadUsingSurrogate<Style>("SeriesLineStyle", r);
                        return true;
                    default:
                        return false;
                }
            }));
        }

        private ICollection<SeriesGrouping> ReadSeriesGroupings(ManagedXmlReader reader)
        {
            // Series groupings use the same dynamic and static readers as category groupings, and
            // additionally accept a Style for the whole grouping.
            return ReadCollection(reader, new SeriesGroupingCollection(), "SeriesGrouping", (seriesGrouping, r, surr) =>
            {
                switch (r.LocalName)
                {
                    case "DynamicSeries":
                        seriesGrouping.DynamicSeries = ((ChartSurrogate)surr).ReadDynamicCategoriesSeries(r);
                        return true;
                    case "StaticSeries":
                        seriesGrouping.StaticSeries.AddRange(((ChartSurrogate)surr).ReadStaticCategoriesSeries(r));
                        return true;
                    case "Style":
                        seriesGrouping.Style = surr.ReadUsingSurrogate<Style>(r);
                        return true;
                    default:
                        return false;
                }
            });
        }

        private ThreeDProperties ReadThreeDProperties(ManagedXmlReader rdr)
        {
            // Fills ThreeDProperties. Booleans and enums fall back to their current values, and a
            // projection mode name known only to the 2008 list becomes Orthographic.
            return ReadNode(rdr, new ThreeDProperties(), (threeDProperties, reader, surr) =>
            {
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
                        // Inclination and Perspective go through ReadInt over the full int range.
                        // Rotation and WallThickness below use the nullable reader.
                        threeDProperties.Inclination = ReadInt(reader, int.MinValue, int.MaxValue);
                        break;
                    case "Perspective":
                        threeDProperties.Perspective = ReadInt(reader, int.MinValue, int.MaxValue);
                        break;
                    case "ProjectionMode":
                        threeDProperties.ProjectionMode = Read2008Enum<RDL2008_ThreeDPropertiesProjectionMode, ThreeDPropertiesProjectionMode>(surr, reader, ThreeDPropertiesProjectionMode.Orthographic,
                            threeDProperties.ProjectionMode);
                        break;
                    case "Rotation":
                        threeDProperties.Rotation = reader.ReadNullableInt(int.MinValue, int.MaxValue);
                        break;
                    case "Shading":
                        threeDProperties.Shading = reader.ReadEnum(threeDProperties.Shading);
                        break;
                    case "WallThickness":
                        threeDProperties.WallThickness = reader.ReadNullableInt(int.MinValue, int.MaxValue);
                        break;
                    default:
                        return false;
                }
                return true;
            });
        }

        private ChartAxisTitle ReadAxisTitle(ManagedXmlReader rdr)
        {
            // The axis title reader matches ReadTitle except for the extra TextOrientation
            // element. Vertical counts only in the DD extension namespace.
            return ReadNode(rdr, new ChartAxisTitle(), (title, reader, surr) =>
            {
                switch (reader.LocalName)
                {
                    case "Vertical":
                        if (reader.IsDDRdlExtensionNamespace())
                        {
                            title.Vertical = reader.ReadBool();
                            break;
                        }
                        return false;
                    case "Caption":
                        title.Caption = ReadStringExpr(reader);
                        break;
                    case "Position":
                        title.Position = reader.ReadEnum(title.Position);
                        break;
                    case "TextOrientation":
                        title.TextOrientation = reader.ReadEnum(title.TextOrientation);
                        break;
                    case "Style":
                        title.Style = surr.ReadUsingSurrogate<Style>(reader);
                        break;
                    default:
                        return false;
                }
                return true;
            });
        }

        private Title ReadTitle(ManagedXmlReader rdr)
        {
            // Reads a chart title: caption expression, position, style and the DD-only Vertical
            // flag.
            return ReadNode(rdr, new Title(), (title, reader, surr) =>
            {
                switch (reader.LocalName)
                {
                    case "Vertical":
                        if (reader.IsDDRdlExtensionNamespace())
                        {
                            title.Vertical = reader.ReadBool();
                            break;
                        }
                        return false;
                    case "Caption":
                        title.Caption = ReadStringExpr(reader);
                        break;
                    case "Position":
                        title.Position = reader.ReadEnum(title.Position);
                        break;
                    case "Style":
                        title.Style = surr.ReadUsingSurrogate<Style>(reader);
                        break;
                    default:
                        return false;
                }
                return true;
            });
        }
        
        /// <summary>
        /// Walks the children of Properties by hand until the closing tag with the same local name,
        /// and builds one Property from each accepted child.
        /// </summary>
        private PropertyCollection ReadProperties(ManagedXmlReader reader)
        {
            var result = new PropertyCollection();
            var localName = reader.LocalName;
            while (reader.Read())
            {
                var xmlNodeType = reader.NodeType;
                if (xmlNodeType != XmlNodeType.Element)
                {
                    if (xmlNodeType != XmlNodeType.EndElement || !(reader.LocalName == localName))
                        continue;
                    break;
                }
                // Children outside the DD extension and AR RDL namespaces are skipped. The outer
                // loop then keeps reading their content as ordinary nodes.
                if (!(Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI) || Manager.IsArRdlNamespace(reader.NamespaceURI)))
                    continue;
                var name = string.Empty;
                var value = ExpressionInfo.EmptyString;
                if (reader.AttributeCount > 0)
                {
                    // The Name attribute is looked up in the RdlExtension namespace, the same
                    // namespace WriteProperties uses; without attributes the name stays an empty
                    // string.
                    name = reader.GetAttribute("Name", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                }
                // MoveToElement makes sure IsEmptyElement below refers to the Property element
                // itself.
                reader.MoveToElement();
                var isEmptyProperty = reader.IsEmptyElement;
                // Reads to the end of the Property element. Each text node replaces the value, so
                // the last one wins. Example: a Property named A with text x yields Property("A",
                // Parse("x")); a self-closing Property keeps the empty value.
                while (!isEmptyProperty && reader.Read())
                {
                    xmlNodeType = reader.NodeType;
                    if (xmlNodeType != XmlNodeType.Element)
                    {
                        // The end is detected by the local name Property, whatever name the
                        // accepted element itself carries.
                        if (xmlNodeType == XmlNodeType.EndElement && reader.LocalName == "Property")
                            break;
                        if (xmlNodeType == XmlNodeType.Text)
                            value = ExpressionInfo.Parse(reader.Value);
                    }
                }
                // Every accepted element adds one entry, including entries with empty values, and
                // entries with the same name are all kept.
                result.Add(new Property(name, value));
            }
            return result;
        }

        /// <summary>
        /// Walks the children of ChartCustomPaletteColors by hand. Each accepted color element adds
        /// the expression parsed from its text.
        /// </summary>
        private CustomPaletteColorsCollection ReadCustomPaletteColors(ManagedXmlReader reader)
        {
            var result = new CustomPaletteColorsCollection();
            var localName = reader.LocalName;
            while (reader.Read())
            {
                // Reaching a self-closing node ends the whole scan at once, so siblings after it
                // are not read.
                if (reader.IsEmptyElement)
                {
                    break;
                }
                var xmlNodeType = reader.NodeType;
                if (xmlNodeType != XmlNodeType.Element)
                {
                    if (xmlNodeType != XmlNodeType.EndElement || !(reader.LocalName == localName))
                        continue;
                    break;
                }

                // Only elements in the DD extension or AR RDL namespace are treated as colors;
                // others are passed over.
                if (!Manager.IsDDRdlExtensionNamespace(reader.NamespaceURI) && !Manager.IsArRdlNamespace(reader.NamespaceURI))
                    continue;
                // Reads to the end of ChartCustomPaletteColor. Each text node is parsed as a
                // Float-typed expression and appended, so the list order follows the document
                // order.
                while (reader.Read())
                {
                    if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ChartCustomPaletteColor")
                        break;
                    if (reader.NodeType == XmlNodeType.Text)
                    {
                        var color = ExpressionInfo.Parse(reader.Value, ExpressionResultType.Float);
                        result.Add(color);
                    }
                }
            }
            return result;
        }

        private ReferenceLine ReadReferenceLine(ManagedXmlReader rdr)
        {
            // A reference line takes a plain-string LegendLabel, a Float-typed Value expression
            // and a Style. The same reader serves the chart level and the axis level.
            var referenceLine = ReadNode(rdr, new ReferenceLine(), (rl, reader, surr) =>
            {
                switch (reader.LocalName)
                {
                    case "LegendLabel":
                        rl.LegendLabel = reader.ReadString();
                        break;
                    case "Style":
                        rl.Style = surr.ReadUsingSurrogate<Style>(reader);
                        break;
                    case "Value":
                        rl.Value = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Float);
                        break;
                    default:
                        return false;
                }
                return true;
            });
            return referenceLine;
        }

        #endregion

        #region WriteTo

        /// <summary>
        /// Method for writing element using manager.
        /// </summary>
        /// <param name="writer">XML writer to write to.</param>
        /// <param name="element">Element to write.</param>
        protected override void WriteElement( XmlWriter writer, Chart element )
        {
            // A null chart, or a chart with an empty name, produces no output at all.
            if (element == null || element.Name.Length == 0)
            {
                return;
            }

            // The child elements below are written in a fixed order. Reading does not depend on
            // that order, because ReadChartProp switches on each element's name.
            writer.WriteStartElement( "Chart" );
            writer.WriteAttributeString( "Name", element.Name );

            Write( writer, element.Action );
            // Skipped when the category axis is null, has no Axis, or holds only default values.
            WriteValueCategoryAxis(element.CategoryAxis, writer, "CategoryAxis");
            WriteCategoryGroupings( element.CategoryGroupings, writer );
            WriteChartData( element.ChartData, writer );
            // Output is treated as the implied value, so only other settings are written.
            if (element.ChartElementOutput != DataElementOutput.Output)
            {
                writer.WriteElementString("ChartElementOutput", element.ChartElementOutput.ToString());
            }

            if (element.Custom.InnerXML.Length > 0)
            {
                Write(writer, element.Custom);
            }

            // The data element name is skipped when empty or equal to the chart name. Example: a
            // chart named Chart1 with DataElementName Chart1 writes no DataElementName element.
            if (element.DataElementName.Length > 0 && element.DataElementName != element.Name)
            {
                writer.WriteElementString("DataElementName", element.DataElementName);
            }
            if (element.DataElementOutput != Manager.Defaults.DataElementOutputDefault )
            {
                writer.WriteElementString( "DataElementOutput", element.DataElementOutput.ToString( ) );
            }

            WriteReportItemProperties( writer, element );
            WriteDataRegionProperties( writer, element );

            if (element.Filters != null && element.Filters.Count > 0)
            {
                WriteUsingSurrogate(element.Filters, "Filters", writer);
            }

            if (element.KeepTogether != Manager.Defaults.KeepTogetherDefault)
            {
                writer.WriteElementString( "KeepTogether", XmlConvert.ToString( element.KeepTogether ) );
            }
            // Label is written only when it exists and is not the empty expression.
            if (element.Label != null && element.Label != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString( "Label", element.Label );
            }
            WriteLegend( element.Legend, writer );
            if (element.LinkToChild.Length > 0)
            {
                writer.WriteElementString( "LinkToChild", element.LinkToChild );
            }
            if (element.NoRows != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString( "NoRows", element.NoRows );
            }
            if (element.PageBreakAtEnd != Manager.Defaults.PageBreakAtEndDefault)
            {
                writer.WriteElementString( "PageBreakAtEnd", XmlConvert.ToString( element.PageBreakAtEnd ) );
            }
            if (element.PageBreakAtStart != Manager.Defaults.PageBreakAtStartDefault)
            {
                writer.WriteElementString( "PageBreakAtStart", XmlConvert.ToString( element.PageBreakAtStart ) );
            }
            // NewPage is compared with StartNewPage.None through int casts and is written in the
            // DD extension namespace.
            if ((int) element.NewPage != (int) StartNewPage.None)
            {
                writer.WriteDDElementString("NewPage", element.NewPage.ToString(), Manager);
            }

            var chartPalette = element.Palette.ToString();
            if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_ChartPalette), chartPalette))
            {
                chartPalette = RDL2008_ChartPalette.Default.ToString();
            }

            // The standard Palette element is written when the enum palette name equals
            // ChartPalette; otherwise only the DD ChartPalette string is written. Example: Palette
            // Default with ChartPalette "Default" writes Palette; ChartPalette "MyColors" writes
            // only the DD element.
            if (element.Palette.ToString() == element.ChartPalette)
            {
                writer.WriteElementString("Palette", element.Palette.ToString());
            }
            else
            {
                writer.WriteDDElementString("ChartPalette", element.ChartPalette, Manager);
            }

            WritePlotArea(element.PlotArea, writer);
            if (element.PointWidth.HasValue)
            {
                writer.WriteElementString("PointWidth", XmlConvert.ToString(element.PointWidth.Value));
            }
            WriteReferenceLine(element.ReferenceLine, writer);

            WriteSeriesGroupings( element.SeriesGroupings, writer );

            // Subtype and Type are written on every call that gets past the name check, even when
            // they hold their default values.
            var subtype = element.Subtype;
            writer.WriteElementString("Subtype", subtype.ToString());

            WriteThreeDProperties( element.ThreeDProperties, writer );
            WriteTitle( element.Title, writer);

            if (element.ToolTip != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString( "ToolTip", element.ToolTip );
            }

            var type = element.Type.ToString();
            writer.WriteElementString("Type", type);

            // The DD-only Properties and custom palette colors are written only when their
            // collections have entries.
            if (element.Properties.Count > 0)
            {
                WriteProperties(element.Properties, writer);
            }

            if (element.ChartCustomPaletteColors.Count > 0)
            {
                WriteCustomPaletteColors(element.ChartCustomPaletteColors, writer);
            }

            // The plain ValueAxis is written before the multi-axis list. After a read that went
            // through Upgrade, the axis data lives in ChartValueAxes.
            WriteValueCategoryAxis(element.ValueAxis, writer, "ValueAxis");
            WriteChartValueAxes(element.ChartValueAxes, writer);
            // AccessibleDescription is written only when IsNotEmpty accepts it.
            WriteIf < ExpressionInfo > ( writer, "AccessibleDescription", element.AccessibleDescription, val => IsNotEmpty( val ) );

            writer.WriteEndElement( );
        }

        /// <summary>
        /// Writes the DD element ChartAreas wrapping one ChartArea and one ChartValueAxes, the same
        /// path ReadChartAreas follows, with one ChartAxis element per axis. An empty list writes
        /// nothing.
        /// </summary>
        private void WriteChartValueAxes(ICollection<ValueCategoryAxis> chartValueAxes, XmlWriter writer)
        {
            if (chartValueAxes.Count == 0)
                return;

            writer.WriteDDStartElement("ChartAreas", Manager);
            writer.WriteStartElement("ChartArea");
            writer.WriteStartElement("ChartValueAxes");
            foreach (ValueCategoryAxis chartValueAxe in (IEnumerable<ValueCategoryAxis>)chartValueAxes)
                WriteValueCategoryAxis(chartValueAxe, writer, "ChartAxis");
            // The three end calls close ChartValueAxes, ChartArea and ChartAreas in that order.
            writer.WriteEndElement();
            writer.WriteEndElement();
            writer.WriteEndElement();
        }

        /// <summary>
        /// Nothing is written for a null entry, an entry without an Axis, or an axis that
        /// IsDefaultAxis accepts. The caller chooses the wrapper name so that one method serves
        /// CategoryAxis, ValueAxis and ChartAxis.
        /// </summary>
        private void WriteValueCategoryAxis(ValueCategoryAxis axisItem, XmlWriter writer, string elementName)
        {
            if (axisItem == null || axisItem.Axis == null || this.IsDefaultAxis(axisItem.Axis))
                return;

            writer.WriteStartElement(elementName);
            this.WriteAxis(axisItem.Axis, writer);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Is the passed in style object a default style object.
        /// </summary>
        /// <param name="style">Style object to check</param>
        /// <returns>
        /// <see langword="true" /> - if passed in object is default;
        /// <see langword="false" /> - otherwise.
        /// </returns>
        private static bool IsDefaultStyle(Style style)
        {
            // With no owner, font size and the three border defaults must all read Inherit to
            // count as default.
            return IsDefaultStyle(style, null);
        }

        /// <summary>
        /// A style counts as default when its font size and its default border color, style and
        /// width have the owner's expected text, and every other checked property is inherited. The
        /// owner type chooses the expected text; an owner of an unlisted type keeps Inherit for all
        /// four.
        /// </summary>
        private static bool IsDefaultStyle(Style style, object owner)
        {
            string specialFontSize = "Inherit";
            string specialBorderColor = "Inherit";
            string specialBorderStyle = "Inherit";
            string specialBorderWidth = "Inherit";
            if (owner != null)
            {
                // Example: for an Axis the expected values are FontSize 8pt, border DarkGray,
                // Solid and 0.25pt. A Title changes only the font size to 8pt and keeps Inherit
                // for the borders.
                if (owner is Title)
                {
                    specialFontSize = "8pt";
                }
                else if (owner is Axis)
                {
                    specialFontSize = "8pt";
                    specialBorderColor = "DarkGray";
                    specialBorderStyle = "Solid";
                    specialBorderWidth = "0.25pt";
                }
                else if (owner is GridLines)
                {
                    specialBorderColor = "Gainsboro";
                    specialBorderStyle = "Solid";
                    specialBorderWidth = "0.25pt";
                }
                else if (owner is ReferenceLine)
                {
                    specialBorderColor = "DarkGray";
                    specialBorderStyle = "Dotted";
                    specialBorderWidth = "0.25pt";
                }
            }

            // Any single property that differs makes the style non-default, and the method returns
            // at the first one found.
            if (!style.FontFamily.IsInheritedValue()) return false;
            if (style.FontSize.ToString() != specialFontSize) return false;
            if (!style.FontStyle.IsInheritedValue()) return false;

            if (!style.BackgroundColor.IsInheritedValue()) return false;
            if (!style.BackgroundGradientEndColor.IsInheritedValue()) return false;
            if (!style.BackgroundGradientType.IsInheritedValue()) return false;

            if (!style.PaddingBottom.IsInheritedValue()) return false;
            if (!style.PaddingLeft.IsInheritedValue()) return false;
            if (!style.PaddingRight.IsInheritedValue()) return false;
            if (!style.PaddingTop.IsInheritedValue()) return false;

            if (!style.TextAlign.IsInheritedValue()) return false;
            if (!style.TextDecoration.IsInheritedValue()) return false;

            if (!style.BackgroundImage.MIMEType.IsInheritedValue()) return false;

            // Only the Default side of each border setting is compared with the expected text; the
            // four individual sides must be inherited.
            if (style.BorderColor.Default.ToString() != specialBorderColor) return false;
            if (!style.BorderColor.Top.IsInheritedValue()) return false;
            if (!style.BorderColor.Right.IsInheritedValue()) return false;
            if (!style.BorderColor.Left.IsInheritedValue()) return false;
            if (!style.BorderColor.Bottom.IsInheritedValue()) return false;

            if (style.BorderStyle.Default.ToString() != specialBorderStyle) return false;
            if (!style.BorderStyle.Top.IsInheritedValue()) return false;
            if (!style.BorderStyle.Right.IsInheritedValue()) return false;
            if (!style.BorderStyle.Left.IsInheritedValue()) return false;
            if (!style.BorderStyle.Bottom.IsInheritedValue()) return false;

            if (style.BorderWidth.Default.ToString() != specialBorderWidth) return false;
            if (!style.BorderWidth.Top.IsInheritedValue()) return false;
            if (!style.BorderWidth.Right.IsInheritedValue()) return false;
            if (!style.BorderWidth.Left.IsInheritedValue()) return false;
            if (!style.BorderWidth.Bottom.IsInheritedValue()) return false;

            if (!style.Calendar.IsInheritedValue()) return false;
            if (!style.Color.IsInheritedValue()) return false;
            if (!style.Direction.IsInheritedValue()) return false;
            if (!style.FontWeight.IsInheritedValue()) return false;
            if (!style.Format.IsInheritedValue()) return false;
            if (!style.Language.IsInheritedValue()) return false;
            if (!style.LineHeight.IsInheritedValue()) return false;
            if (!style.NumeralLanguage.IsInheritedValue()) return false;
            if (!style.NumeralVariant.IsInheritedValue()) return false;
            if (!style.UnicodeBiDi.IsInheritedValue()) return false;
            if (!style.VerticalAlign.IsInheritedValue()) return false;
            if (!style.WritingMode.IsInheritedValue()) return false;

            return true;
        }

        /// <summary>
        /// Is the passed in gridline object a default gridline object.
        /// </summary>
        /// <param name="gridLines">Gridline object to check</param>
        /// <returns>
        /// <see langword="true" /> - if passed in object is default;
        /// <see langword="false" /> - otherwise.
        /// </returns>
        private bool IsDefaultGridline(GridLines gridLines)
        {
            // Grid lines are default when hidden and their style matches the grid-line defaults:
            // Gainsboro, Solid, 0.25pt.
            if (gridLines.ShowGridLines != false) return false;

            if (!IsDefaultStyle(gridLines.Style, gridLines)) return false;

            return true;
        }

        private bool IsDefaultTitle(Title title)
        {
            // A title is default with an empty caption, Center position, a style with 8pt font and
            // inherited borders, and Vertical true.
            if (title.Caption != ExpressionInfo.EmptyString) return false;
            if (title.Position != TitlePosition.Center) return false;
            if (!IsDefaultStyle(title.Style, title)) return false;
            if (title.Vertical != true) return false;

            return true;
        }

        private bool IsDefaultAxis(Axis axis)
        {
            // An axis is default only when it is hidden, its title and both grid lines are
            // default, its style matches the axis defaults, and every scalar setting below is
            // unset, false or None.
            if (axis.Visible != false) return false;
            if (!IsDefaultTitle(axis.Title)) return false;
            if (!IsDefaultGridline(axis.MajorGridLines)) return false;
            if (!IsDefaultGridline(axis.MinorGridLines)) return false;
            if (!IsDefaultStyle(axis.Style, axis)) return false;

            if (!axis.CrossAt.IsEmptyString) return false;
            if (axis.Interlaced != false) return false;
            if (axis.LogScale != false) return false;
            if (!axis.MajorInterval.IsEmptyString) return false;
            if (axis.MajorTickMarks != TickMark.None) return false;
            if (axis.Margin != false) return false;
            if (!axis.Max.IsEmptyString) return false;
            if (!axis.Min.IsEmptyString) return false;
            if (!axis.MinorInterval.IsEmptyString) return false;
            if (axis.MinorTickMarks != TickMark.None) return false;
            if (axis.Reverse != false) return false;
            if (axis.Scalar != false) return false;
            if (axis.EndCap != ExpressionInfo.FromString("None")) return false;
            // Location, Name and Offset are the DD extension settings. A named axis, such as the
            // Y1 axis made by Upgrade, never counts as default and so is written.
            if (axis.Location != Axis.AxisLocation.Left || axis.Name != null || axis.Offset != axis.DefaultOffset)
                return false;
            return true;
        }

        private void WriteAxis(Axis axis, XmlWriter writer)
        {
            // The standard RDL elements are written first, and the DD extension elements follow
            // after Visible.
            if ( axis == null || IsDefaultAxis( axis ) )
            {
                return;
            }

            writer.WriteStartElement("Axis");

            if (!axis.CrossAt.IsEmptyString)
            {
                writer.WriteElementString( "CrossAt", axis.CrossAt );
            }
            if (axis.Interlaced != false)
            {
                writer.WriteElementString( "Interlaced", XmlConvert.ToString( axis.Interlaced ) );
            }
            if (axis.LogScale != false)
            {
                writer.WriteElementString( "LogScale", XmlConvert.ToString( axis.LogScale ) );
            }
            WriteGridLines( axis.MajorGridLines, writer, "MajorGridLines" );
            if (!axis.MajorInterval.IsEmptyString)
            {
                writer.WriteElementString( "MajorInterval", axis.MajorInterval );
            }
            if (axis.MajorTickMarks != TickMark.None)
            {
                writer.WriteElementString( "MajorTickMarks", axis.MajorTickMarks.ToString( ) );
            }
            if (axis.Margin != false)
            {
                writer.WriteElementString( "Margin", XmlConvert.ToString( axis.Margin ) );
            }
            if (!axis.Max.IsEmptyString)
            {
                writer.WriteElementString( "Max", axis.Max );
            }
            if (!axis.Min.IsEmptyString)
            {
                writer.WriteElementString( "Min", axis.Min );
            }
            WriteGridLines( axis.MinorGridLines, writer, "MinorGridLines" );
            if (!axis.MinorInterval.IsEmptyString)
            {
                writer.WriteElementString( "MinorInterval", axis.MinorInterval );
            }
            if (axis.MinorTickMarks != TickMark.None)
            {
                writer.WriteElementString( "MinorTickMarks", axis.MinorTickMarks.ToString( ) );
            }
            if (axis.Reverse != false)
            {
                writer.WriteElementString( "Reverse", XmlConvert.ToString( axis.Reverse ) );
            }
            if (axis.Scalar != false)
            {
                writer.WriteElementString( "Scalar", XmlConvert.ToString( axis.Scalar ) );
            }
            // The axis style is written only when it differs from the axis defaults of 8pt font
            // and DarkGray, Solid, 0.25pt borders.
            if (!IsDefaultStyle( axis.Style, axis ))
            {
                Write( writer, axis.Style );
            }
            // WriteAxisTitle writes a Title element for any title that is not null, even one
            // holding only default values.
            WriteAxisTitle( axis.Title, writer );
            if (axis.Visible != false)
            {
                writer.WriteElementString( "Visible", XmlConvert.ToString( axis.Visible ) );
            }
            // EndCap is compared with the expression made from None, the same value IsDefaultAxis
            // treats as default.
            if (axis.EndCap != ExpressionInfo.FromString("None"))
            {
                writer.WriteDDElementString( "EndCap", axis.EndCap, Manager );
            }
            if (axis.LabelsTextOrientation != AxisLabelOrientation.Horizontal)
            {
                writer.WriteDDElementString( "LabelsTextOrientation", axis.LabelsTextOrientation.ToString( ), Manager );
            }
            if (axis.Location != Axis.AxisLocation.Left)
            {
                writer.WriteDDElementString( "Location", AxisLocationToString( axis.Location ), Manager );
            }
            if (axis.Name != null)
            {
                writer.WriteDDElementString( "Name", axis.Name, Manager );
            }
            if (axis.Offset != axis.DefaultOffset)
            {
                // Invariant culture keeps the offset text independent of the machine's locale.
                writer.WriteDDElementString( "Offset", axis.Offset.ToString( CultureInfo.InvariantCulture ), Manager );
            }
            // The axis reference line is written only for named axes. In the upgraded form this is
            // where the chart's original reference line is stored.
            if (axis.Name != null)
            {
                WriteReferenceLine( axis.ReferenceLine, writer );
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Write gridlines.
        /// </summary>
        /// <param name="gridLines">Gridlines to write.</param>
        /// <param name="writer">Xml writer to write to.</param>
        /// <param name="elementName">name of gridLines element</param>
        private void WriteGridLines(GridLines gridLines, XmlWriter writer, string elementName)
        {
            // Skipped when null or default. Once written, the style follows without its own
            // default check.
            if ( gridLines == null || IsDefaultGridline( gridLines ) )
            {
                return;
            }

            writer.WriteStartElement( elementName );
            if (gridLines.ShowGridLines != false)
            {
                writer.WriteElementString( "ShowGridLines", XmlConvert.ToString( gridLines.ShowGridLines ) );
            }
            Write( writer, gridLines.Style );
            writer.WriteEndElement( );
        }

        /// <summary>
        /// Write chart axis title.
        /// </summary>
        /// <param name="title">Axis object to write</param>
        /// <param name="writer">XmlWriter to write to</param>
        private void WriteAxisTitle( ChartAxisTitle title, XmlWriter writer )
        {
            // Unlike the chart title, an axis title also carries TextOrientation with Auto as its
            // default. The Title element is written whenever the object exists.
            if ( title == null )
            {
                return;
            }
            writer.WriteStartElement( "Title" );
            WriteIf<ExpressionInfo>( writer, "Caption", title.Caption, val => IsNotEmpty( val ));
            writer.Write("Position", title.Position, TitlePosition.Center);
            writer.Write("TextOrientation", title.TextOrientation, AxisTextOrientation.Auto);
            if (!IsDefaultStyle( title.Style, title ))
            {
                Write( writer, title.Style );
            }
            // Vertical defaults to true, so only false is written, in the DD extension namespace.
            if (title.Vertical != true)
            {
                writer.WriteDDElementString( "Vertical", XmlConvert.ToString( title.Vertical ), Manager );
            }
            writer.WriteEndElement( );
        }

        /// <summary>
        /// Writes the chart title whenever it exists. Caption, style and Vertical are each written
        /// only when they differ from their defaults.
        /// </summary>
        private void WriteTitle(Title title, XmlWriter writer)
        {
            if (title == null)
            {
                return;
            }
            writer.WriteStartElement("Title");
            if (title.Caption != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString("Caption", title.Caption);
            }

            writer.Write("Position", title.Position, TitlePosition.Center);

            if (!IsDefaultStyle(title.Style, title))
            {
                Write(writer, title.Style);
            }
            if (title.Vertical != true)
            {
                writer.WriteDDElementString("Vertical", XmlConvert.ToString(title.Vertical), Manager);
            }
            writer.WriteEndElement();
        }

		private void WriteCategoryGroupings( CategoryGroupingCollection categoryGroupings, XmlWriter writer )
        {
            // Null or empty collections write nothing. Every grouping gets its own element, even
            // when both its dynamic and static parts are skipped.
            if ( categoryGroupings == null || categoryGroupings.Count == 0 )
            {
                return;
            }

            writer.WriteStartElement( "CategoryGroupings" );
			foreach (CategoryGrouping categoryGrouping in categoryGroupings)
			{
                writer.WriteStartElement("CategoryGrouping");

                WriteDynamicCategoriesSeries(categoryGrouping.DynamicCategories, writer, "DynamicCategories");
                WriteStaticCategoriesSeries(categoryGrouping.StaticCategories, writer, "StaticCategories");

                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A dynamic series is default with an empty label, no named grouping and no sort entries.
        /// </summary>
        private bool IsDefaultDynamicCategoriesSeries(DynamicCategoriesSeries dynamicItem)
        {
            if (dynamicItem.Label != ExpressionInfo.EmptyString) return false;
            if (dynamicItem.Grouping != null && dynamicItem.Grouping.Name.Length > 0) return false;
            if (dynamicItem.Sorting != null && dynamicItem.Sorting.Count > 0) return false;

            return true;
        }

        private void WriteDynamicCategoriesSeries(DynamicCategoriesSeries dynamicItem, XmlWriter writer, string elementName)
        {
            if (dynamicItem == null || IsDefaultDynamicCategoriesSeries(dynamicItem))
                return;

            writer.WriteStartElement(elementName);

            // The grouping is written only when it has a name, matching the default test above.
            if (dynamicItem.Grouping != null && dynamicItem.Grouping.Name.Length > 0)
                Write(writer, dynamicItem.Grouping);
            if (dynamicItem.Label != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString("Label", dynamicItem.Label);
            }

            // Sorting goes to the Sorting surrogate whenever the list object exists, even when it
            // has no entries.
            if (dynamicItem.Sorting != null)
            {
                var s = Manager.Surrogates.GetSurrogate("Sorting", NamespaceURI);
                if (s != null)
                {
                    s.Write(dynamicItem.Sorting, writer);
                }
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes each static member as a StaticMember element holding its label. A null or empty
        /// collection writes nothing.
        /// </summary>
        private void WriteStaticCategoriesSeries(StaticMemberCollection staticMembers, XmlWriter writer, string elementName)
        {
            if (staticMembers == null || staticMembers.Count == 0)
            {
                return;
            }

            writer.WriteStartElement(elementName);
            foreach (StaticMember staticMember in staticMembers)
            {
                writer.WriteStartElement("StaticMember");
                // An empty label is still written, as an empty Label element. Example: members
                // added by the ReadElement fill are written as StaticMember elements each holding
                // an empty Label.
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
        }

		/// <summary>
		/// Writes each series: data points first, then PlotType, then the DD extension Type,
		/// Subtype and ValueAxisName.
		/// </summary>
		private void WriteChartData( ChartSeriesCollection chartData, XmlWriter writer )
        {
            if ( chartData == null || chartData.Count == 0 )
            {
                return;
            }
            writer.WriteStartElement( "ChartData" );
            foreach (ChartSeries chartSeries in chartData)
            {
                writer.WriteStartElement( "ChartSeries" );
                WriteDataPoints( chartSeries.DataPoints, writer );
                if (chartSeries.PlotType != ChartSeriesPlotType.Default)
                {
                    writer.WriteElementString( "PlotType", chartSeries.PlotType.ToString( ) );
                }
                // Type and Subtype are compared with the series' own defaults, not with the
                // chart-level values.
                if (chartSeries.Type != chartSeries.DefaultType)
                {
                    writer.WriteDDElementString( "Type", chartSeries.Type.ToString( ), Manager );
                }
                if (chartSeries.Subtype != chartSeries.DefaultSubtype)
                {
                    writer.WriteDDElementString( "Subtype", chartSeries.Subtype.ToString( ), Manager );
                }
                // Any non-null axis name is written, so series bound to Y1 by Upgrade keep that
                // link when read back.
                if (chartSeries.ValueAxisName != null)
                {
                    writer.WriteDDElementString( "ValueAxisName", chartSeries.ValueAxisName, Manager );
                }
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

		/// <summary>
		/// Writes each data point's action, data element settings, label, values, marker, DD flag,
		/// style and tooltip in a fixed order.
		/// </summary>
		private void WriteDataPoints( DataPointCollection dataPoints, XmlWriter writer )
        {
            if ( dataPoints == null || dataPoints.Count == 0 )
            {
                return;
            }
            writer.WriteStartElement( "DataPoints" );
			foreach (DataPoint dataPoint in dataPoints)
			{
                writer.WriteStartElement( "DataPoint" );
                
                Write( writer, dataPoint.Action );

			    if (dataPoint.DataElementName.Length > 0)
			    {
			        writer.WriteElementString("DataElementName", dataPoint.DataElementName);
			    }

                if (dataPoint.DataElementOutput != DataElementOutput.Output)
                {
                    writer.WriteElementString("DataElementOutput", dataPoint.DataElementOutput.ToString());
                }
                
                WriteDataLabel(dataPoint.DataLabel, writer);

			    if (dataPoint.DataValues != null && dataPoint.DataValues.Count > 0)
			    {
			        // Data values go through the DataValues surrogate and are skipped when no
			        // surrogate is registered under that name.
			        var s = Manager.Surrogates.GetSurrogate("DataValues", NamespaceURI);
			        if (s != null)
			        {
			            s.Write(dataPoint.DataValues, writer);
			        }
			    }
                WriteMarker(dataPoint.Marker, writer);
                if (dataPoint.ShowBeginEndMarkersOnly)
                {
                    writer.WriteDDElementString("ShowBeginEndMarkersOnly", XmlConvert.ToString(dataPoint.ShowBeginEndMarkersOnly), Manager);
                }

                // The Style surrogate receives the whole data point, not its Style object, unlike
                // the other Write calls for styles in this class.
                var surrogate = Manager.Surrogates.GetSurrogate("Style", NamespaceURI);
                if (surrogate != null)
                {
                    surrogate.Write(dataPoint, writer);
                }
                if (dataPoint.ToolTip != ExpressionInfo.EmptyString)
                {
                    writer.WriteElementString( "ToolTip", dataPoint.ToolTip );
                }
                writer.WriteEndElement( );
            }
            writer.WriteEndElement( );
        }

        /// <summary>
        /// A data label is written whenever it exists. Position, rotation, value and visibility
        /// appear only when they differ from their defaults.
        /// </summary>
        private void WriteDataLabel(DataLabel dataLabel, XmlWriter writer)
        {
            if (dataLabel == null)
                return;
            writer.WriteStartElement("DataLabel");
            if (dataLabel.Position != Position.Auto)
            {
                writer.WriteElementString("Position", dataLabel.Position.ToString());
            }
            if (dataLabel.Rotation.HasValue)
            {
                writer.WriteElementString("Rotation", XmlConvert.ToString(dataLabel.Rotation.Value));
            }
            // The label style is passed on without a default check.
            Write(writer, dataLabel.Style);
            if (dataLabel.Value != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString("Value", dataLabel.Value);
            }
            if (dataLabel.Visible != false)
            {
                writer.WriteElementString("Visible", XmlConvert.ToString(dataLabel.Visible));
            }
            writer.WriteEndElement();
        }

        private void WriteMarker(Marker marker, XmlWriter writer)
        {
            if (marker == null)
                return;
            writer.WriteStartElement("Marker");
            // Size is compared as text, so only an undefined size or the exact text 0in is left
            // out.
            if (!marker.Size.IsUndefined && (string)marker.Size != "0in")
            {
                writer.WriteElementString("Size", (string)marker.Size);
            }
            Write(writer, marker.Style);

            if (marker.Type != MarkerType.None)
            {
                writer.WriteElementString("Type", marker.Type.ToString());
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// A legend is default when hidden, without smart settings, outside the plot area, in
        /// Column layout at RightCenter, with a style that passes the ownerless check.
        /// </summary>
        private bool IsDefaultLegend(Legend legend)
        {
            if (legend.Visible != false) return false;
            if (legend.UseSmartSettings != false) return false;
            if (legend.InsidePlotArea != false) return false;
            if (legend.Layout != LegendLayout.Column) return false;
            if (legend.Position != LegendPosition.RightCenter) return false;
            if (!IsDefaultStyle(legend.Style)) return false;

            return true;
        }

        private void WriteLegend(Legend legend, XmlWriter writer)
        {
            if ( legend == null || IsDefaultLegend( legend ) )
            {
                return;
            }

            writer.WriteStartElement( "Legend" );
            if (legend.InsidePlotArea != false)
            {
                writer.WriteElementString( "InsidePlotArea", XmlConvert.ToString( legend.InsidePlotArea ) );
            }
            if (legend.Layout != LegendLayout.Column)
            {
                var layout = legend.Layout.ToString();
                // On an RDL 2008 base, a layout name that the 2008 list lacks is written as
                // AutoTable. Example: a LegendLayout value whose name is absent from
                // RDL2008_LegendLayout is written as AutoTable.
                if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_LegendLayout), layout))
                {
                    layout = RDL2008_LegendLayout.AutoTable.ToString();
                }
                writer.WriteElementString("Layout", layout);
            }
            if (legend.Position != LegendPosition.RightCenter)
            {
                writer.WriteElementString( "Position", legend.Position.ToString( ) );
            }
            Write( writer, legend.Style );
            if (legend.UseSmartSettings != false)
            {
                writer.WriteDDElementString( "UseSmartSettings", XmlConvert.ToString( legend.UseSmartSettings ), Manager );
            }
            if (legend.Visible != false)
            {
                writer.WriteElementString( "Visible", XmlConvert.ToString( legend.Visible ) );
            }
            writer.WriteEndElement();
        }

        private void WritePlotArea( PlotArea plotArea, XmlWriter writer )
        {
            if (plotArea == null)
            {
                return;
            }

            // Both styles use the ownerless default check. The element is left out only when both
            // are default, and then each non-default style is written under its own element name,
            // matching ReadPlotArea.
            var isDefaultStyle = IsDefaultStyle(plotArea.Style);
            var isDefaultSeriesLineStyle = IsDefaultStyle(plotArea.SeriesLineStyle);
            if (isDefaultStyle && isDefaultSeriesLineStyle)
            {
                return;
            }

            writer.WriteStartElement("PlotArea");
            if (!isDefaultStyle)
            {
                Write(writer, plotArea.Style);
            }
            if (!isDefaultSeriesLineStyle)
            {
                WriteUsingSurrogate(plotArea.SeriesLineStyle, "SeriesLineStyle", writer);
            }

            writer.WriteEndElement();
        }

        /// <summary>
        /// Series groupings are written like category groupings, plus the grouping style when it is
        /// not default.
        /// </summary>
        private void WriteSeriesGroupings( SeriesGroupingCollection seriesGroupings, XmlWriter writer )
        {
            if ( seriesGroupings == null || seriesGroupings.Count == 0 )
            {
                return;
            }

            writer.WriteStartElement( "SeriesGroupings" );
            foreach (SeriesGrouping seriesGrouping in seriesGroupings)
            {
                writer.WriteStartElement( "SeriesGrouping" );

                WriteDynamicCategoriesSeries(seriesGrouping.DynamicSeries, writer, "DynamicSeries");
                WriteStaticCategoriesSeries(seriesGrouping.StaticSeries, writer, "StaticSeries");
                if (!IsDefaultStyle(seriesGrouping.Style))
                {
                    Write( writer, seriesGrouping.Style );
                }
                writer.WriteEndElement( );
            }
            writer.WriteEndElement( );
        }

        /// <summary>
        /// 3D settings are default when disabled, Orthographic, Cube, unclustered, unshaded and
        /// with no numeric value set.
        /// </summary>
        private bool IsDefaultThreeDProperties( ThreeDProperties threeDProperties )
        {
            if ( threeDProperties.Enabled != false ) return false;
            if ( threeDProperties.ProjectionMode != ThreeDPropertiesProjectionMode.Orthographic )
                return false;
            if ( threeDProperties.Perspective.HasValue ) return false;
            if ( threeDProperties.Clustered != false ) return false;
            if ( threeDProperties.DrawingStyle != ThreeDPropertiesDrawingStyle.Cube ) return false;
            if ( threeDProperties.Inclination.HasValue ) return false;
            if ( threeDProperties.Rotation.HasValue ) return false;
            if ( threeDProperties.Shading != ThreeDPropertiesShading.None ) return false;
            if ( threeDProperties.WallThickness.HasValue ) return false;

            return true;
        }

        private void WriteThreeDProperties( ThreeDProperties threeDProperties, XmlWriter writer )
        {
            if ( threeDProperties == null || IsDefaultThreeDProperties( threeDProperties ) )
            {
                return;
            }

            writer.WriteStartElement( "ThreeDProperties" );
            if (threeDProperties.Clustered != false)
            {
                writer.WriteElementString( "Clustered", XmlConvert.ToString( threeDProperties.Clustered ) );
            }
            if (threeDProperties.DrawingStyle != ThreeDPropertiesDrawingStyle.Cube)
            {
                writer.WriteElementString( "DrawingStyle", threeDProperties.DrawingStyle.ToString( ) );
            }
            if (threeDProperties.Enabled != false)
            {
                writer.WriteElementString( "Enabled", XmlConvert.ToString( threeDProperties.Enabled ) );
            }
            if (threeDProperties.Inclination.HasValue)
            {
                writer.WriteElementString( "Inclination",
                                          XmlConvert.ToString( threeDProperties.Inclination.Value ) );
            }
            if (threeDProperties.Perspective.HasValue)
            {
                writer.WriteElementString( "Perspective",
                                          XmlConvert.ToString( threeDProperties.Perspective.Value ) );
            }
            if (threeDProperties.ProjectionMode != ThreeDPropertiesProjectionMode.Orthographic)
            {
                var projectionMode = threeDProperties.ProjectionMode.ToString();
                // On an RDL 2008 base, a projection mode name that the 2008 list lacks is written
                // as Oblique. Example: a value absent from RDL2008_ThreeDPropertiesProjectionMode
                // is written as Oblique.
                if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_ThreeDPropertiesProjectionMode), projectionMode))
                {
                    projectionMode = RDL2008_ThreeDPropertiesProjectionMode.Oblique.ToString();
                }
                writer.WriteElementString("ProjectionMode", projectionMode);
            }
            if (threeDProperties.Rotation.HasValue)
            {
                writer.WriteElementString( "Rotation", XmlConvert.ToString( threeDProperties.Rotation.Value ) );
            }
            if (threeDProperties.Shading != ThreeDPropertiesShading.None)
            {
                writer.WriteElementString( "Shading", threeDProperties.Shading.ToString( ) );
            }
            if (threeDProperties.WallThickness.HasValue)
            {
                writer.WriteElementString( "WallThickness",
                                          XmlConvert.ToString( threeDProperties.WallThickness.Value ) );
            }

            writer.WriteEndElement( );
        }

        /// <summary>
        /// Writes the DD Properties element. Each Property is placed in the RdlExtension namespace,
        /// with the Name attribute in that namespace only when non-empty and text only when the
        /// value is non-empty. These are the forms ReadProperties reads back, where missing text
        /// gives an empty value.
        /// </summary>
        private void WriteProperties(PropertyCollection properties, XmlWriter writer)
        {

            if (properties == null || properties.Count == 0)
            {
                return;
            }

            writer.WriteDDStartElement( "Properties", Manager );
            foreach (Property property in properties)
            {
                writer.WriteStartElement( "Property", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension) );
                if (property.Name.Length > 0)
                {
                    writer.WriteAttributeString("Name", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), property.Name);
                }
                if ( !property.Value.IsEmptyString )
                {
                    writer.WriteString( property.Value );
                }
                writer.WriteEndElement( );
            }
            writer.WriteEndElement( );
        }

        /// <summary>
        /// Each color is written as the text of its own ChartCustomPaletteColor element in the
        /// RdlExtension namespace, in collection order, matching ReadCustomPaletteColors.
        /// </summary>
        private void WriteCustomPaletteColors(CustomPaletteColorsCollection colorsCollection, XmlWriter writer)
        {
            if (colorsCollection == null || colorsCollection.Count == 0)
            {
                return;
            }

            writer.WriteDDStartElement("ChartCustomPaletteColors", Manager);
            foreach (var color in colorsCollection)
            {
                writer.WriteStartElement("ChartCustomPaletteColor", Manager.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
                writer.WriteString(color);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// The reference line is a DD extension element. Default lines are skipped, and the value,
        /// style and legend label are each written only when set.
        /// </summary>
        private void WriteReferenceLine(ReferenceLine referenceLine, XmlWriter writer)
        {
            if (referenceLine == null || IsDefaultReferenceLine(referenceLine))
            {
                return;
            }

            writer.WriteDDStartElement("ReferenceLine", Manager);
            if (referenceLine.Value != ExpressionInfo.EmptyString)
            {
                writer.WriteElementString("Value", referenceLine.Value);
            }

            if (!IsDefaultStyle(referenceLine.Style, referenceLine))
            {
                Write(writer, referenceLine.Style);
            }

            if (!String.IsNullOrEmpty(referenceLine.LegendLabel))
            {
                writer.WriteElementString("LegendLabel", referenceLine.LegendLabel);
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Is the passed in reference line object a default reference line object.
        /// </summary>
        /// <param name="referenceLine">ReferenceLine object to check</param>
        /// <returns>
        /// <see langword="true" /> - if passed in object is default;
        /// <see langword="false" /> - otherwise.
        /// </returns>
        private bool IsDefaultReferenceLine(ReferenceLine referenceLine)
        {
            // A reference line is default with an empty value, no legend label, and a style of
            // DarkGray, Dotted, 0.25pt borders with inherited font size.
            if (referenceLine.Value != ExpressionInfo.EmptyString) return false;
            if (!string.IsNullOrEmpty(referenceLine.LegendLabel)) return false;

            if (!IsDefaultStyle(referenceLine.Style, referenceLine)) return false;

            return true;
        }

        /// <summary>
        /// This is the inverse of AxisLocationFromString: Left maps to Default and Right to
        /// Opposite. Any other value throws ArgumentOutOfRangeException.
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
                    throw new ArgumentOutOfRangeException(nameof(axis));
            }
        }

        /// <summary>
        /// The position is captured before the text is read. Both names are compared ignoring case,
        /// and any other text is reported as an error and returns the current location.
        /// </summary>
        private Axis.AxisLocation AxisLocationFromString(ManagedXmlReader reader, Axis.AxisLocation def)
        {
            var ln = reader.LineNumber;
            var lp = reader.LinePosition;
            string str = reader.ReadString();
            if (string.Equals("Default", str, StringComparison.InvariantCultureIgnoreCase)) return Axis.AxisLocation.Left;
            if (string.Equals("Opposite", str, StringComparison.InvariantCultureIgnoreCase)) return Axis.AxisLocation.Right;

            SurrogateCommon.ProcessInvalidDataTypeError(reader.LocalName, ln, lp);
            return def;
        }

        /// <summary>
        /// Palette names of the RDL 2008 schema. Read2008Enum uses them to spot 2008-only names,
        /// and WriteElement checks the current palette against them.
        /// </summary>
        enum RDL2008_ChartPalette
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
            Custom
        }

        /// <summary>
        /// Subtype names of the RDL 2008 schema, used by Read2008Enum to spot names that
        /// ChartSubtype does not define.
        /// </summary>
        enum RDL2008_ChartSubtype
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
        /// Chart type names of the RDL 2008 schema, used by Read2008Enum when reading the chart
        /// Type element.
        /// </summary>
        enum RDL2008_ChartType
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
        /// Data label position names of the RDL 2008 schema, used when reading DataLabel Position.
        /// </summary>
        enum RDL2008_DataLabelPosition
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
            Outside
        }

        /// <summary>
        /// Legend layout names of the RDL 2008 schema. They are used on read and also by
        /// WriteLegend, which replaces a missing name with AutoTable.
        /// </summary>
        enum RDL2008_LegendLayout
        {
            AutoTable,
            Column,
            Row,
            WideTable,
            TallTable
        }

        /// <summary>
        /// Marker type names of the RDL 2008 schema, used when reading Marker Type.
        /// </summary>
        enum RDL2008_MarkerType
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
            Auto
        }

        /// <summary>
        /// Projection mode names of the RDL 2008 schema. They are used on read and also by
        /// WriteThreeDProperties, which replaces a missing name with Oblique.
        /// </summary>
        enum RDL2008_ThreeDPropertiesProjectionMode
        {
            Oblique,
            Perspective
        }
        #endregion
        #endregion
    }
}
