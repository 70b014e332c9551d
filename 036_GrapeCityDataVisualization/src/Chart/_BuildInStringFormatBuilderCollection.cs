/*
 * Holds the string-format builders, with a shared default set that contains one _StringFormatting
 * and is created on first request. It turns plugin options into a formatter by taking the first
 * builder that builds a non-null one, and throws a RuntimeError when no builder does.
 */
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using GrapeCity.DataVisualization.Options;
namespace GrapeCity.DataVisualization.Chart{
public class _BuildInStringFormatBuilderCollection:_BuildInObjectCollection<IStringFormatBuilder>{
private static _BuildInStringFormatBuilderCollection _default;
public const string _pluginType="StringFormat";
/// <summary>
/// Synchronized locks the method, so concurrent first calls create only one default instance.
/// </summary>
[MethodImpl(MethodImplOptions.Synchronized)]
public static _BuildInStringFormatBuilderCollection _defaultBuildInstringFormatBuilders(){
if(_default==null){
_default=new _BuildInStringFormatBuilderCollection(new List<IStringFormatBuilder>(){new _StringFormatting()},"");}
return _default;
}
public _BuildInStringFormatBuilderCollection(List<IStringFormatBuilder> objects,string type):base(objects,type){
}
/// <summary>
/// Plugins that do not implement IStringFormatBuilder map to null.
/// </summary>
protected override IStringFormatBuilder _convert(IPlugin plugin){
if(plugin is IStringFormatBuilder){
return plugin as IStringFormatBuilder;}
return null;
}
public IStringFormatting _stringFormating(List<IConfigPluginOption> options,PluginCollection pluginCollection=null){
foreach(_BuildInObjectInfo<IStringFormatBuilder> info in this._objects(options,pluginCollection)){
IStringFormatting result=info.item.build();
// A builder that returns null is skipped. If every builder does, or none are yielded, the error
// below is thrown.
if(result!=null){
return result;}
}
throw new RuntimeError(ErrorCode._Values_NotFound_5);
}
}
}
