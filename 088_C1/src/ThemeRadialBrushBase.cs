/*
 * Base for radial brushes. It holds a center point in percent, saves it as one line, and
 * CreateEllipseBrush uses it to place the gradient center.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class ThemeRadialBrushBase : ThemeBrush
{
	protected PathGradientBrush CreateEllipseBrush(Rectangle bounds)
	{
		PathGradientBrush result;
		using (GraphicsPath graphicsPath = new GraphicsPath())
		{
			// Growing by a quarter on each side makes the ellipse reach past the corners. Example:
			// a 100x40 rectangle at the origin becomes (-25, -10, 150, 60), and its corner (0, 0)
			// lies inside that ellipse.
			bounds.Inflate(bounds.Width / 4, bounds.Height / 4);
			graphicsPath.AddEllipse(bounds);
			result = new PathGradientBrush(graphicsPath);
		}
		// The percentages apply to the inflated bounds and are truncated to whole pixels. The
		// default (50, 50) gives -25 + 75 = 50 and -10 + 30 = 20, which is the original center.
		result.CenterPoint = new PointF((float)(bounds.Left + (int)((float)this.centerPoint.X * (float)bounds.Width / 100f)), (float)(bounds.Top + (int)((float)this.centerPoint.Y * (float)bounds.Height / 100f)));
		return result;
	}

	protected override void SaveState(LineBuffer buffer)
	{
		buffer.AppendLine(GradientSerializer.PointToString(this.centerPoint));
	}

	protected override bool LoadState(LineBuffer buffer)
	{
		return buffer.ReadLine() && GradientSerializer.TryParsePoint(buffer.CurrentLine, out this.centerPoint);
	}

	public override void CopyFrom(ThemeBrush source)
	{
		ThemeRadialBrushBase other = source as ThemeRadialBrushBase;
		if (other != null)
		{
			this.centerPoint = other.centerPoint;
		}
	}

	public override bool IsGradient()
	{
		return true;
	}

	public Point CenterPoint
	{
		get
		{
			return this.centerPoint;
		}
		set
		{
			this.centerPoint = value;
		}
	}

	protected ThemeRadialBrushBase()
	{
	}

	private static readonly Point DefaultCenterPoint = new Point(50, 50);

	private Point centerPoint = ThemeRadialBrushBase.DefaultCenterPoint;
}
