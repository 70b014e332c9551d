/*
 * Shows a drop-down of the visible, enabled items of a split button, tracks which item is current
 * and moves between items by keyboard. When the owner opens, OpenItems is rebuilt and each item's
 * content element is watched for Collapsed. When the owner closes, those handlers are removed and
 * the list is cleared. An item becomes current either by keyboard through the CurrentItem setter,
 * which makes it hot and inserts its element, or by opening itself through OnItemOpenStateChanged.
 * IsClosing is raised around these changes so that OnItemOpenStateChanged ignores Collapsed events
 * fired meanwhile.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using C1.Framework;
using Font = System.Drawing.Font;

internal class SplitDropDownForm : DropDownForm2, ISplitDropDownForm, C1.Framework.IDropDownForm, IDisposable
{
    /// <summary>
    /// Created on first use by CreateRootElement. SetItems, ApplyStyle and layout use it without a
    /// null check, so they need the root element built first.
    /// </summary>
    private IScrollableContainer _container;
    private readonly ISplitButtonDropDown _owner;
    private ISplitButtonDropDown _currentItem;
    /// <summary>
    /// Filled only on open, with the items that were visible and enabled at that moment. Keyboard
    /// navigation indexes into this list.
    /// </summary>
    private readonly List<ISplitButtonDropDown> _openItems = new List<ISplitButtonDropDown>();

    public SplitDropDownForm(ISplitButtonDropDown splitSplitButtonItem)
        : base(splitSplitButtonItem)
    {
        _owner = splitSplitButtonItem;
        Focusable = true;
        // 需要在关闭菜单时立即应用菜单项选择更改。
        AlwaysPostChanges = true;
        // Enter and Escape are handled in OnKeyDown instead.
        NoPostOnEnter = true;
        NoCancelOnEscape = true;
        Name = "SplitDropDownForm";
    }

    internal ISplitButtonDropDown CurrentItem
    {
        get { return _currentItem; }
        set
        {
            // Assigning the current value does nothing. A non-null item becomes hot, every other
            // item in OpenItems and their nested items loses hot state, its element is inserted
            // and the controller context is cleared. Assigning null only stores null.
            if (value != _currentItem)
            {
                _currentItem = value;
                if (_currentItem != null)
                {
                    IsClosing = true;
                    UpdateHotState(_currentItem.ContentElement, true);
                    _container.InsertElement(_currentItem.ContentElement);
                    UpdateControllerContext(null);
                    IsClosing = false;
                }
            }
        }
    }

    public List<ISplitButtonDropDown> OpenItems
    {
        get { return _openItems; }
    }

    /// <summary>
    /// Replaces the container's elements with each item's content element, keeping the given order.
    /// </summary>
    public void SetItems(IEnumerable<ISplitButtonDropDown> a)
    {
        _container.Elements.Clear();
        _container.Elements.AddRange(a.Select(_ => _.ContentElement).ToArray());
    }

    public override void ApplyStyle(C1.Win.Themes.BaseStyle a, int b)
    {
        base.ApplyStyle(a, b);
        _container.ApplyStyle(a, b);
    }

    protected override bool PrepareDropDownLocation(ref int x, ref int y, ref int width, ref int height, Rectangle ownerBounds)
    {
        // 设置自动计算大小
        ViewContent.AutoSizeElement = AutoSizeElement.Both;
        _container.IsLayoutDirty = DropDownOwner.IsRightToLeft;
        ScrollablePanel panel = _container.ScrollHost;
        // 使用 Dock 模式后需要设置 Layout 大小为 AutoSize
        panel.ScrollPosition = Point.Empty;
        panel.Width = -1;
        panel.Height = -1;
        panel.Layout();

        // The laid-out panel bounds, passed through the container style's Inflate, set both the
        // header size and the form size.
        Size dropDownSize = ((C1.Framework.Element)_container).Style.Inflate(panel.Bounds).Size;
        _container.Header.Size = dropDownSize;
        width = dropDownSize.Width;
        height = dropDownSize.Height;
        _container.ScrollY = Math.Min(height, 72);
        _container.ScrollX = panel.Height;

        Rectangle ownerRect = ownerBounds;
        Rectangle screenRect = Screen.FromRectangle(ownerRect).WorkingArea;

        // 处理窗体位置
        bool rightToLeft = DropDownOwner.IsRightToLeft;
        // Side placement: the form starts beside the owner at its top and switches sides when it
        // would leave the screen. If it overflows the bottom it is moved up. If it is still taller
        // than the working area, it is pinned to the top and its height is cut to fit.
        if (DropDownOwner.StickDropDownToSideBorder)
        {
            if (!rightToLeft)
            {
                x = ownerRect.Right;
                if (x + width > screenRect.Right)
                    x = ownerRect.Left - width;
            }
            else
            {
                x = ownerRect.Left - width;
                if (x < screenRect.Left)
                    x = ownerRect.Right;
            }

            y = ownerRect.Top;
            if (y + height > screenRect.Bottom)
            {
                y = screenRect.Bottom - height;
                if (y < screenRect.Top)
                {
                    y = screenRect.Top;
                    height = screenRect.Bottom - y;
                    _container.Header.Height = height;
                }
            }
        }
        else
        {
            // Drop placement: right edges aligned (left edges in right-to-left) and pulled back
            // from the screen's right edge, below the owner if there is room, else above. Example:
            // owner at y 700 to 720, height 200, working area ending at 800. 720 + 200 > 800, so y
            // = 700 - 200 = 500. If above would also leave the screen, the form goes back below
            // with its height cut.
            x = rightToLeft ? ownerRect.X : ownerRect.Right - width;
            if (x + width > screenRect.Right)
                x = screenRect.Right - width;

            y = ownerRect.Bottom;
            if (y + height > screenRect.Bottom)
            {
                y = ownerRect.Top - height;
                if (y < screenRect.Top)
                {
                    y = ownerRect.Bottom;
                    height = screenRect.Bottom - y;
                    _container.Header.Height = height;
                }
            }
        }

        // This runs last, so the left screen edge wins over the earlier right-edge adjustments.
        if (x < screenRect.Left)
            x = screenRect.Left;
        return true;
    }

    /// <summary>
    /// Hidden or disabled items are skipped. The current item is cleared before the base opens the
    /// form.
    /// </summary>
    protected override void OnOwnerDropDownOpened()
    {
        OpenItems.Clear();
        foreach (C1.Win.Input.SplitButtonItem item in _owner.Items)
        {
            if (item.Visible && item.Enabled)
            {
                OpenItems.Add((ISplitButtonDropDown)item);
                (((IDropDownOwnerExtended)item).ContentElement as ISplitButtonPart).Collapsed += OnItemOpenStateChanged;
            }
        }

        ClearCurrentItem();
        base.OnOwnerDropDownOpened();
    }

    protected override void OnOwnerDropDownClosed()
    {
        base.OnOwnerDropDownClosed();
        ClearCurrentItem();

        // Unsubscribes the items that the open step listed, then empties the list.
        foreach (ISplitButtonDropDown item in OpenItems)
            (item.ContentElement as ISplitButtonPart).Collapsed -= OnItemOpenStateChanged;
        OpenItems.Clear();
    }

    internal void SelectItem(ISplitButtonDropDown a)
    {
        // After clearing, _currentItem is null, so the setter runs its full update even when a was
        // already current.
        ClearCurrentItem();
        CurrentItem = a;
    }

    /// <summary>
    /// Acts only on keys the base left unhandled. Right (Left in right-to-left) clicks the current
    /// item, and if its sub-form is then visible with items, it makes the first of them current. Up
    /// and Down wrap around OpenItems, and Home and End jump to its ends.
    /// </summary>
    protected override void OnKeyDown(KeyEventArgs a)
    {
        bool rightToLeft = DropDownOwner.IsRightToLeft;
        base.OnKeyDown(a);
        if (!a.Handled)
        {
            switch (a.KeyCode)
            {
                case Keys.Enter:
                    // Enter is consumed even when no item is current.
                    if (_currentItem != null)
                        _currentItem.PerformClick();
                    a.Handled = true;
                    break;
                case Keys.Escape:
                case Keys.F4:
                    CloseAllForms();
                    a.Handled = true;
                    break;
                case Keys.Left:
                    if (!rightToLeft)
                    {
                        // Only a nested form, whose parent is a DropDownForm2, closes on this
                        // arrow. At the top level the key stays unhandled.
                        if (GetParentForm() is DropDownForm2)
                        {
                            CloseAllForms();
                            a.Handled = true;
                        }
                        break;
                    }

                    // 激活下一个拆分下拉菜单
                    // 先触发操作
                    if (_currentItem != null)
                        _currentItem.PerformClick();
                    if (_currentItem?.DropDownForm is SplitDropDownForm form && form.Visible && form.OpenItems.Count > 0)
                        form.CurrentItem = form.OpenItems[0];
                    a.Handled = true;
                    break;
                case Keys.Right:
                    if (!rightToLeft)
                    {
                        // 激活下一个拆分下拉菜单
                        // 先触发操作
                        if (_currentItem != null)
                            _currentItem.PerformClick();
                        if (_currentItem?.DropDownForm is SplitDropDownForm nextForm && nextForm.Visible && nextForm.OpenItems.Count > 0)
                            nextForm.CurrentItem = nextForm.OpenItems[0];

                        a.Handled = true;
                        break;
                    }

                    if (GetParentForm() is DropDownForm2)
                    {
                        CloseAllForms();
                        a.Handled = true;
                    }
                    break;
                case Keys.Up:
                    if (OpenItems.Count > 0)
                        SelectPrevious();
                    a.Handled = true;
                    break;
                case Keys.Down:
                    if (a.Modifiers == Keys.Alt)
                        CloseAllForms();
                    if (OpenItems.Count > 0)
                        SelectNext();
                    a.Handled = true;
                    break;
                case Keys.Home:
                    if (OpenItems.Count > 0)
                        SelectFirst();
                    a.Handled = true;
                    break;
                case Keys.End:
                    if (OpenItems.Count > 0)
                        SelectLast();
                    a.Handled = true;
                    break;
            }
        }
    }

    protected override void OnKeyPress(KeyPressEventArgs a)
    {
        // 模拟菜单项
        base.OnKeyPress(a);
        // Only characters above the space character are matched against mnemonics in the
        // container. A match clears the current item, and the key counts as handled only if the
        // element says so.
        if (!a.Handled && a.KeyChar > ' ')
        {
            IMnemonicElement element = Element.FindMnemonic(_container.GetElement(), a.KeyChar);
            if (element != null)
            {
                ClearCurrentItem();
                // 使用IMnemonicElement接口来识别可访问字符，而不是硬编码“&”。
                a.Handled = element.HandleMnemonic();
            }
        }
    }

    // 显示元素。
    protected override Element CreateRootElement()
    {
        // Later calls return the element of the same panel.
        if (_container == null)
            _container = new SplitButtonPanel(DropDownOwner);
        return _container.GetElement();
    }

    /// <summary>
    /// Uses the owner's content element when the owner is an IDropDownOwnerExtended, and otherwise
    /// the host view's root element. The host control is used as an IView. When dirty, the whole
    /// root element is laid out, not only the chosen one.
    /// </summary>
    protected override Rectangle GetOwnerBounds()
    {
        Control ownerControl = DropDownOwner.HostControl;
        IView view = ownerControl as IView;
        Element element = view.Element;
        IDropDownOwnerExtended owner = DropDownOwner as IDropDownOwnerExtended;
        if (owner != null)
            element = owner.ContentElement;
        // 确保 DropDownOwner 的元素已经完成布局, 否则 GetBounds 拿不到当前布局里的 Bounds
        if (element.IsDirty)
        {
            using (Graphics g = ownerControl.CreateGraphics())
            {
                view?.Element?.Layout(g);
            }
        }

        return view.GetBounds(element);
    }

    internal override XView CreateContentView()
    {
        return new SplitDropDownView(this);
    }

    /// <summary>
    /// With flag true, the method recurses into each item's nested Items first, then makes element
    /// hot and every other content element not hot, starting from OpenItems by default. With flag
    /// false, only element is un-hotted.
    /// </summary>
    private void UpdateHotState(Element element, bool flag, IEnumerable<ISplitButtonDropDown> items = null)
    {
        if (flag)
        {
            if (items == null)
                items = OpenItems;

            foreach (ISplitButtonDropDown item in items)
            {
                // 设置当前菜单项的元素状态。
                UpdateHotState(element, true, item.Items);
                Element ce = item.ContentElement;
                if (ce == element)
                    element.IsHot = true;
                else
                    ce.IsHot = false;
            }
        }
        else
        {
            element.IsHot = false;
        }
    }

    private void OnItemOpenStateChanged(object a, EventArgs b)
    {
        // If the current item's part reports closed, the current item is cleared. If another part
        // reports open, it becomes current through the field, bypassing the setter's hot-state
        // update, and its element is inserted and set as the controller context.
        if (!IsClosing)
        {
            ISplitButtonPart splitItemContentElement = (ISplitButtonPart)a;
            if (splitItemContentElement.GetDropDown() == _currentItem && !splitItemContentElement.IsOpen)
            {
                // 取消操作
                IsClosing = true;
                ClearCurrentItem();
                IsClosing = false;
                return;
            }

            if (splitItemContentElement.IsOpen && splitItemContentElement.GetDropDown() != _currentItem)
            {
                _currentItem = splitItemContentElement.GetDropDown();
                _container.InsertElement(splitItemContentElement.GetElement());
                UpdateControllerContext(_currentItem);
            }
        }
    }

    /// <summary>
    /// With no current item, the method only stores null.
    /// </summary>
    private void ClearCurrentItem()
    {
        if (_currentItem != null)
            UpdateHotState(_currentItem.ContentElement, false);
        _currentItem = null;
    }

    private void SelectFirst()
    {
        CurrentItem = OpenItems[0];
        _container.ScrollOffset = DateTime.UtcNow.Ticks;
    }

    private void SelectLast()
    {
        CurrentItem = OpenItems[OpenItems.Count - 1];
        _container.ScrollOffset = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Wraps from the last item to the first. With no current item, or one missing from OpenItems
    /// (IndexOf gives -1, so -1 + 1 = 0), it picks index 0. Example with 3 items and current index
    /// 2: 3 is not less than 3, so the index becomes 0.
    /// </summary>
    private void SelectNext()
    {
        int index = 0;
        if (_currentItem != null)
        {
            int tempIndex = OpenItems.IndexOf(_currentItem) + 1;
            if (tempIndex < OpenItems.Count)
                index = tempIndex;
        }

        CurrentItem = OpenItems[index];
        _container.ScrollOffset = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// Wraps from the first item to the last, and starts at the last when nothing is current. A
    /// current item missing from OpenItems gives -1 - 1 = -2, which also picks the last.
    /// </summary>
    private void SelectPrevious()
    {
        int index = OpenItems.Count - 1;
        if (_currentItem != null)
        {
            int tempIndex = OpenItems.IndexOf(_currentItem) - 1;
            if (tempIndex >= 0)
                index = tempIndex;
        }

        CurrentItem = OpenItems[index];
        _container.ScrollOffset = DateTime.UtcNow.Ticks;
    }

    /// <summary>
    /// UpdateControllerContext passes this controller the item, or null to clear its context.
    /// </summary>
    private DropDownController Controller
    {
        get { return _owner.Owner.ItemsContainer; }
    }

    private void UpdateControllerContext(ISplitButtonDropDown item)
    {
        if (item == null)
        {
            Controller.SetContext(item);
            return;
        }
        Controller.SetContext(item);
    }

    /// <summary>
    /// Null until CreateRootElement has created the container.
    /// </summary>
    internal SplitButtonPanel DropDownElement
    {
        get { return _container as SplitButtonPanel; }
    }

    protected override C1.Win.Input.UIAutomation.UiaControl CreateAutomationControl()
    {
        // The as-cast gives null when the owner is not a SplitButtonControl.
        return new PaneProvider(this, DropDownOwner as SplitButtonControl);
    }
}
