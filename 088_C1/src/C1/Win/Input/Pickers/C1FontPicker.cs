/*
 * Lets the user pick a font family name by typing, by the up/down keys or spin buttons, from a
 * drop-down list form, or through a modal FontDialog, and every route hands the name to a property
 * helper that owns the selection. The helper's PropertyChanged event brings the editor text back
 * in line and raises SelectedFontFamilyChanged. A static installed-font list is shared by every
 * instance and caches item data by item font size and then by DPI, for the drop-down list and for
 * autocomplete. A name the list does not know is kept only when InvalidFontFamily allows it, and
 * the editor then shows DisplayedText or the raw name. The change handlers are attached in the
 * constructor and detached in Dispose.
 */
using C1.Framework;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Pickers.Base;
using C1.Win.Input.Pickers.FontPicker;
using C1.Win.Input.Pickers.FontPicker.Styles;
using C1.Win.Input.Pickers.Localization;
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;
namespace C1.Win.Input.Pickers
{
    /// <summary>
    /// Provides a drop-down list for selection font family name with additional visual styles.
    /// </summary>
    [C1Description("C1FontPicker", "Provides a drop-down list for selection font family name with additional visual styles.")]
    [ToolboxBitmap(typeof(C1FontPicker), "C1FontPicker.png")]
    [LicenseProvider()]
    [ToolboxItem(true)]
    [DefaultEvent("SelectedFontFamilyChanged")]
    [Designer("C1.Win.Input.Pickers.Design.C1FontPickerDesigner")]
    internal class C1FontPicker : C1PickerBase, IStyleChanged, ISupportUpdate
    {
        /// <summary>
        /// Shared by all pickers. Its _Data cache is keyed first by item font size and then by DPI,
        /// and the ItemFontSize setter and OnDpiChangedAfterParent add the entries that are
        /// missing.
        /// </summary>
        private static readonly InstalledFontList InstalledFontList = new InstalledFontList();

        private readonly FontPickerView view;
        private readonly FontPickerPropertyHelper _propertyHelper;
        /// <summary>
        /// Created on first use by the FontPickerForm property, so it stays null until something
        /// reads that property.
        /// </summary>
        private FontPickerForm dropDownForm;
        private int _dropDownWidth;
        /// <summary>
        /// Stays true until DropDownWidth is given a positive value that differs from Width.
        /// Nothing in this class sets it back to true.
        /// </summary>
        private bool _isDropDownWidthDefault = true;
        private float _itemFontSize = Pression.DefaultItemFontSize;
        /// <summary>
        /// Raw name from the last SelectedFontFamily assignment, kept even when the helper rejects
        /// it. It is returned at design time for an invalid name and is the last fallback for the
        /// editor text.
        /// </summary>
        private string _validSelectedFontFamily = string.Empty;

        /// <summary>
        /// Occurs when the SelectedFontFamily property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1FontPicker.SelectedFontFamilyChanged", "Fires when the SelectedFontFamily property changes.")]
        public event EventHandler SelectedFontFamilyChanged;

        /// <summary>
        /// Raises the SelectedFontFamilyChanged event.
        /// </summary>
        /// <param name="e">The event data.</param>
        protected virtual void OnSelectedFontFamilyChanged(EventArgs e)
        {
            SelectedFontFamilyChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Initializes a new instance of the C1FontPicker control.
        /// </summary>
        public C1FontPicker()
            : base(new FontPickerWrapper())
        {
            // Runs before any instance state is built.
            C1.Util.Licensing.ProviderInfo3.Validate(typeof(C1FontPicker), this);

            // Order matters: InvalidFontFamily must exist before colorChanged subscribes to its
            // PropertyChanged and before updateMaskedEditBoxText reads its DisplayedText.
            _propertyHelper = new FontPickerProprtyHelperImpl(InstalledFontList);
            view = new FontPickerView();

            InvalidFontFamily = new InvalidFontFamily(this);
            InitilizeView(view);

            updateMaskedEditBoxText();
            colorChanged();
            ApplyStyle();
        }

        #region properties

        /// <summary>
        /// Gets or sets the currently selected font.
        /// </summary>
        [C1Description("C1FontPicker.SelectedFontFamily", "Currently selected font family name.")]
        [C1Category("Data")]
        [DefaultValue("")]
        [TypeConverter(typeof(SelectedFontFamilyConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        public string SelectedFontFamily
        {
            get
            {
                // A valid name comes from the helper. An invalid one comes from the stored raw
                // value in design mode, and from InvalidFontFamily at run time.
                if (_propertyHelper.IsValidFontFamily)
                    return _propertyHelper.SelectedFontFamily;
                if (DesignMode)
                    return InvalidFontFamilyDesign;
                return InvalidFontFamily.SelectedFontFamily;
            }
            set
            {
                // Stored before the helper sees the value, so the raw text survives even if the
                // helper treats it as invalid.
                InvalidFontFamilyDesign = value;
                _propertyHelper.SelectedFontFamily = value;
            }
        }

        /// <summary>
        /// Gets or sets the C1FontPicker styles.
        /// </summary>
        [C1Description("C1FontPicker.Styles", "The C1FontPicker styles.")]
        [C1Category("Appearance")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FontPickerStyles Styles
        {
            get
            {
                // The 'as' cast yields null when the current theme is not a FontPickerStyles.
                return ThemeProvider.CurrentTheme as FontPickerStyles;
            }
            set
            {
                if (ThemeProvider.CurrentTheme != value)
                {
                    // Copies the incoming values into the existing theme object instead of
                    // replacing that object.
                    ThemeProvider.CurrentTheme.Copy(value);
                }
            }
        }

        /// <summary>
        /// Gets or sets the em-size of the font used for C1FontPicker DropDownForm items .
        /// </summary>
        [C1Description("C1FontPicker.ItemFontSize", "The em-size of the font used for C1FontPicker DropDownForm items.")]
        [C1Category("Appearance")]
        [DefaultValue(12f)]
        public float ItemFontSize
        {
            get
            {
                return _itemFontSize;
            }
            set
            {
                // Rounded to Pression.DecimalPlaces places before any check. A result below 1 is
                // ignored silently; for example, 0.4 rounds to at most 0.4 and leaves the size
                // unchanged.
                float newValue = (float)Math.Round(value, Pression.DecimalPlaces);
                if (newValue < 1f)
                    return;
                if (newValue != _itemFontSize)
                {
                    _itemFontSize = newValue;
                    // Makes sure the cache has an entry for this size and the current DPI before
                    // it is read below. There are two checks because either the size key or the
                    // DPI key inside it may be missing.
                    if (!InstalledFontList._Data.ContainsKey(_itemFontSize)) //if _data doesn't contain key
                        InstalledFontList.EvaluateString(_itemFontSize, DeviceDpi);
                    else if (!InstalledFontList._Data[_itemFontSize].ContainsKey(DeviceDpi)) //if key doesn't contain key Dpi
                        InstalledFontList.EvaluateString(_itemFontSize, DeviceDpi);
                    // Only an existing form is refilled here; a form created later is filled by
                    // OnDropDownOpening when the size or DPI does not match.
                    if (dropDownForm != null)
                    {
                        dropDownForm.FillData(InstalledFontList._Data[_itemFontSize][DeviceDpi].Item1, InstalledFontList._Data[_itemFontSize][DeviceDpi].Item2);
                        dropDownForm.FontSize = _itemFontSize;
                    }
                }
            }
        }

        /// <summary>
        /// Gives internal code access to the property helper under this name.
        /// </summary>
        internal FontPickerPropertyHelper FontPickerWrapper { get { return _propertyHelper; } }

        private string InvalidFontFamilyDesign
        {
            get { return _validSelectedFontFamily; }
            set { _validSelectedFontFamily = value; }
        }

        /// <summary>
        /// Gets or sets a value that determines whether the user can set an incorrect string as <see cref="C1FontPicker.SelectedFontFamily"/> or not and provides additional settings for processing incorrect input.
        /// </summary>
        [C1Description("C1FontPicker.InvalidFontFamily", "A value that determines whether the user can set an incorrect string as SelectedFontFamily or not and provides additional settings for processing incorrect input.")]
        [C1Category("Behavior")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [RefreshProperties(RefreshProperties.Repaint)]
        public InvalidFontFamily InvalidFontFamily { get; set; }

        /// <summary>
        /// Gets a value indicating whether the InvalidFontFamily property should be serialized.
        /// </summary>
        /// <returns>true if the property should be serialized; else, false.</returns>
        protected bool ShouldSerializeInvalidFontFamily()
        {
            return InvalidFontFamily.ShouldSerialize();
        }

        /// <summary>
        /// Resets the value of InvalidFontFamily property to default.
        /// </summary>
        protected void ResetInvalidFontFamily()
        {
            InvalidFontFamily.Reset();
        }

        /// <summary>
        /// Does nothing unless invalid names are allowed and the current selection is invalid. An
        /// empty DisplayedText makes the editor fall back to the raw name, and a SelectedFontFamily
        /// notification raises the public event.
        /// </summary>
        private void invalidFontFamily_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (!InvalidFontFamily.AllowInvalidFontFamily || _propertyHelper.IsValidFontFamily)
                return;
            switch (e.PropertyName)
            {
                case nameof(InvalidFontFamily.AllowInvalidFontFamily):
                    break;
                case nameof(InvalidFontFamily.DisplayedText):
                    if (!string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
                        base.Text = InvalidFontFamily.DisplayedText;
                    else
                        base.Text = InvalidFontFamilyDesign;
                    break;
                case nameof(SelectedFontFamily):
                    OnSelectedFontFamilyChanged(e);
                    break;
                default:
                    break;
            }
        }

        #endregion properties

        /// <summary>
        /// The form is built once, so FormWasClosed is subscribed once, and the InCloseMethod flag
        /// starts out false.
        /// </summary>
        internal FontPickerForm FontPickerForm
        {
            get
            {
                if (dropDownForm == null)
                {
                    dropDownForm = new FontPickerForm(InstalledFontList);
                    dropDownForm.FormWasClosed += new EventHandler(OnDropDownListClosed);
                    dropDownForm.InCloseMethod = false;
                }
                return dropDownForm;
            }
        }

        /// <summary>
        /// Sends the list's choice through the SelectedFontFamily setter so it gets the same
        /// handling as typed input. DroppedDown follows InCloseMethod, and the flag is then cleared
        /// for the next close.
        /// </summary>
        private void OnDropDownListClosed(object sender, EventArgs e)
        {
            SelectedFontFamily = dropDownForm.SelectedFontFamily;
            DroppedDown = dropDownForm.InCloseMethod;
            dropDownForm.InCloseMethod = false;
        }

        private void colorChanged()
        {
            // Subscribes to both PropertyChanged sources. removecolorChanged undoes exactly these
            // two subscriptions.
            _propertyHelper.PropertyChanged += new PropertyChangedEventHandler(OnFontPickerWrapperPropertyChanged);
            InvalidFontFamily.PropertyChanged += new PropertyChangedEventHandler(invalidFontFamily_PropertyChanged);
        }

        private void removecolorChanged()
        {
            _propertyHelper.PropertyChanged -= new PropertyChangedEventHandler(OnFontPickerWrapperPropertyChanged);
            InvalidFontFamily.PropertyChanged -= new PropertyChangedEventHandler(invalidFontFamily_PropertyChanged);
        }

        /// <summary>
        /// Any helper property change repaints the control, but only a SelectedFontFamily change
        /// also rewrites the editor text and raises SelectedFontFamilyChanged.
        /// </summary>
        private void OnFontPickerWrapperPropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (e.PropertyName == nameof(SelectedFontFamily))
            {
                updateMaskedEditBoxText();
                OnSelectedFontFamilyChanged(e);
            }
            Invalidate();
        }

        private void OnExecuteMaskedEditBoxChanges()
        {
            // Passes the current editor contents through the overridden Text setter, which commits
            // a known name, or an unknown one when allowed.
            Text = base.Text;
            // If the editor still differs from what the current state would display, the text goes
            // to the helper and the editor is rewritten from the resulting state. Otherwise
            // rejected input would be left on screen.
            if (IsTextChange)
            {
                _propertyHelper.SelectedFontFamily = Text;
                updateMaskedEditBoxText();
            }
        }

        /// <summary>
        /// Compares the editor with the text updateMaskedEditBoxText would show, using the same
        /// three-step priority.
        /// </summary>
        private bool IsTextChange
        {
            get
            {
                if (_propertyHelper.IsValidFontFamily)
                    return Text != _propertyHelper.SelectedFontFamily;
                if (!string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
                    return Text != InvalidFontFamily.DisplayedText;
                return Text != InvalidFontFamilyDesign;
            }
        }

        /// <summary>
        /// Priority is the valid helper name, then a non-empty DisplayedText, then the raw stored
        /// name. It writes base.Text so the overridden Text setter's checks are bypassed.
        /// </summary>
        private void updateMaskedEditBoxText()
        {
            if (_propertyHelper.IsValidFontFamily)
            {
                base.Text = _propertyHelper.SelectedFontFamily;
                return;
            }
            if (!string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
            {
                base.Text = InvalidFontFamily.DisplayedText;
                return;
            }
            base.Text = InvalidFontFamilyDesign;
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/ApplyStyle/*' />
        protected override void ApplyStyle()
        {
            base.ApplyStyle();
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/InitilizeView/*' />
        protected override void InitilizeView(IDropDownControlViewBase view)
        {
            base.InitilizeView(view);
            // Autocomplete suggestions come from the shared installed-font list, not from the
            // default sources.
            autoCompleteHelper.AutoCompleteSource = AutoCompleteSource.CustomSource;
            autoCompleteHelper.AutoCompleteCustomSource = InstalledFontList.FontAutoCompleteCollection;
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/OnDropDownOpened/*' />
        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            // With an invalid selection the list opens with an empty selected name, so no
            // installed family is preset.
            if (_propertyHelper.IsValidFontFamily)
                FontPickerForm.SelectedFontFamily = SelectedFontFamily;
            else
                FontPickerForm.SelectedFontFamily = string.Empty;
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/OnDropDownOpening/*' />
        protected override void OnDropDownOpening(CancelEventArgs e)
        {
            base.OnDropDownOpening(e);
            // The non-short-circuit '|' evaluates both comparisons. The list is refilled from the
            // cache only when the form's item size or DPI no longer match the control's.
            if (ItemFontSize != dropDownForm.FontSize | DeviceDpi != dropDownForm.DeviceDpi)
            {
                dropDownForm.FontSize = ItemFontSize;
                dropDownForm.DeviceDpi = DeviceDpi;
                dropDownForm.FillData(InstalledFontList._Data[ItemFontSize][DeviceDpi].Item1, InstalledFontList._Data[ItemFontSize][DeviceDpi].Item2);
            }
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/OnDpiChangedAfterParent/*' />
        protected override void OnDpiChangedAfterParent(EventArgs e)
        {
            // Adds a cache entry for the new DPI at the current item size before base handling, so
            // later reads by the ItemFontSize setter and OnDropDownOpening find it.
            if (!InstalledFontList._Data[ItemFontSize].ContainsKey(DeviceDpi))
                InstalledFontList.EvaluateString(ItemFontSize, DeviceDpi);
            base.OnDpiChangedAfterParent(e);
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/OnModalButtonClick/*' />
        protected override void OnModalButtonClick(EventArgs e)
        {
            // The using block disposes the dialog. The current family is preset at
            // Pression.DefaultItemFontSize, and on OK only the family name is kept, so the chosen
            // size and style are dropped.
            using (FontDialog dialog = new FontDialog())
            {
                dialog.ShowEffects = false;
                if (!string.IsNullOrEmpty(SelectedFontFamily))
                {
                    dialog.Font = new Font(SelectedFontFamily, Pression.DefaultItemFontSize);
                }
                if (dialog.ShowDialog(this) == DialogResult.OK)
                {
                    SelectedFontFamily = dialog.Font.FontFamily.Name;
                }
            }
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/OnUpDownButtonClick/*' />
        protected override void OnUpDownButtonClick(UpDownButtonClickEventArgs e)
        {
            base.OnUpDownButtonClick(e);
            // When base code has handled the click, no spin happens. A positive Delta spins up,
            // and zero or a negative one spins down.
            if (e.Handled)
                return;
            if (e.Delta > 0)
                SpinUp();
            else
                SpinDown();
        }

        /// <summary>
        /// Decreases the font family name.
        /// </summary>
        public override void SpinDown()
        {
            // SpinDown maps to the helper's SpinNext and SpinUp to SpinLast, the same pairing the
            // Down and Up keys use in OnKeyDown.
            _propertyHelper.SpinNext();
        }

        /// <summary>
        /// Increases the font family name.
        /// </summary>
        public override void SpinUp()
        {
            _propertyHelper.SpinLast();
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/DropDownWidth/*' />
        public override int DropDownWidth
        {
            get
            {
                // While the flag is set, the width follows the control's current Width. For
                // example, setting 300 on a 200-wide control fixes it at 300, while setting 0
                // stores Width and keeps the default flag.
                if (_isDropDownWidthDefault)
                    return Width;
                return _dropDownWidth;
            }
            set
            {
                _dropDownWidth = (value > 0) ? value : Width;
                if (!_dropDownWidth.Equals(Width))
                    _isDropDownWidthDefault = false;
            }
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/CreateDropDownForm/*' />
        protected override IDropDownForm CreateDropDownForm()
        {
            // Wraps the lazily created FontPickerForm, so reading the property here also creates
            // that form.
            return new FontPickerWrapperForm(this)
            {
                Control = FontPickerForm,
            };
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/OnKeyDown/*' />
        protected override void OnKeyDown(KeyEventArgs e)
        {
            // When read-only or disabled, keys go only to base handling, with no spinning or
            // committing.
            if (ReadOnly || !Enabled)
            {
                base.OnKeyDown(e);
                return;
            }
            switch (e.KeyData)
            {
                case Keys.Down:
                    _propertyHelper.SpinNext();
                    break;
                case Keys.Up:
                    _propertyHelper.SpinLast();
                    break;
                // Enter commits the typed text, and Escape discards it by redisplaying the text
                // for the current state. Base handling still runs afterwards for every key.
                case Keys.Enter:
                    OnExecuteMaskedEditBoxChanges();
                    break;
                case Keys.Escape:
                    updateMaskedEditBoxText();
                    break;
                default:
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/OnValidated/*' />
        protected override void OnValidated(EventArgs e)
        {
            base.OnValidated(e);
            // Leaving the control commits typed text the same way Enter does.
            OnExecuteMaskedEditBoxChanges();
        }

        /// <include file='doc/C1FontPicker.xml' path='doc/IsEditorValid/*' />
        protected override bool IsEditorValid
        {
            get
            {
                // Fails only in ErrorMessage mode, when the helper finds no index for the editor
                // text and invalid names are not allowed. It then shows a warning box; every other
                // case is valid.
                if (ValidationBehavior == ValidationBehavior.ErrorMessage &&
                              _propertyHelper.IndexSelectedFamily(base.Text) < 0 && !InvalidFontFamily.AllowInvalidFontFamily)
                {
                    string text = Strings.Errors.ParsingError;
                    string caption = Strings.ExceptionMessages.ValidatonErrorCaption;
                    MessageBox.Show(text, caption, MessageBoxButtons.OK, MessageBoxIcon.Warning);
                    return false;
                }
                return true;
            }
        }

        /// <summary>
        /// Creates a new accessibility instance for the C1FontPicker control.
        /// </summary>
        /// <returns>A new accessibility instance for the C1FontPicker control.</returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new C1FontPickerControlAccessibility(this);
        }

        #region IDisposable

        /// <summary>
        /// Releases the unmanaged resources used by the C1FontPicker control and optionally releases the managed resource.
        /// </summary>
        /// <param name="disposing">true to dispose both managed and unmanaged resources; false to dispose only unmanaged resources.</param>
        protected override void Dispose(bool disposing)
        {
            // Handlers are detached only on a managed dispose, matching the subscriptions made in
            // colorChanged.
            if (disposing)
                removecolorChanged();
            base.Dispose(disposing);
        }

        #endregion IDisposable
        #region C1PickerBase properties overrides

        /// <summary>
        /// Gets or sets the text to be displayed in the C1DropDownControl editor.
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
                // A name in the installed list updates both the editor and the selection. An
                // unknown name is ignored when not allowed, leaving the editor as it was; when
                // allowed it becomes the selection and the editor shows DisplayedText if that is
                // set.
                if (InstalledFontList.FontCollection.IndexOf(value) > -1)
                {
                    base.Text = SelectedFontFamily = value;
                    return;
                }
                if (!InvalidFontFamily.AllowInvalidFontFamily)
                    return;
                SelectedFontFamily = value;
                if (string.IsNullOrEmpty(InvalidFontFamily.DisplayedText))
                    base.Text = value;
                else
                    base.Text = InvalidFontFamily.DisplayedText;
            }
        }

        /// <summary>
        /// Gets or sets the font of the text displayed by the control.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public override Font Font { get { return base.Font; } set { base.Font = value; } }

        #endregion C1PickerBase properties overrides

        /// <summary>
        /// Gives the property grid a drop-down of installed family names. Because the values are
        /// not exclusive, any other string can still be typed.
        /// </summary>
        internal class SelectedFontFamilyConverter : StringConverter
        {
            public override bool GetStandardValuesSupported(ITypeDescriptorContext context)
            {
                return true;
            }

            public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                return false;
            }

            public override StandardValuesCollection GetStandardValues(ITypeDescriptorContext context)
            {
                return InstalledFontList.FontStandardValues;
            }
        }
    }
}
