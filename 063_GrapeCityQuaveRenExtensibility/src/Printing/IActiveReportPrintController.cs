using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Specifies an actual print controller that is used to 'perform' the print-operations...
	/// </summary>
	/// <remarks>This interface must be implemented by customer(s) implementing their own PrintDialogs.</remarks>
	public interface IActiveReportPrintController
	{
		/// <summary>
		/// Is used by the printcontroller to inform the underlying system of any events that occur when requested.
		/// </summary>
		event PrintAbortedEventHandler PrintAborted;

		/// <summary>
		/// Is used by the printcontroller to report about the actual progress of the printing to the underlying view/system.
		/// </summary>
		event PrintProgressEventHandler PrintingProgress;

		/// <summary>
		/// This methods return an anonymous delegate that should call the inner print cotroller methods.
		/// </summary>
		Delegate[] GetDelegates();
	}
}
