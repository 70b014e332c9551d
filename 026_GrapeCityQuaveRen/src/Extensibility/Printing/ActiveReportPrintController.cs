using System;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	[Obsolete( "This class is obsolete. All needed functionality can be found in Document class" )]
	public class ActiveReportPrintController : StandardPrintController, IDisposable, IActiveReportPrintController
	{
		/// <summary>
		/// Zero-based; it only advances for pages that were not cancelled.
		/// </summary>
		int pageNumber = 0;

		#region Event handling

		/// <summary>
		/// Fires when a page printing canceled.
		/// </summary>
		[Obsolete( "This event is obsolete, use Document.PrintProgress" )]
		public event PrintAbortedEventHandler PrintAborted
		{
			// Handlers are thrown away, so subscribing to this event has no effect.
			add { }
			remove { }
		}

		/// <summary>
		/// Fires after a page has been printed.
		/// </summary>
		public event PrintProgressEventHandler PrintingProgress;

		#endregion

		/// <summary>
		/// Dispose
		/// </summary>
		void IDisposable.Dispose()
		{
		}

		Delegate[] IActiveReportPrintController.GetDelegates()
		{
			if (PrintingProgress == null)
			{
				// An empty array, rather than null, when there are no subscribers.
				return new Delegate[0];
			}
			return PrintingProgress.GetInvocationList();
		}

		/// <summary>
		/// Need to cancel the printing
		/// </summary>
		public bool Cancel { get; set; }

		/// <summary>
		/// Called when each page ends printing
		/// </summary>
		/// <param name="prnDoc">The PrintDocument</param>
		/// <param name="ppea">
		/// The PrintPageEventArgs that contains the event data.
		/// </param>
		public override void OnEndPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			// Combined before the base call so that a cancel requested between pages, or by the
			// document, takes effect at this page boundary.
			ppea.Cancel |= Cancel;
			base.OnEndPage(prnDoc, ppea);

			if (PrintingProgress != null)
			{
				// Raised even for a cancelled page, with the number that page had.
				PrintingProgress(this, new PrintProgressEventArgs(pageNumber));
			}

			if (!ppea.Cancel)
				pageNumber++;
		}

		/// <summary>
		/// Called to start the print process for each page
		/// </summary>
		/// <param name="prnDoc">The PrintDocument</param>
		/// <param name="ppea">
		/// The PrintPageEventArgs that contains the event data.
		/// </param>
		/// <returns>
		/// The <see cref="System.Drawing.Graphics" /> that represents the current page
		/// </returns>
		public override System.Drawing.Graphics OnStartPage(PrintDocument prnDoc, PrintPageEventArgs ppea)
		{
			// Checked at the start of a page as well, so a cancel takes effect before anything is
			// drawn.
			ppea.Cancel = Cancel;
			return base.OnStartPage(prnDoc, ppea);
		}
	}
}
