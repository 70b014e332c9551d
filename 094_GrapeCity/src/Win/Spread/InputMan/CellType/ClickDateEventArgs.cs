using System;

namespace GrapeCity.Win.Spread.InputMan.CellType
{
    /// <summary>
    /// Carries the date of a click. Date may be null when no date applies.
    /// </summary>
    public class ClickDateEventArgs : EventArgs
    {
        public ClickDateEventArgs(DateTime? date)
        {
            _date = date;
        }
        public DateTime? Date { get { return _date; } }
        /// <summary>
        /// This initializer runs before the constructor body, which always overwrites it with the
        /// argument, so Date is exactly what was passed in, including null.
        /// </summary>
        private readonly DateTime? _date = DateTime.Now;
    }
}
