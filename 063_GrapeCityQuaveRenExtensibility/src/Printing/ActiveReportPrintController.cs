/*
 * Print controller built on StandardPrintController that adds a Cancel flag applied at each page
 * start and end, and a progress event raised after every page ends. GetDelegates exposes the
 * progress handlers through the interface.
 */
using System;
using System.Drawing.Printing;
using System.Threading;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	[Obsolete("This class is obsolete. All needed functionality can be found in Document class")]
	public class ActiveReportPrintController : StandardPrintController, IDisposable, IActiveReportPrintController
	{
		/// <summary>
		/// Counts pages ended without cancel, starting at 0, and is what each progress event
		/// reports.
		/// </summary>
		private int pageNumber;
		private PrintProgressEventHandler printingProgress;

		public event PrintAbortedEventHandler PrintAborted
		{
			add { }
			remove { }
		}

		public event PrintProgressEventHandler PrintingProgress
		{
			add
			{
				// Lock-free add: read the current list, combine, and swap it in only if no other
				// thread replaced it meanwhile; otherwise retry with the newer list.
				PrintProgressEventHandler temp = printingProgress;
				PrintProgressEventHandler newPrintingProgress;
				do
				{
					newPrintingProgress = temp;
					PrintProgressEventHandler value2 = (PrintProgressEventHandler)Delegate.Combine(newPrintingProgress, value);
					temp = Interlocked.CompareExchange(ref printingProgress, value2, newPrintingProgress);
				} while (temp != newPrintingProgress);
			}
			remove
			{
				PrintProgressEventHandler temp = printingProgress;
				PrintProgressEventHandler newPrintingProgress;
				do
				{
					newPrintingProgress = temp;
					// Same retry loop as the add, removing the handler instead.
					PrintProgressEventHandler value2 = (PrintProgressEventHandler)Delegate.Remove(newPrintingProgress, value);
					temp = Interlocked.CompareExchange(ref printingProgress, value2, newPrintingProgress);
				} while (temp != newPrintingProgress);
			}
		}

		void IDisposable.Dispose()
		{
		}

		Delegate[] IActiveReportPrintController.GetDelegates()
		{
			// Returns an empty array rather than null when no handler is attached.
			return (printingProgress == null) ? new Delegate[0] : printingProgress.GetInvocationList();
		}

		public bool Cancel
		{
			get;
			set;
		}
		public override void OnEndPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			// Cancel is combined into the event args before the base call so GDI+ stops the job at
			// this page boundary; a cancel from the document stays.
			ppea.Cancel |= Cancel;
			base.OnEndPage(prnDoc, ppea);
			if (printingProgress != null)
			{
				// Progress reports the number before it advances, so three uncancelled pages
				// report 0, 1 and 2.
				printingProgress(this, new PrintProgressEventArgs(pageNumber));
			}
			if (!ppea.Cancel)
			{
				pageNumber += 1;
			}
		}

		public override System.Drawing.Graphics OnStartPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			// Assigned rather than combined, so at page start the Cancel flag alone decides the
			// event args' value.
			ppea.Cancel = Cancel;
			return base.OnStartPage(prnDoc, ppea);
		}
	}
}
