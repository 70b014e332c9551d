/*
 * Async counterparts of the DbSmsOrderDetail load, save and delete operations, keyed on the
 * OrderID and ProductID pair. Static loaders build a command with CreateCount or CreateSelect,
 * pass it to shared async readers, and dispose it afterwards. Instance saves choose insert or
 * update from the m_blnIsNew and m_blnIsDirty flags, then clear both flags once the command has
 * run. Bulk methods go through BulkMergeAsync, which creates a temp source table, uploads the
 * items, runs a merge command and drops the table, then marks every item as saved.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel;
using System.Runtime.CompilerServices;
using System.Threading.Tasks;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
	partial class DbSmsOrderDetail : INotifyPropertyChanged
	{
		
		
		#region Async Loading
		
		public static async Task<int> CountAsync(SqlConnection connection, SqlTransaction transaction)
		{
			// Passes null for both filter arguments, then converts the scalar result to int with
			// the Visual Basic Conversions helper.
			using (SqlCommand cmd = CreateCount(null, null, connection, transaction))
			{
				object result = await LoadFromScalarAsync(cmd);
				return Conversions.ToInteger(result);
			}
		}
		
		public static async Task<List<DbSmsOrderDetail>> LoadAllAsync(SqlConnection connection, SqlTransaction transaction)
		{
			using (SqlCommand cmd = CreateSelect((string[])null, (SqlParameter[])null, (string[])null, connection, transaction))
			{
				return await LoadFromCommandListAsync(cmd);
			}
		}
		
		public static async Task<DbSmsOrderDetail> LoadByPrimaryKeyAsync(int orderID, int productID, SqlConnection connection, SqlTransaction transaction)
		{
			// Matches both key columns through typed Int parameters, so key values are never
			// spliced into the SQL text.
			using (SqlCommand cmd = CreateSelect(
				new string[] { "[OrderID] = @OrderID", "[ProductID] = @ProductID" },
				new SqlParameter[] { CreateParam("@OrderID", SqlDbType.Int, orderID), CreateParam("@ProductID", SqlDbType.Int, productID) },
				(string[])null, connection, transaction))
			{
				return await LoadFromCommandAsync(cmd);
			}
		}
		
		#endregion
		
		
		#region Async Saving
		
		public async Task SaveAsync(SqlConnection connection, SqlTransaction transaction)
		{
			// Does nothing when the object is neither new nor dirty. The flags are cleared only
			// after ExecuteNonQueryAsync returns, so a failed command leaves them set and the save
			// can be retried.
			if (m_blnIsNew)
			{
				using (SqlCommand cmd = CreateInsert(connection, transaction))
				{
					SetParamsInsert(cmd);
					await cmd.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
			else if (m_blnIsDirty)
			{
				using (SqlCommand cmd = CreateUpdate(connection, transaction))
				{
					SetParamsUpdate(cmd);
					await cmd.ExecuteNonQueryAsync();
					m_blnIsNew = false;
					m_blnIsDirty = false;
				}
			}
		}
		
		public async Task DeleteAsync(SqlConnection connection, SqlTransaction transaction)
		{
			// An object that was never inserted has no row to remove, so no command is sent.
			if (m_blnIsNew)
				return;
			
			using (SqlCommand cmd = CreateDelete(connection, transaction))
			{
				SetParamsDelete(cmd);
				await cmd.ExecuteNonQueryAsync();
			}
		}
		
		#endregion
		
		
		#region Async Bulk Operations
		
		public static async Task<Changes> SaveAllAsync(List<DbSmsOrderDetail> items, SqlConnection connection, SqlTransaction transaction)
		{
			LinkedList<DbSmsOrderDetail> changed = new LinkedList<DbSmsOrderDetail>();
			foreach (DbSmsOrderDetail item in items)
			{
				// Only new or dirty items are forwarded, and false is passed for the delete flag.
				if (item.m_blnIsNew || item.m_blnIsDirty)
					changed.AddLast(item);
			}
			return await BulkMergeAsync(changed.ToArray(), true, true, false, connection, transaction);
		}
		
		public static async Task<Changes> MergeAllAsync(List<DbSmsOrderDetail> items, SqlConnection connection, SqlTransaction transaction)
		{
			// Unlike SaveAllAsync, this sends every item and passes true for the delete flag.
			return await BulkMergeAsync(items.ToArray(), true, true, true, connection, transaction);
		}
		
		public static async Task<int> DeleteAllAsync(List<DbSmsOrderDetail> items, SqlConnection connection, SqlTransaction transaction)
		{
			return await BulkDeleteAsync(items.ToArray(), connection, transaction);
		}
		
		public static async Task<Changes> BulkMergeAsync(DbSmsOrderDetail[] items, bool blnInsert, bool blnUpdate, bool blnDelete, SqlConnection connection, SqlTransaction transaction)
		{
			Exception error = null;
			Changes result = null;
			
			await CreateMergeSourceTempTableAsync(connection, transaction);
			try
			{
				try
				{
					await UploadMergeRecordsToTempAsync(items, connection, transaction);
					using (SqlCommand cmd = CreateBulkMerge(blnInsert, blnUpdate, blnDelete, null, connection, transaction))
					{
						result = await ProcessMergeAsync(items, cmd, connection, transaction);
					}
				}
				catch (Exception ex)
				{
					error = ex;
				}
			}
			finally
			{
				// If an error occurred while a transaction is open, the temp table is not dropped
				// here. In every other case it is dropped, whether or not the merge succeeded.
				if (error == null || transaction == null)
					DropSourceTempTable(connection, transaction);
			}
			
			if (error != null)
				throw error;
			
			// This is reached only on success, and every item passed in is marked as saved.
			foreach (DbSmsOrderDetail item in items)
			{
				item.m_blnIsNew = false;
				item.m_blnIsDirty = false;
			}
			return result;
		}
		
		#endregion
		
	}
}
