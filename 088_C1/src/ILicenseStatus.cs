/*
 * Builds and lays out the element tree of a ribbon. That tree has a header dock (app menu button,
 * title bar with the quick access toolbar, caption, window buttons and the tab strip row), two
 * alternative content panels for the full and simplified views, a bottom panel, and a hidden
 * floating menu. The constructor places each element. Later calls move shared elements such as
 * qatRow, appMenuBar, dropDownMenu and the backstage button between containers, depending on where
 * the QAT sits, the expand state, QAT overflow and the view mode. Layout runs the base layout and
 * then widens contextual tab groups and the caption. When space runs out it moves trailing QAT
 * items into a drop-down and lays out once more. Minimizing and view switches show or hide the
 * content panels and shrink the host height by the active panel's height.
 */
using System;
using System.Collections;
using System.Linq;
using C1.Win.Ribbon;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Util.Win;

/// <summary>
/// Root column panel of the ribbon. The constructor adds its children in this order: header dock,
/// full content panel, simplified content panel, bottom panel and floating QAT menu.
/// </summary>
internal class ILicenseStatus : ColumnPanel
{
    /// <summary>
    /// Row panel that paints an optional nine-slice background behind its children. The background
    /// height comes from another element rather than from this panel.
    /// </summary>
    internal class AppMenuPanel : RowPanel
    {
        /// <summary>
        /// Element whose current Height gives the drawn background height; it is read on every
        /// render. The constructor passes the caption element.
        /// </summary>
        private Element heightSource;
        private Image backImage;

        internal AppMenuPanel(Element heightSource)
        {
            this.heightSource = heightSource;
        }

        internal Image BackImage
        {
            get { return backImage; }
            set { backImage = value; }
        }

        /// <summary>
        /// Draws the background first, then the children through base.Render, so children are
        /// painted over it.
        /// </summary>
        public override void Render(Graphics g, Rectangle clipRectangle)
        {
            Image image = backImage;
            if (image != null)
            {
                if (RightToLeft)
                {
                    // RotateFlip changes an image in place. Mirroring a temporary copy keeps
                    // backImage unflipped, so it does not alternate direction on every paint. The
                    // copy is disposed right after drawing.
                    image = new Bitmap(image);
                    image.RotateFlip(RotateFlipType.RotateNoneFlipX);
                }
                DisplayHelpers.DrawNineSlice(g, image, clipRectangle.Left, clipRectangle.Top, clipRectangle.Width, heightSource.Height);
                if (RightToLeft)
                {
                    image.Dispose();
                }
            }
            base.Render(g, clipRectangle);
        }
    }

    /// <summary>
    /// Column panel holding tab page containers, with the backstage/collapse arrow panel expected
    /// as its last child. Layout pins the arrow to the bottom corner and sizes the first visible
    /// group container.
    /// </summary>
    internal class TabPagesPanel : ColumnPanel
    {
        private readonly RibbonControl2 host;

        public TabPagesPanel(RibbonControl2 ribbon)
        {
            host = ribbon;
        }

        public override void Layout(Graphics g)
        {
            // Layout only runs when the panel is marked dirty. Each path below that passes this
            // check clears the flag before returning.
            if (!IsDirty) return;

            LayoutChildren(g);

            // Right and bottom margins of the tab pages area style, used to inset the arrow button
            // from the panel edge.
            Thickness padding = host.RootElement.StyleSet[XRibbonStyles.TabPagesArea].Margins;
            int tooltip = 0;
            // RefreshTabPages appends the backstage button after the pages, so the last child is
            // taken as the arrow panel. If the last child is something else, no width is reserved
            // and tooltip stays 0.
            var collapseButton = Children.Last as TabArrowPanel2;
            if (collapseButton != null)
            {
                tooltip = collapseButton.Width;
                Rectangle rect = collapseButton.Bounds;
                // Example: Width 800, button width 24, right padding 4 gives X = 772 in
                // left-to-right mode. In right-to-left mode the button sits at X = 0.
                rect.Location = new Point(RightToLeft ? 0 : Width - collapseButton.Width - padding.Right,
                    Height - collapseButton.Height - padding.Bottom);
                collapseButton.SetBounds(g, rect);
            }

            int width = 0;
            int height = 0;
            int index = -1;
            // The loop stops before the last child, the arrow panel, and only the first visible
            // GroupContainer is used.
            for (int i = 0; i < Children.Count - 1; i++)
            {
                if (Children[i].Visible)
                {
                    var children0 = Children[i] as GroupContainer;
                    if (children0 != null)
                    {
                        // Only groups with cached sizes count. width is the sum of each group's
                        // smallest cached size and height the sum of each group's largest.
                        // Example: groups caching {60, 120} and {40, 90} give width 100 and height
                        // 210.
                        var children = children0.RibbonTab.ActiveGroups.Where(group => group.SizeCacheInUse.Count > 0);
                        width = children.Sum(group => group.SizeCacheInUse.Min(info => info.Value));
                        height = children.Sum(group => group.SizeCacheInUse.Max(info => info.Value));
                        index = i;
                        break;
                    }
                }
            }

            // With no group container, or during a measuring pass that is not a remeasure, the
            // bounds set by LayoutChildren are kept.
            if (index == -1 || (host.IsMeasuring && !host.IsRemeasuring))
            {
                SetDirty(false);
                return;
            }

            var child = Children[index];
            var rc = child.Bounds;
            // If the space beside the arrow cannot hold even the smallest sizes, the container is
            // clamped to that space. Otherwise it gets the sum of the largest sizes. Example:
            // Width 300, arrow 24, width 100, height 210; 276 is not below 100, so rc.Width
            // becomes 210.
            if (Width - tooltip < width)
            {
                rc.Width = Width - tooltip;
            }
            else if (rc.Width != height)
            {
                rc.Width = height;
            }
            // In right-to-left mode the container is moved so its right edge meets the panel's
            // right edge.
            if (RightToLeft)
                rc.X = Width - rc.Width;

            child.SetBounds(g, rc);
            SetDirty(false);
        }

        /// <summary>
        /// The shadow is drawn after the base content, inside the margin-deflated rectangle, and
        /// only when the theme enables the content area shadow flag.
        /// </summary>
        public override void RenderContent(Graphics g, Rectangle clipRectangle)
        {
            base.RenderContent(g, clipRectangle);
            if (!host.RibbonStyle.FlagSet[StyleFlag.ContentAreaShadow]) return;

            clipRectangle = Style.MarginsRtl.Deflate(clipRectangle);
            RibbonHelpers.DrawShadow(Style, g, clipRectangle, host.RibbonStyle.ColorSet[StyleColor.TabBorder]);
        }
    }

    /// <summary>
    /// Dock panel at the bottom of the ribbon. bottomDock on the left takes the QAT row and app
    /// menu bar or overflow drop-down when the QAT sits at the bottom. The bottom toolbar docks by
    /// its alignment and an empty row fills the rest.
    /// </summary>
    internal class BottomPanel : DockPanel
    {
        private RibbonControl2 host;
        /// <summary>
        /// Border thickness that UpdateStyle writes into the RibbonBottomArea style. ApplyStyleSet
        /// sets it from the theme border flag and from whether a content panel is showing.
        /// </summary>
        private Thickness bottomPadding;

        internal BottomPanel(RibbonControl2 ribbon)
        {
            host = ribbon;
        }

        internal Thickness Padding
        {
            get { return bottomPadding; }
            set { bottomPadding = value; }
        }

        public override void RenderContent(Graphics g, Rectangle clipRectangle)
        {
            base.RenderContent(g, clipRectangle);

            if (!host.RibbonStyle.FlagSet[StyleFlag.ContentAreaShadow]) return;

            clipRectangle = Style.MarginsRtl.Deflate(clipRectangle);
            RibbonHelpers.DrawShadow(Style, g,
                clipRectangle, host.RibbonStyle.ColorSet[StyleColor.TabBorder]);
        }

        /// <summary>
        /// Only the style named RibbonBottomArea, matched ordinally, is handled here: Padding
        /// becomes its border, with the tab border colour and the bottom toolbar background. Any
        /// other name falls through to the base class.
        /// </summary>
        protected override bool UpdateStyle(DynamicStyle ds, Element ownerElement)
        {
            var ribbonStyle = ((XStyleSet)ds.Owner).RibbonStyle;
            var brushSet = ribbonStyle.BrushSet;
            var colorSet = ribbonStyle.ColorSet;
            if (String.Compare(ds.Name, "RibbonBottomArea", StringComparison.Ordinal) == 0)
            {
                ds.Border = Padding;
                ds.BorderBrush = colorSet.GetBrush(StyleColor.TabBorder);
                ds.BackBrushProvider = brushSet.GetBrushProvider(StyleBrush.BottomToolBarBackground);
                return true;
            }
            return base.UpdateStyle(ds, ownerElement);
        }
    }

    /// <summary>
    /// Column panel wrapping one pages panel. Two instances host the full and simplified pages
    /// panels, and each keeps a reference to the root panel that created it.
    /// </summary>
    internal class RibbonContentPanel : ColumnPanel
    {
        private ILicenseStatus ribbonPanel;

        internal RibbonContentPanel(ILicenseStatus owner)
        {
            ribbonPanel = owner;
        }
    }

    /// <summary>
    /// hostControl and ribbonControl hold the same ribbon object. DPI scaling casts ribbonControl
    /// to ISupportDpi.
    /// </summary>
    private RibbonControl2 hostControl;
    private IRibbonControl ribbonControl;
    private DockPanel ribbonDock;
    private AppMenuPanel appMenuPanel;
    private AppMenuButton appMenuButton;
    private AppButtonDropDown backstageDropDown;
    private DockPanel contentDock;
    private DockPanel titleDock;
    private CaptionElement tabHeader;
    private DockPanel tabStripDock;
    private TabScrollArea tabScroller;
    /// <summary>
    /// The ribbon's frame element. Regular tabs are read through TabPanel, and every child from
    /// index 1 onward is cast to ContextualTabGroupPanel.
    /// </summary>
    private FrameHelper tabStrip;
    private ConfigToolBarElement configBar;
    private RowPanel topBarRow;
    private TopToolBarElement topBar;
    private BottomToolBarElement bottomBar;
    private WindowButtonsElement quickAccessBar;
    private WindowButtonsPanel auxiliaryBar;
    private ColumnPanel tabContentPanel;
    private ColumnPanel simplifiedContentPanel;
    private ColumnPanel tabPagesPanel;
    private ColumnPanel simplifiedPagesPanel;
    private TabArrowPanel2 backstageButton;
    private BottomPanel bottomPanel;
    /// <summary>
    /// Created hidden by the constructor and disposed in DisposeResources.
    /// </summary>
    private QatContextMenu floatingPanel;
    private DockPanel bottomDock;
    private XRibbonQat quickAccessToolbar;
    /// <summary>
    /// Title bar row that holds the app menu bar normally and the overflow drop-down while QAT
    /// items overflow.
    /// </summary>
    private RowPanel dropDownRow;
    /// <summary>
    /// Row holding the QAT. It is moved between titleDock and bottomDock depending on the QAT
    /// position.
    /// </summary>
    private RowPanel qatRow;
    private RowPanel qatLeftSpacer;
    private RowPanel qatRightSpacer;
    private AppMenuToolBar appMenuBar;
    /// <summary>
    /// Drop-down whose pane receives QAT items moved out by MoveOverflowTabs, with the app menu bar
    /// in its right pane.
    /// </summary>
    private DropDownContainer dropDownMenu;
    private RowPanel formIconArea;
    private ImageElement formIcon;
    private RowPanel appMenuRow;
    private RowPanel appMenuRowAlt;
    /// <summary>
    /// Created on first read of StyleSet.
    /// </summary>
    private XStyleSet styleSet;
    private FormWindowState windowState;
    private FormBorderStyle borderStyle;
    /// <summary>
    /// True from MoveOverflowTabs until RestoreOverflowTabs. While it is true, trailing QAT items
    /// live in the drop-down pane and Layout skips its QAT step.
    /// </summary>
    private bool overflowing;
    /// <summary>
    /// Set by MoveOverflowTabs. The next Layout pass that needs more layout then runs a complete
    /// nested Layout instead of only the base layout.
    /// </summary>
    private bool relayoutPending;
    /// <summary>
    /// True while the app menu sits in appMenuRowAlt (compact mode). The form icon stays hidden
    /// while it is set.
    /// </summary>
    private bool appMenuRowActive;
    private bool ribbonMinimized;
    /// <summary>
    /// Backing field of AccessibilityObject. It decides whether the QAT area (title bar or bottom
    /// row) is shown.
    /// </summary>
    private bool isExpanded = true;
    private bool isLayoutAllowed = true;

    /// <summary>
    /// Builds the tree in docking order. In contentDock the window buttons dock right, then the
    /// hidden form icon area left, the hidden compact app menu row left, the top toolbar row right,
    /// the title dock left, and the caption fills the rest.
    /// </summary>
    internal ILicenseStatus(RibbonControl2 ribbon)
    {
        hostControl = ribbon;
        ribbonControl = ribbon;

        ribbonDock = new DockPanel();

        tabHeader = new CaptionElement(ribbon);
        // The app menu background is drawn to the caption's height, so the app menu column matches
        // the caption row.
        appMenuPanel = new AppMenuPanel(tabHeader);
        // The app menu button and the top, config and bottom toolbars are elements owned by the
        // ribbon's components; they are only placed into this tree here.
        appMenuButton = (AppMenuButton)ribbon.ApplicationMenu.XRibbonElement;
        appMenuPanel.Children.Add(appMenuButton);
        ribbonDock.AddChild(appMenuPanel, DockStyle.Left);

        contentDock = new DockPanel();
        quickAccessBar = new WindowButtonsElement(ribbon);
        contentDock.AddChild(quickAccessBar, DockStyle.Right);
        formIconArea = new RowPanel();
        contentDock.AddChild(formIconArea, DockStyle.Left);
        formIconArea.Visible = false;
        formIcon = new ImageElement();
        formIconArea.Children.Add(formIcon);
        appMenuRowAlt = new RowPanel();
        contentDock.AddChild(appMenuRowAlt, DockStyle.Left);
        appMenuRowAlt.Visible = false;
        topBarRow = new RowPanel();
        contentDock.AddChild(topBarRow, DockStyle.Right);
        topBar = (TopToolBarElement)ribbon.TopToolBar.XRibbonElement;
        topBarRow.Children.Add(topBar);
        titleDock = new DockPanel();
        contentDock.AddChild(titleDock, DockStyle.Left);
        contentDock.AddChild(tabHeader, DockStyle.Fill);
        ribbonDock.AddChild(contentDock, DockStyle.Top);

        tabStripDock = new DockPanel();
        auxiliaryBar = new WindowButtonsPanel(ribbon);
        tabStripDock.AddChild(auxiliaryBar, DockStyle.Right);
        configBar = (ConfigToolBarElement)ribbon.ConfigToolBar.XRibbonElement;
        tabStripDock.AddChild(configBar, DockStyle.Right);
        appMenuRow = new RowPanel();
        tabStripDock.AddChild(appMenuRow, DockStyle.Left);
        appMenuRow.Visible = false;

        tabStrip = ribbon.FrameElement;
        tabScroller = new TabScrollArea(tabStrip, ribbon);
        tabStripDock.AddChild(tabScroller, DockStyle.Fill);

        ribbonDock.AddChild(tabStripDock, DockStyle.Fill);

        Children.Add(ribbonDock);

        tabContentPanel = new RibbonContentPanel(this);
        // Host returns hostControl, which was assigned above, so both pages panels share the same
        // ribbon.
        tabPagesPanel = new TabPagesPanel(Host);
        tabContentPanel.Children.Add(tabPagesPanel);
        Children.Add(tabContentPanel);

        simplifiedContentPanel = new RibbonContentPanel(this);
        simplifiedPagesPanel = new TabPagesPanel(Host);
        simplifiedContentPanel.Children.Add(simplifiedPagesPanel);
        simplifiedContentPanel.Visible = false;
        Children.Add(simplifiedContentPanel);

        bottomPanel = new BottomPanel(hostControl);
        bottomDock = new DockPanel();
        bottomPanel.AddChild(bottomDock, DockStyle.Left);
        bottomBar = (BottomToolBarElement)ribbon.BottomToolBar.XRibbonElement;
        bottomPanel.AddChild(bottomBar, DockStyle.Right);
        // SetDockFromAlignment looks up the element's parent, so the bottom bar must already be in
        // bottomPanel. Left alignment docks left; any other value docks right.
        SetDockFromAlignment(bottomBar, ribbon.BottomToolBar.HorizontalAlignment);
        bottomPanel.AddChild(new RowPanel(), DockStyle.Fill);
        Children.Add(bottomPanel);

        floatingPanel = new QatContextMenu(hostControl);
        Children.Add(floatingPanel);
        floatingPanel.Visible = false;

        quickAccessToolbar = (XRibbonQat)ribbon.Qat.XRibbonElement;
        dropDownRow = new RowPanel();
        qatRow = new RowPanel();
        qatRow.Children.Add(quickAccessToolbar);
        qatLeftSpacer = new RowPanel();
        qatRightSpacer = new RowPanel();
        appMenuBar = new AppMenuToolBar(hostControl);
        dropDownMenu = new DropDownContainer(hostControl);

        // QAT at the top: the title bar gets the QAT and the bottom panel shows only if the bottom
        // bar is Clicked. QAT at the bottom: the title dock is hidden and the QAT row moves into
        // the bottom panel, which is then shown.
        if (!quickAccessToolbar.IsBottomQat)
        {
            bottomPanel.Visible = bottomBar.Clicked;
            this.ShowFullTitleBar();
        }
        else
        {
            titleDock.Visible = false;
            ShowBottomBarExpanded();
        }
        // The backstage button is only created here; RefreshTabPages later appends it to the
        // active pages panel.
        backstageButton = new TabArrowPanel2(this);

        BackstageViewHost backstageView = ribbon.BackstageView;
        if (backstageView != null)
        {
            SetBackstageView(backstageView);
        }
        // Shows the backstage button only when the host allows minimizing or the simplified view.
        UpdateBackstageVisibility();
    }

    /// <summary>
    /// Overflowed QAT items are moved back to the QAT before the drop-down, app menu bar and
    /// floating panel are disposed.
    /// </summary>
    internal void DisposeResources()
    {
        this.RestoreOverflowTabs();
        appMenuBar.Dispose();
        dropDownMenu.Dispose();
        floatingPanel.Dispose();
    }

    internal TabArrowPanel2.TabArrowButton2 BackstageBox
    {
        // Null when backstageButton has not been created.
        get { return backstageButton?.ArrowButton; }
    }

    internal RibbonControl2 Host
    {
        get { return hostControl; }
    }

    internal bool ShowQuickAccess
    {
        get { return hostControl.Qat.Visible; }
    }

    internal bool IsDesignTime
    {
        get
        {
            return ((IRibbonControl)hostControl).DesignMode;
        }
    }

    /// <summary>
    /// When the host's StyleDirty flag is set, the styles are reapplied and the flag cleared, so
    /// they are reapplied at most once for each time the host marks them dirty.
    /// </summary>
    internal XStyleSet StyleSet
    {
        get
        {
            if (styleSet == null)
            {
                styleSet = new XStyleSet(hostControl);
            }
            if (hostControl.StyleDirty)
            {
                styleSet.ApplyStyles();
                hostControl.StyleDirty = false;
            }
            return styleSet;
        }
    }
    internal int BackstageButtonWidth
    {
        get
        {
            return backstageButton.Width;
        }
    }
    internal XRibbonDropDownBase AppMenuDropDown
    {
        get
        {
            return appMenuButton;
        }
    }
    internal AppButtonDropDown BackstageDropDown
    {
        get { return backstageDropDown; }
    }
    internal bool IsBackstageDroppedDown
    {
        get
        {
            return backstageDropDown == null ? false : backstageDropDown.IsDroppedDown;
        }
    }
    /// <summary>
    /// Places the backstage drop-down next to the app menu button in the app menu panel and hides
    /// the button. A null view changes nothing.
    /// </summary>
    internal void SetBackstageView(BackstageViewHost backstageView)
    {
        if (backstageView != null)
        {
            backstageDropDown = (AppButtonDropDown)backstageView.DropDown;
            appMenuPanel.Children.Add(backstageDropDown);
            appMenuButton.Visible = false;
        }
    }
    /// <summary>
    /// Undoes SetBackstageView: removes the drop-down, forgets it and shows the app menu button
    /// again. Does nothing when no drop-down is set.
    /// </summary>
    internal void RemoveBackstageView()
    {
        if (backstageDropDown != null)
        {
            appMenuPanel.Children.Remove(backstageDropDown);
            backstageDropDown = null;
            appMenuButton.Visible = true;
        }
    }
    internal QatContextMenu FloatingPanel
    {
        get { return floatingPanel; }
    }
    internal XRibbonQat QuickAccessToolbar
    {
        get { return quickAccessToolbar; }
    }

    internal RowPanel QatRow
    {
        get { return qatRow; }
    }

    /// <summary>
    /// Expanded state. Changing it first returns any overflowed QAT items, then
    /// ApplyExpandState(true, false) shows the QAT area when true and removes it when false.
    /// </summary>
    internal bool AccessibilityObject
    {
        get
        {
            return isExpanded;
        }
        set
        {
            if (isExpanded != value)
            {
                RestoreOverflowTabs();
                isExpanded = value;
                ApplyExpandState(true, false);
            }
        }
    }

    /// <summary>
    /// The setter enables or disables the title dock and bottom dock together. The getter reads
    /// only the title dock.
    /// </summary>
    internal bool AccessibilityRole { get { return titleDock.Enabled; } set { titleDock.Enabled = value; bottomDock.Enabled = value; } }

    /// <summary>
    /// Reports whether trailing QAT items are currently in the overflow drop-down.
    /// </summary>
    internal bool AccessibilityStates
    {
        get { return overflowing; }
    }

    internal AppMenuToolBar AccessibleChildren
    {
        get
        {
            return appMenuBar;
        }
    }

    /// <summary>
    /// The host state is only updated when the visibility actually changes.
    /// </summary>
    internal bool IsAppMenuBarVisible
    {
        get
        {
            return appMenuBar.Visible;
        }
        set
        {
            if (appMenuBar.Visible != value)
            {
                appMenuBar.Visible = value;
                hostControl.UpdateState(false, true);
            }
        }
    }

    internal DropDownContainer DropDownMenu
    {
        get
        {
            return dropDownMenu;
        }
    }

    /// <summary>
    /// True only while expanded and with the QAT at the top.
    /// </summary>
    internal bool IsRibbonTabsShown
    {
        get
        {
            return AccessibilityObject && !quickAccessToolbar.IsBottomQat;
        }
    }

    internal RowPanel QatLeftSpacer
    {
        get
        {
            return qatLeftSpacer;
        }
    }

    internal void ResetTabScroll()
    {
        tabScroller.RequestScroll();
    }

    internal RowPanel QatRightSpacer
    {
        get
        {
            return qatRightSpacer;
        }
    }

    internal CaptionElement TabHeaderPanel { get { return tabHeader; } }

    internal WindowButtonsElement QuickAccess { get { return quickAccessBar; } }

    internal WindowButtonsPanel AuxiliaryToolBar { get { return auxiliaryBar; } }

    internal ConfigToolBarElement ConfigToolBar
    {
        get { return configBar; }
    }

    internal TopToolBarElement TopToolBar { get { return topBar; } }

    internal BottomToolBarElement BottomToolBar { get { return bottomBar; } }

    internal FrameHelper TabStrip { get { return tabStrip; } }

    internal DockPanel TabStripDock { get { return tabStripDock; } }

    internal ElementList TabItems { get { return tabStrip.TabPanel.Children; } }

    internal ColumnPanel KeyboardShortcut { get { return tabPagesPanel; } }

    internal ColumnPanel SimplifiedTabPages { get { return simplifiedPagesPanel; } }

    internal bool IsLayoutAllowed
    {
        get { return isLayoutAllowed; }
        set { isLayoutAllowed = value; }
    }

    internal DockPanel ContentDock { get { return contentDock; } }

    internal RowPanel FormIconArea { get { return formIconArea; } }

    /// <summary>
    /// Assigning a different image refreshes the form icon visibility and the host state. Assigning
    /// the current instance does nothing.
    /// </summary>
    internal Image FormIconImage
    {
        get { return formIcon.Image; }
        set
        {
            if (FormIconImage != value)
            {
                formIcon.Image = value;
                UpdateFormIconVisibility(true);
                hostControl.UpdateState(true);
            }
        }
    }

    internal FormWindowState WindowState
    {
        get { return windowState; }
        set { windowState = value; }
    }

    internal bool IsMaximized
    {
        get { return windowState == FormWindowState.Maximized; }
    }

    internal FormBorderStyle FormBorder
    {
        get { return borderStyle; }
        set { borderStyle = value; }
    }

    internal bool HasSizableBorder
    {
        get { return borderStyle == FormBorderStyle.Sizable || borderStyle == FormBorderStyle.SizableToolWindow; }
    }

    /// <summary>
    /// Starts from the host width. If that is 0, it uses the parent's width minus its left and
    /// right padding, then subtracts each visible side element. Example: host 0, parent 1000 with
    /// padding 8 and 8 gives 984; a visible config bar of 120 leaves 864. A result that is zero or
    /// negative is returned as it is.
    /// </summary>
    internal int AvailableWidth
    {
        get
        {
            int width = hostControl.Width;
            if (width == 0)
            {
                var parent = hostControl.Parent;
                if (parent is not null)
                {
                    width = parent.Width - parent.Padding.Left - parent.Padding.Right;
                }
            }

            if (width > 0)
            {
                if (appMenuPanel.Visible)
                    width -= appMenuPanel.Width;

                if (appMenuRow.Visible)
                    width -= appMenuRow.Width;

                if (auxiliaryBar.Visible)
                    width -= auxiliaryBar.Width;

                if (configBar.Visible)
                    width -= configBar.Width;
            }

            return width;
        }
    }

    internal DockPanel RibbonDock
    {
        get { return ribbonDock; }
    }

    /// <summary>
    /// Returns the first checked tab, searching regular tabs first, then each contextual group in
    /// order. Null when none is checked.
    /// </summary>
    internal XRibbonTab SelectedTab
    {
        get
        {
            ElementList tabList = tabStrip.TabPanel.Children;
            XRibbonTab tab;
            for (int i = 0; i < tabList.Count; ++i)
            {
                tab = (XRibbonTab)tabList[i];
                if (tab.Checked) return tab;
            }
            for (int j = 1; j < tabStrip.Children.Count; ++j)
            {
                tabList = ((ContextualTabGroupPanel)tabStrip.Children[j]).Children;
                for (int k = 0; k < tabList.Count; ++k)
                {
                    tab = (XRibbonTab)tabList[k];
                    if (tab.Checked) return tab;
                }
            }
            return null;
        }
        // Goes through SwitchSelectedTab, which clicks the new tab, or unchecks the current tab
        // when given null.
        set
        {
            this.SwitchSelectedTab(value, this.SelectedTab);
        }
    }

    /// <summary>
    /// Flat index over regular tabs followed by each contextual group. Example: 4 regular tabs, a
    /// group of 2 and a group of 3; the second tab of the last group is at 1 + (4 + 2) = 7. Returns
    /// -1 when nothing is checked.
    /// </summary>
    internal int SelectedTabIndex
    {
        get
        {
            ElementList tabList = tabStrip.TabPanel.Children;
            for (int i = 0; i < tabList.Count; ++i)
            {
                if (((XRibbonTab)tabList[i]).Checked) return i;
            }
            int count = tabList.Count;
            for (int j = 1; j < tabStrip.Children.Count; ++j)
            {
                tabList = ((ContextualTabGroupPanel)tabStrip.Children[j]).Children;
                for (int k = 0; k < tabList.Count; ++k)
                {
                    if (((XRibbonTab)tabList[k]).Checked) return (k + count);
                }
                count += tabList.Count;
            }
            return -1;
        }
        // Maps the flat index back the same way. Example: 7 - 4 = 3; 3 is not below 2, so 1
        // remains, which is index 1 of the second group. A negative or too large index yields
        // null, which unchecks the current tab.
        set
        {
            XRibbonTab tab = null;
            if (value >= 0)
            {
                ElementList tabList = tabStrip.TabPanel.Children;
                if (value < tabList.Count)
                {
                    tab = (XRibbonTab)tabList[value];
                }
                else
                {
                    value -= tabList.Count;
                    for (int j = 1; j < tabStrip.Children.Count; ++j)
                    {
                        tabList = ((ContextualTabGroupPanel)tabStrip.Children[j]).Children;
                        if (value < tabList.Count)
                        {
                            tab = (XRibbonTab)tabList[value];
                            break;
                        }
                        else
                        {
                            value -= tabList.Count;
                        }
                    }
                }
            }
            this.SwitchSelectedTab(tab, this.SelectedTab);
        }
    }

    internal bool IsHidden => ribbonMinimized;

    internal bool IsSimplifiedView
    {
        get { return hostControl.ViewMode == ViewMode.Simplified; }
    }

    internal bool IsRtlLayout
    {
        get { return hostControl.IsRtl; }
    }

    /// <summary>
    /// In a measuring pass only the base layout runs. Otherwise contextual groups are resized, the
    /// base layout runs, the selected tab is scrolled into view, and then header and QAT widths are
    /// reconciled.
    /// </summary>
    public override void Layout(Graphics g)
    {
        if (hostControl.IsMeasuring)
        {
            base.Layout(g);
            return;
        }

        hostControl.ResizeContextualGroups();
        base.Layout(g);
        tabScroller.ScrollIntoViewIfPending(SelectedTab);

        // tW0 is a running width difference in device pixels that takes several meanings below.
        // addWidth0 records whether a visible contextual group exists.
        int tW0 = 0;
        bool addWidth0 = false;
        Rectangle bounds0 = hostControl.GetBounds(TabHeaderPanel.TabGroups);
        bool rightToLeft = IsRtlLayout;

        // For the first visible contextual group, tW0 is the distance between the caption's tab
        // groups area and the group's leading edge, mirrored in right-to-left mode. Example: area
        // at X 200 and group at X 260 gives -60, which later widens the caption's left panel to
        // 60.
        if (!hostControl.HideTabHeaderRow)
        {
            for (int i = 1; i < tabStrip.Children.Count; ++i)
            {
                var child = (ContextualTabGroupPanel)tabStrip.Children[i];
                if (child.Visible)
                {
                    Rectangle bounds1 = hostControl.GetBounds(child);
                    if (!rightToLeft)
                    {
                        tW0 = bounds0.X - bounds1.X;
                    }
                    else
                    {
                        tW0 = bounds1.Right - bounds0.Right;
                    }
                    addWidth0 = true;
                    break;
                }
            }
        }

        // unsure the tab header ocuppy enough space
        bool needLayout = false;
        int offsetWidth = tabHeader.Width;
        // Without a visible contextual group, the target is 2 px, or 60 logical units when hosted
        // in a window, minus the caption width. Example: 60 becomes 90 at 150 % DPI; with a
        // caption of 400, tW0 = -310.
        if (!addWidth0)
        {
            tW0 = 2;
            if (hostControl.WindowHost != null)
                tW0 = ((ISupportDpi)ribbonControl).LogicalToDeviceUnits(60);
            tW0 -= offsetWidth;
        }

        // QAT adjustment
        if (isExpanded && !overflowing)
        {
            int dropQatWidth = quickAccessToolbar.Width - qatRow.Width;
            if (quickAccessToolbar.IsBottomQat)
            {
                // A bottom QAT only needs its clipped width moved into the drop-down; header
                // offsets do not apply.
                needLayout = ComputeQatOverflow(dropQatWidth) > 0;
            }
            else
            {
                // A top QAT: negative slack is dropped when the QAT is clipped, then the clipped
                // width is added. Whatever ComputeQatOverflow moves out is taken off the offset
                // and given to the caption's content width.
                if (dropQatWidth > 0 && tW0 < 0)
                {
                    tW0 = 0;
                }
                tW0 += dropQatWidth;

                var pullWidth = ComputeQatOverflow(tW0);

                if (pullWidth > 0)
                {
                    tW0 -= pullWidth; // top offset
                    offsetWidth += pullWidth - dropQatWidth; //content width
                    needLayout = true;
                }
            }
        }

        if (addWidth0)
        {
            // A negative offset means the caption's groups area starts before the contextual
            // group, so the left panel is widened to close the gap.
            if (tW0 < 0)
            {
                tabHeader.LeftPanel.Width = -tW0;
                needLayout = true;
                tW0 = 0;
            }

            // scrollableWidth accumulates header widths starting from the left panel. barWidth is
            // the space in the scroll area left after the regular tab panel, shared by the
            // contextual panels.
            int scrollableWidth = tabHeader.LeftPanel.Width;
            int barWidth = tabScroller.ScrollablePanel.Width - tabStrip.TabPanel.Width;
            bool first = true;

            for (var i = 1; i < tabStrip.Children.Count; ++i)
            {
                var panel = (ContextualTabGroupPanel)tabStrip.Children[i];
                if (panel.Visible)
                {
                    XRibbonContextualTabGroup group = panel.ContextualGroup;
                    var w1 = panel.Width;
                    int w0 = group.Width;
                    // Only the first visible group absorbs the leading offset computed above.
                    if (first)
                    {
                        w0 += tW0;
                        first = false;
                    }

                    // When the tab panel is wider than its header group, the header group is
                    // widened to match.
                    tW0 = w1 - w0;
                    if (tW0 > 0)//adjust larger based width
                    {
                        group.Width += tW0;
                        tW0 = 0;
                        needLayout = true;
                    }

                    // When the header is wider, the surplus goes to the tab panel instead, unless
                    // the panel would then exceed the remaining bar width.
                    tW0 = -tW0;
                    if (w1 + tW0 > barWidth)
                        tW0 = 0;
                    if (tW0 != 0)//need to re-layout header
                    {
                        w1 += tW0;
                        panel.Width = w1;
                        needLayout = true;

                        // The surplus is split over the visible tabs, each taking the remaining
                        // surplus divided by the tabs still left, so remainders land on later
                        // tabs. Example: 10 px over 3 tabs gives 3, 3 and 4, each added to a 20
                        // logical unit padding.
                        int count = 0;
                        ElementList list = panel.Children;
                        int j;
                        for (j = 0; j < list.Count; ++j)
                        {
                            if (list[j].Visible) ++count;
                        }
                        int i0 = 0;
                        while (count > 0)
                        {
                            XRibbonTab tab = (XRibbonTab)list[i0];
                            if (tab.Visible)
                            {
                                int p = tW0 / count;
                                tW0 -= p;
                                --count;
                                tab.ApplyPadding(((ISupportDpi)ribbonControl).LogicalToDeviceUnits(20) + p);
                            }
                            ++i0;
                        }
                    }
                    // The remaining bar width shrinks by this panel's final width before the next
                    // group.
                    barWidth -= w1;

                    // Once the accumulated header widths pass the caption width, this group is
                    // trimmed by the excess, down to 0. Example: caption 500, accumulated 450,
                    // group 80 gives 530, so the group becomes 50.
                    w0 = group.Width;
                    scrollableWidth += w0;
                    tW0 = scrollableWidth - offsetWidth;
                    if (tW0 > 0)
                    {
                        group.Width = (tW0 < w0) ? w0 - tW0 : 0;
                        scrollableWidth = offsetWidth;
                        needLayout = true;
                    }
                }
            }
        }

        // After MoveOverflowTabs, one nested Layout runs with the flag cleared. overflowing is
        // then true, so the nested pass skips the QAT step and cannot move more items.
        if (needLayout)
        {
            if (relayoutPending)
            {
                relayoutPending = false;
                this.Layout(g);
                return;
            }
            base.Layout(g);
        }
    }

    /// <summary>
    /// Starts at 0 when the app menu bar is visible, otherwise at minus the scaled split-button
    /// arrow width. Adds widths of visible QAT items from the end until the sum reaches the
    /// requested width. Example: width 30, items from the end 24, hidden, 24 give a sum of 48 and
    /// count 3, so three trailing items move. A requested width of zero or less moves nothing.
    /// </summary>
    private int ComputeQatOverflow(int width)
    {
        int pullWidth = appMenuBar.Visible ? 0 : -((ISupportDpi)ribbonControl).LogicalToDeviceUnits(RibbonConst.SplitButtonArrowSize.Width);
        if (width > 0)
        {
            int count = 0;
            ElementList children = quickAccessToolbar.Children;
            for (int i = children.Count - 1; i >= 0; i--)
            {
                ++count;
                Element element = children[i];
                if (element.Visible)
                {
                    pullWidth += element.Width;
                    if (pullWidth >= width) break;
                }
            }
            if (pullWidth > 0)
            {
                this.MoveOverflowTabs(count);
            }
        }
        return pullWidth;
    }

    /// <summary>
    /// Only has an effect when the element's parent is a DockPanel. Left alignment docks left; any
    /// other value docks right.
    /// </summary>
    internal void SetDockFromAlignment(Element ownerElement, ToolBarHorizontalAlignment alignment)
    {
        var panel = ownerElement.Parent as DockPanel;
        if (panel != null)
        {
            panel.SetDock(ownerElement, alignment == ToolBarHorizontalAlignment.Left ? DockStyle.Left : DockStyle.Right);
        }
    }

    /// <summary>
    /// Returns visible parts in navigation order: top QAT, then its overflow drop-down or app menu
    /// bar, caption, top toolbar and window buttons, backstage or app menu button, tab strip,
    /// config and auxiliary items, the active content panel unless minimized, the bottom QAT group,
    /// and finally the bottom toolbar.
    /// </summary>
    internal ArrayList GetVisibleElements()
    {
        ArrayList childs = new ArrayList();
        if (!quickAccessToolbar.IsBottomQat && AccessibilityObject)
        {
            childs.Add(quickAccessToolbar);
            if (AccessibilityStates)
            {
                childs.Add(dropDownMenu);
            }
            else if (IsAppMenuBarVisible)
            {
                childs.Add(appMenuBar);
            }
        }
        childs.Add(tabHeader);
        if (topBar.IsVisible) childs.Add(topBar);
        if (quickAccessBar.Visible)
        {
            Element titlebarElement = quickAccessBar.HelpButton;
            if (titlebarElement.Visible) childs.Add(titlebarElement);
            titlebarElement = quickAccessBar.MinimizeButton;
            if (titlebarElement.Visible) childs.Add(titlebarElement);
            titlebarElement = quickAccessBar.MaximizeButton;
            if (titlebarElement.Visible) childs.Add(titlebarElement);
            titlebarElement = quickAccessBar.CloseButton;
            if (titlebarElement.Visible) childs.Add(titlebarElement);
        }
        if (backstageDropDown != null && backstageDropDown.IsVisible) childs.Add(backstageDropDown);
        if (appMenuButton.IsVisible) childs.Add(appMenuButton);
        if (tabStrip.IsVisible) childs.Add(tabStrip);
        if (configBar.IsVisible) childs.Add(configBar);

        if (auxiliaryBar.IsVisible)
        {
            foreach (Element item in auxiliaryBar.Children)
            {
                childs.Add(item);
            }
        }

        if (!ribbonMinimized)
        {
            childs.Add(IsSimplifiedView ? simplifiedContentPanel : tabContentPanel);
        }

        if (quickAccessToolbar.IsBottomQat && AccessibilityObject)
        {
            childs.Add(quickAccessToolbar);
            if (AccessibilityStates)
            {
                childs.Add(dropDownMenu);
            }
            else if (IsAppMenuBarVisible)
            {
                childs.Add(appMenuBar);
            }
        }
        if (bottomBar.IsVisible) childs.Add(bottomBar);
        return childs;
    }

    /// <summary>
    /// Uses the same flat indexing as SelectedTabIndex and returns null past the last contextual
    /// tab.
    /// </summary>
    internal XRibbonTab GetTabAt(int index)
    {
        ElementList tabList = tabStrip.TabPanel.Children;
        if (tabList.Count > index) return (XRibbonTab)tabList[index];
        int count = tabList.Count;
        for (int i = 1; i < tabStrip.Children.Count; ++i)
        {
            tabList = ((ContextualTabGroupPanel)tabStrip.Children[i]).Children;
            if ((count + tabList.Count) > index) return (XRibbonTab)tabList[index - count];
            count += tabList.Count;
        }
        return null;
    }

    /// <summary>
    /// A non-null new tab is selected by simulating a click, except while hidden with a virtual top
    /// that is the parent. A null new tab unchecks the old tab and closes its open popup. The
    /// content height, read before unchecking, is then taken off the host unless minimized or
    /// initializing.
    /// </summary>
    internal void SwitchSelectedTab(XRibbonTab newTab, XRibbonTab oldTab)
    {
        if (newTab != oldTab)
        {
            if (newTab != null)
            {
                if (IsHidden && ((IRibbonWindowHost)hostControl).VirtualTopIsParent)
                {
                    return;
                }
                newTab.PerformClick();
                return;
            }
            if (oldTab != null)
            {
                int h = 0;
                if (!ribbonMinimized && !hostControl.Initializing)
                    h = GetTabBarHeight();
                oldTab.Checked = false;
                if (oldTab.IsTrialMode != null)
                    oldTab.IsTrialMode.IsDroppedDown = false;
                if (h != 0)
                {
                    hostControl.Height -= h;
                }
            }
        }
    }

    /// <summary>
    /// While minimized no tab stays checked. Otherwise the host restores a selection when no tab is
    /// checked.
    /// </summary>
    internal void EnsureTabSelection()
    {
        if (ribbonMinimized)
        {
            UncheckTab(this.SelectedTab);
        }
        else
        {
            if (SelectedTabIndex < 0)
            {
                hostControl.RestoreSelectedTab();
            }
        }
    }

    /// <summary>
    /// Repaints the host only when a tab was actually unchecked.
    /// </summary>
    internal void UncheckTab(XRibbonTab tab)
    {
        if (tab != null && tab.Checked)
        {
            tab.Checked = false;
            hostControl.Invalidate();
        }
    }

    internal void UpdateBackstageVisibility()
    {
        backstageButton.Visible = Host.AllowMinimize || Host.AllowSimplifiedView;
    }

    /// <summary>
    /// Does nothing while the host is invisible. Restoring shows the content panel for the current
    /// view. Minimizing first moves focus off a ribbon-hosted TextBox (Tag is an Element), then
    /// hides both content panels and shrinks the host by the active panel height.
    /// </summary>
    internal void ToggleMinimized()
    {
        if (!hostControl.Visible) return;

        if (ribbonMinimized)
        {
            ribbonMinimized = false;
            UpdateContentVisibility();
        }
        else
        {
            IntPtr hWnd = Win32.GetFocus();
            if (hWnd != IntPtr.Zero)
            {
                TextBox textBox = Control.FromHandle(hWnd) as TextBox;
                // Focus is moved only when DisplayHelpers.RestoreFocus fails: to the host if it
                // can take focus, otherwise to the next control of the form or parent.
                if (textBox != null && textBox.Tag is Element && !DisplayHelpers.RestoreFocus(hostControl))
                {
                    if (hostControl.Selectable)
                    {
                        hostControl.Focus();
                    }
                    else
                    {
                        Control form = hostControl.FindForm();
                        if (form == null)
                            form = hostControl.Parent;
                        if (form != null)
                            form.SelectNextControl(null, true, true, true, true);
                    }
                }
            }

            ribbonMinimized = true;
            tabContentPanel.Visible = false;
            simplifiedContentPanel.Visible = false;
            hostControl.Height -= GetTabBarHeight();
        }

        // Outside design time the tab selection follows the minimized state. In the designer only
        // the selected tab's groups are refreshed.
        if (!IsDesignTime)
            EnsureTabSelection();
        else
        {
            SelectedTab?.RefreshGroups();
        }

        // The first flag is true when the bottom panel is in use, either for a bottom QAT or a
        // Clicked bottom bar.
        hostControl.UpdateState(quickAccessToolbar.IsBottomQat || bottomBar.Clicked, true);
        hostControl.RaiseMinimizedChanged();
    }

    /// <summary>
    /// Restores from minimized first, then shows the panel for the current view. In simplified view
    /// the host height also drops by the simplified panel height. Pages and QAT children are
    /// rebuilt afterwards.
    /// </summary>
    internal void ResetRibbonLayout()
    {
        if (ribbonMinimized)
        {
            ToggleMinimized();
        }
        if (IsSimplifiedView)
        {
            UpdateContentVisibility();
            hostControl.Height -= GetTabBarHeight();
        }
        else
        {
            UpdateContentVisibility();
        }
        RefreshTabPages();
        quickAccessToolbar?.RefreshChildren();
    }

    /// <summary>
    /// Empties the inactive view's pages panel, fills the active one, and appends the backstage
    /// button last, where TabPagesPanel.Layout expects it.
    /// </summary>
    internal void RefreshTabPages()
    {
        if (IsSimplifiedView)
        {
            tabPagesPanel.Children.Clear();
            PopulateSimplifiedTabPages();
            simplifiedPagesPanel.Children.Add(backstageButton);
        }
        else
        {
            simplifiedPagesPanel.Children.Clear();
            PopulateFullTabPages();
            tabPagesPanel.Children.Add(backstageButton);
        }
    }

    /// <summary>
    /// Marks each tab's content host as full view and appends missing hosts. It then drops pages
    /// without a matching tab, scanning backward so RemoveAt does not shift unvisited indices; a
    /// backstage button left in the panel is dropped this way too. Finally it activates only the
    /// selected tab's container, or hides all pages when none is selected.
    /// </summary>
    private void PopulateFullTabPages()
    {
        ElementList pages = tabPagesPanel.Children;
        ElementList tabList = tabStrip.TabPanel.Children;
        foreach (XRibbonTab tab in tabList)
        {
            tab.ContentHost.IsFullView = true;
            if (!pages.Contains(tab.ContentHost))
            {
                tabPagesPanel.Children.Add(tab.ContentHost);
            }
        }
        for (int j = 1; j < tabStrip.Children.Count; ++j)
        {
            tabList = ((ContextualTabGroupPanel)tabStrip.Children[j]).Children;
            foreach (XRibbonTab tab in tabList)
            {
                tab.ContentHost.IsFullView = true;
                if (!pages.Contains(tab.ContentHost))
                {
                    tabPagesPanel.Children.Add(tab.ContentHost);
                }
            }
        }

        if (pages.Count > tabList.Count)
        {
            for (int i = pages.Count - 1; i >= 0; --i)
            {
                Element page = pages[i];
                bool found = false;
                foreach (XRibbonTab tab in tabStrip.TabPanel.Children)
                {
                    if (tab.ContentHost == page)
                    {
                        found = true;
                        break;
                    }
                }
                for (int j = 1; !found && j < tabStrip.Children.Count; ++j)
                {
                    foreach (XRibbonTab tab in ((ContextualTabGroupPanel)tabStrip.Children[j]).Children)
                    {
                        if (tab.ContentHost == page)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    pages.RemoveAt(i);
                }
            }
        }

        XRibbonTab selected = SelectedTab;
        if (selected != null)
        {
            foreach (Element page in pages)
            {
                GroupContainer container = page as GroupContainer;
                if (container != null)
                {
                    container.SetActive(page == selected.ContentHost);
                }
            }
        }
        else
        {
            foreach (Element page in pages)
            {
                page.Visible = false;
            }
        }
    }

    /// <summary>
    /// Same steps as PopulateFullTabPages, but with each tab's SimplifiedContent. The selected
    /// tab's page is shown by setting Visible directly rather than through SetActive.
    /// </summary>
    internal void PopulateSimplifiedTabPages()
    {
        ElementList pages = simplifiedPagesPanel.Children;
        ElementList tabList = tabStrip.TabPanel.Children;
        foreach (XRibbonTab tab in tabList)
        {
            tab.ContentHost.IsFullView = false;
            if (!pages.Contains(tab.ContentHost.SimplifiedContent))
            {
                simplifiedPagesPanel.Children.Add(tab.ContentHost.SimplifiedContent);
            }
        }
        for (int j = 1; j < tabStrip.Children.Count; ++j)
        {
            tabList = ((ContextualTabGroupPanel)tabStrip.Children[j]).Children;
            foreach (XRibbonTab tab in tabList)
            {
                tab.ContentHost.IsFullView = false;
                if (!pages.Contains(tab.ContentHost.SimplifiedContent))
                {
                    simplifiedPagesPanel.Children.Add(tab.ContentHost.SimplifiedContent);
                }
            }
        }

        if (pages.Count > tabList.Count)
        {
            for (int i = pages.Count - 1; i >= 0; --i)
            {
                Element page = pages[i];
                bool found = false;
                foreach (XRibbonTab tab in tabStrip.TabPanel.Children)
                {
                    if (tab.ContentHost.SimplifiedContent == page)
                    {
                        found = true;
                        break;
                    }
                }
                for (int j = 1; !found && j < tabStrip.Children.Count; ++j)
                {
                    foreach (XRibbonTab tab in ((ContextualTabGroupPanel)tabStrip.Children[j]).Children)
                    {
                        if (tab.ContentHost.SimplifiedContent == page)
                        {
                            found = true;
                            break;
                        }
                    }
                }
                if (!found)
                {
                    pages.RemoveAt(i);
                }
            }
        }

        XRibbonTab selected = SelectedTab;
        if (selected != null)
        {
            foreach (Element page in pages)
            {
                page.Visible = page == selected.ContentHost.SimplifiedContent;
            }
        }
        else
        {
            foreach (Element page in pages)
            {
                page.Visible = false;
            }
        }
    }

    /// <summary>
    /// Only asks the host to update its state with both flags true.
    /// </summary>
    internal void GetForegroundWindow()
    {
        hostControl.UpdateState(true, true);
    }

    /// <summary>
    /// keep only refreshes the tail when expanded. flag false re-places the QAT area for its
    /// current position while expanded. flag true shows the QAT area when expanded and removes it
    /// when collapsed. Every path that is not cut short clears the app menu background and
    /// refreshes the host.
    /// </summary>
    internal void ApplyExpandState(bool flag, bool keep)
    {
        if (keep)
        {
            if (!AccessibilityObject) return;
        }
        else if (!flag)
        {
            if (!AccessibilityObject) return;
            if (quickAccessToolbar.IsBottomQat)
            {
                HideFullTitleBar();
                ShowBottomBarExpanded();
            }
            else
            {
                DoDefaultAction();
                ShowFullTitleBar();
            }
        }
        else if (AccessibilityObject)
        {
            if (quickAccessToolbar.IsBottomQat)
                ShowBottomBarExpanded();
            else
                ShowFullTitleBar();
        }
        else
        {
            if (quickAccessToolbar.IsBottomQat)
                DoDefaultAction();
            else
                HideFullTitleBar();
        }

        appMenuPanel.BackImage = null;
        hostControl.UpdateState(true, true);
        hostControl.RefreshHostState();
    }

    /// <summary>
    /// Switches to overflow mode. The drop-down replaces the app menu bar in the bottom dock or the
    /// title bar row, and the app menu bar moves into the drop-down's right pane. Then the last
    /// count QAT items move, in order, into the pane. Example: 8 items and count 3 move items 5, 6
    /// and 7.
    /// </summary>
    internal void MoveOverflowTabs(int count)
    {
        overflowing = true;
        if (quickAccessToolbar.IsBottomQat)
        {
            SetFocusToElement();
        }
        else
        {
            ShowOverflowInDropDown();
        }
        var pane = (HorizontalScrollDropDownPane)dropDownMenu.DropDownPane;
        ElementList temp = quickAccessToolbar.Children;
        int total = temp.Count;
        ArrayList qatChild = new ArrayList(count);
        int last = total - count;
        for (int i = last; i < total; ++i)
        {
            qatChild.Add(temp[i]);
        }
        // Items are removed from the end so the indices still to remove stay valid.
        for (int i = total - 1; i >= last; --i)
        {
            temp.RemoveAt(i);
        }

        pane.ContentItems.AddRange(qatChild);
        dropDownMenu.ApplyStyleRecursive(StyleSet);
        // Asks Layout to run once more, because the QAT and header widths changed.
        relayoutPending = true;
    }

    /// <summary>
    /// Does nothing unless overflowing. Otherwise it closes the drop-down and puts items and
    /// containers back for the QAT's current position.
    /// </summary>
    internal void RestoreOverflowTabs()
    {
        if (overflowing)
        {
            overflowing = false;
            dropDownMenu.IsDroppedDown = false;
            if (quickAccessToolbar.IsBottomQat)
            {
                RestoreBottomBarQat();
                return;
            }
            RestoreQatFromDropDown();
        }
    }

    /// <summary>
    /// Puts the app menu bar into the drop-down row, then docks that row right, both spacers and
    /// the QAT row filling the middle.
    /// </summary>
    internal void ShowFullTitleBar()
    {
        dropDownRow.Children.Add(appMenuBar);
        titleDock.AddChild(dropDownRow, DockStyle.Right);
        titleDock.AddChild(qatLeftSpacer, DockStyle.Left);
        titleDock.AddChild(qatRightSpacer, DockStyle.Right);
        titleDock.AddChild(qatRow, DockStyle.Fill);
        titleDock.Visible = true;
    }

    internal void HideFullTitleBar()
    {
        titleDock.Children.Clear();
        dropDownRow.Children.Clear();
        titleDock.Visible = false;
    }

    /// <summary>
    /// Top counterpart of SetFocusToElement: the drop-down takes the app menu bar's place and
    /// carries the bar in its right pane.
    /// </summary>
    internal void ShowOverflowInDropDown()
    {
        dropDownRow.Children.Clear();
        dropDownRow.Children.Add(dropDownMenu);
        var pane = (HorizontalScrollDropDownPane)dropDownMenu.DropDownPane;
        pane.RightPane.Children.Clear();
        pane.RightPane.Children.Add(appMenuBar);
    }

    internal void RestoreQatFromDropDown()
    {
        dropDownRow.Children.Clear();
        var pane = (HorizontalScrollDropDownPane)dropDownMenu.DropDownPane;
        pane.RightPane.Children.Clear();
        dropDownRow.Children.Add(appMenuBar);
        ElementList temp = pane.ContentItems;
        // Items are copied out before the pane is cleared, so they return to the QAT in the order
        // they had in the pane.
        ArrayList qatChild = new ArrayList(temp.Count);
        for (int i = 0; i < temp.Count; ++i)
        {
            qatChild.Add(temp[i]);
        }
        temp.Clear();
        quickAccessToolbar.Children.AddRange(qatChild);
    }

    /// <summary>
    /// Only applies with the QAT at the top, where the bottom panel shows just for a Clicked bottom
    /// bar. The host is updated only when visibility changed.
    /// </summary>
    internal void UpdateBottomToolBarVisibility()
    {
        if (!quickAccessToolbar.IsBottomQat)
        {
            bool oldVisible = bottomPanel.Visible;
            bottomPanel.Visible = bottomBar.Clicked;
            if (oldVisible != bottomPanel.Visible)
            {
                hostControl.UpdateState(true, true);
            }
        }
    }

    internal void ShowBottomBarExpanded()
    {
        bottomDock.AddChild(appMenuBar, DockStyle.Right);
        bottomDock.AddChild(qatRow, DockStyle.Fill);
        bottomPanel.Visible = true;
    }

    /// <summary>
    /// Empties the bottom dock; the panel stays visible only for a Clicked bottom bar.
    /// </summary>
    internal void DoDefaultAction()
    {
        bottomDock.Children.Clear();
        bottomPanel.Visible = bottomBar.Clicked;
    }

    /// <summary>
    /// Bottom counterpart of ShowOverflowInDropDown: the drop-down docks right of the QAT row and
    /// holds the app menu bar in its right pane.
    /// </summary>
    internal void SetFocusToElement()
    {
        bottomDock.Children.Clear();
        bottomDock.AddChild(dropDownMenu, DockStyle.Right);
        bottomDock.AddChild(qatRow, DockStyle.Fill);
        var pane = (HorizontalScrollDropDownPane)dropDownMenu.DropDownPane;
        pane.RightPane.Children.Clear();
        pane.RightPane.Children.Add(appMenuBar);
    }

    internal void RestoreBottomBarQat()
    {
        bottomDock.Children.Clear();
        var pane = (HorizontalScrollDropDownPane)dropDownMenu.DropDownPane;
        pane.RightPane.Children.Clear();
        bottomDock.AddChild(appMenuBar, DockStyle.Right);
        bottomDock.AddChild(qatRow, DockStyle.Fill);
        ElementList temp = pane.ContentItems;
        // Same ordered copy as in RestoreQatFromDropDown, after the bottom dock is set back to its
        // expanded layout.
        ArrayList qatChild = new ArrayList(temp.Count);
        for (int i = 0; i < temp.Count; ++i)
        {
            qatChild.Add(temp[i]);
        }
        temp.Clear();
        quickAccessToolbar.Children.AddRange(qatChild);
    }

    internal bool IsCompactAppMenu
    {
        get { return appMenuRowActive; }
    }

    /// <summary>
    /// The app menu panel is always emptied and hidden. Compact mode puts the button (and backstage
    /// drop-down) in the caption row's appMenuRowAlt; otherwise they go in the tab strip's
    /// appMenuRow. Open menu forms are closed and the form icon visibility is refreshed.
    /// </summary>
    internal void SetAppMenuCompact(bool compact)
    {
        appMenuPanel.Children.Clear();
        appMenuPanel.Visible = false;
        appMenuRowActive = false;
        if (compact)
        {
            appMenuRow.Children.Clear();
            appMenuRow.Visible = false;
            appMenuRowAlt.Children.Clear();
            appMenuRowAlt.Children.Add(appMenuButton);
            if (backstageDropDown != null)
            {
                appMenuRowAlt.Children.Add(backstageDropDown);
            }
            appMenuRowAlt.Visible = true;
            appMenuRowActive = true;
        }
        else
        {
            appMenuRowAlt.Children.Clear();
            appMenuRowAlt.Visible = false;
            appMenuRow.Children.Clear();
            appMenuRow.Children.Add(appMenuButton);
            if (backstageDropDown != null)
            {
                appMenuRow.Children.Add(backstageDropDown);
            }
            appMenuRow.Visible = true;
        }
        appMenuButton.CloseForm();
        backstageDropDown?.CloseForm();
        UpdateFormIconVisibility(true);
    }

    internal void UpdateFormIconVisibility(bool visible = true)
    {
        // Shows the icon only outside compact mode, with an image set and the visible argument
        // true.
        formIconArea.Visible = (!appMenuRowActive && formIcon.Image != null) & visible;
    }

    internal void ApplyCurrentStyle()
    {
        ApplyStyleSet(StyleSet);
    }

    /// <summary>
    /// Only applies to a visible top QAT. The left spacer gets half the scaled indent in compact
    /// mode, or the full indent beside a visible form icon; otherwise it is left unchanged.
    /// Example: indent 8 at 150 % gives 12, or 6 when compact.
    /// </summary>
    internal void ConfigureContent()
    {
        if (quickAccessToolbar.Visible && !quickAccessToolbar.IsBottomQat)
        {
            int indent = ((ISupportDpi)ribbonControl).LogicalToDeviceUnits(StyleSet.RibbonStyle.ConstSet[StyleConst.QatIndent]);
            if (IsCompactAppMenu)
            {
                qatLeftSpacer.Width = indent / 2;
            }
            else if (FormIconArea.Visible)
            {
                qatLeftSpacer.Width = indent;
            }
            qatRightSpacer.Width = indent;
        }
    }

    /// <summary>
    /// Styles only RibbonHeaderArea. Its background depends on whether the hosting RibbonForm shows
    /// key tips, it gets a 1-unit bottom border, and a dimmed watermark when the host has one.
    /// Other names return false.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle ds, Element ownerElement)
    {
        RibbonThemeStyle ribbonStyle = ((XStyleSet)ds.Owner).RibbonStyle;
        if (ds.Name == "RibbonHeaderArea")
        {
            RibbonForm form = hostControl.WindowHost as RibbonForm;
            if (form != null && form.ShowsKeyTips)
            {
                ds.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormBackground2);
            }
            else
            {
                ds.BackBrushProvider = ribbonStyle.BrushSet.GetBrushProvider(StyleBrush.FormInactiveBackground2);
            }
            ds.Border = ((ISupportDpi)ribbonControl).LogicalToDeviceUnits(0, 0, 0, 1);
            ds.BorderBrush = ribbonStyle.ColorSet.GetBrush(StyleColor.TabBorder);
            if (hostControl.HeaderWatermark != null)
            {
                ds.BackImage = hostControl.GetDimmedWatermark(ribbonStyle.ConstSet[StyleConst.WatermarkOpacity]);
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Applies the theme to the root panel and every container. Margins are scaled to device DPI
    /// first.
    /// </summary>
    internal void ApplyStyleSet(XStyleSet styles)
    {
        RibbonThemeStyle ribbonStyle = hostControl.RibbonStyle;
        Style = styles[XRibbonStyles.Ribbon];
        int marginLeftRight = ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ContentAreaMarginsLeftRight]);
        int marginTopBottom = ScaleToDeviceDPI(ribbonStyle.ConstSet[StyleConst.ContentAreaMarginsTopBottom]);
        int corners = ribbonStyle.ConstSet[StyleConst.ContentAreaCorners];
        bool hasBorder = ribbonStyle.FlagSet[StyleFlag.ContentAreaBorder];

        titleDock.Height = hostControl.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight]);
        titleDock.Style = styles[XQatStyles.TopQatArea];
        qatRow.Style = styles[XQatStyles.QatRowPanel];
        dropDownRow.Style = styles[XQatStyles.QatDropDownRowPanel];
        ribbonDock.Style = styles[XRibbonStyles.RibbonHeaderArea];
        tabScroller.Style = styles[XRibbonStyles.TabScrollableArea];
        // The tab strip dock and bottom panel get cloned styles, so padding and margin changes
        // stay off the shared style objects.
        tabStripDock.Style = styles[XRibbonStyles.TabScrollableArea].Clone();
        tabStripDock.Style.Padding = new Thickness(marginLeftRight, 0);
        quickAccessBar.Visible = ShowQuickAccess;
        topBarRow.Style = styles[XQatStyles.TopQatArea];
        tabContentPanel.Style = styles[XRibbonStyles.TabContentBackgroundArea];
        simplifiedContentPanel.Style = styles[XRibbonStyles.TabContentBackgroundArea];
        tabPagesPanel.Style = styles[XRibbonStyles.TabPagesArea];
        simplifiedPagesPanel.Style = styles[XRibbonStyles.TabPagesArea];
        bottomPanel.Style = styles[XRibbonStyles.RibbonBottomArea].Clone();

        // Groups as (visible and bottom QAT) or Clicked bottom bar.
        if (quickAccessToolbar.Visible && quickAccessToolbar.IsBottomQat || bottomBar.Clicked)
        {
            bottomPanel.Visible = true;
            // With both content panels hidden, the pages and bottom panels each get all corners
            // and full margins. Otherwise the pages panel keeps its top corners and the bottom
            // panel its bottom corners with no margin between them, so they read as one block.
            // bottomPanel.Padding feeds the border in BottomPanel.UpdateStyle.
            if (!tabContentPanel.Visible && !simplifiedContentPanel.Visible)
            {
                tabPagesPanel.Style.Corners = (Corners)corners;
                tabPagesPanel.Style.Margins = new Thickness(marginLeftRight, marginTopBottom);
                bottomPanel.Style.Corners = (Corners)corners;
                bottomPanel.Style.Margins = new Thickness(marginLeftRight, marginTopBottom);
                bottomPanel.Padding = (Thickness)(hasBorder ? ScaleToDeviceDPI(1) : 0);
            }
            else
            {
                tabPagesPanel.Style.Corners = new Corners(corners, corners, 0, 0);
                tabPagesPanel.Style.Margins = new Thickness(marginLeftRight, marginTopBottom, marginLeftRight, 0);
                bottomPanel.Style.Corners = new Corners(0, 0, corners, corners);
                bottomPanel.Style.Margins = new Thickness(marginLeftRight, 0, marginLeftRight, marginTopBottom);
                bottomPanel.Padding = hasBorder ? ScaleToDeviceDPI(new Thickness(1, 0, 1, 1)) : (Thickness)0;
            }
            bottomPanel.Style.Padding = new Thickness(marginTopBottom);
        }
        else
        {
            bottomPanel.Visible = false;
            tabPagesPanel.Style.Corners = (Corners)corners;
            tabPagesPanel.Style.Margins = new Thickness(marginLeftRight, marginTopBottom);
        }

        // Pages height is the scaled content height plus the style's vertical margins, or 0 when
        // no tab is visible. Example: 92 logical units at 100 % plus margins totalling 8 gives
        // 100.
        int pagesMargin = styles[XRibbonStyles.TabPagesArea].Margins.Height;
        tabPagesPanel.Height = hostControl.HasVisibleTab ? hostControl.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.ContentAreaHeight]) + pagesMargin : 0;
        simplifiedPagesPanel.Height = hostControl.HasVisibleTab ? hostControl.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.SimplifiedContentAreaHeight]) + pagesMargin : 0;
        appMenuPanel.BackImage = null;
        appMenuRow.Style = styles[XAppMenuStyles.AppMenuArea];
        appMenuRowAlt.Style = appMenuRow.Style;
        formIcon.Style = styles[XFormAreaStyles.FormIcon];
        // The icon is a square of the title height minus twice the vertical offset. Example: 30
        // and 7 give 16 logical units before scaling.
        int iconSize = hostControl.LogicalToDeviceUnits(ribbonStyle.ConstSet[StyleConst.FormTitleHeight] - ribbonStyle.ConstSet[StyleConst.FormIconOffsetY] * 2);
        formIcon.Size = new Size(iconSize, iconSize);
        formIconArea.Style = styles[XFormAreaStyles.FormIconArea];
        backstageButton.ApplyPanelStyle(styles);

        // Elements that are not visible are skipped here.
        if (configBar.Visible)
            configBar.ApplyStyleRecursive(styles);
        if (topBar.Visible)
            topBar.ApplyStyleRecursive(styles);
        if (bottomBar.Visible)
            bottomBar.ApplyStyleRecursive(styles);
        if (backstageDropDown != null && backstageDropDown.Visible)
            backstageDropDown.ApplyStyleRecursive(styles);
        if (appMenuButton.Visible)
            appMenuButton.ApplyStyleRecursive(styles);
        if (tabHeader.Visible)
            tabHeader.ApplyStyleRecursive(styles);
        if (quickAccessBar.Visible)
            quickAccessBar.ApplyStyleRecursive(styles);
        if (auxiliaryBar.Visible)
            auxiliaryBar.ApplyStyleRecursive(styles);
        tabStrip.ApplyStyle(styles);
        tabScroller.ApplyStyles(styles);
        if (quickAccessToolbar.Visible)
            quickAccessToolbar.ApplyStyleRecursive(styles);
        // When expanded, the overflow drop-down is styled while overflowing; otherwise the app
        // menu bar is.
        if (AccessibilityObject)
        {
            if (AccessibilityStates)
            {
                dropDownMenu.ApplyStyleRecursive(styles);
                return;
            }
            appMenuBar.ApplyStyleRecursive(styles);
        }
    }

    /// <summary>
    /// Height of the panel for the current view, read whether or not that panel is visible.
    /// </summary>
    private int GetTabBarHeight()
    {
        if (!IsSimplifiedView)
        {
            return tabContentPanel.Height;
        }
        return simplifiedContentPanel.Height;
    }

    private void UpdateContentVisibility()
    {
        tabContentPanel.Visible = !IsSimplifiedView;
        simplifiedContentPanel.Visible = IsSimplifiedView;
    }

    /// <summary>
    /// Switches between full and simplified view when allowed; otherwise the same action toggles
    /// minimize.
    /// </summary>
    internal void ToggleViewMode()
    {
        if (hostControl.AllowSimplifiedView)
        {
            if (IsSimplifiedView)
            {
                hostControl.ViewMode = ViewMode.Full;
            }
            else
            {
                hostControl.ViewMode = ViewMode.Simplified;
            }
        }
        else
        {
            ToggleMinimized();
        }
    }
}
