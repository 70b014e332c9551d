/*
 * Writes DbSmsCompany records to SQL Server in bulk by copying them into the #Source temp table
 * with SqlBulkCopy, then running a merge or delete command against that table. The merge path
 * creates the temp table, uploads the rows, runs the merge and reads back one result row per
 * affected row. From those rows it sets CompanyID values and counts inserts, updates and deletes,
 * then drops the temp table and clears the records' new and dirty flags. The delete path follows
 * the same steps but only returns the affected row count. Every step uses the caller's connection
 * and optional transaction, and #Source must be created before any upload.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
	internal partial class DbSmsCompany : INotifyPropertyChanged
	{
		#region Merge

		/// <summary>
		/// Rows are added in array order through SetRowMerge. ProcessMergeAsync later uses result
		/// column 2 as an index into the same array, so the array must keep its order between
		/// upload and read-back.
		/// </summary>
		private static async Task UploadMergeRecordsToTempAsync(DbSmsCompany[] records, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			using (DataTable dataTable = CreateBulkMergeTable())
			{
				foreach (DbSmsCompany dbSmsCompany in records)
				{
					DataRow dataRow = dataTable.NewRow();
					dbSmsCompany.SetRowMerge(dataRow);
					dataTable.Rows.Add(dataRow);
				}
				using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(cnnSQL, SqlBulkCopyOptions.Default, trnSQL);
				sqlBulkCopy.DestinationTableName = "#Source";
				foreach (DataColumn column in dataTable.Columns)
				{
					// Columns are mapped by name, so the DataTable's column order need not match
					// #Source.
					sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
				}
				await sqlBulkCopy.WriteToServerAsync(dataTable).ConfigureAwait(continueOnCapturedContext: false);
			}
		}

		private static async Task<Changes> BulkMergeInternalAsync(DbSmsCompany[] records, bool blnInsertNew, bool blnUpdateDirty, bool blnDeleteMissing, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			// The temp table is created outside the try, so a failed creation never reaches the
			// drop in the finally block.
			await CreateMergeSourceTempTableAsync(cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
			Changes changes;
			bool blnFailed = false;
			try
			{
				await UploadMergeRecordsToTempAsync(records, cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
				using SqlCommand sqlCommand = CreateBulkMerge(blnInsertNew, blnUpdateDirty, blnDeleteMissing, null, cnnSQL, trnSQL);
				changes = await ProcessMergeAsync(records, sqlCommand, cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
			}
			catch
			{
				blnFailed = true;
				throw;
			}
			finally
			{
				// On success, or on any failure with no transaction, #Source is dropped. After a
				// failure inside a transaction the drop is skipped.
				if (!blnFailed || trnSQL == null)
				{
					DropSourceTempTable(cnnSQL, trnSQL);
				}
			}
			// Reached only on success, because failures are rethrown above. Flags are cleared on
			// every passed record, including ones the merge did not change.
			DbSmsCompany[] array = records;
			foreach (DbSmsCompany dbSmsCompany in array)
			{
				dbSmsCompany.m_blnIsNew = false;
				dbSmsCompany.m_blnIsDirty = false;
			}
			return changes;
		}

		public static Task<Changes> BulkMergeAsync(DbSmsCompany[] records, bool blnInsertNew, bool blnUpdateDirty, bool blnDeleteMissing, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			return BulkMergeInternalAsync(records, blnInsertNew, blnUpdateDirty, blnDeleteMissing, cnnSQL, trnSQL);
		}

		public async Task<Changes> MergeAsync(bool blnInsertNew, bool blnUpdateDirty, bool blnDeleteMissing, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			// Wraps this instance in a one-element array, so a result row with index 0 maps back
			// to this object.
			DbSmsCompany[] records = new DbSmsCompany[1] { this };
			return await BulkMergeInternalAsync(records, blnInsertNew, blnUpdateDirty, blnDeleteMissing, cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
		}

		public static async Task<Changes> BulkMergeNewOnlyAsync(List<DbSmsCompany> objData, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			LinkedList<DbSmsCompany> linkedList = new LinkedList<DbSmsCompany>();
			using (List<DbSmsCompany>.Enumerator enumerator = objData.GetEnumerator())
			{
				while (enumerator.MoveNext())
				{
					DbSmsCompany current = enumerator.Current;
					// Only new or dirty records are sent. For example, a list of 5 with 2 dirty
					// yields an array of 2, and blnDeleteMissing false is passed.
					if (current.m_blnIsNew || current.m_blnIsDirty)
					{
						linkedList.AddLast(current);
					}
				}
			}
			return await BulkMergeAsync(linkedList.ToArray(), blnInsertNew: true, blnUpdateDirty: true, blnDeleteMissing: false, cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
		}

		public static async Task<Changes> BulkMergeAllAsync(List<DbSmsCompany> objData, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			// Sends every record and passes blnDeleteMissing as true.
			return await BulkMergeAsync(objData.ToArray(), blnInsertNew: true, blnUpdateDirty: true, blnDeleteMissing: true, cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
		}

		private static async Task<Changes> ProcessMergeAsync(DbSmsCompany[] arrData, SqlCommand objCommand, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			int num = 0;
			int num2 = 0;
			int num3 = 0;
			using (SqlDataReader reader = await objCommand.ExecuteReaderAsync().ConfigureAwait(continueOnCapturedContext: false))
			{
				while (await reader.ReadAsync().ConfigureAwait(continueOnCapturedContext: false))
				{
					// A null in column 2 means the row has no source index. Otherwise the index
					// picks the array element, and column 0 becomes its CompanyID. For example,
					// the row (42, "INSERT", 3) sets arrData[3].CompanyID to 42 and counts one
					// insert.
					if (!reader.IsDBNull(2))
					{
						DbSmsCompany dbSmsCompany = arrData[Conversions.ToInteger(reader[2])];
						dbSmsCompany.CompanyID = Conversions.ToInteger(reader[0]);
					}
					// The action text is lowercased before matching, so "INSERT" and "insert"
					// count alike. Any other action is read but not counted.
					string text = Conversions.ToString(reader[1]).ToLower();
					switch (text)
					{
					case "insert":
						num++;
						break;
					case "update":
						num2++;
						break;
					case "delete":
						num3++;
						break;
					}
				}
				return new Changes(num, num2, num3);
			}
		}

		#endregion Merge

		#region Delete

		private static async Task BulkDeleteTempInternalAsync(DbSmsCompany[] arrData, SqlConnection cnnSQL, bool? blnTempCreated, SqlTransaction trnSQL)
		{
			// Null or false creates #Source here, while true means the caller already created it.
			if (!blnTempCreated.HasValue || blnTempCreated == false)
			{
				await CreateDeleteSourceTempTableAsync(cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
			}
			using (DataTable dataTable = CreateBulkDeleteTable())
			{
				DbSmsCompany[] array = arrData;
				foreach (DbSmsCompany dbSmsCompany in array)
				{
					DataRow dataRow = dataTable.NewRow();
					dbSmsCompany.SetRowDelete(dataRow);
					dataTable.Rows.Add(dataRow);
				}
				using SqlBulkCopy sqlBulkCopy = new SqlBulkCopy(cnnSQL, SqlBulkCopyOptions.Default, trnSQL);
				sqlBulkCopy.DestinationTableName = "#Source";
				foreach (DataColumn column in dataTable.Columns)
				{
					sqlBulkCopy.ColumnMappings.Add(new SqlBulkCopyColumnMapping(column.ColumnName, column.ColumnName));
				}
				await sqlBulkCopy.WriteToServerAsync(dataTable).ConfigureAwait(continueOnCapturedContext: false);
			}
		}

		public static async Task<int> BulkDeleteTempAsync(DbSmsCompany[] arrData, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			// Passes false, so the table is created here. This path does not drop #Source
			// afterwards.
			await BulkDeleteTempInternalAsync(arrData, cnnSQL, blnTempCreated: false, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
			using SqlCommand sqlCommand = CreateBulkDelete(cnnSQL, trnSQL);
			return await sqlCommand.ExecuteNonQueryAsync().ConfigureAwait(continueOnCapturedContext: false);
		}

		private static async Task<int> BulkDeleteInternalAsync(DbSmsCompany[] arrData, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			await CreateDeleteSourceTempTableAsync(cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
			bool blnFailed = false;
			try
			{
				await BulkDeleteTempInternalAsync(arrData, cnnSQL, blnTempCreated: true, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
				using SqlCommand sqlCommand = CreateBulkDelete(cnnSQL, trnSQL);
				// Returns the affected row count reported by ExecuteNonQueryAsync.
				return await sqlCommand.ExecuteNonQueryAsync().ConfigureAwait(continueOnCapturedContext: false);
			}
			catch
			{
				blnFailed = true;
				throw;
			}
			finally
			{
				// Uses the same drop rule as the merge: skipped only after a failure inside a
				// transaction.
				if (!blnFailed || trnSQL == null)
				{
					DropSourceTempTable(cnnSQL, trnSQL);
				}
			}
		}

		public static Task<int> BulkDeleteAsync(DbSmsCompany[] arrData, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			return BulkDeleteInternalAsync(arrData, cnnSQL, trnSQL);
		}

		public static async Task<int> BulkDeleteAllAsync(List<DbSmsCompany> objData, SqlConnection cnnSQL, SqlTransaction trnSQL)
		{
			// Copies the list to an array and deletes every record in it.
			return await BulkDeleteAsync(objData.ToArray(), cnnSQL, trnSQL).ConfigureAwait(continueOnCapturedContext: false);
		}

		#endregion Delete

	}
}
