/*
 * Event argument types that carry the sheet, cell position or range involved in spreadsheet events
 * to their handlers. Each one stores its values once in its constructor and exposes them through
 * get-only properties, so handlers read a fixed set of values; only the double-click arguments add
 * a writable member, the inherited Cancel flag.
 */
using System;
using System.ComponentModel;

namespace GrapeCity.Spreadsheet
{
    public class SheetActivateEventArgs : EventArgs
    {
        ISheet _sheet;

        /// <summary>
        /// Internal, so only code in this assembly can create activation arguments; the sheet is
        /// stored as given, with no null check.
        /// </summary>
        internal SheetActivateEventArgs(ISheet sheet)
        {
            _sheet = sheet;
        }

        public ISheet Sheet
        {
            get
            {
                return _sheet;
            }
        }
    }

    public class CellClickEventArgs : EventArgs
    {
        int _row;
        int _col;
        IWorksheet _sheet;

        /// <summary>
        /// Unlike the other constructors this one is public, so code outside the assembly can build
        /// click arguments; row and column are stored unchecked.
        /// </summary>
        public CellClickEventArgs(IWorksheet worksheet, int row, int column)
        {
            _row = row;
            _col = column;
            _sheet = worksheet;
        }

        public int Row
        {
            get
            {
                return _row;
            }
        }

        public int Column
        {
            get
            {
                return _col;
            }
        }

        public IWorksheet Worksheet
        {
            get
            {
                return _sheet;
            }
        }
    }

    public class SelectionChangeEventArgs : EventArgs
    {
        IRange _selection;
        IWorksheet _sheet;

        /// <summary>
        /// The range is kept as passed, so Range refers to the same object the raiser supplied.
        /// </summary>
        internal SelectionChangeEventArgs(IWorksheet worksheet, IRange range)
        {
            _selection = range;
            _sheet = worksheet;
        }

        public IRange Range
        {
            get
            {
                return _selection;
            }
        }

        public IWorksheet Worksheet
        {
            get
            {
                return _sheet;
            }
        }
    }

    /// <summary>
    /// Deriving from CancelEventArgs gives handlers a settable Cancel property alongside the
    /// read-only cell position.
    /// </summary>
    public class BeforeDoubleClickEventArgs : CancelEventArgs
    {
        int _row;
        int _col;
        IWorksheet _sheet;

        /// <summary>
        /// Passing false to the base constructor makes Cancel read false until a handler sets it.
        /// </summary>
        internal BeforeDoubleClickEventArgs(IWorksheet worksheet, int row, int column)
            : base(false)
        {
            _row = row;
            _col = column;
            _sheet = worksheet;
        }

        public int Row
        {
            get
            {
                return _row;
            }
        }

        public int Column
        {
            get
            {
                return _col;
            }
        }

        public IWorksheet Worksheet
        {
            get
            {
                return _sheet;
            }
        }
    }
}
