namespace GrapeCity.QuaveRen.Extensibility.Printing
{ 
	/// <summary>
	/// Delegate for handling print progress event.
	/// </summary>
	/// <param name="sender">An instance of either IActiveReportPrintController.</param>
	/// <param name="e">Print progress arguments.</param>
	/// <remarks>This delegate is used to invoke callback when page is actually printed.</remarks>
	public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);
}
