/*
 * Turns chart axis markup, read forward through an XmlReader, into model objects: the plot area,
 * the four axis kinds it holds, and smaller settings such as scaling, display units, tick marks
 * and picture options. Leaf readers take the single val attribute of the current element and
 * return a new value object. Container readers walk the element's children by depth and pass each
 * known child to another reader, so control nests from the plot area down to the axes and from
 * there to scaling and units. Each reader starts on its own start element, and unknown children
 * are skipped. A malformed value throws out through every caller, because nothing here catches.
 */
namespace GrapeCity.Documents.Excel
{
	using GrapeCity.Documents.Excel.Drawing.OOModels;
	using System;
	using System.Xml;
	
	
	internal partial class ChartXmlReader
	{
		
		/// <summary>
		/// An empty element with no attributes returns the default CrossesValue. Otherwise every
		/// attribute is visited and only val is used. Enum.Parse is case-sensitive here, so the
		/// text must match a CrossesType member name exactly or be a numeric string; anything else
		/// throws ArgumentException. MoveToElement returns the reader from the attribute to the
		/// element, so the container loop that called this reads on from the right node. The other
		/// leaf readers below follow this same pattern.
		/// </summary>
		public static CrossesValue ReadCrosses(XmlReader reader)
		{
			CrossesValue result = new CrossesValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Crosses = (CrossesType)Enum.Parse(typeof(CrossesType), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Only ReadValAx calls this, for its crossBetween child. The parsed AxisPositionType is
		/// stored in Alignment, and the same exact-name rule for Enum.Parse applies.
		/// </summary>
		public static AlignmentHolder ReadCrossBetween(XmlReader reader)
		{
			AlignmentHolder result = new AlignmentHolder();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Alignment = (AxisPositionType)Enum.Parse(typeof(AxisPositionType), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// All four axis readers use this for both majorTickMark and minorTickMark. The element
		/// name in the caller's switch decides which property gets the result.
		/// </summary>
		public static TickMarkValue ReadTickMark(XmlReader reader)
		{
			TickMarkValue result = new TickMarkValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.TickMark = (TickMarkType)Enum.Parse(typeof(TickMarkType), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Parses the val text into TickLabelPosition2. An element that has attributes but no val
		/// still returns the default LabelPositionValue.
		/// </summary>
		public static LabelPositionValue ReadTickLabelPosition(XmlReader reader)
		{
			LabelPositionValue result = new LabelPositionValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.LabelPosition = (TickLabelPosition2)Enum.Parse(typeof(TickLabelPosition2), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// ushort.Parse uses the current culture and accepts only 0 to 65535. For example, "3"
		/// gives 3, "70000" throws OverflowException, and "-1" or "2.5" also throw. The same reader
		/// serves both label skip and mark skip in the category and series axes.
		/// </summary>
		public static UShortValue ReadTickSkip(XmlReader reader)
		{
			UShortValue result = new UShortValue();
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
		/// ReadDateAx uses this for its base, major and minor time units. Each of those lands in a
		/// different property.
		/// </summary>
		public static TimeUnitValue ReadTimeUnit(XmlReader reader)
		{
			TimeUnitValue result = new TimeUnitValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Unit = (TimeUnit2)Enum.Parse(typeof(TimeUnit2), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// ReadContentAsDouble converts with XML schema rules rather than the current culture. So
		/// "0.5" parses, "0,5" throws FormatException, and "INF" gives positive infinity. No range
		/// check is made, so zero or negative units pass through as written.
		/// </summary>
		public static ScaleValue ReadUnit(XmlReader reader)
		{
			ScaleValue result = new ScaleValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Amount = reader.ReadContentAsDouble();
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Fills Unit from BuiltInUnitType. ReadDispUnits calls it for builtInUnit.
		/// </summary>
		public static UnitValue ReadBuiltInUnit(XmlReader reader)
		{
			UnitValue result = new UnitValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Unit = (BuiltInUnitType)Enum.Parse(typeof(BuiltInUnitType), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Reached only through ReadPictureOptions, for its pictureFormat child.
		/// </summary>
		public static PatternValue ReadPictureFormat(XmlReader reader)
		{
			PatternValue result = new PatternValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Pattern = (PictureStackMode)Enum.Parse(typeof(PictureStackMode), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Reads the stack unit as a double with the same XML number rules as ReadUnit. It is
		/// stored in Ratio.
		/// </summary>
		public static RatioValue ReadPictureStackUnit(XmlReader reader)
		{
			RatioValue result = new RatioValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Ratio = reader.ReadContentAsDouble();
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Any empty element returns the default object. The first test catches one with no
		/// attributes and the second catches the rest, since a container's own attributes are not
		/// read. The three apply flags land in Origin, Start and End. Format and stack unit are
		/// handed to their leaf readers. If a child appears twice, the later one overwrites the
		/// earlier.
		/// </summary>
		public static GradientGeometry ReadPictureOptions(XmlReader reader)
		{
			GradientGeometry result = new GradientGeometry();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			// The start depth is the exit marker. For example, if pictureOptions sits at depth 3,
			// its children are at depth 4 and its end tag is reported at depth 3 again, which ends
			// the loop. Grandchildren at depth 5 fall through the switch and are read past.
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				// Whitespace, comments and child end tags fail this test and are simply read past.
				// Element names with no case are skipped along with their content.
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "applyToFront":
							result.Origin = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "applyToSides":
							result.Start = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "applyToEnd":
							result.End = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "pictureFormat":
							result.Pattern = ChartXmlReader.ReadPictureFormat(reader);
							break;
						case "pictureStackUnit":
							result.Ratio = ChartXmlReader.ReadPictureStackUnit(reader);
							break;
					}
				}
				// Checked again after dispatch because a child reader has moved the reader. If it
				// stopped on a node at or above this element's depth, the next Read would carry
				// the loop past this element into its siblings.
				if (reader.Depth <= depth)
				{
					break;
				}
			}
			// After the loop the reader normally sits on the end tag, so this call only matters if
			// it were left on an attribute.
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Uses the same depth walk as ReadPictureOptions. Layout goes to Tags, the text source to
		/// Marker, shape properties to Style and text properties to Shadow.
		/// </summary>
		public static MarkerFormat ReadDispUnitsLabel(XmlReader reader)
		{
			MarkerFormat result = new MarkerFormat();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "layout":
							result.Tags = ChartXmlReader.ReadLayout(reader);
							break;
						case "tx":
							result.Marker = ChartXmlReader.ReadStringDataSource(reader);
							break;
						case "spPr":
							result.Style = ChartXmlReader.ReadShapeProperties2(reader);
							break;
						case "txPr":
							result.Shadow = ChartXmlReader.ReadTextBody2(reader);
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
		/// custUnit and builtInUnit are stored in separate properties, Appearance and Unit. A
		/// document carrying both yields both, and nothing here chooses between them. dispUnitsLbl
		/// recurses into ReadDispUnitsLabel.
		/// </summary>
		public static FormatSet ReadDispUnits(XmlReader reader)
		{
			FormatSet result = new FormatSet();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "custUnit":
							result.Appearance = ChartXmlReader.ReadDoubleValue(reader);
							break;
						case "builtInUnit":
							result.Unit = ChartXmlReader.ReadBuiltInUnit(reader);
							break;
						case "dispUnitsLbl":
							result.Format = ChartXmlReader.ReadDispUnitsLabel(reader);
							break;
						case "extLst":
							result.Effects = ChartXmlReader.ReadExtensionContainer(reader);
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
		/// The AxisOrientation value is stored in BoundsMode. ReadScaling calls this for its
		/// orientation child.
		/// </summary>
		public static BoundsModeValue ReadOrientation(XmlReader reader)
		{
			BoundsModeValue result = new BoundsModeValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.BoundsMode = (AxisOrientation)Enum.Parse(typeof(AxisOrientation), reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// The log base is read as a double with no range check. A base of 1, 0 or a negative
		/// number is returned exactly as written.
		/// </summary>
		public static AmountValue ReadLogBase(XmlReader reader)
		{
			AmountValue result = new AmountValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Amount = reader.ReadContentAsDouble();
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// Every axis reader calls this for scaling. logBase goes to Amount, orientation to
		/// BoundsMode, max to Appearance and min to Shape. Children may come in any order, since
		/// each lands in its own property.
		/// </summary>
		public static BoundsFormat ReadScaling(XmlReader reader)
		{
			BoundsFormat result = new BoundsFormat();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "logBase":
							result.Amount = ChartXmlReader.ReadLogBase(reader);
							break;
						case "orientation":
							result.BoundsMode = ChartXmlReader.ReadOrientation(reader);
							break;
						case "max":
							result.Appearance = ChartXmlReader.ReadDoubleValue(reader);
							break;
						case "min":
							result.Shape = ChartXmlReader.ReadDoubleValue(reader);
							break;
						case "extLst":
							result.Effects = ChartXmlReader.ReadExtensionContainer(reader);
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
		
		public static SizeValue ReadLabelOffset(XmlReader reader)
		{
			SizeValue result = new SizeValue();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			while (reader.MoveToNextAttribute())
			{
				if (reader.LocalName == "val")
				{
					result.Size = ushort.Parse(reader.ReadContentAsString());
				}
			}
			reader.MoveToElement();
			return result;
		}
		
		/// <summary>
		/// An existing options object is returned unchanged and never merged with defaults.
		/// Otherwise a new ChartOptions3 gets one ChartSeriesOptions3, whose SeriesIndex is 0.5
		/// converted by FormulaUtil.PointsToEmu. Its Kind is LineCapStyle2.Flat2, Mode is
		/// LineCompoundType.Single2 and AxisKind is PenAlignment.Center2. It also gets a ChartFloor
		/// with a SheetDrawingModel line.
		/// </summary>
		private static ChartOptions3 EnsureAxisShapeDefaults(ChartOptions3 options, string kind)
		{
			ChartOptions3 result;
			if (options != null)
			{
				return options;
			}
			else
			{
				result = new ChartOptions3();
				ChartSeriesOptions3 series = new ChartSeriesOptions3();
				series.SeriesIndex = FormulaUtil.PointsToEmu(0.5);
				series.Kind = new LineCapStyle2?(LineCapStyle2.Flat2);
				series.Mode = LineCompoundType.Single2;
				series.AxisKind = PenAlignment.Center2;
				series.PlotArea = new ChartFloor();
				series.PlotArea.Line = new SheetDrawingModel();
				// majorGridlines and axis receive the same three-byte payload and minorGridlines a
				// different one. Any other kind string, including null, leaves Payload unset but
				// still returns the series and its line object.
				if (kind == "majorGridlines")
				{
					series.PlotArea.Line.Payload = new byte[] {
							137,
							137,
							137};
				}
				else if (kind == "minorGridlines")
				{
					series.PlotArea.Line.Payload = new byte[] {
							188,
							188,
							188};
				}
				else if (kind == "axis")
				{
					series.PlotArea.Line.Payload = new byte[] {
							137,
							137,
							137};
					// Only the axis kind also gets a ChartPlotArea in LegendOptions.
					result.LegendOptions = new ChartPlotArea();
				}
				result.SoftEdgeFormat = series;
				return result;
			}
		}
		
		/// <summary>
		/// The sixteen cases from axId through crossesAt also appear in ReadDateAx, ReadSerAx and
		/// ReadValAx, and they fill the same property names there. The cases after them are
		/// specific to category axes. axId and crossAx are both read as integers, into
		/// BaseExtensions and Extensions, and no matching between axes happens here.
		/// </summary>
		public static SeriesDetailExtended ReadCatAx(XmlReader reader)
		{
			SeriesDetailExtended result = new SeriesDetailExtended();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "axId":
							result.BaseExtensions = ChartXmlReader.ReadIntValue(reader);
							break;
						case "scaling":
							result.Bounds = ChartXmlReader.ReadScaling(reader);
							break;
						case "delete":
							result.Text = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "axPos":
							result.AxisPosition = ChartXmlReader.ReadSizeRepresentsValue(reader);
							break;
						// Major and minor gridlines both go through ReadChartLines. Only the
						// element name decides whether the result lands in Entries or Options.
						case "majorGridlines":
							result.Entries = ChartXmlReader.ReadChartLines(reader);
							break;
						case "minorGridlines":
							result.Options = ChartXmlReader.ReadChartLines(reader);
							break;
						case "title":
							result.Effect = ChartXmlReader.ReadTitle(reader);
							break;
						case "numFmt":
							result.Fill = ChartXmlReader.ReadNumberFormat(reader);
							break;
						case "majorTickMark":
							result.TickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "minorTickMark":
							result.MinorTickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "tickLblPos":
							result.LabelPosition = ChartXmlReader.ReadTickLabelPosition(reader);
							break;
						case "spPr":
							result.Style = ChartXmlReader.ReadShapeProperties2(reader);
							break;
						case "txPr":
							result.Shadow = ChartXmlReader.ReadTextBody2(reader);
							break;
						case "crossAx":
							result.Extensions = ChartXmlReader.ReadIntValue(reader);
							break;
						// crosses and crossesAt are kept independently in Crosses and Appearance.
						// If both are present, both survive.
						case "crosses":
							result.Crosses = ChartXmlReader.ReadCrosses(reader);
							break;
						case "crossesAt":
							result.Appearance = ChartXmlReader.ReadDoubleValue(reader);
							break;
						// The category-only children are stored as follows: auto in Caption,
						// lblAlgn in Font via ReadEnumValueB, lblOffset in Size, the two skips in
						// Width and Height, and noMultiLvlLbl in Rotation.
						case "auto":
							result.Caption = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "lblAlgn":
							result.Font = ChartXmlReader.ReadEnumValueB(reader);
							break;
						case "lblOffset":
							result.Size = ChartXmlReader.ReadLabelOffset(reader);
							break;
						case "tickLblSkip":
							result.Width = ChartXmlReader.ReadTickSkip(reader);
							break;
						case "tickMarkSkip":
							result.Height = ChartXmlReader.ReadTickSkip(reader);
							break;
						case "noMultiLvlLbl":
							result.Rotation = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "extLst":
							result.Effects = ChartXmlReader.ReadExtensionContainer(reader);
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
		/// This repeats the shared axis cases from ReadCatAx. Here auto goes to Owner and lblOffset
		/// to Geometry rather than Caption and Size. There is no case for lblAlgn, tickLblSkip or
		/// tickMarkSkip, so those children are ignored on a date axis.
		/// </summary>
		public static ShapeBinding ReadDateAx(XmlReader reader)
		{
			ShapeBinding result = new ShapeBinding();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "axId":
							result.BaseExtensions = ChartXmlReader.ReadIntValue(reader);
							break;
						case "scaling":
							result.Bounds = ChartXmlReader.ReadScaling(reader);
							break;
						case "delete":
							result.Text = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "axPos":
							result.AxisPosition = ChartXmlReader.ReadSizeRepresentsValue(reader);
							break;
						case "majorGridlines":
							result.Entries = ChartXmlReader.ReadChartLines(reader);
							break;
						case "minorGridlines":
							result.Options = ChartXmlReader.ReadChartLines(reader);
							break;
						case "title":
							result.Effect = ChartXmlReader.ReadTitle(reader);
							break;
						case "numFmt":
							result.Fill = ChartXmlReader.ReadNumberFormat(reader);
							break;
						case "majorTickMark":
							result.TickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "minorTickMark":
							result.MinorTickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "tickLblPos":
							result.LabelPosition = ChartXmlReader.ReadTickLabelPosition(reader);
							break;
						case "spPr":
							result.Style = ChartXmlReader.ReadShapeProperties2(reader);
							break;
						case "txPr":
							result.Shadow = ChartXmlReader.ReadTextBody2(reader);
							break;
						case "crossAx":
							result.Extensions = ChartXmlReader.ReadIntValue(reader);
							break;
						case "crosses":
							result.Crosses = ChartXmlReader.ReadCrosses(reader);
							break;
						case "crossesAt":
							result.Appearance = ChartXmlReader.ReadDoubleValue(reader);
							break;
						case "auto":
							result.Owner = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "lblOffset":
							result.Geometry = ChartXmlReader.ReadLabelOffset(reader);
							break;
						// The base, major and minor time units land in StartPoint, EndPoint and
						// Anchor. The numeric majorUnit and minorUnit land in StartMarker and
						// EndMarker. A unit count and its time unit therefore arrive in different
						// properties and are not combined here.
						case "baseTimeUnit":
							result.StartPoint = ChartXmlReader.ReadTimeUnit(reader);
							break;
						case "majorUnit":
							result.StartMarker = ChartXmlReader.ReadUnit(reader);
							break;
						case "majorTimeUnit":
							result.EndPoint = ChartXmlReader.ReadTimeUnit(reader);
							break;
						case "minorUnit":
							result.EndMarker = ChartXmlReader.ReadUnit(reader);
							break;
						case "minorTimeUnit":
							result.Anchor = ChartXmlReader.ReadTimeUnit(reader);
							break;
						case "extLst":
							result.Effects = ChartXmlReader.ReadExtensionContainer(reader);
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
		/// A series axis keeps the shared cases plus the two skip counts, which go to Source and
		/// Target. Children such as auto, lblOffset or units match no case and are ignored.
		/// </summary>
		public static ConnectorBinding ReadSerAx(XmlReader reader)
		{
			ConnectorBinding result = new ConnectorBinding();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "axId":
							result.BaseExtensions = ChartXmlReader.ReadIntValue(reader);
							break;
						case "scaling":
							result.Bounds = ChartXmlReader.ReadScaling(reader);
							break;
						case "delete":
							result.Text = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "axPos":
							result.AxisPosition = ChartXmlReader.ReadSizeRepresentsValue(reader);
							break;
						case "majorGridlines":
							result.Entries = ChartXmlReader.ReadChartLines(reader);
							break;
						case "minorGridlines":
							result.Options = ChartXmlReader.ReadChartLines(reader);
							break;
						case "title":
							result.Effect = ChartXmlReader.ReadTitle(reader);
							break;
						case "numFmt":
							result.Fill = ChartXmlReader.ReadNumberFormat(reader);
							break;
						case "majorTickMark":
							result.TickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "minorTickMark":
							result.MinorTickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "tickLblPos":
							result.LabelPosition = ChartXmlReader.ReadTickLabelPosition(reader);
							break;
						case "spPr":
							result.Style = ChartXmlReader.ReadShapeProperties2(reader);
							break;
						case "txPr":
							result.Shadow = ChartXmlReader.ReadTextBody2(reader);
							break;
						case "crossAx":
							result.Extensions = ChartXmlReader.ReadIntValue(reader);
							break;
						case "crosses":
							result.Crosses = ChartXmlReader.ReadCrosses(reader);
							break;
						case "crossesAt":
							result.Appearance = ChartXmlReader.ReadDoubleValue(reader);
							break;
						case "tickLblSkip":
							result.Source = ChartXmlReader.ReadTickSkip(reader);
							break;
						case "tickMarkSkip":
							result.Target = ChartXmlReader.ReadTickSkip(reader);
							break;
						case "extLst":
							result.Effects = ChartXmlReader.ReadExtensionContainer(reader);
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
		/// A value axis adds crossBetween in Series, the major and minor units as doubles in Label
		/// and Marker, and the dispUnits subtree in Format.
		/// </summary>
		public static ChartBinding ReadValAx(XmlReader reader)
		{
			ChartBinding result = new ChartBinding();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "axId":
							result.BaseExtensions = ChartXmlReader.ReadIntValue(reader);
							break;
						case "scaling":
							result.Bounds = ChartXmlReader.ReadScaling(reader);
							break;
						case "delete":
							result.Text = ChartXmlReader.ReadBoolValue(reader);
							break;
						case "axPos":
							result.AxisPosition = ChartXmlReader.ReadSizeRepresentsValue(reader);
							break;
						case "majorGridlines":
							result.Entries = ChartXmlReader.ReadChartLines(reader);
							break;
						case "minorGridlines":
							result.Options = ChartXmlReader.ReadChartLines(reader);
							break;
						case "title":
							result.Effect = ChartXmlReader.ReadTitle(reader);
							break;
						case "numFmt":
							result.Fill = ChartXmlReader.ReadNumberFormat(reader);
							break;
						case "majorTickMark":
							result.TickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "minorTickMark":
							result.MinorTickMark = ChartXmlReader.ReadTickMark(reader);
							break;
						case "tickLblPos":
							result.LabelPosition = ChartXmlReader.ReadTickLabelPosition(reader);
							break;
						case "spPr":
							result.Style = ChartXmlReader.ReadShapeProperties2(reader);
							break;
						case "txPr":
							result.Shadow = ChartXmlReader.ReadTextBody2(reader);
							break;
						case "crossAx":
							result.Extensions = ChartXmlReader.ReadIntValue(reader);
							break;
						case "crosses":
							result.Crosses = ChartXmlReader.ReadCrosses(reader);
							break;
						case "crossesAt":
							result.Appearance = ChartXmlReader.ReadDoubleValue(reader);
							break;
						case "crossBetween":
							result.Series = ChartXmlReader.ReadCrossBetween(reader);
							break;
						case "majorUnit":
							result.Label = ChartXmlReader.ReadUnit(reader);
							break;
						case "minorUnit":
							result.Marker = ChartXmlReader.ReadUnit(reader);
							break;
						case "dispUnits":
							result.Format = ChartXmlReader.ReadDispUnits(reader);
							break;
						case "extLst":
							result.Effects = ChartXmlReader.ReadExtensionContainer(reader);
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
		/// Chart groups are appended to Items and axes to Links, each in document order. For
		/// example, a bar chart followed by two axes yields one item and two links. The layout,
		/// dTable, spPr, extLst and plotAreaRegion children are single-valued, so a later one
		/// replaces an earlier one.
		/// </summary>
		public static ObjectContainer ReadPlotArea(XmlReader reader)
		{
			ObjectContainer result = new ObjectContainer();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "layout":
							result.Root = ChartXmlReader.ReadLayout(reader);
							break;
						// Only the element name selects the chart reader. Items therefore mixes
						// the results of many readers.
						case "areaChart":
							result.Items.Add(ChartXmlReader.ReadLine3DChart(reader));
							break;
						case "area3DChart":
							result.Items.Add(ChartXmlReader.ReadArea3DChart(reader));
							break;
						case "barChart":
							result.Items.Add(ChartXmlReader.ReadBarChart(reader));
							break;
						case "bar3DChart":
							result.Items.Add(ChartXmlReader.ReadBar3DChart(reader));
							break;
						case "lineChart":
							result.Items.Add(ChartXmlReader.ReadLineChart(reader));
							break;
						case "line3DChart":
							result.Items.Add(ChartXmlReader.ReadAreaChart(reader));
							break;
						case "stockChart":
							result.Items.Add(ChartXmlReader.ReadStockChart(reader));
							break;
						case "radarChart":
							result.Items.Add(ChartXmlReader.ReadRadarChart(reader));
							break;
						case "scatterChart":
							result.Items.Add(ChartXmlReader.ReadScatterChart(reader));
							break;
						case "pieChart":
							result.Items.Add(ChartXmlReader.ReadPieChart(reader));
							break;
						case "pie3DChart":
							result.Items.Add(ChartXmlReader.ReadPie3DChart(reader));
							break;
						case "doughnutChart":
							result.Items.Add(ChartXmlReader.ReadDoughnutChart(reader));
							break;
						case "ofPieChart":
							result.Items.Add(ChartXmlReader.ReadOfPieChart(reader));
							break;
						case "surfaceChart":
							result.Items.Add(ChartXmlReader.ReadSurfaceChart(reader));
							break;
						case "surface3DChart":
							result.Items.Add(ChartXmlReader.ReadSurface3DChart(reader));
							break;
						case "bubbleChart":
							result.Items.Add(ChartXmlReader.ReadBubbleChart(reader));
							break;
						// All five axis names add to the same Links list, including axis, which is
						// read by ChartXmlReaders.ReadAxis. The entries are of different types and
						// keep their order of appearance.
						case "catAx":
							result.Links.Add(ChartXmlReader.ReadCatAx(reader));
							break;
						case "valAx":
							result.Links.Add(ChartXmlReader.ReadValAx(reader));
							break;
						case "dateAx":
							result.Links.Add(ChartXmlReader.ReadDateAx(reader));
							break;
						case "serAx":
							result.Links.Add(ChartXmlReader.ReadSerAx(reader));
							break;
						case "axis":
							result.Links.Add(ChartXmlReaders.ReadAxis(reader));
							break;
						case "dTable":
							result.Style = ChartXmlReader.ReadDataTable(reader);
							break;
						case "spPr":
							result.Theme = ChartXmlReader.ReadShapeProperties2(reader);
							break;
						case "extLst":
							result.Format = ChartXmlReader.ReadExtensionContainer(reader);
							break;
						// plotAreaRegion is the other child read through ChartXmlReaders rather
						// than ChartXmlReader. Its result is stored in Palette.
						case "plotAreaRegion":
							result.Palette = ChartXmlReaders.ReadPlotAreaRegion(reader);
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
		/// Reads one data point override. idx is read as an unsigned integer into Model. Shape
		/// properties go to Frame, text properties to Style, marker to Transform, dLbl to Effect
		/// and extLst to Fill. Without idx, Model keeps whatever default the new ShapeEntry has.
		/// </summary>
		public static ShapeEntry ReadDataPoint2(XmlReader reader)
		{
			ShapeEntry result = new ShapeEntry();
			if (reader.IsEmptyElement && !reader.HasAttributes)
			{
				return result;
			}
			if (reader.IsEmptyElement)
			{
				return result;
			}
			int depth = reader.Depth;
			bool skipRead = false;
			while ((skipRead || reader.Read()))
			{
				skipRead = false;
				if (reader.Depth <= depth)
				{
					break;
				}
				if ((reader.NodeType == XmlNodeType.Element))
				{
					switch (reader.LocalName)
					{
						case "idx":
							result.Model = ChartXmlReader.ReadUnsignedIntValue(reader);
							break;
						case "spPr":
							result.Frame = ChartXmlReader.ReadShapeProperties2(reader);
							break;
						case "txPr":
							result.Style = ChartXmlReader.ReadTextBody2(reader);
							break;
						case "marker":
							result.Transform = ChartXmlReader.ReadMarker(reader);
							break;
						case "dLbl":
							result.Effect = ChartXmlReader.ReadDataLabel(reader);
							break;
						case "extLst":
							result.Fill = ChartXmlReader.ReadExtensionContainer(reader);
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
	}
}
