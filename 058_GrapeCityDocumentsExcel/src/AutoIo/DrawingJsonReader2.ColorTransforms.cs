/*
 * Reads drawing-related JSON objects into model instances by streaming tokens from a Newtonsoft
 * JsonReader, with one Read and Fill pair per object kind. Each Read method checks that the reader
 * sits on an object start, creates the target instance, steps inside and calls its Fill method,
 * then checks that the reader ended at the depth where it started. Each Fill method walks the
 * properties up to the closing brace. It maps each known key to a member by calling the Read
 * method for the nested kind, and passes unknown keys or values to the UnknownValueHandler. The
 * reader is shared and forward-only, so every nested call must leave it on the last token of its
 * value; the outer loop's next Read then lands on the following property.
 */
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
/// Returns null when the current value is not an object, after the handler has skipped it.
/// Otherwise returns a ShapeTransform2 in which only members whose keys appear in the JSON are
/// assigned; the rest keep their constructor values.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2 ReadStyleMatrixReference( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
// A reader that has produced no token yet is advanced once, so callers may pass a fresh reader or
// one already on the value. If that first Read finds nothing, the token stays None and the skip
// path below runs.
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
// A non-object value, such as a bare number or an array, is not an error here. The handler is told
// an object was expected and moves past the value, and the caller stores the null result.
handler.SkipUnknownValue( "SjsCtStyleMatrixReference", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2 ob = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2();
// This is the depth of the StartObject token. Json.NET reports the matching EndObject at this same
// depth, and the check after Fill relies on that.
int oj = reader.Depth;
// Steps off the opening brace onto the first property name, or straight onto the closing brace for
// an empty object. A false result means the input ended right after the brace.
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillStyleMatrixReference(reader,ob,handler);
// Fill should return while positioned on this object's own EndObject; any other depth means a
// nested reader consumed too much or too little. Example: for {"idx":1} at depth 0, the closing
// brace is also at depth 0, so the check passes.
if( oj != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return ob;
}
/// <summary>
/// Loops over the tokens inside the object, starting at the first property name. It returns on the
/// EndObject that closes this object and leaves the reader there for the caller's depth check.
/// </summary>
private static void FillStyleMatrixReference( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeTransform2 c, UnknownValueHandler handler)
{
do {
// Every value is consumed inside its case, so only property names and the closing brace can appear
// at this level. A stray value token reaches the default branch and throws.
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
// Here the key "idx" fills Position through ReadIntegerValue. The font reference reads the same
// key as text instead.
case "idx" :{
// Each case first advances from the property name to its value. An explicit JSON null clears the
// member, while an absent key leaves the member untouched.
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Position = null;}
else {
c.Position = ReadIntegerValue(reader,handler);
}
}
break;
// Each of the six colour keys fills its own member: scrgbClr fills Rotation, srgbClr fills Scale,
// hslClr fills Skew, sysClr fills Offset, schemeClr fills Anchor and prstClr fills Bounds. If
// several keys are present, all of them are stored. If a key repeats, the later value overwrites
// the earlier one.
case "scrgbClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Rotation = null;}
else {
// ReadScRgbColor leaves the reader on the nested object's EndObject. The break and the loop's Read
// then move on to the next key of this object.
c.Rotation = ReadScRgbColor(reader,handler);
}
}
break;
case "srgbClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Scale = null;}
else {
c.Scale = ReadSrgbColor(reader,handler);
}
}
break;
case "hslClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Skew = null;}
else {
c.Skew = ReadHslColor2(reader,handler);
}
}
break;
case "sysClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Offset = null;}
else {
c.Offset = ReadSystemColor(reader,handler);
}
}
break;
case "schemeClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Anchor = null;}
else {
c.Anchor = ReadSchemeColor2(reader,handler);
}
}
break;
case "prstClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Bounds = null;}
else {
c.Bounds = ReadPresetColor(reader,handler);
}
}
break;
// Unknown keys go to the handler, which has to consume the key's value so that the loop's next
// Read lands on the following property.
default: {handler.SkipUnknownProperty( "SjsCtStyleMatrixReference", od, reader);}
break;
}
}
break;
// This is also reached at once for an empty object, so {} yields a ShapeTransform2 with no member
// assigned.
case JsonToken.EndObject : return;
// If Read returns false before the EndObject, the loop ends and the method returns without
// throwing. The caller's depth comparison is then the remaining check.
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtFontReference
/// <summary>
/// Follows the same steps as ReadStyleMatrixReference but produces a TextTransform. The two readers
/// differ only in how the "idx" key is read.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform ReadFontReference( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtFontReference", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform();
// This is the depth of the object's opening brace, compared again after FillFontReference returns.
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillFontReference(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// The six colour keys map to the same member names as in FillStyleMatrixReference and are read by
/// the same colour readers.
/// </summary>
private static void FillFontReference( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.TextTransform c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
// Here "idx" is kept as text in Label rather than read as an integer.
case "idx" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Label = null;}
else if( reader.TokenType == JsonToken.StartObject || reader.TokenType == JsonToken.StartArray) {
handler.SkipUnknownValue( "SjsCtFontReference", od, reader);
}
else {
// Any scalar is first made into text by Convert.ToString: 3 becomes "3" and true becomes "True". A
// floating value is formatted with the current culture before the converter instance sees it.
c.Label = ValueConverter<string, string,XmlEntityEscaper>.Instance.ConvertTo( System.Convert.ToString(reader.Value));
}
}
break;
case "scrgbClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Rotation = null;}
else {
c.Rotation = ReadScRgbColor(reader,handler);
}
}
break;
case "srgbClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Scale = null;}
else {
c.Scale = ReadSrgbColor(reader,handler);
}
}
break;
case "hslClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Skew = null;}
else {
c.Skew = ReadHslColor2(reader,handler);
}
}
break;
case "sysClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Offset = null;}
else {
c.Offset = ReadSystemColor(reader,handler);
}
}
break;
case "schemeClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Anchor = null;}
else {
c.Anchor = ReadSchemeColor2(reader,handler);
}
}
break;
case "prstClr" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Bounds = null;}
else {
c.Bounds = ReadPresetColor(reader,handler);
}
}
break;
// Unknown keys are skipped with the handler consuming their values, as in the style matrix
// reference.
default: {handler.SkipUnknownProperty( "SjsCtFontReference", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsEgColorTransform
/// <summary>
/// Reads a colour transform object into a StyleSheet. A non-object value is skipped and yields
/// null.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet ReadColorTransform( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsEgColorTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet();
// This is the opening depth that FillColorTransform must return to.
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillColorTransform(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// Maps sixteen transform keys onto StyleSheet members. Each case assigns its own member, so key
/// order in the JSON does not matter and any combination of keys may appear.
/// </summary>
private static void FillColorTransform( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.StyleSheet c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
// The value readers differ by key. lum, lumMod, lumOff, satOff, satMod and sat use ReadPercentage.
// alpha, tint and shade use ReadPositiveFixedPercentage. hueMod and alphaMod use
// ReadPositivePercentage. alphaOff uses ReadFixedPercentage, hue uses ReadPositiveFixedAngle and
// hueOff uses ReadAngle.
case "lum" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DBottom = null;}
else {
// A non-object value such as "lum": 5 makes ReadPercentage skip it and return null. Shape3DBottom
// then ends up null, just as it would for an explicit null.
c.Shape3DBottom = ReadPercentage(reader,handler);
}
}
break;
case "alpha" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.OutlineCopy = null;}
else {
c.OutlineCopy = ReadPositiveFixedPercentage(reader,handler);
}
}
break;
case "hue" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Theme = null;}
else {
c.Theme = ReadPositiveFixedAngle(reader,handler);
}
}
break;
case "lumMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DDepth = null;}
else {
c.Shape3DDepth = ReadPercentage(reader,handler);
}
}
break;
case "lumOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DSide = null;}
else {
c.Shape3DSide = ReadPercentage(reader,handler);
}
}
break;
case "tint" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Outline = null;}
else {
c.Outline = ReadPositiveFixedPercentage(reader,handler);
}
}
break;
case "inv" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shadow = null;}
else {
// ReadInverseTransform, like every nested reader here, must leave the reader on the last token of
// the value it read.
c.Shadow = ReadInverseTransform(reader,handler);
}
}
break;
case "hueOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Scene = null;}
else {
c.Scene = ReadAngle(reader,handler);
}
}
break;
case "satOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DAlt = null;}
else {
c.Shape3DAlt = ReadPercentage(reader,handler);
}
}
break;
// ReadGrayscaleTransform ignores every key inside its object. An object under "gray" therefore
// yields an EffectFormat2 with nothing filled, while "gray": null yields null.
case "gray" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Glow = null;}
else {
c.Glow = ReadGrayscaleTransform(reader,handler);
}
}
break;
case "alphaOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.SoftEdge = null;}
else {
// alphaOff is the only key here read by ReadFixedPercentage, which produces a FillColorValue.
c.SoftEdge = ReadFixedPercentage(reader,handler);
}
}
break;
case "hueMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.ReflectionCopy = null;}
else {
c.ReflectionCopy = ReadPositivePercentage(reader,handler);
}
}
break;
case "satMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DTop = null;}
else {
c.Shape3DTop = ReadPercentage(reader,handler);
}
}
break;
case "shade" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.OutlineAlt = null;}
else {
c.OutlineAlt = ReadPositiveFixedPercentage(reader,handler);
}
}
break;
case "alphaMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Reflection = null;}
else {
c.Reflection = ReadPositivePercentage(reader,handler);
}
}
break;
case "sat" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3D = null;}
else {
c.Shape3D = ReadPercentage(reader,handler);
}
}
break;
// Unknown keys are skipped under the SjsEgColorTransform name, so the handler can tell which
// object kind they came from.
default: {handler.SkipUnknownProperty( "SjsEgColorTransform", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtScRgbColor
/// <summary>
/// Reads an scRGB colour object into a ShapeStyle. It serves the scrgbClr key of both the style
/// matrix reference and the font reference.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle ReadScRgbColor( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtScRgbColor", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle();
// This is the opening depth that FillScRgbColor must return to.
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillScRgbColor(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// Accepts the three channel keys plus the same sixteen transform keys as FillColorTransform. The
/// transform keys fill identically named ShapeStyle members, so transforms sit directly on the
/// colour object rather than in a nested StyleSheet.
/// </summary>
private static void FillScRgbColor( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ShapeStyle c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
// The channels r, g and b fill Fill, Line and Effect. They use ReadPercentageValue rather than the
// object-based ReadPercentage that the transform keys below use.
case "r" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Fill = null;}
else {
c.Fill = ReadPercentageValue(reader,handler);
}
}
break;
case "g" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Line = null;}
else {
c.Line = ReadPercentageValue(reader,handler);
}
}
break;
case "b" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Effect = null;}
else {
c.Effect = ReadPercentageValue(reader,handler);
}
}
break;
// From here on, the cases match FillColorTransform key for key, with the same readers and member
// names. Keeping the two lists aligned keeps both objects reading the same keys.
case "lum" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DBottom = null;}
else {
c.Shape3DBottom = ReadPercentage(reader,handler);
}
}
break;
case "alpha" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.OutlineCopy = null;}
else {
c.OutlineCopy = ReadPositiveFixedPercentage(reader,handler);
}
}
break;
case "hue" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Theme = null;}
else {
c.Theme = ReadPositiveFixedAngle(reader,handler);
}
}
break;
case "lumMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DDepth = null;}
else {
c.Shape3DDepth = ReadPercentage(reader,handler);
}
}
break;
case "lumOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DSide = null;}
else {
c.Shape3DSide = ReadPercentage(reader,handler);
}
}
break;
case "tint" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Outline = null;}
else {
c.Outline = ReadPositiveFixedPercentage(reader,handler);
}
}
break;
case "inv" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shadow = null;}
else {
c.Shadow = ReadInverseTransform(reader,handler);
}
}
break;
case "hueOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Scene = null;}
else {
c.Scene = ReadAngle(reader,handler);
}
}
break;
case "satOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DAlt = null;}
else {
c.Shape3DAlt = ReadPercentage(reader,handler);
}
}
break;
case "gray" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Glow = null;}
else {
// As in FillColorTransform, an object under "gray" gives an empty EffectFormat2, because no
// grayscale keys are read.
c.Glow = ReadGrayscaleTransform(reader,handler);
}
}
break;
case "alphaOff" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.SoftEdge = null;}
else {
c.SoftEdge = ReadFixedPercentage(reader,handler);
}
}
break;
case "hueMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.ReflectionCopy = null;}
else {
c.ReflectionCopy = ReadPositivePercentage(reader,handler);
}
}
break;
case "satMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3DTop = null;}
else {
c.Shape3DTop = ReadPercentage(reader,handler);
}
}
break;
case "shade" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.OutlineAlt = null;}
else {
c.OutlineAlt = ReadPositiveFixedPercentage(reader,handler);
}
}
break;
case "alphaMod" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Reflection = null;}
else {
c.Reflection = ReadPositivePercentage(reader,handler);
}
}
break;
case "sat" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Shape3D = null;}
else {
c.Shape3D = ReadPercentage(reader,handler);
}
}
break;
// Unknown keys, including any channel name other than r, g or b, are skipped through the handler.
default: {handler.SkipUnknownProperty( "SjsCtScRgbColor", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtGrayscaleTransform
/// <summary>
/// Reads a grayscale transform. The result holds no data from the JSON; a non-null result only
/// records that an object was present.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 ReadGrayscaleTransform( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtGrayscaleTransform", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2();
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillGrayscaleTransform(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// No keys are recognised, and each property name goes straight to the handler, which consumes its
/// value. Example: for {"x":1}, "x" goes to SkipUnknownProperty, the loop reads the EndObject and
/// returns.
/// </summary>
private static void FillGrayscaleTransform( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.EffectFormat2 c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
handler.SkipUnknownProperty( "SjsCtGrayscaleTransform", od, reader);
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtFixedPercentage
/// <summary>
/// Wraps a single "val" key in a FillColorValue. The three percentage wrappers in this file share
/// this shape and differ only in their result type.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue ReadFixedPercentage( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtFixedPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue();
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillFixedPercentage(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// Only "val" is read. An object without it returns a FillColorValue whose Data keeps its
/// constructor value.
/// </summary>
private static void FillFixedPercentage( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.FillColorValue c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
case "val" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Data = null;}
else {
// ReadPercentageValue is handed the reader while it is on the value token itself.
c.Data = ReadPercentageValue(reader,handler);
}
}
break;
default: {handler.SkipUnknownProperty( "SjsCtFixedPercentage", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtPositivePercentage
/// <summary>
/// Works like ReadFixedPercentage but yields a StrokeColorValue. It serves the hueMod and alphaMod
/// keys.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue ReadPositivePercentage( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtPositivePercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue();
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillPositivePercentage(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// Reads only "val" into Data and skips every other key through the handler.
/// </summary>
private static void FillPositivePercentage( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.StrokeColorValue c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
case "val" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Data = null;}
else {
// An explicit null under "val" clears Data; any other token goes to ReadPercentageValue.
c.Data = ReadPercentageValue(reader,handler);
}
}
break;
default: {handler.SkipUnknownProperty( "SjsCtPositivePercentage", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtPositiveFixedAngle
/// <summary>
/// Reads a single "val" into ScaleMeasure.Measure through ReadIntegerValue. It serves the hue key.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure ReadPositiveFixedAngle( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtPositiveFixedAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure();
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillPositiveFixedAngle(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// No sign or range limit is applied in this method; whatever ReadIntegerValue returns is stored.
/// </summary>
private static void FillPositiveFixedAngle( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.ScaleMeasure c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
case "val" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Measure = null;}
else {
// ReadIntegerValue is handed the reader on the value token, just as the percentage wrappers hand
// it to ReadPercentageValue.
c.Measure = ReadIntegerValue(reader,handler);
}
}
break;
default: {handler.SkipUnknownProperty( "SjsCtPositiveFixedAngle", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtAngle
/// <summary>
/// Matches ReadPositiveFixedAngle except that the result is a MarginMeasure. It serves the hueOff
/// key.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure ReadAngle( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtAngle", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure();
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillAngle(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// This method and FillPositiveFixedAngle use the same integer reader, so both kinds of angle
/// accept the same values.
/// </summary>
private static void FillAngle( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.MarginMeasure c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
case "val" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Measure = null;}
else {
// Measure takes the integer read from the value token; a JSON null clears it instead.
c.Measure = ReadIntegerValue(reader,handler);
}
}
break;
default: {handler.SkipUnknownProperty( "SjsCtAngle", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion

#region SjsCtPercentage
/// <summary>
/// Reads "val" into NumericValue.Data. It serves six transform keys in both FillColorTransform and
/// FillScRgbColor.
/// </summary>
private static GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue ReadPercentage( Newtonsoft.Json.JsonReader reader, UnknownValueHandler handler)
{
if( reader.TokenType == JsonToken.None){ reader.Read(); }
if( reader.TokenType != JsonToken.StartObject) {
handler.SkipUnknownValue( "SjsCtPercentage", UnknownValueHandler.ReferenceMarkers.StartObjectMarker, reader);
return null;
}
GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue oj = new GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue();
int ol = reader.Depth;
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
FillPercentage(reader,oj,handler);
if( ol != reader.Depth) {
throw handler.CreateException( "Error reading from JsonReader. The reader is at unexpected position.");}
return oj;
}
/// <summary>
/// Apart from the NumericValue target, this loop is the same as FillFixedPercentage and
/// FillPositivePercentage.
/// </summary>
private static void FillPercentage( Newtonsoft.Json.JsonReader reader, GrapeCity.Documents.Excel.AutoIo.Drawing.NumericValue c, UnknownValueHandler handler)
{
do {
switch( reader.TokenType) {
case JsonToken.PropertyName :{
string od;od = (string)(reader.Value);
switch(od) {
case "val" :{
if( !reader.Read()) {
throw handler.CreateException( "Error reading from JsonReader. File was truncated.");}
if( reader.TokenType == JsonToken.Null){ c.Data = null;}
else {
// Data is filled from the scalar by ReadPercentageValue; an explicit null clears it instead.
c.Data = ReadPercentageValue(reader,handler);
}
}
break;
// Unknown keys next to "val" are skipped, so extra data does not stop the percentage from loading.
default: {handler.SkipUnknownProperty( "SjsCtPercentage", od, reader);}
break;
}
}
break;
case JsonToken.EndObject : return;
default:{ throw handler.CreateException( "Unexpected token while loading JObject. The reader is at unexpected position.");
}
}
}while(reader.Read());
}
#endregion
	}
}
