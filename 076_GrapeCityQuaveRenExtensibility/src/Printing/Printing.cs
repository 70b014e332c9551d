using System;
using System.Drawing.Printing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Extensibility.Rendering.Components;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Defines the order in which pages of an <see cref="IReport"/> are printed for multiple-page printing.
	/// </summary>
	public enum PageOrder
	{
		/// <summary>
		/// Pages are printed horizontally
		/// </summary>
		Horizontal,
		/// <summary>
		/// Pages are printed horizontally with reversed order
		/// </summary>
		HorizontalReversed ,
		/// <summary>
		/// Pages are printed vertically
		/// </summary>
		Vertical ,
		/// <summary>
		/// Pages are printed vertically with reversed order
		/// </summary>
		VerticalReversed 
	}

	/// <summary>
	/// Defines the page scaling method.
	/// </summary>
	public enum PageScaling
	{
		/// <summary>
		/// Defines that pages in the report will be printed in their actual size.
		/// </summary>
		None ,
		/// <summary>
		/// Pages are arranged into a booklet with two physical printed pages on each sheet of paper.
		/// </summary>
		Booklet ,
		/// <summary>
		/// Scales pages so that the entire page fits within the margins specified for the print job.
		/// </summary>
		FitToPrintableArea ,
		/// <summary>
		/// Reduces the size of a page to fit on the paper if the page is larger than the printable area.
		/// </summary>
		ShrinkToPrintableArea ,
		/// <summary>
		/// Places multiple pages per sheet of paper.
		/// </summary>
		MultiplePages 
	}

	/// <summary>
	/// Represents the method that handles an event raised when a print job has been aborted.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="e">Event args.</param>
	public delegate void PrintAbortedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Represents the method that handles an event raised when a print job has progressed.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="e"><see cref="PrintProgressEventArgs"/></param>
	public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);

	/// <summary>
	/// Represents method that handles an event raised when
	/// an exception is thrown on a background printing thread.
	/// </summary>
	/// <param name="sender">Sender object.</param>
	/// <param name="e"><see cref="PrintingThreadErrorEventArgs"/></param>
	public delegate void PrintingThreadErrorEventHandler(object sender, PrintingThreadErrorEventArgs e);

	/// <summary>
	/// Client interface of a print controller.
	/// It is intended to be used by the end user of Active ReportsPro.
	/// </summary>
	public interface IActiveReportPrintController
	{
		/// <summary>
		/// Event occured when printing is aborted.
		/// </summary>
		event PrintAbortedEventHandler PrintAborted;

		/// <summary>
		/// Event fires when another page is being rendered during printing process.
		/// </summary>
		event PrintProgressEventHandler PrintingProgress;

		/// <summary>
		/// Returns an array containing all registered event handlers.
		/// </summary>
		/// <returns>An array containing all registered event handlers.</returns>
		Delegate[] GetDelegates();
	}
}
