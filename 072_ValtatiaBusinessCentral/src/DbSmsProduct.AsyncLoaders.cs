/*
 * Async loaders that build DbSmsProduct objects from SQL rows, passing each reader row to the
 * reader-based constructor. A keyed lookup by PLU code is built from the full product list.
 */
using System;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

using Microsoft.VisualBasic;

namespace Valtatia.BusinessCentral;
public partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged
{
        /// <summary>
        /// Only the first row is read; if the command returns no rows the result is null.
        /// </summary>
        public static async Task<DbSmsProduct> LoadByProductPluCodeAsync(SqlCommand cmd)
    {
        DbSmsProduct? function = null;
        using (var reader = await cmd.ExecuteReaderAsync())
        {
            if (await reader.ReadAsync())
                function = new DbSmsProduct(reader);
        }

        return function;
    }

    public static async Task<List<DbSmsProduct>> LoadAllAsync(SqlCommand cmd)
    {
        var lstReturn = new List<DbSmsProduct>();
        using (var reader = await cmd.ExecuteReaderAsync())
        {
            while (await reader.ReadAsync())
                lstReturn.Add(new DbSmsProduct(reader));
        }

        return lstReturn;
    }

        /// <summary>
        /// Keyed by ProductPLUCode; ToDictionary throws ArgumentException if two products share a
        /// code.
        /// </summary>
        public static async Task<Dictionary<string, DbSmsProduct>> FetchAllAsDictionary(SqlConnection cnn, SqlTransaction? trx)
    {
        var lstProducts = await LoadAllAsync(cnn, trx);
        return lstProducts.ToDictionary(x => x.ProductPLUCode);
    }
}
