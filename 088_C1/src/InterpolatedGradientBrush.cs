/*
 * Radial gradient brush whose colors come from a ColorBlend, exposed through its own CenterPoint
 * property that hides the base point property. It serializes the base center line followed by the
 * color blend line, and equality compares both.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class InterpolatedGradientBrush : GradientBrushBase
{
	private ColorBlend _colorBlend;

	protected override void WriteTo(LineBuffer2 context)
	{
		base.WriteTo(context);
		context.AppendLine(GradientFormatter.ColorBlendToString(_colorBlend));
	}

	protected override bool ReadFrom(LineBuffer2 context)
	{
		if (!base.ReadFrom(context)) return false;
		if (!context.ReadNextLine() || !GradientFormatter.TryParseColorBlend(context.Value, out _colorBlend)) return false;
		return true;
	}

	public override void CopyFrom(ThemeBrush3 value)
	{
		base.CopyFrom(value);
		InterpolatedGradientBrush brush = value as InterpolatedGradientBrush;
		if (brush != null)
		{
			_colorBlend = brush._colorBlend;
		}
	}

	public override Brush CreateBrush(Rectangle rect)
	{
		// A zero-sized area yields no brush; without a color blend the path brush keeps its
		// default colors.
		if (rect.Width == 0 || rect.Height == 0) return null;
		PathGradientBrush brush = CreateGradientBrush(rect);
		if (_colorBlend != null) brush.InterpolationColors = _colorBlend;
		return brush;
	}

	public override bool Equals(object obj)
	{
		InterpolatedGradientBrush another = obj as InterpolatedGradientBrush;
		return ((another != null) && (base.CenterPoint == ((GradientBrushBase)another).CenterPoint) && GradientFormatter.ColorBlendsEqual(_colorBlend, another._colorBlend));
	}

	/// <summary>
	/// Hashes only the center point, which Equals also compares, so equal brushes hash alike.
	/// </summary>
	public override int GetHashCode()
	{
		return base.CenterPoint.X ^ base.CenterPoint.Y;
	}

	public new ColorBlend CenterPoint
	{
		get
		{
			return _colorBlend;
		}
		set
		{
			_colorBlend = value;
		}
	}
}
