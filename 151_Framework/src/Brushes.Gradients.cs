using System;
using System.Drawing;

#region LinearGradientBrush2

/// <summary>
/// Brush that shades linearly through its colors.
/// </summary>
internal sealed class LinearGradientBrush2 : GradientBrushBase
{
	private Color[] colors;
	private GradientDirection direction;

	public LinearGradientBrush2(Color[] colors, GradientDirection direction)
	{
		this.colors = colors;
		this.direction = direction;
	}

	public Color[] Colors
	{
		get { return colors; }
		set { colors = value; }
	}

	public GradientDirection Direction
	{
		get { return direction; }
		set { direction = value; }
	}

	/// <summary>
	/// Splits r into equal bands, one band per pair of neighboring colors, and fills each band with
	/// a two-color gradient. A null or empty color list draws nothing. A single color becomes a
	/// plain fill.
	/// </summary>
	internal override void FillRectangle(DrawTarget g, Rectangle r)
	{
		Color[] c = Colors;
		GradientDirection d = Direction;

		if (c == null || c.Length == 0)
		{
			return;
		}
		
		// One color has no neighbor to blend with, so the rectangle is filled with a temporary
		// brush of that color. The brush is disposed straight after the fill.
		if (c.Length == 1)
		{
			BrushBase brush = new FrameBrush(c[0]);
			g.FillRectangle(brush.Handle, r);
			brush.Dispose();
			return;
		}
		
		// Folds some directions, and some combinations of directions, into the four cases that the
		// next switch draws. Each fold reverses the colors. Any direction that is not among the
		// four cases below draws nothing, since that switch has no default.
		switch (d)
		{
			case GradientDirection.LeftToRight:
				c = GradientHelper.ReverseColors(c);
				d = GradientDirection.TopToBottom;
				break;
			case GradientDirection.RightToLeft:
				c = GradientHelper.ReverseColors(c);
				d = GradientDirection.BottomToTop;
				break;
			case GradientDirection.RightToLeft | GradientDirection.LeftToRight:
				c = GradientHelper.ReverseColors(c);
				d = GradientDirection.TopToBottom | GradientDirection.BottomToTop;
				break;
			case GradientDirection.TopToBottom | GradientDirection.RightToLeft:
				c = GradientHelper.ReverseColors(c);
				d = GradientDirection.LeftToRight | GradientDirection.BottomToTop;
				break;
		}

		int i;
		switch (d)
		{
			case GradientDirection.TopToBottom:
				// Band edges are taken at Width * i / (Length - 1). For a width of 100 and 4
				// colors, the bands start at 0, 33 and 66, and the first two are 33 wide.
				// Multiplying before dividing keeps the rounding error from adding up across the
				// bands.
				for (i = 0; i < c.Length - 2; i++)
				{
					g.FillRectangle(c[i], c[i + 1], new Rectangle(r.X + r.Width * i / (c.Length - 1), r.Y, r.Width * (i + 1) / (c.Length - 1) - r.Width * i / (c.Length - 1), r.Height), false);
				}
				// The last band is drawn outside the loop. Its width is whatever remains up to
				// r.Right, so the bands always cover the full width. In the 100-wide example it is
				// 34 wide.
				g.FillRectangle(c[c.Length - 2], c[c.Length - 1], new Rectangle(r.X + r.Width * (c.Length - 2) / (c.Length - 1), r.Y, r.Width - r.Width * (c.Length - 2) / (c.Length - 1), r.Height), false);
				return;
			case GradientDirection.BottomToTop:
				// Same banding as above, but the bands split r along its height, and the last
				// parameter passed is true.
				for (i = 0; i < c.Length - 2; i++)
				{
					g.FillRectangle(c[i], c[i + 1], new Rectangle(r.X, r.Y + r.Height * i / (c.Length - 1), r.Width, r.Height * (i + 1) / (c.Length - 1) - r.Height * i / (c.Length - 1)), true);
				}
				// The last band takes the remaining height, so the bands always reach r.Bottom.
				g.FillRectangle(c[c.Length - 2], c[c.Length - 1], new Rectangle(r.X, r.Y + r.Height * (c.Length - 2) / (c.Length - 1), r.Width, r.Height - r.Height * (c.Length - 2) / (c.Length - 1)), true);
				return;
			case GradientDirection.LeftToRight | GradientDirection.BottomToTop:
			case GradientDirection.TopToBottom | GradientDirection.BottomToTop:
				// Splits the colors into two halves along the diagonal, and both halves end on a
				// shared middle color. With 5 colors, c1 is {c0,c1,c2} and c2 is built as
				// {c2,c3,c4}. With 4 colors, c1 is {c0,c1,m} and c2 is {m,c2,c3}, where m is the
				// average of c1 and c2. With 2 colors, c1 is {c0,m} and c2 is {m,c1}.
				Color[] c1 = new Color[c.Length / 2 + 1];
				Color[] c2 = new Color[c.Length / 2 + 1];
				Array.Copy(c, c1, c.Length / 2);
				// Copies the last Length/2 colors into c2 from index 1 on. Slot 0 is left free for
				// the shared middle color.
				Array.Copy(c, c.Length - c.Length / 2, c2, 1, c.Length / 2);
				// With an even count there is no single middle entry. The middle color is then the
				// channel-by-channel average of the two central colors, using integer division, so
				// (255 + 0) / 2 gives 127.
				if (c.Length % 2 == 0)
				{
					Color cc = Color.FromArgb((c[c.Length / 2 - 1].A + c[c.Length / 2].A) / 2, (c[c.Length / 2 - 1].R + c[c.Length / 2].R) / 2, (c[c.Length / 2 - 1].G + c[c.Length / 2].G) / 2, (c[c.Length / 2 - 1].B + c[c.Length / 2].B) / 2);
					c1[c1.Length - 1] = cc;
					c2[0] = cc;
				}
				else
				{
					c1[c1.Length - 1] = c2[0] = c[c.Length / 2];
				}
				// After the reverse, c2 runs from the last color back to the shared middle color.
				// Both triangles therefore list their colors starting from their own corner, with
				// the middle color last.
				Array.Reverse(c2);
				// The first combination splits the rectangle along the diagonal from top-right to
				// bottom-left. The other combination splits it along the diagonal from top-left to
				// bottom-right.
				if (d == (GradientDirection.TopToBottom | GradientDirection.BottomToTop))
				{
					GradientHelper.FillTriangle(g, new Point(r.X, r.Y), new Point(r.Right, r.Y), new Point(r.X, r.Bottom), c1);
					GradientHelper.FillTriangle(g, new Point(r.Right, r.Bottom), new Point(r.X, r.Bottom), new Point(r.Right, r.Y), c2);
				}
				else
				{
					GradientHelper.FillTriangle(g, new Point(r.Right, r.Y), new Point(r.Right, r.Bottom), new Point(r.X, r.Y), c1);
					GradientHelper.FillTriangle(g, new Point(r.X, r.Bottom), new Point(r.X, r.Y), new Point(r.Right, r.Bottom), c2);
				}
				return;
		}
	}
}

#endregion

#region RadialGradientBrush

/// <summary>
/// A brush whose colors shade towards a center point.
/// </summary>
internal sealed class RadialGradientBrush : GradientBrushBase
{
	private Color[] colors;
	private PointF centrePoint;

	public RadialGradientBrush(Color[] colors, PointF centrePoint)
	{
		this.colors = colors;
		this.centrePoint = centrePoint;
	}

	/// <summary>
	/// Maps an alignment to a CentrePoint on the corners, edge midpoints or center of the
	/// rectangle. Any other value, including a combination of flags, throws ArgumentException.
	/// </summary>
	public RadialGradientBrush(Color[] colors, ContentAlignment align)
	{
		this.colors = colors;
		switch (align)
		{
			case ContentAlignment.TopLeft:
				this.centrePoint = new PointF(-1, -1);
				break;
			case ContentAlignment.TopCenter:
				this.centrePoint = new PointF(0, -1);
				break;
			case ContentAlignment.TopRight:
				this.centrePoint = new PointF(1, -1);
				break;
			case ContentAlignment.MiddleLeft:
				this.centrePoint = new PointF(-1, 0);
				break;
			case ContentAlignment.MiddleCenter:
				this.centrePoint = new PointF(0, 0);
				break;
			case ContentAlignment.MiddleRight:
				this.centrePoint = new PointF(1, 0);
				break;
			case ContentAlignment.BottomLeft:
				this.centrePoint = new PointF(-1, 1);
				break;
			case ContentAlignment.BottomCenter:
				this.centrePoint = new PointF(0, 1);
				break;
			case ContentAlignment.BottomRight:
				this.centrePoint = new PointF(1, 1);
				break;
			default:
				throw new ArgumentException("centrePoint");
		}
	}

	public Color[] Colors
	{
		get { return colors; }
		set { colors = value; }
	}

	public PointF CentrePoint
	{
		get { return centrePoint; }
		set { centrePoint = value; }
	}

	/// <summary>
	/// Fills the rectangle as four triangles that meet at one inner point, each running through the
	/// whole color list from that point out to one edge. A null or empty color list draws nothing.
	/// </summary>
	internal override void FillRectangle(DrawTarget g, Rectangle r)
	{
		if (Colors == null || Colors.Length == 0)
		{
			return;
		}

		// CentrePoint is measured in half-sizes from the middle of r, so (-1,-1) is the top-left
		// corner, (0,0) the middle and (1,1) the bottom-right corner. For r = (0,0,100,50) and
		// CentrePoint (0.5,0), p is (75,25). The cast to int truncates toward zero.
		Point p = new Point((int) (((float) r.Left + r.Right) / 2 + r.Width * CentrePoint.X / 2), (int) (((float) r.Top + r.Bottom) / 2 + r.Height * CentrePoint.Y / 2));

		// All four triangles share p as their first vertex. Each of them gets the same Colors
		// array.
		GradientHelper.FillTriangle(g, p, new Point(r.Left, r.Top), new Point(r.Right, r.Top), Colors);
		GradientHelper.FillTriangle(g, p, new Point(r.Right, r.Top), new Point(r.Right, r.Bottom), Colors);
		GradientHelper.FillTriangle(g, p, new Point(r.Right, r.Bottom), new Point(r.Left, r.Bottom), Colors);
		GradientHelper.FillTriangle(g, p, new Point(r.Left, r.Bottom), new Point(r.Left, r.Top), Colors);
	}
}

#endregion

#region TriangleGradient

/// <summary>
/// Triangle filling with color gradients.
/// </summary>
internal sealed class TriangleGradient : GradientHelper
{
	public TriangleGradient(Point p1, Point p2, Color[] colors)
	{
	}

	public override object Clone()
	{
		return MemberwiseClone();
	}
}

#endregion

