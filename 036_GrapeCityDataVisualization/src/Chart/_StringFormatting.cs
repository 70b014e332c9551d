/*
 * Formats a single data value as text, and also acts as its own builder and queryable interface.
 * Strings pass through unchanged. Numbers get a default or cleaned format and an optional
 * 1024-based unit scaling before _Globalize formats them. Dates get a cleaned format, or "d" as
 * the default. Null or NaN values give an empty string.
 */
using System;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart{
public class _StringFormatting:IStringFormatting,IStringFormatBuilder,IQueryInterface{
public IStringFormatting build(){
return this;
}
public IQueryInterface queryInterface(string name){
// Answers to either name and returns null for any other.
if(name=="StringFormat" || name=="IStringFormatting"){
return this;}
return null;
}
public string format(string format,DataValueType value,string type=null){
if(value==null){
return "";}
if(value._isString()){
return value._toString();}
if(value._isNumber()){
double number=value._toNumber();
if(double.IsNaN(number)){
return "";}
// With no format, whole numbers use "d" and others use "n", so 3.0 gives "d" and 3.5 gives "n".
if(format==null || format==""){
format=_Utility._isInteger(number)?"d":"n";
}
else{
format=_EscapedCharacterStringUtility._normalize(format);
format=_EscapedCharacterStringUtility._trim(format);}
// Scaling runs after the format is chosen, so the integer check sees the unscaled value: 2048 with
// type "byte" picks "d" and then formats 2.0.
number=this._valueFactor(number,type);
return _Globalize._format(number,format);
}
if(value.Value is Date){
Date date=(Date)value;
if(double.IsNaN(date.valueOf())){
return "";}
if(format!=null){
format=_EscapedCharacterStringUtility._normalize(format);
format=_EscapedCharacterStringUtility._trim(format);}
// An empty format left after cleaning also falls back to the default.
if(format==null || format==""){
format=defaultFormat(DataType.DateTime,false);
}
return _Globalize._format(date,format);
}
return value.toString();
}
/// <summary>
/// Only Number and DateTime have defaults. A percentage of true picks the percent pattern, and
/// false or null picks the grouped pattern.
/// </summary>
public string defaultFormat(DataType dataType,bool? percentage=false){
if(dataType==DataType.Number){
if(percentage!=null && percentage.Value){
return "0.##%";}
return ",0.##";
}
if(dataType==DataType.DateTime){
return "d";}
return null;
}
/// <summary>
/// Each unit divides by 1024 once more than the one before it. "byte" already divides once (2048
/// gives 2), and "kilobyte" divides twice. Any other or null unit leaves the value unchanged.
/// </summary>
private double _valueFactor(double value,string unit){
if(unit=="byte"){
return value / 1024.0;
}
if(unit=="kilobyte"){
return value / 1024.0 / 1024.0;
}
if(unit=="megabyte"){
return value / 1024.0 / 1024.0 / 1024.0;
}
if(unit=="gigabyte"){
return value / 1024.0 / 1024.0 / 1024.0 / 1024.0;
}
if(unit=="terabyte"){
return value / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0;
}
if(unit=="petabyte"){
return value / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0;
}
if(unit=="exabyte"){
return value / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0;
}
if(unit=="zettabyte"){
return value / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0;
}
if(unit=="yottabyte"){
return value / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0 / 1024.0;
}
return value;
}
}
}
