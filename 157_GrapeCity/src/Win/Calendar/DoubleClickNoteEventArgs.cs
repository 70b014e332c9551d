using System;
using HolidayStyle = GrapeCity.Win.Spread.InputMan.CellType.HolidayStyle;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// Provides data for the DoubleClickNote event.
    /// </summary>
    public class DoubleClickNoteEventArgs : ClickNoteEventArgs
    {
        #region construct

        /// <summary>
        /// Initializes a new instance of the DoubleClickNoteEventArgs class.
        /// </summary>
        /// <param name="date">The date.</param>
        /// <param name="holidayStyle">The style of holidays described in the note.</param>
        /// <param name="calendarNote">The calendar note that was double-clicked.</param>
        public DoubleClickNoteEventArgs(DateTime? date, HolidayStyle holidayStyle, CalendarNote calendarNote)
                : base(date, holidayStyle, calendarNote)
        {
        }

        #endregion
    }
}
