/*
 * Two small holders carry the date a calendar had before a change: one for the focused date and
 * one for the selected date. They do not derive from EventArgs, and their values are set only
 * through the constructor.
 */
using System;          
using System.Windows.Forms;           

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    internal class FocusedDateChangedEventArgs
    {
        private DateTime _originalFocusedDate;

        public FocusedDateChangedEventArgs(DateTime originalFocusedDate)
        {
            this._originalFocusedDate = originalFocusedDate;
        }

        public DateTime OriginalFocusedDate
        {
            get { return _originalFocusedDate; }
        }

    }


    internal class SelectedDateChangedEventArgs
    {
        /// <summary>
        /// Nullable, so the earlier selected value may be null.
        /// </summary>
        private DateTime? _originalSelectedDate;

        public SelectedDateChangedEventArgs(DateTime? originalSelectedDate)
        {
            this._originalSelectedDate = originalSelectedDate;
        }

        public DateTime? OriginalSelectedDate
        {
            get { return _originalSelectedDate; }
        }

    }
}
