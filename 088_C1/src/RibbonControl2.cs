using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Text;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Runtime.InteropServices;
using System.Text;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using System.Xml;
using C1.Framework;
using C1.Util.Licensing;
using C1.Util.Win;
using C1.Win.Accessibility;
using C1.Win.Accessibility.Items;
using C1.Win.Ribbon;
using C1.Win.Ribbon.Localization;
using C1.Win.SuperTooltip;
using C1.Win.Themes.Shared;
using C1.Win.Util;
using C1CategoryAttribute = C1.Win.Ribbon.Localization.C1CategoryAttribute;
using C1DescriptionAttribute = C1.Win.Ribbon.Localization.C1DescriptionAttribute;

/// <summary>
/// Organizes related commands into tabs and groups.
/// </summary>
[Designer("C1.Win.Ribbon.Design.C1RibbonDesigner")]
[ToolboxItem(true)]
[ToolboxBitmap(typeof(RibbonControl2), "C1Ribbon.png")]
[C1Description("C1Ribbon", "Organizes related commands into tabs and groups.")]
[ProvideProperty("ShowInQat", typeof(RibbonItem2))]
[DefaultEvent(nameof(RibbonEvent))]
[ComVisible(true)]
public class RibbonControl2 : XView, IRibbonWindowHost, IRibbonControl, ISupportDpi, ISupportDeserialization, IRibbonItem, IPopupContainer, ISupportInitialize, IExtenderProvider, IProductRegistration, ISupportUia, ISupportUiaContainer, IC1ThemeControl
{
	/// <summary>
	/// Win32 message numbers that WndProc inspects; WM_SETREDRAW is sent by BeginUpdate and
	/// EndUpdate to switch redrawing of the window off and back on.
	/// </summary>
	private const int WM_SETREDRAW = 0x000B;
	private const int WM_CLOSE = 0x0010;
	private const int WM_ERASEBKGND = 0x0014;
	private const int WM_GETOBJECT = 0x003D;
	private const int WM_CONTEXTMENU = 0x007B;
	private const int WM_NCHITTEST = 0x0084;
	private const int WM_NCMOUSEMOVE = 0x00A0;
	private const int WM_NCLBUTTONDOWN = 0x00A1;
	private const int WM_NCLBUTTONUP = 0x00A2;
	private const int WM_LBUTTONDOWN = 0x0201;
	/// <summary>
	/// Index passed to SetWindowLongPtr to read and replace a window procedure, used by
	/// RegisterSubclassing and by ChildSubclassHook when it restores the old one.
	/// </summary>
	private const int GWLP_WNDPROC = -4;
	/// <summary>
	/// Hit-test results returned from WM_NCHITTEST: HTTRANSPARENT lets the hit test fall through to
	/// the window beneath, and HTSYSMENU marks the form icon area as the system menu.
	/// </summary>
	private const int HTTRANSPARENT = -1;
	private const int HTSYSMENU = 3;
	/// <summary>
	/// The lParam value of WM_GETOBJECT for which WndProc hands out the UI Automation provider
	/// instead of passing the message on.
	/// </summary>
	private const int UiaRootObjectId = -25;
	/// <summary>
	/// Lower bound enforced by the TabPopupWidth setter for every value except -1.
	/// </summary>
	private const int MinimumTabPopupWidth = 100;

	/// <summary>
	/// Backing field of RestrictedGroupSizing; when set, LayoutTabs skips every intermediate
	/// GroupSizing and goes straight to collapsing or hiding groups.
	/// </summary>
	private bool _restrictedSizing;
	/// <summary>
	/// Pending-work flags read and cleared by ApplyPendingUpdates: settings covers tooltip style
	/// and right-to-left, appearance reapplies the current style, layout recomputes the size
	/// through UpdateSize.
	/// </summary>
	private bool _dirtySettings;
	private bool _dirtyLayout;
	private bool _dirtyAppearance;
	/// <summary>
	/// Set when ViewMode or AllowSimplifiedView changes; ApplyPendingUpdates then resets the ribbon
	/// layout, raises ViewChanged and forces a layout pass, but only once the control is visible.
	/// </summary>
	private bool _checkViewMode;
	/// <summary>
	/// True while ApplyPendingUpdates runs, so a paint or layout request raised from inside that
	/// pass does not start a nested one.
	/// </summary>
	private bool _inLayout;
	/// <summary>
	/// Set at the end of EndInit; OnParentChanged uses it to tell a control that never went through
	/// BeginInit/EndInit and must be initialized when it gets a parent.
	/// </summary>
	private bool _initialized;
	private bool _hideTabHeaderRow;
	private bool _hideAppMenuWithTabBar;
	/// <summary>
	/// True when UpdateMinMaxSize or CheckMinimumSize hid the control because the parent became
	/// smaller than MinimumWidth or MinimumHeight; only such a hide is undone when the parent grows
	/// again.
	/// </summary>
	private bool _hiddenBySize;
	private bool _captionInSquareBrackets;
	private bool _allowMinimize;
	/// <summary>
	/// A Minimized value requested while it could not be applied; _collapseSet marks it pending,
	/// the Minimized getter reports it, and ApplyPendingMinimized applies it once the control is
	/// visible.
	/// </summary>
	private bool _collapsed;
	private bool _collapseSet;
	private bool _showContexutalGroupsHeaders = true;
	private bool _allowSimplifiedView = true;
	/// <summary>
	/// The root element of the ribbon, created lazily through EnsureRootCreated and torn down by
	/// DestroyRoot when a part is replaced at design time.
	/// </summary>
	private ILicenseStatus _ribbonElement;
	private ApplicationMenuHandle _application;
	private BackstageViewHost _backstageView;
	private RibbonQat2 _qat;
	private ConfigToolBarControl _configToolBar;
	private TopToolBarItem _topToolBar;
	private BottomToolBarControl _bottomToolbar;
	/// <summary>
	/// The parent whose Resize and VisibleChanged events are hooked by OnParentChanged; layout and
	/// minimum-size checks measure its client size minus its padding.
	/// </summary>
	private Control _parentControl;
	private ViewMode _viewMode;
	private RibbonThemeStyle _ribbonStyle;
	private ImageList _smallImageList;
	private ImageList _largeImageList;
	private ImageList _mediumImageList;
	private int _minWidth;
	private int _minHeight;
	/// <summary>
	/// Maximum width of the tab popup in logical units; -1 means no limit, and GetPopupWidth only
	/// applies values above zero.
	/// </summary>
	private int _tabPopupWidth = -1;
	/// <summary>
	/// Index into the combined list of ordinary tabs followed by the tabs of each contextual group,
	/// written by SaveSelectedTabIndex and read by RestoreSelectedTab.
	/// </summary>
	private int _savedTabIndex;
	/// <summary>
	/// Parallel lists: _shortcutKeys[i] is the key registered for _shortcutItems[i], so every
	/// insert and removal must touch both lists at the same index.
	/// </summary>
	private readonly List<SharedItem> _shortcutItems = new List<SharedItem>();
	private readonly List<Keys> _shortcutKeys = new List<Keys>();
	/// <summary>
	/// Nesting counter of BeginUpdate/EndUpdate; any non-zero value makes SuppressLayout true,
	/// which stops layout, painting and background erasing.
	/// </summary>
	private int _suppressLayout;
	private HorizontalAlignment _captionAlignment = HorizontalAlignment.Center;
	private Image _headerWatermark;
	/// <summary>
	/// Cached dimmed or mirrored copy of the header watermark, built by GetDimmedWatermark for the
	/// opacity stored in _opacity and released whenever the watermark or reading direction changes.
	/// </summary>
	private Image _glassImage;
	private int _opacity;
	/// <summary>
	/// Default Alt key delay in milliseconds; Load and Save use the same 800 as their default so
	/// the value round-trips.
	/// </summary>
	private int _altKeyPressDelay = 800;
	private readonly KeyTipManager _keyTips;
	/// <summary>
	/// Stored for the window host through IRibbonWindowHost.NeedsCaptionAlignmentWorkaround; this
	/// class only keeps the value.
	/// </summary>
	private bool _needsCaptionAlignmentWorkaround;
	private readonly TabGroupPanel _tabGroupPanel;
	private readonly FrameHelper _frame;
	private readonly IProductLicensing _navigation;

	/// <summary>
	/// Signature of a native window procedure, so a managed method can be installed with
	/// SetWindowLongPtr.
	/// </summary>
	private delegate IntPtr NativeWndProcDelegate(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam);

	/// <summary>
	/// Maps each subclassed window handle to the window procedure it had before RegisterSubclassing
	/// replaced it; the map is static because ChildSubclassHook is static and serves every ribbon
	/// instance.
	/// </summary>
	private static readonly Dictionary<IntPtr, IntPtr> s_ownerHooks = new Dictionary<IntPtr, IntPtr>();
	/// <summary>
	/// Held in a static field so the delegate behind the native function pointer stays reachable
	/// for as long as a subclassed window may call it.
	/// </summary>
	private static readonly NativeWndProcDelegate s_childSubclassHook = new NativeWndProcDelegate(ChildSubclassHook);

	/// <summary>
	/// Native entry point of ChildSubclassHook that RegisterSubclassing writes into the parent
	/// windows' procedure slot.
	/// </summary>
	private readonly IntPtr _subclassHookPtr = Marshal.GetFunctionPointerForDelegate<NativeWndProcDelegate>(s_childSubclassHook);

	/// <summary>
	/// Gets the object that represents the more button of the simplified view.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.MoreButton", "The properties of the more button from simplified view of ribbon.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public MoreButtonSettings MoreButton { get; } = new MoreButtonSettings();

	/// <summary>
	/// Initializes a new instance of the ribbon control.
	/// </summary>
	[MethodImpl(MethodImplOptions.NoInlining)]
	public RibbonControl2()
	{
		// The license request is made first, before any other state of the control is set up.
		ProviderInfo4.RequestLicense(typeof(RibbonControl2), this);

		// The ribbon does not take focus by default and paints its whole surface itself, so
		// background erasing is skipped and drawing is double buffered.
		SetStyle(ControlStyles.Selectable, false);
		SetStyle(ControlStyles.OptimizedDoubleBuffer, true);
		SetStyle(ControlStyles.Opaque, true);
		// The minimum sizes start at zero in device units; TabPadding starts at 12 logical units
		// scaled to the current DPI, the same default LayoutTabs resets to.
		_minWidth = LogicalToDeviceUnits(0);
		_minHeight = LogicalToDeviceUnits(0);
		TabPadding = LogicalToDeviceUnits(12);

		// Initializing stays true while the collections and helpers are built, so setters that
		// check it do not react to partially built state.
		Initializing = true;

		CaptureF10Key = true;
		StyleDirty = true;
		SupportsKeyTips = true;
		AllowContextMenu = true;
		_allowMinimize = true;

		// These base properties are set through base because the public overrides further down
		// ignore any assignment, which keeps the ribbon docked to the top, auto-sized by width and
		// out of the tab order.
		ScrollBars = ScrollBars.None;
		base.BorderStyle = BorderStyle.None;
		base.AutoSizeElement = AutoSizeElement.Width;
		base.AutoSize = true;
		base.Dock = DockStyle.Top;
		base.TabStop = false;
		base.TextRenderingHint = TextRenderingHint.ClearTypeGridFit;

		ShowToolTips = true;
		// The tooltip settings wrap the inner tooltip, and both of its events are hooked here;
		// ResubscribeTooltip moves the same two handlers when the tooltip object is replaced.
		ToolTipSettings = new ToolTipSettings(InnerTooltip, Font);
		InnerTooltip.LinkClicked += InnerTooltipsOnLinkClicked;
		InnerTooltip.Popup += InnerTooltipOnPopup;

		// QatItemsHolder and ContextMenuItems are the Items and ExtraItems lists that
		// IRibbonItem.GetItems returns; the tab and group collections are owned by this control.
		QatItemsHolder = new RibbonItemCollection2(this, ItemListType.Items);
		ContextMenuItems = new RibbonItemCollection2(this, ItemListType.ExtraItems);
		_tabGroupPanel = new TabGroupPanel();
		_frame = new FrameHelper(this);
		Tabs = new RibbonTabCollection2(this);
		ContextualTabGroups = new RibbonTabGroupCollection2(this);
		_keyTips = new KeyTipManager2(this);
		Initializing = false;
	}

	/// <summary>
	/// Moves the link-click and popup handlers from the tooltip being replaced to the new one, so
	/// placement and link events keep working after the swap.
	/// </summary>
	protected override void ResubscribeTooltip(C1SuperTooltipBase oldTooltip, C1SuperTooltipBase newTooltip)
	{
		oldTooltip.LinkClicked -= InnerTooltipsOnLinkClicked;
		oldTooltip.Popup -= InnerTooltipOnPopup;

		newTooltip.LinkClicked += InnerTooltipsOnLinkClicked;
		newTooltip.Popup += InnerTooltipOnPopup;
	}

	/// <summary>
	/// Releases the unmanaged resources used by Control and its child controls
	/// and optionally releases the managed resources.
	/// </summary>
	/// <param name="disposing">
	/// True to release both managed and unmanaged resources; false
	/// to release only unmanaged resources.
	/// </param>
	protected override void Dispose(bool disposing)
	{
		// Avoid layout and painting during Dispose.
		_suppressLayout = 1000000;
		// The counter is raised before the disposed check so that SuppressLayout is true during
		// teardown and any EndUpdate called by child disposal only decrements it.
		if (!IsDisposed)
		{
			// Marking the control as initializing keeps setters triggered by the disposal of
			// children from reacting.
			Initializing = true;
			if (disposing)
			{
				// Key tips and the QAT go first, then the item collections, the application menu
				// and toolbars, contextual groups before tabs, and finally the root element's
				// resources, the style and the cached watermark.
				_keyTips?.Dispose();
				_qat?.Dispose();
				QatItemsHolder.ClearAndDisposeItemsDirect();
				ContextMenuItems.ClearAndDisposeItemsDirect();
				if (_application != null)
				{
					_application.Dispose();
				}
				if (_configToolBar != null)
				{
					_configToolBar.Dispose();
				}
				if (_topToolBar != null)
				{
					_topToolBar.Dispose();
				}
				if (_bottomToolbar != null)
				{
					_bottomToolbar.Dispose();
				}
				ContextualTabGroups.ClearAndDisposeTabGroups();
				Tabs.ClearAndDisposeTabs();
				if (_ribbonElement != null)
				{
					_ribbonElement.DisposeResources();
				}
				DisposeStyle();
				ReleaseGlassImage();
			}
		}
		// Keeps the static hook delegate reachable at least until this point of disposal, while
		// parent windows may still route messages through it.
		GC.KeepAlive(s_childSubclassHook);
		base.Dispose(disposing);
	}

	#region IExtenderProvider implementation

	/// <summary>
	/// Offers the ShowInQat extender property only for items that belong to this ribbon and whose
	/// element reports CanBeAddedToQat.
	/// </summary>
	bool IExtenderProvider.CanExtend(object a)
	{
		return a is RibbonItem2 link && ReferenceEquals(link.RibbonControl, this) && link.XRibbonElement.CanBeAddedToQat;
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public bool GetShowInQat(RibbonItem2 item)
	{
		return false;
	}

	#endregion

	#region ISupportInitialize Members

	/// <summary>
	/// BeginInit raises the update counter and marks initialization; EndInit must follow to release
	/// both.
	/// </summary>
	void ISupportInitialize.BeginInit()
	{
		BeginUpdate();
		Initializing = true;
	}

	/// <summary>
	/// Completes deferred construction in a fixed order: create the root, register design-time
	/// parts, refresh tab pages, clear Initializing, rebind item elements, reset the QAT holders,
	/// select a tab, then end the update.
	/// </summary>
	void ISupportInitialize.EndInit()
	{
		// EnsureRootCreated must come first, since AddDesignTimeComponents and the QAT reset below
		// use the parts CreateRoot fills in.
		EnsureRootCreated();
		AddDesignTimeComponents();
		_ribbonElement.RefreshTabPages();
		Initializing = false;
		// UpdateItemsInstance runs after Initializing is cleared so each collection rebuilds its
		// elements against the finished root.
		UpdateItemsInstance();
		// Update Qat item holders now that the QAT items are deserialized
		_qat.RaiseItemsChanged(new QatItemsChangedEventArgs(QatItemAction.Reset, null));
		// The first tab must be selected by default
		SelectFirstVisibleTab(null);

		// EndUpdate releases the counter raised in BeginInit; settings are then marked dirty so
		// the next layout pass reapplies tooltip style and right-to-left.
		EndUpdate();
		_dirtySettings = true;
		// The UI Automation provider exists only if WM_GETOBJECT already created it, hence the
		// null-conditional call.
		UiaProvider?.Initialize();
		_initialized = true;
		// A visible QAT placed below the ribbon needs the full title bar hidden and the bottom bar
		// shown, and its element marked dirty so it is laid out in its new place.
		if (_qat.BelowRibbon && _qat.Visible)
		{
			RootElement.HideFullTitleBar();
			RootElement.ShowBottomBarExpanded();
			_qat.XRibbonElement.SetDirty();
		}
	}

	#endregion

	#region IRibbonWindowHost Members

	/// <summary>
	/// Copies the host form's state into the root element: icon, caption, window state, border
	/// style and the QAT caption buttons, then sets whether layout is allowed.
	/// </summary>
	void IRibbonWindowHost.Attach(IProductLicensing host, bool isMdiChild, FormWindowState formState, FormBorderStyle formBorderStyle, Image logo, string headerTitle, bool qatEnabled, bool backstageButtonEnabled, bool topToolBarEnabled, bool configToolBarEnabled, bool superficialButtonsAreaEnabledButNoButtons, bool optimizedGroupCaptionSizing, bool showQatCommandsFirst)
	{
		WindowHost = host;
		RootElement.FormIconImage = logo;
		RootElement.TabHeaderPanel.SetCaption(headerTitle);
		RootElement.WindowState = formState;
		RootElement.FormBorder = formBorderStyle;
		RootElement.QuickAccess.SetWindowState(formState);
		RootElement.BackstageDropDown?.ItemPane?.CaptionButtons.SetWindowState(formState);
		RootElement.QuickAccess.SetButtonStates(qatEnabled, backstageButtonEnabled, topToolBarEnabled, configToolBarEnabled, superficialButtonsAreaEnabledButNoButtons, optimizedGroupCaptionSizing, showQatCommandsFirst);
		// When the host draws its own frame, layout is allowed only for an MDI child; otherwise it
		// is always allowed. Either way the header panel is asked to redraw.
		if (IsHostFrameActive)
		{
			RootElement.IsLayoutAllowed = isMdiChild;
			RootElement.TabHeaderPanel.RequestRedraw();
			return;
		}
		RootElement.IsLayoutAllowed = true;
		RootElement.TabHeaderPanel.RequestRedraw();
	}

	void IRibbonWindowHost.Detach()
	{
		WindowHost = null;
	}

	bool IRibbonWindowHost.Visible { get { return Visible; } }
	bool IRibbonWindowHost.Minimized { get { return Minimized; } }
	bool IRibbonWindowHost.Enabled { get { return base.Enabled; } }
	/// <summary>
	/// True when the QAT is visible above the ribbon, or when the tab header row is hidden while
	/// the application menu is visible; in every other case the answer is the top toolbar's
	/// IsElementFlagSet.
	/// </summary>
	bool IRibbonWindowHost.BelowRibbonVisible
	{
		get
		{
			if (!_qat.Visible || _qat.BelowRibbon)
			{
				if (!HideTabHeaderRow || !_application.Visible)
				{
					return _topToolBar.IsElementFlagSet;
				}
			}
			return true;
		}
	}
	bool IRibbonWindowHost.SupportsKeyTips { get { return SupportsKeyTips; } }
	int IRibbonWindowHost.RibbonAreaHeight
	{
		get
		{
			return RootElement.ContentDock.Height;
		}
	}

	/// <summary>
	/// Each of the three button rectangles maps a QuickAccess caption button into screen
	/// coordinates, or returns Rectangle.Empty when that button is hidden or disabled so the host
	/// can skip it.
	/// </summary>
	Rectangle IRibbonWindowHost.UpButtonScreenRect
	{
		get
		{
			ButtonElement element = RootElement.QuickAccess.MinimizeButton;
			return element.Visible && element.Enabled ? RectangleToScreen(GetBounds((Element)element)) : Rectangle.Empty;
		}
	}

	Rectangle IRibbonWindowHost.CommandButtonScreenRect
	{
		get
		{
			ButtonElement element = RootElement.QuickAccess.MaximizeButton;
			return element.Visible && element.Enabled ? RectangleToScreen(GetBounds((Element)element)) : Rectangle.Empty;
		}
	}

	Rectangle IRibbonWindowHost.AdditionalButtonScreenRect
	{
		get
		{
			ButtonElement element = RootElement.QuickAccess.CloseButton;
			return element.Visible && element.Enabled ? RectangleToScreen(GetBounds((Element)element)) : Rectangle.Empty;
		}
	}

	/// <summary>
	/// While the backstage is dropped down, its caption row acts as the title bar; otherwise the
	/// tab header panel does.
	/// </summary>
	Rectangle IRibbonWindowHost.TitleBarScreenRectangle
	{
		get
		{
			if (RootElement.IsBackstageDroppedDown)
			{
				return RectangleToScreen(GetBounds((Element)RootElement.BackstageDropDown.ItemPane.CaptionRow));
			}
			return RectangleToScreen(GetBounds((Element)RootElement.TabHeaderPanel));
		}
	}

	bool IRibbonWindowHost.NeedsCaptionAlignmentWorkaround
	{
		get { return _needsCaptionAlignmentWorkaround; }
		set { _needsCaptionAlignmentWorkaround = value; }
	}

	void IRibbonWindowHost.SetButtonsEnabled(bool qatEnabled, bool backstageButtonEnabled, bool topToolBarEnabled, bool configToolBarEnabled, bool superficialButtonsAreaEnabledButNoButtons, bool optimizedGroupCaptionSizing, bool showQatCommandsFirst)
	{
		RootElement.QuickAccess.SetButtonStates(qatEnabled, backstageButtonEnabled, topToolBarEnabled, configToolBarEnabled, superficialButtonsAreaEnabledButNoButtons, optimizedGroupCaptionSizing, showQatCommandsFirst);
	}

	/// <summary>
	/// An inactive host form shows its title and bottom bars disabled, in the inactive title colours.
	/// </summary>
	void IRibbonWindowHost.SetActive(bool active)
	{
		// The active flag is kept in RootElement.AccessibilityRole, and the control repaints only
		// when the flag actually changes.
		if (RootElement.AccessibilityRole != active)
		{
			RootElement.AccessibilityRole = active;
			Invalidate();
		}
	}

	bool IRibbonWindowHost.IsChildActivating { get; set; }

	bool IRibbonWindowHost.VirtualTopIsParent { get; set; }

	void IRibbonWindowHost.SetIcon(Image logo)
	{
		RootElement.FormIconImage = logo;
	}

	void IRibbonWindowHost.SetCaption(string caption)
	{
		RootElement.TabHeaderPanel.SetCaption(caption);
	}

	void IRibbonWindowHost.SetChildCaption(string caption)
	{
		RootElement.TabHeaderPanel.SetContextualCaption(caption);
	}

	/// <summary>
	/// Only a change of the allowed flag triggers an appearance update, so repeated calls with the
	/// same value cost nothing.
	/// </summary>
	void IRibbonWindowHost.SetLayoutAllowed(bool allowed)
	{
		if (RootElement.IsLayoutAllowed != allowed)
		{
			RootElement.IsLayoutAllowed = allowed;
			UpdateState(false);
		}
	}

	/// <summary>
	/// Reports whether a screen point lies on the frame element's parent but on none of the frame's
	/// visible children, so the host can treat it as bare caption. It answers false while no host
	/// is attached, while the frame is hidden, or while the root is dirty, because bounds may be
	/// stale then.
	/// </summary>
	bool IRibbonWindowHost.IsTransparentHit(int x, int y)
	{
		if (FrameElement.IsVisible)
		{
			if (RectangleToScreen(FrameElement.Parent.GetBounds((Element)null, false, false)).Contains(x, y) && WindowHost != null && !RootElement.IsDirty)
			{
				ElementList children = FrameElement.Children;
				for (int i = 0; i < children.Count; i++)
				{
					Element child = children[i];
					if (child.Visible && RectangleToScreen(child.GetBounds((Element)null, false, false)).Contains(x, y))
					{
						return false;
					}
				}
				return true;
			}
		}
		return false;
	}

	void IRibbonWindowHost.SetRibbonStyle(RibbonThemeStyle style)
	{
		RibbonStyle = style;
	}

	void IRibbonWindowHost.CloseKeyTips()
	{
		_keyTips.ResetKeyTips();
		UpdateState(true, true);
	}

	/// <summary>
	/// Same steps as Attach for window state and border, and it also refreshes form icon visibility
	/// and requests an appearance update.
	/// </summary>
	void IRibbonWindowHost.ApplyWindowState(FormWindowState formState, FormBorderStyle formBorderStyle, bool isMdiChild)
	{
		RootElement.WindowState = formState;
		RootElement.QuickAccess.SetWindowState(formState);
		RootElement.BackstageDropDown?.ItemPane?.CaptionButtons.SetWindowState(formState);
		RootElement.FormBorder = formBorderStyle;
		// The form icon is shown only when the host reports IsEnabledState and the border style is
		// not FixedDialog.
		RootElement.UpdateFormIconVisibility(WindowHost.IsEnabledState && formBorderStyle != FormBorderStyle.FixedDialog);
		if (IsHostFrameActive)
		{
			RootElement.IsLayoutAllowed = isMdiChild;
			RootElement.TabHeaderPanel.RequestRedraw();
		}
		else
		{
			RootElement.IsLayoutAllowed = true;
			RootElement.TabHeaderPanel.RequestRedraw();
		}
		UpdateState(true);
	}

	/// <summary>
	/// Shows the given form's text as the contextual caption and puts that form's buttons on the
	/// auxiliary toolbar; ResetState undoes both.
	/// </summary>
	void IRibbonWindowHost.SetHostForm(Form form)
	{
		RootElement.TabHeaderPanel.SetContextualCaption(form.Text);
		RootElement.AuxiliaryToolBar.SetFormButtons(form);
		UpdateState(true, true);
	}

	void IRibbonWindowHost.ResetState()
	{
		RootElement.TabHeaderPanel.SetContextualCaption(string.Empty);
		RootElement.AuxiliaryToolBar.ClearButtons();
		UpdateState(true, true);
	}

	/// <summary>
	/// The host passes its current size so the ribbon can hide itself when the size falls below
	/// MinimumWidth or MinimumHeight.
	/// </summary>
	void IRibbonWindowHost.HandleMouseMove(int width, int height)
	{
		CheckMinimumSize(width, height);
	}

	void IRibbonWindowHost.ReleaseCapture()
	{
		Invalidate();
	}

	#endregion

	#region IRibbonControl Members

	bool IRibbonControl.Initializing
	{
		get { return Initializing; }
	}

	bool IRibbonControl.UpdatingSuppressed
	{
		get { return SuppressLayout; }
	}

	bool IRibbonControl.DesignMode { get { return DesignMode; } }
	bool IRibbonControl.Rtl
	{
		get
		{
			return IsRtl;
		}
	}
	Font IRibbonControl.Font { get { return Font; } }
	RibbonThemeStyle IRibbonControl.RibbonStyle { get { return RibbonStyle; } }
	XStyleSet IRibbonControl.XStyleSet { get { return RootElement.StyleSet; } }
	ImageList IRibbonControl.SmallImageList { get { return _smallImageList; } }
	ImageList IRibbonControl.MediumImageList { get { return _mediumImageList; } }
	ImageList IRibbonControl.LargeImageList { get { return _largeImageList; } }
	/// <summary>
	/// Returns the designer only at design time and only after it reports Initialized; callers such
	/// as Load and ResetGlyphs treat null as no designer.
	/// </summary>
	IRibbonClientDesigner IRibbonControl.ClientDesigner
	{
		get
		{
			var site = Site;
			if (site != null && site.DesignMode)
			{
				var host = (IDesignerHost)site.GetService(typeof(IDesignerHost));
				if (host != null)
				{
					var designer = host.GetDesigner(this) as IRibbonClientDesigner;
					if (designer != null && designer.Initialized)
					{
						return designer;
					}
				}
			}
			return null;
		}
	}

	bool IRibbonControl.IsExternalTooltip
	{
		// True when an external SuperTooltip is assigned instead of the built-in tooltip.
		get { return SuperTooltip != null; }
	}

	C1SuperTooltipBase IRibbonControl.EffectiveTooltip
	{
		get { return EffectiveTooltip; }
	}

	ToolTipSettings IRibbonControl.ToolTipSettings
	{
		get { return ToolTipSettings; }
	}

	bool IRibbonControl.PermanentIDs
	{
		get { return PermanentIDs; }
	}

	Control IRibbonControl.PreviousFocus { get; set; }

	/// <summary>
	/// Shortcuts registered here are matched later by ProcessShortcut; passing Keys.None removes
	/// the item's shortcut.
	/// </summary>
	void IRibbonControl.AddShortcut(SharedItem item, Keys shortcut)
	{
		RegisterShortcut(item, shortcut);
	}

	void IRibbonControl.RemoveShortcut(SharedItem item)
	{
		UnregisterShortcut(item);
	}

	void IRibbonControl.Update(bool updateAppearance)
	{
		UpdateState(updateAppearance);
	}

	void IRibbonControl.Update(bool updateAppearance, bool updateLayout)
	{
		UpdateState(updateAppearance, updateLayout);
	}

	/// <summary>
	/// Marks settings, appearance and layout all dirty and lays out at once unless updates are
	/// suppressed.
	/// </summary>
	void IRibbonControl.UpdateState()
	{
		MarkAllDirty();
	}

	void IRibbonControl.RaiseRibbonEvent(IRibbonItem item, RibbonEventType type)
	{
		OnRibbonEvent(new RibbonItemEventArgs((Component)item, type));
	}

	void IRibbonControl.RaiseLinkClickedEvent(object sender, C1SuperLabelLinkClickedEventArgs e)
	{
		RaiseToolTipLinkClicked(sender, e);
	}

	#endregion

	#region ISupportDeserialization Members

	void ISupportDeserialization.RaiseControlHostFromXml(ControlHostFromXmlNodeEventArgs e)
	{
		OnControlHostFromXmlNode(e);
	}

	void ISupportDeserialization.RaiseItemDeserialized(ItemDeserializedEventArgs e)
	{
		OnItemDeserialized(e);
	}

	void ISupportDeserialization.RaiseGroupDeserialized(GroupDeserializedEventArgs e)
	{
		OnGroupDeserialized(e);
	}

	void ISupportDeserialization.RaiseTabDeserialized(TabDeserializedEventArgs e)
	{
		OnTabDeserialized(e);
	}

	void ISupportDeserialization.RaiseTabGroupDeserialized(TabGroupDeserializedEventArgs e)
	{
		OnTabGroupDeserialized(e);
	}

	#endregion

	#region IRibbonControl Members

	void IRibbonControl.RaiseUpdatingItemStyle(UpdatingItemStyleEventArgs e)
	{
		OnUpdatingItemStyle(e);
	}

	/// <summary>
	/// The handler receives a clone of the item's font, which is disposed when the call returns, so
	/// a handler must not keep e.Font; a replacement font goes in NewFont.
	/// </summary>
	void IRibbonControl.RaiseUpdatingItemFont(UpdatingItemFontEventArgs e)
	{
		using (var originalFont = e.Font.Clone() as Font)
		{
			e.Font = originalFont;
			OnUpdatingItemFont(e);
			// The font padding chosen by the handler is copied unconditionally, even if no new
			// font was set.
			e.HostElement.Style.FontPadding = e.FontPadding;
			// apply the font set by the event handler
			if (e.NewFont != null)
			{
				// The style is cloned before the font is changed and then assigned back, so the
				// element receives a new style object instead of a modified shared one.
				var style = e.HostElement.Style.Clone();
				style.Font = e.NewFont;
				e.HostElement.Style = style;
			}
		}
	}

	void IRibbonControl.EnsureMouseEntered()
	{
		OnMouseEnter(EventArgs.Empty);
	}
	void IRibbonControl.EnsureMouseLeaved()
	{
		OnMouseLeave(EventArgs.Empty);
	}

	#endregion IRibbonControl Members

	#region ISupportIDpi

	/// <summary>
	/// Glyphs are rescaled from the old DPI to the new one before the base rescales its constants,
	/// and then every cached group width is cleared because it was measured at the old DPI.
	/// </summary>
	protected override void RescaleConstantsForDpi(int deviceDpiOld, int deviceDpiNew)
	{
		RibbonStyle.RescaleGlyphs(deviceDpiOld, deviceDpiNew, this);
		base.RescaleConstantsForDpi(deviceDpiOld, deviceDpiNew);
		UpdateForHighDpi();
	}

	int ISupportDpi.LogicalToDeviceUnits(int value)
	{
		return base.LogicalToDeviceUnits(value);
	}

	Size ISupportDpi.LogicalToDeviceUnits(Size value)
	{
		return base.LogicalToDeviceUnits(value);
	}

	Thickness ISupportDpi.LogicalToDeviceUnits(int left, int top, int right, int bottom)
	{
		return LogicalToDeviceUnits(left, top, right, bottom);
	}

	Thickness ISupportDpi.LogicalToDeviceThickness(Thickness value)
	{
		return LogicalToDeviceThickness(value);
	}

	void ISupportDpi.ScaleBitmapLogicalToDevice(ref Bitmap bitmap)
	{
		base.ScaleBitmapLogicalToDevice(ref bitmap);
	}

	#endregion ISupportIDpi

	#region IRibbonItem Members

	// The ribbon control itself is never owned by another ribbon item.
	bool IRibbonItem.Initializing { get { return Initializing; } }
	string IRibbonItem.Name { get { return Name; } }
	/// <summary>
	/// The owner of the ribbon is always itself, so the setter ignores assignments.
	/// </summary>
	IRibbonControl IRibbonItem.RibbonControl { get { return this; } set { } }
	bool IRibbonItem.ParentVisible { get { return true; } }
	void IRibbonItem.OnParentVisibleUpdated() { }
	IRibbonItem IRibbonItem.Owner { get { return null; } }
	void IRibbonItem.SetOwner(IRibbonItem value, CollectionBase owner) { }
	RibbonItemTypeCode IRibbonItem.TypeCode { get { return RibbonItemTypeCode.Ribbon; } }
	Element IRibbonItem.ThisElement { get { return _ribbonElement; } }
	string IRibbonItem.TextLabel { get { return this.Text; } }
	IContainer IRibbonItem.Container { get { return base.Container; } }

	/// <summary>
	/// Items maps to QatItemsHolder and ExtraItems to ContextMenuItems; any other list type has no
	/// collection here.
	/// </summary>
	RibbonItemCollectionBase IRibbonItem.GetItems(ItemListType listType)
	{
		if (listType == ItemListType.Items)
		{
			return QatItemsHolder;
		}
		if (listType == ItemListType.ExtraItems)
		{
			return ContextMenuItems;
		}
		return null;
	}

	ElementList IRibbonItem.GetElements(ItemListType listType)
	{
		return null;
	}

	/// <summary>
	/// Item types offered by the collection editor for ContextMenuItems; other lists get no list
	/// from here.
	/// </summary>
	Type[] IRibbonItem.GetEditorNewItemTypes(ItemListType listType)
	{
		if (listType == ItemListType.ExtraItems)
		{
			return new Type[]
			{
				typeof (ButtonControl),
				typeof (RibbonColorPicker2),
				typeof (ColorPickerItem2),
				typeof (ComboBoxCore),
				typeof (RibbonGallery2),
				typeof (ColorGroupLabel),
				typeof (RibbonMenuItem),
				typeof (Separator2),
				typeof (SplitButton2),
				typeof (RibbonToggleButton2)
			};
		}
		return null;
	}

	/// <summary>
	/// Accepts an item by its TypeCode: the Items list takes buttons, check boxes, pickers, combo
	/// boxes, galleries, menus, numeric boxes, radio buttons, separators, split and toggle buttons;
	/// the ExtraItems list takes a different set that includes control hosts, labels and toggle
	/// groups. Anything else, and any other list type, is rejected.
	/// </summary>
	bool IRibbonItem.IsValidItem(IRibbonItem item, ItemListType listType)
	{
		var typeCode = item.TypeCode;
		if (listType == ItemListType.Items)
		{
			if (typeCode == RibbonItemTypeCode.Button
			|| typeCode == RibbonItemTypeCode.CheckBox
			|| typeCode == RibbonItemTypeCode.ColorPicker
			|| typeCode == RibbonItemTypeCode.ComboBox
			|| typeCode == RibbonItemTypeCode.DatePicker
			|| typeCode == RibbonItemTypeCode.FontComboBox
			|| typeCode == RibbonItemTypeCode.Gallery
			|| typeCode == RibbonItemTypeCode.Menu
			|| typeCode == RibbonItemTypeCode.NumericBox
			|| typeCode == RibbonItemTypeCode.RadioButton
			|| typeCode == RibbonItemTypeCode.Separator
			|| typeCode == RibbonItemTypeCode.SplitButton
			|| typeCode == RibbonItemTypeCode.TimePicker
			|| typeCode == RibbonItemTypeCode.ToggleButton
			)
			{
				return true;
			}
		}
		else if (listType == ItemListType.ExtraItems)
		{
			switch (typeCode)
			{
				case RibbonItemTypeCode.Button:
				case RibbonItemTypeCode.ColorPicker:
				case RibbonItemTypeCode.ColorPickerItem:
				case RibbonItemTypeCode.ComboBox:
				case RibbonItemTypeCode.ControlHost:
				case RibbonItemTypeCode.Gallery:
				case RibbonItemTypeCode.Label:
				case RibbonItemTypeCode.Menu:
				case RibbonItemTypeCode.Separator:
				case RibbonItemTypeCode.SplitButton:
				case RibbonItemTypeCode.ToggleButton:
				case RibbonItemTypeCode.ToggleGroup:
					return true;
			}
		}
		return false;
	}

	string IRibbonItem.GetEditorCaption(ItemListType listType)
	{
		if (listType == ItemListType.ExtraItems)
		{
			return C1.Win.Ribbon.Localization.Strings.MiscStrings.MenuItemsCE;
		}
		return null;
	}

	#endregion

	#region Load, Save

	/// <summary>
	/// Loads Ribbon settings from XML file.
	/// </summary>
	/// <param name="fileName">The name of the file to load.</param>
	/// <returns>True if successful.</returns>
	public bool Load(string fileName)
	{
		// Parses the file into an XmlDocument and passes it to Load(XmlDocument); parsing errors
		// from XmlDocument.Load propagate to the caller.
		XmlDocument doc = new XmlDocument();
		doc.Load(fileName);
		return Load(doc);
	}

	/// <summary>
	/// Loads Ribbon settings from XML stream.
	/// </summary>
	/// <param name="stream">The Stream from where to load.</param>
	/// <returns>True if successful.</returns>
	public bool Load(Stream stream)
	{
		XmlDocument doc = new XmlDocument();
		doc.Load(stream);
		return Load(doc);
	}

	/// <summary>
	/// Loads Ribbon settings from XmlDocument.
	/// </summary>
	/// <param name="doc">The document where the XML data is stored.</param>
	/// <returns>True if successful.</returns>
	public bool Load(XmlDocument doc)
	{
		// Returns false without changing anything when the document has no top-level ribbon
		// element.
		XmlNode root = doc.SelectSingleNode("ribbon");
		if (root == null) return false;

		// At design time the whole load is wrapped in a designer transaction; it is committed at
		// the end of the try block and cancelled in finally when an exception skipped the commit.
		IRibbonClientDesigner designer = ((IRibbonControl)this).ClientDesigner;
		DesignerTransaction transaction = null;
		if (designer != null)
		{
			transaction = designer.DesignerHost.CreateTransaction(DesignStrings.MiscStrings.LoadRibbonTemplate);
		}

		// Updates are suppressed and DeserializeInProgress is set for the whole load, and both are
		// reset in finally even when reading fails.
		BeginUpdate();
		DeserializeInProgress = true;
		try
		{
			// Shortcuts are dropped because every item is recreated below and registers its own
			// shortcut again while loading.
			ClearShortcuts();
			if (designer != null)
			{
				designer.ClearFloatieOwners();
			}

			// Each attribute is read with the same default that Save passes to XmlUtil.Write, so a
			// setting saved with its default value loads back to that value.
			this.AllowContextMenu = XmlUtil.Read(root, "allowContextMenu", true);
			this.AllowMinimize = XmlUtil.Read(root, "allowMinimize", true);
			this.AllowSimplifiedView = XmlUtil.Read(root, "allowSimplifiedView", true);
			string alignStr = XmlUtil.Read(root, "captionAlignment", string.Empty);
			// An empty or missing alignment means Center; a non-empty value is parsed with
			// Enum.Parse, which throws for names HorizontalAlignment does not define.
			if (alignStr.Length > 0)
			{
				CaptionAlignment = (HorizontalAlignment)Enum.Parse(typeof(HorizontalAlignment), alignStr);
			}
			else
			{
				CaptionAlignment = HorizontalAlignment.Center;
			}
			this.ChildCaptionInSquareBrackets = XmlUtil.Read(root, "childCaptionInSquareBrackets", false);
			this.HideTabHeaderRow = XmlUtil.Read(root, "hideTabHeaderRow", false);
			this.Minimized = XmlUtil.Read(root, "minimized", false);
			this.RestrictedGroupSizing = XmlUtil.Read(root, "restrictedGroupSizing", false);
			this.MinimumHeight = XmlUtil.Read(root, "minimumHeight", 0);
			this.MinimumWidth = XmlUtil.Read(root, "minimumWidth", 0);
			// TabPopupWidth defaults to -1 here; a stored value between 0 and 99 reaches the
			// setter, which hands it to ThrowIfLessThanMinimum.
			this.TabPopupWidth = XmlUtil.Read(root, "tabPopupWidth", -1);
			this.SupportsKeyTips = XmlUtil.Read(root, "supportsKeyTips", true);
			this.AltKeyPressDelay = XmlUtil.Read(root, "altKeyPressDelay", 800);
			this.CaptureF10Key = XmlUtil.Read(root, "captureF10Key", true);
			this.ShowContextualGroupsHeaders = XmlUtil.Read(root, "showContextualGroupsHeaders", true);

			// A missing viewMode means Full; a non-empty one goes through the ViewMode setter,
			// which only accepts a non-Full value when AllowSimplifiedView is true.
			string str = XmlUtil.Read(root, "viewMode", string.Empty);
			if (str.Length > 0)
			{
				this.ViewMode = (ViewMode)Enum.Parse(typeof(ViewMode), str);
			}
			else
			{
				this.ViewMode = ViewMode.Full;
			}

			str = XmlUtil.Read(root, "font", string.Empty);
			if (str.Length > 0)
			{
				// The font string is converted with the invariant culture, matching Save, so files
				// written on one machine read the same on another.
				TypeConverter fontConverter = TypeDescriptor.GetConverter(typeof(Font));
				Font = (Font)fontConverter.ConvertFromString(null, CultureInfo.InvariantCulture, str);
			}
			else
			{
				// No font is written in project, Font should be reset to the default value.
				ResetFont();
			}

			// Without a moreButton node only the more button's tooltip is reset.
			var xMoreButton = root.SelectSingleNode("moreButton");
			if (xMoreButton == null)
			{
				MoreButton.ResetToolTip();
			}
			else
			{
				MoreButton.LoadFromXml(xMoreButton);
			}

			// Older files without a toolTipSettings node keep just a maximum tooltip width in the
			// toolTipMaxWidth attribute, defaulting to 0.
			var xToolTip = root.SelectSingleNode("toolTipSettings");
			if (xToolTip == null)
			{
				InnerTooltip.MaximumWidth = XmlUtil.Read(root, "toolTipMaxWidth", 0);
			}
			else
			{
				ToolTipSettings.Load(xToolTip);
			}

			// The QAT collections are cleared and their change events muted until finally, so the
			// QAT does not react item by item while its content is rebuilt.
			Qat.ClearCollections();
			Qat.ItemLinks.SuspendEvents = true;
			Qat.HotItemLinks.SuspendEvents = true;
			var node = root.SelectSingleNode("qat");
			if (node != null)
			{
				Qat.Load(node, this);

				// At design time a part whose saved ID differs from its site name, ignoring case,
				// is renamed to a unique name derived from that ID, and the designer is told to
				// treat it as a floatie owner.
				if (DesignMode)
				{
					if (!string.IsNullOrEmpty(_qat.ID)
						&& string.Compare(_qat.Site.Name, _qat.ID, true) != 0)
					{
						_qat.Site.Name = DisplayHelpers.MakeUniqueName(_qat.Site.Container, _qat.ID);
					}
					if (designer != null)
					{
						designer.AddQatFloatieOwner(_qat);
					}
				}
				// ItemDeserialized is raised for the QAT after it loaded; the application menu and
				// the three toolbars follow the same pattern below.
				OnItemDeserialized(new ItemDeserializedEventArgs(_qat));
			}
			node = root.SelectSingleNode("appMenu");
			if (node != null)
			{
				ApplicationMenu.Load(node, this);

				if (DesignMode)
				{
					if (!string.IsNullOrEmpty(_application.ID)
						&& string.Compare(_application.Site.Name, _application.ID, true) != 0)
					{
						_application.Site.Name = DisplayHelpers.MakeUniqueName(_application.Site.Container, _application.ID);
					}
					if (designer != null)
					{
						designer.AddAppMenuFloatieOwner(_application);
					}
				}
				OnItemDeserialized(new ItemDeserializedEventArgs(_application));
			}
			node = root.SelectSingleNode("topToolBar");
			if (node != null)
			{
				TopToolBar.Load(node, this);

				if (DesignMode)
				{
					if (!string.IsNullOrEmpty(_topToolBar.ID)
						&& string.Compare(_topToolBar.Site.Name, _topToolBar.ID, true) != 0)
					{
						_topToolBar.Site.Name = DisplayHelpers.MakeUniqueName(_topToolBar.Site.Container, _topToolBar.ID);
					}
					if (designer != null)
					{
						designer.AddTopToolBarFloatieOwner(_topToolBar);
					}
				}
				OnItemDeserialized(new ItemDeserializedEventArgs(_topToolBar));
			}
			node = root.SelectSingleNode("bottomToolBar");
			if (node != null)
			{
				BottomToolBar.Load(node, this);

				if (DesignMode)
				{
					if (!string.IsNullOrEmpty(_bottomToolbar.ID)
						&& string.Compare(_bottomToolbar.Site.Name, _bottomToolbar.ID, true) != 0)
					{
						_bottomToolbar.Site.Name = DisplayHelpers.MakeUniqueName(_bottomToolbar.Site.Container, _bottomToolbar.ID);
					}
					if (designer != null)
					{
						designer.AddBottomToolBarFloatieOwner(_bottomToolbar);
					}
				}
				OnItemDeserialized(new ItemDeserializedEventArgs(_bottomToolbar));
			}
			node = root.SelectSingleNode("configToolBar");
			if (node != null)
			{
				ConfigToolBar.Load(node, this);

				if (DesignMode)
				{
					if (!string.IsNullOrEmpty(_configToolBar.ID)
						&& string.Compare(_configToolBar.Site.Name, _configToolBar.ID, true) != 0)
					{
						_configToolBar.Site.Name = DisplayHelpers.MakeUniqueName(_configToolBar.Site.Container, _configToolBar.ID);
					}
					if (designer != null)
					{
						designer.AddConfigToolBarFloatieOwner(_configToolBar);
					}
				}
				OnItemDeserialized(new ItemDeserializedEventArgs(_configToolBar));
			}

			// The existing QAT items are disposed before the new ones are read, so loading
			// replaces the list rather than appending to it.
			QatItemsHolder.ClearAndDisposeItemsDirect();
			node = root.SelectSingleNode("qatItems");
			if (node != null)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child.NodeType == XmlNodeType.Element)
					{
						// Each item is created from its node, added to the collection and only
						// then loaded, so Load runs on an item that already belongs to the
						// collection; non-element nodes such as comments are skipped.
						RibbonItem2 item = RibbonItem2.Create(child, this);
						QatItemsHolder.Add(item);
						item.Load(child, this);
						OnItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}

			ContextMenuItems.ClearAndDisposeItemsDirect();
			node = root.SelectSingleNode("contextMenuItems");
			if (node != null)
			{
				foreach (XmlNode child in node.ChildNodes)
				{
					if (child.NodeType == XmlNodeType.Element)
					{
						RibbonItem2 item = RibbonItem2.Create(child, this);
						ContextMenuItems.Add(item);
						item.Load(child, this);
						OnItemDeserialized(new ItemDeserializedEventArgs(item));
					}
				}
			}

			// Tabs are replaced in the same way: the name comes from the id attribute and is set
			// before the tab is added, and the tab reads its content after it is in the
			// collection.
			Tabs.ClearAndDisposeTabs();
			XmlNodeList tabNodes = root.SelectNodes("tabs/tab");
			foreach (XmlNode tabNode in tabNodes)
			{
				RibbonTabItem tab = new RibbonTabItem();
				tab.Name = XmlUtil.Read(tabNode, "id", string.Empty);
				Tabs.Add(tab);
				tab.Load(tabNode, this);
			}

			ContextualTabGroups.ClearAndDisposeTabGroups();
			XmlNodeList groupNodes = root.SelectNodes("tabGroups/tabGroup");
			foreach (XmlNode node1 in groupNodes)
			{
				ContextualTabGroup group = new ContextualTabGroup();
				group.Name = XmlUtil.Read(node1, "id", string.Empty);
				ContextualTabGroups.Add(group);
				group.Load(node1, this);
			}

			// The header image is read last among the ribbon's own settings; a missing attribute
			// is assigned as well, through HeaderWatermark.
			HeaderWatermark = XmlUtil.ReadImage(root, "headerImage");

			// The QAT lists are rebuilt once all items exist, because QAT entries can refer to
			// items in tabs and toolbars loaded above.
			Qat.RebuildItemLists();
			OnRibbonDeserialized(EventArgs.Empty);

			// The designer is notified of change on each part it does not see through normal
			// serialization.
			if (designer != null)
			{
				designer.Changed(Qat, null);
				designer.Changed(ApplicationMenu, null);
				designer.Changed(TopToolBar, null);
				designer.Changed(ConfigToolBar, null);
				designer.Changed(BottomToolBar, null);
			}
			// Clearing the reference after the commit stops finally from cancelling an already
			// committed transaction.
			if (transaction != null)
			{
				transaction.Commit();
				transaction = null;
			}
		}
		finally
		{
			if (transaction != null)
			{
				transaction.Cancel();
			}
			// Finally always runs: it cancels an uncommitted transaction, re-enables QAT events,
			// clears the deserializing flag and releases the update counter raised at the start.
			Qat.ItemLinks.SuspendEvents = false;
			Qat.HotItemLinks.SuspendEvents = false;
			DeserializeInProgress = false;
			EndUpdate();
		}
		// after loading, the selection must follow the new content
		SelectFirstVisibleTab(null);
		// Only a missing ribbon element produces false; other failures surface as exceptions.
		return true;
	}

	/// <summary>
	/// Saves Ribbon settings to XML file.
	/// </summary>
	/// <param name="fileName">The name of the file to save.</param>
	public void Save(string fileName)
	{
		// Writes indented UTF-8 to the file, and the writer is disposed when Save returns or
		// throws.
		using (XmlTextWriter wr = new XmlTextWriter(fileName, Encoding.UTF8))
		{
			wr.Formatting = Formatting.Indented;
			Save(wr);
		}
	}

	/// <summary>
	/// Saves Ribbon settings to the Stream object.
	/// </summary>
	/// <param name="stream">The Stream where to save.</param>
	public void Save(Stream stream)
	{
		// Same as the file overload; disposing the writer at the end also closes the stream passed
		// in.
		using (XmlTextWriter wr = new XmlTextWriter(stream, Encoding.UTF8))
		{
			wr.Formatting = Formatting.Indented;
			Save(wr);
		}
	}

	/// <summary>
	/// Saves Ribbon settings to the XmlTextWriter.
	/// </summary>
	/// <param name="writer">An <see cref="XmlTextWriter"/> instance as a destination for XML data.</param>
	public void Save(XmlTextWriter writer)
	{
		// Writes one ribbon element: attributes first, because XmlTextWriter does not accept
		// attributes after a child element, then the child nodes for parts, item lists, tabs and
		// tab groups.
		writer.WriteStartElement("ribbon");

		XmlUtil.Write(writer, "allowContextMenu", AllowContextMenu, true);
		XmlUtil.Write(writer, "allowMinimize", AllowMinimize, true);
		XmlUtil.Write(writer, "allowSimplifiedView", AllowSimplifiedView, true);
		// Alignment and viewMode are written only when they differ from Center and Full, the
		// values Load assumes when they are absent.
		if (CaptionAlignment != HorizontalAlignment.Center)
		{
			writer.WriteAttributeString("captionAlignment", CaptionAlignment.ToString());
		}
		XmlUtil.Write(writer, "childCaptionInSquareBrackets", ChildCaptionInSquareBrackets, false);
		XmlUtil.Write(writer, "hideTabHeaderRow", HideTabHeaderRow, false);
		XmlUtil.Write(writer, "minimized", Minimized, false);
		XmlUtil.Write(writer, "restrictedGroupSizing", RestrictedGroupSizing, false);
		XmlUtil.Write(writer, "minimumHeight", MinimumHeight, 0);
		XmlUtil.Write(writer, "minimumWidth", MinimumWidth, 0);
		XmlUtil.Write(writer, "tabPopupWidth", TabPopupWidth, -1);
		XmlUtil.Write(writer, "supportsKeyTips", SupportsKeyTips, true);
		XmlUtil.Write(writer, "altKeyPressDelay", AltKeyPressDelay, 800);
		XmlUtil.Write(writer, "captureF10Key", CaptureF10Key, true);
		XmlUtil.Write(writer, "showContextualGroupsHeaders", ShowContextualGroupsHeaders, true);

		if (ViewMode != ViewMode.Full)
		{
			writer.WriteAttributeString("viewMode", ViewMode.ToString());
		}

		if (HeaderWatermark != null)
		{
			XmlUtil.WriteImage(writer, "headerImage", HeaderWatermark);
		}

		// Serialize font only if it is not the default one.
		var shouldSerializeMethod = GetType().GetMethod("ShouldSerializeFont", BindingFlags.Instance | BindingFlags.NonPublic);
		// ShouldSerializeFont is looked up by reflection; the font attribute is written only when
		// the method is found and returns true, and Load otherwise resets the font to its default.
		if (shouldSerializeMethod != null && (bool)shouldSerializeMethod.Invoke(this, null))
		{
			var converter = TypeDescriptor.GetConverter(typeof(Font));
			string str = converter.ConvertToString(null, CultureInfo.InvariantCulture, Font);
			writer.WriteAttributeString("font", str);
		}

		// The parts are written in this order, but Load finds each by element name, so the order
		// of these child nodes does not matter when reading.
		MoreButton.SaveToXml(writer);
		ToolTipSettings.Save(writer);
		ApplicationMenu.Save(writer);
		Qat.Save(writer);
		TopToolBar.Save(writer);
		ConfigToolBar.Save(writer);
		BottomToolBar.Save(writer);

		// The qatItems and contextMenuItems elements are written even when empty; Load clears both
		// lists either way.
		writer.WriteStartElement("qatItems");
		foreach (RibbonItem2 item in QatItemsHolder)
		{
			item.Save(writer);
		}
		writer.WriteEndElement(); // qatItems

		writer.WriteStartElement("contextMenuItems");
		foreach (RibbonItem2 item in ContextMenuItems)
		{
			item.Save(writer);
		}
		writer.WriteEndElement(); // contextMenuItems

		writer.WriteStartElement("tabs");
		foreach (RibbonTabItem tab in Tabs)
		{
			tab.Save(writer);
		}
		writer.WriteEndElement(); // tabs

		writer.WriteStartElement("tabGroups");
		foreach (ContextualTabGroup group in ContextualTabGroups)
		{
			group.Save(writer);
		}
		writer.WriteEndElement(); // tabGroups

		writer.WriteEndElement(); // ribbon
	}

	#endregion

	/// <summary>
	/// The backstage view belonging to the current control.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public BackstageViewHost BackstageView
	{
		// Assigning a backstage view detaches the previous one from the root and from this owner
		// first, then attaches the new one and reapplies the current style so it gets themed.
		get => _backstageView;
		set
		{
			if (_backstageView != null)
			{
				_ribbonElement?.RemoveBackstageView();
				((IRibbonItem)_backstageView).SetOwner(null, null);
			}

			_backstageView = value;

			if (_backstageView != null)
			{
				((IRibbonItem)_backstageView).SetOwner(this, null);

				_ribbonElement?.SetBackstageView(_backstageView);
				_ribbonElement?.ApplyCurrentStyle();
			}
			else
			{
				// Without a backstage view the application menu is made visible again.
				ApplicationMenu.Visible = true;
			}

			// Tab header row visibility is recomputed because the compact application menu depends
			// on which of the two is present.
			UpdateTHRVisibility();
		}
	}

	/// <summary>
	/// Gets the object that represents the Application menu at the top-left corner of the Ribbon.
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.ApplicationMenu", "Gets the object that represents the Application menu at the top-left corner of the Ribbon.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public ApplicationMenuHandle ApplicationMenu
	{
		// The application menu is created on first read, so this getter never returns null;
		// ApplicationMenuHolder exposes the raw field for serialization.
		get
		{
			if (_application == null)
			{
				CreateApplicationMenu(new ApplicationMenuHandle());
			}
			return _application;
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public ApplicationMenuHandle ApplicationMenuHolder
	{
		get { return _application; }
		set
		{
			// Assigning the same object is a no-op. Replacing an existing menu throws
			// ApplicationException outside design mode.
			if (!ReferenceEquals(_application, value))
			{
				if (_application != null)
				{
					if (!DesignMode)
					{
						throw new ApplicationException(C1.Win.Ribbon.Localization.Strings.MiscStrings.ApplicationMenuAlreadyAssigned);
					}

					// At design time the root is destroyed before the old menu is disposed, since
					// the root's element tree contains the menu's element; the root is rebuilt
					// lazily on the next RootElement read.
					DestroyRoot();
					_application.Dispose();
					_application = null;
				}

				if (value != null)
				{
					CreateApplicationMenu(value);
				}
			}
		}
	}

	/// <summary>
	/// Detaches the menu's element from its parent in the root's tree so that disposing the root
	/// resources does not touch it; the four methods of the same shape below do the same for the
	/// QAT and the toolbars.
	/// </summary>
	private void RemoveApplicationOwnership()
	{
		if (_application != null)
		{
			var parent = _application.XRibbonElement.Parent;
			if (parent != null)
			{
				parent.Children.Remove(_application.XRibbonElement);
			}
		}
	}

	/// <summary>
	/// Gets the object that represents the Quick Access Toolbar (QAT).
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.Qat", "Gets the object that represents the Quick Access Toolbar (QAT).")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonQat2 Qat
	{
		// Created on first read, like ApplicationMenu, and the same holder pattern below applies
		// to the QAT, config toolbar, top toolbar and bottom toolbar.
		get
		{
			if (_qat == null)
			{
				CreateQat(new RibbonQat2());
			}
			return _qat;
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public RibbonQat2 QatHolder
	{
		get { return _qat; }
		set
		{
			// Same replacement rules as ApplicationMenuHolder: an exception at run time, destroy
			// the root and dispose the old QAT at design time.
			if (!ReferenceEquals(_qat, value))
			{
				if (_qat != null)
				{
					if (!DesignMode)
					{
						throw new ApplicationException(C1.Win.Ribbon.Localization.Strings.MiscStrings.QatAlreadyAssigned);
					}
					DestroyRoot();
					_qat.Dispose();
					_qat = null;
				}
				if (value != null)
				{
					CreateQat(value);
				}
			}
		}
	}

	private void RemoveQatOwnership()
	{
		if (_qat != null)
		{
			var parent = _qat.XRibbonElement.Parent;
			if (parent != null)
			{
				parent.Children.Remove(_qat.XRibbonElement);
			}
		}
	}

	/// <summary>
	/// Gets the object that represents the toolbar in the same line with the tab headers.
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.ConfigToolBar", "Gets the object that represents the toolbar in the same line with the tab headers.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public ConfigToolBarControl ConfigToolBar
	{
		get
		{
			if (_configToolBar == null)
			{
				CreateConfigToolBar(new ConfigToolBarControl());
			}
			return _configToolBar;
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public ConfigToolBarControl ConfigToolBarHolder
	{
		get { return _configToolBar; }
		set
		{
			if (!ReferenceEquals(_configToolBar, value))
			{
				if (_configToolBar != null)
				{
					if (!DesignMode)
					{
						throw new ApplicationException(C1.Win.Ribbon.Localization.Strings.MiscStrings.ConfigToolBarAlreadyAssigned);
					}

					DestroyRoot();
					_configToolBar.Dispose();
					_configToolBar = null;
				}

				if (value != null)
				{
					CreateConfigToolBar(value);
				}
			}
		}
	}

	private void RemoveConfigToolBarOwnership()
	{
		if (_configToolBar != null)
		{
			var parent = _configToolBar.XRibbonElement.Parent;
			if (parent != null)
			{
				parent.Children.Remove(_configToolBar.XRibbonElement);
			}
		}
	}

	/// <summary>
	/// A toolbar at the window title bar, beside the system buttons.
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.TopToolBar", "A toolbar at the window title bar, beside the system buttons.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public TopToolBarItem TopToolBar
	{
		get
		{
			if (_topToolBar == null)
			{
				CreateTopToolBar(new TopToolBarItem());
			}
			return _topToolBar;
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public TopToolBarItem TopToolBarHolder
	{
		get { return _topToolBar; }
		set
		{
			if (!ReferenceEquals(_topToolBar, value))
			{
				if (_topToolBar != null)
				{
					if (!DesignMode)
					{
						throw new ApplicationException(C1.Win.Ribbon.Localization.Strings.MiscStrings.TopToolBarAlreadyAssigned);
					}

					DestroyRoot();
					_topToolBar.Dispose();
					_topToolBar = null;
				}

				if (value != null)
				{
					CreateTopToolBar(value);
				}
			}
		}
	}

	private void RemoveTopToolBarOwnership()
	{
		if (_topToolBar != null)
		{
			var parent = _topToolBar.XRibbonElement.Parent;
			if (parent != null)
			{
				parent.Children.Remove(_topToolBar.XRibbonElement);
			}
		}
	}

	/// <summary>
	/// A toolbar that appears below the Ribbon.
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.BottomToolBar", "A toolbar that appears below the Ribbon.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public BottomToolBarControl BottomToolBar
	{
		get
		{
			if (_bottomToolbar == null)
			{
				CreateBottomToolBar(new BottomToolBarControl());
			}
			return _bottomToolbar;
		}
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	public BottomToolBarControl BottomToolBarHolder
	{
		get { return _bottomToolbar; }
		set
		{
			if (!ReferenceEquals(_bottomToolbar, value))
			{
				if (_bottomToolbar != null)
				{
					if (!DesignMode)
					{
						throw new ApplicationException(C1.Win.Ribbon.Localization.Strings.MiscStrings.BottomToolBarAlreadyAssigned);
					}

					DestroyRoot();
					_bottomToolbar.Dispose();
					_bottomToolbar = null;
				}

				if (value != null)
				{
					CreateBottomToolBar(value);
				}
			}
		}
	}

	private void RemoveBottomToolBarOwnership()
	{
		if (_bottomToolbar != null)
		{
			var parent = _bottomToolbar.XRibbonElement.Parent;
			if (parent != null)
			{
				parent.Children.Remove(_bottomToolbar.XRibbonElement);
			}
		}
	}

	/// <summary>
	/// Read through IRibbonControl.PermanentIDs; this class only stores the value.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Visible)]
	[DefaultValue(false)]
	public bool PermanentIDs { get; set; }

	/// <summary>
	/// The items stored in the Quick Access Toolbar (Qat).
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonItemCollection2 QatItemsHolder { get; }

	/// <summary>
	/// The collection of menu items displayed with the ShowContextMenu method.
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.ContextMenuItems", "The collection of menu items displayed with the ShowContextMenu method.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonItemCollection2 ContextMenuItems { get; }

	/// <summary>
	/// Each ShouldSerialize method tells the designer to skip the collection or settings object
	/// when it has no content or only default values.
	/// </summary>
	protected bool ShouldSerializeContextMenuItems()
	{
		return ContextMenuItems.Count > 0;
	}

	/// <summary>
	/// Indicates whether the special context menu should appear when a user clicks the Ribbon with the right mouse button.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.AllowContextMenu", "Indicates whether the special context menu should appear when a user clicks the Ribbon with the right mouse button.")]
	[DefaultValue(true)]
	public bool AllowContextMenu { get; set; }

	/// <summary>
	/// Gets or sets whether the Ribbon can be minimized.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.AllowMinimize", "Gets or sets whether the Ribbon can be minimized.")]
	[DefaultValue(true)]
	public bool AllowMinimize
	{
		// Turning minimizing off while the ribbon is minimized toggles it back open, and the
		// backstage visibility is refreshed; both steps are skipped during initialization.
		get { return _allowMinimize; }
		set
		{
			if (_allowMinimize != value)
			{
				_allowMinimize = value;
				if (!value && !Initializing && RootElement.IsHidden)
				{
					RootElement.ToggleMinimized();
				}
				if (!Initializing)
				{
					RootElement.UpdateBackstageVisibility();
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets whether the Ribbon can be simplified.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.AllowSimplifiedView", "Gets or sets whether the Ribbon can be simplified.")]
	[DefaultValue(true)]
	public bool AllowSimplifiedView
	{
		get { return _allowSimplifiedView; }
		set
		{
			if (_allowSimplifiedView != value)
			{
				_allowSimplifiedView = value;
				// Turning simplified view off while it is showing schedules a view check and a
				// layout pass, which rebuilds the full layout.
				if (!value && !Initializing && RootElement.IsSimplifiedView)
				{
					_checkViewMode = true;
					UpdateState(false, true);
				}
				if (!Initializing)
				{
					RootElement.UpdateBackstageVisibility();
				}
			}
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public bool HideAppMenuWithTHR
	{
		// Changing this while the tab header row is hidden shows the row and hides it again, so
		// the HideTabHeaderRow setter reruns UpdateTHRVisibility with the new value.
		get { return _hideAppMenuWithTabBar; }
		set
		{
			if (_hideAppMenuWithTabBar != value)
			{
				if (!HideTabHeaderRow)
				{
					_hideAppMenuWithTabBar = value;
					return;
				}
				HideTabHeaderRow = false;
				_hideAppMenuWithTabBar = value;
				HideTabHeaderRow = true;
			}
		}
	}

	/// <summary>
	/// Indicates if the tab header row (including the application menu and config toolbar) is hidden.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.HideTabHeaderRow", "Indicates if the tab header row (including the application menu and config toolbar) is hidden.")]
	[DefaultValue(false)]
	public bool HideTabHeaderRow
	{
		get { return _hideTabHeaderRow; }
		set
		{
			if (_hideTabHeaderRow != value)
			{
				_hideTabHeaderRow = value;
				// Before the root exists only the field changes; CreateRoot applies it later
				// through UpdateTHRVisibility.
				if (_ribbonElement != null)
				{
					UpdateTHRVisibility();
					UpdateState(true, true);
				}
			}
		}
	}

	/// <summary>
	/// Indicates whether the RibbonGroup sizing is limited to the Maximized and Collapsed states.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.RestrictedGroupSizing", "Indicates whether the RibbonGroup sizing is limited to the Maximized and Collapsed states.")]
	[DefaultValue(false)]
	public bool RestrictedGroupSizing
	{
		get { return _restrictedSizing; }
		set
		{
			if (_restrictedSizing != value)
			{
				_restrictedSizing = value;
				// Group sizing rules changed, so a layout pass is requested without reapplying the
				// theme.
				UpdateState(false, true);
			}
		}
	}

	/// <summary>
	/// Indicates whether the Ribbon is in minimized state.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.Minimized", "Indicates whether the Ribbon is in minimized state.")]
	[DefaultValue(false)]
	public bool Minimized
	{
		// Until a pending value has been applied, the getter reports the requested value rather
		// than the root element's IsHidden state.
		get
		{
			return _collapseSet ? _collapsed : RootElement.IsHidden;
		}
		set
		{
			// With minimizing disallowed the setter does nothing, and no pending value is kept
			// either.
			if (!AllowMinimize)
			{
				return;
			}
			// The state is toggled at once only when the control is visible, not initializing, not
			// suppressed and actually in the other state; otherwise the value is kept and
			// ApplyPendingMinimized applies it later from EndUpdate or OnVisibleChanged.
			if (Visible && !Initializing && !SuppressLayout && RootElement.IsHidden != value)
			{
				RootElement.ToggleMinimized();
				return;
			}
			_collapsed = value;
			_collapseSet = true;
		}
	}

	/// <summary>
	/// The view mode of the ribbon.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.ViewMode", "The view mode of C1Ribbon.")]
	[DefaultValue(ViewMode.Full)]
	public ViewMode ViewMode
	{
		get { return _viewMode; }
		set
		{
			if (_viewMode != value)
			{
				// Full is always accepted; any other value becomes Simplified, but only while
				// AllowSimplifiedView is true, and is silently ignored otherwise.
				if (value == ViewMode.Full)
				{
					_viewMode = ViewMode.Full;
					_checkViewMode = true;
					UpdateState(false, true);
					return;
				}
				if (this.AllowSimplifiedView)
				{
					_viewMode = ViewMode.Simplified;
					_checkViewMode = true;
					UpdateState(false, true);
				}
			}
		}
	}

	/// <summary>
	/// Gets or sets the minimum width of Ribbon's parent container.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.MinimumWidth", "Gets or sets the minimum width of Ribbon's parent container.")]
	[DefaultValue(0)]
	[Localizable(true)]
	public int MinimumWidth
	{
		// A new minimum immediately rechecks the parent size, which may hide or reshow the ribbon
		// through UpdateMinMaxSize.
		get { return _minWidth; }
		set
		{
			if (_minWidth != value)
			{
				_minWidth = value;
				UpdateMinMaxSize();
			}
		}
	}

	/// <summary>
	/// Gets or sets the minimum height of Ribbon's parent container.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.MinimumHeight", "Gets or sets the minimum height of Ribbon's parent container.")]
	[DefaultValue(0)]
	[Localizable(true)]
	public int MinimumHeight
	{
		get { return _minHeight; }
		set
		{
			if (_minHeight != value)
			{
				_minHeight = value;
				UpdateMinMaxSize();
			}
		}
	}

	/// <summary>
	/// Gets or sets the maximum width of the tab popup window when the Ribbon is minimized. If -1, the popup
	/// window is stretched to the whole width of the owner window.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.TabPopupWidth", "Gets or sets the maximum width of the tab popup window when the Ribbon is minimized. If -1, the popup window is stretched to the whole width of the owner window.")]
	[DefaultValue(-1)]
	[Localizable(true)]
	public int TabPopupWidth
	{
		get { return _tabPopupWidth; }
		set
		{
			if (_tabPopupWidth != value)
			{
				// -1 is the only value below MinimumTabPopupWidth that is stored without passing
				// through ThrowIfLessThanMinimum.
				if (value < MinimumTabPopupWidth && value != -1)
				{
					DisplayHelpers.ThrowIfLessThanMinimum("C1Ribbon.TabPopupWidth", value, MinimumTabPopupWidth);
				}
				_tabPopupWidth = value;
			}
		}
	}

	/// <summary>
	/// Indicates whether the Ribbon can receive the input focus.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.Selectable", "Indicates whether the Ribbon can receive the input focus.")]
	[DefaultValue(false)]
	public bool Selectable
	{
		// Maps straight onto the Selectable control style, which the constructor turns off.
		get { return GetStyle(ControlStyles.Selectable); }
		set { SetStyle(ControlStyles.Selectable, value); }
	}

	/// <summary>
	/// Indicates whether the Ribbon can show KeyTips.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.SupportsKeyTips", "Indicates whether the Ribbon can show KeyTips.")]
	[DefaultValue(true)]
	public bool SupportsKeyTips { get; set; }

	/// <summary>
	/// Delay (in milliseconds) after pressing the Alt key before displaying KeyTips.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.AltKeyPressDelay", "Delay (in milliseconds) after pressing the Alt key before displaying KeyTips.")]
	[DefaultValue(800)]
	public int AltKeyPressDelay
	{
		get { return _altKeyPressDelay; }
		set
		{
			// Negative delays are clamped to 0 before comparing, and the key tip timer is only
			// updated when the value changes.
			if (value < 0)
			{
				value = 0;
			}
			if (_altKeyPressDelay != value)
			{
				_altKeyPressDelay = value;
				_keyTips.SetTimerInterval(value);
			}
		}
	}

	/// <summary>
	/// Indicates whether the F10 key can be used for displaying KeyTips.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.CaptureF10Key", "Indicates whether the F10 key can be used for displaying KeyTips.")]
	[DefaultValue(true)]
	public bool CaptureF10Key { get; set; }

	protected bool ShouldSerializeMoreButton()
	{
		return DisplayHelpers.HasNonDefaultProperties(MoreButton);
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool CaptureAltKeyInTerminalSession { get; set; }

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool NoSysKeyUp { get; set; }

	/// <summary>
	/// True while the key tip manager has active scopes.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public bool KeyTipsVisible => _keyTips.HasActiveScopes;

	/// <summary>
	/// Specifies how the form caption is horizontally aligned.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.CaptionAlignment", "Specifies how the form caption is horizontally aligned.")]
	[DefaultValue(HorizontalAlignment.Center)]
	public HorizontalAlignment CaptionAlignment
	{
		get { return _captionAlignment; }
		set
		{
			if (_captionAlignment != value)
			{
				_captionAlignment = value;
				Invalidate();
			}
		}
	}

	/// <summary>
	/// Indicates if the title of a maximized MDI child window should appear in square brackets after the main Form's title.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.ChildCaptionInSquareBrackets", "Indicates if the title of a maximized MDI child window should appear in square brackets after the main Form's title.")]
	[DefaultValue(false)]
	public bool ChildCaptionInSquareBrackets
	{
		get { return _captionInSquareBrackets; }
		set
		{
			if (_captionInSquareBrackets != value)
			{
				_captionInSquareBrackets = value;
				Invalidate();
			}
		}
	}

	/// <summary>
	/// Specifies an image displayed as the header watermark.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.HeaderWatermark", "Specifies an image displayed as the header watermark.")]
	[DefaultValue(null)]
	public Image HeaderWatermark
	{
		get { return _headerWatermark; }
		set
		{
			if (!ReferenceEquals(_headerWatermark, value))
			{
				_headerWatermark = value;
				// Any cached dimmed copy belongs to the old image, so it is released before
				// repainting.
				ReleaseGlassImage();
				Invalidate();
			}
		}
	}

	/// <summary>
	/// The ImageList to get the small images to display on the Ribbon.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.SmallImageList", "The ImageList to get the small images to display on the Ribbon.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DefaultValue(null)]
	public ImageList SmallImageList
	{
		get { return _smallImageList; }
		set
		{
			if (!ReferenceEquals(_smallImageList, value))
			{
				// Handlers move from the old image list to the new one: a recreated handle
				// triggers a full update, and disposal of the list clears this reference through
				// OnSmallImageListDisposed.
				if (_smallImageList != null)
				{
					_smallImageList.RecreateHandle -= Image_RecreateHandle;
					_smallImageList.Disposed -= OnSmallImageListDisposed;
				}

				_smallImageList = value;

				if (value != null)
				{
					value.RecreateHandle += Image_RecreateHandle;
					value.Disposed += OnSmallImageListDisposed;
				}

				// Appearance and layout are both marked dirty because image sizes can change item
				// sizes.
				UpdateState(true, true);
			}
		}
	}

	/// <summary>
	/// The ImageList to get the medium images to display on the Ribbon.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.MediumImageList", "The ImageList to get the medium images to display on the Ribbon.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DefaultValue(null)]
	public ImageList MediumImageList
	{
		// Same handler swap and full update as SmallImageList, for the medium images.
		get { return _mediumImageList; }
		set
		{
			if (!ReferenceEquals(_mediumImageList, value))
			{
				if (_mediumImageList != null)
				{
					_mediumImageList.RecreateHandle -= Image_RecreateHandle;
					_mediumImageList.Disposed -= OnMediumImageListDisposed;
				}
				_mediumImageList = value;
				if (value != null)
				{
					value.RecreateHandle += Image_RecreateHandle;
					value.Disposed += OnMediumImageListDisposed;
				}
				UpdateState(true, true);
			}
		}
	}

	/// <summary>
	/// The ImageList to get the large images to display on the Ribbon.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.LargeImageList", "The ImageList to get the large images to display on the Ribbon.")]
	[RefreshProperties(RefreshProperties.Repaint)]
	[DefaultValue(null)]
	public ImageList LargeImageList
	{
		// Same handler swap and full update as SmallImageList, for the large images.
		get { return _largeImageList; }
		set
		{
			if (!ReferenceEquals(_largeImageList, value))
			{
				if (_largeImageList != null)
				{
					_largeImageList.RecreateHandle -= Image_RecreateHandle;
					_largeImageList.Disposed -= OnLargeImageListDisposed;
				}

				_largeImageList = value;

				if (value != null)
				{
					value.RecreateHandle += Image_RecreateHandle;
					value.Disposed += OnLargeImageListDisposed;
				}

				UpdateState(true, true);
			}
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonThemeStyle RibbonStyle
	{
		get
		{
			// The default style is created on first use with the current theme color and
			// lightness, its glyphs scaled for the device DPI, and its StyleChanged event hooked.
			if (_ribbonStyle == null)
			{
				_ribbonStyle = new RibbonThemeStyle();
				_ribbonStyle.BeginUpdate();
				_ribbonStyle.ApplyDefaults(RibbonThemeStyle.CurrentColor, RibbonThemeStyle.CurrentLightness);
				_ribbonStyle.RescaleGlyphs(GetDeviceDpi(), GetDeviceDpi(), this);
				_ribbonStyle.EndUpdate();
				_ribbonStyle.StyleChanged += StylePropertyChanged;
			}
			return _ribbonStyle;
		}
		set
		{
			if (ReferenceEquals(_ribbonStyle, value))
			{
				return;
			}
			// The previous style is unhooked and disposed, so a style object replaced here cannot
			// be reused afterwards; the control owns the style it holds.
			DisposeStyle();
			_ribbonStyle = value;
			if (value != null)
			{
				_ribbonStyle.StyleChanged += StylePropertyChanged;
			}
			// Called directly so a new style, or null, takes effect at once; a later read of
			// RibbonStyle while the field is null creates a fresh default.
			StylePropertyChanged(this, EventArgs.Empty);
		}
	}

	/// <summary>
	/// A style change marks the style dirty, clears every cached group width, and requests a full
	/// update.
	/// </summary>
	private void StylePropertyChanged(object sender, EventArgs e)
	{
		StyleDirty = true;
		UpdateForHighDpi();
		MarkAllDirty();
	}

	/// <summary>
	/// The properties of the built-in tooltip.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.ToolTipSettings", "Gets or sets the properties of the built-in tooltip.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public ToolTipSettings ToolTipSettings { get; }

	protected bool ShouldSerializeToolTipSettings()
	{
		return DisplayHelpers.HasNonDefaultProperties(ToolTipSettings);
	}

	/// <summary>
	/// Gets the tabs collection of the ribbon.
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.Tabs", "Gets the tabs collection of this C1Ribbon.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonTabCollection2 Tabs { get; }

	protected bool ShouldSerializeTabs()
	{
		return Tabs.Count > 0;
	}

	/// <summary>
	/// Gets the collection of contextual tab groups.
	/// </summary>
	[C1Category("Items")]
	[C1Description("C1Ribbon.ContextualTabGroups", "Gets the collection of contextual tab groups.")]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
	public RibbonTabGroupCollection2 ContextualTabGroups { get; }

	protected bool ShouldSerializeContextualTabGroups()
	{
		return ContextualTabGroups.Count > 0;
	}

	/// <summary>
	/// The value indicating whether the headers of contextual groups are displayed.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.ShowContextualGroupsHeaders", "The value indicating whether the headers of contextual groups are displayed.")]
	[DefaultValue(true)]
	public bool ShowContextualGroupsHeaders
	{
		get { return _showContexutalGroupsHeaders; }
		set
		{
			if (_showContexutalGroupsHeaders != value)
			{
				_showContexutalGroupsHeaders = value;
				UpdateState(true, true);
			}
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public RibbonTabItem SelectedTab
	{
		get
		{
			var tab = RootElement.SelectedTab;
			if (tab != null)
			{
				// The root keeps the element of the tab; the public value is the RibbonTabItem
				// that element belongs to.
				return (RibbonTabItem)(object)tab.RibbonItem;
			}
			return null;
		}
		set
		{
			RootElement.SelectedTab = (value != null) ? value.XRibbonTab : null;
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public int SelectedTabIndex
	{
		get { return RootElement.SelectedTabIndex; }
		set { RootElement.SelectedTabIndex = value; }
	}

	/// <summary>
	/// The names of the QAT items separated by semicolons.
	/// </summary>
	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public string QatItemNames
	{
		// Names are joined with semicolons and the trailing one is cut off, so QAT items named
		// Bold and Italic give "Bold;Italic"; items without a name are skipped, and a GroupQatItem
		// contributes the name of its inner group.
		get
		{
			var sb = new StringBuilder();
			if (_qat != null)
			{
				foreach (RibbonItem2 item in _qat.Items)
				{
					string itemName = item is GroupQatItem groupItem ? groupItem.InnerGroup.Name : item.Name;
					if (!string.IsNullOrEmpty(itemName))
					{
						sb.Append(itemName).Append(';');
					}
				}
			}
			if (sb.Length > 0)
			{
				sb.Length = sb.Length - 1;
				return sb.ToString();
			}

			return string.Empty;
		}
		set
		{
			// With no QAT created the value is ignored; otherwise the QAT list is cleared and
			// rebuilt with syncing suspended until the end.
			if (_qat != null)
			{
				RibbonItemList qatItems = _qat.Items;
				qatItems.SyncSuspended = true;
				qatItems.Clear();

				if (!string.IsNullOrEmpty(value))
				{
					// Empty entries are dropped and each name is trimmed and looked up with
					// GetItemByID, so "Bold; ;Italic" adds two items; names that match nothing, or
					// match something other than an item or group, are skipped.
					var itemNames = value.Split(new char[] { ';' }, StringSplitOptions.RemoveEmptyEntries);
					for (int i = 0; i < itemNames.Length; i++)
					{
						Component item = GetItemByID(itemNames[i].Trim());
						if (item is RibbonItem2 ribbonItem)
						{
							qatItems.Add(ribbonItem);
						}
						else if (item is RibbonGroup2 group)
						{
							qatItems.Add(group);
						}
					}
				}

				qatItems.SyncSuspended = false;
			}
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public string QatItemIDs
	{
		get
		{
			// Alias of QatItemNames.
			return QatItemNames;
		}
		set
		{
			QatItemNames = value;
		}
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Advanced)]
	public new TextRenderingHint TextRenderingHint
	{
		get { return base.TextRenderingHint; }
		set { base.TextRenderingHint = value; }
	}

	[C1Category("Behavior")]
	[C1Description("C1Ribbon.Visible", "Gets or sets a value indicating whether the control and all its parent controls are displayed.")]
	[Localizable(true)]
	public new bool Visible
	{
		get { return base.Visible; }
		set
		{
			var ribbonForm = WindowHost as RibbonForm;
			// When the host is a RibbonForm that is also the parent, the form's IsAutoSizing is
			// switched off during the change and restored afterwards; any other case sets Visible
			// directly.
			if (ribbonForm == null || !ReferenceEquals(WindowHost, _parentControl))
			{
				base.Visible = value;
				return;
			}
			bool autoSizing = ribbonForm.IsAutoSizing;
			ribbonForm.IsAutoSizing = false;
			base.Visible = value;
			ribbonForm.IsAutoSizing = autoSizing;
		}
	}

	[Browsable(false)]
	[Localizable(false)]
	public new Point Location
	{
		get { return base.Location; }
		set { base.Location = value; }
	}

	[Browsable(false)]
	[Localizable(false)]
	public new Size Size
	{
		get { return base.Size; }
		set { base.Size = value; }
	}

	#region XView declarations

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[Localizable(false)]
	public new Padding Padding
	{
		// This override and the layout-related ones below return the base value and discard
		// assignments, so designers and code cannot undock, resize or pad the ribbon.
		get { return base.Padding; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override AnchorStyles Anchor
	{
		get { return base.Anchor; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override bool AutoSize
	{
		get { return base.AutoSize; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Size MaximumSize
	{
		get { return base.MaximumSize; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Size MinimumSize
	{
		get { return base.MinimumSize; }
		set { }
	}

	#endregion

	#region Control declarations

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Color ForeColor
	{
		// Colors, background image, border and dock style are fixed by the ribbon theme, so these
		// setters discard their values as well.
		get { return base.ForeColor; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Color BackColor
	{
		get { return base.BackColor; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Image BackgroundImage
	{
		get { return base.BackgroundImage; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override ImageLayout BackgroundImageLayout
	{
		get { return base.BackgroundImageLayout; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public override BorderStyle BorderStyle
	{
		get { return base.BorderStyle; }
		set { }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override Cursor Cursor
	{
		get { return base.Cursor; }
		set { base.Cursor = value; }
	}

	[Browsable(false)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public override DockStyle Dock
	{
		get { return base.Dock; }
		set { }
	}

	/// <summary>
	/// Always false.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DefaultValue(false)]
	public new bool TabStop
	{
		// The ribbon never joins the tab order: TabStop always reads false and TabIndex always
		// reads 0.
		get { return false; }
		set { }
	}

	/// <summary>
	/// Always 0.
	/// </summary>
	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DefaultValue(0)]
	public new int TabIndex
	{
		get { return 0; }
		set { }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override ScrollBars ScrollBars
	{
		get { return base.ScrollBars; }
		set { }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Point ScrollPosition
	{
		get { return base.ScrollPosition; }
		set { }
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override Size ScrollSize
	{
		get
		{
			return base.ScrollSize;
		}
		set
		{
			// The scroll size is passed to the base only once a window handle exists; earlier
			// assignments are dropped.
			if (IsHandleCreated)
			{
				base.ScrollSize = value;
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public override bool ScrollTrack
	{
		get { return base.ScrollTrack; }
		set { }
	}

	#endregion

	#region Ribbon events

	/// <summary>
	/// Occurs before a font is applied to a ribbon item.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.UpdatingItemFont", "Occurs before a font is applied to a ribbon item.")]
	public event EventHandler<UpdatingItemFontEventArgs> UpdatingItemFont;
	/// <summary>
	/// Raises the UpdatingItemFont event.
	/// </summary>
	/// <param name="e">An UpdatingItemFontEventArgs that contains the event data.</param>
	protected virtual void OnUpdatingItemFont(UpdatingItemFontEventArgs e)
	{
		UpdatingItemFont?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs before a style is applied to a ribbon item.
	/// </summary>
	[C1Category("Appearance")]
	[C1Description("C1Ribbon.UpdatingItemStyle", "Occurs before a style is applied to a ribbon item.")]
	public event EventHandler<UpdatingItemStyleEventArgs> UpdatingItemStyle;
	/// <summary>
	/// Raises the UpdatingItemStyle event.
	/// </summary>
	/// <param name="e">An UpdatingItemStyleEventArgs that contains the event data.</param>
	protected virtual void OnUpdatingItemStyle(UpdatingItemStyleEventArgs e)
	{
		UpdatingItemStyle?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs before a tooltip is displayed.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.PopupToolTip", "Occurs before a tooltip is displayed.")]
	public event EventHandler<ToolTipPositionEventArgs> PopupToolTip;
	/// <summary>
	/// Raises the PopupToolTip event.
	/// </summary>
	/// <param name="e">A ToolTipPositionEventArgs that contains the event data.</param>
	protected virtual void OnPopupToolTip(ToolTipPositionEventArgs e)
	{
		PopupToolTip?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs when other Ribbon events occur.
	/// </summary>
	[C1Category("Action")]
	[C1Description("C1Ribbon.RibbonEvent", "Occurs when other Ribbon events occur.")]
	public event EventHandler<RibbonItemEventArgs> RibbonEvent;
	/// <summary>
	/// Raises the RibbonEvent event.
	/// </summary>
	/// <param name="e">A RibbonItemEventArgs that contains the event data.</param>
	protected virtual void OnRibbonEvent(RibbonItemEventArgs e)
	{
		RibbonEvent?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs after the user clicks a hyperlink in the tooltip.
	/// </summary>
	[C1Category("Action")]
	[C1Description("C1Ribbon.ToolTipLinkClicked", "Occurs after the user clicks a hyperlink in the tooltip.")]
	public event EventHandler<ToolTipLinkClickedEventArgs> ToolTipLinkClicked;
	/// <summary>
	/// Raises the ToolTipLinkClicked event.
	/// </summary>
	/// <param name="e">A ToolTipLinkClickedEventArgs that contains the event data.</param>
	protected virtual void OnToolTipLinkClicked(ToolTipLinkClickedEventArgs e)
	{
		ToolTipLinkClicked?.Invoke(this, e);
	}

	/// <summary>
	/// Ignored after disposal. Open popups are closed and the tooltip's owner is activated before
	/// the public event is raised with the button, link and target of the click.
	/// </summary>
	internal void RaiseToolTipLinkClicked(object sender, C1SuperLabelLinkClickedEventArgs e)
	{
		if (IsDisposed)
			return;
		CloseAllPopups();
		DisplayHelpers.ActivateOwnerForTooltip(this, sender as C1SuperTooltipBase);
		OnToolTipLinkClicked(new ToolTipLinkClickedEventArgs(e.Button, e.HRef, e.Target));
	}

	/// <summary>
	/// Occurs when the tab selection changes.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.SelectedTabChanged", "Occurs when the tab selection changes.")]
	public event EventHandler SelectedTabChanged;
	/// <summary>
	/// Raises the SelectedTabChanged event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnSelectedTabChanged(EventArgs e)
	{
		SelectedTabChanged?.Invoke(this, e);
	}

	/// <summary>
	/// The internal Raise helpers below share one rule: after disposal they raise nothing.
	/// </summary>
	internal void RaiseSelectedTabChanged()
	{
		if (IsDisposed)
			return;
		OnSelectedTabChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Occurs when the value of the Minimized property changes.
	/// </summary>
	[C1Category("PropertyChanged", "Property Changed")]
	[C1Description("C1Ribbon.MinimizedChanged", "Occurs when the value of the Minimized property changes.")]
	public event EventHandler MinimizedChanged;
	/// <summary>
	/// Raises the MinimizedChanged event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnMinimizedChanged(EventArgs e)
	{
		MinimizedChanged?.Invoke(this, e);
	}

	internal void RaiseMinimizedChanged()
	{
		if (IsDisposed)
			return;
		OnMinimizedChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Occurs when the ViewMode changes.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.ViewChanged", "Occurs when the ViewMode changes.")]
	public event EventHandler ViewChanged;
	/// <summary>
	/// Raises the ViewChanged event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnViewChanged(EventArgs e)
	{
		ViewChanged?.Invoke(this, e);
	}

	internal void RaiseViewChanged()
	{
		if (IsDisposed)
			return;
		OnViewChanged(EventArgs.Empty);
	}

	/// <summary>
	/// Occurs before the contextual menu is displayed.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.ContextMenuPopup", "Occurs before the contextual menu is displayed.")]
	public event EventHandler<ContextMenuPopupEventArgs> ContextMenuPopup;
	/// <summary>
	/// Raises the ContextMenuPopup event.
	/// </summary>
	/// <param name="e">A ContextMenuPopupEventArgs that contains the event data.</param>
	protected virtual void OnContextMenuPopup(ContextMenuPopupEventArgs e)
	{
		ContextMenuPopup?.Invoke(this, e);
	}
	internal void RaiseContextMenuPopup(ContextMenuPopupEventArgs e)
	{
		if (IsDisposed)
			return;
		OnContextMenuPopup(e);
	}

	/// <summary>
	/// Occurs when the contextual menu collapses.
	/// </summary>
	[C1Category("Behavior")]
	[C1Description("C1Ribbon.ContextMenuCollapse", "Occurs when the contextual menu collapses.")]
	public event EventHandler ContextMenuCollapse;
	/// <summary>
	/// Raises the ContextMenuCollapse event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnContextMenuCollapse(EventArgs e)
	{
		ContextMenuCollapse?.Invoke(this, e);
	}
	internal void RaiseContextMenuCollapse()
	{
		if (IsDisposed)
			return;
		OnContextMenuCollapse(EventArgs.Empty);
	}

	/// <summary>
	/// Occurs before a RibbonControlHost starts loading from XML.
	/// </summary>
	[C1Category("Serialization")]
	[C1Description("C1Ribbon.ControlHostFromXmlNode", "Occurs before a RibbonControlHost starts loading from XML.")]
	public event EventHandler<ControlHostFromXmlNodeEventArgs> ControlHostFromXmlNode;
	/// <summary>
	/// Raises the ControlHostFromXmlNode event.
	/// </summary>
	/// <param name="e">A ControlHostFromXmlNodeEventArgs that contains the event data.</param>
	protected virtual void OnControlHostFromXmlNode(ControlHostFromXmlNodeEventArgs e)
	{
		ControlHostFromXmlNode?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs when the ribbon control is loaded from XML.
	/// </summary>
	[C1Category("Serialization")]
	[C1Description("C1Ribbon.RibbonDeserialized", "Occurs when the C1Ribbon control is loaded from XML.")]
	public event EventHandler<EventArgs> RibbonDeserialized;
	/// <summary>
	/// Raises the RibbonDeserialized event.
	/// </summary>
	/// <param name="e">An EventArgs that contains the event data.</param>
	protected virtual void OnRibbonDeserialized(EventArgs e)
	{
		RibbonDeserialized?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs when a RibbonItem is loaded from XML.
	/// </summary>
	[C1Category("Serialization")]
	[C1Description("C1Ribbon.ItemDeserialized", "Occurs when a RibbonItem is loaded from XML.")]
	public event EventHandler<ItemDeserializedEventArgs> ItemDeserialized;
	/// <summary>
	/// Raises the ItemDeserialized event.
	/// </summary>
	/// <param name="e">An ItemDeserializedEventArgs that contains the event data.</param>
	protected virtual void OnItemDeserialized(ItemDeserializedEventArgs e)
	{
		ItemDeserialized?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs when a RibbonGroup is loaded from XML.
	/// </summary>
	[C1Category("Serialization")]
	[C1Description("C1Ribbon.GroupDeserialized", "Occurs when a RibbonGroup is loaded from XML.")]
	public event EventHandler<GroupDeserializedEventArgs> GroupDeserialized;
	/// <summary>
	/// Raises the GroupDeserialized event.
	/// </summary>
	/// <param name="e">A GroupDeserializedEventArgs that contains the event data.</param>
	protected virtual void OnGroupDeserialized(GroupDeserializedEventArgs e)
	{
		GroupDeserialized?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs when a RibbonTab is loaded from XML.
	/// </summary>
	[C1Category("Serialization")]
	[C1Description("C1Ribbon.TabDeserialized", "Occurs when a RibbonTab is loaded from XML.")]
	public event EventHandler<TabDeserializedEventArgs> TabDeserialized;
	/// <summary>
	/// Raises the TabDeserialized event.
	/// </summary>
	/// <param name="e">A TabDeserializedEventArgs that contains the event data.</param>
	protected virtual void OnTabDeserialized(TabDeserializedEventArgs e)
	{
		TabDeserialized?.Invoke(this, e);
	}

	/// <summary>
	/// Occurs when a RibbonContextualTabGroup is loaded from XML.
	/// </summary>
	[C1Category("Serialization")]
	[C1Description("C1Ribbon.TabGroupDeserialized", "Occurs when a RibbonContextualTabGroup is loaded from XML.")]
	public event EventHandler<TabGroupDeserializedEventArgs> TabGroupDeserialized;
	/// <summary>
	/// Raises the TabGroupDeserialized event.
	/// </summary>
	/// <param name="e">A TabGroupDeserializedEventArgs that contains the event data.</param>
	protected virtual void OnTabGroupDeserialized(TabGroupDeserializedEventArgs e)
	{
		TabGroupDeserialized?.Invoke(this, e);
	}

	/// <summary>
	/// Raised by SetBoundsCore with the old and new bounds, and exposed to UI Automation through
	/// ISupportUia.BoundsChanged.
	/// </summary>
	internal event EventHandler<BoundsChangedEventArgs> BoundsChanged;

	#endregion

	#region Hidden members

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	[DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
	public new AutoSizeElement AutoSizeElement
	{
		get { return base.AutoSizeElement; }
		// Hidden from designers; the setter ignores assignments so auto-sizing stays by width.
		set { }
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler BackColorChanged
	{
		// These hidden events accept and drop subscriptions, so handlers attached to them are
		// never called.
		add { }
		remove { }
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler BackgroundImageChanged
	{
		add { }
		remove { }
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler BackgroundImageLayoutChanged
	{
		add { }
		remove { }
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler DockChanged
	{
		add { }
		remove { }
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event EventHandler ForeColorChanged
	{
		add { }
		remove { }
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event ControlEventHandler ControlAdded
	{
		add { }
		remove { }
	}

	[Browsable(false)]
	[EditorBrowsable(EditorBrowsableState.Never)]
	public new event ControlEventHandler ControlRemoved
	{
		add { }
		remove { }
	}

	#endregion

	#region Update suspension

	public new void BeginUpdate()
	{
		// Nested calls only raise the counter; only the outermost call turns redrawing off, and
		// only if a window handle already exists.
		if (_suppressLayout > 0)
		{
			++_suppressLayout;
			return;
		}

		_suppressLayout = 1;
		if (IsHandleCreated)
		{
			Win32.SendMessage(Handle, WM_SETREDRAW, IntPtr.Zero, IntPtr.Zero);
		}
	}

	public new void EndUpdate()
	{
		// Inner calls only lower the counter. The outermost call resets it to 0, turns redrawing
		// back on and invalidates the control and its children.
		if (_suppressLayout > 1)
		{
			--_suppressLayout;
			return;
		}

		// A call with no matching BeginUpdate finds the counter at 0 and does nothing.
		if (_suppressLayout != 0)
		{
			_suppressLayout = 0;
			if (IsHandleCreated)
			{
				Win32.SendMessage(Handle, WM_SETREDRAW, new IntPtr(1), IntPtr.Zero);
				Invalidate(true);
			}

			// Pending layout work clears all cached group widths first, so groups are measured
			// again.
			if (_dirtyLayout)
			{
				UpdateForHighDpi();
			}

			// Work deferred while suppressed is done now, and a Minimized value requested
			// meanwhile is applied last.
			if (_dirtyAppearance || _dirtyLayout)
			{
				PerformLayoutIfNotSuppressed();
			}

			ApplyPendingMinimized();
		}
	}

	private bool SuppressLayout
	{
		// True whenever the BeginUpdate counter is non-zero, including the large value Dispose
		// sets.
		get { return _suppressLayout != 0; }
	}

	#endregion

	#region Public methods

	/// <summary>
	/// Shows the context menu for the specified control.
	/// </summary>
	/// <param name="control">The <see cref="Control"/> to show context menu for.</param>
	public void ShowContextMenu(Control control)
	{
		// All three overloads delegate to the floating panel of the root; this one places the menu
		// for a control, the others at a point with right alignment taken from IsRtl or from the
		// alignment argument.
		_ribbonElement.FloatingPanel.ShowContextMenuAt(control, null, Point.Empty, false);
	}

	/// <summary>
	/// Shows the context menu at the specified point.
	/// </summary>
	/// <param name="pt">The <see cref="Point"/> representing coordinates where menu is to be shown.</param>
	/// <param name="item">The item the context menu relates to.</param>
	public void ShowContextMenu(Point pt, RibbonItem2 item = null)
	{
		_ribbonElement.FloatingPanel.ShowContextMenuAt(null, item, pt, IsRtl);
	}

	/// <summary>
	/// Shows the context menu at the specified point with the given alignment.
	/// </summary>
	/// <param name="pt">The <see cref="Point"/> representing coordinates where menu is to be shown.</param>
	/// <param name="alignment">Menu alignment: right or left.</param>
	/// <param name="item">The item the context menu relates to.</param>
	public void ShowContextMenu(Point pt, LeftRightAlignment alignment, RibbonItem2 item = null)
	{
		_ribbonElement.FloatingPanel.ShowContextMenuAt(null, item, pt, alignment == LeftRightAlignment.Right);
	}

	/// <summary>
	/// Retrieves the ribbon item associated with the specified Windows Forms control hosted in the ribbon.
	/// </summary>
	/// <param name="control">The hosted text box control.</param>
	/// <returns>The ribbon item of the specified control.</returns>
	public static RibbonItem2 GetHostRibbonItem(Control control)
	{
		// Only TextBox controls are recognized: the ribbon item is found through an EditBox stored
		// in the control's Tag, and anything else returns null.
		if (control is TextBox)
		{
			if (control.Tag is EditBox editBox)
			{
				return (RibbonItem2)editBox.HostElement.RibbonItem;
			}
		}
		return null;
	}

	/// <summary>
	/// Retrieves the item with the specified name that belongs to the AppMenu, Backstage, QAT, toolbars,
	/// TabGroups, Tabs, Groups, and direct children of Group.
	/// </summary>
	/// <param name="name">The name of the item to retrieve.</param>
	/// <returns>The found item, or null.</returns>
	public Component GetItemByName(string name)
	{
		// Search order: QAT items, context menu items, the three application menu panes, the
		// backstage panes, the config, top and bottom toolbars, then each tab with its groups and
		// their items, then contextual groups with their tabs. The first match wins, and a null or
		// empty name returns null.
		Component item = null;
		if (!string.IsNullOrEmpty(name))
		{
			if (RibbonHelpers.FindItemByName(name, QatItemsHolder, ref item))
			{
				return item;
			}
			if (RibbonHelpers.FindItemByName(name, ContextMenuItems, ref item))
			{
				return item;
			}
			if (_application != null)
			{
				if (RibbonHelpers.FindItemByName(name, _application.LeftPaneItems, ref item))
				{
					return item;
				}
				if (RibbonHelpers.FindItemByName(name, _application.RightPaneItems, ref item))
				{
					return item;
				}
				if (RibbonHelpers.FindItemByName(name, _application.BottomPaneItems, ref item))
				{
					return item;
				}
			}
			if (_backstageView != null)
			{
				if (RibbonHelpers.FindItemByName(name, _backstageView.LeftPaneItems, ref item))
				{
					return item;
				}
				if (RibbonHelpers.FindItemByName(name, _backstageView.LeftBottomPaneItems, ref item))
				{
					return item;
				}
			}
			if (_configToolBar != null && RibbonHelpers.FindItemByName(name, _configToolBar.Items, ref item))
			{
				return item;
			}
			if (_topToolBar != null && RibbonHelpers.FindItemByName(name, _topToolBar.Items, ref item))
			{
				return item;
			}
			if (_bottomToolbar != null && RibbonHelpers.FindItemByName(name, _bottomToolbar.Items, ref item))
			{
				return item;
			}

			// Tab, group and contextual group names are compared with string.Equals, which is
			// case-sensitive.
			foreach (RibbonTabItem tab in Tabs)
			{
				if (name.Equals(tab.Name))
				{
					return tab;
				}
				foreach (RibbonGroup2 group in tab.Groups)
				{
					// including name of group directly
					if (name.Equals(group.Name))
					{
						return group;
					}
					if (RibbonHelpers.FindItemByName(name, group.Items, ref item))
					{
						return item;
					}
				}
			}
			foreach (ContextualTabGroup subGroup in ContextualTabGroups)
			{
				if (name.Equals(subGroup.Name))
				{
					return subGroup;
				}
				foreach (RibbonTabItem tab in subGroup.Tabs)
				{
					if (name.Equals(tab.Name))
					{
						return tab;
					}
					foreach (RibbonGroup2 group in tab.Groups)
					{
						if (name.Equals(group.Name))
						{
							return group;
						}
						if (RibbonHelpers.FindItemByName(name, group.Items, ref item))
						{
							return item;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Retrieves the item with the specified ID that belongs to the AppMenu, Backstage, QAT, toolbars,
	/// Groups, and direct children of Group.
	/// </summary>
	/// <param name="ID">The ID of the item to retrieve.</param>
	/// <returns>The found item, or null.</returns>
	[EditorBrowsable(EditorBrowsableState.Never)]
	public Component GetItemByID(string ID)
	{
		// Same search as GetItemByName except that tabs and contextual tab groups are not matched
		// themselves, only the groups and items inside them.
		Component item = null;
		if (!string.IsNullOrEmpty(ID))
		{
			if (RibbonHelpers.FindItemByName(ID, QatItemsHolder, ref item))
			{
				return item;
			}
			if (RibbonHelpers.FindItemByName(ID, ContextMenuItems, ref item))
			{
				return item;
			}
			if (_application != null)
			{
				if (RibbonHelpers.FindItemByName(ID, _application.LeftPaneItems, ref item))
				{
					return item;
				}
				if (RibbonHelpers.FindItemByName(ID, _application.RightPaneItems, ref item))
				{
					return item;
				}
				if (RibbonHelpers.FindItemByName(ID, _application.BottomPaneItems, ref item))
				{
					return item;
				}
			}
			if (_backstageView != null)
			{
				if (RibbonHelpers.FindItemByName(ID, _backstageView.LeftPaneItems, ref item))
				{
					return item;
				}
				if (RibbonHelpers.FindItemByName(ID, _backstageView.LeftBottomPaneItems, ref item))
				{
					return item;
				}
			}

			if (_configToolBar != null && RibbonHelpers.FindItemByName(ID, _configToolBar.Items, ref item))
			{
				return item;
			}
			if (_topToolBar != null && RibbonHelpers.FindItemByName(ID, _topToolBar.Items, ref item))
			{
				return item;
			}
			if (_bottomToolbar != null && RibbonHelpers.FindItemByName(ID, _bottomToolbar.Items, ref item))
			{
				return item;
			}

			foreach (RibbonTabItem tab in Tabs)
			{
				foreach (RibbonGroup2 group in tab.Groups)
				{
					// including ID of group directly
					if (ID.Equals(group.Name))
					{
						return group;
					}
					if (RibbonHelpers.FindItemByName(ID, group.Items, ref item))
					{
						return item;
					}
				}
			}
			foreach (ContextualTabGroup subGroup in ContextualTabGroups)
			{
				foreach (RibbonTabItem tab in subGroup.Tabs)
				{
					foreach (RibbonGroup2 group in tab.Groups)
					{
						if (ID.Equals(group.Name))
						{
							return group;
						}
						if (RibbonHelpers.FindItemByName(ID, group.Items, ref item))
						{
							return item;
						}
					}
				}
			}
		}
		return null;
	}

	/// <summary>
	/// Retrieves the item at the specified location.
	/// </summary>
	/// <param name="point">The location.</param>
	/// <returns>The specified item.</returns>
	public Component GetItemAt(Point point)
	{
		// The hit element is walked up to the nearest IRibbonElement, since the hit may land on an
		// inner part such as a label or image.
		Element element = HitTest(point);
		while (element != null && !(element is IRibbonElement))
		{
			element = element.Parent;
		}

		// A group's collapse button and a QAT group button resolve to their group, and the
		// application menu toolbar resolves to the QAT element.
		if (element is XRibbonGroupButton groupButton)
		{
			element = groupButton.Group;
		}
		else if (element is XRibbonQatGroupButton qatGroupButton)
		{
			element = qatGroupButton.Group;
		}
		else if (element is AppMenuToolBar)
		{
			element = RootElement.QuickAccessToolbar;
		}

		Component item = null;
		if (element != null)
		{
			var ribElement = ((IRibbonElement)element).RibbonItem;
			if (ribElement is RibbonItem2
				|| ribElement is RibbonGroup2
				|| ribElement is RibbonTabItem
				|| ribElement is ContextualTabGroup)
			{
				item = (Component)(object)ribElement;
			}
		}

		// A point on the ribbon that hits no item returns the ribbon itself; a point outside the
		// client area returns null.
		if (item == null)
		{
			if (ClientRectangle.Contains(point))
			{
				item = this;
			}
		}

		return item;
	}

	/// <summary>
	/// Retrieves the item located at the specified x and y coordinates.
	/// </summary>
	/// <param name="x">The x-coordinate.</param>
	/// <param name="y">The y-coordinate.</param>
	/// <returns>The item at the specified coordinates.</returns>
	public Component GetItemAt(int x, int y)
	{
		return GetItemAt(new Point(x, y));
	}

	/// <summary>
	/// Retrieves the bounding rectangle of the specified item, in pixels, relative to the upper-left corner of the ribbon control.
	/// </summary>
	/// <param name="item">An item, group or tab of the ribbon control.</param>
	/// <returns>The bounds of the item, or an empty rectangle when it is not displayed on this control.</returns>
	public Rectangle GetItemBounds(Component item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(nameof(item));
		}
		Element element = null;
		if (item is RibbonItem2 link)
		{
			element = link.XRibbonElement;
			// When an item's own element is not on any control, the first synchronized copy that
			// is hosted is used, so an item shown through another copy still gets bounds.
			if (element.HostControl == null)
			{
				foreach (XRibbonElement synchronized in link.SharedItem.SyncElements)
				{
					if (synchronized.HostControl != null)
					{
						element = synchronized;
						break;
					}
				}
			}
		}
		else if (item is RibbonGroup2 group)
		{
			element = group.XRibbonGroup;
		}
		else if (item is RibbonTabItem tab)
		{
			element = tab.XRibbonTab;
		}
		// Bounds are returned only for elements hosted by this control; an element on another
		// control, or a component that is not an item, group or tab, gives Rectangle.Empty.
		if (element != null && ReferenceEquals(element.HostControl, this))
		{
			return GetBounds(element);
		}
		return Rectangle.Empty;
	}

	/// <summary>
	/// Closes the currently opened popup form.
	/// </summary>
	public void CloseAllPopups()
	{
		// Only the one current drop-down form is closed, through CloseOnUiThread.
		if (RibbonDropDownForm.Current != null)
		{
			RibbonDropDownForm.Current.CloseOnUiThread();
		}
	}

	/// <summary>
	/// Changes the active tab of the ribbon.
	/// </summary>
	/// <param name="idx">The index of tab to select.</param>
	/// <param name="expand">Specifies whether the tab content is expanded when the Ribbon is minimized.</param>
	public void SelectTab(int idx, bool expand)
	{
		if (Minimized && !expand)
		{
			var tab = RootElement.GetTabAt(idx);
			if (tab != null)
			{
				// On a minimized ribbon the tab is clicked with IsActivated temporarily false,
				// which changes the tab without expanding its content, and the previous flag is
				// restored afterwards.
				bool prevAutoExpand = tab.IsActivated;
				tab.IsActivated = false;
				tab.PerformClick();
				tab.IsActivated = prevAutoExpand;
			}
			return;
		}
		SelectedTabIndex = idx;
	}

	/// <summary>
	/// Retrieves the image of the given item.
	/// </summary>
	/// <param name="item">The item the image of which is retrieved.</param>
	/// <returns>The image of the given item.</returns>
	public Image GetItemImage(RibbonItem2 item)
	{
		if (item == null)
		{
			throw new ArgumentNullException(nameof(item));
		}
		// A handle is created if needed, and a dirty element is laid out through its root before
		// its image is read, so the returned image matches the current layout.
		if (!IsHandleCreated)
		{
			CreateHandle();
		}
		var element = item.XRibbonElement;
		if (element.IsDirty && element.HostControl != null)
		{
			element.Root.Layout();
		}
		return element.GetImage2();
	}

	public Image GetPresetImage(string key, int size)
	{
		// Uses the dark variant when the current ribbon style is a dark theme.
		return GetPresetImage(key, size, RibbonStyle.IsDarkTheme);
	}

	public Image GetPresetImage(string key, int size, bool isDarkTheme)
	{
		return PresetImageManager.GetImage(size, key, -1, isDarkTheme);
	}

	#endregion

	#region XView members

	protected override bool IsMouseInsideXView()
	{
		// The mouse counts as inside when it is over this window or any of its child windows.
		return DisplayHelpers.IsWindowOrChildUnderMouse(Handle);
	}

	#endregion

	#region Control members

	/// <summary>
	/// A font change invalidates style and every measured element, so the whole root is marked
	/// dirty before the full update.
	/// </summary>
	protected override void OnFontChanged(EventArgs e)
	{
		base.OnFontChanged(e);
		StyleDirty = true;
		if (_ribbonElement != null)
		{
			RibbonHelpers.MarkDirty(_ribbonElement);
		}
		MarkAllDirty();
	}

	protected override void CreateHandle()
	{
		RibbonHelpers.ResetIndent(26);
		// Handle creation, painting, layout and the subclass hook all run under
		// RibbonHelpers.SyncRoot, so none of them runs on another thread while one is in progress.
		lock (RibbonHelpers.SyncRoot)
		{
			RibbonHelpers.ResetPadding(26);
			base.CreateHandle();
		}
		RibbonHelpers.ResetMargin(26);
	}

	protected override void OnPaint(PaintEventArgs e)
	{
		// While updates are suppressed nothing is painted; OnPaintBackground and WM_ERASEBKGND
		// follow the same rule, which keeps stale content from flashing during BeginUpdate.
		if (SuppressLayout)
		{
			return;
		}
		RibbonHelpers.ResetIndent(27);
		lock (RibbonHelpers.SyncRoot)
		{
			RibbonHelpers.ResetPadding(27);
			// Pending updates are applied just before painting unless a layout pass is already
			// running, so Invalidate alone is enough to get dirty flags processed.
			if (!_inLayout)
			{
				ApplyPendingUpdates();
			}
			base.OnPaint(e);
		}
		RibbonHelpers.ResetMargin(27);
	}

	protected override void OnPaintBackground(PaintEventArgs pevent)
	{
		if (!SuppressLayout)
		{
			base.OnPaintBackground(pevent);
		}
	}

	/// <summary>
	/// Installed as the window procedure of parent windows by RegisterSubclassing; it forwards
	/// every message to the saved procedure except the first WM_NCHITTEST, where it removes itself,
	/// restores the saved procedure and answers HTTRANSPARENT.
	/// </summary>
	private static IntPtr ChildSubclassHook(IntPtr hWnd, int msg, IntPtr wParam, IntPtr lParam)
	{
		RibbonHelpers.ResetIndent(1);
		IntPtr result;
		lock (RibbonHelpers.SyncRoot)
		{
			RibbonHelpers.ResetPadding(1);
			// The handle must still be in the map, since the hook removes its entry at the same
			// moment it restores the original procedure.
			IntPtr oldWndProc = s_ownerHooks[hWnd];
			if (msg != WM_NCHITTEST)
			{
				result = Win32.CallWindowProc(oldWndProc, hWnd, msg, wParam, lParam);
			}
			else
			{
				// Restore the original WndProc and let the hit test pass through
				s_ownerHooks.Remove(hWnd);
				Win32.SetWindowLongPtr(hWnd, GWLP_WNDPROC, oldWndProc);
				result = new IntPtr(HTTRANSPARENT);
			}
		}
		RibbonHelpers.ResetMargin(1);
		return result;
	}

	/// <summary>
	/// Subclasses all windows between this control and its host window, so that the next hit test passes through.
	/// </summary>
	private void RegisterSubclassing()
	{
		RibbonHelpers.ResetIndent(2);
		lock (RibbonHelpers.SyncRoot)
		{
			RibbonHelpers.ResetPadding(2);
			// Walks from the direct parent up to, but not including, the window host, so every
			// window between the ribbon and the host passes the next hit test through.
			for (Control parent = Parent; parent != null && !ReferenceEquals(parent, WindowHost); parent = parent.Parent)
			{
				IntPtr handle = parent.Handle;
				// SetWindowLongPtr returns the previous procedure; zero means the call failed, so
				// the slot is written back and the walk stops.
				IntPtr oldWndProc = Win32.SetWindowLongPtr(handle, GWLP_WNDPROC, _subclassHookPtr);
				if (oldWndProc == IntPtr.Zero)
				{
					Win32.SetWindowLongPtr(handle, GWLP_WNDPROC, oldWndProc);
					break;
				}
				// The saved procedure is kept per handle so ChildSubclassHook can forward messages
				// to it and restore it.
				s_ownerHooks.Add(handle, oldWndProc);
			}
		}
		RibbonHelpers.ResetMargin(2);
	}

	protected override void WndProc(ref Message m)
	{
		// The root element is read once here; the RootElement getter creates it on demand.
		ILicenseStatus rs = RootElement;
		switch (m.Msg)
		{
			// WM_CLOSE sent to the ribbon itself is swallowed with a zero result; with a host
			// attached, mouse capture is released and the host refreshes its layout.
			case WM_CLOSE:
				m.Result = IntPtr.Zero;
				if (WindowHost != null)
				{
					Win32.ReleaseCapture();
					WindowHost.RefreshLayout();
				}
				return;
			// While suppressed, background erasing is reported as done without drawing.
			case WM_ERASEBKGND:
				if (SuppressLayout)
				{
					m.Result = new IntPtr(1);
					return;
				}
				break;
			// A left click anywhere in the client area hides key tips before normal handling.
			case WM_LBUTTONDOWN:
				_keyTips.HideScopes();
				break;
			// Context menus are left to the designer at design time.
			case WM_CONTEXTMENU:
				if (DesignMode)
					return;
				break;
			// The three non-client mouse messages go to the QuickAccess area first, and are
			// consumed when it reports that it handled them.
			case WM_NCLBUTTONUP:
				if (rs.QuickAccess.OnNcLeftButtonUp(ref m))
					return;
				break;
			case WM_NCLBUTTONDOWN:
				if (rs.QuickAccess.OnNcLeftButtonDown(ref m))
					return;
				break;
			case WM_NCMOUSEMOVE:
				if (rs.QuickAccess.OnNcMouseMove(ref m))
					return;
				break;
			// Only when the host draws its own frame and not in the designer: the caption area
			// answers HTTRANSPARENT so the host treats it as its title bar, the form icon answers
			// HTSYSMENU, and everything else is hit-tested normally.
			case WM_NCHITTEST: // parts of the ribbon act as the window caption
				if (IsHostFrameActive && !DesignMode)
				{
					int xScreen = Win32.GET_X_LPARAM(m.LParam);
					int yScreen = Win32.GET_Y_LPARAM(m.LParam);

					bool backstageDroppedDown = RootElement.IsBackstageDroppedDown;

					// The input button area of the header panel is never treated as caption.
					bool inInputButton = !backstageDroppedDown && RectangleToScreen(GetBounds((Element)rs.TabHeaderPanel.TabGroups)).Contains(xScreen, yScreen);

					// While the backstage is dropped down, its caption row replaces the tab header
					// panel as the caption area.
					Element captionArea = rs.TabHeaderPanel;
					if (backstageDroppedDown)
					{
						captionArea = rs.BackstageDropDown.ItemPane.CaptionRow;
					}

					var captionAreaScreenRect = RectangleToScreen(GetBounds(captionArea));
					// Before answering transparent, the windows between the ribbon and the host
					// are subclassed, since each would otherwise report the point as its own
					// client area.
					if (captionAreaScreenRect.Contains(xScreen, yScreen) && !inInputButton)
					{
						RegisterSubclassing();
						m.Result = new IntPtr(HTTRANSPARENT);
						return;
					}

					// Bare frame area outside the caption is made transparent in the same way.
					if (((IRibbonWindowHost)this).IsTransparentHit(xScreen, yScreen))
					{
						RegisterSubclassing();
						m.Result = new IntPtr(HTTRANSPARENT);
						return;
					}
					RowPanel iconArea = rs.FormIconArea;
					if (iconArea.Visible)
					{
						if (RectangleToScreen(GetBounds((Element)iconArea)).Contains(xScreen, yScreen))
						{
							m.Result = new IntPtr(HTSYSMENU);
							return;
						}
					}
					// When the point is on none of these, the QuickAccess area may claim the
					// message as a mouse leave.
					if (rs.QuickAccess.OnNcMouseLeave(ref m))
					{
						return;
					}
				}
				break;
			case WM_GETOBJECT:
				// UI Automation asks for the root provider with this object id; the provider is
				// created or initialized on demand and returned through AutomationInteropProvider.
				if (m.LParam == (IntPtr)UiaRootObjectId && !DesignMode)
				{
					EnsureUiaProvider();
					m.Result = AutomationInteropProvider.ReturnRawElementProvider(Handle, m.WParam, m.LParam, (IRawElementProviderSimple)UiaProvider);
					return;
				}
				break;
		}
		base.WndProc(ref m);
	}

	protected override void OnMouseWheel(MouseEventArgs e)
	{
		base.OnMouseWheel(e);
		var we = e as HandledMouseEventArgs;
		// The wheel switches tabs only when the header row is shown, no drop-down is open, the
		// host is not a RibbonForm and no earlier handler marked the event handled.
		if (HideTabHeaderRow)
		{
			return;
		}
		if (RibbonDropDownForm.Current != null)
		{
			return;
		}
		if (WindowHost is RibbonForm)
		{
			return;
		}
		if (we != null && we.Handled)
			return;
		var form = FindForm();
		if (form != null)
		{
			// When the form's active leaf control is a text box hosted directly on the ribbon, the
			// wheel is consumed without switching tabs.
			var control = DisplayHelpers.GetActiveLeafControl(form);
			if (control is TextBox && ReferenceEquals(this, control.Parent))
			{
				if (we != null)
				{
					// Do nothing if a text box is active
					we.Handled = true;
				}
				return;
			}
		}

		// Bounds is in parent coordinates while RectangleToScreen expects client ones, so the test
		// rectangle is offset by the ribbon's location; scrolling down moves to the next tab and
		// up to the previous one, without wrapping.
		var ribbonArea = RectangleToScreen(Bounds);
		if (ribbonArea.Contains(System.Windows.Forms.Cursor.Position))
		{
			_keyTips.HideScopes();
			SelectAdjacentTab(e.Delta < 0, false);
			if (we != null)
				we.Handled = true;
		}
	}

	protected override void OnLeave(EventArgs e)
	{
		base.OnLeave(e);
		// When the ribbon is minimized, the selected tab is unchecked once focus leaves.
		var rs = _ribbonElement;
		if (rs != null && rs.IsHidden)
		{
			rs.UncheckTab(rs.SelectedTab);
		}
	}

	protected override void OnMouseUp(MouseEventArgs e)
	{
		if (IsDisposed)
			return;
		if (e.Button == MouseButtons.Left && DesignMode)
		{
			// In the designer, a disabled and unchecked tab under the mouse is clicked through
			// PerformClickInternal so it can still be selected and edited.
			var tab = HitTest(e.Location) as XRibbonTab;
			// Disabled tabs are not activated by the default behavior.
			if (tab != null && !tab.IsEnabled && !tab.Checked)
			{
				tab.PerformClickInternal();
			}
		}
		base.OnMouseUp(e);
	}

	protected override void OnEnabledChanged(EventArgs e)
	{
		// The root element gets the new enabled state before the base raises EnabledChanged, and a
		// repaint follows.
		if (_ribbonElement != null)
		{
			_ribbonElement.Enabled = base.Enabled;
		}
		base.OnEnabledChanged(e);
		UpdateState(false);
	}

	protected override void OnVisibleChanged(EventArgs e)
	{
		// With a host the host state is refreshed; without one a visible ribbon requests a full
		// update. Hiding the ribbon also closes the application menu and backstage, and a pending
		// Minimized value is applied.
		base.OnVisibleChanged(e);
		if (WindowHost != null)
		{
			RefreshHostState();
		}
		else if (Visible)
		{
			UpdateState(true, true);
		}
		if (!Visible && _application != null)
		{
			_application.DroppedDown = false;
		}
		if (!Visible && _backstageView != null)
		{
			_backstageView.DroppedDown = false;
		}
		ApplyPendingMinimized();
	}

	protected override void OnRightToLeftChanged(EventArgs e)
	{
		base.OnRightToLeftChanged(e);
		// The cached watermark is mirrored for right-to-left, so it is released, and everything is
		// marked dirty for the new direction.
		ReleaseGlassImage();
		MarkAllDirty();
	}

	protected override void OnInvalidated(InvalidateEventArgs e)
	{
		// While SuppressInvalidation is set, invalidation notifications are not passed to the
		// base.
		if (!SuppressInvalidation)
		{
			base.OnInvalidated(e);
		}
	}

	protected override void OnParentChanged(EventArgs e)
	{
		base.OnParentChanged(e);
		// Resize and VisibleChanged handlers follow the parent, so the old parent is unhooked
		// before the new one is hooked.
		if (_parentControl != null)
		{
			_parentControl.Resize -= OnParentControlResize;
			_parentControl.VisibleChanged -= OnParentControlVisibleChanged;
		}
		_parentControl = Parent;
		if (_parentControl != null)
		{
			_parentControl.Resize += OnParentControlResize;
			_parentControl.VisibleChanged += OnParentControlVisibleChanged;

			// A ribbon created in code without BeginInit/EndInit is initialized the first time it
			// gets a parent, because EndInit is what builds the root and selects the first tab.
			if (!_initialized && !Initializing)
			{
				// Initialization must be forced when the control was not created by a designer.
				((ISupportInitialize)this).BeginInit();
				((ISupportInitialize)this).EndInit();
			}
			else
			{
				MarkAllDirty();
			}
			// The minimum size is checked against the new parent right away.
			UpdateMinMaxSize();
		}
	}

	private void OnParentControlResize(object sender, EventArgs e)
	{
		// When the owner form is minimized, any open drop-down is closed and a mouse leave is
		// simulated so no item stays hot.
		Form ownerForm = FindForm();
		if (ownerForm != null && ownerForm.WindowState == FormWindowState.Minimized)
		{
			if (RibbonDropDownForm.Current != null)
			{
				RibbonDropDownForm.Current.CloseOnUiThread();
			}
			OnMouseLeave(EventArgs.Empty);
		}
		// Every parent resize rechecks the minimum size, requests layout, and closes the backstage
		// drop-down and any open popup.
		UpdateMinMaxSize();
		UpdateState(false, true);
		(_backstageView?.DropDown as AppButtonDropDown)?.CloseDropDownIfOpen();
		CloseAllPopups();
	}

	private void OnParentControlVisibleChanged(object sender, EventArgs e)
	{
		// The parent's visibility affects both the ribbon's layout and whether the minimum-size
		// rule is applied.
		UpdateState(true, true);
		UpdateMinMaxSize();
	}

	protected override void SetBoundsCore(int x, int y, int width, int height, BoundsSpecified specified)
	{
		// The old bounds are taken before the base moves the control so BoundsChanged can report
		// both.
		var oldBounds = Bounds;
		base.SetBoundsCore(x, y, width, height, specified);
		BoundsChanged?.Invoke(this, new BoundsChangedEventArgs(oldBounds, Bounds));
	}

	protected override bool ProcessMnemonic(char charCode)
	{
		// Mnemonic characters go to the key tip manager, which decides whether the character is
		// consumed.
		return _keyTips.TryHandleAltKeyChar(charCode);
	}

	#endregion

	#region children's events handlers

	private void InnerTooltipsOnLinkClicked(object sender, C1SuperLabelLinkClickedEventArgs e)
	{
		RaiseToolTipLinkClicked(sender, e);
	}

	/// <summary>
	/// A recreated image list handle may change the images, so appearance and layout are marked
	/// dirty.
	/// </summary>
	private void Image_RecreateHandle(object sender, EventArgs e)
	{
		UpdateState(true, true);
	}

	/// <summary>
	/// A disposed image list is forgotten and unhooked; no layout is requested here.
	/// </summary>
	private void OnSmallImageListDisposed(object sender, EventArgs e)
	{
		if (_smallImageList != null)
		{
			_smallImageList.RecreateHandle -= Image_RecreateHandle;
			_smallImageList.Disposed -= OnSmallImageListDisposed;
			_smallImageList = null;
		}
	}

	private void OnMediumImageListDisposed(object sender, EventArgs e)
	{
		if (_mediumImageList != null)
		{
			_mediumImageList.RecreateHandle -= Image_RecreateHandle;
			_mediumImageList.Disposed -= OnMediumImageListDisposed;
			_mediumImageList = null;
		}
	}

	private void OnLargeImageListDisposed(object sender, EventArgs e)
	{
		if (_largeImageList != null)
		{
			_largeImageList.RecreateHandle -= Image_RecreateHandle;
			_largeImageList.Disposed -= OnLargeImageListDisposed;
			_largeImageList = null;
		}
	}

	internal void RaiseMouseEnter()
	{
		OnMouseEnter(EventArgs.Empty);
	}

	#endregion children's events handlers

	#region Internal state

	/// <summary>
	/// Every access goes through EnsureRootCreated, so reading this property can build the whole
	/// root and its parts.
	/// </summary>
	internal ILicenseStatus RootElement
	{
		get
		{
			EnsureRootCreated();
			return _ribbonElement;
		}
	}

	/// <summary>
	/// Used by Dispose and by the RibbonStyle setter; after it runs, the next RibbonStyle read
	/// creates a default style.
	/// </summary>
	private void DisposeStyle()
	{
		if (_ribbonStyle != null)
		{
			_ribbonStyle.StyleChanged -= StylePropertyChanged;
			_ribbonStyle.Dispose();
			_ribbonStyle = null;
		}
	}

	internal bool StyleDirty { get; set; }

	internal bool HasHost => WindowHost != null;

	internal TabGroupPanel TabGroupArea => _tabGroupPanel;

	internal FrameHelper FrameElement => _frame;

	/// <summary>
	/// True during construction, disposal and between BeginInit and EndInit; setters check it to
	/// skip work that needs a complete ribbon.
	/// </summary>
	[EditorBrowsable(EditorBrowsableState.Never)]
	protected internal bool Initializing { get; private set; }

	internal bool DeserializeInProgress { get; private set; }

	internal bool SuppressInvalidation { get; set; }

	internal bool ResetTabOnResize { get; set; }

	internal bool IsMeasuring { get; private set; }

	internal bool IsRemeasuring { get; private set; }

	internal IProductLicensing WindowHost { get; private set; }

	internal bool HasVisibleTab
	{
		get
		{
			// Before the root exists a visible tab is assumed. Afterwards a visible ordinary tab
			// counts, or a visible tab inside a visible contextual group.
			if (_ribbonElement == null)
				return true;
			foreach (RibbonTabItem tab in Tabs)
			{
				if (tab.Visible)
					return true;
			}
			foreach (ContextualTabGroup xGroup in ContextualTabGroups)
			{
				if (xGroup.Visible)
				{
					foreach (RibbonTabItem tab in xGroup.Tabs)
					{
						if (tab.Visible)
							return true;
					}
				}
			}
			return false;
		}
	}

	internal bool VisibilityDependsOnContent
	{
		get
		{
			// Before the root exists, or with the application menu visible, the answer is true;
			// otherwise the ribbon has content when a tab, a tab of a visible contextual group, or
			// an item of the visible config toolbar is visible.
			if (_ribbonElement == null || _application.Visible)
				return true;
			foreach (RibbonTabItem tab in Tabs)
			{
				if (tab.Visible)
					return true;
			}
			foreach (ContextualTabGroup xGroup in ContextualTabGroups)
			{
				if (xGroup.Visible)
				{
					foreach (RibbonTabItem tab in xGroup.Tabs)
					{
						if (tab.Visible)
							return true;
					}
				}
			}
			if (_configToolBar.Visible)
			{
				foreach (RibbonItem2 item in _configToolBar.Items)
				{
					if (item.Visible)
						return true;
				}
			}
			return false;
		}
	}

	internal bool IsHostFrameActive
	{
		// True only when a host is attached and its IsPressed2 is set; the hit-test, caption and
		// layout-allowed logic all key on it.
		get { return WindowHost != null && WindowHost.IsPressed2; }
	}

	internal bool IsCaptionRowHidden
	{
		get
		{
			// With the host frame inactive and the QAT hidden or below the ribbon, the caption row
			// is hidden unless the top toolbar's IsElementFlagSet is true.
			if (!IsHostFrameActive)
			{
				if (!_qat.Visible || _qat.BelowRibbon)
				{
					return !_topToolBar.IsElementFlagSet;
				}
			}
			return false;
		}
	}

	/// <summary>
	/// Padding applied to each side of a tab header; LayoutTabs resets it to 12 logical units and
	/// lowers it when the headers overflow.
	/// </summary>
	internal int TabPadding { get; private set; } = 12;

	internal bool TabsCompressed { get; private set; }

	internal bool IsRtl
	{
		// Right-to-left layout needs RightToLeft.Yes on the control and either no host or a host
		// that is itself right-to-left.
		get { return RightToLeft == RightToLeft.Yes && (WindowHost == null || WindowHost.Rtl); }
	}

	internal UiaRibbonProvider UiaProvider { get; set; }

	#endregion

	#region Watermark image

	private void ReleaseGlassImage()
	{
		if (_glassImage != null)
		{
			_glassImage.Dispose();
			_glassImage = null;
		}
	}

	internal Image GetDimmedWatermark(int opacity)
	{
		var result = _glassImage;
		// The cached copy is reused while the opacity is unchanged; a new opacity releases it and
		// builds another.
		if (result == null || opacity != _opacity)
		{
			ReleaseGlassImage();

			// Full opacity without mirroring needs no copy, so the original watermark is returned
			// and nothing is cached; below 1 nothing is drawn.
			if (opacity >= 100 && !IsRtl)
			{
				return _headerWatermark;
			}
			if (opacity < 1)
			{
				return null;
			}

			ColorMatrix cm = null;
			// The matrix scales only the alpha channel: at opacity 40 each pixel keeps its color
			// and gets 40% of its alpha. At 100 or above, reached here only for right-to-left, the
			// image is copied unchanged.
			if (opacity < 100)
			{
				cm = new ColorMatrix(new float[][]{
					new float[] {1,0,0,0,0},
					new float[] {0,1,0,0,0},
					new float[] {0,0,1,0,0},
					new float[] {0,0,0,opacity/100f,0},
					new float[] {0,0,0,0,1}});
			}

			int width = _headerWatermark.Width;
			int height = _headerWatermark.Height;

			// The copy is 32-bit ARGB so the scaled alpha is kept.
			result = new Bitmap(width, height, PixelFormat.Format32bppArgb);
			using (Graphics gr = Graphics.FromImage(result))
			{
				var attributes = new ImageAttributes();
				if (cm != null)
				{
					attributes.SetColorMatrix(cm);
				}
				gr.DrawImage(_headerWatermark,
					new Rectangle(0, 0, width, height),
					0, 0, width, height, GraphicsUnit.Pixel,
					attributes, null, IntPtr.Zero);
				attributes.Dispose();
			}

			// For right-to-left the copy is flipped horizontally after drawing, so the watermark
			// mirrors with the layout.
			if (IsRtl)
			{
				result.RotateFlip(RotateFlipType.RotateNoneFlipX);
			}
			// The new copy and its opacity are stored together so the next call can tell whether
			// the cache still fits.
			_glassImage = result;
			_opacity = opacity;
		}
		return result;
	}

	#endregion

	#region Root element management

	internal void UpdateTHRVisibility()
	{
		// With the header row hidden, the application menu becomes compact when it is visible and
		// HideAppMenuWithTHR is false; nothing happens before the root and the application menu
		// exist.
		if (_ribbonElement != null && _application != null && !_application.IsDisposed)
		{
			bool hide = HideTabHeaderRow;
			_ribbonElement.TabStripDock.Visible = !hide;
			_ribbonElement.SetAppMenuCompact(hide && _application.Visible && !HideAppMenuWithTHR);
		}
	}

	internal bool IsRootCreated()
	{
		return _ribbonElement != null;
	}

	internal void EnsureRootCreated()
	{
		// Lazily builds the root on first need.
		if (_ribbonElement == null)
		{
			CreateRoot();
		}
	}

	private void CreateRoot()
	{
		// Every part the root element is built from is created here if nobody assigned one, so
		// ILicenseStatus always finds all five.
		if (_application == null)
		{
			CreateApplicationMenu(new ApplicationMenuHandle());
		}
		if (_qat == null)
		{
			CreateQat(new RibbonQat2());
		}
		if (_configToolBar == null)
		{
			CreateConfigToolBar(new ConfigToolBarControl());
		}
		if (_topToolBar == null)
		{
			CreateTopToolBar(new TopToolBarItem());
		}
		if (_bottomToolbar == null)
		{
			CreateBottomToolBar(new BottomToolBarControl());
		}
		// The QAT updates its item visibility and reapplies its state only after the root exists,
		// followed by header row visibility and the enabled flag.
		_ribbonElement = new ILicenseStatus(this);
		_qat.UpdateQatItemsVisibility(true);
		_qat.ReapplyState();
		UpdateTHRVisibility();
		_ribbonElement.Enabled = base.Enabled;
		// Assigning Element hands the new root to the base view, which hosts and paints it.
		Element = _ribbonElement;
	}

	private void DestroyRoot()
	{
		if (_ribbonElement != null)
		{
			// The parts, the keyboard shortcut children, the tab group panel and the frame are
			// detached before the root's resources are disposed, so they survive and can be
			// attached to the next root.
			RemoveApplicationOwnership();
			RemoveQatOwnership();
			RemoveConfigToolBarOwnership();
			RemoveTopToolBarOwnership();
			RemoveBottomToolBarOwnership();
			_ribbonElement.KeyboardShortcut.Children.Clear();
			Element parent = TabGroupArea.Parent;
			if (parent != null)
			{
				parent.Children.Remove(TabGroupArea);
			}
			parent = FrameElement.Parent;
			if (parent != null)
			{
				parent.Children.Remove(FrameElement);
			}
			_ribbonElement.DisposeResources();
			// Both the field and the base Element are cleared, and the next RootElement read
			// builds a fresh root.
			_ribbonElement = null;
			Element = null;
		}
	}

	internal void AddDesignTimeComponents()
	{
		// At design time the five parts are added to the designer's container unless already
		// sited, so they get names and are serialized with the form.
		if (DesignMode)
		{
			IContainer container = Container;
			if (_application.Site == null)
			{
				container.Add(_application);
			}
			if (_qat.Site == null)
			{
				container.Add(_qat);
			}
			if (_configToolBar.Site == null)
			{
				container.Add(_configToolBar);
			}
			if (_topToolBar.Site == null)
			{
				container.Add(_topToolBar);
			}
			if (_bottomToolbar.Site == null)
			{
				container.Add(_bottomToolbar);
			}
		}
	}

	private void CreateApplicationMenu(ApplicationMenuHandle menu)
	{
		// Each Create method stores the part and makes this ribbon its owner; none of them
		// rebuilds the root.
		_application = menu;
		((IRibbonItem)_application).SetOwner(this, null);
	}

	private void CreateQat(RibbonQat2 qat)
	{
		_qat = qat;
		((IRibbonItem)_qat).SetOwner(this, null);
	}

	private void CreateConfigToolBar(ConfigToolBarControl toolBar)
	{
		_configToolBar = toolBar;
		((IRibbonItem)_configToolBar).SetOwner(this, null);
	}

	private void CreateTopToolBar(TopToolBarItem toolBar)
	{
		_topToolBar = toolBar;
		((IRibbonItem)_topToolBar).SetOwner(this, null);
	}

	private void CreateBottomToolBar(BottomToolBarControl toolBar)
	{
		_bottomToolbar = toolBar;
		((IRibbonItem)_bottomToolbar).SetOwner(this, null);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void ResetGlyphs()
	{
		// Only acts at design time with an initialized designer.
		IRibbonClientDesigner designer = ((IRibbonControl)this).ClientDesigner;
		if (designer != null)
		{
			designer.ResetGlyphsIfNotHovered();
		}
	}

	internal void RefreshHostState()
	{
		// The host is shown again only while it draws its own frame.
		if (IsHostFrameActive)
		{
			WindowHost.Show();
		}
	}

	/// <summary>
	/// Asks every item collection, including those inside groups of ordinary and contextual tabs,
	/// to refresh its elements; EndInit calls it once all items have been deserialized.
	/// </summary>
	private void UpdateItemsInstance()
	{
		_backstageView?.Items.RefreshItemElements();
		_application.Items.RefreshItemElements();
		_qat.Items.RefreshItemElements();
		_qat.MenuItems.RefreshItemElements();
		QatItemsHolder.RefreshItemElements();
		ContextMenuItems.RefreshItemElements();
		_configToolBar.Items.RefreshItemElements();
		_topToolBar.Items.RefreshItemElements();
		_bottomToolbar.Items.RefreshItemElements();
		foreach (RibbonTabItem tab in Tabs)
		{
			foreach (RibbonGroup2 group in tab.Groups)
			{
				group.Items.RefreshItemElements();
			}
		}
		foreach (ContextualTabGroup tabGroup in ContextualTabGroups)
		{
			foreach (RibbonTabItem tab in tabGroup.Tabs)
			{
				foreach (RibbonGroup2 group in tab.Groups)
				{
					group.Items.RefreshItemElements();
				}
			}
		}
	}

	#endregion

	#region Size and layout

	/// <summary>
	/// Hides the ribbon once when either size is below the minimum, bracketing the hide with
	/// WindowHost.Collapse and Expand; unlike UpdateMinMaxSize it never shows it again.
	/// </summary>
	private void CheckMinimumSize(int width, int height)
	{
		if (width < _minWidth || height < _minHeight)
		{
			if (!_hiddenBySize && Visible)
			{
				if (WindowHost != null)
				{
					WindowHost.Collapse();
				}
				_hiddenBySize = true;
				Visible = false;
				if (WindowHost != null)
				{
					WindowHost.Expand();
				}
			}
		}
	}

	private void UpdateMinMaxSize()
	{
		if (_parentControl != null && _parentControl.Visible && !IsDisposed)
		{
			if (_hiddenBySize || Visible)
			{
				// The parent's client size minus its padding is what the ribbon could occupy.
				Size size = _parentControl.ClientSize;
				size.Width = size.Width - _parentControl.Padding.Horizontal;
				size.Height = size.Height - _parentControl.Padding.Vertical;
				Form form = FindForm();
				// Nothing changes while the owner form is minimized, since its client size is not
				// meaningful then.
				if (form == null || form.WindowState != FormWindowState.Minimized)
				{
					if (size.Width < _minWidth || size.Height < _minHeight)
					{
						// Too small: a visible ribbon is hidden once and _hiddenBySize remembers
						// why, so a ribbon hidden by code is never reshown by this method.
						if (!_hiddenBySize && Visible)
						{
							if (WindowHost != null)
							{
								WindowHost.Collapse();
							}
							_hiddenBySize = true;
							Visible = false;
							if (WindowHost != null)
							{
								WindowHost.Expand();
							}
						}
					}
					else if (_hiddenBySize)
					{
						// Large enough again after a size-based hide: the ribbon is shown and the
						// host toggled.
						_hiddenBySize = false;
						Visible = true;
						if (WindowHost != null)
						{
							WindowHost.Toggle();
						}
					}
				}
			}
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void UpdateState(bool forceReapplyTheme)
	{
		// Only marks the appearance dirty and invalidates, so the work happens on the next paint;
		// a false argument does nothing.
		if (forceReapplyTheme)
		{
			_dirtyAppearance = true;
			Invalidate();
		}
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void UpdateState(bool updateAppearance, bool updateLayout)
	{
		// Marks the requested kinds of work and tries to apply them immediately.
		if (updateAppearance)
		{
			_dirtyAppearance = true;
		}
		if (updateLayout)
		{
			_dirtyLayout = true;
		}
		PerformLayoutIfNotSuppressed();
	}

	internal void MarkAllDirty()
	{
		// Marks settings, appearance and layout all dirty.
		_dirtySettings = true;
		_dirtyAppearance = true;
		_dirtyLayout = true;
		PerformLayoutIfNotSuppressed();
	}

	private void PerformLayoutIfNotSuppressed()
	{
		// Nothing is applied while suppressed, before the root exists or before the ribbon has a
		// parent; the flags stay set until one of the later passes runs.
		if (!SuppressLayout && _ribbonElement != null && _parentControl != null)
		{
			RibbonHelpers.ResetIndent(3);
			lock (RibbonHelpers.SyncRoot)
			{
				RibbonHelpers.ResetPadding(3);
				// A request arriving from within a running pass is skipped, and the flags it set
				// are kept for a later pass.
				if (!_inLayout)
				{
					ApplyPendingUpdates();
				}
			}
			RibbonHelpers.ResetMargin(3);
		}
	}

	private void ApplyPendingUpdates()
	{
		// The order matters: settings and style are applied before layout because layout measures
		// with the applied fonts and styles, and the view check forces a layout pass in the same
		// run.
		_inLayout = true;
		if (_dirtySettings)
		{
			_dirtySettings = false;
			ApplyToolTipStyle();
			_ribbonElement.RightToLeft = IsRtl;
		}
		if (_dirtyAppearance)
		{
			_dirtyAppearance = false;
			_ribbonElement.ApplyCurrentStyle();
		}
		// View-mode and layout work wait until the control is visible; their flags stay set so the
		// first pass after the ribbon becomes visible does the work.
		if (_checkViewMode && Visible)
		{
			_checkViewMode = false;
			_ribbonElement.ResetRibbonLayout();
			RaiseViewChanged();
			_dirtyLayout = true;
		}
		if (_dirtyLayout && Visible)
		{
			_dirtyLayout = false;
			UpdateSize();
		}
		_inLayout = false;
	}

	private void ApplyToolTipStyle()
	{
		ToolTipSettings settings = ToolTipSettings;
		RibbonThemeStyle style = RibbonStyle;
		// Copies the tooltip's gradient, font, colors and flags from the ribbon style; the
		// background color is made opaque first.
		settings.BackgroundGradientSetting = (ToolTipGradient)style.ConstSet[StyleConst.TooltipGradient];
		settings.FontSetting = style.FontSet[StyleFont.Tooltip].GetFont(Font);
		settings.BackColorSetting = DisplayHelpers.MakeOpaque(style.ColorSet[StyleColor.TooltipBackground]);
		settings.ForeColorSetting = style.ColorSet[StyleColor.TooltipText];
		settings.BorderColorSetting = style.ColorSet[StyleColor.TooltipBorder];
		settings.BorderSetting = style.FlagSet[StyleFlag.TooltipBorder];
		settings.ShadowSetting = style.FlagSet[StyleFlag.TooltipShadow];
		settings.RoundedCornersSetting = style.FlagSet[StyleFlag.TooltipRoundedCorners];
		settings.UseFadingSetting = style.FlagSet[StyleFlag.TooltipUseFading];
	}

	private void UpdateSize()
	{
		// The width available is the parent's client width minus its padding; the tabs are laid
		// out to it and the ribbon takes the root's resulting height.
		if (_parentControl != null)
		{
			Size size = _parentControl.ClientSize;
			size.Width = size.Width - _parentControl.Padding.Horizontal;
			size.Height = size.Height - _parentControl.Padding.Vertical;
			LayoutTabs(size.Width);
			size.Height = RootElement.Height;
			ClientSize = size;
		}
	}

	internal void ResizeContextualGroups()
	{
		// With the header row hidden the contextual group area gets no width; otherwise widths are
		// reset to -1 and each contextual tab gets padding of 20 logical units.
		RootElement.TabHeaderPanel.LeftPanel.Width = 0;
		if (HideTabHeaderRow)
		{
			TabGroupArea.Width = 0;
			return;
		}
		TabGroupArea.SetFlags(Element.ElementFlags.AutoWidth, true);
		foreach (ContextualTabGroup group in ContextualTabGroups)
		{
			XRibbonContextualTabGroup xGroup = group.XTabGroup;
			xGroup.Width = -1;
			xGroup.TopLine.Width = -1;
			for (int i = 0; i < group.Tabs.Count; i++)
			{
				group.Tabs[i].XRibbonTab.ApplyPadding(LogicalToDeviceUnits(20));
			}
		}
	}

	private void LayoutTabs(int width)
	{
		ILicenseStatus root = RootElement;
		XRibbonTab selectedTab = root.SelectedTab;
		// The backstage button sits beside the content, so its width is subtracted before anything
		// is fitted.
		width -= root.BackstageButtonWidth;
		if (selectedTab != null)
		{
			// A selected tab whose IsTrialMode drop-down is open gets its popups closed and is
			// laid out as if nothing were selected; with ResetTabOnResize the tab is unchecked
			// instead.
			if (selectedTab.IsTrialMode != null && selectedTab.IsTrialMode.IsDroppedDown)
			{
				CloseAllPopups();
				selectedTab = null;
			}
			else if (ResetTabOnResize)
			{
				root.UncheckTab(selectedTab);
				selectedTab = null;
			}
		}
		IEnumerable<XRibbonTab> tabs = root.TabItems.Cast<XRibbonTab>();
		// Overflowed tabs are restored and the tab headers reset to the default padding before
		// measuring, so the padding adjustment at the end starts again from 12 logical units.
		root.RestoreOverflowTabs();
		root.ConfigureContent();
		int defaultPadding = LogicalToDeviceUnits(12);
		TabPadding = defaultPadding;
		TabsCompressed = false;
		foreach (XRibbonTab tab in tabs)
		{
			tab.UpdateTextLayout(TabPadding, TabsCompressed);
		}
		using (Graphics graphics = CreateGraphics())
		{
			// With no selected tab, or a tab without groups, only the root is laid out at the
			// available width.
			if (selectedTab == null || selectedTab.Groups.Count == 0)
			{
				root.Width = width;
				root.Height = -1;
				if (selectedTab != null)
				{
					selectedTab.RefreshGroups();
				}
				root.Layout(graphics);
			}
			else
			{
				int available = width;
				// A minimized ribbon shows the tab content in a popup, so the width comes from
				// GetPopupWidth; two more pixels are then kept in reserve.
				if (root.IsHidden)
				{
					available = GetPopupWidth(available);
				}
				available -= 2;
				List<XRibbonGroup> groups = selectedTab.Groups;
				int count = groups.Count;
				// Each pass starts from full sizing with visibility taken from the items and
				// galleries reset, so reductions from an earlier, narrower layout do not carry
				// over.
				for (int i = 0; i < count; i++)
				{
					groups[i].Sizing = GroupSizing.Full;
					groups[i].Visible = groups[i].RibbonItem.Visible;
					groups[i].ResetGalleries();
				}
				List<XRibbonGroup> uncachedGroups = groups.Where(x => !x.HasSizeCache).ToList();
				int totalWidth;
				// The groups are measured again when the tab or a group is dirty, a group has no
				// cache, or any group's width differs from the cached width for its sizing;
				// otherwise the sum of visible group widths is trusted.
				if (selectedTab.IsDirty
					|| groups.Any(x => x.IsDirty)
					|| uncachedGroups.Count != 0
					|| groups.Count(gr => gr.SizeCacheInUse[gr.Sizing] != gr.Width) > 0)
				{
					selectedTab.RefreshGroups();
					totalWidth = MeasureTabContent(graphics, selectedTab);
					// New groups first record their Full width, then every smaller sizing in the
					// order the reduction steps use, then return to Full and are measured once
					// more with IsRemeasuring set, so the layout ends in the state it started.
					if (uncachedGroups.Count > 0)
					{
						foreach (XRibbonGroup group in uncachedGroups)
						{
							group.SizeCacheInUse.Add(group.Sizing, group.Width);
						}
						CacheGroupSizes(selectedTab, graphics, uncachedGroups, GroupSizing.TrimGroupCaption);
						CacheGroupSizes(selectedTab, graphics, uncachedGroups, GroupSizing.ExtendedGallery);
						CacheGroupSizes(selectedTab, graphics, uncachedGroups, GroupSizing.Medium);
						CacheGroupSizes(selectedTab, graphics, uncachedGroups, GroupSizing.Small);
						CacheGroupSizes(selectedTab, graphics, uncachedGroups, GroupSizing.ExtendedCollapsedGallery);
						CacheGroupSizes(selectedTab, graphics, uncachedGroups, GroupSizing.CollapsedGalleries);
						CacheGroupSizes(selectedTab, graphics, uncachedGroups, GroupSizing.Collapsed);
						for (int i = 0; i < count; i++)
						{
							groups[i].Sizing = GroupSizing.Full;
						}
						selectedTab.RefreshGroups();
						IsRemeasuring = true;
						MeasureTabContent(graphics, selectedTab);
						IsRemeasuring = false;
					}
				}
				else
				{
					totalWidth = groups.Where(x => x.Visible).Sum(x => x.Width);
				}
				// Reduction works on arrays of sizing and width per group, starting from the
				// cached Full widths, with hidden groups at zero; the groups themselves change
				// only when the arrays are copied back.
				if (totalWidth > available)
				{
					bool reduced = false;
					GroupSizing[] sizings = new GroupSizing[count];
					int[] widths = new int[count];
					for (int i = 0; i < count; i++)
					{
						sizings[i] = GroupSizing.Full;
						widths[i] = groups[i].SizeCacheInUse[GroupSizing.Full];
						if (!groups[i].Visible)
						{
							widths[i] = 0;
						}
					}
					int sum = widths.Sum();
					// Unless sizing is restricted, the steps run from least to most drastic:
					// trimmed captions, shrunk galleries, extended collapsed galleries, medium,
					// small, collapsed galleries. Each step runs only if the previous one left the
					// total at or above the available width.
					if (!RestrictedGroupSizing)
					{
						sum = ReduceGroups(available, groups, sizings, widths, GroupSizing.TrimGroupCaption);
						if (sum > available)
						{
							sum = ShrinkGalleries(available, groups, sizings, widths);
						}
						if (sum > available)
						{
							sum = ReduceGroups(available, groups, sizings, widths, GroupSizing.ExtendedCollapsedGallery);
						}
						if (sum > available)
						{
							sum = ReduceGroups(available, groups, sizings, widths, GroupSizing.Medium);
						}
						if (sum > available)
						{
							sum = ReduceGroups(available, groups, sizings, widths, GroupSizing.Small);
						}
						if (sum > available)
						{
							sum = ReduceGroups(available, groups, sizings, widths, GroupSizing.CollapsedGalleries);
						}
					}
					// When still too wide, simplified view hides groups and their elements from
					// the end, while the full view collapses groups.
					if (sum > available)
					{
						reduced = true;
						if (RootElement.IsSimplifiedView)
						{
							sum = HideGroupsSimplified(selectedTab, graphics, available, groups, widths);
						}
						else
						{
							sum = CollapseGroups(available, groups, sizings, widths);
						}
					}
					// The chosen sizings are copied onto the groups, and the tab refreshes them
					// only when the last, most drastic step ran.
					for (int i = 0; i < count; i++)
					{
						groups[i].Sizing = sizings[i];
					}
					if (reduced)
					{
						selectedTab.RefreshGroups();
					}
				}
				// When the tab has an IsTrialMode popup, the root is laid out once more at its
				// natural size after the groups changed.
				if (selectedTab.IsTrialMode != null)
				{
					root.Width = -1;
					root.Height = -1;
					root.Layout(graphics);
				}
			}
		}

		int tabsWidth = 0;
		int paddingCount = 0;
		// paddingCount grows by two, one per side, for each visible tab in root.TabItems; the
		// visible tabs of visible contextual groups add width only.
		foreach (XRibbonTab tab in tabs.Where(t => t.Visible))
		{
			paddingCount += 2;
			tabsWidth += tab.Width;
		}
		foreach (ContextualTabGroup tabGroup in ContextualTabGroups)
		{
			if (tabGroup.Visible)
			{
				for (int i = 0; i < tabGroup.Tabs.Count; i++)
				{
					XRibbonTab xTab = tabGroup.Tabs[i].XRibbonTab;
					if (xTab.Visible)
					{
						tabsWidth += xTab.Width;
					}
				}
			}
		}
		// A positive result is how many pixels the tab headers overflow the root's AvailableWidth.
		tabsWidth -= root.AvailableWidth;
		if (tabsWidth > 0)
		{
			root.RestoreOverflowTabs();
			int minPadding = LogicalToDeviceUnits(4);
			// Example with 10 paddings at a DPI where LogicalToDeviceUnits returns its input
			// (default 12, minimum 4) and 25 pixels of overflow: 25 fits within (12-4)*10 = 80, so
			// padding becomes 12 - 25/10 = 10; since 25 > (12-10)*10 = 20 it drops to 9, and 3*10
			// = 30 covers the overflow.
			if (tabsWidth <= (defaultPadding - minPadding) * paddingCount)
			{
				TabPadding -= tabsWidth / paddingCount;
				if (tabsWidth > (defaultPadding - TabPadding) * paddingCount)
				{
					TabPadding -= 1;
				}
			}
			else
			{
				// Overflow beyond what padding can absorb uses the minimum padding and marks the
				// tabs compressed, which UpdateTextLayout receives.
				TabPadding = minPadding;
				TabsCompressed = true;
			}
			foreach (XRibbonTab tab in tabs)
			{
				tab.UpdateTextLayout(TabPadding, TabsCompressed);
			}
		}
	}

	private int GetPopupWidth(int width)
	{
		bool rtl = IsRtl;
		Control parent = _parentControl;
		// The popup starts at the parent's left padding edge, or its right one for right-to-left;
		// a right-to-left Form layout mirrors the X coordinate before it is converted to screen
		// coordinates.
		Point location = new Point(rtl ? parent.ClientRectangle.Width - parent.Padding.Right : parent.Padding.Left, 0);
		if (parent is Form form && form.RightToLeftLayout)
		{
			location.X = parent.ClientRectangle.Width - location.X;
		}
		location = parent.PointToScreen(location);
		Rectangle workingArea = Screen.FromControl(this).WorkingArea;
		// The popup is never narrower than 100 logical units after clipping.
		int minWidth = LogicalToDeviceUnits(100);
		if (!rtl)
		{
			// Example, left to right: the parent starts at screen X -50, the working area at 0,
			// width 800. The popup is moved to 0 and narrowed to 750; a TabPopupWidth of 500 at a
			// DPI where LogicalToDeviceUnits returns its input then makes it 500, which fits
			// inside the right edge.
			if (location.X < workingArea.Left)
			{
				width += location.X - workingArea.Left;
				location.X = workingArea.Left;
				if (width < minWidth)
				{
					width = minWidth;
				}
			}
			// A positive TabPopupWidth caps the width only when its device size is smaller; -1
			// leaves it alone.
			if (_tabPopupWidth > 0 && LogicalToDeviceUnits(_tabPopupWidth) < width)
			{
				width = LogicalToDeviceUnits(_tabPopupWidth);
			}
			// Whatever sticks out past the right edge of the working area is cut off.
			if (location.X + width > workingArea.Right)
			{
				width += workingArea.Right - location.X - width;
				if (width < minWidth)
				{
					width = minWidth;
				}
			}
		}
		else
		{
			// The right-to-left branch mirrors the same three steps: the start is clamped to the
			// right edge, TabPopupWidth applied, and overflow past the left edge cut off.
			if (location.X > workingArea.Right)
			{
				width += workingArea.Right - location.X;
				location.X = workingArea.Right;
				if (width < minWidth)
				{
					width = minWidth;
				}
			}
			if (_tabPopupWidth > 0 && LogicalToDeviceUnits(_tabPopupWidth) < width)
			{
				width = LogicalToDeviceUnits(_tabPopupWidth);
			}
			if (location.X - width < workingArea.Left)
			{
				width += location.X - width - workingArea.Left;
				if (width < minWidth)
				{
					width = minWidth;
				}
			}
		}
		return width;
	}

	private static List<IndexedItem<XRibbonGroup, int>> OrderByLayoutOffset(List<XRibbonGroup> groups)
	{
		// Pairs each group with its index in the list and orders them by descending LayoutOffset,
		// so the reduction methods change the groups with the largest offset first while still
		// writing to the right array slots.
		return groups
			.Select((group, index) => new IndexedItem<XRibbonGroup, int>(group, index))
			.OrderByDescending(x => x.Group.LayoutOffset)
			.ToList();
	}

	private static int CollapseGroups(int available, List<XRibbonGroup> groups, GroupSizing[] sizings, int[] widths)
	{
		int total = 0;
		foreach (IndexedItem<XRibbonGroup, int> entry in OrderByLayoutOffset(groups))
		{
			int index = entry.Index;
			XRibbonGroup group = entry.Group;
			// A group is collapsed when its cached Collapsed width is smaller than its current
			// width, or when it currently sits at its CollapsedGalleries width and its Collapsed
			// width is larger than that.
			if (group.SizeCacheInUse[GroupSizing.Collapsed] < widths[index]
				|| group.SizeCacheInUse[GroupSizing.Collapsed] > group.SizeCacheInUse[GroupSizing.CollapsedGalleries] && widths[index] == group.SizeCacheInUse[GroupSizing.CollapsedGalleries])
			{
				sizings[index] = GroupSizing.Collapsed;
				widths[index] = group.SizeCacheInUse[sizings[index]];
			}
			if (!group.Visible)
			{
				widths[index] = 0;
			}
			// Groups are collapsed one at a time and the loop stops as soon as the total drops
			// strictly below the available width; the total is returned even if it never does.
			total = widths.Sum();
			if (total < available)
			{
				break;
			}
		}
		return total;
	}

	private int HideGroupsSimplified(XRibbonTab tab, Graphics graphics, int available, List<XRibbonGroup> groups, int[] widths)
	{
		// Every group of the tab is switched to Small sizing first; groups then give up content
		// from the last visible one until the total fits or no visible group remains.
		int total = widths.Sum();
		foreach (XRibbonGroup group in tab.Groups)
		{
			group.Sizing = GroupSizing.Small;
		}
		while (total > available && tab.HasVisibleGroups)
		{
			XRibbonGroup lastGroup = tab.LastVisibleGroup;
			int index = groups.IndexOf(lastGroup);
			// If dropping the whole last group still leaves the total too wide, all its elements
			// go to the hidden list and the group is hidden; otherwise only its last element moves
			// there and the tab is measured again.
			if (total - lastGroup.Width > available)
			{
				lastGroup.MoveElementsToHidden();
				lastGroup.Visible = false;
				widths[index] = 0;
			}
			else
			{
				lastGroup.MoveLastElementToHidden();
				// A group that loses its last element is hidden rather than left empty.
				if (!lastGroup.HasContent)
				{
					lastGroup.Visible = false;
					widths[index] = 0;
				}
				else
				{
					MeasureTabContent(graphics, tab);
					widths[index] = lastGroup.Width;
				}
			}
			// The total adds tab.GetGroupsPanelCount() to the group widths.
			total = widths.Sum() + tab.GetGroupsPanelCount();
		}
		return total;
	}

	private static int ReduceGroups(int available, List<XRibbonGroup> groups, GroupSizing[] sizings, int[] widths, GroupSizing sizing)
	{
		int total = widths.Sum();
		foreach (IndexedItem<XRibbonGroup, int> entry in OrderByLayoutOffset(groups))
		{
			int index = entry.Index;
			XRibbonGroup group = entry.Group;
			// The ExtendedCollapsedGallery step skips groups without non-empty galleries; every
			// other step applies to each group in turn, and the loop stops once the total drops
			// below the available width.
			if (sizing != GroupSizing.ExtendedCollapsedGallery || group.GetNonEmptyGalleries().Count != 0)
			{
				sizings[index] = sizing;
				// The width comes from the cache filled by CacheGroupSizes, so this step does no
				// measuring.
				widths[index] = group.SizeCacheInUse[sizings[index]];
				if (!group.Visible)
				{
					widths[index] = 0;
				}
				total = widths.Sum();
				if (total < available)
				{
					break;
				}
			}
		}
		return total;
	}

	private static int ShrinkGalleries(int available, List<XRibbonGroup> groups, GroupSizing[] sizings, int[] widths)
	{
		int total = widths.Sum();
		Dictionary<XRibbonGallery, int> visibleItems = new Dictionary<XRibbonGallery, int>();
		foreach (IndexedItem<XRibbonGroup, int> entry in OrderByLayoutOffset(groups))
		{
			int index = entry.Index;
			XRibbonGroup group = entry.Group;
			// Each group is first switched to its ExtendedGallery width; if that alone fits, its
			// galleries are left as they are.
			sizings[index] = GroupSizing.ExtendedGallery;
			widths[index] = group.SizeCacheInUse[GroupSizing.ExtendedGallery];
			if (!group.Visible)
			{
				widths[index] = 0;
			}
			total = widths.Sum();
			if (total < available)
			{
				break;
			}
			// Each non-empty gallery starts at DefaultVisibleItems and loses one item at a time
			// while the count is above gallery.IsFocusable2 and the total is still too wide; each
			// step subtracts gallery.NotifyPressedChanged() from the group's width, and a step
			// that would take the width to zero or below stops.
			foreach (XRibbonGallery gallery in group.GetNonEmptyGalleries())
			{
				visibleItems.Add(gallery, gallery.DefaultVisibleItems);
				while (visibleItems[gallery] > gallery.IsFocusable2 && total > available)
				{
					if (widths[index] - gallery.NotifyPressedChanged() <= 0)
					{
						break;
					}
					widths[index] -= gallery.NotifyPressedChanged();
					visibleItems[gallery] -= 1;
					total = widths.Sum();
				}
				if (total < available)
				{
					break;
				}
			}
		}
		// The chosen counts are applied with the parent group's cache locked, so changing a
		// gallery does not disturb the group's cached widths.
		foreach (XRibbonGallery gallery in visibleItems.Keys)
		{
			((XRibbonElement)gallery).ParentGroup.IsCacheLocked = true;
			gallery.SetVisibleItemCount(visibleItems[gallery], false);
			((XRibbonElement)gallery).ParentGroup.IsCacheLocked = false;
		}
		return total;
	}

	private void CacheGroupSizes(XRibbonTab tab, Graphics graphics, List<XRibbonGroup> groups, GroupSizing sizing)
	{
		foreach (XRibbonGroup group in groups)
		{
			group.Sizing = sizing;
		}
		// The collapsed sizings change which elements a group shows, so the tab's groups are
		// refreshed before measuring.
		if (sizing == GroupSizing.Collapsed || sizing == GroupSizing.CollapsedGalleries || sizing == GroupSizing.ExtendedCollapsedGallery)
		{
			tab.RefreshGroups();
		}
		MeasureTabContent(graphics, tab);
		foreach (XRibbonGroup group in groups)
		{
			// A collapsed group that allows collapsed galleries is recorded with its group
			// button's width; every other sizing records the group's measured width. Each sizing
			// is added once per group and the caches are emptied by ClearSizeCache.
			if (sizing == GroupSizing.Collapsed)
			{
				group.SizeCacheInUse.Add(sizing, group.AllowCollapsedGalleries ? group.GroupButton.Width : group.Width);
			}
			else
			{
				group.SizeCacheInUse.Add(group.Sizing, group.Width);
			}
		}
	}

	private int MeasureTabContent(Graphics graphics, XRibbonTab tab)
	{
		// IsMeasuring is true for the whole measurement.
		IsMeasuring = true;
		int width;
		ILicenseStatus root = RootElement;
		// A tab without an IsTrialMode popup is measured by laying out the root at its natural
		// size and reading the content area width.
		if (tab.IsTrialMode == null)
		{
			root.Width = -1;
			root.Height = -1;
			root.Layout(graphics);
			width = tab.ContentArea.Width;
		}
		else
		{
			XRibbonDropDownPane pane = tab.IsTrialMode.DropDownPane;
			pane.Width = -1;
			// A popup pane gets the fixed content height from the style, simplified or normal,
			// scaled to the DPI, plus the vertical margins of the tab pages area.
			if (root.IsSimplifiedView)
			{
				pane.Height = LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight]);
			}
			else
			{
				pane.Height = LogicalToDeviceUnits(RibbonStyle.ConstSet[StyleConst.ContentAreaHeight]);
			}
			pane.Height += root.StyleSet[XRibbonStyles.TabPagesArea].Margins.Height;
			// The pane is laid out, marked dirty and laid out again, and the width of the second
			// pass is returned.
			pane.Layout(graphics);
			pane.SetDirty();
			pane.Layout(graphics);
			width = pane.Width;
		}
		IsMeasuring = false;
		return width;
	}

	private void UpdateForHighDpi()
	{
		// Clears the cached group widths of ordinary tabs and of every contextual group's tabs, so
		// the next layout remeasures every group.
		ResetGroupSizes(Tabs);
		ContextualTabGroups.Cast<ContextualTabGroup>().ToList().ForEach(group => ResetGroupSizes(group.Tabs));
	}

	internal static void ResetGroupSizes(RibbonTabCollection2 tabs)
	{
		tabs.Cast<RibbonTabItem>().ToList().ForEach(tab => tab.Groups.Cast<RibbonGroup2>().ToList().ForEach(group => group.XRibbonGroup.ClearSizeCache()));
	}

	private void ApplyPendingMinimized()
	{
		// Applies a Minimized value stored while the ribbon could not toggle, and clears the
		// pending flag first so the setter is not left waiting on it.
		if (Visible && _collapseSet)
		{
			_collapseSet = false;
			Minimized = _collapsed;
		}
	}

	#endregion

	#region Tab selection

	internal void SaveSelectedTabIndex()
	{
		// A negative index, meaning no selection, leaves the saved index unchanged.
		int index = RootElement.SelectedTabIndex;
		if (index >= 0)
		{
			_savedTabIndex = index;
		}
	}

	internal void RestoreSelectedTab()
	{
		int index = _savedTabIndex;
		if (index >= 0)
		{
			// An index below Tabs.Count selects that ordinary tab. Larger indexes continue into
			// contextual groups: with 3 ordinary tabs and a first group of 2, saved index 4
			// becomes 4-3 = 1, the second tab of that group.
			if (index < Tabs.Count)
			{
				RibbonTabItem tab = Tabs[index];
				if (tab.Visible && tab.Clickable)
				{
					SelectedTab = tab;
					return;
				}
			}
			else
			{
				// A hidden group or a hidden or unclickable tab at the saved position ends the
				// search, and the first visible tab is selected instead.
				index -= Tabs.Count;
				for (int i = 0; i < ContextualTabGroups.Count; i++)
				{
					ContextualTabGroup group = ContextualTabGroups[i];
					RibbonTabCollection2 groupTabs = group.Tabs;
					if (index < groupTabs.Count)
					{
						if (!group.Visible)
						{
							break;
						}
						RibbonTabItem tab = groupTabs[index];
						if (!tab.Visible || !tab.Clickable)
						{
							break;
						}
						SelectedTab = tab;
						return;
					}
					index -= groupTabs.Count;
				}
			}
		}
		SelectFirstVisibleTab(null);
	}

	[EditorBrowsable(EditorBrowsableState.Never)]
	public void SelectFirstVisibleTab(RibbonTabItem excludedTab)
	{
		// Does nothing during initialization; EndInit calls it again once loading is done.
		if (Initializing)
		{
			return;
		}
		// Ordinary tabs are tried before those of visible contextual groups, and the first
		// visible, clickable tab other than excludedTab is selected.
		ILicenseStatus root = RootElement;
		XRibbonTab currentTab = root.SelectedTab;
		for (int i = 0; i < Tabs.Count; i++)
		{
			RibbonTabItem tab = Tabs[i];
			if (!ReferenceEquals(tab, excludedTab) && tab.Visible && tab.Clickable)
			{
				root.SwitchSelectedTab(tab.XRibbonTab, currentTab);
				return;
			}
		}
		for (int i = 0; i < ContextualTabGroups.Count; i++)
		{
			ContextualTabGroup group = ContextualTabGroups[i];
			if (group.Visible)
			{
				for (int j = 0; j < group.Tabs.Count; j++)
				{
					RibbonTabItem tab = group.Tabs[j];
					if (!ReferenceEquals(tab, excludedTab) && tab.Visible && tab.Clickable)
					{
						root.SwitchSelectedTab(tab.XRibbonTab, currentTab);
						return;
					}
				}
			}
		}
		// With no candidate the current selection is cleared and its groups refreshed.
		if (currentTab != null)
		{
			root.SwitchSelectedTab(null, currentTab);
			currentTab.RefreshGroups();
		}
	}

	internal bool SelectAdjacentTab(bool forward, bool wrap)
	{
		CloseAllPopups();
		// Popups are closed first; a minimized ribbon does not cycle tabs and returns false.
		if (Minimized)
		{
			return false;
		}
		// The list holds the visible, clickable tabs in display order; index is where the checked
		// tab is, or would be if it were in the list.
		ArrayList tabs = new ArrayList(Tabs.Count + ContextualTabGroups.Count);
		int index = -1;
		bool selectedIncluded = false;
		for (int i = 0; i < Tabs.Count; i++)
		{
			RibbonTabItem tab = Tabs[i];
			bool isSelected = false;
			if (tab.XRibbonTab.Checked)
			{
				index = tabs.Count;
				isSelected = true;
			}
			if (tab.Visible && tab.Clickable)
			{
				if (isSelected)
				{
					selectedIncluded = true;
				}
				tabs.Add(tab);
			}
		}
		for (int i = 0; i < ContextualTabGroups.Count; i++)
		{
			ContextualTabGroup group = ContextualTabGroups[i];
			for (int j = 0; j < group.Tabs.Count; j++)
			{
				RibbonTabItem tab = group.Tabs[j];
				bool isSelected = false;
				if (tab.XRibbonTab.Checked)
				{
					index = tabs.Count;
					isSelected = true;
				}
				if (group.Visible && tab.Visible && tab.Clickable)
				{
					if (isSelected)
					{
						selectedIncluded = true;
					}
					tabs.Add(tab);
				}
			}
		}
		if (index < 0 || tabs.Count == 0)
		{
			return false;
		}
		// When the checked tab is not in the list, index already points at the tab after it;
		// moving forward lowers it first so the step below lands there. Example: list A, B, C with
		// a hidden checked tab between A and B gives index 1, then 0, then 1, which selects B.
		if (!selectedIncluded)
		{
			if (forward)
			{
				index--;
			}
			else if (index < tabs.Count)
			{
				index++;
			}
		}
		// Stepping past either end wraps only when wrap is true; otherwise the call returns false
		// and the selection stays.
		if (forward)
		{
			index++;
			if (index == tabs.Count)
			{
				if (!wrap)
				{
					return false;
				}
				index = 0;
			}
		}
		else
		{
			index--;
			if (index < 0)
			{
				if (!wrap)
				{
					return false;
				}
				index = tabs.Count - 1;
			}
		}
		SelectedTab = (RibbonTabItem)tabs[index];
		return true;
	}

	#endregion

	#region IProductRegistration, IPopupContainer

	KeyTipManager IProductRegistration.KeyTips
	{
		get { return _keyTips; }
	}

	IProductLicensing IProductRegistration.Navigation
	{
		get { return _navigation; }
	}

	Form IProductRegistration.GetHostForm()
	{
		return FindForm();
	}

	void IPopupContainer.AddPopups(List<IPopupLocator> popups)
	{
		ILicenseStatus root = RootElement;
		XRibbonTab tab;
		// While the backstage is dropped down only its visible pane items are offered as popup
		// locators.
		if (_backstageView != null && _backstageView.DroppedDown)
		{
			foreach (RibbonItem2 item in _backstageView.LeftPaneItems)
			{
				XRibbonElement element = item.XRibbonElement;
				if (element.Visible && element is IPopupLocator locator)
				{
					popups.Add(locator);
				}
			}
			foreach (RibbonItem2 item in _backstageView.LeftBottomPaneItems)
			{
				XRibbonElement element = item.XRibbonElement;
				if (element.Visible && element is IPopupLocator locator)
				{
					popups.Add(locator);
				}
			}
			return;
		}

		// Otherwise the backstage and application menu drop-downs, the visible QAT, top and bottom
		// toolbar items, and the QAT drop-down menu when AccessibilityStates is set, are
		// collected.
		if (_backstageView != null && _backstageView.Visible)
		{
			popups.Add((IPopupLocator)root.BackstageDropDown);
		}
		if (_application.Visible)
		{
			popups.Add((IPopupLocator)root.AppMenuDropDown);
		}
		if (_qat.Visible)
		{
			RibbonHelpers.CollectVisibleItems(popups, root.QuickAccessToolbar.Children);
			if (root.AccessibilityStates)
			{
				popups.Add((IPopupLocator)root.DropDownMenu);
			}
		}
		if (_topToolBar.Visible)
		{
			RibbonHelpers.CollectVisibleItems(popups, root.TopToolBar.Children);
		}
		if (_bottomToolbar.Visible)
		{
			RibbonHelpers.CollectVisibleItems(popups, root.BottomToolBar.Children);
		}

		// With the header row hidden, only the selected tab contributes, through its own
		// AddPopups, and nothing when the ribbon is minimized; tabs and the config toolbar are
		// skipped.
		if (HideTabHeaderRow)
		{
			if (!Minimized)
			{
				tab = RootElement.SelectedTab;
				if (tab != null)
				{
					((IPopupContainer)tab).AddPopups(popups);
				}
			}
			return;
		}

		// With the header row shown, each visible tab of this ribbon and of the visible contextual
		// groups is a popup locator, followed by the config toolbar items.
		for (int i = 0; i < Tabs.Count; i++)
		{
			tab = Tabs[i].XRibbonTab;
			if (tab.Visible)
			{
				popups.Add((IPopupLocator)tab);
			}
		}
		for (int i = 0; i < ContextualTabGroups.Count; i++)
		{
			ContextualTabGroup group = ContextualTabGroups[i];
			if (group.Visible)
			{
				RibbonTabCollection2 groupTabs = group.Tabs;
				for (int j = 0; j < groupTabs.Count; j++)
				{
					tab = groupTabs[j].XRibbonTab;
					if (tab.Visible)
					{
						popups.Add((IPopupLocator)tab);
					}
				}
			}
		}
		if (_configToolBar.Visible)
		{
			RibbonHelpers.CollectVisibleItems(popups, root.ConfigToolBar.Children);
		}
	}

	/// <summary>
	/// Nothing is stored by AddPopups, so there is nothing to clear.
	/// </summary>
	void IPopupContainer.ClearPopups()
	{
	}

	#endregion

	#region Shortcuts

	internal bool HasEnabledShortcut()
	{
		// Looks only at items registered with F10 and applies the same usability test as
		// ProcessShortcut.
		for (int i = 0; i < _shortcutKeys.Count; i++)
		{
			if (_shortcutKeys[i] == Keys.F10)
			{
				foreach (XRibbonElement element in _shortcutItems[i].SyncElements)
				{
					RibbonItem2 item = element.RibbonItem as RibbonItem2;
					if (element.Parent != null && element.IsEnabled || ContextMenuItems.Contains(item) && item.Visible && item.Enabled)
					{
						return true;
					}
				}
			}
		}
		return false;
	}

	internal bool ProcessShortcut(ref Message m, Keys keys)
	{
		for (int i = 0; i < _shortcutKeys.Count; i++)
		{
			if (_shortcutKeys[i] == keys)
			{
				SharedItem sharedItem = _shortcutItems[i];
				XRibbonElement target = null;
				foreach (XRibbonElement element in sharedItem.SyncElements)
				{
					RibbonItem2 item = element.RibbonItem as RibbonItem2;
					// An element counts when it has a parent and is enabled, or when its item is
					// in ContextMenuItems and visible and enabled; the first such synchronized
					// element of the shared item is the target.
					if (element.Parent != null && element.IsEnabled || ContextMenuItems.Contains(item) && item.Visible && item.Enabled)
					{
						target = element;
						break;
					}
				}
				// Buttons and split buttons hide key tips and are clicked; any other usable target
				// still consumes the key without doing anything.
				if (target != null)
				{
					if (target is XRibbonButton button)
					{
						_keyTips.HideScopes();
						button.OnClickInternal();
					}
					else if (target is XRibbonSplitButton splitButton)
					{
						_keyTips.HideScopes();
						splitButton.OnClickInternal();
					}
					return true;
				}
			}
		}
		// Unmatched Ctrl+Tab and Ctrl+Shift+Tab cycle forward and backward through tabs with
		// wrapping, unless the header row is hidden; they count as handled only when a tab was
		// selected.
		if (!HideTabHeaderRow)
		{
			if (keys == (Keys.Control | Keys.Tab))
			{
				_keyTips.HideScopes();
				if (SelectAdjacentTab(true, true))
				{
					return true;
				}
			}
			else if (keys == (Keys.Control | Keys.Shift | Keys.Tab))
			{
				_keyTips.HideScopes();
				if (SelectAdjacentTab(false, true))
				{
					return true;
				}
			}
		}
		return false;
	}

	/// <summary>
	/// Empties both parallel lists together; Load calls it before items register again.
	/// </summary>
	internal void ClearShortcuts()
	{
		_shortcutItems.Clear();
		_shortcutKeys.Clear();
	}

	internal void RegisterShortcut(SharedItem item, Keys keys)
	{
		// Keys.None removes the item's shortcut. An item already registered gets its key replaced;
		// otherwise the pair is appended to both lists.
		if (keys == Keys.None)
		{
			UnregisterShortcut(item);
			return;
		}
		bool found = false;
		for (int i = 0; i < _shortcutItems.Count; i++)
		{
			if (ReferenceEquals(_shortcutItems[i], item))
			{
				_shortcutKeys[i] = keys;
				found = true;
				break;
			}
		}
		if (!found)
		{
			_shortcutItems.Add(item);
			_shortcutKeys.Add(keys);
		}
	}

	internal void UnregisterShortcut(SharedItem item)
	{
		// The matching entry is overwritten with the last entry and the last slot removed, from
		// both lists alike. Removing B from items A, B, C leaves A, C, so registration order is
		// not kept.
		for (int last = _shortcutItems.Count - 1, i = 0; i <= last; i++)
		{
			if (ReferenceEquals(_shortcutItems[i], item))
			{
				if (i < last)
				{
					// move the last entry into the freed slot
					_shortcutItems[i] = _shortcutItems[last];
					_shortcutKeys[i] = _shortcutKeys[last];
				}
				_shortcutItems.RemoveAt(last);
				_shortcutKeys.RemoveAt(last);
				return;
			}
		}
	}

	#endregion

	#region Tooltip positioning

	private void InnerTooltipOnPopup(object sender, C1.Win.SuperTooltip.PopupEventArgs e)
	{
		// Balloon tooltips keep their own position.
		if (ToolTipSettings.IsBalloon)
		{
			return;
		}
		// Tooltips for other controls are left alone unless the control's Tag is an element whose
		// XRibbonElement ancestor belongs to this ribbon, such as a hosted edit box.
		bool foreign = !ReferenceEquals(e.Control, this);
		if (foreign)
		{
			if (e.Control.Tag is Element tagElement)
			{
				XRibbonElement owner = (XRibbonElement)(object)tagElement.GetParentOfType(typeof(XRibbonElement));
				if (owner != null && ReferenceEquals(owner.RibbonItem.RibbonControl, this))
				{
					foreign = false;
				}
			}
		}
		if (foreign)
		{
			return;
		}

		Component item = null;
		// The tooltip location is turned into client coordinates and hit-tested, then walked up to
		// the nearest ribbon element; empty space returns without changes.
		Point location = PointToClient(e.Location);
		Element element = HitTest(location);
		while (element != null && !(element is IRibbonElement))
		{
			element = element.Parent;
		}
		if (element == null)
		{
			return;
		}

		Rectangle bounds;
		// A group's tooltip is anchored at its label, a group button at one pixel right of its
		// left edge, and a pane at the selected tab.
		if (element is XRibbonGroup xGroup)
		{
			bounds = GetBounds((Element)xGroup.LabelElement);
			location.X = bounds.X;
			item = xGroup.RibbonItemHost;
		}
		else if (element is XRibbonGroupButton groupButton)
		{
			bounds = GetBounds(element);
			location.X = bounds.X + 1;
			item = groupButton.Group.RibbonItemHost;
		}
		else if (element is RibbonPaneElement)
		{
			bounds = GetBounds(element);
			location.X = bounds.X;
			item = SelectedTab;
		}
		else
		{
			// Other elements get an anchor only when they are items or groups placed directly on a
			// tab, and a group only when it has a launcher button, anchored two pixels left of
			// that button; anything else keeps the default position.
			IRibbonItem ribbonItem = ((IRibbonElement)element).RibbonItem;
			RibbonItem2 ribbonItem2 = ribbonItem as RibbonItem2;
			if (ribbonItem2 != null && ribbonItem2.TabDirect != null)
			{
				bounds = GetBounds((Element)ribbonItem2.XRibbonElement);
				location.X = bounds.X;
				item = ribbonItem2;
			}
			else
			{
				RibbonGroup2 ribbonGroup = ribbonItem as RibbonGroup2;
				item = ribbonGroup;
				if (ribbonGroup != null && ribbonGroup.TabDirect != null && ribbonGroup.HasLauncherButton)
				{
					bounds = GetBounds((Element)ribbonGroup.XRibbonGroup.LauncherButton);
					location.X = bounds.X - 2;
				}
				else
				{
					return;
				}
			}
		}

		// Bottom places the tooltip one pixel below the anchor, Right one pixel past its right
		// side and top, MousePoint at the original location, and Default one pixel below the whole
		// ribbon.
		switch (ToolTipSettings.PlacementMode)
		{
			case PlacementMode.Bottom:
				location.Y = bounds.Bottom + 1;
				break;
			case PlacementMode.Right:
				location.X = location.X + bounds.Width + 1;
				location.Y = bounds.Y + 1;
				break;
			case PlacementMode.MousePoint:
				location = PointToClient(e.Location);
				break;
			case PlacementMode.Default:
				location.Y = Height + 1;
				break;
		}
		// Handlers of PopupToolTip receive the anchor bounds and location in screen coordinates
		// and may change both location and text, which are copied back into the popup arguments.
		var args = new ToolTipPositionEventArgs(new Rectangle(PointToScreen(bounds.Location), bounds.Size), PointToScreen(location), e.Text, item);
		OnPopupToolTip(args);
		e.Location = args.Location;
		e.Text = args.Text;
	}

	#endregion

	#region ISupportUia

	bool ISupportUia.Visible { get { return Visible; } }
	bool ISupportUia.Enabled { get { return base.Enabled; } }
	ISupportUia ISupportUia.Parent { get { return null; } }
	Point ISupportUia.Location { get { return Location; } }
	Size ISupportUia.Size { get { return Size; } }
	/// <summary>
	/// The ribbon is the UI Automation root: it has no parent and is never reported off screen.
	/// </summary>
	string ISupportUia.UiaName { get { return "Ribbon"; } }
	bool ISupportUia.IsOffscreen { get { return false; } }

	event EventHandler ISupportUia.VisibleChanged
	{
		add { base.VisibleChanged += value; }
		remove { base.VisibleChanged -= value; }
	}

	event EventHandler ISupportUia.EnabledChanged
	{
		add { base.EnabledChanged += value; }
		remove { base.EnabledChanged -= value; }
	}

	event EventHandler<BoundsChangedEventArgs> ISupportUia.BoundsChanged
	{
		add { BoundsChanged += value; }
		remove { BoundsChanged -= value; }
	}

	event EventHandler ISupportUia.GotFocus
	{
		add { base.GotFocus += value; }
		remove { base.GotFocus -= value; }
	}

	event EventHandler ISupportUia.LostFocus
	{
		add { base.LostFocus += value; }
		remove { base.LostFocus -= value; }
	}

	void ISupportUia.SetFocus()
	{
		// Focus is only requested when the Selectable style is on.
		if (Selectable)
		{
			Focus();
		}
	}

	IEnumerable<UiaItem> ISupportUiaContainer.InnerItems
	{
		// Each read builds fresh automation wrappers for every tab and the four toolbars and
		// stores them on those objects, replacing any earlier ones.
		get
		{
			List<UiaItem> items = new List<UiaItem>();
			UiaPane pane;
			foreach (RibbonTabItem tab in Tabs)
			{
				UiaTabItem tabItem = new UiaTabItem((UiaItemContainer)UiaProvider, (ISupportUia)tab.XRibbonTab, (ISupportUiaContainer)tab, (ISelectionItemProvider)tab, (string)null, (Control)null);
				tab.uiaTabItem = tabItem;
				items.Add(tabItem);
			}
			pane = new UiaPane((UiaItemContainer)UiaProvider, (ISupportUia)BottomToolBar.XRibbonElement, (ISupportUiaContainer)BottomToolBar, (IScrollProvider)null, (ITransformProvider)null, (IDockProvider)null, (string)null, (Control)null);
			BottomToolBar.AccessibilityItem = pane;
			items.Add(pane);
			pane = new UiaPane((UiaItemContainer)UiaProvider, (ISupportUia)TopToolBar.XRibbonElement, (ISupportUiaContainer)TopToolBar, (IScrollProvider)null, (ITransformProvider)null, (IDockProvider)null, (string)null, (Control)null);
			TopToolBar.AccessibilityItem = pane;
			items.Add(pane);
			pane = new UiaPane((UiaItemContainer)UiaProvider, (ISupportUia)Qat.XRibbonElement, (ISupportUiaContainer)Qat, (IScrollProvider)null, (ITransformProvider)null, (IDockProvider)null, (string)null, (Control)null);
			((RibbonItem2)Qat).AccessibilityItem = pane;
			items.Add(pane);
			pane = new UiaPane((UiaItemContainer)UiaProvider, (ISupportUia)ConfigToolBar.XRibbonElement, (ISupportUiaContainer)ConfigToolBar, (IScrollProvider)null, (ITransformProvider)null, (IDockProvider)null, (string)null, (Control)null);
			ConfigToolBar.AccessibilityItem = pane;
			items.Add(pane);
			return items;
		}
	}

	internal void EnsureUiaProvider()
	{
		// The provider is created once and initialized on every call.
		if (UiaProvider == null)
		{
			UiaProvider = new UiaRibbonProvider(this);
		}
		UiaProvider.Initialize();
	}

	#endregion

	#region Themes

	[EditorBrowsable(EditorBrowsableState.Never)]
	public virtual void ThemeChanged(object newTheme)
	{
		// A null theme refreshes the style to the current default colors; otherwise the theme's
		// styles are applied and glyphs rescaled from the system DPI to the device DPI.
		ThemeAccessor theme = null;
		if (newTheme != null)
		{
			theme = new ThemeAccessor(newTheme);
		}

		// Without an existing style a new one is prepared and assigned only at the end, so the
		// RibbonStyle setter runs once with the finished style.
		var style = _ribbonStyle;
		bool assignAfter = false;
		if (style == null)
		{
			style = new RibbonThemeStyle();
			assignAfter = true;
		}
		Image watermarkImage = null;
		if (theme == null)
		{
			// Remove theme
			style.Refresh(RibbonThemeStyle.CurrentColor, RibbonThemeStyle.CurrentLightness, false);
		}
		else
		{
			style.BeginUpdate();
			StyleApplier.ApplyStyles(style, theme);
			style.RescaleGlyphs(DpiHelper.SystemDpi, GetDeviceDpi(), this);
			style.EndUpdate();

			// Apply theme to watermark
			string watermarkImagePath = "C1Ribbon365\\Form\\Miscellaneous\\WatermarkImage";
			// The watermark is taken from the theme only when it defines this image path.
			if (theme.HasValue(watermarkImagePath))
			{
				watermarkImage = theme.GetImage(watermarkImagePath);
			}
		}

		if (assignAfter)
		{
			RibbonStyle = style;
		}

		// Assigned in every case, so a theme without a watermark, or removing the theme, clears
		// any header watermark set earlier.
		HeaderWatermark = watermarkImage;
	}

	#endregion
}
