/*
 * An ordered, lazily created list of gradient stops that loads from and saves to a TrendlineList,
 * with each item going through its GradientStop2. List order is the save order.
 */
using System.Collections;
using System.Collections.Generic;
using GrapeCity.Documents.Excel.Drawing.OOModels;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class GradientStopCollection : IGradientStops, IEnumerable, IConverter<TrendlineList>
    {
        private readonly IShapeInfo _shapeInfo;
        private List<GradientStop2> _stops;

        public IGradientStop this[int index] => Stops[index];

        public int Count => Stops.Count;

        public List<GradientStop2> Stops
        {
            get
            {
                if (_stops == null)
                {
                    _stops = new List<GradientStop2>();
                }
                return _stops;
            }
        }

        public GradientStopCollection(IShapeInfo shapeInfo)
        {
            _shapeInfo = shapeInfo;
        }

        /// <summary>
        /// The default -1 removes the last stop; on an empty list the index stays -1 and RemoveAt
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public void Delete(int index = -1)
        {
            if (index == -1)
            {
                index = Stops.Count - 1;
            }
            Stops.RemoveAt(index);
        }

        public void Apply(TrendlineList model, WorkbookContext3 context)
        {
            // Loaded stops are appended after any stops already in the list; nothing is cleared
            // first.
            foreach (ChartTrendline item in model.Items)
            {
                var stop = new GradientStop2(_shapeInfo);
                stop.Apply(item, context);
                Stops.Add(stop);
            }
        }

        public IEnumerator GetEnumerator()
        {
            for (int i = 0; i < Count; i++)
            {
                yield return this[i];
            }
        }

        public void Insert(int rgb, double position, double transparency = 0, int index = -1, double brightness = 0)
        {
            var stop = new GradientStop2(_shapeInfo);
            // The int is turned into a color through Color2.FromRgb before the position,
            // transparency and brightness are set.
            stop.Color.RGB = (System.Drawing.Color)Color2.FromRgb(rgb);
            stop.Position = position;
            stop.Transparency = transparency;
            stop.Color.Brightness = brightness;
            // Any negative index appends; otherwise List.Insert places the stop there and throws
            // when the index is above Count.
            if (index < 0)
            {
                Stops.Add(stop);
                return;
            }
            Stops.Insert(index, stop);
        }

        public TrendlineList Create(WorkbookContext3 context, bool useCached = true)
        {
            var model = new TrendlineList();
            for (int i = 0; i < Count; i++)
            {
                // The cast holds because the backing list is typed List<GradientStop2>.
                model.Items.Add(((GradientStop2)this[i]).Create(context, useCached));
            }
            return model;
        }
    }
}
