/*
 * Serializes chart and drawing model objects to JSON through a Newtonsoft JsonWriter, with one
 * static method per model type inside the partial ChartExJsonWriter class. Every method first
 * writes a JSON null for a null argument and returns. Otherwise it opens an object or array, emits
 * a property only for each member that is non-null, in a fixed order, and then closes it. Nested
 * members are handed to sibling writer methods, so one call writes a whole subtree, for example
 * custom geometry down through path lists, path commands and points. String members pass through
 * the XmlEntityEscaper converter's ConvertBack before being written.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System.Collections.Generic;
    using DataPoint = GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPoint; // two imported namespaces hold this name: the one this file means
    using GrapeCity.Documents.Excel.AutoIo.ChartEx;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
	partial class ChartExJsonWriter
	{
		/// <summary>
		/// Writes one object whose keys blend, noFill, solidFill, pattFill, gradFill, blipFill and
		/// grpFill come from Name, Data, Categories, Markers, Interval, Offset and Orientation, in
		/// that order. A null value yields JSON null, while a non-null value with every member null
		/// yields {}, so a reader can tell an absent fill group from an empty one.
		/// </summary>
		static void WriteFillEffects(JsonWriter writer, ValueAxisFormat value)
		{
			// Writing null rather than nothing keeps a caller's pending property name paired with
			// a value, so the surrounding object stays well formed.
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			// The object is opened only after the null check, so the null path never leaves an
			// unclosed object on the writer.
			writer.WriteStartObject();
			if (value.Name != null)
			{
				writer.WritePropertyName("blend");
				// The string passes through the XmlEntityEscaper converter's ConvertBack and is
				// written as a JSON string; every string-valued member in this file is written the
				// same way.
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			// Each fill kind has its own guard, so if two members are set, both keys appear in the
			// same object; nothing here enforces a single fill.
			if (value.Data != null)
			{
				writer.WritePropertyName("noFill");
				WriteNoFill(writer, value.Data);
			}
			if (value.Categories != null)
			{
				writer.WritePropertyName("solidFill");
				WriteColorChoice(writer, value.Categories);
			}
			if (value.Markers != null)
			{
				writer.WritePropertyName("pattFill");
				WritePatternFill(writer, value.Markers);
			}
			if (value.Interval != null)
			{
				writer.WritePropertyName("gradFill");
				WriteGradientFill(writer, value.Interval);
			}
			if (value.Offset != null)
			{
				writer.WritePropertyName("blipFill");
				// blipFill is written by DrawingJsonWriter rather than a method of this class, so
				// its JSON shape follows that writer.
				DrawingJsonWriter.WriteBlipFill(writer, value.Offset);
			}
			if (value.Orientation != null)
			{
				writer.WritePropertyName("grpFill");
				WriteGroupFill(writer, value.Orientation);
			}
			// The object is closed whether or not any property was written, so start and end
			// tokens always balance.
			writer.WriteEndObject();
		}
		/// <summary>
		/// Produces {"rad": ...} from Source, or {} when Source is null; the number-or-text helper
		/// decides how the value itself is written.
		/// </summary>
		static void WriteSoftEdge(JsonWriter writer, ImageFormat value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Source != null)
			{
				writer.WritePropertyName("rad");
				WriteOptionalNumberOrText(writer, value.Source);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Maps fourteen members in a fixed order: Fill to blurRad, Outline to stA, Shadow to
		/// stPos, Glow to endA, SoftEdge to endPos, Reflection to dist, Bevel to dir, Scene to
		/// fadeDir, Texture to sx, Pattern to sy, Effect to kx and Highlight to ky. Title and
		/// Description are then written as strings under algn and rotWithShape.
		/// </summary>
		static void WriteReflectionEffect(JsonWriter writer, ShapeAppearance value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Fill != null)
			{
				writer.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(writer, value.Fill);
			}
			if (value.Outline != null)
			{
				// stA, stPos, endA, endPos, sx and sy go through WriteOptionalNumberOrTextB, while
				// the other numeric keys use WriteOptionalNumberOrText. When reordering, keep each
				// key on its own helper so the written form of its value does not change.
				writer.WritePropertyName("stA");
				WriteOptionalNumberOrTextB(writer, value.Outline);
			}
			if (value.Shadow != null)
			{
				writer.WritePropertyName("stPos");
				WriteOptionalNumberOrTextB(writer, value.Shadow);
			}
			if (value.Glow != null)
			{
				writer.WritePropertyName("endA");
				WriteOptionalNumberOrTextB(writer, value.Glow);
			}
			if (value.SoftEdge != null)
			{
				writer.WritePropertyName("endPos");
				WriteOptionalNumberOrTextB(writer, value.SoftEdge);
			}
			if (value.Reflection != null)
			{
				writer.WritePropertyName("dist");
				WriteOptionalNumberOrText(writer, value.Reflection);
			}
			if (value.Bevel != null)
			{
				writer.WritePropertyName("dir");
				WriteOptionalNumberOrText(writer, value.Bevel);
			}
			if (value.Scene != null)
			{
				writer.WritePropertyName("fadeDir");
				WriteOptionalNumberOrText(writer, value.Scene);
			}
			if (value.Texture != null)
			{
				writer.WritePropertyName("sx");
				WriteOptionalNumberOrTextB(writer, value.Texture);
			}
			if (value.Pattern != null)
			{
				writer.WritePropertyName("sy");
				WriteOptionalNumberOrTextB(writer, value.Pattern);
			}
			if (value.Effect != null)
			{
				writer.WritePropertyName("kx");
				WriteOptionalNumberOrText(writer, value.Effect);
			}
			if (value.Highlight != null)
			{
				writer.WritePropertyName("ky");
				WriteOptionalNumberOrText(writer, value.Highlight);
			}
			// algn and rotWithShape are written as JSON strings, not as numbers or booleans,
			// whatever text the model holds.
			if (value.Title != null)
			{
				writer.WritePropertyName("algn");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
			}
			if (value.Description != null)
			{
				writer.WritePropertyName("rotWithShape");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Emits the keys of WriteReflectionEffect minus stA, stPos, endA, endPos and fadeDir, in
		/// the same order and with the same helper per key. The mapping is PrimaryFill to blurRad,
		/// SecondaryFill to dist, TertiaryFill to dir, LineStyle to sx, DashStyle to sy,
		/// ShadowColor to kx, GlowColor to ky, AltTitle to algn and AltDescription to rotWithShape.
		/// </summary>
		static void WriteOuterShadow(JsonWriter writer, ShapeAppearanceData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.PrimaryFill != null)
			{
				writer.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(writer, value.PrimaryFill);
			}
			if (value.SecondaryFill != null)
			{
				writer.WritePropertyName("dist");
				WriteOptionalNumberOrText(writer, value.SecondaryFill);
			}
			if (value.TertiaryFill != null)
			{
				writer.WritePropertyName("dir");
				WriteOptionalNumberOrText(writer, value.TertiaryFill);
			}
			if (value.LineStyle != null)
			{
				// sx and sy use the B helper here, as they do in WriteReflectionEffect and
				// WriteInnerShadow, so the three writers agree on these keys.
				writer.WritePropertyName("sx");
				WriteOptionalNumberOrTextB(writer, value.LineStyle);
			}
			if (value.DashStyle != null)
			{
				writer.WritePropertyName("sy");
				WriteOptionalNumberOrTextB(writer, value.DashStyle);
			}
			if (value.ShadowColor != null)
			{
				writer.WritePropertyName("kx");
				WriteOptionalNumberOrText(writer, value.ShadowColor);
			}
			if (value.GlowColor != null)
			{
				writer.WritePropertyName("ky");
				WriteOptionalNumberOrText(writer, value.GlowColor);
			}
			if (value.AltTitle != null)
			{
				writer.WritePropertyName("algn");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltTitle));
			}
			if (value.AltDescription != null)
			{
				writer.WritePropertyName("rotWithShape");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltDescription));
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Writes the nine keys of WriteOuterShadow from the same member names. It then appends up
		/// to six colour keys, scrgbClr, srgbClr, hslClr, sysClr, schemeClr and prstClr, taken from
		/// Layout, Transform, Connector, Anchor, Guide and Hyperlink. Each colour member that is
		/// set adds its own key, so one object can carry several colour keys if the model holds
		/// several.
		/// </summary>
		static void WriteInnerShadow(JsonWriter writer, ShapeAppearanceWrapper value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.PrimaryFill != null)
			{
				writer.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(writer, value.PrimaryFill);
			}
			if (value.SecondaryFill != null)
			{
				writer.WritePropertyName("dist");
				WriteOptionalNumberOrText(writer, value.SecondaryFill);
			}
			if (value.TertiaryFill != null)
			{
				writer.WritePropertyName("dir");
				WriteOptionalNumberOrText(writer, value.TertiaryFill);
			}
			if (value.LineStyle != null)
			{
				writer.WritePropertyName("sx");
				WriteOptionalNumberOrTextB(writer, value.LineStyle);
			}
			if (value.DashStyle != null)
			{
				writer.WritePropertyName("sy");
				WriteOptionalNumberOrTextB(writer, value.DashStyle);
			}
			if (value.ShadowColor != null)
			{
				writer.WritePropertyName("kx");
				WriteOptionalNumberOrText(writer, value.ShadowColor);
			}
			if (value.GlowColor != null)
			{
				writer.WritePropertyName("ky");
				WriteOptionalNumberOrText(writer, value.GlowColor);
			}
			if (value.AltTitle != null)
			{
				writer.WritePropertyName("algn");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltTitle));
			}
			if (value.AltDescription != null)
			{
				writer.WritePropertyName("rotWithShape");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltDescription));
			}
			// The colour keys follow the placement keys. WritePresetColoredShadow uses the same
			// six-member-to-key mapping and order, so a change here usually needs the matching
			// change there.
			if (value.Layout != null)
			{
				writer.WritePropertyName("scrgbClr");
				WriteScRgbColor(writer, value.Layout);
			}
			if (value.Transform != null)
			{
				writer.WritePropertyName("srgbClr");
				WriteSrgbColor(writer, value.Transform);
			}
			if (value.Connector != null)
			{
				writer.WritePropertyName("hslClr");
				WriteHslColorModifiers(writer, value.Connector);
			}
			if (value.Anchor != null)
			{
				writer.WritePropertyName("sysClr");
				WriteSysColor(writer, value.Anchor);
			}
			if (value.Guide != null)
			{
				writer.WritePropertyName("schemeClr");
				WriteSchemeColor(writer, value.Guide);
			}
			if (value.Hyperlink != null)
			{
				writer.WritePropertyName("prstClr");
				WritePresetColor(writer, value.Hyperlink);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Caption is written as the prst string, and Padding and Spacing as dist and dir. For
		/// example, Caption set with both others null gives {"prst": "..."}.
		/// </summary>
		static void WritePresetShadow(JsonWriter writer, TextBodyData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Caption != null)
			{
				writer.WritePropertyName("prst");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
			}
			if (value.Padding != null)
			{
				writer.WritePropertyName("dist");
				WriteOptionalNumberOrText(writer, value.Padding);
			}
			if (value.Spacing != null)
			{
				writer.WritePropertyName("dir");
				WriteOptionalNumberOrText(writer, value.Spacing);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Writes the three keys of WritePresetShadow, then the six colour keys of WriteInnerShadow
		/// with the same member-to-key mapping and order.
		/// </summary>
		static void WritePresetColoredShadow(JsonWriter writer, TextBodyWrapper2 value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Caption != null)
			{
				writer.WritePropertyName("prst");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
			}
			if (value.Padding != null)
			{
				writer.WritePropertyName("dist");
				WriteOptionalNumberOrText(writer, value.Padding);
			}
			if (value.Spacing != null)
			{
				writer.WritePropertyName("dir");
				WriteOptionalNumberOrText(writer, value.Spacing);
			}
			if (value.Layout != null)
			{
				writer.WritePropertyName("scrgbClr");
				WriteScRgbColor(writer, value.Layout);
			}
			if (value.Transform != null)
			{
				writer.WritePropertyName("srgbClr");
				WriteSrgbColor(writer, value.Transform);
			}
			if (value.Connector != null)
			{
				writer.WritePropertyName("hslClr");
				WriteHslColorModifiers(writer, value.Connector);
			}
			if (value.Anchor != null)
			{
				writer.WritePropertyName("sysClr");
				WriteSysColor(writer, value.Anchor);
			}
			if (value.Guide != null)
			{
				writer.WritePropertyName("schemeClr");
				WriteSchemeColor(writer, value.Guide);
			}
			if (value.Hyperlink != null)
			{
				writer.WritePropertyName("prstClr");
				WritePresetColor(writer, value.Hyperlink);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Element goes to custGeom and ElementExtension to prstGeom. Both keys are written if both
		/// members are set, and {} results if neither is.
		/// </summary>
		static void WriteShapeGeometry(JsonWriter writer, ChartElementWrapper value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Element != null)
			{
				writer.WritePropertyName("custGeom");
				WriteCustomGeometry(writer, value.Element);
			}
			if (value.ElementExtension != null)
			{
				writer.WritePropertyName("prstGeom");
				WritePresetGeometry(writer, value.ElementExtension);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Writes custom geometry in the order avLst, gdLst, ahLst, cxnLst, rect, pathLst. avLst
		/// and gdLst both use DrawingJsonWriter.WriteGuideList, from PrimaryAxis and SecondaryAxis,
		/// so the two guide lists share one JSON shape.
		/// </summary>
		static void WriteCustomGeometry(JsonWriter writer, ChartElementData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.PrimaryAxis != null)
			{
				writer.WritePropertyName("avLst");
				DrawingJsonWriter.WriteGuideList(writer, value.PrimaryAxis);
			}
			if (value.SecondaryAxis != null)
			{
				writer.WritePropertyName("gdLst");
				DrawingJsonWriter.WriteGuideList(writer, value.SecondaryAxis);
			}
			// Effects feeds ahLst, DataLabels feeds cxnLst, LabelStyle feeds rect and SeriesList
			// feeds pathLst, each through a writer defined below.
			if (value.Effects != null)
			{
				writer.WritePropertyName("ahLst");
				WriteAdjustHandleList(writer, value.Effects);
			}
			if (value.DataLabels != null)
			{
				writer.WritePropertyName("cxnLst");
				WriteConnectionList(writer, value.DataLabels);
			}
			if (value.LabelStyle != null)
			{
				writer.WritePropertyName("rect");
				WriteGeometryRect(writer, value.LabelStyle);
			}
			if (value.SeriesList != null)
			{
				writer.WritePropertyName("pathLst");
				WritePathList(writer, value.SeriesList);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Wraps the Series list under a single path key written by WriteDrawingBoxList, giving
		/// {"path": ...}, or {} when Series is null.
		/// </summary>
		static void WritePathList(JsonWriter writer, ChartSeriesList value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Series != null)
			{
				writer.WritePropertyName("path");
				WriteDrawingBoxList(writer, value.Series);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Color and Background become w and h through the number-or-text helper, while Font,
		/// Language and Alignment are written as strings under fill, stroke and extrusionOk.
		/// WriteCustomPath writes these same five keys before its command keys.
		/// </summary>
		static void WritePathElement(JsonWriter writer, ParagraphData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Color != null)
			{
				writer.WritePropertyName("w");
				WriteOptionalNumberOrText(writer, value.Color);
			}
			if (value.Background != null)
			{
				writer.WritePropertyName("h");
				WriteOptionalNumberOrText(writer, value.Background);
			}
			if (value.Font != null)
			{
				writer.WritePropertyName("fill");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
			}
			if (value.Language != null)
			{
				writer.WritePropertyName("stroke");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Language));
			}
			if (value.Alignment != null)
			{
				writer.WritePropertyName("extrusionOk");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment));
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// This and the next five holder writers each produce an object with at most one key,
		/// naming one path command: close, moveTo, lnTo, arcTo, quadBezTo or cubicBezTo.
		/// WriteCustomPath writes all six keys in one object instead.
		/// </summary>
		static void WriteClosePathElement(JsonWriter writer, AxisHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Axis != null)
			{
				// WriteCloseMarker writes {} for any non-null Axis, so the presence of the close
				// key is the only information carried.
				writer.WritePropertyName("close");
				WriteCloseMarker(writer, value.Axis);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Legend supplies the moveTo value, which WriteMoveToPoint writes as an object with a
		/// single pt point.
		/// </summary>
		static void WriteMoveToElement(JsonWriter writer, LegendHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Legend != null)
			{
				writer.WritePropertyName("moveTo");
				WriteMoveToPoint(writer, value.Legend);
			}
			writer.WriteEndObject();
		}
		static void WriteLineToElement(JsonWriter writer, TitleHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Title != null)
			{
				writer.WritePropertyName("lnTo");
				WriteLineToPoint(writer, value.Title);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Marker supplies the arcTo value, whose four radius and angle keys are written by
		/// WriteArcGeometry.
		/// </summary>
		static void WriteArcToElement(JsonWriter writer, MarkerHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Marker != null)
			{
				writer.WritePropertyName("arcTo");
				WriteArcGeometry(writer, value.Marker);
			}
			writer.WriteEndObject();
		}
		static void WriteQuadBezierElement(JsonWriter writer, ErrorBarHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.ErrorBar != null)
			{
				writer.WritePropertyName("quadBezTo");
				WriteQuadBezierPoint(writer, value.ErrorBar);
			}
			writer.WriteEndObject();
		}
		static void WriteCubicBezierElement(JsonWriter writer, TrendlineHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Trendline != null)
			{
				writer.WritePropertyName("cubicBezTo");
				WriteCubicBezierPoint(writer, value.Trendline);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Combines the five WritePathElement keys with all six command keys in one object, in the
		/// order w, h, fill, stroke, extrusionOk, close, moveTo, lnTo, arcTo, quadBezTo,
		/// cubicBezTo. Each command key can appear at most once, so this object holds at most one
		/// command of each kind and records no order among the commands.
		/// </summary>
		static void WriteCustomPath(JsonWriter writer, ChartSeriesEntry value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Color != null)
			{
				writer.WritePropertyName("w");
				WriteOptionalNumberOrText(writer, value.Color);
			}
			if (value.Background != null)
			{
				writer.WritePropertyName("h");
				WriteOptionalNumberOrText(writer, value.Background);
			}
			if (value.Font != null)
			{
				writer.WritePropertyName("fill");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font));
			}
			if (value.Language != null)
			{
				writer.WritePropertyName("stroke");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Language));
			}
			if (value.Alignment != null)
			{
				writer.WritePropertyName("extrusionOk");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment));
			}
			// The command keys use the same value writers as the single-key holders above, so a
			// command looks the same whether it is written here or on its own.
			if (value.Axis != null)
			{
				writer.WritePropertyName("close");
				WriteCloseMarker(writer, value.Axis);
			}
			if (value.Legend != null)
			{
				writer.WritePropertyName("moveTo");
				WriteMoveToPoint(writer, value.Legend);
			}
			if (value.Title != null)
			{
				writer.WritePropertyName("lnTo");
				WriteLineToPoint(writer, value.Title);
			}
			if (value.Marker != null)
			{
				writer.WritePropertyName("arcTo");
				WriteArcGeometry(writer, value.Marker);
			}
			if (value.ErrorBar != null)
			{
				writer.WritePropertyName("quadBezTo");
				WriteQuadBezierPoint(writer, value.ErrorBar);
			}
			if (value.Trendline != null)
			{
				writer.WritePropertyName("cubicBezTo");
				WriteCubicBezierPoint(writer, value.Trendline);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// AxisData contributes no properties. A non-null value always yields {}, and null yields
		/// JSON null.
		/// </summary>
		static void WriteCloseMarker(JsonWriter writer, AxisData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			writer.WriteEndObject();
		}
		/// <summary>
		/// Points go under pt through WriteDrawingCellList. WriteCubicBezierPoint has the identical
		/// body for TrendlineData, so both commands share one pt list shape.
		/// </summary>
		static void WriteQuadBezierPoint(JsonWriter writer, ErrorBarData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Points != null)
			{
				writer.WritePropertyName("pt");
				WriteDrawingCellList(writer, value.Points);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Writes x and y from XValue and YValue. For example, XValue set and YValue null gives
		/// {"x": ...} with no y key, so a reader must treat each coordinate as optional. The moveTo
		/// and lnTo points, connection-site positions and adjust-handle positions are all written
		/// by this method.
		/// </summary>
		static void WriteGeometryPoint(JsonWriter writer, DataPoint2 value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.XValue != null)
			{
				writer.WritePropertyName("x");
				WriteOptionalNumberOrText(writer, value.XValue);
			}
			if (value.YValue != null)
			{
				writer.WritePropertyName("y");
				WriteOptionalNumberOrText(writer, value.YValue);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Matches WriteQuadBezierPoint: the pt key holds a list from WriteDrawingCellList rather
		/// than a single point object.
		/// </summary>
		static void WriteCubicBezierPoint(JsonWriter writer, TrendlineData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Points != null)
			{
				writer.WritePropertyName("pt");
				WriteDrawingCellList(writer, value.Points);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Writes one pt key holding a single point object from Anchor, unlike the two curve
		/// writers, whose pt holds a list.
		/// </summary>
		static void WriteMoveToPoint(JsonWriter writer, LegendData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Anchor != null)
			{
				writer.WritePropertyName("pt");
				WriteGeometryPoint(writer, value.Anchor);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Same layout as WriteMoveToPoint: one pt key holding the Anchor point.
		/// </summary>
		static void WriteLineToPoint(JsonWriter writer, TitleData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Anchor != null)
			{
				writer.WritePropertyName("pt");
				WriteGeometryPoint(writer, value.Anchor);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Symbol, Size, FillColor and BorderColor become wR, hR, stAng and swAng, all through
		/// WriteOptionalNumberOrText.
		/// </summary>
		static void WriteArcGeometry(JsonWriter writer, MarkerData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Symbol != null)
			{
				writer.WritePropertyName("wR");
				WriteOptionalNumberOrText(writer, value.Symbol);
			}
			if (value.Size != null)
			{
				writer.WritePropertyName("hR");
				WriteOptionalNumberOrText(writer, value.Size);
			}
			if (value.FillColor != null)
			{
				writer.WritePropertyName("stAng");
				WriteOptionalNumberOrText(writer, value.FillColor);
			}
			if (value.BorderColor != null)
			{
				writer.WritePropertyName("swAng");
				WriteOptionalNumberOrText(writer, value.BorderColor);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Font, Background, Border and Padding map to l, t, r and b. A missing side is left out
		/// rather than written as zero or null.
		/// </summary>
		static void WriteGeometryRect(JsonWriter writer, LabelData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Font != null)
			{
				writer.WritePropertyName("l");
				WriteOptionalNumberOrText(writer, value.Font);
			}
			if (value.Background != null)
			{
				writer.WritePropertyName("t");
				WriteOptionalNumberOrText(writer, value.Background);
			}
			if (value.Border != null)
			{
				writer.WritePropertyName("r");
				WriteOptionalNumberOrText(writer, value.Border);
			}
			if (value.Padding != null)
			{
				writer.WritePropertyName("b");
				WriteOptionalNumberOrText(writer, value.Padding);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Labels becomes the cxn key, written as a list by WriteDrawingShapeRefList.
		/// </summary>
		static void WriteConnectionList(JsonWriter writer, DataLabelList value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Labels != null)
			{
				writer.WritePropertyName("cxn");
				WriteDrawingShapeRefList(writer, value.Labels);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Text is written as ang through the number-or-text helper, and Point as a pos point
		/// object through WriteGeometryPoint.
		/// </summary>
		static void WriteConnectionSite(JsonWriter writer, DataLabel value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Text != null)
			{
				writer.WritePropertyName("ang");
				WriteOptionalNumberOrText(writer, value.Text);
			}
			if (value.Point != null)
			{
				writer.WritePropertyName("pos");
				WriteGeometryPoint(writer, value.Point);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Holder with a single ahXY key. WriteAdjustPolarHandle below is its ahPolar counterpart.
		/// </summary>
		static void WriteAdjustHandle(JsonWriter writer, ShadowHolder2 value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Shadow != null)
			{
				writer.WritePropertyName("ahXY");
				WriteXYAdjustHandleValues(writer, value.Shadow);
			}
			writer.WriteEndObject();
		}
		static void WriteAdjustPolarHandle(JsonWriter writer, GlowHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Glow != null)
			{
				writer.WritePropertyName("ahPolar");
				WritePolarAdjustHandleValues(writer, value.Glow);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Writes ahXY and ahPolar side by side in one object, from Shadow and Glow, using the same
		/// value writers as the two single-handle holders. Each key appears at most once, so this
		/// object carries at most one handle of each kind.
		/// </summary>
		static void WriteAdjustHandleList(JsonWriter writer, EffectWrapper value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Shadow != null)
			{
				writer.WritePropertyName("ahXY");
				WriteXYAdjustHandleValues(writer, value.Shadow);
			}
			if (value.Glow != null)
			{
				writer.WritePropertyName("ahPolar");
				WritePolarAdjustHandleValues(writer, value.Glow);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Name and Style are written as the two reference strings gdRefR and gdRefAng. Color with
		/// Size and Fill with Opacity become the min and max pairs minR, maxR and minAng, maxAng,
		/// and Anchor becomes the pos point.
		/// </summary>
		static void WritePolarAdjustHandleValues(JsonWriter writer, GlowData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Name != null)
			{
				writer.WritePropertyName("gdRefR");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Color != null)
			{
				writer.WritePropertyName("minR");
				WriteOptionalNumberOrText(writer, value.Color);
			}
			if (value.Size != null)
			{
				writer.WritePropertyName("maxR");
				WriteOptionalNumberOrText(writer, value.Size);
			}
			if (value.Style != null)
			{
				writer.WritePropertyName("gdRefAng");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
			}
			if (value.Fill != null)
			{
				writer.WritePropertyName("minAng");
				WriteOptionalNumberOrText(writer, value.Fill);
			}
			if (value.Opacity != null)
			{
				writer.WritePropertyName("maxAng");
				WriteOptionalNumberOrText(writer, value.Opacity);
			}
			if (value.Anchor != null)
			{
				writer.WritePropertyName("pos");
				WriteGeometryPoint(writer, value.Anchor);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Uses the same member order as WritePolarAdjustHandleValues, with X keys in place of R
		/// and Y keys in place of Ang: gdRefX, minX, maxX, gdRefY, minY, maxY, pos.
		/// </summary>
		static void WriteXYAdjustHandleValues(JsonWriter writer, ShadowData value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Name != null)
			{
				writer.WritePropertyName("gdRefX");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Color != null)
			{
				writer.WritePropertyName("minX");
				WriteOptionalNumberOrText(writer, value.Color);
			}
			if (value.Size != null)
			{
				writer.WritePropertyName("maxX");
				WriteOptionalNumberOrText(writer, value.Size);
			}
			if (value.Style != null)
			{
				writer.WritePropertyName("gdRefY");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style));
			}
			if (value.Fill != null)
			{
				writer.WritePropertyName("minY");
				WriteOptionalNumberOrText(writer, value.Fill);
			}
			if (value.Opacity != null)
			{
				writer.WritePropertyName("maxY");
				WriteOptionalNumberOrText(writer, value.Opacity);
			}
			if (value.Anchor != null)
			{
				writer.WritePropertyName("pos");
				WriteGeometryPoint(writer, value.Anchor);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Value is written as the blend string, the same key WriteFillEffects uses for its Name
		/// member.
		/// </summary>
		static void WriteBlendEffect(JsonWriter writer, AltText value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Value != null)
			{
				writer.WritePropertyName("blend");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// TopLeft, BottomRight and Offset become r, g and b, all through
		/// WriteOptionalNumberOrTextB.
		/// </summary>
		static void WriteRgbColor(JsonWriter writer, ShapeAnchorSet value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.TopLeft != null)
			{
				writer.WritePropertyName("r");
				WriteOptionalNumberOrTextB(writer, value.TopLeft);
			}
			if (value.BottomRight != null)
			{
				writer.WritePropertyName("g");
				WriteOptionalNumberOrTextB(writer, value.BottomRight);
			}
			if (value.Offset != null)
			{
				writer.WritePropertyName("b");
				WriteOptionalNumberOrTextB(writer, value.Offset);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Writes a single val string from Name. WriteSchemeColorValue and WritePresetColorValue
		/// follow the same single-val layout, from Text and from Description.
		/// </summary>
		static void WriteValueElement(JsonWriter writer, ShapeName2 value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Name != null)
			{
				writer.WritePropertyName("val");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// hue uses WriteOptionalNumberOrText, while sat and lum use WriteOptionalNumberOrTextB.
		/// </summary>
		static void WriteHslColor(JsonWriter writer, ShapeFormatting value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Fill != null)
			{
				writer.WritePropertyName("hue");
				WriteOptionalNumberOrText(writer, value.Fill);
			}
			if (value.Outline != null)
			{
				writer.WritePropertyName("sat");
				WriteOptionalNumberOrTextB(writer, value.Outline);
			}
			if (value.Geometry != null)
			{
				writer.WritePropertyName("lum");
				WriteOptionalNumberOrTextB(writer, value.Geometry);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Address and Location become the strings val and lastClr; either can be left out
		/// independently of the other.
		/// </summary>
		static void WriteSystemColor(JsonWriter writer, ShapeHyperlink2 value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Address != null)
			{
				writer.WritePropertyName("val");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Address));
			}
			if (value.Location != null)
			{
				writer.WritePropertyName("lastClr");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Location));
			}
			writer.WriteEndObject();
		}
		static void WriteSchemeColorValue(JsonWriter writer, ShapeText value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Text != null)
			{
				writer.WritePropertyName("val");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
			}
			writer.WriteEndObject();
		}
		static void WritePresetColorValue(JsonWriter writer, ShapeDescription value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Description != null)
			{
				writer.WritePropertyName("val");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// This and the next two holder writers each write one key, plotAreaRegion, axis or spPr.
		/// WriteChartExSeries writes all three in one object.
		/// </summary>
		static void WriteChartExPlotArea(JsonWriter writer, ChartExAxisHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Axis != null)
			{
				writer.WritePropertyName("plotAreaRegion");
				WritePlotAreaRegion(writer, value.Axis);
			}
			writer.WriteEndObject();
		}
		static void WriteChartExAxis(JsonWriter writer, ChartExTextHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Text != null)
			{
				writer.WritePropertyName("axis");
				WriteAxisWithScaling(writer, value.Text);
			}
			writer.WriteEndObject();
		}
		static void WriteChartExShapeProperties(JsonWriter writer, ChartExLayoutHolder value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Layout != null)
			{
				writer.WritePropertyName("spPr");
				WriteShapeProperties(writer, value.Layout);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Keys are written in the order plotAreaRegion, axis, spPr, extLst, with Meta going
		/// through WriteExtensionItem under extLst.
		/// </summary>
		static void WriteChartExSeries(JsonWriter writer, ChartExPropertyBag value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartObject();
			if (value.Axis != null)
			{
				writer.WritePropertyName("plotAreaRegion");
				WritePlotAreaRegion(writer, value.Axis);
			}
			if (value.Text != null)
			{
				writer.WritePropertyName("axis");
				WriteAxisWithScaling(writer, value.Text);
			}
			if (value.Layout != null)
			{
				writer.WritePropertyName("spPr");
				WriteShapeProperties(writer, value.Layout);
			}
			if (value.Meta != null)
			{
				writer.WritePropertyName("extLst");
				WriteExtensionItem(writer, value.Meta);
			}
			writer.WriteEndObject();
		}
		/// <summary>
		/// Each list writer from here on turns a read-only list into a JSON array by calling one
		/// element writer per item. A null list gives null and an empty list gives []. Items are
		/// passed to the element writer as they are, so how a null item appears depends on that
		/// writer.
		/// </summary>
		static void WriteChartExDataRefList(JsonWriter writer, IReadOnlyList<TextItem> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			// Items are written in index order, so array positions match list positions; a
			// three-item list yields a three-element array.
			foreach (var item in value)
			{
				WriteUriElement(writer, item);
			}
			// The array is closed even when the loop ran zero times, which is what turns an empty
			// list into [] rather than a dangling start token.
			writer.WriteEndArray();
		}
		/// <summary>
		/// The element type is the ChartEx DataPoint chosen by the alias above, and each item is
		/// written by WriteIndexedValue.
		/// </summary>
		static void WriteChartExLabelList(JsonWriter writer, IReadOnlyList<DataPoint> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteIndexedValue(writer, item);
			}
			writer.WriteEndArray();
		}
		static void WriteChartExAxisItemList(JsonWriter writer, IReadOnlyList<DataLevel> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WritePointCache(writer, item);
			}
			writer.WriteEndArray();
		}
		static void WriteChartExSubtotalList(JsonWriter writer, IReadOnlyList<DataItem> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteIndexedLevelValue(writer, item);
			}
			writer.WriteEndArray();
		}
		/// <summary>
		/// Each ValueData item is written by WriteNumericCache, in list order.
		/// </summary>
		static void WriteChartExDataPointSeqList(JsonWriter writer, IReadOnlyList<ValueData> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteNumericCache(writer, item);
			}
			writer.WriteEndArray();
		}
		static void WriteChartExDataDimensionList(JsonWriter writer, IReadOnlyList<ValueSeriesSet> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteStringDimension(writer, item);
			}
			writer.WriteEndArray();
		}
		static void WriteChartExSeriesRefList(JsonWriter writer, IReadOnlyList<CategoryDataSet> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteDimensionReference(writer, item);
			}
			writer.WriteEndArray();
		}
		/// <summary>
		/// Each ChartDataSet item is written by WriteDimensionDataSet, in list order.
		/// </summary>
		static void WriteChartExFormatList(JsonWriter writer, IReadOnlyList<ChartDataSet> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteDimensionDataSet(writer, item);
			}
			writer.WriteEndArray();
		}
		/// <summary>
		/// Each FillSettings item is written by WriteParagraph, and each StyleGroup item in the
		/// next method by WriteNamedComponent, both with the same array pattern.
		/// </summary>
		static void WriteDrawingItemList(JsonWriter writer, IReadOnlyList<FillSettings> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteParagraph(writer, item);
			}
			writer.WriteEndArray();
		}
		static void WriteDrawingBlockList(JsonWriter writer, IReadOnlyList<StyleGroup> value)
		{
			if (value == null)
			{
				writer.WriteNull();
				return;
			}
			writer.WriteStartArray();
			foreach (var item in value)
			{
				WriteNamedComponent(writer, item);
			}
			writer.WriteEndArray();
		}
	}
}
