namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrder
    {
        /// <summary>
        /// Column positions in a reader for the constructor that reads by ordinal; -1 marks a
        /// column the query did not return.
        /// </summary>
        public sealed class Ordinals
        {
            public int FieldOrderID;
            public int FieldEmployeeID;
            public int FieldOrderedDate;
            public int FieldOrderInstructions;
            public int FieldOrderPackaged;
            public int FieldOrderPickup;
            public int FieldOrderCheckoutDate;
            public int FieldOrderInactive;
            public int FieldOrderNo;
            public int FieldOrderHalfPackaged;
            public int FieldCompanyID;
            public int FieldOrderNote;
            public int FieldOrderDelivery;
            public int FieldOrderAccountID;
            public int FieldOrderReady;
            public int FieldOrderExported;
            public int FieldOrderHookCount;
            public int FieldOrderCartonCount;
            public int FieldOrderSlip;
            public int FieldOrderLockDateTime;
            public int FieldOrderLocked;
            public int FieldOrderUploaded;
            public int FieldOrderUpdatePackedDate;
            public int FieldOrderItemsOrdered;
            public int FieldOrderItemsPicked;
            public int FieldOrderTotal;
            public int FieldCreditInvoiceNum;
            public int FieldCreditNote;
            public int FieldCreditReasonID;
            public int FieldSalesRepID;
            public int FieldFreightCompanyID;
            public int FieldOrderDiscount;
            public int FieldOrdersLocationID;
            public int FieldOrderPrinted;
            public int FieldOrderExportedDate;
            public int FieldOrderSource;
            public int FieldOrderTotalInc;
            public int FieldOrderCreditID;
            public int FieldOrderFreshCarton;
            public int FieldOrderFrozenCarton;
            public int FieldOrderPalletCount;
            public int FieldOrderIsFromStore;
            public int FieldOrderCreatedSource;
            public int FieldOrderIsSync;
            public int FieldOrderExportedProDoc;
            public int FieldOrderExportedDateProDoc;
            public int FieldOrderExportedSalesForce;
            public int FieldOrderExportedDateSalesForce;
            public int FieldOrderFirstPrintedDateTime;
            public int FieldSalesForceOrderSFID;
            public int FieldIsGroupInvoicing;
            public int FieldOrderMYOBInv;
            public int FieldOrderRemoteID;
            public int FieldOrderCompanyDiscount;
            public int FieldOrderPrintedDate;
            public int FieldOrderWeightPicked;
            public int FieldOrderPurchaseOrderNo;
            public int FieldOrderConNoteNo;
            public int FieldOrderPOAUploaded;
            public int FieldOrderASNUploaded;
            public int FieldOrderEmailedDate;
            public int FieldOrderUpdatedDate;
            public int FieldOrderCurrencyCode;
            public int FieldOrderExchangeRate;
            public int FieldOrderExchangeRateDate;
            public int FieldOrderExchangeRateDealNumber;
            public int FieldOrderExchangeRateLocked;
            public int FieldOrderPOReceiveConfirmed;
            public int FieldOrderProcessed;
            public int FieldOrderProcessedDate;
            public int FieldOrderEmailed;
            public int FieldOrderASNNumber;
            public int FieldIncotermID;
            public int FieldOrderEmailNotified;
            public int FieldOrderEmailNotifiedDate;
            public int FieldOrderApplyFreight;
            public int FieldOrderBuyerCode;
            public int FieldOrderSupplierCode;
            public int FieldOrderShipToDCCode;
            public int FieldOrderVersionNo;
            public int FieldOrderDeliveryDate;
            public int FieldOrderLockMachine;
            public int FieldOrderLockBy;
            public int FieldPaymentTermID;
            public int FieldOrderCreditDays;
            public int FieldOrderPickSlipPrinted;
            public int FieldOrderPickSlipPrintedDate;
            public int FieldOrderExcludeReport;
            public int FieldOrderPriceReset;
            public int FieldOrderPriceResetDate;
            public int FieldExternalOrderID;
            public int FieldOrderConfirmationSMS;
            public int FieldOrderConfirmationSMSDate;
            public int FieldOrderExportedBC;
            public int FieldOrderExportedBCDate;
            public int FieldOrderManualDiscount;
            public int FieldOrderTypeID;
            public int FieldLinkedOrderID;
            public int FieldPickUpLocation;
            public int FieldFuelLevyApplied;
            public int FieldExportedSyrelix;
            public int FieldExportedSyrelixDate;
            public int FieldSyrelixOrderLocked;
            public int FieldSyrelixOrderDelayTimeStamp;
        }

        /// <summary>
        /// Counts of the rows a bulk action inserted, updated and deleted.
        /// </summary>
        public struct Changes
        {
            public int Total;
            public int Inserted;
            public int Updated;
            public int Deleted;

            public Changes(int intInserted, int intUpdated, int intDeleted)
            {
                Total = intInserted + intUpdated + intDeleted;
                Inserted = intInserted;
                Updated = intUpdated;
                Deleted = intDeleted;
            }
        }
    }
}
