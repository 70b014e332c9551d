/*
 * Accepts a nullable number only inside the closed range 0 to 1. Null passes through silently,
 * while NaN and values outside the range are reported as out of range and replaced by null.
 */
using System;
using System.Collections.Generic;
using StringBuilder = System.Text.StringBuilder;
using GrapeCity.DataVisualization.TypeScript;
namespace GrapeCity.DataVisualization.Chart
{
    public class _UnitIntervalValidator:_BaseValidator<Nullable<double>>{
        public _UnitIntervalValidator(bool strictMode):base(strictMode){
        }
        public override Nullable<double> validate(Nullable<double> value,string propName,object instance){
            Nullable<double> v=null;
            double a=0.0;
            if(value==null){
                return v;
            }
            if(Functions.isNaN(value)==false){
                v=value;
                a=0;
                // Both bounds are inclusive, so 0 and 1 are returned, while 1.5 or -0.1 fall
                // through to the error.
                if(v.GetValueOrDefault() >= a && v!=null){
                    a=1;
                    if(v.GetValueOrDefault() <= a && v!=null){
                        return value;
                    }
                }
            }
            this._processError<Nullable<double>>(value,propName,instance,ErrorCode.OutOfRange);
            return null;
        }
    }
}
