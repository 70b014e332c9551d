/*
 * A closed four-point polygon whose corners are kept in a fixed order. For bounds (x, y, w, h),
 * Points[1] is (x, y), Points[2] is (x+w, y), Points[3] is (x+w, y+h) and Points[0] is (x, y+h).
 * The Bounds setter rewrites all four corners, and the getter rebuilds the rectangle from
 * Points[1] and Points[3]. RenderTo skips degenerate rectangles. It uses DrawStyledRectangle while
 * the corners are still axis-aligned and the line is absent, None or Solid, and otherwise falls
 * back to polygon rendering.
 */
using System;
using System.Drawing;
using GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics;
using GrapeCity.QuaveRen.Core.Rendering.Charts;
using ChartLineStyle = GrapeCity.QuaveRen.Rendering.Components.Chart.Graphics.LineStyle;



namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
	///<Summary>
	///Defines 2D rectangle shape to draw.
	///</Summary>
	internal sealed class RectangleShape2 : PolygonShape2
	{

		///<summary>
		///Gets or sets the BottomLeft.
		///</summary>
		public PointF BottomLeft
		{
			get { return Points[0]; }
			// Moves only Points[0], which can break axis alignment and send rendering down the
			// polygon path.
			set { Points[0] = value; }
		}

		///<summary>
		///Gets or sets the Bounds.
		///</summary>
		public RectangleF Bounds
		{
			// For example, Points[1] at (0, 0) and Points[3] at (4, 2) give (0, 0, 4, 2).
			get { return new RectangleF(Points[1], new SizeF(Points[3].X - Points[1].X,Points[3].Y - Points[1].Y)); }
			set {
                Points[1] = new PointF(value.X, value.Y);
				Points[2] = new PointF(value.X + value.Width, value.Y);
				Points[3] = new PointF(value.X + value.Width, value.Y + value.Height);
                Points[0] = new PointF(value.X, value.Y + value.Height);
			}
		}

		/// <summary>
		/// Allocates the four corner slots that the Bounds setter then fills.
		/// </summary>
		private RectangleShape2()
            : base(new PointF[4])
		{
			;
		}

        public override bool IsClosed
		{
			get { return true; }
			// Setting true is accepted and ignored. Setting false throws.
			set
			{
				if (!value)
					throw new ArgumentException("Rectangle should be closed");
			}
		}

		public override float GetVerticalPosition()
		{
			// This is the Y of Points[0], which is y + height of the bounds.
			return Points[0].Y;
		}

		public RectangleShape2(
			StrokeStyle lineStyle, 
			Backdrop2 fillStyle, 
			float x, float y, float width, float height
		 )
			: this(lineStyle, fillStyle, new RectangleF(x,y,width,height))
		{
			;
		}

		public RectangleShape2(
			StrokeStyle lineStyle, 
			Backdrop2 fillStyle, 
			RectangleF bounds
		 )
			: this()
		{
			this.LineStyle = lineStyle;
			this.FillStyle = fillStyle;
			this.Bounds = bounds;
		}

		protected override void RenderTo(ProjectedDeviceBase device)
		{
			// Returns without drawing when either diagonal collapses to a point, for example
			// bounds with zero width and zero height.
			if (Points[1] == Points[3]
				|| Points[0] == Points[2])
				return;

			// Checks that the corners still form an axis-aligned rectangle in the expected order
			// before taking the rectangle path.
			if (Points[0].X == Points[1].X
				&& Points[2].X == Points[3].X
				&& Points[1].Y == Points[2].Y
				&& Points[3].Y == Points[0].Y
				&& (LineStyle == null
                    || LineStyle.Style == ChartLineStyle.None
                    || LineStyle.Style == ChartLineStyle.Solid))  {

				device.DrawStyledRectangle(
					LineStyle, FillStyle,
					Bounds,
					LineStyle != null ? LineStyle.IsCentered : false);
				return;
			}
			base.RenderTo(device);
		}
	}

}
