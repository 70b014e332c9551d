/*
 * Moves DbSmsProduct records between objects and SQL Server, one record at a time or in bulk.
 * Single-record calls get a command from a Create* helper, fill its parameters and run it, and the
 * m_blnIsNew and m_blnIsDirty flags decide whether to insert, update or do nothing. Bulk calls
 * stage the records in a temporary table, run one merge command against it, and then clear the
 * flags of every record passed in. SetRowMerge and SetRowDelete copy fields into DataRows by
 * column position. Every method takes the caller's connection and an optional transaction, and
 * each public and bulk method has a synchronous and an async form with the same steps.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsProduct : System.ComponentModel.INotifyPropertyChanged
    {
        #region Standard SP calls
        /// <summary>
        /// Copies every field into drRow by column index, from 0 to 86, so the row's table must
        /// have exactly this column order and count. A shifted column would put values under the
        /// wrong names or fail on a type mismatch.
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
            // From here most fields are nullable. Each one is checked for a value and written
            // unwrapped through GetValueOrDefault, or written as DBNull.Value when empty. For
            // example, m_decProductWeight holding 2.5 stores 2.5, while an empty one stores
            // DBNull.Value.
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
            drRow[30] = RuntimeHelpers.GetObjectValue(m_shtCompanyTypeID != null ? (object)m_shtCompanyTypeID.GetValueOrDefault() : DBNull.Value);
            drRow[31] = m_strProductAccountingCode;
            drRow[32] = RuntimeHelpers.GetObjectValue(m_blnProductTax != null ? (object)m_blnProductTax.GetValueOrDefault() : DBNull.Value);
            drRow[33] = RuntimeHelpers.GetObjectValue(m_intProductLocationID != null ? (object)m_intProductLocationID.GetValueOrDefault() : DBNull.Value);
            drRow[34] = RuntimeHelpers.GetObjectValue(m_decProductWeight != null ? (object)m_decProductWeight.GetValueOrDefault() : DBNull.Value);
            // Reference fields use ?? instead, so a null string reaches the row as DBNull.Value
            // and any other string is stored unchanged.
            drRow[35] = RuntimeHelpers.GetObjectValue((object)m_strProductTypeOrder ?? DBNull.Value);
            drRow[36] = RuntimeHelpers.GetObjectValue(m_shtSpecieCode != null ? (object)m_shtSpecieCode.GetValueOrDefault() : DBNull.Value);
            drRow[37] = RuntimeHelpers.GetObjectValue(m_intProductAreaID != null ? (object)m_intProductAreaID.GetValueOrDefault() : DBNull.Value);
            drRow[38] = RuntimeHelpers.GetObjectValue(m_intProductGroupID != null ? (object)m_intProductGroupID.GetValueOrDefault() : DBNull.Value);
            drRow[39] = RuntimeHelpers.GetObjectValue(m_decProductCost != null ? (object)m_decProductCost.GetValueOrDefault() : DBNull.Value);
            drRow[40] = RuntimeHelpers.GetObjectValue(m_blnProductOrderWarn != null ? (object)m_blnProductOrderWarn.GetValueOrDefault() : DBNull.Value);
            drRow[41] = RuntimeHelpers.GetObjectValue((object)m_strProductCustomText1 ?? DBNull.Value);
            drRow[42] = RuntimeHelpers.GetObjectValue((object)m_strProductCustomText2 ?? DBNull.Value);
            drRow[43] = RuntimeHelpers.GetObjectValue((object)m_strProductCustomerCode ?? DBNull.Value);
            drRow[44] = RuntimeHelpers.GetObjectValue(m_blnProductIsSynch != null ? (object)m_blnProductIsSynch.GetValueOrDefault() : DBNull.Value);
            drRow[45] = RuntimeHelpers.GetObjectValue(m_intPackSizeID != null ? (object)m_intPackSizeID.GetValueOrDefault() : DBNull.Value);
            drRow[46] = RuntimeHelpers.GetObjectValue(m_dProductLastSyncBL != null ? (object)m_dProductLastSyncBL.GetValueOrDefault() : DBNull.Value);
            drRow[47] = RuntimeHelpers.GetObjectValue(m_dProductLastSyncBN != null ? (object)m_dProductLastSyncBN.GetValueOrDefault() : DBNull.Value);
            drRow[48] = RuntimeHelpers.GetObjectValue(m_dProductLastSyncFS != null ? (object)m_dProductLastSyncFS.GetValueOrDefault() : DBNull.Value);
            drRow[49] = RuntimeHelpers.GetObjectValue((object)m_strProductBrandName ?? DBNull.Value);
            drRow[50] = RuntimeHelpers.GetObjectValue(m_intUnitOfMeasureID != null ? (object)m_intUnitOfMeasureID.GetValueOrDefault() : DBNull.Value);
            drRow[51] = RuntimeHelpers.GetObjectValue(m_decProductCurrentQTY != null ? (object)m_decProductCurrentQTY.GetValueOrDefault() : DBNull.Value);
            drRow[52] = RuntimeHelpers.GetObjectValue(m_decProductCurrentWeight != null ? (object)m_decProductCurrentWeight.GetValueOrDefault() : DBNull.Value);
            drRow[53] = RuntimeHelpers.GetObjectValue(m_decPriceLvl21 != null ? (object)m_decPriceLvl21.GetValueOrDefault() : DBNull.Value);
            drRow[54] = RuntimeHelpers.GetObjectValue(m_decPriceLvl22 != null ? (object)m_decPriceLvl22.GetValueOrDefault() : DBNull.Value);
            drRow[55] = RuntimeHelpers.GetObjectValue(m_decPriceLvl23 != null ? (object)m_decPriceLvl23.GetValueOrDefault() : DBNull.Value);
            drRow[56] = RuntimeHelpers.GetObjectValue(m_decPriceLvl24 != null ? (object)m_decPriceLvl24.GetValueOrDefault() : DBNull.Value);
            drRow[57] = RuntimeHelpers.GetObjectValue(m_decPriceLvl25 != null ? (object)m_decPriceLvl25.GetValueOrDefault() : DBNull.Value);
            drRow[58] = RuntimeHelpers.GetObjectValue(m_decPriceLvl26 != null ? (object)m_decPriceLvl26.GetValueOrDefault() : DBNull.Value);
            drRow[59] = RuntimeHelpers.GetObjectValue(m_decPriceLvl27 != null ? (object)m_decPriceLvl27.GetValueOrDefault() : DBNull.Value);
            drRow[60] = RuntimeHelpers.GetObjectValue(m_decPriceLvl28 != null ? (object)m_decPriceLvl28.GetValueOrDefault() : DBNull.Value);
            drRow[61] = RuntimeHelpers.GetObjectValue(m_decPriceLvl29 != null ? (object)m_decPriceLvl29.GetValueOrDefault() : DBNull.Value);
            drRow[62] = RuntimeHelpers.GetObjectValue(m_decPriceLvl30 != null ? (object)m_decPriceLvl30.GetValueOrDefault() : DBNull.Value);
            drRow[63] = RuntimeHelpers.GetObjectValue((object)m_strProductCustomText3 ?? DBNull.Value);
            drRow[64] = RuntimeHelpers.GetObjectValue((object)m_strProductCustomText4 ?? DBNull.Value);
            drRow[65] = RuntimeHelpers.GetObjectValue((object)m_strProductCustomText5 ?? DBNull.Value);
            drRow[66] = RuntimeHelpers.GetObjectValue((object)m_strProductReplacementCode1 ?? DBNull.Value);
            drRow[67] = RuntimeHelpers.GetObjectValue((object)m_strProductReplacementCode2 ?? DBNull.Value);
            drRow[68] = RuntimeHelpers.GetObjectValue(m_decProductMinPrice != null ? (object)m_decProductMinPrice.GetValueOrDefault() : DBNull.Value);
            drRow[69] = RuntimeHelpers.GetObjectValue((object)m_strProductGLCode ?? DBNull.Value);
            drRow[70] = RuntimeHelpers.GetObjectValue(m_gProductCategoryID != null ? (object)m_gProductCategoryID.GetValueOrDefault() : DBNull.Value);
            drRow[71] = RuntimeHelpers.GetObjectValue(m_decProductFeightCost != null ? (object)m_decProductFeightCost.GetValueOrDefault() : DBNull.Value);
            drRow[72] = RuntimeHelpers.GetObjectValue(m_blnProductExcludeOrderSearch != null ? (object)m_blnProductExcludeOrderSearch.GetValueOrDefault() : DBNull.Value);
            drRow[73] = RuntimeHelpers.GetObjectValue(m_decProductAveWeight != null ? (object)m_decProductAveWeight.GetValueOrDefault() : DBNull.Value);
            drRow[74] = RuntimeHelpers.GetObjectValue(m_blnIsEnableCarton != null ? (object)m_blnIsEnableCarton.GetValueOrDefault() : DBNull.Value);
            drRow[75] = RuntimeHelpers.GetObjectValue(m_blnProductMarkProduction != null ? (object)m_blnProductMarkProduction.GetValueOrDefault() : DBNull.Value);
            drRow[76] = RuntimeHelpers.GetObjectValue(m_decProductOnCost != null ? (object)m_decProductOnCost.GetValueOrDefault() : DBNull.Value);
            drRow[77] = RuntimeHelpers.GetObjectValue(m_blnProductOnHold != null ? (object)m_blnProductOnHold.GetValueOrDefault() : DBNull.Value);
            drRow[78] = RuntimeHelpers.GetObjectValue(m_decProductMaxPrice != null ? (object)m_decProductMaxPrice.GetValueOrDefault() : DBNull.Value);
            drRow[79] = RuntimeHelpers.GetObjectValue((object)m_strIntegrationSystemProductID ?? DBNull.Value);
            drRow[80] = RuntimeHelpers.GetObjectValue((object)m_strProductWebDescription ?? DBNull.Value);
            drRow[81] = RuntimeHelpers.GetObjectValue((object)m_strCUACategory ?? DBNull.Value);
            drRow[82] = RuntimeHelpers.GetObjectValue((object)m_strCUASubCategory ?? DBNull.Value);
            // Indexes 83 and 85 are written directly, without the null mapping their neighbours
            // use.
            drRow[83] = m_blnProductExcludePriceReset;
            drRow[84] = RuntimeHelpers.GetObjectValue((object)m_strIntegrationSystemProductSource ?? DBNull.Value);
            drRow[85] = m_decProductDefaultQuantity;
            // The dirty flag itself goes into the last column, 86, as part of the row data.
            drRow[86] = m_blnIsDirty;
        }
        /// <summary>
        /// Only the key column 0 is filled, so a row for deletion carries just ProductID and leaves
        /// every other column untouched.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = m_intProductID;
        }

        /// <summary>
        /// Calls CreateCount with null for its first two arguments and converts the single scalar
        /// from LoadFromScalar to an int with Conversions.ToInteger.
        /// </summary>
        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using var sqlCommand = CreateCount(null, null, scConnection, stTransaction);
            return Conversions.ToInteger(LoadFromScalar(sqlCommand));
        }
        /// <summary>
        /// Same steps as GetCount, awaiting the scalar read.
        /// </summary>
        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using var sqlCommand = CreateCount(null, null, scConnection, stTransaction);
            return Conversions.ToInteger(await LoadFromScalarAsync(sqlCommand));
        }
        /// <summary>
        /// CreateSelect gets null where LoadByID passes its condition array and parameter array.
        /// LoadFromCommandList builds the list from the command's results.
        /// </summary>
        public static List<DbSmsProduct> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using var sqlCommand = CreateSelect(null, null, null, scConnection, stTransaction);
            return LoadFromCommandList(sqlCommand);
        }
        /// <summary>
        /// Same as LoadAll, awaiting the list load.
        /// </summary>
        public static async Task<List<DbSmsProduct>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using var sqlCommand = CreateSelect(null, null, null, scConnection, stTransaction);
            return await LoadFromCommandListAsync(sqlCommand);
        }
        public static DbSmsProduct LoadByID(int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using var sqlCommand = CreateSelect(new string[] { "[ProductID] = @ProductID" }, new[] { CreateParam("@ProductID", SqlDbType.Int, intProductID) }, null, scConnection, stTransaction);
            return LoadFromCommand(sqlCommand);
        }
        /// <summary>
        /// Same as LoadByID, awaiting the load.
        /// </summary>
        public static async Task<DbSmsProduct> LoadByIDAsync(int intProductID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using var sqlCommand = CreateSelect(new string[] { "[ProductID] = @ProductID" }, new[] { CreateParam("@ProductID", SqlDbType.Int, intProductID) }, null, scConnection, stTransaction);
            return await LoadFromCommandAsync(sqlCommand);
        }
        /// <summary>
        /// A new record is inserted, an existing dirty record is updated, and a record that is
        /// neither sends nothing. The flags are cleared only after the command has run, so an
        /// exception leaves them set and a later Save repeats the same action.
        /// </summary>
        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using var sqlCommand = CreateInsert(scConnection: scConnection, stTransaction: stTransaction);
                SetParamsInsert(sqlCommand);
                // The insert runs as a reader because it returns a row whose first column becomes
                // ProductID. If no row comes back, ProductID keeps its old value but the flags are
                // still cleared below.
                using (var readerResults = sqlCommand.ExecuteReader())
                {
                    try
                    {
                        if (readerResults.Read())
                        {
                            ProductID = Conversions.ToInteger(readerResults[0]);
                        }
                    }
                    finally
                    {
                        // Closes the reader even when reading throws, because a SqlConnection
                        // without multiple active result sets cannot run another command while a
                        // reader is open.
                        readerResults.Close();
                    }
                }

                // Both flags are cleared after ProductID is assigned, so whatever the ProductID
                // setter does to them is overwritten and the insert is not followed by an update.
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
            else if (m_blnIsDirty)
            {
                using var sqlCommand = CreateUpdate(scConnection: scConnection, stTransaction: stTransaction);
                SetParamsUpdate(sqlCommand);
                // The affected-row count is not checked, so an update that matches no row still
                // clears both flags.
                sqlCommand.ExecuteNonQuery();
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
        /// <summary>
        /// Makes the same choice as Save, awaiting the reader, the row read and the update.
        /// </summary>
        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (m_blnIsNew)
            {
                using var sqlCommand = CreateInsert(scConnection: scConnection, stTransaction: stTransaction);
                SetParamsInsert(sqlCommand);
                using (var readerResults = await sqlCommand.ExecuteReaderAsync())
                {
                    try
                    {
                        if (await readerResults.ReadAsync())
                        {
                            ProductID = Conversions.ToInteger(readerResults[0]);
                        }
                    }
                    finally
                    {
                        readerResults.Close();
                    }
                }

                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
            else if (m_blnIsDirty)
            {
                using var sqlCommand = CreateUpdate(scConnection: scConnection, stTransaction: stTransaction);
                SetParamsUpdate(sqlCommand);
                await sqlCommand.ExecuteNonQueryAsync();
                m_blnIsNew = false;
                m_blnIsDirty = false;
            }
        }
        /// <summary>
        /// Only records whose m_blnIsNew is false send a delete. Neither flag changes afterwards,
        /// so the object still looks like an existing record, and a Save while it is dirty would
        /// issue an update.
        /// </summary>
        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using var sqlCommand = CreateDelete(scConnection: scConnection, stTransaction: stTransaction);
                SetParamsDelete(sqlCommand);
                sqlCommand.ExecuteNonQuery();
            }
        }
        /// <summary>
        /// Same condition as Delete, awaiting the command.
        /// </summary>
        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using var sqlCommand = CreateDelete(scConnection: scConnection, stTransaction: stTransaction);
                SetParamsDelete(sqlCommand);
                await sqlCommand.ExecuteNonQueryAsync();
            }
        }
        #endregion

        #region BULK SP calls
        /// <summary>
        /// Keeps only new or dirty records, in list order, and merges them with inserts and updates
        /// but no deletes. For example, three records where one is new, one is dirty and one is
        /// unchanged give a two-element array. An empty selection still goes through the full
        /// temp-table round trip in BulkMerge.
        /// </summary>
        public static Changes Save(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var listSave = new LinkedList<DbSmsProduct>();
            foreach (var sRecord in lstRecords)
                if (sRecord.m_blnIsNew || sRecord.m_blnIsDirty)
                    listSave.AddLast(sRecord);
            return BulkMerge(listSave.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
        }
        /// <summary>
        /// Same filtering as the synchronous Save, awaiting BulkMergeAsync.
        /// </summary>
        public static async Task<Changes> SaveAsync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var listSave = new LinkedList<DbSmsProduct>();
            foreach (var sRecord in lstRecords)
                if (sRecord.m_blnIsNew || sRecord.m_blnIsDirty)
                    listSave.AddLast(sRecord);
            return await BulkMergeAsync(listSave.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: false, scConnection, stTransaction);
        }

        /// <summary>
        /// Unlike the bulk Save, passes every record regardless of its flags and turns on the
        /// delete switch of the merge. CreateBulkMerge decides what the merge removes, based on the
        /// uploaded set.
        /// </summary>
        public static Changes Sync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkMerge(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
        }
        /// <summary>
        /// Same as Sync, awaiting BulkMergeAsync.
        /// </summary>
        public static async Task<Changes> SyncAsync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), blnInsert: true, blnUpdate: true, blnDelete: true, scConnection, stTransaction);
        }

        /// <summary>
        /// Passes the whole list to BulkDelete and returns its int result unchanged. The records'
        /// flags are left as they were.
        /// </summary>
        public static int Delete(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }
        /// <summary>
        /// Same as the list Delete, awaiting BulkDeleteAsync.
        /// </summary>
        public static async Task<int> DeleteAsync(List<DbSmsProduct> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        /// <summary>
        /// Runs in a fixed order: create the temporary source table, upload the records, build and
        /// run the merge command, then drop the table. The three switches go straight to
        /// CreateBulkMerge, and no partition fields are given.
        /// </summary>
        protected static Changes BulkMerge(DbSmsProduct[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var ccResults = default(Changes);
            Exception exError = null;
            // The table is created before the try, so a failure here propagates at once and the
            // drop below never runs.
            CreateMergeSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection: scConnection, stTransaction: stTransaction);

                using (var sqlCommand = CreateBulkMerge(blnInsert: blnInsert, blnUpdate: blnUpdate, blnDelete: blnDelete, astrPartitionFields: null, scConnection: scConnection, stTransaction: stTransaction))
                {
                    // ProcessMerge gets the same records and the built command, and its Changes
                    // result is what this method returns.
                    ccResults = ProcessMerge(atRecords, sqlCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                // The exception is held instead of thrown so the drop step can run first.
                // SetProjectError and ClearProjectError update the Visual Basic Err object around
                // the capture.
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                exError = ex2;
                ProjectData.ClearProjectError();
            }

            // The table is dropped after success, or after a failure when no transaction was
            // given. After a failure inside a transaction the drop is skipped, and only the
            // captured exception is thrown.
            if (exError == null || stTransaction == null)
            {
                DropSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
            }
            if (exError != null)
                throw exError;

            // Every record passed in is marked clean only once the merge has succeeded. A failure
            // leaves all their flags set, so the same records qualify for another bulk Save.
            foreach (var sRecord in atRecords)
            {
                sRecord.m_blnIsNew = false;
                sRecord.m_blnIsDirty = false;
            }
            return ccResults;
        }
        /// <summary>
        /// Same steps and order as BulkMerge, awaiting the upload, merge and drop.
        /// CreateMergeSourceTempTable and CreateBulkMerge are still called synchronously.
        /// </summary>
        protected static async Task<Changes> BulkMergeAsync(DbSmsProduct[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            var ccResults = default(Changes);
            Exception exError = null;
            CreateMergeSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
            try
            {
                await UploadMergeRecordsToTempAsync(atRecords, scConnection: scConnection, stTransaction: stTransaction);

                using (var sqlCommand = CreateBulkMerge(blnInsert: blnInsert, blnUpdate: blnUpdate, blnDelete: blnDelete, astrPartitionFields: null, scConnection: scConnection, stTransaction: stTransaction))
                {
                    ccResults = await ProcessMergeAsync(atRecords, sqlCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                // Captures the exception as BulkMerge does, so the drop decision below can run
                // before it is thrown.
                ProjectData.SetProjectError(ex);
                var ex2 = ex;
                exError = ex2;
                ProjectData.ClearProjectError();
            }

            // Uses the same condition as the synchronous version: drop on success or when there is
            // no transaction.
            if (exError == null || stTransaction == null)
            {
                await DropSourceTempTableAsync(scConnection: scConnection, stTransaction: stTransaction);
            }
            if (exError != null)
                throw exError;

            // Flags are cleared only after a successful merge, as in BulkMerge.
            foreach (var sRecord in atRecords)
            {
                sRecord.m_blnIsNew = false;
                sRecord.m_blnIsDirty = false;
            }
            return ccResults;
        }
        #endregion
    }
}
