/*
 * Implements the interface, editor-hosting, styling and UI Automation members of the text box on
 * top of the editor core, the view and the validation objects set up by the constructor and
 * SetView. Most interface members delegate to _textBoxLogic or to ErrorInfo, so SetView must
 * already have run. The editor API (Initialize, UpdateBounds, IsValueValid, GetValue/SetValue,
 * SetFormat) lets the control act as a hosted editor. ForeColor, BackColor and ApplyStyle keep the
 * control and the current TextBoxStyles theme in step. WndProc answers UI Automation root-object
 * requests with a provider built by UiaElement.
 */
using C1.Framework;
using C1.Win.Input.Formating;
using C1.Win.Input.Styles;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Validation;
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Automation.Provider;
using System.Windows.Forms;

namespace C1.Win.Input.Base
{
    partial class C1TextBoxBase
    {
        /// <summary>
        /// WM_GETOBJECT is the Win32 message a client sends to ask a window for an accessibility
        /// object, and -25 is the UI Automation root object id carried in its LParam.
        /// </summary>
        private const int WM_GETOBJECT = 0x003D;
        private const int UiaRootObjectId = -25;

        #region IPatternProvider Members

        /// <summary>
        /// Each GetPattern implementation here (IPatternProvider, IPatternSource, IMaskFormatter)
        /// returns the current ErrorInfo.ErrorMessage rather than a mask or pattern string.
        /// </summary>
        string IPatternProvider.GetPattern()
        {
            return ErrorInfo.ErrorMessage;
        }

        /// <summary>
        /// Update requests in these interfaces are handed to the editor core, which refreshes the
        /// displayed text.
        /// </summary>
        void IPatternProvider.Update()
        {
            _textBoxLogic.UpdateText();
        }

        #endregion

        #region IPatternSource Members

        string IPatternSource.GetPattern()
        {
            return ErrorInfo.ErrorMessage;
        }

        #endregion

        #region IMaskFormatter Members

        TypeRestriction IMaskFormatter.GetRestriction()
        {
            return GetRestriction();
        }

        /// <summary>
        /// Derived editors override this to narrow the value types they accept; the base text box
        /// accepts any type.
        /// </summary>
        internal virtual TypeRestriction GetRestriction()
        {
            return TypeRestriction.AnyType;
        }

        string IMaskFormatter.GetPattern()
        {
            return ErrorInfo.ErrorMessage;
        }

        void IMaskFormatter.Update()
        {
            _textBoxLogic.UpdateText();
        }

        #endregion

        #region IInputValidator Members

        MaskInfo IInputValidator.MaskInfo
        {
            // A plain text box has no mask, so validators get null here.
            get { return null; }
        }

        bool IInputValidator.Validate()
        {
            return _textBoxLogic.ErrorState;
        }

        ErrorProvider IInputValidator.GetErrorProvider()
        {
            return ErrorInfo.ErrorProvider;
        }

        Control IInputValidator.GetOwnerControl2()
        {
            return this;
        }

        void IInputValidator.Update()
        {
            _textBoxLogic.UpdateText();
        }

        #endregion

        #region IEditorHost Members

        bool IEditorHost.IsActive
        {
            get
            {
                return base.DesignMode;
            }
        }

        void IEditorHost.HandleEnter(EventArgs e)
        {
            OnDataTypeChanged(e);
        }

        void IEditorHost.HandleValidationError(ValidationErrorEventArgs e)
        {
            OnValidationError(e);
        }

        void IEditorHost.HandleLeave(EventArgs e)
        {
            OnValueChanged(e);
        }

        void IEditorHost.HandleUpDownClick(UpDownButtonClickEventArgs e)
        {
            OnUpDownButtonClick(e);
        }
        void IEditorHost.HandleValueChanged(EventArgs e)
        {
            OnModalButtonClick(e);
        }

        void IEditorHost.HandleTextChanged(EventArgs e)
        {
            OnCustomButtonClick(e);
        }

        void IEditorHost.InternalWndProc(ref Message m)
        {
            InternalWndProc(ref m);
        }
        #endregion

        #region Editor Members

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual void Initialize(object value, IDictionary attrs)
        {
            // The hosted text box is attached to this control if it has no parent yet, before any
            // attributes are applied to it.
            if (HostedTextBox.Parent == null)
                HostedTextBox.Parent = this;

            // Attribute keys are type names produced by nameof, so the key "HorizontalAlignment"
            // sets TextAlign. attrs must not be null, because Contains is called on it directly.
            if (attrs.Contains(nameof(HorizontalAlignment)))
                this.TextAlign = (HorizontalAlignment)attrs[nameof(HorizontalAlignment)];
            if (attrs.Contains(nameof(System.Windows.Forms.VisualStyles.VerticalAlignment)))
                this.VerticalAlign = (System.Windows.Forms.VisualStyles.VerticalAlignment)attrs[nameof(System.Windows.Forms.VisualStyles.VerticalAlignment)];
            // ContentAlignment is checked after the separate alignment keys, so when both kinds
            // are present its horizontal and vertical parts win.
            if (attrs.Contains(nameof(ContentAlignment)))
            {
                var tuple = ValueHelper.ToAlignmentPair((ContentAlignment)attrs[nameof(ContentAlignment)]);
                this.TextAlign = tuple.Item1;
                this.VerticalAlign = tuple.Item2;
            }
            // Margins may be given as a Printing.Margins, whose Left, Top, Right and Bottom are
            // copied into a Padding, or as a Padding, which is used as is.
            if (attrs.Contains("Margins"))
            {
                if ((attrs["Margins"]) is System.Drawing.Printing.Margins m)
                {
                    this.SetInternalPadding(new Padding(m.Left, m.Top, m.Right, m.Bottom));
                }
                if (attrs["Margins"] is Padding p)
                {
                    this.SetInternalPadding(p);
                }
            }
            // The editor core receives the value and the full attribute dictionary only after
            // alignment and padding have been set on this control.
            _textBoxLogic.Initialize(value, attrs);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public void UpdateBounds(Rectangle bounds)
        {
            // The bounds are applied even when no Element exists yet; in that case the method
            // stops there. Otherwise the style, element size and parent layout are refreshed to
            // match the new client size.
            Bounds = bounds;
            if (this.Element == null)
                return;
            ApplyStyle();
            this.Element.Size = ClientSize;
            this.Element.Parent.Layout();
            // notify overlayed control with updated bounds
            if (_textBoxView.EditorElement is ControlHostElement host)
            {
                // An overlaid hosted control, when present, is told to move to the new bounds.
                host.UpdateControlBounds();
            }
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual bool IsValueValid()
        {
            // The && short-circuits: typed post-validation runs only if the current text was
            // successfully parsed into Value.
            return UpdateValueWithCurrentText() && PostValidation.Validate(this.Value, ErrorInfo);
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object GetValue()
        {
            return this.Value;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public object SetValue(object value)
        {
            // The result is the assigned argument itself, as the value of a C# assignment
            // expression; the Value getter is not read again.
            return this.Value = value;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public bool HandleFinishEdit(KeyEventArgs e)
        {
            return _textBoxLogic.HandleFinishEdit(e);
        }
        [EditorBrowsable(EditorBrowsableState.Never)]
        public void SetFormat(string format)
        {
            // Only EditFormat receives the custom format string; DisplayFormat keeps its own
            // settings.
            FormatType = FormatType.CustomFormat;
            EditFormat.CustomFormat = format;
        }

        [EditorBrowsable(EditorBrowsableState.Never)]
        public virtual System.Drawing.Design.UITypeEditorEditStyle GetEditStyle()
        {
            // None tells callers that this editor offers no drop-down or modal editing UI.
            return System.Drawing.Design.UITypeEditorEditStyle.None;
        }
        #endregion

        #region Autosize, fore and back color properities
        /// <summary>
        /// Gets or sets whether the control is automatically resized to fit its content.
        /// </summary>
        [Browsable(true), DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
        [EditorBrowsable(EditorBrowsableState.Always)]
        [DefaultValue(true)]
        public override bool AutoSize 
        { 
            get
            {
                return base.AutoSize;
            }
            set
            {
                base.AutoSize = value;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color ForeColor
        {
            get
            {
                return base.ForeColor;
            }
            set
            {
                base.ForeColor = value;
                // When the current theme is TextBoxStyles, the color is also written into its
                // Default style, so themed rendering shows it. With any other theme only the base
                // property changes.
                if(ThemeProvider.CurrentTheme is TextBoxStyles style)
                {
                    style.Default.ForeColor = value;
                }
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Color BackColor
        {
            get
            {
                return base.BackColor;
            }
            set
            {
                base.BackColor = value;
                if (ThemeProvider.CurrentTheme is TextBoxStyles style)
                {
                    style.Default.BackColor = value;
                }
            }
        }
        #endregion

        protected override void ApplyStyle()
        {
            // The view applies the theme first, then internal padding is taken from the theme's
            // Margins. This step assumes CurrentTheme is a TextBoxStyles, since st is dereferenced
            // without a null check.
            View.ApplyStyle(ThemeProvider.CurrentTheme);
            var st = ThemeProvider.CurrentTheme as TextBoxStyles;
            this.SetInternalPadding(ThicknessExtensions.ToPadding(st.Margins));
        }

        #region Visible/TabIndex
        /// <exclude/>
        protected override void OnTabIndexChanged(EventArgs e)
        {
            base.OnTabIndexChanged(e);
        }
        /// <exclude/>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);
            // The null-conditional call covers visibility changes that happen before SetView has
            // assigned the editor core.
            this._textBoxLogic?.VisibleStateUpdated();
        }
        #endregion

        #region internal wnd proc
        internal override bool IsUiaEnabled => false; 

        /// <summary>
        /// Processes a window message forwarded by the editor.
        /// </summary>
        /// <param name="m"></param>
        protected virtual void InternalWndProc(ref Message m)
        {
        }
        #endregion
        #region UIA
        /// <summary>
        /// Creates UIA control for this control, used by CreateControlAutomationPeer()
        /// </summary>
        protected override UiaControl CreateUiaControl()
        {
            // Derived controls can override this to supply a different provider; UiaElement calls
            // it on each read.
            return new EditorProviderBase(this);
        }

        /// <inheritdoc/>
        protected override void WndProc(ref Message m)
        {
            // UIA client connections get starts here:
            if (m.Msg == WM_GETOBJECT && m.LParam == (IntPtr)UiaRootObjectId &&
                !DesignMode)
            {
                // Outside design mode, a root-object request is answered with the provider from
                // UiaElement and returns without base processing. Every other message, and these
                // requests in design mode, goes to the base WndProc.
                m.Result = AutomationInteropProvider.ReturnRawElementProvider(
                    Handle, m.WParam, m.LParam, UiaElement);
                return;
            }

            base.WndProc(ref m);
        }

        [EditorBrowsable(EditorBrowsableState.Never), Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override IRawElementProviderSimple UiaElement
        {
            get
            {
                // Each read creates and initializes a fresh UiaControl and keeps the latest one in
                // _uiaControl.
                _uiaControl = CreateUiaControl();
                _uiaControl.Initialize();
                return _uiaControl;
            }
        }

        #endregion
        #region ITextBoxBase

        event EventHandler ITextBoxBase.Click
        {
            // The interface's Click event maps straight onto the Control.Click event of this
            // control.
            add { base.Click += value; }
            remove { base.Click -= value; }
        }

        bool IEditorHost.Visible => base.Visible;

        bool IEditorHost.IsLoaded => base.IsDisposed;

        #endregion
    }
}
