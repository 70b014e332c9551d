using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;

/// <summary>
/// Common dialog wrapper class
/// </summary>
internal abstract class FileDialogBase : IDisposable
{
    protected Control parentControl;

    private static bool m_bVistaOrSeven;

    /// <summary>
    /// Constructor, to initialize the system version flag
    /// </summary>
    public FileDialogBase()
    {
        // The flag is static, so every construction overwrites it for all instances.
        m_bVistaOrSeven = System.Environment.OSVersion.Version.Major >= 6;
    }

    /// <summary>
    /// Custom show dialog by specifying owner wnd
    /// </summary>
    /// <param name="owner">Owner Wnd</param>
    /// <returns>User process result</returns>
    public DialogResult ShowOwnedDialog(IWin32Window owner)
    {
        DialogResult result = DialogResult.Cancel;

        #region Handle about real owner window

        // step 1: create hook window and assign it to the owner window
        OwnerWindowHook newHelpWnd = new OwnerWindowHook(this);

        NativeMethods.SetWindowPos(newHelpWnd.Handle, IntPtr.Zero, 0, 0, 0, 0,
            WindowPosFlags.SWP_NOSIZE | WindowPosFlags.SWP_NOMOVE | WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_HIDEWINDOW | WindowPosFlags.SWP_NOOWNERZORDER);

        // The owner's messages pass through the hook for the whole ShowDialog call. The finally
        // block releases it, so the owner is not left subclassed if ShowDialog throws.
        newHelpWnd.AssignHandle(owner.Handle);

        // step 2: wait for the dialog window to appear
        newHelpWnd.Pending = true;

        try
        {
            // just use all properties of CommonDialog object to show dialog
            result = Dialog.ShowDialog(owner);
        }
        finally
        {
            // dispose
            newHelpWnd.Dispose();
            newHelpWnd = null;
        }
        #endregion

        return result;
    }

    #region Internal functions

    /// <summary>
    /// Whether auto upgrade common dialog
    /// </summary>
    /// <returns>True if the upgraded dialog style is used; otherwise false.</returns>
    protected bool IsAutoUpgradeActive()
    {
        return (Dialog.AutoUpgradeEnabled && m_bVistaOrSeven);
    }

    #endregion

    #region IDisposable Members

    public virtual void Dispose()
    {
        Dialog.Dispose();

        CustomHook.Dispose();
    }

    /// <summary>
    /// Get the controller of the specified commonDialog
    /// </summary>
    protected abstract DialogHookBase CustomHook { get; }

    public abstract FileDialog Dialog { get; }

    #endregion

    #region OwnerWindowHook class

    private class OwnerWindowHook : NativeWindow, IDisposable
    {
        private FileDialogBase _ownerCommonDialogs;

        private DialogHookBase _controller;
        private bool _needApply;

        public OwnerWindowHook(FileDialogBase ownerDialog)
        {
            _ownerCommonDialogs = ownerDialog;
        }

        public void Dispose()
        {
            ReleaseHandle();
        }

        protected override void WndProc(ref Message m)
        {
            // Only the first WM_ACTIVATE deactivating the owner after Pending is set is handled;
            // clearing the flag first keeps later dialogs on the same owner from attaching the hook
            // again. The code takes LParam, the window being activated, as the dialog's handle.
            if (_needApply && m.Msg == Convert.ToInt32(WindowMessages.WM_ACTIVATE) && ((int)m.WParam & 0xFFFF) == 0)
            {
                _needApply = false;

                _controller = _ownerCommonDialogs.CustomHook;
                // dialogHandle must be set before AttachToControl, because the control is
                // reparented into it.
                _controller.dialogHandle = m.LParam;
                _controller.AssignHandle(m.LParam);
                _controller.AttachToControl();
            }

            base.WndProc(ref m);
        }

        public bool Pending
        {
            get { return _needApply; }
            set { _needApply = value; }
        }
    }

    #endregion

    public abstract class DialogHookBase : NativeWindow, IDisposable
    {
        private bool m_bExpanded;
        protected bool isEmbedded;
        internal bool isClosing;
        protected internal nint dialogHandle;
        protected Control ownerControl;
        protected nint insertAfterHandle;
        protected HandleSubclass messageRelay;

        protected const WindowPosFlags ModalFlags =
            WindowPosFlags.SWP_NOSIZE | WindowPosFlags.SWP_NOMOVE | WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_HIDEWINDOW | WindowPosFlags.SWP_NOOWNERZORDER;

        protected const WindowPosFlags ShowFlags =
            WindowPosFlags.SWP_NOSIZE | WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_NOOWNERZORDER;

        protected const WindowPosFlags HideFlags =
            WindowPosFlags.SWP_NOMOVE | WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_NOOWNERZORDER;

        protected const WindowPosFlags ExtendedFlags =
            WindowPosFlags.SWP_NOMOVE | WindowPosFlags.SWP_NOACTIVATE | WindowPosFlags.SWP_NOOWNERZORDER | WindowPosFlags.SWP_DEFERERASE | WindowPosFlags.SWP_ASYNCWINDOWPOS;

        protected const WindowPosFlags NoMoveFlags =
            WindowPosFlags.SWP_NOSIZE | WindowPosFlags.SWP_NOMOVE | WindowPosFlags.SWP_NOACTIVATE;

        //Commond dialog resize control while Zorder recalculate
        protected internal abstract void OnHookActivated();

        // child window enumeration callback
        protected abstract bool OnEnumWindow(nint hwnd, int lParam);

        /// <summary>
        /// Starts true and is only ever cleared, so once lifted the block stays off for this hook.
        /// </summary>
        private bool blockActivation = true;

        public DialogHookBase(Control control, bool embedded)
        {
            ownerControl = control;
            isEmbedded = embedded;
        }

        protected bool IsEmbedded()
        {
            return this.isEmbedded;
        }

        public virtual void Dispose()
        {
            // If set, dispose this derived window
            if (messageRelay != null)
            {
                messageRelay.Dispose();
                messageRelay = null;
            }

            // The relay is released before this window, and the owner control is disposed with the
            // hook, which owns it.
            ReleaseHandle();

            if (ownerControl != null)
            {
                ownerControl.Dispose();
            }
        }

        // embed the control into the dialog box
        internal void AttachToControl()
        {
            // Enumeration runs first so the derived OnEnumWindow can set insertAfterHandle before
            // SetWindowPos uses it.
            UpdateChildWindows();
            NativeMethods.SetParent(ownerControl.Handle, dialogHandle);
            NativeMethods.SetWindowPos(ownerControl.Handle, insertAfterHandle, 0, 0, 0, 0, NoMoveFlags);
        }

        private void UpdateChildWindows()
        {
            NativeMethods.EnumChildWindows(dialogHandle, new NativeMethods.EnumWindowsCallback(OnEnumWindow), 0);
            WindowRect rect;
            rect = default(WindowRect);
            NativeMethods.GetClientRect(dialogHandle, ref rect);
        }

        protected override void WndProc(ref Message m)
        {
            // Zorder recalculation
            if (m.Msg == Convert.ToInt32(WindowMessages.WM_WINDOWPOSCHANGED))
            {
                OnHookActivated();
            }
            else if (m.Msg == Convert.ToInt32(WindowMessages.WM_WINDOWPOSCHANGING))
            {
                // The z-order is reapplied on every position change so the control stays after
                // insertAfterHandle.
                NativeMethods.SetWindowPos(ownerControl.Handle, insertAfterHandle, 0, 0, 0, 0, NoMoveFlags);
                if (!isEmbedded && !isClosing && !m_bExpanded)
                {
                    // convert from pointer to WINDOWPOS struct
                    WindowPos winPos
                        = (WindowPos)Marshal.PtrToStructure(m.LParam, typeof(WindowPos));

                    // if the message changes the size of the dialog
                    if ((winPos.Flags != 0) && ((long)winPos.Flags & Convert.ToInt32(GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.SWP_Flags.SWP_NOSIZE)) != Convert.ToInt32(GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs.SWP_Flags.SWP_NOSIZE))
                    {
                        // Set before growing, so the dialog is enlarged at most once per hook;
                        // nothing shown resets it. Example: a control 100 pixels high adds 130 to
                        // Cy.
                        m_bExpanded = true;

                        // make room for the embedded control
                        winPos.Cy += Convert.ToInt32(1.3 * ownerControl.Height);

                        // The modified struct must be written back through LParam, or the size
                        // change has no effect.
                        Marshal.StructureToPtr(winPos, m.LParam, true);

                        // recall resize function
                        OnHookActivated();
                    }
                }
            }
            else if (m.Msg == Convert.ToInt32(WindowMessages.WM_NOTIFY))
            {
                OnHookActivated();
            }
            else if (m.Msg == Convert.ToInt32(WindowMessages.WM_COMMAND))
            {
                // A WM_COMMAND with WParam 1 marks the dialog as closing. This stops any later
                // size expansion and lifts the activation block.
                if (m.WParam == (IntPtr)1)
                {
                    isClosing = true;
                    blockActivation = false;
                }
            }
            else if (m.Msg == Convert.ToInt32(WindowMessages.WM_MOUSEACTIVATE))
            {
                IntPtr lpHit = m.LParam;
                int nHit = NativeMethods.GetDlgCtrlID(lpHit);   // the id of the control that sent the message

                // Clicks on controls with IDs 1 or 2 lift the block, so those controls can
                // activate the dialog.
                if (nHit == 1 || nHit == 2)
                {
                    blockActivation = false;
                }
            }
            else if (m.Msg == Convert.ToInt32(WindowMessages.WM_ACTIVATE) && blockActivation && ((int)m.WParam != 1 && m.LParam != NativeMethods.GetParent(this.Handle)))
            {
                m.Result = new System.IntPtr(1);
                return;
            }

            base.WndProc(ref m);

            // keep the embedded control in its z-order position
            if (Convert.ToInt32(WindowMessages.WM_SHOWWINDOW) == m.Msg && NativeMethods.GetWindow(ownerControl.Handle, 3) != insertAfterHandle)
            {
                NativeMethods.SetWindowPos(ownerControl.Handle, insertAfterHandle, 0, 0, 0, 0, NoMoveFlags);
            }
        }
    }
}

#region HandleSubclass class

internal class HandleSubclass : NativeWindow, IDisposable
{
    private FileDialogBase.DialogHookBase _hook;

    public HandleSubclass(FileDialogBase.DialogHookBase hook)
    {
        _hook = hook;
    }

    protected override void WndProc(ref Message m)
    {
        // Forwards live resizing so the embedded control follows while the border is dragged.
        if (m.Msg == Convert.ToInt32(WindowMessages.WM_SIZING))
        {
            _hook.OnHookActivated();
        }

        base.WndProc(ref m);
    }

    public void Dispose()
    {
        ReleaseHandle();
        // Drops the hook reference so a released relay cannot call into it.
        _hook = null;
    }
}

#endregion
