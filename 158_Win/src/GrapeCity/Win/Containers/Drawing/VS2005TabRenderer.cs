/*
 * Paints tabs with a slanted, curved left side and a two-pixel corner on the right, outlined with
 * a single pen: SteelBlue for Pressed or Hot tabs and Silver otherwise. The panel gets a SteelBlue
 * border. DrawBorder and CreateTabRegion build the same eight points in a top-aligned frame and
 * rotate them with RotatePoints. Both then trace one Bezier and four lines, so the painting and
 * the clip region match. The curve takes up room equal to the tab's thickness, so the two
 * rectangle conversion methods trim or restore that slice around the base class's own conversion.
 */
namespace GrapeCity.Win.Containers.Drawing
{
	using System.Drawing;
	using System.Drawing.Drawing2D;
	using System.Windows.Forms;
	using System.Windows.Forms.VisualStyles;

	public class VS2005TabRenderer : TabRenderer
	{
		public VS2005TabRenderer(TabElement element, GrapeCity.Win.Common.Drawing.GradientElement gradientElement, GrapeCity.Win.Common.Drawing.PatternElement patternElement)
			: base(element, gradientElement, patternElement)
		{
		}

		#region static constructor

		/// <summary>
		/// Public static fields shared by every instance, so assigning one changes it for all tabs
		/// drawn by this renderer.
		/// </summary>
		public static GrapeCity.Win.Common.Margins SelectedTabIncreaseMargins = new GrapeCity.Win.Common.Margins(1,0,0,1); 
		public static GrapeCity.Win.Common.Margins TabBorderMargins = new GrapeCity.Win.Common.Margins(5,5,5,5);
		public static int OriginalTabSpace = -5; 
		#endregion

		#region public override DrawFocusRectangle
		public override void DrawFocusRectangle(Graphics graphics, Rectangle rectangle, Color foreColor, Color backColor)
		{
			backColor=SystemColors.Control;
			base.DrawFocusRectangle (graphics, rectangle, foreColor, backColor);
		}
		#endregion

		#region public override DrawBorder

		/// <summary>
		/// Render Border of Tab
		/// </summary>
		public override void DrawBorder(Graphics graphics, Rectangle rectangle, TabAlignment alignment, Color backColor, Color foreColor, bool isRightToLeft)
		{
			// Only Pressed and Hot count as pressed here. Every other state, including the Hot*
			// variants, draws in Silver.
			bool pressed = false;
			if (this.Element.State == TabState.Pressed || this.Element.State == TabState.Hot)
				pressed = true;
			Pen pen;
			if (pressed)
				pen = Pens.SteelBlue;
			else
				pen = Pens.Silver;
			int width;
			int height;
			if (alignment == TabAlignment.Top || alignment == TabAlignment.Bottom)
			{
				width = rectangle.Width;
				height = rectangle.Height;
			}
			else
			{
				width = rectangle.Height;
				height = rectangle.Width;
			}

			// Points in the top-aligned frame, for width 100 and height 20: point 0 is (0,19), and
			// point 1 is the same or (1,18) when pressed. Points 2 and 3 are both (19,0) as the
			// curve's control points, point 4 is (25,0), 5 is (97,0), 6 is (99,2) and 7 is
			// (99,19). The curve therefore spans height+5 pixels across, and when the tab is not
			// pressed the first segment has zero length.
			Point[] points = new Point[8];

			if (pressed)
			{
				points[1] = new Point(1, height - 2);
			}
			else
			{
				points[1] = new Point(0, height - 1);
			}
			points[0] = new Point(0, height - 1);
			points[2] = new Point(height - 1, 0);
			points[3] = points[2];
			points[4] = new Point(height + 5, 0);
			points[5] = new Point(width - 3, 0);
			points[6] = new Point(width - 1, 2);
			points[7] = new Point(width - 1, height - 1);

			this.RotatePoints(ref points, rectangle, alignment);
			// All four alignments pass the same pen to every segment, because the rotation is
			// already applied to the points.
			switch (alignment)
			{
				case TabAlignment.Top:
					this.DrawTabBorderCore(graphics, points, pen, pen, pen, pen, pen);
					return;
				case TabAlignment.Bottom:
					this.DrawTabBorderCore(graphics, points, pen, pen, pen, pen, pen);
					return;
				case TabAlignment.Left:
					this.DrawTabBorderCore(graphics, points, pen, pen, pen, pen, pen);
					return;
				case TabAlignment.Right:
					this.DrawTabBorderCore(graphics, points, pen, pen, pen, pen, pen);
					return;
				default:
					return;
			}
		}
		#endregion

		#region public override DrawPanelBorder
		public override void DrawPanelBorder(Graphics graphics, Rectangle panelBorder, Color backColor, Color borderColor, TabAlignment alignment)
		{
			if (panelBorder.Height <= 0 || panelBorder.Width <= 0)
				return;

			SolidBrush backBrush = new SolidBrush(graphics.GetNearestColor(backColor));
			// The fill and DrawRectangle both use width and height minus one, because
			// DrawRectangle includes its right and bottom lines; this keeps the outline inside
			// panelBorder.
			this.FillRectangle(graphics, backBrush, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);
			Pen pen = Pens.SteelBlue;
			graphics.DrawRectangle(pen, panelBorder.Left, panelBorder.Top, panelBorder.Width - 1, panelBorder.Height - 1);
			backBrush.Dispose();
		}
		#endregion

		#region public override GetClientRectangleWithDisplayRectangle

		public override Rectangle GetClientRectangleWithDisplayRectangle(Rectangle displayRectangle, GrapeCity.Win.Common.Margins borderMargins, GrapeCity.Win.Common.Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
		{
			//Cut out the offset part. 
			switch (alignment)
			{
				// Removes a slice equal to the tab's thickness: Top drops it from the left, Bottom
				// from the right, Left from the bottom and Right from the top. Example: for Top,
				// (0,0,100,20) becomes (20,0,80,20) before the base conversion.
				case TabAlignment.Top:
					displayRectangle = new Rectangle(
						displayRectangle.Left + displayRectangle.Height,
						displayRectangle.Top,
						displayRectangle.Width - displayRectangle.Height,
						displayRectangle.Height);
					break;
				case TabAlignment.Bottom:
					displayRectangle = new Rectangle(
						displayRectangle.Left,
						displayRectangle.Top,
						displayRectangle.Width - displayRectangle.Height,
						displayRectangle.Height);
					break;
				case TabAlignment.Left:
					displayRectangle = new Rectangle(
						displayRectangle.Left,
						displayRectangle.Top,
						displayRectangle.Width,
						displayRectangle.Height - displayRectangle.Width);
					break;
				case TabAlignment.Right:
					displayRectangle = new Rectangle(
						displayRectangle.Left,
						displayRectangle.Top + displayRectangle.Width,
						displayRectangle.Width,
						displayRectangle.Height - displayRectangle.Width);
					break;
			}

			
			return base.GetClientRectangleWithDisplayRectangle(displayRectangle,borderMargins,selectedIncreaseTabMargins,offset,alignment);
		}
		#endregion 

		#region public override GetDisplayRectangleWithClientRectangle

		public override Rectangle GetDisplayRectangleWithClientRectangle(Rectangle clientRectangle, GrapeCity.Win.Common.Margins borderMargins, GrapeCity.Win.Common.Margins selectedIncreaseTabMargins, int offset, TabAlignment alignment)
		{
			// Reverses the trimming in GetClientRectangleWithDisplayRectangle: after the base
			// conversion the same slice is added back on the same side. For Top, a base result of
			// (20,0,80,20) becomes (0,0,100,20).
			Rectangle rect = base.GetDisplayRectangleWithClientRectangle(clientRectangle,borderMargins,selectedIncreaseTabMargins,offset,alignment);
			
			switch(alignment)
			{
				case TabAlignment.Top:
					rect = new Rectangle(rect.Left - rect.Height,rect.Top, rect.Width + rect.Height,rect.Height); 
					break;
				case TabAlignment.Bottom:
					rect = new Rectangle(rect.Left,rect.Top,rect.Width + rect.Height,rect.Height);
					break; 
				case TabAlignment.Left:
					rect = new Rectangle(rect.Left,rect.Top,rect.Width,rect.Height + rect.Width);
					break; 
				case TabAlignment.Right:
					rect = new Rectangle(rect.Left,rect.Top - rect.Width,rect.Width,rect.Height + rect.Width);
					break; 
			}
			return rect; 
		}
		#endregion

		#region public override CreateTabRegion

		public override System.Drawing.Region CreateTabRegion(
			System.Drawing.Rectangle displayRectangle , 
			System.Windows.Forms.TabAlignment alignment)
		{
			// Uses the same pressed test and points as DrawBorder, so the region follows the
			// painted outline. CloseFigure joins point 7 back to point 0 along the bottom.
			bool pressed = false;
			if (this.Element.State == TabState.Pressed || this.Element.State == TabState.Hot)
				pressed = true;

			GraphicsPath path = new GraphicsPath();

			int width;
			int height; 
			if (alignment == TabAlignment.Top || alignment == TabAlignment.Bottom)
			{
				width = displayRectangle.Width;
				height = displayRectangle.Height; 
			}
			else
			{
				width = displayRectangle.Height;
				height = displayRectangle.Width; 
			}
			
			Point[] points = new Point[8];

			if (pressed)
			{
				points[1] = new Point(1, height - 2);
			}
			else
			{
				points[1] = new Point(0, height - 1);
			}
			points[0] = new Point(0, height - 1);
			
			points[2] = new Point(height - 1, 0);
			points[3] = points[2];
			points[4] = new Point(height + 5, 0);
			points[5] = new Point(width - 3, 0);
			points[6] = new Point(width - 1,2);
			points[7] = new Point(width - 1, height - 1);
			
			this.RotatePoints(ref points, displayRectangle, alignment);
			path.AddLine(points[0], points[1]);
			path.AddBezier(points[1], points[2], points[3], points[4]);
			path.AddLine(points[4], points[5]);
			path.AddLine(points[5], points[6]);
			path.AddLine(points[6], points[7]);
			path.CloseFigure();
			Region region = this.CreateRegion(path);
			path.Dispose();
			return region;
		}
		#endregion 

		/// <summary>
		/// Draws the outline in path order: the left stub, the curve from point 1 to point 4 with
		/// points 2 and 3 as controls, then the top, the corner and the right side. The bottom is
		/// left open.
		/// </summary>
		private void DrawTabBorderCore(Graphics graphics, Point[] points, Pen leftPen, Pen curvePen, Pen topPen, Pen cornerPen, Pen rightPen)
		{
			this.DrawLine(graphics, leftPen, points[0], points[1]);
			graphics.DrawBezier(curvePen, points[1], points[2], points[3], points[4]);
			this.DrawLine(graphics, topPen, points[4], points[5]);
			this.DrawLine(graphics, cornerPen, points[5], points[6]);
			this.DrawLine(graphics, rightPen, points[6], points[7]);
		}
	}
}
