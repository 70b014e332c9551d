using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart{public class _LineAxisGroupLabelView:_BaseAxisLabelView,IAxisHierarchicalLabelView{public _LineAxisGroupLabelView(IAxisView axisView,string label,DataValueType value,List<DataValueType>keys,List<string>wordSeparators=default(List<string>)):base(axisView,label,value,keys,wordSeparators){}protected override string _createIdentityContent(){string _wordKey=_keys.@join<DataValueType>("-");return _Shared.GetStringFingerPrint("@group-"+_wordKey);}public override List<IViewModel>relatedModels(){var list=new List<IViewModel>();foreach(var child in _getChildren()){{foreach(var view in child.relatedModels()){list.@push<IViewModel>(view);}}}return list;}}}
