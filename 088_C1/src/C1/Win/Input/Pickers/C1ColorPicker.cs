/*
 * Edits a Color through a text box, up/down spinning, a drop-down color view, and a modal
 * ColorDialog. A format helper stores the color, the display format and the allow flags, and its
 * PropertyChanged event drives the rest: it rewrites the displayed text, raises ColorChanged, and
 * passes flag changes on to the popup view if that view exists. The popup view is created lazily
 * on first use, configured from the current flags, and placed inside the drop-down form; choosing
 * a color there sets Color and closes the drop-down. Typed text is parsed back into Color on
 * validation or Enter, and text that cannot be parsed is replaced by the formatted current color.
 */
namespace C1.Win.Input.Pickers
{
    using System.Drawing;
    using C1.Win.Input.Pickers.Base;
    using C1.Win.Input.Pickers.ColorPicker;
    using C1.Util.Licensing;

    using Styles = C1.Win.Input.Pickers.ColorPicker.Styles;
    using System.ComponentModel;
    using System;
    using C1.Framework;
    using C1.Win.Input.Pickers.Localization;
    using System.Windows.Forms;
    using System.Drawing.Drawing2D;
    using C1.Win.Themes;
    using C1CategoryAttribute = C1.Win.Input.Pickers.Localization.C1CategoryAttribute;
    using C1DescriptionAttribute = C1.Win.Input.Pickers.Localization.C1DescriptionAttribute;

    /// <summary>
    /// Provides an interactive color selection interface with additional visual styles.
    /// </summary>
    [ToolboxItem(true)]
    [ToolboxBitmap(typeof(C1ColorPicker), "C1ColorPicker.png")]
    [C1Description("C1ColorPicker", "Provides an interactive color selection interface with additional visual styles.")]
    [DefaultEvent("ColorChanged")]
    [Designer("C1.Win.Input.Pickers.Design.C1ColorPickerDesigner")]
    [LicenseProvider]
    internal class C1ColorPicker : C1PickerBase, IPickerElement, IPickerControl
    {
        #region Fields

        /// <summary>
        /// Holds the state behind the Color, Format, AllowEmpty, AllowTransparent, AllowSpinLoop
        /// and EmptyColorCaption properties, which only forward to it.
        /// </summary>
        private readonly Internal.ColorFormatHelperBase _formatHelper;
        /// <summary>
        /// Stays null until PopupView is first read, which happens when the drop-down form is
        /// created or opened.
        /// </summary>
        private Internal.C1ColorPickerView _popupView;
        /// <summary>
        /// Re-styled from the current color on each UpdateText and ApplyStyle call.
        /// </summary>
        private readonly Internal.ColorListView _itemsView;

        #endregion

        #region ColorChanged

        /// <summary>
        /// Fires when the <see cref="Color"/> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1ColorPicker.ColorChanged", "Fires when the Color property changes.")]
        public event EventHandler ColorChanged;
        /// <summary>
        /// Raises the <see cref="ColorChanged"/> event.
        /// </summary>
        protected virtual void OnColorChanged(EventArgs e)
        {
            // PropertyChangedEventArgs from the helper is what reaches subscribers here as e.
            if (ColorChanged != null)
            {
                ColorChanged(this, e);
            }
        }
        #endregion ColorChanged

        #region ctor
        /// <summary>
        /// Initializes a new instance of the <see cref="C1ColorPicker"/> class.
        /// </summary>
        public C1ColorPicker()
            : base(new Internal.C1ColorPickerBehavior())
        {
            ProviderInfo3.Validate(typeof(C1ColorPicker), this);

            // Must come before _itemsView.InitStyle, because the Color getter reads the helper.
            this._formatHelper = new Internal.ColorFormatHelper();

            this._itemsView = new Internal.ColorListView();
            this._itemsView.InitStyle(this.Color, this.Styles);
            this.InitilizeView(this._itemsView);

            // The initial text is written before the PropertyChanged subscription, so constructing
            // the control does not raise ColorChanged.
            this.UpdateText();
            this.InitFormatHelper();

            this.ApplyStyle();

            this.DropDownWidth = -1;
        }
        #endregion

        #region Public Properties

        #region Format

        /// <summary>
        /// Gets or sets the color format in which it will be displayed in the text box.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1ColorPicker.Format", "Gets or sets the color format in which it will be displayed in the text box.")]
        [DefaultValue(ColorPicker.ColorFormatType.Default)]
        public ColorPicker.ColorFormatType Format
        {
            get { return this._formatHelper.Format; }
            set { this._formatHelper.Format = value; }
        }
        #endregion Format

        #region AllowTransparent

        /// <summary>
        /// Gets or sets a value indicating whether the transparent color can be selected.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ColorPicker.AllowTransparent", "Gets or sets a value indicating whether the transparent color can be selected.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(true)]
        public bool AllowTransparent
        {
            get { return this._formatHelper.AllowTransparent; }
            set { this._formatHelper.AllowTransparent = value; }
        }
        #endregion AllowTransparent

        #region AllowEmpty

        /// <summary>
        /// Gets or sets a value indicating whether the empty color can be selected.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ColorPicker.AllowEmpty", "Gets or sets a value indicating whether the empty color can be selected.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(false)]
        public bool AllowEmpty
        {
            get { return this._formatHelper.AllowEmpty; }
            set { this._formatHelper.AllowEmpty = value; }
        }
        #endregion AllowEmpty

        #region AllowSpinLoop

        /// <summary>
        /// Determines whether the spinner moves to the first item when it reaches the last, or to the last when it reaches the first.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ColorPicker.AllowSpinLoop", "Determines whether the spinner moves to the first item when it reaches the last, or to the last when it reaches the first.")]
        [DefaultValue(false)]
        public bool AllowSpinLoop
        {
            get { return this._formatHelper.AllowSpinLoop; }
            set { this._formatHelper.AllowSpinLoop = value; }
        }
        #endregion AllowSpinLoop

        #region Color

        /// <summary>
        /// Gets or sets the current color.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1ColorPicker.Color", "Gets or sets the current color.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue(typeof(Color), "Transparent")]
        public Color Color
        {
            get { return this._formatHelper.Color; }
            // Changing the color raises the helper's "Color" notification, which updates the text
            // and raises ColorChanged.
            set { this._formatHelper.Color = value; }
        }
        #endregion Color

        #region EmptyColorCaption

        /// <summary>
        /// Gets or sets a caption for the empty color.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1ColorPicker.EmptyColorCaption", "Gets or sets a caption for the empty color.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(true)]
        [DefaultValue("")]
        public string EmptyColorCaption
        {
            get { return this._formatHelper.EmptyColorCaption; }
            set { this._formatHelper.EmptyColorCaption = value; }
        }
        #endregion EmptyColorCaption

        #region Styles
        /// <summary>
        /// The C1ColorPicker styles.
        /// </summary>
        [C1Category("Appearance")]
        [C1Description("C1ColorPicker.Styles", "The C1ColorPicker styles.")]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public new Styles.ColorPickerStyles Styles
        {
            get
            {
                // Returns null if the current theme object is not a ColorPickerStyles.
                return ThemeProvider.CurrentTheme as Styles.ColorPickerStyles;
            }
            set
            {
                // A different instance has its values copied into the current theme; assigning the
                // theme's own instance does nothing.
                if (object.ReferenceEquals(ThemeProvider.CurrentTheme, value) == false)
                {
                    ThemeProvider.CurrentTheme.Copy(value);
                }
            }
        }
        #endregion

        #region Text
        /// <summary>
        /// Gets or sets the text of the control; setting a text that describes a color changes the current color.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            // Returns the displayed text, which UpdateText keeps equal to the formatted color.
            get { return base.Text; }
            set
            {
                System.Drawing.Color parsedColor;
                // Text that cannot be parsed is ignored and the color stays the same; the
                // displayed text is not changed directly by this setter.
                if (Internal.ColorParser.TryParse(value, out parsedColor))
                {
                    this.Color = parsedColor;
                }
            }
        }
        #endregion

        #region DropDownWidth
        /// <summary>
        /// Gets or sets the width of the drop down.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new int DropDownWidth
        {
            // Redeclared only to hide the property from the property grid and from designer
            // serialization.
            get { return base.DropDownWidth; }
            set { base.DropDownWidth = value; }
        }
        #endregion
        #endregion

        #region Private Properties

        private Internal.ColorPickerViewBase PopupView
        {
            get
            {
                if (this._popupView == null)
                {
                    this._popupView = new Internal.C1ColorPickerView();
                    // The new view starts with the current flag values; later flag changes reach
                    // it through OnFormatHelperPropertyChanged.
                    this._popupView.InitSpinLoop(this.AllowSpinLoop);
                    this._popupView.InitEditMode(this.AllowEmpty);
                    this._popupView.InitTransparent(this.AllowTransparent);
                    // Subscribed once, at creation, so OnPopupViewSelectedIndexChanged may use the
                    // _popupView field directly.
                    this._popupView.OnSelectedIndexChanged += new EventHandler(OnPopupViewSelectedIndexChanged);
                }

                return this._popupView;
            }
        }

        #endregion Private Properties

        #region Private Methods

        private void InitFormatHelper()
        {
            this._formatHelper.PropertyChanged += this.OnFormatHelperPropertyChanged;
        }

        private void UninitFormatHelper()
        {
            this._formatHelper.PropertyChanged -= this.OnFormatHelperPropertyChanged;
        }

        /// <summary>
        /// Sets the current color based on the text in the editor.
        /// </summary>
        private void ValidateEditedText()
        {
            // Passes the displayed text through the overriding Text setter, so parsable text
            // becomes the new Color.
            this.Text = base.Text;
            // Restores the formatted text when the typed text did not parse or was written
            // differently from the format; for example, text that does not parse leaves Color
            // unchanged, so the text is reset to the current color's string.
            if (this._formatHelper.GetString(this.Color) != this.Text)
            {
                this.UpdateText();
            }
        }

        private void UpdateText()
        {
            // Writes base.Text directly to avoid the parsing setter.
            base.Text = this._formatHelper.GetString(this._formatHelper.Color);
            this._itemsView.InitStyle(this.Color, this.Styles);
        }

        private void OnPopupViewSelectedIndexChanged(object sender, EventArgs e)
        {
            // Setting Color notifies through the helper, then the drop-down closes.
            this.Color = this._popupView.SelectedColor;
            this.DroppedDown = false;
        }

        private void OnFormatHelperPropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case "Color":
                    {
                        // The text is updated before ColorChanged is raised, so handlers read the
                        // new text.
                        this.UpdateText();

                        this.OnColorChanged(e);
                        break;
                    }
                case "Format":
                    {
                        this.UpdateText();
                        break;
                    }
                case "AllowEmpty":
                    // Before the popup view exists there is nothing to update; PopupView reads the
                    // current flags when it creates the view.
                    if (this._popupView != null)
                    {
                        this._popupView.InitEditMode(this.AllowEmpty);
                    }
                    break;
                case "AllowSpinLoop":
                    if (this._popupView != null)
                    {
                        this._popupView.InitSpinLoop(this.AllowSpinLoop);
                    }
                    break;
                case "AllowTransparent":
                    if (this._popupView != null)
                    {
                        this._popupView.InitTransparent(this.AllowTransparent);
                    }
                    break;
            }

            // Repaints after every helper notification, including property names not listed above.
            this.Invalidate();
        }
        #endregion Private Methods

        #region Override Protected Methods

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Detaches from the helper; the handler was added once, in the constructor.
                this.UninitFormatHelper();
            }

            base.Dispose(disposing);
        }

        protected override void OnValidated(System.EventArgs e)
        {
            base.OnValidated(e);
            // Leaving the control commits the typed text in the same way as pressing Enter.
            this.ValidateEditedText();
        }

        #region ApplyStyle
        /// <summary>
        /// Applies the edit box style for the control.
        /// </summary>
        protected override void ApplyStyle()
        {
            this._itemsView.InitStyle(this.Color, this.Styles);
            base.ApplyStyle();
        }
        #endregion

        #region OnKeyDown
        /// <summary>
        /// Spins the color with the Up/Down arrow keys and validates the edited text on Enter.
        /// </summary>
        protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
        {
            // Read-only or disabled controls ignore spin and commit keys, but base.OnKeyDown still
            // runs.
            if (!ReadOnly && Enabled)
            {
                // KeyData includes modifiers, so Shift+Up or Ctrl+Enter do not match these cases.
                switch (e.KeyData)
                {
                    case Keys.Up:
                        {
                            this._formatHelper.SpinUp();
                            break;
                        }
                    case Keys.Down:
                        {
                            this._formatHelper.SpinDown();
                            break;
                        }
                    case Keys.Enter:
                        {
                            this.ValidateEditedText();
                            break;
                        }
                }
            }
            base.OnKeyDown(e);
        }
        #endregion

        protected override void OnModalButtonClick(EventArgs e)
        {
            using (ColorDialog colorDialog = new ColorDialog())
            {
                // Transparent opens the dialog on White instead.
                colorDialog.Color = this.Color == System.Drawing.Color.Transparent ? System.Drawing.Color.White : this.Color;

                DialogResult dialogResult = colorDialog.ShowDialog(this);

                // Cancelling the dialog leaves Color unchanged; the using block disposes the
                // dialog in either case.
                if (dialogResult == DialogResult.OK)
                {
                    this.Color = colorDialog.Color;
                }
            }
        }

        protected override void OnDropDownOpened(EventArgs e)
        {
            base.OnDropDownOpened(e);
            // Runs after the base open and DropDownOpened event, and moves the view's selection to
            // the current color.
            this.PopupView.SelectedColor = this.Color;
        }

        protected override IDropDownForm CreateDropDownForm()
        {
            // Reading PopupView here creates and configures the view if it does not exist yet.
            return new Internal.ColorPickerDropDownForm(this) { Control = (Control)this.PopupView };
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Creates the new instance of System.Windows.Forms.AccessibleObject for the control.
        /// </summary>
        /// <returns>A new instance of System.Windows.Forms.Control.ControlAccessibleObject.</returns>
        protected override System.Windows.Forms.AccessibleObject CreateAccessibilityInstance()
        {
            return new Internal.AccessibleObjectEx(this);
        }

        public override void SpinUp()
        {
            // Same effect as the Up arrow key, but without the ReadOnly and Enabled checks made in
            // OnKeyDown.
            this._formatHelper.SpinUp();
        }

        public override void SpinDown()
        {
            this._formatHelper.SpinDown();
        }

        #endregion
    }
}
