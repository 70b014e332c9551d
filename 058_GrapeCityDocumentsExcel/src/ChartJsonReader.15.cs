using System;
namespace GrapeCity.Documents.Excel{using Drawing.OOModels; internal partial class ChartJsonReader{public static ShapeOffset ReadShapeGeometry(JsonReader2 reader){var result=
new ShapeOffset();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.
PropertyName){switch(reader.mg as string){case"w":reader.zf();result.Horizontal=Convert.ToInt64(reader.mg);break;case"h":reader.
zf();result.Vertical=Convert.ToInt64(reader.mg);break;case"prst":reader.zf();result.ShapeType=(BevelPreset)Convert.ToInt32(reader.mg);break;}}
}return result;}public static MaterialPreset ReadMaterialPreset(JsonReader2 reader){var result=MaterialPreset.legacyMatte;int depth=reader.mi;while(reader.zf()){if(reader.
mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){_=reader.mg;}}return result;}public
 static ShapeEffectOptions ReadShape3D(JsonReader2 reader){var result=new ShapeEffectOptions();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=
reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"bevelT":result.Offset=ReadShapeGeometry(reader);break;
// In ReadShape3D the keys land in fields whose names do not match them: bevelT and bevelB go to
// Offset and SecondaryOffset, extrusionClr to Start, contourClr to End and extLst to Color.
// Renaming a case or a field breaks the mapping silently, because nothing checks that the two
// agree.
case"bevelB":result.SecondaryOffset=ReadShapeGeometry(reader);break;case"extrusionClr":result.Start=ReadFillColor(reader);break;case"contourClr":result.End=ReadFillColor(reader);
break;case"extLst":result.Color=ReadExtensionList(reader);break;case"z":reader.zf();result.BlurRadius=(FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels((Convert.ToDouble(reader.mg)),-
1)));break;case"extrusionH":reader.zf();result.Distance=(FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels((Convert.ToDouble(reader.mg)),-1)));break;case"contourW":
reader.zf();result.Angle=(FormulaUtil.PointsToEmu(FormulaUtil.PointsToPixels((Convert.ToDouble(reader.mg)),-1)));break;case"prstMaterial":reader.zf();result.Matte=(MaterialPreset)
Convert.ToInt32(reader.mg);break;}}}return result;}public static ShapeZOffset ReadPoint3D2(JsonReader2 reader){var result=new ShapeZOffset();int depth=reader.
mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName&&reader.mg as
 string=="z"){reader.zf();result.Amount=Convert.ToInt64(reader.mg);}}return result;}public static ShapeSizeLimit ReadThresholdEffect(JsonReader2 reader){var result=new ShapeSizeLimit();
// This is the same loop shape used by every reader here. The depth is captured before the loop,
// and the loop exits at the first EndObject once the reader's depth falls back to that level. An
// EndObject from a nested object sits deeper, so it does not end this read.
int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName
&&reader.mg as string=="thresh"){result.Limits=ReadIntegerValue(reader,true);}}return result;}public static ShapeSnapshot ReadPassThroughEffect(JsonReader2 reader){var result=new ShapeSnapshot();
// Each property name is read and then discarded, with no advance past its value. The loop still
// walks through every token until the closing EndObject, so the returned object always keeps its
// constructor defaults.
int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){
// Like the pass-through reader, this one consumes the whole object and returns a fresh instance
// with no fields set, whatever the JSON holds.
_=reader.mg;}}return result;}public static ShapeBookmark ReadUnsupportedEffect(JsonReader2 reader){var result=new ShapeBookmark();int depth=reader.mi;while(reader.zf()){
if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){_=reader.mg;}}return result;
}public static ShapeEffectSet ReadColorChoice2(JsonReader2 reader){var result=new ShapeEffectSet();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&
depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;
// The six color kinds (scrgbClr, srgbClr, hslClr, sysClr, schemeClr, prstClr) each fill a
// different property, and each property is read by its own helper. If the JSON holds two kinds,
// both properties are set. If the same key appears twice, the later value overwrites the earlier
// one.
case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;case"sysClr":result.Glow=ReadColor(reader);break;case"schemeClr":
result.Effect=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;}}}return result;}public static ShapeRenderOptions ReadAlphaEffect(JsonReader2 reader){var
 result=new ShapeRenderOptions();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==
JsonTokenType.PropertyName&&reader.mg as string=="amt"){result.Limits=ReadIntegerValue(reader,true);}}return result;}public static ShapeTimeOffset ReadSoftEdgeEffect(JsonReader2 reader){var
 result=new ShapeTimeOffset();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==
JsonTokenType.PropertyName&&reader.mg as string=="rad"){reader.zf();result.Duration=Convert.ToInt64(reader.mg);}}return result;}public 
static ShapeIndex ReadAlphaValue(JsonReader2 reader){var result=new ShapeIndex();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=
reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName&&reader.mg as string=="a"){reader.zf();result.Index=Convert.ToInt32(reader.
mg);}}return result;}public static ShapeGroupData ReadThresholdMap(JsonReader2 reader){var result=new ShapeGroupData();int depth=reader.mi;while(reader.zf()){if(reader.
mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName&&reader.mg as string=="thresh"){result.Limits=
ReadIntegerValue(reader,true);}}return result;}public static ScaleOptions2 ReadGlowEffect(JsonReader2 reader){var result=new ScaleOptions2();int depth=reader.mi;while(reader.zf()){if(
reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"rad":
reader.zf();result.Offset=Convert.ToInt64(reader.mg);break;case"grow":reader.zf();result.Visible=Convert.ToBoolean(reader.mg);break;}}
}return result;}public static BorderSet ReadColorChangeEffect(JsonReader2 reader){var result=new BorderSet();int depth=reader.mi;while(reader.zf()){if(reader.mf==
JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"clrFrom":
result.Outline=ReadFillColor(reader);break;case"clrTo":result.Shadow=ReadFillColor(reader);break;case"useA":reader.zf();result.Enabled=Convert.ToBoolean(reader.mg);
// ReadColorChoiceFill, ReadColorChoiceLine, ReadColorChoiceShadow, ReadOuterShadow,
// ReadReflectionEffect and ReadInnerShadow all map the color keys in the same way: Fill, Line,
// Glow, Shadow, Effects, Reflection. The first reader above instead puts hslClr into Shadow and
// sysClr into Glow, so the two groups are not interchangeable.
break;}}}return result;}public static ChartAreaFormat ReadColorChoiceFill(JsonReader2 reader){var result=new ChartAreaFormat();int depth=reader.mi;while(reader.zf()){if(
reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"scrgbClr":
result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=
ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;}}}return result;}public
 static ShapeFormat ReadColorChoiceLine(JsonReader2 reader){var result=new ShapeFormat();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=
reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;
// A key that is not listed in the switch falls through with no advance. Its value token is then
// skipped by the outer loop, or walked through if it is an object.
case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":
result.Effects=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;}}}return result;}public static TextFormat2 ReadColorChoiceShadow(JsonReader2 reader){var
 result=new TextFormat2();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==
JsonTokenType.PropertyName){switch(reader.mg as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);
break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;
// rad is the one key added beyond the color choice. It is stored in Angle as an Int64, with no
// unit conversion.
case"prstClr":result.Reflection=ReadColorChoice(reader);break;case"rad":reader.zf();result.Angle=Convert.ToInt64(reader.mg);break;}}}return result;
}public static PlaceholderOptions ReadEmptyFill(JsonReader2 reader){var result=new PlaceholderOptions();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&
depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){_=reader.mg;}}return result;}public static ErrorBarOptions2 ReadHslAdjustment(JsonReader2
 reader){var result=new ErrorBarOptions2();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(
reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"hue":reader.zf();result.Gap=Convert.ToInt32(reader.mg);break;
// hue is read directly as an Int32. sat and lum go through ReadIntegerValue with true, which
// handles the advance to the value itself; that is why there is no reader.zf() before those two
// calls.
case"sat":result.Left=ReadIntegerValue(reader,true);break;case"lum":result.Right=ReadIntegerValue(reader,true);break;}}}return result;}public static ChartSeriesFormat ReadOuterShadow(JsonReader2 reader)
{var result=new ChartSeriesFormat();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.
mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);
break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;
// blurRad, dist and dir are stored without conversion. dist goes into Height, and dir goes into
// the Int32 Depth field.
case"prstClr":result.Reflection=ReadColorChoice(reader);break;case"blurRad":reader.zf();result.Width=Convert.ToInt64(reader.mg);break;case"dist":
reader.zf();result.Height=Convert.ToInt64(reader.mg);break;case"dir":reader.zf();result.Depth=Convert.ToInt32(reader.mg);break;}}}
// The shadow-geometry keys below land in fields such as Opacity, Scale and Rank. Keep the key
// names as they are when changing the mapping.
return result;}public static PaddingOptions ReadBrightnessContrast(JsonReader2 reader){var result=new PaddingOptions();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.
EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"bright":result.Top=
ReadIntegerValue(reader,true);break;case"contrast":result.Bottom=ReadIntegerValue(reader,true);break;}}}return result;}public static ChartPlotOptions ReadReflectionEffect(JsonReader2 reader){var result=new
 ChartPlotOptions();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName)
{switch(reader.mg as string){case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":
result.Glow=ReadColorTransforms2(reader);break;case"sysClr":result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;case"prstClr":result.
Reflection=ReadColorChoice(reader);break;case"blurRad":reader.zf();result.Opacity=Convert.ToInt64(reader.mg);break;case"dist":reader.zf();result.Scale=Convert.
ToInt64(reader.mg);break;case"dir":reader.zf();result.Rank=Convert.ToInt32(reader.mg);break;case"sx":result.MinBound=ReadIntegerValue(reader,true);break;
// algn and prst-style integers are cast straight to enums. An out-of-range number still produces
// an enum value, without any error.
case"sy":result.MaxBound=ReadIntegerValue(reader,true);break;case"kx":reader.zf();result.Spacing=Convert.ToInt32(reader.mg);break;case"ky":reader.zf();result.
Order=Convert.ToInt32(reader.mg);break;case"algn":reader.zf();result.Kind=(Alignment)Convert.ToInt32(reader.mg);break;case"rotWithShape":
reader.zf();result.Visible=Convert.ToBoolean(reader.mg);break;}}}return result;}public static ShadowPreset ReadShadowPresetDefault(JsonReader2 reader){var result=ShadowPreset.
shdw1;int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName)
{_=reader.mg;}}return result;}public static ChartLegendOptions2 ReadInnerShadow(JsonReader2 reader){var result=new ChartLegendOptions2();int depth=reader.mi;while(reader.
zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string)
{case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Glow=ReadColorTransforms2(reader);break;case"sysClr":
result.Shadow=ReadColor(reader);break;case"schemeClr":result.Effects=ReadTransforms(reader);break;case"prstClr":result.Reflection=ReadColorChoice(reader);break;case"prst":reader.
zf();result.Layout=(ShadowPreset)Convert.ToInt32(reader.mg);break;case"dist":reader.zf();result.Offset=Convert.ToInt64(reader.mg);break;
// ShadowPreset is cast from an Int32 into Layout. Position takes dir as an Int32.
case"dir":reader.zf();result.Position=Convert.ToInt32(reader.mg);break;}}}return result;}public static ChartTextOptions ReadShadowTransform(JsonReader2 reader){var
 result=new ChartTextOptions();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==
JsonTokenType.PropertyName){switch(reader.mg as string){case"blurRad":reader.zf();result.Timeout=Convert.ToInt64(reader.mg);break;
// The fade keys stA, stPos, endA and endPos go to Start, End, Step and Range, in that order,
// through ReadIntegerValue.
case"stA":result.Start=ReadIntegerValue(reader,true);break;case"stPos":result.End=ReadIntegerValue(reader,true);break;case"endA":result.Step=ReadIntegerValue(reader,true);break;case"endPos":
result.Range=ReadIntegerValue(reader,true);break;case"dist":reader.zf();result.Delay=Convert.ToInt64(reader.mg);break;case"dir":reader.zf();result.Repeat=Convert.
ToInt32(reader.mg);break;case"fadeDir":reader.zf();result.Interval=Convert.ToInt32(reader.mg);break;case"sx":result.Left=ReadIntegerValue(reader,true);
// sx and sy use ReadIntegerValue, while kx and ky are plain Int32 conversions. This matches how
// ReadReflectionEffect and ReadTransformEffect treat the same keys.
break;case"sy":result.Right=ReadIntegerValue(reader,true);break;case"kx":reader.zf();result.Top=Convert.ToInt32(reader.mg);break;case"ky":reader.zf();
// fadeDir is stored in Interval. rotWithShape goes to Enabled, and Convert.ToBoolean throws on a
// string that is neither true nor false.
result.Bottom=Convert.ToInt32(reader.mg);break;case"algn":reader.zf();result.Mode=(Alignment)Convert.ToInt32(reader.mg);break;case"rotWithShape":
reader.zf();result.Enabled=Convert.ToBoolean(reader.mg);break;}}}return result;}public static RangeSpacing ReadTranslateEffect(JsonReader2 reader){var result=new
 RangeSpacing();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName)
{switch(reader.mg as string){case"tx":result.Start=ReadIntegerValue(reader,true);break;case"ty":result.End=ReadIntegerValue(reader,true);break;}}}return result;}public
 static PositionOffset ReadLuminanceEffect(JsonReader2 reader){var result=new PositionOffset();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=
reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName&&reader.mg as string=="rad"){reader.zf();result.Value=Convert.ToInt64(reader.
mg);}}return result;}public static BorderSpacing ReadHueEffect(JsonReader2 reader){var result=new BorderSpacing();int depth=reader.mi;while(reader.zf()){if(reader.
mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"hue":
reader.zf();result.Index=Convert.ToInt32(reader.mg);break;case"amt":result.Style=ReadIntegerValue(reader,true);break;}}}return result;}public static ChartGridOptions
 ReadTransformEffect(JsonReader2 reader){var result=new ChartGridOptions();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;
}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"sx":result.Start=ReadIntegerValue(reader,true);break;case"sy":result.End=ReadIntegerValue(reader,true);
// tx and ty are Int64 here, stored in Min and Max, while ReadTranslateEffect reads the same keys
// through ReadIntegerValue.
break;case"kx":reader.zf();result.Rows=Convert.ToInt32(reader.mg);break;case"ky":reader.zf();result.Columns=Convert.ToInt32(reader.
mg);break;case"tx":reader.zf();result.Min=Convert.ToInt64(reader.mg);break;case"ty":reader.zf();result.Max=Convert.ToInt64(
reader.mg);break;}}}return result;}public static ChartElement2 ReadGradientStopColor(JsonReader2 reader){var result=new ChartElement2();int depth=reader.mi;while(reader.zf()
){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){
// These three chart readers use the same color layout. hslClr goes to Shadow, sysClr to Glow,
// schemeClr to SoftEdge and prstClr to ThreeD.
case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;
case"sysClr":result.Glow=ReadColor(reader);break;case"schemeClr":result.SoftEdge=ReadTransforms(reader);break;case"prstClr":result.ThreeD=ReadColorChoice(reader);
// This reads one nullable flag, not an object. A missing or false flag returns
// default(ChartPlotArea), and only true returns a new instance.
break;}}}return result;}public static ChartPlotArea ReadOptionalFlag(JsonReader2 reader){var result=reader.zk();if(result!=null&&result.Value){return new
 ChartPlotArea();}return default(ChartPlotArea);}public static ChartWall ReadFillColor2(JsonReader2 reader){var result=new ChartWall();int depth=reader.mi;while(reader.zf()
){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){
// This is the same color mapping as ReadGradientStopColor, but into a ChartWall.
case"scrgbClr":result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;
case"sysClr":result.Glow=ReadColor(reader);break;case"schemeClr":result.SoftEdge=ReadTransforms(reader);break;case"prstClr":result.ThreeD=ReadColorChoice(reader);
// This is the same color mapping again, into a ChartFloor.
break;}}}return result;}public static ChartFloor ReadLineColor(JsonReader2 reader){var result=new ChartFloor();int depth=reader.mi;while(reader.zf()){if(
reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"scrgbClr"
:result.Fill=ReadColorTransform(reader);break;case"srgbClr":result.Line=ReadColorTransforms(reader);break;case"hslClr":result.Shadow=ReadColorTransforms2(reader);break;case"sysClr":
result.Glow=ReadColor(reader);break;case"schemeClr":result.SoftEdge=ReadTransforms(reader);break;case"prstClr":result.ThreeD=ReadColorChoice(reader);break;}}}return
 result;}public static LineFormatState ReadLinearGradient(JsonReader2 reader){var result=new LineFormatState();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&
depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"ang":reader.zf();result.Size=Convert.
ToInt32(reader.mg);break;case"angSpecified":reader.zf();result.SizeSet=Convert.ToBoolean(reader.mg);break;case"scaled":reader.
zf();result.Weight=Convert.ToBoolean(reader.mg);break;case"scaledSpecified":reader.zf();result.WeightSet=Convert.ToBoolean(reader.mg);
// Each value has a paired Specified flag. The value is read even when its flag is false, so a
// caller must check SizeSet or WeightSet before using Size or Weight.
break;}}}return result;}public static ImageClipShape ReadPathShapeDefault(JsonReader2 reader){var result=ImageClipShape.shape;int depth=reader.mi;while(reader.zf()){if(
reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){_=reader.mg;}}return result;}public
 static DataLabelFormat ReadFillPath(JsonReader2 reader){var result=new DataLabelFormat();int depth=reader.mi;while(reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=
reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){switch(reader.mg as string){case"fillToRect":result.Brush=ReadRectangleBounds(reader);break;
// path is cast to ImageClipShape. pathSpecified sets OutlineSet separately, so the order of the
// two keys in the JSON does not matter.
case"path":reader.zf();result.Outline=(ImageClipShape)Convert.ToInt32(reader.mg);break;case"pathSpecified":reader.zf();result.OutlineSet=Convert.
ToBoolean(reader.mg);break;}}}return result;}public static DragAxis ReadNoneTileMode(JsonReader2 reader){var result=DragAxis.none;int depth=reader.mi;while(
reader.zf()){if(reader.mf==JsonTokenType.EndObject&&depth>=reader.mi){break;}if(reader.mf==JsonTokenType.PropertyName){_=reader.mg;}}return
 result;}}}
