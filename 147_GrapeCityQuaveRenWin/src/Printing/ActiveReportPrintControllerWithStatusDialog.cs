/*
 * Drives a System.Drawing print job while showing a progress dialog on its own STA thread, and
 * reports per-page progress and cancellation through events. OnStartPrint checks the printer,
 * works out the page count and, in interactive sessions only, starts a StatusThread that creates
 * the dialog and runs its message loop. OnStartPage and OnEndPage poll that thread's Canceled
 * flag; OnStartPage refreshes the dialog label, OnEndPage advances the shared pageNumber, and
 * OnEndPrint stops the thread. Each callback body runs inside WithTryCatch, and the dialog thread
 * reads pageNumber through CurrentPage, so the counter is shared across threads.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Printing;
using System.Globalization;
using System.Resources;
using System.Security;
using System.Threading;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Printing;
using GrapeCity.QuaveRen.Win.Internal;

namespace GrapeCity.QuaveRen.Win.Printing
{
    /// <summary>
    /// This class is obsolete. All needed functionality can be found in Document class.
    /// </summary>
    [Obsolete("This class is obsolete. All needed functionality can be found in Document class")]
    [EditorBrowsable(EditorBrowsableState.Never)]
    public class ActiveReportPrintControllerWithStatusDialog : StandardPrintController, IDisposable, IDelegateSource
    {
        #region Definitions
        
        /// <summary>
        /// Owns the status dialog and the STA thread that runs its message loop. The lock on this
        /// instance orders Run against Stop, so a Stop that arrives before the dialog exists sets
        /// m_bAlreadyStopped, and Run then skips creating the dialog.
        /// </summary>
        internal class StatusThread
        {
            #region Constructors

            internal StatusThread(ActiveReportPrintControllerWithStatusDialog theParent, string strDocName, int toPage)
            {
                m_theParent = theParent;
                m_strDocName = strDocName;
                m_nToPage = toPage;

                m_theThread = new Thread(Run);
                // The dialog thread takes the caller's UI culture so its localized text matches;
                // en-US is used when none is set.
                m_theThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture ?? new CultureInfo("en-US");
                // Windows Forms needs a single-threaded apartment, and the state has to be set
                // before Start.
                m_theThread.ApartmentState = ApartmentState.STA;
                m_theThread.Start();
            }

            #endregion
            
            #region Public Members

            /// <summary>
            /// Polled by the controller at page start, page end and print end; once true, the
            /// current event is cancelled and PrintAborted is raised.
            /// </summary>
            public bool Canceled
            {
                get
                {
                    return m_bCancel;
                }
                set
                {
                    m_bCancel = value;
                }
            }
            #endregion

            #region Internal Members

            internal void Stop()
            {
                lock (this)
                {
                    try
                    {
                        // With a live window handle, closing is posted to the dialog thread, which
                        // ends its Application.Run loop; otherwise the flag tells Run not to
                        // create or show the dialog.
                        if (m_printStatus != null && m_printStatus.IsHandleCreated)
                            m_printStatus.BeginInvoke(new MethodInvoker(m_printStatus.Close));
                        else
                            m_bAlreadyStopped = true;
                    }
                    catch (SecurityException) { }
                }
            }

            /// <summary>
            /// Must run on the dialog's thread, either inside Run's lock before the loop starts or
            /// through BeginInvoke; it reads the parent's CurrentPage at the moment it runs.
            /// </summary>
            private void ThreadUnsafeUpdateLabel()
            {
                if (m_printStatus != null)
                {
                    m_printStatus.CurrentPage(m_theParent.CurrentPage);
                }
            }

            /// <summary>
            /// Callable from the printing thread: the refresh is queued onto the dialog's thread,
            /// and it is skipped when the dialog is absent or has no handle yet.
            /// </summary>
            internal void UpdateLabel()
            {
                if (m_printStatus != null)
                {
                    try
                    {
                        if (m_printStatus.IsHandleCreated)
                            m_printStatus.BeginInvoke(new MethodInvoker(ThreadUnsafeUpdateLabel));
                    }
                    catch (SecurityException) { }
                }
            }

            #endregion

            private void Run()
            {
                try
                {
                    lock (this)
                    {
                        try
                        {
                            // Checked under the same lock that Stop takes, so a Stop that ran
                            // first prevents the dialog from being created.
                            if (m_bAlreadyStopped) return;
                            m_printStatus = new PrintingStatus(this, m_strDocName, m_nToPage);
                            // Shows the starting page number before the message loop begins.
                            ThreadUnsafeUpdateLabel();
                            if(m_printStatus != null)
                                m_printStatus.Visible = true;
                        }
                        catch (SecurityException) { }
                    }
                    // Blocks this thread in the dialog's message loop until Stop posts Close.
                    if(!m_bAlreadyStopped)
                        Application.Run(m_printStatus);
                }
                finally
                {
                    // Runs however Run ends. It disposes the dialog under the lock and nulls the
                    // field, so later UpdateLabel calls do nothing and a later Stop only sets the
                    // flag.
                    lock (this)
                    {
                        if (m_printStatus != null)
                        {
                            m_printStatus.Dispose();
                            m_printStatus = null;
                        }
                    }
                }
            }

            #region Members

            private ActiveReportPrintControllerWithStatusDialog m_theParent;
            private PrintingStatus m_printStatus;
            private bool m_bAlreadyStopped;
            private bool m_bCancel;
            private Thread m_theThread;
            private string m_strDocName;
            private int m_nToPage;

            #endregion Members
        };

        #endregion

        #region Events
        /// <summary>
        /// Backing delegate, invoked directly by the page and print callbacks when a cancel from
        /// the dialog is first applied.
        /// </summary>
        event PrintAbortedEventHandler _iPrintAbortedEventHandler;
        /// <summary>
        /// Raised when the print job is aborted.
        /// </summary>
        public event PrintAbortedEventHandler PrintAborted
        {
            add { _iPrintAbortedEventHandler = (PrintAbortedEventHandler)Delegate.Combine(_iPrintAbortedEventHandler, value); }
            remove { _iPrintAbortedEventHandler = (PrintAbortedEventHandler)Delegate.Remove(_iPrintAbortedEventHandler, value); }
        }
        
        event PrintProgressEventHandler _iPrintingProgressEventHandler;
        /// <summary>
        /// Raised when each page of the report is completed.
        /// </summary>
        public event PrintProgressEventHandler PrintingProgress
        {
            add { _iPrintingProgressEventHandler = (PrintProgressEventHandler)Delegate.Combine(_iPrintingProgressEventHandler, value); }
            remove { _iPrintingProgressEventHandler = (PrintProgressEventHandler)Delegate.Remove(_iPrintingProgressEventHandler, value); }
        }

        /// <summary>
        /// Exposes the progress subscribers as an invocation list, or an empty array when there are
        /// none.
        /// </summary>
        Delegate[] IDelegateSource.GetDelegates()
        {
            return _iPrintingProgressEventHandler == null ? new Delegate[0] : _iPrintingProgressEventHandler.GetInvocationList();
        }
        #endregion

        #region Public Members

        /// <summary>
        /// Creates a new instance of the ActiveReportPrintControllerWithStatusDialog class.
        /// </summary>
        public ActiveReportPrintControllerWithStatusDialog()
        {
        }

        /// <summary>
        /// Only drops the reference to the status thread; closing the dialog is left to OnEndPrint
        /// or Stop.
        /// </summary>
        void IDisposable.Dispose() { backgroundThread = null; }

        #endregion Public Members


        #region Internal Members

        /// <summary>
        /// Closes the status dialog on request, and does nothing when no status thread was started.
        /// </summary>
        internal void Stop()
        {
            if (this.backgroundThread != null)
                this.backgroundThread.Stop();
        }


        #endregion Internal Members

        #region Internal Members

        /// <summary>
        /// Read from the dialog thread when it refreshes its label.
        /// </summary>
        internal int CurrentPage { get { return pageNumber; } }

        #endregion Internal Members

        #region StandardPrintController's Members


        /// <summary>
        /// Begins the control of the printing process for the given document.
        /// </summary>
        /// <param name="prnDoc">The PrintDocument being used to print a document.</param>
        /// <param name="ppea">The event arguments for the OnStartPrint method.</param>
        public override void OnStartPrint(PrintDocument prnDoc, PrintEventArgs ppea)
        {
            WithTryCatch(true, (outer) =>
            {
                // Invalid printer settings show a message and cancel the job before any status
                // thread exists.
                if (!prnDoc.PrinterSettings.IsValid)
                {
                    DialogResult r = MessageBox.Show("Printer settings are invalid.",
                                                 Form.ActiveForm?.Text ?? @"QuaveRen");
                    ppea.Cancel = true;
                    return;
                }

                int printingPages = 0;
                // Non-interactive sessions keep FromPage as the starting number, and no dialog is
                // created for them.
                pageNumber = prnDoc.PrinterSettings.FromPage;
                bool runBackgroundThread = SystemInformation.UserInteractive;
                if (runBackgroundThread)
                {
                    // For example, SomePages with FromPage 3 and ToPage 7 gives printingPages 7 -
                    // 3 + 1 = 5 and restarts numbering at 1. AllPages uses MaximumPage. Any other
                    // range leaves printingPages at 0 and pageNumber at FromPage.
                    switch (prnDoc.PrinterSettings.PrintRange)
                    {
                        case PrintRange.AllPages:
                            pageNumber = 1;
                            printingPages = prnDoc.PrinterSettings.MaximumPage;
                            break;
                        case PrintRange.SomePages:
                            printingPages = prnDoc.PrinterSettings.ToPage - pageNumber + 1;
                            pageNumber = 1;
                            break;
                    }
                    // The dialog appears asynchronously, so Stop may run before it is ever shown.
                    backgroundThread = new StatusThread(this, prnDoc.DocumentName, printingPages);
                }
                base.OnStartPrint(prnDoc, ppea); //call OnStartPrint even if backgroundThread was not started
            });
        }

        /// <summary>
        /// Begins the control of page printing for the given document.
        /// </summary>
        /// <remarks>
        /// Gets the Graphics object needed by the application to paint the graphical representation of a page. 
        /// </remarks>
        /// <param name="prnDoc">Represents the PrintDocument being used to print a document.</param>
        /// <param name="ppea">Represents the event arguments for the OnStartPage method.</param>
        /// <returns>A Graphics object, or null when the page is not printed.</returns>
        public override Graphics OnStartPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
        {
            // A page is cancelled here only when its width and height are both non-positive,
            // before any status check.
            if (ppea.PageBounds.Width <= 0 && ppea.PageBounds.Height <= 0)
            {
                ppea.Cancel = true;
                return null;
            }

            // Set inside the lambda so the method can return null without calling the base when
            // printer settings are invalid.
            var returnNull = false;

            WithTryCatch(false, (outer) =>
            {
                if (!prnDoc.PrinterSettings.IsValid)
                {
                    ppea.Cancel = true;
                    returnNull = true;
                    return;
                }

                //if runBackgroundThread was false (UserInteractive==false) backgroundThread is null
                StatusThread thread = backgroundThread;
                if (thread != null)
                {
                    if (backgroundThread.Canceled)
                    {
                        // Checking ppea.Cancel first keeps PrintAborted from firing again for an
                        // event that is already cancelled.
                        if (!ppea.Cancel)
                        {
                            ppea.Cancel = true;
                            if (_iPrintAbortedEventHandler != null)
                                _iPrintAbortedEventHandler(this, EventArgs.Empty);
                        }
                    }
                    else
                        backgroundThread.UpdateLabel();
                }
            });
            if (returnNull) return null;
            // Also reached when a swallowed exception ended the lambda early, so the base still
            // supplies the Graphics.
            return base.OnStartPage(prnDoc, ppea);
        }

        /// <summary>
        /// Completes the control of page printing for the given document.
        /// </summary>
        /// <param name="prnDoc">The PrintDocument being used to print a document.</param>
        /// <param name="ppea">The event arguments for the OnEndPage method.</param>
        public override void OnEndPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
        {
            WithTryCatch(false, (outer) =>
            {
                if (!prnDoc.PrinterSettings.IsValid)
                {
                    ppea.Cancel = true;
                    return;
                }
                //if runBackgroundThread was false (UserInteractive==false) backgroundThread is null
                StatusThread thread = backgroundThread;
                if (thread != null)
                {
                    if (backgroundThread.Canceled)
                    {
                        if (!ppea.Cancel)
                        {
                            ppea.Cancel = true;
                            if (_iPrintAbortedEventHandler != null)
                                _iPrintAbortedEventHandler(this, EventArgs.Empty);
                        }
                    }
                }
                // The base page end runs even when the page was just cancelled.
                base.OnEndPage(prnDoc, ppea);

                // Progress reports the page just finished, then the counter advances; with
                // interactive AllPages it reports 1, 2, 3 and so on.
                if (_iPrintingProgressEventHandler != null)
                    _iPrintingProgressEventHandler(this, new PrintProgressEventArgs(pageNumber));
                pageNumber++;
            });
        }

        /// <summary>
        /// Completes the control of the printing process for the given document.
        /// </summary>
        /// <param name="prnDoc">The PrintDocument being used to print a document.</param>
        /// <param name="ppea">The event arguments for the OnEndPrint method.</param>
        public override void OnEndPrint(PrintDocument prnDoc, PrintEventArgs ppea)
        {
            WithTryCatch(false, (outer) =>
            {
                if (!prnDoc.PrinterSettings.IsValid)
                {
                    ppea.Cancel = true;
                    return;
                }
                //if runBackgroundThread was false (UserInteractive==false) backgroundThread is null
                StatusThread thread = backgroundThread;
                if (thread != null)
                {
                    if (backgroundThread.Canceled)
                    {
                        if (!ppea.Cancel)
                        {
                            ppea.Cancel = true;
                            if (_iPrintAbortedEventHandler != null)
                                _iPrintAbortedEventHandler(this, EventArgs.Empty);
                        }
                    }
                }
                // The finally closes the dialog even when the base end of print throws.
                try
                {
                    base.OnEndPrint(prnDoc, ppea);
                }
                finally
                {
                    if (backgroundThread != null)
                        backgroundThread.Stop();
                }
            });
        }

        #endregion StandardPrintController's Members

        #region Members
        /// <summary>
        /// Used only for OnStartPrint failures. The status thread is stopped and dropped, so later
        /// callbacks skip their status checks, and then the error text is shown.
        /// </summary>
        private void ReportErrorWithAbortThread(Exception e)
        {
            if (this.backgroundThread != null)
            {
                this.backgroundThread.Stop();
                this.backgroundThread = null;
            }
            MessageBox.Show(e.Message, Form.ActiveForm?.Text ?? @"QuaveRen");
        }

        /// <summary>
        /// Runs the callback body and handles only Win32Exception, InvalidPrinterException and
        /// SecurityException; any other exception propagates. With displayDialog false these three
        /// are silently swallowed. The bool passed to the action is always false.
        /// </summary>
        private void WithTryCatch(bool displayDialog, Action<bool> action)
        {
            Action<Exception> onException = displayDialog ? ((Action<Exception>) ReportErrorWithAbortThread)
                                                          : ((Action<Exception>) ((e) => /*ignore*/ {}));
            try
            {
                action(false);
            }
            catch (Win32Exception e)
            {
                onException(e);
            }
            catch (System.Drawing.Printing.InvalidPrinterException e)
            {
                onException(e);
            }
            catch (SecurityException e)
            {
                onException(e);
            }
        }
        #endregion Members

        #region Members and Definitions
        /// <summary>
        /// Starts at 1, is reset by OnStartPrint and advances once per OnEndPage.
        /// </summary>
        private int pageNumber = 1;
        /// <summary>
        /// Null until OnStartPrint runs in an interactive session, and again after a start-up error
        /// or disposal.
        /// </summary>
        private StatusThread backgroundThread = null;
        #endregion Members and Definitions
    }
}
