namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Represents the method that will handle an error of the printing thread.
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A PrintingThreadErrorEventArgs that contains the event data.</param>
    public delegate void PrintingThreadErrorEventHandler(object sender, PrintingThreadErrorEventArgs e);
}
