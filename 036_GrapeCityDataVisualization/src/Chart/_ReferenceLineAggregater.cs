/*
 * Reduces a list of nullable values to one reference-line value. It picks a Statics function from
 * the option's aggregate setting, and for a percentile it also reads the option's arguments for
 * the percentile type and k.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ReferenceLineAggregater
    {
        public static double? aggregate(List<double?> values, IReferenceLineOverlayOption option)
        {
            // Null or empty input yields null without reading the option at all.
            if (values == null || values.Count <= 0) return null;
            ReferenceLineAggregate? aggregate = option.aggregate;
            // An unset aggregate means no reference value rather than a default aggregate.
            if (!aggregate.HasValue) return null;
            switch(aggregate.GetValueOrDefault())
            {
                case ReferenceLineAggregate.sum:
                    return Statics.Sum(values);
                case ReferenceLineAggregate.max:
                    return Statics.Max(values);
                case ReferenceLineAggregate.min:
                    return Statics.Min(values);
                case ReferenceLineAggregate.average:
                    return Statics.Average(values);
                case ReferenceLineAggregate.median:
                    return Statics.Median(values);
                case ReferenceLineAggregate.count:
                    return Statics.Count(values);
                case ReferenceLineAggregate.percentile:                    
                    // Only Inclusive selects PercentileINC, and every other percentileType value
                    // falls to the exclusive form; both receive the same k.
                    if (option.arguments.percentileType == global::GrapeCity.DataVisualization.Options.PercentileType.Inclusive)
                    {
                        return Statics.PercentileINC(values, option.arguments.k);
                    }
                    else
                    {
                        return Statics.PercentileEXC(values, option.arguments.k);
                    }
            }
            // This is reached only for an aggregate value that none of the cases above covers.
            return null;
        }
    }
}
