using System;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using GrapeCity.Documents.Excel.AutoIo;

namespace GrapeCity.Documents.Excel.AutoIo
{
	internal partial class DrawingJsonReader2
	{
		#region SjsCtStyleMatrixReference
/// <summary>
/// Reads a style matrix reference object into ShapeTransform2. It follows the same contract as the
/// other Read methods: a non-object value is skipped and null is returned, and truncation or a
/// depth mismatch throws.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2 ReadStyleMatrixReference( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtStyleMatrixReference", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2 ob = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2();
int oj = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillStyleMatrixReference(a,ob,b);
if( oj != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return ob;
}
/// <summary>
/// Maps "idx" and the six colour-choice keys onto members of ShapeTransform2. Each key is
/// independent, so several colour keys in one object are all kept rather than rejected.
/// </summary>
private static void FillStyleMatrixReference( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2 c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "idx" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Position = null;}
else {
// "idx" is read as an integer value, unlike the string form used for the same key in the font
// reference.
c.Position = ReadIntegerValue(a,e);
}
}
break;
case "scrgbClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Rotation = null;}
else {
c.Rotation = ReadScRgbColor(a,e);
}
}
break;
case "srgbClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Scale = null;}
else {
c.Scale = ReadSrgbColor(a,e);
}
}
break;
case "hslClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Skew = null;}
else {
c.Skew = ReadHslColor2(a,e);
}
}
break;
case "sysClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Offset = null;}
else {
c.Offset = ReadSystemColor(a,e);
}
}
break;
case "schemeClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Anchor = null;}
else {
c.Anchor = ReadSchemeColor2(a,e);
}
}
break;
case "prstClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Bounds = null;}
else {
c.Bounds = ReadPresetColor(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtStyleMatrixReference", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtFontReference
/// <summary>
/// Reads a font reference object into TextTransform, using the same null/skip/throw rules as the
/// other Read methods.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform ReadFontReference( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtFontReference", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillFontReference(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
private static void FillFontReference( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "idx" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
// An object or array under "idx" cannot become a label, so it is skipped whole and Label keeps its
// previous value. Only null clears it.
if( a.TokenType == JsonToken.Null){ c.Label = null;}
else if( a.TokenType == JsonToken.StartObject || a.TokenType == JsonToken.StartArray) {
e.SkipUnknownValue( "SjsCtFontReference", od, a);
}
else {
// Any scalar is accepted and turned into text first. For example, the number 2 becomes "2" and
// true becomes "True", and the result is then passed through the XmlEntityEscaper converter.
c.Label = ValueConverter<string, string,XmlEntityEscaper>.Instance.ConvertTo( System.Convert.ToString(a.Value));
}
}
break;
case "scrgbClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Rotation = null;}
else {
c.Rotation = ReadScRgbColor(a,e);
}
}
break;
case "srgbClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Scale = null;}
else {
c.Scale = ReadSrgbColor(a,e);
}
}
break;
case "hslClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Skew = null;}
else {
c.Skew = ReadHslColor2(a,e);
}
}
break;
case "sysClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Offset = null;}
else {
c.Offset = ReadSystemColor(a,e);
}
}
break;
case "schemeClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Anchor = null;}
else {
c.Anchor = ReadSchemeColor2(a,e);
}
}
break;
case "prstClr" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Bounds = null;}
else {
c.Bounds = ReadPresetColor(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtFontReference", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsEgColorTransform
/// <summary>
/// Builds the model for a colour-transform object. A JSON null or scalar in place of the object is
/// passed to the handler and yields null instead of an error. Only truncation or a misplaced reader
/// throws.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet ReadColorTransform( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
// JsonToken.None means the reader has not been advanced yet, so it is read once to reach the first
// token. This lets the method be called on a fresh reader or on one already at the value.
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
// A value that is not an object is skipped as a whole through the handler, so the caller's reader
// still ends on the last token of that value.
b.SkipUnknownValue( "SjsEgColorTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet();
// This is the depth of the StartObject token. The matching EndObject has the same depth, and the
// check after the fill relies on that.
int ol = a.Depth;
// This moves past StartObject onto the first property name, or straight onto EndObject for {}. An
// empty object gives a StyleSheet with every member left at its default.
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillColorTransform(a,oj,b);
// The fill loop must stop on the EndObject that closes this object. If the stream ends inside the
// loop, or a nested reader stops at another depth, the depth differs and this throws.
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// The reader must already be inside the object, on a property name or on the closing EndObject.
/// Each property is read to its value and stored. The loop's Read then moves past the last token of
/// that value. A repeated key overwrites the earlier one, so the last one wins.
/// </summary>
private static void FillColorTransform( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet c, UnknownValueHandler e)
{
// A do/while is used because the current token, the first property, has already been read by the
// caller.
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "lum" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
// An explicit JSON null clears the member rather than leaving it unchanged. This matters when the
// same key appears twice, for example {"lum":{...},"lum":null} ends with null.
if( a.TokenType == JsonToken.Null){ c.Shape3DBottom = null;}
else {
c.Shape3DBottom = ReadPercentage(a,e);
}
}
break;
case "alpha" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.OutlineCopy = null;}
else {
c.OutlineCopy = ReadPositiveFixedPercentage(a,e);
}
}
break;
case "hue" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Theme = null;}
else {
c.Theme = ReadPositiveFixedAngle(a,e);
}
}
break;
case "lumMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DDepth = null;}
else {
c.Shape3DDepth = ReadPercentage(a,e);
}
}
break;
case "lumOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DSide = null;}
else {
c.Shape3DSide = ReadPercentage(a,e);
}
}
break;
case "tint" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Outline = null;}
else {
c.Outline = ReadPositiveFixedPercentage(a,e);
}
}
break;
case "inv" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shadow = null;}
else {
c.Shadow = ReadInverseTransform(a,e);
}
}
break;
case "hueOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Scene = null;}
else {
c.Scene = ReadAngle(a,e);
}
}
break;
case "satOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DAlt = null;}
else {
c.Shape3DAlt = ReadPercentage(a,e);
}
}
break;
case "gray" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Glow = null;}
else {
c.Glow = ReadGrayscaleTransform(a,e);
}
}
break;
case "alphaOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.SoftEdge = null;}
else {
c.SoftEdge = ReadFixedPercentage(a,e);
}
}
break;
case "hueMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.ReflectionCopy = null;}
else {
c.ReflectionCopy = ReadPositivePercentage(a,e);
}
}
break;
case "satMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DTop = null;}
else {
c.Shape3DTop = ReadPercentage(a,e);
}
}
break;
case "shade" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.OutlineAlt = null;}
else {
c.OutlineAlt = ReadPositiveFixedPercentage(a,e);
}
}
break;
case "alphaMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Reflection = null;}
else {
c.Reflection = ReadPositivePercentage(a,e);
}
}
break;
case "sat" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3D = null;}
else {
c.Shape3D = ReadPercentage(a,e);
}
}
break;
// An unknown name is handed to the handler, which must consume the whole value. Otherwise the next
// token seen here would be part of that value and trigger the error below.
default: {e.SkipUnknownProperty( "SjsEgColorTransform", od, a);}
break;
}
}
break;
// This returns while the reader is still on EndObject. The caller's depth check expects that
// position.
case JsonToken.EndObject : return;
// Only property names and the closing brace are valid at this level. A bare value or array here
// means the object's structure is broken.
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtScRgbColor
/// <summary>
/// Reads an scRGB colour. The "r", "g" and "b" channels are read with ReadPercentageValue, and the
/// remaining keys are the same transform keys that FillColorTransform handles.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle ReadScRgbColor( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtScRgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillScRgbColor(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// The transform cases here repeat those in FillColorTransform key for key. A key added to one list
/// is not picked up by the other.
/// </summary>
private static void FillScRgbColor( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "r" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Fill = null;}
else {
c.Fill = ReadPercentageValue(a,e);
}
}
break;
case "g" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Line = null;}
else {
c.Line = ReadPercentageValue(a,e);
}
}
break;
case "b" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Effect = null;}
else {
c.Effect = ReadPercentageValue(a,e);
}
}
break;
case "lum" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DBottom = null;}
else {
c.Shape3DBottom = ReadPercentage(a,e);
}
}
break;
case "alpha" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.OutlineCopy = null;}
else {
c.OutlineCopy = ReadPositiveFixedPercentage(a,e);
}
}
break;
case "hue" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Theme = null;}
else {
c.Theme = ReadPositiveFixedAngle(a,e);
}
}
break;
case "lumMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DDepth = null;}
else {
c.Shape3DDepth = ReadPercentage(a,e);
}
}
break;
case "lumOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DSide = null;}
else {
c.Shape3DSide = ReadPercentage(a,e);
}
}
break;
case "tint" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Outline = null;}
else {
c.Outline = ReadPositiveFixedPercentage(a,e);
}
}
break;
case "inv" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shadow = null;}
else {
c.Shadow = ReadInverseTransform(a,e);
}
}
break;
case "hueOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Scene = null;}
else {
c.Scene = ReadAngle(a,e);
}
}
break;
case "satOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DAlt = null;}
else {
c.Shape3DAlt = ReadPercentage(a,e);
}
}
break;
case "gray" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Glow = null;}
else {
c.Glow = ReadGrayscaleTransform(a,e);
}
}
break;
case "alphaOff" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.SoftEdge = null;}
else {
c.SoftEdge = ReadFixedPercentage(a,e);
}
}
break;
case "hueMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.ReflectionCopy = null;}
else {
c.ReflectionCopy = ReadPositivePercentage(a,e);
}
}
break;
case "satMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3DTop = null;}
else {
c.Shape3DTop = ReadPercentage(a,e);
}
}
break;
case "shade" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.OutlineAlt = null;}
else {
c.OutlineAlt = ReadPositiveFixedPercentage(a,e);
}
}
break;
case "alphaMod" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Reflection = null;}
else {
c.Reflection = ReadPositivePercentage(a,e);
}
}
break;
case "sat" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Shape3D = null;}
else {
c.Shape3D = ReadPercentage(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtScRgbColor", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtGrayscaleTransform
/// <summary>
/// Reads a grayscale transform object. The result carries no data beyond being present, so it acts
/// only as a marker.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 ReadGrayscaleTransform( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtGrayscaleTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillGrayscaleTransform(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// No property is recognised. Every key is skipped through the handler, so {"x":1} and {} both
/// produce an empty EffectFormat2.
/// </summary>
private static void FillGrayscaleTransform( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
e.SkipUnknownProperty( "SjsCtGrayscaleTransform", od, a);
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtFixedPercentage
/// <summary>
/// Reads an object of the form {"val": ...} into FillColorValue.Data using ReadPercentageValue. Any
/// other key is skipped.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue ReadFixedPercentage( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtFixedPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillFixedPercentage(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
private static void FillFixedPercentage( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "val" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Data = null;}
else {
c.Data = ReadPercentageValue(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtFixedPercentage", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtPositivePercentage
/// <summary>
/// This has the same shape as ReadFixedPercentage but fills a StrokeColorValue. The distinction
/// between kinds of percentage is kept only by the result type; no range check is made here.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue ReadPositivePercentage( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtPositivePercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillPositivePercentage(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
private static void FillPositivePercentage( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "val" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Data = null;}
else {
c.Data = ReadPercentageValue(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtPositivePercentage", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtPositiveFixedAngle
/// <summary>
/// Reads {"val": n} as an integer measure. A missing "val" leaves Measure at its default rather
/// than failing.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure ReadPositiveFixedAngle( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillPositiveFixedAngle(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
private static void FillPositiveFixedAngle( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "val" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Measure = null;}
else {
c.Measure = ReadIntegerValue(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtPositiveFixedAngle", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtAngle
/// <summary>
/// This has the same layout as ReadPositiveFixedAngle, but the value goes into MarginMeasure.
/// Negative values are not filtered here; only ReadIntegerValue decides what is accepted.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure ReadAngle( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillAngle(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
private static void FillAngle( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "val" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Measure = null;}
else {
c.Measure = ReadIntegerValue(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtAngle", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion

#region SjsCtPercentage
/// <summary>
/// Reads {"val": ...} into NumericValue.Data. This is the percentage reader shared by the lum,
/// lumMod, lumOff, sat, satMod and satOff keys.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue ReadPercentage( Newtonsoft.Json.JsonReader a, UnknownValueHandler b)
{
if( a.TokenType == JsonToken.None){ a.Read(); }
if( a.TokenType != JsonToken.StartObject) {
b.SkipUnknownValue( "SjsCtPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, a);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue();
int ol = a.Depth;
if( !a.Read()) {
throw b.CreateException( "Error reading from JsonReader. File was truncated.");}
FillPercentage(a,oj,b);
if( ol != a.Depth) {
throw b.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
private static void FillPercentage( Newtonsoft.Json.JsonReader a, GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue c, UnknownValueHandler e)
{
do {
switch( a.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(a.Value);
switch(od) {
case "val" :{
if( !a.Read()) {
throw e.CreateException( "Error reading from JsonReader. File was truncated.");}
if( a.TokenType == JsonToken.Null){ c.Data = null;}
else {
c.Data = ReadPercentageValue(a,e);
}
}
break;
default: {e.SkipUnknownProperty( "SjsCtPercentage", od, a);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw e.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(a.Read());
}
#endregion
	}
}
