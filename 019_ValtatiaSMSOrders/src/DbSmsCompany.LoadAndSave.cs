/*
 * Moves company records between object fields and SQL Server. Single-record loads, counts, saves
 * and deletes each build one SqlCommand through the class's Create helpers. List saves and syncs
 * instead create a temporary table, upload the rows into it and run one merge command. Two flags,
 * m_blnIsNew and m_blnIsDirty, decide the work: a new record is inserted and takes the returned
 * ID, a dirty one is updated, and both flags are cleared only after the database call returns
 * without throwing. Each public operation has a synchronous and an async form that follow the same
 * steps.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

#pragma warning disable 1591

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsCompany : INotifyPropertyChanged
    {
        /// <summary>
        /// Copies every persisted field into a DataRow by column position, 0 to 74. The order must
        /// match the columns of the table the row belongs to, so adding or moving a field means
        /// changing both places together.
        /// </summary>
        protected void SetRowMerge(DataRow drRow)
        {
            // Columns 0 to 12 come from non-nullable fields and are assigned as they stand, with
            // no DBNull substitution.
            drRow[0] = this.m_intCompanyID;
            drRow[1] = this.m_intSuburbID;
            drRow[2] = this.m_strCompanyName;
            drRow[3] = this.m_strCompanyAddress;
            drRow[4] = this.m_intStateID;
            drRow[5] = this.m_shtCompanyPricingLevel;
            drRow[6] = this.m_blnCompanyInactive;
            drRow[7] = this.m_strCompanyWebsite;
            drRow[8] = this.m_intCompanyTruckRunNo;
            drRow[9] = this.m_intCompanyDeliveryPriority;
            drRow[10] = this.m_lngCompanyTerminalNo;
            drRow[11] = this.m_shtCompanyTypeID;
            drRow[12] = this.m_strCompanyCode;
            // For reference-type fields, null becomes DBNull.Value, because a DataRow column needs
            // DBNull to hold a database null.
            drRow[13] = m_strCompanyPostalAddress ?? (object)System.DBNull.Value;
            // Nullable value fields follow one pattern. For example, a null m_decCompanyRebate
            // puts DBNull in column 16, while a value of 5.5 stores the boxed decimal 5.5.
            drRow[14] = this.m_shtCompanyStatus.HasValue ? (object)this.m_shtCompanyStatus.GetValueOrDefault() : System.DBNull.Value;
            drRow[15] = this.m_dCompanyEditDate.HasValue ? (object)this.m_dCompanyEditDate.GetValueOrDefault() : System.DBNull.Value;
            drRow[16] = this.m_decCompanyRebate.HasValue ? (object)this.m_decCompanyRebate.GetValueOrDefault() : System.DBNull.Value;
            drRow[17] = this.m_intGroupID.HasValue ? (object)this.m_intGroupID.GetValueOrDefault() : System.DBNull.Value;
            drRow[18] = m_strCompanyCreditDays ?? (object)System.DBNull.Value;
            drRow[19] = this.m_blnCompanyRequiresOrderNo.HasValue ? (object)this.m_blnCompanyRequiresOrderNo.GetValueOrDefault() : System.DBNull.Value;
            drRow[20] = m_strCompanyEmailAddress ?? (object)System.DBNull.Value;
            drRow[21] = m_strCompanyFax ?? (object)System.DBNull.Value;
            drRow[22] = m_strCompanyTel ?? (object)System.DBNull.Value;
            drRow[23] = m_strCompanyCustomText3 ?? (object)System.DBNull.Value;
            drRow[24] = m_strCompanyCustomText2 ?? (object)System.DBNull.Value;
            drRow[25] = m_strCompanyCustomText1 ?? (object)System.DBNull.Value;
            drRow[26] = m_strCompanyCustomText5 ?? (object)System.DBNull.Value;
            drRow[27] = m_strCompanyCustomText4 ?? (object)System.DBNull.Value;
            drRow[28] = this.m_dCompanyStandingOrderNoDate.HasValue ? (object)this.m_dCompanyStandingOrderNoDate.GetValueOrDefault() : System.DBNull.Value;
            drRow[29] = m_strCompanyStandingOrderNo ?? (object)System.DBNull.Value;
            drRow[30] = m_strCompanyNote ?? (object)System.DBNull.Value;
            drRow[31] = this.m_blnCompanyIsSynch.HasValue ? (object)this.m_blnCompanyIsSynch.GetValueOrDefault() : System.DBNull.Value;
            drRow[32] = this.m_blnCompanyIsEnableCarton.HasValue ? (object)this.m_blnCompanyIsEnableCarton.GetValueOrDefault() : System.DBNull.Value;
            drRow[33] = this.m_intHQID.HasValue ? (object)this.m_intHQID.GetValueOrDefault() : System.DBNull.Value;
            drRow[34] = m_strCompanyReferenceCode ?? (object)System.DBNull.Value;
            drRow[35] = this.m_intHooksOnLoan.HasValue ? (object)this.m_intHooksOnLoan.GetValueOrDefault() : System.DBNull.Value;
            drRow[36] = this.m_decCompanyDiscount.HasValue ? (object)this.m_decCompanyDiscount.GetValueOrDefault() : System.DBNull.Value;
            drRow[37] = m_strCompanyOrderNote ?? (object)System.DBNull.Value;
            drRow[38] = m_strCompanySalesNote ?? (object)System.DBNull.Value;
            drRow[39] = m_strCompanyEntity ?? (object)System.DBNull.Value;
            drRow[40] = m_strCompanyPostcode ?? (object)System.DBNull.Value;
            drRow[41] = m_strCompanyContact ?? (object)System.DBNull.Value;
            drRow[42] = this.m_gCountryID.HasValue ? (object)this.m_gCountryID.GetValueOrDefault() : System.DBNull.Value;
            drRow[43] = this.m_blnExcludeExport.HasValue ? (object)this.m_blnExcludeExport.GetValueOrDefault() : System.DBNull.Value;
            drRow[44] = this.m_blnCompanyNotifyBackOrder.HasValue ? (object)this.m_blnCompanyNotifyBackOrder.GetValueOrDefault() : System.DBNull.Value;
            drRow[45] = this.m_blnCompanyReqCtnPacking.HasValue ? (object)this.m_blnCompanyReqCtnPacking.GetValueOrDefault() : System.DBNull.Value;
            drRow[46] = this.m_intSiteID.HasValue ? (object)this.m_intSiteID.GetValueOrDefault() : System.DBNull.Value;
            drRow[47] = this.m_dCompanyModified.HasValue ? (object)this.m_dCompanyModified.GetValueOrDefault() : System.DBNull.Value;
            drRow[48] = this.m_blnCompanyEmailOnExport.HasValue ? (object)this.m_blnCompanyEmailOnExport.GetValueOrDefault() : System.DBNull.Value;
            drRow[49] = this.m_decCompanyMargin.HasValue ? (object)this.m_decCompanyMargin.GetValueOrDefault() : System.DBNull.Value;
            drRow[50] = m_strCompanyExoAccNo ?? (object)System.DBNull.Value;
            drRow[51] = m_strCompanyConsumerKey ?? (object)System.DBNull.Value;
            drRow[52] = m_strCompanyConsumerSecret ?? (object)System.DBNull.Value;
            drRow[53] = m_strCompanyABN ?? (object)System.DBNull.Value;
            // The last column carries the record's dirty flag rather than a company attribute, so
            // each merge row also records whether the object had pending changes.
            drRow[54] = this.m_blnCompanyEnableBatchLot.HasValue ? (object)this.m_blnCompanyEnableBatchLot.GetValueOrDefault() : System.DBNull.Value;
            drRow[55] = this.m_intFreightCompanyID.HasValue ? (object)this.m_intFreightCompanyID.GetValueOrDefault() : System.DBNull.Value;
            drRow[56] = m_strVendorNo ?? (object)System.DBNull.Value;
            drRow[57] = m_strVendorName ?? (object)System.DBNull.Value;
            drRow[58] = m_strSalesForceAccountSFID ?? (object)System.DBNull.Value;
            drRow[59] = m_strSaleManager ?? (object)System.DBNull.Value;
            drRow[60] = this.m_blnExcludeEmailInvoice.HasValue ? (object)this.m_blnExcludeEmailInvoice.GetValueOrDefault() : System.DBNull.Value;
            drRow[61] = m_strCompanyCurrencyCode ?? (object)System.DBNull.Value;
            drRow[62] = this.m_blnIsDistributionCentre.HasValue ? (object)this.m_blnIsDistributionCentre.GetValueOrDefault() : System.DBNull.Value;
            drRow[63] = this.m_intPaymentTermID.HasValue ? (object)this.m_intPaymentTermID.GetValueOrDefault() : System.DBNull.Value;
            drRow[64] = this.m_intIncotermID.HasValue ? (object)this.m_intIncotermID.GetValueOrDefault() : System.DBNull.Value;
            drRow[65] = this.m_intMinDeliveryDays.HasValue ? (object)this.m_intMinDeliveryDays.GetValueOrDefault() : System.DBNull.Value;
            drRow[66] = m_strIntegrationSystemCompanyID ?? (object)System.DBNull.Value;
            // ExcludeReport here and FuelLevyMode at column 71 are non-nullable, so they are
            // written directly, unlike the nullable columns around them.
            drRow[67] = this.m_blnCompanyExcludeReport;
            drRow[68] = m_strCompanyDeliveryNote ?? (object)System.DBNull.Value;
            drRow[69] = m_strCompanyShopKey ?? (object)System.DBNull.Value;
            drRow[70] = m_strCompanyOpeningTime ?? (object)System.DBNull.Value;
            drRow[71] = this.m_intFuelLevyMode;
            drRow[72] = this.m_decFuelLevyCost.HasValue ? (object)this.m_decFuelLevyCost.GetValueOrDefault() : System.DBNull.Value;
            drRow[73] = m_strIntegrationSystemCompanySource ?? (object)System.DBNull.Value;
            drRow[74] = m_blnIsDirty;
        }

        /// <summary>
        /// A delete row needs only the key, so only column 0 is filled.
        /// </summary>
        protected void SetRowDelete(DataRow drRow)
        {
            drRow[0] = this.m_intCompanyID;
        }

        //#Region SQL SPECIFIC METHODS

        public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // CreateCount receives no clauses or parameters. The using block disposes the command
            // once the scalar is read.
            using (SqlCommand scmCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                // Conversions.ToInteger converts the scalar returned by the command into an int.
                return Conversions.ToInteger(LoadFromScalar(scmCommand));
            }
        }

        public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scmCommand = CreateCount(null, null, scConnection, stTransaction))
            {
                return Conversions.ToInteger(await LoadFromScalarAsync(scmCommand));
            }
        }

        /// <summary>
        /// CreateSelect receives no clauses, parameters or third argument, so no CompanyID filter
        /// is applied here, unlike LoadByID.
        /// </summary>
        public static List<DbSmsCompany> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scmCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return LoadFromCommandList(scmCommand);
            }
        }

        public static async Task<List<DbSmsCompany>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scmCommand = CreateSelect(null, null, null, scConnection, stTransaction))
            {
                return await LoadFromCommandListAsync(scmCommand);
            }
        }

        public static DbSmsCompany LoadByID(int intCompanyID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The ID travels as an Int parameter rather than being pasted into the clause text, so
            // the clause string stays constant.
            using (SqlCommand scmCommand = CreateSelect(new string[] { "[CompanyID] = @CompanyID" }, new SqlParameter[] { CreateParam("@CompanyID", SqlDbType.Int, intCompanyID) }, null, scConnection, stTransaction))
            {
                return LoadFromCommand(scmCommand);
            }
        }

        public static async Task<DbSmsCompany> LoadByIDAsync(int intCompanyID, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            using (SqlCommand scmCommand = CreateSelect(new string[] { "[CompanyID] = @CompanyID" }, new SqlParameter[] { CreateParam("@CompanyID", SqlDbType.Int, intCompanyID) }, null, scConnection, stTransaction))
            {
                return await LoadFromCommandAsync(scmCommand);
            }
        }

        public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // A new record is inserted and a dirty one is updated. A record that is neither new
            // nor dirty causes no database call at all.
            if (m_blnIsNew)
            {
                using (SqlCommand scmCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scmCommand);
                    // The insert is run as a reader because it returns a result row whose first
                    // column holds the generated key.
                    using (SqlDataReader rdrReader = scmCommand.ExecuteReader())
                    {
                        try
                        {
                            // If the insert returns no row, CompanyID keeps its previous value,
                            // but the flags below are still cleared.
                            if (rdrReader.Read())
                            {
                                this.CompanyID = Conversions.ToInteger(rdrReader[0]);
                            }
                        }
                        finally
                        {
                            // Closing in finally releases the reader even if reading or the
                            // CompanyID assignment throws. In that case the flags below are never
                            // reached, so the record stays new.
                            rdrReader.Close();
                        }
                    }

                    // The flags are cleared after CompanyID is assigned, so the record ends up
                    // neither new nor dirty whatever the property setter did.
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                // The update is reached only for a record that was loaded or already saved and
                // then changed. An exception from ExecuteNonQuery leaves it dirty, so a retry
                // still sends the update.
                using (SqlCommand scmCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scmCommand);
                    scmCommand.ExecuteNonQuery();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Mirrors Save step for step, awaiting the reader, the row read and the non-query.
            if (m_blnIsNew)
            {
                using (SqlCommand scmCommand = CreateInsert(scConnection, stTransaction))
                {
                    SetParamsInsert(scmCommand);
                    using (SqlDataReader rdrReader = await scmCommand.ExecuteReaderAsync())
                    {
                        try
                        {
                            if (await rdrReader.ReadAsync())
                            {
                                this.CompanyID = Conversions.ToInteger(rdrReader[0]);
                            }
                        }
                        finally
                        {
                            rdrReader.Close();
                        }
                    }

                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
            else if (m_blnIsDirty)
            {
                using (SqlCommand scmCommand = CreateUpdate(scConnection, stTransaction))
                {
                    SetParamsUpdate(scmCommand);
                    await scmCommand.ExecuteNonQueryAsync();
                    m_blnIsNew = false;
                    m_blnIsDirty = false;
                }
            }
        }

        public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // A new record has never been written, so Delete issues no command for it. On success
            // the flags are left as they were.
            if (!m_blnIsNew)
            {
                using (SqlCommand scmCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scmCommand);
                    scmCommand.ExecuteNonQuery();
                }
            }
        }

        public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            if (!m_blnIsNew)
            {
                using (SqlCommand scmCommand = CreateDelete(scConnection, stTransaction))
                {
                    SetParamsDelete(scmCommand);
                    await scmCommand.ExecuteNonQueryAsync();
                }
            }
        }

        public static Changes Save(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Only records that are new or dirty are queued. For example, a list holding one new,
            // one dirty and one unchanged record sends an array of two to BulkMerge.
            var atRecords = new LinkedList<DbSmsCompany>();
            foreach ( DbSmsCompany dbRecord in lstRecords)
            {
                if (dbRecord.m_blnIsNew || dbRecord.m_blnIsDirty)
                {
                    atRecords.AddLast(dbRecord);
                }
            }

            // The flags ask BulkMerge for inserts and updates but no deletes, so a Save of a list
            // never removes rows.
            return BulkMerge(atRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        public static async Task<DbSmsCompany.Changes> SaveAsync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            var atRecords = new LinkedList<DbSmsCompany>();
            foreach (DbSmsCompany dbRecord in lstRecords)
            {
                if (dbRecord.m_blnIsNew || dbRecord.m_blnIsDirty)
                {
                    atRecords.AddLast(dbRecord);
                }
            }

            return await BulkMergeAsync(atRecords.ToArray(), true, true, false, scConnection, stTransaction);
        }

        public static Changes Sync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // Unlike Save, Sync passes every record, including unchanged ones, and sets the delete
            // flag. All of them end up with cleared flags on success.
            return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public static async Task<Changes> SyncAsync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
        }

        public static int Delete(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            // The returned int is whatever BulkDelete reports. The records' flags are not touched
            // here.
            return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
        }

        public static async Task<int> DeleteAsync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
        {
            return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
        }

        //#End Region

        protected static Changes BulkMerge(DbSmsCompany[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
        {
            // The summary stays at its default unless ProcessMerge completes.
            Changes sSummary = default(Changes);
            Exception eFailure = null;
            // The temp table is created outside the try block, so a failure here propagates
            // directly and no drop is attempted.
            CreateMergeSourceTempTable(scConnection, stTransaction);
            try
            {
                UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);
                using (SqlCommand scmCommand = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
                {
                    sSummary = ProcessMerge(atRecords, scmCommand, scConnection, stTransaction);
                }
            }
            catch (Exception ex)
            {
                // The exception is held rather than thrown at once, so the finally block can
                // decide about the temp table before it surfaces.
                eFailure = ex;
            }
            finally
            {
                // The temp table is dropped after success, or after failure when no transaction is
                // in use. After a failure inside a transaction, no further command is sent.
                if (eFailure == null || stTransaction == null)
                {
                    DropSourceTempTable(scConnection, stTransaction);
                }
            }
            if (eFailure != null)
            {
                // The held exception is raised only after cleanup, so callers see the original
                // failure rather than an error from the drop.
                throw eFailure;
            }

            // Flags are reset only after the merge succeeds. A failed merge leaves every record
            // new or dirty, so the same call can be repeated.
            foreach (var ttRecord in atRecords)
            {
                ttRecord.m_blnIsNew = false;
                ttRecord.m_blnIsDirty = false;
            }

            return sSummary;
        }
    }
}
