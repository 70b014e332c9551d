/*
 * Writes DbSmsOrder records to SQL Server either one at a time or in bulk. Single saves pick an
 * insert, an update or nothing from the m_blnIsNew and m_blnIsDirty flags. Bulk saves stage rows
 * in a session temp table named #Source and then run a generated merge or delete against it. The
 * bulk order is fixed: create #Source, upload with SqlBulkCopy, run the command, drop #Source. The
 * merge streams back one row per affected target row, which supplies new OrderIDs and the insert,
 * update and delete counts. Because both bulk paths create the same #Source name, a second bulk
 * call on the same connection cannot start while a first one's table still exists.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using Microsoft.VisualBasic.CompilerServices;
using INotifyPropertyChanged = System.ComponentModel.INotifyPropertyChanged;
using PropertyChangedEventHandler = System.ComponentModel.PropertyChangedEventHandler;

namespace Valtatia.SMSOrders;

internal partial class DbSmsOrder : INotifyPropertyChanged
{
    /// <summary>
    /// Single-record save. A new record is inserted, and the first column of the first returned row
    /// becomes its OrderID. An existing record is updated only when dirty. A clean existing record
    /// causes no database call at all.
    /// </summary>
    public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        var flag = m_blnIsNew;
        if (flag)
        {
            using (var sqlCommand = CreateInsert(scConnection, stTransaction))
            {
                SetParamsInsert(sqlCommand);
                // The insert runs as a reader because it returns the generated key. If no row
                // comes back, OrderID keeps its old value but the record is still marked as saved
                // below.
                using (var sqlDataReader = sqlCommand.ExecuteReader())
                {
                    try
                    {
                        if (sqlDataReader.Read()) OrderID = Conversions.ToInteger(sqlDataReader[0]);
                    }
                    finally
                    {
                        sqlDataReader.Close();
                    }
                }
                // Clearing both flags sends the next Save down the update branch, and makes it a
                // no-op until a change sets m_blnIsDirty again.
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
        else
        {
            var flag2 = m_blnIsDirty;
            if (flag2)
            {
                using (var sqlCommand2 = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(sqlCommand2);
                    sqlCommand2.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }
    }

    /// <summary>
    /// Only records that are not new are deleted. A new record is skipped silently because it has
    /// no stored row. The flags are left unchanged either way.
    /// </summary>
    public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        var flag = !m_blnIsNew;
        if (flag)
        {
            using (var sqlCommand = CreateDelete(scConnection, stTransaction))
            {
                SetParamsDelete(sqlCommand);
                sqlCommand.ExecuteNonQuery();
            }
        }
    }

    /// <summary>
    /// Keeps only records that are new or dirty and merges them with insert and update enabled but
    /// delete disabled. For example, five records with two new, one dirty and two clean upload
    /// three rows. The two clean ones are untouched and keep their flags.
    /// </summary>
    public static Changes Save(List<DbSmsOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        var linkedList = new LinkedList<DbSmsOrder>();
        foreach (var dbSmsOrder in lstRecords)
        {
            var flag = !dbSmsOrder.m_blnIsNew && !dbSmsOrder.m_blnIsDirty;
            if (!flag) linkedList.AddLast(dbSmsOrder);
        }
        // The filtered array is what BulkMerge and ProcessMerge index into, so returned record
        // positions refer to it, not to lstRecords.
        return BulkMerge(linkedList.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
    }

    /// <summary>
    /// Unlike Save, every record is uploaded, including clean ones, with the delete option also
    /// passed to CreateBulkMerge. On success all of them have their flags cleared.
    /// </summary>
    public static Changes Sync(List<DbSmsOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
    }

    /// <summary>
    /// Returns the affected row count from the delete command. Records are not filtered by their
    /// new flag, so new ones are staged too.
    /// </summary>
    public static int Delete(List<DbSmsOrder> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
    {
        return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
    }

    protected static Changes BulkMerge(DbSmsOrder[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var result = default(Changes);
        Exception ex = null;
        // The temp table is created outside the try, so a failure here propagates directly and no
        // drop is attempted.
        CreateMergeSourceTempTable(scConnection, stTransaction);
        try
        {
            UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
            // The command is built only after the upload, so #Source already holds every record
            // when the merge runs.
            using (var sqlCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
            {
                result = ProcessMerge(atRecords, sqlCommand, scConnection, stTransaction);
            }
        }
        catch (Exception ex2)
        {
            // The error is stored rather than handled so the finally block can decide on cleanup;
            // it is rethrown once the drop has been attempted.
            ProjectData.SetProjectError(ex2);
            var ex3 = ex2;
            ex = ex3;
            ProjectData.ClearProjectError();
        }
        finally
        {
            // Drops #Source when the merge succeeded or no transaction was given. After an error
            // inside a transaction no drop is issued, and the table remains on the connection
            // unless that transaction is rolled back.
            var flag = ex == null || stTransaction == null;
            if (flag) DropSourceTempTable(scConnection, stTransaction);
        }
        var flag2 = ex is not null;
        if (flag2) throw ex;
        // Flags are cleared only after a successful merge; on any exception every record keeps its
        // flags, so a retry resends them all.
        foreach (var dbSmsOrder in atRecords)
        {
            dbSmsOrder.m_blnIsNew = false;
            dbSmsOrder.m_blnIsDirty = false;
        }
        return result;
    }

    /// <summary>
    /// Stages the OrderID of each record in #Source and runs the delete command built by
    /// CreateBulkDelete. It follows the same create, upload, run and drop order and the same
    /// cleanup rule as BulkMerge.
    /// </summary>
    protected static int BulkDelete(DbSmsOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var result = default(int);
        Exception ex = null;
        CreateDeleteSourceTempTable(scConnection, stTransaction);
        try
        {
            var dataTable = CreateBulkDeleteTable();
            DataRow dataRow;
            try
            {
                foreach (var dbSmsOrder in atRecords)
                {
                    dataRow = dataTable.NewRow();
                    // SetRowDelete fills the single OrderID column defined by
                    // CreateBulkDeleteTable.
                    dbSmsOrder.SetRowDelete(dataRow);
                    dataTable.Rows.Add(dataRow);
                }
                using (var sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    // Must match the name created by CreateDeleteSourceTempTable; temp tables are
                    // only visible on the session that created them, hence the shared connection.
                    sqlBulkCopy.DestinationTableName = "#Source";
                    foreach (DataColumn column in dataTable.Columns)
                    {
                        sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                    }
                    sqlBulkCopy.WriteToServer(dataTable);
                }
            }
            finally
            {
                if (dataTable != null) ((IDisposable)dataTable).Dispose();
            }
            // The result is ExecuteNonQuery's affected row count, so OrderIDs with no matching row
            // add nothing.
            using (var sqlCommand = CreateBulkDelete(scConnection, stTransaction)) result = sqlCommand.ExecuteNonQuery();
        }
        catch (Exception ex2)
        {
            ProjectData.SetProjectError(ex2);
            var ex3 = ex2;
            ex = ex3;
            ProjectData.ClearProjectError();
        }
        finally
        {
            // Same rule as in BulkMerge: skip the drop only when an error occurred inside a
            // caller's transaction.
            var flag = ex == null || stTransaction == null;
            if (flag) DropSourceTempTable(scConnection, stTransaction);
        }
        var flag2 = ex is not null;
        if (flag2) throw ex;
        return result;
    }

    /// <summary>
    /// Reads the merge output rows. Column 0 is an OrderID, column 1 is the action name and column
    /// 2 is an optional record position. It returns the counts as Changes in insert, update, delete
    /// order.
    /// </summary>
    protected static Changes ProcessMerge(DbSmsOrder[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var num = default(int);
        var num2 = default(int);
        var num3 = default(int);
        using (var sqlDataReader = scMerge.ExecuteReader())
        {
            try
            {
                while (sqlDataReader.Read())
                {
                    // When column 2 is present it is used as a zero-based index into atRecords.
                    // This matches the array order in which UploadMergeRecordsToTemp adds rows.
                    // For example, the row (57, "INSERT", 2) sets atRecords[2].OrderID to 57 and
                    // raises the insert count to 1.
                    var flag = !sqlDataReader.IsDBNull(2);
                    if (flag) atRecords[Conversions.ToInteger(sqlDataReader[2])].OrderID = Conversions.ToInteger(sqlDataReader[0]);
                    // Lowercasing makes the action match case-insensitive. Any action other than
                    // the three below is read but not counted. A row with a null index is still
                    // counted but assigns no ID.
                    var left = Conversions.ToString(sqlDataReader[1]).ToLower();
                    var num4 = Operators.CompareString(left, "insert", TextCompare: false);
                    if (num4 == 0)
                    {
                        // The checked arithmetic throws OverflowException rather than wrapping if
                        // a count passes int.MaxValue.
                        num = checked(num + 1);
                    }
                    else
                    {
                        var num5 = Operators.CompareString(left, "update", TextCompare: false);
                        if (num5 == 0)
                        {
                            num2 = checked(num2 + 1);
                        }
                        else
                        {
                            var num6 = Operators.CompareString(left, "delete", TextCompare: false);
                            if (num6 == 0) num3 = checked(num3 + 1);
                        }
                    }
                }
            }
            finally
            {
                sqlDataReader.Close();
            }
        }
        return new Changes(num, num2, num3);
    }

    /// <summary>
    /// Builds an in-memory table with one row per record, in array order, and bulk-copies it into
    /// #Source on the given connection and transaction.
    /// </summary>
    protected static void UploadMergeRecordsToTemp(DbSmsOrder[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
    {
        var dataTable = CreateBulkMergeTable();
        try
        {
            foreach (var dbSmsOrder in atRecords)
            {
                var dataRow = dataTable.NewRow();
                // SetRowMerge must fill every column of CreateBulkMergeTable that #Source
                // requires, including the modified flag, which is NOT NULL there.
                dbSmsOrder.SetRowMerge(dataRow);
                dataTable.Rows.Add(dataRow);
            }
            using (var sqlBulkCopy = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
            {
                sqlBulkCopy.DestinationTableName = "#Source";
                foreach (DataColumn column in dataTable.Columns)
                {
                    // Columns are mapped by name rather than position because #Source also has an
                    // __RecordIndex__ identity column that the DataTable lacks. Leaving that
                    // column unmapped lets SQL Server number the rows 0, 1, 2 in upload order.
                    sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
                }
                sqlBulkCopy.WriteToServer(dataTable);
            }
        }
        finally
        {
            if (dataTable != null) ((IDisposable)dataTable).Dispose();
        }
    }

    protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // The column list mirrors CreateBulkMergeTable, plus __RecordIndex__ as IDENTITY(0, 1) and
        // the NOT NULL __MODIFIED__ bit. Adding or renaming a field means changing both places.
        // OrderDiscount and OrderCompanyDiscount are SMALLMONEY, so decimal values outside that
        // type's range make the bulk copy fail.
        const string text = "CREATE TABLE [#Source] ([OrderID] INT, [EmployeeID] INT, [OrderedDate] DATETIME, [OrderInstructions] NVARCHAR(MAX), [OrderPackaged] BIT, [OrderPickup] BIT, [OrderCheckoutDate] DATETIME, [OrderInactive] BIT, [OrderNo] VARCHAR(MAX), [OrderHalfPackaged] BIT, [CompanyID] INT, [OrderNote] NVARCHAR(MAX), [OrderDelivery] BIT, [OrderAccountID] VARCHAR(MAX), [OrderReady] BIT, [OrderExported] BIT, [OrderHookCount] INT, [OrderCartonCount] INT, [OrderSlip] BIT, [OrderLockDateTime] DATETIME, [OrderLocked] BIT, [OrderUploaded] BIT, [OrderUpdatePackedDate] DATETIME, [OrderItemsOrdered] DECIMAL(29,9), [OrderItemsPicked] DECIMAL(29,9), [OrderTotal] DECIMAL(29,9), [CreditInvoiceNum] VARCHAR(MAX), [CreditNote] VARCHAR(MAX), [CreditReasonID] INT, [SalesRepID] INT, [FreightCompanyID] INT, [OrderDiscount] SMALLMONEY, [OrdersLocationID] INT, [OrderPrinted] BIT, [OrderExportedDate] DATETIME, [OrderSource] NVARCHAR(MAX), [OrderTotalInc] DECIMAL(29,9), [OrderCreditID] DECIMAL(29,9), [OrderFreshCarton] INT, [OrderFrozenCarton] INT, [OrderPalletCount] INT, [OrderIsFromStore] BIT, [OrderCreatedSource] NVARCHAR(MAX), [OrderIsSync] BIT, [OrderExportedProDoc] BIT, [OrderExportedDateProDoc] DATETIME, [OrderExportedSalesForce] BIT, [OrderExportedDateSalesForce] DATETIME, [OrderFirstPrintedDateTime] DATETIME, [SalesForceOrderSFID] NVARCHAR(MAX), [IsGroupInvoicing] BIT, [OrderMYOBInv] NVARCHAR(MAX), [OrderRemoteID] UNIQUEIDENTIFIER, [OrderCompanyDiscount] SMALLMONEY, [OrderPrintedDate] DATETIME, [OrderWeightPicked] DECIMAL(29,9), [OrderPurchaseOrderNo] NVARCHAR(MAX), [OrderConNoteNo] NVARCHAR(MAX), [OrderPOAUploaded] BIT, [OrderASNUploaded] BIT, [OrderEmailedDate] DATETIME, [OrderUpdatedDate] DATETIME, [OrderCurrencyCode] VARCHAR(MAX), [OrderExchangeRate] DECIMAL(29,9), [OrderExchangeRateDate] DATETIME, [OrderExchangeRateDealNumber] VARCHAR(MAX), [OrderExchangeRateLocked] BIT, [OrderPOReceiveConfirmed] BIT, [OrderProcessed] BIT, [OrderProcessedDate] DATETIME, [OrderEmailed] BIT, [OrderASNNumber] VARCHAR(MAX), [IncotermID] INT, [OrderEmailNotified] BIT, [OrderEmailNotifiedDate] DATETIME, [OrderApplyFreight] BIT, [OrderBuyerCode] VARCHAR(MAX), [OrderSupplierCode] VARCHAR(MAX), [OrderShipToDCCode] VARCHAR(MAX), [OrderVersionNo] VARCHAR(MAX), [OrderDeliveryDate] DATETIME, [OrderLockMachine] VARCHAR(MAX), [OrderLockBy] VARCHAR(MAX), [PaymentTermID] INT, [OrderCreditDays] VARCHAR(MAX), [OrderPickSlipPrinted] BIT, [OrderPickSlipPrintedDate] DATETIME, [OrderExcludeReport] BIT, [OrderPriceReset] BIT, [OrderPriceResetDate] DATETIME, [ExternalOrderID] NVARCHAR(MAX), [OrderConfirmationSMS] BIT, [OrderConfirmationSMSDate] DATETIME, [OrderExportedBC] BIT, [OrderExportedBCDate] DATETIME, [OrderManualDiscount] DECIMAL(29,9), [OrderTypeID] INT, [LinkedOrderID] BIGINT, [PickUpLocation] NVARCHAR(MAX), [FuelLevyApplied] BIT, [ExportedSyrelix] BIT, [ExportedSyrelixDate] DATETIME2(7), [SyrelixOrderLocked] BIT, [SyrelixOrderDelayTimeStamp] DATETIME2(7), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
        using (var sqlCommand = new SqlCommand(text, scConnection, stTransaction))
        {
            // SQLTIMEOUT applies to each of these helper commands; a slow create or drop fails
            // with a timeout exception.
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            sqlCommand.ExecuteNonQuery();
        }
    }

    protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Only the key is staged for deletes, which matches CreateBulkDeleteTable.
        const string text = "CREATE TABLE [#Source] ([OrderID] INT)";
        using (var sqlCommand = new SqlCommand(text, scConnection, stTransaction))
        {
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            sqlCommand.ExecuteNonQuery();
        }
    }

    protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
    {
        // Must run on the same connection that created the table. Calling it when #Source does not
        // exist raises an error.
        const string text = "DROP TABLE [#Source]";
        using (var sqlCommand = new SqlCommand(text, scConnection, stTransaction))
        {
            sqlCommand.CommandTimeout = SQLTIMEOUT;
            sqlCommand.ExecuteNonQuery();
        }
    }

    protected static DataTable CreateBulkMergeTable()
    {
        // The column names here drive the SqlBulkCopy name mappings, so each must exist in #Source
        // with a compatible type. The DataTable name "Orders" plays no part in the copy.
        var dataTable = new DataTable("Orders");
        dataTable.Columns.Add("OrderID", typeof(int));
        dataTable.Columns.Add("EmployeeID", typeof(int));
        dataTable.Columns.Add("OrderedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderInstructions", typeof(string));
        dataTable.Columns.Add("OrderPackaged", typeof(bool));
        dataTable.Columns.Add("OrderPickup", typeof(bool));
        dataTable.Columns.Add("OrderCheckoutDate", typeof(DateTime));
        dataTable.Columns.Add("OrderInactive", typeof(bool));
        dataTable.Columns.Add("OrderNo", typeof(string));
        dataTable.Columns.Add("OrderHalfPackaged", typeof(bool));
        dataTable.Columns.Add("CompanyID", typeof(int));
        dataTable.Columns.Add("OrderNote", typeof(string));
        dataTable.Columns.Add("OrderDelivery", typeof(bool));
        dataTable.Columns.Add("OrderAccountID", typeof(string));
        dataTable.Columns.Add("OrderReady", typeof(bool));
        dataTable.Columns.Add("OrderExported", typeof(bool));
        dataTable.Columns.Add("OrderHookCount", typeof(int));
        dataTable.Columns.Add("OrderCartonCount", typeof(int));
        dataTable.Columns.Add("OrderSlip", typeof(bool));
        dataTable.Columns.Add("OrderLockDateTime", typeof(DateTime));
        dataTable.Columns.Add("OrderLocked", typeof(bool));
        dataTable.Columns.Add("OrderUploaded", typeof(bool));
        dataTable.Columns.Add("OrderUpdatePackedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderItemsOrdered", typeof(decimal));
        dataTable.Columns.Add("OrderItemsPicked", typeof(decimal));
        dataTable.Columns.Add("OrderTotal", typeof(decimal));
        dataTable.Columns.Add("CreditInvoiceNum", typeof(string));
        dataTable.Columns.Add("CreditNote", typeof(string));
        dataTable.Columns.Add("CreditReasonID", typeof(int));
        dataTable.Columns.Add("SalesRepID", typeof(int));
        dataTable.Columns.Add("FreightCompanyID", typeof(int));
        dataTable.Columns.Add("OrderDiscount", typeof(decimal));
        dataTable.Columns.Add("OrdersLocationID", typeof(int));
        dataTable.Columns.Add("OrderPrinted", typeof(bool));
        dataTable.Columns.Add("OrderExportedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderSource", typeof(string));
        dataTable.Columns.Add("OrderTotalInc", typeof(decimal));
        dataTable.Columns.Add("OrderCreditID", typeof(decimal));
        dataTable.Columns.Add("OrderFreshCarton", typeof(int));
        dataTable.Columns.Add("OrderFrozenCarton", typeof(int));
        dataTable.Columns.Add("OrderPalletCount", typeof(int));
        dataTable.Columns.Add("OrderIsFromStore", typeof(bool));
        dataTable.Columns.Add("OrderCreatedSource", typeof(string));
        dataTable.Columns.Add("OrderIsSync", typeof(bool));
        dataTable.Columns.Add("OrderExportedProDoc", typeof(bool));
        dataTable.Columns.Add("OrderExportedDateProDoc", typeof(DateTime));
        dataTable.Columns.Add("OrderExportedSalesForce", typeof(bool));
        dataTable.Columns.Add("OrderExportedDateSalesForce", typeof(DateTime));
        dataTable.Columns.Add("OrderFirstPrintedDateTime", typeof(DateTime));
        dataTable.Columns.Add("SalesForceOrderSFID", typeof(string));
        dataTable.Columns.Add("IsGroupInvoicing", typeof(bool));
        dataTable.Columns.Add("OrderMYOBInv", typeof(string));
        dataTable.Columns.Add("OrderRemoteID", typeof(Guid));
        dataTable.Columns.Add("OrderCompanyDiscount", typeof(decimal));
        dataTable.Columns.Add("OrderPrintedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderWeightPicked", typeof(decimal));
        dataTable.Columns.Add("OrderPurchaseOrderNo", typeof(string));
        dataTable.Columns.Add("OrderConNoteNo", typeof(string));
        dataTable.Columns.Add("OrderPOAUploaded", typeof(bool));
        dataTable.Columns.Add("OrderASNUploaded", typeof(bool));
        dataTable.Columns.Add("OrderEmailedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderUpdatedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderCurrencyCode", typeof(string));
        dataTable.Columns.Add("OrderExchangeRate", typeof(decimal));
        dataTable.Columns.Add("OrderExchangeRateDate", typeof(DateTime));
        dataTable.Columns.Add("OrderExchangeRateDealNumber", typeof(string));
        dataTable.Columns.Add("OrderExchangeRateLocked", typeof(bool));
        dataTable.Columns.Add("OrderPOReceiveConfirmed", typeof(bool));
        dataTable.Columns.Add("OrderProcessed", typeof(bool));
        dataTable.Columns.Add("OrderProcessedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderEmailed", typeof(bool));
        dataTable.Columns.Add("OrderASNNumber", typeof(string));
        dataTable.Columns.Add("IncotermID", typeof(int));
        dataTable.Columns.Add("OrderEmailNotified", typeof(bool));
        dataTable.Columns.Add("OrderEmailNotifiedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderApplyFreight", typeof(bool));
        dataTable.Columns.Add("OrderBuyerCode", typeof(string));
        dataTable.Columns.Add("OrderSupplierCode", typeof(string));
        dataTable.Columns.Add("OrderShipToDCCode", typeof(string));
        dataTable.Columns.Add("OrderVersionNo", typeof(string));
        dataTable.Columns.Add("OrderDeliveryDate", typeof(DateTime));
        dataTable.Columns.Add("OrderLockMachine", typeof(string));
        dataTable.Columns.Add("OrderLockBy", typeof(string));
        dataTable.Columns.Add("PaymentTermID", typeof(int));
        dataTable.Columns.Add("OrderCreditDays", typeof(string));
        dataTable.Columns.Add("OrderPickSlipPrinted", typeof(bool));
        dataTable.Columns.Add("OrderPickSlipPrintedDate", typeof(DateTime));
        dataTable.Columns.Add("OrderExcludeReport", typeof(bool));
        dataTable.Columns.Add("OrderPriceReset", typeof(bool));
        dataTable.Columns.Add("OrderPriceResetDate", typeof(DateTime));
        dataTable.Columns.Add("ExternalOrderID", typeof(string));
        dataTable.Columns.Add("OrderConfirmationSMS", typeof(bool));
        dataTable.Columns.Add("OrderConfirmationSMSDate", typeof(DateTime));
        dataTable.Columns.Add("OrderExportedBC", typeof(bool));
        dataTable.Columns.Add("OrderExportedBCDate", typeof(DateTime));
        dataTable.Columns.Add("OrderManualDiscount", typeof(decimal));
        dataTable.Columns.Add("OrderTypeID", typeof(int));
        // LinkedOrderID is the one long column, matching BIGINT in #Source; every other ID here is
        // int.
        dataTable.Columns.Add("LinkedOrderID", typeof(long));
        dataTable.Columns.Add("PickUpLocation", typeof(string));
        dataTable.Columns.Add("FuelLevyApplied", typeof(bool));
        dataTable.Columns.Add("ExportedSyrelix", typeof(bool));
        dataTable.Columns.Add("ExportedSyrelixDate", typeof(DateTime));
        dataTable.Columns.Add("SyrelixOrderLocked", typeof(bool));
        dataTable.Columns.Add("SyrelixOrderDelayTimeStamp", typeof(DateTime));
        // The flag column is named by BULK_MERGE_MODIFIED_FLAG_FIELD; that name must equal a
        // #Source column, __MODIFIED__ being the only candidate, or the name mapping fails at
        // WriteToServer.
        dataTable.Columns.Add(BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool));
        return dataTable;
    }

    protected static DataTable CreateBulkDeleteTable()
    {
        // Holds just OrderID, the same column CreateDeleteSourceTempTable defines.
        var dataTable = new DataTable("Orders");
        dataTable.Columns.Add("OrderID", typeof(int));
        return dataTable;
    }

    protected static object LoadFromScalar(SqlCommand scCommand)
    {
        // Returns the first column of the first row, or null when the query yields no rows, as
        // ExecuteScalar does.
        return scCommand.ExecuteScalar();
    }

    /// <summary>
    /// Builds a record from the first row only. Any further rows are ignored, and null is returned
    /// when the result is empty.
    /// </summary>
    protected static DbSmsOrder LoadFromCommand(SqlCommand scCommand)
    {
        DbSmsOrder result = null;
        using (var sqlDataReader = scCommand.ExecuteReader())
        {
            try
            {
                // The DbSmsOrder reader constructor reads columns from the current row, so it must
                // run after a successful Read and before the reader closes.
                if (sqlDataReader.Read()) result = new DbSmsOrder(sqlDataReader);
            }
            finally
            {
                sqlDataReader.Close();
            }
        }
        return result;
    }
}
