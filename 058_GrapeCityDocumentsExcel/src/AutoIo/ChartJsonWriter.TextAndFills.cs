/*
 * Converts a tree of chart and drawing model objects into JSON through a Newtonsoft JsonWriter,
 * with one private static writer per model type. Every writer has the same shape. A null model
 * becomes a JSON null. Any other model becomes one JSON object, with keys written in a fixed
 * order, one for each member that is not null; null members are left out rather than written as
 * null. A nested member is passed to the matching writer right after its key is written, so data
 * flows from the outer model down through the nested calls, and the writer's position is the only
 * shared state. Plain string members go through the XmlEntityEscaper converter's ConvertBack
 * before being written, and numeric members go to helpers such as WriteNullableChartValue and
 * WriteNullableChartText.
 */
#pragma warning disable 1591
namespace GrapeCity.Documents.Excel.AutoIo
{
    internal partial class ChartJsonWriter
    {
        /// <summary>
        /// Writes a ReflectionEffect as an empty JSON object when present and as null when absent,
        /// without reading any of its members, so the output shows only whether the value exists.
        /// For example, any non-null instance yields {} and a null reference yields null.
        /// </summary>
        private static void WriteEmptyMarker(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionEffect value)
        {
            // The null case still writes exactly one token. A caller that has just written a
            // property name needs one value to follow it, and writing nothing would leave that
            // name without a value, which the JsonWriter rejects or turns into malformed output.
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                // Start and end are written back to back, so the object is closed before
                // returning; if it stayed open, the caller's next property would be written inside
                // it.
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes ReflectionSettings as an object with up to two keys, "type" from Name and then
        /// "startAt" from Measure. For example, Name set and Measure null gives {"type":
        /// &lt;converted Name&gt;}, and both null gives {}. An empty object is still different from
        /// passing null itself, which gives a bare null.
        /// </summary>
        private static void WriteBuildStep(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ReflectionSettings value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                // The key is written only when Name is non-null, so a missing name leaves no
                // "type" key at all instead of writing "type": null.
                if(value.Name != null)
                {
                    writer.WritePropertyName("type");
                    // The string goes through ConvertBack on the shared Instance of the
                    // XmlEntityEscaper converter before it is written; every plain string member
                    // in this file is converted the same way before output.
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }
                if(value.Measure != null)
                {
                    writer.WritePropertyName("startAt");
                    // Measure is handed to WriteNullableChartValue, which must write the single
                    // value token that completes the "startAt" property.
                    WriteNullableChartValue(writer, value.Measure);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a HyperlinkTarget as an object whose only possible key is "char", taken from
        /// Address after string conversion; a target with a null Address becomes {}.
        /// </summary>
        private static void WriteCharacterRef(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkTarget value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Address != null)
                {
                    writer.WritePropertyName("char");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Address));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes HyperlinkSettings as an object with an optional "blip" key built from Link. It
        /// shares WriteBlip with WriteBlipFill, so any change to WriteBlip changes the "blip"
        /// output in both places.
        /// </summary>
        private static void WriteBlipBullet(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.HyperlinkSettings value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Link != null)
                {
                    writer.WritePropertyName("blip");
                    WriteBlip(writer, value.Link);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a LineStyle2 with Dash under "spcPct" through WritePercentSpacing and Join under
        /// "spcPts" through WritePointSpacing. The code does not treat the two as alternatives: if
        /// both are set, both keys appear, with "spcPct" first. For example, only Join set gives
        /// {"spcPts": {"val": ...}} when its Measure is present.
        /// </summary>
        private static void WriteLineSpacing(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LineStyle2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Dash != null)
                {
                    writer.WritePropertyName("spcPct");
                    WritePercentSpacing(writer, value.Dash);
                }
                if(value.Join != null)
                {
                    writer.WritePropertyName("spcPts");
                    WritePointSpacing(writer, value.Join);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a DashStyle2 as an object with an optional "val" from Measure, written through
        /// WriteNullableChartValue. Its output has the same shape as WritePointSpacing even though
        /// the two take different model types.
        /// </summary>
        private static void WritePercentSpacing(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DashStyle2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Measure != null)
                {
                    writer.WritePropertyName("val");
                    WriteNullableChartValue(writer, value.Measure);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a JoinStyle as an object with an optional "val" from Measure, using the same
        /// value helper and key as WritePercentSpacing, so both spacing forms look alike in the
        /// JSON.
        /// </summary>
        private static void WritePointSpacing(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.JoinStyle value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Measure != null)
                {
                    writer.WritePropertyName("val");
                    WriteNullableChartValue(writer, value.Measure);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes an OptionValue as an object with an optional "cellRange" string from Text.
        /// WriteExtensionEntry places this object under its "cameraTool" key.
        /// </summary>
        private static void WriteCameraCellRange(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionValue value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Text != null)
                {
                    writer.WritePropertyName("cellRange");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes an OptionDetail as an object with an optional "spid" string from Text.
        /// WriteExtensionEntry places this object under its "compatExt" key.
        /// </summary>
        private static void WriteShapeIdRef(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionDetail value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Text != null)
                {
                    writer.WritePropertyName("spid");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes ShapeSettings as a set of fill keys. Shapes goes to "noFill", Group to
        /// "solidFill", Transform to "gradFill", Drawing to "blipFill", TextBox to "pattFill" and
        /// Layout to "grpFill". No single fill is chosen: each non-null member gets its own key, in
        /// that order. For example, Group and Layout set gives {"solidFill": ..., "grpFill": {}},
        /// because WriteGroupFill writes an empty object for any non-null marker. The same six
        /// writers appear in WriteRunProperties and WriteShapeProperties.
        /// </summary>
        private static void WriteFillProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeSettings value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Shapes != null)
                {
                    writer.WritePropertyName("noFill");
                    // Shapes goes through WriteEmptyOptions, the same writer used for every
                    // "noFill" key in this file, so all of them share one output form.
                    WriteEmptyOptions(writer, value.Shapes);
                }
                if(value.Group != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteColorChoice(writer, value.Group);
                }
                if(value.Transform != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, value.Transform);
                }
                if(value.Drawing != null)
                {
                    writer.WritePropertyName("blipFill");
                    WriteBlipFill(writer, value.Drawing);
                }
                if(value.TextBox != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, value.TextBox);
                }
                if(value.Layout != null)
                {
                    writer.WritePropertyName("grpFill");
                    WriteGroupFill(writer, value.Layout);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes ShapeDetails in a fixed key order. The scalar keys come first: "lang", "altLang",
        /// "sz", "b", "i", "u", "strike" and "baseline". Then come the outline "ln", the four
        /// typeface keys, "rtl" and "extLst", and last the six fill keys. Member names do not
        /// follow the keys (Title gives "lang", Caption gives "b", Layout gives "ln"), so the
        /// pairings in the code are what tie model to JSON. Changing one changes the key a reader
        /// sees.
        /// </summary>
        private static void WriteRunProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDetails value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Title != null)
                {
                    writer.WritePropertyName("lang");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }
                if(value.Code != null)
                {
                    writer.WritePropertyName("altLang");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Code));
                }
                if(value.Anchor != null)
                {
                    writer.WritePropertyName("sz");
                    // "sz" goes through WriteNullableChartValue while "baseline" goes through
                    // WriteNullableChartText, so the two numeric-looking keys may come out in
                    // different token forms, each decided by its own helper.
                    WriteNullableChartValue(writer, value.Anchor);
                }
                if(value.Caption != null)
                {
                    writer.WritePropertyName("b");
                    // "b", "i", "u" and "strike" are written as converted strings, not JSON
                    // booleans, so a reader gets whatever text the model holds after ConvertBack.
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
                }
                if(value.Alias != null)
                {
                    writer.WritePropertyName("i");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alias));
                }
                if(value.Tag != null)
                {
                    writer.WritePropertyName("u");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
                }
                if(value.Source != null)
                {
                    writer.WritePropertyName("strike");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Source));
                }
                if(value.Format != null)
                {
                    writer.WritePropertyName("baseline");
                    WriteNullableChartText(writer, value.Format);
                }
                if(value.Layout != null)
                {
                    writer.WritePropertyName("ln");
                    // The run's outline reuses WriteOutlineFull, the same writer behind the "ln"
                    // key of WriteChartShapeProps and WriteShapeProperties, so all three outlines
                    // share one layout.
                    WriteOutlineFull(writer, value.Layout);
                }
                if(value.Label != null)
                {
                    writer.WritePropertyName("latin");
                    // All four typeface keys ("latin", "ea", "cs", "sym") share WriteTypeface, and
                    // each emits {"typeface": ...} or {} when that model's Text is null.
                    WriteTypeface(writer, value.Label);
                }
                if(value.Subtitle != null)
                {
                    writer.WritePropertyName("ea");
                    WriteTypeface(writer, value.Subtitle);
                }
                if(value.Footer != null)
                {
                    writer.WritePropertyName("cs");
                    WriteTypeface(writer, value.Footer);
                }
                if(value.Remark != null)
                {
                    writer.WritePropertyName("sym");
                    WriteTypeface(writer, value.Remark);
                }
                if(value.Reference != null)
                {
                    writer.WritePropertyName("rtl");
                    // Reference is written by WriteValAttribute under "rtl"; whatever token form
                    // that helper produces becomes the value of this key.
                    WriteValAttribute(writer, value.Reference);
                }
                if(value.OptionSet != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, value.OptionSet);
                }
                // The fill keys come after "extLst" here. In the emitted text, a run's fill
                // therefore follows its extension list, and moving these blocks would change the
                // output text but not the set of keys.
                if(value.Paragraph != null)
                {
                    writer.WritePropertyName("noFill");
                    WriteEmptyOptions(writer, value.Paragraph);
                }
                if(value.TextFormat != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteColorChoice(writer, value.TextFormat);
                }
                if(value.Bullet != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, value.Bullet);
                }
                if(value.Hyperlink != null)
                {
                    writer.WritePropertyName("blipFill");
                    WriteBlipFill(writer, value.Hyperlink);
                }
                if(value.Comment != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, value.Comment);
                }
                if(value.Revision != null)
                {
                    writer.WritePropertyName("grpFill");
                    WriteGroupFill(writer, value.Revision);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a PlaceholderMarker as {} when present and null when absent. Only its presence
        /// reaches the JSON, so any members the marker holds are not serialized here.
        /// </summary>
        private static void WriteGroupFill(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderMarker value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ShapeRun in this order: Color as "dpi" through the value helper, Text as the
        /// string "rotWithShape", Style as "blip", Options as "srcRect", Shape as "tile" and Layout
        /// as "stretch". The code does not stop "tile" and "stretch" from both appearing. For
        /// example, Style and Layout set gives {"blip": {...}, "stretch": {...}}.
        /// </summary>
        private static void WriteBlipFill(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeRun value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Color != null)
                {
                    writer.WritePropertyName("dpi");
                    WriteNullableChartValue(writer, value.Color);
                }
                if(value.Text != null)
                {
                    writer.WritePropertyName("rotWithShape");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }
                if(value.Style != null)
                {
                    writer.WritePropertyName("blip");
                    WriteBlip(writer, value.Style);
                }
                if(value.Options != null)
                {
                    writer.WritePropertyName("srcRect");
                    // "srcRect" shares WriteRelativeRect with "fillRect", "tileRect" and
                    // "fillToRect", so all four rectangles use the same optional "l", "t", "r" and
                    // "b" keys.
                    WriteRelativeRect(writer, value.Options);
                }
                if(value.Shape != null)
                {
                    writer.WritePropertyName("tile");
                    WriteFillTile(writer, value.Shape);
                }
                if(value.Layout != null)
                {
                    writer.WritePropertyName("stretch");
                    WriteStretch(writer, value.Layout);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes LayoutOptions as an object whose only possible key is "fillRect", taken from
        /// Options. A non-null LayoutOptions with null Options still yields {}, so the stretch key
        /// stays present in its parent.
        /// </summary>
        private static void WriteStretch(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Options != null)
                {
                    writer.WritePropertyName("fillRect");
                    WriteRelativeRect(writer, value.Options);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ShapeProperties2 with six optional keys. Primary and Secondary become "tx" and
        /// "ty" through the value helper, Fill and Stroke become "sx" and "sy" through the text
        /// helper, and Name and Description become the strings "flip" and "algn". For example, only
        /// Primary and Description set gives {"tx": ..., "algn": ...}, with no offset or scale keys
        /// defaulted.
        /// </summary>
        private static void WriteFillTile(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Primary != null)
                {
                    writer.WritePropertyName("tx");
                    WriteNullableChartValue(writer, value.Primary);
                }
                if(value.Secondary != null)
                {
                    writer.WritePropertyName("ty");
                    WriteNullableChartValue(writer, value.Secondary);
                }
                if(value.Fill != null)
                {
                    writer.WritePropertyName("sx");
                    WriteNullableChartText(writer, value.Fill);
                }
                if(value.Stroke != null)
                {
                    writer.WritePropertyName("sy");
                    WriteNullableChartText(writer, value.Stroke);
                }
                if(value.Name != null)
                {
                    writer.WritePropertyName("flip");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }
                if(value.Description != null)
                {
                    writer.WritePropertyName("algn");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a FontSettings. Sizes goes through WriteNullableIntList as "r_", FamilyName
        /// becomes the string "r:embed", StyleName the string "cstate", and Size, Spacing,
        /// Decoration and Emphasis become "biLevel", "duotone", "grayscl" and "lum". Then Theme
        /// gives "extLst" and Kerning gives "alphaModFix", which is written after the extension
        /// list. Every non-null member is written, so several image adjustments can appear side by
        /// side in one object.
        /// </summary>
        private static void WriteBlip(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.FontSettings value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Sizes != null)
                {
                    writer.WritePropertyName("r_");
                    WriteNullableIntList(writer, value.Sizes);
                }
                if(value.FamilyName != null)
                {
                    // The key includes a colon, which is valid in a JSON property name; a reader
                    // has to look it up by the full text, colon included.
                    writer.WritePropertyName("r:embed");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FamilyName));
                }
                if(value.StyleName != null)
                {
                    writer.WritePropertyName("cstate");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.StyleName));
                }
                if(value.Size != null)
                {
                    writer.WritePropertyName("biLevel");
                    WriteBiLevelEffect(writer, value.Size);
                }
                if(value.Spacing != null)
                {
                    writer.WritePropertyName("duotone");
                    // Spacing is written by WriteDrawingLine under "duotone"; the shape of that
                    // value is whatever that writer produces.
                    WriteDrawingLine(writer, value.Spacing);
                }
                if(value.Decoration != null)
                {
                    writer.WritePropertyName("grayscl");
                    WriteGrayscaleEffect(writer, value.Decoration);
                }
                if(value.Emphasis != null)
                {
                    writer.WritePropertyName("lum");
                    WriteLuminanceEffect(writer, value.Emphasis);
                }
                if(value.Theme != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, value.Theme);
                }
                if(value.Kerning != null)
                {
                    writer.WritePropertyName("alphaModFix");
                    WriteAlphaModFix(writer, value.Kerning);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a KerningInfo as an object with an optional "amt" from Value, written through
        /// WriteNullableChartText.
        /// </summary>
        private static void WriteAlphaModFix(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.KerningInfo value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Value != null)
                {
                    writer.WritePropertyName("amt");
                    WriteNullableChartText(writer, value.Value);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a TabStopList as an object with an optional "c_" key, whose value is produced by
        /// WriteShapeGuideList from Stops.
        /// </summary>
        private static void WriteColorChangeEffect(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Stops != null)
                {
                    writer.WritePropertyName("c_");
                    WriteShapeGuideList(writer, value.Stops);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a DecorationMarker as {} when present and null when absent; it serves as the
        /// "grayscl" value in WriteBlip, where only presence is carried.
        /// </summary>
        private static void WriteGrayscaleEffect(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DecorationMarker value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes an EmphasisInfo with Bold under "bright" and Italic under "contrast", both
        /// through WriteNullableChartText. For example, only Italic set gives {"contrast": ...}.
        /// </summary>
        private static void WriteLuminanceEffect(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.EmphasisInfo value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Bold != null)
                {
                    writer.WritePropertyName("bright");
                    WriteNullableChartText(writer, value.Bold);
                }
                if(value.Italic != null)
                {
                    writer.WritePropertyName("contrast");
                    WriteNullableChartText(writer, value.Italic);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a FontSize as an object with an optional "thresh" from Value, through
        /// WriteNullableChartText; WriteBlip places it under "biLevel".
        /// </summary>
        private static void WriteBiLevelEffect(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.FontSize value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Value != null)
                {
                    writer.WritePropertyName("thresh");
                    WriteNullableChartText(writer, value.Value);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a DataPoint. Fill gives "pos" through the text helper, and then up to six color
        /// keys follow: Border as "scrgbClr", Shadow as "srgbClr", Glow as "hslClr", Reflection as
        /// "sysClr", Bevel as "schemeClr" and ThreeD as "prstClr". The code does not limit a stop
        /// to one color, so each non-null color member is written in that order.
        /// </summary>
        private static void WriteGradientStop(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Fill != null)
                {
                    writer.WritePropertyName("pos");
                    WriteNullableChartText(writer, value.Fill);
                }
                if(value.Border != null)
                {
                    writer.WritePropertyName("scrgbClr");
                    WriteRgbColorModel(writer, value.Border);
                }
                if(value.Shadow != null)
                {
                    writer.WritePropertyName("srgbClr");
                    WriteSrgbColor(writer, value.Shadow);
                }
                if(value.Glow != null)
                {
                    writer.WritePropertyName("hslClr");
                    WriteHslColor(writer, value.Glow);
                }
                if(value.Reflection != null)
                {
                    writer.WritePropertyName("sysClr");
                    WriteSysColor(writer, value.Reflection);
                }
                if(value.Bevel != null)
                {
                    writer.WritePropertyName("schemeClr");
                    WriteSchemeColor(writer, value.Bevel);
                }
                if(value.ThreeD != null)
                {
                    writer.WritePropertyName("prstClr");
                    WritePresetColor(writer, value.ThreeD);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ValueCollection2 as an object with an optional "gs" key whose value
        /// WriteShapeConnectionList produces from Items; WriteGradientFill places this object under
        /// "gsLst".
        /// </summary>
        private static void WriteGradientStopList(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ValueCollection2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Items != null)
                {
                    writer.WritePropertyName("gs");
                    WriteShapeConnectionList(writer, value.Items);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a FormatOptions as a rectangle with Body as "l", Outline as "t", Effects as "r"
        /// and Background as "b", all through WriteNullableChartText. Sides whose member is null
        /// are left out rather than written as zero. For example, Body and Background set gives
        /// {"l": ..., "b": ...}.
        /// </summary>
        private static void WriteRelativeRect(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.FormatOptions value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Body != null)
                {
                    writer.WritePropertyName("l");
                    WriteNullableChartText(writer, value.Body);
                }
                if(value.Outline != null)
                {
                    writer.WritePropertyName("t");
                    WriteNullableChartText(writer, value.Outline);
                }
                if(value.Effects != null)
                {
                    writer.WritePropertyName("r");
                    WriteNullableChartText(writer, value.Effects);
                }
                if(value.Background != null)
                {
                    writer.WritePropertyName("b");
                    WriteNullableChartText(writer, value.Background);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a SeriesHolder2. Title gives the string "flip" and Formula the string
        /// "rotWithShape"; Values gives "gsLst", Format gives "tileRect", Content gives "lin" and
        /// Image gives "path". "lin" and "path" are not treated as alternatives, so both are
        /// written when both members are set.
        /// </summary>
        private static void WriteGradientFill(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesHolder2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Title != null)
                {
                    writer.WritePropertyName("flip");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }
                if(value.Formula != null)
                {
                    writer.WritePropertyName("rotWithShape");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Formula));
                }
                if(value.Values != null)
                {
                    writer.WritePropertyName("gsLst");
                    WriteGradientStopList(writer, value.Values);
                }
                if(value.Format != null)
                {
                    writer.WritePropertyName("tileRect");
                    WriteRelativeRect(writer, value.Format);
                }
                if(value.Content != null)
                {
                    writer.WritePropertyName("lin");
                    WriteLinearGradient(writer, value.Content);
                }
                if(value.Image != null)
                {
                    // The nested writer also emits its own "path" key, so a path gradient comes
                    // out as {"path": {"path": ..., "fillToRect": ...}}; the outer key holds the
                    // object and the inner one holds the converted Source string.
                    writer.WritePropertyName("path");
                    WritePathGradient(writer, value.Image);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes an ImageData with Source as the string "path" and Options as the rectangle
        /// "fillToRect", in that order.
        /// </summary>
        private static void WritePathGradient(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Source != null)
                {
                    writer.WritePropertyName("path");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Source));
                }
                if(value.Options != null)
                {
                    writer.WritePropertyName("fillToRect");
                    WriteRelativeRect(writer, value.Options);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ContentBlock with Color as "ang" through WriteNullableChartValue and Text as
        /// the converted string "scaled". For example, only Color set gives {"ang": ...}.
        /// </summary>
        private static void WriteLinearGradient(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ContentBlock value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Color != null)
                {
                    writer.WritePropertyName("ang");
                    WriteNullableChartValue(writer, value.Color);
                }
                if(value.Text != null)
                {
                    writer.WritePropertyName("scaled");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes an OptionItem with Name as the string "uri", Value as "cameraTool" through
        /// WriteCameraCellRange and Detail as "compatExt" through WriteShapeIdRef. Both nested keys
        /// are written when both members are set, each after "uri" if present.
        /// </summary>
        private static void WriteExtensionEntry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Name != null)
                {
                    writer.WritePropertyName("uri");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }
                if(value.Value != null)
                {
                    writer.WritePropertyName("cameraTool");
                    WriteCameraCellRange(writer, value.Value);
                }
                if(value.Detail != null)
                {
                    writer.WritePropertyName("compatExt");
                    WriteShapeIdRef(writer, value.Detail);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes an OptionGroup as an object with an optional "ext" key, whose value
        /// WriteDrawingEffect produces from List. Six writers in this file use it for their
        /// "extLst" key, so changing it changes the extension output of run properties, blips,
        /// plot-area layouts, manual layouts, shape properties and outlines together.
        /// </summary>
        private static void WriteExtensionList(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.List != null)
                {
                    writer.WritePropertyName("ext");
                    WriteDrawingEffect(writer, value.List);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a LabelText2 as an object with an optional "typeface" string from Text. It is
        /// shared by the "latin", "ea", "cs" and "sym" keys of WriteRunProperties.
        /// </summary>
        private static void WriteTypeface(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LabelText2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Text != null)
                {
                    writer.WritePropertyName("typeface");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a chart-namespace TrendLineGroup with TrendLine under "manualLayout" through
        /// WriteManualLayout, then Extensions under "extLst". A group with both members null still
        /// yields {} rather than null.
        /// </summary>
        private static void WritePlotAreaLayout(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineGroup value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.TrendLine != null)
                {
                    writer.WritePropertyName("manualLayout");
                    WriteManualLayout(writer, value.TrendLine);
                }
                if(value.Extensions != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, value.Extensions);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a TrendLineSettings. Formula gives "layoutTarget"; Name, Caption, Unit and Note
        /// give "xMode", "yMode", "wMode" and "hMode"; MarkerStart, MarkerEnd, MarkerMid and
        /// MarkerTail give "x", "y", "w" and "h"; Extensions gives "extLst" last. For example, Name
        /// and MarkerStart set gives {"xMode": {"val": ...}, "x": {"val": ...}}.
        /// </summary>
        private static void WriteManualLayout(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.TrendLineSettings value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Formula != null)
                {
                    writer.WritePropertyName("layoutTarget");
                    WriteLayoutTarget(writer, value.Formula);
                }
                if(value.Name != null)
                {
                    writer.WritePropertyName("xMode");
                    // All four mode keys share WriteLayoutMode and all four coordinate keys share
                    // WriteLayoutCoordinate, so each mode comes out as a "val" string and each
                    // coordinate as a "val" number.
                    WriteLayoutMode(writer, value.Name);
                }
                if(value.Caption != null)
                {
                    writer.WritePropertyName("yMode");
                    WriteLayoutMode(writer, value.Caption);
                }
                if(value.Unit != null)
                {
                    writer.WritePropertyName("wMode");
                    WriteLayoutMode(writer, value.Unit);
                }
                if(value.Note != null)
                {
                    writer.WritePropertyName("hMode");
                    WriteLayoutMode(writer, value.Note);
                }
                if(value.MarkerStart != null)
                {
                    writer.WritePropertyName("x");
                    WriteLayoutCoordinate(writer, value.MarkerStart);
                }
                if(value.MarkerEnd != null)
                {
                    writer.WritePropertyName("y");
                    WriteLayoutCoordinate(writer, value.MarkerEnd);
                }
                if(value.MarkerMid != null)
                {
                    writer.WritePropertyName("w");
                    WriteLayoutCoordinate(writer, value.MarkerMid);
                }
                if(value.MarkerTail != null)
                {
                    writer.WritePropertyName("h");
                    WriteLayoutCoordinate(writer, value.MarkerTail);
                }
                if(value.Extensions != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, value.Extensions);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a FormulaText as an object with an optional "val" string from Text. This gives
        /// the same JSON shape as WriteLayoutMode and WritePresetDash, though the model types
        /// differ.
        /// </summary>
        private static void WriteLayoutTarget(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.FormulaText value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Text != null)
                {
                    writer.WritePropertyName("val");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Text));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ValueText as an object with an optional "val" string from Value; a non-null
        /// ValueText with a null Value yields {}.
        /// </summary>
        private static void WriteLayoutMode(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ValueText value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Value != null)
                {
                    writer.WritePropertyName("val");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a MarkerHolder as an object with an optional "val" from Symbol. This is the one
        /// place in this file that uses WriteNullableChartNumber rather than the value or text
        /// helpers.
        /// </summary>
        private static void WriteLayoutCoordinate(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.MarkerHolder value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Symbol != null)
                {
                    writer.WritePropertyName("val");
                    WriteNullableChartNumber(writer, value.Symbol);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a chart-namespace ChartPartSet with Primary as "xfrm", Secondary as "prstGeom"
        /// and Tertiary as "ln". These use the same three writers, in the same order, as the first
        /// three keys of WriteShapeProperties, so the two produce matching fragments for those
        /// keys.
        /// </summary>
        private static void WriteChartShapeProps(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartPartSet value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Primary != null)
                {
                    writer.WritePropertyName("xfrm");
                    WriteTransform2D(writer, value.Primary);
                }
                if(value.Secondary != null)
                {
                    writer.WritePropertyName("prstGeom");
                    WritePresetGeometry(writer, value.Secondary);
                }
                if(value.Tertiary != null)
                {
                    writer.WritePropertyName("ln");
                    WriteOutlineFull(writer, value.Tertiary);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ShapeStyleSet with up to sixteen keys in this order: "xfrm", "prstGeom", "ln",
        /// "extLst", the six fill keys, "bwMode", "scene3d", "sp3d", "effectLst", "effectDag" and
        /// "custGeom". The member names do not follow the keys (Fill gives "xfrm", Font gives
        /// "prstGeom", Hyperlink gives "custGeom"), so the pairings in the code define the mapping.
        /// Nothing here prevents "prstGeom" and "custGeom", or several fills, from appearing
        /// together.
        /// </summary>
        private static void WriteShapeProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Fill != null)
                {
                    writer.WritePropertyName("xfrm");
                    WriteTransform2D(writer, value.Fill);
                }
                if(value.Font != null)
                {
                    writer.WritePropertyName("prstGeom");
                    WritePresetGeometry(writer, value.Font);
                }
                if(value.Border != null)
                {
                    writer.WritePropertyName("ln");
                    WriteOutlineFull(writer, value.Border);
                }
                if(value.Gradient != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, value.Gradient);
                }
                if(value.LineStyle != null)
                {
                    writer.WritePropertyName("noFill");
                    WriteEmptyOptions(writer, value.LineStyle);
                }
                if(value.LineDash != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteColorChoice(writer, value.LineDash);
                }
                if(value.TextSpacing != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, value.TextSpacing);
                }
                if(value.TextBody != null)
                {
                    writer.WritePropertyName("blipFill");
                    WriteBlipFill(writer, value.TextBody);
                }
                if(value.TextBorder != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, value.TextBorder);
                }
                if(value.TextShadow != null)
                {
                    writer.WritePropertyName("grpFill");
                    WriteGroupFill(writer, value.TextShadow);
                }
                if(value.Name != null)
                {
                    // Of the sixteen keys, "bwMode" is the only one written as a plain converted
                    // string; the rest come from nested writers.
                    writer.WritePropertyName("bwMode");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
                }
                if(value.CellFormat != null)
                {
                    writer.WritePropertyName("scene3d");
                    WriteScene3D(writer, value.CellFormat);
                }
                if(value.CellBorder != null)
                {
                    writer.WritePropertyName("sp3d");
                    WriteShape3DProperties(writer, value.CellBorder);
                }
                if(value.Alignment != null)
                {
                    writer.WritePropertyName("effectLst");
                    WriteEffectContainer(writer, value.Alignment);
                }
                if(value.Lock != null)
                {
                    writer.WritePropertyName("effectDag");
                    WriteDrawingGeometry(writer, value.Lock);
                }
                if(value.Hyperlink != null)
                {
                    writer.WritePropertyName("custGeom");
                    WriteCustomGeometry(writer, value.Hyperlink);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a chart-namespace ChartSeriesData as a line description. Source gives "w" through
        /// the value helper; Title, Subtitle and Caption give the strings "cap", "cmpd" and "algn";
        /// LeadingBounds and TrailingBounds give "headEnd" and "tailEnd" through WriteArrowEnd.
        /// These six keys, helpers and their order match the start of WriteOutlineFull, but this
        /// writer emits no fill, dash, join or extension keys.
        /// </summary>
        private static void WriteLineProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Chart.ChartSeriesData value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Source != null)
                {
                    writer.WritePropertyName("w");
                    WriteNullableChartValue(writer, value.Source);
                }
                if(value.Title != null)
                {
                    writer.WritePropertyName("cap");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }
                if(value.Subtitle != null)
                {
                    writer.WritePropertyName("cmpd");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Subtitle));
                }
                if(value.Caption != null)
                {
                    writer.WritePropertyName("algn");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
                }
                if(value.LeadingBounds != null)
                {
                    writer.WritePropertyName("headEnd");
                    WriteArrowEnd(writer, value.LeadingBounds);
                }
                if(value.TrailingBounds != null)
                {
                    writer.WritePropertyName("tailEnd");
                    WriteArrowEnd(writer, value.TrailingBounds);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a LayoutContent with Marker as "noFill", Parts as "solidFill", Series as
        /// "gradFill" and Sides as "pattFill". Unlike the other fill writers here, it has no
        /// "blipFill" or "grpFill" key, and it writes every non-null member.
        /// </summary>
        private static void WriteFillChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutContent value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Marker != null)
                {
                    writer.WritePropertyName("noFill");
                    WriteEmptyOptions(writer, value.Marker);
                }
                if(value.Parts != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteColorChoice(writer, value.Parts);
                }
                if(value.Series != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, value.Series);
                }
                if(value.Sides != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, value.Sides);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a DualLayout with Primary as "prstDash" through WritePresetDash and Secondary as
        /// "custDash" through WriteCustomDash; both keys appear if both are set.
        /// </summary>
        private static void WriteDashChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DualLayout value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Primary != null)
                {
                    writer.WritePropertyName("prstDash");
                    WritePresetDash(writer, value.Primary);
                }
                if(value.Secondary != null)
                {
                    writer.WritePropertyName("custDash");
                    WriteCustomDash(writer, value.Secondary);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ShapeFormat3 with Fill as "round", Line as "bevel" and Effect as "miter". The
        /// first two are presence-only empty objects and the third may carry "lim".
        /// </summary>
        private static void WriteJoinChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat3 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Fill != null)
                {
                    writer.WritePropertyName("round");
                    WriteRoundJoin(writer, value.Fill);
                }
                if(value.Line != null)
                {
                    writer.WritePropertyName("bevel");
                    WriteBevelJoin(writer, value.Line);
                }
                if(value.Effect != null)
                {
                    writer.WritePropertyName("miter");
                    WriteMiterJoin(writer, value.Effect);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ShapeProperties3 as a full outline with up to sixteen keys: "w", "cap", "cmpd",
        /// "algn", "headEnd", "tailEnd", "noFill", "extLst", "solidFill", "gradFill", "pattFill",
        /// "prstDash", "custDash", "round", "bevel" and "miter". It is the "ln" value for run
        /// properties, chart shape properties and shape properties. There is no "blipFill" or
        /// "grpFill" key here, and fill, dash and join members are all written whenever they are
        /// non-null.
        /// </summary>
        private static void WriteOutlineFull(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties3 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Color != null)
                {
                    writer.WritePropertyName("w");
                    // "w" goes through WriteNullableChartValue here, while the "w" inside an arrow
                    // end is a converted string, so the same key name carries different token
                    // forms at the two levels.
                    WriteNullableChartValue(writer, value.Color);
                }
                if(value.Title != null)
                {
                    writer.WritePropertyName("cap");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Title));
                }
                if(value.Description != null)
                {
                    writer.WritePropertyName("cmpd");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Description));
                }
                if(value.Alias != null)
                {
                    writer.WritePropertyName("algn");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Alias));
                }
                if(value.PrimaryText != null)
                {
                    writer.WritePropertyName("headEnd");
                    WriteArrowEnd(writer, value.PrimaryText);
                }
                if(value.SecondaryText != null)
                {
                    writer.WritePropertyName("tailEnd");
                    WriteArrowEnd(writer, value.SecondaryText);
                }
                if(value.PathStyle != null)
                {
                    writer.WritePropertyName("noFill");
                    // "extLst" is written between "noFill" and "solidFill", so in the output text
                    // the extension list sits inside the run of fill keys; reordering these blocks
                    // changes the text but not the key set.
                    WriteEmptyOptions(writer, value.PathStyle);
                }
                if(value.Nodes != null)
                {
                    writer.WritePropertyName("extLst");
                    WriteExtensionList(writer, value.Nodes);
                }
                if(value.FontStyle != null)
                {
                    writer.WritePropertyName("solidFill");
                    WriteColorChoice(writer, value.FontStyle);
                }
                if(value.MarkerStyle != null)
                {
                    writer.WritePropertyName("gradFill");
                    WriteGradientFill(writer, value.MarkerStyle);
                }
                if(value.TextBody != null)
                {
                    writer.WritePropertyName("pattFill");
                    WritePatternFill(writer, value.TextBody);
                }
                if(value.ShapeName != null)
                {
                    writer.WritePropertyName("prstDash");
                    WritePresetDash(writer, value.ShapeName);
                }
                if(value.SeriesList != null)
                {
                    writer.WritePropertyName("custDash");
                    WriteCustomDash(writer, value.SeriesList);
                }
                // The join keys reuse the writers behind WriteJoinChoice, but they are written
                // directly into this object instead of inside a separate join object.
                if(value.Fill != null)
                {
                    writer.WritePropertyName("round");
                    WriteRoundJoin(writer, value.Fill);
                }
                if(value.Line != null)
                {
                    writer.WritePropertyName("bevel");
                    WriteBevelJoin(writer, value.Line);
                }
                if(value.Effect != null)
                {
                    writer.WritePropertyName("miter");
                    WriteMiterJoin(writer, value.Effect);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a ShapeName as an object with an optional "val" string from Value; both
        /// WriteDashChoice and WriteOutlineFull use it for "prstDash".
        /// </summary>
        private static void WritePresetDash(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Value != null)
                {
                    writer.WritePropertyName("val");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Value));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a DataRange with Minimum as "d" and Maximum as "sp", both through
        /// WriteNullableChartText. For example, only Maximum set gives {"sp": ...}, with no "d"
        /// key.
        /// </summary>
        private static void WriteDashSpace(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Minimum != null)
                {
                    writer.WritePropertyName("d");
                    WriteNullableChartText(writer, value.Minimum);
                }
                if(value.Maximum != null)
                {
                    writer.WritePropertyName("sp");
                    WriteNullableChartText(writer, value.Maximum);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a SeriesList as an object with an optional "ds" key, whose value
        /// WriteFillStopList produces from Items.
        /// </summary>
        private static void WriteCustomDash(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Items != null)
                {
                    writer.WritePropertyName("ds");
                    WriteFillStopList(writer, value.Items);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a FillData2 as {} when present and null when absent, so a round join carries only
        /// its presence.
        /// </summary>
        private static void WriteRoundJoin(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a LineData2 as {} when present and null when absent; like the round join, it
        /// records only that the bevel option exists.
        /// </summary>
        private static void WriteBevelJoin(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes an EffectData as an object with an optional "lim" from Color, through
        /// WriteNullableChartText; it is the only join writer here that can carry a value.
        /// </summary>
        private static void WriteMiterJoin(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Color != null)
                {
                    writer.WritePropertyName("lim");
                    WriteNullableChartText(writer, value.Color);
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a TextStyle3 as an arrow end, with FontName as "type", FontSize as "w" and
        /// FontColor as "len". All three are converted strings rather than numbers, and any null
        /// member is left out. For example, only FontName set gives {"type": ...}.
        /// </summary>
        private static void WriteArrowEnd(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.FontName != null)
                {
                    writer.WritePropertyName("type");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FontName));
                }
                if(value.FontSize != null)
                {
                    writer.WritePropertyName("w");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FontSize));
                }
                if(value.FontColor != null)
                {
                    writer.WritePropertyName("len");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.FontColor));
                }
                writer.WriteEndObject();
            }
        }
        /// <summary>
        /// Writes a LegendEntry with Caption as the converted string "prst" and Items as "avLst"
        /// through WriteGuideList. A non-null entry with both members null still yields {}, so the
        /// "prstGeom" key in its parent stays present.
        /// </summary>
        private static void WritePresetGeometry(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry value)
        {
            if(value == null)
            {
                writer.WriteNull();
            }
            else
            {
                writer.WriteStartObject();
                if(value.Caption != null)
                {
                    writer.WritePropertyName("prst");
                    writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
                }
                if(value.Items != null)
                {
                    writer.WritePropertyName("avLst");
                    WriteGuideList(writer, value.Items);
                }
                writer.WriteEndObject();
            }
        }
    }
}
