/*
 * Implements a borderless, topmost popup window that hosts one content control next to an owner
 * element and manages chains of nested popups linked upward through their host forms and downward
 * through SubPopupForm. OpenForm closes unrelated popups, links the new form under a parent popup,
 * and shows it; BringUpForm then registers it as an application message filter and records it in
 * the static PopupForm. The filter and several window messages close the chain when mouse input or
 * focus moves elsewhere. Becoming visible runs RefreshBounds, which subclasses steer through
 * PrepareDropDownLocation and GetContentSize. InternalFocusMovement flags are set on the chain
 * around focus changes the popups make themselves and are reset afterward.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Win.Themes;

namespace C1.Framework
{
    internal abstract class DropDownFormBase : Form, IDropDownForm, IMessageFilter
    {
        #region Constructor

        /// <summary>
        /// KeyPreview lets OnKeyPress see Enter and Escape before the hosted control consumes them,
        /// and a manual start position keeps the bounds chosen in RefreshBounds from being replaced
        /// at show time.
        /// </summary>
        protected DropDownFormBase(IDropDownOwner owner)
        {
            DropDownOwner = owner;

            SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
            SetStyle(ControlStyles.ResizeRedraw, true);

            KeyPreview = true;
            StartPosition = FormStartPosition.Manual;
            FormBorderStyle = FormBorderStyle.None;
            ShowInTaskbar = false;
            ShowIcon = false;
        }

        #endregion

        #region Abstract members

        public abstract void ApplyStyle(BaseStyle style, int dpi);

        protected abstract Size GetContentSize();

        #endregion

        #region Protected overrides

        /// <summary>
        /// The IsDisposed guard keeps a repeated Dispose from touching Region again. The message
        /// filter is removed when this form holds it; PreFilterMessage also checks IsDisposed for
        /// the case where a filter stays registered.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (IsDisposed)
                return;

            Region?.Dispose();

            // 20060103 16279 : Fix crashing.
            if (PopupForm == this)
                RemoveHook();

            base.Dispose(disposing);
        }

        #endregion

        #region Instance methods

        /// <summary>
        /// A PopupForm owned by another thread is closed on its own thread through Invoke and then
        /// treated as absent. With a parent form, a different popup chain is closed down to that
        /// form, and a parent popup links this form as its sub-popup and gives up the filter.
        /// Without a parent form, any open chain is closed. DialogResult is reset because
        /// PreFilterMessage treats any other value as a request to close.
        /// </summary>
        public void OpenForm()
        {
            var ownerForm = GetParentForm();

            var topForm = PopupForm;

            if (topForm != null && topForm.InvokeRequired)
            {
                topForm.Invoke(new Action(() =>
                {
                    topForm.InternalCloseAllForms();
                }));
                topForm = null;
            }

            if (ownerForm != null)
            {
                if (SystemInformation.TerminalServerSession)
                    Owner = ownerForm;

                if (topForm != null && topForm != ownerForm)
                    topForm.CloseFromOtherForm(ownerForm);

                if (ownerForm is DropDownFormBase parentPopup)
                {
                    parentPopup.SubPopupForm = this;

                    if (parentPopup == PopupForm)
                        parentPopup.RemoveHook();
                }
            }
            else if (topForm != null)
            {
                topForm.InternalCloseAllForms();
            }

            DialogResult = DialogResult.None;

            // The focus flags mark the chain while it is shown, so focus changes caused by showing
            // count as internal. The finally block resets them even if showing throws.
            try
            {
                if (Focusable)
                    SetInternalFocusMovement();

                Visible = true;

                // BringUpForm is skipped if the form was disposed while becoming visible, so no
                // message filter is added for a dead form.
                if (!IsDisposed)
                    BringUpForm(false);
            }
            finally
            {
                if (Focusable)
                    ClearInternalFocusMovement();
            }
        }

        /// <summary>
        /// This posts changes only when AlwaysPostChanges is set. Enter, by contrast, always posts
        /// and Escape never does.
        /// </summary>
        public void CloseForm()
        {
            CloseDropDown(AlwaysPostChanges);
        }

        #endregion

        #region Instance properties

        /// <summary>
        /// This is used as the doPost value whenever this form is closed as part of a chain, such
        /// as a sub-popup close, an ancestor close in ItemClicked, or a close-all.
        /// </summary>
        protected bool AlwaysPostChanges { get; set; }

        /// <summary>
        /// This is true only while InternalCloseForm runs. It blocks re-entrant closes and keeps
        /// OnDeactivate from closing the chain during a close.
        /// </summary>
        protected bool ClosingUp { get; set; }

        /// <summary>
        /// This is read in CreateParams, so it only affects handles created after it is set. A
        /// non-focusable form gets WS_CHILD and WS_EX_NOACTIVATE, gets no WM_SETFOCUS in
        /// CreateHandle, and never moves focus to its control.
        /// </summary>
        public bool Focusable { get; set; }

        /// <summary>
        /// This is only read in CreateParams, so a change has no effect on an existing handle.
        /// </summary>
        protected bool HasShadow { get; set; }

        /// <summary>
        /// This is a one-shot flag. WndProc swallows the next deactivating WM_NCACTIVATE and then
        /// clears it.
        /// </summary>
        protected bool IgnoreNextDeactivate { get; set; }

        public bool InternalFocusMovement { get; set; }

        protected bool NoCancelOnEscape { get; set; }

        /// <summary>
        /// Besides suppressing the close in ItemClicked, a parent with this set stops the upward
        /// closing loop and stays open.
        /// </summary>
        protected bool NoHideOnItemClick { get; set; }

        protected bool NoPostOnEnter { get; set; }

        /// <summary>
        /// Changing the value discards the current Region so the next RefreshBounds builds the clip
        /// shape from the new corners.
        /// </summary>
        protected Corners Corners
        {
            get { return _corners; }
            set
            {
                if (_corners != value)
                {
                    _corners = value;
                    Region?.Dispose();
                    Region = null;
                }
            }
        }

        /// <summary>
        /// When true, OnPaint draws a BorderColor frame and RefreshBounds insets the hosted control
        /// inside it.
        /// </summary>
        protected bool PlainBorders { get; set; }

        protected Color BorderColor { get; set; }

        #endregion

        #region IDropDownForm Members

        public Control Control
        {
            get { return _control; }
            // Controls.Clear removes the previous control from the form. The new control's
            // position, docking and anchoring are reset because RefreshBounds sets its bounds
            // directly, and it takes the host control's font.
            set
            {
                if (_control == value)
                    return;

                Controls.Clear();

                _control = value;

                if (_control != null)
                {
                    _control.Location = Point.Empty;
                    _control.Visible = true;
                    _control.Dock = DockStyle.None;
                    _control.Anchor = AnchorStyles.Left | AnchorStyles.Top;

                    if (DropDownOwner.HostControl != null)
                        _control.Font = DropDownOwner.HostControl.Font;

                    Controls.Add(_control);
                }
            }
        }

        public IDropDownOwner DropDownOwner { get; }

        #endregion

        #region Instance virtual methods

        protected virtual void OnOwnerDropDownOpened()
        {
            DropDownOwner.HandleDropDownOpened();
        }

        protected virtual void OnOwnerDropDownClosed()
        {
            DropDownOwner.HandleDropDownClosed();
        }

        /// <summary>
        /// Override and return true to supply screen position and size yourself, with ownerBounds
        /// in screen coordinates. The base version returns false, so the default placement in
        /// RefreshBounds runs.
        /// </summary>
        protected virtual bool PrepareDropDownLocation(
            ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
        {
            return false;
        }

        /// <summary>
        /// Returns the owner element's rectangle in host-control client coordinates, minus its
        /// style margins. When the owner is extended, ContentElement is used instead. The host
        /// control must implement IView, and a dirty element is laid out first so its bounds are
        /// current.
        /// </summary>
        protected virtual Rectangle GetOwnerBounds()
        {
            var ctrl = DropDownOwner.HostControl;
            var view = ctrl as IView;
            var element = view.Element;

            if (DropDownOwner is IDropDownOwnerExtended eo)
                element = eo.ContentElement;

            if (element.IsDirty)
            {
                using (var image = ctrl.CreateGraphics())
                    view.Element?.Layout(image);
            }

            var r = view.GetBounds(element);

            if (element.Style != null)
                r = element.Style.MarginsRtl.Deflate(r);

            return r;
        }

        /// <summary>
        /// The form is first moved to the owner's top-left corner with its current size. The final
        /// bounds then come either from the subclass or from content size, best-rectangle and
        /// alignment, applied in that order.
        /// </summary>
        protected virtual void RefreshBounds()
        {
            var r = DropDownOwner.HostControl.RectangleToScreen(GetOwnerBounds());

            SetBounds(r.X, r.Y, Width, Height);

            // 직접 조정한다.
            var x = 0;
            var y = 0;
            var width = 0;
            var height = 0;

            if (!PrepareDropDownLocation(ref x, ref y, ref width, ref height, r))
            {
                var cs = GetContentSize();
                width = cs.Width;
                height = cs.Height;

                // Example for left-to-right, not sticky, default alignment: owner (100,200,150x20)
                // and content 120x80 give x = 250 - 120 = 130 and y = 220. ApplyDropDownAlign
                // keeps x at 130 and sets y to 220 plus GapHeight.
                DropDownFormBase_CalculateBestRectangle(ref x, ref y, ref width, ref height, r);
                ApplyDropDownAlign(ref x, ref y, ref width, ref height, r);
            }

            SetBounds(x, y, width, height);

            if (PlainBorders)
            {
                // At 96 DPI th is 2 and tb is 4, so an 120x80 form places its control at (2,2)
                // with a size of 116x76, leaving room for the painted frame.
                int th = LogicalToDeviceUnits(2);
                int tb = LogicalToDeviceUnits(4);
                Control?.SetBounds(th, th, width - tb, height - tb);
            }
            else
            {
                Control?.SetBounds(0, 0, width, height);
            }

            Region?.Dispose();
            Region = null;
            if (!Corners.IsEmpty)
            {
                Corners corners = Corners;
                // When the popup opens above the owner, top and bottom corners are swapped so the
                // shape mirrors vertically. OnPaint applies the same test.
                if (y < r.Y)
                {
                    corners = Corners.SwapTopBottom();
                }
                using var path = DrawUtil.CreatePath(corners, DropDownOwner.IsRightToLeft, ClientRectangle);
                Region = new Region(path);
            }
            UpdateBounds();
        }

        protected virtual void CheckHover()
        {
        }

        #endregion

        /// <summary>
        /// The owner's IsClosing is true for the whole close. Focus returns to the parent form
        /// unless it is a non-focusable popup. In that case the parent is passed as focusPopup so
        /// its chain is flagged while hiding, and afterwards it is unlinked and brought up again,
        /// taking back the message filter.
        /// </summary>
        protected void CloseDropDown(bool doPost)
        {
            DropDownOwner.IsClosing = true;

            var pf = GetParentForm();
            var pp = pf as DropDownFormBase;
            DropDownFormBase np = null;
            if (pf != null && pf.CanFocus && (pp is null || pp.Focusable))
            {
                pf.Focus();
            }
            else if (pp != null && !pp.Focusable)
            {
                np = pp;
            }

            InternalCloseForm(null, doPost, np);

            if (pp != null)
            {
                pp.SubPopupForm = null;
                pp.BringUpForm(true);
            }

            DropDownOwner.IsClosing = false;
        }

        /// <summary>
        /// Marshals to the form's UI thread when called from another thread.
        /// </summary>
        protected void CloseAllForms()
        {
            if (!InvokeRequired)
                InternalCloseAllForms();
            else
                Invoke(new Action(() =>
                {
                    InternalCloseAllForms();
                }));
        }

        /// <summary>
        /// Only the forced path ignores NoHideOnItemClick. The loop closes this form with the given
        /// post flag and element, then climbs ancestors, which post by their own AlwaysPostChanges
        /// and get no element, and it stops at the first ancestor with NoHideOnItemClick. Example:
        /// for chain A(NoHide)→B→C, a click in C closes C and B, and A is brought up with focus. If
        /// no such ancestor exists, the top parent form is activated.
        /// </summary>
        protected void ItemClicked(Element clickedElement, bool doPost, bool forceToCloseThis)
        {
            if (forceToCloseThis == false && NoHideOnItemClick)
                return;

            var pf = GetTopParentForm();
            if (pf != null && pf.CanFocus)
            {
                SetInternalFocusMovement();
                pf.Focus();
                ClearInternalFocusMovement();
            }

            var form = this;
            do
            {
                form.InternalCloseForm(clickedElement, doPost, null);

                doPost = form.AlwaysPostChanges;
                clickedElement = null;

                form = form.GetParentForm() as DropDownFormBase;
                if (form == null)
                    break;

                form.SubPopupForm = null;
            } while (!form.NoHideOnItemClick);

            if (form == null)
                BringUpTopParentForm(true);
            else
                form.BringUpForm(true);
        }

        /// <summary>
        /// This is null when there is no host control or the host control is not on a form.
        /// </summary>
        protected Form GetParentForm()
        {
            return DropDownOwner.HostControl?.FindForm();
        }

        /// <summary>
        /// This replaces x and y from the earlier pass, including sticky side placement. x follows
        /// DropDownAlign, mirrored for right-to-left, and Center example: rect.X 100, rect.Width
        /// 150, width 100 gives x = 125. y goes below the owner plus GapHeight, flips above if it
        /// would overflow the working area's bottom, and if neither fits it goes at the owner's
        /// bottom with height shrunk to the remaining space.
        /// </summary>
        protected void ApplyDropDownAlign(ref int x, ref int y, ref int width, ref int height, Rectangle rect)
        {
            var screenbounds = Screen.FromRectangle(rect).WorkingArea;
            var rtl = DropDownOwner.IsRightToLeft;

            switch (DropDownOwner.DropDownAlign)
            {
                case DropDownAlignment.Default:
                    if (width < rect.Width)
                        x = rtl ? rect.X : rect.Right - width;
                    else
                        x = rtl ? rect.Right - width : rect.X;
                    break;

                case DropDownAlignment.Left:
                    x = rtl ? rect.Right - width : rect.X;
                    break;

                case DropDownAlignment.Center:
                    x = rect.X + ((rect.Width - width) / 2);
                    break;

                case DropDownAlignment.Right:
                    x = rtl ? rect.X : rect.Right - width;
                    break;
            }

            if (x + width > screenbounds.Right)
                x = screenbounds.Right - width;

            y = rect.Bottom + DropDownOwner.GapHeight;
            if (y + height > screenbounds.Bottom)
            {
                y = rect.Top - height;
                if (y < screenbounds.Top)
                {
                    y = rect.Bottom;
                    height = screenbounds.Bottom - y;
                }
            }

            if (x < screenbounds.Left)
                x = screenbounds.Left;
        }

        #region Private methods

        /// <summary>
        /// Sticky places the popup beside the owner with a 1-pixel gap, on the right for
        /// left-to-right and on the left for right-to-left. It falls back to the other side, then
        /// to the screen edge, top-aligned with the owner and clamped vertically. Example:
        /// rect.Right 1900, width 100, screen right 1920 gives 1901 + 100 &gt; 1920, so x =
        /// rect.Left - 101. Non-sticky aligns a narrower popup to the owner's far edge and a wider
        /// one to its near edge, below the owner, else above, else flush with the screen bottom.
        /// </summary>
        void DropDownFormBase_CalculateBestRectangle(ref int x, ref int y, ref int width, ref int height, Rectangle rect)
        {
            var screenbounds = Screen.FromRectangle(rect).WorkingArea;
            var sticky = DropDownOwner.StickDropDownToSideBorder;
            var rtl = DropDownOwner.IsRightToLeft;

            // LTR, RTL 이 아닌, no sticky, sticky 4가지 경우를 생각하지 않으면 이해하기 힘들다.

            if (!rtl)
            {
                if (sticky)
                {
                    x = rect.Right + 1;

                    if (x + width > screenbounds.Right)
                    {
                        x = rect.Left - width - 1;
                        if (x < screenbounds.Left)
                            x = screenbounds.Right - width;
                    }
                }
                else
                {
                    x = width < rect.Width
                        ? rect.Right - width
                        : rect.X;
                }
            }
            else
            {
                if (sticky)
                {
                    x = rect.Left - width - 1;

                    if (x < screenbounds.Left)
                    {
                        x = rect.Right + 1;
                        if (x + width > screenbounds.Right)
                            x = screenbounds.Left;
                    }
                }
                else
                {
                    x = width < rect.Width
                        ? rect.X
                        : rect.Right - width;
                }
            }

            if (sticky)
            {
                y = rect.Top;
                if (y + height > screenbounds.Bottom)
                    y = screenbounds.Bottom - height;
                if (y < screenbounds.Top)
                    y = screenbounds.Top;
            }
            else
            {
                if (x + width > screenbounds.Right)
                    x = screenbounds.Right - width;
                if (x < screenbounds.Left)
                    x = screenbounds.Left;

                y = rect.Bottom;
                if (y + height > screenbounds.Bottom)
                {
                    y = rect.Top - height;
                    if (y < screenbounds.Top)
                        y = screenbounds.Bottom - height;
                }
            }
        }

        /// <summary>
        /// These styles are read when the handle is created. Removing the frame, minimize and
        /// maximize styles pairs with WndProc, which blocks the matching system commands.
        /// </summary>
        protected override CreateParams CreateParams
        {
            get
            {
                var cp = base.CreateParams;

                cp.ClassStyle |= 0x800;    // CS_SAVEBITS

                if (HasShadow)
                    cp.ClassStyle |= 0x20000; // CS_DROPSHADOW

                cp.Style |= 0x4000000;    // WS_CLIPSIBLINGS
                cp.Style &= ~0x00070000;    // WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX

                cp.ExStyle |= 0x00000008; // WS_EX_TOPMOST

                if (!Focusable)
                {
                    cp.Style |= unchecked((int)0x42000000);    // WS_CHILD | WS_CLIPCHILDREN
                    cp.ExStyle |= 0x08000000;    // WS_EX_NOACTIVATE
                }

                cp.ExStyle |= 0x80;    // WS_EX_TOOLWINDOW

                return cp;
            }
        }

        protected override void CreateHandle()
        {
            if (IsDisposed)
                return;

            base.CreateHandle();
            // Detaches the new window from any parent window so it stays top-level, even when
            // CreateParams adds WS_CHILD for non-focusable forms.
            Win32.SetParent(Handle, IntPtr.Zero);

            if (Focusable && !IsDisposed)
            {
                var m = Message.Create(Handle, 7, IntPtr.Zero, IntPtr.Zero); // 7 is WM_SETFOCUS)
                DefWndProc(ref m);
            }
            else
            {
                Parent = null;
            }
        }

        /// <summary>
        /// Hiding notifies the owner that the drop-down closed. Showing applies the owner's
        /// direction to the control, computes bounds, and checks hover before notifying the owner,
        /// so the owner sees the final position.
        /// </summary>
        protected override void OnVisibleChanged(EventArgs e)
        {
            base.OnVisibleChanged(e);

            if (IsDisposed)
                return;

            if (Visible == false)
            {
                OnOwnerDropDownClosed();
            }
            else
            {
                if (Control != null)
                    Control.RightToLeft = DropDownOwner.IsRightToLeft ? RightToLeft.Yes : RightToLeft.No;

                RefreshBounds();
                CheckHover();
                OnOwnerDropDownOpened();
            }
        }

        protected override void WndProc(ref Message m)
        {
            switch (m.Msg)
            {
                case 0x86: // WM_NCACTIVATE
                    // A deactivating WM_NCACTIVATE is swallowed once when IgnoreNextDeactivate is
                    // set, so the caption does not repaint as inactive.
                    if ((int)m.WParam == 0 && IgnoreNextDeactivate)
                    {
                        IgnoreNextDeactivate = false;
                        m.Result = IntPtr.Zero;
                        return;
                    }
                    break;

                case 0x0112: // WM_SYSCOMMAND
                    {
                        int id = m.WParam.ToInt32();
                        if (id == 0xF020 || id == 0xF030) // SC_MINIMIZE || SC_MAXIMIZE
                        {
                            // Minimize is forwarded to the top parent form so the whole window
                            // minimizes. The popup itself never minimizes, maximizes, moves or
                            // resizes.
                            if (id == 0xF020) // SC_MINIMIZE
                            {
                                var pf = GetTopParentForm();
                                if (pf != null)
                                    Win32.SendMessage(pf.Handle, m.Msg, m.WParam, IntPtr.Zero);
                            }

                            m.Result = IntPtr.Zero;
                            return;
                        }
                        else if (id == 0xF010 || id == 0xF000) // SC_MOVE || SC_SIZE
                        {
                            m.Result = IntPtr.Zero;
                            return;
                        }
                    }
                    break;

                case 0x1C: // WM_ACTIVATEAPP
                    // Losing application activation or receiving a cancel-mode message closes the
                    // whole chain.
                    if (m.WParam == IntPtr.Zero)
                        InternalCloseAllForms();
                    break;

                case 0x1F: // WM_CANCELMODE
                    InternalCloseAllForms();
                    break;

                case 0x84: // WM_NCHITTEST
                    // too vulnerable
                    m.Result = new IntPtr(-1);
                    break;
            }

            base.WndProc(ref m);

            switch (m.Msg)
            {
                case 0x21: // WM_MOUSEACTIVATE
                    // Overrides the default result so clicking the popup does not activate it and
                    // take activation from the parent.
                    m.Result = (IntPtr)3; // MA_NOACTIVATE
                    break;

                case 0x84: // WM_NCHITTEST
                    // too vulnerable
                    m.Result = new IntPtr(-1);
                    break;
            }
        }

        /// <summary>
        /// The chain closes when activation moves to a form that is neither a popup nor the top
        /// parent form. Nothing happens during a close or when there is no parent form.
        /// </summary>
        protected override void OnDeactivate(EventArgs e)
        {
            base.OnDeactivate(e);

            if (ClosingUp == false)
            {
                var pf = GetTopParentForm();
                if (pf != null)
                {
                    var af = ActiveForm;

                    if (af is DropDownFormBase == false && af != pf)
                    {
                        InternalCloseAllForms();
                    }
                }
            }
        }

        /// <summary>
        /// Enter posts through the non-forced ItemClicked path, so NoHideOnItemClick keeps the form
        /// open. Escape (27) closes without posting.
        /// </summary>
        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            base.OnKeyPress(e);

            if (!e.Handled)
            {
                if (e.KeyChar == '\r' && !NoPostOnEnter)
                {
                    e.Handled = true;
                    ItemClicked(null, true, false);
                }

                if (e.KeyChar == 27 && !NoCancelOnEscape)
                {
                    e.Handled = true;
                    CloseDropDown(false);
                }
            }
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);

            if (PlainBorders == false)
                return; // use default drawing

            e.Graphics.Clear(BackColor);

            // The rectangle is offset by half the pen width so the 1-logical-pixel stroke falls
            // inside the client area. The rounded case recomputes the above-owner swap from the
            // current Location.
            int th = LogicalToDeviceUnits(1);

            if (Corners.IsEmpty)
            {
                using (var tpen = new Pen(BorderColor, th))
                    e.Graphics.DrawRectangle(tpen, th / 2, th / 2, Width - th, Height - th);
            }
            else
            {
                var rect = DropDownOwner.HostControl.RectangleToScreen(GetOwnerBounds());
                var c = Corners;

                if (Location.Y < rect.Y)
                    c = Corners.SwapTopBottom();

                using (var tbrush = new SolidBrush(BorderColor))
                using (var path = DrawUtil.CreateBorderPath(c, DropDownOwner.IsRightToLeft, ClientRectangle, new Thickness(th)))
                    e.Graphics.FillPath(tbrush, path);
            }
        }

        /// <summary>
        /// Returns true when the window belongs to this popup, to another popup, or to the top
        /// parent form. For the latter two, the chain is closed back to that form unless the window
        /// is exactly the focusable control of the focusable form. A zero handle or a window that
        /// is not a WinForms control returns false, so the caller may close everything.
        /// </summary>
        private bool CheckEventSource(IntPtr handle)
        {
            bool result = false;

            if (handle != IntPtr.Zero)
            {
                var control = Control.FromChildHandle(handle);

                if (control != null)
                {
                    var form = control.FindForm();

                    if (form == this)
                    {
                        // To avoid to close when clicking the child control that belong to popup form itself.
                        result = true;
                    }
                    else if (form is DropDownFormBase || form == GetTopParentForm())
                    {
                        if (form != GetFocusableForm() || control != DropDownOwner.GetFocusableControl())
                        {
                            if (result == false)
                                CloseFromOtherForm(form);
                        }

                        result = true;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Closes this form and every ancestor popup, each posting by its own AlwaysPostChanges and
        /// unlinked from its parent. Sub-popups below are closed by InternalCloseForm.
        /// </summary>
        private void InternalCloseAllForms()
        {
            // WARNING: This isn't thread-safe!
            var pf = this;
            for (; ; )
            {
                pf.InternalCloseForm(null, pf.AlwaysPostChanges, null);

                pf = pf.GetParentForm() as DropDownFormBase;
                if (pf == null)
                    break;

                pf.SubPopupForm = null;
            }
        }

        /// <summary>
        /// Closes this form and its ancestors until the next ancestor is the target form or one of
        /// its ancestors, so the target's own chain stays open. Example: with chain A→B→C and a
        /// click in A, C and B close and A stays. A non-popup target has no chain, so every popup
        /// closes.
        /// </summary>
        private void CloseFromOtherForm(Form form)
        {
            if (PopupForm == this)
                RemoveHook();

            var pp = form as DropDownFormBase;
            if (pp != null)
                pp.BringUpForm(true);

            var pf = this;

            for (; ; )
            {
                var stop = false;
                var npf = pf.GetParentForm() as DropDownFormBase;

                pf.InternalCloseForm(null, pf.AlwaysPostChanges, null);

                pf = npf;
                if (pf != null)
                {
                    pf.SubPopupForm = null;

                    for (var cur = pp; cur != null; cur = cur.GetParentForm() as DropDownFormBase)
                    {
                        if (pf == cur)
                        {
                            stop = true;
                            break;
                        }
                    }
                }
                else
                    stop = true; // nor parent dropdownform exist

                if (stop)
                    break;
            }
        }

        /// <summary>
        /// Sub-popups close first, depth first. The filter is then removed and the form hidden, and
        /// changes are posted only after hiding. When focusPopup is given, its chain is flagged
        /// during the hide so resulting focus changes count as internal.
        /// </summary>
        private void InternalCloseForm(Element clickedElement, bool doPost, DropDownFormBase focusPopup)
        {
            if (ClosingUp)
                return;

            ClosingUp = true;

            // Force to close sub form.
            if (SubPopupForm != null)
            {
                SubPopupForm.InternalCloseForm(null, SubPopupForm.AlwaysPostChanges, null);
                SubPopupForm = null;
            }

            if (PopupForm == this)
                RemoveHook();

            if (focusPopup == null)
            {
                // No need to change focus.
                Visible = false;
            }
            else
            {
                focusPopup.SetInternalFocusMovement();
                Visible = false;
                focusPopup.ClearInternalFocusMovement();
            }

            if (doPost)
                DropDownOwner.OnPostChanges(clickedElement);

            ClosingUp = false;
        }

        /// <summary>
        /// Records forms already flagged, so ClearInternalFocusMovement resets only the flags this
        /// call set. Example: if B is already flagged when C calls this, B stays flagged after the
        /// clear.
        /// </summary>
        private void SetInternalFocusMovement()
        {
            _ifmList = new List<Form>();

            var f = this;

            do
            {
                if (f.InternalFocusMovement)
                {
                    _ifmList.Add(f);
                }
                else
                {
                    f.InternalFocusMovement = true;
                }
                f = f.GetParentForm() as DropDownFormBase;
            } while (f != null);
        }

        private void ClearInternalFocusMovement()
        {
            if (_ifmList != null)
            {
                var f = this;

                do
                {
                    if (!_ifmList.Contains(f))
                    {
                        if (!f.IsDisposed)
                            f.InternalFocusMovement = false;
                    }
                    f = f.GetParentForm() as DropDownFormBase;
                } while (f != null);

                _ifmList = null;
            }
        }

        /// <summary>
        /// Adding the hook makes this form PopupForm. The top parent's caption is kept active, and
        /// focus goes to the hosted control only for focusable forms.
        /// </summary>
        private void BringUpForm(bool setfocus)
        {
            AddHook();

            BringToFront();
            BringUpTopParentForm(false);

            if (Focusable && Control != null && Control.CanFocus)
            {
                if (setfocus)
                    SetInternalFocusMovement();
                Control.Focus();
                if (setfocus)
                    ClearInternalFocusMovement();
            }
        }

        /// <summary>
        /// Sending WM_NCACTIVATE with 1 draws the top parent's caption as active while the popup
        /// holds input. A form with AllowTransparency is repainted.
        /// </summary>
        private void BringUpTopParentForm(bool setfocus)
        {
            var pf = GetTopParentForm();
            if (pf != null)
            {
                if (pf != null && pf != Form.ActiveForm)
                {
                    Win32.SendMessage(
                        pf.Handle,
                        0x86, // WM_NCACTIVATE
                        (IntPtr)1,
                        IntPtr.Zero);
                }

                if (setfocus && pf.CanFocus)
                {
                    SetInternalFocusMovement();
                    pf.Focus();
                    ClearInternalFocusMovement();
                }

                if (pf != null && pf.AllowTransparency)
                    pf.Invalidate();
            }
        }

        /// <summary>
        /// Climbs host forms past every popup to the first ordinary form. The result may be null.
        /// </summary>
        private Form GetTopParentForm()
        {
            var pf = GetParentForm();
            var pp = pf as DropDownFormBase;

            while (pp != null)
            {
                pf = pp.GetParentForm();
                pp = pf as DropDownFormBase;
            }

            return pf;
        }

        /// <summary>
        /// Returns the nearest form, starting with this one, that is either a focusable popup or an
        /// ordinary form.
        /// </summary>
        private Form GetFocusableForm()
        {
            Form result = this;

            while (result != null)
            {
                var form = result as DropDownFormBase;
                if (form == null || form.Focusable)
                    break;

                result = form.GetParentForm();
            }

            return result;
        }

        #region For IMessageFilter

        private void AddHook()
        {
            Application.AddMessageFilter(this);
            PopupForm = this;
        }

        private void RemoveHook()
        {
            Application.RemoveMessageFilter(this);
            PopupForm = null;
        }

        /// <summary>
        /// Always returns false, so every message is still delivered. On any WM_PAINT, keyboard
        /// focus outside the focusable form is checked through CheckEventSource. A mouse press
        /// outside the chain closes everything unless its root window is both topmost and a tool
        /// window. Afterwards, a DialogResult set by the content closes the chain, posting only for
        /// OK or Yes.
        /// </summary>
        bool IMessageFilter.PreFilterMessage(ref Message m)
        {
            // 메시지 필터가 제거되지 않는 경우가 있다.
            if (IsDisposed)
                return false;

            var handled = false;

            if (m.Msg == 0x000F) // WM_PAINT
            {
                var focused = GetFocusableForm();

                if (focused != null)
                {
                    var hwndFocus = Win32.GetFocus();

                    if (!Win32.IsChild(focused.Handle, hwndFocus))
                        CheckEventSource(hwndFocus);
                }
            }
            else
            {
                // 0x0201: WM_LBUTTONDOWN
                // 0x0203: WM_LBUTTONDBLCLK
                // 0x0204: WM_RBUTTONDOWN
                // 0x00A1: WM_NCLBUTTONDOWN
                // 0x00A3: WM_NCLBUTTONDBLCLK

                if (m.Msg == 0x0201 || m.Msg == 0x0203 || m.Msg == 0x0204 ||
                    m.Msg == 0x00A1 || m.Msg == 0x00A3)
                {
                    // 현재 마우스 입력을 받은 코도가 popup form 이면 button down 처리를 수행 안함.
                    // 즉 다른 popup form 에서 마우스 입력을 받은 코도가 주어졌을 뿐이다.
                    handled = CheckEventSource(m.HWnd);

                    if (handled == false)
                    {
                        // Windows7 Tooltip and taskbar
                        var hWnd = Win32.GetAncestor(m.HWnd, 2); // GA_ROOT
                        var exStyle = Win32.GetWindowLong(hWnd, -20); // GWL_EXSTYLE
                        // Bit 0x08 is WS_EX_TOPMOST and 0x80 is WS_EX_TOOLWINDOW, as in
                        // CreateParams. A window lacking either one closes the chain.
                        if ((exStyle & 0x08) != 0x08 || (exStyle & 0x00000080L) != 0x00000080L)
                        {
                            // Not Tooltip and Taskbar
                            InternalCloseAllForms();
                            handled = true;
                        }
                    }
                }
            }
            if (handled == false && DialogResult != DialogResult.None)
            {
                ItemClicked(
                    null, (DialogResult == DialogResult.OK || DialogResult == DialogResult.Yes),
                    true);
            }

            return false;
        }

        #endregion

        #endregion

        #region IDropDownForm Members

        bool IDropDownForm.Visible
        {
            get { return Visible; }
            set { Visible = value; }
        }

        bool IDropDownForm.IsDisposed
        {
            get { return IsDisposed; }
        }

        void IDropDownForm.Close()
        {
            Close();
        }

        #endregion

        #region Private static fields

        /// <summary>
        /// This is shared by every popup in the process and names the form whose filter was most
        /// recently added by AddHook.
        /// </summary>
        static DropDownFormBase PopupForm;

        #endregion

        #region Instance fields

        /// <summary>
        /// Links to the child popup. It is set in OpenForm and cleared whenever that child closes.
        /// </summary>
        DropDownFormBase SubPopupForm;

        /// <summary>
        /// This holds the forms that were already flagged before SetInternalFocusMovement. It is
        /// non-null only between that call and ClearInternalFocusMovement.
        /// </summary>
        IList<Form> _ifmList;
        Control _control;
        Corners _corners;

        #endregion
    }
}
