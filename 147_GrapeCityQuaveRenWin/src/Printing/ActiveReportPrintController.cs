using System;
using System.Drawing;
using System.Drawing.Printing;
using System.Threading;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Win.Internal;

namespace GrapeCity.QuaveRen.Win.Printing
{
    /// <summary>
    /// Provides a custom print control that is used for printing.
    /// </summary>
    [Obsolete("This class is obsolete. All needed functionality can be found in Document class")]
    public class ActiveReportPrintController : StandardPrintController, IDisposable, IDelegateSource
    {
        private int pageNumber;

        /// <summary>
        /// This event is never raised.
        /// </summary>
        public event PrintAbortedEventHandler PrintAborted
        {
            add { }
            remove { }
        }

        /// <summary>
        /// Occurs when printing is completed or canceled or whenever a page is printed.
        /// </summary>
        public event PrintProgressEventHandler PrintingProgress
        {
            add
            {
                // Lock-free add: retries until the field is swapped from the exact delegate that
                // was combined, so concurrent adds are not lost.
                PrintProgressEventHandler handler = PrintProgress;
                PrintProgressEventHandler assumed;
                do
                {
                    assumed = handler;
                    PrintProgressEventHandler newHandler = (PrintProgressEventHandler)Delegate.Combine(assumed, value);
                    handler = Interlocked.CompareExchange(ref PrintProgress, newHandler, assumed);

                } while (assumed != handler);

            }
            remove
            {
                // Same compare-and-swap loop as add; removing a handler that is not subscribed
                // leaves the list unchanged.
                PrintProgressEventHandler handler = PrintProgress;
                PrintProgressEventHandler assumed;
                do
                {
                    assumed = handler;
                    PrintProgressEventHandler newHandler = (PrintProgressEventHandler)Delegate.Remove(assumed, value);
                    handler = Interlocked.CompareExchange(ref PrintProgress, newHandler, assumed);

                } while (assumed != handler);
            }
        }
        
        void IDisposable.Dispose()
        {
        }

        /// <summary>
        /// Returns an empty array instead of null when nothing is subscribed.
        /// </summary>
        Delegate[] IDelegateSource.GetDelegates() => PrintProgress == null ? new Delegate[0] : PrintProgress.GetInvocationList();

        private PrintProgressEventHandler PrintProgress;

        /// <summary>
        /// Gets or sets whether the printing event should be canceled.
        /// </summary>
        public bool Cancel { get; set; }

        /// <summary>
        /// Completes the control sequence that determines whether to continue or end the print operation from within the PrintDocument.
        /// </summary>
        public override void OnEndPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
        {
            // Cancel is read before progress handlers run, so a handler that sets Cancel takes
            // effect at the next page start, not on this page.
            bool cancel = this.Cancel;
   
            base.OnEndPage(prnDoc, ppea);

            PrintProgressEventHandler handler = PrintProgress;

            handler?.Invoke(this, new GrapeCity.QuaveRen.Printing.PrintProgressEventArgs(pageNumber));
            
            // Combined after the base call so a cancel from the document or the captured value ends up on the event args.
            ppea.Cancel |= cancel;

            if (ppea.Cancel == true) return;

            // The page number advances only for pages that were not canceled; the first event
            // reports page 0.
            pageNumber++;
        }

        /// <summary>
        /// Starts the control sequence that determines whether to continue or end the print operation and to begin a new page within the PrintDocument
        /// </summary>        
        public override Graphics OnStartPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
        {
            System.Drawing.Rectangle margins = ppea.PageBounds;

            // A page with zero or negative size cancels the job and returns no Graphics, skipping
            // the base call.
            if (margins.Width <= 0 || margins.Height <= 0)
            {
                ppea.Cancel = true;
                return null;
            }

            ppea.Cancel = this.Cancel;

            return base.OnStartPage(prnDoc, ppea);
        }
    }
}
