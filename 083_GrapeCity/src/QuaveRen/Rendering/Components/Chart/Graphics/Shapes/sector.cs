/*
 * Holds a flat elliptical sector, optionally with inner radii, and draws it with a single device
 * DrawSector call. The defaults are center at the origin, outer radii 10, inner radii 0, start 0
 * and a sweep of one full turn in radians.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    internal sealed class Sector : Shape
    {
        private Backdrop fillStyle;
        private Line lineStyle;
        private PointF center;
        private float innerRX, innerRY;
        private float outerRX, outerRY;
        private float startAngle, sweepAngle;

        private Sector() : this(null, null, -1, null) { }

        public Sector(Backdrop fillStyle, Line lineStyle) : this(fillStyle, lineStyle, -1, null) { }

        /// <summary>
        /// The mouse handler is cast with as, so an object that is not an IMouseHandler reaches the
        /// base constructor as null.
        /// </summary>
        public Sector(Backdrop fillStyle, Line lineStyle, int itemIndex, object mouseHandler) :
            base(itemIndex, mouseHandler as IMouseHandler)
        {
            Center = new PointF(0.0f, 0.0f);
            innerRX = 0.0f;
            innerRY = 0.0f;
            OuterRX = 10.0f;
            OuterRY = 10.0f;
            StartAngle = 0.0f;
            // The sweep defaults to one full turn, so angles are in radians.
            SweepAngle = (float)(2 * Math.PI);
            FillStyle = fillStyle;
            this.LineStyle = lineStyle;
        }

        public Backdrop FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; }
        }

        public Line LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; }
        }

        public PointF Center
        {
            get { return center; }
            set { center = value; }
        }


        public float InnerRX
        {
            get { return innerRX; }
            set { innerRX = value; }
        }
        public float InnerRY
        {
            get { return innerRY; }
            set { innerRY = value; }
        }
        public float OuterRX
        {
            get { return outerRX; }
            set { outerRX = value; }
        }
        public float OuterRY
        {
            get { return outerRY; }
            set { outerRY = value; }
        }
        public float StartAngle
        {
            get { return startAngle; }
            set { startAngle = value; }
        }
        public float SweepAngle
        {
            get { return sweepAngle; }
            set { sweepAngle = value; }
        }


        protected override void DrawInternal(DrawingDevice d)
        {
            // All radii and angles go to the device unchanged; no range checks are made here, so
            // negative or oversized values reach DrawSector as given.
            d.DrawSector(LineStyle, FillStyle, Center, InnerRX, InnerRY, OuterRX, OuterRY, StartAngle, SweepAngle, true);
        }
    }
}
