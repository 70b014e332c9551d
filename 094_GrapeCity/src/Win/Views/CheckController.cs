/*
 * Handles the check boxes in a list render: mouse clicks, keyboard toggling and hover highlighting
 * for the box drawn at each item's left. The mouse paths build the same box rectangle from item
 * bounds, indent and DefaultCheckIconSize. They test it against the pointer, converted to logical
 * coordinates and shifted past the header pane. Every state change goes through SetItemCheckState,
 * which raises ItemCheck first so handlers can change the new value. _oldHoverItem holds the
 * single item whose box shows Hot, and it is reset to Normal when the pointer moves off or leaves.
 */
using System;
using System.Collections;
using System.ComponentModel;
using System.Drawing;
using System.Diagnostics;
using System.Globalization;
using GrapeCity.Framework.Spread.InputMan.CellType;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using System.Windows.Forms;

namespace GrapeCity.Win.Views
{
    internal class CheckController
    {
        public const int CHECKBOX_MARGIN = 1;

        private ListRender _owner;
        private ListData _listData;
        private IList _innerList;
        private bool _checkOnClick;
        private ListItem _oldHoverItem;
        
        public event ItemCheckEventHandler ItemCheck;

        /// <summary>
        /// ListData and its Items are read only once, so the controller keeps using the list the
        /// owner had when it was constructed.
        /// </summary>
        public CheckController(ListRender owner)
        {
            if (owner == null)
                throw new ArgumentNullException("owner");

            _owner = owner;
            _listData = _owner.ListData;
            _innerList = _listData.Items;
        }

        /// <summary>
        /// Uses the list data's setting, and falls back to the local field only when ListData is
        /// null.
        /// </summary>
        public bool CheckOnClick
        {
            get
            {
                if(ListData != null)
                {
                    return ListData.CheckOnClick;
                }
                return _checkOnClick;
            }
        }
        
        internal ListData ListData 
        {
            get
            {
                return _listData;
            }
        }
        
        internal ListRender Owner
        {
            get{return _owner;}
        }

        /// <summary>
        /// A 13 by 13 box passed through DpiHelper.Scale, recomputed on every read.
        /// </summary>
        public static Size DefaultCheckIconSize
        {
            get
            {
                return DpiHelper.Scale(new Size(13, 13));
                
            }
        }

        /// <summary>
        /// Toggles the focused item from the keyboard. It does nothing without list data, a
        /// selector or a focused item, or when the focused item is disabled. The new state is the
        /// inverse of the focused item's Checked. If the focused item is selected, every other
        /// enabled, visible selected item is set to that same state, and the focused item last.
        /// Otherwise only the focused item is toggled. Example: a focused unchecked item selected
        /// together with one checked and one unchecked item leaves all three Checked.
        /// </summary>
        public void KeyDownCheckFocusedItem()
        {
            if (ListData == null || ListData.ListSelector == null || ListData.ListSelector.FocusedItem == null)
                return;

            if (!ListData.ListSelector.FocusedItem.Enabled)
                return;
            
            bool state = !ListData.ListSelector.FocusedItem.Checked;
            int currentIndex = _innerList.IndexOf(ListData.ListSelector.FocusedItem);

            if (ListData.ListSelector.FocusedItem.Selected)
            {
                foreach (int selectedIndex in ListData.ListSelector.SelectedIndices)
                {
                    if (selectedIndex != currentIndex && (_innerList[selectedIndex] as ListItem).Enabled 
                        && ((_innerList[selectedIndex] as ListItem).ActualVisible))
                    {
                        SetItemCheckState(selectedIndex, state ? CheckState.Checked : CheckState.Unchecked);
                    }
                }

                SetItemCheckState(currentIndex, state ? CheckState.Checked : CheckState.Unchecked);
            }
            else
            {
                ToggleChecked(currentIndex);
            }
        }

        /// <summary>
        /// Returns true only when a left click lands inside the item's check box, telling the
        /// caller the event has been handled. A click elsewhere may still toggle the item, through
        /// CheckOnClick or a double click, but returns false so that other controllers also handle
        /// it. A disabled item returns false and nothing changes.
        /// </summary>
        public bool MouseCheck(MouseEventArgs e, int index)
        {
            if (index < 0 || Owner == null)
                return false;

            Rectangle itemBounds = this.ListData.Items[index].Bounds;
            itemBounds.Offset(0, 0);
            ListItem item = _innerList[index] as ListItem;

            if(!item.Enabled)
            {
                return false;
            }

            Rectangle checkBoxIconRect = new Rectangle(new Point(CHECKBOX_MARGIN, 0), DefaultCheckIconSize);
            checkBoxIconRect.Offset(itemBounds.Location);
            // Moves the box right by the item's indent and centers it vertically. An item height
            // of 21 and a box height of 13 give an offset of 4.
            checkBoxIconRect.Offset(item.Indent, (itemBounds.Height - checkBoxIconRect.Height)/2);

            int itemWidth = Owner.ListData.FirstDisplayColumn == null ?
                Owner.WorkArea.Right - itemBounds.Location.X : Owner.ListData.FirstDisplayColumn.Header.Bounds.Width;

            Rectangle itemRect = new Rectangle(itemBounds.Location, new Size(itemWidth, item.GetDisplayHeight()));
            // Clips the box to the item's width and display height, so the hit area stays within
            // the first column and the item.
            checkBoxIconRect.Intersect(itemRect);
            
            Point realPoint = Owner.ViewToLogicView(e.Location);
            if (this.ListData.ListHeaderPane.Visible)
            {
                // Item bounds leave out the visible header pane, so the pointer is moved up by the
                // header's height before the test.
                realPoint.Offset(0, -(this.ListData.ListHeaderPane.GetDisplayHeight()));
            }

            if (checkBoxIconRect.Contains(realPoint) && e.Button == MouseButtons.Left)
            {
                // The other selected items get the inverse of this item's state. ToggleChecked
                // then flips this item to that same state.
                bool state = !item.Checked;
                if (item.Selected)
                {
                    for (int i = 0; i < this.ListData.ListSelector.SelectedIndices.Count; i++)
                    {
                        int iSelectedIndex = this.ListData.ListSelector.SelectedIndices[i];
                        if(index != iSelectedIndex && (_innerList[iSelectedIndex] as ListItem).Enabled
                            && (_innerList[iSelectedIndex] as ListItem).ActualVisible)
                        { 
                            SetItemCheckState(iSelectedIndex, state ? CheckState.Checked : CheckState.Unchecked);
                        }
                    }
                }
                ToggleChecked(index);

                //CheckController handle the LeftMouseDown event, so  
                //return value should be true to prevent ListController handles the MouseDown event again.
                return true;
            }
            else
            {
                if (CheckOnClick)
                {
                    ToggleChecked(index);
                }
                else if (e.Clicks == 2)
                {
                    ToggleChecked(index);
                    //ToggleChecked has already done the work that double click item also changes the check state, but SelectedItemController
                    //will also handle the double click event and will change that item css to its inactive state, that is not required
                    //that's way do not return true here
                }
            }
            return false;
        }

        /// <summary>
        /// Process hover effect for CheckBox.
        /// </summary>
        public void MouseMoveHover(MouseEventArgs e, int index)
        {
            if (index < 0)
                return;
            
            if (Owner != null && Owner.ListData != null)
            {
                //for check box css logic
                Rectangle itemBounds = this.ListData.Items[index].Bounds;
                itemBounds.Offset(0, 0);
                ListItem item = _innerList[index] as ListItem;

                if (!item.Enabled)
                {
                    return;
                }

                Rectangle checkBoxIconRect = new Rectangle(new Point(CHECKBOX_MARGIN, 0), DefaultCheckIconSize);
                checkBoxIconRect.Offset(itemBounds.Location);
                checkBoxIconRect.Offset(item.Indent, (itemBounds.Height - checkBoxIconRect.Height) / 2);

                // Here the width comes from the first entry in Columns, or from the work area when
                // there are no columns.
                int itemWidth = Owner.ListData.Columns.Count == 0 ?
                    Owner.WorkArea.Right - itemBounds.Location.X : Owner.ListData.Columns[0].Width;

                Rectangle itemRect = new Rectangle(itemBounds.Location, new Size(itemWidth, item.GetDisplayHeight()));
                checkBoxIconRect.Intersect(itemRect);
                    
                Point realPoint = Owner.ViewToLogicView(e.Location);
                if (this.ListData.ListHeaderPane.Visible)
                {
                    realPoint.Offset(0, -(this.ListData.ListHeaderPane.GetDisplayHeight()));
                }

                // Leaves everything as it is while the pointer stays over the same item's box.
                // Otherwise the previous Hot box returns to Normal before the new one is tested,
                // so at most one item is Hot at a time.
                if (_oldHoverItem != null)
                {
                    if (_oldHoverItem == this.ListData.Items[index] && checkBoxIconRect.Contains(realPoint))
                    {
                        return;
                    }
                    else
                    {
                        _oldHoverItem.CheckBoxState = ComponentState.Normal;
                        _oldHoverItem = null;
                    }
                }

                if (checkBoxIconRect.Contains(realPoint))
                {
                    _oldHoverItem = this.ListData.Items[index];
                    _oldHoverItem.CheckBoxState = ComponentState.Hot;
                }
            }
        }

        /// <summary>
        /// Resets any Hot check box when the pointer leaves the list.
        /// </summary>
        public void OnMouseLeave(EventArgs e)
        {
            if (_oldHoverItem != null)
            {
                _oldHoverItem.CheckBoxState = ComponentState.Normal;
                _oldHoverItem = null;
            }
        }

        protected void OnItemCheck(ItemCheckEventArgs ice)
        {
            if (ItemCheck != null)
            {
                ItemCheck(this, ice);
            }
        }

        /// <summary>
        /// Checks the index and the enum value and throws if either is invalid, and does nothing
        /// when the state would not change. Otherwise it raises ItemCheck with the new and current
        /// states and then applies e.NewValue. A handler that sets NewValue back to the current
        /// state therefore cancels the change.
        /// </summary>
        protected void SetItemCheckState(int index, CheckState state)
        {
            if (index < 0 || index >= _innerList.Count)
            {
                throw new ArgumentOutOfRangeException("index", SR.GetString("ArgumentOutOfRangeException.InvalidArgument", new object[]
                {
                    "index",
                    index.ToString(CultureInfo.CurrentCulture)
                }));
            }

            if (!Enum.IsDefined(typeof(CheckState), state))
            {
                throw new InvalidEnumArgumentException("state", (int)state, typeof(CheckState));
            }

            ListItem item = _innerList[index] as ListItem;
            CheckState currentState = item.CheckState;

            if (state != currentState)
            {
                ItemCheckEventArgs e = new ItemCheckEventArgs(index, state, currentState);
                OnItemCheck(e);

                // The caller may have changed the value. 
                if (item.CheckState != e.NewValue)
                {
                    item.CheckState = e.NewValue;
                }
            }
        }

        /// <summary>
        /// Decides from Checked: a checked item becomes Unchecked, and anything else becomes
        /// Checked.
        /// </summary>
        public void ToggleChecked(int index)
        {
            ListItem item = _innerList[index] as ListItem;
            if (item.Checked)
                SetItemCheckState(index, CheckState.Unchecked);
            else
                SetItemCheckState(index, CheckState.Checked);
        }
    }
}
