/*
 * Provides the drop-down form that hosts a ColorPickerPanel2 and exposes that panel's color as its
 * own. ApplyStyle has the panel style itself first, then the base form, and then copies the
 * drop-down border and background colors to the panel and its tooltip. GetContentSize measures the
 * panel and adds room for the form's border.
 */
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Input.Base;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.SuperTooltip;
using C1.Win.Themes;

internal class ColorPickerDropDownForm : C1.Win.Input.DropDownForm, IColorValue, IDpiStyleable
{
	public ColorPickerDropDownForm(C1DropDownControlBase parent) : base(parent)
	{
	}

	public Color Color
	{
		get
		{
			return this.colorControl.Color;
		}
		set
		{
			this.colorControl.Color = value;
		}
	}

	/// <summary>
	/// Casts the base Control to ColorPickerPanel2 on first use and caches it; the explicit cast
	/// throws if the hosted control is of another type.
	/// </summary>
	private ColorPickerPanel2 colorControl
	{
		get
		{
			return this._colorControl ?? (this._colorControl = (ColorPickerPanel2)Control);
		}
	}

	public override void ApplyStyle(BaseStyle styles, int deviceDPI)
	{
		this.colorControl.ApplyStyle(styles, deviceDPI);
		base.ApplyStyle(styles, deviceDPI);
		// Corners in the style switch the form to plain borders, and the panel then drops its own
		// FixedSingle border at the BorderStyle step below.
		base.PlainBorders = !base.Corners.IsEmpty;
		// This explicit cast throws InvalidCastException for any other style type, after the panel
		// and base have already been styled.
		ColorPickerStyles colorPickerStyles = (ColorPickerStyles)styles;
		base.BorderColor = colorPickerStyles.DropDown.BorderColor;
		this.BackColor = colorPickerStyles.DropDown.BackColor;
		this.colorControl.BorderColor = colorPickerStyles.DropDown.BorderColor;
		this.colorControl.BorderStyle = (base.PlainBorders ? System.Windows.Forms.BorderStyle.None : System.Windows.Forms.BorderStyle.FixedSingle);
		this.colorControl.EffectiveTooltip.ForeColor = colorPickerStyles.DropDown.Item.Default.ForeColor;
		this.colorControl.EffectiveTooltip.BackColor = colorPickerStyles.DropDown.Item.Default.BackColor;
		this.colorControl.EffectiveTooltip.BorderColor = colorPickerStyles.DropDown.BorderColor;
		this.colorControl.EffectiveTooltip.BackgroundGradient = BackgroundGradient.None;
	}

	protected override Size GetContentSize()
	{
		// The panel returns the size its ColorPickerPanel needs for the view's current size.
		Size contentSize = this.colorControl.ComputeScrollOrigin();
		// The border allowance is 4 logical pixels with plain borders and 2 otherwise, converted
		// to device units and added to both width and height.
		int num = (base.PlainBorders ? base.LogicalToDeviceUnits(4) : base.LogicalToDeviceUnits(2));
		contentSize.Width += num;
		contentSize.Height += num;
		return contentSize;
	}

	private ColorPickerPanel2 _colorControl;

	Color IColorValue.SelectedColor => Color;
}
