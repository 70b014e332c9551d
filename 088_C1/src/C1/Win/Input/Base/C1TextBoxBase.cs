using C1.Framework;
using C1.Win.Input.Base.Views;
using C1.Win.Input.Formating;
using C1.Win.Input.Localization;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Validation;
using C1.Win.Themes;
using C1.Win.C1Themes;
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Windows.Forms;
using System.Windows.Forms.VisualStyles;
using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

namespace C1.Win.Input.Base
{
    /// <summary>
    /// C1TextBoxBase is a base class for derived controls which display editable text.
    /// </summary>
    [ToolboxItem(false)]
    internal abstract partial class C1TextBoxBase : C1InputHost, IInputEditor2, ITextBoxInput, ITextBoxBase,
        IPatternProvider, IPatternSource, ICultureProvider, IInputValidator, IMaskFormatter, IEditorHost
    {
        private ITextBoxBaseView _textBoxView;
        private IEditorCore _textBoxLogic;
        private readonly IconHolder2 _imgInfo;
        private UiaControl _uiaControl;

        #region Constructor
        /// <summary>
        /// Initializes a new C1TextBoxBase.
        /// </summary>
        protected C1TextBoxBase(BaseThemeProvider themeProvider) : base(themeProvider)
        {
            // AutoSize starts on, and the Multiline setter later switches it. GrowAndShrink lets
            // the control both grow and shrink to its preferred size.
            AutoSize = true;
            SetAutoSizeMode(AutoSizeMode.GrowAndShrink);

            // The icon holder exists before SetView, but its IconChanged handler writes to the
            // view. An icon change before SetView would therefore throw.
            _imgInfo = new IconHolder2();
            _imgInfo.Invalidated += _imgInfo_Changed;
            _imgInfo.IconChanged += _imgInfo_IconChanged;

            // ResizeRedraw repaints the whole control on every resize, not only the newly exposed
            // area.
            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            ResizeRedraw = true;

            // Binding changes go straight to the editor logic, so a binding added before SetView
            // would throw.
            DataBindings.CollectionChanged += new CollectionChangeEventHandler(DataBindings_CollectionChanged);

            // Each helper gets this control as owner, and its events are raised again through the
            // On* methods. Subscribers therefore always see this control as sender, not the
            // helper.
            PrenvoZoation = new PrenvoZoation(this);
            PrenvoZoation.Validating += new EventHandler<PrenvoZoationEventArgs>(PrenvoZoation_Validating);
            PrenvoZoation.Validated += new EventHandler<PrenvoZoationEventArgs>(PrenvoZoation_Validated);
            ErrorInfo = new ErrorInfo(this);
            PostValidation = new PostValidation(this);
            PostValidation.Validating += new EventHandler<PostValidationEventArgs>(PostValidation_Validating);
            PostValidation.Validated += new EventHandler<PostValidationEventArgs>(PostValidation_Validated);
            ParseInfo = new ParseInfo(this);
            ParseInfo.Parsing += new EventHandler<ParseEventArgs>(ParseInfo_Parsing);
            ParseInfo.Parsed += new EventHandler<ParseEventArgs>(ParseInfo_Parsed);
            // DisplayFormat and EditFormat feed the same Formatting and FormatError events of this
            // control.
            DisplayFormat = new FormatInfo(this, FormatTarget.ForDisplay);
            DisplayFormat.FormatError += new EventHandler<FormatErrorEventArgs>(DisplayFormat_FormatError);
            DisplayFormat.Formatting += new EventHandler<FormatEventArgs>(DisplayFormat_Formatting);
            EditFormat = new FormatInfo(this, FormatTarget.ForEdit);
            EditFormat.FormatError += new EventHandler<FormatErrorEventArgs>(EditFormat_FormatError);
            EditFormat.Formatting += new EventHandler<FormatEventArgs>(EditFormat_Formatting);
        }


        #endregion

        #region Methods

        /// <summary>
        /// Swaps in a new view and wires this control to it, disposing the previous view first.
        /// Every member that reads _textBoxView or _textBoxLogic throws until this has run once, so
        /// a derived constructor must call it before any of them is used.
        /// </summary>
        internal void SetView(ITextBoxBaseView textBoxView)
        {
            (_textBoxView as IDisposable)?.Dispose();

            _textBoxView = textBoxView;
            Element = _textBoxView.GetElement();

            // HostedControl has to be assigned before the next line, because HostedTextBox is read
            // back from HostedControl. The view's text box must be a TextBox that also implements
            // IEditorCore; otherwise _textBoxLogic is null and AttachHost throws.
            this.HostedControl = _textBoxView.GetTextBox();
            _textBoxLogic = HostedTextBox as IEditorCore;
            // The logic gets this control as its host and reports back through the IEditorHost
            // members.
            _textBoxLogic.AttachHost(this);
            // Button clicks from the view are raised again as this control's events, with this
            // control as sender.
            _textBoxView.UpDownButtonClick += _textBoxView_UpDownButtonClick;
            _textBoxView.ModalButtonClick += _textBoxView_ModalButtonClick;
            _textBoxView.CustomButtonClick += _textBoxView_CustomButtonClick;
            _textBoxView.DropDownButtonClick += _textBoxView_DropDownButtonClick;
        }

        /// <summary>
        /// Base runs first so that HostedTextBox already returns the new control when the handlers
        /// are attached. The control passed in must be a TextBox, or HostedTextBox is null and the
        /// subscriptions throw.
        /// </summary>
        protected override void SetHostedControl(Control control)
        {
            base.SetHostedControl(control);

            // These pass the hosted TextBox's change notices on as this control's events.
            // ModifiedChanged therefore follows the TextBox, while Modified itself is read from
            // the editor logic.
            HostedTextBox.AcceptsTabChanged += TextBoxCore_AcceptsTabChanged;
            HostedTextBox.ModifiedChanged += TextBoxCore_ModifiedChanged;
            HostedTextBox.MultilineChanged += TextBoxCore_MultilineChanged;
            HostedTextBox.ReadOnlyChanged += TextBoxCore_ReadOnlyChanged;
            HostedTextBox.TextAlignChanged += TextBoxCore_TextAlignChanged;
        }

        /// <summary>
        /// Releases all resources used by the <see cref="C1TextBoxBase"/>.
        /// </summary>
        /// <param name="disposing">True for Dispose, false for Finalize.</param>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose call returns here, so the icon holder and the view are not disposed
            // twice.
            if (this.IsDisposed)
                return;

            // Managed members are released only on an explicit Dispose, never from the finalizer.
            if (disposing)
            {
                _imgInfo.Dispose();
                (_textBoxView as IDisposable)?.Dispose();
            }

            base.Dispose(disposing);
        }

        protected override void DisposeHostedControl()
        {
            // Handlers are detached only while the hosted box is still alive. They are detached
            // before base.DisposeHostedControl, so no change event reaches this control during
            // teardown.
            if (HostedTextBox != null && !HostedTextBox.IsDisposed)
            {
                HostedTextBox.AcceptsTabChanged -= TextBoxCore_AcceptsTabChanged;
                HostedTextBox.ModifiedChanged -= TextBoxCore_ModifiedChanged;
                HostedTextBox.MultilineChanged -= TextBoxCore_MultilineChanged;
                HostedTextBox.ReadOnlyChanged -= TextBoxCore_ReadOnlyChanged;
                HostedTextBox.TextAlignChanged -= TextBoxCore_TextAlignChanged;
            }
            base.DisposeHostedControl();
        }

        #endregion

        #region Events handling

        /// <summary>
        /// Formatting from both the edit and the display format ends here, and the sender passed on
        /// is this control, not the FormatInfo that raised it.
        /// </summary>
        void EditFormat_Formatting(object sender, FormatEventArgs e)
        {
            OnFormatting(e);
        }

        void EditFormat_FormatError(object sender, FormatErrorEventArgs e)
        {
            OnFormatError(e);
        }

        void DisplayFormat_Formatting(object sender, FormatEventArgs e)
        {
            OnFormatting(e);
        }

        void DisplayFormat_FormatError(object sender, FormatErrorEventArgs e)
        {
            OnFormatError(e);
        }

        void _textBoxView_DropDownButtonClick(object sender, EventArgs e)
        {
            OnDropDownButtonClick(e);
        }

        void _textBoxView_CustomButtonClick(object sender, EventArgs e)
        {
            OnCustomButtonClick(e);
        }

        void _textBoxView_ModalButtonClick(object sender, EventArgs e)
        {
            OnModalButtonClick(e);
        }

        void _textBoxView_UpDownButtonClick(object sender, UpDownButtonClickEventArgs e)
        {
            OnUpDownButtonClick(e);
        }

        /// <summary>
        /// Keeps the view's icon in step with the holder. The view must already exist when this
        /// fires.
        /// </summary>
        void _imgInfo_IconChanged(object sender, IconHolder e)
        {
            _textBoxView.Icon = e.Icon;
        }

        /// <summary>
        /// Any invalidation reported by the icon holder repaints the whole control.
        /// </summary>
        void _imgInfo_Changed(object sender, EventArgs e)
        {
            Invalidate();
        }

        void ParseInfo_Parsed(object sender, ParseEventArgs e)
        {
            OnParsed(e);
        }

        void ParseInfo_Parsing(object sender, ParseEventArgs e)
        {
            OnParsing(e);
        }

        void PostValidation_Validated(object sender, PostValidationEventArgs e)
        {
            OnPostValidated(e);
        }

        void PostValidation_Validating(object sender, PostValidationEventArgs e)
        {
            OnPostValidating(e);
        }

        void PrenvoZoation_Validating(object sender, PrenvoZoationEventArgs e)
        {
            OnPrenvoZoating(e);
        }

        void PrenvoZoation_Validated(object sender, PrenvoZoationEventArgs e)
        {
            OnPrenvoZoated(e);
        }

        /// <summary>
        /// The add, remove or refresh notice is passed to the logic unchanged.
        /// </summary>
        void DataBindings_CollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            _textBoxLogic.UpdateDataBinding(e);
        }

        void TextBoxCore_TextAlignChanged(object sender, EventArgs e)
        {
            OnTextAlignChanged(e);
        }

        void TextBoxCore_ReadOnlyChanged(object sender, EventArgs e)
        {
            OnReadOnlyChanged(e);
        }

        void TextBoxCore_MultilineChanged(object sender, EventArgs e)
        {
            OnMultilineChanged(e);
        }

        void TextBoxCore_ModifiedChanged(object sender, EventArgs e)
        {
            OnModifiedChanged(e);
        }

        void TextBoxCore_AcceptsTabChanged(object sender, EventArgs e)
        {
            OnAcceptsTabChanged(e);
        }
        #endregion

        #region ISupportInitialize

        /// <summary>
        /// Design-time initialization brackets go straight to the logic, so SetView must have run
        /// before them.
        /// </summary>
        protected override void BeginInit()
        {
            _textBoxLogic.BeginInit();
        }

        protected override void EndInit()
        {
            _textBoxLogic.EndInit();
        }
        #endregion

        #region Text specific properties and methods

        /// <summary>
        /// Indicates how text is aligned in a C1TextBox control. 
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.TextAlign", "Indicates how text is aligned in a C1TextBox control."),
        DefaultValue(HorizontalAlignment.Left),
        ]
        public HorizontalAlignment TextAlign
        {
            get
            {
                // TextAlign is kept by the view, not read from the hosted TextBox, while
                // TextAlignChanged is relayed from the TextBox.
                return _textBoxView.HorizontalAlignment;
            }
            set
            {
                _textBoxView.HorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Indicates which scroll bars should appear in a C1TextBox control.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.ScrollBars", "Indicates which scroll bars should appear in a C1TextBox control."),
        DefaultValue(ScrollBars.None)
        ]
        public ScrollBars ScrollBars
        {
            get
            {
                // From here on, most members pass straight through to the hosted TextBox and keep
                // its defaults and rules. For example, PasswordChar masks only a single-line box,
                // and MaxLength defaults to 32767.
                return HostedTextBox.ScrollBars;
            }
            set
            {
                HostedTextBox.ScrollBars = value;
            }
        }

        /// <summary>
        /// The character used to mask characters of a password in a single-line C1TextBox control.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.PasswordChar", "The character used to mask characters of a password in a single-line C1TextBox control."),
        DefaultValue('\0'),
        ]
        public char PasswordChar
        {
            get
            {
                return HostedTextBox.PasswordChar;
            }
            set
            {
                HostedTextBox.PasswordChar = value;
            }
        }

        /// <summary>
        /// Indicates whether the C1TextBox control modifies the case of characters as they are typed.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.CharacterCasing", "Indicates whether the C1TextBox control modifies the case of characters as they are typed."),
        DefaultValue(CharacterCasing.Normal),
        ]
        public CharacterCasing CharacterCasing
        {
            get
            {
                return HostedTextBox.CharacterCasing;
            }
            set
            {
                HostedTextBox.CharacterCasing = value;
            }
        }

        /// <summary>
        /// A custom StringCollection to use when the AutoCompleteSource property is set to CustomSource.
        /// </summary>
        [
        C1Description("C1TextBox.AutoCompleteCustomSource", "A custom StringCollection to use when the AutoCompleteSource property is set to CustomSource."),
        Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(UITypeEditor)),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public virtual AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return HostedTextBox.AutoCompleteCustomSource;
            }
            set
            {
                HostedTextBox.AutoCompleteCustomSource = value;
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeAutoCompleteCustomSource()
        {
            // Serialized only when the hosted collection exists and has entries, so an empty
            // collection is left out of designer code.
            return AutoCompleteCustomSource != null && AutoCompleteCustomSource.Count > 0;
        }

        /// <exclude/>
        protected void ResetAutoCompleteCustomSource()
        {
            // Cleared in place rather than replaced, so the hosted TextBox keeps the same
            // collection instance.
            if (AutoCompleteCustomSource != null)
                AutoCompleteCustomSource.Clear();
        }

        /// <summary>
        /// Specifyes the source of complete strings used for automatic completion.
        /// </summary>
        [
        C1Description("C1TextBox.AutoCompleteSource", "Specifyes the source of complete strings used for automatic completion."),
        DefaultValue(AutoCompleteSource.None)
        ]
        public virtual AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return HostedTextBox.AutoCompleteSource;
            }
            set
            {
                HostedTextBox.AutoCompleteSource = value;
            }
        }

        /// <summary>
        /// An option that controls how automatic completion works for the C1TextBox.
        /// </summary>
        [
        C1Description("C1TextBox.AutoCompleteMode", "An option that controls how automatic completion works for the C1TextBox."),
        DefaultValue(AutoCompleteMode.None)
        ]
        public virtual AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return HostedTextBox.AutoCompleteMode;
            }
            set
            {
                HostedTextBox.AutoCompleteMode = value;
            }
        }

        /// <summary>
        ///  Indicates whether the text in the C1TextBox control should appear as the default password character.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.UseSystemPasswordChar", "Indicates whether the text in the C1TextBox control should appear as the default password character."),
        DefaultValue(false)
        ]
        public bool UseSystemPasswordChar
        {
            get
            {
                return HostedTextBox.UseSystemPasswordChar;
            }
            set
            {
                HostedTextBox.UseSystemPasswordChar = value;
            }
        }

        /// <summary>
        /// Indicates whether pressing ENTER in a multiline C1TextBox control creates a new line of text in the control
        ///  or activates the default button for the form.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.AcceptsReturn", "Indicates whether pressing ENTER in a multiline C1TextBox control creates a new line of text in the control or activates the default button for the form."),
        DefaultValue(false),
        ]
        public bool AcceptsReturn
        {
            get
            {
                return HostedTextBox.AcceptsReturn;
            }
            set
            {
                HostedTextBox.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// Occurs when the value of the TextAlign property changes.
        /// </summary>
        [C1Category("Property Changed"), C1Description("C1TextBox.TextAlignChanged", "Occurs when the value of the TextAlign property changes.")]
        public event System.EventHandler TextAlignChanged;
        /// <summary>Raises the TextAlignChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnTextAlignChanged(EventArgs e)
        {
            if (TextAlignChanged != null)
                TextAlignChanged(this, e);
        }
        /// <summary>
        /// Replaces any current selection in the text box with the contents of the Clipboard.
        /// </summary>
        /// <param name="text">
        /// The text string to be inserted and the current selection will be replaced or
        ///  at the insertion point when no text is selected.
        /// </param>
        public void Paste(string text)
        {
            HostedTextBox.Paste(text);
        }

        /// <summary>
        /// The text associated with this control.
        /// </summary>
        [
        C1Category("Appearance"),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        C1Description("C1ButtonBase.Text", "The text associated with this control.")
        ]
        public override string Text
        {
            get
            {
                // Text is the raw string in the hosted box, while Value is the typed result. Text
                // is hidden from serialization, so designer code stores Value rather than the
                // displayed string.
                return HostedTextBox.Text;
            }
            set
            {
                HostedTextBox.Text = value;
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeText()
        {
            // Text is serialized exactly when Value is, and resetting Text resets Value to DBNull.
            return ShouldSerializeValue();
        }

        /// <exclude/>
        protected void ResetText()
        {
            ResetValue();
        }

        /// <summary>
        /// Indicates whether the defined shortcuts are enabled.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.ShortcutsEnabled", "Indicates whether the defined shortcuts are enabled."),
        DefaultValue(true)
        ]
        public bool ShortcutsEnabled
        {
            get
            {
                return HostedTextBox.ShortcutsEnabled;
            }
            set
            {
                HostedTextBox.ShortcutsEnabled = value;
            }
        }

        /// <summary>
        /// Indicates whether pressing the TAB key in a multiline text box control types a TAB character
        /// in the control instead of moving the focus to the next control in the tab order.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.AcceptsTab", "Indicates whether pressing the TAB key in a multiline text box control types a TAB character in the control instead of moving the focus to the next control in the tab order."),
        DefaultValue(false),
        ]
        public bool AcceptsTab
        {
            get
            {
                return HostedTextBox.AcceptsTab;
            }
            set
            {
                HostedTextBox.AcceptsTab = value;
            }
        }

        /// <summary>
        /// Indicates whether the user can undo the previous operation in a text box control.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanUndo
        {
            get
            {
                return HostedTextBox.CanUndo;
            }
        }

        /// <summary>
        /// Indicates whether the selected text in the text box control remains highlighted when the
        /// control loses focus.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.HideSelection", "Indicates whether the selected text in the text box control remains highlighted when the control loses focus."),
        DefaultValue(true)
        ]
        public bool HideSelection
        {
            get
            {
                return HostedTextBox.HideSelection;
            }
            set
            {
                HostedTextBox.HideSelection = value;
            }
        }

        /// <summary>
        /// The lines of text in a text box control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.Lines", "The lines of text in a text box control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Editor("System.Windows.Forms.Design.StringArrayEditor, System.Design.Core", typeof(UITypeEditor))
        ]
        public string[] Lines
        {
            get
            {
                return HostedTextBox.Lines;
            }
            set
            {
                HostedTextBox.Lines = value;
            }
        }

        /// <summary>
        /// The maximum number of characters the user can type or paste into the text box control.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.MaxLength", "The maximum number of characters the user can type or paste into the text box control."),
        DefaultValue(32767)
        ]
        public int MaxLength
        {
            get
            {
                return HostedTextBox.MaxLength;
            }
            set
            {
                HostedTextBox.MaxLength = value;
            }
        }

        /// <summary>
        /// Indicates whether the text in the edit control has been modified by the user.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool Modified
        {
            // Modified is kept by the editor logic, not taken from TextBox.Modified.
            get
            {
                return _textBoxLogic.InternalModified;
            }
            set
            {
                _textBoxLogic.InternalModified = value;
            }
        }

        /// <summary>
        /// Indicates whether this is a multiline C1TextBox control.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.Multiline", "Indicates whether this is a multiline C1TextBox control."),
        DefaultValue(false)
        ]
        public bool Multiline
        {
            get
            {
                return HostedTextBox.Multiline;
            }
            set
            {
                // Acts only on a real change, so assigning the current value again leaves a
                // hand-set AutoSize alone. Multiline turns AutoSize off and single line turns it
                // back on. For example, Multiline = true and then false ends with AutoSize true,
                // whatever it was before.
                if (HostedTextBox.Multiline != value)
                {
                    HostedTextBox.Multiline = value;
                    AutoSize = !value; //AutoSize is disabled for multiline textboxes
                }
            }
        }

        /// <summary>
        /// Indicates whether text in the text box is read-only.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.ReadOnly", "Indicates whether text in the text box is read-only."),
        DefaultValue(false)
        ]
        public virtual bool ReadOnly
        {
            get
            {
                // ReadOnly is kept by the view, while ReadOnlyChanged is relayed from the hosted
                // TextBox.
                return _textBoxView.ReadOnly;
            }
            set
            {
                _textBoxView.ReadOnly = value;
            }
        }

        /// <summary>
        /// Indicates the currently selected text in the text box. This property is read-only in inherited classes.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual string SelectedText
        {
            get
            {
                return HostedTextBox.SelectedText;
            }
            set
            {
                // The replacement text is validated right after it is inserted.
                HostedTextBox.SelectedText = value;
                ValidateText();
            }
        }

        /// <summary>
        /// The preferred height for a text box.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        EditorBrowsable(EditorBrowsableState.Advanced),
        C1Category("Layout"),
        C1Description("C1TextBox.PreferredHeight", "The preferred height for a text box.")
        ]
        public int PreferredHeight
        {
            get
            {
                return HostedTextBox.PreferredHeight;
            }
        }

        /// <summary>
        /// The starting point of text selected in the text box.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        C1Category("Appearance"),
        C1Description("C1TextBox.SelectionStart", "The starting point of text selected in the text box.")
        ]
        public int SelectionStart
        {
            get
            {
                // SelectionStart and SelectionLength follow the TextBox rules: a negative value
                // throws, and a value past the end of the text is clamped.
                return HostedTextBox.SelectionStart;
            }
            set
            {
                HostedTextBox.SelectionStart = value;
            }
        }
        /// <summary>
        /// The number of characters selected in the text box.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)        ,
        C1Category("Appearance"),
        C1Description("C1TextBox.SelectionLength", "The number of characters selected in the text box.")
        ]
        public int SelectionLength
        {
            get
            {
                return HostedTextBox.SelectionLength;
            }
            set
            {
                HostedTextBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// Indicates whether a multiline text box control automatically wraps words to the beginning of the next line
        /// when necessary.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.WordWrap", "Indicates whether a multiline text box control automatically wraps words to the beginning of the next line when necessary."),
        DefaultValue(true),
        ]
        public bool WordWrap
        {
            get
            {
                return HostedTextBox.WordWrap;
            }
            set
            {
                HostedTextBox.WordWrap = value;
            }
        }

        /// <summary>
        /// The length of the text in the control.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TextLength
        {
            get
            {
                return HostedTextBox.TextLength;
            }
        }

        /// <summary>
        /// The border type of the text box control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.BorderStyle", "The border type of the text box control."),
        DefaultValue(BorderStyle.FixedSingle)
        ]
        public BorderStyle BorderStyle
        {
            get
            {
                // BorderStyle is kept by the view. A change re-applies the theme, which also
                // recomputes the internal padding from the theme margins. Assigning the same value
                // does nothing.
                return _textBoxView.BorderStyle;
            }
            set
            {
                if (_textBoxView.BorderStyle != value)
                {
                    _textBoxView.BorderStyle = value;
                    ApplyStyle();
                }
            }
        }

        /// <summary>Occurs when the value of the HideSelection property changes.</summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.HideSelectionChanged", "Occurs when the value of the HideSelection property changes.")
        ]
        public event System.EventHandler HideSelectionChanged;
        /// <summary>Raises the HideSelectionChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnHideSelectionChanged(EventArgs e)
        {
            if (HideSelectionChanged != null)
                HideSelectionChanged(this, e);
        }
        /// <summary>Occurs when the value of the Modified property changes.</summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.ModifiedChanged", "Occurs when the value of the Modified property changes.")
        ]
        public event System.EventHandler ModifiedChanged;
        /// <summary>Raises the ModifiedChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnModifiedChanged(EventArgs e)
        {
            if (ModifiedChanged != null)
                ModifiedChanged(this, e);
        }
        /// <summary>Occurs when the value of the Multiline property changes.</summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.MultilineChanged", "Occurs when the value of the Multiline property changes.")
        ]
        public event System.EventHandler MultilineChanged;
        /// <summary>Raises the MultilineChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnMultilineChanged(EventArgs e)
        {
            if (MultilineChanged != null)
                MultilineChanged(this, e);
        }
        /// <summary>Occurs when the value of the AcceptsTab property changes.</summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.AcceptsTabChanged", "Occurs when the value of the AcceptsTab property changes.")
        ]
        public event System.EventHandler AcceptsTabChanged;
        /// <summary>Raises the AcceptsTabChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnAcceptsTabChanged(EventArgs e)
        {
            if (AcceptsTabChanged != null)
                AcceptsTabChanged(this, e);
        }
        /// <summary>
        /// Occurs when the value of the ReadOnly property changes.
        /// </summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.ReadOnlyChanged", "Occurs when the value of the ReadOnly property changes.")
        ]
        public event System.EventHandler ReadOnlyChanged;
        /// <summary>Raises the ReadOnlyChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnReadOnlyChanged(EventArgs e)
        {
            if (ReadOnlyChanged != null)
                ReadOnlyChanged(this, e);
        }
        /// <summary>
        /// Appends text to the current text of a text box.
        /// </summary>
        /// <param name="text">The text to append to the current contents of the text box control.</param>
        public void AppendText(string text)
        {
            HostedTextBox.AppendText(text);
        }
        /// <summary>
        /// Clears all text from the text box control.
        /// </summary>
        public void Clear()
        {
            HostedTextBox.Clear();
        }
        /// <summary>
        /// Clears the information about the most recent operation from the undo buffer of the text box.
        /// </summary>
        public void ClearUndo()
        {
            HostedTextBox.ClearUndo();
        }
        /// <summary>
        /// Copies the current selection in the text box to the Clipboard.
        /// </summary>
        public void Copy()
        {
            HostedTextBox.Copy();
        }
        /// <summary>
        /// Moves the current selection in the text box to the Clipboard.
        /// </summary>
        public void Cut()
        {
            HostedTextBox.Cut();
        }
        /// <summary>Deselects all selected text in the text box.</summary>
        public void DeselectAll()
        {
            HostedTextBox.DeselectAll();
        }
        /// <summary>
        /// Retrieves the character closest to the specified position.
        /// </summary>
        /// <param name="pt">The location to search.</param>
        public char GetCharFromPosition(Point pt)
        {
            return HostedTextBox.GetCharFromPosition(pt);
        }
        /// <summary>
        /// Retrieves the index of the character nearest to the specified location.
        /// </summary>
        /// <param name="pt">The location to search.</param>
        public int GetCharIndexFromPosition(Point pt)
        {
            return HostedTextBox.GetCharIndexFromPosition(pt);
        }
        /// <summary>
        /// Retrieves the index of the first character of a specified line.
        /// </summary>
        /// <param name="lineNumber">The zero-based line number on which the first character is located.</param>
        public int GetFirstCharIndexFromLine(int lineNumber)
        {
            return HostedTextBox.GetFirstCharIndexFromLine(lineNumber);
        }
        /// <summary>
        /// Retrieves the character index of the first character of the line that contains the caret.
        /// </summary>
        public int GetFirstCharIndexOfCurrentLine()
        {
            return HostedTextBox.GetFirstCharIndexOfCurrentLine();
        }
        /// <summary>
        /// Retrieves the line number from the specified character position within the text of the text box.
        /// </summary>
        /// <param name="index">The zero-based character index of the character for which you want the line number.</param>
        public int GetLineFromCharIndex(int index)
        {
            return HostedTextBox.GetLineFromCharIndex(index);
        }
        /// <summary>
        /// Retrieves the location within the text box that is nearest to the specified character.
        /// </summary>
        /// <param name="index">The index of the character for which to retrieve the location.</param>
        public Point GetPositionFromCharIndex(int index)
        {
            return HostedTextBox.GetPositionFromCharIndex(index);
        }
        /// <summary>
        /// Replaces the current selection in the text box with the contents of the Clipboard.
        /// </summary>
        public void Paste()
        {
            HostedTextBox.Paste();
        }
        /// <summary>
        /// Scrolls the contents of the text box to the current caret position.
        /// </summary>
        public void ScrollToCaret()
        {
            HostedTextBox.ScrollToCaret();
        }
        /// <summary>
        /// Selects text in the text box.
        /// </summary>
        /// <param name="start">The position of the first character in the current text selection within the text box.</param>
        /// <param name="length">The number of characters to select.</param>
        public void Select(int start, int length)
        {
            HostedTextBox.Select(start, length);
        }
        /// <summary>
        /// Selects all text in the text box.
        /// </summary>
        public void SelectAll()
        {
            HostedTextBox.SelectAll();
        }
        /// <summary>
        /// Undoes the last edit operation in the text box.
        /// </summary>
        public void Undo()
        {
            HostedTextBox.Undo();
        }
        internal TextBox HostedTextBox
        {
            // Null whenever HostedControl is not a TextBox. Almost every member of this class
            // relies on it being one.
            get { return this.HostedControl as TextBox; }
        }

        internal ITextBoxBaseView View
        {
            get
            {
                return _textBoxView;
            }
        }
        #endregion

        #region UpDown button API
        /// <summary>
        /// The properties of buttons.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.ButtonsSettings", "The properties of buttons."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ButtonsSettings ButtonsSettings
        {
            // The view owns the button settings, and this property only exposes them, so there is
            // no setter.
            get { return _textBoxView.ButtonsSettings; }
        }

        protected bool ShouldSerializeButtonsSettings()
        {
            return this.ButtonsSettings.ShouldSerialize();
        }

        protected void ResetButtonsSettings()
        {
            this.ButtonsSettings.Reset();
        }
        #endregion


        #region Placeholder API

        /// <summary>
        /// The textual place holder, that is displayed by C1TextBox to prompt the user for information.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.Placeholder", "The textual place holder, that is displayed by C1TextBox to prompt the user for information."),
        DefaultValue(""),
        ]
        public string Placeholder
        {
            get
            {
                // The placeholder text is held by the logic, while the floating placeholder switch
                // is held by the view.
                return _textBoxLogic.PlaceHolder;
            }
            set
            {
                _textBoxLogic.PlaceHolder = value;
            }
        }

        /// <summary>
        /// Indicates whether the floating placeholder is enabled.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.FloatingPlaceholderEnabled", "Indicates whether the floating placeholder is enabled."),
        DefaultValue(false)
        ]
        public bool FloatingPlaceholderEnabled
        {
            get
            {
                return _textBoxView.FloatingPlaceHolderEnabled;
            }
            set
            {
                _textBoxView.FloatingPlaceHolderEnabled = value;
            }
        }

        #endregion

        #region Data binding Members

        /// <summary>
        /// The member of the data source object to which the control is bound.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1CheckBox.DataMember", "The member of the data source object to which the control is bound."),
        DefaultValue(""),
        MergableProperty(false),
        Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))
        ]
        public string DataMember
        {
            get
            {
                // DataSource and DataMember are held by the logic, which performs the binding.
                return _textBoxLogic.DataMember;
            }
            set
            {
                _textBoxLogic.DataMember = value;
            }
        }

        /// <summary>
        /// The data source object to which the control is bound.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1CheckBox.DataSource", "The data source object to which the control is bound."),
        DefaultValue(null),
        MergableProperty(false),
        TypeConverter(typeof(DataSourceConverter)),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public object DataSource
        {
            get
            {
                return _textBoxLogic.DataSource;
            }
            set
            {
                _textBoxLogic.DataSource = value;
            }
        }

        /// <summary>
        /// The type of the Value property.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1CheckBox.DataType", "The type of the Value property."),
        DefaultValue(typeof(string)),
        TypeConverter(typeof(DataTypeConverter)),
        RefreshProperties(RefreshProperties.All)
        ]
        public virtual Type DataType
        {
            get
            {
                // The type that the text is converted into when it is parsed into Value.
                return _textBoxLogic.DataType;
            }
            set
            {
                _textBoxLogic.DataType = value;
            }
        }

        /// <summary>
        /// The current DataType representation of the visual information contained in the control.
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1CheckBox.Value", "The current DataType representation of the visual information contained in the control."),
        // this will make the control to be considered databound
        RefreshProperties(RefreshProperties.Repaint),
        Bindable(true),
        TypeConverter(typeof(MultitypeValueConverter)),
        Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))
        ]
        public virtual object Value
        {
            get
            {
                // Value is the typed content kept by the logic, and DBNull stands for no value.
                return _textBoxLogic.Value;
            }
            set
            {
                _textBoxLogic.Value = value;
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeValue()
        {
            // DBNull.Value is a single shared instance, so a reference comparison is enough. A
            // null Value is not DBNull and is therefore serialized.
            return Value != DBNull.Value;
        }

        /// <exclude/>
        protected void ResetValue()
        {
            // This is also what ResetText does.
            Value = DBNull.Value;
        }

        /// <summary>
        /// The culture used to convert the display value to the Value.
        /// </summary>
        [Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual CultureInfo CultureInfo
        {
            get
            {
                // The culture used by the logic when converting between text and Value. It is not
                // serialized.
                return _textBoxLogic.CultureInfo;
            }
            set
            {
                _textBoxLogic.CultureInfo = value;
            }
        }

        #endregion

        #region MarkEmpty Members

        /// <summary>
        /// Indicates need draws a red dotted line if Value is empty or not.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.MarkEmpty", "Indicates need draws a red dotted line if Value is empty or not."),
        DefaultValue(false)
        ]
        public bool MarkEmpty
        {
            get
            {
                return _textBoxView.MarkEmpty;
            }
            set
            {
                _textBoxView.MarkEmpty = value;
            }
        }

        #endregion

        #region InitialSelection Members

        /// <summary>
        /// Indicates if the Escape key that cancels modified value is handled by the control 
        /// without passing it to the owner form (AcceptsEscape=True), or it is then passed to the form and can close it
        /// if the form has CancelButton (AcceptsEscape=False).
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.AcceptsEscape", "Indicates if the Escape key that cancels modified value is handled by the control without passing it to the owner form (AcceptsEscape=True), or it is then passed to the form and can close it if the form has CancelButton (AcceptsEscape=False)."),
        DefaultValue(true)
        ]
        public bool AcceptsEscape
        {
            get
            {
                return _textBoxLogic.AcceptsEscape;
            }
            set
            {
                _textBoxLogic.AcceptsEscape = value;
            }
        }

        /// <summary>
        /// The selection position when a control receives input focus.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.InitialSelection", "The selection position when a control receives input focus."),
        DefaultValue(InitialSelection.SelectAll)
        ]
        public InitialSelection InitialSelection
        {
            get
            {
                return _textBoxLogic.InitialSelection;
            }
            set
            {
                _textBoxLogic.InitialSelection = value;
            }
        }

        /// <exclude/>
        protected bool ShouldSerializeInitialSelection()
        {
            // The default comes from the logic rather than from a fixed value here. A logic whose
            // default is not SelectAll still compares correctly.
            return InitialSelection != _textBoxLogic.DefaultInitialSelection;
        }

        /// <exclude/>
        protected void ResetInitialSelection()
        {
            InitialSelection = _textBoxLogic.DefaultInitialSelection;
        }
        #endregion

        #region Justification Members

        /// <summary>
        /// Indicates whether the text box should be disabled when it is bound to an empty data source,
        /// i.e. CurrencyManager.Count = 0.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.DisableOnNoData", "Indicates whether the text box should be disabled when it is bound to an empty data source, i.e. CurrencyManager.Count = 0."),
        DefaultValue(true)
        ]
        public bool DisableOnNoData
        {
            get
            {
                // On by default: when the bound list has no rows, the logic disables the box.
                return _textBoxLogic.DisableOnNoData;
            }
            set
            {
                _textBoxLogic.DisableOnNoData = value;
            }
        }

        /// <summary>
        /// Specifies the vertical alignment of the content in the control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.VerticalAlign", "Specifies the vertical alignment of the content in the control."),
        DefaultValue(VerticalAlignment.Top)
        ]
        public VerticalAlignment VerticalAlign
        {
            get
            {
                return _textBoxView.VerticalAlignment;
            }
            set
            {
                // Raises VerticalAlignChanged only on a real change. TextAlignChanged, by
                // contrast, comes from the hosted TextBox's own event.
                if (_textBoxView.VerticalAlignment != value)
                {
                    _textBoxView.VerticalAlignment = value;
                    OnVerticalAlignChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Defines whether the focus automatically moves to the previous or next control.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.ExitOnLeftRightKey", "Defines whether the focus automatically moves to the previous or next control."),
        DefaultValue(ExitOnLeftRightKey.None)
        ]
        public ExitOnLeftRightKey ExitOnLeftRightKey
        {
            get
            {
                return _textBoxLogic.ExitOnLeftRightKey;
            }
            set
            {
                _textBoxLogic.ExitOnLeftRightKey = value;
            }
        }

        /// <summary>
        /// Indicates whether leading spaces are removed.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.TrimStart", "Indicates whether leading spaces are removed."),
        DefaultValue(false)
        ]
        public bool TrimStart
        {
            get
            {
                // With the defaults, leading spaces stay and trailing spaces are removed, so "  ab
                // " gives "  ab".
                return _textBoxLogic.TrimStart;
            }
            set
            {
                _textBoxLogic.TrimStart = value;
            }
        }

        /// <summary>
        /// Indicates whether trailing spaces are removed.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.TrimEnd", "Indicates whether trailing spaces are removed."),
        DefaultValue(true)
        ]
        public bool TrimEnd
        {
            get
            {
                return _textBoxLogic.TrimEnd;
            }
            set
            {
                _textBoxLogic.TrimEnd = value;
            }
        }

        /// <summary>
        /// Determines the unit for counting for the MaxLength property.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.MaxLengthUnit", "Determines the unit for counting for the MaxLength property."),
        DefaultValue(LengthUnit.Char)
        ]
        public LengthUnit MaxLengthUnit
        {
            get
            {
                return _textBoxLogic.MaxLengthUnit;
            }
            set
            {
                _textBoxLogic.MaxLengthUnit = value;
            }
        }

        /// <summary>
        /// The maximum number of lines.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.MaxLineCount", "The maximum number of lines."),
        DefaultValue(0)
        ]
        public int MaxLineCount
        {
            get
            {
                return _textBoxLogic.MaxLineCount;
            }
            set
            {
                _textBoxLogic.MaxLineCount = value;
            }
        }

        /// <summary>
        /// Indicates whether string comparisons are case-sensitive.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.CaseSensitive", "Indicates whether string comparisons are case-sensitive."),
        DefaultValue(false)
        ]
        public bool CaseSensitive
        {
            get
            {
                return _textBoxLogic.CaseSensitive;
            }
            set
            {
                _textBoxLogic.CaseSensitive = value;
            }
        }

        /// <summary>
        /// The validation rules applied before parsing, that is, before converting
        /// the string entered by the user to the DataType (raw string validation).
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1TextBox.PrenvoZoation", "The validation rules applied before parsing, that is, before converting the string entered by the user to the DataType (raw string validation)."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Localizable(true)
        ]
        public PrenvoZoation PrenvoZoation { get; }

        /// <exclude/>
        protected bool ShouldSerializePrenvoZoation()
        {
            // Each composite setting is serialized when any of its members differs from its
            // default, and it is reset through its own Reset.
            return ObjectExtensions.ShouldSerializeAny(PrenvoZoation);
        }

        /// <exclude/>
        protected void ResetPrenvoZoation()
        {
            PrenvoZoation.Reset();
        }

        /// <summary>
        /// The settings affecting error handling in the control.
        /// </summary>
        [
        C1Category("Behavior"),
        C1Description("C1TextBox.ErrorInfo", "The settings affecting error handling in the control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ErrorInfo ErrorInfo { get; }

        /// <exclude/>
        protected bool ShouldSerializeErrorInfo()
        {
            return ObjectExtensions.ShouldSerializeAny(ErrorInfo);
        }

        /// <exclude/>
        protected void ResetErrorInfo()
        {
            ErrorInfo.Reset();
        }

        /// <summary>
        /// The validation rules applied after parsing, that is, after converting
        /// the string entered by the user to the DataType (typed validation).
        /// </summary>
        [
        C1Category("Data"),
        C1Description("C1TextBox.PostValidation", "The validation rules applied after parsing, that is, after converting the string entered by the user to the DataType (typed validation)."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
        Localizable(true)
        ]
        public PostValidation PostValidation { get; }

        /// <exclude/>
        protected bool ShouldSerializePostValidation()
        {
            return ObjectExtensions.ShouldSerializeAny(PostValidation);
        }

        /// <exclude/>
        protected void ResetPostValidation()
        {
            PostValidation.Reset();
        }

        /// <summary>
        /// The settings affecting parsing, that is, converting the string entered by the user to the data type.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.ParseInfo", "The settings affecting parsing, that is, converting the string entered by the user to the data type."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public ParseInfo ParseInfo { get; }

        /// <exclude/>
        protected bool ShouldSerializeParseInfo()
        {
            return ObjectExtensions.ShouldSerializeAny(ParseInfo);
        }

        /// <exclude/>
        protected void ResetParseInfo()
        {
            ParseInfo.Reset();
        }

        /// <summary>
        /// The format used to display the value when the control is in display mode.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.DisplayFormat", "The format used to display the value when the control is in display mode."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public FormatInfo DisplayFormat { get; }

        /// <exclude/>
        protected bool ShouldSerializeDisplayFormat()
        {
            return ObjectExtensions.ShouldSerializeAny(DisplayFormat);
        }

        /// <exclude/>
        protected void ResetDisplayFormat()
        {
            DisplayFormat.Reset();
        }

        /// <summary>
        /// The format used to display the value when the control is in edit mode
        /// (has input focus and is not read-only).
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.EditFormat", "The format used to display the value when the control is in edit mode (has input focus and is not read-only)."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Content)
        ]
        public FormatInfo EditFormat { get; }

        /// <exclude/>
        protected bool ShouldSerializeEditFormat()
        {
            return ObjectExtensions.ShouldSerializeAny(EditFormat);
        }

        /// <exclude/>
        protected void ResetEditFormat()
        {
            EditFormat.Reset();
        }

        /// <summary>
        /// The rules to filter keyboard input.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.CharCategories", "The rules to filter keyboard input."),
        DefaultValue(CharCategories.None)
        ]
        public CharCategories CharCategories
        {
            get
            {
                return _textBoxLogic.CharCategories;
            }
            set
            {
                _textBoxLogic.CharCategories = value;
            }
        }

        /// <summary>
        /// The enumeration value determining the formatting method,
        /// including standard .NET format specifies, custom and programmatic formatting.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.FormatType", "The enumeration value determining the formatting method, including standard .NET format specifies, custom and programmatic formatting."),
        DefaultValue(FormatType.DefaultFormat),
        TypeConverter(typeof(FormatTypeConverter)),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public FormatType FormatType
        {
            get
            {
                return _textBoxLogic.FormatType;
            }
            set
            {
                _textBoxLogic.FormatType = value;
            }
        }

        /// <summary>
        /// Custom format specifies used if FormatType property is CustomFormat.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.CustomFormat", "Custom format specifies used if FormatType property is CustomFormat."),
        DefaultValue("")
        ]
        public string CustomFormat
        {
            get
            {
                return _textBoxLogic.CustomFormat;
            }
            set
            {
                _textBoxLogic.CustomFormat = value;
            }
        }

        /// <summary>
        /// The string representing a DbNull value.
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.NullText", "The string representing a DbNull value."),
        DefaultValue("")
        ]
        public string NullText
        {
            get
            {
                return _textBoxLogic.NullText;
            }
            set
            {
                _textBoxLogic.NullText = value;
            }
        }

        /// <summary>
        /// Indicates whether empty strings are interpreted as null values (System.DbNull).
        /// </summary>
        [
        C1Category("Format"),
        C1Description("C1TextBox.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (System.DbNull)."),
        DefaultValue(false)
        ]
        public bool EmptyAsNull
        {
            get
            {
                return _textBoxLogic.EmptyAsNull;
            }
            set
            {
                _textBoxLogic.EmptyAsNull = value;
            }
        }

        /// <summary>
        /// The C1Icon that is displayed on a C1TextBox control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.Icon", "The C1Icon that is displayed on a C1TextBox control."),
        DefaultValue(null)
        ]
        public C1.Framework.C1Icon Icon
        {
            // All icon and image members go through the icon holder. Its changes repaint the
            // control and push the icon into the view.
            get { return _imgInfo.Icon; }
            set { _imgInfo.Icon = value; }
        }

        /// <summary>
        /// The additional icons displayed by the control.
        /// </summary>
        [Browsable(false),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ObservableCollection<C1Icon> ExtraIcons
        {
            get
            {
                return _textBoxView.ExtraIcons;
            }
        }

        /// <summary>
        /// The alignment of the image.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.ImageAlign", "The alignment of the image."),
        DefaultValue(System.Drawing.ContentAlignment.MiddleCenter),
        ]
        public System.Drawing.ContentAlignment ImageAlign
        {
            get { return _textBoxView.ImageAlign; }
            set { _textBoxView.ImageAlign = value; }
        }


        /// <summary>
        /// The default icon size of control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.DefaultIconSize", "The default icon size of control."),
        DefaultValue(typeof(Size), "16, 16")
        ]
        public Size DefaultIconSize
        {
            // 16 by 16 by default, matching the DefaultValue attribute.
            get { return _imgInfo.IconSize; }
            set { _imgInfo.IconSize = value; }
        }
        /// <summary>
        /// The image that is displayed on a C1TextBox control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.Image", "The image that is displayed on a C1TextBox control."),
        DefaultValue(null),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        ]
        public Image Image
        {
            get { return _imgInfo.Image; }
            set { _imgInfo.Image = value; }
        }
        /// <summary>
        /// The image list index value of the image displayed on the C1TextBox control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.Image", "The image list index value of the image displayed on the C1TextBox control."),
        DefaultValue(-1),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor)),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(ImageIndexConverter))
        ]
        public int ImageIndex
        {
            get { return _imgInfo.ImageIndex; }
            set { _imgInfo.ImageIndex = value; }
        }


        /// <summary>
        /// The key accessor for the image in the ImageList property.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1ButtonBase.ImageKey", "The key accessor for the image in the ImageList property."),
        DefaultValue(""),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        Editor("System.Windows.Forms.Design.ImageIndexEditor, System.Design.Core", typeof(UITypeEditor)),
        RefreshProperties(RefreshProperties.Repaint),
        TypeConverter(typeof(ImageKeyConverter))
        ]
        public string ImageKey
        {
            get { return _imgInfo.ImageKey; }
            set { _imgInfo.ImageKey = value; }
        }

        /// <summary>
        /// The ImageList that contains the Image displayed on a C1TextBox control.
        /// </summary>
        [
        C1Category("Appearance"),
        C1Description("C1TextBox.ImageList", "The ImageList that contains the Image displayed on a C1TextBox control."),
        DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden),
        DefaultValue(null),
        RefreshProperties(RefreshProperties.Repaint)
        ]
        public ImageList ImageList
        {
            get { return _imgInfo.ImageList; }
            set { _imgInfo.ImageList = value; }
        }

        #endregion

        #region Validation and parsing

        /// <summary>
        /// Validates the current text of the control.
        /// </summary>
        public void ValidateText()
        {
            // Validation and parsing are carried out by the logic, and these methods only expose
            // it.
            _textBoxLogic.ValidateText();
        }

        /// <summary>
        /// Updates the Value property with the current text.
        /// </summary>
        public bool UpdateValueWithCurrentText()
        {
            // Returns the logic's result of storing the current text into Value.
            return _textBoxLogic.UpdateValueWithCurrentText();
        }

        /// <summary>
        /// Checks the result of parsing or validation.
        /// </summary>
        public bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo)
        {
            // parsedValue is passed by reference so the logic can replace it.
            return _textBoxLogic.CheckValidationResult(reason, ref parsedValue, errorInfo);
        }

        /// <summary>
        /// Parses the current content of the control.
        /// </summary>
        public ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo)
        {
            return _textBoxLogic.ParseContent(out parsedValue, errorInfo);
        }

        #endregion

        #region Events

        /// <summary>Occurs when the value of the VerticalAlign property changes.</summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.VerticalAlignChanged", "Occurs when the value of the VerticalAlign property changes.")
        ]
        public event System.EventHandler VerticalAlignChanged;
        /// <summary>Raises the VerticalAlignChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnVerticalAlignChanged(EventArgs e)
        {
            // The raisers check for subscribers first, so raising an event with no handlers
            // attached does nothing.
            if (VerticalAlignChanged != null)
                VerticalAlignChanged(this, e);
        }

        /// <summary>Occurs when the value of the DataType property changes.</summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.DataTypeChanged", "Occurs when the value of the DataType property changes.")
        ]
        public event System.EventHandler DataTypeChanged;
        /// <summary>Raises the DataTypeChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnDataTypeChanged(EventArgs e)
        {
            if (DataTypeChanged != null)
                DataTypeChanged(this, e);
        }

        /// <summary>Occurs when the value of the Value property changes.</summary>
        [
        C1Category("Property Changed"),
        C1Description("C1TextBox.ValueChanged", "Occurs when the value of the Value property changes.")
        ]
        public event System.EventHandler ValueChanged;
        /// <summary>Raises the ValueChanged event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnValueChanged(EventArgs e)
        {
            if (ValueChanged != null)
                ValueChanged(this, e);
        }

        /// <summary>Occurs when programmatic input string validating.</summary>
        [
        C1Category("Data"),
        C1Description("C1TextBox.PrenvoZoating", "Occurs when programmatic input string validating.")
        ]
        public event EventHandler<PrenvoZoationEventArgs> PrenvoZoating;
        /// <summary>Raises the PrenvoZoating event.</summary>
        /// <param name="e">A PrenvoZoationEventArgs containing event data.</param>
        protected virtual void OnPrenvoZoating(PrenvoZoationEventArgs e)
        {
            if (PrenvoZoating != null)
                PrenvoZoating(this, e);
        }

        /// <summary>Occurs after the input string value has been validated.</summary>
        [
        C1Category("Data"),
        C1Description("C1TextBox.PrenvoZoated", "Occurs after the input string value has been validated.")
        ]
        public event EventHandler<PrenvoZoationEventArgs> PrenvoZoated;
        /// <summary>Raises the PrenvoZoated event.</summary>
        /// <param name="e">A PrenvoZoationEventArgs containing event data.</param>
        protected virtual void OnPrenvoZoated(PrenvoZoationEventArgs e)
        {
            if (PrenvoZoated != null)
                PrenvoZoated(this, e);
        }

        /// <summary>Occurs when programmatic typed value validating.</summary>
        [
        C1Category("Data"),
        C1Description("C1TextBox.PostValidating", "Occurs when programmatic typed value validating.")
        ]
        public event EventHandler<PostValidationEventArgs> PostValidating;
        /// <summary>Raises the PostValidating event.</summary>
        /// <param name="e">A PostValidationEventArgs containing event data.</param>
        protected virtual void OnPostValidating(PostValidationEventArgs e)
        {
            if (PostValidating != null)
                PostValidating(this, e);
        }

        /// <summary>Occurs after the typed value has been validated.</summary>
        [
        C1Category("Data"),
        C1Description("C1TextBox.PostValidated", "Occurs after the typed value has been validated.")
        ]
        public event EventHandler<PostValidationEventArgs> PostValidated;
        /// <summary>Raises the PostValidated event.</summary>
        /// <param name="e">A PostValidationEventArgs containing event data.</param>
        protected virtual void OnPostValidated(PostValidationEventArgs e)
        {
            if (PostValidated != null)
                PostValidated(this, e);
        }

        /// <summary>Occurs when parsing or validating the input string fails.</summary>
        [
        C1Category("Data"),
        C1Description("C1TextBox.ValidationError", "Occurs when parsing or validating the input string fails.")
        ]
        public event EventHandler<ValidationErrorEventArgs> ValidationError;
        /// <summary>Raises the ValidationError event.</summary>
        /// <param name="e">A ValidationErrorEventArgs containing event data.</param>
        protected virtual void OnValidationError(ValidationErrorEventArgs e)
        {
            if (ValidationError != null)
                ValidationError(this, e);
        }

        /// <summary>Occurs when the input string is parsed programmatically.</summary>
        [
        C1Description("C1TextBox.Parsing", "Occurs when the input string is parsed programmatically."),
        C1Category("Format")
        ]
        public event EventHandler<ParseEventArgs> Parsing;
        /// <summary>Raises the Parsing event.</summary>
        /// <param name="e">A ParseEventArgs containing event data.</param>
        protected virtual void OnParsing(ParseEventArgs e)
        {
            if (Parsing != null)
                Parsing(this, e);
        }

        /// <summary>Occurs after the input string value has been converted to the DataType.</summary>
        [
        C1Description("C1TextBox.Parsed", "Occurs after the input string value has been converted to the DataType."),
        C1Category("Format")
        ]
        public event EventHandler<ParseEventArgs> Parsed;
        /// <summary>Raises the Parsed event.</summary>
        /// <param name="e">A ParseEventArgs containing event data.</param>
        protected virtual void OnParsed(ParseEventArgs e)
        {
            if (Parsed != null)
                Parsed(this, e);
        }

        /// <summary>Occurs when Up or Down buttons are clicked.</summary>
        [
        C1Category("Action"),
        C1Description("C1DropDownControl.UpDownButtonClick", "Occurs when Up or Down buttons are clicked.")
        ]
        public event EventHandler<UpDownButtonClickEventArgs> UpDownButtonClick;
        /// <summary>Raises the UpDownButtonClick event.</summary>
        /// <param name="e">An UpDownButtonClickEventArgs containing event data.</param>
        protected virtual void OnUpDownButtonClick(UpDownButtonClickEventArgs e)
        {
            if (UpDownButtonClick != null)
                UpDownButtonClick(this, e);
        }

        /// <summary>Occurs when Modal button is clicked.</summary>
        [
        C1Category("Action"),
        C1Description("C1DropDownControl.UpDownButtonClick", "Occurs when Modal button is clicked.")
        ]
        public event System.EventHandler ModalButtonClick;
        /// <summary>Raises the ModalButtonClick event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnModalButtonClick(EventArgs e)
        {
            if (ModalButtonClick != null)
                ModalButtonClick(this, e);
        }

        /// <summary>Occurs when Custom button is clicked.</summary>
        [
        C1Category("Action"),
        C1Description("C1DropDownControl.UpDownButtonClick", "Occurs when Custom button is clicked.")
        ]
        public event System.EventHandler CustomButtonClick;
        /// <summary>Raises the CustomButtonClick event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnCustomButtonClick(EventArgs e)
        {
            if (CustomButtonClick != null)
                CustomButtonClick(this, e);
        }

        /// <summary>Occurs when DropDown button is clicked.</summary>
        [
        C1Category("Action"),
        C1Description("C1DropDownControl.UpDownButtonClick", "Occurs when DropDown button is clicked.")
        ]
        public event System.EventHandler DropDownButtonClick;
        /// <summary>Raises the DropDownButtonClick event.</summary>
        /// <param name="e">An EventArgs containing event data.</param>
        protected virtual void OnDropDownButtonClick(EventArgs e)
        {
            if (DropDownButtonClick != null)
                DropDownButtonClick(this, e);
        }

        /// <summary>
        /// Occurs when the control receives data that cannot be formatted according to the current format and edit mask settings.
        /// </summary>
        [C1Description("FormatInfo.FormatError", "Occurs when the control receives data that cannot be formatted according to the current format and edit mask settings.")]
        public event EventHandler<FormatErrorEventArgs> FormatError;
        /// <summary>Raises the FormatError event.</summary>
        /// <param name="e">A FormatErrorEventArgs containing event data.</param>
        protected virtual void OnFormatError(FormatErrorEventArgs e)
        {
            if (FormatError != null)
                FormatError(this, e);
        }

        /// <summary>Formatting the value programmatically.</summary>
        [C1Description("FormatInfo.Formatting", "Formatting the value programmatically.")]
        public event EventHandler<FormatEventArgs> Formatting;
        /// <summary>Raises the Formatting event.</summary>
        /// <param name="e">A FormatEventArgs containing event data.</param>
        protected virtual void OnFormatting(FormatEventArgs e)
        {
            // Receives formatting from both the display and the edit format.
            if (Formatting != null)
                Formatting(this, e);
        }

        #endregion
    }
}
