using System;
using HolidayStyle = GrapeCity.Win.Spread.InputMan.CellType.HolidayStyle;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Provides data for the ClickNote event.
    /// </summary>
    public class ClickNoteEventArgs : EventArgs
    {
        #region field

        /// <summary>
        /// Null when the click is not tied to a single date.
        /// </summary>
        private DateTime? _date;

        /// <summary>
        /// Held as passed; the class never checks it against the note.
        /// </summary>
        private HolidayStyle _holidayStyle;

        /// <summary>
        /// Reference to the clicked note; no copy is taken, so changes to it show through.
        /// </summary>
        private CalendarNote _calendarNote;

        #endregion

        #region construct

        /// <summary>
        /// Initializes a new instance of the ClickNoteEventArgs class.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="holidayStyle">The style of holidays described in the note.</param>
        /// <param name="calendarNote">The calendar note that was clicked.</param>
        public ClickNoteEventArgs(DateTime? date, HolidayStyle holidayStyle, CalendarNote calendarNote)
        {
            _date = date;
            _holidayStyle = holidayStyle;
            _calendarNote = calendarNote;
        }

        #endregion

        #region property

        /// <summary>
        /// Gets the date of the note.
        /// </summary>
        public DateTime? Date
        {
            get
            {
                return _date;
            }
        }

        /// <summary>
        /// Gets the style of the holiday indicated on the note.
        /// </summary>
        public HolidayStyle HolidayStyle
        {
            get
            {
                return _holidayStyle;
            }
        }

        /// <summary>
        /// Gets the calendar note that was clicked.
        /// </summary>
        public CalendarNote Note
        {
            get
            {
                return _calendarNote;
            }
        }

        #endregion
    }
}
