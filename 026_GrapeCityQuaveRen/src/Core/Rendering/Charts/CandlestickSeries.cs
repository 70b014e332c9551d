/*
 * Renders a trend series as candlestick boxes. TrendSeries splits the price path into up- and
 * down-trend pieces and calls CreateTrendShape for each piece, and this class wraps each piece in
 * a 3D ribbon colored from a BoxStyle. Passing true to the base constructor turns on shape
 * sorting. Each box reports the center of its points' bounding box through IShapeCenter.
 */
namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    using System;
    using System.Drawing;
    using System.Linq;
    using S = GrapeCity.QuaveRen.Core.Rendering.Charts.ShapeSeriesBase.Direction;


    internal sealed class CandlestickSeries : TrendSeries
    {
        public CandlestickSeries()
            : base(true)
        {
        }
        protected override ChartShape CreateTrendShape(PointF[] points, ShapeSeriesBase.Direction direction, SeriesView2 sv)
        {
            StrokeStyle lineStyle;
            Backdrop2 fillStyle;
            var style = sv.Style as BoxStyle;
            switch (direction)
            {
                case S.Downtrend:
                    lineStyle = style.DownswingLine;
                    break;
                default:
                    lineStyle = style.UpswingLine;
                    break;
            }
            fillStyle = direction == S.Downtrend ? style.BoxDownswingBackdrop : style.BoxUpswingBackdrop;
            // Missing strokes or fills fall back to blue for down and coral for up. The depth is
            // capped at the layer depth, e.g. Width 20 on a layer with depth 10 and scale 1 gives
            // 10.
            return new CandlestickBox(lineStyle ?? (direction == S.Downtrend ? new StrokeStyle(Color.Blue) : new StrokeStyle(Color.Coral)), fillStyle ?? (direction == S.Downtrend ? new Backdrop2(Color.Blue) : new Backdrop2(Color.Coral)), Math.Min(Layer.depth * Layer.depthScale, style.Width), points);
        }

        private class CandlestickBox : ChartShape, ShapeSeriesBase.IShapeCenter
        {
            private ChartShape shape;
            private PointF center;

            public PointF Center
            {
                get
                {
                    return center;
                }
            }

            public CandlestickBox(StrokeStyle lineStyle, Backdrop2 fillStyle, float width, PointF[] points)
            {
                var bounds = GeometryUtils.GetPolygonBounds(points);
                // The ribbon is built with a thickness of 0.
                shape = new Ribbon3D(lineStyle, fillStyle, width, 0, points);
                // Center is the midpoint of the bounding box of all the piece's points.
                center = new PointF(bounds.X + bounds.Width / 2, bounds.Y + bounds.Height / 2);
            }

            protected override void RenderTo(ProjectedDeviceBase device)
            {
                device.Draw(shape);
            }
        }
    }
}
