/*
 * Adapts lists of products to the array-based bulk merge and delete overloads, running on the
 * caller's connection and transaction. The plain merge sends only new or changed products, while
 * the delete variant sends every product and sets the fourth flag to true.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsProduct
    {
        public static async Task<Changes> BulkMergeAsync(List<DbSmsProduct> products, SqlConnection connection, SqlTransaction transaction)
        {
            var dirtyProducts = new LinkedList<DbSmsProduct>();
            foreach (var product in products)
            {
                // Products that are neither new nor dirty are skipped, so an all-clean list
                // reaches the merge as an empty array.
                if (product.m_blnIsNew || product.m_blnIsDirty)
                    dirtyProducts.AddLast(product);
            }
            return await BulkMergeAsync(dirtyProducts.ToArray(), true, true, false, connection, transaction);
        }

        public static async Task<Changes> BulkMergeWithDeleteAsync(List<DbSmsProduct> products, SqlConnection connection, SqlTransaction transaction)
        {
            // Nothing is filtered here, so unchanged products are passed too.
            return await BulkMergeAsync(products.ToArray(), true, true, true, connection, transaction);
        }

        public static async Task<int> BulkDeleteAsync(List<DbSmsProduct> products, SqlConnection connection, SqlTransaction transaction)
        {
            return await BulkDeleteAsync(products.ToArray(), connection, transaction);
        }
    }
}
