using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;
using System.Collections.Generic;
using System.Text.Json;
namespace GrapeCity.DataVisualization.Chart{public class _LineAxisLabelView:_CartesianAxisLabelView,ILineAxisLabelView{private IRegion _region;public _LineAxisLabelView(IAxisView axisView,string label,double tick,DataValueType value,List<DataValueType>keys,List<string>wordSeparators=default(List<string>)):base(axisView,label,tick,value,keys,wordSeparators){}protected override string _createIdentityContent(){return bm.g(_keys.@join<DataValueType>("-")+value+label);}public void _setClipping(IRegion clipping){_region=clipping;}private void _drawLabel(IRender render,IRenderContext context){base._drawView(render,context);}protected override void _drawView(IRender render,IRenderContext context){if(_region!=null){render.drawGroup(null,_region,null,groupRender=>_drawLabel(groupRender,context));}else{_drawLabel(render,context);}}}}
