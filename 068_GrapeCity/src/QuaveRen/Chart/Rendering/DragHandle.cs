/*
 * Holds the geometry and styling of one elliptical handle and draws it as a filled oval. The
 * constructor sets a default full-ellipse shape, and callers then adjust Center, radii, offsets
 * and angles through the properties. Render first fits the Backdrop gradient to the ellipse's
 * bounding box, then passes every value to the renderer's FillGradientOval.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class DragHandle : ChartItem
    {
        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop _backdrop;
        private GrapeCity.QuaveRen.Chart.Graphics.Line _line;
        private System.Drawing.PointF _center;
        private float _offsetX;
        private float _offsetY;
        private float _radiusX;
        private float _radiusY;
        private float _startAngle;
        private float _sweepAngle;

        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
        {
            get { return _backdrop; }
            set { _backdrop = value; }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Line Line
        {
            get { return _line; }
            set { _line = value; }
        }

        public System.Drawing.PointF Center
        {
            get { return _center; }
            set { _center = value; }
        }

        public float OffsetX
        {
            get { return _offsetX; }
            set { _offsetX = value; }
        }

        public float OffsetY
        {
            get { return _offsetY; }
            set { _offsetY = value; }
        }

        public float RadiusX
        {
            get { return _radiusX; }
            set { _radiusX = value; }
        }

        public float RadiusY
        {
            get { return _radiusY; }
            set { _radiusY = value; }
        }

        public float StartAngle
        {
            get { return _startAngle; }
            set { _startAngle = value; }
        }

        public float SweepAngle
        {
            get { return _sweepAngle; }
            set { _sweepAngle = value; }
        }

        /// <summary>
        /// Parameterless form with no backdrop, no line, index -1 and no mouse handler.
        /// </summary>
        private DragHandle()
            : this(null, null, -1, null)
        {
        }

        public DragHandle(GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line)
            : this(backdrop, line, -1, null)
        {
        }

        /// <summary>
        /// If mouseHandler does not implement IMouseHandler, the as cast passes null to the base
        /// instead of throwing.
        /// </summary>
        public DragHandle(GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop, GrapeCity.QuaveRen.Chart.Graphics.Line line,
            int index, object mouseHandler)
            : base(index, mouseHandler as GrapeCity.QuaveRen.Chart.Graphics.IMouseHandler)
        {
            // Until the properties are changed, the handle is a 20 by 20 ellipse centred at the
            // origin with zero offsets.
            Center = new System.Drawing.PointF(0, 0);
            _offsetX = _offsetY = 0;
            RadiusX = 10;
            RadiusY = 10;
            StartAngle = 0;
            SweepAngle = 2 * (float) Math.PI;

            // Backdrop and Line are stored after the geometry defaults, and either may be null.
            this.Backdrop = backdrop;
            this.Line = line;
        }

        protected override void Render(ChartRendererBase renderer)
        {
            // The gradient is fitted to the full ellipse box, not to the swept arc; a null
            // Backdrop draws the line only.
            if (_backdrop != null)
                _backdrop.FitToRectangle(
                    new System.Drawing.RectangleF(_center.X - _radiusX, _center.Y - _radiusY, 2 * _radiusX,
                        2 * _radiusY));
            // Example: Center (50, 40) with radii 10 and 8 fits the Backdrop to the box (40, 32,
            // 20, 16). OffsetX and OffsetY do not shift that box; they are only passed to
            // FillGradientOval.
            renderer.FillGradientOval(this.Line, this.Backdrop, Center, OffsetX, OffsetY, RadiusX, RadiusY, StartAngle,
                SweepAngle, true);
        }
    }
}
