/*
 * Computes linear axis ranges and tick positions. Data bounds are wrapped as domains, merged with
 * user-set bounds or an origin, and rounded outward to multiples of a major unit.
 * calculateMajorUnit picks that unit as 1, 2, 2.5, 5 or 10 times a power of ten, and
 * calculateTicks steps it across the range.
 */
using System;
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;


namespace GrapeCity.DataVisualization.Chart
{
    public class _BaseLinearAxisScalePolicy :ILinearAxisScalePolicy {
        /// <summary>
        /// Returns 0 for zero, negative or NaN input. Otherwise log10 is truncated toward zero; the
        /// exponent is returned if value over its power is at least 3, else it becomes one minus
        /// the exponent, plus one if still under 3. Example: 50 gives 1, while 20 gives 1, then 2
        /// &lt; 3, so 0.
        /// </summary>
        private double GetDecade(double value) {
            if(value <= 0 || GrapeCity.DataVisualization.TypeScript.Functions.isNaN(value)){
                return 0;
            }
            double decade = GrapeCity.DataVisualization.TypeScript.Math.log(value) / GrapeCity.DataVisualization.TypeScript.Math.LN10;
            double decadeValue;

            if(decade >= 0){
                decadeValue = GrapeCity.DataVisualization.TypeScript.Math.floor(decade);
            } else {
                decadeValue = GrapeCity.DataVisualization.TypeScript.Math.ceil(decade);
            }

            if(value / GrapeCity.DataVisualization.TypeScript.Math.pow(10, decadeValue) < 3){
                decadeValue = -decadeValue + 1;
                if(value / GrapeCity.DataVisualization.TypeScript.Math.pow(10, decadeValue) < 3){
                    decadeValue++;
                }
            }

            return decadeValue;
        }
        /// <summary>
        /// Divides |value| by 10^decade and snaps it to 1, 2, 2.5, 5 or 10 (strict thresholds) or
        /// to 1, 2, 5 or 10 (inclusive thresholds), then scales back. The scaled value is not
        /// limited to [1, 10), so larger values all map to 10.
        /// </summary>
        private double GetSkeleton(double value, double decade, bool isSupportMinorUnit) {
            if(value == 0){
                return value;
            }

            if(value < 0){
                value = -value;
            }
            double roundDomain = value / GrapeCity.DataVisualization.TypeScript.Math.pow(10, decade);
            double skeleton = 10;
            if(isSupportMinorUnit){
                if(roundDomain < 1.5) {
                    skeleton = 1;
                } else if(roundDomain < 3) {
                    skeleton = 2;
                } else if(roundDomain < 4) {
                    skeleton = 2.5;
                } else if(roundDomain < 7) {
                    skeleton = 5;
                }
            } else {
                if(roundDomain <= 1) {
                    skeleton = 1;
                } else if(roundDomain <= 2) {
                    skeleton = 2;
                } else if(roundDomain <= 5) {
                    skeleton = 5;
                }
                
            }
            return skeleton * GrapeCity.DataVisualization.TypeScript.Math.pow(10, decade);
        }
        /// <summary>
        /// Here the exponent is floor(log10|value|), so the scaled value lies in [1, 10) and the
        /// result is not below it; e.g. 37 → 3.7 → 50.
        /// </summary>
        private double GetNiceValue(double value) {
            if(value == 0){
                return value;
            }
            if(value < 0) {
                value = -value;
            }

            double decade = GrapeCity.DataVisualization.TypeScript.Math.floor(GrapeCity.DataVisualization.TypeScript.Math.log(value) / GrapeCity.DataVisualization.TypeScript.Math.LN10);
            double roundDomain = value / GrapeCity.DataVisualization.TypeScript.Math.pow(10, decade);
            double skeleton = 10;

            if(roundDomain <= 1) {
                skeleton = 1;
            } else if(roundDomain <= 2) {
                skeleton = 2;
            } else if(roundDomain <= 5) {
                skeleton = 5;
            }

            return skeleton * GrapeCity.DataVisualization.TypeScript.Math.pow(10, decade);
        }
        /// <summary>
        /// Serves a custom minimum alone: min is that value, max the computed maximum, and
        /// typeMin/typeMax are the raw bounds. The custom minimum is kept if below max; otherwise
        /// the range becomes [0, min], [min, 0] or [-1, 1] by its sign. The flag swaps max for
        /// typeMax. Example: min 5, max 3 gives [0, 5].
        /// </summary>
        private List<double> CalcBasicMinMax(double min, double max, bool isMinSupportedByValueType, double typeMin, double typeMax) {
            double newMin = typeMin;
            double newMax = typeMax;
            if(max <= 0){
                if(min > 0) {
                    newMin = 0;
                    newMax = min;
                } else if(min == 0) {
                    newMin = -1;
                    newMax = 1;
                } else if(max <= min && min < 0) {
                    newMin = min;
                    newMax = 0;
                } else {
                    newMin = min;
                    newMax = isMinSupportedByValueType ? newMax : max;
                }
            } else {
                if(min < max) {
                    newMin = min;
                    newMax = isMinSupportedByValueType ? newMax : max;
                } else {
                    newMin = 0;
                    newMax = min;
                }
            }

            return new List<double> {
                newMin,
                newMax
            };
        }
        /// <summary>
        /// Mirror for a custom maximum alone: min holds it and max the computed minimum, while the
        /// result stays [lower, upper]. If it is not above that minimum, the range becomes [min,
        /// 0], [-1, 1] or [0, min] by sign. Otherwise it is [computed min, custom max], with
        /// typeMin as the lower end when the flag is set.
        /// </summary>
        private List<double> CalcPositiveMinMax(double min, double max, bool isMinSupportedByValueType, double typeMin, double typeMax) {

            double newMin = typeMin;
            double newMax = typeMax;

            if(max >= 0){
                if(min < 0) {
                    newMin = min;
                    newMax = 0;
                } else if(min == 0) {
                    newMin = -1;
                    newMax = 1;
                } else if(0 < min && min <= max) {
                    newMin = 0;
                    newMax = min;
                } else {
                    newMin = isMinSupportedByValueType ? newMin : max;
                    newMax = min;
                }
            } else {
                if(min > max) {
                    newMin = isMinSupportedByValueType ? newMin : max;
                    newMax = min;
                } else {
                    newMin = min;
                    newMax = 0;
                }
            }

            return new List<double> {
                newMin,
                newMax
            };
        }
        /// <summary>
        /// Equal bounds are widened to include zero, or to [-1, 1] at zero; unequal bounds pass
        /// through, even if reversed.
        /// </summary>
        private List<double> CalcMinMaxBase(double min, double max) {
            double newMin;
            double newMax;
            if(min == max){
                if(max > 0) {
                    newMin = 0;
                    newMax = max;
                } else if(min < 0) {
                    newMin = min;
                    newMax = 0;
                } else {
                    newMin = -1;
                    newMax = 1;
                }
            } else {
                newMin = min;
                newMax = max;
            }
            return new List<double> {
                newMin,
                newMax
            };
        }

        /// <summary>
        /// Passes bounds through unchanged; calculateCustomMinMax fills unset custom bounds from
        /// this result, so overrides change those values.
        /// </summary>
        public virtual IDataDomain calculateMinMax(double? min, double? max) {
            return new _DataDomain(min, max);
        }

        /// <summary>
        /// Extends one side to reach a non-NaN origin: [10, 50] with origin 0 becomes [0, 50].
        /// </summary>
        public IDataDomain adjustMinMaxByOrigin(double min,double max,double origin) {
            if(!GrapeCity.DataVisualization.TypeScript.Functions.isNaN(origin)){
                if(origin < min){
                    min = origin;
                } else if(origin > max) {
                    max = origin;
                }
            }

            return new _DataDomain(min,max);
        }

        /// <summary>
        /// Two custom bounds replace the data bounds. With one, the helpers derive the other from
        /// the computed domain. With none, a bound keeps its raw value only if its useActual flag
        /// is set.
        /// </summary>
        public IDataDomain calculateCustomMinMax(double? min, double? max, double? customMin, double? customMax, bool useActualMin,bool useActualMax) {
            var newMinMax = calculateMinMax(min, max);
            List<double> _ref;
            List<double> _ref2;
            if(customMin.HasValue && customMax.HasValue) {
                _ref = CalcMinMaxBase(customMin.Value, customMax.Value);
                min = _ref[0];
                max = _ref[1];
            } else if(customMin.HasValue && (!customMax.HasValue)) {
                // The casts need min and max present; casting a null double? throws
                // InvalidOperationException.
                _ref = CalcBasicMinMax(customMin.Value, (double)newMinMax._max, useActualMax, (double)min, (double)max);
                min = _ref[0];
                max = _ref[1];
            } else if((!customMin.HasValue) && customMax.HasValue) {
                _ref2 = CalcPositiveMinMax(customMax.Value, (double)newMinMax._min, useActualMin, (double)min, (double)max);
                min = _ref2[0];
                max = _ref2[1];
            } else {
                if(!useActualMin) {
                    min = (double)newMinMax._min;
                }
                if(!useActualMax) {
                    max = (double)newMinMax._max;
                }
            }
            return new _DataDomain(min,max);
        }

        /// <summary>
        /// Rounds up to the next multiple unless already on one: 47 with unit 10 gives 50. A zero
        /// unit counts as 1.
        /// </summary>
        public double calculateNiceMax(double max, double majorUnit) {
            if(majorUnit == 0) {
                majorUnit = 1;
            }
            if(GrapeCity.DataVisualization.TypeScript.Math.floor(max / majorUnit) * majorUnit == max){
                return max;
            }
            return (GrapeCity.DataVisualization.TypeScript.Math.floor(max / majorUnit) + 1) * majorUnit;
        }

        /// <summary>
        /// Floors toward negative infinity: -13 with unit 5 gives -3 × 5 = -15.
        /// </summary>
        public double calculateNiceMin(double min, double majorUnit) {
            if(majorUnit == 0) {
                majorUnit = 1;
            }
            return GrapeCity.DataVisualization.TypeScript.Math.floor(min / majorUnit) * majorUnit;
        }

        /// <summary>
        /// Starts from range/tickNumber and tries up to three candidates, each only if the previous
        /// is below that unit. Example: range 50, 5 ticks gives unit 10 and GetDecade 1. The first
        /// try scales 20 to 200 and yields 1 &lt; 10. The second gives 10, which is kept.
        /// </summary>
        public double calculateMajorUnit(double range, double tickNumber) {
            double declimalFrag = GetDecade(range);
            double majorUnit = range / tickNumber;
            double niceValue = GetSkeleton(2 * majorUnit,-declimalFrag,true);

            if(niceValue < majorUnit){
                niceValue = GetSkeleton(majorUnit, -declimalFrag + 1, false);
            }
            if(niceValue < majorUnit){
                niceValue = GetNiceValue(majorUnit);
            }
            return niceValue;
        }

        public virtual List<double> calculateTicks(double? min, double? max, double unit, double precision) {
            var ticks = new List<double>();
            if(min ==  null || max == null || GrapeCity.DataVisualization.TypeScript.Functions.isNaN(min) || GrapeCity.DataVisualization.TypeScript.Functions.isNaN(max)) {
                return ticks;
            }
            // A range containing zero is anchored at zero. The downward walk is reversed into
            // ascending order, then the upward walk starts at unit. Precision tolerates rounding
            // at the bounds. Example: -20..30, unit 10, precision 0 gives -20, -10, 0, 10, 20, 30.
            if(min <= 0 && max >= 0){
                double val = 0;
                while(min - val <= precision) {
                    ticks.push(val);
                    double temp = val - unit;
                    // Stops once a step no longer changes the value, as with a zero unit, which
                    // would otherwise loop forever.
                    if(temp == val){
                        break;
                    }
                    val = temp;
                }
                ticks.reverse();
                val = unit;
                while(val - max <= precision) {
                    ticks.push(val);
                    double tempA = val + unit;
                    if(tempA == val) {
                        break;
                    }
                    val = tempA;
                }
            } else {
                double start;
                double end;
                // Off zero, ticks start at min; equal bounds yield none.
                if(min != max){
                    start = (double)min;
                    end = (double)max;

                    while(start - end <= precision) {
                        ticks.push(start);
                        double temp = start + unit;
                        if(temp != start) {
                            start = temp;
                        } else{
                            break;
                        }
                    }
                }
            }

            return ticks;
        }

        public IDataDomain calculateValueRange(double min, double max) {
            return new _DataDomain(min,max);
        }
        
        /// <summary>
        /// Answers only the linear policy interface name; subclasses extend the lookup.
        /// </summary>
        public virtual IQueryInterface queryInterface(string name) {
            return (name == "ILinearAxisScalePolicy") ? this : null;
        }
    }
}
