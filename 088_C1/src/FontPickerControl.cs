using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Licensing;
using C1.Win.Input;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Pickers.Base;
using C1.Win.Input.Styles;
using C1.Win.Input.Pickers.FontPicker.Styles;
using C1.Win.Input.Pickers.FontPicker;
using C1.Win.Input.Pickers.Localization;
using C1.Win.Input.Pickers;

/// <summary>
/// Provides a drop-down list for selection font family name with additional visual styles.
/// </summary>
[LicenseProvider]
[ToolboxItem(true)]
[ToolboxBitmap(typeof(FontPickerControl), "C1FontPicker.png")]
[C1Description("C1FontPicker", "Provides a drop-down list for selection font family name with additional visual styles.")]
[DefaultEvent("SelectedFontFamilyChanged")]
[Designer("C1.Win.Input.Pickers.Design.C1FontPickerDesigner")]
internal class FontPickerControl : C1PickerBase, IFontPicker, ISpinnableText
{
	#region Private fields.
	private readonly IFontFamilyPicker _pm;
	/// <summary>
	/// Static, so every picker in the process shares one catalog of names and sized preview
	/// entries. Entries built for one size and DPI are reused by all instances.
	/// </summary>
	private static readonly FontCatalog _fm = new FontCatalog();
	/// <summary>
	/// Null until FontListControl is first read, which creates it.
	/// </summary>
	private FontFamilyDropDownView _fpForm;
	private readonly FontPickerView _view;
	/// <summary>
	/// While true, DropDownWidth follows Width. Only the DropDownWidth setter changes it, and
	/// nothing here sets it back to true.
	/// </summary>
	private bool _autoDropDownWidth = true;
	private int _dropDownWidth;
	private float _itemFontSize = PickerDefaults.DefaultFontScale;
	#endregion end of private fields.

	#region Events.
	/// <summary>
	/// Fires when the <see cref="SelectedFontFamily"/> property changes.
	/// </summary>
	[C1Category("Property Changed")]
	[C1Description("C1FontPicker.SelectedFontFamilyChanged", "Fires when the SelectedFontFamily property changes.")]
	public event EventHandler SelectedFontFamilyChanged;

	/// <summary>
	/// Raises the <see cref="SelectedFontFamilyChanged" /> event.
	/// </summary>
	/// <param name="e">An <see cref="T:System.EventArgs" /> that contains the event data.</param>
	protected virtual void OnSelectedFontFamilyChanged(EventArgs e)
	{
		SelectedFontFamilyChanged?.Invoke(this, e);
	}
	#endregion end of Events.

	#region constructor

	/// <summary>
	/// Initializes a new instance of the <see cref="FontPickerControl"/> class with default settings.
	/// </summary>
	public FontPickerControl()
		: base(new FontPickerThemeProvider())
	{
		ProviderInfo2.RequestLicense(typeof(FontPickerControl), this);

		_pm = new FontPickerModel(_fm);
		_view = new FontPickerView();
		// InvalidFontFamily reads PickerCore from this control, so _pm must be assigned before
		// this line.
		InvalidFontFamily = new InvalidFontFamily(this);
		InitilizeView(_view);
		// RefreshText reads InvalidFontFamily, so it must run after it is created.
		RefreshText();
		// Subscribe attaches to both _pm and InvalidFontFamily, so both must exist first.
		Subscribe();
		ApplyStyle();
	}

	#endregion end of ctor
	#region Public Properties.
	/// <summary>
	/// Gets or sets the currently selected font family name.
	/// </summary>
	[C1Category("Data")]
	[C1Description("C1FontPicker.SelectedFontFamily", "Currently selected font family name.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[MergableProperty(true)]
	[DefaultValue("")]
	[TypeConverter(typeof(FontFamilyConverter))]
	public string SelectedFontFamily
	{
		get
		{
			if (_pm.IsValidFontFamily)
			{
				return _pm.SelectedFontFamily;
			}
			// For an invalid name the designer gets the raw string last assigned, so it keeps what
			// was typed. At run time the fallback family is returned instead.
			return DesignMode ? M_SelectedFontFamilyDesignTime : InvalidFontFamily.SelectedFontFamily;
		}
		set
		{
			// The raw value is stored before the model sees it, so it survives even if the model
			// treats it as invalid.
			M_SelectedFontFamilyDesignTime = value;
			_pm.SelectedFontFamily = value;
		}
	}

	/// <summary>
	/// Gets or sets the <see cref="FontPickerControl"/> styles.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1FontPicker.Styles", "The C1FontPicker styles.")]
	[TypeConverter(typeof(ExpandableObjectConverter))]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public FontPickerStyles Styles
	{
		get
		{
			// Null when the current theme is not a FontPickerStyles.
			return ThemeProvider.CurrentTheme as FontPickerStyles;
		}
		set
		{
			if (ThemeProvider.CurrentTheme != value)
			{
				// The existing theme object is kept and Copy is called on it, rather than
				// assigning value.
				ThemeProvider.CurrentTheme.Copy(value);
			}
		}
	}

	/// <summary>
	/// Gets or sets the em-size(type size in points) of the font used for <see cref="FontPickerControl"/> DropDownForm items.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1FontPicker.ItemFontSize", "The em-size of the font used for C1FontPicker DropDownForm items.")]
	[DefaultValue(12f)]
	public float ItemFontSize
	{
		get { return _itemFontSize; }
		set
		{
			// Rounded before the checks, so values differing only past the rounding digits count
			// as equal and share one catalog key.
			var fontSize = (float)Math.Round(value, PickerDefaults.ColumnCount);
			// Sizes under 1 after rounding are ignored, and the previous size stays.
			if (fontSize < 1f)
			{
				return;
			}
			if (fontSize == _itemFontSize)
			{
				return;
			}
			_itemFontSize = fontSize;
			// Catalog entries are keyed by size, then by DPI. Both levels are checked so entries
			// are built only when missing.
			if (!_fm.SizedFontEntries.ContainsKey(_itemFontSize))
			{
				_fm.EnsureSizedFontEntries(_itemFontSize, DeviceDpi);
			}
			else if (!_fm.SizedFontEntries[_itemFontSize].ContainsKey(DeviceDpi))
			{
				_fm.EnsureSizedFontEntries(_itemFontSize, DeviceDpi);
			}

			// Before the drop-down exists there is nothing to update. Items are loaded when it
			// opens.
			if (_fpForm != null)
			{
				_fpForm.SetItems(
					_fm.SizedFontEntries[_itemFontSize][DeviceDpi].Item1,
					_fm.SizedFontEntries[_itemFontSize][DeviceDpi].Item2);
				// Records the size the items were built for. OnDropDownOpening compares it with
				// ItemFontSize to skip rebuilding.
				_fpForm.ItemCollection = _itemFontSize;
			}
		}
	}

	#endregion end of Public Properties

	#region Internal Properties.

	/// <summary>
	/// Returns manager for work with properties.
	/// </summary>
	internal IFontFamilyPicker PickerCore
	{
		get { return _pm; }
	}

	/// <summary>
	/// Raw last value given to SelectedFontFamily, valid or not. Empty until first set.
	/// </summary>
	private string M_SelectedFontFamilyDesignTime { get; set; } = string.Empty;

	#endregion end of Internal Properties

	#region InvalidFontFamily.

	/// <summary>
	/// A value that determines whether the user can set an incorrect string as a <see cref="SelectedFontFamily"/> or not
	/// and provides additional settings for processing incorrect input.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1FontPicker.InvalidFontFamily", "A value that determines whether the user can set an incorrect string as SelectedFontFamily or not and provides additional settings for processing incorrect input.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	[RefreshProperties(RefreshProperties.Repaint)]
	public InvalidFontFamily InvalidFontFamily { get; set; }

	/// <summary>
	/// Determines whether the <see cref="InvalidFontFamily"/> property should be persisted.
	/// </summary>
	/// <returns>
	/// <c>true</c> if the property value should be persisted; otherwise, <c>false</c>.
	/// </returns>
	protected bool ShouldSerializeInvalidFontFamily()
	{
		// The whole object is persisted if any of its visible properties differs from its default.
		return InvalidFontFamily.ShouldSerializeAnyValue();
	}

	/// <summary>
	/// Resets the <see cref="InvalidFontFamily"/> property.
	/// </summary>
	protected void ResetInvalidFontFamily()
	{
		InvalidFontFamily.Reset();
	}

	private void OnInvalidFontSelectionPropertyChanged(object sender, PropertyChangedEventArgs e)
	{
		// Setting changes matter here only while invalid names are allowed and the current name is
		// invalid.
		if (!InvalidFontFamily.AllowInvalidFontFamily || _pm.IsValidFontFamily)
		{
			return;
		}

		switch (e.PropertyName)
		{
			// Toggling the flag itself needs no text update or event here.
			case nameof(InvalidFontFamily.AllowInvalidFontFamily):
				return;

			case nameof(InvalidFontFamily.DisplayedText):
				// An empty DisplayedText falls back to showing the raw string that was set.
				if (!string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
				{
					base.Text = InvalidFontFamily.DisplayedText;
					return;
				}

				base.Text = M_SelectedFontFamilyDesignTime;
				return;

			// A new fallback family changes what the SelectedFontFamily getter returns, so
			// subscribers are told.
			case nameof(InvalidFontFamily.SelectedFontFamily):
				break;

			default:
				return;
		}
		OnSelectedFontFamilyChanged(new PropertyChangedEventArgs(nameof(SelectedFontFamily)));
	}

	#endregion end of InvalidFontFamily

	#region DropDownForm.

	internal IFontPickerView FontListControl
	{
		get
		{
			if (_fpForm == null)
			{
				_fpForm = new FontFamilyDropDownView(_fm);
				_fpForm.FontFamilyChanged += OnFontPickerFormSelectedTextChanged;
				// Starts false, so a pick made without keyboard navigation closes the drop-down.
				_fpForm.KeyboardNavigating = false;
			}
			return _fpForm;
		}
	}

	private void OnFontPickerFormSelectedTextChanged(object sender, EventArgs e)
	{
		SelectedFontFamily = _fpForm.Label;
		// The drop-down stays open only while the list reports KeyboardNavigating. The flag is
		// then cleared so the next change starts from false.
		DroppedDown = _fpForm.KeyboardNavigating;
		_fpForm.KeyboardNavigating = false;
	}

	#endregion end of DropDownForm

	#region Subscribe-Unsubscribe events.

	/// <summary>
	/// Subsribes to properties changes.
	/// </summary>
	private void Subscribe()
	{
		PickerCore.PropertyChanged += OnManagerPropertyChanged;
		InvalidFontFamily.PropertyChanged += OnInvalidFontSelectionPropertyChanged;
	}

	/// <summary>
	/// Unsubsribes from properties changes.
	/// </summary>
	private void UnSubscribe()
	{
		PickerCore.PropertyChanged -= OnManagerPropertyChanged;
		InvalidFontFamily.PropertyChanged -= OnInvalidFontSelectionPropertyChanged;
	}

	/// <summary>
	/// Performs property change.
	/// </summary>
	/// <param name="sender">Property <see cref="IFontFamilyPicker"/></param>
	/// <param name="args">Property arguments <see cref="PropertyChangedEventArgs"/></param>
	private void OnManagerPropertyChanged(object sender, PropertyChangedEventArgs args)
	{
		// Only a selection change refreshes the text and raises the public event. Other model
		// properties just repaint.
		if (args.PropertyName == "SelectedFontFamily")
		{
			RefreshText();
			OnSelectedFontFamilyChanged(args);
		}
		Invalidate();
	}

	#endregion end of Subscribe-Unsubscribe events

	#region Virtual functions.

	/// <summary>
	/// Applies the text entered by the user as the selected font family.
	/// </summary>
	private void TryChangeText()
	{
		// Passes the edited text through the Text setter. A known name, or an invalid one while
		// allowed, is applied there. Anything else is left as typed.
		Text = base.Text;
		// Text that the setter rejected still differs here. It is handed to the model, and
		// RefreshText then shows whatever the model now holds.
		if (IsTextChanged)
		{
			_pm.SelectedFontFamily = Text;
			RefreshText();
		}
	}

	/// <summary>
	/// Gets value indicathing whether the Control.Text is changed by the users or not.
	/// </summary>
	private bool IsTextChanged
	{
		get
		{
			// These comparisons mirror the branches of RefreshText and must stay in step with
			// them.
			if (_pm.IsValidFontFamily)
			{
				return Text != _pm.SelectedFontFamily;
			}

			if (!string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
			{
				return Text != InvalidFontFamily.DisplayedText;
			}

			return Text != M_SelectedFontFamilyDesignTime;
		}
	}

	/// <summary>
	/// Forces control to display selected font or text that is set as
	/// the displayed value for an incorrect input.
	/// </summary>
	private void RefreshText()
	{
		// Writes base.Text, skipping the Text override and its assignment to SelectedFontFamily.
		if (_pm.IsValidFontFamily)
		{
			base.Text = _pm.SelectedFontFamily;
		}
		else if (!string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
		{
			base.Text = InvalidFontFamily.DisplayedText;
		}
		else
		{
			base.Text = M_SelectedFontFamilyDesignTime;
		}
	}

	/// <summary>
	/// Applies styles to the control.
	/// </summary>
	protected override void ApplyStyle()
	{
		base.ApplyStyle();
	}

	/// <summary>
	/// Initializes the view and sets up auto-completion of font family names.
	/// </summary>
	/// <param name="view"></param>
	protected override void InitilizeView(IDropDownControlViewBase view)
	{
		base.InitilizeView(view);
		// CustomSource is needed for AutoCompleteCustomSource to be used. The names come from the
		// shared catalog.
		HostedTextBox.AutoCompleteSource = AutoCompleteSource.CustomSource;
		HostedTextBox.AutoCompleteCustomSource = _fm.AutoCompleteNames;
	}

	/// <summary>
	/// Raises the <see cref="C1PickerBase.OnDropDownOpened"/> event.
	/// </summary>
	/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
	protected override void OnDropDownOpened(EventArgs e)
	{
		base.OnDropDownOpened(e);
		// An invalid name highlights nothing, because SelectedFontFamily would return the fallback
		// family here.
		FontListControl.Label = _pm.IsValidFontFamily
			? SelectedFontFamily
			: string.Empty;
	}

	/// <summary>
	/// Raises the drop-down opening event and updates the drop-down items for the current font size and DPI.
	/// </summary>
	/// <param name="e">An <see cref="System.ComponentModel.CancelEventArgs"/> that contains the event data.</param>
	protected override void OnDropDownOpening(CancelEventArgs e)
	{
		base.OnDropDownOpening(e);
		// Items are rebuilt only when size or DPI differ from those last used. The lookup has no
		// existence check; the ItemFontSize setter and OnDpiChangedAfterParent are where entries
		// get built.
		if (ItemFontSize != _fpForm.ItemCollection || DeviceDpi != _fpForm.Dpi)
		{
			_fpForm.ItemCollection = ItemFontSize;
			_fpForm.Dpi = DeviceDpi;
			_fpForm.SetItems(
				_fm.SizedFontEntries[ItemFontSize][DeviceDpi].Item1,
				_fm.SizedFontEntries[ItemFontSize][DeviceDpi].Item2);
		}
	}

	/// <summary>
	/// Ensures that the font entries for the current <see cref="FontPickerControl.ItemFontSize"/> exist for the new DPI.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnDpiChangedAfterParent(EventArgs e)
	{
		// Entries for the new DPI are built before the base handler runs. Assumes the current size
		// already has an entry.
		if(!_fm.SizedFontEntries[ItemFontSize].ContainsKey(DeviceDpi))
			_fm.EnsureSizedFontEntries(ItemFontSize, DeviceDpi);
		base.OnDpiChangedAfterParent(e);
	}

	/// <summary>
	/// Shows the font dialog and applies the selected font family.
	/// </summary>
	/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
	protected override void OnModalButtonClick(EventArgs e)
	{
		using (var dialog = new FontDialog())
		{
			// Only the family name is read back, so the effects options are hidden.
			dialog.ShowEffects = false;
			// With no selection, the dialog opens on its own default font.
			if (!string.IsNullOrEmpty(SelectedFontFamily))
			{
				dialog.Font = new Font(SelectedFontFamily, PickerDefaults.DefaultFontScale);
			}
			if (dialog.ShowDialog(this) == DialogResult.OK)
			{
				// Only the family name is kept. Size and style chosen in the dialog are discarded.
				SelectedFontFamily = dialog.Font.FontFamily.Name;
			}
		}
	}

	/// <summary>
	/// Raises the <see cref="C1PickerBase.OnUpDownButtonClick"/> event.
	/// </summary>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	protected override void OnUpDownButtonClick(UpDownButtonClickEventArgs e)
	{
		base.OnUpDownButtonClick(e);
		// The base handler may mark the click handled, which skips stepping.
		if (e.Handled) return;
		// A positive delta steps up. Zero or negative steps down.
		if (e.Delta > 0)
			SpinUp();
		else
			SpinDown();
	}

	#endregion end of Virtual constructions

	#region Public functions.

	/// <summary>
	/// Changes the <see cref="FontPickerControl.SelectedFontFamily"/> to the previous value.
	/// </summary>
	public override void SpinDown()
	{
		_pm.RefreshFonts();
	}

	/// <summary>
	/// Changes the <see cref="FontPickerControl.SelectedFontFamily"/> to the next value.
	/// </summary>
	public override void SpinUp()
	{
		_pm.ResetFonts();
	}

	/// <summary>
	/// Gets or sets the width of the drop-down portion of the combo box.
	/// </summary>
	public override int DropDownWidth
	{
		get
		{
			return _autoDropDownWidth ? Width : _dropDownWidth;
		}
		set
		{
			// Zero or negative falls back to Width. A width equal to Width leaves auto mode
			// unchanged.
			_dropDownWidth = value > 0 ? value : Width;
			if (!_dropDownWidth.Equals(Width))
			{
				_autoDropDownWidth = false;
			}
		}
	}

	#endregion end of Public functions.

	#region Protected functions.

	/// <summary>
	/// Creates and configures the form to provide host behavior for drop-down portion of the font picker.
	/// </summary>
	protected override IDropDownForm CreateDropDownForm()
	{
		// Reading FontListControl creates the list on first use, so _fpForm exists from here on.
		return new FontFamilyDropDownForm(this) { Control = (Control)FontListControl };
	}

	/// <summary>
	/// Raises the <see cref="FontPickerControl.OnKeyDown(KeyEventArgs)">OnKeyDown</see> event.
	/// </summary>
	/// <param name="e">An <see cref="System.Windows.Forms.KeyEventArgs">KeyEventArgs</see> that contains the event data.</param>
	protected override void OnKeyDown(KeyEventArgs e)
	{
		// Read-only or disabled controls skip this handling but still reach base.
		if (!ReadOnly && Enabled)
		{
			switch (e.KeyData)
			{
				case Keys.Up:
					// Up and Down make the same model calls as SpinUp and SpinDown.
					_pm.ResetFonts();
					break;
				case Keys.Down:
					_pm.RefreshFonts();
					break;
				case Keys.Enter:
					TryChangeText();
					break;
				case Keys.Escape:
					// Escape drops the edit by redisplaying the current selection.
					RefreshText();
					break;
			}
		}
		base.OnKeyDown(e);
	}

	/// <summary>
	/// Raises the <see cref="Control.Validated"/> event.
	/// </summary>
	/// <param name="e">An <see cref="System.EventArgs"/> that contains the event data.</param>
	protected override void OnValidated(EventArgs e)
	{
		base.OnValidated(e);
		// Leaving the control commits typed text the same way Enter does.
		TryChangeText();
	}

	/// <summary>
	/// Gets a value indicating whether editor's data is valid based on the selected behavior.
	/// </summary>
	protected override bool IsEditorValid
	{
		get
		{
			// Fails only with ErrorMessage behavior, an unknown name and invalid names disallowed.
			// Each read in that state shows a modal warning.
			if (ValidationBehavior == ValidationBehavior.ErrorMessage && _pm.FindFontFamily(Text) < 0 &&
				!InvalidFontFamily.AllowInvalidFontFamily)
			{
				var caption = Strings.Errors.ParsingError;
				var message = Strings.ExceptionMessages.ValidatonErrorCaption;
				MessageBox.Show(caption, message, MessageBoxButtons.OK, MessageBoxIcon.Warning);
				return false;
			}
			return true;
		}
	}

	/// <summary>
	/// Returns an instance of <see cref="T:System.Windows.Forms.AccessibleObject" /> assosiated with the "ControlType.ComboBox" type.
	/// </summary>
	protected override AccessibleObject CreateAccessibilityInstance()
	{
		return new FontPickerAccessibleObject(this);
	}

	/// <summary>
	/// Releases all resources used by the control.
	/// </summary>
	/// <param name="disposing">true to release both managed and unmanaged resources;
	/// false to release only unmanaged resources.</param>
	protected override void Dispose(bool disposing)
	{
		if (disposing)
		{
			// Detaches from the model and settings so they no longer hold this control.
			UnSubscribe();
		}
		base.Dispose(disposing);
	}

	#endregion end of Protected functions.

	#region Hidden properties.
	/// <summary>
	/// Gets or sets the text associated with this control.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override string Text
	{
		get
		{
			return base.Text;
		}
		set
		{
			// Exact match against the catalog list. Unknown names are dropped silently unless
			// invalid names are allowed.
			if (_fm.FontNames.IndexOf(value) > -1)
			{
				base.Text = SelectedFontFamily = value;
			}
			else if (InvalidFontFamily.AllowInvalidFontFamily)
			{
				SelectedFontFamily = value;
				// An empty DisplayedText shows the raw name instead.
				if (string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
					base.Text = value;
				else
					base.Text = InvalidFontFamily.DisplayedText;
			}
		}
	}

	/// <summary>
	/// Gets or sets the font of the text displayed by the control.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public override Font Font
	{
		get { return base.Font; }
		set { base.Font = value; }
	}
	#endregion end of Hidden properties.

	/// <summary>
	/// The FontFamilyConverter is a TypeConverter containing the StandardValues collection.
	/// It is used at design-time for the SelectedFontFamily properties.
	/// </summary>
	internal class FontFamilyConverter : StringConverter
	{
		/// <summary>Determines whether this object supports a standard set of values that can
		/// be picked from a list.
		/// </summary>
		/// <param name="context">The <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.
		/// </param>
		/// <returns>
		/// true if this object supports a standard set of values that can be picked from a list
		/// </returns>
		public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
		{
			return true;
		}

		/// <summary>Determines whether the collection of standard values returned from
		/// the <see cref="M:System.ComponentModel.TypeConverter.GetStandardValues" /> method is an exclusive
		/// list of possible values.
		/// </summary>
		/// <param name="context">The <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.
		/// </param>
		/// <returns>
		/// false because the collection of standard values is not an exclusive list of possible values
		/// </returns>
		public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
		{
			return false;
		}

		/// <summary>Returns a collection of standard values for the data type this
		/// <see cref="T:System.ComponentModel.TypeConverter" /> is designed for when provided with a format context.
		/// </summary>
		/// <param name="context">The <see cref="T:System.ComponentModel.ITypeDescriptorContext" />
		/// that provides a format context.
		/// </param>
		/// <returns>
		/// A <see cref="T:System.ComponentModel.TypeConverter.StandardValuesCollection" /> that
		/// holds a standard set of valid values, or null if the data type does not support a
		/// standard set of values.
		/// </returns>
		public override TypeConverter.StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
		{
			// The list comes from the shared catalog. It is non-exclusive, so the designer also
			// accepts names not in it.
			return _fm.StandardValues;
		}
	}
}
