using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
        #region public methods

        /// <summary>
        /// Opens its own transaction on each connection, so both connections must already be open
        /// and have no transaction pending; SqlConnection.BeginTransaction throws otherwise.
        /// </summary>
        public static async Task ImportAsync(SqlConnection connection,
                                             SqlConnection connectionStatus,
                                             SMSOrder order)
        {
            using (SqlTransaction tran = connection.BeginTransaction())
            {
                using (SqlTransaction tranStatus = connectionStatus.BeginTransaction())
                {
                    try
                    {
                        // Unlike the overloads that take caller transactions, this call passes
                        // true as the last argument. The ImportResult is discarded.
                        await UpdateInternalAsync(connection, tran, connectionStatus, tranStatus, order, false, false, null, true);
                        // The status transaction is committed first, and in the catch it is also
                        // rolled back first. Keep both sequences in the same order when changing
                        // either.
                        tranStatus.Commit();
                        tran.Commit();
                    }
                    catch
                    {
                        tranStatus.Rollback();
                        tran.Rollback();
                        // A bare throw keeps the original stack trace after both rollbacks have
                        // run.
                        throw;
                    }
                }
            }
        }

        public static async Task<ImportResult> UpdateAsync(SqlConnection connection,
                                                           SqlConnection connectionStatus,
                                                           SMSOrder order,
                                                           bool updateId)
        {
            using (SqlTransaction tran = connection.BeginTransaction())
            {
                using (SqlTransaction tranStatus = connectionStatus.BeginTransaction())
                {
                    try
                    {
                        ImportResult result = await UpdateInternalAsync(connection, tran, connectionStatus, tranStatus, order, updateId, true, null, false);
                        tranStatus.Commit();
                        tran.Commit();
                        // The result is returned only after both commits succeed, so a caller
                        // never gets a result for work that was rolled back.
                        return result;
                    }
                    catch
                    {
                        tranStatus.Rollback();
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Runs inside the caller's transactions and neither commits nor rolls back. The caller
        /// owns tran and tranStatus and must settle both.
        /// </summary>
        public static async Task ImportAsync(SqlConnection connection,
                                             SqlTransaction tran,
                                             SqlConnection connectionStatus,
                                             SqlTransaction tranStatus,
                                             SMSOrder order)
        {
            await UpdateInternalAsync(connection, tran, connectionStatus, tranStatus, order, false, false, null, false);
        }

        /// <summary>
        /// Same as the overload taking updateId, with updateId fixed to false.
        /// </summary>
        public static async Task<ImportResult> UpdateAsync(SqlConnection connection,
                                                           SqlTransaction tran,
                                                           SqlConnection connectionStatus,
                                                           SqlTransaction tranStatus,
                                                           SMSOrder order)
        {
            return await UpdateInternalAsync(connection, tran, connectionStatus, tranStatus, order, false, true, null, false);
        }

        public static async Task ImportAsync(SqlConnection connection,
                                             SqlTransaction tran,
                                             SqlConnection connectionStatus,
                                             SqlTransaction tranStatus,
                                             SMSOrder order,
                                             bool updateId)
        {
            await UpdateInternalAsync(connection, tran, connectionStatus, tranStatus, order, updateId, false, null, false);
        }

        public static async Task<ImportResult> UpdateAsync(SqlConnection connection,
                                                           SqlTransaction tran,
                                                           SqlConnection connectionStatus,
                                                           SqlTransaction tranStatus,
                                                           SMSOrder order,
                                                           bool updateId)
        {
            return await UpdateInternalAsync(connection, tran, connectionStatus, tranStatus, order, updateId, true, null, false);
        }

        /// <summary>
        /// Wraps the transaction-taking ImportSpotlessAsync overload in its own pair of
        /// transactions. The int comes from that call and is returned only after both commits.
        /// </summary>
        internal static async Task<int> ImportSpotlessAsync(SqlConnection connection,
                                                            SqlConnection connectionStatus,
                                                            SMSOrder order,
                                                            string host,
                                                            string adminName,
                                                            string adminPass)
        {
            using (SqlTransaction tran = connection.BeginTransaction())
            {
                using (SqlTransaction tranStatus = connectionStatus.BeginTransaction())
                {
                    try
                    {
                        int ret = await ImportSpotlessAsync(connection, tran, connectionStatus, tranStatus, order, host, adminName, adminPass);
                        tranStatus.Commit();
                        tran.Commit();
                        return ret;
                    }
                    catch
                    {
                        tranStatus.Rollback();
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }

        /// <summary>
        /// Same as the overload above, except createReceivingOrder is forwarded to the inner call.
        /// </summary>
        internal static async Task<int> ImportSpotlessAsync(SqlConnection connection,
                                                            SqlConnection connectionStatus,
                                                            SMSOrder order,
                                                            string host,
                                                            string adminName,
                                                            string adminPass,
                                                            bool createReceivingOrder)
        {
            using (SqlTransaction tran = connection.BeginTransaction())
            {
                using (SqlTransaction tranStatus = connectionStatus.BeginTransaction())
                {
                    try
                    {
                        int ret = await ImportSpotlessAsync(connection, tran, connectionStatus, tranStatus, order, host, adminName, adminPass, createReceivingOrder);
                        tranStatus.Commit();
                        tran.Commit();
                        return ret;
                    }
                    catch
                    {
                        tranStatus.Rollback();
                        tran.Rollback();
                        throw;
                    }
                }
            }
        }

        #endregion
    }
}
