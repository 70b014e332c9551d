/*
 * Builds and runs ADO.NET commands over the [Orders] table for DbSmsOrder. The loader methods
 * execute a prepared command and turn each result row into a DbSmsOrder through its SqlDataReader
 * constructor. The factory methods build COUNT, SELECT and INSERT commands on a caller-supplied
 * connection and optional transaction, all using the same SQLTIMEOUT. A read usually goes
 * CreateSelect, then one of the LoadFromCommand methods, with CreateParam supplying the values for
 * placeholders in the WHERE fragments.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.ComponentModel;
using System.Data.SqlClient;
using Microsoft.VisualBasic;
using System.Threading.Tasks;
using System.Runtime.CompilerServices;

namespace Valtatia.SMSOrders
{
	internal partial class DbSmsOrder : INotifyPropertyChanged
	{
		/// <summary>
		/// Runs the command and builds an order from the first row only; any further rows are
		/// ignored. Returns null when the query yields no rows. If the reader constructor throws,
		/// the reader is still closed and the exception reaches the caller.
		/// </summary>
		protected static async Task<DbSmsOrder> LoadFromCommandAsync(SqlCommand scCommand)
		{
			// The using block disposes the reader even if ExecuteReaderAsync succeeds but reading
			// fails; the finally's Close runs first, so the reader is released before the return
			// value reaches the caller.
			using (SqlDataReader srReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					if (await srReader.ReadAsync())
					{
						// Returning from inside the try still runs the finally, so the reader is
						// closed before the caller sees the order.
						return new DbSmsOrder(srReader);
					}
				}
				finally
				{
					srReader.Close();
				}
			}
			// Reached only when ReadAsync found no row at all.
			return null;
		}
		/// <summary>
		/// Synchronous counterpart that keeps every row: one DbSmsOrder per row, in the order the
		/// query returns them, so an ORDER BY from CreateSelect carries through. An empty result
		/// gives an empty list, never null.
		/// </summary>
		protected static List<DbSmsOrder> LoadFromCommandList(SqlCommand scCommand)
		{
			List<DbSmsOrder> list = new List<DbSmsOrder>();
			using (SqlDataReader srReader = scCommand.ExecuteReader())
			{
				try
				{
					while (srReader.Read())
					{
						// Each row is read by the constructor while the reader sits on it; the
						// reader advances only on the next Read call.
						list.Add(new DbSmsOrder(srReader));
					}
				}
				finally
				{
					srReader.Close();
				}
			}
			return list;
		}
		/// <summary>
		/// Async version of LoadFromCommandList with the same rules: all rows in query order, an
		/// empty list for no rows, and the reader closed on both success and failure.
		/// </summary>
		protected static async Task<List<DbSmsOrder>> LoadFromCommandListAsync(SqlCommand scCommand)
		{
			List<DbSmsOrder> list = new List<DbSmsOrder>();
			using (SqlDataReader srReader = await scCommand.ExecuteReaderAsync())
			{
				try
				{
					while (await srReader.ReadAsync())
					{
						list.Add(new DbSmsOrder(srReader));
					}
				}
				finally
				{
					srReader.Close();
				}
			}
			return list;
		}
		/// <summary>
		/// Creates a parameter with an explicit SQL type so ADO.NET does not infer one from the
		/// .NET value. For a SQL NULL, ADO.NET expects DBNull.Value as objValue; a plain null means
		/// no value is sent.
		/// </summary>
		protected static SqlParameter CreateParam(string strName, System.Data.SqlDbType sdtType, object objValue)
		{
			return new SqlParameter(strName, sdtType) { Value = objValue };
		}
		/// <summary>
		/// Builds a row-count query over [Orders] with the same WHERE handling as CreateSelect, so
		/// a count and a page of results can share filter fragments. With astrWhere null or empty
		/// it counts every row. Placeholders named in the fragments must appear in aspParams.
		/// </summary>
		protected static SqlCommand CreateCount(string[] astrWhere, SqlParameter[] aspParams, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL = "SELECT COUNT(*)" + Constants.vbCrLf + "FROM [Orders]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				// Each fragment is wrapped in its own parentheses and they are ANDed, so an OR
				// inside one fragment cannot widen the others. Example: {"[CompanyID] =
				// @CompanyID", "[OrderInactive] = 0"} gives "WHERE ([CompanyID] = @CompanyID)", a
				// line break, then "AND ([OrderInactive] = 0)".
				strSQL += Constants.vbCrLf + "WHERE (" + string.Join(")" + Constants.vbCrLf + "AND (", astrWhere) + ")";
			}
			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			if (aspParams != null && aspParams.Length > 0)
			{
				// A SqlParameter can belong to only one command's collection at a time, so the
				// same parameter objects cannot be passed to both CreateCount and CreateSelect;
				// build a fresh set for each command.
				scCommand.Parameters.AddRange(aspParams);
			}
			return scCommand;
		}
		/// <summary>
		/// Unlimited select: the -1 passed on means no TOP clause.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			return CreateSelect(astrWhere, aspParams, astrSort, -1, scConnection, stTransaction);
		}
		/// <summary>
		/// Assembles a SELECT over [Orders] from optional WHERE fragments, ORDER BY terms and a row
		/// limit, then attaches the parameters. The columns come back in the order listed, OrderID
		/// first.
		/// </summary>
		protected static SqlCommand CreateSelect(string[] astrWhere, SqlParameter[] aspParams, string[] astrSort, int intLimit, SqlConnection scConnection, SqlTransaction stTransaction)
		{
			string strSQL;
			// Any negative limit means all rows. Zero is not treated as unlimited: it becomes TOP
			// (0) and returns nothing. Example: intLimit 50 starts the query with "SELECT TOP (50)
			// ".
			if (intLimit < 0)
			{
				strSQL = "SELECT ";
			}
			else
			{
				strSQL = "SELECT TOP (" + System.Convert.ToString(intLimit) + ") ";
			}
			// Adding or removing a column here means changing CreateInsert's column list, its
			// VALUES list and its Parameters in step, or the two commands no longer cover the same
			// fields.
			strSQL += "[OrderID], [EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation], [FuelLevyApplied], [ExportedSyrelix], [ExportedSyrelixDate], [SyrelixOrderLocked], [SyrelixOrderDelayTimeStamp]" + Constants.vbCrLf + "FROM [Orders]";
			if (astrWhere != null && astrWhere.Length > 0)
			{
				strSQL += Constants.vbCrLf + "WHERE (" + string.Join(")" + Constants.vbCrLf + "AND (", astrWhere) + ")";
			}
			// Sort terms are joined with commas as given, so direction words go inside each term:
			// {"[OrderedDate] DESC", "[OrderID]"} gives "ORDER BY [OrderedDate] DESC, [OrderID]".
			// Without a sort, SQL Server does not guarantee which rows a TOP limit keeps.
			if (astrSort != null && astrSort.Length > 0)
			{
				strSQL += Constants.vbCrLf + "ORDER BY " + string.Join(", ", astrSort);
			}
			var scCommand = new SqlCommand(strSQL, scConnection, stTransaction);
			scCommand.CommandTimeout = SQLTIMEOUT;
			// Null or empty aspParams is allowed; the command then runs with no parameters, which
			// only works if no fragment names a placeholder.
			if (aspParams != null && aspParams.Length > 0)
			{
				scCommand.Parameters.AddRange(aspParams);
			}
			return scCommand;
		}
		/// <summary>
		/// Returns an insert command whose parameters are declared with types but have no values;
		/// the caller must set every Value before executing. OrderID is left out of the column
		/// list, so the database supplies it, and the command returns one row with one column
		/// holding that new OrderID.
		/// </summary>
		protected static SqlCommand CreateInsert(SqlConnection scConnection, SqlTransaction stTransaction)
		{
			// The OUTPUT clause writes into the @Output table variable rather than straight to the
			// client, because plain OUTPUT is rejected by SQL Server when the target table has
			// enabled triggers. The closing SELECT then returns the captured id. The column list
			// and the VALUES placeholders run in the same order.
			string strSQL = "DECLARE @Output TABLE([OrderID] INT);" + Constants.vbCrLf + "INSERT INTO [Orders] ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation], [FuelLevyApplied], [ExportedSyrelix], [ExportedSyrelixDate], [SyrelixOrderLocked], [SyrelixOrderDelayTimeStamp])" + Constants.vbCrLf + "OUTPUT INSERTED.[OrderID] INTO @Output" + Constants.vbCrLf + "VALUES (@EmployeeID, @OrderedDate, @OrderInstructions, @OrderPackaged, @OrderPickup, @OrderCheckoutDate, @OrderInactive, @OrderNo, @OrderHalfPackaged, @CompanyID, @OrderNote, @OrderDelivery, @OrderAccountID, @OrderReady, @OrderExported, @OrderHookCount, @OrderCartonCount, @OrderSlip, @OrderLockDateTime, @OrderLocked, @OrderUploaded, @OrderUpdatePackedDate, @OrderItemsOrdered, @OrderItemsPicked, @OrderTotal, @CreditInvoiceNum, @CreditNote, @CreditReasonID, @SalesRepID, @FreightCompanyID, @OrderDiscount, @OrdersLocationID, @OrderPrinted, @OrderExportedDate, @OrderSource, @OrderTotalInc, @OrderCreditID, @OrderFreshCarton, @OrderFrozenCarton, @OrderPalletCount, @OrderIsFromStore, @OrderCreatedSource, @OrderIsSync, @OrderExportedProDoc, @OrderExportedDateProDoc, @OrderExportedSalesForce, @OrderExportedDateSalesForce, @OrderFirstPrintedDateTime, @SalesForceOrderSFID, @IsGroupInvoicing, @OrderMYOBInv, @OrderRemoteID, @OrderCompanyDiscount, @OrderPrintedDate, @OrderWeightPicked, @OrderPurchaseOrderNo, @OrderConNoteNo, @OrderPOAUploaded, @OrderASNUploaded, @OrderEmailedDate, @OrderUpdatedDate, @OrderCurrencyCode, @OrderExchangeRate, @OrderExchangeRateDate, @OrderExchangeRateDealNumber, @OrderExchangeRateLocked, @OrderPOReceiveConfirmed, @OrderProcessed, @OrderProcessedDate, @OrderEmailed, @OrderASNNumber, @IncotermID, @OrderEmailNotified, @OrderEmailNotifiedDate, @OrderApplyFreight, @OrderBuyerCode, @OrderSupplierCode, @OrderShipToDCCode, @OrderVersionNo, @OrderDeliveryDate, @OrderLockMachine, @OrderLockBy, @PaymentTermID, @OrderCreditDays, @OrderPickSlipPrinted, @OrderPickSlipPrintedDate, @OrderExcludeReport, @OrderPriceReset, @OrderPriceResetDate, @ExternalOrderID, @OrderConfirmationSMS, @OrderConfirmationSMSDate, @OrderExportedBC, @OrderExportedBCDate, @OrderManualDiscount, @OrderTypeID, @LinkedOrderID, @PickUpLocation, @FuelLevyApplied, @ExportedSyrelix, @ExportedSyrelixDate, @SyrelixOrderLocked, @SyrelixOrderDelayTimeStamp);" + Constants.vbCrLf + "SELECT * FROM @Output";
			// Parameter names must match the VALUES placeholders exactly. Most dates are DateTime,
			// but the last two Syrelix dates use DateTime2, and LinkedOrderID is BigInt while the
			// other ids are Int. A parameter whose Value is never set is not sent, so a nullable
			// field needs DBNull.Value.
			return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT, Parameters = { { "@EmployeeID", System.Data.SqlDbType.Int }, { "@OrderedDate", System.Data.SqlDbType.DateTime }, { "@OrderInstructions", System.Data.SqlDbType.NVarChar }, { "@OrderPackaged", System.Data.SqlDbType.Bit }, { "@OrderPickup", System.Data.SqlDbType.Bit }, { "@OrderCheckoutDate", System.Data.SqlDbType.DateTime }, { "@OrderInactive", System.Data.SqlDbType.Bit }, { "@OrderNo", System.Data.SqlDbType.NVarChar }, { "@OrderHalfPackaged", System.Data.SqlDbType.Bit }, { "@CompanyID", System.Data.SqlDbType.Int }, { "@OrderNote", System.Data.SqlDbType.NVarChar }, { "@OrderDelivery", System.Data.SqlDbType.Bit }, { "@OrderAccountID", System.Data.SqlDbType.NVarChar }, { "@OrderReady", System.Data.SqlDbType.Bit }, { "@OrderExported", System.Data.SqlDbType.Bit }, { "@OrderHookCount", System.Data.SqlDbType.Int }, { "@OrderCartonCount", System.Data.SqlDbType.Int }, { "@OrderSlip", System.Data.SqlDbType.Bit }, { "@OrderLockDateTime", System.Data.SqlDbType.DateTime }, { "@OrderLocked", System.Data.SqlDbType.Bit }, { "@OrderUploaded", System.Data.SqlDbType.Bit }, { "@OrderUpdatePackedDate", System.Data.SqlDbType.DateTime }, { "@OrderItemsOrdered", System.Data.SqlDbType.Decimal }, { "@OrderItemsPicked", System.Data.SqlDbType.Decimal }, { "@OrderTotal", System.Data.SqlDbType.Decimal }, { "@CreditInvoiceNum", System.Data.SqlDbType.NVarChar }, { "@CreditNote", System.Data.SqlDbType.NVarChar }, { "@CreditReasonID", System.Data.SqlDbType.Int }, { "@SalesRepID", System.Data.SqlDbType.Int }, { "@FreightCompanyID", System.Data.SqlDbType.Int }, { "@OrderDiscount", System.Data.SqlDbType.SmallMoney }, { "@OrdersLocationID", System.Data.SqlDbType.Int }, { "@OrderPrinted", System.Data.SqlDbType.Bit }, { "@OrderExportedDate", System.Data.SqlDbType.DateTime }, { "@OrderSource", System.Data.SqlDbType.NVarChar }, { "@OrderTotalInc", System.Data.SqlDbType.Decimal }, { "@OrderCreditID", System.Data.SqlDbType.Decimal }, { "@OrderFreshCarton", System.Data.SqlDbType.Int }, { "@OrderFrozenCarton", System.Data.SqlDbType.Int }, { "@OrderPalletCount", System.Data.SqlDbType.Int }, { "@OrderIsFromStore", System.Data.SqlDbType.Bit }, { "@OrderCreatedSource", System.Data.SqlDbType.NVarChar }, { "@OrderIsSync", System.Data.SqlDbType.Bit }, { "@OrderExportedProDoc", System.Data.SqlDbType.Bit }, { "@OrderExportedDateProDoc", System.Data.SqlDbType.DateTime }, { "@OrderExportedSalesForce", System.Data.SqlDbType.Bit }, { "@OrderExportedDateSalesForce", System.Data.SqlDbType.DateTime }, { "@OrderFirstPrintedDateTime", System.Data.SqlDbType.DateTime }, { "@SalesForceOrderSFID", System.Data.SqlDbType.NVarChar }, { "@IsGroupInvoicing", System.Data.SqlDbType.Bit }, { "@OrderMYOBInv", System.Data.SqlDbType.NVarChar }, { "@OrderRemoteID", System.Data.SqlDbType.UniqueIdentifier }, { "@OrderCompanyDiscount", System.Data.SqlDbType.SmallMoney }, { "@OrderPrintedDate", System.Data.SqlDbType.DateTime }, { "@OrderWeightPicked", System.Data.SqlDbType.Decimal }, { "@OrderPurchaseOrderNo", System.Data.SqlDbType.NVarChar }, { "@OrderConNoteNo", System.Data.SqlDbType.NVarChar }, { "@OrderPOAUploaded", System.Data.SqlDbType.Bit }, { "@OrderASNUploaded", System.Data.SqlDbType.Bit }, { "@OrderEmailedDate", System.Data.SqlDbType.DateTime }, { "@OrderUpdatedDate", System.Data.SqlDbType.DateTime }, { "@OrderCurrencyCode", System.Data.SqlDbType.NVarChar }, { "@OrderExchangeRate", System.Data.SqlDbType.Decimal }, { "@OrderExchangeRateDate", System.Data.SqlDbType.DateTime }, { "@OrderExchangeRateDealNumber", System.Data.SqlDbType.NVarChar }, { "@OrderExchangeRateLocked", System.Data.SqlDbType.Bit }, { "@OrderPOReceiveConfirmed", System.Data.SqlDbType.Bit }, { "@OrderProcessed", System.Data.SqlDbType.Bit }, { "@OrderProcessedDate", System.Data.SqlDbType.DateTime }, { "@OrderEmailed", System.Data.SqlDbType.Bit }, { "@OrderASNNumber", System.Data.SqlDbType.NVarChar }, { "@IncotermID", System.Data.SqlDbType.Int }, { "@OrderEmailNotified", System.Data.SqlDbType.Bit }, { "@OrderEmailNotifiedDate", System.Data.SqlDbType.DateTime }, { "@OrderApplyFreight", System.Data.SqlDbType.Bit }, { "@OrderBuyerCode", System.Data.SqlDbType.NVarChar }, { "@OrderSupplierCode", System.Data.SqlDbType.NVarChar }, { "@OrderShipToDCCode", System.Data.SqlDbType.NVarChar }, { "@OrderVersionNo", System.Data.SqlDbType.NVarChar }, { "@OrderDeliveryDate", System.Data.SqlDbType.DateTime }, { "@OrderLockMachine", System.Data.SqlDbType.NVarChar }, { "@OrderLockBy", System.Data.SqlDbType.NVarChar }, { "@PaymentTermID", System.Data.SqlDbType.Int }, { "@OrderCreditDays", System.Data.SqlDbType.NVarChar }, { "@OrderPickSlipPrinted", System.Data.SqlDbType.Bit }, { "@OrderPickSlipPrintedDate", System.Data.SqlDbType.DateTime }, { "@OrderExcludeReport", System.Data.SqlDbType.Bit }, { "@OrderPriceReset", System.Data.SqlDbType.Bit }, { "@OrderPriceResetDate", System.Data.SqlDbType.DateTime }, { "@ExternalOrderID", System.Data.SqlDbType.NVarChar }, { "@OrderConfirmationSMS", System.Data.SqlDbType.Bit }, { "@OrderConfirmationSMSDate", System.Data.SqlDbType.DateTime }, { "@OrderExportedBC", System.Data.SqlDbType.Bit }, { "@OrderExportedBCDate", System.Data.SqlDbType.DateTime }, { "@OrderManualDiscount", System.Data.SqlDbType.Decimal }, { "@OrderTypeID", System.Data.SqlDbType.Int }, { "@LinkedOrderID", System.Data.SqlDbType.BigInt }, { "@PickUpLocation", System.Data.SqlDbType.NVarChar }, { "@FuelLevyApplied", System.Data.SqlDbType.Bit }, { "@ExportedSyrelix", System.Data.SqlDbType.Bit }, { "@ExportedSyrelixDate", System.Data.SqlDbType.DateTime2 }, { "@SyrelixOrderLocked", System.Data.SqlDbType.Bit }, { "@SyrelixOrderDelayTimeStamp", System.Data.SqlDbType.DateTime2 } } };
		}
	}
}
