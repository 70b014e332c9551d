/*
 * Converts between OpenXML chart attribute tokens and chart enum values in both directions, and
 * reads small chart structures (number formats, cached number and string points, shape properties,
 * manual layout) from an XmlReader. Most Read* methods get the "val" attribute through
 * GetValAttributeAsText, which also skips the rest of the element, so the reader ends on that
 * element and the caller can go on to the next sibling. Parse* methods map the same text to an
 * enum, and null or unknown text falls to a fixed default, usually the value listed last. Get*
 * methods map enums back to tokens, and Export* methods write them as elements. Nothing is stored
 * between calls; the only outside input is the ImportContext passed to ReadNumberFormat and
 * ReadShapePropertiesFromSpPrChild.
 */
using GrapeCity.Spreadsheet.API.Charts;
using GrapeCity.CalcEngine;
using GrapeCity.Spreadsheet.Charts.Data;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.IO.OpenXml;
using GrapeCity.Spreadsheet.IO.OpenXml.Writers;
using GrapeCity.Spreadsheet.Localization;
using System.Collections.Generic;
using System.Globalization;
using System.Xml;

namespace GrapeCity.Spreadsheet.Charts
{
	internal static class Extensions
	{
		#region read

		/// <summary>
		/// Reads "val" with GetAttribute directly, not through GetValAttributeAsText, so the
		/// element's content is not skipped here. Anything other than "bar", including a missing
		/// attribute, gives Column.
		/// </summary>
		public static BarDirection ReadBarDirection(this XmlReader reader)
		{
			var text = reader.GetAttribute("val");
			return text == "bar" ? BarDirection.Bar : BarDirection.Column;
		}

		/// <summary>
		/// Reads the token and consumes the element, then leaves the mapping to
		/// ParseDataLabelPosition so the same mapping serves text from other sources.
		/// </summary>
		public static DataLabelPosition ReadDataLabelPosition(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return ParseDataLabelPosition(text);
		}

		/// <summary>
		/// The default label shares the "bestFit" body, so null, an empty string or an unknown
		/// token such as "outside" all give BestFit.
		/// </summary>
		public static DataLabelPosition ParseDataLabelPosition(this string text)
		{
			switch (text)
			{
				case "b":
					return DataLabelPosition.Bottom;
				case "ctr":
					return DataLabelPosition.Center;
				case "inBase":
					return DataLabelPosition.InsideBase;
				case "inEnd":
					return DataLabelPosition.InsideEnd;
				case "l":
					return DataLabelPosition.Left;
				case "outEnd":
					return DataLabelPosition.OutsideEnd;
				case "r":
					return DataLabelPosition.Right;
				case "t":
					return DataLabelPosition.Top;
				default:
				case "bestFit":
					return DataLabelPosition.BestFit;
			}
		}

		/// <summary>
		/// Unknown or missing text gives AcrossLinearReversed; GetColorStyleMethod writes
		/// "acrossLinearReversed" for the same enum value, so an unknown token comes back out as
		/// that token.
		/// </summary>
		public static ColorStyleMethod ParseColorStyleMethod(string text)
		{
			switch (text)
			{
				case "cycle":
					return ColorStyleMethod.Cycle;
				case "withinLinear":
					return ColorStyleMethod.WithinLinear;
				case "acrossLinear":
					return ColorStyleMethod.AcrossLinear;
				case "withinLinearReversed":
					return ColorStyleMethod.WithinLinearReversed;
				default:
				case "acrossLinearReversed":
					return ColorStyleMethod.AcrossLinearReversed;
			}
		}

		/// <summary>
		/// Unknown or missing text gives Overlapping.
		/// </summary>
		public static ParentLabelLayout ParseParentLabelLayout(this string text)
		{
				switch (text)
				{
				case "none":
						return ParentLabelLayout.None;
				case "banner":
						return ParentLabelLayout.Banner;
				default:
					case "overlapping":
						return ParentLabelLayout.Overlapping;
				}
		}

		/// <summary>
		/// Unknown or missing text gives BestFitOnly.
		/// </summary>
		public static RegionLabelLayout ParseRegionLabelLayout(this string text)
		{
			switch (text)
			{
				case "none":
					return RegionLabelLayout.None;
				case "showAll":
					return RegionLabelLayout.ShowAll;
				default:
					case "bestFitOnly":
				return RegionLabelLayout.BestFitOnly;
			}
		}


		/// <summary>
		/// "percentStacked" maps to Stacked100. A missing or unknown val gives Clustered, which is
		/// also what GetBarGrouping writes for any value outside the three named cases.
		/// </summary>
		public static BarGrouping ReadBarGrouping(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "stacked":
					return BarGrouping.Stacked;
				case "percentStacked":
					return BarGrouping.Stacked100;
				case "standard":
					return BarGrouping.Standard;
				default:
				case "clustered":
					return BarGrouping.Clustered;
			}
		}

		/// <summary>
		/// Unknown or missing text gives SmoothWithMarkers.
		/// </summary>
		public static ScatterStyle ReadScatterStyle(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "line":
					return ScatterStyle.Line;
				case "lineMarker":
					return ScatterStyle.LineWithMarkers;
				case "marker":
					return ScatterStyle.Marker;
				case "none":
					return ScatterStyle.None;
				case "smooth":
					return ScatterStyle.Smooth;
				default:
				case "smoothMarker":
					return ScatterStyle.SmoothWithMarkers;
			}
		}

		/// <summary>
		/// Unknown or missing text gives Standard.
		/// </summary>
		public static RadarStyle ReadRadarStyle(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "filled":
					return RadarStyle.Filled;
				case "marker":
					return RadarStyle.Marker;
				default:
				case "standard":
					return RadarStyle.Standard;
			}
		}

		/// <summary>
		/// Only "bar" gives Bar; every other value, and a missing attribute, gives Pie.
		/// </summary>
		public static OfPieType ReadOfPieType(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return text == "bar" ? OfPieType.Bar : OfPieType.Pie;
		}

		/// <summary>
		/// Unknown or missing text gives Position.
		/// </summary>
		public static SplitType ReadSplitType(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "cust":
					return SplitType.Custom;
				case "percent":
					return SplitType.Percentage;
				case "val":
					return SplitType.Value;
				default:
				case "pos":
					return SplitType.Position;
			}
		}

		/// <summary>
		/// Unknown or missing text gives Standard, matching GetGrouping's default of "standard".
		/// </summary>
		public static Grouping ReadGrouping(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "stacked":
					return Grouping.Stacked;
				case "percentStacked":
					return Grouping.Stacked100;
				default:
				case "standard":
					return Grouping.Standard;
			}
		}

		public static MarkerStyle ReadMarkerStyle(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return ParseMarkerStyle(text);
		}

		/// <summary>
		/// Unlike the other parsers, the default here, Automatic, has no token of its own, so null
		/// or any unlisted text gives Automatic.
		/// </summary>
		public static MarkerStyle ParseMarkerStyle(this string text)
		{
			switch (text)
			{
				case "circle":
					return MarkerStyle.Circle;
				case "dash":
					return MarkerStyle.Dash;
				case "diamond":
					return MarkerStyle.Diamond;
				case "dot":
					return MarkerStyle.Dot;
				case "picture":
					return MarkerStyle.Picture;
				case "plus":
					return MarkerStyle.Plus;
				case "square":
					return MarkerStyle.Square;
				case "star":
					return MarkerStyle.Star;
				case "triangle":
					return MarkerStyle.Triangle;
				case "x":
					return MarkerStyle.X;
				case "none":
					return MarkerStyle.None;
				default:
					return MarkerStyle.Automatic;
			}
		}

		/// <summary>
		/// Automatic and any unlisted value give an empty string, since they have no token in the
		/// mapping.
		/// </summary>
		public static string UnparseMarkerStyle(this MarkerStyle symbol)
		{
			switch (symbol)
			{
				case MarkerStyle.Circle:
					return "circle";
				case MarkerStyle.Dash:
					return "dash";
				case MarkerStyle.Diamond:
					return "diamond";
				case MarkerStyle.Dot:
					return "dot";
				case MarkerStyle.Picture:
					return "picture";
				case MarkerStyle.Plus:
					return "plus";
				case MarkerStyle.Square:
					return "square";
				case MarkerStyle.Star:
					return "star";
				case MarkerStyle.Triangle:
					return "triangle";
				case MarkerStyle.X:
					return "x";
				case MarkerStyle.None:
					return "none";
				default:
					return "";
			}
		}

		public static Position ReadPosition(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return ParsePosition(text);
		}

		/// <summary>
		/// Unknown or missing text gives Center; GetPosAlign writes "ctr" for the same value.
		/// </summary>
		public static PositionAlignment ParsePositionAlignment(this string text)
		{
			switch (text)
			{
				case "min":
					return PositionAlignment.Min;
				case "max":
					return PositionAlignment.Max;
				default:
					case "ctr":
					return PositionAlignment.Center;
			}
		}


		/// <summary>
		/// Unknown or missing text gives Bottom. In the other direction, GetPosition returns null
		/// for any value outside its four cases.
		/// </summary>
		public static Position ParsePosition(this string text)
		{
			switch (text)
			{
				case "t":
					return Position.Top;
				case "l":
					return Position.Left;
				case "r":
					return Position.Right;
				default:
				case "b":
					return Position.Bottom;
			}
		}

		/// <summary>
		/// Unknown or missing text gives MovingAverage.
		/// </summary>
		public static TrendlineType ReadTrendlineType(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "exp":
					return TrendlineType.Exponential;
				case "linear":
					return TrendlineType.Linear;
				case "log":
					return TrendlineType.Logarithmic;
				case "poly":
					return TrendlineType.Polynomial;
				case "power":
					return TrendlineType.Power;
				default:
				case "movingAvg":
					return TrendlineType.MovingAverage;
			}
		}

		/// <summary>
		/// Unknown or missing text gives NextTo; ExportTickLabelPosition writes "nextTo" for
		/// anything other than High, Low or None.
		/// </summary>
		public static TickLabelPosition ReadTickLabelPosition(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "high":
					return TickLabelPosition.High;
				case "low":
					return TickLabelPosition.Low;
				case "none":
					return TickLabelPosition.None;
				default:
				case "nextTo":
					return TickLabelPosition.NextTo;
			}
		}

		public static DisplayUnit ReadBuiltInUnit(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return ParseBuiltInUnit(text);
		}

		/// <summary>
		/// Unknown or missing text gives HundredThousands, and GetAxisUnit returns
		/// "hundredThousands" for any unmatched value.
		/// </summary>
		public static DisplayUnit ParseBuiltInUnit(string text)
		{
			switch (text)
			{
				case "billions":
					return DisplayUnit.Billions;
				case "hundredMillions":
					return DisplayUnit.HundredMillions;
				case "hundreds":
					return DisplayUnit.Hundreds;
				case "millions":
					return DisplayUnit.Millions;
				case "tenMillions":
					return DisplayUnit.TenMillions;
				case "tenThousands":
					return DisplayUnit.TenThousands;
				case "thousands":
					return DisplayUnit.Thousands;
				case "trillions":
					return DisplayUnit.Trillions;
				case "percentage":
					return DisplayUnit.Percentage;
				default:
					case "hundredThousands":
					return DisplayUnit.HundredThousands;
			}
		}

		/// <summary>
		/// Only "midCat" gives Midpoint; "between", other text and a missing attribute all give
		/// Between.
		/// </summary>
		public static CrossBetween ReadCrossBetween(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return text == "midCat" ? CrossBetween.Midpoint : CrossBetween.Between;
		}

		/// <summary>
		/// Unknown or missing text gives Months.
		/// </summary>
		public static TimeUnit ReadTimeUnit(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "days":
					return TimeUnit.Days;
				case "years":
					return TimeUnit.Years;
				default:
					case "months":
					return TimeUnit.Months;
			}
		}

		/// <summary>
		/// Only "minMax" gives MinMax; a missing attribute gives MaxMin.
		/// </summary>
		public static Orientation ReadOrientation(this XmlReader reader)
		{
			return reader.GetValAttributeAsText() == "minMax" ? Orientation.MinMax : Orientation.MaxMin;
		}

		public static TickMark ReadTickMark(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return ParseTickMark(text);
		}

		/// <summary>
		/// Unknown or missing text gives Cross; GetTickMarkLabel also starts from "cross".
		/// </summary>
		public static TickMark ParseTickMark(string text)
		{
			switch (text)
			{
				case "in":
					return TickMark.Inside;
				case "out":
					return TickMark.Outside;
				case "none":
					return TickMark.None;
				default:
					case "cross":
					return TickMark.Cross;
			}
		}

		/// <summary>
		/// Unknown or missing text gives AutoZero.
		/// </summary>
		public static Crosses ReadCrosses(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "max":
					return Crosses.Maximum;
				case "min":
					return Crosses.Minimum;
				default:
					case "autoZero":
					return Crosses.AutoZero;
			}
		}

		public static LegendPosition ReadLegendPosition(this XmlReader reader)
		{
			var text = reader.GetValAttributeAsText();
			return ParseLegendPosition(text);
		}

		/// <summary>
		/// Unknown or missing text gives TopRight. GetLegendPosition, however, writes "r" for any
		/// value it does not list.
		/// </summary>
		public static LegendPosition ParseLegendPosition(this string text)
		{
			switch (text)
			{
				case "b":
					return LegendPosition.Bottom;
				case "l":
					return LegendPosition.Left;
				case "r":
					return LegendPosition.Right;
				case "t":
					return LegendPosition.Top;
				default:
					case "tr":
					return LegendPosition.TopRight;
			}
		}

		/// <summary>
		/// Unknown or missing text gives Center.
		/// </summary>
		public static LabelAlignment ReadLabelAlignment(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "l":
					return LabelAlignment.Left;
				case "r":
					return LabelAlignment.Right;
				default:
					case "ctr":
					return LabelAlignment.Center;
			}
		}

		/// <summary>
		/// "cone" and "pyramid" map to the ToPoint shapes; unknown or missing text gives Box.
		/// </summary>
		public static BarShape ReadBarShape(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "cone":
					return BarShape.ConeToPoint;
				case "coneToMax":
					return BarShape.ConeToMax;
				case "cylinder":
					return BarShape.Cylinder;
				case "pyramid":
					return BarShape.PyramidToPoint;
				case "pyramidToMax":
					return BarShape.PyramidToMax;
				default:
					case "box":
					return BarShape.Box;
			}
		}

		/// <summary>
		/// Only "w" gives Width; everything else gives Area.
		/// </summary>
		public static SizeRepresents ReadSizeRepresents(this XmlReader reader)
		{
			return reader.GetValAttributeAsText() == "w" ? SizeRepresents.Width : SizeRepresents.Area;
		}

		public static LinkedNumberFormat ReadNumberFormat(this XmlReader reader, ImportContext context)
		{
			// IsEmptyElement is captured before moving to the attributes, because once the reader
			// sits on an attribute node this property returns false and the later content skip
			// would be chosen wrongly.
			bool emptyElement = reader.IsEmptyElement;
			string formatCode = null;
			bool sourceLinked = false;

			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName)
					{
						case "formatCode":
							formatCode = reader.Value;
							// The formatCode is rewritten only when the context supplies both a
							// formatter and a workbook and Parse succeeds in Current mode. The
							// result is the formatter's _stringFormat. Otherwise the raw attribute
							// text is kept.
							var formatter = context.CorrectFormatter;
							if (formatter != null)
							{
#pragma warning disable CS0618 
								var workbook = context.Workbook;
								if (workbook != null && formatter.Parse(formatCode, NumberFormatConvertMode.Current, workbook._workbookSet))
								{
									formatCode = formatter._stringFormat;
								}
#pragma warning restore
							}
							break;

						case "sourceLinked":
							// When the attribute is absent, sourceLinked stays false from its
							// initializer.
							sourceLinked = OpenXmlHelper.ReadAttributeAsBoolean(reader);
							break;
					}
				}
				while (reader.MoveToNextAttribute());
			}

			// Skips any child content so the reader finishes on this element. A self-closing
			// element has nothing left to skip.
			if (!emptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);

			// formatCode is null when the element has no formatCode attribute.
			return new LinkedNumberFormat(formatCode, sourceLinked);
		}

		/// <summary>
		/// Both idx and the content are required. int.Parse throws when idx is missing, and
		/// double.Parse throws on bad text. ReadNumberValue instead turns bad text into NaN.
		/// </summary>
		public static NumberValue ReadNumericValue(this XmlReader reader)
		{
			var index = int.Parse(reader.GetAttribute("idx"), SpreadsheetHelper.InvariantCultureInfo);
			var value = double.Parse(reader.ReadContentText(), SpreadsheetHelper.InvariantCultureInfo);
			return new NumberValue(value, index);
		}

		/// <summary>
		/// Reads formatCode and idx from the attributes, then scans the children for "v"; other
		/// children are skipped. Without a "v" child the value stays 0, and without idx the index
		/// stays 0.
		/// </summary>
		public static NumberValue ReadNumberValue(this XmlReader reader)
		{
			bool emptyElement = reader.IsEmptyElement;
			string formatCode = null;
			int index = 0;
			double value = 0;

			if (reader.MoveToFirstAttribute())
			{
				do
				{
					switch (reader.LocalName)
					{
						case "formatCode":
							formatCode = reader.Value;
							break;

						case "idx":
							index = int.Parse(reader.Value);
							break;
					}
				} while (reader.MoveToNextAttribute());
			}

			if (!emptyElement)
			{
				// The first EndElement met ends the scan; a "v" child is read with ReadContentText
				// and any other child is skipped with IgnoreReadingElement.
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.EndElement:
							goto loopExit;

						case XmlNodeType.Element:
							switch (reader.LocalName)
							{
								case "v":
									// A "v" child that fails to parse yields NaN rather than
									// throwing; parsing uses the invariant culture, like
									// ReadNumericValue.
									value = double.TryParse(reader.ReadContentText(), NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo, out var doubleValue) ? doubleValue : double.NaN;
									break;

								default:
									reader.IgnoreReadingElement();
									break;
							}
							break;
					}
				}
			}
			loopExit:;

			// A NumberFormat is built even when formatCode is null.
			return new NumberValue(){_numFmt = new NumberFormat(formatCode), _idx = index, _value = value };
		}

		/// <summary>
		/// The attribute is read before the content is skipped, because after IgnoreReadingElement
		/// the reader would no longer be on this element. Returns null when there is no "val"
		/// attribute.
		/// </summary>
		public static string GetValAttributeAsText(this XmlReader reader)
		{
			bool emptyElement = reader.IsEmptyElement;
			string text = reader.GetAttribute("val");

			if (!emptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);

			return text;
		}

		public static ShapeProperties ReadShapePropertiesFromSpPrChild(this XmlReader reader, GrapeCity.IO.Packaging.PackagePart packagePart, ImportContext context)
		{
			// An empty wrapper gives ShapeProperties.Empty, but a non-empty wrapper with no spPr
			// child gives null, so callers see two different "nothing" results.
			if (reader.IsEmptyElement) return ShapeProperties.Empty;

			ShapeProperties shapePropeties = null;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						goto loopExit;

					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							// Each spPr child builds a fresh ShapeProperties, so if several occur
							// the last one wins.
							case "spPr":
								shapePropeties = new ShapeProperties(false);
								shapePropeties.Import(reader, packagePart, context, null);
								break;

							default:
								reader.IgnoreReadingElement();
								break;
						}
						break;
				}
			}
			loopExit:;

			return shapePropeties;
		}

		/// <summary>
		/// Unknown or missing text gives NegativeValues.
		/// </summary>
		public static ErrorBarInclude ReadErrorBarType(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "both":
					return ErrorBarInclude.Both;
				case "plus":
					return ErrorBarInclude.PositiveValues;
				default:
					case "minus":
					return ErrorBarInclude.NegativeValues;

			}

		}

		/// <summary>
		/// Unknown or missing text gives Color, matching GetNumericDimensionType's default of
		/// "colorVal".
		/// </summary>
		public static NumericDimensionType ParseNumericDimensionType(string text)
		{
			switch (text)
			{
				case "val":
					return NumericDimensionType.Value;
				case "x":
					return NumericDimensionType.X;
				case "y":
					return NumericDimensionType.Y;
				case "size":
					return NumericDimensionType.Size;
				default:
					case "colorVal":
					return NumericDimensionType.Color;
			}
		}

		/// <summary>
		/// "clusteredColumn" is both the Histogram token and the default, and GetSeriesLayoutId
		/// writes "clusteredColumn" for Histogram.
		/// </summary>
		public static SeriesLayout ParseSeriesLayout(this string text)
		{
			switch (text)
			{
				case "boxWhisker":
					return SeriesLayout.BoxWhisker;
				case "funnel":
					return SeriesLayout.Funnel;
				case "paretoLine":
					return SeriesLayout.ParetoLine;
				case "regionMap":
					return SeriesLayout.RegionMap;
				case "sunburst":
					return SeriesLayout.Sunburst;
				case "treemap":
					return SeriesLayout.TreeMap;
				case "waterfall":
					return SeriesLayout.Waterfall;
				default:
					case "clusteredColumn":
					return SeriesLayout.Histogram;
			}
		}

		/// <summary>
		/// Unknown or missing text gives EntityId, matching GetStringDimensionType's default.
		/// </summary>
		public static StringDimensionType ParseStringDimensionType(this string text)
		{
			switch (text)
			{
				case "cat":
					return StringDimensionType.Category;
				case "colorStr":
					return StringDimensionType.Color;
				default:
					case "entityId":
					return StringDimensionType.EntityId;
			}
		}

		/// <summary>
		/// idx is required and parsed with the invariant culture; the element's text becomes the
		/// value.
		/// </summary>
		public static StringValue ReadStringValue(this XmlReader reader)
		{
			var index = int.Parse(reader.GetAttribute("idx"), SpreadsheetHelper.InvariantCultureInfo);
			return new StringValue(index, reader.ReadContentText());
		}

		/// <summary>
		/// Children are matched on the qualified name "c:v", not the local name, so a value element
		/// under another prefix leaves the value null.
		/// </summary>
		public static StringValue ReadStringValueInChild(this XmlReader reader)
		{
			var index = int.Parse(reader.GetAttribute("idx"), SpreadsheetHelper.InvariantCultureInfo);
			string value = null;

			if (!reader.IsEmptyElement)
			{
				while (reader.Read())
				{
					switch (reader.NodeType)
					{
						case XmlNodeType.EndElement:
							goto loopExit;

						case XmlNodeType.Element:
							switch (reader.Name)
							{
								case "c:v":
									value = reader.ReadContentText();
									break;
							}
							break;
					}
				}
			}
			loopExit:;

			var stringValue = new StringValue(index, value);
			return stringValue;
		}

		/// <summary>
		/// Only "x" gives X; every other value gives Y.
		/// </summary>
		public static ErrorBarDirection ReadErrorDirection(this XmlReader reader)
		{
			return reader.GetValAttributeAsText() == "x" ? ErrorBarDirection.X : ErrorBarDirection.Y;
		}

		/// <summary>
		/// Unknown or missing text gives Percentage.
		/// </summary>
		public static ErrorBarType ReadErrorValueType(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "cust":
					return ErrorBarType.Custom;
				case "fixedVal":
					return ErrorBarType.FixedValue;
				case "stdDev":
					return ErrorBarType.StandardDeviation;
				case "stdErr":
					return ErrorBarType.StandardError;
				default:
					case "percentage":
					return ErrorBarType.Percentage;
			}
		}

		/// <summary>
		/// Unknown or missing text gives StackScale.
		/// </summary>
		public static PictureFormat ReadPictureFormat(this XmlReader reader)
		{
			switch (reader.GetValAttributeAsText())
			{
				case "stretch":
					return PictureFormat.Stretch;
				case "stack":
					return PictureFormat.Stack;
				default:
					case "stackScale":
					return PictureFormat.StackScale;
			}
		}

		/// <summary>
		/// Starts on the container's start tag and reads until the container's EndElement. A
		/// "ptCount" child sizes the array from its val, and each "pt" or "lvl" child adds one
		/// StringValue.
		/// </summary>
		public static DynamicArray<StringValue> ReadStringData(this XmlReader reader)
		{
			var stringArray = default(DynamicArray<StringValue>);
			
			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.EndElement:
						goto loopExit;

					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							case "ptCount":
								stringArray = new DynamicArray<StringValue>(reader.GetValAttributeAsInt());
								break;

							case "pt":
							case "lvl":
								var index = int.Parse(reader.GetAttribute("idx"));
								string str = null;

								// The inner loop starts on the pt element itself and walks
								// forward, taking the text of its "v" child. It stops at the first
								// EndElement. A point without a "v" child is added with a null
								// string.
								do
								{
									switch (reader.NodeType)
									{
										case XmlNodeType.Element:
											switch (reader.LocalName)
											{
												case "v":
													// For example, <pt idx="0"><v>A</v></pt><pt
													// idx="1"><v/></pt> adds (0, "A") and (1, ""): a
													// self-closing v gives an empty string, not null.
													if (reader.IsEmptyElement)
													{
														str = ""; // empty values are supported
														reader.IgnoreReadingElement();
													}
													else
													{
														str = reader.ReadContentText();
													}
													break;
											}
											break;

										case XmlNodeType.EndElement:
											goto loopExit2;
									}
								} while (reader.Read());
								loopExit2:;

								stringArray.Add(new StringValue(index, str));
								break;
						}
						break;
				}
			}
			loopExit:;

			return stringArray;
		}
		
		#endregion

		#region write

		internal static double ReadValAttributeAsDouble(this XmlReader reader)
		{
			// Unlike GetValAttributeAsDouble, this never throws and does not skip the element's
			// content. For example, "1.5" gives 1.5, "INF" gives positive infinity, and "abc" or a
			// missing attribute gives NaN.
			var text = reader.GetAttribute("val");
			// Parsing uses the invariant culture; text that fails to parse becomes positive infinity
			// only when it is exactly "INF", otherwise NaN.
			return double.TryParse(text, NumberStyles.Float, SpreadsheetHelper.InvariantCultureInfo, out var double_result) ? double_result : text == "INF" ? double.PositiveInfinity : double.NaN;
		}

		internal static bool ReadValAttributeAsBoolean(this XmlReader reader)
		{
			var text = reader.GetAttribute("val");
			// Passes true as the second argument, the same parameter GetValAttributeAsBoolean
			// exposes as defaultValue. The element's content is not skipped.
			return OpenXmlHelper.ParseBoolean(text, true);
		}

		/// <summary>
		/// Throws when "val" is missing or not an integer. On success it consumes the element like
		/// GetValAttributeAsText.
		/// </summary>
		internal static int GetValAttributeAsInt(this XmlReader reader)
		{
			var emptyElement = reader.IsEmptyElement;
			var val = int.Parse(reader.GetAttribute("val"));
			if (!emptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);
			return val;
		}

		/// <summary>
		/// Same as GetValAttributeAsInt but unsigned, so a negative value such as "-1" throws.
		/// </summary>
		internal static uint GetValAttributeAsUInt(this XmlReader reader)
		{
			var emptyElement = reader.IsEmptyElement;
			var val = uint.Parse(reader.GetAttribute("val"));
			if (!emptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);
			return val;
		}

		/// <summary>
		/// Parses with the invariant culture, so "2.5" is read as 2.5 whatever the current culture
		/// is. A missing attribute throws.
		/// </summary>
		internal static double GetValAttributeAsDouble(this XmlReader reader)
		{
			var emptyElement = reader.IsEmptyElement;
			var val = double.Parse(reader.GetAttribute("val"), SpreadsheetHelper.InvariantCultureInfo);
			if (!emptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);
			return val;
		}

		/// <summary>
		/// A value of exactly "-" returns -1 at once. Any other text is parsed with the invariant
		/// culture, so "0.25" gives 0.25.
		/// </summary>
		internal static double GetValAttributeAsDouble_SupportMinusOnly(this XmlReader reader)
		{
			var emptyElement = reader.IsEmptyElement;
			var text = reader.GetAttribute("val");
			if (text == "-") return -1d;

			var val = double.Parse(text, SpreadsheetHelper.InvariantCultureInfo);
			if (!emptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);
			return val;
		}

		/// <summary>
		/// defaultValue is handed to OpenXmlHelper.ParseBoolean together with the attribute text,
		/// and the element is consumed afterwards.
		/// </summary>
		internal static bool GetValAttributeAsBoolean(this XmlReader reader, bool defaultValue = true)
		{
			var emptyElement = reader.IsEmptyElement;
			var val = OpenXmlHelper.ParseBoolean(reader.GetAttribute("val"), defaultValue);
			if (!emptyElement)
				OpenXmlHelper.IgnoreReadingElement(reader);
			return val;
		}

		/// <summary>
		/// An unlisted value leaves the empty string, so callers get "" rather than null.
		/// </summary>
		internal static string GetSeriesLayoutId(this SeriesLayout seriesLayout)
		{
			var layoutId = "";

			switch (seriesLayout)
			{
				case SeriesLayout.BoxWhisker:
					layoutId = "boxWhisker";
					break;
				case SeriesLayout.Funnel:
					layoutId = "funnel";
					break;
				case SeriesLayout.ParetoLine:
					layoutId = "paretoLine";
					break;
				case SeriesLayout.RegionMap:
					layoutId = "regionMap";
					break;
				case SeriesLayout.Sunburst:
					layoutId = "sunburst";
					break;
				case SeriesLayout.TreeMap:
					layoutId = "treemap";
					break;
				case SeriesLayout.Waterfall:
					layoutId = "waterfall";
					break;
				case SeriesLayout.Histogram:
					layoutId = "clusteredColumn";
					break;
			}

			return layoutId;
		}
		/// <summary>
		/// Returns "" for any value outside the nine listed, and ExportDataLabelPosition relies on
		/// that to write nothing.
		/// </summary>
		internal static string GetDataLabelPosition(this DataLabelPosition dLblPos)
		{
			var val = "";
			switch (dLblPos)
			{
				case DataLabelPosition.Bottom:
					val = "b";
					break;
				case DataLabelPosition.Center:
					val = "ctr";
					break;
				case DataLabelPosition.InsideBase:
					val = "inBase";
					break;
				case DataLabelPosition.InsideEnd:
					val = "inEnd";
					break;
				case DataLabelPosition.Left:
					val = "l";
					break;
				case DataLabelPosition.OutsideEnd:
					val = "outEnd";
					break;
				case DataLabelPosition.Right:
					val = "r";
					break;
				case DataLabelPosition.Top:
					val = "t";
					break;
				case DataLabelPosition.BestFit:
					val = "bestFit";
					break;
			}
			return val;
		}

		/// <summary>
		/// No dLblPos element is written when the position has no token.
		/// </summary>
		internal static void ExportDataLabelPosition(this XmlWriter writer, DataLabelPosition dLblPos, string prefix = "c")
		{
			string val = GetDataLabelPosition(dLblPos);
			if (!string.IsNullOrEmpty(val))
				writer.WritePropertyWithVal("dLblPos", val, prefix);
		}

		/// <summary>
		/// Returns null for any value outside the four listed.
		/// </summary>
		internal static string GetPosition(this Position position)
		{
			switch (position)
			{
				case Position.Bottom:
					return "b";
				case Position.Left:
					return "l";
				case Position.Right:
					return "r";
				case Position.Top:
					return "t";
			}
			return null;
		}

		/// <summary>
		/// Right and any unlisted value both give "r".
		/// </summary>
		internal static string GetLegendPosition(this LegendPosition legendPosition)
		{
			switch (legendPosition)
			{
				case LegendPosition.Bottom:
					return "b";
				case LegendPosition.Left:
					return "l";
				case LegendPosition.Top:
					return "t";
				case LegendPosition.TopRight:
					return "tr";
				default:
					return "r";
			}
		}

		internal static string GetPosAlign(this PositionAlignment positionAlignment)
		{
			// The "ctr" initializer covers values not matched by the switch.
			var ret = "ctr";

			switch (positionAlignment)
			{
				case PositionAlignment.Center: ret = "ctr"; break;
				case PositionAlignment.Max: ret = "max"; break;
				case PositionAlignment.Min: ret = "min"; break;
			}

			return ret;
		}

		/// <summary>
		/// Every unmatched value, HundredThousands included, falls through to "hundredThousands".
		/// </summary>
		internal static string GetAxisUnit(this DisplayUnit builtInUnit)
		{
			switch (builtInUnit)
			{
				case DisplayUnit.Billions:
					return "billions";
				case DisplayUnit.HundredMillions:
					return "hundredMillions";
				case DisplayUnit.Hundreds:
					return "hundreds";
				case DisplayUnit.Millions:
					return "millions";
				case DisplayUnit.TenMillions:
					return "tenMillions";
				case DisplayUnit.TenThousands:
					return "tenThousands";
				case DisplayUnit.Trillions:
					return "trillions";
				case DisplayUnit.Percentage:
					return "percentage";
				case DisplayUnit.Thousands:
					return "thousands";
			}
			return "hundredThousands";
		}

		internal static string GetDisplayAxisUnit(this DisplayUnit builtInUnit)
		{
			// The resource key is built from the enum name; for example, Millions looks up
			// "Axis.Unit.Millions".
			return Localizer.Chart.GetLocalizedText($"Axis.Unit.{builtInUnit}", null);
		}
		
		/// <summary>
		/// Standard and any unlisted value give "standard".
		/// </summary>
		internal static string GetGrouping(this Grouping grouping)
		{
			switch (grouping)
			{
				case Grouping.Stacked:
					return "stacked";
				case Grouping.Stacked100:
					return "percentStacked";
				default:
					return "standard";
			}
		}

		/// <summary>
		/// Clustered and any unlisted value give "clustered".
		/// </summary>
		internal static string GetBarGrouping(this BarGrouping barGrouping)
		{
			switch (barGrouping)
			{
				case BarGrouping.Stacked:
					return "stacked";
				case BarGrouping.Stacked100:
					return "percentStacked";
				case BarGrouping.Standard:
					return "standard";
			}
			return "clustered";
		}

		internal static string GetStringDimensionType(this StringDimensionType stringDimensionType)
		{
			switch (stringDimensionType)
			{
				case StringDimensionType.Category:
					return "cat";
				case StringDimensionType.Color:
					return "colorStr";
			}
			return "entityId";
		}

		/// <summary>
		/// Color and any unlisted value give "colorVal".
		/// </summary>
		internal static string GetNumericDimensionType(this NumericDimensionType numericDimensionType)
		{
			switch (numericDimensionType)
			{
				case NumericDimensionType.Value: return "val";
				case NumericDimensionType.X: return "x";
				case NumericDimensionType.Y: return "y";
				case NumericDimensionType.Size: return "size";
			}
			return "colorVal";
		}

		/// <summary>
		/// The element name comes from the caller, so one mapping serves several tick-mark
		/// elements.
		/// </summary>
		internal static void ExportTickMark(this XmlWriter writer, TickMark tickMark, string name, string prefix = "c")
		{
			string val = GetTickMarkLabel(tickMark);
			writer.WritePropertyWithVal(name, val, prefix);
		}

		private static string GetTickMarkLabel(TickMark tickMark)
		{
			string val = "cross";
			switch (tickMark)
			{
				case TickMark.Cross:
					val = "cross";
					break;
				case TickMark.Inside:
					val = "in";
					break;
				case TickMark.None:
					val = "none";
					break;
				case TickMark.Outside:
					val = "out";
					break;
			}
			return val;
		}

		/// <summary>
		/// Writes the same token as ExportTickMark, but in a "type" attribute instead of "val".
		/// </summary>
		internal static void ExportTickMarkEx(this XmlWriter writer, TickMark tickMark, string name, string prefix = "c")
		{
			writer.WriteStartElement(prefix, name, null);
			writer.WriteAttributeString("type", GetTickMarkLabel(tickMark));
			writer.WriteEndElement();
		}

		/// <summary>
		/// Any value other than High, Low or None, NextTo included, is written as "nextTo".
		/// </summary>
		internal static void ExportTickLabelPosition(this XmlWriter writer, TickLabelPosition tickLabelPosition, string prefix = "c")
		{
			string val = null;
			switch (tickLabelPosition)
			{
				case TickLabelPosition.High:
					val = "high";
					break;
				case TickLabelPosition.Low:
					val = "low";

					break;
				case TickLabelPosition.None:
					val = "none";
					break;
				default:
					val = "nextTo";
					break;
			}
			writer.WritePropertyWithVal("tickLblPos", val, prefix);
		}

		/// <summary>
		/// AcrossLinearReversed and any unlisted value give "acrossLinearReversed", mirroring
		/// ParseColorStyleMethod's default.
		/// </summary>
		internal static string GetColorStyleMethod(ColorStyleMethod colorStyleMethod)
		{
			switch (colorStyleMethod)
			{
				case ColorStyleMethod.Cycle:
					return "cycle";
				case ColorStyleMethod.WithinLinear:
					return "withinLinear";
				case ColorStyleMethod.AcrossLinear:
					return "acrossLinear";
				case ColorStyleMethod.WithinLinearReversed:
					return "withinLinearReversed";
				default:
					return "acrossLinearReversed";
			}
		}
		#endregion

		#region Read
		internal static ManualLayout ReadManualLayout(this XmlReader reader)
		{
			// An empty wrapper gives a new default ManualLayout. A non-empty wrapper without a
			// manualLayout child gives null.
			if (reader.IsEmptyElement) return new ManualLayout();

			ManualLayout manualLayout = null;

			while (reader.Read())
			{
				switch (reader.NodeType)
				{
					case XmlNodeType.Element:
						switch (reader.LocalName)
						{
							// Each manualLayout child replaces the previous one, so the last wins;
							// other children are skipped.
							case "manualLayout":
								manualLayout = new ManualLayout();
								manualLayout.Import(reader);
								break;

							default:
								reader.IgnoreReadingElement();
								break;
						}
						break;
					// The first EndElement at this level is the wrapper's own end tag, so the
					// method returns there with the reader on it.
					case XmlNodeType.EndElement:
						return manualLayout;
				}
			}

			return manualLayout;
		}
		#endregion
	}
}
