/*
 * Maps each Aggregate enum value to the shared IAggregate instance that computes it. The map is
 * built lazily on first use and then reused. Lookups by key and the key list both go through
 * _defaultAggregatesMap, so the map is in place before either returns. The lock object is static
 * while the map is per instance, so each instance builds its own map once, and builds on different
 * instances take turns on the same lock.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.DataVisualization.Options;
using GrapeCity.DataVisualization.TypeScript;

namespace GrapeCity.DataVisualization.Chart
{
    public class _AggregateFunctions
    {
        private _Map<Aggregate, IAggregate> _defaultAggregatesMap()
        {
            // The check and the assignment happen inside the lock, so two threads cannot both
            // build the map for one instance.
            lock (_syncRoot)
            {
                if (_aggregatesMap == null)
                {
                    _Map<Aggregate, IAggregate> defaultAggregatesMap = new _Map<Aggregate, IAggregate>();
                    defaultAggregatesMap._set(Aggregate.First, _FirstAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.Sum, _SumAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.Count, _CountAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.PopulationStandardDeviation,
                        _PopulationStandardDeviationAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.PopulationVariance, _PopulationVarianceAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.Average, _AverageAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.Range, _RangeAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.StandardDeviation, _StandardDeviationAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.Variance, _VarianceAggregate._defaultAggregate);
                    // Max and Min share _CompareAggregate and differ only in the comparison
                    // delegate each instance holds.
                    defaultAggregatesMap._set(Aggregate.Max, _CompareAggregate._maxAggregate);
                    defaultAggregatesMap._set(Aggregate.Min, _CompareAggregate._minAggregate);
                    defaultAggregatesMap._set(Aggregate.CountOfAll, _CountOfAllAggregate._defaultAggregate);
                    defaultAggregatesMap._set(Aggregate.CountDistinct, _CountDistinctAggregate._defaultAggregate);
                    // The field is assigned only after every entry is set, so no caller sees a
                    // partly filled map.
                    _aggregatesMap = defaultAggregatesMap;
                }
                return _aggregatesMap;
            }
        }

        public IAggregate _getAggregateFunction(Aggregate aggregate)
        {
            return _defaultAggregatesMap()._get(aggregate);
        }

        public List<Aggregate> _getAggregateKeys()
        {
            return _defaultAggregatesMap()._keys;
        }

        public static _AggregateFunctions _defaultAggregateFunctions = new _AggregateFunctions();
        private static readonly object _syncRoot = new object();
        private _Map<Aggregate, IAggregate> _aggregatesMap;
    }
}
