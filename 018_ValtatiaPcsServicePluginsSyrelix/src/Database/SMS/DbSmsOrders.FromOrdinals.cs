/*
 * Builds a DbSmsOrders object from the current row of an open SqlDataReader, using a prepared
 * DbSmsOrders.Ordinals set to find each column by position. Each backing field is filled only when
 * its ordinal is above -1, so a query that selects only some columns leaves the other fields at
 * their default values. Columns read behind an IsDBNull check turn SQL NULL into a null nullable
 * value or a null string. The remaining columns are cast directly and must hold a value. The
 * caller must first move the reader onto a row, and the ordinals must describe that same result
 * set's column layout.
 */
using System;
using System.Data.SqlClient;
using System.ComponentModel;

namespace Valtatia.PcsServicePlugins.Syrelix
{
    namespace Database.SMS
    {
        public partial class DbSmsOrders : INotifyPropertyChanged
        {
            /// <summary>
            /// Copies one row into the object's backing fields. The row comes from the reader and
            /// the column positions come from ords, so one Ordinals instance can serve every row of
            /// a result set without a lookup by name per row. An ordinal of -1 means the column is
            /// absent, and its field is skipped. For example, if FieldOrderNote is -1,
            /// _paramOrderNote stays at its default. The fields are assigned directly rather than
            /// through properties, so no PropertyChanged event is raised, and no handler can be
            /// attached while the constructor runs.
            /// </summary>
            public DbSmsOrders(SqlDataReader reader, DbSmsOrders.Ordinals ords)
            {

                // This is a direct cast with no IsDBNull check, so the column is treated as
                // required. For a NULL column the indexer returns DBNull.Value, and unboxing that
                // to int throws InvalidCastException, which ends construction. Unboxing also needs
                // the exact CLR type, so the column must come back as Int32.
                if (ords.FieldOrderID > -1) { _paramOrderID = (int)reader[ords.FieldOrderID]; }


                if (ords.FieldEmployeeID > -1) { _paramEmployeeID = (int)reader[ords.FieldEmployeeID]; }


                // The column must hold a value. A NULL reaches the DateTime unbox as DBNull.Value
                // and throws InvalidCastException instead of producing a default date.
                if (ords.FieldOrderedDate > -1) { _paramOrderedDate = (DateTime)reader[ords.FieldOrderedDate]; }


                // The plain String cast has no null guard. DBNull.Value is not a string, so a NULL
                // in this column throws InvalidCastException rather than giving a null string.
                if (ords.FieldOrderInstructions > -1) { _paramOrderInstructions = (String)reader[ords.FieldOrderInstructions]; }


                // Same required-column rule for flags: a NULL fails the bool unbox, and the
                // underlying column must come back as Boolean.
                if (ords.FieldOrderPackaged > -1) { _paramOrderPackaged = (bool)reader[ords.FieldOrderPackaged]; }


                if (ords.FieldOrderPickup > -1) { _paramOrderPickup = (bool)reader[ords.FieldOrderPickup]; }


                if (ords.FieldOrderCheckoutDate > -1) { _paramOrderCheckoutDate = (DateTime)reader[ords.FieldOrderCheckoutDate]; }


                if (ords.FieldOrderInactive > -1) { _paramOrderInactive = (bool)reader[ords.FieldOrderInactive]; }


                if (ords.FieldOrderNo > -1) { _paramOrderNo = (String)reader[ords.FieldOrderNo]; }


                if (ords.FieldOrderHalfPackaged > -1) { _paramOrderHalfPackaged = (bool)reader[ords.FieldOrderHalfPackaged]; }



                // Here the IsDBNull pattern begins. NULL becomes a null int? and any other value
                // is unboxed as int. The (int?)null cast gives both branches of the conditional
                // the same type. Without it, null and int have no common type under the older
                // typing rules for conditionals.
                if (ords.FieldCompanyID > -1) { _paramCompanyID = reader.IsDBNull(ords.FieldCompanyID) ? (int?)null : (int)reader[ords.FieldCompanyID]; }


                if (ords.FieldOrderNote > -1) { _paramOrderNote = (String)reader[ords.FieldOrderNote]; }


                if (ords.FieldOrderDelivery > -1) { _paramOrderDelivery = (bool)reader[ords.FieldOrderDelivery]; }


                // String fields need no cast on the null branch because String is a reference
                // type, so a plain null already matches the other branch.
                if (ords.FieldOrderAccountID > -1) { _paramOrderAccountID = reader.IsDBNull(ords.FieldOrderAccountID) ? null : (String)reader[ords.FieldOrderAccountID]; }



                // Nullable flag: a NULL gives a null bool?, which keeps "not set" separate from
                // false for code that reads this field.
                if (ords.FieldOrderReady > -1) { _paramOrderReady = reader.IsDBNull(ords.FieldOrderReady) ? (bool?)null : (bool)reader[ords.FieldOrderReady]; }


                if (ords.FieldOrderExported > -1) { _paramOrderExported = reader.IsDBNull(ords.FieldOrderExported) ? (bool?)null : (bool)reader[ords.FieldOrderExported]; }


                if (ords.FieldOrderHookCount > -1) { _paramOrderHookCount = reader.IsDBNull(ords.FieldOrderHookCount) ? (int?)null : (int)reader[ords.FieldOrderHookCount]; }


                if (ords.FieldOrderCartonCount > -1) { _paramOrderCartonCount = reader.IsDBNull(ords.FieldOrderCartonCount) ? (int?)null : (int)reader[ords.FieldOrderCartonCount]; }


                if (ords.FieldOrderSlip > -1) { _paramOrderSlip = reader.IsDBNull(ords.FieldOrderSlip) ? (bool?)null : (bool)reader[ords.FieldOrderSlip]; }


                // DateTime? follows the same pattern. A NULL column gives null here, while a
                // direct cast would throw.
                if (ords.FieldOrderLockDateTime > -1) { _paramOrderLockDateTime = reader.IsDBNull(ords.FieldOrderLockDateTime) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderLockDateTime]; }


                if (ords.FieldOrderLocked > -1) { _paramOrderLocked = reader.IsDBNull(ords.FieldOrderLocked) ? (bool?)null : (bool)reader[ords.FieldOrderLocked]; }


                if (ords.FieldOrderUploaded > -1) { _paramOrderUploaded = reader.IsDBNull(ords.FieldOrderUploaded) ? (bool?)null : (bool)reader[ords.FieldOrderUploaded]; }


                if (ords.FieldOrderUpdatePackedDate > -1) { _paramOrderUpdatePackedDate = reader.IsDBNull(ords.FieldOrderUpdatePackedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderUpdatePackedDate]; }


                // Decimal fields are unboxed as decimal, so the column must come back as Decimal,
                // as SQL decimal, numeric or money do. A float column would come back as Double
                // and fail the unbox.
                if (ords.FieldOrderItemsOrdered > -1) { _paramOrderItemsOrdered = reader.IsDBNull(ords.FieldOrderItemsOrdered) ? (decimal?)null : (decimal)reader[ords.FieldOrderItemsOrdered]; }


                if (ords.FieldOrderItemsPicked > -1) { _paramOrderItemsPicked = reader.IsDBNull(ords.FieldOrderItemsPicked) ? (decimal?)null : (decimal)reader[ords.FieldOrderItemsPicked]; }


                if (ords.FieldOrderTotal > -1) { _paramOrderTotal = reader.IsDBNull(ords.FieldOrderTotal) ? (decimal?)null : (decimal)reader[ords.FieldOrderTotal]; }


                if (ords.FieldCreditInvoiceNum > -1) { _paramCreditInvoiceNum = reader.IsDBNull(ords.FieldCreditInvoiceNum) ? null : (String)reader[ords.FieldCreditInvoiceNum]; }


                if (ords.FieldCreditNote > -1) { _paramCreditNote = reader.IsDBNull(ords.FieldCreditNote) ? null : (String)reader[ords.FieldCreditNote]; }


                if (ords.FieldCreditReasonID > -1) { _paramCreditReasonID = reader.IsDBNull(ords.FieldCreditReasonID) ? (int?)null : (int)reader[ords.FieldCreditReasonID]; }


                if (ords.FieldSalesRepID > -1) { _paramSalesRepID = reader.IsDBNull(ords.FieldSalesRepID) ? (int?)null : (int)reader[ords.FieldSalesRepID]; }


                if (ords.FieldFreightCompanyID > -1) { _paramFreightCompanyID = reader.IsDBNull(ords.FieldFreightCompanyID) ? (int?)null : (int)reader[ords.FieldFreightCompanyID]; }


                if (ords.FieldOrderDiscount > -1) { _paramOrderDiscount = reader.IsDBNull(ords.FieldOrderDiscount) ? (decimal?)null : (decimal)reader[ords.FieldOrderDiscount]; }


                if (ords.FieldOrdersLocationID > -1) { _paramOrdersLocationID = reader.IsDBNull(ords.FieldOrdersLocationID) ? (int?)null : (int)reader[ords.FieldOrdersLocationID]; }


                if (ords.FieldOrderPrinted > -1) { _paramOrderPrinted = reader.IsDBNull(ords.FieldOrderPrinted) ? (bool?)null : (bool)reader[ords.FieldOrderPrinted]; }


                if (ords.FieldOrderExportedDate > -1) { _paramOrderExportedDate = reader.IsDBNull(ords.FieldOrderExportedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedDate]; }


                if (ords.FieldOrderSource > -1) { _paramOrderSource = reader.IsDBNull(ords.FieldOrderSource) ? null : (String)reader[ords.FieldOrderSource]; }


                if (ords.FieldOrderTotalInc > -1) { _paramOrderTotalInc = reader.IsDBNull(ords.FieldOrderTotalInc) ? (decimal?)null : (decimal)reader[ords.FieldOrderTotalInc]; }


                // OrderCreditID is read as decimal? rather than an integer type. The unbox
                // succeeds only when the column comes back as Decimal.
                if (ords.FieldOrderCreditID > -1) { _paramOrderCreditID = reader.IsDBNull(ords.FieldOrderCreditID) ? (decimal?)null : (decimal)reader[ords.FieldOrderCreditID]; }


                if (ords.FieldOrderFreshCarton > -1) { _paramOrderFreshCarton = reader.IsDBNull(ords.FieldOrderFreshCarton) ? (int?)null : (int)reader[ords.FieldOrderFreshCarton]; }


                if (ords.FieldOrderFrozenCarton > -1) { _paramOrderFrozenCarton = reader.IsDBNull(ords.FieldOrderFrozenCarton) ? (int?)null : (int)reader[ords.FieldOrderFrozenCarton]; }


                if (ords.FieldOrderPalletCount > -1) { _paramOrderPalletCount = reader.IsDBNull(ords.FieldOrderPalletCount) ? (int?)null : (int)reader[ords.FieldOrderPalletCount]; }


                if (ords.FieldOrderIsFromStore > -1) { _paramOrderIsFromStore = reader.IsDBNull(ords.FieldOrderIsFromStore) ? (bool?)null : (bool)reader[ords.FieldOrderIsFromStore]; }


                if (ords.FieldOrderCreatedSource > -1) { _paramOrderCreatedSource = reader.IsDBNull(ords.FieldOrderCreatedSource) ? null : (String)reader[ords.FieldOrderCreatedSource]; }


                if (ords.FieldOrderIsSync > -1) { _paramOrderIsSync = reader.IsDBNull(ords.FieldOrderIsSync) ? (bool?)null : (bool)reader[ords.FieldOrderIsSync]; }


                if (ords.FieldOrderExportedProDoc > -1) { _paramOrderExportedProDoc = reader.IsDBNull(ords.FieldOrderExportedProDoc) ? (bool?)null : (bool)reader[ords.FieldOrderExportedProDoc]; }


                if (ords.FieldOrderExportedDateProDoc > -1) { _paramOrderExportedDateProDoc = reader.IsDBNull(ords.FieldOrderExportedDateProDoc) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedDateProDoc]; }


                if (ords.FieldOrderExportedSalesForce > -1) { _paramOrderExportedSalesForce = reader.IsDBNull(ords.FieldOrderExportedSalesForce) ? (bool?)null : (bool)reader[ords.FieldOrderExportedSalesForce]; }


                if (ords.FieldOrderExportedDateSalesForce > -1) { _paramOrderExportedDateSalesForce = reader.IsDBNull(ords.FieldOrderExportedDateSalesForce) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedDateSalesForce]; }


                if (ords.FieldOrderFirstPrintedDateTime > -1) { _paramOrderFirstPrintedDateTime = reader.IsDBNull(ords.FieldOrderFirstPrintedDateTime) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderFirstPrintedDateTime]; }


                if (ords.FieldSalesForceOrderSFID > -1) { _paramSalesForceOrderSFID = reader.IsDBNull(ords.FieldSalesForceOrderSFID) ? null : (String)reader[ords.FieldSalesForceOrderSFID]; }


                if (ords.FieldIsGroupInvoicing > -1) { _paramIsGroupInvoicing = reader.IsDBNull(ords.FieldIsGroupInvoicing) ? (bool?)null : (bool)reader[ords.FieldIsGroupInvoicing]; }


                if (ords.FieldOrderMYOBInv > -1) { _paramOrderMYOBInv = reader.IsDBNull(ords.FieldOrderMYOBInv) ? null : (String)reader[ords.FieldOrderMYOBInv]; }


                // A Guid unbox needs a uniqueidentifier column, which the reader returns as Guid.
                // A NULL gives a null Guid? instead of Guid.Empty.
                if (ords.FieldOrderRemoteID > -1) { _paramOrderRemoteID = reader.IsDBNull(ords.FieldOrderRemoteID) ? (Guid?)null : (Guid)reader[ords.FieldOrderRemoteID]; }


                if (ords.FieldOrderCompanyDiscount > -1) { _paramOrderCompanyDiscount = reader.IsDBNull(ords.FieldOrderCompanyDiscount) ? (decimal?)null : (decimal)reader[ords.FieldOrderCompanyDiscount]; }


                if (ords.FieldOrderPrintedDate > -1) { _paramOrderPrintedDate = reader.IsDBNull(ords.FieldOrderPrintedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderPrintedDate]; }


                if (ords.FieldOrderWeightPicked > -1) { _paramOrderWeightPicked = reader.IsDBNull(ords.FieldOrderWeightPicked) ? (decimal?)null : (decimal)reader[ords.FieldOrderWeightPicked]; }


                if (ords.FieldOrderPurchaseOrderNo > -1) { _paramOrderPurchaseOrderNo = reader.IsDBNull(ords.FieldOrderPurchaseOrderNo) ? null : (String)reader[ords.FieldOrderPurchaseOrderNo]; }


                if (ords.FieldOrderConNoteNo > -1) { _paramOrderConNoteNo = reader.IsDBNull(ords.FieldOrderConNoteNo) ? null : (String)reader[ords.FieldOrderConNoteNo]; }


                if (ords.FieldOrderPOAUploaded > -1) { _paramOrderPOAUploaded = reader.IsDBNull(ords.FieldOrderPOAUploaded) ? (bool?)null : (bool)reader[ords.FieldOrderPOAUploaded]; }


                if (ords.FieldOrderASNUploaded > -1) { _paramOrderASNUploaded = reader.IsDBNull(ords.FieldOrderASNUploaded) ? (bool?)null : (bool)reader[ords.FieldOrderASNUploaded]; }


                if (ords.FieldOrderEmailedDate > -1) { _paramOrderEmailedDate = reader.IsDBNull(ords.FieldOrderEmailedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderEmailedDate]; }


                if (ords.FieldOrderUpdatedDate > -1) { _paramOrderUpdatedDate = reader.IsDBNull(ords.FieldOrderUpdatedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderUpdatedDate]; }


                if (ords.FieldOrderCurrencyCode > -1) { _paramOrderCurrencyCode = reader.IsDBNull(ords.FieldOrderCurrencyCode) ? null : (String)reader[ords.FieldOrderCurrencyCode]; }


                // The exchange rate keeps the column's decimal value as read, with no rounding or
                // conversion, and NULL stays null instead of becoming zero.
                if (ords.FieldOrderExchangeRate > -1) { _paramOrderExchangeRate = reader.IsDBNull(ords.FieldOrderExchangeRate) ? (decimal?)null : (decimal)reader[ords.FieldOrderExchangeRate]; }


                if (ords.FieldOrderExchangeRateDate > -1) { _paramOrderExchangeRateDate = reader.IsDBNull(ords.FieldOrderExchangeRateDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExchangeRateDate]; }


                if (ords.FieldOrderExchangeRateDealNumber > -1) { _paramOrderExchangeRateDealNumber = reader.IsDBNull(ords.FieldOrderExchangeRateDealNumber) ? null : (String)reader[ords.FieldOrderExchangeRateDealNumber]; }


                if (ords.FieldOrderExchangeRateLocked > -1) { _paramOrderExchangeRateLocked = reader.IsDBNull(ords.FieldOrderExchangeRateLocked) ? (bool?)null : (bool)reader[ords.FieldOrderExchangeRateLocked]; }


                if (ords.FieldOrderPOReceiveConfirmed > -1) { _paramOrderPOReceiveConfirmed = reader.IsDBNull(ords.FieldOrderPOReceiveConfirmed) ? (bool?)null : (bool)reader[ords.FieldOrderPOReceiveConfirmed]; }


                if (ords.FieldOrderProcessed > -1) { _paramOrderProcessed = reader.IsDBNull(ords.FieldOrderProcessed) ? (bool?)null : (bool)reader[ords.FieldOrderProcessed]; }


                if (ords.FieldOrderProcessedDate > -1) { _paramOrderProcessedDate = reader.IsDBNull(ords.FieldOrderProcessedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderProcessedDate]; }


                if (ords.FieldOrderEmailed > -1) { _paramOrderEmailed = reader.IsDBNull(ords.FieldOrderEmailed) ? (bool?)null : (bool)reader[ords.FieldOrderEmailed]; }


                if (ords.FieldOrderASNNumber > -1) { _paramOrderASNNumber = reader.IsDBNull(ords.FieldOrderASNNumber) ? null : (String)reader[ords.FieldOrderASNNumber]; }


                if (ords.FieldIncotermID > -1) { _paramIncotermID = reader.IsDBNull(ords.FieldIncotermID) ? (int?)null : (int)reader[ords.FieldIncotermID]; }


                if (ords.FieldOrderEmailNotified > -1) { _paramOrderEmailNotified = reader.IsDBNull(ords.FieldOrderEmailNotified) ? (bool?)null : (bool)reader[ords.FieldOrderEmailNotified]; }


                if (ords.FieldOrderEmailNotifiedDate > -1) { _paramOrderEmailNotifiedDate = reader.IsDBNull(ords.FieldOrderEmailNotifiedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderEmailNotifiedDate]; }


                if (ords.FieldOrderApplyFreight > -1) { _paramOrderApplyFreight = reader.IsDBNull(ords.FieldOrderApplyFreight) ? (bool?)null : (bool)reader[ords.FieldOrderApplyFreight]; }


                if (ords.FieldOrderBuyerCode > -1) { _paramOrderBuyerCode = reader.IsDBNull(ords.FieldOrderBuyerCode) ? null : (String)reader[ords.FieldOrderBuyerCode]; }


                if (ords.FieldOrderSupplierCode > -1) { _paramOrderSupplierCode = reader.IsDBNull(ords.FieldOrderSupplierCode) ? null : (String)reader[ords.FieldOrderSupplierCode]; }


                if (ords.FieldOrderShipToDCCode > -1) { _paramOrderShipToDCCode = reader.IsDBNull(ords.FieldOrderShipToDCCode) ? null : (String)reader[ords.FieldOrderShipToDCCode]; }


                if (ords.FieldOrderVersionNo > -1) { _paramOrderVersionNo = reader.IsDBNull(ords.FieldOrderVersionNo) ? null : (String)reader[ords.FieldOrderVersionNo]; }


                if (ords.FieldOrderDeliveryDate > -1) { _paramOrderDeliveryDate = reader.IsDBNull(ords.FieldOrderDeliveryDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderDeliveryDate]; }


                if (ords.FieldOrderLockMachine > -1) { _paramOrderLockMachine = reader.IsDBNull(ords.FieldOrderLockMachine) ? null : (String)reader[ords.FieldOrderLockMachine]; }


                if (ords.FieldOrderLockBy > -1) { _paramOrderLockBy = reader.IsDBNull(ords.FieldOrderLockBy) ? null : (String)reader[ords.FieldOrderLockBy]; }


                if (ords.FieldPaymentTermID > -1) { _paramPaymentTermID = reader.IsDBNull(ords.FieldPaymentTermID) ? (int?)null : (int)reader[ords.FieldPaymentTermID]; }


                // OrderCreditDays is held as a string, not a number. A NULL gives null, and any
                // text in the column is copied unchanged.
                if (ords.FieldOrderCreditDays > -1) { _paramOrderCreditDays = reader.IsDBNull(ords.FieldOrderCreditDays) ? null : (String)reader[ords.FieldOrderCreditDays]; }


                if (ords.FieldOrderPickSlipPrinted > -1) { _paramOrderPickSlipPrinted = reader.IsDBNull(ords.FieldOrderPickSlipPrinted) ? (bool?)null : (bool)reader[ords.FieldOrderPickSlipPrinted]; }


                if (ords.FieldOrderPickSlipPrintedDate > -1) { _paramOrderPickSlipPrintedDate = reader.IsDBNull(ords.FieldOrderPickSlipPrintedDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderPickSlipPrintedDate]; }


                // The pattern switches back to a direct cast. This flag is treated as required,
                // and a NULL throws InvalidCastException instead of becoming false.
                if (ords.FieldOrderExcludeReport > -1) { _paramOrderExcludeReport = (bool)reader[ords.FieldOrderExcludeReport]; }


                // OrderPriceReset is read as a required bool, while the matching
                // OrderPriceResetDate on the next entry is nullable. So the flag must always be
                // present even when no reset date is stored.
                if (ords.FieldOrderPriceReset > -1) { _paramOrderPriceReset = (bool)reader[ords.FieldOrderPriceReset]; }


                if (ords.FieldOrderPriceResetDate > -1) { _paramOrderPriceResetDate = reader.IsDBNull(ords.FieldOrderPriceResetDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderPriceResetDate]; }


                if (ords.FieldExternalOrderID > -1) { _paramExternalOrderID = reader.IsDBNull(ords.FieldExternalOrderID) ? null : (String)reader[ords.FieldExternalOrderID]; }


                // The confirmation flag is required, but its date, read next, may be NULL. A row
                // can therefore carry a flag with no date, and the nullable date field keeps that
                // case.
                if (ords.FieldOrderConfirmationSMS > -1) { _paramOrderConfirmationSMS = (bool)reader[ords.FieldOrderConfirmationSMS]; }


                if (ords.FieldOrderConfirmationSMSDate > -1) { _paramOrderConfirmationSMSDate = reader.IsDBNull(ords.FieldOrderConfirmationSMSDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderConfirmationSMSDate]; }


                if (ords.FieldOrderExportedBC > -1) { _paramOrderExportedBC = reader.IsDBNull(ords.FieldOrderExportedBC) ? (bool?)null : (bool)reader[ords.FieldOrderExportedBC]; }


                if (ords.FieldOrderExportedBCDate > -1) { _paramOrderExportedBCDate = reader.IsDBNull(ords.FieldOrderExportedBCDate) ? (DateTime?)null : (DateTime)reader[ords.FieldOrderExportedBCDate]; }


                // OrderManualDiscount is read as a required decimal, unlike OrderDiscount and
                // OrderCompanyDiscount, which accept NULL. A NULL here throws
                // InvalidCastException.
                if (ords.FieldOrderManualDiscount > -1) { _paramOrderManualDiscount = (decimal)reader[ords.FieldOrderManualDiscount]; }


                // The order type is required. A NULL, or a column that comes back as anything
                // other than Int32, fails the unbox and stops construction.
                if (ords.FieldOrderTypeID > -1) { _paramOrderTypeID = (int)reader[ords.FieldOrderTypeID]; }


                // LinkedOrderID is unboxed as long, so the column must come back as Int64, as a
                // SQL bigint does. An int column would throw InvalidCastException even though the
                // value would fit.
                if (ords.FieldLinkedOrderID > -1) { _paramLinkedOrderID = reader.IsDBNull(ords.FieldLinkedOrderID) ? (long?)null : (long)reader[ords.FieldLinkedOrderID]; }


                if (ords.FieldPickUpLocation > -1) { _paramPickUpLocation = reader.IsDBNull(ords.FieldPickUpLocation) ? null : (String)reader[ords.FieldPickUpLocation]; }


                // FuelLevyApplied is a required bool, so a NULL throws rather than being read as
                // false.
                if (ords.FieldFuelLevyApplied > -1) { _paramFuelLevyApplied = (bool)reader[ords.FieldFuelLevyApplied]; }


                // The Syrelix export flag is nullable. Null, false and true stay three separate
                // states for any code that checks whether the order has been exported.
                if (ords.FieldExportedSyrelix > -1) { _paramExportedSyrelix = reader.IsDBNull(ords.FieldExportedSyrelix) ? (bool?)null : (bool)reader[ords.FieldExportedSyrelix]; }


                if (ords.FieldExportedSyrelixDate > -1) { _paramExportedSyrelixDate = reader.IsDBNull(ords.FieldExportedSyrelixDate) ? (DateTime?)null : (DateTime)reader[ords.FieldExportedSyrelixDate]; }


                if (ords.FieldSyrelixOrderLocked > -1) { _paramSyrelixOrderLocked = reader.IsDBNull(ords.FieldSyrelixOrderLocked) ? (bool?)null : (bool)reader[ords.FieldSyrelixOrderLocked]; }


                // This is the last column read. The order of these steps does not matter because
                // each one reads its own ordinal and writes its own field. A new column needs an
                // ordinal on Ordinals and a matching guarded read here.
                if (ords.FieldSyrelixOrderDelayTimeStamp > -1) { _paramSyrelixOrderDelayTimeStamp = reader.IsDBNull(ords.FieldSyrelixOrderDelayTimeStamp) ? (DateTime?)null : (DateTime)reader[ords.FieldSyrelixOrderDelayTimeStamp]; }
            }
        }
    }
}
