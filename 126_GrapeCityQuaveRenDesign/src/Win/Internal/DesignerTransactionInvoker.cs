using System;
using System.ComponentModel.Design;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;

namespace GrapeCity.QuaveRen.Design.Win.Internal
{
    /// <summary>
    /// Provides entry point that guarantees enlisting each operation in designer transaction
    /// which is needed to make undo functionality work properly.
    /// </summary>
    internal static class DesignerTransactionInvoker
    {
        /// <summary>
        /// Invokes the action in designer transaction.
        /// </summary>
        /// <param name="serviceProvider">The service provider to get IDesignerHost from.</param>
        /// <param name="action">The action to invoke in transaction.</param>
        public static void Invoke(IServiceProvider serviceProvider, Action action)
        {
            var host = serviceProvider?.GetService(typeof(IDesignerHost)) as IDesignerHost;

            DesignerTransaction transaction = null;
            var undoService = host?.GetService(typeof(UndoService)) as UndoService;
            // No transaction is opened while an undo is running. Without a host nothing is
            // enlisted and the action still runs.
            if (host != null && (undoService == null || !undoService.UndoInProgress))
                transaction = host.CreateTransaction();

            try
            {
                action();
            }
            catch (CheckoutException exception)
            {
                if (transaction != null)
                {
                    transaction.Cancel();
                    // Cleared so the finally block does not commit a transaction that was just
                    // cancelled.
                    transaction = null;
                }

                // A checkout the user cancelled ends the operation quietly; compared by reference
                // to the shared Canceled instance, so other checkout failures are rethrown.
                if (ReferenceEquals(exception, CheckoutException.Canceled))
                    return;

                throw;
            }
            catch (Exception)
            {
                if (transaction != null)
                {
                    transaction.Cancel();
                    transaction = null;
                }

                throw;
            }
            finally
            {
                // Reached only when the action succeeded, since every failure path clears the
                // transaction.
                if (transaction != null)
                {
                    transaction.Commit();
                }
            }
        }
    }
}
