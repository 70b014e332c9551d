/*
 * Reads order-detail rows from the database and turns them into DbSmsOrdersDetails objects, each
 * built by the constructor that takes the open reader. GetByOrderIDListAsync builds a select
 * through CreateSelect, filtered by order ID and sorted by product ID, and binds the ID as a typed
 * parameter. It then reads every matching row through LoadFromCommandListAsync and fills each
 * line's Product with a separate lookup. LoadFromCommandAsync is the single-row counterpart.
 */
using Valtatia.PcsServicePlugins.BusinessCentralIntegration;
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Returns DbSmsOrdersDetails from database in OrderDetails db table
    /// </summary>
    public partial class DbSmsOrdersDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns null when the command yields no rows; when several rows come back, only the
        /// first is read and the rest are ignored.
        /// </summary>
        private static async Task<DbSmsOrdersDetails> LoadFromCommandAsync(SqlCommand Command)
        {
            DbSmsOrdersDetails returnValue;
            checked
            {
                DbSmsOrdersDetails dbSmsOrdersDetails = null;
                using (SqlDataReader Reader = await Command.ExecuteReaderAsync())
                {
                    try
                    {
                        if (await Reader.ReadAsync())
                        {
                            dbSmsOrdersDetails = new DbSmsOrdersDetails(Reader);
                        }
                    }
                    finally
                    {
                        // Closing in finally releases the reader even if building an object
                        // throws, so the connection can take another command afterwards.
                        Reader.Close();
                    }
                }

                returnValue = dbSmsOrdersDetails;
            }
            return returnValue;
        }

        /// <summary>
        /// Returns an empty list, never null, when no rows match; items keep the order in which the
        /// query returns the rows.
        /// </summary>
        private static async Task<List<DbSmsOrdersDetails>> LoadFromCommandListAsync(SqlCommand Command)
        {
            checked
            {
                List<DbSmsOrdersDetails> list = new List<DbSmsOrdersDetails>();
                using (SqlDataReader sqlDataReader = await Command.ExecuteReaderAsync())
                {
                    try
                    {
                        while (await sqlDataReader.ReadAsync())
                        {
                            list.Add(new DbSmsOrdersDetails(sqlDataReader));
                        }
                    }
                    finally
                    {
                        sqlDataReader.Close();
                    }
                }

                return list;
            }
        }

        /// <summary>
        /// Returns List of DbSmsOrdersDetails objects with specified order id
        /// </summary>
        public static async Task<List<DbSmsOrdersDetails>> GetByOrderIDListAsync(int OrderID, SqlConnection connection = null, SqlTransaction transaction = null)
        {
            checked
            {
                // The filter names the parameter @OrderID, so the name bound below must match it
                // exactly.
                string[] array = new string[1]
                {
                    "OrderID = @OrderID"
                };
                string[] orderBy = new string[1]
                {
                    "ProductID"
                };
                // The command stays alive until the block ends, which is after all product lookups
                // below have finished.
                using (SqlCommand command = DbSmsOrdersDetails.CreateSelect(array, null, orderBy, connection, transaction))
                {
                    // The order ID is sent as an Int parameter instead of being written into the
                    // SQL text.
                    command.Parameters.Add("@OrderID", SqlDbType.Int).Value = OrderID;
                    List<DbSmsOrdersDetails> result = await DbSmsOrdersDetails.LoadFromCommandListAsync(command);
                    List<DbSmsOrdersDetails> list = result;
                    foreach (DbSmsOrdersDetails dbSmsOrdersDetails in list)
                    {
                        DbSmsOrdersDetails dbSmsOrdersDetails2 = dbSmsOrdersDetails;
                        // Each line's product is loaded by its own query, one per line, after the
                        // reader is closed, so the connection is free again. The transaction is
                        // passed on here together with the connection.
                        dbSmsOrdersDetails2.Product = await DbSmsProduct.LoadByIDAsync(dbSmsOrdersDetails.ProductID, connection, transaction);
                    }

                    // For an order with three lines this makes four queries in all: one for the
                    // lines and one product lookup per line.
                    return list;
                }
            }
        }
    }
}
