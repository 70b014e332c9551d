using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents a print controller for print documents.
	/// </summary>
	public interface IActiveReportPrintController
	{
		/// <summary>
		/// The event raised when the print job is aborted programmatically, by calling PrintDocument.Cancel.
		/// </summary>
		event PrintAbortedEventHandler PrintAborted;

		/// <summary>
		/// The event raised when each start and end page event occurs.
		/// </summary>
		event PrintProgressEventHandler PrintingProgress;

		/// <summary>
		/// Gets the collection delegates for events of this controller
		/// </summary>
		/// <returns>The collection of delegates</returns>
		Delegate[] GetDelegates();
	}
}
