/*
 * Relays the progress and abort events of a PrintController that implements IDelegateSource to the
 * two handlers given to the constructor. Attach subscribes and Detach unsubscribes the private
 * relay methods. SyncEvents adds a source controller's delegates to a destination's progress
 * event. Dispose only clears the stored handlers, so subscriptions made by Attach stay in place
 * until Detach runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Runtime.CompilerServices;
using GrapeCity.QuaveRen.Printing;

namespace GrapeCity.QuaveRen.Win.Internal
{
	sealed class PrintEventForwarder : IDisposable
	{
		private bool _isDisposed;
		private PrintAbortedEventHandler PrintAborted { get; set; }
		private PrintProgressEventHandler PrintProgress { get; set; }

		public PrintEventForwarder(PrintProgressEventHandler printProgress, PrintAbortedEventHandler printAborted)
		{
			PrintProgress = printProgress;
			PrintAborted = printAborted;
		}

		public void Attach(PrintController controller)
		{
			// Controllers without IDelegateSource are skipped silently, so nothing is relayed for
			// them.
			if (controller is IDelegateSource internalController)
			{
                internalController.PrintingProgress += OnPrintProgress;
                internalController.PrintAborted += OnPrintAborted;
			}
		}

		public void Detach(PrintController controller)
		{
			if (controller is IDelegateSource internalController)
			{
                internalController.PrintingProgress -= OnPrintProgress;
                internalController.PrintAborted -= OnPrintAborted;
			}
		}

		public void SyncEvents(PrintController source, PrintController destination)
		{
			// A null controller on either side makes the call do nothing.
			if (source == null || destination == null) return;
			var sourceEvents = GetEventSubscribers(source);
			// The foreach casts each returned delegate to PrintProgressEventHandler, so the
			// source's delegates must be of that type.
			foreach (PrintProgressEventHandler eventHandler in sourceEvents)
			{
                if(destination is IDelegateSource internalController)
				    internalController.PrintingProgress += eventHandler;
			}
		}

        private static IEnumerable<Delegate> GetEventSubscribers(PrintController controller)
        {
            // The empty array makes SyncEvents loop zero times for controllers without
            // IDelegateSource.
            return controller is IDelegateSource internalController ? internalController.GetDelegates() : new Delegate[0];
        }

		private void OnPrintAborted(object sender, EventArgs e)
		{
			PrintAborted?.Invoke(sender, e);
		}

		private void OnPrintProgress(object sender, PrintProgressEventArgs e)
		{
			PrintProgress?.Invoke(sender, e);
		}

		public void Dispose()
		{
			// A repeated Dispose returns here and changes nothing.
			if (_isDisposed) return;
			PrintAborted = null;
			PrintProgress = null;
			_isDisposed = true;
		}
	}
}
