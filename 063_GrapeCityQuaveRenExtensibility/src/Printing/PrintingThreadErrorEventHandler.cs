namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Delegate for handling print exception event.
	/// </summary>
	/// <param name="sender">An instance of either PrintController (BasePrintController) or PrintController2.</param>
	/// <param name="e">Print exception event arguments.</param>
	/// <remarks>This delegate is used to invoke callback when data layout process is aborted with error.
	/// Handle this event to get notification about data layout result. Print controller would pass its own context related exception to this method before passing it into.
	/// <see cref="System.Drawing.Printing.PrintDocument.OnEndPrint"/>. If data layout was aborted with error, then error should be processed manually  
	/// because Print controller has no way to process this error.</remarks>
	public delegate void PrintingThreadErrorEventHandler(object sender, PrintingThreadErrorEventArgs e);
}
