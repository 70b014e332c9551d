/*
 * Persists company records in SQL Server through ADO.NET. It adds row mapping, counting, loading,
 * single-record save and delete, and bulk save, sync and delete to the rest of DbSmsCompany, each
 * in a blocking and a Task-returning form. Single-record Save chooses INSERT or UPDATE from the
 * m_blnIsNew and m_blnIsDirty flags and clears both afterwards. The list methods funnel into
 * BulkMerge, which creates a temporary source table, uploads the records, runs a merge command
 * built from three insert/update/delete switches and then drops the table. Each command created
 * here runs on the caller's connection and optional transaction and is disposed by a using block.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.Linq;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;


namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public partial class DbSmsCompany:INotifyPropertyChanged
	{
		/// <summary>
		/// Copies every field into drRow by column position, so indexes 0 to 71 must stay in the
		/// same order as the columns of the table drRow belongs to. Nullable values and null
		/// strings become DBNull.Value, the DataRow form of a database NULL. The (object) casts
		/// give both branches of each conditional a common type, since a value such as an int and
		/// DBNull otherwise have none.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			// Indexes 0 to 12 are copied as they are, with no DBNull mapping, and so is index 67.
			drRow[0] = m_intCompanyID;
			drRow[1] = m_intSuburbID;
			drRow[2] = m_strCompanyName;
			drRow[3] = m_strCompanyAddress;
			drRow[4] = m_intStateID;
			drRow[5] = m_shtCompanyPricingLevel;
			drRow[6] = m_blnCompanyInactive;
			drRow[7] = m_strCompanyWebsite;
			drRow[8] = m_intCompanyTruckRunNo;
			drRow[9] = m_intCompanyDeliveryPriority;
			drRow[10] = m_lngCompanyTerminalNo;
			drRow[11] = m_shtCompanyTypeID;
			drRow[12] = m_strCompanyCode;
			// For example, a company with no postal address has m_strCompanyPostalAddress null, so
			// position 13 receives DBNull.Value; a status of 2 in m_shtCompanyStatus is stored at
			// position 14 as the boxed value 2.
			drRow[13] = m_strCompanyPostalAddress == null ? (object)DBNull.Value : m_strCompanyPostalAddress;
			drRow[14] = m_shtCompanyStatus.HasValue ? (object)m_shtCompanyStatus.Value : DBNull.Value;
			drRow[15] = m_dCompanyEditDate.HasValue ? (object)m_dCompanyEditDate.Value : DBNull.Value;
			drRow[16] = m_decCompanyRebate.HasValue ? (object)m_decCompanyRebate.Value : DBNull.Value;
			drRow[17] = m_intGroupID.HasValue ? (object)m_intGroupID.Value : DBNull.Value;
			drRow[18] = m_strCompanyCreditDays == null ? (object)DBNull.Value : m_strCompanyCreditDays;
			drRow[19] = m_blnCompanyRequiresOrderNo.HasValue ? (object)m_blnCompanyRequiresOrderNo.Value : DBNull.Value;
			drRow[20] = m_strCompanyEmailAddress == null ? (object)DBNull.Value : m_strCompanyEmailAddress;
			drRow[21] = m_strCompanyFax == null ? (object)DBNull.Value : m_strCompanyFax;
			drRow[22] = m_strCompanyTel == null ? (object)DBNull.Value : m_strCompanyTel;
			drRow[23] = m_strCompanyCustomText3 == null ? (object)DBNull.Value : m_strCompanyCustomText3;
			drRow[24] = m_strCompanyCustomText2 == null ? (object)DBNull.Value : m_strCompanyCustomText2;
			drRow[25] = m_strCompanyCustomText1 == null ? (object)DBNull.Value : m_strCompanyCustomText1;
			drRow[26] = m_strCompanyCustomText5 == null ? (object)DBNull.Value : m_strCompanyCustomText5;
			drRow[27] = m_strCompanyCustomText4 == null ? (object)DBNull.Value : m_strCompanyCustomText4;
			drRow[28] = m_dCompanyStandingOrderNoDate.HasValue ? (object)m_dCompanyStandingOrderNoDate.Value : DBNull.Value;
			drRow[29] = m_strCompanyStandingOrderNo == null ? (object)DBNull.Value : m_strCompanyStandingOrderNo;
			drRow[30] = m_strCompanyNote == null ? (object)DBNull.Value : m_strCompanyNote;
			drRow[31] = m_blnCompanyIsSynch.HasValue ? (object)m_blnCompanyIsSynch.Value : DBNull.Value;
			drRow[32] = m_blnCompanyIsEnableCarton.HasValue ? (object)m_blnCompanyIsEnableCarton.Value : DBNull.Value;
			drRow[33] = m_intHQID.HasValue ? (object)m_intHQID.Value : DBNull.Value;
			drRow[34] = m_strCompanyReferenceCode == null ? (object)DBNull.Value : m_strCompanyReferenceCode;
			drRow[35] = m_intHooksOnLoan.HasValue ? (object)m_intHooksOnLoan.Value : DBNull.Value;
			drRow[36] = m_decCompanyDiscount.HasValue ? (object)m_decCompanyDiscount.Value : DBNull.Value;
			drRow[37] = m_strCompanyOrderNote == null ? (object)DBNull.Value : m_strCompanyOrderNote;
			drRow[38] = m_strCompanySalesNote == null ? (object)DBNull.Value : m_strCompanySalesNote;
			drRow[39] = m_strCompanyEntity == null ? (object)DBNull.Value : m_strCompanyEntity;
			drRow[40] = m_strCompanyPostcode == null ? (object)DBNull.Value : m_strCompanyPostcode;
			drRow[41] = m_strCompanyContact == null ? (object)DBNull.Value : m_strCompanyContact;
			drRow[42] = m_gCountryID.HasValue ? (object)m_gCountryID.Value : DBNull.Value;
			drRow[43] = m_blnExcludeExport.HasValue ? (object)m_blnExcludeExport.Value : DBNull.Value;
			drRow[44] = m_blnCompanyNotifyBackOrder.HasValue ? (object)m_blnCompanyNotifyBackOrder.Value : DBNull.Value;
			drRow[45] = m_blnCompanyReqCtnPacking.HasValue ? (object)m_blnCompanyReqCtnPacking.Value : DBNull.Value;
			drRow[46] = m_intSiteID.HasValue ? (object)m_intSiteID.Value : DBNull.Value;
			drRow[47] = m_dCompanyModified.HasValue ? (object)m_dCompanyModified.Value : DBNull.Value;
			drRow[48] = m_blnCompanyEmailOnExport.HasValue ? (object)m_blnCompanyEmailOnExport.Value : DBNull.Value;
			drRow[49] = m_decCompanyMargin.HasValue ? (object)m_decCompanyMargin.Value : DBNull.Value;
			drRow[50] = m_strCompanyExoAccNo == null ? (object)DBNull.Value : m_strCompanyExoAccNo;
			drRow[51] = m_strCompanyConsumerKey == null ? (object)DBNull.Value : m_strCompanyConsumerKey;
			drRow[52] = m_strCompanyConsumerSecret == null ? (object)DBNull.Value : m_strCompanyConsumerSecret;
			drRow[53] = m_strCompanyABN == null ? (object)DBNull.Value : m_strCompanyABN;
			drRow[54] = m_blnCompanyEnableBatchLot.HasValue ? (object)m_blnCompanyEnableBatchLot.Value : DBNull.Value;
			drRow[55] = m_intFreightCompanyID.HasValue ? (object)m_intFreightCompanyID.Value : DBNull.Value;
			drRow[56] = m_strVendorNo == null ? (object)DBNull.Value : m_strVendorNo;
			drRow[57] = m_strVendorName == null ? (object)DBNull.Value : m_strVendorName;
			drRow[58] = m_strSalesForceAccountSFID == null ? (object)DBNull.Value : m_strSalesForceAccountSFID;
			drRow[59] = m_strSaleManager == null ? (object)DBNull.Value : m_strSaleManager;
			drRow[60] = m_blnExcludeEmailInvoice.HasValue ? (object)m_blnExcludeEmailInvoice.Value : DBNull.Value;
			drRow[61] = m_strCompanyCurrencyCode == null ? (object)DBNull.Value : m_strCompanyCurrencyCode;
			drRow[62] = m_blnIsDistributionCentre.HasValue ? (object)m_blnIsDistributionCentre.Value : DBNull.Value;
			drRow[63] = m_intPaymentTermID.HasValue ? (object)m_intPaymentTermID.Value : DBNull.Value;
			drRow[64] = m_intIncotermID.HasValue ? (object)m_intIncotermID.Value : DBNull.Value;
			drRow[65] = m_intMinDeliveryDays.HasValue ? (object)m_intMinDeliveryDays.Value : DBNull.Value;
			drRow[66] = m_strIntegrationSystemCompanyID == null ? (object)DBNull.Value : m_strIntegrationSystemCompanyID;
			drRow[67] = m_blnCompanyExcludeReport;
			drRow[68] = m_strCompanyDeliveryNote == null ? (object)DBNull.Value : m_strCompanyDeliveryNote;
			drRow[69] = m_strCompanyShopKey == null ? (object)DBNull.Value : m_strCompanyShopKey;
			drRow[70] = m_strCompanyOpeningTime == null ? (object)DBNull.Value : m_strCompanyOpeningTime;
			// The last position carries the m_blnIsDirty flag itself rather than a company value.
			drRow[71] = m_blnIsDirty;
		}
		/// <summary>
		/// Fills only position 0 with m_intCompanyID; no other field is written for a delete row.
		/// </summary>
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intCompanyID;
		}
		/// <summary>
		/// Builds the count command with null for both leading arguments, so no condition or
		/// parameter is added here. It then converts the single scalar result with the Visual Basic
		/// Conversions.ToInteger. The command is disposed before the value is returned.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int functionReturnValue;
			using (SqlCommand cmdCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				functionReturnValue = Conversions.ToInteger(LoadFromScalar(cmdCommand));
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Same as GetCount but awaits the scalar. ConfigureAwait(false) lets the continuation run
		/// without returning to the caller's synchronization context.
		/// </summary>
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			int functionReturnValue;
			using (SqlCommand cmdCommand = CreateCount(null, null, scConnection, stTransaction))
			{
				functionReturnValue = Conversions.ToInteger(await LoadFromScalarAsync(cmdCommand).ConfigureAwait(false));
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Passes null for the condition, parameter and third argument of CreateSelect, so no WHERE
		/// clause is added here and every row the select returns is mapped into the list.
		/// </summary>
		public static List<DbSmsCompany> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCompany> functionReturnValue;
			using (SqlCommand cmdCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				functionReturnValue = LoadFromCommandList(cmdCommand);
			}
			return functionReturnValue;
		}

		public static async Task<List<DbSmsCompany>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			List<DbSmsCompany> functionReturnValue;
			using (SqlCommand cmdCommand = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				functionReturnValue = await LoadFromCommandListAsync(cmdCommand).ConfigureAwait(false);
			}
			return functionReturnValue;
		}

		public static DbSmsCompany LoadByID(int intCompanyID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsCompany functionReturnValue;
			using (SqlCommand cmdCommand = CreateSelect(new[] { "[CompanyID] = @CompanyID" }, new[] { CreateParam("@CompanyID", SqlDbType.Int, intCompanyID) }, null, scConnection, stTransaction))
			{
				functionReturnValue = LoadFromCommand(cmdCommand);
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Asynchronous twin of LoadByID with the same condition and parameter.
		/// </summary>
		public static async Task<DbSmsCompany> LoadByIDAsync(int intCompanyID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			DbSmsCompany functionReturnValue;
			using (SqlCommand cmdCommand = CreateSelect(new[] { "[CompanyID] = @CompanyID" }, new[] { CreateParam("@CompanyID", SqlDbType.Int, intCompanyID) }, null, scConnection, stTransaction))
			{
				functionReturnValue = await LoadFromCommandAsync(cmdCommand).ConfigureAwait(false);
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Writes this record only when needed. A new record is inserted, a saved record that is
		/// dirty is updated, and a record that is neither causes no database call. Both flags are
		/// cleared only after the command runs, so an exception leaves them set and a later Save
		/// repeats the same choice.
		/// </summary>
		public void Save(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				// INSERT

				using (SqlCommand cmdInsert = CreateInsert(scConnection: scConnection, stTransaction: stTransaction))
				{

					SetParamsInsert(cmdInsert);

					// ExecuteReader is used instead of ExecuteNonQuery because the insert returns
					// a row, and its first column is taken as the new CompanyID. If no row comes
					// back, CompanyID keeps its previous value but the flags are still cleared
					// below.
					using (SqlDataReader oReader = cmdInsert.ExecuteReader())
					{
						try
						{
							if (oReader.Read())
							{
								CompanyID = Conversions.ToInteger(oReader[0]);
							}
						}
						finally
						{
							oReader.Close();
						}
					}

					// From here on the record counts as stored, so a following Save issues an
					// UPDATE only if the record becomes dirty again, and Delete no longer skips
					// it.
					m_blnIsNew = false;
					m_blnIsDirty = false;

				}
			}
			else if (m_blnIsDirty)
			{
				// UPDATE

				using (SqlCommand cmdUpdate = CreateUpdate(scConnection: scConnection, stTransaction: stTransaction))
				{

					SetParamsUpdate(cmdUpdate);

					cmdUpdate.ExecuteNonQuery();

					m_blnIsNew = false;
					m_blnIsDirty = false;

				}
			}
		}
		/// <summary>
		/// Async form of Save with the same INSERT, UPDATE or no-op choice and the same flag
		/// handling.
		/// </summary>
		public async Task SaveAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (m_blnIsNew)
			{
				// INSERT

				using (SqlCommand cmdInsert = CreateInsert(scConnection: scConnection, stTransaction: stTransaction))
				{

					SetParamsInsert(cmdInsert);

					using (SqlDataReader oReader = await cmdInsert.ExecuteReaderAsync().ConfigureAwait(false))
					{
						try
						{
							if (await oReader.ReadAsync().ConfigureAwait(false))
							{
								CompanyID = Conversions.ToInteger(oReader[0]);
							}
						}
						finally
						{
							oReader.Close();
						}
					}

					m_blnIsNew = false;
					m_blnIsDirty = false;

				}
			}
			else if (m_blnIsDirty)
			{
				// UPDATE

				using (SqlCommand cmdUpdate = CreateUpdate(scConnection: scConnection, stTransaction: stTransaction))
				{

					SetParamsUpdate(cmdUpdate);

					await cmdUpdate.ExecuteNonQueryAsync().ConfigureAwait(false);

					m_blnIsNew = false;
					m_blnIsDirty = false;

				}
			}
		}


		/// <summary>
		/// Runs a delete only for a record whose m_blnIsNew is false; for a new record the call
		/// does nothing. The flags are not changed here, so the instance still looks saved after
		/// the row is deleted.
		/// </summary>
		public void Delete(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (! m_blnIsNew)
			{
				// DELETE

				using (SqlCommand cmdDelete = CreateDelete(scConnection: scConnection, stTransaction: stTransaction))
				{

					SetParamsDelete(cmdDelete);

					cmdDelete.ExecuteNonQuery();
				}
			}
		}

		/// <summary>
		/// Async form of Delete with the same m_blnIsNew guard.
		/// </summary>
		public async Task DeleteAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			if (! m_blnIsNew)
			{
				// DELETE

				using (SqlCommand cmdDelete = CreateDelete(scConnection: scConnection, stTransaction: stTransaction))
				{

					SetParamsDelete(cmdDelete);

					await cmdDelete.ExecuteNonQueryAsync().ConfigureAwait(false);
				}
			}
		}


		/// <summary>
		/// Picks out records that are new or dirty and sends only those to BulkMerge, with insert
		/// and update on and delete off. For example, a list of five records with two new and one
		/// dirty uploads three. An empty selection still goes through BulkMerge, which creates and
		/// drops its temp table all the same.
		/// </summary>
		public static Changes Save(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var lstUpload = new LinkedList<DbSmsCompany>();

			foreach (DbSmsCompany oRecord in lstRecords)
			{
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
				{
					lstUpload.AddLast(oRecord);
				}
			}

			return BulkMerge(lstUpload.ToArray(), true, true, false, scConnection, stTransaction);
		}

		/// <summary>
		/// Async form of the list Save with the same new-or-dirty filter and the same merge
		/// switches.
		/// </summary>
		public static async Task<Changes> SaveAsync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			var lstUpload = new LinkedList<DbSmsCompany>();

			foreach (DbSmsCompany oRecord in lstRecords)
			{
				if (oRecord.m_blnIsNew || oRecord.m_blnIsDirty)
				{
					lstUpload.AddLast(oRecord);
				}
			}

			return await BulkMergeAsync(lstUpload.ToArray(), true, true, false, scConnection, stTransaction);
		}


		/// <summary>
		/// Unlike Save, passes every record, changed or not, and sets the delete switch of the
		/// merge to true as well as insert and update.
		/// </summary>
		public static Changes Sync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkMerge(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}

		public static async Task<Changes> SyncAsync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkMergeAsync(lstRecords.ToArray(), true, true, true, scConnection, stTransaction);
		}
		

		/// <summary>
		/// Hands the whole list to BulkDelete and returns its integer result; no flags are checked
		/// or cleared here.
		/// </summary>
		public static int Delete(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return BulkDelete(lstRecords.ToArray(), scConnection, stTransaction);
		}

		public static async Task<int> DeleteAsync(List<DbSmsCompany> lstRecords, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			return await BulkDeleteAsync(lstRecords.ToArray(), scConnection, stTransaction);
		}


		/// <summary>
		/// The temp table is created before the try, so a failure there propagates directly with
		/// nothing to drop. Inside the try the records are uploaded, the merge command is built
		/// from the three switches, and ProcessMerge produces the returned Changes. Any exception
		/// is held in oException so the finally block can apply its cleanup rule before the
		/// exception is rethrown.
		/// </summary>
		protected static Changes BulkMerge(DbSmsCompany[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes functionReturnValue = default;

			Exception oException = null;

			CreateMergeSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);

			try
			{

				UploadMergeRecordsToTemp(atRecords, scConnection, stTransaction);

				using (SqlCommand cmdMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					functionReturnValue = ProcessMerge(atRecords, cmdMerge, scConnection, stTransaction);
				}

			}
			catch (Exception ex)
			{
				oException = ex;
			}
			finally
			{
				// The temp table is dropped after success, or after a failure when there is no
				// transaction. When a failure happens inside the caller's transaction, the drop is
				// skipped and the table is left within that transaction.
				if (oException == null || stTransaction == null)
				{
					DropSourceTempTable(scConnection: scConnection, stTransaction: stTransaction);
				}
			}

			if (oException != null)
			{
				throw oException;
			}

			// Flags are cleared only after the merge succeeded, and then on every record in
			// atRecords, so a failed merge leaves all records marked for the next attempt.
			foreach (DbSmsCompany oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Async form of BulkMerge with the same order of steps, the same cleanup rule and the same
		/// flag reset on success.
		/// </summary>
		protected static async Task<Changes> BulkMergeAsync(DbSmsCompany[] atRecords, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			Changes functionReturnValue = default;

			Exception oException = null;

			await CreateMergeSourceTempTableAsync(scConnection: scConnection, stTransaction: stTransaction).ConfigureAwait(false);

			try
			{

				await UploadMergeRecordsToTempAsync(atRecords, scConnection, stTransaction).ConfigureAwait(false);

				using (SqlCommand cmdMerge = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, scConnection, stTransaction))
				{
					functionReturnValue = await ProcessMergeAsync(atRecords, cmdMerge, scConnection, stTransaction);
				}

			}
			catch (Exception ex)
			{
				oException = ex;
			}
			finally
			{
				if (oException == null || stTransaction == null)
				{
					await DropSourceTempTableAsync(scConnection: scConnection, stTransaction: stTransaction).ConfigureAwait(false);
				}
			}

			if (oException != null)
			{
				throw oException;
			}

			foreach (DbSmsCompany oRecord in atRecords)
			{
				oRecord.m_blnIsNew = false;
				oRecord.m_blnIsDirty = false;
			}
			return functionReturnValue;
		}

	}

}
