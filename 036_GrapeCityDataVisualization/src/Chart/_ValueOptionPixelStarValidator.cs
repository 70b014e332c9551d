/*
 * Normalizes a list of value options in place so that every entry is a pixel or pixel-star option
 * with a positive value. Null entries, non-positive values and other types are replaced by
 * _ValueOptionExtension._starValueOption(1), and every case but the null one is reported first.
 * The list keeps its length and the same instance is returned.
 */
using System.Collections.Generic;
using StringBuilder = System.Text.StringBuilder;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _ValueOptionPixelStarValidator:_BaseValidator<List<GrapeCity.DataVisualization.Options.IValueOption>>{
        public _ValueOptionPixelStarValidator(bool strictMode=true):base(strictMode){
        }
        public override List<GrapeCity.DataVisualization.Options.IValueOption> validate(List<GrapeCity.DataVisualization.Options.IValueOption> value,string propName,object instance){
            for(var i=0;i<value.Count;i++){
                if(value[i]==null){
                    value[i]=_ValueOptionExtension._starValueOption(1);
                }
                else{
                    if(value[i].type==GrapeCity.DataVisualization.Options.ValueOptionType.Pixel_star || value[i].type==GrapeCity.DataVisualization.Options.ValueOptionType.Pixel){
                        // A value of 0 counts as invalid, so a Pixel option of 0 is reported and
                        // replaced.
                        if(value[i].value<=0){
                            this._processError<double>(value[i].value,propName,instance,ErrorCode.TypeError);
                            value[i]=_ValueOptionExtension._starValueOption(1);
                        }
                    }
                    else{
                        this._processError<GrapeCity.DataVisualization.Options.ValueOptionType>(value[i].type,propName,instance,ErrorCode.TypeError);
                        value[i]=_ValueOptionExtension._starValueOption(1);
                    }
                }
            }
            return value;
        }
    }
}
