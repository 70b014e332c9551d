/*
 * Builds and lays out a backstage-style drop-down pane for the application button. A top strip
 * holds a left filler pane, a caption row that draws the host form's title, and the window caption
 * buttons. Below it sits a scrollable body: a fixed-width left column (app button, item list,
 * extra item list) and a right-hand fill area that shows either the shared content panel or the
 * selected tab item's PathIcon, swapped by SetSelectedItem. Scrolling goes through the nested
 * ScrollHost, which owns a ScrollContent and two scroll bars and keeps their offset and values in
 * step through events. Layout is dirty-driven and lays the scroll host out twice so its viewport
 * can follow the left column and the selected item; ApplyStyles sets styles, the back-arrow icon
 * and caption visibility from the theme and host form.
 */
using System;
using System.Collections;
using System.Drawing;
using System.Windows.Forms;
using C1.Framework;
using C1.Win.Ribbon;
using C1.Win.Util;

class RibbonBackstagePane : C1.Win.Ribbon.XRibbonDropDownPane
{
    AppButtonDropDown dropDown;
    DockPanel topArea;
    C1.Framework.RowPanel leftTopPane;
    CaptionRow2 captionRow;
    WindowButtonsElement captionButtons;
    LeftSidePanel leftPanel;
    private DockPanel bodyPanel;
    private StackPanel contentPanel;
    private ScrollHost scrollHost;
    /// <summary>
    /// Cleared lazily by the SelectedItem getter once the stored item's Renderer flag is true, so
    /// most reads go through SelectedItem rather than this field.
    /// </summary>
    private BackstageTabElement selectedItem;
    /// <summary>
    /// Logical width of the left column; UpdatePaneWidth converts it to device units for both
    /// leftPanel and leftTopPane.
    /// </summary>
    private int paneWidth;

    // Methods
    internal RibbonBackstagePane(AppButtonDropDown owner)
        : base(owner)
    {
        dropDown = owner;
        topArea = new DockPanel();
        leftTopPane = new C1.Framework.RowPanel();
        captionRow = new CaptionRow2(owner);
        captionButtons = new WindowButtonsElement(owner.RibbonItem);
        topArea.AddChild(leftTopPane, DockStyle.Left);
        topArea.AddChild(captionRow, DockStyle.Fill);
        topArea.AddChild(captionButtons, DockStyle.Right);
        // 16 is the logical height of the spacer below the extra items, rescaled from that value
        // in LeftSidePanel.RescaleConstantsForDpi.
        leftPanel = new LeftSidePanel(16);
        leftPanel.AppButton.Click += new EventHandler(this.OnAppButtonClick);
        contentPanel = new ColumnPanel();
        // bodyPanel holds the left column at index 0 and one fill element at index 1;
        // SetSelectedItem relies on that order when it swaps the fill element.
        this.bodyPanel = new DockPanel { HitTestable = true };
        this.bodyPanel.AddChild(leftPanel, DockStyle.Left);
        this.bodyPanel.AddChild(contentPanel, DockStyle.Fill);
        scrollHost = new ScrollHost();
        // The whole body, left column included, scrolls as a single target inside the scroll host.
        scrollHost.Target = this.bodyPanel;
        Children.Add(topArea);
        Children.Add(scrollHost);
        // Set last because the setter calls UpdatePaneWidth, which needs leftPanel, leftTopPane
        // and dropDown already assigned; paneWidth starts at 0, so the change check passes.
        PaneWidth = 150;
    }
    internal bool AppButtonEnabled
    {
        get { return leftPanel.AppButton.Enabled; }
        set { leftPanel.AppButton.Enabled = value; }
    }
    internal int PaneWidth
    {
        get { return paneWidth; }
        set
        {
            // Unchanged values skip the conversion; DPI changes reach UpdatePaneWidth through
            // RescaleConstantsForDpi instead.
            if (paneWidth != value)
            {
                paneWidth = value;
                UpdatePaneWidth();
            }
        }
    }
    internal BackstageTabElement SelectedItem
    {
        get
        {
            // Once the stored item's Renderer flag is true the selection is dropped, so callers
            // see null and the content panel is shown instead of the item.
            if (selectedItem != null && selectedItem.Renderer)
            {
                selectedItem = null;
            }
            return selectedItem;
        }
    }
    internal ButtonElement AppButton
    {
        get { return leftPanel.AppButton; }
    }
    internal WindowButtonsElement CaptionButtons
    {
        get { return captionButtons; }
    }
    internal StackPanel LeftItems
    {
        get { return leftPanel.LeftItems; }
    }
    internal StackPanel LeftExtraItems
    {
        get { return leftPanel.LeftExtraItems; }
    }
    internal RowPanel CaptionRow
    {
        get { return captionRow; }
    }
    /// <summary>
    /// Scrolls the element into view inside the scroll content and reports whether that moved the
    /// vertical offset; a purely horizontal move returns false.
    /// </summary>
    internal bool AddElementChangesWidth(Element element)
    {
        ScrollContent content = scrollHost.Content;
        int oldY = content.ScrollOffset.Y;
        content.ScrollIntoView(element);
        if (oldY != content.ScrollOffset.Y)
        {
            return true;
        }
        return false;
    }

    internal void SetSelectedItem(BackstageTabElement item)
    {
        // The field is set before DeselectOthers clears the other tab items; the getter check
        // below then picks the fill element, so an item whose Renderer flag is true falls back to
        // the content panel.
        selectedItem = item;
        DeselectOthers(item);
        if (SelectedItem != null)
        {
            contentPanel.Visible = false;
            this.bodyPanel.Children.Remove(contentPanel);
            // After the content panel is removed, index 1 holds any remaining fill element, such
            // as a previous item's PathIcon; index 0, the left column, is kept.
            if (this.bodyPanel.Children.Count > 1)
            {
                this.bodyPanel.Children.RemoveAt(1);
            }
            this.bodyPanel.AddChild(item.PathIcon, DockStyle.Fill);
        }
        else
        {
            // Drops whatever fills the right side, possibly the content panel itself, before
            // re-adding the content panel, so it is never present twice.
            if (this.bodyPanel.Children.Count > 1)
            {
                this.bodyPanel.Children.RemoveAt(1);
            }
            this.bodyPanel.AddChild(contentPanel, DockStyle.Fill);
            contentPanel.Visible = true;
        }
    }
    internal bool IsCaptionRow(Element element)
    {
        return element is CaptionRow2;
    }
    internal void UpdateWindowState(FormWindowState state)
    {
        captionButtons.SetWindowState(state);
    }

    public override void Layout(Graphics g)
    {
        // Skipped when not dirty; otherwise the pane width is recomputed, the pane sizes to its
        // parent, children are laid out, and the dirty flag is cleared last.
        if (!IsDirty)
            return;

        leftTopPane.Width = leftPanel.Width + scrollHost.Content.ScrollOffset.X;
        UpdatePaneWidth();
        SizeToParent();
        LayoutChildren(g);
        SetDirty(false);
    }
    protected override void LayoutChildren(Graphics g)
    {
        // Collects the wider of the two children and the top area's height or the scroll host's
        // height, whichever is larger, for SizeToContent.
        Size size = Size.Empty;
        if (topArea.Visible)
        {
            topArea.Layout(g);
            size.Height += topArea.Height;
            size.Width = Math.Max(size.Width, topArea.Width);
        }
        if (scrollHost.Visible)
        {
            // First pass lays out the scroll host with its current viewport so the left column has
            // current heights for GetContentHeight.
            scrollHost.SetDirty();
            scrollHost.Layout(g);

            // Example: left column width 150, content height 420 and a selected glyph with minimum
            // size 600x500 give a 750x500 viewport; without a glyph it is 150x420.
            int height = leftPanel.GetContentHeight();
            if (SelectedItem != null && SelectedItem.Glyph != null)
            {
                scrollHost.ViewportSize = new Size(leftPanel.Width + selectedItem.Glyph.MinimumSize.Width, Math.Max(selectedItem.Glyph.MinimumSize.Height, height));
            }
            else
            {
                scrollHost.ViewportSize = new Size(leftPanel.Width, height);
            }

            // Both the host and its ScrollContent are marked dirty because each Layout returns
            // early when clean; this second pass uses the new viewport size.
            scrollHost.SetDirty();
            scrollHost.Content.SetDirty();
            scrollHost.Layout(g);

            size.Width = Math.Max(size.Width, scrollHost.Width);
            size.Height = Math.Max(size.Height, scrollHost.Height);
        }
        
         SizeToContent(g, false, size);
        var contentBounds = ContentBounds;
        // The top area takes the top of the content bounds, never more than is available, and the
        // scroll host gets the rest: with 600 available and a 32-high top area the host starts 32
        // down and is 568 high.
        if (topArea.Visible)
        {
            var o = contentBounds;
            var height = Math.Min(topArea.Height, contentBounds.Height);
            o.Height = height;
            contentBounds.Y += height;
            contentBounds.Height -= height;
            topArea.SetBounds(g, o);
        }
        if (scrollHost.Visible)
        {
            scrollHost.SetBounds(g, contentBounds);
        }
    }
    /// <summary>
    /// Lists the three left-column elements in this order; the right-hand content is not included.
    /// </summary>
    internal override ArrayList GetChildren()
    {
        return new ArrayList
                   {
                       leftPanel.AppButton,
                       leftPanel.LeftItems,
                       leftPanel.LeftExtraItems
                   };
    }
    internal override ElementList GetItemList(ItemListType listType)
    {
        // Item list types other than Items and ExtraItems return null.
        switch (listType)
        {
            case ItemListType.Items:
                return leftPanel.LeftItems.Children;

            case ItemListType.ExtraItems:
                return leftPanel.LeftExtraItems.Children;
        }
        return null;
    }
    protected override bool UpdateStyle(DynamicStyle style, Element element)
    {
        // style.Owner must be an XStyleSet; the method returns true for the style names handled
        // here and false for any other name.
        RibbonThemeStyle theme = ((XStyleSet)style.Owner).RibbonStyle;
        switch (style.Name)
        {
            case "TopArea":
                style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.FormBackstageTitle);
                return true;

            case "LeftTopPane":
                style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.BackstageTopPanelBackground);
                return true;

            case "LeftPane":
                style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppMenuBackground);
                return true;

            case "RightPane":
                style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.TabBackground2);
                return true;

            // Hot wins over selected, which wins over the plain background; when not hot the
            // element must implement ISelectableItem, as AppButtonElement does.
            case "AppPaneButton":
                if (element.IsHot)
                {
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppMenuHotItem);
                }
                else if (((ISelectableItem)element).IsSelected)
                {
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppMenuPressedItem);
                }
                else
                {
                    style.BackBrushProvider = theme.BrushSet.GetBrushProvider(StyleBrush.AppMenuBackground);
                }
                return true;

            case "AppButtonText":
                style.ForeColor = theme.ColorSet[StyleColor.AppMenuItemText];
                return true;
        }
        return false;
    }
    internal override void ApplyStyles(XStyleSet styleSet)
    {
        RibbonThemeStyle theme = styleSet.RibbonStyle;
        // Both left lists get the LeftPane style, and each child that is an XRibbonElement is
        // restyled recursively; other child types keep their style.
        Style = styleSet[XBackStageViewStyles.BackstageView];
        leftPanel.Style = styleSet[XBackStageViewStyles.LeftPane];
        leftPanel.LeftItems.Style = styleSet[XBackStageViewStyles.LeftPane];

        foreach (Element w in leftPanel.LeftItems.Children)
        {
            XRibbonElement w2 = w as XRibbonElement;
            if (w2 != null)
            {
                w2.ApplyStyleRecursive(styleSet);
            }
        }
        leftPanel.LeftExtraItems.Style = styleSet[XBackStageViewStyles.LeftPane];
        foreach (Element e in leftPanel.LeftExtraItems.Children)
        {
            XRibbonElement e2 = e as XRibbonElement;
            if (e2 != null)
            {
                e2.ApplyStyleRecursive(styleSet);
            }
        }
        topArea.Style = styleSet[XBackStageViewStyles.TopArea];
        topArea.Height = -1;
        contentPanel.Style = styleSet[XBackStageViewStyles.RightPane];
        leftTopPane.Style = styleSet[XBackStageViewStyles.LeftTopPane];
        AppButtonElement g = leftPanel.AppButton;
        g.Style = styleSet[XBackStageViewStyles.AppPaneButton];
        g.Width = -1;
        g.Height = -1;
        RibbonControl2 root = dropDown.StyleSettings.Host;
        // The previous icon image is disposed before a new one is made; the arrow is cloned so the
        // flip, the DPI scaling and a later Dispose act on a private copy, not the shared
        // ImageUtil image.
        leftPanel.AppIcon.Image?.Dispose();
        Image arrow;
        // Light menu text selects the plain arrow, dark text the Dark variant.
        if (DisplayHelpers.IsLightColor(theme.ColorSet[StyleColor.AppMenuItemText]))
        {
            arrow = (Image)ImageUtil.AppMenuBackArrow.Clone();
        }
        else
        {
            arrow = (Image)ImageUtil.AppMenuBackArrowDark.Clone();
        }
        // Mirrored horizontally for right-to-left layouts.
        if (RightToLeft)
        {
            arrow.RotateFlip(RotateFlipType.RotateNoneFlipX);
        }
        Bitmap image = (Bitmap)arrow;
        // Scaled from logical to device size only when the ribbon host is known; otherwise the
        // unscaled copy is used.
        root?.ScaleBitmapLogicalToDevice(ref image);
        leftPanel.AppIcon.Image = image;
        // Caption row and window buttons appear only when the ribbon host has a window host, and
        // the cast requires that window to be a RibbonForm.
        RibbonForm f2 = (root != null) ? ((RibbonForm)root.WindowHost) : null;
        if (f2 != null)
        {
            captionRow.Visible = true;
            captionButtons.Visible = true;
            // Button visibility and enablement mirror the form's help, minimize, maximize and
            // close buttons; for help only visibility is passed.
            captionButtons.SetButtonStates(f2.HelpButton.IsVisible, f2.MinimizeButton.IsVisible, f2.MinimizeButton.IsEnabled, f2.MaximizeButton.IsVisible, f2.MaximizeButton.IsEnabled, f2.CloseButton.IsVisible, f2.CloseButton.IsEnabled);
            captionButtons.ApplyStyleRecursive(styleSet);
        }
        else
        {
            captionRow.Visible = false;
            captionButtons.Visible = false;
        }
    }
    protected override void RescaleConstantsForDpi(int devDpi, int dpi)
    {
        // After the base rescale the logical pane width is converted again for the new DPI.
        base.RescaleConstantsForDpi(devDpi, dpi);
        UpdatePaneWidth();
    }
    private void UpdatePaneWidth()
    {
        // Gives the left column and the top filler pane the same device width so the two stay
        // aligned; at a 1.5 scale factor 150 becomes 225.
        leftTopPane.Width = leftPanel.Width = ((ISupportDpi)dropDown.RibbonItem).LogicalToDeviceUnits(PaneWidth);
    }

    private void DeselectOthers(BackstageTabElement item)
    {
        // Clears the Selected flag on IsEvaluation of every BackstageTabElement in both left lists
        // except item; item's own flag is left as is, a null item clears all of them, and non-tab
        // children are skipped.
        foreach (object e in leftPanel.LeftItems.Children)
        {
            BackstageTabElement g = e as BackstageTabElement;
            if ((g != null) && (g != item))
            {
                g.IsEvaluation.Selected = false;
            }
        }
        foreach (object f in leftPanel.LeftExtraItems.Children)
        {
            BackstageTabElement g2 = f as BackstageTabElement;
            if ((g2 != null) && (g2 != item))
            {
                g2.IsEvaluation.Selected = false;
            }
        }
    }

    private void OnAppButtonClick(object sender, EventArgs e)
    {
        // The back button in the left column closes the drop-down, then calls NotifyOpened on it.
        dropDown.IsDroppedDown = false;
        dropDown.NotifyOpened();
    }

    // Nested Types
    private class ScrollHost : BasePanel
    {
        // Fields
        private ScrollBars scrollBars;
        /// <summary>
        /// When true the scroll bars allowed by scrollBars show even without overflow, but stay
        /// disabled unless the target really overflows.
        /// </summary>
        private bool alwaysShowScrollBars;
        /// <summary>
        /// Copied to both scroll bars at every layout.
        /// </summary>
        private int buttonSize;
        /// <summary>
        /// Size applied at the start of every layout, before the content is measured and any
        /// auto-sizing happens.
        /// </summary>
        private Size defaultSize;

        // Methods
        public ScrollHost(Style style) : base(style)
        {
            // Child order is fixed: index 0 content, 1 vertical bar, 2 horizontal bar; the
            // Content, VerticalScrollBar and HorizontalScrollBar accessors read these indexes.
            this.scrollBars = ScrollBars.Both;
            this.buttonSize = -1;
            this.defaultSize = new Size(200, 200);
            base.Children.Add(new ScrollContent());
            base.Children.Add(new ScrollBarElement(false));
            base.Children.Add(new ScrollBarElement(true));
            // The content offset and the bar values are kept in step both ways through these
            // handlers.
            this.Content.ScrollPositionChangedEvent += new EventHandler(this.OnContentScrolled);
            this.VerticalScrollBar.ValueChanged += new EventHandler(this.OnScrollBarValueChanged);
            this.HorizontalScrollBar.ValueChanged += new EventHandler(this.OnScrollBarValueChanged);
        }

        public ScrollHost() : this(null)
        {
        }

        public Size ViewportSize
        {
            get
            {
                return this.Content.ContentSize;
            }
            set
            {
                // Forwarded to ScrollContent.ContentSize, the minimum size given to the scrolled
                // target before bar thickness is added.
                this.Content.ContentSize = value;
            }
        }

        public ScrollBars ScrollBars
        {
            get
            {
                return this.scrollBars;
            }
            set
            {
                // Visibility settings mark layout dirty and repaint; ScrollButtonSize only marks
                // dirty.
                if (this.scrollBars != value)
                {
                    this.scrollBars = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }

        public bool AlwaysShowScrollBars
        {
            get
            {
                return this.alwaysShowScrollBars;
            }
            set
            {
                if (this.alwaysShowScrollBars != value)
                {
                    this.alwaysShowScrollBars = value;
                    SetDirty();
                    Invalidate();
                }
            }
        }

        public int ScrollButtonSize
        {
            get
            {
                return this.buttonSize;
            }
            set
            {
                if (this.buttonSize != value)
                {
                    this.buttonSize = value;
                    SetDirty();
                }
            }
        }

        public ScrollContent Content
        {
            get
            {
                return base.Children[0] as ScrollContent;
            }
        }

        public Element Target
        {
            get
            {
                return this.Content.Content;
            }
            set
            {
                // Setting a target replaces any previous one, since ScrollContent keeps a single
                // child.
                this.Content.Content = value;
            }
        }

        public ScrollBarElement VerticalScrollBar
        {
            get
            {
                return base.Children[1] as ScrollBarElement;
            }
        }

        public ScrollBarElement HorizontalScrollBar
        {
            get
            {
                return base.Children[2] as ScrollBarElement;
            }
        }

        public override void Layout(Graphics g)
        {
            if (!IsDirty)
            {
                return;
            }
            ScrollContent content = this.Content;
            ScrollBarElement hScroll = this.HorizontalScrollBar;
            ScrollBarElement vScroll = this.VerticalScrollBar;
            hScroll.ButtonSize = (vScroll.ButtonSize = this.ScrollButtonSize);
            bool rightToLeft = base.RightToLeft;
            // Reset to the default size so auto-sizing starts from the same base on each pass.
            SetSize(this.defaultSize.Width, this.defaultSize.Height);
            content.Layout(g);
            Size targetSize = Size.Empty;
            if (this.Target != null)
            {
                targetSize = this.Target.Size;
                Size size = Size.Empty;
                // The target is capped at the parent's width and at the parent's height minus the
                // content element's height, then inflated by the render style when auto-sizing.
                int availableHeight = Parent.Height - base.Children[0].Height;
                size.Width = Math.Min(targetSize.Width, Parent.Width);
                size.Height = Math.Min(targetSize.Height, availableHeight);
                if (AutoSize)
                {
                    Rectangle rect = new Rectangle(Point.Empty, size);
                    rect = RenderStyle.Inflate(rect);
                    SetSizeToContent(rect.Width, rect.Height, false);
                }
            }
            // Bar thickness is the system scroll bar size at the device DPI times the bar's zoom,
            // rounded to nearest by adding 0.5 before truncation.
            vScroll.SetWidth((int)((DpiHelper.GetVerticalScrollBarWidth(GetDeviceDPI()) * vScroll.ZoomFactor) + 0.5f));
            hScroll.SetHeight((int)((DpiHelper.GetHorizontalScrollBarHeight(GetDeviceDPI()) * hScroll.ZoomFactor) + 0.5f));
            Rectangle contentBounds = ContentBounds;
            bool showVertical = false;
            // A vertical bar shows when allowed and the target is taller than the content area or
            // bars always show; it is enabled only on real overflow, and in right-to-left it takes
            // space on the left so the content shifts right.
            if ((this.scrollBars == ScrollBars.Both) || (this.scrollBars == ScrollBars.Vertical))
            {
                showVertical = (targetSize.Height > contentBounds.Height) || this.alwaysShowScrollBars;
            }
            if (showVertical)
            {
                if (rightToLeft)
                {
                    contentBounds.X += vScroll.Width;
                }
                contentBounds.Width -= vScroll.Width;
            }
            vScroll.Visible = showVertical;
            vScroll.Enabled = targetSize.Height > contentBounds.Height;
            bool showHorizontal = false;
            if ((this.scrollBars == ScrollBars.Both) || (this.scrollBars == ScrollBars.Horizontal))
            {
                showHorizontal = (targetSize.Width > contentBounds.Width) || this.alwaysShowScrollBars;
            }
            // The horizontal bar shrinks the height, which can make the target overflow
            // vertically; if so and both bars are allowed, the vertical bar is added here as well.
            if (showHorizontal)
            {
                contentBounds.Height -= hScroll.Height;
                if ((!showVertical && (targetSize.Height > contentBounds.Height)) && (this.scrollBars == ScrollBars.Both))
                {
                    if (rightToLeft)
                    {
                        contentBounds.X += vScroll.Width;
                    }
                    contentBounds.Width -= vScroll.Width;
                    vScroll.Visible = true;
                    vScroll.Enabled = true;
                }
            }
            hScroll.Visible = showHorizontal;
            hScroll.Enabled = targetSize.Width > contentBounds.Width;
            content.Location = contentBounds.Location;
            content.Size = contentBounds.Size;
            vScroll.Height = contentBounds.Height;
            if (!rightToLeft)
            {
                vScroll.Location = new Point(contentBounds.Right, contentBounds.Y);
            }
            else
            {
                vScroll.Location = new Point(contentBounds.X - vScroll.Width, contentBounds.Y);
            }
            hScroll.Width = contentBounds.Width;
            hScroll.Location = new Point(contentBounds.X, contentBounds.Bottom);
            // Maxima are the overflow in pixels, never below 0: a 900-high target in a 500-high
            // area gives a vertical maximum of 400.
            vScroll.Maximum = Math.Max(0, targetSize.Height - contentBounds.Height);
            hScroll.Maximum = Math.Max(0, targetSize.Width - contentBounds.Width);
            // Children, the content included, lay out only after their bounds are set.
            foreach (object child in base.Children)
            {
                ((Element)child).Layout(g);
            }
            SetDirty(false);
        }

        private void OnContentScrolled(object sender, EventArgs e)
        {
            // Offsets are 0 or negative while bar values are the positive distance scrolled, so an
            // offset of -120 becomes a value of 120.
            Point offset = this.Content.ScrollOffset;
            this.HorizontalScrollBar.Value = -offset.X;
            this.VerticalScrollBar.Value = -offset.Y;
        }
        private void OnScrollBarValueChanged(object sender, EventArgs e)
        {
            // The reverse mapping; the content setter clamps and raises its event only on a real
            // change, so an unchanged offset does not feed back into the bars.
            this.Content.ScrollOffset = new Point(-this.HorizontalScrollBar.Value, -this.VerticalScrollBar.Value);

        }
    }
    private class ScrollContent : BasePanel
    {
        // Fields
        private Point scrollOffset;
        /// <summary>
        /// Most negative offset allowed on each axis, computed in Layout from how far children
        /// exceed the content bounds; 0 when nothing overflows.
        /// </summary>
        private Point minScrollOffset;
        /// <summary>
        /// Limits Layout to one extra nested pass when clamping changes the offset.
        /// </summary>
        private bool isRelayouting;
        /// <summary>
        /// Minimum size of the target child before scroll bar thickness is added.
        /// </summary>
        private Size contentSize;

        // Methods
        public ScrollContent(Style style) : base(style)
        {
        }

        public ScrollContent() : this(null)
        {
        }

        public override void Layout(Graphics g)
        {
            if (IsDirty)
            {
                // The target child gets at least ContentSize plus the bar thickness on each axis,
                // else this element's own size: own 400x300, ContentSize 350x500 and 17-pixel bars
                // give 400x517.
                SizeToParent();
                Size size = Size;
                ScrollHost parent = Parent as ScrollHost;
                size.Width = Math.Max(ContentSize.Width + parent.VerticalScrollBar.Width, size.Width);
                size.Height = Math.Max(ContentSize.Height + parent.HorizontalScrollBar.Height, size.Height);
                this.Content.Size = size;
                LayoutChildren(g);
                Point empty = Point.Empty;
                bool rightToLeft = RightToLeft;
                Rectangle contentBounds = ContentBounds;
                // Children are placed at the content origin moved by the offset; in right-to-left
                // they are anchored to the right edge, and a negative X offset moves them right.
                Point location = contentBounds.Location;
                location.X += rightToLeft ? contentBounds.Width - this.ScrollOffset.X : this.ScrollOffset.X;
                location.Y += this.ScrollOffset.Y;
                foreach (Element element in Children)
                {
                    element.Location = rightToLeft ? new Point(location.X - element.Width, location.Y) : location;
                    // Starting from 0, minScrollOffset takes the largest overflow over all
                    // children: a 517-high child in 300-high bounds gives -217.
                    empty.X = Math.Min(empty.X, contentBounds.Width - element.Width);
                    empty.Y = Math.Min(empty.Y, contentBounds.Height - element.Height);
                }
                minScrollOffset = empty;
                // Reassigning the offset reclamps it to the new limits; if that changed it, layout
                // runs once more, guarded by isRelayouting, otherwise the dirty flag is cleared
                // here.
                Point point = this.ScrollOffset;
                this.ScrollOffset = point;
                if (!this.isRelayouting && (this.ScrollOffset != point))
                {
                    this.isRelayouting = true;
                    Layout(g);
                    this.isRelayouting = false;
                }
                else
                {
                    SetDirty(false);
                }
            }
        }

        public override bool OnMouseWheel(MouseEventArgs e)
        {
            // Wheel notches times the system lines per notch, 10 pixels per line; Shift (0x10000
            // in Keys) multiplies by 10 and Control (0x20000) scrolls horizontally. One notch up
            // with 3 lines moves the offset 30 toward 0, or 300 with Shift.
            int num = e.Delta / SystemInformation.MouseWheelScrollDelta;
            num *= SystemInformation.MouseWheelScrollLines;
            if ((((int)Control.ModifierKeys) & 0x10000) != 0)
            {
                num *= 10;
            }
            Point f = this.ScrollOffset;
            if ((((int)Control.ModifierKeys) & 0x20000) != 0)
            {
                f.X += num * 10;
            }
            else
            {
                f.Y += num * 10;
            }
            // Returns true only when the whole move was accepted; if clamping shortened or blocked
            // it, false is returned even when the offset moved part of the way.
            if (f != this.ScrollOffset)
            {
                this.ScrollOffset = f;
                if (f == this.ScrollOffset)
                {
                    return true;
                }
            }
            return false;
        }

        public override void Render(Graphics g, Rectangle bounds)
        {
            // With a non-empty content scroll origin and a non-zero offset, content is drawn in up
            // to four clipped passes: the top-left corner unshifted, the strip above the origin
            // shifted only horizontally, the strip left of it shifted only vertically, and the
            // rest shifted both ways; otherwise the base rendering is used.
            if ((this.Content != null) && (this.ScrollOffset != Point.Empty))
            {
                Point point;
                if ((point = this.Content.GetScrollOrigin()) != Point.Empty)
                {
                    Point f = this.ScrollOffset;
                    // In right-to-left the horizontal shift is measured from the minimum offset,
                    // and content narrower than the bounds is moved toward the right edge.
                    if (RightToLeft)
                    {
                        f.X = minScrollOffset.X - this.ScrollOffset.X;
                    }
                    Rectangle bounds2 = this.Content.Bounds;
                    bounds2.Location = bounds.Location;
                    Region clip = g.Clip;
                    Point p = new Point();
                    p.Offset(point);
                    p.Offset(bounds.Location);
                    if (RightToLeft && (bounds2.Width < bounds.Width))
                    {
                        f.X += bounds.Width - bounds2.Width;
                        p.X += f.X;
                    }
                    if ((point.X > 0) && (point.Y > 0))
                    {
                        Rectangle rect = bounds2;
                        Rectangle bounds3 = bounds2;
                        rect.Size = new Size(p.X, p.Y);
                        g.IntersectClip(rect);
                        this.Content.Render(g, bounds3);
                        // The saved clip is restored after each pass so the next pass starts from
                        // the original region.
                        g.Clip = clip;
                    }
                    if (point.Y > 0)
                    {
                        Rectangle rectangle3 = bounds2;
                        Rectangle rectangle4 = bounds2;
                        rectangle3.X = p.X;
                        rectangle3.Height = p.Y;
                        g.IntersectClip(rectangle3);
                        rectangle4.Offset(f.X, 0);
                        this.Content.Render(g, rectangle4);
                        g.Clip = clip;
                    }
                    if (point.X > 0)
                    {
                        Rectangle rectangle5 = bounds2;
                        Rectangle rectangle6 = bounds2;
                        rectangle5.Y = p.Y;
                        rectangle5.Width = p.X;
                        g.IntersectClip(rectangle5);
                        rectangle6.Offset(0, f.Y);
                        this.Content.Render(g, rectangle6);
                        g.Clip = clip;
                    }
                    Rectangle rectangle7 = bounds2;
                    Rectangle rectangle8 = new Rectangle(p.X, p.Y, bounds.Width - point.X, bounds.Height - point.Y);
                    g.IntersectClip(rectangle8);
                    rectangle7.Offset(f);
                    this.Content.Render(g, rectangle7);
                    g.Clip = clip;
                }
                else
                {
                    base.Render(g, bounds);
                }
            }
            else
            {
                base.Render(g, bounds);
            }
        }

        public Size ContentSize
        {
            get
            {
                return this.contentSize;
            }
            set
            {
                this.contentSize = value;
            }
        }

        public Point ScrollOffset
        {
            get
            {
                return this.scrollOffset;
            }
            set
            {
                // Each axis is clamped to between minScrollOffset and 0: with a minimum of -217,
                // -300 becomes -217 and 50 becomes 0. Only a real change raises
                // ScrollPositionChangedEvent and marks layout dirty.
                value.X = Math.Min(0, Math.Max(value.X, this.minScrollOffset.X));
                value.Y = Math.Min(0, Math.Max(value.Y, this.minScrollOffset.Y));
                if (value != this.scrollOffset)
                {
                    this.scrollOffset = value;
                    OnScrollPositionChanged(EventArgs.Empty);
                    SetDirty(true, true);
                }
            }
        }

        public Element Content
        {
            get
            {
                if (Children.Count > 0)
                {
                    return Children[0];
                }
                return null;
            }
            set
            {
                // Clears every child first, so the element holds at most one child; null leaves it
                // empty.
                Children.Clear();
                if (value != null)
                {
                    Children.Add(value);
                }
            }
        }

        public void ScrollIntoView(Element element)
        {
            // Bounds are taken relative to this element before scrolling; a null element is
            // ignored.
            if (element != null)
            {
                Rectangle bounds = element.GetBounds(this);
                this.ScrollRectIntoView(bounds);
            }
        }

        public void ScrollRectIntoView(Rectangle rect)
        {
            Element content = this.Content;
            // A non-empty scroll origin of the content shrinks the visible area to the part beyond
            // that origin.
            Point scrollOrigin = (content != null) ? content.GetScrollOrigin() : Point.Empty;
            Rectangle contentBounds = ContentBounds;
            if (scrollOrigin != Point.Empty)
            {
                contentBounds = new Rectangle(scrollOrigin.X, scrollOrigin.Y, contentBounds.Width - scrollOrigin.X, contentBounds.Height - scrollOrigin.Y);
            }
            Point empty = Point.Empty;
            // Shift up so the bottom fits, then, if the top is hidden, shift so the top shows; the
            // top wins for rectangles taller than the area. Example: area 0..300 and a 40-high
            // rect at 350 give a shift of -90.
            if (rect.Bottom > contentBounds.Bottom)
            {
                empty.Y = contentBounds.Bottom - rect.Bottom;
            }
            if ((rect.Top + empty.Y) < contentBounds.Top)
            {
                empty.Y = contentBounds.Top - rect.Top;
            }
            if (!RightToLeft)
            {
                if (rect.Right > contentBounds.Right)
                {
                    empty.X = contentBounds.Right - rect.Right;
                }
                if ((rect.Left + empty.X) < contentBounds.Left)
                {
                    empty.X = contentBounds.Left - rect.Left;
                }
            }
            else
            {
                // In right-to-left the signs reverse because horizontal offsets count from the
                // right edge.
                if (rect.Left < contentBounds.Left)
                {
                    empty.X = rect.Left - contentBounds.Left;
                }
                if ((rect.Right - empty.X) > contentBounds.Right)
                {
                    empty.X = rect.Right - contentBounds.Right;
                }
            }
            if (empty != Point.Empty)
            {
                // The shift is added to the current offset and goes through the clamping setter,
                // so it can stop short at the limits.
                empty.Offset(this.ScrollOffset);
                this.ScrollOffset = empty;
            }
        }

        public bool SmoothScrolling
        {
            get
            {
                // Looks for an ancestor ScrollBarPanel; without one the getter returns false and
                // the setter does nothing. The getter reads the vertical bar, the setter sets both
                // bars.
                ScrollBarPanel parentOfType = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
                if (parentOfType == null)
                {
                    return false;
                }
                return parentOfType.ScrollBarVertical.SmoothScrolling;
            }
            set
            {
                ScrollBarPanel parentOfType = (ScrollBarPanel)GetParentOfType(typeof(ScrollBarPanel));
                if (parentOfType != null)
                {
                    parentOfType.ScrollBarVertical.SmoothScrolling = parentOfType.ScrollBarHorizontal.SmoothScrolling = value;
                }
            }
        }

        public event EventHandler ScrollPositionChangedEvent;

        protected void OnScrollPositionChanged(EventArgs e)
        {
            // Raised only when there are subscribers.
            if (this.ScrollPositionChangedEvent != null)
            {
                this.ScrollPositionChangedEvent(this, e);
            }
        }
    }
    private class CaptionRow2 : RowPanel
    {
        // Fields
        private AppButtonDropDown owner;

        public CaptionRow2(AppButtonDropDown owner)
        {

            HitTestable = true;
            this.owner = owner;
        }

        private RibbonControl2 Ribbon
        {
            get
            {
                // The owner's style host; Form casts its WindowHost to RibbonForm.
                return this.owner.StyleSettings.Host;
            }
        }

        private RibbonForm Form
        {
            get
            {
                return (RibbonForm)this.Ribbon.WindowHost;
            }
        }

        public override void RenderContent(Graphics g, Rectangle bounds)
        {
            // Draws the host form's title over the base content, only when the form exists, the
            // title is non-empty and the ribbon's host frame is active.
            base.RenderContent(g, bounds);
            if (this.Form == null)
            {
                return;
            }
            RibbonControl2 ribbon = this.Ribbon;
            string text = this.Form.CaptionText.Title;
            if (text.Length == 0 || !ribbon.IsHostFrameActive)
            {
                return;
            }
            RibbonForm form = this.Form;
            HorizontalAlignment horizontalAlignment = ribbon.CaptionAlignment;
            bool rightToLeft = ribbon.IsRtl;
            // Left and right alignment swap in right-to-left.
            if (rightToLeft)
            {
                if (horizontalAlignment == HorizontalAlignment.Left)
                {
                    horizontalAlignment = HorizontalAlignment.Right;
                }
                else if (horizontalAlignment == HorizontalAlignment.Right)
                {
                    horizontalAlignment = HorizontalAlignment.Left;
                }
            }
            RibbonThemeStyle renderStyle = ribbon.RibbonStyle;
            int d = ribbon.LogicalToDeviceUnits(renderStyle.ConstSet[StyleConst.FormTextOffsetX]);
            // d is the device-unit horizontal text offset and num is half of it rounded up: with d
            // 7 and num 4, centered text is inset 4 on each side, while left text starts 7 in and
            // right text 4 in, both 11 narrower.
            int num = (d + 1) / 2;
            switch (horizontalAlignment)
            {
                case HorizontalAlignment.Center:
                    {
                        bounds.X += num;
                        bounds.Width -= num + num;
                        break;
                    }
                case HorizontalAlignment.Left:
                    {
                        bounds.X += d;
                        bounds.Width -= d + num;
                        break;
                    }
                case HorizontalAlignment.Right:
                    {
                        bounds.X += num;
                        bounds.Width -= d + num;
                        break;
                    }
            }
            // Nothing is drawn when less than 20 logical units of width remain.
            if (bounds.Width < ribbon.LogicalToDeviceUnits(20))
            {
                return;
            }
            Font captionFont = form.EffectiveCaptionFont;
            // The color follows whether the form window is active; text stays on one line and is
            // cut with an ellipsis.
            Color color = renderStyle.ColorSet[form.IsWindowActive ? StyleColor.FormActiveCaptionText : StyleColor.FormInactiveCaptionText];
            TextFormatFlags textFormatFlags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis;
            // The vertical offset moves the text down and shortens the box by the same amount.
            int num2 = ribbon.LogicalToDeviceUnits(renderStyle.ConstSet[StyleConst.FormTextOffsetY]);
            bounds.Height -= num2;
            bounds.Y += num2;
            if (horizontalAlignment == HorizontalAlignment.Center)
            {
                textFormatFlags |= TextFormatFlags.HorizontalCenter;
            }
            else if (horizontalAlignment == HorizontalAlignment.Right)
            {
                textFormatFlags |= TextFormatFlags.Right;
            }
            if (rightToLeft)
            {
                textFormatFlags |= TextFormatFlags.RightToLeft;
            }
            TextRenderer.DrawText(g, text, captionFont, bounds, color, textFormatFlags);
        }
    }
    private class LeftSidePanel : DockPanel
    {
        /// <summary>
        /// Logical spacer height, kept so each DPI change rescales from it rather than from an
        /// already scaled height.
        /// </summary>
        private int bottomSpacerHeight = -1;
        private readonly RowPanel bottomSpacer;
        private C1.Framework.ColumnPanel leftItems;
        private C1.Framework.ColumnPanel leftExtraItems;
        private AppButtonElement appButton;
        private ImageElement appIcon;
        public LeftSidePanel(int spacerHeight)
        {
            // The app button docks at the top, the main item list fills the middle, and the spacer
            // and extra items dock at the bottom; the icon is a child of the app button whose
            // image is set by ApplyStyles.
            bottomSpacerHeight = spacerHeight;
            this.LeftItems = new LabeledColumnPanel("Left Pane");
            this.LeftExtraItems = new LabeledColumnPanel("Left Bottom Pane");
            this.AppButton = new AppButtonElement();
            this.AppIcon = new ImageElement();
            this.AppButton.Children.Add(this.AppIcon);
            this.bottomSpacer = new RowPanel();
            this.bottomSpacer.Height = bottomSpacerHeight;
            AddChild(this.AppButton, DockStyle.Top);
            AddChild(this.LeftItems, DockStyle.Fill);
            AddChild(this.bottomSpacer, DockStyle.Bottom);
            AddChild(this.LeftExtraItems, DockStyle.Bottom);
        }

        public ColumnPanel LeftItems
        {
            get
            {
                return this.leftItems;
            }
            private set
            {
                this.leftItems = value;
            }
        }

        public ColumnPanel LeftExtraItems
        {
            get
            {
                return this.leftExtraItems;
            }
            private set
            {
                this.leftExtraItems = value;
            }
        }

        public AppButtonElement AppButton
        {
            get
            {
                return this.appButton;
            }
            private set
            {
                this.appButton = value;
            }
        }

        public ImageElement AppIcon
        {
            get
            {
                return this.appIcon;
            }
            private set
            {
                this.appIcon = value;
            }
        }
        protected override void RescaleConstantsForDpi(int devDpi, int dpi)
        {
            base.RescaleConstantsForDpi(devDpi, dpi);
            // Rescaled from the stored logical height.
            this.bottomSpacer.Height = ScaleToDeviceDPI(bottomSpacerHeight);
        }
        public int GetContentHeight()
        {
            // Sums the extra items' height, the app button's height and each main-list child's
            // height; the spacer and the main list's own height are not counted. Example: 40 + 50
            // + three 30-high rows gives 180.
            int num = this.LeftExtraItems.Height + this.AppButton.Height;
            foreach (Element row in this.LeftItems.Children)
            {
                num += row.Height;
            }
            return num;
        }
    }
    private class AppButtonElement : ButtonElement, ISelectableItem, IAccessibleElement2
    {
        // Fields
        private bool isSelected;
        /// <summary>
        /// Created on first request by AccObject and reused afterwards.
        /// </summary>
        private ElementAccessibleObject2 accessibleObject;

        // Events
        public event EventHandler ItemSelected;

        // Methods
        private void RaiseItemSelected()
        {
            if (this.ItemSelected != null)
            {
                this.ItemSelected(this, EventArgs.Empty);
            }
        }
        /// <summary>
        /// Tells if element is selected.
        /// </summary>
        bool ISelectableItem.IsSelected
        {
            get { return isSelected; }
            set
            {
                // Only a real change raises ItemSelected and repaints; UpdateStyle reads this flag
                // to choose the pressed brush.
                if (isSelected != value)
                {
                    isSelected = value;
                    RaiseItemSelected();

                    Invalidate();
                }
            }
        }

        /// <summary>
        /// Reports that it cannot be selected or focused through ISelectableItem, even though
        /// IsSelected can still be set.
        /// </summary>
        bool ISelectableItem.CanSelect { get { return false; } }

        bool ISelectableItem.IsFocusable2 { get { return false; } }

        void ISelectableItem.Reset() { }

        // Element properties
        Element IAccessibleElement2.Element { get { return this; } }
        AccessibleObject IAccessibleElement2.AccessibilityObject { get { return AccObject; } }
        AccessibleRole IAccessibleElement2.AccessibilityRole { get { return AccRole; } }
        string IAccessibleElement2.Name { get { return AccName; } }
        string IAccessibleElement2.Value { get { return AccValue; } set { AccValue = value; } }
        AccessibleStates IAccessibleElement2.AccessibilityStates { get { return AccState; } }
        ArrayList IAccessibleElement2.AccessibleChildren { get { return AccChildren; } }
        string IAccessibleElement2.KeyboardShortcut { get { return AccDefaultAction; } }

        // Element methods
        void IAccessibleElement2.DoDefaultAction() { DoAccDefaultAction(); }
        void IAccessibleElement2.SetFocusToElement()
        {
            // Focus is taken only when enabled and focusable.
            if (IsEnabled && IsFocusable)
                Focus();
        }

        #region Support for accessibility
        /// <summary>
        /// Gets the element's accessible object.
        /// </summary>
        protected virtual AccessibleObject AccObject
        {
            get
            {
                if (null == accessibleObject)
                    accessibleObject = new ElementAccessibleObject2(this);
                return accessibleObject;
            }
        }

        /// <summary>
        /// Gets the RibbonItem accessibility role, 
        /// </summary>
        protected virtual AccessibleRole AccRole { get { return AccessibleRole.PushButton; } }

        /// <summary>
        /// Gets the RibbonItem accessibility name, 
        /// </summary>
        protected virtual string AccName { get { return (Text != null && Text.Length > 0) ? DisplayHelpers.RemoveAccelerators(Text) : "Application Button"; } }

        /// <summary>
        /// Gets or sets the RibbonItem accessibility value, 
        /// </summary>
        protected virtual string AccValue { get { return string.Empty; } set { } }

        /// <summary>
        /// Gets the RibbonItem accessibility state,
        /// </summary>
        protected virtual AccessibleStates AccState
        {
            get
            {
                AccessibleStates states = AccessibleStates.None;
                // Unavailable when disabled; hot tracking is reported only for an enabled element.
                if (!IsEnabled)
                    states |= AccessibleStates.Unavailable;
                else if (this.IsHot)
                    states |= AccessibleStates.HotTracked;
                return states;
            }
        }

        /// <summary>
        /// Gets the RibbonItem child accessible objects, 
        /// The default behavior is no child accessible objects, 
        /// </summary>
        protected virtual ArrayList AccChildren { get { return null; } }

        /// <summary>
        /// Gets the RibbonItem accessibility default action description, 
        /// The default action description is press.
        /// </summary>
        protected virtual string AccDefaultAction { get { return "Press"; } }

        /// <summary>
        /// Executes the RibbonItem accessibility default action,
        /// Performs a press default action.
        /// </summary>
        protected virtual void DoAccDefaultAction()
        {
            // Clicks only when enabled, matching the Unavailable state.
            if (IsEnabled)
                OnClick();
        }
        #endregion
    }
}
