using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Represents the method will handle the <see cref="ActiveReportPrintController.PrintProgress"/> event of a 
    /// <see cref="ActiveReportPrintController"/>.
    /// </summary>
    /// <param name="sender">The source of the event, usually ActiveReportPrintController</param>
    /// <param name="e">A <see cref="PrintProgressEventArgs"/> that contains the event data.</param>
    public delegate void PrintProgressEventHandler(object sender, PrintProgressEventArgs e);
    /// <summary>
    /// Represents the method that will handle the <see cref="ActiveReportPrintController.PrintAborted"/> event of a 
    /// <see cref="ActiveReportPrintController"/>.
    /// </summary>
    /// <param name="sender">The source of the event, usually ActiveReportPrintController</param>
    /// <param name="e">A <see cref="System.EventArgs"/> that contains the event data.</param>
    public delegate void PrintAbortedEventHandler(object sender, EventArgs e);
    /// <summary>
    /// Represents the method that will handle the <see cref="ActiveReportPrintController.PrintingThreadError"/> event of a 
    /// <see cref="ActiveReportPrintController"/>.
    /// </summary>
    /// <param name="sender">The source of the event, usually ActiveReportPrintController</param>
    /// <param name="e">A <see cref="PrintingThreadErrorEventArgs"/> that contains the event data.</param>
    public delegate void PrintingThreadErrorEventHandler(object sender, PrintingThreadErrorEventArgs e);
}
