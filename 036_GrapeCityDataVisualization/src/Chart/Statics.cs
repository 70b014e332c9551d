/*
 * Computes summary statistics over lists of nullable doubles. The percentile and median methods
 * sort the values, comparing null as 0, then interpolate linearly between the two entries around a
 * fractional position; a null neighbour gives null. Sum, Average, Max and Min skip null and NaN
 * entries.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class Statics
    {
        /// <summary>
        /// Percentile is a fraction in [0,1]; any other value returns NaN. For 5 values and 0.3,
        /// idx is 0.3 * 4 = 1.2, so the result is sorted[1] plus 0.2 of the gap to sorted[2].
        /// </summary>
        public static double? PercentileINC(List<double?> array, double percentile)
        {
            double idx;
            double? result;
            double delta;
            double? low;
            double? high;
            if (!(percentile < 0 || percentile > 1))
            {
                // Multiplying by 100 here and dividing below leaves idx equal to percentile *
                // (Count - 1).
                percentile *= 100;
                array.sort((a, b) => ((a ?? 0) - (b ?? 0)));
                idx = (percentile / 100 * (array.Count - 1));
                if (Math.floor(idx) == idx)
                {
                    result = array.get(idx);
                }
                else
                {
                    var floorIdx = Math.floor(idx);
                    low = array.get(floorIdx);
                    high = array.get(floorIdx + 1);
                    if (low == null || high == null)
                    {
                        result = null;
                    }
                    else
                    {
                        delta = (idx - floorIdx);
                        result = low + (high - low) * delta;
                    }
                }
            }
            else
            {
                result = double.NaN;
            }
            return result;
        }

        public static double? PercentileEXC(List<double?> ser, double q)
        {
            var data = ser.sort((a, b) => (a ?? 0) - (b ?? 0));
            // For q 0.5 over 4 values this gives 1.5, halfway between sorted[1] and sorted[2]; a
            // lower index outside 0 to Count - 2 returns null.
            var index = q * (ser.Count + 1) - 1;
            if (Functions.isNaN(index))
            {
                return double.NaN;
            }
            var lowerIndex = Math.floor(index);
            if (lowerIndex >= 0 && lowerIndex < data.Count - 1)
            {
                var low = data.get(lowerIndex);
                var high = data.get(lowerIndex + 1);
                if (low == null || high == null)
                {
                    return null;
                }
                else
                {
                    double m = (index - lowerIndex);
                    return low + (high - low) * m;
                }
            }
            return null;
        }

        public static double Sum(List<double?> values)
        {
            // Empty input returns 0 before any filtering.
            if (values.Count == 0)
            {
                return 0;
            }
            return values.filter(a => (a != null && !Functions.isNaN(a))).reduce<double?>((a, b) => a + b, default(double?)).Value;
        }

        public static double Average(List<double?> values)
        {
            // Nulls and NaN neither add to the total nor count toward the divisor; with none left
            // the result is 0.
            var filtered = values.filter(a => (a != null && !Functions.isNaN(a)));
            if (filtered.Count != 0)
            {
                return Sum(filtered) / filtered.Count;
            }
            return 0;
        }

        public static double Max(List<double?> values)
        {
            return Math.max(values.filter(a => (a != null && !Functions.isNaN(a))).toArray());
        }

        public static double Min(List<double?> values)
        {
            return Math.min(values.filter(a => (a != null && !Functions.isNaN(a))).toArray());
        }

        public static double Median(List<double?> values)
        {
            double? low;
            double? high;
            if (values != null && values.Count > 0)
            {
                // Descending order still gives the same middle entries. For 4 values index is 3,
                // so entries 1 and 2 (floor and round of 1.5) are averaged.
                var data = new List<double?>().concat(values).sort((a, b) => ((b ?? 0) - (a ?? 0)));
                double index = (data.Count - 1);
                var lowerIndex = Math.floor(index / 2);
                var higherIndex = Math.round(index / 2);
                low = data.get(lowerIndex);
                high = data.get(higherIndex);
                if (low != null && high != null)
                {
                    return (low.Value + high.Value) / 2;
                }
            }
            return double.NaN;
        }

        public static double Count(List<double?> values)
        {
            // Counts every entry, including null and NaN.
            return values.Count;
        }
    }
}
