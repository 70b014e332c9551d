/*
 * Owner-drawn list control that keeps its items in one ItemEntryList, where each entry carries the
 * item object plus Selected and Hovered flags. ItemCollection edits that list, while
 * CheckedIndexCollection and CheckedItemCollection scan it for selected entries in list order.
 * Selection changes go through SetSelectedIndex into RaiseSelectionChanged, which brings the flags
 * in line with SelectedIndex, repaints and fires SelectedIndexChanged. Painting, hit-testing and
 * item bounds all assume rows of ItemHeight stacked from the top of the client area. Mouse clicks
 * pick single, toggle or Shift-range selection from SelectionMode and the modifier keys.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;

[
DefaultBindingProperty("SelectedValue"),
DefaultEvent("SelectedIndexChanged"),
DefaultProperty("Items")
]
class ListBoxControl : ControlBase
{
    /// <summary>
    /// These are created on the first read of Items, CheckedIndices and CheckedItems respectively;
    /// all three are views over entries and hold no items of their own.
    /// </summary>
    private ItemCollection items;
    private CheckedIndexCollection checkedIndices;
    private CheckedItemCollection checkedItems;
    /// <summary>
    /// Nesting depth of BeginUpdate calls; while it is above zero, CompleteUpdate skips layout and
    /// repaint.
    /// </summary>
    private int _updateCount;
    private ItemEntryList entries = new ItemEntryList();
    private Color selectedForeColor = SystemColors.HighlightText;
    private Color selectedBackgroundColor = SystemColors.Highlight;
    /// <summary>
    /// Used only once ItemHeight has been assigned; until then isItemHeightSet is false and rows
    /// take Font.Height.
    /// </summary>
    private int itemHeight = 13;
    private bool isItemHeightSet = false;
    private SelectionMode selectionMode = SelectionMode.One;
    /// <summary>
    /// The current index, with -1 for none. In the multi modes, when any entry is selected,
    /// SetSelectedIndex sets it to the lower of the requested index and the first selected entry.
    /// </summary>
    private int _selectedIndex = -1;
    /// <summary>
    /// Anchor for Shift-click ranges in MultiExtended; the click handlers update it after each
    /// selection change.
    /// </summary>
    private int _previousSelectedIndex = -1;
    private bool sorted;
    private bool hoverSelectionVisible;
    /// <summary>
    /// Key object for the handler in the inherited Events list.
    /// </summary>
    private static readonly object EventSelectedIndexChanged = new object();

    public event EventHandler SelectedIndexChanged
    {
        add { Events.AddHandler(EventSelectedIndexChanged, value); }
        remove { Events.RemoveHandler(EventSelectedIndexChanged, value); }
    }

    public Color SelectionForeColor
    {
        get { return selectedForeColor; }
        set
        {
            if (selectedForeColor != value)
            {
                selectedForeColor = value;
                Refresh();
            }
        }
    }

    public Color SelectionBackColor
    {
        get { return selectedBackgroundColor; }
        set
        {
            if (selectedBackgroundColor != value)
            {
                selectedBackgroundColor = value;
                Refresh();
            }
        }
    }

    public int ItemHeight
    {
        get
        {
            if (isItemHeightSet == false)
            {
                return Font.Height;
            }
            else
            {
                return itemHeight;
            }
        }
        set
        {
            // The first assignment always takes effect, even when it equals the stored 13, because
            // it also switches rows off Font.Height; later equal assignments are ignored.
            if (itemHeight != value || !isItemHeightSet)
            {
                itemHeight = value;
                isItemHeightSet = true;
                Refresh();
            }
        }
    }

    public SelectionMode SelectionMode
    {
        get { return selectionMode; }
        set
        {
            if (selectionMode != value)
            {
                selectionMode = value;
                // Switching mode reconciles the existing flags: the multi modes leave them as they
                // are, None clears them, and One reduces them through SetSelectedIndex.
                switch (selectionMode)
                {
                    case SelectionMode.MultiSimple:
                        break;
                    case SelectionMode.MultiExtended:
                        break;
                    case SelectionMode.None:
                        // Flags are cleared here directly, since SetSelectedIndex does nothing
                        // when the index is already -1.
                        foreach (ItemEntryList.ItemEntry item in Entries)
                        {
                            item.Selected = false;
                        }
                        SetSelectedIndex(-1, true);
                        break;
                    case SelectionMode.One:
                        // With entries 1, 4 and 6 selected and SelectedIndex 1, maxIndex becomes
                        // 6. SetSelectedIndex then runs RaiseSelectionChanged, which in One mode
                        // clears every flag and marks only entry 6. With nothing selected,
                        // maxIndex stays -1 and the selection ends up at -1.
                        int maxIndex = -1;
                        foreach (int i in CheckedIndices)
                        {
                            if (i > maxIndex)
                            {
                                maxIndex = i;
                            }
                        }
                        SetSelectedIndex(maxIndex, true);
                        break;
                }
            }
        }
    }

    public bool HoverHighlight
    {
        get { return hoverSelectionVisible; }
        set
        {
            if (hoverSelectionVisible != value)
            {
                hoverSelectionVisible = value;
                // Both flags are reset because the highlight source changes: RaiseSelectionChanged
                // marks Selected when hover highlighting is off and Hovered when it is on, and
                // DrawItem paints either.
                foreach (ItemEntryList.ItemEntry item in Entries)
                {
                    item.Selected = false;
                    item.Hovered = false;
                }
                Refresh();
            }
        }
    }

    [DefaultValue(false)]
    public bool Sorted
    {
        get { return sorted; }
        set
        {
            if (sorted != value)
            {
                sorted = value;
                // Sorting runs only when switching to true with at least one item; switching back
                // to false leaves the current order in place.
                if (sorted == true && items != null && items.Count >= 1)
                {
                    SortItems();
                    Refresh();
                }
            }
        }
    }

    [
    DesignerSerializationVisibility(DesignerSerializationVisibility.Content),
    Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))
    ]
    public ItemCollection Items
    {
        get
        {
            if (items == null)
            {
                items = CreateItemCollection();
            }
            return items;
        }
    }

    public CheckedIndexCollection CheckedIndices
    {
        get
        {
            if (checkedIndices == null)
            {
                checkedIndices = new CheckedIndexCollection(this);
            }
            return checkedIndices;
        }
    }

    public CheckedItemCollection CheckedItems
    {
        get
        {
            if (checkedItems == null)
            {
                checkedItems = new CheckedItemCollection(this);
            }
            return checkedItems;
        }
    }

    internal ItemEntryList Entries
    {
        get { return entries; }
    }

    public int SelectedIndex
    {
        get { return _selectedIndex; }
        set
        {
            // Accepts -1 through Count - 1: with three items, 3 throws while -1 clears the
            // selection.
            if (value < -1 || value > Items.Count - 1)
            {
                throw new ArgumentOutOfRangeException();
            }
            SetSelectedIndex(value, true);
        }
    }

    public object SelectedItem
    {
        get
        {
            if (SelectedIndex == -1)
            {
                return null;
            }
            return Items[SelectedIndex];
        }
        set
        {
            if (Items[SelectedIndex] != value)
            {
                Items[SelectedIndex] = value;
            }
        }
    }

    protected override Size GetPreferredSize(Size proposedSize)
    {

        // The proposed size is ignored. Height is ItemHeight times the item count and width is the
        // widest item text, so five items at height 13 ask for 65 pixels and an empty list asks
        // for 0 by 0.
        proposedSize = new Size(0, ItemHeight * Items.Count);

        foreach (ItemEntryList.ItemEntry item in Entries)
        {
            Size size = TextRenderer2.GetTextBounds(GetItemText(item.Item), Font, GetItemStyle());
            if (size.Width > proposedSize.Width)
            {
                proposedSize.Width = size.Width;
            }
        }

        return proposedSize;
    }

    protected virtual ItemCollection CreateItemCollection()
    {
        return new ItemCollection(this);
    }

    /// <summary>
    /// Sorts by ItemEntry.CompareTo, a case-sensitive current-culture comparison of each item's
    /// ToString text; Selected and Hovered flags move with their entries.
    /// </summary>
    protected virtual void SortItems()
    {
        Entries.Sort();
    }

    public void BeginUpdate()
    {
        _updateCount++;
    }

    /// <summary>
    /// BeginUpdate and EndUpdate nest. After Begin, Begin, End the count is 1 and nothing repaints;
    /// the second End reaches 0 and runs CompleteUpdate once. An extra EndUpdate at 0 is ignored.
    /// </summary>
    public void EndUpdate()
    {
        if (_updateCount <= 0)
        {
            return;
        }
        _updateCount--;
        if (_updateCount == 0)
        {
            CompleteUpdate();
        }
    }

    /// <summary>
    /// Called by ItemCollection after each change. Inside an update block it does nothing, so
    /// AddItems gets one layout and one repaint for the whole batch.
    /// </summary>
    internal void CompleteUpdate()
    {
        if (_updateCount == 0)
        {
            PerformLayout();
            Refresh(true);
        }
    }

    /// <summary>
    /// Null items show as an empty string, which is also the text that searches compare against.
    /// </summary>
    private string GetItemText(object item)
    {
        if (item != null)
        {
            return item.ToString();
        }
        return "";
    }

    /// <summary>
    /// Case-insensitive prefix search in the current culture, starting after startIndex.
    /// </summary>
    public int FindItemFrom(string s, int startIndex)
    {
        return FindStringInternal(s, Items, startIndex, false);
    }

    /// <summary>
    /// A startIndex of -1 makes the search begin at item 0.
    /// </summary>
    public int FindItem(string s)
    {
        return FindItemFrom(s, -1);
    }

    public int FindExactFrom(string s, int startIndex)
    {
        return FindStringInternal(s, items, startIndex, true);
    }

    public int FindExact(string s)
    {
        return FindExactFrom(s, -1);
    }

    /// <summary>
    /// Searches in a ring: it begins after startIndex, wraps from the last item to the first, and
    /// ends after testing startIndex itself. With four items and startIndex 1 it tests 2, 3, 0, 1;
    /// with -1 it tests 0 to 3 once. startIndex must lie between -1 and Count - 2, and null text or
    /// an empty list returns -1.
    /// </summary>
    private int FindStringInternal(string str, System.Collections.IList items, int startIndex, bool isExact)
    {
        if (str == null || items == null || items.Count == 0)
        {
            return -1;
        }

        if (startIndex < -1 || startIndex >= items.Count - 1)
        {
            throw new ArgumentOutOfRangeException("Bad startIndex");
        }

        int len = str.Length;
        // An empty search string switches to exact matching, so it finds only items whose text is
        // empty; a zero-length prefix compare would otherwise match the first item tested.
        if (len == 0)
        {
            isExact = true;
        }

        int index = startIndex;
        do
        {
            ++index;

            if (isExact)
            {
                if (string.Compare(str, GetItemText(items[index]), true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    return index;
                }
            }
            else
            {
                // Compares at most len characters from the start of each text, so ap finds Apple,
                // while a text shorter than the search string does not match.
                if (string.Compare(str, 0, GetItemText(items[index]), 0, len, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    return index;
                }
            }
            // Setting index to -1 makes the next ++index test item 0.
            if (index == items.Count - 1)
            {
                index = -1;
            }
        }
        while (index != startIndex);
        return -1;
    }

    /// <summary>
    /// Moves the current index and raises the change when the index differs. In the multi modes
    /// with something selected, the index becomes the lower of index and the first selected entry:
    /// with entries 2 and 5 selected, index 4 yields 2 and marks entry 4 when isSetFocus is true,
    /// while index 1 yields 1. One mode updates only when isSetFocus is true but still raises the
    /// event; None forces -1.
    /// </summary>
    private void SetSelectedIndex(int index, bool isSetFocus)
    {
        if (_selectedIndex != index)
        {
            switch (SelectionMode)
            {
                case SelectionMode.MultiSimple:
                case SelectionMode.MultiExtended:
                    if (CheckedIndices.Count > 0)
                    {
                        int selectCount = CheckedIndices[0];
                        _selectedIndex = (selectCount > index) ? index : selectCount;
                        if (selectCount != index && isSetFocus && index != -1)
                        {
                            Entries[index].Selected = true;
                        }
                    }
                    else
                    {
                        _selectedIndex = index;
                    }
                    break;
                case SelectionMode.One:
                    if (isSetFocus)
                    {
                        _selectedIndex = index;
                    }
                    break;
                case SelectionMode.None:
                default:
                    _selectedIndex = -1;
                    break;
            }
            RaiseSelectionChanged(EventArgs.Empty);
            return;
        }
        // For the same index in a multi mode, if that entry's flag was just cleared, the index
        // falls back to the first entry still selected, or to -1 from CheckedIndices when none
        // remains. For example, toggling off row 3 while it is current moves the index to the
        // first remaining selected row.
        if (SelectionMode == SelectionMode.MultiSimple || SelectionMode == SelectionMode.MultiExtended)
        {
            if (index != -1 && Entries[index].Selected == false)
            {
                _selectedIndex = CheckedIndices[0];
                RaiseSelectionChanged(EventArgs.Empty);
            }
        }
    }

    public bool IsSelected(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }
        if (Entries == null)
        {
            return false;
        }
        if (Entries[index].Selected == false)
        {
            return false;
        }
        return true;
    }

    public void SetItemSelected(int index, bool value)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }

        if (SelectionMode == SelectionMode.None)
        {
            throw new System.InvalidOperationException("Invalid selection mode");
        }

        // Selecting clears the other flags in One mode, then sets the flag and goes through the
        // SelectedIndex setter. Deselecting an unselected entry does nothing. Deselecting the
        // current entry moves the index to the first remaining selected entry, or -1, before the
        // event fires.
        if (value)
        {
            if (SelectionMode == SelectionMode.One)
            {
                foreach (var item in Entries)
                {
                    item.Selected = false;
                }
            }
            Entries[index].Selected = true;
            SelectedIndex = index;
            return;
        }
        if (Entries[index].Selected)
        {
            Entries[index].Selected = value;
            if (_selectedIndex == index)
            {
                _selectedIndex = CheckedIndices[0];
            }
            RaiseSelectionChanged(EventArgs.Empty);
        }
    }

    /// <summary>
    /// This goes through the setter, so nothing is raised when the index is already -1.
    /// </summary>
    public void ClearSelection()
    {
        SelectedIndex = -1;
    }

    /// <summary>
    /// Brings the flags in line with SelectedIndex before handlers run. At -1 every Selected flag
    /// is cleared. Otherwise One mode first clears all flags and hover marks, and then the current
    /// entry gets Selected, or Hovered when hover highlighting is on. The multi modes only add the
    /// current entry's flag and keep the rest.
    /// </summary>
    protected void RaiseSelectionChanged(EventArgs e)
    {
        if (SelectedIndex == -1)
        {
            foreach (ItemEntryList.ItemEntry item1 in Entries)
            {
                item1.Selected = false;
            }
        }
        else
        {
            if (SelectionMode == SelectionMode.One)
            {
                foreach (ItemEntryList.ItemEntry item in Entries)
                {
                    item.Selected = false;
                    item.Hovered = false;
                }
            }
            ItemEntryList.ItemEntry selectedItem = Entries[SelectedIndex];
            if (!HoverHighlight)
            {
                selectedItem.Selected = true;
            }
            else
            {
                selectedItem.Hovered = true;
            }
        }
        Refresh();
        EventHandler handler = (EventHandler)Events[EventSelectedIndexChanged];
        if (handler != null)
        {
            handler(this, e);
        }
    }

    public bool IsHovered(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }
        // Hover marks count only while HoverHighlight is on.
        if (HoverHighlight && Entries[index].Hovered)
        {
            return true;
        }
        return false;
    }

    public int GetItemHeight(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }

        // Every row has the same height; index is only range-checked.
        return ItemHeight;
    }

    /// <summary>
    /// Retrieves a rectangle representing the bounds of the spedified item.
    /// </summary>
    /// <param name="index">A zero-based index of the item for wich to retrieve the bounding rectangle.</param>
    /// <returns>A <see cref="Rectangle"/> that represents the bounding rectangle of the spedified item.</returns>
    public Rectangle GetItemBounds(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }
        // y is index times ItemHeight, x is 0 and the width is the full client width: index 3 with
        // height 13 gives (0, 39, ClientWidth, 13).
        int y = 0, x = 0, width = 0, height = 0;
        for (int i = 0; i < index; i++)
        {
            y += ItemHeight;
        }
        width = ClientRectangle.Width;
        height = ItemHeight;
        return new Rectangle(x, y, width, height);
    }

    /// <summary>
    /// Walks the rows down from y = 0 in steps of ItemHeight; with height 13, a point at y 30 lies
    /// in row 2 (26 to 38). Points outside the client area or below the last row return -1.
    /// </summary>
    public int GetIndexAtPoint(Point pt)
    {
        if (!ClientRectangle.Contains(pt))
        {
            return -1;
        }
        Rectangle rect = ClientRectangle;
        Rectangle itemBounds = new Rectangle(0, 0, rect.Width, ItemHeight);
        for (int i = 0; i < Items.Count; i++)
        {
            if (itemBounds.Contains(pt))
            {
                return i;
            }
            itemBounds.Offset(0, ItemHeight);
        }
        return -1;
    }

    public int GetIndexAtPosition(int x, int y)
    {
        return GetIndexAtPoint(new Point(x, y));
    }

    protected override void PaintContent(PaintContextEventArgs e)
    {
        BackgroundRenderer.DrawRectangle(e.Context.Graphics, GetBackgroundColor(), ClientRectangle);
        int width = Width;
        int x = 0;
        // Rows are drawn from the top until the items run out or the next row would start at or
        // past Height. With Height 30 and a row height of 13, rows start at 0, 13 and 26; the
        // third is clipped, and the loop stops because 39 is past 30.
        for (int y = 0, i = 0; y < Height && i < Items.Count; y += ItemHeight)
        {
            Rectangle bounds = new Rectangle(x, y, width, ItemHeight);
            DrawItem(e, bounds, i);
            i++;
            if (y + ItemHeight >= Height)
            {
                break;
            }
        }
    }

    protected virtual void DrawItem(PaintContextEventArgs e, Rectangle bounds, int index)
    {
        // A row is highlighted when it is Selected, or when it is Hovered while hover highlighting
        // is on.
        if (Entries[index].Selected || (HoverHighlight && Entries[index].Hovered))
        {
            BackgroundRenderer.DrawRectangle(e.Context.Graphics, SelectionBackColor, bounds);
            TextRenderer2.DrawText(e.Context.Graphics, GetItemText(Items[index]), Font, bounds,
                ContentAlignment.MiddleLeft, GetItemStyle(), SelectionForeColor);
        }
        else
        {
            TextRenderer2.DrawText(e.Context.Graphics, GetItemText(Items[index]), Font, bounds,
                ContentAlignment.MiddleLeft, GetItemStyle(), GetForeColor());
        }
    }

    protected virtual TextStyle GetItemStyle()
    {
        return TextStyle.Default;
    }

    protected override void OnMouseMove(MouseEventArgs e)
    {
        // Hover tracking runs only with HoverHighlight on. If the row under the pointer is already
        // hovered, nothing repaints; otherwise the other hovered flags are cleared, the new row is
        // marked and the control refreshes. base.OnMouseMove runs once on every path.
        if (ClientRectangle.Contains(new Point(e.X, e.Y)) && HoverHighlight)
        {
            int index = GetIndexAtPosition(e.X, e.Y);
            if (index != -1)
            {
                foreach (var item in Entries)
                {
                    if (item.Hovered)
                    {
                        if (item == Entries[index])
                        {
                            base.OnMouseMove(e);
                            return;
                        }
                        item.Hovered = false;
                    }
                }

                Entries[index].Hovered = true;
                Refresh();
            }
        }
        base.OnMouseMove(e);
    }

    protected override void OnMouseDown(MouseEventArgs e)
    {
        // Click handling depends on HoverHighlight. With it off, a hit on a row picks a rule from
        // SelectionMode and, in MultiExtended, from the modifier keys; clicks outside the rows or
        // in None mode change nothing. With it on, every Selected flag is cleared and the clicked
        // row, or -1, becomes the index.
        Point pt = new Point(e.X, e.Y);
        int index = GetIndexAtPoint(pt);
        if (HoverHighlight == false)
        {
            if (index != -1 && SelectionMode != SelectionMode.None)
            {
                if (SelectionMode == SelectionMode.One)
                {
                    foreach (var item in Entries)
                    {
                        item.Selected = false;
                    }
                    Entries[index].Selected = true;
                    SelectedIndex = index;
                    _previousSelectedIndex = SelectedIndex;
                }
                else if (SelectionMode == SelectionMode.MultiSimple)
                {
                    // Toggles the row; passing !state tells SetSelectedIndex whether the row has
                    // just turned on.
                    bool state = Entries[index].Selected;
                    Entries[index].Selected = !state;

                    SetSelectedIndex(index, !state);
                    _previousSelectedIndex = SelectedIndex;
                }
                else if (SelectionMode == SelectionMode.MultiExtended)
                {
                    // A plain click selects one row, exactly Control toggles, and any combination
                    // that includes Shift, Control+Shift among them, selects a range.
                    if (Container.Keyboard.Modifiers == Keys.None)
                    {
                        foreach (var item in Entries)
                        {
                            item.Selected = false;
                        }
                        Entries[index].Selected = true;
                        SelectedIndex = index;
                        _previousSelectedIndex = SelectedIndex;
                    }
                    else if (Container.Keyboard.Modifiers == Keys.Control)
                    {
                        bool state = Entries[index].Selected;
                        Entries[index].Selected = !state;
                        SetSelectedIndex(index, !state);
                        _previousSelectedIndex = SelectedIndex;
                    }
                    else if ((Container.Keyboard.Modifiers & Keys.Shift) != 0)
                    {
                        // Clears the previous range between the anchor and SelectedIndex, then
                        // marks the new one, with Math.Max turning a -1 into 0. With SelectedIndex
                        // 2 and anchor 2, a Shift-click on 5 clears row 2, marks rows 2 to 5 and
                        // makes 5 the anchor; a following Shift-click on 3 clears rows 2 to 5 and
                        // marks rows 2 and 3.
                        int start = Math.Max(_previousSelectedIndex > SelectedIndex ? SelectedIndex : _previousSelectedIndex, 0);
                        int end = Math.Max(_previousSelectedIndex < SelectedIndex ? SelectedIndex : _previousSelectedIndex, 0);
                        for (int i = start; i <= end; i++)
                        {
                            Entries[i].Selected = false;
                        }

                        _previousSelectedIndex = index;
                        start = Math.Max(_previousSelectedIndex > SelectedIndex ? SelectedIndex : _previousSelectedIndex, 0);
                        end = _previousSelectedIndex < SelectedIndex ? SelectedIndex : _previousSelectedIndex;
                        for (int i = start; i <= end; i++)
                        {
                            Entries[i].Selected = true;
                        }
                        // SetSelectedIndex is pointed at the lower end of the range; passing false
                        // keeps it from marking another row.
                        SetSelectedIndex(start, false);
                    }
                }
                Refresh();
            }
        }
        else
        {
            foreach (var item in Entries)
            {
                item.Selected = false;
            }
            SelectedIndex = index;
            _previousSelectedIndex = SelectedIndex;
        }
        base.OnMouseDown(e);
    }

    protected override void OnKeyDown(KeyEventArgs e)
    {
        base.OnKeyDown(e);
    }

    /// <summary>
    /// IList face of the owner's entries: it holds no items itself, and each change is followed by
    /// CompleteUpdate or Refresh on the owner.
    /// </summary>
    internal class ItemCollection : IList, ICollection, IEnumerable
    {
        private ListBoxControl owner;

        protected ListBoxControl Owner
        {
            get { return owner; }
        }

        public ItemCollection(ListBoxControl owner)
        {
            this.owner = owner;
        }

        public ItemCollection(ListBoxControl owner, object[] items)
            : this(owner)
        {
            AddRange(items);
        }

        public ItemCollection(ListBoxControl owner, ItemCollection items)
            : this(owner)
        {
            AddCollection(items);
        }

        public object this[int index]
        {
            get { return Owner.Entries[index].Item; }
            set
            {
                // Replaces the entry when the stored object differs by reference, so the slot's
                // Selected and Hovered flags start false again; the item stays at index even when
                // Sorted is on.
                if (Owner.Entries[index].Item != value)
                {
                    Owner.Entries.RemoveAt(index);
                    Owner.Entries.Insert(index, new ItemEntryList.ItemEntry(value));
                    Owner.CompleteUpdate();
                }
            }
        }

        public int Count
        {
            get { return Owner.Entries.Count; }
        }

        public bool IsReadOnly
        {
            get { return false; }
        }

        public virtual int Add(object item)
        {
            int index = 0;
            // Unsorted lists append. Sorted lists binary-search by item text and insert at the
            // complement of a negative result: adding b to a, c returns ~1 = -2, which complements
            // back to 1. The returned index is where the item landed.
            if (!Owner.Sorted)
            {
                Owner.Entries.Add(new ItemEntryList.ItemEntry(item));
                index = Owner.Entries.Count - 1;
            }
            else
            {
                if (Count > 0)
                {
                    index = Owner.Entries.BinarySearch(new ItemEntryList.ItemEntry(item));
                    if (index < 0)
                    {
                        index = ~index;
                    }
                }
                Owner.Entries.Insert(index, new ItemEntryList.ItemEntry(item));
            }
            Owner.CompleteUpdate();
            return index;
        }

        public void AddRange(object[] items)
        {
            AddItems(items);
        }

        public void AddCollection(ItemCollection items)
        {
            AddItems(items);
        }

        /// <summary>
        /// Wraps the adds in BeginUpdate and EndUpdate so the per-item CompleteUpdate calls do
        /// nothing and one layout and repaint follow the batch; the finally block ends the update
        /// even when an Add throws.
        /// </summary>
        private void AddItems(ICollection items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }
            try
            {
                Owner.BeginUpdate();
                foreach (object item in items)
                {
                    Add(item);
                }
            }
            finally
            {
                Owner.EndUpdate();
            }
        }

        public void Clear()
        {
            Owner.Entries.Clear();
            // Writes the index field directly instead of going through SetSelectedIndex, so no
            // SelectedIndexChanged handler runs.
            Owner._selectedIndex = -1;
            Owner.Refresh();
        }

        public bool Contains(object item)
        {
            return IndexOf(item) >= 0;
        }

        public void CopyItemsTo(object[] destination, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                destination[i + arrayIndex] = this[i];
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new ItemEnumerator(this);
        }

        /// <summary>
        /// Uses object.Equals, so value-equal items match; the indexer and CheckedItems compare by
        /// reference instead.
        /// </summary>
        public int IndexOf(object item)
        {
            return Owner.Entries.FindIndex(entry => Equals(entry.Item, item));
        }

        public void Insert(int index, object item)
        {
            // With Sorted on, index is ignored and the item goes to the end.
            if (Owner.Sorted)
            {
                Owner.Entries.Add(new ItemEntryList.ItemEntry(item));
            }
            else
            {
                Owner.Entries.Insert(index, new ItemEntryList.ItemEntry(item));
            }
            Owner.Refresh();
        }

        public void Remove(object item)
        {
            int index = IndexOf(item);
            if (index >= 0)
            {
                Owner.Entries.RemoveAt(index);
                Owner.Refresh();
            }
        }

        public void RemoveAt(int index)
        {
            Owner.Entries.RemoveAt(index);
            Owner.Refresh();
        }

        void ICollection.CopyTo(Array destination, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                destination.SetValue(this[i], i + arrayIndex);
            }
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        /// <summary>
        /// Reads through the live collection by position, so adds or removals during enumeration
        /// shift what later steps return. Current throws before the first MoveNext and once
        /// MoveNext has returned false.
        /// </summary>
        internal class ItemEnumerator : IEnumerator
        {
            private ItemCollection collection;
            private int position = -1;

            public ItemEnumerator(ItemCollection collection)
            {
                this.collection = collection;
            }

            public object Current
            {
                get
                {
                    if (position == -1 || position == collection.Count)
                    {
                        throw new InvalidOperationException();
                    }
                    return collection[position];
                }
            }

            public bool MoveNext()
            {
                position++;
                if (position < collection.Count)
                {
                    return true;
                }
                position = collection.Count;
                return false;
            }

            public void Reset()
            {
                position = -1;
            }
        }
    }

    /// <summary>
    /// Read-only view of the items whose entries are Selected, in list order; each member rescans
    /// all entries, so CopyTo costs one scan per element.
    /// </summary>
    internal class CheckedItemCollection : ICollection, IEnumerable
    {
        private ListBoxControl owner;

        public CheckedItemCollection(ListBoxControl owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException();
            }
            this.owner = owner;
        }

        public virtual void Detach()
        {
            owner = null;
        }

        public object this[int index]
        {
            // Returns the item of the index-th selected entry: with entries 1 and 4 selected,
            // this[1] is entry 4's item, and an index past the last selected entry throws.
            get
            {
                int position = 0;
                for (int i = 0; i < owner.Entries.Count; i++)
                {
                    if (!owner.Entries[i].Selected)
                    {
                        continue;
                    }
                    if (position == index)
                    {
                        return owner.Entries[i].Item;
                    }
                    position++;
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        public int Count
        {
            get
            {
                int count = 0;
                foreach (ItemEntryList.ItemEntry entry in owner.Entries)
                {
                    if (entry.Selected)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public bool IsReadOnly2
        {
            get { return true; }
        }

        public bool Contains2(object item)
        {
            foreach (ItemEntryList.ItemEntry entry in owner.Entries)
            {
                if (entry.Selected && entry.Item == item)
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(Array destination, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                destination.SetValue(this[i], i + arrayIndex);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new CheckedItemEnumerator(this);
        }

        public int IndexOf2(object item)
        {
            int position = 0;
            foreach (ItemEntryList.ItemEntry entry in owner.Entries)
            {
                if (!entry.Selected)
                {
                    continue;
                }
                if (entry.Item == item)
                {
                    return position;
                }
                position++;
            }
            return -1;
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        internal class CheckedItemEnumerator : IEnumerator
        {
            private CheckedItemCollection collection;
            private int position = -1;

            public CheckedItemEnumerator(CheckedItemCollection collection)
            {
                this.collection = collection;
            }

            public object Current
            {
                get
                {
                    if (position == -1 || position == collection.Count)
                    {
                        throw new InvalidOperationException();
                    }
                    return collection[position];
                }
            }

            public bool MoveNext()
            {
                position++;
                if (position < collection.Count)
                {
                    return true;
                }
                position = collection.Count;
                return false;
            }

            public void Reset()
            {
                position = -1;
            }
        }
    }

    /// <summary>
    /// Read-only view that maps positions among the selected entries to list indices, rescanning
    /// the entries on every call.
    /// </summary>
    internal class CheckedIndexCollection : ICollection, IEnumerable
    {
        private ListBoxControl owner;

        public CheckedIndexCollection(ListBoxControl owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException();
            }
            this.owner = owner;
        }

        public virtual void Detach()
        {
            owner = null;
        }

        public int this[int index]
        {
            // With entries 1, 4 and 6 selected, this[0] is 1 and this[2] is 6. Past the end it
            // returns -1 instead of throwing, which SetSelectedIndex and SetItemSelected rely on
            // through CheckedIndices[0] when nothing is selected.
            get
            {
                int position = 0;
                for (int i = 0; i < owner.Entries.Count; i++)
                {
                    if (!owner.Entries[i].Selected)
                    {
                        continue;
                    }
                    if (position == index)
                    {
                        return i;
                    }
                    position++;
                }
                return -1;
            }
        }

        public int Count
        {
            get
            {
                int count = 0;
                foreach (ItemEntryList.ItemEntry entry in owner.Entries)
                {
                    if (entry.Selected)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public bool IsReadOnly3
        {
            get { return true; }
        }

        public bool IsChecked(int index)
        {
            return owner.Entries[index].Selected;
        }

        public void CopyTo(Array destination, int arrayIndex)
        {
            for (int i = 0; i < Count; i++)
            {
                destination.SetValue(this[i], i + arrayIndex);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new CheckedIndexEnumerator(this);
        }

        /// <summary>
        /// Inverse of the indexer: with entries 1, 4 and 6 selected, 4 maps to 1, and an unselected
        /// index gives -1.
        /// </summary>
        public int ToCheckedPosition(int index)
        {
            int position = 0;
            for (int i = 0; i < owner.Entries.Count; i++)
            {
                if (!owner.Entries[i].Selected)
                {
                    continue;
                }
                if (i == index)
                {
                    return position;
                }
                position++;
            }
            return -1;
        }

        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get { return this; }
        }

        /// <summary>
        /// Yields the list indices of selected entries, boxed as objects.
        /// </summary>
        internal class CheckedIndexEnumerator : IEnumerator
        {
            private CheckedIndexCollection collection;
            private int position = -1;

            public CheckedIndexEnumerator(CheckedIndexCollection collection)
            {
                this.collection = collection;
            }

            public object Current
            {
                get
                {
                    if (position == -1 || position == collection.Count)
                    {
                        throw new InvalidOperationException();
                    }
                    return collection[position];
                }
            }

            public bool MoveNext()
            {
                position++;
                if (position < collection.Count)
                {
                    return true;
                }
                position = collection.Count;
                return false;
            }

            public void Reset()
            {
                position = -1;
            }
        }
    }

    /// <summary>
    /// List of entries shared by ListBoxControl and its views; each ItemEntry pairs an item with
    /// its selection and hover flags.
    /// </summary>
    internal class ItemEntryList : List<ItemEntryList.ItemEntry>
    {
        internal class ItemEntry : IComparable<ItemEntry>
        {
            private object item;
            private bool selected;
            private int index;
            private bool hovered;

            public object Item
            {
                get { return item; }
                set { item = value; }
            }

            public bool Selected
            {
                get { return selected; }
                set { selected = value; }
            }

            public int Index
            {
                get { return index; }
                set { index = value; }
            }

            public bool Hovered
            {
                get { return hovered; }
                set { hovered = value; }
            }

            public ItemEntry(object item)
            {
                this.item = item;
            }

            public string GetText()
            {
                return item == null ? string.Empty : item.ToString();
            }

            /// <summary>
            /// Orders by ToString text with a case-sensitive current-culture compare, counting null
            /// items as empty. Both Sort and the BinarySearch in Add use it, so sorted insertion
            /// matches SortItems.
            /// </summary>
            public int CompareTo(ItemEntry other)
            {
                return string.Compare(GetText(), other.GetText(), false, System.Globalization.CultureInfo.CurrentCulture);
            }
        }
    }
}
