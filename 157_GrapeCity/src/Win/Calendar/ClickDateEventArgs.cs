using System;

namespace GrapeCity.Win.Calendar
{
    /// <summary>
    /// This represents a ClickDateEvent.
    /// </summary>
    public class ClickDateEventArgs : EventArgs
    {
        /// <summary>
        /// Gets the date.
        /// </summary>
        public DateTime Date
        {
            get
            {
                return _date;
            }
        }
        /// <summary>
        /// Readonly, so the clicked date is fixed once the args are built and one handler cannot
        /// change it for later handlers.
        /// </summary>
        private readonly DateTime _date = DateTime.Now;
        /// <summary>
        /// Initializes a new instance of the <see cref="ClickDateEventArgs"/> class.
        /// </summary>
        public ClickDateEventArgs(DateTime date)
        {
            // DateTime is a value type, so the stored date is a copy independent of the caller's
            // variable.
            _date = date;
        }
    }
}
