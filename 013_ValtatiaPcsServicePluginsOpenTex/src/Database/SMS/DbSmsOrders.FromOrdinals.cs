/*
 * Fills one order object from the current row of a SqlDataReader. An Ordinals value gives each
 * column's position in the result set, and -1 means that column is not there, so one constructor
 * can serve queries that return different column sets. For each field it checks the ordinal, reads
 * the boxed value by index and unboxes it straight to the field's type. Fields read into nullable
 * types check IsDBNull first and become null on a database NULL. Fields read with a plain cast
 * have no such check and need a non-NULL value. The caller must have positioned the reader on a
 * row with Read() before calling it.
 */
using Valtatia.Logging;
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads only the current row and never advances or closes the reader. The caller keeps
        /// ownership of the reader and reuses the same Ordinals for every row of the result set.
        /// Each block below is independent, so their order does not matter. If a cast fails, the
        /// exception leaves the constructor and no object is produced.
        /// </summary>
        public DbSmsOrders(SqlDataReader reader, Ordinals ords)
        {
            // An ordinal of -1 means the query did not select this column, and the field is not
            // assigned here. Any other value is passed to the reader's indexer as a zero-based
            // column position, so it must be less than the reader's FieldCount.
            if (ords.FieldOrderID > -1)
            {
                // A plain unboxing cast needs the boxed value to be exactly an int, which ADO.NET
                // gives for a SQL int column. A bigint column boxes a long, and a NULL returns
                // DBNull.Value. Both make this cast throw InvalidCastException, so the column must
                // be a non-null int.
                _paramOrderID = (int)reader[ords.FieldOrderID];
            }
            if (ords.FieldEmployeeID > -1)
            {
                _paramEmployeeID = (int)reader[ords.FieldEmployeeID];
            }
            if (ords.FieldOrderedDate > -1)
            {
                // Unboxes to a non-nullable DateTime with no IsDBNull check. A NULL date in this
                // column throws instead of giving a default date.
                _paramOrderedDate = (DateTime)reader[ords.FieldOrderedDate];
            }
            if (ords.FieldOrderInstructions > -1)
            {
                // Casting DBNull.Value to string throws InvalidCastException rather than giving
                // null, so this column must be non-NULL for every row this constructor reads.
                _paramOrderInstructions = (string)reader[ords.FieldOrderInstructions];
            }
            if (ords.FieldOrderPackaged > -1)
            {
                // SQL bit columns come back boxed as bool, so this direct cast works only for a
                // bit column holding 0 or 1, not for NULL.
                _paramOrderPackaged = (bool)reader[ords.FieldOrderPackaged];
            }
            if (ords.FieldOrderPickup > -1)
            {
                _paramOrderPickup = (bool)reader[ords.FieldOrderPickup];
            }
            if (ords.FieldOrderCheckoutDate > -1)
            {
                _paramOrderCheckoutDate = (DateTime)reader[ords.FieldOrderCheckoutDate];
            }
            if (ords.FieldOrderInactive > -1)
            {
                _paramOrderInactive = (bool)reader[ords.FieldOrderInactive];
            }
            if (ords.FieldOrderNo > -1)
            {
                _paramOrderNo = (string)reader[ords.FieldOrderNo];
            }
            if (ords.FieldOrderHalfPackaged > -1)
            {
                _paramOrderHalfPackaged = (bool)reader[ords.FieldOrderHalfPackaged];
            }
            if (ords.FieldCompanyID > -1)
            {
                // This is the pattern for nullable columns: IsDBNull is checked before the value
                // is touched, so NULL becomes a null int? instead of failing a cast. For example,
                // if FieldCompanyID is 10 and column 10 holds NULL, the field becomes null; if it
                // holds 42, the boxed int unboxes to 42. Unboxing to int? still needs an exact
                // int, so a bigint column would throw.
                _paramCompanyID = reader.IsDBNull(ords.FieldCompanyID) ? null : (int?)reader[ords.FieldCompanyID];
            }
            if (ords.FieldOrderNote > -1)
            {
                // Unlike the nullable string columns further down, the note is read with a bare
                // string cast, so a NULL note throws InvalidCastException.
                _paramOrderNote = (string)reader[ords.FieldOrderNote];
            }
            if (ords.FieldOrderDelivery > -1)
            {
                _paramOrderDelivery = (bool)reader[ords.FieldOrderDelivery];
            }

            // From here to the end, most columns use the IsDBNull guard. The few that use a plain
            // cast require the database to supply a value.
            if (ords.FieldOrderAccountID > -1)
            {
                // For reference types the guard only converts DBNull into a real null. A non-NULL
                // value must still be a string, so a numeric column here would throw on the cast.
                _paramOrderAccountID = reader.IsDBNull(ords.FieldOrderAccountID) ? null : (string)reader[ords.FieldOrderAccountID];
            }
            if (ords.FieldOrderReady > -1)
            {
                _paramOrderReady = reader.IsDBNull(ords.FieldOrderReady) ? null : (bool?)reader[ords.FieldOrderReady];
            }
            if (ords.FieldOrderExported > -1)
            {
                _paramOrderExported = reader.IsDBNull(ords.FieldOrderExported) ? null : (bool?)reader[ords.FieldOrderExported];
            }
            if (ords.FieldOrderHookCount > -1)
            {
                // Counts are unboxed as int?, so the column must be a SQL int. smallint and
                // tinyint box as short and byte and would not unbox here.
                _paramOrderHookCount = reader.IsDBNull(ords.FieldOrderHookCount) ? null : (int?)reader[ords.FieldOrderHookCount];
            }
            if (ords.FieldOrderCartonCount > -1)
            {
                _paramOrderCartonCount = reader.IsDBNull(ords.FieldOrderCartonCount) ? null : (int?)reader[ords.FieldOrderCartonCount];
            }
            if (ords.FieldOrderSlip > -1)
            {
                _paramOrderSlip = reader.IsDBNull(ords.FieldOrderSlip) ? null : (bool?)reader[ords.FieldOrderSlip];
            }
            if (ords.FieldOrderLockDateTime > -1)
            {
                // Lock time is read independently of the lock flag below. Each one may be null on
                // its own, and no consistency between them is checked.
                _paramOrderLockDateTime = reader.IsDBNull(ords.FieldOrderLockDateTime) ? null : (DateTime?)reader[ords.FieldOrderLockDateTime];
            }
            if (ords.FieldOrderLocked > -1)
            {
                _paramOrderLocked = reader.IsDBNull(ords.FieldOrderLocked) ? null : (bool?)reader[ords.FieldOrderLocked];
            }
            if (ords.FieldOrderUploaded > -1)
            {
                _paramOrderUploaded = reader.IsDBNull(ords.FieldOrderUploaded) ? null : (bool?)reader[ords.FieldOrderUploaded];
            }
            if (ords.FieldOrderUpdatePackedDate > -1)
            {
                _paramOrderUpdatePackedDate = reader.IsDBNull(ords.FieldOrderUpdatePackedDate) ? null : (DateTime?)reader[ords.FieldOrderUpdatePackedDate];
            }
            if (ords.FieldOrderItemsOrdered > -1)
            {
                // decimal? unboxing matches SQL decimal, numeric and money columns, which ADO.NET
                // returns as decimal. A float column boxes a double and would throw here.
                _paramOrderItemsOrdered = reader.IsDBNull(ords.FieldOrderItemsOrdered) ? null : (decimal?)reader[ords.FieldOrderItemsOrdered];
            }
            if (ords.FieldOrderItemsPicked > -1)
            {
                _paramOrderItemsPicked = reader.IsDBNull(ords.FieldOrderItemsPicked) ? null : (decimal?)reader[ords.FieldOrderItemsPicked];
            }
            if (ords.FieldOrderTotal > -1)
            {
                _paramOrderTotal = reader.IsDBNull(ords.FieldOrderTotal) ? null : (decimal?)reader[ords.FieldOrderTotal];
            }
            if (ords.FieldCreditInvoiceNum > -1)
            {
                _paramCreditInvoiceNum = reader.IsDBNull(ords.FieldCreditInvoiceNum) ? null : (string)reader[ords.FieldCreditInvoiceNum];
            }
            if (ords.FieldCreditNote > -1)
            {
                _paramCreditNote = reader.IsDBNull(ords.FieldCreditNote) ? null : (string)reader[ords.FieldCreditNote];
            }
            if (ords.FieldCreditReasonID > -1)
            {
                _paramCreditReasonID = reader.IsDBNull(ords.FieldCreditReasonID) ? null : (int?)reader[ords.FieldCreditReasonID];
            }
            if (ords.FieldSalesRepID > -1)
            {
                _paramSalesRepID = reader.IsDBNull(ords.FieldSalesRepID) ? null : (int?)reader[ords.FieldSalesRepID];
            }
            if (ords.FieldFreightCompanyID > -1)
            {
                _paramFreightCompanyID = reader.IsDBNull(ords.FieldFreightCompanyID) ? null : (int?)reader[ords.FieldFreightCompanyID];
            }
            if (ords.FieldOrderDiscount > -1)
            {
                _paramOrderDiscount = reader.IsDBNull(ords.FieldOrderDiscount) ? null : (decimal?)reader[ords.FieldOrderDiscount];
            }
            if (ords.FieldOrdersLocationID > -1)
            {
                _paramOrdersLocationID = reader.IsDBNull(ords.FieldOrdersLocationID) ? null : (int?)reader[ords.FieldOrdersLocationID];
            }
            if (ords.FieldOrderPrinted > -1)
            {
                _paramOrderPrinted = reader.IsDBNull(ords.FieldOrderPrinted) ? null : (bool?)reader[ords.FieldOrderPrinted];
            }
            if (ords.FieldOrderExportedDate > -1)
            {
                _paramOrderExportedDate = reader.IsDBNull(ords.FieldOrderExportedDate) ? null : (DateTime?)reader[ords.FieldOrderExportedDate];
            }
            if (ords.FieldOrderSource > -1)
            {
                _paramOrderSource = reader.IsDBNull(ords.FieldOrderSource) ? null : (string)reader[ords.FieldOrderSource];
            }
            if (ords.FieldOrderTotalInc > -1)
            {
                _paramOrderTotalInc = reader.IsDBNull(ords.FieldOrderTotalInc) ? null : (decimal?)reader[ords.FieldOrderTotalInc];
            }
            if (ords.FieldOrderCreditID > -1)
            {
                // This identifier is unboxed as decimal?, not int?, so the column must be a
                // decimal or numeric type. An int column would throw InvalidCastException here
                // even though the name looks like an integer key.
                _paramOrderCreditID = reader.IsDBNull(ords.FieldOrderCreditID) ? null : (decimal?)reader[ords.FieldOrderCreditID];
            }
            if (ords.FieldOrderFreshCarton > -1)
            {
                _paramOrderFreshCarton = reader.IsDBNull(ords.FieldOrderFreshCarton) ? null : (int?)reader[ords.FieldOrderFreshCarton];
            }
            if (ords.FieldOrderFrozenCarton > -1)
            {
                _paramOrderFrozenCarton = reader.IsDBNull(ords.FieldOrderFrozenCarton) ? null : (int?)reader[ords.FieldOrderFrozenCarton];
            }
            if (ords.FieldOrderPalletCount > -1)
            {
                _paramOrderPalletCount = reader.IsDBNull(ords.FieldOrderPalletCount) ? null : (int?)reader[ords.FieldOrderPalletCount];
            }
            if (ords.FieldOrderIsFromStore > -1)
            {
                _paramOrderIsFromStore = reader.IsDBNull(ords.FieldOrderIsFromStore) ? null : (bool?)reader[ords.FieldOrderIsFromStore];
            }
            if (ords.FieldOrderCreatedSource > -1)
            {
                _paramOrderCreatedSource = reader.IsDBNull(ords.FieldOrderCreatedSource) ? null : (string)reader[ords.FieldOrderCreatedSource];
            }
            if (ords.FieldOrderIsSync > -1)
            {
                _paramOrderIsSync = reader.IsDBNull(ords.FieldOrderIsSync) ? null : (bool?)reader[ords.FieldOrderIsSync];
            }
            if (ords.FieldOrderExportedProDoc > -1)
            {
                _paramOrderExportedProDoc = reader.IsDBNull(ords.FieldOrderExportedProDoc) ? null : (bool?)reader[ords.FieldOrderExportedProDoc];
            }
            if (ords.FieldOrderExportedDateProDoc > -1)
            {
                _paramOrderExportedDateProDoc = reader.IsDBNull(ords.FieldOrderExportedDateProDoc) ? null : (DateTime?)reader[ords.FieldOrderExportedDateProDoc];
            }
            if (ords.FieldOrderExportedSalesForce > -1)
            {
                _paramOrderExportedSalesForce = reader.IsDBNull(ords.FieldOrderExportedSalesForce) ? null : (bool?)reader[ords.FieldOrderExportedSalesForce];
            }
            if (ords.FieldOrderExportedDateSalesForce > -1)
            {
                _paramOrderExportedDateSalesForce = reader.IsDBNull(ords.FieldOrderExportedDateSalesForce) ? null : (DateTime?)reader[ords.FieldOrderExportedDateSalesForce];
            }
            if (ords.FieldOrderFirstPrintedDateTime > -1)
            {
                _paramOrderFirstPrintedDateTime = reader.IsDBNull(ords.FieldOrderFirstPrintedDateTime) ? null : (DateTime?)reader[ords.FieldOrderFirstPrintedDateTime];
            }
            if (ords.FieldSalesForceOrderSFID > -1)
            {
                _paramSalesForceOrderSFID = reader.IsDBNull(ords.FieldSalesForceOrderSFID) ? null : (string)reader[ords.FieldSalesForceOrderSFID];
            }
            if (ords.FieldIsGroupInvoicing > -1)
            {
                _paramIsGroupInvoicing = reader.IsDBNull(ords.FieldIsGroupInvoicing) ? null : (bool?)reader[ords.FieldIsGroupInvoicing];
            }
            if (ords.FieldOrderMYOBInv > -1)
            {
                _paramOrderMYOBInv = reader.IsDBNull(ords.FieldOrderMYOBInv) ? null : (string)reader[ords.FieldOrderMYOBInv];
            }
            if (ords.FieldOrderRemoteID > -1)
            {
                // A SQL uniqueidentifier column boxes a Guid, which unboxes into Guid? here. NULL
                // gives null rather than Guid.Empty.
                _paramOrderRemoteID = reader.IsDBNull(ords.FieldOrderRemoteID) ? null : (Guid?)reader[ords.FieldOrderRemoteID];
            }
            if (ords.FieldOrderCompanyDiscount > -1)
            {
                _paramOrderCompanyDiscount = reader.IsDBNull(ords.FieldOrderCompanyDiscount) ? null : (decimal?)reader[ords.FieldOrderCompanyDiscount];
            }
            if (ords.FieldOrderPrintedDate > -1)
            {
                _paramOrderPrintedDate = reader.IsDBNull(ords.FieldOrderPrintedDate) ? null : (DateTime?)reader[ords.FieldOrderPrintedDate];
            }
            if (ords.FieldOrderWeightPicked > -1)
            {
                _paramOrderWeightPicked = reader.IsDBNull(ords.FieldOrderWeightPicked) ? null : (decimal?)reader[ords.FieldOrderWeightPicked];
            }
            if (ords.FieldOrderPurchaseOrderNo > -1)
            {
                _paramOrderPurchaseOrderNo = reader.IsDBNull(ords.FieldOrderPurchaseOrderNo) ? null : (string)reader[ords.FieldOrderPurchaseOrderNo];
            }
            if (ords.FieldOrderConNoteNo > -1)
            {
                _paramOrderConNoteNo = reader.IsDBNull(ords.FieldOrderConNoteNo) ? null : (string)reader[ords.FieldOrderConNoteNo];
            }
            if (ords.FieldOrderPOAUploaded > -1)
            {
                _paramOrderPOAUploaded = reader.IsDBNull(ords.FieldOrderPOAUploaded) ? null : (bool?)reader[ords.FieldOrderPOAUploaded];
            }
            if (ords.FieldOrderASNUploaded > -1)
            {
                _paramOrderASNUploaded = reader.IsDBNull(ords.FieldOrderASNUploaded) ? null : (bool?)reader[ords.FieldOrderASNUploaded];
            }
            if (ords.FieldOrderEmailedDate > -1)
            {
                _paramOrderEmailedDate = reader.IsDBNull(ords.FieldOrderEmailedDate) ? null : (DateTime?)reader[ords.FieldOrderEmailedDate];
            }
            if (ords.FieldOrderUpdatedDate > -1)
            {
                _paramOrderUpdatedDate = reader.IsDBNull(ords.FieldOrderUpdatedDate) ? null : (DateTime?)reader[ords.FieldOrderUpdatedDate];
            }
            if (ords.FieldOrderCurrencyCode > -1)
            {
                _paramOrderCurrencyCode = reader.IsDBNull(ords.FieldOrderCurrencyCode) ? null : (string)reader[ords.FieldOrderCurrencyCode];
            }
            if (ords.FieldOrderExchangeRate > -1)
            {
                // Exchange rate and its date and deal number are read separately. A row may carry
                // a rate with a null date or the reverse, and each field simply mirrors its own
                // column.
                _paramOrderExchangeRate = reader.IsDBNull(ords.FieldOrderExchangeRate) ? null : (decimal?)reader[ords.FieldOrderExchangeRate];
            }
            if (ords.FieldOrderExchangeRateDate > -1)
            {
                _paramOrderExchangeRateDate = reader.IsDBNull(ords.FieldOrderExchangeRateDate) ? null : (DateTime?)reader[ords.FieldOrderExchangeRateDate];
            }
            if (ords.FieldOrderExchangeRateDealNumber > -1)
            {
                _paramOrderExchangeRateDealNumber = reader.IsDBNull(ords.FieldOrderExchangeRateDealNumber) ? null : (string)reader[ords.FieldOrderExchangeRateDealNumber];
            }
            if (ords.FieldOrderExchangeRateLocked > -1)
            {
                _paramOrderExchangeRateLocked = reader.IsDBNull(ords.FieldOrderExchangeRateLocked) ? null : (bool?)reader[ords.FieldOrderExchangeRateLocked];
            }
            if (ords.FieldOrderPOReceiveConfirmed > -1)
            {
                _paramOrderPOReceiveConfirmed = reader.IsDBNull(ords.FieldOrderPOReceiveConfirmed) ? null : (bool?)reader[ords.FieldOrderPOReceiveConfirmed];
            }
            if (ords.FieldOrderProcessed > -1)
            {
                _paramOrderProcessed = reader.IsDBNull(ords.FieldOrderProcessed) ? null : (bool?)reader[ords.FieldOrderProcessed];
            }
            if (ords.FieldOrderProcessedDate > -1)
            {
                _paramOrderProcessedDate = reader.IsDBNull(ords.FieldOrderProcessedDate) ? null : (DateTime?)reader[ords.FieldOrderProcessedDate];
            }
            if (ords.FieldOrderEmailed > -1)
            {
                _paramOrderEmailed = reader.IsDBNull(ords.FieldOrderEmailed) ? null : (bool?)reader[ords.FieldOrderEmailed];
            }
            if (ords.FieldOrderASNNumber > -1)
            {
                _paramOrderASNNumber = reader.IsDBNull(ords.FieldOrderASNNumber) ? null : (string)reader[ords.FieldOrderASNNumber];
            }
            if (ords.FieldIncotermID > -1)
            {
                _paramIncotermID = reader.IsDBNull(ords.FieldIncotermID) ? null : (int?)reader[ords.FieldIncotermID];
            }
            if (ords.FieldOrderEmailNotified > -1)
            {
                _paramOrderEmailNotified = reader.IsDBNull(ords.FieldOrderEmailNotified) ? null : (bool?)reader[ords.FieldOrderEmailNotified];
            }
            if (ords.FieldOrderEmailNotifiedDate > -1)
            {
                _paramOrderEmailNotifiedDate = reader.IsDBNull(ords.FieldOrderEmailNotifiedDate) ? null : (DateTime?)reader[ords.FieldOrderEmailNotifiedDate];
            }
            if (ords.FieldOrderApplyFreight > -1)
            {
                _paramOrderApplyFreight = reader.IsDBNull(ords.FieldOrderApplyFreight) ? null : (bool?)reader[ords.FieldOrderApplyFreight];
            }
            if (ords.FieldOrderBuyerCode > -1)
            {
                _paramOrderBuyerCode = reader.IsDBNull(ords.FieldOrderBuyerCode) ? null : (string)reader[ords.FieldOrderBuyerCode];
            }
            if (ords.FieldOrderSupplierCode > -1)
            {
                _paramOrderSupplierCode = reader.IsDBNull(ords.FieldOrderSupplierCode) ? null : (string)reader[ords.FieldOrderSupplierCode];
            }
            if (ords.FieldOrderShipToDCCode > -1)
            {
                _paramOrderShipToDCCode = reader.IsDBNull(ords.FieldOrderShipToDCCode) ? null : (string)reader[ords.FieldOrderShipToDCCode];
            }
            if (ords.FieldOrderVersionNo > -1)
            {
                _paramOrderVersionNo = reader.IsDBNull(ords.FieldOrderVersionNo) ? null : (string)reader[ords.FieldOrderVersionNo];
            }
            if (ords.FieldOrderDeliveryDate > -1)
            {
                _paramOrderDeliveryDate = reader.IsDBNull(ords.FieldOrderDeliveryDate) ? null : (DateTime?)reader[ords.FieldOrderDeliveryDate];
            }
            if (ords.FieldOrderLockMachine > -1)
            {
                _paramOrderLockMachine = reader.IsDBNull(ords.FieldOrderLockMachine) ? null : (string)reader[ords.FieldOrderLockMachine];
            }
            if (ords.FieldOrderLockBy > -1)
            {
                _paramOrderLockBy = reader.IsDBNull(ords.FieldOrderLockBy) ? null : (string)reader[ords.FieldOrderLockBy];
            }
            if (ords.FieldPaymentTermID > -1)
            {
                _paramPaymentTermID = reader.IsDBNull(ords.FieldPaymentTermID) ? null : (int?)reader[ords.FieldPaymentTermID];
            }
            if (ords.FieldOrderCreditDays > -1)
            {
                // Credit days are read as a string, so the column must be a text type. A numeric
                // column would throw on the string cast even when it is not NULL.
                _paramOrderCreditDays = reader.IsDBNull(ords.FieldOrderCreditDays) ? null : (string)reader[ords.FieldOrderCreditDays];
            }
            if (ords.FieldOrderPickSlipPrinted > -1)
            {
                _paramOrderPickSlipPrinted = reader.IsDBNull(ords.FieldOrderPickSlipPrinted) ? null : (bool?)reader[ords.FieldOrderPickSlipPrinted];
            }
            if (ords.FieldOrderPickSlipPrintedDate > -1)
            {
                _paramOrderPickSlipPrintedDate = reader.IsDBNull(ords.FieldOrderPickSlipPrintedDate) ? null : (DateTime?)reader[ords.FieldOrderPickSlipPrintedDate];
            }
            if (ords.FieldOrderExcludeReport > -1)
            {
                // A plain bool cast again, in the middle of nullable ones. A NULL in this column
                // throws, so the table or query must always supply a bit value.
                _paramOrderExcludeReport = (bool)reader[ords.FieldOrderExcludeReport];
            }
            if (ords.FieldOrderPriceReset > -1)
            {
                _paramOrderPriceReset = (bool)reader[ords.FieldOrderPriceReset];
            }
            if (ords.FieldOrderPriceResetDate > -1)
            {
                _paramOrderPriceResetDate = reader.IsDBNull(ords.FieldOrderPriceResetDate) ? null : (DateTime?)reader[ords.FieldOrderPriceResetDate];
            }
            if (ords.FieldExternalOrderID > -1)
            {
                _paramExternalOrderID = reader.IsDBNull(ords.FieldExternalOrderID) ? null : (string)reader[ords.FieldExternalOrderID];
            }
            if (ords.FieldOrderConfirmationSMS > -1)
            {
                // Same non-nullable bool rule as above. The matching date on the next block is
                // nullable, so the flag can be set while the date stays null.
                _paramOrderConfirmationSMS = (bool)reader[ords.FieldOrderConfirmationSMS];
            }
            if (ords.FieldOrderConfirmationSMSDate > -1)
            {
                _paramOrderConfirmationSMSDate = reader.IsDBNull(ords.FieldOrderConfirmationSMSDate) ? null : (DateTime?)reader[ords.FieldOrderConfirmationSMSDate];
            }
            if (ords.FieldOrderExportedBC > -1)
            {
                _paramOrderExportedBC = reader.IsDBNull(ords.FieldOrderExportedBC) ? null : (bool?)reader[ords.FieldOrderExportedBC];
            }
            if (ords.FieldOrderExportedBCDate > -1)
            {
                _paramOrderExportedBCDate = reader.IsDBNull(ords.FieldOrderExportedBCDate) ? null : (DateTime?)reader[ords.FieldOrderExportedBCDate];
            }
            if (ords.FieldOrderManualDiscount > -1)
            {
                // Unboxes to a plain decimal with no NULL check. A NULL discount throws rather
                // than reading as zero.
                _paramOrderManualDiscount = (decimal)reader[ords.FieldOrderManualDiscount];
            }
            if (ords.FieldOrderTypeID > -1)
            {
                // A non-nullable int, read the same way as the order and employee IDs at the top.
                _paramOrderTypeID = (int)reader[ords.FieldOrderTypeID];
            }
            if (ords.FieldLinkedOrderID > -1)
            {
                // Unboxed as long?, so the column must be SQL bigint. An int column boxes an int
                // and would throw here, even though other IDs in this constructor are int.
                _paramLinkedOrderID = reader.IsDBNull(ords.FieldLinkedOrderID) ? null : (long?)reader[ords.FieldLinkedOrderID];
            }
            if (ords.FieldPickUpLocation > -1)
            {
                _paramPickUpLocation = reader.IsDBNull(ords.FieldPickUpLocation) ? null : (string)reader[ords.FieldPickUpLocation];
            }
            if (ords.FieldFuelLevyApplied > -1)
            {
                // A non-nullable bool; NULL throws InvalidCastException.
                _paramFuelLevyApplied = (bool)reader[ords.FieldFuelLevyApplied];
            }
            if (ords.FieldExportedSyrelix > -1)
            {
                _paramExportedSyrelix = reader.IsDBNull(ords.FieldExportedSyrelix) ? null : (bool?)reader[ords.FieldExportedSyrelix];
            }
            if (ords.FieldExportedSyrelixDate > -1)
            {
                _paramExportedSyrelixDate = reader.IsDBNull(ords.FieldExportedSyrelixDate) ? null : (DateTime?)reader[ords.FieldExportedSyrelixDate];
            }
            if (ords.FieldSyrelixOrderLocked > -1)
            {
                // This is the last column read. Nothing validates the resulting field values, so
                // the object holds exactly what the row returned, with nulls wherever the guarded
                // columns were NULL.
                _paramSyrelixOrderLocked = reader.IsDBNull(ords.FieldSyrelixOrderLocked) ? null : (bool?)reader[ords.FieldSyrelixOrderLocked];
            }
        }
    }
}
