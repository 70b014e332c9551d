/*
 * Turns the button base into a form button that raises Click itself. It does so from a pressed
 * left-button release, from a matching mnemonic, from PerformClick, or from Escape when it is the
 * form's CancelButton. Each click through OnClick copies DialogResult to the containing form
 * before Click is raised. NotifyDefault marks the default-button look through IsDefault.
 * GetPreferredSize adds GrowOnly handling, so an autosized button never gets smaller than its
 * current size unless AutoSizeMode is GrowAndShrink.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Design;
using System.ComponentModel;
using C1.Win.Input.UIAutomation;
using C1.Util.Win;

using C1.Win.Input.Localization;

namespace C1.Win.Input.Base
{
    [ToolboxItem(false)]
    internal abstract class C1ButtonControl : C1ButtonBase, IDefaultNotifiable, IButtonControl
    {
        #region Fields
        /// <summary>
        /// Separate from the base's private cache; it records the size that this class's
        /// GetPreferredSize produced.
        /// </summary>
        Size _prevSizeCache = Size.Empty;
        #endregion Fields

        #region Constructor

        protected C1ButtonControl(Themes.BaseThemeProvider provider)
            : base(provider)
        {
            // With standard click handling off, Click comes only from the explicit OnClick calls
            // in the mouse and key handlers, and no double-click events are raised.
            SetStyle((ControlStyles.StandardClick | ControlStyles.StandardDoubleClick), false);
        }

        #endregion

        #region IButtonControl Members

        /// <summary>
        /// Gets or sets the value returned to the parent form when the button is clicked.
        /// </summary>
        /// <returns>One of the <see cref="T:System.Windows.Forms.DialogResult"></see> values.</returns>
        [
            C1Category("Behavior"),
            C1Description("C1ButtonControl.DialogResult", "A value that is returned to the parent form when the button is clicked."),
            DefaultValue(DialogResult.None)
        ]
        public System.Windows.Forms.DialogResult DialogResult { get; set; }

        /// <summary>
        /// Notifies a control that it is the default button so that its appearance and behavior is adjusted accordingly.
        /// </summary>
        /// <param name="value">true if the control should behave as a default button; otherwise false.</param>
        public void NotifyDefault(bool value)
        {
            // Stored as Visual.AllowStyling through the IsDefault property.
            IsDefault = value;
        }

        /// <summary>
        /// Generates a Click event for a control.
        /// </summary>
        public void PerformClick()
        {
            // A disabled or hidden button cannot be selected, so PerformClick does nothing in that
            // case.
            if (CanSelect)
            {
                OnClick(EventArgs.Empty);
            }
        }
        #endregion

        public override string ToString()
        {
            return base.ToString() + ", Text: " + Text;
        }

        protected override bool ProcessMnemonic(char charCode)
        {
            // Clicks when the typed character matches the one after the ampersand in Text, for
            // example 's' for "&Save"; any other character goes to the base.
            if (UseMnemonic && CanProcessMnemonic() && IsMnemonic(charCode, this.Text))
            {
                PerformClick();
                return true;
            }

            return base.ProcessMnemonic(charCode);
        }

        protected override void OnClick(EventArgs e)
        {
            // DialogResult is written before the Click handlers run; any value other than None
            // closes a modal form, and a button outside a form only raises Click.
            Form form = FindForm();
            if (form != null)
                form.DialogResult = this.DialogResult;

            base.OnClick(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            // The click is decided before base.OnMouseUp runs, because the base can clear the
            // pressed state. OnMouseClick is raised here because standard click handling is off.
            if (e.Button == MouseButtons.Left && Visual.IsPressed)
            {
                OnClick(e);
                OnMouseClick(e);
            }

            base.OnMouseUp(e);
        }

        protected override void OnKeyUp(KeyEventArgs e)
        {
            Form form = FindForm();

            // Escape clicks only for the form's CancelButton; marking it handled keeps the base
            // from treating it as a plain cancel of a Space press.
            if (e.KeyCode == Keys.Escape && !e.Handled && form != null && form.CancelButton == this)
            {
                OnClick(EventArgs.Empty);
                Visual.IsPressed = false;
                e.Handled = true;
            }

            base.OnKeyUp(e);
        }

        #region SizeAutofit
        public override Size GetPreferredSize(Size proposedSize)
        {
            if (AutoSize)
            {
                // Same two-pass autofit as the base, but ApplyStyle is called without the
                // reentrancy guard.
                if (Element.IsDirty || (!_prevSizeCache.Equals(Size)))
                {
                    Element.Size = MinimumSize;
                    ApplyStyle();
                    Element.SetDirty(true, false);
                    Element.Layout();
                    Element.AutoHeight = true;
                    Element.AutoWidth = true;
                    Element.SetDirty(true, false);
                    Element.Layout();

                    // GrowOnly keeps the current size as a floor. With Size 120x40 and content of
                    // 80x23 the element becomes 120x40, while GrowAndShrink would return 80x23.
                    if (AutoSizeMode == System.Windows.Forms.AutoSizeMode.GrowOnly)
                    {
                        if (Size.Width > Element.Width || Size.Height > Element.Height)
                        {
                            Element.Height = Math.Max(Element.Height, Size.Height);
                            Element.Width = Math.Max(Element.Width, Size.Width);
                            Element.SetDirty(true, false);
                            Element.Layout();
                        }
                    }

                    _prevSizeCache = Element.Size;
                }
                return Element.Size;
            }
            else
                return base.GetPreferredSize(proposedSize);
        }

        private bool CanProcessMnemonic()
        {
            // A disabled or hidden button ignores mnemonics.
            if (!Enabled || !Visible)
            {
                return false;
            }
            for (Control c = Parent; c != null; c = c.Parent)
            {
                if (!Enabled || !Visible)
                {
                    return false;
                }
            }
            return true;
        }
        #endregion

        #region Public Properties

        /// <summary>
        /// Gets or sets the mode by which the button automatically resizes itself.
        /// </summary>
        [
        C1Category("Layout"),
        C1Description("C1ButtonControl.AutoSizeMode", "The mode by which the button automatically resizes itself."),
        DefaultValue(AutoSizeMode.GrowOnly)
        ]
        public System.Windows.Forms.AutoSizeMode AutoSizeMode
        {
            get
            {
                return base.GetAutoSizeMode();
            }
            set
            {
                if (base.GetAutoSizeMode() != value)
                {
                    if (value == AutoSizeMode.GrowAndShrink)
                    {
                        // Switching to GrowAndShrink marks the element dirty, so the next measure
                        // runs even when the control size matches the cache, and the button can
                        // shrink.
                        Element?.SetDirty();
                    }
                    base.SetAutoSizeMode(value);
                    // Layout names the AutoSize property so that the new mode applies at once.
                    PerformLayout(this, "AutoSize");
                }
            }
        }

        /// <summary>
        /// Occurs when the control is double clicked. (Hidden from designer)
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        new public event EventHandler DoubleClick
        {
            add { base.DoubleClick += value; }
            remove { base.DoubleClick -= value; }
        }

        /// <summary>
        /// Occurs when the input focus is on the button control and a double-click occurs. (Hidden from designer)
        /// </summary>
        [Browsable(false), EditorBrowsable(EditorBrowsableState.Advanced)]
        new public event MouseEventHandler MouseDoubleClick
        {
            add { base.MouseDoubleClick += value; }
            remove { base.MouseDoubleClick -= value; }
        }

        #endregion

        protected override UiaControl CreateUiaControl()
        {
            // Exposes the control to UI Automation through a button provider.
            return new ButtonControlProvider(this);
        }
    }
}
