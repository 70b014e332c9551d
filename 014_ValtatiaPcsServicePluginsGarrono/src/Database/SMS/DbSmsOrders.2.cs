/*
 * Builds one order object from the row a SqlDataReader is currently on, copying each column into a
 * private backing field declared in another part of this partial class. A companion Ordinals
 * object gives the column position for every field. A position of -1 means the result set lacks
 * that column, so the line is skipped and the field keeps the value it had before the constructor
 * body ran. The caller must already have called Read() on the reader, because this code only reads
 * and never moves it. Columns that may be NULL are checked with IsDBNull first; the others are
 * unboxed directly and must hold a value.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Garronor.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged 
    {

        /// <summary>
        /// Every line follows the same pattern: test the ordinal, read reader[index] as object, and
        /// unbox it to the field's type. The reader and ords must describe the same result set,
        /// because an ordinal that points at a column of a different type makes the cast throw.
        /// Fields are written directly, so no property setter code runs while the object is being
        /// built.
        /// </summary>
        public DbSmsOrders(SqlDataReader reader, Ordinals ords)
        {
            // The reads in this block unbox without an IsDBNull test. A NULL in any of these
            // columns arrives as DBNull.Value, the cast throws InvalidCastException, and
            // construction stops. Unboxing also needs an exact type match: an int column works for
            // Int32, but a bigint or smallint column would throw here.
            if (ords.FieldOrderID > -1) this._paramOrderID = (Int32)reader[ords.FieldOrderID];
            if (ords.FieldEmployeeID > -1) this._paramEmployeeID = (Int32)reader[ords.FieldEmployeeID];
            // The value is copied exactly as the provider returns it, and no time-zone or calendar
            // conversion is applied at this point.
            if (ords.FieldOrderedDate > -1) this._paramOrderedDate = (DateTime)reader[ords.FieldOrderedDate];
            // Unlike the later string reads, this one has no IsDBNull branch, so a NULL here
            // throws instead of becoming null. An empty string passes through unchanged.
            if (ords.FieldOrderInstructions > -1) this._paramOrderInstructions = (String)reader[ords.FieldOrderInstructions];
            if (ords.FieldOrderPackaged > -1) this._paramOrderPackaged = (Boolean)reader[ords.FieldOrderPackaged];
            if (ords.FieldOrderPickup > -1) this._paramOrderPickup = (Boolean)reader[ords.FieldOrderPickup];
            // Here the checkout date is unboxed as a non-nullable DateTime. If the ordinal is
            // present, a row whose checkout column is NULL cannot load through this constructor.
            if (ords.FieldOrderCheckoutDate > -1) this._paramOrderCheckoutDate = (DateTime)reader[ords.FieldOrderCheckoutDate];
            if (ords.FieldOrderInactive > -1) this._paramOrderInactive = (Boolean)reader[ords.FieldOrderInactive];
            if (ords.FieldOrderNo > -1) this._paramOrderNo = (String)reader[ords.FieldOrderNo];
            if (ords.FieldOrderHalfPackaged > -1) this._paramOrderHalfPackaged = (Boolean)reader[ords.FieldOrderHalfPackaged];
            // This is the first NULL-aware read. IsDBNull is tested before indexing, so SQL NULL
            // maps to C# null. The (int?)null cast gives both ternary branches the type int?. For
            // example, ordinal 10 holding 42 yields 42, the same ordinal holding NULL yields null,
            // and ordinal -1 skips the line entirely.
            if (ords.FieldCompanyID > -1) this._paramCompanyID = (reader.IsDBNull(ords.FieldCompanyID) ? (int?)null : (Int32)reader[ords.FieldCompanyID]);
            if (ords.FieldOrderNote > -1) this._paramOrderNote = (String)reader[ords.FieldOrderNote];
            // The spacing ">- 1" parses as "> -1", so this test works the same as every other
            // ordinal check.
            if (ords.FieldOrderDelivery >- 1) this._paramOrderDelivery = (Boolean)reader[ords.FieldOrderDelivery];
            // For string columns the null branch needs no cast, since null is already a valid
            // string. The (String) unbox applies only when a value is present.
            if (ords.FieldOrderAccountID > -1) this._paramOrderAccountID = (reader.IsDBNull(ords.FieldOrderAccountID) ? null : (String)reader[ords.FieldOrderAccountID]);
            // From here on, flags are tri-state: a NULL bit column becomes null rather than false.
            // Code reading these fields has to tell "not set" apart from false.
            if (ords.FieldOrderReady > -1) this._paramOrderReady = (reader.IsDBNull(ords.FieldOrderReady) ? (bool?)null : (Boolean)reader[ords.FieldOrderReady]);
            if (ords.FieldOrderExported > -1) this._paramOrderExported = (reader.IsDBNull(ords.FieldOrderExported) ? (bool?)null : (Boolean)reader[ords.FieldOrderExported]);
            if (ords.FieldOrderHookCount > -1) this._paramOrderHookCount = (reader.IsDBNull(ords.FieldOrderHookCount) ? (int?)null : (Int32)reader[ords.FieldOrderHookCount]);
            if (ords.FieldOrderCartonCount > -1) this._paramOrderCartonCount = (reader.IsDBNull(ords.FieldOrderCartonCount) ? (int?)null : (Int32)reader[ords.FieldOrderCartonCount]);
            if (ords.FieldOrderSlip > -1) this._paramOrderSlip = (reader.IsDBNull(ords.FieldOrderSlip) ? (bool?)null : (Boolean)reader[ords.FieldOrderSlip]);
            // The lock timestamp and the lock flag on the next line load independently, and
            // nothing here ties them together. A row can therefore produce a lock time alongside a
            // null or false lock flag.
            if (ords.FieldOrderLockDateTime > -1) this._paramOrderLockDateTime = (reader.IsDBNull(ords.FieldOrderLockDateTime) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderLockDateTime]);
            if (ords.FieldOrderLocked > -1) this._paramOrderLocked = (reader.IsDBNull(ords.FieldOrderLocked) ? (bool?)null : (Boolean)reader[ords.FieldOrderLocked]);
            if (ords.FieldOrderUploaded > -1) this._paramOrderUploaded = (reader.IsDBNull(ords.FieldOrderUploaded) ? (bool?)null : (Boolean)reader[ords.FieldOrderUploaded]);
            if (ords.FieldOrderUpdatePackedDate > -1) this._paramOrderUpdatePackedDate = (reader.IsDBNull(ords.FieldOrderUpdatePackedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderUpdatePackedDate]);
            // Decimal reads unbox to System.Decimal, which SqlDataReader returns for decimal,
            // numeric and money columns. A float or real column comes back as double or float and
            // would fail this cast.
            if (ords.FieldOrderItemsOrdered > -1) this._paramOrderItemsOrdered = (reader.IsDBNull(ords.FieldOrderItemsOrdered) ? (decimal?)null : (Decimal)reader[ords.FieldOrderItemsOrdered]);
            if (ords.FieldOrderItemsPicked > -1) this._paramOrderItemsPicked = (reader.IsDBNull(ords.FieldOrderItemsPicked) ? (decimal?)null : (Decimal)reader[ords.FieldOrderItemsPicked]);
            if (ords.FieldOrderTotal > -1) this._paramOrderTotal = (reader.IsDBNull(ords.FieldOrderTotal) ? (decimal?)null : (Decimal)reader[ords.FieldOrderTotal]);
            if (ords.FieldCreditInvoiceNum > -1) this._paramCreditInvoiceNum = (reader.IsDBNull(ords.FieldCreditInvoiceNum) ? null : (String)reader[ords.FieldCreditInvoiceNum]);
            if (ords.FieldCreditNote > -1) this._paramCreditNote = (reader.IsDBNull(ords.FieldCreditNote) ? null : (String)reader[ords.FieldCreditNote]);
            if (ords.FieldCreditReasonID > -1) this._paramCreditReasonID = (reader.IsDBNull(ords.FieldCreditReasonID) ? (int?)null : (Int32)reader[ords.FieldCreditReasonID]);
            if (ords.FieldSalesRepID > -1) this._paramSalesRepID = (reader.IsDBNull(ords.FieldSalesRepID) ? (int?)null : (Int32)reader[ords.FieldSalesRepID]);
            if (ords.FieldFreightCompanyID > -1) this._paramFreightCompanyID = (reader.IsDBNull(ords.FieldFreightCompanyID) ? (int?)null : (Int32)reader[ords.FieldFreightCompanyID]);
            if (ords.FieldOrderDiscount > -1) this._paramOrderDiscount = (reader.IsDBNull(ords.FieldOrderDiscount) ? (decimal?)null : (Decimal)reader[ords.FieldOrderDiscount]);
            if (ords.FieldOrdersLocationID > -1) this._paramOrdersLocationID = (reader.IsDBNull(ords.FieldOrdersLocationID) ? (int?)null : (Int32)reader[ords.FieldOrdersLocationID]);
            if (ords.FieldOrderPrinted > -1) this._paramOrderPrinted = (reader.IsDBNull(ords.FieldOrderPrinted) ? (bool?)null : (Boolean)reader[ords.FieldOrderPrinted]);
            if (ords.FieldOrderExportedDate > -1) this._paramOrderExportedDate = (reader.IsDBNull(ords.FieldOrderExportedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedDate]);
            if (ords.FieldOrderSource > -1) this._paramOrderSource = (reader.IsDBNull(ords.FieldOrderSource) ? null : (String)reader[ords.FieldOrderSource]);
            if (ords.FieldOrderTotalInc > -1) this._paramOrderTotalInc = (reader.IsDBNull(ords.FieldOrderTotalInc) ? (decimal?)null : (Decimal)reader[ords.FieldOrderTotalInc]);
            // The credit ID is unboxed as Decimal, not Int32, so the column is expected to be
            // decimal or numeric. An int column here would throw on the cast.
            if (ords.FieldOrderCreditID > -1) this._paramOrderCreditID = (reader.IsDBNull(ords.FieldOrderCreditID) ? (decimal?)null : (Decimal)reader[ords.FieldOrderCreditID]);
            if (ords.FieldOrderFreshCarton > -1) this._paramOrderFreshCarton = (reader.IsDBNull(ords.FieldOrderFreshCarton) ? (int?)null : (Int32)reader[ords.FieldOrderFreshCarton]);
            if (ords.FieldOrderFrozenCarton > -1) this._paramOrderFrozenCarton = (reader.IsDBNull(ords.FieldOrderFrozenCarton) ? (int?)null : (Int32)reader[ords.FieldOrderFrozenCarton]);
            // Carton and pallet counts are nullable ints. A NULL count stays null rather than
            // becoming zero, so totals built from these fields must handle null.
            if (ords.FieldOrderPalletCount > -1) this._paramOrderPalletCount = (reader.IsDBNull(ords.FieldOrderPalletCount) ? (int?)null : (Int32)reader[ords.FieldOrderPalletCount]);
            if (ords.FieldOrderIsFromStore > -1) this._paramOrderIsFromStore = (reader.IsDBNull(ords.FieldOrderIsFromStore) ? (bool?)null : (Boolean)reader[ords.FieldOrderIsFromStore]);
            if (ords.FieldOrderCreatedSource > -1) this._paramOrderCreatedSource = (reader.IsDBNull(ords.FieldOrderCreatedSource) ? null : (String)reader[ords.FieldOrderCreatedSource]);
            if (ords.FieldOrderIsSync > -1) this._paramOrderIsSync = (reader.IsDBNull(ords.FieldOrderIsSync) ? (bool?)null : (Boolean)reader[ords.FieldOrderIsSync]);
            if (ords.FieldOrderExportedProDoc > -1) this._paramOrderExportedProDoc = (reader.IsDBNull(ords.FieldOrderExportedProDoc) ? (bool?)null : (Boolean)reader[ords.FieldOrderExportedProDoc]);
            if (ords.FieldOrderExportedDateProDoc > -1) this._paramOrderExportedDateProDoc = (reader.IsDBNull(ords.FieldOrderExportedDateProDoc) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedDateProDoc]);
            if (ords.FieldOrderExportedSalesForce > -1) this._paramOrderExportedSalesForce = (reader.IsDBNull(ords.FieldOrderExportedSalesForce) ? (bool?)null : (Boolean)reader[ords.FieldOrderExportedSalesForce]);
            if (ords.FieldOrderExportedDateSalesForce > -1) this._paramOrderExportedDateSalesForce = (reader.IsDBNull(ords.FieldOrderExportedDateSalesForce) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedDateSalesForce]);
            if (ords.FieldOrderFirstPrintedDateTime > -1) this._paramOrderFirstPrintedDateTime = (reader.IsDBNull(ords.FieldOrderFirstPrintedDateTime) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderFirstPrintedDateTime]);
            if (ords.FieldSalesForceOrderSFID > -1) this._paramSalesForceOrderSFID = (reader.IsDBNull(ords.FieldSalesForceOrderSFID) ? null : (String)reader[ords.FieldSalesForceOrderSFID]);
            if (ords.FieldIsGroupInvoicing > -1) this._paramIsGroupInvoicing = (reader.IsDBNull(ords.FieldIsGroupInvoicing) ? (bool?)null : (Boolean)reader[ords.FieldIsGroupInvoicing]);
            if (ords.FieldOrderMYOBInv > -1) this._paramOrderMYOBInv = (reader.IsDBNull(ords.FieldOrderMYOBInv) ? null : (String)reader[ords.FieldOrderMYOBInv]);
            // A uniqueidentifier column unboxes to System.Guid. NULL becomes null rather than
            // Guid.Empty, so the two cases stay distinct.
            if (ords.FieldOrderRemoteID > -1) this._paramOrderRemoteID = (reader.IsDBNull(ords.FieldOrderRemoteID) ? (Guid?)null : (Guid)reader[ords.FieldOrderRemoteID]);
            if (ords.FieldOrderCompanyDiscount > -1) this._paramOrderCompanyDiscount = (reader.IsDBNull(ords.FieldOrderCompanyDiscount) ? (decimal?)null : (Decimal)reader[ords.FieldOrderCompanyDiscount]);
            if (ords.FieldOrderPrintedDate > -1) this._paramOrderPrintedDate = (reader.IsDBNull(ords.FieldOrderPrintedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderPrintedDate]);
            if (ords.FieldOrderWeightPicked > -1) this._paramOrderWeightPicked = (reader.IsDBNull(ords.FieldOrderWeightPicked) ? (decimal?)null : (Decimal)reader[ords.FieldOrderWeightPicked]);
            if (ords.FieldOrderPurchaseOrderNo > -1) this._paramOrderPurchaseOrderNo = (reader.IsDBNull(ords.FieldOrderPurchaseOrderNo) ? null : (String)reader[ords.FieldOrderPurchaseOrderNo]);
            if (ords.FieldOrderConNoteNo > -1) this._paramOrderConNoteNo = (reader.IsDBNull(ords.FieldOrderConNoteNo) ? null : (String)reader[ords.FieldOrderConNoteNo]);
            if (ords.FieldOrderPOAUploaded > -1) this._paramOrderPOAUploaded = (reader.IsDBNull(ords.FieldOrderPOAUploaded) ? (bool?)null : (Boolean)reader[ords.FieldOrderPOAUploaded]);
            if (ords.FieldOrderASNUploaded > -1) this._paramOrderASNUploaded = (reader.IsDBNull(ords.FieldOrderASNUploaded) ? (bool?)null : (Boolean)reader[ords.FieldOrderASNUploaded]);
            if (ords.FieldOrderEmailedDate > -1) this._paramOrderEmailedDate = (reader.IsDBNull(ords.FieldOrderEmailedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderEmailedDate]);
            if (ords.FieldOrderUpdatedDate > -1) this._paramOrderUpdatedDate = (reader.IsDBNull(ords.FieldOrderUpdatedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderUpdatedDate]);
            if (ords.FieldOrderCurrencyCode > -1) this._paramOrderCurrencyCode = (reader.IsDBNull(ords.FieldOrderCurrencyCode) ? null : (String)reader[ords.FieldOrderCurrencyCode]);
            if (ords.FieldOrderExchangeRate > -1) this._paramOrderExchangeRate = (reader.IsDBNull(ords.FieldOrderExchangeRate) ? (decimal?)null : (Decimal)reader[ords.FieldOrderExchangeRate]);
            if (ords.FieldOrderExchangeRateDate > -1) this._paramOrderExchangeRateDate = (reader.IsDBNull(ords.FieldOrderExchangeRateDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExchangeRateDate]);
            if (ords.FieldOrderExchangeRateDealNumber > -1) this._paramOrderExchangeRateDealNumber = (reader.IsDBNull(ords.FieldOrderExchangeRateDealNumber) ? null : (String)reader[ords.FieldOrderExchangeRateDealNumber]);
            if (ords.FieldOrderExchangeRateLocked > -1) this._paramOrderExchangeRateLocked = (reader.IsDBNull(ords.FieldOrderExchangeRateLocked) ? (bool?)null : (Boolean)reader[ords.FieldOrderExchangeRateLocked]);
            if (ords.FieldOrderPOReceiveConfirmed > -1) this._paramOrderPOReceiveConfirmed = (reader.IsDBNull(ords.FieldOrderPOReceiveConfirmed) ? (bool?)null : (Boolean)reader[ords.FieldOrderPOReceiveConfirmed]);
            if (ords.FieldOrderProcessed > -1) this._paramOrderProcessed = (reader.IsDBNull(ords.FieldOrderProcessed) ? (bool?)null : (Boolean)reader[ords.FieldOrderProcessed]);
            if (ords.FieldOrderProcessedDate > -1) this._paramOrderProcessedDate = (reader.IsDBNull(ords.FieldOrderProcessedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderProcessedDate]);
            if (ords.FieldOrderEmailed > -1) this._paramOrderEmailed = (reader.IsDBNull(ords.FieldOrderEmailed) ? (bool?)null : (Boolean)reader[ords.FieldOrderEmailed]);
            if (ords.FieldOrderASNNumber > -1) this._paramOrderASNNumber = (reader.IsDBNull(ords.FieldOrderASNNumber) ? null : (String)reader[ords.FieldOrderASNNumber]);
            if (ords.FieldIncotermID > -1) this._paramIncotermID = (reader.IsDBNull(ords.FieldIncotermID) ? (int?)null : (Int32)reader[ords.FieldIncotermID]);
            if (ords.FieldOrderEmailNotified > -1) this._paramOrderEmailNotified = (reader.IsDBNull(ords.FieldOrderEmailNotified) ? (bool?)null : (Boolean)reader[ords.FieldOrderEmailNotified]);
            if (ords.FieldOrderEmailNotifiedDate > -1) this._paramOrderEmailNotifiedDate = (reader.IsDBNull(ords.FieldOrderEmailNotifiedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderEmailNotifiedDate]);
            if (ords.FieldOrderApplyFreight > -1) this._paramOrderApplyFreight = (reader.IsDBNull(ords.FieldOrderApplyFreight) ? (bool?)null : (Boolean)reader[ords.FieldOrderApplyFreight]);
            if (ords.FieldOrderBuyerCode > -1) this._paramOrderBuyerCode = (reader.IsDBNull(ords.FieldOrderBuyerCode) ? null : (String)reader[ords.FieldOrderBuyerCode]);
            if (ords.FieldOrderSupplierCode > -1) this._paramOrderSupplierCode = (reader.IsDBNull(ords.FieldOrderSupplierCode) ? null : (String)reader[ords.FieldOrderSupplierCode]);
            if (ords.FieldOrderShipToDCCode > -1) this._paramOrderShipToDCCode = (reader.IsDBNull(ords.FieldOrderShipToDCCode) ? null : (String)reader[ords.FieldOrderShipToDCCode]);
            if (ords.FieldOrderVersionNo > -1) this._paramOrderVersionNo = (reader.IsDBNull(ords.FieldOrderVersionNo) ? null : (String)reader[ords.FieldOrderVersionNo]);
            if (ords.FieldOrderDeliveryDate > -1) this._paramOrderDeliveryDate = (reader.IsDBNull(ords.FieldOrderDeliveryDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderDeliveryDate]);
            // The lock machine and lock user are copied as plain strings with no trimming or
            // validation.
            if (ords.FieldOrderLockMachine > -1) this._paramOrderLockMachine = (reader.IsDBNull(ords.FieldOrderLockMachine) ? null : (String)reader[ords.FieldOrderLockMachine]);
            if (ords.FieldOrderLockBy > -1) this._paramOrderLockBy = (reader.IsDBNull(ords.FieldOrderLockBy) ? null : (String)reader[ords.FieldOrderLockBy]);
            if (ords.FieldPaymentTermID > -1) this._paramPaymentTermID = (reader.IsDBNull(ords.FieldPaymentTermID) ? (int?)null : (Int32)reader[ords.FieldPaymentTermID]);
            // Credit days is read as text, so any arithmetic on it requires parsing elsewhere.
            // NULL stays null.
            if (ords.FieldOrderCreditDays > -1) this._paramOrderCreditDays = (reader.IsDBNull(ords.FieldOrderCreditDays) ? null : (String)reader[ords.FieldOrderCreditDays]);
            if (ords.FieldOrderPickSlipPrinted > -1) this._paramOrderPickSlipPrinted = (reader.IsDBNull(ords.FieldOrderPickSlipPrinted) ? (bool?)null : (Boolean)reader[ords.FieldOrderPickSlipPrinted]);
            if (ords.FieldOrderPickSlipPrintedDate > -1) this._paramOrderPickSlipPrintedDate = (reader.IsDBNull(ords.FieldOrderPickSlipPrintedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderPickSlipPrintedDate]);
            // Like the opening block, these two flags are unboxed without an IsDBNull test, so the
            // row must supply a non-null bit value for each when its ordinal is present.
            if (ords.FieldOrderExcludeReport > -1) this._paramOrderExcludeReport = (Boolean)reader[ords.FieldOrderExcludeReport];
            if (ords.FieldOrderPriceReset > -1) this._paramOrderPriceReset = (Boolean)reader[ords.FieldOrderPriceReset];
            if (ords.FieldOrderPriceResetDate > -1) this._paramOrderPriceResetDate = (reader.IsDBNull(ords.FieldOrderPriceResetDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderPriceResetDate]);
            if (ords.FieldExternalOrderID > -1) this._paramExternalOrderID = (reader.IsDBNull(ords.FieldExternalOrderID) ? null : (String)reader[ords.FieldExternalOrderID]);
            // The SMS confirmation flag must be non-null, while its date on the next line may be
            // NULL and then becomes null.
            if (ords.FieldOrderConfirmationSMS > -1) this._paramOrderConfirmationSMS = (Boolean)reader[ords.FieldOrderConfirmationSMS];
            if (ords.FieldOrderConfirmationSMSDate > -1) this._paramOrderConfirmationSMSDate = (reader.IsDBNull(ords.FieldOrderConfirmationSMSDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderConfirmationSMSDate]);
            if (ords.FieldOrderExportedBC > -1) this._paramOrderExportedBC = (reader.IsDBNull(ords.FieldOrderExportedBC) ? (bool?)null : (Boolean)reader[ords.FieldOrderExportedBC]);
            if (ords.FieldOrderExportedBCDate > -1) this._paramOrderExportedBCDate = (reader.IsDBNull(ords.FieldOrderExportedBCDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedBCDate]);
            // The manual discount and, on the next line, the order type have no null branch. A
            // NULL in either column throws rather than producing a default.
            if (ords.FieldOrderManualDiscount > -1) this._paramOrderManualDiscount = (Decimal)reader[ords.FieldOrderManualDiscount];
            if (ords.FieldOrderTypeID > -1) this._paramOrderTypeID = (Int32)reader[ords.FieldOrderTypeID];
            // This is the only Int64 read, so the linked order column must be bigint. An int
            // column would fail the unbox even though the value would fit.
            if (ords.FieldLinkedOrderID > -1) this._paramLinkedOrderID = (reader.IsDBNull(ords.FieldLinkedOrderID) ? (Int64?)null : (Int64)reader[ords.FieldLinkedOrderID]);
            if (ords.FieldPickUpLocation > -1) this._paramPickUpLocation = (reader.IsDBNull(ords.FieldPickUpLocation) ? null : (String)reader[ords.FieldPickUpLocation]);
            // This flag is required as well and is unboxed straight to Boolean, with no IsDBNull
            // guard.
            if (ords.FieldFuelLevyApplied > -1) this._paramFuelLevyApplied = (Boolean)reader[ords.FieldFuelLevyApplied];
            // The export flag, export date and order lock on the following lines are all nullable.
            // Each is set independently, so one can be null while another holds a value.
            if (ords.FieldExportedSyrelix > -1) this._paramExportedSyrelix = (reader.IsDBNull(ords.FieldExportedSyrelix) ? (bool?)null : (Boolean)reader[ords.FieldExportedSyrelix]);
            if (ords.FieldExportedSyrelixDate > -1) this._paramExportedSyrelixDate = (reader.IsDBNull(ords.FieldExportedSyrelixDate) ? (DateTime?)null : (DateTime)reader[ords.FieldExportedSyrelixDate]);
            // This is the last mapping. Any reader column without a matching ordinal in ords is
            // never touched, because only the columns listed here are read.
            if (ords.FieldSyrelixOrderLocked > -1) this._paramSyrelixOrderLocked = (reader.IsDBNull(ords.FieldSyrelixOrderLocked) ? (bool?)null : (Boolean)reader[ords.FieldSyrelixOrderLocked]);
        }
    }
}
