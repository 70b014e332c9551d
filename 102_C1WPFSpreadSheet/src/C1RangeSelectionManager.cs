/*
 * Keeps the set of selected item indexes as ranges in a C1OrderedSet and turns single item
 * notifications into additions and removals. HandleSelectionChange picks a strategy from
 * SelectionMode and, in Extended mode, from the Ctrl and Shift keys read through KeyboardUtil.
 * Each strategy builds an added set and a removed set, raises SelectionChanging, then
 * PerformSelection applies the sets to SelectedItems and raises SelectionChanged. SelectedItem
 * holds the last picked index and _rangeSelectedItem the anchor that Shift ranges extend from. A
 * flag stops nested calls made from event handlers from starting a second pass.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace C1.WPF.SpreadSheet
{
    /// <summary>
    /// Tracks the selected item indexes as ranges and raises events when the selection changes.
    /// </summary>
    internal class C1RangeSelectionManager
    {
        #region FIELDS
        /// <summary>
        /// Set while a change is being handled, so a HandleSelectionChange call triggered from a
        /// SelectionChanging or SelectionChanged handler is ignored instead of recursing.
        /// </summary>
        private bool _isProcessing;
        /// <summary>
        /// Anchor index for Shift ranges. Single clicks, Ctrl clicks and Ctrl+Shift ranges set it,
        /// but plain Shift ranges leave it alone, so repeated Shift clicks all extend from the same
        /// point; it is 0 before any click.
        /// </summary>
        private int _rangeSelectedItem;
        #endregion

        #region events

        /// <summary>
        /// Raised after SelectedItems has been updated, and only when the added or removed set is
        /// non-empty.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs<int>> SelectionChanged;

        /// <summary>
        /// Raised before SelectedItems changes, with the sets that are about to be applied; any new
        /// SelectedItem value is already in place by then.
        /// </summary>
        public event EventHandler<SelectionChangedEventArgs<int>> SelectionChanging;
        #endregion

        #region properties

        /// <summary>
        /// What kind of selection is this manager allowed to support.
        /// </summary>
        public C1SelectionMode SelectionMode { get; set; }

        /// <summary>
        /// Collection of all the selected items, in order of selection.
        /// </summary>
        public C1OrderedSet SelectedItems { get; private set; }

        /// <summary>
        /// Last selected item.
        /// </summary>
        public int? SelectedItem { get; private set; }
        #endregion

        #region ctor

        public C1RangeSelectionManager()
        {
            // Single is the default, so unless SelectionMode is set, each selection replaces the
            // previous one.
            SelectionMode = C1SelectionMode.Single;
            SelectedItems = new C1OrderedSet();
        }
        #endregion

        #region methods

        /// <summary>
        /// Called from the outside, to inform the manager of a state change in a single item.
        /// </summary>
        /// <param name="index">index of the item</param>
        /// <param name="isSelected">the (new) value of that item's IsSelected property</param>
        public void HandleSelectionChange(int index, bool isSelected)
        {
            // Nested calls are dropped, not queued.
            if (!_isProcessing)
            {
                _isProcessing = true;

                // A mode value not listed here falls through with no change.
                switch (SelectionMode)
                {
                    case C1SelectionMode.Single:
                        HandleSingleSelection(index, isSelected);
                        break;
                    case C1SelectionMode.Multiple:
                        // Multiple mode ignores isSelected and toggles the index: a selected index
                        // is removed, any other is added.
                        HandleNonConsecutiveSelection(index);
                        break;
                    case C1SelectionMode.Extended:
                        HandleExtendedSelection(index, isSelected);
                        break;
                }

                _isProcessing = false;
            }
        }

        public void ClearSelection()
        {
            // Every current range goes into the removed set and nothing is added; an already empty
            // selection raises no events because both sets are empty.
            C1OrderedSet removed = new C1OrderedSet(SelectedItems);
            C1OrderedSet added = new C1OrderedSet();
            SelectedItem = null;
            OnSelectionChanging(added, removed);
            PerformSelection(added, removed);
        }

        /// <summary>
        /// Ctrl+Shift adds a range without dropping the rest, Ctrl toggles one index, Shift
        /// replaces the selection with a range from the anchor, and no modifier falls back to
        /// single selection.
        /// </summary>
        private void HandleExtendedSelection(int index, bool isSelected)
        {
            if (KeyboardUtil.Ctrl && KeyboardUtil.Shift)
            {
                HandleMultipleRangeSelection(index);
            }
            else
            {
                if (KeyboardUtil.Ctrl)
                {
                    HandleNonConsecutiveSelection(index);
                }
                else
                {
                    if (KeyboardUtil.Shift)
                    {
                        HandleConsecutiveSelection(index);
                    }
                    else
                    {
                        HandleSingleSelection(index, isSelected);
                    }

                }
            }
        }

        private void HandleMultipleRangeSelection(int index)
        {
            C1OrderedSet removedItems = new C1OrderedSet();
            C1OrderedSet addedItems = new C1OrderedSet();
            // Starts as the clicked index alone, but this range is only used when there is a
            // previous SelectedItem.
            Range<int> rangeAdded = new Range<int>(index, index);
            if (SelectedItem != null)
            {
                // Orders the bounds low to high: with SelectedItem 5 and index 2 the range is
                // 2..5, and with index 8 it is 5..8.
                rangeAdded = SelectedItem >= index || SelectedItem == null ? new Range<int>(index, (int)SelectedItem) : new Range<int>((int)SelectedItem, index);
            }
            // Nothing is added when there is no SelectedItem or the click is on it. Otherwise the
            // range is added to the existing selection and nothing is removed; the click becomes
            // the new anchor, while SelectedItem stays where it was.
            if (SelectedItem != null && (int)SelectedItem != index)
            {
                addedItems.Add(rangeAdded);
                _rangeSelectedItem = index;
            }
            OnSelectionChanging(addedItems, removedItems);
            PerformSelection(addedItems, removedItems);
        }

        private void HandleNonConsecutiveSelection(int index)
        {
            C1OrderedSet removedItems = new C1OrderedSet();
            C1OrderedSet addedItems = new C1OrderedSet();
            Range<int> range = new Range<int>(index, index);
            // An index already covered by the selection is removed as a one-item range; removal
            // leaves SelectedItem and the anchor unchanged.
            if (SelectedItems.Contains(index))
            {
                removedItems.Add(range);
            }
            else
            {
                addedItems.Add(range);
                // A newly added index becomes both SelectedItem and the anchor for later Shift
                // ranges.
                SelectedItem = index;
                _rangeSelectedItem = (int)SelectedItem;
            }
            OnSelectionChanging(addedItems, removedItems);
            PerformSelection(addedItems, removedItems);
        }

        private void HandleConsecutiveSelection(int index)
        {
            // Builds the range from the anchor to the clicked index in either direction: anchor 3
            // with index 7 gives 3..7, and with index 1 gives 1..3.
            var rangeContinous = _rangeSelectedItem < index ? new Range<int>(_rangeSelectedItem, index) : new Range<int>(index, _rangeSelectedItem);
            // Skipped when the selection is exactly one entry equal to index. Otherwise the whole
            // selection is replaced by the range, and the anchor stays put so another Shift click
            // re-spans from it.
            if (!(SelectedItems.Count == 1 && SelectedItems[0].Equals(index)))
            {

                C1OrderedSet removedItems = new C1OrderedSet(SelectedItems);
                C1OrderedSet addedItems = new C1OrderedSet() { rangeContinous };
                SelectedItem = index;
                OnSelectionChanging(addedItems, removedItems);
                PerformSelection(addedItems, removedItems);
            }
        }

        /// <summary>
        /// Adds or removes one index according to isSelected. An add makes it SelectedItem and the
        /// anchor, and a removal clears SelectedItem; a request that matches the current state
        /// raises nothing.
        /// </summary>
        private void HandleMultipleSelection(int index, bool isSelected)
        {
            if (isSelected)
            {
                if (!SelectedItems.Contains(index))
                {
                    C1OrderedSet removedItems = new C1OrderedSet();
                    C1OrderedSet addedItems = new C1OrderedSet() { new Range<int>(index, index) };
                    SelectedItem = _rangeSelectedItem = index;
                    OnSelectionChanging(addedItems, removedItems);
                    PerformSelection(addedItems, removedItems);
                }
            }
            else
            {
                if (SelectedItems.Contains(index))
                {
                    C1OrderedSet removedItems = new C1OrderedSet() { new Range<int>(index, index) };
                    C1OrderedSet addedItems = new C1OrderedSet();
                    SelectedItem = null;
                    OnSelectionChanging(addedItems, removedItems);
                    PerformSelection(addedItems, removedItems);
                }
            }
        }

        private void HandleSingleSelection(int index, bool isSelected)
        {
            if (isSelected)
            {
                // Re-selecting the only selected index does nothing. In any other case the whole
                // selection is replaced by this single index, which also becomes the anchor.
                if (!(SelectedItems.Count == 1 && SelectedItems[0].Equals(index)))
                {
                    C1OrderedSet removedItems = new C1OrderedSet(SelectedItems);
                    C1OrderedSet addedItems = new C1OrderedSet() { new Range<int>(index, index) };
                    SelectedItem = _rangeSelectedItem = index;
                    OnSelectionChanging(addedItems, removedItems);
                    PerformSelection(addedItems, removedItems);
                }
            }
            else
            {
                // Deselecting clears the whole selection, not just index, and does nothing when
                // the selection is already empty.
                if (SelectedItems.Count > 0)
                {
                    C1OrderedSet removedItems = new C1OrderedSet(SelectedItems);
                    C1OrderedSet addedItems = new C1OrderedSet();
                    SelectedItem = null;
                    OnSelectionChanging(addedItems, removedItems);
                    PerformSelection(addedItems, removedItems);
                }
            }
        }

        private void PerformSelection(C1OrderedSet addedItems, C1OrderedSet removedItems)
        {
            // Empty change sets leave SelectedItems untouched and raise no SelectionChanged.
            if (addedItems.Count > 0 || removedItems.Count > 0)
            {
                // Removal runs before addition, so when a replacement removes the old ranges and
                // adds a new one, the new ranges are what remains.
                SelectedItems.Remove(removedItems);
                SelectedItems.Add(addedItems);
                // Keeps SelectedItem null whenever nothing remains selected, such as after a Ctrl
                // toggle removes the last index.
                if (SelectedItems.Count == 0)
                {
                    SelectedItem = null;
                }
                OnSelectionChanged(addedItems, removedItems);
            }
        }

        private void OnSelectionChanging(C1OrderedSet addedItems, C1OrderedSet removedItems)
        {
            if ((addedItems.Count > 0 || removedItems.Count > 0) && SelectionChanging != null)
            {
                SelectionChangedEventArgs<int> e = new SelectionChangedEventArgs<int>(addedItems, removedItems);
                SelectionChanging(this, e);
            }
        }

        private void OnSelectionChanged(C1OrderedSet addedItems, C1OrderedSet removedItems)
        {
            if ((addedItems.Count > 0 || removedItems.Count > 0) && SelectionChanged != null)
            {
                SelectionChangedEventArgs<int> e = new SelectionChangedEventArgs<int>(addedItems, removedItems);
                SelectionChanged(this, e);
            }
        }

        #endregion

        #region For tests

        internal void Shift(int index)
        {
            // Passes index as both arguments to SelectedItems.Shift; Shrink below does the same
            // with SelectedItems.Shrink.
            SelectedItems.Shift(index, index);
        }

        internal void Shrink(int index)
        {
            SelectedItems.Shrink(index, index);
        }

        /// <summary>
        /// Mirrors HandleSelectionChange but takes Ctrl and Shift as arguments instead of reading
        /// KeyboardUtil, and acts only in Multiple mode.
        /// </summary>
        internal void HandleSelectionChangeTest(int index, bool ctl, bool shift)
        {
            if (!_isProcessing)
            {
                _isProcessing = true;
                switch (SelectionMode)
                {
                    case C1SelectionMode.Single:
                        break;
                    case C1SelectionMode.Multiple:
                        HandleMultipleSelectionTest(index, ctl, shift);
                        break;
                    case C1SelectionMode.Extended:
                        break;
                }
                _isProcessing = false;
            }
        }

        /// <summary>
        /// Uses the same key mapping as Extended mode, except that nothing happens when neither key
        /// is held.
        /// </summary>
        private void HandleMultipleSelectionTest(int index, bool ctl, bool shift)
        {
            if (ctl && shift)
            {
                HandleMultipleRangeSelection(index);
            }
            else
            {
                if (ctl)
                {
                    HandleNonConsecutiveSelection(index);
                }
                else
                {
                    if (shift)
                    {
                        HandleConsecutiveSelection(index);
                    }
                }
            }
        }

        internal bool Contains(int index)
        {
            return SelectedItems.Contains(index);
        }
        #endregion
    }
}
