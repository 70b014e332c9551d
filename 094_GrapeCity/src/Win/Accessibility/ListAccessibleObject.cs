/*
 * Exposes a list box to accessibility clients as three kinds of objects: the list itself, one
 * object per list item, and the status bar. Each object is built from an owner element and the
 * list box, and reads its bounds, text and state from them on every request. The list object
 * creates a new item object, carrying its index, each time a child is requested. Item objects pass
 * sibling navigation back up to the list object, which checks that the stored index still holds
 * the same item before stepping from it. Bounds are converted from the list renderer's coordinates
 * to screen coordinates.
 */
using System;

using System.Drawing;
using System.Text;
using GrapeCity.Win.Spread.InputMan.CellType;
using System.Windows.Forms;
using System.Globalization;

namespace GrapeCity.Win.Accessibility
{
    /// <summary>
    /// 为GcListBox提供支持的AccessibleObject
    /// </summary>
    internal class ListAccessibleObject : ListElementAccessibleObjectBase
    {
        /// <summary>
        /// 初始化ListAccessibleObject子类实例
        /// </summary>
        /// <param name="owner">与此无障碍对象相对应的GcListBox实例</param>
        /// <param name="listBox">与<class>ListAccessibleObject</class>有关的GcListBox实例</param>
        public ListAccessibleObject(GrapeCity.Win.Spread.InputMan.CellType.GcListBox owner, GcListBox listBox)
            : base(owner, listBox)
        {
        }

        /// <summary>
        /// 获取该元素在屏幕上的位置
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                if (ListBox != null)
                {
                    // The work area keeps its size, and only its location is mapped from view to
                    // screen coordinates.
                    var rect = ListBox.ListRender.WorkArea;
                    rect.Location = ListBox.ListRender.ViewToScreen(rect.Location);
                    return rect;
                }
                else
                {
                    return new Rectangle(new Point(0, 0), ListBox.ListRender.WorkArea.Size);
                }
            }
        }

        /// <summary>
        /// 获取此 <class>AccessibleObject</class> 的角色。
        /// </summary>
        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.List;
            }
        }

        /// <summary>
        /// 获取指定索引处的子Item无障碍对象。
        /// </summary>
        /// <param name="index">要返回的子Item的从零开始的索引。</param>
        /// <returns>
        /// 如果指定的索引有效，则为表示位于指定索引处的子Item的新 <class>AccessibleObject</class>；否则为
        /// null。
        /// </returns>
        protected override AccessibleObject GetChildCore(int index)
        {
            // Each call builds a new item object that records the index it was created at. The
            // object is not updated if the Items collection changes later, and NavigateChild
            // checks for this.
            if (index >= 0 && index < ListBox.Items.Count)
            {
                return new ListItemAccessibleObject(ListBox.Items[index], ListBox, index);
            }
            return null;
        }

        /// <summary>
        /// 返回此元素的子元素的数目。
        /// </summary>
        public override int GetChildCount()
        {
            // Gives one child per entry in Items, so the valid child indexes run from 0 to Count -
            // 1.
            return ListBox.Items.Count;
        }

        /// <summary>
        /// 导航(跳转到)基于另外一个跳转到child的东西。
        /// </summary>
        /// <param name="navDir">方向的枚举。</param>
        /// <param name="child">返回的基于navDir方向的child对象。</param>
        /// <returns>以navDir方向移动后的新的AccessibleObject或者Null</returns>
        internal AccessibleObject NavigateChild(AccessibleNavigation navDir, ListItemAccessibleObject child)
        {
            // Stays -1 unless the child's recorded index is in range and still refers to the same
            // ListItem.
            int newIndex = -1;
            if (child != null && child.Index > -1 && child.Index < ListBox.Items.Count)
            {
                // Guards against a stale child object whose item has since been moved or removed
                // from that index.
                if (ListBox.Items[child.Index] == child.ListItem)
                {
                    newIndex = child.Index;

                    // Backward directions step the index by -1 and forward ones by +1. Any other
                    // direction leaves it unchanged, which returns a new object for the same item.
                    switch (navDir)
                    {
                        case AccessibleNavigation.Left:
                        case AccessibleNavigation.Up:
                        case AccessibleNavigation.Previous:
                            newIndex = newIndex - 1;
                            break;
                        case AccessibleNavigation.Next:
                        case AccessibleNavigation.Right:
                        case AccessibleNavigation.Down:
                            newIndex = newIndex + 1;
                            break;
                    }

                    // For example, with 5 items and the child at index 4, Next gives 5, which is
                    // out of range, so this branch returns nothing.
                    if (newIndex >= 0 && newIndex < GetChildCount())
                    {
                        return GetChild(newIndex);
                    }
                }

                // Steps the index again from its current value. For a stale child, newIndex is
                // still -1, so a forward direction lands on 0 and returns the first item, while a
                // backward one gives -2.
                switch (navDir)
                {
                    case AccessibleNavigation.Left:
                    case AccessibleNavigation.Up:
                    case AccessibleNavigation.Previous:
                        newIndex = newIndex - 1;
                        break;
                    case AccessibleNavigation.Next:
                    case AccessibleNavigation.Right:
                    case AccessibleNavigation.Down:
                        newIndex = newIndex + 1;
                        break;
                }

                if (newIndex >= 0 && newIndex < GetChildCount())
                {
                    return GetChild(newIndex);
                }
            }
            // Also reached for a null child or an index outside the Items range.
            return null;
        }
    }

    /// <summary>
    /// 为GcListBox的ListItem客户对象提供支持的AccessibleObject
    /// </summary>
    internal class ListItemAccessibleObject : ListElementAccessibleObjectBase
    {
        /// <summary>
        /// The position in ListBox.Items at the moment the object was created. It is compared
        /// against the collection during navigation.
        /// </summary>
        private int _index = -1;

        /// <summary>
        /// 初始化ListItemAccessibleObject子类实例
        /// </summary>
        /// <param name="owner">与此无障碍对象相对应的ListItem实例</param>
        /// <param name="listBox">owner所在的GcListBox实例</param>
        /// <param name="index">与<class>ListItemAccessibleObject</class>有关的列表索引</param>
        public ListItemAccessibleObject(GrapeCity.Win.Spread.InputMan.CellType.ListItem owner, GcListBox listBox, int index)
            : base(owner, listBox)
        {
            _index = index;
        }

        internal int Index
        {
            get { return _index; }
        }

        /// <summary>
        /// The owner is cast with as, so this is null if the object was built for some other owner
        /// type.
        /// </summary>
        internal ListItem ListItem
        {
            get { return Owner as ListItem; }
        }

        /// <summary>
        /// 获取表项的大小。
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                if (ListBox != null)
                {
                    //直接在这里获取列表区域大小
                    var rect = ListItem.Bounds;
                    // Only the width is replaced, so every item reports the full work-area width
                    // while keeping its own height.
                    rect.Width = ListBox.ListRender.WorkArea.Width;//因为控件没有横向滚动条，所以得重新计算宽度
                    // Converts the item's logical position to viewport coordinates, then to view
                    // coordinates relative to the visible area, before the screen mapping on the
                    // next line.
                    rect.Location = ListBox.ListRender.ViewPortToView(ListBox.ListRender.LogicViewToViewPort(rect.Location));//相对控件的可显示区域左上角的位置
                    rect.Location = ListBox.ListRender.ViewToScreen(rect.Location);
                    return rect;
                }
                else
                {
                    return new Rectangle(new Point(0, 0), ListItem.Bounds.Size);
                }
            }
        }

        /// <summary>
        /// 获取或设置<class>AccessibleObject</class>的名称。
        /// </summary>
        public override string Name
        {
            get
            {
                // The name is built only when the grandparent is the list box's own accessible
                // object. For example, list box "list1", index 2 and text "Apple" give
                // "list1_2_Apple".
                var parent = Parent;
                if (parent != null)
                {
                    var listParent = parent.Parent as GcListBox.GcListBoxAccessibleObject;
                    if (listParent != null)
                    {
                        var sb = new StringBuilder();
                        sb.Append(listParent.ListBox.Name);
                        sb.Append("_");
                        // Formats the index with the invariant culture so the digits in the name
                        // do not depend on the current culture.
                        sb.Append(Index.ToString(CultureInfo.InvariantCulture));
                        sb.Append("_");
                        sb.Append(ListItem.Text);
                        return sb.ToString();
                    }
                }
                // Otherwise a non-empty base name wins, and the item text is the last fallback.
                if (!string.IsNullOrEmpty(base.Name))
                {
                    return base.Name;
                }
                else
                {
                    return ListItem.Text;
                }
            }
            // Assignments are ignored, so the name is always computed by the getter.
            set
            {
            }
        }

        /// <summary>
        /// 获取或设置 <class>AccessibleObject</class> 的值。
        /// 如果对象支持以文本格式（例如打开的 URL）显示的值，则 <class>AccessibleObject</class> 将属
        /// 性 <property>Value</property> 用于获取该值。
        /// </summary>
        public override string Value
        {
            get
            {
                // Always returns the item text, whatever was assigned through the setter.
                return ListItem.Text;
            }
            set
            {
                base.Value = value;
            }
        }

        private bool IsCheckBox
        {
            get
            {
                return ListItem.ShowCheckBox;
            }
        }

        public override AccessibleRole Role
        {
            get
            {
                // Items that show a check box are reported as check buttons instead of plain list
                // items.
                if (IsCheckBox)
                {
                    return AccessibleRole.CheckButton;
                }
                else
                {
                    return AccessibleRole.ListItem;
                }
            }
        }

        public override AccessibleStates State
        {
            get
            {
                // Starts from the base state and adds flags, so flags set by the base class are
                // kept.
                var state = base.State;
                state |= AccessibleStates.Focusable;
                // An item is reported as focused only while both the item and the list box hold
                // focus.
                if (ListItem.Focused && ListBox.Focused)
                {
                    state |= AccessibleStates.Focused;
                }
                if (!ListItem.Enabled)
                {
                    state |= AccessibleStates.Unavailable;
                }
                if (!ListItem.ActualVisible)
                {
                    state |= AccessibleStates.Invisible;
                }
                // Check-box items report their check state instead of selection. An unchecked box
                // adds no flag here.
                if (IsCheckBox)
                {
                    switch (ListItem.CheckState)
                    {
                        case CheckState.Checked:
                            state = state | AccessibleStates.Checked;
                            break;
                        case CheckState.Indeterminate:
                            state = state | AccessibleStates.Indeterminate;
                            state = state | AccessibleStates.Mixed;
                            break;
                    }
                }
                else
                {
                    // Only items without a check box are marked Selectable, and Selected is added
                    // when the item is selected.
                    state |= AccessibleStates.Selectable;
                    if (ListItem.Selected)
                        state |= AccessibleStates.Selected;
                }
                return state;
            }
        }

        /// <summary>
        /// 获取ListItem无障碍对象沿某一方向跳转到的其他对象。
        /// </summary>
        /// <param name="navdir">Enumerated direction in which to navigate.</param>
        /// <returns>以navDir方向移动后的新的AccessibleObject或者Null</returns>
        public override AccessibleObject Navigate(AccessibleNavigation navdir)
        {
            //获取父节点(ListAccessibleObject)
            var parentAccessible = Parent as ListAccessibleObject;
            // Navigation works only when the parent is the list object; any other parent gives
            // null.
            if (parentAccessible != null)
            {
                switch (navdir)
                {
                    case AccessibleNavigation.Left:
                    case AccessibleNavigation.Up:
                    case AccessibleNavigation.Previous:
                    case AccessibleNavigation.Next:
                    case AccessibleNavigation.Right:
                    case AccessibleNavigation.Down:
                        return parentAccessible.NavigateChild(navdir, this);
                    // Items have no children, so FirstChild and LastChild fall through to null, as
                    // do all other directions.
                    case AccessibleNavigation.FirstChild:
                    case AccessibleNavigation.LastChild:
                        break;
                }
            }
            return null;
        }
    }

    /// <summary>
    /// 为GcListBox的StatusBar客户对象提供支持的AccessibleObject
    /// </summary>
    internal class ListStatusBarAccessibleObject : ListElementAccessibleObjectBase
    {
        /// <summary>
        /// 初始化ListStatusBarAccessibleObject子类实例
        /// </summary>
        /// <param name="owner">与此无障碍对象相对应的StatusBar实例</param>
        /// <param name="listBox">owner所在的GcListBox实例</param>
        public ListStatusBarAccessibleObject(GrapeCity.Win.Spread.InputMan.CellType.StatusBar owner, GcListBox listBox)
            : base(owner, listBox)
        {
        }
#pragma warning disable //忽略编译器警告
        /// <summary>
        /// Null when the owner is not a StatusBar.
        /// </summary>
        private GrapeCity.Win.Spread.InputMan.CellType.StatusBar StatusBar
        {
            get
            {
                return Owner as GrapeCity.Win.Spread.InputMan.CellType.StatusBar;
            }
        }
#pragma warning restore

        /// <summary>
        /// 获取StatusBar元素在屏幕上的位置
        /// </summary>
        public override Rectangle Bounds
        {
            get
            {
                if (ListBox != null)
                {
                    // The strip is measured inside the list border's client area, in list box
                    // client coordinates.
                    var rect = ListBox.ListFrame.ListBorder.ClientRectangle;//获取列表边框的区域
                    if (!rect.IsEmpty)
                    {
                        // Takes a strip as wide as the border area with the status bars' height,
                        // aligned to its bottom. For example, a border area of (0, 0, 200, 150)
                        // with height 20 gives (0, 130, 200, 20).
                        var barRect = new Rectangle(rect.X, rect.Bottom - ListBox.ListFrame.StatusBars.Height, rect.Width, ListBox.ListFrame.StatusBars.Height);
                        return ListBox.RectangleToScreen(barRect);
                    }
                }
                // Also returned when the border area is empty, so a status bar with no layout yet
                // reports no bounds.
                return Rectangle.Empty;
            }
        }

        /// <summary>
        /// 获取此 <class>AccessibleObject</class> 的角色。
        /// </summary>
        public override AccessibleRole Role
        {
            get
            {
                return AccessibleRole.StaticText;
            }
        }

        public override string Value
        {
            // Reads the status bar text on every request. The setter discards assignments.
            get { return StatusBar.Text; }
            set { }
        }

        /// <summary>
        /// 获取一个值，该值表示可访问对象的当前状态。
        /// </summary>
        public override AccessibleStates State
        {
            get
            {
                var state = base.State;
                // The status bar is always reported as read-only, with Invisible added when it is
                // hidden.
                state |= AccessibleStates.ReadOnly;
                if (!StatusBar.Visible)
                {
                    state |= AccessibleStates.Invisible;
                }
                return state;
            }
        }
    }
}
