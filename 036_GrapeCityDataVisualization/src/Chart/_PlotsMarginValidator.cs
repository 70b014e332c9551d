/*
 * Checks a plot margin option in place. Each of the four sides goes through a number-or-null
 * validator, and a rejected or missing side becomes 0. Each opposite pair whose sum exceeds 1 is
 * then reported and reset to 0 on both sides. The same margin object is returned, or null when
 * none was given.
 */
using StringBuilder = System.Text.StringBuilder;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _PlotsMarginValidator:_BaseValidator<GrapeCity.DataVisualization.Options.IMarginOption>{
        public _PlotsMarginValidator(bool strictMode=true):base(strictMode){
        }
        public override GrapeCity.DataVisualization.Options.IMarginOption validate(GrapeCity.DataVisualization.Options.IMarginOption margin,string propName,object instance){
            if(margin == null){
                return null;
            }
            // One validator instance, built with 0 and 1, is shared by all four sides.
            var marginValidator=new _NumberOrNullValidator(this._strictMode,0,1,false,false,false,false);
            var left=marginValidator.validate(margin.left,propName,instance);
            margin.left=left==null?0:left.Value;
            var right=marginValidator.validate(margin.right,propName,instance);
            margin.right=right==null?0:right.Value;
            var top=marginValidator.validate(margin.top,propName,instance);
            margin.top=top==null?0:top.Value;
            var bottom=marginValidator.validate(margin.bottom,propName,instance);
            margin.bottom=bottom==null?0:bottom.Value;
            // A sum of exactly 1 passes. For example, left 0.6 and right 0.5 give 1.1, so the text
            // "0.6+0.5" is reported and both sides become 0.
            if(margin.left+margin.right > 1){
                this._processError(margin.left.ToString()+"+"+margin.right.ToString(),propName,instance,ErrorCode.TypeError);
                margin.left=0;
                margin.right=0;
            }
            if(margin.top+margin.bottom > 1){
                this._processError(margin.top.ToString()+"+"+margin.bottom.ToString(),propName,instance,ErrorCode.TypeError);
                margin.top=0;
                margin.bottom=0;
            }
            return margin;
        }
    }
}
