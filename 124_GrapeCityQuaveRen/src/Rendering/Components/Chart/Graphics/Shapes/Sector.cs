using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
    // Represents a sector object.
    internal sealed class Sector : Shape
    {
        private Backdrop fillStyle;
        private Line lineStyle;
        private PointF center;
        private float innerRX;
        private float innerRY;
        private float outerRX;
        private float outerRY;
        private float startAngle;
        private float sweepAngle;

        #region Properties

        /// <summary>
        /// Gets or sets the style used to fill the sector.
        /// </summary>
        public Backdrop FillStyle
        {
            get { return fillStyle; }
            set { fillStyle = value; }
        }

        /// <summary>
        /// Gets or sets the style to use to outline the sector.
        /// </summary>
        public Line LineStyle
        {
            get { return lineStyle; }
            set { lineStyle = value; }
        }

        /// <summary>
        /// Gets or sets the screen coordinates of the center of the sector.
        /// </summary>
        public PointF Center
        {
            get { return center; }
            set { center = value; }
        }

        /// <summary>
        /// Gets or sets the x-radius of the inner arc of the sector.
        /// </summary>
        public float InnerRX
        {
            get { return innerRX; }
            set { innerRX = value; }
        }

        /// <summary>
        /// Gets or sets the y-radius of the inner arc of the sector.
        /// </summary>
        public float InnerRY
        {
            get { return innerRY; }
            set { innerRY = value; }
        }

        /// <summary>
        /// Gets or sets the x-radius of the outer arc of the sector.
        /// </summary>
        public float OuterRX
        {
            get { return outerRX; }
            set { outerRX = value; }
        }

        /// <summary>
        /// Gets or sets the y-radius of the outer arc of the sector.
        /// </summary>
        public float OuterRY
        {
            get { return outerRY; }
            set { outerRY = value; }
        }

        /// <summary>
        /// Gets or sets the starting angle of the sector in radians.
        /// </summary>
        public float StartAngle
        {
            get { return startAngle; }
            set { startAngle = value; }
        }

        /// <summary>
        /// Gets or sets the angular extent of the sector in radians.
        /// </summary>
        public float SweepAngle
        {
            get { return sweepAngle; }
            set { sweepAngle = value; }
        }
        #endregion

        /// <summary>
        /// An item index of -1 and a null handler mean the sector is not linked to a data point.
        /// </summary>
        private Sector()
            : this(null, null, -1, null)
        { }

        /// <summary>
        /// Initializes a new instance of the Sector.
        /// </summary>
        /// <param name="fillStyle">Area style for the shape.</param>
        /// <param name="lineStyle">Outline style for the shape.</param>
        public Sector(Backdrop fillStyle, Line lineStyle)
            : this(fillStyle, lineStyle, -1, null)
        { }

        /// <summary>
        /// Initializes a new instance of the Sector.
        /// </summary>
        /// <param name="fillStyle">Area style for the shape.</param>
        /// <param name="lineStyle">Outline style for the shape.</param>
        /// <param name="itemIndex">Index of the shape from the input data series.</param>
        /// <param name="mouseHandler">Mouse handler of the shape.</param>
        /// <see cref="IMouseHandler"/>
        public Sector(Backdrop fillStyle, Line lineStyle, int itemIndex, Object mouseHandler)
            : base(itemIndex, mouseHandler as IMouseHandler)
        {
            // Defaults give a full 2π circle of radius 10 at the origin with no hole.
            Center = new PointF(0, 0);
            innerRX = 0;
            innerRY = 0;
            OuterRX = 10;
            OuterRY = 10;
            StartAngle = 0;
            SweepAngle = (float)(2 * Math.PI);
            FillStyle = fillStyle;
            LineStyle = lineStyle;
        }

        /// <summary>
        /// Draws the sector on the device.
        /// </summary>
        /// <param name="d">The drawing device.</param>
        protected override void DrawInternal(DrawingDevice d)
        {
            // Angles are in radians, and inner radii of zero draw a solid wedge instead of a ring.
            d.DrawSector(LineStyle, FillStyle, Center,
                InnerRX, InnerRY, OuterRX, OuterRY, StartAngle, SweepAngle, true);
        }
    }
}
