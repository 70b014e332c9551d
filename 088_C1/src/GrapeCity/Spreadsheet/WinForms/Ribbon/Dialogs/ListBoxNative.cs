/*
 * Hooks the native list box window of a CheckedListComboBox so that left clicks and double clicks
 * inside its client area toggle check boxes instead of reaching default handling. Item 0 acts as a
 * check-all box: toggling it sets every other item, and toggling any other item recomputes item 0
 * as Checked, Unchecked or Indeterminate. Each state change first calls the parent's
 * RaiseCheckStateChanged with the new and old values, then assigns the state, then invalidates the
 * changed rows so they repaint.
 */
using System;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;
using FarPoint.Win;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon.Dialogs
{
    // inside the namespace: GrapeCity.Spreadsheet's own Color would hide the GDI+ one the controls take
    using Color = System.Drawing.Color;
    /// <summary>
    /// A sub classing the ListBox to encapsulate the CheckedListComboBox
    /// </summary>
    internal class ListBoxNative : NativeWindow
    {
        /// <summary>
        /// The combo box whose Items, ItemHeight and SelectedIndex this window reads and changes;
        /// every item is cast to CheckedListComboBoxItem, so all entries must be of that type.
        /// </summary>
        private CheckedListComboBox parent = null;
        
        /// <summary>
        /// The constructor of the ListBoxNative class.
        /// </summary>
        /// <param name="parent">The parent CheckedListComboBox that is hooked with this class.</param>        
        public ListBoxNative(CheckedListComboBox parent)
        {
            this.parent = parent;
            // Sizes the drop-down to the item count at construction; ProcessMouseDown maps a
            // click's vertical offset to an index with no scroll offset, so that mapping matches
            // rows only while the list is unscrolled.
            this.parent.MaxDropDownItems = this.parent.Items.Count;
        }

        /// <summary>
        /// Returns true, meaning the message is consumed, when the cursor lies anywhere in the
        /// client area, even below the last item, and false otherwise. The point comes from
        /// GetMessagePos, the screen position of the last retrieved message, not from the message's
        /// own parameters.
        /// </summary>
        private bool ProcessMouseDown(Message m)
        {            
            int messagePos = Win32.GetMessagePos();
            // The packed value holds x in the low 16 bits and y in the high 16; casting to short
            // keeps the sign, so 0xFFF6 gives x = -10 on a monitor left of the primary one.
            int xPos = unchecked((short)(messagePos & 0xFFFF));

            int yPos = unchecked((short)(messagePos >> 16));// extracting a signed point size from the high word
            PointStruct messagePoint = new PointStruct();

            messagePoint.x = xPos;
            messagePoint.y = yPos;
            // The client rectangle supplies width and height; its origin is converted to screen
            // coordinates so the rectangle and the message point share one coordinate space.
            RECT itemRectangle = new RECT();
            Win32.GetClientRect(this.Handle, ref itemRectangle);
            PointStruct p = new PointStruct(0, 0);
            Win32.ClientToScreen(this.Handle, ref p);
            Rectangle rect = new Rectangle(p.x, p.y, (int)itemRectangle.Width, (int)itemRectangle.Height);
            if (rect.Contains(new Point(messagePoint.x, messagePoint.y)))
            {
                // Both operands are int, so the division already truncates before Math.Floor: a
                // click 37 pixels below the top with ItemHeight 16 gives row 2. The result is
                // never negative, since the point lies inside the rectangle.
                int item = Convert.ToInt32(Math.Floor((double)((messagePoint.y - rect.Y) / parent.ItemHeight)));
                // A click in empty space below the last row gives an index past the end and
                // changes nothing, yet the message is still consumed.
                if (item != -1 && parent.Items.Count > 0 && item < parent.Items.Count)
                {
                    CheckItem(item);
                    if (parent.SelectedIndex != item)
                        parent.SelectedIndex = item;
                }
                m.Result = (IntPtr)1;
                // Returning true makes WndProc skip base.WndProc, so the native list box never
                // processes the click itself.
                return true;
            }
            return false;
        }

        protected override void WndProc(ref Message m)
        {
            // When a window receives double clicks, the second of two fast clicks arrives as
            // WM_LBUTTONDBLCLK rather than WM_LBUTTONDOWN; handling both alike makes each click
            // toggle once.
            if (m.Msg == Convert.ToInt32(Msg.WM_LBUTTONDBLCLK))
            {
                if (this.ProcessMouseDown(m))
                    return;
            }
            else if (m.Msg == Convert.ToInt32(Msg.WM_LBUTTONDOWN))
            {
                if (this.ProcessMouseDown(m))
                    return;
            }
            base.WndProc(ref m);
        }        

        /// <summary>
        /// Function Name  : CheckAll
        /// Parameters     : None
        /// Return value   : None
        /// Descirption    : This is a private function used for checking all of items in the listbox
        /// </summary>
        private void CheckAll()
        {
            // Walks indexes 1 to Count-1, skipping the check-all item at 0, whose state CheckItem
            // sets after this returns; with one item or none the loop does nothing.
            CheckedListComboBoxItem item = null;
            for (int index = 1; index <= parent.Items.Count - 1; index++)
            {
                item = (CheckedListComboBoxItem)parent.Items[index];
                // Raised before the assignment so item.CheckState still holds the old value passed
                // as the event's current value; items already Checked raise an event too.
                parent.RaiseCheckStateChanged(parent, new ItemCheckEventArgs(index, System.Windows.Forms.CheckState.Checked, item.CheckState));
                item.CheckState = System.Windows.Forms.CheckState.Checked;
            }
        }

        /// <summary>
        /// Function Name  : UnCheckAll
        /// Parameters     : None
        /// Return value   : None
        /// Descirption    : This is a private function used for unchecking all the items in the listbox.
        /// </summary>
        private void UnCheckAll()
        {
            // Mirrors CheckAll for Unchecked, with the same index range, the same
            // raise-then-assign order, and an event even for items already unchecked.
            CheckedListComboBoxItem item = null;
            for (int index = 1; index <= parent.Items.Count - 1; index++)
            {
                item = (CheckedListComboBoxItem)parent.Items[index];
                parent.RaiseCheckStateChanged(parent, new ItemCheckEventArgs(index, System.Windows.Forms.CheckState.Unchecked, item.CheckState));
                item.CheckState = System.Windows.Forms.CheckState.Unchecked;
            }
        }        

        /// <summary>
        /// Function Name  : CheckItem
        /// Parameters     : index of the item which needs to be checked.
        /// Return value   : None
        /// Descirption    : This is an internal function used to check the specified item.
        /// </summary>
        /// <param name="index">Index of the item which needs to be checked.</param>
        internal void CheckItem(int index)
        {
            // Toggles one item and keeps item 0 consistent. For index 0, Checked becomes Unchecked
            // and clears the rest, while Unchecked or Indeterminate becomes Checked and sets the
            // rest; the other items change before item 0 itself. For any other index, Unchecked
            // becomes Checked and Checked becomes Unchecked, and item 0 is updated before the
            // clicked item.
            CheckedListComboBoxItem item = (CheckedListComboBoxItem)parent.Items[index];
            COMRECT itemRectangle = null;
            System.Windows.Forms.CheckState newState = System.Windows.Forms.CheckState.Unchecked;
            if (index == 0)
            {
                switch (item.CheckState)
                {
                    case System.Windows.Forms.CheckState.Checked:
                        newState = System.Windows.Forms.CheckState.Unchecked;
                        UnCheckAll();
                        break;
                    case System.Windows.Forms.CheckState.Unchecked:
                        newState = System.Windows.Forms.CheckState.Checked;
                        CheckAll();
                        break;
                    case System.Windows.Forms.CheckState.Indeterminate:
                        newState = System.Windows.Forms.CheckState.Checked;
                        CheckAll();
                        break;
                }
            }
            else
            {
                switch (item.CheckState)
                {
                    case System.Windows.Forms.CheckState.Unchecked:
                        {
                            newState = System.Windows.Forms.CheckState.Checked;
                            // Becomes false if any other item from 1 up is Unchecked;
                            // Indeterminate counts as set. Example: item 1 Checked, item 2
                            // Unchecked, click item 3: item 2 stops the scan and item 0 turns
                            // Indeterminate; had item 2 been Checked, item 0 would turn Checked.
                            bool isChecked = true;
                            for (int i = 1; i <= parent.Items.Count - 1; i++)
                            {
                                if (i != index)
                                {
                                    if (((CheckedListComboBoxItem)parent.Items[i]).CheckState == System.Windows.Forms.CheckState.Unchecked)
                                    {
                                        isChecked = false;
                                        break;
                                    }
                                }
                            }
                            CheckedListComboBoxItem checkBoxAll = (CheckedListComboBoxItem)parent.Items[0];
                            // A square of side ItemHeight at the top-left, in item 0's row,
                            // repainted whenever item 0 changes here.
                            itemRectangle = new COMRECT(0, 0, parent.ItemHeight, parent.ItemHeight);
                            if (!isChecked)
                            {
                                parent.RaiseCheckStateChanged(parent, new ItemCheckEventArgs(0, System.Windows.Forms.CheckState.Indeterminate, checkBoxAll.CheckState));
                                checkBoxAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                                Win32.InvalidateRect(this.Handle, itemRectangle, false);
                            }
                            else
                            {
                                // When every item ends up set, item 0 gets an event and a repaint
                                // only if it is not already Checked.
                                if (checkBoxAll.CheckState != System.Windows.Forms.CheckState.Checked)
                                {
                                    parent.RaiseCheckStateChanged(parent, new ItemCheckEventArgs(0, System.Windows.Forms.CheckState.Checked, checkBoxAll.CheckState));
                                    checkBoxAll.CheckState = System.Windows.Forms.CheckState.Checked;
                                    Win32.InvalidateRect(this.Handle, itemRectangle, false);
                                }
                            }
                        }
                        break;
                    case System.Windows.Forms.CheckState.Checked:
                        {
                            newState = System.Windows.Forms.CheckState.Unchecked;
                            // Stays true only when no other item from 1 up is Checked, so
                            // unchecking the clicked item leaves none checked and item 0 becomes
                            // Unchecked; any other Checked item makes item 0 Indeterminate.
                            bool isAllChecked = true;
                            for (int i = 1; i <= parent.Items.Count - 1; i++)
                            {
                                if (i != index)
                                {
                                    if (((CheckedListComboBoxItem)parent.Items[i]).CheckState == System.Windows.Forms.CheckState.Checked)
                                    {
                                        isAllChecked = false;
                                        break;
                                    }
                                }
                            }
                            CheckedListComboBoxItem checkBoxAll = (CheckedListComboBoxItem)parent.Items[0];
                            itemRectangle = new COMRECT(0, 0, parent.ItemHeight, parent.ItemHeight);
                            if (!isAllChecked)
                            {
                                parent.RaiseCheckStateChanged(parent, new ItemCheckEventArgs(0, System.Windows.Forms.CheckState.Indeterminate, checkBoxAll.CheckState));
                                checkBoxAll.CheckState = System.Windows.Forms.CheckState.Indeterminate;
                                Win32.InvalidateRect(this.Handle, itemRectangle, false);
                            }
                            else
                            {
                                if (checkBoxAll.CheckState != System.Windows.Forms.CheckState.Unchecked)
                                {
                                    parent.RaiseCheckStateChanged(parent, new ItemCheckEventArgs(0, System.Windows.Forms.CheckState.Unchecked, checkBoxAll.CheckState));
                                    checkBoxAll.CheckState = System.Windows.Forms.CheckState.Unchecked;
                                    Win32.InvalidateRect(this.Handle, itemRectangle, false);
                                }
                            }
                        }
                        break;
                    // An Indeterminate item other than 0 skips the item-0 update and falls through
                    // with newState still at its Unchecked default.
                    case System.Windows.Forms.CheckState.Indeterminate:
                        break;
                }
            }
            parent.RaiseCheckStateChanged(parent, new ItemCheckEventArgs(index, newState, item.CheckState));
            item.CheckState = newState;
            // Item 0 repaints the whole list height, ItemHeight times Count, since every row may
            // have changed; another item repaints only its own row, so index 2 with ItemHeight 16
            // spans 32 to 48 vertically.
            if (index == 0)
                itemRectangle = new COMRECT(0, 0, parent.ItemHeight, parent.ItemHeight * parent.Items.Count);
            else
                itemRectangle = new COMRECT(0, index * parent.ItemHeight, parent.ItemHeight, (index + 1) * parent.ItemHeight);
            // Passing false leaves the background unerased, so the rows redraw over their old
            // pixels.
            Win32.InvalidateRect(this.Handle, itemRectangle, false);
        }

        /// <summary>
        /// Function Name  : Update
        /// Parameters     : None
        /// Return value   : None
        /// Descirption    : This is a default internal function used to update the window.
        /// </summary>
        public void Update()
        {
            // UpdateWindow paints any invalidated region at once instead of waiting for the next
            // WM_PAINT from the message queue.
            Win32.UpdateWindow(this.Handle);
        }
    }//end of ListBoxNative class

}
