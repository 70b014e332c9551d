/*
 * Accepts a dash-pattern string only when every piece separated by commas or whitespace is a
 * decimal number, with an optional sign. Null passes through, and anything else is reported and
 * replaced by null.
 */
using StringBuilder = System.Text.StringBuilder;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _StrokeDasharrayValidator:_BaseValidator<string>{
        public _StrokeDasharrayValidator(bool strictMode=true):base(strictMode){
        }
        public override string validate(string value,string propName,object instance){
            if(value==null){
                return null;
            }
            if(this._vaildStrokeDasharray(value)){
                return value;
            }
            this._processError(value,propName,instance,ErrorCode.TypeError);
            return null;
        }
        private bool _vaildStrokeDasharray(string v){
            var array=v.split(new RegExp(@",|\s+"));
            foreach(var tmp in array){
                // An empty piece, as from "5,,3" or a trailing comma, rejects the whole string.
                if(tmp.Length==0){
                    return false;
                }
var start=tmp;
// One leading "-" and then one leading "+" may be stripped, so "-+3" passes but "+-3" does not.
if(start.charAt(0)=="-"){
start=start.slice(1);
}
if(start.charAt(0)=="+"){
start=start.slice(1);
}
if(!new RegExp(@"^((\d+(\.\d*)?)|(\.\d+))$").test(start)){
return false;
}
            }
            return true;
        }
    }
}
