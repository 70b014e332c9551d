/*
 * Tab header button for the color picker dropdown, with a centered text label and styled from the
 * dropdown button style when color picker styles are given. Its pressed states drop the bottom
 * border unless the style has a bottom margin. In every state only the top corners keep their
 * rounding. The style is cloned from the label's style, and mouse-up is overridden with an empty
 * body so the base handling does not run.
 */
using C1.Framework;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Styles;
using System.Windows.Forms;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal class ColorPickerTabButton : PressableButton<PickerButtonStyle>, IStyleApplicable
{
	// Constructors
	public ColorPickerTabButton(string text)
		: base(true, new CenteredTextElement(text, Alignment.Center))
	{
	}

	protected override void ApplyStyle(PickerButtonStyle style, int dpi)
	{
		base.ApplyStyle(style, dpi);
		Thickness border = style.Border;
		int left = border.Left;
		int top = border.Top;
		int right = border.Right;
		int bottom = border.Bottom;
		Thickness normalBorder = new Thickness(left, top, right, bottom);
		// A (1,1,1,1) border with a zero bottom margin gives pressed states (1,1,1,0).
		Thickness pressedBorder = new Thickness(left, top, right, ((style.Margins.Bottom != 0) ? bottom : 0));
		base.Style.Border = normalBorder;
		base.Style.Hot.Border = normalBorder;
		base.Style.Pressed.Border = pressedBorder;
		base.Style.HotPressed.Border = pressedBorder;
		base.Style.Disabled.Border = normalBorder;
		Corners corners = new Corners(base.Style.Corners.LeftTop, base.Style.Corners.RightTop, 0, 0);
		base.Style.Corners = corners;
		base.Style.Hot.Corners = corners;
		base.Style.Pressed.Corners = corners;
		base.Style.HotPressed.Corners = corners;
		base.Style.Disabled.Corners = corners;
	}

	protected override Style CreateStyle()
	{
		return GetTextElement().Style.Clone();
	}

	protected override PickerButtonStyle GetStyle(BaseStyle style)
	{
		return ((style as ColorPickerStyles)?.DropDown.Button) ?? base.GetStyle(style);
	}

	public override void OnMouseUp(MouseEventArgs e)
	{
	}

	protected override AccessibleRole Role2
	{
		get
		{
			return AccessibleRole.PageTab;
		}
	}
}
