/*
 * Forwards an SMS order to the class's shared internal import routine, passing the main connection
 * and transaction, a second connection and transaction pair, and fixed option arguments.
 */
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.SMSOrders.Data;

namespace Valtatia.SMSOrders
{
    public partial class SMSImport
    {
        #region public methods

        /// <summary>
        /// Runs inside the caller's transactions, with updateId false, and returns the import
        /// result.
        /// </summary>
        public static async Task<ImportResult> UpdateAsync(SqlConnection connection,
                                                           SqlTransaction tran,
                                                           SqlConnection connectionStatus,
                                                           SqlTransaction tranStatus,
                                                           SMSOrder order)
        {
            // Because the trailing arguments are fixed, every caller gets the same internal
            // behaviour, and the internal routine's result is returned unchanged.
            return await UpdateInternalAsync(connection, tran, connectionStatus, tranStatus, order, false, true, null, false);
        }

        #endregion
    }
}
