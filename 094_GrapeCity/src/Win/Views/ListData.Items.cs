using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views.MVC;

namespace GrapeCity.Win.Views
{
    /// <summary>
    /// The items part of the list model: the items with their selection, check and data binding
    /// state, the header pane, the item settings the skins and controllers read, and the layout
    /// that places the items one under another and the column headers side by side.
    /// </summary>
    internal partial class ListData
    {
        private ListItemCollection _items;
        private ListSelectionIterator _listSelector;
        private BindingData _bindingData;
        private ListHeaderPane _listHeaderPane;
        private AutoFilter _autoFilter;
        private CheckedIndexCollection _checkedIndices;
        private CheckedItemCollection _checkedItems;
        private ItemStyle _selectedItemStyle;
        private ItemStyle _disabledItemStyle;
        private ListGridLines _gridLines;
        private GradientEffect _gradientEffect;
        private Color _backColor = SystemColors.Window;
        private Image _backgroundImage;
        private ImageLayout _backgroundImageLayout = ImageLayout.Tile;
        private bool _isNeedUpdate = true;
        private int _layoutSuspendCount;
        private Size _logicSize;

        /// <summary>Raised when the size the items and columns take changes.</summary>
        internal event EventHandler LogicSizeChanged;

        /// <summary>Raised before an item's check state changes; the handler may change e.NewValue.</summary>
        internal event ItemCheckEventHandler ItemCheck;

        /// <summary>Raised when the status bar text may have to follow the list (a bound list's data changed).</summary>
        internal event EventHandler UpdateStatusBarText;

        public ListItemCollection Items
        {
            get
            {
                if (_items == null)
                {
                    _items = new ListItemCollection(this);
                    _items.CollectionChanged += Items_CollectionChanged;
                }
                return _items;
            }
        }

        /// <summary>The selection and focus of the items; a combo's drop-down puts its own iterator here.</summary>
        internal ListSelectionIterator ListSelector
        {
            get
            {
                if (_listSelector == null)
                {
                    _listSelector = new ListSelectionIterator(Items);
                }
                return _listSelector;
            }
            set { _listSelector = value; }
        }

        internal BindingData BindingData
        {
            get
            {
                if (_bindingData == null)
                {
                    _bindingData = new BindingData(this);
                }
                return _bindingData;
            }
        }

        /// <summary>Whether the items come from a data source.</summary>
        internal bool IsBinding
        {
            get { return _bindingData != null && _bindingData.IsBinding; }
            set { BindingData.IsBinding = value; }
        }

        public ListHeaderPane ListHeaderPane
        {
            get
            {
                if (_listHeaderPane == null)
                {
                    _listHeaderPane = new ListHeaderPane(this);
                    ((INotifyObject)_listHeaderPane).ObjectChanged += ListHeaderPane_ObjectChanged;
                }
                return _listHeaderPane;
            }
        }

        internal AutoFilter AutoFilter
        {
            get
            {
                if (_autoFilter == null)
                {
                    _autoFilter = new AutoFilter(this);
                }
                return _autoFilter;
            }
        }

        internal CheckedIndexCollection CheckedIndices
        {
            get
            {
                if (_checkedIndices == null)
                {
                    _checkedIndices = new CheckedIndexCollection(Items, CheckStateMask.Checked);
                }
                return _checkedIndices;
            }
        }

        internal CheckedItemCollection CheckedItems
        {
            get
            {
                if (_checkedItems == null)
                {
                    _checkedItems = new CheckedItemCollection(Items, CheckStateMask.Checked);
                }
                return _checkedItems;
            }
        }

        /// <summary>While false, painting waits (a bulk change is under way).</summary>
        internal bool IsNeedUpdate
        {
            get { return _isNeedUpdate; }
            set { _isNeedUpdate = value; }
        }

        public ItemStyle SelectedItemStyle
        {
            get
            {
                if (_selectedItemStyle == null)
                {
                    AttachPart(_selectedItemStyle = new ItemStyle(SystemColors.Highlight, SystemColors.HighlightText, true));
                }
                return _selectedItemStyle;
            }
            set { SetPart(ref _selectedItemStyle, value); }
        }

        public ItemStyle DisabledItemStyle
        {
            get
            {
                if (_disabledItemStyle == null)
                {
                    AttachPart(_disabledItemStyle = new ItemStyle(SystemColors.Control, SystemColors.GrayText, true));
                }
                return _disabledItemStyle;
            }
            set { SetPart(ref _disabledItemStyle, value); }
        }

        public ListGridLines GridLines
        {
            get
            {
                if (_gridLines == null)
                {
                    AttachPart(_gridLines = new ListGridLines());
                }
                return _gridLines;
            }
            set { SetPart(ref _gridLines, value); }
        }

        public GradientEffect GradientEffect
        {
            get { return _gradientEffect; }
            set
            {
                if (!ReferenceEquals(_gradientEffect, value))
                {
                    _gradientEffect = value;
                    OnObjectChanged(new ObjectChangedEventArgs("GradientEffect", true));
                }
            }
        }

        public Color BackColor
        {
            get { return _backColor; }
            set { SetValue(ref _backColor, value, "BackColor"); }
        }

        public Image BackgroundImage
        {
            get { return _backgroundImage; }
            set
            {
                if (!ReferenceEquals(_backgroundImage, value))
                {
                    _backgroundImage = value;
                    OnObjectChanged(new ObjectChangedEventArgs("BackgroundImage", true));
                }
            }
        }

        public ImageLayout BackgroundImageLayout
        {
            get { return _backgroundImageLayout; }
            set { SetValue(ref _backgroundImageLayout, value, "BackgroundImageLayout"); }
        }

        private Color _disableBackColor = SystemColors.Control;
        internal Color DisableBackColor
        {
            get { return _disableBackColor; }
            set { SetValue(ref _disableBackColor, value, "DisableBackColor"); }
        }

        private Color _disableForeColor = SystemColors.GrayText;
        internal Color DisableForeColor
        {
            get { return _disableForeColor; }
            set { SetValue(ref _disableForeColor, value, "DisableForeColor"); }
        }

        private bool _focused;
        /// <summary>Whether the list has the focus (the skins draw the focus rectangle only then).</summary>
        internal bool Focused
        {
            get { return _focused; }
            set { SetValue(ref _focused, value, "Focused"); }
        }

        private bool _showItemTip;
        public bool ShowItemTip
        {
            get { return _showItemTip; }
            set { _showItemTip = value; }
        }

        private bool _showOverflowTip;
        public bool ShowOverflowTip
        {
            get { return _showOverflowTip; }
            set { _showOverflowTip = value; }
        }

        private string _descriptionFormat = string.Empty;
        /// <summary>The item tip text pattern; empty to show the DescriptionSubItemIndex sub-item.</summary>
        public string DescriptionFormat
        {
            get { return _descriptionFormat; }
            set
            {
                value = value ?? string.Empty;
                _descriptionFormatNodeList = TextFormatNode.Parse(value);
                _descriptionFormat = value;
            }
        }

        private System.Collections.Generic.List<TextFormatNode> _descriptionFormatNodeList = new System.Collections.Generic.List<TextFormatNode>();
        /// <summary>DescriptionFormat parsed (ComboBaseElement.GetCustomizedText reads it).</summary>
        internal System.Collections.Generic.List<TextFormatNode> DescriptionFormatNodeList
        {
            get { return _descriptionFormatNodeList; }
        }

        private int _descriptionSubItemIndex;
        public int DescriptionSubItemIndex
        {
            get { return _descriptionSubItemIndex; }
            set { _descriptionSubItemIndex = value; }
        }

        private int _textSubItemIndex;
        /// <summary>The sub-item whose value is an item's text (typing an initial searches it).</summary>
        public int TextSubItemIndex
        {
            get { return _textSubItemIndex; }
            set { SetValue(ref _textSubItemIndex, value, "TextSubItemIndex"); }
        }

        private bool _showCheckBox;
        public bool ShowCheckBox
        {
            get { return _showCheckBox; }
            set { SetLayoutValue(ref _showCheckBox, value, "ShowCheckBox"); }
        }

        private bool _checkOnClick;
        public bool CheckOnClick
        {
            get { return _checkOnClick; }
            set { _checkOnClick = value; }
        }

        private bool _threeDCheckBoxes;
        public bool ThreeDCheckBoxes
        {
            get { return _threeDCheckBoxes; }
            set { SetValue(ref _threeDCheckBoxes, value, "ThreeDCheckBoxes"); }
        }

        private bool _showItemImage;
        public bool ShowItemImage
        {
            get { return _showItemImage; }
            set { SetLayoutValue(ref _showItemImage, value, "ShowItemImage"); }
        }

        private HorizontalAlignment _itemImageAlign = HorizontalAlignment.Left;
        public HorizontalAlignment ItemImageAlign
        {
            get { return _itemImageAlign; }
            set { SetValue(ref _itemImageAlign, value, "ItemImageAlign"); }
        }

        private int _itemImageWidth = 16;
        public int ItemImageWidth
        {
            get { return _itemImageWidth; }
            set { SetLayoutValue(ref _itemImageWidth, value, "ItemImageWidth"); }
        }

        /// <summary>The first visible column: it also holds each item's indent, check box and image.</summary>
        internal ListColumn FirstDisplayColumn
        {
            get
            {
                foreach (ListColumn column in Columns)
                {
                    if (column.Visible)
                    {
                        return column;
                    }
                }
                return null;
            }
        }

        /// <summary>The width an item's indent, check box and image take before its text, as the skins draw them.</summary>
        internal int GetItemPrefixWidth(int indent)
        {
            int width = indent;
            if (ShowCheckBox)
            {
                width += CheckController.DefaultCheckIconSize.Width + 2 * ListItem.ITEM_MARGIN;
            }
            if (ShowItemImage && ItemImageWidth > 0)
            {
                width += ItemImageWidth + 2 * ListItem.ITEM_MARGIN;
            }
            return width;
        }

        #region layout

        /// <summary>The width of the columns and the height of the visible items, in display units.</summary>
        internal Size LogicSize
        {
            get { return _logicSize; }
        }

        internal bool AllowLayout
        {
            get { return _layoutSuspendCount == 0; }
        }

        internal void SuspendLayout()
        {
            _layoutSuspendCount++;
        }

        /// <summary>Ends one SuspendLayout; the last one lays the list out again.</summary>
        internal void ResumeLayout()
        {
            if (_layoutSuspendCount > 0 && --_layoutSuspendCount == 0)
            {
                PerformLayout();
            }
        }

        /// <summary>Places the column headers and the items, then raises the change to redraw the whole list.</summary>
        internal void PerformLayout()
        {
            if (!AllowLayout)
            {
                return;
            }
            if (IsBinding)
            {
                PerformLayoutForDataBinding(true);
                return;
            }
            LayoutColumns();
            LayoutListItems();
            OnObjectChanged(new ObjectChangedEventArgs(null, true));
        }

        internal void PerformLayoutForDataBinding()
        {
            PerformLayoutForDataBinding(false);
        }

        /// <summary>Lays a bound list out again; updateAutoHeight measures the rows' automatic heights anew.</summary>
        internal void PerformLayoutForDataBinding(bool updateAutoHeight)
        {
            if (!AllowLayout)
            {
                return;
            }
            LayoutColumns();
            if (updateAutoHeight)
            {
                BindingData.ItemHeightCollection.Clear();
            }
            LayoutListItemsForDataBinding();
            OnObjectChanged(new ObjectChangedEventArgs(null, true));
        }

        /// <summary>Marks every item's place stale (sorting reorders them, a zoom rescales them); the next layout places every item again.</summary>
        internal void DirtyAllItemLocation()
        {
            if (_bindingData != null)
            {
                _bindingData.ItemYCoordinates.Clear();
            }
        }

        /// <summary>Puts the items one under another (hidden ones take no room) and updates the logic size.</summary>
        internal void LayoutListItems()
        {
            int top = 0;
            ListItemCollection items = Items;
            for (int i = 0; i < items.Count; i++)
            {
                ListItem item = items.GetExistedListItem(i);
                item.Index = i;
                item.Top = top;
                if (item.ActualVisible)
                {
                    if (item.AutoItemHeight && item.AutoHeight == 0)
                    {
                        UpdateListItemAutoHeight(item);
                    }
                    top += item.GetDisplayHeight();
                }
            }
            SetLogicSize(new Size(ListHeaderPane.ColumnsWidth, top));
        }

        /// <summary>
        /// The bound rows' heights (measured through the row template where not yet known) and
        /// their tops, kept in BindingData; then the logic size.
        /// </summary>
        internal void LayoutListItemsForDataBinding()
        {
            BindingData bindingData = BindingData;
            List<int> heights = bindingData.ItemHeightCollection;
            List<int> tops = bindingData.ItemYCoordinates;
            int count = Items.Count;
            tops.Clear();
            if (heights.Count > count)
            {
                heights.RemoveRange(count, heights.Count - count);
            }
            int top = 0;
            for (int i = 0; i < count; i++)
            {
                if (i == heights.Count)
                {
                    ListItem item = Items[i];
                    UpdateListItemAutoHeight(item);
                    heights.Add(item.AutoHeight);
                }
                tops.Add(top);
                top += CalculateDisplayLength(heights[i]);
            }
            SetLogicSize(new Size(ListHeaderPane.ColumnsWidth, top));
        }

        /// <summary>
        /// Measures an item's automatic height: the tallest of its sub-items' texts (wrapped to
        /// their columns where they wrap) with their padding, at least one line of the item's font
        /// with the item template paddings.
        /// </summary>
        internal void UpdateListItemAutoHeight(ListItem item)
        {
            Font font = item.Font ?? Font;
            int height;
            using (MeasuredFontHeightCache fontHeight = new MeasuredFontHeightCache(font))
            {
                height = fontHeight.FontHeightInPixel + ItemTemplate.TOP_PADDING + ItemTemplate.BOTTOM_PADDING;
            }
            ListColumnCollection columns = Columns;
            int count = Math.Min(item.SubItems.Count, columns.Count);
            for (int i = 0; i < count; i++)
            {
                SubItem subItem = item.SubItems[i];
                ListColumn column = columns[i];
                if (!column.Visible || subItem.Value == null)
                {
                    continue;
                }
                Padding padding = subItem.Padding;
                TextFormatFlags flags = TextFormatFlags.NoPrefix;
                Size proposed = new Size(Math.Max(column.Width - padding.Horizontal, 1), int.MaxValue);
                Size size = subItem.WordWrap && !subItem.Ellipsis
                    ? ListHelper.MeasureListCellText(subItem.Value.ToString(), font, proposed, flags | TextFormatFlags.WordBreak)
                    : ListHelper.MeasureListCellTextSingleLine(subItem.Value.ToString(), font, proposed, flags);
                height = Math.Max(height, size.Height + padding.Vertical);
            }
            item.AutoHeight = height;
        }

        /// <summary>Places the column headers side by side (hidden columns take no width) under the header pane's height.</summary>
        private void LayoutColumns()
        {
            int left = 0;
            int height = ListHeaderPane.Visible ? ListHeaderPane.GetDisplayHeight() : 0;
            ListColumnCollection columns = Columns;
            for (int i = 0; i < columns.Count; i++)
            {
                ListColumn column = columns[i];
                if (column.AutoWidth)
                {
                    column.AutoFitWidth = MeasureAutoFitWidth(column, i);
                }
                int width = column.Visible ? CalculateDisplayLength(column.Width) : 0;
                column.Header.Bounds = new Rectangle(left, 0, width, height);
                left += width;
            }
            ListHeaderPane.ColumnsWidth = left;
        }

        /// <summary>The width that shows the column's header text and every item's text in it on one line, with their margins.</summary>
        private int MeasureAutoFitWidth(ListColumn column, int index)
        {
            Size unbounded = new Size(int.MaxValue, int.MaxValue);
            int width = TextRenderer.MeasureText(column.Header.Text ?? string.Empty, ListHeaderPane.Font).Width
                + 2 * ListHeader.LEFTRIGHT_MARGIN + 2 * ListHeader.BORDER_WIDTH;
            bool first = column == FirstDisplayColumn;
            ListItemCollection items = Items;
            for (int i = 0; i < items.Count; i++)
            {
                ListItem item = items.GetExistedListItem(i);
                if (index >= item.SubItems.Count)
                {
                    continue;
                }
                SubItem subItem = item.SubItems[index];
                string text = subItem.Value == null ? string.Empty : subItem.Value.ToString();
                int itemWidth = ListHelper.MeasureListCellTextSingleLine(text, item.Font, unbounded, TextFormatFlags.NoPrefix).Width
                    + subItem.Padding.Horizontal;
                if (first)
                {
                    itemWidth += GetItemPrefixWidth(item.Indent);
                }
                width = Math.Max(width, itemWidth);
            }
            return width;
        }

        private void SetLogicSize(Size size)
        {
            if (_logicSize != size)
            {
                _logicSize = size;
                LogicSizeChanged?.Invoke(this, EventArgs.Empty);
            }
        }

        #endregion

        #region item notifications

        /// <summary>An item's property changed: a change of its size lays the list out again, any other one redraws the item.</summary>
        internal void ProcessListItemChanged(ListItem item, string dirtyPart, bool isNeedRedraw)
        {
            switch (dirtyPart)
            {
                case "Visible":
                    PerformLayout();
                    break;
                case "Height":
                case "AutoItemHeight":
                case "Font":
                    item.AutoHeight = 0;
                    PerformLayout();
                    break;
                default:
                    OnObjectChanged(new ObjectChangedEventArgs(item, isNeedRedraw));
                    break;
            }
        }

        /// <summary>An item's indent is about to change: it moves the item's text, so the item is redrawn.</summary>
        internal void ProcessListItemIndentChanging(ListItem item, int newIndent)
        {
            OnObjectChanged(new ObjectChangedEventArgs(item, true));
        }

        internal void OnItemCheck(ListItem item, ItemCheckEventArgs e)
        {
            ItemCheck?.Invoke(item, e);
        }

        /// <summary>Raised (with the column as sender) when a column's DataPropertyName changes.</summary>
        internal event EventHandler DataPropertyNameChanged;

        internal void OnDataPropertyNameChanged(ListColumn column)
        {
            DataPropertyNameChanged?.Invoke(column, EventArgs.Empty);
        }

        internal void OnUpdateStatusBarText(EventArgs e)
        {
            UpdateStatusBarText?.Invoke(this, e);
        }

        /// <summary>An item's text, sub-items or visibility changed: a running auto filter no longer matches what it filtered.</summary>
        internal void NotifyCloseAutoFilter()
        {
            if (_autoFilter != null && _autoFilter.IsActive)
            {
                _autoFilter.Prefix = string.Empty;
            }
        }

        /// <summary>Added items are measured at the next layout; the list is laid out again.</summary>
        private void Items_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
        {
            if (IsBinding)
            {
                return;
            }
            if (e.Action == ListCollectionChangeAction.Insert)
            {
                for (int i = e.Index; i < e.Index + e.Length && i < _items.Count; i++)
                {
                    _items.GetExistedListItem(i).AutoHeight = 0;
                }
            }
            PerformLayout();
        }

        /// <summary>Columns added or removed move the others: the list is laid out again (a bound list's binding data does it).</summary>
        private void Columns_CollectionChanged(object sender, ListCollectionChangeEventArgs e)
        {
            if (!IsBinding)
            {
                PerformLayout();
            }
        }

        /// <summary>The header pane's height is the column headers' height: they are placed again before the change is passed on.</summary>
        private void ListHeaderPane_ObjectChanged(object sender, ObjectChangedEventArgs e)
        {
            if (AllowLayout)
            {
                LayoutColumns();
            }
            OnObjectChanged(new ObjectChangedEventArgs(_listHeaderPane, e.IsNeedRedraw));
        }

        #endregion

        private void AttachPart(INotifyObject part)
        {
            part.ObjectChanged += Part_ObjectChanged;
        }

        private void SetPart<T>(ref T field, T value) where T : class, INotifyObject
        {
            if (!ReferenceEquals(field, value))
            {
                if (field != null)
                {
                    field.ObjectChanged -= Part_ObjectChanged;
                }
                field = value;
                if (value != null)
                {
                    AttachPart(value);
                }
                OnObjectChanged(new ObjectChangedEventArgs(value, true));
            }
        }

        private void SetValue<T>(ref T field, T value, string name)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                OnObjectChanged(new ObjectChangedEventArgs(name, true));
            }
        }

        /// <summary>A setting that moves the items' text: it is stored, then the list is laid out again.</summary>
        private void SetLayoutValue<T>(ref T field, T value, string name)
        {
            if (!EqualityComparer<T>.Default.Equals(field, value))
            {
                field = value;
                DirtyAllItemLocation();
                PerformLayout();
                OnObjectChanged(new ObjectChangedEventArgs(name, true));
            }
        }
    }
}
