/*
 * Serializes color, color-transform and chart axis models into JSON through a Json.NET JsonWriter,
 * with one static method per model type. Each method writes a JSON null for a null model.
 * Otherwise it writes an object whose properties come in a fixed order, and only for non-null
 * members, so a missing member leaves its key out instead of writing null. The color writers share
 * a tail of sixteen transform keys, from tint to lumMod, and hand each one to a small helper that
 * writes a single "val". The axis writers nest the title, units, gridline, tick and scaling
 * writers. String members pass through the XmlEntityEscaper ValueConverter's ConvertBack before
 * they are written.
 */
namespace GrapeCity.Documents.Excel.AutoIo {
  using Newtonsoft.Json;
  
  
  internal partial class ChartExJsonWriter {

    /// <summary>
    /// Writes only the sixteen transform keys, with no base color value. The same keys in the same
    /// order appear again in WriteScRgbColor, WriteSrgbColor, WriteSysColor, WriteSchemeColor and
    /// WritePresetColor, each time read from that writer's own model members.
    /// WriteHslColorModifiers uses a different arrangement.
    /// </summary>
    private static void WriteColorTransforms(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet value) {
      // A null model becomes a JSON null token, so a property name the caller has already written
      // still gets the one value Json.NET requires after it. The same guard opens every method
      // below.
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      // Members are paired with keys by position, not by name: Outline becomes "tint", OutlineAlt
      // becomes "shade", and so on down to Shape3DDepth, which becomes "lumMod". When editing,
      // keep each member beside its key.
      if ((value.Outline != null)) {
        // Each member is null-checked before its property name is written, because a name with no
        // value after it would leave the JsonWriter in an invalid state.
        writer.WritePropertyName("tint");
        WritePercentValue(writer, value.Outline);
      }
      if ((value.OutlineAlt != null)) {
        writer.WritePropertyName("shade");
        WritePercentValue(writer, value.OutlineAlt);
      }
      // The inv and gray keys go through helpers that write an empty object without reading Shadow
      // or Glow, so the JSON records only that the element is present.
      if ((value.Shadow != null)) {
        writer.WritePropertyName("inv");
        WriteInverseElement(writer, value.Shadow);
      }
      if ((value.Glow != null)) {
        writer.WritePropertyName("gray");
        WriteGrayElement(writer, value.Glow);
      }
      if ((value.OutlineCopy != null)) {
        writer.WritePropertyName("alpha");
        WritePercentValue(writer, value.OutlineCopy);
      }
      // alphaOff uses WriteAlphaOffset, while alphaMod and hueMod share WritePercentModulation.
      // All three write the same {"val": ...} shape from a Data member.
      if ((value.SoftEdge != null)) {
        writer.WritePropertyName("alphaOff");
        WriteAlphaOffset(writer, value.SoftEdge);
      }
      if ((value.Reflection != null)) {
        writer.WritePropertyName("alphaMod");
        WritePercentModulation(writer, value.Reflection);
      }
      // hue and hueOff use helpers that call WriteOptionalNumberOrText. The tint, shade, alpha and
      // sat/lum helpers call WriteOptionalNumberOrTextB instead. Moving a key to a different
      // helper changes which of the two number writers formats its value.
      if ((value.Theme != null)) {
        writer.WritePropertyName("hue");
        WriteHueValue(writer, value.Theme);
      }
      if ((value.Scene != null)) {
        writer.WritePropertyName("hueOff");
        WriteHueOffset(writer, value.Scene);
      }
      if ((value.ReflectionCopy != null)) {
        writer.WritePropertyName("hueMod");
        WritePercentModulation(writer, value.ReflectionCopy);
      }
      // All six sat/lum keys go through WriteSatLumValue, so they share the NumericValue model
      // type and the same output shape.
      if ((value.Shape3D != null)) {
        writer.WritePropertyName("sat");
        WriteSatLumValue(writer, value.Shape3D);
      }
      if ((value.Shape3DAlt != null)) {
        writer.WritePropertyName("satOff");
        WriteSatLumValue(writer, value.Shape3DAlt);
      }
      if ((value.Shape3DTop != null)) {
        writer.WritePropertyName("satMod");
        WriteSatLumValue(writer, value.Shape3DTop);
      }
      if ((value.Shape3DBottom != null)) {
        writer.WritePropertyName("lum");
        WriteSatLumValue(writer, value.Shape3DBottom);
      }
      if ((value.Shape3DSide != null)) {
        writer.WritePropertyName("lumOff");
        WriteSatLumValue(writer, value.Shape3DSide);
      }
      if ((value.Shape3DDepth != null)) {
        writer.WritePropertyName("lumMod");
        WriteSatLumValue(writer, value.Shape3DDepth);
      }
      // The object is always closed, so a model with every member null still produces {} rather
      // than null. A reader can therefore tell an empty model apart from a missing one.
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes the three channel components r, g and b first, each through
    /// WriteOptionalNumberOrTextB, then the shared transform tail. For example, a ShapeStyle with
    /// only Fill, Line and Effect set produces {"r": ..., "g": ..., "b": ...}, and the inner values
    /// are left to that helper.
    /// </summary>
    private static void WriteScRgbColor(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Fill != null)) {
        writer.WritePropertyName("r");
        WriteOptionalNumberOrTextB(writer, value.Fill);
      }
      if ((value.Line != null)) {
        writer.WritePropertyName("g");
        WriteOptionalNumberOrTextB(writer, value.Line);
      }
      if ((value.Effect != null)) {
        writer.WritePropertyName("b");
        WriteOptionalNumberOrTextB(writer, value.Effect);
      }
      // From tint onward, the keys, helpers and order match WriteColorTransforms, read from
      // ShapeStyle members with the same names.
      if ((value.Outline != null)) {
        writer.WritePropertyName("tint");
        WritePercentValue(writer, value.Outline);
      }
      if ((value.OutlineAlt != null)) {
        writer.WritePropertyName("shade");
        WritePercentValue(writer, value.OutlineAlt);
      }
      if ((value.Shadow != null)) {
        writer.WritePropertyName("inv");
        WriteInverseElement(writer, value.Shadow);
      }
      if ((value.Glow != null)) {
        writer.WritePropertyName("gray");
        WriteGrayElement(writer, value.Glow);
      }
      if ((value.OutlineCopy != null)) {
        writer.WritePropertyName("alpha");
        WritePercentValue(writer, value.OutlineCopy);
      }
      if ((value.SoftEdge != null)) {
        writer.WritePropertyName("alphaOff");
        WriteAlphaOffset(writer, value.SoftEdge);
      }
      if ((value.Reflection != null)) {
        writer.WritePropertyName("alphaMod");
        WritePercentModulation(writer, value.Reflection);
      }
      if ((value.Theme != null)) {
        writer.WritePropertyName("hue");
        WriteHueValue(writer, value.Theme);
      }
      if ((value.Scene != null)) {
        writer.WritePropertyName("hueOff");
        WriteHueOffset(writer, value.Scene);
      }
      if ((value.ReflectionCopy != null)) {
        writer.WritePropertyName("hueMod");
        WritePercentModulation(writer, value.ReflectionCopy);
      }
      if ((value.Shape3D != null)) {
        writer.WritePropertyName("sat");
        WriteSatLumValue(writer, value.Shape3D);
      }
      if ((value.Shape3DAlt != null)) {
        writer.WritePropertyName("satOff");
        WriteSatLumValue(writer, value.Shape3DAlt);
      }
      if ((value.Shape3DTop != null)) {
        writer.WritePropertyName("satMod");
        WriteSatLumValue(writer, value.Shape3DTop);
      }
      if ((value.Shape3DBottom != null)) {
        writer.WritePropertyName("lum");
        WriteSatLumValue(writer, value.Shape3DBottom);
      }
      if ((value.Shape3DSide != null)) {
        writer.WritePropertyName("lumOff");
        WriteSatLumValue(writer, value.Shape3DSide);
      }
      if ((value.Shape3DDepth != null)) {
        writer.WritePropertyName("lumMod");
        WriteSatLumValue(writer, value.Shape3DDepth);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes at most one key, "val", taken from Text. A null Text gives {}, while a null model
    /// gives null.
    /// </summary>
    private static void WriteValueOnlyElement(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.LabelText value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Text != null)) {
        writer.WritePropertyName("val");
        // The text goes through the XmlEntityEscaper converter's ConvertBack first. Json.NET then
        // applies its own JSON string escaping when it writes the result.
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Text));
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Like WriteScRgbColor, except the base color is a single "val" string from Caption instead of
    /// three numeric channels. The sixteen transform keys that follow are the same.
    /// </summary>
    private static void WriteSrgbColor(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      // Caption is checked on its own, so a model holding only transforms writes no "val" key at
      // all.
      if ((value.Caption != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
      }
      if ((value.Outline != null)) {
        writer.WritePropertyName("tint");
        WritePercentValue(writer, value.Outline);
      }
      if ((value.OutlineAlt != null)) {
        writer.WritePropertyName("shade");
        WritePercentValue(writer, value.OutlineAlt);
      }
      if ((value.Shadow != null)) {
        writer.WritePropertyName("inv");
        WriteInverseElement(writer, value.Shadow);
      }
      if ((value.Glow != null)) {
        writer.WritePropertyName("gray");
        WriteGrayElement(writer, value.Glow);
      }
      if ((value.OutlineCopy != null)) {
        writer.WritePropertyName("alpha");
        WritePercentValue(writer, value.OutlineCopy);
      }
      if ((value.SoftEdge != null)) {
        writer.WritePropertyName("alphaOff");
        WriteAlphaOffset(writer, value.SoftEdge);
      }
      if ((value.Reflection != null)) {
        writer.WritePropertyName("alphaMod");
        WritePercentModulation(writer, value.Reflection);
      }
      if ((value.Theme != null)) {
        writer.WritePropertyName("hue");
        WriteHueValue(writer, value.Theme);
      }
      if ((value.Scene != null)) {
        writer.WritePropertyName("hueOff");
        WriteHueOffset(writer, value.Scene);
      }
      if ((value.ReflectionCopy != null)) {
        writer.WritePropertyName("hueMod");
        WritePercentModulation(writer, value.ReflectionCopy);
      }
      if ((value.Shape3D != null)) {
        writer.WritePropertyName("sat");
        WriteSatLumValue(writer, value.Shape3D);
      }
      if ((value.Shape3DAlt != null)) {
        writer.WritePropertyName("satOff");
        WriteSatLumValue(writer, value.Shape3DAlt);
      }
      if ((value.Shape3DTop != null)) {
        writer.WritePropertyName("satMod");
        WriteSatLumValue(writer, value.Shape3DTop);
      }
      if ((value.Shape3DBottom != null)) {
        writer.WritePropertyName("lum");
        WriteSatLumValue(writer, value.Shape3DBottom);
      }
      if ((value.Shape3DSide != null)) {
        writer.WritePropertyName("lumOff");
        WriteSatLumValue(writer, value.Shape3DSide);
      }
      if ((value.Shape3DDepth != null)) {
        writer.WritePropertyName("lumMod");
        WriteSatLumValue(writer, value.Shape3DDepth);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes only the three base components, with no transform tail. hue comes from Source through
    /// WriteOptionalNumberOrText, while sat and lum use WriteOptionalNumberOrTextB. This matches
    /// the split between WriteHueValue and WriteSatLumValue.
    /// </summary>
    private static void WriteHslColor(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.AxisGroup2 value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Source != null)) {
        writer.WritePropertyName("hue");
        WriteOptionalNumberOrText(writer, value.Source);
      }
      if ((value.Primary != null)) {
        writer.WritePropertyName("sat");
        WriteOptionalNumberOrTextB(writer, value.Primary);
      }
      if ((value.Secondary != null)) {
        writer.WritePropertyName("lum");
        WriteOptionalNumberOrTextB(writer, value.Secondary);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Pairs ChartFormat members with keys differently from the other color writers. There is no
    /// Theme-based hue and no Shape3DSide or Shape3DDepth entry. The base hue, sat and lum come
    /// last, after lumMod, from TextBody, Nodes and EffectNodes. The output keys are: tint, shade,
    /// inv, gray, alpha, alphaOff, alphaMod, hueOff, hueMod, satOff, satMod, lumOff, lumMod, hue,
    /// sat, lum.
    /// </summary>
    private static void WriteHslColorModifiers(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartFormat value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Outline != null)) {
        writer.WritePropertyName("tint");
        WritePercentValue(writer, value.Outline);
      }
      if ((value.OutlineAlt != null)) {
        writer.WritePropertyName("shade");
        WritePercentValue(writer, value.OutlineAlt);
      }
      if ((value.Shadow != null)) {
        writer.WritePropertyName("inv");
        WriteInverseElement(writer, value.Shadow);
      }
      if ((value.Glow != null)) {
        writer.WritePropertyName("gray");
        WriteGrayElement(writer, value.Glow);
      }
      if ((value.OutlineCopy != null)) {
        writer.WritePropertyName("alpha");
        WritePercentValue(writer, value.OutlineCopy);
      }
      if ((value.SoftEdge != null)) {
        writer.WritePropertyName("alphaOff");
        WriteAlphaOffset(writer, value.SoftEdge);
      }
      if ((value.Reflection != null)) {
        writer.WritePropertyName("alphaMod");
        WritePercentModulation(writer, value.Reflection);
      }
      // This list has no Theme-based "hue" entry, so hueOff follows alphaMod directly.
      if ((value.Scene != null)) {
        writer.WritePropertyName("hueOff");
        WriteHueOffset(writer, value.Scene);
      }
      if ((value.ReflectionCopy != null)) {
        writer.WritePropertyName("hueMod");
        WritePercentModulation(writer, value.ReflectionCopy);
      }
      // Here Shape3D, Shape3DAlt, Shape3DTop and Shape3DBottom feed satOff, satMod, lumOff and
      // lumMod. The other color writers map Shape3D to "sat", so check the keys again when copying
      // a block between these methods.
      if ((value.Shape3D != null)) {
        writer.WritePropertyName("satOff");
        WriteSatLumValue(writer, value.Shape3D);
      }
      if ((value.Shape3DAlt != null)) {
        writer.WritePropertyName("satMod");
        WriteSatLumValue(writer, value.Shape3DAlt);
      }
      if ((value.Shape3DTop != null)) {
        writer.WritePropertyName("lumOff");
        WriteSatLumValue(writer, value.Shape3DTop);
      }
      if ((value.Shape3DBottom != null)) {
        writer.WritePropertyName("lumMod");
        WriteSatLumValue(writer, value.Shape3DBottom);
      }
      // These three keys are written after lumMod, so in the JSON text they come after the
      // modifiers. hue uses WriteDrawingValueChoice, while sat and lum both use
      // WriteDrawingValueChoiceAlt.
      if ((value.TextBody != null)) {
        writer.WritePropertyName("hue");
        WriteDrawingValueChoice(writer, value.TextBody);
      }
      if ((value.Nodes != null)) {
        writer.WritePropertyName("sat");
        WriteDrawingValueChoiceAlt(writer, value.Nodes);
      }
      if ((value.EffectNodes != null)) {
        writer.WritePropertyName("lum");
        WriteDrawingValueChoiceAlt(writer, value.EffectNodes);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes two string attributes, val from Key and lastClr from Value, with no transforms.
    /// WriteSysColor writes the same two keys and then the transform tail.
    /// </summary>
    private static void WriteSysColorValue(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.NamePair value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Key != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Key));
      }
      if ((value.Value != null)) {
        writer.WritePropertyName("lastClr");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Value));
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Name becomes "val" and AltText becomes "lastClr", each through the XmlEntityEscaper
    /// converter. The sixteen transform keys then follow in the shared order.
    /// </summary>
    private static void WriteSysColor(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ChartStyle value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Name != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      // lastClr is checked separately from val, so either attribute can appear without the other.
      if ((value.AltText != null)) {
        writer.WritePropertyName("lastClr");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.AltText));
      }
      if ((value.Outline != null)) {
        writer.WritePropertyName("tint");
        WritePercentValue(writer, value.Outline);
      }
      if ((value.OutlineAlt != null)) {
        writer.WritePropertyName("shade");
        WritePercentValue(writer, value.OutlineAlt);
      }
      if ((value.Shadow != null)) {
        writer.WritePropertyName("inv");
        WriteInverseElement(writer, value.Shadow);
      }
      if ((value.Glow != null)) {
        writer.WritePropertyName("gray");
        WriteGrayElement(writer, value.Glow);
      }
      if ((value.OutlineCopy != null)) {
        writer.WritePropertyName("alpha");
        WritePercentValue(writer, value.OutlineCopy);
      }
      if ((value.SoftEdge != null)) {
        writer.WritePropertyName("alphaOff");
        WriteAlphaOffset(writer, value.SoftEdge);
      }
      if ((value.Reflection != null)) {
        writer.WritePropertyName("alphaMod");
        WritePercentModulation(writer, value.Reflection);
      }
      if ((value.Theme != null)) {
        writer.WritePropertyName("hue");
        WriteHueValue(writer, value.Theme);
      }
      if ((value.Scene != null)) {
        writer.WritePropertyName("hueOff");
        WriteHueOffset(writer, value.Scene);
      }
      if ((value.ReflectionCopy != null)) {
        writer.WritePropertyName("hueMod");
        WritePercentModulation(writer, value.ReflectionCopy);
      }
      if ((value.Shape3D != null)) {
        writer.WritePropertyName("sat");
        WriteSatLumValue(writer, value.Shape3D);
      }
      if ((value.Shape3DAlt != null)) {
        writer.WritePropertyName("satOff");
        WriteSatLumValue(writer, value.Shape3DAlt);
      }
      if ((value.Shape3DTop != null)) {
        writer.WritePropertyName("satMod");
        WriteSatLumValue(writer, value.Shape3DTop);
      }
      if ((value.Shape3DBottom != null)) {
        writer.WritePropertyName("lum");
        WriteSatLumValue(writer, value.Shape3DBottom);
      }
      if ((value.Shape3DSide != null)) {
        writer.WritePropertyName("lumOff");
        WriteSatLumValue(writer, value.Shape3DSide);
      }
      if ((value.Shape3DDepth != null)) {
        writer.WritePropertyName("lumMod");
        WriteSatLumValue(writer, value.Shape3DDepth);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Same output shape as WriteValueOnlyElement: one optional "val" string, here read from the
    /// Alias of an AliasHolder.
    /// </summary>
    private static void WriteSimpleValueElement(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.AliasHolder value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Alias != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Alias));
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Uses the same key list as WriteSrgbColor, pairing ShapeFormat4 members by position: Text to
    /// val, BackgroundColor to tint, ForegroundColor to shade, FillStyle to inv, and so on down to
    /// ScaleY to lumMod. Follow the key, not the member name, when changing a line.
    /// </summary>
    private static void WriteSchemeColor(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Text != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Text));
      }
      if ((value.BackgroundColor != null)) {
        writer.WritePropertyName("tint");
        WritePercentValue(writer, value.BackgroundColor);
      }
      if ((value.ForegroundColor != null)) {
        writer.WritePropertyName("shade");
        WritePercentValue(writer, value.ForegroundColor);
      }
      if ((value.FillStyle != null)) {
        writer.WritePropertyName("inv");
        WriteInverseElement(writer, value.FillStyle);
      }
      if ((value.EffectStyle != null)) {
        writer.WritePropertyName("gray");
        WriteGrayElement(writer, value.EffectStyle);
      }
      // TextColor, FillColor and OutlineColor feed alpha, alphaOff and alphaMod. ScaleValue,
      // MarginValue and ShadowColor then feed hue, hueOff and hueMod.
      if ((value.TextColor != null)) {
        writer.WritePropertyName("alpha");
        WritePercentValue(writer, value.TextColor);
      }
      if ((value.FillColor != null)) {
        writer.WritePropertyName("alphaOff");
        WriteAlphaOffset(writer, value.FillColor);
      }
      if ((value.OutlineColor != null)) {
        writer.WritePropertyName("alphaMod");
        WritePercentModulation(writer, value.OutlineColor);
      }
      if ((value.ScaleValue != null)) {
        writer.WritePropertyName("hue");
        WriteHueValue(writer, value.ScaleValue);
      }
      if ((value.MarginValue != null)) {
        writer.WritePropertyName("hueOff");
        WriteHueOffset(writer, value.MarginValue);
      }
      if ((value.ShadowColor != null)) {
        writer.WritePropertyName("hueMod");
        WritePercentModulation(writer, value.ShadowColor);
      }
      // Width, Height, OffsetX, OffsetY, ScaleX and ScaleY feed the six sat/lum keys, in that
      // order.
      if ((value.Width != null)) {
        writer.WritePropertyName("sat");
        WriteSatLumValue(writer, value.Width);
      }
      if ((value.Height != null)) {
        writer.WritePropertyName("satOff");
        WriteSatLumValue(writer, value.Height);
      }
      if ((value.OffsetX != null)) {
        writer.WritePropertyName("satMod");
        WriteSatLumValue(writer, value.OffsetX);
      }
      if ((value.OffsetY != null)) {
        writer.WritePropertyName("lum");
        WriteSatLumValue(writer, value.OffsetY);
      }
      if ((value.ScaleX != null)) {
        writer.WritePropertyName("lumOff");
        WriteSatLumValue(writer, value.ScaleX);
      }
      if ((value.ScaleY != null)) {
        writer.WritePropertyName("lumMod");
        WriteSatLumValue(writer, value.ScaleY);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes one optional "val" string from Identifier, in the same shape as the other single-val
    /// string writers.
    /// </summary>
    private static void WriteTextValueElement(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.IdHolder value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Identifier != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Identifier));
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Matches WriteSchemeColor line for line, with ShapeFormatWithText in place of ShapeFormat4.
    /// Models with the same member values therefore produce the same JSON from either method.
    /// </summary>
    private static void WritePresetColor(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatWithText value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Text != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Text));
      }
      if ((value.BackgroundColor != null)) {
        writer.WritePropertyName("tint");
        WritePercentValue(writer, value.BackgroundColor);
      }
      if ((value.ForegroundColor != null)) {
        writer.WritePropertyName("shade");
        WritePercentValue(writer, value.ForegroundColor);
      }
      if ((value.FillStyle != null)) {
        writer.WritePropertyName("inv");
        WriteInverseElement(writer, value.FillStyle);
      }
      if ((value.EffectStyle != null)) {
        writer.WritePropertyName("gray");
        WriteGrayElement(writer, value.EffectStyle);
      }
      if ((value.TextColor != null)) {
        writer.WritePropertyName("alpha");
        WritePercentValue(writer, value.TextColor);
      }
      if ((value.FillColor != null)) {
        writer.WritePropertyName("alphaOff");
        WriteAlphaOffset(writer, value.FillColor);
      }
      if ((value.OutlineColor != null)) {
        writer.WritePropertyName("alphaMod");
        WritePercentModulation(writer, value.OutlineColor);
      }
      if ((value.ScaleValue != null)) {
        writer.WritePropertyName("hue");
        WriteHueValue(writer, value.ScaleValue);
      }
      if ((value.MarginValue != null)) {
        writer.WritePropertyName("hueOff");
        WriteHueOffset(writer, value.MarginValue);
      }
      if ((value.ShadowColor != null)) {
        writer.WritePropertyName("hueMod");
        WritePercentModulation(writer, value.ShadowColor);
      }
      if ((value.Width != null)) {
        writer.WritePropertyName("sat");
        WriteSatLumValue(writer, value.Width);
      }
      if ((value.Height != null)) {
        writer.WritePropertyName("satOff");
        WriteSatLumValue(writer, value.Height);
      }
      if ((value.OffsetX != null)) {
        writer.WritePropertyName("satMod");
        WriteSatLumValue(writer, value.OffsetX);
      }
      if ((value.OffsetY != null)) {
        writer.WritePropertyName("lum");
        WriteSatLumValue(writer, value.OffsetY);
      }
      if ((value.ScaleX != null)) {
        writer.WritePropertyName("lumOff");
        WriteSatLumValue(writer, value.ScaleX);
      }
      if ((value.ScaleY != null)) {
        writer.WritePropertyName("lumMod");
        WriteSatLumValue(writer, value.ScaleY);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Shared by tint, shade and alpha. Wraps Data as {"val": ...}, writing the value through
    /// WriteOptionalNumberOrTextB. A ColorValue with null Data still writes its key, with an empty
    /// object as the value.
    /// </summary>
    private static void WritePercentValue(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ColorValue value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Data != null)) {
        writer.WritePropertyName("val");
        WriteOptionalNumberOrTextB(writer, value.Data);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes {} for any non-null model without reading any member, so the output marks only that
    /// the element is present.
    /// </summary>
    private static void WriteEmptyElement(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.PlaceholderFormat value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Backs the inv key. Writes {} for any non-null FillFormat3 and reads none of its members.
    /// </summary>
    private static void WriteInverseElement(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.FillFormat3 value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Backs the gray key. Writes {} for any non-null EffectFormat2 and reads none of its members.
    /// </summary>
    private static void WriteGrayElement(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Same {"val": ...} shape as WritePercentValue, used for FillColorValue models under alphaOff.
    /// </summary>
    private static void WriteAlphaOffset(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Data != null)) {
        writer.WritePropertyName("val");
        WriteOptionalNumberOrTextB(writer, value.Data);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Serves both alphaMod and hueMod. The Data of a StrokeColorValue goes through
    /// WriteOptionalNumberOrTextB into "val".
    /// </summary>
    private static void WritePercentModulation(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Data != null)) {
        writer.WritePropertyName("val");
        WriteOptionalNumberOrTextB(writer, value.Data);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes Measure as "val" through WriteOptionalNumberOrText, not the B variant the percentage
    /// helpers above use.
    /// </summary>
    private static void WriteHueValue(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Measure != null)) {
        writer.WritePropertyName("val");
        WriteOptionalNumberOrText(writer, value.Measure);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Same as WriteHueValue for MarginMeasure models; the two differ only in parameter type.
    /// </summary>
    private static void WriteHueOffset(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Measure != null)) {
        writer.WritePropertyName("val");
        WriteOptionalNumberOrText(writer, value.Measure);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Backs every sat/lum key in the color writers. Data goes through WriteOptionalNumberOrTextB
    /// into "val", and a null Data gives {}.
    /// </summary>
    private static void WriteSatLumValue(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Data != null)) {
        writer.WritePropertyName("val");
        WriteOptionalNumberOrTextB(writer, value.Data);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes {} for any non-null AnchorPoint2 without reading any member.
    /// </summary>
    private static void WriteEmptyOption(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.AnchorPoint2 value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes {} for any non-null AnchorOffset without reading any member.
    /// </summary>
    private static void WriteEmptyMarker(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.Drawing.AnchorOffset value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes three string attributes first: pos from Name, align from Caption and overlay from
    /// Tag. It then writes the nested tx, spPr, txPr and extLst children through their own writers.
    /// overlay is written as a JSON string, not a boolean, because Tag is passed through the string
    /// converter.
    /// </summary>
    private static void WriteChartTitle(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.SeriesEntry value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Name != null)) {
        writer.WritePropertyName("pos");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      if ((value.Caption != null)) {
        writer.WritePropertyName("align");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Caption));
      }
      if ((value.Tag != null)) {
        writer.WritePropertyName("overlay");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Tag));
      }
      // These four child keys, with the same writers and order, also end WriteTextProperties and
      // WriteUnitsLabel.
      if ((value.DataPair != null)) {
        writer.WritePropertyName("tx");
        WriteChartExTextContent(writer, value.DataPair);
      }
      if ((value.Layout != null)) {
        writer.WritePropertyName("spPr");
        WriteShapeProperties(writer, value.Layout);
      }
      if ((value.Format != null)) {
        writer.WritePropertyName("txPr");
        WriteTextBody(writer, value.Format);
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Wraps the Size member as "gapWidth" through WriteChartExOptionalValue. WriteCategoryScaling
    /// and WriteAxisWithScaling place this object under a catScaling key.
    /// </summary>
    private static void WriteGapWidth(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.SizeHolder value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Size != null)) {
        writer.WritePropertyName("gapWidth");
        WriteChartExOptionalValue(writer, value.Size);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Maps the border-named members to scaling keys: LeftBorder to max, RightBorder to min,
    /// TopBorder to majorUnit and BottomBorder to minorUnit. max and min go through
    /// WriteChartExOptionalValueAlt, while the two units go through WriteChartExOptionalValueB, so
    /// limits and step sizes use different value writers.
    /// </summary>
    private static void WriteValueScaling(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderSet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.LeftBorder != null)) {
        writer.WritePropertyName("max");
        WriteChartExOptionalValueAlt(writer, value.LeftBorder);
      }
      if ((value.RightBorder != null)) {
        writer.WritePropertyName("min");
        WriteChartExOptionalValueAlt(writer, value.RightBorder);
      }
      if ((value.TopBorder != null)) {
        writer.WritePropertyName("majorUnit");
        WriteChartExOptionalValueB(writer, value.TopBorder);
      }
      if ((value.BottomBorder != null)) {
        writer.WritePropertyName("minorUnit");
        WriteChartExOptionalValueB(writer, value.BottomBorder);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// WriteAxis writes this under its "title" key. It writes tx, spPr, txPr and extLst from Data,
    /// Position, Format and Options, so Position supplies the shape properties here.
    /// </summary>
    private static void WriteTextProperties(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataLabelSet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Data != null)) {
        writer.WritePropertyName("tx");
        WriteChartExTextContent(writer, value.Data);
      }
      if ((value.Position != null)) {
        writer.WritePropertyName("spPr");
        WriteShapeProperties(writer, value.Position);
      }
      if ((value.Format != null)) {
        writer.WritePropertyName("txPr");
        WriteTextBody(writer, value.Format);
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Same four keys as WriteTextProperties, read from a DataPointSet. WriteAxisUnits writes it
    /// under "unitsLabel".
    /// </summary>
    private static void WriteUnitsLabel(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.DataPointSet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Data != null)) {
        writer.WritePropertyName("tx");
        WriteChartExTextContent(writer, value.Data);
      }
      if ((value.Position != null)) {
        writer.WritePropertyName("spPr");
        WriteShapeProperties(writer, value.Position);
      }
      if ((value.Format != null)) {
        writer.WritePropertyName("txPr");
        WriteTextBody(writer, value.Format);
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes "unit" as a string from Name, then a nested unitsLabel object and extLst. A null
    /// Points leaves unitsLabel out instead of writing null.
    /// </summary>
    private static void WriteAxisUnits(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.CategorySet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Name != null)) {
        writer.WritePropertyName("unit");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      if ((value.Points != null)) {
        writer.WritePropertyName("unitsLabel");
        WriteUnitsLabel(writer, value.Points);
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Serves both majorGridlines and minorGridlines. Only spPr and extLst can appear, so a
    /// PositionSet with both null writes {}, which still marks the gridlines as present.
    /// </summary>
    private static void WriteGridlines(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.PositionSet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Position != null)) {
        writer.WritePropertyName("spPr");
        WriteShapeProperties(writer, value.Position);
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Serves both majorTickMarks and minorTickMarks. The "type" value is a string from Text,
    /// followed by an optional extLst.
    /// </summary>
    private static void WriteTickMarks(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.TitleSet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Text != null)) {
        writer.WritePropertyName("type");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Text));
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Only extLst can appear, so a non-null model with null Options writes {}.
    /// </summary>
    private static void WriteTickLabels(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.OptionsHolder2 value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes an axis with no scaling keys. id goes through WriteOptionalNumberOrText, and "hidden"
    /// is written as a string from Name. After that come title, units, major and minor gridlines,
    /// major and minor tick marks, tickLabels, numFmt, spPr, txPr and extLst, in that order.
    /// WriteAxisWithScaling repeats this body and adds scaling at the end.
    /// </summary>
    private static void WriteAxis(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartState value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Source != null)) {
        writer.WritePropertyName("id");
        WriteOptionalNumberOrText(writer, value.Source);
      }
      if ((value.Name != null)) {
        writer.WritePropertyName("hidden");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      if ((value.LabelSet != null)) {
        writer.WritePropertyName("title");
        WriteTextProperties(writer, value.LabelSet);
      }
      if ((value.CategorySet != null)) {
        writer.WritePropertyName("units");
        WriteAxisUnits(writer, value.CategorySet);
      }
      // StartPosition and EndPosition both go through WriteGridlines, major first and then minor.
      // TopTitle and BottomTitle feed the major and minor tick marks in the same way.
      if ((value.StartPosition != null)) {
        writer.WritePropertyName("majorGridlines");
        WriteGridlines(writer, value.StartPosition);
      }
      if ((value.EndPosition != null)) {
        writer.WritePropertyName("minorGridlines");
        WriteGridlines(writer, value.EndPosition);
      }
      if ((value.TopTitle != null)) {
        writer.WritePropertyName("majorTickMarks");
        WriteTickMarks(writer, value.TopTitle);
      }
      if ((value.BottomTitle != null)) {
        writer.WritePropertyName("minorTickMarks");
        WriteTickMarks(writer, value.BottomTitle);
      }
      if ((value.OptionsHolder != null)) {
        writer.WritePropertyName("tickLabels");
        WriteTickLabels(writer, value.OptionsHolder);
      }
      if ((value.Extent != null)) {
        writer.WritePropertyName("numFmt");
        WriteNumberFormat(writer, value.Extent);
      }
      if ((value.Position != null)) {
        writer.WritePropertyName("spPr");
        WriteShapeProperties(writer, value.Position);
      }
      if ((value.Format != null)) {
        writer.WritePropertyName("txPr");
        WriteTextBody(writer, value.Format);
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Adds one more level of nesting. The output is {"catScaling": {"gapWidth": ...}} when both
    /// the outer and inner Size are set, {"catScaling": {}} when only the outer Size is set, and {}
    /// when the outer Size is null.
    /// </summary>
    private static void WriteCategoryScaling(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.SizePair value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Size != null)) {
        writer.WritePropertyName("catScaling");
        WriteGapWidth(writer, value.Size);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// The value-axis counterpart of WriteCategoryScaling. Borders is written under "valScaling"
    /// through WriteValueScaling, for example {"valScaling": {"max": ..., "min": ...}}.
    /// </summary>
    private static void WriteValueScalingContainer(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.BorderHolder value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Borders != null)) {
        writer.WritePropertyName("valScaling");
        WriteValueScaling(writer, value.Borders);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Same keys and order as WriteAxis, read from a ChartPartFacade, followed by catScaling and
    /// valScaling after extLst. Both scaling keys can appear together here, while
    /// WriteCategoryScaling and WriteValueScalingContainer each write only one.
    /// </summary>
    private static void WriteAxisWithScaling(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.ChartPartFacade value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Source != null)) {
        writer.WritePropertyName("id");
        WriteOptionalNumberOrText(writer, value.Source);
      }
      if ((value.Name != null)) {
        writer.WritePropertyName("hidden");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      if ((value.LabelSet != null)) {
        writer.WritePropertyName("title");
        WriteTextProperties(writer, value.LabelSet);
      }
      if ((value.CategorySet != null)) {
        writer.WritePropertyName("units");
        WriteAxisUnits(writer, value.CategorySet);
      }
      if ((value.StartPosition != null)) {
        writer.WritePropertyName("majorGridlines");
        WriteGridlines(writer, value.StartPosition);
      }
      if ((value.EndPosition != null)) {
        writer.WritePropertyName("minorGridlines");
        WriteGridlines(writer, value.EndPosition);
      }
      if ((value.TopTitle != null)) {
        writer.WritePropertyName("majorTickMarks");
        WriteTickMarks(writer, value.TopTitle);
      }
      if ((value.BottomTitle != null)) {
        writer.WritePropertyName("minorTickMarks");
        WriteTickMarks(writer, value.BottomTitle);
      }
      if ((value.OptionsHolder != null)) {
        writer.WritePropertyName("tickLabels");
        WriteTickLabels(writer, value.OptionsHolder);
      }
      if ((value.Extent != null)) {
        writer.WritePropertyName("numFmt");
        WriteNumberFormat(writer, value.Extent);
      }
      if ((value.Position != null)) {
        writer.WritePropertyName("spPr");
        WriteShapeProperties(writer, value.Position);
      }
      if ((value.Format != null)) {
        writer.WritePropertyName("txPr");
        WriteTextBody(writer, value.Format);
      }
      if ((value.Options != null)) {
        writer.WritePropertyName("extLst");
        WriteExtensionItem(writer, value.Options);
      }
      // catScaling and valScaling use the same inner writers as the standalone scaling containers,
      // so the nested objects have the same shape in both places.
      if ((value.Sizes != null)) {
        writer.WritePropertyName("catScaling");
        WriteGapWidth(writer, value.Sizes);
      }
      if ((value.Borders != null)) {
        writer.WritePropertyName("valScaling");
        WriteValueScaling(writer, value.Borders);
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes one optional "val" string from Value, in the same shape as the other single-val
    /// string writers.
    /// </summary>
    private static void WriteStringValueElement(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.ValueHolder value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Value != null)) {
        writer.WritePropertyName("val");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Value));
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Pairs five TextStyleSet members with keys by position: Family to connectorLines, FontSize to
    /// meanLine, Color to meanMarker, Weight to nonoutliers and Alignment to outliers. All five are
    /// written as converted strings, not as JSON booleans or numbers.
    /// </summary>
    private static void WriteBoxWhiskerOptions(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.TextStyleSet value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Family != null)) {
        writer.WritePropertyName("connectorLines");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Family));
      }
      if ((value.FontSize != null)) {
        writer.WritePropertyName("meanLine");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.FontSize));
      }
      if ((value.Color != null)) {
        writer.WritePropertyName("meanMarker");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Color));
      }
      if ((value.Weight != null)) {
        writer.WritePropertyName("nonoutliers");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Weight));
      }
      if ((value.Alignment != null)) {
        writer.WritePropertyName("outliers");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Alignment));
      }
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// Writes {} for any non-null PlaceholderModel without reading any member.
    /// </summary>
    private static void WriteEmptyChartExOption(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.PlaceholderModel value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      writer.WriteEndObject();
    }
    
    /// <summary>
    /// intervalClosed is a string from Name. underflow and overflow come from Start and End through
    /// WriteChartExOptionalValueAlt, the same writer used for the axis max and min.
    /// </summary>
    private static void WriteBinOptions(Newtonsoft.Json.JsonWriter writer, GrapeCity.Documents.Excel.AutoIo.ChartEx.LineStyle2 value) {
      if (value == null) {
        writer.WriteNull();
        return;
      }
      writer.WriteStartObject();
      if ((value.Name != null)) {
        writer.WritePropertyName("intervalClosed");
        writer.WriteValue(ValueConverter<string, string, GrapeCity.Documents.Excel.AutoIo.XmlEntityEscaper>.Instance.ConvertBack(value.Name));
      }
      // underflow and overflow are checked separately, so either can be written without the other,
      // and neither depends on intervalClosed being set.
      if ((value.Start != null)) {
        writer.WritePropertyName("underflow");
        WriteChartExOptionalValueAlt(writer, value.Start);
      }
      if ((value.End != null)) {
        writer.WritePropertyName("overflow");
        WriteChartExOptionalValueAlt(writer, value.End);
      }
      writer.WriteEndObject();
    }
  }
}
