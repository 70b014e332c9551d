/*
 * Requires an unpivot category option to exist and to set fieldAs. It returns the option unchanged
 * when both hold and null otherwise.
 */
using StringBuilder = System.Text.StringBuilder;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _UnpivotCategoryOptionValidator:_BaseValidator<GrapeCity.DataVisualization.Options.IUnpivotCategoryOption>{
        public _UnpivotCategoryOptionValidator(bool strictMode=true):base(strictMode){
        }
        public override GrapeCity.DataVisualization.Options.IUnpivotCategoryOption validate(GrapeCity.DataVisualization.Options.IUnpivotCategoryOption value,string propName,object instance){
            // A null option is reported as not being an object rather than passed through as null.
            if(value==null){
                this._processError<GrapeCity.DataVisualization.Options.IUnpivotCategoryOption>(value,propName,instance,ErrorCode.OptionNotObject);
                return null;
            }
            if(value.fieldAs==null){
                // The whole option is rejected when fieldAs is absent, even if its other
                // properties are set.
                this._processError<string>("fieldAs",propName,instance,ErrorCode.MissingRequired);
                return null;
            }
            return value;
        }
    }
}
