/*
 * Wraps one legend item by its raw index and lets it be hidden. Delete sets that item's Delete
 * flag, adding a new LegendEntry record when the legend has none for the index. It repaints only
 * when the flag actually changes, and does nothing when there is no legend.
 */
namespace GrapeCity.Spreadsheet.Charts
{
    internal sealed class LegendEntryImpl : ILegendEntry
    {
        ChartObject _chartObject;
        int _index;

        public LegendEntryImpl(ChartObject chartObject, int index)
        {
            _chartObject = chartObject;
            _index = index;
        }

        public void Delete()
        {
            var legend = _chartObject.Legend;
            if (legend != null)
            {
                var entry = legend.GetLegendEntry(_index);

                if (entry == null)
                {
                    entry = new LegendEntry(_index);
                    entry.Delete = true;
                    legend.AddLegendEntry(entry);
                    NotifyUI();
                }
                else if (!entry.Delete)
                {
                    entry.Delete = true;
                    NotifyUI();
                }
            }
        }

        private void NotifyUI()
        {
            _chartObject.Repaint();
        }
    }
}
