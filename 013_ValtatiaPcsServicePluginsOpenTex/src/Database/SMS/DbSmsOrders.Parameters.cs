/*
 * Copies an order's staged field values onto the parameters of a SqlCommand so one order row can
 * be inserted, updated or deleted, and raises property-change notifications for subscribers. All
 * three parameter methods read the same set of _param fields held by this partial class and write
 * them by position, never by name. The caller must therefore build the command with its parameters
 * added in exactly the order these methods assume, call one of them, and then execute the command
 * itself. Insert and update write the same fields in the same order, with update putting OrderID
 * first, and delete writes OrderID alone. Most fields are mapped from null to DBNull.Value so the
 * provider receives SQL NULL rather than a missing value.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        /// <summary>
        /// Raises PropertyChanged with this object as sender and the given name passed through
        /// unchanged. The name must match the property's name exactly for listeners to refresh the
        /// right value.
        /// </summary>
        protected void RaisePropertyChanged(string propertyName)
        {
            // The null-conditional call reads the event delegate once, so the method does nothing
            // instead of throwing when nothing has subscribed. A handler removed on another thread
            // between the check and the call also cannot cause a null reference here.
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// Fills parameters 0 through 101 of an insert command, 102 values in all, from the current
        /// field values. The command must already hold at least that many parameters in this order,
        /// or the indexer throws before the later slots are written. OrderID is not among them, so
        /// this method supplies no key for the new row. The command is only prepared here, not
        /// executed.
        /// </summary>
        protected void SetParamsInsert(SqlCommand cmd)
        {
            // The first nine parameters, indices 0 to 8, are assigned directly with no DBNull
            // mapping, so whatever these fields hold reaches the command unchanged. The same holds
            // later for indices 10, 11, 86, 87, 90, 94, 95 and 98.
            cmd.Parameters[0].Value = _paramEmployeeID;
            cmd.Parameters[1].Value = _paramOrderedDate;
            cmd.Parameters[2].Value = _paramOrderInstructions;
            cmd.Parameters[3].Value = _paramOrderPackaged;
            cmd.Parameters[4].Value = _paramOrderPickup;
            cmd.Parameters[5].Value = _paramOrderCheckoutDate;
            cmd.Parameters[6].Value = _paramOrderInactive;
            cmd.Parameters[7].Value = _paramOrderNo;
            cmd.Parameters[8].Value = _paramOrderHalfPackaged;
            // Casting to object first lets the ?? operator work on any field type, because a
            // nullable value with no value boxes to null and so becomes DBNull.Value. For example,
            // a null _paramCompanyID yields DBNull.Value, while a CompanyID of 42 is boxed and
            // sent as 42.
            cmd.Parameters[9].Value = (object)_paramCompanyID ?? DBNull.Value;
            // OrderNote and OrderDelivery break the nullable pattern between CompanyID and
            // OrderAccountID. When editing nearby lines, keep these two direct assignments at
            // indices 10 and 11, since each slot is tied to one fixed position in the command.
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
            // Because binding is positional, adding a field between existing lines shifts every
            // later index. That shift has to be matched both here and in the command's parameter
            // list, or values land in the wrong columns without any error being raised.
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
            // OrderExcludeReport and OrderPriceReset at 86 and 87 are set directly, while
            // OrderPriceResetDate next to them goes through the DBNull mapping. The flag and its
            // date therefore follow different null rules.
            cmd.Parameters[86].Value = _paramOrderExcludeReport;
            cmd.Parameters[87].Value = _paramOrderPriceReset;
            cmd.Parameters[88].Value = (object)_paramOrderPriceResetDate ?? DBNull.Value;
            cmd.Parameters[89].Value = (object)_paramExternalOrderID ?? DBNull.Value;
            // OrderConfirmationSMS at 90 is direct, but its date at 91 may become DBNull.Value.
            // The same split applies to OrderManualDiscount and OrderTypeID at 94 and 95, versus
            // the mapped LinkedOrderID and PickUpLocation after them.
            cmd.Parameters[90].Value = _paramOrderConfirmationSMS;
            cmd.Parameters[91].Value = (object)_paramOrderConfirmationSMSDate ?? DBNull.Value;
            cmd.Parameters[92].Value = (object)_paramOrderExportedBC ?? DBNull.Value;
            cmd.Parameters[93].Value = (object)_paramOrderExportedBCDate ?? DBNull.Value;
            cmd.Parameters[94].Value = _paramOrderManualDiscount;
            cmd.Parameters[95].Value = _paramOrderTypeID;
            cmd.Parameters[96].Value = (object)_paramLinkedOrderID ?? DBNull.Value;
            cmd.Parameters[97].Value = (object)_paramPickUpLocation ?? DBNull.Value;
            // FuelLevyApplied at 98 is the last direct assignment in the insert. The three Syrelix
            // fields that close the list, 99 to 101, all map null to DBNull.Value.
            cmd.Parameters[98].Value = _paramFuelLevyApplied;
            cmd.Parameters[99].Value = (object)_paramExportedSyrelix ?? DBNull.Value;
            cmd.Parameters[100].Value = (object)_paramExportedSyrelixDate ?? DBNull.Value;
            // Index 101 is the highest written, so an insert command built with exactly 102
            // parameters is fully covered. Any extra parameters keep whatever values they already
            // had.
            cmd.Parameters[101].Value = (object)_paramSyrelixOrderLocked ?? DBNull.Value;
        }

        /// <summary>
        /// Same field order as SetParamsInsert, but OrderID is placed first, so every other field
        /// sits one index higher. For example, OrderTypeID is at 95 on insert and 96 here, and
        /// SyrelixOrderLocked moves from 101 to 102. The command must hold at least 103
        /// parameters. A field added to one method needs the matching line in the other, at the
        /// shifted index.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand cmd)
        {
            // OrderID goes first and is written directly, the same way SetParamsDelete writes it,
            // so in both update and delete commands parameter 0 carries OrderID. SetParamsInsert
            // never writes this field.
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
            // From here on, the DBNull mapping matches SetParamsInsert field for field at the
            // shifted index. For example, a null CompanyID becomes DBNull.Value at index 10 here
            // rather than 9.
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
            // As in the insert, OrderExcludeReport and OrderPriceReset skip the DBNull mapping;
            // here they sit at 87 and 88.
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
            // Index 102 is the last slot written, so values left in any later parameters are not
            // touched.
            cmd.Parameters[102].Value = (object)_paramSyrelixOrderLocked ?? DBNull.Value;
        }

        /// <summary>
        /// Writes only OrderID into parameter 0 and leaves every other field unused, so a delete
        /// command needs just one parameter in the first position. Like the other two methods, it
        /// only prepares the command and does not run it.
        /// </summary>
        protected void SetParamsDelete(SqlCommand cmd)
        {
            // The value is assigned directly with no DBNull mapping, matching how the update
            // method writes OrderID.
            cmd.Parameters[0].Value = _paramOrderID;
        }
    }
}
