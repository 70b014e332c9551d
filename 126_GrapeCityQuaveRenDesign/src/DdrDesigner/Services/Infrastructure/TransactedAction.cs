/*
 * Runs a delegate inside a designer transaction taken from the service provider's IDesignerHost,
 * so the action is recorded as one unit. No transaction is opened when there is no host, or when
 * the UndoService reports that an undo is in progress. If the action throws, the transaction is
 * cancelled. A cancelled checkout is then swallowed and any other exception is rethrown. When the
 * action succeeds, the transaction is committed.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure
{
    using System;
    using System.ComponentModel.Design;

    static class TransactedAction
    {
        public static void Invoke(IServiceProvider serviceProvider, Action action)
        {
            IDesignerHost host = null;
            DesignerTransaction transaction = null;

            if (serviceProvider != null)
                host = serviceProvider.GetService(typeof(IDesignerHost)) as IDesignerHost;

            if (host != null)
            {
                var undoService = host.GetService(typeof(UndoService)) as UndoService;
                if (undoService == null || !undoService.UndoInProgress)
                    transaction = host.CreateTransaction();
            }
            try
            {
                action();
            }
            catch (CheckoutException ex)
            {
                if (transaction != null)
                {
                    transaction.Cancel(); transaction = null;
                }

                if (ex != CheckoutException.Canceled)
                    throw;
            }
            catch (Exception)
            {
                if (transaction != null)
                {
                    transaction.Cancel(); transaction = null;
                }
                throw;
            }
            finally
            {
                // Both catch paths set transaction to null, so this commits only when the action
                // finished without throwing.
                if (transaction != null)
                    transaction.Commit();
            }
        }
    }    
}
