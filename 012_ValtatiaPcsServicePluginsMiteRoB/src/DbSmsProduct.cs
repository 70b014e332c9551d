/*
 * Loads DbSmsProduct records from SQL Server. Each helper executes a command and builds one object
 * per row through the constructor that takes a reader. The single-row loader returns the first row
 * or null, and the list loader returns every row. GetActiveProductsAsync builds a filtered select
 * and passes it to the list loader.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Diagnostics.CodeAnalysis;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.PcsServicePlugins.MiteRo.BusinessCentral
{
    public partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged
    {
        private static async Task<DbSmsProduct> LoadFromCommandAsync(SqlCommand cmd)
        {
            DbSmsProduct options = default;
            using (var reader = await cmd.ExecuteReaderAsync())
            {
                try
                {
                    // Only the first row is read. Any later rows are ignored, and when there are
                    // no rows the result stays null.
                    if (await reader.ReadAsync())
                        options = new DbSmsProduct(reader);
                }
                finally
                {
                    reader.Close();
                }
            }

            return options;
        }

        private static async Task<List<DbSmsProduct>> LoadFromCommandListAsync(SqlCommand cmd)
        {
            var options = new List<DbSmsProduct>();
            using (var reader = await cmd.ExecuteReaderAsync())
            {
                try
                {
                    // No rows give an empty list, never null.
                    while (await reader.ReadAsync())
                        options.Add(new DbSmsProduct(reader));
                }
                finally
                {
                    reader.Close();
                }
            }

            return options;
        }

        /// <summary>
        /// The parameter is bound directly to the flag, so by default only rows with ProductInactive
        /// = 0 are returned. Passing true does not widen the filter to all rows; it returns only
        /// inactive ones.
        /// </summary>
        public static async Task<List<DbSmsProduct>> GetActiveProductsAsync(SqlConnection cn, SqlTransaction tr = null, bool blnIncludeInactive = false)
        {
            // The await stays inside the using, so the command is disposed only after all rows are
            // read.
            using (var cmd = CreateSelect(new[] { "[ProductInactive] = @ProductInactive" }, new[] { CreateParam("@ProductInactive", SqlDbType.Bit, blnIncludeInactive) }, null, cn, tr))
            {
                return await LoadFromCommandListAsync(cmd);
            }
        }
    }
}
