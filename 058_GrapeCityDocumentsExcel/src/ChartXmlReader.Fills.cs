/*
 * Turns fill and effect elements of chart XML into model objects, reading forward-only from an
 * XmlReader. The fill-choice readers (ReadFillProperties, ReadFill, ReadFillOverlay) send each
 * fill element to the solid, gradient, picture, pattern or group reader, and these call down to
 * the stop, tile, stretch, blip and effect readers. Most readers expect the reader on their own
 * start element. They copy the attributes they know, return to the element, and walk the child
 * nodes until the matching end tag. They leave the reader on that end tag, or on the start tag if
 * the element was empty, so the caller's loop keeps its place. ReadEffectContainer,
 * ReadAlphaModulation and ReadBlendEffect call one another for nested containers, and every call
 * returns a fresh object with no shared state.
 */
namespace GrapeCity.Documents.Excel;

using System;
using System.Globalization;
using System.Xml;
using GrapeCity.Documents.Excel.Drawing.OOModels;

internal partial class ChartXmlReader
{
	/// <summary>
	/// Returns an empty ChartPlotArea without moving the reader, so any content inside the element
	/// is walked by the caller's loop instead.
	/// </summary>
	public static ChartPlotArea ReadNoFill(XmlReader a)
	{
		return new ChartPlotArea();
	}

	/// <summary>
	/// Reads the colour children of a solidFill and ignores attributes. Each of the six colour
	/// element names is stored in its own property, so if a name repeats, the last one wins.
	/// </summary>
	public static ChartFloor ReadSolidFill(XmlReader a)
	{
		ChartFloor result = new ChartFloor();
		// An empty element has no children to walk, so it returns at once whether or not it has
		// attributes, with the reader still on the start tag.
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		// The end tag of this element has the same depth as its start tag, so the first node found
		// at this depth or shallower means the element is finished.
		int depth = a.Depth;
		bool flag = false;
		// flag is set only when a case has already moved the reader to the next node. Skipping
		// Read then keeps that node from being lost. No case here sets it.
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			// Children are matched by local name only, with no namespace check. Text, comments and
			// elements not listed are passed over one node at a time, including their contents.
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "scrgbClr":
					result.Fill = ReadRgbColor(a);
					break;
				case "srgbClr":
					result.Line = ReadSpreadsheetColor(a);
					break;
				case "hslClr":
					result.Shadow = ReadHslColor(a);
					break;
				case "sysClr":
					result.Glow = ReadSystemColor(a);
					break;
				case "schemeClr":
					result.SoftEdge = ReadPresetColor(a);
					break;
				case "prstClr":
					result.ThreeD = ReadColorModifiers(a);
					break;
				}
			}
			// Checked again after dispatch because a case that reads element content can leave the
			// reader sitting on this element's end tag.
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads attributes only. ang is read as an int into Size, and scaled as an XML boolean
	/// ("true", "false", "1" or "0") into Weight. Any content is left for the caller's loop to
	/// walk.
	/// </summary>
	public static LineFormatState ReadLinearShade(XmlReader a)
	{
		LineFormatState result = new LineFormatState();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		// On the element, MoveToNextAttribute goes to the first attribute and returns false after
		// the last, so each attribute is visited once. Unknown attributes are skipped.
		while (a.MoveToNextAttribute())
		{
			switch (a.LocalName)
			{
			case "ang":
				result.Size = a.ReadContentAsInt();
				break;
			case "scaled":
				result.Weight = a.ReadContentAsBoolean();
				break;
			}
		}
		// Moves the reader back from the last attribute to the element, which is where the
		// caller's loop expects it.
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Parses the path attribute by name into ImageClipShape, then reads a fillToRect child into
	/// Brush through ReadPadding.
	/// </summary>
	public static DataLabelFormat ReadGradientPath(XmlReader a)
	{
		DataLabelFormat result = new DataLabelFormat();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			if (a.LocalName == "path")
			{
				// Enum.Parse is case-sensitive and throws ArgumentException for a name that is not
				// in the enum. It also accepts a numeric string.
				result.Outline = (ImageClipShape)Enum.Parse(typeof(ImageClipShape), a.ReadContentAsString());
			}
		}
		// IsEmptyElement reports false while the reader is on an attribute, so the reader must
		// move back to the element before the empty test below.
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element && a.LocalName == "fillToRect")
			{
				result.Brush = ReadPadding(a);
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Converts a percentage or a plain integer to an int scaled so that 100% is 100000. For
	/// example, "50%" gives 50 / 100 * 100000 = 50000, and "12.5%" gives 12500. Text without a
	/// percent sign is parsed as an integer with the invariant culture, so "25000" gives 25000 and
	/// "2.5" throws FormatException.
	/// </summary>
	public static int ParsePercentage(string a)
	{
		if (a.Contains("%"))
		{
			// Every percent sign is removed before parsing. The int cast truncates toward zero, so
			// "33.3333%" becomes 33333.3 and then 33333.
			return (int)(Convert.ToDouble(a.Replace("%", ""), CultureInfo.InvariantCulture) / 100d * 100000d);
		}
		return Convert.ToInt32(a, CultureInfo.InvariantCulture);
	}

	/// <summary>
	/// Reads one gradient stop. The pos attribute goes through ReadAttributeValue into Layout, and
	/// the colour children use the same name-to-property mapping as ReadSolidFill.
	/// </summary>
	public static ChartTrendline ReadGradientStop(XmlReader a)
	{
		ChartTrendline result = new ChartTrendline();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			if (a.LocalName == "pos")
			{
				result.Layout = ReadAttributeValue(a);
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "scrgbClr":
					result.Fill = ReadRgbColor(a);
					break;
				case "srgbClr":
					result.Line = ReadSpreadsheetColor(a);
					break;
				case "hslClr":
					result.Shadow = ReadHslColor(a);
					break;
				case "sysClr":
					result.Glow = ReadSystemColor(a);
					break;
				case "schemeClr":
					result.SoftEdge = ReadPresetColor(a);
					break;
				case "prstClr":
					result.ThreeD = ReadColorModifiers(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Collects gradient stops. Each gs child is appended to Items in document order, so the stop
	/// order in the XML is kept.
	/// </summary>
	public static TrendlineList ReadGradientStopList(XmlReader a)
	{
		TrendlineList result = new TrendlineList();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "gs":
					// ReadGradientStop returns with the reader on the stop's end tag, which is
					// deeper than this list, so the loop goes on to the next sibling.
					result.Items.Add(ReadGradientStop(a));
					break;
				case "dumy":
					// ReadElementContentAsBoolean reads the element's text and moves past its end
					// tag onto the following node, and it throws if the text is not an XML
					// boolean.
					result.IsLocked = a.ReadElementContentAsBoolean();
					// The reader already sits on the next node, possibly another gs or this list's
					// end tag. Without the flag, Read would skip that node.
					flag = true;
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads a gradFill. flip is parsed by name into DragAxis and rotWithShape as a boolean. The
	/// children are the stop list, a linear shade, a path shade and a tile rectangle.
	/// </summary>
	public static ChartDataSeries ReadGradientFill(XmlReader a)
	{
		ChartDataSeries result = new ChartDataSeries();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			switch (a.LocalName)
			{
			case "flip":
				result.Layout = (DragAxis)Enum.Parse(typeof(DragAxis), a.ReadContentAsString());
				break;
			case "rotWithShape":
				result.IsSmooth = a.ReadContentAsBoolean();
				break;
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "gsLst":
					result.Trendlines = ReadGradientStopList(a);
					break;
				case "lin":
					result.Markers = ReadLinearShade(a);
					break;
				case "path":
					result.Labels = ReadGradientPath(a);
					break;
				case "tileRect":
					result.Colors = ReadPadding(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads tile attributes only. tx and ty are read as longs, sx and sy go through
	/// ReadAttributeValue, and flip and algn are parsed by enum name. Content is left to the
	/// caller.
	/// </summary>
	public static ChartSeriesLayout ReadTile(XmlReader a)
	{
		ChartSeriesLayout result = new ChartSeriesLayout();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			switch (a.LocalName)
			{
			case "tx":
				result.Width = a.ReadContentAsLong();
				break;
			case "ty":
				result.Height = a.ReadContentAsLong();
				break;
			case "sx":
				result.Margin = ReadAttributeValue(a);
				break;
			case "sy":
				result.Padding = ReadAttributeValue(a);
				break;
			case "flip":
				result.Alignment = (DragAxis)Enum.Parse(typeof(DragAxis), a.ReadContentAsString());
				break;
			case "algn":
				result.Anchor = (Alignment)Enum.Parse(typeof(Alignment), a.ReadContentAsString());
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads a stretch element, whose only recognised child is fillRect, read through ReadPadding
	/// into Fill.
	/// </summary>
	public static PlotAreaOptions ReadStretch(XmlReader a)
	{
		PlotAreaOptions result = new PlotAreaOptions();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element && a.LocalName == "fillRect")
			{
				result.Fill = ReadPadding(a);
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads a blip. embed and link are kept as raw strings, and cstate is parsed by name into
	/// PrintQuality2. Each effect child, the blipBlob data and extLst go to separate properties, so
	/// a repeated name keeps only its last occurrence.
	/// </summary>
	public static ChartFormatting ReadBlip(XmlReader a)
	{
		ChartFormatting result = new ChartFormatting();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			switch (a.LocalName)
			{
			case "embed":
				result.Text = a.ReadContentAsString();
				break;
			case "link":
				result.Caption = a.ReadContentAsString();
				break;
			case "cstate":
				result.Kind = (GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2)Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.PrintQuality2), a.ReadContentAsString());
				break;
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "alphaBiLevel":
					result.Axis = ReadBiLevelEffect(a);
					break;
				case "alphaCeiling":
					result.Title = ReadFillEffect(a);
					break;
				case "alphaFloor":
					result.Legend = ReadBlipFillEffect(a);
					break;
				case "alphaInv":
					result.Grid = ReadFillColorChoice(a);
					break;
				case "alphaMod":
					result.Units = ReadAlphaModulation(a);
					break;
				case "alphaModFix":
					result.Marker = ReadAlphaModulationEffect(a);
					break;
				case "alphaRepl":
					result.Trendline = ReadAlphaReplaceEffect(a);
					break;
				case "biLevel":
					result.ErrorBar = ReadThresholdEffect(a);
					break;
				case "blur":
					result.Label = ReadBlurEffect(a);
					break;
				case "clrChange":
					result.DataTable = ReadColorChangeEffect(a);
					break;
				case "clrRepl":
					result.Format = ReadEffectColorChoice(a);
					break;
				case "duotone":
					result.Border = ReadOutlineColorChoice(a);
					break;
				case "fillOverlay":
					result.Layout = ReadFillOverlay(a);
					break;
				case "grayscl":
					result.Options = ReadGrayscaleEffect(a);
					break;
				case "hsl":
					result.Margin = ReadHslEffect(a);
					break;
				case "lum":
					result.Padding = ReadBrightnessContrastEffect(a);
					break;
				case "tint":
					result.Spacing = ReadTintEffect(a);
					break;
				case "blipBlob":
					result.Image = ReadBlipData(a);
					break;
				case "extLst":
					result.Font = ReadExtensionList(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads embedded image data. The type attribute is parsed by name into ImageFileFormat, and a
	/// blob child supplies the bytes.
	/// </summary>
	public static GrapeCity.Documents.Excel.Drawing.OOModels.ImageData ReadBlipData(XmlReader a)
	{
		GrapeCity.Documents.Excel.Drawing.OOModels.ImageData result = new GrapeCity.Documents.Excel.Drawing.OOModels.ImageData();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			if (a.LocalName == "type")
			{
				result.Format = (ImageFileFormat)Enum.Parse(typeof(ImageFileFormat), a.ReadContentAsString());
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element && a.LocalName == "blob")
			{
				// Stores the UTF-8 encoding of the blob's text exactly as read. The content read
				// moves the reader past the blob's end tag, so flag stops the next Read from
				// skipping a node.
				result.Bytes = System.Text.Encoding.UTF8.GetBytes(a.ReadElementContentAsString());
				flag = true;
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads a blipFill. dpi goes through uint.Parse with the current culture, so negative,
	/// fractional or empty text throws. rotWithShape is read as a boolean.
	/// </summary>
	public static ChartDataPoint ReadBlipFill(XmlReader a)
	{
		ChartDataPoint result = new ChartDataPoint();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			switch (a.LocalName)
			{
			case "dpi":
				result.Index = uint.Parse(a.ReadContentAsString());
				break;
			case "rotWithShape":
				result.Visible = a.ReadContentAsBoolean();
				break;
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				// The nested blip is read by ReadBlip, which can descend into effect and
				// fill-overlay readers.
				case "blip":
					result.Details = ReadBlip(a);
					break;
				case "srcRect":
					result.Fill3 = ReadPadding(a);
					break;
				case "tile":
					result.Layout = ReadTile(a);
					break;
				case "stretch":
					result.Geometry = ReadStretch(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads a pattFill. prst is parsed by name into PatternFillStyle, and both fgClr and bgClr are
	/// read through ReadColorChoice into separate properties.
	/// </summary>
	public static ChartAxisLink ReadPatternFill(XmlReader a)
	{
		ChartAxisLink result = new ChartAxisLink();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			if (a.LocalName == "prst")
			{
				result.Scale = (GrapeCity.Documents.Excel.Drawing.OOModels.PatternFillStyle)Enum.Parse(typeof(GrapeCity.Documents.Excel.Drawing.OOModels.PatternFillStyle), a.ReadContentAsString());
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "fgClr":
					result.Primary = ReadColorChoice(a);
					break;
				case "bgClr":
					result.Secondary = ReadColorChoice(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Like ReadNoFill, returns an empty object without moving the reader.
	/// </summary>
	public static ChartScatterElement ReadGroupFillMarker(XmlReader a)
	{
		return new ChartScatterElement();
	}

	/// <summary>
	/// Dispatches the six fill choices into separate properties of ChartElementSet. If the XML
	/// lists more than one choice, more than one property is set.
	/// </summary>
	public static ChartElementSet ReadFillProperties(XmlReader a)
	{
		ChartElementSet result = new ChartElementSet();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "noFill":
					result.PlotArea = ReadNoFill(a);
					break;
				case "solidFill":
					result.Floor = ReadSolidFill(a);
					break;
				case "gradFill":
					result.DataSeries = ReadGradientFill(a);
					break;
				case "blipFill":
					result.DataPoint = ReadBlipFill(a);
					break;
				case "pattFill":
					result.AxisLink = ReadPatternFill(a);
					break;
				case "grpFill":
					result.ScatterElement = ReadGroupFillMarker(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Uses the same six-way fill dispatch as ReadFillProperties but stores into ShapeStyle3. It is
	/// reached from a fill child inside an effect container.
	/// </summary>
	public static ShapeStyle3 ReadFill(XmlReader a)
	{
		ShapeStyle3 result = new ShapeStyle3();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "noFill":
					result.FillFormat = ReadNoFill(a);
					break;
				case "solidFill":
					result.LineFormat = ReadSolidFill(a);
					break;
				case "gradFill":
					result.ShadowFormat = ReadGradientFill(a);
					break;
				case "blipFill":
					result.GlowFormat = ReadBlipFill(a);
					break;
				case "pattFill":
					result.ReflectionFormat = ReadPatternFill(a);
					break;
				case "grpFill":
					result.SoftEdgeFormat = ReadGroupFillMarker(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads a fillOverlay. blend is parsed by name into BlendMode, then the same six fill choices
	/// as ReadFill are dispatched. It is called from ReadBlip, ReadEffectContainer and
	/// ReadEffectList.
	/// </summary>
	public static ShapeEffects ReadFillOverlay(XmlReader a)
	{
		ShapeEffects result = new ShapeEffects();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			if (a.LocalName == "blend")
			{
				result.Transform3D = (BlendMode)Enum.Parse(typeof(BlendMode), a.ReadContentAsString());
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "noFill":
					result.FillFormat = ReadNoFill(a);
					break;
				case "solidFill":
					result.LineFormat = ReadSolidFill(a);
					break;
				case "gradFill":
					result.ShadowFormat = ReadGradientFill(a);
					break;
				case "blipFill":
					result.GlowFormat = ReadBlipFill(a);
					break;
				case "pattFill":
					result.ReflectionFormat = ReadPatternFill(a);
					break;
				case "grpFill":
					result.SoftEdgeFormat = ReadGroupFillMarker(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Keeps the ref attribute as a raw string and visits no children, so any content is walked by
	/// the caller's loop.
	/// </summary>
	public static ShapeText2 ReadEffectReference(XmlReader a)
	{
		ShapeText2 result = new ShapeText2();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			if (a.LocalName == "ref")
			{
				result.Text = a.ReadContentAsString();
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads an effect container. type is parsed by name into HierarchyLayout and name is stored as
	/// Description. Each child effect goes to its own property.
	/// </summary>
	public static ShapeObject ReadEffectContainer(XmlReader a)
	{
		ShapeObject result = new ShapeObject();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			switch (a.LocalName)
			{
			case "type":
				result.DefaultKind = (HierarchyLayout)Enum.Parse(typeof(HierarchyLayout), a.ReadContentAsString());
				break;
			case "name":
				result.Description = a.ReadContentAsString();
				break;
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				// A nested cont is read by a recursive call. That call records its own start
				// depth, so it stops at the inner end tag and this loop continues with the outer
				// element's remaining children.
				case "cont":
					result.Parent = ReadEffectContainer(a);
					break;
				case "effect":
					result.Text = ReadEffectReference(a);
					break;
				case "alphaBiLevel":
					result.Style = ReadBiLevelEffect(a);
					break;
				case "alphaCeiling":
					result.FillFormat = ReadFillEffect(a);
					break;
				case "alphaFloor":
					result.LineFormat = ReadBlipFillEffect(a);
					break;
				case "alphaInv":
					result.ShadowFormat = ReadFillColorChoice(a);
					break;
				case "alphaMod":
					// ReadAlphaModulation and, below, ReadBlendEffect each read a cont child
					// through ReadEffectContainer, so nesting can pass back and forth between
					// these methods.
					result.Group = ReadAlphaModulation(a);
					break;
				case "alphaModFix":
					result.Picture = ReadAlphaModulationEffect(a);
					break;
				case "alphaOutset":
					result.Chart = ReadSoftEdgeEffect(a);
					break;
				case "alphaRepl":
					result.Table = ReadAlphaReplaceEffect(a);
					break;
				case "biLevel":
					result.Comment = ReadThresholdEffect(a);
					break;
				case "blend":
					result.SmartArt = ReadBlendEffect(a);
					break;
				case "blur":
					result.Hyperlink = ReadBlurEffect(a);
					break;
				case "clrChange":
					result.MarkerStyle = ReadColorChangeEffect(a);
					break;
				case "clrRepl":
					result.BorderStyle = ReadEffectColorChoice(a);
					break;
				case "duotone":
					result.FontStyle = ReadOutlineColorChoice(a);
					break;
				// A fill child is read by ReadFill, so any of the six fill kinds can appear inside
				// a container.
				case "fill":
					result.ShapeStyle = ReadFill(a);
					break;
				case "fillOverlay":
					result.ShapeEffects = ReadFillOverlay(a);
					break;
				case "glow":
					result.TextStyle = ReadGlowEffect(a);
					break;
				case "grayscl":
					result.ParagraphStyle = ReadGrayscaleEffect(a);
					break;
				case "hsl":
					result.ListStyle = ReadHslEffect(a);
					break;
				case "innerShdw":
					result.LayoutStyle = ReadInnerShadowEffect(a);
					break;
				case "lum":
					result.AnchorStyle = ReadBrightnessContrastEffect(a);
					break;
				case "outerShdw":
					result.WidthStyle = ReadOuterShadowEffect(a);
					break;
				case "prstShdw":
					result.HeightStyle = ReadPresetShadowEffect(a);
					break;
				case "reflection":
					result.PositionStyle = ReadReflectionEffect(a);
					break;
				case "relOff":
					result.ExtensionStyle = ReadOffsetEffect(a);
					break;
				case "softEdge":
					result.ExtensionData = ReadArtisticEffect(a);
					break;
				case "tint":
					result.ExtensionList = ReadTintEffect(a);
					break;
				case "xfrm":
					result.Extension = ReadTransformEffect(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads an alphaMod by handing its cont child to ReadEffectContainer and ignores attributes.
	/// An empty element returns an empty ShapeGroup.
	/// </summary>
	public static ShapeGroup ReadAlphaModulation(XmlReader a)
	{
		ShapeGroup result = new ShapeGroup();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element && a.LocalName == "cont")
			{
				result.ShapeObject = ReadEffectContainer(a);
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads a blend effect. The blend attribute is parsed by name into BlendMode, and a cont child
	/// is read into ShapeObject.
	/// </summary>
	public static ShapeReference2 ReadBlendEffect(XmlReader a)
	{
		ShapeReference2 result = new ShapeReference2();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			if (a.LocalName == "blend")
			{
				result.Transform = (BlendMode)Enum.Parse(typeof(BlendMode), a.ReadContentAsString());
			}
		}
		a.MoveToElement();
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element && a.LocalName == "cont")
			{
				result.ShapeObject = ReadEffectContainer(a);
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Reads an effectLst. Each of the eight recognised effect names goes to its own ChartStyle
	/// property, and softEdge is read through ReadArtisticEffect.
	/// </summary>
	public static ChartStyle ReadEffectList(XmlReader a)
	{
		ChartStyle result = new ChartStyle();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "blur":
					result.Title = ReadBlurEffect(a);
					break;
				case "fillOverlay":
					result.PlotArea = ReadFillOverlay(a);
					break;
				case "glow":
					result.Legend = ReadGlowEffect(a);
					break;
				case "innerShdw":
					result.Axis = ReadInnerShadowEffect(a);
					break;
				case "outerShdw":
					result.Series = ReadOuterShadowEffect(a);
					break;
				case "prstShdw":
					result.DataLabels = ReadPresetShadowEffect(a);
					break;
				case "reflection":
					result.Gridlines = ReadReflectionEffect(a);
					break;
				case "softEdge":
					result.Markers = ReadArtisticEffect(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Holds either an effect list or an effect DAG. effectDag is read by ReadEffectContainer, so
	/// it accepts the same attributes and children as a cont element.
	/// </summary>
	public static ChartContainer ReadEffectGroup(XmlReader a)
	{
		ChartContainer result = new ChartContainer();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		if (a.IsEmptyElement)
		{
			return result;
		}
		int depth = a.Depth;
		bool flag = false;
		while (flag || a.Read())
		{
			flag = false;
			if (a.Depth <= depth)
			{
				break;
			}
			if (a.NodeType == XmlNodeType.Element)
			{
				switch (a.LocalName)
				{
				case "effectLst":
					result.ChartStyle = ReadEffectList(a);
					break;
				case "effectDag":
					result.ShapeObject = ReadEffectContainer(a);
					break;
				}
			}
			if (a.Depth <= depth)
			{
				break;
			}
		}
		a.MoveToElement();
		return result;
	}

	/// <summary>
	/// Keeps name and fmla as raw strings without evaluating them. It reads no content and leaves
	/// the reader on the element.
	/// </summary>
	public static NameValuePair ReadNamedFormula(XmlReader a)
	{
		NameValuePair result = new NameValuePair();
		if (a.IsEmptyElement && !a.HasAttributes)
		{
			return result;
		}
		while (a.MoveToNextAttribute())
		{
			switch (a.LocalName)
			{
			case "name":
				result.Name = a.ReadContentAsString();
				break;
			case "fmla":
				result.Value = a.ReadContentAsString();
				break;
			}
		}
		a.MoveToElement();
		return result;
	}
}
