/*
 * Tracks focus and selection for a ListBoxView's items, turning keyboard moves, mouse gestures and
 * code calls into each item's Highlighted and Focused flags plus two parallel lists of selected
 * indices and items. Keyboard navigation goes through MoveForward and MoveBackward into MoveTo,
 * which selects according to SelectionMode and then calls Focus. A mouse gesture runs MouseDownTo,
 * then any number of MouseMoveTo calls, then UpdateSelectionData, which commits the pending
 * MouseSelectingIndices; until then highlights show the pending state while SelectedIndices keeps
 * the committed one. Highlight and focus changes mark items dirty on the owner, and
 * RefreshDirtyItems hands their repaint to it. Collection and mode changes come in through
 * OnCollectionChanging, OnCollectionChanged and OnSelectionModeChanged, which remap the stored
 * indices.
 */
using GrapeCity.Win.Core;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    using SelectionMode = System.Windows.Forms.SelectionMode;
    /// <summary>
    /// ListBoxViewの項目を列挙する機能を提供します。
    /// </summary>
    internal class ListBoxSelectionIterator : ListIterator
    {
        #region Fields

        /// <summary>
        /// Set by a Shift press or a plain click in MultiExtended mode; while it is true, a drag
        /// drops committed items that fall outside the dragged range. UpdateSelectionData and Reset
        /// clear it.
        /// </summary>
        private bool _clearOtherSelection;

        /// <summary>
        /// True from MouseDownTo until UpdateSelectionData, SelectByCode, SetSelected or Reset ends
        /// the gesture; while set, MoveTo and KeyDownSelectFocusedItem do nothing, so keyboard
        /// input cannot change a selection that is still pending.
        /// </summary>
        private bool _dragging;

        /// <summary>
        /// Held by reference, so OnCollectionChanged can find where the focused item moved or
        /// detect that it was removed.
        /// </summary>
        private ListBoxView.ListBoxItem _focusedItem;

        /// <summary>
        /// Pending selection of the current mouse gesture. Items' Highlighted flags follow this
        /// list during a drag, while SelectedIndices stays at the last committed state until
        /// UpdateSelectionData copies it over.
        /// </summary>
        private List<int> _mouseSelectingIndices;

        /// <summary>
        /// Anchor of Shift ranges for keyboard and mouse. Kept as an item reference so it survives
        /// inserts and removals; OnCollectionChanged nulls it once the item is gone.
        /// </summary>
        private ListBoxView.ListBoxItem _originItem;

        /// <summary>
        /// リストボックスへの参照を保持します。
        /// </summary>
        private ListBoxView _owner;

        /// <summary>
        /// Committed selection in ascending order, kept parallel to _selectedItems so that
        /// SelectedItems[k] is InnerList[SelectedIndices[k]]. In SelectionMode.None this list is
        /// emptied while _selectedItems is kept, and OnSelectionModeChanged rebuilds it from the
        /// items.
        /// </summary>
        private List<int> _selectedIndices;

        /// <summary>
        /// Same order as _selectedIndices; insertions find their slot by adding and sorting the
        /// index first and then taking IndexOf.
        /// </summary>
        private List<ListBoxView.ListBoxItem> _selectedItems;

        /// <summary>
        /// CurrentIndex as it was when a Shift click began, so MultiExtendedMouseDrag can undo the
        /// range that click produced; -1 means there is none.
        /// </summary>
        private int _lastMouseUpIndex = -1;

        /// <summary>
        /// When true, MouseMoveTo moves focus and selection to the hovered item even when no drag
        /// is active.
        /// </summary>
        private bool _enableHoverSelection;

        /// <summary>
        /// When true in SelectionMode.One, moving past the first or last item by keyboard clears
        /// all selection and focus through Reset instead of staying put.
        /// </summary>
        private bool _allowSelectToNullByKeyboard;

        #endregion

        #region Constructors

        /// <summary>
        /// 初期化を行います。
        /// </summary>
        public ListBoxSelectionIterator(ListBoxView owner)
             : base(owner == null ? null : owner.Items)
        {
            // The base iterator receives owner.Items, which the InnerList property later casts
            // back to ListBoxItemCollection.
            _owner = owner;
        }

        #endregion

        #region Properties

        public bool EnableHoverSelection
        {
            get { return _enableHoverSelection; }
            set { _enableHoverSelection = value; }
        }

        public bool AllowSelectToNullByKeyboard
        {
            get { return _allowSelectToNullByKeyboard; }
            set { _allowSelectToNullByKeyboard = value; }
        }

        /// <summary>
        /// CurrentItemを取得します。
        /// </summary>
        public ListBoxView.ListBoxItem FocusedItem
        {
            get { return _focusedItem; }
        }

        protected ListBoxView.ListBoxItemCollection InnerList
        {
            get { return (ListBoxView.ListBoxItemCollection)base.InnerList; }
        }

        protected List<int> MouseSelectingIndices
        {
            get
            {
                if (_mouseSelectingIndices == null)
                {
                    _mouseSelectingIndices = new List<int>();
                }

                return _mouseSelectingIndices;
            }
        }

        /// <summary>
        /// リストボックスへの参照を取得します。
        /// </summary>
        protected ListBoxView Owner
        {
            get { return _owner; }
        }

        /// <summary>
        /// SelectedIndices is kept ascending, so this is the lowest selected index, or -1 with
        /// none; with items 2 and 5 selected it returns 2. The setter goes through SelectByCode, so
        /// in multi modes assigning adds rather than replaces.
        /// </summary>
        public int SelectedIndex
        {
            get
            {
                if (SelectedIndices.Count == 0)
                {
                    return -1;
                }

                return SelectedIndices[0];
            }
            set
            {
                SelectByCode(value);
            }
        }

        /// <summary>
        /// Returns the live list, not a copy; changing it directly skips the highlight and
        /// SelectedItems updates that the other members keep in step.
        /// </summary>
        public List<int> SelectedIndices
        {
            get
            {
                if (_selectedIndices == null)
                {
                    _selectedIndices = new List<int>();
                }

                return _selectedIndices;
            }
        }

        public List<ListBoxView.ListBoxItem> SelectedItems
        {
            get
            {
                if (_selectedItems == null)
                {
                    _selectedItems = new List<ListBoxView.ListBoxItem>();
                }

                return _selectedItems;
            }
        }

        #endregion

        /// <summary>
        /// Raised when the focused item reference changes, from Focus, FocusFirst and
        /// OnCollectionChanged.
        /// </summary>
        public event EventHandler FocusedItemChanged;

        /// <summary>
        /// Raised through OnSelectedItemsChanged after a committed selection change, including
        /// changes to several items at once.
        /// </summary>
        public event EventHandler SelectedIndexChanged;

        #region Iterating

        /// <summary>
        /// Negative steps are forwarded to MoveForward. From no position it jumps to the last item,
        /// and at the first selectable item it stays, or clears everything when
        /// AllowSelectToNullByKeyboard holds in SelectionMode.One.
        /// </summary>
        public override void MoveBackward(int decrement)
        {
            if (decrement < 0)
            {
                MoveForward(-decrement);
                return;
            }

            if (this.CurrentIndex == -1)
            {
                this.MoveLast();
                return;
            }

            if (this.CurrentIndex == this.GetFirstSelectableIndex())
            {
                if (_allowSelectToNullByKeyboard && Owner.SelectionMode == SelectionMode.One)
                {
                    Reset();
                    RefreshDirtyItems();
                }

                return;
            }

            int index = this.CurrentIndex;

            // Steps back counting only selectable items and stops at index 0. Example: from 5 with
            // decrement 3 the index passes 4, 3, 2 and lands on 2; from 2 with decrement 3 it
            // reaches 0 after one counted step and stops there.
            if (index != 0 && decrement > 0)
            {
                for (int i = 0; i < decrement;)
                {
                    index--;

                    if (index == 0)
                    {
                        break;
                    }

                    if (CanSelect(index))
                    {
                        i++;
                    }
                }
            }

            // Settles on the nearest selectable item at or before the computed index, then falls
            // back to the nearest one after it, so a move lands somewhere whenever any item can be
            // selected.
            for (int i = index; i >= 0; i--)
            {
                if (CanSelect(i))
                {
                    MoveTo(i);
                    return;
                }
            }

            for (int i = index + 1; i < this.InnerList.Count; i++)
            {
                if (CanSelect(i))
                {
                    MoveTo(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Mirror of MoveBackward: negative steps go back, no position jumps to the first item, and
        /// at the last selectable item it stays or, under AllowSelectToNullByKeyboard in
        /// SelectionMode.One, clears through Reset.
        /// </summary>
        public override void MoveForward(int increment)
        {
            if (increment < 0)
            {
                MoveBackward(-increment);
                return;
            }

            if (this.CurrentIndex == -1)
            {
                this.MoveFirst();
                return;
            }

            if (this.CurrentIndex == this.GetLastSelectableIndex())
            {
                if (_allowSelectToNullByKeyboard && Owner.SelectionMode == SelectionMode.One)
                {
                    Reset();
                    RefreshDirtyItems();
                }

                return;
            }

            int index = this.CurrentIndex;

            // Example: in a list of 10, from 2 with increment 3 the index passes 3, 4, 5 and lands
            // on 5; in a list of 5 the walk stops at 4, the last index, after one counted step.
            if (index != (this.InnerList.Count - 1) && increment > 0)
            {
                for (int i = 0; i < increment;)
                {
                    index++;

                    if (index == this.InnerList.Count - 1)
                    {
                        break;
                    }

                    if (CanSelect(index))
                    {
                        i++;
                    }
                }
            }

            // Searches forward from the computed index first and backward only if nothing ahead
            // can be selected.
            for (int i = index; i < this.InnerList.Count; i++)
            {
                if (CanSelect(i))
                {
                    MoveTo(i);
                    return;
                }
            }

            for (int i = index - 1; i >= 0; i--)
            {
                if (CanSelect(i))
                {
                    MoveTo(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Goes through MoveTo, so the first selectable item is selected as well as focused,
        /// subject to SelectionMode and the Shift key. Nothing happens on an empty list.
        /// </summary>
        public override void MoveFirst()
        {
            for (int i = 0; i < this.InnerList.Count; i++)
            {
                if (CanSelect(i))
                {
                    MoveTo(i);
                    return;
                }
            }
        }

        public override void MoveLast()
        {
            for (int i = this.InnerList.Count - 1; i >= 0; i--)
            {
                if (CanSelect(i))
                {
                    MoveTo(i);
                    return;
                }
            }
        }

        public override void MoveNext()
        {
            this.MoveForward(1);
        }

        public override void MovePrevious()
        {
            this.MoveBackward(1);
        }

        /// <summary>
        /// Type-ahead search by first character: scans from the item after CurrentIndex to the end,
        /// then wraps from 0 up to just before CurrentIndex, so repeating a key cycles through
        /// matches and the current item is never matched. With no position the first loop covers
        /// the whole list. A space is ignored in MultiSimple.
        /// </summary>
        public void SearchInitial(char initial)
        {
            if (Owner.SelectionMode == SelectionMode.MultiSimple && initial == ' ')
            {
                return;
            }

            for (int i = base.CurrentIndex + 1; i < this.InnerList.Count; i++)
            {
                object text = this.InnerList[i].Text;
                // Null text counts as empty, so such items never match any character.
                string str = (text == null) ? string.Empty : text.ToString();
                if (this.StartsWith(str, initial, true) && CanSelect(i))
                {
                    this.MoveTo(i);
                    return;
                }
            }

            for (int i = 0; i < base.CurrentIndex; i++)
            {
                object text = this.InnerList[i].Text;
                string str = (text == null) ? string.Empty : text.ToString();
                if (this.StartsWith(str, initial, true) && CanSelect(i))
                {
                    this.MoveTo(i);
                    return;
                }
            }
        }

        /// <summary>
        /// Ignored while a mouse gesture is pending. In One mode the target becomes the only
        /// selection; in MultiExtended without Shift the same, and with Shift the range from the
        /// origin item to the target replaces the selection. In MultiSimple and None only focus
        /// moves.
        /// </summary>
        protected override void MoveTo(int index)
        {
            if (_dragging)
            {
                return;
            }

            ListBoxView.ListBoxItem item = this.InnerList[index];

            switch (Owner.SelectionMode)
            {
                case SelectionMode.One:
                    KeyDownSelect(index);
                    break;
                case SelectionMode.MultiExtended:
                    if ((Control.ModifierKeys & Keys.Shift) == 0)
                    {
                        KeyDownSelect(index);
                    }
                    else
                    {
                        // With Shift held the origin is kept, because item is reassigned to it and
                        // written back to _originItem below; without Shift the target becomes the
                        // new origin.
                        item = _originItem;

                        if (item == null)
                        {
                            KeyDownSelect(index);
                        }
                        else if (item.Highlighted)
                        {
                            // Example: origin at 3 and highlighted, Shift moving focus down to 6
                            // selects 3 through 6; moving back to 5 then selects 3 through 5.
                            KeyDownSelect(this.InnerList.IndexOf(item), index);
                        }
                        else
                        {
                            // An origin that is not highlighted clears the selection rather than
                            // extending from it.
                            foreach (int i in SelectedIndices)
                            {
                                SetHighlight(i, false);
                            }

                            SelectedIndices.Clear();
                            SelectedItems.Clear();
                        }
                    }
                    break;
            }

            _originItem = item;

            if (index >= 0 && index < this.InnerList.Count)
            {
                Focus(index);
            }
        }

        /// <summary>
        /// キー操作でリストボックスの項目を選択します。
        /// </summary>
        /// <param name="index">選択する項目のインデックス</param>
        protected void KeyDownSelect(int index)
        {
            KeyDownSelect(index, index);
        }

        /// <summary>
        /// Replaces the committed selection with every selectable index in the range, ends swapped
        /// if needed, and raises the change event only when the result differs. Example:
        /// KeyDownSelect(7, 3) selects 3 through 7; calling it again with the same range returns at
        /// the equality check.
        /// </summary>
        protected void KeyDownSelect(int startIndex, int endIndex)
        {
            Sort(ref startIndex, ref endIndex);

            List<int> currentIndices = GetSelectableIndices(startIndex, endIndex);

            if (EqualsSelectedIndices(currentIndices))
            {
                return;
            }

            foreach (int i in SelectedIndices)
            {
                SetHighlight(i, false);
            }

            SelectedIndices.Clear();
            SelectedItems.Clear();

            int insertPosition;

            foreach (int i in currentIndices)
            {
                SetHighlight(i, true);

                SelectedIndices.Add(i);
                // Sorting after each add keeps the two lists aligned; IndexOf then gives the slot
                // in SelectedItems that matches the index's slot.
                SelectedIndices.Sort();

                insertPosition = SelectedIndices.IndexOf(i);
                SelectedItems.Insert(insertPosition, InnerList[i]);
            }

            OnSelectedItemsChanged();
        }

        /// <summary>
        /// Applies key-driven selection to the focused item: in One mode it selects it unless
        /// already highlighted or Control alone is held, in MultiSimple it toggles it unless
        /// Control alone is held, and in MultiExtended it selects only with no modifiers. It then
        /// repaints, scrolls to it, and makes it the origin if it ended up highlighted.
        /// </summary>
        public void KeyDownSelectFocusedItem()
        {
            if (this.FocusedItem == null || !CanSelect(CurrentIndex) || _dragging)
            {
                return;
            }

            switch (Owner.SelectionMode)
            {
                case SelectionMode.One:
                    if (!this.FocusedItem.Highlighted && Control.ModifierKeys != Keys.Control)
                    {
                        KeyDownSelect(CurrentIndex);
                    }
                    break;
                case SelectionMode.MultiSimple:
                    if (Control.ModifierKeys != Keys.Control)
                    {
                        KeyDownReverseSelect(CurrentIndex);
                    }
                    break;
                case SelectionMode.MultiExtended:
                    if (Control.ModifierKeys == Keys.None)
                    {
                        KeyDownSelect(CurrentIndex);
                    }
                    break;
            }

            RefreshDirtyItems();

            Owner.ScrollToItem(CurrentIndex);

            if (this.InnerList[CurrentIndex].Highlighted)
            {
                _originItem = this.InnerList[CurrentIndex];
            }
        }

        /// <summary>
        /// Toggles one item and inserts or removes it in both lists at the same slot, then raises
        /// the change event. Relies on the item's highlight matching its committed membership,
        /// since IndexOf must find it when removing.
        /// </summary>
        protected void KeyDownReverseSelect(int index)
        {
            SetHighlight(index, !InnerList[index].Highlighted);

            if (InnerList[index].Highlighted)
            {
                SelectedIndices.Add(index);
                SelectedIndices.Sort();

                int position = SelectedIndices.IndexOf(index);
                SelectedItems.Insert(position, InnerList[index]);
            }
            else
            {
                int position = SelectedIndices.IndexOf(index);

                SelectedIndices.RemoveAt(position);
                SelectedItems.RemoveAt(position);
            }

            OnSelectedItemsChanged();
        }

        /// <summary>
        /// For a letter with ignoreCase, tries the character and its invariant-culture opposite
        /// case; for 'a' it accepts text starting with "a" or "A". Non-letters, or ignoreCase
        /// false, compare the character as given.
        /// </summary>
        private bool StartsWith(string str, char character, bool ignoreCase)
        {
            if (Char.IsLetter(character) & ignoreCase)
            {
                char invariant;

                if (Char.IsUpper(character))
                {
                    invariant = Char.ToLower(character, CultureInfo.InvariantCulture);
                }
                else
                {
                    invariant = Char.ToUpper(character, CultureInfo.InvariantCulture);
                }

                return str.StartsWith(character.ToString()) || str.StartsWith(invariant.ToString());
            }

            return str.StartsWith(character.ToString());
        }

        #endregion

        #region Mouse Selecting

        /// <summary>
        /// Starts a mouse gesture: in SelectionMode.None stored SelectedItems are dropped, an index
        /// outside the list returns before the gesture starts, and otherwise the click becomes
        /// pending selection per mode, _dragging is set and the item is focused. The change event
        /// here covers only the None-mode clearing; the rest waits for UpdateSelectionData.
        /// </summary>
        public void MouseDownTo(int index)
        {
            bool selectDataChanged = false;

            if (Owner.SelectionMode == SelectionMode.None && SelectedItems.Count != 0)
            {
                if (SelectedItems.Count != 0)
                {
                    SelectedItems.Clear();
                    selectDataChanged = true;
                }
            }

            if (!CanSelect(index))
            {
                return;
            }

            switch (Owner.SelectionMode)
            {
                case SelectionMode.One:
                    MouseDownSelectOne(index);
                    break;
                case SelectionMode.MultiSimple:
                    MouseDownReverseSelect(index);
                    break;
                case SelectionMode.MultiExtended:
                    MultiExtendedMouseDown(index);
                    break;
            }

            _dragging = true;

            Focus(index);

            if (selectDataChanged)
            {
                OnSelectedItemsChanged();
            }
        }

        /// <summary>
        /// With no gesture active, or the pointer still on the current item, the only effect is
        /// hover selection if enabled. During a drag, One mode moves the single pending highlight
        /// and MultiExtended recomputes the range; MultiSimple and None only move focus.
        /// </summary>
        public void MouseMoveTo(int index)
        {
            if (!_dragging || !CanSelect(index) || CurrentIndex == index)
            {
                if (this._enableHoverSelection && CanSelect(index))
                {
                    this.MoveTo(index);
                }

                return;
            }

            switch (Owner.SelectionMode)
            {
                case SelectionMode.One:
                    // Clears the previous pending item's highlight before marking the new one, so
                    // one item stays highlighted as the pointer moves.
                    foreach (int i in MouseSelectingIndices)
                    {
                        SetHighlight(i, false);
                    }

                    SetHighlight(index, true);
                    MouseSelectingIndices.Clear();
                    MouseSelectingIndices.Add(index);
                    break;
                case SelectionMode.MultiExtended:
                    MultiExtendedMouseDrag(index);
                    break;
            }

            Focus(index);
        }

        /// <summary>
        /// Ends a gesture: resets the drag state and, when the pending list differs from the
        /// committed one, copies it into SelectedIndices and SelectedItems in pending order and
        /// raises the change event. With no gesture active it does nothing.
        /// </summary>
        public void UpdateSelectionData()
        {
            if (_dragging)
            {
                _dragging = false;
                _lastMouseUpIndex = -1;
                _clearOtherSelection = false;

                if (!EqualsSelectedIndices(MouseSelectingIndices))
                {
                    SelectedIndices.Clear();
                    SelectedItems.Clear();

                    foreach (int i in MouseSelectingIndices)
                    {
                        SelectedIndices.Add(i);
                        SelectedItems.Add(this.InnerList[i]);
                    }

                    OnSelectedItemsChanged();
                }

                // Cleared whether or not anything changed, so the next gesture starts from an
                // empty pending list.
                MouseSelectingIndices.Clear();
            }
        }

        /// <summary>
        /// Builds the pending selection for a MultiExtended click from the modifier keys.
        /// CurrentIndex still holds the previous focus here, because MouseDownTo focuses the
        /// clicked item only afterwards. Control toggles, Shift selects the range from the origin
        /// and drops the rest, Shift+Control adds or removes that range by the origin's committed
        /// state, and any other combination selects the clicked item alone.
        /// </summary>
        protected void MultiExtendedMouseDown(int index)
        {
            int firstIndex;
            int secondIndex;
            int originIndex;

            // _originItem is origin; index, index's item is that the mouse is moved; CurrentIndex, CurrentIndex's item is that mouse button is pushed.
            switch (Control.ModifierKeys)
            {
                case Keys.Control:
                    MouseDownReverseSelect(index);
                    break;
                case Keys.Shift:
                    if (CurrentIndex == index)
                    {
                        // A Shift click on the focused entry starts from the existing selection, which is
                        // trimmed below so the range replaces it.
                        MouseSelectingIndices.AddRange(SelectedIndices);
                    }

                    // Records the previous focus for MultiExtendedMouseDrag and marks the gesture
                    // as replacing, not adding to, the committed selection.
                    _lastMouseUpIndex = CurrentIndex;
                    _clearOtherSelection = true;

                    // Unhighlights each committed item and removes it from the pending list, so
                    // only the range computed next remains.
                    foreach (int i in SelectedIndices)
                    {
                        SetHighlight(i, false);
                        MouseSelectingIndices.Remove(i);
                    }

                    // Without an origin in the list the range collapses to the clicked item.
                    // Example, with the origin at 2 committed as selected: a click at 6 selects 2
                    // through 6, and a click at 0 selects 0 through 2.
                    firstIndex = originIndex = this.InnerList.IndexOf(_originItem);
                    if (firstIndex == -1)
                    {
                        firstIndex = index;
                    }
                    secondIndex = index;

                    Sort(ref firstIndex, ref secondIndex);

                    List<int> currentIndices = GetSelectableIndices(firstIndex, secondIndex);

                    if (!CanSelect(originIndex) && SelectedIndices.Contains(originIndex))
                    {
                        currentIndices.Add(originIndex);
                        currentIndices.Sort();
                    }

                    // An origin that is not committed as selected is left out of the range.
                    if (originIndex != -1 && !SelectedIndices.Contains(originIndex))
                    {
                        currentIndices.Remove(originIndex);
                    }

                    foreach (int i in currentIndices)
                    {
                        SetHighlight(i, true);
                    }

                    MouseSelectingIndices.AddRange(currentIndices);
                    break;
                case Keys.Shift | Keys.Control:
                    // Clicking the focused item keeps the committed selection as pending and
                    // returns, skipping the origin fallback at the end.
                    if (CurrentIndex == index)
                    {
                        MouseSelectingIndices.AddRange(SelectedIndices);
                        return;
                    }

                    // Example: committed {2, 9}, origin 2, previous focus 4, click at 7: range
                    // 2..4 is unhighlighted and removed, leaving {9}; since 2 is committed, 2..7
                    // is then added, giving {2, 3, 4, 5, 6, 7, 9}.
                    _lastMouseUpIndex = CurrentIndex;

                    originIndex = this.InnerList.IndexOf(_originItem);

                    firstIndex = originIndex;
                    if (firstIndex == -1)
                    {
                        firstIndex = CurrentIndex;
                    }
                    secondIndex = CurrentIndex;

                    Sort(ref firstIndex, ref secondIndex);

                    MouseSelectingIndices.AddRange(SelectedIndices);

                    foreach (int i in GetSelectableIndices(firstIndex, secondIndex))
                    {
                        SetHighlight(i, false);
                        MouseSelectingIndices.Remove(i);
                    }

                    firstIndex = originIndex;
                    secondIndex = index;

                    bool highlight;

                    // Without an origin the range is just the clicked item and is always added.
                    if (_originItem != null)
                    {
                        highlight = _originItem.Highlighted | SelectedIndices.Contains(originIndex);
                    }
                    else
                    {
                        highlight = true;
                        firstIndex = index;
                    }

                    Sort(ref firstIndex, ref secondIndex);

                    foreach (int i in GetSelectableIndices(firstIndex, secondIndex))
                    {
                        SetHighlight(i, highlight);

                        if (highlight)
                        {
                            if (!MouseSelectingIndices.Contains(i))
                            {
                                MouseSelectingIndices.Add(i);
                            }
                        }
                        else
                        {
                            if (MouseSelectingIndices.Contains(i))
                            {
                                MouseSelectingIndices.Remove(i);
                            }
                        }
                    }

                    MouseSelectingIndices.Sort();

                    break;
                default:
                    // Makes a following drag drop committed items outside the dragged range.
                    _clearOtherSelection = true;
                    MouseDownSelectOne(index);
                    break;
            }

            // The first click without an anchor makes the clicked item the origin.
            if (_originItem == null)
            {
                _originItem = this.InnerList[index];
            }
        }

        /// <summary>
        /// Recomputes pending highlights as a MultiExtended drag moves from CurrentIndex, the
        /// previous pointer position, to index. highlight says whether the drag paints items
        /// selected or unselected, taken from the origin's state; remove keeps an origin that is
        /// neither committed nor highlighted out of every range. Items of the old range that lie
        /// outside the new one are reverted first, then the new range is painted.
        /// </summary>
        protected void MultiExtendedMouseDrag(int index)
        {
            int originIndex = this.InnerList.IndexOf(_originItem);

            bool highlight;

            if (CanSelect(originIndex))
            {
                highlight = _originItem.Highlighted | (_clearOtherSelection && !SelectedIndices.Contains(originIndex));
            }
            else
            {
                highlight = SelectedIndices.Contains(originIndex);
            }

            bool remove = !SelectedIndices.Contains(originIndex) && !_originItem.Highlighted;

            int firstIndex = originIndex;
            // Range from the origin to the focus before a Shift click; its items are reverted when
            // the drag leaves them, even if committed.
            int secondIndex = _lastMouseUpIndex;

            List<int> beforeIndices;

            if (secondIndex == -1 || firstIndex == secondIndex)
            {
                beforeIndices = new List<int>();
            }
            else
            {
                Sort(ref firstIndex, ref secondIndex);
                beforeIndices = GetSelectableIndices(firstIndex, secondIndex);
            }

            firstIndex = originIndex;
            secondIndex = CurrentIndex;

            Sort(ref firstIndex, ref secondIndex);

            List<int> indices = GetSelectableIndices(firstIndex, secondIndex);

            if (!CanSelect(originIndex) & highlight)
            {
                indices.Add(originIndex);
                indices.Sort();
            }

            if (remove)
            {
                indices.Remove(originIndex);
            }

            firstIndex = originIndex;
            secondIndex = index;

            Sort(ref firstIndex, ref secondIndex);

            // Example, origin 2 highlighted and no clearing: previous position 6, pointer now 4,
            // committed {5}. Items 5 and 6 lie outside 2..4; 6 is not committed so it is
            // unhighlighted and dropped, while 5 stays because it is committed.
            if (highlight)
            {
                foreach (int i in indices)
                {
                    if ((_clearOtherSelection || !SelectedIndices.Contains(i) || beforeIndices.Contains(i)) && (i < firstIndex || i > secondIndex))
                    {
                        SetHighlight(i, false);
                        MouseSelectingIndices.Remove(i);
                    }
                }
            }
            else
            {
                // When the drag unselects, committed items it passed over are restored as the
                // pointer retreats, except the origin.
                foreach (int i in indices)
                {
                    if (i != originIndex && SelectedIndices.Contains(i) && (i < firstIndex || i > secondIndex))
                    {
                        SetHighlight(i, true);
                        MouseSelectingIndices.Add(i);
                    }
                }

                MouseSelectingIndices.Sort();
            }

            // Paints the new range with the drag's state, keeping the pending list sorted and free
            // of duplicates.
            beforeIndices = GetSelectableIndices(firstIndex, secondIndex);

            if (!CanSelect(originIndex) & highlight)
            {
                beforeIndices.Add(originIndex);
                beforeIndices.Sort();
            }

            if (remove)
            {
                beforeIndices.Remove(originIndex);
            }

            foreach (int i in beforeIndices)
            {
                SetHighlight(i, highlight);

                if (highlight)
                {
                    if (!MouseSelectingIndices.Contains(i))
                    {
                        MouseSelectingIndices.Add(i);
                    }
                }
                else
                {
                    if (MouseSelectingIndices.Contains(i))
                    {
                        MouseSelectingIndices.Remove(i);
                    }
                }
            }

            MouseSelectingIndices.Sort();
        }

        /// <summary>
        /// マウス操作でリストボックスの項目を開始点として選択します。
        /// </summary>
        /// <param name="index">選択する項目のインデックス</param>
        protected void MouseDownSelectOne(int index)
        {
            // Unhighlights the committed selection without touching the lists, which keep the
            // committed state until UpdateSelectionData; the clicked item becomes the pending item
            // and the origin.
            foreach (int i in SelectedIndices)
            {
                SetHighlight(i, false);
            }

            SetHighlight(index, true);
            MouseSelectingIndices.Add(index);

            _originItem = this.InnerList[index];
        }

        /// <summary>
        /// マウス操作でリストボックスの項目をハイライト表示を反転します。
        /// </summary>
        /// <param name="index">切り替える項目のインデックス</param>
        protected void MouseDownReverseSelect(int index)
        {
            // Toggles the clicked item and seeds the pending list with the committed selection
            // plus or minus it. Example: committed {1, 4}, clicking 4 gives pending {1}; clicking
            // 2 gives {1, 2, 4}.
            SetHighlight(index, !InnerList[index].Highlighted);

            MouseSelectingIndices.AddRange(SelectedIndices);

            if (InnerList[index].Highlighted)
            {
                MouseSelectingIndices.Add(index);
                MouseSelectingIndices.Sort();
            }
            else
            {
                MouseSelectingIndices.Remove(index);
            }

            _originItem = this.InnerList[index];
        }

        /// <summary>
        /// Only a bounds check, so every item in the list counts as selectable and -1 never does;
        /// the skip-and-fall-back loops elsewhere rely on this test.
        /// </summary>
        protected bool CanSelect(int index)
        {
            if (index < 0 || index >= InnerList.Count)
            {
                return false;
            }

            return true;
        }

        #endregion

        #region Others

        /// <summary>
        /// Returns early with nothing selected, so no event fires; otherwise unhighlights, clears
        /// both lists, repaints and raises the change event.
        /// </summary>
        public void ClearSelected()
        {
            if (SelectedItems.Count == 0)
            {
                return;
            }

            foreach (int i in SelectedIndices)
            {
                SetHighlight(i, false);
            }

            SelectedIndices.Clear();
            SelectedItems.Clear();

            RefreshDirtyItems();

            OnSelectedItemsChanged();
        }

        /// <summary>
        /// Gives the list a focused item when it gains focus with none, picking the first
        /// selectable one without selecting it.
        /// </summary>
        public void GotFocus()
        {
            // 項目はあるが、表示中の項目がなく、どこにもcurrentがない場合
            if (this.CurrentIndex == -1 && this.InnerList.Count != 0)
            {
                for (int i = 0; i < InnerList.Count; i++)
                {
                    if (CanSelect(i))
                    {
                        Focus(i);
                        return;
                    }
                }
            }
        }

        /// <summary>
        /// Losing focus mid-drag commits the pending selection as a mouse-up would.
        /// </summary>
        public void LostFocus()
        {
            if (_dragging)
            {
                UpdateSelectionData();
            }
        }

        /// <summary>
        /// マウス操作等でリストボックスの項目をフォーカス表示します。
        /// リストボックスモードがNoneならば、SelectedItems
        /// </summary>
        /// <param name="index">フォーカスする項目のインデックス</param>
        protected void Focus(int index)
        {
            // Returns at once when the item already has focus, so no events, repaint or scroll
            // happen.
            if (this.InnerList[index].Focused)
            {
                return;
            }

            bool selectDataChanged = false;

            if (CurrentIndex != index)
            { 
                // Moving focus in SelectionMode.None discards stored SelectedItems; the event is
                // raised at the end, once focus is updated.
                if (Owner.SelectionMode == SelectionMode.None && SelectedItems.Count != 0)
                {
                    if (SelectedItems.Count != 0)
                    {
                        SelectedItems.Clear();
                        selectDataChanged = true;
                    }
                }
            }

            // 以前のカレントを未フォーカスにする。
            if (FocusedItem != null)
            {
                // The old item is unfocused and marked before the position moves, while
                // CurrentIndex still names its slot.
                FocusedItem.Focused = false;
                Owner.DirtyItem(CurrentIndex);
            }
            
            // Iterator移動
            base.MoveTo(index);
            
            // FocusedItem更新
            if (this._focusedItem != InnerList[index])
            {
                _focusedItem = InnerList[index];

                if (FocusedItemChanged != null)
                {
                    FocusedItemChanged.Invoke(this, EventArgs.Empty);
                }
            }

            // フォーカスをセット
            InnerList[index].Focused = true;


            Owner.DirtyItem(index);
            RefreshDirtyItems();

            Owner.ScrollToItem(index);

            if (selectDataChanged)
            {
                OnSelectedItemsChanged();
            }
        }

        /// <summary>
        /// Inclusive range filtered by CanSelect; it is empty when startIndex exceeds endIndex,
        /// which is why callers order the ends with Sort first. Example: (-1, 2) yields 0, 1, 2.
        /// </summary>
        private List<int> GetSelectableIndices(int startIndex, int endIndex)
        {
            List<int> indices = new List<int>();

            for (int i = startIndex; i <= endIndex; i++) 
            {
                if (CanSelect(i))
                {
                    indices.Add(i);
                }
            }

            return indices;
        }

        /// <summary>
        /// Order-sensitive comparison; it acts as set equality only because both lists are kept
        /// ascending.
        /// </summary>
        private bool EqualsSelectedIndices(List<int> indices)
        {
            if (SelectedIndices.Count != indices.Count)
            {
                return false;
            }

            for (int i = 0; i < indices.Count; i++)
            {
                if (SelectedIndices[i] != indices[i])
                {
                    return false;
                }
            }

            return true;
        }

        /// <summary>
        /// Swaps the ends so start is not greater than end; (7, 3) becomes (3, 7).
        /// </summary>
        private void Sort(ref int start, ref int end)
        {
            if (start > end)
            {
                int i = start;
                start = end;
                end = i;
            }
        }

        /// <summary>
        /// API的に項目を選択します。
        /// </summary>
        /// <param name="index">選択項目のインデックス</param>
        protected void SelectByCode(int index)
        {
            // Returns when index is already the lowest selected index, so in multi modes selecting
            // the first of several selected items does nothing. Otherwise any pending drag is
            // discarded first: pending highlights are removed and committed ones restored.
            if (SelectedIndex == index)
            {
                return;
            }

            foreach (int i in MouseSelectingIndices)
            {
                SetHighlight(i, false);
            }

            foreach (int i in SelectedIndices)
            {
                SetHighlight(i, true);
            }

            MouseSelectingIndices.Clear();
            _dragging = false;

            // -1 clears the whole selection and raises the change event.
            if (index == -1)
            {
                foreach (int i in SelectedIndices)
                {
                    SetHighlight(i, false);
                }

                SelectedIndices.Clear();
                SelectedItems.Clear();

                RefreshDirtyItems();
                OnSelectedItemsChanged();

                return;
            }

            switch (Owner.SelectionMode)
            {
                case SelectionMode.None:
                    // Selecting by code is refused in SelectionMode.None.
                    throw new InvalidOperationException();
                case SelectionMode.One:
                    if (SelectedIndex != -1)
                    {
                        SetHighlight(SelectedIndex, false);
                    }

                    SetHighlight(index, true);

                    SelectedIndices.Clear();
                    SelectedItems.Clear();

                    SelectedIndices.Add(index);
                    SelectedItems.Add(InnerList[index]);

                    Focus(index);
                    RefreshDirtyItems();

                    _originItem = InnerList[index];

                    OnSelectedItemsChanged();

                    break;
                case SelectionMode.MultiSimple:
                case SelectionMode.MultiExtended:
                    // In multi modes the call only adds; an already highlighted item is left as is
                    // and no event fires.
                    if (!this.InnerList[index].Highlighted)
                    {
                        SetHighlight(index, true);

                        SelectedIndices.Add(index);
                        SelectedIndices.Sort();
                        int position = SelectedIndices.IndexOf(index);

                        SelectedItems.Insert(position, this.InnerList[index]);

                        Focus(index);
                        RefreshDirtyItems();

                        _originItem = this.InnerList[index];
                        OnSelectedItemsChanged();
                    }

                    break;
            }
        }

        /// <summary>
        /// Virtual hook; the committed selection changes in this class all funnel through here.
        /// </summary>
        protected virtual void OnSelectedItemsChanged()
        {
            if (SelectedIndexChanged != null)
            {
                SelectedIndexChanged.Invoke(this, EventArgs.Empty);
            }
        }

        /// <summary>
        /// Commits a pending gesture before the list changes, since pending indices would refer to
        /// old positions afterwards.
        /// </summary>
        public void OnCollectionChanging()
        {
            if (MouseSelectingIndices.Count != 0)
            {
                UpdateSelectionData();
            }
        }

        /// <summary>
        /// Remaps state after the item list changes. Indices are rebuilt from SelectedItems by
        /// reference, items no longer present are dropped and trigger the change event, focus moves
        /// to a surviving item, and the origin is cleared if it was removed. Ends with owner layout
        /// and repaint.
        /// </summary>
        public void OnCollectionChanged()
        {
            int index;
            bool selectDataChanged = false;
            // True when there was no committed index before the change, as in SelectionMode.None
            // where only SelectedItems is kept.
            bool clear = SelectedIndices.Count == 0;

            SelectedIndices.Clear();

            foreach (ListBoxView.ListBoxItem item in SelectedItems)
            {
                index = InnerList.IndexOf(item);

                if (index != -1)
                {
                    SelectedIndices.Add(index);
                }
                else
                {
                    selectDataChanged = true;
                }
            }

            SelectedIndices.Sort();

            SelectedItems.Clear();

            foreach (int i in SelectedIndices)
            {
                SelectedItems.Add(InnerList[i]);
            }

            // Empties the indices again and calls the base Reset rather than this class's
            // override, which would also wipe SelectedItems and each item's flags.
            if (clear)
            {
                SelectedIndices.Clear();
                base.Reset();
            }

            if (FocusedItem != null)
            {
                if (InnerList.Count != 0)
                {
                    index = InnerList.IndexOf(FocusedItem);

                    if (index == -1)
                    {
                        // Example: the focused item was removed and CurrentIndex is 3, so focus
                        // moves to 2; at 0 it stays at 0, and a position beyond the new count goes
                        // to the last item.
                        if (this.CurrentIndex == 0)
                        {
                            base.MoveTo(0);
                        }
                        else if (CurrentIndex > 0 && CurrentIndex <= InnerList.Count)
                        {
                            base.MoveTo(this.CurrentIndex - 1);
                        }
                        else
                        {
                            base.MoveTo(InnerList.Count - 1);
                        }

                        _focusedItem = this.InnerList[CurrentIndex];
                        FocusedItem.Focused = true;

                        if (FocusedItemChanged != null)
                        {
                            FocusedItemChanged.Invoke(this, EventArgs.Empty);
                        }
                    }
                    else
                    {
                        base.MoveTo(index);
                    }

                    Owner.ScrollToItem(CurrentIndex);
                }
                else
                {
                    // An emptied list leaves nothing to focus: focus is cleared, the base position
                    // reset, and listeners told.
                    FocusedItem.Focused = false;
                    _focusedItem = null;
                    base.Reset();

                    if (FocusedItemChanged != null)
                    {
                        FocusedItemChanged.Invoke(this, EventArgs.Empty);
                    }
                }
            }
            else if (Owner.Focused && CurrentIndex == -1 && InnerList.Count != 0)
            {
                // 項目はあるが、表示中の項目がなく、どこにもcurrentがない場合
                for (int i = 0; i < InnerList.Count; i++)
                {
                    // When nothing had focus but the owner holds keyboard focus, the first
                    // selectable item gets it, as in GotFocus.
                    if (CanSelect(i))
                    {
                        Focus(i);
                        break;
                    }
                }
            }

            if (_originItem != null)
            {
                index = InnerList.IndexOf(_originItem);

                if (index == -1)
                {
                    _originItem = null;
                }
            }

            if (selectDataChanged)
            {
                OnSelectedItemsChanged();
            }

            // Layout and repaint run on each collection change, after all state has been fixed.
            Owner.LayoutData();
            Owner.Refresh();
        }

        /// <summary>
        /// Adapts the stored selection to a new SelectionMode. None clears highlights and indices
        /// but keeps SelectedItems; One keeps only the last selected item; the multi modes rebuild
        /// indices from SelectedItems when they were emptied. Afterwards the origin is the focused
        /// item if it is highlighted, otherwise none.
        /// </summary>
        public void OnSelectionModeChanged()
        {
            bool selectDataChanged = false;

            switch (Owner.SelectionMode)
            {
                case SelectionMode.None:
                    foreach (int i in SelectedIndices)
                    {
                        SetHighlight(i, false);
                    }
                    SelectedIndices.Clear();

                    FocusFirst();

                    break;
                case SelectionMode.One:
                    if (SelectedItems.Count != 0)
                    {
                        if (SelectedItems.Count != 1)
                        {
                            selectDataChanged = true;
                        }
                        // Keeps the last entry, the highest index while the lists are aligned.
                        // Example: items 1, 4 and 6 selected keeps 6, unhighlights 1 and 4, and
                        // raises the change event because three were selected.
                        int index = this.InnerList.IndexOf(SelectedItems[SelectedItems.Count - 1]);

                        // Empty indices mean the list comes from SelectionMode.None, where
                        // highlights were removed, so the kept item is highlighted again.
                        if (SelectedIndices.Count == 0)
                        {
                            SetHighlight(index, true);
                        }
                        else
                        {
                            for (int i = 0; i < SelectedItems.Count - 1; i++)
                            {
                                SelectedItems[i].Highlighted = false;
                                Owner.DirtyItem(SelectedIndices[i]);
                            }

                            SelectedIndices.Clear();
                        }

                        SelectedIndices.Add(index);

                        SelectedItems.Clear();
                        SelectedItems.Add(InnerList[index]);

                        _originItem = this.InnerList[index];

                        Focus(index);
                    }
                    else
                    {
                        FocusFirst();
                    }

                    break;

                case SelectionMode.MultiSimple:
                case SelectionMode.MultiExtended:
                    if (SelectedItems.Count != 0)
                    {
                        // Rebuilt in SelectedItems order and highlighted again after
                        // SelectionMode.None had cleared them.
                        if (SelectedIndices.Count == 0)
                        {
                            foreach (ListBoxView.ListBoxItem item in SelectedItems)
                            {
                                int index = this.InnerList.IndexOf(item);

                                item.Highlighted = true;
                                Owner.DirtyItem(index);

                                SelectedIndices.Add(index);
                            }
                        }

                        Focus(SelectedIndices[SelectedIndices.Count - 1]);
                    }
                    else
                    {
                        FocusFirst();
                    }

                    break;
            }

            if (FocusedItem != null)
            {
                if (FocusedItem.Highlighted)
                {
                    _originItem = FocusedItem;
                }
                else
                {
                    _originItem = null;
                }
            }

            if (selectDataChanged)
            {
                OnSelectedItemsChanged();
            }
        }

        /// <summary>
        /// Like Focus but fixed at index 0, without the already-focused early return or the
        /// None-mode clearing; does nothing on an empty list.
        /// </summary>
        private void FocusFirst()
        {
            if (InnerList.Count == 0)
            {
                return;
            }

            if (FocusedItem != null)
            {
                FocusedItem.Focused = false;
                Owner.DirtyItem(CurrentIndex);
            }

            base.MoveTo(0);

            // FocusedItem更新
            if (this._focusedItem != InnerList[0])
            {
                _focusedItem = InnerList[0];

                if (FocusedItemChanged != null)
                {
                    FocusedItemChanged.Invoke(this, EventArgs.Empty);
                }
            }

            // フォーカスをセット
            InnerList[0].Focused = true;

            Owner.DirtyItem(0);
            RefreshDirtyItems();
            Owner.ScrollToItem(0);
        }

        /// <summary>
        /// 項目の選択状態を変更します。
        /// </summary>
        /// <param name="index">項目のインデックス</param>
        /// <param name="selected">選択状態</param>
        private void SetHighlight(int index, bool selected)
        {
            // Marks the item dirty only when the flag really changes, so repeated calls cause no
            // repaint.
            if (InnerList[index].Highlighted != selected)
            {
                InnerList[index].Highlighted = selected;
                Owner.DirtyItem(index);
            }
        }

        /// <summary>
        /// 項目の選択状態をコードから変更します。
        /// </summary>
        /// <param name="index">項目のインデックス</param>
        /// <param name="value">選択状態</param>
        public void SetSelected(int index, bool value)
        {
            // 操作中確定、初期化
            foreach (int i in MouseSelectingIndices)
            {
                SetHighlight(i, false);
            }

            foreach (int i in SelectedIndices)
            {
                SetHighlight(i, true);
            }

            // Ends any gesture so a later UpdateSelectionData has nothing to commit; the loops
            // above already restored committed highlights.
            MouseSelectingIndices.Clear();
            _dragging = false;

            ListBoxView.ListBoxItem item = this.InnerList[index];

            bool selectDataChanged = false;

            // Selecting adds the item, or in One mode replaces the selection with it, and makes it
            // origin and focus. Deselecting removes it from both lists. The change event fires
            // only when SelectedItems membership changed; a highlight change alone does not count.
            if (value)
            {
                if (!SelectedItems.Contains(item))
                {
                    selectDataChanged = true;
                }

                if (Owner.SelectionMode == SelectionMode.One)
                {
                    if (SelectedIndex != -1)
                    {
                        SetHighlight(SelectedIndex, false);
                    }

                    SelectedIndices.Clear();
                    SelectedItems.Clear();
                }

                SetHighlight(index, true);

                if (!SelectedItems.Contains(item))
                {
                    SelectedIndices.Add(index);
                    SelectedIndices.Sort();

                    int position = SelectedIndices.IndexOf(index);
                    SelectedItems.Insert(position, item);
                }

                _originItem = item;

                Focus(index);
            }
            else
            {
                if (item.Highlighted)
                {
                    item.Highlighted = false;
                    Owner.DirtyItem(index);
                }

                // Removes by value, so an index that is not selected is ignored.
                SelectedIndices.Remove(index);

                if (SelectedItems.Contains(item))
                {
                    SelectedItems.Remove(item);
                    selectDataChanged = true;
                }
            }

            RefreshDirtyItems();

            if (selectDataChanged)
            {
                OnSelectedItemsChanged();
            }
        }

        #endregion

        #region Refreshling

        /// <summary>
        /// Hands the repaint of items marked through DirtyItem to the owner.
        /// </summary>
        private void RefreshDirtyItems()
        {
            Owner.DirectRefreshDirtyItems();
        }

        #endregion

        #region Helper / Helpers

        /// <summary>
        /// Returns -1 for an empty list; with the bounds-only CanSelect it is 0 otherwise.
        /// </summary>
        private int GetFirstSelectableIndex()
        {
            for (int i = 0; i < InnerList.Count; i++)
            {
                if (CanSelect(i))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Likewise -1 on an empty list, otherwise Count - 1.
        /// </summary>
        private int GetLastSelectableIndex()
        {
            for (int i = InnerList.Count - 1; i >= 0; i--)
            {
                if (CanSelect(i))
                {
                    return i;
                }
            }

            return -1;
        }

        /// <summary>
        /// Returns the iterator to its empty state: no pending or committed selection, no focus, no
        /// origin, no drag, and each owner item unfocused, unhighlighted and marked dirty. Keyboard
        /// moves past either end reach it under AllowSelectToNullByKeyboard, and repaint right
        /// after.
        /// </summary>
        protected override void Reset()
        {
            base.Reset();

            _mouseSelectingIndices.Clear();

            _selectedIndices.Clear();
            _selectedItems.Clear();

            _originItem = null;
            _focusedItem = null;

            _lastMouseUpIndex = -1;
            _clearOtherSelection = false;
            _dragging = false;

            for (int i = 0; i < Owner.Items.Count; i++)
            {
                Owner.Items[i].Focused = false;
                Owner.Items[i].Highlighted = false;
                Owner.DirtyItem(i);
            }
        }

        #endregion
    }
}
