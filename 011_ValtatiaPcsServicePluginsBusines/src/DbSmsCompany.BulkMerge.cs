/*
 * Moves Company records between memory and SQL Server in bulk through a session temp table named
 * [#Source], and builds the SELECT and COUNT commands used to load them. Deletes run in a single
 * call: BulkDelete creates a one-column #Source, bulk-copies one row per record into it, runs the
 * delete command and drops the table. Merges are split into steps the caller must run in order on
 * one connection and transaction: CreateMergeSourceTempTable, then UploadMergeRecordsToTemp, then
 * ProcessMerge with a merge command. ProcessMerge counts the changes and copies new CompanyIDs
 * back onto the input records. Each synchronous method has an async twin that does the same steps
 * in the same order.
 */
#pragma warning disable 1591

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General {
	using Microsoft.VisualBasic.CompilerServices;
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Data;
	using System.Data.SqlClient;
	using System.Runtime.InteropServices;
	using System.Threading.Tasks;
	
	public partial class DbSmsCompany : System.ComponentModel.INotifyPropertyChanged {
		
		#region "Queries"
		/// <summary>
		/// Returns the row count reported by the delete command. The temp table is created before
		/// the try block, so if that CREATE fails (for example because #Source already exists on
		/// this connection) the exception escapes at once and no drop is attempted.
		/// </summary>
		protected static int BulkDelete(DbSmsCompany[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
			int functionReturnValue = 0;

			Exception fatEx = null;
			// #Source exists only for this session. A second CREATE on the same connection fails
			// until the table is dropped.
			CreateDeleteSourceTempTable(scConnection, stTransaction);
			try {
				using (DataTable fatTable = CreateBulkDeleteTable()) {
					foreach (DbSmsCompany fatRecord in atRecords) {
						DataRow fatRow = fatTable.NewRow();
						// SetRowDelete fills the row's single CompanyID column. The array is
						// walked in order, so row i of the table holds atRecords[i].
						fatRecord.SetRowDelete(fatRow);
						fatTable.Rows.Add(fatRow);
					}

					// Passing stTransaction enlists the copied rows in the caller's transaction,
					// so later commands in that transaction can see them.
					using (SqlBulkCopy fsBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
						fsBulk.DestinationTableName = "#Source";

						// Columns are mapped by name rather than by position. A DataTable column
						// with no matching #Source column makes WriteToServer throw.
						foreach (DataColumn fcColumn in fatTable.Columns) {
							fsBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(fcColumn.ColumnName, fcColumn.ColumnName));
						}

						fsBulk.WriteToServer(fatTable);
					}
				}

				// The value from ExecuteNonQuery becomes the method's result.
				using (SqlCommand fsMerge = CreateBulkDelete(scConnection, stTransaction)) {
					functionReturnValue = fsMerge.ExecuteNonQuery();
				}
			} catch (Exception fatTempEx) {
				// The VB project-error state is set and then cleared, and the exception is kept so
				// it can be rethrown after the finally block runs.
				ProjectData.SetProjectError(fatTempEx);
				Exception ex = fatTempEx;
				fatEx = ex;
				ProjectData.ClearProjectError();
			} finally {
				// Without a transaction the table is dropped whether or not the work failed.
				// Inside a transaction it is dropped only on success, so after a failure #Source
				// is left for the caller's handling of that transaction.
				if (fatEx == null || stTransaction == null) {
					DropSourceTempTable(scConnection, stTransaction);
				}
			}

			// The captured exception is rethrown only after cleanup, so the caller still sees the
			// failure.
			if (fatEx != null) {
				throw fatEx;
			}

			return functionReturnValue;
		}
			
		/// <summary>
		/// Follows the same steps as BulkDelete: create the table, fill it, copy it, delete, then
		/// drop. The only difference is that each server round trip is awaited.
		/// </summary>
		protected static async Task<int> BulkDeleteAsync(DbSmsCompany[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
			int functionReturnValue = 0;

			Exception fatEx = null;
			await CreateDeleteSourceTempTableAsync(scConnection, stTransaction);
			try {
				DataTable fatTable = CreateBulkDeleteTable();

				foreach (DbSmsCompany fatRecord in atRecords) {
					DataRow fatRow = fatTable.NewRow();
					fatRecord.SetRowDelete(fatRow);
					fatTable.Rows.Add(fatRow);
				}

				using (SqlBulkCopy fsBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
					fsBulk.DestinationTableName = "#Source";

					foreach (DataColumn fcColumn in fatTable.Columns) {
						fsBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(fcColumn.ColumnName, fcColumn.ColumnName));
					}

					await fsBulk.WriteToServerAsync(fatTable);
				}

				using (SqlCommand fsMerge = CreateBulkDelete(scConnection, stTransaction)) {
					functionReturnValue = await fsMerge.ExecuteNonQueryAsync();
				}
			} catch (Exception fatTempEx) {
				ProjectData.SetProjectError(fatTempEx);
				Exception ex = fatTempEx;
				fatEx = ex;
				ProjectData.ClearProjectError();
			} finally {
				if (fatEx == null || stTransaction == null) {
					// The same rule as the synchronous version applies: the drop is skipped only
					// when something failed inside a transaction.
					await DropSourceTempTableAsync(scConnection, stTransaction);
				}
			}

			if (fatEx != null) {
				throw fatEx;
			}

			return functionReturnValue;
		}
		
		/// <summary>
		/// Each result row from scMerge is read as column 0 = CompanyID, column 1 = action text and
		/// column 2 = a zero-based index into atRecords. For example, the row (57, "INSERT", 3)
		/// sets atRecords[3].CompanyID to 57 and adds one to the created count. With no result rows
		/// the method returns 0, 0, 0.
		/// </summary>
		protected static Changes ProcessMerge(DbSmsCompany[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction) {
			int intCreated = 0;
			int intUpdated = 0;
			int intDeleted = 0;

			using (SqlDataReader sdrChanges = scMerge.ExecuteReader()) {
				try {
					while (sdrChanges.Read()) {
						// When the index is NULL, no record is changed, but the row is still
						// counted by its action. An index outside the array throws
						// IndexOutOfRangeException.
						if (!sdrChanges.IsDBNull(2)) {
							atRecords[Conversions.ToInteger(sdrChanges[2])].CompanyID = Conversions.ToInteger(sdrChanges[0]);
						}

						// The action is lower-cased first, so "INSERT" and "insert" count the
						// same. Any other text is read but counted nowhere.
						switch (Conversions.ToString(sdrChanges[1]).ToLower()) {
						case "insert":
							intCreated += 1;
							break;

						case "update":
							intUpdated += 1;
							break;

						case "delete":
							intDeleted += 1;
							break;

						default:
							break;
						}
					}
				} finally {
					sdrChanges.Close();
				}
			}

			// The three totals are passed in the order created, updated, deleted.
			return new Changes(intCreated, intUpdated, intDeleted);
		}
			
		/// <summary>
		/// Only the call that opens the reader is awaited. The rows themselves are then read with
		/// the synchronous Read.
		/// </summary>
		protected static async Task<Changes> ProcessMergeAsync(DbSmsCompany[] atRecords, SqlCommand scMerge, SqlConnection scConnection, SqlTransaction stTransaction) {
			int intCreated = 0;
			int intUpdated = 0;
			int intDeleted = 0;

			using (SqlDataReader sdrChanges = await scMerge.ExecuteReaderAsync()) {
				try {
					while (sdrChanges.Read()) {
						if (!sdrChanges.IsDBNull(2)) {
							atRecords[Conversions.ToInteger(sdrChanges[2])].CompanyID = Conversions.ToInteger(sdrChanges[0]);
						}

						switch (Conversions.ToString(sdrChanges[1]).ToLower()) {
						case "insert":
							intCreated += 1;
							break;

						case "update":
							intUpdated += 1;
							break;

						case "delete":
							intDeleted += 1;
							break;

						default:
							break;
						}
					}
				} finally {
					sdrChanges.Close();
				}
			}

			return new Changes(intCreated, intUpdated, intDeleted);
		}
		
		/// <summary>
		/// Requires #Source to already exist with the merge layout from CreateMergeSourceTempTable.
		/// Records are added in array order, one row each through SetRowMerge.
		/// </summary>
		protected static void UploadMergeRecordsToTemp(DbSmsCompany[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
			using (DataTable fatTable = CreateBulkMergeTable()) {
				foreach (DbSmsCompany fatRecord in atRecords) {
					DataRow fatRow = fatTable.NewRow();
					fatRecord.SetRowMerge(fatRow);
					fatTable.Rows.Add(fatRow);
				}

				using (SqlBulkCopy fsBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
					// The bulk copy runs inside the caller's transaction, so the merge command
					// that runs later in that transaction sees these rows.
					fsBulk.DestinationTableName = "#Source";

					// __RecordIndex__ has no column in the DataTable, so it gets no mapping and
					// the server fills it from its IDENTITY(0, 1) seed.
					foreach (DataColumn fcColumn in fatTable.Columns) {
						fsBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(fcColumn.ColumnName, fcColumn.ColumnName));
					}

					fsBulk.WriteToServer(fatTable);
				}
			}
		}

		/// <summary>
		/// Performs the same upload as UploadMergeRecordsToTemp; only the final write to the server
		/// is awaited.
		/// </summary>
		protected static async Task UploadMergeRecordsToTempAsync(DbSmsCompany[] atRecords, SqlConnection scConnection, SqlTransaction stTransaction) {
			DataTable fatTable = CreateBulkMergeTable();

			foreach (DbSmsCompany fatRecord in atRecords) {
				DataRow fatRow = fatTable.NewRow();
				fatRecord.SetRowMerge(fatRow);
				fatTable.Rows.Add(fatRow);
			}

			using (SqlBulkCopy fsBulk = new SqlBulkCopy(scConnection, SqlBulkCopyOptions.Default, stTransaction)) {
				fsBulk.DestinationTableName = "#Source";

				foreach (DataColumn fcColumn in fatTable.Columns) {
					fsBulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(fcColumn.ColumnName, fcColumn.ColumnName));
				}

				await fsBulk.WriteToServerAsync(fatTable);
			}
		}

		/// <summary>
		/// #Source here mirrors the columns of CreateBulkMergeTable and adds two more:
		/// __RecordIndex__, which the server numbers from 0 in steps of 1, and __MODIFIED__, which
		/// is NOT NULL. Adding a Company field means changing both SQL strings, the DataTable and
		/// the SELECT list together.
		/// </summary>
		protected static void CreateMergeSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
// Create #Source table
const string SQL = "CREATE TABLE [#Source] ([CompanyID] INT, [SuburbID] INT, [CompanyName] VARCHAR(MAX), [CompanyAddress] VARCHAR(MAX), [StateID] INT, [CompanyPricingLevel] SMALLINT, [CompanyInactive] BIT, [CompanyWebsite] VARCHAR(MAX), [CompanyTruckRunNo] INT, [CompanyDeliveryPriority] INT, [CompanyTerminalNo] BIGINT, [CompanyTypeID] SMALLINT, [CompanyCode] VARCHAR(MAX), [CompanyPostalAddress] VARCHAR(MAX), [CompanyStatus] SMALLINT, [CompanyEditDate] DATETIME, [CompanyRebate] SMALLMONEY, [GroupID] INT, [CompanyCreditDays] VARCHAR(MAX), [CompanyRequiresOrderNo] BIT, [CompanyEmailAddress] VARCHAR(MAX), [CompanyFax] VARCHAR(MAX), [CompanyTel] VARCHAR(MAX), [CompanyCustomText3] VARCHAR(MAX), [CompanyCustomText2] VARCHAR(MAX), [CompanyCustomText1] VARCHAR(MAX), [CompanyCustomText5] VARCHAR(MAX), [CompanyCustomText4] VARCHAR(MAX), [CompanyStandingOrderNoDate] DATETIME, [CompanyStandingOrderNo] VARCHAR(MAX), [CompanyNote] VARCHAR(MAX), [CompanyIsSynch] BIT, [CompanyIsEnableCarton] BIT, [HQID] INT, [CompanyReferenceCode] VARCHAR(MAX), [HooksOnLoan] INT, [CompanyDiscount] SMALLMONEY, [CompanyOrderNote] VARCHAR(MAX), [CompanySalesNote] VARCHAR(MAX), [CompanyEntity] VARCHAR(MAX), [CompanyPostcode] VARCHAR(MAX), [CompanyContact] VARCHAR(MAX), [CountryID] UNIQUEIDENTIFIER, [ExcludeExport] BIT, [CompanyNotifyBackOrder] BIT, [CompanyReqCtnPacking] BIT, [SiteID] INT, [CompanyModified] DATETIME, [CompanyEmailOnExport] BIT, [CompanyMargin] DECIMAL(29,9), [CompanyExoAccNo] NVARCHAR(MAX), [CompanyConsumerKey] NVARCHAR(MAX), [CompanyConsumerSecret] NVARCHAR(MAX), [CompanyABN] NVARCHAR(MAX), [CompanyEnableBatchLot] BIT, [FreightCompanyID] INT, [VendorNo] NVARCHAR(MAX), [VendorName] NVARCHAR(MAX), [SalesForceAccountSFID] NVARCHAR(MAX), [SaleManager] VARCHAR(MAX), [ExcludeEmailInvoice] BIT, [CompanyCurrencyCode] VARCHAR(MAX), [IsDistributionCentre] BIT, [PaymentTermID] INT, [IncotermID] INT, [MinDeliveryDays] INT, [IntegrationSystemCompanyID] NVARCHAR(MAX), [CompanyExcludeReport] BIT, [CompanyDeliveryNote] VARCHAR(MAX), [CompanyShopKey] VARCHAR(MAX), [CompanyOpeningTime] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand sTempTableCommand = new SqlCommand(SQL, scConnection, stTransaction)) {
				// SQLTIMEOUT is applied to every command built in this file, both here and in the
				// query builders.
				sTempTableCommand.CommandTimeout = SQLTIMEOUT;
				sTempTableCommand.ExecuteNonQuery();
			}
		}

		protected static async Task CreateMergeSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
// Create #Source table
const string SQL = "CREATE TABLE [#Source] ([CompanyID] INT, [SuburbID] INT, [CompanyName] VARCHAR(MAX), [CompanyAddress] VARCHAR(MAX), [StateID] INT, [CompanyPricingLevel] SMALLINT, [CompanyInactive] BIT, [CompanyWebsite] VARCHAR(MAX), [CompanyTruckRunNo] INT, [CompanyDeliveryPriority] INT, [CompanyTerminalNo] BIGINT, [CompanyTypeID] SMALLINT, [CompanyCode] VARCHAR(MAX), [CompanyPostalAddress] VARCHAR(MAX), [CompanyStatus] SMALLINT, [CompanyEditDate] DATETIME, [CompanyRebate] SMALLMONEY, [GroupID] INT, [CompanyCreditDays] VARCHAR(MAX), [CompanyRequiresOrderNo] BIT, [CompanyEmailAddress] VARCHAR(MAX), [CompanyFax] VARCHAR(MAX), [CompanyTel] VARCHAR(MAX), [CompanyCustomText3] VARCHAR(MAX), [CompanyCustomText2] VARCHAR(MAX), [CompanyCustomText1] VARCHAR(MAX), [CompanyCustomText5] VARCHAR(MAX), [CompanyCustomText4] VARCHAR(MAX), [CompanyStandingOrderNoDate] DATETIME, [CompanyStandingOrderNo] VARCHAR(MAX), [CompanyNote] VARCHAR(MAX), [CompanyIsSynch] BIT, [CompanyIsEnableCarton] BIT, [HQID] INT, [CompanyReferenceCode] VARCHAR(MAX), [HooksOnLoan] INT, [CompanyDiscount] SMALLMONEY, [CompanyOrderNote] VARCHAR(MAX), [CompanySalesNote] VARCHAR(MAX), [CompanyEntity] VARCHAR(MAX), [CompanyPostcode] VARCHAR(MAX), [CompanyContact] VARCHAR(MAX), [CountryID] UNIQUEIDENTIFIER, [ExcludeExport] BIT, [CompanyNotifyBackOrder] BIT, [CompanyReqCtnPacking] BIT, [SiteID] INT, [CompanyModified] DATETIME, [CompanyEmailOnExport] BIT, [CompanyMargin] DECIMAL(29,9), [CompanyExoAccNo] NVARCHAR(MAX), [CompanyConsumerKey] NVARCHAR(MAX), [CompanyConsumerSecret] NVARCHAR(MAX), [CompanyABN] NVARCHAR(MAX), [CompanyEnableBatchLot] BIT, [FreightCompanyID] INT, [VendorNo] NVARCHAR(MAX), [VendorName] NVARCHAR(MAX), [SalesForceAccountSFID] NVARCHAR(MAX), [SaleManager] VARCHAR(MAX), [ExcludeEmailInvoice] BIT, [CompanyCurrencyCode] VARCHAR(MAX), [IsDistributionCentre] BIT, [PaymentTermID] INT, [IncotermID] INT, [MinDeliveryDays] INT, [IntegrationSystemCompanyID] NVARCHAR(MAX), [CompanyExcludeReport] BIT, [CompanyDeliveryNote] VARCHAR(MAX), [CompanyShopKey] VARCHAR(MAX), [CompanyOpeningTime] VARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";
			using (SqlCommand sTempTableCommand = new SqlCommand(SQL, scConnection, stTransaction)) {
				sTempTableCommand.CommandTimeout = SQLTIMEOUT;
				await sTempTableCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// The delete layout holds only CompanyID, which matches CreateBulkDeleteTable's single
		/// column so the bulk copy can map it by name.
		/// </summary>
		protected static void CreateDeleteSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
			const string SQL = "CREATE TABLE [#Source] ([CompanyID] INT)";
			using (SqlCommand sTempTableCommand = new SqlCommand(SQL, scConnection, stTransaction)) {
				sTempTableCommand.CommandTimeout = SQLTIMEOUT;
				sTempTableCommand.ExecuteNonQuery();
			}
		}

		protected static async Task CreateDeleteSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
			const string SQL = "CREATE TABLE [#Source] ([CompanyID] INT)";
			using (SqlCommand sTempTableCommand = new SqlCommand(SQL, scConnection, stTransaction)) {
				sTempTableCommand.CommandTimeout = SQLTIMEOUT;
				await sTempTableCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// Both BulkDelete variants call this to drop #Source. It throws if #Source does not exist
		/// on the connection.
		/// </summary>
		protected static void DropSourceTempTable(SqlConnection scConnection, SqlTransaction stTransaction) {
			const string SQL = "DROP TABLE [#Source]";
			using (SqlCommand sTempTableCommand = new SqlCommand(SQL, scConnection, stTransaction)) {
				sTempTableCommand.CommandTimeout = SQLTIMEOUT;
				sTempTableCommand.ExecuteNonQuery();
			}
		}
		
		protected static async Task DropSourceTempTableAsync(SqlConnection scConnection, SqlTransaction stTransaction) {
			const string SQL = "DROP TABLE [#Source]";
			using (SqlCommand sTempTableCommand = new SqlCommand(SQL, scConnection, stTransaction)) {
				sTempTableCommand.CommandTimeout = SQLTIMEOUT;
				await sTempTableCommand.ExecuteNonQueryAsync();
			}
		}
		
		/// <summary>
		/// The column names must match the #Source columns, because the bulk copy maps by name.
		/// SMALLMONEY and DECIMAL(29,9) columns are typed as decimal, and UNIQUEIDENTIFIER is typed
		/// as Guid. The last column is named by BULK_MERGE_MODIFIED_FLAG_FIELD.
		/// </summary>
		protected static DataTable CreateBulkMergeTable() {
			return new DataTable("Company") { 
				Columns = { 
					{"CompanyID", typeof(int)},
					{"SuburbID", typeof(int)},
					{"CompanyName", typeof(string)},
					{"CompanyAddress", typeof(string)},
					{"StateID", typeof(int)},
					{"CompanyPricingLevel", typeof(short)},
					{"CompanyInactive", typeof(bool)},
					{"CompanyWebsite", typeof(string)},
					{"CompanyTruckRunNo", typeof(int)},
					{"CompanyDeliveryPriority", typeof(int)},
					{"CompanyTerminalNo", typeof(long)},
					{"CompanyTypeID", typeof(short)},
					{"CompanyCode", typeof(string)},
					{"CompanyPostalAddress", typeof(string)},
					{"CompanyStatus", typeof(short)},
					{"CompanyEditDate", typeof(DateTime)},
					{"CompanyRebate", typeof(decimal)},
					{"GroupID", typeof(int)},
					{"CompanyCreditDays", typeof(string)},
					{"CompanyRequiresOrderNo", typeof(bool)},
					{"CompanyEmailAddress", typeof(string)},
					{"CompanyFax", typeof(string)},
					{"CompanyTel", typeof(string)},
					{"CompanyCustomText3", typeof(string)},
					{"CompanyCustomText2", typeof(string)},
					{"CompanyCustomText1", typeof(string)},
					{"CompanyCustomText5", typeof(string)},
					{"CompanyCustomText4", typeof(string)},
					{"CompanyStandingOrderNoDate", typeof(DateTime)},
					{"CompanyStandingOrderNo", typeof(string)},
					{"CompanyNote", typeof(string)},
					{"CompanyIsSynch", typeof(bool)},
					{"CompanyIsEnableCarton", typeof(bool)},
					{"HQID", typeof(int)},
					{"CompanyReferenceCode", typeof(string)},
					{"HooksOnLoan", typeof(int)},
					{"CompanyDiscount", typeof(decimal)},
					{"CompanyOrderNote", typeof(string)},
					{"CompanySalesNote", typeof(string)},
					{"CompanyEntity", typeof(string)},
					{"CompanyPostcode", typeof(string)},
					{"CompanyContact", typeof(string)},
					{"CountryID", typeof(Guid)},
					{"ExcludeExport", typeof(bool)},
					{"CompanyNotifyBackOrder", typeof(bool)},
					{"CompanyReqCtnPacking", typeof(bool)},
					{"SiteID", typeof(int)},
					{"CompanyModified", typeof(DateTime)},
					{"CompanyEmailOnExport", typeof(bool)},
					{"CompanyMargin", typeof(decimal)},
					{"CompanyExoAccNo", typeof(string)},
					{"CompanyConsumerKey", typeof(string)},
					{"CompanyConsumerSecret", typeof(string)},
					{"CompanyABN", typeof(string)},
					{"CompanyEnableBatchLot", typeof(bool)},
					{"FreightCompanyID", typeof(int)},
					{"VendorNo", typeof(string)},
					{"VendorName", typeof(string)},
					{"SalesForceAccountSFID", typeof(string)},
					{"SaleManager", typeof(string)},
					{"ExcludeEmailInvoice", typeof(bool)},
					{"CompanyCurrencyCode", typeof(string)},
					{"IsDistributionCentre", typeof(bool)},
					{"PaymentTermID", typeof(int)},
					{"IncotermID", typeof(int)},
					{"MinDeliveryDays", typeof(int)},
					{"IntegrationSystemCompanyID", typeof(string)},
					{"CompanyExcludeReport", typeof(bool)},
					{"CompanyDeliveryNote", typeof(string)},
					{"CompanyShopKey", typeof(string)},
					{"CompanyOpeningTime", typeof(string)},
					{BULK_MERGE_MODIFIED_FLAG_FIELD,  typeof(bool)}
				}
			};
		}
		
		/// <summary>
		/// This table has the one column that SetRowDelete fills and that the delete form of
		/// #Source accepts.
		/// </summary>
		protected static DataTable CreateBulkDeleteTable() {
			return new DataTable("Company") { Columns = { {"CompanyID", typeof(int)}}};
		}
		
		/// <summary>
		/// Returns the first column of the first row as an object, and callers must convert it. For
		/// a command from CreateCount this is the row count.
		/// </summary>
		protected static object LoadFromScalar(SqlCommand scCommand) {
			return scCommand.ExecuteScalar();
		}
		
		protected static async Task<object> LoadFromScalarAsync(SqlCommand scCommand) {
			return await scCommand.ExecuteScalarAsync();
		}
		
		/// <summary>
		/// Builds a record only from the first row. It returns null when there are no rows, and any
		/// further rows are ignored.
		/// </summary>
		protected static DbSmsCompany LoadFromCommand(SqlCommand scCommand) {
			DbSmsCompany functionReturnValue = null;

			using (SqlDataReader sdrCompany = scCommand.ExecuteReader()) {
				try {
					if (sdrCompany.Read()) {
						functionReturnValue = new DbSmsCompany(sdrCompany);
					}
				} finally {
					sdrCompany.Close();
				}
			}
			return functionReturnValue;
		}
		
		/// <summary>
		/// The reader is opened asynchronously, but the single Read call is synchronous.
		/// </summary>
		protected static async Task<DbSmsCompany> LoadFromCommandAsync(SqlCommand scCommand) {
			DbSmsCompany functionReturnValue = null;

			using (SqlDataReader sdrCompany = await scCommand.ExecuteReaderAsync()) {
				try {
					if (sdrCompany.Read()) {
						functionReturnValue = new DbSmsCompany(sdrCompany);
					}
				} finally {
					sdrCompany.Close();
				}
			}
			return functionReturnValue;
		}

		/// <summary>
		/// Builds one record per row in reader order. When there are no rows it returns an empty
		/// list rather than null.
		/// </summary>
		protected static List<DbSmsCompany> LoadFromCommandList(SqlCommand scCommand) {
			List<DbSmsCompany> functionReturnValue = new List<DbSmsCompany>();
			using (SqlDataReader sdrCompany = scCommand.ExecuteReader()) {
				try {
					while (sdrCompany.Read()) {
						functionReturnValue.Add(new DbSmsCompany(sdrCompany));
					}
				} finally {
					sdrCompany.Close();
				}
			}
			return functionReturnValue;
		}

		protected static async Task<List<DbSmsCompany>> LoadFromCommandListAsync(SqlCommand scCommand) {
			List<DbSmsCompany> functionReturnValue = new List<DbSmsCompany>();
			using (SqlDataReader sdrCompany = await scCommand.ExecuteReaderAsync()) {
				try {
					while (sdrCompany.Read()) {
						functionReturnValue.Add(new DbSmsCompany(sdrCompany));
					}
				} finally {
					sdrCompany.Close();
				}
			}
			return functionReturnValue;
		}

		/// <summary>
		/// The value is assigned to the parameter exactly as it is given, with no conversion.
		/// </summary>
		protected static SqlParameter CreateParam(string strName, SqlDbType sdtType, object objValue) {
			return new SqlParameter(strName, sdtType) {Value = objValue};
		}

		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction) {
			string strSQL = "SELECT COUNT(*)\r\nFROM [Company]";
			if ((astrWhere != null) && astrWhere.Length != 0) {
				strSQL += "\r\nWHERE (" + String.Join(")\r\nAND (", astrWhere) + ")";
			}
			SqlCommand fsCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			fsCommand.CommandTimeout = SQLTIMEOUT;
			// A SqlParameter can belong to only one command's collection at a time. The same array
			// therefore cannot be added to a second command while this one still holds it.
			if ((aspParams != null) && aspParams.Length != 0) {
				fsCommand.Parameters.AddRange(aspParams);
			}
			return fsCommand;
		}

		/// <summary>
		/// A limit of -1 selects the branch with no TOP, so every matching row is returned.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction) {
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}
		/// <summary>
		/// A negative intLimit means no TOP clause. A limit of 10 gives "SELECT TOP (10) ", and 0
		/// gives TOP (0), which returns no rows.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction) {
			string strSQL;

			if (intLimit < 0) {
				strSQL = "SELECT ";
			} else {
				strSQL = "SELECT TOP (" + Conversions.ToString(intLimit) + ") ";
			}

			// Lists the same columns in the same order as CreateBulkMergeTable, without the flag
			// column.
			strSQL += "[CompanyID], [SuburbID], [CompanyName], [CompanyAddress], [StateID], [CompanyPricingLevel], [CompanyInactive], [CompanyWebsite], [CompanyTruckRunNo], [CompanyDeliveryPriority], [CompanyTerminalNo], [CompanyTypeID], [CompanyCode], [CompanyPostalAddress], [CompanyStatus], [CompanyEditDate], [CompanyRebate], [GroupID], [CompanyCreditDays], [CompanyRequiresOrderNo], [CompanyEmailAddress], [CompanyFax], [CompanyTel], [CompanyCustomText3], [CompanyCustomText2], [CompanyCustomText1], [CompanyCustomText5], [CompanyCustomText4], [CompanyStandingOrderNoDate], [CompanyStandingOrderNo], [CompanyNote], [CompanyIsSynch], [CompanyIsEnableCarton], [HQID], [CompanyReferenceCode], [HooksOnLoan], [CompanyDiscount], [CompanyOrderNote], [CompanySalesNote], [CompanyEntity], [CompanyPostcode], [CompanyContact], [CountryID], [ExcludeExport], [CompanyNotifyBackOrder], [CompanyReqCtnPacking], [SiteID], [CompanyModified], [CompanyEmailOnExport], [CompanyMargin], [CompanyExoAccNo], [CompanyConsumerKey], [CompanyConsumerSecret], [CompanyABN], [CompanyEnableBatchLot], [FreightCompanyID], [VendorNo], [VendorName], [SalesForceAccountSFID], [SaleManager], [ExcludeEmailInvoice], [CompanyCurrencyCode], [IsDistributionCentre], [PaymentTermID], [IncotermID], [MinDeliveryDays], [IntegrationSystemCompanyID], [CompanyExcludeReport], [CompanyDeliveryNote], [CompanyShopKey], [CompanyOpeningTime]\r\nFROM [Company]";
			if ((astrWhere != null) && astrWhere.Length != 0) {
				strSQL += "\r\nWHERE (" + String.Join(")\r\nAND (", astrWhere) + ")";
			}
			// Sort terms are joined with commas and used as written, so each may carry its own ASC
			// or DESC.
			if ((astrSort != null) && astrSort.Length != 0) {
				strSQL += "\r\nORDER BY " + String.Join(", ", astrSort);
			}
			SqlCommand fsCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			fsCommand.CommandTimeout = SQLTIMEOUT;
			if ((aspParams != null) && aspParams.Length != 0) {
				fsCommand.Parameters.AddRange(aspParams);
			}
			return fsCommand;
		}
		#endregion
	}
}
