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
        /// <summary>
        /// Saves only rows flagged new or dirty; clean rows are never sent, so an all-clean list
        /// still runs a merge over an empty source.
        /// </summary>
        public static async Task<Changes> BulkMergeAsync(List<DbSmsProduct> products, SqlConnection connection, SqlTransaction transaction)
        {
            var dirtyProducts = new LinkedList<DbSmsProduct>();
            foreach (var product in products)
            {
                if (product.m_blnIsNew || product.m_blnIsDirty)
                    dirtyProducts.AddLast(product);
            }
            return await BulkMergeAsync(dirtyProducts.ToArray(), true, true, false, connection, transaction);
        }

        /// <summary>
        /// Sends every row, changed or not, and lets the merge delete table rows missing from this
        /// set, so passing a partial list removes the rest.
        /// </summary>
        public static async Task<Changes> BulkMergeWithDeleteAsync(List<DbSmsProduct> products, SqlConnection connection, SqlTransaction transaction)
        {
            return await BulkMergeAsync(products.ToArray(), true, true, true, connection, transaction);
        }

        public static async Task<int> BulkDeleteAsync(List<DbSmsProduct> products, SqlConnection connection, SqlTransaction transaction)
        {
            return await BulkDeleteAsync(products.ToArray(), connection, transaction);
        }

        static async Task UploadMergeRecordsToTempAsync(DbSmsProduct[] products, SqlConnection connection, SqlTransaction transaction)
        {
            using (var bulkTable = CreateBulkMergeTable())
            {
                foreach (var product in products)
                {
                    var dr = bulkTable.NewRow();
                    product.SetRowMerge(dr);
                    bulkTable.Rows.Add(dr);
                }

                using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction))
                {
                    // Column mappings by name let the temp table's column order differ from the
                    // DataTable's.
                    bulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn dataColumn in bulkTable.Columns)
                        bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));

                    await bulkCopy.WriteToServerAsync(bulkTable);
                }
            }
        }

        static async Task<Changes> ProcessMergeAsync(DbSmsProduct[] products, SqlCommand merge, SqlConnection connection, SqlTransaction transaction)
        {
            var inserted = 0;
            var updated = 0;
            var deleted = 0;

            using (var reader = await merge.ExecuteReaderAsync())
            {
                try
                {
                    while (await reader.ReadAsync())
                    {
                        // Column 2 holds the row's index into the products array, so the new key
                        // goes back to the object that produced it; it is null for rows with no
                        // source, such as deletions.
                        if (!reader.IsDBNull(2))
                            products[Convert.ToInt32(reader[2])].ProductID = Convert.ToInt32(reader[0]);

                        // Column 1 is the merge action text, compared case-insensitively; any
                        // other value is not counted.
                        var action = Convert.ToString(reader[1]).ToLower();
                        if ("insert" == action)
                            ++inserted;
                        else if ("update" == action)
                            ++updated;
                        else if ("delete" == action)
                            ++deleted;
                    }
                }
                finally
                {
                    reader.Close();
                }
            }

            return new Changes(inserted, updated, deleted);
        }

        static async Task<Changes> BulkMergeAsync(DbSmsProduct[] products, Boolean actual, Boolean canInsert, Boolean canDelete, SqlConnection connection, SqlTransaction transaction)
        {
            Exception gaException = null;
            Changes result = default(Changes);

            // Created before the try, so a failure here never reaches the drop below.
            await CreateMergeSourceTempTableAsync(connection, transaction);

            try
            {
                await UploadMergeRecordsToTempAsync(products, connection, transaction);

                using (var merge = CreateBulkMerge(actual, canInsert, canDelete, null, connection, transaction))
                {
                    result = await ProcessMergeAsync(products, merge, connection, transaction);
                }
            }
            catch (Exception ex)
            {
                gaException = ex;
            }
            finally
            {
                // Inside a transaction the temp table is dropped only on success; after a failure
                // the transaction is typically unusable, so issuing a DROP there would raise a
                // second error masking the first. Without a transaction it is always dropped so
                // the connection can create #Source again.
                if (null == gaException || null == transaction)
                    DropSourceTempTable(connection, transaction);
            }
            // Rethrowing after the finally block lets the drop run first; the original stack trace
            // is replaced by this line.
            if (null != gaException)
                throw gaException;

            // Flags are cleared only after the merge succeeded, so a failed save leaves them set
            // for a retry.
            foreach (var product in products)
            {
                product.m_blnIsNew = false;
                product.m_blnIsDirty = false;
            }

            return result;
        }

        static async Task<Int32> BulkDeleteAsync(DbSmsProduct[] products, SqlConnection connection, SqlTransaction transaction)
        {
            Exception gaException = null;
            Int32 deleted = 0;

            await CreateDeleteSourceTempTableAsync(connection, transaction);

            try
            {
                using (var bulkTable = CreateBulkDeleteTable())
                {
                    foreach (var product in products)
                    {
                        var dr = bulkTable.NewRow();
                        product.SetRowDelete(dr);
                        bulkTable.Rows.Add(dr);
                    }

                    using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction))
                    {
                        bulkCopy.DestinationTableName = "#Source";
                        foreach (DataColumn dataColumn in bulkTable.Columns)
                            bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dataColumn.ColumnName, dataColumn.ColumnName));

                        await bulkCopy.WriteToServerAsync(bulkTable);
                    }
                }

                using (var delete = CreateBulkDelete(connection, transaction))
                    deleted = await delete.ExecuteNonQueryAsync();
            }
            catch(Exception ex)
            {
                gaException = ex;
            }
            finally
            {
                // Same drop rule as the merge: kept after a failure inside a transaction.
                if (null == gaException || null == transaction)
                    DropSourceTempTable(connection, transaction);
            }
            if (null != gaException)
                throw gaException;

            return deleted;
        }
    }
}
