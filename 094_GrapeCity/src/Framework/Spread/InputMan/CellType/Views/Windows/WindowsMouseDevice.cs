/*
 * Connects the element mouse device to the WinForms control that owns it. It hooks the owner's
 * window-message preprocessing so it can react to WM_SETCURSOR, and it sets the current cursor
 * after each mouse move. It also maps capture, buttons and pointer position onto the owner
 * control.
 */
using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
using System;
using System.Drawing;
using System.Windows.Forms;

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Windows
{
    internal class WindowsMouseDevice : ElementMouseDevice
    {
        /// <summary>
        /// The constructor subscribes to the owner's PreProcess event, so the owner must also
        /// implement IWindowElementHost.
        /// </summary>
        public WindowsMouseDevice(IElementContainer owner) : base(owner)
        {
            (Owner as IWindowElementHost).PreProcess += OnPreProcessWindowMessage;
        }

        /// <summary>
        /// Returns true for WM_SETCURSOR only when the control is not using the wait cursor and has
        /// no mouse capture; in every other case it returns false.
        /// </summary>
        private bool OnPreProcessWindowMessage(ref Message m)
        {
            if (m.Msg == (int)NativeConstants.WM_SETCURSOR)
            {
                if (!(Owner as IControlElementHost).Control.UseWaitCursor)
                {
                    if (this.Capture)
                    {
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// The captured element is cleared only when the container holds capture while its context
        /// menu is popped up; otherwise the base handling runs.
        /// </summary>
        internal override void PreProcessCaptureChangedMessage()
        {
            ElementContainerControl container = Owner as ElementContainerControl;
            if (container != null && container.Capture && container.IsContextMenuPopup && this.CapturedElement != null)
            {
                this.CapturedElement = null;
            }
            else
            {
                base.PreProcessCaptureChangedMessage();
            }
        }

        protected override void PostProcessMouseMessage(DispatchingElementMessageProcessUnit unit, DispatchingElementMessage m)
        {
            base.PostProcessMouseMessage(unit, m);

            // The base handling runs first; after that, only mouse-move messages lead on to
            // setting the cursor.
            if (m.Message == MouseDevice.MouseMoveMessage)
            {
                if (m.Context.OriginalSource is IElementContainer && m.Context.OriginalSource != this.Owner)
                {
                    //This mouse-base device will not handle by self,
                    //because the original source is in another mouse-base device.
                    return;
                }
                OnPostProcessMouseMoveMessage();
            }
        }

        protected virtual void OnPostProcessMouseMoveMessage()
        {
            bool isClientBounds = default(bool);
            bool capturedNonclientFlag = default(bool);

            Forms.FrameworkControl owner = Owner as Forms.FrameworkControl;
            if (owner != null)
            {
                // The result of NonclientHitTest is stored as isClientBounds and decides below
                // whether the cursor is reset to the default.
                isClientBounds = owner.NonclientHitTest(this.Position);
                capturedNonclientFlag = owner.NonclientCaptured;
                // The cursor goes back to the default while the nonclient area holds capture, or
                // when nothing holds capture anywhere and the hit test returned true.
                if (capturedNonclientFlag)
                {
                    this.Cursor = Cursors.Default;
                }
                else if (!this.Capture && isClientBounds && UnsafeNativeMethods.GetCapture() == IntPtr.Zero)
                {
                    this.Cursor = Cursors.Default;
                }
            }

            // GetCapture returning zero means no window in this thread holds capture. If the owner
            // is not a FrameworkControl, both flags stay false and only the second branch can run.
            if (capturedNonclientFlag || isClientBounds && UnsafeNativeMethods.GetCapture() == IntPtr.Zero)
            {
                Cursor.Current = this.Cursor;
            }
            else if (!(Owner as IControlElementHost).Control.UseWaitCursor)
            {
                // With the wait cursor on, the cursor is left as it is.
                if (Capture || UnsafeNativeMethods.GetCapture() == IntPtr.Zero)
                {
                    Cursor.Current = this.Cursor;
                }
            }
        }

        public override Cursor Cursor
        {
            get
            {
                if (_cursor != null)
                {
                    return _cursor;
                }

                // An explicitly assigned cursor takes priority; assigning null falls back to the
                // owner control's cursor, or to Default if the owner is not a Control.
                return (Owner is Control) ? (Owner as Control).Cursor : Cursors.Default;
            }
            set
            {
                _cursor = value;
            }
        }

        private Cursor _cursor;

        public override bool Capture
        {
            get
            {
                // When the owner is not a Control, Capture reads false and setting it does
                // nothing.
                return Owner is Control && (Owner as Control).Capture;
            }
            set
            {
                if (Owner is Control)
                {
                    (Owner as Control).Capture = value;
                }
            }
        }

        public override MouseButtons Buttons
        {
            get
            {
                // This reads the global button state rather than anything stored on the owner.
                return Control.MouseButtons;
            }
        }

        public override Point Position
        {
            get
            {
                Control owner = Owner as Control;
                // The screen position is converted to client coordinates only while the owner has
                // a live handle; otherwise the base position is returned.
                if (owner != null && owner.IsHandleCreated && !owner.IsDisposed)
                {
                    return owner.PointToClient(Control.MousePosition);
                }
                return base.Position;
            }
        }
    }
}
