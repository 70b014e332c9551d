/*
 * Reads, counts, saves and deletes product rows through SqlClient. Each operation builds its
 * command with the class's Create* helpers and runs it on the caller's connection and optional
 * transaction. Single-record Save uses the new and dirty flags to choose between an insert, an
 * update or no command at all. The bulk paths stage records into the session temp table #Source,
 * run one set-based merge or delete against it, and then drop the staging table. Every Async
 * method runs the matching synchronous method on the thread pool with the same connection, so the
 * caller must not use that connection for anything else until the task completes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Threading.Tasks;

using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.BusinessCentral
{
    public partial class DbSmsProduct : INotifyPropertyChanged
    {
        /// <summary>
        /// Writes each field into the row by ordinal position, so the row's table needs these 82
        /// columns in exactly this order. Moving one assignment shifts every later value into the
        /// wrong column.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            drRow[0] = m_intProductID;
            drRow[1] = m_strProductPLUCode;
            drRow[2] = m_intProductTypeID;
            drRow[3] = m_strProductDescription;
            drRow[4] = m_intProductPackagingID;
            drRow[5] = m_decProductPrice;
            drRow[6] = m_decPriceLvl1;
            drRow[7] = m_decPriceLvl2;
            drRow[8] = m_decPriceLvl3;
            drRow[9] = m_decPriceLvl4;
            drRow[10] = m_decPriceLvl5;
            drRow[11] = m_decPriceLvl6;
            drRow[12] = m_decPriceLvl7;
            drRow[13] = m_decPriceLvl8;
            drRow[14] = m_decPriceLvl9;
            drRow[15] = m_decPriceLvl10;
            drRow[16] = m_decPriceLvl11;
            drRow[17] = m_decPriceLvl12;
            drRow[18] = m_decPriceLvl13;
            drRow[19] = m_decPriceLvl14;
            drRow[20] = m_decPriceLvl15;
            drRow[21] = m_decPriceLvl16;
            drRow[22] = m_decPriceLvl17;
            drRow[23] = m_decPriceLvl18;
            drRow[24] = m_decPriceLvl19;
            drRow[25] = m_decPriceLvl20;
            drRow[26] = m_blnProductInactive;
            drRow[27] = m_blnProductWeightBased;
            drRow[28] = m_lngProductEANBarcode;
            drRow[29] = m_strCyhperType;
            // From here on, each field is nullable and is written as Convert.DBNull when it has no
            // value, so the column holds a database null rather than a null reference. The fields
            // above are written as they are.
            drRow[30] = m_shtCompanyTypeID == null ? Convert.DBNull : m_shtCompanyTypeID.GetValueOrDefault();
            drRow[31] = m_strProductAccountingCode;
            drRow[32] = m_blnProductTax == null ? Convert.DBNull : m_blnProductTax.GetValueOrDefault();
            drRow[33] = m_intProductLocationID == null ? Convert.DBNull : m_intProductLocationID.GetValueOrDefault();
            drRow[34] = m_decProductWeight == null ? Convert.DBNull : m_decProductWeight.GetValueOrDefault();
            drRow[35] = m_strProductTypeOrder == null ? Convert.DBNull : m_strProductTypeOrder;
            drRow[36] = m_shtSpecieCode == null ? Convert.DBNull : m_shtSpecieCode.GetValueOrDefault();
            drRow[37] = m_intProductAreaID == null ? Convert.DBNull : m_intProductAreaID.GetValueOrDefault();
            drRow[38] = m_intProductGroupID == null ? Convert.DBNull : m_intProductGroupID.GetValueOrDefault();
            drRow[39] = m_decProductCost == null ? Convert.DBNull : m_decProductCost.GetValueOrDefault();
            drRow[40] = m_blnProductOrderWarn == null ? Convert.DBNull : m_blnProductOrderWarn.GetValueOrDefault();
            drRow[41] = m_strProductCustomText1 == null ? Convert.DBNull : m_strProductCustomText1;
            drRow[42] = m_strProductCustomText2 == null ? Convert.DBNull : m_strProductCustomText2;
            drRow[43] = m_strProductCustomerCode == null ? Convert.DBNull : m_strProductCustomerCode;
            drRow[44] = m_blnProductIsSynch == null ? Convert.DBNull : m_blnProductIsSynch.GetValueOrDefault();
            drRow[45] = m_intPackSizeID == null ? Convert.DBNull : m_intPackSizeID.GetValueOrDefault();
            drRow[46] = m_dProductLastSyncBL == null ? Convert.DBNull : m_dProductLastSyncBL.GetValueOrDefault();
            drRow[47] = m_dProductLastSyncBN == null ? Convert.DBNull : m_dProductLastSyncBN.GetValueOrDefault();
            drRow[48] = m_dProductLastSyncFS == null ? Convert.DBNull : m_dProductLastSyncFS.GetValueOrDefault();
            drRow[49] = m_strProductBrandName == null ? Convert.DBNull : m_strProductBrandName;
            drRow[50] = m_intUnitOfMeasureID == null ? Convert.DBNull : m_intUnitOfMeasureID.GetValueOrDefault();
            drRow[51] = m_decProductCurrentQTY == null ? Convert.DBNull : m_decProductCurrentQTY.GetValueOrDefault();
            drRow[52] = m_decProductCurrentWeight == null ? Convert.DBNull : m_decProductCurrentWeight.GetValueOrDefault();
            drRow[53] = m_decPriceLvl21 == null ? Convert.DBNull : m_decPriceLvl21.GetValueOrDefault();
            drRow[54] = m_decPriceLvl22 == null ? Convert.DBNull : m_decPriceLvl22.GetValueOrDefault();
            drRow[55] = m_decPriceLvl23 == null ? Convert.DBNull : m_decPriceLvl23.GetValueOrDefault();
            drRow[56] = m_decPriceLvl24 == null ? Convert.DBNull : m_decPriceLvl24.GetValueOrDefault();
            drRow[57] = m_decPriceLvl25 == null ? Convert.DBNull : m_decPriceLvl25.GetValueOrDefault();
            drRow[58] = m_decPriceLvl26 == null ? Convert.DBNull : m_decPriceLvl26.GetValueOrDefault();
            drRow[59] = m_decPriceLvl27 == null ? Convert.DBNull : m_decPriceLvl27.GetValueOrDefault();
            drRow[60] = m_decPriceLvl28 == null ? Convert.DBNull : m_decPriceLvl28.GetValueOrDefault();
            drRow[61] = m_decPriceLvl29 == null ? Convert.DBNull : m_decPriceLvl29.GetValueOrDefault();
            drRow[62] = m_decPriceLvl30 == null ? Convert.DBNull : m_decPriceLvl30.GetValueOrDefault();
            drRow[63] = m_strProductCustomText3 == null ? Convert.DBNull : m_strProductCustomText3;
            drRow[64] = m_strProductCustomText4 == null ? Convert.DBNull : m_strProductCustomText4;
            drRow[65] = m_strProductCustomText5 == null ? Convert.DBNull : m_strProductCustomText5;
            drRow[66] = m_strProductReplacementCode1 == null ? Convert.DBNull : m_strProductReplacementCode1;
            drRow[67] = m_strProductReplacementCode2 == null ? Convert.DBNull : m_strProductReplacementCode2;
            drRow[68] = m_decProductMinPrice == null ? Convert.DBNull : m_decProductMinPrice.GetValueOrDefault();
            drRow[69] = m_strProductGLCode == null ? Convert.DBNull : m_strProductGLCode;
            drRow[70] = m_gProductCategoryID == null ? Convert.DBNull : m_gProductCategoryID.GetValueOrDefault();
            drRow[71] = m_decProductFeightCost == null ? Convert.DBNull : m_decProductFeightCost.GetValueOrDefault();
            drRow[72] = m_blnProductExcludeOrderSearch == null ? Convert.DBNull : m_blnProductExcludeOrderSearch.GetValueOrDefault();
            drRow[73] = m_decProductAveWeight == null ? Convert.DBNull : m_decProductAveWeight.GetValueOrDefault();
            drRow[74] = m_blnIsEnableCarton == null ? Convert.DBNull : m_blnIsEnableCarton.GetValueOrDefault();
            drRow[75] = m_blnProductMarkProduction == null ? Convert.DBNull : m_blnProductMarkProduction.GetValueOrDefault();
            drRow[76] = m_decProductOnCost == null ? Convert.DBNull : m_decProductOnCost.GetValueOrDefault();
            drRow[77] = m_blnProductOnHold == null ? Convert.DBNull : m_blnProductOnHold.GetValueOrDefault();
            drRow[78] = m_decProductMaxPrice == null ? Convert.DBNull : m_decProductMaxPrice.GetValueOrDefault();
            drRow[79] = m_strIntegrationSystemProductID == null ? Convert.DBNull : m_strIntegrationSystemProductID;
            drRow[80] = m_strProductWebDescription == null ? Convert.DBNull : m_strProductWebDescription;
            // The dirty flag goes in the last column, so the row records whether the entity had
            // unsaved changes at the moment it was staged.
            drRow[81] = m_blnIsDirty;
        }

        /// <summary>
        /// Only the key goes into column 0, because a delete needs nothing but the product ID to
        /// match target rows.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_intProductID;
        }
        /// <summary>
        /// CreateCount gets no filters and no parameters, so the scalar is the total row count,
        /// which Conversions.ToInteger turns into an int. The using block disposes the command even
        /// if the query throws.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmd = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(LoadFromScalar(cmd));
            }
        }

        /// <summary>
        /// Task.Run only moves the blocking call to a pool thread. SqlConnection is not
        /// thread-safe, so the connection stays tied up until the task ends.
        /// </summary>
        public static Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => GetCount(scConnection, stTransaction));
        }

        /// <summary>
        /// Passing null for the where clauses and the parameters selects every row, and
        /// LoadFromCommandList builds one entity per row.
        /// </summary>
        public static List<DbSmsProduct> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (var cmd = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(cmd);
            }
        }

        public static Task<List<DbSmsProduct>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => LoadAll(scConnection, stTransaction));
        }

        public static DbSmsProduct LoadByID(int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The ID is bound as an Int parameter, not pasted into the SQL text, and the clause
            // text must use the same @ProductID name.
            using (var cmd = CreateSelect(new string[] { "[ProductID] = @ProductID" }, new SqlParameter[] { CreateParam("@ProductID", SqlDbType.Int, intProductID) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(cmd);
            }
        }

        public static Task<DbSmsProduct> LoadByIDAsync(int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => LoadByID(intProductID, scConnection, stTransaction));
        }

        /// <summary>
        /// A new record is inserted, an existing dirty record is updated, and a clean existing
        /// record sends nothing to the server. The flags are reset only after the command succeeds,
        /// so a failed save leaves the record ready for another attempt.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // save the entity to the connection and transaction...
            if (m_blnIsNew)
            {
                using (var cmd = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(cmd);
                    using (var dr = cmd.ExecuteReader())
                    {
                        try
                        {
                            // The insert is expected to return the generated key in the first
                            // column of its first row. If it returns no row, ProductID keeps its
                            // old value, but the record is still marked as no longer new.
                            if (dr.Read())
                                ProductID = Conversions.ToInteger(dr[0]);
                        }
                        finally
                        {
                            // The reader is closed before the flags change, and that happens even
                            // if reading the key throws.
                            dr.Close();
                        }
                    }
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (var cmd = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(cmd);
                    cmd.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        public Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => Save(scConnection, stTransaction));
        }

        /// <summary>
        /// A record that was never inserted has no row to delete, so nothing is sent for it. The
        /// flags are left as they are after a delete.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Delete the entity in the connection and transaction...
            if (!m_blnIsNew)
            {
                using (var cmd = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(cmd);
                    cmd.ExecuteNonQuery();
                }
            }
        }

        public Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => Delete(scConnection, stTransaction));
        }

        /// <summary>
        /// Only new or dirty records are staged. For example, if 2 of 5 records are dirty, only
        /// those 2 are uploaded. The merge runs with insert and update enabled and delete disabled.
        /// An empty or all-clean list still creates, merges and drops the temp table.
        /// </summary>
        public static Changes Save(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var lstDirtyRecords = new LinkedList<DbSmsProduct>();

            foreach (var tEntry in lstRecords)
            {
                if (tEntry.m_blnIsNew || tEntry.m_blnIsDirty)
                    lstDirtyRecords.AddLast(tEntry);
            }

            return BulkMerge(lstDirtyRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        public static Task<Changes> SaveAsync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => Save(lstRecords, scConnection, stTransaction));
        }

        /// <summary>
        /// Every record in the list is staged, whatever its flags, and the merge runs with its
        /// delete option enabled too. All records are then marked clean.
        /// </summary>
        public static Changes Sync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public static Task<Changes> SyncAsync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => Sync(lstRecords, scConnection, stTransaction));
        }

        /// <summary>
        /// Every record is staged by ID regardless of its flags, including new ones. The result is
        /// the number BulkDelete reads back from the delete command.
        /// </summary>
        public static int Delete(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public static Task<int> DeleteAsync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return Task.Run(() => Delete(lstRecords, scConnection, stTransaction));
        }

        /// <summary>
        /// The steps run in a fixed order: create #Source, upload the records, build and run the
        /// merge, then drop #Source. Any exception is caught and held so the cleanup step can run
        /// first, and it is rethrown afterwards.
        /// </summary>
        protected static Changes BulkMerge(DbSmsProduct[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var tChanges = default(Changes);

            Exception tException = null;

            // This runs outside the try, so if creating the temp table fails, the exception
            // propagates directly and no drop is attempted.
            CreateMergeSourceTempTable(scConnection, stTransaction);

            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

                using (var cmdMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    tChanges = ProcessMerge(atRecords, cmdMerge, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                // The Visual Basic project-error calls set and then clear the runtime's error
                // state. The catch keeps the exception so the finally block can decide whether to
                // drop the table first.
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                tException = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                // The table is dropped after success, or after a failure with no transaction.
                // After a failure inside a transaction, the drop is skipped here.
                if (tException == null || stTransaction == null)
                    DropSourceTempTable(scConnection, stTransaction);
            }

            // Rethrowing with throw tException raises the same exception object, but its stack
            // trace restarts at this line.
            if (tException != null)
                throw tException;

            // This is reached only on success. It marks every record that was passed in as clean
            // and no longer new, including records that the merge left unchanged.
            foreach (var tRecord in atRecords)
            {
                tRecord.m_blnIsNew = false;
                tRecord.m_blnIsDirty = false;
            }

            return tChanges;
        }

        protected static Task<Changes> BulkMergeAsync(DbSmsProduct[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            return Task.Run(() => BulkMerge(atRecords, blnInsert, blnUpdate, blnDelete, scConnection, stTransaction));
        }

        /// <summary>
        /// This follows the same pattern as BulkMerge: create #Source, bulk-copy the key rows into
        /// it, run one delete joined to it, and drop the table on success or when there is no
        /// transaction. It returns the count from ExecuteNonQuery.
        /// </summary>
        protected static int BulkDelete(DbSmsProduct[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var intDeleted = default(int);

            Exception tException = null;

            CreateDeleteSourceTempTable(scConnection, stTransaction);

            try
            {
                {
                    // This DataTable holds one row per record, and each row is filled by
                    // SetRowDelete. It is disposed in the finally block below, whether or not the
                    // upload succeeds.
                    var withBlock = CreateBulkDeleteTable();
                    try
                    {
                        foreach (var tRecord in atRecords)
                        {
                            var dr = withBlock.NewRow();
                            tRecord.SetRowDelete(dr);
                            withBlock.Rows.Add(dr);
                        }

                        // The bulk copy uses the caller's connection and transaction. The staged
                        // rows are therefore part of that transaction and can be seen by the
                        // delete command that follows.
                        using (var bcLoad = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction))
                        {
                            // A #-prefixed name is a session-local temp table, so this works only
                            // on the same connection that created it.
                            bcLoad.DestinationTableName = "#Source";
                            // Columns are mapped by name, so their order in the DataTable does not
                            // have to match their order in #Source.
                            foreach (DataColumn drColumn in withBlock.Columns)
                                bcLoad.ColumnMappings.Add(new SqlBulkCopyColumnMapping(drColumn.ColumnName, drColumn.ColumnName));
                            bcLoad.WriteToServer(withBlock);
                        }
                    }
                    finally
                    {
                        if (withBlock != null)
                            ((IDisposable)withBlock).Dispose();
                    }
                }

                using (var cmdDelete = CreateBulkDelete(scConnection, stTransaction))
                {
                    {
                        // ExecuteNonQuery returns the number of rows the delete reports as
                        // affected, and that count becomes the method's result.
                        intDeleted = cmdDelete.ExecuteNonQuery();
                    }
                }
            }
            catch (Exception ex)
            {
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                tException = ex2;
                ProjectData.ClearProjectError();
            }
            finally
            {
                if (tException == null || stTransaction == null)
                    DropSourceTempTable(scConnection, stTransaction);
            }

            // The exception is rethrown only after the cleanup decision above. On success the
            // delete count is returned.
            if (tException != null)
                throw tException;

            return intDeleted;
        }
    }
}
