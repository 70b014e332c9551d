/*
 * Adapts a zero-based IListControl to one-based item positions through explicit interface members
 * that forward to the wrapped control, which is also handed to FormControlBase1. Only the methods
 * that take an item position lower it by one. ListCount, ListFillRange, Value, ListIndex,
 * LinkedCell, the whole-list List and RemoveAllItems pass their values through untouched, so
 * ListIndex and Value are not converted here.
 */
using System.Collections.Generic;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.FormControls;

namespace GrapeCity.Spreadsheet.API.Base1Index
{
    internal class ListControlBase1 : FormControlBase1, GrapeCity.Spreadsheet.FormControls.IListControl, GrapeCity.Spreadsheet.FormControls.IFormControl, GrapeCity.Spreadsheet.Drawing.IDrawingObject
    {
        /// <summary>
        /// Same object as the one given to the base constructor, kept typed as IListControl so the
        /// list members can reach it.
        /// </summary>
        private GrapeCity.Spreadsheet.FormControls.IListControl _lstCtrl;

        public ListControlBase1(GrapeCity.Spreadsheet.FormControls.IListControl lstCtrl) : base(lstCtrl)
        {
            _lstCtrl = lstCtrl;
        }

        int GrapeCity.Spreadsheet.FormControls.IListControl.ListCount
        {
            get
            {
                return _lstCtrl.ListCount;
            }
        }

        string GrapeCity.Spreadsheet.FormControls.IListControl.ListFillRange
        {
            get
            {
                return _lstCtrl.ListFillRange;
            }
            set
            {
                _lstCtrl.ListFillRange = value;
            }
        }

        int GrapeCity.Spreadsheet.FormControls.IListControl.Value
        {
            get
            {
                return _lstCtrl.Value;
            }
            set
            {
                _lstCtrl.Value = value;
            }
        }

        int GrapeCity.Spreadsheet.FormControls.IListControl.ListIndex
        {
            get
            {
                return _lstCtrl.ListIndex;
            }
            set
            {
                _lstCtrl.ListIndex = value;
            }
        }

        string GrapeCity.Spreadsheet.FormControls.IListControl.LinkedCell
        {
            get
            {
                return _lstCtrl.LinkedCell;
            }
            set
            {
                _lstCtrl.LinkedCell = value;
            }
        }

        void GrapeCity.Spreadsheet.FormControls.IListControl.AddItem(string text, int index)
        {
            // Only positive positions are lowered, so 3 becomes 2, while 0 or a negative index
            // reaches the wrapped AddItem unchanged.
            if (index > 0)
            {
                index--;
            }
            _lstCtrl.AddItem(text, index);
        }

        string[] GrapeCity.Spreadsheet.FormControls.IListControl.List(string[] entries)
        {
            return _lstCtrl.List(entries);
        }

        string GrapeCity.Spreadsheet.FormControls.IListControl.List(int index, string entry)
        {
            // Position 1 addresses the wrapped entry 0; entry is passed as given.
            return _lstCtrl.List(index - 1, entry);
        }

        void GrapeCity.Spreadsheet.FormControls.IListControl.RemoveAllItems()
        {
            _lstCtrl.RemoveAllItems();
        }

        void GrapeCity.Spreadsheet.FormControls.IListControl.RemoveItem(int index, int count)
        {
            // Only the starting position shifts and count is passed as is, so (2, 3) becomes (1,
            // 3).
            _lstCtrl.RemoveItem(index - 1, count);
        }
    }
}
