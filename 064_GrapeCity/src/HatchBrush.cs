/*
 * Hatch brush whose style and colors are set at construction; MapBrush builds the matching SVG
 * hatch brush.
 */
using GrapeCity.QuaveRen.Drawing;
using System.Drawing;

internal sealed class HatchBrush : BrushBase
{
	public HatchBrush(HatchStyleEx style, Color foreColor, Color backColor)
	{
		Style = style;
		ForeColor = foreColor;
		BackColor = backColor;
	}

	public HatchStyleEx Style { get; private set; }
	public Color ForeColor { get; private set; }
	public Color BackColor { get; private set; }

	public override object Clone() => new HatchBrush(Style, ForeColor, BackColor);
	/// <summary>
	/// The SVG constructor takes the background color first, then the foreground, then the style.
	/// </summary>
	public override SvgBrush MapBrush() => new SvgCanvas.SvgHatchBrush(BackColor, ForeColor, Style);
}
