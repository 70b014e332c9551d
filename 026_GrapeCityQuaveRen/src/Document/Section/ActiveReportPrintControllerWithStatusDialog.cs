using System;
using System.Drawing.Printing;
using System.Threading;
using System.Windows.Forms;
using System.Runtime.InteropServices;
using System.ComponentModel;

using GrapeCity.QuaveRen.Document.Section.Printing;
using GrapeCity.QuaveRen.Extensibility.Printing;
using System.Security;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// The PrintController which shows a printing status dialog while streaming to the printer.
	/// </summary>
	/// <remarks>
	/// This class is obsolete. All needed functionality can be found in Document class.
	/// </remarks>
	[Obsolete("This class is obsolete. All needed functionality can be found in Document class")]
	public class ActiveReportPrintControllerWithStatusDialog : StandardPrintController, IDisposable, IActiveReportPrintController
	{
		/// <summary>
		/// Null when the session is not user-interactive, when the controller is disposed, or after
		/// an error was reported. Each use checks for null.
		/// </summary>
		private BackgroundThread backgroundThread;
		/// <summary>
		/// Page counter shown in the dialog and passed to PrintingProgress. It is 1-based within
		/// the printed range.
		/// </summary>
		private int pageNumber = 1;
		/// <summary>
		/// Initializes a new instance of the <see cref="ActiveReportPrintControllerWithStatusDialog"/> class.
		/// </summary>
		public ActiveReportPrintControllerWithStatusDialog()
		{}

		/// <summary>
		/// Occurs when the print job is aborted:
		/// </summary>
		public event PrintAbortedEventHandler PrintAborted;
		/// <summary>
		/// Occurs when a page is printed:
		/// </summary>
		public event PrintProgressEventHandler PrintingProgress;

		Delegate[] IActiveReportPrintController.GetDelegates()
		{
			// An empty array rather than null, so callers can loop without a check.
			if(PrintingProgress == null)
				return new Delegate[0];

			return PrintingProgress.GetInvocationList();
		}

		#region IDisposable Members
		void IDisposable.Dispose()
		{
			// Drops the reference only. The dialog thread is not stopped here, so call Stop first
			// if it may still be running.
			backgroundThread = null;
		}
		#endregion

		internal void Stop()
		{
			if (backgroundThread != null)
			{
				backgroundThread.Stop();
			}
		}

		internal int CurrentPage
		{
			get
			{
				return pageNumber;
			}
		}

		/// <summary>
		/// Covers <see cref="System.Drawing.Printing.StandardPrintController.OnStartPrint"/>.
		/// </summary>
		/// <param name="prnDoc"><see cref="System.Drawing.Printing.PrintDocument"/> of the print job.</param>
		/// <param name="ppea">A <see cref="System.Drawing.Printing.PrintEventArgs"/> that says whether to continue printing.</param>
		public override void OnStartPrint(PrintDocument prnDoc, PrintEventArgs ppea)
		{
			WithTryCatch(true, (b) =>
			{
				if(!prnDoc.PrinterSettings.IsValid)
				{
					MessageBox.Show(Resources.ErrorInvalidPrinterSettings, Resources.DocumentMessageBoxCaption);
					ppea.Cancel = true;
					return;
				}
				// Page total for the dialog. It stays 0 for print ranges other than AllPages and
				// SomePages; for those ranges the counter also keeps FromPage.
				int toPage = 0;
				pageNumber = prnDoc.PrinterSettings.FromPage;
				if(SystemInformation.UserInteractive)
				{
					switch(prnDoc.PrinterSettings.PrintRange)
					{
						case PrintRange.AllPages:
							pageNumber = 1;
							toPage = prnDoc.PrinterSettings.MaximumPage;
							break;
						case PrintRange.SomePages:
							// Converts the range into a count and restarts the counter. For
							// example, pages 3–7 become 5 pages, numbered 1 to 5.
							toPage = prnDoc.PrinterSettings.ToPage - pageNumber + 1;
							pageNumber = 1;
							break;
					}
					// The dialog runs on its own thread only when a user can see it. Services
					// print without it.
					backgroundThread = new BackgroundThread(this, prnDoc.DocumentName, toPage);
				}
				
				// Skipped when the settings are invalid, so the base spooler never starts a job
				// for a printer that cannot be used.
				base.OnStartPrint(prnDoc, ppea);
			});
		}

		/// <summary>
		/// Covers <see cref="System.Drawing.Printing.StandardPrintController.OnStartPage(PrintDocument, System.Drawing.Printing.PrintPageEventArgs)"/>.
		/// </summary>
		/// <param name="prnDoc"><see cref="System.Drawing.Printing.PrintDocument"/> of the print job.</param>
		/// <param name="ppea">A <see cref="System.Drawing.Printing.PrintPageEventArgs"/> from print manager
		/// that tells whether to stop the print, manages page size and margins, etc.</param>
		public override System.Drawing.Graphics OnStartPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			bool returnNull = false;
			WithTryCatch(false, (b) =>
			{
				if(!prnDoc.PrinterSettings.IsValid)
				{
					ppea.Cancel = true;
					returnNull = true;
					return;
				}

				if(backgroundThread != null)
				{
					if(backgroundThread.Canceled)
					{
						// The check on ppea.Cancel means PrintAborted is raised only once, even
						// though the end-page and end-print handlers repeat this test.
						if(!ppea.Cancel)
						{
							ppea.Cancel = true;
							if(PrintAborted != null)
								PrintAborted(this, EventArgs.Empty);
						}
					}
					else
					{
						backgroundThread.UpdateLabel();
					}
				}
			});
			// A null Graphics is returned for invalid settings, alongside the cancel flag.
			return returnNull ? null : base.OnStartPage(prnDoc, ppea);
		}

		/// <summary>
		/// Covers <see cref="System.Drawing.Printing.StandardPrintController.OnEndPage"/>.
		/// </summary>
		/// <param name="prnDoc"><see cref="System.Drawing.Printing.PrintDocument"/> of the print job.</param>
		/// <param name="ppea">A <see cref="System.Drawing.Printing.PrintPageEventArgs"/> from print manager
		/// that tells whether to stop the print, manages page size and margins, etc.</param>
		public override void OnEndPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			WithTryCatch(
				false,
				(b) =>
				{
					if(!prnDoc.PrinterSettings.IsValid)
					{
						ppea.Cancel = true;
						return;
					}

					if(backgroundThread != null && backgroundThread.Canceled && !ppea.Cancel)
					{
						ppea.Cancel = true;
						if(PrintAborted != null)
							PrintAborted(this, EventArgs.Empty);
					}

					// The base page is ended before progress is reported, so listeners see only
					// pages already handed to the spooler.
					base.OnEndPage(prnDoc, ppea);

					if(PrintingProgress != null)
						PrintingProgress(this, new PrintProgressEventArgs(pageNumber));

					// Incremented after the event, so handlers receive the number of the page just
					// finished.
					++pageNumber;
				});
		}

		/// <summary>
		/// Covers <see cref="System.Drawing.Printing.StandardPrintController.OnEndPrint"/>.
		/// </summary>
		/// <param name="prnDoc"><see cref="System.Drawing.Printing.PrintDocument"/> of the print job.</param>
		/// <param name="ppea">A <see cref="System.Drawing.Printing.PrintEventArgs"/> from print manager
		/// that tells whether to stop the print.</param>
		public override void OnEndPrint(PrintDocument prnDoc, PrintEventArgs ppea)
		{
			WithTryCatch(false,
				(b) =>
				{
					if(!prnDoc.PrinterSettings.IsValid)
					{
						ppea.Cancel = true;
						return;
					}

					if(backgroundThread != null && backgroundThread.Canceled && !ppea.Cancel)
					{
						ppea.Cancel = true;
						if(PrintAborted != null)
							PrintAborted(this, EventArgs.Empty);
					}

					try
					{
						base.OnEndPrint(prnDoc, ppea);
					}
					finally
					{
						if(backgroundThread != null)
						{
							// Closes the dialog once the job ends, whether it finished, was
							// cancelled or failed.
							backgroundThread.Stop();
						}
					}
				});
		}

		/// <summary>
		/// Used only by OnStartPrint. The dialog is stopped before the message box so the two
		/// windows do not overlap.
		/// </summary>
		private void ReportErrorWithAbortThread(Exception e)
		{
			if (backgroundThread != null)
			{
				backgroundThread.Stop();
				backgroundThread = null;
			}
			MessageBox.Show(e.Message, Resources.DocumentMessageBoxCaption);
		}

		private void WithTryCatch(bool displayDialog, Action<bool> action)
		{
			// Outside OnStartPrint errors are swallowed silently, so a failing page leaves no
			// trace here.
			var onError = displayDialog ? new Action<Exception>(ReportErrorWithAbortThread) : (e) => {};

			try
			{
				action(false);
			}
			//In debugging at the time, Win32Exception arises if connect network printer on local machine
			catch(Win32Exception ex) { onError(ex); }
			catch(InvalidPrinterException ex) { onError(ex); }
			catch(SecurityException ex) { onError(ex); }
		}

		/// <summary>
		/// Owns the status dialog and its STA message loop on a separate thread. Every access to
		/// m_printStatus from the print thread goes through BeginInvoke or the lock.
		/// </summary>
		internal class BackgroundThread
		{
			private ActiveReportPrintControllerWithStatusDialog m_theParent;
			private bool m_bAlreadyStopped = false;
			private PrintingStatus m_printStatus;
			private bool m_bCancel = false;
			private Thread m_theThread;
			private string m_strDocName;
			private int m_nToPage;

			internal BackgroundThread(ActiveReportPrintControllerWithStatusDialog theParent, string strDocName, int toPage)
			{
				m_theParent = theParent;
				m_strDocName = strDocName;
				m_nToPage = toPage;
				m_theThread = new Thread(new ThreadStart(Run));
				// The dialog thread copies the caller's UI culture so resource strings load in the
				// same language.
				m_theThread.CurrentUICulture = Thread.CurrentThread.CurrentUICulture;
				// Windows Forms needs an STA thread. It must be set before Start.
				m_theThread.ApartmentState = ApartmentState.STA;
				m_theThread.Start();
			}

			/// <summary>
			/// Read on the print thread at every page boundary. Once it is true, the next handler
			/// cancels the job.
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

			internal void Stop()
			{
				// The same lock as Run, so Stop cannot slip in while the dialog is being created.
				lock (this)
				{
					try
					{
						if (m_printStatus != null && m_printStatus.IsHandleCreated)
						{
							// Close has to run on the dialog's own thread, which is why it is
							// marshalled rather than called directly.
							m_printStatus.BeginInvoke(new MethodInvoker(m_printStatus.Close));
						}
						else
						{
							// Stop came before the dialog existed, so Run will see this flag and
							// never show it.
							m_bAlreadyStopped = true;
						}
					}
					catch (SecurityException) { }
				}
			}

			/// <summary>
			/// Touches the form directly, so it may run only on the dialog thread or before
			/// Application.Run starts.
			/// </summary>
			private void ThreadUnsafeUpdateLabel()
			{
				if (m_printStatus != null)
				{
					m_printStatus.CurrentPage(m_theParent.CurrentPage);
				}
			}

			internal void UpdateLabel()
			{
				if (m_printStatus != null)
				{
					try
					{
						if (m_printStatus.IsHandleCreated)
						{
							// Nothing is sent before the handle exists; that page number is then
							// missed and the next page updates it.
							m_printStatus.BeginInvoke(new MethodInvoker(ThreadUnsafeUpdateLabel));
						}
					}
					catch (SecurityException) { }
				}
			}

			private void Run()
			{
				try
				{
					lock (this)
					{
						try
						{
							// Stop was called before the thread got here, so no window is created.
							if (m_bAlreadyStopped)
							{
								return;
							}
							m_printStatus = new PrintingStatus(this, m_strDocName, m_nToPage);
							ThreadUnsafeUpdateLabel();
							if (m_printStatus != null) m_printStatus.Visible = true;
						}
						catch (SecurityException) { }
					}
					if (!m_bAlreadyStopped)
					{
						// Blocks until the form closes, whether through Stop or the user.
						Application.Run(m_printStatus);
					}
				}
				finally
				{
					// Disposal happens under the lock, so Stop and UpdateLabel never see a
					// disposed form.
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
		}
	}
}
