/*
 * Parses JSON chart-drawing settings into model objects, one static method per object kind, all
 * driven by one shared Newtonsoft JsonTextReader. Each method notes the reader's depth on entry
 * and then reads tokens until the EndObject at that depth or shallower. Along the way it
 * dispatches on property names. A key either triggers one Read and a Convert of the value token,
 * or is handed to another reader method that consumes its own sub-object. That method leaves the
 * reader on the sub-object's closing brace, so the outer loop carries on with the next sibling
 * key. Some methods match no keys at all and only skip past the object, returning a fixed enum
 * value or an empty model. ReadOptionalFlag is the one method that reads a single boolean token
 * instead of an object.
 */
using System;
namespace GrapeCity.Documents.Excel{using Drawing.OOModels; internal partial class ChartJsonReader{public static ShapeOffset ReadShapeGeometry(Newtonsoft.Json.JsonTextReader reader){var result=
new ShapeOffset();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.
PropertyName){switch(reader.Value as string){case"w":reader.Read();result.Horizontal=Convert.ToInt64(reader.Value);break;case"h":reader.
Read();result.Vertical=Convert.ToInt64(reader.Value);break;case"prst":reader.Read();result.ShapeType=(BevelPreset)Convert.ToInt32(reader.Value);break;}}
}return result;}public static MaterialPreset ReadMaterialPreset(Newtonsoft.Json.JsonTextReader reader){var result=MaterialPreset.legacyMatte;int depth=reader.Depth;while(reader.Read()){if(reader.
TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){_=reader.Value;}}return result;}public
 static ShapeEffectOptions ReadShape3D(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeEffectOptions();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=
reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"bevelT":result.Offset=ReadShapeGeometry(reader);break;
// The top and bottom bevel objects share ReadShapeGeometry, and both colour objects share
// ReadFillColor. Each nested reader is called while the reader sits on the property name, so it
// records that name's depth and stops at the matching closing brace.
case"bevelB":result.SecondaryOffset=ReadShapeGeometry(reader);break;case"extrusionClr":result.Start=ReadFillColor(reader);break;case"contourClr":result.End=ReadFillColor(reader);
// Unlike the integer fields elsewhere, z, extrusionH and contourW are read as doubles. Each goes
// through the same two steps, PointsToPixels with a second argument of -1 and then PointsToEmu,
// before being stored. By contrast, ReadPoint3D2 stores its z key directly as an Int64 with no
// conversion.
break;case"extLst":result.Color=ReadExtensionList(reader);break;case"z":reader.Read();result.BlurRadius=(FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels((Convert.ToDouble(reader.Value)),-
1)));break;case"extrusionH":reader.Read();result.Distance=(FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels((Convert.ToDouble(reader.Value)),-1)));break;case"contourW":
reader.Read();result.Angle=(FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels((Convert.ToDouble(reader.Value)),-1)));break;case"prstMaterial":reader.Read();result.Matte=(MaterialPreset)
Convert.ToInt32(reader.Value);break;}}}return result;}public static ShapeZOffset ReadPoint3D2(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeZOffset();int depth=reader.
Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName&&reader.Value as
 string=="z"){reader.Read();result.Amount=Convert.ToInt64(reader.Value);}}return result;}public static ShapeSizeLimit ReadThresholdEffect(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeSizeLimit();
// Depth trace for the loop shared by every method here. Called on property name "thresh"-holder at
// depth 1, the next Read gives StartObject at depth 1 and inner keys at depth 2. Any deeper object
// closes at depth 2, and since 1 >= 2 is false the loop continues. The object's own EndObject at
// depth 1 satisfies 1 >= 1 and ends the loop.
int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName
&&reader.Value as string=="thresh"){result.Limits=ReadIntegerValue(reader,true);}}return result;}public static ShapeSnapshot ReadPassThroughEffect(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeSnapshot();
// ReadPassThroughEffect stores nothing from the JSON; discarding reader.Value is a no-op. The loop
// exists only to move the reader past the whole object. Without it, the caller's next Read would
// land inside this object and its inner keys would be matched as the caller's own.
int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){
// ReadUnsupportedEffect uses the same skip-only loop as ReadPassThroughEffect; only the returned
// model type differs.
_=reader.Value;}}return result;}public static ShapeBookmark ReadUnsupportedEffect(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeBookmark();int depth=reader.Depth;while(reader.Read()){
// The returned ShapeBookmark holds just its constructor defaults whatever the JSON contained, so
// an empty object and a fully populated one give the same result.
if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){_=reader.Value;}}return result;
}public static ShapeEffectSet ReadColorChoice2(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeEffectSet();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&
depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;
// This colour-choice mapping stores hslClr in Shadow and sysClr in Glow, and schemeClr goes to
// Effect. That is the reverse of ReadColorChoiceFill and its siblings below, so keep each method's
// own mapping when editing. A repeated key overwrites the earlier value, and a JSON object holding
// several colour kinds fills several fields.
case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;case"sysClr":result.Glow=ReadColor(reader);break;case"schemeClr":
result.Effect=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;}}}return result;}public static ShapeRenderOptions ReadAlphaEffect(Newtonsoft.Json.JsonTextReader reader){var
 result=new ShapeRenderOptions();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==
Newtonsoft.Json.JsonToken.PropertyName&&reader.Value as string=="amt"){result.Limits=ReadIntegerValue(reader,true);}}return result;}public static ShapeTimeOffset ReadSoftEdgeEffect(Newtonsoft.Json.JsonTextReader reader){var
 result=new ShapeTimeOffset();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==
Newtonsoft.Json.JsonToken.PropertyName&&reader.Value as string=="rad"){reader.Read();result.Duration=Convert.ToInt64(reader.Value);}}return result;}public 
static ShapeIndex ReadAlphaValue(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeIndex();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=
reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName&&reader.Value as string=="a"){reader.Read();result.Index=Convert.ToInt32(reader.
Value);}}return result;}public static ShapeGroupData ReadThresholdMap(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeGroupData();int depth=reader.Depth;while(reader.Read()){if(reader.
TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName&&reader.Value as string=="thresh"){result.Limits=
ReadIntegerValue(reader,true);}}return result;}public static ScaleOptions2 ReadGlowEffect(Newtonsoft.Json.JsonTextReader reader){var result=new ScaleOptions2();int depth=reader.Depth;while(reader.Read()){if(
reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"rad":
reader.Read();result.Offset=Convert.ToInt64(reader.Value);break;case"grow":reader.Read();result.Visible=Convert.ToBoolean(reader.Value);break;}}
}return result;}public static GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet ReadColorChangeEffect(Newtonsoft.Json.JsonTextReader reader){var result=new GrapeCity.Documents.Excel.Drawing.OOModels.BorderSet();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==
Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"clrFrom":
result.Outline=ReadFillColor(reader);break;case"clrTo":result.Shadow=ReadFillColor(reader);break;case"useA":reader.Read();result.Enabled=Convert.ToBoolean(reader.Value);
// ReadColorChoiceFill sends scrgbClr to Fill, srgbClr to Line, hslClr to Glow, sysClr to Shadow,
// schemeClr to Effects and prstClr to Reflection. ReadColorChoiceLine, ReadColorChoiceShadow,
// ReadOuterShadow, ReadReflectionEffect and ReadInnerShadow reuse this same six-key mapping and
// only add their own extra keys.
break;}}}return result;}public static ChartAreaFormat ReadColorChoiceFill(Newtonsoft.Json.JsonTextReader reader){var result=new ChartAreaFormat();int depth=reader.Depth;while(reader.Read()){if(
reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"scrgbClr":
result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=
ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;}}}return result;}public
 static ShapeFormat ReadColorChoiceLine(Newtonsoft.Json.JsonTextReader reader){var result=new ShapeFormat();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=
reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;
// Same colour mapping as ReadColorChoiceFill; only the result type, ShapeFormat, differs. Keys
// other than the six colour kinds are passed over by the loop.
case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":
result.Effects=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;}}}return result;}public static TextFormat2 ReadColorChoiceShadow(Newtonsoft.Json.JsonTextReader reader){var
 result=new TextFormat2();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==
Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);
// In ReadColorChoiceShadow the hslClr and sysClr targets follow the Fill/Line group (Glow, then
// Shadow), not the ReadColorChoice2 order.
break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;
case"prstClr":result.Reflection=ReadColorChoice(reader);break;case"rad":reader.Read();result.Angle=Convert.ToInt64(reader.Value);break;}}}return result;
}public static PlaceholderOptions ReadEmptyFill(Newtonsoft.Json.JsonTextReader reader){var result=new PlaceholderOptions();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&
depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){_=reader.Value;}}return result;}public static ErrorBarOptions2 ReadHslAdjustment(Newtonsoft.Json.JsonTextReader
 reader){var result=new ErrorBarOptions2();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(
reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"hue":reader.Read();result.Gap=Convert.ToInt32(reader.Value);break;
// hue is read directly as an Int32. sat and lum go through ReadIntegerValue with true, which
// handles the advance to the value itself; that is why there is no reader.Read() before those two
// calls.
case"sat":result.Left=ReadIntegerValue(reader,true);break;case"lum":result.Right=ReadIntegerValue(reader,true);break;}}}return result;}public static ChartSeriesFormat ReadOuterShadow(Newtonsoft.Json.JsonTextReader reader)
{var result=new ChartSeriesFormat();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.
TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);
// ReadOuterShadow starts with the shared six-key colour mapping, so a shadow colour and its
// geometry can arrive in one object in any key order.
break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;
// The blurRad and dist values are stored as Int64 in Width and Height, but dir goes through
// Convert.ToInt32 into Depth. A dir value outside the Int32 range therefore throws
// OverflowException, while the same number under blurRad would be accepted.
case"prstClr":result.Reflection=ReadColorChoice(reader);break;case"blurRad":reader.Read();result.Width=Convert.ToInt64(reader.Value);break;case"dist":
reader.Read();result.Height=Convert.ToInt64(reader.Value);break;case"dir":reader.Read();result.Depth=Convert.ToInt32(reader.Value);break;}}}
// ReadBrightnessContrast reads bright into Top and contrast into Bottom, both through
// ReadIntegerValue. If a key is absent, its field keeps the default set by new PaddingOptions.
return result;}public static GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions ReadBrightnessContrast(Newtonsoft.Json.JsonTextReader reader){var result=new GrapeCity.Documents.Excel.Drawing.OOModels.PaddingOptions();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.
EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"bright":result.Top=
ReadIntegerValue(reader,true);break;case"contrast":result.Bottom=ReadIntegerValue(reader,true);break;}}}return result;}public static ChartPlotOptions ReadReflectionEffect(Newtonsoft.Json.JsonTextReader reader){var result=new
 ChartPlotOptions();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName)
{switch(reader.Value as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":
result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;case"prstClr":result.
Reflection=ReadColorChoice(reader);break;case"blurRad":reader.Read();result.Opacity=Convert.ToInt64(reader.Value);break;case"dist":reader.Read();result.Scale=Convert.
ToInt64(reader.Value);break;case"dir":reader.Read();result.Rank=Convert.ToInt32(reader.Value);break;case"sx":result.MinBound=ReadIntegerValue(reader,true);break;
// In ReadReflectionEffect sx and sy go through ReadIntegerValue, while kx and ky are read directly
// as Int32. The two pairs therefore differ in how their values are taken, and a change to one path
// does not affect the other.
case"sy":result.MaxBound=ReadIntegerValue(reader,true);break;case"kx":reader.Read();result.Spacing=Convert.ToInt32(reader.Value);break;case"ky":reader.Read();result.
Order=Convert.ToInt32(reader.Value);break;case"algn":reader.Read();result.Kind=(Alignment)Convert.ToInt32(reader.Value);break;case"rotWithShape":
reader.Read();result.Visible=Convert.ToBoolean(reader.Value);break;}}}return result;}public static ShadowPreset ReadShadowPresetDefault(Newtonsoft.Json.JsonTextReader reader){var result=ShadowPreset.
shdw1;int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName)
{_=reader.Value;}}return result;}public static ChartLegendOptions2 ReadInnerShadow(Newtonsoft.Json.JsonTextReader reader){var result=new ChartLegendOptions2();int depth=reader.Depth;while(reader.
Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string)
{case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":
result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;case"prst":reader.
Read();result.Layout=(ShadowPreset)Convert.ToInt32(reader.Value);break;case"dist":reader.Read();result.Offset=Convert.ToInt64(reader.Value);break;
// In ReadInnerShadow dir lands in Position as an Int32 while dist goes to Offset as an Int64.
// ReadShadowTransform, which starts here, handles the largest key set in this file and mixes
// direct reads with ReadIntegerValue calls.
case"dir":reader.Read();result.Position=Convert.ToInt32(reader.Value);break;}}}return result;}public static ChartTextOptions ReadShadowTransform(Newtonsoft.Json.JsonTextReader reader){var
 result=new ChartTextOptions();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==
Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"blurRad":reader.Read();result.Timeout=Convert.ToInt64(reader.Value);break;
// The four gradient keys stA, stPos, endA and endPos all go through ReadIntegerValue, into Start,
// End, Step and Range. None of them has its own reader.Read() before the call.
case"stA":result.Start=ReadIntegerValue(reader,true);break;case"stPos":result.End=ReadIntegerValue(reader,true);break;case"endA":result.Step=ReadIntegerValue(reader,true);break;case"endPos":
result.Range=ReadIntegerValue(reader,true);break;case"dist":reader.Read();result.Delay=Convert.ToInt64(reader.Value);break;case"dir":reader.Read();result.Repeat=Convert.
ToInt32(reader.Value);break;case"fadeDir":reader.Read();result.Interval=Convert.ToInt32(reader.Value);break;case"sx":result.Left=ReadIntegerValue(reader,true);
// As in ReadReflectionEffect, sx and sy go through ReadIntegerValue while kx and ky are plain
// Int32 reads. Here they land in Left, Right, Top and Bottom.
break;case"sy":result.Right=ReadIntegerValue(reader,true);break;case"kx":reader.Read();result.Top=Convert.ToInt32(reader.Value);break;case"ky":reader.Read();
result.Bottom=Convert.ToInt32(reader.Value);break;case"algn":reader.Read();result.Mode=(Alignment)Convert.ToInt32(reader.Value);break;case"rotWithShape":
reader.Read();result.Enabled=Convert.ToBoolean(reader.Value);break;}}}return result;}public static RangeSpacing ReadTranslateEffect(Newtonsoft.Json.JsonTextReader reader){var result=new
 RangeSpacing();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName)
{switch(reader.Value as string){case"tx":result.Start=ReadIntegerValue(reader,true);break;case"ty":result.End=ReadIntegerValue(reader,true);break;}}}return result;}public
 static PositionOffset ReadLuminanceEffect(Newtonsoft.Json.JsonTextReader reader){var result=new PositionOffset();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=
reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName&&reader.Value as string=="rad"){reader.Read();result.Value=Convert.ToInt64(reader.
Value);}}return result;}public static BorderSpacing ReadHueEffect(Newtonsoft.Json.JsonTextReader reader){var result=new BorderSpacing();int depth=reader.Depth;while(reader.Read()){if(reader.
TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"hue":
reader.Read();result.Index=Convert.ToInt32(reader.Value);break;case"amt":result.Style=ReadIntegerValue(reader,true);break;}}}return result;}public static ChartGridOptions
 ReadTransformEffect(Newtonsoft.Json.JsonTextReader reader){var result=new ChartGridOptions();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;
}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"sx":result.Start=ReadIntegerValue(reader,true);break;case"sy":result.End=ReadIntegerValue(reader,true);
// In ReadTransformEffect tx and ty are read directly as Int64 into Min and Max. In
// ReadTranslateEffect the same key names go through ReadIntegerValue, so equal key names do not
// imply equal handling.
break;case"kx":reader.Read();result.Rows=Convert.ToInt32(reader.Value);break;case"ky":reader.Read();result.Columns=Convert.ToInt32(reader.
Value);break;case"tx":reader.Read();result.Min=Convert.ToInt64(reader.Value);break;case"ty":reader.Read();result.Max=Convert.ToInt64(
reader.Value);break;}}}return result;}public static ChartElement2 ReadGradientStopColor(Newtonsoft.Json.JsonTextReader reader){var result=new ChartElement2();int depth=reader.Depth;while(reader.Read()
){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){
// ReadGradientStopColor uses the third colour mapping: hslClr goes to Shadow and sysClr to Glow as
// in ReadColorChoice2, but schemeClr goes to SoftEdge and prstClr to ThreeD.
case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;
// Each colour kind fills its own field, so the result can hold several colours at once. A later
// duplicate of the same key replaces the earlier one.
case"sysClr":result.Glow=ReadColor(reader);break;case"schemeClr":result.SoftEdge=ReadTransforms(reader);break;case"prstClr":result.ThreeD=ReadColorChoice(reader);
// ReadOptionalFlag does not loop over an object. ReadAsBoolean consumes exactly one value token.
// Only a true value yields a new ChartPlotArea; false or a JSON null both return
// default(ChartPlotArea).
break;}}}return result;}public static ChartPlotArea ReadOptionalFlag(Newtonsoft.Json.JsonTextReader reader){var result=reader.ReadAsBoolean();if(result!=null&&result.Value){return new
 ChartPlotArea();}return default(ChartPlotArea);}public static ChartWall ReadFillColor2(Newtonsoft.Json.JsonTextReader reader){var result=new ChartWall();int depth=reader.Depth;while(reader.Read()
){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){
// ReadFillColor2 repeats the ReadGradientStopColor mapping exactly, with SoftEdge and ThreeD as
// the targets for schemeClr and prstClr.
case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;
// The nested colour readers are entered on the property name, so each one consumes its own
// sub-object and returns with the reader on that sub-object's closing brace.
case"sysClr":result.Glow=ReadColor(reader);break;case"schemeClr":result.SoftEdge=ReadTransforms(reader);break;case"prstClr":result.ThreeD=ReadColorChoice(reader);
// ReadLineColor, starting here, is the third method to use the ReadGradientStopColor mapping; its
// result type is ChartFloor.
break;}}}return result;}public static ChartFloor ReadLineColor(Newtonsoft.Json.JsonTextReader reader){var result=new ChartFloor();int depth=reader.Depth;while(reader.Read()){if(
reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"scrgbClr"
:result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;case"sysClr":
result.Glow=ReadColor(reader);break;case"schemeClr":result.SoftEdge=ReadTransforms(reader);break;case"prstClr":result.ThreeD=ReadColorChoice(reader);break;}}}return
 result;}public static LineFormatState ReadLinearGradient(Newtonsoft.Json.JsonTextReader reader){var result=new LineFormatState();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&
depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"ang":reader.Read();result.Size=Convert.
ToInt32(reader.Value);break;case"angSpecified":reader.Read();result.SizeSet=Convert.ToBoolean(reader.Value);break;case"scaled":reader.
Read();result.Weight=Convert.ToBoolean(reader.Value);break;case"scaledSpecified":reader.Read();result.WeightSet=Convert.ToBoolean(reader.Value);
// In ReadLinearGradient the SizeSet and WeightSet flags come only from their own angSpecified and
// scaledSpecified keys. Reading ang or scaled does not set them, so {"ang":5} leaves SizeSet at
// its default. ReadPathShapeDefault, starting here, skips its object and returns
// ImageClipShape.shape in every case.
break;}}}return result;}public static ImageClipShape ReadPathShapeDefault(Newtonsoft.Json.JsonTextReader reader){var result=ImageClipShape.shape;int depth=reader.Depth;while(reader.Read()){if(
reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){_=reader.Value;}}return result;}public
 static DataLabelFormat ReadFillPath(Newtonsoft.Json.JsonTextReader reader){var result=new DataLabelFormat();int depth=reader.Depth;while(reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=
reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){switch(reader.Value as string){case"fillToRect":result.Brush=ReadRectangleBounds(reader);break;
// For path, the integer is cast to ImageClipShape without range checking. As in
// ReadLinearGradient, OutlineSet is set only from the separate pathSpecified key and never as a
// side effect of reading path.
case"path":reader.Read();result.Outline=(ImageClipShape)Convert.ToInt32(reader.Value);break;case"pathSpecified":reader.Read();result.OutlineSet=Convert.
ToBoolean(reader.Value);break;}}}return result;}public static DragAxis ReadNoneTileMode(Newtonsoft.Json.JsonTextReader reader){var result=DragAxis.none;int depth=reader.Depth;while(
reader.Read()){if(reader.TokenType==Newtonsoft.Json.JsonToken.EndObject&&depth>=reader.Depth){break;}if(reader.TokenType==Newtonsoft.Json.JsonToken.PropertyName){_=reader.Value;}}return
 result;}}}
