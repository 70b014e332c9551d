/*
 * Holds an elliptical ring sector with inner and outer radii on each axis, a centre and angles,
 * and draws it through the device's DrawSector. Defaults give a full ellipse of radius 10 at the
 * origin with no hole. Before each draw the fill is fitted to the outer ellipse's bounding box.
 */
using System;
using System.Drawing;

namespace GrapeCity.QuaveRen.Chart.Graphics.Shapes
{
	/// \brief Represents the Sector Shape
	/// \ingroup ActiveChartShapes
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

		/// \brief The default constructor
		private Sector()
			: this(null, null, -1, null)
		{
		}

        /// <summary>
        /// The constructor
        /// </summary>
        /// <param name="fillStyle">Background color</param>
        /// <param name="lineStyle">Border</param>
		public Sector(Backdrop fillStyle, Line lineStyle):
            this(fillStyle, lineStyle, -1, null)
        {
		}

        public Sector(Backdrop fillStyle, Line lineStyle, int itemIndex, object mouseHandler)
            : base(itemIndex, mouseHandler as IMouseHandler)
		{
            this.Center = new PointF(0, 0);
            innerRX = 0;
            innerRY = 0;
            this.OuterRX = 10;
            this.OuterRY = 10;
            this.StartAngle = 0;
            // Angles are in radians, so 2π sweeps a whole turn.
            this.SweepAngle = (float)(2 * Math.PI);
            this.FillStyle = fillStyle;
            this.LineStyle = lineStyle;
        }

		/// <summary>Draws Sector on the Device</summary>
		protected override void DrawInternal(Device d)
		{
            // The box spans the outer ellipse. Example: centre (50,50), outer radii 20 and 10 give
            // (30, 40, 40, 20).
            fillStyle.FitToRectangle(new RectangleF(center.X - outerRX, center.Y - outerRY, 2 * outerRX, 2 * outerRY));
            d.DrawSector(this.LineStyle, FillStyle, 
				Center, InnerRX, InnerRY, OuterRX, OuterRY,
				StartAngle, SweepAngle, true);
		}

	}
}
