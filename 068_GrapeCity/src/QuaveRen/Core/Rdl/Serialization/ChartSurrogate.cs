/*
 * Reads and writes the Chart report item of a report definition in XML, holding both the model
 * built on read and the markup emitted on write. On read, ReadContent hands each child element to
 * ReadChartProperty, which dispatches by namespace and local name to nested readers built on
 * ReadElement and ReadElements; each callback returns true when it consumed the element and false
 * to leave it unhandled. After the children are read, ReadContent adds a series grouping of
 * empty-labeled static members when none has static series, then SetLegacyValueAxis turns the
 * single ValueAxis into an entry of ChartValueAxes named "Y1". On write, WriteContent emits
 * elements in a fixed order, dropping values equal to defaults through the IsDefault predicates
 * and placing extension values under the "dd" prefix. When the base schema is RDL 2008, many
 * writers register errors, yet they still write their element.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using System.Linq;
using GrapeCity.QuaveRen.Rdl;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	/// <summary>
	/// Serializer for Chart elements, built on a context obtained from Fork2005 and registered for
	/// the element name "Chart"; its private readers are reached through casts of the surrogate
	/// argument back to this type.
	/// </summary>
	internal sealed class ChartSurrogate : ElementSurrogate<Chart>
	{
		/// <summary>
		/// Palette names known to the RDL 2008 schema; ReadReportEnum uses it to recognise a 2008
		/// value that ChartPalette lacks, and WriteContent checks the written palette against it.
		/// </summary>
		private enum RDL2008_ChartPalette
		{
			Default = 0,
			EarthTones = 1,
			Excel = 2,
			GrayScale = 3,
			Light = 4,
			Pastel = 5,
			SemiTransparent = 6,
			Berry = 7,
			Chocolate = 8,
			Fire = 9,
			SeaGreen = 10,
			BrightPastel = 11,
			Custom = 12,
		}

		/// <summary>
		/// Subtype names known to the RDL 2008 schema, consulted only by name through
		/// ReadReportEnum when reading Subtype.
		/// </summary>
		private enum RDL2008_ChartSubtype
		{
			Plain = 0,
			Stacked = 1,
			PercentStacked = 2,
			Smooth = 3,
			Stepped = 4,
			Pie = 5,
			ExplodedPie = 6,
			Doughnut = 7,
			ExplodedDoughnut = 8,
			Funnel = 9,
			Pyramid = 10,
			Bubble = 11,
			Candlestick = 12,
			Stock = 13,
			Bar = 14,
			Column = 15,
			BoxPlot = 16,
			ErrorBar = 17,
			Radar = 18,
		}

		/// <summary>
		/// Chart type names known to the RDL 2008 schema, consulted only by name when reading Type.
		/// </summary>
		private enum RDL2008_ChartType
		{
			Column = 0,
			Bar = 1,
			Line = 2,
			Shape = 3,
			Scatter = 4,
			Area = 5,
			Range = 6,
			Polar = 7,
		}

		/// <summary>
		/// Data label position names known to the RDL 2008 schema, consulted when reading DataLabel
		/// Position.
		/// </summary>
		private enum RDL2008_DataLabelPosition
		{
			Auto = 0,
			Top = 1,
			TopLeft = 2,
			TopRight = 3,
			Left = 4,
			Center = 5,
			Right = 6,
			BottomRight = 7,
			Bottom = 8,
			BottomLeft = 9,
			Outside = 10,
		}

		/// <summary>
		/// Legend layout names known to the RDL 2008 schema; reading falls back to Column for a
		/// 2008-only name, and writing replaces a layout missing here with AutoTable.
		/// </summary>
		private enum RDL2008_LegendLayout
		{
			AutoTable = 0,
			Column = 1,
			Row = 2,
			WideTable = 3,
			TallTable = 4,
		}

		/// <summary>
		/// Marker type names known to the RDL 2008 schema, consulted when reading Marker Type.
		/// </summary>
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
		/// Projection mode names known to the RDL 2008 schema; WriteThreeDProperties replaces any
		/// other projection mode with Oblique when the base is 2008.
		/// </summary>
		private enum RDL2008_ThreeDPropertiesProjectionMode
		{
			Oblique = 0,
			Perspective = 1,
		}

		public ChartSurrogate(SerializationContext manager)
			: base(manager.Fork2005(), "Chart")
		{
		}

		/// <summary>
		/// Fills a Chart from its element, then normalises series groupings and value axes so later
		/// code always finds at least one entry in ChartValueAxes whenever the element had
		/// children.
		/// </summary>
		protected override void ReadContent(XmlElementReader reader, Chart chart)
		{
			// Clearing first means a Chart reused for a second read does not keep axes from the
			// first; SetLegacyValueAxis depends on the list being empty when no ChartAreas element
			// was read.
			var axes = chart.ChartValueAxes;
			axes.Clear();
			// An empty Chart element returns here, so neither the synthesized series grouping nor
			// the legacy axis conversion is applied to it.
			if (reader.IsEmptyElement) return;
			// ReadChartProperty handles each child element; ReadAtomic is passed as the second
			// callback.
			ReadElement(reader, chart, ReadChartProperty, ReadAtomic);
			// Looks for any series grouping that already carries at least one static series
			// member; the search stops at the first one.
			var statSeriesExists = false;
			foreach (SeriesGrouping seriesGroup in chart.SeriesGroupings)
			{
				if (seriesGroup.StaticSeries != null && seriesGroup.StaticSeries.Count > 0)
				{
					statSeriesExists = true;
					break;
				}
			}
			// Only when no grouping has static series and there is chart data. Example: three
			// ChartSeries and no StaticSeries give one new SeriesGrouping holding three
			// StaticMember entries, each labeled with the empty string, one per series.
			if (!statSeriesExists && chart.ChartData.Count > 0)
			{
				SeriesGrouping seriesGrouping = new SeriesGrouping();
				for (var index = 0; index < chart.ChartData.Count; index++)
				{
					StaticMember staticMember = new StaticMember();
					staticMember.Label = ExpressionInfo.EmptyString;
					seriesGrouping.StaticSeries.Add(staticMember);
				}
				chart.SeriesGroupings.Add(seriesGrouping);
			}

			Context.RegisterVerbose("End Chart surrogate OnRead");

			// Must run after all children are read, because it copies ReferenceLine, ValueAxis,
			// Type and Subtype, all of which the child readers set.
			SetLegacyValueAxis(chart);
		}

		/// <summary>
		/// Child dispatcher for Chart; returns true when the element was consumed and false to
		/// leave it as unrecognised.
		/// </summary>
		private static bool ReadChartProperty(Chart chart, XmlElementReader reader, ElementSerializer<Chart> surr)
		{
			// Properties shared by all report items are tried first; the chart-specific switches
			// run only if that helper declines the element.
			var readSucceeded = ReadReportItemProperty(chart, reader, surr);
			if (readSucceeded) return true;

			// The same local name can mean different things by namespace: ChartPalette in the
			// extension namespace is kept as a raw string, while Palette in the default namespace
			// is parsed into the ChartPalette enum.
			var isExtensionNamespace = surr.Context.IsDDRdlExtensionNamespace(reader.NamespaceURI);
			var localName = reader.LocalName;

			if (isExtensionNamespace)
			{
				switch (localName)
				{
					case "Properties":
						// The method is static, so the surrogate argument is cast back to
						// ChartSurrogate to reach the private readers of this instance.
						chart.Properties.AddRange(((ChartSurrogate)surr).ReadProperties(reader));
						break;
					case "ChartCustomPaletteColors":
						chart.ChartCustomPaletteColors.AddRange(((ChartSurrogate)surr).ReadCustomPaletteColorsCollection(reader));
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
						// Axes read here make ChartValueAxes non-empty, which makes
						// SetLegacyValueAxis leave the chart untouched.
						chart.ChartValueAxes.AddRange(((ChartSurrogate)surr).ReadChartAreas(reader));
						break;
					default:
						return false;
				}
				return true;
			}

			switch (localName)
			{
				// Action is declined here; returning false gives it the same outcome as an unknown
				// element.
				case "Action":
					return false;
				case "CategoryAxis":
					chart.CategoryAxis = ((ChartSurrogate)surr).ReadValueCategoryAxis(reader);
					break;
				case "CategoryGroupings":
					chart.CategoryGroupings.AddRange(((ChartSurrogate)surr).ReadCategoryGroupings(reader));
					break;
				case "ChartData":
					chart.ChartData.AddRange(((ChartSurrogate)surr).ReadChartMembers(reader));
					break;
				case "ChartElementOutput":
					// The current value is passed as the fallback for ReadEnum.
					chart.ChartElementOutput = EnumReader.ReadEnum(reader, chart.ChartElementOutput, false);
					break;
				case "DataSetName":
					chart.DataSetName = reader.ReadString();
					break;
				case "Filters":
					chart.Filters.AddRange(surr.ReadWithSurrogate<IList<Filter>>("Filters", reader));
					break;
				case "KeepTogether":
					chart.KeepTogether = EnumReader.Read(reader, chart.KeepTogether);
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
					chart.PageBreakAtEnd = EnumReader.Read(reader, chart.PageBreakAtEnd);
					break;
				case "PageBreakAtStart":
					chart.PageBreakAtStart = EnumReader.Read(reader, chart.PageBreakAtStart);
					break;
				case "Palette":
					// Palette goes through ReadReportEnum, which accepts RDL 2008 names that the
					// ChartPalette enum does not define.
					chart.Palette = ReadReportEnum<RDL2008_ChartPalette, ChartPalette>(surr, reader, chart.Palette, ChartPalette.Default);
					break;
				case "PlotArea":
					chart.PlotArea = ((ChartSurrogate)surr).ReadPlotArea(reader);
					break;
				case "PointWidth":
					// PointWidth accepts integers from 0 up to int.MaxValue.
					chart.PointWidth = EnumReader.ReadNullableInt(reader, 0, int.MaxValue);
					break;
				case "SeriesGroupings":
					chart.SeriesGroupings.AddRange(((ChartSurrogate)surr).ReadSeriesGroupings(reader));
					break;
				case "Subtype":
					// Plain is the value used for a name known only to the 2008 subtype list; the
					// current subtype is kept when parsing fails.
					chart.Subtype = ReadReportEnum<RDL2008_ChartSubtype, ChartSubtype>(surr, reader, ChartSubtype.Plain, chart.Subtype);
					break;
				case "ThreeDProperties":
					chart.ThreeDProperties = ((ChartSurrogate)surr).ReadThreeDProperties(reader);
					break;
				case "Title":
					chart.Title = ((ChartSurrogate)surr).ReadTitleNoSchema(reader);
					break;
				case "Type":
					// Column is the value used for a chart type name known only to the 2008 list;
					// the current type is kept when parsing fails.
					chart.Type = ReadReportEnum<RDL2008_ChartType, ChartType>(surr, reader, ChartType.Column, chart.Type);
					break;
				case "ValueAxis":
					chart.ValueAxis = ((ChartSurrogate)surr).ReadValueCategoryAxis(reader);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Reads element text into TEnum. With a 2008 base, a name that TEnum does not define but
		/// TDefEnumVal does returns defFor2008 without error. Otherwise Enum.Parse, case-sensitive,
		/// decides; failure reports an invalid data type and returns def. Example: for a 2008
		/// document whose text is defined only in the 2008 list, defFor2008 comes back; for text in
		/// neither list, an error is registered and def comes back.
		/// </summary>
		private static TEnum ReadReportEnum<TDefEnumVal, TEnum>(ElementSerializer<Chart> surr,
			XmlElementReader reader, TEnum defFor2008, TEnum def) where TEnum : struct
		{
			var val = reader.ReadString();
			if (surr.IsBaseRdl2008)
			{
				if (!Enum.IsDefined(typeof(TEnum), val) && Enum.IsDefined(typeof(TDefEnumVal), val))
				{
					return defFor2008;
				}
			}
			// Line and position are captured after the text has been read, and are used only in
			// the error report.
			var line = reader.LineNumber;
			var pos = reader.LinePosition;
			var name = reader.LocalName;
			try
			{
				// Enum.Parse also accepts numeric text, so a digit string yields that numeric
				// value; empty or unknown text raises ArgumentException and goes to the catch.
				return (TEnum)Enum.Parse(typeof(TEnum), val);
			}
			catch (ArgumentException)
			{
				ValueValidator.ProcessInvalidDataTypeError(name, line, pos);
			}
			return def;
		}

		/// <summary>
		/// Converts the older single value axis into the multi-axis form. It applies only when no
		/// ChartAreas were read, and names the axis "Y1".
		/// </summary>
		private static void SetLegacyValueAxis(Chart chart)
		{
			if (chart.ChartValueAxes.Count > 0) return;

			// The Axis object is moved, not copied: it receives the chart-level reference line and
			// the name "Y1", then becomes the only entry of ChartValueAxes.
			Axis axis = chart.ValueAxis.Axis;
			axis.ReferenceLine = chart.ReferenceLine;
			axis.Name = "Y1";
			// Every series is pointed at the "Y1" axis and takes the chart-level Type and Subtype,
			// so series-level settings from the file are replaced here.
			foreach (ChartSeries series in chart.ChartData)
			{
				series.ValueAxisName = "Y1";
				series.Type = chart.Type;
				series.Subtype = chart.Subtype;
			}
			// The chart-level ValueAxis and ReferenceLine are reset to fresh objects, so their
			// content now lives only in the moved axis.
			chart.ValueAxis = new ValueCategoryAxis();
			chart.ReferenceLine = new ReferenceLine();
			chart.ChartValueAxes.Add(new ValueCategoryAxis() { Axis = axis });
		}

		/// <summary>
		/// Scans the children of ChartAreas and returns the axes produced by the first ChartArea
		/// child. Other child elements only log a warning, and reaching the closing ChartAreas tag,
		/// or the end of input, yields an empty array.
		/// </summary>
		private IEnumerable<ValueCategoryAxis> ReadChartAreas(XmlElementReader reader)
		{
			var name = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case System.Xml.XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "ChartArea":
								// Returns as soon as the first ChartArea has been read, so
								// scanning of ChartAreas ends here.
								return this.ReadChartArea(reader);

							default:
								Context.RegisterWarning("Unexpected node for ChartAreas: {0},", reader.LocalName);
								break;
						}

						continue;

					// Only the end tag carrying the same local name as the starting element ends
					// the scan; other end tags are passed over.
					case System.Xml.XmlNodeType.EndElement:
						if (reader.LocalName == name)
						{
							return new ValueCategoryAxis[] { };
						}

						break;
				}
			}

			return new ValueCategoryAxis[] { };
		}

		/// <summary>
		/// Scans a ChartArea and returns the axes of its first ChartValueAxes child; other children
		/// log a warning, and the closing ChartArea tag yields an empty array.
		/// </summary>
		private IEnumerable<ValueCategoryAxis> ReadChartArea(XmlElementReader reader)
		{
			string name = reader.LocalName;
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case System.Xml.XmlNodeType.Element:

						switch (reader.LocalName)
						{
							case "ChartValueAxes":
								return this.ReadChartValueAxes(reader);

							default:
								Context.RegisterWarning("Unexpected node for ChartArea: {0},", reader.LocalName);
								break;
						}
						break;

					case System.Xml.XmlNodeType.EndElement:
						if (reader.LocalName == name)
						{
							return new ValueCategoryAxis[] { };
						}
						break;
				}
			}

			return new ValueCategoryAxis[] { };
		}

		/// <summary>
		/// Reads each ChartAxis child of ChartValueAxes through ReadValueCategoryAxis into a new
		/// list.
		/// </summary>
		private IEnumerable<ValueCategoryAxis> ReadChartValueAxes(XmlElementReader reader)
		{
			return this.ReadChildElements(reader, new List<ValueCategoryAxis>(), "ChartAxis",
				(r, s) => ((ChartSurrogate)s).ReadValueCategoryAxis(r), false);
		}

		/// <summary>
		/// Builds a ValueCategoryAxis whose only recognised child is Axis; any other child is
		/// declined.
		/// </summary>
		private ValueCategoryAxis ReadValueCategoryAxis(XmlElementReader reader)
		{
			return ReadElement(reader, new ValueCategoryAxis(), (axis, r, surr) =>
			{
				if (r.LocalName == "Axis")
				{
					axis.Axis = ((ChartSurrogate)surr).ReadAxis(r);
					return true;
				}
				return false;
			}, null);
		}

		/// <summary>
		/// Builds an Axis. Extension-namespace children carry the chart-specific settings (EndCap,
		/// orientation, location, name, offset, reference line), while default-namespace children
		/// carry the standard axis settings.
		/// </summary>
		private Axis ReadAxis(XmlElementReader reader)
		{
			return ReadElement(reader, new Axis(), (axis, r, surr) =>
			{
				if (surr.Context.IsDDRdlExtensionNamespace(r.NamespaceURI))
				{
					switch (r.LocalName)
					{
						case "EndCap":
							axis.EndCap = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.String);
							break;
						case "AngledLabels":
							// The boolean AngledLabels maps to Angled or Auto; when both it and
							// LabelsTextOrientation appear, whichever comes later decides.
							axis.LabelsTextOrientation = r.ReadBool() ? AxisLabelOrientation.Angled : AxisLabelOrientation.Auto;
							break;
						case "LabelsTextOrientation":
							axis.LabelsTextOrientation = EnumReader.ReadEnum(r, axis.LabelsTextOrientation, false);
							break;
						case "Location":
							// Location text is mapped by ReadLocationNoSchema, and the current
							// location is kept when the text is not recognised.
							axis.Location = ((ChartSurrogate)surr).ReadLocationNoSchema(r, axis.Location);
							break;
						case "Name":
							axis.Name = r.ReadString();
							break;
						case "Offset":
							// Offset is read as a length, with the current offset as the fallback.
							axis.Offset = EnumReader.ReadLength(r, axis.Offset);
							break;
						case "ReferenceLine":
							axis.ReferenceLine = ((ChartSurrogate)surr).ReadReferenceLine(r);
							break;
						default:
							return false;
					}
					return true;
				}

				switch (r.LocalName)
				{
					case "CrossAt":
						// CrossAt, MajorInterval, Max, Min and MinorInterval are all parsed as
						// Variant expressions, so they may hold constants or expressions.
						axis.CrossAt = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
						break;
					case "Interlaced":
						axis.Interlaced = EnumReader.Read(r, axis.Interlaced);
						break;
					case "LogScale":
						axis.LogScale = EnumReader.Read(r, axis.LogScale);
						break;
					case "MajorGridLines":
						axis.MajorGridLines = ((ChartSurrogate)surr).ReadGridLines(r);
						break;
					case "MajorInterval":
						axis.MajorInterval = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
						break;
					case "MajorTickMarks":
						axis.MajorTickMarks = EnumReader.ReadEnum(r, axis.MajorTickMarks, false);
						break;
					case "Margin":
						axis.Margin = EnumReader.Read(r, axis.Margin);
						break;
					case "Max":
						axis.Max = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
						break;
					case "Min":
						axis.Min = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
						break;
					case "MinorGridLines":
						axis.MinorGridLines = ((ChartSurrogate)surr).ReadGridLines(r);
						break;
					case "MinorInterval":
						axis.MinorInterval = ExpressionInfo.Parse(r.ReadString(), ExpressionResultType.Variant);
						break;
					case "MinorTickMarks":
						axis.MinorTickMarks = EnumReader.ReadEnum(r, axis.MinorTickMarks, false);
						break;
					case "Reverse":
						axis.Reverse = EnumReader.Read(r, axis.Reverse);
						break;
					case "Scalar":
						axis.Scalar = EnumReader.Read(r, axis.Scalar);
						break;
					case "Style":
						axis.Style = surr.ReadElement<Style>(r);
						break;
					case "Title":
						axis.Title = ((ChartSurrogate)surr).ReadTitle(r);
						break;
					case "Visible":
						axis.Visible = EnumReader.Read(r, axis.Visible);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Builds GridLines from ShowGridLines and Style children.
		/// </summary>
		private GridLines ReadGridLines(XmlElementReader reader)
		{
			return ReadElement(reader, new GridLines(), (lines, r, surr) =>
			{
				switch (r.LocalName)
				{
					case "ShowGridLines":
						lines.ShowGridLines = EnumReader.Read(r, lines.ShowGridLines);
						break;
					case "Style":
						lines.Style = surr.ReadElement<Style>(r);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Reads each CategoryGrouping child into a collection, with each grouping holding dynamic
		/// categories, static categories or both.
		/// </summary>
		private ICollection<CategoryGrouping> ReadCategoryGroupings(XmlElementReader reader)
		{
			return
				ReadElements(reader, new CategoryGroupingCollection(), "CategoryGrouping", (grouping, r, surr) =>
				{
					switch (r.LocalName)
					{
						case "DynamicCategories":
							// Dynamic categories share their reader with dynamic series, because
							// both use the same DynamicCategoriesSeries model.
							grouping.DynamicCategories = ((ChartSurrogate)surr).ReadDynamicCategoriesSeries(r);
							break;
						case "StaticCategories":
							grouping.StaticCategories.AddRange(((ChartSurrogate)surr).ReadStaticMembers(r));
							break;
						default:
							return false;
					}
					return true;
				}, null, false);
		}

		/// <summary>
		/// Builds a DynamicCategoriesSeries from Grouping, Sorting and Label; it is used for both
		/// DynamicCategories and DynamicSeries.
		/// </summary>
		private DynamicCategoriesSeries ReadDynamicCategoriesSeries(XmlElementReader reader)
		{
			return ReadElement(reader, new DynamicCategoriesSeries(), (series, r, surr) =>
			{
				switch (r.LocalName)
				{
					case "Grouping":
						series.Grouping = surr.ReadElement<Grouping>(r);
						break;
					case "Sorting":
						// Sorting entries are appended, so several Sorting elements accumulate.
						series.Sorting.AddRange(surr.ReadWithSurrogate<SortByCollection>("Sorting", r));
						break;
					case "Label":
						series.Label = ReadCData(r);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Reads each StaticMember child, whose only recognised child is Label.
		/// </summary>
		private ICollection<StaticMember> ReadStaticMembers(XmlElementReader reader)
		{
			return ReadElements(reader, new StaticMemberCollection(), "StaticMember", (member, r, s) =>
			{
				if (r.LocalName == "Label")
				{
					member.Label = ReadCData(r);
					return true;
				}
				return false;
			}, null, false);
		}

		/// <summary>
		/// Reads each ChartSeries child. Extension-namespace children set the series axis name,
		/// type and subtype; default-namespace children set data points and plot type.
		/// </summary>
		private ICollection<ChartSeries> ReadChartMembers(XmlElementReader reader)
		{
			return ReadElements(reader, new ChartSeriesCollection(), "ChartSeries", (series, r, surr) =>
			{
				if (surr.Context.IsDDRdlExtensionNamespace(r.NamespaceURI))
				{
					switch (r.LocalName)
					{
						case "ValueAxisName":
							series.ValueAxisName = r.ReadString();
							break;
						case "Type":
							series.Type = EnumReader.ReadEnum(r, series.Type, false);
							break;
						case "Subtype":
							series.Subtype = EnumReader.ReadEnum(r, series.Subtype, false);
							break;
						default:
							return false;
					}
					return true;
				}

				switch (r.LocalName)
				{
					case "DataPoints":
						series.DataPoints.AddRange(((ChartSurrogate)surr).ReadChartMemberDataPoints(r));
						break;
					case "PlotType":
						series.PlotType = EnumReader.ReadEnum(r, series.PlotType, false);
						break;
					default:
						return false;
				}
				return true;
			}, null, true);
		}

		/// <summary>
		/// Reads each DataPoint child. A point whose file gives no Style element leaves with its
		/// default border color set to the empty expression.
		/// </summary>
		private ICollection<DataPoint> ReadChartMemberDataPoints(XmlElementReader reader)
		{
			return this.ReadChildElements(reader, new DataPointCollection(), "DataPoint",
				(reader2, surr2) =>
				{
					// Set by the callback when a Style child is met, and checked after the whole
					// DataPoint has been read.
					bool styleElementExists = false;
					var destination = surr2.ReadElement(reader2, new DataPoint(), (dataPoint, r, surr) =>
					{
						var localName = r.LocalName;
						switch (localName)
						{
							case "Action":
								dataPoint.Action = surr.ReadElement<Action>(r);
								break;
							case "DataElementName":
								dataPoint.DataElementName = r.ReadString();
								break;
							case "DataElementOutput":
								dataPoint.DataElementOutput = EnumReader.ReadEnum(r, dataPoint.DataElementOutput, false);
								break;
							case "DataLabel":
								dataPoint.DataLabel = ((ChartSurrogate)surr).ReadDataLabel(r);
								break;
							case "DataValues":
								dataPoint.DataValues.AddRange(surr.ReadWithSurrogate<DataValueCollection>("DataValues", reader));
								break;
							case "Marker":
								dataPoint.Marker = ((ChartSurrogate)surr).ReadMarker(r);
								break;
							case "Style":
								styleElementExists = true;
								// The Style surrogate is looked up by the context namespace at
								// read time; when none is registered, the Style element is not
								// applied.
								var surrogate = this.Context.Surrogates.GetSurrogate("Style", this.Context.NamespaceUri);
								if (surrogate != null)
								{
									var style = surrogate.Read(r) as Style;
									var netStyleSurrogate = surrogate as StyleSurrogate;
									// When the style surrogate reports that the default border
									// color was missing, the default border color is set to the
									// empty expression, matching the outcome for points with no
									// Style element.
									if (netStyleSurrogate != null && netStyleSurrogate.DefaultBorderColorMissing) style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
									dataPoint.Style = style;
								}
								break;
							case "ToolTip":
								dataPoint.ToolTip = ReadCData(r);
								break;
							case "ShowBeginEndMarkersOnly":
								// Only accepted from the extension namespace; the same name in any
								// other namespace is declined.
								if (!EnumReader.IsDDRdlExtensionNamespace(r))
									return false;
								dataPoint.ShowBeginEndMarkersOnly = r.ReadBool();
								break;
							default:
								return false;
						}
						return true;
					}, null);
					// Without a Style child, the point keeps its default style object but with an
					// empty default border color.
					if (!styleElementExists) destination.Style.BorderColor.Default = ExpressionInfo.FromString(string.Empty);
					return destination;
				}, false);
		}

		/// <summary>
		/// Builds a DataLabel; Position uses the 2008 fallback rule, and Rotation accepts any int
		/// or stays null.
		/// </summary>
		private DataLabel ReadDataLabel(XmlElementReader reader)
		{
			return ReadElement(reader, new DataLabel(), (dataLabel, r, surr) =>
			{
				var name = r.LocalName;
				switch (name)
				{
					case "Position":
						// Auto is used for a position name known only to the 2008 list; the
						// current position is kept on a parse failure.
						dataLabel.Position = ReadReportEnum<RDL2008_DataLabelPosition, Position>(surr, r, Position.Auto, dataLabel.Position);
						break;
					case "Rotation":
						dataLabel.Rotation = EnumReader.ReadNullableInt(r, int.MinValue, int.MaxValue);
						break;
					case "Style":
						dataLabel.Style = surr.ReadElement<Style>(r);
						break;
					case "Value":
						dataLabel.Value = ReadCData(r);
						break;
					case "Visible":
						dataLabel.Visible = EnumReader.Read(r, dataLabel.Visible);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Builds a Marker from Size, Style and Type children.
		/// </summary>
		private Marker ReadMarker(XmlElementReader reader)
		{
			return ReadElement(reader, new Marker(), (marker, r, surr) =>
			{
				var name = r.LocalName;
				switch (name)
				{
					case "Size":
						// Marker size is read with the bounds 0 and 160.
						marker.Size = ReadLength(r, 0, 160);
						break;
					case "Style":
						marker.Style = surr.ReadElement<Style>(r);
						break;
					case "Type":
						// None is used for a marker name known only to the 2008 list.
						marker.Type = ReadReportEnum<RDL2008_MarkerType, MarkerType>(surr, r, MarkerType.None, marker.Type);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Starts from a Legend with UseSmartSettings false, so a legend read without that element
		/// keeps smart settings off.
		/// </summary>
		private Legend ReadLegend(XmlElementReader reader)
		{
			return ReadElement(reader, new Legend { UseSmartSettings = false }, (legend, r, surr) =>
			{
				var name = r.LocalName;
				switch (name)
				{
					case "Layout":
						// Column is used for a layout name known only to the 2008 list.
						legend.Layout = ReadReportEnum<RDL2008_LegendLayout, LegendLayout>(surr, r,
							LegendLayout.Column, legend.Layout);
						break;
					case "UseSmartSettings":
						// UseSmartSettings is only accepted from the extension namespace.
						if (!EnumReader.IsDDRdlExtensionNamespace(r))
							return false;
						legend.UseSmartSettings = r.ReadBool();
						break;
					case "InsidePlotArea":
						legend.InsidePlotArea = EnumReader.Read(r, legend.InsidePlotArea);
						break;
					case "Position":
						legend.Position = EnumReader.ReadEnum(r, legend.Position, false);
						break;
					case "Style":
						legend.Style = surr.ReadElement<Style>(r);
						break;
					case "Visible":
						legend.Visible = EnumReader.Read(r, legend.Visible);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Builds a PlotArea; both Style and SeriesLineStyle are read through the surrogate
		/// registered under their own element names.
		/// </summary>
		private PlotArea ReadPlotArea(XmlElementReader reader)
		{
			return ReadElement(reader, new PlotArea(), (plotArea, r, surr) =>
			{
				var name = r.LocalName;
				switch (name)
				{
					case "Style":
						plotArea.Style = surr.ReadWithSurrogate<Style>("Style", r);
						break;
					case "SeriesLineStyle":
						plotArea.SeriesLineStyle = surr.ReadWithSurrogate<Style>("SeriesLineStyle", r);
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Reads each SeriesGrouping child, with dynamic series, static series and an optional
		/// style.
		/// </summary>
		private ICollection<SeriesGrouping> ReadSeriesGroupings(XmlElementReader reader)
		{
			return this.ReadElements(reader, new SeriesGroupingCollection(), "SeriesGrouping", (seriesGrouping, r, surr) =>
			{
				switch (r.LocalName)
				{
					case "DynamicSeries":
						seriesGrouping.DynamicSeries = ((ChartSurrogate)surr).ReadDynamicCategoriesSeries(r);
						break;
					case "StaticSeries":
						seriesGrouping.StaticSeries.AddRange(((ChartSurrogate)surr).ReadStaticMembers(r));
						break;
					case "Style":
						seriesGrouping.Style = surr.ReadElement<Style>(r);
						break;
					default:
						return false;
				}
				return true;
			}, null, false);
		}

		/// <summary>
		/// Builds ThreeDProperties. Inclination and Perspective go through ReadInt, while Rotation
		/// and WallThickness go through ReadNullableInt, all with the full int range.
		/// </summary>
		private ThreeDProperties ReadThreeDProperties(XmlElementReader rdr)
		{
			return ReadElement(rdr, new ThreeDProperties(), (threeDProperties, reader, surr) =>
			{
				var name = reader.LocalName;
				switch (name)
				{
					case "Clustered":
						threeDProperties.Clustered = EnumReader.Read(reader, threeDProperties.Clustered);
						break;
					case "DrawingStyle":
						threeDProperties.DrawingStyle = EnumReader.ReadEnum(reader, threeDProperties.DrawingStyle, false);
						break;
					case "Enabled":
						threeDProperties.Enabled = EnumReader.Read(reader, threeDProperties.Enabled);
						break;
					case "Inclination":
						threeDProperties.Inclination = ReadInt(reader, int.MinValue, int.MaxValue);
						break;
					case "Perspective":
						threeDProperties.Perspective = ReadInt(reader, int.MinValue, int.MaxValue);
						break;
					case "ProjectionMode":
						// Orthographic is used for a projection name known only to the 2008 list,
						// such as one of the two values in RDL2008_ThreeDPropertiesProjectionMode.
						threeDProperties.ProjectionMode = ReadReportEnum<RDL2008_ThreeDPropertiesProjectionMode, ThreeDPropertiesProjectionMode>(surr, reader,
							ThreeDPropertiesProjectionMode.Orthographic, threeDProperties.ProjectionMode);
						break;
					case "Rotation":
						threeDProperties.Rotation = EnumReader.ReadNullableInt(reader, int.MinValue, int.MaxValue);
						break;
					case "Shading":
						threeDProperties.Shading = EnumReader.ReadEnum(reader, threeDProperties.Shading, false);
						break;
					case "WallThickness":
						threeDProperties.WallThickness = EnumReader.ReadNullableInt(reader, int.MinValue, int.MaxValue);
						break;

					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Builds the axis title, which unlike the chart title also reads TextOrientation; Vertical
		/// is only accepted from the extension namespace.
		/// </summary>
		private ChartAxisTitle ReadTitle(XmlElementReader rdr)
		{
			return ReadElement(rdr, new ChartAxisTitle(), (title, reader, surr) =>
			{
				var name = reader.LocalName;
				switch (name)
				{
					case "Caption":
						title.Caption = ReadCData(reader);
						break;
					case "Position":
						title.Position = EnumReader.ReadEnum(reader, title.Position, false);
						break;
					case "TextOrientation":
						title.TextOrientation = EnumReader.ReadEnum(reader, title.TextOrientation, false);
						break;
					case "Style":
						title.Style = surr.ReadElement<Style>(reader);
						break;
					case "Vertical":
						if (!EnumReader.IsDDRdlExtensionNamespace(reader))
							return false;
						title.Vertical = reader.ReadBool();
						break;

					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Builds the chart-level Title with Caption, Position, Style and extension-only Vertical,
		/// but without TextOrientation.
		/// </summary>
		private Title ReadTitleNoSchema(XmlElementReader rdr)
		{
			return ReadElement(rdr, new Title(), (title, reader, surr) =>
			{
				var name = reader.LocalName;
				switch (name)
				{
					case "Caption":
						title.Caption = ReadCData(reader);
						break;
					case "Position":
						title.Position = EnumReader.ReadEnum(reader, title.Position, false);
						break;
					case "Style":
						title.Style = surr.ReadElement<Style>(reader);
						break;
					case "Vertical":
						if (!EnumReader.IsDDRdlExtensionNamespace(reader))
							return false;
						title.Vertical = reader.ReadBool();
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Reads the extension Properties block by hand. Each extension-namespace child becomes one
		/// Property, named by its extension-namespace Name attribute and valued by its text; the
		/// loop stops at the end tag whose local name matches the starting element.
		/// </summary>
		private PropertyCollection ReadProperties(XmlElementReader reader)
		{
			PropertyCollection properties = new PropertyCollection();
			Context.RegisterVerbose("Begin ReadProperties");
			var propertiesElement = reader.LocalName;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					// Children outside the extension namespace are skipped without creating a
					// Property, but the outer loop still walks through their contents.
					if (!Context.IsDDRdlExtensionNamespace(reader.NamespaceURI))
						continue;

					string name = string.Empty;
					ExpressionInfo val = ExpressionInfo.EmptyString;
					if (reader.AttributeCount > 0)
					{
						// The Name attribute is looked up in the extension namespace only;
						// MoveToElement puts the reader back on the element so IsEmptyElement and
						// the following reads work from it.
						name = reader.GetAttribute("Name", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
						reader.MoveToElement();
					}
					// For a self-closing property nothing more is read, so it is added with an
					// empty name or value where none was given.
					var isEmptyProperty = reader.IsEmptyElement;
					// Reads up to the closing Property tag; when there are several text nodes, the
					// last one parsed becomes the value. Example: a Property with Name "A" and
					// text "x" becomes Property("A", the parse of "x").
					while (!isEmptyProperty && reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "Property")
						{
							break;
						}
						if (reader.NodeType == XmlNodeType.Text)
						{
							val = ExpressionInfo.Parse(reader.Value);
						}
					}
					properties.Add(new Property(name, val));
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == propertiesElement)
				{
					break;
				}
			}
			Context.RegisterVerbose("End ReadProperties");
			return properties;
		}

		/// <summary>
		/// Reads the extension list of custom palette colors, adding one Variant expression per
		/// text node met inside each extension-namespace child; a self-closing container returns
		/// the empty collection at once.
		/// </summary>
		private CustomPaletteColorsCollection ReadCustomPaletteColorsCollection(XmlElementReader reader)
		{
			CustomPaletteColorsCollection customPaletteColors = new CustomPaletteColorsCollection();
			Context.RegisterVerbose("Begin ReadCustomPaletteColors");
			var propertiesElement = reader.LocalName;
			if (reader.IsEmptyElement)
				return customPaletteColors;
			while (reader.Read())
			{
				if (reader.NodeType == XmlNodeType.Element)
				{
					if (!Context.IsDDRdlExtensionNamespace(reader.NamespaceURI))
						continue;

					// Reads forward until a closing ChartCustomPaletteColor tag; every text node
					// on the way adds a color, so a child with text "Red" adds one expression
					// parsed from "Red".
					while (reader.Read())
					{
						if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == "ChartCustomPaletteColor")
						{
							break;
						}
						if (reader.NodeType == XmlNodeType.Text)
						{
							ExpressionInfo color = ExpressionInfo.Parse(
								reader.Value, ExpressionResultType.Variant);
							customPaletteColors.Add(color);
						}
					}
				}
				else if (reader.NodeType == XmlNodeType.EndElement && reader.LocalName == propertiesElement)
				{
					break;
				}
			}
			Context.RegisterVerbose("End ReadCustomPaletteColors");
			return customPaletteColors;
		}

		/// <summary>
		/// Builds a ReferenceLine from Style, a Variant Value expression and a plain-string
		/// LegendLabel.
		/// </summary>
		private ReferenceLine ReadReferenceLine(XmlElementReader rdr)
		{
			return ReadElement(rdr, new ReferenceLine(), (referenceLine, reader, surr) =>
			{
				var name = reader.LocalName;
				switch (name)
				{
					case "Style":
						referenceLine.Style = surr.ReadElement<Style>(reader);
						break;
					case "Value":
						referenceLine.Value = ExpressionInfo.Parse(reader.ReadString(), ExpressionResultType.Variant);
						break;
					case "LegendLabel":
						referenceLine.LegendLabel = reader.ReadString();
						break;
					default:
						return false;
				}
				return true;
			}, null);
		}

		/// <summary>
		/// Writes the Chart element. The standard elements named here go out in alphabetical order,
		/// and extension elements are placed between them; nothing is written for a null chart or
		/// one whose name is empty.
		/// </summary>
		protected override void WriteContent(XmlWriter writer, Chart element)
		{
			Context.RegisterVerbose("Begin Chart Surrogate OnWrite");

			// An unnamed chart produces no element at all, because the Name attribute is required
			// on the start tag.
			if (element == null || element.Name.Length == 0)
			{
				Context.RegisterVerbose("Chart object passed in is null");
				return;
			}

			writer.WriteStartElement("Chart");
			writer.WriteAttributeString("Name", element.Name);

			// Action is handed to the generic element writer, which decides whether anything
			// appears.
			WriteElement(writer, element.Action);
			if (element.Bookmark != null && element.Bookmark != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Bookmark", element.Bookmark);
			}

			this.WriteValueCategoryAxis(element.CategoryAxis, writer, "CategoryAxis");
			this.WriteCategoryGroupings(element.CategoryGroupings, writer);
			this.WriteChartData(element.ChartData, writer);

			// Written only when it differs from Output; under a 2008 base an error is registered,
			// and the element is still written.
			if (element.ChartElementOutput != DataElementOutput.Output)
			{
				if (IsBaseRdl2008)
				{
					Context.RegisterError("Chart ChartElementOutput is not valid element in RDL2008 scheme");
				}
				writer.WriteElementString("ChartElementOutput", element.ChartElementOutput.ToString());
			}

			if (element.Custom.InnerXML.Length > 0)
			{
				WriteElement(writer, element.Custom);
			}
			// DataElementName is omitted when empty or equal to the chart name, so a name that
			// matches the chart name is not repeated.
			if (element.DataElementName.Length > 0 && element.DataElementName != element.Name)
			{
				writer.WriteElementString("DataElementName", element.DataElementName);
			}
			if (element.DataElementOutput != Context.Defaults.DataElementOutputDefault)
			{
				writer.WriteElementString("DataElementOutput", element.DataElementOutput.ToString());
			}
			WriteReportDefinitionProperties(writer, element);
			if (element.Filters != null && element.Filters.Count > 0)
			{
				WriteCollection(element.Filters, "Filters", writer);
			}
			// Height, Left, Top and Width are all gated by IsPositionalUnused; Left is also
			// omitted at zero and Top at zero twips, while Height and Width are written whenever
			// defined and valid.
			if (!IsPositionalUnused(element))
			{
				if (!element.Height.IsUndefined && element.Height.IsValid)
				{
					writer.WriteElementString("Height", element.Height);
				}
			}
			if (element.KeepTogether != Context.Defaults.KeepTogetherDefault)
			{
				writer.WriteElementString("KeepTogether", XmlConvert.ToString(element.KeepTogether));
			}
			if (element.Label != null && element.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", element.Label);
			}
			if (!IsPositionalUnused(element))
			{
				if (!element.Left.IsUndefined && element.Left.IsValid && (!element.Left.IsZero))
				{
					writer.WriteElementString("Left", element.Left);
				}
			}
			this.WriteLegend(element.Legend, writer);
			if (element.LinkToChild.Length > 0)
			{
				writer.WriteElementString("LinkToChild", element.LinkToChild);
			}
			if (element.NoRows != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("NoRows", element.NoRows);
			}
			if (element.PageBreakAtEnd != Context.Defaults.PageBreakAtEndDefault)
			{
				writer.WriteElementString("PageBreakAtEnd", XmlConvert.ToString(element.PageBreakAtEnd));
			}
			if (element.PageBreakAtStart != Context.Defaults.PageBreakAtStartDefault)
			{
				writer.WriteElementString("PageBreakAtStart", XmlConvert.ToString(element.PageBreakAtStart));
			}

			// With a 2008 base, a palette name missing from the 2008 list registers an error.
			string paletteValue = element.Palette.ToString();
			if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_ChartPalette), paletteValue))
			{
				Context.RegisterError("Chart Palette {0} is not valid element in RDL2008 scheme", paletteValue);
				paletteValue = RDL2008_ChartPalette.Default.ToString();
			}
			// When the ChartPalette string equals the enum name of Palette, the standard Palette
			// element is written; otherwise the string goes out as dd:ChartPalette. Example:
			// Palette Default with ChartPalette "Default" writes Palette, while ChartPalette
			// "Custom1" writes dd:ChartPalette with "Custom1".
			if (element.Palette.ToString() == element.ChartPalette)
			{
				writer.WriteElementString("Palette", element.Palette.ToString());
			}
			else
			{
				writer.WriteElementString("dd", "ChartPalette", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), element.ChartPalette);
			}

			this.WritePlotArea(element.PlotArea, writer);
			// PointWidth is written only when set; under a 2008 base an error is registered first.
			if (element.PointWidth != null)
			{
				if (IsBaseRdl2008)
				{
					Context.RegisterError("Chart PointWidth is not valid element in RDL2008 scheme");
				}
				writer.WriteElementString("PointWidth", XmlConvert.ToString(element.PointWidth.Value));
			}
			this.WriteReferenceLine(element.ReferenceLine, writer);
			this.WriteSeriesGroupings(element.SeriesGroupings, writer);
			WriteElement(writer, element.Style);
			// Subtype is always written; under a 2008 base an error is registered regardless of
			// its value.
			ChartSubtype ssSubtype = element.Subtype;
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart Subtype is not valid element in RDL2008 scheme");
			}
			writer.WriteElementString("Subtype", ssSubtype.ToString());
			this.WriteThreeDProperties(element.ThreeDProperties, writer);
			this.WriteTitle(element.Title, writer);
			if (element.ToolTip != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("ToolTip", element.ToolTip);
			}
			if (!IsPositionalUnused(element))
			{
				if (!element.Top.IsUndefined && element.Top.IsValid && (element.Top.ToTwips() != 0))
				{
					writer.WriteElementString("Top", element.Top);
				}
			}

			// Type is always written; under a 2008 base an error is registered regardless of its
			// value.
			var ssType = element.Type.ToString();
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart Type is not valid element in RDL2008 scheme");
			}

			writer.WriteElementString("Type", ssType);
			if (element.Properties.Count > 0)
			{
				this.WriteProperties(element.Properties, writer);
			}
			if (element.ChartCustomPaletteColors.Count > 0)
			{
				this.WriteCustomPaletteColors(element.ChartCustomPaletteColors, writer);
			}
			this.WriteValueCategoryAxis(element.ValueAxis, writer, "ValueAxis");
			WriteElement(writer, element.Visibility);
			if (!IsPositionalUnused(element))
			{
				if (!element.Width.IsUndefined && element.Width.IsValid)
				{
					writer.WriteElementString("Width", element.Width);
				}
			}
			if (element.ZIndex != Context.Defaults.ZIndexDefault)
			{
				writer.WriteElementString("ZIndex", XmlConvert.ToString(element.ZIndex));
			}
			// LayerName is omitted when null, empty or "default" in any letter case, so a chart on
			// the default layer writes no LayerName element.
			if (!string.IsNullOrEmpty(element.LayerName) && !string.Equals(element.LayerName, "default", StringComparison.InvariantCultureIgnoreCase))
				writer.WriteElementString("dd", "LayerName", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), element.LayerName);

			// The value axes go out last, inside the extension ChartAreas block that
			// ReadChartAreas reads back.
			this.WriteChartAreas(element.ChartValueAxes, writer);

			writer.WriteEndElement();

			Context.RegisterVerbose("End Chart Surrogate OnWrite");
		}

		/// <summary>
		/// Writes every value axis into one dd:ChartAreas, ChartArea and ChartValueAxes nesting,
		/// with each axis as a ChartAxis element; an empty list writes nothing.
		/// </summary>
		private void WriteChartAreas(ICollection<ValueCategoryAxis> chartValueAxes, XmlWriter writer)
		{
			if (chartValueAxes.Count == 0) return;

			writer.WriteStartElement("dd", "ChartAreas", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			// The inner elements are written without a prefix, and the reader matches them by
			// local name only.
			writer.WriteStartElement("ChartArea");

			writer.WriteStartElement("ChartValueAxes");
			foreach (var item in chartValueAxes)
			{
				// Axes that are null or default are skipped by WriteValueCategoryAxis, so
				// ChartValueAxes can end up with fewer ChartAxis children than the list has
				// entries, or none.
				this.WriteValueCategoryAxis(item, writer, "ChartAxis");
			}

			writer.WriteEndElement();
			writer.WriteEndElement();
			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes an axis wrapper under the given element name (CategoryAxis, ValueAxis or
		/// ChartAxis), or nothing when the axis is null or default. Under a 2008 base an error is
		/// registered even when nothing is written.
		/// </summary>
		private void WriteValueCategoryAxis(ValueCategoryAxis axisItem, XmlWriter writer, string elementName)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart {0} is not valid element in RDL2008 scheme", elementName);
			}

			Context.RegisterVerbose("Begin WriteValueCategoryAxis");

			if (axisItem == null || axisItem.Axis == null || IsDefaultAxis(axisItem.Axis))
			{
				Context.RegisterVerbose(elementName + " object passed in is null or empty");
				return;
			}

			writer.WriteStartElement(elementName);
			this.WriteAxis(axisItem.Axis, writer);
			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteValueCategoryAxis");
		}

		/// <summary>
		/// Default-style check with no owner, where every compared border and font size value must
		/// be "Inherit".
		/// </summary>
		private static bool IsDefaultStyle(Style style)
		{
			return IsDefaultStyle(style, null);
		}

		/// <summary>
		/// Decides whether a style equals the defaults for its owner kind; only the owner changes
		/// the expected font size and default border values, and every other property must be
		/// inherited. Example: for an Axis owner the style is default only with font size "8pt",
		/// border color "DarkGray", border style "Solid", border width "0.25pt" and all else
		/// inherited.
		/// </summary>
		private static bool IsDefaultStyle(Style style, object owner)
		{
			var fontSize = "Inherit";
			var borderColor = "Inherit";
			var borderStyle = "Inherit";
			var borderWidth = "Inherit";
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
			
			// The owner-specific values are compared as strings, so an equal value written
			// differently, such as "8.0pt", does not count as default.
			return style.FontFamily.IsInheritedValue()
			&& style.FontSize.ToString() == fontSize
			&& style.FontStyle.IsInheritedValue()
			&& style.BackgroundColor.IsInheritedValue()
			&& style.BackgroundGradientEndColor.IsInheritedValue()
			&& style.BackgroundGradientType.IsInheritedValue()
			&& style.PaddingBottom.IsInheritedValue()
			&& style.PaddingLeft.IsInheritedValue()
			&& style.PaddingRight.IsInheritedValue()
			&& style.PaddingTop.IsInheritedValue()
			&& style.TextAlign.IsInheritedValue()
			&& style.TextDecoration.IsInheritedValue()
			&& style.BackgroundImage.MIMEType.IsInheritedValue()
			&& style.BorderColor.Default.ToString() == borderColor 
			&& style.BorderColor.Top.IsInheritedValue() 
			&& style.BorderColor.Right.IsInheritedValue()
			&& style.BorderColor.Left.IsInheritedValue()
			&& style.BorderColor.Bottom.IsInheritedValue()
			&& style.BorderStyle.Default.ToString() == borderStyle
			&& style.BorderStyle.Top.IsInheritedValue()
			&& style.BorderStyle.Right.IsInheritedValue()
			&& style.BorderStyle.Left.IsInheritedValue()
			&& style.BorderStyle.Bottom.IsInheritedValue()
			&& style.BorderWidth.Default.ToString() == borderWidth
			&& style.BorderWidth.Top.IsInheritedValue()
			&& style.BorderWidth.Right.IsInheritedValue()
			&& style.BorderWidth.Left.IsInheritedValue()
			&& style.BorderWidth.Bottom.IsInheritedValue()
			&& style.Calendar.IsInheritedValue()
			&& style.Color.IsInheritedValue()
			&& style.Direction.IsInheritedValue()
			&& style.FontWeight.IsInheritedValue()
			&& style.Format.IsInheritedValue()
			&& style.Language.IsInheritedValue()
			&& style.LineHeight.IsInheritedValue()
			&& style.NumeralLanguage.IsInheritedValue()
			&& style.NumeralVariant.IsInheritedValue()
			&& style.UnicodeBiDi.IsInheritedValue()
			&& style.VerticalAlign.IsInheritedValue()
			&& style.WritingMode.IsInheritedValue();
		}

		/// <summary>
		/// Gridlines are default when they are hidden and their style matches the GridLines
		/// defaults (color "Gainsboro", style "Solid", width "0.25pt").
		/// </summary>
		private bool IsDefaultGridlines(GridLines gridLines)
		{
			return !gridLines.ShowGridLines
			&& IsDefaultStyle(gridLines.Style, gridLines);
		}

		/// <summary>
		/// A title is default only with an empty caption, centered position, the Title style
		/// defaults and Vertical true; this matches the writers, which emit Vertical only when it
		/// is false.
		/// </summary>
		private bool IsDefaultTitle(Title title)
		{
			return title.Caption == ExpressionInfo.EmptyString
			&& title.Position == TitlePosition.Center
			&& IsDefaultStyle(title.Style, title)
			&& title.Vertical;
		}

		/// <summary>
		/// An axis is default only when every setting, including extension ones such as EndCap
		/// "None", Left location, a null Name and an Offset equal to DefaultOffset, holds its
		/// default; any single difference makes the axis get written.
		/// </summary>
		private bool IsDefaultAxis(Axis axis)
		{
			return !axis.Visible
			&& IsDefaultTitle(axis.Title)
			&& IsDefaultGridlines(axis.MajorGridLines)
			&& IsDefaultGridlines(axis.MinorGridLines)
			&& IsDefaultStyle(axis.Style, axis)
			&& axis.CrossAt.IsEmptyString
			&& !axis.Interlaced
			&& !axis.LogScale
			&& axis.MajorInterval.IsEmptyString
			&& axis.MajorTickMarks == TickMark.None
			&& !axis.Margin
			&& axis.Max.IsEmptyString
			&& axis.Min.IsEmptyString
			&& axis.MinorInterval.IsEmptyString
			&& axis.MinorTickMarks == TickMark.None
			&& !axis.Reverse
			&& !axis.Scalar
			&& axis.EndCap == ExpressionInfo.FromString("None")
			&& axis.Location == Axis.AxisLocation.Left
			&& axis.Name == null
			&& axis.Offset == axis.DefaultOffset; 
		}

		/// <summary>
		/// Writes an Axis element with each standard setting only when it differs from its default,
		/// followed by the extension settings under the dd prefix; a null or fully default axis
		/// writes nothing.
		/// </summary>
		private void WriteAxis(Axis axis, XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteAxis");

			if (axis == null || this.IsDefaultAxis(axis))
			{
				Context.RegisterVerbose("Axis object passed in is either null or set to default values");
				return;
			}

			writer.WriteStartElement("Axis");
			if (!axis.CrossAt.IsEmptyString)
			{
				writer.WriteElementString("CrossAt", axis.CrossAt);
			}
			if (axis.Interlaced)
			{
				writer.WriteElementString("Interlaced", XmlConvert.ToString(axis.Interlaced));
			}
			if (axis.LogScale)
			{
				writer.WriteElementString("LogScale", XmlConvert.ToString(axis.LogScale));
			}
			this.WriteGridLines(axis.MajorGridLines, writer, "MajorGridLines");
			if (!axis.MajorInterval.IsEmptyString)
			{
				writer.WriteElementString("MajorInterval", axis.MajorInterval);
			}
			if (axis.MajorTickMarks != TickMark.None)
			{
				writer.WriteElementString("MajorTickMarks", axis.MajorTickMarks.ToString());
			}
			if (axis.Margin)
			{
				writer.WriteElementString("Margin", XmlConvert.ToString(axis.Margin));
			}
			if (!axis.Max.IsEmptyString)
			{
				writer.WriteElementString("Max", axis.Max);
			}
			if (!axis.Min.IsEmptyString)
			{
				writer.WriteElementString("Min", axis.Min);
			}
			this.WriteGridLines(axis.MinorGridLines, writer, "MinorGridLines");
			if (!axis.MinorInterval.IsEmptyString)
			{
				writer.WriteElementString("MinorInterval", axis.MinorInterval);
			}
			if (axis.MinorTickMarks != TickMark.None)
			{
				writer.WriteElementString("MinorTickMarks", axis.MinorTickMarks.ToString());
			}
			if (axis.Reverse)
			{
				writer.WriteElementString("Reverse", XmlConvert.ToString(axis.Reverse));
			}
			if (axis.Scalar)
			{
				writer.WriteElementString("Scalar", XmlConvert.ToString(axis.Scalar));
			}
			if (!IsDefaultStyle(axis.Style, axis))
			{
				WriteElement(writer, axis.Style);
			}
			// The title is written whenever it is not null, even when its own values are defaults.
			WriteTitleSchemaAxis(axis.Title, writer);
			if (axis.Visible)
			{
				writer.WriteElementString("Visible", XmlConvert.ToString(axis.Visible));
			}
			if (axis.EndCap != ExpressionInfo.FromString("None"))
				writer.WriteElementString("dd", "EndCap", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.EndCap);
			if (axis.LabelsTextOrientation != AxisLabelOrientation.Auto)
				writer.WriteElementString("dd", "LabelsTextOrientation",
					Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.LabelsTextOrientation.ToString());

			// Location is mapped back to the same text that ReadLocationNoSchema accepts: Left
			// becomes "Default" and Right becomes "Opposite".
			if (axis.Location != Axis.AxisLocation.Left)
				writer.WriteElementString("dd", "Location", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), AxisLocationToString(axis.Location));
			if (axis.Name != null)
				writer.WriteElementString("dd", "Name", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.Name);

			// Offset is formatted with the invariant culture so the decimal separator does not
			// depend on the machine.
			if (axis.Offset != axis.DefaultOffset)
				writer.WriteElementString("dd", "Offset", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), axis.Offset.ToString(System.Globalization.CultureInfo.InvariantCulture));

			// A reference line is written inside the axis only when the axis has a name; axes
			// named "Y1" by SetLegacyValueAxis therefore carry the chart reference line.
			if (axis.Name != null)
				this.WriteReferenceLine(axis.ReferenceLine, writer);

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteAxis");
		}

		/// <summary>
		/// Writes gridlines under the given element name unless they are null or default;
		/// ShowGridLines appears only when true.
		/// </summary>
		private void WriteGridLines(GridLines gridLines, XmlWriter writer, string elementName)
		{
			Context.RegisterVerbose("Begin WriteGridLines");

			if (gridLines == null || this.IsDefaultGridlines(gridLines))
			{
				Context.RegisterVerbose("Gridlines object passed in is either null or set to default.");
				return;
			}

			writer.WriteStartElement(elementName);
			if (gridLines.ShowGridLines)
			{
				writer.WriteElementString("ShowGridLines", XmlConvert.ToString(gridLines.ShowGridLines));
			}
			WriteElement(writer, gridLines.Style);

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteGridLines");
		}

		/// <summary>
		/// Writes the axis title. Caption goes through WriteCDataElement with IsEmptyExpression as
		/// the emptiness test, and Position and TextOrientation are written only when they differ
		/// from Center and Auto.
		/// </summary>
		private void WriteTitleSchemaAxis(ChartAxisTitle title, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart Title is not valid element in RDL2008 scheme");
			}
			Context.RegisterVerbose("Begin WriteTitle");

			if (title == null)
			{
				Context.RegisterVerbose("Title object passed in is null");
				return;
			}

			writer.WriteStartElement("Title");
			WriteCDataElement(writer, "Caption", title.Caption, IsEmptyExpression);
			WriterHelpers.Write(writer, "Position", title.Position, TitlePosition.Center);
			WriterHelpers.Write(writer, "TextOrientation", title.TextOrientation, AxisTextOrientation.Auto);
			if (!IsDefaultStyle(title.Style, title))
			{
				WriteElement(writer, title.Style);
			}
			if (!title.Vertical)
			{
				writer.WriteElementString("dd", "Vertical", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(title.Vertical));
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteTitle");
		}
		
		/// <summary>
		/// Writes the chart-level title; unlike the axis title it has no TextOrientation, and
		/// Caption is a plain element that is omitted when it is the empty string.
		/// </summary>
		private void WriteTitle(Title title, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart Title is not valid element in RDL2008 scheme");
			}

			Context.RegisterVerbose("Begin WriteTitle");

			if (title == null)
			{
				Context.RegisterVerbose("Title object passed in is null");
				return;
			}

			writer.WriteStartElement("Title");
			if (title.Caption != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Caption", title.Caption);
			}
			WriterHelpers.Write(writer, "Position", title.Position, TitlePosition.Center);
			if (!IsDefaultStyle(title.Style, title))
			{
				WriteElement(writer, title.Style);
			}
			if (!title.Vertical)
			{
				writer.WriteElementString("dd", "Vertical", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(title.Vertical));
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteTitle");
		}

		/// <summary>
		/// Writes each category grouping with its dynamic and static parts; a null or empty
		/// collection writes nothing after the 2008 check.
		/// </summary>
		private void WriteCategoryGroupings(CategoryGroupingCollection categoryGroupings, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart CategoryGroupings is not valid element in RDL2008 scheme");
			}
			Context.RegisterVerbose("Begin WriteCategoryGroupings");

			if (categoryGroupings == null || categoryGroupings.Count == 0)
			{
				Context.RegisterVerbose("CategoryGroupings pass in is null or empty");
				return;
			}

			writer.WriteStartElement("CategoryGroupings");

			foreach (CategoryGrouping category in categoryGroupings)
			{
				writer.WriteStartElement("CategoryGrouping");
				this.WriteDynamicSeriesProperties(category.DynamicCategories, writer, "DynamicCategories");
				this.WriteStaticMembers(category.StaticCategories, writer, "StaticCategories");
				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteCategoryGroupings");
		}

		/// <summary>
		/// A dynamic part is default when its label is empty, its grouping is missing or unnamed,
		/// and its sorting is missing or empty.
		/// </summary>
		private bool IsDynamicSeriesDefault(DynamicCategoriesSeries dynamicItem)
		{
			return dynamicItem.Label == ExpressionInfo.EmptyString
			&& (dynamicItem.Grouping == null || dynamicItem.Grouping.Name.Length <= 0)
			&& (dynamicItem.Sorting == null || dynamicItem.Sorting.Count == 0);
		}

		/// <summary>
		/// Writes a DynamicCategories or DynamicSeries element unless it is null or default; the
		/// grouping is written only when it has a name.
		/// </summary>
		private void WriteDynamicSeriesProperties(DynamicCategoriesSeries dynamicItem, XmlWriter writer, string elementName)
		{
			Context.RegisterVerbose("Begin WriteDynamicCategoriesSeries");

			if (dynamicItem == null || this.IsDynamicSeriesDefault(dynamicItem))
			{
				Context.RegisterVerbose(elementName + " object passed in is either null or set to default values");
				return;
			}

			writer.WriteStartElement(elementName);

			if (dynamicItem.Grouping != null && dynamicItem.Grouping.Name.Length > 0)
			{
				WriteElement(writer, dynamicItem.Grouping);
			}
			if (dynamicItem.Label != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Label", dynamicItem.Label);
			}
			// A non-null Sorting is handed to the Sorting surrogate for this namespace whenever it
			// is found, and that surrogate decides what the output contains.
			if (dynamicItem.Sorting != null)
			{
				ElementSerializerBase surr = Context.Surrogates.GetSurrogate("Sorting", this.NamespaceURI);
				if (surr != null)
				{
					Context.RegisterVerbose("Returned Sorting Surrogate");
					surr.Write(dynamicItem.Sorting, writer);
				}
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteDynamicCategoriesSeries");
		}

		/// <summary>
		/// Writes the static members; each member always gets a Label element, with an empty Label
		/// for an empty caption, so the number of StaticMember elements equals the collection
		/// count.
		/// </summary>
		private void WriteStaticMembers(StaticMemberCollection staticMembers, XmlWriter writer, string elementName)
		{
			Context.RegisterVerbose("Begin WriteStaticCategoriesSeries");

			if (staticMembers == null || staticMembers.Count == 0)
			{
				Context.RegisterVerbose(elementName + " in is null or empty");
				return;
			}

			writer.WriteStartElement(elementName);

			foreach (StaticMember member in staticMembers)
			{
				writer.WriteStartElement("StaticMember");
				if (member.Label != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("Label", member.Label);
				}
				else
				{
					writer.WriteStartElement("Label");
					writer.WriteEndElement();
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteStaticCategoriesSeries");
		}

		/// <summary>
		/// Writes each series with its data points and plot type; the extension Type and Subtype
		/// appear only when they differ from the series defaults, and ValueAxisName appears
		/// whenever it is not null.
		/// </summary>
		private void WriteChartData(ChartSeriesCollection chartData, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart ChartData is has different structure in RDL2008 scheme");
			}
			Context.RegisterVerbose("Begin WriteChartData");

			if (chartData == null || chartData.Count == 0)
			{
				Context.RegisterVerbose("ChartData object passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("ChartData");

			foreach (ChartSeries series in chartData)
			{
				writer.WriteStartElement("ChartSeries");
				this.WriteChartMemberDataPoints(series.DataPoints, writer);
				if (series.PlotType != ChartSeriesPlotType.Auto)
				{
					writer.WriteElementString("PlotType", series.PlotType.ToString());
				}
				if (series.Type != series.DefaultType)
				{
					writer.WriteElementString("dd", "Type", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), series.Type.ToString());
				}
				if (series.Subtype != series.DefaultSubtype)
				{
					writer.WriteElementString("dd", "Subtype", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), series.Subtype.ToString());
				}
				if (series.ValueAxisName != null)
				{
					writer.WriteElementString("dd", "ValueAxisName", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), series.ValueAxisName);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteChartData");
		}

		/// <summary>
		/// Writes each DataPoint in the order of the standard elements, with
		/// ShowBeginEndMarkersOnly as an extension element only when true.
		/// </summary>
		private void WriteChartMemberDataPoints(DataPointCollection dataPoints, XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteDataPoints");

			if (dataPoints == null || dataPoints.Count == 0)
			{
				Context.RegisterVerbose("DataPoints object passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("DataPoints");
			foreach (DataPoint dataPoint in dataPoints)
			{
				writer.WriteStartElement("DataPoint");
				WriteElement(writer, dataPoint.Action);
				if (dataPoint.DataElementName.Length > 0)
				{
					writer.WriteElementString("DataElementName", dataPoint.DataElementName);
				}
				if (dataPoint.DataElementOutput != DataElementOutput.Output)
				{
					writer.WriteElementString("DataElementOutput", dataPoint.DataElementOutput.ToString());
				}

				this.WriteDataLabel(dataPoint.DataLabel, writer);

				if (dataPoint.DataValues != null && dataPoint.DataValues.Count > 0)
				{
					// DataValues are written by the surrogate registered for this namespace; when
					// no surrogate is found they are left out.
					var surr = Context.Surrogates.GetSurrogate("DataValues", this.NamespaceURI);
					if (surr != null)
					{
						surr.Write(dataPoint.DataValues, writer);
					}
				}

				this.WriteMarker(dataPoint.Marker, writer);

				if (dataPoint.ShowBeginEndMarkersOnly)
				{
					writer.WriteElementString("dd", "ShowBeginEndMarkersOnly", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(dataPoint.ShowBeginEndMarkersOnly));
				}

				var styleSurr = Context.Surrogates.GetSurrogate("Style", this.NamespaceURI);
				if (styleSurr != null)
				{
					// The Style surrogate receives the whole data point rather than its style
					// object.
					styleSurr.Write(dataPoint, writer);
				}

				if (dataPoint.ToolTip != ExpressionInfo.EmptyString)
				{
					writer.WriteElementString("ToolTip", dataPoint.ToolTip);
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteDataPoints");
		}

		/// <summary>
		/// Writes a DataLabel element whenever the label is not null, omitting an Auto position, a
		/// null rotation, an empty value and a false Visible.
		/// </summary>
		private void WriteDataLabel(DataLabel dataLabel, XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteDataLabel");

			if (dataLabel == null)
			{
				Context.RegisterVerbose("DataLabel object passed in is null");
				return;
			}

			writer.WriteStartElement("DataLabel");
			if (dataLabel.Position != Position.Auto)
			{
				writer.WriteElementString("Position", dataLabel.Position.ToString());
			}
			if (dataLabel.Rotation != null)
			{
				writer.WriteElementString("Rotation", XmlConvert.ToString((int)dataLabel.Rotation));
			}

			WriteElement(writer, dataLabel.Style);

			if (dataLabel.Value != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Value", dataLabel.Value);
			}
			if (dataLabel.Visible)
			{
				writer.WriteElementString("Visible", XmlConvert.ToString(dataLabel.Visible));
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteDataLabel");
		}

		/// <summary>
		/// Writes a Marker element whenever it is not null; Size is left out when undefined or when
		/// its text is exactly "0in", and Type is left out when None.
		/// </summary>
		private void WriteMarker(Marker marker, XmlWriter writer)
		{
			Context.RegisterVerbose("Begin WriteMarker");

			if (marker == null)
			{
				Context.RegisterVerbose("Marker object passed in is null");
				return;
			}

			writer.WriteStartElement("Marker");
			if ((!marker.Size.IsUndefined) && ((string)marker.Size != "0in"))
			{
				writer.WriteElementString("Size", marker.Size);
			}

			WriteElement(writer, marker.Style);
			if (marker.Type != MarkerType.None)
			{
				writer.WriteElementString("Type", marker.Type.ToString());
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteMarker");
		}

		/// <summary>
		/// A legend is default when hidden, without smart settings, outside the plot area, in
		/// Column layout at RightTop and with an inherited style, which matches the values
		/// WriteLegend leaves out.
		/// </summary>
		private bool IsLegendDefault(Legend legend)
		{
			return !legend.Visible
			&& !legend.UseSmartSettings
			&& !legend.InsidePlotArea
			&& legend.Layout == LegendLayout.Column
			&& legend.Position == LegendPosition.RightTop
			&& IsDefaultStyle(legend.Style);
		}

		private void WriteLegend(Legend legend, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart Legend is has different structure in RDL2008 scheme");
			}
			Context.RegisterVerbose("Begin WriteLegend");

			if (legend == null || IsLegendDefault(legend))
			{
				Context.RegisterVerbose("Legend object passed in is either null or set to default values.");
				return;
			}

			writer.WriteStartElement("Legend");
			if (legend.InsidePlotArea)
			{
				writer.WriteElementString("InsidePlotArea", XmlConvert.ToString(legend.InsidePlotArea));
			}
			if (legend.Layout != LegendLayout.Column)
			{
				var legendValue = legend.Layout.ToString();
				// Under a 2008 base, a layout name missing from the 2008 list registers an error
				// and is written as AutoTable instead.
				if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_LegendLayout), legendValue))
				{
					Context.RegisterError("Chart Legend {0} is has different structure in RDL2008 scheme", legendValue);
					legendValue = RDL2008_LegendLayout.AutoTable.ToString();
				}
				writer.WriteElementString("Layout", legendValue);
			}
			if (legend.Position != LegendPosition.RightTop)
			{
				writer.WriteElementString("Position", legend.Position.ToString());
			}
			WriteElement(writer, legend.Style);
			if (legend.UseSmartSettings)
			{
				writer.WriteElementString("dd", "UseSmartSettings", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), XmlConvert.ToString(legend.UseSmartSettings));
			}
			if (legend.Visible)
			{
				writer.WriteElementString("Visible", XmlConvert.ToString(legend.Visible));
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteLegend");
		}

		/// <summary>
		/// Writes PlotArea only when at least one of its two styles differs from the inherited
		/// defaults, and then writes only the style or styles that differ.
		/// </summary>
		private void WritePlotArea(PlotArea plotArea, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart PlotArea is not valid element in RDL2008 scheme");
			}
			Context.RegisterVerbose("Begin WritePloatArea");

			if (plotArea == null)
			{
				Context.RegisterVerbose("PlotArea object passed in is null.");
				return;
			}

			var colorStyleDefault = IsDefaultStyle(plotArea.Style);
			var colorStyleDefault1 = IsDefaultStyle(plotArea.SeriesLineStyle);
			if (colorStyleDefault && colorStyleDefault1)
			{
				Context.RegisterVerbose("PlotArea object passed in is set to default values.");
				return;
			}

			writer.WriteStartElement("PlotArea");
			if (!colorStyleDefault)
			{
				WriteElement(writer, plotArea.Style);
			}
			if (!colorStyleDefault1)
			{
				// SeriesLineStyle is written through WriteCollection under its own element name,
				// which is the name ReadPlotArea looks for.
				this.WriteCollection(plotArea.SeriesLineStyle, "SeriesLineStyle", writer);
			}
			writer.WriteEndElement();

			Context.RegisterVerbose("End WritePlotArea");
		}

		/// <summary>
		/// Writes each series grouping with its dynamic part, static members and a style that
		/// differs from the defaults.
		/// </summary>
		private void WriteSeriesGroupings(SeriesGroupingCollection seriesGroupings, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart SeriesGroupings is not valid element in RDL2008 scheme");
			}
			Context.RegisterVerbose("Begin WriteSeriesGroupings");

			if (seriesGroupings == null || seriesGroupings.Count == 0)
			{
				Context.RegisterVerbose("SeriesGroupings object passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("SeriesGroupings");

			foreach (SeriesGrouping sGrouping in seriesGroupings)
			{
				writer.WriteStartElement("SeriesGrouping");
				this.WriteDynamicSeriesProperties(sGrouping.DynamicSeries, writer, "DynamicSeries");
				this.WriteStaticMembers(sGrouping.StaticSeries, writer, "StaticSeries");
				if (!IsDefaultStyle(sGrouping.Style))
				{
					WriteElement(writer, sGrouping.Style);
				}

				writer.WriteEndElement();
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteSeriesGroupings");
		}

		/// <summary>
		/// ThreeDProperties are default only when 3D is disabled and every other setting holds its
		/// default: Orthographic, Cube, no shading, not clustered and all nullable numbers null.
		/// </summary>
		private bool IsThreeDPropertiesDefault(ThreeDProperties threeDProperties)
		{
			var enabled = threeDProperties.Enabled;
			var projectionMode = threeDProperties.ProjectionMode;
			var perspective = threeDProperties.Perspective;
			var clustered = threeDProperties.Clustered;
			var drawingStyle = threeDProperties.DrawingStyle;
			var inclination = threeDProperties.Inclination;
			var rotation = threeDProperties.Rotation;
			var shading = threeDProperties.Shading;
			var wallThickness = threeDProperties.WallThickness;
			var otherDefaults = projectionMode == ThreeDPropertiesProjectionMode.Orthographic && perspective == null && !clustered && drawingStyle == ThreeDPropertiesDrawingStyle.Cube && inclination == null && rotation == null && shading == ThreeDPropertiesShading.None && wallThickness == null;
			return !enabled && otherDefaults;
		}

		/// <summary>
		/// Writes the 3D settings unless they are null or default; each setting appears only when
		/// it differs from its default.
		/// </summary>
		private void WriteThreeDProperties(ThreeDProperties threeDProperties, XmlWriter writer)
		{
			if (IsBaseRdl2008)
			{
				Context.RegisterError("Chart ThreeDProperties is not valid element in RDL2008 scheme");
			}
			Context.RegisterVerbose("Begin WriteThreeDProperties");

			if (threeDProperties == null || this.IsThreeDPropertiesDefault(threeDProperties))
			{
				Context.RegisterVerbose("ThreeDProperties object passed in is either null or set to default values.");
				return;
			}

			writer.WriteStartElement("ThreeDProperties");

			if (threeDProperties.Clustered)
			{
				writer.WriteElementString("Clustered", XmlConvert.ToString(threeDProperties.Clustered));
			}
			if (threeDProperties.DrawingStyle != ThreeDPropertiesDrawingStyle.Cube)
			{
				writer.WriteElementString("DrawingStyle", threeDProperties.DrawingStyle.ToString());
			}
			if (threeDProperties.Enabled)
			{
				writer.WriteElementString("Enabled", XmlConvert.ToString(threeDProperties.Enabled));
			}
			if (threeDProperties.Inclination != null)
			{
				writer.WriteElementString("Inclination", XmlConvert.ToString((int)threeDProperties.Inclination));
			}
			if (threeDProperties.Perspective != null)
			{
				writer.WriteElementString("Perspective", XmlConvert.ToString((int)threeDProperties.Perspective));
			}
			if (threeDProperties.ProjectionMode != ThreeDPropertiesProjectionMode.Orthographic)
			{
				var projectionMode = threeDProperties.ProjectionMode.ToString();
				// Under a 2008 base, a projection mode missing from the 2008 list registers an
				// error and is written as Oblique.
				if (IsBaseRdl2008 && !Enum.IsDefined(typeof(RDL2008_ThreeDPropertiesProjectionMode), projectionMode))
				{
					Context.RegisterError("Chart RDL2008_ThreeDPropertiesProjectionMode {0} is not valid element in RDL2008 scheme", projectionMode);
					projectionMode = RDL2008_ThreeDPropertiesProjectionMode.Oblique.ToString();
				}
				writer.WriteElementString("ProjectionMode", projectionMode);
			}
			if (threeDProperties.Rotation != null)
			{
				writer.WriteElementString("Rotation", XmlConvert.ToString((int)threeDProperties.Rotation));
			}
			if (threeDProperties.Shading != ThreeDPropertiesShading.None)
			{
				writer.WriteElementString("Shading", threeDProperties.Shading.ToString());
			}
			if (threeDProperties.WallThickness != null)
			{
				writer.WriteElementString("WallThickness", XmlConvert.ToString((int)threeDProperties.WallThickness));
			}

			writer.WriteEndElement();

			Context.RegisterVerbose("End WriteThreeDProperties");
		}

		/// <summary>
		/// Writes the Properties block read by ReadProperties; the Name attribute goes in the
		/// extension namespace, matching the attribute lookup on read.
		/// </summary>
		private void WriteProperties(PropertyCollection properties, XmlWriter writer)
		{
			if (properties == null || properties.Count == 0)
			{
				Context.RegisterVerbose("Properties passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("dd", "Properties", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			foreach (Property prop in properties)
			{
				// Only the namespace URI is given, so the writer uses the prefix already bound to
				// that namespace in scope.
				writer.WriteStartElement("Property", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				if (prop.Name.Length > 0)
				{
					writer.WriteAttributeString("Name", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension), prop.Name);
				}
				// An empty value produces an empty Property element, which ReadProperties reads
				// back as the empty string.
				if (!prop.Value.IsEmptyString)
				{
					writer.WriteString(prop.Value);
				}
				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes one extension ChartCustomPaletteColor element per color, holding its expression
		/// text, in collection order.
		/// </summary>
		private void WriteCustomPaletteColors(CustomPaletteColorsCollection colorsCollection, XmlWriter writer)
		{
			if (colorsCollection == null || colorsCollection.Count == 0)
			{
				Context.RegisterVerbose("CustomPaletteColorsCollection passed in is either null or empty");
				return;
			}

			writer.WriteStartElement("dd", "ChartCustomPaletteColors", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));

			foreach (ExpressionInfo color in colorsCollection)
			{
				writer.WriteStartElement("ChartCustomPaletteColor", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
				writer.WriteString(color);

				writer.WriteEndElement();
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// Writes the extension ReferenceLine unless it is null or default; Value, Style and
		/// LegendLabel each appear only when they differ from their defaults.
		/// </summary>
		private void WriteReferenceLine(ReferenceLine referenceLine, XmlWriter writer)
		{
			if (referenceLine == null || IsDefaultReferenceLine(referenceLine))
			{
				Context.RegisterVerbose("ReferenceLine passed in is either null or default");
				return;
			}

			writer.WriteStartElement("dd", "ReferenceLine", Context.GetNamespaceUri(NamespaceUriIdentifier.RdlExtension));
			if (referenceLine.Value != ExpressionInfo.EmptyString)
			{
				writer.WriteElementString("Value", referenceLine.Value);
			}
			if (!IsDefaultStyle(referenceLine.Style, referenceLine))
			{
				WriteElement(writer, referenceLine.Style);
			}
			if (!string.IsNullOrEmpty(referenceLine.LegendLabel))
			{
				writer.WriteElementString("LegendLabel", referenceLine.LegendLabel);
			}

			writer.WriteEndElement();
		}

		/// <summary>
		/// A reference line is default when its value and legend label are empty and its style
		/// matches the ReferenceLine defaults (color "DarkGray", "Dotted", "0.25pt").
		/// </summary>
		private bool IsDefaultReferenceLine(ReferenceLine referenceLine)
		{
			return referenceLine.Value == ExpressionInfo.EmptyString
			  && string.IsNullOrEmpty(referenceLine.LegendLabel)
			  && IsDefaultStyle(referenceLine.Style, referenceLine);
		}

		/// <summary>
		/// Turns a location into its XML text; any value other than Left or Right throws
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
		/// Turns location text into an AxisLocation, comparing case-insensitively, so "opposite"
		/// gives Right; other text reports an invalid data type at the element's start position and
		/// returns def.
		/// </summary>
		private Axis.AxisLocation ReadLocationNoSchema(XmlElementReader reader, Axis.AxisLocation def)
		{
			// Line and position are taken before ReadString moves the reader, so an error report
			// points at the element itself.
			var line = reader.LineNumber;
			var pos = reader.LinePosition;
			var value = reader.ReadString();
			if (string.Equals("Default", value, StringComparison.InvariantCultureIgnoreCase))
				return Axis.AxisLocation.Left;
			if (string.Equals("Opposite", value, StringComparison.InvariantCultureIgnoreCase))
				return Axis.AxisLocation.Right;
			ValueValidator.ProcessInvalidDataTypeError(reader.LocalName, line, pos);
			return def;
		}
	}
}
