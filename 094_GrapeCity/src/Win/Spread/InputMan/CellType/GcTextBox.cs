namespace GrapeCity.Win.Spread.InputMan.CellType
{
    using GrapeCity.Win.Core;
    using GrapeCity.Win.Views;
    using System.Drawing.Design;
    using System;
    using System.Text;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Security.Authentication;
    using System.Reflection;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Framework.Spread.InputMan.CellType.Views;
    using System.Collections.Generic;
    using System.Security.Permissions;
    using TextEditor = GrapeCity.Win.Views.EditorView;

    /// <summary>
    /// Specifies a control that represents a single-line or multi-line text box.
    /// </summary>
    [ToolboxBitmap(typeof(GcTextBox), "GcTextBox.png")]
    [ToolboxItem(false)]
    [DefaultProperty("Text")]
    [DefaultEvent("TextChanged")]
    [DefaultBindingProperty("Text")]
    [Designer("GrapeCity.Win.Spread.InputMan.CellType.Design.GcTextBoxDesigner, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457")]
    [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.TextBoxControlEditor,GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(ComponentEditor))]
    [SRDescription("ToolboxItemDescription.GcTextBox")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class GcTextBox : EditBase
    {
        #region Constructors

        internal GcTextBox()
        {
            // Both constructors throw unless the calling assembly passes the authorization check.
            if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
            {
                throw new AuthenticationException();
            }
        }

        internal GcTextBox(object dummy1, object dummy2)
            : base((IContainer)null)
        {
            if (!CodeAccessAuthorization.IsAuthorizationAssembly(Assembly.GetCallingAssembly()))
            {
                throw new AuthenticationException();
            }
        }

        #endregion

        #region IComponent members

        internal override void InitializeComponents()
        {
            base.InitializeComponents();

            // Set default value
            InnerEditor.MultiLine = false;
            InnerEditor.AcceptsReturn = false;
            InnerEditor.AcceptsTab = false;
            // A one-pixel padding is part of every height calculation below.
            this.Padding = new Padding(1);

            // Initialize Alternate Text
            _alternateText = new TextBoxAlternateText(this.InnerEditor);

            this.ImeMode = ImeMode.Inherit;
            // Wire UIHandling events
            WireEvents();
        }

        /// <summary>
        /// Disposes the object.
        /// </summary>
        /// <param name="disposing"></param>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are detached before the view is disposed so no drop-down events reach
                // this control during teardown.
                UnwireEvents();
                // The view is created only on first use, so it is disposed only if it exists.
                // Pending auto-complete work is stopped before the view goes away.
                if (_comboEditorView != null)
                {
                    _comboEditorView.AutoCompleteAssistant.Abort();
                    _comboEditorView.Dispose();
                }
            }
            base.Dispose(disposing);
        }
        #endregion

        #region override member
        internal override IElement CreateTopLevelElement()
        {
            return this.ComboEditorView;
        }

        internal override ITextEditor TextEditor
        {
            get
            {
                return this.InnerEditor;
            }
        }

        internal EditorView InnerEditor
        {
            get
            {
                return (this.TopLevelElement as ComboEditorView).Editor;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the drop-down box is displayed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the drop-down box is displayed; otherwise, <c>false</c>. The default is false.
        /// </value>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public bool DroppedDown
        {
            get
            {
                return this.ComboEditorView.DroppedDown;
            }
            set
            {
                this.ComboEditorView.DroppedDown = value;
            }
        }

        BorderStyle _borderStyle = BorderStyle.Fixed3D;
        /// <summary>
        /// Gets or sets the border style for the control.To use flat styles, set the <see cref="P:GrapeCity.Win.Spread.InputMan.CellType.GcTextBox.FlatStyle"></see> property and specify the style as Standard.
        /// </summary>
        /// <value>One of the <see cref="System.Windows.Forms.BorderStyle"/> values. The default is <see cref="System.Windows.Forms.BorderStyle.Fixed3D"/>.</value>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
        /// 	<paramref name="value"/> is not a valid <see cref="System.Windows.Forms.BorderStyle"/> value. </exception>
        [DefaultValue(typeof(BorderStyle), "Fixed3D")]
        public override BorderStyle BorderStyle
        {
            get
            {
                return this._borderStyle;
            }
            set
            {
                // Reject undefined enum values before anything is stored.
                if (!Enum.IsDefined(typeof(BorderStyle), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(BorderStyle));
                // Assigning the same value raises no BorderStyleChanged and does no layout work.
                if (_borderStyle != value)
                {
                    _borderStyle = value;
                    this.UpdateBorderStyle();
                    this.OnBorderStyleChanged(System.EventArgs.Empty);
                    // Border thickness is part of BorderHeight, so the height is recalculated
                    // after the border changes.
                    AdjustSize();

                }
            }
        }

        void UpdateBorderStyle()
        {
            if (this.BorderStyle == BorderStyle.FixedSingle)
            {
                // Under these flat styles the outer view draws the single border and the inner
                // editor draws none. Under the other styles the editor draws it, which keeps the
                // border from being drawn twice.
                if (FlatStyle == FlatStyleEx.ActiveFlat
                    || FlatStyle == FlatStyleEx.Professional
                    || FlatStyle == FlatStyleEx.Office2007Blue
                    || FlatStyle == FlatStyleEx.Office2007Black
                    || FlatStyle == FlatStyleEx.Office2007Silver)
                {
                    this.ComboEditorView.BorderStyle = BorderStyle;
                    this.ComboEditorView.Editor.BorderStyle = BorderStyle.None;
                }
                else
                {
                    this.ComboEditorView.Editor.BorderStyle = BorderStyle.FixedSingle;
                    this.ComboEditorView.BorderStyle = BorderStyle.None;
                }
            }
            else
            {
                this.ComboEditorView.Editor.BorderStyle = BorderStyle.None;
                this.ComboEditorView.BorderStyle = BorderStyle;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating the flat style appearance for the control.
        /// Valid values are the <see cref="FlatStyleEx.Standard">Standard</see>, 
        /// <see cref="System.Windows.Forms.FlatStyle.Flat">Flat</see> and 
        /// <see cref="System.Windows.Forms.FlatStyle.Popup">Popup</see> values.
        /// </summary>
        /// <value>One of the <see cref="FlatStyleEx"/> values.</value>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
        /// 	<paramref name="value"/> is not a valid <see cref="FlatStyleEx"/> value. </exception>
        [DefaultValue(typeof(FlatStyleEx), "Standard")]
        public override FlatStyleEx FlatStyle
        {
            get
            {
                return ((ComboEditorView)this.TopLevelElement).FlatStyle;
            }
            set
            {
                if (!Enum.IsDefined(typeof(FlatStyleEx), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(FlatStyleEx));

                ((ComboEditorView)this.TopLevelElement).FlatStyle = value;

                // Flat style decides which view draws a FixedSingle border, so the border and the
                // height are updated again.
                this.UpdateBorderStyle();
                this.AdjustSize();
            }
        }

        Color DefaultSingleBorderColor
        {
            get
            {
                return SystemColors.WindowFrame;
            }
        }

        /// <summary>
        /// Gets or sets the color of the border around the control. 
        /// This property is valid only when the <see cref="GrapeCity.Win.Spread.InputMan.CellType.GcTextBox.FlatStyle"></see> property is set to Standard.
        /// When the <see cref="GrapeCity.Win.Spread.InputMan.CellType.GcTextBox.FlatStyle"></see> property is set to Flat or Popup, the control uses the <see cref="System.Windows.Forms.Control.BackColor">BackColor</see>
        /// for the font or border and does not paint a shadow.
        /// When the <see cref="GrapeCity.Win.Spread.InputMan.CellType.GcTextBox.FlatStyle"></see> property is set to Standard, the control is drawn flat with a three-dimensional effect only around the edge of the control.
        /// The text is not drawn using a three-dimensional effect.When the <see cref="GrapeCity.Win.Spread.InputMan.CellType.GcTextBox.FlatStyle"></see> property is set to <see cref="System.Windows.Forms.FlatStyle.System"/>, 
        /// the control uses system default, that is, ControlDark.
        /// </summary>
        /// <returns>A <see cref="System.Drawing.Color"/> structure that represents the border color to use when the control is drawn in a flat style.</returns>
        /// <exception cref="System.ArgumentException">
        /// <para>Attempted to set the color to Color.Transparent or the unknown color value.</para>
        /// </exception>
        [DefaultValue(typeof(Color), "WindowFrame")]
        public override Color SingleBorderColor
        {
            get
            {
                // An empty color means none has been set, so the getter reports
                // SystemColors.WindowFrame to match the DefaultValue attribute.
                Color color = ((ComboEditorView)this.TopLevelElement).SingleBorderColor;
                if (color == Color.Empty) return DefaultSingleBorderColor;
                return color;
            }
            set
            {
                // Only Transparent is rejected here; any other color, Color.Empty included, is
                // passed on.
                if (value == Color.Transparent)
                {
                    throw new ArgumentException(SR.GetString("ArgumentException.ColorException", "SingleBorderColor"));
                }

                if (ComboEditorView.SingleBorderColor != value)
                {
                    ComboEditorView.SingleBorderColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets how ENTER key or CTRL + ENTER key is handled in a multiline text box.
        /// </summary>
        /// <value>One of the <see cref="CrLfMode"/> values. The default is <see cref="CrLfMode.NoControl"/>.</value>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
        /// 	<paramref name="value"/> is not a valid <see cref="CrLfMode"/> value. </exception>
        [DefaultValue(typeof(CrLfMode), "NoControl")]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.AcceptsCrLf")]
        public CrLfMode AcceptsCrLf
        {
            get
            {
                return InnerEditor.AcceptsCrLf;
            }
            set
            {
                if (!Enum.IsDefined(typeof(CrLfMode), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(CrLfMode));

                InnerEditor.AcceptsCrLf = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the ENTER key is added or a carrige return to a
        /// multiline edit control when the Enter key is pressed.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the ENTER key is received by the multiline text box; 
        /// otherwise, <c>false</c>. The default is false.
        /// </value>
        [DefaultValue(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.AcceptsReturn")]
        public bool AcceptsReturn
        {
            get
            {
                return this.InnerEditor.AcceptsReturn;
            }
            set
            {
                this.InnerEditor.AcceptsReturn = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether pressing the TAB key in a multiline text box control.
        /// types a TAB character in the control instead of moving the focus to the next control in the form.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the TAB key is added to the text box when the TAB key is pressed; otherwise, <c>false</c>. The default is false.
        /// </value>
        [DefaultValue(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.AcceptsTab")]
        public bool AcceptsTab
        {
            get
            {
                return this.InnerEditor.AcceptsTab;
            }
            set
            {
                if (value != this.InnerEditor.AcceptsTab)
                {
                    this.InnerEditor.AcceptsTab = value;
                    this.OnAcceptsTabChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets how TAB key is handled in a multiline text box.
        /// </summary>
        /// <value>One of the <see cref="TabCharMode"/> values. The default is <see cref="TabCharMode.NoControl"/>.</value>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
        /// 	<paramref name="value"/> is not a valid <see cref="TabCharMode"/> value. </exception>
        [DefaultValue(typeof(TabCharMode), "NoControl")]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.AcceptsTabChar")]
        public TabCharMode AcceptsTabChar
        {
            get
            {
                return InnerEditor.AcceptsTabChar;
            }
            set
            {
                if (!Enum.IsDefined(typeof(TabCharMode), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(TabCharMode));

                InnerEditor.AcceptsTabChar = value;
            }
        }

        /// <summary>
        /// Gets or sets how space character is controlled how leading/trailing space only, and empty text could be entered.
        /// </summary>
        /// <value>One of the <see cref="AllowSpace"/> values. The default is Both.</value>
        [DefaultValue(typeof(AllowSpace), "Both")]
        [SRCategory("Category.Format")]
        [SRDescription("GcTextBox.AllowSpace")]
        public AllowSpace AllowSpace
        {
            get
            {
                return InnerEditor.AllowSpace;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AllowSpace), value)) throw new InvalidEnumArgumentException("value", (int)value, typeof(AllowSpace));

                InnerEditor.AllowSpace = value;
            }
        }

        [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [DefaultValue(null)]
        [SRDescription("Edit.AutoCompleteCustomSource")]
        public AutoCompleteStringCollection AutoCompleteCustomSource
        {
            get
            {
                return this.ComboEditorView.AutoCompleteAssistant.AutoCompleteCustomSource;
            }
            set
            {
                this.ComboEditorView.AutoCompleteAssistant.AutoCompleteCustomSource = value;
            }
        }

        [SRDescription("Edit.AutoCompleteMode")]
        [DefaultValue(System.Windows.Forms.AutoCompleteMode.None)]
        public AutoCompleteMode AutoCompleteMode
        {
            get
            {
                return this.ComboEditorView.AutoCompleteAssistant.AutoCompleteMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AutoCompleteMode), value)) throw new InvalidEnumArgumentException("value", (int)value, typeof(AutoCompleteMode));

                try
                {
                    this.ComboEditorView.AutoCompleteAssistant.AutoCompleteMode = value;
                }
                catch (System.NotSupportedException)
                {
                    throw new NotSupportedException(SR.GetString("Edit.MatchAllOnlySupportSuggestMode"));
                }
            }
        }

        [SRDescription("Edit.AutoCompleteSource")]
        [DefaultValue(AutoCompleteSource.None)]
        [TypeConverter(typeof(EditAutoCompleteSourceConverter))]
        public AutoCompleteSource AutoCompleteSource
        {
            get
            {
                return this.ComboEditorView.AutoCompleteAssistant.AutoCompleteSource;
            }
            set
            {
                if (!Enum.IsDefined(typeof(AutoCompleteSource), value)) throw new InvalidEnumArgumentException("value", (int)value, typeof(AutoCompleteSource));

                if (value == AutoCompleteSource.ListItems)
                {
                    throw new NotSupportedException(SR.GetString("GcTextBox.AutoCompleteSource"));
                }

                this.ComboEditorView.AutoCompleteAssistant.AutoCompleteSource = value;
            }
        }

        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [TypeConverter(typeof(ExpandableObjectConverter))]
        [SRDescription("Edit.AutoComplete")]
        public AutoComplete AutoComplete
        {
            get
            {
                return this.ComboEditorView.AutoCompleteAssistant.AutoCompleteSettings;
            }
        }


        /// <summary>
        /// Gets or sets a value indicating whether auto conversion of a <see cref="Format">Format</see>, <see cref="MaxLength">MaxLength</see>, and <see cref="AllowSpace">AllowSpace</see> are set on or off.
        /// During the on position, the control will automatically convert text to conform to the properties set.
        /// During the off position, proper validation is not performed.
        /// </summary>
        /// <value>
        /// <c>true</c> if auto convert is set to on; otherwise, <c>false</c>. The default is true.
        /// </value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.AutoConvert")]
        [DefaultValue(true)]
        public bool AutoConvert
        {
            get
            {
                return this.InnerEditor.AutoConvert;
            }
            set
            {
                InnerEditor.AutoConvert = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether an automatically wrapped tail part is a line when multiline calculated.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the tail part of an automatic wrapping is included when multiline counting; otherwise, <c>false</c>. The default is false.
        /// </value>
        [DefaultValue(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.CountWrappedLine")]
        public bool CountWrappedLine
        {
            get
            {
                return InnerEditor.CountWrappedLine;
            }
            set
            {
                InnerEditor.CountWrappedLine = value;
            }
        }

        /// <summary>
        /// Gets or sets the display position in the text area when the data does not fit in the
        /// control.
        /// </summary>
        /// <value>
        /// One of the <see cref="EllipsisMode"/> values. The default is None.
        /// </value>
        [DefaultValue(typeof(EllipsisMode), "None")]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.Ellipsis")]
        public EllipsisMode Ellipsis
        {
            get
            {
                return InnerEditor.EllipsisMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(EllipsisMode), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(EllipsisMode));

                if (value != InnerEditor.EllipsisMode)
                {
                    InnerEditor.EllipsisMode = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets a string to indicate more characters to be displayed.
        /// </summary>
        /// <value>
        /// A <see cref="System.String"/> value indicating more characters. 
        /// The default is “…”.
        /// </value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.EllipsisString")]
        [DefaultValue("…")]
        public string EllipsisString
        {
            get
            {
                return InnerEditor.Ellipsis;
            }
            set
            {
                InnerEditor.Ellipsis = value;
            }
        }

        /// <summary>
        /// Gets or sets an extra line spacing amount to be used.
        /// </summary>
        /// <value>
        /// The extra space between each line in the cell. The default is 0.
        /// </value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.LineSpace")]
        [DefaultValue(0)]
        public int LineSpace
        {
            get
            {
                return InnerEditor.LineSpace;
            }
            set
            {
                // Layout and repaint happen only when the spacing really changes.
                if (InnerEditor.LineSpace != value)
                {
                    InnerEditor.LineSpace = value;

                    // Line spacing changes LineHeight, and the whole-line height snap depends on
                    // that, so it is redone.
                    if (Multiline && IntegralHeight)
                    {
                        AdjustSize();
                    }

                    this.Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the EditorFormat object which has the format information.
        /// </summary>
        /// <value>
        /// An object that implements the EditorFormat interface. 
        /// The default is EditorFormat.
        /// </value>
        [SRCategory("Category.Format")]
        [SRDescription("GcTextBox.Format")]
        [Editor("GrapeCity.Win.Spread.InputMan.CellType.Design.EditorFormatTypeEditor, GrapeCity.Win.PluginInputMan.Design, Version=19.1.20264.0, Culture=neutral, PublicKeyToken=327c3516b1b18457", typeof(UITypeEditor))]
        [DefaultValue("")]
        public string Format
        {
            get
            {
                return this.InnerEditor.Format;
            }
            set
            {
                this.InnerEditor.Format = value;
            }
        }

        /// <summary>
        /// Gets or sets the horizontal alignment used to display the text.
        /// </summary>
        /// <value>
        /// One of the <see cref="DisplayAlignment"/> values. The default is None.
        /// </value>
        [DefaultValue(DisplayAlignment.None)]
        [SRCategory("Category.Appearance")]
        [SRDescription("GcTextBox.DisplayAlignment")]
        public DisplayAlignment DisplayAlignment
        {
            get
            {
                return InnerEditor.DisplayHAlign;
            }
            set
            {
                InnerEditor.DisplayHAlign = value;
            }
        }

        /// <summary>
        /// Gets or sets the line type and color.
        /// </summary>
        /// <value>
        /// A <see cref="Line"/> that contains the settings.
        /// </value>
        [SRCategory("Category.Appearance")]
        [SRDescription("GcTextBox.GridLine")]
        public Line GridLine
        {
            get
            {
                return this.InnerEditor.GridLine;
            }
            set
            {
                this.InnerEditor.GridLine = value;
            }
        }

        bool _integralHeight;
        /// <summary>
        /// Specify whether control should resize to avoid showing a partial line when multiline enabled.
        /// </summary>
        [DefaultValue(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.IntegralHeight")]
        public bool IntegralHeight
        {
            get
            {
                return this._integralHeight;
            }
            set
            {
                if (this._integralHeight != value)
                {
                    this._integralHeight = value;
                    // Whole-line snapping applies only to multiline boxes, so a single-line box
                    // needs no resize.
                    if (Multiline)
                    {
                        AdjustSize();
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets the maximum line operand of the length validation for the cell.
        /// </summary>
        /// <value>One of the <see cref="LengthUnit"/> values. The default is <see cref="LengthUnit.Char"/>.</value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.MaxLineUnit")]
        [DefaultValue(typeof(LengthUnit), "Char")]
        public LengthUnit MaxLengthUnit
        {
            get
            {
                return InnerEditor.LengthUnit;
            }
            set
            {
                InnerEditor.LengthUnit = value;
            }
        }

        [Browsable(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("Common.MaxLengthEncoding")]
        [DefaultValue(typeof(Encoding), "")]
        [TypeConverter(typeof(EncodingConverter))]
        [RefreshProperties(RefreshProperties.All)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        Encoding MaxLengthEncoding
        {
            get
            {
                return this.InnerEditor.MaxLengthEncoding;
            }
            set
            {
                this.InnerEditor.MaxLengthEncoding = value;
            }
        }


        /// <summary>
        /// Gets or sets the code page of the encoding used for the length validation for the cell.
        /// </summary>
        /// <value>The code page number. The default is -1.</value>
        [DefaultValue(-1)]
        [SRCategory("Category.Behavior")]
        [SRDescription("Common.MaxLengthEncoding")]
        [RefreshProperties(RefreshProperties.All)]
        [TypeConverter(typeof(EncodingCodePageConverter))]
        public int MaxLengthCodePage
        {
            get
            {
                // -1 means no encoding is set, which matches the DefaultValue of -1.
                if (this.MaxLengthEncoding == null) return -1;

                return this.MaxLengthEncoding.CodePage;
            }
            set
            {
                try
                {
                    // Zero and negative code pages clear the encoding rather than causing an
                    // error.
                    if (value <= 0)
                    {
                        this.MaxLengthEncoding = null;
                    }
                    else
                    {
                        this.MaxLengthEncoding = Encoding.GetEncoding(value);
                    }
                }
                catch (Exception)
                {
                    this.MaxLengthEncoding = null;
                }
            }
        }

        /// <summary>
        /// Gets or sets lines in the text box when multiline is specified.
        /// </summary>
        [MergableProperty(false)]
        [SRCategory("Category.Appearance")]
        [SRDescription("GcTextBox.Lines")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public string[] Lines
        {
            get
            {
                return InnerEditor.Lines;
            }
            set
            {
                InnerEditor.Lines = value;
            }
        }

        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(UITypeEditor))]
        public override string Text
        {
            get
            {
                return base.Text;
            }
            set
            {
                base.Text = value;
            }
        }

        /// <summary>
        /// Gets or sets the maxmum number of characters a user can type or paste into the editor.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.MaxLength")]
        [DefaultValue(0)]
        public int MaxLength
        {
            get
            {
                return this.InnerEditor.MaxLength;
            }
            set
            {
                // Zero is allowed and is the default; only negative values throw.
                if (value < 0) throw new System.ArgumentOutOfRangeException("MaxLength",SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "MaxLength", value, 0));

                this.InnerEditor.MaxLength = value;
            }
        }

        internal override bool ProcessTabKeyForIsInputKeyMethod(Keys modifierKeys)
        {
            bool isInput = false;
            // A multiline box that accepts tabs keeps plain Tab as input; Ctrl+Tab still goes to
            // the base handling for focus moves.
            if (Multiline && this.AcceptsTab && (modifierKeys & Keys.Control) == 0)
            {
                isInput = true;
            }
            else
            {
                isInput = base.ProcessTabKeyForIsInputKeyMethod(modifierKeys);
            }
            return isInput;
        }

        internal override bool ProcessEnterKeyForIsInputKeyMethod()
        {
            bool isInput = false;
            // Enter is kept as input while it belongs to the control: a multiline box that accepts
            // returns, an open drop-down or suggestion list that Enter must close, or Enter
            // pressed with any modifier other than Shift alone.
            if ((this.Multiline && this.AcceptsReturn) || this.DroppedDown || this.ComboEditorView.AutoCompleteAssistant.IsSuggestionDialogDropped ||
                (Control.ModifierKeys != Keys.None && Control.ModifierKeys != Keys.Shift))
            {
                isInput = true;
            }
            else
            {
                isInput = base.ProcessEnterKeyForIsInputKeyMethod();
            }

            return isInput;
        }

        internal override bool ProcessEnterCharForIsInputCharMethod()
        {
            bool isInput = false;
            // Same rule as the Enter key check, without the drop-down cases: a multiline box
            // accepting returns, or Enter with a modifier other than Shift alone.
            if ((this.Multiline && this.AcceptsReturn) || Control.ModifierKeys != Keys.None && Control.ModifierKeys != Keys.Shift)
            {
                isInput = true;
            }
            else
            {
                isInput = base.ProcessEnterCharForIsInputCharMethod();
            }
            return isInput;
        }

        internal override bool ProcessControlEnterCharForIsInputCharMethod()
        {
            bool isInput = false;
            if ((this.Multiline && this.AcceptsReturn) || Control.ModifierKeys != Keys.None && Control.ModifierKeys != Keys.Shift)
            {
                isInput = true;
            }
            else
            {
                isInput = base.ProcessControlEnterCharForIsInputCharMethod();
            }

            return isInput;
        }

         internal override bool ProcessTableCharForIsInputCharMethod()
        {
            bool isInput = false;
            // Matches the Tab key rule above: a tab character is input only in a multiline box
            // that accepts tabs, and not with Ctrl held.
            if (Multiline && this.AcceptsTab && (Control.ModifierKeys & Keys.Control) == 0)
            {
                isInput = true;
            }
            else
            {
                isInput = base.ProcessTableCharForIsInputCharMethod();
            }
            return isInput;
        }

        /// <summary>
        /// Gets or sets the maximum number of lines allowed for a cell.
        /// </summary>
        /// <value>
        /// An <see cref="System.Int32"/> value representing the number of lines.
        /// </value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.MaxLineCount")]
        [DefaultValue(0)]
        public int MaxLineCount
        {
            get
            {
                return InnerEditor.MaxLineCount;
            }
            set
            {
                InnerEditor.MaxLineCount = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether this is a multiline text box.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if multiline is set to on; otherwise, <c>false</c>. The default is false.
        /// </value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.Multiline")]
        [DefaultValue(false)]
        public bool Multiline
        {
            get
            {
                return ((ComboEditorView)this.TopLevelElement).MultiLine;
            }
            set
            {
                if (((ComboEditorView)this.TopLevelElement).MultiLine != value)
                {
                    ((ComboEditorView)this.TopLevelElement).MultiLine = value;
                    // A multiline box must be free to change height, so FixedHeight is turned off;
                    // a single-line box has a fixed height only when AutoSize is on.
                    if (value)
                    {
                        this.SetStyle(ControlStyles.FixedHeight, false);
                    }
                    else
                    {
                        this.SetStyle(ControlStyles.FixedHeight, this.AutoSize);
                    }
                    // Switching modes changes which sizing rule AdjustSize uses, so it must run
                    // after the style change.
                    AdjustSize();
                    OnMultilineChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to text have overflow shows a Tip.
        /// </summary>
        [SRCategory("Category.Appearance")]
        [SRDescription("GcTextBox.ShowOverflowTip")]
        [DefaultValue(false)]
        public bool ShowOverflowTip
        {
            get
            {
                return InnerEditor.ShowOverflowTip;
            }
            set
            {
                InnerEditor.ShowOverflowTip = value;
            }
        }

        /// <summary>
        /// Gets or sets whether and how the password is displayed
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.PasswordRevelationMode")]
        [DefaultValue(PasswordRevelationMode.None)]
        public PasswordRevelationMode PasswordRevelationMode
        {
            get
            {
                return InnerEditor.PasswordRevelationMode;
            }
            set
            {
                InnerEditor.PasswordRevelationMode = value;
            }
        }

        char _passwordChar;
        /// <summary>
        /// Gets or sets the character used to mask characters of a password in a single-line <see cref="GrapeCity.Win.Spread.InputMan.CellType.GcTextBox"></see> control.
        /// </summary>
        /// <value>
        /// 	<c>true</c> The character to be displayed in place of the 
        /// actual text; or the default value if no character has been set.
        /// </value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.PasswordChar")]
        [DefaultValue((char)0)]
        public char PasswordChar
        {
            get
            {
                // In design mode the stored field is returned, so the designer sees exactly what
                // was set rather than the editor's value.
                if (DesignMode)
                {
                    return this._passwordChar;
                }
                return this.InnerEditor.PasswordChar;
            }
            set
            {
                // The value is stored both here and on the editor so that the design-mode getter
                // and the runtime getter agree.
                _passwordChar = value;
                InnerEditor.PasswordChar = value;
                // Masking affects whether accessibility may read the text and whether IME input is
                // allowed, so both are updated on every change.
                this.UpdatePasswordStateForAccessibility();
                this.UpdateImeEnabled();
            }
        }

        /// <summary>
        /// Show Preferred Height of the Editor.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Advanced)]
        [SRCategory("Category.Layout")]
        [SRDescription("EditBase.PreferredHeight")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int PreferredHeight
        {
            get
            {
                return this.PreferredSize.Height;
            }
        }

        /// <summary>
        /// Gets or sets which scroll bars to show on multiline text box.
        /// </summary>
        /// <value>One of values of <see cref="System.Windows.Forms.ScrollBars"/> enumeration. The default is ScrollBars.None.</value>
        [SRCategory("Category.Appearance")]
        [SRDescription("GcTextBox.ScrollBars")]
        [DefaultValue(ScrollBars.None)]
        public ScrollBars ScrollBars
        {
            get
            {
                return ((ComboEditorView)this.TopLevelElement).ScrollBars;
            }
            set
            {
                if (!Enum.IsDefined(typeof(ScrollBars), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(ScrollBars));

                ((ComboEditorView)this.TopLevelElement).ScrollBars = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating when to output the ScrollBar.
        /// </summary>
        /// <value>One of values of <see cref="ScrollBarMode"/> enumeration. The default is ScrollBarMode.Fixed.</value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.ScrollBarMode")]
        [DefaultValue(ScrollBarMode.Fixed)]
        public ScrollBarMode ScrollBarMode
        {
            get
            {
                return ((ComboEditorView)this.TopLevelElement).ScrollBarMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(ScrollBarMode), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(ScrollBarMode));

                ((ComboEditorView)this.TopLevelElement).ScrollBarMode = value;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether to use the system password character.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if the control should display the system password character; otherwise, <c>false</c>. The default is false.
        /// </value>
        [DefaultValue(false)]
        [RefreshProperties(RefreshProperties.Repaint)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.UseSystemPasswordChar")]
        public bool UseSystemPasswordChar
        {
            get
            {
                return InnerEditor.UseSystemPasswordChar;
            }
            set
            {
                // Same follow-up as PasswordChar: the accessibility text exposure and the IME
                // state depend on masking.
                InnerEditor.UseSystemPasswordChar = value;
                this.UpdatePasswordStateForAccessibility();
                this.UpdateImeEnabled();
            }
        }

        /// <summary>
        /// Gets or sets how the text display will be controlled during the line feed text
        /// editing.
        /// </summary>
        /// <value>One of the <see cref="WrapMode"/> values. The default is <see cref="WrapMode.WordWrap"/>.</value>
        /// <exception cref="T:System.ComponentModel.InvalidEnumArgumentException">
        /// 	<paramref name="value"/> is not a valid <see cref="WrapMode"/> value. </exception>
        [DefaultValue(typeof(WrapMode), "WordWrap")]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.WrapMode")]
        public WrapMode WrapMode
        {
            get
            {
                return InnerEditor.WrapMode;
            }
            set
            {
                if (!Enum.IsDefined(typeof(WrapMode), value)) throw new System.ComponentModel.InvalidEnumArgumentException("value", (int)value, typeof(WrapMode));

                InnerEditor.WrapMode = value;
            }
        }

        /// <summary>
        /// Gets row height.
        /// </summary>
        [Browsable(false)]
        [EditorBrowsable(EditorBrowsableState.Never)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public int ItemHeight
        {
            get
            {
                return InnerEditor.LineHeight;
            }
        }



        /// <summary>
        /// Gets or sets a value indicating whether text in the text box is in the highlight state.
        /// </summary>
        /// <value>
        /// 	<c>true</c> if text in the text box is in the highlight state; otherwise, <c>false</c>. The default is false.
        /// </value>
        [DefaultValue(false)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.HighlightText")]
        public bool HighlightText
        {
            get
            {
                return InnerEditor.HighlightText;
            }
            set
            {
                InnerEditor.HighlightText = value;
            }
        }

        #endregion

        #region IDropDownOwner

        ComboEditorView _comboEditorView;
        internal ComboEditorView ComboEditorView
        {
            get
            {
                // Created lazily on first access and wired once; UnwireEvents and Dispose check
                // the field instead of calling this getter, so they never create a view only to
                // dispose of it.
                if (_comboEditorView == null)
                {
                    _comboEditorView = new ComboEditorView();
                    _comboEditorView.DropDownOpening += new EventHandler<DropDownOpeningEventArgs>(_comboEditorView_DropDownOpening);
                    _comboEditorView.DropDownOpened += new EventHandler(_comboEditorView_DropDownOpened);
                    _comboEditorView.DropDownClosing += new EventHandler<DropDownClosingEventArgs>(_comboEditorView_DropDownClosing);
                    _comboEditorView.DropDownClosed += new EventHandler(_comboEditorView_DropDownClosed);
                }
                return _comboEditorView;
            }
        }

        [Browsable(true)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.DropDown")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DropDown DropDown
        {
            get
            {
                return this.ComboEditorView.DropDown;
            }
        }

        /// <summary>
        /// Gets <see cref="GrapeCity.Win.Views.SideButtonCollection"/> .
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        [SRCategory("Category.Button")]
        [SRDescription("GcTextBox.SideButtons")]
        public SideButtonCollection SideButtons
        {
            get
            {
                return ComboEditorView.SideButtons;
            }
        }

        #endregion

        #region Dropdown Content

        /// <summary>
        /// Gets Dropdown Container.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.DropDownEditor")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public DropDownEditor DropDownEditor
        {
            get
            {
                return this.ComboEditorView.DropDownEditor;
            }
        }

        #endregion

        internal override bool UsePreferedHeight
        {
            get
            {
                // according to VS2005
                // we should adjust height only when MultiLine is False
                if (this.AutoSize && !this.Multiline)
                {
                    return true;
                }

                return false;
            }
        }

        TextBoxAlternateText _alternateText;
        /// <summary>
        /// Gets alternate text related to editor.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.AlternateText")]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
        public TextBoxAlternateText AlternateText
        {
            get
            {
                return this._alternateText;
            }
        }

        /// <summary>
        /// Gets or sets a value indicating whether the recommend is displayed when a text is null.
        /// </summary>
        /// <value>
        /// <c>true</c> if a recommend is shown when a text is null; otherwise, <c>false</c>. The default is false.
        /// </value>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.ShowRecommendedValue")]
        [DefaultValue(false)]
        public bool ShowRecommendedValue
        {
            get
            {
                return InnerEditor.ShowRecommendedValue;
            }
            set
            {
                InnerEditor.ShowRecommendedValue = value;
            }
        }

        /// <summary>
        /// Gets or sets a recommended text when the text is empty.
        /// </summary>
        [SRCategory("Category.Behavior")]
        [SRDescription("GcTextBox.RecommendedValue")]
        [DefaultValue("")]
        public string RecommendedValue
        {
            get
            {
                return InnerEditor.RecommendedValue;
            }
            set
            {
                InnerEditor.RecommendedValue = value;
            }
        }

        /// <summary>
        /// Gets or sets font contained in the SuperEdit object.
        /// </summary>
        public override Font Font
        {
            get
            {
                return base.Font;
            }
            set
            {
                base.Font = value;
                DropDownEditorContainerView dec = this.DropDownEditor.GetDropDownEditorView();
                if (dec != null)
                {
                    //修正桌面Im3中的Bug：DropDownEditor控件不处理Font属性。
                    if (!this.DropDownEditor.ShouldSerializeFont())
                    {
                        EditorView n = dec.GetEditorView();
                        if (n != null)
                        {
                            n.Font = value;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Creates the accessibility instance.
        /// </summary>
        /// <returns></returns>
        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new GcTextBoxAccessibleObject(this);
        }

        /// <summary>
        /// When the password is changed, SetStyle method is called to indicate that the
        /// ControlAccessibleObject could not be used.
        /// </summary>
        void UpdatePasswordStateForAccessibility()
        {
            // While the text is masked, the text may not be exposed through accessibility.
            if (InnerEditor.UsePassword())
            {
                base.SetStyle(ControlStyles.UseTextForAccessibility, false);
            }
            else
            {
                base.SetStyle(ControlStyles.UseTextForAccessibility, true);
            }
        }

        internal override void AdjustSize()
        {
            // Two sizing rules apply: whole-line snapping for multiline with IntegralHeight, and a
            // one-line height for single-line with AutoSize.
            if ((Multiline && IntegralHeight) || (AutoSize && !Multiline))
            {
                try
                {
                    // SetBoundsCore records CachedSize only while ShouldCacheSize is true; turning
                    // it off here stops this computed height from overwriting the size the user
                    // asked for.
                    ShouldCacheSize = false;
                    int lineHeight = InnerEditor.LineHeight;
                    int contentHeight = lineHeight;
                    if (Multiline)
                    {
                        // Snap a multiline box to a whole number of lines: integer division drops
                        // the partial line. Example: cached height 100, padding 1+1, border 4,
                        // line height 15 gives (100-2-4)/15*15 = 90, so Height becomes 96.
                        contentHeight = (CachedSize.Height - Padding.Top - Padding.Bottom - BorderHeight) / lineHeight * lineHeight;
                    }
                    // Single-line AutoSize keeps contentHeight at exactly one line height, so the
                    // control always fits one line plus padding and borders.
                    this.Height = contentHeight + Padding.Top + Padding.Bottom + BorderHeight;
                }
                finally
                {
                    // Restored in finally so that an exception from Height still leaves later user
                    // resizes cached.
                    ShouldCacheSize = true;
                }
            }
            else
            {
                // Neither integral nor auto sizing applies, so return to the last user-requested
                // height instead of a computed one.
                try
                {
                    ShouldCacheSize = false;
                    this.Height = CachedSize.Height;
                }
                finally
                {
                    ShouldCacheSize = true;
                }
            }
        }

#region Events

        static readonly object EventMultilineChanged = new object();

        /// <summary>
        /// Cell MultilineChanged
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("Edit.MultilineChanged")]
        public event EventHandler MultilineChanged
        {
            add { this.Events.AddHandler(EventMultilineChanged, value); }
            remove { this.Events.RemoveHandler(EventMultilineChanged, value); }
        }

        static readonly object DropDownOpeningEventKey = new object();

        /// <summary>
        /// Occurs when the drop down content should be opened.DropDown style cells : Windows风格的带下拉按钮的单元格
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcTextBox.DropDownOpening")]
        public event EventHandler<DropDownOpeningEventArgs> DropDownOpening
        {
            add
            {
                if (value != null)
                    this.Events.AddHandler(DropDownOpeningEventKey, value);
            }
            remove
            {
                if (value != null)
                    this.Events.RemoveHandler(DropDownOpeningEventKey, value);
            }
        }

        bool _eatNextMouseDown;

        /// <summary>
        /// Raises the <see cref="DropDownOpening"/> event when the drop down content should be opened.
        /// </summary>
        /// <param name="e">A <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        protected virtual void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            // Any pending mouse-down suppression is cleared whenever the drop-down starts to open.
            if (_eatNextMouseDown)
            {
                _eatNextMouseDown = false;
            }

            EventHandler<DropDownOpeningEventArgs> handler = Events[DropDownOpeningEventKey] as EventHandler<DropDownOpeningEventArgs>;
            if (handler != null) handler(this, e);
        }
        /// <summary>
        /// Sets the bounds.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            // Only user-driven height changes are cached; AdjustSize clears ShouldCacheSize so its
            // own changes are not taken for the user's size.
            if (ShouldCacheSize && Height != height)
            {
                CachedSize = new Size(width, height);
            }

            // Runs after caching so CachedSize keeps the unrounded request and the box can grow
            // back when IntegralHeight is turned off.
            if (IntegralHeight && Multiline)
            {
                int temp = InnerEditor.LineHeight;
                // Same whole-line rounding as AdjustSize, applied to every bounds change. A line
                // height of zero would throw DivideByZeroException here.
                int newHeight = (height - Padding.Top - Padding.Bottom - BorderHeight) / temp * temp;

                height = newHeight + Padding.Top + Padding.Bottom + BorderHeight;
            }

            base.SetBoundsCore(x, y, width, height, specified);
        }

        static readonly object DropDownOpenedEventKey = new object();

        /// <summary>
        /// Occurs when the drop down content is opened.DropDown Style Cells : Windows风格的带下拉按钮的单元格
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcTextBox.DropDownOpen")]
        public event EventHandler DropDownOpened
        {
            add
            {
                if (value != null)
                    this.Events.AddHandler(DropDownOpenedEventKey, value);
            }
            remove
            {
                if (value != null)
                    this.Events.RemoveHandler(DropDownOpenedEventKey, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDownOpened"/> event when the drop down content is opened.
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnDropDownOpened(EventArgs e)
        {
            EventHandler handler = Events[DropDownOpenedEventKey] as EventHandler;
            if (handler != null) handler(this, e);
        }

        static readonly object EventAcceptsTabChanged = new object();

        void OnAcceptsTabChanged(EventArgs e)
        {
            EventHandler handler = Events[EventAcceptsTabChanged] as EventHandler;
            if (handler != null)
                handler(this, e);
        }

        /// <summary>
        /// Occurs when the value of the <see cref="P:GrapeCity.Win.Spread.InputMan.CellType.GcTextBox.AcceptsTab"></see> property changes.
        /// </summary>
        [SRCategory("Category.PropertyChanged")]
        [SRDescription("GcTextBox.AcceptsTabChanged")]
        public event EventHandler AcceptsTabChanged
        {
            add { Events.AddHandler(EventAcceptsTabChanged, value); }
            remove { Events.RemoveHandler(EventAcceptsTabChanged, value); }
        }

        static readonly object DropDownClosingEventKey = new object();

        /// <summary>
        /// Occurs when the drop down content should be closed.(DropDown style cells : Windows风格的带下拉按钮的单元格)
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcTextBox.DropDownClosing")]
        public event EventHandler<DropDownClosingEventArgs> DropDownClosing
        {
            add
            {
                if (value != null)
                    this.Events.AddHandler(DropDownClosingEventKey, value);
            }
            remove
            {
                if (value != null)
                    this.Events.RemoveHandler(DropDownClosingEventKey, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDownClosing"/> event when the drop down content should be closed.
        /// </summary>
        /// <param name="e">A <see cref="System.ComponentModel.CancelEventArgs"/> instance containing the event data.</param>
        protected virtual void OnDropDownClosing(DropDownClosingEventArgs e)
        {
            EventHandler<DropDownClosingEventArgs> handler = Events[DropDownClosingEventKey] as EventHandler<DropDownClosingEventArgs>;
            if (handler != null) handler(this, e);
        }

        static readonly object DropDownClosedEventKey = new object();

        /// <summary>
        /// Occurs when the drop down content is closed.(DropDown style cells : Windows风格的带下拉按钮的单元格)
        /// </summary>
        [SRCategory("Category.Action")]
        [SRDescription("GcTextBox.DropDownClose")]
        public event EventHandler DropDownClosed
        {
            add
            {
                if (value != null)
                    this.Events.AddHandler(DropDownClosedEventKey, value);
            }
            remove
            {
                if (value != null)
                    this.Events.RemoveHandler(DropDownClosedEventKey, value);
            }
        }

        /// <summary>
        /// Raises the <see cref="DropDownClosed"/> event when the drop down content is closed.
        /// </summary>
        /// <param name="e">A <see cref="System.EventArgs"/> instance containing the event data.</param>
        protected virtual void OnDropDownClosed(EventArgs e)
        {
            EventHandler handler = Events[DropDownClosedEventKey] as EventHandler;
            if (handler != null) handler(this, e);
        }

        protected virtual void OnMultilineChanged(EventArgs e)
        {
            EventHandler handler = (EventHandler)Events[EventMultilineChanged];
            // No MultilineChanged is raised during initialization, so setting properties on load
            // does not notify handlers.
            if (!Initializing && handler != null) handler(this, e);
        }

#endregion

#region Operations

        /// <summary>
        /// Show about.
        /// </summary>
        public void AboutBox()
        {
            SplashForm form = new SplashForm();
            form.ShowDialog();
        }

        /// <summary>
        /// Display the DropDown form.
        /// </summary>
        public void Drop()
        {
            ComboEditorView.PerformDropDown();
        }

        /// <summary>
        /// Open / Close DropDown Editor
        /// </summary>
        [ShortcutAction("DropDown/CloseUp")]
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SwitchDropDown()
        {
            this.DroppedDown = !this.DroppedDown;
        }

#endregion

#region Event handlers

        /// <summary>
        /// Wires the events.
        /// </summary>
        private void WireEvents()
        {
        }

        /// <summary>
        /// Unwires the events.
        /// </summary>
        private void UnwireEvents()
        {
            if (_comboEditorView != null)
            {
                _comboEditorView.DropDownOpening -= new EventHandler<DropDownOpeningEventArgs>(_comboEditorView_DropDownOpening);
                _comboEditorView.DropDownOpened -= new EventHandler(_comboEditorView_DropDownOpened);
                _comboEditorView.DropDownClosing -= new EventHandler<DropDownClosingEventArgs>(_comboEditorView_DropDownClosing);
                _comboEditorView.DropDownClosed -= new EventHandler(_comboEditorView_DropDownClosed);
            }
        }

        protected override void OnEnter(EventArgs e)
        {
            base.OnEnter(e);
            ComboEditorView.ProcessControlEnterEvent();
        }
        protected override void OnLeave(EventArgs e)
        {
            base.OnLeave(e);
            ComboEditorView.ProcessControlLeaveEvent();
        }

        protected override void OnGotFocus(EventArgs e)
        {
            this.ClearExitKey();
            base.OnGotFocus(e);
        }

        private void DispathGotFocusMessage(EventArgs e)
        {
            // If nothing has the keyboard focus, the text editor gets it, so the GotFocus dispatch
            // has a target.
            if (((IElementContainer)this).Keyboard.FocusedElement == null)
            {
                ((IElementContainer)this).Keyboard.FocusedElement = this.TextEditor;
            }

            IElement focusedElement = null;

            GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.WindowsKeyboardDevice keyboard = ((IElementContainer)this).Keyboard as GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows.WindowsKeyboardDevice;
            if (keyboard != null)
            {
                focusedElement = keyboard.FocusedElement;
            }

            if (focusedElement != null)
            {
                switch (this.GetElementMessageDispatchOrder(KeyboardDevice.GotFocusMessage))
                {
                    case ElementMessageDispatchOrder.BeforeContainer:
                        focusedElement.Dispatcher.SynchronouslyDispatch(KeyboardDevice.GotFocusMessage, e); 
                        break;
                    case ElementMessageDispatchOrder.AfterContainer:
                        focusedElement.Dispatcher.SynchronouslyDispatch(KeyboardDevice.GotFocusMessage, e); 
                        break;
                }
            }
        }

        private void DispathLostFocusMessage(EventArgs e)
        {
            switch (this.GetElementMessageDispatchOrder(KeyboardDevice.LostFocusMessage))
            {
                case ElementMessageDispatchOrder.BeforeContainer:
                    ((IElement)this).Dispatcher.SynchronouslyDispatch(KeyboardDevice.LostFocusMessage, e);
                    break;
                case ElementMessageDispatchOrder.AfterContainer:
                    ((IElement)this).Dispatcher.SynchronouslyDispatch(KeyboardDevice.LostFocusMessage, e);
                    break;
            }
        }

        /// <summary>
        /// Focus dispatch depends on this: GotFocus goes to elements only while the control really
        /// has focus.
        /// </summary>
        internal override ElementMessageDispatchOrder GetElementMessageDispatchOrder(ElementMessage elementMessage)
        {
            //To avoid recursive calls to GotFocus.  Only allow GotFocus to fire if we're focused.  
            //If we're not focused, than that means our winhandle might not even be created, which 
            //means that we WILL get ANOTHER GotFocusMessage if we set focus while we're processing 
            //this one resulting in recursion.  This condition cannot happen with LostFocus because you 
            //can't lose focus until you have it first.

            if (elementMessage == KeyboardDevice.GotFocusMessage)
            {
                // When the control is not focused its handle may not exist yet, and setting focus
                // while this message is handled would raise another GotFocus and recurse.
                // LostFocus cannot do this, since focus must be held before it is lost.
                if (!this.Focused)
                {
                    return ElementMessageDispatchOrder.None;
                }
            }
            return base.GetElementMessageDispatchOrder(elementMessage);
        }
#endregion

        /// <summary>
        /// GetCharFromPosition
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public virtual char GetCharFromPosition(Point point)
        {
            return this.InnerEditor.GetCharFromPosition(point);
        }

        /// <summary>
        /// GetCharIndexFromPosition
        /// </summary>
        /// <param name="point"></param>
        /// <returns></returns>
        public virtual int GetCharIndexFromPosition(Point point)
        {
            return InnerEditor.GetCharIndexFromPosition(point);
        }

        /// <summary>
        /// GetPositionFromCharIndex
        /// </summary>
        /// <param name="index"></param>
        /// <returns></returns>
        public virtual Point GetPositionFromCharIndex(int index)
        {
            return InnerEditor.GetPositionFromCharIndex(index);
        }

        public int GetFirstCharIndexFromLine(int lineNumber)
        {
            return InnerEditor.GetFirstCharIndexFromLine(lineNumber);
        }

        public int GetFirstCharIndexOfCurrentLine()
        {
            return InnerEditor.GetFirstCharIndexOfCurrentLine();
        }

        public virtual int GetLineFromCharIndex(int index)
        {
            return InnerEditor.GetLineFromCharIndex(index);
        }

        public int GetLineCount()
        {
            // An empty editor reports zero lines, even though GetPreferredSize still counts an
            // empty multiline box as one line high.
            if (InnerEditor.Length == 0)
            {
                return 0;
            }
            return InnerEditor.GetLineCount();
        }

        internal int BorderHeight
        {
            get
            {
                // Outer view border plus the editor's own border; only one of them is normally
                // drawn, depending on UpdateBorderStyle.
                return ((ComboEditorView)this.TopLevelElement).Border.BorderSize.Vertical + InnerEditor.BorderHeight;
            }
        }

        /// <summary>
        /// 重写方法时，可检索为相应控制定义的边界内最低高度和宽度。
        /// </summary>
        /// <param name="proposedSize">控制将适合的边界的 <see cref="T:System.Drawing.Size"></see>。</param>
        /// <returns>最低高度和宽度的有序对。</returns>
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (Multiline)
            {
                int height = InnerEditor.GetLineCount() * InnerEditor.LineHeight;

                // An empty multiline box still reserves one line of height.
                if (height == 0)
                {
                    height = InnerEditor.LineHeight;
                }
                // Room is added for a horizontal scroll bar only while it is actually shown.
                if (InnerEditor.Parent is ScrollableEditorViewContainer
                    && ((ScrollableEditorViewContainer)InnerEditor.Parent).IsHorizontalScrollBarShown)
                {
                    height += SystemInformation.HorizontalScrollBarHeight;
                }

                return new Size(this.Width,
                    height + Padding.Vertical
                        + BorderHeight);
            }
            else
            {
                return base.GetPreferredSize(proposedSize);
            }
        }

        #region LostFocus

        protected override void MoveFocusByKeyExit(KeyExitEventArgs e)
        {
            // The editor is already moving focus itself, so a second key-exit move is skipped.
            if (this.InnerEditor.MovingFocus)
            {
                return;
            }
            base.MoveFocusByKeyExit(e);
        }


        void _comboEditorView_DropDownClosed(object sender, EventArgs e)
        {
            OnDropDownClosed(e);
        }

        void _comboEditorView_DropDownClosing(object sender, DropDownClosingEventArgs e)
        {
            OnDropDownClosing(e);
        }

        void _comboEditorView_DropDownOpened(object sender, EventArgs e)
        {
            OnDropDownOpened(e);
        }

        void _comboEditorView_DropDownOpening(object sender, DropDownOpeningEventArgs e)
        {
            OnDropDownOpening(e);
        }
#endregion
#region Serialization Methods
        /// <summary>
        /// AlternateText Serialization
        /// </summary>
        /// <returns></returns>
        internal bool ShouldSerializeAlternateText()
        {
            return (AlternateText.ShouldSerializeNull() || AlternateText.ShouldSerializeDisplayNull());
        }

        internal bool ShouldSerializeGridLine()
        {
            Line l = this.GridLine;
            return (l.Color != SystemColors.ControlDark || l.Style != LineStyle.Disabled);
        }

        internal void ResetGridLine()
        {
            this.GridLine = null;
        }

        internal bool ShouldSerializeDropDown()
        {
            return ((IPropertyObject)this.DropDown).ShouldSerializeSelf();
        }

        internal void ResetDropDown()
        {
            ((IPropertyObject)this.DropDown).ResetSelf();
        }

        internal bool ShouldSerializeDropDownEditor()
        {
            return ((IPropertyObject)this.DropDownEditor).ShouldSerializeSelf();
        }

        internal void ResetDropDownEditor()
        {
            ((IPropertyObject)this.DropDownEditor).ResetSelf();
        }
#endregion

        internal sealed override bool NonclientHitTest(Point point)
        {
            return base.NonclientHitTest(point);
        }

        internal override bool IsNoneClientTypes(IElement hitElement)
        {
            return base.IsNoneClientTypes(hitElement)
                || hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar
                || hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBarGripper
                || hitElement is GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar.ArrowButton;

        }

        internal override void UpdateImeEnabled()
        {
            // IME is allowed only for editable, unmasked text: read-only, the system password
            // character and any nonzero PasswordChar all turn it off.
            this.ImeEnable = !this.ReadOnly && !this.UseSystemPasswordChar && PasswordChar == 0;

            // always notify
            NotifyImeRestrictedModeChanged();
        }

        protected override void OnImeModeChanged(EventArgs e)
        {
            // Uses the field directly, so this expects the view to exist already; the IME mode is
            // passed on only while the drop-down is open and IME is enabled.
            if (_comboEditorView.IsDropped
                && _comboEditorView.EditorHolder.FrameElementContainer != null
                && this.ImeEnable)
            {
                _comboEditorView.EditorHolder.FrameElementContainer.ImeMode = this.ImeMode;
            }

            base.OnImeModeChanged(e);

        }
        protected override void OnEnabledChanged(EventArgs e)
        {
            AutoCompleteAssistant a = this.ComboEditorView.AutoCompleteAssistant;
            // A disabled control hides any open suggestion list so it does not stay on screen.
            if (!this.Enabled && a.IsSuggestionDialogDropped)
            {
                a.HideSuggestionDialog();
            }
            base.OnEnabledChanged(e);
        }

        protected override void OnVisibleChanged(EventArgs e)
        {
            AutoCompleteAssistant a = this.ComboEditorView.AutoCompleteAssistant;
            // Same for hiding the control: an open suggestion list is closed.
            if (!this.Visible && a.IsSuggestionDialogDropped)
            {
                a.HideSuggestionDialog();
            }
            base.OnVisibleChanged(e);
        }

        [ShortcutAction]
        public void ApplyRecommendedValue()
        {
            if (this.ReadOnly) return;
            InnerEditor.ApplyRecommendedValue();
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        [ShortcutAction]
        public void InputNewLine()
        {
            // New lines are entered only in an editable multiline box.
            if (this.ReadOnly || !this.Multiline) return;
            InnerEditor.InputNewLine();
        }

        #region internal method for VBA show compatible

        [System.Reflection.Obfuscation(Exclude = true)]
        internal void UpdateIsNullPasswordWhenFocusFlag()
        {
            InnerEditor.CheckIsEmptyPasswordWhenFocus();
        }
        #endregion
        [SecurityPermission(SecurityAction.Demand, UnmanagedCode = true)]
        protected override void WndProc(ref Message m)
        {
            // A mouse activation while the drop-down is open marks that the click should close it;
            // the flag is cleared again after the button-down is handled.
            if (m.Msg == NativeMethods.WM_MOUSEACTIVATE)
            {
                if (DroppedDown)
                {
                    this.ComboEditorView.__mouseActiveCloseDropDown = true;
                }
            }
            else if (m.Msg == NativeMethods.WM_LBUTTONDOWN)
            {
                ((TextEditor)this.TextEditor).__leftButtonDown = true;
                ((TextEditor)this.TextEditor).__gotFocusByLeftButtonClick = false;
            }
            else if (m.Msg == NativeMethods.WM_SETFOCUS)
            {
                ((TextEditor)this.TextEditor).__gotFocusByLeftButtonClick = ((TextEditor)this.TextEditor).__leftButtonDown;
            }

            // The flags set above must be in place before base handling, and the ones below are
            // reset only after it, so this order matters.
            base.WndProc(ref m);

            if (m.Msg == NativeMethods.WM_LBUTTONDOWN)
            {
                // The button-down has been handled, so the pending close-by-activation flag is
                // cleared and the click state reset for the next message.
                this.ComboEditorView.__mouseActiveCloseDropDown = false;
                ((TextEditor)this.TextEditor).__leftButtonDown = true;
                ((TextEditor)this.TextEditor).__gotFocusByLeftButtonClick = false;
            }
            else if (m.Msg == NativeMethods.WM_NCLBUTTONDOWN)
            {
                // A non-client click also clears the close-by-activation flag so it does not carry
                // over to a later client click.
                this.ComboEditorView.__mouseActiveCloseDropDown = false;
            }
        }

        internal override void InitializeAdorning()
        {
            base.InitializeAdorning();
            CustomizeDefaultHelper.AddWidget(this, null);
        }

        protected internal virtual List<Type> GetDefaultSideButtonTypes() { return null; }

        protected internal virtual void InitializeDefaultSideButtons(SideButtonBase[] defaultSideButtons) { }

        protected internal override Dictionary<Keys, string> GetDefaultShortcuts()
        {
            var shortcuts = new Dictionary<Keys, string>();
            shortcuts.Add(Keys.F2, "ShortcutClear");
            return shortcuts;
        }

        internal override void SetShowGrippersInternal(bool showGrippers)
        {
            base.SetShowGrippersInternal(showGrippers);
            this.DropDownEditor.ShowGrippers = showGrippers;
        }

        internal override void SetShowTouchToolBarInternal(TouchToolBarDisplayOptions showTouchToolBar)
        {
            base.SetShowTouchToolBarInternal(showTouchToolBar);
            this.DropDownEditor.ShowTouchToolBar = showTouchToolBar;
        }
        internal override ITouchEditor GetActiveTextEditor()
        {
            // While the drop-down is open, touch editing goes to the drop-down's editor instead of
            // the main text.
            if (this.DroppedDown)
            {
                return ComboEditorView.DropDownEditor.GetDropDownEditorView().EditorView;
            }
            else
            {
                return TextEditor as ITouchEditor;
            }
        }

        internal class GcTextBoxAccessibleObject : GrapeCity.Framework.Spread.InputMan.CellType.Accessibility.GcControlAccessibleObject
        {
            public GcTextBoxAccessibleObject(GcTextBox owner)
                : base(owner)
            {
            }

            GcTextBox TextBox
            {
                get
                {
                    return this.Owner as GcTextBox;
                }
            }

            GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollableContainer ScrollableContainer
            {
                get
                {
                    return ((ComboEditorView)this.TextBox.TopLevelElement).ScrollableEditorContainer;
                }
            }

            int ShownScrollBars
            {
                get
                {
                    int shown = 0;
                    if (ScrollableContainer.IsHorizontalScrollBarShown)
                    {
                        shown++;
                    }
                    if (ScrollableContainer.IsVerticalScrollBarShown)
                    {
                        shown++;
                    }
                    return shown;
                }
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates states = base.State;

                    if (TextBox != null)
                    {
                        // The Protected state is reported whenever the text is masked, in step
                        // with Value refusing to expose it.
                        if (TextBox.InnerEditor.UsePassword())
                        {
                            states |= AccessibleStates.Protected;
                        }
                        if (TextBox.ReadOnly)
                        {
                            states |= AccessibleStates.ReadOnly;
                        }
                    }
                    return states;
                }
            }

            /// <summary>
            /// Gets or sets the value of an accessible object.
            /// </summary>
            /// <returns>A string that represents the value of an accessible object.</returns>
            public override string Value
            {
                get
                {
                    // If there is no password char, the ControlAccessibleObject
                    // implementation of "Value" works fine.

                    if (TextBox.InnerEditor.UsePassword())
                    {
                        throw new UnauthorizedAccessException();
                    }
                    else
                    {
                        return base.Owner.Text;
                    }
                }
                set
                {
                    base.Owner.Text = value;
                }
            }

            /// <summary>
            /// Gets the role of this accessible object.
            /// </summary>
            /// <returns></returns>
            protected override AccessibleRole GetAccessibleRoleImpl()
            {
                return AccessibleRole.Text;
            }

            protected override AccessibleObject GetChildCore(int index)
            {
                if (index < 0)
                {
                    return null;
                }

                // we could return null when no child.

                if (base.Owner == null)
                {
                    return null;
                }
                // Child order: shown scroll bars come first, then side buttons. GetChildCount uses
                // the same count.
                int shownSB = ShownScrollBars;
                if (index < shownSB)
                {
                    GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ScrollBar sb = null;

                    // With both bars shown, index 0 is the vertical bar and index 1 the horizontal
                    // bar.
                    if (shownSB == 2)
                    {
                        if (index == 0)
                        {
                            sb = ScrollableContainer.VerticalScrollBar;
                        }
                        else
                        {
                            sb = ScrollableContainer.HorizontalScrollBar;
                        }
                    }
                    else
                    {
                        if (ScrollableContainer.IsHorizontalScrollBarShown)
                        {
                            sb = ScrollableContainer.HorizontalScrollBar;
                        }
                        else
                        {
                            sb = ScrollableContainer.VerticalScrollBar;
                        }
                    }
                    if (sb != null)
                    {
                        return sb.AccessibilityObject;
                    }
                }
                else
                {
                    // Side button indexes start after the scroll bars. Example: 1 bar shown, index
                    // 3 gives side button 2.
                    int index2 = index - shownSB;
                    if (index2 < TextBox.SideButtons.Count)
                    {
                        GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonBase buttonBase = TextBox.SideButtons[index2].InnerButton as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonBase;
                        if (buttonBase != null)
                        {
                            return buttonBase.AccessibilityObject;
                        }
                        else
                        {
                            GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Spin spin = TextBox.SideButtons[index2].InnerButton as GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.Spin;
                            if (spin != null)
                            {
                                // A spin gets a name made from the owner's name and the overall
                                // child index, so each child has a distinct name.
                                spin.AccessibilityObject.Name = Owner.Name + "_" + index.ToString(System.Globalization.CultureInfo.InvariantCulture);
                                return spin.AccessibilityObject;
                            }
                        }
                    }
                }
                return null;
            }

            public override int GetChildCount()
            {
                if (base.Owner != null)
                {
                    return ShownScrollBars + TextBox.SideButtons.Count;
                }
                return base.GetChildCount();
            }

            public override AccessibleObject GetFocused()
            {
                // we could return null when focus is in the floating window of sidePanel.

                if (base.Owner != null && base.Owner.Focused && !TextBox.DroppedDown)
                {
                    return this;
                }
                return null;
            }
        }
    }
}
