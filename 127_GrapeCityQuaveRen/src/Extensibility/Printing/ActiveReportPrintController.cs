using System;
using System.Drawing;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
    /// <summary>
    /// Represents a controller for active report printing. 
    /// </summary>
    [Obsolete("This class is obsolete. All needed functionality can be found in Document class")]
    public class ActiveReportPrintController : StandardPrintController, IDisposable, IActiveReportPrintController
    {
        /// <summary>
        /// Occurs when page printing was aborted.  
        /// </summary>
        public event PrintAbortedEventHandler PrintAborted { add { } remove { } }

        /// <summary>
        /// Occurs when page printing is in progress.
        /// </summary>
        public event PrintProgressEventHandler PrintingProgress;

        #region IDisposable Members

        void IDisposable.Dispose()
        {
        }

        #endregion

        private int pageNumber = 0;

        /// <summary>
        /// Returns an empty array, never null, when no progress handler is attached.
        /// </summary>
        Delegate[] IActiveReportPrintController.GetDelegates()
        {
            if (PrintingProgress != null)
                return PrintingProgress.GetInvocationList();
            else
                return new Delegate[] { };
        }

        /// <summary>
        /// Gets or sets a flag value indicating if the canceling was requested.
        /// </summary>
        
        public bool Cancel { get; set; }

        /// <summary>
        /// Called when the document finishes printing a page.
        /// </summary>
        /// <param name="prnDoc">The document being printed.</param>
        /// <param name="ppea">An object that defines information for a page's starting point.</param>
        
        public override void OnEndPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
        {
            // Copies the Cancel flag onto the page args before the base call, so a cancel set
            // while the page was being drawn applies to this page too; a cancel from the document stays.
            ppea.Cancel |= Cancel;
            base.OnEndPage(prnDoc, ppea);
            if (PrintingProgress != null)
            {
                // Reports the zero-based count of pages finished before this one: the first
                // printed page reports 0, the second reports 1.
                PrintingProgress(this, new PrintProgressEventArgs(pageNumber));
            }

            // The counter only advances for pages that were not cancelled, so the next progress
            // event repeats the same number after a cancel.
            if (!ppea.Cancel)
                pageNumber++;
        }

        /// <summary>
        /// Called when the document starts printing a page.
        /// </summary>
        /// <param name="prnDoc">The document being printed.</param>
        /// <param name="ppea">An object that defines information for a page's starting point.</param>
        /// <returns>The graphics surface of the page.</returns>
        public override Graphics OnStartPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
        {
            // Applies a pending cancel before the page's graphics surface is created, so printing
            // can stop before drawing begins.
            ppea.Cancel = Cancel;
            return base.OnStartPage(prnDoc, ppea);
        }
    }
}
