using System;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
#pragma warning disable CS0618
	/// <summary>
	/// Provides a new <see cref="PrintController"/> for QuaveRen reports.
	/// </summary>
	/// <remarks>
	/// In QuaveRen, some document processing steps take place asynchronously. As a result, the print controller might start creating a print job when some report pages are unavailable.
	/// To protect application users from printing results that are clearly incomplete, the class removes the current page from the print job when it is actually not ready for printing and also cancels further printing.
	/// </remarks>
	[Obsolete("This class is obsolete. All needed functionality can be found in Document class")]
	public class ActiveReportPrintController : StandardPrintController, IDisposable, IActiveReportPrintController
	{
		private int pageNumber;

		/// <summary>
		/// Handlers added here are dropped, so this controller never raises PrintAborted.
		/// </summary>
		public event PrintAbortedEventHandler PrintAborted {
			add { }
			remove { }
		}

		event PrintProgressEventHandler progressHandlers;
		public event PrintProgressEventHandler PrintingProgress {
			// Synchronized add and remove lock the instance, so subscribers can change from
			// another thread while a print job runs.
			[MethodImpl(MethodImplOptions.Synchronized)]
			add	{ progressHandlers += value; }
			[MethodImpl(MethodImplOptions.Synchronized)]
			remove { progressHandlers -= value; }
		}

		void System.IDisposable.Dispose() { }

		Delegate[] IActiveReportPrintController.GetDelegates()
		{
			// An empty array rather than null, so callers can enumerate the result without
			// checking.
			if (progressHandlers == null)
				return new Delegate[0];

			return progressHandlers.GetInvocationList();
		}

		/// <summary>
		/// Cancels the printing process.
		/// </summary>
		public bool Cancel { get; set; }

		/// <summary>
		/// Overrides the base implementation and performs operations at the end of each page.
		/// </summary>
		/// <param name="prnDoc">The print document.</param>
		/// <param name="ppea">
		/// The <see cref="PrintPageEventArgs"/> that contains the event data.
		/// </param>
		public override void OnEndPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			// Cancel is copied before the base call so the standard controller leaves out the page
			// being ended when printing is cancelled; a cancel from the document stays.
			ppea.Cancel |= Cancel;
			base.OnEndPage(prnDoc, ppea);

			// Progress is reported with the number before the increment, so the first page is
			// reported as 0.
			if (progressHandlers != null)
				progressHandlers(this, new PrintProgressEventArgs(pageNumber));

			// The count only moves forward for pages that were kept.
			if (!ppea.Cancel)
				pageNumber++;
		}

		/// <summary>
		/// Overrides the base implementation and performs operations prior to printing each page.
		/// </summary>
		/// <param name="prnDoc">The print document.</param>
		/// <param name="ppea">
		/// The <see cref="PrintPageEventArgs"/> that contains the event data.
		/// </param>
		/// <returns>A <see cref="Graphics"/> object that prepares for the <see cref="PrintDocument.PrintPage"/> event.</returns>
		public override System.Drawing.Graphics OnStartPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			// Checked again at page start so a cancel set between pages stops the next page before
			// it is drawn.
			ppea.Cancel = Cancel;
			return base.OnStartPage(prnDoc, ppea);
		}
	}
#pragma warning restore CS0618
}
