/*
 * Computes the standard error of the mean over the non-null, non-NaN samples. It returns one
 * symmetric variability per input sample, joined at that sample's own value, with illegal entries
 * for null or NaN samples and null when fewer than two samples are valid.
 */
#pragma warning disable 1591

namespace GrapeCity.DataVisualization.Chart
{
    using GrapeCity.DataVisualization.TypeScript;
    using System;
    using System.Collections.Generic;
    using System.Dynamic;
    
    
    public class StandardError : IVariabilityCalculator
    {
        
        public bool _replaceJoin()
        {
            return false;
        }
        
        public List<IVariability> _calculate(List<double?> samples)
        {
            List<double?> filtereds = samples.filter(a => (a != null && Functions.isNaN(a) == false));
            if (filtereds != null && (filtereds.Count > 1))
            {
                var filteredCount = filtereds.Count;
                var average = filtereds.reduce<double?>((a, b) => a + b, 0).Value / filteredCount;
                var @var = (filtereds.reduce<double?>((a, b) => a + (b - average) * (b - average), 0) / (filteredCount - 1));
                // The sample deviation is divided by the square root of the valid count: for 2, 4,
                // 6 the deviation 2 becomes 2 / sqrt(3), about 1.155.
                var deviation = (TypeScript.Math.sqrt(@var) / TypeScript.Math.sqrt(filteredCount));
                List<IVariability> result;
                result = new List<IVariability>();
                foreach (var sample in samples)
                {
                    if ((sample == null) || Functions.isNaN(sample))
                    {
                        result.push(Variability._illegal());
                        continue;
                    }
                    // Unlike StandardDeviation, the join is the sample itself rather than the
                    // mean, so each range is centred on its own point.
                    result.push(Variability._from(deviation, deviation, sample.Value));
                }
                return result;
            }
            return null;
        }
    }
}

#pragma warning restore 1591
