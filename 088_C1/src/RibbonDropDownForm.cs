using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;
using C1.Win.Ribbon;

/// <summary>
/// Abstract base for ribbon popups; subclasses customise it through CreateView, TryLayoutOverride,
/// PopupImage, UsesRoundedCorners, GetBackgroundColor, GetHostControl and the Notify hooks, while
/// the chain and close logic stays here.
/// </summary>
internal abstract class RibbonDropDownForm : Form, IMessageFilter, C1.Win.Accessibility.ISupportUia
{
    /// <summary>
    /// The popup that currently owns the application message filter on this thread;
    /// AddMessageFilter sets it and RemoveMessageFilter clears it, so at most one popup per thread
    /// is reported by Current.
    /// </summary>
    [ThreadStatic]
    private static RibbonDropDownForm _instance;

    /// <summary>
    /// Only non-null for the duration of a Deactivate_CloseAll started from OnDeactivate; while
    /// set, closed forms are added to this list instead of being released through ReleaseItem.
    /// </summary>
    private List<RibbonDropDownForm> _pendingChildren;
    /// <summary>
    /// The nested popup opened from this one; Deactivate_CloseUp closes it before hiding this form,
    /// and the close walks clear it on the parent once the child is gone.
    /// </summary>
    private RibbonDropDownForm _childCloseUp;
    /// <summary>
    /// Popups of the chain that were already marked when Activate_PushActiveWindow ran;
    /// Activate_PopActiveWindow leaves these marked and unmarks the rest.
    /// </summary>
    private ArrayList _formActiveSave;
    /// <summary>
    /// Set once HookTooltip has subscribed to the tooltip, so the handlers are attached only once;
    /// OnDeactivate also reads the tooltip only when this is set.
    /// </summary>
    private bool _isRenaderAttached;
    private ContextMenuStrip _contextMenuStrip;
    /// <summary>
    /// Lazy enumerator over the elements matching _charCode; repeated Alt presses of the same
    /// character advance it, and PositionToItem resets it to null whenever the popup is positioned.
    /// </summary>
    private IEnumerator<IMnemonicElement> _tabOverElem;
    private char _charCode;
    /// <summary>
    /// Static but not thread-static, unlike _instance, so the value is shared by every thread; it
    /// is only read and written through KeyTipModeActive.
    /// </summary>
    private static bool _keyTipModeActive;

    private readonly XRibbonDropDownBase _dropDown;
    private readonly XView _view;
    private bool _returnFocus;
    private bool _isClosing;
    private bool _canActivate;
    private bool _hasDropShadow;
    private bool _skipActivation;
    private bool _isSuspended;
    private bool _isMarked;
    private bool _isPendingRefresh;
    private bool _isRepositioning;
    private bool _keepAlive;
    private bool _isEscapeBlocked;
    private bool _stopsChain;
    private bool _isEnterBlocked;
    private bool _hasBorder;
    private bool _hasRoundedCorners;
    private bool _isEmbedded;

    /// <summary>
    /// Field that hides Form.Closing; OnClosing raises it from TryClose and CloseChainWith, and a
    /// handler that sets Cancel stops that close.
    /// </summary>
    public new EventHandler<CancelEventArgs> Closing;

    /// <summary>
    /// Width and height for which UpdateRegion last built the rounded Region; -1 makes the first
    /// call with any real size build one.
    /// </summary>
    private int _formWidth = -1;
    private int _formHeight = -1;

    /// <summary>
    /// Builds the popup around the drop-down's pane; Opaque means no background erase, so OnPaint
    /// must paint the whole surface itself.
    /// </summary>
    public RibbonDropDownForm(XRibbonDropDownBase dropDown)
    {
        _dropDown = dropDown;

        SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
        SetStyle(ControlStyles.ResizeRedraw, true);
        SetStyle(ControlStyles.Opaque, true);
        KeyPreview = true;
        StartPosition = FormStartPosition.Manual;
        FormBorderStyle = FormBorderStyle.None;
        ShowInTaskbar = false;
        ShowIcon = false;

        // Any CreateView override must return a DropDownView or a subclass of it, otherwise this
        // cast throws InvalidCastException.
        _view = CreateView();
        ((DropDownView)_view).OwnerDropDown = this;
        _view.BorderStyle = BorderStyle.None;
        _view.Cursor = Cursors.Default;
        _view.ScrollBars = ScrollBars.None;
        _view.Element = dropDown.DropDownPane;
        // The view is neither docked nor anchored to the far edges, so its size follows the pane's
        // layout and _view_SizeChanged resizes the form to match, not the other way round.
        _view.Dock = DockStyle.None;
        _view.Anchor = AnchorStyles.Left | AnchorStyles.Top;

        _view.SizeChanged += _view_SizeChanged;

        // Text rendering and font are copied only when the host control is an XView, so the popup
        // text matches the ribbon that opened it.
        XView ownerView = dropDown.HostControl as XView;
        if(ownerView != null) {
            _view.TextRenderingHint = ownerView.TextRenderingHint;
            _view.Font = ownerView.Font;
        }
        Controls.Add(_view);
    }

    /// <summary>
    /// Subscribes once to the view's effective tooltip for link clicks and popups; ApplyStyle calls
    /// it, and a disposed form is skipped.
    /// </summary>
    internal void HookTooltip()
    {
        if(!_isRenaderAttached && !IsDisposed) {
            _isRenaderAttached = true;
            var tooltip = _view.EffectiveTooltip;
            tooltip.LinkClicked += DropDown_LinkClicked;
            tooltip.Popup += Tooltip_Popup;
        }
    }

    /// <summary>
    /// Forwards a tooltip link click to the ribbon control's LinkClicked event; nothing is raised
    /// when the item has no ribbon control.
    /// </summary>
    private void DropDown_LinkClicked(object sender, C1.Win.SuperTooltip.C1SuperLabelLinkClickedEventArgs e)
    {
        if (_dropDown != null) 
        {
            IRibbonControl ribbonControl = _dropDown.RibbonItem.RibbonControl;
            if (ribbonControl != null)
            {
                ribbonControl.RaiseLinkClickedEvent(sender, e);
            }
        }
    }

    private void Tooltip_Popup(object sender, C1.Win.SuperTooltip.PopupEventArgs e)
    {
        OnTooltipPopup(e);
    }

    /// <summary>
    /// Hook for subclasses, called each time the view's tooltip pops up.
    /// </summary>
    protected virtual void OnTooltipPopup(C1.Win.SuperTooltip.PopupEventArgs args)
    {
    }

    /// <summary>
    /// Removes the filter only when this form is the current instance, so disposing a popup never
    /// unregisters a sibling or child that holds the filter.
    /// </summary>
    protected override void Dispose(bool disposing)
    {
        DetachContextMenuStrip();

        if (_instance == this)
        {
            RemoveMessageFilter();
        }
        base.Dispose(disposing);
    }

    /// <summary>
    /// False whenever the ribbon control is not a RibbonControl2; OnKeyPress uses it to leave Enter
    /// and Escape to the key tips while they are shown.
    /// </summary>
    protected bool AreKeyTipsVisible
    {
        get
        {
            var rc = _dropDown.RibbonItem.RibbonControl as RibbonControl2;
            return rc != null && rc.KeyTipsVisible;
        }
    }

    internal static RibbonDropDownForm Current
    {
        get { return _instance; }
    }

    internal static bool KeyTipModeActive
    {
        get { return _keyTipModeActive; }
        set { _keyTipModeActive = value; }
    }

    internal XRibbonDropDownBase RibbonDropDown
    {
        get { return _dropDown; }
    }

    internal XView View
    {
        get { return _view; }
    }

    /// <summary>
    /// True only for a StatusBarControl owner with ShowDropDownsOnTop set; every other owner yields
    /// false.
    /// </summary>
    protected bool ShowsDropDownsOnTop
    {
        get
        {
            var rc = _dropDown.RibbonItem.RibbonControl as StatusBarControl;
            return rc != null && rc.ShowDropDownsOnTop;
        }
    }

    internal bool ReturnFocus
    {
        get { return _returnFocus; }
        set { _returnFocus = value; }
    }

    internal bool IsClosing
    {
        get { return _isClosing; }
        set { _isClosing = value; }
    }

    internal bool CanActivate
    {
        get { return _canActivate; }
        set { _canActivate = value; }
    }

    internal bool HasDropShadow
    {
        get { return _hasDropShadow; }
        set { _hasDropShadow = value; }
    }

    internal bool SkipActivation
    {
        get { return _skipActivation; }
        set { _skipActivation = value; }
    }

    internal bool IsSuspended
    {
        get { return _isSuspended; }
        set { _isSuspended = value; }
    }

    internal bool IsMarked
    {
        get { return _isMarked; }
        set { _isMarked = value; }
    }

    internal bool IsPendingRefresh
    {
        get { return _isPendingRefresh; }
        set { _isPendingRefresh = value; }
    }

    internal bool IsRepositioning
    {
        get { return _isRepositioning; }
        set { _isRepositioning = value; }
    }

    internal bool KeepAlive
    {
        get { return _keepAlive; }
        set { _keepAlive = value; }
    }

    internal bool IsEscapeBlocked
    {
        get { return _isEscapeBlocked; }
        set { _isEscapeBlocked = value; }
    }

    internal bool StopsChain
    {
        get { return _stopsChain; }
        set { _stopsChain = value; }
    }

    internal bool IsEnterBlocked
    {
        get { return _isEnterBlocked; }
        set { _isEnterBlocked = value; }
    }

    internal bool HasBorder
    {
        get { return _hasBorder; }
        set { _hasBorder = value; }
    }

    /// <summary>
    /// OnPaint and UpdateRegion read this rather than HasRoundedCorners, so a subclass can turn
    /// rounded corners off for its own popup regardless of the style flag.
    /// </summary>
    protected virtual bool UsesRoundedCorners
    {
        get { return HasRoundedCorners; }
    }

    internal bool HasRoundedCorners
    {
        get { return _hasRoundedCorners; }
        set { _hasRoundedCorners = value; }
    }

    internal bool IsEmbedded
    {
        get { return _isEmbedded; }
        set { _isEmbedded = value; }
    }

    #region Public
    internal virtual AccessibleRole AccessibilityRole { get { return AccessibleRole.MenuPopup; } }
    #endregion

    #region Protected
    /// <summary>
    /// The returned view must be a DropDownView, because the constructor casts it to set
    /// OwnerDropDown.
    /// </summary>
    internal virtual XView CreateView()
    {
        return new DropDownView();
    }

    /// <summary>
    /// Returning true skips the default layout and PositionPopup; x, y, w and h all start at zero,
    /// so an override must fill in every one of them.
    /// </summary>
    protected virtual bool TryLayoutOverride(ref int x, ref int y, ref int w, ref int h, Rectangle rectOwner)
    {
        return false;
    }

    protected virtual Image PopupImage
    {
        get { return null; }
    }

    /// <summary>
    /// Turns the pane size in w and h into screen coordinates x and y; split items open to the side
    /// of the owner, every other item opens below it and flips above when there is no room.
    /// </summary>
    protected virtual void PositionPopup(
        ref int x, ref int y, ref int w, ref int h, Rectangle rectOwner)
    {
        // The border or the nine-slice image takes 2 logical pixels on each side; PositionToItem
        // later insets the view by the same amount.
        if (HasBorder || PopupImage != null)
        {
            w = w + LogicalToDeviceUnits(4);
            h = h + LogicalToDeviceUnits(4);
        }

        // The work area of the screen holding the owner rectangle is the clamp limit, so the
        // taskbar is never covered.
        Rectangle rectScreen = Screen.FromRectangle(rectOwner).WorkingArea;

        bool onRight = _dropDown.IsSplit;

        if (!_dropDown.IsRightToLeft)
        {
            // Example: owner Right 1900, w 100, work-area Right 1920; 1901 + 100 exceeds 1920, so
            // the popup tries the left side, and if that also starts off-screen it is
            // right-aligned to the screen edge.
            if (onRight)
            {
                x = rectOwner.Right + LogicalToDeviceUnits(1);

                if (x + w > rectScreen.Right) // reverse the direction
                {
                    x = rectOwner.Left - w - LogicalToDeviceUnits(1);
                    if (x < rectScreen.Left)
                    {
                        x = rectScreen.Right - w;
                    }
                }
            }
            else if (w >= rectOwner.Width)
            {
                x = rectOwner.X;
            }
            else
            {
                x = rectOwner.Right - w;
            }
        }
        else if (onRight)
        {
            x = rectOwner.Left - w - LogicalToDeviceUnits(1);
            if (x < rectScreen.Left)
            {
                x = rectOwner.Right + LogicalToDeviceUnits(1);
                if (x + w > rectScreen.Right) // reverse the direction
                {
                    x = rectScreen.Left;
                }
            }
        }
        else if (w >= rectOwner.Width)
        {
            x = rectOwner.Right - w;
        }
        else
        {
            x = rectOwner.X;
        }

        // Side popups align their top with the owner and are then pushed inside the screen
        // vertically; the top check runs last, so a popup taller than the screen starts at the
        // screen top.
        if (onRight)
        {
            y = rectOwner.Top;
            if (y + h > rectScreen.Bottom)
            {
                y = rectScreen.Bottom - h;
            }
            if (y < rectScreen.Top)
            {
                y = rectScreen.Top;
            }
        }
        else
        {
            if (x + w > rectScreen.Right)
            {
                x = rectScreen.Right - w;
            }
            if (x < rectScreen.Left)
            {
                x = rectScreen.Left;
            }
            y = rectOwner.Bottom;
            if (y + h > rectScreen.Bottom)
            {
                y = rectOwner.Top - h;
                if (y < rectScreen.Top)
                {
                    y = rectScreen.Bottom - h;
                }
            }
        }
    }

    /// <summary>
    /// GetHostForm uses this, so an override changes which form the popup treats as its parent in
    /// every chain walk.
    /// </summary>
    protected virtual Control GetHostControl()
    {
        return _dropDown.HostControl;
    }

    /// <summary>
    /// Called from OnVisibleChanged each time the form becomes visible.
    /// </summary>
    protected virtual void NotifyOpened()
    {
        _dropDown.SuspendTooltip();
    }

    /// <summary>
    /// Called from the core close when executeClickCommand is true; elemActivate may be null, e.g.
    /// after Enter.
    /// </summary>
    protected virtual void NotifyElementClosed(Element elemActivate)
    {
        _dropDown.OnItemAdded(elemActivate);
    }

    /// <summary>
    /// Called from the core close when no click command is to be executed.
    /// </summary>
    protected virtual void NotifyClosed()
    {
        _dropDown.OnItemRemoved();
    }

    /// <summary>
    /// Called from OnVisibleChanged whenever the form turns invisible, before any close
    /// notification.
    /// </summary>
    protected virtual void NotifyHidden()
    {
        _dropDown.EndClose();
    }

    /// <summary>
    /// Raised from SetBoundsCore with the old and new bounds; the explicit
    /// ISupportUia.BoundsChanged event forwards its subscribers here.
    /// </summary>
    internal event EventHandler<C1.Win.Util.BoundsChangedEventArgs> BoundsChanged;

    /// <summary>
    /// Hides Form.OnClosing; it only raises the Closing field and never starts a close by itself.
    /// </summary>
    protected new virtual void OnClosing(CancelEventArgs e)
    {
        if (this.Closing != null)
        {
            this.Closing(this, e);
        }
    }

    #endregion

    #region Overrides

    /// <summary>
    /// Read when the window handle is created, so changes to HasDropShadow or CanActivate only take
    /// effect on the next handle.
    /// </summary>
    protected override CreateParams CreateParams
    {
        get
        {
            CreateParams cp = base.CreateParams;
            cp.ClassStyle |= 0x800; // CS_SAVEBITS
            if (DisplayHelpers.IsWinXPOrLater && HasDropShadow)
            {
                cp.ClassStyle |= 0x20000; // CS_DROPSHADOW
            }
            cp.Style |= 0x04000000; // WS_CLIPSIBLINGS
            cp.Style &= ~0x00070000; // WS_THICKFRAME | WS_MINIMIZEBOX | WS_MAXIMIZEBOX
            cp.ExStyle |= 0x80; // WS_EX_TOOLWINDOW
            // Topmost is set only when the top of the active drop-down chain is hosted inside a
            // Form.
            if (IsHostedInForm())
            {
                cp.ExStyle |= 0x8; // WS_EX_TOPMOST
            }
            // A non-activatable popup gets child and no-activate styles, so clicking it never
            // takes activation away from the owner form.
            if (!CanActivate)
            {
                cp.Style |= 0x42000000; // WS_CHILD | WS_CLIPCHILDREN
                cp.ExStyle |= 0x08000000; // WS_EX_NOACTIVATE
            }
            return cp;
        }
    }
    
    /// <summary>
    /// Nothing is created for a disposed form; a non-embedded popup is detached from any parent
    /// window right after creation so it floats over other windows.
    /// </summary>
    protected override void CreateHandle()
    {
        if (!IsDisposed)
        {
            base.CreateHandle();
            if (!IsEmbedded)
            {
                C1.Util.Win.Win32.SetParent(Handle, IntPtr.Zero);
                if (this.CanActivate && !IsDisposed)
                {
                    // An activatable popup receives a WM_SETFOCUS through the default window
                    // procedure only, without going through Form's own message handling.
                    Message msg = Message.Create(this.Handle, 0x7 /* WM_SETFOCUS */, IntPtr.Zero, IntPtr.Zero);
                    DefWndProc(ref msg);
                }
                else
                {
                    // A non-activatable popup clears its Parent after the handle has been
                    // detached.
                    this.Parent = null;
                }
            }
        }
    }

    /// <summary>
    /// Showing never activates the window; ShowPopup decides focus itself through
    /// Activate_ActivateChild.
    /// </summary>
    protected override bool ShowWithoutActivation
    {
        get { return true; }
    }

    /// <summary>
    /// With ResizeRedraw and Opaque set, this paints the entire form on each resize: either a
    /// border, a nine-slice image or, when neither applies, nothing beyond base painting.
    /// </summary>
    protected override void OnPaint(PaintEventArgs e)
    {
        base.OnPaint(e);
        if (HasBorder)
        {
            RibbonThemeStyle xs = _dropDown.ControlStyle;
            e.Graphics.Clear(GetBackgroundColor(xs));
            // The pen is th wide and centred on its path, so the rectangle is inset by th / 2 to
            // keep the whole stroke inside the form; e.g. th 2 draws at (1, 1) with size Width - 2
            // by Height - 2.
            int th = LogicalToDeviceUnits(1);
            if (!UsesRoundedCorners)
            {
                using (var pen = new Pen(xs.ColorSet[StyleColor.DropDownBorder], th))
                {
                    e.Graphics.DrawRectangle(pen, th / 2, th / 2, Width - th, Height - th);
                }
                return;
            }
            // Rounded corners are drawn by filling the path that DrawUtil.CreateBorderPath builds
            // for the client rectangle and border thickness th.
            using (SolidBrush brushOuter = new SolidBrush(xs.ColorSet[StyleColor.DropDownBorder]))
            using (GraphicsPath rgn = DrawUtil.CreateBorderPath((Corners)2, false, ClientRectangle, (Thickness)th))
            {
                e.Graphics.FillPath(brushOuter, rgn);
            }
            return;
        }
        // Without a border the optional popup image is stretched as a nine-slice over the whole
        // form.
        Image image = PopupImage;
        if (image != null)
        {
            DisplayHelpers.DrawNineSlice(e.Graphics, image, 0, 0, Width, Height);
        }
    }

    /// <summary>
    /// The form is repositioned every time it becomes visible, so a popup that is shown again
    /// follows its owner item's current place.
    /// </summary>
    protected override void OnVisibleChanged(EventArgs e)
    {
        base.OnVisibleChanged(e);

        if (!IsDisposed)
        {
            if (Visible)
            {
                PositionToItem();

                _view.CheckHover();
                NotifyOpened();
            }
            else
            {
                NotifyHidden();
                // When an embedded popup hides inside a RibbonForm, the ribbon control is
                // invalidated so the area the popup covered is redrawn.
                var ownerControl = (Control)_dropDown.RibbonItem.RibbonControl;
                if(ownerControl.Parent is RibbonForm && IsEmbedded)
                {
                    ownerControl.Invalidate();
                }
            }
        }
    }

    protected override void WndProc(ref Message m)
    {
        int msg = m.Msg;

        switch (msg)
        {
            // A deactivation (wParam 0) is swallowed once while SkipActivation is set, which
            // Deactivate_IsOwnerNCClicked sets when the click lands on this drop-down's own owner
            // item.
            case 0x86: // WM_NCACTIVATE
                if (m.WParam.ToInt32() == 0 && SkipActivation)
                {
                    SkipActivation = false;
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            case 0x112: // WM_SYSCOMMAND
                int wParam = m.WParam.ToInt32();
                // Close requests are forwarded to the root form instead of closing the popup
                // itself; keyboard-menu requests are swallowed without reaching the base handler.
                if (wParam == 0xF060 /* SC_CLOSE */ || wParam == 0xF100 /* SC_KEYMENU */)
                {
                    if (wParam == 0xF060)
                    {
                        Form ownerForm = GetRootForm();
                        if (ownerForm != null)
                        {
                            C1.Util.Win.Win32.SendMessage(ownerForm.Handle, m.Msg, m.WParam, IntPtr.Zero);
                        }
                    }
                    m.Result = IntPtr.Zero;
                    return;
                }
                break;
            // wParam 0 means the application is losing activation, so the whole popup chain
            // closes.
            case 0x1C: // WM_ACTIVATEAPP
                if (m.WParam == IntPtr.Zero)
                {
                    Deactivate_CloseAll();
                }
                break;
            case 0x1F: // WM_CANCELMODE
                Deactivate_CloseAll();
                break;
            // The pre-base result is overwritten by base.WndProc; the value set after the base
            // call is the one returned.
            case 0x84: // WM_NCHITTEST
                m.Result = new IntPtr(-1);
                break;
        }

        base.WndProc(ref m);

        // After default processing, mouse clicks never activate the popup window, and hit tests on
        // the form itself report HTTRANSPARENT.
        switch (m.Msg)
        {
            case 0x21: // WM_MOUSEACTIVATE
                m.Result = new IntPtr(3); // MA_NOACTIVATE
                break;
            case 0x84: // WM_NCHITTEST
                m.Result = new IntPtr(-1); // HTTRANSPARENT
                break;
        }
    }

    /// <summary>
    /// Closes the chain when activation moves to a form that is neither another popup nor the root
    /// form; nothing happens while a close is already running or while the tooltip is tracking.
    /// </summary>
    protected override void OnDeactivate(EventArgs e)
    {
        base.OnDeactivate(e);
        if (!IsClosing)
        {
            if (_isRenaderAttached && this._view.EffectiveTooltip.TrackingMode)
            {
                return;
            }
            Form ownerForm = GetRootForm();
            if (ownerForm != null)
            {
                Form activeForm = Form.ActiveForm;
                if (!(activeForm is RibbonDropDownForm) && activeForm != ownerForm)
                {
                    RibbonForm sa = ownerForm as RibbonForm;
                    // For a topmost RibbonForm, when the newly active form is null or belongs to
                    // another thread, closed popups are handed to the form's PendingChildren list
                    // instead of being released now.
                    if (sa != null && sa.TopMost)
                    {
                        if (activeForm == null || activeForm.InvokeRequired)
                        {
                            _pendingChildren = sa.PendingChildren;
                        }
                    }

                    try
                    {
                        Deactivate_CloseAll();
                    }
                    finally
                    {
                        _pendingChildren = null;
                    }

                    if (sa != null)
                    {
                        sa.DeactivateRibbon();
                    }
                }
            }
        }
    }

    /// <summary>
    /// Lets the ribbon key tips see Alt and F10 pressed inside the popup, just as on the host form,
    /// but only when the owner's parent is a RibbonForm and no key-tip scope is active.
    /// </summary>
    protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
    {
        if (base.ProcessCmdKey(ref msg, keyData))
        {
            return true;
        }
        if (msg.Msg == 0x104) // WM_SYSKEYDOWN
        {
            var ownerForm = ((Control)_dropDown.RibbonItem.RibbonControl).Parent as RibbonForm;
            if (ownerForm != null)
            {
                IProductRegistration rc = ownerForm.Ribbon;
                if (rc != null && rc.SupportsKeyTips && !rc.KeyTips.HasActiveScopes)
                {
                    if (keyData == (Keys.Menu | Keys.Alt))
                    {
                        // In a terminal session Alt is only captured when
                        // CaptureAltKeyInTerminalSession is set; outside one it always is.
                        if (rc.CaptureAltKeyInTerminalSession || !SystemInformation.TerminalServerSession)
                        {
                            return rc.KeyTips.HandleAltKeyDown();
                        }
                    }
                    if (keyData == Keys.F10 && rc.CaptureF10Key)
                    {
                        rc.KeyTips.HandleAltKeyDown(); // F10 as the host form handles it
                        return true;
                    }
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Enter closes the whole chain with executeClickCommand true and no element; Escape closes
    /// this popup and its children without returning focus; both keys are left alone while key tips
    /// show.
    /// </summary>
    protected override void OnKeyPress(KeyPressEventArgs e)
    {
        base.OnKeyPress(e);
        if (!e.Handled && !AreKeyTipsVisible)
        {
            if (e.KeyChar == '\r' && !IsEnterBlocked)
            {
                e.Handled = true;
                CloseChainWith(null, true, false);
            }
            if (e.KeyChar == (char)27 && !IsEscapeBlocked)
            {
                e.Handled = true;
                CloseDropDown(false);
            }
        }
    }

    protected override void SetBoundsCore(
        int x, int y, int width, int height, BoundsSpecified specified)
    {
        // Old bounds are captured before the base call so BoundsChanged reports both the previous
        // and the new rectangle.
        Rectangle oldBounds = Bounds;
        base.SetBoundsCore(x, y, width, height, specified);
        if (BoundsChanged != null)
        {
            BoundsChanged(this, new C1.Win.Util.BoundsChangedEventArgs(oldBounds, Bounds));
        }
    }

    /// <summary>
    /// Follows the view's size: keeps the form's origin, grows it by the border, and moves it back
    /// inside the host's screen; PositionToItem sets IsRepositioning, so its own resize of the view
    /// does not come through here.
    /// </summary>
    private void _view_SizeChanged(object sender, EventArgs e)
    {
        if(!IsRepositioning)
        {
            IsRepositioning = true;

            var x = Bounds.X;
            var y = Bounds.Y;

            int w = _view.Width;
            int h = _view.Height;

            if(HasBorder || (PopupImage != null))
            {
                w += 4;
                h += 4;
            }

            var rectParentScreen = Screen.FromControl(GetHostControl()).WorkingArea;

            // Example: x 1850, w 120, screen Right 1920 gives x 1800; if the popup is wider than
            // the screen, x is pinned to the screen's left edge.
            if(x + w > rectParentScreen.Right)
            {
                x = rectParentScreen.Right - w;

                if(x < rectParentScreen.Left)
                    x = rectParentScreen.Left;
            }

            if(y + h > rectParentScreen.Bottom)
            {
                y = rectParentScreen.Bottom - h;

                if(y < rectParentScreen.Top)
                    y = rectParentScreen.Top;
            }

            SetBounds(x, y, w, h);

            UpdateRegion();

            IsRepositioning = false;
        }
    }

    #endregion

    #region private implementation

    /// <summary>
    /// Follows ActiveElement from drop-down to open popup to its drop-down until the innermost open
    /// drop-down is reached, then climbs the parents of its host control; true when that topmost
    /// control is a Form, and also when there is no drop-down.
    /// </summary>
    private bool IsHostedInForm()
    {
        XRibbonDropDownBase dropDown = _dropDown;
        if (dropDown == null)
        {
            return true;
        }
        RibbonDropDownForm activeForm = dropDown.ActiveElement;
        while (activeForm != null)
        {
            dropDown = activeForm.RibbonDropDown;
            activeForm = dropDown.ActiveElement;
        }
        Control topControl = dropDown.HostControl;
        if (topControl != null)
        {
            for (Control parent = topControl.Parent; parent != null; parent = parent.Parent)
            {
                topControl = parent;
            }
        }
        return topControl is Form;
    }

    /// <summary>
    /// Copies right-to-left, rounded-corner flag, background colour and style set from the ribbon
    /// control; nothing changes when the item has no ribbon control.
    /// </summary>
    internal void ApplyStyle()
    {
        IRibbonControl ribbonControl = _dropDown.RibbonItem.RibbonControl;
        if (ribbonControl != null)
        {
            HookTooltip();
            bool rtl = ribbonControl.Rtl;
            _view.RightToLeft = rtl ? RightToLeft.Yes : RightToLeft.No;
            XRibbonDropDownPane pane = _dropDown.DropDownPane;
            HasRoundedCorners = ribbonControl.RibbonStyle.FlagSet[StyleFlag.DropDownCorners];
            // The same calls, with a matching argument, bracket the SyncRoot lock here, in
            // PositionToItem and in DropDownView.OnPaint, so style, layout and painting of views
            // do not run at the same time.
            RibbonHelpers.ResetIndent(17);
            lock (RibbonHelpers.SyncRoot)
            {
                RibbonHelpers.ResetPadding(17);
                _view.Element.RightToLeft = rtl;
                BackColor = GetBackgroundColor(ribbonControl.RibbonStyle);
                pane.UpdateStyleSet(ribbonControl.XStyleSet);
            }
            RibbonHelpers.ResetMargin(17);
        }
    }

    /// <summary>
    /// Forced opaque because the form is painted with Graphics.Clear under the Opaque style, where
    /// a transparent colour would leave screen contents showing through.
    /// </summary>
    protected virtual Color GetBackgroundColor(RibbonThemeStyle style)
    {
        return DisplayHelpers.MakeOpaque(style.ColorSet[StyleColor.DropDownBackground]);
    }

    /// <summary>
    /// Measures the owner item in screen coordinates, lays out the pane, computes the popup
    /// rectangle and sizes both the form and the inner view.
    /// </summary>
    internal void PositionToItem()
    {
        _tabOverElem = null;

        XView view = GetHostControl() as XView;
        Element element = _dropDown.SelfElement;
        // A dirty owner element is laid out first through the host view's root so GetBounds
        // returns current coordinates; this assumes the host control is an XView.
        if (element.IsDirty)
        {
            using (Graphics g = view.CreateGraphics())
            {
                Element root = view.Element;
                if (root != null)
                {
                    root.Layout(g);
                }
            }
        }

        Rectangle rectangleOpen = view.GetBounds(element);
        // Margins are removed so the popup lines up with the visible item, not its margin box.
        if (element.Style != null)
            rectangleOpen = element.Style.MarginsRtl.Deflate(rectangleOpen);
        rectangleOpen = view.RectangleToScreen(rectangleOpen);

        // Embedded popups move with MoveWindow without repaint, others through SetBounds; the form
        // is first set to the owner's top-left at its current size, and the final bounds follow
        // below.
        if (IsEmbedded)
        {
            C1.Util.Win.Win32.MoveWindow(Handle, rectangleOpen.X, rectangleOpen.Y, Width, Height, false);
        }
        else
        {
            SetBounds(rectangleOpen.X, rectangleOpen.Y, Width, Height);
        }

        int x, y, w, h;
        x = 0; y = 0; w = 0; h = 0;
        // IsRepositioning stays true until the end so the view's SetBounds below does not re-enter
        // _view_SizeChanged.
        IsRepositioning = true;
        RibbonHelpers.ResetIndent(18);
        lock (RibbonHelpers.SyncRoot)
        {
            RibbonHelpers.ResetPadding(18);
            if (!TryLayoutOverride(ref x, ref y, ref w, ref h, rectangleOpen))
            {
                Element viewElement = _view.Element;
                // Marked dirty so the pane is always laid out again and w and h reflect its
                // current content.
                viewElement.SetDirty();
                using (Graphics g = _view.CreateGraphics())
                {
                    viewElement.Layout(g);
                }
                w = viewElement.Width;
                h = viewElement.Height;
                PositionPopup(ref x, ref y, ref w, ref h, rectangleOpen);
            }
        }
        RibbonHelpers.ResetMargin(18);

        if (IsEmbedded)
        {
            C1.Util.Win.Win32.MoveWindow(Handle, x, y, w, h, false);
        }
        else
        {
            SetBounds(x, y, w, h);
        }

        // With a border the view sits 2 logical pixels in from each edge and is 4 pixels smaller
        // in each direction, matching the growth added in PositionPopup.
        if (HasBorder || PopupImage != null)
        {
            int offset = LogicalToDeviceUnits(2);
            int inset = LogicalToDeviceUnits(4);
            _view.SetBounds(offset, offset, w - inset, h - inset);
        }
        else
        {
            _view.SetBounds(0, 0, w, h);
        }

        UpdateRegion();
        IsRepositioning = false;
    }

    /// <summary>
    /// Shows this popup as the newest link of a chain: clears or trims the existing chain, links to
    /// the host popup, then makes the form visible and activates it.
    /// </summary>
    internal void ShowPopup()
    {
        Form hostForm = GetHostForm();
        RibbonDropDownForm current = Current;
        // A current popup on another thread is closed on its own thread through Invoke and then
        // ignored here.
        if (current != null && current.InvokeRequired)
        {
            current.Invoke(new CloseChainDelegate(current.Deactivate_CloseAll));
            current = null;
        }

        if (hostForm != null)
        {
            // An embedded popup becomes a non-top-level child control of the host form instead of
            // a separate window.
            if (IsEmbedded)
            {
                TopLevel = false;
                hostForm.Controls.Add(this);
            }
            else
            {
                string mainScreenName = Screen.FromControl(hostForm).DeviceName;
                // An owner is set only in a terminal session or when any owned form of the host
                // sits on a different screen than the host.
                bool anyChildOnOtherScreen = hostForm.OwnedForms.Any(form => Screen.FromControl(form).DeviceName != mainScreenName);

                if (SystemInformation.TerminalServerSession || anyChildOnOtherScreen)
                {
                    Owner = hostForm;
                }
            }

            // Closes the part of the current chain that does not lead to the host form, so opening
            // a sibling submenu closes the previous one.
            if (current != null && current != hostForm)
            {
                current.Deactivate_CloseUp(hostForm);
            }

            RibbonDropDownForm hostDropDownForm = hostForm as RibbonDropDownForm;
            if (hostDropDownForm != null)
            {
                // The host popup records this as its child and gives up the filter;
                // Activate_ActivateChild below registers this form as the new current instance.
                hostDropDownForm._childCloseUp = this;
                if (hostDropDownForm == Current)
                {
                    hostDropDownForm.RemoveMessageFilter();
                }
            }
        }
        else if (current != null)
        {
            current.Deactivate_CloseAll();
        }

        DialogResult = DialogResult.None;
        // The root form is highlighted only while the popup is being shown, and the finally block
        // turns the highlight off even if showing throws.
        IProductLicensing rootForm = GetRootForm() as IProductLicensing;
        if (rootForm != null)
        {
            rootForm.SetHighlight(true);
        }
        try
        {
            if (CanActivate)
            {
                Activate_PushActiveWindow();
            }
            // Setting Visible runs OnVisibleChanged, which positions the popup and calls
            // NotifyOpened.
            Visible = true;
            // Activation is skipped if the form was disposed while it was being shown.
            if (!IsDisposed)
            {
                Activate_ActivateChild(false);
            }
        }
        finally
        {
            if (CanActivate)
            {
                Activate_PopActiveWindow();
            }
            if (rootForm != null)
            {
                rootForm.SetHighlight(false);
            }
        }
    }

    /// <summary>
    /// Cancellable close of this popup and its children, returning focus according to ReturnFocus.
    /// </summary>
    internal void TryClose()
    {
        CancelEventArgs ea = new CancelEventArgs();
        OnClosing(ea);
        if (!ea.Cancel)
            CloseDropDown(ReturnFocus);
    }

    /// <summary>
    /// Closes this popup and its children, then makes the parent the active link; IsAutoClosing is
    /// true on the drop-down for the whole close.
    /// </summary>
    internal void CloseDropDown(bool returnFocus)
    {
        _dropDown.IsAutoClosing = true;
        Form parentOrOwnerForm = GetHostForm();

        RibbonDropDownForm ownerXDropDownForm = parentOrOwnerForm as RibbonDropDownForm;
        RibbonDropDownForm childDropDownForm = null;
        
        Form ownerFormToActivate = null;
        // The host form gets focus when it can focus and is either a normal form or an activatable
        // popup; for an embedded popup in an MDI container, the active MDI child is remembered and
        // activated after the close.
        if (parentOrOwnerForm != null && parentOrOwnerForm.CanFocus)
        {
            if (ownerXDropDownForm == null || ownerXDropDownForm.CanActivate)
            {
                if (parentOrOwnerForm.IsMdiContainer && IsEmbedded)
                {
                    ownerFormToActivate = parentOrOwnerForm.ActiveMdiChild;
                }
                parentOrOwnerForm.Focus();
            }
            else
            {
                // A non-activatable parent popup is not focused; instead it is passed to the core
                // close, which marks its chain while this form hides.
                childDropDownForm = ownerXDropDownForm;
            }
        }
        else if (ownerXDropDownForm != null && !ownerXDropDownForm.CanActivate)
        {
            childDropDownForm = ownerXDropDownForm;
        }
        Deactivate_CloseUp(null, returnFocus, childDropDownForm);
        // The parent popup forgets this child, takes the message filter back and gets focus.
        if (ownerXDropDownForm != null)
        {
            ownerXDropDownForm._childCloseUp = null;
            ownerXDropDownForm.Activate_ActivateChild(true);
        }
        if (ownerFormToActivate != null)
        {
            ownerFormToActivate.Activate();
        }
        _dropDown.IsAutoClosing = false;
    }

    /// <summary>
    /// Decides whether a click on hWnd belongs to the popup system: true means the caller must not
    /// close everything, false means it was an outside click.
    /// </summary>
    private bool Deactivate_IsOwnerNCClicked(IntPtr hWnd)
    {
        bool result = false;
        if (hWnd != IntPtr.Zero)
        {
            Form ownerOfClickedChildForm = null;
            Control control = Control.FromChildHandle(hWnd);
            if (control != null)
            {
                // Clicks on key-tip labels, and on controls without a form inside a zoom gallery
                // popup, never close anything.
                if (control is KeyTipLabel)
                {
                    return true;
                }

                ownerOfClickedChildForm = control.FindForm();

                if (ownerOfClickedChildForm == null && control.Parent is ZoomGalleryItemPopup)
                {
                    return true;
                }

                if (ownerOfClickedChildForm == this)
                {
                    result = true;
                }
                else if (ownerOfClickedChildForm is RibbonDropDownForm ||
                    ownerOfClickedChildForm == GetRootForm())
                {
                    if (ownerOfClickedChildForm != GetFirstTopLevelForm() ||
                        control != _dropDown.GetFocusControl())
                    {
                        if (_dropDown is XRibbonMenu ||
                            _dropDown is XRibbonGallery ||
                            _dropDown is XRibbonSplitButton ||
                            _dropDown is RibbonComboBoxItem)
                        {
                            XView viewCell = _dropDown.HostControl as XView;
                            if (viewCell != null)
                            {
                                // Menus, galleries, split buttons and combo boxes that sit in an
                                // extra owner or item list stay open when the cursor is over their
                                // own item (the check button for split buttons); SkipActivation
                                // then swallows the next deactivation.
                                if (_dropDown.IsInExtraOwner || _dropDown.IsInItemList)
                                {
                                    Element element = _dropDown;
                                    if (_dropDown is XRibbonSplitButton)
                                    {
                                        element = _dropDown.CheckButton;
                                    }
                                    if (viewCell.RectangleToScreen(viewCell.GetBounds(element)).Contains(Cursor.Position))
                                    {
                                        SkipActivation = true;
                                        result = true;
                                    }
                                }
                            }
                        }

                        if (!result)
                        {
                            // A quick-access context menu clicked from another popup closes only
                            // itself; otherwise everything between this popup and the clicked form
                            // is closed.
                            if (this._dropDown is QatContextMenu && ownerOfClickedChildForm is RibbonDropDownForm)
                            {
                                CloseDropDown(false);
                            }
                            else
                            {
                                Deactivate_CloseUp(ownerOfClickedChildForm);
                            }
                        }
                    }
                    result = true;
                }
            }
        }
        return result;
    }

    /// <summary>
    /// Closes this popup and its recorded children with ReturnFocus, with IsAutoClosing set
    /// meanwhile; host popups stay open.
    /// </summary>
    internal void CloseChain()
    {
        _dropDown.IsAutoClosing = true;
        Deactivate_CloseUp(null, ReturnFocus, null);
        _dropDown.IsAutoClosing = false;
    }

    /// <summary>
    /// Runs Deactivate_CloseAll directly on the owning thread, otherwise marshals it there with a
    /// blocking Invoke.
    /// </summary>
    internal void CloseOnUiThread()
    {
        if (!InvokeRequired)
        {
            Deactivate_CloseAll();
            return;
        }
        Invoke(new CloseChainDelegate(Deactivate_CloseAll));
    }

    /// <summary>
    /// Closes this popup, then each host popup in turn until a host form is not a popup. Example: A
    /// hosts B, B hosts C; C.Deactivate_CloseAll closes C, then B, then A.
    /// </summary>
    private void Deactivate_CloseAll()
    {
        RibbonDropDownForm childOfChild = this;
        for (; ; )
        {
            RibbonDropDownForm dropDownForm = childOfChild.GetHostForm() as RibbonDropDownForm;
            childOfChild.Deactivate_CloseUp(null, childOfChild.ReturnFocus, null);
            if (dropDownForm == null)
            {
                break;
            }
            dropDownForm._childCloseUp = null;
            childOfChild = dropDownForm;
        }
    }

    /// <summary>
    /// Closes popups from this one upward until the next one is ownerForm's popup or one of its
    /// ancestors; ownerForm, when a popup, first receives the filter and focus.
    /// </summary>
    private void Deactivate_CloseUp(Form ownerForm)
    {
        if (this == _instance)
        {
            RemoveMessageFilter();
        }
        RibbonDropDownForm ownerDropDownForm = ownerForm as RibbonDropDownForm;
        if (ownerForm != null && ownerDropDownForm != null)
        {
            ownerDropDownForm.Activate_ActivateChild(true);
        }
        RibbonDropDownForm childOfChild = this;
        bool flag;
        // Example: A hosts B and D, B hosts C, and D is clicked: C closes, then B, and the loop
        // stops at A because A is an ancestor of D. With a non-popup ownerForm the inner loop
        // finds nothing, so closing runs to the top.
        do
        {
            flag = false;
            RibbonDropDownForm ownDForm = childOfChild.GetHostForm() as RibbonDropDownForm;
            childOfChild.Deactivate_CloseUp(null, childOfChild.ReturnFocus, null);
            childOfChild = ownDForm;
            if (childOfChild != null)
            {
                childOfChild._childCloseUp = null;
                for (RibbonDropDownForm childrenOfOwner = ownerDropDownForm; childrenOfOwner != null; childrenOfOwner = (childrenOfOwner.GetHostForm() as RibbonDropDownForm))
                {
                    if (childOfChild == childrenOfOwner)
                    {
                        flag = true;
                        break;
                    }
                }
            }
            else
            {
                flag = true;
            }
        }
        while (!flag);
    }

    /// <summary>
    /// Core close of one popup; IsClosing guards against re-entry, because hiding the form raises
    /// deactivation and visibility events that may call back into the close paths.
    /// </summary>
    private void Deactivate_CloseUp(Element elementToActivate, bool executeClickCommand, RibbonDropDownForm ownerDropDownForm)
    {
        if (!IsClosing)
        {
            IsClosing = true;
            // The recorded child closes first with its own ReturnFocus, so a chain always hides
            // from the innermost popup outward.
            if (_childCloseUp != null)
            {
                _childCloseUp.Deactivate_CloseUp(null, _childCloseUp.ReturnFocus, null);
                _childCloseUp = null;
            }
            if (_instance == this)
            {
                RemoveMessageFilter();
            }
            // With a non-activatable parent popup, the parent's chain stays marked while this form
            // hides.
            if (ownerDropDownForm == null)
            {
                Visible = false;
            }
            else
            {
                ownerDropDownForm.Activate_PushActiveWindow();
                Visible = false;
                ownerDropDownForm.Activate_PopActiveWindow();
            }

            if (executeClickCommand)
            {
                NotifyElementClosed(elementToActivate);
            }
            else
            {
                NotifyClosed();
            }

            // KeepAlive forms are only hidden; the others are released now or, while OnDeactivate
            // collects them, queued in _pendingChildren.
            if (!KeepAlive)
            {
                if (_pendingChildren != null)
                {
                    _pendingChildren.Add(this);
                }
                else
                {
                    ReleaseItem();
                }
            }
            IsClosing = false;
        }
    }

    /// <summary>
    /// Detaches the pane from the view before the drop-down closes its form.
    /// </summary>
    internal void ReleaseItem()
    {
        _view.Element = null;
        _dropDown.CloseForm();
    }

    /// <summary>
    /// A click command runs when an element is given or when ReturnFocus is set.
    /// </summary>
    internal void CloseWith(Element elementToActivate)
    {
        CloseChainWith(elementToActivate, elementToActivate != null ||
            ReturnFocus, false);
    }

    /// <summary>
    /// Closes this popup and its host popups up to the first one with StopsChain; only this popup
    /// receives elementToActivate, and each higher one uses its own ReturnFocus as
    /// executeClickCommand.
    /// </summary>
    internal void CloseChainWith(Element elementToActivate, bool executeClickCommand, bool closeOnlyInnerUnderCursor)
    {
        CancelEventArgs ea = new CancelEventArgs();
        OnClosing(ea);
        if (ea.Cancel)
            return;

        // An embedded popup clears IsClosing first so the following core close is not skipped by
        // its re-entry guard.
        if (IsEmbedded)
        {
            IsClosing = false;
        }
        // A StopsChain popup refuses to close here unless the call comes from the message filter
        // with closeOnlyInnerUnderCursor set.
        if (!closeOnlyInnerUnderCursor && StopsChain)
        {
            return;
        }

        // The root form gets focus while the chain is marked, before any popup hides.
        Form ownerForm = GetRootForm();
        if (ownerForm != null && ownerForm.CanFocus)
        {
            Activate_PushActiveWindow();
            ownerForm.Focus();
            Activate_PopActiveWindow();
        }
        RibbonDropDownForm childXDropDownForm = this;
        // Example: C hosted by B (StopsChain) hosted by A: C closes, B's child link is cleared and
        // the loop stops at B, so B stays open and is activated while A is untouched.
        do
        {
            childXDropDownForm.Deactivate_CloseUp(elementToActivate, executeClickCommand, null);
           
            executeClickCommand = childXDropDownForm.ReturnFocus;
            elementToActivate = null;
            childXDropDownForm = childXDropDownForm.GetHostForm() as RibbonDropDownForm;
            if (childXDropDownForm == null)
            {
                break;
            }
            childXDropDownForm._childCloseUp = null;
        }
        while (!childXDropDownForm.StopsChain);

        // When the walk passed the last popup, the root form is reactivated and focused instead.
        if (childXDropDownForm == null)
        {
            Activate_ActivateOwner(true);
            return;
        }
        childXDropDownForm.Activate_ActivateChild(true);
    }

    /// <summary>
    /// Drops the previous window region on every call and builds a new rounded one only when
    /// rounded corners are used and the size differs from the cached _formWidth and _formHeight.
    /// </summary>
    internal void UpdateRegion()
    {
        UpdateBounds();

        Region?.Dispose();
        Region = null;

        if (!UsesRoundedCorners)
            return;

        var width = Width;
        var height = Height;

        if (width != _formWidth || height != _formHeight)
        {
            _formWidth = width;
            _formHeight = height;
            using var rgn = DrawUtil.CreatePath((Corners)2, false, new Rectangle(0, 0, width, height));
            Region = new Region(rgn);
        }
    }

    /// <summary>
    /// Marks this popup and every host popup; popups that were already marked are stored so the
    /// paired pop leaves them marked. Push and pop must run on the same form.
    /// </summary>
    private void Activate_PushActiveWindow()
    {
        _formActiveSave = new ArrayList();
        RibbonDropDownForm ownerForm = this;
        do
        {
            if (ownerForm.IsMarked)
            {
                _formActiveSave.Add(ownerForm);
            }
            else
            {
                ownerForm.IsMarked = true;
            }
            ownerForm = (ownerForm.GetHostForm() as RibbonDropDownForm);
        }
        while (ownerForm != null);
    }

    /// <summary>
    /// Unmarks only the popups this form marked in its last push, skipping disposed ones, then
    /// forgets the saved list.
    /// </summary>
    private void Activate_PopActiveWindow()
    {
        if (_formActiveSave != null)
        {
            RibbonDropDownForm ownerForm = this;
            do
            {
                if (!_formActiveSave.Contains(ownerForm) && !ownerForm.IsDisposed)
                {
                    ownerForm.IsMarked = false;
                }
                ownerForm = (ownerForm.GetHostForm() as RibbonDropDownForm);
            }
            while (ownerForm != null);
            _formActiveSave = null;
        }
    }

    /// <summary>
    /// Makes this popup the current one: stops watching a gallery's context menu, registers the
    /// filter, brings the form to the front and keeps the owner's caption active.
    /// </summary>
    private void Activate_ActivateChild(bool setFocus)
    {
        DetachContextMenuStrip();
        AddMessageFilter();
        BringToFront();
        if (!IsEmbedded)
        {
            Activate_ActivateOwner(false);
        }
        // The view is focused only when the popup may activate; with setFocus on a non-embedded
        // popup, the chain is marked around the focus change.
        if (CanActivate && _view.CanFocus)
        {
            if (setFocus && !IsEmbedded)
            {
                Activate_PushActiveWindow();
            }
            _view.Focus();
            if (setFocus && !IsEmbedded)
            {
                Activate_PopActiveWindow();
            }
        }
    }

    /// <summary>
    /// Sends WM_NCACTIVATE with wParam 1 to a root form that is not the active form; setFocus also
    /// focuses the root form while the chain is marked, and a root form with AllowTransparency is
    /// repainted.
    /// </summary>
    private void Activate_ActivateOwner(bool setFocus)
    {
        Form ownerForm = GetRootForm();
        if (ownerForm != null)
        {
            if (ownerForm != Form.ActiveForm)
            {
                // WM_NCACTIVATE: keep the owner's caption drawn as active
                C1.Util.Win.Win32.SendMessage(ownerForm.Handle, 0x86, new IntPtr(1), IntPtr.Zero);
            }
            if (setFocus && ownerForm.CanFocus)
            {
                Activate_PushActiveWindow();
                ownerForm.Focus();
                Activate_PopActiveWindow();
            }
            if (ownerForm.AllowTransparency)
            {
                ownerForm.Invalidate();
            }
        }
    }

    /// <summary>
    /// Climbs host forms while they are popups and returns the first form that is not one, or null
    /// when the chain ends without a host form.
    /// </summary>
    internal Form GetRootForm()
    {
        Form result = GetHostForm();

        RibbonDropDownForm form = result as RibbonDropDownForm;
        while (form != null)
        {
            result = form.GetHostForm();

            form = result as RibbonDropDownForm;
        }
        return result;
    }

    /// <summary>
    /// Returns this form or the nearest host that can take activation: a non-popup form or a popup
    /// with CanActivate; null when the chain ends first.
    /// </summary>
    internal Form GetFirstTopLevelForm()
    {
        Form result = this;
        do
        {
            RibbonDropDownForm ownerXDropDownForm = result as RibbonDropDownForm;
            if (ownerXDropDownForm == null || ownerXDropDownForm.CanActivate)
                return result;

            result = ownerXDropDownForm.GetHostForm();
        }
        while (result != null);

        return null;
    }

    /// <summary>
    /// Null when there is no host control; otherwise the form that contains it, which may be
    /// another popup.
    /// </summary>
    internal Form GetHostForm()
    {
        var hostControl = GetHostControl();
        if (hostControl == null)
            return null;
        return hostControl.FindForm();
    }

    /// <summary>
    /// Does not remove the filter of another popup; callers such as ShowPopup remove the previous
    /// current popup's filter first.
    /// </summary>
    private void AddMessageFilter()
    {
        Application.AddMessageFilter(this);
        _instance = this;
    }

    private void RemoveMessageFilter()
    {
        Application.RemoveMessageFilter(this);
        _instance = null;
    }

    /// <summary>
    /// Always returns false, so every message is still dispatched normally; the filter only watches
    /// for clicks and focus changes that should close popups.
    /// </summary>
    public bool PreFilterMessage(ref Message m)
    {
        if (!IsDisposed)
        {
            bool flag = false;

            if (m.Msg == 0x201) // WM_LBUTTONDOWN
            {
                var ribbon = _dropDown.RibbonItem.RibbonControl as IProductRegistration;
                if(ribbon != null)
                    ribbon.KeyTips.HideScopes();
            }

            // On any paint message, when focus is no longer inside the nearest activatable form,
            // the focused window is treated like a click target.
            if (m.Msg == 0x0F) // WM_PAINT
            {
                Form formCheck = GetFirstTopLevelForm();
                IntPtr hwndLastFocused = C1.Util.Win.Win32.GetFocus();
                if (formCheck != null && !C1.Util.Win.Win32.IsChild(formCheck.Handle, hwndLastFocused))
                {
                    Deactivate_IsOwnerNCClicked(hwndLastFocused);
                }
            }
            else if (m.Msg == 0x201 ||  // WM_LBUTTONDOWN
                m.Msg == 0x203 ||       // WM_LBUTTONDBLCLK
                m.Msg == 0x204 ||       // WM_RBUTTONDOWN
                m.Msg == 0xA1 ||        // WM_NCLBUTTONDOWN
                m.Msg == 0xA3)          // WM_NCLBUTTONDBLCLK
            {
                Control control = Control.FromChildHandle(m.HWnd);

                // Gallery popups remember a context menu that was clicked and let the click pass
                // without closing; DDC_Closed checks focus once that menu closes.
                if (this is GalleryPopupBehavior)
                {
                    ContextMenuStrip contextMenu = control as ContextMenuStrip;
                    if (contextMenu != null)
                    {
                        if (_contextMenuStrip == null)
                        {
                            _contextMenuStrip = contextMenu;
                            _contextMenuStrip.Closed += DDC_Closed;
                        }
                        return false;
                    }
                }

                flag = Deactivate_IsOwnerNCClicked(m.HWnd);

                // An unhandled click closes the whole chain unless the clicked window's root is
                // both topmost and a tool window, as other popups are.
                if (!flag)
                {
                    var rootWindow = C1.Util.Win.Win32.GetAncestor(m.HWnd, 2); // GA_ROOT
                    var exstyle = C1.Util.Win.Win32.GetWindowLong(rootWindow, -20); // GWL_EXSTYLE
                    // WS_EX_TOPMOST and WS_EX_TOOLWINDOW mark another popup window
                    if ((exstyle & 0x8) != 0x8 || (exstyle & 0x80) != 0x80)
                    {
                        Deactivate_CloseAll();
                        flag = true;
                    }
                }
            }

            // A DialogResult set by a pane element closes the chain with executeClickCommand true
            // for OK or Yes, e.g. Cancel closes without running a command.
            if (!flag && DialogResult != DialogResult.None)
            {
                CloseChainWith(null, DialogResult == DialogResult.OK || DialogResult == DialogResult.Yes, true);
            }
        }

        return false;
    }

    /// <summary>
    /// After a tracked context menu closes, the chain closes too if focus ended outside the nearest
    /// activatable form.
    /// </summary>
    private void DDC_Closed(object sender, ToolStripDropDownClosedEventArgs e)
    {
        DetachContextMenuStrip();
        IntPtr hwndLastFocused = C1.Util.Win.Win32.GetFocus();
        Form form = GetFirstTopLevelForm();

        if (form != null && !C1.Util.Win.Win32.IsChild(form.Handle, hwndLastFocused))
        {
            Deactivate_CloseAll();
        }
    }

    private void DetachContextMenuStrip()
    {
        if (this._contextMenuStrip != null)
        {
            this._contextMenuStrip.Closed -= DDC_Closed;
            this._contextMenuStrip = null;
        }
    }

    /// <summary>
    /// Mnemonics work only while Alt is held; the matching element decides whether the key was
    /// handled.
    /// </summary>
    protected override bool ProcessMnemonic(char charCode)
    {
        if ((Control.ModifierKeys & Keys.Alt) != 0)
        {
            var mnemonicElement = GetNextMnemonicElement(View.Element, charCode);
            if (mnemonicElement != null)
            {
                return mnemonicElement.HandleMnemonic();
            }
        }
        return false;
    }

    /// <summary>
    /// Repeated presses of the same character cycle through visible matches: with two matching
    /// items, the first press returns the first, the second press the second, and the third wraps
    /// back to the first through a fresh enumeration.
    /// </summary>
    private IMnemonicElement GetNextMnemonicElement(Element element, char mnemonicChar)
    {
        if (this._charCode != mnemonicChar || _tabOverElem == null)
        {
            this._charCode = mnemonicChar;
            _tabOverElem = GetMnemonicElements(element, mnemonicChar).GetEnumerator();
        }
        while (_tabOverElem.MoveNext())
        {
            if (((Element)_tabOverElem.Current).IsVisible)
            {
                return _tabOverElem.Current;
            }
        }
        _tabOverElem = GetMnemonicElements(element, mnemonicChar).GetEnumerator();
        while (_tabOverElem.MoveNext())
        {
            if (((Element)_tabOverElem.Current).IsVisible)
            {
                return _tabOverElem.Current;
            }
        }
        return null;
    }

    /// <summary>
    /// Depth-first search that skips invisible or disabled subtrees and yields the nearest
    /// IMnemonicElement ancestor of each content element whose text, with hotkey prefixes enabled,
    /// matches the character.
    /// </summary>
    private IEnumerable<IMnemonicElement> GetMnemonicElements(Element element, char mnemonicChar)
    {
        if (element.IsVisible && element.IsEnabled)
        {
            ContentElement ce = element as ContentElement;
            if (ce != null)
            {
                if (ce.RenderStyle.HotkeyPrefix != System.Drawing.Text.HotkeyPrefix.None)
                {
                    string hotkey = ce.GetValue() as string;
                    if (hotkey != null && IsMnemonic(mnemonicChar, hotkey))
                    {
                        IMnemonicElement mnemonicElement = ce.GetParentOfType(typeof(IMnemonicElement)) as IMnemonicElement;
                        if (mnemonicElement != null)
                        {
                            yield return mnemonicElement;
                        }
                    }
                }
            }

            if (element.HasChildren)
            {
                foreach (Element child in element.Children)
                {
                    IEnumerator<IMnemonicElement> enumerator = GetMnemonicElements(child, mnemonicChar).GetEnumerator();
                    while (enumerator.MoveNext())
                    {
                        yield return enumerator.Current;
                    }
                }
            }
        }
    }

    #endregion

    #region ISupportUia Members

    string C1.Win.Accessibility.ISupportUia.UiaName
    {
        get { return _dropDown.UiaName; }
    }

    /// <summary>
    /// Always reported as on screen, whatever the form's position.
    /// </summary>
    bool C1.Win.Accessibility.ISupportUia.IsOffscreen
    {
        get { return false; }
    }

    bool C1.Win.Accessibility.ISupportUia.Visible
    {
        get { return Visible; }
    }

    bool C1.Win.Accessibility.ISupportUia.Enabled 
    {
        get { return Enabled; }
    }

    /// <summary>
    /// The drop-down item is the automation parent of its popup.
    /// </summary>
    C1.Win.Accessibility.ISupportUia C1.Win.Accessibility.ISupportUia.Parent
    {
        get { return _dropDown; }
    }

    System.Drawing.Point C1.Win.Accessibility.ISupportUia.Location
    {
        get { return this.Location; }
    }

    System.Drawing.Size C1.Win.Accessibility.ISupportUia.Size
    {
        get {return this.Size; }
    }

    event EventHandler C1.Win.Accessibility.ISupportUia.VisibleChanged
    {
        add { this.VisibleChanged += value; }
        remove { this.VisibleChanged -= value; }
    }

    event EventHandler C1.Win.Accessibility.ISupportUia.EnabledChanged
    {
        add { this.EnabledChanged += value; }
        remove { this.EnabledChanged -= value; }
    }

    event EventHandler<C1.Win.Util.BoundsChangedEventArgs> C1.Win.Accessibility.ISupportUia.BoundsChanged
    {
        add { this.BoundsChanged += value; }
        remove { this.BoundsChanged -= value; }
    }

    event EventHandler C1.Win.Accessibility.ISupportUia.GotFocus
    {
        add { this.GotFocus += value; }
        remove { this.GotFocus -= value; }
    }

    event EventHandler C1.Win.Accessibility.ISupportUia.LostFocus
    {
        add { this.LostFocus += value; }
        remove { this.LostFocus -= value; }
    }

    void C1.Win.Accessibility.ISupportUia.SetFocus()
    {
        this.Focus();
    }

    #endregion

    /// <summary>
    /// View hosted inside a popup; its accessibility and automation objects refer back to the
    /// owning popup through OwnerDropDown.
    /// </summary>
    internal class DropDownView : XView
    {
        private RibbonDropDownForm _ownerDropDown;
        private C1.Win.Accessibility.UiaItem _accessibilityItem;

        public DropDownView()
        {
        }

        protected override void Dispose(bool disposing)
        {
            // Removes the view from the ribbon elements' view registration before the base
            // disposal.
            XRibbonElement.UnregisterView(this);
            base.Dispose(disposing);
        }

        internal RibbonDropDownForm OwnerDropDown
        {
            get { return _ownerDropDown; }
            set { _ownerDropDown = value; }
        }

        protected override AccessibleObject CreateAccessibilityInstance()
        {
            return new RibbonPopupAccessibleObject(OwnerDropDown);
        }

        /// <summary>
        /// True when the window under the cursor is this view or any window nested inside it, found
        /// by walking up its parent handles.
        /// </summary>
        protected override bool IsMouseInsideXView()
        {
            IntPtr hwnd = C1.Util.Win.Win32.WindowFromPoint(new C1.Util.Win.Win32.POINT(Control.MousePosition));
            IntPtr hwndC = Handle;
            while (hwnd != IntPtr.Zero && hwnd != hwndC)
            {
                hwnd = C1.Util.Win.Win32.GetParent(hwnd);
            }
            return hwnd != IntPtr.Zero;
        }

        /// <summary>
        /// The wheel event bubbles from the hit element up its parents until an enabled element
        /// handles it; a handled event is marked so it is not passed on.
        /// </summary>
        protected override void OnMouseWheel(MouseEventArgs e)
        {
            Element element = HitTest(e.Location);
            while (element != null)
            {
                if (element.Enabled && element.OnMouseWheel(e))
                {
                    HandledMouseEventArgs hme = e as HandledMouseEventArgs;
                    if (hme != null)
                    {
                        hme.Handled = true;
                    }
                    return;
                }
                element = element.Parent;
            }
            base.OnMouseWheel(e);
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            if (!IsDisposed)
            {
                // base calls OnClick that may dispose us
                base.OnMouseUp(e);
            }
        }

        /// <summary>
        /// Painting runs under the shared SyncRoot lock, bracketed the same way as style and layout
        /// in the popup.
        /// </summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            RibbonHelpers.ResetIndent(16);
            lock (RibbonHelpers.SyncRoot)
            {
                RibbonHelpers.ResetPadding(16);
                base.OnPaint(e);
            }
            RibbonHelpers.ResetMargin(16);
        }

        /// <summary>
        /// A WM_GETOBJECT request for the UI Automation root object returns the AccessibilityItem
        /// provider when one exists after OnAutomationAttached; otherwise the default handling
        /// answers.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            // WM_GETOBJECT for the UI Automation root object
            if (m.Msg == 0x3D && m.LParam == new IntPtr(-25) && !DesignMode)
            {
                OnAutomationAttached();

                if (AccessibilityItem != null)
                {
                    m.Result = AutomationInteropProvider.ReturnRawElementProvider(
                        this.Handle, m.WParam, m.LParam, (IRawElementProviderSimple)AccessibilityItem);
                    return;
                }
            }
            base.WndProc(ref m);
        }

        internal C1.Win.Accessibility.UiaItem AccessibilityItem
        {
            get { return _accessibilityItem; }
            private protected set { _accessibilityItem = value; }
        }

        /// <summary>
        /// Hook for subclasses, called before AccessibilityItem is read, so they can create and
        /// assign it.
        /// </summary>
        protected virtual void OnAutomationAttached()
        {
        }
    }

    /// <summary>
    /// Used with Invoke to run Deactivate_CloseAll on the thread that owns a popup.
    /// </summary>
    internal delegate void CloseChainDelegate();
}
