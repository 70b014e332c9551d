/*
 * Builds one ribbon group as a dock panel. A separator is docked on the right, a caption strip is
 * docked at the bottom with the launcher button and a label row, and a row holding the items flow
 * panel fills the rest. Setting Sizing re-applies that sizing to every item element and swaps the
 * label between its full and trimmed style. Shrinking moves trailing items, or the last children
 * of toolbars and collapsible groups, into a hidden list, and restoring reverses this. Sizes keyed
 * by GroupSizing are cached separately for the normal and the simplified view. Mouse handling
 * tracks a right-click press on the caption to open the QAT context menu and forwards hot-state
 * changes to the owning RibbonGroup2.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;

namespace C1.Win.Ribbon {
  /// <summary>
  /// Represents a ribbon group.
  /// </summary>
  [EditorBrowsable(EditorBrowsableState.Never)]
  public class XRibbonGroup : DockPanel, IRibbonElement {

    #region ** fields

    /// <summary>
    /// Caption strip docked at the bottom, with the launcher on its right and LabelArea filling it.
    /// It is hidden in the simplified layout, and a right-click press only counts while the pointer
    /// stays inside its bounds.
    /// </summary>
    DockPanel _DockPanel;
    /// <summary>
    /// Row docked to fill the group and holding only ItemsPanel; its hot flag is kept equal to the
    /// group's in OnStateChanged.
    /// </summary>
    RowPanel _rp;
    GroupLabelElement _label;
    GroupSizing _sizing;
    string _Text = string.Empty;
    bool _pressed;
    bool _isLocked;
    /// <summary>
    /// Elements taken out of ItemsPanel while shrinking. Each newly hidden element is inserted at
    /// index 0, so the list keeps the items' original left-to-right order.
    /// </summary>
    List<XRibbonElement> _hiddenElements;
    bool _allowCollapsedGalleries = true;
    /// <summary>
    /// One cache for the normal view and one for the simplified view; SizeCacheInUse and
    /// HasSizeCache choose between them by ContextMenuManager.IsSimplifiedView.
    /// </summary>
    Dictionary<GroupSizing, int> _sizeCache, _simplifiedSizeCache;

    string _collapsedText = string.Empty;
    string _keyTip = string.Empty;
    string _expandedText = string.Empty;
    FlowPanel _itemsPanel;
    GroupLauncherButton _launcherButton;
    RowPanel _labelArea;
    int _bodyHeight, _layoutOffset;
    Element _separator;
    /// <summary>
    /// While true, ClearSizeCache leaves both caches untouched.
    /// </summary>
    bool _isCacheLocked;
    #endregion

    #region ** ctor

    /// <summary>
    /// Creates the separator, the caption strip with the launcher and label, and finally the items
    /// row that fills the remaining space. The launcher starts hidden until ButtonVisible turns it
    /// on.
    /// </summary>
    internal XRibbonGroup(IRibbonItem ai) {
      _sizeCache = new Dictionary<GroupSizing, int>();
      _simplifiedSizeCache = new Dictionary<GroupSizing, int>();

      RibbonItem = ai;
      _separator = new Element();
      AddChild(this.SeparatorElement, DockStyle.Right);

      _DockPanel = new DockPanel();
      AddChild(_DockPanel, DockStyle.Bottom);

      _launcherButton = new GroupLauncherButton(ai);
      LauncherButton.Visible = false;
      _DockPanel.AddChild(LauncherButton, DockStyle.Right);

      _labelArea = new RowPanel();
      _DockPanel.AddChild(LabelArea, DockStyle.Fill);

      _label = new GroupLabelElement(this);
      LabelArea.Children.Add(_label);

      _itemsPanel = new FlowPanel();

      _rp = new RowPanel();
      _rp.Children.Add(ItemsPanel);
      AddChild(_rp, DockStyle.Fill);

      HitTestable = true;
      _hiddenElements = new List<XRibbonElement>();
    }
    #endregion

    #region ** internals
    /// <summary>
    /// Sets GroupButton to null after disposing it, so later calls do nothing.
    /// </summary>
    internal void DisposeGroupButton() {
      if (GroupButton != null) {
        GroupButton.Dispose();
        GroupButton = null;
      }
    }
    internal string ExpandedText {
      get {
        return _expandedText;
      }
      set {
        _expandedText = value;
      }
    }
    internal string CollapsedText {
      get {
        return _collapsedText;
      }
      set {
        _collapsedText = value;
      }
    }

    /// <summary>
    /// Appends the visible item elements and then, when shown, the launcher, so the launcher always
    /// comes last in the list.
    /// </summary>
    internal void CollectElements(List<IPopupLocator> elements) {
      RibbonHelpers.CollectVisibleItems(elements, ItemsPanel.Children);
      if (LauncherButton.Visible)
        elements.Add((IPopupLocator)LauncherButton);
    }

    internal FlowPanel ItemsPanel { get { return _itemsPanel; } }
    internal GroupLauncherButton LauncherButton { get { return _launcherButton; } }
    internal RowPanel LabelArea { get { return _labelArea; } }
    #endregion

    #region ** properties applicable for XRib

    [EditorBrowsable(EditorBrowsableState.Never)]
    public TextElement LabelElement {
      get { return _label; }
    }

    internal IconSet IconSet {
      get { return this.RibbonItemHost.State.Icons; }
    }

    /// <summary>
    /// Gets the RibbonItem object that the current group belongs to.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public IRibbonItem RibbonItem { get; }

    internal int BodyHeight {
      get { return _bodyHeight; }
      private set {
        _bodyHeight = value;
      }
    }

    /// <summary>
    /// Gets or sets a value that indicates how XRibbonGroup is sized.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public GroupSizing Sizing {
      get {
        return _sizing;
      }
      set {
        // A request for Collapsed is turned into CollapsedGalleries when collapsed galleries are
        // not allowed, so in that case Collapsed is never stored.
        if (value == GroupSizing.Collapsed && !AllowCollapsedGalleries)
          value = GroupSizing.CollapsedGalleries;

        if (_sizing != value) {
          // Captured before the field is overwritten, because the skip test below needs the
          // previous sizing.
          bool oldIsFull = _sizing == GroupSizing.Full;
          _sizing = value;

          IRibbonControl xRibbonControl = RibbonItem.RibbonControl;
          RibbonControl2 ribbon = xRibbonControl as RibbonControl2;
          // Before the ribbon's root exists only the field changes; items and label are left as
          // they are.
          if (ribbon != null && ribbon.IsRootCreated()) {
            XStyleSet xStyleSet = xRibbonControl.XStyleSet;
            // Going from Full to TrimGroupCaption does not re-apply sizing to the items; only the
            // label changes below.
            if (!(oldIsFull && _sizing == GroupSizing.TrimGroupCaption)) {
              var items = RibbonItem.GetElements(ItemListType.Items);
              if (items != null) {
                foreach (XRibbonElement item in items)
                  item.ApplySizing(value, xStyleSet);
              }
            }
            // The label shows the text only when ShowsFullLabel is true; otherwise it is emptied
            // and given the trimmed label-area style.
            if (ShowsFullLabel) {
              _label.Text = _Text;
              LabelArea.Style = xStyleSet[XGroupStyles.GroupLabelArea];
            } else {
              _label.Text = string.Empty;
              LabelArea.Style = xStyleSet[XGroupStyles.TrimmedLabelArea];
            }
          }
        }
      }
    }
    /// <summary>
    /// Applies the same Collapsed normalization as Sizing but stores the value without resizing
    /// items or touching the label.
    /// </summary>
    internal void SetSizingSilently(GroupSizing value) {
      if (value == GroupSizing.Collapsed && !AllowCollapsedGalleries)
        value = GroupSizing.CollapsedGalleries;
      _sizing = value;
    }

    /// <summary>
    /// True only when the group is not locked and the sizing is Full or Collapsed. For example,
    /// Full with IsLocked set gives false, and TrimGroupCaption always gives false.
    /// </summary>
    internal bool ShowsFullLabel {
      get {
        return    !_isLocked
               && (_sizing == GroupSizing.Full || _sizing == GroupSizing.Collapsed);
      }
    }

    /// <summary>
    /// Direct cast, so it throws if RibbonItem is not a RibbonGroup2.
    /// </summary>
    internal RibbonGroup2 RibbonItemHost {
      get { return (RibbonGroup2)RibbonItem; }
    }

    internal bool AllowCollapsedGalleries {
      get {
        return _allowCollapsedGalleries;
      }
      // The Sizing setter's Collapsed normalization depends on this flag, so both size caches are
      // cleared when it changes.
      set {
        if (_allowCollapsedGalleries != value) {
          _allowCollapsedGalleries = value;
          ClearSizeCache();
        }
      }
    }

    internal int LayoutOffset {
      get { return _layoutOffset; }
      set {
        _layoutOffset = value;
      }
    }

    // Text of the group can seems to be shown two ways depends on where the
    // group owner item is.
    internal string Text {
      get {
        return _Text;
      }
      // A changed text always clears the caches. With a full label the text goes straight onto the
      // label, and only Full sizing requests a host update. With a trimmed label, the label keeps
      // its empty text and is only marked dirty.
      set {
        if (_Text != value) {
          _Text = value;
          ClearSizeCache();
          if (ShowsFullLabel) {
            _label.Text = value;
            if (_sizing == GroupSizing.Full) {
              RequestHostUpdate();
              return;
            }
          } else {
            _label.SetDirty();
          }
        }
      }
    }

    internal bool ButtonVisible {
      get {
        return LauncherButton.Visible;
      }
      set {
        // Showing or hiding the launcher clears the caches and asks the ribbon to update, and this
        // only happens when the visibility actually changes.
        if (LauncherButton.Visible != value) {
          LauncherButton.Visible = value;
          ClearSizeCache();
          RequestHostUpdate();
        }
      }
    }

    internal bool ButtonEnabled {
      get {
        return LauncherButton.Enabled;
      }
      set {
        LauncherButton.Enabled = value;
      }
    }

    /// <summary>
    /// Gets or sets a flag controlling whether the label of the group has to be trimmed.
    /// </summary>
    internal bool IsLocked {
      get {
        return _isLocked;
      }
      set {
        // Clears the caches, then updates the label text and, once the root exists, the label-area
        // style, following the same rule as Sizing. A host update is requested only when the full
        // label is shown at Full sizing.
        if (_isLocked != value) {
          _isLocked = value;
          ClearSizeCache();
          IRibbonControl xRibbonControl = RibbonItem.RibbonControl;
          RibbonControl2 ribbon = xRibbonControl as RibbonControl2;
          if (ribbon != null && ribbon.IsRootCreated()) {
            if (ShowsFullLabel) {
              LabelArea.Style = xRibbonControl.XStyleSet[XGroupStyles.GroupLabelArea];
              _label.Text = _Text;
              if (_sizing == GroupSizing.Full) {
                RequestHostUpdate();
                return;
              }
            } else {
              LabelArea.Style = xRibbonControl.XStyleSet[XGroupStyles.TrimmedLabelArea];
              _label.Text = string.Empty;
            }
          } else {
            if (ShowsFullLabel)
              _label.Text = _Text;
            else
              _label.Text = string.Empty;
          }
        }
      }
    }

    /// <summary>
    /// True when the parent is a drop-down pane whose owner is an XRibbonQatGroupButton.
    /// </summary>
    internal bool IsInQatDropDown {
      get {
        var _dropDownPane = Parent as XRibbonDropDownPane;
        return _dropDownPane != null && _dropDownPane.OwnerDropDown is XRibbonQatGroupButton;
      }
    }

    /// <summary>
    /// If Owner is not a RibbonQat2, the ?. result is null, and null == false is false, so only a
    /// TopToolBarItem owner or a QAT with BelowRibbon false yields true.
    /// </summary>
    internal bool IsOnAppMenuOrAboveRibbon {
      get {
        return (RibbonItem.Owner is TopToolBarItem || (RibbonItem.Owner as RibbonQat2)?.BelowRibbon == false);
      }
    }

    internal string KeyTip {
      get { return _keyTip; }
      set { _keyTip = value; }
    }
    internal string ToolTipText {
      get { return LauncherButton.ToolTip; }
      set { LauncherButton.ToolTip = value; }
    }
    internal bool IsInDesignMode() {
      IRibbonControl xRibbonControl = RibbonItem.RibbonControl;
      return xRibbonControl != null && xRibbonControl.DesignMode;
    }
    /// <summary>
    /// Null when the owner is not a RibbonTabItem.
    /// </summary>
    internal XRibbonTab OwnerTab {
      get {
        RibbonTabItem tabItem = RibbonItem.Owner as RibbonTabItem;
        return tabItem?.XRibbonTab;
      }
    }
    /// <summary>
    /// The root element of a RibbonControl2, or null for any other control; HasSizeCache,
    /// SizeCacheInUse and ShowsSimplifiedLayout read it without a null check.
    /// </summary>
    internal ILicenseStatus ContextMenuManager {
      get {
        RibbonControl2 ribbon = RibbonItem.RibbonControl as RibbonControl2;
        return ribbon?.RootElement;
      }
    }

    /// <summary>
    /// The group button associated with the group.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public XRibbonGroupButton GroupButton { get; set; }

    internal RibbonThemeStyle RibbonStyleSet {
      get {
        return RibbonItem.RibbonControl?.RibbonStyle;
      }
    }

    internal Element SeparatorElement {
      get {
        return _separator;
      }
    }

    #endregion **

    #region ** internals

    internal bool HasContent {
      get {
        return ItemsPanel.Children.Count > 0;
      }
    }

    internal bool HasSizeCache {
      get {
        if (ContextMenuManager.IsSimplifiedView)
          return _simplifiedSizeCache.Count > 0;
        else
          return _sizeCache.Count > 0;
      }
    }

    internal Dictionary<GroupSizing, int> SizeCacheInUse {
      get {
        if (!ContextMenuManager.IsSimplifiedView)
          return _sizeCache;
        else
          return _simplifiedSizeCache;
      }
    }

    internal bool IsCacheLocked {
      get {
        return _isCacheLocked;
      }
      set {
        _isCacheLocked = value;
      }
    }

    /// <summary>
    /// Calls NotifyOpened only on galleries currently in ItemsPanel; galleries in the hidden list
    /// are skipped.
    /// </summary>
    internal void ResetGalleries() {
      foreach (Element el in ItemsPanel.Children) {
        if (el is XRibbonGallery) {
          ((XRibbonGallery)el).NotifyOpened();
        }
      }
    }

    /// <summary>
    /// Keeps only the galleries whose IsFocusable2 is greater than zero.
    /// </summary>
    internal List<XRibbonGallery> GetNonEmptyGalleries() {
      return ItemsPanel.Children.OfType<XRibbonGallery>().Where(gallery => gallery.IsFocusable2 > 0).ToList();
    }

    /// <summary>
    /// Both view caches are always cleared together, unless the cache is locked.
    /// </summary>
    internal void ClearSizeCache() {
      if (!IsCacheLocked) {
        _sizeCache.Clear();
        _simplifiedSizeCache.Clear();
      }
    }
    /// <summary>
    /// Gathers the displaced elements. First come the sub-elements of a trailing toolbar or
    /// collapsible group still in ItemsPanel. Then comes each hidden element with IsDropDownVisible
    /// set, where toolbars and collapsible groups are expanded into their sub-elements and any
    /// other element is added as is.
    /// </summary>
    internal List<XRibbonElement> GetLayoutElements() {
      List<XRibbonElement> elements = new List<XRibbonElement>();
      ToolBarElement toolBar = ItemsPanel.Children.Last as ToolBarElement;
      if (toolBar != null) {
        IEnumerable<XRibbonElement> subChildren = toolBar.GetActiveElements();
        if (subChildren.Count() > 0) {
          elements.AddRange(subChildren);
        }
      }
      CollapsibleGroupElement collapsible = ItemsPanel.Children.Last as CollapsibleGroupElement;
      if (collapsible != null) {
        IEnumerable<XRibbonElement> subChildren = collapsible.GetVisibleHiddenChildren();
        if (subChildren.Count() > 0) {
          elements.AddRange(subChildren);
        }
      }
      foreach (XRibbonElement element in _hiddenElements.Where(x => x.IsDropDownVisible)) {
        if (element is ToolBarElement) {
          IEnumerable<XRibbonElement> subChildren = ((ToolBarElement)element).GetActiveElements();
          if (subChildren.Count() > 0) {
            elements.AddRange(subChildren);
          }
        } else if (element is CollapsibleGroupElement) {
          IEnumerable<XRibbonElement> subChildren = ((CollapsibleGroupElement)element).GetVisibleHiddenChildren();
          if (subChildren.Count() > 0) {
            elements.AddRange(subChildren);
          }
        } else {
          elements.Add(element);
        }
      }
      return elements;
    }

    /// <summary>
    /// Collapses each toolbar and hides the children of each collapsible group. All panel elements
    /// then go in front of the existing hidden ones, so a panel of A,B with hidden C gives hidden
    /// A,B,C.
    /// </summary>
    internal void MoveElementsToHidden() {
      List<XRibbonElement> itemsToRemove = new List<XRibbonElement>();
      foreach (XRibbonElement element in ItemsPanel.Children) {
        ToolBarElement toolBar = element as ToolBarElement;
        if (toolBar != null) {
          toolBar.CollapseChildren();
        }

        CollapsibleGroupElement collapsible = element as CollapsibleGroupElement;
        if (collapsible != null) {
          collapsible.HideChildren();
        }

        itemsToRemove.Add(element);
      }

      // The panel is cleared after the loop, so the loop enumerates an unchanged collection.
      ItemsPanel.Children.Clear();
      _hiddenElements.InsertRange(0, itemsToRemove);
    }

    /// <summary>
    /// One shrink step. A trailing toolbar or collapsible group first gives up its last child, and
    /// the element itself moves to the hidden list only once it has no children left.
    /// </summary>
    internal void MoveLastElementToHidden() {
      XRibbonElement element = ItemsPanel.Children.Last as XRibbonElement;
      if (element != null) {
        ToolBarElement toolBar = element as ToolBarElement;
        if (toolBar != null) {
          toolBar.CollapseLastChild();
          if (toolBar.Children.Count > 0)
            return;
        }

        CollapsibleGroupElement collapsible = element as CollapsibleGroupElement;
        if (collapsible != null) {
          collapsible.HideLastChild();
          if (collapsible.Children.Count > 0)
            return;
        }
        ItemsPanel.Children.Remove(element);
        // Inserting at the front keeps the order: with items A,B,C, hiding C and then B leaves the
        // hidden list as B,C.
        _hiddenElements.Insert(0, element);
      }
    }

    /// <summary>
    /// Reverses the move methods: expands containers still in the panel, then appends the hidden
    /// elements in their stored order, expands those too, and empties the hidden list.
    /// </summary>
    internal void RestoreHiddenElements() {
      foreach (XRibbonElement element in ItemsPanel.Children) {
        ToolBarElement tile = element as ToolBarElement;
        if (tile != null) {
          tile.ExpandChildren();
        }

        CollapsibleGroupElement glyph = element as CollapsibleGroupElement;
        if (glyph != null) {
          glyph.RestoreHiddenChildren();
        }
      }
      if (_hiddenElements.Count > 0) {
        ItemsPanel.Children.AddRange(_hiddenElements);
        foreach (ToolBarElement toolBar in _hiddenElements.Where(x => x is ToolBarElement)) {
          toolBar.ExpandChildren();
        }
        foreach (CollapsibleGroupElement collapsible in _hiddenElements.Where(x => x is CollapsibleGroupElement)) {
          collapsible.RestoreHiddenChildren();
        }
        _hiddenElements.Clear();
      }
    }

    /// <summary>
    /// Asks the ribbon control for Update(false, true) only when the owner and its control exist
    /// and the group is visible.
    /// </summary>
    internal void RequestHostUpdate() {
      var owner = RibbonItem.Owner;
      if (owner != null) {
        var ribbon = owner.RibbonControl;
        if (ribbon != null && IsVisible)
          ribbon.Update(false, true);
      }
    }

    /// <summary>
    /// Notifies whichever button displays this group: the QAT group button when the owner is a
    /// GroupQatItem, otherwise the group button owning the drop-down pane that hosts the group.
    /// </summary>
    internal void RefreshGroupButton() {
      var qatGroup = RibbonItem.Owner as GroupQatItem;
      if (qatGroup != null) {
        qatGroup.XRibbonQatGroupButton.NotifyPressedChanged();
      } else {
        XRibbonDropDownPane dropDownPane = Parent as XRibbonDropDownPane;
        if (dropDownPane != null && dropDownPane.OwnerDropDown is XRibbonGroupButton) {
          ((XRibbonGroupButton)dropDownPane.OwnerDropDown).NotifyPressedChanged();
        }
      }
    }
    #endregion

    #region ** overrides

    /// <summary>
    /// Handles only the GroupLabelText dynamic style, choosing the enabled or disabled label color
    /// from IsEnabled; any other style returns false.
    /// </summary>
    protected override bool UpdateStyle(DynamicStyle ds, Element te) {
      StyleColorSet colorSet = ((XStyleSet)ds.Owner).RibbonStyle.ColorSet;

      if (ds.Name == "GroupLabelText") {
        ds.ForeColor = colorSet[IsEnabled ? StyleColor.RibbonGroupLabelTextForeColor : StyleColor.RibbonGroupLabelTextDisabledForeColor];
        return true;
      }
      return false;
    }

    /// <summary>
    /// The simplified layout is never used inside a QAT drop-down.
    /// </summary>
    bool ShowsSimplifiedLayout {
      get {
        return ContextMenuManager.IsSimplifiedView && !IsInQatDropDown;
      }
    }

    /// <summary>
    /// Height is the theme's content-area height, normal or simplified and scaled for DPI, minus
    /// the vertical paddings of the tab content and tab pages areas. For example, 100 - 4 - 6 = 90.
    /// BodyHeight is that height minus the label area's height.
    /// </summary>
    internal void ApplyStyle(XStyleSet xStyleSet) {
      RibbonThemeStyle style = xStyleSet.RibbonStyle;
      int contentAreaHeight = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(style.ConstSet[StyleConst.ContentAreaHeight]);
      if (ShowsSimplifiedLayout) {
        contentAreaHeight = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(style.ConstSet[StyleConst.SimplifiedContentAreaHeight]);
      }
      contentAreaHeight -= xStyleSet[XRibbonStyles.TabContentArea].Padding.Height;
      contentAreaHeight -= xStyleSet[XRibbonStyles.TabPagesArea].Padding.Height;

      Height = contentAreaHeight;

      Style = xStyleSet[XCommonStyles.SpreadContents];

      // Inside a group popup pane the separator is hidden; elsewhere it is one logical pixel wide,
      // scaled for DPI.
      if ((Parent is GroupPopupPane))
        this.SeparatorElement.Visible = false;
      else {
        this.SeparatorElement.Width = ((ISupportDpi)RibbonItem).LogicalToDeviceUnits(1);
        this.SeparatorElement.Style = xStyleSet[XGroupStyles.GroupSeparator];
        this.SeparatorElement.Visible = true;
      }

      _rp.Style = xStyleSet[XGroupStyles.CenterGroupPane];
      ItemsPanel.Style = xStyleSet[XGroupStyles.GroupContentArea];
      _DockPanel.Style = xStyleSet[XGroupStyles.GroupCaptionArea];

      _label.Height = -1;
      _label.Style = xStyleSet[XGroupStyles.GroupLabelText];
      if (ShowsFullLabel)
        LabelArea.Style = xStyleSet[XGroupStyles.GroupLabelArea];
      else
        LabelArea.Style = xStyleSet[XGroupStyles.TrimmedLabelArea];
      if (ShowsSimplifiedLayout) 
        _DockPanel.Visible = false;
      else
        _DockPanel.Visible = true;

      // measure label area
      Size glyphSize = style.GlyphSet.GetSize(StyleGlyph.DialogLauncher);
      int launcherInnerHeight = xStyleSet[XGroupStyles.LauncherInner].InflateHeight(glyphSize.Height);
      // The label area is at least as tall as the launcher glyph plus its padding, so the launcher
      // always fits in it.
      LabelArea.Height = Math.Max(LabelArea.Style.InflateHeight(xStyleSet.groupTextHeight), launcherInnerHeight);

      LauncherButton.ApplyStyleRecursive(xStyleSet);
      BodyHeight = contentAreaHeight - LabelArea.Height;

      // Only XRibbonElement children in ItemsPanel are restyled here; the hidden elements are not.
      foreach (Element el in ItemsPanel.Children) {
        XRibbonElement element = el as XRibbonElement;
        if (element != null) {
          element.ApplyStyleRecursive(xStyleSet);
        }
      }
    }

    internal bool IsSimplifiedInTab {
      get {
        // True only when the owning tab shows its groups panel and the ribbon root exists and is
        // in the simplified view.
        return OwnerTab != null && OwnerTab.GroupsPanelVisible && ContextMenuManager != null && ContextMenuManager.IsSimplifiedView;
      }
    }

    internal void UpdatePressState(MouseEventArgs e) {
      // Drops the press if the pointer has left the caption strip, or if the group is not hot. A
      // disabled group with a hot parent keeps the press while it is not hot.
      if (_pressed) {
        if ((!IsHot && (IsEnabled || !RibbonHelpers.HasHotParent(this)))
              || !((XView)HostControl).GetBounds(_DockPanel).Contains(e.Location)) {
          _pressed = false;
        }
      }
    }
    internal void BeginPress(MouseEventArgs e) {
      // The press is checked at once, so a right-click outside the caption strip never starts one.
      _pressed = true;
      UpdatePressState(e);
    }
    internal void EndPress(MouseEventArgs e) {
      UpdatePressState(e);
      // If the press survived, it opens the QAT context menu at the screen point when the ribbon
      // allows context menus. inForm is true when the group sits in a QAT group button's
      // drop-down.
      if (_pressed) {
        _pressed = false;
        RibbonControl2 ribbon = RibbonItem.RibbonControl as RibbonControl2;
        if (ribbon != null && ribbon.AllowContextMenu) {
          var inForm = false;
          XRibbonDropDownPane _dropDown = (XRibbonDropDownPane)GetParentOfType(typeof(XRibbonDropDownPane));
          if (_dropDown != null && _dropDown.OwnerDropDown is XRibbonQatGroupButton)
            inForm = true;
          ribbon.RootElement.FloatingPanel.ShowQatContextMenu(RibbonItem, inForm, false, HostControl.PointToScreen(e.Location), null);
        }
      }
    }

    public override bool IsEnabled {
      get {
        // Also reports false when the owning tab is disabled; the ?. covers a null RibbonItem, but
        // a non-RibbonGroup2 item makes the cast throw.
        bool isEnabled = base.IsEnabled;
        if (isEnabled) {
          RibbonTabItem tab = ((RibbonGroup2)RibbonItem)?.Tab;
          if (tab != null)
            isEnabled = tab.Enabled;
        }
        return isEnabled;
      }
    }
    public override Element HitTest(Point pt) {
      // Outside design mode the base hit test is used unchanged.
      if (!IsInDesignMode())
        return base.HitTest(pt);

      if (!Visible || !Bounds.Contains(pt))
        return null;

      if (HasChildren) {
        pt.Offset(-Bounds.X, -Bounds.Y);
        // Children are tested from last to first in group-relative coordinates, so the topmost
        // child wins.
        for (int i = Children.Count - 1; i >= 0; i--) {
          Element e0 = Children[i];
          if (e0 != null) {
            Element e1 = e0.HitTest(pt);
            if (e1 != null) {
              return e1;
            }
          }
        }
        // Coordinates are restored because the margin test below compares against Bounds in the
        // parent's coordinates.
        pt.Offset(Bounds.X, Bounds.Y);
      }

      var rc = RenderStyle.MarginsRtl.Deflate(Bounds);
      if (!rc.Contains(pt))
        return null;

      return this;
    }
    /// <summary>
    /// Recomputes hot from the real cursor. It counts as hot only when the group is visible and
    /// enabled, the view is alive and under the mouse, and the cursor lies within the
    /// margin-deflated bounds. Any mismatch is written back to the flag, mirrored onto the items
    /// row and the caption strip, and a real change fires mouse enter or leave on the owning item.
    /// </summary>
    protected override void OnStateChanged(ElementFlags oldFlags) {
      base.OnStateChanged(oldFlags);

      bool isHot = IsHot;
      if (isHot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot)) {
        var hot = false;
        var view = (XView)HostControl;
        if (view != null && IsVisible && IsEnabled && !view.IsDisposed && DisplayHelpers.IsWindowOrChildUnderMouse(view.Handle)) {
          var rc = view.GetBounds(this);
          rc = RenderStyle.MarginsRtl.Deflate(rc);
          var pt = view.PointToClient(Control.MousePosition);
          if (rc.Contains(pt)) hot = true;
        }

        if (isHot != hot)
          SetFlags(ElementFlags.Hot, hot, false);

        _rp.IsHot = hot;
        _DockPanel.IsHot = hot;

        if (hot != ((oldFlags & ElementFlags.Hot) == ElementFlags.Hot)) {
          if (hot)
            GetForegroundWindow();
          else
            NotifyHotLeft();
        }
      }
    }


    /// <summary>
    /// A right-button press is recorded before the enabled and hot check, so it is tracked even
    /// when the base handler is skipped.
    /// </summary>
    public override void OnMouseDown(MouseEventArgs e) {
      if (e.Button == MouseButtons.Right) {
        BeginPress(e);
      }
      if (IsEnabled && IsHot) base.OnMouseDown(e);
    }

    /// <summary>
    /// When enabled but not hot, the release only sets hot and is not forwarded. When disabled, the
    /// nearest enabled parent becomes hot. A right-button release then ends the press, which may
    /// open the context menu.
    /// </summary>
    public override void OnMouseUp(MouseEventArgs e) {
      if (IsEnabled) {
        if (!IsHot)
          IsHot = true;
        else
          base.OnMouseUp(e);
      } else {
        var h = RibbonHelpers.GetEnabledParent(this);
        if (h != null) h.IsHot = true;
      }
      if (e.Button == MouseButtons.Right) {
        EndPress(e);
      }
    }

    /// <summary>
    /// Works only when dirty. In a group popup whose form is not repositioning, the drop-down view
    /// is sized to the group plus 2 in width and 4 in height, so 200x90 becomes 202x94.
    /// </summary>
    public override void Layout(Graphics g) {
      if (IsDirty) {
        base.Layout(g);

        var width = this.Width;
        var height = this.Height;

        if (Parent is GroupPopupPane) {
          var dd = ((GroupPopupPane)Parent).OwnerDropDown;
          RibbonDropDownForm dropDownHost = dd.DropDownForm;
          if (!dropDownHost.IsRepositioning) {
            // `width` and `height` of the host are a little big for removing child border
            width += 2;
            height += 4;
            dropDownHost.View.SetBounds(0, 0, width, height);
          }
        }
      }
    }

    #endregion

    #region ** IXRibbonElement

    /// <summary>
    /// For accessibility.
    /// </summary>
    [Browsable(false)]
    [EditorBrowsable(EditorBrowsableState.Never)]
    [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
    public override string UiaName {
      // Accessibility name is the group text, even when the label shows it trimmed.
      get { return Text; }
    }
    #endregion** IXRibbonElement

    #region eventProcessing
    /// <summary>
    /// Forwards mouse enter to the owning RibbonGroup2; it does nothing for other item types.
    /// </summary>
    internal void GetForegroundWindow() {
      RibbonGroup2 item = RibbonItem as RibbonGroup2;
      if (item != null) item.DoMouseEnter();
    }
    /// <summary>
    /// Forwards mouse leave to the owning RibbonGroup2; it does nothing for other item types.
    /// </summary>
    internal void NotifyHotLeft() {
      RibbonGroup2 item = RibbonItem as RibbonGroup2;
      if (item != null) item.DoMouseLeave();
    }
    #endregion
  }
}
