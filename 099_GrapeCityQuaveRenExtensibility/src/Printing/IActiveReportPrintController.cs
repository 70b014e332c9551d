using System;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Interface that is going to be implemented by ActiveReportPrintController class in PowerPack in in such a fashion that PowerPack features  
    /// can be used in FreePack.
    /// </summary>
    public interface IActiveReportPrintController
    {
        /// <summary>
        /// This event is fired while the printing job is in progress.
        /// </summary>
        event PrintProgressEventHandler PrintingProgress;

        /// <summary>
        /// This event is fired when the printing started by method StartPrint has been aborted.
        /// </summary>
        event PrintAbortedEventHandler PrintAborted;

        /// <summary>
        /// Returns an array of delegates.
        /// </summary>
        /// <returns></returns>
        Delegate[] GetDelegates();
    }
}
