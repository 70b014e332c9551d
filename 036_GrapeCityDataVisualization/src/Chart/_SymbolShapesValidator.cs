/*
 * Filters a list of symbol items in place, and each drop is reported. It drops any item whose
 * shape name repeats an earlier item's name, and any item whose non-null shape content contains
 * neither "<path" nor "<circle".
 */
using System.Collections.Generic;
using StringBuilder = System.Text.StringBuilder;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _SymbolShapesValidator:_BaseValidator<List<GrapeCity.DataVisualization.Options.ISymbolItemOption>>{
        public _SymbolShapesValidator(bool strictMode=true):base(strictMode){
        }
        public override List<GrapeCity.DataVisualization.Options.ISymbolItemOption> validate(List<GrapeCity.DataVisualization.Options.ISymbolItemOption> symbolItems,string propName,object instance){
            var symobolShapes=new List<string>();
            foreach(var symbolItem in symbolItems){
                symobolShapes.push(symbolItem.shape.name);
            }
// Walking backwards keeps splice from shifting the items not yet visited, so index i still matches
// symobolShapes, which is never shortened. For names [a,b,a], index 2 is removed.
for(var i=symbolItems.Count-1;i>=0;i--){
var symobolContent=symbolItems[i].shape.content;
if(symobolShapes.slice(0,i).indexOf(symobolShapes[i])>=0){
this._processError(symobolShapes[i],propName,instance,ErrorCode.TypeError);
symbolItems.splice(i,1);
continue;
}
if(symobolContent!=null && symobolContent.indexOf("<path")<0 && symobolContent.indexOf("<circle")<0){
this._processError(symobolContent,propName,instance,ErrorCode.TypeError);
symbolItems.splice(i,1);
}
}
            return symbolItems;
        }
    }
}
