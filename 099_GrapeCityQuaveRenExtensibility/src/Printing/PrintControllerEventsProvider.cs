/*
 * Relays print events from controllers that implement IActiveReportPrintController to the two
 * handlers given at construction. Attach subscribes the provider's own forwarding methods and
 * Detach removes them; both leave controllers of other types alone. SyncEvents copies one
 * controller's progress subscribers onto another, and Dispose clears the handlers so that later
 * forwarded events reach nobody.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.Linq;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	using ProgressHandler = PrintProgressEventHandler;
	using ErrorHandler = PrintAbortedEventHandler;

#pragma warning disable CS0618
	/// <summary>
	/// Forwards progress and abort events from an QuaveRen print controller to the handlers
	/// given at construction; other controllers are ignored.
	/// </summary>
	internal sealed class PrintControllerEventsProvider : IDisposable
	{
		public ErrorHandler PrintAborted { get; private set; }
		public ProgressHandler PrintProgress { get; private set; }

		public PrintControllerEventsProvider(ProgressHandler printProgress, ErrorHandler printAborted)
		{
			PrintProgress = printProgress;
			PrintAborted = printAborted;
		}

		public void Attach(PrintController controller)
		{
			if(controller is IActiveReportPrintController activeController)
			{
				activeController.PrintingProgress += OnPrintProgress;
				activeController.PrintAborted += OnPrintAborted;
			}
		}

		public void Detach(PrintController controller)
		{
			if (controller is IActiveReportPrintController activeController)
			{
				activeController.PrintingProgress -= OnPrintProgress;
				activeController.PrintAborted -= OnPrintAborted;
			}
		}
		/// <summary>
		/// Each call adds every subscriber again, so calling it twice on the same pair doubles
		/// them; if this provider is attached to the source, its own forwarder is copied too.
		/// Nothing is removed from the source.
		/// </summary>
		public void SyncEvents(PrintController source, PrintController destination)
		{
			if (source == null || destination == null)
				return;

			var subscribers = GetEventSubscribers(source);

			foreach (var subscriber in subscribers)
			{
				// The cast assumes every delegate returned by GetDelegates is a progress handler;
				// any other delegate type throws InvalidCastException here.
				var progressHandler = (ProgressHandler)subscriber;

				// The subscribers are still read when the destination is not an QuaveRen
				// controller, but then none are added.
				if (destination is IActiveReportPrintController activeDestination)
					activeDestination.PrintingProgress += progressHandler;
			}
		}

		private static IEnumerable<Delegate> GetEventSubscribers(PrintController controller)
		{
			return controller is IActiveReportPrintController activeController
				 ? activeController.GetDelegates()
				 : Enumerable.Empty<Delegate>();
		}

		private void OnPrintAborted(object sender, EventArgs e) => PrintAborted?.Invoke(sender, e);
		private void OnPrintProgress(object sender, PrintProgressEventArgs e) => PrintProgress?.Invoke(sender, e);

		bool _isDisposed = false;
		/// <summary>
		/// Only the handlers are cleared; controllers this provider was attached to keep calling
		/// the forwarders, which then invoke nothing because of the null-conditional calls.
		/// </summary>
		public void Dispose()
		{
			if (_isDisposed)
				return;

			PrintProgress = null;
			PrintAborted = null;
			_isDisposed = true;
		}
	}
#pragma warning restore CS0618
}
