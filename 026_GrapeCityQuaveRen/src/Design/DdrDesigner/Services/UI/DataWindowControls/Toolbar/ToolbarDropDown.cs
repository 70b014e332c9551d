/*
 * Provides a small toolbar item whose control is a transparent, user-painted ToolStrip that acts
 * as a push button. Clicks, and Enter or Space pressed on it, go through the inner control's
 * OnClick, which may take focus first and then passes the click on to the owning item's OnClick.
 * Gaining or losing focus and the mouse entering or leaving trigger a repaint, so the drawn state
 * follows them.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DataWindowControls.Toolbar
{
    internal class ToolbarDropDown : ToolbarItemBase
    {
        class ToolbarDropDownControl : ToolStrip
        {
            readonly ToolbarDropDown _owner;

            public ToolbarDropDownControl(ToolbarDropDown owner)
            {
                this._owner = owner;
                SetStyle(
                    ControlStyles.UserPaint |
                    ControlStyles.Selectable |
                    ControlStyles.SupportsTransparentBackColor |
                    ControlStyles.AllPaintingInWmPaint |
                    ControlStyles.DoubleBuffer, true);
                SetStyle(ControlStyles.Opaque, false);
                BackColor = Color.Transparent;
                AccessibleRole = AccessibleRole.PushButton;
            }

            protected override void OnClick(EventArgs e)
            {
                try
                {
                    // Taking focus first lets the previously focused control validate; if that
                    // validation refuses to give up focus, the check below drops the click.
                    if (CausesValidation || _owner.ForceFocus)
                    {
                        Focus();
                    }
                }
                catch (NullReferenceException) //Propbably, design frame is closed right during click.
                {
                }

                if(!this.Focused && this.CausesValidation)
                {
                    return;
                }

                base.OnClick(e);
                _owner.OnClick();
            }

            protected override void OnGotFocus(EventArgs e)
            {
                base.OnGotFocus(e);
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
                // Return and Space are handled here as a click, and returning true stops further
                // processing of the key.
                if (keyData == Keys.Return || keyData == Keys.Space)
                {
                    OnClick(EventArgs.Empty);
                    return true;
                }
                return base.ProcessCmdKey(ref msg, keyData);
            }
        }

        private readonly ToolbarDropDownControl _dropDownControl;

        public ToolbarDropDown()
        {
            _dropDownControl = new ToolbarDropDownControl(this);
            // The item starts at the origin with a size of 20 by 20.
            this.Bounds = new Rectangle(0, 0, 20, 20);
        }

        /// <summary>
        /// The inner ToolStrip is created once in the constructor, and the same one is returned on
        /// every call.
        /// </summary>
        internal override Control Control
        {
            get { return _dropDownControl; }
        }
    }
}
