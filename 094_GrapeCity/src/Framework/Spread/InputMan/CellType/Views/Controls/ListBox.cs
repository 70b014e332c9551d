using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Runtime.CompilerServices;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using WinForms = System.Windows.Forms;

#pragma warning disable IDE0059 // Unnecessary assignment of a value
#pragma warning disable IDE0018 // Inline variable declaration

namespace GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls
{
    /// <summary>
    /// ListBox
    /// </summary>
    [DefaultBindingProperty("SelectedValue")]
    [DefaultEvent("SelectedIndexChanged")]
    [DefaultProperty("Items")]
    internal class ListBox : Control
    {
        /// <summary>
        /// Key object for the SelectedIndexChanged handler in the Events list; there is one
        /// instance per type, so every ListBox uses the same key.
        /// </summary>
        private static readonly object EventSelectedIndexChanged = new object();

        /// <summary>
        /// Holds the items together with their per-item selection and hover flags. Items,
        /// SelectedIndices and SelectedItems are all views over this list.
        /// </summary>
        private ItemCollection _data = new ItemCollection();
        private Color _selectionForeColor = SystemColors.HighlightText;
        private Color _selectionBackColor = SystemColors.Highlight;
        /// <summary>
        /// Used only after ItemHeight has been assigned. Until then ItemHeight follows Font.Height.
        /// </summary>
        private int _itemHeight = 13;
        private WinForms.SelectionMode _selectionMode = WinForms.SelectionMode.One;
        /// <summary>
        /// Index of the lowest selected item in the multi modes, the single selection in One mode,
        /// or -1 when nothing is selected.
        /// </summary>
        private int _selectedIndex = -1;
        /// <summary>
        /// Anchor for Shift+click range selection in MultiExtended mode. It is updated on every
        /// mouse-down that changes the selection.
        /// </summary>
        private int _lastSelectedIndex = -1;
        private ObjectCollection _items;
        private SelectedIndexCollection _selectedIndices;
        private SelectedObjectCollection _selectedItems;
        /// <summary>
        /// Depth of nested BeginUpdate calls. Layout and repaint after item changes are deferred
        /// while this is above zero.
        /// </summary>
        private int _updateCount;
        /// <summary>
        /// Set once ItemHeight is assigned. After that a later Font change no longer affects item
        /// height.
        /// </summary>
        private bool _itemHeightModifed;
        private bool _highlightHoverItem;
        private bool _sorted;
        private const int NoMatches = -1;

        /// <summary>
        /// Occurs when the SelectedIndex property has changed.
        /// </summary>
        public event EventHandler SelectedIndexChanged
        {
            add { Events.AddHandler(EventSelectedIndexChanged, value); }
            remove { Events.RemoveHandler(EventSelectedIndexChanged, value); }
        }

        /// <summary>
        /// Gets or sets the background color of the selected items.
        /// </summary>
        public Color SelectionItemBackColor
        {
            get { return _selectionBackColor; }
            set
            {
                // Repaints only when the colour actually changes.
                if (_selectionBackColor != value)
                {
                    _selectionBackColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the foreground color of the selected items.
        /// </summary>
        public Color SelectionItemForeColor
        {
            get { return _selectionForeColor; }
            set
            {
                if (_selectionForeColor != value)
                {
                    _selectionForeColor = value;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets the height of an item as set by uiHint, or the default item height if there is no hint specified.
        /// </summary>
        public int ItemHeight
        {
            // NOTE: default(as set in font property by user is same as GetItemHeight, and setting ItemHeight to a different value modifies regardless of current Font)
            get { return _itemHeightModifed ? _itemHeight : Font.Height; }
            set
            {
                // Setting the same stored value is ignored. The property is then not marked as
                // modified, so ItemHeight keeps following Font.Height.
                if (_itemHeight != value)
                {
                    _itemHeight = value;
                    _itemHeightModifed = true;
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets SelectionMode type object.
        /// </summary>
        public WinForms.SelectionMode SelectionMode
        {
            get { return _selectionMode; }
            set
            {
                if (_selectionMode != value)
                {
                    _selectionMode = value;
                    // Adjusts the existing selection so that it fits the new mode.
                    switch (_selectionMode)
                    {
                        case WinForms.SelectionMode.None:
                            // None mode keeps no selected items. The flags are cleared first so
                            // that the index reset below sees an empty selection.
                            foreach (ItemCollection.ItemObject item in ItemsData)
                                item.IsSelected = false;
                            InternalSetSelectedIndex(-1, true);
                            break;
                        case WinForms.SelectionMode.One:
                            // On switching to One mode, the highest selected index is kept. For
                            // example, with items 2, 5 and 7 selected the selection becomes 7, or
                            // -1 when nothing was selected.
                            int lastindex = -1;
                            foreach (int index in SelectedIndices)
                            {
                                if (index > lastindex) lastindex = index;
                            }
                            // OnSelectedIndexChanged, which this reaches, clears the other flags
                            // in One mode, so only that item stays selected.
                            InternalSetSelectedIndex(lastindex, true);
                            break;
                        case WinForms.SelectionMode.MultiExtended:
                        case WinForms.SelectionMode.MultiSimple:
                        // The multi modes can hold any existing selection, so nothing changes.
                        default:
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the item pointed at by mouse cursor is highlighted.
        /// </summary>
        public bool HighlightHoverItem
        {
            get { return _highlightHoverItem; }
            set
            {
                if (_highlightHoverItem != value)
                {
                    _highlightHoverItem = value;

                    // Switching hover mode clears both selection and hover flags. In hover mode
                    // the current item is shown through the hover flag instead of the selection
                    // flag, so the old flags would be painted in the wrong way.
                    foreach (ItemCollection.ItemObject item in ItemsData)
                    {
                        item.IsSelected = false;
                        item.IsMouseHover = false;
                    }
                    Refresh();
                }
            }
        }

        /// <summary>
        /// Gets or sets whether or not the Items of the control are sorted.
        /// </summary>
        [DefaultValue(false)]
        public bool Sorted
        {
            get { return _sorted; }
            set
            {
                if (_sorted != value)
                {
                    _sorted = value;
                    // Sorting is done only when switching on with at least one item. Switching off
                    // leaves the current order as it is.
                    if (_sorted && _items != null && _items.Count >= 1)
                    {
                        Sort();
                        Refresh();
                    }
                }
            }
        }

        /// <summary>
        /// Gets the list of collections
        /// </summary>
        [EditorAttribute("System.Windows.Forms.Design.ListControlStringCollectionEditor, System.Design, Version=2.0.0.0, Culture=neutral, PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public ObjectCollection Items
        {
            get
            {
                // Created lazily through the overridable factory, so a derived class can supply
                // its own collection.
                _items ??= CreateItemCollection();
                return _items;
            }
        }

        /// <summary>
        /// Gets the list of collections of selected indices in the Listbox.
        /// </summary>
        public SelectedIndexCollection SelectedIndices
        {
            get
            {
                if (_selectedIndices == null)
                {
                    _selectedIndices = new SelectedIndexCollection(this);
                }
                return _selectedIndices;
            }
        }

        /// <summary>
        /// Gets the list of collections of selected items in the Listbox.
        /// </summary>
        public SelectedObjectCollection SelectedItems
        {
            get
            {
                if (_selectedItems == null)
                {
                    _selectedItems = new SelectedObjectCollection(this);
                }
                return _selectedItems;
            }
        }

        internal ItemCollection ItemsData
        {
            get
            {
                return _data;
            }
        }

        /// <summary>
        /// Gets or sets the current index selection.
        /// </summary>
        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                // Valid values are -1 (no selection) through Count - 1.
                if (value < -1 || value > Items.Count - 1)
                    throw new ArgumentOutOfRangeException();
                InternalSetSelectedIndex(value, true);
            }
        }

        /// <summary>
        /// Gets or sets the currently selected item.
        /// </summary>
        public object SelectedItem
        {
            get
            {
                if (SelectedIndex == -1)
                    return null;
                return Items[SelectedIndex];
            }
            set
            {
                // Writes through to Items at SelectedIndex, replacing the item object there.
                if (Items[SelectedIndex] != value)
                {
                    Items[SelectedIndex] = value;
                }
            }
        }


        // --------------------LAYOUT--------------------//

        /// <summary>
        /// Calculates and returns the control's preferrable size based upon <paramref name="proposedSize"/>.
        /// </summary>
        protected override Size GetPreferredSize(Size proposedSize)
        {
            // The incoming size is ignored. Height is the item height times the item count; for
            // example, 5 items at 13 pixels give 65. Width is the widest measured item text.
            proposedSize = new Size(0, ItemHeight * Items.Count);

            foreach(var item in ItemsData)
            {
                Size itemSize = TextRender.Measure(GetItemText(item.Value), Font, CreateTextFormat());
                if (itemSize.Width > proposedSize.Width) proposedSize.Width = itemSize.Width;
            }
            return proposedSize;
        }


        // --------------------GEN--------------------//

        /// <summary>
        /// Creates a new instance of the <see cref="ObjectCollection"/> class.
        /// </summary>
        /// <returns></returns>
        protected virtual ObjectCollection CreateItemCollection()
        {
            return new ObjectCollection(this);
        }

        /// <summary>
        /// Sorts the items of the list.
        /// </summary>
        protected virtual void Sort()
        {
            // NOTE: Implements Sorted ListBox
            ItemsData.Sort();
        }

        /// <summary>
        /// Temporarily suspends painting of the <see cref="ListBox"/> control.
        /// </summary>
        public void BeginUpdate()
        {
            // Each BeginUpdate must be paired with an EndUpdate. Nested calls only take effect
            // when the outermost EndUpdate runs.
            _updateCount++;
        }

        /// <summary>
        /// Resumes painting of the <see cref="ListBox"/> control and causes it to be repainted.
        /// </summary>
        public void EndUpdate()
        {
            // Extra EndUpdate calls are ignored, so the counter never goes negative.
            if (_updateCount <= 0) return;

            _updateCount--;
            if (_updateCount == 0)
            {
                // Layout and repaint run once, when the last pending update is closed.
                OnContentDataItemsChanged();
            }
        }

        internal void OnContentDataItemsChanged()
        {
            // This is skipped while an update batch is open. EndUpdate calls it again when the
            // batch closes.
            if (_updateCount == 0)
            {
                PerformLayout();
                Refresh(true);
            }
        }


        /// <summary>
        /// Gets the text associated with the specified item.
        /// </summary>
        /// <param name="item"> The string representing the object's text.</param>
        /// <returns></returns>
        private String GetItemText(object item)
        {
            // Null items are shown and searched as empty text.
            if (item != null)
                return item.ToString();
            return "";
        }

        #region FIND


        /// <summary>
        /// Finds the first item in the Listbox that starts with the given string. The search is not case sensitive.
        /// </summary>
        /// <param name="s"> The string to search for.</param>
        /// <param name="startIndex"> The zero-based index of the item before the first item to be searched.</param>
        public int FindString(string s, int startIndex)
        {
            return FindStringInternal(s, Items, startIndex, false);
        }

        /// <summary>
        /// Finds the first item in the Listbox that starts with the given string.
        /// </summary>
        /// <param name="s"> The string to search for.</param>
        public int FindString(string s)
        {
            return FindString(s, -1);
        }

        /// <summary>
        /// Finds the first item in the Listbox that exactly matches the given string. 
        /// </summary>
        /// <param name="s"> The string to search for.</param>
        /// <param name="startIndex"> The zero-based index of the item before the first item to be searched.</param>
        public int FindStringExact(string s, int startIndex)
        {
            // This searches _items directly rather than through Items, so no collection is created
            // here. It returns -1 while _items has not been created.
            return FindStringInternal(s, _items, startIndex, true);
        }

        /// <summary>
        /// Finds the first item in the Listbox that exactly matches the given string.
        /// </summary>
        /// <param name="s"> The string to search for.</param>
        public int FindStringExact(string s)
        {
            return FindStringExact(s, -1);
        }

        private int FindStringInternal(string str, IList items, int startIndex, bool exact)
        {
            // A null string or an empty list gives -1 rather than an error.
            if (str == null || items == null || items.Count == 0)
                return -1;

            // startIndex is the item just before the first one checked. -1 starts at item 0.
            if (startIndex < -1 || startIndex >= items.Count - 1)
                throw new ArgumentOutOfRangeException("Bad startIndex");

            int length = str.Length;
            // An empty search string would match every item as a prefix, so it is treated as an
            // exact match against empty item text instead.
            if (length == 0)
                exact = true;

            // The search starts just after startIndex and wraps around the end of the list. It
            // stops after returning to startIndex, so each item is checked at most once. For
            // example, with 4 items and startIndex 1, the order checked is 2, 3, 0, 1.
            int start = startIndex;

            //Special case for wrapping around the list.

            do
            {
                start++;
                if (exact)
                {
                    if (String.Compare(str, GetItemText(items[start]), true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                    {
                        return start;
                    }
                }
                else
                {
                    // Prefix match: only the first length characters of the item text are
                    // compared, ignoring case, in the current culture.
                    if (String.Compare(str, 0, GetItemText(items[start]), 0, length, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                    {
                        return start;
                    }
                }
                if (start == items.Count - 1)
                {
                    // After the last item, the search wraps to -1 so that the next increment
                    // checks item 0.
                    start = -1;
                }
            } while (start != startIndex);

            return -1;
        }

        #endregion

        // --------------------API--------------------//

        #region SELECT API

        private void InternalSetSelectedIndex(int index, bool selecting)
        {
            // The selecting flag tells whether the item at index is being selected (true) or
            // deselected (false). In One mode the index is kept only when selecting.
            if (_selectedIndex != index)
            {
                switch (SelectionMode)
                {
                    case WinForms.SelectionMode.MultiSimple:
                    case WinForms.SelectionMode.MultiExtended:
                        if (SelectedIndices.Count > 0)
                        {
                            int i = SelectedIndices[0];

                            // In the multi modes _selectedIndex tracks the smaller of the lowest
                            // selected item and index. For example, with items 3 and 6 selected
                            // and index 1, it becomes 1.
                            _selectedIndex = i > index ? index : i;

                            // Marks the new item as selected so that it joins the existing
                            // selection rather than replacing it.
                            if (i != index && selecting && index >= 0) ItemsData[index].IsSelected = true;
                        }
                        else
                        {
                            _selectedIndex = index;
                        }
                        break;
                    case WinForms.SelectionMode.One:
                        if (selecting) _selectedIndex = index;
                        break;
                    case WinForms.SelectionMode.None:
                    default:
                        // No index is kept in None mode, whatever was asked for.
                        _selectedIndex = -1;
                        break;
                }
                // Raised only when the index moved. That call also refreshes the item flags and
                // repaints.
                OnSelectedIndexChanged(EventArgs.Empty);
            }
            else
            {
                // The index did not change. In the multi modes the item at index may still have
                // just been deselected, so the index is moved to the lowest selected item that
                // remains.
                if (SelectionMode == WinForms.SelectionMode.MultiSimple || SelectionMode == WinForms.SelectionMode.MultiExtended)
                {
                    if (index >= 0 && !ItemsData[index].IsSelected)
                    {
                        _selectedIndex = SelectedIndices[0];
                        OnSelectedIndexChanged(EventArgs.Empty);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a value indicating whether the specified item is selected.
        /// </summary>
        /// <param name="index"> The zero-based index of the item to determine whether it is selected.</param>
        public bool GetSelected(int index)
        {
            if (index < 0 || index >= Items.Count)
                throw new ArgumentOutOfRangeException("Invalid index");

            // Items.Count is taken from ItemsData, so the range check above already needs
            // ItemsData.
            if (ItemsData is null)
            {
                return false;
            }

            if (!ItemsData[index].IsSelected)
            {
                return false;
            }

            return true;
        }

        /// <summary>
        /// Selects or clears the selection for the specified item in a ListBox.
        /// </summary>
        /// <param name="index"> The zero-based index of the item to select or clear the selection for.</param>
        /// <param name="value"> true to select the specified item; otherwise, false.</param>
        public void SetSelected(int index, bool value)
        {
            if (index < 0 || index >= Items.Count)
                throw new ArgumentOutOfRangeException("Invalid index");
            // None mode does not allow selecting or clearing through this method.
            if (SelectionMode == WinForms.SelectionMode.None)
                throw new InvalidOperationException("Invalid selection mode");
            if (value)
            {
                // One mode keeps at most one selected item, so the others are cleared first.
                if (SelectionMode == WinForms.SelectionMode.One)
                {
                    foreach (ItemCollection.ItemObject item in ItemsData)
                    {
                        item.IsSelected = false;
                    }
                }
                ItemsData[index].IsSelected = true;
                // Going through the SelectedIndex setter checks the range again and raises
                // SelectedIndexChanged when the index changes.
                SelectedIndex = index;
            }
            else
            {
                if (ItemsData[index].IsSelected)
                {
                    // Deselecting leaves _selectedIndex as it is but still raises the event, so
                    // handlers see the change.
                    ItemsData[index].IsSelected = value;
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// Unselects all items in the Listbox.
        /// </summary>
        public void ClearSelected()
        {
            // Setting -1 leads to OnSelectedIndexChanged, which clears every selection flag. This
            // happens only when the index was not already -1.
            SelectedIndex = -1;
        }

        #endregion

        #region EVENT RISING

        // SelectedIndexChanged

        /// <summary>
        /// Raises the <see cref="SelectedIndexChanged"/> event.
        /// </summary>
        /// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
        protected void OnSelectedIndexChanged(EventArgs e)
        {
            // The item flags are brought in line with SelectedIndex before handlers run. At -1
            // every selection flag is cleared.
            if (SelectedIndex == -1)
            {
                foreach (ItemCollection.ItemObject item in ItemsData)
                {
                    item.IsSelected = false;
                }
            }
            else
            {
                if (SelectionMode == WinForms.SelectionMode.One)
                {
                    // In One mode only the current item keeps a flag, so both the selection and
                    // hover marks are cleared on all items.
                    foreach (ItemCollection.ItemObject other in ItemsData)
                    {
                        other.IsSelected = false;
                        other.IsMouseHover = false;
                    }

                }
                var item = ItemsData[SelectedIndex];
                // In hover mode the current item is marked as hovered rather than selected.
                // OnDrawItem paints both in the selection colours.
                if (!HighlightHoverItem)
                {
                    item.IsSelected = true;
                }
                else
                {
                    item.IsMouseHover = true;
                }
            }
            Refresh();

            // Handlers are called only after the repaint request, so they see the updated flags.
            if (Events[EventSelectedIndexChanged] is EventHandler eh)
            {
                eh(this, e);
            }
        }

        #endregion

        #region OTHER API

        /// <summary>
        /// Returns a value indicating whether the mouse points to the item in given index
        /// </summary>
        /// <param name="index"> The zero-based index of the item to determine whether it is being hovered.</param>
        public bool GetHovered(int index)
        {
            if (index < 0 || index >= Items.Count)
                throw new ArgumentOutOfRangeException("Invalid index");
            // Hover flags count only while HighlightHoverItem is on.
            if (HighlightHoverItem && ItemsData[index].IsMouseHover)
                return true;
            else
                return false;
        }


        /// <summary>
        /// Returns the height of an item in the <see cref="ListBox"/>.
        /// </summary>
        /// <param name="index">The index of the item to return the height of.</param>
        public int GetItemHeight(int index)
        {
            // All items share one height, so index is only range-checked.
            if (index < 0 || index >= Items.Count)
                throw new ArgumentOutOfRangeException("Invalid index");
            return ItemHeight;
        }

        /// <summary>
        /// Retrieves the bounding rectangle for an item in the <see cref="ListBox"/>.
        /// </summary>
        /// <param name="index"> The zero-based index of the item in the list whose bounding rectangle you want to retrieve.</param>
        public Rectangle GetItemRectangle(int index)
        {
            if (index < 0 || index >= Items.Count)
                throw new ArgumentOutOfRangeException("Invalid index");
            int totalY = 0, x = 0, width = 0, height = 0;
            // Items are stacked from y = 0 with a fixed height and no scroll offset. For example,
            // at height 13, index 3 starts at y = 39.
            for (int i = 0; i < index; i++)
                totalY += ItemHeight;
            width = ClientRectangle.Width;
            height = ItemHeight;
            var r = new Rectangle(x, totalY, width, height);
            return r;
        }

        /// <summary>
        /// Retrieves the index of the item found at the specified location
        /// </summary>
        /// <param name="point"> The Point that contains the x,y-coordinate you want to look up the index number.</param>
        public int IndexFromPoint(Point point)
        {
            // Points outside the client area, or below the last item, give -1.
            if (!ClientRectangle.Contains(point))
                return -1;
            var entireRect = ClientRectangle;
            var itemRect = new Rectangle(0, 0, entireRect.Width, ItemHeight);
            for (int i = 0; i < Items.Count; i++)
            {
                if (itemRect.Contains(point))
                    return i;
                // Moves the probe down one row per item, matching the layout in GetItemRectangle.
                itemRect.Offset(0, ItemHeight);
            }
            return -1;
        }

        /// <summary>
        /// Retrieves the index of the item found at the specified location
        /// </summary>
        /// <param name="x"> The x-coordinate of the point to look up index number.</param>
        /// <param name="y"> The y-coordinate of the point to look up index number.</param>
        public int IndexFromPoint(int x, int y)
        {
            return IndexFromPoint(new Point(x, y));
        }

        #endregion


        // --------------------RENDERING--------------------//

        /// <summary>
        /// Paints the control.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        protected override void OnPaintControl(PaintEventArgs e)
        {
            // The whole background is filled first. Rows with no item, below the last one, keep
            // the background colour.
            ComponentRender.FillRectangle(e.Context.GdiplusGraphics, GetRenderedBackColor(), ClientRectangle);
            int width = Width, x = 0;
            // Rows are drawn from the top until either the control height or the item count runs
            // out.
            for (int y = 0, index = 0; y < Height && index < Items.Count; y += ItemHeight)
            {
                var itemRect = new Rectangle(x, y, width, ItemHeight);
                OnDrawItem(e, itemRect, index);
                index++;

                // NOTE: To avoid increasing off-bounds index.
                if (y + ItemHeight >= Height) break;
            }
        }

        /// <summary>
        /// Paints an item in a list box.
        /// </summary>
        /// <param name="e">A <see cref="PaintEventArgs"/> that contains the event data.</param>
        /// <param name="rectangle">The bounds of the drawing location and rectangle.</param>
        /// <param name="index">The index of the item to paint.</param>
        protected virtual void OnDrawItem(PaintEventArgs e, Rectangle rectangle, int index)
        {
            // Selected items, and hovered items when hover highlighting is on, use the selection
            // colours. All other items use the normal foreground colour.
            if (ItemsData[index].IsSelected || (HighlightHoverItem && ItemsData[index].IsMouseHover))
            {
                ComponentRender.FillRectangle(e.Context.GdiplusGraphics, SelectionItemBackColor, rectangle);
                TextRender.Draw(e.Context.GdiplusGraphics, GetItemText(Items[index]), Font, rectangle, ContentAlignment.MiddleLeft, CreateTextFormat(), SelectionItemForeColor);
            }
            else
                TextRender.Draw(e.Context.GdiplusGraphics, GetItemText(Items[index]), Font, rectangle, ContentAlignment.MiddleLeft, CreateTextFormat(), GetRenderedForeColor());
        }

        /// <summary>
        /// Creates the instance of text format that will be used to render text.
        /// </summary>
        protected virtual TextFormat CreateTextFormat()
        {
            return TextFormat.Default;
        }

        // --------------------EVENT PROCESSING--------------------//

        /// <summary>
        /// Raises the <see cref="WinForms::Control.MouseMove"/> event.
        /// </summary>
        /// <param name="e">A <see cref="WinForms::MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseMove(WinForms::MouseEventArgs e)
        {
            // Hover tracking runs only in hover mode and only for points inside the client area.
            if (ClientRectangle.Contains(new Point(e.X, e.Y)) && HighlightHoverItem)
            {
                int newMouseHoverIndex = this.IndexFromPoint(e.X, e.Y);
                // A pointer below the last item leaves the current hover mark as it is.
                if (newMouseHoverIndex != -1)
                {
                    foreach (ItemCollection.ItemObject item in ItemsData)
                    {
                        if (item.IsMouseHover)
                        {
                            // The pointer is still over the item already marked, so the flags and
                            // the painting are left alone.
                            if (item == ItemsData[newMouseHoverIndex])
                            {
                                // Already check other items not hovered.
                                // NOTE : Avoid looping all items when mouse stays on same item.
                                base.OnMouseMove(e);
                                return;
                            }
                            item.IsMouseHover = false;
                        }
                    }
                    // At most one item carries the hover flag after this point.
                    ItemsData[newMouseHoverIndex].IsMouseHover = true;
                    Refresh();
                }
            }

            base.OnMouseMove(e);
        }

        /// <summary>
        /// Raises the <see cref="WinForms::Control.MouseDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="WinForms::MouseEventArgs"/> that contains the event data.</param>
        protected override void OnMouseDown(WinForms::MouseEventArgs e)
        {
            Point position = new Point(e.X, e.Y);
            int indexUnderMouse = this.IndexFromPoint(position);
            // Without hover mode, a click changes the selection according to SelectionMode. In
            // hover mode, a click always moves SelectedIndex to the clicked item.
            if (!HighlightHoverItem)
            {
                if (indexUnderMouse != -1 && SelectionMode != WinForms.SelectionMode.None)
                {
                    if (SelectionMode == WinForms.SelectionMode.One)
                    {
                        foreach (ItemCollection.ItemObject item in ItemsData)
                        {
                            item.IsSelected = false;
                        }
                        ItemsData[indexUnderMouse].IsSelected = true;
                        SelectedIndex = indexUnderMouse;
                        _lastSelectedIndex = SelectedIndex;
                    }
                    else if (SelectionMode == WinForms.SelectionMode.MultiSimple)
                    {
                        // In MultiSimple mode each click toggles the clicked item without changing
                        // the others.
                        bool newState = !ItemsData[indexUnderMouse].IsSelected;
                        ItemsData[indexUnderMouse].IsSelected = newState;
                        InternalSetSelectedIndex(indexUnderMouse, newState);
                        _lastSelectedIndex = SelectedIndex;
                    }
                    else if (SelectionMode == WinForms.SelectionMode.MultiExtended)
                    {
                        // In MultiExtended mode, a plain click selects only the clicked item,
                        // Ctrl+click toggles it, and Shift+click selects a range from the anchor.
                        // A Shift combination is matched by its bit, so Ctrl+Shift also selects a
                        // range.
                        if (Container.Keyboard.Modifiers == WinForms.Keys.None)
                        {
                            foreach (ItemCollection.ItemObject item in ItemsData)
                            {
                                item.IsSelected = false;
                            }
                            ItemsData[indexUnderMouse].IsSelected = true;
                            SelectedIndex = indexUnderMouse;
                            _lastSelectedIndex = SelectedIndex;
                        }
                        else if (Container.Keyboard.Modifiers == WinForms.Keys.Control)
                        {
                            bool newState = !ItemsData[indexUnderMouse].IsSelected;
                            ItemsData[indexUnderMouse].IsSelected = newState;
                            InternalSetSelectedIndex(indexUnderMouse, newState);
                            _lastSelectedIndex = SelectedIndex;
                        }
                        else if ((Container.Keyboard.Modifiers & WinForms.Keys.Shift) != 0)
                        {

                            // The range from the previous Shift+click, between the anchor and
                            // SelectedIndex, is cleared first. Math.Max keeps the bounds from
                            // going below 0 when either value is -1.
                            int min = Math.Max(_lastSelectedIndex > SelectedIndex ? SelectedIndex : _lastSelectedIndex, 0);
                            int max = Math.Max(_lastSelectedIndex < SelectedIndex ? SelectedIndex : _lastSelectedIndex, 0);
                            for (int i = min; i <= max; i++)
                            {
                                ItemsData[i].IsSelected = false;
                            }

                            // The clicked item becomes the far end of the new range.
                            _lastSelectedIndex = indexUnderMouse;

                            // The new range runs from SelectedIndex to the clicked item, in either
                            // direction. For example, with SelectedIndex 2 and a click on 5, items
                            // 2 to 5 are selected.
                            min = _lastSelectedIndex > SelectedIndex && SelectedIndex != -1 ? SelectedIndex : _lastSelectedIndex;
                            max = _lastSelectedIndex < SelectedIndex ? SelectedIndex : _lastSelectedIndex;
                            for (int i = min; i <= max; i++)
                            {
                                ItemsData[i].IsSelected = true;
                            }
                            // The range is already flagged, so passing false only updates the
                            // index and raises the event when it changes.
                            InternalSetSelectedIndex(min, false);
                        }

                    }
                    Refresh();
                }
            }
            else
            {
                foreach (ItemCollection.ItemObject item in ItemsData)
                {
                    item.IsSelected = false;
                }

                // A click below the last item gives -1 here, which clears the current index.
                SelectedIndex = indexUnderMouse;
                _lastSelectedIndex = SelectedIndex;
            }

            base.OnMouseDown(e);
        }

        /// <summary>
        /// Raises the <see cref="WinForms::Control.KeyDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="WinForms::KeyEventArgs"/> that contains the event data.</param>
        protected override void OnKeyDown(WinForms::KeyEventArgs e)
        {
            switch (e.KeyCode)
            {
                // Navigation keys are received but do not change the selection. Every key is
                // passed on to the base handler.
                case WinForms::Keys.PageUp:
                            break;
                case WinForms::Keys.PageDown:
                    break;
                case WinForms::Keys.End:
                    break;
                case WinForms::Keys.Home:
                    break;
                case WinForms::Keys.Left:
                    break;
                case WinForms::Keys.Up:
                    break;
                case WinForms::Keys.Right:
                    break;
                case WinForms::Keys.Down:
                    break;
                default:
                    break;
            }
            base.OnKeyDown(e);
        }

        /// <summary>
        /// IList view over the owner's ItemsData. It holds only the item values, while selection
        /// and hover flags stay on the item objects.
        /// </summary>
        internal class ObjectCollection : IList
        {
            private ListBox _owner;

            /// <summary>
            /// The <see cref="ListBox"/> that owns this collection.
            /// </summary>
            protected ListBox Owner
            {
                get { return _owner; }
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ObjectCollection"/> class using the specified object.
            /// </summary>
            /// <param name="owner">The <see cref="ListBox"/> that owns this collection.</param>
            public ObjectCollection(ListBox owner)
            {
                _owner = owner;
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ObjectCollection"/> class using the specified object.
            /// </summary>
            /// <param name="owner">The <see cref="ListBox"/> that owns this collection.</param>
            /// <param name="array"></param>
            public ObjectCollection(ListBox owner, object[] array)
                : this(owner)
            {
                AddRange(array);
            }

            /// <summary>
            /// Initializes a new instance of the <see cref="ObjectCollection"/> class using the specified object.
            /// </summary>
            /// <param name="owner">The <see cref="ListBox"/> that owns this collection.</param>
            /// <param name="items"></param>
            public ObjectCollection(ListBox owner, ObjectCollection items)
                : this(owner)
            {
                AddRange(items);
            }

            /// <summary>
            /// Gets or sets an object representing the item at the specified index in the collection.
            /// </summary>
            /// <param name="index"> The zero-based index of an item within the collection.</param>
            public object this[int index]
            {
                get
                {
                    return Owner.ItemsData[index].Value;
                }
                set
                {
                    // Values are compared by reference. A new item object replaces the old one, so
                    // the selection and hover flags at this index are reset.
                    if (Owner.ItemsData[index].Value != value)
                    {
                        Owner.ItemsData.RemoveAt(index);
                        Owner.ItemsData.Insert(index, new ItemCollection.ItemObject(value));
                        Owner.OnContentDataItemsChanged();
                    }
                }
            }

            /// <summary>
            /// Gets the total number of items.
            /// </summary>
            public int Count
            {
                get { return Owner.ItemsData.Count; }
            }

            /// <summary>
            /// Gets whether the collection is read-only
            /// </summary>
            public bool IsReadOnly
            {
                get { return false; }
            }

            /// <summary>
            /// Adds an item to the collection
            /// </summary>
            /// <param name="value"> The <see cref="System.Object"/> to add.</param>
            public virtual int Add(object value)
            {
                int retval = 0;
                // With sorting on, the item is placed at its sorted position and that position is
                // returned. With sorting off, it is appended.
                if (!Owner.Sorted)
                {
                    Owner.ItemsData.Add(new ItemCollection.ItemObject(value));
                    retval = Owner.ItemsData.Count - 1;
                }

                else
                {
                    if (Count > 0)
                    {
                        // The list is assumed to be sorted already. A value not found gives the
                        // complement of the insertion point; for example, -3 becomes 2.
                        retval = Owner.ItemsData.BinarySearch(new ItemCollection.ItemObject(value));
                        // NOTE: Adjusting index if this is a negative number().
                        if (retval < 0)
                            {
                            retval = ~retval;
                            }
                    }
                    // When the list is empty, retval stays 0 and the item becomes the first one.
                    Owner.ItemsData.Insert(retval, new ItemCollection.ItemObject(value));
                }
                Owner.OnContentDataItemsChanged();
                return retval;
            }

            /// <summary>
            /// Adds any number of items to the end of the collection
            /// </summary>
            /// <param name="items"> An array of objects to add to the collection.</param>
            public void AddRange(object[] items)
            {
                AddRangeImp(items);
            }

            /// <summary>
            /// Copies the contents of another collection to this one
            /// </summary>
            /// <param name="value"> The <see cref="ListBox.ObjectCollection"/> to add to the collection.</param>
            public void AddRange(ObjectCollection value)
            {
                AddRangeImp(value);
            }

            private void AddRangeImp(ICollection items)
            {
                if (items is null)
                {
                    throw new ArgumentNullException(nameof(items));
                }
                // Adds all the items inside one update batch, so layout and repaint happen once at
                // the end. The finally block closes the batch even when an Add throws.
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

            /// <summary>
            /// Removes all objects from the collection
            /// </summary>
            public void Clear()
            {
                // Removes all items and resets SelectedIndex to -1.
                Owner.ItemsData.Clear();
                Owner.InternalSetSelectedIndex(-1, true);
                Owner.Refresh();
            }

            /// <summary>
            /// Determines whether the specified object is in the collection
            /// </summary>
            /// <param name="value"> The <see cref="System.Object"/> to locate.</param>
            public bool Contains(object value)
            {
                return IndexOf(value) >= 0;
            }

            /// <summary>
            /// Copies the elements of the <see cref="ListBox.ObjectCollection"/> to an array, starting at the specified index.
            /// </summary>
            /// <param name="dest"> The destination array.</param>
            /// <param name="arrayIndex"> The zero-based index of the array at which copying begins.</param>
            public void CopyTo(object[] dest, int arrayIndex)
            {
                for (int i = 0; i < Count; i++)
                {
                    dest[i + arrayIndex] = this[i];
                }
            }

            /// <summary>
            /// Returns an enumerator that can be used to iterate through the object collection
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return new Enumerator(this);
            }

            /// <summary>
            /// Returns the index within the collection of the specified item
            /// </summary>
            /// <param name="value"> The <see cref="System.Object"/> to locate in the collection.</param>
            public int IndexOf(object value)
            {
                // Uses Equals on the values, unlike SelectedObjectCollection, which compares by
                // reference.
                return Owner.ItemsData.FindIndex(item => Equals(item.Value, value));
            }

            /// <summary>
            /// Inserts an item into the collection at the specified index
            /// </summary>
            /// <param name="index"> The zero-based index where the item should be inserted.</param>
            /// <param name="item"> The <see cref="System.Object"/> to insert.</param>
            public void Insert(int index, object item)
            {
                // With sorting on, index is ignored and the item is appended.
                if (Owner.Sorted)
                {
                    Owner.ItemsData.Add(new ItemCollection.ItemObject(item));
                }
                else
                {
                    Owner.ItemsData.Insert(index, new ItemCollection.ItemObject(item));
                }
                Owner.Refresh();
            }

            /// <summary>
            /// Removes the specified item from the collection
            /// </summary>
            /// <param name="value"> The <see cref="System.Object"/> to remove from the collection.</param>
            public void Remove(object value)
            {
                // Looks up the first item equal to the value and removes it.
                Owner.ItemsData.RemoveAt(IndexOf(value));
                Owner.Refresh();
            }

            /// <summary>
            /// Removes the item at the specified index
            /// </summary>
            /// <param name="index"> The zero-based index of the item to remove.</param>
            public void RemoveAt(int index)
            {
                Owner.ItemsData.RemoveAt(index);
                Owner.Refresh();
            }

            void ICollection.CopyTo(Array dest, int arrayIndex)
            {
                for (int i = 0; i < Count; i++)
                {
                    dest.SetValue(this[i], i + arrayIndex);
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
            /// Reads through the live collection on each step, so changes made while enumerating
            /// are not detected.
            /// </summary>
            internal class Enumerator : IEnumerator
            {
                private ObjectCollection _owner;
                private int _current = -1;

                public Enumerator(ObjectCollection objects)
                {
                    _owner = objects;
                }

                public object Current
                {
                    get
                    {
                        if (_current == -1)
                        {
                            throw new InvalidOperationException();
                        }
                        // Current is valid only between a successful MoveNext and the end of the
                        // list.
                        if (_current != _owner.Count)
                        {
                            return _owner[_current];
                        }
                        else
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }

                public bool MoveNext()
                {
                    _current++;
                    if (_current >= _owner.Count)
                    {
                        // The cursor is pinned at Count once the end is reached, so repeated
                        // MoveNext calls keep returning false.
                        _current = _owner.Count;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                public void Reset()
                {
                    _current = -1;
                }
            }
        }

        /// <summary>
        /// Read-only view over the selected values, in list order. It is recomputed from the
        /// selection flags on every access, so Count and the indexer each scan every item.
        /// </summary>
        internal class SelectedObjectCollection : ICollection
        {
            private ListBox _owner;

            /// <summary>
            /// Initializes a new instance of the <see cref="SelectedObjectCollection"/> class using the specified object.
            /// </summary>
            /// <param name="view">The <see cref="ListBox"/> that owns this collection.</param>
            public SelectedObjectCollection(ListBox view)
            {
                if (view is null)
                {
                    throw new ArgumentNullException();
                }
                _owner = view;
            }

#pragma warning disable IDE0060 // Remove unused parameter
            /// <summary>
            /// Disposes of the internal <see cref="ListBox"/>
            /// </summary>
            public virtual void Dispose()
            {
                // After this call, any member that reaches the owner fails.
                _owner = null;
            }
#pragma warning restore IDE0060 // Remove unused parameter

            /// <summary>
            /// Gets the object at the specified index.
            /// </summary>
            /// <param name="index">The index of the object in the <see cref="ListBox.ObjectCollection"/> to retrieve.</param>
            [IndexerName("Item")]
            public object this[int index]
            {
                get
                {
                    int c = 0;
                    for (int i = 0; i < _owner.ItemsData.Count; i++)
                    {
                        if (_owner.ItemsData[i].IsSelected)
                        {
                            // index counts only the selected items. For example, with items 1 and
                            // 4 selected, index 1 returns the value of item 4.
                            if (c == index)
                                return _owner.ItemsData[i].Value;
                            else
                                c++;
                        }
                    }
                    throw new ArgumentOutOfRangeException();
                }
            }

            /// <summary>
            /// Gets the count of the items that are selected.
            /// </summary>
            public int Count
            {
                get
                {
                    int count = 0;
                    for (int i = 0; i < _owner.ItemsData.Count; i++)
                    {
                        if (_owner.ItemsData[i].IsSelected)
                            count++;
                    }
                    return count;
                }
            }

            /// <summary>
            /// Gets a value indicating whether the collection is read-only.
            /// </summary>
            public bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>
            /// Determines if a specified item is in the collection.
            /// </summary>
            /// <param name="value">The <see cref="object"/> to locate in the <see cref="ListBox.SelectedObjectCollection"/>.</param>
            public bool Contains(object value)
            {
                for (int i = 0; i < _owner.ItemsData.Count; i++)
                {
                    // Values are compared by reference.
                    if (_owner.ItemsData[i].IsSelected && _owner.ItemsData[i].Value == value)
                        return true;
                }
                return false;
            }

            /// <summary>
            /// Copies the entire <see cref="ListBox.SelectedObjectCollection"/> to a compatible one-dimensional Array, 
            /// starting at the specified index of the target array.
            /// </summary>
            /// <param name="dest">The one-dimensional Array that is the destination of the elements copied from <see cref="ListBox.SelectedObjectCollection"/>. </param>
            /// <param name="arrayIndex">The zero-based index in dest at which copying begins.</param>
            public void CopyTo(Array dest, int arrayIndex)
            {
                // Count and the indexer each rescan the list, so the copy loop takes time
                // proportional to n squared.
                for (int i = 0; i < Count; i++)
                {
                    dest.SetValue(this[i], i + arrayIndex);
                }
            }

            /// <summary>
            /// Returns an enumerator that can be used to iterate through the <see cref="ListBox.SelectedObjectCollection"/>.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return new Enumerator(this);
            }

            /// <summary>
            /// Returns the index within the SelectObjectdCollection of the specified item.
            /// </summary>
            /// <param name="value">The ListBox item to retrieve the index for.</param>
            public int IndexOf(object value)
            {
                int idx = 0;
                for (int i = 0; i < _owner.ItemsData.Count; i++)
                {
                    if (_owner.ItemsData[i].IsSelected)
                    {
                        // Returns the position among selected items, not the position in the list.
                        if (_owner.ItemsData[i].Value == value)
                            return idx;
                        else
                            idx++;
                    }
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

            internal class Enumerator : IEnumerator
            {
                private SelectedObjectCollection _owner;
                private int current = -1;

                public Enumerator(SelectedObjectCollection objects)
                {
                    _owner = objects;
                }

                public object Current
                {
                    get
                    {
                        if (current == -1)
                        {
                            throw new InvalidOperationException();
                        }
                        if (current != _owner.Count)
                        {
                            return _owner[current];
                        }
                        else
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }

                public bool MoveNext()
                {
                    current++;
                    if (current >= _owner.Count)
                    {
                        current = _owner.Count;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                public void Reset()
                {
                    current = -1;
                }
            }
        }

        /// <summary>
        /// Read-only view of the list positions of the selected items, in ascending order,
        /// recomputed from the item flags on every access.
        /// </summary>
        internal class SelectedIndexCollection : ICollection
        {
            private ListBox owner;

            /// <summary>
            /// Initializes a new instance of the <see cref="SelectedIndexCollection"/> class using the specified object.
            /// </summary>
            /// <param name="view">The <see cref="ListBox"/> that owns this collection.</param>
            public SelectedIndexCollection(ListBox view)
            {
                if (view is null)
                {
                    throw new ArgumentNullException();
                }
                owner = view;
            }

#pragma warning disable IDE0060 // Remove unused parameter
            /// <summary>
            /// Disposes of the internal <see cref="ListBox"/>
            /// </summary>
            public virtual void Dispose()
            {
                owner = null;
            }
#pragma warning restore IDE0060 // Remove unused parameter

            /// <summary>
            /// Gets the value at specified index.
            /// </summary>
            /// <param name="index">The index of the value to retrieve.</param>
            [IndexerName("Item")]
            public int this[int index]
            {
                get
                {
                    int c = 0;
                    for (int i = 0; i < owner.ItemsData.Count; i++)
                    {
                        if (owner.ItemsData[i].IsSelected)
                        {
                            if (c == index)
                                return i;
                            else
                                c++;
                        }
                    }
                    // An index beyond the selected items returns -1 rather than throwing.
                    return -1;
                }
            }

            /// <summary>
            /// Gets count of the selected indecies.
            /// </summary>
            public int Count
            {
                get
                {
                    int count = 0;
                    for (int i = 0; i < owner.ItemsData.Count; i++)
                    {
                        if (owner.ItemsData[i].IsSelected)
                            count++;
                    }
                    return count;
                }
            }

            /// <summary>
            /// Gets a value indicating whether the collection is read-only.
            /// </summary>
            public bool IsReadOnly
            {
                get { return true; }
            }

            /// <summary>
            /// Determines if a specified index is in the collection.
            /// </summary>
            /// <param name="selectedIndex">The <see cref="int"/> to locate in the <see cref="ListBox.SelectedIndexCollection"/>.</param>
            public bool Contains(int selectedIndex)
            {
                // selectedIndex is a list position and must be within the item list.
                if (owner.ItemsData[selectedIndex].IsSelected)
                    return true;
                return false;
            }

            /// <summary>
            /// Copies the entire <see cref="ListBox.SelectedIndexCollection"/> to a compatible one-dimensional Array, 
            /// starting at the specified index of the target array.
            /// </summary>
            /// <param name="dest">The one-dimensional Array that is the destination of the elements copied from <see cref="ListBox.SelectedIndexCollection"/>. </param>
            /// <param name="arrayIndex">The zero-based index in dest at which copying begins.</param>
            public void CopyTo(Array dest, int arrayIndex)
            {
                for (int i = 0; i < Count; i++)
                {
                    dest.SetValue(this[i], i + arrayIndex);
                }
            }

            /// <summary>
            /// Returns an enumerator that can be used to iterate through the <see cref="ListBox.SelectedIndexCollection"/>.
            /// </summary>
            public IEnumerator GetEnumerator()
            {
                return new Enumerator(this);
            }

            /// <summary>
            /// Returns the index within the SelectObjectdCollection of the specified item.
            /// </summary>
            /// <param name="selectedIndex">The int to retrieve the index for.</param>
            public int IndexOf(int selectedIndex)
            {
                int idx = 0;
                for (int i = 0; i < owner.ItemsData.Count; i++)
                {
                    if (owner.ItemsData[i].IsSelected)
                    {
                        // Gives the position of a list index within the selection. For example,
                        // with items 2 and 5 selected, 5 gives 1 and 3 gives -1.
                        if (i == selectedIndex)
                            return idx;
                        else
                            idx++;
                    }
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

            internal class Enumerator : IEnumerator
            {
                private SelectedIndexCollection _owner;
                private int current = -1;

                public Enumerator(SelectedIndexCollection objects)
                {
                    _owner = objects;
                }

                public object Current
                {
                    get
                    {
                        if (current == -1)
                        {
                            throw new InvalidOperationException();
                        }
                        if (current != _owner.Count)
                        {
                            return _owner[current];
                        }
                        else
                        {
                            throw new InvalidOperationException();
                        }
                    }
                }

                public bool MoveNext()
                {
                    current++;
                    if (current >= _owner.Count)
                    {
                        current = _owner.Count;
                        return false;
                    }
                    else
                    {
                        return true;
                    }
                }

                public void Reset()
                {
                    current = -1;
                }
            }
        }

        /// <summary>
        /// Backing list of the items. Each entry carries the value and its own selection and hover
        /// flags.
        /// </summary>
        internal class ItemCollection : List<ItemCollection.ItemObject>
        {
            internal class ItemObject: IComparable<ItemObject>
            {
                private object _value;
                private bool _isSelected;
                private bool _isMouseHover;
                /// <summary>
                /// Stored with each item, but item layout and painting use the owner's shared
                /// ItemHeight.
                /// </summary>
                private int _itemHeight;

                public object Value
                {
                    get
                    {
                        return _value;
                    }
                    set
                    {
                        _value = value;
                    }
                }

                public bool IsSelected
                {
                    get
                    {
                        return _isSelected;
                    }
                    set
                    {
                        _isSelected = value;
                    }
                }

                public int ItemHeight
                {
                    get
                    {
                        return _itemHeight;
                    }
                    set
                    {
                        _itemHeight = value;
                    }
                }

                public bool IsMouseHover
                {
                    get
                    {
                        return _isMouseHover;
                    }
                    set
                    {
                        _isMouseHover = value;
                    }
                }
                public ItemObject(object value)
                {
                    _value = value;
                }

                public string GetItemText()
                {
                    if (_value == null)
                        return String.Empty;
                    else
                        return _value.ToString();
                }
                public int CompareTo(ItemObject other)
                {
                    // This sort key is case-sensitive, while FindString compares without case.
                    return string.Compare(GetItemText(), other.GetItemText(), false, System.Globalization.CultureInfo.CurrentCulture);
                }
            }
        }
    }
}
