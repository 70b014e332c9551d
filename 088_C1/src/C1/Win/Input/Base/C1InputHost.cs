using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Windows.Automation.Provider;
using C1.Framework;
using C1.Win.Themes;
using C1.Win.C1Themes;
using C1.Win.Themes.Shared;
using System.Drawing;
using System.Drawing.Design;
using C1.Win.Input.Base.Views;
using C1.Win.Input.UIAutomation;
using C1.Win.Input.Localization;

#nullable disable
namespace C1.Win.Input.Base
{
    [ToolboxItem(false)]
    internal abstract class C1InputHost : C1InputControl
    {
        private Control textbox;

        /// <summary>
        /// Create a new instance of the C1InputHost class.
        /// </summary>
        protected C1InputHost(BaseThemeProvider provider) : base(provider)
        {
        }

        /// <summary>
        /// <inheritdoc cref="Control.Dispose(bool)"/>
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            // Dispose managed resources.
            if (disposing)
            {
                if (this.HostedControl != null && !this.HostedControl.IsDisposed)
                {
                    this.DisposeHostedControl();
                }
            }
            base.Dispose(disposing);
        }

        /// <summary>
        /// This is the main control of the C1InputControl.
        /// Events of this control are proxied in the C1InputControl.
        /// For example, if programmer subscribes on the <see cref="Control.Validating"/> event of the C1InputControl,
        /// the event will raised by the HostedControl.
        /// </summary>
        protected Control HostedControl
        {
            get { return this.textbox; }
            set
            {
                if (this.textbox != value)
                    this.SetHostedControl(value);
            }
        }
        protected virtual void SetHostedControl(Control hostedControl)
        {
            //If we call the method from the constructor, this.textbox == null and this.textbox can be == value.
            if (null != this.textbox)
                this.DisposeHostedControl();

            this.textbox = hostedControl;

            // Proxy HostedControl events
            this.textbox.TextChanged += this.HostedControl_TextChanged;
            this.textbox.KeyDown += this.HostedControl_KeyDown;
            this.textbox.KeyPress += this.HostedControl_KeyPress;
            this.textbox.KeyUp += this.HostedControl_KeyUp;
            this.textbox.Validating += this.HostedControl_Validating;
            this.textbox.Validated += this.HostedControl_Validated;
            // Each handler subscribed here must have a matching removal in DisposeHostedControl,
            // or the disposed control keeps raising events on this one.
            this.textbox.Click += this.HostedControl_Click;
            this.textbox.MouseDown += this.HostedControl_MouseDown;
            this.textbox.MouseUp += this.HostedControl_MouseUp;
            this.textbox.GotFocus += this.HostedControl_GotFocus;
            this.textbox.LostFocus += this.HostedControl_LostFocus;
        }

        protected virtual void DisposeHostedControl()
        {
            // Unsubscribe proxy events and dispose
            if (null != this.HostedControl && !this.HostedControl.IsDisposed)
            {
                this.HostedControl.TextChanged -= this.HostedControl_TextChanged;
                this.HostedControl.KeyDown -= this.HostedControl_KeyDown;
                this.HostedControl.KeyPress -= this.HostedControl_KeyPress;
                this.HostedControl.KeyUp -= this.HostedControl_KeyUp;
                this.HostedControl.Validating -= this.HostedControl_Validating;
                this.HostedControl.Validated -= this.HostedControl_Validated;
                this.HostedControl.Click -= this.HostedControl_Click;
                this.HostedControl.MouseDown -= this.HostedControl_MouseDown;
                this.HostedControl.MouseUp -= this.HostedControl_MouseUp;
                this.HostedControl.GotFocus -= this.HostedControl_GotFocus;
                this.HostedControl.LostFocus -= this.HostedControl_LostFocus;

                // Disposing the hosted control is part of replacing it, so a control passed to
                // HostedControl is owned by this host from then on.
                this.HostedControl.Dispose();
            }
        }

        // ****************************************************************
        // Hosted Control message handlers
        #region Proxy event raises (context -- in the hosted control)
        /// <summary>
        /// Call the base class <see cref="Control.OnLostFocus"/>.
        /// This method is proxy for the Control.LostFocus event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_LostFocus(object sender, EventArgs e)
        {
            this.OnLostFocus(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnGotFocus"/>.
        /// This method is proxy for the Control.GotFocus event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_GotFocus(object sender, EventArgs e)
        {
            this.OnGotFocus(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnClick"/>.
        /// This method is proxy for the Control.Click event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_Click(object sender, EventArgs e)
        {
            this.OnClick(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnMouseDown"/>.
        /// This method is proxy for the Control.MouseDown event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_MouseDown(object sender, MouseEventArgs e)
        {
            this.OnMouseDown(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnMouseUp"/>.
        /// This method is proxy for the Control.MouseUp event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_MouseUp(object sender, MouseEventArgs e)
        {
            this.OnMouseUp(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnKeyDown"/>.
        /// This method is proxy for the Control.KeyDown event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_KeyDown(object sender, KeyEventArgs e)
        {
            this.OnKeyDown(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnKeyPress"/>.
        /// This method is proxy for the Control.KeyPress event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_KeyPress(object sender, KeyPressEventArgs e)
        {
            this.OnKeyPress(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnKeyUp"/>.
        /// This method is proxy for the Control.KeyUp event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_KeyUp(object sender, KeyEventArgs e)
        {
            this.OnKeyUp(e);
        }
        /// <summary>
        /// Call the base class <see cref="Control.OnTextChanged"/>.
        /// This method is proxy for the Control.TextChanged event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_TextChanged(object sender, EventArgs e)
        {
            this.OnTextChanged(e);
        }

        bool validationCompleted;
        /// <summary>
        /// Call the base class <see cref="Control.OnValidated"/>.
        /// This method is proxy for the Control.Validated event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_Validated(object sender, EventArgs e)
        {
            // The flag is false while OnValidated runs from the hosted control, so the override
            // passes the event on; afterwards it is true so that the next direct call is skipped
            // once and resets the flag.
            this.validationCompleted = false;
            this.OnValidated(e);
            this.validationCompleted = true;
        }

        /// <summary>
        /// Call the base class <see cref="Control.OnValidated"/> if it was not
        /// called in the <see cref="OnValidated"/> event handler before.
        /// </summary>
        /// <param name="e">the event data</param>
        protected override void OnValidated(EventArgs e)
        {
            // A call that directly follows a proxied one is swallowed and clears the flag, so one
            // validation of the hosted control raises Validated only once.
            if (!this.validationCompleted)
                base.OnValidated(e);
            else
                this.validationCompleted = false;
        }

        bool validatingCompleted;
        /// <summary>
        /// Call the base class <see cref="Control.OnValidating"/>.
        /// This method is proxy for the Control.Validating event of a hosted control.
        /// </summary>
        /// <param name="sender">the object which raised the event</param>
        /// <param name="e">the event data</param>
        void HostedControl_Validating(object sender, CancelEventArgs e)
        {
            // Works like the Validated pair: the proxied call raises Validating, and one direct
            // call right after it is suppressed.
            this.validatingCompleted = false;
            this.OnValidating(e);
            this.validatingCompleted = true;
        }

        /// <summary>
        /// Call the base class <see cref="Control.OnValidating"/> if it was not
        /// called in the <see cref="OnValidating"/> event handler before.
        /// </summary>
        /// <param name="e">the event data</param>
        protected override void OnValidating(CancelEventArgs e)
        {
            if (!this.validatingCompleted)
                base.OnValidating(e);
            else
                this.validatingCompleted = false;
        }
        #endregion
        #region Proxied properties
        /// <summary>
        /// Gets or sets the text of the <see cref="HostedControl"/>.
        /// </summary>
        [Editor("System.ComponentModel.Design.MultilineStringEditor, System.Design.Core", typeof(UITypeEditor))]
        [SettingsBindable(true)]
        public override string Text
        {
            // Text reads from and writes to the hosted control, so HostedControl must be set
            // before Text is used.
            get { return this.HostedControl.Text; }
            set { this.HostedControl.Text = value; }
        }
        /// <summary>
        /// Gets or sets a value indicating whether the <see cref="Control.Validating"/>
        /// and <see cref="Control.Validated"/> events are raised for the <see cref="HostedControl"/> control.
        /// </summary>
        [DefaultValue(true)]
        public bool CausesValidation
        {
            get
            {
                return this.HostedControl.CausesValidation;
            }
            set
            {
                // Both values are set so the hosted control and this host validate alike.
                this.HostedControl.CausesValidation = value;
                base.CausesValidation = value;
            }
        }
        /// <summary>
        /// <inheritdoc cref="Control.Focused"/>
        /// </summary>
        public override bool Focused
        {
            get
            {
                return base.Focused || (this.HostedControl != null && this.HostedControl.Focused);
            }
        }
        /// <summary>
        /// Sets the focus on the <see cref="HostedControl"/>.
        /// </summary>
        /// <param name="e">the event data</param>
        protected override void OnGotFocus(EventArgs e)
        {
            // A hidden hosted control cannot take focus, so the element is laid out and the host
            // element restyled and repositioned before it is shown.
            if (!(this.HostedControl.Visible)) // O2010-3604
            {
                this.Element.Parent.Layout();

                var editorElement = (this.Element as IInputEditorViewBase)?.EditorElement;
                var hostElement = editorElement as ControlHostElement;
                if (hostElement != null)
                {
                    hostElement.ApplyStyle();
                    hostElement.UpdateControlBounds();
                    HostedControl.Visible = true;
                }
            }
            // The base GotFocus is raised only once the hosted control holds focus; otherwise focus
            // is passed to it, and if that fails the control is repainted so its focus cues are drawn.
            if (this.HostedControl.Focused)
                base.OnGotFocus(e);
            else if (!this.HostedControl.Focus())
                this.Invalidate();
        }
        /// <summary>
        /// Removes the focus from <see cref="HostedControl"/> and sets it on the current control.
        /// </summary>
        /// <param name="e">the event data</param>
        protected override void OnLostFocus(EventArgs e)
        {
            // Losing focus to the hosted control is not reported, since the pair still counts as
            // focused through the Focused override.
            if (!this.HostedControl.Focused) // O2010-3604
                base.OnLostFocus(e);
        }
        protected override void OnTabStopChanged(EventArgs e)
        {
            base.OnTabStopChanged(e);
            // TabStop is copied to the hosted control so that tabbing stops at only one of the
            // two.
            if (this.HostedControl != null)
                this.HostedControl.TabStop = this.TabStop;
        }
        #endregion

        protected override bool ProcessDialogKey(Keys keyData)
        {
            // A plain Tab is processed with the Selectable style temporarily removed,
            // so that the focus moves on past this control.
            if ((keyData & (Keys.Control | Keys.Alt)) == 0)
            {
                // Only a Tab with no Control or Alt modifier takes this path, Shift+Tab included;
                // the Selectable style is restored even when focus moves.
                if ((keyData & Keys.KeyCode) == Keys.Tab)
                {
                    bool isSelectable = this.GetStyle(ControlStyles.Selectable);
                    this.SetStyle(ControlStyles.Selectable, false);
                    bool ret = base.ProcessDialogKey(keyData);
                    this.SetStyle(ControlStyles.Selectable, isSelectable);
                    return ret;
                }
            }
            return base.ProcessDialogKey(keyData);
        }

        private bool lastAutoSize;
        int _lastHeight = 0;

        public override Size GetPreferredSize(Size proposedSize)
        {
            var preferredSize = base.GetPreferredSize(proposedSize);

            if (!AutoSize || this.Element == null)
                return preferredSize;

            // Measuring is skipped unless the element is dirty or the height changed since the
            // last measure; SetBoundsCore clears the stored height whenever a new height arrives.
            if (this.Element.IsDirty || this._lastHeight != this.Height)
            {
                this.Element.Size = MinimumSize;

                // The flag guards against re-entry, in case ApplyStyle leads back into
                // GetPreferredSize.
                if (!this.lastAutoSize)
                {
                    this.lastAutoSize = true;
                    ApplyStyle();
                    this.lastAutoSize = false;
                }

                // The first layout runs at the minimum size; auto height and width are then
                // switched on and a second layout measures the content.
                Element.SetDirty(true);
                Element.Layout();
                Element.AutoHeight = true;
                Element.AutoWidth = true;
                Element.SetDirty(true);
                Element.Layout();

                //External code may reset Height, so save the size to reduce the count of measures.
                this._lastHeight = (int)Element.Size.Height;
            }

        // Only the height is derived from content; the width stays what the base returned.
        return new Size(preferredSize.Width, (int)Element.Size.Height);
        }

        private bool _enableSize;
        public override bool AutoSize
        {
            get { return this._enableSize; }
            set
            {
                if (this._enableSize != value)
                {
                    this._enableSize = value;
                    // FixedHeight stops the user from resizing height while AutoSize is on.
                    SetStyle(ControlStyles.FixedHeight, value);
                    this.AutoSizeChanged();
                    OnAutoSizeChanged(EventArgs.Empty);
                }
            }
        }
        
        private void AutoSizeChanged()
        {
            // Do not autosize if the height is anchored
            if ((this.Anchor & (AnchorStyles.Top | AnchorStyles.Bottom)) == (AnchorStyles.Top | AnchorStyles.Bottom))
                return;

            if (this.AutoSize)
                this.Height = this.GetPreferredSize(this.Size).Height;
        }
        protected override Size DefaultSize
        {
            get
            {
                // With AutoSize on, the default height comes from the content measured at the
                // drop-down size; the width is always the drop-down width.
                return new Size(UiMetrics.DropDownSize.Width,
                    this.AutoSize ? this.GetPreferredSize(UiMetrics.DropDownSize).Height : UiMetrics.DropDownSize.Height);
            }
        }
        /// <summary>
        /// Performs autosizing and calls the base class <see cref="Control.SetBoundsCore"/>.
        /// </summary>
        protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
        {
            if (height != this.Height)
                this._lastHeight = 0;
            // Any height passed in is replaced by the measured one while AutoSize is on.
            if (this.AutoSize)
                height = this.GetPreferredSize(new Size(width, height)).Height;
            base.SetBoundsCore(x, y, width, height, specified);
        }

        internal override void UpdateAutoSize()
        {
            if (this.AutoSize && !this.IsInitializing)
                this.Height = GetPreferredSize(this.DefaultSize).Height;
        }

        /// <summary>
        /// Overrides <see cref="Control.BackgroundImage"/> to hide it from the property grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override Image BackgroundImage
        {
            get { return base.BackgroundImage; }
            // The setter ignores every value, so the inherited image handlers never receive a new
            // image through this property.
            set { /* BackgroundImage is not supported */ }
        }
        /// <summary>
        /// Overrides <see cref="Control.BackgroundImageLayout"/> to hide it from the property grid.
        /// </summary>
        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public override ImageLayout BackgroundImageLayout
        {
            get { return base.BackgroundImageLayout; }
            set { /* BackgroundImageLayout is not supported */ }
        }
    }
}
