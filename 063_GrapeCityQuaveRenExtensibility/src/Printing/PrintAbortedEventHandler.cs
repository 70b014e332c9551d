using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Delegate for handling print aborted event.
	/// </summary>
	/// <param name="sender">An instance of either IActiveReportPrintController.</param>
	/// <param name="e">Print aborted event arguments.</param>
	/// <remarks>This delegate is used to invoke callback when data layout process aborts.
	/// Handle this event to get notification about data layout result.
	///  If data layout was aborted with error, then this error will be thrown from <see cref="GrapeCity.QuaveRen.Document.PageDocument.Dispose"/> method of parent report.</remarks>
	public delegate void PrintAbortedEventHandler(object sender, EventArgs e);
}
