/*
 * Fills and outlines a rounded rectangle in one color, using a closed GraphicsPath of four corner
 * arcs joined by straight edges. The corner radius is a fraction of the shorter side, so the same
 * ratio scales with the bounds.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Drawing.Drawing2D;

internal class RoundedBorderPainter
{
	public void DrawRoundedBorder(Graphics graphics, Rectangle bounds, float radiusRatio, Color color)
	{
		// Above 0.5 the two arcs on the shorter side would overlap; at 0.5 the diameter equals
		// that side.
		if (radiusRatio < 0.0 || radiusRatio > 0.5f)
		{
			throw new ArgumentOutOfRangeException();
		}
		// Width and height are cut by one so that the path's Right and Bottom fall on the last
		// pixel column and row of bounds, not one beyond them.
		using (GraphicsPath graphicsPath = this.CreateRoundedPath(new Rectangle(bounds.Location, new Size(bounds.Width - 1, bounds.Height - 1)), radiusRatio))
		{
			using (SolidBrush solidBrush = new SolidBrush(color))
			{
				using (Pen pen = new Pen(color))
				{
					graphics.FillPath(solidBrush, graphicsPath);
					graphics.DrawPath(pen, graphicsPath);
				}
			}
		}
	}

	private GraphicsPath CreateRoundedPath(Rectangle rect, float radiusRatio)
	{
		GraphicsPath graphicsPath = new GraphicsPath();
		// For a 100x50 rect and a ratio of 0.2 the radius is 50 * 0.2 = 10, so each corner arc
		// fits in a 20x20 box.
		float radius = (float)Math.Min(rect.Width, rect.Height) * radiusRatio;
		float diameter = radius * 2f;
		// With a ratio of 0 the diameter is 0, every arc is skipped, and the four lines alone give
		// square corners.
		if (diameter > 0f)
		{
			RectangleF topLeftArc = new RectangleF((float)rect.Left, (float)rect.Top, diameter, diameter);
			graphicsPath.AddArc(topLeftArc, 180f, 90f);
		}
		PointF topStart = new PointF((float)rect.Left + radius, (float)rect.Top);
		PointF topEnd = new PointF((float)rect.Right - radius, (float)rect.Top);
		graphicsPath.AddLine(topStart, topEnd);
		if (diameter > 0f)
		{
			RectangleF topRightArc = new RectangleF((float)rect.Right - diameter, (float)rect.Top, diameter, diameter);
			graphicsPath.AddArc(topRightArc, 270f, 90f);
		}
		PointF rightStart = new PointF((float)rect.Right, (float)rect.Top + radius);
		PointF rightEnd = new PointF((float)rect.Right, (float)rect.Bottom - radius);
		graphicsPath.AddLine(rightStart, rightEnd);
		if (diameter > 0f)
		{
			RectangleF bottomRightArc = new RectangleF((float)rect.Right - diameter, (float)rect.Bottom - diameter, diameter, diameter);
			graphicsPath.AddArc(bottomRightArc, 0f, 90f);
		}
		PointF bottomStart = new PointF((float)rect.Right - radius, (float)rect.Bottom);
		PointF bottomEnd = new PointF((float)rect.Left + radius, (float)rect.Bottom);
		graphicsPath.AddLine(bottomStart, bottomEnd);
		if (diameter > 0f)
		{
			RectangleF bottomLeftArc = new RectangleF((float)rect.Left, (float)rect.Bottom - diameter, diameter, diameter);
			graphicsPath.AddArc(bottomLeftArc, 90f, 90f);
		}
		PointF leftStart = new PointF((float)rect.Left, (float)rect.Bottom - radius);
		PointF leftEnd = new PointF((float)rect.Left, (float)rect.Top + radius);
		graphicsPath.AddLine(leftStart, leftEnd);
		graphicsPath.CloseFigure();
		return graphicsPath;
	}
}
