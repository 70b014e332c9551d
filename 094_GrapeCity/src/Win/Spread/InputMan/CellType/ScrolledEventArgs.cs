namespace GrapeCity.Win.Spread.InputMan.CellType
{
	using System;

	/// <summary>
	/// Provides data for the event raised when the displayed date range has been scrolled.
	/// </summary>
	public class ScrolledEventArgs : EventArgs
	{
		/// <summary>
		/// Both dates are fixed at construction and exposed read-only, so a handler cannot alter
		/// the range being reported.
		/// </summary>
		private DateTime _endDate;
		private DateTime _startDate;

		/// <summary>
		/// Initializes a new instance of the ScrolledEventArgs class.
		/// </summary>
		/// <param name="start">The first date of the displayed range.</param>
		/// <param name="end">The last date of the displayed range.</param>
		public ScrolledEventArgs(DateTime start, DateTime end)
		{
			// The two dates are stored as passed, with no check that the start comes before the
			// end.
			_startDate = start;
			_endDate = end;
		}

		/// <summary>
		/// Gets the last date of the displayed range.
		/// </summary>
		public DateTime EndDate
		{
			get { return _endDate; }
		}

		/// <summary>
		/// Gets the first date of the displayed range.
		/// </summary>
		public DateTime StartDate
		{
			get { return _startDate; }
		}
	}
}
