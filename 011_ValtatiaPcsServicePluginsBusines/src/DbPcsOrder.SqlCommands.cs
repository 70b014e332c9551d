/*
 * Builds and runs the SQL Server commands that read and write rows of the [Order] table for
 * DbPcsOrder, either one row at a time or in bulk through a session temp table. Single-row work
 * uses CreateSelect, CreateCount, CreateInsert, CreateUpdate or CreateDelete to build a command
 * that the caller fills and runs. The LoadFrom helpers then turn a reader or scalar into results.
 * Bulk work runs in a fixed order on one connection and transaction: create #Source, load it with
 * rows shaped like CreateBulkMergeTable or CreateBulkDeleteTable, run CreateBulkMerge or
 * CreateBulkDelete, then drop #Source. Each blocking method has an async twin that issues the same
 * SQL.
 */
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
    public partial class DbPcsOrder : INotifyPropertyChanged
    {
        #region SQL производительности для операции MERGE (с помощью промежуточной временной таблицы)

        /// <summary>
        /// Creates the staging table that CreateBulkMerge reads as its source. The # prefix makes
        /// it a local temp table tied to this connection's session, so it must be filled, merged
        /// and dropped on the same scConnection. Calling this again before DropSourceTempTable
        /// fails because #Source already exists. __RecordIndex__ is an IDENTITY(0, 1) that the
        /// DataTable lacks, so staged rows get 0, 1, 2 in insertion order, and that number comes
        /// back in the merge OUTPUT. __MODIFIED__ is NOT NULL, so every loaded row needs a flag
        /// value.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"CREATE TABLE [#Source] ([OrderID] UNIQUEIDENTIFIER, [OrderDate] DATETIME, [OrderRequiredDate] DATETIME, [OrderReceivedDate] DATETIME, [OperatorCode] DECIMAL(29,9), [OrderIsCompleted] BIT, [OrderNote] NVARCHAR(MAX), [OrderIsExported] BIT, [OrderIsLocked] BIT, [OrderLockDatetime] DATETIME, [OrderIsInactive] BIT, [SupplierCode] NVARCHAR(MAX), [OrderNumber] NVARCHAR(MAX), [OrderInvoiceNumber] NVARCHAR(MAX), [OrderBillTo] NVARCHAR(MAX), [OrderShipTo] NVARCHAR(MAX), [OrderShippingCost] DECIMAL(29,9), [OrderOtherCost] DECIMAL(29,9), [OrderInternalNote] NVARCHAR(MAX), [OrderShipTo1] NVARCHAR(MAX), [OrderShipTo2] NVARCHAR(MAX), [OrderShipTo3] NVARCHAR(MAX), [OrderIsCollect] BIT, [OrderTemperature] DECIMAL(29,9), [OrderIsCredit] BIT, [OrderParentID] UNIQUEIDENTIFIER, [OrderIsHalal] BIT, [OrderBatchDescription] NVARCHAR(MAX), [OrderBatchComment] NVARCHAR(MAX), [OrderCondition] BIT, [OrderIsSent] BIT, [OrderLocation] BIGINT, [ExternalOrderID] NVARCHAR(MAX), [OrderExportedBC] BIT, [OrderExportedBCDate] DATETIME2(7), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Runs the same SQL as CreateMergeSourceTempTable without blocking, and the same
        /// one-table-per-session rule applies.
        /// </summary>
        protected async static Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"CREATE TABLE [#Source] ([OrderID] UNIQUEIDENTIFIER, [OrderDate] DATETIME, [OrderRequiredDate] DATETIME, [OrderReceivedDate] DATETIME, [OperatorCode] DECIMAL(29,9), [OrderIsCompleted] BIT, [OrderNote] NVARCHAR(MAX), [OrderIsExported] BIT, [OrderIsLocked] BIT, [OrderLockDatetime] DATETIME, [OrderIsInactive] BIT, [SupplierCode] NVARCHAR(MAX), [OrderNumber] NVARCHAR(MAX), [OrderInvoiceNumber] NVARCHAR(MAX), [OrderBillTo] NVARCHAR(MAX), [OrderShipTo] NVARCHAR(MAX), [OrderShippingCost] DECIMAL(29,9), [OrderOtherCost] DECIMAL(29,9), [OrderInternalNote] NVARCHAR(MAX), [OrderShipTo1] NVARCHAR(MAX), [OrderShipTo2] NVARCHAR(MAX), [OrderShipTo3] NVARCHAR(MAX), [OrderIsCollect] BIT, [OrderTemperature] DECIMAL(29,9), [OrderIsCredit] BIT, [OrderParentID] UNIQUEIDENTIFIER, [OrderIsHalal] BIT, [OrderBatchDescription] NVARCHAR(MAX), [OrderBatchComment] NVARCHAR(MAX), [OrderCondition] BIT, [OrderIsSent] BIT, [OrderLocation] BIGINT, [ExternalOrderID] NVARCHAR(MAX), [OrderExportedBC] BIT, [OrderExportedBCDate] DATETIME2(7), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Creates a #Source holding only OrderID, for CreateBulkDelete to join against. It uses
        /// the same name as the merge staging table, so only one of the two can exist on a
        /// connection at a time, and DropSourceTempTable removes either one.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"CREATE TABLE [#Source] ([OrderID] UNIQUEIDENTIFIER)";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async form of CreateDeleteSourceTempTable with identical SQL.
        /// </summary>
        protected async static Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"CREATE TABLE [#Source] ([OrderID] UNIQUEIDENTIFIER)";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Drops whichever #Source table was created on this connection. It must run on the same
        /// connection as the create, and it fails if no #Source exists. Dropping lets a later bulk
        /// operation create #Source again on that connection.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"DROP TABLE [#Source]";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                scCommand.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Async form of DropSourceTempTable, with the same requirement that #Source exists on this
        /// connection.
        /// </summary>
        protected async static Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"DROP TABLE [#Source]";
            using (SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction))
            {
                scCommand.CommandTimeout = SQLTIMEOUT;
                await scCommand.ExecuteNonQueryAsync();
            }
        }

        /// <summary>
        /// Gives the in-memory shape of the rows to stage in #Source for a merge: the same data
        /// columns in the same order as the temp table, plus the flag column named by
        /// BULK_MERGE_MODIFIED_FLAG_FIELD. A true flag lets CreateBulkMerge update a matched row.
        /// __RecordIndex__ is left out because the database assigns it.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            return new DataTable("Order") { Columns = {
                {"OrderID", typeof(Guid)}, {"OrderDate", typeof(DateTime)}, {"OrderRequiredDate", typeof(DateTime)}, {"OrderReceivedDate", typeof(DateTime)}, {"OperatorCode", typeof(decimal)}, {"OrderIsCompleted", typeof(bool)}, {"OrderNote", typeof(string)}, {"OrderIsExported", typeof(bool)}, {"OrderIsLocked", typeof(bool)}, {"OrderLockDatetime", typeof(DateTime)}, {"OrderIsInactive", typeof(bool)}, {"SupplierCode", typeof(string)}, {"OrderNumber", typeof(string)}, {"OrderInvoiceNumber", typeof(string)}, {"OrderBillTo", typeof(string)}, {"OrderShipTo", typeof(string)}, {"OrderShippingCost", typeof(decimal)}, {"OrderOtherCost", typeof(decimal)}, {"OrderInternalNote", typeof(string)}, {"OrderShipTo1", typeof(string)}, {"OrderShipTo2", typeof(string)}, {"OrderShipTo3", typeof(string)}, {"OrderIsCollect", typeof(bool)}, {"OrderTemperature", typeof(decimal)}, {"OrderIsCredit", typeof(bool)}, {"OrderParentID", typeof(Guid)}, {"OrderIsHalal", typeof(bool)}, {"OrderBatchDescription", typeof(string)}, {"OrderBatchComment", typeof(string)}, {"OrderCondition", typeof(bool)}, {"OrderIsSent", typeof(bool)}, {"OrderLocation", typeof(long)}, {"ExternalOrderID", typeof(string)}, {"OrderExportedBC", typeof(bool)}, {"OrderExportedBCDate", typeof(DateTime)}, {BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool)}
            } };
        }

        /// <summary>
        /// Row shape for bulk deletes: only the OrderID key, matching the one-column #Source from
        /// CreateDeleteSourceTempTable.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("Order") { Columns = {
                {"OrderID", typeof(Guid)}
            } };
        }

        /// <summary>
        /// Returns the first column of the first row. The result is null when the query yields no
        /// rows and DBNull.Value when that value is SQL NULL; for a CreateCount command the boxed
        /// result is an int.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        /// <summary>
        /// Async form of LoadFromScalar, with the same null and DBNull outcomes.
        /// </summary>
        protected async static Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return await scCommand.ExecuteScalarAsync();
        }

        /// <summary>
        /// Builds at most one entity. The first row, if any, goes to the DbPcsOrder constructor
        /// that reads the reader's current row, and any further rows are ignored. It returns null
        /// when the query yields no rows, so callers must check before use.
        /// </summary>
        protected static DbPcsOrder LoadFromCommand(SqlCommand scCommand)
        {
            DbPcsOrder dbpEntity = null;
            using (SqlDataReader sdrReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (sdrReader.Read())
                    {
                        dbpEntity = new DbPcsOrder(sdrReader);
                    }
                }
                finally
                {
                    // Closing in finally frees the connection for the next command even when the
                    // constructor throws. A connection without multiple active result sets allows
                    // only one open reader.
                    sdrReader.Close();
                }
            }
            return dbpEntity;
        }

        /// <summary>
        /// Async form of LoadFromCommand. The command starts asynchronously but rows are read with
        /// the blocking Read, and the result is null when no row comes back.
        /// </summary>
        protected async static Task<DbPcsOrder> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbPcsOrder dbpEntity = null;
            using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    if (sdrReader.Read())
                    {
                        dbpEntity = new DbPcsOrder(sdrReader);
                    }
                }
                finally
                {
                    sdrReader.Close();
                }
            }
            return dbpEntity;
        }

        /// <summary>
        /// Builds one entity per row, in reader order; an empty result gives an empty list rather
        /// than null.
        /// </summary>
        protected static List<DbPcsOrder> LoadFromCommandList(SqlCommand scCommand)
        {
            List<DbPcsOrder> lstEntities = new List<DbPcsOrder>();
            using (SqlDataReader sdrReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (sdrReader.Read())
                    {
                        lstEntities.Add(new DbPcsOrder(sdrReader));
                    }
                }
                finally
                {
                    sdrReader.Close();
                }
            }
            return lstEntities;
        }

        /// <summary>
        /// Async form of LoadFromCommandList, with the same ordering and empty-list result.
        /// </summary>
        protected async static Task<List<DbPcsOrder>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            List<DbPcsOrder> lstEntities = new List<DbPcsOrder>();
            using (SqlDataReader sdrReader = await scCommand.ExecuteReaderAsync())
            {
                try
                {
                    while (sdrReader.Read())
                    {
                        lstEntities.Add(new DbPcsOrder(sdrReader));
                    }
                }
                finally
                {
                    sdrReader.Close();
                }
            }
            return lstEntities;
        }

        /// <summary>
        /// Creates a typed parameter with its value already set. To send SQL NULL, pass
        /// DBNull.Value, because a null Value leaves the parameter treated as not supplied.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType) { Value = objValue };
        }

        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"SELECT COUNT(*)\r\nFROM [Order]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSql += $"\r\nWHERE ({String.Join(")\r\nAND (", astrWhere)})";
            }
            SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                // Every placeholder used in astrWhere needs a matching parameter here. A
                // SqlParameter already in another command's collection cannot be added again.
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Passes a limit of -1, which selects without TOP, so every matching row is returned.
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Selects the column list that the DbPcsOrder reader constructor expects, with an optional
        /// filter, sort and row cap. intLimit below zero omits TOP; zero or more emits TOP (n), so
        /// 0 returns no rows and 25 returns at most 25. astrSort entries are raw ORDER BY terms
        /// joined with commas, for example {"[OrderDate] DESC", "[OrderNumber]"}. Without a sort,
        /// TOP picks rows in no defined order.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql;
            if (intLimit < 0)
            {
                strSql = $"SELECT ";
            }
            else
            {
                strSql = $"SELECT TOP ({intLimit}) ";
            }
            strSql += $"[OrderID], [OrderDate], [OrderRequiredDate], [OrderReceivedDate], [OperatorCode], [OrderIsCompleted], [OrderNote], [OrderIsExported], [OrderIsLocked], [OrderLockDatetime], [OrderIsInactive], [SupplierCode], [OrderNumber], [OrderInvoiceNumber], [OrderBillTo], [OrderShipTo], [OrderShippingCost], [OrderOtherCost], [OrderInternalNote], [OrderShipTo1], [OrderShipTo2], [OrderShipTo3], [OrderIsCollect], [OrderTemperature], [OrderIsCredit], [OrderParentID], [OrderIsHalal], [OrderBatchDescription], [OrderBatchComment], [OrderCondition], [OrderIsSent], [OrderLocation], [ExternalOrderID], [OrderExportedBC], [OrderExportedBCDate]\r\nFROM [Order]";
            if (astrWhere != null && astrWhere.Length > 0)
            {
                strSql += $"\r\nWHERE ({String.Join(")\r\nAND (", astrWhere)})";
            }
            if (astrSort != null && astrSort.Length > 0)
            {
                strSql += $"\r\nORDER BY {String.Join(", ", astrSort)}";
            }
            SqlCommand scCommand = new SqlCommand(strSql, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (aspParams != null && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        /// <summary>
        /// Returns an insert for every column, with typed parameters that have no values yet. The
        /// caller sets each Value before executing, using DBNull.Value for NULL.
        /// </summary>
        protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"INSERT INTO [Order] ([OrderID], [OrderDate], [OrderRequiredDate], [OrderReceivedDate], [OperatorCode], [OrderIsCompleted], [OrderNote], [OrderIsExported], [OrderIsLocked], [OrderLockDatetime], [OrderIsInactive], [SupplierCode], [OrderNumber], [OrderInvoiceNumber], [OrderBillTo], [OrderShipTo], [OrderShippingCost], [OrderOtherCost], [OrderInternalNote], [OrderShipTo1], [OrderShipTo2], [OrderShipTo3], [OrderIsCollect], [OrderTemperature], [OrderIsCredit], [OrderParentID], [OrderIsHalal], [OrderBatchDescription], [OrderBatchComment], [OrderCondition], [OrderIsSent], [OrderLocation], [ExternalOrderID], [OrderExportedBC], [OrderExportedBCDate])\r\nVALUES (@OrderID, @OrderDate, @OrderRequiredDate, @OrderReceivedDate, @OperatorCode, @OrderIsCompleted, @OrderNote, @OrderIsExported, @OrderIsLocked, @OrderLockDatetime, @OrderIsInactive, @SupplierCode, @OrderNumber, @OrderInvoiceNumber, @OrderBillTo, @OrderShipTo, @OrderShippingCost, @OrderOtherCost, @OrderInternalNote, @OrderShipTo1, @OrderShipTo2, @OrderShipTo3, @OrderIsCollect, @OrderTemperature, @OrderIsCredit, @OrderParentID, @OrderIsHalal, @OrderBatchDescription, @OrderBatchComment, @OrderCondition, @OrderIsSent, @OrderLocation, @ExternalOrderID, @OrderExportedBC, @OrderExportedBCDate)";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = {
                new SqlParameter("@OrderID", SqlDbType.UniqueIdentifier), new SqlParameter("@OrderDate", SqlDbType.DateTime), new SqlParameter("@OrderRequiredDate", SqlDbType.DateTime), new SqlParameter("@OrderReceivedDate", SqlDbType.DateTime), new SqlParameter("@OperatorCode", SqlDbType.Decimal), new SqlParameter("@OrderIsCompleted", SqlDbType.Bit), new SqlParameter("@OrderNote", SqlDbType.NVarChar), new SqlParameter("@OrderIsExported", SqlDbType.Bit), new SqlParameter("@OrderIsLocked", SqlDbType.Bit), new SqlParameter("@OrderLockDatetime", SqlDbType.DateTime), new SqlParameter("@OrderIsInactive", SqlDbType.Bit), new SqlParameter("@SupplierCode", SqlDbType.NVarChar), new SqlParameter("@OrderNumber", SqlDbType.NVarChar), new SqlParameter("@OrderInvoiceNumber", SqlDbType.NVarChar), new SqlParameter("@OrderBillTo", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo", SqlDbType.NVarChar), new SqlParameter("@OrderShippingCost", SqlDbType.Decimal), new SqlParameter("@OrderOtherCost", SqlDbType.Decimal), new SqlParameter("@OrderInternalNote", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo1", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo2", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo3", SqlDbType.NVarChar), new SqlParameter("@OrderIsCollect", SqlDbType.Bit), new SqlParameter("@OrderTemperature", SqlDbType.Decimal), new SqlParameter("@OrderIsCredit", SqlDbType.Bit), new SqlParameter("@OrderParentID", SqlDbType.UniqueIdentifier), new SqlParameter("@OrderIsHalal", SqlDbType.Bit), new SqlParameter("@OrderBatchDescription", SqlDbType.NVarChar), new SqlParameter("@OrderBatchComment", SqlDbType.NVarChar), new SqlParameter("@OrderCondition", SqlDbType.Bit), new SqlParameter("@OrderIsSent", SqlDbType.Bit), new SqlParameter("@OrderLocation", SqlDbType.BigInt), new SqlParameter("@ExternalOrderID", SqlDbType.NVarChar), new SqlParameter("@OrderExportedBC", SqlDbType.Bit), new SqlParameter("@OrderExportedBCDate", SqlDbType.DateTime2)
            } };
        }

        protected static SqlCommand CreateUpdate(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"UPDATE [Order]\r\nSET [OrderDate] = @OrderDate, [OrderRequiredDate] = @OrderRequiredDate, [OrderReceivedDate] = @OrderReceivedDate, [OperatorCode] = @OperatorCode, [OrderIsCompleted] = @OrderIsCompleted, [OrderNote] = @OrderNote, [OrderIsExported] = @OrderIsExported, [OrderIsLocked] = @OrderIsLocked, [OrderLockDatetime] = @OrderLockDatetime, [OrderIsInactive] = @OrderIsInactive, [SupplierCode] = @SupplierCode, [OrderNumber] = @OrderNumber, [OrderInvoiceNumber] = @OrderInvoiceNumber, [OrderBillTo] = @OrderBillTo, [OrderShipTo] = @OrderShipTo, [OrderShippingCost] = @OrderShippingCost, [OrderOtherCost] = @OrderOtherCost, [OrderInternalNote] = @OrderInternalNote, [OrderShipTo1] = @OrderShipTo1, [OrderShipTo2] = @OrderShipTo2, [OrderShipTo3] = @OrderShipTo3, [OrderIsCollect] = @OrderIsCollect, [OrderTemperature] = @OrderTemperature, [OrderIsCredit] = @OrderIsCredit, [OrderParentID] = @OrderParentID, [OrderIsHalal] = @OrderIsHalal, [OrderBatchDescription] = @OrderBatchDescription, [OrderBatchComment] = @OrderBatchComment, [OrderCondition] = @OrderCondition, [OrderIsSent] = @OrderIsSent, [OrderLocation] = @OrderLocation, [ExternalOrderID] = @ExternalOrderID, [OrderExportedBC] = @OrderExportedBC, [OrderExportedBCDate] = @OrderExportedBCDate\r\nWHERE ([OrderID] = @OrderID)";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = {
                new SqlParameter("@OrderID", SqlDbType.UniqueIdentifier), new SqlParameter("@OrderDate", SqlDbType.DateTime), new SqlParameter("@OrderRequiredDate", SqlDbType.DateTime), new SqlParameter("@OrderReceivedDate", SqlDbType.DateTime), new SqlParameter("@OperatorCode", SqlDbType.Decimal), new SqlParameter("@OrderIsCompleted", SqlDbType.Bit), new SqlParameter("@OrderNote", SqlDbType.NVarChar), new SqlParameter("@OrderIsExported", SqlDbType.Bit), new SqlParameter("@OrderIsLocked", SqlDbType.Bit), new SqlParameter("@OrderLockDatetime", SqlDbType.DateTime), new SqlParameter("@OrderIsInactive", SqlDbType.Bit), new SqlParameter("@SupplierCode", SqlDbType.NVarChar), new SqlParameter("@OrderNumber", SqlDbType.NVarChar), new SqlParameter("@OrderInvoiceNumber", SqlDbType.NVarChar), new SqlParameter("@OrderBillTo", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo", SqlDbType.NVarChar), new SqlParameter("@OrderShippingCost", SqlDbType.Decimal), new SqlParameter("@OrderOtherCost", SqlDbType.Decimal), new SqlParameter("@OrderInternalNote", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo1", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo2", SqlDbType.NVarChar), new SqlParameter("@OrderShipTo3", SqlDbType.NVarChar), new SqlParameter("@OrderIsCollect", SqlDbType.Bit), new SqlParameter("@OrderTemperature", SqlDbType.Decimal), new SqlParameter("@OrderIsCredit", SqlDbType.Bit), new SqlParameter("@OrderParentID", SqlDbType.UniqueIdentifier), new SqlParameter("@OrderIsHalal", SqlDbType.Bit), new SqlParameter("@OrderBatchDescription", SqlDbType.NVarChar), new SqlParameter("@OrderBatchComment", SqlDbType.NVarChar), new SqlParameter("@OrderCondition", SqlDbType.Bit), new SqlParameter("@OrderIsSent", SqlDbType.Bit), new SqlParameter("@OrderLocation", SqlDbType.BigInt), new SqlParameter("@ExternalOrderID", SqlDbType.NVarChar), new SqlParameter("@OrderExportedBC", SqlDbType.Bit), new SqlParameter("@OrderExportedBCDate", SqlDbType.DateTime2)
            } };
        }

        protected static SqlCommand CreateDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"DELETE FROM [Order]\r\nWHERE [OrderID] = @OrderID";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = {
                new SqlParameter("@OrderID", SqlDbType.UniqueIdentifier)
            } };
        }

        /// <summary>
        /// Builds one MERGE from #Source into [Order], with clauses chosen by the flags. Rows pair
        /// when their OrderIDs are equal or both NULL, narrowed by equality on each partition
        /// field. blnInsert adds source rows with no partner, blnUpdate rewrites partners whose
        /// modified flag is 1, and blnDelete removes target rows with no source partner. At least
        /// one flag must be true, since a MERGE needs a WHEN clause. The caller fills #Source first
        /// and then reads the returned pairs of action and record index.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"DECLARE @Output TABLE([__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [Order] AS d\r\nUSING [#Source] AS s\r\nON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))\r\n";
            // Escapes each partition field and adds it to the match condition. With
            // {"OrderLocation"} the ON clause gains AND (d.[OrderLocation] = s.[OrderLocation]),
            // so a source row only pairs with a target row in the same location.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                strSql += $"AND ({String.Join(") AND (", astrPartitionFields.Select(strField => $"d.{EscapeSqlName(strField)} = s.{EscapeSqlName(strField)}").ToArray())})\r\n";
            }
            if (blnInsert)
            {
                strSql += $"WHEN NOT MATCHED BY TARGET\r\n";
                strSql += $"    THEN INSERT ([OrderID], [OrderDate], [OrderRequiredDate], [OrderReceivedDate], [OperatorCode], [OrderIsCompleted], [OrderNote], [OrderIsExported], [OrderIsLocked], [OrderLockDatetime], [OrderIsInactive], [SupplierCode], [OrderNumber], [OrderInvoiceNumber], [OrderBillTo], [OrderShipTo], [OrderShippingCost], [OrderOtherCost], [OrderInternalNote], [OrderShipTo1], [OrderShipTo2], [OrderShipTo3], [OrderIsCollect], [OrderTemperature], [OrderIsCredit], [OrderParentID], [OrderIsHalal], [OrderBatchDescription], [OrderBatchComment], [OrderCondition], [OrderIsSent], [OrderLocation], [ExternalOrderID], [OrderExportedBC], [OrderExportedBCDate])\r\n";
                strSql += $"    VALUES (s.[OrderID], s.[OrderDate], s.[OrderRequiredDate], s.[OrderReceivedDate], s.[OperatorCode], s.[OrderIsCompleted], s.[OrderNote], s.[OrderIsExported], s.[OrderIsLocked], s.[OrderLockDatetime], s.[OrderIsInactive], s.[SupplierCode], s.[OrderNumber], s.[OrderInvoiceNumber], s.[OrderBillTo], s.[OrderShipTo], s.[OrderShippingCost], s.[OrderOtherCost], s.[OrderInternalNote], s.[OrderShipTo1], s.[OrderShipTo2], s.[OrderShipTo3], s.[OrderIsCollect], s.[OrderTemperature], s.[OrderIsCredit], s.[OrderParentID], s.[OrderIsHalal], s.[OrderBatchDescription], s.[OrderBatchComment], s.[OrderCondition], s.[OrderIsSent], s.[OrderLocation], s.[ExternalOrderID], s.[OrderExportedBC], s.[OrderExportedBCDate])\r\n";
            }
            if (blnDelete)
            {
                // Limits deletes to target rows in the chosen partition. The value comes from a
                // parameter named @ plus the raw field name, for example @OrderLocation. This
                // method does not add that parameter, so the caller must add one per partition
                // field before executing. Without partition fields, every [Order] row absent from
                // #Source is deleted.
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    strSql += $"WHEN NOT MATCHED BY SOURCE AND ({String.Join(") AND (", astrPartitionFields.Select(strField => $"d.{EscapeSqlName(strField)} = @{strField}").ToArray())})\r\n";
                }
                else
                {
                    strSql += $"WHEN NOT MATCHED BY SOURCE\r\n";
                }
                strSql += $"    THEN DELETE\r\n";
            }
            if (blnUpdate)
            {
                // Matched rows whose flag is 0 are neither updated nor reported in the output, so
                // unchanged rows cause no write.
                strSql += $"WHEN MATCHED AND {EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD)} = 1\r\n";
                strSql += $"    THEN UPDATE SET d.[OrderDate] = s.[OrderDate], d.[OrderRequiredDate] = s.[OrderRequiredDate], d.[OrderReceivedDate] = s.[OrderReceivedDate], d.[OperatorCode] = s.[OperatorCode], d.[OrderIsCompleted] = s.[OrderIsCompleted], d.[OrderNote] = s.[OrderNote], d.[OrderIsExported] = s.[OrderIsExported], d.[OrderIsLocked] = s.[OrderIsLocked], d.[OrderLockDatetime] = s.[OrderLockDatetime], d.[OrderIsInactive] = s.[OrderIsInactive], d.[SupplierCode] = s.[SupplierCode], d.[OrderNumber] = s.[OrderNumber], d.[OrderInvoiceNumber] = s.[OrderInvoiceNumber], d.[OrderBillTo] = s.[OrderBillTo], d.[OrderShipTo] = s.[OrderShipTo], d.[OrderShippingCost] = s.[OrderShippingCost], d.[OrderOtherCost] = s.[OrderOtherCost], d.[OrderInternalNote] = s.[OrderInternalNote], d.[OrderShipTo1] = s.[OrderShipTo1], d.[OrderShipTo2] = s.[OrderShipTo2], d.[OrderShipTo3] = s.[OrderShipTo3], d.[OrderIsCollect] = s.[OrderIsCollect], d.[OrderTemperature] = s.[OrderTemperature], d.[OrderIsCredit] = s.[OrderIsCredit], d.[OrderParentID] = s.[OrderParentID], d.[OrderIsHalal] = s.[OrderIsHalal], d.[OrderBatchDescription] = s.[OrderBatchDescription], d.[OrderBatchComment] = s.[OrderBatchComment], d.[OrderCondition] = s.[OrderCondition], d.[OrderIsSent] = s.[OrderIsSent], d.[OrderLocation] = s.[OrderLocation], d.[ExternalOrderID] = s.[ExternalOrderID], d.[OrderExportedBC] = s.[OrderExportedBC], d.[OrderExportedBCDate] = s.[OrderExportedBCDate]\r\n";
            }
            // $action yields INSERT, UPDATE or DELETE for each affected row. Deletes have no
            // source row, so their record index is NULL. Collecting into @Output and selecting it
            // returns these pairs as a result set, which lets the caller tie inserts and updates
            // back to staged rows by __RecordIndex__.
            strSql += $"OUTPUT $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strSql += $"SELECT * FROM @Output";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Deletes every [Order] row that joins to a staged OrderID, using the merge's pairing of
        /// equal IDs or NULL on both sides. One staged NULL therefore removes all rows with a NULL
        /// OrderID. Duplicate staged IDs still delete each target row once, and ExecuteNonQuery
        /// returns the count removed.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSql = $"DELETE d\r\nFROM [Order] d\r\nINNER JOIN [#Source] s ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))";
            return new SqlCommand(strSql, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps a name in brackets and doubles any closing bracket, so "Order]X" becomes
        /// [Order]]X]. This keeps a bracket inside a partition field name from ending the
        /// identifier early. The name must not be null.
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return $"[{strName.Replace("]", "]]")}]";
        }

        #endregion
        
        /// <summary>
        /// Passes straight through to _OrderLines; the setter stores the given list reference as it
        /// is.
        /// </summary>
        public List<DbPcsOrderDetail> OrderLines { get => _OrderLines; set => _OrderLines = value; }

        /// <summary>
        /// Passes straight through to _Supplier, with no logic beyond reading or assigning the
        /// field.
        /// </summary>
        public DbPcsSupplier Supplier { get => _Supplier; set => _Supplier = value; }
    }
}
