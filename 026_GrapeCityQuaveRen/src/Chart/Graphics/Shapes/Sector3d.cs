using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	/// <summary>
	/// Implements 3d sector
	/// </summary>
	internal sealed class Sector3d : Shape
	{
		private Line lineStyle;
		private Backdrop fillStyle;
		private PointF center;
		private float outerRx, outerRy; 
		private float innerRx, innerRy; 
		private float height;
		private float startAngle; 
		private float sweepAngle; 
		/// <summary>
		/// Line style
		/// </summary>
		public Line LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}
		/// <summary>
		/// Fill style
		/// </summary>
		public Backdrop FillStyle
		{
			get { return fillStyle; }
			set { fillStyle = value; }
		}
		/// <summary>
		/// Inner factor. 
		/// </summary>
		/// <remarks>
		/// Setting inner factor to some value other than zero causes such sector to turn into
		/// sector with hole. To turn this sector back to point set inner factor to 0.
		/// </remarks>
		public float InnerFactor
		{
			// Scales the current outer radii, so it must be set after any change to the outer
			// radii or to Depth.
			set { innerRx = this.outerRx * value; innerRy = this.outerRy * value; }
		}
		/// <summary>
		/// Specifies shape's depth.
		/// </summary>
		public float Depth
		{
			// outerRy is recomputed from outerRx, so Depth acts as the ratio of the Y radius to
			// the X radius. For example, Depth 0.5 with rx 40 gives ry 20.
			set { outerRy = value * outerRx; innerRy = value * innerRx; }
		}
		/// <summary>
		/// Specifies shape's center.
		/// </summary>
		public PointF Center
		{
			get{ return center; }
			set{ center = value; }
		}
        /// <summary>
        /// Specifies the outer bounding rectangle.
        /// </summary>
        public RectangleF OuterBounds
        {
            get
            {
                return new RectangleF(-outerRx, -outerRy, 2 * outerRx, 2 * outerRy);
            }
        }
        /// <summary>
        /// Specifies the inner bounding rectangle.
        /// </summary>
        public RectangleF InnerBounds
        {
            get
            {
                // A sector without a hole has no inner bounds.
                if (innerRx == 0 && innerRy == 0)
                {
                    return RectangleF.Empty;
                }
                return new RectangleF(-innerRx, -innerRy, 2 * innerRx, 2 * innerRy);
            }
        }

        /// <summary>
        /// Height of sector in 2d world coordinates
        /// </summary>
        public float Height
        {
            get { return height; }
        }

        /// <summary>
        /// Sector start angle measured counterclockwise from Ox axis by radians.
        /// </summary>
        public float StartAngle
        {
            get { return startAngle; }
        }

        /// <summary>
        /// A sweep angle between start and end points of sector. (Angle of sector)
        /// Measured counterclockwise with radians.
        /// </summary>
        public float SweepAngle
        {
            get { return sweepAngle; }
        }

        public Sector3d(Line lineStyle, Backdrop fillStyle, PointF center, float rx, float ry, float height, float startAngle, float sweepAngle) {
            // New sectors start without a hole. Set InnerFactor afterward to add one.
            const float innerFactor = 0.0f;
            this.lineStyle = lineStyle;
            this.fillStyle = fillStyle;
            this.center = center;
            this.outerRx = rx;
            this.outerRy = ry;
            this.innerRx = outerRx * innerFactor;
            this.innerRy = outerRy * innerFactor;
            this.height = height;
            this.startAngle = startAngle;
            this.sweepAngle = sweepAngle;
        }

        protected override void DrawInternal(Device device)
		{
			// Sent as an array, which lets the device sort this sector's faces as it does for a
			// group of shapes.
			device.Draw(new Shape[]{this});
		}

	}
}
