/*
 * Wraps the internal import, update and cancel routines in public overloads that differ in who
 * owns the transactions and in what they return. Overloads taking only connections begin a
 * transaction on each, run the internal routine, commit both on success and roll back whatever is
 * still open on failure before rethrowing. Overloads taking transactions pass them straight
 * through and never commit or roll back, so the caller decides the outcome. Every connection
 * passed in must already be open, since BeginTransaction cannot start on a closed connection.
 */
using Valtatia.SMSOrders.Data;
using System;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
        /// <summary>
        /// Runs an import atomically across both connections with the given force flag, returning
        /// the full ImportResult rather than just the order ID.
        /// </summary>
        public static async Task<ImportResult> ImportWithResultAsync(SqlConnection firstConnection, SqlConnection secondConnection, SMSOrder order, bool force)
        {
            using (SqlTransaction firstTransaction = firstConnection.BeginTransaction())
            {
                using (SqlTransaction secondTransaction = secondConnection.BeginTransaction())
                {
                    try
                    {
                        ImportResult result = await ImportInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, force, true, null);
                        // The second transaction commits before the first, so a failure in the
                        // internal routine leaves neither committed; only a failure between these
                        // two commits can leave the second committed and the first not.
                        secondTransaction.Commit();
                        firstTransaction.Commit();
                        return result;
                    }
                    catch (Exception)
                    {
                        // A committed or rolled-back SqlTransaction reports a null Connection, and
                        // calling Rollback on it would throw; this check rolls back only what is
                        // still pending, so the original exception is what gets rethrown.
                        if (secondTransaction.Connection != null)
                            secondTransaction.Rollback();
                        if (firstTransaction.Connection != null)
                            firstTransaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Cancels an order inside its own single-connection transaction, committing on success and
        /// rolling back on any exception before rethrowing it.
        /// </summary>
        public static async Task CancelOrderAsync(SqlConnection connection, SMSOrder order)
        {
            using (SqlTransaction transaction = connection.BeginTransaction())
            {
                try
                {
                    await CancelOrderInternalAsync(connection, transaction, order);
                    transaction.Commit();
                }
                catch (Exception)
                {
                    // No Connection check is made here, so if Commit itself fails after
                    // completing, this Rollback can throw and replace the original exception.
                    transaction.Rollback();
                    throw;
                }
            }
        }

        /// <summary>
        /// Caller-owned transactions with force off; only the OrderID of the result reaches the
        /// caller, and the fourth flag is false, unlike the WithResult overloads.
        /// </summary>
        public static async Task<int> ImportAsync(SqlConnection firstConnection, SqlTransaction firstTransaction, SqlConnection secondConnection, SqlTransaction secondTransaction, SMSOrder order)
        {
            ImportResult result = await ImportInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, false, false, null);
            return result.OrderID;
        }

        /// <summary>
        /// Same caller-owned import with force off, but the fourth flag is true and the whole
        /// ImportResult is returned.
        /// </summary>
        public static async Task<ImportResult> ImportWithResultAsync(SqlConnection firstConnection, SqlTransaction firstTransaction, SqlConnection secondConnection, SqlTransaction secondTransaction, SMSOrder order)
        {
            return await ImportInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, false, true, null);
        }

        /// <summary>
        /// As the overload above without force, but the caller chooses force; still returns only
        /// the OrderID and leaves committing to the caller.
        /// </summary>
        public static async Task<int> ImportAsync(SqlConnection firstConnection, SqlTransaction firstTransaction, SqlConnection secondConnection, SqlTransaction secondTransaction, SMSOrder order, bool force)
        {
            ImportResult result = await ImportInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, force, false, null);
            return result.OrderID;
        }

        /// <summary>
        /// Caller-owned import with a chosen force value and the fourth flag true, returning the
        /// complete ImportResult.
        /// </summary>
        public static async Task<ImportResult> ImportWithResultAsync(SqlConnection firstConnection, SqlTransaction firstTransaction, SqlConnection secondConnection, SqlTransaction secondTransaction, SMSOrder order, bool force)
        {
            return await ImportInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, force, true, null);
        }

        /// <summary>
        /// Updates an order atomically across both connections with force off, discarding the
        /// ImportResult that UpdateInternalAsync produces.
        /// </summary>
        public static async Task UpdateAsync(SqlConnection firstConnection, SqlConnection secondConnection, SMSOrder order)
        {
            using (SqlTransaction firstTransaction = firstConnection.BeginTransaction())
            {
                using (SqlTransaction secondTransaction = secondConnection.BeginTransaction())
                {
                    try
                    {
                        // Apart from the order, every argument after the transactions is fixed:
                        // force false, the result flag false, null, and a trailing false.
                        await UpdateInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, false, false, null, false);
                        secondTransaction.Commit();
                        firstTransaction.Commit();
                    }
                    catch (Exception)
                    {
                        if (secondTransaction.Connection != null)
                            secondTransaction.Rollback();
                        if (firstTransaction.Connection != null)
                            firstTransaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the plain update but with the result flag true, returning the ImportResult after
        /// both commits succeed.
        /// </summary>
        public static async Task<ImportResult> UpdateWithResultAsync(SqlConnection firstConnection, SqlConnection secondConnection, SMSOrder order)
        {
            using (SqlTransaction firstTransaction = firstConnection.BeginTransaction())
            {
                using (SqlTransaction secondTransaction = secondConnection.BeginTransaction())
                {
                    try
                    {
                        ImportResult result = await UpdateInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, false, true, null, false);
                        secondTransaction.Commit();
                        firstTransaction.Commit();
                        return result;
                    }
                    catch (Exception)
                    {
                        if (secondTransaction.Connection != null)
                            secondTransaction.Rollback();
                        if (firstTransaction.Connection != null)
                            firstTransaction.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Plain update with a caller-chosen force value; the rollback and commit order match the
        /// other self-owned overloads.
        /// </summary>
        public static async Task UpdateAsync(SqlConnection firstConnection, SqlConnection secondConnection, SMSOrder order, bool force)
        {
            using (SqlTransaction firstTransaction = firstConnection.BeginTransaction())
            {
                using (SqlTransaction secondTransaction = secondConnection.BeginTransaction())
                {
                    try
                    {
                        await UpdateInternalAsync(firstConnection, firstTransaction, secondConnection, secondTransaction, order, force, false, null, false);
                        secondTransaction.Commit();
                        firstTransaction.Commit();
                    }
                    catch (Exception)
                    {
                        if (secondTransaction.Connection != null)
                            secondTransaction.Rollback();
                        if (firstTransaction.Connection != null)
                            firstTransaction.Rollback();
                        throw;
                    }
                }
            }
        }
    }
}
