/*
 * Fills an existing SQL command's parameters, by position, from the order record's fields for an
 * insert, and raises property-change notifications for the partial class. SetParamsInsert only
 * assigns values: it creates no parameters and runs nothing, so the command passed in must already
 * hold its parameters in the same order used here. Optional values with nothing set are turned
 * into database NULL. RaisePropertyChanged is the route by which INotifyPropertyChanged
 * subscribers learn which property changed.
 */
using System;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    #region DbSmsOrders

    public partial class DbSmsOrders : System.ComponentModel.INotifyPropertyChanged
    {
        #region Protected methods

        /// <summary>
        /// Writes all 98 values (indices 0 to 97) into scCommand.Parameters by ordinal, not by
        /// name, so the collection must contain at least 98 parameters in exactly this column
        /// order. With fewer parameters the indexer throws partway through, leaving the earlier
        /// ones set. If two parameters are swapped in the command, values silently land in the
        /// wrong columns as long as their types convert. Calling it again on the same command
        /// overwrites every value, so one command can be reused for several inserts.
        /// </summary>
        protected void SetParamsInsert(SqlCommand scCommand)
        {
            // The first nine values are boxed and assigned directly, with no mapping to
            // DBNull.Value; whatever the field holds is sent as it is.
            scCommand.Parameters[0].Value = (object)m_intEmployeeID;
            scCommand.Parameters[1].Value = (object)m_dOrderedDate;
            scCommand.Parameters[2].Value = (object)m_strOrderInstructions;
            scCommand.Parameters[3].Value = (object)m_blnOrderPackaged;
            scCommand.Parameters[4].Value = (object)m_blnOrderPickup;
            scCommand.Parameters[5].Value = (object)m_dOrderCheckoutDate;
            scCommand.Parameters[6].Value = (object)m_blnOrderInactive;
            scCommand.Parameters[7].Value = (object)m_strOrderNo;
            scCommand.Parameters[8].Value = (object)m_blnOrderHalfPackaged;
            // Id fields go through this cast-and-compare form: when the value cast to int? is not
            // null it is boxed and sent, otherwise DBNull.Value is sent so the column gets SQL
            // NULL.
            scCommand.Parameters[9].Value = (int?)m_intCompanyID != null ? (object)m_intCompanyID : DBNull.Value;
            scCommand.Parameters[10].Value = (object)m_strOrderNote;
            scCommand.Parameters[11].Value = (object)m_blnOrderDelivery;
            // For string fields, a null reference falls through the ?? to DBNull.Value; ADO.NET
            // treats a parameter whose Value is null as not supplied, which is different from
            // sending SQL NULL. An empty string is not null and is sent as an empty string.
            scCommand.Parameters[12].Value = (object)m_strOrderAccountID ?? DBNull.Value;
            // For Nullable<T> fields, HasValue picks the branch; boxing a nullable that has a
            // value boxes the underlying bool, int, decimal or DateTime, not the Nullable wrapper.
            // For example, if m_decOrderTotal is 12.5m, parameter 24 receives a boxed decimal
            // 12.5; if it has no value, it receives DBNull.Value.
            scCommand.Parameters[13].Value = m_blnOrderReady.HasValue ? (object)m_blnOrderReady : DBNull.Value;
            scCommand.Parameters[14].Value = m_blnOrderExported.HasValue ? (object)m_blnOrderExported : DBNull.Value;
            scCommand.Parameters[15].Value = m_intOrderHookCount.HasValue ? (object)m_intOrderHookCount : DBNull.Value;
            scCommand.Parameters[16].Value = m_intOrderCartonCount.HasValue ? (object)m_intOrderCartonCount : DBNull.Value;
            scCommand.Parameters[17].Value = m_blnOrderSlip.HasValue ? (object)m_blnOrderSlip : DBNull.Value;
            // Date and time values are passed as boxed DateTime; any conversion to the column's
            // SQL type is up to the parameter's declared type.
            scCommand.Parameters[18].Value = m_dOrderLockDateTime.HasValue ? (object)m_dOrderLockDateTime : DBNull.Value;
            scCommand.Parameters[19].Value = m_blnOrderLocked.HasValue ? (object)m_blnOrderLocked : DBNull.Value;
            scCommand.Parameters[20].Value = m_blnOrderUploaded.HasValue ? (object)m_blnOrderUploaded : DBNull.Value;
            scCommand.Parameters[21].Value = m_dOrderUpdatePackedDate.HasValue ? (object)m_dOrderUpdatePackedDate : DBNull.Value;
            scCommand.Parameters[22].Value = m_decOrderItemsOrdered.HasValue ? (object)m_decOrderItemsOrdered : DBNull.Value;
            scCommand.Parameters[23].Value = m_decOrderItemsPicked.HasValue ? (object)m_decOrderItemsPicked : DBNull.Value;
            scCommand.Parameters[24].Value = m_decOrderTotal.HasValue ? (object)m_decOrderTotal : DBNull.Value;
            scCommand.Parameters[25].Value = (object)m_strCreditInvoiceNum ?? DBNull.Value;
            scCommand.Parameters[26].Value = (object)m_strCreditNote ?? DBNull.Value;
            scCommand.Parameters[27].Value = (int?)m_intCreditReasonID != null ? (object)m_intCreditReasonID : DBNull.Value;
            scCommand.Parameters[28].Value = (int?)m_intSalesRepID != null ? (object)m_intSalesRepID : DBNull.Value;
            scCommand.Parameters[29].Value = (int?)m_intFreightCompanyID != null ? (object)m_intFreightCompanyID : DBNull.Value;
            scCommand.Parameters[30].Value = m_decOrderDiscount.HasValue ? (object)m_decOrderDiscount : DBNull.Value;
            scCommand.Parameters[31].Value = (int?)m_intOrdersLocationID != null ? (object)m_intOrdersLocationID : DBNull.Value;
            scCommand.Parameters[32].Value = m_blnOrderPrinted.HasValue ? (object)m_blnOrderPrinted : DBNull.Value;
            scCommand.Parameters[33].Value = m_dOrderExportedDate.HasValue ? (object)m_dOrderExportedDate : DBNull.Value;
            scCommand.Parameters[34].Value = (object)m_strOrderSource ?? DBNull.Value;
            scCommand.Parameters[35].Value = m_decOrderTotalInc.HasValue ? (object)m_decOrderTotalInc : DBNull.Value;
            // The remote id is a nullable value, so it follows the same HasValue rule: no value
            // gives NULL, otherwise the boxed value is sent.
            scCommand.Parameters[36].Value = m_decOrderCreditID.HasValue ? (object)m_decOrderCreditID : DBNull.Value;
            scCommand.Parameters[37].Value = (int?)m_intOrderFreshCarton != null ? (object)m_intOrderFreshCarton : DBNull.Value;
            scCommand.Parameters[38].Value = (int?)m_intOrderFrozenCarton != null ? (object)m_intOrderFrozenCarton : DBNull.Value;
            scCommand.Parameters[39].Value = (int?)m_intOrderPalletCount != null ? (object)m_intOrderPalletCount : DBNull.Value;
            scCommand.Parameters[40].Value = m_blnOrderIsFromStore.HasValue ? (object)m_blnOrderIsFromStore : DBNull.Value;
            scCommand.Parameters[41].Value = (object)m_strOrderCreatedSource ?? DBNull.Value;
            scCommand.Parameters[42].Value = m_blnOrderIsSync.HasValue ? (object)m_blnOrderIsSync : DBNull.Value;
            scCommand.Parameters[43].Value = m_blnOrderExportedProDoc.HasValue ? (object)m_blnOrderExportedProDoc : DBNull.Value;
            scCommand.Parameters[44].Value = m_dOrderExportedDateProDoc.HasValue ? (object)m_dOrderExportedDateProDoc : DBNull.Value;
            scCommand.Parameters[45].Value = m_blnOrderExportedSalesForce.HasValue ? (object)m_blnOrderExportedSalesForce : DBNull.Value;
            scCommand.Parameters[46].Value = m_dOrderExportedDateSalesForce.HasValue ? (object)m_dOrderExportedDateSalesForce : DBNull.Value;
            scCommand.Parameters[47].Value = m_dOrderFirstPrintedDateTime.HasValue ? (object)m_dOrderFirstPrintedDateTime : DBNull.Value;
            scCommand.Parameters[48].Value = (object)m_strSalesForceOrderSFID ?? DBNull.Value;
            scCommand.Parameters[49].Value = m_blnIsGroupInvoicing.HasValue ? (object)m_blnIsGroupInvoicing : DBNull.Value;
            scCommand.Parameters[50].Value = (object)m_strOrderMYOBInv ?? DBNull.Value;
            scCommand.Parameters[51].Value = m_gOrderRemoteID.HasValue ? (object)m_gOrderRemoteID : DBNull.Value;
            scCommand.Parameters[52].Value = m_decOrderCompanyDiscount.HasValue ? (object)m_decOrderCompanyDiscount : DBNull.Value;
            scCommand.Parameters[53].Value = m_dOrderPrintedDate.HasValue ? (object)m_dOrderPrintedDate : DBNull.Value;
            scCommand.Parameters[54].Value = m_decOrderWeightPicked.HasValue ? (object)m_decOrderWeightPicked : DBNull.Value;
            scCommand.Parameters[55].Value = (object)m_strOrderPurchaseOrderNo ?? DBNull.Value;
            scCommand.Parameters[56].Value = (object)m_strOrderConNoteNo ?? DBNull.Value;
            scCommand.Parameters[57].Value = m_blnOrderPOAUploaded.HasValue ? (object)m_blnOrderPOAUploaded : DBNull.Value;
            scCommand.Parameters[58].Value = m_blnOrderASNUploaded.HasValue ? (object)m_blnOrderASNUploaded : DBNull.Value;
            scCommand.Parameters[59].Value = m_dOrderEmailedDate.HasValue ? (object)m_dOrderEmailedDate : DBNull.Value;
            scCommand.Parameters[60].Value = m_dOrderUpdatedDate.HasValue ? (object)m_dOrderUpdatedDate : DBNull.Value;
            scCommand.Parameters[61].Value = (object)m_strOrderCurrencyCode ?? DBNull.Value;
            scCommand.Parameters[62].Value = m_decOrderExchangeRate.HasValue ? (object)m_decOrderExchangeRate : DBNull.Value;
            scCommand.Parameters[63].Value = m_dOrderExchangeRateDate.HasValue ? (object)m_dOrderExchangeRateDate : DBNull.Value;
            scCommand.Parameters[64].Value = (object)m_strOrderExchangeRateDealNumber ?? DBNull.Value;
            scCommand.Parameters[65].Value = m_blnOrderExchangeRateLocked.HasValue ? (object)m_blnOrderExchangeRateLocked : DBNull.Value;
            scCommand.Parameters[66].Value = m_blnOrderPOReceiveConfirmed.HasValue ? (object)m_blnOrderPOReceiveConfirmed : DBNull.Value;
            scCommand.Parameters[67].Value = m_blnOrderProcessed.HasValue ? (object)m_blnOrderProcessed : DBNull.Value;
            scCommand.Parameters[68].Value = m_dOrderProcessedDate.HasValue ? (object)m_dOrderProcessedDate : DBNull.Value;
            scCommand.Parameters[69].Value = m_blnOrderEmailed.HasValue ? (object)m_blnOrderEmailed : DBNull.Value;
            scCommand.Parameters[70].Value = (object)m_strOrderASNNumber ?? DBNull.Value;
            // Payment terms, incoterm and the other id fields below use the same cast-to-int? null
            // test as the company id.
            scCommand.Parameters[71].Value = (int?)m_intIncotermID != null ? (object)m_intIncotermID : DBNull.Value;
            scCommand.Parameters[72].Value = m_blnOrderEmailNotified.HasValue ? (object)m_blnOrderEmailNotified : DBNull.Value;
            scCommand.Parameters[73].Value = m_dOrderEmailNotifiedDate.HasValue ? (object)m_dOrderEmailNotifiedDate : DBNull.Value;
            scCommand.Parameters[74].Value = m_blnOrderApplyFreight.HasValue ? (object)m_blnOrderApplyFreight : DBNull.Value;
            scCommand.Parameters[75].Value = (object)m_strOrderBuyerCode ?? DBNull.Value;
            scCommand.Parameters[76].Value = (object)m_strOrderSupplierCode ?? DBNull.Value;
            scCommand.Parameters[77].Value = (object)m_strOrderShipToDCCode ?? DBNull.Value;
            scCommand.Parameters[78].Value = (object)m_strOrderVersionNo ?? DBNull.Value;
            scCommand.Parameters[79].Value = m_dOrderDeliveryDate.HasValue ? (object)m_dOrderDeliveryDate : DBNull.Value;
            scCommand.Parameters[80].Value = (object)m_strOrderLockMachine ?? DBNull.Value;
            scCommand.Parameters[81].Value = (object)m_strOrderLockBy ?? DBNull.Value;
            scCommand.Parameters[82].Value = (int?)m_intPaymentTermID != null ? (object)m_intPaymentTermID : DBNull.Value;
            scCommand.Parameters[83].Value = (object)m_strOrderCreditDays ?? DBNull.Value;
            scCommand.Parameters[84].Value = m_blnOrderPickSlipPrinted.HasValue ? (object)m_blnOrderPickSlipPrinted : DBNull.Value;
            scCommand.Parameters[85].Value = m_dOrderPickSlipPrintedDate.HasValue ? (object)m_dOrderPickSlipPrintedDate : DBNull.Value;
            // These two flags are sent directly with no DBNull branch, unlike the nullable flags
            // around them, so they always carry whatever value the field holds.
            scCommand.Parameters[86].Value = (object)m_blnOrderExcludeReport;
            scCommand.Parameters[87].Value = (object)m_blnOrderPriceReset;
            scCommand.Parameters[88].Value = m_dOrderPriceResetDate.HasValue ? (object)m_dOrderPriceResetDate : DBNull.Value;
            scCommand.Parameters[89].Value = (object)m_strExternalOrderID ?? DBNull.Value;
            // The confirmation flag is sent as it is, while the date that goes with it is nullable
            // and may be NULL.
            scCommand.Parameters[90].Value = (object)m_blnOrderConfirmationSMS;
            scCommand.Parameters[91].Value = m_dOrderConfirmationSMSDate.HasValue ? (object)m_dOrderConfirmationSMSDate : DBNull.Value;
            scCommand.Parameters[92].Value = m_blnOrderExportedBC.HasValue ? (object)m_blnOrderExportedBC : DBNull.Value;
            scCommand.Parameters[93].Value = m_dOrderExportedBCDate.HasValue ? (object)m_dOrderExportedBCDate : DBNull.Value;
            // Manual discount and order type id are sent directly, like the first block of values,
            // with no NULL mapping.
            scCommand.Parameters[94].Value = (object)m_decOrderManualDiscount;
            scCommand.Parameters[95].Value = (object)m_intOrderTypeID;
            // The linked order id is a long nullable; no value gives NULL, otherwise the boxed
            // long is sent.
            scCommand.Parameters[96].Value = m_lngLinkedOrderID.HasValue ? (object)m_lngLinkedOrderID : DBNull.Value;
            // This is the last index used, 97. A parameter added to the command after it would be
            // left unassigned by this method.
            scCommand.Parameters[97].Value = (object)m_strPickUpLocation ?? DBNull.Value;
        }

        /// <summary>
        /// Raises the PropertyChanged notification with the given name as
        /// PropertyChangedEventArgs.PropertyName. The name is passed through unchecked, so a
        /// misspelt name notifies listeners about a property that does not exist.
        /// </summary>
        protected void RaisePropertyChanged(string strPropertyName)
        {
            // Copies the event's delegate into a local first, so a handler removed by another
            // thread between the null test and the call cannot turn the call into a null
            // dereference.
            var eHandler = PropertyChangedEvent;

            // With no subscribers the local is null and ?. skips the call, so raising a
            // notification with no listeners is harmless. Handlers run synchronously on the
            // calling thread, in subscription order, before this method returns.
            eHandler?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(strPropertyName));
        }

        #endregion
    }

    #endregion
}
