/*
 * Exposes a combo box drop-down list to UI Automation as a List element that serves the selection
 * and scroll patterns itself. One ComboBoxItemProvider per combo item is kept in items and rebuilt
 * whenever the item collection changes; these are the children used for navigation, hit testing,
 * selection and focus. Initialize subscribes to the list view's layout, scroll and child-control
 * events and turns each into an automation property or structure event, using cached old values as
 * the previous state. Dispose removes the same handlers and unsubscribes the item providers.
 * Scroll requests reach only the list view's vertical scrolling.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Automation;
using System.Windows.Automation.Provider;
using System.Windows.Forms;
using C1.Win.Accessibility;
using C1.Win.Input;
using C1.Win.Input.UIAutomation;

/// <summary>自动化单元：下拉列表框的下拉列表。</summary>
internal class ListAutomationProvider : UiaControl,
                    IRawElementProviderFragmentRoot,
                    ISelectionProvider,
                    IScrollProvider
{
  /// <summary>
  /// The list view whose bounds, scroll bars and scroll position this element reports.
  /// </summary>
  private readonly ComboItemsListView comboList;

  /// <summary>
  /// Source of the item collection, the item-to-element map and the parent automation element.
  /// </summary>
  private readonly ComboDropDownForm combo;

  //记录原有属性值，用于检测属性改变后应响应的事件。
  private System.Drawing.Rectangle oldBounds;

  /// <summary>
  /// Reported as the old value in the next scroll-percent event, then refreshed from
  /// SyncControlHosts.
  /// </summary>
  private double oldVerticalScrollPercent;

  private double oldVerticalViewSize;

  /// <summary>
  /// Item providers in combo item order; created on the first SyncItems and handed out as copies by
  /// GetEmbeddedFragmentRoots.
  /// </summary>
  private List<ComboBoxItemProvider> items = null;

  /// <summary>建构类型 <see cref="ListAutomationProvider"/> 新实例。</summary>
  /// <param name="comboList">下拉列表视图。</param>
  /// <param name="combo">下拉窗体。</param>
  internal ListAutomationProvider(ComboItemsListView comboList, ComboDropDownForm combo)
    : base(comboList)
  {
    this.comboList = comboList;

    this.combo = combo;

    // Old values are captured here so the first change event already has a previous value to
    // report.
    oldBounds = this.comboList.Bounds;

    oldVerticalScrollPercent = this.comboList.SyncControlHosts();

    oldVerticalViewSize = this.comboList.GetVerticalScrollSize();

    SyncItems();
  }


  #region 数据更新。
  private void SyncItems()
  {
    // Old providers are unsubscribed before the list is cleared so dropped providers stop tracking
    // data.
    if (items == null)
      items = new List<ComboBoxItemProvider>();

    //清空和释放旧的数据项。
    foreach (var item in items)
      item.Unsubscribe();
    items.Clear();

    // 更新数据项。
    var srcItems = combo.ComboBox.Items.ToList();

    // Each provider gets its item's position as index and the element the item map holds for that
    // item, or null when that element is not a LabeledButtonElement.
    for (int i = 0; i < srcItems.Count; i++)
    {
      ComboBoxItemProvider newItem = new ComboBoxItemProvider(
          srcItems[i],
          combo.ComboBox,
          combo.ItemMap.FindElement(srcItems[i]) as LabeledButtonElement,
          i);

      // 注册事件，确保当前的元素控制器与数据同步。
      newItem.Subscribe();

      items.Add(newItem);
    }
  }

  #endregion

  #region 事件代理。
  public override void Initialize()
  {
    // Guards against subscribing every handler twice when Initialize runs again.
    if (Initialized)
      return;

    // 注册控件所在范围的变化图形的事件。
    comboList.LocationChanged += this.LocationChanged;
    // Resize goes to the same handler, since a size change also changes the bounding rectangle.
    comboList.Resize += this.LocationChanged;

    //滚动条显示变化：默认不显示滚动条到显示滚动条时引发的事件。
    comboList.ScrollBarsChanged += this.VerticalScrollableChanged;

    //以下两个事件可用于监视当前范围的垂直滚动条中滑块的大小，
    comboList.ScrollSizeChanged += this.VerticalScrollSizeChanged;
    comboList.ClientSizeChanged += this.VerticalScrollSizeChanged;

    //滚动条位置发生变化时引发的事件。
    comboList.Scroll += this.VerticalScrollChanged;

    //子控件增减变化事件。
    comboList.ControlAdded += this.SubControlAddedOrRemoved;
    comboList.ControlRemoved += this.SubControlAddedOrRemoved;

    //子项集合变化时以下事件被发射
    combo.ComboBox.Items.CollectionChanged += this.ComboBoxItemsCollectionChanged;

    //完成基类的自建初始化任务。
    base.Initialize();
  }

  /// <summary>释放自动化单元对象。</summary>
  public override void Dispose()
  {
    // Guards against removing handlers and item subscriptions a second time.
    if (Disposed)
      return;

    // 注销控件所在范围的变化图形的事件。
    comboList.LocationChanged -= this.LocationChanged;
    comboList.Resize -= this.LocationChanged;

    //滚动条显示变化：默认不显示滚动条到显示滚动条时引发的事件。
    comboList.ScrollBarsChanged -= this.VerticalScrollableChanged;

    //以下两个事件可用于监视当前范围的垂直滚动条中滑块的大小，
    comboList.ScrollSizeChanged -= this.VerticalScrollSizeChanged;
    comboList.ClientSizeChanged -= this.VerticalScrollSizeChanged;

    //滚动条位置发生变化时引发的事件。
    comboList.Scroll -= this.VerticalScrollChanged;

    //子控件增减变化事件。
    comboList.ControlAdded -= this.SubControlAddedOrRemoved;
    comboList.ControlRemoved -= this.SubControlAddedOrRemoved;

    //子项集合变化时以下事件被发射
    combo.ComboBox.Items.CollectionChanged -= this.ComboBoxItemsCollectionChanged;

    // Item providers are unsubscribed too; the list is left empty, so the element reports no
    // children afterwards.
    foreach (var item in items)
      item.Unsubscribe();
    items.Clear();

    //完成基类的自建释放资源任务。
    base.Dispose();
  }

  private void LocationChanged(object sender, EventArgs e)
  {
    //根据需要将该属性值变化封装成自动化事件。
    var old = oldBounds;
    oldBounds = comboList.Bounds;

    UiAutomationExt.RaiseUiaEvent(
          (IRawElementProviderSimple)this,
          new AutomationPropertyChangedEventArgs(
              AutomationElementIdentifiers.BoundingRectangleProperty,
              old.ToDouble(),
              oldBounds.ToDouble()));
  }

  /// <summary>
  /// No previous value is kept, so the negation of the current VerticallyScrollable is reported as
  /// the old value.
  /// </summary>
  private void VerticalScrollableChanged(object sender, EventArgs e)
  {
    //根据需要将该属性值变化封装成自动化事件
    UiAutomationExt.RaiseUiaEvent(
          (IRawElementProviderSimple)this,
          new AutomationPropertyChangedEventArgs(
              ScrollPatternIdentifiers.VerticallyScrollableProperty,
              !VerticallyScrollable,
              VerticallyScrollable));
  }

  private void VerticalScrollChanged(object sender, ScrollBars e)
  {
    //根据需要将该属性值变化封装成自动化事件
    var old = oldVerticalScrollPercent;
    // The return value of SyncControlHosts serves as the vertical scroll percent, as in
    // VerticalScrollPercent.
    oldVerticalScrollPercent = comboList.SyncControlHosts();

    UiAutomationExt.RaiseUiaEvent(
          (IRawElementProviderSimple)this,
          new AutomationPropertyChangedEventArgs(
              ScrollPatternIdentifiers.VerticalScrollPercentProperty,
              old,
              oldVerticalScrollPercent));
  }

  private void VerticalScrollSizeChanged(object sender, EventArgs e)
  {
    //根据需要将该属性值变化封装成自动化事件
    var old = oldVerticalViewSize;
    // The new view size comes from GetVerticalScrollSize, the same source as VerticalViewSize.
    oldVerticalViewSize = comboList.GetVerticalScrollSize();

    UiAutomationExt.RaiseUiaEvent(
          (IRawElementProviderSimple)this,
          new AutomationPropertyChangedEventArgs(
              ScrollPatternIdentifiers.VerticalViewSizeProperty,
              old,
              oldVerticalViewSize));
  }

  /// <summary>
  /// Any child control added or removed raises a structure-changed event with null arguments.
  /// </summary>
  private void SubControlAddedOrRemoved(object sender, ControlEventArgs e)
  {
    //根据需要将该属性值变化封装成自动化事件
    UiAutomationExt.RaiseUiaEvent(
          (IRawElementProviderSimple)this,
          AutomationElementIdentifiers.StructureChangedEvent,
          (AutomationEventArgs)null);
  }
  #endregion

  #region 数据项集合发生变化。
  private void ComboBoxItemsCollectionChanged(
      object sender,
      System.Collections.Specialized.NotifyCollectionChangedEventArgs e)
  {
    // The combo's items are cleared first, then the item providers are rebuilt from the current
    // collection.
    combo.ClearItems();

    //针对数据项的改动进行更新。
    SyncItems();
  }
  #endregion

  #region 实现接口 IRawElementProviderSimple 的方法与属性。

  public override object GetPatternProvider(int patternId)
  {
    // Selection and scroll are served by this object itself; any other pattern id gets null.
    if (patternId == SelectionPatternIdentifiers.Pattern.Id)
      return this;
    else if (patternId == ScrollPatternIdentifiers.Pattern.Id)
      return this;
    else
      return null;
  }

  public override object GetPropertyValue(int propertyId)
  {
    // Reports the List control type; every other property falls through to the base class.
    if (propertyId == AutomationElementIdentifiers.ControlTypeProperty.Id)
      return ControlType.List.Id;

    return base.GetPropertyValue(propertyId);
  }
  #endregion

  #region 实现接口 IRawElementProviderFragmentRoot 的方法与属性。
  public override IRawElementProviderSimple[] GetEmbeddedFragmentRoots()
  {
    // ToArray hands callers a copy, so they cannot change the internal list.
    IRawElementProviderSimple[] embeddedFragmentRoots = items.ToArray();

    return embeddedFragmentRoots;
  }

  //导航逻辑。

  public override IRawElementProviderFragment Navigate(
      NavigateDirection direction)
  {
    // Siblings come from the parent's children; the loop leaves index equal to their count when
    // this element is absent.
    var parentFragmentRoots = FragmentRoot.GetEmbeddedFragmentRoots();
    var fragmentRoots = GetEmbeddedFragmentRoots();

    int index = 0;
    // Example: parent roots [a, this, b] give index 1, so NextSibling returns b and
    // PreviousSibling returns a.
    while (index < parentFragmentRoots.Length)
    {
      if (parentFragmentRoots[index] == (IRawElementProviderSimple)this)
        break;

      index++;
    }

    switch (direction)
    {
      case NavigateDirection.Parent:
        {
          // Parent is the combo's raw element provider, or null when combo is null.
          return (IRawElementProviderFragment)(object)combo?.RawElementProvider;
        }

      case NavigateDirection.NextSibling:
        {
          if (parentFragmentRoots.Length <= (index + 1))
            return null;

          return (IRawElementProviderFragment)parentFragmentRoots[index + 1];
        }

      case NavigateDirection.PreviousSibling:
        {
          if (index <= 0)
            return null;

          return (IRawElementProviderFragment)parentFragmentRoots[index - 1];
        }

      case NavigateDirection.FirstChild:
        {
          // Children are the item providers; with no items FirstChild and LastChild return null.
          if (fragmentRoots.Length == 0)
            return null;

          return (IRawElementProviderFragment)fragmentRoots[0];
        }

      case NavigateDirection.LastChild:
        {
          if (fragmentRoots.Length == 0)
            return null;

          return (IRawElementProviderFragment)fragmentRoots[fragmentRoots.Length - 1];
        }

      default:
        {
          return null;
        }
    }
  }


  /// <summary>获取列表框中当前选中的 <see cref="ComboBoxItemProvider"/> 项。</summary>
  /// <returns>以数组描述的列表框中的当前项；没有选中项时返回 <see langword="null"/>。</returns>
  public IRawElementProviderSimple[] GetSelection()
  {
    // Only the first selected item is returned, in a one-element array; with none selected the
    // result is null, not an empty array.
    var children = GetEmbeddedFragmentRoots();

    foreach (ComboBoxItemProvider item in children)
    {
      if (item.IsSelected)
      {
        return new ComboBoxItemProvider[] { item };
      }
    }

    // 以 null 指示没找到。
    return null;
  }

  #endregion

  #region 实现接口 IRawElementProviderFragment 的方法与属性。
  public override IRawElementProviderFragmentRoot FragmentRoot =>
      (IRawElementProviderFragmentRoot)(object)combo?.RawElementProvider;
  #endregion

  #region 集合的焦点定位。

  public IRawElementProviderFragment ElementProviderFromPoint(double x, double y)
  {
    var items = GetEmbeddedFragmentRoots();
    foreach (IRawElementProviderFragment item in items)
    {
      // Returns the first item, in list order, whose bounding rectangle contains the point.
      if (item.BoundingRectangle.Contains(x, y))
        return item;
    }

    return null;
  }

  /// <summary>获取当前已获得控制焦点的 <see cref="ComboBoxItemProvider"/> 对象。</summary>
  /// <returns>本对象中已获得控制焦点的内嵌子节点，如果没有则返回 <see langword="null"/>。</returns>
  public IRawElementProviderFragment GetFocus()
  {
    var items = GetEmbeddedFragmentRoots();

    foreach (ComboBoxItemProvider item in items)
    {
      // Focus is read from selection: the first selected item counts as focused.
      if (item.IsSelected)
        return item;
    }

    // 以 null 指示没找到。
    return null;
  }

  /// <summary>为内嵌控件的节点设置焦点。</summary>
  public override void SetFocus()
  {
    var items = GetEmbeddedFragmentRoots();

    // With no items nothing happens; otherwise focus goes to the first item, not to the selected
    // one.
    if (items.Length <= 0)
      return;

    (items[0] as ComboBoxItemProvider).SetFocus();
  }

  #endregion

  #region 实现接口 IScrollProvider 的属性。
  /// <summary>调整时，指定以 <see cref="System.Windows.Automation.ScrollAmount"/>
  /// 类型描述的方向 h 和指定以 <see cref="System.Windows.Automation.ScrollAmount"/>
  /// 类型描述的方向 v</summary>
  /// <param name="h">水平方向。</param>
  /// <param name="v">垂直方向。</param>
  public void Scroll(ScrollAmount h, ScrollAmount v)
  {
    // Only the vertical amount is used: increments call ScrollVertical with false first,
    // decrements with true, and the second argument is true for small steps; NoAmount does
    // nothing.
    switch (v)
    {
      case ScrollAmount.LargeIncrement:
        comboList.ScrollVertical(false, false);
        return;

      case ScrollAmount.SmallIncrement:
        comboList.ScrollVertical(false, true);
        return;

      case ScrollAmount.LargeDecrement:
        comboList.ScrollVertical(true, false);
        return;

      case ScrollAmount.SmallDecrement:
        comboList.ScrollVertical(true, true);
        return;

      default:
        return;
    }
  }

  /// <summary>设置以 <see cref="double"/> 类型描述的水平方向，
  /// 和以 <see cref="double"/> 类型描述的垂直方向。</summary>
  /// <param name="h">以 <see cref="double"/> 类型描述的水平位置。</param>
  /// <param name="v">以 <see cref="double"/> 类型描述的垂直位置。</param>
  public void SetScrollPercent(double h, double v)
  {
    // Only the vertical percent takes effect, in line with HorizontallyScrollable being false.
    comboList.PercentScrollVertical(v);
  }
  #endregion

  #region 实现接口 ISelectionProvider 的属性。
  /// <summary>列表框是否支持多选，当前的列表框实现中设置为 false 表示不支持。</summary>
  public bool CanSelectMultiple => false;

  /// <summary>列表中是否必须至少有一项在选中状态。</summary>
  /// <returns>目前的实现不要求选中项，因此属性返回 false。</returns>
  public bool IsSelectionRequired => false;
  #endregion

  #region 实现接口 IScrollProvider 的属性。
  /// <summary>呈现水平滚动条的位置，始终为 0。</summary>
  public double HorizontalScrollPercent => 0;

  /// <summary>呈现垂直滚动条的位置。</summary>
  public double VerticalScrollPercent => comboList.SyncControlHosts();

  /// <summary>呈现水平滚动条显示区的大小，始终为 0。</summary>
  public double HorizontalViewSize => 0;

  /// <summary>呈现垂直滚动条显示区的大小。</summary>
  public double VerticalViewSize => comboList.GetVerticalScrollSize();

  /// <summary>呈现水平滚动条是否可用。</summary>
  public bool HorizontallyScrollable => false;

  /// <summary>呈现垂直滚动条是否可用。</summary>
  public bool VerticallyScrollable =>
      comboList.ScrollBars == ScrollBars.Vertical ||
      comboList.ScrollBars == ScrollBars.Both;
  #endregion
}
