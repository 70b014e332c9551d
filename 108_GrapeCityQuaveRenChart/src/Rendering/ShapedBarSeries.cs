/*
 * Builds the element for each bar of a BarSeriesBase chart: a flat box, a pyramid spike or a
 * simple spike, chosen from the point's BarSettings. CreateBarElement takes the bar rectangle and
 * anchor from ComputeBarBounds. It returns a null element when nothing would show.
 */
using GrapeCity.QuaveRen.Chart.Drawing.Drawing2D;
using GrapeCity.QuaveRen.Chart.Graphics;
using GrapeCity.QuaveRen.Chart.Graphics.Shapes;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal sealed class ShapedBarSeries : BarSeriesBase {
        public ShapedBarSeries (SeriesLayer layer) : base (layer) { }
        protected override void CreateBarElement (LegendItem3 series, int seriesIndex, int pointIndex, out RenderItem element, out PointF location, PointSink sink) {
            var style = series.Settings[pointIndex].Appearance as LineStyle3;
            var bounds = RectangleF.Empty;
            var anchor = PointF.Empty;
            var isLarge = this.ComputeBarBounds (series, seriesIndex, pointIndex, ref bounds, ref anchor);
            // Only bars that pass the size check get a stroke, and only one with positive weight.
            var hasStroke = (style != null) && (style.StrokeLine != null) && (style.StrokeLine.Weight > 0);
            var line = isLarge && hasStroke ? style.StrokeLine : null;
            Backdrop backdrop = null;
            // The fill is cloned before AutoFit is set, so the style's own backdrop is not
            // changed; a zero-height bar gets no fill.
            if (style != null && style.Fill != null && bounds.Height > 0) {
                backdrop = ((Backdrop) style.Fill.Backdrop.Clone ());
                backdrop.AutoFit = true;
            }
            // With no fill and no stroke, or a bar width under float.Epsilon, this records an
            // empty sink point and returns a null element, which Render leaves undrawn.
            if (backdrop == null && line == null || this.barWidth < float.Epsilon) {
                sink.SetPoint (seriesIndex, (pointIndex - this.startIndex), PointF.Empty);
                element = null;
                location = PointF.Empty;
                return;
            }
            var settings = style as BarSettings;
            // Values at or above zero spike toward the top, and negative ones toward the bottom.
            var spike = series.FirstPoint[pointIndex] >= 0d ? SpikeDirections.Top : SpikeDirections.Bottom;
            if (this.IsPlainBar (settings)) {
                var elevation = 100f;
                if (settings != null)
                    elevation = settings.Elevation;
                var box = new BackdropBox (line, backdrop, bounds);
                // Box depth is the bar width times the elevation percent. With no BarSettings the
                // percent is 100, so depth equals width, and ZOffset centres the box on that
                // depth.
                box.Thickness = bounds.Width * elevation / 100f;
                box.ZOffset = box.Thickness / 2;
                element = box;
            } else {
                // Default, Pyramid and Custom styles build a pyramid spike; every other style
                // builds a simple spike.
                if (settings.Style == default (Core.Objects.BarStyle) || settings.Style == Core.Objects.BarStyle.Pyramid || settings.Style == Core.Objects.BarStyle.Custom) {
                    element = CreatePyramidSpike (settings, bounds, backdrop, line, spike);
                } else
                    element = CreateSimpleSpike (settings, bounds, backdrop, line, spike);
            }
            location = anchor;
        }

        internal static RenderItem CreatePyramidSpike (BarSettings settings, RectangleF bounds, Backdrop backdrop, Line line, SpikeDirections direction) {
            var spike = new SpikeShape (line, backdrop, bounds);
            // Custom takes its side count from Segments and its start angle in degrees from
            // Spacing. Other styles use 4 sides at 45 degrees, which is about 0.785 radians.
            var count = settings.Style == Core.Objects.BarStyle.Custom ? settings.Segments : 4;
            var angle = settings.Style == Core.Objects.BarStyle.Custom ? settings.Spacing : 45;

            spike.SpikeLength = GetTaper (settings);
            spike.Scale = settings.Elevation / 100f;
            spike.SpikeCount = count;
            spike.StartAngle = (float) System.Math.PI * angle / 180f;
            spike.Direction = direction;

            return spike;
        }

        internal static RenderItem CreateSimpleSpike (BarSettings settings, RectangleF bounds, Backdrop backdrop, Line line, SpikeDirections direction) {
            return new SpikeElement (line, backdrop, bounds) {
                Taper = GetTaper (settings),
                Spread = settings.Elevation / 100f,
                Direction = direction,
            };

        }

        private static float GetTaper (BarSettings settings) {
            // Pyramid tapers 0, Cone and Custom take Opacity as the percent, and every other style
            // takes 100; a percent of 40 gives 0.4.
            var percent =
                settings.Style == Core.Objects.BarStyle.Pyramid ? 0 :
                settings.Style == Core.Objects.BarStyle.Cone || settings.Style == Core.Objects.BarStyle.Custom ? settings.Opacity : 100;
            return percent / 100f;
        }

        private bool IsPlainBar (BarSettings settings) => settings == null || settings.Style == Core.Objects.BarStyle.Bar;
    }
}
