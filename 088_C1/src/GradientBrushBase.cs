/*
 * Base for radial path-gradient brushes: it keeps a center point in percent of the painted area,
 * builds the elliptical PathGradientBrush, and writes or reads that point as the first serialized
 * line, before the subclass data.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal abstract class GradientBrushBase : ThemeBrush3
{
	private static readonly Point _defaultCenterPoint = new Point(50, 50);

	private Point _centerPoint = _defaultCenterPoint;

	public Point CenterPoint
	{
		get
		{
			return _centerPoint;
		}
		set
		{
			_centerPoint = value;
		}
	}
	protected PathGradientBrush CreateGradientBrush(Rectangle rect)
	{
		PathGradientBrush retVal;

		using (GraphicsPath path = new GraphicsPath())
		{
			// The ellipse is enlarged by a quarter of the size on each side. Example: (0,0,100,40)
			// becomes (-25,-10,150,60), and a (50,50) center maps to (-25+75, -10+30) = (50,20).
			rect.Inflate(rect.Width / 4, rect.Height / 4);
			path.AddEllipse(rect);
			retVal = new PathGradientBrush(path);
		}

		retVal.CenterPoint = new Point(rect.Left + (int)(_centerPoint.X * rect.Width / 100.0f),
			rect.Top + (int)(_centerPoint.Y * rect.Height / 100.0f));

		return retVal;
	}
	protected override void WriteTo(LineBuffer2 context)
	{
		context.AppendLine(GradientFormatter.PointToString(_centerPoint));
	}
	protected override bool ReadFrom(LineBuffer2 context)
	{
		if (!context.ReadNextLine() || !GradientFormatter.TryParsePoint(context.Value, out _centerPoint))
		{
			return false;
		}
		return true;
	}
	public override void CopyFrom(ThemeBrush3 value)
	{
		GradientBrushBase brush = value as GradientBrushBase;
		if (brush != null)
		{
			_centerPoint = brush._centerPoint;
		}
	}
	public override bool IsGradient()
	{
		return true;
	}
}
