/*
 * Drop-down window that hosts the font family list view. It sizes itself to show a fixed number of
 * rows, pushes theme colours to both itself and the view, and relayouts the view each time the
 * owner opens the drop-down. Label reads and writes pass straight through to the view.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Win.Input;
using C1.Win.Input.Base;
using C1.Win.Input.Pickers.FontPicker.Styles;
using C1.Win.Themes;
using C1.Win.C1Themes;

internal class FontFamilyDropDownForm : DropDownForm, INamedItem, IDpiStyleable
{
	private FontFamilyDropDownView view;

	/// <summary>
	/// Lazily caches the hosted control as the font family view; the cast expects Control to be
	/// that view type.
	/// </summary>
	private FontFamilyDropDownView View
	{
		get
		{
			if (this.view == null)
			{
				this.view = (FontFamilyDropDownView)Control;
			}
			return this.view;
		}
	}

	public string Label
	{
		get
		{
			return View.Label;
		}
		set
		{
			View.Label = value;
		}
	}

	public FontFamilyDropDownForm(C1DropDownControlBase owner)
		: base(owner)
	{
	}

	protected override Size GetContentSize()
	{
		// Height is VisibleItemCount rows of the first item's icon size plus its vertical padding:
		// with an icon of 16 and padding height 4 that is 10 * 20 = 200, and with no items it is
		// 0.
		this.view.Height = PickerDefaults.VisibleItemCount * (this.view.Element.HasChildren ? ((ComboBoxItemElement)this.view.Element.Children[0]).IconSize + this.view.Element.Children[0].Style.Padding.Height : 0);
		return base.GetContentSize();
	}

	public override void ApplyStyle(BaseStyle style, int dpi)
	{
		// The view is styled first, then the form; PlainBorders is computed after the base call
		// and then drives the view's border style.
		this.View.ApplyStyle(style, dpi);
		base.ApplyStyle(style, dpi);
		base.PlainBorders = !Corners.IsEmpty;
		// The style must be a FontPickerStyles; the direct cast throws for any other style type.
		FontPickerStyles fontPickerStyles = (FontPickerStyles)style;
		base.BorderColor = fontPickerStyles.DropDown.BorderColor;
		base.BackColor = fontPickerStyles.DropDown.BackColor;
		this.View.BorderColor = fontPickerStyles.DropDown.BorderColor;
		// With plain borders the form draws the border, so the view has none; otherwise the view
		// draws a single fixed border.
		this.View.BorderStyle = (base.PlainBorders ? BorderStyle.None : BorderStyle.FixedSingle);
		this.View.EffectiveTooltip.ForeColor = fontPickerStyles.DropDown.Item.Default.ForeColor;
		this.View.EffectiveTooltip.BackColor = fontPickerStyles.DropDown.Item.Default.BackColor;
		this.View.EffectiveTooltip.BorderColor = fontPickerStyles.DropDown.BorderColor;
		this.View.EffectiveTooltip.BackgroundGradient = C1.Win.SuperTooltip.BackgroundGradient.None;
	}

	protected override void OnOwnerDropDownOpened()
	{
		// Mirrors the owner's right-to-left setting onto both the control and its element before
		// layout, so items are arranged for the current direction.
		this.view.RightToLeft = (base.DropDownOwner.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No);
		this.view.Element.RightToLeft = base.DropDownOwner.IsRightToLeft;
		// The element is laid out at the current client width, and the scroll size is then taken
		// from the laid-out element so the vertical scroll range matches the content.
		this.view.Element.Width = this.view.ClientSize.Width;
		this.view.Element.Layout();
		this.view.ScrollSize = this.view.Element.Size;
		base.OnOwnerDropDownOpened();
	}
}
