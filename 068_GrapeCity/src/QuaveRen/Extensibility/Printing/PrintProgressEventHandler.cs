using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents the method that will handle the PrintingProgress print event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="PrintProgressEventArgs"/> that contains the event data.</param>
	public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);

	/// <summary>
	/// Represents the method that will handle the PrintAborted print event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">An <see cref="EventArgs"/> that contains the event data.</param>
	public delegate void PrintAbortedEventHandler(object sender, EventArgs e);

	/// <summary>
	/// Represents the method that will handle the PrintingThreadError print event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">A <see cref="PrintingThreadErrorEventArgs"/> that contains the event data.</param>
	public delegate void PrintingThreadErrorEventHandler(object sender, PrintingThreadErrorEventArgs e);
}
