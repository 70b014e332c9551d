/*
 * Filters a list of transform options in place. Each unpivot, calculate or aggregate option is
 * checked by its own private method, which reports the first problem it finds and returns false.
 * Options of any other type are kept without a check. Passing options are gathered into a second
 * list, then the input list is pruned to those options and returned as the same instance.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using StringBuilder = System.Text.StringBuilder;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _TransformOptionsValidator:_BaseValidator<List<GrapeCity.DataVisualization.Options.ITransformOption>>{
        public _TransformOptionsValidator(bool strictMode=true):base(strictMode){
        }
        public override List<GrapeCity.DataVisualization.Options.ITransformOption> validate(List<GrapeCity.DataVisualization.Options.ITransformOption> transformOptions,string propName,object instance){
            // Collects the options that pass, in their original order; below it is used only for
            // membership checks.
            var neoTransformOptions=new List<GrapeCity.DataVisualization.Options.ITransformOption>();
            foreach(var transformOption in transformOptions){
                // The checks test the concrete option classes, so an option implementing the
                // interface through some other class reaches the final else branch and is kept.
                if(transformOption is GrapeCity.DataVisualization.Options._UnpivotTransformOption){
                    if(this._validateUnvivotTransformOption(((GrapeCity.DataVisualization.Options._UnpivotTransformOption)transformOption as GrapeCity.DataVisualization.Options.IUnpivotTransformOption),propName,instance)){
                        neoTransformOptions.push(((GrapeCity.DataVisualization.Options._UnpivotTransformOption)transformOption as GrapeCity.DataVisualization.Options.IUnpivotTransformOption));
                    }
                }
                else if(transformOption is GrapeCity.DataVisualization.Options._CalculateTransformOption){
                    if(this._validateCalculateTransformOption(((GrapeCity.DataVisualization.Options._CalculateTransformOption)transformOption as GrapeCity.DataVisualization.Options.ICalculateTransformOption),propName,instance)){
                        neoTransformOptions.push(((GrapeCity.DataVisualization.Options._CalculateTransformOption)transformOption as GrapeCity.DataVisualization.Options.ICalculateTransformOption));
                    }
                }
                else if(transformOption is GrapeCity.DataVisualization.Options._AggregateTransformOption){
                    if(this._validateAggregateTransformOption(((GrapeCity.DataVisualization.Options._AggregateTransformOption)transformOption as GrapeCity.DataVisualization.Options.IAggregateTransformOption),propName,instance)){
                        neoTransformOptions.push(((GrapeCity.DataVisualization.Options._AggregateTransformOption)transformOption as GrapeCity.DataVisualization.Options.IAggregateTransformOption));
                    }
                }
                else{
                    neoTransformOptions.push(transformOption);
                }
            }
            // Pruning runs only when something failed. It walks backwards so splice does not shift
            // unvisited indices, and it removes every entry not found in the passing list. The
            // caller's list object is updated rather than replaced.
            if(neoTransformOptions.Count!=transformOptions.Count){
                for(var i=transformOptions.Count-1;i>=0;i--){
                    if(neoTransformOptions.indexOf(transformOptions[i])<0){
                        transformOptions.splice(i,1);
                    }
                }
            }
            return transformOptions;
        }
        /// <summary>
        /// Requires names to be present and to hold exactly one entry. It then requires category,
        /// valueFieldAs and outputAs in that order, stopping at the first one missing.
        /// </summary>
        private bool _validateUnvivotTransformOption(GrapeCity.DataVisualization.Options.IUnpivotTransformOption unpivotOption,string propName,object instance){
            if(unpivotOption.names!=null){
                if(unpivotOption.names.Count==1){
                    if(unpivotOption.category==null){
                        this._processError<string>("category",propName,instance,ErrorCode.MissingRequired);
                        return false;
                    }
                    if(unpivotOption.valueFieldAs==null){
                        this._processError<string>("valueFieldAs",propName,instance,ErrorCode.MissingRequired);
                        return false;
                    }
                    if(unpivotOption.outputAs==null){
                        this._processError<string>("outputAs",propName,instance,ErrorCode.MissingRequired);
                        return false;
                    }
                    return true;
                }
                else{
                    // Names with zero entries or several entries, such as two column names, are
                    // reported as a type error carrying the list itself, and the option is
                    // dropped.
                    this._processError<List<string>>(unpivotOption.names,propName,instance,ErrorCode.TypeError);
                }
            }
            else{
                this._processError<string>("names",propName,instance,ErrorCode.MissingRequired);
            }
            return false;
        }
        /// <summary>
        /// Requires calculate and then outputAs; only the first missing property is reported.
        /// </summary>
        private bool _validateCalculateTransformOption(GrapeCity.DataVisualization.Options.ICalculateTransformOption calculateOption,string propName,object instance){
            if(calculateOption.calculate==null){
                this._processError<string>("calculate",propName,instance,ErrorCode.MissingRequired);
                return false;
            }
            if(calculateOption.outputAs==null){
                this._processError<string>("outputAs",propName,instance,ErrorCode.MissingRequired);
                return false;
            }
            return true;
        }
        private bool _validateAggregateTransformOption(GrapeCity.DataVisualization.Options.IAggregateTransformOption aggregateOption,string propName,object instance){
            // A null aggregate list and an empty one are both reported as the same missing
            // property.
            if(aggregateOption.aggregate==null || aggregateOption.aggregate.Count==0){
                this._processError<string>("aggregate",propName,instance,ErrorCode.MissingRequired);
                return false;
            }
            // Only the first aggregate entry's field is checked; later entries are not inspected
            // here.
            if(aggregateOption.aggregate[0].field==null){
                this._processError<string>("aggregate.field",propName,instance,ErrorCode.MissingRequired);
                return false;
            }
            return true;
        }
    }
}
