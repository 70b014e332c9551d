using System.Drawing;

namespace GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.Shapes
{
	/// <summary>
	/// Represents a sector object.
	/// </summary>
	internal sealed class Sector3d : Shape
	{
		private Line lineStyle;
		private Backdrop fillStyle;
		private PointF center;
		private float outerRx;
		private float outerRy;
		private float innerRx;
		private float innerRy;
		private float height;
		private float startAngle;
		private float sweepAngle;
		#region Properties

		/// <summary>
		/// Gets or sets the style to use to outline the sector.
		/// </summary>
		public Line LineStyle
		{
			get { return lineStyle; }
			set { lineStyle = value; }
		}

		/// <summary>
		/// Gets or sets the style to use to fill the sector.
		/// </summary>
		public Backdrop FillStyle
		{
			get { return fillStyle; }
			set { fillStyle = value; }
		}

		/// <summary>
		/// Gets or sets the diameter of the hole of the sector.
		/// </summary>
		public float InnerFactor
		{
			// Inner radii are derived from the current outer radii, so set InnerFactor after any
			// change to the outer size. For example, an outer radius of 50 and a factor of 0.4
			// give 20.
			set
			{
				innerRx = outerRx * value;
				innerRy = outerRy * value;
			}
		}

		/// <summary>
		/// Gets or sets the depth of the sector.
		/// </summary>
		public float Depth
		{
			// Depth rescales the Y radii from the X radii. For example, an outer X radius of 50
			// with a depth of 0.5 gives an outer Y radius of 25. Set InnerFactor before Depth,
			// otherwise the inner Y radius is overwritten.
			set
			{
				outerRy = value * outerRx;
				innerRy = value * innerRx;
			}
		}

		/// <summary>
		/// Gets or sets the point to the screen coordinates of the 
		/// center of the sector.
		/// </summary>
		public PointF Center
		{
			get { return center; }
			set { center = value; }
		}

		/// <summary>
		/// Gets the bounding rectangle the outer edge of sector.
		/// </summary>
		public RectangleF OuterBounds
		{
			// The bounds are relative to Center, not in absolute coordinates.
			get { return new RectangleF(-outerRx, -outerRy, 2 * outerRx, 2 * outerRy); }
		}

		/// <summary>
		/// Gets the bounding rectangle the inner edge of sector.
		/// </summary>
		public RectangleF InnerBounds
		{
			get
			{
				// zero inner sector
				if (innerRx == 0 && innerRy == 0)
				{
					// Empty bounds signal a sector with no hole, not a zero-size hole.
					return RectangleF.Empty;
				}
				return new RectangleF(-innerRx, -innerRy, 2 * innerRx, 2 * innerRy);
			}
		}

		/// <summary>
		/// Gets the depth of the sector.
		/// </summary>
		public float Height
		{
			get { return height; }
		}

		/// <summary>
		/// Gets the start angle the sector.
		/// </summary>
		public float StartAngle
		{
			get { return startAngle; }
		}

		/// <summary>
		/// Gets the sweep angle the sector.
		/// </summary>
		public float SweepAngle
		{
			get { return sweepAngle; }
		}

		#endregion

		/// <summary>
		/// Initializes a new instance of the Sector3d.
		/// </summary>
		/// <param name="lineStyle">Outline style for the shape.</param>
		/// <param name="fillStyle">Area style for the shape.</param>
		/// <param name="center">Center of the sector.</param>
		/// <param name="rx">X radius for the flat projection of the sector.</param>
		/// <param name="ry">Y radius for the flat projection of the sector.</param>
		/// <param name="height">Depth of the 3d sector.</param>
		/// <param name="startAngle">Start angle of the sector.</param>
		/// <param name="sweepAngle">Sweep angle of the sector.</param>
		public Sector3d(Line lineStyle, Backdrop fillStyle,
		    PointF center, float rx, float ry, float height, float startAngle, float sweepAngle)
		{
			// Sectors start with no hole, and InnerFactor can add one later.
			const float innerFactor = 0;
			this.lineStyle = lineStyle;
			this.fillStyle = fillStyle;
			this.center = center;
			outerRx = rx;
			outerRy = ry;
			innerRx = outerRx * innerFactor;
			innerRy = outerRy * innerFactor;
			this.height = height;
			this.startAngle = startAngle;
			this.sweepAngle = sweepAngle;
		}

		/// <summary>
		/// Draws the shape on the drawing device.
		/// </summary>
		/// <param name="device">The drawing device.</param>
		protected override void DrawInternal(DrawingDevice device)
		{
			// The sector is passed to the device as a one-item array, so the device handles all
			// the 3D depth ordering of its faces.
			device.Draw(new Shape[] { this });
		}
	}
}
