/*
 * Copies a DbSmsOrder's fields into a DataRow by column position, and loads orders from the
 * database synchronously or asynchronously. Each loader builds a SqlCommand with CreateCount or
 * CreateSelect, passing optional filter strings, parameters and the caller's connection and
 * optional transaction. It then runs the command through LoadFromScalar or LoadFromCommand(List),
 * or their Async forms, inside a using block so the command is disposed once the result is in
 * hand. SetRowMerge writes 105 columns (indexes 0 to 104) in a fixed order, while SetRowDelete
 * writes only the key column.
 */
using System;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Collections.Generic;
using System.ComponentModel;
using System.Threading.Tasks;
using Microsoft.VisualBasic;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
	#region DBSMSOrder Class
	
	internal partial class DbSmsOrder: INotifyPropertyChanged
	{
		#region Database Binding

		/// <summary>
		/// Writes each field into drRow by ordinal index rather than by column name, so the row's
		/// table must list its columns in exactly this order. If a column is inserted or moved,
		/// later values land in the wrong column or fail type conversion. Nullable fields are
		/// mapped to DBNull.Value when they are null, so the row stores a database null instead of
		/// a CLR null.
		/// </summary>
		protected void SetRowMerge(DataRow drRow)
		{
			// Columns 0 to 9 are assigned directly with no DBNull mapping, so they take whatever
			// value the field holds.
			drRow[0] = m_intOrderID;
			drRow[1] = m_intEmployeeID;
			drRow[2] = m_dOrderedDate;
			drRow[3] = m_strOrderInstructions;
			drRow[4] = m_blnOrderPackaged;
			drRow[5] = m_blnOrderPickup;
			drRow[6] = m_dOrderCheckoutDate;
			drRow[7] = m_blnOrderInactive;
			drRow[8] = m_strOrderNo;
			drRow[9] = m_blnOrderHalfPackaged;
			// The (object) cast gives both branches of the conditional a common type, because
			// DBNull and a nullable value type have none. For example, a null company ID stores
			// DBNull, and 5 stores a boxed 5.
			drRow[10] = m_intCompanyID == null ? (object)DBNull.Value : m_intCompanyID;
			drRow[11] = m_strOrderNote;
			drRow[12] = m_blnOrderDelivery;
			// For reference-typed fields, ?? gives the same mapping in shorter form: a null string
			// becomes DBNull, and any other string is stored as it is.
			drRow[13] = m_strOrderAccountID ?? (object)DBNull.Value;
			drRow[14] = m_blnOrderReady == null ? (object)DBNull.Value : m_blnOrderReady;
			drRow[15] = m_blnOrderExported == null ? (object)DBNull.Value : m_blnOrderExported;
			drRow[16] = m_intOrderHookCount == null ? (object)DBNull.Value : m_intOrderHookCount;
			drRow[17] = m_intOrderCartonCount == null ? (object)DBNull.Value : m_intOrderCartonCount;
			drRow[18] = m_blnOrderSlip == null ? (object)DBNull.Value : m_blnOrderSlip;
			drRow[19] = m_dOrderLockDateTime == null ? (object)DBNull.Value : m_dOrderLockDateTime;
			drRow[20] = m_blnOrderLocked == null ? (object)DBNull.Value : m_blnOrderLocked;
			drRow[21] = m_blnOrderUploaded == null ? (object)DBNull.Value : m_blnOrderUploaded;
			drRow[22] = m_dOrderUpdatePackedDate == null ? (object)DBNull.Value : m_dOrderUpdatePackedDate;
			drRow[23] = m_decOrderItemsOrdered == null ? (object)DBNull.Value : m_decOrderItemsOrdered;
			drRow[24] = m_decOrderItemsPicked == null ? (object)DBNull.Value : m_decOrderItemsPicked;
			drRow[25] = m_decOrderTotal == null ? (object)DBNull.Value : m_decOrderTotal;
			drRow[26] = m_strCreditInvoiceNum ?? (object)DBNull.Value;
			drRow[27] = m_strCreditNote ?? (object)DBNull.Value;
			drRow[28] = m_intCreditReasonID == null ? (object)DBNull.Value : m_intCreditReasonID;
			drRow[29] = m_intSalesRepID == null ? (object)DBNull.Value : m_intSalesRepID;
			drRow[30] = m_intFreightCompanyID == null ? (object)DBNull.Value : m_intFreightCompanyID;
			drRow[31] = m_decOrderDiscount == null ? (object)DBNull.Value : m_decOrderDiscount;
			drRow[32] = m_intOrdersLocationID == null ? (object)DBNull.Value : m_intOrdersLocationID;
			drRow[33] = m_blnOrderPrinted == null ? (object)DBNull.Value : m_blnOrderPrinted;
			drRow[34] = m_dOrderExportedDate == null ? (object)DBNull.Value : m_dOrderExportedDate;
			drRow[35] = m_strOrderSource ?? (object)DBNull.Value;
			drRow[36] = m_decOrderTotalInc == null ? (object)DBNull.Value : m_decOrderTotalInc;
			drRow[37] = m_decOrderCreditID == null ? (object)DBNull.Value : m_decOrderCreditID;
			drRow[38] = m_intOrderFreshCarton == null ? (object)DBNull.Value : m_intOrderFreshCarton;
			drRow[39] = m_intOrderFrozenCarton == null ? (object)DBNull.Value : m_intOrderFrozenCarton;
			drRow[40] = m_intOrderPalletCount == null ? (object)DBNull.Value : m_intOrderPalletCount;
			drRow[41] = m_blnOrderIsFromStore == null ? (object)DBNull.Value : m_blnOrderIsFromStore;
			drRow[42] = m_strOrderCreatedSource ?? (object)DBNull.Value;
			drRow[43] = m_blnOrderIsSync == null ? (object)DBNull.Value : m_blnOrderIsSync;
			drRow[44] = m_blnOrderExportedProDoc == null ? (object)DBNull.Value : m_blnOrderExportedProDoc;
			drRow[45] = m_dOrderExportedDateProDoc == null ? (object)DBNull.Value : m_dOrderExportedDateProDoc;
			drRow[46] = m_blnOrderExportedSalesForce == null ? (object)DBNull.Value : m_blnOrderExportedSalesForce;
			drRow[47] = m_dOrderExportedDateSalesForce == null ? (object)DBNull.Value : m_dOrderExportedDateSalesForce;
			drRow[48] = m_dOrderFirstPrintedDateTime == null ? (object)DBNull.Value : m_dOrderFirstPrintedDateTime;
			drRow[49] = m_strSalesForceOrderSFID ?? (object)DBNull.Value;
			drRow[50] = m_blnIsGroupInvoicing == null ? (object)DBNull.Value : m_blnIsGroupInvoicing;
			drRow[51] = m_strOrderMYOBInv ?? (object)DBNull.Value;
			drRow[52] = m_gOrderRemoteID == null ? (object)DBNull.Value : m_gOrderRemoteID;
			drRow[53] = m_decOrderCompanyDiscount == null ? (object)DBNull.Value : m_decOrderCompanyDiscount;
			drRow[54] = m_dOrderPrintedDate == null ? (object)DBNull.Value : m_dOrderPrintedDate;
			drRow[55] = m_decOrderWeightPicked == null ? (object)DBNull.Value : m_decOrderWeightPicked;
			drRow[56] = m_strOrderPurchaseOrderNo ?? (object)DBNull.Value;
			drRow[57] = m_strOrderConNoteNo ?? (object)DBNull.Value;
			drRow[58] = m_blnOrderPOAUploaded == null ? (object)DBNull.Value : m_blnOrderPOAUploaded;
			drRow[59] = m_blnOrderASNUploaded == null ? (object)DBNull.Value : m_blnOrderASNUploaded;
			drRow[60] = m_dOrderEmailedDate == null ? (object)DBNull.Value : m_dOrderEmailedDate;
			drRow[61] = m_dOrderUpdatedDate == null ? (object)DBNull.Value : m_dOrderUpdatedDate;
			drRow[62] = m_strOrderCurrencyCode ?? (object)DBNull.Value;
			drRow[63] = m_decOrderExchangeRate == null ? (object)DBNull.Value : m_decOrderExchangeRate;
			drRow[64] = m_dOrderExchangeRateDate == null ? (object)DBNull.Value : m_dOrderExchangeRateDate;
			drRow[65] = m_strOrderExchangeRateDealNumber ?? (object)DBNull.Value;
			drRow[66] = m_blnOrderExchangeRateLocked == null ? (object)DBNull.Value : m_blnOrderExchangeRateLocked;
			drRow[67] = m_blnOrderPOReceiveConfirmed == null ? (object)DBNull.Value : m_blnOrderPOReceiveConfirmed;
			drRow[68] = m_blnOrderProcessed == null ? (object)DBNull.Value : m_blnOrderProcessed;
			drRow[69] = m_dOrderProcessedDate == null ? (object)DBNull.Value : m_dOrderProcessedDate;
			drRow[70] = m_blnOrderEmailed == null ? (object)DBNull.Value : m_blnOrderEmailed;
			drRow[71] = m_strOrderASNNumber ?? (object)DBNull.Value;
			drRow[72] = m_intIncotermID == null ? (object)DBNull.Value : m_intIncotermID;
			drRow[73] = m_blnOrderEmailNotified == null ? (object)DBNull.Value : m_blnOrderEmailNotified;
			drRow[74] = m_dOrderEmailNotifiedDate == null ? (object)DBNull.Value : m_dOrderEmailNotifiedDate;
			drRow[75] = m_blnOrderApplyFreight == null ? (object)DBNull.Value : m_blnOrderApplyFreight;
			drRow[76] = m_strOrderBuyerCode ?? (object)DBNull.Value;
			drRow[77] = m_strOrderSupplierCode ?? (object)DBNull.Value;
			drRow[78] = m_strOrderShipToDCCode ?? (object)DBNull.Value;
			drRow[79] = m_strOrderVersionNo ?? (object)DBNull.Value;
			drRow[80] = m_dOrderDeliveryDate == null ? (object)DBNull.Value : m_dOrderDeliveryDate;
			drRow[81] = m_strOrderLockMachine ?? (object)DBNull.Value;
			drRow[82] = m_strOrderLockBy ?? (object)DBNull.Value;
			drRow[83] = m_intPaymentTermID == null ? (object)DBNull.Value : m_intPaymentTermID;
			drRow[84] = m_strOrderCreditDays ?? (object)DBNull.Value;
			drRow[85] = m_blnOrderPickSlipPrinted == null ? (object)DBNull.Value : m_blnOrderPickSlipPrinted;
			drRow[86] = m_dOrderPickSlipPrintedDate == null ? (object)DBNull.Value : m_dOrderPickSlipPrintedDate;
			// Like the first columns, 87, 88, 91, 95, 96 and 99 are written without a DBNull
			// check.
			drRow[87] = m_blnOrderExcludeReport;
			drRow[88] = m_blnOrderPriceReset;
			drRow[89] = m_dOrderPriceResetDate == null ? (object)DBNull.Value : m_dOrderPriceResetDate;
			drRow[90] = m_strExternalOrderID ?? (object)DBNull.Value;
			drRow[91] = m_blnOrderConfirmationSMS;
			drRow[92] = m_dOrderConfirmationSMSDate == null ? (object)DBNull.Value : m_dOrderConfirmationSMSDate;
			drRow[93] = m_blnOrderExportedBC == null ? (object)DBNull.Value : m_blnOrderExportedBC;
			drRow[94] = m_dOrderExportedBCDate == null ? (object)DBNull.Value : m_dOrderExportedBCDate;
			drRow[95] = m_decOrderManualDiscount;
			drRow[96] = m_intOrderTypeID;
			drRow[97] = m_lngLinkedOrderID == null ? (object)DBNull.Value : m_lngLinkedOrderID;
			drRow[98] = m_strPickUpLocation ?? (object)DBNull.Value;
			drRow[99] = m_blnFuelLevyApplied;
			drRow[100] = m_blnExportedSyrelix == null ? (object)DBNull.Value : m_blnExportedSyrelix;
			drRow[101] = m_dExportedSyrelixDate == null ? (object)DBNull.Value : m_dExportedSyrelixDate;
			drRow[102] = m_blnSyrelixOrderLocked == null ? (object)DBNull.Value : m_blnSyrelixOrderLocked;
			drRow[103] = m_dSyrelixOrderDelayTimeStamp == null ? (object)DBNull.Value : m_dSyrelixOrderDelayTimeStamp;
			// The in-memory dirty flag is carried into the row as its last column, next to the
			// data.
			drRow[104] = m_blnIsDirty;
		}
		
		/// <summary>
		/// Sets only column 0, the order ID, which is what identifies the row to delete. Every
		/// other column in drRow is left unchanged.
		/// </summary>
		protected void SetRowDelete(DataRow drRow)
		{
			drRow[0] = m_intOrderID;
		}
		
		#endregion
		
		#region Custom Database Code
		
		#region Synchronous Methods
		
		/// <summary>
		/// Passes null for both filter arguments, so the count has no added conditions. The
		/// connection stays owned by the caller and is neither opened nor closed here.
		/// </summary>
		public static int GetCount(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{

			using (SqlCommand cmdCount = CreateCount(null, null, scConnection, stTransaction))
			{
				// Conversions.ToInteger converts the boxed scalar from the Visual Basic runtime to
				// int. It throws if the value cannot be converted or does not fit in Int32.
				return Conversions.ToInteger(LoadFromScalar(cmdCount));
			}
		}
		
		/// <summary>
		/// The three null arguments give a select with no conditions, no parameters and no third
		/// option, so every row the select covers is loaded.
		/// </summary>
		public static List<DbSmsOrder> LoadAll(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
			using (SqlCommand cmdSelect = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				// Returning from inside the using block still disposes the command after the list
				// has been built.
				return LoadFromCommandList(cmdSelect);
			}
		}
		
		/// <summary>
		/// Looks up a single order by its key.
		/// </summary>
		public static DbSmsOrder LoadByID(System.Int32 intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null)
		{

			// The condition refers to @OrderID, and CreateParam binds that same name as
			// SqlDbType.Int. The ID travels as a parameter, not as text joined into the SQL, and
			// the two names must match exactly.
			using (SqlCommand cmdSelect = CreateSelect(new string[] { "[OrderID] = @OrderID" }, new SqlParameter[] { CreateParam("@OrderID", SqlDbType.Int, intOrderID) }, null, scConnection, stTransaction))
			{
				return LoadFromCommand(cmdSelect);
			}
		}
		
		#endregion
		
		#region Async Methods
		
		/// <summary>
		/// Async version of GetCount, with the same null filters and the same integer conversion.
		/// </summary>
		public static async Task<int> GetCountAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
		{
				using (SqlCommand cmdCount = CreateCount(null, null, scConnection, stTransaction))
				{
					// Awaiting inside the using block keeps the command alive until the scalar has
					// arrived, and only then disposes it.
					return Conversions.ToInteger(await LoadFromScalarAsync(cmdCount));
				}
		}
		
		/// <summary>
		/// Async version of LoadAll, with no conditions and no parameters.
		/// </summary>
		public static async Task<List<DbSmsOrder>> LoadAllAsync(SqlConnection scConnection, SqlTransaction stTransaction = null)
{
			using (SqlCommand cmdSelect = CreateSelect(null, null, null, scConnection, stTransaction))
			{
				// The await has to stay inside the using block. Returning the task without
				// awaiting would dispose the command while the query might still be running.
				return await LoadFromCommandListAsync(cmdSelect);
			}
		}
		
		/// <summary>
		/// Async version of LoadByID. Its filter and parameter must stay identical to the
		/// synchronous one so that both return the same order.
		/// </summary>
		public static async Task<DbSmsOrder> LoadByIDAsync(System.Int32 intOrderID, SqlConnection scConnection, SqlTransaction stTransaction = null)
{
			using (SqlCommand cmdSelect = CreateSelect(new string[] { "[OrderID] = @OrderID" }, new SqlParameter[] { CreateParam("@OrderID", SqlDbType.Int, intOrderID) }, null, scConnection, stTransaction))
			{
				// The command is disposed only after LoadFromCommandAsync completes, because the
				// await sits inside the using block.
				return await LoadFromCommandAsync(cmdSelect);
			}
		}
		
		#endregion

		#endregion
	}
	
	#endregion
}
