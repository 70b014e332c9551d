/*
 * Moves order records between objects and SQL Server through a session temp table named #Source,
 * and turns query results back into order objects. A caller creates #Source on a connection and
 * transaction, using either the full column layout or the key-only layout. It then bulk copies the
 * orders into it, runs its own statements against it, and drops it, all on that same connection
 * and transaction. Both layouts use the same table name, so only one can exist at a time on a
 * connection. The reader helpers run a command and build one or many objects from its rows.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	public partial class DbSmsOrders : System.ComponentModel.INotifyPropertyChanged
	{
		/// <summary>
		/// Builds one in-memory row per order, with SetRowMerge filling each row's values, then
		/// bulk copies them into #Source, which must already exist with matching column names. An
		/// empty array still runs the copy, which inserts zero rows.
		/// </summary>
		private static async Task CreateBulkMergeTable(DbSmsOrders[] orders, SqlConnection cnn, SqlTransaction transaction)
		{
			using (DataTable tbl = CreateBulkMergeTable())
			{
				foreach (var order in orders)
				{
					DataRow row = tbl.NewRow();
					order.SetRowMerge(row);
					tbl.Rows.Add(row);
				}

				// Passing the transaction makes the copied rows visible to later statements in
				// that transaction and rolls them back with it.
				using (var bulk = new SqlBulkCopy(cnn, SqlBulkCopyOptions.Default, transaction))
				{
					bulk.DestinationTableName = "#Source";

					foreach (DataColumn col in tbl.Columns)
					{
						// Mapping by name ties each source column to the destination column with
						// the same name, so order doesn't matter, and any source column missing
						// from #Source makes the copy fail.
						bulk.ColumnMappings.Add(new SqlBulkCopyColumnMapping(col.ColumnName, col.ColumnName));
					}

					await bulk.WriteToServerAsync(tbl);
				}
			}
		}

		private static async Task CreateBulkMergeTable(SqlConnection cnn, SqlTransaction transaction)
		{
			SqlCommand cmd;
			string s;
			// __RecordIndex__ numbers rows from 0 in insertion order, so the third copied row gets
			// 2. __MODIFIED__ is NOT NULL with no default, so every inserted row must supply it or
			// the insert fails.
			s = "CREATE TABLE [#Source] ([OrderID] INT, [EmployeeID] INT, [OrderedDate] DATETIME, [OrderInstructions] VARCHAR(MAX), [OrderPackaged] BIT, [OrderPickup] BIT, [OrderCheckoutDate] DATETIME, [OrderInactive] BIT, [OrderNo] VARCHAR(MAX), [OrderHalfPackaged] BIT, [CompanyID] INT, [OrderNote] VARCHAR(MAX), [OrderDelivery] BIT, [OrderAccountID] VARCHAR(MAX), [OrderReady] BIT, [OrderExported] BIT, [OrderHookCount] INT, [OrderCartonCount] INT, [OrderSlip] BIT, [OrderLockDateTime] DATETIME, [OrderLocked] BIT, [OrderUploaded] BIT, [OrderUpdatePackedDate] DATETIME, [OrderItemsOrdered] DECIMAL(29,9), [OrderItemsPicked] DECIMAL(29,9), [OrderTotal] DECIMAL(29,9), [CreditInvoiceNum] VARCHAR(MAX), [CreditNote] VARCHAR(MAX), [CreditReasonID] INT, [SalesRepID] INT, [FreightCompanyID] INT, [OrderDiscount] SMALLMONEY, [OrdersLocationID] INT, [OrderPrinted] BIT, [OrderExportedDate] DATETIME, [OrderSource] NVARCHAR(MAX), [OrderTotalInc] DECIMAL(29,9), [OrderCreditID] DECIMAL(29,9), [OrderFreshCarton] INT, [OrderFrozenCarton] INT, [OrderPalletCount] INT, [OrderIsFromStore] BIT, [OrderCreatedSource] NVARCHAR(MAX), [OrderIsSync] BIT, [OrderExportedProDoc] BIT, [OrderExportedDateProDoc] DATETIME, [OrderExportedSalesForce] BIT, [OrderExportedDateSalesForce] DATETIME, [OrderFirstPrintedDateTime] DATETIME, [SalesForceOrderSFID] NVARCHAR(MAX), [IsGroupInvoicing] BIT, [OrderMYOBInv] NVARCHAR(MAX), [OrderRemoteID] UNIQUEIDENTIFIER, [OrderCompanyDiscount] SMALLMONEY, [OrderPrintedDate] DATETIME, [OrderWeightPicked] DECIMAL(29,9), [OrderPurchaseOrderNo] NVARCHAR(MAX), [OrderConNoteNo] NVARCHAR(MAX), [OrderPOAUploaded] BIT, [OrderASNUploaded] BIT, [OrderEmailedDate] DATETIME, [OrderUpdatedDate] DATETIME, [OrderCurrencyCode] VARCHAR(MAX), [OrderExchangeRate] DECIMAL(29,9), [OrderExchangeRateDate] DATETIME, [OrderExchangeRateDealNumber] VARCHAR(MAX), [OrderExchangeRateLocked] BIT, [OrderPOReceiveConfirmed] BIT, [OrderProcessed] BIT, [OrderProcessedDate] DATETIME, [OrderEmailed] BIT, [OrderASNNumber] VARCHAR(MAX), [IncotermID] INT, [OrderEmailNotified] BIT, [OrderEmailNotifiedDate] DATETIME, [OrderApplyFreight] BIT, [OrderBuyerCode] VARCHAR(MAX), [OrderSupplierCode] VARCHAR(MAX), [OrderShipToDCCode] VARCHAR(MAX), [OrderVersionNo] VARCHAR(MAX), [OrderDeliveryDate] DATETIME, [OrderLockMachine] VARCHAR(MAX), [OrderLockBy] VARCHAR(MAX), [PaymentTermID] INT, [OrderCreditDays] VARCHAR(MAX), [OrderPickSlipPrinted] BIT, [OrderPickSlipPrintedDate] DATETIME, [OrderExcludeReport] BIT, [OrderPriceReset] BIT, [OrderPriceResetDate] DATETIME, [ExternalOrderID] NVARCHAR(MAX), [OrderConfirmationSMS] BIT, [OrderConfirmationSMSDate] DATETIME, [OrderExportedBC] BIT, [OrderExportedBCDate] DATETIME, [OrderManualDiscount] DECIMAL(29,9), [OrderTypeID] INT, [LinkedOrderID] BIGINT, [PickUpLocation] NVARCHAR(MAX), [__RecordIndex__] BIGINT IDENTITY(0, 1), [__MODIFIED__] BIT NOT NULL)";

			cmd = new SqlCommand(s, cnn, transaction);
			try
			{
				// SqlCommand.CommandTimeout is measured in seconds.
				cmd.CommandTimeout = SQLTIMEOUT;
				await cmd.ExecuteNonQueryAsync();
			}
			finally
			{
				if (cmd != null)
				{
					cmd.Dispose();
				}
			}
		}

		/// <summary>
		/// Key-only layout with just OrderID, for callers that only need to match orders by key.
		/// </summary>
		private static async Task CreateBulkMergeTablePK(SqlConnection cnn, SqlTransaction transaction)
		{
			SqlCommand cmd;
			string s;
			s = "CREATE TABLE [#Source] ([OrderID] INT)";

			cmd = new SqlCommand(s, cnn, transaction);
			try
			{
				cmd.CommandTimeout = SQLTIMEOUT;
				await cmd.ExecuteNonQueryAsync();
			}
			finally
			{
				if (cmd != null)
				{
					cmd.Dispose();
				}
			}
		}

		/// <summary>
		/// Must run on the connection that created #Source, because a # temp table belongs to its
		/// session. It fails if the table doesn't exist.
		/// </summary>
		private static async Task DropBulkMergeTable(SqlConnection cnn, SqlTransaction transaction)
		{
			SqlCommand cmd;
			string s;
			s = "DROP TABLE [#Source]";

			cmd = new SqlCommand(s, cnn, transaction);
			try
			{
				cmd.CommandTimeout = SQLTIMEOUT;
				await cmd.ExecuteNonQueryAsync();
			}
			finally
			{
				if (cmd != null)
				{
					cmd.Dispose();
				}
			}
		}

		/// <summary>
		/// Returns the first column of the first row, null when the result has no rows, and DBNull
		/// when that value is SQL NULL.
		/// </summary>
		public static async Task<object> DbOLEObject(SqlCommand cmd)
		{
			return await cmd.ExecuteScalarAsync();
		}

		/// <summary>
		/// Reads at most the first row and ignores any further rows. It returns null when the query
		/// yields nothing.
		/// </summary>
		public static async Task<DbSmsOrders> DbGetRecord(SqlCommand cmd)
		{
			SqlDataReader dr;
			DbSmsOrders Obj;

			Obj = null;
			dr = await cmd.ExecuteReaderAsync();

			try
			{
				if ((await dr.ReadAsync()))
				{
					Obj = new DbSmsOrders(dr);
				}
			}
			finally
			{
				// Closing the reader in finally frees the connection for the next command, even if
				// building the object throws.
				dr.Close();
				if (dr != null)
				{
					dr.Dispose();
				}
			}

			return Obj;
		}

		/// <summary>
		/// Builds one object per row, in result order. It returns an empty list, not null, when no
		/// rows come back.
		/// </summary>
		public static async Task<List<DbSmsOrders>> DbGetRecords(SqlCommand cmd)
		{
			List<DbSmsOrders> objs;
			SqlDataReader dr;

			objs = new List<DbSmsOrders>();
			dr = await cmd.ExecuteReaderAsync();

			try
			{
				while ((await dr.ReadAsync()))
				{
					objs.Add(new DbSmsOrders(dr));
				}
			}
			finally
			{
				dr.Close();
				if (dr != null)
				{
					dr.Dispose();
				}
			}

			return objs;
		}
	}
}
