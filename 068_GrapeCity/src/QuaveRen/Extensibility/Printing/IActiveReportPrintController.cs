using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents ActiveReport Print Control Interface.
	/// </summary>
	public interface IActiveReportPrintController
	{
		/// <summary>
		/// Occurs when the print job is aborted.
		/// </summary>
		event PrintAbortedEventHandler PrintAborted;

		/// <summary>
		/// Occurs when the print is in progress.
		/// </summary>
		event PrintProgressEventHandler PrintingProgress;

		/// <summary>
		/// Retrieves delegates for event handlers.
		/// </summary>
		/// <returns>Return Delegates</returns>
		Delegate[] GetDelegates();
	}
}
