namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Represents a method that handles the PrintController.PrintProgress event.
	/// </summary>
	/// <param name="sender">The source of the event.</param>
	/// <param name="e">
	/// A <see cref="PrintProgressEventArgs">PrintProgressEventArgs</see> that contains the event data.
	/// </param>
	public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);
}
