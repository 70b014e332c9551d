/*
 * Holds the chart groups of one group kind for a chart, at most one per axis group, created on
 * first request and kept in _chartGroups. Count, the indexer and enumeration each rebuild the
 * visible list. It holds the primary and then the secondary group if they have series. If neither
 * has, and the chart's own kind maps to this group kind, it holds the primary group alone, even
 * without series.
 */
using System.Collections;
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class ChartGroupCollection : ChartObjectHolder, IEnumerable<ChartGroup>
    {
        ChartGroupKind _chartGroupType;
        private ChartObject _chart;
        private object tag;
        List<ChartGroup> _chartGroups = new List<ChartGroup>();
        public ChartGroupCollection(ChartObject chart, ChartGroupKind chartGroupType)
        {
            _chart = chart;
            _chartGroupType = chartGroupType;
        }

        /// <summary>
        /// Get or sets attached object from external code。
        /// </summary>
        public object Extension
        {
            get
            {
                return tag;
            }
            set
            {
                tag = value;
            }
        }

        /// <summary>
        /// Gets the number of series groups in a chart.
        /// </summary>
        public int Count
        {
            get
            {
                return GetVisibleGroups().Count;
            }
        }

        public ChartObject Chart
        {
            get
            {
                return _chart;
            }
        }

        /// <summary>
        /// Linear search. A new group runs its defaults in the ChartGroup constructor, so the first
        /// request fixes its starting settings from the chart's current kind.
        /// </summary>
        internal ChartGroup GetOrAddGroup(AxisGroup axisGroup)
        {
            ChartGroup found;
            foreach (var item in _chartGroups)
            {
                if (item.GroupType == _chartGroupType && item.AxisGroup == axisGroup)
                    return item;
            }
            found = new ChartGroup(_chart, _chartGroupType, axisGroup);
            _chartGroups.Add(found);
            return found;
        }

        /// <summary>
        /// Gets the series group group with the specified position in a chart.
        /// </summary>
        /// <param name="index">position of the series group.</param>
        /// <returns>ChartSeriesGroup with the specified position.</returns>
        public ChartGroup this[int index]
        {
            get
            {
                IList<ChartGroup> serieGroups = GetVisibleGroups();
                // Out-of-range indexes, including any index when nothing is visible, return null
                // instead of throwing.
                if (index >= 0 && index < serieGroups.Count)
                    return serieGroups[index];
                else
                    return null;
            }
        }

        internal IList<ChartGroup> GetVisibleGroups()
        {
            IList<ChartGroup> groups = GetValidChartGroups();
            // Example: a new column chart without series gets Count 1 through this fallback, while
            // another group kind of that chart gets 0.
            if (groups.Count == 0 && ChartTypeHelper.GetChartGroup(_chart.ChartKind) == _chartGroupType)
            {
                ChartGroup group = GetOrAddGroup(AxisGroup.Primary);
                groups.Add(group);
            }
            return groups;
        }
        /// <summary>
        /// Calls GetOrAddGroup for both axis groups, so reading Count or enumerating creates both
        /// groups; each SeriesCount check scans the chart's series.
        /// </summary>
        private IList<ChartGroup> GetValidChartGroups()
        {
            IList<ChartGroup> items = new List<ChartGroup>();
            ChartGroup primaryGroup = GetOrAddGroup(AxisGroup.Primary);
            if (primaryGroup != null && primaryGroup.SeriesCount > 0)
                items.Add(primaryGroup);
            ChartGroup secondaryGroup = GetOrAddGroup(AxisGroup.Secondary);
            if (secondaryGroup != null && secondaryGroup.SeriesCount > 0)
                items.Add(secondaryGroup);
            return items;
        }

        /// <summary>
        /// Reruns ApplyChartTypeDefaults on every group created so far, which also replaces their
        /// series lines, high-low lines and up/down bars.
        /// </summary>
        internal void ApplyDefaults()
        {
            foreach (var item in _chartGroups)
            {
                item.ApplyChartTypeDefaults();
            }
        }

        public IEnumerator<ChartGroup> GetEnumerator()
        {
            return GetVisibleGroups().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetVisibleGroups().GetEnumerator();
        }
    }
}
