using System.Collections.Generic;
using GrapeCity.Documents.Excel;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
partial class ChartExJsonWriter
{

/// <summary>
/// Writes one text run's settings as a JSON object. The keys follow the markup's attribute and
/// element names, not the model's member names (for example Title becomes "lang" and Caption
/// becomes "b"). The key strings are the output contract, so renaming a member must not change a
/// key.
/// </summary>
private static void WriteTextCharacterProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeDetails b)
{
// A null argument still writes a JSON null. The caller has already written a property name, and a
// Newtonsoft JsonWriter rejects a second property name while the first still waits for a value.
// Every writer in this class follows this rule: exactly one token, either null or an object.
if(b == null)
{
a.WriteNull();
}
else
{
// Only members that are not null are written, so a key is left out rather than written as null.
// Keys come out in the order of the checks below.
a.WriteStartObject();
if(b.Title != null)
{
a.WritePropertyName("lang");
// The stored text is XML-escaped. ConvertBack undoes that before writing, so "&amp;" goes out as
// "&". Newtonsoft then applies its own JSON escaping to the result.
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Title));
}
if(b.Code != null)
{
a.WritePropertyName("altLang");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Code));
}
if(b.Anchor != null)
{
a.WritePropertyName("sz");
// Size and baseline go through different number-or-text helpers (sz here, baseline through the B
// variant). Each numeric key in this class keeps the helper it already uses.
WriteOptionalNumberOrText(a, b.Anchor);
}
if(b.Caption != null)
{
a.WritePropertyName("b");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Caption));
}
if(b.Alias != null)
{
a.WritePropertyName("i");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Alias));
}
if(b.Tag != null)
{
a.WritePropertyName("u");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Tag));
}
if(b.Source != null)
{
a.WritePropertyName("strike");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Source));
}
if(b.Format != null)
{
a.WritePropertyName("baseline");
WriteOptionalNumberOrTextB(a, b.Format);
}
if(b.Layout != null)
{
a.WritePropertyName("ln");
WriteLineProperties(a, b.Layout);
}
// The four font slots (latin, ea, cs, sym) share WriteTextFont, which writes only "typeface".
if(b.Label != null)
{
a.WritePropertyName("latin");
WriteTextFont(a, b.Label);
}
if(b.Subtitle != null)
{
a.WritePropertyName("ea");
WriteTextFont(a, b.Subtitle);
}
if(b.Footer != null)
{
a.WritePropertyName("cs");
WriteTextFont(a, b.Footer);
}
if(b.Remark != null)
{
a.WritePropertyName("sym");
WriteTextFont(a, b.Remark);
}
if(b.Reference != null)
{
a.WritePropertyName("rtl");
WriteValElement(a, b.Reference);
}
if(b.OptionSet != null)
{
a.WritePropertyName("extLst");
WriteExtensionList(a, b.OptionSet);
}
// The fill kinds are not treated as alternatives here. Every fill member that is not null is
// written, in the fixed order noFill, solidFill, gradFill, blipFill, pattFill, grpFill.
if(b.Paragraph != null)
{
a.WritePropertyName("noFill");
WriteNoFill(a, b.Paragraph);
}
if(b.TextFormat != null)
{
a.WritePropertyName("solidFill");
WriteColorChoice(a, b.TextFormat);
}
if(b.Bullet != null)
{
a.WritePropertyName("gradFill");
WriteGradientFill(a, b.Bullet);
}
if(b.Hyperlink != null)
{
a.WritePropertyName("blipFill");
WriteBlipFill(a, b.Hyperlink);
}
if(b.Comment != null)
{
a.WritePropertyName("pattFill");
WritePatternFill(a, b.Comment);
}
if(b.Revision != null)
{
a.WritePropertyName("grpFill");
WriteGroupFill(a, b.Revision);
}
a.WriteEndObject();
}
}

private static void WriteTextFont(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.LabelText2 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Text != null)
{
a.WritePropertyName("typeface");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Text));
}
a.WriteEndObject();
}
}

/// <summary>
/// Writes only "txData". A holder with no data becomes {}.
/// </summary>
private static void WriteTextDataHolder(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartDataHolder b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Data != null)
{
a.WritePropertyName("txData");
WriteFormulaValueRef(a, b.Data);
}
a.WriteEndObject();
}
}

/// <summary>
/// Writes only "rich". A holder with no body becomes {}.
/// </summary>
private static void WriteRichTextHolder(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.ChartEx.FormatHolder b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Format != null)
{
a.WritePropertyName("rich");
WriteTextBody(a, b.Format);
}
a.WriteEndObject();
}
}

/// <summary>
/// Combines the keys of WriteTextDataHolder and WriteRichTextHolder. When both members are set,
/// both keys are written.
/// </summary>
private static void WriteChartExTextContent(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataFormatPair b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Data != null)
{
a.WritePropertyName("txData");
WriteFormulaValueRef(a, b.Data);
}
if(b.Format != null)
{
a.WritePropertyName("rich");
WriteTextBody(a, b.Format);
}
a.WriteEndObject();
}
}

/// <summary>
/// The chart form writes only transform, preset geometry and outline. It has none of the fill, 3D
/// or effect keys that WriteShapeProperties writes.
/// </summary>
private static void WriteChartShapeProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartSet b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Layout != null)
{
a.WritePropertyName("xfrm");
WriteTransform2D(a, b.Layout);
}
if(b.Palette != null)
{
a.WritePropertyName("prstGeom");
WritePresetGeometry(a, b.Palette);
}
if(b.Theme != null)
{
a.WritePropertyName("ln");
WriteLineProperties(a, b.Theme);
}
a.WriteEndObject();
}
}

/// <summary>
/// Writes full shape properties: transform and geometry, outline, every fill present, then bwMode,
/// 3D, effects and custom geometry, in that order.
/// </summary>
private static void WriteShapeProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyleSet b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Fill != null)
{
a.WritePropertyName("xfrm");
WriteTransform2D(a, b.Fill);
}
if(b.Font != null)
{
a.WritePropertyName("prstGeom");
WritePresetGeometry(a, b.Font);
}
if(b.Border != null)
{
a.WritePropertyName("ln");
WriteLineProperties(a, b.Border);
}
if(b.Gradient != null)
{
a.WritePropertyName("extLst");
WriteExtensionList(a, b.Gradient);
}
if(b.LineStyle != null)
{
a.WritePropertyName("noFill");
WriteNoFill(a, b.LineStyle);
}
if(b.LineDash != null)
{
a.WritePropertyName("solidFill");
WriteColorChoice(a, b.LineDash);
}
if(b.TextSpacing != null)
{
a.WritePropertyName("gradFill");
WriteGradientFill(a, b.TextSpacing);
}
if(b.TextBody != null)
{
a.WritePropertyName("blipFill");
WriteBlipFill(a, b.TextBody);
}
if(b.TextBorder != null)
{
a.WritePropertyName("pattFill");
WritePatternFill(a, b.TextBorder);
}
if(b.TextShadow != null)
{
a.WritePropertyName("grpFill");
WriteGroupFill(a, b.TextShadow);
}
// bwMode is written as unescaped text, not as a number.
if(b.Name != null)
{
a.WritePropertyName("bwMode");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
}
if(b.CellFormat != null)
{
a.WritePropertyName("scene3d");
WriteScene3D(a, b.CellFormat);
}
if(b.CellBorder != null)
{
a.WritePropertyName("sp3d");
Write3DProperties(a, b.CellBorder);
}
if(b.Alignment != null)
{
a.WritePropertyName("effectLst");
WriteEffectList(a, b.Alignment);
}
if(b.Lock != null)
{
a.WritePropertyName("effectDag");
WriteDrawingFillChoice(a, b.Lock);
}
if(b.Hyperlink != null)
{
a.WritePropertyName("custGeom");
WriteCustomGeometry(a, b.Hyperlink);
}
a.WriteEndObject();
}
}

/// <summary>
/// Writes only the width, cap, compound, alignment and end keys. These keys and their helpers match
/// the first group in WriteLineProperties.
/// </summary>
private static void WriteLineBaseProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesInfo b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Source != null)
{
a.WritePropertyName("w");
WriteOptionalNumberOrText(a, b.Source);
}
if(b.Name != null)
{
a.WritePropertyName("cap");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
}
if(b.Label != null)
{
a.WritePropertyName("cmpd");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Label));
}
if(b.Caption != null)
{
a.WritePropertyName("algn");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Caption));
}
if(b.Fill != null)
{
a.WritePropertyName("headEnd");
WriteLineEnd(a, b.Fill);
}
if(b.Outline != null)
{
a.WritePropertyName("tailEnd");
WriteLineEnd(a, b.Outline);
}
a.WriteEndObject();
}
}

/// <summary>
/// Fills for a line. There is no blip or group fill in this set.
/// </summary>
private static void WriteLineFillProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutContent b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Marker != null)
{
a.WritePropertyName("noFill");
WriteNoFill(a, b.Marker);
}
if(b.Parts != null)
{
a.WritePropertyName("solidFill");
WriteColorChoice(a, b.Parts);
}
if(b.Series != null)
{
a.WritePropertyName("gradFill");
WriteGradientFill(a, b.Series);
}
if(b.Sides != null)
{
a.WritePropertyName("pattFill");
WritePatternFill(a, b.Sides);
}
a.WriteEndObject();
}
}

/// <summary>
/// Preset and custom dash are both written when both are set.
/// </summary>
private static void WriteLineDashProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.DualLayout b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Primary != null)
{
a.WritePropertyName("prstDash");
WritePresetDash(a, b.Primary);
}
if(b.Secondary != null)
{
a.WritePropertyName("custDash");
WriteCustomDash(a, b.Secondary);
}
a.WriteEndObject();
}
}

/// <summary>
/// Each join kind that is present is written. Only the miter join holds a value.
/// </summary>
private static void WriteLineJoinProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat3 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Fill != null)
{
a.WritePropertyName("round");
WriteRoundJoin(a, b.Fill);
}
if(b.Line != null)
{
a.WritePropertyName("bevel");
WriteBevelJoin(a, b.Line);
}
if(b.Effect != null)
{
a.WritePropertyName("miter");
WriteMiterJoin(a, b.Effect);
}
a.WriteEndObject();
}
}

/// <summary>
/// Writes line settings as one flat object. It holds the same keys as WriteLineBaseProperties,
/// WriteLineFillProperties, WriteLineDashProperties and WriteLineJoinProperties, in that group
/// order. A key added to one of those groups must be added here as well.
/// </summary>
private static void WriteLineProperties(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties3 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Color != null)
{
a.WritePropertyName("w");
WriteOptionalNumberOrText(a, b.Color);
}
if(b.Title != null)
{
a.WritePropertyName("cap");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Title));
}
if(b.Description != null)
{
a.WritePropertyName("cmpd");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Description));
}
if(b.Alias != null)
{
a.WritePropertyName("algn");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Alias));
}
if(b.PrimaryText != null)
{
a.WritePropertyName("headEnd");
WriteLineEnd(a, b.PrimaryText);
}
if(b.SecondaryText != null)
{
a.WritePropertyName("tailEnd");
WriteLineEnd(a, b.SecondaryText);
}
if(b.Nodes != null)
{
a.WritePropertyName("extLst");
WriteExtensionList(a, b.Nodes);
}
if(b.PathStyle != null)
{
a.WritePropertyName("noFill");
WriteNoFill(a, b.PathStyle);
}
if(b.FontStyle != null)
{
a.WritePropertyName("solidFill");
WriteColorChoice(a, b.FontStyle);
}
if(b.MarkerStyle != null)
{
a.WritePropertyName("gradFill");
WriteGradientFill(a, b.MarkerStyle);
}
if(b.TextBody != null)
{
a.WritePropertyName("pattFill");
WritePatternFill(a, b.TextBody);
}
if(b.ShapeName != null)
{
a.WritePropertyName("prstDash");
WritePresetDash(a, b.ShapeName);
}
if(b.SeriesList != null)
{
a.WritePropertyName("custDash");
WriteCustomDash(a, b.SeriesList);
}
if(b.Fill != null)
{
a.WritePropertyName("round");
WriteRoundJoin(a, b.Fill);
}
if(b.Line != null)
{
a.WritePropertyName("bevel");
WriteBevelJoin(a, b.Line);
}
if(b.Effect != null)
{
a.WritePropertyName("miter");
WriteMiterJoin(a, b.Effect);
}
a.WriteEndObject();
}
}

/// <summary>
/// Offsets use the plain helper and scales use the B helper. Flip and alignment are written as
/// text.
/// </summary>
private static void WriteTileInfo(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeProperties2 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Primary != null)
{
a.WritePropertyName("tx");
WriteOptionalNumberOrText(a, b.Primary);
}
if(b.Secondary != null)
{
a.WritePropertyName("ty");
WriteOptionalNumberOrText(a, b.Secondary);
}
if(b.Fill != null)
{
a.WritePropertyName("sx");
WriteOptionalNumberOrTextB(a, b.Fill);
}
if(b.Stroke != null)
{
a.WritePropertyName("sy");
WriteOptionalNumberOrTextB(a, b.Stroke);
}
if(b.Name != null)
{
a.WritePropertyName("flip");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
}
if(b.Description != null)
{
a.WritePropertyName("algn");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Description));
}
a.WriteEndObject();
}
}

/// <summary>
/// A gradient stop is a position plus colour keys. The colour keys, their helpers and their order
/// are the same as in WriteColorChoice, so the two methods must change together.
/// </summary>
private static void WriteGradientStop(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Fill != null)
{
a.WritePropertyName("pos");
WriteOptionalNumberOrTextB(a, b.Fill);
}
if(b.Border != null)
{
a.WritePropertyName("scrgbClr");
WriteScRgbColor(a, b.Border);
}
if(b.Shadow != null)
{
a.WritePropertyName("srgbClr");
WriteSrgbColor(a, b.Shadow);
}
if(b.Glow != null)
{
a.WritePropertyName("hslClr");
WriteHslColorModifiers(a, b.Glow);
}
if(b.Reflection != null)
{
a.WritePropertyName("sysClr");
WriteSysColor(a, b.Reflection);
}
if(b.Bevel != null)
{
a.WritePropertyName("schemeClr");
WriteSchemeColor(a, b.Bevel);
}
if(b.ThreeD != null)
{
a.WritePropertyName("prstClr");
WritePresetColor(a, b.ThreeD);
}
a.WriteEndObject();
}
}

private static void WriteCameraTool(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionValue b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Text != null)
{
a.WritePropertyName("cellRange");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Text));
}
a.WriteEndObject();
}
}

private static void WriteCompatExtension(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionDetail b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Text != null)
{
a.WritePropertyName("spid");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Text));
}
a.WriteEndObject();
}
}

/// <summary>
/// The angle uses the number helper. The scaled flag is written as text.
/// </summary>
private static void WriteLinearShade(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ContentBlock b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Color != null)
{
a.WritePropertyName("ang");
WriteOptionalNumberOrText(a, b.Color);
}
if(b.Text != null)
{
a.WritePropertyName("scaled");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Text));
}
a.WriteEndObject();
}
}

/// <summary>
/// The path kind is text. fillToRect reuses WriteRelativeRect.
/// </summary>
private static void WritePathShade(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ImageData b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Source != null)
{
a.WritePropertyName("path");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Source));
}
if(b.Options != null)
{
a.WritePropertyName("fillToRect");
WriteRelativeRect(a, b.Options);
}
a.WriteEndObject();
}
}

/// <summary>
/// All stops are written under one "gs" key.
/// </summary>
private static void WriteGradientStopList(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ValueCollection2 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Items != null)
{
a.WritePropertyName("gs");
WriteDrawingGroupList(a, b.Items);
}
a.WriteEndObject();
}
}

/// <summary>
/// Has no settings of its own; presence is written as {}.
/// </summary>
private static void WriteGrayscaleEffect(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.DecorationMarker b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
a.WriteEndObject();
}
}

/// <summary>
/// Brightness and contrast both use the B helper.
/// </summary>
private static void WriteLuminanceEffect(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.EmphasisInfo b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Bold != null)
{
a.WritePropertyName("bright");
WriteOptionalNumberOrTextB(a, b.Bold);
}
if(b.Italic != null)
{
a.WritePropertyName("contrast");
WriteOptionalNumberOrTextB(a, b.Italic);
}
a.WriteEndObject();
}
}

private static void WriteStretchInfo(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.LayoutOptions b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Options != null)
{
a.WritePropertyName("fillRect");
WriteRelativeRect(a, b.Options);
}
a.WriteEndObject();
}
}

/// <summary>
/// One rectangle writer serves srcRect, fillRect, fillToRect and tileRect, so a change here affects
/// all four. Each edge goes through the B number helper.
/// </summary>
private static void WriteRelativeRect(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.FormatOptions b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Body != null)
{
a.WritePropertyName("l");
WriteOptionalNumberOrTextB(a, b.Body);
}
if(b.Outline != null)
{
a.WritePropertyName("t");
WriteOptionalNumberOrTextB(a, b.Outline);
}
if(b.Effects != null)
{
a.WritePropertyName("r");
WriteOptionalNumberOrTextB(a, b.Effects);
}
if(b.Background != null)
{
// "b" means bottom here. The same key means bold in run settings and blue in WriteRgbComponents.
// Keys are unique only within one object.
a.WritePropertyName("b");
WriteOptionalNumberOrTextB(a, b.Background);
}
a.WriteEndObject();
}
}

/// <summary>
/// Like the other marker writers, this writes {} when the object exists. Because callers check for
/// null first, the key is absent, not {}, when the marker is missing.
/// </summary>
private static void WriteGroupFill(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderMarker b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
a.WriteEndObject();
}
}

private static void WriteBlipFill(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeRun b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Color != null)
{
a.WritePropertyName("dpi");
WriteOptionalNumberOrText(a, b.Color);
}
if(b.Text != null)
{
a.WritePropertyName("rotWithShape");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Text));
}
if(b.Style != null)
{
a.WritePropertyName("blip");
WriteBlip(a, b.Style);
}
if(b.Options != null)
{
a.WritePropertyName("srcRect");
WriteRelativeRect(a, b.Options);
}
if(b.Shape != null)
{
a.WritePropertyName("tile");
WriteTileInfo(a, b.Shape);
}
if(b.Layout != null)
{
a.WritePropertyName("stretch");
WriteStretchInfo(a, b.Layout);
}
a.WriteEndObject();
}
}

/// <summary>
/// Writes picture data. The keys "r_" and "r:embed" are written exactly as they stand, colon
/// included, which a JSON property name allows.
/// </summary>
private static void WriteBlip(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.FontSettings b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Sizes != null)
{
a.WritePropertyName("r_");
WriteNullableIntList(a, b.Sizes);
}
if(b.FamilyName != null)
{
a.WritePropertyName("r:embed");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.FamilyName));
}
if(b.StyleName != null)
{
a.WritePropertyName("cstate");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.StyleName));
}
if(b.Size != null)
{
a.WritePropertyName("biLevel");
WriteBiLevelEffect(a, b.Size);
}
if(b.Spacing != null)
{
a.WritePropertyName("duotone");
WriteDrawingLineChoice(a, b.Spacing);
}
if(b.Decoration != null)
{
a.WritePropertyName("grayscl");
WriteGrayscaleEffect(a, b.Decoration);
}
if(b.Emphasis != null)
{
a.WritePropertyName("lum");
WriteLuminanceEffect(a, b.Emphasis);
}
if(b.Theme != null)
{
a.WritePropertyName("extLst");
WriteExtensionList(a, b.Theme);
}
a.WriteEndObject();
}
}

private static void WriteAnchorListHolder(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.TabStopList b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Stops != null)
{
a.WritePropertyName("c_");
WriteDrawingAnchorList(a, b.Stops);
}
a.WriteEndObject();
}
}

private static void WriteBiLevelEffect(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.FontSize b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Value != null)
{
a.WritePropertyName("thresh");
WriteOptionalNumberOrTextB(a, b.Value);
}
a.WriteEndObject();
}
}

/// <summary>
/// Flip and rotWithShape are written as text. The stop list, tile rectangle and both shade forms
/// are each written if present.
/// </summary>
private static void WriteGradientFill(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesHolder2 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Title != null)
{
a.WritePropertyName("flip");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Title));
}
if(b.Formula != null)
{
a.WritePropertyName("rotWithShape");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Formula));
}
if(b.Values != null)
{
a.WritePropertyName("gsLst");
WriteGradientStopList(a, b.Values);
}
if(b.Format != null)
{
a.WritePropertyName("tileRect");
WriteRelativeRect(a, b.Format);
}
if(b.Content != null)
{
a.WritePropertyName("lin");
WriteLinearShade(a, b.Content);
}
if(b.Image != null)
{
a.WritePropertyName("path");
WritePathShade(a, b.Image);
}
a.WriteEndObject();
}
}

/// <summary>
/// Writes uri, cameraTool and compatExt, each only if present.
/// </summary>
private static void WriteOfficeArtExtension(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionItem b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Name != null)
{
a.WritePropertyName("uri");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
}
if(b.Value != null)
{
a.WritePropertyName("cameraTool");
WriteCameraTool(a, b.Value);
}
if(b.Detail != null)
{
a.WritePropertyName("compatExt");
WriteCompatExtension(a, b.Detail);
}
a.WriteEndObject();
}
}

/// <summary>
/// Extensions are written under a single "ext" key.
/// </summary>
private static void WriteExtensionList(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.OptionGroup b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.List != null)
{
a.WritePropertyName("ext");
WriteDrawingFrameChoice(a, b.List);
}
a.WriteEndObject();
}
}

private static void WritePresetDash(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeName b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Value != null)
{
a.WritePropertyName("val");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Value));
}
a.WriteEndObject();
}
}

/// <summary>
/// Dash and space lengths both use the B helper.
/// </summary>
private static void WriteDashStop(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.DataRange b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Minimum != null)
{
a.WritePropertyName("d");
WriteOptionalNumberOrTextB(a, b.Minimum);
}
if(b.Maximum != null)
{
a.WritePropertyName("sp");
WriteOptionalNumberOrTextB(a, b.Maximum);
}
a.WriteEndObject();
}
}

/// <summary>
/// All dash stops are written under one "ds" key.
/// </summary>
private static void WriteCustomDash(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.SeriesList b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Items != null)
{
a.WritePropertyName("ds");
WriteDrawingLayerList(a, b.Items);
}
a.WriteEndObject();
}
}

/// <summary>
/// The join kind is shown by the key alone. Only the miter join has a setting ("lim").
/// </summary>
private static void WriteRoundJoin(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.FillData2 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
a.WriteEndObject();
}
}

private static void WriteBevelJoin(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.LineData2 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
a.WriteEndObject();
}
}

private static void WriteMiterJoin(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectData b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Color != null)
{
a.WritePropertyName("lim");
WriteOptionalNumberOrTextB(a, b.Color);
}
a.WriteEndObject();
}
}

/// <summary>
/// Here "w" and "len" are written as unescaped text. The line width "w" in WriteLineProperties goes
/// through the number-or-text helper instead, so the two "w" keys are not formatted the same way.
/// </summary>
private static void WriteLineEnd(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyle3 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.FontName != null)
{
a.WritePropertyName("type");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.FontName));
}
if(b.FontSize != null)
{
a.WritePropertyName("w");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.FontSize));
}
if(b.FontColor != null)
{
a.WritePropertyName("len");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.FontColor));
}
a.WriteEndObject();
}
}

/// <summary>
/// The preset name is text. Adjustments are written through the guide list.
/// </summary>
private static void WritePresetGeometry(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.LegendEntry b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Caption != null)
{
a.WritePropertyName("prst");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Caption));
}
if(b.Items != null)
{
a.WritePropertyName("avLst");
WriteGeometryGuideList(a, b.Items);
}
a.WriteEndObject();
}
}

/// <summary>
/// A guide's name and formula are both written as unescaped text.
/// </summary>
private static void WriteGeometryGuide(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.TagName != null)
{
a.WritePropertyName("name");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.TagName));
}
if(b.TagValue != null)
{
a.WritePropertyName("fmla");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.TagValue));
}
a.WriteEndObject();
}
}

/// <summary>
/// The guides are written under a single "gd" key by the list writer.
/// </summary>
private static void WriteGeometryGuideList(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.EntryList b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Entries != null)
{
a.WritePropertyName("gd");
WriteDrawingPartList(a, b.Entries);
}
a.WriteEndObject();
}
}

/// <summary>
/// Rotation uses the number-or-text helper, while the two flips are written as text. Offset and
/// size are nested objects.
/// </summary>
private static void WriteTransform2D(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeAnchor2 b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Color != null)
{
a.WritePropertyName("rot");
WriteOptionalNumberOrText(a, b.Color);
}
if(b.Id != null)
{
a.WritePropertyName("flipH");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Id));
}
if(b.Label != null)
{
a.WritePropertyName("flipV");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Label));
}
if(b.Fill != null)
{
a.WritePropertyName("off");
WritePoint2D(a, b.Fill);
}
if(b.Outline != null)
{
a.WritePropertyName("ext");
WriteSize2D(a, b.Outline);
}
a.WriteEndObject();
}
}

/// <summary>
/// x and y each use the number-or-text helper. A missing coordinate is left out, not written as
/// zero.
/// </summary>
private static void WritePoint2D(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.GradientStops b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Start != null)
{
a.WritePropertyName("x");
WriteOptionalNumberOrText(a, b.Start);
}
if(b.End != null)
{
a.WritePropertyName("y");
WriteOptionalNumberOrText(a, b.End);
}
a.WriteEndObject();
}
}

/// <summary>
/// Width and height use the same helper as the point coordinates. A missing one is left out.
/// </summary>
private static void WriteSize2D(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.ColorRange b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Low != null)
{
a.WritePropertyName("cx");
WriteOptionalNumberOrText(a, b.Low);
}
if(b.High != null)
{
a.WritePropertyName("cy");
WriteOptionalNumberOrText(a, b.High);
}
a.WriteEndObject();
}
}

/// <summary>
/// The object has no settings. Its presence alone carries the meaning, so it is written as {} and
/// never left out.
/// </summary>
private static void WriteNoFill(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.EmptyMarker b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
a.WriteEndObject();
}
}

/// <summary>
/// Foreground and background colours both reuse WriteColorChoice, so each may hold more than one
/// colour form.
/// </summary>
private static void WritePatternFill(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.SidePair b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Name != null)
{
a.WritePropertyName("prst");
a.WriteValue(ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertBack(b.Name));
}
if(b.Left != null)
{
a.WritePropertyName("fgClr");
WriteColorChoice(a, b.Left);
}
if(b.Right != null)
{
a.WritePropertyName("bgClr");
WriteColorChoice(a, b.Right);
}
a.WriteEndObject();
}
}

/// <summary>
/// Every colour form that is not null is written; none of them excludes the others.
/// WriteGradientStop repeats this exact list.
/// </summary>
private static void WriteColorChoice(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.Border != null)
{
a.WritePropertyName("scrgbClr");
WriteScRgbColor(a, b.Border);
}
if(b.Shadow != null)
{
a.WritePropertyName("srgbClr");
WriteSrgbColor(a, b.Shadow);
}
if(b.Glow != null)
{
a.WritePropertyName("hslClr");
WriteHslColorModifiers(a, b.Glow);
}
if(b.Reflection != null)
{
a.WritePropertyName("sysClr");
WriteSysColor(a, b.Reflection);
}
if(b.Bevel != null)
{
a.WritePropertyName("schemeClr");
WriteSchemeColor(a, b.Bevel);
}
if(b.ThreeD != null)
{
a.WritePropertyName("prstClr");
WritePresetColor(a, b.ThreeD);
}
a.WriteEndObject();
}
}

private static void WriteRgbComponents(Newtonsoft.Json.JsonWriter a, GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisSet b)
{
if(b == null)
{
a.WriteNull();
}
else
{
a.WriteStartObject();
if(b.XAxis != null)
{
a.WritePropertyName("r");
WriteOptionalNumberOrTextB(a, b.XAxis);
}
if(b.YAxis != null)
{
a.WritePropertyName("g");
WriteOptionalNumberOrTextB(a, b.YAxis);
}
if(b.ZAxis != null)
{
// "b" is the blue component. The key is shared with unrelated objects elsewhere in this class.
a.WritePropertyName("b");
WriteOptionalNumberOrTextB(a, b.ZAxis);
}
a.WriteEndObject();
}
}
}
}
