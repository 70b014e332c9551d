/*
 * Radial gradient brush that fades from a center color to a surround color, with an optional Blend
 * shaping the transition. It serializes the base center point, then the center color, surround
 * color and blend, one line each; ReadFrom must read them back in that order.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TwoColorGradientBrush : GradientBrushBase
{
	/// <summary>
	/// Both colors default to Transparent, so a brush with no colors set paints nothing visible.
	/// </summary>
	private static readonly Color _defaultCenterColor = Color.Transparent;
	private static readonly Color _defaultSurroundColor = Color.Transparent;

	private Color _centerColor = _defaultCenterColor;
	private Color _surroundColor = _defaultSurroundColor;
	private Blend _blend;

	protected override void WriteTo(LineBuffer2 context)
	{
		base.WriteTo(context);
		context.AppendLine(GradientFormatter.ColorToString(_centerColor));
		context.AppendLine(GradientFormatter.ColorToString(_surroundColor));
		// A null blend is written as an empty line, which TryParseBlend reads back as null.
		context.AppendLine(GradientFormatter.BlendToString(_blend));
	}

	protected override bool ReadFrom(LineBuffer2 context)
	{
		if (!base.ReadFrom(context)) return false;
		if (!context.ReadNextLine() || !GradientFormatter.TryParseColor(context.Value, out _centerColor)) return false;
		if (!context.ReadNextLine() || !GradientFormatter.TryParseColor(context.Value, out _surroundColor)) return false;
		if (!context.ReadNextLine() || !GradientFormatter.TryParseBlend(context.Value, out _blend)) return false;
		return true;
	}

	public override void CopyFrom(ThemeBrush3 value)
	{
		base.CopyFrom(value);
		TwoColorGradientBrush brush = value as TwoColorGradientBrush;
		if (brush != null)
		{
			_centerColor = brush._centerColor;
			_surroundColor = brush._surroundColor;
			_blend = brush._blend;
		}
	}

	public override Brush CreateBrush(Rectangle rect)
	{
		if (rect.Width == 0 || rect.Height == 0) return null;
		
		PathGradientBrush brush = CreateGradientBrush(rect);
		brush.CenterColor = _centerColor;
		brush.SurroundColors = new Color[] { _surroundColor };
		if (_blend != null) brush.Blend = _blend;
		return brush;
	}
	/// <summary>
	/// Colors are compared by ARGB value, so a named color equals an unnamed one with the same
	/// components.
	/// </summary>
	public override bool Equals(object obj)
	{
		TwoColorGradientBrush another = obj as TwoColorGradientBrush;
		return ((another != null)
			&& (base.CenterPoint == ((GradientBrushBase)another).CenterPoint)
			&& (_centerColor.ToArgb() == another._centerColor.ToArgb())
			&& (_surroundColor.ToArgb() == another._surroundColor.ToArgb())
			&& GradientFormatter.BlendsEqual(_blend, another._blend));
	}
	public override int GetHashCode()
	{
		return base.CenterPoint.X ^ base.CenterPoint.Y ^ _centerColor.ToArgb() ^ _surroundColor.ToArgb();
	}
	/// <summary>
	/// This CenterPoint holds the center color and hides the base point property; the point is
	/// reached through a GradientBrushBase cast.
	/// </summary>
	public new Color CenterPoint
	{
		get
		{
			return _centerColor;
		}
		set
		{
			_centerColor = value;
		}
	}
	public Color SurroundColor
	{
		get
		{
			return _surroundColor;
		}
		set
		{
			_surroundColor = value;
		}
	}
	public Blend BlendFactors
	{
		get
		{
			return _blend;
		}
		set
		{
			_blend = value;
		}
	}
}
