/*
 * Adds hover highlighting to list selection for a combo drop-down, and the highlight index is the
 * selected index. MouseMoveTo moves the highlight when hover or simple-style dragging is on,
 * unless a one-shot suppression flag is set, in which case it clears the flag. The
 * CurrentHighlightIndex setter stores the previous index in LastHighlightIndex and holds
 * IsSelecteIndexChangedFiredByHoverEffect true only while SelectedIndex is assigned.
 * RollbackHighLight swaps the current and last indices, and ClearAllSelectionData clears highlight
 * and selected state and empties every selection collection.
 */
using GrapeCity.Win.Spread.InputMan.CellType;

namespace GrapeCity.Win.Views
{
    internal class ComboListSelectionIterator : ListSelectionIterator
    {
        /// <summary>
        /// Hover is on by default, and a last highlight of -1 means none has been recorded.
        /// </summary>
        private bool _isHoverSupported = true;
        private int _lastHighlightIndex = -1;
        private bool _isMouseMoveSuppressedForDropDown;
        public ComboListSelectionIterator(ListItemCollection items)
            : base(items) { }

        private bool _isMouseDraggingMoveWhenSimpleStyle;
        private bool _isSelecteIndexChangedFiredByHoverEffect;
        public override void MouseMoveTo(int index)
        {
            // Returns only when both hover and simple-style dragging are off; either one enables
            // moving.
            if (!IsHoverSupported & !IsMouseDraggingMoveWhenSimpleStyle)
            {
                return;
            }
            // The suppression flag swallows exactly one move and then resets itself.
            if (IsMouseMoveSuppressedForDropDown)
            {
                IsMouseMoveSuppressedForDropDown = false;
                return;
            }
            this.CurrentHighlightIndex = index;
        }
        protected override void OnSelectedItemsChanged()
        {
            // A selection of -1 resets the iterator before base listeners are notified.
            if (this.SelectedIndex == -1)
            {
                this.Reset();
            }
            base.OnSelectedItemsChanged();
        }

        internal bool IsSelecteIndexChangedFiredByHoverEffect
        {
            get
            {
                // Reports false whenever both hover and dragging are off, even if the field is
                // still true.
                if (!IsHoverSupported & !IsMouseDraggingMoveWhenSimpleStyle)
                {
                    return false;
                }
                return this._isSelecteIndexChangedFiredByHoverEffect;
            }
            set
            {
                this._isSelecteIndexChangedFiredByHoverEffect = value;
            }
        }

        public bool IsHoverSupported
        {
            get
            {
                return this._isHoverSupported;
            }
            set
            {
                if (this._isHoverSupported != value)
                {
                    this._isHoverSupported = value;
                }
            }
        }

        public bool IsMouseDraggingMoveWhenSimpleStyle
        {
            get
            {
                return this._isMouseDraggingMoveWhenSimpleStyle;
            }
            set
            {
                if (this._isMouseDraggingMoveWhenSimpleStyle != value)
                {
                    _isMouseDraggingMoveWhenSimpleStyle = value;
                }
            }
        }

        public int CurrentHighlightIndex
        {
            get
            {
                return SelectedIndex;
            }
            set
            {
                // Passes for a selectable index different from the current one; -1 always passes.
                // Example: with current 3, setting a selectable 5 stores 3 as last and selects 5.
                if ((value != this.CurrentHighlightIndex && this.CanSelect(value)) || value == -1)
                {
                    // 移動前のindexを保持してから変更
                    this._lastHighlightIndex = this.SelectedIndex;

                    this.IsSelecteIndexChangedFiredByHoverEffect = true;
                    // Code reacting to this SelectedIndex change sees the hover flag true, and the
                    // flag is false again afterward.
                    this.SelectedIndex = value;
                    this.IsSelecteIndexChangedFiredByHoverEffect = false;
                }
            }
        }

        public int LastHighlightIndex
        {
            get
            {
                return this._lastHighlightIndex;
            }
            private set
            {
                this._lastHighlightIndex = value;
            }
        }

        /// <summary>
        /// Skips the base update while nothing is focused, _currentIndex is -1 and the list has
        /// items.
        /// </summary>
        protected override void UpdateFocusedItem()
        {
            if (this.FocusedItem == null && _currentIndex == -1 && this.Items.Count != 0)
            {
                return;
            }
            base.UpdateFocusedItem();
        }

        /// <summary>
        /// Moves the highlight back to the previous index. LastHighlightIndex then holds the index
        /// just left, so a second call moves the highlight forward again.
        /// </summary>
        public void RollbackHighLight()
        {
            int nowHighlightIndex = this.CurrentHighlightIndex;

            this.CurrentHighlightIndex = this.LastHighlightIndex;

            // Also runs when the setter refused the move (an unselectable or equal index). The
            // highlight then stays put, but the last index still becomes the current one.
            this.LastHighlightIndex = nowHighlightIndex;
        }

        public bool IsMouseMoveSuppressedForDropDown
        {
            get
            {
                return this._isMouseMoveSuppressedForDropDown;
            }
            set
            {
                if (this._isMouseMoveSuppressedForDropDown != value)
                {
                    _isMouseMoveSuppressedForDropDown = value;
                }
            }
        }

        /// <summary>
        /// ドロップダウンにおいて全選択を解除する
        /// </summary>
        public void ClearAllSelectionData()
        {
            // 全てのアクティブ表示を解除する
            foreach (int index in this.SelectedIndices)
            {
                // ハイライトの解除
                this.SetHighlight(index, false);
            }
            // Indices still being mouse-selected lose their highlight too, not only committed
            // selections.
            foreach (int index in this.MouseSelectingIndices)
            {
                // ハイライトの解除
                this.SetHighlight(index, false);
            }

            // Selected flags are cleared before the collections are emptied; emptying them first
            // would leave no items to visit.
            foreach (ListItem li in this.SelectedItems)
            {
                li.Selected = false;
            }
            foreach (ListItem li in this.MouseSelectedItems)
            {
                li.Selected = false;
            }

            this.MouseSelectedItems.Clear();
            this.MouseSelectingIndices.Clear();
            this.SelectedIndices.Clear();
            this.SelectedItems.Clear();
            // Runs the overridden notification, which calls Reset when SelectedIndex reads -1.
            this.OnSelectedItemsChanged();
        }
    }
}
