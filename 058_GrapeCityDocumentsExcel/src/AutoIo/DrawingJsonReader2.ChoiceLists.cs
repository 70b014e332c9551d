/*
 * Reads drawing values from a Newtonsoft.Json JsonReader token stream into model objects and
 * lists. Each object reader checks for StartObject, records its depth and steps inside. It then
 * hands off to a property loop that matches each property name to a setter, and finally confirms
 * the reader stopped on the matching EndObject. Each list reader has the same shape with
 * StartArray and EndArray, plus an item loop that adds one entry per array element. Three property
 * loops share one set of keys (val, tint, shade, inv, gray, alpha and the hue, sat and lum offsets
 * and mods) but write them to different properties of different target types; values that do not
 * fit go to UnknownValueHandler, while truncated input and misplaced tokens throw the exception it
 * creates.
 */
using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo{
internal partial class DrawingJsonReader2{
/// <summary>
/// Fills b from the properties of a JSON object. The reader must already sit on the first token
/// inside the object, a PropertyName or the EndObject, and on return it sits on that EndObject.
/// Properties absent from the input keep whatever b already held, a repeated property overwrites
/// the earlier value, and an empty object {} returns at once with b untouched.
/// </summary>
private static void ReadColorTransforms(
 JsonReader reader,
 GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatWithText b,
 UnknownValueHandler handler
) {
 // Each pass handles one property and its whole value and leaves the reader on the value's last
 // token, so the while(reader.Read()) step lands on the next PropertyName or on the EndObject.
 do{
  switch(reader.TokenType){
   case JsonToken.PropertyName:
    string @do = (string)reader.Value;
    switch(@do){
     case "val":
      // Moves from the property name to its value; running out of input between a name and its
      // value is treated as truncation and throws.
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // A JSON null clears Text. An object or array is skipped without touching Text, so a value
      // set earlier survives.
      if(reader.TokenType==JsonToken.Null){
       b.Text = null;
      }else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray){
       handler.SkipUnknownValue("", @do, reader);
      }else{
       // Any other scalar becomes a string first (the integer 12 becomes "12", true becomes
       // "True") and then goes through the ValueConverter instance.
       b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(
        Convert.ToString(reader.Value)
       );
      }
      break;
     case "tint":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // This and every following case use the same pattern: null clears the target, and any other
      // token, including an object or array, goes to a typed reader that starts on the current
      // value token.
      if(reader.TokenType==JsonToken.Null){
       b.BackgroundColor = null;
      }else{
       b.BackgroundColor = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "shade":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ForegroundColor = null;
      }else{
       b.ForegroundColor = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "inv":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.FillStyle = null;
      }else{
       // inv and gray go to object-level readers instead of numeric ones; like the others, these
       // are entered with the reader already on the value's first token.
       b.FillStyle = ReadInverseTransform(reader, handler);
      }
      break;
     case "gray":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.EffectStyle = null;
      }else{
       b.EffectStyle = ReadGrayscaleTransform(reader, handler);
      }
      break;
     case "alpha":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.TextColor = null;
      }else{
       b.TextColor = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "alphaOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.FillColor = null;
      }else{
       // alphaOff uses ReadFixedPercentage, while alpha uses ReadPositiveFixedPercentage and
       // alphaMod uses ReadPositivePercentage, so the three alpha keys each use a different
       // reader.
       b.FillColor = ReadFixedPercentage(reader, handler);
      }
      break;
     case "alphaMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OutlineColor = null;
      }else{
       b.OutlineColor = ReadPositivePercentage(reader, handler);
      }
      break;
     case "hue":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ScaleValue = null;
      }else{
       b.ScaleValue = ReadPositiveFixedAngle(reader, handler);
      }
      break;
     case "hueOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.MarginValue = null;
      }else{
       // hueOff uses ReadAngle, whereas hue uses ReadPositiveFixedAngle and hueMod uses
       // ReadPositivePercentage.
       b.MarginValue = ReadAngle(reader, handler);
      }
      break;
     case "hueMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ShadowColor = null;
      }else{
       b.ShadowColor = ReadPositivePercentage(reader, handler);
      }
      break;
     case "sat":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Width = null;
      }else{
       // All six sat and lum keys, plain, Off and Mod, share ReadPercentage.
       b.Width = ReadPercentage(reader, handler);
      }
      break;
     case "satOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Height = null;
      }else{
       b.Height = ReadPercentage(reader, handler);
      }
      break;
     case "satMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OffsetX = null;
      }else{
       b.OffsetX = ReadPercentage(reader, handler);
      }
      break;
     case "lum":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OffsetY = null;
      }else{
       b.OffsetY = ReadPercentage(reader, handler);
      }
      break;
     case "lumOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ScaleX = null;
      }else{
       b.ScaleX = ReadPercentage(reader, handler);
      }
      break;
     case "lumMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ScaleY = null;
      }else{
       b.ScaleY = ReadPercentage(reader, handler);
      }
      break;
     default:
      // Unrecognised names go to the handler together with the name. The string switch is
      // case-sensitive, so "Tint" lands here as well. The loop then relies on the reader sitting
      // on the last token of that property's value.
      handler.SkipUnknownProperty("", @do, reader);
      break;
    }
    break;
   // The closing brace of this object ends the loop, leaving the reader on it for the caller's
   // depth check.
   case JsonToken.EndObject:
    return;
   default:
    // Any token other than a property name or the closing brace at this level means the stream is
    // out of step, such as a bare value directly inside the object, and this is fatal.
    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
  }
 }while(reader.Read());
}

/// <summary>
/// Reads one JSON object into a new ShapeFormat4, or returns null after handing a non-object value
/// to the handler. The reader may start at None, with nothing read yet, or on the value's first
/// token.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 ReadSchemeColor2(
 JsonReader reader,
 UnknownValueHandler handler
){
 // A fresh reader has no current token, so one Read brings it to the first token; if that read
 // fails, the token stays None and the non-object path below handles it.
 if(reader.TokenType==JsonToken.None){
  reader.Read();
 }
 if(reader.TokenType!=JsonToken.StartObject){
  // A null, scalar or array here yields null rather than an empty ShapeFormat4, so callers can
  // tell an unusable value from {}.
  handler.SkipUnknownValue("SjsCtSchemeColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
  return null;
 }
 GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 @do = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4();
 // Depth of the StartObject. In Json.NET the matching EndObject reports the same depth; for
 // example, an object inside a root array is at depth 1 on both braces.
 int @if = reader.Depth;
 // Steps past StartObject so the loop starts on the first property or, for {}, directly on
 // EndObject.
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadSchemeColorTransforms(reader, @do, handler);
 // Confirms the loop stopped on this object's own EndObject and not at some other nesting level.
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Runs the same property loop as ReadColorTransforms, with the same keys, the same readers and the
/// same target property names, but writes into a ShapeFormat4. The loops share no code, so each
/// key's handling is written out separately in each one.
/// </summary>
private static void ReadSchemeColorTransforms(
 JsonReader reader,
 GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 b,
 UnknownValueHandler handler
) {
 do{
  switch(reader.TokenType){
   case JsonToken.PropertyName:
    string @do = (string)reader.Value;
    switch(@do){
     case "val":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      // As in the other loops, null clears Text, and an object or array is skipped and leaves Text
      // as it was.
      if(reader.TokenType==JsonToken.Null){
       b.Text = null;
      }else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray){
       handler.SkipUnknownValue("", @do, reader);
      }else{
       b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(
        Convert.ToString(reader.Value)
       );
      }
      break;
     case "tint":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.BackgroundColor = null;
      }else{
       b.BackgroundColor = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "shade":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ForegroundColor = null;
      }else{
       b.ForegroundColor = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "inv":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.FillStyle = null;
      }else{
       // ReadInverseTransform receives the reader on the value's first token and must leave it on
       // that value's last token for the loop's next Read.
       b.FillStyle = ReadInverseTransform(reader, handler);
      }
      break;
     case "gray":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.EffectStyle = null;
      }else{
       b.EffectStyle = ReadGrayscaleTransform(reader, handler);
      }
      break;
     case "alpha":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.TextColor = null;
      }else{
       b.TextColor = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "alphaOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.FillColor = null;
      }else{
       b.FillColor = ReadFixedPercentage(reader, handler);
      }
      break;
     case "alphaMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OutlineColor = null;
      }else{
       b.OutlineColor = ReadPositivePercentage(reader, handler);
      }
      break;
     case "hue":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ScaleValue = null;
      }else{
       b.ScaleValue = ReadPositiveFixedAngle(reader, handler);
      }
      break;
     case "hueOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.MarginValue = null;
      }else{
       b.MarginValue = ReadAngle(reader, handler);
      }
      break;
     case "hueMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ShadowColor = null;
      }else{
       b.ShadowColor = ReadPositivePercentage(reader, handler);
      }
      break;
     case "sat":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Width = null;
      }else{
       b.Width = ReadPercentage(reader, handler);
      }
      break;
     case "satOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Height = null;
      }else{
       b.Height = ReadPercentage(reader, handler);
      }
      break;
     case "satMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OffsetX = null;
      }else{
       b.OffsetX = ReadPercentage(reader, handler);
      }
      break;
     case "lum":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OffsetY = null;
      }else{
       b.OffsetY = ReadPercentage(reader, handler);
      }
      break;
     case "lumOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ScaleX = null;
      }else{
       b.ScaleX = ReadPercentage(reader, handler);
      }
      break;
     case "lumMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ScaleY = null;
      }else{
       b.ScaleY = ReadPercentage(reader, handler);
      }
      break;
     default:
      // Unknown names are handed off here, and the loop continues with the next property rather
      // than stopping.
      handler.SkipUnknownProperty("", @do, reader);
      break;
    }
    break;
   case JsonToken.EndObject:
    return;
   default:
    // A stray token at object level aborts the whole read; it is not skipped.
    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
  }
 }while(reader.Read());
}

/// <summary>
/// Reads one JSON object into a new TextStyleSet, using the same entry, depth and exit checks as
/// ReadSchemeColor2. Non-object input returns null after the handler sees it.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet ReadSrgbColor(
 JsonReader reader,
 UnknownValueHandler handler
){
 if(reader.TokenType==JsonToken.None){
  reader.Read();
 }
 if(reader.TokenType!=JsonToken.StartObject){
  // The type label passed to the handler differs from the one ReadSchemeColor2 passes, so the
  // handler can tell which reader rejected the value.
  handler.SkipUnknownValue("SjsCtSrgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
  return null;
 }
 GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet @do = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet();
 // The recorded depth must match the EndObject that ReadSrgbColorTransforms stops on.
 int @if = reader.Depth;
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadSrgbColorTransforms(reader, @do, handler);
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Uses the same keys and the same per-key readers as the other two loops; only the target
/// properties differ. val goes to Caption, tint to Outline, shade to OutlineAlt, inv to Shadow,
/// gray to Glow, and the rest continue the same way down to lumMod, which goes to Shape3DDepth.
/// </summary>
private static void ReadSrgbColorTransforms(
 JsonReader reader,
 GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet b,
 UnknownValueHandler handler
) {
 do{
  switch(reader.TokenType){
   case JsonToken.PropertyName:
    string @do = (string)reader.Value;
    switch(@do){
     case "val":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Caption = null;
      }else if(reader.TokenType==JsonToken.StartObject||reader.TokenType==JsonToken.StartArray){
       handler.SkipUnknownValue("", @do, reader);
      }else{
       // The scalar-to-string conversion is the same as for Text in the other loops; the result
       // goes to Caption.
       b.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(
        Convert.ToString(reader.Value)
       );
      }
      break;
     case "tint":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Outline = null;
      }else{
       b.Outline = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "shade":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OutlineAlt = null;
      }else{
       b.OutlineAlt = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "inv":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Shadow = null;
      }else{
       b.Shadow = ReadInverseTransform(reader, handler);
      }
      break;
     case "gray":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Glow = null;
      }else{
       b.Glow = ReadGrayscaleTransform(reader, handler);
      }
      break;
     case "alpha":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.OutlineCopy = null;
      }else{
       b.OutlineCopy = ReadPositiveFixedPercentage(reader, handler);
      }
      break;
     case "alphaOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.SoftEdge = null;
      }else{
       // alphaOff again uses ReadFixedPercentage, which matches its pairing in the other two
       // loops.
       b.SoftEdge = ReadFixedPercentage(reader, handler);
      }
      break;
     case "alphaMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Reflection = null;
      }else{
       b.Reflection = ReadPositivePercentage(reader, handler);
      }
      break;
     case "hue":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Theme = null;
      }else{
       b.Theme = ReadPositiveFixedAngle(reader, handler);
      }
      break;
     case "hueOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Scene = null;
      }else{
       b.Scene = ReadAngle(reader, handler);
      }
      break;
     case "hueMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.ReflectionCopy = null;
      }else{
       b.ReflectionCopy = ReadPositivePercentage(reader, handler);
      }
      break;
     case "sat":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Shape3D = null;
      }else{
       b.Shape3D = ReadPercentage(reader, handler);
      }
      break;
     case "satOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Shape3DAlt = null;
      }else{
       b.Shape3DAlt = ReadPercentage(reader, handler);
      }
      break;
     case "satMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Shape3DTop = null;
      }else{
       b.Shape3DTop = ReadPercentage(reader, handler);
      }
      break;
     case "lum":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Shape3DBottom = null;
      }else{
       b.Shape3DBottom = ReadPercentage(reader, handler);
      }
      break;
     case "lumOff":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Shape3DSide = null;
      }else{
       b.Shape3DSide = ReadPercentage(reader, handler);
      }
      break;
     case "lumMod":
      if(!reader.Read()){
       throw handler.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(reader.TokenType==JsonToken.Null){
       b.Shape3DDepth = null;
      }else{
       b.Shape3DDepth = ReadPercentage(reader, handler);
      }
      break;
     default:
      // Unknown properties are handed to the handler by name, and the loop goes on to the next
      // one.
      handler.SkipUnknownProperty("", @do, reader);
      break;
    }
    break;
   case JsonToken.EndObject:
    return;
   default:
    throw handler.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
  }
 }while(reader.Read());
}

/// <summary>
/// Reads a JSON array into a list of ShapeFormat, accepting a reader at None or already on the
/// array's first token. The returned List keeps one slot per array element.
/// </summary>
private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat> ReadAnchorChoices(
 JsonReader reader,
 UnknownValueHandler handler
){
 // Here, unlike in the object readers, a failed first read is reported as truncation and throws.
 if(reader.TokenType==JsonToken.None&&!reader.Read()){
  throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(reader.TokenType!=JsonToken.StartArray){
  // Non-array input yields null, while [] yields an empty list, so callers can treat absent and
  // empty values differently.
  handler.SkipUnknownValue("IReadOnlyListOfSjsEgAnchor", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat>();
 // Depth of the StartArray; the matching EndArray has the same depth, and the check below relies
 // on this.
 int @if = reader.Depth;
 // Steps past StartArray so the item loop starts on the first element or, for [], directly on
 // EndArray.
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadAnchorChoiceItems(reader, @do, handler);
 // Confirms the item loop returned on this array's own EndArray.
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Adds exactly one entry per array element, in order, so indexes line up with the JSON array. For
/// example, [{...}, null, 5] gives three entries, and the last two are null.
/// </summary>
private static void ReadAnchorChoiceItems(
 JsonReader reader,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat> b,
 UnknownValueHandler handler
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat @do;
  switch(reader.TokenType){
   case JsonToken.StartObject:
    // The element reader gets the reader on StartObject and must leave it on the matching
    // EndObject, so the next Read reaches the following element.
    @do = DrawingJsonReader2.ReadDrawingAnchorChoice(reader, handler);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    // An element of the wrong kind becomes a null placeholder after the handler sees it; it is not
    // dropped, so the indexes of later elements do not shift.
    handler.SkipUnknownValue("IReadOnlyListOfSjsEgAnchor", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(reader.Read());
}

/// <summary>
/// Reads a JSON array of integers into a list of nullable ints, with the same entry,
/// null-on-non-array and depth rules as the other list readers.
/// </summary>
private static IReadOnlyList<int?> ReadNullableIntList(
 JsonReader reader,
 UnknownValueHandler handler
){
 if(reader.TokenType==JsonToken.None&&!reader.Read()){
  throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(reader.TokenType!=JsonToken.StartArray){
  handler.SkipUnknownValue("IReadOnlyListOfInt32", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
  return null;
 }
 // The list holds int? so that JSON nulls and rejected elements can keep their positions.
 List<int?> @do = new List<int?>();
 int @if = reader.Depth;
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadNullableIntItems(reader, @do, handler);
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Like the object-element loops, this adds one entry per element and returns on EndArray, leaving
/// the reader there for the depth check.
/// </summary>
private static void ReadNullableIntItems(
 JsonReader reader,
 List<int?> b,
 UnknownValueHandler handler
) {
 do{
  int? @do;
  switch(reader.TokenType){
   case JsonToken.Integer:
    // Json.NET usually exposes integer tokens as Int64, so a value outside the Int32 range, such
    // as 3000000000, makes Convert.ToInt32 throw OverflowException.
    @do = Convert.ToInt32(reader.Value);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    // A float such as 1.5 or a string such as "3" is not converted; the handler sees it, and null
    // is recorded in its place. For example, [1, 1.5, null] gives 1, null, null.
    handler.SkipUnknownValue("IReadOnlyListOfInt32", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(reader.Read());
}

/// <summary>
/// Reads a JSON array of objects into a list of ShapeContainer, using the same truncation,
/// non-array and depth rules as ReadAnchorChoices.
/// </summary>
private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> ReadEffectChoices(
 JsonReader reader,
 UnknownValueHandler handler
){
 if(reader.TokenType==JsonToken.None&&!reader.Read()){
  throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(reader.TokenType!=JsonToken.StartArray){
  handler.SkipUnknownValue("IReadOnlyListOfSjsEgEffect", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer>();
 int @if = reader.Depth;
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 // The item loop must return on the EndArray for the depth check below to pass.
 ReadEffectChoiceItems(reader, @do, handler);
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Adds one ShapeContainer, or a null placeholder, per array element, in order.
/// </summary>
private static void ReadEffectChoiceItems(
 JsonReader reader,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> b,
 UnknownValueHandler handler
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer @do;
  switch(reader.TokenType){
   case JsonToken.StartObject:
    // ReadEffectContainer2 is entered on StartObject and must return with the reader on that
    // object's EndObject.
    @do = ReadEffectContainer2(reader, handler);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    handler.SkipUnknownValue("IReadOnlyListOfSjsEgEffect", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(reader.Read());
}

/// <summary>
/// Reads a JSON array into a list of ChartSeries, using the same truncation, non-array and depth
/// rules as the other list readers.
/// </summary>
private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries> ReadGroupShapeChoices(
 JsonReader reader,
 UnknownValueHandler handler
){
 if(reader.TokenType==JsonToken.None&&!reader.Read()){
  throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(reader.TokenType!=JsonToken.StartArray){
  handler.SkipUnknownValue("IReadOnlyListOfSjsGroupShapeItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries>();
 int @if = reader.Depth;
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 // The item loop leaves the reader on EndArray, and that is what lets the depth check pass.
 ReadGroupShapeChoiceItems(reader, @do, handler);
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Null, or a value of the wrong kind, still takes a slot, so the list length always equals the
/// element count of the JSON array.
/// </summary>
private static void ReadGroupShapeChoiceItems(
 JsonReader reader,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries> b,
 UnknownValueHandler handler
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries @do;
  switch(reader.TokenType){
   case JsonToken.StartObject:
    // Each object element goes to ReadGroupShapeItem on its StartObject, and the reader must come
    // back on that object's EndObject.
    @do = ReadGroupShapeItem(reader, handler);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    handler.SkipUnknownValue("IReadOnlyListOfSjsGroupShapeItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(reader.Read());
}

/// <summary>
/// Reads a JSON array of objects into a list of ValueTag, using the same shape as the other list
/// readers; non-array input yields null and [] yields an empty list.
/// </summary>
private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> ReadGeomGuides(
 JsonReader reader,
 UnknownValueHandler handler
){
 if(reader.TokenType==JsonToken.None&&!reader.Read()){
  throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(reader.TokenType!=JsonToken.StartArray){
  handler.SkipUnknownValue("IReadOnlyListOfSjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag>();
 int @if = reader.Depth;
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadGeomGuideItems(reader, @do, handler);
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Adds one ValueTag, or a null placeholder, per array element, and returns on EndArray.
/// </summary>
private static void ReadGeomGuideItems(
 JsonReader reader,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> b,
 UnknownValueHandler handler
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag @do;
  switch(reader.TokenType){
   case JsonToken.StartObject:
    // The element reader here is DrawingJsonReader.ReadGeomGuide, from a different class than the
    // element readers called elsewhere in this code.
    @do = DrawingJsonReader.ReadGeomGuide(reader, handler);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    handler.SkipUnknownValue("IReadOnlyListOfSjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(reader.Read());
}

/// <summary>
/// Reads a JSON array of objects into a list of DataPoint, using the same truncation, non-array and
/// depth rules as the other list readers.
/// </summary>
private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> ReadGradientStops(
 JsonReader reader,
 UnknownValueHandler handler
){
 if(reader.TokenType==JsonToken.None&&!reader.Read()){
  throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(reader.TokenType!=JsonToken.StartArray){
  handler.SkipUnknownValue("IReadOnlyListOfSjsCtGradientStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint>();
 int @if = reader.Depth;
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadGradientStopItems(reader, @do, handler);
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

/// <summary>
/// Keeps one DataPoint slot per array element, so the order of the stops in the JSON is preserved
/// in the list.
/// </summary>
private static void ReadGradientStopItems(
 JsonReader reader,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> b,
 UnknownValueHandler handler
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint @do;
  switch(reader.TokenType){
   case JsonToken.StartObject:
    // DrawingJsonReader.ReadGradientStop starts on the element's StartObject and must finish on
    // its EndObject.
    @do = DrawingJsonReader.ReadGradientStop(reader, handler);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    // A non-object, non-null stop is passed to the handler and recorded as null, not removed.
    handler.SkipUnknownValue("IReadOnlyListOfSjsCtGradientStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, reader);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(reader.Read());
}

/// <summary>
/// Reads a JSON array into a list of PartFormats, using the same null-on-non-array and depth checks
/// as the other list readers.
/// </summary>
private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats> ReadColorChoices(
 JsonReader reader,
 UnknownValueHandler handler
){
 if(reader.TokenType==JsonToken.None&&!reader.Read()){
  throw handler.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(reader.TokenType!=JsonToken.StartArray){
  handler.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, reader);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats>();
 int @if = reader.Depth;
 if(!reader.Read()){
  throw handler.CreateException("Error reading from JsonReader. File was truncated.");
 }
 // The element loop is AppendColorChoices rather than a loop in this method; the depth check below
 // requires it to return with the reader on this array's EndArray.
 AppendColorChoices(reader, @do, handler);
 if(reader.Depth!=@if){
  throw handler.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}
}
}
