namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents a method that handles the PrintPreviewControl.PrintingThreadError event or the PrintPreviewDialog.PrintingThreadError event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">
	/// The <see cref="PrintingThreadErrorEventArgs">PrintingThreadErrorEventArgs</see> that contains the event data.
	/// </param>
	public delegate void PrintingThreadErrorEventHandler(object sender, PrintingThreadErrorEventArgs e);
}
