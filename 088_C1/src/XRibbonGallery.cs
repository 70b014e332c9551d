/*
 * Builds the drop-down panes for ribbon galleries and stack-style drop-downs, plus the element
 * that resizes a gallery drop-down by mouse drag. The gallery pane stacks a filter row, a
 * vertically scrolling item area, an optional column of extra items and a resize grip row. The
 * stack pane puts its items in a scrolling stack with previous/next buttons and a resize grip. The
 * gallery and stack panes list their items through GetItemList, assign styles in ApplyStyles, and
 * fill in the state-dependent parts of named styles in UpdateStyle, which returns false for names
 * it does not handle. The gallery grip records sizes on left mouse down, then reads the pane's
 * GripOnTop, MinGripWidth and MinGripHeight on each move, until mouse up or lost capture.
 */
#region UsingDirectives

using System;
using System.Drawing;
using System.Drawing.Design;
using System.Collections;
using System.ComponentModel.Design;
using System.Resources;
using System.Windows.Forms;

using C1.Framework;
using C1.Win.Ribbon;

#endregion

/// <summary>
/// Gallery drop-down content. Child order depends on GripOnTop. A pending scroll request is handled
/// in Layout, and the focus step it sets up runs in the next Render.
/// </summary>
class GalleryDropDownPane : XRibbonDropDownPane
{
    /// <summary>
    /// The two arrow glyph elements sit inside the vertical scroll bar's line buttons. UpdateStyle
    /// compares the element against _elemUpArrow to choose the up or down glyph.
    /// </summary>
    private ValueElement _elemUpArrow;				//上箭头
    private ValueElement _elemDownArrow;				//下箭头
    private GalleryGripPanel _panelResizer;
    /// <summary>
    /// Chooses the child order, the gripper glyph in UpdateStyle and the resize cursor in
    /// ApplyStyles.
    /// </summary>
    private bool _topGrip;								//是否使用上控制托柄
    /// <summary>
    /// Set in Layout when a pending scroll is handled, then cleared in Render once the gallery has
    /// a gallery panel.
    /// </summary>
    private bool _setFocus;
    private readonly GalleryFilterDropDown _itemStyler;
    /// <summary>
    /// Lower bounds that GalleryGripPanel applies to the host view's height and width while
    /// dragging. They are only stored here.
    /// </summary>
    private int _minGripHeight;
    private int _minGripWidth;
    private readonly ScrollBarPanel _scrollPanel;
    private readonly RowPanel _groupExtra;
    private readonly RowPanel _ssTopPanel;
    private readonly ColumnPanel _ssMainPanel;
    private readonly RowPanel _panelResize;					//控制托柄面板
    private readonly XRibbonGallery _xGallery;
    private readonly RowPanel _topPanel;
    /// <summary>
    /// Opaque counter exposed through LongState. Nothing in this class reads it.
    /// </summary>
    private long _version;
    /// <summary>
    /// Set from outside and consumed by the next Layout call.
    /// </summary>
    private bool _pendingScroll;

    /// <summary>
    /// Children are added top to bottom in the same order GripOnTop uses for false, which matches
    /// the initial false value of _topGrip.
    /// </summary>
    internal GalleryDropDownPane(XRibbonGallery xGallery)
        : base(xGallery)
    {
        _xGallery = xGallery;
        _topPanel = new RowPanel();

        _itemStyler = new GalleryFilterDropDown(xGallery.RibbonItem);
        _topPanel.Children.Add(_itemStyler);

        _scrollPanel = new ScrollBarPanel();

        _elemUpArrow = new ValueElement();
        _elemDownArrow = new ValueElement();

        _groupExtra = new RowPanel();
        _ssTopPanel = new RowPanel();
        _ssMainPanel = new ColumnPanel();
        _panelResize = new RowPanel();
        _panelResizer = new GalleryGripPanel(this);
        _panelResize.Children.Add(_panelResizer);

        Children.Add(_topPanel);
        Children.Add(_ssTopPanel);
        Children.Add(_scrollPanel);
        Children.Add(_groupExtra);
        Children.Add(_ssMainPanel);
        Children.Add(_panelResize);

        // Putting the arrows inside the line buttons lets the "ScrollArrow" style read
        // element.Parent to colour the arrow by its button's pressed or hot state.
        ScrollBarElement sb = _scrollPanel.ScrollBarVertical;
        sb.LineUpButton.Children.Add(_elemUpArrow);
        sb.LineDownButton.Children.Add(_elemDownArrow);
    }

    internal GalleryFilterDropDown ItemStyler
    {
        get { return _itemStyler; }
    }

    internal int MinGripHeight
    {
        get { return _minGripHeight; }
        set { _minGripHeight = value; }
    }

    internal int MinGripWidth
    {
        get { return _minGripWidth; }
        set { _minGripWidth = value; }
    }

    /// <summary>
    /// The list belongs to the owning gallery and is not one of this pane's children.
    /// </summary>
    internal ElementList GalleryItems
    {
        get { return _xGallery.IsDisplayed; }
    } //gallery
    internal ElementList ExtraItems
    {
        get { return _ssMainPanel.Children; }	//stack
    }

    internal ScrollBarPanel ScrollPanel
    {
        get { return _scrollPanel; }					//gallery 
    }

    internal ScrollablePanel ScrollContent
    {
        get { return _scrollPanel.ScrollablePanel; }	//gallery
    }

    internal RowPanel BottomSeparator
    {
        get { return _groupExtra; }
    }

    internal RowPanel TopSeparator
    {
        get { return _ssTopPanel; }			// pane
    }

    internal ColumnPanel ItemColumn
    {
        get { return _ssMainPanel; }		// group
    }

    internal RowPanel GripPanel
    {
        get { return _panelResize; }		// pane
    }

    internal XRibbonGallery Gallery
    {
        get { return _xGallery; }
    }

    internal RowPanel TopPanel
    {
        get { return _topPanel; }
    }

    internal long LongState
    {
        get { return _version; }
        set { _version = value; }
    }

    /// <summary>
    /// Changing the value clears and rebuilds the child list. True moves the grip row to the top,
    /// false puts it last. Assigning the current value does nothing.
    /// </summary>
    internal bool GripOnTop
    {
        get { return _topGrip; }
        set
        {
            if (_topGrip != value)
            {
                Children.Clear();

                _topGrip = value;
                if (value == true)
                {
                    Children.Add(_panelResize);
                    Children.Add(_topPanel);
                    Children.Add(_ssTopPanel);
                    Children.Add(_scrollPanel);
                    Children.Add(_groupExtra);
                    Children.Add(_ssMainPanel);
                }
                else
                {
                    Children.Add(_topPanel);
                    Children.Add(_ssTopPanel);
                    Children.Add(_scrollPanel);
                    Children.Add(_groupExtra);
                    Children.Add(_ssMainPanel);
                    Children.Add(_panelResize);
                }

                // Called after the child order changes.
                NotifyPaneChange();
            }
        }
    }

    internal bool PendingScroll
    {
        get { return _pendingScroll; }
        set { _pendingScroll = value; }
    }

    internal void RefreshStyle()
    {
        _itemStyler.NotifyOpened();
    }

    /// <summary>
    /// Puts the gallery's displayed items first, then only the visible extra items, which the
    /// helper collects from the extra-items column.
    /// </summary>
    internal override System.Collections.ArrayList GetChildren()
    {
        System.Collections.ArrayList list = new ArrayList();

        list.AddRange(_xGallery.IsDisplayed);
        RibbonHelpers.CollectVisibleElements(list, GetItemList(ItemListType.ExtraItems));

        return list;
    }

    /// <summary>
    /// Only Items and ExtraItems are supported. Any other list type returns null.
    /// </summary>
    internal override ElementList GetItemList(
        ItemListType type)
    {
        switch (type)
        {
            case ItemListType.Items:
                return GalleryItems;

            case ItemListType.ExtraItems:
                return ExtraItems;

            default:
                return null;
        }
    }

    /// <summary>
    /// The style's owner must be an XStyleSet, because the cast throws otherwise. A recognised
    /// style name returns true even when a disabled element leaves the style unchanged.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle style, Element element)
    {
        XStyleSet xSet = (XStyleSet)style.Owner;
        RibbonThemeStyle xClasses = xSet.RibbonStyle;

        string msg = style.Name;
        switch (msg)
        {
            case "ScrollArrow":
                {
                    // A disabled arrow keeps its base style, with no glyph assigned here.
                    if (element.IsEnabled == false) break;

                    StyleGlyph glyph;
                    if (element == _elemUpArrow)
                        glyph = StyleGlyph.ScrollArrowUp;
                    else
                        glyph = StyleGlyph.ScrollArrowDown;

                    // Pressed is checked before hot, so an arrow whose button is both pressed and
                    // hot gets the pressed colour.
                    Color color = xClasses.ColorSet[StyleColor.ScrollBarArrow];
                    if (element.Parent.IsPressed)
                        color = xClasses.ColorSet[StyleColor.ScrollBarArrowPressed];
                    else if (element.Parent.IsHot)
                        color = xClasses.ColorSet[StyleColor.ScrollBarArrowHot];

                    style.BackImage = xClasses.GlyphSet.GetColored(glyph, color,
                                                                style.RightToLeft);
                    break;
                }

            case "ScrollBarButtonUp":
            case "ScrollBarButtonDown":
                {
                    if (element.IsEnabled == false) break;

                    // The one-unit border is converted to device units, so it scales with the
                    // ribbon's DPI.
                    style.Border =
                        ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);

                    StyleColor color;
                    // Pressed wins over hot, and hot wins over normal. Each state sets a matching
                    // pair of border colour and background brush.
                    if (element.IsPressed)
                    {
                        color = StyleColor.ScrollBarButtonPressedBorder;
                        style.BackBrushProvider =
                            xClasses.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButtonPressed);
                    }
                    else
                    {
                        if (element.IsHot)
                        {
                            color = StyleColor.ScrollBarButtonHotBorder;
                            style.BackBrushProvider =
                                xClasses.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButtonHot);
                        }
                        else
                        {
                            color = StyleColor.ScrollBarButtonBorder;
                            style.BackBrushProvider =
                                xClasses.BrushSet.GetBrushProvider(StyleBrush.ScrollBarButton);
                        }
                    }

                    style.BorderBrush = xClasses.ColorSet.GetBrush(color);

                    break;
                }

            case "ScrollBarThumb":
                {
                    if (element.IsEnabled == false) break;

                    style.Border =
                      ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);

                    StyleColor color;
                    // Same three-state choice as the line buttons, using the thumb's own colours
                    // and brushes.
                    if (element.IsPressed)
                    {
                        color = StyleColor.ScrollBarThumbPressedBorder;
                        style.BackBrushProvider =
                            xClasses.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumbPressed);
                    }
                    else
                    {
                        if (element.IsHot)
                        {
                            color = StyleColor.ScrollBarThumbHotBorder;
                            style.BackBrushProvider =
                                xClasses.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumbHot);
                        }
                        else
                        {
                            color = StyleColor.ScrollBarThumbBorder;
                            style.BackBrushProvider =
                                xClasses.BrushSet.GetBrushProvider(StyleBrush.ScrollBarThumb);
                        }
                    }

                    style.BorderBrush = xClasses.ColorSet.GetBrush(color);

                    break;
                }

            case "ScrollBarPage":
                {
                    // The track brush is applied only while the thumb is enabled. Otherwise the
                    // page areas keep the base style.
                    if (_scrollPanel.ScrollBarVertical.Thumb.IsEnabled == true)
                        style.BackBrushProvider =
                            xClasses.BrushSet.GetBrushProvider(StyleBrush.ScrollBarTrack);

                    break;
                }

            case "GripHandle":
                {
                    // The gripper glyph follows the grip position, so a top grip and a bottom grip
                    // draw different glyphs.
                    style.BackImage = xClasses.GlyphSet.GetColored(
                        _topGrip ? StyleGlyph.GalleryTopGripper : StyleGlyph.GalleryBottomGripper,
                        xClasses.ColorSet[StyleColor.GalleryResizeGripper],
                        style.RightToLeft);

                    break;
                }

            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Assigns the scroll bar's styles, restyles the gallery items, then shows or hides the filter
    /// row, the extra-items column and the grip row depending on the gallery's state.
    /// </summary>
    internal override void ApplyStyles(XStyleSet xSet)
    {
        RibbonThemeStyle glyphs = xSet.RibbonStyle;

        this.Style = xSet[XDropDownStyles.Panel];
        _scrollPanel.Style = xSet[XDropDownStyles.Panel];

        ScrollBarElement bar = _scrollPanel.ScrollBarVertical;
        // The thumb length scales with how much of the content is visible.
        bar.ProportionalThumb = true;

        bar.Style = xSet[XDropDownStyles.ScrollBar];

        _elemUpArrow.Style = xSet[XDropDownStyles.ScrollArrow];
        _elemDownArrow.Style = xSet[XDropDownStyles.ScrollArrow];

        bar.LineUpButton.Style = xSet[XDropDownStyles.ScrollBarButtonUp];
        bar.LineDownButton.Style = xSet[XDropDownStyles.ScrollBarButtonDown];

        bar.PageUpButton.Style = xSet[XDropDownStyles.ScrollBarPage];
        bar.PageDownButton.Style = xSet[XDropDownStyles.ScrollBarPage];

        bar.Thumb.Style = xSet[XDropDownStyles.ScrollBarThumb];
        // The thumb is drawn only by its style brushes, with no image.
        bar.Thumb.Image = null;

        foreach (Element element in GalleryItems)
        {
            XRibbonElement rbElem = element as XRibbonElement;
            if (rbElem != null)
                rbElem.ApplyStyleRecursive(xSet);

        }

        // The filter row and the top separator appear only when the gallery filters by group.
        if (_xGallery.FiltersByGroup == true)
        {
            _topPanel.Visible = true;
            _topPanel.Style = xSet[XDropDownStyles.Panel];

            _itemStyler.ApplyStyleRecursive(xSet);

            TopSeparator.Style = xSet[XDropDownStyles.PanelSeparator];
            TopSeparator.Height =
                ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(3);
            TopSeparator.Visible = true;
        }
        else
        {
            _topPanel.Visible = false;
            TopSeparator.Visible = false;
        }

        // With no extra items, the column and its separator are hidden and left unstyled.
        if (_ssMainPanel.HasChildren == false)
        {
            _ssMainPanel.Visible = false;
            BottomSeparator.Visible = false;
        }
        else
        {
            _ssMainPanel.Style = xSet[XDropDownStyles.Panel];
            _ssMainPanel.Visible = true;

            BottomSeparator.Style = xSet[XDropDownStyles.PanelSeparator];
            BottomSeparator.Height =
                ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(3);
            BottomSeparator.Visible = true;

            foreach (Element element in ExtraItems)
            {
                XRibbonElement rbElem = element as XRibbonElement;
                if (rbElem != null)
                    rbElem.ApplyStyleRecursive(xSet);
            }
        }

        // The grip row appears only when the gallery's IsHeld is true.
        if (_xGallery.IsHeld == false)
        {
            _panelResize.Visible = false;
        }
        else
        {

            // The grip handle gets a copy of the set's GripHandle style, and the cursor below is
            // assigned on that copy.
            _panelResizer.Style = xSet[XGalleryStyles.GripHandle].Clone();
            Size gripSize;
            // The cursor matches the corner being dragged. A top grip in left-to-right layout
            // drags the top-right corner (NESW), and a bottom grip drags the bottom-right corner
            // (NWSE). Right-to-left swaps the two.
            if (_topGrip)
            {

                _panelResize.Style = xSet[XGalleryStyles.TopGripPanel];
                _panelResizer.Style.Cursor =
                     this.RightToLeft ? Cursors.SizeNWSE : Cursors.SizeNESW;

                gripSize = glyphs.GlyphSet.GetSize(StyleGlyph.GalleryTopGripper);
            }
            else
            {
                _panelResize.Style = xSet[XGalleryStyles.GripPanel];
                _panelResizer.Style.Cursor =
                     this.RightToLeft ? Cursors.SizeNESW : Cursors.SizeNWSE;

                gripSize = glyphs.GlyphSet.GetSize(StyleGlyph.GalleryBottomGripper);
            }

            // The handle is the gripper glyph's size, enlarged by the handle style's Inflate.
            _panelResizer.Size = _panelResizer.Style.Inflate(gripSize);
            _panelResize.Height = -1; // auto
            _panelResize.Visible = true;
        }
    }

    /// <summary>
    /// After the base layout, a pending scroll is consumed once. It scrolls the gallery's UserData
    /// element into view, if there is one, and sets up the focus attempt in Render. The arrow
    /// glyphs are then sized to match their line buttons.
    /// </summary>
    public override void Layout(Graphics g)
    {
        base.Layout(g);

        if (_pendingScroll)
        {
            _setFocus = true;
            _pendingScroll = false;
            // UserData is cast to Element, so it must hold an Element or be null.
            if (_xGallery.UserData != null)
                this.ScrollContent.ScrollIntoView((Element)_xGallery.UserData);
        }

        ScrollBarElement bar = _scrollPanel.ScrollBarVertical;
        _elemUpArrow.Size = bar.LineUpButton.Size;
        _elemDownArrow.Size = bar.LineDownButton.Size;
    }

    /// <summary>
    /// Focus is moved after painting, not during layout. The request stays armed across renders
    /// until the gallery has a gallery panel.
    /// </summary>
    public override void Render(Graphics g, Rectangle clipBounds)
    {
        base.Render(g, clipBounds);

        if (_setFocus == true && _xGallery.HasGalleryPanel == true)
        {
            _setFocus = false;

            // try setting focus.

            Object item = _xGallery.FocusedObject;
            // FocusItem is tried first. Only when it returns false is the object treated as a
            // WinForms Control and focused directly.
            if (item != null && _xGallery.ItemsPanel.FocusItem(item) == false)
            {
                // as fallback try to handle native winform controls.
                Control c = item as Control;
                if (c != null)
                    c.Focus();
            }
        }
    }
}

/// <summary>
/// Resize handle of the gallery pane. A left-button drag changes the drop-down form, the host view,
/// the scroll panel and its content by the same mouse delta.
/// </summary>
class GalleryGripPanel : RowPanel
{
    private GalleryDropDownPane _owner;
    /// <summary>
    /// Screen point of the mouse down. Every later move is measured from it.
    /// </summary>
    private Point _ptDragBase;
    /// <summary>
    /// Snapshot taken at mouse down. Each move applies its delta to these base values, not to the
    /// current sizes, so rounding does not build up.
    /// </summary>
    private int _ptTopBase;
    private int _ptLeftBase;
    private int _heightBase;
    private int _widthBase;
    private int _heightControl;
    private int _widthControl;
    private int _heightScrollPanel;
    private int _widthScrollPanel;
    private int _innerWidthGallery;
    private int _innerHeightGallery;
    /// <summary>
    /// True from a handled left mouse down until the left button is released.
    /// </summary>
    private bool _grip;

    internal GalleryGripPanel(GalleryDropDownPane owner)
    {
        _owner = owner;
        this.HitTestable = true;
    }

    /// <summary>
    /// A drag starts only for the left button, and only when the drop-down form exists and the host
    /// control is an XView.
    /// </summary>
    public override void OnMouseDown(MouseEventArgs e)
    {

        base.OnMouseDown(e);

        if (e.Button == MouseButtons.Left)
        {
            RibbonDropDownForm dd = _owner.OwnerDropDown.DropDownForm;
            XView view = _owner.HostControl as XView;

            if (dd != null && view != null)
            {
                // The form's region is cleared for the drag, and OnMouseUp rebuilds it with
                // UpdateRegion.
                dd.Region = null;

                // Screen coordinates are used because a top grip moves the form itself, which
                // would shift any point measured in the view.
                _ptDragBase = view.PointToScreen(e.Location);
                _ptTopBase = dd.Top;
                _ptLeftBase = dd.Left;

                _heightBase = dd.Height;
                _widthBase = dd.Width;

                _heightControl = view.Height;
                _widthControl = view.Width;

                _heightScrollPanel = _owner.ScrollPanel.Height;
                _widthScrollPanel = _owner.ScrollPanel.Width;
                _innerWidthGallery = _owner.ScrollPanel.ContentElement.Width;
                _innerHeightGallery = _owner.ScrollPanel.ContentElement.Height;

                // Stays set until OnMouseUp.
                dd.IsRepositioning = true;
                _grip = true;
            }
        }

    }

    public override void OnMouseUp(MouseEventArgs e)
    {
        base.OnMouseUp(e);

        if (e.Button == MouseButtons.Left)
        {
            RibbonDropDownForm dd = _owner.OwnerDropDown.DropDownForm;

            if (dd != null)
            {
                dd.IsRepositioning = false;

                // update display.
                dd.UpdateRegion();
            }

            _grip = false;
        }
    }

    /// <summary>
    /// Lost capture is handled as a mouse up. The drag therefore ends only when the event reports
    /// the left button.
    /// </summary>
    public override void OnMouseLostCapture(MouseEventArgs e)
    {
        this.OnMouseUp(e);
    }

    /// <summary>
    /// Turns the mouse delta into new bounds. For a top grip, moving up grows the form and moves
    /// its top. For a bottom grip, moving down grows it. Width always follows x.
    /// </summary>
    public override void OnMouseMove(MouseEventArgs e)
    {
        base.OnMouseMove(e);

        if (_grip == true)
        {
            RibbonDropDownForm dd = _owner.OwnerDropDown.DropDownForm;
            XView view = _owner.HostControl as XView;

            if (dd != null && view != null)
            {
                bool rtl = _owner.OwnerDropDown.IsRightToLeft;

                Point pt = view.PointToScreen(e.Location);
                int x = pt.X - _ptDragBase.X;
                int y = pt.Y - _ptDragBase.Y;

                // In right-to-left layout the grip is on the left, so dragging left (negative x)
                // widens the drop-down.
                if (rtl == true) x = -x;

                // Width clamp example: with a view width of 300, MinGripWidth 200 and x = -150,
                // 300 - 150 = 150 is below 200, so x becomes -100 and the width becomes exactly
                // 200.
                if (_widthControl + x < _owner.MinGripWidth)
                    x = _owner.MinGripWidth - _widthControl;

                if (_owner.GripOnTop == true)
                {
                    // Height clamp for a top grip: with a view height of 400, MinGripHeight 150
                    // and y = 300, 400 - 300 = 100 is below 150, so y becomes 250 and the height
                    // becomes 150.
                    if (_heightControl - y < _owner.MinGripHeight)
                        y = _heightControl - _owner.MinGripHeight;

                    if (rtl == false)
                    {
                        // X is left out of BoundsSpecified, so the 0 passed for the left edge is
                        // ignored and only the top edge moves.
                        dd.SetBounds(
                            0, _ptTopBase + y,
                            _widthBase + x, _heightBase - y,
                            BoundsSpecified.Y | BoundsSpecified.Width | BoundsSpecified.Height);
                    }
                    else
                    {
                        // In right-to-left layout the left edge also moves by -x, which keeps the
                        // right edge in place while the width changes.
                        dd.SetBounds(
                            _ptLeftBase - x, _ptTopBase + y,
                            _widthBase + x, _heightBase - y,
                            BoundsSpecified.All);
                    }

                    view.Size = new
                          Size(_widthControl + x, _heightControl - y);
                    _owner.ScrollPanel.Height = _heightScrollPanel - y;
                }
                else
                {
                    // Height clamp for a bottom grip: with a view height of 400, MinGripHeight 150
                    // and y = -300, the height would be 100, so y becomes -250 and the height
                    // becomes 150.
                    if (_heightControl + y < _owner.MinGripHeight)
                        y = _owner.MinGripHeight - _heightControl;

                    if (rtl == true)
                    {
                        // Moving the left edge keeps the right edge fixed while the drop-down
                        // widens to the left.
                        dd.Left = _ptLeftBase - x;
                    }

                    dd.Size = new
                          Size(_widthBase + x, _heightBase + y);
                    view.Size = new
                          Size(_widthControl + x, _heightControl + y);
                    _owner.ScrollPanel.Height = _heightScrollPanel + y;
                }

                // Width changes apply to the scroll panel and its content for both grip positions.
                _owner.ScrollPanel.Width = _widthScrollPanel + x;
                _owner.ScrollPanel.ContentElement.Width = _innerWidthGallery + x;

                // The content height follows the drag only when the gallery has a gallery panel.
                // The sign matches the grip position, as with the form height.
                if (_owner.Gallery.HasGalleryPanel == true)
                    _owner.ScrollPanel.ContentElement.Height = _innerHeightGallery + (_owner.GripOnTop ? -y : y);

                _owner.Width = -1;  // auto
            }
        }
    }
}

/// <summary>
/// Popup pane whose items are its own children.
/// </summary>
class GroupPopupPane : XRibbonDropDownPane
{
    internal GroupPopupPane(XRibbonDropDownBase owner)
        : base(owner)
    {
    }

    /// <summary>
    /// Only ItemListType.Items is supported, and it returns the pane's own children. Any other type
    /// returns null.
    /// </summary>
    internal override ElementList GetItemList(
        ItemListType type)
    {
        switch (type)
        {
            case ItemListType.Items:
                return this.Children;

            default:
                return null;
        }
    }

    internal override void ApplyStyles(XStyleSet xSet)
    {
        this.Style = xSet[XRibbonStyles.GroupPopup];

        // Only the first child is styled, and only when it is an XRibbonGroup.
        XRibbonGroup group = this.Children[0] as XRibbonGroup;
        if (group != null)
            group.ApplyStyle(xSet);
    }
}

/// <summary>
/// Stack-style drop-down content: a scrolling stack of items plus a resize grip placed either below
/// or above it.
/// </summary>
class StackDropDownPane : XRibbonDropDownPane
{
    private RowPanel _upArrow;
    private RowPanel _downArrow;
    private RowPanel _panelResizer;
    /// <summary>
    /// True places the grip row above the stack. Set through ComboGripOnTop.
    /// </summary>
    private bool hasReverseOrder;
    /// <summary>
    /// Minimum sizes stored through StackMinHeight and StackMinWidth. Nothing in this class reads
    /// them.
    /// </summary>
    private int guarenteedH;
    private int guarenteedW;
    private readonly ScrollStackPanel _scrollableStackPanel;
    private readonly ColumnPanel _stackMainPanel;
    private readonly DropDownResizeGrip _panelResize;
    /// <summary>
    /// Opaque counter exposed through ItemsVersion. Nothing in this class reads it.
    /// </summary>
    private long _version;

    internal StackDropDownPane(XRibbonDropDownBase owner)
        : base(owner)
    {
        // スクロールボタンは常時はでないようにする
        _scrollableStackPanel = new ScrollStackPanel(owner);
        // The scroll buttons are not forced on.
        _scrollableStackPanel.ForceScrollButtons = false;
        _scrollableStackPanel.ScrollStep = 5;
        _scrollableStackPanel.ScrollDelay = 200;
        _scrollableStackPanel.ScrollInterval = 50;
        _scrollableStackPanel.ScrollDelayHover = 200;
        // Any change of the stack's scroll position runs OnStackPanelScroll.
        _scrollableStackPanel.ScrollablePanel.ScrollPositionChanged += new EventHandler(OnStackPanelScroll);

        _stackMainPanel = new ColumnPanel();
        _panelResize = new DropDownResizeGrip(this);
        _panelResizer = new RowPanel();

        _upArrow = new RowPanel();
        _downArrow = new RowPanel();

        // The default button contents are replaced by the two arrow panels, which draw the arrow
        // glyphs through the StackScrollArrowVPrev and StackScrollArrowVNext styles.
        _scrollableStackPanel.ButtonPrevious.Children.Clear();
        _scrollableStackPanel.ButtonPrevious.Children.Add(_upArrow);
        _scrollableStackPanel.ButtonNext.Children.Clear();
        _scrollableStackPanel.ButtonNext.Children.Add(_downArrow);

        Children.Add(_scrollableStackPanel);
        // The main column becomes the scrolled content, so ContentItems and GetItemList refer to
        // the items inside the scroll area.
        _scrollableStackPanel.ContentElement = _stackMainPanel;

        Children.Add(_panelResize);
        _panelResize.Children.Add(_panelResizer);
    }

    internal ElementList ContentItems
    {
        get { return ContentColumn.Children; }
    }

    internal int StackMinWidth
    {
        get { return guarenteedW; }
        set { guarenteedW = value; }
    }

    internal int StackMinHeight
    {
        get { return guarenteedH; }
        set { guarenteedH = value; }
    }

    internal ScrollStackPanel ScrollStack
    { //バーやアローを含むスタックパネル
        get { return _scrollableStackPanel; }
    }

    internal ScrollablePanel StackScrollPanel
    {
        get { return _scrollableStackPanel.ScrollablePanel; }
    }

    internal ColumnPanel ContentColumn
    {
        get { return _stackMainPanel; }
    }

    internal DropDownResizeGrip GripContainer
    {
        get { return _panelResize; }
    }

    /// <summary>
    /// Works like the gallery pane's GripOnTop. A change rebuilds the two children in the new
    /// order, and assigning the current value does nothing.
    /// </summary>
    internal bool ComboGripOnTop
    {
        get { return hasReverseOrder; }
        set
        {
            if (hasReverseOrder != value)
            {
                Children.Clear();

                hasReverseOrder = value;
                if (value == true)
                {
                    Children.Add(_panelResize);
                    Children.Add(_scrollableStackPanel);
                }
                else
                {
                    Children.Add(_scrollableStackPanel);
                    Children.Add(_panelResize);
                }

                NotifyPaneChange();
            }
        }
    }

    internal long ItemsVersion
    {
        get { return _version; }
        set { _version = value; }
    }

    /// <summary>
    /// Only ItemListType.Items is supported, and it returns the items of the content column. Any
    /// other type returns null.
    /// </summary>
    internal override ElementList GetItemList(
        ItemListType type)
    {
        switch (type)
        {
            case ItemListType.Items:
                return ContentItems;

            default:
                return null;
        }
    }

    /// <summary>
    /// Returns true for the four stack style names it handles and false for any other.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle style, Element element)
    {
        XStyleSet xSet = (XStyleSet)style.Owner;
        RibbonThemeStyle xClasses = xSet.RibbonStyle;

        string msg = style.Name;
        switch (msg)
        {
            case "StackScrollButton":
                {
                    style.Border =
                        ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(1);

                    // A hot button gets the hot border and the hot background. Otherwise only the
                    // border brush is set, and the background stays as the base style has it.
                    if (element.IsHot)
                    {
                        style.BorderBrush =
                            xClasses.ColorSet.GetBrush(StyleColor.ButtonBoxHotBorder);

                        style.BackBrushProvider =
                            xClasses.BrushSet.GetBrushProvider(StyleBrush.Hot);
                    }
                    else
                    {
                        style.BorderBrush =
                            xClasses.ColorSet.GetBrush(StyleColor.ButtonBoxBorder);
                    }

                    break;
                }

            case "StackScrollArrowVPrev":
                {
                    // The arrow colour follows the hot state of the button that contains it, not
                    // the arrow panel. Passing false means the arrow glyph is not mirrored for
                    // right-to-left layout.
                    style.BackImage = xClasses.GlyphSet.GetColored(
                        StyleGlyph.SmallArrowUp,
                        xClasses.ColorSet[_scrollableStackPanel.ButtonPrevious.IsHot ?
                        StyleColor.SmallArrowHot : StyleColor.SmallArrow],
                        false);
                    break;
                }

            case "StackScrollArrowVNext":
                {
                    style.BackImage = xClasses.GlyphSet.GetColored(
                        StyleGlyph.SmallArrowDown,
                        xClasses.ColorSet[_scrollableStackPanel.ButtonNext.IsHot ?
                        StyleColor.SmallArrowHot : StyleColor.SmallArrow],
                        false);
                    break;
                }

            case "ComboGripHandle":
                {
                    style.BackImage = xClasses.GlyphSet.GetColored(
                        StyleGlyph.PopupResizeGripper,
                        xClasses.ColorSet[StyleColor.MenuResizeGripper],
                        style.RightToLeft);

                    break;
                }

            default:
                return false;
        }

        return true;
    }

    /// <summary>
    /// Styles the container, restyles each content item, sizes the scroll buttons and arrows, then
    /// shows or hides the grip.
    /// </summary>
    internal override void ApplyStyles(XStyleSet xSet)
    {
        RibbonThemeStyle glyphs = xSet.RibbonStyle;

        this.Style = xSet[XDropDownStyles.Panel];
        _scrollableStackPanel.Style = xSet[XMenuStyles.ScrollableStack];
        _stackMainPanel.Style = xSet[XDropDownStyles.Panel];

        foreach (Element element in this.ContentItems)
        {
            XRibbonElement rbElem = element as XRibbonElement;
            if (rbElem != null)
                rbElem.ApplyStyleRecursive(xSet);
        }

        Style style = xSet[XMenuStyles.StackScrollButton];
        _scrollableStackPanel.ButtonPrevious.Style = style;
        _scrollableStackPanel.ButtonNext.Style = style;
        // The button size is a theme constant converted to device units. ScrollStackPanel.Layout
        // uses it to work out the scroll offset.
        _scrollableStackPanel.ButtonSize =
            ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(glyphs.ConstSet[StyleConst.StackScrollButtonHeight]);

        _upArrow.Style = xSet[XMenuStyles.StackScrollArrowVPrev];
        _upArrow.Size = _upArrow.Style.Inflate(glyphs.GlyphSet.GetSize(StyleGlyph.SmallArrowUp));
        _downArrow.Style = xSet[XMenuStyles.StackScrollArrowVNext];
        _downArrow.Size = _downArrow.Style.Inflate(glyphs.GlyphSet.GetSize(StyleGlyph.SmallArrowDown));

        //リサイズグリップの追加（GalleryDropDownPaneと同じ処理）
        if ((OwnerDropDown.IsHeld == false) ||
            (((XRibbonElement)OwnerDropDown).IsSizeLocked == true))
        {
            // The grip is hidden when the drop-down's IsHeld is false or its size is locked.
            _panelResize.Visible = false;
        }
        else
        {
            // The panel style follows the grip position. The height is a theme constant scaled for
            // DPI.
            _panelResize.Style = this.hasReverseOrder ?
                 xSet[XDropDownStyles.ComboGripTopPanel] :
                 xSet[XDropDownStyles.ComboGripPanel];
            _panelResize.Height =
                ((ISupportDpi)OwnerDropDown.RibbonItem).LogicalToDeviceUnits(glyphs.ConstSet[StyleConst.GripPanelHeight]);

            _panelResizer.Style = xSet[XDropDownStyles.ComboGripHandle];
            // The handle uses the raw gripper glyph size, unlike the gallery grip, which enlarges
            // it by its style.
            _panelResizer.Size = glyphs.GlyphSet.GetSize(StyleGlyph.PopupResizeGripper);

            _panelResize.Visible = true;
        }
    }

    /// <summary>
    /// Any scroll of the stack ends key-tip mode on the ribbon control, but only if that control
    /// implements IProductRegistration.
    /// </summary>
    private void OnStackPanelScroll(object sender, EventArgs e)
    {
        IProductRegistration control = OwnerDropDown.RibbonItem.RibbonControl as IProductRegistration;
        if (control != null)
        {
            control.KeyTips.ExitKeyTipMode(true, false);
        }
    }
}

/// <summary>
/// Scrollable stack used by StackDropDownPane. After each layout it can shift the scroll position
/// once for an anchor element, and it can restore the hot state of the scroll buttons.
/// </summary>
class ScrollStackPanel : ScrollableStackPanel
{
    XRibbonDropDownBase _owner;
    /// <summary>
    /// Set by SetAnchor and cleared by the next Layout that runs with an owner view.
    /// </summary>
    Element _extraOffsetHitTest = null;

    internal ScrollStackPanel(XRibbonDropDownBase owner)
    {
        _owner = owner;
    }

    internal void SetAnchor(Element element)
    {
        _extraOffsetHitTest = element;
    }

    /// <summary>
    /// The previous button's visibility and both buttons' hot state are recorded before the base
    /// layout so they can be compared with the state after it.
    /// </summary>
    public override void Layout(Graphics g)
    {
        XView ownerView = null;
        if (_owner.DropDownForm != null)
        {
            ownerView = _owner.DropDownForm.View;
        }

        bool bPrevVisible = this.ButtonPrevious.Visible;
        bool hasHotState = ButtonPrevious.IsHot || ButtonNext.IsHot;

        base.Layout(g);

        // Without a drop-down form, the anchor is kept for a later layout.
        if (_extraOffsetHitTest != null && ownerView != null)
        {
            //サイズ変更検知
            if (bPrevVisible == false && ButtonPrevious.Visible == true && ButtonNext.Visible == true)
            {
                // Example: with a panel height of 300 and a ButtonSize of 20, 260 pixels lie
                // between the buttons. An anchor 100 high fits, so ScrollPosition.Y drops by 20
                // when the buttons have just appeared.
                int extraSize = _extraOffsetHitTest.Height;
                int hitTestableSize = base.Height - this.ButtonSize * 2; //上下ボタンを除くサイズ

                if (extraSize <= hitTestableSize)
                {
                    Point scrollPosition = base.ScrollablePanel.ScrollPosition;
                    scrollPosition.Y -= this.ButtonSize;
                    base.ScrollablePanel.ScrollPosition = scrollPosition;
                }
            }
            _extraOffsetHitTest = null;
        }

        // When either button was hot before layout, the current mouse position is tested again
        // against both buttons.
        if (hasHotState != false && ownerView != null)
        {
            Point pt = ownerView.PointToClient(Control.MousePosition);
            ScrollStackPanel.SetHitTestForStackScrollButtons(ownerView, this.ButtonPrevious, pt);
            ScrollStackPanel.SetHitTestForStackScrollButtons(ownerView, this.ButtonNext, pt);
        }
    }

    /// <summary>
    /// Marks a visible button as hot and pressed when the point lies inside its bounds. It never
    /// clears either state.
    /// </summary>
    static private void SetHitTestForStackScrollButtons(XView ownerView, RepeatButtonElement button, Point pt)
    {
        if (button.Visible)
        {
            if (ownerView.GetBounds(button).Contains(pt))
            {
                button.IsHot = true;
                button.IsPressed = true;
            }
        }
    }
}
