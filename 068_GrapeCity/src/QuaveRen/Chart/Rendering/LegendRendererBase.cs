/*
 * Provides the shared base for legend renderers. It holds the chart layer given at construction,
 * lists the layer's enabled series, and turns a series and its per-point bindings into legend
 * entries. Subclasses supply the layout and the mapping from a series index kind to a value slot.
 * They may replace entry creation through CreateEntry or CreateLegendEntries. CollectEntries is
 * the common path that GetEntries uses, and each entry label is formatted through the layer's
 * FormatLabelText.
 */
using System;
using System.Collections;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal abstract class LegendRendererBase
    {
        private readonly ChartLayer layer;

        public abstract void LayoutLegend(ChartRendererBase ce, ref RenderContext prData);

        public abstract int MapSeriesIndex(GrapeCity.QuaveRen.Chart.Core.Draw.SeriesIndexes seriesIndex);

        protected LegendRendererBase(ChartLayer screen)
        {
            layer = screen;
        }

        /// <summary>
        /// Keeps DataView order and leaves out disabled series.
        /// </summary>
        public virtual IEnumerable GetEnabledSeries()
        {
            ArrayList list = new ArrayList();
            foreach (DataSeries item in Context.DataView)
            {
                if (item.Enabled)
                    list.Add(item);
            }
            return list;
        }

        /// <summary>
        /// Both GetSeries and __n8cd7613cbba05ca501511efb return the same list as GetEnabledSeries,
        /// including any override of it.
        /// </summary>
        public IEnumerable GetSeries() => GetEnabledSeries();

        public IEnumerable __n8cd7613cbba05ca501511efb() => GetEnabledSeries();

        public virtual bool IsEnabled { get { return true; } }

        /// <summary>
        /// Returns null by default; subclasses that build their own entries override this.
        /// </summary>
        public virtual LegendEntryBase[] CreateLegendEntries(DataSeries def)
        {
            return null;
        }

        /// <summary>
        /// The as cast passes null as the style when it is not a BorderStyle2.
        /// </summary>
        public virtual LegendEntryBase CreateEntry(StdLegendMarkers stdlm, ElementStyle style, string name, LegendMarker marker)
        {
            return new LegendMarkerEntry(stdlm, style as BorderStyle2, name, marker);
        }

        /// <summary>
        /// Wraps the single mapped slot in an array, or returns null when MapSeriesIndex gives a
        /// negative slot.
        /// </summary>
        public virtual int[] GetIndexes(SeriesIndexes a) 
        {
            int i = MapSeriesIndex(a);
            if (i >= 0)
                return new int[] { i };

            return null;
        }

        protected LegendEntryBase[] GetEntries(DataSeries def, StdLegendMarkers stdlm)
        {
            return CollectEntries(def, stdlm);
        }

        /// <summary>
        /// Builds one entry per qualifying point index from 0 up to MinimumValue, taking only
        /// indexes where FirstPoint.IsVisible is false. A selected series emits an entry for each
        /// such point, with or without a binding, and falls back to the series style and marker.
        /// For an unselected series, only points with a visible BorderStyle2 binding count. If none
        /// of them qualify, one entry for the whole series is returned.
        /// </summary>
        protected LegendEntryBase[] CollectEntries(DataSeries def, StdLegendMarkers stdlm)
        {
            ArrayList resultList = new ArrayList();

            if (def.IsSelected)
            {
                if (def.Owner != null && def.Presentation.HasBindings)
                {
                    for (int num = 0; num < def.MinimumValue; num++)
                    {
                        if (!def.FirstPoint.IsVisible(num))
                        {
                            ElementStyle style = null;
                            string text = string.Empty;
                            LegendMarker marker = null;

                            if (def.Presentation.Contains(num))
                            {
                                LabelBinding binding = def.Presentation[num];

                                // A binding marked not visible drops that point entirely rather
                                // than falling back to the series values.
                                if (!binding.Binding.Visible)
                                {
                                    continue;
                                }

                                if (binding != null && binding.Binding is BorderStyle2)
                                {
                                    style = binding.Binding;

                                    text = binding.Binding.Name;

                                    marker = binding.Descriptor;
                                }
                            }

                            // Label text falls back from the binding name to the series caption,
                            // then to string-table entry 51332. The chosen text is passed to
                            // FormatLabelText as the format.
                            if (text.Length <= 0)
                            {
                                text = def.Caption;
                            }

                            if (text.Length <= 0)
                            {
                                text = StringTable.GetString(51332);
                            }

                            string name = Context.FormatLabelText(def, num, text);

                            LegendEntryBase entry = CreateEntry(stdlm, style ?? def.Style, name, marker ?? def.Marker);

                            resultList.Add(entry);
                        }
                    }
                }
            }
            else
            {
                if (def.Owner != null && def.Presentation.HasBindings)
                {
                    for (int num = 0; num < def.MinimumValue; num++)
                    {
                        if (def.Presentation.Contains(num) && !def.FirstPoint.IsVisible(num))
                        {
                            LabelBinding binding = def.Presentation[num];

                            if (binding != null && binding.Binding is BorderStyle2 && binding.Binding.Visible)
                            {
                                string text = binding.Binding.Name;

                                if (text.Length <= 0)
                                {
                                    text = def.Caption;
                                }

                                if (text.Length <= 0)
                                {
                                    text = StringTable.GetString(51332);
                                }

                                string name = Context.FormatLabelText(def, num, text);

                                LegendEntryBase entry = CreateEntry(stdlm, binding.Binding, name, binding.Descriptor);

                                resultList.Add(entry);
                            }
                        }
                    }
                }

                // This covers an unselected series where no bound point qualified: the series gets
                // one entry named by GetSeriesName, with its own style and marker. The selected
                // branch has no such fallback and can return an empty array.
                if (resultList.Count == 0)
                {
                    LegendEntryBase entry = CreateEntry(stdlm, def.Style, GetSeriesName(def), def.Marker);
                    resultList.Add(entry);
                }
            }

            // ToArray with the element type gives a typed LegendEntryBase array rather than
            // object[].
            return resultList.ToArray(typeof(LegendEntryBase)) as LegendEntryBase[];
        }

        /// <summary>
        /// Uses the caption, or the key when the caption is null or empty.
        /// </summary>
        protected static string GetSeriesName(DataSeries def)
        {
            string text = def.Caption;

            if (text == null || text.Length <= 0)
            {
                text = def.Key;
            }

            return text;
        }

        public ChartLayer Context
        {
            get
            {
                return layer;
            }
        }
    }
}
