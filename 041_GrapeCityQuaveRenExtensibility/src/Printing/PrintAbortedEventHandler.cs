using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Represents the method that will handle the PrintAborted event of a ActiveReportPrintController .
    /// </summary>
    /// <param name="sender">The source of the event.</param>
    /// <param name="e">A EventArgs that contains the event data.</param>
    public delegate void PrintAbortedEventHandler(object sender, EventArgs e);
}
