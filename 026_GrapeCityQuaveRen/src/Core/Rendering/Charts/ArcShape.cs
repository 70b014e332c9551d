/*
 * Describes an elliptical ring sector with a fill and an outline, and draws it with one
 * FillRingStyled call on the device. The sector is set by a center, inner and outer radii on each
 * axis, and a start angle and sweep. The constructors set defaults, so a new shape is a full
 * ellipse at the origin with outer radii 10, inner radii zero, start 0 and a sweep of 2π. The
 * properties store values without checks, so geometry is normally set after construction and
 * before rendering.
 */
#region Using Directives

using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Core.Rendering.Charts;


#endregion

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    internal sealed class ArcShape : ChartShape
    {
        private Backdrop2 fillStyle;

        private StrokeStyle lineStyle;

        private PointF center;

        private float innerRX;

        private float innerRY;

        private float outerRX;

        private float outerRY;

        private float startAngle;

        private float sweepAngle;

        /// <summary>
        /// Chains with null styles, item index -1 and no mouse handler.
        /// </summary>
        private ArcShape() :
            this(null, null, -1, null)
        {
        }

        public ArcShape(Backdrop2 fillStyle, StrokeStyle lineStyle) :
            this(fillStyle, lineStyle, -1, null)
        {
        }

        /// <summary>
        /// mouseHandler is converted with `as`, so any object that is not a MouseHandler reaches
        /// the base constructor as null instead of throwing.
        /// </summary>
        public ArcShape(Backdrop2 fillStyle, StrokeStyle lineStyle, int itemIndex, object mouseHandler) :
            base(itemIndex, mouseHandler as MouseHandler)
        {
            this.Center = new PointF(0f, 0f);
            // With the inner radii at zero the ring has no hole, so the default shape is a solid
            // ellipse sector.
            this.innerRX = this.innerRY = 0;
            this.OuterRX = OuterRY = 10;
            this.StartAngle = 0;
            // The angles are in radians here, so 2π gives a full turn by default.
            this.SweepAngle = 2 * (float)Math.PI;
            this.FillStyle = fillStyle;
            this.LineStyle = lineStyle;
        }

        public Backdrop2 FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; }
        }

        public StrokeStyle LineStyle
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

        protected override void RenderTo(ProjectedDeviceBase device)
        {
            // Every stored value is passed unchanged, so negative or swapped inner and outer radii
            // reach the device as they are.
            device.FillRingStyled(this.LineStyle, this.FillStyle, this.Center, this.InnerRX, this.InnerRY,
                this.OuterRX, this.OuterRY,
                this.StartAngle, this.SweepAngle, true);
        }
    }
}
