/*
 * Lays out and draws grouped bars along a category axis. PrepareLayout fills the shared layout
 * fields that Render and ComputeBarBounds read, so it runs first in Render. Render asks the
 * derived class for one element per point through CreateBarElement and sorts the elements by the
 * renderer's projection and orientation before drawing. It then queues a PointSink holding each
 * bar's anchor as a post-renderer. FinishRender runs on both exits from Render.
 */
using System;
using System.Collections;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Core.Draw;
using GrapeCity.QuaveRen.Chart.Core.Objects;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal abstract class BarSeriesBase : PlotBase, IScalable {
        protected int startIndex;
        protected int pointCount;
        /// <summary>
        /// Pixel offset of a category's first bar, which centres the bar group in its slot.
        /// </summary>
        protected float barOffset;
        protected int seriesCount;
        protected float barWidth;
        protected float baseline;
        public double BaseValue = double.NaN;
        /// <summary>
        /// Gap between category groups, as a percentage of one bar width.
        /// </summary>
        private float barWidthPercent = 100f;

        protected BarSeriesBase (SeriesLayer layer) : base (layer) { }

        public override void Render (ChartRendererBase renderer, ref RenderState state) {
            this.PrepareLayout (renderer);
            // No categories, an empty or inverted primary range, or no visible series leaves
            // nothing to draw.
            if (this.pointCount == 0 || this.Context.PrimaryAxis.Maximum <= this.Context.PrimaryAxis.Minimum || this.seriesCount == 0) {
                this.FinishRender ();
                return;
            }
            var items = new ArrayList ();
            var sink = new PointSink (this.Context, state.Surface, state.Options, false);
            sink.Initialize (this.seriesCount, this.pointCount);
            var visible = this.GetVisibleSeries ();
            var seriesIndex = 0;
            foreach (LegendItem3 series in visible) {
                // An empty series still takes a series index, so the next series keeps its own
                // position.
                if (series.FirstPoint == null || series.FirstPoint.Count == 0) {
                    seriesIndex++;
                    continue;
                }
                var count = Math.Min (series.FirstPoint.Count - this.startIndex, this.pointCount);
                for (var offset = 0; offset < count; offset++) {
                    var pointIndex = this.startIndex + offset;
                    // Points flagged by IsIndexVisible are skipped and get no sink entry.
                    if (series.FirstPoint.IsIndexVisible (pointIndex))
                        continue;
                    this.CreateBarElement (series, seriesIndex, pointIndex, out var element, out var location, sink);
                    sink.SetPoint (seriesIndex, offset, location);
                    if (element != null)
                        items.Add (new PlotPoint (element, series, pointIndex, location));
                }
                seriesIndex++;
            }
            var isVertical = this.Context.PrimaryAxis.Direction == AxisDirection.Y;
            // Paint order follows the renderer's projection and the axis direction, not the series
            // order.
            items.Sort (new PlotPoint.PlotPointComparer (renderer.GetProjection (), isVertical));
            foreach (PlotPoint point in items) {
                using (new ChartUtilities.MouseHandlerScope (point.Source.MouseHandler, renderer, point.Index)) {
                    renderer.DrawItem (point.Series);
                }
            }
            sink.SetSeries (this.GetVisibleSeries ());
            state.PostRenderers.Add (sink);
            this.FinishRender ();
        }

        public override LegendMarker[] GetLegendMarkers (LegendItem3 series) => this.BuildLegendMarkers (series, StdLegendMarkers.Bar);

        public override int MapSeriesIndex (SeriesIndexes kind) {
            var index = -1;
            switch (kind) {
            case SeriesIndexes.Count:
                index = 1;
                break;
            case SeriesIndexes.Value:
            case SeriesIndexes.YValue:
                index = 0;
                break;
            }
            return index;
        }

        protected virtual void PrepareLayout (ChartRendererBase renderer) {
            var maxCount = 0;
            this.seriesCount = 0;
            foreach (LegendItem3 series in this.GetVisibleSeries ()) {
                this.seriesCount++;
                maxCount = Math.Max (maxCount, series.FirstPoint?.Count ?? 0);
            }
            if (this.seriesCount == 0)
                return;
            // This is half a bar width in axis units, and the category range is widened by it on
            // both sides. Example: 100 percent and 2 series give 1/6, so an axis from -0.5 to 4.5
            // with 10 points gives startIndex 0 and pointCount floor(4.667) = 4.
            var margin = (1.0 / (2 * ((this.barWidthPercent / 100) + this.seriesCount)));
            this.startIndex = (int) Math.Max (0d, Math.Ceiling (this.Context.PrimaryAxis.Minimum - margin));
            this.pointCount = (int) Math.Min (Math.Floor (this.Context.PrimaryAxis.Maximum + margin), maxCount) - this.startIndex;
            if (this.pointCount <= 0)
                return;
            // Twice the pixel distance from half a unit to a full unit is the pixel width of one
            // category slot.
            var slot = 2 * (this.Context.PrimaryAxis.ValueToPosition (this.startIndex + 1) - this.Context.PrimaryAxis.ValueToPosition (this.startIndex + 0.5));
            // Example: a 90-pixel slot, 100 percent and 2 series give barWidth 30 and barOffset
            // (90 - 60) / 2 = 15.
            this.barWidth = slot / ((this.barWidthPercent / 100) + this.seriesCount);
            this.barOffset = (slot - this.barWidth * this.seriesCount) / 2;
            this.baseline = this.Context.SecondaryAxis.ValueToPosition (ResolveBaseValue (this.BaseValue, this.Context.PrimaryAxis, this.Context.SecondaryAxis));
        }

        /// <summary>
        /// A NaN value falls back to the category axis's custom interval when that is in use, and
        /// otherwise to the value axis minimum.
        /// </summary>
        public static double ResolveBaseValue (double value, AxisBase2 categoryAxis, AxisBase2 valueAxis) {
            if (double.IsNaN (value))
                return categoryAxis.UseCustomInterval ? categoryAxis.CustomInterval : valueAxis.Minimum;
            return value;
        }

        protected virtual void FinishRender () { }

        protected abstract void CreateBarElement (LegendItem3 series, int seriesIndex, int pointIndex, out RenderItem element, out PointF location, PointSink sink);

        protected virtual bool ComputeBarBounds (LegendItem3 series, int seriesIndex, int pointIndex, ref RectangleF bounds, ref PointF anchor) {
            var values = series.FirstPoint;
            var low = this.baseline;
            var high = this.Context.SecondaryAxis.ValueToPosition (values[pointIndex]);
            // Ordering low and high keeps the height non-negative; swapped means the value's
            // position is smaller than the baseline's.
            var swapped = low > high;
            if (swapped) {
                var temp = low;
                low = high;
                high = temp;
            }
            this.Context.PrimaryAxis.GetLabelBounds (pointIndex, out var start, out var end);
            bounds = new RectangleF (start + this.barWidth * seriesIndex + this.barOffset, low, this.barWidth, high - low);
            // The bar is clipped to the primary axis span on each side, never below zero width.
            var overflow = this.Context.PrimaryAxis.StartPosition - bounds.Left;
            if (overflow > 0) {
                bounds.X += overflow;
                bounds.Width = Math.Max (0, bounds.Width - overflow);
            }
            overflow = bounds.Right - this.Context.PrimaryAxis.EndPosition;
            if (overflow > 0)
                bounds.Width = Math.Max (0, bounds.Width - overflow);
            // The anchor is centred on the value end of the bar: the top edge when swapped, the
            // bottom edge otherwise.
            anchor = new PointF (bounds.X + bounds.Width / 2, swapped ? bounds.Top : bounds.Bottom);
            // Returns false for bars under 4 pixels tall or wide; ShapedBarSeries then leaves out
            // the stroke.
            return !(Math.Abs (bounds.Height) < 4 || this.barWidth < 4);
        }

        public float BarWidthPercent {
            get {
                return this.barWidthPercent;
            }
            set {
                // Negative percentages clamp to 0, at which a category's bars fill its whole slot.
                this.barWidthPercent = Math.Max (0, value);
            }
        }
    }
}
