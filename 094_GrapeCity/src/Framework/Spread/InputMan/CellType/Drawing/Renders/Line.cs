/*
 * Holds one segment's endpoints, style, dash, dash offset, color and end-crossing styles as a
 * mutable value type; LineWidth derives a pixel width from the style.
 */
using System.Drawing;
namespace GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders{
internal struct Line
{
	private Point _startPoint;
	private Point _endPoint;

	private LineStyle _style;

	private LineDash _dash;

	private int _dashOffset;

	private Color _color;

	internal CrossStyle StartStyle;

	internal CrossStyle EndStyle;

	/// <summary>
	/// Defaults to a solid single line with zero dash offset and untouched ends.
	/// </summary>
	public Line(Point startPoint, Point endPoint, Color color)
	{
		_startPoint = startPoint;
		_endPoint = endPoint;
		_color = color;
		_dash = LineDash.Solid;
		_style = LineStyle.Single;
		_dashOffset = 0;
		StartStyle = CrossStyle.Untouched;
		EndStyle = CrossStyle.Untouched;
	}

	public Line(Point startPoint, Point endPoint, LineStyle style, LineDash dash, Color color)
	{
		_startPoint = startPoint;
		_endPoint = endPoint;
		_style = style;
		_dash = dash;
		_color = color;
		_dashOffset = 0;
		StartStyle = CrossStyle.Untouched;
		EndStyle = CrossStyle.Untouched;
	}

	public Point StartPoint
	{
		get
		{
			return _startPoint;
		}
		set
		{
			_startPoint = value;
		}
	}

	public Point EndPoint
	{
		get
		{
			return _endPoint;
		}
		set
		{
			_endPoint = value;
		}
	}

	public LineStyle Style
	{
		get
		{
			return _style;
		}
		set
		{
			_style = value;
		}
	}

	public LineDash Dash
	{
		get
		{
			return _dash;
		}
		set
		{
			_dash = value;
		}
	}

	public Color Color
	{
		get
		{
			return _color;
		}
		set
		{
			_color = value;
		}
	}

	/// <summary>
	/// The struct is passed by value, so this edits and returns a copy with the end point moved
	/// onto the start point's row; the caller's line is unchanged unless it assigns the result.
	/// Example: (2,5)-(9,8) becomes (2,5)-(9,5).
	/// </summary>
	public static Line Horizontalize(Line line)
	{
		line._endPoint.Y = line._startPoint.Y;
		return line;
	}

	/// <summary>
	/// Works like Horizontalize, but moves the end point onto the start point's column.
	/// </summary>
	public static Line Verticalize(Line line)
	{
		line._endPoint.X = line._startPoint.X;
		return line;
	}

	public int DashOffset
	{
		get
		{
			return _dashOffset;
		}
		set
		{
			_dashOffset = value;
		}
	}

	/// <summary>
	/// A double line counts 3 pixels; thick, inset and raised count 2; single counts 1; None and
	/// any unlisted style count 0.
	/// </summary>
	public int LineWidth
	{
		get
		{
			switch (Style)
			{
			case LineStyle.None:
				return 0;
			case LineStyle.Single:
				return 1;
			case LineStyle.Double:
				return 3;
			case LineStyle.Thick:
			case LineStyle.Inset:
			case LineStyle.Raised:
				return 2;
			default:
				return 0;
			}
		}
	}
}
}
