/*
 * Draws one color as a filled, bordered square that can also act as a pressable button. Setting
 * SwatchColor fills the normal style's back color, and when the swatch is hit-testable it also
 * fills every state style, so hovering or pressing does not change the fill. A transparent color
 * is marked with a red diagonal and an empty color with two gray corner strokes. HotStateChanged
 * is raised whenever a state change leaves the swatch hot, which lets a containing panel track the
 * hovered swatch.
 */
using C1.Framework;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using C1.Win.Util;
using System;
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal class ColorSwatch : PressableButton<PickerButtonStyle>, IColorValue, IStyleApplicable
{
	// Fields
	private const int MarkLineWidth = 2;

	private const int BorderWidth = 1;

	private Color swatchColor;

	public EventHandler HotStateChanged;

	// Methods
	public ColorSwatch(Color color, bool interactive = false)
		: base(interactive, new object[0])
	{
		this.SwatchColor = color;
	}

	protected override void OnStateChanged(Element.ElementFlags flags)
	{
		if (base.IsHot)
		{
			this.HotStateChanged?.Invoke(this, EventArgs.Empty);
		}
	}

	public override void Render(Graphics g, Rectangle bounds)
	{
		base.Render(g, bounds);
		// Transparent is tested first, so a color that passes both checks gets the red line.
		if (ColorExtensions.IsTransparent(this.SwatchColor))
		{
			bounds = base.Style.Deflate(bounds);
			// Drawing is clipped to the area inside the border, and the previous clip is restored
			// afterward.
			RectangleF oldClip = g.ClipBounds;
			g.SetClip(bounds);
			using (Pen pen = new Pen(Color.Red, (float)ScaleToDeviceDPI(2)))
			{
				g.DrawLine(pen, new Point(bounds.Left, bounds.Bottom), new Point(bounds.Right, bounds.Top));
			}
			g.SetClip(oldClip);
		}
		else if (this.SwatchColor.IsEmpty)
		{
			bounds = base.Style.Deflate(bounds);
			RectangleF oldClip = g.ClipBounds;
			g.SetClip(bounds);
			using (Pen pen = new Pen(Color.Gray, (float)ScaleToDeviceDPI(2)))
			{
				Thickness border = base.Style.Border;
				// Bounds are widened back out by the border, but the clip still limits the strokes
				// to the inner area; with Left 10 and Right 30, centerX is 20.
				bounds.X -= border.Left;
				bounds.Y -= border.Top;
				bounds.Width += border.Width;
				bounds.Height += border.Height;
				int centerX = (int)((float)bounds.Left + (float)(bounds.Right - bounds.Left) * 0.5f);
				int centerY = (int)((float)bounds.Top + (float)(bounds.Bottom - bounds.Top) * 0.5f);
				g.DrawLine(pen, new Point(bounds.Left, centerY), new Point(centerX, bounds.Bottom));
				g.DrawLine(pen, new Point(centerX, bounds.Top), new Point(bounds.Right, centerY));
			}
			g.SetClip(oldClip);
		}
	}

	public virtual Color SwatchColor
	{
		get
		{
			return swatchColor;
		}
		set
		{
			if (swatchColor != value)
			{
				base.Style.BackColor = swatchColor = value;
				if (base.HitTestable)
				{
					base.Style.Hot.BackColor = value;
					base.Style.Pressed.BackColor = value;
					base.Style.HotPressed.BackColor = value;
					base.Style.Disabled.BackColor = value;
				}
			}
			// Invalidates even when the color is unchanged.
			base.Invalidate();
		}
	}

	protected override void ApplyStyle(PickerButtonStyle style, int dpi)
	{
		// Border width is 1 in every state; only interactive swatches are sized here, as a square
		// of the compact item height scaled for dpi, while other swatches keep the size their
		// owner sets.
		base.Style.Border = 1;
		base.Style.BorderColor = style.Default.BorderColor;
		if (base.HitTestable)
		{
			base.Style.Hot.Border = 1;
			base.Style.Hot.BorderColor = style.Hot.BorderColor;
			base.Style.Pressed.Border = 1;
			base.Style.Pressed.BorderColor = style.Pressed.BorderColor;
			base.Style.HotPressed.Border = 1;
			base.Style.HotPressed.BorderColor = style.HotPressed.BorderColor;
			base.Style.Disabled.Border = 1;
			base.Style.Disabled.BorderColor = style.HotPressed.BorderColor;
			base.Size = IntExtensions.ToSquareSize(DpiHelper.ScaleToDPI(PickerDefaults.ItemHeightCompact, dpi));
		}
	}

	protected override PickerButtonStyle GetStyle(BaseStyle style)
	{
		return ((style as ColorPickerStyles)?.DropDown.Button) ?? base.GetStyle(style);
	}

	protected override string AccessibleName
	{
		get
		{
			return SwatchColor.ToString();
		}
	}

	// The color a color list reports when this swatch is picked.
	Color IColorValue.SelectedColor => SwatchColor;
}
