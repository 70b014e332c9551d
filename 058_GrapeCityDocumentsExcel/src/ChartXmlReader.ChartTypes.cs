/*
 * Turns the XML of chart groups into model objects, one static reader per group element, all
 * sharing one streaming XmlReader that callers pass down. Container readers record the depth of
 * the start element, read forward, and hand each child element, matched by local name, to a
 * sub-reader that returns with the reader parked at that child's end. Value readers only scan the
 * attributes of their element and parse "val" into an enum. Each reader leaves the cursor on an
 * element or end tag of its own subtree, so the caller's next Read moves on to the following
 * sibling and no node is read twice.
 */
using System;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class ChartXmlReader
	{
		/// <summary>
		/// Reads a line-format element whose only recognized child is "spPr". The result starts
		/// empty and keeps its defaults when no such child appears.
		/// </summary>
		public static GrapeCity.Documents.Excel.Drawing.OOModels.EntryList ReadChartLines(XmlReader xmlReader)
		{
			GrapeCity.Documents.Excel.Drawing.OOModels.EntryList result = new GrapeCity.Documents.Excel.Drawing.OOModels.EntryList();
			// For an empty element there is nothing to walk; returning here keeps the reader on
			// the element itself, whereas entering the loop would Read past it onto the next
			// sibling and the caller would then skip that sibling.
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			// An empty element that carries attributes also yields the default result, because
			// attributes on container elements are never read.
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			// Depth of the start tag; any node at this depth or shallower means the subtree is
			// finished.
			int depth = xmlReader.Depth;
			// Set only by a case that has already moved the reader to the next node, so the loop
			// reuses that node instead of calling Read again.
			bool advanced = false;
			// Trace with the start tag at depth 3: Read reaches "spPr" at depth 4, the sub-reader
			// returns on its end tag at depth 4, then Read reaches the closing tag at depth 3 and
			// the check below breaks.
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				// Stops on the matching end tag; also stops at end of input, since Read then
				// returns false.
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					// LocalName ignores the namespace prefix, so an element with this name is
					// accepted under any prefix. Unknown elements are not skipped, so the loop
					// walks into their descendants and tests those names too.
					if (xmlReader.LocalName == "spPr")
					{
						result.Settings = ChartXmlReader.ReadShapeProperties2(xmlReader);
					}
				}
				// Catches a case that left the reader on this element's own end tag; without it
				// the next Read would continue beyond the subtree into the caller's siblings.
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			// Only has an effect when the reader sits on an attribute; after the loop it normally
			// sits on an end tag, where this call changes nothing.
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a line chart group. Single-valued children overwrite earlier ones, so with
		/// duplicates the last one wins, while every "ser" and "axId" is appended in document
		/// order.
		/// </summary>
		public static ChartAxisElement ReadLineChart(XmlReader xmlReader)
		{
			ChartAxisElement result = new ChartAxisElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "grouping":
						result.Mode = ChartXmlReader.ReadDisplayBlanks(xmlReader);
						break;
					case "varyColors":
						result.Offset = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						// Each series element becomes one list entry; a group with no "ser"
						// children keeps an empty list.
						result.Items2.Add(ChartXmlReader.ReadLineSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets2 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "dropLines":
						// "dropLines" and "hiLowLines" use the same line reader but are stored in
						// different properties, so swapping the cases would swap the two line
						// formats.
						result.Options = ChartXmlReader.ReadChartLines(xmlReader);
						break;
					case "hiLowLines":
						result.Items = ChartXmlReader.ReadChartLines(xmlReader);
						break;
					case "upDownBars":
						result.Insets = ChartXmlReader.ReadUpDownBars(xmlReader);
						break;
					case "marker":
						result.Title = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "smooth":
						result.Labels = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					// The cast reaches the base-class member, because the derived type declares
					// its own member of the same name, which the "hiLowLines" case above writes.
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						((ChartGroupBase)result).Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads an area chart group with the same loop. It has "gapDepth" where the line group has
		/// line and bar children, and it has no "marker" or "smooth" cases, so those elements, if
		/// present, are ignored.
		/// </summary>
		public static ChartTitleElement ReadAreaChart(XmlReader xmlReader)
		{
			ChartTitleElement result = new ChartTitleElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "grouping":
						result.Mode = ChartXmlReader.ReadDisplayBlanks(xmlReader);
						break;
					case "varyColors":
						result.Offset = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items2.Add(ChartXmlReader.ReadLineSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets2 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "dropLines":
						result.Options = ChartXmlReader.ReadChartLines(xmlReader);
						break;
					case "gapDepth":
						// Here the derived Items member takes the gap depth while the cast in the
						// next case reaches the base list of axis ids; the two members are
						// distinct.
						result.Items = ChartXmlReader.ReadUnsignedShortValue(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a stock chart group. It has no "grouping" or "varyColors" cases, so such elements
		/// are passed over. Series go to Items here, while axis ids use the base member through the
		/// cast.
		/// </summary>
		public static LegendElement ReadStockChart(XmlReader xmlReader)
		{
			LegendElement result = new LegendElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "ser":
						result.Items.Add(ChartXmlReader.ReadLineSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "dropLines":
						result.Options = ChartXmlReader.ReadChartLines(xmlReader);
						break;
					case "hiLowLines":
						result.Layout = ChartXmlReader.ReadChartLines(xmlReader);
						break;
					case "upDownBars":
						result.Frame = ChartXmlReader.ReadUpDownBars(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						((ChartGroupBase)result).Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Value reader: scans all attributes of the current element and keeps only "val". With no
		/// "val" attribute the Marker property keeps its default value.
		/// </summary>
		public static MarkerHolder ReadScatterStyle(XmlReader xmlReader)
		{
			MarkerHolder result = new MarkerHolder();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			// MoveToNextAttribute returns false once attributes are exhausted or when there are
			// none, so an element without attributes falls straight through to MoveToElement.
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "val")
				{
					// Enum.Parse is case-sensitive here and needs a member name or a numeric
					// string; empty or unknown text throws ArgumentException, which propagates to
					// the caller and aborts the whole read.
					result.Marker = (SeriesChartStyle)Enum.Parse(typeof(SeriesChartStyle), xmlReader.ReadContentAsString());
				}
			}
			// Returns the cursor from the attribute to the element so the caller's Read advances
			// from the element and its depth checks stay correct.
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a scatter chart group; each series goes through the scatter series reader and the
		/// style through the attribute-only reader above.
		/// </summary>
		public static DataPointElement ReadScatterChart(XmlReader xmlReader)
		{
			DataPointElement result = new DataPointElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "scatterStyle":
						result.Items = ChartXmlReader.ReadScatterStyle(xmlReader);
						break;
					case "varyColors":
						result.Text = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items3.Add(ChartXmlReader.ReadScatterSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets3 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Attribute-only reader for the radar style value; it works like the scatter style reader,
		/// including the exception on text that Enum.Parse cannot match.
		/// </summary>
		public static SeriesTypeHolder ReadRadarStyle(XmlReader xmlReader)
		{
			SeriesTypeHolder result = new SeriesTypeHolder();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "val")
				{
					result.Kind = (RadarStyle)Enum.Parse(typeof(RadarStyle), xmlReader.ReadContentAsString());
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a radar chart group. Its series are built by ReadAreaSeries, as this switch shows,
		/// and axis ids go to the base list through the cast.
		/// </summary>
		public static LineSeriesElement ReadRadarChart(XmlReader xmlReader)
		{
			LineSeriesElement result = new LineSeriesElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "radarStyle":
						result.Items = ChartXmlReader.ReadRadarStyle(xmlReader);
						break;
					case "varyColors":
						result.Text = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items4.Add(ChartXmlReader.ReadAreaSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets4 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Parses the "val" attribute into a BarGrouping; if the attribute is missing, Direction
		/// stays at its default value.
		/// </summary>
		public static DirectionValue ReadBarGrouping(XmlReader xmlReader)
		{
			DirectionValue result = new DirectionValue();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "val")
				{
					result.Direction = (BarGrouping)Enum.Parse(typeof(BarGrouping), xmlReader.ReadContentAsString());
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Parses the "val" attribute into a BarDirection and stores it in Sizing; same
		/// missing-attribute and parse-failure behaviour as the other value readers.
		/// </summary>
		public static SizingValue ReadBarDirection(XmlReader xmlReader)
		{
			SizingValue result = new SizingValue();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "val")
				{
					result.Sizing = (BarDirection)Enum.Parse(typeof(BarDirection), xmlReader.ReadContentAsString());
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a bar chart group. The two enum children go through the attribute readers above;
		/// the counts go through width-specific readers for unsigned short and signed byte.
		/// </summary>
		public static PlotAreaElement ReadBarChart(XmlReader xmlReader)
		{
			PlotAreaElement result = new PlotAreaElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "barDir":
						result.Sizing = ChartXmlReader.ReadBarDirection(xmlReader);
						break;
					case "grouping":
						result.Direction = ChartXmlReader.ReadBarGrouping(xmlReader);
						break;
					case "varyColors":
						result.Text = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items5.Add(ChartXmlReader.ReadBarSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets5 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "gapWidth":
						result.Caption = ChartXmlReader.ReadUnsignedShortValue(xmlReader);
						break;
					case "overlap":
						// Overlap uses a signed reader, so negative values are accepted, unlike
						// the unsigned gap width above.
						result.Items = ChartXmlReader.ReadSignedByteValue(xmlReader);
						break;
					case "serLines":
						// Series line formats accumulate in a list, so several "serLines" elements
						// each add an entry instead of replacing one another.
						result.Insets.Add(ChartXmlReader.ReadChartLines(xmlReader));
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						((ChartGroupBase)result).Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a 3-D bar chart group; it shares the bar cases above and adds "gapDepth" and
		/// "shape", but has no "overlap" or "serLines" cases.
		/// </summary>
		public static ValueAxisElement ReadBar3DChart(XmlReader xmlReader)
		{
			ValueAxisElement result = new ValueAxisElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "barDir":
						result.Sizing = ChartXmlReader.ReadBarDirection(xmlReader);
						break;
					case "grouping":
						result.Direction = ChartXmlReader.ReadBarGrouping(xmlReader);
						break;
					case "varyColors":
						result.Text = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items5.Add(ChartXmlReader.ReadBarSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets5 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "gapWidth":
						result.Caption = ChartXmlReader.ReadUnsignedShortValue(xmlReader);
						break;
					case "gapDepth":
						result.Items = ChartXmlReader.ReadUnsignedShortValue(xmlReader);
						break;
					case "shape":
						result.Insets = ChartXmlReader.ReadFanValue(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						((ChartGroupBase)result).Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a 3-D line chart group; its series go through ReadBarPictureSeries.
		/// </summary>
		public static ShapeGroupWide ReadLine3DChart(XmlReader xmlReader)
		{
			ShapeGroupWide result = new ShapeGroupWide();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "grouping":
						result.Mode = ChartXmlReader.ReadDisplayBlanks(xmlReader);
						break;
					case "varyColors":
						result.Text = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items6.Add(ChartXmlReader.ReadBarPictureSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets6 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "dropLines":
						result.Options = ChartXmlReader.ReadChartLines(xmlReader);
						break;
					case "axId":
						// No cast is needed here; on this type Items resolves directly to the list
						// that takes the axis ids.
						result.Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a 3-D area chart group; like the 3-D line group, plus "gapDepth", which writes the
		/// derived Items while axis ids go through the cast.
		/// </summary>
		public static ShapeGroupCaption ReadArea3DChart(XmlReader xmlReader)
		{
			ShapeGroupCaption result = new ShapeGroupCaption();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "grouping":
						result.Mode = ChartXmlReader.ReadDisplayBlanks(xmlReader);
						break;
					case "varyColors":
						result.Text = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items6.Add(ChartXmlReader.ReadBarPictureSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets6 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "dropLines":
						result.Options = ChartXmlReader.ReadChartLines(xmlReader);
						break;
					case "gapDepth":
						result.Items = ChartXmlReader.ReadUnsignedShortValue(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a pie chart group. There is no "axId" case, so any axis id elements inside are
		/// ignored.
		/// </summary>
		public static SeriesLineElement ReadPieChart(XmlReader xmlReader)
		{
			SeriesLineElement result = new SeriesLineElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "varyColors":
						result.Items = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items7.Add(ChartXmlReader.ReadPieSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets7 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "firstSliceAng":
						// The first slice angle is read as an unsigned short element; the range
						// check, if any, lies in that reader.
						result.Legend = ChartXmlReader.ReadUnsignedShortElement(xmlReader);
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a 3-D pie chart group: only color variation, series, data labels and extensions
		/// are recognized; "firstSliceAng" is not handled here.
		/// </summary>
		public static SeriesBarElement ReadPie3DChart(XmlReader xmlReader)
		{
			SeriesBarElement result = new SeriesBarElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "varyColors":
						result.Items = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items7.Add(ChartXmlReader.ReadPieSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets7 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a doughnut chart group; the pie cases plus "holeSize".
		/// </summary>
		public static SeriesNoteElement ReadDoughnutChart(XmlReader xmlReader)
		{
			SeriesNoteElement result = new SeriesNoteElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "varyColors":
						((ChartSeriesElement)result).Items = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items7.Add(ChartXmlReader.ReadPieSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets7 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "firstSliceAng":
						result.Legend = ChartXmlReader.ReadUnsignedShortElement(xmlReader);
						break;
					case "holeSize":
						// The hole size is read as an unsigned byte into the derived Items,
						// separate from the base member set by "varyColors".
						result.Items = ChartXmlReader.ReadUnsignedByteValue(xmlReader);
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Parses the "val" attribute into an OfPieChartType; a missing attribute leaves Value at
		/// its default.
		/// </summary>
		public static TintValue ReadOfPieType(XmlReader xmlReader)
		{
			TintValue result = new TintValue();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "val")
				{
					result.Value = (OfPieChartType)Enum.Parse(typeof(OfPieChartType), xmlReader.ReadContentAsString());
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a bar-of-pie or pie-of-pie group. The type declares its own Items, Items7, Insets7
		/// and Insets, so the casts pick the base members and the uncast names pick the derived
		/// ones.
		/// </summary>
		public static SeriesDetailElement ReadOfPieChart(XmlReader xmlReader)
		{
			SeriesDetailElement result = new SeriesDetailElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "ofPieType":
						result.Items = ChartXmlReader.ReadOfPieType(xmlReader);
						break;
					case "varyColors":
						((ChartSeriesElement)result).Items = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						((ChartSeriesElement)result).Items7.Add(ChartXmlReader.ReadPieSeries(xmlReader));
						break;
					case "dLbls":
						((ChartSeriesElement)result).Insets7 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "gapWidth":
						// The derived Insets takes the gap width; the extension list below is
						// stored in the ChartGroupBase member through the cast.
						result.Insets = ChartXmlReader.ReadUnsignedShortValue(xmlReader);
						break;
					case "splitType":
						result.Scale = ChartXmlReader.ReadEnumValueA(xmlReader);
						break;
					case "splitPos":
						result.Alignment = ChartXmlReader.ReadDoubleValue(xmlReader);
						break;
					case "custSplit":
						// Custom split points replace the derived Items7 on every occurrence,
						// while the series list reached by the cast only grows.
						result.Items7 = ChartXmlReader.ReadSecondPiePoints(xmlReader);
						break;
					case "secondPieSize":
						result.Insets7 = ChartXmlReader.ReadChartIndex(xmlReader);
						break;
					case "serLines":
						// Series lines accumulate in the Legend list, one entry per "serLines"
						// element.
						result.Legend.Add(ChartXmlReader.ReadChartLines(xmlReader));
						break;
					case "extLst":
						((ChartGroupBase)result).Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a bubble chart group. "varyColors" and "showNegBubbles" share the boolean reader
		/// but are stored in different properties.
		/// </summary>
		public static AxisElement ReadBubbleChart(XmlReader xmlReader)
		{
			AxisElement result = new AxisElement();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "varyColors":
						result.Items = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Items8.Add(ChartXmlReader.ReadBubbleSeries(xmlReader));
						break;
					case "dLbls":
						result.Insets8 = ChartXmlReader.ReadDataLabels(xmlReader);
						break;
					case "bubble3D":
						result.Frame = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "bubbleScale":
						// The bubble scale goes through the second unsigned int reader; range
						// rules, if any, are enforced there.
						result.Gradient = ChartXmlReader.ReadUnsignedIntValue2(xmlReader);
						break;
					case "showNegBubbles":
						result.Offset = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "sizeRepresents":
						result.Bounds = ChartXmlReader.ReadEnumValueElement(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						result.Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads one band format entry: an unsigned index plus shape properties. Either part keeps
		/// its default when absent.
		/// </summary>
		public static LinkStyleItem ReadBandFormat(XmlReader xmlReader)
		{
			LinkStyleItem result = new LinkStyleItem();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "idx":
						result.Hyperlink = ChartXmlReader.ReadUnsignedIntValue(xmlReader);
						break;
					case "spPr":
						result.Style = ChartXmlReader.ReadShapeProperties2(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads the band format list. Each "bandFmt" is appended in document order; an empty
		/// element yields an empty list.
		/// </summary>
		public static LinkStyleList ReadBandFormats(XmlReader xmlReader)
		{
			LinkStyleList result = new LinkStyleList();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "bandFmt":
						result.Items.Add(ChartXmlReader.ReadBandFormat(xmlReader));
						break;
					case "dumy":
						// ReadElementContentAsBoolean consumes the whole element and leaves the
						// reader on the node after its end tag, and it throws if the text is not a
						// valid xs:boolean.
						result.IsSet = xmlReader.ReadElementContentAsBoolean();
						// That next node has not been examined yet; calling Read again would step
						// past it and could lose a following "bandFmt" or enter its children.
						advanced = true;
						break;
					}
				}
				// If the consumed element was the last child, the reader now sits on this
				// element's end tag at the start depth, and this check ends the loop before the
				// next iteration could use that node.
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a surface chart group; each series is built by ReadRadarSeries and appended to
		/// Insets, and band formats come from the list reader above.
		/// </summary>
		public static TickLabelHeader ReadSurfaceChart(XmlReader xmlReader)
		{
			TickLabelHeader result = new TickLabelHeader();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "wireframe":
						result.Items = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						// Insets on this type is the series list; the extension container goes to
						// the ChartGroupBase Insets through the cast below.
						result.Insets.Add(ChartXmlReader.ReadRadarSeries(xmlReader));
						break;
					case "bandFmts":
						result.Layout = ChartXmlReader.ReadBandFormats(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						((ChartGroupBase)result).Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Reads a 3-D surface chart group with the same cases and targets as the surface reader
		/// above, differing only in the result type.
		/// </summary>
		public static TickLabelFooter ReadSurface3DChart(XmlReader xmlReader)
		{
			TickLabelFooter result = new TickLabelFooter();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			if (xmlReader.IsEmptyElement)
			{
				return result;
			}
			int depth = xmlReader.Depth;
			bool advanced = false;
			while (advanced || xmlReader.Read())
			{
				advanced = false;
				if (xmlReader.Depth <= depth)
				{
					break;
				}
				if (xmlReader.NodeType == XmlNodeType.Element)
				{
					switch (xmlReader.LocalName)
					{
					case "wireframe":
						result.Items = ChartXmlReader.ReadBoolValue(xmlReader);
						break;
					case "ser":
						result.Insets.Add(ChartXmlReader.ReadRadarSeries(xmlReader));
						break;
					case "bandFmts":
						result.Layout = ChartXmlReader.ReadBandFormats(xmlReader);
						break;
					case "axId":
						((ChartGroupBase)result).Items.Add(ChartXmlReader.ReadIntValue(xmlReader));
						break;
					case "extLst":
						((ChartGroupBase)result).Insets = ChartXmlReader.ReadExtensionContainer(xmlReader);
						break;
					}
				}
				if (xmlReader.Depth <= depth)
				{
					break;
				}
			}
			xmlReader.MoveToElement();
			return result;
		}

		/// <summary>
		/// Parses the "val" attribute with Enum.Parse into LegendPosition2 and stores it in
		/// AxisPosition; a missing attribute leaves the default, and text that does not match
		/// throws ArgumentException.
		/// </summary>
		public static AxisPositionValue ReadSizeRepresentsValue(XmlReader xmlReader)
		{
			AxisPositionValue result = new AxisPositionValue();
			if (xmlReader.IsEmptyElement && !xmlReader.HasAttributes)
			{
				return result;
			}
			while (xmlReader.MoveToNextAttribute())
			{
				if (xmlReader.LocalName == "val")
				{
					result.AxisPosition = (LegendPosition2)Enum.Parse(typeof(LegendPosition2), xmlReader.ReadContentAsString());
				}
			}
			xmlReader.MoveToElement();
			return result;
		}
	}
}
