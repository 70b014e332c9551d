/*
 * Moves DbSmsCompany records between arrays and the Company table through a session-local
 * temporary table named #Source. For a bulk delete, BulkDelete creates a one-column #Source, fills
 * it by SqlBulkCopy from a DataTable, runs the delete command from CreateBulkDelete, then drops
 * the table. For a bulk merge, CreateMergeSourceTempTable must run first on the same connection
 * and transaction, then UploadMergeRecordsToTemp. ProcessMerge then reads the merge command's
 * output rows to write back generated CompanyID values and count actions. Loading and
 * command-building helpers wrap readers and scalars around dynamically assembled SELECT and COUNT
 * statements.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    /// <summary>
    /// Provides an object representation of the <c>dbo.Company</c> table.
    /// </summary>
    partial class DbSmsCompany : INotifyPropertyChanged
    {

        /// <summary>
        /// Bulk deletes an array of <see cref="DbSmsCompany">DbSmsCompany</see> objects from the recordsource.
        /// </summary>
        /// <param name="atRecords">An array of <see cref="DbSmsCompany">DbSmsCompany</see> objects to be deleted.</param>
        /// <param name="scConnection">An open SQL connection to be used for the bulk delete.</param>
        /// <param name="stTransaction">An optional SQL transaction to be used for bulk delete.</param>
        /// <returns>An <c>Integer</c> containing the number of records deleted.</returns>
        /// <remarks>This function will bulk delete the supplied array of <c>DbSmsCompany</c> objects from the 
        /// <c>dbo.Company</c> table.</remarks>
        protected static int BulkDelete(DbSmsCompany[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {

            // Stays at zero unless the delete command completes, so a failure never reports a
            // partial count.
            int intDeleted = default;
            // Holds any failure from the upload or the delete so that the finally block can choose
            // whether to drop #Source before the exception is rethrown.
            Exception exError = null;

            // Created outside the try, so if #Source cannot be created the exception propagates at
            // once and no drop is attempted. If a #Source from an earlier call is still on this
            // connection, this CREATE fails because the name is already in use.
            CreateDeleteSourceTempTable(scConnection, stTransaction);

            try
            {
                // The rows are built in array order; SetRowDelete fills only the CompanyID column
                // that CreateBulkDeleteTable defines. An empty array gives an empty table, so
                // nothing is uploaded, but the delete command still runs.
                using (DataTable dt = CreateBulkDeleteTable())
                {
                    foreach (var trec in atRecords)
                    {
                        var dr = dt.NewRow();
                        trec.SetRowDelete(dr);
                        dt.Rows.Add(dr);
                    }
                    // The bulk copy must use the same connection and transaction as the CREATE
                    // TABLE, since a #-prefixed temporary table is visible only to the session
                    // that created it.
                    using (var sbc = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                    {
                        // Explicitly specifying the destination table is required, because table names don't match.
                        sbc.DestinationTableName = "#Source";
                        // Columns are mapped by name rather than position, so each DataTable
                        // column must have a matching #Source column of the same name, or
                        // WriteToServer throws.
                        foreach (DataColumn dc in dt.Columns)
                            sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dc.ColumnName, dc.ColumnName));
                        sbc.WriteToServer(dt);
                    }
                }

                // The delete statement comes from CreateBulkDelete, and its ExecuteNonQuery result
                // becomes the return value, which is the number of rows the server reports as
                // affected.
                using (SqlCommand scDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    intDeleted = scDelete.ExecuteNonQuery();
                }
            }
            catch (Exception ex)
            {
                // A null atRecords also lands here, raising a NullReferenceException at the
                // foreach. It follows the same drop-then-rethrow path as any other failure.
                exError = ex;
            }
            finally
            {
                // #Source is dropped after success, or after a failure when no transaction was
                // supplied. After a failure inside a transaction the drop is skipped, so #Source
                // is left for the caller's handling of that transaction.
                if (exError is null || stTransaction is null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }

            // Rethrown only after the finally block has run, so the caller sees the original
            // exception object once cleanup is done.
            if (exError != null)
            {
                throw exError;
            }

            return intDeleted;

        }

        /// <summary>
        /// Processes a bulk merge by executing a statement and capturing the results.
        /// </summary>
        /// <param name="atRecords">An array of <c>DbSmsCompany</c> objects to be returned by the operation.</param>
        /// <param name="scMerge">A <c>SqlCommand</c> object to be executed.</param>
        /// <param name="scConnection">An open SQL connection to be used for capturing the merge results.</param>
        /// <param name="stTransaction">An optional SQL transaction to be used for capturing the merge results.</param>
        /// <returns>A new <see cref="Changes">Changes</see> object.</returns>
        protected static Changes ProcessMerge(DbSmsCompany[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction)
        {

            // Each counter grows by one for each output row whose action text matches its case. An
            // empty result set returns a Changes of 0, 0, 0.
            int intInserted = default;
            int intUpdated = default;
            int intDeleted = default;

            // The merge command's result set is read by ordinal: column 0 is a CompanyID, column 1
            // is the action name, and column 2 is a nullable position in atRecords.
            using (var drMerge = scMerge.ExecuteReader())
            {
                try
                {
                    while (drMerge.Read())
                    {
                        // A non-null column 2 is used directly as an array index, so it must be
                        // zero-based and within atRecords. The #Source identity column
                        // __RecordIndex__ starts at 0 and steps by 1, which lines up with array
                        // positions when rows are uploaded in array order. For example, the row
                        // (57, "INSERT", 2) sets atRecords[2].CompanyID to 57. A row with a null
                        // index still counts toward its action but changes no record.
                        if (!drMerge.IsDBNull(2))
                            atRecords[Conversions.ToInteger(drMerge[2])].CompanyID = Conversions.ToInteger(drMerge[0]);
                        // Matching is case-insensitive because of ToLower, so "INSERT" and
                        // "Insert" both count as inserts. Any other action text is read but
                        // counted nowhere.
                        switch (Conversions.ToString(drMerge[1]).ToLower())
                        {
                            case "insert":
                                intInserted += 1;
                                break;
                            case "update":
                                intUpdated += 1;
                                break;
                            case "delete":
                                intDeleted += 1;
                                break;
                        }
                    }
                }
                finally
                {
                    drMerge.Close();
                }
            }

            // Changes takes the counts as inserted, updated and deleted. For example, two insert
            // rows and one update row give Changes(2, 1, 0).
            return new Changes(intInserted, intUpdated, intDeleted);

        }

        /// <summary>
        /// Uploads <see cref="DbSmsCompany">DbSmsCompany</see> objects to the temporary source table for bulk merge.
        /// </summary>
        /// <param name="atRecords">An array of <see cref="DbSmsCompany">DbSmsCompany</see> objects to be merged.</param>
        /// <param name="scConnection">An open SQL connection to be used for the bulk merge.</param>
        /// <param name="stTransaction">An optional SQL transaction to be used for bulk merge.</param>
        protected static void UploadMergeRecordsToTemp(DbSmsCompany[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {

            // #Source must already exist on this connection from CreateMergeSourceTempTable. The
            // DataTable has no __RecordIndex__ column, so the server assigns that identity to each
            // row as it is written.
            using (DataTable dt = CreateBulkMergeTable())
            {
                foreach (var trec in atRecords)
                {
                    var dr = dt.NewRow();
                    trec.SetRowMerge(dr);
                    dt.Rows.Add(dr);
                }
                // The same connection and transaction must be passed here as were used to create
                // #Source; a different session cannot see the temporary table.
                using (var sbc = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                {
                    // Explicitly specifying the destination table is required, because table names don't match.
                    sbc.DestinationTableName = "#Source";
                    // Mapping is by name, so the column named by BULK_MERGE_MODIFIED_FLAG_FIELD
                    // has to match a #Source column name for WriteToServer to succeed. Because
                    // __MODIFIED__ is NOT NULL, every row needs a value in that flag column.
                    foreach (DataColumn dc in dt.Columns)
                        sbc.ColumnMappings.Add(new SqlBulkCopyColumnMapping(dc.ColumnName, dc.ColumnName));
                    sbc.WriteToServer(dt);
                }
            }

        }

        /// <summary>
        /// Creates the merge staging table. Its data columns must keep the same names as
        /// CreateBulkMergeTable so the by-name bulk copy mappings resolve. Calling it again before
        /// DropSourceTempTable fails because #Source already exists in the session.
        /// </summary>
        protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // Variable-length text is declared as MAX so uploads are not truncated.
            // __RecordIndex__ is an IDENTITY(0, 1) column filled by the server in upload order,
            // which gives ProcessMerge its zero-based positions into the record array.
            string strSQL = "" +
                "CREATE TABLE [#Source] (" +
                "[CompanyID] INT" +
                ", [SuburbID] INT" +
                ", [CompanyName] NVARCHAR(MAX)" +
                ", [CompanyAddress] VARCHAR(MAX)" +
                ", [StateID] INT" +
                ", [CompanyPricingLevel] SMALLINT" +
                ", [CompanyInactive] BIT" +
                ", [CompanyWebsite] VARCHAR(MAX)" +
                ", [CompanyTruckRunNo] INT" +
                ", [CompanyDeliveryPriority] INT" +
                ", [CompanyTerminalNo] BIGINT" +
                ", [CompanyTypeID] SMALLINT" +
                ", [CompanyCode] VARCHAR(MAX)" +
                ", [CompanyPostalAddress] VARCHAR(MAX)" +
                ", [CompanyStatus] SMALLINT" +
                ", [CompanyEditDate] DATETIME" +
                ", [CompanyRebate] SMALLMONEY" +
                ", [GroupID] INT" +
                ", [CompanyCreditDays] VARCHAR(MAX)" +
                ", [CompanyRequiresOrderNo] BIT" +
                ", [CompanyEmailAddress] VARCHAR(MAX)" +
                ", [CompanyFax] VARCHAR(MAX)" +
                ", [CompanyTel] VARCHAR(MAX)" +
                ", [CompanyCustomText3] VARCHAR(MAX)" +
                ", [CompanyCustomText2] VARCHAR(MAX)" +
                ", [CompanyCustomText1] VARCHAR(MAX)" +
                ", [CompanyCustomText5] VARCHAR(MAX)" +
                ", [CompanyCustomText4] VARCHAR(MAX)" +
                ", [CompanyStandingOrderNoDate] DATETIME" +
                ", [CompanyStandingOrderNo] VARCHAR(MAX)" +
                ", [CompanyNote] NVARCHAR(MAX)" +
                ", [CompanyIsSynch] BIT" +
                ", [CompanyIsEnableCarton] BIT" +
                ", [HQID] INT" +
                ", [CompanyReferenceCode] VARCHAR(MAX)" +
                ", [HooksOnLoan] INT" +
                ", [CompanyDiscount] SMALLMONEY" +
                ", [CompanyOrderNote] NVARCHAR(MAX)" +
                ", [CompanySalesNote] NVARCHAR(MAX)" +
                ", [CompanyEntity] VARCHAR(MAX)" +
                ", [CompanyPostcode] VARCHAR(MAX)" +
                ", [CompanyContact] VARCHAR(MAX)" +
                ", [CountryID] UNIQUEIDENTIFIER" +
                ", [ExcludeExport] BIT" +
                ", [CompanyNotifyBackOrder] BIT" +
                ", [CompanyReqCtnPacking] BIT" +
                ", [SiteID] INT" +
                ", [CompanyModified] DATETIME" +
                ", [CompanyEmailOnExport] BIT" +
                ", [CompanyMargin] DECIMAL(29,9)" +
                ", [CompanyExoAccNo] NVARCHAR(MAX)" +
                ", [CompanyConsumerKey] NVARCHAR(MAX)" +
                ", [CompanyConsumerSecret] NVARCHAR(MAX)" +
                ", [CompanyABN] NVARCHAR(MAX)" +
                ", [CompanyEnableBatchLot] BIT" +
                ", [FreightCompanyID] INT" +
                ", [VendorNo] NVARCHAR(MAX)" +
                ", [VendorName] NVARCHAR(MAX)" +
                ", [SalesForceAccountSFID] NVARCHAR(MAX)" +
                ", [SaleManager] VARCHAR(MAX)" +
                ", [ExcludeEmailInvoice] BIT" +
                ", [CompanyCurrencyCode] VARCHAR(MAX)" +
                ", [IsDistributionCentre] BIT" +
                ", [PaymentTermID] INT" +
                ", [IncotermID] INT" +
                ", [MinDeliveryDays] INT" +
                ", [IntegrationSystemCompanyID] NVARCHAR(MAX)" +
                ", [CompanyExcludeReport] BIT" +
                ", [CompanyDeliveryNote] NVARCHAR(MAX)" +
                ", [CompanyShopKey] VARCHAR(MAX)" +
                ", [CompanyOpeningTime] VARCHAR(MAX)" +
                ", [FuelLevyMode] INT" +
                ", [FuelLevyCost] DECIMAL(29,9)" +
                ", [IntegrationSystemCompanySource] VARCHAR(MAX)" +
                ", [__RecordIndex__] BIGINT IDENTITY(0, 1)" +
            ", [__MODIFIED__] BIT NOT NULL)";
            // Runs on the caller's connection and transaction with the shared SQLTIMEOUT, so the
            // table belongs to that session until it is dropped or the session ends.
            using (var scCreate = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Issues the same CREATE TABLE text as CreateMergeSourceTempTable. Any column change has
        /// to be made in both strings and in CreateBulkMergeTable.
        /// </summary>
        protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "" +
                "CREATE TABLE [#Source] (" +
                "[CompanyID] INT" +
                ", [SuburbID] INT" +
                ", [CompanyName] NVARCHAR(MAX)" +
                ", [CompanyAddress] VARCHAR(MAX)" +
                ", [StateID] INT" +
                ", [CompanyPricingLevel] SMALLINT" +
                ", [CompanyInactive] BIT" +
                ", [CompanyWebsite] VARCHAR(MAX)" +
                ", [CompanyTruckRunNo] INT" +
                ", [CompanyDeliveryPriority] INT" +
                ", [CompanyTerminalNo] BIGINT" +
                ", [CompanyTypeID] SMALLINT" +
                ", [CompanyCode] VARCHAR(MAX)" +
                ", [CompanyPostalAddress] VARCHAR(MAX)" +
                ", [CompanyStatus] SMALLINT" +
                ", [CompanyEditDate] DATETIME" +
                ", [CompanyRebate] SMALLMONEY" +
                ", [GroupID] INT" +
                ", [CompanyCreditDays] VARCHAR(MAX)" +
                ", [CompanyRequiresOrderNo] BIT" +
                ", [CompanyEmailAddress] VARCHAR(MAX)" +
                ", [CompanyFax] VARCHAR(MAX)" +
                ", [CompanyTel] VARCHAR(MAX)" +
                ", [CompanyCustomText3] VARCHAR(MAX)" +
                ", [CompanyCustomText2] VARCHAR(MAX)" +
                ", [CompanyCustomText1] VARCHAR(MAX)" +
                ", [CompanyCustomText5] VARCHAR(MAX)" +
                ", [CompanyCustomText4] VARCHAR(MAX)" +
                ", [CompanyStandingOrderNoDate] DATETIME" +
                ", [CompanyStandingOrderNo] VARCHAR(MAX)" +
                ", [CompanyNote] NVARCHAR(MAX)" +
                ", [CompanyIsSynch] BIT" +
                ", [CompanyIsEnableCarton] BIT" +
                ", [HQID] INT" +
                ", [CompanyReferenceCode] VARCHAR(MAX)" +
                ", [HooksOnLoan] INT" +
                ", [CompanyDiscount] SMALLMONEY" +
                ", [CompanyOrderNote] NVARCHAR(MAX)" +
                ", [CompanySalesNote] NVARCHAR(MAX)" +
                ", [CompanyEntity] VARCHAR(MAX)" +
                ", [CompanyPostcode] VARCHAR(MAX)" +
                ", [CompanyContact] VARCHAR(MAX)" +
                ", [CountryID] UNIQUEIDENTIFIER" +
                ", [ExcludeExport] BIT" +
                ", [CompanyNotifyBackOrder] BIT" +
                ", [CompanyReqCtnPacking] BIT" +
                ", [SiteID] INT" +
                ", [CompanyModified] DATETIME" +
                ", [CompanyEmailOnExport] BIT" +
                ", [CompanyMargin] DECIMAL(29,9)" +
                ", [CompanyExoAccNo] NVARCHAR(MAX)" +
                ", [CompanyConsumerKey] NVARCHAR(MAX)" +
                ", [CompanyConsumerSecret] NVARCHAR(MAX)" +
                ", [CompanyABN] NVARCHAR(MAX)" +
                ", [CompanyEnableBatchLot] BIT" +
                ", [FreightCompanyID] INT" +
                ", [VendorNo] NVARCHAR(MAX)" +
                ", [VendorName] NVARCHAR(MAX)" +
                ", [SalesForceAccountSFID] NVARCHAR(MAX)" +
                ", [SaleManager] VARCHAR(MAX)" +
                ", [ExcludeEmailInvoice] BIT" +
                ", [CompanyCurrencyCode] VARCHAR(MAX)" +
                ", [IsDistributionCentre] BIT" +
                ", [PaymentTermID] INT" +
                ", [IncotermID] INT" +
                ", [MinDeliveryDays] INT" +
                ", [IntegrationSystemCompanyID] NVARCHAR(MAX)" +
                ", [CompanyExcludeReport] BIT" +
                ", [CompanyDeliveryNote] NVARCHAR(MAX)" +
                ", [CompanyShopKey] VARCHAR(MAX)" +
                ", [CompanyOpeningTime] VARCHAR(MAX)" +
                ", [FuelLevyMode] INT" +
                ", [FuelLevyCost] DECIMAL(29,9)" +
                ", [IntegrationSystemCompanySource] VARCHAR(MAX)" +
                ", [__RecordIndex__] BIGINT IDENTITY(0, 1)" +
            ", [__MODIFIED__] BIT NOT NULL)";
            using (var scCreate = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Creates the delete staging table with the single CompanyID column that
        /// CreateBulkDeleteTable also defines. BulkDelete calls it before uploading keys, and
        /// DropSourceTempTable has to remove it before #Source can be created again on the same
        /// connection.
        /// </summary>
        protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "" +
                "CREATE TABLE [#Source] (" +
                "[CompanyID] INT" +
            ")";
            using (var scCreate = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Uses the same one-column definition as CreateDeleteSourceTempTable, so the two must
        /// change together.
        /// </summary>
        protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "" +
                "CREATE TABLE [#Source] (" +
                "[CompanyID] INT" +
            ")";
            using (var scCreate = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Removes #Source whether it was created for a merge or a delete, since both use the same
        /// name. If no #Source exists in the session, the DROP raises a SQL error.
        /// </summary>
        protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DROP TABLE [#Source]";
            using (var scCreate = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// Issues the same DROP TABLE as DropSourceTempTable on the caller's connection and
        /// transaction.
        /// </summary>
        protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "DROP TABLE [#Source]";
            using (var scCreate = new SqlCommand(strSQL, scConnection, stTransaction))
            {
                scCreate.CommandTimeout = SQLTIMEOUT;
                scCreate.ExecuteNonQuery();
            }
        }

        /// <summary>
        /// The client-side shape of the merge upload. Types follow the #Source columns: short for
        /// SMALLINT, long for BIGINT, decimal for SMALLMONEY and DECIMAL, and Guid for
        /// UNIQUEIDENTIFIER. The table name "Company" is not used as the destination, because the
        /// bulk copy targets "#Source" explicitly.
        /// </summary>
        protected static DataTable CreateBulkMergeTable()
        {
            return new DataTable("Company")
            {
                Columns =
                {
                    { "CompanyID", typeof(int) },
                    { "SuburbID", typeof(int) },
                    { "CompanyName", typeof(string) },
                    { "CompanyAddress", typeof(string) },
                    { "StateID", typeof(int) },
                    { "CompanyPricingLevel", typeof(short) },
                    { "CompanyInactive", typeof(bool) },
                    { "CompanyWebsite", typeof(string) },
                    { "CompanyTruckRunNo", typeof(int) },
                    { "CompanyDeliveryPriority", typeof(int) },
                    { "CompanyTerminalNo", typeof(long) },
                    { "CompanyTypeID", typeof(short) },
                    { "CompanyCode", typeof(string) },
                    { "CompanyPostalAddress", typeof(string) },
                    { "CompanyStatus", typeof(short) },
                    { "CompanyEditDate", typeof(DateTime) },
                    { "CompanyRebate", typeof(decimal) },
                    { "GroupID", typeof(int) },
                    { "CompanyCreditDays", typeof(string) },
                    { "CompanyRequiresOrderNo", typeof(bool) },
                    { "CompanyEmailAddress", typeof(string) },
                    { "CompanyFax", typeof(string) },
                    { "CompanyTel", typeof(string) },
                    { "CompanyCustomText3", typeof(string) },
                    { "CompanyCustomText2", typeof(string) },
                    { "CompanyCustomText1", typeof(string) },
                    { "CompanyCustomText5", typeof(string) },
                    { "CompanyCustomText4", typeof(string) },
                    { "CompanyStandingOrderNoDate", typeof(DateTime) },
                    { "CompanyStandingOrderNo", typeof(string) },
                    { "CompanyNote", typeof(string) },
                    { "CompanyIsSynch", typeof(bool) },
                    { "CompanyIsEnableCarton", typeof(bool) },
                    { "HQID", typeof(int) },
                    { "CompanyReferenceCode", typeof(string) },
                    { "HooksOnLoan", typeof(int) },
                    { "CompanyDiscount", typeof(decimal) },
                    { "CompanyOrderNote", typeof(string) },
                    { "CompanySalesNote", typeof(string) },
                    { "CompanyEntity", typeof(string) },
                    { "CompanyPostcode", typeof(string) },
                    { "CompanyContact", typeof(string) },
                    { "CountryID", typeof(Guid) },
                    { "ExcludeExport", typeof(bool) },
                    { "CompanyNotifyBackOrder", typeof(bool) },
                    { "CompanyReqCtnPacking", typeof(bool) },
                    { "SiteID", typeof(int) },
                    { "CompanyModified", typeof(DateTime) },
                    { "CompanyEmailOnExport", typeof(bool) },
                    { "CompanyMargin", typeof(decimal) },
                    { "CompanyExoAccNo", typeof(string) },
                    { "CompanyConsumerKey", typeof(string) },
                    { "CompanyConsumerSecret", typeof(string) },
                    { "CompanyABN", typeof(string) },
                    { "CompanyEnableBatchLot", typeof(bool) },
                    { "FreightCompanyID", typeof(int) },
                    { "VendorNo", typeof(string) },
                    { "VendorName", typeof(string) },
                    { "SalesForceAccountSFID", typeof(string) },
                    { "SaleManager", typeof(string) },
                    { "ExcludeEmailInvoice", typeof(bool) },
                    { "CompanyCurrencyCode", typeof(string) },
                    { "IsDistributionCentre", typeof(bool) },
                    { "PaymentTermID", typeof(int) },
                    { "IncotermID", typeof(int) },
                    { "MinDeliveryDays", typeof(int) },
                    { "IntegrationSystemCompanyID", typeof(string) },
                    { "CompanyExcludeReport", typeof(bool) },
                    { "CompanyDeliveryNote", typeof(string) },
                    { "CompanyShopKey", typeof(string) },
                    { "CompanyOpeningTime", typeof(string) },
                    { "FuelLevyMode", typeof(int) },
                    { "FuelLevyCost", typeof(decimal) },
                    { "IntegrationSystemCompanySource", typeof(string) },
                    { BULK_MERGE_MODIFIED_FLAG_FIELD, typeof(bool) }
                }
            };
        }

        /// <summary>
        /// Holds only CompanyID, matching the one column of the delete #Source. It is filled by
        /// SetRowDelete for each record in BulkDelete.
        /// </summary>
        protected static DataTable CreateBulkDeleteTable()
        {
            return new DataTable("Company")
            {
                Columns =
                {
                    { "CompanyID", typeof(int) }
                }
            };
        }

        /// <summary>
        /// Returns the first column of the first row of the result. Per ADO.NET, that is null when
        /// there are no rows and DBNull.Value when the value is SQL NULL, so callers must handle
        /// both before converting.
        /// </summary>
        protected static object LoadFromScalar(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand)
        {
            return scCommand.ExecuteScalar();
        }

        /// <summary>
        /// Builds at most one record from the first row through the DbSmsCompany reader
        /// constructor. It returns null when the query yields no rows, and any further rows are
        /// ignored.
        /// </summary>
        protected static DbSmsCompany LoadFromCommand(SqlCommand scCommand)
        {
            DbSmsCompany objRecord = null;
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    // Read advances to the first row; the constructor reads that current row, so
                    // it must be called only after Read returns true.
                    if (drReader.Read())
                        objRecord = new DbSmsCompany(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }
            return objRecord;
        }

        /// <summary>
        /// Same single-row behaviour as LoadFromCommand: null on no rows, first row only.
        /// </summary>
        protected static async Task<DbSmsCompany> LoadFromCommandAsync(SqlCommand scCommand)
        {
            DbSmsCompany objRecord = null;
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    if (drReader.Read())
                        objRecord = new DbSmsCompany(drReader);
                }
                finally
                {
                    drReader.Close();
                }
            }
            return objRecord;
        }

        /// <summary>
        /// Builds one record per row in result order. It returns an empty list, never null, when
        /// there are no rows.
        /// </summary>
        protected static List<DbSmsCompany> LoadFromCommandList(SqlCommand scCommand)
        {
            var objRecords = new List<DbSmsCompany>();
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                        objRecords.Add(new DbSmsCompany(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }
            return objRecords;
        }

        /// <summary>
        /// Same behaviour as LoadFromCommandList: one record per row, or an empty list for no rows.
        /// </summary>
        protected static async Task<List<DbSmsCompany>> LoadFromCommandListAsync(SqlCommand scCommand)
        {
            var objRecords = new List<DbSmsCompany>();
            using (var drReader = scCommand.ExecuteReader())
            {
                try
                {
                    while (drReader.Read())
                        objRecords.Add(new DbSmsCompany(drReader));
                }
                finally
                {
                    drReader.Close();
                }
            }
            return objRecords;
        }

        /// <summary>
        /// Creates a typed parameter whose Value is set exactly as given. The name must match the
        /// placeholder used in the where clauses passed to CreateCount or CreateSelect.
        /// </summary>
        protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue)
        {
            return new SqlParameter(strName, sdtType)
            {
                Value = objValue
            };
        }

        /// <summary>
        /// Builds, but does not run, a COUNT over Company. Each where clause is wrapped in
        /// parentheses and joined with AND. The caller owns the returned command, including
        /// disposing it and reading it with LoadFromScalar.
        /// </summary>
        protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL = "SELECT COUNT(*)\r\nFROM [Company]";
            // The parentheses keep an OR inside one clause from mixing with the others. For
            // example, {"[StateID] = @s", "[CompanyInactive] = 0"} gives WHERE ([StateID] = @s)
            // AND ([CompanyInactive] = 0). A null or empty array counts every row.
            if (!(astrWhere is null) && astrWhere.Length > 0)
            {
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (!(aspParams is null) && aspParams.Length > 0)
            {
                // An SqlParameter can belong to only one command's collection, so the same
                // parameter objects cannot be reused for a second command while still attached to
                // this one.
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

        /// <summary>
        /// Delegates with a limit of -1, which the full overload treats as no TOP clause.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
        }

        /// <summary>
        /// Builds a SELECT of the Company columns, with an optional TOP, AND-joined where clauses
        /// and comma-joined sort terms. The returned command is left for LoadFromCommand or
        /// LoadFromCommandList to execute.
        /// </summary>
        protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            string strSQL;
            // Any negative limit means all rows. A limit of 0 produces TOP (0), which returns no
            // rows, and 10 produces SELECT TOP (10).
            if (intLimit < 0)
            {
                strSQL = "SELECT ";
            }
            else
            {
                strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
            }
            strSQL += "[CompanyID], [SuburbID], [CompanyName], [CompanyAddress], [StateID], [CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [CompanyStandingOrderNo], [CompanyNote], [CompanyIsSynch], [CompanyIsEnableCarton], [HQID], [CompanyReferenceCode], [HooksOnLoan], [CompanyDiscount], [CompanyOrderNote], [CompanySalesNote], [CompanyEntity], [CompanyPostcode], [CompanyContact], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [SiteID], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [CompanyABN], [CompanyEnableBatchLot], [FreightCompanyID], [VendorNo], [VendorName], [SalesForceAccountSFID], [SaleManager], [ExcludeEmailInvoice], [CompanyCurrencyCode], [IsDistributionCentre], [PaymentTermID], [IncotermID], [MinDeliveryDays], [IntegrationSystemCompanyID], [CompanyExcludeReport], [CompanyDeliveryNote], [CompanyShopKey], [CompanyOpeningTime], [FuelLevyMode], [FuelLevyCost], [IntegrationSystemCompanySource]" +
                "\r\nFROM [Company]";
            if (!(astrWhere is null) && astrWhere.Length > 0)
            {
                strSQL += "\r\nWHERE (" + string.Join(")\r\nAND (", astrWhere) + ")";
            }
            // The sort terms go in verbatim, for example {"[CompanyName]", "[CompanyID] DESC"}
            // becomes ORDER BY [CompanyName], [CompanyID] DESC. Without them, the row order is
            // left to the server.
            if (!(astrSort is null) && astrSort.Length > 0)
            {
                strSQL = strSQL + "\r\nORDER BY " + string.Join(", ", astrSort);
            }
            var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
            scCommand.CommandTimeout = SQLTIMEOUT;
            if (!(aspParams is null) && aspParams.Length > 0)
            {
                scCommand.Parameters.AddRange(aspParams);
            }
            return scCommand;
        }

    }

}
