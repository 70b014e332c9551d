using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    using ScrollBarMode = GrapeCity.Win.Spread.InputMan.CellType.ScrollBarMode;
    using StatusBar = GrapeCity.Win.Spread.InputMan.CellType.StatusBar;

    /// <summary>
    /// The combo element GcComboBox (through ComboPlusElement) and the masked combo build on: an
    /// editor with a drop-down list. The list is a ListFrame around a ListScrollableContainer that
    /// holds the ListRender of the element's ListData, as GcListBox assembles its list; the
    /// drop-down dialog shows that frame. The selected index ties the list and the editor text.
    /// </summary>
    internal abstract partial class ComboBaseElement : InputComboContainer
    {
        /// <summary>
        /// The combo's inner editor as the element and its controls use it, whatever editor the
        /// combo holds (ComboPlusEditorView, a text editor; the masked combo's a fields editor):
        /// the text editor surface, the members GcComboBox and the element call on it, the image
        /// and style settings the element forwards, and the selection change notice.
        /// </summary>
        internal interface IComboBoxTextEditor : ITextEditor
        {
            void OnComboSelectedIndexChanged();
            TextBoxStyle TextBoxStyle { get; set; }
            ImageList ImageList { get; set; }
            int ImageWidth { get; set; }
            HorizontalAlignment ImageAlign { get; set; }
            int UnSelectedImage { get; set; }
            object Image { get; set; }
            bool Editable { get; set; }
            bool Focused { get; }
            int Height { get; }
            void Invalidate();
            CrLfMode AcceptsCrLf { get; set; }
            TabCharMode AcceptsTabChar { get; set; }
            bool AutoConvert { get; set; }
            string RecommendedValue { get; set; }
            bool ShowRecommendedValue { get; set; }
            void ApplyRecommendedValue();
        }

        private static readonly object EventSelectedIndexChanged = new object();
        private static readonly object EventSelectedValueChanged = new object();
        private static readonly object EventListSelectedItemIndexChanged = new object();
        private static readonly object EventDropDownStyleChanged = new object();
        private static readonly object EventBorderStyleChanged = new object();
        private static readonly object EventSpinUp = new object();
        private static readonly object EventSpinDown = new object();

        private readonly ListData _listData = new ListData();
        private readonly ListRender _listRender = new ListRender();
        private readonly ComboListSandbox _listSandBox = new ComboListSandbox();
        private readonly ListScrollableContainer _listScrollableContainer = new ListScrollableContainer();
        private readonly ListFrame _listFrame = new ListFrame();
        private readonly ComboListController _listController;
        private readonly Spin _spin = new Spin();

        private ComboBoxStyle _dropDownStyle = ComboBoxStyle.DropDown;
        private int _selectedIndex = -1;
        private int _maxDropDownItems = 8;
        private int _dropDownMaxHeight = -1;
        private bool _autoSelect;
        private bool _useCompatibleDrawing;
        private string _textFormat = string.Empty;
        private List<TextFormatNode> _textFormatNodeList = new List<TextFormatNode>();
        private bool _noNeedProcessEditorTextChanged;
        private int _matchedIndexForTextChanged = -1;
        private int _setPropertyCount;
        private bool _isSelectingByUIOperation;
        private bool _settingListSelection;

        protected ComboBaseElement()
        {
            _listData.ListSelector = new ComboListSelectionIterator(_listData.Items);
            _listSandBox.Module = _listData;
            _listSandBox.View = _listRender;
            _listController = new ComboListController(_listRender);
            _listSandBox.Controller = _listController;
            _listScrollableContainer.AssignContent(_listSandBox);
            _listFrame.AssignClientControl(_listScrollableContainer);

            _listData.ListSelector.SelectedIndexChanged += ListSelector_SelectedIndexChanged;
            _listController.MouseUp += ListController_MouseUp;
            this.WireEvents();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                _listData.ListSelector.SelectedIndexChanged -= ListSelector_SelectedIndexChanged;
                _listController.MouseUp -= ListController_MouseUp;
                this.UnWireEvents();
                _listController.Dispose();
                _listFrame.Dispose();
                _listSandBox.Dispose();
                _listScrollableContainer.Dispose();
            }
            base.Dispose(disposing);
        }

        #region Events

        public event EventHandler SelectedIndexChanged
        {
            add { Events.AddHandler(EventSelectedIndexChanged, value); }
            remove { Events.RemoveHandler(EventSelectedIndexChanged, value); }
        }

        public event EventHandler SelectedValueChanged
        {
            add { Events.AddHandler(EventSelectedValueChanged, value); }
            remove { Events.RemoveHandler(EventSelectedValueChanged, value); }
        }

        public event EventHandler ListSelectedItemIndexChanged
        {
            add { Events.AddHandler(EventListSelectedItemIndexChanged, value); }
            remove { Events.RemoveHandler(EventListSelectedItemIndexChanged, value); }
        }

        public event EventHandler DropDownStyleChanged
        {
            add { Events.AddHandler(EventDropDownStyleChanged, value); }
            remove { Events.RemoveHandler(EventDropDownStyleChanged, value); }
        }

        public event EventHandler BorderStyleChanged
        {
            add { Events.AddHandler(EventBorderStyleChanged, value); }
            remove { Events.RemoveHandler(EventBorderStyleChanged, value); }
        }

        public event EventHandler SpinUp
        {
            add { Events.AddHandler(EventSpinUp, value); }
            remove { Events.RemoveHandler(EventSpinUp, value); }
        }

        public event EventHandler SpinDown
        {
            add { Events.AddHandler(EventSpinDown, value); }
            remove { Events.RemoveHandler(EventSpinDown, value); }
        }

        private void Raise(object key)
        {
            (Events[key] as EventHandler)?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Parts

        public ListData ListData
        {
            get { return _listData; }
        }

        public ListRender ListRender
        {
            get { return _listRender; }
        }

        internal ComboListSandbox ListSandBox
        {
            get { return _listSandBox; }
        }

        internal ListScrollableContainer ListScrollableContainer
        {
            get { return _listScrollableContainer; }
        }

        public ListFrame ListFrame
        {
            get { return _listFrame; }
        }

        internal ComboListController ListController
        {
            get { return _listController; }
        }

        /// <summary>The inner editor (the one CreateInnerEditor made).</summary>
        public IComboBoxTextEditor Editor
        {
            get { return this.InnerEditor as IComboBoxTextEditor; }
        }

        public StatusBar StatusBar
        {
            get { return _listFrame.StatusBar; }
        }

        public Spin Spin
        {
            get { return _spin; }
        }

        #endregion

        #region Settings

        public ComboBoxStyle DropDownStyle
        {
            get { return _dropDownStyle; }
            set
            {
                if (!Enum.IsDefined(typeof(ComboBoxStyle), value))
                {
                    throw new InvalidEnumArgumentException("value", (int)value, typeof(ComboBoxStyle));
                }
                if (_dropDownStyle != value)
                {
                    bool wasSimple = _dropDownStyle == ComboBoxStyle.Simple;
                    _dropDownStyle = value;
                    this.PlaceSimpleStyleList(wasSimple);
                    this.UpdateInnerEditorState();
                    // A drop-down list shows only an item's text: typed text no item holds goes.
                    if (value == ComboBoxStyle.DropDownList)
                    {
                        bool changed;
                        this.UpdateEditorText(_selectedIndex, out changed);
                    }
                    this.PerformLayout();
                    Raise(EventDropDownStyleChanged);
                }
            }
        }

        public int MaxDropDownItems
        {
            get { return _maxDropDownItems; }
            set { _maxDropDownItems = value; }
        }

        /// <summary>
        /// The drop-down list's height limit in pixels, checked as GcComboBoxCellType checks it
        /// (negative refused, above 32767 clamped); until one is set (or after Reset) there is
        /// none, read as -1.
        /// </summary>
        public int DropDownMaxHeight
        {
            get { return _dropDownMaxHeight; }
            set
            {
                if (value < 0)
                {
                    throw new ArgumentOutOfRangeException("DropDownMaxHeight", SR.GetString("ArgumentOutOfRangeException.InvalidLowBoundArgument", "DropDownMaxHeight", value, 0));
                }
                _dropDownMaxHeight = Math.Min(value, 32767);
            }
        }

        internal bool ShouldSerializeDropDownMaxHeight()
        {
            return _dropDownMaxHeight != -1;
        }

        internal void ResetDropDownMaxHeight()
        {
            _dropDownMaxHeight = -1;
        }

        public bool AutoSelect
        {
            get { return _autoSelect; }
            set { _autoSelect = value; }
        }

        /// <summary>Auto select on typing: set, and not while the list's own selection writes the text.</summary>
        internal bool CanPerformAutoSelect
        {
            get { return _autoSelect && !_noNeedProcessEditorTextChanged; }
        }

        public AutoFilter AutoFilter
        {
            get { return _listData.AutoFilter; }
        }

        public bool UseCompatibleDrawing
        {
            get { return _useCompatibleDrawing; }
            set
            {
                if (_useCompatibleDrawing != value)
                {
                    _useCompatibleDrawing = value;
                    this.Editor?.Invalidate();
                }
            }
        }

        public bool ShowOverflowTip
        {
            get { return _listData.ShowOverflowTip; }
            set
            {
                if (_listData.ShowOverflowTip != value)
                {
                    _listData.ShowOverflowTip = value;
                    this.OnShowOverflowTipChanged();
                }
            }
        }

        protected virtual void OnShowOverflowTipChanged()
        {
        }

        public Color DisabledBackColor
        {
            get { return this.Editor.DisabledBackColor; }
            set { this.Editor.DisabledBackColor = value; }
        }

        public Color DisabledForeColor
        {
            get { return this.Editor.DisabledForeColor; }
            set { this.Editor.DisabledForeColor = value; }
        }

        public TextBoxStyle TextBoxStyle
        {
            get { return this.Editor.TextBoxStyle; }
            set { this.Editor.TextBoxStyle = value; }
        }

        public ImageList ImageList
        {
            get { return _listData.ImageList; }
            set
            {
                _listData.ImageList = value;
                this.Editor.ImageList = value;
            }
        }

        public int ImageWidth
        {
            get { return this.Editor.ImageWidth; }
            set { this.Editor.ImageWidth = value; }
        }

        public HorizontalAlignment ImageAlign
        {
            get { return this.Editor.ImageAlign; }
            set { this.Editor.ImageAlign = value; }
        }

        /// <summary>The image index the editor shows while no item is selected.</summary>
        public int UnSelectedImageIndex
        {
            get { return this.Editor.UnSelectedImage; }
            set { this.Editor.UnSelectedImage = value; }
        }

        public ScrollBars ScrollBars
        {
            get { return _listScrollableContainer.ScrollBars; }
            set { _listScrollableContainer.ScrollBars = value; }
        }

        public ScrollBarMode ScrollBarMode
        {
            get { return _listScrollableContainer.ScrollBarMode; }
            set { _listScrollableContainer.ScrollBarMode = value; }
        }

        public ItemStyle ListSelectedItemStyle
        {
            get { return _listData.SelectedItemStyle; }
        }

        public ItemStyle ListDisabledItemStyle
        {
            get { return _listData.DisabledItemStyle; }
        }

        /// <summary>The item selected (highlighted) in the list, which may differ from SelectedIndex while dropped.</summary>
        public int ListSelectedItemIndex
        {
            get { return _listData.ListSelector.SelectedIndex; }
        }

        public override BorderStyle BorderStyle
        {
            get { return base.BorderStyle; }
            set
            {
                if (base.BorderStyle != value)
                {
                    base.BorderStyle = value;
                    Raise(EventBorderStyleChanged);
                }
            }
        }

        /// <summary>Set by the control while its left-button press is handled.</summary>
        internal bool ProcessingMouseDown { get; set; }

        /// <summary>True while a selection made in the list (click, keys) writes the editor.</summary>
        internal bool IsSelectingByUIOperation
        {
            get { return _isSelectingByUIOperation; }
        }

        /// <summary>Between the two the control's property writes are its own (SelectedIndex from code).</summary>
        internal void BeginSetProperty()
        {
            _setPropertyCount++;
        }

        internal void EndSetProperty()
        {
            if (_setPropertyCount > 0)
            {
                _setPropertyCount--;
            }
        }

        /// <summary>The editor takes text only in the editable styles.</summary>
        internal void UpdateInnerEditorState()
        {
            IComboBoxTextEditor editor = this.Editor;
            if (editor != null)
            {
                editor.Editable = _dropDownStyle != ComboBoxStyle.DropDownList;
            }
        }

        #endregion

        #region Text format

        public string TextFormat
        {
            get { return _textFormat; }
            set
            {
                value = value ?? string.Empty;
                List<TextFormatNode> nodes = TextFormatNode.Parse(value);
                _textFormat = value;
                _textFormatNodeList = nodes;
                bool changed;
                this.UpdateEditorText(_selectedIndex, out changed);
            }
        }

        internal List<TextFormatNode> TextFormatNodeList
        {
            get { return _textFormatNodeList; }
        }

        /// <summary>An item's text under the element's TextFormat.</summary>
        internal string GetCustomizedText(ListItem item)
        {
            return GetCustomizedText(item, _textFormatNodeList);
        }

        /// <summary>
        /// An item's text from parsed format nodes: literal text as written, each column node the
        /// value of that sub-item (nothing for a column past the item's sub-items or a null value).
        /// </summary>
        internal static string GetCustomizedText(ListItem item, List<TextFormatNode> nodes)
        {
            if (item == null || nodes == null || nodes.Count == 0)
            {
                return string.Empty;
            }
            StringBuilder builder = new StringBuilder();
            foreach (TextFormatNode node in nodes)
            {
                if (node is LiteralNode)
                {
                    builder.Append(((LiteralNode)node).LiteralText);
                }
                else if (node is ColumnNode)
                {
                    int columnIndex = ((ColumnNode)node).ColumnIndex;
                    if (columnIndex < item.SubItems.Count)
                    {
                        object value = item.SubItems[columnIndex].Value;
                        if (value != null)
                        {
                            builder.Append(value.ToString());
                        }
                    }
                }
            }
            return builder.ToString();
        }

        /// <summary>
        /// The text an item puts into the editor: with no TextFormat the value of its
        /// TextSubItemIndex sub-item, else the formatted text.
        /// </summary>
        internal string GetItemText(int index)
        {
            if (index < 0 || index >= _listData.Items.Count)
            {
                return string.Empty;
            }
            ListItem item = _listData.Items.GetExistedListItem(index);
            if (_textFormatNodeList.Count > 0)
            {
                return GetCustomizedText(item);
            }
            int textSubItemIndex = _listData.TextSubItemIndex;
            if (ListHelper.CheckIfIndexValid(textSubItemIndex, item.SubItems))
            {
                object value = item.SubItems[textSubItemIndex].Value;
                return value == null ? string.Empty : value.ToString();
            }
            return string.Empty;
        }

        internal int FindWithTextFormat(string s, IComparer comparer, int startIndex, string textFormat)
        {
            ListItemCollection items = _listData.Items;
            if (items.Count == 0)
            {
                return -1;
            }
            if (startIndex < -1 || startIndex >= items.Count)
            {
                throw new ArgumentOutOfRangeException("startIndex", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", new object[] { "startIndex", startIndex.ToString(System.Globalization.CultureInfo.CurrentCulture) }));
            }
            List<TextFormatNode> nodes = TextFormatNode.Parse(textFormat ?? string.Empty);
            for (int i = startIndex + 1; i < items.Count; i++)
            {
                if (comparer.Compare(s, GetCustomizedText(items[i], nodes)) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        internal MatchedListItemCollection FindAllWithTextFormat(string s, IComparer comparer, string textFormat)
        {
            List<ListItem> found = new List<ListItem>();
            ListItemCollection items = _listData.Items;
            for (int index = FindWithTextFormat(s, comparer, -1, textFormat); index >= 0; index = FindWithTextFormat(s, comparer, index, textFormat))
            {
                found.Add(items[index]);
                if (index >= items.Count - 1)
                {
                    break;
                }
            }
            return new MatchedListItemCollection(found);
        }

        #endregion

        #region Finding items

        private bool CanBeSelected(int index)
        {
            if (index < 0 || index >= _listData.Items.Count)
            {
                return false;
            }
            ListItem item = _listData.Items.GetExistedListItem(index);
            return item.Enabled && item.ActualVisible;
        }

        private int FindItem(string text, IComparer comparer, int startIndex)
        {
            int count = _listData.Items.Count;
            for (int i = startIndex + 1; i < count; i++)
            {
                if (CanBeSelected(i) && comparer.Compare(text, GetItemText(i)) == 0)
                {
                    return i;
                }
            }
            return -1;
        }

        /// <summary>
        /// The first selectable item whose text is the given text (case ignored, or with
        /// <paramref name="exact"/> case kept), or -1.
        /// </summary>
        internal int FindFirstMatchedAndCanBeSelectedIndex(string text, bool exact = false)
        {
            return FindItem(text, exact ? (IComparer)new StringExactComparer() : new StringExactIgnoreCaseComparer(), -1);
        }

        internal int FindFirstStartWithAndCanBeSelectedIndex(string text)
        {
            return FindItem(text, new StringStartWithComparer(), -1);
        }

        /// <summary>The next selectable item after <paramref name="startIndex"/> whose text starts with the text, or -1.</summary>
        internal int FindNextStartWithAndCanBeSelectedIndex(string text, int startIndex)
        {
            return FindItem(text, new StringStartWithComparer(), Math.Max(startIndex, -1));
        }

        #endregion

        #region Selection and editor text

        public string Text
        {
            get { return this.Editor.Text; }
            set { this.Editor.Text = value; }
        }

        public int SelectedIndex
        {
            get { return _selectedIndex; }
            set
            {
                if (value < -1 || value >= _listData.Items.Count)
                {
                    throw new ArgumentOutOfRangeException("SelectedIndex", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", new object[] { "SelectedIndex", value.ToString(System.Globalization.CultureInfo.CurrentCulture) }));
                }
                bool changed;
                this.UpdateEditorText(value, out changed);
                this.SetSelectedIndexInternally(value);
            }
        }

        /// <summary>
        /// Sets the selected index and the list's selection, leaving the editor text as it is
        /// (the caller has written it or keeps typed text); raises SelectedIndexChanged on a change.
        /// </summary>
        internal void SetSelectedIndexInternally(int index)
        {
            ListSelectionIterator selector = _listData.ListSelector;
            _settingListSelection = true;
            try
            {
                if (index == -1)
                {
                    selector.ClearSelected();
                }
                else if (selector.SelectedIndex != index)
                {
                    selector.SetSelectedByCode(index, true);
                }
            }
            finally
            {
                _settingListSelection = false;
            }
            if (_selectedIndex != index)
            {
                _selectedIndex = index;
                if (this.Editor != null)
                {
                    this.Editor.Image = index == -1 ? null : _listData.Items.GetExistedListItem(index).Image;
                }
                this.Editor?.OnComboSelectedIndexChanged();
                this.Editor?.Invalidate();
                Raise(EventSelectedIndexChanged);
            }
        }

        /// <summary>
        /// Writes the item's text into the editor (an index of -1 empties it only in the
        /// drop-down list style, where no other text can stand); <paramref name="textChanged"/>
        /// tells whether the text changed.
        /// </summary>
        internal void UpdateEditorText(int index, out bool textChanged)
        {
            textChanged = false;
            IComboBoxTextEditor editor = this.Editor;
            if (editor == null || (index == -1 && _dropDownStyle != ComboBoxStyle.DropDownList))
            {
                return;
            }
            string text = GetItemText(index);
            if (editor.Text != text)
            {
                bool old = _noNeedProcessEditorTextChanged;
                _noNeedProcessEditorTextChanged = true;
                try
                {
                    editor.Text = text;
                }
                finally
                {
                    _noNeedProcessEditorTextChanged = old;
                }
                textChanged = true;
            }
        }

        internal void SetFlagNoNeedProcessEditorTextChanged(bool value)
        {
            _noNeedProcessEditorTextChanged = value;
        }

        /// <summary>The index the last auto-complete match found (-1: none); the next text change starts from it.</summary>
        internal void SetFlagMatchedIndexForTextChanged(int index)
        {
            _matchedIndexForTextChanged = index;
        }

        private void ListSelector_SelectedIndexChanged(object sender, EventArgs e)
        {
            Raise(EventListSelectedItemIndexChanged);
            // While dropped the highlight moves without choosing; a pick in the Simple style's
            // always-shown list chooses at once (not the element's own setting of the list).
            if (_dropDownStyle == ComboBoxStyle.Simple && !_settingListSelection)
            {
                this.SelectListItemByUI(_listData.ListSelector.SelectedIndex);
            }
        }

        /// <summary>The item chosen in the list becomes the selected item and its text the editor's.</summary>
        private void SelectListItemByUI(int index)
        {
            if (index == _selectedIndex)
            {
                return;
            }
            _isSelectingByUIOperation = true;
            try
            {
                bool changed;
                this.UpdateEditorText(index, out changed);
                this.SetSelectedIndexInternally(index);
            }
            finally
            {
                _isSelectingByUIOperation = false;
            }
        }

        private void Editor_TextChanged(object sender, EventArgs e)
        {
            if (_noNeedProcessEditorTextChanged)
            {
                return;
            }
            if (_dropDownStyle == ComboBoxStyle.DropDownList)
            {
                return;
            }
            string text = this.Editor.Text;
            // The item the last auto-complete match chose stays chosen while the text is its text.
            if (_matchedIndexForTextChanged != -1 && _matchedIndexForTextChanged < _listData.Items.Count
                && GetItemText(_matchedIndexForTextChanged) == text)
            {
                this.SetSelectedIndexInternally(_matchedIndexForTextChanged);
                return;
            }
            if (this.ShouldPerformAutoSelectWhenEditorTextChangedForDropDownStyle())
            {
                int index = this.FindFirstMatchedAndCanBeSelectedIndex(text);
                if (index != -1)
                {
                    this.SetSelectedIndexInternally(index);
                    return;
                }
            }
            // Typed text no longer the selected item's: nothing is selected.
            if (_selectedIndex != -1 && GetItemText(_selectedIndex) != text)
            {
                this.SetSelectedIndexInternally(-1);
            }
            _matchedIndexForTextChanged = -1;
        }

        protected virtual bool ShouldPerformAutoSelectWhenEditorTextChangedForDropDownStyle()
        {
            return this.CanPerformAutoSelect;
        }

        #endregion

        #region Auto filter

        /// <summary>
        /// Typed or pasted text filters the list by its prefix while the filter is on; a text
        /// grown longer than the prefix narrows it only where IsSupportAutoFilterWhenTextLonger
        /// allows (a shorter one always widens it again).
        /// </summary>
        internal void ProcessUIInputForFilter()
        {
            if (!this.AutoFilter.Enabled)
            {
                return;
            }
            string text = this.Editor.Text;
            if (text.Length > this.AutoFilter.Prefix.Length && !this.IsSupportAutoFilterWhenTextLonger())
            {
                return;
            }
            this.SetAutoFilterPrefix(text);
        }

        /// <summary>Ends a running auto filter: every item shows again.</summary>
        internal void PerformCloseAutoFilter()
        {
            if (this.AutoFilter.Prefix.Length > 0)
            {
                this.SetAutoFilterPrefix(string.Empty);
            }
        }

        protected virtual bool IsSupportAutoFilterWhenTextLonger()
        {
            return !this.IsDropped;
        }

        protected virtual void SetAutoFilterPrefix(string newPrefix)
        {
            this.AutoFilter.Prefix = newPrefix;
        }

        #endregion

        #region Spin

        public void DoSpinUp()
        {
            this.DoSpinUp(_spin.Increment);
        }

        public void DoSpinDown()
        {
            this.DoSpinDown(_spin.Increment);
        }

        /// <summary>Selects the selectable item <paramref name="increment"/> places above (wrapping with Spin.Wrap).</summary>
        public void DoSpinUp(int increment)
        {
            this.SpinBy(-increment);
            Raise(EventSpinUp);
        }

        public void DoSpinDown(int increment)
        {
            this.SpinBy(increment);
            Raise(EventSpinDown);
        }

        private void SpinBy(int delta)
        {
            int count = _listData.Items.Count;
            if (count == 0 || delta == 0 || this.Editor.ReadOnly)
            {
                return;
            }
            int step = delta > 0 ? 1 : -1;
            int index = _selectedIndex;
            int target = -1;
            for (int moved = 0, tries = 0; moved < Math.Abs(delta) && tries < count; tries++)
            {
                int next = index + step;
                if (next < 0 || next >= count)
                {
                    if (!_spin.Wrap)
                    {
                        break;
                    }
                    next = next < 0 ? count - 1 : 0;
                }
                index = next;
                if (CanBeSelected(index))
                {
                    target = index;
                    moved++;
                    tries = 0;
                }
            }
            if (target != -1)
            {
                this.SelectedIndex = target;
                _listRender.ScrollToTop(target);
            }
        }

        #endregion

        #region Drop-down

        protected override DropDownDialog CreateDropDownDialog()
        {
            return new ComboDropDownDialog(this);
        }

        protected override IElement CreateDropDownElement()
        {
            return _listFrame;
        }

        internal override DropDown CreateDropDown()
        {
            return new ComboDropDown(this);
        }

        /// <summary>
        /// The list's own height: at most MaxDropDownItems rows (and DropDownMaxHeight when set),
        /// never higher than all its rows; an empty list gets one row's height.
        /// </summary>
        internal int GetAutoDropDownHeight()
        {
            int height = Math.Min(ComboListHelper.GetVisibleHeightOfMaxDropDownList(this), ComboListHelper.GetTotalHeightOfDropDownList(this));
            if (height <= _listFrame.ListBorder.BorderSize.Vertical)
            {
                height = ComboListHelper.GetInitialHeightOfDropDownList(this);
            }
            if (_dropDownMaxHeight != -1)
            {
                height = Math.Min(height, _dropDownMaxHeight);
            }
            return height;
        }

        /// <summary>The list's own width: the element's, or wider to show every visible column whole.</summary>
        internal int GetAutoDropDownWidth()
        {
            int columnsWidth = 0;
            foreach (ListColumn column in _listData.Columns)
            {
                if (column.Visible)
                {
                    columnsWidth += column.Width;
                }
            }
            if (_listScrollableContainer.IsVerticalScrollBarShown)
            {
                columnsWidth += SystemInformation.VerticalScrollBarWidth;
            }
            return Math.Max(this.Width, columnsWidth + _listFrame.ListBorder.BorderSize.Horizontal);
        }

        /// <summary>
        /// The drop-down's Width and Height when set; else the element's width (the columns' with
        /// AutoWidth) and the list's own height.
        /// </summary>
        protected override Size GetDropDownPreferredSize()
        {
            ComboDropDown dropDown = this.DropDown as ComboDropDown;
            int width = dropDown.Width > 0 ? dropDown.Width : this.Width;
            if (this.IsDropDownAutoWidth() && dropDown.CanSupportAutoWidth)
            {
                width = this.GetAutoDropDownWidth();
            }
            int height = dropDown.Height > 0 ? dropDown.Height : this.GetAutoDropDownHeight();
            return new Size(width, height);
        }

        #region Simple style

        /// <summary>
        /// In the Simple style the list is no drop-down: it stands in the element below the editor
        /// row (GcComboBox lets the height free then) and a pick in it chooses at once.
        /// </summary>
        private void PlaceSimpleStyleList(bool wasSimple)
        {
            bool simple = _dropDownStyle == ComboBoxStyle.Simple;
            if (simple == wasSimple)
            {
                return;
            }
            if (simple)
            {
                if (this.IsDropped)
                {
                    this.PerformCloseUp(false);
                }
                if (_listFrame.Parent != null)
                {
                    _listFrame.Parent.Children.Remove(_listFrame);
                }
                this.Children.Add(_listFrame);
            }
            else if (this.Children.Contains(_listFrame))
            {
                this.Children.Remove(_listFrame);
            }
        }

        /// <summary>The editor row's height: the editor's preferred height and the border, as InputContainer measures itself.</summary>
        private int GetEditorRowHeight()
        {
            return ((IArrangedElement)this.InnerEditor).GetPreferredSize(Size.Empty).Height
                + this.Border.BorderSize.Vertical;
        }

        /// <summary>The editor row keeps the strip layout; the Simple style's list is left to OnLayout.</summary>
        protected override Rectangle GetLayoutRectangle()
        {
            Rectangle rectangle = base.GetLayoutRectangle();
            if (_dropDownStyle == ComboBoxStyle.Simple)
            {
                rectangle.Height = Math.Min(rectangle.Height, this.GetEditorRowHeight());
            }
            return rectangle;
        }

        protected override IElementFilter LayoutElementFilter
        {
            get { return new SimpleStyleListFilter(this, base.LayoutElementFilter); }
        }

        protected override void OnLayout(EventArgs e)
        {
            base.OnLayout(e);
            if (_dropDownStyle == ComboBoxStyle.Simple)
            {
                Rectangle rectangle = base.GetLayoutRectangle();
                int top = Math.Min(rectangle.Height, this.GetEditorRowHeight());
                _listFrame.Bounds = new Rectangle(rectangle.X, rectangle.Y + top, rectangle.Width, rectangle.Height - top);
            }
        }

        public override void PerformDropDown()
        {
            if (_dropDownStyle != ComboBoxStyle.Simple)
            {
                base.PerformDropDown();
            }
        }

        /// <summary>Leaves the list out of the editor row's strip layout.</summary>
        private sealed class SimpleStyleListFilter : IElementFilter
        {
            private readonly ComboBaseElement _owner;
            private readonly IElementFilter _filter;

            public SimpleStyleListFilter(ComboBaseElement owner, IElementFilter filter)
            {
                _owner = owner;
                _filter = filter;
            }

            public bool Filter(IElement element)
            {
                return element == _owner._listFrame || (_filter != null && _filter.Filter(element));
            }
        }

        #endregion

        /// <summary>Opens the drop-down list.</summary>
        public void Drop()
        {
            this.PerformDropDown();
        }

        internal void InvalidateTriangleAboveSizeGrip()
        {
            (this.Holder as ComboDropDownDialog)?.InvalidateTriangleAboveSizeGrip();
        }

        /// <summary>
        /// A left click released on an item of the dropped list (pressed in the list, not on its
        /// header) closes the list with that item chosen.
        /// </summary>
        private void ListController_MouseUp(object sender, MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.IsDropped && _dropDownStyle != ComboBoxStyle.Simple
                && _listController.IsMouseLeftButttonDownHappened && !_listController.IsMouseDragStartFromHeader
                && _listRender.WorkArea.Contains(e.Location) && _listData.ListSelector.SelectedIndex != -1)
            {
                this.PerformCloseUp(true);
            }
        }

        /// <summary>While the list is dropped Up/Down move its highlight and Enter closes it with the highlighted item.</summary>
        protected override void OnPreviewKeyDown(KeyEventArgs e, ElementMessageContext context)
        {
            if (this.IsDropped && !context.Handled && !e.Alt)
            {
                if (e.KeyCode == Keys.Up || e.KeyCode == Keys.Down)
                {
                    if (e.KeyCode == Keys.Up)
                    {
                        _listData.ListSelector.MovePrevious();
                    }
                    else
                    {
                        _listData.ListSelector.MoveNext();
                    }
                    context.Handled = true;
                    return;
                }
                if (e.KeyCode == Keys.Return)
                {
                    this.PerformCloseUp(true);
                    context.Handled = true;
                    return;
                }
            }
            base.OnPreviewKeyDown(e, context);
        }

        /// <summary>The list opens on the selected item (a highlight left by a list closed without choosing is dropped).</summary>
        protected override void SyncDataBeforeShowFrame(bool needSyncData)
        {
            base.SyncDataBeforeShowFrame(needSyncData);
            if (!needSyncData)
            {
                return;
            }
            ListSelectionIterator selector = _listData.ListSelector;
            if (_selectedIndex == -1)
            {
                selector.ClearSelected();
            }
            else
            {
                if (selector.SelectedIndex != _selectedIndex)
                {
                    selector.SetSelectedByCode(_selectedIndex, true);
                }
                _listRender.ScrollToTop(_selectedIndex);
            }
        }

        protected override void OnDropDownOpening(DropDownOpeningEventArgs e)
        {
            e.ByTouch = this.IsContainerCauseDropDownByTouch();
            base.OnDropDownOpening(e);
        }

        protected override void OnDropDownClosed(EventArgs e)
        {
            // Closing takes the list's highlighted item as the choice.
            if (this.IsSyncDataOnClose)
            {
                int index = _listData.ListSelector.SelectedIndex;
                if (index != -1)
                {
                    this.SelectListItemByUI(index);
                }
            }
            base.OnDropDownClosed(e);
        }

        /// <summary>
        /// A left press on a drop-down list's text opens or closes the list (the editor draws that
        /// press with the list open, see ComboPlusEditorView.DrawText).
        /// </summary>
        protected override void OnPreviewMouseDown(MouseEventArgs e, ElementMessageContext context)
        {
            base.OnPreviewMouseDown(e, context);
            if (!context.Handled && e.Button == MouseButtons.Left && _dropDownStyle == ComboBoxStyle.DropDownList
                && context.Destination == this.Editor)
            {
                if (this.IsDropped)
                {
                    this.PerformCloseUp(false);
                }
                else
                {
                    this.PerformDropDown();
                }
            }
        }

        /// <summary>The release of a click that focused the editor keeps the editor's focus selection.</summary>
        internal void ProcessControlMouseUpEvent(MouseEventArgs e)
        {
            if (e.Button == MouseButtons.Left && this.IsEditorGetFocused())
            {
                this.EditorPreventMouseSelection();
            }
        }

        internal bool ProcessMouseWheel(MouseEventArgs e)
        {
            if (!_spin.AllowSpin || !_spin.SpinOnWheel || this.Editor.ReadOnly)
            {
                return false;
            }
            if (e.Delta > 0)
            {
                this.DoSpinUp();
            }
            else if (e.Delta < 0)
            {
                this.DoSpinDown();
            }
            return true;
        }

        protected override bool ProcessMouseWheelWhenNotDropped(MouseEventArgs e)
        {
            return this.ProcessMouseWheel(e);
        }

        protected override bool ProcessMouseWheelWhenDropped(MouseEventArgs e)
        {
            _listScrollableContainer.PerformWheelAction(e.Delta);
            return true;
        }

        #endregion

        #region Hooks the subclasses fill

        protected virtual void WireEvents()
        {
            if (this.Editor != null)
            {
                this.Editor.TextChanged += Editor_TextChanged;
            }
        }

        protected virtual void UnWireEvents()
        {
            if (this.Editor != null)
            {
                this.Editor.TextChanged -= Editor_TextChanged;
            }
        }

        protected virtual bool IsKnownContainer()
        {
            return false;
        }

        protected virtual bool IsAutoMatchItem()
        {
            return true;
        }

        protected virtual bool IsEditorGetFocused()
        {
            return this.Editor != null && this.Editor.Focused;
        }

        /// <summary>Focus left the element: in the editable styles typed text that is an item's text selects it.</summary>
        protected virtual void ProcessLostFocus()
        {
            if (_dropDownStyle != ComboBoxStyle.DropDownList && _selectedIndex == -1 && this.IsAutoMatchItem())
            {
                int index = this.FindFirstMatchedAndCanBeSelectedIndex(this.Editor.Text, true);
                if (index != -1)
                {
                    this.SetSelectedIndexInternally(index);
                }
            }
        }

        protected override void ProcessInnerEditorFocusOut()
        {
            base.ProcessInnerEditorFocusOut();
            this.ProcessLostFocus();
        }

        protected virtual bool IsContainerCauseDropDownByTouch()
        {
            return false;
        }

        protected virtual void EditorPreventMouseSelection()
        {
        }

        protected virtual int GetContainerValueSubItemIndex()
        {
            return 0;
        }

        protected virtual bool IsDropDownAutoWidth()
        {
            return ((ComboDropDown)this.DropDown).AutoWidth;
        }

        #endregion

        #region Accessibility

        /// <summary>
        /// The accessible children of the combo's list (the drop-down frame's, and the control's in
        /// the Simple style): one per item, as GcListBox's list object gives its items.
        /// </summary>
        internal static class ComboListFrameAccessibleObjectHelper
        {
            internal static int GetChildCount(ComboBaseElement element)
            {
                return element.ListData.Items.Count;
            }

            internal static AccessibleObject GetChild(ComboBaseElement element, int index)
            {
                if (index < 0 || index >= element.ListData.Items.Count)
                {
                    return null;
                }
                return new ComboListItemAccessibleObject(element, index);
            }
        }

        /// <summary>A list item: its name is the text the combo shows for it.</summary>
        private sealed class ComboListItemAccessibleObject : GrapeCity.Framework.Spread.InputMan.CellType.Accessibility.GcAccessibleObject
        {
            private readonly ComboBaseElement _element;
            private readonly int _index;

            public ComboListItemAccessibleObject(ComboBaseElement element, int index)
                : base(element.ListData.Items.GetExistedListItem(index))
            {
                _element = element;
                _index = index;
            }

            public override string Name
            {
                get { return _element.GetItemText(_index); }
                set { }
            }

            public override AccessibleRole Role
            {
                get { return AccessibleRole.ListItem; }
            }

            public override AccessibleStates State
            {
                get
                {
                    AccessibleStates states = AccessibleStates.Selectable;
                    if (_element.ListData.ListSelector.SelectedIndex == _index)
                    {
                        states |= AccessibleStates.Selected;
                    }
                    if (!_element.CanBeSelected(_index))
                    {
                        states |= AccessibleStates.Unavailable;
                    }
                    return states;
                }
            }
        }

        #endregion
    }
}
