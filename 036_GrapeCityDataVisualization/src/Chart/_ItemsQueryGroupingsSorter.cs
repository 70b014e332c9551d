/*
 * Sorts the groups of one level in place, following a sort definition. Field sorts compare an
 * aggregate of each group's data slice, and any other sort kind compares the group keys.
 * Descending order flips the comparison result.
 */
using System.Collections.Generic;
using GrapeCity.DataVisualization.TypeScript;
using GrapeCity.DataVisualization.Options;

namespace GrapeCity.DataVisualization.Chart
{
    public class _ItemsQueryGroupingsSorter<TGrouping> where TGrouping : _ItemsQueryGrouping
    {
        private readonly ISortDefinition sortDefinition;
        private readonly IAggregator aggregator;

        public _ItemsQueryGroupingsSorter(ISortDefinition sortDefinition, IAggregator aggregator)
        {
            this.sortDefinition = sortDefinition;
			this.aggregator = aggregator;
        }

		public List<TGrouping> _sort(List<TGrouping> groups)
		{
			if (sortDefinition != null)
			{
				// Without a sort definition the list is returned in its current order.
				groups.sort((a, b) => _sortDefinitionToFunction(a, b, sortDefinition));
				return groups;
			}

			return groups;
		}

		private double _sortDefinitionToFunction(TGrouping a, TGrouping b, ISortDefinition sortDefinition)
		{
			double s = 0;

			if (sortDefinition == null)
			{
				s = 0;
			}
			else if (sortDefinition is IFieldSortDefinition)
			{
				var sortFieldSortDef = sortDefinition as IFieldSortDefinition;

				// The aggregate is recomputed for each group every time the sort compares a pair.
				var aAggregatedValue = _ItemsDataSlicesAggregate._defaultAggregate._aggregate(this.aggregator, a._getDataSlices(), sortFieldSortDef._dataField, sortFieldSortDef._aggregate);

				var bAggregatedValue = _ItemsDataSlicesAggregate._defaultAggregate._aggregate(this.aggregator, b._getDataSlices(), sortFieldSortDef._dataField, sortFieldSortDef._aggregate);

				s = _DataValueTypeComparer._defaultDataValueTypeComparer._compare(aAggregatedValue, bAggregatedValue);
			}
			else
			{
				// Any sort definition that is not a field sort compares the groups' own keys.
				s = _DataValueTypeComparer._defaultDataValueTypeComparer._compare(a.key, b.key);
			}

			// Descending order turns positive results into -1 and negative ones into 1, and leaves
			// ties at 0.
			if (!sortDefinition._isAscending)
			{
				if (s > 0)
				{
					s = -1;
				}
				else if (s < 0)
				{
					s = 1;
				}
			}

			return s;
		}
    }
}
