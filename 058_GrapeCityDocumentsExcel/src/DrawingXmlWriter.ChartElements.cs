/*
 * Serializes chart model objects into JSON through JsonStreamWriter2, using short property names
 * such as spPr, txPr, numFmt and extLst. The composite writers open an object, emit one property
 * for each non-null member in a fixed order by calling a nested writer, and close the object, so a
 * null argument still produces an empty object. The scalar writers cast an enum or numeric member
 * to int, or in one case double, and write it bare, leaving the property name and its closing to
 * the caller. The three series writers at the end build on the writers above them, combining data
 * points, data labels, markers, trendlines and error bars into one series object.
 */
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel
{
	internal partial class DrawingXmlWriter
	{
		/// <summary>
		/// Writes Placement as a bare integer with no enclosing object; the caller has already
		/// written the property name and closes it afterwards. The argument is dereferenced
		/// directly, so callers pass it only after a null check, as WriteManualLayout does with
		/// Layout.
		/// </summary>
		public static void WriteLayoutTarget(JsonStreamWriter2 writer, LabelPlacementOptions value)
		{
			writer.WriteValue((int)value.Placement);
		}
		/// <summary>
		/// Writes an empty JSON object; no null check is needed because nothing is dereferenced.
		/// </summary>
		public static void WriteEmptyElement(JsonStreamWriter2 writer, DimensionMode value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		/// <summary>
		/// Writes Unit as a bare integer. WriteManualLayout calls it for each of its four mode
		/// properties, checking each member for null first.
		/// </summary>
		public static void WriteLayoutMode(JsonStreamWriter2 writer, ScaleOptions value)
		{
			writer.WriteValue((int)value.Unit);
		}
		/// <summary>
		/// Builds the manualLayout object from an optional layout target, four optional integer
		/// modes, four optional positional values and an optional extension list. A null PlotArea
		/// still yields {} because StartObject and EndObject sit outside the null check.
		/// </summary>
		public static void WriteManualLayout(JsonStreamWriter2 writer, PlotArea value)
		{
			writer.StartObject();
			if (value != null)
			{
				// layoutTarget is omitted when Placement equals LayoutTarget.outer, so a Layout
				// set to outer and a null Layout give the same output.
				if (value.Layout != null && value.Layout.Placement != LayoutTarget.outer)
				{
					// Each optional member follows the same three steps: WritePropertyName, the
					// nested writer for the value, then EndProperty.
					writer.WritePropertyName("layoutTarget");
					WriteLayoutTarget(writer, value.Layout);
					writer.EndProperty();
				}
				if (value.Frame != null)
				{
					writer.WritePropertyName("xMode");
					WriteLayoutMode(writer, value.Frame);
					writer.EndProperty();
				}
				if (value.Grid != null)
				{
					writer.WritePropertyName("yMode");
					WriteLayoutMode(writer, value.Grid);
					writer.EndProperty();
				}
				if (value.Wall != null)
				{
					writer.WritePropertyName("wMode");
					WriteLayoutMode(writer, value.Wall);
					writer.EndProperty();
				}
				if (value.Floor != null)
				{
					writer.WritePropertyName("hMode");
					WriteLayoutMode(writer, value.Floor);
					writer.EndProperty();
				}
				if (value.LineStyle != null)
				{
					// x, y, w and h are taken from LineStyle, BarStyle, Ribbon and Shadow and go
					// through WriteStringValue, unlike the mode properties above, which are bare
					// integers.
					writer.WritePropertyName("x");
					WriteStringValue(writer, value.LineStyle);
					writer.EndProperty();
				}
				if (value.BarStyle != null)
				{
					writer.WritePropertyName("y");
					WriteStringValue(writer, value.BarStyle);
					writer.EndProperty();
				}
				if (value.Ribbon != null)
				{
					writer.WritePropertyName("w");
					WriteStringValue(writer, value.Ribbon);
					writer.EndProperty();
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("h");
					WriteStringValue(writer, value.Shadow);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Geometry);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes the layout object that WriteTitle, WriteDataLabel and WriteTrendlineLabel embed;
		/// its only possible content is manualLayout from Body and an extension list from Format.
		/// </summary>
		public static void WriteLayout(JsonStreamWriter2 writer, LegendOptions value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Body != null)
				{
					writer.WritePropertyName("manualLayout");
					WriteManualLayout(writer, value.Body);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes a title object with text, layout, overlay flag, shape properties, text properties
		/// and extensions, each only when the matching member is non-null and always in that order.
		/// </summary>
		public static void WriteTitle(JsonStreamWriter2 writer, DataSeries value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Position != null)
				{
					writer.WritePropertyName("tx");
					WriteSeriesText(writer, value.Position);
					writer.EndProperty();
				}
				if (value.Legend != null)
				{
					writer.WritePropertyName("layout");
					WriteLayout(writer, value.Legend);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					writer.WritePropertyName("overlay");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("txPr");
					WriteTextBody(writer, value.Outline);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Wraps the signed byte in an object holding a single val property through
		/// WriteValueElement, unlike the bare-integer writers elsewhere in this class.
		/// </summary>
		public static void WriteRotationX(JsonStreamWriter2 writer, SByteValue value)
		{
			WriteValueElement(writer, value.Value);
		}
		/// <summary>
		/// Takes object so that signed byte and unsigned short and byte values all pass through the
		/// same WriteProperty call. For a value of 15 the result is an object with the single
		/// property val holding 15.
		/// </summary>
		private static void WriteValueElement(JsonStreamWriter2 writer, object value)
		{
			writer.StartObject();
			writer.WriteProperty("val", value);
			writer.EndObject();
		}
		/// <summary>
		/// This writer and the three after it differ from WriteRotationX only in the value type
		/// they unwrap before handing it to WriteValueElement.
		/// </summary>
		public static void WriteHeightPercent(JsonStreamWriter2 writer, UShortPercentValue value)
		{
			WriteValueElement(writer, value.Value);
		}
		public static void WriteRotationY(JsonStreamWriter2 writer, UShortZeroValue value)
		{
			WriteValueElement(writer, value.Value);
		}
		public static void WriteDepthPercent(JsonStreamWriter2 writer, UShortHundredValue value)
		{
			WriteValueElement(writer, value.Value);
		}
		public static void WritePerspective(JsonStreamWriter2 writer, ByteThirtyValue value)
		{
			WriteValueElement(writer, value.Value);
		}
		/// <summary>
		/// Writes the view3D object. Each numeric setting becomes a nested val object, while rAngAx
		/// from Geometry goes through WriteBoolAttributeValue rather than the WriteBoolElementValue
		/// used by the other writers here.
		/// </summary>
		public static void WriteView3D(JsonStreamWriter2 writer, ShapeStyle value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Opacity != null)
				{
					// rotX comes from Opacity, hPercent from Width, rotY from Height, depthPercent
					// from Rotation and perspective from Depth; this mapping is fixed by the
					// checks below.
					writer.WritePropertyName("rotX");
					WriteRotationX(writer, value.Opacity);
					writer.EndProperty();
				}
				if (value.Width != null)
				{
					writer.WritePropertyName("hPercent");
					WriteHeightPercent(writer, value.Width);
					writer.EndProperty();
				}
				if (value.Height != null)
				{
					writer.WritePropertyName("rotY");
					WriteRotationY(writer, value.Height);
					writer.EndProperty();
				}
				if (value.Rotation != null)
				{
					writer.WritePropertyName("depthPercent");
					WriteDepthPercent(writer, value.Rotation);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					writer.WritePropertyName("rAngAx");
					WriteBoolAttributeValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.Depth != null)
				{
					writer.WritePropertyName("perspective");
					WritePerspective(writer, value.Depth);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes a surface object: thickness through WriteDoubleValue, shape properties, picture
		/// options through WriteShape3D, and extensions.
		/// </summary>
		public static void WriteSurface(JsonStreamWriter2 writer, TextBox2 value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Paragraph != null)
				{
					writer.WritePropertyName("thickness");
					WriteDoubleValue(writer, value.Paragraph);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Hyperlink != null)
				{
					writer.WritePropertyName("pictureOptions");
					WriteShape3D(writer, value.Hyperlink);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes the data table object: four optional flags from Geometry, LineGeometry,
		/// ShapeGeometry and EffectGeometry, followed by shape properties, text properties and
		/// extensions.
		/// </summary>
		public static void WriteDataTable(JsonStreamWriter2 writer, Picture2 value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Geometry != null)
				{
					writer.WritePropertyName("showHorzBorder");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.LineGeometry != null)
				{
					writer.WritePropertyName("showVertBorder");
					WriteBoolElementValue(writer, value.LineGeometry);
					writer.EndProperty();
				}
				if (value.ShapeGeometry != null)
				{
					writer.WritePropertyName("showOutline");
					WriteBoolElementValue(writer, value.ShapeGeometry);
					writer.EndProperty();
				}
				if (value.EffectGeometry != null)
				{
					writer.WritePropertyName("showKeys");
					WriteBoolElementValue(writer, value.EffectGeometry);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("txPr");
					WriteTextBody(writer, value.Outline);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes the value cast to int with no wrapper object; WriteBarGroup calls it for gapWidth
		/// after checking Fill for null.
		/// </summary>
		public static void WriteGapWidth(JsonStreamWriter2 writer, ShadowBlurValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		public static void WriteOverlap(JsonStreamWriter2 writer, SByteZeroValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		/// <summary>
		/// Writes Shape cast to int as a bare value.
		/// </summary>
		public static void WriteSeriesIndex(JsonStreamWriter2 writer, BoxShapeOption value)
		{
			writer.WriteValue((int)value.Shape);
		}
		/// <summary>
		/// The one scalar writer here that emits a double instead of an int.
		/// </summary>
		public static void WriteBubbleScale(JsonStreamWriter2 writer, UIntHundredValue value)
		{
			writer.WriteValue((double)value.Value);
		}
		public static void WriteShowNegativeBubbles(JsonStreamWriter2 writer, SizeTarget value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteAxisId(JsonStreamWriter2 writer, FillAreaOption value)
		{
			writer.WriteValue((int)value.Area);
		}
		public static void WriteCrossAxisId(JsonStreamWriter2 writer, UShortNoneValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		public static void WriteCrossBetween(JsonStreamWriter2 writer, ByteTenValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		/// <summary>
		/// Maps the enum to a fixed integer code: pos gives 0, val gives 1, percent gives 2 and
		/// cust gives 3. auto and any value not listed return without writing anything. Listing
		/// default first does not affect matching, because a C# switch selects the matching case
		/// regardless of order.
		/// </summary>
		public static void WriteCrossesType(JsonStreamWriter2 writer, ValueSourceType value)
		{
			switch (value)
			{
				default:
					return;
				case ValueSourceType.cust:
					writer.WriteValue(3);
					return;
				case ValueSourceType.percent:
					writer.WriteValue(2);
					return;
				case ValueSourceType.pos:
					writer.WriteValue(0);
					return;
				case ValueSourceType.auto:
					return;
				case ValueSourceType.val:
					writer.WriteValue(1);
					return;
			}
		}
		/// <summary>
		/// Unwraps Mode and uses the same codes as WriteCrossesType; the argument itself must be
		/// non-null.
		/// </summary>
		public static void WriteCrosses(JsonStreamWriter2 writer, AutoModeOption value)
		{
			WriteCrossesType(writer, value.Mode);
		}
		/// <summary>
		/// Writes secondPiePt as an array of numbers, one per item, through WriteDoubleValue. A
		/// null holder, a null Items list and an empty list all give {} with no property, so an
		/// empty array is never emitted.
		/// </summary>
		public static void WriteSecondPiePoints(JsonStreamWriter2 writer, ItemList value)
		{
			writer.StartObject();
			if (value != null && value.Items != null)
			{
				if (value.Items.Count > 0)
				{
					writer.WritePropertyName("secondPiePt");
					writer.StartArray();
					foreach (UIntValue item in value.Items)
					{
						WriteDoubleValue(writer, item);
					}
					writer.EndArray();
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		public static void WriteFirstSliceAngle(JsonStreamWriter2 writer, UShortSeventyFiveValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		/// <summary>
		/// Writes formatCode from Name when it is present. sourceLinked is written only when
		/// VisibleSet is true and Visible is false, so it can only appear with the value false;
		/// VisibleSet true with Visible true writes no sourceLinked, and neither does VisibleSet
		/// false.
		/// </summary>
		public static void WriteNumberFormat(JsonStreamWriter2 writer, FlaggedText value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Name != null)
				{
					writer.WriteProperty("formatCode", value.Name);
				}
				if (value.VisibleSet && !value.Visible)
				{
					writer.WriteProperty("sourceLinked", value.Visible);
				}
			}
			writer.EndObject();
		}
		public static void WriteEmptyMarker(JsonStreamWriter2 writer, TextAlignment2 value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteLevel(JsonStreamWriter2 writer, Wrapper value)
		{
			writer.WriteValue((int)value.Inner);
		}
		public static void WriteEmptyShape(JsonStreamWriter2 writer, DataLabelPosition2 value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		/// <summary>
		/// Writes Marker cast to int as a bare value; the three label writers call it for their
		/// Marker member.
		/// </summary>
		public static void WriteIndex(JsonStreamWriter2 writer, MarkerRef value)
		{
			writer.WriteValue((int)value.Marker);
		}
		/// <summary>
		/// Writes the shared label options: delete, number format, shape and text properties, the
		/// value from Marker, six show flags and a separator. The same sequence forms the tail of
		/// WriteDataLabel and WriteDataLabels.
		/// </summary>
		public static void WriteSeriesLabel(JsonStreamWriter2 writer, ShapeBase value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Geometry != null)
				{
					writer.WritePropertyName("delete");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.TextBody != null)
				{
					writer.WritePropertyName("numFmt");
					WriteNumberFormat(writer, value.TextBody);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("txPr");
					WriteTextBody(writer, value.Outline);
					writer.EndProperty();
				}
				if (value.Marker != null)
				{
					writer.WritePropertyName("");
					WriteIndex(writer, value.Marker);
					writer.EndProperty();
				}
				if (value.Fill != null)
				{
					// The six show flags are read from Fill, Line, Shadow, Glow, SoftEdge and
					// Effect in that order, each through WriteBoolElementValue.
					writer.WritePropertyName("showLegendKey");
					WriteBoolElementValue(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Line != null)
				{
					writer.WritePropertyName("showVal");
					WriteBoolElementValue(writer, value.Line);
					writer.EndProperty();
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("showCatName");
					WriteBoolElementValue(writer, value.Shadow);
					writer.EndProperty();
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("showSerName");
					WriteBoolElementValue(writer, value.Glow);
					writer.EndProperty();
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("showPercent");
					WriteBoolElementValue(writer, value.SoftEdge);
					writer.EndProperty();
				}
				if (value.Effect != null)
				{
					writer.WritePropertyName("showBubbleSize");
					WriteBoolElementValue(writer, value.Effect);
					writer.EndProperty();
				}
				if (value.Name != null)
				{
					// separator is written with WriteProperty directly, so it is a plain string
					// property rather than a nested element object.
					writer.WriteProperty("separator", value.Name);
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes one data label: idx, layout, text and label extensions come first, then the same
		/// option sequence as WriteSeriesLabel. WriteDataLabels calls it once for each entry of its
		/// dLbl array.
		/// </summary>
		public static void WriteDataLabel(JsonStreamWriter2 writer, GroupShape value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Paragraph != null)
				{
					// idx is read from Paragraph and written through WriteDoubleValue.
					writer.WritePropertyName("idx");
					WriteDoubleValue(writer, value.Paragraph);
					writer.EndProperty();
				}
				if (value.Legend != null)
				{
					writer.WritePropertyName("layout");
					WriteLayout(writer, value.Legend);
					writer.EndProperty();
				}
				if (value.Position != null)
				{
					writer.WritePropertyName("tx");
					WriteSeriesText(writer, value.Position);
					writer.EndProperty();
				}
				// Extensions here go through WriteDataLabelsExtensions rather than
				// WriteExtensionListHolder, and they are written before delete instead of last.
				if (value.GlowPart != null)
				{
					writer.WritePropertyName("extLst");
					WriteDataLabelsExtensions(writer, value.GlowPart);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					writer.WritePropertyName("delete");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.TextBody != null)
				{
					writer.WritePropertyName("numFmt");
					WriteNumberFormat(writer, value.TextBody);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("txPr");
					WriteTextBody(writer, value.Outline);
					writer.EndProperty();
				}
				if (value.Marker != null)
				{
					writer.WritePropertyName("");
					WriteIndex(writer, value.Marker);
					writer.EndProperty();
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("showLegendKey");
					WriteBoolElementValue(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Line != null)
				{
					writer.WritePropertyName("showVal");
					WriteBoolElementValue(writer, value.Line);
					writer.EndProperty();
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("showCatName");
					WriteBoolElementValue(writer, value.Shadow);
					writer.EndProperty();
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("showSerName");
					WriteBoolElementValue(writer, value.Glow);
					writer.EndProperty();
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("showPercent");
					WriteBoolElementValue(writer, value.SoftEdge);
					writer.EndProperty();
				}
				if (value.Effect != null)
				{
					writer.WritePropertyName("showBubbleSize");
					WriteBoolElementValue(writer, value.Effect);
					writer.EndProperty();
				}
				if (value.Name != null)
				{
					writer.WriteProperty("separator", value.Name);
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes the group-level labels object: the per-point dLbl array, leader line settings and
		/// extensions, then the shared option sequence. A null or empty Children list adds no dLbl
		/// property.
		/// </summary>
		public static void WriteDataLabels(JsonStreamWriter2 writer, ChartGroup value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Children != null)
				{
					if (value.Children.Count > 0)
					{
						// One object per child, each written by WriteDataLabel in list order.
						writer.WritePropertyName("dLbl");
						writer.StartArray();
						foreach (GroupShape label in value.Children)
						{
							WriteDataLabel(writer, label);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Shape != null)
				{
					writer.WritePropertyName("showLeaderLines");
					WriteBoolElementValue(writer, value.Shape);
					writer.EndProperty();
				}
				if (value.SoftEdgeLayer != null)
				{
					// leaderLines is written through WriteDropLines, and extLst below through
					// WriteDataLabelsContainer.
					writer.WritePropertyName("leaderLines");
					WriteDropLines(writer, value.SoftEdgeLayer);
					writer.EndProperty();
				}
				if (value.Reflection != null)
				{
					writer.WritePropertyName("extLst");
					WriteDataLabelsContainer(writer, value.Reflection);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					writer.WritePropertyName("delete");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.TextBody != null)
				{
					writer.WritePropertyName("numFmt");
					WriteNumberFormat(writer, value.TextBody);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("txPr");
					WriteTextBody(writer, value.Outline);
					writer.EndProperty();
				}
				if (value.Marker != null)
				{
					writer.WritePropertyName("");
					WriteIndex(writer, value.Marker);
					writer.EndProperty();
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("showLegendKey");
					WriteBoolElementValue(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Line != null)
				{
					writer.WritePropertyName("showVal");
					WriteBoolElementValue(writer, value.Line);
					writer.EndProperty();
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("showCatName");
					WriteBoolElementValue(writer, value.Shadow);
					writer.EndProperty();
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("showSerName");
					WriteBoolElementValue(writer, value.Glow);
					writer.EndProperty();
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("showPercent");
					WriteBoolElementValue(writer, value.SoftEdge);
					writer.EndProperty();
				}
				if (value.Effect != null)
				{
					writer.WritePropertyName("showBubbleSize");
					WriteBoolElementValue(writer, value.Effect);
					writer.EndProperty();
				}
				if (value.Name != null)
				{
					writer.WriteProperty("separator", value.Name);
				}
			}
			writer.EndObject();
		}
		public static void WriteEmptyLeader(JsonStreamWriter2 writer, MarkerSymbol value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		/// <summary>
		/// Writes Animation cast to int as a bare value; WriteMarker uses it for symbol.
		/// </summary>
		public static void WriteSymbol(JsonStreamWriter2 writer, AnimationHolder value)
		{
			writer.WriteValue((int)value.Animation);
		}
		public static void WriteMarkerSize(JsonStreamWriter2 writer, ByteFiveValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		/// <summary>
		/// Writes a marker object with symbol, size, shape properties and extensions.
		/// WriteDataPoint and all three series writers use it.
		/// </summary>
		public static void WriteMarker(JsonStreamWriter2 writer, LineOptions value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Animation != null)
				{
					writer.WritePropertyName("symbol");
					WriteSymbol(writer, value.Animation);
					writer.EndProperty();
				}
				if (value.Width != null)
				{
					writer.WritePropertyName("size");
					// size is not Width.Value itself but the result of FormulaUtil.PixelsToPoints
					// applied to it. Width is checked for null, and its Value is then read
					// directly.
					writer.WriteValue(FormulaUtil.PixelsToPoints(value.Width.Value));
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes one data point: index, invertIfNegative, marker, bubble3D, explosion, shape
		/// properties, picture options and extensions. Each series writer calls it once for each
		/// entry of its dPt array.
		/// </summary>
		public static void WriteDataPoint(JsonStreamWriter2 writer, ComplexShape value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Paragraph != null)
				{
					writer.WritePropertyName("idx");
					WriteDoubleValue(writer, value.Paragraph);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					writer.WritePropertyName("invertIfNegative");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.Line != null)
				{
					writer.WritePropertyName("marker");
					WriteMarker(writer, value.Line);
					writer.EndProperty();
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("bubble3D");
					WriteBoolElementValue(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Caption != null)
				{
					writer.WritePropertyName("explosion");
					WriteDoubleValue(writer, value.Caption);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Hyperlink != null)
				{
					writer.WritePropertyName("pictureOptions");
					WriteShape3D(writer, value.Hyperlink);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		public static void WriteEmptyPicture(JsonStreamWriter2 writer, TrendlineType2 value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteTrendlineType(JsonStreamWriter2 writer, OptionalValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		public static void WriteTrendlineOrder(JsonStreamWriter2 writer, ByteTwoValue value)
		{
			writer.WriteValue((int)value.Value);
		}
		/// <summary>
		/// Writes the byte cast to int; WriteTrendline calls it only after both a null check and a
		/// HasValue check.
		/// </summary>
		public static void WriteTrendlinePeriod(JsonStreamWriter2 writer, OptionalByte value)
		{
			writer.WriteValue((int)value.Value);
		}
		/// <summary>
		/// Writes a trendline label: layout, text, number format, shape properties, text properties
		/// and extensions, each only when present.
		/// </summary>
		public static void WriteTrendlineLabel(JsonStreamWriter2 writer, LabelBox value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Legend != null)
				{
					writer.WritePropertyName("layout");
					WriteLayout(writer, value.Legend);
					writer.EndProperty();
				}
				if (value.Position != null)
				{
					writer.WritePropertyName("tx");
					WriteSeriesText(writer, value.Position);
					writer.EndProperty();
				}
				if (value.Text != null)
				{
					writer.WritePropertyName("numFmt");
					WriteNumberFormat(writer, value.Text);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("txPr");
					WriteTextBody(writer, value.Outline);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes one trendline. name is a plain string property. trendlineType and period need a
		/// non-null holder and HasValue true, so a holder that is present but empty writes nothing
		/// at all. order, forward, backward and intercept only need a non-null holder.
		/// </summary>
		public static void WriteTrendline(JsonStreamWriter2 writer, SeriesFrame value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Name != null)
				{
					writer.WriteProperty("name", value.Name);
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Optional != null)
				{
					// Checking HasValue before WritePropertyName means no property name is written
					// when there is no value to follow it.
					if (value.Optional.HasValue)
					{
						writer.WritePropertyName("trendlineType");
						WriteTrendlineType(writer, value.Optional);
						writer.EndProperty();
					}
				}
				if (value.ByteTwo != null)
				{
					writer.WritePropertyName("order");
					WriteTrendlineOrder(writer, value.ByteTwo);
					writer.EndProperty();
				}
				if (value.OptionalByte != null)
				{
					if (value.OptionalByte.HasValue)
					{
						writer.WritePropertyName("period");
						WriteTrendlinePeriod(writer, value.OptionalByte);
						writer.EndProperty();
					}
				}
				if (value.Brush != null)
				{
					writer.WritePropertyName("forward");
					WriteStringValue(writer, value.Brush);
					writer.EndProperty();
				}
				if (value.Brush2 != null)
				{
					writer.WritePropertyName("backward");
					WriteStringValue(writer, value.Brush2);
					writer.EndProperty();
				}
				if (value.Brush3 != null)
				{
					writer.WritePropertyName("intercept");
					WriteStringValue(writer, value.Brush3);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					// dispRSqr comes from Geometry and dispEq from Geometry2, each as a boolean
					// element.
					writer.WritePropertyName("dispRSqr");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.Geometry2 != null)
				{
					writer.WritePropertyName("dispEq");
					WriteBoolElementValue(writer, value.Geometry2);
					writer.EndProperty();
				}
				if (value.LabelBox != null)
				{
					writer.WritePropertyName("trendlineLbl");
					WriteTrendlineLabel(writer, value.LabelBox);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		public static void WriteEmptyUpDown(JsonStreamWriter2 writer, AxisDirection value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		/// <summary>
		/// Writes Symbol cast to int; WriteErrorBars uses it for errDir.
		/// </summary>
		public static void WriteErrorDirection(JsonStreamWriter2 writer, SymbolHolder value)
		{
			writer.WriteValue((int)value.Symbol);
		}
		public static void WriteEmptyDropLines(JsonStreamWriter2 writer, ErrorBarDirection2 value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		/// <summary>
		/// Writes Mode cast to int; WriteErrorBars uses it for errBarType, and the writer below
		/// does the same for errValType.
		/// </summary>
		public static void WriteErrorBarType(JsonStreamWriter2 writer, ResizeModeOption value)
		{
			writer.WriteValue((int)value.Mode);
		}
		public static void WriteEmptyHiLow(JsonStreamWriter2 writer, ErrorBarAmountType value)
		{
			writer.StartObject();
			writer.EndObject();
		}
		public static void WriteErrorValueType(JsonStreamWriter2 writer, SizeModeOption value)
		{
			writer.WriteValue((int)value.Mode);
		}
		/// <summary>
		/// Writes one error bar object: direction, bar type, value type, noEndCap flag, plus and
		/// minus number sources, val, shape properties and extensions. The series writers call it
		/// once for each entry of their errBars array.
		/// </summary>
		public static void WriteErrorBars(JsonStreamWriter2 writer, SeriesRoot value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.SymbolHolder != null)
				{
					writer.WritePropertyName("errDir");
					WriteErrorDirection(writer, value.SymbolHolder);
					writer.EndProperty();
				}
				if (value.Resize != null)
				{
					writer.WritePropertyName("errBarType");
					WriteErrorBarType(writer, value.Resize);
					writer.EndProperty();
				}
				if (value.Size != null)
				{
					writer.WritePropertyName("errValType");
					WriteErrorValueType(writer, value.Size);
					writer.EndProperty();
				}
				if (value.Geometry != null)
				{
					writer.WritePropertyName("noEndCap");
					WriteBoolElementValue(writer, value.Geometry);
					writer.EndProperty();
				}
				if (value.Shadow != null)
				{
					// plus and minus both go through WriteNumberSource, from Shadow and Shadow2
					// respectively.
					writer.WritePropertyName("plus");
					WriteNumberSource(writer, value.Shadow);
					writer.EndProperty();
				}
				if (value.Shadow2 != null)
				{
					writer.WritePropertyName("minus");
					WriteNumberSource(writer, value.Shadow2);
					writer.EndProperty();
				}
				if (value.Brush != null)
				{
					writer.WritePropertyName("val");
					WriteStringValue(writer, value.Brush);
					writer.EndProperty();
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
				if (value.Format != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Format);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes an object whose only possible content is spPr. WriteBarGroup uses it for both
		/// upBars and downBars, and a null argument gives {}.
		/// </summary>
		public static void WriteShapeOnly(JsonStreamWriter2 writer, TransformHolder value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Transform != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Transform);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes gapWidth as a bare integer, the up and down bar objects through WriteShapeOnly,
		/// and then extensions.
		/// </summary>
		public static void WriteBarGroup(JsonStreamWriter2 writer, SeriesFormat value)
		{
			writer.StartObject();
			if (value != null)
			{
				if (value.Fill != null)
				{
					writer.WritePropertyName("gapWidth");
					WriteGapWidth(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Border != null)
				{
					writer.WritePropertyName("upBars");
					WriteShapeOnly(writer, value.Border);
					writer.EndProperty();
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("downBars");
					WriteShapeOnly(writer, value.Shadow);
					writer.EndProperty();
				}
				if (value.Effects != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Effects);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Writes a line series object whose first property is seriesType 2, written only when
		/// value is non-null, so a null value gives {} without the tag. The rest are the smooth
		/// flag, category and value sources, idx, order, text, and the members shared with the
		/// other series writers.
		/// </summary>
		public static void WriteLineSeries(JsonStreamWriter2 writer, ShapeText value)
		{
			writer.StartObject();
			if (value != null)
			{
				// The constants 2, 5 and 4 written by the line, scatter and bar series writers are
				// the only thing in the output that tells the three series kinds apart.
				writer.WriteProperty("seriesType", 2);
				if (value.SecondaryAxis != null)
				{
					writer.WritePropertyName("smooth");
					WriteBoolElementValue(writer, value.SecondaryAxis);
					writer.EndProperty();
				}
				// Casting to BarPlotAreaModel and PlotAreaModel reads PrimaryAxis and
				// SecondaryAxis as seen through those types. Keep the casts when editing, because
				// if a derived type declares its own member of the same name, dropping a cast
				// changes which member is read.
				if (((BarPlotAreaModel)value).PrimaryAxis != null)
				{
					writer.WritePropertyName("cat");
					WriteChartDataSource(writer, ((BarPlotAreaModel)value).PrimaryAxis);
					writer.EndProperty();
				}
				if (((BarPlotAreaModel)value).SecondaryAxis != null)
				{
					writer.WritePropertyName("val");
					WriteNumberSource(writer, ((BarPlotAreaModel)value).SecondaryAxis);
					writer.EndProperty();
				}
				if (((PlotAreaModel)value).PrimaryAxis != null)
				{
					// idx and order are read through the PlotAreaModel cast and written as numbers
					// through WriteDoubleValue.
					writer.WritePropertyName("idx");
					WriteDoubleValue(writer, ((PlotAreaModel)value).PrimaryAxis);
					writer.EndProperty();
				}
				if (((PlotAreaModel)value).SecondaryAxis != null)
				{
					writer.WritePropertyName("order");
					WriteDoubleValue(writer, ((PlotAreaModel)value).SecondaryAxis);
					writer.EndProperty();
				}
				if (value.PlotFormat != null)
				{
					writer.WritePropertyName("tx");
					WriteSeriesTextValue(writer, value.PlotFormat);
					writer.EndProperty();
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Layout != null)
				{
					writer.WritePropertyName("marker");
					WriteMarker(writer, value.Layout);
					writer.EndProperty();
				}
				// dPt, trendline and errBars are each written as an array only when their list is
				// non-null and non-empty, with one element per item through WriteDataPoint,
				// WriteTrendline and WriteErrorBars.
				if (value.ChartGroups != null)
				{
					if (value.ChartGroups.Count > 0)
					{
						writer.WritePropertyName("dPt");
						writer.StartArray();
						foreach (ComplexShape point in value.ChartGroups)
						{
							WriteDataPoint(writer, point);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Frame != null)
				{
					writer.WritePropertyName("");
					WriteDataLabels(writer, value.Frame);
					writer.EndProperty();
				}
				if (value.Drawings != null)
				{
					if (value.Drawings.Count > 0)
					{
						writer.WritePropertyName("trendline");
						writer.StartArray();
						foreach (SeriesFrame trendline in value.Drawings)
						{
							WriteTrendline(writer, trendline);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Labels != null)
				{
					if (value.Labels.Count > 0)
					{
						writer.WritePropertyName("errBars");
						writer.StartArray();
						foreach (SeriesRoot errorBars in value.Labels)
						{
							WriteErrorBars(writer, errorBars);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Transform != null)
				{
					// In the series writers extLst comes from Transform, while spPr comes from
					// Fill.
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Transform);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Same structure as WriteLineSeries but with seriesType 5. The two sources are written as
		/// xVal and yVal and read through the LinePlotAreaModel cast.
		/// </summary>
		public static void WriteScatterSeries(JsonStreamWriter2 writer, SeriesText value)
		{
			writer.StartObject();
			if (value != null)
			{
				writer.WriteProperty("seriesType", 5);
				if (value.SecondaryAxis != null)
				{
					writer.WritePropertyName("smooth");
					WriteBoolElementValue(writer, value.SecondaryAxis);
					writer.EndProperty();
				}
				if (((LinePlotAreaModel)value).PrimaryAxis != null)
				{
					writer.WritePropertyName("xVal");
					WriteChartDataSource(writer, ((LinePlotAreaModel)value).PrimaryAxis);
					writer.EndProperty();
				}
				if (((LinePlotAreaModel)value).SecondaryAxis != null)
				{
					writer.WritePropertyName("yVal");
					WriteNumberSource(writer, ((LinePlotAreaModel)value).SecondaryAxis);
					writer.EndProperty();
				}
				if (((PlotAreaModel)value).PrimaryAxis != null)
				{
					writer.WritePropertyName("idx");
					WriteDoubleValue(writer, ((PlotAreaModel)value).PrimaryAxis);
					writer.EndProperty();
				}
				if (((PlotAreaModel)value).SecondaryAxis != null)
				{
					writer.WritePropertyName("order");
					WriteDoubleValue(writer, ((PlotAreaModel)value).SecondaryAxis);
					writer.EndProperty();
				}
				if (value.PlotFormat != null)
				{
					writer.WritePropertyName("tx");
					WriteSeriesTextValue(writer, value.PlotFormat);
					writer.EndProperty();
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Layout != null)
				{
					writer.WritePropertyName("marker");
					WriteMarker(writer, value.Layout);
					writer.EndProperty();
				}
				if (value.ChartGroups != null)
				{
					if (value.ChartGroups.Count > 0)
					{
						writer.WritePropertyName("dPt");
						writer.StartArray();
						foreach (ComplexShape point in value.ChartGroups)
						{
							WriteDataPoint(writer, point);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Frame != null)
				{
					writer.WritePropertyName("");
					WriteDataLabels(writer, value.Frame);
					writer.EndProperty();
				}
				if (value.Drawings != null)
				{
					if (value.Drawings.Count > 0)
					{
						writer.WritePropertyName("trendline");
						writer.StartArray();
						foreach (SeriesFrame trendline in value.Drawings)
						{
							WriteTrendline(writer, trendline);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Labels != null)
				{
					if (value.Labels.Count > 0)
					{
						writer.WritePropertyName("errBars");
						writer.StartArray();
						foreach (SeriesRoot errorBars in value.Labels)
						{
							WriteErrorBars(writer, errorBars);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Transform != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Transform);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
		/// <summary>
		/// Same structure as WriteLineSeries but with seriesType 4 and no smooth flag. val is read
		/// from value.SecondaryAxis directly, while cat still goes through the BarPlotAreaModel
		/// cast.
		/// </summary>
		public static void WriteBarSeries(JsonStreamWriter2 writer, PlaceholderNode value)
		{
			writer.StartObject();
			if (value != null)
			{
				writer.WriteProperty("seriesType", 4);
				if (((BarPlotAreaModel)value).PrimaryAxis != null)
				{
					writer.WritePropertyName("cat");
					WriteChartDataSource(writer, ((BarPlotAreaModel)value).PrimaryAxis);
					writer.EndProperty();
				}
				if (value.SecondaryAxis != null)
				{
					writer.WritePropertyName("val");
					WriteNumberSource(writer, value.SecondaryAxis);
					writer.EndProperty();
				}
				if (((PlotAreaModel)value).PrimaryAxis != null)
				{
					writer.WritePropertyName("idx");
					WriteDoubleValue(writer, ((PlotAreaModel)value).PrimaryAxis);
					writer.EndProperty();
				}
				if (((PlotAreaModel)value).SecondaryAxis != null)
				{
					writer.WritePropertyName("order");
					WriteDoubleValue(writer, ((PlotAreaModel)value).SecondaryAxis);
					writer.EndProperty();
				}
				if (value.PlotFormat != null)
				{
					writer.WritePropertyName("tx");
					WriteSeriesTextValue(writer, value.PlotFormat);
					writer.EndProperty();
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Fill);
					writer.EndProperty();
				}
				if (value.Layout != null)
				{
					writer.WritePropertyName("marker");
					WriteMarker(writer, value.Layout);
					writer.EndProperty();
				}
				if (value.ChartGroups != null)
				{
					if (value.ChartGroups.Count > 0)
					{
						writer.WritePropertyName("dPt");
						writer.StartArray();
						foreach (ComplexShape point in value.ChartGroups)
						{
							WriteDataPoint(writer, point);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Frame != null)
				{
					writer.WritePropertyName("");
					WriteDataLabels(writer, value.Frame);
					writer.EndProperty();
				}
				if (value.Drawings != null)
				{
					if (value.Drawings.Count > 0)
					{
						writer.WritePropertyName("trendline");
						writer.StartArray();
						foreach (SeriesFrame trendline in value.Drawings)
						{
							WriteTrendline(writer, trendline);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Labels != null)
				{
					if (value.Labels.Count > 0)
					{
						writer.WritePropertyName("errBars");
						writer.StartArray();
						foreach (SeriesRoot errorBars in value.Labels)
						{
							WriteErrorBars(writer, errorBars);
						}
						writer.EndArray();
						writer.EndProperty();
					}
				}
				if (value.Transform != null)
				{
					// As in the other series writers, extLst is the last property and is written
					// only when Transform is non-null.
					writer.WritePropertyName("extLst");
					WriteExtensionListHolder(writer, value.Transform);
					writer.EndProperty();
				}
			}
			writer.EndObject();
		}
	}
}
