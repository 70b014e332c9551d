/*
 * Stores the parameters of an elliptical marker: centre, base radii, a scaled copy of those radii,
 * start and sweep angles, and a thickness, along with the line and backdrop used to draw it. Scale
 * and AspectRatio are write-only setters that derive the scaled and vertical radii from the
 * horizontal base radius. Render draws nothing itself and hands the marker to the renderer's
 * AddItems.
 */
using System.Drawing;
using GrapeCity.QuaveRen.Chart.Graphics;

namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal sealed class RadialMarker : ChartItem
    {
    	// The names the sector drawing uses for the mouse handler and its index.
    	internal IMouseHandler azem { get => Item; set => Item = value; }
    	internal int azel { get => Id; set => Id = value; }

        private GrapeCity.QuaveRen.Chart.Graphics.Line _line;
        private GrapeCity.QuaveRen.Chart.Graphics.Backdrop _backdrop;
        private System.Drawing.PointF _center;
        private float _radiusX;
        private float _radiusY;
        /// <summary>
        /// Scaled radii start at zero because the constructor applies a scale of 0, so ScaledBounds
        /// stays Empty until Scale is assigned.
        /// </summary>
        private float _scaledRadiusX;
        private float _scaledRadiusY;
        private float _startAngle;
        private float _sweepAngle;
        private float _thickness;

        /// <summary>
        /// Both bounds are centred on the origin, not on Center. Example: radii 20 and 10 give
        /// (-20, -10, 40, 20).
        /// </summary>
        public System.Drawing.RectangleF BaseBounds
        {
            get { return new System.Drawing.RectangleF(-_radiusX, -_radiusY, 2 * _radiusX, 2 * _radiusY); }
        }

        public System.Drawing.RectangleF ScaledBounds
        {
            get
            {
                return (_scaledRadiusX == 0 && _scaledRadiusY == 0)
                    ? System.Drawing.RectangleF.Empty
                    : new System.Drawing.RectangleF(-_scaledRadiusX, -_scaledRadiusY, 2 * _scaledRadiusX, 2 * _scaledRadiusY);
            }
        }

        public float StartAngle
        {
            get { return _startAngle; }
        }

        public float SweepAngle
        {
            get { return _sweepAngle; }
        }

        public float Thickness
        {
            get { return _thickness; }
        }

        /// <summary>
        /// Example: radii 20 and 10 with Scale 1.5 give scaled radii 30 and 15, while Scale 0 makes
        /// ScaledBounds Empty again.
        /// </summary>
        public float Scale
        {
            set { _scaledRadiusX = _radiusX * value; _scaledRadiusY = _radiusY * value; }
        }

        /// <summary>
        /// Recomputes both vertical radii from the horizontal ones, discarding the earlier RadiusY.
        /// With radiusX 20 and scaled X 30, AspectRatio 0.5 gives 10 and 15. A later Scale keeps
        /// that ratio because it scales the adjusted radiusY.
        /// </summary>
        public float AspectRatio
        {
            set { _radiusY = value * _radiusX; _scaledRadiusY = value * _scaledRadiusX; }
        }

        public System.Drawing.PointF Center
        {
            get { return _center; }
            set { _center = value; }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Line Line
        {
            get { return _line; }
            set { _line = value; }
        }

        public GrapeCity.QuaveRen.Chart.Graphics.Backdrop Backdrop
        {
            get { return _backdrop; }
            set { _backdrop = value; }
        }

        public RadialMarker(GrapeCity.QuaveRen.Chart.Graphics.Line line, GrapeCity.QuaveRen.Chart.Graphics.Backdrop backdrop,
            System.Drawing.PointF center, float radiusX, float radiusY, float startAngle, float sweepAngle, float thickness)
        {
            const float initialScale = 0;
            this._line = line;
            this._backdrop = backdrop;
            this._center = center;
            this._radiusX = radiusX;
            this._radiusY = radiusY;
            this._scaledRadiusX = _radiusX * initialScale;
            this._scaledRadiusY = _radiusY * initialScale;
            this._startAngle = startAngle;
            this._sweepAngle = sweepAngle;
            this._thickness = thickness;
        }

        /// <summary>
        /// Passes the marker itself to the renderer as a one-element array.
        /// </summary>
        protected override void Render(ChartRendererBase renderer)
        {
            renderer.AddItems(new ChartItem[] { this });
        }
    }
}
