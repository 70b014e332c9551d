/*
 * Turns a tree of chart and drawing model objects into JSON through Newtonsoft's JsonWriter, with
 * one static method per node type. Every method follows the same pattern: a null argument becomes
 * a JSON null; otherwise it opens an object, emits one key per non-null member in a fixed order,
 * hands nested members to the matching writer, and closes the object. A nested writer is called
 * only after its key has been written, so each call must leave exactly one JSON value behind.
 * String members pass through the XmlEntityEscaper converter's ConvertBack before being written.
 * Scalar members go through WriteNullableChartValue or WriteNullableChartText.
 */
using Newtonsoft.Json;
using GrapeCity.Documents.Excel.AutoIo.Drawing;

namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonWriter
    {
        /// <summary>
        /// Writes a ShapeContainer as one object with up to 30 keys, from "cont" to "xfrm". Each
        /// key appears only when its member is non-null, so a container whose members are all null
        /// comes out as {}. The member-to-key pairing is set only here and does not come from the
        /// member names: Fill is written as "cont", Title as "effect" and Group as "xfrm". Renaming
        /// a member therefore leaves the JSON unchanged, while editing a string literal changes
        /// what readers of the output see.
        /// </summary>
        private static void WriteBlipEffects(JsonWriter writer, ShapeContainer value)
        {
            // A null container becomes a JSON null rather than being skipped, because a caller
            // that has already written a property name still needs a value after it. The callers
            // in this file check for null first, so they never reach this branch.
            if (value == null) { writer.WriteNull(); return; }
            // WriteStartObject and WriteEndObject are paired on every non-null path, so on return
            // the writer is back at the caller's nesting depth. If a nested writer throws, this
            // object is left open in the output.
            writer.WriteStartObject();
            // Keys are emitted in the order of these checks, so reordering the lines reorders the
            // keys in the output. The null test comes before WritePropertyName so that an absent
            // member leaves no dangling key.
            if (value.Fill != null) { writer.WritePropertyName("cont"); WriteDrawingGeometry(writer, value.Fill); }
            if (value.Title != null) { writer.WritePropertyName("effect"); WriteEffectReference(writer, value.Title); }
            if (value.Axis != null) { writer.WritePropertyName("alphaBiLevel"); WriteAlphaBiLevel(writer, value.Axis); }
            if (value.Legend != null) { writer.WritePropertyName("alphaCeiling"); WriteAlphaCeiling(writer, value.Legend); }
            if (value.Plot != null) { writer.WritePropertyName("alphaFloor"); WriteAlphaFloor(writer, value.Plot); }
            // Series here and DataPoint under "clrRepl" both go through WriteColorChoice, so
            // "alphaInv" and "clrRepl" share one value shape.
            if (value.Series != null) { writer.WritePropertyName("alphaInv"); WriteColorChoice(writer, value.Series); }
            if (value.Format != null) { writer.WritePropertyName("alphaMod"); WriteEffectContent(writer, value.Format); }
            if (value.Border != null) { writer.WritePropertyName("alphaModFix"); WriteAlphaModFix(writer, value.Border); }
            if (value.Marker != null) { writer.WritePropertyName("alphaOutset"); WriteAlphaOutset(writer, value.Marker); }
            if (value.Label != null) { writer.WritePropertyName("alphaRepl"); WriteAlphaReplace(writer, value.Label); }
            if (value.Gridlines != null) { writer.WritePropertyName("biLevel"); WriteBiLevelEffect(writer, value.Gridlines); }
            if (value.TextBody != null) { writer.WritePropertyName("blend"); WriteBlendEffect(writer, value.TextBody); }
            if (value.ErrorBars != null) { writer.WritePropertyName("blur"); WriteBlur(writer, value.ErrorBars); }
            if (value.Trendline != null) { writer.WritePropertyName("clrChange"); WriteColorChange(writer, value.Trendline); }
            if (value.DataPoint != null) { writer.WritePropertyName("clrRepl"); WriteColorChoice(writer, value.DataPoint); }
            // DataPoints is a list written by WriteShapeGuideList under "duotone". Its element
            // layout is decided by that helper, not here.
            if (value.DataPoints != null) { writer.WritePropertyName("duotone"); WriteShapeGuideList(writer, value.DataPoints); }
            if (value.SeriesData != null) { writer.WritePropertyName("fill"); WriteFillProperties(writer, value.SeriesData); }
            if (value.Ticks != null) { writer.WritePropertyName("fillOverlay"); WriteFillOverlay(writer, value.Ticks); }
            if (value.DataLabels != null) { writer.WritePropertyName("glow"); WriteGlow(writer, value.DataLabels); }
            if (value.ChartArea != null) { writer.WritePropertyName("grayscl"); WriteGrayscaleEffect(writer, value.ChartArea); }
            if (value.Layout != null) { writer.WritePropertyName("hsl"); WriteHsl(writer, value.Layout); }
            if (value.Shape != null) { writer.WritePropertyName("innerShdw"); WriteInnerShadowProperties(writer, value.Shape); }
            // View is written under "lum" by WriteLuminanceEffect. This is a different key and
            // helper from the "lum" entry that WriteHsl writes from Height.
            if (value.View != null) { writer.WritePropertyName("lum"); WriteLuminanceEffect(writer, value.View); }
            if (value.Sheet != null) { writer.WritePropertyName("outerShdw"); WriteOuterShadow(writer, value.Sheet); }
            if (value.Workbook != null) { writer.WritePropertyName("prstShdw"); WritePresetShadow(writer, value.Workbook); }
            if (value.Comment != null) { writer.WritePropertyName("reflection"); WriteReflection(writer, value.Comment); }
            if (value.Hyperlink != null) { writer.WritePropertyName("relOff"); WriteRelativeOffset(writer, value.Hyperlink); }
            if (value.Image != null) { writer.WritePropertyName("softEdge"); WriteSoftEdge(writer, value.Image); }
            if (value.Connector != null) { writer.WritePropertyName("tint"); WriteTint(writer, value.Connector); }
            if (value.Group != null) { writer.WritePropertyName("xfrm"); WriteTransform2D(writer, value.Group); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes at most one key, "thresh", from Style through the text helper. A non-null
        /// AxisFormat whose Style is null gives {}.
        /// </summary>
        private static void WriteAlphaBiLevel(JsonWriter writer, AxisFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Style != null) { writer.WritePropertyName("thresh"); WriteNullableChartText(writer, value.Style); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// For any non-null LegendFormat this writes {} and reads none of its members. Only a null
        /// argument gives a different result, a JSON null.
        /// </summary>
        private static void WriteAlphaCeiling(JsonWriter writer, LegendFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Works like WriteAlphaCeiling: {} for any non-null PlotFormat, and null for null. No
        /// member of PlotFormat reaches the output.
        /// </summary>
        private static void WriteAlphaFloor(JsonWriter writer, PlotFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        /// <summary>
        /// Stroke is written as "amt" through WriteNullableChartText. When Stroke is null the
        /// result is {}, not an object holding a null "amt".
        /// </summary>
        private static void WriteAlphaModFix(JsonWriter writer, BorderFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Stroke != null) { writer.WritePropertyName("amt"); WriteNullableChartText(writer, value.Stroke); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Fill is written as "rad" through WriteNullableChartValue rather than the text helper
        /// used by the alpha writers above. For example, a MarkerFormat with Fill set gives {"rad":
        /// …}.
        /// </summary>
        private static void WriteAlphaOutset(JsonWriter writer, MarkerFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Fill != null) { writer.WritePropertyName("rad"); WriteNullableChartValue(writer, value.Fill); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Font is the only member written, under the one-letter key "a" through the text helper.
        /// </summary>
        private static void WriteAlphaReplace(JsonWriter writer, LabelFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Font != null) { writer.WritePropertyName("a"); WriteNullableChartText(writer, value.Font); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Color becomes "rad" and Caption becomes "grow". For example, Color set with Caption null
        /// gives {"rad": …} with no "grow" key.
        /// </summary>
        private static void WriteBlur(JsonWriter writer, ErrorBarFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Color != null) { writer.WritePropertyName("rad"); WriteNullableChartValue(writer, value.Color); }
            // Caption is a plain string. It is converted with ConvertBack and written directly as
            // a JSON value, without a nested writer.
            if (value.Caption != null) { writer.WritePropertyName("grow"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption)); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "useA" from Name, then "clrFrom" from Start and "clrTo" from End, both shaped by
        /// WriteColorChoice. When both colors are present, "clrFrom" always comes before "clrTo" in
        /// the output.
        /// </summary>
        private static void WriteColorChange(JsonWriter writer, TrendlineFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            // Name is converted with ConvertBack and written as a string value. No conversion to a
            // boolean or number takes place here.
            if (value.Name != null) { writer.WritePropertyName("useA"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name)); }
            if (value.Start != null) { writer.WritePropertyName("clrFrom"); WriteColorChoice(writer, value.Start); }
            if (value.End != null) { writer.WritePropertyName("clrTo"); WriteColorChoice(writer, value.End); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "rad" from Fill, then up to six color keys from Position, Format, Alignment,
        /// Offset, Spacing and Visibility. Each is checked on its own, so several color keys can
        /// appear in one object when several members are set.
        /// </summary>
        private static void WriteGlow(JsonWriter writer, DataLabelsFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Fill != null) { writer.WritePropertyName("rad"); WriteNullableChartValue(writer, value.Fill); }
            // The six color writers and their key order are repeated as a block in
            // WriteOuterShadow and WritePresetShadow. Changing the order here alone makes those
            // outputs differ.
            if (value.Position != null) { writer.WritePropertyName("scrgbClr"); WriteRgbColorModel(writer, value.Position); }
            if (value.Format != null) { writer.WritePropertyName("srgbClr"); WriteSrgbColor(writer, value.Format); }
            if (value.Alignment != null) { writer.WritePropertyName("hslClr"); WriteHslColor(writer, value.Alignment); }
            if (value.Offset != null) { writer.WritePropertyName("sysClr"); WriteSysColor(writer, value.Offset); }
            if (value.Spacing != null) { writer.WritePropertyName("schemeClr"); WriteSchemeColor(writer, value.Spacing); }
            if (value.Visibility != null) { writer.WritePropertyName("prstClr"); WritePresetColor(writer, value.Visibility); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Area becomes "hue" through the value helper, while Width and Height become "sat" and
        /// "lum" through the text helper. For example, a LayoutFormat with only Height set gives
        /// {"lum": …}.
        /// </summary>
        private static void WriteHsl(JsonWriter writer, LayoutFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Area != null) { writer.WritePropertyName("hue"); WriteNullableChartValue(writer, value.Area); }
            if (value.Width != null) { writer.WritePropertyName("sat"); WriteNullableChartText(writer, value.Width); }
            if (value.Height != null) { writer.WritePropertyName("lum"); WriteNullableChartText(writer, value.Height); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes a single string key, "ref", from Text after ConvertBack. A non-null TitleText
        /// with a null Text gives {}.
        /// </summary>
        private static void WriteEffectReference(JsonWriter writer, TitleText value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Text != null) { writer.WritePropertyName("ref"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text)); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Start becomes "hue" through the value helper and End becomes "amt" through the text
        /// helper. A ConnectorFormat with both set gives {"hue": …, "amt": …} in that order.
        /// </summary>
        private static void WriteTint(JsonWriter writer, ConnectorFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Start != null) { writer.WritePropertyName("hue"); WriteNullableChartValue(writer, value.Start); }
            if (value.End != null) { writer.WritePropertyName("amt"); WriteNullableChartText(writer, value.End); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes up to six keys: "sx" and "sy" from Fill and Line through the text helper, then
        /// "kx", "ky", "tx" and "ty" from Shadow, Glow, Outline and Effects through the value
        /// helper. Missing members are left out, not written as zero.
        /// </summary>
        private static void WriteTransform2D(JsonWriter writer, GroupFormat2 value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Fill != null) { writer.WritePropertyName("sx"); WriteNullableChartText(writer, value.Fill); }
            if (value.Line != null) { writer.WritePropertyName("sy"); WriteNullableChartText(writer, value.Line); }
            if (value.Shadow != null) { writer.WritePropertyName("kx"); WriteNullableChartValue(writer, value.Shadow); }
            if (value.Glow != null) { writer.WritePropertyName("ky"); WriteNullableChartValue(writer, value.Glow); }
            if (value.Outline != null) { writer.WritePropertyName("tx"); WriteNullableChartValue(writer, value.Outline); }
            if (value.Effects != null) { writer.WritePropertyName("ty"); WriteNullableChartValue(writer, value.Effects); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Address and Target become "tx" and "ty", both through the text helper. WriteTransform2D
        /// writes its "tx" and "ty" with the value helper instead, so the two objects can carry
        /// different value shapes under the same keys.
        /// </summary>
        private static void WriteRelativeOffset(JsonWriter writer, HyperlinkFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Address != null) { writer.WritePropertyName("tx"); WriteNullableChartText(writer, value.Address); }
            if (value.Target != null) { writer.WritePropertyName("ty"); WriteNullableChartText(writer, value.Target); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the string "blend" from Content, then "cont" from Properties through
        /// WriteDrawingGeometry. WriteBlipEffects uses that same helper for its own "cont" key.
        /// </summary>
        private static void WriteBlendEffect(JsonWriter writer, TextBodyFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Content != null) { writer.WritePropertyName("blend"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Content)); }
            if (value.Properties != null) { writer.WritePropertyName("cont"); WriteDrawingGeometry(writer, value.Properties); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the string "blend" from Name, then up to six fill keys in order: noFill,
        /// solidFill, pattFill, gradFill, blipFill and grpFill. Each is checked separately, so
        /// nothing here limits the output to a single fill kind.
        /// </summary>
        private static void WriteFillOverlay(JsonWriter writer, ValueAxisFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Name != null) { writer.WritePropertyName("blend"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name)); }
            // Data is written as "noFill" through WriteEmptyOptions. What that value contains is
            // decided by that helper.
            if (value.Data != null) { writer.WritePropertyName("noFill"); WriteEmptyOptions(writer, value.Data); }
            if (value.Categories != null) { writer.WritePropertyName("solidFill"); WriteColorChoice(writer, value.Categories); }
            if (value.Markers != null) { writer.WritePropertyName("pattFill"); WritePatternFill(writer, value.Markers); }
            if (value.Interval != null) { writer.WritePropertyName("gradFill"); WriteGradientFill(writer, value.Interval); }
            if (value.Offset != null) { writer.WritePropertyName("blipFill"); WriteBlipFill(writer, value.Offset); }
            if (value.Orientation != null) { writer.WritePropertyName("grpFill"); WriteGroupFill(writer, value.Orientation); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Source is the only member written, as "rad" through the value helper. Otherwise the
        /// result is {}.
        /// </summary>
        private static void WriteSoftEdge(JsonWriter writer, ImageFormat value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Source != null) { writer.WritePropertyName("rad"); WriteNullableChartValue(writer, value.Source); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes up to 14 keys from ShapeAppearance. Ten are numeric-helper or text-helper
        /// scalars, from "blurRad" to "ky"; the last two, "algn" and "rotWithShape", are strings
        /// converted with ConvertBack.
        /// </summary>
        private static void WriteReflection(JsonWriter writer, ShapeAppearance value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Fill != null) { writer.WritePropertyName("blurRad"); WriteNullableChartValue(writer, value.Fill); }
            // The start and end alpha and position keys ("stA", "stPos", "endA", "endPos") use the
            // text helper, while "blurRad", "dist", "dir" and "fadeDir" use the value helper.
            if (value.Outline != null) { writer.WritePropertyName("stA"); WriteNullableChartText(writer, value.Outline); }
            if (value.Shadow != null) { writer.WritePropertyName("stPos"); WriteNullableChartText(writer, value.Shadow); }
            if (value.Glow != null) { writer.WritePropertyName("endA"); WriteNullableChartText(writer, value.Glow); }
            if (value.SoftEdge != null) { writer.WritePropertyName("endPos"); WriteNullableChartText(writer, value.SoftEdge); }
            if (value.Reflection != null) { writer.WritePropertyName("dist"); WriteNullableChartValue(writer, value.Reflection); }
            if (value.Bevel != null) { writer.WritePropertyName("dir"); WriteNullableChartValue(writer, value.Bevel); }
            if (value.Scene != null) { writer.WritePropertyName("fadeDir"); WriteNullableChartValue(writer, value.Scene); }
            if (value.Texture != null) { writer.WritePropertyName("sx"); WriteNullableChartText(writer, value.Texture); }
            if (value.Pattern != null) { writer.WritePropertyName("sy"); WriteNullableChartText(writer, value.Pattern); }
            if (value.Effect != null) { writer.WritePropertyName("kx"); WriteNullableChartValue(writer, value.Effect); }
            if (value.Highlight != null) { writer.WritePropertyName("ky"); WriteNullableChartValue(writer, value.Highlight); }
            // Title and Description are written as converted strings, not through a nested writer,
            // so they appear in the JSON as plain string values.
            if (value.Title != null) { writer.WritePropertyName("algn"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title)); }
            if (value.Description != null) { writer.WritePropertyName("rotWithShape"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description)); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the nine shadow keys from ShapeAppearanceData: "blurRad", "dist" and "dir", then
        /// "sx" and "sy", then "kx" and "ky", then the strings "algn" and "rotWithShape". These are
        /// the same keys, helpers and order that WriteOuterShadow starts with.
        /// </summary>
        private static void WriteShadowParams(JsonWriter writer, ShapeAppearanceData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.PrimaryFill != null) { writer.WritePropertyName("blurRad"); WriteNullableChartValue(writer, value.PrimaryFill); }
            if (value.SecondaryFill != null) { writer.WritePropertyName("dist"); WriteNullableChartValue(writer, value.SecondaryFill); }
            if (value.TertiaryFill != null) { writer.WritePropertyName("dir"); WriteNullableChartValue(writer, value.TertiaryFill); }
            if (value.LineStyle != null) { writer.WritePropertyName("sx"); WriteNullableChartText(writer, value.LineStyle); }
            if (value.DashStyle != null) { writer.WritePropertyName("sy"); WriteNullableChartText(writer, value.DashStyle); }
            if (value.ShadowColor != null) { writer.WritePropertyName("kx"); WriteNullableChartValue(writer, value.ShadowColor); }
            if (value.GlowColor != null) { writer.WritePropertyName("ky"); WriteNullableChartValue(writer, value.GlowColor); }
            // AltTitle and AltDescription are stored as strings and converted with ConvertBack.
            // They are written as JSON strings under "algn" and "rotWithShape".
            if (value.AltTitle != null) { writer.WritePropertyName("algn"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltTitle)); }
            if (value.AltDescription != null) { writer.WritePropertyName("rotWithShape"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltDescription)); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the same nine keys as WriteShadowParams, then up to six color keys from Layout,
        /// Transform, Connector, Anchor, Guide and Hyperlink. Two objects with equal shadow members
        /// therefore differ only in their trailing color keys.
        /// </summary>
        private static void WriteOuterShadow(JsonWriter writer, ShapeAppearanceWrapper value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.PrimaryFill != null) { writer.WritePropertyName("blurRad"); WriteNullableChartValue(writer, value.PrimaryFill); }
            if (value.SecondaryFill != null) { writer.WritePropertyName("dist"); WriteNullableChartValue(writer, value.SecondaryFill); }
            if (value.TertiaryFill != null) { writer.WritePropertyName("dir"); WriteNullableChartValue(writer, value.TertiaryFill); }
            if (value.LineStyle != null) { writer.WritePropertyName("sx"); WriteNullableChartText(writer, value.LineStyle); }
            if (value.DashStyle != null) { writer.WritePropertyName("sy"); WriteNullableChartText(writer, value.DashStyle); }
            if (value.ShadowColor != null) { writer.WritePropertyName("kx"); WriteNullableChartValue(writer, value.ShadowColor); }
            if (value.GlowColor != null) { writer.WritePropertyName("ky"); WriteNullableChartValue(writer, value.GlowColor); }
            if (value.AltTitle != null) { writer.WritePropertyName("algn"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltTitle)); }
            if (value.AltDescription != null) { writer.WritePropertyName("rotWithShape"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.AltDescription)); }
            // The color keys come after every geometry key and use the same helpers and order as
            // WriteGlow. Each color member is written independently of the others.
            if (value.Layout != null) { writer.WritePropertyName("scrgbClr"); WriteRgbColorModel(writer, value.Layout); }
            if (value.Transform != null) { writer.WritePropertyName("srgbClr"); WriteSrgbColor(writer, value.Transform); }
            if (value.Connector != null) { writer.WritePropertyName("hslClr"); WriteHslColor(writer, value.Connector); }
            if (value.Anchor != null) { writer.WritePropertyName("sysClr"); WriteSysColor(writer, value.Anchor); }
            if (value.Guide != null) { writer.WritePropertyName("schemeClr"); WriteSchemeColor(writer, value.Guide); }
            if (value.Hyperlink != null) { writer.WritePropertyName("prstClr"); WritePresetColor(writer, value.Hyperlink); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "prst" from Caption as a converted string, then "dist" from Padding and "dir"
        /// from Spacing through the value helper.
        /// </summary>
        private static void WritePresetShadowParams(JsonWriter writer, TextBodyData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Caption != null) { writer.WritePropertyName("prst"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption)); }
            if (value.Padding != null) { writer.WritePropertyName("dist"); WriteNullableChartValue(writer, value.Padding); }
            if (value.Spacing != null) { writer.WritePropertyName("dir"); WriteNullableChartValue(writer, value.Spacing); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the same three keys as WritePresetShadowParams, then the six color keys in the
        /// same order as WriteOuterShadow.
        /// </summary>
        private static void WritePresetShadow(JsonWriter writer, TextBodyWrapper2 value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Caption != null) { writer.WritePropertyName("prst"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption)); }
            if (value.Padding != null) { writer.WritePropertyName("dist"); WriteNullableChartValue(writer, value.Padding); }
            if (value.Spacing != null) { writer.WritePropertyName("dir"); WriteNullableChartValue(writer, value.Spacing); }
            if (value.Layout != null) { writer.WritePropertyName("scrgbClr"); WriteRgbColorModel(writer, value.Layout); }
            if (value.Transform != null) { writer.WritePropertyName("srgbClr"); WriteSrgbColor(writer, value.Transform); }
            if (value.Connector != null) { writer.WritePropertyName("hslClr"); WriteHslColor(writer, value.Connector); }
            if (value.Anchor != null) { writer.WritePropertyName("sysClr"); WriteSysColor(writer, value.Anchor); }
            if (value.Guide != null) { writer.WritePropertyName("schemeClr"); WriteSchemeColor(writer, value.Guide); }
            if (value.Hyperlink != null) { writer.WritePropertyName("prstClr"); WritePresetColor(writer, value.Hyperlink); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Element becomes "custGeom" and ElementExtension becomes "prstGeom". When both are set,
        /// both keys are written and nothing here picks one over the other.
        /// </summary>
        private static void WriteGeometry(JsonWriter writer, ChartElementWrapper value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Element != null) { writer.WritePropertyName("custGeom"); WriteCustomGeometry(writer, value.Element); }
            if (value.ElementExtension != null) { writer.WritePropertyName("prstGeom"); WritePresetGeometry(writer, value.ElementExtension); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes up to six keys in order: "avLst" and "gdLst" (both through WriteGuideList),
        /// "ahLst", "cxnLst", "rect" and "pathLst". Each is delegated to the writer defined for it
        /// in this file or the class.
        /// </summary>
        private static void WriteCustomGeometry(JsonWriter writer, ChartElementData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            // PrimaryAxis and SecondaryAxis share WriteGuideList, so "avLst" and "gdLst" have the
            // same value shape.
            if (value.PrimaryAxis != null) { writer.WritePropertyName("avLst"); WriteGuideList(writer, value.PrimaryAxis); }
            if (value.SecondaryAxis != null) { writer.WritePropertyName("gdLst"); WriteGuideList(writer, value.SecondaryAxis); }
            if (value.Effects != null) { writer.WritePropertyName("ahLst"); WriteAdjustHandles(writer, value.Effects); }
            if (value.DataLabels != null) { writer.WritePropertyName("cxnLst"); WriteConnectionSites(writer, value.DataLabels); }
            if (value.LabelStyle != null) { writer.WritePropertyName("rect"); WriteGuideRect(writer, value.LabelStyle); }
            if (value.SeriesList != null) { writer.WritePropertyName("pathLst"); WritePathList(writer, value.SeriesList); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps the series list under the single key "path". The list elements are written by
        /// WriteDrawingShapeList.
        /// </summary>
        private static void WritePathList(JsonWriter writer, ChartSeriesList value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Series != null) { writer.WritePropertyName("path"); WriteDrawingShapeList(writer, value.Series); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "w" and "h" from Color and Background through the value helper. Font, Language
        /// and Alignment become the converted strings "fill", "stroke" and "extrusionOk".
        /// </summary>
        private static void WritePathAttributes(JsonWriter writer, ParagraphData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Color != null) { writer.WritePropertyName("w"); WriteNullableChartValue(writer, value.Color); }
            if (value.Background != null) { writer.WritePropertyName("h"); WriteNullableChartValue(writer, value.Background); }
            if (value.Font != null) { writer.WritePropertyName("fill"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font)); }
            if (value.Language != null) { writer.WritePropertyName("stroke"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Language)); }
            if (value.Alignment != null) { writer.WritePropertyName("extrusionOk"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment)); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps a close segment in an object keyed "close". For example, a non-null Axis gives
        /// {"close":{}}, because WriteCloseElement writes an empty object for it.
        /// </summary>
        private static void WriteClosePathSegment(JsonWriter writer, AxisHolder value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Axis != null) { writer.WritePropertyName("close"); WriteCloseElement(writer, value.Axis); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps a moveTo segment. A Legend whose Anchor has both coordinates gives
        /// {"moveTo":{"pt":{"x":…,"y":…}}}, nesting through WriteMoveToPoint and WritePoint2D.
        /// </summary>
        private static void WriteMoveToSegment(JsonWriter writer, LegendHolder value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Legend != null) { writer.WritePropertyName("moveTo"); WriteMoveToPoint(writer, value.Legend); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps a line segment under "lnTo". It nests the same way as the moveTo wrapper, but
        /// through WriteLineToPoint.
        /// </summary>
        private static void WriteLineToSegment(JsonWriter writer, TitleHolder value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Title != null) { writer.WritePropertyName("lnTo"); WriteLineToPoint(writer, value.Title); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps arc parameters under "arcTo". The four arc keys come from WriteArcToParams.
        /// </summary>
        private static void WriteArcToSegment(JsonWriter writer, MarkerHolder value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Marker != null) { writer.WritePropertyName("arcTo"); WriteArcToParams(writer, value.Marker); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps a quadratic segment under "quadBezTo". Its points list is written by
        /// WriteQuadBezierPoint.
        /// </summary>
        private static void WriteQuadBezierSegment(JsonWriter writer, ErrorBarHolder value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.ErrorBar != null) { writer.WritePropertyName("quadBezTo"); WriteQuadBezierPoint(writer, value.ErrorBar); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps a cubic segment under "cubicBezTo". Its points list is written by
        /// WriteCubicBezierPoint.
        /// </summary>
        private static void WriteCubicBezierSegment(JsonWriter writer, TrendlineHolder value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Trendline != null) { writer.WritePropertyName("cubicBezTo"); WriteCubicBezierPoint(writer, value.Trendline); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes one flat object that holds the five attribute keys of WritePathAttributes
        /// followed by the six segment keys of the single-key wrappers above. Several segment keys
        /// can appear in the same object when several members are set.
        /// </summary>
        private static void WritePathElement(JsonWriter writer, ChartSeriesEntry value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Color != null) { writer.WritePropertyName("w"); WriteNullableChartValue(writer, value.Color); }
            if (value.Background != null) { writer.WritePropertyName("h"); WriteNullableChartValue(writer, value.Background); }
            if (value.Font != null) { writer.WritePropertyName("fill"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Font)); }
            if (value.Language != null) { writer.WritePropertyName("stroke"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Language)); }
            if (value.Alignment != null) { writer.WritePropertyName("extrusionOk"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alignment)); }
            // The segment keys go straight to the inner writers, without the wrapper methods, so
            // they sit at this level rather than one level deeper.
            if (value.Axis != null) { writer.WritePropertyName("close"); WriteCloseElement(writer, value.Axis); }
            if (value.Legend != null) { writer.WritePropertyName("moveTo"); WriteMoveToPoint(writer, value.Legend); }
            if (value.Title != null) { writer.WritePropertyName("lnTo"); WriteLineToPoint(writer, value.Title); }
            if (value.Marker != null) { writer.WritePropertyName("arcTo"); WriteArcToParams(writer, value.Marker); }
            if (value.ErrorBar != null) { writer.WritePropertyName("quadBezTo"); WriteQuadBezierPoint(writer, value.ErrorBar); }
            if (value.Trendline != null) { writer.WritePropertyName("cubicBezTo"); WriteCubicBezierPoint(writer, value.Trendline); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// For any non-null AxisData this writes {} and reads no members. Only null gives a JSON
        /// null.
        /// </summary>
        private static void WriteCloseElement(JsonWriter writer, AxisData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            writer.WriteEndObject();
        }

        /// <summary>
        /// The control points are written as a list under "pt" through WriteDrawingPictureList. The
        /// number of points is not checked here.
        /// </summary>
        private static void WriteQuadBezierPoint(JsonWriter writer, ErrorBarData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Points != null) { writer.WritePropertyName("pt"); WriteDrawingPictureList(writer, value.Points); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "x" and "y" through the value helper. A point with only YValue set gives {"y": …}
        /// with no "x" key.
        /// </summary>
        private static void WritePoint2D(JsonWriter writer, DataPoint2 value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.XValue != null) { writer.WritePropertyName("x"); WriteNullableChartValue(writer, value.XValue); }
            if (value.YValue != null) { writer.WritePropertyName("y"); WriteNullableChartValue(writer, value.YValue); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Uses the same "pt" list writer as the quadratic case. Any difference in point count
        /// between the two kinds is not enforced here.
        /// </summary>
        private static void WriteCubicBezierPoint(JsonWriter writer, TrendlineData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Points != null) { writer.WritePropertyName("pt"); WriteDrawingPictureList(writer, value.Points); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes the single point Anchor under "pt" through WritePoint2D, as an object rather than
        /// a list.
        /// </summary>
        private static void WriteMoveToPoint(JsonWriter writer, LegendData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Anchor != null) { writer.WritePropertyName("pt"); WritePoint2D(writer, value.Anchor); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Works the same as WriteMoveToPoint: one point under "pt", written as an object.
        /// </summary>
        private static void WriteLineToPoint(JsonWriter writer, TitleData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Anchor != null) { writer.WritePropertyName("pt"); WritePoint2D(writer, value.Anchor); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Symbol, Size, FillColor and BorderColor become "wR", "hR", "stAng" and "swAng", all
        /// through the value helper and in that order.
        /// </summary>
        private static void WriteArcToParams(JsonWriter writer, MarkerData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Symbol != null) { writer.WritePropertyName("wR"); WriteNullableChartValue(writer, value.Symbol); }
            if (value.Size != null) { writer.WritePropertyName("hR"); WriteNullableChartValue(writer, value.Size); }
            if (value.FillColor != null) { writer.WritePropertyName("stAng"); WriteNullableChartValue(writer, value.FillColor); }
            if (value.BorderColor != null) { writer.WritePropertyName("swAng"); WriteNullableChartValue(writer, value.BorderColor); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Font, Background, Border and Padding become "l", "t", "r" and "b" through the value
        /// helper. Missing edges are left out rather than defaulted.
        /// </summary>
        private static void WriteGuideRect(JsonWriter writer, LabelData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Font != null) { writer.WritePropertyName("l"); WriteNullableChartValue(writer, value.Font); }
            if (value.Background != null) { writer.WritePropertyName("t"); WriteNullableChartValue(writer, value.Background); }
            if (value.Border != null) { writer.WritePropertyName("r"); WriteNullableChartValue(writer, value.Border); }
            if (value.Padding != null) { writer.WritePropertyName("b"); WriteNullableChartValue(writer, value.Padding); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps the connection list under "cxn". The element layout comes from
        /// WriteDrawingGroupList.
        /// </summary>
        private static void WriteConnectionSites(JsonWriter writer, DataLabelList value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Labels != null) { writer.WritePropertyName("cxn"); WriteDrawingGroupList(writer, value.Labels); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "ang" from Text through the value helper, then "pos" from Point as a nested
        /// object through WritePoint2D.
        /// </summary>
        private static void WriteConnectionSite(JsonWriter writer, DataLabel value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Text != null) { writer.WritePropertyName("ang"); WriteNullableChartValue(writer, value.Text); }
            if (value.Point != null) { writer.WritePropertyName("pos"); WritePoint2D(writer, value.Point); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps the Shadow member under "ahXY" through WriteGuideRange.
        /// </summary>
        private static void WriteAdjustHandleXY(JsonWriter writer, ShadowHolder2 value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Shadow != null) { writer.WritePropertyName("ahXY"); WriteGuideRange(writer, value.Shadow); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Wraps the Glow member under "ahPolar" through WriteAdjustHandlePolar.
        /// </summary>
        private static void WriteAdjustHandlePolarRef(JsonWriter writer, GlowHolder value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Glow != null) { writer.WritePropertyName("ahPolar"); WriteAdjustHandlePolar(writer, value.Glow); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes "ahXY" then "ahPolar" in one object. When both are set, both keys appear; neither
        /// is preferred.
        /// </summary>
        private static void WriteAdjustHandles(JsonWriter writer, EffectWrapper value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Shadow != null) { writer.WritePropertyName("ahXY"); WriteGuideRange(writer, value.Shadow); }
            if (value.Glow != null) { writer.WritePropertyName("ahPolar"); WriteAdjustHandlePolar(writer, value.Glow); }
            writer.WriteEndObject();
        }

        /// <summary>
        /// Writes up to seven keys: "gdRefR" and "gdRefAng" as converted strings, the bounds
        /// "minR", "maxR", "minAng" and "maxAng" through the value helper, and "pos" through
        /// WritePoint2D. They follow the declared order, so "gdRefAng" comes after "maxR".
        /// </summary>
        private static void WriteAdjustHandlePolar(JsonWriter writer, GlowData value)
        {
            if (value == null) { writer.WriteNull(); return; }
            writer.WriteStartObject();
            if (value.Name != null) { writer.WritePropertyName("gdRefR"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name)); }
            if (value.Color != null) { writer.WritePropertyName("minR"); WriteNullableChartValue(writer, value.Color); }
            if (value.Size != null) { writer.WritePropertyName("maxR"); WriteNullableChartValue(writer, value.Size); }
            if (value.Style != null) { writer.WritePropertyName("gdRefAng"); writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Style)); }
            if (value.Fill != null) { writer.WritePropertyName("minAng"); WriteNullableChartValue(writer, value.Fill); }
            if (value.Opacity != null) { writer.WritePropertyName("maxAng"); WriteNullableChartValue(writer, value.Opacity); }
            if (value.Anchor != null) { writer.WritePropertyName("pos"); WritePoint2D(writer, value.Anchor); }
            writer.WriteEndObject();
        }
    }
}
