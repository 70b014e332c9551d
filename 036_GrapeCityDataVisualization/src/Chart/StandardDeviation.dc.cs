/*
 * Computes a sample standard deviation over the non-null, non-NaN samples and scales it by
 * dataMultiplier. It returns one variability per input sample, using the mean as the join point,
 * and puts an illegal entry wherever a sample is null or NaN.
 */
#pragma warning disable 1591

namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    
    
    public class StandardDeviation : IVariabilityCalculator
    {
        
        /// <summary>
        /// Defaults to 1 and is changed only through the scale setter, so the raw deviation is used
        /// unless a scale is given.
        /// </summary>
        public double dataMultiplier;
        
        public StandardDeviation() : 
                base()
        {
            this.dataMultiplier = 1;
        }
        
        public bool _replaceJoin()
        {
            return false;
        }
        
        public double? scale
        {
            set
            {
                // A negative scale throws, while null leaves the multiplier unchanged; zero is
                // accepted and collapses every range to zero.
                if (value != null && (value < 0))
                {
                    throw new AssertError(ErrorCode.InvalidScale, value);
                }
                if (value != null)
                {
                    this.dataMultiplier = value.Value;
                }
            }
        }
        
        public List<IVariability> _calculate(List<double?> samples)
        {
            List<double?> filtereds = samples.filter(a => (a != null && Functions.isNaN(a) == false));
            // Fewer than two valid samples returns null, which also keeps the n - 1 divisor below
            // from being zero.
            if (filtereds != null && (filtereds.Count > 1))
            {
                var filteredCount = filtereds.Count;
                var average = filtereds.reduce<double?>((a, b) => a + b, 0).Value / filteredCount;
                // The divisor is n - 1: for 2, 4, 6 the mean is 4 and the squared deviations sum
                // to 8, so the variance is 8 / 2 = 4 and the deviation is 2 at multiplier 1.
                var @var = (filtereds.reduce<double?>((a, b) => a + (b - average) * (b - average), 0) / (filteredCount - 1));
                var deviation = (TypeScript.Math.sqrt(@var) * this.dataMultiplier);
                List<IVariability> result;
                result = new List<IVariability>();
                // Iterates the unfiltered samples so the result lines up index by index with the
                // input.
                foreach (var sample in samples)
                {
                    if ((sample == null) || Functions.isNaN(sample))
                    {
                        result.push(Variability._illegal());
                        continue;
                    }
                    result.push(Variability._from(deviation, deviation, average));
                }
                return result;
            }
            return null;
        }
    }
}

#pragma warning restore 1591
