/*
 * Serializes a color-scheme object graph to JSON through a Newtonsoft.Json JsonWriter, as nested
 * objects whose short keys ("tint", "lumMod", "srgbClr" and so on) are fixed by the code and not
 * taken from the property names. WriteCustomColor is the public entry point. It writes the list of
 * color choices, each choice passes its members to per-type writers, and those writers end in
 * scalar writers for percent, integer and optional-setting values. Each writer emits exactly one
 * JSON value for its argument (null, an object, an array or a scalar), so any of them can be
 * called directly after WritePropertyName. Null members are skipped, and each string passes
 * through the XmlEntityEscaper converter's ConvertBack before it is written; no state is kept
 * between calls.
 */
namespace GrapeCity.Documents.Excel.AutoIo
{
    using System.Collections.Generic;
    using GrapeCity.Documents.Excel.AutoIo.Colors;
    using Newtonsoft.Json;
    /// <summary>
    /// Stateless holder of static write methods; WriteCustomColor is the only one reachable from
    /// outside the class, and the rest are called from it or from each other.
    /// </summary>
    internal class ColorJsonSerializer
    {
        /// <summary>
        /// Writes one scheme as an object with up to four keys in this fixed order: "id" from Tint,
        /// "meth" from Name, "n_" from Id and "c_" from Colors. A null scheme yields a JSON null,
        /// and a scheme with every member null yields {}. The writer must be at a point where a
        /// value is allowed: at the start, after a property name, or inside an array.
        /// </summary>
        public static void WriteCustomColor(JsonWriter json, ColorScheme value)
        {
            // Writing a literal null instead of nothing keeps the one-value-per-call rule, so a
            // property name the caller has already written, or an array slot, still receives a
            // value.
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            // Tint is nullable, so the key is written only when it holds a value. A Tint of 3
            // produces "id":3.
            if (value.Tint.HasValue)
            {
                json.WritePropertyName("id");
                json.WriteValue(value.Tint);
            }
            // A null Name omits the "meth" key entirely. An empty string is not null, so it is
            // still converted and written.
            if (value.Name != null)
            {
                json.WritePropertyName("meth");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.Id != null)
            {
                json.WritePropertyName("n_");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Id));
            }
            // "c_" holds a JSON array built by WriteColorChoices, one element per list entry.
            if (value.Colors != null)
            {
                json.WritePropertyName("c_");
                WriteColorChoices(json, value.Colors);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes one color choice as an object with one key per non-null member: Rgb becomes
        /// "scrgbClr", Indexed "srgbClr", Theme "hslClr", Auto "sysClr", Gradient "schemeClr" and
        /// Pattern "prstClr". No check here limits a choice to one set member. Each non-null member
        /// is written in this order, so a choice with both Rgb and Theme set gives
        /// {"scrgbClr":{...},"hslClr":{...}}.
        /// </summary>
        private static void WriteColorChoice(JsonWriter json, ColorChoice value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Rgb != null)
            {
                json.WritePropertyName("scrgbClr");
                WriteStyleLinks(json, value.Rgb);
            }
            if (value.Indexed != null)
            {
                json.WritePropertyName("srgbClr");
                WriteStyleSheet(json, value.Indexed);
            }
            if (value.Theme != null)
            {
                json.WritePropertyName("hslClr");
                WriteStyleSet(json, value.Theme);
            }
            if (value.Auto != null)
            {
                json.WritePropertyName("sysClr");
                WriteStyleRecord(json, value.Auto);
            }
            if (value.Gradient != null)
            {
                json.WritePropertyName("schemeClr");
                WriteColorFormatSet(json, value.Gradient);
            }
            if (value.Pattern != null)
            {
                json.WritePropertyName("prstClr");
                WriteLabelColorFormatSet(json, value.Pattern);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// The first three members, ForegroundColor, BackgroundColor and PatternColor, go out as
        /// "r", "g" and "b" holding bare scalars from WritePercentValue, not objects. Every later
        /// key holds a nested object.
        /// </summary>
        private static void WriteStyleLinks(JsonWriter json, StyleLinks value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            // Keys appear in the order of these if blocks, so moving a block changes the key order
            // in the output JSON.
            json.WriteStartObject();
            if (value.ForegroundColor != null)
            {
                json.WritePropertyName("r");
                WritePercentValue(json, value.ForegroundColor);
            }
            if (value.BackgroundColor != null)
            {
                json.WritePropertyName("g");
                WritePercentValue(json, value.BackgroundColor);
            }
            if (value.PatternColor != null)
            {
                json.WritePropertyName("b");
                WritePercentValue(json, value.PatternColor);
            }
            // From here to the end, the method writes the modifier block of sixteen keys from
            // "tint" to "lumMod". The same block, with the same per-key writers, is repeated in
            // WriteStyleSheet, WriteStyleRecord, WriteColorFormatSet and WriteLabelColorFormatSet.
            // A change to which writer handles a key must be made in each copy for the copies to
            // stay alike.
            if (value.LeftBorder != null)
            {
                json.WritePropertyName("tint");
                WriteSolidColor(json, value.LeftBorder);
            }
            if (value.RightBorder != null)
            {
                json.WritePropertyName("shade");
                WriteSolidColor(json, value.RightBorder);
            }
            if (value.TopBorder != null)
            {
                // "inv" is always written as {} for a non-null TopBorder, because
                // WriteOutlineStyle reads no members; only the key's presence carries information.
                json.WritePropertyName("inv");
                WriteOutlineStyle(json, value.TopBorder);
            }
            if (value.BottomBorder != null)
            {
                json.WritePropertyName("gray");
                WriteEffectsStyle(json, value.BottomBorder);
            }
            if (value.DiagonalBorder != null)
            {
                json.WritePropertyName("alpha");
                WriteSolidColor(json, value.DiagonalBorder);
            }
            // PatternFill goes to "alphaOff" through WriteGradientColor, while GradientFill and
            // AlignFill both go through WritePatternColor, to "alphaMod" and "hueMod". The writer
            // follows the property's type, not its name.
            if (value.PatternFill != null)
            {
                json.WritePropertyName("alphaOff");
                WriteGradientColor(json, value.PatternFill);
            }
            if (value.GradientFill != null)
            {
                json.WritePropertyName("alphaMod");
                WritePatternColor(json, value.GradientFill);
            }
            // "hue" here holds an object whose "val" is an integer or a string taken from the
            // texture fill's Reference.
            if (value.EffectFill != null)
            {
                json.WritePropertyName("hue");
                WriteTextureFill(json, value.EffectFill);
            }
            if (value.ShadeFill != null)
            {
                json.WritePropertyName("hueOff");
                WriteShadowFill(json, value.ShadeFill);
            }
            if (value.AlignFill != null)
            {
                json.WritePropertyName("hueMod");
                WritePatternColor(json, value.AlignFill);
            }
            // The six keys from "sat" to "lumMod" all hold LineColor objects of the form {"val":
            // percent}.
            if (value.Bold != null)
            {
                json.WritePropertyName("sat");
                WriteLineColor(json, value.Bold);
            }
            if (value.Italic != null)
            {
                json.WritePropertyName("satOff");
                WriteLineColor(json, value.Italic);
            }
            if (value.Underline != null)
            {
                json.WritePropertyName("satMod");
                WriteLineColor(json, value.Underline);
            }
            if (value.Strike != null)
            {
                json.WritePropertyName("lum");
                WriteLineColor(json, value.Strike);
            }
            if (value.Wrap != null)
            {
                json.WritePropertyName("lumOff");
                WriteLineColor(json, value.Wrap);
            }
            if (value.Shrink != null)
            {
                json.WritePropertyName("lumMod");
                WriteLineColor(json, value.Shrink);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Label first as a plain string under "val", then the same sixteen-key modifier
        /// block as WriteStyleLinks, with identical key-to-writer pairs.
        /// </summary>
        private static void WriteStyleSheet(JsonWriter json, StyleSheet value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Label != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
            }
            if (value.LeftBorder != null)
            {
                json.WritePropertyName("tint");
                WriteSolidColor(json, value.LeftBorder);
            }
            if (value.RightBorder != null)
            {
                json.WritePropertyName("shade");
                WriteSolidColor(json, value.RightBorder);
            }
            if (value.TopBorder != null)
            {
                json.WritePropertyName("inv");
                WriteOutlineStyle(json, value.TopBorder);
            }
            if (value.BottomBorder != null)
            {
                json.WritePropertyName("gray");
                WriteEffectsStyle(json, value.BottomBorder);
            }
            if (value.DiagonalBorder != null)
            {
                json.WritePropertyName("alpha");
                WriteSolidColor(json, value.DiagonalBorder);
            }
            if (value.PatternFill != null)
            {
                json.WritePropertyName("alphaOff");
                WriteGradientColor(json, value.PatternFill);
            }
            if (value.GradientFill != null)
            {
                json.WritePropertyName("alphaMod");
                WritePatternColor(json, value.GradientFill);
            }
            if (value.EffectFill != null)
            {
                json.WritePropertyName("hue");
                WriteTextureFill(json, value.EffectFill);
            }
            if (value.ShadeFill != null)
            {
                json.WritePropertyName("hueOff");
                WriteShadowFill(json, value.ShadeFill);
            }
            if (value.AlignFill != null)
            {
                json.WritePropertyName("hueMod");
                WritePatternColor(json, value.AlignFill);
            }
            if (value.Bold != null)
            {
                json.WritePropertyName("sat");
                WriteLineColor(json, value.Bold);
            }
            if (value.Italic != null)
            {
                json.WritePropertyName("satOff");
                WriteLineColor(json, value.Italic);
            }
            if (value.Underline != null)
            {
                json.WritePropertyName("satMod");
                WriteLineColor(json, value.Underline);
            }
            if (value.Strike != null)
            {
                json.WritePropertyName("lum");
                WriteLineColor(json, value.Strike);
            }
            if (value.Wrap != null)
            {
                json.WritePropertyName("lumOff");
                WriteLineColor(json, value.Wrap);
            }
            if (value.Shrink != null)
            {
                json.WritePropertyName("lumMod");
                WriteLineColor(json, value.Shrink);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes a shorter, reordered version of the modifier block. No member is written from the
        /// texture writer, and Bold, Italic, Underline and Strike map to "satOff", "satMod",
        /// "lumOff" and "lumMod". The keys "hue", "lum" and "sat" come last, from Geometry,
        /// OutlineA and OutlineB, and can be bare numbers, strings or objects. A Geometry whose
        /// Number is 120 gives "hue":120, and an OutlineA with only Line set gives
        /// "lum":{"val":...}.
        /// </summary>
        private static void WriteStyleSet(JsonWriter json, StyleSet value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.LeftBorder != null)
            {
                json.WritePropertyName("tint");
                WriteSolidColor(json, value.LeftBorder);
            }
            if (value.RightBorder != null)
            {
                json.WritePropertyName("shade");
                WriteSolidColor(json, value.RightBorder);
            }
            if (value.TopBorder != null)
            {
                json.WritePropertyName("inv");
                WriteOutlineStyle(json, value.TopBorder);
            }
            if (value.BottomBorder != null)
            {
                json.WritePropertyName("gray");
                WriteEffectsStyle(json, value.BottomBorder);
            }
            if (value.DiagonalBorder != null)
            {
                json.WritePropertyName("alpha");
                WriteSolidColor(json, value.DiagonalBorder);
            }
            if (value.PatternFill != null)
            {
                json.WritePropertyName("alphaOff");
                WriteGradientColor(json, value.PatternFill);
            }
            if (value.GradientFill != null)
            {
                json.WritePropertyName("alphaMod");
                WritePatternColor(json, value.GradientFill);
            }
            if (value.ShadeFill != null)
            {
                json.WritePropertyName("hueOff");
                WriteShadowFill(json, value.ShadeFill);
            }
            if (value.AlignFill != null)
            {
                json.WritePropertyName("hueMod");
                WritePatternColor(json, value.AlignFill);
            }
            // Unlike the other style writers, Bold lands on "satOff" here, not "sat", because
            // "sat" is reserved for OutlineB at the end.
            if (value.Bold != null)
            {
                json.WritePropertyName("satOff");
                WriteLineColor(json, value.Bold);
            }
            if (value.Italic != null)
            {
                json.WritePropertyName("satMod");
                WriteLineColor(json, value.Italic);
            }
            if (value.Underline != null)
            {
                json.WritePropertyName("lumOff");
                WriteLineColor(json, value.Underline);
            }
            if (value.Strike != null)
            {
                json.WritePropertyName("lumMod");
                WriteLineColor(json, value.Strike);
            }
            // These three keys use the optional-setting writers, which choose between number, text
            // and a nested object. A reader of this output must accept any of those JSON types
            // under "hue", "lum" and "sat".
            if (value.Geometry != null)
            {
                json.WritePropertyName("hue");
                WriteOptionalIntSetting(json, value.Geometry);
            }
            if (value.OutlineA != null)
            {
                json.WritePropertyName("lum");
                WriteOptionalDoubleSetting(json, value.OutlineA);
            }
            if (value.OutlineB != null)
            {
                json.WritePropertyName("sat");
                WriteOptionalDoubleSetting(json, value.OutlineB);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes FirstName under "val" and SecondName under "lastClr", both as converted strings,
        /// then the standard sixteen-key modifier block.
        /// </summary>
        private static void WriteStyleRecord(JsonWriter json, StyleRecord value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.FirstName != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FirstName));
            }
            if (value.SecondName != null)
            {
                json.WritePropertyName("lastClr");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.SecondName));
            }
            if (value.LeftBorder != null)
            {
                json.WritePropertyName("tint");
                WriteSolidColor(json, value.LeftBorder);
            }
            if (value.RightBorder != null)
            {
                json.WritePropertyName("shade");
                WriteSolidColor(json, value.RightBorder);
            }
            if (value.TopBorder != null)
            {
                json.WritePropertyName("inv");
                WriteOutlineStyle(json, value.TopBorder);
            }
            if (value.BottomBorder != null)
            {
                json.WritePropertyName("gray");
                WriteEffectsStyle(json, value.BottomBorder);
            }
            if (value.DiagonalBorder != null)
            {
                json.WritePropertyName("alpha");
                WriteSolidColor(json, value.DiagonalBorder);
            }
            if (value.PatternFill != null)
            {
                json.WritePropertyName("alphaOff");
                WriteGradientColor(json, value.PatternFill);
            }
            if (value.GradientFill != null)
            {
                json.WritePropertyName("alphaMod");
                WritePatternColor(json, value.GradientFill);
            }
            if (value.EffectFill != null)
            {
                json.WritePropertyName("hue");
                WriteTextureFill(json, value.EffectFill);
            }
            if (value.ShadeFill != null)
            {
                json.WritePropertyName("hueOff");
                WriteShadowFill(json, value.ShadeFill);
            }
            if (value.AlignFill != null)
            {
                json.WritePropertyName("hueMod");
                WritePatternColor(json, value.AlignFill);
            }
            if (value.Bold != null)
            {
                json.WritePropertyName("sat");
                WriteLineColor(json, value.Bold);
            }
            if (value.Italic != null)
            {
                json.WritePropertyName("satOff");
                WriteLineColor(json, value.Italic);
            }
            if (value.Underline != null)
            {
                json.WritePropertyName("satMod");
                WriteLineColor(json, value.Underline);
            }
            if (value.Strike != null)
            {
                json.WritePropertyName("lum");
                WriteLineColor(json, value.Strike);
            }
            if (value.Wrap != null)
            {
                json.WritePropertyName("lumOff");
                WriteLineColor(json, value.Wrap);
            }
            if (value.Shrink != null)
            {
                json.WritePropertyName("lumMod");
                WriteLineColor(json, value.Shrink);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes Name under "val", then the standard modifier block with different member names:
        /// PrimaryFormat becomes "tint", SecondaryFormat "shade", Outline "inv", Effects "gray",
        /// Highlight "alpha", Gradient "alphaOff", Pattern "alphaMod", Texture "hue", Shadow
        /// "hueOff" and Glow "hueMod". StartColor through BorderColor fill "sat" through "lumMod".
        /// </summary>
        private static void WriteColorFormatSet(JsonWriter json, ColorFormatSet value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Name != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.PrimaryFormat != null)
            {
                json.WritePropertyName("tint");
                WriteSolidColor(json, value.PrimaryFormat);
            }
            if (value.SecondaryFormat != null)
            {
                json.WritePropertyName("shade");
                WriteSolidColor(json, value.SecondaryFormat);
            }
            if (value.Outline != null)
            {
                json.WritePropertyName("inv");
                WriteOutlineStyle(json, value.Outline);
            }
            if (value.Effects != null)
            {
                json.WritePropertyName("gray");
                WriteEffectsStyle(json, value.Effects);
            }
            if (value.Highlight != null)
            {
                json.WritePropertyName("alpha");
                WriteSolidColor(json, value.Highlight);
            }
            if (value.Gradient != null)
            {
                json.WritePropertyName("alphaOff");
                WriteGradientColor(json, value.Gradient);
            }
            if (value.Pattern != null)
            {
                json.WritePropertyName("alphaMod");
                WritePatternColor(json, value.Pattern);
            }
            if (value.Texture != null)
            {
                json.WritePropertyName("hue");
                WriteTextureFill(json, value.Texture);
            }
            if (value.Shadow != null)
            {
                json.WritePropertyName("hueOff");
                WriteShadowFill(json, value.Shadow);
            }
            // Glow uses the same writer as Pattern, so "alphaMod" and "hueMod" share the {"val":
            // percent} shape.
            if (value.Glow != null)
            {
                json.WritePropertyName("hueMod");
                WritePatternColor(json, value.Glow);
            }
            if (value.StartColor != null)
            {
                json.WritePropertyName("sat");
                WriteLineColor(json, value.StartColor);
            }
            if (value.MiddleColor != null)
            {
                json.WritePropertyName("satOff");
                WriteLineColor(json, value.MiddleColor);
            }
            if (value.EndColor != null)
            {
                json.WritePropertyName("satMod");
                WriteLineColor(json, value.EndColor);
            }
            if (value.MarkerColor != null)
            {
                json.WritePropertyName("lum");
                WriteLineColor(json, value.MarkerColor);
            }
            if (value.LabelColor != null)
            {
                json.WritePropertyName("lumOff");
                WriteLineColor(json, value.LabelColor);
            }
            if (value.BorderColor != null)
            {
                json.WritePropertyName("lumMod");
                WriteLineColor(json, value.BorderColor);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Produces output identical in keys, order and nested writers to WriteColorFormatSet,
        /// member for member. Only the parameter type differs.
        /// </summary>
        private static void WriteLabelColorFormatSet(JsonWriter json, LabelColorFormatSet value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Name != null)
            {
                json.WritePropertyName("val");
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
            }
            if (value.PrimaryFormat != null)
            {
                json.WritePropertyName("tint");
                WriteSolidColor(json, value.PrimaryFormat);
            }
            if (value.SecondaryFormat != null)
            {
                json.WritePropertyName("shade");
                WriteSolidColor(json, value.SecondaryFormat);
            }
            if (value.Outline != null)
            {
                json.WritePropertyName("inv");
                WriteOutlineStyle(json, value.Outline);
            }
            if (value.Effects != null)
            {
                json.WritePropertyName("gray");
                WriteEffectsStyle(json, value.Effects);
            }
            if (value.Highlight != null)
            {
                json.WritePropertyName("alpha");
                WriteSolidColor(json, value.Highlight);
            }
            if (value.Gradient != null)
            {
                json.WritePropertyName("alphaOff");
                WriteGradientColor(json, value.Gradient);
            }
            if (value.Pattern != null)
            {
                json.WritePropertyName("alphaMod");
                WritePatternColor(json, value.Pattern);
            }
            if (value.Texture != null)
            {
                json.WritePropertyName("hue");
                WriteTextureFill(json, value.Texture);
            }
            if (value.Shadow != null)
            {
                json.WritePropertyName("hueOff");
                WriteShadowFill(json, value.Shadow);
            }
            if (value.Glow != null)
            {
                json.WritePropertyName("hueMod");
                WritePatternColor(json, value.Glow);
            }
            if (value.StartColor != null)
            {
                json.WritePropertyName("sat");
                WriteLineColor(json, value.StartColor);
            }
            if (value.MiddleColor != null)
            {
                json.WritePropertyName("satOff");
                WriteLineColor(json, value.MiddleColor);
            }
            if (value.EndColor != null)
            {
                json.WritePropertyName("satMod");
                WriteLineColor(json, value.EndColor);
            }
            if (value.MarkerColor != null)
            {
                json.WritePropertyName("lum");
                WriteLineColor(json, value.MarkerColor);
            }
            if (value.LabelColor != null)
            {
                json.WritePropertyName("lumOff");
                WriteLineColor(json, value.LabelColor);
            }
            if (value.BorderColor != null)
            {
                json.WritePropertyName("lumMod");
                WriteLineColor(json, value.BorderColor);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Produces {"val": percent} when Color is set and {} when it is null. A Color with
        /// DoubleValue 0.25 produces {"val":0.25}.
        /// </summary>
        private static void WriteSolidColor(JsonWriter json, SolidColor value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Color != null)
            {
                json.WritePropertyName("val");
                WritePercentValue(json, value.Color);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Any non-null instance is written as an empty object, and no member of the value is read.
        /// A null instance gives JSON null, though the callers here never pass one.
        /// </summary>
        private static void WriteOutlineStyle(JsonWriter json, OutlineStyle value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            json.WriteEndObject();
        }
        /// <summary>
        /// Same shape as WriteOutlineStyle: {} for any non-null value, with no members read.
        /// </summary>
        private static void WriteEffectsStyle(JsonWriter json, EffectsStyle value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            json.WriteEndObject();
        }
        /// <summary>
        /// Same {"val": percent} shape as WriteSolidColor. It is used for the "alphaOff" key.
        /// </summary>
        private static void WriteGradientColor(JsonWriter json, GradientColor value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Color != null)
            {
                json.WritePropertyName("val");
                WritePercentValue(json, value.Color);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Same {"val": percent} shape. It serves both "alphaMod" and "hueMod" across the style
        /// writers.
        /// </summary>
        private static void WritePatternColor(JsonWriter json, PatternColor2 value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Color != null)
            {
                json.WritePropertyName("val");
                WritePercentValue(json, value.Color);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// "val" holds an integer or a string from WriteIntegerValue, unlike the percent-based
        /// color writers. A null Reference gives {}.
        /// </summary>
        private static void WriteTextureFill(JsonWriter json, TextureFill value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Reference != null)
            {
                json.WritePropertyName("val");
                WriteIntegerValue(json, value.Reference);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Same shape as WriteTextureFill: {"val": integer-or-string}, or {} when Reference is
        /// null.
        /// </summary>
        private static void WriteShadowFill(JsonWriter json, ShadowFill value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Reference != null)
            {
                json.WritePropertyName("val");
                WriteIntegerValue(json, value.Reference);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes {"val": percent}. It is used for the six saturation and luminance keys, and by
        /// WriteOptionalDoubleSetting when only Line is set.
        /// </summary>
        private static void WriteLineColor(JsonWriter json, LineColor value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartObject();
            if (value.Color != null)
            {
                json.WritePropertyName("val");
                WritePercentValue(json, value.Color);
            }
            json.WriteEndObject();
        }
        /// <summary>
        /// Writes the choices as a JSON array in list order. A null element becomes null inside the
        /// array, through WriteColorChoice's guard, and an empty list gives [].
        /// </summary>
        private static void WriteColorChoices(JsonWriter json, IReadOnlyList<ColorChoice> value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            json.WriteStartArray();
            // The list is only enumerated, never modified, so the array length equals the list's
            // Count at the time of the call.
            foreach (ColorChoice _item in value)
            {
                WriteColorChoice(json, _item);
            }
            json.WriteEndArray();
        }
        /// <summary>
        /// Writes a bare scalar, not an object, taking the first source present: DoubleValue, then
        /// TextValue. If DoubleValue is 0.5 and TextValue is also set, only 0.5 is written; if only
        /// TextValue is set, the converted string is written.
        /// </summary>
        private static void WritePercentValue(JsonWriter json, PercentValue value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            // A DoubleValue of 0 still has a value, so it is written as 0 and does not fall
            // through to the text branch.
            if (value.DoubleValue.HasValue)
            {
                json.WriteValue(value.DoubleValue);
                return;
            }
            if (value.TextValue != null)
            {
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            // When neither source is present, null is still written so that a preceding property
            // name gets a value, giving for example {"val":null}.
            json.WriteNull();
        }
        /// <summary>
        /// Same precedence as WritePercentValue, with LongValue in place of DoubleValue: the number
        /// wins over the text, and null is written when neither is set.
        /// </summary>
        private static void WriteIntegerValue(JsonWriter json, IntegerValue value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            if (value.LongValue.HasValue)
            {
                json.WriteValue(value.LongValue);
                return;
            }
            if (value.TextValue != null)
            {
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TextValue));
                return;
            }
            json.WriteNull();
        }
        /// <summary>
        /// Tries Number, then Text, then Fill, and writes the first one present. Number and Text
        /// give bare scalars, Fill gives an object of the form {"val": integer-or-string}, and if
        /// none is present the result is null. So the JSON type of "hue" in WriteStyleSet depends
        /// on which member is set.
        /// </summary>
        private static void WriteOptionalIntSetting(JsonWriter json, OptionalIntSetting value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            if (value.Number.HasValue)
            {
                json.WriteValue(value.Number);
                return;
            }
            if (value.Text != null)
            {
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                return;
            }
            // Fill is reached only when Number has no value and Text is null. A setting with both
            // Text and Fill set writes just the string.
            if (value.Fill != null)
            {
                WriteTextureFill(json, value.Fill);
                return;
            }
            json.WriteNull();
        }
        /// <summary>
        /// Same three-step choice as WriteOptionalIntSetting: Number, then Text, then Line, where
        /// Line is written as {"val": percent}. It is used for "lum" and "sat" in WriteStyleSet.
        /// </summary>
        private static void WriteOptionalDoubleSetting(JsonWriter json, OptionalDoubleSetting value)
        {
            if (value == null)
            {
                json.WriteNull();
                return;
            }
            if (value.Number.HasValue)
            {
                json.WriteValue(value.Number);
                return;
            }
            if (value.Text != null)
            {
                json.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                return;
            }
            if (value.Line != null)
            {
                WriteLineColor(json, value.Line);
                return;
            }
            // Reached only when Number, Text and Line are all empty. The null keeps the property
            // written by the caller valid.
            json.WriteNull();
        }
    }
}
