/*
 * Reads a chart element of a report definition into a ChartRegion. When the import options ask for
 * it, it then turns the finished region into another report item, exposed through ConvertedItem.
 * ReadItemContent2 drives the base reader with ReadChartChild, which sends each child element to
 * its own reader method; those methods hand the generic ReadCollection and
 * ReadAttributesAndChildren helpers a callback per element. Callbacks that need the reader or the
 * owning importer carry it in small state objects made per call, while callbacks that need nothing
 * extra live on the shared DelegateCache instance and are kept in static fields once created. Many
 * callbacks cast their serializer argument to ChartImporter, so they work only when this importer
 * is the serializer driving them.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Xml;
using GrapeCity.QuaveRen.PageReportModel;
using GrapeCity.QuaveRen.Rdl.Import;
using GrapeCity.QuaveRen.Rdl.Tools;
using GrapeCity.Enterprise.Data.Expressions;
using Action = GrapeCity.QuaveRen.PageReportModel.Action;

namespace GrapeCity.QuaveRen.Core.Rdl.Serialization
{
	internal sealed class ChartImporter : DataRegionReader<ChartRegion>, IItemConverter
	{
		/// <summary>
		/// Result of the conversion. ReadItemContent2 is the only code in this class that assigns
		/// it, and it does so only when ConvertToDV is set; otherwise it keeps whatever was last
		/// set through the property.
		/// </summary>
		private ReportItem convertedItem;

		/// <summary>
		/// Options given at construction. Only ConvertToDV is consulted, and only after a chart's
		/// attributes and children have all been read.
		/// </summary>
		private ChartImportOptions importOptions;

		public ReportItem ConvertedItem
		{
			get
			{
				return convertedItem;
			}
			set
			{
				convertedItem = value;
			}
		}

		public ChartImporter(SerializationContext manager, ChartImportOptions options) : base(manager, "Chart")
		{
			importOptions = options;
		}

		/// <summary>
		/// Conversion must come after ReadAttributesAndChildren, because ChartConverter.ConvertToDV
		/// works on the region that call fills in.
		/// </summary>
		protected override void ReadItemContent2(NamespaceMappingXmlReader a, ChartRegion b)
		{
			ReadAttributesAndChildren<ChartRegion>(a, b, ReadChartChild, ReadNameAttribute);
			if (importOptions.ConvertToDV)
			{
				ConvertedItem = ChartConverter.ConvertToDV(b);
			}
		}

		/// <summary>
		/// Handles one child element of the chart. It returns true when the element was read here
		/// or by the shared data region reader, and false for any name it does not list.
		/// </summary>
		private bool ReadChartChild(ChartRegion a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
		{
			// A new SeriesReaderState per child element carries the chart into the ChartData
			// callback, which has no other way to reach it.
			SeriesReaderState d = new SeriesReaderState
			{
				chart = a
			};
			// Elements common to all data regions are tried first; the chart-specific switch runs
			// only when TryReadDataRegionElement does not take the element.
			if (TryReadDataRegionElement(d.chart, b, c))
			{
				return true;
			}
			switch (b.LocalName)
			{
				case "ChartData":
					((ChartImporter)c).ReadAttributesAndChildren<object>(b, new object(), d.ReadSeriesCollection, null);
					break;
				case "PageBreak":
					d.chart.PageBreak = c.ReadSurrogate<PageBreak>(b);
					break;
				case "ChartCategoryHierarchy":
					// The callback is created on first use and stored in a static field, so later
					// charts reuse the same delegate bound to DelegateCache.Instance.
					d.chart.ChartCategoryHierarchy = c.ReadAttributesAndChildren<ChartHierarchy>(b, new ChartHierarchy(), DelegateCache.CategoryHierarchyReader ?? (DelegateCache.CategoryHierarchyReader = DelegateCache.Instance.ReadCategoryMembers), null);
					break;
				case "ChartSeriesHierarchy":
					d.chart.ChartSeriesHierarchy = c.ReadAttributesAndChildren<ChartHierarchy>(b, new ChartHierarchy(), DelegateCache.SeriesHierarchyReader ?? (DelegateCache.SeriesHierarchyReader = DelegateCache.Instance.ReadSeriesMembers), null);
					break;
				case "ChartAreas":
					// Areas, palette colours and legends are read into new collections and then
					// added to the chart's existing ones.
					d.chart.ChartAreas.AddRange(((ChartImporter)c).ReadChartAreas(b));
					break;
				case "Palette":
					d.chart.Palette = b.ReadString();
					break;
				case "ChartCustomPaletteColors":
					d.chart.CustomPaletteColors.AddRange(((ChartImporter)c).ReadCustomPaletteColors(b));
					break;
				case "ChartTitles":
					// The chart keeps a single Title; ReadTitles picks it out of the ChartTitles
					// container.
					d.chart.Title = ((ChartImporter)c).ReadTitles(b);
					break;
				case "ChartLegends":
					d.chart.Legends.AddRange(((ChartImporter)c).ReadLegends(b));
					break;
				case "ChartNoDataMessage":
					// The no-data message has the same element shape as a title, so it is read
					// with ReadTitle.
					d.chart.ChartNoDataMessage = ReadTitle(b);
					break;
				default:
					return false;
			}
			return true;
		}

		private ICollection<ChartMember> ReadChartMembers(NamespaceMappingXmlReader a)
		{
			// Member callbacks call this again for nested ChartMembers elements, so the member
			// tree is as deep as the XML nesting.
			return ReadCollection<ChartMember>(a, new Collection<ChartMember>(), "ChartMember", DelegateCache.ChartMemberReader ?? (DelegateCache.ChartMemberReader = DelegateCache.Instance.ReadMemberChild), null, false);
		}

		private ICollection<ChartSortExpression> ReadSortExpressions(NamespaceMappingXmlReader a)
		{
			return ReadCollection<ChartSortExpression>(a, new Collection<ChartSortExpression>(), "SortExpression", DelegateCache.SortExpressionReader ?? (DelegateCache.SortExpressionReader = DelegateCache.Instance.ReadSortChild), null, false);
		}

		private ICollection<ChartLegend> ReadLegends(NamespaceMappingXmlReader a)
		{
			// ReadLegendChild is an instance method, so a new delegate is made on each call; the
			// name attribute reader is cached instead.
			return ReadCollection<ChartLegend>(a, new Collection<ChartLegend>(), "ChartLegend", ReadLegendChild, DelegateCache.LegendNameReader ?? (DelegateCache.LegendNameReader = DelegateCache.Instance.ReadLegendName), true);
		}

		private ChartTitle ReadTitle(NamespaceMappingXmlReader a)
		{
			// The state object keeps the reader; ReadTitleChild switches on that stored reader's
			// LocalName rather than on its own reader argument.
			TitleReaderState obj = new TitleReaderState
			{
				reader = a
			};
			return ReadAttributesAndChildren<ChartTitle>(obj.reader, new ChartTitle(), obj.ReadTitleChild, null);
		}

		/// <summary>
		/// Scans forward from the ChartTitles element and returns the first ChartTitle child, read
		/// with ReadTitle. If the container's closing tag comes first, an empty ChartTitle is
		/// returned.
		/// </summary>
		private ChartTitle ReadTitles(NamespaceMappingXmlReader a)
		{
			string name = a.LocalName;
			while (a.Read())
			{
				XmlNodeType nodeType = a.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					// Only the closing tag of the element this method started on ends the scan;
					// other closing tags and non-element nodes are passed over.
					if (nodeType == XmlNodeType.EndElement && a.LocalName == name)
					{
						break;
					}
					continue;
				}
				if (a.LocalName == "ChartTitle")
				{
					return ReadTitle(a);
				}
			}
			return new ChartTitle();
		}

		private ICollection<ChartArea> ReadChartAreas(NamespaceMappingXmlReader a)
		{
			return ReadCollection<ChartArea>(a, new Collection<ChartArea>(), "ChartArea", DelegateCache.ChartAreaReader ?? (DelegateCache.ChartAreaReader = DelegateCache.Instance.ReadAreaChild), null, true);
		}

		/// <summary>
		/// Gathers the text of each ChartCustomPaletteColor child as an expression. For example,
		/// two children holding Red and Blue give a collection of two parsed expressions, in
		/// document order.
		/// </summary>
		private CustomPaletteColorsCollection ReadCustomPaletteColors(NamespaceMappingXmlReader a)
		{
			CustomPaletteColorsCollection customPaletteColorsCollection = new CustomPaletteColorsCollection();
			string name = a.LocalName;
			// A self-closing container has no end tag, so without this early return the loop below
			// would read on into the following siblings.
			if (a.IsEmptyElement)
			{
				return customPaletteColorsCollection;
			}
			while (a.Read())
			{
				// On the first self-closing element met, reading stops and the colours gathered so
				// far are returned.
				if (a.IsEmptyElement)
				{
					return customPaletteColorsCollection;
				}
				XmlNodeType nodeType = a.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					// Reaching the container's own closing tag ends the outer loop with the
					// colours gathered so far.
					if (nodeType == XmlNodeType.EndElement && a.LocalName == name)
					{
						break;
					}
					continue;
				}
				// The inner loop reads the content of one colour element up to its closing
				// ChartCustomPaletteColor tag and adds each text node it meets.
				while (a.Read())
				{
					if (a.NodeType == XmlNodeType.EndElement && a.LocalName == "ChartCustomPaletteColor")
					{
						break;
					}
					if (a.NodeType == XmlNodeType.Text)
					{
						// Each text is parsed with a Variant result type, so a value may be a
						// literal or an expression.
						customPaletteColorsCollection.Add(ExpressionInfo.Parse(a.Value, ExpressionResultType.Variant));
					}
				}
			}
			return customPaletteColorsCollection;
		}

		/// <summary>
		/// Serves both category and value axes; each axis takes its Name from the attribute through
		/// the cached AxisNameReader.
		/// </summary>
		private IEnumerable<ChartAxis> ReadAxes(NamespaceMappingXmlReader a)
		{
			AxisReaderState obj = new AxisReaderState
			{
				reader = a
			};
			return ReadCollection<ChartAxis>(obj.reader, new Collection<ChartAxis>(), "ChartAxis", obj.ReadAxisChild, DelegateCache.AxisNameReader ?? (DelegateCache.AxisNameReader = DelegateCache.Instance.ReadAxisName), true);
		}

		/// <summary>
		/// Used for both major and minor grid lines of an axis.
		/// </summary>
		private ChartGridLines ReadGridLines(NamespaceMappingXmlReader a)
		{
			GridLineReaderState obj = new GridLineReaderState
			{
				reader = a
			};
			return ReadAttributesAndChildren<ChartGridLines>(obj.reader, new ChartGridLines(), obj.ReadGridLineChild, null);
		}

		/// <summary>
		/// Used for both major and minor tick marks of an axis.
		/// </summary>
		private ChartTickMarks ReadTickMarks(NamespaceMappingXmlReader a)
		{
			TickMarkReaderState obj = new TickMarkReaderState
			{
				reader = a
			};
			return ReadAttributesAndChildren<ChartTickMarks>(obj.reader, new ChartTickMarks(), obj.ReadTickMarkChild, null);
		}

		/// <summary>
		/// Each ChartSeries element becomes a ChartSeries2 whose Name comes from its Name
		/// attribute.
		/// </summary>
		private ICollection<ChartSeries2> ReadChartSeries(NamespaceMappingXmlReader a)
		{
			return ReadCollection<ChartSeries2>(a, new Collection<ChartSeries2>(), "ChartSeries", DelegateCache.ChartSeriesReader ?? (DelegateCache.ChartSeriesReader = DelegateCache.Instance.ReadSeriesChild), DelegateCache.SeriesNameReader ?? (DelegateCache.SeriesNameReader = DelegateCache.Instance.ReadSeriesName), true);
		}

		/// <summary>
		/// Works like ReadTitles: it returns the first Action child, read as a surrogate through
		/// the given serializer, or a new empty Action when none appears before the closing tag.
		/// DataPointReaderState reaches it through its Owner field.
		/// </summary>
		private Action ReadActionInfo(NamespaceMappingXmlReader a, ReportElementSerializer<ChartRegion> b)
		{
			string name = a.LocalName;
			while (a.Read())
			{
				XmlNodeType nodeType = a.NodeType;
				if (nodeType != XmlNodeType.Element)
				{
					if (nodeType == XmlNodeType.EndElement && a.LocalName == name)
					{
						break;
					}
					continue;
				}
				if (a.LocalName == "Action")
				{
					return b.ReadSurrogate<Action>(a);
				}
			}
			return new Action();
		}

		private ICollection<ChartDataPoint> ReadDataPoints(NamespaceMappingXmlReader a)
		{
			// Owner gives the data point callbacks access to this importer's private
			// ReadActionInfo; the state object also caches their child delegate.
			DataPointReaderState obj = new DataPointReaderState
			{
				Owner = this,
				reader = a
			};
			// Unlike the other collections, each item here is produced by ReadDataPoint, which
			// builds and fills a new ChartDataPoint itself.
			return ReadCollectionItems<ChartDataPoint>(obj.reader, new Collection<ChartDataPoint>(), "ChartDataPoint", obj.ReadDataPoint, false);
		}

		private ChartDataLabel ReadDataLabel(NamespaceMappingXmlReader a)
		{
			return ReadAttributesAndChildren<ChartDataLabel>(a, new ChartDataLabel(), DelegateCache.DataLabelReader ?? (DelegateCache.DataLabelReader = DelegateCache.Instance.ReadDataLabelChild), null);
		}

		private ChartMarker ReadMarker(NamespaceMappingXmlReader a)
		{
			MarkerReaderState obj = new MarkerReaderState
			{
				reader = a
			};
			return ReadAttributesAndChildren<ChartMarker>(obj.reader, new ChartMarker(), obj.ReadMarkerChild, null);
		}

		/// <summary>
		/// Reads one child of a ChartLegend. Hidden and MaxAutoSize are stored as expressions,
		/// Position as plain text, and the legend title uses the same reader as chart titles.
		/// </summary>
		private bool ReadLegendChild(ChartLegend a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
		{
			switch (b.LocalName)
			{
				case "Hidden":
					a.Hidden = ReportElementSerializer<ChartRegion>.ReadExpression(b);
					break;
				case "Style":
					a.Style = c.ReadSurrogate<Style>(b);
					break;
				case "Position":
					a.Position = b.ReadString();
					break;
				case "ChartLegendTitle":
					a.Title = ReadTitle(b);
					break;
				case "MaxAutoSize":
					a.MaxAutoSize = ReportElementSerializer<ChartRegion>.ReadExpression(b);
					break;
				default:
					return false;
			}
			return true;
		}

		/// <summary>
		/// Holds callbacks that need no per-call state, so one shared Instance serves every chart.
		/// The static delegate fields stay null until the matching reader method first asks for
		/// them.
		/// </summary>
		[Serializable]
		private sealed class DelegateCache
		{
			public static Func<ChartHierarchy, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> CategoryHierarchyReader;

			public static Func<ChartHierarchy, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> SeriesHierarchyReader;

			public static Func<ChartMember, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> ChartMemberReader;

			public static Func<ChartSortExpression, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> SortExpressionReader;

			public static Action<ChartLegend, NamespaceMappingXmlReader> LegendNameReader;

			public static Func<ChartArea, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> ChartAreaReader;

			public static Action<ChartAxis, NamespaceMappingXmlReader> AxisNameReader;

			public static Func<ChartSeries2, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> ChartSeriesReader;

			public static Action<ChartSeries2, NamespaceMappingXmlReader> SeriesNameReader;

			public static Func<ChartDataLabel, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> DataLabelReader;

			public static readonly DelegateCache Instance = new DelegateCache();

			/// <summary>
			/// The category and series hierarchies are read the same way: only a ChartMembers child
			/// is accepted, and its members are added to the hierarchy.
			/// </summary>
			internal bool ReadCategoryMembers(ChartHierarchy a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				if (b.LocalName == "ChartMembers")
				{
					a.ChartMembers.AddRange(((ChartImporter)c).ReadChartMembers(b));
					return true;
				}
				return false;
			}

			internal bool ReadSeriesMembers(ChartHierarchy a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				if (b.LocalName == "ChartMembers")
				{
					a.ChartMembers.AddRange(((ChartImporter)c).ReadChartMembers(b));
					return true;
				}
				return false;
			}

			/// <summary>
			/// Reads one child of a ChartMember. A nested ChartMembers child goes back through
			/// ReadChartMembers, which builds the member tree.
			/// </summary>
			internal bool ReadMemberChild(ChartMember a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Group":
						a.Grouping = c.ReadSurrogate<Grouping>(b);
						break;
					case "SortExpressions":
						a.SortExpressions.AddRange(((ChartImporter)c).ReadSortExpressions(b));
						break;
					case "Label":
						a.Label = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "ChartMembers":
						a.ChartMembers.AddRange(((ChartImporter)c).ReadChartMembers(b));
						break;
					default:
						return false;
				}
				return true;
			}

			internal bool ReadSortChild(ChartSortExpression a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Direction":
						// ReadEnum is given the current Direction as well as the reader.
						a.Direction = RdlReaderExtensions.ReadEnum(b, a.Direction, false);
						break;
					case "Value":
						a.Value = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					default:
						return false;
				}
				return true;
			}

			internal void ReadLegendName(ChartLegend a, NamespaceMappingXmlReader b)
			{
				a.Name = b.GetAttribute("Name");
			}

			/// <summary>
			/// Category and value axes are read by the same ReadAxes and kept in separate lists on
			/// the area.
			/// </summary>
			internal bool ReadAreaChild(ChartArea a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Style":
						a.Style = c.ReadSurrogate<Style>(b);
						break;
					case "ChartCategoryAxes":
						a.CategoryAxes.AddRange(((ChartImporter)c).ReadAxes(b));
						break;
					case "ChartValueAxes":
						a.ValueAxes.AddRange(((ChartImporter)c).ReadAxes(b));
						break;
					default:
						return false;
				}
				return true;
			}

			internal void ReadAxisName(ChartAxis a, NamespaceMappingXmlReader b)
			{
				a.Name = b.GetAttribute("Name");
			}

			/// <summary>
			/// A LegendReaderState is made for each child so that a ChartItemInLegend child can be
			/// read with the reader stored on it.
			/// </summary>
			internal bool ReadSeriesChild(ChartSeries2 a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				LegendReaderState d = new LegendReaderState
				{
					Reader = b
				};
				switch (d.Reader.LocalName)
				{
					case "ChartDataPoints":
						a.DataPoints.AddRange(((ChartImporter)c).ReadDataPoints(d.Reader));
						break;
					case "Type":
						a.Type = d.Reader.ReadString();
						break;
					case "Subtype":
						a.Subtype = d.Reader.ReadString();
						break;
					case "ValueAxisName":
						a.ValueAxisName = d.Reader.ReadString();
						break;
					case "CategoryAxisName":
						a.CategoryAxisName = d.Reader.ReadString();
						break;
					case "Hidden":
						a.Visible = ReportElementSerializer<ChartRegion>.ReadExpression(d.Reader);
						break;
					case "ChartItemInLegend":
						// The legend item is read through the serializer, with a callback that
						// switches on the stored reader.
						a.ChartItemInLegend = c.ReadAttributesAndChildren<ChartLegendItem>(d.Reader, new ChartLegendItem(), d.ReadLegendItemChild, null);
						break;
					default:
						return false;
				}
				return true;
			}

			internal void ReadSeriesName(ChartSeries2 a, NamespaceMappingXmlReader b)
			{
				a.Name = b.GetAttribute("Name");
			}

			internal bool ReadDataLabelChild(ChartDataLabel a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Position":
						a.Position = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Rotation":
						a.Rotation = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Style":
						a.Style = c.ReadSurrogate<Style>(b);
						break;
					case "Label":
						a.Value = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Tooltip":
						a.Tooltip = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Visible":
						a.Visible = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					default:
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Carries the reader for ReadTitleChild, which ChartTitles, ChartNoDataMessage, legend
		/// titles and axis titles all use.
		/// </summary>
		private sealed class TitleReaderState
		{
			public NamespaceMappingXmlReader reader;

			internal bool ReadTitleChild(ChartTitle a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (reader.LocalName)
				{
					case "Position":
						a.Position = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "TextAlign":
						a.TextAlign = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Caption":
						a.Caption = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Style":
						a.Style = c.ReadSurrogate<Style>(b);
						break;
					default:
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Carries the reader used by most axis values; the Style and nested reader calls use the
		/// callback's own reader argument.
		/// </summary>
		private sealed class AxisReaderState
		{
			public NamespaceMappingXmlReader reader;

			internal bool ReadAxisChild(ChartAxis a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Interval":
						a.Interval = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Location":
						// Location is kept as plain text, not as an expression.
						a.Location = b.ReadString();
						break;
					case "LogScale":
						a.LogScale = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Angle":
						a.LabelsAngle = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Style":
						a.Style = c.ReadSurrogate<Style>(b);
						break;
					case "Reverse":
						a.Reverse = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "LogBase":
						a.LogBase = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "CrossAt":
						// CrossAt, Maximum and Minimum are read as text and parsed with a Variant
						// result type, while the other value children go through ReadExpression.
						a.CrossAt = ExpressionInfo.Parse(b.ReadString(), ExpressionResultType.Variant);
						break;
					case "Maximum":
						a.Max = ExpressionInfo.Parse(b.ReadString(), ExpressionResultType.Variant);
						break;
					case "Minimum":
						a.Min = ExpressionInfo.Parse(b.ReadString(), ExpressionResultType.Variant);
						break;
					case "Visible":
						a.Visible = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "ChartMajorGridLines":
						// Major and minor grid lines share ReadGridLines, and major and minor tick
						// marks share ReadTickMarks; only the property they fill differs.
						a.MajorGridLines = ((ChartImporter)c).ReadGridLines(b);
						break;
					case "ChartMajorTickMarks":
						a.MajorTickMarks = ((ChartImporter)c).ReadTickMarks(b);
						break;
					case "ChartMinorGridLines":
						a.MinorGridLines = ((ChartImporter)c).ReadGridLines(b);
						break;
					case "ChartMinorTickMarks":
						a.MinorTickMarks = ((ChartImporter)c).ReadTickMarks(b);
						break;
					case "HideLabels":
						a.HideLabels = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "ChartAxisTitle":
						a.Title = ((ChartImporter)c).ReadTitle(b);
						break;
					default:
						return false;
				}
				return true;
			}
		}

		private sealed class GridLineReaderState
		{
			public NamespaceMappingXmlReader reader;

			/// <summary>
			/// Reads Interval, Enabled or Style of a grid lines element; it returns false for any
			/// other child.
			/// </summary>
			internal bool ReadGridLineChild(ChartGridLines a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Interval":
						a.Interval = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Enabled":
						a.Enabled = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Style":
						a.Style = c.ReadSurrogate<Style>(b);
						break;
					default:
						return false;
				}
				return true;
			}
		}

		private sealed class TickMarkReaderState
		{
			public NamespaceMappingXmlReader reader;

			/// <summary>
			/// Reads Length, Type, Enabled or Style of a tick marks element; it returns false for
			/// any other child.
			/// </summary>
			internal bool ReadTickMarkChild(ChartTickMarks a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Length":
						a.Length = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Type":
						a.Type = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Enabled":
						a.Enabled = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Style":
						a.Style = c.ReadSurrogate<Style>(b);
						break;
					default:
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Carries the reader for the legend item callback of a series; ReadLegendItemChild
		/// switches on this stored reader.
		/// </summary>
		private sealed class LegendReaderState
		{
			public NamespaceMappingXmlReader Reader;

			internal bool ReadLegendItemChild(ChartLegendItem a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (Reader.LocalName)
				{
					case "LegendText":
						a.LegendText = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Hidden":
						a.Hidden = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
				}
				return true;
			}
		}

		/// <summary>
		/// Made once per ChartDataPoints element, so all points of that element share Owner, the
		/// reader and the cached child delegate.
		/// </summary>
		private sealed class DataPointReaderState
		{
			public ChartImporter Owner;

			public NamespaceMappingXmlReader reader;

			/// <summary>
			/// Filled on the first ReadDataPoint call and reused for the remaining points of the
			/// same collection.
			/// </summary>
			public Func<ChartDataPoint, NamespaceMappingXmlReader, ReportElementSerializer<ChartRegion>, bool> DataPointReader;

			internal ChartDataPoint ReadDataPoint(NamespaceMappingXmlReader a, ReportElementSerializer<ChartRegion> b)
			{
				return b.ReadAttributesAndChildren<ChartDataPoint>(a, new ChartDataPoint(), DataPointReader ?? (DataPointReader = ReadDataPointChild), null);
			}

			/// <summary>
			/// Reads one child of a data point. Legend item and value children go through a
			/// DataPointValuesReaderState made for this child, and the action is read by the owning
			/// importer.
			/// </summary>
			internal bool ReadDataPointChild(ChartDataPoint a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				DataPointValuesReaderState d = new DataPointValuesReaderState
				{
					Reader = b
				};
				switch (d.Reader.LocalName)
				{
					case "DataElementOutput":
						a.DataElementOutput = RdlReaderExtensions.ReadEnum(d.Reader, a.DataElementOutput, false);
						break;
					case "ChartItemInLegend":
						// The legend item and the data point values are read through the
						// serializer, passing the stored collection reader.
						a.ChartItemInLegend = c.ReadAttributesAndChildren<ChartLegendItem>(reader, new ChartLegendItem(), d.ReadLegendItemEntry, null);
						break;
					case "ActionInfo":
						a.Action = Owner.ReadActionInfo(d.Reader, c);
						break;
					case "DataElementName":
						a.DataElementName = d.Reader.ReadString();
						break;
					case "ChartDataPointValues":
						a.ChartDataPointValues = c.ReadAttributesAndChildren<ChartDataPointValues>(reader, new ChartDataPointValues(), d.ReadPointValuesChild, null);
						break;
					case "ChartDataLabel":
						a.ChartDataLabel = ((ChartImporter)c).ReadDataLabel(d.Reader);
						break;
					case "ChartMarker":
						a.Marker = ((ChartImporter)c).ReadMarker(d.Reader);
						break;
					case "Style":
						a.Style = c.ReadSurrogate<Style>(d.Reader);
						break;
					case "ToolTip":
						a.ToolTip = ReportElementSerializer<ChartRegion>.ReadExpression(d.Reader);
						break;
					default:
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// Carries the reader for the data point value and legend item callbacks; both switch on
		/// this stored reader.
		/// </summary>
		private sealed class DataPointValuesReaderState
		{
			public NamespaceMappingXmlReader Reader;

			/// <summary>
			/// Reads one value child of a data point, such as X, Y, High, Low or Size, into an
			/// expression of the same name.
			/// </summary>
			internal bool ReadPointValuesChild(ChartDataPointValues a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (Reader.LocalName)
				{
					case "X":
						a.X = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "Y":
						a.Y = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "High":
						a.High = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "Low":
						a.Low = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "Start":
						a.Start = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "End":
						a.End = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "Mean":
						a.Mean = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "Median":
						a.Median = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
					case "Size":
						a.Size = ReportElementSerializer<ChartRegion>.ReadExpression(Reader);
						break;
				}
				return true;
			}

			internal bool ReadLegendItemEntry(ChartLegendItem a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (Reader.LocalName)
				{
					case "LegendText":
						a.LegendText = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					case "Hidden":
						a.Hidden = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
				}
				return true;
			}
		}

		private sealed class MarkerReaderState
		{
			public NamespaceMappingXmlReader reader;

			/// <summary>
			/// Reads Size, Style or Type of a marker; it returns false for any other child.
			/// </summary>
			internal bool ReadMarkerChild(ChartMarker a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				switch (b.LocalName)
				{
					case "Size":
						a.Size = ReportElementSerializer<ChartRegion>.ReadExpression(reader);
						break;
					case "Style":
						a.Style = c.ReadSurrogate<Style>(b);
						break;
					case "Type":
						a.Type = ReportElementSerializer<ChartRegion>.ReadExpression(b);
						break;
					default:
						return false;
				}
				return true;
			}
		}

		/// <summary>
		/// The import region only exists while a chart is read: it is replaced by the converted
		/// chart, so it is never written back.
		/// </summary>
		protected override void WriteItemContent2(XmlWriter writer, ChartRegion item)
		{
			throw new NotSupportedException("A chart import region is not written; the converted chart is.");
		}

		/// <summary>
		/// Carries the chart being read, so the ChartData callback can add series to it even though
		/// its target argument is a throwaway object.
		/// </summary>
		private sealed class SeriesReaderState
		{
			public ChartRegion chart;

			/// <summary>
			/// Only a ChartSeriesCollection child is accepted; its series are added to the chart's
			/// ChartData, and any other child returns false.
			/// </summary>
			internal bool ReadSeriesCollection(object a, NamespaceMappingXmlReader b, ReportElementSerializer<ChartRegion> c)
			{
				if (b.LocalName == "ChartSeriesCollection")
				{
					chart.ChartData.ChartSeriesCollection.AddRange(((ChartImporter)c).ReadChartSeries(b));
					return true;
				}
				return false;
			}
		}
	}
}
