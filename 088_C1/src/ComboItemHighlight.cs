/*
 * Color item drawn with the dropdown's combo box item style, adding a highlight selector line when
 * that style's selection view is the left border line.
 */
using C1.Framework;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using C1.Win.Input.Styles;
using System.Drawing;
using C1.Win.Themes;
using C1.Win.Util;

internal class ComboItemHighlight : ColorItem<ComboBoxItemStyle>, IStyleApplicable
{
	// Methods
	public ComboItemHighlight(Color color, int swatchIndex = 0)
		: base(color, swatchIndex)
	{
	}

	protected override void ApplyStyle(ComboBoxItemStyle style, int dpi)
	{
		base.ApplyStyle(style, dpi);
		showSelector = style.SelectionView == C1.Win.Input.SelectionView.LeftBorderLine;
		// The same scaled padding of (4, 3, 3, 3) in every state keeps the content from shifting
		// when the state changes.
		Style.Padding = ScaleToDeviceDPI(ComboItemHighlight.ItemPadding);
		Style.Hot.Padding = ScaleToDeviceDPI(ComboItemHighlight.ItemPadding);
		Style.Pressed.Padding = ScaleToDeviceDPI(ComboItemHighlight.ItemPadding);
		Style.HotPressed.Padding = ScaleToDeviceDPI(ComboItemHighlight.ItemPadding);
		Style.Disabled.Padding = ScaleToDeviceDPI(ComboItemHighlight.ItemPadding);
	}

	protected override ComboBoxItemStyle GetStyle(BaseStyle style)
	{
		return ((style as ColorPickerStyles)?.DropDown.Item) ?? base.GetStyle(style);
	}

	public override void Render(Graphics g, Rectangle bounds)
	{
		base.Render(g, bounds);
		this.DrawSelector(g, bounds);
	}

	private void DrawSelector(Graphics g, Rectangle bounds)
	{
		if (!showSelector)
		{
			return;
		}
		// Drawn only while enabled and either focused or pressed under the pointer, inside the
		// margins, with the pressed border brush when hot and the hot-pressed one otherwise;
		// RightToLeft is passed through to DrawHighlightSelector.
		if (IsEnabled && (Focused || (IsPressed && IsHot)))
		{
			bounds = Style.Margins.Deflate(bounds);
			DrawUtil.DrawHighlightSelector(bounds, g, IsHot ? Style.Pressed.BorderBrush : Style.HotPressed.BorderBrush, RightToLeft, false);
		}
	}
	// Fields
	private bool showSelector;

	private static Thickness ItemPadding = new Thickness(4, 3, 3, 3);
}
