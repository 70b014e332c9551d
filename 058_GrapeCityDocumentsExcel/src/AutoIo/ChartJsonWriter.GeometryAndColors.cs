/*
 * Converts chart drawing data into JSON through a Newtonsoft JsonWriter. It covers geometry
 * guides, 2D transforms, pattern fills, color choices with their modifiers, 3D view settings,
 * surface formats and one-key wrappers for each chart type. Each method follows one pattern: a
 * null argument becomes JSON null; otherwise it opens an object, writes one property for each
 * non-null member in a fixed order, and closes it, so absent members are left out rather than
 * written as null. Nested members are handed to sibling writers in this partial class, so
 * WritePatternFill, for example, descends through WriteColorChoice into a color writer and then
 * into small single-"val" writers. The methods emit only a value, so the caller must first put the
 * writer where a value is expected, usually right after WritePropertyName.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using GrapeCity.Documents.Excel.AutoIo.Chart;
    using LabelText = GrapeCity.Documents.Excel.AutoIo.Chart.LabelText; // two imported namespaces hold this name: the one this file means
    using TagText = GrapeCity.Documents.Excel.AutoIo.Chart.TagText; // two imported namespaces hold this name: the one this file means
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
    using Newtonsoft.Json;
		internal partial class ChartJsonWriter
		{
			/// <summary>
			/// Writes a guide object with an optional "name" string from TagName and an optional
			/// "fmla" string from TagValue. A tag with TagName set and TagValue null gives an
			/// object holding only "name"; a tag with both null gives {}.
			/// </summary>
			private static void WriteGuide(JsonWriter writer, ValueTag value)
			{
				// A null argument still produces a value (JSON null), so a property name the
				// caller has already written always gets a value. Each writer in this file opens
				// with the same check for this reason.
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.TagName != null)
				{
					writer.WritePropertyName("name");
					// The stored string is passed through ConvertBack of the
					// XmlEntityEscaper-based converter before it is written; every string property
					// in this file is handled the same way.
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TagName));
				}
				if (value.TagValue != null)
				{
					writer.WritePropertyName("fmla");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TagValue));
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Wraps an entry list under a single "gd" key and delegates the list to
			/// WriteShapeRunList. A null Entries leaves the object as {}. A non-null but empty
			/// Entries still gets a "gd" key, and WriteShapeRunList decides its content.
			/// </summary>
			private static void WriteGuideList(JsonWriter writer, EntryList value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Entries != null)
				{
					writer.WritePropertyName("gd");
					WriteShapeRunList(writer, value.Entries);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a 2D transform whose keys always appear in the order rot, flipH, flipV, off,
			/// ext. Color feeds "rot", Id and Label feed "flipH" and "flipV", Fill feeds the "off"
			/// point and Outline feeds the "ext" size. The output format depends only on these key
			/// strings, not on the member names.
			/// </summary>
			private static void WriteTransform2D(JsonWriter writer, ShapeAnchor2 value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Color != null)
				{
					writer.WritePropertyName("rot");
					WriteNullableChartValue(writer, value.Color);
				}
				if (value.Id != null)
				{
					writer.WritePropertyName("flipH");
					// flipH and flipV are written as converted strings, not JSON booleans, so the
					// model's text form of the flag is carried straight into the output.
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Id));
				}
				if (value.Label != null)
				{
					writer.WritePropertyName("flipV");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("off");
					WritePoint2D(writer, value.Fill);
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("ext");
					WritePositiveSize2D(writer, value.Outline);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a point as {"x":…,"y":…} from Start and End, each through
			/// WriteNullableChartValue. Either coordinate may be missing: Start set with End null
			/// gives an object with only "x".
			/// </summary>
			private static void WritePoint2D(JsonWriter writer, GradientStops value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Start != null)
				{
					writer.WritePropertyName("x");
					WriteNullableChartValue(writer, value.Start);
				}
				if (value.End != null)
				{
					writer.WritePropertyName("y");
					WriteNullableChartValue(writer, value.End);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes an extent with "cx" from Low and "cy" from High, each through
			/// WriteNullableChartValue and each omitted when null; both null gives {}.
			/// </summary>
			private static void WritePositiveSize2D(JsonWriter writer, ColorRange value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Low != null)
				{
					writer.WritePropertyName("cx");
					WriteNullableChartValue(writer, value.Low);
				}
				if (value.High != null)
				{
					writer.WritePropertyName("cy");
					WriteNullableChartValue(writer, value.High);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a marker that carries no fields: a present EmptyMarker becomes {} and a null
			/// one becomes null, so only its presence is recorded.
			/// </summary>
			private static void WriteEmptyOptions(JsonWriter writer, EmptyMarker value)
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
			/// Writes a pattern fill: "prst" (a string from Name), then "fgClr" from Left and
			/// "bgClr" from Right. Both colors go through WriteColorChoice, so each is an object
			/// keyed by its color model.
			/// </summary>
			private static void WritePatternFill(JsonWriter writer, SidePair value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Name != null)
				{
					writer.WritePropertyName("prst");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
				}
				if (value.Left != null)
				{
					writer.WritePropertyName("fgClr");
					WriteColorChoice(writer, value.Left);
				}
				if (value.Right != null)
				{
					writer.WritePropertyName("bgClr");
					WriteColorChoice(writer, value.Right);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a color choice whose key names the model: scrgbClr, srgbClr, hslClr, sysClr,
			/// schemeClr, prstClr, checked in that order. Every non-null member is written. A
			/// PartFormats with both Shadow and Bevel set therefore gives both "srgbClr" and
			/// "schemeClr", and one with none set gives {}.
			/// </summary>
			private static void WriteColorChoice(JsonWriter writer, PartFormats value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Border != null)
				{
					writer.WritePropertyName("scrgbClr");
					// Border feeds "scrgbClr" through WriteRgbColorModel, which writes the r, g, b
					// channels followed by the full modifier block.
					WriteRgbColorModel(writer, value.Border);
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("srgbClr");
					WriteSrgbColor(writer, value.Shadow);
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("hslClr");
					WriteHslColor(writer, value.Glow);
				}
				if (value.Reflection != null)
				{
					writer.WritePropertyName("sysClr");
					WriteSysColor(writer, value.Reflection);
				}
				if (value.Bevel != null)
				{
					writer.WritePropertyName("schemeClr");
					WriteSchemeColor(writer, value.Bevel);
				}
				if (value.ThreeD != null)
				{
					writer.WritePropertyName("prstClr");
					WritePresetColor(writer, value.ThreeD);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes only the three channels: "r" from MajorAxis, "g" from MinorAxis and "b" from
			/// SeriesAxis, each through WriteNullableChartText and with no modifier keys.
			/// WriteRgbColorModel writes the same three keys and then adds the modifiers.
			/// </summary>
			private static void WriteRgbComponents(JsonWriter writer, AxisGroup3 value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.MajorAxis != null)
				{
					writer.WritePropertyName("r");
					WriteNullableChartText(writer, value.MajorAxis);
				}
				if (value.MinorAxis != null)
				{
					writer.WritePropertyName("g");
					WriteNullableChartText(writer, value.MinorAxis);
				}
				if (value.SeriesAxis != null)
				{
					writer.WritePropertyName("b");
					WriteNullableChartText(writer, value.SeriesAxis);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes only the color modifier block: sixteen keys in the order tint, shade, inv,
			/// gray, alpha, alphaOff, alphaMod, hue, hueOff, hueMod, sat, satOff, satMod, lum,
			/// lumOff, lumMod. WriteRgbColorModel, WriteSrgbColor, WriteSysColor, WriteSchemeColor
			/// and WritePresetColor write the same sixteen keys, in the same order, after their own
			/// leading fields. A change to the modifier set has to be repeated in each copy for the
			/// outputs to stay alike.
			/// </summary>
			private static void WriteSchemeColorTransforms(JsonWriter writer, StyleSheet value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Outline != null)
				{
					// tint, shade and alpha all go through WriteColorTint, so each becomes
					// {"val":…} with its content written by WriteNullableChartText.
					writer.WritePropertyName("tint");
					WriteColorTint(writer, value.Outline);
				}
				if (value.OutlineAlt != null)
				{
					writer.WritePropertyName("shade");
					WriteColorTint(writer, value.OutlineAlt);
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("inv");
					// inv and gray carry no value of their own: WriteInvertFlag and WriteGrayFlag
					// write {} when the member is present.
					WriteInvertFlag(writer, value.Shadow);
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("gray");
					WriteGrayFlag(writer, value.Glow);
				}
				if (value.OutlineCopy != null)
				{
					writer.WritePropertyName("alpha");
					WriteColorTint(writer, value.OutlineCopy);
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("alphaOff");
					WriteAlphaOffset(writer, value.SoftEdge);
				}
				if (value.Reflection != null)
				{
					writer.WritePropertyName("alphaMod");
					WriteAlphaMod(writer, value.Reflection);
				}
				if (value.Theme != null)
				{
					writer.WritePropertyName("hue");
					// Among the modifiers, only hue and hueOff (through WriteHueValue and
					// WriteHueOffset) use WriteNullableChartValue; all the others with content use
					// WriteNullableChartText.
					WriteHueValue(writer, value.Theme);
				}
				if (value.Scene != null)
				{
					writer.WritePropertyName("hueOff");
					WriteHueOffset(writer, value.Scene);
				}
				if (value.ReflectionCopy != null)
				{
					writer.WritePropertyName("hueMod");
					// hueMod reuses WriteAlphaMod, so its JSON shape is identical to alphaMod's.
					WriteAlphaMod(writer, value.ReflectionCopy);
				}
				if (value.Shape3D != null)
				{
					writer.WritePropertyName("sat");
					// All six saturation and luminance keys share WriteSatLumValue, and therefore
					// the same {"val":…} shape.
					WriteSatLumValue(writer, value.Shape3D);
				}
				if (value.Shape3DAlt != null)
				{
					writer.WritePropertyName("satOff");
					WriteSatLumValue(writer, value.Shape3DAlt);
				}
				if (value.Shape3DTop != null)
				{
					writer.WritePropertyName("satMod");
					WriteSatLumValue(writer, value.Shape3DTop);
				}
				if (value.Shape3DBottom != null)
				{
					writer.WritePropertyName("lum");
					WriteSatLumValue(writer, value.Shape3DBottom);
				}
				if (value.Shape3DSide != null)
				{
					writer.WritePropertyName("lumOff");
					WriteSatLumValue(writer, value.Shape3DSide);
				}
				if (value.Shape3DDepth != null)
				{
					writer.WritePropertyName("lumMod");
					WriteSatLumValue(writer, value.Shape3DDepth);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for the "scrgbClr" key: "r", "g", "b" from Fill, Line and Effect,
			/// then the shared modifier block. For example, Fill, Line, Effect and Outline set with
			/// everything else null gives the keys r, g, b, tint in that order.
			/// </summary>
			private static void WriteRgbColorModel(JsonWriter writer, ShapeStyle value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Fill != null)
				{
					writer.WritePropertyName("r");
					WriteNullableChartText(writer, value.Fill);
				}
				if (value.Line != null)
				{
					writer.WritePropertyName("g");
					WriteNullableChartText(writer, value.Line);
				}
				if (value.Effect != null)
				{
					writer.WritePropertyName("b");
					WriteNullableChartText(writer, value.Effect);
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("tint");
					WriteColorTint(writer, value.Outline);
				}
				if (value.OutlineAlt != null)
				{
					writer.WritePropertyName("shade");
					WriteColorTint(writer, value.OutlineAlt);
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("inv");
					WriteInvertFlag(writer, value.Shadow);
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("gray");
					WriteGrayFlag(writer, value.Glow);
				}
				if (value.OutlineCopy != null)
				{
					writer.WritePropertyName("alpha");
					WriteColorTint(writer, value.OutlineCopy);
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("alphaOff");
					WriteAlphaOffset(writer, value.SoftEdge);
				}
				if (value.Reflection != null)
				{
					writer.WritePropertyName("alphaMod");
					WriteAlphaMod(writer, value.Reflection);
				}
				if (value.Theme != null)
				{
					writer.WritePropertyName("hue");
					WriteHueValue(writer, value.Theme);
				}
				if (value.Scene != null)
				{
					writer.WritePropertyName("hueOff");
					WriteHueOffset(writer, value.Scene);
				}
				if (value.ReflectionCopy != null)
				{
					writer.WritePropertyName("hueMod");
					WriteAlphaMod(writer, value.ReflectionCopy);
				}
				if (value.Shape3D != null)
				{
					writer.WritePropertyName("sat");
					WriteSatLumValue(writer, value.Shape3D);
				}
				if (value.Shape3DAlt != null)
				{
					writer.WritePropertyName("satOff");
					WriteSatLumValue(writer, value.Shape3DAlt);
				}
				if (value.Shape3DTop != null)
				{
					writer.WritePropertyName("satMod");
					WriteSatLumValue(writer, value.Shape3DTop);
				}
				if (value.Shape3DBottom != null)
				{
					writer.WritePropertyName("lum");
					WriteSatLumValue(writer, value.Shape3DBottom);
				}
				if (value.Shape3DSide != null)
				{
					writer.WritePropertyName("lumOff");
					WriteSatLumValue(writer, value.Shape3DSide);
				}
				if (value.Shape3DDepth != null)
				{
					writer.WritePropertyName("lumMod");
					WriteSatLumValue(writer, value.Shape3DDepth);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a single-string object {"val":…} from Text, with no modifiers; an instance
			/// whose Text is null becomes {}.
			/// </summary>
			private static void WriteSchemeColorValue(JsonWriter writer, LabelText value)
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

			/// <summary>
			/// Writes the value for "srgbClr": the color string "val" from Caption first, then the
			/// shared modifier block, so "val" comes before any modifier key whenever both are
			/// present.
			/// </summary>
			private static void WriteSrgbColor(JsonWriter writer, TextStyleSet value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Caption != null)
				{
					writer.WritePropertyName("val");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("tint");
					WriteColorTint(writer, value.Outline);
				}
				if (value.OutlineAlt != null)
				{
					writer.WritePropertyName("shade");
					WriteColorTint(writer, value.OutlineAlt);
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("inv");
					WriteInvertFlag(writer, value.Shadow);
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("gray");
					WriteGrayFlag(writer, value.Glow);
				}
				if (value.OutlineCopy != null)
				{
					writer.WritePropertyName("alpha");
					WriteColorTint(writer, value.OutlineCopy);
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("alphaOff");
					WriteAlphaOffset(writer, value.SoftEdge);
				}
				if (value.Reflection != null)
				{
					writer.WritePropertyName("alphaMod");
					WriteAlphaMod(writer, value.Reflection);
				}
				if (value.Theme != null)
				{
					writer.WritePropertyName("hue");
					WriteHueValue(writer, value.Theme);
				}
				if (value.Scene != null)
				{
					writer.WritePropertyName("hueOff");
					WriteHueOffset(writer, value.Scene);
				}
				if (value.ReflectionCopy != null)
				{
					writer.WritePropertyName("hueMod");
					WriteAlphaMod(writer, value.ReflectionCopy);
				}
				if (value.Shape3D != null)
				{
					writer.WritePropertyName("sat");
					WriteSatLumValue(writer, value.Shape3D);
				}
				if (value.Shape3DAlt != null)
				{
					writer.WritePropertyName("satOff");
					WriteSatLumValue(writer, value.Shape3DAlt);
				}
				if (value.Shape3DTop != null)
				{
					writer.WritePropertyName("satMod");
					WriteSatLumValue(writer, value.Shape3DTop);
				}
				if (value.Shape3DBottom != null)
				{
					writer.WritePropertyName("lum");
					WriteSatLumValue(writer, value.Shape3DBottom);
				}
				if (value.Shape3DSide != null)
				{
					writer.WritePropertyName("lumOff");
					WriteSatLumValue(writer, value.Shape3DSide);
				}
				if (value.Shape3DDepth != null)
				{
					writer.WritePropertyName("lumMod");
					WriteSatLumValue(writer, value.Shape3DDepth);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the three HSL components alone. "hue" comes from Reference through
			/// WriteNullableChartValue, while "sat" and "lum" come from MinValue and MaxValue
			/// through WriteNullableChartText, the same split that the hue and saturation/luminance
			/// modifiers use.
			/// </summary>
			private static void WriteHslComponents(JsonWriter writer, ChartAxisInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Reference != null)
				{
					writer.WritePropertyName("hue");
					WriteNullableChartValue(writer, value.Reference);
				}
				if (value.MinValue != null)
				{
					writer.WritePropertyName("sat");
					WriteNullableChartText(writer, value.MinValue);
				}
				if (value.MaxValue != null)
				{
					writer.WritePropertyName("lum");
					WriteNullableChartText(writer, value.MaxValue);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "hslClr" in a layout that differs from the other color writers.
			/// It writes the modifiers first but leaves out hue, sat and lum, which are written
			/// last from TextBody, Nodes and EffectNodes. The pairing also differs: Shape3D feeds
			/// satOff, Shape3DAlt satMod, Shape3DTop lumOff and Shape3DBottom lumMod. Replacing
			/// this body with the shared block would therefore change the output.
			/// </summary>
			private static void WriteHslColor(JsonWriter writer, ChartFormat value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Outline != null)
				{
					writer.WritePropertyName("tint");
					WriteColorTint(writer, value.Outline);
				}
				if (value.OutlineAlt != null)
				{
					writer.WritePropertyName("shade");
					WriteColorTint(writer, value.OutlineAlt);
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("inv");
					WriteInvertFlag(writer, value.Shadow);
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("gray");
					WriteGrayFlag(writer, value.Glow);
				}
				if (value.OutlineCopy != null)
				{
					writer.WritePropertyName("alpha");
					WriteColorTint(writer, value.OutlineCopy);
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("alphaOff");
					WriteAlphaOffset(writer, value.SoftEdge);
				}
				if (value.Reflection != null)
				{
					writer.WritePropertyName("alphaMod");
					WriteAlphaMod(writer, value.Reflection);
				}
				if (value.Scene != null)
				{
					writer.WritePropertyName("hueOff");
					WriteHueOffset(writer, value.Scene);
				}
				if (value.ReflectionCopy != null)
				{
					writer.WritePropertyName("hueMod");
					WriteAlphaMod(writer, value.ReflectionCopy);
				}
				if (value.Shape3D != null)
				{
					writer.WritePropertyName("satOff");
					WriteSatLumValue(writer, value.Shape3D);
				}
				if (value.Shape3DAlt != null)
				{
					writer.WritePropertyName("satMod");
					WriteSatLumValue(writer, value.Shape3DAlt);
				}
				if (value.Shape3DTop != null)
				{
					writer.WritePropertyName("lumOff");
					WriteSatLumValue(writer, value.Shape3DTop);
				}
				if (value.Shape3DBottom != null)
				{
					writer.WritePropertyName("lumMod");
					WriteSatLumValue(writer, value.Shape3DBottom);
				}
				if (value.TextBody != null)
				{
					writer.WritePropertyName("hue");
					// hue goes through WriteDrawingTransform, while sat and lum go through
					// WriteDrawingTransformAlt. Because these three keys come after lumMod, an
					// object with every member set ends with hue, sat, lum.
					WriteDrawingTransform(writer, value.TextBody);
				}
				if (value.Nodes != null)
				{
					writer.WritePropertyName("sat");
					WriteDrawingTransformAlt(writer, value.Nodes);
				}
				if (value.EffectNodes != null)
				{
					writer.WritePropertyName("lum");
					WriteDrawingTransformAlt(writer, value.EffectNodes);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes two strings, "val" from Header and "lastClr" from Footer, with no modifiers.
			/// WriteSysColor writes the same two keys from Name and AltText and then adds the
			/// modifier block.
			/// </summary>
			private static void WriteSysColorValue(JsonWriter writer, ChartTitlePair value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Header != null)
				{
					writer.WritePropertyName("val");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Header));
				}
				if (value.Footer != null)
				{
					writer.WritePropertyName("lastClr");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Footer));
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "sysClr": "val" from Name and "lastClr" from AltText, both
			/// converted strings, followed by the shared modifier block in its usual order.
			/// </summary>
			private static void WriteSysColor(JsonWriter writer, ChartStyle value)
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
				if (value.AltText != null)
				{
					writer.WritePropertyName("lastClr");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltText));
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("tint");
					WriteColorTint(writer, value.Outline);
				}
				if (value.OutlineAlt != null)
				{
					writer.WritePropertyName("shade");
					WriteColorTint(writer, value.OutlineAlt);
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("inv");
					WriteInvertFlag(writer, value.Shadow);
				}
				if (value.Glow != null)
				{
					writer.WritePropertyName("gray");
					WriteGrayFlag(writer, value.Glow);
				}
				if (value.OutlineCopy != null)
				{
					writer.WritePropertyName("alpha");
					WriteColorTint(writer, value.OutlineCopy);
				}
				if (value.SoftEdge != null)
				{
					writer.WritePropertyName("alphaOff");
					WriteAlphaOffset(writer, value.SoftEdge);
				}
				if (value.Reflection != null)
				{
					writer.WritePropertyName("alphaMod");
					WriteAlphaMod(writer, value.Reflection);
				}
				if (value.Theme != null)
				{
					writer.WritePropertyName("hue");
					WriteHueValue(writer, value.Theme);
				}
				if (value.Scene != null)
				{
					writer.WritePropertyName("hueOff");
					WriteHueOffset(writer, value.Scene);
				}
				if (value.ReflectionCopy != null)
				{
					writer.WritePropertyName("hueMod");
					WriteAlphaMod(writer, value.ReflectionCopy);
				}
				if (value.Shape3D != null)
				{
					writer.WritePropertyName("sat");
					WriteSatLumValue(writer, value.Shape3D);
				}
				if (value.Shape3DAlt != null)
				{
					writer.WritePropertyName("satOff");
					WriteSatLumValue(writer, value.Shape3DAlt);
				}
				if (value.Shape3DTop != null)
				{
					writer.WritePropertyName("satMod");
					WriteSatLumValue(writer, value.Shape3DTop);
				}
				if (value.Shape3DBottom != null)
				{
					writer.WritePropertyName("lum");
					WriteSatLumValue(writer, value.Shape3DBottom);
				}
				if (value.Shape3DSide != null)
				{
					writer.WritePropertyName("lumOff");
					WriteSatLumValue(writer, value.Shape3DSide);
				}
				if (value.Shape3DDepth != null)
				{
					writer.WritePropertyName("lumMod");
					WriteSatLumValue(writer, value.Shape3DDepth);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes {"val":…} from Content as a converted string; an instance with Content null
			/// becomes {}.
			/// </summary>
			private static void WritePresetColorValue(JsonWriter writer, NoteText value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Content != null)
				{
					writer.WritePropertyName("val");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Content));
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "schemeClr": "val" from Text, then the modifier block. The
			/// pairing is BackgroundColor→tint, ForegroundColor→shade, FillStyle→inv,
			/// EffectStyle→gray, TextColor→alpha, FillColor→alphaOff, OutlineColor→alphaMod,
			/// ScaleValue→hue, MarginValue→hueOff, ShadowColor→hueMod, then Width, Height, OffsetX,
			/// OffsetY, ScaleX, ScaleY→sat through lumMod. Edit by the key strings.
			/// </summary>
			private static void WriteSchemeColor(JsonWriter writer, ShapeFormat4 value)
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
				if (value.BackgroundColor != null)
				{
					writer.WritePropertyName("tint");
					WriteColorTint(writer, value.BackgroundColor);
				}
				if (value.ForegroundColor != null)
				{
					writer.WritePropertyName("shade");
					WriteColorTint(writer, value.ForegroundColor);
				}
				if (value.FillStyle != null)
				{
					writer.WritePropertyName("inv");
					WriteInvertFlag(writer, value.FillStyle);
				}
				if (value.EffectStyle != null)
				{
					writer.WritePropertyName("gray");
					WriteGrayFlag(writer, value.EffectStyle);
				}
				if (value.TextColor != null)
				{
					writer.WritePropertyName("alpha");
					WriteColorTint(writer, value.TextColor);
				}
				if (value.FillColor != null)
				{
					writer.WritePropertyName("alphaOff");
					WriteAlphaOffset(writer, value.FillColor);
				}
				if (value.OutlineColor != null)
				{
					writer.WritePropertyName("alphaMod");
					WriteAlphaMod(writer, value.OutlineColor);
				}
				if (value.ScaleValue != null)
				{
					writer.WritePropertyName("hue");
					WriteHueValue(writer, value.ScaleValue);
				}
				if (value.MarginValue != null)
				{
					writer.WritePropertyName("hueOff");
					WriteHueOffset(writer, value.MarginValue);
				}
				if (value.ShadowColor != null)
				{
					writer.WritePropertyName("hueMod");
					WriteAlphaMod(writer, value.ShadowColor);
				}
				if (value.Width != null)
				{
					writer.WritePropertyName("sat");
					WriteSatLumValue(writer, value.Width);
				}
				if (value.Height != null)
				{
					writer.WritePropertyName("satOff");
					WriteSatLumValue(writer, value.Height);
				}
				if (value.OffsetX != null)
				{
					writer.WritePropertyName("satMod");
					WriteSatLumValue(writer, value.OffsetX);
				}
				if (value.OffsetY != null)
				{
					writer.WritePropertyName("lum");
					WriteSatLumValue(writer, value.OffsetY);
				}
				if (value.ScaleX != null)
				{
					writer.WritePropertyName("lumOff");
					WriteSatLumValue(writer, value.ScaleX);
				}
				if (value.ScaleY != null)
				{
					writer.WritePropertyName("lumMod");
					WriteSatLumValue(writer, value.ScaleY);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes {"val":…} from Value as a converted string, with no modifiers; an instance
			/// with Value null becomes {}.
			/// </summary>
			private static void WriteSchemeColorVal(JsonWriter writer, TagText value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Value != null)
				{
					writer.WritePropertyName("val");
					writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "prstClr" with exactly the member-to-key pairing and order used
			/// by WriteSchemeColor, but for ShapeFormatWithText, so any change to the output format
			/// has to be made in both methods.
			/// </summary>
			private static void WritePresetColor(JsonWriter writer, ShapeFormatWithText value)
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
				if (value.BackgroundColor != null)
				{
					writer.WritePropertyName("tint");
					WriteColorTint(writer, value.BackgroundColor);
				}
				if (value.ForegroundColor != null)
				{
					writer.WritePropertyName("shade");
					WriteColorTint(writer, value.ForegroundColor);
				}
				if (value.FillStyle != null)
				{
					writer.WritePropertyName("inv");
					WriteInvertFlag(writer, value.FillStyle);
				}
				if (value.EffectStyle != null)
				{
					writer.WritePropertyName("gray");
					WriteGrayFlag(writer, value.EffectStyle);
				}
				if (value.TextColor != null)
				{
					writer.WritePropertyName("alpha");
					WriteColorTint(writer, value.TextColor);
				}
				if (value.FillColor != null)
				{
					writer.WritePropertyName("alphaOff");
					WriteAlphaOffset(writer, value.FillColor);
				}
				if (value.OutlineColor != null)
				{
					writer.WritePropertyName("alphaMod");
					WriteAlphaMod(writer, value.OutlineColor);
				}
				if (value.ScaleValue != null)
				{
					writer.WritePropertyName("hue");
					WriteHueValue(writer, value.ScaleValue);
				}
				if (value.MarginValue != null)
				{
					writer.WritePropertyName("hueOff");
					WriteHueOffset(writer, value.MarginValue);
				}
				if (value.ShadowColor != null)
				{
					writer.WritePropertyName("hueMod");
					WriteAlphaMod(writer, value.ShadowColor);
				}
				if (value.Width != null)
				{
					writer.WritePropertyName("sat");
					WriteSatLumValue(writer, value.Width);
				}
				if (value.Height != null)
				{
					writer.WritePropertyName("satOff");
					WriteSatLumValue(writer, value.Height);
				}
				if (value.OffsetX != null)
				{
					writer.WritePropertyName("satMod");
					WriteSatLumValue(writer, value.OffsetX);
				}
				if (value.OffsetY != null)
				{
					writer.WritePropertyName("lum");
					WriteSatLumValue(writer, value.OffsetY);
				}
				if (value.ScaleX != null)
				{
					writer.WritePropertyName("lumOff");
					WriteSatLumValue(writer, value.ScaleX);
				}
				if (value.ScaleY != null)
				{
					writer.WritePropertyName("lumMod");
					WriteSatLumValue(writer, value.ScaleY);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes {"val":…} from Data through WriteNullableChartText. It serves tint, shade and
			/// alpha in every color writer, so those three keys always share this shape.
			/// </summary>
			private static void WriteColorTint(JsonWriter writer, ColorValue value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Data != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartText(writer, value.Data);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a fill with no fields: a present PlaceholderFormat gives {} and a null one
			/// gives null, so only its presence is recorded.
			/// </summary>
			private static void WriteEmptyFill(JsonWriter writer, PlaceholderFormat value)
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
			/// Writes the value for "inv", which has no fields: a present FillFormat3 gives {}, so
			/// the key's presence alone carries the information, while a null argument gives null.
			/// </summary>
			private static void WriteInvertFlag(JsonWriter writer, FillFormat3 value)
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
			/// Writes the value for "gray" in the same presence-only form as WriteInvertFlag: {}
			/// when present, null when absent.
			/// </summary>
			private static void WriteGrayFlag(JsonWriter writer, EffectFormat2 value)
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
			/// Writes the value for "alphaOff" as {"val":…} from Data through
			/// WriteNullableChartText, the same shape as WriteColorTint but for FillColorValue.
			/// </summary>
			private static void WriteAlphaOffset(JsonWriter writer, FillColorValue value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Data != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartText(writer, value.Data);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes {"val":…} from Data through WriteNullableChartText. It is shared by alphaMod
			/// and hueMod, so a change here affects both keys.
			/// </summary>
			private static void WriteAlphaMod(JsonWriter writer, StrokeColorValue value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Data != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartText(writer, value.Data);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "hue" as {"val":…} from Measure, using WriteNullableChartValue
			/// rather than the text writer used by most modifiers.
			/// </summary>
			private static void WriteHueValue(JsonWriter writer, ScaleMeasure value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Measure != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Measure);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "hueOff" as {"val":…} from Measure through
			/// WriteNullableChartValue, the same shape as WriteHueValue but for MarginMeasure.
			/// </summary>
			private static void WriteHueOffset(JsonWriter writer, MarginMeasure value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Measure != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Measure);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes {"val":…} from Data through WriteNullableChartText. It serves sat, satOff,
			/// satMod, lum, lumOff and lumMod wherever they appear outside WriteHslColor's trailing
			/// keys.
			/// </summary>
			private static void WriteSatLumValue(JsonWriter writer, NumericValue value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Data != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartText(writer, value.Data);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a field-free marker: {} for a present AnchorPoint2 and null for an absent
			/// one.
			/// </summary>
			private static void WriteEmptyDy(JsonWriter writer, AnchorPoint2 value)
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
			/// Writes a field-free marker: {} for a present AnchorOffset and null for an absent
			/// one.
			/// </summary>
			private static void WriteEmptyDz(JsonWriter writer, AnchorOffset value)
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
			/// Writes the 3D view object with keys in the order rotX, hPercent, rotY, depthPercent,
			/// rAngAx, perspective, extLst. The pairing is Layout→rotX, Border→hPercent, Fill→rotY,
			/// Shadow→depthPercent, Outline→rAngAx, Effects→perspective and Options→extLst. Each
			/// numeric setting is wrapped in its own {"val":…} object by a helper.
			/// </summary>
			private static void WriteView3D(JsonWriter writer, ChartFormatSet value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Layout != null)
				{
					writer.WritePropertyName("rotX");
					WriteRotX(writer, value.Layout);
				}
				if (value.Border != null)
				{
					writer.WritePropertyName("hPercent");
					WriteHPercent(writer, value.Border);
				}
				if (value.Fill != null)
				{
					writer.WritePropertyName("rotY");
					WriteRotY(writer, value.Fill);
				}
				if (value.Shadow != null)
				{
					writer.WritePropertyName("depthPercent");
					WriteDepthPercent(writer, value.Shadow);
				}
				if (value.Outline != null)
				{
					writer.WritePropertyName("rAngAx");
					WriteValAttribute(writer, value.Outline);
				}
				if (value.Effects != null)
				{
					writer.WritePropertyName("perspective");
					WritePerspective(writer, value.Effects);
				}
				if (value.Options != null)
				{
					writer.WritePropertyName("extLst");
					// extLst is handed to WriteExtensionList, so the extension content's shape is
					// decided there and not in this method.
					WriteExtensionList(writer, value.Options);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "rotX" as {"val":…} from Anchor through
			/// WriteNullableChartValue; a LayoutInfo with Anchor null gives {}. The hPercent, rotY,
			/// depthPercent and perspective helpers below follow the same pattern for their own
			/// member.
			/// </summary>
			private static void WriteRotX(JsonWriter writer, LayoutInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Anchor != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Anchor);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "hPercent" as {"val":…} from Line; a BorderInfo with Line null
			/// gives {}.
			/// </summary>
			private static void WriteHPercent(JsonWriter writer, BorderInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Line != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Line);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "rotY" as {"val":…} from Brush; a FillInfo with Brush null
			/// gives {}.
			/// </summary>
			private static void WriteRotY(JsonWriter writer, FillInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Brush != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Brush);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "depthPercent" as {"val":…} from Offset; a ShadowInfo with
			/// Offset null gives {}.
			/// </summary>
			private static void WriteDepthPercent(JsonWriter writer, ShadowInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Offset != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Offset);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "perspective" as {"val":…} from Glow through
			/// WriteNullableChartValue.
			/// </summary>
			private static void WritePerspective(JsonWriter writer, EffectInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Glow != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Glow);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a surface format: "thickness" from Marker, "spPr" shape properties from
			/// Symbol and "extLst" from Style, each omitted when null, in that order.
			/// </summary>
			private static void WriteSurfaceFormat(JsonWriter writer, MarkerSet value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Marker != null)
				{
					writer.WritePropertyName("thickness");
					WriteThickness(writer, value.Marker);
				}
				if (value.Symbol != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Symbol);
				}
				if (value.Style != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionList(writer, value.Style);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes the value for "thickness" as {"val":…} from Size through
			/// WriteNullableChartValue.
			/// </summary>
			private static void WriteThickness(JsonWriter writer, MarkerInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Size != null)
				{
					writer.WritePropertyName("val");
					WriteNullableChartValue(writer, value.Size);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Writes a layout plus shape object: "layout" from Connector through
			/// WritePlotAreaLayout, "spPr" from Pattern and "extLst" from LineStyle, each omitted
			/// when null.
			/// </summary>
			private static void WriteLayoutAndShape(JsonWriter writer, LineSet value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Connector != null)
				{
					writer.WritePropertyName("layout");
					WritePlotAreaLayout(writer, value.Connector);
				}
				if (value.Pattern != null)
				{
					writer.WritePropertyName("spPr");
					WriteShapeProperties(writer, value.Pattern);
				}
				if (value.LineStyle != null)
				{
					writer.WritePropertyName("extLst");
					WriteExtensionList(writer, value.LineStyle);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Wraps one chart under a single key, giving {"areaChart":{…}}; an ItemInfo whose Item
			/// is null gives {}. The other chart-plot wrappers below follow the same one-key
			/// pattern for their own chart type.
			/// </summary>
			private static void WriteAreaChartPlot(JsonWriter writer, ItemInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Item != null)
				{
					writer.WritePropertyName("areaChart");
					WriteAreaChart(writer, value.Item);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Can hold two keys: "area3DChart", written by WriteBarChartGroup from Point, and
			/// "areaChart", written by WriteChartFormatPart from Series. When both members are set,
			/// both keys appear, area3DChart first.
			/// </summary>
			private static void WriteAreaChartGroup(JsonWriter writer, DataPointInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Point != null)
				{
					writer.WritePropertyName("area3DChart");
					WriteBarChartGroup(writer, value.Point);
				}
				if (value.Series != null)
				{
					writer.WritePropertyName("areaChart");
					WriteChartFormatPart(writer, value.Series);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Wraps Region under "lineChart" through WriteLineChart; a null Region gives {}.
			/// </summary>
			private static void WriteLineChartPlot(JsonWriter writer, AreaInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Region != null)
				{
					writer.WritePropertyName("lineChart");
					WriteLineChart(writer, value.Region);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Wraps Grid under "line3DChart", with the content written by WriteArea3DChart; a null
			/// Grid gives {}.
			/// </summary>
			private static void WriteLine3DChartPlot(JsonWriter writer, GridInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Grid != null)
				{
					writer.WritePropertyName("line3DChart");
					WriteArea3DChart(writer, value.Grid);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Wraps Scale under "stockChart" through WriteStockChart; a null Scale gives {}.
			/// </summary>
			private static void WriteStockChartPlot(JsonWriter writer, ScaleInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Scale != null)
				{
					writer.WritePropertyName("stockChart");
					WriteStockChart(writer, value.Scale);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Wraps Legend under "radarChart" through WriteRadarChart; a null Legend gives {}.
			/// </summary>
			private static void WriteRadarChartPlot(JsonWriter writer, LegendInfo2 value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Legend != null)
				{
					writer.WritePropertyName("radarChart");
					WriteRadarChart(writer, value.Legend);
				}
				writer.WriteEndObject();
			}

			/// <summary>
			/// Wraps Plot under "scatterChart" through WriteScatterChart; a null Plot gives {}, and
			/// a null PlotInfo gives JSON null.
			/// </summary>
			private static void WriteScatterChartPlot(JsonWriter writer, PlotInfo value)
			{
				if (value == null)
				{
					writer.WriteNull();
					return;
				}
				writer.WriteStartObject();

				if (value.Plot != null)
				{
					writer.WritePropertyName("scatterChart");
					WriteScatterChart(writer, value.Plot);
				}
				writer.WriteEndObject();
			}
}
}
