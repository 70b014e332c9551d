using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Specifies events for the PrintController.
    /// </summary>
    public interface IActiveReportPrintController
    {
        /// <summary>
        /// Raised when printing stops before completion; carries plain EventArgs with no data.
        /// </summary>
        event PrintAbortedEventHandler PrintAborted;
        /// <summary>
        /// Raised as printing advances, with progress in PrintProgressEventArgs.
        /// </summary>
        event PrintProgressEventHandler PrintingProgress;
        /// <summary>
        /// Gets all delegates of the PrintController.
        /// </summary>
        /// <returns>An array of Delegate objects that represents all delegates.</returns>
        Delegate[] GetDelegates();
    }
}
