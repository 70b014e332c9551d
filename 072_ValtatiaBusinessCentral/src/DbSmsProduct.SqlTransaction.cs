/*
 * Moves DbSmsProduct rows through a SQL Server temp table named #Source, which lives only in the
 * session that created it. The delete path creates a one-column #Source, bulk copies product IDs
 * into it, runs the command from CreateBulkDelete and drops the table. The merge path expects the
 * caller to have created the wide #Source first. It bulk copies merge rows into that table, and
 * GetRecordAffectedAsync then reads back the command's per-row results. Every step takes the same
 * connection and optional transaction. Creates and drops must be paired, because creating #Source
 * again in a session where it still exists fails.
 */
using Microsoft.VisualBasic.CompilerServices;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Returns the row count reported by the CreateBulkDelete command. Any error is caught and
        /// held until the finally block has done its cleanup, then thrown again.
        /// </summary>
        public static async Task<int> CreateBulkDeleteSourceTempTableAsync(DbSmsProduct[] bcProducts, SqlConnection connection, SqlTransaction? transaction)
        {
            Exception? exception = null;
            var result = 0;
            // This sits outside the try, so if creating #Source fails, no drop is attempted.
            await CreateDeleteSourceTempTableAsync(connection, transaction);
            try
            {
                using (var table = CreateBulkDeleteTable())
                {
                    foreach (var bcProduct in bcProducts)
                    {
                        var row = table.NewRow();
                        bcProduct.SetRowDelete(row);
                        table.Rows.Add(row);
                    }
                    using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction))
                    {
                        bulkCopy.DestinationTableName = "#Source";
                        // Columns are mapped by name, so every column of the delete DataTable
                        // needs a matching column in #Source, which holds only ProductID. An
                        // unmatched name makes WriteToServerAsync fail.
                        foreach (DataColumn column in table.Columns)
                            bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                        await bulkCopy.WriteToServerAsync(table);
                    }
                }
                using (var command = CreateBulkDelete(connection, transaction))
                {
                    result = await command.ExecuteNonQueryAsync();
                }
            }
            catch (Exception ex)
            {
                exception = ex;
            }
            finally
            {
                // #Source is dropped after success, or after a failure when no transaction was
                // given. A failure inside a transaction leaves the table in place.
                if (exception == null || transaction == null)
                    DropSourceTempTable(connection, transaction);
            }
            if (exception != null)
                throw exception;
            return result;
        }

        /// <summary>
        /// Each result row is read as (ID, action, index). A non-null index picks the array element
        /// that receives the ID, and the action text is counted. For example, the row (57,
        /// "INSERT", 3) sets bcProducts[3].ProductID to 57 and raises the insert count from 0 to 1.
        /// </summary>
        public static async Task<Changes> GetRecordAffectedAsync(DbSmsProduct[] bcProducts, SqlCommand command, SqlConnection connection, SqlTransaction? transaction)
        {
            var insert = 0;
            var update = 0;
            var delete = 0;
            using (var reader = await command.ExecuteReaderAsync())
            {
                try
                {
                    while (await reader.ReadAsync())
                    {
                        // A null index means the row changes no product; only its action is
                        // counted.
                        if (!reader.IsDBNull(2))
                            bcProducts[Conversions.ToInteger(reader[2])].ProductID = Conversions.ToInteger(reader[0]);
                        // The match ignores case, and any action other than insert, update or
                        // delete is skipped without being counted.
                        switch (Conversions.ToString(reader[1]).ToLower())
                        {
                            case "insert":
                                {
                                    insert = insert + 1;
                                    break;
                                }
                            case "update":
                                {
                                    update = update + 1;
                                    break;
                                }
                            case "delete":
                                {
                                    delete = delete + 1;
                                    break;
                                }
                        }
                    }
                }
                finally
                {
                    reader.Close();
                }
            }
            return new Changes(insert, update, delete);
        }

        /// <summary>
        /// Only fills #Source. The table must already exist on this connection, normally from
        /// CreateSourceTempTableAsync, and this method neither creates nor drops it.
        /// </summary>
        public static async Task SqlBulkCopyMergeTableAsync(DbSmsProduct[] bcProducts, SqlConnection connection, SqlTransaction? transaction)
        {
            using (var table = DbSmsProduct.CreateBulkMergeTable())
            {
                foreach (var bcProduct in bcProducts)
                {
                    var row = table.NewRow();
                    bcProduct.SetRowMerge(row);
                    table.Rows.Add(row);
                }
                using (var bulkCopy = new SqlBulkCopy(connection, SqlBulkCopyOptions.Default, transaction))
                {
                    bulkCopy.DestinationTableName = "#Source";
                    // The mapping is by name, as in the delete path. Because
                    // SqlBulkCopyOptions.Default does not keep identity values, the server numbers
                    // __RecordIndex__ itself.
                    foreach (DataColumn column in table.Columns)
                        bulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                    await bulkCopy.WriteToServerAsync(table);
                }
            }
        }

        public static async Task CreateSourceTempTableAsync(SqlConnection connection, SqlTransaction? transaction)
        {
            // __RecordIndex__ counts from 0 in steps of 1 as rows are inserted, so its values can
            // line up with positions in bcProducts. __MODIFIED__ is NOT NULL with no default, so
            // each merge row must supply it or the bulk copy fails.
            var sql = "CREATE TABLE [#Source] ([ProductID] INT, [ProductPLUCode] VARCHAR(MAX), [ProductTypeID] INT, [ProductDescription] VARCHAR(MAX), [ProductPackagingID] INT, "
                    + "[ProductPrice] SMALLMONEY, [PriceLvl1] SMALLMONEY, [PriceLvl2] SMALLMONEY, [PriceLvl3] SMALLMONEY, [PriceLvl4] SMALLMONEY, [PriceLvl5] SMALLMONEY, "
                    + "[PriceLvl6] SMALLMONEY, [PriceLvl7] SMALLMONEY, [PriceLvl8] SMALLMONEY, [PriceLvl9] SMALLMONEY, [PriceLvl10] SMALLMONEY, [PriceLvl11] SMALLMONEY, "
                    + "[PriceLvl12] SMALLMONEY, [PriceLvl13] SMALLMONEY, [PriceLvl14] SMALLMONEY, [PriceLvl15] SMALLMONEY, [PriceLvl16] SMALLMONEY, [PriceLvl17] SMALLMONEY, "
                    + "[PriceLvl18] SMALLMONEY, [PriceLvl19] SMALLMONEY, [PriceLvl20] SMALLMONEY, [ProductInactive] BIT, [ProductWeightBased] BIT, [ProductEANBarcode] BIGINT, "
                    + "[CyhperType] VARCHAR(MAX), [CompanyTypeID] SMALLINT, [ProductAccountingCode] VARCHAR(MAX), [ProductTax] BIT, [ProductLocationID] INT, [ProductWeight] SMALLMONEY, "
                    + "[ProductTypeOrder] VARCHAR(MAX), [SpecieCode] SMALLINT, [ProductAreaID] INT, [ProductGroupID] INT, [ProductCost] SMALLMONEY, [ProductOrderWarn] BIT, "
                    + "[ProductCustomText1] VARCHAR(MAX), [ProductCustomText2] VARCHAR(MAX), [ProductCustomerCode] VARCHAR(MAX), [ProductIsSynch] BIT, [PackSizeID] INT, [ProductLastSyncBL] DATETIME, "
                    + "[ProductLastSyncBN] DATETIME, [ProductLastSyncFS] DATETIME, [ProductBrandName] VARCHAR(MAX), [UnitOfMeasureID] INT, [ProductCurrentQTY] SMALLMONEY, [ProductCurrentWeight] SMALLMONEY, "
                    + "[PriceLvl21] SMALLMONEY, [PriceLvl22] SMALLMONEY, [PriceLvl23] SMALLMONEY, [PriceLvl24] SMALLMONEY, [PriceLvl25] SMALLMONEY, [PriceLvl26] SMALLMONEY, "
                    + "[PriceLvl27] SMALLMONEY, [PriceLvl28] SMALLMONEY, [PriceLvl29] SMALLMONEY, [PriceLvl30] SMALLMONEY, [ProductCustomText3] VARCHAR(MAX), [ProductCustomText4] VARCHAR(MAX), "
                    + "[ProductCustomText5] VARCHAR(MAX), [ProductReplacementCode1] VARCHAR(MAX), [ProductReplacementCode2] VARCHAR(MAX), [ProductMinPrice] DECIMAL(29,9), [ProductGLCode] NVARCHAR(MAX), "
                    + "[ProductCategoryID] UNIQUEIDENTIFIER, [ProductFeightCost] DECIMAL(29,9), [ProductExcludeOrderSearch] BIT, [ProductAveWeight] SMALLMONEY, [IsEnableCarton] BIT, [ProductMarkProduction] BIT, "
                    + "[ProductOnCost] SMALLMONEY, [ProductOnHold] BIT, [ProductMaxPrice] SMALLMONEY, [IntegrationSystemProductID] VARCHAR(MAX), [ProductWebDescription] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), "
                    + "[__MODIFIED__] BIT NOT NULL)";
            using (var command = new SqlCommand(sql, connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                await command.ExecuteNonQueryAsync();
            }
        }

        public static async Task CreateDeleteSourceTempTableAsync(SqlConnection connection, SqlTransaction? transaction)
        {
            // Holds only ProductID, matching what the delete DataTable maps. It uses the same
            // #Source name as the merge table, so only one of the two can exist at a time.
            var sql = "CREATE TABLE [#Source] ([ProductID] INT)";
            using (var command = new SqlCommand(sql, connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                await command.ExecuteNonQueryAsync();
            }
        }

        public static async Task DropSourceTempTableAsync(SqlConnection connection, SqlTransaction? transaction)
        {
            // Fails if #Source does not exist in this session, for example after an earlier drop.
            var sql = "DROP TABLE [#Source]";
            using (var command = new SqlCommand(sql, connection, transaction))
            {
                command.CommandTimeout = SQLTIMEOUT;
                await command.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Returns the first column of the first row, or null when the command returns no rows.
        /// </summary>
        public static async Task<object> GetRecordAffectedsAsync(SqlCommand command)
        {
            return await command.ExecuteScalarAsync();
        }
    }
}
