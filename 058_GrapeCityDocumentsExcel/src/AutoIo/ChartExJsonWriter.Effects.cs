/*
 * Serializes chart fill, 3D and effect model objects into JSON through a Newtonsoft JsonWriter,
 * with one static method per model type. Each method writes JSON null for a null argument.
 * Otherwise it opens an object, writes a named property for each non-null member in a fixed order,
 * and closes the object, so unset members are left out rather than written as null. Nested members
 * go to other writers in this class or in DrawingJsonWriter, which all write into the same writer.
 * Each call must therefore leave the writer just after one complete value. Many methods wrap a
 * single effect under one key, while WriteBlipEffects writes all of those keys side by side in one
 * object.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using Newtonsoft.Json;
    using GrapeCity.Documents.Excel.AutoIo.Drawing;
	internal partial class ChartExJsonWriter
	{
		/// <summary>
		/// The JSON keys do not follow the SeriesEntry member names: Name is written as "flip",
		/// Path as "rotWithShape", Marker as "gsLst" and Offset as "tileRect". Any change to the
		/// key set must be made against this mapping, not the property names.
		/// </summary>
		static void WriteGradientFill(JsonWriter writer, SeriesEntry value)
		{
			// A null argument still produces a value, a JSON null, so a caller that has already
			// written a property name leaves the writer in a valid state. The calls inside this
			// file each check their member before calling, so none of them reaches this branch.
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			// This must pair with the WriteEndObject at the bottom. If a nested writer throws in
			// between, the object is left open and nothing here restores the writer.
			writer.WriteStartObject();

			// Each member is tested on its own, so an entry whose four members are all null
			// serializes as {} rather than as null.
			if (value.Name != null)
			{
				writer.WritePropertyName("flip");
				// Plain string members are not written raw: they first pass through ConvertBack of
				// the shared XmlEntityEscaper converter instance. Every string property in this
				// file uses that same conversion.
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Path != null)
			{
				writer.WritePropertyName("rotWithShape");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Path));
			}
			if (value.Marker != null)
			{
				writer.WritePropertyName("gsLst");
				// The stop list is handed to WriteGradientStopList, which writes the value for
				// "gsLst" into the same writer.
				WriteGradientStopList(writer, value.Marker);
			}
			if (value.Offset != null)
			{
				writer.WritePropertyName("tileRect");
				// The rectangle writer lives in DrawingJsonWriter. It is the same one
				// WriteBlipFill uses for "srcRect", so both keys share one rectangle format.
				DrawingJsonWriter.WriteRelativeRect(writer, value.Offset);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Writes a single "lin" key whose value comes from DrawingJsonWriter.WriteLinearShade. A
		/// DataHolder with null Data gives {}, and a null DataHolder gives null.
		/// </summary>
		static void WriteLinearGradient(JsonWriter writer, DataHolder value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Data != null)
			{
				writer.WritePropertyName("lin");
				DrawingJsonWriter.WriteLinearShade(writer, value.Data);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// The path shade itself (value.Values) goes through WritePathShade.
		/// </summary>
		static void WritePathGradient(JsonWriter writer, ValuesHolder value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Values != null)
			{
				writer.WritePropertyName("path");
				WritePathShade(writer, value.Values);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// The one member, Color, becomes "pos". It goes through the B variant of the
		/// number-or-text writer, not the plain one.
		/// </summary>
		static void WriteFillToRect(JsonWriter writer, ColorHolder2 value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Color != null)
			{
				writer.WritePropertyName("pos");
				WriteOptionalNumberOrTextB(writer, value.Color);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Combines the two shade forms. "lin" uses the same writer as WriteLinearGradient, and
		/// "path" uses the same WritePathShade as WritePathGradient. Nothing here makes the two
		/// exclusive: if Content and Image are both set, both keys are written, "lin" first.
		/// </summary>
		static void WriteGradientShade(JsonWriter writer, ContentFormats value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Content != null)
			{
				writer.WritePropertyName("lin");
				DrawingJsonWriter.WriteLinearShade(writer, value.Content);
			}
			if (value.Image != null)
			{
				writer.WritePropertyName("path");
				WritePathShade(writer, value.Image);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Keys are written in the order dpi, rotWithShape, blip, srcRect. Brush goes through the
		/// plain number-or-text writer, Text through the string converter, Layout through
		/// DrawingJsonWriter.WriteBlip and Effects through the rectangle writer.
		/// </summary>
		static void WriteBlipFill(JsonWriter writer, ChartTitle value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Brush != null)
			{
				writer.WritePropertyName("dpi");
				// "dpi" uses WriteOptionalNumberOrText, while "pos" in WriteFillToRect uses the B
				// variant. Keep each key on the writer it already uses.
				WriteOptionalNumberOrText(writer, value.Brush);
			}
			if (value.Text != null)
			{
				writer.WritePropertyName("rotWithShape");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
			}
			if (value.Layout != null)
			{
				writer.WritePropertyName("blip");
				DrawingJsonWriter.WriteBlip(writer, value.Layout);
			}
			if (value.Effects != null)
			{
				writer.WritePropertyName("srcRect");
				DrawingJsonWriter.WriteRelativeRect(writer, value.Effects);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// "tile" and "stretch" are checked independently, so a layout with both Shape and Layout
		/// set writes both keys in that order.
		/// </summary>
		static void WriteTileOrStretch(JsonWriter writer, ShapeLayout value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Shape != null)
			{
				writer.WritePropertyName("tile");
				DrawingJsonWriter.WriteTile(writer, value.Shape);
			}
			if (value.Layout != null)
			{
				writer.WritePropertyName("stretch");
				DrawingJsonWriter.WriteStretch(writer, value.Layout);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Up to nine keys are written, in a fixed order. Three numeric ones (z, extrusionH,
		/// contourW) come first, then the preset material string, then the top and bottom bevels,
		/// then the two colors, and finally the extension list.
		/// </summary>
		static void Write3DProperties(JsonWriter writer, PlotArea value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Top != null)
			{
				writer.WritePropertyName("z");
				WriteOptionalNumberOrText(writer, value.Top);
			}
			if (value.Bottom != null)
			{
				writer.WritePropertyName("extrusionH");
				WriteOptionalNumberOrText(writer, value.Bottom);
			}
			if (value.Right != null)
			{
				writer.WritePropertyName("contourW");
				WriteOptionalNumberOrText(writer, value.Right);
			}
			if (value.Name != null)
			{
				// The material preset is a string member, so it gets the same escaper conversion
				// as the other plain strings.
				writer.WritePropertyName("prstMaterial");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Series != null)
			{
				// The top and bottom bevels share WriteBevel. A change to the bevel format affects
				// "bevelT" and "bevelB" alike.
				writer.WritePropertyName("bevelT");
				WriteBevel(writer, value.Series);
			}
			if (value.Secondary != null)
			{
				writer.WritePropertyName("bevelB");
				WriteBevel(writer, value.Secondary);
			}
			if (value.Primary != null)
			{
				writer.WritePropertyName("extrusionClr");
				// Both colors go through WriteColorChoice. Primary is written as "extrusionClr"
				// and Labels as "contourClr", and the member names give no hint of this.
				WriteColorChoice(writer, value.Primary);
			}
			if (value.Labels != null)
			{
				writer.WritePropertyName("contourClr");
				WriteColorChoice(writer, value.Labels);
			}
			if (value.Layout != null)
			{
				writer.WritePropertyName("extLst");
				// The Layout member holds the extension list and is written last, through
				// WriteExtensionList.
				WriteExtensionList(writer, value.Layout);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Example: a Segment with only Label set produces {"prst": converted Label}. One with
		/// Start and End set but Label null produces {"w": …, "h": …}, and one with nothing set
		/// produces {}.
		/// </summary>
		static void WriteBevel(JsonWriter writer, Segment value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Start != null)
			{
				writer.WritePropertyName("w");
				WriteOptionalNumberOrText(writer, value.Start);
			}
			if (value.End != null)
			{
				writer.WritePropertyName("h");
				WriteOptionalNumberOrText(writer, value.End);
			}
			if (value.Label != null)
			{
				writer.WritePropertyName("prst");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// The effect list writes up to eight keys in the order blur, fillOverlay, glow, innerShdw,
		/// outerShdw, prstShdw, reflection, softEdge. Each key uses the same inner writer as the
		/// matching single-key wrapper further down and the matching entry in WriteBlipEffects.
		/// </summary>
		static void WriteEffectList(JsonWriter writer, ChartFormat2 value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Format != null)
			{
				writer.WritePropertyName("blur");
				WriteBlurEffect(writer, value.Format);
			}
			if (value.Data != null)
			{
				writer.WritePropertyName("fillOverlay");
				// "fillOverlay" is written by WriteFillEffects. Its output is the same as in
				// WriteFillOverlay and WriteBlipEffects.
				WriteFillEffects(writer, value.Data);
			}
			if (value.Options != null)
			{
				writer.WritePropertyName("glow");
				WriteGlowColor(writer, value.Options);
			}
			if (value.Axis != null)
			{
				writer.WritePropertyName("innerShdw");
				WriteShadow(writer, value.Axis);
			}
			if (value.Grid != null)
			{
				writer.WritePropertyName("outerShdw");
				WriteInnerShadow(writer, value.Grid);
			}
			if (value.Legend != null)
			{
				writer.WritePropertyName("prstShdw");
				WritePresetColoredShadow(writer, value.Legend);
			}
			if (value.Marker != null)
			{
				writer.WritePropertyName("reflection");
				WriteReflectionEffect(writer, value.Marker);
			}
			if (value.Title != null)
			{
				writer.WritePropertyName("softEdge");
				WriteSoftEdge(writer, value.Title);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Start, Middle and End become "blurRad", "dist" and "dir", all through the plain
		/// number-or-text writer. These are the same three keys WriteShadow writes first.
		/// </summary>
		static void WriteBlurDistanceDirection(JsonWriter writer, TriColor value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Start != null)
			{
				writer.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(writer, value.Start);
			}
			if (value.Middle != null)
			{
				writer.WritePropertyName("dist");
				WriteOptionalNumberOrText(writer, value.Middle);
			}
			if (value.End != null)
			{
				writer.WritePropertyName("dir");
				WriteOptionalNumberOrText(writer, value.End);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Three numeric keys come first, then up to six color keys: scrgbClr, srgbClr, hslClr,
		/// sysClr, schemeClr and prstClr. Each color is tested separately, so a value with two
		/// color members set writes both keys.
		/// </summary>
		static void WriteShadow(JsonWriter writer, ShapeFormat5 value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.LineColor != null)
			{
				writer.WritePropertyName("blurRad");
				WriteOptionalNumberOrText(writer, value.LineColor);
			}
			if (value.FillColor != null)
			{
				writer.WritePropertyName("dist");
				WriteOptionalNumberOrText(writer, value.FillColor);
			}
			if (value.ShadowColor != null)
			{
				writer.WritePropertyName("dir");
				WriteOptionalNumberOrText(writer, value.ShadowColor);
			}
			if (value.Position != null)
			{
				writer.WritePropertyName("scrgbClr");
				// The color keys use the same writers, in the same order, as the color part of
				// WriteGlowColor. Keeping the two lists in step keeps shadow and glow colors
				// alike.
				WriteScRgbColor(writer, value.Position);
			}
			if (value.Size != null)
			{
				writer.WritePropertyName("srgbClr");
				WriteSrgbColor(writer, value.Size);
			}
			if (value.Rotation != null)
			{
				writer.WritePropertyName("hslClr");
				WriteHslColorModifiers(writer, value.Rotation);
			}
			if (value.Flip != null)
			{
				writer.WritePropertyName("sysClr");
				WriteSysColor(writer, value.Flip);
			}
			if (value.Anchor != null)
			{
				writer.WritePropertyName("schemeClr");
				WriteSchemeColor(writer, value.Anchor);
			}
			if (value.Margin != null)
			{
				writer.WritePropertyName("prstClr");
				WritePresetColor(writer, value.Margin);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Both "effectLst" and "effectDag" are written if both members are set. The first is built
		/// by WriteEffectList, the second by WriteDrawingFillChoice.
		/// </summary>
		static void WriteEffectContainer(JsonWriter writer, TextStyle5 value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Font != null)
			{
				writer.WritePropertyName("effectLst");
				WriteEffectList(writer, value.Font);
			}
			if (value.Effects != null)
			{
				writer.WritePropertyName("effectDag");
				WriteDrawingFillChoice(writer, value.Effects);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Name is written under "type" and Value under "name". Both are strings and go through the
		/// escaper conversion.
		/// </summary>
		static void WriteTypeAndName(JsonWriter writer, KeyValueEntry value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Name != null)
			{
				writer.WritePropertyName("type");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Value != null)
			{
				writer.WritePropertyName("name");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Writes one "cont" key through WriteDrawingFillChoice. WriteAlphaModulate and
		/// WriteBlipEffects reuse this method, so their "alphaMod" values are objects holding a
		/// "cont" key.
		/// </summary>
		static void WriteContainer(JsonWriter writer, FillWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Fill != null)
			{
				writer.WritePropertyName("cont");
				WriteDrawingFillChoice(writer, value.Fill);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Writes one "effect" key, whose value is the {"ref": …} object from
		/// WriteEffectReferenceId.
		/// </summary>
		static void WriteEffectReference(JsonWriter writer, TitleWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Title != null)
			{
				writer.WritePropertyName("effect");
				WriteEffectReferenceId(writer, value.Title);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// The methods from here down to WriteTransform each wrap a single member under a single
		/// key. Each uses the same key and inner writer as the matching entry in WriteBlipEffects,
		/// so a change to one should be copied to the other to keep the formats matching.
		/// </summary>
		static void WriteAlphaBiLevel(JsonWriter writer, AxisWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Axis != null)
			{
				writer.WritePropertyName("alphaBiLevel");
				// The threshold object holds one "thresh" key. For example, the result is
				// {"alphaBiLevel": {"thresh": …}}.
				WriteThreshold(writer, value.Axis);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// WriteEmptyAlphaCeiling ignores the contents of Legend, so any non-null Legend produces
		/// exactly {"alphaCeiling": {}}.
		/// </summary>
		static void WriteAlphaCeiling(JsonWriter writer, LegendWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Legend != null)
			{
				writer.WritePropertyName("alphaCeiling");
				WriteEmptyAlphaCeiling(writer, value.Legend);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Works like WriteAlphaCeiling: a non-null Plot always yields {"alphaFloor": {}}.
		/// </summary>
		static void WriteAlphaFloor(JsonWriter writer, PlotWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Plot != null)
			{
				writer.WritePropertyName("alphaFloor");
				WriteEmptyAlphaFloor(writer, value.Plot);
			}

			writer.WriteEndObject();
		}


		static void WriteAlphaInverse(JsonWriter writer, SeriesWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Series != null)
			{
				writer.WritePropertyName("alphaInv");
				WriteColorChoice(writer, value.Series);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Nests two levels deep. A set Format gives {"alphaMod": {"cont": …}}, because
		/// WriteContainer adds its own object around the fill choice.
		/// </summary>
		static void WriteAlphaModulate(JsonWriter writer, FormatWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Format != null)
			{
				writer.WritePropertyName("alphaMod");
				WriteContainer(writer, value.Format);
			}

			writer.WriteEndObject();
		}


		static void WriteAlphaModulateFixed(JsonWriter writer, BorderWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Border != null)
			{
				writer.WritePropertyName("alphaModFix");
				// WriteAmount writes an object holding "amt", so the result is {"alphaModFix":
				// {"amt": …}}.
				WriteAmount(writer, value.Border);
			}

			writer.WriteEndObject();
		}


		static void WriteAlphaOutset(JsonWriter writer, MarkerWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Marker != null)
			{
				writer.WritePropertyName("alphaOutset");
				// The outset is an object holding "rad" through the plain number-or-text writer,
				// not the B variant that "amt" uses.
				WriteRadius(writer, value.Marker);
			}

			writer.WriteEndObject();
		}


		static void WriteAlphaReplace(JsonWriter writer, LabelWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Label != null)
			{
				writer.WritePropertyName("alphaRepl");
				// WriteAlpha writes {"a": …} through the B variant.
				WriteAlpha(writer, value.Label);
			}

			writer.WriteEndObject();
		}


		static void WriteBiLevel(JsonWriter writer, GridWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Gridlines != null)
			{
				writer.WritePropertyName("biLevel");
				// The bi-level value is written by DrawingJsonWriter, unlike the threshold used
				// for "alphaBiLevel", which is written in this class.
				DrawingJsonWriter.WriteBiLevel(writer, value.Gridlines);
			}

			writer.WriteEndObject();
		}


		static void WriteBlend(JsonWriter writer, TextBodyWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.TextBody != null)
			{
				writer.WritePropertyName("blend");
				// The blend effect carries a string "blend" plus a "cont" fill choice. The result
				// here is {"blend": {"blend": …, "cont": …}}.
				WriteBlendEffect(writer, value.TextBody);
			}

			writer.WriteEndObject();
		}


		static void WriteBlur(JsonWriter writer, ErrorBarWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.ErrorBars != null)
			{
				writer.WritePropertyName("blur");
				WriteBlurEffect(writer, value.ErrorBars);
			}

			writer.WriteEndObject();
		}


		static void WriteColorChange(JsonWriter writer, TrendlineWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Trendline != null)
			{
				writer.WritePropertyName("clrChange");
				// The pair writer adds "useA", "clrFrom" and "clrTo" inside the "clrChange"
				// object.
				WriteColorChangePair(writer, value.Trendline);
			}

			writer.WriteEndObject();
		}


		static void WriteColorReplace(JsonWriter writer, DataPointWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.DataPoint != null)
			{
				writer.WritePropertyName("clrRepl");
				WriteColorChoice(writer, value.DataPoint);
			}

			writer.WriteEndObject();
		}


		static void WriteDuotone(JsonWriter writer, DataPointList value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.DataPoints != null)
			{
				writer.WritePropertyName("duotone");
				// The duotone value is written by WriteDrawingAnchorList, the same call
				// WriteBlipEffects uses for its "duotone" key.
				WriteDrawingAnchorList(writer, value.DataPoints);
			}

			writer.WriteEndObject();
		}


		static void WriteFill(JsonWriter writer, SeriesDataWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.SeriesData != null)
			{
				writer.WritePropertyName("fill");
				WriteFillProperties(writer, value.SeriesData);
			}

			writer.WriteEndObject();
		}


		static void WriteFillOverlay(JsonWriter writer, TickWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Ticks != null)
			{
				writer.WritePropertyName("fillOverlay");
				WriteFillEffects(writer, value.Ticks);
			}

			writer.WriteEndObject();
		}


		static void WriteGlow(JsonWriter writer, DataLabelsWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.DataLabels != null)
			{
				writer.WritePropertyName("glow");
				WriteGlowColor(writer, value.DataLabels);
			}

			writer.WriteEndObject();
		}


		static void WriteGrayscale(JsonWriter writer, ChartAreaWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.ChartArea != null)
			{
				writer.WritePropertyName("grayscl");
				// Writes the grayscale member through WriteGrayscaleEffect, as WriteBlipEffects
				// does for its "grayscl" key.
				WriteGrayscaleEffect(writer, value.ChartArea);
			}

			writer.WriteEndObject();
		}


		static void WriteHslEffect(JsonWriter writer, LayoutWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Layout != null)
			{
				writer.WritePropertyName("hsl");
				// The inner object holds hue, sat and lum, as written by WriteHslColor.
				WriteHslColor(writer, value.Layout);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Wraps a full shadow under "innerShdw". The shadow holds the three distance keys plus any
		/// color keys that are set.
		/// </summary>
		static void WriteInnerShadow(JsonWriter writer, ShapeWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Shape != null)
			{
				writer.WritePropertyName("innerShdw");
				WriteShadow(writer, value.Shape);
			}

			writer.WriteEndObject();
		}


		static void WriteLuminance(JsonWriter writer, ViewWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.View != null)
			{
				writer.WritePropertyName("lum");
				// Luminance is written by DrawingJsonWriter.WriteLuminance, the same call
				// WriteBlipEffects uses for "lum".
				DrawingJsonWriter.WriteLuminance(writer, value.View);
			}

			writer.WriteEndObject();
		}


		static void WriteOuterShadow(JsonWriter writer, SheetWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Sheet != null)
			{
				writer.WritePropertyName("outerShdw");
				WriteInnerShadow(writer, value.Sheet);
			}

			writer.WriteEndObject();
		}


		static void WritePresetShadow(JsonWriter writer, WorkbookWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Workbook != null)
			{
				writer.WritePropertyName("prstShdw");
				WritePresetColoredShadow(writer, value.Workbook);
			}

			writer.WriteEndObject();
		}


		static void WriteReflection(JsonWriter writer, CommentWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Comment != null)
			{
				writer.WritePropertyName("reflection");
				WriteReflectionEffect(writer, value.Comment);
			}

			writer.WriteEndObject();
		}


		static void WriteRelativeOffset(JsonWriter writer, HyperlinkWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Hyperlink != null)
			{
				writer.WritePropertyName("relOff");
				// The offset writes "tx" and "ty" through the B variant.
				WriteOffset(writer, value.Hyperlink);
			}

			writer.WriteEndObject();
		}


		static void WriteSoftEdge(JsonWriter writer, ImageWrapper2 value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Image != null)
			{
				writer.WritePropertyName("softEdge");
				WriteSoftEdge(writer, value.Image);
			}

			writer.WriteEndObject();
		}


		static void WriteTint(JsonWriter writer, ConnectorWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Connector != null)
			{
				writer.WritePropertyName("tint");
				// The tint object holds "hue" and "amt", each through a different number-or-text
				// writer.
				WriteTintColor(writer, value.Connector);
			}

			writer.WriteEndObject();
		}


		static void WriteTransform(JsonWriter writer, GroupWrapper value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Group != null)
			{
				writer.WritePropertyName("xfrm");
				// The transform holds up to six keys, written by WriteTransform2D.
				WriteTransform2D(writer, value.Group);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Unlike the single-key wrappers above, this writes every set member into one object, so
		/// several effects appear as sibling keys in this fixed order. Nothing limits the object to
		/// one effect. Each entry repeats the key and inner writer of its matching wrapper, so the
		/// two sets should change together.
		/// </summary>
		static void WriteBlipEffects(JsonWriter writer, ShapeContainer value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Fill != null)
			{
				writer.WritePropertyName("cont");
				// "cont" here writes the fill choice directly. The "alphaMod" entry below wraps a
				// fill choice one level deeper, through WriteContainer.
				WriteDrawingFillChoice(writer, value.Fill);
			}
			if (value.Title != null)
			{
				writer.WritePropertyName("effect");
				WriteEffectReferenceId(writer, value.Title);
			}
			if (value.Axis != null)
			{
				writer.WritePropertyName("alphaBiLevel");
				WriteThreshold(writer, value.Axis);
			}
			if (value.Legend != null)
			{
				writer.WritePropertyName("alphaCeiling");
				// Any non-null Legend adds "alphaCeiling": {} whatever it holds, and the same goes
				// for Plot and "alphaFloor".
				WriteEmptyAlphaCeiling(writer, value.Legend);
			}
			if (value.Plot != null)
			{
				writer.WritePropertyName("alphaFloor");
				WriteEmptyAlphaFloor(writer, value.Plot);
			}
			if (value.Series != null)
			{
				writer.WritePropertyName("alphaInv");
				WriteColorChoice(writer, value.Series);
			}
			if (value.Format != null)
			{
				writer.WritePropertyName("alphaMod");
				WriteContainer(writer, value.Format);
			}
			if (value.Border != null)
			{
				writer.WritePropertyName("alphaModFix");
				WriteAmount(writer, value.Border);
			}
			if (value.Marker != null)
			{
				writer.WritePropertyName("alphaOutset");
				WriteRadius(writer, value.Marker);
			}
			if (value.Label != null)
			{
				writer.WritePropertyName("alphaRepl");
				WriteAlpha(writer, value.Label);
			}
			if (value.Gridlines != null)
			{
				writer.WritePropertyName("biLevel");
				DrawingJsonWriter.WriteBiLevel(writer, value.Gridlines);
			}
			if (value.TextBody != null)
			{
				writer.WritePropertyName("blend");
				WriteBlendEffect(writer, value.TextBody);
			}
			if (value.ErrorBars != null)
			{
				writer.WritePropertyName("blur");
				WriteBlurEffect(writer, value.ErrorBars);
			}
			if (value.Trendline != null)
			{
				writer.WritePropertyName("clrChange");
				WriteColorChangePair(writer, value.Trendline);
			}
			if (value.DataPoint != null)
			{
				writer.WritePropertyName("clrRepl");
				WriteColorChoice(writer, value.DataPoint);
			}
			if (value.DataPoints != null)
			{
				writer.WritePropertyName("duotone");
				WriteDrawingAnchorList(writer, value.DataPoints);
			}
			if (value.SeriesData != null)
			{
				writer.WritePropertyName("fill");
				WriteFillProperties(writer, value.SeriesData);
			}
			if (value.Ticks != null)
			{
				writer.WritePropertyName("fillOverlay");
				WriteFillEffects(writer, value.Ticks);
			}
			if (value.DataLabels != null)
			{
				writer.WritePropertyName("glow");
				WriteGlowColor(writer, value.DataLabels);
			}
			if (value.ChartArea != null)
			{
				writer.WritePropertyName("grayscl");
				WriteGrayscaleEffect(writer, value.ChartArea);
			}
			if (value.Layout != null)
			{
				writer.WritePropertyName("hsl");
				WriteHslColor(writer, value.Layout);
			}
			if (value.Shape != null)
			{
				writer.WritePropertyName("innerShdw");
				// "innerShdw" here writes the shadow directly, which matches the inner value
				// written by WriteInnerShadow.
				WriteShadow(writer, value.Shape);
			}
			if (value.View != null)
			{
				writer.WritePropertyName("lum");
				DrawingJsonWriter.WriteLuminance(writer, value.View);
			}
			if (value.Sheet != null)
			{
				writer.WritePropertyName("outerShdw");
				WriteInnerShadow(writer, value.Sheet);
			}
			if (value.Workbook != null)
			{
				writer.WritePropertyName("prstShdw");
				WritePresetColoredShadow(writer, value.Workbook);
			}
			if (value.Comment != null)
			{
				writer.WritePropertyName("reflection");
				WriteReflectionEffect(writer, value.Comment);
			}
			if (value.Hyperlink != null)
			{
				writer.WritePropertyName("relOff");
				WriteOffset(writer, value.Hyperlink);
			}
			if (value.Image != null)
			{
				writer.WritePropertyName("softEdge");
				WriteSoftEdge(writer, value.Image);
			}
			if (value.Connector != null)
			{
				writer.WritePropertyName("tint");
				WriteTintColor(writer, value.Connector);
			}
			if (value.Group != null)
			{
				writer.WritePropertyName("xfrm");
				WriteTransform2D(writer, value.Group);
			}

			// Closes the single object that holds every effect key written above.
			writer.WriteEndObject();
		}


		/// <summary>
		/// Writes one "thresh" key through the B variant. Both the "alphaBiLevel" wrapper and the
		/// "alphaBiLevel" entry in WriteBlipEffects use it.
		/// </summary>
		static void WriteThreshold(JsonWriter writer, AxisFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Style != null)
			{
				writer.WritePropertyName("thresh");
				WriteOptionalNumberOrTextB(writer, value.Style);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// No LegendFormat member is read. A null argument gives null and any other argument gives
		/// {}, so only the presence of the value carries information.
		/// </summary>
		static void WriteEmptyAlphaCeiling(JsonWriter writer, LegendFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			// Nothing is written between start and end. This keeps the empty object a real JSON
			// object, so the key is never left without a value.
			writer.WriteStartObject();


			writer.WriteEndObject();
		}


		/// <summary>
		/// Works like WriteEmptyAlphaCeiling: PlotFormat contents are ignored, and any non-null
		/// value becomes {}.
		/// </summary>
		static void WriteEmptyAlphaFloor(JsonWriter writer, PlotFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();


			writer.WriteEndObject();
		}


		/// <summary>
		/// The Stroke member becomes "amt" through the B variant. WriteTintColor also uses that
		/// variant for its "amt".
		/// </summary>
		static void WriteAmount(JsonWriter writer, BorderFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Stroke != null)
			{
				writer.WritePropertyName("amt");
				WriteOptionalNumberOrTextB(writer, value.Stroke);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// The Fill member becomes "rad" through the plain writer, as in WriteBlurEffect and
		/// WriteGlowColor.
		/// </summary>
		static void WriteRadius(JsonWriter writer, MarkerFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Fill != null)
			{
				writer.WritePropertyName("rad");
				WriteOptionalNumberOrText(writer, value.Fill);
			}

			writer.WriteEndObject();
		}


		static void WriteAlpha(JsonWriter writer, LabelFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Font != null)
			{
				writer.WritePropertyName("a");
				WriteOptionalNumberOrTextB(writer, value.Font);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// "rad" is numeric and "grow" is a converted string. A value with only Caption set writes
		/// {"grow": …}.
		/// </summary>
		static void WriteBlurEffect(JsonWriter writer, ErrorBarFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Color != null)
			{
				writer.WritePropertyName("rad");
				WriteOptionalNumberOrText(writer, value.Color);
			}
			if (value.Caption != null)
			{
				writer.WritePropertyName("grow");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Example: Name null and Start and End set gives {"clrFrom": …, "clrTo": …}. Both colors
		/// go through WriteColorChoice, and "useA" appears only when Name is set.
		/// </summary>
		static void WriteColorChangePair(JsonWriter writer, TrendlineFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Name != null)
			{
				writer.WritePropertyName("useA");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
			}
			if (value.Start != null)
			{
				writer.WritePropertyName("clrFrom");
				WriteColorChoice(writer, value.Start);
			}
			if (value.End != null)
			{
				writer.WritePropertyName("clrTo");
				WriteColorChoice(writer, value.End);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// "rad" is written first, then the same six color keys as in WriteShadow, each on its own
		/// check.
		/// </summary>
		static void WriteGlowColor(JsonWriter writer, DataLabelsFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Fill != null)
			{
				writer.WritePropertyName("rad");
				WriteOptionalNumberOrText(writer, value.Fill);
			}
			if (value.Position != null)
			{
				writer.WritePropertyName("scrgbClr");
				WriteScRgbColor(writer, value.Position);
			}
			if (value.Format != null)
			{
				writer.WritePropertyName("srgbClr");
				WriteSrgbColor(writer, value.Format);
			}
			if (value.Alignment != null)
			{
				writer.WritePropertyName("hslClr");
				WriteHslColorModifiers(writer, value.Alignment);
			}
			if (value.Offset != null)
			{
				writer.WritePropertyName("sysClr");
				WriteSysColor(writer, value.Offset);
			}
			if (value.Spacing != null)
			{
				writer.WritePropertyName("schemeClr");
				WriteSchemeColor(writer, value.Spacing);
			}
			if (value.Visibility != null)
			{
				writer.WritePropertyName("prstClr");
				WritePresetColor(writer, value.Visibility);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// hue uses the plain writer, while sat and lum use the B variant. The split is per key and
		/// must be kept when keys are added or moved.
		/// </summary>
		static void WriteHslColor(JsonWriter writer, LayoutFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Area != null)
			{
				writer.WritePropertyName("hue");
				WriteOptionalNumberOrText(writer, value.Area);
			}
			if (value.Width != null)
			{
				writer.WritePropertyName("sat");
				WriteOptionalNumberOrTextB(writer, value.Width);
			}
			if (value.Height != null)
			{
				writer.WritePropertyName("lum");
				WriteOptionalNumberOrTextB(writer, value.Height);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// The reference is a single converted string under "ref". WriteEffectReference and
		/// WriteBlipEffects use it for their "effect" values.
		/// </summary>
		static void WriteEffectReferenceId(JsonWriter writer, TitleText value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Text != null)
			{
				writer.WritePropertyName("ref");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// "hue" matches WriteHslColor's hue and uses the plain writer, while "amt" uses the B
		/// variant like WriteAmount.
		/// </summary>
		static void WriteTintColor(JsonWriter writer, ConnectorFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Start != null)
			{
				writer.WritePropertyName("hue");
				WriteOptionalNumberOrText(writer, value.Start);
			}
			if (value.End != null)
			{
				writer.WritePropertyName("amt");
				WriteOptionalNumberOrTextB(writer, value.End);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// sx and sy go through the B variant, and kx, ky, tx and ty through the plain writer.
		/// WriteOffset writes its own "tx" and "ty" through the B variant, so the same key names
		/// use different writers in the two methods.
		/// </summary>
		static void WriteTransform2D(JsonWriter writer, GroupFormat2 value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Fill != null)
			{
				writer.WritePropertyName("sx");
				WriteOptionalNumberOrTextB(writer, value.Fill);
			}
			if (value.Line != null)
			{
				writer.WritePropertyName("sy");
				WriteOptionalNumberOrTextB(writer, value.Line);
			}
			if (value.Shadow != null)
			{
				writer.WritePropertyName("kx");
				WriteOptionalNumberOrText(writer, value.Shadow);
			}
			if (value.Glow != null)
			{
				writer.WritePropertyName("ky");
				WriteOptionalNumberOrText(writer, value.Glow);
			}
			if (value.Outline != null)
			{
				writer.WritePropertyName("tx");
				WriteOptionalNumberOrText(writer, value.Outline);
			}
			if (value.Effects != null)
			{
				writer.WritePropertyName("ty");
				WriteOptionalNumberOrText(writer, value.Effects);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// Address becomes "tx" and Target becomes "ty", both through the B variant.
		/// </summary>
		static void WriteOffset(JsonWriter writer, HyperlinkFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Address != null)
			{
				writer.WritePropertyName("tx");
				WriteOptionalNumberOrTextB(writer, value.Address);
			}
			if (value.Target != null)
			{
				writer.WritePropertyName("ty");
				WriteOptionalNumberOrTextB(writer, value.Target);
			}

			writer.WriteEndObject();
		}


		/// <summary>
		/// The "blend" string is written before the "cont" fill choice. If both are set, both keys
		/// appear in that order.
		/// </summary>
		static void WriteBlendEffect(JsonWriter writer, TextBodyFormat value)
		{
			if(value == null)
			{
				writer.WriteNull();
				return;
			}

			writer.WriteStartObject();

			if (value.Content != null)
			{
				writer.WritePropertyName("blend");
				writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Content));
			}
			if (value.Properties != null)
			{
				writer.WritePropertyName("cont");
				WriteDrawingFillChoice(writer, value.Properties);
			}

			writer.WriteEndObject();
		}
	}
}
