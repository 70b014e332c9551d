/*
 * Draws and manages a custom window frame for a Windows Forms form that can host a ribbon control
 * and a status bar. WndProc sends the non-client messages (NCCALCSIZE, NCHITTEST, NCPAINT,
 * NCACTIVATE and the mouse messages) to handlers. Those handlers work from frame thicknesses
 * computed by AdjustFormStyle and from window and client rectangles refreshed by GetWindowStyle
 * through GetWindowInfo. A ribbon or status bar added to Controls becomes the host and is told the
 * window state, caption, icon and caption-button state; while a ribbon is visible it draws the
 * title area and the form skips its own caption painting. Form assumes the standard frame size, so
 * the sizing overrides write Form's private client-size and restore-bounds fields through
 * reflection resolved in the static constructor, guarded by ExtResEnabled. An MDI parent tracks
 * its active child and, while that child is maximized, shows the child's title, icon and caption
 * buttons in its own frame.
 */
using System;
using System.Collections.Generic;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Util.Win;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.Themes.Shared;
using C1.Win.Util;

[ComVisible(true)]
internal class RibbonForm : Form, IProductLicensing, C1.Win.Ribbon.ISupportDpi, IC1ThemeControl
{
	#region member variables

	/// <summary>
	/// Private Control and Form instance fields, each looked up under a plain and an
	/// underscore-prefixed name; any of them may stay null, so sizing code checks ExtResEnabled
	/// before reading or writing them.
	/// </summary>
	static readonly FieldInfo
		wfClientWidth, wfClientHeight, formRestoredWindowBounds, formRestoredWindowBoundsSpecified, formRestoreBounds, formStateEx;
	/// <summary>
	/// Non-public FormCollection.Add, resolved by reflection in the static constructor and left
	/// null if it is not found.
	/// </summary>
	static readonly MethodInfo
		formcAdd;
	/// <summary>
	/// Sections of Form's formStateEx BitVector32 that report whether the stored restored width or
	/// height is a client size; a value of 1 means the frame still has to be added to get the
	/// window size.
	/// </summary>
	static readonly BitVector32.Section
		formStateExWindowBoundsHeightIsClientSize, formStateExWindowBoundsWidthIsClientSize;

	/// <summary>
	/// UI synchronization context captured when the handle is created and cleared when it is
	/// destroyed.
	/// </summary>
	System.Threading.SynchronizationContext _threadUI;
	/// <summary>
	/// Drop-down forms that are released and removed from this list when the application loses
	/// activation (WM_ACTIVATEAPP with a zero wParam).
	/// </summary>
	internal List<RibbonDropDownForm> PendingChildren = new List<RibbonDropDownForm>();

	/// <summary>
	/// Attached only while UpdateRedrawState finds a custom frame on a shown, top-level,
	/// Normal-state form with a frame; otherwise it is detached.
	/// </summary>
	RedrawManager _redrawManager;
	/// <summary>
	/// _buttonHover is the caption button found under the cursor by the last hit test;
	/// _buttonCapture is the button pressed with the left mouse button and held with SetCapture
	/// until WM_LBUTTONUP.
	/// </summary>
	FormButtonStyle _buttonHover, _buttonCapture;

	/// <summary>
	/// Set by AttachRibbon or by OnControlAdded; at most one ribbon host is kept at a time.
	/// </summary>
	IRibbonWindowHost _ribbonHost;
	IRibbonLayoutItem _statusBarHost;
	/// <summary>
	/// Last ActiveMdiChild seen by OnMdiChildActivate; its Resize event is subscribed so that
	/// maximizing or restoring the child switches the merged caption on or off.
	/// </summary>
	Form _activeMDIChild;
	MdiClient _mdiClient;
	/// <summary>
	/// Empty strip created by UpdateMdiMenuStrip and installed as MainMenuStrip of an MDI container
	/// that has a ribbon or status bar; IsMdiChildCaptionShown checks for it.
	/// </summary>
	MenuStrip _menuStrip;
	/// <summary>
	/// Null means EffectiveCaptionFont falls back to the style's title font, or the system caption
	/// font.
	/// </summary>
	Font _fontCaption;

	/// <summary>
	/// Small icon from WM_SETICON wParam 0, scaled to SystemInformation.SmallIconSize and passed to
	/// the ribbon.
	/// </summary>
	Image _iconSmall;
	/// <summary>
	/// Large icon taken from WM_SETICON wParam 1 (scaled to 32x32) or from the maximized MDI
	/// child's icon; disposed and cleared when the child is no longer merged.
	/// </summary>
	Image _iconLarge;
	/// <summary>
	/// Title last copied from the merged MDI child; OnGoWMGETICON compares with it to skip updates
	/// when the text is unchanged.
	/// </summary>
	string _captionCache = string.Empty;
	/// <summary>
	/// _clickTime (UTC ticks) and _systemMenuHandle let timerCaptionLoopBack detect a second click
	/// on the system menu within the double-click time.
	/// </summary>
	long _clickTime, _systemMenuHandle;
	Point _systemMenuClickPoint;
	/// <summary>
	/// Size the current Region was built for; -1 makes the next UpdateRegion rebuild it.
	/// </summary>
	int _regionWidth = -1, _regionHeight = -1;
	int _mdiChildBorder = 4;
	/// <summary>
	/// Current frame thickness in device pixels from AdjustFormStyle; NCCALCSIZE deflates the
	/// window by it, and SetBoundsCore and SetClientSizeCore convert between window and client size
	/// with it.
	/// </summary>
	int _frameTop, _frameBottom, _frameSide;
	/// <summary>
	/// _normalFrame* hold the frame last computed in Normal state; _restoredFrame* are computed by
	/// AdjustFormStyle(true); OnVisibleChanged adds their difference to Form's restore bounds.
	/// </summary>
	int _normalFrameSide, _normalFrameTop, _restoredFrameSide, _restoredFrameTop;
	/// <summary>
	/// Screen rectangles read by GetWindowStyle; _rectPending holds the bounds that SetBoundsCore
	/// must apply while WM_WINDOWPOSCHANGED is being processed.
	/// </summary>
	Rectangle _rectWindow, _rectClient, _rectPending;

	RibbonThemeStyle _ribbonStyleCore;

	/// <summary>
	/// Window state read from WS_MAXIMIZE/WS_MINIMIZE by GetWindowStyle, or copied from WindowState
	/// when no handle exists yet.
	/// </summary>
	FormWindowState _windowState;
	/// <summary>
	/// Border style cached by GetWindowStyle; HasFrame and HasFixedBorder read this copy rather
	/// than the property.
	/// </summary>
	FormBorderStyle _borderStyle = FormBorderStyle.Sizable;

	/// <summary>
	/// One-shot timer that delays attaching the redraw manager until the restore animation has had
	/// time to run.
	/// </summary>
	System.Windows.Forms.Timer _animateTimer;
	/// <summary>
	/// Set through IProductLicensing.SetHighlight; while true, deactivation leaves the ribbon
	/// active and WM_NCPAINT skips custom painting.
	/// </summary>
	bool _keepActive;
	/// <summary>
	/// _inSizeMove is true between WM_ENTERSIZEMOVE and WM_EXITSIZEMOVE; _restoredDuringSizeMove
	/// records that a drag took the window out of the maximized state.
	/// </summary>
	bool _inSizeMove;
	bool _restoredDuringSizeMove;
	/// <summary>
	/// Nesting depth of SuspendPainting calls; redraw is turned back on only when it falls from 1
	/// to 0.
	/// </summary>
	int _paintingSuspended;

	/// <summary>
	/// A new form starts out treated as active and with a layout pending, so the first visible
	/// change measures the frame.
	/// </summary>
	uint _flags = bfWindowActive | bfLayoutPending;

	/// <summary>
	/// Per-DPI metrics; GlyphSize serves as the maximized border and hit-test border width.
	/// </summary>
	readonly DpiMetrics _dpiMetrics;
	/// <summary>
	/// Caption parts, each constructed with this form and positioned against the window rectangle
	/// by GetWindowStyle.
	/// </summary>
	readonly ActivatedTrialLicense _captionIcon;
	readonly MdiChildIcon _mdiChildIcon;
	readonly FormButton _captionButton_Help;
	readonly FormButton _captionButton_Minimize;
	readonly FormButton _captionButton_Maximize;
	readonly FormButton _captionButton_Close;
	readonly ExpiredLicense _captionButton_MinimizeChild;
	readonly ExpiredLicense _captionButton_RestoreChild;
	readonly ExpiredLicense _captionButton_CloseChild;
	readonly FormTitle2 _captionText;

	#endregion

	#region consts

	#region bit fields

	/// <summary>
	/// Bit masks for _flags, read and written through HasFlag and SetFlag, mostly via the
	/// properties in the state flags region.
	/// </summary>
	const uint bfBackColorSet = 0x1;
	const uint bfWindowActive = 0x2;
	const uint bfActivationSuppressed = 0x4;
	const uint bfMdiChildRibbonActive = 0x8;
	const uint bfUpdatingRegion = 0x10;
	const uint bfTitleDirty = 0x20;
	const uint bfLayoutPending = 0x40;
	const uint bfCustomFrame = 0x80;
	const uint bfSettingBounds = 0x100;
	const uint bfFrameLocked = 0x200;
	const uint bfLayoutUpdating = 0x400;
	const uint bfShown = 0x800;
	const uint bfAutoSizing = 0x1000;
	const uint bfCustomRegion = 0x2000;
	const uint bfSquareRegion = 0x4000;
	const uint bfFrameUpdatePending = 0x8000;
	const uint bfPendingLayout = 0x10000;
	const uint bfFirstShowPending = 0x20000;
	const uint bfRtlLayout = 0x80000;
	const uint bfTrackingMouse = 0x100000;
	const uint bfPendingBounds = 0x200000;
	const uint bfVisibilityChange = 0x400000;
	const uint bfSuppressChildFrame = 0x1000000;
	const uint bfInternalNcPaint = 0x2000000;
	const uint bfInMdiActivate = 0x4000000;
	const uint bfAnimating = 0x8000000;
	const uint bfShownOnce = 0x10000000;
	const uint bfMinimizedState = 0x20000000;
	const uint bfPendingVisible = 0x40000000;
	const uint bfFrameResizePending = 0x80000000;

	#endregion

	#region win32

	/// <summary>
	/// Window message ids that WndProc routes to its own handlers.
	/// </summary>
	const int WM_SIZE = 0x0005;
	const int WM_SETREDRAW = 0x000B;
	const int WM_SETTEXT = 0x000C;
	const int WM_GETTEXT = 0x000D;
	const int WM_GETTEXTLENGTH = 0x000E;
	const int WM_SETTINGCHANGE = 0x001A;
	const int WM_ACTIVATEAPP = 0x001C;
	const int WM_SETCURSOR = 0x0020;
	const int WM_WINDOWPOSCHANGED = 0x0047;
	const int WM_GETICON = 0x007F;
	const int WM_SETICON = 0x0080;
	const int WM_NCCALCSIZE = 0x0083;
	const int WM_NCHITTEST = 0x0084;
	const int WM_NCPAINT = 0x0085;
	const int WM_NCACTIVATE = 0x0086;
	const int WM_NCMOUSEMOVE = 0x00A0;
	const int WM_NCLBUTTONDOWN = 0x00A1;
	const int WM_NCRBUTTONUP = 0x00A5;
	const int WM_NCUAHDRAWCAPTION = 0x00AE;
	const int WM_NCUAHDRAWFRAME = 0x00AF;
	const int WM_KEYDOWN = 0x0100;
	const int WM_KEYUP = 0x0101;
	const int WM_SYSKEYDOWN = 0x0104;
	const int WM_SYSKEYUP = 0x0105;
	const int WM_SYSCOMMAND = 0x0112;
	const int WM_INITMENUPOPUP = 0x0117;
	const int WM_UNINITMENUPOPUP = 0x0125;
	const int WM_MOUSEMOVE = 0x0200;
	const int WM_LBUTTONDOWN = 0x0201;
	const int WM_LBUTTONUP = 0x0202;
	const int WM_MDIACTIVATE = 0x0222;
	const int WM_ENTERSIZEMOVE = 0x0231;
	const int WM_EXITSIZEMOVE = 0x0232;
	const int WM_NCMOUSELEAVE = 0x02A2;
	const int WM_DPICHANGED = 0x02E0;
	const int WM_THEMECHANGED = 0x031A;
	const int WM_DWMCOMPOSITIONCHANGED = 0x031E;
	const int WM_GETTITLEBARINFOEX = 0x033F;

	/// <summary>
	/// System command ids; OnGoWMSYSCOMMAND masks wParam with 0xFFF0 before comparing against them.
	/// </summary>
	const int SC_MOVE = 0xF010;
	const int SC_MINIMIZE = 0xF020;
	const int SC_MAXIMIZE = 0xF030;
	const int SC_CLOSE = 0xF060;
	const int SC_RESTORE = 0xF120;
	const int SC_CONTEXTHELP = 0xF180;

	const int SW_SHOWNORMAL = 1;
	const int SW_MAXIMIZE = 3;
	const int SW_MINIMIZE = 6;

	const int GWL_STYLE = -16;
	const int GCL_STYLE = -26;
	const int WS_VISIBLE = 0x10000000;
	const int CS_NOCLOSE = 0x200;
	const uint WS_MAXIMIZE = 0x01000000;
	const uint WS_MINIMIZE = 0x20000000;
	const uint WS_EX_LAYOUTRTL = 0x00400000;

	const int SPI_SETNONCLIENTMETRICS = 42;
	const int SPI_GETANIMATION = 72;

	const uint SWP_NOSIZE = 0x1;
	const uint SWP_NOMOVE = 0x2;
	const uint SWP_NOZORDER = 0x4;
	const uint SWP_FRAMECHANGED = 0x20;
	const uint SWP_SHOWWINDOW = 0x40;
	const uint SWP_HIDEWINDOW = 0x80;

	const uint RDW_INVALIDATE = 0x1;
	const uint RDW_FRAME = 0x400;

	const uint TME_LEAVE = 0x2;
	const uint TME_NONCLIENT = 0x10;
	const uint TME_CANCEL = 0x80000000;

	const uint TPM_RETURNCMD = 0x100;
	const uint MF_ENABLED = 0x0;
	const uint MF_GRAYED = 0x1;
	const uint SRCCOPY = 0x00CC0020;

	const int STATE_SYSTEM_INVISIBLE = 0x8000;
	const int STATE_SYSTEM_FOCUSABLE = 0x100000;

	/// <summary>
	/// Hit-test codes returned by OnGoWMNCHITTEST.
	/// </summary>
	const int HTNOWHERE = 0;
	const int HTCLIENT = 1;
	const int HTCAPTION = 2;
	const int HTSYSMENU = 3;
	const int HTMINBUTTON = 8;
	const int HTMAXBUTTON = 9;
	const int HTLEFT = 10;
	const int HTRIGHT = 11;
	const int HTTOP = 12;
	const int HTTOPLEFT = 13;
	const int HTTOPRIGHT = 14;
	const int HTBOTTOM = 15;
	const int HTBOTTOMLEFT = 16;
	const int HTBOTTOMRIGHT = 17;
	const int HTCLOSE = 20;
	const int HTHELP = 21;

	#endregion

	#endregion

	#region statics

	/// <summary>
	/// Each reflected member is tried first under its plain name and then with an underscore
	/// prefix, so either naming of the framework's private fields is accepted.
	/// </summary>
	static RibbonForm()
	{
		wfClientWidth = typeof(Control).GetField("clientWidth", BindingFlags.Instance | BindingFlags.NonPublic);
		if (wfClientWidth == null)
		{
			wfClientWidth = typeof(Control).GetField("_clientWidth", BindingFlags.Instance | BindingFlags.NonPublic);
		}
		wfClientHeight = typeof(Control).GetField("clientHeight", BindingFlags.Instance | BindingFlags.NonPublic);
		if (wfClientHeight == null)
		{
			wfClientHeight = typeof(Control).GetField("_clientHeight", BindingFlags.Instance | BindingFlags.NonPublic);
		}
		formRestoredWindowBounds = typeof(Form).GetField("restoredWindowBounds", BindingFlags.Instance | BindingFlags.NonPublic);
		if (formRestoredWindowBounds == null)
		{
			formRestoredWindowBounds = typeof(Form).GetField("_restoredWindowBounds", BindingFlags.Instance | BindingFlags.NonPublic);
		}
		formRestoredWindowBoundsSpecified = typeof(Form).GetField("restoredWindowBoundsSpecified", BindingFlags.Instance | BindingFlags.NonPublic);
		if (formRestoredWindowBoundsSpecified == null)
		{
			formRestoredWindowBoundsSpecified = typeof(Form).GetField("_restoredWindowBoundsSpecified", BindingFlags.Instance | BindingFlags.NonPublic);
		}
		formRestoreBounds = typeof(Form).GetField("restoreBounds", BindingFlags.Instance | BindingFlags.NonPublic);
		if (formRestoreBounds == null)
		{
			formRestoreBounds = typeof(Form).GetField("_restoreBounds", BindingFlags.Instance | BindingFlags.NonPublic);
		}
		formStateEx = typeof(Form).GetField("formStateEx", BindingFlags.Instance | BindingFlags.NonPublic);
		if (formStateEx == null)
		{
			formStateEx = typeof(Form).GetField("_formStateEx", BindingFlags.Instance | BindingFlags.NonPublic);
		}
		formcAdd = typeof(FormCollection).GetMethod("Add", BindingFlags.Instance | BindingFlags.NonPublic);

		FieldInfo sectionField = typeof(Form).GetField("FormStateExWindowBoundsHeightIsClientSize", BindingFlags.Static | BindingFlags.NonPublic);
		if (sectionField == null)
		{
			sectionField = typeof(Form).GetField("s_formStateExWindowBoundsHeightIsClientSize", BindingFlags.Static | BindingFlags.NonPublic);
		}
		formStateExWindowBoundsHeightIsClientSize = (BitVector32.Section)sectionField.GetValue(null);
		sectionField = typeof(Form).GetField("FormStateExWindowBoundsWidthIsClientSize", BindingFlags.Static | BindingFlags.NonPublic);
		if (sectionField == null)
		{
			sectionField = typeof(Form).GetField("s_formStateExWindowBoundsWidthIsClientSize", BindingFlags.Static | BindingFlags.NonPublic);
		}
		formStateExWindowBoundsWidthIsClientSize = (BitVector32.Section)sectionField.GetValue(null);
	}

	/// <summary>
	/// True only when all six instance fields were found; SetBoundsCore, SetClientSizeCore and
	/// OnVisibleChanged fall back to plain Form behaviour otherwise, and formcAdd is not part of
	/// the test.
	/// </summary>
	static bool ExtResEnabled
	{
		get
		{
			return wfClientWidth != null && wfClientHeight != null
				&& formRestoredWindowBounds != null && formRestoredWindowBoundsSpecified != null
				&& formRestoreBounds != null
				&& formStateEx != null;
		}
	}

	#endregion

	#region constructor

	/// <summary>
	/// The DPI metrics are created and applied before the caption parts are built; the
	/// IsCustomFrame setter then finds the form not shown and only detaches the redraw manager, and
	/// UpdateStyle(true) takes the background from the theme.
	/// </summary>
	public RibbonForm()
	{
		_dpiMetrics = new DpiMetrics(this);
		CornerMasks.TrySetMode(true, false);
		_dpiMetrics.ApplyDpi(GetDeviceDpi(), false);
		_captionIcon = new ActivatedTrialLicense(this);
		_captionButton_Help = new FormButton(this, FormButtonStyle.Help);
		_captionButton_Minimize = new FormButton(this, FormButtonStyle.Minimize);
		_captionButton_Maximize = new FormButton(this, FormButtonStyle.Maximize);
		_captionButton_Close = new FormButton(this, FormButtonStyle.Close);
		_mdiChildIcon = new MdiChildIcon(this);
		_captionButton_MinimizeChild = new ExpiredLicense(this, FormButtonStyle.MinimizeChild);
		_captionButton_RestoreChild = new ExpiredLicense(this, FormButtonStyle.RestoreChild);
		_captionButton_CloseChild = new ExpiredLicense(this, FormButtonStyle.CloseChild);
		_captionText = new FormTitle2(this);

		base.SizeGripStyle = SizeGripStyle.Hide;
		_redrawManager = new RedrawManager(this);
		IsCustomFrame = true;

		// Only when a handle already exists before the form has been shown is the first show
		// marked pending.
		if (!IsShown && this.IsHandleCreated)
		{
			IsFirstShowPending = true;
		}

		this.UpdateStyle(true);
	}

	#endregion

	#region protected methods

	/// <summary>
	/// The timer field is cleared before the timer is disposed, and the redraw manager is detached
	/// before base disposal but released only afterwards.
	/// </summary>
	protected override void Dispose(bool disposing)
	{
		if (_animateTimer != null)
		{
			System.Windows.Forms.Timer timer = _animateTimer;
			_animateTimer = null;

			timer.Dispose();
		}

		if (_redrawManager != null)
		{
			_redrawManager.Detach();
		}

		_activeMDIChild = null;
		base.Dispose(disposing);

		// The style and caption buttons are owned by the form and disposed only on explicit
		// disposal, not from the finalizer path.
		if (disposing)
		{
			ResetRibbonStyle();

			if (_redrawManager != null)
			{
				_redrawManager.Release();
				_redrawManager = null;
			}

			MinimizeButton?.Dispose();
			MaximizeButton?.Dispose();
			HelpButton?.Dispose();
			CloseButton?.Dispose();
			MinimizeChildButton?.Dispose();
			RestoreChildButton?.Dispose();
			CloseChildButton?.Dispose();
		}
	}

	#endregion

	#region IProductLicensing

	/// <summary>
	/// These four members post the Help, Minimize, Maximize and Close system commands through
	/// SetButtonStyleForce, so the window reacts after the current message returns.
	/// </summary>
	void IProductLicensing.BeginUpdate2()
	{
		this.SetButtonStyleForce(FormButtonStyle.Help);
	}

	void IProductLicensing.EndUpdate2()
	{
		this.SetButtonStyleForce(FormButtonStyle.Minimize);
	}

	void IProductLicensing.Invalidate2()
	{
		this.SetButtonStyleForce(FormButtonStyle.Maximize);
	}

	void IProductLicensing.RefreshLayout()
	{
		this.SetButtonStyleForce(FormButtonStyle.Close);
	}

	/// <summary>
	/// Re-measures the frame only for a shown form that is not being disposed; otherwise the next
	/// visible change picks up the pending layout.
	/// </summary>
	void IProductLicensing.Show()
	{
		if (IsShown && !this.Disposing)
		{
			AdjustFormSize();
			OnMeasureRibbon();
		}
	}

	/// <summary>
	/// These three members forward to the MDI child caption buttons, which act only while
	/// IsMdiChildCaptionShown holds.
	/// </summary>
	void IProductLicensing.Hide()
	{
		CaptionButtonMinimizeChild_MouseClick();
	}

	void IProductLicensing.Focus2()
	{
		CaptionButtonRestoreChild_MouseClick();
	}

	void IProductLicensing.Activate()
	{
		CaptionButtonCloseChild_MouseClick();
	}

	/// <summary>
	/// Also suppresses activation tracking, so GetWindowStyle stops overwriting IsWindowActive from
	/// the window's active status while the highlight is held.
	/// </summary>
	void IProductLicensing.SetHighlight(bool value)
	{
		_keepActive = value;
		IsActivationSuppressed = value;
	}

	/// <summary>
	/// The origin is shifted by the left and top frame thickness before the caption buttons draw;
	/// the MDI child buttons are drawn only while the child caption is shown.
	/// </summary>
	void IProductLicensing.DrawContent(Graphics g, int x, int y)
	{
		x += _frameSide;
		y += _frameTop;

		HelpButton.DrawButton(g, x, y);
		MinimizeButton.DrawButton(g, x, y);
		MaximizeButton.DrawButton(g, x, y);
		CloseButton.DrawButton(g, x, y);

		if (IsMdiChildCaptionShown)
		{
			MinimizeChildButton.DrawButton(g, x, y);
			RestoreChildButton.DrawButton(g, x, y);
			CloseChildButton.DrawButton(g, x, y);
		}
	}

	// The form's size grip follows its SizeGripStyle (kept Hide by this form: the status bar's XStatusBar draws the
	// grip): Auto leaves the grip to the status bar, Show draws it at the system's scroll bar height.
	bool IProductLicensing.SizeGripStyleFromParent
	{
		// The constructor sets the base style to Hide and the public SizeGripStyle setter discards
		// values, so inside this class these three grip properties report false.
		get { return base.SizeGripStyle == SizeGripStyle.Auto; }
	}

	bool IProductLicensing.SizeGripVisible
	{
		get { return base.SizeGripStyle == SizeGripStyle.Show; }
	}

	bool IProductLicensing.SizeGripAutoSize
	{
		get { return base.SizeGripStyle == SizeGripStyle.Auto; }
	}

	int IProductLicensing.SizeGripHeight
	{
		get { return SystemInformation.HorizontalScrollBarHeight; }
	}

	void IProductLicensing.UpdateSizeGrip()
	{
		Invalidate();
	}

	bool IProductLicensing.IsPressed2
	{
		get { return HasFrame; }
	}

	bool IProductLicensing.IsEnabledState
	{
		get { return ShowsSystemButtons; }
	}

	bool IProductLicensing.IsDisabled
	{
		get { return IsCustomFrame; }
	}

	int IProductLicensing.Level
	{
		get { return _dpiMetrics.GlyphSize; }
	}

	/// <summary>
	/// With a handle, the flag read from WS_EX_LAYOUTRTL by GetWindowStyle is used; before that,
	/// both RightToLeftLayout and RightToLeft.Yes are required.
	/// </summary>
	bool IProductLicensing.Rtl
	{
		get
		{
			if (this.IsHandleCreated)
			{
				return IsRtlLayout;
			}
			return RightToLeftLayout && this.RightToLeft == RightToLeft.Yes;
		}
	}

	/// <summary>
	/// With auto-sizing off, AdjustFormSize keeps the window bounds and lets the client size absorb
	/// frame changes.
	/// </summary>
	void IProductLicensing.Collapse()
	{
		IsAutoSizing = false;
	}

	/// <summary>
	/// The pending layout is run by PerformLayout at the end of the next WM_WINDOWPOSCHANGED;
	/// Toggle also calls Update to paint invalid areas at once.
	/// </summary>
	void IProductLicensing.Expand()
	{
		IsPendingLayout = true;
	}

	void IProductLicensing.Toggle()
	{
		IsPendingLayout = true;
		this.Update();
	}

	bool IProductLicensing.IsHovered
	{
		get { return this.IsMdiChild; }
	}

	#endregion

	#region dpi

	/// <summary>
	/// Glyphs are rescaled from the old to the new DPI before the metrics change, then the frame
	/// thickness is recomputed for the new DPI.
	/// </summary>
	protected override void OnDpiChanged(DpiChangedEventArgs e)
	{
		base.OnDpiChanged(e);
		RibbonStyle.RescaleGlyphs(e.DeviceDpiOld, e.DeviceDpiNew, this);
		_dpiMetrics.ApplyDpi(e.DeviceDpiNew, false);
		AdjustFormStyle(false);
	}

	/// <summary>
	/// Virtual so a subclass can supply the DPI used by the constructor and by ThemeChanged.
	/// </summary>
	protected virtual int GetDeviceDpi()
	{
		return DeviceDpi;
	}

	/// <summary>
	/// Each side is converted on its own through Control's logical-to-device scaling.
	/// </summary>
	public C1.Framework.Thickness LogicalToDeviceUnits(int left, int top, int right, int bottom)
	{
		return new C1.Framework.Thickness(base.LogicalToDeviceUnits(left), base.LogicalToDeviceUnits(top), base.LogicalToDeviceUnits(right), base.LogicalToDeviceUnits(bottom));
	}

	public C1.Framework.Thickness LogicalToDeviceThickness(C1.Framework.Thickness value)
	{
		return LogicalToDeviceUnits(value.Left, value.Top, value.Right, value.Bottom);
	}

	/// <summary>
	/// The explicit ISupportDpi members expose Control's protected scaling helpers to style code
	/// that holds the form through that interface.
	/// </summary>
	int C1.Win.Ribbon.ISupportDpi.LogicalToDeviceUnits(int value)
	{
		return base.LogicalToDeviceUnits(value);
	}

	Size C1.Win.Ribbon.ISupportDpi.LogicalToDeviceUnits(Size value)
	{
		return base.LogicalToDeviceUnits(value);
	}

	void C1.Win.Ribbon.ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap logicalBitmap)
	{
		base.ScaleBitmapLogicalToDevice(ref logicalBitmap);
	}

	#endregion

	#region public properties

	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public RibbonControl2 Ribbon
	{
		// Null when no host is attached or the host is not a RibbonControl2.
		get { return _ribbonHost as RibbonControl2; }
	}

	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public StatusBarControl StatusBar
	{
		get { return _statusBarHost as StatusBarControl; }
	}

	[C1Category("Appearance")]
	[C1Description("C1RibbonForm.CaptionFont", "The Font that is used to display text in the title bar of the C1RibbonForm.")]
	[DefaultValue(null), Localizable(true)]
	public Font CaptionFont
	{
		get { return _fontCaption; }
		// A new font repaints this frame, calls ReleaseCapture on the ribbon host, and repaints
		// the frames of MDI children that are RibbonForms.
		set
		{
			if (_fontCaption != value)
			{
				_fontCaption = value;
				InvalidateNC();

				if (_ribbonHost != null)
				{
					_ribbonHost.ReleaseCapture();
				}

				if (_mdiClient != null)
				{
					foreach (Form child in this.MdiChildren)
					{
						RibbonForm cf = child as RibbonForm;
						if (cf != null) cf.InvalidateNC();
					}
				}
			}
		}
	}

	[Browsable(false), DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonThemeStyle RibbonStyle
	{
		// Created lazily with the current theme colour and lightness; the StyleChanged handler is
		// added after EndUpdate, so building the default style does not trigger UpdateStyle.
		get
		{
			if (_ribbonStyleCore == null)
			{
				_ribbonStyleCore = new RibbonThemeStyle();
				_ribbonStyleCore.BeginUpdate();
				_ribbonStyleCore.ApplyDefaults(RibbonThemeStyle.CurrentColor, RibbonThemeStyle.CurrentLightness);
				_ribbonStyleCore.RescaleGlyphs(this.DeviceDpi, this.DeviceDpi, this);
				_ribbonStyleCore.EndUpdate();
				_ribbonStyleCore.StyleChanged += new EventHandler(RibbonStyleCore_StyleChanged);
			}

			return _ribbonStyleCore;
		}
		// The replaced style is unsubscribed and disposed by ResetRibbonStyle, so the form takes
		// ownership of assigned styles; assigning null makes the next get build a default one.
		set
		{
			if (_ribbonStyleCore != value)
			{
				ResetRibbonStyle();
				_ribbonStyleCore = value;

				if (value != null)
				{
					_ribbonStyleCore.StyleChanged += new EventHandler(RibbonStyleCore_StyleChanged);
				}

				// Called directly so the new style's background and frame apply at once rather
				// than waiting for a StyleChanged event.
				RibbonStyleCore_StyleChanged(this, EventArgs.Empty);
			}
		}
	}

	void RibbonStyleCore_StyleChanged(object sender, EventArgs e)
	{
		UpdateStyle(false);
	}

	[C1Category("Appearance")]
	[C1Description("C1RibbonForm.BackgroundColor", "The background color for the C1RibbonForm.")]
	public Color BackgroundColor
	{
		get
		{
			return base.BackColor;
		}
		// Only a real change marks the colour as user-set, which stops UpdateStyle from replacing
		// it with the theme colour.
		set
		{
			if (base.BackColor != value)
			{
				base.BackColor = value;
				IsBackColorSet = true;
			}
		}
	}

	protected bool ShouldSerializeBackgroundColor()
	{
		return IsBackColorSet;
	}

	/// <summary>
	/// Restores the theme's FormBackground colour, made opaque because Form rejects transparent
	/// back colours.
	/// </summary>
	protected void ResetBackgroundColor()
	{
		base.BackColor = DisplayHelpers.MakeOpaque(RibbonStyle.ColorSet[StyleColor.FormBackground]);
		IsBackColorSet = false;
	}

	// hide
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Color BackColor
	{
		get
		{
			return base.BackColor;
		}
		set
		{
			// Unlike BackgroundColor, every assignment here marks the colour as user-set, even
			// when it repeats the current value.
			base.BackColor = value;
			IsBackColorSet = true;
		}
	}

	[DefaultValue(FormBorderStyle.Sizable)]
	public new FormBorderStyle FormBorderStyle
	{
		get
		{
			return base.FormBorderStyle;
		}
		// Fixed3D is stored as FixedSingle; OnStyleChanged applies the same mapping when the style
		// is changed another way.
		set
		{
			if (value == FormBorderStyle.Fixed3D)
				value = FormBorderStyle.FixedSingle;

			base.FormBorderStyle = value;
		}
	}

	[C1Category("Appearance")]
	[C1Description("C1RibbonForm.MdiBorder", "The size of the border, if this form is a mdi child form.")]
	[DefaultValue(4)]
	public int MdiChildBorder
	{
		get { return this._mdiChildBorder; }
		// Re-measures the frame; GetMdiChildBorderWidth clamps the value, so 0 or a negative
		// number draws a 1-pixel border.
		set
		{
			if (_mdiChildBorder != value)
			{
				_mdiChildBorder = value;
				OnMeasureRibbon();
			}
		}
	}

	#endregion

	#region internal properties

	/// <summary>
	/// True while the active child is maximized and merged, and either the form's own empty strip
	/// is MainMenuStrip or no visible main menu exists; an application menu that is visible keeps
	/// the child caption off.
	/// </summary>
	internal bool IsMdiChildCaptionShown
	{
		get
		{
			return
				_activeMDIChild != null &&
				IsMdiChildRibbonActive &&
				this.ActiveMdiChild != null &&
				(this._menuStrip != null && this._menuStrip == this.MainMenuStrip ||
				this.MainMenuStrip == null || !this.MainMenuStrip.Visible);
		}
	}

	internal bool IsCustomFrame
	{
		get
		{
			return HasFlag(bfCustomFrame);
		}
		// Acts only when the flag really changes and the form has a frame; the client size is
		// captured first so an auto-sizing form can keep it after the frame is recomputed.
		set
		{
			Size prevsize = this.ClientSize;

			if (SetFlag(bfCustomFrame, value) && HasFrame)
			{
				if (IsShown)
				{
					if (_windowState == FormWindowState.Normal)
					{
						AdjustFormStyle(false);
						if (IsAutoSizing) this.ClientSize = prevsize;
					}

					if (this.IsHandleCreated)
					{
						bool bmdiParent = false;
						List<Form> lstmdiChildren = new List<Form>();

						// A merged maximized child is maximized again, or each minimized child is
						// minimized again through ShowWindow, so they are placed against the
						// changed frame.
						if (_activeMDIChild != null && !_activeMDIChild.IsDisposed)
						{
							if (IsMdiChildRibbonActive) bmdiParent = true;
							else
							{
								foreach (Form child in this.MdiChildren)
								{
									if (child != null && !child.IsDisposed && DisplayHelpers.IsMinimized(child))
										lstmdiChildren.Add(child);
								}
							}
						}

						if (_activeMDIChild != null && !_activeMDIChild.IsDisposed)
						{
							if (bmdiParent)
								Win32.ShowWindow(_activeMDIChild.Handle, SW_MAXIMIZE);
							else if (lstmdiChildren.Count > 0)
							{
								for (int i = 0; i < lstmdiChildren.Count; i++)
								{
									Form child = lstmdiChildren[i];
									if (child != null && !child.IsDisposed)
										Win32.ShowWindow(child.Handle, SW_MINIMIZE);
								}
							}
						}
					}
				}

				UpdateRedrawState();
			}
		}
	}

	/// <summary>
	/// Picks the active or inactive border colour from the current style.
	/// </summary>
	internal Color GetStyleColor(bool active)
	{
		return RibbonStyle.ColorSet[(active) ? StyleColor.FormBorderActive : StyleColor.FormBorder];
	}

	/// <summary>
	/// When all conditions hold but the manager is not yet attached, only AttachPending is set; the
	/// attach itself happens in OnVisibleChanged, OnGoWMNCPAINT or the animation timer tick.
	/// </summary>
	private void UpdateRedrawState()
	{
		if (IsCustomFrame && !DesignMode && TopLevel && _windowState == FormWindowState.Normal && IsShown && HasFrame)
		{
			if (!_redrawManager.IsAttached)
			{
				_redrawManager.AttachPending = true;
				return;
			}

			_redrawManager.SetActive(IsWindowActive);
			Invalidate(true);
			return;
		}

		_redrawManager.Detach();
	}

	/// <summary>
	/// False for borderless forms and for maximized MDI children, whose caption is shown in the
	/// parent's frame instead.
	/// </summary>
	internal bool HasFrame
	{
		get
		{
			return _borderStyle != FormBorderStyle.None && (_windowState != FormWindowState.Maximized || !this.IsMdiChild);
		}
	}

	/// <summary>
	/// True for the two sizable border styles; NCHITTEST offers resize edges only for them, and
	/// AdjustFormStyle uses it for the maximized glass correction.
	/// </summary>
	internal bool HasFixedBorder
	{
		get
		{
			return _borderStyle == FormBorderStyle.Sizable || _borderStyle == FormBorderStyle.SizableToolWindow;
		}
	}

	internal bool HasRibbon
	{
		get
		{
			return _ribbonHost != null && _ribbonHost.Visible;
		}
	}

	/// <summary>
	/// A visible but disabled ribbon on a form that is not minimized; the form then draws and
	/// hit-tests its own caption buttons over the ribbon.
	/// </summary>
	internal bool IsRibbonDisabled
	{
		get
		{
			return HasRibbon && !_ribbonHost.Enabled && !(_windowState == FormWindowState.Minimized);
		}
	}

	internal bool HasStatusBar
	{
		get
		{
			return _statusBarHost != null && _statusBarHost.Visible;
		}
	}

	internal bool ShowsSystemButtons
	{
		get
		{
			// An MDI child without a ribbon shows the system buttons only while it is its parent's
			// active child.
			return HasFrame && this.ControlBox && (HasRibbon || !this.IsMdiChild || this.MdiParent.ActiveMdiChild == this);
		}
	}

	internal bool ShowsCaptionBar
	{
		get
		{
			// The form paints its own caption bar when there is no visible ribbon, or when
			// minimized, where the ribbon is not shown.
			return HasFrame && (!HasRibbon || CurrentWindowState == FormWindowState.Minimized);
		}
	}

	internal Font EffectiveCaptionFont
	{
		get
		{
			Font res = _fontCaption;
			if (res == null)
			{
				res = RibbonStyle.FontSet[StyleFont.FormTitle].GetFont(SystemFonts.CaptionFont);
			}
			return res;
		}
	}

	internal FormWindowState CurrentWindowState
	{
		get
		{
			return _windowState;
		}
	}

	internal Image SmallIconImage
	{
		get
		{
			return _iconSmall;
		}
	}

	internal Image IconBitmap
	{
		get
		{
			return _iconLarge;
		}
	}

	internal FormButtonStyle HoveredButton
	{
		get
		{
			return _buttonHover;
		}
		// The first hover starts non-client leave tracking so WM_NCMOUSELEAVE can clear the
		// highlight; tracking is not started while a button is captured or before a handle exists.
		set
		{
			_buttonHover = value;

			if (!IsTrackingMouse && _buttonCapture == FormButtonStyle.None && IsHandleCreated)
			{
				Win32.TRACKMOUSEEVENT evt = Win32.TRACKMOUSEEVENT.CreateInitialized();
				evt.dwFlags = TME_LEAVE | TME_NONCLIENT;
				evt.hwndTrack = this.Handle;
				Win32.TrackMouseEvent(ref evt);
				IsTrackingMouse = true;
			}
		}
	}

	internal FormButtonStyle PressedButton
	{
		get
		{
			return _buttonCapture;
		}
	}

	internal ActivatedTrialLicense IconPainter
	{
		get
		{
			return _captionIcon;
		}
	}

	internal MdiChildIcon SystemMenuButton
	{
		get
		{
			return _mdiChildIcon;
		}
	}

	internal new FormButton HelpButton
	{
		get
		{
			return _captionButton_Help;
		}
	}

	internal FormButton MinimizeButton
	{
		get
		{
			return _captionButton_Minimize;
		}
	}

	internal FormButton MaximizeButton
	{
		get
		{
			return _captionButton_Maximize;
		}
	}

	internal FormButton CloseButton
	{
		get
		{
			return _captionButton_Close;
		}
	}

	internal ExpiredLicense MinimizeChildButton
	{
		get
		{
			return _captionButton_MinimizeChild;
		}
	}

	internal ExpiredLicense RestoreChildButton
	{
		get
		{
			return _captionButton_RestoreChild;
		}
	}

	internal ExpiredLicense CloseChildButton
	{
		get
		{
			return _captionButton_CloseChild;
		}
	}

	internal FormTitle2 CaptionText
	{
		get
		{
			return _captionText;
		}
	}

	internal bool AllowsClose
	{
		get
		{
			// Reads CS_NOCLOSE from the live window class when a handle exists, otherwise from the
			// class style that CreateParams would register.
			if (IsHandleCreated)
			{
				if ((Win32.GetClassLong(Handle, GCL_STYLE) & CS_NOCLOSE) == CS_NOCLOSE)
					return false;
			}
			else
			{
				if ((CreateParams.ClassStyle & CS_NOCLOSE) == CS_NOCLOSE)
					return false;
			}

			return true;
		}
	}

	#endregion

	#region forbidden methods

	/// <summary>
	/// These overrides keep the base getters and discard assigned values, so scrolling, padding and
	/// the size grip stay at the base defaults.
	/// </summary>
	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override bool AutoScroll
	{
		get { return base.AutoScroll; }
		set { }
	}

	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new Size AutoScrollMargin
	{
		get { return base.AutoScrollMargin; }
		set { }
	}

	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new Size AutoScrollMinSize
	{
		get { return base.AutoScrollMinSize; }
		set { }
	}

	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Point AutoScrollOffset
	{
		get { return base.AutoScrollOffset; }
		set { }
	}

	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new Point AutoScrollPosition
	{
		get { return base.AutoScrollPosition; }
		set { }
	}

	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new Padding Padding
	{
		get { return base.Padding; }
		set { }
	}

	[Browsable(false), EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new SizeGripStyle SizeGripStyle
	{
		get { return base.SizeGripStyle; }
		set { }
	}

	#endregion

	#region public methods

	/// <summary>
	/// Updates the form's own style, then walks the whole control tree and updates every
	/// RibbonControl2 and StatusBarControl found at any depth.
	/// </summary>
	public void UpdateChildStyles(ThemeColor themeColor, ThemeLightness themeLightness)
	{
		RibbonStyle.Update(themeColor, themeLightness);
		foreach (Control ctrl in Controls)
		{
			UpdateChildStyles(ctrl, themeColor, themeLightness);
		}
	}

	void UpdateChildStyles(Control parent, ThemeColor themeColor, ThemeLightness themeLightness)
	{
		RibbonControl2 rb = parent as RibbonControl2;
		if (rb != null)
		{
			rb.RibbonStyle.Update(themeColor, themeLightness);
		}

		StatusBarControl sb = parent as StatusBarControl;
		if (sb != null)
		{
			sb.RibbonStyle.Update(themeColor, themeLightness);
		}

		foreach (Control ctrl in parent.Controls)
		{
			UpdateChildStyles(ctrl, themeColor, themeLightness);
		}
	}

	/// <summary>
	/// Nested calls only bump the counter; the first call sends WM_SETREDRAW false when a handle
	/// exists. Example: Suspend, Suspend, Resume leaves the count at 1 with painting still off.
	/// </summary>
	public void SuspendPainting()
	{
		if (this._paintingSuspended > 0)
		{
			this._paintingSuspended++;
			return;
		}

		this._paintingSuspended = 1;

		if (this.IsHandleCreated)
		{
			Win32.SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
		}
	}

	/// <summary>
	/// The last matching call sends WM_SETREDRAW true and invalidates the whole form including
	/// children; a call with the count already 0 does nothing.
	/// </summary>
	public void ResumePainting()
	{
		if (this._paintingSuspended > 1)
		{
			this._paintingSuspended--;
			return;
		}

		if (this._paintingSuspended != 0)
		{
			this._paintingSuspended = 0;

			if (this.IsHandleCreated)
			{
				Win32.SendMessage(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
				Invalidate(true);
			}
		}
	}

	#endregion

	#region state flags

	internal bool IsBackColorSet
	{
		get { return HasFlag(bfBackColorSet); }
		set { SetFlag(bfBackColorSet, value); }
	}

	internal bool IsWindowActive
	{
		get { return HasFlag(bfWindowActive); }
		set { SetFlag(bfWindowActive, value); }
	}

	internal bool ShowsKeyTips
	{
		get
		{
			return this.IsWindowActive || DesignMode;
		}
	}

	internal bool IsActivationSuppressed
	{
		get { return HasFlag(bfActivationSuppressed); }
		set { SetFlag(bfActivationSuppressed, value); }
	}

	internal bool IsMdiChildRibbonActive
	{
		get { return HasFlag(bfMdiChildRibbonActive); }
		set { SetFlag(bfMdiChildRibbonActive, value); }
	}

	internal bool IsUpdatingRegion
	{
		get { return HasFlag(bfUpdatingRegion); }
		set { SetFlag(bfUpdatingRegion, value); }
	}

	internal bool IsTitleDirty
	{
		get { return HasFlag(bfTitleDirty); }
		set { SetFlag(bfTitleDirty, value); }
	}

	internal bool IsLayoutPending
	{
		get { return HasFlag(bfLayoutPending); }
		set { SetFlag(bfLayoutPending, value); }
	}

	internal bool IsSettingBounds
	{
		get { return HasFlag(bfSettingBounds); }
		set { SetFlag(bfSettingBounds, value); }
	}

	internal bool IsFrameLocked
	{
		get { return HasFlag(bfFrameLocked); }
		set { SetFlag(bfFrameLocked, value); }
	}

	internal bool IsLayoutUpdating
	{
		get { return HasFlag(bfLayoutUpdating); }
		set { SetFlag(bfLayoutUpdating, value); }
	}

	internal bool IsShown
	{
		get { return HasFlag(bfShown); }
		set { SetFlag(bfShown, value); }
	}

	internal bool IsAutoSizing
	{
		get { return HasFlag(bfAutoSizing); }
		set { SetFlag(bfAutoSizing, value); }
	}

	internal bool HasCustomRegion
	{
		get { return HasFlag(bfCustomRegion); }
		set { SetFlag(bfCustomRegion, value); }
	}

	internal bool FormHelper
	{
		get { return HasFlag(bfSquareRegion); }
		set { SetFlag(bfSquareRegion, value); }
	}

	internal bool IsFrameUpdatePending
	{
		get { return HasFlag(bfFrameUpdatePending); }
		set { SetFlag(bfFrameUpdatePending, value); }
	}

	internal bool IsPendingLayout
	{
		get { return HasFlag(bfPendingLayout); }
		set { SetFlag(bfPendingLayout, value); }
	}

	internal bool IsFirstShowPending
	{
		get { return HasFlag(bfFirstShowPending); }
		set { SetFlag(bfFirstShowPending, value); }
	}

	internal bool IsRtlLayout
	{
		get { return HasFlag(bfRtlLayout); }
		set { SetFlag(bfRtlLayout, value); }
	}

	internal bool IsTrackingMouse
	{
		get { return HasFlag(bfTrackingMouse); }
		set { SetFlag(bfTrackingMouse, value); }
	}

	internal bool HasPendingBounds
	{
		get { return HasFlag(bfPendingBounds); }
		set { SetFlag(bfPendingBounds, value); }
	}

	internal bool HasVisibilityChange
	{
		get { return HasFlag(bfVisibilityChange); }
		set { SetFlag(bfVisibilityChange, value); }
	}

	internal bool IsMinimizedState
	{
		get { return HasFlag(bfMinimizedState); }
		set { SetFlag(bfMinimizedState, value); }
	}

	internal bool IsPendingVisible
	{
		get { return HasFlag(bfPendingVisible); }
		set { SetFlag(bfPendingVisible, value); }
	}

	internal bool IsFrameResizePending
	{
		get { return HasFlag(bfFrameResizePending); }
		set { SetFlag(bfFrameResizePending, value); }
	}

	internal bool HasFlag(uint flag)
	{
		// True only when every bit of the mask is set.
		return (_flags & flag) == flag;
	}

	/// <summary>
	/// Returns true only when the stored bits change. Example: with _flags 0x2, SetFlag(0x2, true)
	/// returns false and SetFlag(0x2, false) clears it and returns true; IsCustomFrame and the
	/// animation tick rely on this result.
	/// </summary>
	internal bool SetFlag(uint flag, bool value)
	{
		if (value)
		{
			if ((_flags & flag) != flag)
			{
				_flags |= flag;
				return true;
			}
		}
		else if ((_flags & flag) != 0)
		{
			_flags &= ~flag;
			return true;
		}
		return false;
	}

	#endregion

	#region ribbon and status bar

	internal void DeactivateRibbon()
	{
		// Raises Deactivate first, then turns the ribbon inactive unless minimized or held active
		// by SetHighlight.
		OnDeactivate(EventArgs.Empty);
		if (HasRibbon && _windowState != FormWindowState.Minimized && !_keepActive)
		{
			_ribbonHost.SetActive(false);
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void AttachRibbon(RibbonControl2 ribbon)
	{
		// A second ribbon is ignored while one is attached; the icon is passed only when system
		// buttons are shown, and a merged maximized MDI child is handed to the ribbon as its host
		// form.
		if (_ribbonHost == null)
		{
			_ribbonHost = ribbon;
			UpdateMdiMenuStrip(false);
			Image icon = ShowsSystemButtons ? _iconSmall : null;
			_ribbonHost.Attach(this, IsWindowActive, CurrentWindowState, _borderStyle, icon, CaptionText.Title,
				HelpButton.IsVisible, MinimizeButton.IsVisible, MinimizeButton.IsEnabled,
				MaximizeButton.IsVisible, MaximizeButton.IsEnabled, CloseButton.IsVisible, CloseButton.IsEnabled);
			if (_activeMDIChild != null && IsMdiChildRibbonActive)
			{
				_ribbonHost.SetHostForm(_activeMDIChild);
			}
			// The cached window state is refreshed before the frame is recomputed and the window
			// told its frame changed.
			_beginDirtyStyle();
			AdjustFormSize();
			OnMeasureRibbon();
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void DetachRibbon(RibbonControl2 ribbon)
	{
		// Only the ribbon currently attached is detached; other ribbons are ignored.
		if (_ribbonHost == ribbon)
		{
			_ribbonHost.Detach();
			_ribbonHost = null;
			UpdateMdiMenuStrip(false);
			_beginDirtyStyle();
			AdjustFormSize();
			OnMeasureRibbon();
		}
	}

	protected override void OnControlAdded(ControlEventArgs e)
	{
		base.OnControlAdded(e);
		bool changed = false;

		// The first added control that is, or holds, an IRibbonWindowHost becomes the ribbon host;
		// the same pattern picks the status bar host.
		if (_ribbonHost == null)
		{
			Control ctrl = e.Control;
			if (ctrl is IC1RibbonHolder)
			{
				ctrl = ((IC1RibbonHolder)ctrl).GetRibbonControl();
			}
			if (ctrl is IRibbonWindowHost)
			{
				_ribbonHost = (IRibbonWindowHost)ctrl;
				UpdateMdiMenuStrip(false);
				Image icon = ShowsSystemButtons ? _iconSmall : null;
				_ribbonHost.Attach(this, IsWindowActive, CurrentWindowState, _borderStyle, icon, CaptionText.Title,
					HelpButton.IsVisible, MinimizeButton.IsVisible, MinimizeButton.IsEnabled,
					MaximizeButton.IsVisible, MaximizeButton.IsEnabled, CloseButton.IsVisible, CloseButton.IsEnabled);
				if (_activeMDIChild != null && IsMdiChildRibbonActive)
				{
					_ribbonHost.SetHostForm(_activeMDIChild);
				}
				changed = true;
			}
		}

		if (_statusBarHost == null)
		{
			Control ctrl = e.Control;
			if (ctrl is IC1StatusBarHolder)
			{
				ctrl = ((IC1StatusBarHolder)ctrl).GetStatusBarControl();
			}
			if (ctrl is IRibbonLayoutItem)
			{
				_statusBarHost = (IRibbonLayoutItem)ctrl;
				UpdateMdiMenuStrip(false);
				_statusBarHost.AttachChild(this);
				changed = true;
			}
		}

		// The first MdiClient is watched so RibbonForm children added to it pick up the parent's
		// style.
		if (_mdiClient == null && e.Control is MdiClient)
		{
			_mdiClient = (MdiClient)e.Control;
			_mdiClient.ControlAdded += new ControlEventHandler(OnMdiClientControlAdded);
			UpdateMdiMenuStrip(false);
		}

		if (changed)
		{
			_beginDirtyStyle();
			AdjustFormSize();
			OnMeasureRibbon();
		}
	}

	protected override void OnControlRemoved(ControlEventArgs e)
	{
		base.OnControlRemoved(e);
		bool changed = false;
		ISite site = null;

		if (_ribbonHost != null)
		{
			Control ctrl = e.Control;
			if (ctrl is IC1RibbonHolder)
			{
				ctrl = ((IC1RibbonHolder)ctrl).GetRibbonControl();
			}
			// Compared as objects because the host is held through an interface and the control
			// may have been unwrapped from a holder.
			if ((object)ctrl == (object)_ribbonHost)
			{
				site = e.Control.Site;
				_ribbonHost.Detach();
				_ribbonHost = null;
				UpdateMdiMenuStrip(false);
				changed = true;
			}
		}

		if (_statusBarHost != null)
		{
			Control ctrl = e.Control;
			if (ctrl is IC1StatusBarHolder)
			{
				ctrl = ((IC1StatusBarHolder)ctrl).GetStatusBarControl();
			}
			if ((object)ctrl == (object)_statusBarHost)
			{
				site = e.Control.Site;
				_statusBarHost.DetachAll();
				_statusBarHost = null;
				UpdateMdiMenuStrip(false);
				changed = true;
			}
		}

		if (_mdiClient != null && e.Control == _mdiClient)
		{
			UpdateMdiMenuStrip(true);
			_mdiClient.ControlAdded -= new ControlEventHandler(OnMdiClientControlAdded);
			_mdiClient = null;
		}

		if (changed)
		{
			// While the designer is loading, the frame is not re-measured after removing a ribbon
			// or status bar.
			if (site != null && site.DesignMode)
			{
				IDesignerHost host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
				if (host != null && host.Loading)
				{
					return;
				}
			}
			_beginDirtyStyle();
			AdjustFormSize();
			OnMeasureRibbon();
		}
	}

	/// <summary>
	/// UpdateStyle(true) also replaces a user-set background on the added child with the theme
	/// colour.
	/// </summary>
	private void OnMdiClientControlAdded(object sender, ControlEventArgs e)
	{
		RibbonForm form = e.Control as RibbonForm;
		if (form != null)
		{
			form.UpdateStyle(true);
		}
	}

	/// <summary>
	/// An MDI container with a ribbon or status bar gets an empty MenuStrip as MainMenuStrip when
	/// none is set and not in design mode; with neither host, or on removal, the strip is unset and
	/// disposed.
	/// </summary>
	private void UpdateMdiMenuStrip(bool remove)
	{
		if (_mdiClient == null)
		{
			return;
		}

		if (remove || _ribbonHost == null && _statusBarHost == null)
		{
			if (_menuStrip != null)
			{
				if (this.MainMenuStrip == _menuStrip)
				{
					this.MainMenuStrip = null;
				}
				if (!_menuStrip.IsDisposed)
				{
					_menuStrip.Dispose();
				}
				_menuStrip = null;
			}
		}
		else if (!this.IsDisposed && this.MainMenuStrip == null && !DesignMode)
		{
			if (_menuStrip == null || _menuStrip.IsDisposed)
			{
				_menuStrip = new MenuStrip();
			}
			this.MainMenuStrip = _menuStrip;
		}
	}

	#endregion

	#region keyboard

	public override bool PreProcessMessage(ref Message m)
	{
		// A minimized form skips key-tip handling and uses only the base processing.
		if (_windowState == FormWindowState.Minimized)
		{
			return base.PreProcessMessage(ref m);
		}

		return PreProcessMessageImpl(ref m) || base.PreProcessMessage(ref m);
	}

	protected override bool ProcessKeyPreview(ref Message m)
	{
		if (_windowState == FormWindowState.Minimized)
		{
			return base.ProcessKeyPreview(ref m);
		}

		return PreProcessMessageImpl(ref m) || base.ProcessKeyPreview(ref m);
	}

	private bool PreProcessMessageImpl(ref Message m)
	{
		// Pressing any key other than Alt while Alt is held cancels a pending key-tip activation,
		// since Alt is then acting as a modifier.
		if (m.Msg == WM_KEYDOWN || m.Msg == WM_SYSKEYDOWN)
		{
			if ((int)(long)m.WParam != 0x12 && (Control.ModifierKeys & Keys.Alt) != 0) // !VK_MENU
			{
				IProductRegistration ribbonHost = _ribbonHost as IProductRegistration;
				if (ribbonHost != null)
				{
					ribbonHost.KeyTips.CancelPendingActivation();
				}
			}
		}
		else if (m.Msg == WM_KEYUP || m.Msg == WM_SYSKEYUP)
		{
			if (_ribbonHost == null || _ribbonHost.SupportsKeyTips)
			{
				IProductRegistration ribbonhost = _ribbonHost as IProductRegistration;
				// The key code is combined with the modifiers held right now, so it equals
				// Keys.Menu only when Alt is released with no other modifier reported.
				Keys keydata = ((Keys)(int)(long)m.WParam) | ModifierKeys;

				if (keydata == Keys.Menu)
				{
					bool eat = false;
					if (ribbonhost != null)
					{
						// In a Terminal Server session Alt is captured only when the ribbon asks
						// for it; the key-up is consumed only when the ribbon handled it.
						if (!SystemInformation.TerminalServerSession || ribbonhost.CaptureAltKeyInTerminalSession)
						{
							ribbonhost.KeyTips.HandleAltKeyUp();
							eat = true;
						}
					}

					StatusBarControl sb = _statusBarHost as StatusBarControl;
					if (sb != null)
					{
						sb.OnAltReleased();
					}
					return eat;
				}
				if (keydata == Keys.F10 && ribbonhost != null
					&& ribbonhost.CaptureF10Key)
				{
					ribbonhost.KeyTips.HandleAltKeyUp();
					return true;
				}
				if ((keydata & Keys.Alt) != 0 && ribbonhost != null)
				{
					ribbonhost.KeyTips.CancelPendingActivation();
				}
			}
		}

		return false;
	}

	/// <summary>
	/// Base processing runs first; only keys it did not handle reach key tips and ribbon or status
	/// bar shortcuts.
	/// </summary>
	protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
	{
		bool baseResult = base.ProcessCmdKey(ref msg, keyData);
		if (baseResult || _windowState == FormWindowState.Minimized)
		{
			return baseResult;
		}

		switch (keyData)
		{
		case Keys.Control | Keys.C:
		case Keys.Control | Keys.V:
		case Keys.Control | Keys.X:
		case Keys.Control | Keys.A:
		case Keys.Control | Keys.Z:
			// Clipboard and undo keys in a TextBox whose Tag is a C1.Framework.Element return
			// false, so the box handles them instead of a ribbon shortcut.
			IntPtr focus = Win32.GetFocus();
			if (focus != IntPtr.Zero)
			{
				TextBox tb = Control.FromHandle(focus) as TextBox;
				if (tb != null && tb.Tag is C1.Framework.Element)
					return false;
			}
			break;
		}

		RibbonControl2 ribbonHost1 = _ribbonHost as RibbonControl2;
		IProductRegistration registration = _ribbonHost as IProductRegistration;
		StatusBarControl sb = _statusBarHost as StatusBarControl;

		if (registration == null || registration.SupportsKeyTips)
		{
			// Alt going down as WM_SYSKEYDOWN starts key-tip handling and notifies the status bar,
			// returning whatever the ribbon reports.
			if (keyData == (Keys.Menu | Keys.Alt) && msg.Msg == WM_SYSKEYDOWN)
			{
				if (registration != null)
				{
					if (registration.CaptureAltKeyInTerminalSession || !SystemInformation.TerminalServerSession)
					{
						baseResult = registration.KeyTips.HandleAltKeyDown();
					}
				}

				if (sb != null)
				{
					sb.OnAltPressed();
				}
				return baseResult;
			}

			// F10 opens key tips only when neither the ribbon nor the status bar has an enabled
			// shortcut of its own.
			if (keyData == Keys.F10 && registration != null && registration.CaptureF10Key && msg.Msg == WM_SYSKEYDOWN)
			{
				if (registration == null || !ribbonHost1.HasEnabledShortcut())
				{
					if (sb == null || !sb.HasEnabledShortcut())
					{
						registration.KeyTips.HandleAltKeyDown();
						return true;
					}
				}
			}
		}

		// A ribbon shortcut is tried before a status bar shortcut; either success hides the
		// visible key-tip scopes.
		if (registration != null && ribbonHost1.ProcessShortcut(ref msg, keyData))
		{
			registration.KeyTips.HideScopes();
			return true;
		}

		if (sb != null && sb.ProcessShortcut(ref msg, keyData))
		{
			if (registration != null)
				registration.KeyTips.HideScopes();
			return true;
		}

		return false;
	}

	#endregion

	#region activation

	protected override void OnActivated(EventArgs e)
	{
		StatusBarControl sb = _statusBarHost as StatusBarControl;
		// Status bar key tips left open when Alt is no longer held are closed on activation.
		if (sb != null && sb.KeyTipsVisible && (Control.ModifierKeys & Keys.Alt) != Keys.Alt)
		{
			sb.OnAltReleased();
		}

		// While a ribbon drop-down is current, a top-level form neither repaints as active nor
		// raises Activated.
		if (RibbonDropDownForm.Current == null || !this.TopLevel)
		{
			if (_redrawManager.IsAttached)
			{
				_redrawManager.SetActive(true);

				if (this.IsHandleCreated)
				{
					// WM_NCPAINT is sent synchronously so the frame shows the active colours
					// before the client repaint.
					Win32.SendMessage(this.Handle, WM_NCPAINT, 0, 0);
				}
				Invalidate(true);
			}

			base.OnActivated(e);
		}
	}

	protected override void OnDeactivate(EventArgs e)
	{
		IProductRegistration ribbon = _ribbonHost as IProductRegistration;
		if (ribbon != null)
		{
			ribbon.KeyTips.CancelPendingActivation();
		}

		// While UpdateRegion is replacing the region or the form is held active, neither the frame
		// changes nor the Deactivate event is raised.
		if (!IsUpdatingRegion && !_keepActive)
		{
			if (_redrawManager.IsAttached)
			{
				_redrawManager.SetActive(false);

				if (IsHandleCreated)
				{
					Win32.SendMessage(this.Handle, WM_NCPAINT, 0, 0);
				}

				Invalidate(true);
			}

			base.OnDeactivate(e);
		}
	}

	#endregion

	#region mdi

	protected override void OnMdiChildActivate(EventArgs e)
	{
		base.OnMdiChildActivate(e);
		// The Resize subscription moves from the previous child to the new one only when the
		// active child actually changes.
		Form prev = this._activeMDIChild;
		bool wasRibbon = IsMdiChildRibbonActive;

		this._activeMDIChild = this.ActiveMdiChild;

		if (this._activeMDIChild != prev)
		{
			if (prev != null)
			{
				prev.Resize -= new EventHandler(OnMDIChildResize);
			}

			if (this._activeMDIChild != null)
			{
				this._activeMDIChild.Resize += new EventHandler(OnMDIChildResize);
			}
		}

		IsMdiChildRibbonActive = false;

		// A maximized child turns on the merged caption; a child that leaves that state turns off
		// a merge that was on before.
		if (this._activeMDIChild != null && DisplayHelpers.IsMaximized(this._activeMDIChild))
		{
			IsMdiChildRibbonActive = true;
			DoMDIRibbonSetup();

			// When the helper reports maximized while WindowState still reads Normal, the child is
			// minimized and maximized again through ShowWindow.
			if (this._activeMDIChild.WindowState == FormWindowState.Normal)
			{
				Win32.ShowWindow(this._activeMDIChild.Handle, SW_MINIMIZE);
				Win32.ShowWindow(this._activeMDIChild.Handle, SW_MAXIMIZE);
			}
		}
		else if (wasRibbon)
		{
			DoMDIRegularSetup();
		}
	}

	/// <summary>
	/// Setup runs only on transitions. Example: old false and now maximized runs DoMDIRibbonSetup;
	/// old true and now restored runs DoMDIRegularSetup; maximized to maximized does nothing.
	/// </summary>
	void OnMDIChildResize(object sender, EventArgs e)
	{
		bool old = IsMdiChildRibbonActive;
		IsMdiChildRibbonActive = false;

		if (this._activeMDIChild != null && DisplayHelpers.IsMaximized(this._activeMDIChild))
		{
			IsMdiChildRibbonActive = true;
			if (!old)
			{
				DoMDIRibbonSetup();
			}
		}
		else if (old)
		{
			DoMDIRegularSetup();
		}
	}

	private void DoMDIRibbonSetup()
	{
		// With a ribbon the child becomes the ribbon's host form; without one the frame is
		// recomputed, adding the MDI title height to the caption.
		if (_ribbonHost != null)
		{
			_ribbonHost.SetHostForm(this._activeMDIChild);
		}
		else
		{
			AdjustFormStyle(false);
			OnMeasureRibbon();
		}

		// The child's title and icon are copied into the caption, and the cached title lets later
		// WM_GETICON checks skip unchanged text.
		_captionCache = this._activeMDIChild.Text;
		CaptionText.ParentTitle = _captionCache;
		CaptionText.ShowParentTitle = true;
		IsTitleDirty = false;
		if (this._activeMDIChild.Icon != null)
		{
			this._iconLarge?.Dispose();
			SystemMenuButton.IconHandle = this._activeMDIChild.Icon.Handle;
			this._iconLarge = this._activeMDIChild.Icon.ToBitmap();
		}
		else
		{
			this._iconLarge?.Dispose();
			this._iconLarge = null;
		}

		// When the child's RightToLeftLayout differs from a maximized parent's, the parent is
		// restored and maximized again.
		if (_windowState == FormWindowState.Maximized
			&& this.IsHandleCreated
			&& _activeMDIChild.RightToLeftLayout != RightToLeftLayout)
		{
			Win32.ShowWindow(this.Handle, SW_SHOWNORMAL);
			Win32.ShowWindow(this.Handle, SW_MAXIMIZE);
		}
	}

	private void DoMDIRegularSetup()
	{
		if (_ribbonHost != null)
		{
			_ribbonHost.ResetState();
		}
		else
		{
			AdjustFormStyle(false);
		}

		// Clearing the large icon here also drops one set earlier through WM_SETICON wParam 1.
		this._iconLarge?.Dispose();
		this._iconLarge = null;
		CaptionText.ShowParentTitle = false;
		_captionCache = string.Empty;
		IsTitleDirty = false;
	}

	public new void LayoutMdi(MdiLayout value)
	{
		base.LayoutMdi(value);

		if (_mdiClient != null && _mdiClient.IsHandleCreated)
		{
			// After arranging, WM_SIZE is sent to the MdiClient so it recalculates its layout.
			Win32.SendMessage(_mdiClient.Handle, WM_SIZE, IntPtr.Zero, IntPtr.Zero);
		}
	}

	#endregion

	#region handle and visibility

	protected override void CreateHandle()
	{
		bool activatePending = false;
		RibbonHelpers.ResetIndent(19);
		// While the handle is created, ElementStyleCache points at this form, so OnGoWMMDIACTIVATE
		// records IsInitialized and swallows the message instead of processing it.
		lock (RibbonHelpers.SyncRoot)
		{
			RibbonHelpers.ResetPadding(19);
			if (!this.IsDisposed)
			{
				RibbonHelpers.ElementStyleCache = this;
				RibbonHelpers.IsInitialized = false;
				try
				{
					base.CreateHandle();
				}
				finally
				{
					activatePending = RibbonHelpers.IsInitialized;
					RibbonHelpers.ElementStyleCache = null;
				}
			}
		}
		RibbonHelpers.ResetMargin(19);

		if (this.IsHandleCreated)
		{
			if (IsPendingVisible)
			{
				IsPendingVisible = false;
				this.Visible = true;
			}
			// An MDI activation swallowed during creation is posted again once the handle exists.
			if (activatePending)
			{
				IntPtr handle = this.Handle;
				Win32.PostMessage(handle, WM_MDIACTIVATE, IntPtr.Zero, handle);
			}
		}
	}

	protected override void OnHandleCreated(EventArgs e)
	{
		_threadUI = System.Threading.SynchronizationContext.Current;
		// Disables window ghosting for the whole process on Windows XP or later before the base
		// handler runs.
		if (DisplayHelpers.IsWinXPOrLater)
		{
			Win32.DisableProcessWindowsGhosting();
		}

		base.OnHandleCreated(e);
		// Window styles and the region are read right after creation so the frame matches the new
		// handle.
		GetWindowStyle(Handle);
		UpdateRegion(false);
	}

	protected override void OnHandleDestroyed(EventArgs e)
	{
		_threadUI = null;
		base.OnHandleDestroyed(e);
	}

	protected override void OnShown(EventArgs e)
	{
		// UpdateRegion removes the region of a maximized form only after this flag is set by the
		// first Shown event.
		SetFlag(bfShownOnce, true);
		base.OnShown(e);

		if (WindowState == FormWindowState.Maximized)
		{
			UpdateRegion(false);
		}
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		if (this.IsDisposed)
			return;

		// IsShown follows Visible; HasVisibilityChange, once set, stays set here.
		bool vibv = this.Visible;

		IsShown = vibv;
		HasVisibilityChange |= vibv;

		if (vibv && HasFrame && IsLayoutPending)
		{
			if (!DesignMode)
			{
				// A form shown Normal is simply resized; one shown maximized or minimized instead
				// gets Form's private restore bounds corrected for the custom frame.
				if (_windowState == FormWindowState.Normal)
				{
					AdjustFormSize();
				}
				else if (ExtResEnabled)
				{
					AdjustFormStyle(true);

					// Example: restored side 0 and top 30 against normal values of 0 give offsets
					// 0 and 30, so the restore bounds grow 30 pixels in height, and the restored
					// window bounds too unless stored as client height.
					int widthOffset = _restoredFrameSide - _normalFrameSide;
					int heightOffset = _restoredFrameTop - _normalFrameTop;
					if (widthOffset != 0 || heightOffset != 0)
					{
						_normalFrameSide = _restoredFrameSide;
						_normalFrameTop = _restoredFrameTop;
						Rectangle r = (Rectangle)formRestoreBounds.GetValue(this);
						r.Width += widthOffset;
						r.Height += heightOffset;
						formRestoreBounds.SetValue(this, r);

						if (((BoundsSpecified)formRestoredWindowBoundsSpecified.GetValue(this) & BoundsSpecified.Size) != 0)
						{
							r = (Rectangle)formRestoredWindowBounds.GetValue(this);

							BitVector32 vec = (BitVector32)formStateEx.GetValue(this);
							if (vec[formStateExWindowBoundsWidthIsClientSize] == 0)
								r.Width += widthOffset;
							if (vec[formStateExWindowBoundsHeightIsClientSize] == 0)
								r.Height += heightOffset;

							formRestoredWindowBounds.SetValue(this, r);
						}
					}
				}
			}

			if (!this.IsMdiChild)
			{
				OnMeasureRibbon();
			}
			else
			{
				// An MDI child skips the measure when its RibbonForm parent has
				// bfSuppressChildFrame set.
				RibbonForm form = this.MdiParent as RibbonForm;
				if (form == null || !form.HasFlag(bfSuppressChildFrame))
					OnMeasureRibbon();
			}
		}

		base.OnVisibleChanged(e);
		_buttonHover = FormButtonStyle.None;

		if (vibv && IsFirstShowPending)
		{
			IsFirstShowPending = false;
		}

		// Attaches right away only if this call made the attach pending and no restore animation
		// is running, then reorders owned forms by Z-order.
		bool pending = _redrawManager.AttachPending;
		UpdateRedrawState();

		if (!pending && _redrawManager.AttachPending && !HasFlag(bfAnimating))
		{
			_redrawManager.Attach(IsWindowActive);
			DisplayHelpers.ReorderFormsByZOrder(OwnedForms);
		}
	}

	protected override void OnResize(EventArgs e)
	{
		// The redraw manager follows the new bounds and activation before base resize handling
		// runs.
		if (_redrawManager.IsAttached)
		{
			_redrawManager.UpdateBounds();
			_redrawManager.SetActive(IsWindowActive);
		}

		base.OnResize(e);

		if (IsHandleCreated)
		{
			GetWindowStyle(Handle);

			if (_windowState != FormWindowState.Normal)
			{
				_redrawManager.Detach();
			}
			else if (!_redrawManager.IsAttached)
			{
				UpdateRedrawState();
			}

			// In right-to-left layout the caption buttons move with the width, so the hovered
			// button is recomputed.
			if (IsRtlLayout)
			{
				if (ShowsCaptionBar || IsRibbonDisabled)
				{
					UpdateHoveredButton();
				}
			}

			UpdateRegion(false);
		}
	}

	protected override void OnRightToLeftLayoutChanged(EventArgs e)
	{
		base.OnRightToLeftLayoutChanged(e);

		// RTL caption layout needs both RightToLeft.Yes and RightToLeftLayout; each handler checks
		// the other property.
		if (RightToLeft == RightToLeft.Yes && IsHandleCreated)
			UpdateRtlCaptionButtons();
	}

	protected override void OnRightToLeftChanged(EventArgs e)
	{
		base.OnRightToLeftChanged(e);

		if (RightToLeftLayout && IsHandleCreated)
			UpdateRtlCaptionButtons();
	}

	protected override void OnStyleChanged(EventArgs e)
	{
		base.OnStyleChanged(e);

		// Setting FormBorderStyle raises StyleChanged again, so this pass stops and the second one
		// does the work.
		if (this.FormBorderStyle == FormBorderStyle.Fixed3D)
		{
			this.FormBorderStyle = FormBorderStyle.FixedSingle;
			return;
		}

		// GetWindowStyle returns true when caption parts moved, which calls for a new hover test
		// and a frame repaint.
		if (IsHandleCreated && GetWindowStyle(Handle))
		{
			if (ShowsCaptionBar || IsRibbonDisabled)
			{
				UpdateHoveredButton();
				InvalidateNC();
			}
		}
	}

	#endregion

	#region sizing

	protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
	{
		// Without a frame, a size change, or the reflected fields, plain Form sizing is used.
		if (!HasFrame || (specified & BoundsSpecified.Size) == 0 || !ExtResEnabled)
		{
			base.SetBoundsCore(x, y, width, height, specified);
			return;
		}

		_beginDirtyStyle();
		AdjustFormStyle(false);
		// During WM_WINDOWPOSCHANGED processing the size is replaced by the bounds that handler
		// computed, and a frame resize is marked pending.
		if (IsSettingBounds)
		{
			width = _rectPending.Width;
			height = _rectPending.Height;
			IsFrameResizePending = true;
		}
		base.SetBoundsCore(x, y, width, height, specified);
		// Form's client size is written directly as window size minus the custom frame. Example:
		// 800x600 with side 0, top 30, bottom 0 stores a client size of 800x570.
		width -= _frameSide * 2;
		height -= _frameTop + _frameBottom;
		wfClientWidth.SetValue(this, width);
		wfClientHeight.SetValue(this, height);
		OnClientSizeChanged(EventArgs.Empty);
		// An explicit window size makes the bounds authoritative, so later frame changes alter the
		// client size instead.
		IsAutoSizing = false;
	}

	protected override void SetClientSizeCore(int x, int y)
	{
		if (!HasFrame || !ExtResEnabled)
		{
			base.SetClientSizeCore(x, y);
			return;
		}

		_beginDirtyStyle();
		AdjustFormStyle(false);

		// Inverse of SetBoundsCore. Example: client 800x570 with side 0, top 30, bottom 0 gives
		// window bounds of 800x600.
		int bounds_width = x + _frameSide * 2;
		int bounds_height = y + _frameTop + _frameBottom;

		base.SetBoundsCore(this.Left, this.Top, bounds_width, bounds_height, BoundsSpecified.Size);

		wfClientWidth.SetValue(this, x);
		wfClientHeight.SetValue(this, y);
		OnClientSizeChanged(EventArgs.Empty);

		// Auto-sizing makes AdjustFormSize grow or shrink the window when the frame changes,
		// keeping this client size.
		IsAutoSizing = true;
	}

	protected override void ScaleControl(SizeF factor, BoundsSpecified specified)
	{
		if (!DesignMode && HasFrame)
		{
			AdjustFormSize();
		}

		// Base scaling goes through SetBoundsCore, which clears IsAutoSizing, so the earlier value
		// is put back afterward.
		bool autoSizing = IsAutoSizing;
		base.ScaleControl(factor, specified);
		IsAutoSizing = autoSizing;
	}

	public override Size GetPreferredSize(Size proposedSize)
	{
		// A form whose first control is a RibbonDropDownPanel reports a fixed 300x300.
		if (this.Controls.Count > 0 && this.Controls[0] is RibbonDropDownPanel)
		{
			return new Size(300, 300);
		}

		Size res = base.GetPreferredSize(proposedSize);

		// With a ribbon or status bar the height is adjusted by the difference between two
		// DpiMetrics values.
		if (HasRibbon)
		{
			res.Height += _dpiMetrics.LeftPadding - _dpiMetrics.HeaderHeight;
		}

		if (HasStatusBar)
		{
			res.Height += _dpiMetrics.TopPadding - _dpiMetrics.GlyphSize;
		}

		return res;
	}

	protected override void OnMouseWheel(MouseEventArgs e)
	{
		base.OnMouseWheel(e);

		HandledMouseEventArgs hme = e as HandledMouseEventArgs;
		if (RibbonDropDownForm.Current == null && _ribbonHost is RibbonControl2)
		{
			if (hme == null || !hme.Handled)
			{
				RibbonControl2 ribbon = (RibbonControl2)_ribbonHost;
				Control c = DisplayHelpers.GetActiveLeafControl(this);

				// With a TextBox inside the ribbon focused, the wheel is consumed and does
				// nothing.
				if (c is TextBox && ribbon == c.Parent)
				{
					if (hme != null)
					{
						hme.Handled = true;
					}
					return;
				}

				if (ribbon.Visible && !ribbon.HideTabHeaderRow)
				{
					// Over a visible tab header row, scrolling down selects the next tab and
					// scrolling up the previous one, and the event is marked handled.
					if (RectangleToScreen(ribbon.Bounds).Contains(Cursor.Position))
					{
						IProductRegistration registration = ribbon;
						if (registration != null)
						{
							registration.KeyTips.HideScopes();
						}
						ribbon.SelectAdjacentTab(e.Delta < 0, false);
						if (hme != null)
						{
							hme.Handled = true;
						}
					}
				}
			}
		}
	}

	private int GetMdiChildBorderWidth()
	{
		// Design mode uses a fixed 4 pixels; otherwise MdiChildBorder is clamped to at least 1.
		if (DesignMode)
			return 4;
		return Math.Max(1, MdiChildBorder);
	}

	#endregion

	#region caption buttons

	private void CaptionButtonMinimizeChild_MouseClick()
	{
		if (IsMdiChildCaptionShown)
		{
			Point pt = Control.MousePosition;
			// The command is posted to the child with the cursor packed into lParam, Y in the high
			// word and X in the low word.
			Win32.PostMessage(this._activeMDIChild.Handle, WM_SYSCOMMAND, new IntPtr(SC_MINIMIZE), new IntPtr((pt.Y << 16) | pt.X));
		}
	}

	private void CaptionButtonRestoreChild_MouseClick()
	{
		if (IsMdiChildCaptionShown)
		{
			Point pt = Control.MousePosition;
			Win32.PostMessage(this._activeMDIChild.Handle, WM_SYSCOMMAND, new IntPtr(SC_RESTORE), new IntPtr((pt.Y << 16) | pt.X));
			// Restoring the child also makes it the form's active control.
			this.ActiveControl = this._activeMDIChild;
		}
	}

	private void CaptionButtonCloseChild_MouseClick()
	{
		if (IsMdiChildCaptionShown)
		{
			Point pt = Control.MousePosition;
			Win32.PostMessage(this._activeMDIChild.Handle, WM_SYSCOMMAND, new IntPtr(SC_CLOSE), new IntPtr((pt.Y << 16) | pt.X));
		}
	}

	private void ResetRibbonStyle()
	{
		// Disposes the style as well as unsubscribing, so the form owns the style it holds.
		if (_ribbonStyleCore != null)
		{
			_ribbonStyleCore.StyleChanged -= new EventHandler(RibbonStyleCore_StyleChanged);
			_ribbonStyleCore.Dispose();
			_ribbonStyleCore = null;
		}
	}

	private void UpdateStyle(bool refresh)
	{
		// The theme background replaces the form colour unless the user set one; with refresh, a
		// user colour is also replaced.
		Color color = DisplayHelpers.MakeOpaque(RibbonStyle.ColorSet[StyleColor.FormBackground]);
		if (_redrawManager.IsAttached)
		{
			_redrawManager.SetActive(IsWindowActive);
		}

		if (!IsBackColorSet)
		{
			base.BackColor = color;
		}
		else if (refresh)
		{
			IDesignerHost host = null;
			IComponentChangeService changeService = null;
			PropertyDescriptor member = null;

			// In the designer the change service is notified around the reset so the cleared
			// BackgroundColor is serialized.
			if (DesignMode)
			{
				if (Site != null) host = (IDesignerHost)Site.GetService(typeof(IDesignerHost));
				if (host != null) changeService = (IComponentChangeService)host.GetService(typeof(IComponentChangeService));
			}

			if (changeService != null)
			{
				member = TypeDescriptor.GetProperties(this).Find("BackgroundColor", false);

				changeService.OnComponentChanging(this, member);
			}

			base.BackColor = color;
			IsBackColorSet = false;

			if (changeService != null) changeService.OnComponentChanged(this, member, null, null);
		}

		// MDI children that are RibbonForms are updated with the same refresh value.
		if (_mdiClient != null)
		{
			foreach (Form child in this.MdiChildren)
			{
				RibbonForm cf = child as RibbonForm;
				if (cf != null) cf.UpdateStyle(refresh);
			}
		}

		InvalidateNC();
	}

	/// <summary>
	/// Called when the system menu opens and when it closes; two calls close together act like a
	/// double click on the window icon.
	/// </summary>
	private void timerCaptionLoopBack()
	{
		long curTime = DateTime.UtcNow.Ticks;
		Point curPoint = Control.MousePosition;
		long deltaT = curTime - _clickTime;
		int deltaR = SystemInformation.DoubleClickTime + 50;

		// Example: with DoubleClickTime 500 the limit is 550 ms; a click at (100,10) followed 300
		// ms later at (101,11) with DoubleClickSize 4x4 checks the box (99,9,4,4), finds the point
		// and posts SC_CLOSE.
		if (deltaT / TimeSpan.TicksPerMillisecond <= deltaR)
		{
			Size size = SystemInformation.DoubleClickSize;
			Rectangle rectngl = new Rectangle(curPoint.X - size.Width / 2, curPoint.Y - size.Height / 2, size.Width, size.Height);

			if (rectngl.Contains(_systemMenuClickPoint))
			{
				// Resetting the time keeps a third click from pairing with the second.
				_clickTime = 0;
				Win32.PostMessage(Handle, WM_SYSCOMMAND, new IntPtr(SC_CLOSE), IntPtr.Zero);
				return;
			}
		}

		_clickTime = curTime;
		_systemMenuClickPoint = curPoint;
	}

	private void SetButtonStyleForce(FormButtonStyle theFormButtonStyle)
	{
		Point pt = Control.MousePosition;
		IntPtr lpar = new IntPtr((pt.Y << 16) | pt.X);

		// Minimize and Maximize post SC_RESTORE when the window is already in that state; posting
		// lets the current message finish first.
		switch (theFormButtonStyle)
		{
		case FormButtonStyle.Help:
			Win32.PostMessage(Handle, WM_SYSCOMMAND, new IntPtr(SC_CONTEXTHELP), lpar);
			break;
		case FormButtonStyle.Minimize:
			Win32.PostMessage(Handle, WM_SYSCOMMAND, new IntPtr((CurrentWindowState == FormWindowState.Minimized) ? SC_RESTORE : SC_MINIMIZE), lpar);
			break;
		case FormButtonStyle.Maximize:
			Win32.PostMessage(Handle, WM_SYSCOMMAND, new IntPtr((CurrentWindowState == FormWindowState.Maximized) ? SC_RESTORE : SC_MAXIMIZE), lpar);
			break;
		case FormButtonStyle.Close:
			Win32.PostMessage(Handle, WM_SYSCOMMAND, new IntPtr(SC_CLOSE), lpar);
			break;
		case FormButtonStyle.CloseChild:
			CaptionButtonCloseChild_MouseClick();
			break;
		case FormButtonStyle.MinimizeChild:
			CaptionButtonMinimizeChild_MouseClick();
			break;
		case FormButtonStyle.RestoreChild:
			CaptionButtonRestoreChild_MouseClick();
			break;
		}
	}

	private void UpdateRtlCaptionButtons()
	{
		// The region is rebuilt by force because RTL layout shifts it, then ribbon and status bar
		// refresh their state.
		GetWindowStyle(Handle);
		UpdateRegion(true);

		if (HasRibbon)
		{
			((IRibbonControl)_ribbonHost).UpdateState();
		}

		if (HasStatusBar)
		{
			((IRibbonControl)_statusBarHost).UpdateState();
		}
	}

	/// <summary>
	/// Refreshes cached state from the window when a handle exists; otherwise only the window state
	/// is copied from WindowState.
	/// </summary>
	private void _beginDirtyStyle()
	{
		if (IsHandleCreated)
		{
			GetWindowStyle(Handle);
			return;
		}

		_windowState = this.WindowState;
	}

	private bool GetWindowStyle(IntPtr handle)
	{
		Win32.WINDOWINFO info = Win32.WINDOWINFO.CreateInitialized();
		Win32.GetWindowInfo(handle, ref info);

		FormWindowState wasFormWindowState = CurrentWindowState;
		FormBorderStyle wasFormBorderStyle = _borderStyle;
		bool wasActive = IsWindowActive;

		// RTL layout needs both WS_EX_LAYOUTRTL on the window and RightToLeft.Yes.
		IsRtlLayout = (info.dwExStyle & WS_EX_LAYOUTRTL) != 0
			&& RightToLeft == RightToLeft.Yes;

		FormWindowState prev = _windowState;
		_windowState = FormWindowState.Normal;
		if ((info.dwStyle & WS_MAXIMIZE) == WS_MAXIMIZE)
		{
			_windowState = FormWindowState.Maximized;
		}
		else if ((info.dwStyle & WS_MINIMIZE) == WS_MINIMIZE)
		{
			_windowState = FormWindowState.Minimized;
		}

		// When a drag pulls a maximized window back to Normal, X and Y are cleared from Form's
		// restored bounds, so only the stored size is reused.
		if (_inSizeMove && prev == FormWindowState.Maximized && _windowState == FormWindowState.Normal)
		{
			_restoredDuringSizeMove = true;

			BoundsSpecified bs = (BoundsSpecified)formRestoredWindowBoundsSpecified.GetValue(this);
			bs &= ~(BoundsSpecified.X | BoundsSpecified.Y);
			formRestoredWindowBoundsSpecified.SetValue(this, bs);
		}

		_borderStyle = FormBorderStyle;

		// dwWindowStatus is 1 for an active caption; while activation is suppressed the cached
		// value is kept.
		if (!IsActivationSuppressed)
		{
			IsWindowActive = info.dwWindowStatus == 1;
		}
		_rectWindow = info.rcWindow.ToRectangle();
		_rectClient = info.rcClient.ToRectangle();

		// The result is true when any caption button, MDI caption part or icon moved; button
		// changes alone are reported to the ribbon.
		bool test = false;
		test |= HelpButton.UpdateBounds(_rectWindow);
		test |= MinimizeButton.UpdateBounds(_rectWindow);
		test |= MaximizeButton.UpdateBounds(_rectWindow);
		test |= CloseButton.UpdateBounds(_rectWindow);
		if (IsMdiChildCaptionShown)
		{
			test |= MinimizeChildButton.UpdateBounds(_rectWindow);
			test |= RestoreChildButton.UpdateBounds(_rectWindow);
			test |= CloseChildButton.UpdateBounds(_rectWindow);
			test |= SystemMenuButton.UpdateIconLayout(_rectWindow);
		}

		if (test && _ribbonHost != null)
		{
			_ribbonHost.SetButtonsEnabled(HelpButton.IsVisible, MinimizeButton.IsVisible, MinimizeButton.IsEnabled,
				MaximizeButton.IsVisible, MaximizeButton.IsEnabled, CloseButton.IsVisible, CloseButton.IsEnabled);
		}

		test |= IconPainter.UpdateIconLayout(_rectWindow);
		CaptionText.UpdateBounds(_rectWindow);

		if (_ribbonHost != null)
		{
			// The ribbon hears about window state, border style or activation only when one of
			// them changed since the last read.
			if (_windowState != wasFormWindowState || _borderStyle != wasFormBorderStyle || IsWindowActive != wasActive)
			{
				_ribbonHost.ApplyWindowState(_windowState, _borderStyle, IsWindowActive);
				UpdateRedrawState();
			}
		}

		return test;
	}

	internal void InvalidateNC()
	{
		if (IsHandleCreated && IsShown)
		{
			// RDW_FRAME invalidates the non-client area so a WM_NCPAINT follows.
			Win32.RedrawWindow(Handle, IntPtr.Zero, IntPtr.Zero, RDW_INVALIDATE | RDW_FRAME);
		}
	}

	private void OnMeasureRibbon()
	{
		if (HasFrame)
		{
			// Before the handle exists or the form is shown, the measure is deferred through
			// IsLayoutPending.
			if (!IsHandleCreated || !IsShown)
			{
				IsLayoutPending = true;
				return;
			}

			IsLayoutPending = false;
			// SWP_FRAMECHANGED makes the system send WM_NCCALCSIZE, which applies the current
			// frame thickness without moving or sizing.
			Win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_FRAMECHANGED);

			if (IsRibbonDisabled)
			{
				_ribbonHost.ReleaseCapture();
			}
		}
	}

	internal bool IsAnimationAllowed
	{
		get
		{
			// True for a custom-frame, top-level form with a visible ribbon on glass, unless
			// minimized.
			return IsCustomFrame && CornerMasks.IsGlass && HasRibbon && _windowState != FormWindowState.Minimized && this.TopLevel;
		}
	}

	private void UpdateRegion(bool force)
	{
		RibbonHelpers.ResetIndent(21);
		lock (RibbonHelpers.SyncRoot)
		{
			RibbonHelpers.ResetPadding(21);
			Region oldRegion = this.Region;
			// No region is used for a maximized form after its first show, a form without frame,
			// or when animation is allowed.
			bool noRegion = CurrentWindowState == FormWindowState.Maximized && HasFlag(bfShownOnce) || !HasFrame || IsAnimationAllowed;

			if (noRegion | force)
			{
				// IsUpdatingRegion is held while the region is removed so activation handlers
				// ignore messages raised meanwhile.
				IsUpdatingRegion = true;
				_regionWidth = -1;
				_regionHeight = -1;
				HasCustomRegion = false;
				this.Region = null;
				if (oldRegion != null)
				{
					oldRegion.Dispose();
				}
				IsUpdatingRegion = false;
			}

			if (!noRegion)
			{
				int width = _rectWindow.Width;
				int height = _rectWindow.Height;

				if (IsCustomFrame)
				{
					// The custom-frame region is a plain window-sized rectangle rebuilt only when
					// the size changes; in RTL it is shifted 1 pixel, or 9 for a non-top-level
					// form.
					if (!(HasCustomRegion && _regionWidth == width && _regionHeight == height))
					{
						_regionWidth = width;
						_regionHeight = height;
						HasCustomRegion = true;

						Region region = new Region(new Rectangle(0, 0, width, height));
						if (IsRtlLayout)
						{
							region.Translate(!this.TopLevel ? -9 : -1, 0);
						}
						this.Region = region;

						if (oldRegion != null)
						{
							oldRegion.Dispose();
						}
					}
				}
				else
				{
					// Otherwise CornerMasks builds the region, with square corners when there is
					// no status bar or the form is minimized.
					bool square = !HasStatusBar || CurrentWindowState == FormWindowState.Minimized;
					if (_regionWidth != width || _regionHeight != height || FormHelper != square || HasCustomRegion)
					{
						_regionWidth = width;
						_regionHeight = height;
						FormHelper = square;
						HasCustomRegion = false;
						this.Region = CornerMasks.CreateFormRegion(width, height, square, IsRtlLayout);

						if (oldRegion != null)
						{
							oldRegion.Dispose();
						}
					}
				}
			}
		}
		RibbonHelpers.ResetMargin(21);
	}

	private void AdjustFormSize()
	{
		// IsLayoutUpdating stops reentry, since SetBoundsCore itself calls AdjustFormStyle.
		if (!IsLayoutUpdating && HasFrame)
		{
			IsLayoutUpdating = true;

			if (!IsAutoSizing || _windowState == FormWindowState.Minimized)
			{
				AdjustFormStyle(false);
			}
			else
			{
				// An auto-sizing form changes its bounds by the frame difference. Example: a
				// 30-pixel title removed after a ribbon attaches gives oldHeight 30 and newHeight
				// 0, so the window shrinks by 30 and the client keeps its size.
				int oldHeight = _frameTop + _frameBottom;
				int oldWidth = _frameSide * 2;

				AdjustFormStyle(false);

				int newHeight = _frameTop + _frameBottom;
				int newWidth = _frameSide * 2;

				if (oldHeight != newHeight || oldWidth != newWidth)
				{
					Rectangle bounds = this.Bounds;
					bounds.Height += newHeight - oldHeight;
					bounds.Width += newWidth - oldWidth;
					SetBoundsCore(bounds.X, bounds.Y, bounds.Width, bounds.Height, BoundsSpecified.Size);
					IsAutoSizing = true;
				}
			}

			IsLayoutUpdating = false;
		}
	}

	/// <summary>
	/// Mirrors the border choice of AdjustFormStyle, but its maximized corrections of 5 and 4 are
	/// not DPI-scaled.
	/// </summary>
	internal int GetFrameInset()
	{
		int inset = 0;
		if (_windowState == FormWindowState.Minimized)
		{
			inset = 1;
		}
		else if (!this.TopLevel)
		{
			inset = GetMdiChildBorderWidth();
		}

		if (_windowState == FormWindowState.Maximized)
		{
			inset = _dpiMetrics.GlyphSize;
			if (CornerMasks.IsGlass && !HasFixedBorder && !_dpiMetrics.HasPaddedBorder)
			{
				inset -= 5;
			}
			else if (CornerMasks.IsThemed)
			{
				inset += 4;
			}
		}

		return inset;
	}

	private void AdjustFormStyle(bool normal)
	{
		int titleHeight = 0;
		// PaintNonClient draws only after this flag is set; it is set even when the form turns out
		// to have no frame.
		IsFrameUpdatePending = true;
		FormWindowState state = !normal ? CurrentWindowState : FormWindowState.Normal;

		if (!HasFrame)
		{
			_frameTop = 0;
			_frameBottom = 0;
			_frameSide = 0;
			return;
		}

		bool minimized = state == FormWindowState.Minimized;
		// A caption height is reserved only without a visible ribbon or when minimized, plus the
		// MDI title height while a child caption is shown.
		if (!HasRibbon || minimized)
		{
			titleHeight = base.LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.FormTitleHeight]);
			if (IsMdiChildCaptionShown)
			{
				titleHeight += base.LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.MdiFormTitleHeight]);
			}
		}

		int border = 0;
		if (minimized)
		{
			border = base.LogicalToDeviceUnits(1);
		}
		else if (!this.TopLevel)
		{
			border = GetMdiChildBorderWidth();
		}

		// The normal pass only records the frame the window would have when restored and leaves
		// the current frame untouched.
		if (normal)
		{
			_restoredFrameSide = border;
			_restoredFrameTop = border + titleHeight;
			return;
		}

		int bottomExtra = 0;
		// Example: maximized on a themed system with GlyphSize 8 at 96 DPI and a ribbon gives
		// border 12, so top and side are 12 and bottom 13.
		if (state == FormWindowState.Maximized)
		{
			border = _dpiMetrics.GlyphSize;
			if (CornerMasks.IsGlass && !HasFixedBorder && !_dpiMetrics.HasPaddedBorder)
			{
				border -= base.LogicalToDeviceUnits(5);
			}
			else if (CornerMasks.IsThemed)
			{
				border += base.LogicalToDeviceUnits(4);
			}

			if (HasRibbon)
			{
				bottomExtra = base.LogicalToDeviceUnits(1);
			}
		}

		if (state == FormWindowState.Normal)
		{
			_normalFrameSide = border;
			_normalFrameTop = border + titleHeight;
		}

		_frameTop = border + titleHeight;
		_frameBottom = border + bottomExtra;
		_frameSide = border;
	}

	/// <summary>
	/// The first visible button containing the cursor decides; a disabled button under the cursor
	/// stops the search without a hover. Cursor and bounds are both in screen coordinates.
	/// </summary>
	private void UpdateHoveredButton()
	{
		Point pt = Cursor.Position;
		_buttonHover = FormButtonStyle.None;

		if (!HasFrame)
		{
			return;
		}

		if (HelpButton.IsVisible && HelpButton.Bounds.Contains(pt.X, pt.Y))
		{
			if (HelpButton.IsEnabled)
				HoveredButton = FormButtonStyle.Help;
			return;
		}

		if (MinimizeButton.IsVisible && MinimizeButton.Bounds.Contains(pt.X, pt.Y))
		{
			if (MinimizeButton.IsEnabled)
				HoveredButton = FormButtonStyle.Minimize;
			return;
		}

		if (MaximizeButton.IsVisible && MaximizeButton.Bounds.Contains(pt.X, pt.Y))
		{
			if (MaximizeButton.IsEnabled)
				HoveredButton = FormButtonStyle.Maximize;
			return;
		}

		if (CloseButton.IsVisible && CloseButton.Bounds.Contains(pt.X, pt.Y))
		{
			if (CloseButton.IsEnabled)
				HoveredButton = FormButtonStyle.Close;
			return;
		}

		if (IsMdiChildCaptionShown)
		{
			if (MinimizeChildButton.IsVisible && MinimizeChildButton.Bounds.Contains(pt.X, pt.Y))
			{
				if (MinimizeChildButton.IsEnabled)
					HoveredButton = FormButtonStyle.MinimizeChild;
				return;
			}

			if (RestoreChildButton.IsVisible && RestoreChildButton.Bounds.Contains(pt.X, pt.Y))
			{
				if (RestoreChildButton.IsEnabled)
					HoveredButton = FormButtonStyle.RestoreChild;
				return;
			}

			if (CloseChildButton.IsVisible && CloseChildButton.Bounds.Contains(pt.X, pt.Y) && CloseChildButton.IsEnabled)
			{
				HoveredButton = FormButtonStyle.CloseChild;
			}
		}
	}

	private void _refreshCaptionButtons()
	{
		bool changed = false;
		changed |= HelpButton.UpdateState();
		changed |= MinimizeButton.UpdateState();
		changed |= MaximizeButton.UpdateState();
		changed |= CloseButton.UpdateState();
		if (IsMdiChildCaptionShown)
		{
			changed |= MinimizeChildButton.UpdateState();
			changed |= RestoreChildButton.UpdateState();
			changed |= CloseChildButton.UpdateState();
		}

		// The internal flag marks this WM_NCPAINT as self-sent, so the glass path does not
		// invalidate the client as well.
		if (changed && IsHandleCreated)
		{
			SetFlag(bfInternalNcPaint, true);
			Win32.SendMessage(Handle, WM_NCPAINT, new IntPtr(1), IntPtr.Zero);
			SetFlag(bfInternalNcPaint, false);
		}
	}

	#endregion

	#region painting

	private void PaintNonClient(IntPtr hdc)
	{
		// Does nothing until AdjustFormStyle has computed a frame.
		if (!IsFrameUpdatePending)
		{
			return;
		}

		RibbonHelpers.ResetIndent(22);
		lock (RibbonHelpers.SyncRoot)
		{
			RibbonHelpers.ResetPadding(22);

			int width = _rectWindow.Width;
			int height = _rectWindow.Height;
			int top = _frameTop;
			int side = _frameSide;
			int onePixel = base.LogicalToDeviceUnits(1);
			bool clipped = false;

			// Maximized on the classic theme, drawing is clipped 4 pixels inside the window edge.
			if (CurrentWindowState == FormWindowState.Maximized && CornerMasks.IsClassic)
			{
				int inset = base.LogicalToDeviceUnits(4);
				Win32.RECT rect = new Win32.RECT(new Rectangle(inset, inset, width - inset * 2, height - inset * 2));
				IntPtr rgn = Win32.CreateRectRgnIndirect(ref rect);
				Win32.SelectClipRgn(hdc, rgn);
				Win32.DeleteObject(rgn);
				clipped = true;
			}

			bool active = ShowsKeyTips;
			bool framed = false;
			bool minimized = false;

			// A minimized form gets 2 extra pixels of caption; minimized forms and Normal MDI
			// children are framed, so the caption is copied inside their border.
			if (_windowState == FormWindowState.Minimized)
			{
				framed = true;
				minimized = true;
				top += base.LogicalToDeviceUnits(2);
			}
			else if (!this.TopLevel && _windowState == FormWindowState.Normal)
			{
				framed = true;
			}

			if (top > 0 && width > 0)
			{
				// The caption is drawn into an off-screen bitmap as wide as the window and as tall
				// as the top frame, then copied to the window DC in one blit.
				Bitmap clip = new Bitmap(width, top, PixelFormat.Format32bppPArgb);
				Graphics g = Graphics.FromImage(clip);

				if (ShowsCaptionBar)
				{
					C1.Framework.IBrushProvider provider = RibbonStyle.BrushSet.GetBrushProvider(active ? StyleBrush.FormTitle : StyleBrush.FormTitleInactive);
					Rectangle rect = new Rectangle(0, 0, width, top);
					Brush brush = provider.GetBrush(rect);
					g.FillRectangle(brush, rect);
					if (provider.DisposeBrushAfterUse)
					{
						brush.Dispose();
					}

					Pen pen = new Pen(RibbonStyle.ColorSet[StyleColor.FormTitleLine]);
					g.DrawLine(pen, side, top - onePixel, width - side, top - onePixel);
					pen.Dispose();

					IconPainter.DrawIcon(g);
					HelpButton.DrawButton(g, 0, 0);
					MinimizeButton.DrawButton(g, 0, 0);
					MaximizeButton.DrawButton(g, 0, 0);
					CloseButton.DrawButton(g, 0, 0);

					if (IsMdiChildCaptionShown)
					{
						SystemMenuButton.DrawIcon(g);
						MinimizeChildButton.DrawButton(g, 0, 0);
						RestoreChildButton.DrawButton(g, 0, 0);
						CloseChildButton.DrawButton(g, 0, 0);
					}

					CaptionText.DrawTitle(g);
				}

				g.Dispose();

				if (!framed)
				{
					DrawBitmapScreen(hdc, clip, 0, 0, width, top);
				}
				else if (minimized)
				{
					DrawBitmapScreen(hdc, clip, onePixel, onePixel, width - onePixel * 2, top - onePixel, onePixel, onePixel);
				}
				else
				{
					int border = GetMdiChildBorderWidth();
					DrawBitmapScreen(hdc, clip, border, border, width - border * 2, top - border, border, border);
				}

				clip.Dispose();
			}

			// With a disabled ribbon the form draws the four caption buttons straight onto the
			// window DC, on top of the ribbon area.
			if (CurrentWindowState != FormWindowState.Minimized && WindowState != FormWindowState.Minimized && IsRibbonDisabled)
			{
				Graphics g = Graphics.FromHdc(hdc);
				HelpButton.DrawButton(g, 0, 0);
				MinimizeButton.DrawButton(g, 0, 0);
				MaximizeButton.DrawButton(g, 0, 0);
				CloseButton.DrawButton(g, 0, 0);
				g.Dispose();
			}

			if (framed)
			{
				Graphics g = Graphics.FromHdc(hdc);
				// A framed window gets an outline in the border colour; unless minimized,
				// MdiChildBorder minus 1 inner rings in the title colour follow. Example: border 4
				// draws the outline plus 3 rings.
				Pen pen = new Pen(GetStyleColor(IsWindowActive));
				Rectangle rectangle = new Rectangle(0, 0, _rectWindow.Width - onePixel, _rectWindow.Height - onePixel);
				g.DrawRectangle(pen, rectangle);

				if (!minimized)
				{
					C1.Framework.IBrushProvider provider = RibbonStyle.BrushSet.GetBrushProvider(active ? StyleBrush.FormTitle : StyleBrush.FormTitleInactive);
					pen.Color = provider.GetBrushColor();
					for (int count = GetMdiChildBorderWidth() - 1, i = 0; i < count; i++)
					{
						rectangle.Inflate(-onePixel, -onePixel);
						g.DrawRectangle(pen, rectangle);
					}
				}

				pen.Dispose();
				g.Dispose();
			}

			if (clipped)
			{
				Win32.SelectClipRgn(hdc, IntPtr.Zero);
			}
		}
		RibbonHelpers.ResetMargin(22);
	}

	/// <summary>
	/// GetHbitmap flattens the bitmap onto light gray; the HBITMAP selected back out afterwards is
	/// the one deleted.
	/// </summary>
	private static void DrawBitmapScreen(IntPtr dest, Bitmap src, int xDest, int yDest, int width, int height)
	{
		IntPtr hdcAncient = Win32.CreateCompatibleDC(dest);
		IntPtr bitMap = Win32.SelectObject(hdcAncient, src.GetHbitmap(Color.LightGray));
		Win32.BitBlt(dest, xDest, yDest, width, height, hdcAncient, 0, 0, SRCCOPY);
		Win32.DeleteObject(Win32.SelectObject(hdcAncient, bitMap));
		Win32.DeleteDC(hdcAncient);
	}

	/// <summary>
	/// This overload copies from an offset in the source, so the bitmap's own border strip is
	/// skipped.
	/// </summary>
	private static void DrawBitmapScreen(IntPtr dest, Bitmap src, int xDest, int yDest, int width, int height, int xSrc, int ySrc)
	{
		IntPtr hdcAncient = Win32.CreateCompatibleDC(dest);
		IntPtr bitMap = Win32.SelectObject(hdcAncient, src.GetHbitmap(Color.LightGray));
		Win32.BitBlt(dest, xDest, yDest, width, height, hdcAncient, xSrc, ySrc, SRCCOPY);
		Win32.DeleteObject(Win32.SelectObject(hdcAncient, bitMap));
		Win32.DeleteDC(hdcAncient);
	}

	#endregion

	#region window procedure

	/// <summary>
	/// Each handled message goes to a handler that calls base.WndProc itself when needed; left
	/// button presses first hide any open key-tip scopes.
	/// </summary>
	protected override void WndProc(ref Message m)
	{
		switch (m.Msg)
		{
		case WM_SIZE:
			OnGoWMSIZE(ref m);
			return;
		case WM_SETTEXT:
			OnGoWMSETTEXT(ref m);
			return;
		case WM_GETTEXT:
			OnGoWMGETTEXT(ref m);
			return;
		case WM_GETTEXTLENGTH:
			OnGoWMGETTEXTLENGTH(ref m);
			return;
		case WM_SETTINGCHANGE:
			OnGoWMSETTINGCHANGE(ref m);
			return;
		case WM_ACTIVATEAPP:
			OnGoWMACTIVATEAPP(ref m);
			return;
		case WM_SETCURSOR:
			OnGoWMSETCURSOR(ref m);
			return;
		case WM_WINDOWPOSCHANGED:
			OnGoWMWINDOWPOSCHANGED(ref m);
			return;
		case WM_GETICON:
			OnGoWMGETICON(ref m);
			return;
		case WM_SETICON:
			OnGoWMSETICON(ref m);
			return;
		case WM_NCCALCSIZE:
			OnGoWMNCCALCSIZE(ref m);
			return;
		case WM_NCHITTEST:
			OnGoWMNCHITTEST(ref m);
			return;
		case WM_NCPAINT:
			OnGoWMNCPAINT(ref m);
			return;
		case WM_NCACTIVATE:
			OnGoWMNCACTIVATE(ref m);
			return;
		case WM_NCMOUSEMOVE:
			OnGoWMNCMOUSEMOVE(ref m);
			return;
		case WM_NCLBUTTONDOWN:
			NotifyRibbonFocus();
			OnGoWMNCLBUTTONDOWN(ref m);
			return;
		case WM_NCRBUTTONUP:
			OnGoWMNCRBUTTONUP(ref m);
			return;
		case WM_NCUAHDRAWCAPTION:
		case WM_NCUAHDRAWFRAME:
			OnGoWMNCUAHDRAW(ref m);
			return;
		case WM_SYSCOMMAND:
			OnGoWMSYSCOMMAND(ref m);
			return;
		case WM_INITMENUPOPUP:
			OnGoWMINITMENUPOPUP(ref m);
			return;
		case WM_UNINITMENUPOPUP:
			OnGoWMUNINITMENUPOPUP(ref m);
			return;
		case WM_MOUSEMOVE:
			OnGoWMMOUSEMOVE(ref m);
			return;
		case WM_LBUTTONDOWN:
			NotifyRibbonFocus();
			base.WndProc(ref m);
			return;
		case WM_LBUTTONUP:
			OnGoWMLBUTTONUP(ref m);
			return;
		case WM_MDIACTIVATE:
			OnGoWMMDIACTIVATE(ref m);
			return;
		case WM_ENTERSIZEMOVE:
			OnGoWMENTERSIZEMOVE(ref m);
			return;
		case WM_EXITSIZEMOVE:
			OnGoWMEXITSIZEMOVE(ref m);
			return;
		case WM_NCMOUSELEAVE:
			OnGoWMNCMOUSELEAVE(ref m);
			return;
		case WM_DPICHANGED:
			OnGoWMDPICHANGED(ref m);
			return;
		case WM_THEMECHANGED:
		case WM_DWMCOMPOSITIONCHANGED:
			OnGoWMTHEMECHANGED(ref m);
			return;
		case WM_GETTITLEBARINFOEX:
			OnGoWMGETTITLEBARINFOEX(ref m);
			return;
		}

		base.WndProc(ref m);
	}

	internal void NotifyRibbonFocus()
	{
		RibbonControl2 ribbon = _ribbonHost as RibbonControl2;
		if (ribbon != null && ribbon.Visible)
		{
			IProductRegistration registration = ribbon;
			if (registration != null)
			{
				registration.KeyTips.HideScopes();
			}
		}
	}

	/// <summary>
	/// Passed to base; OnDpiChanged does the rescaling.
	/// </summary>
	private void OnGoWMDPICHANGED(ref Message m)
	{
		base.WndProc(ref m);
	}

	private void OnGoWMGETTITLEBARINFOEX(ref Message m)
	{
		// Base fills the structure first, then the title bar and button rectangles are replaced
		// with the ribbon elements' or the form's own caption parts; indices 2 to 5 hold minimize,
		// maximize, help and close.
		base.WndProc(ref m);

		Win32.TITLEBARINFOEX info = (Win32.TITLEBARINFOEX)m.GetLParam(typeof(Win32.TITLEBARINFOEX));
		if (HasRibbon)
		{
			ILicenseStatus root = Ribbon.RootElement;
			info.rcTitleBar = (Win32.RECT)Ribbon.GetBounds((C1.Framework.Element)root.TabHeaderPanel);
			// The title bar rectangle is stretched to the client's right edge.
			info.rcTitleBar.right = ClientRectangle.Right;

			WindowButtonsElement buttons = root.QuickAccess;
			info.rgrect[2] = (Win32.RECT)Ribbon.GetBounds((C1.Framework.Element)buttons.MinimizeButton);
			info.rgrect[3] = (Win32.RECT)Ribbon.GetBounds((C1.Framework.Element)buttons.MaximizeButton);
			info.rgrect[4] = (Win32.RECT)Ribbon.GetBounds((C1.Framework.Element)buttons.HelpButton);
			info.rgrect[5] = (Win32.RECT)Ribbon.GetBounds((C1.Framework.Element)buttons.CloseButton);
			info.rgstate[0] = STATE_SYSTEM_FOCUSABLE;
			if (!buttons.MinimizeButton.Visible)
			{
				info.rgstate[2] = STATE_SYSTEM_INVISIBLE;
			}
			if (!buttons.MaximizeButton.Visible)
			{
				info.rgstate[3] = STATE_SYSTEM_INVISIBLE;
			}
			if (!buttons.HelpButton.Visible)
			{
				info.rgstate[4] = STATE_SYSTEM_INVISIBLE;
			}
			if (!buttons.CloseButton.Visible)
			{
				info.rgstate[5] = STATE_SYSTEM_INVISIBLE;
			}
		}
		else
		{
			info.rcTitleBar = (Win32.RECT)CaptionText.Bounds;
			info.rcTitleBar.right = ClientRectangle.Right;
			info.rgrect[2] = (Win32.RECT)MinimizeButton.Bounds;
			info.rgrect[3] = (Win32.RECT)MaximizeButton.Bounds;
			info.rgrect[4] = (Win32.RECT)HelpButton.Bounds;
			info.rgrect[5] = (Win32.RECT)CloseButton.Bounds;
			info.rgstate[0] = STATE_SYSTEM_FOCUSABLE;
			if (!MinimizeButton.IsVisible)
			{
				info.rgstate[2] = STATE_SYSTEM_INVISIBLE;
			}
			if (!MaximizeButton.IsVisible)
			{
				info.rgstate[3] = STATE_SYSTEM_INVISIBLE;
			}
			if (!HelpButton.IsVisible)
			{
				info.rgstate[4] = STATE_SYSTEM_INVISIBLE;
			}
			if (!CloseButton.IsVisible)
			{
				info.rgstate[5] = STATE_SYSTEM_INVISIBLE;
			}
		}

		// The edited structure is copied back over the caller's buffer, replacing the base result.
		Marshal.StructureToPtr(info, m.LParam, true);
	}

	private void OnGoWMENTERSIZEMOVE(ref Message m)
	{
		_inSizeMove = true;
		_restoredDuringSizeMove = false;
		base.WndProc(ref m);
	}

	private void OnGoWMEXITSIZEMOVE(ref Message m)
	{
		_inSizeMove = false;
		base.WndProc(ref m);

		// When a drag restored a maximized window, on Windows 10 build 17134 or later the window
		// is hidden and shown again without moving.
		if (_restoredDuringSizeMove && DisplayHelpers.IsWin10Build17134OrLater)
		{
			Win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_HIDEWINDOW);
			Win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_SHOWWINDOW);
		}
	}

	private void OnGoWMMDIACTIVATE(ref Message m)
	{
		// During CreateHandle this form is ElementStyleCache, and the activation is only recorded
		// for CreateHandle to post later.
		if (RibbonHelpers.ElementStyleCache != this)
		{
			RibbonForm parent = this.MdiParent as RibbonForm;
			bool wasChildActivating = false;
			// The parent's ribbon is marked as child-activating during base processing; both that
			// value and bfInMdiActivate are restored afterwards, so nested activations keep their
			// outer state.
			if (parent != null && parent._ribbonHost != null)
			{
				wasChildActivating = parent._ribbonHost.IsChildActivating;
				parent._ribbonHost.IsChildActivating = true;
			}

			bool inMdiActivate = HasFlag(bfInMdiActivate);
			SetFlag(bfInMdiActivate, true);
			try
			{
				base.WndProc(ref m);
			}
			finally
			{
				SetFlag(bfInMdiActivate, inMdiActivate);
				if (parent != null && parent._ribbonHost != null)
				{
					parent._ribbonHost.IsChildActivating = wasChildActivating;
				}
			}
		}
		else
		{
			RibbonHelpers.IsInitialized = true;
			m.Result = IntPtr.Zero;
		}
	}

	private void OnGoWMSYSCOMMAND(ref Message m)
	{
		// The low four bits carry system data. Example: 0xF032 from a caption double-click masks
		// to 0xF030, SC_MAXIMIZE.
		int command = m.WParam.ToInt32() & 0xFFF0;

		if (command == SC_MAXIMIZE)
		{
			// Maximize is refused during an MDI activation and while the maximize button is
			// disabled.
			if (HasFlag(bfInMdiActivate) || !MaximizeButton.IsEnabled)
			{
				m.Result = IntPtr.Zero;
				return;
			}
		}

		if (command == SC_MINIMIZE && !MinimizeButton.IsEnabled)
		{
			m.Result = IntPtr.Zero;
			return;
		}

		if (command == SC_RESTORE)
		{
			// Restoring is refused when the button for leaving the current state is disabled.
			if (_windowState == FormWindowState.Maximized && !MaximizeButton.IsEnabled
				|| _windowState == FormWindowState.Minimized && !MinimizeButton.IsEnabled)
			{
				m.Result = IntPtr.Zero;
				return;
			}
		}

		if (command == SC_RESTORE && this.TopLevel && IsCustomFrame)
		{
			// A restore of a custom-frame top-level form delays redraw attachment for the system
			// animation, except from maximized before Windows 8.
			if (_windowState != FormWindowState.Maximized || DisplayHelpers.IsWin8OrLater)
			{
				StartRestoreAnimation();
			}
		}

		bool wasMinimized = _windowState == FormWindowState.Minimized;
		base.WndProc(ref m);

		if (command == SC_RESTORE)
		{
			// A restored MDI child recomputes its styles and frame at once.
			if (!this.TopLevel)
			{
				IsFrameResizePending = false;
				UpdateStyles();
				OnMeasureRibbon();
				return;
			}

			if (wasMinimized)
			{
				IsFrameResizePending = false;
			}
		}
	}

	private void StartRestoreAnimation()
	{
		Win32.ANIMATIONINFO info = default(Win32.ANIMATIONINFO);
		info.cbSize = Marshal.SizeOf(typeof(Win32.ANIMATIONINFO));

		// Only when the system's minimize and restore animation is enabled; the delay is 220 ms on
		// Windows 8 or later and 300 ms before.
		if (Win32.SystemParametersInfo(SPI_GETANIMATION, info.cbSize, ref info, 0) && info.iMinAnimate != 0)
		{
			if (_animateTimer == null)
			{
				_animateTimer = new System.Windows.Forms.Timer();
				_animateTimer.Interval = DisplayHelpers.IsWin8OrLater ? 220 : 300;
				_animateTimer.Tick += new EventHandler(OnAnimateTimerTick);
			}

			SetFlag(bfAnimating, true);
			_animateTimer.Enabled = true;
		}
	}

	private void OnAnimateTimerTick(object sender, EventArgs e)
	{
		_animateTimer.Enabled = false;

		// Attaches only if the animating flag was still set and an attach is pending, then
		// reorders owned forms by Z-order.
		if (SetFlag(bfAnimating, false) && _redrawManager.AttachPending)
		{
			_redrawManager.Attach(IsWindowActive);
			DisplayHelpers.ReorderFormsByZOrder(OwnedForms);
		}
	}

	private void OnGoWMSETTINGCHANGE(ref Message m)
	{
		// A change of non-client metrics is handled like a theme change.
		if (m.WParam.ToInt32() == SPI_SETNONCLIENTMETRICS)
		{
			OnGoWMTHEMECHANGED(ref m);
			return;
		}

		base.WndProc(ref m);
	}

	private void OnGoWMTHEMECHANGED(ref Message m)
	{
		base.WndProc(ref m);

		// After theme or composition changes the redraw manager repaints with the current
		// activation.
		if (_redrawManager != null && _redrawManager.IsAttached)
		{
			_redrawManager.SetActive(IsWindowActive);
		}
	}

	private void OnGoWMWINDOWPOSCHANGED(ref Message m)
	{
		// Messages caused by this form's own SetBounds call pass straight to base.
		if (IsSettingBounds || this.Disposing)
		{
			base.WndProc(ref m);
			return;
		}

		if (IsFrameResizePending)
		{
			IsFrameResizePending = false;

			bool minimizedContainer = this.IsMdiContainer && _windowState == FormWindowState.Minimized;
			// On Windows 10 build 17134 or later, a top-level window whose real top differs from
			// Top after a frame resize is hidden and shown again.
			if (DisplayHelpers.IsWin10Build17134OrLater && !this.IsMdiChild && !minimizedContainer)
			{
				Win32.RECT rect = default(Win32.RECT);
				Win32.GetWindowRect(Handle, ref rect);

				if (rect.top != this.Top)
				{
					base.WndProc(ref m);
					Win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_HIDEWINDOW);
					Win32.SetWindowPos(Handle, IntPtr.Zero, 0, 0, 0, 0, SWP_NOSIZE | SWP_NOMOVE | SWP_NOZORDER | SWP_SHOWWINDOW);
					return;
				}
			}
		}

		Rectangle bounds = Rectangle.Empty;

		// On a resize with Form's stored restored size present, the real window bounds are rebuilt
		// with the custom frame for SetBoundsCore to use.
		if (HasFrame
			&& (((Win32.WINDOWPOS)m.GetLParam(typeof(Win32.WINDOWPOS))).flags & SWP_NOSIZE) != SWP_NOSIZE
			&& formRestoredWindowBoundsSpecified != null)
		{
			if (((BoundsSpecified)formRestoredWindowBoundsSpecified.GetValue(this) & BoundsSpecified.Size) != 0)
			{
				_beginDirtyStyle();
				AdjustFormStyle(false);

				bounds = (Rectangle)formRestoredWindowBounds.GetValue(this);
				BitVector32 vec = (BitVector32)formStateEx.GetValue(this);

				// Example: stored client 800x570 with both client flags, side 0, top 30 and bottom
				// 0 gives pending bounds of 800x600.
				if (vec[formStateExWindowBoundsWidthIsClientSize] == 1)
				{
					bounds.Width += _frameSide * 2;
				}

				if (vec[formStateExWindowBoundsHeightIsClientSize] == 1)
				{
					// In Normal state the ribbon host's HandleMouseMove receives the restored
					// client size, and the frame is computed again before the height is added.
					if (_ribbonHost != null && CurrentWindowState == FormWindowState.Normal)
					{
						_ribbonHost.HandleMouseMove(bounds.Width - _frameSide * 2, bounds.Height);
						AdjustFormStyle(false);
					}
					bounds.Height += _frameTop + _frameBottom;
				}

				_rectPending = bounds;
				IsSettingBounds = true;
			}
			else if (HasPendingBounds)
			{
				bounds = (Rectangle)formRestoreBounds.GetValue(this);
				_rectPending = bounds;
				IsSettingBounds = true;
			}

			HasPendingBounds = false;
		}

		base.WndProc(ref m);

		if (bounds.Width != 0 || bounds.Height != 0)
		{
			// If the window came out at a different size in Normal state, it is resized to the
			// computed bounds, keeping the auto-sizing mode.
			if (CurrentWindowState == FormWindowState.Normal)
			{
				Rectangle current = this.Bounds;
				if (current.Width != bounds.Width || current.Height != bounds.Height)
				{
					bool autoSizing = IsAutoSizing;
					SetBounds(current.X, current.Y, bounds.Width, bounds.Height, BoundsSpecified.Size);
					IsAutoSizing = autoSizing;
				}
			}
		}

		IsSettingBounds = false;

		// A layout deferred by Expand or Toggle runs here, after the new bounds are in place.
		if (IsPendingLayout)
		{
			IsPendingLayout = false;
			PerformLayout();
		}

		if (_redrawManager.IsAttached)
		{
			_redrawManager.UpdateBounds();
		}
	}

	private void OnGoWMNCACTIVATE(ref Message m)
	{
		if (this.Disposing)
		{
			base.WndProc(ref m);
			return;
		}

		bool isMdiChild = this.IsMdiChild;
		if (isMdiChild)
		{
			IProductRegistration registration = _ribbonHost as IProductRegistration;
			if (registration != null)
			{
				// A deactivating MDI child cancels pending key tips.
				if (m.WParam.ToInt32() == 0)
				{
					registration.KeyTips.CancelPendingActivation();
				}
			}
		}

		if (!HasFrame)
		{
			// WS_VISIBLE is cleared around the default handling and restored afterwards, which
			// keeps DefWindowProc from drawing the standard caption over the custom frame.
			int style = Win32.GetWindowLong(m.HWnd, GWL_STYLE);
			Win32.SetWindowLong(m.HWnd, GWL_STYLE, style & ~WS_VISIBLE);
			base.WndProc(ref m);
			Win32.SetWindowLong(m.HWnd, GWL_STYLE, style);
		}
		else
		{
			bool themed = CornerMasks.IsThemed || CornerMasks.IsBasic;

			int style = Win32.GetWindowLong(m.HWnd, GWL_STYLE);
			Win32.SetWindowLong(m.HWnd, GWL_STYLE, style & ~WS_VISIBLE);
			base.WndProc(ref m);
			Win32.SetWindowLong(m.HWnd, GWL_STYLE, style);

			_beginDirtyStyle();

			if ((!CornerMasks.IsGlass || isMdiChild) && IsHandleCreated)
			{
				// Activation is suppressed during this repaint, so GetWindowStyle keeps the active
				// state just read instead of taking it from the window again.
				bool suppressed = IsActivationSuppressed;
				IsActivationSuppressed = true;
				Win32.SendMessage(Handle, WM_NCPAINT, IntPtr.Zero, IntPtr.Zero);
				IsActivationSuppressed = suppressed;
			}

			// On themed or basic systems the client, the MdiClient frame and visible child
			// controls are repainted to show the new activation.
			if (themed)
			{
				Invalidate();

				if (!isMdiChild && _windowState != FormWindowState.Minimized)
				{
					if (!DesignMode && _mdiClient != null && _mdiClient.IsHandleCreated)
					{
						Win32.RedrawWindow(_mdiClient.Handle, IntPtr.Zero, IntPtr.Zero, RDW_INVALIDATE | RDW_FRAME);
					}

					foreach (Control ctrl in Controls)
					{
						if (ctrl.Visible)
						{
							ctrl.Invalidate();
						}
					}
				}
			}

			if (HasRibbon && _windowState != FormWindowState.Minimized)
			{
				// The ribbon follows activation; on deactivation it stays active while the region
				// is being updated or the form is held active.
				if (m.WParam != IntPtr.Zero)
				{
					_ribbonHost.SetActive(IsWindowActive);
				}
				else if (!IsUpdatingRegion && !_keepActive)
				{
					_ribbonHost.SetActive(false);
				}
			}
		}

		// An MDI container passes the same message to its active child so the child's frame
		// matches the parent's activation.
		if (this.IsMdiContainer)
		{
			Form child = this.ActiveMdiChild;
			if (child != null && child.IsHandleCreated)
			{
				Win32.SendMessage(child.Handle, m.Msg, m.WParam, m.LParam);
			}
		}
	}

	private void OnGoWMACTIVATEAPP(ref Message m)
	{
		// When the application is deactivated, a minimized ribbon closes its open tab and pending
		// drop-downs are released.
		if (m.WParam == IntPtr.Zero)
		{
			RibbonControl2 rh = _ribbonHost as RibbonControl2;
			if (rh != null && rh.Minimized)
			{
				rh.SelectedTab = null;
			}

			foreach (RibbonDropDownForm form in PendingChildren)
			{
				if (!form.IsDisposed)
				{
					form.ReleaseItem();
				}
			}
			PendingChildren.Clear();
		}

		base.WndProc(ref m);
	}

	private void OnGoWMSETTEXT(ref Message m)
	{
		// The same WS_VISIBLE trick as WM_NCACTIVATE keeps the default handler from painting the
		// caption text.
		int style = Win32.GetWindowLong(m.HWnd, GWL_STYLE);
		Win32.SetWindowLong(m.HWnd, GWL_STYLE, style & ~WS_VISIBLE);
		base.WndProc(ref m);
		Win32.SetWindowLong(m.HWnd, GWL_STYLE, style);

		if (this.IsMdiChild)
		{
			RibbonForm parent = this.MdiParent as RibbonForm;
			if (parent != null)
			{
				// The parent marks its title dirty so the next WM_GETICON copies this child's new
				// title.
				parent.IsTitleDirty = true;
			}
		}

		string oldText = CaptionText.Title;
		CaptionText.Title = Marshal.PtrToStringAuto(m.LParam);

		if (_ribbonHost != null)
		{
			_ribbonHost.SetCaption(CaptionText.Title);
		}

		InvalidateNC();

		// The client is repainted only for a changed, non-empty title on a shown window.
		if (!string.IsNullOrEmpty(CaptionText.Title) && oldText != CaptionText.Title && IsHandleCreated && IsShown)
		{
			Invalidate(true);
		}
	}

	private void OnGoWMGETTEXTLENGTH(ref Message m)
	{
		// The length comes from the caption text rather than the window's stored text.
		m.Result = new IntPtr(CaptionText.Title.Length);
	}

	private void OnGoWMGETTEXT(ref Message m)
	{
		// At most capacity minus 1 characters are written, plus a terminator. Example: capacity 5
		// and title "Report" writes "Repo" and a null and returns 4.
		int capacity = m.WParam.ToInt32();
		if (capacity <= 0)
		{
			m.Result = IntPtr.Zero;
			return;
		}

		string text = CaptionText.Title;
		int length = Math.Min(text.Length, capacity - 1);

		if (Marshal.SystemDefaultCharSize == 2)
		{
			for (int i = 0; i < length; i++)
			{
				Marshal.WriteInt16(m.LParam, i * 2, text[i]);
			}
			Marshal.WriteInt16(m.LParam, length * 2, '\0');
		}
		else
		{
			// On single-byte systems the text is converted to ANSI and copied byte by byte, then
			// the temporary buffer is freed.
			IntPtr ansi = Marshal.StringToHGlobalAnsi(text);
			for (int i = 0; i < length; i++)
			{
				byte value = Marshal.ReadByte(ansi, i);
				Marshal.WriteByte(m.LParam, i, value);
			}
			Marshal.WriteByte(m.LParam, length, 0);
			Marshal.FreeHGlobal(ansi);
		}

		m.Result = new IntPtr(length);
	}

	private void OnGoWMSETCURSOR(ref Message m)
	{
		// Before Windows 8, outside a terminal session, with a frame and an active form, the
		// default cursor handling runs with WS_VISIBLE cleared.
		if (DisplayHelpers.IsWin8OrLater || !HasFrame || SystemInformation.TerminalServerSession || Form.ActiveForm == null)
		{
			base.WndProc(ref m);
			return;
		}

		int style = Win32.GetWindowLong(m.HWnd, GWL_STYLE);
		Win32.SetWindowLong(m.HWnd, GWL_STYLE, style & ~WS_VISIBLE);
		base.WndProc(ref m);
		Win32.SetWindowLong(m.HWnd, GWL_STYLE, style);
	}

	private void OnGoWMSIZE(ref Message m)
	{
		// A disposing MDI child ignores WM_SIZE.
		if (this.IsMdiChild && this.Disposing)
		{
			m.Result = IntPtr.Zero;
			return;
		}

		// A WM_SIZE not caused by SetBoundsCore ends any pending frame resize.
		if (!IsSettingBounds)
		{
			IsFrameResizePending = false;
		}

		if (!HasFrame)
		{
			base.WndProc(ref m);
			return;
		}

		int style = Win32.GetWindowLong(m.HWnd, GWL_STYLE);
		Win32.SetWindowLong(m.HWnd, GWL_STYLE, style & ~WS_VISIBLE);
		base.WndProc(ref m);
		Win32.SetWindowLong(m.HWnd, GWL_STYLE, style);

		// After the WS_VISIBLE trick, a top-level form repaints its frame, and on themed or basic
		// systems its client too.
		if (this.TopLevel)
		{
			InvalidateNC();
			if (CornerMasks.IsThemed || CornerMasks.IsBasic)
			{
				Invalidate();
			}
		}
	}

	private void OnGoWMNCHITTEST(ref Message m)
	{
		if (!HasFrame)
		{
			base.WndProc(ref m);
			return;
		}

		GetWindowStyle(m.HWnd);

		// The edge width depends on state: 1 pixel minimized, at least 2 for a Normal MDI child,
		// GlyphSize plus 4 when maximized on a themed system, and 0 for a Normal top-level form.
		int border = _dpiMetrics.GlyphSize;
		int x = Win32.GET_X_LPARAM(m.LParam);
		int y = Win32.GET_Y_LPARAM(m.LParam);

		if (_windowState == FormWindowState.Minimized)
		{
			border = base.LogicalToDeviceUnits(1);
		}
		else if (!this.TopLevel && _windowState == FormWindowState.Normal)
		{
			border = Math.Max(base.LogicalToDeviceUnits(2), GetMdiChildBorderWidth());
		}
		else if (_windowState != FormWindowState.Maximized)
		{
			border = 0;
		}
		else if (CornerMasks.IsThemed)
		{
			border += base.LogicalToDeviceUnits(4);
		}

		Rectangle client = _rectWindow;
		client.Inflate(-border, -border);

		// Without a visible ribbon, or when minimized, the caption height is removed from the
		// client rectangle so that strip hit-tests as caption.
		if (!HasRibbon || _windowState == FormWindowState.Minimized)
		{
			int titleHeight = base.LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.FormTitleHeight]);
			if (IsMdiChildCaptionShown)
			{
				titleHeight += base.LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.MdiFormTitleHeight]);
			}
			client.Height -= titleHeight;
			client.Y += titleHeight;
		}

		int left = _rectWindow.X;
		int top = _rectWindow.Y;
		int corner = base.LogicalToDeviceUnits(20);
		Rectangle inner = new Rectangle(left + border, top + border, _rectWindow.Width - border - border, _rectWindow.Height - border - border);
		int hit = HTCLIENT;
		_buttonHover = FormButtonStyle.None;

		if (!_rectWindow.Contains(x, y))
		{
			hit = HTNOWHERE;
		}
		else if (CurrentWindowState == FormWindowState.Normal && !inner.Contains(x, y))
		{
			// Edges are tested with 20-pixel corners. Example: a Normal MDI child at (0,0,400,300)
			// with border 4 gives HTTOPLEFT at (2,10), HTLEFT at (2,150) and HTBOTTOM at
			// (200,298).
			hit = HTNOWHERE;

			if (HasFixedBorder)
			{
				int right = _rectWindow.Right - base.LogicalToDeviceUnits(1);
				int bottom = _rectWindow.Bottom - base.LogicalToDeviceUnits(1);

				if (x - left < border)
				{
					if (y - top < corner)
						hit = HTTOPLEFT;
					else if (bottom - y < corner)
						hit = HTBOTTOMLEFT;
					else
						hit = HTLEFT;
				}
				else if (y - top < border)
				{
					if (x - left < corner)
						hit = HTTOPLEFT;
					else if (right - x < corner)
						hit = HTTOPRIGHT;
					else
						hit = HTTOP;
				}
				else if (right - x < border)
				{
					if (y - top < corner)
						hit = HTTOPRIGHT;
					else if (bottom - y < corner)
						hit = HTBOTTOMRIGHT;
					else
						hit = HTRIGHT;
				}
				else if (x - left < corner)
				{
					hit = HTBOTTOMLEFT;
				}
				else if (right - x < corner)
				{
					hit = HTBOTTOMRIGHT;
				}
				else
				{
					hit = HTBOTTOM;
				}
			}
		}
		else if (!client.Contains(x, y))
		{
			// In the caption strip, a maximized form reports HTNOWHERE below the caption text;
			// buttons override this with their own codes.
			if (CurrentWindowState == FormWindowState.Maximized && y >= CaptionText.Bottom)
				hit = HTNOWHERE;
			else
				hit = HTCAPTION;

			if (IconPainter.IsVisible && IconPainter.IconBounds.Contains(x, y))
			{
				hit = HTSYSMENU;
			}
			else if (HelpButton.IsVisible && HelpButton.Bounds.Contains(x, y))
			{
				if (HelpButton.IsEnabled)
					HoveredButton = FormButtonStyle.Help;
				hit = HTHELP;
			}
			else if (MinimizeButton.IsVisible && MinimizeButton.Bounds.Contains(x, y))
			{
				if (MinimizeButton.IsEnabled)
					HoveredButton = FormButtonStyle.Minimize;
				hit = HTMINBUTTON;
			}
			else if (MaximizeButton.IsVisible && MaximizeButton.Bounds.Contains(x, y))
			{
				if (MaximizeButton.IsEnabled)
					HoveredButton = FormButtonStyle.Maximize;
				hit = HTMAXBUTTON;
			}
			else if (CloseButton.IsVisible && CloseButton.Bounds.Contains(x, y))
			{
				if (CloseButton.IsEnabled)
					HoveredButton = FormButtonStyle.Close;
				hit = HTCLOSE;
			}
			else if (IsMdiChildCaptionShown)
			{
				// MDI child buttons report HTCAPTION; their hover state lets OnGoWMNCLBUTTONDOWN
				// capture the click.
				if (MinimizeChildButton.IsVisible && MinimizeChildButton.Bounds.Contains(x, y))
				{
					if (MinimizeChildButton.IsEnabled)
						HoveredButton = FormButtonStyle.MinimizeChild;
					hit = HTCAPTION;
				}
				else if (RestoreChildButton.IsVisible && RestoreChildButton.Bounds.Contains(x, y))
				{
					if (RestoreChildButton.IsEnabled)
						HoveredButton = FormButtonStyle.RestoreChild;
					hit = HTCAPTION;
				}
				else if (CloseChildButton.IsVisible && CloseChildButton.Bounds.Contains(x, y))
				{
					if (CloseChildButton.IsEnabled)
						HoveredButton = FormButtonStyle.CloseChild;
					hit = HTCAPTION;
				}
				else if (SystemMenuButton.IsVisible && SystemMenuButton.IconBounds.Contains(x, y))
				{
					hit = HTCAPTION;
				}
			}
		}
		else
		{
			if (HasRibbon)
			{
				// With a disabled ribbon the form's own caption buttons are hit-tested inside the
				// client area.
				if (!_ribbonHost.Enabled)
				{
					if (HelpButton.IsVisible && HelpButton.Bounds.Contains(x, y))
					{
						if (HelpButton.IsEnabled)
							HoveredButton = FormButtonStyle.Help;
						hit = HTHELP;
					}
					else if (MinimizeButton.IsVisible && MinimizeButton.Bounds.Contains(x, y))
					{
						if (MinimizeButton.IsEnabled)
							HoveredButton = FormButtonStyle.Minimize;
						hit = HTMINBUTTON;
					}
					else if (MaximizeButton.IsVisible && MaximizeButton.Bounds.Contains(x, y))
					{
						if (MaximizeButton.IsEnabled)
							HoveredButton = FormButtonStyle.Maximize;
						hit = HTMAXBUTTON;
					}
					else if (CloseButton.IsVisible && CloseButton.Bounds.Contains(x, y))
					{
						if (CloseButton.IsEnabled)
							HoveredButton = FormButtonStyle.Close;
						hit = HTCLOSE;
					}
				}

				// The ribbon's title bar and its transparent spots are reported as caption so they
				// drag the window.
				if (_ribbonHost.TitleBarScreenRectangle.Contains(x, y) || _ribbonHost.IsTransparentHit(x, y))
				{
					hit = HTCAPTION;
				}
			}

			if (HasStatusBar)
			{
				// Any point inside the status bar's client bounds reports HTBOTTOMLEFT.
				if (_statusBarHost.ClientBounds.Contains(x, y))
				{
					hit = HTBOTTOMLEFT;
				}
			}
		}

		m.Result = new IntPtr(hit);
	}

	private void OnGoWMNCCALCSIZE(ref Message m)
	{
		FormWindowState prevState = _windowState;
		GetWindowStyle(m.HWnd);

		if (HasFrame)
		{
			// The frame is recomputed when the old or new state is not Normal.
			if (prevState != FormWindowState.Normal || _windowState != FormWindowState.Normal)
			{
				AdjustFormStyle(false);
			}
		}

		if (!HasFrame)
		{
			base.WndProc(ref m);
			return;
		}

		if (m.WParam == IntPtr.Zero)
		{
			Win32.RECT rect = (Win32.RECT)m.GetLParam(typeof(Win32.RECT));
			// The proposed window rectangle shrinks by the custom frame to become the client
			// rectangle.
			rect.Deflate(_frameSide, _frameTop, _frameSide, _frameBottom);

			// For MDI children base still runs, but the deflated rectangle written afterwards
			// replaces its result; a minimized top-level form gets an empty client area.
			if (this.MdiParent != null)
			{
				base.WndProc(ref m);
			}
			else if (_windowState == FormWindowState.Minimized)
			{
				rect = default(Win32.RECT);
			}

			Marshal.StructureToPtr(rect, m.LParam, true);
		}
		else
		{
			Win32.NCCALCSIZE_PARAMS calcParams = (Win32.NCCALCSIZE_PARAMS)m.GetLParam(typeof(Win32.NCCALCSIZE_PARAMS));
			calcParams.windowNewRect.Deflate(_frameSide, _frameTop, _frameSide, _frameBottom);

			if (this.MdiParent != null)
			{
				base.WndProc(ref m);
			}
			else if (_windowState == FormWindowState.Minimized)
			{
				calcParams.windowNewRect = default(Win32.RECT);
			}

			Marshal.StructureToPtr(calcParams, m.LParam, true);
		}

		if (ShowsCaptionBar || IsRibbonDisabled)
		{
			UpdateHoveredButton();
		}

		// A zero result keeps the client area aligned to the top-left of the new rectangle.
		m.Result = IntPtr.Zero;
	}

	private void OnGoWMNCPAINT(ref Message m)
	{
		if (this.Disposing)
		{
			m.Result = IntPtr.Zero;
			return;
		}

		if (!HasFrame)
		{
			GetWindowStyle(m.HWnd);
			base.WndProc(ref m);
			return;
		}

		// A custom-frame top-level form completes a pending redraw attachment here unless a
		// restore animation is running.
		if (IsCustomFrame && this.TopLevel)
		{
			if (_redrawManager.AttachPending && !HasFlag(bfAnimating))
			{
				_redrawManager.Attach(IsWindowActive);
				DisplayHelpers.ReorderFormsByZOrder(OwnedForms);
			}

			bool ribbonShown = HasRibbon && !(_windowState == FormWindowState.Minimized);

			if (CornerMasks.IsGlass)
			{
				if (ribbonShown)
				{
					// On glass with a visible ribbon the default painting runs, using the
					// WS_VISIBLE trick inside a terminal session.
					if (SystemInformation.TerminalServerSession)
					{
						int style = Win32.GetWindowLong(m.HWnd, GWL_STYLE);
						Win32.SetWindowLong(m.HWnd, GWL_STYLE, style & ~WS_VISIBLE);
						base.WndProc(ref m);
						Win32.SetWindowLong(m.HWnd, GWL_STYLE, style);
					}
					else
					{
						base.WndProc(ref m);
					}
				}
				else if (!HasFlag(bfInternalNcPaint))
				{
					// On glass without a ribbon the client is invalidated, unless the message was
					// sent by _refreshCaptionButtons.
					Invalidate(true);
				}
			}

			if (ribbonShown)
			{
				m.Result = IntPtr.Zero;
				return;
			}
		}

		// The form paints its own frame through the window DC, except while the region is updated
		// or the form is held active.
		if (!IsUpdatingRegion && !_keepActive)
		{
			GetWindowStyle(m.HWnd);

			HelpButton.UpdateState();
			MinimizeButton.UpdateState();
			MaximizeButton.UpdateState();
			CloseButton.UpdateState();
			if (IsMdiChildCaptionShown)
			{
				MinimizeChildButton.UpdateState();
				RestoreChildButton.UpdateState();
				CloseChildButton.UpdateState();
			}

			IntPtr hdc = Win32.GetWindowDC(m.HWnd);
			if (hdc != IntPtr.Zero)
			{
				PaintNonClient(hdc);
				Win32.ReleaseDC(m.HWnd, hdc);
			}
		}

		m.Result = IntPtr.Zero;
	}

	/// <summary>
	/// The system's own caption and frame drawing is swallowed, and the title is marked dirty for
	/// the next WM_GETICON.
	/// </summary>
	private void OnGoWMNCUAHDRAW(ref Message m)
	{
		IsTitleDirty = true;
		m.Result = IntPtr.Zero;
	}

	private void OnGoWMNCMOUSELEAVE(ref Message m)
	{
		if (!HasFrame)
		{
			base.WndProc(ref m);
			return;
		}

		if (IsTrackingMouse)
		{
			// Tracking ends with the leave message; a hovered button is cleared and repainted.
			IsTrackingMouse = false;

			if (_buttonHover != FormButtonStyle.None)
			{
				_buttonHover = FormButtonStyle.None;
				_refreshCaptionButtons();
			}
		}

		m.Result = IntPtr.Zero;
	}

	private void OnGoWMNCLBUTTONDOWN(ref Message m)
	{
		int x = Win32.GET_X_LPARAM(m.LParam);
		int y = Win32.GET_Y_LPARAM(m.LParam);

		// A click on the merged child's icon shows the child's system menu at the cursor and sends
		// the chosen command to the child.
		if (SystemMenuButton.IsVisible && SystemMenuButton.IconBounds.Contains(x, y))
		{
			int command = Win32.TrackPopupMenu(Win32.GetSystemMenu(_activeMDIChild.Handle, false), TPM_RETURNCMD, x, y, 0, _activeMDIChild.Handle, IntPtr.Zero);
			if (command != 0)
			{
				Win32.SendMessage(_activeMDIChild.Handle, WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
			}
			m.Result = IntPtr.Zero;
			return;
		}

		if (_buttonHover == FormButtonStyle.None)
		{
			base.WndProc(ref m);
			return;
		}

		// A hovered button is captured: leave tracking is cancelled because capture delivers the
		// following moves as client messages, and the frame repaints pressed.
		_buttonCapture = _buttonHover;

		if (IsTrackingMouse)
		{
			IsTrackingMouse = false;

			Win32.TRACKMOUSEEVENT evt = Win32.TRACKMOUSEEVENT.CreateInitialized();
			evt.dwFlags = TME_CANCEL | TME_LEAVE | TME_NONCLIENT;
			evt.hwndTrack = this.Handle;
			Win32.TrackMouseEvent(ref evt);
		}

		InvalidateNC();
		Win32.SetCapture(m.HWnd);
		m.Result = IntPtr.Zero;
	}

	private void UpdateCaptionHover(ref Message m)
	{
		// Hover changes are recomputed and repainted only while the form paints its own caption
		// buttons.
		if (ShowsCaptionBar || IsRibbonDisabled)
		{
			UpdateHoveredButton();
			_refreshCaptionButtons();
		}
	}

	private void OnGoWMMOUSEMOVE(ref Message m)
	{
		UpdateCaptionHover(ref m);

		// While a button is captured, moves are consumed and only update the hover, so dragging
		// off the button un-highlights it.
		if (_buttonCapture == FormButtonStyle.None)
		{
			base.WndProc(ref m);
			return;
		}

		m.Result = IntPtr.Zero;
	}

	private void OnGoWMNCMOUSEMOVE(ref Message m)
	{
		UpdateCaptionHover(ref m);
		base.WndProc(ref m);
	}

	private void OnGoWMLBUTTONUP(ref Message m)
	{
		if (_buttonCapture == FormButtonStyle.None)
		{
			base.WndProc(ref m);
			return;
		}

		Win32.ReleaseCapture();

		// The command runs only if the button is released over the one pressed. Example: pressing
		// Close and releasing over Minimize does nothing.
		if (_buttonCapture == _buttonHover)
		{
			SetButtonStyleForce(_buttonCapture);
		}

		_buttonCapture = FormButtonStyle.None;
		m.Result = IntPtr.Zero;
	}

	private void OnGoWMNCRBUTTONUP(ref Message m)
	{
		// A right click on a caption the form does not paint shows the system menu itself and
		// sends the chosen command to this window.
		if (m.WParam.ToInt32() == HTCAPTION && !ShowsCaptionBar)
		{
			int x = Win32.GET_X_LPARAM(m.LParam);
			int y = Win32.GET_Y_LPARAM(m.LParam);
			Point pt = new Point(x, y);

			int command = Win32.TrackPopupMenu(Win32.GetSystemMenu(m.HWnd, false), TPM_RETURNCMD, pt.X, pt.Y, 0, m.HWnd, IntPtr.Zero);
			if (command != 0)
			{
				Win32.SendMessage(m.HWnd, WM_SYSCOMMAND, new IntPtr(command), IntPtr.Zero);
			}
			m.Result = IntPtr.Zero;
			return;
		}

		base.WndProc(ref m);
	}

	private void OnGoWMGETICON(ref Message m)
	{
		base.WndProc(ref m);

		// With a merged child, the title is refreshed when marked dirty, or on the classic theme
		// when the text differs from the cached one.
		if (_activeMDIChild != null && IsMdiChildRibbonActive)
		{
			string text = _activeMDIChild.Text;

			if (IsTitleDirty)
			{
				IsTitleDirty = false;
			}
			else if (!CornerMasks.IsClassic || text == _captionCache)
			{
				return;
			}

			_captionCache = text;

			if (_ribbonHost != null)
			{
				_ribbonHost.SetChildCaption(text);
			}

			CaptionText.ParentTitle = text;
			InvalidateNC();
		}
	}

	private void OnGoWMSETICON(ref Message m)
	{
		// wParam 0 sets the small icon, scaled to the system small-icon size, and wParam 1 the
		// large one, scaled to 32x32; the ribbon receives the small icon in both cases.
		if (m.WParam.ToInt32() == 0)
		{
			IntPtr iconPointerSmall = m.LParam;
			IconPainter.IconHandle = iconPointerSmall;
			if (iconPointerSmall == IntPtr.Zero)
			{
				this._iconSmall = null;
			}
			else
			{
				Icon icon = Icon.FromHandle(iconPointerSmall);
				this._iconSmall = icon.ToBitmap();
				icon.Dispose();
				if (this._iconSmall.Width != SystemInformation.SmallIconSize.Width
					|| this._iconSmall.Height != SystemInformation.SmallIconSize.Height)
					this._iconSmall = new Bitmap(this._iconSmall, SystemInformation.SmallIconSize);
			}

			if (_ribbonHost != null)
				_ribbonHost.SetIcon(_iconSmall);
		}
		else if (m.WParam.ToInt32() == 1)
		{
			IntPtr iconPtrLarge = m.LParam;
			if (iconPtrLarge == IntPtr.Zero)
			{
				this._iconLarge = null;
			}
			else
			{
				Icon icon = Icon.FromHandle(iconPtrLarge);
				this._iconLarge = icon.ToBitmap();
				icon.Dispose();
				if (this._iconLarge.Width != 32 || this._iconLarge.Height != 32)
					this._iconLarge = new Bitmap(this._iconLarge, new Size(32, 32));
			}

			if (_ribbonHost != null)
				_ribbonHost.SetIcon(_iconSmall);
		}

		base.WndProc(ref m);
	}

	private void OnGoWMINITMENUPOPUP(ref Message m)
	{
		// The system menu's Move item is greyed when maximized and enabled in Normal state; a
		// minimized form leaves it unchanged.
		if (_windowState == FormWindowState.Maximized)
		{
			Win32.EnableMenuItem(m.WParam, SC_MOVE, MF_GRAYED);
		}
		else if (_windowState == FormWindowState.Normal)
		{
			Win32.EnableMenuItem(m.WParam, SC_MOVE, MF_ENABLED);
		}

		base.WndProc(ref m);

		// lParam with HIWORD 1 and LOWORD 0 marks the window menu; its handle is kept so the
		// matching WM_UNINITMENUPOPUP counts as the second click.
		if (HasRibbon &&
			_windowState != FormWindowState.Minimized &&
			Win32.HIWORDU(m.LParam) == 1 &&
			Win32.LOWORDU(m.LParam) == 0)
		{
			_systemMenuHandle = m.WParam.ToInt64();
			timerCaptionLoopBack();
		}
	}

	private void OnGoWMUNINITMENUPOPUP(ref Message m)
	{
		base.WndProc(ref m);

		if (HasRibbon && _windowState != FormWindowState.Minimized)
		{
			// Only the closing of the recorded system menu counts as the second click.
			if (_systemMenuHandle == m.WParam.ToInt64())
			{
				timerCaptionLoopBack();
			}
		}
	}

	#endregion

	#region themes

	/// <summary>
	/// Without a theme the style refreshes from the current theme colour and lightness; with one,
	/// StyleApplier applies it and glyphs are rescaled from the system DPI to the device DPI.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void ThemeChanged(object newTheme)
	{
		ThemeAccessor theme = null;
		if (newTheme != null)
		{
			theme = new ThemeAccessor(newTheme);
		}

		RibbonThemeStyle style = _ribbonStyleCore;
		bool created = false;
		if (style == null)
		{
			style = new RibbonThemeStyle();
			created = true;
		}

		if (theme == null)
		{
			style.Refresh(RibbonThemeStyle.CurrentColor, RibbonThemeStyle.CurrentLightness, false);
		}
		else
		{
			style.BeginUpdate();
			StyleApplier.ApplyStyles(style, theme);
			style.RescaleGlyphs(DpiHelper.SystemDpi, GetDeviceDpi(), this);
			style.EndUpdate();
		}

		// A style created here is assigned through RibbonStyle, which subscribes it and updates
		// the form, and is also handed to the ribbon and status bar hosts.
		if (created)
		{
			RibbonStyle = style;

			if (_ribbonHost != null)
			{
				_ribbonHost.SetRibbonStyle(style);
			}

			if (_statusBarHost != null)
			{
				_statusBarHost.SetStyle(style);
			}
		}
	}

	#endregion
}
