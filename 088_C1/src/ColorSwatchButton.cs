/*
 * Color item with swatch index 0 that applies the picker's dropdown button style to itself and
 * then to its Swatch.
 */
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using System.Drawing;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal class ColorSwatchButton : ColorItem<PickerButtonStyle>
{
	// Methods
	public ColorSwatchButton(Color color)
		: base(color, 0)
	{
	}

	protected override void ApplyStyle(PickerButtonStyle style, int dpi)
	{
		base.ApplyStyle(style, dpi);
		Swatch.ApplyStyle((BaseStyle)style, dpi);
	}

	protected override PickerButtonStyle GetStyle(BaseStyle style)
	{
		return ((style as ColorPickerStyles)?.DropDown.Button) ?? base.GetStyle(style);
	}
}
