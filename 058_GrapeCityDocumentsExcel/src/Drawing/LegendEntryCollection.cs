/*
 * Builds and looks up a legend's entries from the chart's series. Rebuild derives the full list:
 * one entry per point for pie-family charts, three for waterfall charts, and otherwise one per
 * series followed by one per trendline. Entries with the same series, trendline and point index
 * are reused unless createNew is set. Public enumeration and the indexer see only visible entries,
 * while EnumerateEntries, IndexOf and the two model loaders work on the full list.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    // legend entries built from the chart series
    internal class LegendEntryCollection : ChartObjectHolder, IEnumerable<LegendEntry>
    {
        private readonly Legend legend;
        private readonly ChartSeriesCollection seriesCollection;
        /// <summary>
        /// Full list with hidden entries included; Rebuild replaces it as a whole.
        /// </summary>
        private List<LegendEntry> entries;

        internal List<LegendEntry> EntryList => this.entries;

        public LegendEntryCollection(Legend legend)
        {
            this.entries = new List<LegendEntry>();
            this.legend = legend;
            this.seriesCollection = legend.Chart.SeriesCollection;
        }

        /// <summary>
        /// Matches by reference on series and trendline, plus an equal point index. Entries with no
        /// series never match.
        /// </summary>
        internal LegendEntry FindEntry(ChartSeries series, Trendline trendline, int index)
        {
            foreach (LegendEntry entry in this.entries)
            {
                ChartSeries entrySeries = entry.Style.Series;
                Trendline entryTrendline = entry.Source;
                int entryIndex = entry.Style.PointIndex;
                if (entrySeries != null && ReferenceEquals(series, entrySeries) && ReferenceEquals(trendline, entryTrendline) && index == entryIndex)
                {
                    return entry;
                }
            }
            return null;
        }

        internal void Rebuild(bool createNew = false)
        {
            List<LegendEntry> list = new List<LegendEntry>();
            if (this.seriesCollection.Count > 0)
            {
                ChartSeries first = this.seriesCollection[0];
                // Only the first series' type decides the layout. For example, a pie whose first
                // series has 4 points gets entries for points 0 to 3.
                if (ChartTypeHelper.IsPieFamily(first.ChartType))
                {
                    int count = first.PointCount;
                    for (int i = 0; i < count; i++)
                    {
                        list.Add(createNew ? new LegendEntry(this.legend, first, null, i) : this.GetOrCreateEntry(first, null, i));
                    }
                }
                else if (ChartTypeHelper.IsWaterfall(first.ChartType))
                {
                    // Waterfall charts always get exactly three entries on the first series,
                    // indexed 0 to 2.
                    for (int i = 0; i < 3; i++)
                    {
                        list.Add(createNew ? new LegendEntry(this.legend, first, null, i) : this.GetOrCreateEntry(first, null, i));
                    }
                }
                else
                {
                    using (IEnumerator<ChartSeries> series = this.seriesCollection.GetSeriesEnumerator())
                    {
                        while (series.MoveNext())
                        {
                            list.Add(createNew ? new LegendEntry(this.legend, series.Current, null, -1) : this.GetOrCreateEntry(series.Current, null, -1));
                        }
                    }
                    // A second pass adds trendline entries after all series entries. For series A
                    // and B, where A has one trendline, the order is A, B, then A's trendline.
                    using (IEnumerator<ChartSeries> series = this.seriesCollection.GetSeriesEnumerator())
                    {
                        while (series.MoveNext())
                        {
                            ChartSeries current = series.Current;
                            if (current.Trendlines != null && current.Trendlines.Count > 0)
                            {
                                using (IEnumerator<Trendline> trendlines = current.Trendlines.GetEnumerator())
                                {
                                    while (trendlines.MoveNext())
                                    {
                                        list.Add(createNew ? new LegendEntry(this.legend, current, trendlines.Current, -1) : this.GetOrCreateEntry(current, trendlines.Current, -1));
                                    }
                                }
                            }
                        }
                    }
                }
            }
            // The old list is replaced, so entries that no series, trendline or point matched are
            // dropped.
            this.entries = list;
        }

        internal LegendEntry GetOrCreateEntry(ChartSeries series, Trendline trendline, int index)
        {
            LegendEntry entry = this.FindEntry(series, trendline, index);
            if (entry != null)
            {
                return entry;
            }
            return new LegendEntry(this.legend, series, trendline, index);
        }

        public int VisibleCount => this.entries.Sum(e => !e.IsHidden ? 1 : 0);

        public Legend Legend => this.legend;

        public IEnumerator<LegendEntry> GetEnumerator()
        {
            // Iterates over a copy of the visible entries taken when enumeration starts, so later
            // changes to the list do not disturb the loop.
            foreach (LegendEntry entry in new List<LegendEntry>(this.entries.Where(e => !e.IsHidden)))
            {
                yield return entry;
            }
        }

        public LegendEntry this[int index] => this.GetVisibleEntry(index);

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }

        internal IEnumerable<LegendEntry> EnumerateEntries()
        {
            foreach (LegendEntry entry in this.entries)
            {
                yield return entry;
            }
        }

        internal int IndexOf(LegendEntry entry)
        {
            return this.entries.IndexOf(entry);
        }

        /// <summary>
        /// The index counts visible entries only. For example, with entries visible, hidden,
        /// visible, index 1 returns the third entry; an index past the last visible entry returns
        /// null.
        /// </summary>
        private LegendEntry GetVisibleEntry(int index)
        {
            int i = 0;
            foreach (LegendEntry entry in this.entries)
            {
                if (!entry.IsHidden && i == index)
                {
                    return entry;
                }
                if (!entry.IsHidden)
                {
                    i++;
                }
            }
            return null;
        }

        internal void ApplyModels(List<ShapeLink> models, WorkbookContext3 context)
        {
            // With no links there is nothing to override, so the list is rebuilt with all-new
            // entries and earlier per-entry settings are lost.
            if (models == null || models.Count == 0)
            {
                this.Rebuild(true);
                return;
            }
            foreach (ShapeLink link in models)
            {
                if (link.Model != null)
                {
                    // Link indexes refer to the full list, including hidden entries; indexes past
                    // its end are ignored.
                    int index = (int)link.Model.Index;
                    LegendEntry entry = null;
                    if (index < this.entries.Count)
                    {
                        entry = this.entries[index];
                        if (entry != null)
                        {
                            entry.Apply(link, context);
                        }
                    }
                }
            }
        }

        internal void ApplyDataChanges(StyleReferenceList data, WorkbookContext3 context)
        {
            // With no references, the same fresh rebuild happens. Otherwise each reference's key
            // format goes to the entry at its index in the full list, and indexes past the end are
            // skipped.
            if (data.References == null || data.References.Count == 0)
            {
                this.Rebuild(true);
                return;
            }
            foreach (ShapeStyleReference reference in data.References)
            {
                int index = (int)reference.Index;
                LegendEntry entry = null;
                if (index < this.entries.Count)
                {
                    entry = this.entries[index];
                    if (entry != null)
                    {
                        entry.ApplyData(reference, context);
                    }
                }
            }
        }
    }
}
