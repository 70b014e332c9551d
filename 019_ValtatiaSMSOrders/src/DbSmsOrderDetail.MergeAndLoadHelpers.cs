/*
 * Moves DbSmsOrderDetail records between .NET and the OrdersDetails table, with sync and async
 * pairs that run the same steps. For a merge, records are bulk-copied into a session temp table
 * #Source, a caller-built merge command runs and its output is read into Changes, and then #Source
 * is dropped. The #Source SQL and the in-memory DataTable must keep the same column names, because
 * the upload maps columns by name. Delete helpers build a key-only form of the same #Source and
 * DataTable. Load helpers turn a command's rows into objects, and the builders assemble COUNT,
 * SELECT and INSERT commands for OrdersDetails on the given connection and transaction with the
 * SQLTIMEOUT timeout.
 */
namespace Valtatia.SMSOrders
{
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Data;
    using System.Data.SqlClient;
    using System.Threading.Tasks;

    internal partial class DbSmsOrderDetail : INotifyPropertyChanged
    {
        #region Methods

        #region Merge
        /// <summary>
        /// Runs the merge in a fixed order: create #Source, bulk-load atRecords into it, run
        /// scMerge, then drop #Source. scMerge must run on the same connection, because a # table
        /// is visible only to the session that created it. It can read the full source only after
        /// the upload finishes. With an empty atRecords, the table is still created and the merge
        /// still runs against zero source rows.
        /// </summary>
        protected static async Task<Changes> ProcessMergeAsync(
            DbSmsOrderDetail[] atRecords,
            SqlCommand scMerge,
            SqlConnection scConnection,
            SqlTransaction stTransaction)
        {
            // Creating #Source fails if a table of that name already exists on this session, so
            // any earlier #Source, of either shape, must have been dropped first.
            await CreateMergeSourceTempTableAsync(scConnection, stTransaction);

            await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction);

            Changes rtnValue;

            // scMerge gets no connection, transaction or parameters here, so the caller must
            // already have bound it to scConnection and stTransaction.
            using (var drReader = await scMerge.ExecuteReaderAsync())
            {
                // The reader is disposed before the drop below, because a connection can't run
                // another command while a reader is open on it unless it allows multiple active
                // result sets.
                rtnValue = Changes.FromReader(drReader);
            }

            // Reached only when every step above succeeded; if one throws, #Source stays on the
            // connection until it is dropped or the session ends.
            await DropSourceTempTableAsync(scConnection, stTransaction);

            return rtnValue;
        }

        /// <summary>
        /// Synchronous twin of UploadMergeRecordsToTempAsync. It fills a DataTable shaped by
        /// CreateBulkMergeTable with one row per record and bulk-copies it into #Source inside
        /// stTransaction. #Source must already exist, as made by CreateMergeSourceTempTable.
        /// </summary>
        protected static void UploadMergeRecordsToTemp(
            DbSmsOrderDetail[] atRecords,
            SqlConnection scConnection,
            SqlTransaction stTransaction)
        {
            using var dtTable = CreateBulkMergeTable();

            // Rows are added in array order, and SetRowMerge fills each row's columns from its
            // record.
            foreach (var _r in atRecords)
            {
                var drRow = dtTable.NewRow();

                _r.SetRowMerge(drRow);

                dtTable.Rows.Add(drRow);
            }

            // Passing stTransaction keeps the copy in the same transaction as the create and the
            // merge; SqlBulkCopy on a connection with an open local transaction needs that
            // transaction handed in.
            using var sbcCopy = new SqlBulkCopy(
                scConnection,
                SqlBulkCopyOptions.Default,
                stTransaction)
            {
                DestinationTableName = "#Source"
            };

            // Each column is mapped to the #Source column of the same name rather than by
            // position. #Source's __RecordIndex__ has no DataTable column, so its IDENTITY(0, 1)
            // fills it, numbering from 0. This also means BULK_MERGE_MODIFIED_FLAG_FIELD must hold
            // the name of a #Source column.
            foreach (DataColumn _c in dtTable.Columns)
            {
                sbcCopy.ColumnMappings.Add(
                    new SqlBulkCopyColumnMapping(
                        _c.ColumnName,
                        _c.ColumnName));
            }

            // Sends all rows in one copy; a value outside its target type, such as an
            // ItemUnitPrice above 214,748.3647 for SMALLMONEY, makes the copy fail.
            sbcCopy.WriteToServer(dtTable);
        }

        /// <summary>
        /// Async form of UploadMergeRecordsToTemp with the same steps; only the write to the server
        /// is awaited.
        /// </summary>
        protected static async Task UploadMergeRecordsToTempAsync(
            DbSmsOrderDetail[] atRecords,
            SqlConnection scConnection,
            SqlTransaction stTransaction)
        {
            using var dtTable = CreateBulkMergeTable();

            foreach (var _r in atRecords)
            {
                var drRow = dtTable.NewRow();

                _r.SetRowMerge(drRow);

                dtTable.Rows.Add(drRow);
            }

            using var sbcCopy = new SqlBulkCopy(
                scConnection,
                SqlBulkCopyOptions.Default,
                stTransaction)
            {
                DestinationTableName = "#Source"
            };

            foreach (DataColumn _c in dtTable.Columns)
            {
                sbcCopy.ColumnMappings.Add(
                    new SqlBulkCopyColumnMapping(
                        _c.ColumnName,
                        _c.ColumnName));
            }

            await sbcCopy.WriteToServerAsync(dtTable);
        }

        /// <summary>
        /// Creates the merge-shape #Source, with the same data columns as CreateBulkMergeTable in
        /// the same order, plus __RecordIndex__ and __MODIFIED__.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // DECIMAL(29,9) keeps 20 digits before the point and 9 after. OrdersDetailMetaData is
            // XML here but a string in the DataTable, so each value sent must parse as XML.
            // __MODIFIED__ is the only NOT NULL column, so every uploaded row needs a value for
            // it.
            const string SQL_INIT =
@"CREATE TABLE [#Source] ([OrderID] INT, [ProductID] INT, [OrderItemType] VARCHAR(MAX), [ItemUnitPrice] SMALLMONEY, [ItemQuantity] DECIMAL(29,9), [OrderItemWeight] DECIMAL(29,9), [OrderItemQuantity] DECIMAL(29,9), [ProductPick] BIT, [PriceChangeReason] VARCHAR(MAX), [OrderItemWeightBased] BIT, [InPickingList] BIT, [OrderItemNote] NVARCHAR(MAX), [OrderDetailsID] INT, [OrderItemPickInfo] VARCHAR(MAX), [OrderItemCost] DECIMAL(29,9), [OrderItemStatusCode] VARCHAR(MAX), [OrderItemReady] BIT, [OrderItemIsProduced] BIT, [OrdersDetailMinBBD] DATETIME, [OrdersDetailMaxBBD] DATETIME, [OrdersDetailBatchNo] NVARCHAR(MAX), [OrdersDetailLock] BIT, [OrdersDetailLockDate] DATETIME, [OrdersDetailLockMachine] NVARCHAR(MAX), [OrdersDetailLevelUpdated] BIT, [OrdersDetailCartonCount] INT, [OrdersDetailCartonPicked] INT, [OrdersDetailOnlineLineID] BIGINT, [OrdersDetailLotNo] NVARCHAR(MAX), [OrdersDetailQtyPicked] DECIMAL(29,9), [OrdersDetailWgtPicked] DECIMAL(29,9), [OrdersDetailNotePicked] NVARCHAR(MAX), [OrderDetailMarkProduction] BIT, [OrderDetailPackageSize] DECIMAL(29,9), [ItemQuantityOriginal] DECIMAL(29,9), [OrdersDetailEANCode] VARCHAR(MAX), [OrdersDetailUnitPerLayer] INT, [OrdersDetailLayerPerPallet] INT, [OrdersDetailItemRefNo] VARCHAR(MAX), [OrdersDetailItemVendorRefNo] VARCHAR(MAX), [OrdersDetailUOM] VARCHAR(MAX), [OrdersDetailConsumerUnit] VARCHAR(MAX), [OrderItemPieces] INT, [OrdersDetailLockBy] VARCHAR(MAX), [OrdersDetailProductTax] BIT, [ExternalOrderLineID] VARCHAR(MAX), [ExternalLineNumber] NVARCHAR(MAX), [OrdersDetailCredit] INT, [ExternalOrderedCount] DECIMAL(29,9), [OrdersDetailMetaData] XML, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            // A # table created by a plain command outlives that command and lasts for the
            // session, which is what lets the later upload and merge see it. CommandTimeout is in
            // seconds.
            using var  scCommand = new SqlCommand(SQL_INIT, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

            scCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Async form of CreateMergeSourceTempTable; keep the two SQL texts identical, since either
        /// may create the table the upload fills.
        /// </summary>
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string SQL_INIT =
@"CREATE TABLE [#Source] ([OrderID] INT, [ProductID] INT, [OrderItemType] VARCHAR(MAX), [ItemUnitPrice] SMALLMONEY, [ItemQuantity] DECIMAL(29,9), [OrderItemWeight] DECIMAL(29,9), [OrderItemQuantity] DECIMAL(29,9), [ProductPick] BIT, [PriceChangeReason] VARCHAR(MAX), [OrderItemWeightBased] BIT, [InPickingList] BIT, [OrderItemNote] NVARCHAR(MAX), [OrderDetailsID] INT, [OrderItemPickInfo] VARCHAR(MAX), [OrderItemCost] DECIMAL(29,9), [OrderItemStatusCode] VARCHAR(MAX), [OrderItemReady] BIT, [OrderItemIsProduced] BIT, [OrdersDetailMinBBD] DATETIME, [OrdersDetailMaxBBD] DATETIME, [OrdersDetailBatchNo] NVARCHAR(MAX), [OrdersDetailLock] BIT, [OrdersDetailLockDate] DATETIME, [OrdersDetailLockMachine] NVARCHAR(MAX), [OrdersDetailLevelUpdated] BIT, [OrdersDetailCartonCount] INT, [OrdersDetailCartonPicked] INT, [OrdersDetailOnlineLineID] BIGINT, [OrdersDetailLotNo] NVARCHAR(MAX), [OrdersDetailQtyPicked] DECIMAL(29,9), [OrdersDetailWgtPicked] DECIMAL(29,9), [OrdersDetailNotePicked] NVARCHAR(MAX), [OrderDetailMarkProduction] BIT, [OrderDetailPackageSize] DECIMAL(29,9), [ItemQuantityOriginal] DECIMAL(29,9), [OrdersDetailEANCode] VARCHAR(MAX), [OrdersDetailUnitPerLayer] INT, [OrdersDetailLayerPerPallet] INT, [OrdersDetailItemRefNo] VARCHAR(MAX), [OrdersDetailItemVendorRefNo] VARCHAR(MAX), [OrdersDetailUOM] VARCHAR(MAX), [OrdersDetailConsumerUnit] VARCHAR(MAX), [OrderItemPieces] INT, [OrdersDetailLockBy] VARCHAR(MAX), [OrdersDetailProductTax] BIT, [ExternalOrderLineID] VARCHAR(MAX), [ExternalLineNumber] NVARCHAR(MAX), [OrdersDetailCredit] INT, [ExternalOrderedCount] DECIMAL(29,9), [OrdersDetailMetaData] XML, [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

            using var scCommand = new SqlCommand(SQL_INIT, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

            await scCommand.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// Creates the delete-shape #Source with only OrderID and ProductID, matching
        /// CreateBulkDeleteTable. It shares the name #Source with the merge shape, so only one of
        /// the two can exist on a session at a time.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string SQL_INIT =
@"CREATE TABLE [#Source] ([OrderID] INT, [ProductID] INT)";

            using var  scCommand = new SqlCommand(SQL_INIT, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

            scCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Async form of CreateDeleteSourceTempTable with the same SQL.
        /// </summary>
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string SQL_INIT =
@"CREATE TABLE [#Source] ([OrderID] INT, [ProductID] INT)";

            using var scCommand = new SqlCommand(SQL_INIT, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

            await scCommand.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// Drops #Source whichever shape it has; the DROP fails if no #Source exists on this
        /// session.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string SQL_INIT =
@"DROP TABLE [#Source]";

            using var  scCommand = new SqlCommand(SQL_INIT, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

            scCommand.ExecuteNonQuery();
        }

        /// <summary>
        /// Async form of DropSourceTempTable.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string SQL_INIT =
@"DROP TABLE [#Source]";

            using var scCommand = new SqlCommand(SQL_INIT, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };

            await scCommand.ExecuteNonQueryAsync();
        }

        /// <summary>
        /// Builds the in-memory mirror of the merge-shape #Source used for the bulk upload, so its
        /// column names must match #Source exactly. The table name "OrdersDetails" plays no part in
        /// the copy, which writes to DestinationTableName. ItemUnitPrice is decimal here but
        /// SMALLMONEY in #Source, so it must stay within -214,748.3648 to 214,748.3647 and keeps
        /// four decimals.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            var dtTable = new DataTable("OrdersDetails")
            {
                Columns =
                {
                    { "OrderID", typeof(int) },
                    { "ProductID", typeof(int) },
                    { "OrderItemType", typeof(string) },
                    { "ItemUnitPrice", typeof(decimal) },
                    { "ItemQuantity", typeof(decimal) },
                    { "OrderItemWeight", typeof(decimal) },
                    { "OrderItemQuantity", typeof(decimal) },
                    { "ProductPick", typeof(bool) },
                    { "PriceChangeReason", typeof(string) },
                    { "OrderItemWeightBased", typeof(bool) },
                    { "InPickingList", typeof(bool) },
                    { "OrderItemNote", typeof(string) },
                    { "OrderDetailsID", typeof(int) },
                    { "OrderItemPickInfo", typeof(string) },
                    { "OrderItemCost", typeof(decimal) },
                    { "OrderItemStatusCode", typeof(string) },
                    { "OrderItemReady", typeof(bool) },
                    { "OrderItemIsProduced", typeof(bool) },
                    { "OrdersDetailMinBBD", typeof(DateTime) },
                    { "OrdersDetailMaxBBD", typeof(DateTime) },
                    { "OrdersDetailBatchNo", typeof(string) },
                    { "OrdersDetailLock", typeof(bool) },
                    { "OrdersDetailLockDate", typeof(DateTime) },
                    { "OrdersDetailLockMachine", typeof(string) },
                    { "OrdersDetailLevelUpdated", typeof(bool) },
                    { "OrdersDetailCartonCount", typeof(int) },
                    { "OrdersDetailCartonPicked", typeof(int) },
                    { "OrdersDetailOnlineLineID", typeof(long) },
                    { "OrdersDetailLotNo", typeof(string) },
                    { "OrdersDetailQtyPicked", typeof(decimal) },
                    { "OrdersDetailWgtPicked", typeof(decimal) },
                    { "OrdersDetailNotePicked", typeof(string) },
                    { "OrderDetailMarkProduction", typeof(bool) },
                    { "OrderDetailPackageSize", typeof(decimal) },
                    { "ItemQuantityOriginal", typeof(decimal) },
                    { "OrdersDetailEANCode", typeof(string) },
                    { "OrdersDetailUnitPerLayer", typeof(int) },
                    { "OrdersDetailLayerPerPallet", typeof(int) },
                    { "OrdersDetailItemRefNo", typeof(string) },
                    { "OrdersDetailItemVendorRefNo", typeof(string) },
                    { "OrdersDetailUOM", typeof(string) },
                    { "OrdersDetailConsumerUnit", typeof(string) },
                    { "OrderItemPieces", typeof(int) },
                    { "OrdersDetailLockBy", typeof(string) },
                    { "OrdersDetailProductTax", typeof(bool) },
                    { "ExternalOrderLineID", typeof(string) },
                    { "ExternalLineNumber", typeof(string) },
                    { "OrdersDetailCredit", typeof(int) },
                    { "ExternalOrderedCount", typeof(decimal) },
                    { "OrdersDetailMetaData", typeof(string) },
                    { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
                }
            };

            return dtTable;
        }

        /// <summary>
        /// Key-only table for delete uploads, with the same two columns as the delete-shape
        /// #Source.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            var dtTable = new DataTable("OrdersDetails")
            {
                Columns =
                {
                    { "OrderID", typeof(int) },
                    { "ProductID", typeof(int) }
                }
            };

            return dtTable;
        }
        #endregion

        #region Load

        /// <summary>
        /// Returns ExecuteScalar's raw result: the first column of the first row, null when there
        /// are no rows, and DBNull.Value when that value is SQL NULL. For a command from
        /// CreateCount, it is a boxed int.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        /// <summary>
        /// Async form of LoadFromScalar with the same result rules.
        /// </summary>
        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Reads at most one row. It returns null when the command yields no rows and ignores any
        /// rows after the first.
        /// </summary>
        protected static DbSmsOrderDetail LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsOrderDetail rtnValue = null;

            using (var drReader = scCommand.ExecuteReader())
            {
                if (drReader.Read())
                {
                    // The object is built while the reader is positioned on the row; the using
                    // block then closes the reader, so the constructor must copy everything it
                    // needs before returning.
                    rtnValue = new DbSmsOrderDetail(drReader);
                }
            }

            return rtnValue;
        }

        /// <summary>
        /// Async form of LoadFromCommand, with the same null-on-empty and first-row-only rules.
        /// </summary>
        protected static async Task<DbSmsOrderDetail> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsOrderDetail rtnValue = null;

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                if (await drReader.ReadAsync())
                {
                    rtnValue = new DbSmsOrderDetail(drReader);
                }
            }

            return rtnValue;
        }

        /// <summary>
        /// Returns one object per row in reader order, and an empty list, not null, when there are
        /// no rows.
        /// </summary>
        protected static List<DbSmsOrderDetail> LoadFromCommandList(SqlCommand scCommand)
        {
            var aValues = new List<DbSmsOrderDetail>();

            using (var drReader = scCommand.ExecuteReader())
            {
                while (drReader.Read())
                {
                    aValues.Add(new DbSmsOrderDetail(drReader));
                }
            }

            return aValues;
        }

        /// <summary>
        /// Async form of LoadFromCommandList with the same empty-list rule.
        /// </summary>
        protected static async Task<List<DbSmsOrderDetail>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var aValues = new List<DbSmsOrderDetail>();

            using (var drReader = await scCommand.ExecuteReaderAsync())
            {
                while (await drReader.ReadAsync())
                {
                    aValues.Add(new DbSmsOrderDetail(drReader));
                }
            }

            return aValues;
        }
        #endregion

        #region Create SqlParameters
        /// <summary>
        /// Sets the SQL type explicitly instead of letting it be inferred from objValue, so the
        /// value is sent as sdtType.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }
        #endregion

        #region Create SqlCommands
        /// <summary>
        /// Builds SELECT COUNT(*) over OrdersDetails with optional WHERE clauses; the caller owns
        /// the returned command and must dispose it.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var strSql = "SELECT COUNT(*)" +
                       "\r\nFROM [OrdersDetails]";

            // Each clause is wrapped in parentheses and joined with AND, so an OR inside one
            // clause can't bind across the others. For example, {"[OrderID] = @OrderID",
            // "[ProductID] = @ProductID"} becomes WHERE ([OrderID] = @OrderID) AND ([ProductID] =
            // @ProductID). A null or empty astrWhere counts every row. Clauses enter the SQL text
            // as written, and values come in through aspParams.
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }

            var scCommand = new SqlCommand(strSql, scConnection, stTransaction);

            scCommand.CommandTimeout = SQLTIMEOUT;

            // A SqlParameter can belong to only one command's collection at a time, so the same
            // aspParams objects can't be added to a second command while this one still holds
            // them.
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        /// <summary>
        /// Unlimited select; -1 makes the full overload leave out TOP.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds a SELECT of the data columns of OrdersDetails with optional TOP, WHERE and ORDER
        /// BY; WHERE clauses and parameters follow the same rules as in CreateCount, and the caller
        /// owns and disposes the command.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strColumns;

            // Any negative intLimit leaves out TOP; 0 gives TOP (0) and returns no rows; 25 gives
            // "SELECT TOP (25) [OrderID], ...".
            if (intLimit < 0)
            {
                strColumns = "SELECT ";
            }
            else
            {
                strColumns = "SELECT TOP (" + (intLimit) + ") ";
            }

            // The column list matches CreateBulkMergeTable's data columns without the modified
            // flag, and these are the rows the load methods hand to the reader constructor.
            var strSql = strColumns + "[OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [OrderItemQuantity], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderDetailsID], [OrderItemPickInfo], [OrderItemCost], [OrderItemStatusCode], [OrderItemReady], [OrderItemIsProduced], [OrdersDetailMinBBD], [OrdersDetailMaxBBD], [OrdersDetailBatchNo], [OrdersDetailLock], [OrdersDetailLockDate], [OrdersDetailLockMachine], [OrdersDetailLevelUpdated], [OrdersDetailCartonCount], [OrdersDetailCartonPicked], [OrdersDetailOnlineLineID], [OrdersDetailLotNo], [OrdersDetailQtyPicked], [OrdersDetailWgtPicked], [OrdersDetailNotePicked], [OrderDetailMarkProduction], [OrderDetailPackageSize], [ItemQuantityOriginal], [OrdersDetailEANCode], [OrdersDetailUnitPerLayer], [OrdersDetailLayerPerPallet], [OrdersDetailItemRefNo], [OrdersDetailItemVendorRefNo], [OrdersDetailUOM], [OrdersDetailConsumerUnit], [OrderItemPieces], [OrdersDetailLockBy], [OrdersDetailProductTax], [ExternalOrderLineID], [ExternalLineNumber], [OrdersDetailCredit], [ExternalOrderedCount], [OrdersDetailMetaData]" +
                "\r\nFROM [OrdersDetails]";

            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSql += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }

            // Sort entries are joined with commas as written, so {"[OrderID]", "[ProductID] DESC"}
            // gives ORDER BY [OrderID], [ProductID] DESC. Without a sort, which rows TOP returns
            // is not fixed.
            if (astrSort != null && astrSort.Length > 0)
            {
                strSql += "\r\nORDER BY " + string.Join(", ", astrSort);
            }

            var scCommand = new SqlCommand(strSql, scConnection, stTransaction);

            scCommand.CommandTimeout = SQLTIMEOUT;

            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }

            return scCommand;
        }

        /// <summary>
        /// Builds a parameterized INSERT for one OrdersDetails row. Parameters get types but no
        /// values, so the caller sets each Value before executing and can reuse the command for
        /// several rows.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            const string SQL_INSERT = "INSERT INTO [OrdersDetails] ([OrderID], [ProductID], [OrderItemType], [ItemUnitPrice], [ItemQuantity], [OrderItemWeight], [OrderItemQuantity], [ProductPick], [PriceChangeReason], [OrderItemWeightBased], [InPickingList], [OrderItemNote], [OrderDetailsID], [OrderItemPickInfo], [OrderItemCost], [OrderItemStatusCode], [OrderItemReady], [OrderItemIsProduced], [OrdersDetailMinBBD], [OrdersDetailMaxBBD], [OrdersDetailBatchNo], [OrdersDetailLock], [OrdersDetailLockDate], [OrdersDetailLockMachine], [OrdersDetailLevelUpdated], [OrdersDetailCartonCount], [OrdersDetailCartonPicked], [OrdersDetailOnlineLineID], [OrdersDetailLotNo], [OrdersDetailQtyPicked], [OrdersDetailWgtPicked], [OrdersDetailNotePicked], [OrderDetailMarkProduction], [OrderDetailPackageSize], [ItemQuantityOriginal], [OrdersDetailEANCode], [OrdersDetailUnitPerLayer], [OrdersDetailLayerPerPallet], [OrdersDetailItemRefNo], [OrdersDetailItemVendorRefNo], [OrdersDetailUOM], [OrdersDetailConsumerUnit], [OrderItemPieces], [OrdersDetailLockBy], [OrdersDetailProductTax], [ExternalOrderLineID], [ExternalLineNumber], [OrdersDetailCredit], [ExternalOrderedCount], [OrdersDetailMetaData])" +
                            "\r\nVALUES (@OrderID, @ProductID, @OrderItemType, @ItemUnitPrice, @ItemQuantity, @OrderItemWeight, @OrderItemQuantity, @ProductPick, @PriceChangeReason, @OrderItemWeightBased, @InPickingList, @OrderItemNote, @OrderDetailsID, @OrderItemPickInfo, @OrderItemCost, @OrderItemStatusCode, @OrderItemReady, @OrderItemIsProduced, @OrdersDetailMinBBD, @OrdersDetailMaxBBD, @OrdersDetailBatchNo, @OrdersDetailLock, @OrdersDetailLockDate, @OrdersDetailLockMachine, @OrdersDetailLevelUpdated, @OrdersDetailCartonCount, @OrdersDetailCartonPicked, @OrdersDetailOnlineLineID, @OrdersDetailLotNo, @OrdersDetailQtyPicked, @OrdersDetailWgtPicked, @OrdersDetailNotePicked, @OrderDetailMarkProduction, @OrderDetailPackageSize, @ItemQuantityOriginal, @OrdersDetailEANCode, @OrdersDetailUnitPerLayer, @OrdersDetailLayerPerPallet, @OrdersDetailItemRefNo, @OrdersDetailItemVendorRefNo, @OrdersDetailUOM, @OrdersDetailConsumerUnit, @OrderItemPieces, @OrdersDetailLockBy, @OrdersDetailProductTax, @ExternalOrderLineID, @ExternalLineNumber, @OrdersDetailCredit, @ExternalOrderedCount, @OrdersDetailMetaData)";

            // Parameter names must match the VALUES placeholders one for one. OrdersDetailMetaData
            // is sent as Xml and ItemUnitPrice as SmallMoney, the same types those columns have in
            // #Source.
            return new SqlCommand(SQL_INSERT, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = {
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
                        { "@OrdersDetailCredit", SqlDbType.Int },
                        { "@ExternalOrderedCount", SqlDbType.Decimal },
                        { "@OrdersDetailMetaData", SqlDbType.Xml }
            } };
        }
        #endregion
        #endregion
    }
}
