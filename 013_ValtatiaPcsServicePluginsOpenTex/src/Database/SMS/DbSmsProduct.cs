using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    /// <summary>
    /// The SMS [Product] columns an EDI order line needs, found by the product's EAN (the GTIN of the line).
    /// </summary>
    public class DbSmsProduct
    {
        public string ProductPLUCode { get; private set; }

        public bool? ProductTax { get; private set; }

        /// <summary>
        /// All products with a barcode, keyed by it; the first row wins where a barcode repeats.
        /// </summary>
        public static async Task<Dictionary<long, DbSmsProduct>> GetByEanAsync(SqlConnection sqlConnection, SqlTransaction transaction = null)
        {
            var products = new Dictionary<long, DbSmsProduct>();
            using var cmd = new SqlCommand("SELECT [ProductEANBarcode], [ProductPLUCode], [ProductTax] FROM [Product] WHERE [ProductEANBarcode] IS NOT NULL", sqlConnection, transaction) { CommandTimeout = DbSmsOrders.SQLTIMEOUT };
            using var reader = await cmd.ExecuteReaderAsync();
            while (await reader.ReadAsync())
            {
                var ean = (long)reader[0];
                if (!products.ContainsKey(ean))
                    products.Add(ean, new DbSmsProduct { ProductPLUCode = reader[1] as string, ProductTax = reader.IsDBNull(2) ? null : (bool)reader[2] });
            }
            return products;
        }
    }
}
