/*
 * Reads and writes the Chart report item between RDL XML and the page report model. On read,
 * ReadItemContent2 clears ChartValueAxes and sends each child element through ReadChartElement,
 * which hands it to a reader method built on ReadAttributesAndChildren or ReadCollection
 * callbacks. Afterwards it adds a synthetic series grouping when none has static members, and
 * converts the older single-ValueAxis layout into one named entry of ChartValueAxes. On write,
 * WriteItemContent2 emits elements in a fixed order and leaves out most values that the IsDefault*
 * predicates accept. Extension-only data goes into the extension namespace through the WriteDD*
 * helpers. ReadEnumeration and the private RDL2008_ enums handle enum names that exist only in the
 * RDL2008 schema, and the writers map back to those names.
 */
using System;
using System.Xml;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
    using Chart = GrapeCity.QuaveRen.PageReportModel.Chart;

	/// <summary>
	/// Handles the chart-specific children of a Chart element. ReadChartElement lets
	/// DataRegionReader&lt;Chart&gt; handle the shared data region elements before it tries its own
	/// cases.
	/// </summary>
	internal sealed class ChartSerializer : DataRegionReader<Chart>
	{
		/// <summary>
		/// The base receives a context obtained from Fork2005 on the caller's context, not the
		/// caller's context itself. It also receives "Chart" as the element name this serializer
		/// reads and writes.
		/// </summary>
		public ChartSerializer(SerializationContext manager) : base(manager.Fork2005(), "Chart")
		{
			// NOP
		}

		/// <summary>
		/// Entry point for reading one Chart element into instance. After the children are read, it
		/// repairs the series groupings and converts an old single value axis into the
		/// ChartValueAxes collection.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader reader, Chart instance)
		{
			// Cleared before reading so that ChartValueAxes holds only axes found under ChartAreas
			// in this element. UpgradeToApplicationScopedChartAxis relies on an empty collection
			// to recognize the old layout. For an empty <Chart/> the method returns on the next
			// line, so neither the series repair nor the upgrade runs.
			instance.ChartValueAxes.Clear();
			if (reader.IsEmptyElement) return;
			// Attributes go through ReadNameAttribute and each child element goes through
			// ReadChartElement, which fills the collections inspected below.
			ReadAttributesAndChildren(reader, instance, ReadChartElement, ReportElementSerializer<Chart>.ReadNameAttribute);

			// Looks for any series grouping that already carries at least one static member.
			// Example: with groupings [dynamic only, 3 static members], the flag is set on the
			// second grouping and the loop stops.
			bool seriesGroupingExists = false;
			foreach (SeriesGrouping grouping in instance.SeriesGroupings)
			{
				if (grouping.StaticSeries != null && grouping.StaticSeries.Count > 0)
				{
					seriesGroupingExists = true;
					break;
				}
			}

			// With no static series but N chart series, one new grouping with N static members is
			// appended after any existing groupings. Example: 3 ChartSeries and a single
			// dynamic-only grouping end up as two groupings, the new one holding 3 members with
			// empty labels. WriteStaticMembers writes these members back, so a second load finds
			// static series and adds nothing.
			if (!seriesGroupingExists && instance.ChartData.Count > 0)
			{
				SeriesGrouping grouping = new SeriesGrouping();
				for (int i = 0; i < instance.ChartData.Count; i++)
				{
					StaticMember sm = new StaticMember();
					sm.Label = ExpressionInfo.EmptyString;

					// We only have a single set of static members
					grouping.StaticSeries.Add(sm);
				}
				instance.SeriesGroupings.Add(grouping);
			}

			// Runs last because it reads ValueAxis, ReferenceLine, Type, Subtype and ChartData,
			// all of which are set by the child loop above.
			UpgradeToApplicationScopedChartAxis(instance);
		}

		/// <summary>
		/// Child callback for the Chart element. It returns true when it consumed the element and
		/// false to hand the element back to the caller. Base data region elements are tried first,
		/// so a name handled there never reaches this switch. Several branches cast
		/// serializationManager to ChartSerializer, so this callback works only when that manager
		/// is this serializer type.
		/// </summary>
		private static bool ReadChartElement(Chart instance, NamespaceMappingXmlReader reader, ReportElementSerializer<Chart> serializationManager)
		{
			if (DataRegionReader<Chart>.TryReadDataRegionElement(instance, reader, serializationManager))
			{
				return true;
			}
			switch (reader.LocalName)
			{
				case "AccessibleDescription":
					instance.AccessibleDescription = ReadExpression(reader);
					break;
				// Action is reported as not handled here rather than read.
				case "Action":
					return false;
				// CategoryAxis and ValueAxis share one reader, which keeps only the Axis child of
				// the element.
				case "CategoryAxis":
					instance.CategoryAxis = ((ChartSerializer)serializationManager).ReadValueCategoryAxis(reader);
					break;
				case "CategoryGroupings":
					instance.CategoryGroupings.AddRange(((ChartSerializer)serializationManager).ReadCategoryGroupings(reader));
					break;
				// ChartAreas is unwrapped down to its ChartValueAxes. Finding any axes there marks
				// the chart as already in the new layout for the upgrade step.
				case "ChartAreas":
					instance.ChartValueAxes.AddRange(((ChartSerializer)serializationManager).ReadChartAreas(reader));
					break;
				case "ChartCustomPaletteColors":
					instance.ChartCustomPaletteColors.AddRange(((ChartSerializer)serializationManager).ReadCustomPaletteColors(reader));
					break;
				case "ChartData":
					instance.ChartData.AddRange(((ChartSerializer)serializationManager).ReadChartData(reader));
					break;
				case "ChartElementOutput":
					// The current value is passed to ReadEnum as the fallback.
					instance.ChartElementOutput = RdlReaderExtensions.ReadEnum<DataElementOutput>(reader, instance.ChartElementOutput, false);
					break;
				// ChartPalette is kept as free text, separate from the enumerated Palette.
				// WriteItemContent2 compares the two to choose which element to write.
				case "ChartPalette":
					instance.ChartPalette = reader.ReadString();
					break;
				case "DataSetName":
					instance.DataSetName = reader.ReadString();
					break;
				case "Filters":
					// Filters are read by the surrogate registered under the name "Filters" and
					// appended to the existing list.
					instance.Filters.AddRange(serializationManager.ReadSurrogateNamed<IList<Filter>>("Filters", reader));
					break;
				case "KeepTogether":
					instance.KeepTogether = RdlReaderExtensions.Read(reader, instance.KeepTogether);
					break;
				case "LayerName":
					instance.LayerName = reader.ReadString();
					break;
				case "Legend":
					instance.Legend = ((ChartSerializer)serializationManager).ReadLegend(reader);
					break;
				case "LinkToChild":
					instance.LinkToChild = reader.ReadString();
					break;
				case "NewPage":
					instance.NewPage = RdlReaderExtensions.ReadEnum<StartNewPage>(reader, instance.NewPage, false);
					break;
				case "NoRows":
					instance.NoRows = ExpressionInfo.Parse(reader.ReadString());
					break;
				case "PageBreakAtEnd":
					instance.PageBreakAtEnd = RdlReaderExtensions.Read(reader, instance.PageBreakAtEnd);
					break;
				case "PageBreakAtStart":
					instance.PageBreakAtStart = RdlReaderExtensions.Read(reader, instance.PageBreakAtStart);
					break;
				case "Palette":
					// Under an RDL2008 base, a name that exists only in RDL2008_ChartPalette keeps
					// the current Palette. A value that fails to parse is reported and becomes
					// ChartPalette.Default.
					instance.Palette = ReadEnumeration<RDL2008_ChartPalette, ChartPalette>(serializationManager, reader, instance.Palette, ChartPalette.Default);
					break;
				case "PlotArea":
					instance.PlotArea = ((ChartSerializer)serializationManager).ReadPlotArea(reader);
					break;
				case "PointWidth":
					// Read as a nullable int bounded by 0 and int.MaxValue. The writer emits
					// PointWidth only when it has a value.
					instance.PointWidth = RdlReaderExtensions.ReadNullableInt(reader, 0, int.MaxValue);
					break;
				case "Properties":
					// ReadProperties gathers Property elements from the extension and Ar
					// namespaces only.
					instance.Properties.AddRange(((ChartSerializer)serializationManager).ReadProperties(reader));
					break;
				case "ReferenceLine":
					instance.ReferenceLine = ((ChartSerializer)serializationManager).ReadReferenceLine(reader);
					break;
				case "SeriesGroupings":
					instance.SeriesGroupings.AddRange(((ChartSerializer)serializationManager).ReadSeriesGroupings(reader));
					break;
				case "Subtype":
					// The arguments come in the opposite order from Palette. A name known only to
					// RDL2008_ChartSubtype gives Plain, while a value that fails to parse keeps
					// the current Subtype after the error is reported.
					instance.Subtype = ReadEnumeration<RDL2008_ChartSubtype, ChartSubtype>(serializationManager, reader, ChartSubtype.Plain, instance.Subtype);
					break;
				case "ThreeDProperties":
					instance.ThreeDProperties = ((ChartSerializer)serializationManager).ReadThreeDProperties(reader);
					break;
				case "Title":
					instance.Title = ((ChartSerializer)serializationManager).ReadTitle(reader);
					break;
				case "Type":
					// Same pattern as Subtype. A chart type name known only to RDL2008_ChartType
					// gives Column, and an unparsable value keeps the current Type.
					instance.Type = ReadEnumeration<RDL2008_ChartType, ChartType>(serializationManager, reader, ChartType.Column, instance.Type);
					break;
				case "ValueAxis":
					instance.ValueAxis = ((ChartSerializer)serializationManager).ReadValueCategoryAxis(reader);
					break;
				default:
					// Unknown element names return false so the caller can deal with them.
					return false;
			}
			return true;
		}

		/// <summary>
		/// Parses the element text into the model enum T1, with T0 listing the names the RDL2008
		/// schema allows. Under an RDL2008 base, text that is not a T1 name but is a T0 name
		/// returns defaultValueForRdl2005 with no error. Anything else goes to Enum.Parse. If that
		/// throws ArgumentException, the error is reported through ValueValidator and
		/// defaultValueForRdl2008 is returned. Both name checks are case-sensitive.
		/// </summary>
		private static T1 ReadEnumeration<T0, T1>(ReportElementSerializer<Chart> serializationManager, NamespaceMappingXmlReader reader, T1 defaultValueForRdl2005,
			T1 defaultValueForRdl2008)
		{
			// ReadString consumes the element text, so the reader position captured below is taken
			// after it.
			string str = reader.ReadString();
			// The RDL2008-only shortcut applies only when the base is RDL2008. Otherwise such a
			// name falls through to Enum.Parse.
			if (serializationManager.IsBaseRdl2008 && !Enum.IsDefined(typeof(T1), str))
			{
				// Check to see if we might have Rdl2008 enum values.
				if (Enum.IsDefined(typeof(T0), str))
				{
					return defaultValueForRdl2005;
				}
			}

			int lineNumber = reader.LineNumber;
			int linePosition = reader.LinePosition;
			string localName = reader.LocalName;
			try
			{
				// Enum.Parse also accepts numeric strings and comma-separated name lists. Text
				// such as "1" therefore yields the T1 value 1 rather than an error.
				return (T1)Enum.Parse(typeof(T1), str);
			}
			catch (ArgumentException)
			{
				ValueValidator.ProcessInvalidDataTypeError(localName, lineNumber, linePosition);
			}
			// Reached only when the validator returns instead of throwing.
			return defaultValueForRdl2008;
		}

		/// <summary>
		/// Converts the older layout, in which the chart has one ValueAxis plus a chart-level
		/// ReferenceLine, Type and Subtype, into one named entry in ChartValueAxes. Example: a Line
		/// chart with two series and no ChartAreas ends with ChartValueAxes holding one axis named
		/// "Y1" that owns the old reference line. Both series get ValueAxisName "Y1", Type Line and
		/// the chart's Subtype. c.ValueAxis must be non-null here.
		/// </summary>
		private static void UpgradeToApplicationScopedChartAxis(Chart c)
		{
#region GCR-8597 Goal II - Upgrade from Chart AreaScoped Axes to Chart AppScoped Axes
			// Calling this again after a conversion changes nothing, because the collection then
			// holds the converted axis.
			if (0 < c.ChartValueAxes.Count) return;			// detect if data in new format
			Axis axis = c.ValueAxis.Axis;
			axis.ReferenceLine = c.ReferenceLine;
			// Because the axis is named "Y1", IsDefaultAxis rejects it and WriteAxis writes its
			// ReferenceLine, which is how the moved reference line is saved.
			axis.Name = "Y1";
			foreach (ChartSeries series in c.ChartData)
			{
				series.ValueAxisName = "Y1";
				series.Type = c.Type;
				series.Subtype = c.Subtype;
			}
			// The chart-level ValueAxis and ReferenceLine are replaced with fresh objects so the
			// converted data lives only in ChartValueAxes.
			c.ValueAxis = new ValueCategoryAxis();				// Hold variables for new axis to be loaded
			c.ReferenceLine = new ReferenceLine();
			c.ChartValueAxes.Add(new ValueCategoryAxis {Axis = axis});
#endregion
		}

		// Reads a ChartArea element from RDL.
		// Currently, no information is extracted from it. The main purpose of this method is
		// to merge ChartValueAxes located inside chart elements to one collection on top-level.
		// That is, join:
		// <Chart><ChartAreas><ChartArea><ChartValueAxes>(content)</ChartValueAxes></ChartArea></ChartAreas></Chart>
		// and:
		// <Chart><ChartValueAxes>(content)</ChartValueAxes></Chart>
		private IEnumerable<ValueCategoryAxis> ReadChartAreas(NamespaceMappingXmlReader reader)
		{
			// The element's own name is remembered so the loop stops at its matching end tag. The
			// method returns the axes of the first ChartArea child it meets and passes over other
			// nodes before it. Reaching the end tag or the end of input first gives an empty
			// array.
			string endElementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "ChartArea")
						{
							return ReadChartArea(reader);
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == endElementName)
						{
							// Reached the end of our element
							return new ValueCategoryAxis[0];
						}
						break;
				}
			}
			return new ValueCategoryAxis[0];
		}

		/// <summary>
		/// Same scan one level down. It returns the axes of the first ChartValueAxes child, or an
		/// empty array when the ChartArea ends without one.
		/// </summary>
		private IEnumerable<ValueCategoryAxis> ReadChartArea(NamespaceMappingXmlReader reader)
		{
			string endElementName = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						if (reader.LocalName == "ChartValueAxes")
						{
							return ReadChartValueAxes(reader);
						}
						break;

					case XmlNodeType.EndElement:
						if (reader.LocalName == endElementName)
						{
							// Reached the end of our element
							return new ValueCategoryAxis[0];
						}
						break;
				}
			}
			return new ValueCategoryAxis[0];
		}

		// Reads the collection of ChartAxis instances.
		private IEnumerable<ValueCategoryAxis> ReadChartValueAxes(NamespaceMappingXmlReader reader)
		{
			// Each ChartAxis item in the collection is parsed with ReadValueCategoryAxis, the
			// reader also used for CategoryAxis and ValueAxis.
			const string elementName = "ChartAxis";

			return ReadCollectionItems<ValueCategoryAxis>(reader, new List<ValueCategoryAxis>(), (XName) elementName, (NamespaceMappingXmlReader axisReader, ReportElementSerializer<Chart> serializer) => ((ChartSerializer) serializer).ReadValueCategoryAxis(axisReader), false);
		}

		/// <summary>
		/// Reads a wrapper element whose only recognized child is Axis, and returns any other child
		/// as unhandled. A wrapper without an Axis child leaves Axis as the new ValueCategoryAxis
		/// sets it.
		/// </summary>
		private ValueCategoryAxis ReadValueCategoryAxis(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren<ValueCategoryAxis>(reader, new ValueCategoryAxis(), (ValueCategoryAxis axis, NamespaceMappingXmlReader axisReader, ReportElementSerializer<Chart> serializer) =>
			{
				if (axisReader.LocalName != "Axis")
					return false;
				axis.Axis = ((ChartSerializer) serializer).ReadAxis(axisReader);
				return true;
			}, null);
		}

		/// <summary>
		/// Reads one Axis element. Each case overwrites one property, and most pass the current
		/// value as the fallback for invalid text.
		/// </summary>
		private Axis ReadAxis(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren<Axis>(reader, new Axis(), (Axis axis, NamespaceMappingXmlReader axisReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (axisReader.LocalName)
				{
					case "AngledLabels":
						// The boolean AngledLabels maps to AxisLabelOrientation by numeric value:
						// true gives value 1 and false gives value 0. A later
						// LabelsTextOrientation element in the same Axis overwrites it, since
						// cases apply in document order.
						axis.LabelsTextOrientation = (AxisLabelOrientation) (axisReader.ReadBool() ? 1 : 0);
						break;
					case "CrossAt":
						axis.CrossAt = ExpressionInfo.Parse(axisReader.ReadString());
						break;
					case "EndCap":
						axis.EndCap = ExpressionInfo.Parse(axisReader.ReadString());
						break;
					case "Interlaced":
						axis.Interlaced = RdlReaderExtensions.Read(axisReader, axis.Interlaced);
						break;
					case "LabelsTextOrientation":
						axis.LabelsTextOrientation = RdlReaderExtensions.ReadEnum<AxisLabelOrientation>(axisReader, axis.LabelsTextOrientation);
						break;
					case "LogScale":
						axis.LogScale = RdlReaderExtensions.Read(axisReader, axis.LogScale);
						break;
					case "Location":
						// Location text uses the names Default and Opposite, which
						// ReadAxisLocation maps to Left and Right.
						axis.Location = ((ChartSerializer) serializer).ReadAxisLocation(axisReader, axis.Location);
						break;
					case "Margin":
						axis.Margin = RdlReaderExtensions.Read(axisReader, axis.Margin);
						break;
					case "Max":
						axis.Max = ExpressionInfo.Parse(axisReader.ReadString());
						break;
					case "MajorGridLines":
						axis.MajorGridLines = ((ChartSerializer) serializer).ReadGridLines(axisReader);
						break;
					case "MajorInterval":
						axis.MajorInterval = ExpressionInfo.Parse(axisReader.ReadString());
						break;
					case "MajorTickMarks":
						axis.MajorTickMarks = RdlReaderExtensions.ReadEnum<TickMark>(axisReader, axis.MajorTickMarks);
						break;
					case "Min":
						axis.Min = ExpressionInfo.Parse(axisReader.ReadString());
						break;
					case "MinorGridLines":
						axis.MinorGridLines = ((ChartSerializer) serializer).ReadGridLines(axisReader);
						break;
					case "MinorInterval":
						axis.MinorInterval = ExpressionInfo.Parse(axisReader.ReadString());
						break;
					case "MinorTickMarks":
						axis.MinorTickMarks = RdlReaderExtensions.ReadEnum<TickMark>(axisReader, axis.MinorTickMarks);
						break;
					case "Name":
						axis.Name = axisReader.ReadString();
						break;
					case "Offset":
						axis.Offset = RdlReaderExtensions.ReadLength(axisReader, axis.Offset);
						break;
					case "ReferenceLine":
						// Any axis can carry its own ReferenceLine here, but WriteAxis writes it
						// back only for axes that have a Name.
						axis.ReferenceLine = ((ChartSerializer) serializer).ReadReferenceLine(axisReader);
						break;
					case "Reverse":
						axis.Reverse = RdlReaderExtensions.Read(axisReader, axis.Reverse);
						break;
					case "Scalar":
						axis.Scalar = RdlReaderExtensions.Read(axisReader, axis.Scalar);
						break;
					case "Style":
						// Axis styles come from the registered Style surrogate.
						axis.Style = (Style) serializer.ReadSurrogate<Style>(axisReader);
						break;
					case "Title":
						axis.Title = ((ChartSerializer) serializer).ReadChartAxisTitle(axisReader);
						break;
					case "Visible":
						axis.Visible = RdlReaderExtensions.Read(axisReader, axis.Visible);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Reads MajorGridLines or MinorGridLines content; the caller decides which element this
		/// is.
		/// </summary>
		private GridLines ReadGridLines(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren<GridLines>(reader, new GridLines(), (GridLines gridLines, NamespaceMappingXmlReader gridLinesReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (gridLinesReader.LocalName)
				{
					case "ShowGridLines":
						gridLines.ShowGridLines = RdlReaderExtensions.Read(gridLinesReader, gridLines.ShowGridLines);
						break;
					case "Style":
						gridLines.Style = (Style) serializer.ReadSurrogate<Style>(gridLinesReader);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		private ICollection<CategoryGrouping> ReadCategoryGroupings(NamespaceMappingXmlReader reader)
		{
			// Each CategoryGrouping item is built from its DynamicCategories and StaticCategories
			// children, and other children are left unhandled.
			return ReadCollection<CategoryGrouping>(reader, new CategoryGroupingCollection(), (XName) "CategoryGrouping", (CategoryGrouping grouping, NamespaceMappingXmlReader groupingReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (groupingReader.LocalName)
				{
					case "DynamicCategories":
						grouping.DynamicCategories = ((ChartSerializer) serializer).ReadDynamicCategories(groupingReader);
						break;
					case "StaticCategories":
						// Static categories are appended to the grouping's existing collection
						// rather than replacing it.
						grouping.StaticCategories.AddRange(((ChartSerializer) serializer).ReadStaticMembers(groupingReader));
						break;
					default:
						return false;
				}
				return true;
			}, null, false);
		}

		/// <summary>
		/// Shared by category and series groupings, since DynamicCategories and DynamicSeries both
		/// use DynamicCategoriesSeries.
		/// </summary>
		private DynamicCategoriesSeries ReadDynamicCategories(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren<DynamicCategoriesSeries>(reader, new DynamicCategoriesSeries(), (DynamicCategoriesSeries series, NamespaceMappingXmlReader seriesReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (seriesReader.LocalName)
				{
					case "Group":
					// Group and Grouping are both accepted and fill the same property.
					case "Grouping":
						series.Grouping = serializer.ReadSurrogate<Grouping>(seriesReader);
						break;
					case "Label":
						series.Label = ReadExpression(seriesReader);
						break;
					case "Sorting":
						// Sort entries are read by the surrogate registered under "Sorting" and
						// appended.
						series.Sorting.AddRange(serializer.ReadSurrogateNamed<SortByCollection>("Sorting", seriesReader));
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		private ICollection<StaticMember> ReadStaticMembers(NamespaceMappingXmlReader reader)
		{
			// Each StaticMember keeps only its Label, and WriteStaticMembers always writes a Label
			// element back.
			return ReadCollection<StaticMember>(reader, new StaticMemberCollection(), (XName) "StaticMember", (StaticMember member, NamespaceMappingXmlReader memberReader, ReportElementSerializer<Chart> serializer) =>
			{
				if (memberReader.LocalName != "Label")
					return false;
				member.Label = ReadExpression(memberReader);
				return true;
			}, null, false);
		}

		private ICollection<ChartSeries> ReadChartData(NamespaceMappingXmlReader reader)
		{
			// Each ChartSeries collects its data points and its own Type, Subtype, PlotType and
			// ValueAxisName. In the old layout, UpgradeToApplicationScopedChartAxis later
			// overwrites ValueAxisName, Type and Subtype of every series.
			return ReadCollection<ChartSeries>(reader, new ChartSeriesCollection(), (XName) "ChartSeries", (ChartSeries series, NamespaceMappingXmlReader seriesReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (seriesReader.LocalName)
				{
					case "DataPoints":
						series.DataPoints.AddRange(((ChartSerializer) serializer).ReadDataPoints(seriesReader));
						break;
					case "PlotType":
						series.PlotType = RdlReaderExtensions.ReadEnum<ChartSeriesPlotType>(seriesReader, series.PlotType, false);
						break;
					case "Subtype":
						series.Subtype = RdlReaderExtensions.ReadEnum<ChartSubtype>(seriesReader, series.Subtype, false);
						break;
					case "Type":
						series.Type = RdlReaderExtensions.ReadEnum<ChartType>(seriesReader, series.Type, false);
						break;
					case "ValueAxisName":
						series.ValueAxisName = seriesReader.ReadString();
						break;
					default:
						return false;
				}
				return true;
			}, null, true);
		}

		private ICollection<DataPoint> ReadDataPoints(NamespaceMappingXmlReader reader)
		{
			// Each DataPoint is read, and its Style border color default is cleared unless the
			// point's own Style element handled it.
			return ReadCollectionItems<DataPoint>(reader, new DataPointCollection(), (XName) "DataPoint", (NamespaceMappingXmlReader pointReader, ReportElementSerializer<Chart> serializer) =>
			{
				// Set by the inner callback when a Style child appears, so the check after reading
				// knows whether the empty-border fallback is needed.
				bool styleElementExists = false;
				DataPoint dataPoint = serializer.ReadAttributesAndChildren<DataPoint>(pointReader, new DataPoint(), (DataPoint point, NamespaceMappingXmlReader propertyReader, ReportElementSerializer<Chart> propertySerializer) =>
				{
					switch (propertyReader.LocalName)
					{
						case "Action":
							point.Action = propertySerializer.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Action>(propertyReader);
							break;
						case "DataElementName":
							point.DataElementName = propertyReader.ReadString();
							break;
						case "DataElementOutput":
							point.DataElementOutput = RdlReaderExtensions.ReadEnum<DataElementOutput>(propertyReader, point.DataElementOutput, false);
							break;
						case "DataLabel":
							point.DataLabel = ((ChartSerializer) propertySerializer).ReadDataLabel(propertyReader);
							break;
						case "DataValues":
							point.DataValues.AddRange(propertySerializer.ReadSurrogateNamed<DataValueCollection>("DataValues", reader));
							break;
						case "Marker":
							point.Marker = ((ChartSerializer) propertySerializer).ReadMarker(propertyReader);
							break;
						case "ShowBeginEndMarkersOnly":
							// Honored only in the extension namespace checked by
							// IsDDRdlExtensionNamespace; the same name in any other namespace is
							// unhandled.
							if (!RdlReaderExtensions.IsDDRdlExtensionNamespace(propertyReader))
								return false;
							point.ShowBeginEndMarkersOnly = propertyReader.ReadBool();
							break;
						case "Style":
							styleElementExists = true;
							// The Style surrogate is used directly instead of ReadSurrogate so
							// that its DefaultBorderColorMissing flag can be inspected after the
							// read. With no registered surrogate, point.Style is left unchanged.
							// Because the flag above is already set, the fallback below is then
							// skipped too.
							RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate("Style", Manager2.NamespaceUri);
							if (null == surrogate) break;
							Style style = surrogate.Read(propertyReader) as Style;
							StyleSerializer styleSerializer = surrogate as StyleSerializer;
							// When the parsed style had no default border color, it is set to an
							// empty expression.
							if (styleSerializer != null && styleSerializer.DefaultBorderColorMissing)
							{
								style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
							}
							point.Style = style;
							break;
						case "ToolTip":
							point.ToolTip = ReadExpression(propertyReader);
							break;
						default:
							return false;
					}
					return true;
				}, null);
				// Points with no Style element get the same empty default border color.
				if (!styleElementExists)
				{
					dataPoint.Style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
				}
				return dataPoint;
			}, false);
		}

		private DataLabel ReadDataLabel(NamespaceMappingXmlReader reader)
		{
			// Reads a DataLabel; any property not present keeps the value the new DataLabel starts
			// with.
			return ReadAttributesAndChildren<DataLabel>(reader, new DataLabel(), (DataLabel label, NamespaceMappingXmlReader labelReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (labelReader.LocalName)
				{
					case "Position":
						// A name known only to RDL2008_DataLabelPosition gives Position.Auto. An
						// unparsable value keeps the current Position after the error is reported.
						label.Position = ReadEnumeration<RDL2008_DataLabelPosition, GrapeCity.QuaveRen.PageReportModel.Position>(serializer, labelReader, GrapeCity.QuaveRen.PageReportModel.Position.Auto, label.Position);
						break;
					case "Rotation":
						// Rotation accepts any int, including negatives.
						label.Rotation = RdlReaderExtensions.ReadNullableInt(labelReader, int.MinValue, int.MaxValue);
						break;
					case "Style":
						label.Style = serializer.ReadSurrogate<Style>(labelReader);
						break;
					case "Value":
						label.Value = ReadExpression(labelReader);
						break;
					case "Visible":
						label.Visible = RdlReaderExtensions.Read(labelReader, label.Visible);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		private Marker ReadMarker(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren<Marker>(reader, new Marker(), (Marker marker, NamespaceMappingXmlReader markerReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (markerReader.LocalName)
				{
					case "Size":
						// Size is read as a length, with the bounds 0 and 160 passed to
						// ReadLength.
						marker.Size = ReadLength(markerReader, 0, 160);
						break;
					case "Style":
						marker.Style = serializer.ReadSurrogate<Style>(markerReader);
						break;
					case "Type":
						// Marker names known only to RDL2008_MarkerType give MarkerType.None, and
						// unparsable text keeps the current Type.
						marker.Type = ReadEnumeration<RDL2008_MarkerType, MarkerType>(serializer, markerReader, MarkerType.None, marker.Type);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		private Legend ReadLegend(NamespaceMappingXmlReader reader)
		{
			// UseSmartSettings is set to false before reading, so it becomes true only through an
			// extension-namespace UseSmartSettings child.
			return ReadAttributesAndChildren<Legend>(reader, new Legend { UseSmartSettings = false }, (Legend legend, NamespaceMappingXmlReader legendReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (legendReader.LocalName)
				{
					case "InsidePlotArea":
						legend.InsidePlotArea = RdlReaderExtensions.Read(legendReader, legend.InsidePlotArea);
						break;
					case "Layout":
						// Layout names known only to RDL2008_LegendLayout give
						// LegendLayout.Column. WriteLegend writes AutoTable for layouts missing
						// from that list, so if AutoTable is not a LegendLayout name it reads back
						// here as Column.
						legend.Layout = ReadEnumeration<RDL2008_LegendLayout, LegendLayout>(serializer, legendReader, LegendLayout.Column, legend.Layout);
						break;
					case "Position":
						legend.Position = RdlReaderExtensions.ReadEnum<LegendPosition>(legendReader, legend.Position, false);
						break;
					case "Style":
						legend.Style = serializer.ReadSurrogate<Style>(legendReader);
						break;
					case "UseSmartSettings":
						if (!RdlReaderExtensions.IsDDRdlExtensionNamespace(legendReader))
							return false;
						legend.UseSmartSettings = legendReader.ReadBool();
						break;
					case "Visible":
						legend.Visible = RdlReaderExtensions.Read(legendReader, legend.Visible);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		private PlotArea ReadPlotArea(NamespaceMappingXmlReader reader)
		{
			return ReadAttributesAndChildren<PlotArea>(reader, new PlotArea(), (PlotArea plotArea, NamespaceMappingXmlReader plotAreaReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (plotAreaReader.LocalName)
				{
					case "Style":
						// Each style is read by the surrogate registered under its own element
						// name, matching WriteSurrogateNamed in WritePlotArea.
						plotArea.Style = serializer.ReadSurrogateNamed<Style>("Style", plotAreaReader);
						break;
					case "SeriesLineStyle":
						plotArea.SeriesLineStyle = serializer.ReadSurrogateNamed<Style>("SeriesLineStyle", plotAreaReader);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		private ICollection<SeriesGrouping> ReadSeriesGroupings(NamespaceMappingXmlReader reader)
		{
			// Each SeriesGrouping gets its DynamicSeries, StaticSeries and Style. ReadItemContent2
			// checks StaticSeries afterwards to decide whether to add a synthetic grouping.
			return ReadCollection<SeriesGrouping>(reader, new SeriesGroupingCollection(), (XName) "SeriesGrouping", (SeriesGrouping grouping, NamespaceMappingXmlReader groupingReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (groupingReader.LocalName)
				{
					case "DynamicSeries":
						grouping.DynamicSeries = ((ChartSerializer) serializer).ReadDynamicCategories(groupingReader);
						break;
					case "StaticSeries":
						grouping.StaticSeries.AddRange(((ChartSerializer) serializer).ReadStaticMembers(groupingReader));
						break;
					case "Style":
						grouping.Style = serializer.ReadSurrogate<Style>(groupingReader);
						break;
					default:
						return false;
				}
				return true;
			}, null, false);
		}

		private ThreeDProperties ReadThreeDProperties(NamespaceMappingXmlReader reader)
		{
			// Inclination and Perspective are read with ReadZIndex, and Rotation and WallThickness
			// with ReadNullableInt, all over the full int range.
			return ReadAttributesAndChildren<ThreeDProperties>(reader, new ThreeDProperties(), (ThreeDProperties properties, NamespaceMappingXmlReader propertiesReader, ReportElementSerializer<Chart> serializer) =>
			{
				switch (propertiesReader.LocalName)
				{
					case "Clustered":
						properties.Clustered = RdlReaderExtensions.Read(propertiesReader, properties.Clustered);
						break;
					case "DrawingStyle":
						properties.DrawingStyle = RdlReaderExtensions.ReadEnum<ThreeDPropertiesDrawingStyle>(propertiesReader, properties.DrawingStyle, false);
						break;
					case "Enabled":
						properties.Enabled = RdlReaderExtensions.Read(propertiesReader, properties.Enabled);
						break;
					case "Inclination":
						properties.Inclination = ReadZIndex(propertiesReader, int.MinValue, int.MaxValue);
						break;
					case "Perspective":
						properties.Perspective = ReadZIndex(propertiesReader, int.MinValue, int.MaxValue);
						break;
					case "ProjectionMode":
						// A name found only in RDL2008_ThreeDPropertiesProjectionMode gives
						// Orthographic, and unparsable text keeps the current mode.
						properties.ProjectionMode = ReadEnumeration<RDL2008_ThreeDPropertiesProjectionMode, ThreeDPropertiesProjectionMode>(serializer, propertiesReader, ThreeDPropertiesProjectionMode.Orthographic, properties.ProjectionMode);
						break;
					case "Rotation":
						properties.Rotation = RdlReaderExtensions.ReadNullableInt(propertiesReader, int.MinValue, int.MaxValue);
						break;
					case "Shading":
						properties.Shading = RdlReaderExtensions.ReadEnum<ThreeDPropertiesShading>(propertiesReader, properties.Shading, false);
						break;
					case "WallThickness":
						properties.WallThickness = RdlReaderExtensions.ReadNullableInt(propertiesReader, int.MinValue, int.MaxValue);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Reads Property elements from the extension or QuaveRen namespace. Children in any
		/// other namespace are skipped, but their descendants are still scanned.
		/// </summary>
		private PropertyCollection ReadProperties(NamespaceMappingXmlReader reader)
		{
			// Properties from every matching child are gathered, in document order, into one new
			// collection.
			PropertyCollection properties = new PropertyCollection();
			string endElementName = reader.LocalName;
			while (reader.Read())
			{
				XmlNodeType nodeType = reader.NodeType;
				// Stops at the end tag of the Properties element itself; end tags with other names
				// are passed over.
				if (nodeType == XmlNodeType.EndElement && reader.LocalName == endElementName) break;
				if (nodeType != XmlNodeType.Element) continue;
				// Both the extension and the Ar namespace are accepted on read, while
				// WriteProperties always uses the RdlExtension namespace.
				if (!Manager2.IsDDRdlExtensionNamespace(reader.NamespaceURI) && !Manager2.IsArRdlNamespace(reader.NamespaceURI)) continue;

				// These are the values for a property with no Name attribute or no text: an empty
				// name and an empty-string expression.
				string name = string.Empty;
				ExpressionInfo value = ExpressionInfo.EmptyString;
				if (reader.AttributeCount > 0)
				{
					// The Name attribute is looked up in the RdlExtension namespace, the one
					// WriteProperties uses. When attributes exist but none matches,
					// XmlReader.GetAttribute returns null, so name becomes null rather than empty.
					name = reader.GetAttribute("Name", Manager2.GetNamespaceUri(GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension));
					// Puts the reader back on the element node before IsEmptyElement is read.
					reader.MoveToElement();
				}
				// An empty element such as <Property Name="A"/> has no content to read, so it is
				// added with the empty value.
				bool isEmptyProperty = reader.IsEmptyElement;
				// Reads up to the next </Property>; if several text nodes appear, the last one
				// parsed wins. Example: <Property Name="A">x</Property> adds a property named A
				// whose value is parsed from x.
				while (!isEmptyProperty && reader.Read())
				{
					nodeType = reader.NodeType;
					if (nodeType == XmlNodeType.EndElement && reader.LocalName == "Property") break;
					if (nodeType == XmlNodeType.Text)
					{
						value = ExpressionInfo.Parse(reader.Value);
					}
				}
				properties.Add(new Property(name, value));
			}
			return properties;
		}

		private CustomPaletteColorsCollection ReadCustomPaletteColors(NamespaceMappingXmlReader reader)
		{
			// Collects ChartCustomPaletteColor texts, in document order, into a new collection.
			CustomPaletteColorsCollection colors = new CustomPaletteColorsCollection();
			string endElementName = reader.LocalName;
			while (reader.Read())
			{
				// As soon as the reader lands on any empty element, the colors gathered so far are
				// returned without reading further.
				if (reader.IsEmptyElement) return colors;
				XmlNodeType nodeType = reader.NodeType;
				if (nodeType == XmlNodeType.EndElement && reader.LocalName == endElementName) break;
				if (nodeType != XmlNodeType.Element) continue;
				// As in ReadProperties, both the extension and Ar namespaces are accepted.
				if (!Manager2.IsDDRdlExtensionNamespace(reader.NamespaceURI) && !Manager2.IsArRdlNamespace(reader.NamespaceURI)) continue;

				// Every text node up to </ChartCustomPaletteColor> becomes one Variant expression.
				// Example: colors Red and #00FF00 give a two-entry collection in that order.
				while (reader.Read())
				{
					if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ChartCustomPaletteColor") break;
					if (reader.NodeType == XmlNodeType.Text)
					{
						colors.Add(ExpressionInfo.Parse(reader.Value, ExpressionResultType.Variant));
					}
				}
			}
			return colors;
		}

		/// <summary>
		/// Writes the whole Chart element in a fixed order, leaving out most values that equal
		/// their defaults. Subtype and Type are always written.
		/// </summary>
		protected override void WriteItemContent2(System.Xml.XmlWriter writer, Chart instance)
		{
			// A null chart, or one with an empty Name, produces no output at all.
			if (null == instance) return;
			if (0 == instance.Name.Length) return;
			writer.WriteStartElement("Chart");
			writer.WriteAttributeString("Name", instance.Name);
			WriteNonEmptyValue<GrapeCity.QuaveRen.PageReportModel.Action>(writer, instance.Action);
			WriteValueCategoryAxis(instance.CategoryAxis, writer, "CategoryAxis");
			WriteCategoryGroupings(instance.CategoryGroupings, writer);
			WriteChartData(instance.ChartData, writer);
			// ChartElementOutput is written only when it is not Output.
			if (instance.ChartElementOutput != DataElementOutput.Output)
			{
				writer.WriteElementString("ChartElementOutput", instance.ChartElementOutput.ToString());
			}
			// Custom is written only when it carries inner XML.
			if (instance.Custom.InnerXML.Length > 0)
			{
				WriteNonEmptyValue<Custom>(writer, instance.Custom);
			}
			// DataElementName is written only when it is set and differs from Name.
			if (instance.DataElementName.Length > 0 && instance.DataElementName != instance.Name)
			{
				writer.WriteElementString("DataElementName", instance.DataElementName);
			}
			// DataElementOutput is compared with the context's configured default rather than a
			// constant.
			if (instance.DataElementOutput != Manager2.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", instance.DataElementOutput.ToString());
			}
			WriteItemAttributes(writer, instance);
			WriteDataRegionProperties(writer, instance);
			if ((null != instance.Filters) && (0 < instance.Filters.Count)) WriteSurrogateNamed(instance.Filters, "Filters", writer);
			if (instance.KeepTogether != Manager2.Defaults.KeepTogetherDefault)
			{
				// XmlConvert writes booleans as lowercase true or false.
				writer.WriteElementString("KeepTogether", System.Xml.XmlConvert.ToString(instance.KeepTogether));
			}
			// A null label or one equal to the empty-string expression is skipped; any other label
			// is cast to string for output.
			if (instance.Label != null && instance.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", (string) instance.Label);
			}
			WriteLegend(instance.Legend, writer);
			if (instance.LinkToChild.Length > 0) writer.WriteElementString("LinkToChild", instance.LinkToChild);
			if (instance.NoRows != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("NoRows", (string) instance.NoRows);
			}
			if (instance.PageBreakAtEnd != Manager2.Defaults.PageBreakAtEndDefault)
			{
				writer.WriteElementString("PageBreakAtEnd",
					System.Xml.XmlConvert.ToString(instance.PageBreakAtEnd));
			}
			if (instance.PageBreakAtStart != Manager2.Defaults.PageBreakAtStartDefault)
			{
				writer.WriteElementString("PageBreakAtStart",
					System.Xml.XmlConvert.ToString(instance.PageBreakAtStart));
			}
			// NewPage goes into the extension namespace, and only when it is not None.
			if (instance.NewPage != StartNewPage.None) RdlWriterExtensions.WriteDDElementString(writer, "NewPage", instance.NewPage.ToString(), Manager2);
			{
				// When ChartPalette is the same text as the Palette enum name, the standard
				// Palette element is written; otherwise ChartPalette goes into the extension
				// namespace. Example: Palette Default with ChartPalette "Default" writes
				// <Palette>Default</Palette>, while a ChartPalette of "Ocean" writes only the
				// extension ChartPalette element.
				if (instance.Palette.ToString() == instance.ChartPalette)
				{
					writer.WriteElementString("Palette", instance.Palette.ToString());
				}
				else
				{
					RdlWriterExtensions.WriteDDElementString(writer, "ChartPalette", instance.ChartPalette, Manager2);
				}
			}

			WritePlotArea(instance.PlotArea, writer);
			// PointWidth appears only when it has a value, matching the nullable read.
			if (instance.PointWidth.HasValue)
			{
				writer.WriteElementString("PointWidth", System.Xml.XmlConvert.ToString(instance.PointWidth.Value));
			}
			WriteReferenceLine(instance.ReferenceLine, writer);
			WriteSeriesGroupings(instance.SeriesGroupings, writer);
			{
				ChartSubtype subtype = instance.Subtype;
				// Subtype is written even when it has its default value.
				writer.WriteElementString("Subtype", subtype.ToString());
			}

			WriteThreeDProperties(instance.ThreeDProperties, writer);
			WriteTitle(instance.Title, writer);
			if (instance.ToolTip != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("ToolTip", (string) instance.ToolTip);
			}
			{
				string type = instance.Type.ToString();
				// Type is written on every call, like Subtype.
				writer.WriteElementString("Type", type);
			}

			// The extension-only collections are written only when they are non-empty.
			if (instance.Properties.Count > 0) WriteProperties(instance.Properties, writer);
			if (0 < instance.ChartCustomPaletteColors.Count) WriteCustomPaletteColors(instance.ChartCustomPaletteColors, writer);
			// The chart-level ValueAxis comes before ChartValueAxes. After an upgrade it is a
			// fresh object and is written only if IsDefaultAxis rejects it.
			WriteValueCategoryAxis(instance.ValueAxis, writer, "ValueAxis");
			WriteChartValueAxes(instance.ChartValueAxes, writer);
			// AccessibleDescription is written only when IsNotEmptyExpression accepts it.
			WriteValue(writer, "AccessibleDescription", instance.AccessibleDescription, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes nothing for an empty collection. Otherwise all axes go into one ChartArea,
		/// producing the nesting that ReadChartAreas and ReadChartArea unwrap. Only the outer
		/// ChartAreas element is started in the extension namespace, and each axis is written as a
		/// ChartAxis element.
		/// </summary>
		private void WriteChartValueAxes(System.Collections.Generic.ICollection<ValueCategoryAxis> chartValueAxes, System.Xml.XmlWriter writer)
		{
			if (chartValueAxes.Count == 0) return;

			// here work around writing  <Chart> <ChartAreas> <ChartArea> <ChartValueAxes>...</ChartValueAxes> </ChartArea> </ChartAreas> </Chart>

			RdlWriterExtensions.WriteDDStartElement(writer, "ChartAreas", Manager2);
			writer.WriteStartElement("ChartArea");
			writer.WriteStartElement("ChartValueAxes");
			foreach (var axis in chartValueAxes)
			{
				WriteValueCategoryAxis(axis, writer, "ChartAxis");
			}
			writer.WriteEndElement();	// </ChartValueAxes>
			writer.WriteEndElement();	// </ChartArea>
			writer.WriteEndElement();	// </ChartAreas>
		}

		/// <summary>
		/// Writes an element with the given name around the axis. A missing axis, or one that
		/// IsDefaultAxis accepts, writes nothing, not even that outer element.
		/// </summary>
		private void WriteValueCategoryAxis(ValueCategoryAxis textBox, System.Xml.XmlWriter writer, string name)
		{
			if (null == textBox) return;
			if (null == textBox.Axis) return;
			if (IsDefaultAxis(textBox.Axis)) return;
			writer.WriteStartElement(name);
			WriteAxis(textBox.Axis, writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Checks a style against the defaults for a style with no owner, where every compared
		/// value must be Inherit.
		/// </summary>
		private bool IsDefaultStyle(Style instance) {
			return IsDefaultStyle(instance, null);
		}
		/// <summary>
		/// Returns true when the style matches the defaults of the owner passed as axisObj, whose
		/// type picks the expected strings. Title expects FontSize 8pt; Axis expects 8pt with a
		/// DarkGray Solid 0.25pt border default; GridLines expects Gainsboro Solid 0.25pt;
		/// ReferenceLine expects DarkGray Dotted 0.25pt. A null or any other owner expects Inherit
		/// for all four. Every other property, and each per-side border value, must be inherited.
		/// </summary>
		private bool IsDefaultStyle(Style instance, object axisObj) {
			string defaultFontSize = "Inherit";
			string defaultGridLineColor = "Inherit";
			string defaultGridLineStyle = "Inherit";
			string defaultGridLineWidth = "Inherit";

			// The first matching type wins, so a type deriving from Title is judged as a Title.
			if (axisObj != null)
			{
				if (axisObj is Title)
				{
					defaultFontSize = "8pt";
				}
				else if (axisObj is Axis)
				{
					defaultFontSize = "8pt";
					defaultGridLineColor = "DarkGray";
					defaultGridLineStyle = "Solid";
					defaultGridLineWidth = "0.25pt";
				}
				else if (axisObj is GridLines)
				{
					defaultGridLineColor = "Gainsboro";
					defaultGridLineStyle = "Solid";
					defaultGridLineWidth = "0.25pt";
				}
				else if (axisObj is ReferenceLine)
				{
					defaultGridLineColor = "DarkGray";
					defaultGridLineStyle = "Dotted";
					defaultGridLineWidth = "0.25pt";
				}
			}

			if (!instance.FontFamily.IsInheritedValue()) return false;
			// FontSize and the border defaults are compared by their ToString text, so only an
			// exact string match counts. Example: a GridLines style whose border width prints as
			// 0.25pt passes, and one printing 0.3pt fails.
			if (instance.FontSize.ToString() != defaultFontSize) return false;
			if (!instance.FontStyle.IsInheritedValue()) return false;
			if (!instance.BackgroundColor.IsInheritedValue()) return false;
			if (!instance.BackgroundGradientEndColor.IsInheritedValue()) return false;
			if (!instance.BackgroundGradientType.IsInheritedValue()) return false;
			if (!instance.PaddingBottom.IsInheritedValue()) return false;
			if (!instance.PaddingLeft.IsInheritedValue()) return false;
			if (!instance.PaddingRight.IsInheritedValue()) return false;
			if (!instance.PaddingTop.IsInheritedValue()) return false;
			if (!instance.TextAlign.IsInheritedValue()) return false;
			if (!instance.TextDecoration.IsInheritedValue()) return false;
			if (!instance.BackgroundImage.MIMEType.IsInheritedValue()) return false;
			// Only the Default border side is compared with the expected value, and Top, Right,
			// Left and Bottom must be left inherited. Example: an Axis style with a DarkGray
			// default but a Red top color is not default.
			if (instance.BorderColor.Default.ToString() != defaultGridLineColor ||
				 !instance.BorderColor.Top.IsInheritedValue() ||
				 !instance.BorderColor.Right.IsInheritedValue() ||
				 !instance.BorderColor.Left.IsInheritedValue() ||
				 !instance.BorderColor.Bottom.IsInheritedValue()) return false;
			if (instance.BorderStyle.Default.ToString() != defaultGridLineStyle ||
				 !instance.BorderStyle.Top.IsInheritedValue() ||
				 !instance.BorderStyle.Right.IsInheritedValue() ||
				 !instance.BorderStyle.Left.IsInheritedValue() ||
				 !instance.BorderStyle.Bottom.IsInheritedValue()) return false;
			if (instance.BorderWidth.Default.ToString() != defaultGridLineWidth ||
				 !instance.BorderWidth.Top.IsInheritedValue() ||
				 !instance.BorderWidth.Right.IsInheritedValue() ||
				 !instance.BorderWidth.Left.IsInheritedValue() ||
				 !instance.BorderWidth.Bottom.IsInheritedValue()) return false;
			if (!instance.Calendar.IsInheritedValue()) return false;
			if (!instance.Color.IsInheritedValue()) return false;
			if (!instance.Direction.IsInheritedValue()) return false;
			if (!instance.FontWeight.IsInheritedValue()) return false;
			if (!instance.Format.IsInheritedValue()) return false;
			if (!instance.Language.IsInheritedValue()) return false;
			if (!instance.LineHeight.IsInheritedValue()) return false;
			if (!instance.NumeralLanguage.IsInheritedValue()) return false;
			if (!instance.NumeralVariant.IsInheritedValue()) return false;
			if (!instance.UnicodeBiDi.IsInheritedValue()) return false;
			if (!instance.VerticalAlign.IsInheritedValue()) return false;
			if (!instance.WritingMode.IsInheritedValue()) return false;
			return true;
		}

		/// <summary>
		/// Default grid lines are hidden and keep the GridLines style defaults.
		/// </summary>
		private bool IsDefaultGridLines(GridLines gridLines)
		{
			if (gridLines.ShowGridLines) return false;
			if (!this.IsDefaultStyle(gridLines.Style, (object) gridLines)) return false;
			return true;
		}

		/// <summary>
		/// A default title has no caption, Center position, Title style defaults and Vertical set
		/// to true. Vertical false counts as a change, matching the writers, which emit Vertical
		/// only when it is false.
		/// </summary>
		private bool IsDefaultTitle(Title title)
		{
			if (title.Caption != ExpressionInfo.EmptyString) return false;
			if (title.Position != TitlePosition.Center) return false;
			if (!this.IsDefaultStyle(title.Style, (object) title)) return false;
			if (!title.Vertical) return false;
			return true;
		}

		/// <summary>
		/// An axis is default only if it is hidden and every compared property keeps its default,
		/// including a null Name, Left location and DefaultOffset. A named axis, such as the "Y1"
		/// axis made by UpgradeToApplicationScopedChartAxis, is therefore never default and is
		/// always written.
		/// </summary>
		private bool IsDefaultAxis(Axis axis)
		{
			if (axis.Visible) return false;
			if (!this.IsDefaultTitle(axis.Title)) return false;
			if (!this.IsDefaultGridLines(axis.MajorGridLines)) return false;
			if (!this.IsDefaultGridLines(axis.MinorGridLines)) return false;
			if (!this.IsDefaultStyle(axis.Style, (object) axis)) return false;
			if (!axis.CrossAt.IsEmptyString) return false;
			if (axis.Interlaced) return false;
			if (axis.LogScale) return false;
			if (!axis.MajorInterval.IsEmptyString) return false;
			if (axis.MajorTickMarks != TickMark.None) return false;
			if (axis.Margin) return false;
			if (!axis.Max.IsEmptyString) return false;
			if (!axis.Min.IsEmptyString) return false;
			if (!axis.MinorInterval.IsEmptyString) return false;
			if (axis.MinorTickMarks != TickMark.None) return false;
			if (axis.Reverse) return false;
			if (axis.Scalar) return false;
			// EndCap must equal the expression built from None, the same comparison WriteAxis
			// uses.
			if (axis.EndCap != ExpressionInfo.FromString("None")) return false;
			if (axis.Location != Axis.AxisLocation.Left || axis.Name != null
				|| axis.Offset != axis.DefaultOffset) return false;
			return true;
		}

		/// <summary>
		/// Writes an Axis element when IsDefaultAxis rejects the axis. Standard properties come
		/// first. EndCap, LabelsTextOrientation, Location, Name and Offset follow as
		/// extension-namespace elements, each only when it differs from its default.
		/// </summary>
		private void WriteAxis(Axis instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			if (IsDefaultAxis(instance)) return;
			writer.WriteStartElement("Axis");
			if (!instance.CrossAt.IsEmptyString)
			{
				writer.WriteElementString("CrossAt", (string) instance.CrossAt);
			}
			if (instance.Interlaced)
			{
				writer.WriteElementString("Interlaced", System.Xml.XmlConvert.ToString(instance.Interlaced));
			}
			if (instance.LogScale)
			{
				writer.WriteElementString("LogScale", System.Xml.XmlConvert.ToString(instance.LogScale));
			}
			// Grid lines write nothing when IsDefaultGridLines accepts them.
			WriteGridLines(instance.MajorGridLines, writer, "MajorGridLines");
			if (!instance.MajorInterval.IsEmptyString)
			{
				writer.WriteElementString("MajorInterval", (string) instance.MajorInterval);
			}
			if (instance.MajorTickMarks != TickMark.None)
			{
				writer.WriteElementString("MajorTickMarks", instance.MajorTickMarks.ToString());
			}
			if (instance.Margin)
			{
				writer.WriteElementString("Margin", System.Xml.XmlConvert.ToString(instance.Margin));
			}
			if (!instance.Max.IsEmptyString)
			{
				writer.WriteElementString("Max", (string) instance.Max);
			}
			if (!instance.Min.IsEmptyString)
			{
				writer.WriteElementString("Min", (string) instance.Min);
			}
			WriteGridLines(instance.MinorGridLines, writer, "MinorGridLines");
			if (!instance.MinorInterval.IsEmptyString)
			{
				writer.WriteElementString("MinorInterval", (string) instance.MinorInterval);
			}
			if (instance.MinorTickMarks != TickMark.None)
			{
				writer.WriteElementString("MinorTickMarks", instance.MinorTickMarks.ToString());
			}
			if (instance.Reverse)
			{
				writer.WriteElementString("Reverse", System.Xml.XmlConvert.ToString(instance.Reverse));
			}
			if (instance.Scalar)
			{
				writer.WriteElementString("Scalar", System.Xml.XmlConvert.ToString(instance.Scalar));
			}
			// The style is judged against the Axis defaults, so an 8pt style with a DarkGray Solid
			// 0.25pt border is left out.
			if (!IsDefaultStyle(instance.Style, (object) instance))
			{
				WriteNonEmptyValue<Style>(writer, instance.Style);
			}
			// The axis title is written whenever it exists, even with default values.
			WriteChartAxisTitle(instance.Title, writer);
			if (instance.Visible)
			{
				writer.WriteElementString("Visible", System.Xml.XmlConvert.ToString(instance.Visible));
			}
			if (instance.EndCap != ExpressionInfo.FromString("None"))
			{
				RdlWriterExtensions.WriteDDElementString(writer, "EndCap", (string) instance.EndCap, Manager2);
			}
			if (instance.LabelsTextOrientation != AxisLabelOrientation.Horizontal)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "LabelsTextOrientation",
					instance.LabelsTextOrientation.ToString(), Manager2);
			}
			if (instance.Location != Axis.AxisLocation.Left)
			{
				// Location is written with the names Default and Opposite that ReadAxisLocation
				// accepts; only values other than Left reach AxisLocationToString here.
				RdlWriterExtensions.WriteDDElementString(writer, "Location", AxisLocationToString(instance.Location), Manager2);
			}
			if (instance.Name != null)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "Name", instance.Name, Manager2);
			}
			if (instance.Offset != instance.DefaultOffset)
			{
				// Offset is formatted with the invariant culture, so the decimal separator does
				// not depend on the machine's culture.
				RdlWriterExtensions.WriteDDElementString(writer, "Offset",
					instance.Offset.ToString(System.Globalization.CultureInfo.InvariantCulture), Manager2);
			}
			// The axis ReferenceLine is written only for named axes. The chart-level reference
			// line is written by WriteItemContent2 instead.
			if (instance.Name != null)
			{
				WriteReferenceLine(instance.ReferenceLine, writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes grid lines under the caller's element name when IsDefaultGridLines rejects them.
		/// The Style then goes through WriteNonEmptyValue without a further IsDefaultStyle test.
		/// </summary>
		private void WriteGridLines(GridLines instance, System.Xml.XmlWriter writer, string name)
		{
			if (null == instance) return;
			if (IsDefaultGridLines(instance)) return;
			System.Diagnostics.Debug.Assert(instance != null);
			writer.WriteStartElement(name);
			if (instance.ShowGridLines)
			{
				writer.WriteElementString("ShowGridLines", System.Xml.XmlConvert.ToString(instance.ShowGridLines));
			}
			WriteNonEmptyValue<Style>(writer, instance.Style);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the axis Title element whenever the title exists, even if all its values are
		/// defaults. Position and TextOrientation pass Center and Auto as their default values to
		/// RdlWriterExtensions.Write.
		/// </summary>
		private void WriteChartAxisTitle(ChartAxisTitle instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			writer.WriteStartElement("Title");
			WriteValue(writer, "Caption", instance.Caption, new Predicate<ExpressionInfo>[] { IsNotEmptyExpression });
			RdlWriterExtensions.Write<TitlePosition>(writer, "Position", instance.Position,
				TitlePosition.Center);
			RdlWriterExtensions.Write<AxisTextOrientation>(writer, "TextOrientation", instance.TextOrientation,
				AxisTextOrientation.Auto);
			if (!IsDefaultStyle(instance.Style, (object) instance))
			{
				WriteNonEmptyValue<Style>(writer, instance.Style);
			}
			// Vertical is written only when false and only in the extension namespace, the one
			// ReadChartAxisTitle reads it from.
			if (!instance.Vertical)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "Vertical", System.Xml.XmlConvert.ToString(instance.Vertical), Manager2);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the chart title the same way as WriteChartAxisTitle but without TextOrientation;
		/// the style is judged against the Title defaults.
		/// </summary>
		private void WriteTitle(Title instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			writer.WriteStartElement("Title");
			if (instance.Caption != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Caption", (string) instance.Caption);
			}
			RdlWriterExtensions.Write<TitlePosition>(writer, "Position", instance.Position,
				TitlePosition.Center);
			if (!IsDefaultStyle(instance.Style, (object) instance))
			{
				WriteNonEmptyValue<Style>(writer, instance.Style);
			}
			if (!instance.Vertical)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "Vertical", System.Xml.XmlConvert.ToString(instance.Vertical), Manager2);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes nothing for a null or empty collection. Each grouping writes its dynamic and
		/// static parts, and either part may be omitted.
		/// </summary>
		private void WriteCategoryGroupings(CategoryGroupingCollection instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			if (0 == instance.Count) return;
			writer.WriteStartElement("CategoryGroupings");
			foreach (CategoryGrouping grouping in instance)
			{
				writer.WriteStartElement("CategoryGrouping");
				WriteDynamicCategories(grouping.DynamicCategories, writer, "DynamicCategories");
				WriteStaticMembers(grouping.StaticCategories, writer, "StaticCategories");
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Default means no label, no named grouping and no sort entries; a Grouping object with an
		/// empty Name counts as absent.
		/// </summary>
		private bool IsDefaultDynamicCategories(DynamicCategoriesSeries instance)
		{
			if (instance.Label != ExpressionInfo.EmptyString) return false;
			if ((null != instance.Grouping) && (0 < instance.Grouping.Name.Length)) return false;
			if ((null != instance.Sorting) && (0 < instance.Sorting.Count)) return false;
			return true;
		}

		/// <summary>
		/// Skips default instances entirely. The Sorting surrogate is looked up by name and this
		/// serializer's NamespaceURI, and when none is registered, sorting is left out without an
		/// error.
		/// </summary>
		private void WriteDynamicCategories(DynamicCategoriesSeries instance, System.Xml.XmlWriter writer, string elementName)
		{
			if (null == instance) return;
			if (IsDefaultDynamicCategories(instance)) return;
			writer.WriteStartElement(elementName);
			if (null != instance.Grouping)
			{
				if (0 < instance.Grouping.Name.Length) WriteNonEmptyValue<Grouping>(writer, instance.Grouping);
			}
			if (instance.Label != ExpressionInfo.EmptyString) writer.WriteElementString("Label", (string) instance.Label);
			if (null != instance.Sorting)
			{
				RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate("Sorting", NamespaceURI);
				if (null != surrogate) surrogate.Write(instance.Sorting, writer);
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one StaticMember per entry, always with a Label element: a real label as text and
		/// an empty label as an empty element. The synthetic members added by ReadItemContent2
		/// therefore write out with empty labels.
		/// </summary>
		private void WriteStaticMembers(StaticMemberCollection instance, System.Xml.XmlWriter writer, string elementName)
		{
			if (null == instance) return;
			if (0 == instance.Count) return;
			writer.WriteStartElement(elementName);
			foreach (StaticMember member in instance)
			{
				writer.WriteStartElement("StaticMember");
				if (member.Label != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("Label", (string) member.Label);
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
		/// Writes each series with its data points first. Type and Subtype are compared with the
		/// series' own DefaultType and DefaultSubtype and go into the extension namespace.
		/// ValueAxisName also goes there when it is not null.
		/// </summary>
		private void WriteChartData(ChartSeriesCollection instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			if (0 == instance.Count) return;
			writer.WriteStartElement("ChartData");
			foreach (ChartSeries series in instance)
			{
				writer.WriteStartElement("ChartSeries");
				WriteDataPoints(series.DataPoints, writer);
				if (series.PlotType != ChartSeriesPlotType.Primary)
				{
					writer.WriteElementString("PlotType", series.PlotType.ToString());
				}
				if (series.Type != series.DefaultType)
				{
					RdlWriterExtensions.WriteDDElementString(writer, "Type", series.Type.ToString(), Manager2);
				}
				if (series.Subtype != series.DefaultSubtype)
				{
					RdlWriterExtensions.WriteDDElementString(writer, "Subtype", series.Subtype.ToString(), Manager2);
				}
				if (null != series.ValueAxisName) RdlWriterExtensions.WriteDDElementString(writer, "ValueAxisName", series.ValueAxisName, Manager2);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes data points in collection order. DataValues and Style are handed to surrogates
		/// found by name, and each is skipped if no surrogate is registered.
		/// </summary>
		private void WriteDataPoints(DataPointCollection instance, System.Xml.XmlWriter writer)
		{
			if (null == instance || instance.Count == 0) return;

			writer.WriteStartElement("DataPoints");
			foreach (DataPoint dataPoint in instance)
			{
				writer.WriteStartElement("DataPoint");

				WriteNonEmptyValue<GrapeCity.QuaveRen.PageReportModel.Action>(writer, dataPoint.Action);
				if (dataPoint.DataElementName.Length > 0)
				{
					writer.WriteElementString("DataElementName", dataPoint.DataElementName);
				}
				if (dataPoint.DataElementOutput != DataElementOutput.Output)
				{
					writer.WriteElementString("DataElementOutput", dataPoint.DataElementOutput.ToString());
				}
				WriteDataLabel(dataPoint.DataLabel, writer);
				{
					if ((null != dataPoint.DataValues) && (0 < dataPoint.DataValues.Count))
					{
						RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate("DataValues", NamespaceURI);
						if (null != surrogate) surrogate.Write(dataPoint.DataValues, writer);
					}
				}
				WriteMarker(dataPoint.Marker, writer);
				if (dataPoint.ShowBeginEndMarkersOnly)
				{
					RdlWriterExtensions.WriteDDElementString(writer, "ShowBeginEndMarkersOnly",
						System.Xml.XmlConvert.ToString(dataPoint.ShowBeginEndMarkersOnly), Manager2);
				}
				{
					// The Style surrogate receives the whole DataPoint rather than its Style
					// property.
					RdlSerializer surrogate = Manager2.Surrogates.GetSurrogate("Style", NamespaceURI);
					if (null != surrogate) surrogate.Write(dataPoint, writer);
				}
				
				if (dataPoint.ToolTip != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("ToolTip", (string)dataPoint.ToolTip);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A DataLabel element is written whenever the label object exists, even when all its
		/// values are defaults.
		/// </summary>
		private void WriteDataLabel(DataLabel instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			writer.WriteStartElement("DataLabel");
			if (instance.Position != GrapeCity.QuaveRen.PageReportModel.Position.Auto)
			{
				writer.WriteElementString("Position", instance.Position.ToString());
			}
			if (instance.Rotation.HasValue)
			{
				writer.WriteElementString("Rotation", System.Xml.XmlConvert.ToString(instance.Rotation.Value));
			}
			WriteNonEmptyValue<Style>(writer, instance.Style);
			if (instance.Value != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Value", (string) instance.Value);
			}
			if (instance.Visible)
			{
				writer.WriteElementString("Visible", System.Xml.XmlConvert.ToString(instance.Visible));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A Marker element is written whenever the marker object exists.
		/// </summary>
		private void WriteMarker(Marker instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			writer.WriteStartElement("Marker");
			// Size is left out when it is undefined or its text is exactly 0in. Example: 0in is
			// omitted and 0.1in is written.
			if (!instance.Size.IsUndefined)
				if ((string) instance.Size != "0in")
					writer.WriteElementString("Size", (string) instance.Size);
			WriteNonEmptyValue<Style>(writer, instance.Style);
			if (instance.Type != MarkerType.None)
			{
				writer.WriteElementString("Type", instance.Type.ToString());
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// A default legend is hidden, has UseSmartSettings and InsidePlotArea off, Column layout,
		/// RightCenter position and a style that matches the no-owner defaults.
		/// </summary>
		private bool IsDefaultLegend(Legend instance)
		{
			if (instance.Visible) return false;
			if (instance.UseSmartSettings) return false;
			if (instance.InsidePlotArea) return false;
			if (instance.Layout != LegendLayout.Column) return false;
			if (instance.Position != LegendPosition.RightCenter) return false;
			if (!IsDefaultStyle(instance.Style)) return false;
			return true;
		}

		/// <summary>
		/// Writes the Legend element when IsDefaultLegend rejects the legend; UseSmartSettings goes
		/// into the extension namespace.
		/// </summary>
		private void WriteLegend(Legend legend, System.Xml.XmlWriter writer)
		{
			if (null == legend) return;
			if (IsDefaultLegend(legend)) return;
			writer.WriteStartElement("Legend");
			if (legend.InsidePlotArea)
			{
				writer.WriteElementString("InsidePlotArea", System.Xml.XmlConvert.ToString(legend.InsidePlotArea));
			}
			if (legend.Layout != LegendLayout.Column)
			{
				string layout = legend.Layout.ToString();
				// Under an RDL2008 base, a layout name missing from RDL2008_LegendLayout is
				// written as AutoTable, keeping the output within that list.
				if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_LegendLayout), layout))
				{
					layout = RDL2008_LegendLayout.AutoTable.ToString();
				}
				writer.WriteElementString("Layout", layout);
			}
			if (legend.Position != LegendPosition.RightCenter)
			{
				writer.WriteElementString("Position", legend.Position.ToString());
			}
			WriteNonEmptyValue<Style>(writer, legend.Style);
			if (legend.UseSmartSettings)
			{
				RdlWriterExtensions.WriteDDElementString(writer, "UseSmartSettings", System.Xml.XmlConvert.ToString(legend.UseSmartSettings), Manager2);
			}
			if (legend.Visible)
			{
				writer.WriteElementString("Visible", System.Xml.XmlConvert.ToString(legend.Visible));
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Both styles are checked against the no-owner defaults. If both are default, no PlotArea
		/// element is written; otherwise only the non-default styles are. SeriesLineStyle uses the
		/// named surrogate that ReadPlotArea reads it with.
		/// </summary>
		private void WritePlotArea(PlotArea plotArea, System.Xml.XmlWriter writer)
		{
			if (null == plotArea) return;
			bool styleIsEmpty = IsDefaultStyle(plotArea.Style);
			bool seriesLineStyleIsEmpty = IsDefaultStyle(plotArea.SeriesLineStyle);
			if (styleIsEmpty && seriesLineStyleIsEmpty) return;
			writer.WriteStartElement("PlotArea");
			if (!styleIsEmpty)
				WriteNonEmptyValue<Style>(writer, plotArea.Style);
			if (!seriesLineStyleIsEmpty)
				WriteSurrogateNamed(plotArea.SeriesLineStyle, "SeriesLineStyle", writer);
			writer.WriteEndElement();
		}

		/// <summary>
		/// Same pattern as WriteCategoryGroupings, plus a Style that is written when it does not
		/// match the no-owner defaults.
		/// </summary>
		private void WriteSeriesGroupings(SeriesGroupingCollection instance, System.Xml.XmlWriter writer)
		{
			if (null == instance) return;
			if (0 == instance.Count) return;
			writer.WriteStartElement("SeriesGroupings");
			foreach (SeriesGrouping grouping in instance)
			{
				writer.WriteStartElement("SeriesGrouping");
				WriteDynamicCategories(grouping.DynamicSeries, writer, "DynamicSeries");
				WriteStaticMembers(grouping.StaticSeries, writer, "StaticSeries");
				if (!IsDefaultStyle(grouping.Style))
				{
					WriteNonEmptyValue<Style>(writer, grouping.Style);
				}
				writer.WriteEndElement();
			}
			writer.WriteEndElement();
		}

		/// <summary>
		/// Default means 3D disabled, Orthographic projection, Cube drawing style, Matte shading,
		/// Clustered off, and no Perspective, Inclination, Rotation or WallThickness value.
		/// </summary>
		private bool IsDefaultThreeDProperties(ThreeDProperties instance) {
			if (instance.Enabled) return false;
			if (instance.ProjectionMode != ThreeDPropertiesProjectionMode.Orthographic) return false;
			if (instance.Perspective.HasValue) return false;
			if (instance.Clustered) return false;
			if (instance.DrawingStyle != ThreeDPropertiesDrawingStyle.Cube) return false;
			if (instance.Inclination.HasValue) return false;
			if (instance.Rotation.HasValue) return false;
			if (instance.Shading != ThreeDPropertiesShading.Matte) return false;
			if (instance.WallThickness.HasValue) return false;
			return true;
		}

		/// <summary>
		/// Writes only the non-default 3D properties, in a fixed order.
		/// </summary>
		private void WriteThreeDProperties(ThreeDProperties instance, System.Xml.XmlWriter writer) {
			if (null == instance) return;
			if (IsDefaultThreeDProperties(instance))
				return;
			writer.WriteStartElement("ThreeDProperties");

			if (instance.Clustered)
				writer.WriteElementString("Clustered", System.Xml.XmlConvert.ToString(instance.Clustered));

			if (instance.DrawingStyle != ThreeDPropertiesDrawingStyle.Cube)
				writer.WriteElementString("DrawingStyle", instance.DrawingStyle.ToString());

			if (instance.Enabled)
				writer.WriteElementString("Enabled", System.Xml.XmlConvert.ToString(instance.Enabled));

			if (instance.Inclination.HasValue)
				writer.WriteElementString("Inclination", System.Xml.XmlConvert.ToString(instance.Inclination.Value));

			if (instance.Perspective.HasValue)
				writer.WriteElementString("Perspective", System.Xml.XmlConvert.ToString(instance.Perspective.Value));

			if (instance.ProjectionMode != ThreeDPropertiesProjectionMode.Orthographic)
			{
				string projectionMode = instance.ProjectionMode.ToString();
				// Under an RDL2008 base, a projection name missing from
				// RDL2008_ThreeDPropertiesProjectionMode is written as Oblique. On read,
				// ReadThreeDProperties maps names known only to that list to Orthographic.
				if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_ThreeDPropertiesProjectionMode), projectionMode))
				{
					projectionMode = RDL2008_ThreeDPropertiesProjectionMode.Oblique.ToString();
				}
				writer.WriteElementString("ProjectionMode", projectionMode);
			}

			if (instance.Rotation.HasValue)
				writer.WriteElementString("Rotation", System.Xml.XmlConvert.ToString(instance.Rotation.Value));

			if (instance.Shading != ThreeDPropertiesShading.Matte)
				writer.WriteElementString("Shading", instance.Shading.ToString());

			if (instance.WallThickness.HasValue)
				writer.WriteElementString("WallThickness", System.Xml.XmlConvert.ToString(instance.WallThickness.Value));

			writer.WriteEndElement();
		}

		/// <summary>
		/// Properties is started in the extension namespace, and each Property element and its Name
		/// attribute are placed in the RdlExtension namespace, where ReadProperties looks for them.
		/// An empty name omits the attribute. An empty value leaves the element without text, which
		/// reads back as an empty string.
		/// </summary>
		private void WriteProperties(PropertyCollection properties, System.Xml.XmlWriter writer)
		{
			if (null == properties || properties.Count == 0)
			{
				return;
			}
			else
			{
				RdlWriterExtensions.WriteDDStartElement(writer, "Properties", Manager2);
				foreach (Property p in properties)
				{
					writer.WriteStartElement("Property", Manager2.GetNamespaceUri(
						GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension));

					if (p.Name.Length > 0)
					{
						writer.WriteAttributeString("Name", Manager2.GetNamespaceUri(
							GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension), p.Name);
					}
					if (!p.Value.IsEmptyString)
					{
						writer.WriteString((string) p.Value);
					}
					writer.WriteEndElement();		// </Property>
				}
				writer.WriteEndElement();			// </Properties>
			}
		}

		/// <summary>
		/// Each color is written as the text of a ChartCustomPaletteColor element in the
		/// RdlExtension namespace, in collection order.
		/// </summary>
		private void WriteCustomPaletteColors(CustomPaletteColorsCollection customPaletteColors, XmlWriter writer)
		{
			if (null == customPaletteColors) return;
			if (0 == customPaletteColors.Count) return;
			RdlWriterExtensions.WriteDDStartElement(writer, "ChartCustomPaletteColors", Manager2);
			foreach (ExpressionInfo color in customPaletteColors)
			{
				writer.WriteStartElement("ChartCustomPaletteColor", Manager2.GetNamespaceUri(
					GrapeCity.QuaveRen.Rdl.NamespaceUriIdentifier.RdlExtension));
				writer.WriteString((string) color);
				writer.WriteEndElement();
			}
			writer.WriteEndElement();               // </ChartCustomPaletteColors>
		}

		/// <summary>
		/// Writes the extension-namespace ReferenceLine element only when IsReferenceLineDefault
		/// rejects it. Its style is judged against the ReferenceLine defaults, a DarkGray Dotted
		/// 0.25pt border.
		/// </summary>
		private void WriteReferenceLine(ReferenceLine instance, System.Xml.XmlWriter writer)
		{
			if (instance == null) return;
			if (IsReferenceLineDefault(instance)) return;

			RdlWriterExtensions.WriteDDStartElement(writer, "ReferenceLine", Manager2);
			if (instance.Value != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Value", (string)instance.Value);
			}
			if (!this.IsDefaultStyle(instance.Style, instance))
			{
				WriteNonEmptyValue<Style>(writer, instance.Style);
			}

			if (string.IsNullOrEmpty(instance.LegendLabel) == false)
			{
				writer.WriteElementString("LegendLabel", instance.LegendLabel);
			}
			writer.WriteEndElement();               // </ReferenceLine>
		}

		/// <summary>
		/// Default means an empty Value, no LegendLabel and a style that matches the ReferenceLine
		/// defaults.
		/// </summary>
		private bool IsReferenceLineDefault(ReferenceLine instance)
		{
			if (instance.Value != ExpressionInfo.EmptyString) return false;
			if (string.IsNullOrEmpty(instance.LegendLabel) == false) return false;
			if (!this.IsDefaultStyle(instance.Style, instance)) return false;

			return true;
		}

		/// <summary>
		/// Maps Left to Default and Right to Opposite, the inverse of ReadAxisLocation. Any other
		/// value throws ArgumentOutOfRangeException naming axis.
		/// </summary>
		private string AxisLocationToString(
			GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation instance)
		{
			switch (instance)
			{
				case GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation.Left:
					return "Default";
				case GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation.Right:
					return "Opposite";
			}
			throw new System.ArgumentOutOfRangeException("axis");
		}

		/// <summary>
		/// Reads Default or Opposite in any letter case; for example, opposite gives Right. The
		/// reader position is taken before ReadString, so an error points at the element. Any other
		/// text is reported and, if the validator returns, defaultValue is kept.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation ReadAxisLocation
		(NamespaceMappingXmlReader reader, GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation defaultValue)
		{
			int lineNumber = reader.LineNumber;
			int linePosition = reader.LinePosition;
			string axisLocation = reader.ReadString();
			if (string.Equals("Default", axisLocation, StringComparison.InvariantCultureIgnoreCase))
			{
				return GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation.Left;
			}
			else if (string.Equals("Opposite", axisLocation, StringComparison.InvariantCultureIgnoreCase))
			{
				return GrapeCity.QuaveRen.PageReportModel.Axis.AxisLocation.Right;
			}
			else
			{
				ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, lineNumber, linePosition);
				return defaultValue;
			}
		}

		#region RDL2008 New

		/// <summary>
		/// Reads an axis Title. Vertical counts only from the extension namespace, matching what
		/// WriteChartAxisTitle writes.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.ChartAxisTitle ReadChartAxisTitle(NamespaceMappingXmlReader reader)
		{
			return this.ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.ChartAxisTitle>(reader, new GrapeCity.QuaveRen.PageReportModel.ChartAxisTitle(), (GrapeCity.QuaveRen.PageReportModel.ChartAxisTitle title, NamespaceMappingXmlReader titleReader, ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Chart> serializer) =>
			{
				switch (titleReader.LocalName)
				{
					case "Caption":
						title.Caption = ReadExpression(titleReader);
						break;
					case "Position":
						title.Position = RdlReaderExtensions.ReadEnum<GrapeCity.QuaveRen.PageReportModel.TitlePosition>(titleReader, title.Position, false);
						break;
					case "TextOrientation":
						title.TextOrientation = RdlReaderExtensions.ReadEnum<AxisTextOrientation>(titleReader, title.TextOrientation, false);
						break;
					case "Style":
						title.Style = (Style)serializer.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Style>(titleReader);
						break;
					case "Vertical":
						if (titleReader.IsDDRdlExtensionNamespace() == false)
							return false;
						title.Vertical = titleReader.ReadBool();
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Reads the chart Title the same way as ReadChartAxisTitle, but without TextOrientation.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.Title ReadTitle(NamespaceMappingXmlReader reader)
		{
			return this.ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.Title>(reader, new GrapeCity.QuaveRen.PageReportModel.Title(), (GrapeCity.QuaveRen.PageReportModel.Title title, NamespaceMappingXmlReader titleReader, ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Chart> serializer) =>
			{
				switch (titleReader.LocalName)
				{
					case "Caption":
						title.Caption = ReadExpression(titleReader);
						break;
					case "Position":
						title.Position = RdlReaderExtensions.ReadEnum<TitlePosition>(titleReader, title.Position, false);
						break;
					case "Style":
						title.Style = (Style)serializer.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Style>(titleReader);
						break;
					case "Vertical":
						if (titleReader.IsDDRdlExtensionNamespace() == false)
							return false;
						title.Vertical = titleReader.ReadBool();
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// LegendLabel is kept as plain text, while Value is parsed as a Variant expression.
		/// </summary>
		private GrapeCity.QuaveRen.PageReportModel.ReferenceLine ReadReferenceLine(NamespaceMappingXmlReader reader)
		{
			return this.ReadAttributesAndChildren<GrapeCity.QuaveRen.PageReportModel.ReferenceLine>(reader, new GrapeCity.QuaveRen.PageReportModel.ReferenceLine(), (GrapeCity.QuaveRen.PageReportModel.ReferenceLine line, NamespaceMappingXmlReader lineReader, ReportElementSerializer<GrapeCity.QuaveRen.PageReportModel.Chart> serializer) =>
			{
				switch (lineReader.LocalName)
				{
					case "LegendLabel":
						line.LegendLabel = lineReader.ReadString();
						break;
					case "Style":
						line.Style = (GrapeCity.QuaveRen.PageReportModel.Style)serializer.ReadSurrogate<GrapeCity.QuaveRen.PageReportModel.Style>(lineReader);
						break;
					case "Value":
						line.Value = ExpressionInfo.Parse(lineReader.ReadString(), ExpressionResultType.Variant);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}
		#endregion RDL2008 New

		#region Helper classes
		/// <summary>
		/// Chart type names allowed by the RDL2008 schema. Only the names matter here, since
		/// ReadEnumeration checks them with Enum.IsDefined on strings.
		/// </summary>
		private enum RDL2008_ChartType
		{
			Column	= 0,
			Bar		= 1,
			Line	= 2,
			Shape	= 3,
			Scatter	= 4,
			Area	= 5,
			Range	= 6,
			Polar	= 7,
		}
		/// <summary>
		/// Used as T0 for Subtype: under an RDL2008 base, a name listed here that ChartSubtype
		/// lacks reads as Plain.
		/// </summary>
		private enum RDL2008_ChartSubtype
		{
			Plain					= 0,
			Stacked					= 1,
			PercentStacked			= 2,
			Smooth					= 3,
			Stepped					= 4,
			Pie						= 5,
			ExplodedPie				= 6,
			Doughnut				= 7,
			ExplodedDoughnut		= 8,
			Funnel					= 9,
			Pyramid					= 10,
			Bubble					= 11,
			Candlestick				= 12,
			Stock					= 13,
			Bar						= 14,
			Column					= 15,
			BoxPlot					= 16,
			ErrorBar				= 17,
			Radar					= 18,
		}
		private enum RDL2008_ChartPalette
		{
			Default					= 0,
			EarthTones				= 1,
			Excel					= 2,
			GrayScale				= 3,
			Light					= 4,
			Pastel					= 5,
			SemiTransparent			= 6,
			Berry					= 7,
			Chocolate				= 8,
			Fire					= 9,
			SeaGreen				= 10,
			BrightPastel			= 11,
			Custom					= 12,
		}
		private enum RDL2008_DataLabelPosition
		{
			Auto					= 0,
			Top						= 1,
			TopLeft					= 2,
			TopRight				= 3,
			Left					= 4,
			Center					= 5,
			Right					= 6,
			BottomRight				= 7,
			Bottom					= 8,
			BottomLeft				= 9,
			Outside					= 10,
		}
		/// <summary>
		/// Also used by WriteThreeDProperties, which writes Oblique for projection names missing
		/// from this list.
		/// </summary>
		private enum RDL2008_ThreeDPropertiesProjectionMode
		{
			Oblique = 0,
			Perspective = 1,
		}
		private enum RDL2008_MarkerType
		{
			None = 0,
			Square = 1,
			Circle = 2,
			Diamond = 3,
			Triangle = 4,
			Cross = 5,
			Star4 = 6,
			Star5 = 7,
			Star6 = 8,
			Star10 = 9,
			Auto = 10,
		}
		/// <summary>
		/// Also used by WriteLegend, which writes AutoTable for layout names missing from this
		/// list.
		/// </summary>
		private enum RDL2008_LegendLayout
		{
			AutoTable = 0,
			Column = 1,
			Row = 2,
			WideTable = 3,
			TallTable = 4,
		}
		#endregion Helper classes
	}
}
