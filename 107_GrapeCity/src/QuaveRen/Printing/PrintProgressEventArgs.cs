using System;

namespace GrapeCity.QuaveRen.Printing
{
	/// <summary>
	/// Represents arguments of the event, which occurs after each printed page.
	/// </summary>
	public sealed class PrintProgressEventArgs : EventArgs
	{
		/// <summary>
		/// The current page of the report, which was printed.
		/// </summary>
		public int CurrentPage { get; private set; }

		/// <summary>
		/// Creates new instance of the <see cref="PrintProgressEventArgs"/> class.
		/// </summary>
		/// <param name="currentPage">The number of printed page.</param>
		public PrintProgressEventArgs(int currentPage)
		{
			// A value set only by the constructor; the event handler cannot change it.
			CurrentPage = currentPage;
		}
	}

	/// <summary>
	/// Event args for event PrintingThreadError.
	/// </summary>
	public class PrintingThreadErrorEventArgs : EventArgs
	{
		private readonly Exception exception;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="exception">Exception instance.</param>
		public PrintingThreadErrorEventArgs(Exception exception)
		{
			// Stored as given; null is not rejected.
			this.exception = exception;
		}

		/// <summary>
		/// Exception source.
		/// </summary>
		public Exception Exception
		{
			get
			{
				return exception;
			}
		}
	}
}
