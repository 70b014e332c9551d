using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Input.Pickers.Base;
using C1.Win.Input.Pickers.ColorPicker;
using C1.Win.Input.Pickers.ColorPicker.Styles;
using C1.Win.Input.Pickers.Localization;

/// <summary>
/// The colour picker control, the counterpart of FontPickerControl: a text box showing the colour (formatted by
/// ColorPickerModel) with a swatch icon (ColorPickerEditorView), Up/Down stepping through the named and system
/// colours, a colour dialog button and a drop-down of colour lists (ColorPickerDropDownForm over ColorPickerPanel2).
/// Written from its parts and its caller (ColorPickerAccessibleObject names it; no file created the model, view,
/// theme provider or drop-down form); its public members are those of C1ColorPicker.cs, another version over helpers
/// that no part declares.
/// </summary>
[LicenseProvider]
[ToolboxItem(true)]
[C1Description("C1ColorPicker", "Provides an interactive color selection interface with additional visual styles.")]
[DefaultEvent("ColorChanged")]
internal class ColorPickerControl : C1PickerBase, IColorPickerOptions2
{
	private readonly ColorPickerModel _model;
	private readonly ColorPickerEditorView _view;
	private ColorPickerPanel2 _popup;
	private Padding _imagePadding;
	private Color _imageTransparentColor = Color.Empty;

	[C1Category("Property Changed")]
	[C1Description("C1ColorPicker.ColorChanged", "Fires when the Color property changes.")]
	public event EventHandler ColorChanged;

	protected virtual void OnColorChanged(EventArgs e)
	{
		ColorChanged?.Invoke(this, e);
	}

	public ColorPickerControl()
		: base(new ColorPickerThemeProvider())
	{
		ProviderInfo2.RequestLicense(typeof(ColorPickerControl), this);

		_model = new ColorPickerModel();
		_view = new ColorPickerEditorView();
		InitilizeView(_view);
		// The first text is set before the model is watched, so construction raises no ColorChanged.
		UpdateText();
		_model.PropertyChanged += OnModelPropertyChanged;
		ApplyStyle();
		DropDownWidth = -1;
	}

	[C1Category("Appearance")]
	[C1Description("C1ColorPicker.Format", "Gets or sets the color format in which it will be displayed in the text box.")]
	[DefaultValue(ColorFormatType.Default)]
	public ColorFormatType Format
	{
		get { return _model.Format; }
		set { _model.Format = value; }
	}

	[C1Category("Behavior")]
	[C1Description("C1ColorPicker.AllowTransparent", "Gets or sets a value indicating whether the transparent color can be selected.")]
	[DefaultValue(true)]
	public bool AllowTransparent
	{
		get { return _model.AllowTransparent; }
		set { _model.AllowTransparent = value; }
	}

	[C1Category("Behavior")]
	[C1Description("C1ColorPicker.AllowEmpty", "Gets or sets a value indicating whether the empty color can be selected.")]
	[DefaultValue(false)]
	public bool AllowEmpty
	{
		get { return _model.AllowEmpty; }
		set { _model.AllowEmpty = value; }
	}

	[C1Category("Behavior")]
	[C1Description("C1ColorPicker.AllowSpinLoop", "Determines whether the spinner moves to the first item when it reaches the last, or to the last when it reaches the first.")]
	[DefaultValue(false)]
	public bool AllowSpinLoop
	{
		get { return _model.AllowSpinLoop; }
		set { _model.AllowSpinLoop = value; }
	}

	[C1Category("Data")]
	[C1Description("C1ColorPicker.Color", "Gets or sets the current color.")]
	public Color Color
	{
		get { return _model.Color; }
		set { _model.Color = value; }
	}

	[C1Category("Behavior")]
	[C1Description("C1ColorPicker.EmptyColorCaption", "Gets or sets a caption for the empty color.")]
	[DefaultValue("")]
	public string EmptyColorCaption
	{
		get { return _model.EmptyColorCaption; }
		set { _model.EmptyColorCaption = value; }
	}

	[C1Category("Appearance")]
	[C1Description("C1ColorPicker.Styles", "The C1ColorPicker styles.")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public ColorPickerStyles Styles
	{
		get { return ThemeProvider.CurrentTheme as ColorPickerStyles; }
		set
		{
			if (ThemeProvider.CurrentTheme != value)
			{
				ThemeProvider.CurrentTheme.Copy(value);
			}
		}
	}

	/// <summary>
	/// Setting a text that describes an allowed colour changes the colour; any other text changes nothing.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override string Text
	{
		get { return base.Text; }
		set
		{
			Color? color = _model.ParseColor(value);
			if (color.HasValue)
			{
				Color = color.Value;
			}
		}
	}

	/// <summary>
	/// The drop-down's colour lists, created on first use with the current Allow flags.
	/// </summary>
	/// <summary>
	/// Space around the image shown in the control (Image, ImageList): the shown icon's padding.
	/// </summary>
	[C1Category("Appearance")]
	[DefaultValue(typeof(Padding), "0, 0, 0, 0")]
	public Padding ImagePadding
	{
		get { return _imagePadding; }
		set
		{
			_imagePadding = value;
			UpdateIcon();
		}
	}

	/// <summary>
	/// The colour drawn transparent in the image shown in the control; Empty draws the image as it is.
	/// </summary>
	[C1Category("Appearance")]
	[DefaultValue(typeof(Color), "Empty")]
	public Color ImageTransparentColor
	{
		get { return _imageTransparentColor; }
		set
		{
			_imageTransparentColor = value;
			UpdateIcon();
		}
	}

	/// <summary>
	/// Shows a copy of the icon with ImagePadding and, for an image, ImageTransparentColor applied; the icon the
	/// image settings hold is left as it is.
	/// </summary>
	protected override void UpdateIcon()
	{
		base.UpdateIcon();
		C1Icon icon = _view?.Icon;
		if (IsDisposed || icon == null || (_imagePadding == Padding.Empty && _imageTransparentColor.IsEmpty))
		{
			return;
		}
		C1Icon shown = (C1Icon)icon.Clone();
		shown.Padding = new Thickness(_imagePadding.Left, _imagePadding.Top, _imagePadding.Right, _imagePadding.Bottom);
		C1BitmapIcon bitmapIcon = shown as C1BitmapIcon;
		if (bitmapIcon != null && bitmapIcon.Source != null && !_imageTransparentColor.IsEmpty)
		{
			Bitmap transparent = new Bitmap(bitmapIcon.Source);
			transparent.MakeTransparent(_imageTransparentColor);
			bitmapIcon.Source = transparent;
		}
		_view.Icon = shown;
	}

	private ColorPickerPanel2 PopupPanel
	{
		get
		{
			if (_popup == null)
			{
				_popup = new ColorPickerPanel2();
				_popup.SetVisibility(AllowEmpty);
				_popup.SetEnabledState(AllowTransparent);
				_popup.SetHighlighted(AllowSpinLoop);
				_popup.SelectedColorChanged += OnPopupColorChanged;
			}
			return _popup;
		}
	}

	private void UpdateText()
	{
		base.Text = _model.FormatColor(_model.Color);
		_view.ApplyIconColor(Color, Styles);
	}

	/// <summary>
	/// Typed text that names no allowed colour is replaced by the current colour's text.
	/// </summary>
	private void ValidateEditedText()
	{
		Text = base.Text;
		if (_model.FormatColor(Color) != base.Text)
		{
			UpdateText();
		}
	}

	private void OnPopupColorChanged(object sender, EventArgs e)
	{
		Color = _popup.Color;
		DroppedDown = false;
	}

	private void OnModelPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		switch (e.PropertyName)
		{
			case "Color":
				UpdateText();
				OnColorChanged(e);
				break;
			case "Format":
				UpdateText();
				break;
			case "AllowEmpty":
				_popup?.SetVisibility(AllowEmpty);
				break;
			case "AllowTransparent":
				_popup?.SetEnabledState(AllowTransparent);
				break;
			case "AllowSpinLoop":
				_popup?.SetHighlighted(AllowSpinLoop);
				break;
		}
		Invalidate();
	}

	protected override void ApplyStyle()
	{
		_view.ApplyIconColor(Color, Styles);
		base.ApplyStyle();
	}

	protected override void OnKeyDown(KeyEventArgs e)
	{
		if (!ReadOnly && Enabled)
		{
			switch (e.KeyData)
			{
				case Keys.Up:
					SpinUp();
					break;
				case Keys.Down:
					SpinDown();
					break;
				case Keys.Enter:
					ValidateEditedText();
					break;
			}
		}
		base.OnKeyDown(e);
	}

	protected override void OnValidated(EventArgs e)
	{
		base.OnValidated(e);
		ValidateEditedText();
	}

	protected override void OnModalButtonClick(EventArgs e)
	{
		using (ColorDialog colorDialog = new ColorDialog())
		{
			// ColorDialog has no alpha, so Transparent starts as White.
			colorDialog.Color = Color == Color.Transparent ? Color.White : Color;
			if (colorDialog.ShowDialog(this) == DialogResult.OK)
			{
				Color = colorDialog.Color;
			}
		}
	}

	protected override void OnDropDownOpened(EventArgs e)
	{
		base.OnDropDownOpened(e);
		PopupPanel.Color = Color;
	}

	protected override IDropDownForm CreateDropDownForm()
	{
		return new ColorPickerDropDownForm(this) { Control = PopupPanel };
	}

	protected override AccessibleObject CreateAccessibilityInstance()
	{
		return new ColorPickerAccessibleObject(this);
	}

	/// <summary>
	/// Steps to the previous named or system colour (the Up key).
	/// </summary>
	public override void SpinUp()
	{
		_model.ClearColor();
	}

	/// <summary>
	/// Steps to the next named or system colour (the Down key).
	/// </summary>
	public override void SpinDown()
	{
		_model.ResetColor();
	}

	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			_model.PropertyChanged -= OnModelPropertyChanged;
			if (_popup != null)
			{
				_popup.SelectedColorChanged -= OnPopupColorChanged;
			}
		}
		base.Dispose(disposing);
	}
}
