/*
 * Moves OrdersDetails records between objects and SQL Server. It builds text commands that count,
 * select and insert rows of [OrdersDetails], and turns query results into DbSmsOrdersDetails
 * objects. It also stages records in a session temp table named #Source for bulk merge or delete
 * work. Staging runs in order on one connection and transaction: create #Source (the wide merge
 * layout or the two-column delete layout), bulk copy rows into it, and later drop it. The
 * DataTable from CreateBulkMergeTable and the #Source schema must agree column by column by name.
 * Methods that execute against the server come in synchronous and async pairs that differ only in
 * awaiting the ADO.NET calls.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Data.Common;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.Threading.Tasks;
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrdersDetails : INotifyPropertyChanged
    {
        /// <summary>
        /// Bulk loads the given records into #Source, so CreateMergeSourceTempTable must already
        /// have run on this same connection and transaction. An empty array produces an empty
        /// table, and the copy sends no rows. The table is built entirely in memory before anything
        /// is sent, so memory use grows with the array length.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(DbSmsOrdersDetails[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataRow row;
            using (DataTable tbl = DbSmsOrdersDetails.CreateBulkMergeTable())
            {
                // Each record fills its own row through SetRowMerge, so the row's contents depend
                // on that method setting columns that exist in CreateBulkMergeTable.
                foreach (DbSmsOrdersDetails rec in atRecords)
                {
                    row = tbl.NewRow();
                    rec.SetRowMerge(row);
                    tbl.Rows.Add(row);
                }

                // The bulk copy must enlist in the same transaction as the CREATE TABLE command.
                // It must also use the same connection, because a local temp table is only visible
                // to the session that created it.
                using (SqlBulkCopy sbc = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    // Because the destination is the local temp table, a different connection
                    // would fail to find #Source at all.
                    sbc.DestinationTableName = "#Source";
                    // Columns are mapped by name rather than by position because #Source has an
                    // extra __RecordIndex__ identity column that the DataTable lacks. Positional
                    // mapping would shift later columns into the wrong targets. Every DataTable
                    // column, including the one named by BULK_MERGE_MODIFIED_FLAG_FIELD, must
                    // exist in #Source, or the write fails.
                    foreach (DataColumn col in tbl.Columns)
                        sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(col.ColumnName, col.ColumnName));
                    // Without the KeepIdentity option, the server assigns __RecordIndex__ itself,
                    // starting at 0 and adding 1 per inserted row. Values that do not fit a target
                    // type fail the whole copy, for example an ItemUnitPrice outside SMALLMONEY's
                    // range of about plus or minus 214,748, or a DateTime before DATETIME's year
                    // 1753.
                    sbc.WriteToServer(tbl);
                }
            }
        }

        /// <summary>
        /// Same staging as UploadMergeRecordsToTemp; only the final network write is awaited.
        /// Building the DataTable still runs synchronously on the calling thread.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(DbSmsOrdersDetails[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            DataRow row;
            using (DataTable tbl = DbSmsOrdersDetails.CreateBulkMergeTable())
            {
                foreach (DbSmsOrdersDetails rec in atRecords)
                {
                    row = tbl.NewRow();
                    rec.SetRowMerge(row);
                    tbl.Rows.Add(row);
                }

                using (SqlBulkCopy sbc = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    sbc.DestinationTableName = "#Source";
                    foreach (DataColumn col in tbl.Columns)
                        sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(col.ColumnName, col.ColumnName));
                    // Any row with a value that cannot convert to its #Source column type makes
                    // this task fault, and the caller's transaction decides what happens to rows
                    // already sent.
                    await sbc.WriteToServerAsync(tbl);
                }
            }
        }

        /// <summary>
        /// Creates the wide staging table used for merges on the caller's connection and
        /// transaction. It must run before UploadMergeRecordsToTemp. Calling it twice without
        /// DropSourceTempTable in between fails, because #Source already exists in the session.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The data columns mirror CreateBulkMergeTable by name. __RecordIndex__ numbers rows
            // from 0 as they arrive, so the first uploaded row gets 0, the second 1, and so on.
            // __MODIFIED__ is NOT NULL, so every uploaded row needs a value in the modified-flag
            // column.
            string strSQL = @"
CREATE TABLE [#Source] 
(
[OrderID] INT,
[ProductID] INT,
[OrderItemType] VARCHAR(MAX),
[ItemUnitPrice] SMALLMONEY,
[ItemQuantity] DECIMAL(29, 9),
[OrderItemWeight] DECIMAL(29, 9),
[OrderItemQuantity] DECIMAL(29, 9),
[ProductPick] BIT,
[PriceChangeReason] VARCHAR(MAX),
[OrderItemWeightBased] BIT,
[InPickingList] BIT,
[OrderItemNote] NVARCHAR(MAX),
[OrderDetailsID] INT,
[OrderItemPickInfo] VARCHAR(MAX),
[OrderItemCost] DECIMAL(29, 9),
[OrderItemStatusCode] VARCHAR(MAX),
[OrderItemReady] BIT,
[OrderItemIsProduced] BIT,
[OrdersDetailMinBBD] DATETIME,
[OrdersDetailMaxBBD] DATETIME,
[OrdersDetailBatchNo] NVARCHAR(MAX),
[OrdersDetailLock] BIT,
[OrdersDetailLockDate] DATETIME,
[OrdersDetailLockMachine] NVARCHAR(MAX),
[OrdersDetailLevelUpdated] BIT,
[OrdersDetailCartonCount] INT,
[OrdersDetailCartonPicked] INT,
[OrdersDetailOnlineLineID] BIGINT,
[OrdersDetailLotNo] NVARCHAR(MAX),
[OrdersDetailQtyPicked] DECIMAL(29, 9),
[OrdersDetailWgtPicked] DECIMAL(29, 9),
[OrdersDetailNotePicked] NVARCHAR(MAX),
[OrderDetailMarkProduction] BIT,
[OrderDetailPackageSize] DECIMAL(29, 9),
[ItemQuantityOriginal] DECIMAL(29, 9),
[OrdersDetailEANCode] VARCHAR(MAX),
[OrdersDetailUnitPerLayer] INT,
[OrdersDetailLayerPerPallet] INT,
[OrdersDetailItemRefNo] VARCHAR(MAX),
[OrdersDetailItemVendorRefNo] VARCHAR(MAX),
[OrdersDetailUOM] VARCHAR(MAX),
[OrdersDetailConsumerUnit] VARCHAR(MAX),
[OrderItemPieces] INT,
[OrdersDetailLockBy] VARCHAR(MAX),
[OrdersDetailProductTax] BIT,
[ExternalOrderLineID] VARCHAR(MAX),
[ExternalLineNumber] NVARCHAR(MAX),
[__RecordIndex__] BIGINT IDENTITY(0, 1),
[__MODIFIED__] BIT NOT NULL
)";
            // SQLTIMEOUT bounds how long the server may take for this statement before the command
            // throws.
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async twin of CreateMergeSourceTempTable with the same schema text. Any column change
        /// has to be made in both copies and in CreateBulkMergeTable.
        /// </summary>
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"
CREATE TABLE [#Source] 
(
[OrderID] INT,
[ProductID] INT,
[OrderItemType] VARCHAR(MAX),
[ItemUnitPrice] SMALLMONEY,
[ItemQuantity] DECIMAL(29, 9),
[OrderItemWeight] DECIMAL(29, 9),
[OrderItemQuantity] DECIMAL(29, 9),
[ProductPick] BIT,
[PriceChangeReason] VARCHAR(MAX),
[OrderItemWeightBased] BIT,
[InPickingList] BIT,
[OrderItemNote] NVARCHAR(MAX),
[OrderDetailsID] INT,
[OrderItemPickInfo] VARCHAR(MAX),
[OrderItemCost] DECIMAL(29, 9),
[OrderItemStatusCode] VARCHAR(MAX),
[OrderItemReady] BIT,
[OrderItemIsProduced] BIT,
[OrdersDetailMinBBD] DATETIME,
[OrdersDetailMaxBBD] DATETIME,
[OrdersDetailBatchNo] NVARCHAR(MAX),
[OrdersDetailLock] BIT,
[OrdersDetailLockDate] DATETIME,
[OrdersDetailLockMachine] NVARCHAR(MAX),
[OrdersDetailLevelUpdated] BIT,
[OrdersDetailCartonCount] INT,
[OrdersDetailCartonPicked] INT,
[OrdersDetailOnlineLineID] BIGINT,
[OrdersDetailLotNo] NVARCHAR(MAX),
[OrdersDetailQtyPicked] DECIMAL(29, 9),
[OrdersDetailWgtPicked] DECIMAL(29, 9),
[OrdersDetailNotePicked] NVARCHAR(MAX),
[OrderDetailMarkProduction] BIT,
[OrderDetailPackageSize] DECIMAL(29, 9),
[ItemQuantityOriginal] DECIMAL(29, 9),
[OrdersDetailEANCode] VARCHAR(MAX),
[OrdersDetailUnitPerLayer] INT,
[OrdersDetailLayerPerPallet] INT,
[OrdersDetailItemRefNo] VARCHAR(MAX),
[OrdersDetailItemVendorRefNo] VARCHAR(MAX),
[OrdersDetailUOM] VARCHAR(MAX),
[OrdersDetailConsumerUnit] VARCHAR(MAX),
[OrderItemPieces] INT,
[OrdersDetailLockBy] VARCHAR(MAX),
[OrdersDetailProductTax] BIT,
[ExternalOrderLineID] VARCHAR(MAX),
[ExternalLineNumber] NVARCHAR(MAX),
[__RecordIndex__] BIGINT IDENTITY(0, 1),
[__MODIFIED__] BIT NOT NULL
)";
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Creates #Source in a two-column layout keyed by OrderID and ProductID, which matches
        /// CreateBulkDeleteTable. Because the name is the same as the merge layout, only one of the
        /// two can exist on a connection at a time.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"
CREATE TABLE [#Source] 
(
[OrderID] INT, [ProductID] INT)";
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async twin of CreateDeleteSourceTempTable; it needs the same connection and transaction
        /// as the later steps that fill and read #Source.
        /// </summary>
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"
CREATE TABLE [#Source] 
(
[OrderID] INT, [ProductID] INT)";
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Removes #Source from the session whichever layout created it. It must run before a new
        /// Create call on the same connection, and it throws if #Source does not exist.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"
DROP TABLE [#Source]";
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                sqlCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async twin of DropSourceTempTable; the same rule applies that #Source must exist in this
        /// session.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"
DROP TABLE [#Source]";
            using (SqlCommand sqlCommand = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                sqlCommand.CommandTimeout = SQLTIMEOUT;
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Builds the in-memory shape for merge uploads. Column names must match #Source exactly,
        /// since UploadMergeRecordsToTemp maps by name. The .NET types must convert to the SQL
        /// types, for example Decimal for SMALLMONEY and DECIMAL(29, 9), and Int64 for BIGINT.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            // The last column is the modified flag, whose name comes from
            // BULK_MERGE_MODIFIED_FLAG_FIELD. There is no __RecordIndex__ column because the
            // server generates that value.
            return new DataTable("OrdersDetails") { Columns = { 
                                { "OrderID", typeof(Int32) },
                                { "ProductID", typeof(Int32) },
                                { "OrderItemType", typeof(String) },
                                { "ItemUnitPrice", typeof(Decimal) },
                                { "ItemQuantity", typeof(Decimal) },
                                { "OrderItemWeight", typeof(Decimal) },
                                { "OrderItemQuantity", typeof(Decimal) },
                                { "ProductPick", typeof(Boolean) },
                                { "PriceChangeReason", typeof(String) },
                                { "OrderItemWeightBased", typeof(Boolean) },
                                { "InPickingList", typeof(Boolean) },
                                { "OrderItemNote", typeof(String) },
                                { "OrderDetailsID", typeof(Int32) },
                                { "OrderItemPickInfo", typeof(String) },
                                { "OrderItemCost", typeof(Decimal) },
                                { "OrderItemStatusCode", typeof(String) },
                                { "OrderItemReady", typeof(Boolean) },
                                { "OrderItemIsProduced", typeof(Boolean) },
                                { "OrdersDetailMinBBD", typeof(DateTime) },
                                { "OrdersDetailMaxBBD", typeof(DateTime) },
                                { "OrdersDetailBatchNo", typeof(String) },
                                { "OrdersDetailLock", typeof(Boolean) },
                                { "OrdersDetailLockDate", typeof(DateTime) },
                                { "OrdersDetailLockMachine", typeof(String) },
                                { "OrdersDetailLevelUpdated", typeof(Boolean) },
                                { "OrdersDetailCartonCount", typeof(Int32) },
                                { "OrdersDetailCartonPicked", typeof(Int32) },
                                { "OrdersDetailOnlineLineID", typeof(Int64) },
                                { "OrdersDetailLotNo", typeof(String) },
                                { "OrdersDetailQtyPicked", typeof(Decimal) },
                                { "OrdersDetailWgtPicked", typeof(Decimal) },
                                { "OrdersDetailNotePicked", typeof(String) },
                                { "OrderDetailMarkProduction", typeof(Boolean) },
                                { "OrderDetailPackageSize", typeof(Decimal) },
                                { "ItemQuantityOriginal", typeof(Decimal) },
                                { "OrdersDetailEANCode", typeof(String) },
                                { "OrdersDetailUnitPerLayer", typeof(Int32) },
                                { "OrdersDetailLayerPerPallet", typeof(Int32) },
                                { "OrdersDetailItemRefNo", typeof(String) },
                                { "OrdersDetailItemVendorRefNo", typeof(String) },
                                { "OrdersDetailUOM", typeof(String) },
                                { "OrdersDetailConsumerUnit", typeof(String) },
                                { "OrderItemPieces", typeof(Int32) },
                                { "OrdersDetailLockBy", typeof(String) },
                                { "OrdersDetailProductTax", typeof(Boolean) },
                                { "ExternalOrderLineID", typeof(String) },
                                { "ExternalLineNumber", typeof(String) },
                                { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(Boolean) },
                            } };
        }

        /// <summary>
        /// In-memory shape matching the two-column delete layout of #Source, holding only the
        /// OrderID and ProductID pair.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("OrdersDetails") { Columns = { 
                                { "OrderID", typeof(Int32) },
                                { "ProductID", typeof(Int32) },
                            } };
        }

        /// <summary>
        /// Returns the first column of the first row. A query with no rows gives null, and a SQL
        /// NULL gives DBNull.Value, so callers must handle both before converting.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        /// <summary>
        /// Async twin of LoadFromScalar, with the same null and DBNull outcomes.
        /// </summary>
        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Reads at most one record. If the query returns no rows, the result stays at its default
        /// of null, so callers must check for null. Any rows after the first are ignored.
        /// </summary>
        protected static DbSmsOrdersDetails LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsOrdersDetails functionReturnValue = default;
            using (SqlDataReader rdReader = scCommand.ExecuteReader())
            {
                // The DbSmsOrdersDetails constructor reads from the reader's current row, so it
                // must only be called after a successful Read.
                if (rdReader.Read())
                {
                    functionReturnValue = new DbSmsOrdersDetails(rdReader);
                }

                rdReader.Close();
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Async twin of LoadFromCommand. It returns null when there are no rows and otherwise
        /// builds a record from the first row only.
        /// </summary>
        protected static async Task<DbSmsOrdersDetails> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsOrdersDetails functionReturnValue = default;
            using (SqlDataReader rdReader = await scCommand.ExecuteReaderAsync())
            {
                if (await rdReader.ReadAsync())
                    functionReturnValue = new DbSmsOrdersDetails(rdReader);

                rdReader.Close();
            }

            return functionReturnValue;
        }

        /// <summary>
        /// Reads every row into a new record in result order. An empty result gives an empty list,
        /// never null. The command must not already have an open reader on its connection.
        /// </summary>
        protected static List<DbSmsOrdersDetails> LoadFromCommandList(SqlCommand scCommand)
        {
            var loads = new List<DbSmsOrdersDetails>();
            using (SqlDataReader rdReader = scCommand.ExecuteReader())
            {
                while (rdReader.Read())
                {
                    loads.Add(new DbSmsOrdersDetails(rdReader));
                }

                rdReader.Close();
            }

            return loads;
        }

        /// <summary>
        /// Async twin of LoadFromCommandList; both the reader open and each row fetch are awaited.
        /// </summary>
        protected static async Task<List<DbSmsOrdersDetails>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var loads = new List<DbSmsOrdersDetails>();
            using (SqlDataReader rdReader = await scCommand.ExecuteReaderAsync())
            {
                while (await rdReader.ReadAsync())
                    loads.Add(new DbSmsOrdersDetails(rdReader));

                rdReader.Close();
            }

            return loads;
        }

        /// <summary>
        /// Builds a typed parameter whose value is passed through RuntimeHelpers.GetObjectValue.
        /// The name must include the @ prefix used in the SQL fragments that reference it.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) { Value = RuntimeHelpers.GetObjectValue(objValue) };
        }

        /// <summary>
        /// Builds, but does not run, a row count over [OrdersDetails]. The caller owns the returned
        /// command and must dispose it. The WHERE fragments are pasted into the SQL text as they
        /// are, so values should be supplied through aspParams rather than written into the
        /// fragments.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = @"SELECT COUNT(*)
FROM [OrdersDetails]";
            // Each fragment is wrapped in parentheses and joined with AND. For example, ["OrderID
            // = @id", "ProductID > 0"] becomes WHERE (OrderID = @id) AND (ProductID > 0) across
            // two lines. The parentheses stop an OR inside one fragment from leaking into the
            // others. A null or empty array counts all rows.
            if (astrWhere is object && astrWhere.Length > 0)
                strSQL += @"
WHERE (" + string.Join(@")
AND (", astrWhere) + ")";
            // The command runs inside the caller's transaction, so the count sees that
            // transaction's uncommitted changes.
            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            // A SqlParameter can belong to only one command's parameter collection at a time, so
            // the same parameter objects cannot be reused on a second command while this one holds
            // them.
            if (aspParams is object && aspParams.Length > 0)
                scCommand.Parameters.AddRange(aspParams);
            return scCommand;
        }

        /// <summary>
        /// Convenience overload that passes -1 as the limit, which selects all matching rows.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds a SELECT of all 47 table columns in a fixed order, with optional filter, sort and
        /// row limit. The caller executes the command, typically through LoadFromCommand or
        /// LoadFromCommandList, and must dispose it.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            // Any negative limit means no TOP clause. Zero is kept, and TOP (0) returns no rows. A
            // limit of 5, for example, gives SELECT TOP (5) followed by the column list.
            if (intLimit < 0)
                strSQL = @"SELECT ";
            else
                strSQL = @"SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            strSQL += @"[OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [OrderItemQuantity], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderDetailsID], [OrderItemPickInfo], [OrderItemCost], [OrderItemStatusCode], [OrderItemReady], [OrderItemIsProduced], [OrdersDetailMinBBD], [OrdersDetailMaxBBD], [OrdersDetailBatchNo], [OrdersDetailLock], [OrdersDetailLockDate], [OrdersDetailLockMachine], [OrdersDetailLevelUpdated], [OrdersDetailCartonCount], [OrdersDetailCartonPicked], [OrdersDetailOnlineLineID], [OrdersDetailLotNo], [OrdersDetailQtyPicked], [OrdersDetailWgtPicked], [OrdersDetailNotePicked], [OrderDetailMarkProduction], [OrderDetailPackageSize], [ItemQuantityOriginal], [OrdersDetailEANCode], [OrdersDetailUnitPerLayer], [OrdersDetailLayerPerPallet], [OrdersDetailItemRefNo], [OrdersDetailItemVendorRefNo], [OrdersDetailUOM], [OrdersDetailConsumerUnit], [OrderItemPieces], [OrdersDetailLockBy], [OrdersDetailProductTax], [ExternalOrderLineID], [ExternalLineNumber]
FROM [OrdersDetails]";
            if (astrWhere is object && astrWhere.Length > 0)
                strSQL += @"
WHERE (" + string.Join(@")
AND (", astrWhere) + ")";
            // Sort fragments are joined with commas and inserted as raw text, for example
            // ["OrderID", "ProductID DESC"] gives ORDER BY OrderID, ProductID DESC. Without a
            // sort, SQL Server guarantees no row order, so TOP then picks arbitrary rows.
            if (astrSort is object && astrSort.Length > 0)
                strSQL += @"
ORDER BY " + string.Join(", ", astrSort);
            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            // The parameter names in aspParams must match the placeholders used in the WHERE
            // fragments, or execution fails.
            if (aspParams is object && aspParams.Length > 0)
                scCommand.Parameters.AddRange(aspParams);
            return scCommand;
        }

        /// <summary>
        /// Builds a reusable insert command with typed parameters but no values. The caller must
        /// set every parameter's Value before each execution. Parameters bind by name, so the order
        /// in the VALUES list does not matter.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            strSQL = @"INSERT INTO [OrdersDetails] ([OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [OrderItemQuantity], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderDetailsID], [OrderItemPickInfo], [OrderItemCost], [OrderItemStatusCode], [OrderItemReady], [OrderItemIsProduced], [OrdersDetailMinBBD], [OrdersDetailMaxBBD], [OrdersDetailBatchNo], [OrdersDetailLock], [OrdersDetailLockDate], [OrdersDetailLockMachine], [OrdersDetailLevelUpdated], [OrdersDetailCartonCount], [OrdersDetailCartonPicked], [OrdersDetailOnlineLineID], [OrdersDetailLotNo], [OrdersDetailQtyPicked], [OrdersDetailWgtPicked], [OrdersDetailNotePicked], [OrderDetailMarkProduction], [OrderDetailPackageSize], [ItemQuantityOriginal], [OrdersDetailEANCode], [OrdersDetailUnitPerLayer], [OrdersDetailLayerPerPallet], [OrdersDetailItemRefNo], [OrdersDetailItemVendorRefNo], [OrdersDetailUOM], [OrdersDetailConsumerUnit], [OrderItemPieces], [OrdersDetailLockBy], [OrdersDetailProductTax], [ExternalOrderLineID], [ExternalLineNumber])
VALUES (@OrderID, @ProductID, @OrderItemType, @ItemUnitPrice, @ItemQuantity, @OrderItemWeight, @OrderItemQuantity, @ProductPick, @PriceChangeReason, @OrderItemWeightBased, @InPickingList, @OrderItemNote, @OrderDetailsID, @OrderItemPickInfo, @OrderItemCost, @OrderItemStatusCode, @OrderItemReady, @OrderItemIsProduced, @OrdersDetailMinBBD, @OrdersDetailMaxBBD, @OrdersDetailBatchNo, @OrdersDetailLock, @OrdersDetailLockDate, @OrdersDetailLockMachine, @OrdersDetailLevelUpdated, @OrdersDetailCartonCount, @OrdersDetailCartonPicked, @OrdersDetailOnlineLineID, @OrdersDetailLotNo, @OrdersDetailQtyPicked, @OrdersDetailWgtPicked, @OrdersDetailNotePicked, @OrderDetailMarkProduction, @OrderDetailPackageSize, @ItemQuantityOriginal, @OrdersDetailEANCode, @OrdersDetailUnitPerLayer, @OrdersDetailLayerPerPallet, @OrdersDetailItemRefNo, @OrdersDetailItemVendorRefNo, @OrdersDetailUOM, @OrdersDetailConsumerUnit, @OrderItemPieces, @OrdersDetailLockBy, @OrdersDetailProductTax, @ExternalOrderLineID, @ExternalLineNumber)";
            // String parameters are all sent as NVarChar and decimal ones carry no precision or
            // scale here, so the server converts values to the table's column types at insert
            // time.
            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { 
                                { "@OrderID", SqlDbType.Int },
                                { "@ProductID", SqlDbType.Int },
                                { "@OrderItemType", SqlDbType.NVarChar },
                                { "@ItemUnitPrice", SqlDbType.SmallMoney },
                                { "@ItemQuantity", SqlDbType.Decimal },
                                { "@OrderItemWeight", SqlDbType.Decimal },
                                { "@OrderItemQuantity", SqlDbType.Decimal },
                                { "@ProductPick", SqlDbType.Bit },
                                { "@PriceChangeReason", SqlDbType.NVarChar },
                                { "@OrderItemWeightBased", SqlDbType.Bit },
                                { "@InPickingList", SqlDbType.Bit },
                                { "@OrderItemNote", SqlDbType.NVarChar },
                                { "@OrderDetailsID", SqlDbType.Int },
                                { "@OrderItemPickInfo", SqlDbType.NVarChar },
                                { "@OrderItemCost", SqlDbType.Decimal },
                                { "@OrderItemStatusCode", SqlDbType.NVarChar },
                                { "@OrderItemReady", SqlDbType.Bit },
                                { "@OrderItemIsProduced", SqlDbType.Bit },
                                { "@OrdersDetailMinBBD", SqlDbType.DateTime },
                                { "@OrdersDetailMaxBBD", SqlDbType.DateTime },
                                { "@OrdersDetailBatchNo", SqlDbType.NVarChar },
                                { "@OrdersDetailLock", SqlDbType.Bit },
                                { "@OrdersDetailLockDate", SqlDbType.DateTime },
                                { "@OrdersDetailLockMachine", SqlDbType.NVarChar },
                                { "@OrdersDetailLevelUpdated", SqlDbType.Bit },
                                { "@OrdersDetailCartonCount", SqlDbType.Int },
                                { "@OrdersDetailCartonPicked", SqlDbType.Int },
                                { "@OrdersDetailOnlineLineID", SqlDbType.BigInt },
                                { "@OrdersDetailLotNo", SqlDbType.NVarChar },
                                { "@OrdersDetailQtyPicked", SqlDbType.Decimal },
                                { "@OrdersDetailWgtPicked", SqlDbType.Decimal },
                                { "@OrdersDetailNotePicked", SqlDbType.NVarChar },
                                { "@OrderDetailMarkProduction", SqlDbType.Bit },
                                { "@OrderDetailPackageSize", SqlDbType.Decimal },
                                { "@ItemQuantityOriginal", SqlDbType.Decimal },
                                { "@OrdersDetailEANCode", SqlDbType.NVarChar },
                                { "@OrdersDetailUnitPerLayer", SqlDbType.Int },
                                { "@OrdersDetailLayerPerPallet", SqlDbType.Int },
                                { "@OrdersDetailItemRefNo", SqlDbType.NVarChar },
                                { "@OrdersDetailItemVendorRefNo", SqlDbType.NVarChar },
                                { "@OrdersDetailUOM", SqlDbType.NVarChar },
                                { "@OrdersDetailConsumerUnit", SqlDbType.NVarChar },
                                { "@OrderItemPieces", SqlDbType.Int },
                                { "@OrdersDetailLockBy", SqlDbType.NVarChar },
                                { "@OrdersDetailProductTax", SqlDbType.Bit },
                                { "@ExternalOrderLineID", SqlDbType.NVarChar },
                                { "@ExternalLineNumber", SqlDbType.NVarChar },
                            } };
            // The caller owns the returned command and must dispose it. It can execute the command
            // many times, changing the values between runs.
            return scCommand;
        }
    }
}
