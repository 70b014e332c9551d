/*
 * Holds the static column metadata for order rows and a thread-safe PropertyChanged event. The
 * static constructor fills three parallel arrays: bracket-escaped column names, nullable column
 * lengths and nullable column precisions. All three share one index per column. It then copies
 * selected entries into named per-column constants. The event accessors register and unregister
 * handlers on the PropertyChangedEvent field without a lock, using a compare-and-swap retry loop.
 */
namespace Valtatia.SMSOrders
{
    using System;
    using System.ComponentModel;
    using System.Threading;

    internal partial class DbSmsOrder : INotifyPropertyChanged
    {
        static DbSmsOrder()
        {
            // The position of each name here is the index used by FieldLengths and
            // FieldPrecisions, so adding, removing or reordering a column means editing all three
            // arrays at the same position. The brackets let the names be placed directly into SQL
            // text even when a name collides with a reserved word.
            EscapedSelectFields = new string[] { "[OrderID]", "[EmployeeID]", "[OrderedDate]", "[OrderInstructions]", "[OrderPackaged]", "[OrderPickup]", "[OrderCheckoutDate]", "[OrderInactive]", "[OrderNo]", "[OrderHalfPackaged]", "[CompanyID]", "[OrderNote]", "[OrderDelivery]", "[OrderAccountID]", "[OrderReady]", "[OrderExported]", "[OrderHookCount]", "[OrderCartonCount]", "[OrderSlip]", "[OrderLockDateTime]", "[OrderLocked]", "[OrderUploaded]", "[OrderUpdatePackedDate]", "[OrderItemsOrdered]", "[OrderItemsPicked]", "[OrderTotal]", "[CreditInvoiceNum]", "[CreditNote]", "[CreditReasonID]", "[SalesRepID]", "[FreightCompanyID]", "[OrderDiscount]", "[OrdersLocationID]", "[OrderPrinted]", "[OrderExportedDate]", "[OrderSource]", "[OrderTotalInc]", "[OrderCreditID]", "[OrderFreshCarton]", "[OrderFrozenCarton]", "[OrderPalletCount]", "[OrderIsFromStore]", "[OrderCreatedSource]", "[OrderIsSync]", "[OrderExportedProDoc]", "[OrderExportedDateProDoc]", "[OrderExportedSalesForce]", "[OrderExportedDateSalesForce]", "[OrderFirstPrintedDateTime]", "[SalesForceOrderSFID]", "[IsGroupInvoicing]", "[OrderMYOBInv]", "[OrderRemoteID]", "[OrderCompanyDiscount]", "[OrderPrintedDate]", "[OrderWeightPicked]", "[OrderPurchaseOrderNo]", "[OrderConNoteNo]", "[OrderPOAUploaded]", "[OrderASNUploaded]", "[OrderEmailedDate]", "[OrderUpdatedDate]", "[OrderCurrencyCode]", "[OrderExchangeRate]", "[OrderExchangeRateDate]", "[OrderExchangeRateDealNumber]", "[OrderExchangeRateLocked]", "[OrderPOReceiveConfirmed]", "[OrderProcessed]", "[OrderProcessedDate]", "[OrderEmailed]", "[OrderASNNumber]", "[IncotermID]", "[OrderEmailNotified]", "[OrderEmailNotifiedDate]", "[OrderApplyFreight]", "[OrderBuyerCode]", "[OrderSupplierCode]", "[OrderShipToDCCode]", "[OrderVersionNo]", "[OrderDeliveryDate]", "[OrderLockMachine]", "[OrderLockBy]", "[PaymentTermID]", "[OrderCreditDays]", "[OrderPickSlipPrinted]", "[OrderPickSlipPrintedDate]", "[OrderExcludeReport]", "[OrderPriceReset]", "[OrderPriceResetDate]", "[ExternalOrderID]", "[OrderConfirmationSMS]", "[OrderConfirmationSMSDate]", "[OrderExportedBC]", "[OrderExportedBCDate]", "[OrderManualDiscount]", "[OrderTypeID]", "[LinkedOrderID]", "[PickUpLocation]", "[FuelLevyApplied]", "[ExportedSyrelix]", "[ExportedSyrelixDate]", "[SyrelixOrderLocked]", "[SyrelixOrderDelayTimeStamp]" };
            // Holds one entry per column, 104 in all, matching EscapedSelectFields by index. Null
            // means no length is recorded for that column. For example, index 8 is [OrderNo] with
            // length 50, and index 25 is [OrderTotal] with length 18.
            int?[] numArray = new int?[] {
                null, null, null, null, null, null, null, null, 50, null,
                null, null, null, 50, null, null, null, null, null, null,
                null, null, null, 18, 18, 18, 20, 500, null, null,
                null, null, null, null, null, 50, 18, 18, null, null,
                null, null, 200, null, null, null, null, null, null, 50,
                null, 50, null, null, null, 18, 50, 50, null, null,
                null, null, 20, 18, null, 50, null, null, null, null,
                null, 50, null, null, null, null, 20, 20, 20, 20,
                null, 50, 50, null, 50, null, null, null, null, null,
                500, null, null, null, null, 18, null, null, 500, null,
                null, 7, null, 7 };
            FieldLengths = numArray;
            // Holds one precision entry per column, parallel to the two arrays above and also 104
            // long. Only the columns with length 18 carry a precision, always 4. For example,
            // index 25 ([OrderTotal]) is 18 long with precision 4, while [OrderNo] has none.
            int?[] numArray2 = new int?[] {
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, 4, 4, 4, null, null, null, null,
                null, null, null, null, null, null, 4, 4, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, 4, null, null, null, null,
                null, null, null, 4, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, null, null, null, null, null,
                null, null, null, null, null, 4, null, null, null, null,
                null, null, null, null };
            FieldPrecisions = numArray2;
            // The named constants below repeat the matching array entries, so a change to a
            // column's size must be made both here and in the array, or the two will disagree.
            FieldLength_OrderNo = 50;
            FieldLength_OrderAccountID = 50;
            // 0x12 is 18, the same value stored at this column's index in FieldLengths.
            FieldLength_OrderItemsOrdered = 0x12;
            FieldPrecision_OrderItemsOrdered = 4;
            FieldLength_OrderItemsPicked = 0x12;
            FieldPrecision_OrderItemsPicked = 4;
            FieldLength_OrderTotal = 0x12;
            FieldPrecision_OrderTotal = 4;
            FieldLength_CreditInvoiceNum = 20;
            FieldLength_CreditNote = 500;
            FieldLength_OrderSource = 50;
            FieldLength_OrderTotalInc = 0x12;
            FieldPrecision_OrderTotalInc = 4;
            FieldLength_OrderCreditID = 0x12;
            FieldPrecision_OrderCreditID = 4;
            FieldLength_OrderCreatedSource = 200;
            FieldLength_SalesForceOrderSFID = 50;
            FieldLength_OrderMYOBInv = 50;
            FieldLength_OrderWeightPicked = 0x12;
            FieldPrecision_OrderWeightPicked = 4;
            FieldLength_OrderPurchaseOrderNo = 50;
            FieldLength_OrderConNoteNo = 50;
            FieldLength_OrderCurrencyCode = 20;
            FieldLength_OrderExchangeRate = 0x12;
            FieldPrecision_OrderExchangeRate = 4;
            FieldLength_OrderExchangeRateDealNumber = 50;
            FieldLength_OrderASNNumber = 50;
            FieldLength_OrderBuyerCode = 20;
            FieldLength_OrderSupplierCode = 20;
            FieldLength_OrderShipToDCCode = 20;
            FieldLength_OrderVersionNo = 20;
            FieldLength_OrderLockMachine = 50;
            FieldLength_OrderLockBy = 50;
            FieldLength_OrderCreditDays = 50;
            FieldLength_ExternalOrderID = 500;
            FieldLength_OrderManualDiscount = 0x12;
            FieldPrecision_OrderManualDiscount = 4;
            FieldLength_PickUpLocation = 500;
            // These last two constants mirror the final array entries at indexes 101 and 103.
            FieldLength_ExportedSyrelixDate = 7;
            FieldLength_SyrelixOrderDelayTimeStamp = 7;
        }

        /// <summary>
        /// Custom accessors replace the default event storage so that handlers can be added and
        /// removed from several threads without a lock.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged {
            add
            {
                PropertyChangedEventHandler handler2;
                // Takes a snapshot of the current handler chain. The loop below builds a new chain
                // from this snapshot and publishes it only if no other thread has changed the
                // field in the meantime.
                PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
                do
                {
                    handler2 = propertyChangedEvent;
                    // Delegates are immutable, so Combine returns a new chain and never changes
                    // the snapshot. Combining with a null value yields the existing chain.
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler) Delegate.Combine(handler2, value);
                    // CompareExchange stores handler3 only if the field still equals handler2, and
                    // in every case it returns the value it found. If another thread has written
                    // in the meantime, the returned value differs from handler2 and the loop
                    // retries on that newer chain, so no concurrent addition is lost.
                    propertyChangedEvent = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, handler2);
                }
                while (!ReferenceEquals(propertyChangedEvent, handler2));
            }
            remove
            {
                PropertyChangedEventHandler handler2;
                PropertyChangedEventHandler propertyChangedEvent = this.PropertyChangedEvent;
                do
                {
                    handler2 = propertyChangedEvent;
                    // Remove returns the chain without the last occurrence of value. If value is
                    // not in the chain, it returns the chain unchanged, and the exchange then
                    // succeeds as a no-op.
                    PropertyChangedEventHandler handler3 = (PropertyChangedEventHandler) Delegate.Remove(handler2, value);
                    propertyChangedEvent = Interlocked.CompareExchange<PropertyChangedEventHandler>(ref this.PropertyChangedEvent, handler3, handler2);
                }
                while (!ReferenceEquals(propertyChangedEvent, handler2));
            }
        }
    }
}
