namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Represents the method that will handle the printing progress event.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A PrintProgressEventArgs that contains the event data.</param>
    public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);
}
