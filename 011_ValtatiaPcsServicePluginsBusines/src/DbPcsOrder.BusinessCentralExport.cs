/*
 * Loads completed orders whose export flag is not set, sorted by order date, and attaches each
 * order's lines and supplier, all on the caller's connection and transaction. Two helpers create
 * and drop a session temp table of order IDs.
 */
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbPcsOrder : System.ComponentModel.INotifyPropertyChanged
    {
        private static async Task CreateSourceTableAsync(SqlConnection connection, SqlTransaction transaction)
        {
            // The # prefix makes a session-local temp table, so creating it again on the same
            // connection fails until DropSourceTableAsync runs.
            const string TEMP = "CREATE TABLE [#Source] ([OrderID] UNIQUEIDENTIFIER)";
            using (SqlCommand c1 = new SqlCommand(TEMP, connection, transaction))
            {
                c1.CommandTimeout = SQLTIMEOUT;
                await c1.ExecuteNonQueryAsync();
            }
        }

        private static async Task DropSourceTableAsync(SqlConnection connection, SqlTransaction transaction)
        {
            // This fails if the table does not exist, so run it only after CreateSourceTableAsync
            // on the same connection.
            const string DROP_TBL = "DROP TABLE [#Source]";
            using (SqlCommand c4 = new SqlCommand(DROP_TBL, connection, transaction))
            {
                c4.CommandTimeout = SQLTIMEOUT;
                await c4.ExecuteNonQueryAsync();
            }
        }

        #region " ExecuteScale "

        internal static async Task<object> ExecuteScalarAsync(SqlCommand command)
        {
            return await command.ExecuteScalarAsync();
        }

        #endregion

        public static async Task<List<DbPcsOrder>> LoadForBCExportTxnAsync(SqlConnection connection,
            SqlTransaction transaction)
        {
            string[] order = new string[] { "OrderDate" };
            // A NULL OrderExportedBC counts as not yet exported.
            string[] wheres = new string[] { "OrderIsCompleted = 1 AND (OrderExportedBC IS NULL OR OrderExportedBC = 0)" };
            using (SqlCommand cmd = CreateSelect(wheres, null, order, connection, transaction))
            {
                List<DbPcsOrder> ret = await LoadFromCommandListAsync(cmd);
                // Each order costs two more queries in the same transaction, so 10 orders mean 20
                // extra round trips.
                foreach (DbPcsOrder item in ret)
                {
                    item.OrderLines = await DbPcsOrderDetail.LoadByOrderIDAsync(item.OrderID, connection, transaction);
                    item.Supplier = await DbPcsSupplier.LoadByIDAsync(item.SupplierCode, connection, transaction);
                }
                return ret;
            }
        }
    }
}
