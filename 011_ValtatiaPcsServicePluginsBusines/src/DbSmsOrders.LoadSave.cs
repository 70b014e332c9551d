/*
 * Moves SmsOrders rows between this object and SQL Server, and copies its fields into a DataRow.
 * Save inserts the row when it is new, updates it when it is dirty, and does nothing otherwise,
 * clearing both flags after a write. The static loaders build a count or select command, with or
 * without a filter and parameters, and pass it to the shared LoadFrom helpers. SetRowMerge copies
 * every field by position into a DataRow and turns nulls into DBNull, while SetRowDelete fills
 * only the key column. The caller's connection and optional transaction go to every command, so
 * all of them run in the same transaction.
 */
using System;
using System.Data;
using System.Data.SqlClient;
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	// Class that handles all DataBase Layer operations for table SmsOrders
	public partial class DbSmsOrders : System.ComponentModel.INotifyPropertyChanged
    {

		#region Save methods

		// Save current database row
		public void Save(System.Data.SqlClient.SqlConnection scConnection , System.Data.SqlClient.SqlTransaction stTransaction = null)
		{
			// The new flag is checked first, so a new row is always inserted whatever its dirty
			// flag holds, and an existing row that is not dirty causes no database call.
			if (m_blnIsNew)
			{
				// The transaction goes to CreateInsert, so the insert commits or rolls back with
				// the caller's other work.
				using (SqlCommand scmdCommand = CreateInsert(scConnection , stTransaction))
				{
					SetParamsInsert(scmdCommand);
					
					// A reader is used instead of ExecuteNonQuery because the insert command
					// returns a row whose first column is read as the new OrderID.
					using (SqlDataReader srReader = scmdCommand.ExecuteReader())
					{
						try
						{
							// If the insert returns no row, OrderID keeps the value it had before
							// Save.
							if (srReader.Read())
							{
								// Convert.ToInt32 throws on DBNull, so a null in that first column
								// fails here, before the flags are cleared.
								this.OrderID = System.Convert.ToInt32(srReader[0]);
							}
						
						}
						finally
						{
							srReader.Close();
						}
					}
					
					// The flags are cleared only once the insert and key read have finished, so an
					// exception leaves the object marked new and a later Save tries the insert
					// again.
					m_blnIsNew = false ;
					m_blnIsDirty = false ;
				}
			}
			else if (m_blnIsDirty)
			{
				// This branch runs only for a row that already exists and has changes, so
				// unchanged rows cost no round trip.
				using (SqlCommand scmdCommand = CreateUpdate(scConnection , stTransaction))
				{
					SetParamsUpdate(scmdCommand);
					
					scmdCommand.ExecuteNonQuery();
					
					// After the update the row counts as stored and clean, so calling Save again
					// with no edits does nothing.
					m_blnIsNew = false ;
					m_blnIsDirty = false ;
				}
			}
		}
		#endregion
		
		#region LoadCount methods
		
		// Get the number of rows in the table
		public static int GetCount(SqlConnection scConnection , SqlTransaction stTransaction = null)
		{
			// Null conditions and null parameters mean no filter, so the count covers the whole
			// table.
			using (SqlCommand scmdCommand = DbSmsOrders.CreateCount(null , null , scConnection , stTransaction))
			{
				// The scalar result is converted with Convert.ToInt32, so a numeric result of
				// another type is accepted.
				return System.Convert.ToInt32(LoadFromScalar(scmdCommand));
			}
		}
		
		// Load all rows of the table
		public static List<DbSmsOrders> LoadAll(SqlConnection scConnection , SqlTransaction stTransaction = null)
		{
			// No conditions, parameters or third argument are passed, so every row of the table is
			// selected and returned as a list.
			using (SqlCommand scmdCommand = DbSmsOrders.CreateSelect(null , null, null , scConnection , stTransaction))
			{
				return LoadFromCommandList(scmdCommand);
			}
		}
		
		// Load the row with the given OrderID
		public static DbSmsOrders LoadByID(int intOrderID, SqlConnection scConnection , SqlTransaction stTransaction = null)
		{
			// The key goes in as a typed Int parameter and is not pasted into the SQL; for
			// example, LoadByID(42, ...) runs the condition [OrderID] = @OrderID with @OrderID set
			// to 42.
			using (SqlCommand scmdCommand = DbSmsOrders.CreateSelect(new string[]{"[OrderID] = @OrderID"} , new SqlParameter[]{CreateParam("@OrderID", SqlDbType.Int, intOrderID)} , null , scConnection , stTransaction))
			{
				// Only a single object comes back, so a lookup by the OrderID key fills at most
				// that one instance.
				return LoadFromCommand(scmdCommand);
			}
		}
		#endregion
		
		// Copy properties to System.Data.DataRow
		protected void SetRowMerge(System.Data.DataRow drRow)
		{
			// Set values to data row (when merge)
			drRow[0] = m_intOrderID ;
			// Columns are set by index, not by name, so the DataRow's columns must be in exactly
			// this order, and a new table column means moving every later index.
			drRow[1] = m_intEmployeeID ;
			drRow[2] = m_dOrderedDate ;
			drRow[3] = m_strOrderInstructions ;
			drRow[4] = m_blnOrderPackaged ;
			drRow[5] = m_blnOrderPickup ;
			drRow[6] = m_dOrderCheckoutDate ;
			drRow[7] = m_blnOrderInactive ;
			drRow[8] = m_strOrderNo ;
			drRow[9] = m_blnOrderHalfPackaged ;
			// Nullable fields use the null-coalescing operator so that a null value is written as
			// DBNull.Value, the database null that DataRow columns hold.
			drRow[10] = m_intCompanyID ?? (object)System.DBNull.Value ; 
			drRow[11] = m_strOrderNote ;
			drRow[12] = m_blnOrderDelivery ;
			drRow[13] = m_strOrderAccountID ?? (object)System.DBNull.Value ; 
			drRow[14] = m_blnOrderReady ?? (object)System.DBNull.Value ; 
			drRow[15] = m_blnOrderExported ?? (object)System.DBNull.Value ; 
			drRow[16] = m_intOrderHookCount ?? (object)System.DBNull.Value ; 
			drRow[17] = m_intOrderCartonCount ?? (object)System.DBNull.Value ; 
			drRow[18] = m_blnOrderSlip ?? (object)System.DBNull.Value ; 
			drRow[19] = m_dOrderLockDateTime ?? (object)System.DBNull.Value ; 
			drRow[20] = m_blnOrderLocked ?? (object)System.DBNull.Value ; 
			drRow[21] = m_blnOrderUploaded ?? (object)System.DBNull.Value ; 
			drRow[22] = m_dOrderUpdatePackedDate ?? (object)System.DBNull.Value ; 
			drRow[23] = m_decOrderItemsOrdered ?? (object)System.DBNull.Value ; 
			drRow[24] = m_decOrderItemsPicked ?? (object)System.DBNull.Value ; 
			drRow[25] = m_decOrderTotal ?? (object)System.DBNull.Value ; 
			drRow[26] = m_strCreditInvoiceNum ?? (object)System.DBNull.Value ; 
			drRow[27] = m_strCreditNote ?? (object)System.DBNull.Value ; 
			drRow[28] = m_intCreditReasonID ?? (object)System.DBNull.Value ; 
			drRow[29] = m_intSalesRepID ?? (object)System.DBNull.Value ; 
			drRow[30] = m_intFreightCompanyID ?? (object)System.DBNull.Value ; 
			drRow[31] = m_decOrderDiscount ?? (object)System.DBNull.Value ; 
			drRow[32] = m_intOrdersLocationID ?? (object)System.DBNull.Value ; 
			drRow[33] = m_blnOrderPrinted ?? (object)System.DBNull.Value ; 
			drRow[34] = m_dOrderExportedDate ?? (object)System.DBNull.Value ; 
			drRow[35] = m_strOrderSource ?? (object)System.DBNull.Value ; 
			drRow[36] = m_decOrderTotalInc ?? (object)System.DBNull.Value ; 
			drRow[37] = m_decOrderCreditID ?? (object)System.DBNull.Value ; 
			drRow[38] = m_intOrderFreshCarton ?? (object)System.DBNull.Value ; 
			drRow[39] = m_intOrderFrozenCarton ?? (object)System.DBNull.Value ; 
			drRow[40] = m_intOrderPalletCount ?? (object)System.DBNull.Value ; 
			drRow[41] = m_blnOrderIsFromStore ?? (object)System.DBNull.Value ; 
			drRow[42] = m_strOrderCreatedSource ?? (object)System.DBNull.Value ; 
			drRow[43] = m_blnOrderIsSync ?? (object)System.DBNull.Value ; 
			drRow[44] = m_blnOrderExportedProDoc ?? (object)System.DBNull.Value ; 
			drRow[45] = m_dOrderExportedDateProDoc ?? (object)System.DBNull.Value ; 
			drRow[46] = m_blnOrderExportedSalesForce ?? (object)System.DBNull.Value ; 
			drRow[47] = m_dOrderExportedDateSalesForce ?? (object)System.DBNull.Value ; 
			drRow[48] = m_dOrderFirstPrintedDateTime ?? (object)System.DBNull.Value ; 
			drRow[49] = m_strSalesForceOrderSFID ?? (object)System.DBNull.Value ; 
			drRow[50] = m_blnIsGroupInvoicing ?? (object)System.DBNull.Value ; 
			drRow[51] = m_strOrderMYOBInv ?? (object)System.DBNull.Value ; 
			drRow[52] = m_gOrderRemoteID ?? (object)System.DBNull.Value ; 
			drRow[53] = m_decOrderCompanyDiscount ?? (object)System.DBNull.Value ; 
			drRow[54] = m_dOrderPrintedDate ?? (object)System.DBNull.Value ; 
			drRow[55] = m_decOrderWeightPicked ?? (object)System.DBNull.Value ; 
			drRow[56] = m_strOrderPurchaseOrderNo ?? (object)System.DBNull.Value ; 
			drRow[57] = m_strOrderConNoteNo ?? (object)System.DBNull.Value ; 
			drRow[58] = m_blnOrderPOAUploaded ?? (object)System.DBNull.Value ; 
			drRow[59] = m_blnOrderASNUploaded ?? (object)System.DBNull.Value ; 
			drRow[60] = m_dOrderEmailedDate ?? (object)System.DBNull.Value ; 
			drRow[61] = m_dOrderUpdatedDate ?? (object)System.DBNull.Value ; 
			drRow[62] = m_strOrderCurrencyCode ?? (object)System.DBNull.Value ; 
			drRow[63] = m_decOrderExchangeRate ?? (object)System.DBNull.Value ; 
			drRow[64] = m_dOrderExchangeRateDate ?? (object)System.DBNull.Value ; 
			drRow[65] = m_strOrderExchangeRateDealNumber ?? (object)System.DBNull.Value ; 
			drRow[66] = m_blnOrderExchangeRateLocked ?? (object)System.DBNull.Value ; 
			drRow[67] = m_blnOrderPOReceiveConfirmed ?? (object)System.DBNull.Value ; 
			drRow[68] = m_blnOrderProcessed ?? (object)System.DBNull.Value ; 
			drRow[69] = m_dOrderProcessedDate ?? (object)System.DBNull.Value ; 
			drRow[70] = m_blnOrderEmailed ?? (object)System.DBNull.Value ; 
			drRow[71] = m_strOrderASNNumber ?? (object)System.DBNull.Value ; 
			drRow[72] = m_intIncotermID ?? (object)System.DBNull.Value ; 
			drRow[73] = m_blnOrderEmailNotified ?? (object)System.DBNull.Value ; 
			drRow[74] = m_dOrderEmailNotifiedDate ?? (object)System.DBNull.Value ; 
			drRow[75] = m_blnOrderApplyFreight ?? (object)System.DBNull.Value ; 
			drRow[76] = m_strOrderBuyerCode ?? (object)System.DBNull.Value ; 
			drRow[77] = m_strOrderSupplierCode ?? (object)System.DBNull.Value ; 
			drRow[78] = m_strOrderShipToDCCode ?? (object)System.DBNull.Value ; 
			drRow[79] = m_strOrderVersionNo ?? (object)System.DBNull.Value ; 
			drRow[80] = m_dOrderDeliveryDate ?? (object)System.DBNull.Value ; 
			drRow[81] = m_strOrderLockMachine ?? (object)System.DBNull.Value ; 
			drRow[82] = m_strOrderLockBy ?? (object)System.DBNull.Value ; 
			drRow[83] = m_intPaymentTermID ?? (object)System.DBNull.Value ; 
			drRow[84] = m_strOrderCreditDays ?? (object)System.DBNull.Value ; 
			drRow[85] = m_blnOrderPickSlipPrinted ?? (object)System.DBNull.Value ; 
			drRow[86] = m_dOrderPickSlipPrintedDate ?? (object)System.DBNull.Value ; 
			// The report-exclusion and price-reset flags are written directly without a DBNull
			// fallback, as are the SMS confirmation flag, the manual discount and the order type.
			drRow[87] = m_blnOrderExcludeReport ; 
			drRow[88] = m_blnOrderPriceReset ; 
			drRow[89] = m_dOrderPriceResetDate ?? (object)System.DBNull.Value ; 
			drRow[90] = m_strExternalOrderID ?? (object)System.DBNull.Value ; 
			drRow[91] = m_blnOrderConfirmationSMS ; 
			drRow[92] = m_dOrderConfirmationSMSDate ?? (object)System.DBNull.Value ; 
			drRow[93] = m_blnOrderExportedBC ?? (object)System.DBNull.Value ; 
			drRow[94] = m_dOrderExportedBCDate ?? (object)System.DBNull.Value ; 
			drRow[95] = m_decOrderManualDiscount ; 
			drRow[96] = m_intOrderTypeID ; 
			// The linked order identifier is the only field stored here under a long prefix, while
			// the other identifiers use the int prefix.
			drRow[97] = m_lngLinkedOrderID ?? (object)System.DBNull.Value ; 
			drRow[98] = m_strPickUpLocation ?? (object)System.DBNull.Value ; 
			// The last column gets the object's in-memory dirty flag, not an order field, so
			// whoever reads the DataRow can see whether the object had unsaved changes.
			drRow[99] = m_blnIsDirty;
		}

		// Copy properties to System.Data.DataRow for deleting
		protected void SetRowDelete(System.Data.DataRow drRow)
		{
			// Set values to data row (when delete)
			drRow[0] = m_intOrderID ;
		}
    }
}
