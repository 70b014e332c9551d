/*
 * Provides a toolbar item whose on-screen control is a nested ToolStrip subclass that paints
 * itself and acts as a push button. Mouse clicks and Enter or Space keys all pass through a focus
 * check before the control raises its Click event and then calls back into the owning item's
 * OnClick.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar
{
    internal class ToolbarDropDown : ToolbarItemBase
    {
        private readonly ToolbarDropDownControl _dropDownControl;

        public ToolbarDropDown()
        {
            // The nested control keeps a reference back to this item so it can forward clicks and
            // read ForceFocus.
            _dropDownControl = new ToolbarDropDownControl(this);
            // Default area is 20 by 20 pixels at the origin.
            Bounds = new Rectangle(0, 0, 20, 20);
        }

        internal override Control Control => _dropDownControl;

        /// <exclude/>
        private sealed class ToolbarDropDownControl : ToolStrip
        {
            private readonly ToolbarDropDown _owner;

            public ToolbarDropDownControl(ToolbarDropDown owner)
            {
                _owner = owner;
                SetStyle(
                    ControlStyles.DoubleBuffer |
                    ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.SupportsTransparentBackColor |
                    ControlStyles.Selectable |
                    ControlStyles.UserPaint, true
                );
                SetStyle(ControlStyles.Opaque, false);
                // A transparent BackColor depends on the SupportsTransparentBackColor style
                // enabled above; without that style the setter throws.
                BackColor = Color.Transparent;
                AccessibleRole = AccessibleRole.PushButton;
            }

            protected override void OnClick(EventArgs e)
            {
                try
                {
                    // Focus is attempted when validation is on or the owner asks for it. A
                    // NullReferenceException raised while focusing is swallowed, so the click
                    // still reaches the focus check below.
                    if (CausesValidation || _owner.ForceFocus)
                    {
                        Focus();
                    }
                }
                catch (NullReferenceException)
                {
                }
                var focused = Focused;
                // With validation on, a failed focus change drops the click, so neither Click nor
                // the owner's OnClick runs. For example, validation of the control losing focus
                // can cancel the change.
                if (!focused && CausesValidation)
                {
                    return;
                }
                base.OnClick(e);
                _owner.OnClick();
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
                // Repaints so the user-drawn look can follow focus and hover changes; the three
                // handlers below do the same.
                Invalidate();
            }

            protected override void OnLostFocus(EventArgs e)
            {
                base.OnLostFocus(e);
                Invalidate();
            }

            protected override void OnMouseEnter(EventArgs e)
            {
                base.OnMouseEnter(e);
                Invalidate();
            }

            protected override void OnMouseLeave(EventArgs e)
            {
                base.OnMouseLeave(e);
                Invalidate();
            }

            protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
            {
                // keyData carries modifier bits, so only unmodified Return or Space match, and
                // Shift+Space falls through to the base handling. Returning true marks the key as
                // handled.
                switch (keyData)
                {
                    case Keys.Return:
                    case Keys.Space:
                        OnClick(EventArgs.Empty);
                        return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }
    }
}
