namespace C1.Win.Input.Base
{
    using C1.Framework;
    using C1.Win.Input.Base.Views;
    using C1.Win.Input.Formating;
    using C1.Win.Input.Localization;
    using C1.Win.Input.UIAutomation;
    using C1.Win.Input.Validation;
    using C1.Win.Themes;
    using C1.Win.C1Themes;
    using System;
    using System.Collections;
    using System.ComponentModel;
    using System.Diagnostics.CodeAnalysis;
    using System.Drawing;
    using System.Drawing.Design;
    using System.Drawing.Printing;
    using System.Windows.Forms;
    using System.Windows.Forms.VisualStyles;
    using C1CategoryAttribute = C1.Win.Input.Localization.C1CategoryAttribute;
    using C1DescriptionAttribute = C1.Win.Input.Localization.C1DescriptionAttribute;

    /// <summary>DropDownEditorBase.</summary>
    [ToolboxItem(false)]
    internal abstract class C1DropDownEditorBase : C1DropDownControlBase, IDropDownEditorBase, IDropDownControlBase, IPatternProvider, IPatternSource, ICultureProvider, IMaskFormatter, IInputValidator, IEditorHost, IDroppedDownControl, IUiaElementHost
    {
        /// <summary>
        /// View assigned in InitilizeView. Everything that reads _view assumes that call has
        /// already happened.
        /// </summary>
        private IDropDownEditorViewBase _view;
        private DropDownStyle _dropDownStyle = DropDownStyle.Default;
        /// <summary>
        /// Element of the view that edits the text. DropDownStyle sets its ReadOnly flag.
        /// </summary>
        private IInputTextBoxElement _editorElement;

        #region ** inner property

        /// <summary>
        /// The hosted control seen as a TextBox. It is null while no hosted control is set or when
        /// that control is not a TextBox.
        /// </summary>
        internal System.Windows.Forms.TextBox HostedTextBox
        {
            get
            {
                return this.HostedControl as System.Windows.Forms.TextBox;
            }
        }

        /// <summary>
        /// The view as the concrete DropDownEditorViewBase. It is null when the view is only the
        /// interface.
        /// </summary>
        internal DropDownEditorViewBase EditorView
        {
            get
            {
                return this._view as DropDownEditorViewBase;
            }
        }

        /// <summary>
        /// The hosted control seen as the editor core. Most editor properties forward to it, so
        /// they need a hosted control that implements IEditorCore.
        /// </summary>
        internal IEditorCore EditorCore
        {
            get
            {
                return this.HostedControl as IEditorCore;
            }
        }

        #endregion

        #region ** constructor

        /// <summary>
        /// Initializes a new instance of DropDownEditorBase.
        /// </summary>
        /// <param name="provider">Theme provider.</param>
        [SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors"), SuppressMessage("Microsoft.Usage", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        protected C1DropDownEditorBase(BaseThemeProvider provider)
            : base(provider)
        {

            // associate the databindings for the control to the listener
            this.DataBindings.CollectionChanged += this.OnDataBindingsCollectionChanged;

            // pre validation settings
            this.PrenvoZoation = new PrenvoZoation(this);
            this.PrenvoZoation.Validating += this.OnPrenvoZoationValidating;
            this.PrenvoZoation.Validated += this.OnPrenvoZoationValidated;

            // error information
            this.ErrorInfo = new ErrorInfo(this);

            // typed validtion
            this.PostValidation = new PostValidation(this);
            this.PostValidation.Validating += this.OnPostValidationValidating;
            this.PostValidation.Validated += this.OnPostValidationValidated;

            // parsing
            this.ParseInfo = new ParseInfo(this);
            this.ParseInfo.Parsing += this.OnParsing;
            this.ParseInfo.Parsed += this.OnParsed;

            // display format
            this.DisplayFormat = new FormatInfo(this, FormatTarget.ForDisplay);
            this.DisplayFormat.FormatError += this.OnDisplayFormatError;
            this.DisplayFormat.Formatting += this.OnDisplayFormatting;

            // edit format
            this.EditFormat = new FormatInfo(this, FormatTarget.ForEdit);
            this.EditFormat.FormatError += this.OnEditFormatError;
            this.EditFormat.Formatting += this.OnEditFormatting;
        }
        #endregion

        /// <summary>
        /// Wires this control to its view. The hosted text box must be set before AttachHost,
        /// because EditorCore is read back from HostedControl. If the order is swapped, EditorCore
        /// is null at the attach call.
        /// </summary>
        protected override void InitilizeView(IDropDownControlViewBase view)
        {
            base.InitilizeView(view);
            // A view that is not an IDropDownEditorViewBase leaves _view null, and the next line
            // dereferences it.
            this._view = view as IDropDownEditorViewBase;
            // Setting HostedControl goes through SetHostedControl, which hooks TextAlignChanged on
            // the new text box.
            this.HostedControl = this._view.GetTextBox();
            this.EditorCore.AttachHost(this);
            // This is a direct cast, so it throws if the view's editor element is not an
            // IInputTextBoxElement.
            this._editorElement = (IInputTextBoxElement)(this._view.EditorElement);
        }

        /// <summary>
        /// Each hosted text box gets its TextAlignChanged handler here. DisposeHostedControl
        /// removes it again, so the two must stay paired.
        /// </summary>
        protected override void SetHostedControl(Control control)
        {
            base.SetHostedControl(control);
            // Forwards the inner box's TextAlignChanged as this control's TextAlignChanged.
            this.HostedTextBox.TextAlignChanged += this.OnInnerTextBoxTextAlignChanged;
        }

        /// <summary>
        /// Unhooks the align handler before the base disposes the hosted control. A box that is
        /// already disposed is skipped.
        /// </summary>
        protected override void DisposeHostedControl()
        {
            if (this.HostedTextBox != null && !this.HostedTextBox.IsDisposed)
            {
                this.HostedTextBox.TextAlignChanged -= this.OnInnerTextBoxTextAlignChanged;
            }
            base.DisposeHostedControl();
        }

        #region ** event handling

        /// <summary>
        /// The edit and display format handlers both feed the same Formatting and FormatError
        /// events. Subscribers cannot tell from the event alone which FormatInfo raised it.
        /// </summary>
        private void OnEditFormatting(object sender, FormatEventArgs e)
        {
            this.OnFormatting(e);
        }

        private void OnEditFormatError(object sender, FormatErrorEventArgs e)
        {
            this.OnFormatError(e);
        }

        private void OnDisplayFormatting(object sender, FormatEventArgs e)
        {
            this.OnFormatting(e);
        }

        private void OnDisplayFormatError(object sender, FormatErrorEventArgs e)
        {
            this.OnFormatError(e);
        }

        /// <summary>
        /// The handlers below relay events from the settings objects built in the constructor. They
        /// re-raise them through the protected virtual On* methods so derived classes can intercept
        /// them.
        /// </summary>
        private void OnParsed(object sender, ParseEventArgs e)
        {
            this.OnParsed(e);
        }

        private void OnParsing(object sender, ParseEventArgs e)
        {
            this.OnParsing(e);
        }

        private void OnPostValidationValidated(object sender, PostValidationEventArgs e)
        {
            this.OnPostValidated(e);
        }

        private void OnPostValidationValidating(object sender, PostValidationEventArgs e)
        {
            this.OnPostValidating(e);
        }

        private void OnPrenvoZoationValidating(object sender, PrenvoZoationEventArgs e)
        {
            this.OnPrenvoZoating(e);
        }

        private void OnPrenvoZoationValidated(object sender, PrenvoZoationEventArgs e)
        {
            this.OnPrenvoZoated(e);
        }

        /// <summary>
        /// Changes to the DataBindings collection go to the editor core. The null-conditional
        /// guards calls made before a hosted control exists, since the constructor subscribes
        /// before any view is set.
        /// </summary>
        private void OnDataBindingsCollectionChanged(object sender, CollectionChangeEventArgs e)
        {
            this.EditorCore?.UpdateDataBinding(e);
        }

        private void OnInnerTextBoxTextAlignChanged(object sender, EventArgs e)
        {
            this.OnTextAlignChanged(e);
        }
        #endregion

        #region ** overrides

        /// <overload>
        /// <para>
        /// Overrides <see cref="C1Control.BeginInit"/>.
        /// </para>
        /// <para>
        /// Call this method to indicate that the control should begin initialization.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Overrides <see cref="C1Control.BeginInit"/>.
        /// </para>
        /// <para>
        /// Call this method to indicate that the control should begin initialization.
        /// </para>
        /// </summary>
        protected override void BeginInit()
        {
            // Initialization brackets go straight to the editor core. Unlike EndInit in the
            // ordinary pattern, the base BeginInit is not called.
            this.EditorCore.BeginInit();
        }

        /// <overload>
        /// <para>
        /// Overrides <see cref="C1Control.EndInit"/>.
        /// </para>
        /// <para>
        /// Call this method to indicate that the control should end initialization.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Overrides <see cref="C1Control.EndInit"/>.
        /// </para>
        /// <para>
        /// Call this method to indicate that the control should end initialization.
        /// </para>
        /// </summary>
        protected override void EndInit()
        {
            // Ends the editor core's initialization bracket. It must pair with the BeginInit
            // above.
            this.EditorCore.EndInit();
        }

        #endregion

        #region ** properties of editor
        /// <summary>
        /// Gets or sets the style of the drop down control. 
        /// </summary>
        /// <remarks>
        /// <para>The style of a drop down control can be ComboBox by the default value of DropDownStyle property
        /// or can found one of the specific controls: <see cref="C1ComboBox"/> or <see cref="C1ListControlBase.C1List"/>.
        /// </para>
        /// </remarks>
        /// <value>The enumeration value that determines the style of a drop down control. The default value is 
        /// <b>Default</b>.</value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownEditorBase.DropDownStyle", "The style of the drop down control.")]
        [DefaultValue(DropDownStyle.Default)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        public DropDownStyle DropDownStyle
        {
            // Getter and setter work on the local field. The text box and editor element only
            // change when the value actually differs.
            get
            {
                return this._dropDownStyle;
            }
            set
            {
                if (this._dropDownStyle != value)
                {
                    this._dropDownStyle = value;
                    // Default style gives an editable text field: I-beam cursor, text selected on
                    // entry, not read-only.
                    if (value == DropDownStyle.Default)
                    {
                        this.HostedTextBox.Cursor = Cursors.IBeam;
                        this.InitialSelection = InitialSelection.SelectAll;
                        this._editorElement.ReadOnly = false;
                    }
                    else
                    {
                        // Any other style turns the text part into a picker. The cursor becomes an
                        // arrow, the caret goes to the start and typing is blocked. This also
                        // overwrites any InitialSelection set earlier.
                        this.InitialSelection = InitialSelection.CaretAtStart;
                        this.HostedTextBox.Cursor = Cursors.Arrow;
                        this._editorElement.ReadOnly = true;
                    }
                }
            }
        }
        /// <summary>
        /// Gets a value that determines whether the user can undo the previous operation in the drop down control. 
        /// </summary>
        /// <value>The boolean value that determines whether the user can undo the previous operation in the 
        /// drop down control.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool CanUndo
        {
            // The text-box members from here on pass straight through to the hosted TextBox. They
            // throw if no hosted text box is set.
            get
            {
                return this.HostedTextBox.CanUndo;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the selected text in the drop down control remains 
        /// highlighted when the control loses focus.
        /// </summary>
        /// <value>
        /// The boolean value that indicates whether the selected text in the drop down control remains highlighted 
        /// when the control loses focus. The default value is <b>true</b>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownEditorBase.HideSelection", "Indicates whether the selected text in the drop down control remains highlighted when the control loses focus.")]
        [DefaultValue(true)]
        public bool HideSelection
        {
            get
            {
                return this.HostedTextBox.HideSelection;
            }
            set
            {
                this.HostedTextBox.HideSelection = value;
            }
        }

        /// <summary>
        /// Gets or sets the maximum number of characters the user can type or paste into the drop down control.
        /// </summary>
        /// <value>
        /// The integer value that determines the maximum number of characters the user can type or paste into the drop down control. 
        /// The default value is <b>32,767</b>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownEditorBase.MaxLength", "The maximum number of characters the user can type or paste into the drop down control.")]
        [DefaultValue(32767)]
        public int MaxLength
        {
            get
            {
                return this.HostedTextBox.MaxLength;
            }
            set
            {
                this.HostedTextBox.MaxLength = value;
            }
        }
        /// <summary>
        /// Gets or sets the selected text in the drop down control.
        /// </summary>
        /// <value>
        /// The string value that represents the selected text in the drop down control.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string SelectedText
        {
            get
            {
                return this.HostedTextBox.SelectedText;
            }
            set
            {
                this.HostedTextBox.SelectedText = value;
            }
        }

        /// <summary>
        /// Gets or sets the starting point of text selected in the drop down control.
        /// </summary>
        /// <value>
        /// The integer value that represents the starting point of text selected in the drop down control.
        /// </value>
        [C1Category("Appearance")]
        [C1Description("C1DropDownEditorBase.SelectionStart", "The starting point of text selected in the drop down control.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionStart
        {
            get
            {
                return this.HostedTextBox.SelectionStart;
            }
            set
            {
                this.HostedTextBox.SelectionStart = value;
            }
        }

        /// <summary>
        /// Gets or sets the number of characters selected in the drop down control.
        /// </summary>
        /// <value>
        /// The integer value that represents the starting point of text selected in the drop down control.
        /// </value>
        [C1Category("Appearance")]
        [C1Description("C1DropDownEditorBase.SelectionLength", "The number of characters selected in the drop down control.")]
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int SelectionLength
        {
            get
            {
                return this.HostedTextBox.SelectionLength;
            }
            set
            {
                this.HostedTextBox.SelectionLength = value;
            }
        }

        /// <summary>
        /// Gets the length of text in the control.
        /// </summary>
        /// <value>
        /// The integer value that represents the length of text in the control.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int TextLength
        {
            get
            {
                return this.HostedTextBox.TextLength;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the defined shortcuts are enabled.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Ctrl+Z performs the undo function.
        /// </para>
        /// </remarks>
        /// <value>
        /// The boolean value indicating whether the defined shortcuts are enabled. The default is <c>true</c>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.ShortcutsEnabled", "Indicates whether the defined shortcuts are enabled.")]
        [DefaultValue(true)]
        public bool ShortcutsEnabled
        {
            get
            {
                return this.HostedTextBox.ShortcutsEnabled;
            }
            set
            {
                this.HostedTextBox.ShortcutsEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the text in the drop down control should appear as the default password character.
        /// </summary>
        /// <value>
        /// The boolean value that indicates whether the text in the drop down control should appear as the default 
        /// password character. The default value is <B>false</B>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownEditorBase.UseSystemPasswordChar", "Indicates whether the text in the drop down control should appear as the default password character.")]
        [DefaultValue(false)]
        public bool UseSystemPasswordChar
        {
            get
            {
                return this.HostedTextBox.UseSystemPasswordChar;
            }
            set
            {
                this.HostedTextBox.UseSystemPasswordChar = value;
            }
        }

        /// <summary>
        /// Gets or sets a custom System.Windows.Forms.AutoCompleteStringCollection to use when the 
        /// AutoCompleteSource property is set to CustomSource.
        /// </summary>
        /// <value>
        /// An System.Windows.Forms.AutoCompleteStringCollection that represents a custom string collection used
        /// for automatic completion.
        /// </value>
        [C1Description("C1TextBox.AutoCompleteCustomSource", "A custom StringCollection to use when the AutoCompleteSource property is set to CustomSource.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Editor("System.Windows.Forms.Design.StringCollectionEditor, System.Design.Core", typeof(UITypeEditor))]
        public virtual AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return this.HostedTextBox.AutoCompleteCustomSource;
            }
            set
            {
                this.HostedTextBox.AutoCompleteCustomSource = value;
            }
        }

        /// <overload>
        /// <para>
        /// Determines whether to serialize the <see cref="AutoCompleteCustomSource"/> property.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to determine whether to serialize the <see cref="AutoCompleteCustomSource"/> property.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether to serialize the <see cref="AutoCompleteCustomSource"/> property.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to determine whether to serialize the <see cref="AutoCompleteCustomSource"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// System.Boolean
        /// <para>
        /// An object reference that represents the object for which to return the serialization option.
        /// </para>
        /// </returns>
        protected bool ShouldSerializeAutoCompleteCustomSource()
        {
            // A null collection or an empty one is not persisted. Only a list with at least one
            // entry goes into designer code.
            return this.AutoCompleteCustomSource != null && this.AutoCompleteCustomSource.Count > 0;
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="AutoCompleteCustomSource"></see> property to the default value.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to reset the 
        /// <see cref="AutoCompleteCustomSource"></see> property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="AutoCompleteCustomSource"></see> property to the default value.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to reset the 
        /// <see cref="AutoCompleteCustomSource"></see> property to its default value.
        /// </para>
        /// </summary>
        protected void ResetAutoCompleteCustomSource()
        {
            // Clears the existing collection in place rather than replacing it, so references held
            // elsewhere see the change.
            this.AutoCompleteCustomSource?.Clear();
        }

        /// <summary>
        /// Gets or sets a value that specifies the source of complete strings used
        /// for automatic completion. The default is System.Windows.Forms.AutoCompleteSource.None.
        /// </summary>
        /// <value>
        /// One of the System.Windows.Forms.AutoCompleteSource values.
        /// </value>
        [C1Description("C1TextBox.AutoCompleteSource", "Specifies the source of complete strings used for automatic completion.")]
        [DefaultValue(AutoCompleteSource.None)]
        public virtual AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return this.HostedTextBox.AutoCompleteSource;
            }
            set
            {
                this.HostedTextBox.AutoCompleteSource = value;
            }
        }

        /// <summary>
        /// Gets or sets a value that specifies the mode of the automatic completion feature. 
        /// The default is System.Windows.Forms.AutoCompleteMode.None.
        /// </summary>
        /// <value>
        /// One of the System.Windows.Forms.AutoCompleteMode values.
        /// </value>
        [DefaultValue(AutoCompleteMode.None)]
        [C1Description("C1DropDownTextControlBase.AutoCompleteMode", "An option that controls how automatic completion works for the control.")]
        public virtual AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return this.HostedTextBox.AutoCompleteMode;
            }
            set
            {
                this.HostedTextBox.AutoCompleteMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicates how an Escape key press will restore original value when the user modifies the input text.
        /// </summary>
        /// <value>
        /// The boolean value that indicates how an Escape key press will restore original value when the user modifies the input text.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.AcceptsEscape", "Indicates if the Escape key that cancels modified value is handled by the control without passing it to the owner form (AcceptsEscape=True), or it is then passed to the form and can close it if the form has CancelButton (AcceptsEscape=False).")]
        [DefaultValue(true)]
        public bool AcceptsEscape
        {
            // Escape handling is kept by the editor core, not by the text box.
            get
            {
                return this.EditorCore.AcceptsEscape;
            }
            set
            {
                this.EditorCore.AcceptsEscape = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating how text is aligned in a drop down control.
        /// </summary>
        /// <remarks>
        /// <para>
        /// Use this property to select whether the text in a drop down control should appear left aligned, right aligned, or centered.
        /// The default value is the HorizontalAlignment enumeration value Left.
        /// </para>
        /// </remarks>
        /// <value>
        /// The <see cref="HorizontalAlignment"/> enumeration value that indicates how text is aligned in a drop down control.
        /// The default value is <b>Left</b>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownTextControlBase.TextAlign", "Indicates how text is aligned in a drop down control.")]
        [DefaultValue(HorizontalAlignment.Left)]
        public HorizontalAlignment TextAlign
        {
            // Alignment is stored on the view. A change still reaches TextAlignChanged through the
            // inner box's handler hooked in SetHostedControl.
            get
            {
                return this._view.HorizontalAlignment;
            }
            set
            {
                this._view.HorizontalAlignment = value;
            }
        }

        /// <summary>
        /// Gets or sets the character used to mask characters of a password in a single-line drop down control.
        /// </summary>
        /// <value>
        /// The character used to mask characters of a password in a single-line drop down control.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownTextControlBase.PasswordChar", "The character used to mask characters of a password in a single-line drop down control.")]
        [DefaultValue('\0')]
        public char PasswordChar
        {
            get
            {
                return this.HostedTextBox.PasswordChar;
            }
            set
            {
                this.HostedTextBox.PasswordChar = value;
            }
        }

        /// <summary>
        /// Gets or sets whether the drop down control modifies the case of characters as they are typed.
        /// </summary>
        /// <value>
        /// Indicates whether the drop down control modifies the case of characters as they are typed and, if it does, how it modifies them. 
        /// The default value is <b>Normal</b>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownTextControlBase.CharacterCasing", "Indicates whether the drop down control modifies the case of characters as they are typed.")]
        [DefaultValue(CharacterCasing.Normal)]
        public CharacterCasing CharacterCasing
        {
            get
            {
                return this.HostedTextBox.CharacterCasing;
            }
            set
            {
                this.HostedTextBox.CharacterCasing = value;
            }
        }

        /// <overload>
        /// <para>
        /// Gets the pre-validation settings affecting pre-validation in the control.
        /// </para>
        ///  <para>
        /// Provides pre-validation for the raw input string validation in the control.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets the pre-validation settings affecting pre-validation in the control.
        /// </para>
        ///  <para>
        /// Provides pre-validation for the raw input string validation in the control.
        /// </para>
        /// </summary>
        /// <value>
        /// A <see cref="PrenvoZoation"/> instance that contains pre-validation settings 
        /// affecting raw string validation.
        /// </value>
        [C1Category("Data")]
        [C1Description("C1TextBox.PrenvoZoation", "The validation rules applied before parsing, that is, before converting the string entered by the user to the DataType (raw string validation).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        public PrenvoZoation PrenvoZoation
        {
            // Get-only property. The instance is created once in the constructor, and designers
            // fill its content in place rather than replacing it.
            get;
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="PrenvoZoation"/> property
        /// contains settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="PrenvoZoation"/> property.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="PrenvoZoation"/> property
        /// contains settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="PrenvoZoation"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// System.Boolean
        /// <para>
        /// An object reference represents the object for which to return the serialization option.
        /// </para>
        /// </returns>
        protected bool ShouldSerializePrenvoZoation()
        {
            // Persisted when any member of the settings object differs from its default.
            return ObjectExtensions.ShouldSerializeAny(this.PrenvoZoation);
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="PrenvoZoation"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// reset the <see cref="PrenvoZoation"/>
        /// property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="PrenvoZoation"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// reset the <see cref="PrenvoZoation"/>
        /// property to its default value.
        /// </para>
        /// </summary>
        protected void ResetPrenvoZoation()
        {
            // Resets the settings object's members. The instance itself and its event
            // subscriptions are kept.
            this.PrenvoZoation.Reset();
        }

        /// <overload>
        /// <para>
        /// Gets or sets the settings affecting error handling in the drop down control.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets the settings affecting error handling in the drop down control.
        /// </para>
        /// </summary>
        /// <value>
        /// A <see cref="ErrorInfo"/> instance that contains error handling settings for the drop down control.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.ErrorInfo", "The settings affecting error handling in the control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ErrorInfo ErrorInfo
        {
            get;
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="ErrorInfo"/> property contains
        /// settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to determine whether
        /// to serialize the <see cref="ErrorInfo"/> property.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="ErrorInfo"/> property contains
        /// settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to determine whether
        /// to serialize the <see cref="ErrorInfo"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// System.Boolean
        /// <para>
        /// An object reference represents the object for which to return the serialization option.
        /// </para>
        /// </returns>
        protected bool ShouldSerializeErrorInfo()
        {
            return ObjectExtensions.ShouldSerializeAny(this.ErrorInfo);
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="ErrorInfo"/> property to its default value.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to reset the <see cref="ErrorInfo"/>
        /// property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="ErrorInfo"/> property to its default value.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to reset the <see cref="ErrorInfo"/>
        /// property to its default value.
        /// </para>
        /// </summary>
        protected void ResetErrorInfo()
        {
            this.ErrorInfo.Reset();
        }

        /// <overload>
        /// <para>
        /// Gets the format used to display the value when the drop down control is in display mode.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets the format used to display the value when the drop down control is in display mode.
        /// </para>
        /// </summary>
        /// <value>
        /// A <see cref="FormatInfo"/> instance that represents the display format of drop down control when it is in display mode.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.DisplayFormat", "The format used to display the value when the control is in display mode.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FormatInfo DisplayFormat
        {
            get;
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="DisplayFormat"/> property contains
        /// settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support the VS.NET designer services to determine whether
        /// to serialize the <see cref="DisplayFormat"/> property.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="DisplayFormat"/> property contains
        /// settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support the VS.NET designer services to determine whether
        /// to serialize the <see cref="DisplayFormat"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// System.Boolean
        /// <para>
        /// The serialization status of the <see cref="DisplayFormat"/> property.
        /// True indicates the property should be serialized.
        /// </para>
        /// </returns>
        protected bool ShouldSerializeDisplayFormat()
        {
            return ObjectExtensions.ShouldSerializeAny(this.DisplayFormat);
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="DisplayFormat"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to reset the 
        /// <see cref="DisplayFormat"/> property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="DisplayFormat"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to reset the 
        /// <see cref="DisplayFormat"/> property to its default value.
        /// </para>
        /// </summary>
        protected void ResetDisplayFormat()
        {
            this.DisplayFormat.Reset();
        }

        /// <overload>
        /// <para>
        /// Gets the format used to display the value when the drop down control is in edit mode.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets the format used to display the value when the drop down control is in edit mode.
        /// </para>
        /// </summary>
        /// <value>
        /// A <see cref="FormatInfo"/> instance that represents the format used to display the value when the drop down control is in edit mode.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.EditFormat", "The format used to display the value when the control is in edit mode (has input focus and is not read-only).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public FormatInfo EditFormat
        {
            get;
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="EditFormat"/> property contains settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support the VS.NET designer services to determine whether to serialize the
        /// <see cref="EditFormat"/> property.
        /// </para>
        /// </overload>
        ///  <summary>
        /// <para>
        /// Determines whether the <see cref="EditFormat"/> property contains settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support the VS.NET designer services to determine whether to serialize the
        /// <see cref="EditFormat"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// A boolean value is returned. True indicates the property should be serialized.
        /// </returns>
        protected bool ShouldSerializeEditFormat()
        {
            return ObjectExtensions.ShouldSerializeAny(this.EditFormat);
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="EditFormat"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support the VS.NET designer services to reset the
        /// <see cref="EditFormat"/> property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="EditFormat"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support the VS.NET designer services to reset the
        /// <see cref="EditFormat"/> property to its default value.
        /// </para>
        /// </summary>
        protected void ResetEditFormat()
        {
            this.EditFormat.Reset();
        }

        /// <overload>
        /// <para>
        /// Gets the post-validation settings affecting post-validation in the drop down control.
        /// </para>
        /// <para>
        /// Provides post-validation for the typed validation in the control.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets the post-validation settings affecting post-validation in the drop down control.
        /// </para>
        /// <para>
        /// Provides post-validation for the typed validation in the control.
        /// </para>
        /// </summary>
        /// <value>
        /// A <see cref="PostValidation"/> instance that contains post-validation settings affecting post-validation. 
        /// </value>
        [C1Category("Data")]
        [C1Description("C1TextBox.PostValidation", "The validation rules applied after parsing, that is, after converting the string entered by the user to the DataType (typed validation).")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [Localizable(true)]
        public PostValidation PostValidation
        {
            get;
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="PostValidation"/> property contains
        /// settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to determine
        /// whether to serialize the <see cref="PostValidation"/> property.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="PostValidation"/> property contains
        /// settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to determine
        /// whether to serialize the <see cref="PostValidation"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// True indicates the property should be serialized.
        /// </returns>
        protected bool ShouldSerializePostValidation()
        {
            return ObjectExtensions.ShouldSerializeAny(this.PostValidation);
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="PostValidation"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// reset the <see cref="PostValidation"/> property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="PostValidation"/> property to its default value.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// reset the <see cref="PostValidation"/> property to its default value.
        /// </para>
        /// </summary>
        protected void ResetPostValidation()
        {
            this.PostValidation.Reset();
        }

        /// <overload>
        ///  <para>
        /// Gets the settings affecting parsing in the drop down control.
        /// </para>
        /// <para>
        /// Provides parsing for converting the string entered by the user to the data type.
        /// </para>
        /// </overload>
        /// <summary>
        ///  <para>
        /// Gets the settings affecting parsing in the drop down control.
        /// </para>
        /// <para>
        /// Provides parsing for converting the string entered by the user to the data type.
        /// </para>
        /// </summary>
        /// <value>
        /// A <see cref="ParseInfo"/> instance that contains the parsing rules for converting a string to DataType.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.ParseInfo", "The settings affecting parsing, that is, converting the string entered by the user to the data type.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public ParseInfo ParseInfo
        {
            get;
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="ParseInfo"/> property contains
        /// settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="ParseInfo"/> property.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="ParseInfo"/> property contains
        /// settings that are different from the default settings.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="ParseInfo"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// False indicates the property should not be serialized.
        /// </returns>
        protected bool ShouldSerializeParseInfo()
        {
            return ObjectExtensions.ShouldSerializeAny(this.ParseInfo);
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="ParseInfo"/> property to its default value.
        /// </para>
        /// <para>Used by containers that support VS.NET designer services
        /// to reset the <see cref="ParseInfo"/> property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="ParseInfo"/> property to its default value.
        /// </para>
        /// <para>Used by containers that support VS.NET designer services
        /// to reset the <see cref="ParseInfo"/> property to its default value.
        /// </para>
        /// </summary>
        protected void ResetParseInfo()
        {
            this.ParseInfo.Reset();
        }

        /// <overload>
        /// <para>
        /// Gets or sets the member of the data source object to which the drop down control is bound.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets the member of the data source object to which the drop down control is bound.
        /// </para>
        /// </summary>
        /// <value>
        /// A string that specifies the member of the data source object to which the drop down control is
        /// bound. The default value is <b>Empty</b>.
        /// </value>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataMember", "The member of the data source object to which the control is bound.")]
        [DefaultValue("")]
        [Editor("System.Windows.Forms.Design.DataMemberFieldEditor, System.Design.Core", typeof(UITypeEditor))]
        [MergableProperty(false)]
        public override string DataMember
        {
            get
            {
                // Data binding and typed-value members below are kept by the editor core. This
                // control holds no copy of them.
                return this.EditorCore.DataMember;
            }
            set
            {
                this.EditorCore.DataMember = value;
            }
        }

        /// <overload>
        /// <para>
        /// Gets or sets the data source to which to bind.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets the data source to which to bind.
        /// </para>
        /// </summary>
        /// <value>An object that represents the data source. The default is a null reference
        /// (Nothing in Visual Basic).</value>
        /// <remarks>
        /// <para>
        /// The <see cref="DataSource"/> property can be set to any valid data source object. A valid data source
        /// is an object that can supply a collection of D.NET controls. An example of a valid data source is a DataSet object.
        /// </para>
        ///
        /// <para>
        /// Once the <see cref="DataSource"/> property is set, the data source object can be bound to the user interface.
        /// In this case, a binding manager object is created and can be accessed through the form or control's
        /// System.Windows.Forms.BindingContext property. At this point, the
        /// form or control will update itself to reflect the current list and sets its underlying data
        /// source object. When the <see cref="DataSource"/> property is set by the development environment's design-time
        /// features, users of the component must then supply an instance of a data source.
        /// </para>
        /// </remarks>
        /// <seealso cref="DataMember"/>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataSource", "The data source object to which the control is bound.")]
        [DefaultValue(null)]
        [TypeConverter(typeof(DataSourceConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        [MergableProperty(false)]
        public override object DataSource
        {
            get
            {
                return this.EditorCore.DataSource;
            }
            set
            {
                this.EditorCore.DataSource = value;
            }
        }

        /// <overload>
        /// <para>
        /// Gets or sets the DataType object that specifies the data type of the <see cref="Value"/> property.
        /// </para>
        /// </overload>
        ///  <summary>
        /// <para>
        /// Gets or sets the DataType object that specifies the data type of the <see cref="Value"/> property.
        /// </para>
        /// </summary>
        /// <value>The DataType object that specifies the data type of the drop down control.</value>
        [C1Category("Data")]
        [C1Description("C1CheckBox.DataType", "The type of the Value property.")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(DataTypeConverter))]
        [DefaultValue(typeof(string))]
        public virtual Type DataType
        {
            get
            {
                return this.EditorCore.DataType;
            }
            set
            {
                this.EditorCore.DataType = value;
            }
        }

        /// <overload>
        /// <para>
        /// Gets or sets the current typed value represented by the drop down control.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets the current typed value represented by the drop down control.
        /// </para>
        /// </summary>
        /// <value>
        /// An vlue that represents the current typed value represented by the drop down control.
        /// </value>
        [C1Category("Data")]
        [C1Description("C1CheckBox.Value", "The current DataType representation of the visual information contained in the control.")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [Bindable(true)]
        [TypeConverter(typeof(MultitypeValueConverter))]
        [Editor("C1.Win.Input.Design.MultitypeValueEditor", typeof(UITypeEditor))]
        [Localizable(true)]
        public virtual object Value
        {
            get
            {
                return this.EditorCore.Value;
            }
            set
            {
                this.EditorCore.Value = value;
            }
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="Value"/> property contains
        /// settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="Value"/> property.
        /// </para>
        /// </overload>
        /// <remarks>
        /// <para>
        /// This method is used by the designer to determine whether the value of the Value property should be serialized.
        /// This only occurs when the current value is not empty.
        /// </para>
        /// <para>
        /// This method will return <b>false</b> if the Value is DB.NULL. So that designer cannot serialized this property.
        /// </para>
        /// </remarks>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="Value"/> property contains
        /// settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="Value"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// True indicates the property should be serialized.
        /// </returns>
        /// <seealso cref="ResetValue"/>
        protected bool ShouldSerializeValue()
        {
            // Reference comparison with the DBNull singleton. Every value except DBNull.Value is
            // persisted, including null.
            return this.Value != (object)DBNull.Value;
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="Value"/> property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="Value"/> property to its default value.
        /// </para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method resets the Value to the default Value of DBNull. If the <see cref="DataType"/> is DBNull and there is
        /// no data bound to the control, calling this method will have no effect. The designer uses this method
        /// for resetting the Value to the default of DBNull. Your code should never have much call for it.
        /// </para>
        /// </remarks>
        /// <seealso cref="ShouldSerializeValue"/>
        protected void ResetValue()
        {
            // DBNull is the reset state that ShouldSerializeValue treats as the default.
            this.Value = DBNull.Value;
        }

        /// <summary>
        /// Gets or sets the text associated with the drop down control.
        /// </summary>
        /// <value>
        /// The string value that represents the text associated with this control.
        /// </value>
        [C1Category("Appearance")]
        [C1Description("C1ButtonBase.Text", "The text associated with this control.")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override string Text
        {
            get
            {
                // Text lives in the hosted text box, and the designer hides it.
                // ShouldSerializeText decides when it is persisted anyway.
                return this.HostedTextBox.Text;
            }
            set
            {
                this.HostedTextBox.Text = value;
            }
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="Text"/> property should be persisted.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to determine 
        /// whether the <see cref="Text"/> property should be persisted.
        /// </para>
        /// </overload>
        /// <remarks>
        /// <para>
        /// The <see cref="Text"/> property can be persisted in the designed version of the form 
        /// by set the <see cref="DataType"/> as String type.
        /// </para>
        /// </remarks>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="Text"/> property should be persisted.
        /// </para>
        /// <para>
        /// Called by containers supporting the VS.NET designer to determine 
        /// whether the <see cref="Text"/> property should be persisted.
        /// </para>
        /// </summary>
        protected bool ShouldSerializeText()
        {
            // Text is persisted only for string-typed editors with nonempty text. For other types,
            // Value carries the state.
            return this.DataType == typeof(string) && this.Text != string.Empty;
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="Text"/> property to the default value.
        /// </para>
        /// </overload>
        /// <remarks>
        /// <para>
        /// Resets the Text property to the default value. The default Value is an empty string. If the <see cref="DataType"/> is 
        /// not the string type and there is no data bound to the control, calling this method will have no effect. 
        /// The designer uses this method for resetting the Text to the default. Your code should never have call.
        /// </para>
        /// </remarks>
        protected void ResetText()
        {
            this.Text = string.Empty;
        }

        /// <overload>
        /// <para>
        /// Gets or sets a value indicating how the Value is converted to and from a string.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets a value indicating how the Value is converted to and from a string.
        /// </para>
        /// </summary>
        /// <value>
        /// The System.Text.FormatType value that indicates how the Value is converted to and from a string. 
        /// The default is FormatType.DefaultFormat.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.FormatType", "The enumeration value determining the formatting method, including standard .NET format specifies, custom and programmatic formatting.")]
        [DefaultValue(FormatType.DefaultFormat)]
        [TypeConverter(typeof(FormatTypeConverter))]
        [RefreshProperties(RefreshProperties.Repaint)]
        public virtual FormatType FormatType
        {
            get
            {
                return this.EditorCore.FormatType;
            }
            set
            {
                this.EditorCore.FormatType = value;
            }
        }

        /// <summary>
        /// Gets or sets the custom format applied to the Value when FormatType is set to FormatType.CustomFormat.
        /// </summary>
        /// <value>
        /// A string value that represents the custom format applied to the drop down control when FormatType is set to FormatType.CustomFormat.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.CustomFormat", "Custom format specifies used if FormatType property is CustomFormat.")]
        [DefaultValue("")]
        public string CustomFormat
        {
            get
            {
                return this.EditorCore.CustomFormat;
            }
            set
            {
                this.EditorCore.CustomFormat = value;
            }
        }

        /// <summary>
        /// Gets or sets the string representing a DbNull value.
        /// </summary>
        /// <value>
        /// A string value that represents the string representing a DbNull value.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.NullText", "The string representing a DbNull value.")]
        [DefaultValue("")]
        public string NullText
        {
            get
            {
                return this.EditorCore.NullText;
            }
            set
            {
                this.EditorCore.NullText = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether empty strings are interpreted as null values (System.DbNull).
        /// </summary>
        /// <value>
        /// A bool value that indicates whether empty strings are interpreted as null values(System.DbNull).
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.EmptyAsNull", "Indicates whether empty strings are interpreted as null values (System.DbNull).")]
        [DefaultValue(false)]
        public bool EmptyAsNull
        {
            get
            {
                return this.EditorCore.EmptyAsNull;
            }
            set
            {
                this.EditorCore.EmptyAsNull = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether string comparisons are case-sensitive.
        /// </summary>
        /// <value>
        /// A bool value that indicates whether string comparisons are case-sensitive.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.CaseSensitive", "Indicates whether string comparisons are case-sensitive.")]
        [DefaultValue(false)]
        public bool CaseSensitive
        {
            get
            {
                return this.EditorCore.CaseSensitive;
            }
            set
            {
                this.EditorCore.CaseSensitive = value;
            }
        }

        /// <overload>
        /// <para>
        /// Gets or sets a value indicating whether the drop down control should remove leading spaces from the string content.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether the drop down control should remove leading spaces from the string content.
        /// </para>
        /// </summary>
        /// <value>
        /// The bool value that is set to false or true to specify if the drop down control should remove leading spaces from the string content.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.TrimStart", "Indicates whether leading spaces are removed.")]
        [DefaultValue(false)]
        public bool TrimStart
        {
            get
            {
                return this.EditorCore.TrimStart;
            }
            set
            {
                this.EditorCore.TrimStart = value;
            }
        }

        /// <overload>
        /// <para>
        /// Gets or sets a value indicating whether the drop down control should remove trailing spaces from the string content.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether the drop down control should remove trailing spaces from the string content.
        /// </para>
        /// </summary>
        /// <value>
        /// The bool value that is set to false or true to specify if the drop down control should remove trailing spaces from the string content.
        /// </value>
        [C1Category("Format")]
        [C1Description("C1TextBox.TrimEnd", "Indicates whether trailing spaces are removed.")]
        [DefaultValue(true)]
        public bool TrimEnd
        {
            get
            {
                return this.EditorCore.TrimEnd;
            }
            set
            {
                this.EditorCore.TrimEnd = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop down control should count the MaxLength in chars or bytes.
        /// </summary>
        /// <value>
        /// The enumeration value of the unit for counting for the MaxLength property.The default value is Char.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.MaxLengthUnit", "Determines the unit for counting for the MaxLength property.")]
        [DefaultValue(LengthUnit.Char)]
        public LengthUnit MaxLengthUnit
        {
            get
            {
                return this.EditorCore.MaxLengthUnit;
            }
            set
            {
                this.EditorCore.MaxLengthUnit = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop down control should be disabled 
        /// when it is bound to an empty data source, i.e. CurrencyManager.Count = 0.
        /// </summary>
        /// <value>
        /// The bool value that is set to false or true to specify the drop down control disable state when 
        /// it is bound to an empty data source, is CurrencyManager.Count equal to 0.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.DisableOnNoData", "Indicates whether the text box should be disabled when it is bound to an empty data source, i.e. CurrencyManager.Count = 0.")]
        [DefaultValue(true)]
        public bool DisableOnNoData
        {
            get
            {
                return this.EditorCore.DisableOnNoData;
            }
            set
            {
                this.EditorCore.DisableOnNoData = value;
            }
        }

        /// <summary>
        /// Gets or sets the vertical alignment of the content in this drop down control.
        /// </summary>
        /// <value>
        /// The enumeration value that specifies the vertical alignment of the content in the drop down control.
        /// The default value is <b>Top</b>.
        /// </value>
        [C1Category("Appearance")]
        [C1Description("C1TextBox.VerticalAlign", "Specifies the vertical alignment of the content in the control.")]
        [DefaultValue(VerticalAlignment.Top)]
        public VerticalAlignment VerticalAlign
        {
            get
            {
                return this._view.VerticalAlignment;
            }
            set
            {
                // The event fires only on a real change. Setting the same alignment again raises
                // nothing.
                if (this._view.VerticalAlignment != value)
                {
                    this._view.VerticalAlignment = value;
                    this.OnVerticalAlignChanged(EventArgs.Empty);
                }
            }
        }

        /// <overload>
        /// <para>
        /// Gets or sets a value indicating whether the drop down 
        /// control should exit the edit mode when Left or Right key was pressed.
        /// </para>
        /// <para>
        /// By default, control can exit the edit mode on End or Home key only.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets or sets a value indicating whether the drop down 
        /// control should exit the edit mode when Left or Right key was pressed.
        /// </para>
        /// <para>
        /// By default, control can exit the edit mode on End or Home key only.
        /// </para>
        /// </summary> 
        /// <value>
        /// The enumeration value of the left and right key exit behavior. The default value is <b>None</b>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.ExitOnLeftRightKey", "Defines whether the focus automatically moves to the previous or next control.")]
        [DefaultValue(ExitOnLeftRightKey.None)]
        public ExitOnLeftRightKey ExitOnLeftRightKey
        {
            get
            {
                return this.EditorCore.ExitOnLeftRightKey;
            }
            set
            {
                this.EditorCore.ExitOnLeftRightKey = value;
            }
        }

        /// <summary>
        /// Gets a value indicating selection mode used when an input control is entering
        /// in edit mode.
        /// </summary>
        /// <value>
        /// A value indicating selection mode used when an input control is entering in edit mode.
        /// The default value is <b>SelectAll</b>.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.InitialSelection", "The selection position when a control receives input focus.")]
        [DefaultValue(InitialSelection.SelectAll)]
        public InitialSelection InitialSelection
        {
            get
            {
                return this.EditorCore.InitialSelection;
            }
            set
            {
                this.EditorCore.InitialSelection = value;
            }
        }

        /// <overload>
        /// <para>
        /// Determines whether the <see cref="InitialSelection"/> property contains
        /// settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="InitialSelection"/> property.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether the <see cref="InitialSelection"/> property contains
        /// settings that are different from the defaults.
        /// </para>
        /// <para>
        /// Used by containers that support VS.NET designer services to
        /// determine whether to serialize the <see cref="InitialSelection"/> property.
        /// </para>
        /// </summary>
        /// <returns>
        /// True indicates the property should be serialized.
        /// </returns>
        protected bool ShouldSerializeInitialSelection()
        {
            // The default is asked of the editor core rather than taken from the attribute. A
            // DropDownStyle change moves InitialSelection away from SelectAll, and that state is
            // then persisted.
            return !(this.InitialSelection == this.EditorCore.DefaultInitialSelection);
        }

        /// <overload>
        /// <para>
        /// Resets the <see cref="InitialSelection"/> property to its default value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Resets the <see cref="InitialSelection"/> property to its default value.
        /// </para>
        /// </summary>
        /// <seealso cref="ShouldSerializeInitialSelection"/>
        protected void ResetInitialSelection()
        {
            this.InitialSelection = this.EditorCore.DefaultInitialSelection;
        }

        /// <summary>
        /// Gets or sets the culture-specific formatting information used with CultureInfo.
        /// </summary>
        /// <value>
        /// The culture-specific formatting information,such as the currency symbol
        /// used in a group currency mask, and the decimal separator used when EditMask is set to 
        /// EditMaskType.Currency.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public virtual System.Globalization.CultureInfo CultureInfo
        {
            get
            {
                return this.EditorCore.CultureInfo;
            }
            set
            {
                this.EditorCore.CultureInfo = value;
            }
        }

        /// <summary>
        /// Gets or sets the value indicate whether draw red dotted line around if Value is empty.
        /// </summary>
        [C1Category("Behavior")]
        [C1Description("C1TextBox.MarkEmpty", "Indicates need draws a red dotted line if Value is empty or not.")]
        [DefaultValue(false)]
        public bool MarkEmpty
        {
            get
            {
                return this._view.MarkEmpty;
            }
            set
            {
                this._view.MarkEmpty = value;
            }
        }

        /// <summary>
        /// Gets or sets the textual place holder, that is displayed by drop down control 
        /// to prompt the user for information.
        /// </summary>
        /// <value>
        /// The string that represents the textual place holder, that is displayed by drop down control 
        /// to prompt the user for information.
        /// </value>
        [C1Category("Appearance")]
        [C1Description("C1DropDownTextControlBase.Placeholder", "The textual place holder, that is displayed by drop down control to prompt the user for information.")]
        [DefaultValue("")]
        public string Placeholder
        {
            get
            {
                return this.EditorCore.PlaceHolder;
            }
            set
            {
                this.EditorCore.PlaceHolder = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the floating placeholder is enabled.
        /// </summary>
        /// <value>
        /// True if the floating placeholder is enabled, False if it is not.
        /// </value>
        [C1Category("Behavior")]
        [C1Description("C1DropDownTextControlBase.FloatingPlaceholderEnabled", "Indicates whether the floating placeholder is enabled.")]
        [DefaultValue(false)]
        public bool FloatingPlaceholderEnabled
        {
            get
            {
                return this._view.FloatingPlaceHolderEnabled;
            }
            set
            {
                this._view.FloatingPlaceHolderEnabled = value;
            }
        }

        /// <summary>
        /// Gets or sets the border type of the drop down control.
        /// </summary>
        /// <value>
        /// The BorderStyle enumeration value that specifies the border type of the drop down control. The default value is <b>FixedSingle</b>.
        /// </value>
        [C1Category("Appearance")]
        [C1Description("C1TextBox.BorderStyle", "The border type of the text box control.")]
        [DefaultValue(BorderStyle.FixedSingle)]
        public BorderStyle BorderStyle
        {
            get
            {
                return this._view.BorderStyle;
            }
            set
            {
                // The style is reapplied only on a real change, so the new border is redrawn and
                // laid out.
                if (this._view.BorderStyle != value)
                {
                    this._view.BorderStyle = value;
                    this.ApplyStyle();
                }
            }
        }

        /// <summary>
        /// Gets a value indicating that the control is in read-only mode.
        /// </summary>
        /// <value>
        /// A value indicating whether the drop down control is read only. The default value is <b>False</b>.
        /// </value>
        [DefaultValue(false)]
        [C1Category("Behavior")]
        [RefreshProperties(RefreshProperties.Repaint)]
        [C1Description("C1TextBox.ReadOnly", "Controls whether the text in the edit control can be changed or not.")]
        public bool ReadOnly
        {
            get
            {
                return this._view.ReadOnly;
            }
            set
            {
                this._view.ReadOnly = value;
            }
        }
        #endregion

        #region ** public methods

        /// <overload>
        /// <para>
        /// Verifies the <see cref="Text"/> and determines whether the Text can be
        /// converted into the data type.
        /// </para>
        /// <para>
        /// This will raise parsing, which allows for custom parsing, then convert 
        /// the Text to the data type.
        /// </para>
        /// </overload>
        ///  <summary>
        /// <para>
        /// Verifies the <see cref="Text"/> and determines whether the Text can be
        /// converted into the data type.
        /// </para>
        /// <para>
        /// This will raise parsing, which allows for custom parsing, then convert 
        /// the Text to the data type.
        /// </para>
        /// </summary>
        /// <exception cref="OverflowException">The Text is too large to fit in the <see cref="DataType"/>.</exception>
        /// <exception cref="FormatException">The Text cannot be converted to the <see cref="DataType"/>.</exception>
        /// <remarks>
        /// <para>
        /// The Value will be updated if the Text has been converted into the 
        /// <see cref="DataType"/> successfully. Please note that the Text may be changed 
        /// as well if any formatting has been applied.
        /// </para>
        /// <para>
        /// If the Text is a null reference (Nothing in VB), an empty string "" or 
        /// a string representing <see cref="NullText"/>, the Value will be set to DBNull. It is the same operation as 
        /// the data binding update process as well, the method can be invoked again if the data source has received
        /// the new Value.
        /// </para>
        /// </remarks>
        /// <see cref="UpdateValueWithCurrentText"/>
        public void ValidateText()
        {
            // Parsing, validation and any resulting exceptions all come from the editor core.
            this.EditorCore.ValidateText();
        }


        /// <overload>
        /// <para>
        /// Verifices the <see cref="Text"/> and determines whether the Text can be
        /// converted into the <see cref="Value"/> type.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Verifices the <see cref="Text"/> and determines whether the Text can be
        /// converted into the <see cref="Value"/> type.
        /// </para>
        /// </summary>
        /// <returns>True if the Text can be converted to the Value type, or False if not.</returns>
        /// <remarks>
        /// <para>
        /// The Value will be updated if the Text has been converted into the 
        /// <see cref="DataType"/> successfully. Please note that the Text may be changed as well if 
        /// any formatting has been applied.
        /// </para>
        /// <para>
        /// If the Text is a null reference (Nothing in VB), an empty string "" or 
        /// a string representing <see cref="NullText"/>, the Value set to DBNull. It is the same operation as 
        /// the data binding update process as well, the method can be invoked again if the data source has received
        /// the new Value.
        /// </para>
        /// </remarks>
        /// <seealso cref="ValidateText"/>
        public bool UpdateValueWithCurrentText()
        {
            return this.EditorCore.UpdateValueWithCurrentText();
        }

        /// <summary>
        /// Check validation result.
        /// </summary>
        public bool CheckValidationResult(ErrorReason reason, ref object parsedValue, ErrorInfo errorInfo)
        {
            // Forwards the parse result and error settings to the editor core. parsedValue may be
            // replaced there.
            return this.EditorCore.CheckValidationResult(reason, ref parsedValue, errorInfo);
        }

        /// <summary>
        /// Parse the methods of input string.
        /// </summary>
        public ErrorReason ParseContent(out object parsedValue, ErrorInfo errorInfo)
        {
            return this.EditorCore.ParseContent(out parsedValue, errorInfo);
        }

        /// <overload>
        /// <para>
        /// Selects a range of text in the <see cref="Text"/>.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Selects a range of text in the <see cref="Text"/>.
        /// </para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// The method shows the input caret if it is not being shown.
        /// </para>
        /// </remarks>
        /// <param name="start">The position of the first character in the current text selection within the text box. </param>
        /// <param name="length">The number of characters to select.</param>
        public void Select(int start, int length)
        {
            this.HostedTextBox.Select(start, length);
        }

        /// <summary>
        /// Selects all the text in the <see cref="Text"/>.
        /// </summary>
        /// <remarks>
        /// <para>
        /// The method shows the input caret if it is not being shown.
        /// </para>
        /// </remarks>
        public void SelectAll()
        {
            this.HostedTextBox.SelectAll();
        }

        #endregion

        #region ** events

        /// <summary>
        /// Occurs when the value of the <see cref="HideSelection"/> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1TextBox.HideSelectionChanged", "Occurs when the value of the HideSelection property changes.")]
        public event EventHandler HideSelectionChanged;

        /// <overload>
        /// <para>
        /// Raises the HideSelectionChanged event.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Raises the HideSelectionChanged event.
        /// </para>
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// HideSelectedChanged event. A derived class should call the base class's OnHideSelectedChanged
        /// method if it overrides this method so that the event is raised.
        /// HideSelectionChanged is raised whenever the <see cref="HideSelection"/> has changed.
        /// </para>
        /// </remarks>
        protected virtual void OnHideSelectionChanged(EventArgs e)
        {
            HideSelectionChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the value of the <see cref="TextAlign"/> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1TextBox.TextAlignChanged", "Occurs when the value of the TextAlign property changes.")]
        public event EventHandler TextAlignChanged;

        /// <summary>
        /// Raises the TextAlignChanged event.
        /// </summary>
        ///  <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// TextAlignChanged event. A derived class should call the base class's OnTextAlignChanged
        /// method if it overrides this method so that the event is raised.
        /// TextAlignChanged is raised whenever the value of <see cref="TextAlign"/> has changed.
        /// </para>
        /// </remarks>
        protected virtual void OnTextAlignChanged(EventArgs e)
        {
            TextAlignChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the value of the <see cref="VerticalAlign"/> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1TextBox.VerticalAlignChanged", "Occurs when the value of the VerticalAlign property changes.")]
        public event EventHandler VerticalAlignChanged;

        /// <summary>
        /// Raises the VerticalAlignChanged event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// VerticalAlignChanged event. A derived class should call the base class's OnVerticalAlignChanged
        /// method if it overrides this method so that the event is raised.
        /// VerticalAlignChanged is raised whenever the value of <see cref="VerticalAlign"/> has changed.
        /// </para>
        /// </remarks>
        protected virtual void OnVerticalAlignChanged(EventArgs e)
        {
            VerticalAlignChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the value of the <see cref="DataType"/> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1TextBox.DataTypeChanged", "Occurs when the value of the DataType property changes.")]
        public event EventHandler DataTypeChanged;

        /// <summary>
        /// Raises the DataTypeChanged event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// DataTypeChanged event. A derived class should call the base class's OnDataTypeChanged
        /// method if it overrides this method so that the event is raised.
        /// DataTypeChanged is raised whenever the value of <see cref="DataType"/> has changed.
        /// </para>
        /// </remarks>
        protected virtual void OnDataTypeChanged(EventArgs e)
        {
            DataTypeChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the value of the <see cref="Value"/> property changes.
        /// </summary>
        [C1Category("Property Changed")]
        [C1Description("C1TextBox.ValueChanged", "Occurs when the value of the Value property changes.")]
        public event EventHandler ValueChanged;

        /// <summary>
        /// Raises the ValueChanged event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// ValueChanged event. A derived class should call the base class's OnValueChanged
        /// method if it overrides this method so that the event is raised.
        /// ValueChanged is raised whenever the value of <see cref="Value"/> has changed.
        /// </para>
        /// </remarks>
        protected virtual void OnValueChanged(EventArgs e)
        {
            ValueChanged?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when programmatic input string validating.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.PrenvoZoating", "Occurs when programmatic input string validating.")]
        public event EventHandler<PrenvoZoationEventArgs> PrenvoZoating;

        /// <summary>
        /// Raises the PrenvoZoating event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// PrenvoZoating event. A derived class should call the base class's OnPrenvoZoating
        /// method if it overrides this method so that the event is raised.
        /// PrenvoZoating is raised prior to the input string being validated.
        /// </para>
        /// </remarks>
        protected virtual void OnPrenvoZoating(PrenvoZoationEventArgs e)
        {
            PrenvoZoating?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the input string has been validated.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.PrenvoZoated", "Occurs after the input string value has been validated.")]
        public event EventHandler<PrenvoZoationEventArgs> PrenvoZoated;

        /// <summary>
        /// Raises the OnPrenvoZoated event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// OnPrenvoZoated event. A derived class should call the base class's OnPrenvoZoated
        /// method if it overrides this method so that the event is raised.
        /// PrenvoZoated is raised after the input string has been validated.
        /// </para>
        /// </remarks>
        protected virtual void OnPrenvoZoated(PrenvoZoationEventArgs e)
        {
            PrenvoZoated?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when programmatic typed value validating.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.PostValidating", "Occurs when programmatic typed value validating.")]
        public event EventHandler<PostValidationEventArgs> PostValidating;

        /// <summary>
        /// Raises the PostValidating event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// PostValidating event. A derived class should call the base class's OnPostValidating
        /// method if it overrides this method so that the event is raised.
        /// PrenvoZoating is raised prior to the typed value being validated.
        /// </para>
        /// </remarks>
        protected virtual void OnPostValidating(PostValidationEventArgs e)
        {
            PostValidating?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the typed value has been validated.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.PostValidated", "Occurs after the typed value has been validated.")]
        public event EventHandler<PostValidationEventArgs> PostValidated;

        /// <summary>
        /// Raises the PostValidated event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// PostValidated event. A derived class should call the base class's OnPostValidated
        /// method if it overrides this method so that the event is raised.
        /// PostValidated is raised after the typed value has been validated.
        /// </para>
        /// </remarks>
        protected virtual void OnPostValidated(PostValidationEventArgs e)
        {
            PostValidated?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when invalid input or bad parsing was detected.
        /// </summary>
        [C1Category("Data")]
        [C1Description("C1TextBox.ValidationError", "Occurs when parsing or validating the input string fails.")]
        public event EventHandler<ValidationErrorEventArgs> ValidationError;

        /// <summary>
        /// Raises the ValidationError event.
        /// </summary>
        /// <remarks>
        /// <para>
        /// This method is called after the control's default behavior is executed for
        /// ValidationError event. A derived class should call the base class's OnValidationError
        /// method if it overrides this method so that the event is raised.
        /// ValidationError is raised when an input error is detected.
        /// </para>
        /// </remarks>
        protected virtual void OnValidationError(ValidationErrorEventArgs e)
        {
            ValidationError?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when the input string is parsed programmatically.
        /// </summary>
        [C1Description("C1TextBox.Parsing", "Occurs when the input string is parsed programmatically.")]
        [C1Category("Format")]
        public event EventHandler<ParseEventArgs> Parsing;

        /// <summary>
        /// Raises the Parsing event and provides programmatic handling.
        /// </summary>
        protected virtual void OnParsing(ParseEventArgs e)
        {
            Parsing?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs after the input string has been converted to the <see cref="DataType"/>.
        /// </summary>
        [C1Description("C1TextBox.Parsed", "Occurs after the input string value has been converted to the DataType.")]
        [C1Category("Format")]
        public event EventHandler<ParseEventArgs> Parsed;

        /// <summary>
        /// Raises the Parsed event.
        /// </summary>
        protected virtual void OnParsed(ParseEventArgs e)
        {
            Parsed?.Invoke(this, e);
        }

        /// <overload>
        /// <para>
        /// Occurs when formatting string failed.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Occurs when the control receives data that cannot be formatted according to the current format
        /// and edit mask settings.
        /// </para>
        /// </summary>
        /// <remarks>
        /// <para>Use this event handler to alert users to an error that occurs while attempting to apply a format to 
        /// text that has been entered into a drop down control.
        /// </para>
        /// </remarks>
        [C1Description("FormatInfo.FormatError", "Occurs when the control receives data that cannot be formatted according to the current format and edit mask settings.")]
        public event EventHandler<FormatErrorEventArgs> FormatError;

        /// <summary>
        /// Raises the FormatError event. 
        /// </summary>
        /// <param name="e">A <see cref="FormatErrorEventArgs"/> that contains event data.</param>
        protected virtual void OnFormatError(FormatErrorEventArgs e)
        {
            FormatError?.Invoke(this, e);
        }

        /// <summary>
        /// Occurs when formating the value.
        /// </summary>
        [C1Description("FormatInfo.Formatting", "Formatting the value programmatically.")]
        public event EventHandler<FormatEventArgs> Formatting;

        /// <summary>
        /// Raises the Formatting event.
        /// </summary>
        protected virtual void OnFormatting(FormatEventArgs e)
        {
            Formatting?.Invoke(this, e);
        }
        #endregion

        #region ** IPatternProvider Members

        /// <summary>
        /// The pattern interfaces all report the error message from ErrorInfo as their pattern.
        /// Their Update calls refresh the text through the editor core.
        /// </summary>
        string IPatternProvider.GetPattern()
        {
            return ErrorInfo.ErrorMessage;
        }

        void IPatternProvider.Update()
        {
            this.EditorCore.UpdateText();
        }
        #endregion

        #region ** IPatternSource Members

        string IPatternSource.GetPattern()
        {
            return ErrorInfo.ErrorMessage;
        }
        #endregion

        #region ** IInputValidator

        MaskInfo IInputValidator.MaskInfo
        {
            get
            {
                // This editor exposes no mask information to validators.
                return null;
            }
        }

        /// <summary>
        /// Returns the editor core's ErrorState flag as it stands. No new validation runs here.
        /// </summary>
        bool IInputValidator.Validate()
        {
            return this.EditorCore.ErrorState;
        }

        ErrorProvider IInputValidator.GetErrorProvider()
        {
            return this.ErrorInfo.ErrorProvider;
        }

        Control IInputValidator.GetOwnerControl2()
        {
            // The owner reported for error display is this control, not the inner text box.
            return this;
        }
        void IInputValidator.Update()
        {
            this.EditorCore.UpdateText();
        }
        #endregion

        #region ** IMaskFormatter

        TypeRestriction IMaskFormatter.GetRestriction()
        {
            // Masks are not limited to any data type here.
            return TypeRestriction.AnyType;
        }
        string IMaskFormatter.GetPattern()
        {
            return ErrorInfo.ErrorMessage;
        }

        void IMaskFormatter.Update()
        {
            this.EditorCore.UpdateText();
        }
        #endregion

        #region ** override

        bool IEditorHost.IsActive
        {
            get
            {
                // Design mode comes from the outer control, since the hosted text box has no site
                // of its own.
                return base.DesignMode;
            }
        }

        /// <summary>
        /// Host callbacks from the editor core. Each one routes to a single On* method of this
        /// control, as mapped below.
        /// </summary>
        void IEditorHost.HandleEnter(EventArgs e)
        {
            this.OnDataTypeChanged(e);
        }

        void IEditorHost.HandleValidationError(ValidationErrorEventArgs e)
        {
            this.OnValidationError(e);
        }

        void IEditorHost.HandleLeave(EventArgs e)
        {
            this.OnValueChanged(e);
        }

        void IEditorHost.HandleUpDownClick(UpDownButtonClickEventArgs e)
        {
            this.OnUpDownButtonClick(e);
        }

        void IEditorHost.HandleValueChanged(EventArgs e)
        {
            this.OnModalButtonClick(e);
        }

        void IEditorHost.HandleTextChanged(EventArgs e)
        {
            this.OnCustomButtonClick(e);
        }

        void IEditorHost.InternalWndProc(ref Message msg)
        {
            this.InternalWndProc(ref msg);
        }

        /// <summary>
        /// Initializes the control with the default value and attrs.
        /// </summary>
        /// <param name="value">The default value.</param>
        /// <param name="attrs">The initialization attributes.</param>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Initialize(object value, IDictionary attrs)
        {
            // Adopts an unparented text box so it is shown inside this control before anything
            // else is initialized.
            if (HostedTextBox.Parent == null)
            {
                HostedTextBox.Parent = this;
            }

            #region *** initialize alignment and margins
            // attrs must not be null. Each key is optional, and a value of the wrong type makes
            // its cast throw.
            if (attrs.Contains("HorizontalAlignment"))
            {
                this.TextAlign = (HorizontalAlignment)attrs["HorizontalAlignment"];
            }
            if (attrs.Contains("VerticalAlignment"))
            {
                this.VerticalAlign = (VerticalAlignment)attrs["VerticalAlignment"];
            }
            // ContentAlignment is read after the separate keys, so when both are given it
            // overrides them. For example, MiddleRight gives a split pair that replaces a
            // HorizontalAlignment of Left.
            if (attrs.Contains("ContentAlignment"))
            {
                var align = ValueHelper.ToAlignmentPair((System.Drawing.ContentAlignment)attrs["ContentAlignment"]);
                this.TextAlign = align.Item1;
                this.VerticalAlign = align.Item2;
            }
            // Margins may be a printing Margins object or a Padding. An entry of any other type is
            // ignored without error.
            if (attrs.Contains("Margins"))
            {
                Margins m = attrs["Margins"] as Margins;
                if (m != null)
                {
                    this.SetMarginInternal(new Padding(m.Left, m.Top, m.Right, m.Bottom));
                }
                if (attrs["Margins"] is Padding p)
                {
                    this.SetMarginInternal(p);
                }
            }
            #endregion

            // The editor core sees the value and attributes last, after layout and alignment are
            // set.
            this.EditorCore.Initialize(value, attrs);
        }

        /// <overload>
        /// <para>
        /// Occurs when need update control bounds.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Occurs when need update control bounds.
        /// </para>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateBounds(Rectangle bounds)
        {
            // Bounds are always applied. The style and layout work below runs only once a visual
            // element exists.
            this.Bounds = bounds;
            if (this.Element == null)
            {
                return;
            }

            // Style goes first so the layout pass uses the current border. The element then fills
            // the new client area before its parent re-lays out.
            this.ApplyStyle();
            this.Element.Size = this.ClientSize;
            this.Element.Parent.Layout();

            // for control host element update the bounds
            var host = this._view.EditorElement as ControlHostElement;
            // Only a view whose editor element hosts a native control needs that control's bounds
            // moved by hand.
            if (host != null)
            {
                host.UpdateControlBounds();
            }
        }

        /// <overload>
        /// <para>
        /// Determines whether the value is valid or not.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Determines whether the value is valid or not.
        /// </para>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsValueValid()
        {
            // Short-circuits. Post-validation runs only when the current text converted into
            // Value, and it checks the Value just produced.
            return this.UpdateValueWithCurrentText() && this.PostValidation.Validate(this.Value, this.ErrorInfo);
        }

        /// <overload>
        /// <para>
        /// Gets the value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Gets the value.
        /// </para>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object GetValue()
        {
            return this.Value;
        }

        /// <overload>
        /// <para>
        /// Sets the value.
        /// </para>
        /// </overload>
        /// <summary>
        /// <para>
        /// Sets the value.
        /// </para>
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public object SetValue(object value)
        {
            // The assignment's result is returned, which is the value passed in, not the one read
            // back after conversion.
            return this.Value = value;
        }

        /// <summary>
        /// Hand finish edit. 
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HandleFinishEdit(KeyEventArgs e)
        {
            return this.EditorCore.HandleFinishEdit(e);
        }

        /// <summary>
        /// Sets the format string.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetFormat(string format)
        {
            // FormatType is set first, so the custom format string below takes effect. Only
            // EditFormat gets the string, and DisplayFormat is not changed.
            this.FormatType = global::C1.Win.Input.FormatType.CustomFormat;
            this.EditFormat.CustomFormat = format;
        }

        /// <summary>
        /// Gets the edit style need to support when used at runtime.
        /// </summary>
        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual UITypeEditorEditStyle GetEditStyle()
        {
            // Both drop-down and modal editing are reported to runtime callers as one combined
            // flag value.
            return UITypeEditorEditStyle.DropDown | UITypeEditorEditStyle.Modal;
        }
        #endregion

        #region ** overrides

        /// <summary>
        /// Called by base C1Control classes to notify derived classes whenever the TabIndex value has been changed.
        /// </summary>
        protected override void OnTabIndexChanged(EventArgs e)
        {
            base.OnTabIndexChanged(e);
        }

        /// <summary>
        /// Notifies the combo box that it's visibility state has changed.
        /// </summary>
        /// <param name="e">EventArgs</param>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The editor core learns of visibility changes after the base has handled them. The
            // null check covers calls made before a view is attached.
            this.EditorCore?.VisibleStateUpdated();
        }

        /// <summary>
        /// To support internal window message.
        /// </summary>
        protected virtual void InternalWndProc(ref Message m)
        {
        }

        internal override bool IsUiaEnabled
        {
            get
            {
                // Always on, so accessibility clients get the provider created below.
                return true;
            }
        }

        protected override UiaControl CreateUiaControl()
        {
            return new DropDownEditorProvider(this);
        }
        #endregion


        /// <summary>
        /// Lets the editor core read the outer control's visible and disposed state rather than the
        /// inner box's.
        /// </summary>
        bool IEditorHost.Visible => base.Visible;

        bool IEditorHost.IsLoaded => base.IsDisposed;
    }
}
