/*
 * Copies an order's private fields into the parameters of an insert command and raises
 * property-change notifications for the class's INotifyPropertyChanged contract. SetParamsInsert
 * writes by position, from index 0 through 102, so the command it receives must already have at
 * least 103 parameters in exactly the order the fields are listed here. Nullable value fields and
 * reference-typed fields that are null are converted to DBNull.Value, so they go to the database
 * as SQL NULL. The method only sets values; preparing and executing the command is left to the
 * caller.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// Sends a change notification for the given property name to whoever is subscribed. When
        /// there are no subscribers it does nothing, so callers can use it without checking first.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            // The delegate is read into a local once, so the null test and the call use the same
            // value. If another thread removes the last handler between the two steps, the call
            // still cannot hit a null delegate.
            var handler = PropertyChangedEvent;
            // A null delegate means nobody has subscribed. In that case no
            // PropertyChangedEventArgs is even created.
            if (handler != null)
                handler(this, new PropertyChangedEventArgs(strPropertyName));
        }

        /// <summary>
        /// Fills parameters by index, not by name, so renaming parameters in the command does not
        /// matter but reordering them does. Moving one field to a different index silently sends
        /// its value to another column. The collection's indexer throws if the command has fewer
        /// parameters than an index used below.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            // The first nine values are assigned as-is, with no conversion to DBNull.Value. Other
            // later fields are handled the same way, for example at indices 86, 87, 90, 94, 95 and
            // 98. Whatever these fields hold is boxed directly into the parameter.
            scCommand.Parameters[0].Value = m_intEmployeeID;
            scCommand.Parameters[1].Value = m_dOrderedDate;
            scCommand.Parameters[2].Value = m_strOrderInstructions;
            scCommand.Parameters[3].Value = m_blnOrderPackaged;
            scCommand.Parameters[4].Value = m_blnOrderPickup;
            scCommand.Parameters[5].Value = m_dOrderCheckoutDate;
            scCommand.Parameters[6].Value = m_blnOrderInactive;
            scCommand.Parameters[7].Value = m_strOrderNo;
            scCommand.Parameters[8].Value = m_blnOrderHalfPackaged;
            // This is the pattern for nullable value fields. When the field has a value, the
            // unwrapped value is boxed and passed, so 5 becomes a boxed int 5. When it is empty,
            // DBNull.Value is passed instead. The cast to object gives both branches of the
            // conditional the same type, which it needs to compile.
            scCommand.Parameters[9].Value = m_intCompanyID.HasValue ? (object)m_intCompanyID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[10].Value = m_strOrderNote;
            scCommand.Parameters[11].Value = m_blnOrderDelivery;
            // This is the pattern for reference fields. A non-null string passes through
            // unchanged, and null becomes DBNull.Value. An empty string is not null, so it is
            // stored as an empty string rather than as NULL.
            scCommand.Parameters[12].Value = (object)m_strOrderAccountID ?? DBNull.Value;
            scCommand.Parameters[13].Value = m_blnOrderReady.HasValue ? (object)m_blnOrderReady.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[14].Value = m_blnOrderExported.HasValue ? (object)m_blnOrderExported.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[15].Value = m_intOrderHookCount.HasValue ? (object)m_intOrderHookCount.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[16].Value = m_intOrderCartonCount.HasValue ? (object)m_intOrderCartonCount.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[17].Value = m_blnOrderSlip.HasValue ? (object)m_blnOrderSlip.GetValueOrDefault() : DBNull.Value;
            // Nullable date fields use the same HasValue test. An unset date becomes NULL, never
            // DateTime.MinValue or any other default.
            scCommand.Parameters[18].Value = m_dOrderLockDateTime.HasValue ? (object)m_dOrderLockDateTime.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[19].Value = m_blnOrderLocked.HasValue ? (object)m_blnOrderLocked.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[20].Value = m_blnOrderUploaded.HasValue ? (object)m_blnOrderUploaded.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[21].Value = m_dOrderUpdatePackedDate.HasValue ? (object)m_dOrderUpdatePackedDate.GetValueOrDefault() : DBNull.Value;
            // GetValueOrDefault() is only reached when HasValue is true, so the default it would
            // return for an empty field is never used. A set value of 0, such as a zero quantity,
            // is still sent as 0 and is not turned into NULL.
            scCommand.Parameters[22].Value = m_decOrderItemsOrdered.HasValue ? (object)m_decOrderItemsOrdered.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[23].Value = m_decOrderItemsPicked.HasValue ? (object)m_decOrderItemsPicked.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[24].Value = m_decOrderTotal.HasValue ? (object)m_decOrderTotal.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[25].Value = (object)m_strCreditInvoiceNum ?? DBNull.Value;
            scCommand.Parameters[26].Value = (object)m_strCreditNote ?? DBNull.Value;
            scCommand.Parameters[27].Value = m_intCreditReasonID.HasValue ? (object)m_intCreditReasonID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[28].Value = m_intSalesRepID.HasValue ? (object)m_intSalesRepID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[29].Value = m_intFreightCompanyID.HasValue ? (object)m_intFreightCompanyID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[30].Value = m_decOrderDiscount.HasValue ? (object)m_decOrderDiscount.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[31].Value = m_intOrdersLocationID.HasValue ? (object)m_intOrdersLocationID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[32].Value = m_blnOrderPrinted.HasValue ? (object)m_blnOrderPrinted.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[33].Value = m_dOrderExportedDate.HasValue ? (object)m_dOrderExportedDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[34].Value = (object)m_strOrderSource ?? DBNull.Value;
            scCommand.Parameters[35].Value = m_decOrderTotalInc.HasValue ? (object)m_decOrderTotalInc.GetValueOrDefault() : DBNull.Value;
            // Despite its prefix, m_decOrderCreditID goes through the same nullable test as the
            // other value fields. Whatever numeric type it holds is boxed as-is.
            scCommand.Parameters[36].Value = m_decOrderCreditID.HasValue ? (object)m_decOrderCreditID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[37].Value = m_intOrderFreshCarton.HasValue ? (object)m_intOrderFreshCarton.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[38].Value = m_intOrderFrozenCarton.HasValue ? (object)m_intOrderFrozenCarton.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[39].Value = m_intOrderPalletCount.HasValue ? (object)m_intOrderPalletCount.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[40].Value = m_blnOrderIsFromStore.HasValue ? (object)m_blnOrderIsFromStore.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[41].Value = (object)m_strOrderCreatedSource ?? DBNull.Value;
            scCommand.Parameters[42].Value = m_blnOrderIsSync.HasValue ? (object)m_blnOrderIsSync.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[43].Value = m_blnOrderExportedProDoc.HasValue ? (object)m_blnOrderExportedProDoc.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[44].Value = m_dOrderExportedDateProDoc.HasValue ? (object)m_dOrderExportedDateProDoc.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[45].Value = m_blnOrderExportedSalesForce.HasValue ? (object)m_blnOrderExportedSalesForce.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[46].Value = m_dOrderExportedDateSalesForce.HasValue ? (object)m_dOrderExportedDateSalesForce.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[47].Value = m_dOrderFirstPrintedDateTime.HasValue ? (object)m_dOrderFirstPrintedDateTime.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[48].Value = (object)m_strSalesForceOrderSFID ?? DBNull.Value;
            scCommand.Parameters[49].Value = m_blnIsGroupInvoicing.HasValue ? (object)m_blnIsGroupInvoicing.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[50].Value = (object)m_strOrderMYOBInv ?? DBNull.Value;
            // The nullable Guid field follows the same rule. An empty field is sent as NULL, while
            // a set Guid, including Guid.Empty, is sent as a value.
            scCommand.Parameters[51].Value = m_gOrderRemoteID.HasValue ? (object)m_gOrderRemoteID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[52].Value = m_decOrderCompanyDiscount.HasValue ? (object)m_decOrderCompanyDiscount.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[53].Value = m_dOrderPrintedDate.HasValue ? (object)m_dOrderPrintedDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[54].Value = m_decOrderWeightPicked.HasValue ? (object)m_decOrderWeightPicked.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[55].Value = (object)m_strOrderPurchaseOrderNo ?? DBNull.Value;
            scCommand.Parameters[56].Value = (object)m_strOrderConNoteNo ?? DBNull.Value;
            scCommand.Parameters[57].Value = m_blnOrderPOAUploaded.HasValue ? (object)m_blnOrderPOAUploaded.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[58].Value = m_blnOrderASNUploaded.HasValue ? (object)m_blnOrderASNUploaded.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[59].Value = m_dOrderEmailedDate.HasValue ? (object)m_dOrderEmailedDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[60].Value = m_dOrderUpdatedDate.HasValue ? (object)m_dOrderUpdatedDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[61].Value = (object)m_strOrderCurrencyCode ?? DBNull.Value;
            scCommand.Parameters[62].Value = m_decOrderExchangeRate.HasValue ? (object)m_decOrderExchangeRate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[63].Value = m_dOrderExchangeRateDate.HasValue ? (object)m_dOrderExchangeRateDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[64].Value = (object)m_strOrderExchangeRateDealNumber ?? DBNull.Value;
            scCommand.Parameters[65].Value = m_blnOrderExchangeRateLocked.HasValue ? (object)m_blnOrderExchangeRateLocked.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[66].Value = m_blnOrderPOReceiveConfirmed.HasValue ? (object)m_blnOrderPOReceiveConfirmed.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[67].Value = m_blnOrderProcessed.HasValue ? (object)m_blnOrderProcessed.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[68].Value = m_dOrderProcessedDate.HasValue ? (object)m_dOrderProcessedDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[69].Value = m_blnOrderEmailed.HasValue ? (object)m_blnOrderEmailed.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[70].Value = (object)m_strOrderASNNumber ?? DBNull.Value;
            scCommand.Parameters[71].Value = m_intIncotermID.HasValue ? (object)m_intIncotermID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[72].Value = m_blnOrderEmailNotified.HasValue ? (object)m_blnOrderEmailNotified.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[73].Value = m_dOrderEmailNotifiedDate.HasValue ? (object)m_dOrderEmailNotifiedDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[74].Value = m_blnOrderApplyFreight.HasValue ? (object)m_blnOrderApplyFreight.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[75].Value = (object)m_strOrderBuyerCode ?? DBNull.Value;
            scCommand.Parameters[76].Value = (object)m_strOrderSupplierCode ?? DBNull.Value;
            scCommand.Parameters[77].Value = (object)m_strOrderShipToDCCode ?? DBNull.Value;
            scCommand.Parameters[78].Value = (object)m_strOrderVersionNo ?? DBNull.Value;
            scCommand.Parameters[79].Value = m_dOrderDeliveryDate.HasValue ? (object)m_dOrderDeliveryDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[80].Value = (object)m_strOrderLockMachine ?? DBNull.Value;
            scCommand.Parameters[81].Value = (object)m_strOrderLockBy ?? DBNull.Value;
            scCommand.Parameters[82].Value = m_intPaymentTermID.HasValue ? (object)m_intPaymentTermID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[83].Value = (object)m_strOrderCreditDays ?? DBNull.Value;
            scCommand.Parameters[84].Value = m_blnOrderPickSlipPrinted.HasValue ? (object)m_blnOrderPickSlipPrinted.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[85].Value = m_dOrderPickSlipPrintedDate.HasValue ? (object)m_dOrderPickSlipPrintedDate.GetValueOrDefault() : DBNull.Value;
            // This field and m_blnOrderPriceReset on the next line are assigned directly, unlike
            // the neighbouring flags that are checked for HasValue. Their values go through
            // without any NULL mapping.
            scCommand.Parameters[86].Value = m_blnOrderExcludeReport;
            scCommand.Parameters[87].Value = m_blnOrderPriceReset;
            scCommand.Parameters[88].Value = m_dOrderPriceResetDate.HasValue ? (object)m_dOrderPriceResetDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[89].Value = (object)m_strExternalOrderID ?? DBNull.Value;
            scCommand.Parameters[90].Value = m_blnOrderConfirmationSMS;
            scCommand.Parameters[91].Value = m_dOrderConfirmationSMSDate.HasValue ? (object)m_dOrderConfirmationSMSDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[92].Value = m_blnOrderExportedBC.HasValue ? (object)m_blnOrderExportedBC.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[93].Value = m_dOrderExportedBCDate.HasValue ? (object)m_dOrderExportedBCDate.GetValueOrDefault() : DBNull.Value;
            // Like the direct assignments at index 0, this field and m_intOrderTypeID are passed
            // without any null check.
            scCommand.Parameters[94].Value = m_decOrderManualDiscount;
            scCommand.Parameters[95].Value = m_intOrderTypeID;
            // Nullable long values are converted the same way as the int and decimal ones, with no
            // range change. Any value the field holds is passed as a boxed long.
            scCommand.Parameters[96].Value = m_lngLinkedOrderID.HasValue ? (object)m_lngLinkedOrderID.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[97].Value = (object)m_strPickUpLocation ?? DBNull.Value;
            scCommand.Parameters[98].Value = m_blnFuelLevyApplied;
            scCommand.Parameters[99].Value = m_blnExportedSyrelix.HasValue ? (object)m_blnExportedSyrelix.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[100].Value = m_dExportedSyrelixDate.HasValue ? (object)m_dExportedSyrelixDate.GetValueOrDefault() : DBNull.Value;
            scCommand.Parameters[101].Value = m_blnSyrelixOrderLocked.HasValue ? (object)m_blnSyrelixOrderLocked.GetValueOrDefault() : DBNull.Value;
            // This is the last index set here, so the command needs a parameter at position 102. A
            // new column must be added both to the command's parameter list and at the same
            // position in this method, or later values will shift onto the wrong parameters.
            scCommand.Parameters[102].Value = m_dSyrelixOrderDelayTimeStamp.HasValue ? (object)m_dSyrelixOrderDelayTimeStamp.GetValueOrDefault() : DBNull.Value;
        }
    }
}
