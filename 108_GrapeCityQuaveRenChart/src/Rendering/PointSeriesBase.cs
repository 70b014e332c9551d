/*
 * Renders the points of a single series, the first visible one. Each category in the primary
 * axis's visible range is passed to the derived class between calls to BeginSeries and EndSeries.
 * Derived classes do the per-point work in ComputePointLocation, which receives the centre of each
 * category's bounds.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    using System;
    using System.Collections;
    using System.Drawing;
    using System.Globalization;
    using GrapeCity.QuaveRen.Chart.Core.Draw;

    /// <summary>
    /// Base class for series that render the points of the first visible series.
    /// </summary>
    internal abstract class PointSeriesBase : ValueSeriesBase
    {
        protected abstract void BeginSeries(ChartRendererBase renderer, LegendItem3 series);

        protected abstract void EndSeries(ChartRendererBase renderer, LegendItem3 series);

        protected abstract void ComputePointLocation(ChartRendererBase renderer, float position, int index, out PointF location);

        protected PointSeriesBase(SeriesLayer layer)
            : base(layer)
        {
        }

        public override IEnumerable GetVisibleSeries()
        {
            // At most one series is returned, because the loop stops at the first visible one.
            var result = new ArrayList();
            foreach (LegendItem3 series in Context.Series)
            {
                if (series.Visible)
                {
                    result.Add(series);
                    break;
                }
            }

            return result;
        }

        protected sealed override void RenderSeries(ChartRendererBase renderer, ref RenderState state)
        {
            LegendItem3 series = null;
            foreach (LegendItem3 item in GetVisibleSeries())
            {
                series = item;
                break;
            }

            if (series == null)
            {
                return;
            }

            var locations = new PointF[series.FirstPoint.Count];
            // Throws before BeginSeries when the series has fewer points than
            // MapSeriesIndex(SeriesIndexes.Count) requires.
            if (series.Points.Count < MapSeriesIndex(SeriesIndexes.Count))
            {
                throw new InvalidOperationException(string.Format(CultureInfo.CurrentCulture, ResourceStrings.GetString(14425), MapSeriesIndex(SeriesIndexes.Count)));
            }

            BeginSeries(renderer, series);

            var view = series.FirstPoint;
            int index, count;
            // index starts at the first visible category and advances with i, so locations is
            // filled by position within the visible range.
            Context.PrimaryAxis.GetVisibleRange(out index, out count);

            for (int i = 0; i < count; i++, index++)
            {
                if (view.ContainsIndex(index))
                {
                    continue;
                }

                // The scope is created with this point index and disposed as soon as
                // ComputePointLocation returns.
                using (new ChartUtilities.MouseHandlerScope(series.MouseHandler, renderer, index))
                {
                    float start, end;
                    Context.PrimaryAxis.GetCategoryBounds(index, out start, out end);
                    // Category bounds of 10 and 30 give a position of 20.
                    ComputePointLocation(renderer, (start + end) / 2f, index, out locations[i]);
                }
            }

            EndSeries(renderer, series);
        }

        public override int[] GetSeriesIndexes(SeriesIndexes index)
        {
            int count = MapSeriesIndex(SeriesIndexes.Count);
            // Value and YValue map to the identity array 0, 1, …, count - 1; every other kind is
            // left to the base class.
            if (index == SeriesIndexes.Value || index == SeriesIndexes.YValue)
            {
                var result = new int[count];
                for (int i = 0; i < count; i++)
                {
                    result[i] = i;
                }

                return result;
            }

            return base.GetSeriesIndexes(index);
        }
    }
}
