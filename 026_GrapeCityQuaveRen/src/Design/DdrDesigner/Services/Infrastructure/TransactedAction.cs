/*
 * Runs an action inside a designer transaction from the provider's IDesignerHost, committing it on
 * success and cancelling it on any exception. With no host, or while UndoService reports undo in
 * progress, the action runs without a transaction. A cancelled checkout is swallowed after the
 * cancel, and other exceptions are rethrown.
 */
using System;
using System.ComponentModel.Design;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
	internal static class TransactedAction
	{
		public static void Invoke(IServiceProvider serviceProvider, Action action)
		{
			IDesignerHost host = null;
			DesignerTransaction tran = null;

			if (serviceProvider != null)
			{
				host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;
			}

			if (host != null)
			{
				UndoService undoService = host.GetService(typeof(UndoService)) as UndoService;

				// If Undo is runing, then the host is creating a tran which we do not need.
				if (undoService == null || !undoService.UndoInProgress)
				{
					tran = host.CreateTransaction();
				}
			}

			try
			{
				action();
			}
			catch (CheckoutException cx)
			{
				if (tran != null)
				{
					tran.Cancel();
					// Clearing the reference stops the finally block from committing a cancelled
					// transaction.
					tran = null;
				}

				// Only the shared CheckoutException.Canceled instance is swallowed; any other
				// checkout failure propagates.
				if (Equals(cx, CheckoutException.Canceled))
				{
					return;
				}

				throw;
			}
			catch (Exception)
			{
				if(tran != null)
				{
					tran.Cancel();
					tran = null;
				}
				throw;
			}
			finally
			{
				if (tran != null)
				{
					tran.Commit();
				}
			}
		}
	}
}
