/*
 * Exposes a chart legend's entries as a list that hides entries flagged as deleted. Count walks
 * every legend item and subtracts the deleted ones. The indexer walks the same items to turn a
 * visible position into the legend's own item index, then wraps that index in a LegendEntryImpl.
 * Both read the legend afresh on each call, so they follow deletions made through
 * LegendEntryImpl.Delete.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class LegendEntriesImpl : ILegendEntries
    {
        ChartObject _chartObject;
        /// <summary>
        /// Holds the last computed visible count; the getter clears it before each use, so it is
        /// never served stale.
        /// </summary>
        int? _visibleCount;

        public LegendEntriesImpl(ChartObject chartObject)
        {
            _chartObject = chartObject;
        }

        public int Count
        {
            get
            {
                // The visible count is recomputed on every read,
                // so deletions made afterwards are reflected here.
                _visibleCount = null;
                if (_visibleCount == null)
                {
                    var legend = _chartObject.Legend;
                    // A chart without a legend reports zero entries.
                    if (legend == null)
                    {
                        _visibleCount = 0;
                    }
                    else
                    {
                        var itemCount = legend.GetItemCount();
                        int count = itemCount;
                        // Starts from the full item count and subtracts one per deleted entry,
                        // while items with no entry object count as visible; for example, 4 items
                        // with entry 1 deleted gives 3.
                        for (int i = 0; i < itemCount; i++)
                        {
                            var entry = legend.GetLegendEntry(i);
                            if (entry != null)
                            {
                                if (entry.Delete)
                                    count--;
                            }
                        }
                        _visibleCount = count;
                    }
                }
                return _visibleCount.Value;
            }
        }

        public ILegendEntry this[int index]
        {
            get
            {
                var legend = _chartObject.Legend;
                var itemCount = legend.GetItemCount();
                int vi = 0;
                // vi counts the visible items passed so far; with raw item 1 deleted, index 1
                // skips it and returns the entry for raw item 2.
                for (int i = 0; i < itemCount; i++)
                {
                    var entry = legend.GetLegendEntry(i);
                    if (entry != null && entry.Delete)
                        continue;

                    if (vi == index)
                        return new LegendEntryImpl(_chartObject, i);
                    vi++;
                }

                // When index lies beyond the visible items, it is passed through unchanged as a
                // raw item index.
                return new LegendEntryImpl(_chartObject, index);
            }
        }
    }
}
