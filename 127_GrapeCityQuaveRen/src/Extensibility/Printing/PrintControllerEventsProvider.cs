/*
 * Forwards progress and abort events from print controllers that implement
 * IActiveReportPrintController to two handlers given at construction. Attach subscribes the
 * forwarders, Detach removes them, and SyncEvents copies a source controller's progress
 * subscribers onto a destination. Controllers without the interface are ignored. Dispose clears
 * both handlers so the forwarders do nothing, but it does not unsubscribe them.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Printing;

namespace GrapeCity.QuaveRen.Extensibility.Printing
{
	/// <summary>
	/// Used to exchange events between custom PrintController instances.
	/// </summary>
	internal sealed class PrintControllerEventsProvider:IDisposable
	{
		#region Ctor

		public PrintControllerEventsProvider(PrintProgressEventHandler printProgress, PrintAbortedEventHandler printAborted)
		{
			PrintProgress=printProgress;
			PrintAborted=printAborted;
		}

		#endregion

		#region IDisposable

		private bool _isDisposed;

		#endregion

		#region Public

		public PrintAbortedEventHandler PrintAborted { get; private set; }

		public PrintProgressEventHandler PrintProgress { get; private set; }

		public void Attach(PrintController controller)
		{
			// Each call adds the forwarders again, so attaching the same controller twice makes
			// events fire twice. Detach removes one subscription per call.
			var printerController=controller as IActiveReportPrintController;

			if(printerController==null)
				return;

			printerController.PrintingProgress+=OnPrintProgress;
			printerController.PrintAborted+=OnPrintAborted;
		}

		public void Detach(PrintController controller)
		{
			var printerController=controller as IActiveReportPrintController;

			if(printerController==null)
				return;

			printerController.PrintingProgress-=OnPrintProgress;
			printerController.PrintAborted-=OnPrintAborted;
		}

		public void SyncEvents(PrintController source, PrintController destination)
		{
			if(source==null||destination==null)
				return;

			// Each delegate returned by GetDelegates is cast to PrintProgressEventHandler; a
			// delegate of any other type throws InvalidCastException. Abort subscribers are not
			// copied.
			foreach(PrintProgressEventHandler eventSubscriber in GetEventSubscribers(source))
			{
				if(destination is IActiveReportPrintController printController)
					printController.PrintingProgress+=eventSubscriber;
			}
		}

		#endregion

		#region Private

		private static IEnumerable<Delegate> GetEventSubscribers(PrintController controller)
		{
			var printingProgressFieldData=controller as IActiveReportPrintController;

			if(printingProgressFieldData==null)
				return new Delegate[] { };

			return printingProgressFieldData.GetDelegates();
		}

		private void OnPrintAborted(object sender, EventArgs e)
		{
			PrintAborted?.Invoke(sender, e);
		}

		private void OnPrintProgress(object sender, PrintProgressEventArgs e)
		{
			PrintProgress?.Invoke(sender, e);
		}

		#region IDisposable

		public void Dispose()
		{
			// Calls after the first do nothing.
			if(!_isDisposed)
			{
				PrintProgress=null;
				PrintAborted=null;
				_isDisposed=true;
			}
		}

		#endregion

		#endregion
	}
}
