/*
 * Copies the order record's private fields into the parameters of an already built SqlCommand,
 * matching them by position, so one command can update the row and another can delete it. Neither
 * method creates or names parameters. Both index the command's Parameters collection directly, so
 * the caller must build the command with its parameters in exactly this order before calling. The
 * update fills indices 0 to 98, and the delete fills only index 0, which holds the order ID.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        /// <summary>
        /// Writes 99 values, indices 0 through 98, into an existing parameter list. It does not
        /// open a connection or execute the command. Binding is by index, so a command with fewer
        /// than 99 parameters makes the indexer throw partway through, after the earlier slots are
        /// already set. A command whose parameters are in another order sends each value silently
        /// to the wrong column.
        /// </summary>
        protected void SetParamsUpdate(SqlCommand scCommand)
        {
            // Index 0 holds the order ID, the same slot the delete method fills, so the update and
            // delete command layouts must agree on it.
            scCommand.Parameters[0].Value = this.m_intOrderID;
            // Indices 0 to 9 are assigned straight from their fields with no DBNull substitution,
            // so whatever each field holds goes into Value unchanged.
            scCommand.Parameters[1].Value = this.m_intEmployeeID;
            // The ordered date at index 2 and the checkout date at index 6 are assigned directly.
            // From index 19 on, the date fields pass through the null-to-DBNull check instead.
            scCommand.Parameters[2].Value = this.m_dOrderedDate;
            scCommand.Parameters[3].Value = this.m_strOrderInstructions;
            scCommand.Parameters[4].Value = this.m_blnOrderPackaged;
            scCommand.Parameters[5].Value = this.m_blnOrderPickup;
            scCommand.Parameters[6].Value = this.m_dOrderCheckoutDate;
            scCommand.Parameters[7].Value = this.m_blnOrderInactive;
            scCommand.Parameters[8].Value = this.m_strOrderNo;
            scCommand.Parameters[9].Value = this.m_blnOrderHalfPackaged;
            // Casting to object and coalescing turns an empty field into DBNull.Value, because
            // SqlClient treats a parameter whose Value is null as not supplied rather than as SQL
            // NULL. For example, if the company ID holds no value, the boxed result is null and
            // the column is written as NULL; if it holds 7, then 7 is sent.
            scCommand.Parameters[10].Value = (object)this.m_intCompanyID ?? DBNull.Value;
            scCommand.Parameters[11].Value = this.m_strOrderNote;
            scCommand.Parameters[12].Value = this.m_blnOrderDelivery;
            // The same null-to-DBNull pattern runs from here to index 98, except for the few
            // directly assigned slots further down (87, 88, 91, 95 and 96).
            scCommand.Parameters[13].Value = (object)this.m_strOrderAccountID ?? DBNull.Value;
            scCommand.Parameters[14].Value = (object)this.m_blnOrderReady ?? DBNull.Value;
            scCommand.Parameters[15].Value = (object)this.m_blnOrderExported ?? DBNull.Value;
            scCommand.Parameters[16].Value = (object)this.m_intOrderHookCount ?? DBNull.Value;
            scCommand.Parameters[17].Value = (object)this.m_intOrderCartonCount ?? DBNull.Value;
            scCommand.Parameters[18].Value = (object)this.m_blnOrderSlip ?? DBNull.Value;
            scCommand.Parameters[19].Value = (object)this.m_dOrderLockDateTime ?? DBNull.Value;
            scCommand.Parameters[20].Value = (object)this.m_blnOrderLocked ?? DBNull.Value;
            scCommand.Parameters[21].Value = (object)this.m_blnOrderUploaded ?? DBNull.Value;
            scCommand.Parameters[22].Value = (object)this.m_dOrderUpdatePackedDate ?? DBNull.Value;
            scCommand.Parameters[23].Value = (object)this.m_decOrderItemsOrdered ?? DBNull.Value;
            scCommand.Parameters[24].Value = (object)this.m_decOrderItemsPicked ?? DBNull.Value;
            scCommand.Parameters[25].Value = (object)this.m_decOrderTotal ?? DBNull.Value;
            scCommand.Parameters[26].Value = (object)this.m_strCreditInvoiceNum ?? DBNull.Value;
            scCommand.Parameters[27].Value = (object)this.m_strCreditNote ?? DBNull.Value;
            scCommand.Parameters[28].Value = (object)this.m_intCreditReasonID ?? DBNull.Value;
            scCommand.Parameters[29].Value = (object)this.m_intSalesRepID ?? DBNull.Value;
            scCommand.Parameters[30].Value = (object)this.m_intFreightCompanyID ?? DBNull.Value;
            scCommand.Parameters[31].Value = (object)this.m_decOrderDiscount ?? DBNull.Value;
            scCommand.Parameters[32].Value = (object)this.m_intOrdersLocationID ?? DBNull.Value;
            scCommand.Parameters[33].Value = (object)this.m_blnOrderPrinted ?? DBNull.Value;
            scCommand.Parameters[34].Value = (object)this.m_dOrderExportedDate ?? DBNull.Value;
            scCommand.Parameters[35].Value = (object)this.m_strOrderSource ?? DBNull.Value;
            scCommand.Parameters[36].Value = (object)this.m_decOrderTotalInc ?? DBNull.Value;
            scCommand.Parameters[37].Value = (object)this.m_decOrderCreditID ?? DBNull.Value;
            scCommand.Parameters[38].Value = (object)this.m_intOrderFreshCarton ?? DBNull.Value;
            scCommand.Parameters[39].Value = (object)this.m_intOrderFrozenCarton ?? DBNull.Value;
            scCommand.Parameters[40].Value = (object)this.m_intOrderPalletCount ?? DBNull.Value;
            scCommand.Parameters[41].Value = (object)this.m_blnOrderIsFromStore ?? DBNull.Value;
            scCommand.Parameters[42].Value = (object)this.m_strOrderCreatedSource ?? DBNull.Value;
            scCommand.Parameters[43].Value = (object)this.m_blnOrderIsSync ?? DBNull.Value;
            scCommand.Parameters[44].Value = (object)this.m_blnOrderExportedProDoc ?? DBNull.Value;
            scCommand.Parameters[45].Value = (object)this.m_dOrderExportedDateProDoc ?? DBNull.Value;
            scCommand.Parameters[46].Value = (object)this.m_blnOrderExportedSalesForce ?? DBNull.Value;
            scCommand.Parameters[47].Value = (object)this.m_dOrderExportedDateSalesForce ?? DBNull.Value;
            scCommand.Parameters[48].Value = (object)this.m_dOrderFirstPrintedDateTime ?? DBNull.Value;
            scCommand.Parameters[49].Value = (object)this.m_strSalesForceOrderSFID ?? DBNull.Value;
            scCommand.Parameters[50].Value = (object)this.m_blnIsGroupInvoicing ?? DBNull.Value;
            scCommand.Parameters[51].Value = (object)this.m_strOrderMYOBInv ?? DBNull.Value;
            scCommand.Parameters[52].Value = (object)this.m_gOrderRemoteID ?? DBNull.Value;
            scCommand.Parameters[53].Value = (object)this.m_decOrderCompanyDiscount ?? DBNull.Value;
            scCommand.Parameters[54].Value = (object)this.m_dOrderPrintedDate ?? DBNull.Value;
            scCommand.Parameters[55].Value = (object)this.m_decOrderWeightPicked ?? DBNull.Value;
            scCommand.Parameters[56].Value = (object)this.m_strOrderPurchaseOrderNo ?? DBNull.Value;
            scCommand.Parameters[57].Value = (object)this.m_strOrderConNoteNo ?? DBNull.Value;
            scCommand.Parameters[58].Value = (object)this.m_blnOrderPOAUploaded ?? DBNull.Value;
            scCommand.Parameters[59].Value = (object)this.m_blnOrderASNUploaded ?? DBNull.Value;
            scCommand.Parameters[60].Value = (object)this.m_dOrderEmailedDate ?? DBNull.Value;
            scCommand.Parameters[61].Value = (object)this.m_dOrderUpdatedDate ?? DBNull.Value;
            scCommand.Parameters[62].Value = (object)this.m_strOrderCurrencyCode ?? DBNull.Value;
            scCommand.Parameters[63].Value = (object)this.m_decOrderExchangeRate ?? DBNull.Value;
            scCommand.Parameters[64].Value = (object)this.m_dOrderExchangeRateDate ?? DBNull.Value;
            scCommand.Parameters[65].Value = (object)this.m_strOrderExchangeRateDealNumber ?? DBNull.Value;
            scCommand.Parameters[66].Value = (object)this.m_blnOrderExchangeRateLocked ?? DBNull.Value;
            scCommand.Parameters[67].Value = (object)this.m_blnOrderPOReceiveConfirmed ?? DBNull.Value;
            scCommand.Parameters[68].Value = (object)this.m_blnOrderProcessed ?? DBNull.Value;
            scCommand.Parameters[69].Value = (object)this.m_dOrderProcessedDate ?? DBNull.Value;
            scCommand.Parameters[70].Value = (object)this.m_blnOrderEmailed ?? DBNull.Value;
            scCommand.Parameters[71].Value = (object)this.m_strOrderASNNumber ?? DBNull.Value;
            scCommand.Parameters[72].Value = (object)this.m_intIncotermID ?? DBNull.Value;
            scCommand.Parameters[73].Value = (object)this.m_blnOrderEmailNotified ?? DBNull.Value;
            scCommand.Parameters[74].Value = (object)this.m_dOrderEmailNotifiedDate ?? DBNull.Value;
            scCommand.Parameters[75].Value = (object)this.m_blnOrderApplyFreight ?? DBNull.Value;
            scCommand.Parameters[76].Value = (object)this.m_strOrderBuyerCode ?? DBNull.Value;
            scCommand.Parameters[77].Value = (object)this.m_strOrderSupplierCode ?? DBNull.Value;
            scCommand.Parameters[78].Value = (object)this.m_strOrderShipToDCCode ?? DBNull.Value;
            scCommand.Parameters[79].Value = (object)this.m_strOrderVersionNo ?? DBNull.Value;
            scCommand.Parameters[80].Value = (object)this.m_dOrderDeliveryDate ?? DBNull.Value;
            scCommand.Parameters[81].Value = (object)this.m_strOrderLockMachine ?? DBNull.Value;
            scCommand.Parameters[82].Value = (object)this.m_strOrderLockBy ?? DBNull.Value;
            scCommand.Parameters[83].Value = (object)this.m_intPaymentTermID ?? DBNull.Value;
            scCommand.Parameters[84].Value = (object)this.m_strOrderCreditDays ?? DBNull.Value;
            scCommand.Parameters[85].Value = (object)this.m_blnOrderPickSlipPrinted ?? DBNull.Value;
            scCommand.Parameters[86].Value = (object)this.m_dOrderPickSlipPrintedDate ?? DBNull.Value;
            // Indices 87 and 88 break the pattern and are assigned directly, like the first ten,
            // so no DBNull conversion happens for them.
            scCommand.Parameters[87].Value = this.m_blnOrderExcludeReport;
            scCommand.Parameters[88].Value = this.m_blnOrderPriceReset;
            scCommand.Parameters[89].Value = (object)this.m_dOrderPriceResetDate ?? DBNull.Value;
            scCommand.Parameters[90].Value = (object)this.m_strExternalOrderID ?? DBNull.Value;
            // Index 91 is assigned directly, while its companion date at index 92 goes through the
            // null check.
            scCommand.Parameters[91].Value = this.m_blnOrderConfirmationSMS;
            scCommand.Parameters[92].Value = (object)this.m_dOrderConfirmationSMSDate ?? DBNull.Value;
            scCommand.Parameters[93].Value = (object)this.m_blnOrderExportedBC ?? DBNull.Value;
            scCommand.Parameters[94].Value = (object)this.m_dOrderExportedBCDate ?? DBNull.Value;
            // Indices 95 and 96 are assigned directly. The linked order and pick-up location that
            // follow return to the DBNull pattern.
            scCommand.Parameters[95].Value = this.m_decOrderManualDiscount;
            scCommand.Parameters[96].Value = this.m_intOrderTypeID;
            scCommand.Parameters[97].Value = (object)this.m_lngLinkedOrderID ?? DBNull.Value;
            // Index 98 is the last slot written, so the command must hold at least 99 parameters
            // for this method to complete.
            scCommand.Parameters[98].Value = (object)this.m_strPickUpLocation ?? DBNull.Value;
        }

        /// <summary>
        /// Fills only index 0 with the order ID. Any further parameters the command has keep
        /// whatever values they already held, and an empty parameter collection makes the indexer
        /// throw.
        /// </summary>
        protected void SetParamsDelete(SqlCommand scCommand)
        {
            scCommand.Parameters[0].Value = this.m_intOrderID;
        }
    }
}
