/*
 * Configures a TextLabel as a tooltip: auto-sized, transparent, left-aligned, no mnemonics, system
 * tip font, always drawn in a tooltip text color. That color is resolved once and cached in a
 * static field shared by all instances. On Windows major version 6 or later with visual styles it
 * comes from the tooltip visual style; otherwise it is InfoText.
 */
using System;
using System.Drawing;
using System.Drawing.Text;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;

internal class ToolTipLabel : TextLabel
{
	private static Color tipForeColor = Color.Empty;

	public static Color TipForeColor
	{
		get
		{
			// Empty means not yet resolved. The first read fixes the color, and nothing here
			// resets it.
			if (tipForeColor.IsEmpty)
			{
				if (Environment.OSVersion.Version.Major >= 6 && System.Windows.Forms.Application.RenderWithVisualStyles)
				{
					tipForeColor = new VisualStyleRenderer(VisualStyleElement.ToolTip.Standard.Normal).GetColor(ColorProperty.TextColor);
				}
				else
				{
					tipForeColor = SystemColors.InfoText;
				}
			}
			return tipForeColor;
		}
	}

	public ToolTipLabel()
	{
		AutoSize = true;
		BackColor = Color.Transparent;
		Font = AppFonts.SystemTipFont;
		TextAlignment = System.Drawing.ContentAlignment.MiddleLeft;
		UseMnemonic = false;
		UseCompatibleTextRendering = false;
		Padding = new Padding(0, 0, 0, 1);
	}

	protected override void OnPaintControl(ClipPaintEventArgs e)
	{
		if (Environment.OSVersion.Version.Major >= 6 && System.Windows.Forms.Application.RenderWithVisualStyles)
		{
			// ClearType is set only around the base paint, then restored to SystemDefault for
			// later drawing on the same graphics.
			e.Context.GdiplusGraphics.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;
			base.OnPaintControl(e);
			e.Context.GdiplusGraphics.TextRenderingHint = TextRenderingHint.SystemDefault;
		}
		else
		{
			base.OnPaintControl(e);
		}
	}

	protected override Color GetRenderedForeColor()
	{
		return TipForeColor;
	}

	protected override TextRenderOptions CreateTextFormat()
	{
		TextRenderOptions options = base.CreateTextFormat();
		options.TextPadding = true;
		return options;
	}
}
