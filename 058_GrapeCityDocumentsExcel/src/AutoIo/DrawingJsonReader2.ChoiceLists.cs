using System;
using System.Collections.Generic;
using Newtonsoft.Json;

namespace GrapeCity.Documents.Excel.AutoIo{
internal partial class DrawingJsonReader2{
private static void ReadColorTransforms(
 JsonReader a,
 GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormatWithText b,
 UnknownValueHandler c
) {
 do{
  switch(a.TokenType){
   case JsonToken.PropertyName:
    string @do = (string)a.Value;
    switch(@do){
     case "val":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Text = null;
      }else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray){
       c.SkipUnknownValue("", @do, a);
      }else{
       b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(
        Convert.ToString(a.Value)
       );
      }
      break;
     case "tint":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.BackgroundColor = null;
      }else{
       b.BackgroundColor = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "shade":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ForegroundColor = null;
      }else{
       b.ForegroundColor = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "inv":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.FillStyle = null;
      }else{
       b.FillStyle = ReadInverseTransform(a, c);
      }
      break;
     case "gray":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.EffectStyle = null;
      }else{
       b.EffectStyle = ReadGrayscaleTransform(a, c);
      }
      break;
     case "alpha":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.TextColor = null;
      }else{
       b.TextColor = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "alphaOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.FillColor = null;
      }else{
       b.FillColor = ReadFixedPercentage(a, c);
      }
      break;
     case "alphaMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OutlineColor = null;
      }else{
       b.OutlineColor = ReadPositivePercentage(a, c);
      }
      break;
     case "hue":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ScaleValue = null;
      }else{
       b.ScaleValue = ReadPositiveFixedAngle(a, c);
      }
      break;
     case "hueOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.MarginValue = null;
      }else{
       b.MarginValue = ReadAngle(a, c);
      }
      break;
     case "hueMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ShadowColor = null;
      }else{
       b.ShadowColor = ReadPositivePercentage(a, c);
      }
      break;
     case "sat":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Width = null;
      }else{
       b.Width = ReadPercentage(a, c);
      }
      break;
     case "satOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Height = null;
      }else{
       b.Height = ReadPercentage(a, c);
      }
      break;
     case "satMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OffsetX = null;
      }else{
       b.OffsetX = ReadPercentage(a, c);
      }
      break;
     case "lum":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OffsetY = null;
      }else{
       b.OffsetY = ReadPercentage(a, c);
      }
      break;
     case "lumOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ScaleX = null;
      }else{
       b.ScaleX = ReadPercentage(a, c);
      }
      break;
     case "lumMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ScaleY = null;
      }else{
       b.ScaleY = ReadPercentage(a, c);
      }
      break;
     default:
      c.SkipUnknownProperty("", @do, a);
      break;
    }
    break;
   case JsonToken.EndObject:
    return;
   default:
    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
  }
 }while(a.Read());
}

private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 ReadSchemeColor2(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None){
  a.Read();
 }
 if(a.TokenType!=JsonToken.StartObject){
  b.SkipUnknownValue("SjsCtSchemeColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
  return null;
 }
 GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 @do = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadSchemeColorTransforms(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadSchemeColorTransforms(
 JsonReader a,
 GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat4 b,
 UnknownValueHandler c
) {
 do{
  switch(a.TokenType){
   case JsonToken.PropertyName:
    string @do = (string)a.Value;
    switch(@do){
     case "val":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Text = null;
      }else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray){
       c.SkipUnknownValue("", @do, a);
      }else{
       b.Text = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(
        Convert.ToString(a.Value)
       );
      }
      break;
     case "tint":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.BackgroundColor = null;
      }else{
       b.BackgroundColor = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "shade":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ForegroundColor = null;
      }else{
       b.ForegroundColor = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "inv":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.FillStyle = null;
      }else{
       b.FillStyle = ReadInverseTransform(a, c);
      }
      break;
     case "gray":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.EffectStyle = null;
      }else{
       b.EffectStyle = ReadGrayscaleTransform(a, c);
      }
      break;
     case "alpha":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.TextColor = null;
      }else{
       b.TextColor = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "alphaOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.FillColor = null;
      }else{
       b.FillColor = ReadFixedPercentage(a, c);
      }
      break;
     case "alphaMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OutlineColor = null;
      }else{
       b.OutlineColor = ReadPositivePercentage(a, c);
      }
      break;
     case "hue":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ScaleValue = null;
      }else{
       b.ScaleValue = ReadPositiveFixedAngle(a, c);
      }
      break;
     case "hueOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.MarginValue = null;
      }else{
       b.MarginValue = ReadAngle(a, c);
      }
      break;
     case "hueMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ShadowColor = null;
      }else{
       b.ShadowColor = ReadPositivePercentage(a, c);
      }
      break;
     case "sat":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Width = null;
      }else{
       b.Width = ReadPercentage(a, c);
      }
      break;
     case "satOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Height = null;
      }else{
       b.Height = ReadPercentage(a, c);
      }
      break;
     case "satMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OffsetX = null;
      }else{
       b.OffsetX = ReadPercentage(a, c);
      }
      break;
     case "lum":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OffsetY = null;
      }else{
       b.OffsetY = ReadPercentage(a, c);
      }
      break;
     case "lumOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ScaleX = null;
      }else{
       b.ScaleX = ReadPercentage(a, c);
      }
      break;
     case "lumMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ScaleY = null;
      }else{
       b.ScaleY = ReadPercentage(a, c);
      }
      break;
     default:
      c.SkipUnknownProperty("", @do, a);
      break;
    }
    break;
   case JsonToken.EndObject:
    return;
   default:
    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
  }
 }while(a.Read());
}

private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet ReadSrgbColor(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None){
  a.Read();
 }
 if(a.TokenType!=JsonToken.StartObject){
  b.SkipUnknownValue("SjsCtSrgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
  return null;
 }
 GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet @do = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadSrgbColorTransforms(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadSrgbColorTransforms(
 JsonReader a,
 GrapeCity.Documents.Excel.AutoIo.Drawing.TextStyleSet b,
 UnknownValueHandler c
) {
 do{
  switch(a.TokenType){
   case JsonToken.PropertyName:
    string @do = (string)a.Value;
    switch(@do){
     case "val":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Caption = null;
      }else if(a.TokenType==JsonToken.StartObject||a.TokenType==JsonToken.StartArray){
       c.SkipUnknownValue("", @do, a);
      }else{
       b.Caption = ValueConverter<string, string, XmlEntityEscaper>.Instance.ConvertTo(
        Convert.ToString(a.Value)
       );
      }
      break;
     case "tint":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Outline = null;
      }else{
       b.Outline = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "shade":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OutlineAlt = null;
      }else{
       b.OutlineAlt = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "inv":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Shadow = null;
      }else{
       b.Shadow = ReadInverseTransform(a, c);
      }
      break;
     case "gray":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Glow = null;
      }else{
       b.Glow = ReadGrayscaleTransform(a, c);
      }
      break;
     case "alpha":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.OutlineCopy = null;
      }else{
       b.OutlineCopy = ReadPositiveFixedPercentage(a, c);
      }
      break;
     case "alphaOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.SoftEdge = null;
      }else{
       b.SoftEdge = ReadFixedPercentage(a, c);
      }
      break;
     case "alphaMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Reflection = null;
      }else{
       b.Reflection = ReadPositivePercentage(a, c);
      }
      break;
     case "hue":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Theme = null;
      }else{
       b.Theme = ReadPositiveFixedAngle(a, c);
      }
      break;
     case "hueOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Scene = null;
      }else{
       b.Scene = ReadAngle(a, c);
      }
      break;
     case "hueMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.ReflectionCopy = null;
      }else{
       b.ReflectionCopy = ReadPositivePercentage(a, c);
      }
      break;
     case "sat":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Shape3D = null;
      }else{
       b.Shape3D = ReadPercentage(a, c);
      }
      break;
     case "satOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Shape3DAlt = null;
      }else{
       b.Shape3DAlt = ReadPercentage(a, c);
      }
      break;
     case "satMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Shape3DTop = null;
      }else{
       b.Shape3DTop = ReadPercentage(a, c);
      }
      break;
     case "lum":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Shape3DBottom = null;
      }else{
       b.Shape3DBottom = ReadPercentage(a, c);
      }
      break;
     case "lumOff":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Shape3DSide = null;
      }else{
       b.Shape3DSide = ReadPercentage(a, c);
      }
      break;
     case "lumMod":
      if(!a.Read()){
       throw c.CreateException("Error reading from JsonReader. File was truncated.");
      }
      if(a.TokenType==JsonToken.Null){
       b.Shape3DDepth = null;
      }else{
       b.Shape3DDepth = ReadPercentage(a, c);
      }
      break;
     default:
      c.SkipUnknownProperty("", @do, a);
      break;
    }
    break;
   case JsonToken.EndObject:
    return;
   default:
    throw c.CreateException("Unexpected token while loading JObject. The reader is at unexpected position.");
  }
 }while(a.Read());
}

private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat> ReadAnchorChoices(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None&&!a.Read()){
  throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(a.TokenType!=JsonToken.StartArray){
  b.SkipUnknownValue("IReadOnlyListOfSjsEgAnchor", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat>();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadAnchorChoiceItems(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadAnchorChoiceItems(
 JsonReader a,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat> b,
 UnknownValueHandler c
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeFormat @do;
  switch(a.TokenType){
   case JsonToken.StartObject:
    @do = DrawingJsonReader2.ReadDrawingAnchorChoice(a, c);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    c.SkipUnknownValue("IReadOnlyListOfSjsEgAnchor", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(a.Read());
}

private static IReadOnlyList<int?> ReadNullableIntList(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None&&!a.Read()){
  throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(a.TokenType!=JsonToken.StartArray){
  b.SkipUnknownValue("IReadOnlyListOfInt32", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
  return null;
 }
 List<int?> @do = new List<int?>();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadNullableIntItems(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadNullableIntItems(
 JsonReader a,
 List<int?> b,
 UnknownValueHandler c
) {
 do{
  int? @do;
  switch(a.TokenType){
   case JsonToken.Integer:
    @do = Convert.ToInt32(a.Value);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    c.SkipUnknownValue("IReadOnlyListOfInt32", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(a.Read());
}

private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> ReadEffectChoices(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None&&!a.Read()){
  throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(a.TokenType!=JsonToken.StartArray){
  b.SkipUnknownValue("IReadOnlyListOfSjsEgEffect", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer>();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadEffectChoiceItems(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadEffectChoiceItems(
 JsonReader a,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer> b,
 UnknownValueHandler c
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeContainer @do;
  switch(a.TokenType){
   case JsonToken.StartObject:
    @do = ReadEffectContainer2(a, c);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    c.SkipUnknownValue("IReadOnlyListOfSjsEgEffect", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(a.Read());
}

private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries> ReadGroupShapeChoices(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None&&!a.Read()){
  throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(a.TokenType!=JsonToken.StartArray){
  b.SkipUnknownValue("IReadOnlyListOfSjsGroupShapeItem", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries>();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadGroupShapeChoiceItems(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadGroupShapeChoiceItems(
 JsonReader a,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries> b,
 UnknownValueHandler c
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ChartSeries @do;
  switch(a.TokenType){
   case JsonToken.StartObject:
    @do = ReadGroupShapeItem(a, c);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    c.SkipUnknownValue("IReadOnlyListOfSjsGroupShapeItem", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(a.Read());
}

private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> ReadGeomGuides(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None&&!a.Read()){
  throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(a.TokenType!=JsonToken.StartArray){
  b.SkipUnknownValue("IReadOnlyListOfSjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag>();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadGeomGuideItems(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadGeomGuideItems(
 JsonReader a,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag> b,
 UnknownValueHandler c
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.ValueTag @do;
  switch(a.TokenType){
   case JsonToken.StartObject:
    @do = DrawingJsonReader.ReadGeomGuide(a, c);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    c.SkipUnknownValue("IReadOnlyListOfSjsCtGeomGuide", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(a.Read());
}

private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> ReadGradientStops(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None&&!a.Read()){
  throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(a.TokenType!=JsonToken.StartArray){
  b.SkipUnknownValue("IReadOnlyListOfSjsCtGradientStop", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint>();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 ReadGradientStopItems(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}

private static void ReadGradientStopItems(
 JsonReader a,
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint> b,
 UnknownValueHandler c
) {
 do{
  GrapeCity.Documents.Excel.AutoIo.Drawing.DataPoint @do;
  switch(a.TokenType){
   case JsonToken.StartObject:
    @do = DrawingJsonReader.ReadGradientStop(a, c);
    break;
   case JsonToken.Null:
    @do = null;
    break;
   case JsonToken.EndArray:
    return;
   default:
    c.SkipUnknownValue("IReadOnlyListOfSjsCtGradientStop", UnknownValueHandler.ReferenceMarkers.ArrayElementMarker, a);
    @do = null;
    break;
  }
  b.Add(@do);
 }while(a.Read());
}

private static IReadOnlyList<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats> ReadColorChoices(
 JsonReader a,
 UnknownValueHandler b
){
 if(a.TokenType==JsonToken.None&&!a.Read()){
  throw b.CreateException("Error reading JArray from JsonReader. File was truncated.");
 }
 if(a.TokenType!=JsonToken.StartArray){
  b.SkipUnknownValue("IReadOnlyListOfSjsEgColorChoice", UnknownValueHandler.ReferenceMarkers.StartArrayMarker, a);
  return null;
 }
 List<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats> @do = new List<GrapeCity.Documents.Excel.AutoIo.Drawing.PartFormats>();
 int @if = a.Depth;
 if(!a.Read()){
  throw b.CreateException("Error reading from JsonReader. File was truncated.");
 }
 AppendColorChoices(a, @do, b);
 if(a.Depth!=@if){
  throw b.CreateException("Error reading from JsonReader. The reader is at unexpected position.");
 }
 return @do;
}
}
}
