/*
 * Draws and manages an owner-painted list box whose items live in one ItemList of ListItem
 * wrappers, each carrying the item value plus its selected and hover flags. ItemCollection,
 * SelectedIndexCollection and SelectedItemCollection are views over that list: the selection views
 * hold no state and recount the flags on every call. Mouse clicks and the SetSelected,
 * SelectedIndex and SelectionMode members set flags and route through SetSelectedIndexCore and
 * OnSelectedIndexChanged, which bring the flags in line, repaint and raise SelectedIndexChanged.
 * Rows are fixed-height strips from the top, so painting, hit testing, item rectangles and
 * preferred size all derive from ItemHeight.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using System.ComponentModel.Design;
using ControlBase = GrapeCity.Framework.Views.Controls.ControlBase;
using TextRenderOptions = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextFormat;
using TextPainter = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextRender;

/// <summary>
/// Represents a Windows list box control.
/// </summary>
[DefaultBindingProperty("SelectedValue")]
[DefaultEvent("SelectedIndexChanged")]
[DefaultProperty("Items")]
internal class ItemListBox : ControlBase
{
    #region Fields


    /// <summary>
    /// Backing store for every item; Items, SelectedIndices and SelectedItems all read and write
    /// this list rather than keeping copies.
    /// </summary>
    private ItemList contentData = new ItemList();

    // Fields
    private readonly static object EVENT_SELECTEDVALUECHANGED = new object();


    /// <summary>
    /// Created on first access of Items, through the virtual CreateItemCollection.
    /// </summary>
    private ItemCollection items;
    private SelectedIndexCollection selectedIndices;
    private SelectedItemCollection selectedItems;


    /// <summary>
    /// Used by OnDrawItem for selected rows and, in hover mode, for the hovered row.
    /// </summary>
    private Color selectionItemForeColor = SystemColors.HighlightText;
    private Color selectionItemBackColor = SystemColors.Highlight;

    /// <summary>
    /// Read only after ItemHeight has been assigned; until then itemHeightIsSet is false and the
    /// row height follows Font.Height.
    /// </summary>
    private int itemHeight = 13;
    private bool itemHeightIsSet;
    private SelectionMode selectionMode = SelectionMode.One;

    /// <summary>
    /// Nesting depth of BeginUpdate calls; while above zero OnContentDataItemsChanged skips layout
    /// and redraw.
    /// </summary>
    private int updateLocked;

    /// <summary>
    /// Index of the primary selected row, -1 when none; in the multi-select modes
    /// SetSelectedIndexCore sets it to the smaller of the new value and the first selected row.
    /// </summary>
    private int selectedIndex = -1;

    /// <summary>
    /// Anchor for Shift+click range selection in MultiExtended mode; the click handlers update it
    /// after each selection.
    /// </summary>
    private int lastSelectedIndex = -1;
    private const int DATASOURCE_PROPERTY_CHANGED = -1;
    private bool highlightHoverItem = false;
    private bool sorted = false;

    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="ItemListBox"/> class.
    /// </summary>
    public ItemListBox()
    {

    }

    #endregion

    #region Events
    // Events
    public event EventHandler SelectedIndexChanged
    {
        // Handlers are kept in the control's Events list under a static key object rather than in
        // a delegate field per instance.
        add
        {
            Events.AddHandler(EVENT_SELECTEDVALUECHANGED, value);
        }
        remove
        {
            Events.RemoveHandler(EVENT_SELECTEDVALUECHANGED, value);
        }
    }

    #endregion

    #region Public Properties
    // Properties


    public Color SelectionItemBackColor
    {
        get
        {
            return this.selectionItemBackColor;
        }
        set
        {
            if (this.selectionItemBackColor != value)
            {
                this.selectionItemBackColor = value;
                Refresh();
            }
        }
    }
    public Color SelectionItemForeColor
    {
        get
        {
            return this.selectionItemForeColor;
        }
        set
        {
            if (this.selectionItemForeColor != value)
            {
                this.selectionItemForeColor = value;
                Refresh();
            }
        }
    }


    /// <summary>
    /// ItemHeight
    /// </summary>
    public int ItemHeight
    {
        get
        {
            if (!itemHeightIsSet)
            {
                // An unset height tracks the current font, so a font change alters the row height
                // used by painting, hit testing and preferred size.
                return Font.Height;
            }
            return this.itemHeight;
        }
        set
        {
            // The second condition makes the first explicit assignment stick even when it equals
            // the stored default of 13.
            if (this.itemHeight != value || !this.itemHeightIsSet)
            {
                this.itemHeight = value;
                this.itemHeightIsSet = true;
                Refresh();
            }
        }
    }
    public SelectionMode SelectionMode
    {
        get
        {
            return this.selectionMode;
        }
        set
        {
            if (this.selectionMode != value)
            {
                this.selectionMode = value;
                // Switching to a multi-select mode changes no flags; only None and One adjust the
                // existing selection.
                switch (this.selectionMode)
                {
                    // None clears every flag first because SetSelectedIndexCore only resyncs flags
                    // when the index actually changes, which it does not when selectedIndex is
                    // already -1.
                    case SelectionMode.None:
                        //Set all items to unselected.
                        foreach (var item in this.ItemsData)
                        {
                            item.IsSelected = false;
                        }
                        //Clear the selected index
                        this.SetSelectedIndexCore(-1, true);
                        break;
                    case SelectionMode.One:
                        //Set all items to unselected except the last selected item
                        int selectedIndex = -1;
                        // Keeps the highest selected row, e.g. selected rows 1, 4 and 6 leave 6;
                        // with nothing selected it stays -1.
                        foreach (int itemIndex in SelectedIndices)
                        {
                            if (itemIndex > selectedIndex)
                            {
                                selectedIndex = itemIndex;
                            }
                        }
                        // When the index changes, OnSelectedIndexChanged in One mode clears every
                        // other flag and marks only this row.
                        SetSelectedIndexCore(selectedIndex, true);
                        break;
                }
            }
        }
    }

    // To display highlight message when mouse hover over items.
    /// <summary>
    /// HighlightHoverItem
    /// </summary>
    public bool HighlightHoverItem
    {
        get
        {
            return this.highlightHoverItem;
        }
        set
        {
            if (this.highlightHoverItem != value)
            {
                this.highlightHoverItem = value;
                // Changing the mode clears all selection and hover flags, but selectedIndex is
                // left as it was.
                foreach (var item in this.ItemsData)
                {
                    item.IsSelected = false;
                    item.IsMouseHover = false;
                }
                Refresh();
            }
        }
    }

    [DefaultValue(false)]
    public bool Sorted
    {
        get
        {
            return this.sorted;
        }
        set
        {
            if (this.sorted != value)
            {
                this.sorted = value;
                // Only turning sorting on reorders existing items, and only once the collection
                // exists and is not empty; turning it off keeps the current order.
                if (this.sorted && this.items != null && this.items.Count >= 1)
                {
                    // Orders by each item's ToString text, case-sensitive in the current culture,
                    // with null values sorting as empty text.
                    Sort();
                    Refresh();
                }
            }
        }
    }

    [DesignerSerializationVisibility(DesignerSerializationVisibility.Content)]
    [Editor("System.Windows.Forms.Design.ListControlStringCollectionEditor, " + "System.Design, Version=2.0.0.0, Culture=neutral, " + "PublicKeyToken=b03f5f7f11d50a3a", typeof(System.Drawing.Design.UITypeEditor))]
    public ItemCollection Items
    {
        get
        {
            if (this.items == null)
            {
                // Creation through the virtual factory lets a derived list box supply its own
                // ItemCollection subclass.
                this.items = CreateItemCollection();
            }
            return this.items;
        }
    }

    public SelectedIndexCollection SelectedIndices
    {
        get
        {
            if (this.selectedIndices == null)
            {
                // The collection keeps only a reference to this control and recounts flags on each
                // access, so caching it is enough to stay current.
                this.selectedIndices = new SelectedIndexCollection(this);
            }
            return this.selectedIndices;
        }
    }

    public SelectedItemCollection SelectedItems
    {
        get
        {
            if (selectedItems == null)
            {
                selectedItems = new SelectedItemCollection(this);
            }
            return selectedItems;

        }
    }


    /// <summary>
    /// Exposes the wrappers with their selection and hover flags; Items exposes only the stored
    /// values.
    /// </summary>
    internal ItemList ItemsData
    {
        get
        {
            return this.contentData;
        }
    }




    #endregion



    #region ListControl properties

    public int SelectedIndex
    {
        get
        {
            return this.selectedIndex;
        }
        set
        {
            // Accepts -1 for no selection up to Count - 1; e.g. with 3 items, -1, 0, 1 and 2 pass
            // and 3 throws.
            if (value < -1 || value > Items.Count - 1)
            {
                throw new ArgumentOutOfRangeException();
            }
            // With fireChanged true the index is stored in One mode and, in the multi modes, the
            // row is also flagged selected.
            this.SetSelectedIndexCore(value, true);
        }
    }

    public object SelectedItem
    {
        get
        {
            // -1 maps to null rather than indexing the list.
            if (this.SelectedIndex == -1)
            {
                return null;
            }

            return this.Items[this.SelectedIndex];
        }
        set
        {
            if (this.Items[this.SelectedIndex] != value)
            {
                // Goes through the Items indexer, which swaps in a new wrapper for this slot and
                // requests layout and redraw.
                this.Items[this.SelectedIndex] = value;
            }
        }
    }
    #endregion

    #region Methods

    /// <summary>
    /// The proposed size is ignored: height is ItemHeight times item count, e.g. 4 items at 15
    /// pixels give 60, and width is the widest measured item text, or 0 for an empty list.
    /// </summary>
    protected override Size GetPreferredSize(Size proposedSize)
    {
        // Set the height value based on ItemHeight.
        proposedSize = new Size(0, (this.ItemHeight) * this.Items.Count);

        // Gets the widest item.
        foreach (var item in this.ItemsData)
        {
            // Measured with the same text format used for drawing, so the width matches the
            // painted text.
            Size itemSize = TextPainter.Measure(GetItemText(item.Value), Font, CreateTextFormat());
            if (itemSize.Width > proposedSize.Width)
                proposedSize.Width = itemSize.Width;
        }
        return proposedSize;
    }
    protected virtual ItemCollection CreateItemCollection()
    {
        return new ItemCollection(this);
    }
    protected virtual void Sort()
    {
        ItemsData.Sort();
    }
    /// <summary>
    /// Begins the update.
    /// </summary>
    public void BeginUpdate()
    {
        // Calls can nest; each must be paired with an EndUpdate, and the redraw waits for the
        // outermost one.
        this.updateLocked++;
    }

    /// <summary>
    /// Ends the update.
    /// </summary>
    public void EndUpdate()
    {
        // An EndUpdate without a matching BeginUpdate is ignored, so the counter never goes below
        // zero.
        if (this.updateLocked <= 0)
        {
            return;
        }
        this.updateLocked--;
        if (this.updateLocked == 0)
        {
            // Only the call that brings the count back to zero performs the deferred layout and
            // redraw, once for the whole batch.
            OnContentDataItemsChanged();
        }
    }

    /// <summary>
    /// Called by ItemCollection.Add and its indexer setter; Insert, Remove, RemoveAt and Clear call
    /// Refresh directly instead, so they repaint even inside BeginUpdate and run no layout.
    /// </summary>
    internal void OnContentDataItemsChanged()
    {
        if (this.updateLocked == 0)
        {
            this.PerformLayout();
            Refresh(true);
        }
    }

    /// <summary>
    /// Gets the text.
    /// </summary>
    /// <param name="item">The item.</param>
    /// <returns></returns>
    private string GetItemText(object item)
    {
        if (item != null)
        {
            // A null item shows as empty text, which also lets an empty search string match it.
            return item.ToString();
        }
        return "";
    }
    /// <summary>
    /// Finds the string.
    /// </summary>
    /// <param name="s">The s.</param>
    /// <param name="startIndex">Start index of the.</param>
    /// <returns></returns>
    public int FindString(string s, int startIndex)
    {
        return FindStringInternal(s, this.Items, startIndex, false);
    }

    /// <summary>
    /// Finds the string.
    /// </summary>
    /// <param name="s">The s.</param>
    /// <returns></returns>
    public int FindString(string s)
    {
        // Starting from -1 searches the whole list beginning at item 0.
        return FindString(s, -1);
    }

    /// <summary>
    /// Finds the string exact.
    /// </summary>
    /// <param name="s">The s.</param>
    /// <param name="startIndex">Start index of the.</param>
    /// <returns></returns>
    public int FindStringExact(string s, int startIndex)
    {
        // Reads the items field directly, so if Items has never been accessed the field is null
        // and the search returns -1.
        return FindStringInternal(s, this.items, startIndex, true);
    }

    /// <summary>
    /// Finds the string exact.
    /// </summary>
    /// <param name="s">The s.</param>
    /// <returns></returns>
    public int FindStringExact(string s)
    {
        return FindStringExact(s, -1);
    }

    /// <summary>
    /// Finds the string internal.
    /// </summary>
    /// <param name="searchString">The search string.</param>
    /// <param name="items">The items.</param>
    /// <param name="startIndex">Start index of the.</param>
    /// <param name="exact">if set to <c>true</c> [exact].</param>
    /// <returns></returns>
    int FindStringInternal(string searchString, IList items, int startIndex, bool exact)
    {
        // Null search text, a missing collection or an empty one returns -1 before startIndex is
        // checked.
        if (searchString == null || items == null || items.Count == 0)
        {
            return -1;
        }

        // The Listbox allows you to search for "" and match to an empty item:
        // an empty search string is always compared in exact mode.

        if (startIndex < -1 || startIndex >= items.Count - 1)
        {
            // Valid startIndex runs from -1 to Count - 2 and the search begins after it, so the
            // last index is rejected; e.g. with 3 items only -1, 0 and 1 are allowed.
            throw new ArgumentOutOfRangeException("Bad startIndex");
        }

        int searchStringLength = searchString.Length;

        // An empty search string would prefix-match every item, so it switches to exact mode and
        // only matches items whose text is empty.
        if (searchStringLength == 0)
        {
            exact = true;
        }

        // if we are searching from -1, then start at 0, otherwise
        // start at the item after the start index.  This makes us
        // wrap around and search the entire list.

        int start = startIndex;

        // The loop visits every item once, starting after startIndex and wrapping. E.g. 3 items
        // from startIndex 1 check 2, then wrap to 0 and 1, and stop when start is back at 1; from
        // -1 they check 0, 1 and 2 and stop after the wrap sets start to -1.
        do
        {

            // increment the index, possibly wrapping around to the beginning.

            start++;


            // actually search.
            if (exact)
            {
                // Exact mode compares whole texts, ignoring case, in the current culture.
                if (string.Compare(searchString, GetItemText(items[start]), true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    return start;
                }

            }
            else
            {

                // Prefix mode compares only the first searchString.Length characters of the item
                // text, ignoring case, so "ap" finds "Apple".
                if (string.Compare(searchString, 0, GetItemText(items[start]), 0, searchStringLength, true, System.Globalization.CultureInfo.CurrentCulture) == 0)
                {
                    return start;
                }
            }

            // reset back to zero if we need to

            if (start == items.Count - 1)
            {
                // Resetting to -1 lets the next increment land on 0; when startIndex is -1 it also
                // ends the loop.
                start = -1;
            }
        } while (start != startIndex);

        // we didn't find it.
        return -1;


    }

    /// <summary>
    /// Chooses the new selectedIndex according to SelectionMode, then calls OnSelectedIndexChanged
    /// to resync flags, repaint and raise the event only when something changed.
    /// </summary>
    private void SetSelectedIndexCore(int value, bool fireChanged)
    {
        if (this.selectedIndex != value)
        {
            switch (SelectionMode)
            {
                case SelectionMode.One:
                    //If fireChanged == true, suggests a change with UI
                    //gesture.

                    if (fireChanged)
                    {
                        // Without fireChanged the stored index stays as it was, though
                        // OnSelectedIndexChanged below still runs.
                        this.selectedIndex = value;
                    }
                    break;
                case SelectionMode.None:
                default:
                    // None, and any unlisted mode, forces -1 whatever value was passed.
                    this.selectedIndex = -1;
                    break;
                case SelectionMode.MultiSimple:
                case SelectionMode.MultiExtended:
                    if (this.SelectedIndices.Count > 0)
                    {
                        int firstSelection = this.SelectedIndices[0];
                        // The primary index becomes the smaller of the new value and the first
                        // selected row: with rows 2 and 5 selected, value 4 gives 2 and value -1
                        // gives -1, which makes OnSelectedIndexChanged clear every flag.
                        this.selectedIndex = firstSelection > value ? value : firstSelection;

                        if (firstSelection != value && fireChanged && value >= 0)
                        {
                            // Flags the requested row when it is not the first selection, so
                            // setting SelectedIndex in a multi mode adds to the selection instead
                            // of replacing it.
                            ItemsData[value].IsSelected = true;
                        }
                    }
                    else
                        this.selectedIndex = value;
                    break;
            }

            OnSelectedIndexChanged(EventArgs.Empty);
        }
        else
        {
            // Same index in a multi mode: if its row has just been deselected, the primary index
            // moves to the first row still selected, or to -1 when SelectedIndices finds none, and
            // the change is raised.
            if (this.SelectionMode == SelectionMode.MultiExtended || this.SelectionMode == SelectionMode.MultiSimple)
            {
                if (value >= 0 && !ItemsData[value].IsSelected)
                {

                    this.selectedIndex = this.SelectedIndices[0];
                    OnSelectedIndexChanged(EventArgs.Empty);
                }
            }
        }
    }

    public bool GetSelected(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }
        if (this.ItemsData == null) return false;


        // In HighlightHoverItem mode the chosen row gets the hover flag rather than the selected
        // flag, so this reports false for it; GetHovered covers that case.
        if (!this.ItemsData[index].IsSelected) return false;

        return true;
    }

    public void SetSelected(int index, bool value)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }
        // Selection cannot be changed in None mode; the call throws rather than being ignored.
        if (this.SelectionMode == SelectionMode.None)
        {
            throw new InvalidOperationException("Invalid selection mode");
        }

        if (value)
        {
            // In One mode every other flag is cleared first so only this row stays selected.
            if (this.SelectionMode == SelectionMode.One)
            {
                foreach (var data in this.contentData)
                {
                    data.IsSelected = false;
                }

            }
            ItemsData[index].IsSelected = true;
            // Goes through the SelectedIndex setter so the index is stored and the change raised
            // when it differs.
            this.SelectedIndex = index;
        }
        else
        {
            // Deselecting a row that is not selected does nothing and raises no event.
            if (ItemsData[index].IsSelected)
            {
                ItemsData[index].IsSelected = value;
                if (this.selectedIndex == index)
                {
                    // If the primary row was deselected, the primary index moves to the first row
                    // still selected, or to -1 from the SelectedIndices indexer when none remain.
                    this.selectedIndex = this.SelectedIndices[0];
                }
                OnSelectedIndexChanged(EventArgs.Empty);
            }
        }
    }
    public void ClearSelected()
    {
        // Assigning -1 reaches OnSelectedIndexChanged, which clears every flag, only when an index
        // is currently set; with selectedIndex already -1 nothing changes.
        this.SelectedIndex = -1;
    }



    /// <summary>
    /// Brings the flags in line with SelectedIndex before repainting and raising
    /// SelectedIndexChanged: -1 clears every selection flag, One mode clears all selection and
    /// hover flags, and the chosen row is then flagged.
    /// </summary>
    protected void OnSelectedIndexChanged(EventArgs e)
    {
        if (SelectedIndex == -1)
        {
            foreach (var item in this.ItemsData)
            {
                item.IsSelected = false;
            }
        }
        else
        {
            if (SelectionMode == SelectionMode.One)
            {
                foreach (var item in ItemsData)
                {
                    item.IsSelected = false;
                    item.IsMouseHover = false;
                }
            }
            ItemList.ListItem selectedItem = ItemsData[SelectedIndex];
            // In hover mode the chosen row is marked through the hover flag instead, and
            // OnDrawItem paints both flags the same way.
            if (!HighlightHoverItem)
            {
                selectedItem.IsSelected = true;
            }
            else
            {
                selectedItem.IsMouseHover = true;
            }
        }
        Refresh();
        // Handlers run after the flags are updated and Refresh is requested.
        EventHandler handler = (EventHandler)Events[EVENT_SELECTEDVALUECHANGED];

        if (handler != null)
        {
            handler(this, e);
        }
    }

    // To display highlight message when mouse hover over items.
    public bool GetHovered(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }
        // Returns true only while HighlightHoverItem is on, even if the item's hover flag is set.
        if (HighlightHoverItem && ItemsData[index].IsMouseHover)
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
        else
        {
            // Every row shares the control-wide ItemHeight; the index only has to be in range.
            return this.ItemHeight;
        }

    }
    public Rectangle GetItemRectangle(int index)
    {
        if (index < 0 || index >= Items.Count)
        {
            throw new ArgumentOutOfRangeException("Invalid index");
        }
        int height = 0;
        int x = 0;
        int width = 0;
        int itemHeight = 0;
        // The row top is index times ItemHeight, e.g. index 3 at 15 pixels gives the rectangle (0,
        // 45, client width, 15); no scroll offset is applied.
        for (int i = 0; i < index; i++)
        {
            height += this.ItemHeight;
        }
        width = this.ClientRectangle.Width;
        itemHeight = this.ItemHeight;
        return new Rectangle(x, height, width, itemHeight);
    }
    public int IndexFromPoint(Point p)
    {
        // Points outside the client area return -1 without scanning.
        if (!this.ClientRectangle.Contains(p))
        {
            return -1;
        }
        Rectangle rect = this.ClientRectangle;
        Rectangle rectangle2 = new Rectangle(0, 0, rect.Width, this.ItemHeight);
        // Walks row strips of ItemHeight from the top; e.g. with 15-pixel rows, y = 40 falls in
        // the strip 30 to 44 and returns 2. Points below the last row return -1.
        for (int i = 0; i < Items.Count; i++)
        {
            if (rectangle2.Contains(p))
            {
                return i;
            }
            rectangle2.Offset(0, this.ItemHeight);
        }
        return -1;
    }
    public int IndexFromPoint(int x, int y)
    {
        return this.IndexFromPoint(new Point(x, y));
    }



    protected override void OnPaintControl(ClipPaintEventArgs e)
    {
        // The whole client area is filled with the background first, so space below the last row
        // shows the background color.
        BoundsHelper.FillRectangle(e.Context.GdiplusGraphics, GetRenderedBackColor(), ClientRectangle);

        // Rows are drawn from the top until items run out or the control height is reached, e.g.
        // Height 40 with 15-pixel rows draws rows at 0, 15 and 30 and stops, the last one clipped.
        for (int top = 0, j = 0; top < this.Height && j < this.Items.Count; top += this.ItemHeight)
        {
            Rectangle rectangle2 = new Rectangle(0, top, this.Width, this.ItemHeight);
            OnDrawItem(e, rectangle2, j);

            j++;
            // Breaks once a row's bottom reaches the height, so a partly visible row is drawn but
            // nothing past it.
            if (top + this.ItemHeight >= Height)
            {
                break;
            }
        }

    }



    protected virtual void OnDrawItem(ClipPaintEventArgs e, Rectangle rectangle2, int index)
    {
        // A row gets the highlight colors when selected, or in hover mode when hovered; other rows
        // use the rendered fore color on the background already painted.
        if (ItemsData[index].IsSelected || (HighlightHoverItem && ItemsData[index].IsMouseHover))
        {
            BoundsHelper.FillRectangle(e.Context.GdiplusGraphics, SelectionItemBackColor, rectangle2);
            TextPainter.Draw(e.Context.GdiplusGraphics, GetItemText(Items[index]), Font, rectangle2, ContentAlignment.MiddleLeft, CreateTextFormat(), SelectionItemForeColor);
        }
        else
        {
            TextPainter.Draw(e.Context.GdiplusGraphics, GetItemText(Items[index]), Font, rectangle2, ContentAlignment.MiddleLeft, CreateTextFormat(), GetRenderedForeColor());
        }
    }

    /// <summary>
    /// Shared by measuring and drawing, so overriding it keeps the preferred width in step with the
    /// painted text.
    /// </summary>
    protected virtual TextRenderOptions CreateTextFormat()
    {
        return TextRenderOptions.Default;
    }
    protected override void OnMouseMove(System.Windows.Forms.MouseEventArgs e)
    {
        if (ClientRectangle.Contains(new System.Drawing.Point(e.X, e.Y)))
        {
            if (HighlightHoverItem)
            {
                // Hover tracking runs only in HighlightHoverItem mode and only for points over a
                // row.
                int index = this.IndexFromPoint(e.X, e.Y);
                if (index != -1)
                {
                    foreach (var item in ItemsData)
                    {
                        if (item.IsMouseHover)
                        {
                            // Same row as already hovered: the base handler still runs, but the
                            // flag updates and repaint are skipped.
                            if (item == ItemsData[index])
                            {
                                base.OnMouseMove(e);
                                //If the cursor is over the same item, no need to do render work again.
                                return;
                            }
                            // Any other row still flagged as hovered is cleared so the hover moves
                            // to the new row.
                            item.IsMouseHover = false;
                        }
                    }
                    ItemsData[index].IsMouseHover = true;


                    Refresh();

                }

            }
        }
        base.OnMouseMove(e);
    }

    // To display highlight message when mouse hover over items.
    protected override void OnMouseDown(System.Windows.Forms.MouseEventArgs e)
    {
        Point location = new Point(e.X, e.Y);
        // The hit row, or -1 when the click misses every row.
        int index = IndexFromPoint(location);
        if (!HighlightHoverItem)
        {
            // Clicks outside the rows or in None mode change nothing but still reach the base
            // handler.
            if (index != -1 && SelectionMode != SelectionMode.None)
            {

                if (SelectionMode == SelectionMode.One)
                {
                    // One mode and unmodified MultiExtended clicks replace the selection: all
                    // flags are cleared, the row is flagged and becomes SelectedIndex.
                    foreach (var item in ItemsData)
                    {
                        item.IsSelected = false;
                    }
                    ItemsData[index].IsSelected = true;
                    SelectedIndex = index;
                    // The clicked row becomes the anchor for a later Shift+click.
                    this.lastSelectedIndex = SelectedIndex;
                }
                else if (SelectionMode == SelectionMode.MultiSimple)
                {
                    // MultiSimple clicks, like Ctrl clicks in MultiExtended, toggle the row; the
                    // new state is passed as fireChanged, so a newly selected row can become the
                    // primary index, and deselecting the primary row goes through the same-index
                    // branch of SetSelectedIndexCore.
                    bool isIndexSelected = ItemsData[index].IsSelected;
                    ItemsData[index].IsSelected = isIndexSelected ? false : true;
                    SetSelectedIndexCore(index, isIndexSelected ? false : true);
                    this.lastSelectedIndex = SelectedIndex;
                }
                else if (SelectionMode == SelectionMode.MultiExtended)
                {
                    // Modifiers are read from Container.Keyboard at the time of the click; Ctrl
                    // alone toggles, and any combination containing Shift, including Ctrl+Shift,
                    // extends a range.
                    if (Container.Keyboard.Modifiers == Keys.None)
                    {
                        foreach (var item in ItemsData)
                        {
                            item.IsSelected = false;
                        }
                        ItemsData[index].IsSelected = true;
                        SelectedIndex = index;
                        this.lastSelectedIndex = SelectedIndex;

                    }
                    else if (Container.Keyboard.Modifiers == Keys.Control)
                    {
                        bool isIndexSelected = ItemsData[index].IsSelected;
                        ItemsData[index].IsSelected = isIndexSelected ? false : true;
                        SetSelectedIndexCore(index, isIndexSelected ? false : true);
                        this.lastSelectedIndex = SelectedIndex;
                    }
                    else if ((Container.Keyboard.Modifiers & Keys.Shift) != 0)
                    {
                        // First clears the previous range between the anchor and SelectedIndex,
                        // clamped at 0 so -1 from an empty selection is not used as an index.
                        int i = Math.Max(lastSelectedIndex > SelectedIndex ? SelectedIndex : lastSelectedIndex, 0);
                        int j = Math.Max(lastSelectedIndex < SelectedIndex ? SelectedIndex : lastSelectedIndex, 0);

                        for (int itemIndex = i; itemIndex <= j; itemIndex++)
                        {
                            ItemsData[itemIndex].IsSelected = false;
                        }
                        // The anchor moves to the clicked row and the new range runs from the
                        // smaller to the larger of it and SelectedIndex. E.g. with SelectedIndex
                        // 2, clicking 5 selects 2 to 5; a later Shift+click on 1 clears 2 to 5 and
                        // selects 1 to 2.
                        this.lastSelectedIndex = index;
                        i = Math.Max(lastSelectedIndex > SelectedIndex ? SelectedIndex : lastSelectedIndex, 0);
                        j = lastSelectedIndex < SelectedIndex ? SelectedIndex : lastSelectedIndex;
                        for (int k = i; k <= j; k++)
                        {
                            ItemsData[k].IsSelected = true;
                        }
                        // The range start is passed without fireChanged, so the primary index
                        // becomes the lower of it and the first selected row, and the change is
                        // raised only when the old primary index was different.
                        SetSelectedIndexCore(i, false);
                    }
                }
                // A repaint is requested even when no index change was raised, since flags may
                // have changed.
                Refresh();
            }
        }
        else
        {
            // In hover mode a click clears all selection flags and sets SelectedIndex to the hit
            // row or -1; OnSelectedIndexChanged then marks that row through its hover flag.
            foreach (var item in ItemsData)
            {
                item.IsSelected = false;
            }
            SelectedIndex = index;
            this.lastSelectedIndex = SelectedIndex;
        }
        base.OnMouseDown(e);
    }




    protected override void OnKeyDown(System.Windows.Forms.KeyEventArgs e)
    {
        // The navigation keys are matched but no case acts on them; every key goes on to the base
        // handler.
        switch (e.KeyCode)
        {
            case (Keys.Prior):
            case (Keys.Next):
            case (Keys.End):
            case (Keys.Home):
            case (Keys.Left):
            case (Keys.Up):
            case (Keys.Right):
            case (Keys.Down):
                break;
        }
        base.OnKeyDown(e);
    }

    #endregion

    // Inner Classes
    #region SelectedItemCollection Class

    // This class is used to contain the list of all the selected objects
    // contained within its parent listbox.

    internal class SelectedItemCollection : ICollection, IEnumerable
    {
        /// <summary>
        /// The collection stores no items; every member rescans the owner's flags, so it reflects
        /// the selection at the time of each call.
        /// </summary>
        private ItemListBox owner;

        #region Constructors

        public SelectedItemCollection(ItemListBox owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException();
            }
            this.owner = owner;
        }

        #endregion

        #region Public Methods

        public virtual void Dispose()
        {
            // After this, any member that reads owner.ItemsData throws NullReferenceException.
            this.owner = null;
        }

        #endregion

        #region Public Properties

        public object this[int index]
        {
            get
            {
                //locator can only be gotten within the bounds of the
                //number of selected items.
                int itemsFound = 0;

                // Counts only flagged rows, e.g. flags [no, yes, no, yes] give this[1] the value
                // of row 3; an index past the last selected row throws.
                for (int i = 0; i < owner.ItemsData.Count; i++)
                {
                    if (owner.ItemsData[i].IsSelected)
                    {
                        if (itemsFound == index)
                        {
                            return owner.ItemsData[i].Value;
                        }
                        else
                        {
                            itemsFound++;
                        }
                    }
                }
                throw new ArgumentOutOfRangeException();
            }
        }

        public int Count
        {
            get
            {
                int count = 0;

                for (int i = 0; i < owner.ItemsData.Count; i++)
                {
                    if (owner.ItemsData[i].IsSelected)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods

        public bool Contains(object value)
        {
            for (int i = 0; i < owner.ItemsData.Count; i++)
            {
                // Compares with ==, which for object operands is reference equality, so an equal
                // but separately boxed value is not found; ItemCollection.Contains uses Equals
                // instead.
                if ((owner.ItemsData[i].IsSelected) && (owner.ItemsData[i].Value == value))
                {
                    return true;
                }
            }
            return false;
        }

        public void CopyTo(Array dest, int index)
        {
            // Each this[i] rescans from the start, so copying k selected items does k scans of the
            // whole list.
            for (int i = 0; i < this.Count; i++)
            {
                dest.SetValue(this[i], i + index);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new SelectedItemEnumerator(this);
        }

        /// <summary>
        /// Returns the position among selected items, not the row index, using the same reference
        /// comparison as Contains.
        /// </summary>
        public int IndexOf(object value)
        {
            int count = 0;

            for (int i = 0; i < owner.ItemsData.Count; i++)
            {
                if (owner.ItemsData[i].IsSelected)
                {
                    if (owner.ItemsData[i].Value == value)
                    {
                        return count;
                    }
                    count++;
                }
            }
            return -1;
        }

        #endregion

        #region ICollection Members


        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region SelectedItemEnumerator Class

        internal class SelectedItemEnumerator : IEnumerator
        {

            private SelectedItemCollection collection;
            /// <summary>
            /// Position in the selected-item sequence: -1 before the first MoveNext, Count after
            /// the end.
            /// </summary>
            private int locator = -1;

            public SelectedItemEnumerator(SelectedItemCollection collection)
            {
                this.collection = collection;
            }

            #region IEnumerator Members

            public object Current
            {
                get
                {
                    if (locator == -1)
                    {
                        throw new InvalidOperationException();
                    }
                    // Count and the indexer are recomputed on each read, so a selection change
                    // during enumeration shifts what Current returns.
                    if (locator != collection.Count)
                    {
                        return collection[locator];
                    }
                    throw new InvalidOperationException();
                }
            }

            public bool MoveNext()
            {
                locator++;
                if (locator >= collection.Count)
                {
                    // Clamped to Count so further MoveNext calls keep returning false and Current
                    // keeps throwing.
                    locator = collection.Count;
                    return false;
                }
                return true;
            }

            public void Reset()
            {
                locator = -1;
            }

            #endregion

        }

        #endregion
    }
    #endregion
    #region SelectedIndexCollection Class

    /// <summary>
    /// This class is used to contain the list of selected indices
    /// contained within a listbox.
    /// </summary>
    internal class SelectedIndexCollection : ICollection, IEnumerable
    {

        private ItemListBox owner;

        #region Constructors

        public SelectedIndexCollection(ItemListBox owner)
        {
            if (owner == null)
            {
                throw new ArgumentNullException();
            }

            this.owner = owner;
        }

        #endregion

        #region Public Methods

        public virtual void Dispose()
        {
            this.owner = null;
        }

        #endregion

        #region Public Properties

        public int this[int index]
        {
            get
            {
                // Returns the row of the index-th selected item, e.g. flags [yes, no, yes] give
                // this[1] = 2; out of range gives -1 instead of throwing, which SetSelected and
                // SetSelectedIndexCore use to fall back to no selection.
                int itemsFound = 0;

                for (int i = 0; i < owner.ItemsData.Count; i++)
                {
                    if (owner.ItemsData[i].IsSelected)
                    {
                        if (itemsFound == index)
                        {
                            return i;
                        }
                        else
                        {
                            itemsFound++;
                        }
                    }
                }
                return -1;
            }
        }

        public int Count
        {
            get
            {
                int count = 0;

                for (int i = 0; i < owner.ItemsData.Count; i++)
                {
                    if (owner.ItemsData[i].IsSelected)
                    {
                        count++;
                    }
                }
                return count;
            }
        }

        public bool IsReadOnly
        {
            get
            {
                return true;
            }
        }

        #endregion

        #region Methods

        public bool Contains(int value)
        {
            // Checks the flag of that row directly; an out-of-range row throws from the list
            // rather than returning false.
            if (owner.ItemsData[value].IsSelected)
            {
                return true;
            }
            return false;
        }

        public void CopyTo(Array dest, int index)
        {
            for (int i = 0; i < Count; i++)
            {
                dest.SetValue(this[i], i + index);
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new SelectedIndexEnumerator(this);
        }

        /// <summary>
        /// The inverse of the indexer: for flags [yes, no, yes], IndexOf(2) is 1; unselected rows
        /// give -1.
        /// </summary>
        public int IndexOf(int value)
        {
            int count = 0;

            for (int i = 0; i < owner.ItemsData.Count; i++)
            {
                if (owner.ItemsData[i].IsSelected)
                {
                    if (i == value)
                    {
                        return count;
                    }
                    count++;
                }
            }
            return -1;
        }

        #endregion

        #region ICollection Members


        bool ICollection.IsSynchronized
        {
            get { return false; }
        }

        object ICollection.SyncRoot
        {
            get
            {
                return this;
            }
        }
        #endregion

        #region SelectedIndexEnumerator Class

        internal class SelectedIndexEnumerator : IEnumerator
        {
            private SelectedIndexCollection collection;
            /// <summary>
            /// Works like the selected-item enumerator, but Current yields boxed row indices.
            /// </summary>
            private int locator = -1;

            public SelectedIndexEnumerator(SelectedIndexCollection collection)
            {
                this.collection = collection;
            }

            #region IEnumerator Members

            public object Current
            {
                get
                {
                    if (locator == -1)
                    {
                        throw new InvalidOperationException();
                    }
                    if (locator != collection.Count)
                    {
                        return collection[locator];
                    }
                    throw new InvalidOperationException();
                }
            }

            public bool MoveNext()
            {
                locator++;
                if (locator >= collection.Count)
                {
                    locator = collection.Count;
                    return false;
                }
                return true;
            }

            public void Reset()
            {
                locator = -1;
            }

            #endregion
        }

        #endregion
    }

    #endregion

    #region ItemCollection

    internal class ItemCollection : IList, ICollection, IEnumerable
    {
        /// <summary>
        /// View over the owner's ItemsData: reads return wrapper values and writes create new
        /// ListItem wrappers.
        /// </summary>
        private ItemListBox owner;
        /// <summary>
        /// Gets the owner.
        /// </summary>
        /// <value>The owner.</value>
        protected ItemListBox Owner
        {
            get
            {
                return owner;
            }
        }

        #region Constructors

        public ItemCollection(ItemListBox owner)
        {
            this.owner = owner;
        }

        public ItemCollection(ItemListBox owner, object[] value)
            : this(owner)
        {
            // Fills through AddRange, so the owner's Sorted setting applies to the initial items.
            AddRange(value);
        }

        public ItemCollection(ItemListBox owner, ItemCollection value)
            : this(owner)
        {
            AddRange(value);
        }

        #endregion

        #region Public Properties

        public object this[int index]
        {
            get
            {
                return Owner.ItemsData[index].Value;
            }

            set
            {
                // Only a different reference replaces the slot; the replacement is a fresh
                // wrapper, so that row's selection and hover flags start cleared.
                if (Owner.ItemsData[index].Value != value)
                {
                    Owner.ItemsData.RemoveAt(index);
                    Owner.ItemsData.Insert(index, new ItemList.ListItem(value));
                    // Goes through OnContentDataItemsChanged, so inside BeginUpdate the redraw
                    // waits for EndUpdate.
                    Owner.OnContentDataItemsChanged();
                }
            }
        }
        /// <summary>
        /// Gets the number of items.
        /// </summary>
        /// <value>The count.</value>
        public int Count
        {
            get
            {
                return Owner.ItemsData.Count;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is read only.
        /// </summary>
        /// <value>
        ///     <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get
            {
                return false;
            }
        }

        #endregion

        #region Public Methods

        public virtual int Add(object item)
        {
            int retval = 0;
            // Unsorted adds append and return the new last index.
            if (!owner.Sorted)
            {
                owner.ItemsData.Add(new ItemList.ListItem(item));
                retval = owner.ItemsData.Count - 1;
            }
            else
            {
                if (Count > 0)
                {
                    // BinarySearch with ListItem.CompareTo returns a match index or the complement
                    // of the insertion point; e.g. adding "b" to "a", "c" returns ~1, so the item
                    // goes at 1. An equal text inserts at the found position, and an empty list
                    // inserts at 0.
                    retval = owner.ItemsData.BinarySearch(new ItemList.ListItem(item));
                    if (retval < 0)
                    {
                        retval = ~retval;
                    }
                }
                owner.ItemsData.Insert(retval, new ItemList.ListItem(item));
            }
            // Inside AddRange this is deferred until EndUpdate.
            owner.OnContentDataItemsChanged();

            return retval;
        }

        public void AddRange(object[] items)
        {
            AddRangeInternal(items);
        }

        public void AddRange(ItemCollection items)
        {
            AddRangeInternal(items);
        }
        // Actual implementation of AddRange method
        private void AddRangeInternal(ICollection items)
        {
            if (items == null)
            {
                throw new ArgumentNullException("items");
            }

            try
            {
                // BeginUpdate in try with EndUpdate in finally batches the redraw into one pass
                // and still unlocks if an Add throws partway, leaving earlier items added.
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
            owner.ItemsData.Clear();
            // The index is reset directly, so clearing raises no SelectedIndexChanged.
            owner.selectedIndex = -1;
            owner.Refresh();
        }

        public bool Contains(object value)
        {
            // Lookup compares the stored values, not the wrappers.
            return IndexOf(value) != -1;
        }

        public void CopyTo(object[] destination, int arrayIndex)
        {
            // Copies the stored values, not the wrappers, starting at arrayIndex of the
            // destination.
            for (int i = 0; i < Count; i++)
            {
                destination[i + arrayIndex] = this[i];
            }
        }

        public IEnumerator GetEnumerator()
        {
            return new ItemCollectionEnumerator(this);
        }

        public int IndexOf(object value)
        {
            // Matches stored values with object.Equals, so null finds a null item and value types
            // match by value; returns -1 when absent.
            return Owner.ItemsData.FindIndex(item => object.Equals(item.Value, value));
        }

        public void Insert(int index, object item)
        {
            // With Sorted on, index is ignored and the item is appended at the end.
            if (owner.Sorted)
            {
                owner.ItemsData.Add(new ItemList.ListItem(item));
            }
            else
            {
                owner.ItemsData.Insert(index, new ItemList.ListItem(item));
            }
            // Only Refresh is called here, with no layout pass and no BeginUpdate deferral.
            owner.Refresh();
        }

        public void Remove(object value)
        {
            // A value not in the list gives -1, which List.RemoveAt rejects with
            // ArgumentOutOfRangeException.
            owner.ItemsData.RemoveAt(IndexOf(value));
            owner.Refresh();
        }

        public void RemoveAt(int index)
        {
            owner.ItemsData.RemoveAt(index);
            owner.Refresh();
        }

        #endregion

        #region IList Members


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
            get
            {
                return this;
            }
        }

        bool IList.IsFixedSize
        {
            get { return false; }
        }

        #endregion

        #region ItemCollectionEnumerator Class

        internal class ItemCollectionEnumerator : IEnumerator
        {
            private ItemCollection owner;
            /// <summary>
            /// Same -1 start and Count clamp as the selection enumerators; Current reads through
            /// the indexer, so it yields stored values, not wrappers.
            /// </summary>
            private int locator = -1;

            public ItemCollectionEnumerator(ItemCollection owner)
            {
                this.owner = owner;
            }

            #region IEnumerator Members

            public object Current
            {
                get
                {
                    if (locator == -1)
                    {
                        throw new InvalidOperationException();
                    }
                    if (locator != owner.Count)
                    {
                        return owner[locator];
                    }
                    throw new InvalidOperationException();
                }
            }

            public bool MoveNext()
            {
                locator++;
                if (locator >= owner.Count)
                {
                    locator = owner.Count;
                    return false;
                }
                return true;
            }

            public void Reset()
            {
                locator = -1;
            }

            #endregion

        }

        #endregion
    }
    #endregion

    #region ItemList

    /// <summary>
    /// Ordered list of wrappers; List.Sort and BinarySearch on it use ListItem.CompareTo.
    /// </summary>
    internal class ItemList : List<ItemList.ListItem>
    {
        public ItemList()
        {
        }

        #region Inner Classes
        /// <summary>
        /// Pairs a stored value with the per-row selected and hover flags read by drawing and the
        /// selection collections.
        /// </summary>
        internal class ListItem : IComparable<ItemList.ListItem>
        {
            private Object data;
            private bool isSelected;
            private int itemHeight;
            private bool isMouseHover;
            /// <summary>
            /// Gets or sets the data.
            /// </summary>
            /// <value>The data.</value>
            public object Value
            {
                get
                {
                    return data;
                }
                set
                {
                    data = value;
                }
            }

            /// <summary>
            /// Gets or sets a value indicating whether this instance is selected.
            /// </summary>
            /// <value><c>true</c> if this instance is selected; otherwise, <c>false</c>.</value>
            public bool IsSelected
            {
                get
                {
                    return isSelected;
                }
                set
                {
                    isSelected = value;
                }
            }

            /// <summary>
            /// Gets or sets the height of the item.
            /// </summary>
            /// <value>The height of the item.</value>
            public int ItemHeight
            {
                get
                {
                    return this.itemHeight;
                }
                set
                {
                    this.itemHeight = value;
                }
            }
            /// <summary>
            /// Gets or sets a value indicating whether this instance is mouse hover.
            /// </summary>
            /// <value>
            /// 	<c>true</c> if this instance is mouse hover; otherwise, <c>false</c>.
            /// </value>
            public bool IsMouseHover
            {
                get
                {
                    return this.isMouseHover;
                }
                set
                {
                    this.isMouseHover = value;
                }
            }

            public ListItem(object data)
            {
                this.data = data;
            }

            /// <summary>
            /// Null data gives empty text, matching the owner's GetItemText.
            /// </summary>
            public string GetItemText()
            {
                if (data == null)
                {
                    return String.Empty;
                }

                return data.ToString();
            }


            #region IComparable<ListItem> Members
            /// <summary>
            /// Compares the text.
            /// </summary>
            /// <param name="item">The item.</param>
            /// <returns></returns>
            public int CompareTo(ItemList.ListItem item)
            {
                // Case-sensitive comparison of the texts in the current culture, unlike
                // FindString, which ignores case.
                return String.Compare(this.GetItemText(), item.GetItemText(), false, System.Globalization.CultureInfo.CurrentCulture);
            }

            #endregion
        }
        #endregion
    }

    #endregion


}
