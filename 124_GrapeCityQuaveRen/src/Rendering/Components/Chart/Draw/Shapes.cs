/*
 * Defines two price shapes, each drawing one data point at an x position from the high, low, open
 * and close coordinates that SetValues stores before drawing. CandleStickShape draws a vertical
 * wick and a filled body whose backdrop depends on whether open is below close. HLOCShape draws a
 * high-low bar with a left open tick and a right close tick. Both use OverriddenWidth when it is
 * zero or more and the style's width otherwise; the initial value of -1 means no override.
 */
namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Draw
{
    using Graphics;
    using System;
    using System.Drawing;

    /// <summary>
    /// Shape which represents a Candlestick-Shape
    /// </summary>
    internal class CandleStickShape : Shape
    {
        private GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesStyleCandle _drawStyle;
        private float _hi;
        private float _low;
        private float _open;
        private float _close;
        private float _x;

        public GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesStyleCandle DrawStyle
        {
            get { return _drawStyle; }
            set { _drawStyle = value; }
        }

        public float OverriddenWidth
        {
            get { return _width; }
            set { _width = value; }
        }

        private float _width = -1; // defines width when it should be overridden from drawStyle.BodyWidth

        public void SetValues(double x, double hi, double low, double open, double close)
        {
            _x = (float)x;
            // High and low are swapped if given reversed, so _low is never above _hi.
            _hi = (float)Math.Max(hi, low);
            _low = (float)Math.Min(hi, low);
            _open = (float)open;
            _close = (float)close;
        }

        /// <summary>
        /// Draws the shape
        /// </summary>
        protected override void DrawInternal(DrawingDevice d)
        {
            if (_drawStyle == null)
            {
                return;
            }

            // The wick is skipped when high equals low, because it would have no length.
            if (!GraphicUtils.LineIsNullOrInvisible(_drawStyle.WickLine) && (_low != _hi))
            {
                PointF[] p = new PointF[2];
                p[0] = new PointF(_x, _low);
                p[1] = new PointF(_x, _hi);
                d.DrawPolyline(_drawStyle.WickLine, p, false);
            }

            // For example, OverriddenWidth 8 gives a body from x-4 to x+4. At -1 the style's
            // BodyWidth is used, and a width of 0 or less skips the body and its border.
            float w = OverriddenWidth < 0f ? _drawStyle.BodyWidth : OverriddenWidth;
            if (w > 0)
            {
                float wHalf = w / 2;
                PointF[] p = new PointF[4];
                // The four corners run open to close on the left, then close to open on the right,
                // so the fill polygon and the closed border share them.
                p[0] = new PointF(_x - wHalf, _open);
                p[1] = new PointF(_x - wHalf, _close);
                p[2] = new PointF(_x + wHalf, _close);
                p[3] = new PointF(_x + wHalf, _open);

                // A smaller open coordinate than close selects the upswing backdrop; equal values
                // select the downswing one.
                GrapeCity.QuaveRen.Rendering.Components.Chart.Items.Backdrop bk = (_open < _close) ?
                    _drawStyle.BodyUpswingBk : _drawStyle.BodyDownswingBk;

                if (bk != null)
                {
                    // Taking into account InviertedY
                    // because left top corner has coordinates (0,0)
                    bk.GraphicsBackdrop.IsInvertedY = true;
                    // The backdrop is fitted to the body rectangle, starting at the lower of open
                    // and close, with their distance as the height.
                    RectangleF rect = new RectangleF(
                        _x - wHalf,
                        Math.Min(_open, _close),
                        w,
                        Math.Abs(_close - _open));
                    bk.GraphicsBackdrop.FitToRectangle(rect);
                    // Bodies half a unit tall or less are not filled, but the border is still
                    // drawn.
                    if (bk.GraphicsBackdrop != null && Math.Abs(_open - _close) > 0.5f)
                    {
                        d.DrawPolygon(bk.GraphicsBackdrop, p);
                    }
                }

                if (_drawStyle.BodyBorder != null)
                {
                    // The border is a closed polyline through the same four corners.
                    d.DrawPolyline(_drawStyle.BodyBorder, p, true);
                }
            }
        }
    }

    /// <summary>
    /// Shape which represents a HiLoOpenClose-Shape
    /// </summary>
    internal class HLOCShape : Shape
    {
        private GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesStyleHLOC _drawStyle;

        private float _hi;
        private float _low;
        private float _open;
        private float _close;
        private float _x;

        public GrapeCity.QuaveRen.Rendering.Components.Chart.Items.SeriesStyleHLOC DrawStyle
        {
            get { return _drawStyle; }
            set { _drawStyle = value; }
        }

        public float OverriddenWidth
        {
            get { return _width; }
            set { _width = value; }
        }

        private float _width = -1; // defines width when it should be overridden from drawStyle

        public void SetValues(double x, double hi, double low, double open, double close)
        {
            _x = (float)x;
            // Unlike the candle, high and low are stored as given.
            _hi = (float)hi;
            _low = (float)low;
            _open = (float)open;
            _close = (float)close;
        }

        /// <summary>
        /// Draws the shape
        /// </summary>
        protected override void DrawInternal(DrawingDevice d)
        {
            // A style without a high-low line draws nothing at all, ticks included.
            if (_drawStyle == null || _drawStyle.HiloLine == null)
            {
                return;
            }

            // An override is a full width, so half of it becomes each tick's length; for example,
            // 10 gives ticks of 5.
            float tickLen = OverriddenWidth < 0f ? _drawStyle.TickLen : OverriddenWidth / 2;

            if (tickLen > 0f)
            {
                if (_drawStyle.OpenLine != null)
                {
                    // The open tick points left from x and the close tick points right.
                    drawLine(d, _drawStyle.OpenLine, _x - tickLen, _open, _x, _open);
                }

                if (_drawStyle.CloseLine != null)
                {
                    drawLine(d, _drawStyle.CloseLine, _x, _close, _x + tickLen, _close);
                }
            }

            // The bar is skipped when high equals low.
            if (_low != _hi)
            {
                drawLine(d, _drawStyle.HiloLine, _x, _hi, _x, _low);
            }
        }

        /// <summary>
        /// Draws a two-point segment unless the line is null or invisible.
        /// </summary>
        private static void drawLine(DrawingDevice d, Line ls, float x1, float y1, float x2, float y2)
        {
            if (!GraphicUtils.LineIsNullOrInvisible(ls))
            {
                PointF[] p = new PointF[2];
                p[0] = new PointF(x1, y1);
                p[1] = new PointF(x2, y2);
                d.DrawPolyline(ls, p, false);
            }
        }
    }
}
