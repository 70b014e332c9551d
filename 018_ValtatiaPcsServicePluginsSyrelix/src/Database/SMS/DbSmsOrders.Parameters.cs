/*
 * Copies the order's parameter fields into the parameter lists of insert, update and delete
 * SqlCommands, and raises property change notifications. Each Set method writes by position only.
 * None of them adds parameters, opens a connection or runs the command, so the caller must build
 * the command with its parameters already in the matching order and execute it afterwards. Insert
 * fills 103 slots starting with the employee. Update writes the same values behind the order ID,
 * and delete writes only the order ID. Most fields turn a null into DBNull.Value, so the database
 * receives NULL for them.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged for the given name. Handlers run synchronously on the calling
        /// thread before this returns, so a slow or throwing handler delays or breaks whatever code
        /// called this.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call does nothing when no handler is subscribed. It reads the
            // event only once, so a handler removed on another thread between the check and the
            // call cannot cause a null reference.
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Fills an insert command's parameters purely by index, 0 to 102, so the command must
        /// already hold at least 103 parameters in exactly this order. An index past the end
        /// throws, and a reordered list is not detected here as long as the values convert. No
        /// order ID is set here; index 0 is the employee. Setting Value overwrites any earlier
        /// value, so one prepared command can be refilled for each order.
        /// </summary>
        protected void SetParamsInsert(SqlCommand cmd)
        {
            // The first nine values, plus a few later ones such as the note, delivery and fuel
            // levy values, are assigned with no null check, so whatever the field holds goes into
            // the parameter unchanged.
            cmd.Parameters[0].Value = _paramEmployeeID;
            cmd.Parameters[1].Value = _paramOrderedDate;
            cmd.Parameters[2].Value = _paramOrderInstructions;
            cmd.Parameters[3].Value = _paramOrderPackaged;
            cmd.Parameters[4].Value = _paramOrderPickup;
            cmd.Parameters[5].Value = _paramOrderCheckoutDate;
            cmd.Parameters[6].Value = _paramOrderInactive;
            cmd.Parameters[7].Value = _paramOrderNo;
            cmd.Parameters[8].Value = _paramOrderHalfPackaged;
            // From here on most fields use the null-coalescing pattern: a non-null value is boxed
            // into Value, and a null becomes DBNull.Value. ADO.NET treats a parameter whose Value
            // is a C# null as not supplied rather than as SQL NULL, so DBNull is what makes the
            // column NULL. For example, a null _paramCompanyID sends NULL, and 42 sends 42.
            cmd.Parameters[9].Value = _paramCompanyID ?? (object)DBNull.Value;
            cmd.Parameters[10].Value = _paramOrderNote;
            cmd.Parameters[11].Value = _paramOrderDelivery;
            // Two spellings of the same rule appear: the cast sits on the field here and on
            // DBNull.Value elsewhere. The ?? operator needs operands of a common type, and either
            // cast gives them object, so the result is identical: the boxed field or DBNull.Value.
            cmd.Parameters[12].Value = (object)_paramOrderAccountID ?? DBNull.Value;
            cmd.Parameters[13].Value = _paramOrderReady ?? (object)DBNull.Value;
            cmd.Parameters[14].Value = _paramOrderExported ?? (object)DBNull.Value;
            cmd.Parameters[15].Value = _paramOrderHookCount ?? (object)DBNull.Value;
            cmd.Parameters[16].Value = _paramOrderCartonCount ?? (object)DBNull.Value;
            cmd.Parameters[17].Value = _paramOrderSlip ?? (object)DBNull.Value;
            cmd.Parameters[18].Value = _paramOrderLockDateTime ?? (object)DBNull.Value;
            cmd.Parameters[19].Value = _paramOrderLocked ?? (object)DBNull.Value;
            cmd.Parameters[20].Value = _paramOrderUploaded ?? (object)DBNull.Value;
            cmd.Parameters[21].Value = _paramOrderUpdatePackedDate ?? (object)DBNull.Value;
            cmd.Parameters[22].Value = _paramOrderItemsOrdered ?? (object)DBNull.Value;
            cmd.Parameters[23].Value = _paramOrderItemsPicked ?? (object)DBNull.Value;
            cmd.Parameters[24].Value = _paramOrderTotal ?? (object)DBNull.Value;
            cmd.Parameters[25].Value = (object)_paramCreditInvoiceNum ?? DBNull.Value;
            cmd.Parameters[26].Value = (object)_paramCreditNote ?? DBNull.Value;
            cmd.Parameters[27].Value = _paramCreditReasonID ?? (object)DBNull.Value;
            cmd.Parameters[28].Value = _paramSalesRepID ?? (object)DBNull.Value;
            cmd.Parameters[29].Value = _paramFreightCompanyID ?? (object)DBNull.Value;
            cmd.Parameters[30].Value = _paramOrderDiscount ?? (object)DBNull.Value;
            cmd.Parameters[31].Value = _paramOrdersLocationID ?? (object)DBNull.Value;
            cmd.Parameters[32].Value = _paramOrderPrinted ?? (object)DBNull.Value;
            cmd.Parameters[33].Value = _paramOrderExportedDate ?? (object)DBNull.Value;
            cmd.Parameters[34].Value = (object)_paramOrderSource ?? DBNull.Value;
            cmd.Parameters[35].Value = _paramOrderTotalInc ?? (object)DBNull.Value;
            cmd.Parameters[36].Value = _paramOrderCreditID ?? (object)DBNull.Value;
            cmd.Parameters[37].Value = _paramOrderFreshCarton ?? (object)DBNull.Value;
            cmd.Parameters[38].Value = _paramOrderFrozenCarton ?? (object)DBNull.Value;
            cmd.Parameters[39].Value = _paramOrderPalletCount ?? (object)DBNull.Value;
            cmd.Parameters[40].Value = _paramOrderIsFromStore ?? (object)DBNull.Value;
            cmd.Parameters[41].Value = (object)_paramOrderCreatedSource ?? DBNull.Value;
            cmd.Parameters[42].Value = _paramOrderIsSync ?? (object)DBNull.Value;
            cmd.Parameters[43].Value = _paramOrderExportedProDoc ?? (object)DBNull.Value;
            cmd.Parameters[44].Value = _paramOrderExportedDateProDoc ?? (object)DBNull.Value;
            cmd.Parameters[45].Value = _paramOrderExportedSalesForce ?? (object)DBNull.Value;
            cmd.Parameters[46].Value = _paramOrderExportedDateSalesForce ?? (object)DBNull.Value;
            // A Nullable field with no value counts as null for ??, so it becomes DBNull.Value
            // rather than a default such as zero or DateTime.MinValue.
            cmd.Parameters[47].Value = _paramOrderFirstPrintedDateTime ?? (object)DBNull.Value;
            cmd.Parameters[48].Value = (object)_paramSalesForceOrderSFID ?? DBNull.Value;
            cmd.Parameters[49].Value = _paramIsGroupInvoicing ?? (object)DBNull.Value;
            cmd.Parameters[50].Value = (object)_paramOrderMYOBInv ?? DBNull.Value;
            cmd.Parameters[51].Value = _paramOrderRemoteID ?? (object)DBNull.Value;
            cmd.Parameters[52].Value = _paramOrderCompanyDiscount ?? (object)DBNull.Value;
            cmd.Parameters[53].Value = _paramOrderPrintedDate ?? (object)DBNull.Value;
            cmd.Parameters[54].Value = _paramOrderWeightPicked ?? (object)DBNull.Value;
            cmd.Parameters[55].Value = (object)_paramOrderPurchaseOrderNo ?? DBNull.Value;
            cmd.Parameters[56].Value = (object)_paramOrderConNoteNo ?? DBNull.Value;
            cmd.Parameters[57].Value = _paramOrderPOAUploaded ?? (object)DBNull.Value;
            cmd.Parameters[58].Value = _paramOrderASNUploaded ?? (object)DBNull.Value;
            cmd.Parameters[59].Value = _paramOrderEmailedDate ?? (object)DBNull.Value;
            cmd.Parameters[60].Value = _paramOrderUpdatedDate ?? (object)DBNull.Value;
            cmd.Parameters[61].Value = (object)_paramOrderCurrencyCode ?? DBNull.Value;
            cmd.Parameters[62].Value = _paramOrderExchangeRate ?? (object)DBNull.Value;
            cmd.Parameters[63].Value = _paramOrderExchangeRateDate ?? (object)DBNull.Value;
            cmd.Parameters[64].Value = (object)_paramOrderExchangeRateDealNumber ?? DBNull.Value;
            cmd.Parameters[65].Value = _paramOrderExchangeRateLocked ?? (object)DBNull.Value;
            cmd.Parameters[66].Value = _paramOrderPOReceiveConfirmed ?? (object)DBNull.Value;
            cmd.Parameters[67].Value = _paramOrderProcessed ?? (object)DBNull.Value;
            cmd.Parameters[68].Value = _paramOrderProcessedDate ?? (object)DBNull.Value;
            cmd.Parameters[69].Value = _paramOrderEmailed ?? (object)DBNull.Value;
            cmd.Parameters[70].Value = (object)_paramOrderASNNumber ?? DBNull.Value;
            cmd.Parameters[71].Value = _paramIncotermID ?? (object)DBNull.Value;
            cmd.Parameters[72].Value = _paramOrderEmailNotified ?? (object)DBNull.Value;
            cmd.Parameters[73].Value = _paramOrderEmailNotifiedDate ?? (object)DBNull.Value;
            cmd.Parameters[74].Value = _paramOrderApplyFreight ?? (object)DBNull.Value;
            cmd.Parameters[75].Value = (object)_paramOrderBuyerCode ?? DBNull.Value;
            cmd.Parameters[76].Value = (object)_paramOrderSupplierCode ?? DBNull.Value;
            cmd.Parameters[77].Value = (object)_paramOrderShipToDCCode ?? DBNull.Value;
            cmd.Parameters[78].Value = (object)_paramOrderVersionNo ?? DBNull.Value;
            cmd.Parameters[79].Value = _paramOrderDeliveryDate ?? (object)DBNull.Value;
            cmd.Parameters[80].Value = (object)_paramOrderLockMachine ?? DBNull.Value;
            cmd.Parameters[81].Value = (object)_paramOrderLockBy ?? DBNull.Value;
            cmd.Parameters[82].Value = _paramPaymentTermID ?? (object)DBNull.Value;
            cmd.Parameters[83].Value = (object)_paramOrderCreditDays ?? DBNull.Value;
            cmd.Parameters[84].Value = _paramOrderPickSlipPrinted ?? (object)DBNull.Value;
            cmd.Parameters[85].Value = _paramOrderPickSlipPrintedDate ?? (object)DBNull.Value;
            // The exclude-report and price-reset values are passed as they stand, with no DBNull
            // conversion, while the reset date two lines below may go through as NULL.
            cmd.Parameters[86].Value = _paramOrderExcludeReport;
            cmd.Parameters[87].Value = _paramOrderPriceReset;
            cmd.Parameters[88].Value = _paramOrderPriceResetDate ?? (object)DBNull.Value;
            cmd.Parameters[89].Value = (object)_paramExternalOrderID ?? DBNull.Value;
            // Passed directly; only the date beside it is null-converted.
            cmd.Parameters[90].Value = _paramOrderConfirmationSMS;
            cmd.Parameters[91].Value = _paramOrderConfirmationSMSDate ?? (object)DBNull.Value;
            cmd.Parameters[92].Value = _paramOrderExportedBC ?? (object)DBNull.Value;
            cmd.Parameters[93].Value = _paramOrderExportedBCDate ?? (object)DBNull.Value;
            // The manual discount and the order type are passed directly, like the other values
            // that have no ?? fallback.
            cmd.Parameters[94].Value = _paramOrderManualDiscount;
            cmd.Parameters[95].Value = _paramOrderTypeID;
            cmd.Parameters[96].Value = _paramLinkedOrderID ?? (object)DBNull.Value;
            cmd.Parameters[97].Value = (object)_paramPickUpLocation ?? DBNull.Value;
            // Last of the unconverted values; the four entries after it all fall back to DBNull.
            cmd.Parameters[98].Value = _paramFuelLevyApplied;
            // The Syrelix export flag, export date, lock flag and delay stamp record the order's
            // export to the online wholesale ordering service. They are the last four insert
            // parameters, so the insert command's parameter list must end with them in this order.
            cmd.Parameters[99].Value = _paramExportedSyrelix ?? (object)DBNull.Value;
            cmd.Parameters[100].Value = _paramExportedSyrelixDate ?? (object)DBNull.Value;
            cmd.Parameters[101].Value = _paramSyrelixOrderLocked ?? (object)DBNull.Value;
            cmd.Parameters[102].Value = _paramSyrelixOrderDelayTimeStamp ?? (object)DBNull.Value;
        }

        /// <summary>
        /// Carries the same values as SetParamsInsert in the same order, but shifted up by one
        /// because the order ID takes index 0. That gives 104 parameters (0 to 103). For example,
        /// _paramCompanyID is 9 on insert and 10 here, and the Syrelix delay stamp is 102 on
        /// insert and 103 here.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand cmd)
        {
            // Only update and delete write the order ID, and both put it at index 0, so both of
            // those commands must declare their ID parameter first. It is passed with no null
            // conversion.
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
            cmd.Parameters[10].Value = _paramCompanyID ?? (object)DBNull.Value;
            cmd.Parameters[11].Value = _paramOrderNote;
            cmd.Parameters[12].Value = _paramOrderDelivery;
            // Worked example of the shift: the account ID sits at 12 on insert and 13 here, and
            // the exchange rate at 62 on insert and 63 here. When adding a column, add it at the
            // same relative spot in both methods and in both commands. Otherwise every later index
            // moves by one in only one of them, and values land in neighbouring parameters.
            cmd.Parameters[13].Value = (object)_paramOrderAccountID ?? DBNull.Value;
            cmd.Parameters[14].Value = _paramOrderReady ?? (object)DBNull.Value;
            cmd.Parameters[15].Value = _paramOrderExported ?? (object)DBNull.Value;
            cmd.Parameters[16].Value = _paramOrderHookCount ?? (object)DBNull.Value;
            cmd.Parameters[17].Value = _paramOrderCartonCount ?? (object)DBNull.Value;
            cmd.Parameters[18].Value = _paramOrderSlip ?? (object)DBNull.Value;
            cmd.Parameters[19].Value = _paramOrderLockDateTime ?? (object)DBNull.Value;
            cmd.Parameters[20].Value = _paramOrderLocked ?? (object)DBNull.Value;
            cmd.Parameters[21].Value = _paramOrderUploaded ?? (object)DBNull.Value;
            cmd.Parameters[22].Value = _paramOrderUpdatePackedDate ?? (object)DBNull.Value;
            cmd.Parameters[23].Value = _paramOrderItemsOrdered ?? (object)DBNull.Value;
            cmd.Parameters[24].Value = _paramOrderItemsPicked ?? (object)DBNull.Value;
            cmd.Parameters[25].Value = _paramOrderTotal ?? (object)DBNull.Value;
            cmd.Parameters[26].Value = (object)_paramCreditInvoiceNum ?? DBNull.Value;
            cmd.Parameters[27].Value = (object)_paramCreditNote ?? DBNull.Value;
            cmd.Parameters[28].Value = _paramCreditReasonID ?? (object)DBNull.Value;
            cmd.Parameters[29].Value = _paramSalesRepID ?? (object)DBNull.Value;
            cmd.Parameters[30].Value = _paramFreightCompanyID ?? (object)DBNull.Value;
            cmd.Parameters[31].Value = _paramOrderDiscount ?? (object)DBNull.Value;
            cmd.Parameters[32].Value = _paramOrdersLocationID ?? (object)DBNull.Value;
            cmd.Parameters[33].Value = _paramOrderPrinted ?? (object)DBNull.Value;
            cmd.Parameters[34].Value = _paramOrderExportedDate ?? (object)DBNull.Value;
            cmd.Parameters[35].Value = (object)_paramOrderSource ?? DBNull.Value;
            cmd.Parameters[36].Value = _paramOrderTotalInc ?? (object)DBNull.Value;
            cmd.Parameters[37].Value = _paramOrderCreditID ?? (object)DBNull.Value;
            cmd.Parameters[38].Value = _paramOrderFreshCarton ?? (object)DBNull.Value;
            cmd.Parameters[39].Value = _paramOrderFrozenCarton ?? (object)DBNull.Value;
            cmd.Parameters[40].Value = _paramOrderPalletCount ?? (object)DBNull.Value;
            cmd.Parameters[41].Value = _paramOrderIsFromStore ?? (object)DBNull.Value;
            cmd.Parameters[42].Value = (object)_paramOrderCreatedSource ?? DBNull.Value;
            cmd.Parameters[43].Value = _paramOrderIsSync ?? (object)DBNull.Value;
            cmd.Parameters[44].Value = _paramOrderExportedProDoc ?? (object)DBNull.Value;
            cmd.Parameters[45].Value = _paramOrderExportedDateProDoc ?? (object)DBNull.Value;
            cmd.Parameters[46].Value = _paramOrderExportedSalesForce ?? (object)DBNull.Value;
            cmd.Parameters[47].Value = _paramOrderExportedDateSalesForce ?? (object)DBNull.Value;
            cmd.Parameters[48].Value = _paramOrderFirstPrintedDateTime ?? (object)DBNull.Value;
            cmd.Parameters[49].Value = (object)_paramSalesForceOrderSFID ?? DBNull.Value;
            cmd.Parameters[50].Value = _paramIsGroupInvoicing ?? (object)DBNull.Value;
            cmd.Parameters[51].Value = (object)_paramOrderMYOBInv ?? DBNull.Value;
            cmd.Parameters[52].Value = _paramOrderRemoteID ?? (object)DBNull.Value;
            cmd.Parameters[53].Value = _paramOrderCompanyDiscount ?? (object)DBNull.Value;
            cmd.Parameters[54].Value = _paramOrderPrintedDate ?? (object)DBNull.Value;
            cmd.Parameters[55].Value = _paramOrderWeightPicked ?? (object)DBNull.Value;
            cmd.Parameters[56].Value = (object)_paramOrderPurchaseOrderNo ?? DBNull.Value;
            cmd.Parameters[57].Value = (object)_paramOrderConNoteNo ?? DBNull.Value;
            cmd.Parameters[58].Value = _paramOrderPOAUploaded ?? (object)DBNull.Value;
            cmd.Parameters[59].Value = _paramOrderASNUploaded ?? (object)DBNull.Value;
            cmd.Parameters[60].Value = _paramOrderEmailedDate ?? (object)DBNull.Value;
            cmd.Parameters[61].Value = _paramOrderUpdatedDate ?? (object)DBNull.Value;
            cmd.Parameters[62].Value = (object)_paramOrderCurrencyCode ?? DBNull.Value;
            cmd.Parameters[63].Value = _paramOrderExchangeRate ?? (object)DBNull.Value;
            cmd.Parameters[64].Value = _paramOrderExchangeRateDate ?? (object)DBNull.Value;
            cmd.Parameters[65].Value = (object)_paramOrderExchangeRateDealNumber ?? DBNull.Value;
            cmd.Parameters[66].Value = _paramOrderExchangeRateLocked ?? (object)DBNull.Value;
            cmd.Parameters[67].Value = _paramOrderPOReceiveConfirmed ?? (object)DBNull.Value;
            cmd.Parameters[68].Value = _paramOrderProcessed ?? (object)DBNull.Value;
            cmd.Parameters[69].Value = _paramOrderProcessedDate ?? (object)DBNull.Value;
            cmd.Parameters[70].Value = _paramOrderEmailed ?? (object)DBNull.Value;
            cmd.Parameters[71].Value = (object)_paramOrderASNNumber ?? DBNull.Value;
            cmd.Parameters[72].Value = _paramIncotermID ?? (object)DBNull.Value;
            cmd.Parameters[73].Value = _paramOrderEmailNotified ?? (object)DBNull.Value;
            cmd.Parameters[74].Value = _paramOrderEmailNotifiedDate ?? (object)DBNull.Value;
            cmd.Parameters[75].Value = _paramOrderApplyFreight ?? (object)DBNull.Value;
            cmd.Parameters[76].Value = (object)_paramOrderBuyerCode ?? DBNull.Value;
            cmd.Parameters[77].Value = (object)_paramOrderSupplierCode ?? DBNull.Value;
            cmd.Parameters[78].Value = (object)_paramOrderShipToDCCode ?? DBNull.Value;
            cmd.Parameters[79].Value = (object)_paramOrderVersionNo ?? DBNull.Value;
            cmd.Parameters[80].Value = _paramOrderDeliveryDate ?? (object)DBNull.Value;
            cmd.Parameters[81].Value = (object)_paramOrderLockMachine ?? DBNull.Value;
            cmd.Parameters[82].Value = (object)_paramOrderLockBy ?? DBNull.Value;
            cmd.Parameters[83].Value = _paramPaymentTermID ?? (object)DBNull.Value;
            cmd.Parameters[84].Value = (object)_paramOrderCreditDays ?? DBNull.Value;
            cmd.Parameters[85].Value = _paramOrderPickSlipPrinted ?? (object)DBNull.Value;
            cmd.Parameters[86].Value = _paramOrderPickSlipPrintedDate ?? (object)DBNull.Value;
            // As on insert, exclude-report and price-reset go through unconverted, now at 87 and
            // 88 instead of 86 and 87.
            cmd.Parameters[87].Value = _paramOrderExcludeReport;
            cmd.Parameters[88].Value = _paramOrderPriceReset;
            cmd.Parameters[89].Value = _paramOrderPriceResetDate ?? (object)DBNull.Value;
            cmd.Parameters[90].Value = (object)_paramExternalOrderID ?? DBNull.Value;
            cmd.Parameters[91].Value = _paramOrderConfirmationSMS;
            cmd.Parameters[92].Value = _paramOrderConfirmationSMSDate ?? (object)DBNull.Value;
            cmd.Parameters[93].Value = _paramOrderExportedBC ?? (object)DBNull.Value;
            cmd.Parameters[94].Value = _paramOrderExportedBCDate ?? (object)DBNull.Value;
            cmd.Parameters[95].Value = _paramOrderManualDiscount;
            // Order type is at 96 here (95 on insert), passed unconverted like the manual discount
            // above it.
            cmd.Parameters[96].Value = _paramOrderTypeID;
            cmd.Parameters[97].Value = _paramLinkedOrderID ?? (object)DBNull.Value;
            cmd.Parameters[98].Value = (object)_paramPickUpLocation ?? DBNull.Value;
            // Fuel levy value is at 99 here against 98 on insert; it is the last value written
            // without a null check.
            cmd.Parameters[99].Value = _paramFuelLevyApplied;
            // Same four Syrelix export fields as on insert, one index higher. They must stay the
            // last four parameters of the update command.
            cmd.Parameters[100].Value = _paramExportedSyrelix ?? (object)DBNull.Value;
            cmd.Parameters[101].Value = _paramExportedSyrelixDate ?? (object)DBNull.Value;
            cmd.Parameters[102].Value = _paramSyrelixOrderLocked ?? (object)DBNull.Value;
            cmd.Parameters[103].Value = _paramSyrelixOrderDelayTimeStamp ?? (object)DBNull.Value;
        }

        /// <summary>
        /// Fills only index 0 with the order ID and ignores every other field, so the delete
        /// command gets nothing from this object but the ID.
        /// </summary>
        protected void SetParamsDelete(SqlCommand cmd)
        {
            // The ID is passed without a null check, as in SetParamsUpdate, so calling this before
            // the ID is set sends whatever the field holds at that moment.
            cmd.Parameters[0].Value = _paramOrderID;
        }
    }
}
