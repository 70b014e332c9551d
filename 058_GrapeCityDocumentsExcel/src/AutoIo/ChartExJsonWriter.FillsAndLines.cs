/*
 * Turns chart and drawing formatting models into nested JSON through a Newtonsoft JsonWriter, as
 * one part of the ChartExJsonWriter partial class. Each static method takes one model object and
 * writes JSON null if it is null. Otherwise it opens an object, writes each non-null member under
 * a fixed short key in the order of its if blocks, and closes the object. Nested members go to the
 * matching method here, so a single call such as WriteShapeProperties descends through the line,
 * fill, color and geometry writers, all of which advance the same shared writer. String members
 * pass through the XML-entity ConvertBack first, and number-like members go through
 * WriteOptionalNumberOrText or its B variant, with the helper fixed per key.
 */
using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
partial class ChartExJsonWriter
{

/// <summary>
/// Writes a text-run property object. Keys follow the order of the if blocks, not the model's
/// member order, so a run with only Caption and Footer set comes out as {"b":...,"cs":{...}}. The
/// fill keys at the end, noFill through grpFill, are each tested on their own, so every fill that
/// is set is written; the method does not pick one.
/// </summary>
private static void WriteTextCharacterProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDetails value)
{
// Every call in this file checks the member before writing its property name, so this branch runs
// only when a caller passes null directly. Writing null still gives any pending property name a
// value, which keeps the JSON well formed.
if(value == null)
{
writer.WriteNull();
}
else
{
// Newtonsoft's JsonWriter throws if two property names are written in a row without a value
// between them, so each block below writes its name and then exactly one value or nested object.
writer.WriteStartObject();
if(value.Title != null)
{
writer.WritePropertyName("lang");
// The stored text is XML-escaped. ConvertBack undoes that before writing, so "&amp;" goes out as
// "&". Newtonsoft then applies its own JSON escaping to the result.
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
// sz uses the plain WriteOptionalNumberOrText while baseline further down uses the B variant; each
// key keeps the same helper throughout this file.
WriteOptionalNumberOrText(writer, value.Anchor);
}
if(value.Caption != null)
{
writer.WritePropertyName("b");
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
WriteOptionalNumberOrTextB(writer, value.Format);
}
if(value.Layout != null)
{
writer.WritePropertyName("ln");
// ln reuses the full line writer, so a text run's outline gets the same flattened key set as a
// shape's line.
WriteLineProperties(writer, value.Layout);
}
if(value.Label != null)
{
writer.WritePropertyName("latin");
// latin, ea, cs and sym all go through WriteTextFont, which writes only a typeface string.
WriteTextFont(writer, value.Label);
}
if(value.Subtitle != null)
{
writer.WritePropertyName("ea");
WriteTextFont(writer, value.Subtitle);
}
if(value.Footer != null)
{
writer.WritePropertyName("cs");
WriteTextFont(writer, value.Footer);
}
if(value.Remark != null)
{
writer.WritePropertyName("sym");
WriteTextFont(writer, value.Remark);
}
if(value.Reference != null)
{
writer.WritePropertyName("rtl");
// rtl goes through WriteValElement rather than being written as a bare string like b, i, u and
// strike.
WriteValElement(writer, value.Reference);
}
if(value.OptionSet != null)
{
writer.WritePropertyName("extLst");
WriteExtensionList(writer, value.OptionSet);
}
if(value.Paragraph != null)
{
writer.WritePropertyName("noFill");
WriteNoFill(writer, value.Paragraph);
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
// The object is closed even when no member was set, which yields {} rather than leaving the writer
// inside an open object.
writer.WriteEndObject();
}
}

/// <summary>
/// Writes {"typeface":...} with the unescaped Text, or {} when Text is null, so a font entry with
/// no face still shows up as present.
/// </summary>
private static void WriteTextFont(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LabelText2 value)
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
/// Wraps a formula or value reference under txData only; WriteChartExTextContent writes the same
/// key and can add rich beside it.
/// </summary>
private static void WriteTextDataHolder(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataHolder value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Data != null)
{
writer.WritePropertyName("txData");
WriteFormulaValueRef(writer, value.Data);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Holds only the rich text body, which WriteTextBody writes.
/// </summary>
private static void WriteRichTextHolder(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.FormatHolder value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Format != null)
{
writer.WritePropertyName("rich");
WriteTextBody(writer, value.Format);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Data and Format are independent. When both are set, the single object carries txData first and
/// rich second, for example {"txData":{...},"rich":{...}}.
/// </summary>
private static void WriteChartExTextContent(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataFormatPair value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Data != null)
{
writer.WritePropertyName("txData");
WriteFormulaValueRef(writer, value.Data);
}
if(value.Format != null)
{
writer.WritePropertyName("rich");
WriteTextBody(writer, value.Format);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes xfrm, prstGeom and ln for a ChartEx part. These are the first three keys
/// WriteShapeProperties writes, in the same order, so the two outputs begin alike for equal values.
/// </summary>
private static void WriteChartShapeProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartSet value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Layout != null)
{
writer.WritePropertyName("xfrm");
WriteTransform2D(writer, value.Layout);
}
if(value.Palette != null)
{
writer.WritePropertyName("prstGeom");
WritePresetGeometry(writer, value.Palette);
}
if(value.Theme != null)
{
writer.WritePropertyName("ln");
WriteLineProperties(writer, value.Theme);
}
writer.WriteEndObject();
}
}

/// <summary>
/// The broadest writer here. It covers transform, preset geometry, line, extension list, the six
/// fill keys, bwMode, 3D scene and shape, effect list, effectDag and custom geometry. Member names
/// do not match keys (Fill feeds xfrm, Font feeds prstGeom, Hyperlink feeds custGeom), so when a
/// member is added or moved, follow the mapping in these blocks rather than the names.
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
WriteLineProperties(writer, value.Border);
}
if(value.Gradient != null)
{
writer.WritePropertyName("extLst");
WriteExtensionList(writer, value.Gradient);
}
if(value.LineStyle != null)
{
writer.WritePropertyName("noFill");
WriteNoFill(writer, value.LineStyle);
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
writer.WritePropertyName("bwMode");
// bwMode is a plain string and is unescaped like the other strings.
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
Write3DProperties(writer, value.CellBorder);
}
if(value.Alignment != null)
{
writer.WritePropertyName("effectLst");
WriteEffectList(writer, value.Alignment);
}
if(value.Lock != null)
{
writer.WritePropertyName("effectDag");
// effectDag is written with WriteDrawingFillChoice, the writer this class pairs with that key.
WriteDrawingFillChoice(writer, value.Lock);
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
/// Writes a line's width, cap, compound, alignment and two line-end keys. WriteLineProperties
/// starts with the same six keys in the same order. headEnd and tailEnd share WriteLineEnd, so both
/// ends have identical shapes.
/// </summary>
private static void WriteLineBaseProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo value)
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
// Line width w goes through the numeric helper, while the w inside a line end is written as a
// plain string.
WriteOptionalNumberOrText(writer, value.Source);
}
if(value.Name != null)
{
writer.WritePropertyName("cap");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
}
if(value.Label != null)
{
writer.WritePropertyName("cmpd");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
}
if(value.Caption != null)
{
writer.WritePropertyName("algn");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
}
if(value.Fill != null)
{
writer.WritePropertyName("headEnd");
WriteLineEnd(writer, value.Fill);
}
if(value.Outline != null)
{
writer.WritePropertyName("tailEnd");
WriteLineEnd(writer, value.Outline);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes only the four line-fill keys noFill, solidFill, gradFill and pattFill; blipFill and
/// grpFill, which the shape and text writers include, are not among them.
/// </summary>
private static void WriteLineFillProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutContent value)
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
WriteNoFill(writer, value.Marker);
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
/// prstDash and custDash are tested separately, so an object holding both writes both keys.
/// </summary>
private static void WriteLineDashProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DualLayout value)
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
/// round and bevel carry no members and come out as {}; only miter carries a value.
/// </summary>
private static void WriteLineJoinProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat3 value)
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
/// Writes one line object whose keys are the union of the base, fill, dash and join writers above
/// plus extLst, flattened into one level instead of nested. For example, a model with Color,
/// FontStyle and Effect set yields {"w":...,"solidFill":{...},"miter":{...}}, with keys in block
/// order whatever order the members were set in.
/// </summary>
private static void WriteLineProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties3 value)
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
WriteOptionalNumberOrText(writer, value.Color);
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
WriteLineEnd(writer, value.PrimaryText);
}
if(value.SecondaryText != null)
{
writer.WritePropertyName("tailEnd");
WriteLineEnd(writer, value.SecondaryText);
}
if(value.Nodes != null)
{
writer.WritePropertyName("extLst");
WriteExtensionList(writer, value.Nodes);
}
if(value.PathStyle != null)
{
writer.WritePropertyName("noFill");
WriteNoFill(writer, value.PathStyle);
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
/// tx and ty go through the plain numeric helper, while sx and sy use the B variant; flip and algn
/// are unescaped strings.
/// </summary>
private static void WriteTileInfo(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties2 value)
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
WriteOptionalNumberOrText(writer, value.Primary);
}
if(value.Secondary != null)
{
writer.WritePropertyName("ty");
WriteOptionalNumberOrText(writer, value.Secondary);
}
if(value.Fill != null)
{
writer.WritePropertyName("sx");
WriteOptionalNumberOrTextB(writer, value.Fill);
}
if(value.Stroke != null)
{
writer.WritePropertyName("sy");
WriteOptionalNumberOrTextB(writer, value.Stroke);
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
/// Writes pos and then the same six color keys, in the same order, as WriteColorChoice. pos comes
/// before any color key, and each color key is written whenever its member is set.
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
// pos uses the B helper, the same one used for the rect edges and the luminance values.
WriteOptionalNumberOrTextB(writer, value.Fill);
}
if(value.Border != null)
{
writer.WritePropertyName("scrgbClr");
WriteScRgbColor(writer, value.Border);
}
if(value.Shadow != null)
{
writer.WritePropertyName("srgbClr");
WriteSrgbColor(writer, value.Shadow);
}
if(value.Glow != null)
{
writer.WritePropertyName("hslClr");
WriteHslColorModifiers(writer, value.Glow);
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
/// Writes a single unescaped cellRange string, or {} if Text is null.
/// </summary>
private static void WriteCameraTool(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionValue value)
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
/// Writes a single unescaped spid string, or {} if Text is null.
/// </summary>
private static void WriteCompatExtension(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionDetail value)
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
/// ang goes through the plain numeric helper, and scaled is written as a string, not a JSON
/// boolean.
/// </summary>
private static void WriteLinearShade(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ContentBlock value)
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
WriteOptionalNumberOrText(writer, value.Color);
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
/// path is a string, and fillToRect reuses the shared relative-rect writer.
/// </summary>
private static void WritePathShade(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData value)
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
/// The whole Items collection is passed to WriteDrawingGroupList under the single key gs; this
/// method does not iterate it.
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
WriteDrawingGroupList(writer, value.Items);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes {} for any non-null model because the element has no members here; its presence is all
/// that is recorded, and null still maps to JSON null.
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
/// bright and contrast both use the B helper, and each is omitted on its own when null.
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
WriteOptionalNumberOrTextB(writer, value.Bold);
}
if(value.Italic != null)
{
writer.WritePropertyName("contrast");
WriteOptionalNumberOrTextB(writer, value.Italic);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes the stretch element with only its fillRect rectangle.
/// </summary>
private static void WriteStretchInfo(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions value)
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
/// Shared by srcRect, fillRect, fillToRect and tileRect. Each edge is written only when set, always
/// through the B helper. With only Body and Background set the output is {"l":...,"b":...}, so t
/// and r are left out entirely rather than written as null.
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
WriteOptionalNumberOrTextB(writer, value.Body);
}
if(value.Outline != null)
{
writer.WritePropertyName("t");
WriteOptionalNumberOrTextB(writer, value.Outline);
}
if(value.Effects != null)
{
writer.WritePropertyName("r");
WriteOptionalNumberOrTextB(writer, value.Effects);
}
if(value.Background != null)
{
writer.WritePropertyName("b");
WriteOptionalNumberOrTextB(writer, value.Background);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes {} for a non-null model; group fill has no members to emit.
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
/// Writes dpi through the numeric helper, rotWithShape as a string, and then the image, source
/// rect, tile and stretch in that order. tile and stretch are tested separately, so both can
/// appear.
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
WriteOptionalNumberOrText(writer, value.Color);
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
WriteRelativeRect(writer, value.Options);
}
if(value.Shape != null)
{
writer.WritePropertyName("tile");
WriteTileInfo(writer, value.Shape);
}
if(value.Layout != null)
{
writer.WritePropertyName("stretch");
WriteStretchInfo(writer, value.Layout);
}
writer.WriteEndObject();
}
}

/// <summary>
/// r_ comes from WriteNullableIntList, and r:embed is a literal key that contains a colon and is
/// written as is. After cstate, the effects follow in the fixed order biLevel, duotone, grayscl,
/// lum, then extLst.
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
WriteDrawingLineChoice(writer, value.Spacing);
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
writer.WriteEndObject();
}
}

/// <summary>
/// Writes the Stops collection under c_ through WriteDrawingAnchorList, or {} when Stops is null.
/// </summary>
private static void WriteAnchorListHolder(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList value)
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
WriteDrawingAnchorList(writer, value.Stops);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes a single thresh value through the B helper.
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
WriteOptionalNumberOrTextB(writer, value.Value);
}
writer.WriteEndObject();
}
}

/// <summary>
/// flip and rotWithShape are strings; gsLst, tileRect, lin and path are nested objects. lin and
/// path are independent checks, so a model holding both writes both shade keys.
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
WriteLinearShade(writer, value.Content);
}
if(value.Image != null)
{
writer.WritePropertyName("path");
WritePathShade(writer, value.Image);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes one extension entry as uri followed by cameraTool and compatExt, each only when present.
/// An entry with both payloads writes both.
/// </summary>
private static void WriteOfficeArtExtension(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem value)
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
WriteCameraTool(writer, value.Value);
}
if(value.Detail != null)
{
writer.WritePropertyName("compatExt");
WriteCompatExtension(writer, value.Detail);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Passes the entry list under ext to WriteDrawingFrameChoice. extLst keys across this file all end
/// here.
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
WriteDrawingFrameChoice(writer, value.List);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes the preset dash name as {"val":...}, unescaped.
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
/// Writes a dash segment's d and sp through the B helper; each is omitted on its own when null.
/// </summary>
private static void WriteDashStop(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange value)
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
WriteOptionalNumberOrTextB(writer, value.Minimum);
}
if(value.Maximum != null)
{
writer.WritePropertyName("sp");
WriteOptionalNumberOrTextB(writer, value.Maximum);
}
writer.WriteEndObject();
}
}

/// <summary>
/// The Items list is written under ds by WriteDrawingLayerList.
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
WriteDrawingLayerList(writer, value.Items);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes {} for a non-null model; the round join has no members.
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
/// Writes {} for a non-null model; the bevel join has no members.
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
/// The join's only value, lim, comes from the Color member through the B helper.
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
WriteOptionalNumberOrTextB(writer, value.Color);
}
writer.WriteEndObject();
}
}

/// <summary>
/// All three keys are unescaped strings, including w and len, unlike the line width w, which goes
/// through a numeric helper.
/// </summary>
private static void WriteLineEnd(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 value)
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
/// prst is the preset name as a string; avLst holds the adjust-value guide list.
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
WriteGeometryGuideList(writer, value.Items);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes a guide's name and fmla strings, each unescaped and each omitted on its own when null.
/// </summary>
private static void WriteGeometryGuide(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.TagName != null)
{
writer.WritePropertyName("name");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TagName));
}
if(value.TagValue != null)
{
writer.WritePropertyName("fmla");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.TagValue));
}
writer.WriteEndObject();
}
}

/// <summary>
/// The Entries collection is handed whole to WriteDrawingPartList under gd.
/// </summary>
private static void WriteGeometryGuideList(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Entries != null)
{
writer.WritePropertyName("gd");
WriteDrawingPartList(writer, value.Entries);
}
writer.WriteEndObject();
}
}

/// <summary>
/// rot goes through the numeric helper, flipH and flipV are strings, and off and ext are nested
/// objects. With only Fill and Outline set the output is {"off":{...},"ext":{...}}.
/// </summary>
private static void WriteTransform2D(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAnchor2 value)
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
writer.WritePropertyName("rot");
WriteOptionalNumberOrText(writer, value.Color);
}
if(value.Id != null)
{
writer.WritePropertyName("flipH");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Id));
}
if(value.Label != null)
{
writer.WritePropertyName("flipV");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Label));
}
if(value.Fill != null)
{
writer.WritePropertyName("off");
WritePoint2D(writer, value.Fill);
}
if(value.Outline != null)
{
writer.WritePropertyName("ext");
WriteSize2D(writer, value.Outline);
}
writer.WriteEndObject();
}
}

/// <summary>
/// x and y both use the plain numeric helper, the same one Size2D uses for cx and cy.
/// </summary>
private static void WritePoint2D(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStops value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Start != null)
{
writer.WritePropertyName("x");
WriteOptionalNumberOrText(writer, value.Start);
}
if(value.End != null)
{
writer.WritePropertyName("y");
WriteOptionalNumberOrText(writer, value.End);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes cx and cy from the Low and High members through the plain numeric helper.
/// </summary>
private static void WriteSize2D(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ColorRange value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Low != null)
{
writer.WritePropertyName("cx");
WriteOptionalNumberOrText(writer, value.Low);
}
if(value.High != null)
{
writer.WritePropertyName("cy");
WriteOptionalNumberOrText(writer, value.High);
}
writer.WriteEndObject();
}
}

/// <summary>
/// Writes {} for a non-null model; noFill carries no members, and its key alone marks the choice.
/// </summary>
private static void WriteNoFill(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.EmptyMarker value)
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
/// prst is a string, and fgClr and bgClr both reuse WriteColorChoice, so each can hold any of the
/// six color kinds.
/// </summary>
private static void WritePatternFill(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.SidePair value)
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
writer.WritePropertyName("prst");
writer.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(value.Name));
}
if(value.Left != null)
{
writer.WritePropertyName("fgClr");
WriteColorChoice(writer, value.Left);
}
if(value.Right != null)
{
writer.WritePropertyName("bgClr");
WriteColorChoice(writer, value.Right);
}
writer.WriteEndObject();
}
}

/// <summary>
/// The six color keys are tested separately, so a model with more than one color set writes more
/// than one key in this order: scrgbClr, srgbClr, hslClr, sysClr, schemeClr, prstClr.
/// </summary>
private static void WriteColorChoice(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.Border != null)
{
writer.WritePropertyName("scrgbClr");
WriteScRgbColor(writer, value.Border);
}
if(value.Shadow != null)
{
writer.WritePropertyName("srgbClr");
WriteSrgbColor(writer, value.Shadow);
}
if(value.Glow != null)
{
writer.WritePropertyName("hslClr");
WriteHslColorModifiers(writer, value.Glow);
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
/// Writes r, g and b from XAxis, YAxis and ZAxis through the B helper; an unset channel is left out
/// rather than written as zero.
/// </summary>
private static void WriteRgbComponents(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisSet value)
{
if(value == null)
{
writer.WriteNull();
}
else
{
writer.WriteStartObject();
if(value.XAxis != null)
{
writer.WritePropertyName("r");
WriteOptionalNumberOrTextB(writer, value.XAxis);
}
if(value.YAxis != null)
{
writer.WritePropertyName("g");
WriteOptionalNumberOrTextB(writer, value.YAxis);
}
if(value.ZAxis != null)
{
writer.WritePropertyName("b");
WriteOptionalNumberOrTextB(writer, value.ZAxis);
}
writer.WriteEndObject();
}
}
}
}
