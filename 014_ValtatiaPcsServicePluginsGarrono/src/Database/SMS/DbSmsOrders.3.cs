/*
 * Copies the object's _param field values into positional SqlCommand parameters for insert, update
 * and delete commands, and raises property-change notifications for its INotifyPropertyChanged
 * contract. The three SetParams methods only assign Value on parameters that must already exist on
 * the command. They create no parameters and execute nothing, so the caller builds the command,
 * calls the matching method, then runs it. Insert binds 102 values at indexes 0 to 101. Update
 * binds the same values one index higher, after the order ID at index 0, and delete binds only the
 * order ID. Binding is purely by index, so each command's parameter collection must list its
 * parameters in exactly this order.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.Garronor.Database.SMS
{
	public partial class DbSmsOrders : INotifyPropertyChanged
	{
		/// <summary>
		/// Announces a change to the named property. The name is forwarded exactly as given, with
		/// no check that a property of that name exists, so a caller must pass the property's exact
		/// name for a listener to match it.
		/// </summary>
		protected void RaisePropertyChanged(string propertyName)
		{
			// The null-conditional call does nothing when no handler is subscribed. It also reads
			// the event delegate once, so a handler removed between the check and the call cannot
			// cause a null reference here.
			PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
		}

		/// <summary>
		/// Binds the insert command. _paramOrderID is not bound here, so index 0 receives the
		/// employee ID field. Every call overwrites all 102 values, which lets the same command
		/// object be reused for several rows with no stale values left in these slots.
		/// </summary>
		protected void SetParamsInsert(SqlCommand cmd)
		{
			// The fields at indexes 0 to 8, 10, 11, 86, 87, 90, 94, 95 and 98 are assigned as they
			// are, with no DBNull substitution. ADO.NET sends SQL NULL only for DBNull.Value, not
			// for a plain null Value, so these slots pass through whatever the field holds.
			cmd.Parameters[0].Value = _paramEmployeeID;
			cmd.Parameters[1].Value = _paramOrderedDate;
			cmd.Parameters[2].Value = _paramOrderInstructions;
			cmd.Parameters[3].Value = _paramOrderPackaged;
			cmd.Parameters[4].Value = _paramOrderPickup;
			cmd.Parameters[5].Value = _paramOrderCheckoutDate;
			cmd.Parameters[6].Value = _paramOrderInactive;
			cmd.Parameters[7].Value = _paramOrderNo;
			cmd.Parameters[8].Value = _paramOrderHalfPackaged;
			// Casting to object boxes the field, and a nullable value with no value boxes to null,
			// so ?? then substitutes DBNull.Value and the column is written as SQL NULL. Example:
			// an empty company ID becomes DBNull.Value, while a company ID of 42 boxes to 42 and
			// is sent unchanged. The cast is needed because a nullable type and DBNull share no
			// common type for ?? to resolve to.
			cmd.Parameters[9].Value = (object)_paramCompanyID ?? DBNull.Value;
			cmd.Parameters[10].Value = _paramOrderNote;
			cmd.Parameters[11].Value = _paramOrderDelivery;
			cmd.Parameters[12].Value = (object)_paramOrderAccountID ?? DBNull.Value;
			cmd.Parameters[13].Value = (object)_paramOrderReady ?? DBNull.Value;
			cmd.Parameters[14].Value = (object)_paramOrderExported ?? DBNull.Value;
			cmd.Parameters[15].Value = (object)_paramOrderHookCount ?? DBNull.Value;
			cmd.Parameters[16].Value = (object)_paramOrderCartonCount ?? DBNull.Value;
			cmd.Parameters[17].Value = (object)_paramOrderSlip ?? DBNull.Value;
			cmd.Parameters[18].Value = (object)_paramOrderLockDateTime ?? DBNull.Value;
			cmd.Parameters[19].Value = (object)_paramOrderLocked ?? DBNull.Value;
			cmd.Parameters[20].Value = (object)_paramOrderUploaded ?? DBNull.Value;
			cmd.Parameters[21].Value = (object)_paramOrderUpdatePackedDate ?? DBNull.Value;
			cmd.Parameters[22].Value = (object)_paramOrderItemsOrdered ?? DBNull.Value;
			cmd.Parameters[23].Value = (object)_paramOrderItemsPicked ?? DBNull.Value;
			cmd.Parameters[24].Value = (object)_paramOrderTotal ?? DBNull.Value;
			cmd.Parameters[25].Value = (object)_paramCreditInvoiceNum ?? DBNull.Value;
			cmd.Parameters[26].Value = (object)_paramCreditNote ?? DBNull.Value;
			cmd.Parameters[27].Value = (object)_paramCreditReasonID ?? DBNull.Value;
			cmd.Parameters[28].Value = (object)_paramSalesRepID ?? DBNull.Value;
			cmd.Parameters[29].Value = (object)_paramFreightCompanyID ?? DBNull.Value;
			cmd.Parameters[30].Value = (object)_paramOrderDiscount ?? DBNull.Value;
			cmd.Parameters[31].Value = (object)_paramOrdersLocationID ?? DBNull.Value;
			cmd.Parameters[32].Value = (object)_paramOrderPrinted ?? DBNull.Value;
			cmd.Parameters[33].Value = (object)_paramOrderExportedDate ?? DBNull.Value;
			cmd.Parameters[34].Value = (object)_paramOrderSource ?? DBNull.Value;
			cmd.Parameters[35].Value = (object)_paramOrderTotalInc ?? DBNull.Value;
			cmd.Parameters[36].Value = (object)_paramOrderCreditID ?? DBNull.Value;
			cmd.Parameters[37].Value = (object)_paramOrderFreshCarton ?? DBNull.Value;
			cmd.Parameters[38].Value = (object)_paramOrderFrozenCarton ?? DBNull.Value;
			cmd.Parameters[39].Value = (object)_paramOrderPalletCount ?? DBNull.Value;
			cmd.Parameters[40].Value = (object)_paramOrderIsFromStore ?? DBNull.Value;
			cmd.Parameters[41].Value = (object)_paramOrderCreatedSource ?? DBNull.Value;
			cmd.Parameters[42].Value = (object)_paramOrderIsSync ?? DBNull.Value;
			cmd.Parameters[43].Value = (object)_paramOrderExportedProDoc ?? DBNull.Value;
			cmd.Parameters[44].Value = (object)_paramOrderExportedDateProDoc ?? DBNull.Value;
			cmd.Parameters[45].Value = (object)_paramOrderExportedSalesForce ?? DBNull.Value;
			cmd.Parameters[46].Value = (object)_paramOrderExportedDateSalesForce ?? DBNull.Value;
			cmd.Parameters[47].Value = (object)_paramOrderFirstPrintedDateTime ?? DBNull.Value;
			cmd.Parameters[48].Value = (object)_paramSalesForceOrderSFID ?? DBNull.Value;
			cmd.Parameters[49].Value = (object)_paramIsGroupInvoicing ?? DBNull.Value;
			cmd.Parameters[50].Value = (object)_paramOrderMYOBInv ?? DBNull.Value;
			cmd.Parameters[51].Value = (object)_paramOrderRemoteID ?? DBNull.Value;
			cmd.Parameters[52].Value = (object)_paramOrderCompanyDiscount ?? DBNull.Value;
			cmd.Parameters[53].Value = (object)_paramOrderPrintedDate ?? DBNull.Value;
			cmd.Parameters[54].Value = (object)_paramOrderWeightPicked ?? DBNull.Value;
			cmd.Parameters[55].Value = (object)_paramOrderPurchaseOrderNo ?? DBNull.Value;
			cmd.Parameters[56].Value = (object)_paramOrderConNoteNo ?? DBNull.Value;
			cmd.Parameters[57].Value = (object)_paramOrderPOAUploaded ?? DBNull.Value;
			cmd.Parameters[58].Value = (object)_paramOrderASNUploaded ?? DBNull.Value;
			cmd.Parameters[59].Value = (object)_paramOrderEmailedDate ?? DBNull.Value;
			cmd.Parameters[60].Value = (object)_paramOrderUpdatedDate ?? DBNull.Value;
			cmd.Parameters[61].Value = (object)_paramOrderCurrencyCode ?? DBNull.Value;
			cmd.Parameters[62].Value = (object)_paramOrderExchangeRate ?? DBNull.Value;
			cmd.Parameters[63].Value = (object)_paramOrderExchangeRateDate ?? DBNull.Value;
			cmd.Parameters[64].Value = (object)_paramOrderExchangeRateDealNumber ?? DBNull.Value;
			cmd.Parameters[65].Value = (object)_paramOrderExchangeRateLocked ?? DBNull.Value;
			cmd.Parameters[66].Value = (object)_paramOrderPOReceiveConfirmed ?? DBNull.Value;
			cmd.Parameters[67].Value = (object)_paramOrderProcessed ?? DBNull.Value;
			cmd.Parameters[68].Value = (object)_paramOrderProcessedDate ?? DBNull.Value;
			cmd.Parameters[69].Value = (object)_paramOrderEmailed ?? DBNull.Value;
			cmd.Parameters[70].Value = (object)_paramOrderASNNumber ?? DBNull.Value;
			cmd.Parameters[71].Value = (object)_paramIncotermID ?? DBNull.Value;
			cmd.Parameters[72].Value = (object)_paramOrderEmailNotified ?? DBNull.Value;
			cmd.Parameters[73].Value = (object)_paramOrderEmailNotifiedDate ?? DBNull.Value;
			cmd.Parameters[74].Value = (object)_paramOrderApplyFreight ?? DBNull.Value;
			cmd.Parameters[75].Value = (object)_paramOrderBuyerCode ?? DBNull.Value;
			cmd.Parameters[76].Value = (object)_paramOrderSupplierCode ?? DBNull.Value;
			cmd.Parameters[77].Value = (object)_paramOrderShipToDCCode ?? DBNull.Value;
			cmd.Parameters[78].Value = (object)_paramOrderVersionNo ?? DBNull.Value;
			cmd.Parameters[79].Value = (object)_paramOrderDeliveryDate ?? DBNull.Value;
			cmd.Parameters[80].Value = (object)_paramOrderLockMachine ?? DBNull.Value;
			cmd.Parameters[81].Value = (object)_paramOrderLockBy ?? DBNull.Value;
			cmd.Parameters[82].Value = (object)_paramPaymentTermID ?? DBNull.Value;
			cmd.Parameters[83].Value = (object)_paramOrderCreditDays ?? DBNull.Value;
			cmd.Parameters[84].Value = (object)_paramOrderPickSlipPrinted ?? DBNull.Value;
			cmd.Parameters[85].Value = (object)_paramOrderPickSlipPrintedDate ?? DBNull.Value;
			// Direct assignment resumes for the next two slots. The pattern of direct and
			// coalesced slots must match the same fields in SetParamsUpdate, where each one sits
			// one index higher.
			cmd.Parameters[86].Value = _paramOrderExcludeReport;
			cmd.Parameters[87].Value = _paramOrderPriceReset;
			cmd.Parameters[88].Value = (object)_paramOrderPriceResetDate ?? DBNull.Value;
			cmd.Parameters[89].Value = (object)_paramExternalOrderID ?? DBNull.Value;
			// Directly assigned between coalesced slots. If the field type or its nullability is
			// changed, this line needs the same (object) ?? DBNull.Value form as its neighbours
			// for an empty value to reach the database as NULL.
			cmd.Parameters[90].Value = _paramOrderConfirmationSMS;
			cmd.Parameters[91].Value = (object)_paramOrderConfirmationSMSDate ?? DBNull.Value;
			cmd.Parameters[92].Value = (object)_paramOrderExportedBC ?? DBNull.Value;
			cmd.Parameters[93].Value = (object)_paramOrderExportedBCDate ?? DBNull.Value;
			cmd.Parameters[94].Value = _paramOrderManualDiscount;
			cmd.Parameters[95].Value = _paramOrderTypeID;
			cmd.Parameters[96].Value = (object)_paramLinkedOrderID ?? DBNull.Value;
			cmd.Parameters[97].Value = (object)_paramPickUpLocation ?? DBNull.Value;
			cmd.Parameters[98].Value = _paramFuelLevyApplied;
			cmd.Parameters[99].Value = (object)_paramExportedSyrelix ?? DBNull.Value;
			cmd.Parameters[100].Value = (object)_paramExportedSyrelixDate ?? DBNull.Value;
			// Index 101 is the highest used, so the insert command needs at least 102 parameters.
			// A shorter collection makes the indexer throw here, before anything is sent to the
			// database, and the values assigned to earlier slots stay on the command.
			cmd.Parameters[101].Value = (object)_paramSyrelixOrderLocked ?? DBNull.Value;
		}

		/// <summary>
		/// Binds the update command with the same field sequence as SetParamsInsert, preceded by
		/// _paramOrderID at index 0, so every other field sits one index higher. For example, the
		/// employee ID moves from 0 to 1, the company ID from 9 to 10, and the last field from 101
		/// to 102. A field added to or moved in one method has to be mirrored in the other to keep
		/// both commands aligned.
		/// </summary>
		protected void SetParamsUpdate(SqlCommand cmd)
		{
			// The order ID is assigned directly, with no DBNull substitution. It is the one value
			// this method binds that the insert does not, and it is the only value SetParamsDelete
			// binds.
			cmd.Parameters[0].Value = _paramOrderID;
			cmd.Parameters[1].Value = _paramEmployeeID;
			cmd.Parameters[2].Value = _paramOrderedDate;
			cmd.Parameters[3].Value = _paramOrderInstructions;
			cmd.Parameters[4].Value = _paramOrderPackaged;
			cmd.Parameters[5].Value = _paramOrderPickup;
			cmd.Parameters[6].Value = _paramOrderCheckoutDate;
			cmd.Parameters[7].Value = _paramOrderInactive;
			cmd.Parameters[8].Value = _paramOrderNo;
			cmd.Parameters[9].Value = _paramOrderHalfPackaged;
			// Worked shift: the company ID is index 9 on insert and 10 here. Passing a command
			// built for insert to this method would therefore put every value after index 0 into
			// its neighbour's slot, and it would fail on index 102.
			cmd.Parameters[10].Value = (object)_paramCompanyID ?? DBNull.Value;
			cmd.Parameters[11].Value = _paramOrderNote;
			cmd.Parameters[12].Value = _paramOrderDelivery;
			cmd.Parameters[13].Value = (object)_paramOrderAccountID ?? DBNull.Value;
			cmd.Parameters[14].Value = (object)_paramOrderReady ?? DBNull.Value;
			cmd.Parameters[15].Value = (object)_paramOrderExported ?? DBNull.Value;
			cmd.Parameters[16].Value = (object)_paramOrderHookCount ?? DBNull.Value;
			cmd.Parameters[17].Value = (object)_paramOrderCartonCount ?? DBNull.Value;
			cmd.Parameters[18].Value = (object)_paramOrderSlip ?? DBNull.Value;
			cmd.Parameters[19].Value = (object)_paramOrderLockDateTime ?? DBNull.Value;
			cmd.Parameters[20].Value = (object)_paramOrderLocked ?? DBNull.Value;
			cmd.Parameters[21].Value = (object)_paramOrderUploaded ?? DBNull.Value;
			cmd.Parameters[22].Value = (object)_paramOrderUpdatePackedDate ?? DBNull.Value;
			cmd.Parameters[23].Value = (object)_paramOrderItemsOrdered ?? DBNull.Value;
			cmd.Parameters[24].Value = (object)_paramOrderItemsPicked ?? DBNull.Value;
			cmd.Parameters[25].Value = (object)_paramOrderTotal ?? DBNull.Value;
			cmd.Parameters[26].Value = (object)_paramCreditInvoiceNum ?? DBNull.Value;
			cmd.Parameters[27].Value = (object)_paramCreditNote ?? DBNull.Value;
			cmd.Parameters[28].Value = (object)_paramCreditReasonID ?? DBNull.Value;
			cmd.Parameters[29].Value = (object)_paramSalesRepID ?? DBNull.Value;
			cmd.Parameters[30].Value = (object)_paramFreightCompanyID ?? DBNull.Value;
			cmd.Parameters[31].Value = (object)_paramOrderDiscount ?? DBNull.Value;
			cmd.Parameters[32].Value = (object)_paramOrdersLocationID ?? DBNull.Value;
			cmd.Parameters[33].Value = (object)_paramOrderPrinted ?? DBNull.Value;
			cmd.Parameters[34].Value = (object)_paramOrderExportedDate ?? DBNull.Value;
			cmd.Parameters[35].Value = (object)_paramOrderSource ?? DBNull.Value;
			cmd.Parameters[36].Value = (object)_paramOrderTotalInc ?? DBNull.Value;
			cmd.Parameters[37].Value = (object)_paramOrderCreditID ?? DBNull.Value;
			cmd.Parameters[38].Value = (object)_paramOrderFreshCarton ?? DBNull.Value;
			cmd.Parameters[39].Value = (object)_paramOrderFrozenCarton ?? DBNull.Value;
			cmd.Parameters[40].Value = (object)_paramOrderPalletCount ?? DBNull.Value;
			cmd.Parameters[41].Value = (object)_paramOrderIsFromStore ?? DBNull.Value;
			cmd.Parameters[42].Value = (object)_paramOrderCreatedSource ?? DBNull.Value;
			cmd.Parameters[43].Value = (object)_paramOrderIsSync ?? DBNull.Value;
			cmd.Parameters[44].Value = (object)_paramOrderExportedProDoc ?? DBNull.Value;
			cmd.Parameters[45].Value = (object)_paramOrderExportedDateProDoc ?? DBNull.Value;
			cmd.Parameters[46].Value = (object)_paramOrderExportedSalesForce ?? DBNull.Value;
			cmd.Parameters[47].Value = (object)_paramOrderExportedDateSalesForce ?? DBNull.Value;
			cmd.Parameters[48].Value = (object)_paramOrderFirstPrintedDateTime ?? DBNull.Value;
			cmd.Parameters[49].Value = (object)_paramSalesForceOrderSFID ?? DBNull.Value;
			cmd.Parameters[50].Value = (object)_paramIsGroupInvoicing ?? DBNull.Value;
			cmd.Parameters[51].Value = (object)_paramOrderMYOBInv ?? DBNull.Value;
			cmd.Parameters[52].Value = (object)_paramOrderRemoteID ?? DBNull.Value;
			cmd.Parameters[53].Value = (object)_paramOrderCompanyDiscount ?? DBNull.Value;
			cmd.Parameters[54].Value = (object)_paramOrderPrintedDate ?? DBNull.Value;
			cmd.Parameters[55].Value = (object)_paramOrderWeightPicked ?? DBNull.Value;
			cmd.Parameters[56].Value = (object)_paramOrderPurchaseOrderNo ?? DBNull.Value;
			cmd.Parameters[57].Value = (object)_paramOrderConNoteNo ?? DBNull.Value;
			cmd.Parameters[58].Value = (object)_paramOrderPOAUploaded ?? DBNull.Value;
			cmd.Parameters[59].Value = (object)_paramOrderASNUploaded ?? DBNull.Value;
			cmd.Parameters[60].Value = (object)_paramOrderEmailedDate ?? DBNull.Value;
			cmd.Parameters[61].Value = (object)_paramOrderUpdatedDate ?? DBNull.Value;
			cmd.Parameters[62].Value = (object)_paramOrderCurrencyCode ?? DBNull.Value;
			cmd.Parameters[63].Value = (object)_paramOrderExchangeRate ?? DBNull.Value;
			cmd.Parameters[64].Value = (object)_paramOrderExchangeRateDate ?? DBNull.Value;
			cmd.Parameters[65].Value = (object)_paramOrderExchangeRateDealNumber ?? DBNull.Value;
			cmd.Parameters[66].Value = (object)_paramOrderExchangeRateLocked ?? DBNull.Value;
			cmd.Parameters[67].Value = (object)_paramOrderPOReceiveConfirmed ?? DBNull.Value;
			cmd.Parameters[68].Value = (object)_paramOrderProcessed ?? DBNull.Value;
			cmd.Parameters[69].Value = (object)_paramOrderProcessedDate ?? DBNull.Value;
			cmd.Parameters[70].Value = (object)_paramOrderEmailed ?? DBNull.Value;
			cmd.Parameters[71].Value = (object)_paramOrderASNNumber ?? DBNull.Value;
			cmd.Parameters[72].Value = (object)_paramIncotermID ?? DBNull.Value;
			cmd.Parameters[73].Value = (object)_paramOrderEmailNotified ?? DBNull.Value;
			cmd.Parameters[74].Value = (object)_paramOrderEmailNotifiedDate ?? DBNull.Value;
			cmd.Parameters[75].Value = (object)_paramOrderApplyFreight ?? DBNull.Value;
			cmd.Parameters[76].Value = (object)_paramOrderBuyerCode ?? DBNull.Value;
			cmd.Parameters[77].Value = (object)_paramOrderSupplierCode ?? DBNull.Value;
			cmd.Parameters[78].Value = (object)_paramOrderShipToDCCode ?? DBNull.Value;
			cmd.Parameters[79].Value = (object)_paramOrderVersionNo ?? DBNull.Value;
			cmd.Parameters[80].Value = (object)_paramOrderDeliveryDate ?? DBNull.Value;
			cmd.Parameters[81].Value = (object)_paramOrderLockMachine ?? DBNull.Value;
			cmd.Parameters[82].Value = (object)_paramOrderLockBy ?? DBNull.Value;
			cmd.Parameters[83].Value = (object)_paramPaymentTermID ?? DBNull.Value;
			cmd.Parameters[84].Value = (object)_paramOrderCreditDays ?? DBNull.Value;
			cmd.Parameters[85].Value = (object)_paramOrderPickSlipPrinted ?? DBNull.Value;
			cmd.Parameters[86].Value = (object)_paramOrderPickSlipPrintedDate ?? DBNull.Value;
			// These two slots keep their direct assignment, matching indexes 86 and 87 in the
			// insert binding shifted by one. Editing the null handling on one side only would make
			// insert and update treat the same field differently.
			cmd.Parameters[87].Value = _paramOrderExcludeReport;
			cmd.Parameters[88].Value = _paramOrderPriceReset;
			cmd.Parameters[89].Value = (object)_paramOrderPriceResetDate ?? DBNull.Value;
			cmd.Parameters[90].Value = (object)_paramExternalOrderID ?? DBNull.Value;
			cmd.Parameters[91].Value = _paramOrderConfirmationSMS;
			cmd.Parameters[92].Value = (object)_paramOrderConfirmationSMSDate ?? DBNull.Value;
			cmd.Parameters[93].Value = (object)_paramOrderExportedBC ?? DBNull.Value;
			cmd.Parameters[94].Value = (object)_paramOrderExportedBCDate ?? DBNull.Value;
			cmd.Parameters[95].Value = _paramOrderManualDiscount;
			cmd.Parameters[96].Value = _paramOrderTypeID;
			cmd.Parameters[97].Value = (object)_paramLinkedOrderID ?? DBNull.Value;
			cmd.Parameters[98].Value = (object)_paramPickUpLocation ?? DBNull.Value;
			cmd.Parameters[99].Value = _paramFuelLevyApplied;
			cmd.Parameters[100].Value = (object)_paramExportedSyrelix ?? DBNull.Value;
			cmd.Parameters[101].Value = (object)_paramExportedSyrelixDate ?? DBNull.Value;
			// Index 102 is the highest used, so the update command needs at least 103 parameters.
			// A shorter collection makes the indexer throw here. Like the insert binding, each
			// call rewrites every slot it covers, so reusing one update command across rows leaves
			// no earlier row's values in these parameters.
			cmd.Parameters[102].Value = (object)_paramSyrelixOrderLocked ?? DBNull.Value;
		}

		/// <summary>
		/// Binds only the first parameter of the delete command. Any other parameters on that
		/// command keep whatever values they already held, because nothing here clears or resets
		/// them.
		/// </summary>
		protected void SetParamsDelete(SqlCommand cmd)
		{
			// The order ID is assigned without DBNull substitution, as it is in SetParamsUpdate,
			// so an empty value is not turned into SQL NULL.
			cmd.Parameters[0].Value = _paramOrderID;
		}
	}
}
