/*
 * Builds an order object from the row a SqlDataReader currently points at, copying each selected
 * column into its backing field. Every column is optional. oOrdinals supplies a column position
 * for each field, and a position of -1 means the result set lacks that column, so the field keeps
 * its type default. Present columns are converted with the Visual Basic runtime Conversions
 * helpers. Most nullable columns are first tested with IsDBNull and become null, while a handful
 * of non-nullable fields are read unguarded and need a value in every row that selects them. The
 * reader is only read here, never advanced or closed, so the caller owns its lifetime and row
 * position.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using Microsoft.VisualBasic.CompilerServices;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrder : INotifyPropertyChanged
    {
        /// <summary>
        /// Reads only the current row, so the caller must already have called Read and got true,
        /// and must keep the reader open until this returns. Values go straight into backing fields
        /// rather than through property setters, so no PropertyChanged notification is raised while
        /// loading. The positions in oOrdinals must describe the same result set as drReader; a
        /// position from another query would load the wrong column or fail conversion. A column
        /// absent from the query leaves its field at default: 0 for int, false for bool,
        /// DateTime.MinValue for DateTime, and null for strings and nullable types.
        /// </summary>
        public DbSmsOrder(SqlDataReader drReader, Ordinals oOrdinals)
        {
            // The test is greater than -1 rather than greater than 0 because ordinal 0 is a real
            // position, the first column of the result set; the same rule applies to every block
            // below.
            if (oOrdinals.FieldOrderID > -1)
            {
                // There is no IsDBNull check here, so OrderID must hold a value in every row that
                // selects it. Conversions.ToInteger also accepts other numeric types and rounds
                // halves to the even neighbour, so a decimal 2.5 would load as 2 and 3.5 as 4.
                m_intOrderID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderID]);
            }

            if (oOrdinals.FieldEmployeeID > -1)
            {
                // Read unguarded like OrderID: this code maps only a missing column to 0, never a
                // NULL value in the row.
                m_intEmployeeID = Conversions.ToInteger(drReader[oOrdinals.FieldEmployeeID]);
            }

            if (oOrdinals.FieldOrderedDate > -1)
            {
                // The field is a plain DateTime, so it holds DateTime.MinValue only when the
                // column is absent; a NULL in the row is not guarded against here.
                m_dOrderedDate = Conversions.ToDate(drReader[oOrdinals.FieldOrderedDate]);
            }

            if (oOrdinals.FieldOrderInstructions > -1)
            {
                // Instructions are read without the IsDBNull guard that the later string columns
                // use, so the query must not return NULL in this column.
                m_strOrderInstructions = Conversions.ToString(drReader[oOrdinals.FieldOrderInstructions]);
            }

            if (oOrdinals.FieldOrderPackaged > -1)
            {
                // Conversions.ToBoolean takes a bit column as its boolean value and also treats
                // any nonzero number as true and 0 as false, so an int column holding 0 or 1 loads
                // the same way.
                m_blnOrderPackaged = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPackaged]);
            }

            if (oOrdinals.FieldOrderPickup > -1)
            {
                // Plain bool read unguarded: the field stays false only when the column is missing
                // from the query.
                m_blnOrderPickup = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPickup]);
            }

            if (oOrdinals.FieldOrderCheckoutDate > -1)
            {
                // Checkout date is a non-nullable DateTime read without a NULL guard, unlike the
                // later nullable date columns.
                m_dOrderCheckoutDate = Conversions.ToDate(drReader[oOrdinals.FieldOrderCheckoutDate]);
            }

            if (oOrdinals.FieldOrderInactive > -1)
            {
                // Inactive flag, read like the other unguarded bools above.
                m_blnOrderInactive = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderInactive]);
            }

            if (oOrdinals.FieldOrderNo > -1)
            {
                // Order number is a string read without the IsDBNull guard, so it relies on a
                // non-NULL value in each row.
                m_strOrderNo = Conversions.ToString(drReader[oOrdinals.FieldOrderNo]);
            }

            if (oOrdinals.FieldOrderHalfPackaged > -1)
            {
                // Half-packaged flag, unguarded like the packaged flag above.
                m_blnOrderHalfPackaged = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderHalfPackaged]);
            }

            if (oOrdinals.FieldCompanyID > -1)
            {
                // IsDBNull is asked before the value is touched, and a NULL CompanyID becomes an
                // empty int? rather than 0, so a row with no company stays distinguishable from
                // company 0.
                m_intCompanyID = drReader.IsDBNull(oOrdinals.FieldCompanyID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldCompanyID]);
            }

            if (oOrdinals.FieldOrderNote > -1)
            {
                // The note is read unguarded, unlike the account ID below, which goes through the
                // IsDBNull guard.
                m_strOrderNote = Conversions.ToString(drReader[oOrdinals.FieldOrderNote]);
            }

            if (oOrdinals.FieldOrderDelivery > -1)
            {
                // Delivery flag, plain bool read unguarded.
                m_blnOrderDelivery = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderDelivery]);
            }

            if (oOrdinals.FieldOrderAccountID > -1)
            {
                // For nullable strings the conditional hands null instead of DBNull.Value to
                // Conversions.ToString, which returns null for a null argument, so a NULL column
                // loads as null rather than as an empty string.
                m_strOrderAccountID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderAccountID) ? null : drReader[oOrdinals.FieldOrderAccountID]);
            }

            if (oOrdinals.FieldOrderReady > -1)
            {
                // Nullable bools keep three states: true, false, and null when the row holds NULL,
                // so an unset flag is not mistaken for false.
                m_blnOrderReady = drReader.IsDBNull(oOrdinals.FieldOrderReady) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderReady]);
            }

            if (oOrdinals.FieldOrderExported > -1)
            {
                // Exported flag follows the same three-state rule as the ready flag.
                m_blnOrderExported = drReader.IsDBNull(oOrdinals.FieldOrderExported) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExported]);
            }

            if (oOrdinals.FieldOrderHookCount > -1)
            {
                // A NULL hook count loads as null rather than 0, so an uncounted order stays
                // distinguishable from one counted at zero.
                m_intOrderHookCount = drReader.IsDBNull(oOrdinals.FieldOrderHookCount) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldOrderHookCount]);
            }

            if (oOrdinals.FieldOrderCartonCount > -1)
            {
                // Carton count follows the same null-versus-zero rule as the hook count.
                m_intOrderCartonCount = drReader.IsDBNull(oOrdinals.FieldOrderCartonCount) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldOrderCartonCount]);
            }

            if (oOrdinals.FieldOrderSlip > -1)
            {
                // Slip flag, three-state like the other nullable bools.
                m_blnOrderSlip = drReader.IsDBNull(oOrdinals.FieldOrderSlip) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderSlip]);
            }

            if (oOrdinals.FieldOrderLockDateTime > -1)
            {
                // A NULL lock time becomes an empty DateTime? rather than DateTime.MinValue, so
                // the absence of a lock is not mistaken for a real timestamp.
                m_dOrderLockDateTime = drReader.IsDBNull(oOrdinals.FieldOrderLockDateTime) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderLockDateTime]);
            }

            if (oOrdinals.FieldOrderLocked > -1)
            {
                // Locked flag, kept nullable so a NULL in the row stays null.
                m_blnOrderLocked = drReader.IsDBNull(oOrdinals.FieldOrderLocked) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderLocked]);
            }

            if (oOrdinals.FieldOrderUploaded > -1)
            {
                // Uploaded flag, three-state.
                m_blnOrderUploaded = drReader.IsDBNull(oOrdinals.FieldOrderUploaded) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderUploaded]);
            }

            if (oOrdinals.FieldOrderUpdatePackedDate > -1)
            {
                // Packed-update date, nullable like the lock time.
                m_dOrderUpdatePackedDate = drReader.IsDBNull(oOrdinals.FieldOrderUpdatePackedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderUpdatePackedDate]);
            }

            if (oOrdinals.FieldOrderItemsOrdered > -1)
            {
                // Conversions.ToDecimal keeps any fraction, so a value of 12.5 items loads as
                // 12.5; a NULL becomes null, not 0.
                m_decOrderItemsOrdered = drReader.IsDBNull(oOrdinals.FieldOrderItemsOrdered) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemsOrdered]);
            }

            if (oOrdinals.FieldOrderItemsPicked > -1)
            {
                // Picked quantity, converted like the ordered quantity.
                m_decOrderItemsPicked = drReader.IsDBNull(oOrdinals.FieldOrderItemsPicked) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderItemsPicked]);
            }

            if (oOrdinals.FieldOrderTotal > -1)
            {
                // Order total, nullable decimal; a NULL total stays null rather than becoming 0.
                m_decOrderTotal = drReader.IsDBNull(oOrdinals.FieldOrderTotal) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderTotal]);
            }

            if (oOrdinals.FieldCreditInvoiceNum > -1)
            {
                // Credit invoice number uses the same null-in, null-out string pattern as the
                // account ID.
                m_strCreditInvoiceNum = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCreditInvoiceNum) ? null : drReader[oOrdinals.FieldCreditInvoiceNum]);
            }

            if (oOrdinals.FieldCreditNote > -1)
            {
                // Credit note text, nullable string.
                m_strCreditNote = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldCreditNote) ? null : drReader[oOrdinals.FieldCreditNote]);
            }

            if (oOrdinals.FieldCreditReasonID > -1)
            {
                // Credit reason, nullable int.
                m_intCreditReasonID = drReader.IsDBNull(oOrdinals.FieldCreditReasonID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldCreditReasonID]);
            }

            if (oOrdinals.FieldSalesRepID > -1)
            {
                // Sales rep, nullable int; NULL means no rep rather than ID 0.
                m_intSalesRepID = drReader.IsDBNull(oOrdinals.FieldSalesRepID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldSalesRepID]);
            }

            if (oOrdinals.FieldFreightCompanyID > -1)
            {
                // Freight company, nullable int.
                m_intFreightCompanyID = drReader.IsDBNull(oOrdinals.FieldFreightCompanyID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldFreightCompanyID]);
            }

            if (oOrdinals.FieldOrderDiscount > -1)
            {
                // Discount, nullable decimal, so an absent discount is null rather than 0.
                m_decOrderDiscount = drReader.IsDBNull(oOrdinals.FieldOrderDiscount) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderDiscount]);
            }

            if (oOrdinals.FieldOrdersLocationID > -1)
            {
                // Location, nullable int.
                m_intOrdersLocationID = drReader.IsDBNull(oOrdinals.FieldOrdersLocationID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldOrdersLocationID]);
            }

            if (oOrdinals.FieldOrderPrinted > -1)
            {
                // Printed flag, three-state.
                m_blnOrderPrinted = drReader.IsDBNull(oOrdinals.FieldOrderPrinted) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPrinted]);
            }

            if (oOrdinals.FieldOrderExportedDate > -1)
            {
                // Export date stays null when the row holds NULL, rather than taking
                // DateTime.MinValue.
                m_dOrderExportedDate = drReader.IsDBNull(oOrdinals.FieldOrderExportedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedDate]);
            }

            if (oOrdinals.FieldOrderSource > -1)
            {
                // Source text, nullable string.
                m_strOrderSource = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderSource) ? null : drReader[oOrdinals.FieldOrderSource]);
            }

            if (oOrdinals.FieldOrderTotalInc > -1)
            {
                // Tax-inclusive total, nullable decimal like the plain total.
                m_decOrderTotalInc = drReader.IsDBNull(oOrdinals.FieldOrderTotalInc) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderTotalInc]);
            }

            if (oOrdinals.FieldOrderCreditID > -1)
            {
                // Held as decimal? and converted with ToDecimal, so it follows the nullable
                // decimal pattern rather than the int ID pattern.
                m_decOrderCreditID = drReader.IsDBNull(oOrdinals.FieldOrderCreditID) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderCreditID]);
            }

            if (oOrdinals.FieldOrderFreshCarton > -1)
            {
                // Fresh carton count, nullable int.
                m_intOrderFreshCarton = drReader.IsDBNull(oOrdinals.FieldOrderFreshCarton) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldOrderFreshCarton]);
            }

            if (oOrdinals.FieldOrderFrozenCarton > -1)
            {
                // Frozen carton count, nullable int.
                m_intOrderFrozenCarton = drReader.IsDBNull(oOrdinals.FieldOrderFrozenCarton) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldOrderFrozenCarton]);
            }

            if (oOrdinals.FieldOrderPalletCount > -1)
            {
                // Pallet count, nullable int.
                m_intOrderPalletCount = drReader.IsDBNull(oOrdinals.FieldOrderPalletCount) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldOrderPalletCount]);
            }

            if (oOrdinals.FieldOrderIsFromStore > -1)
            {
                // From-store flag, three-state.
                m_blnOrderIsFromStore = drReader.IsDBNull(oOrdinals.FieldOrderIsFromStore) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderIsFromStore]);
            }

            if (oOrdinals.FieldOrderCreatedSource > -1)
            {
                // Created-source text, nullable string.
                m_strOrderCreatedSource = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderCreatedSource) ? null : drReader[oOrdinals.FieldOrderCreatedSource]);
            }

            if (oOrdinals.FieldOrderIsSync > -1)
            {
                // Sync flag, three-state.
                m_blnOrderIsSync = drReader.IsDBNull(oOrdinals.FieldOrderIsSync) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderIsSync]);
            }

            if (oOrdinals.FieldOrderExportedProDoc > -1)
            {
                // The ProDoc export flag and its date below are loaded independently, so either
                // can be null while the other holds a value.
                m_blnOrderExportedProDoc = drReader.IsDBNull(oOrdinals.FieldOrderExportedProDoc) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExportedProDoc]);
            }

            if (oOrdinals.FieldOrderExportedDateProDoc > -1)
            {
                // ProDoc export date, nullable DateTime.
                m_dOrderExportedDateProDoc = drReader.IsDBNull(oOrdinals.FieldOrderExportedDateProDoc) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedDateProDoc]);
            }

            if (oOrdinals.FieldOrderExportedSalesForce > -1)
            {
                // The SalesForce export flag and date likewise load independently of each other.
                m_blnOrderExportedSalesForce = drReader.IsDBNull(oOrdinals.FieldOrderExportedSalesForce) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExportedSalesForce]);
            }

            if (oOrdinals.FieldOrderExportedDateSalesForce > -1)
            {
                // SalesForce export date, nullable DateTime.
                m_dOrderExportedDateSalesForce = drReader.IsDBNull(oOrdinals.FieldOrderExportedDateSalesForce) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedDateSalesForce]);
            }

            if (oOrdinals.FieldOrderFirstPrintedDateTime > -1)
            {
                // First-printed time, nullable DateTime, separate from the printed date loaded
                // further down.
                m_dOrderFirstPrintedDateTime = drReader.IsDBNull(oOrdinals.FieldOrderFirstPrintedDateTime) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderFirstPrintedDateTime]);
            }

            if (oOrdinals.FieldSalesForceOrderSFID > -1)
            {
                // SFID text, nullable string.
                m_strSalesForceOrderSFID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldSalesForceOrderSFID) ? null : drReader[oOrdinals.FieldSalesForceOrderSFID]);
            }

            if (oOrdinals.FieldIsGroupInvoicing > -1)
            {
                // Group-invoicing flag, three-state.
                m_blnIsGroupInvoicing = drReader.IsDBNull(oOrdinals.FieldIsGroupInvoicing) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldIsGroupInvoicing]);
            }

            if (oOrdinals.FieldOrderMYOBInv > -1)
            {
                // MYOBInv text, nullable string.
                m_strOrderMYOBInv = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderMYOBInv) ? null : drReader[oOrdinals.FieldOrderMYOBInv]);
            }

            if (oOrdinals.FieldOrderRemoteID > -1)
            {
                // Unlike the other columns, this one is unboxed with a cast instead of
                // Conversions, so the column must hold a uniqueidentifier. A boxed Guid from the
                // reader unboxes to Guid?, and any other stored type throws InvalidCastException.
                m_gOrderRemoteID = drReader.IsDBNull(oOrdinals.FieldOrderRemoteID) ? (Guid?)null : (Guid?)drReader[oOrdinals.FieldOrderRemoteID];
            }

            if (oOrdinals.FieldOrderCompanyDiscount > -1)
            {
                // Company discount, nullable decimal, read separately from the order discount
                // above.
                m_decOrderCompanyDiscount = drReader.IsDBNull(oOrdinals.FieldOrderCompanyDiscount) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderCompanyDiscount]);
            }

            if (oOrdinals.FieldOrderPrintedDate > -1)
            {
                // Printed date, nullable DateTime.
                m_dOrderPrintedDate = drReader.IsDBNull(oOrdinals.FieldOrderPrintedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderPrintedDate]);
            }

            if (oOrdinals.FieldOrderWeightPicked > -1)
            {
                // Picked weight keeps its fraction through ToDecimal, so a value of 3.75 loads
                // unchanged.
                m_decOrderWeightPicked = drReader.IsDBNull(oOrdinals.FieldOrderWeightPicked) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderWeightPicked]);
            }

            if (oOrdinals.FieldOrderPurchaseOrderNo > -1)
            {
                // Purchase order number, nullable string.
                m_strOrderPurchaseOrderNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderPurchaseOrderNo) ? null : drReader[oOrdinals.FieldOrderPurchaseOrderNo]);
            }

            if (oOrdinals.FieldOrderConNoteNo > -1)
            {
                // Consignment note number, nullable string.
                m_strOrderConNoteNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderConNoteNo) ? null : drReader[oOrdinals.FieldOrderConNoteNo]);
            }

            if (oOrdinals.FieldOrderPOAUploaded > -1)
            {
                // POA upload flag, three-state.
                m_blnOrderPOAUploaded = drReader.IsDBNull(oOrdinals.FieldOrderPOAUploaded) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPOAUploaded]);
            }

            if (oOrdinals.FieldOrderASNUploaded > -1)
            {
                // ASN upload flag, three-state.
                m_blnOrderASNUploaded = drReader.IsDBNull(oOrdinals.FieldOrderASNUploaded) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderASNUploaded]);
            }

            if (oOrdinals.FieldOrderEmailedDate > -1)
            {
                // Emailed date, nullable DateTime, loaded apart from the emailed flag read later.
                m_dOrderEmailedDate = drReader.IsDBNull(oOrdinals.FieldOrderEmailedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderEmailedDate]);
            }

            if (oOrdinals.FieldOrderUpdatedDate > -1)
            {
                // Updated date, nullable DateTime.
                m_dOrderUpdatedDate = drReader.IsDBNull(oOrdinals.FieldOrderUpdatedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderUpdatedDate]);
            }

            if (oOrdinals.FieldOrderCurrencyCode > -1)
            {
                // Currency code, nullable string.
                m_strOrderCurrencyCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderCurrencyCode) ? null : drReader[oOrdinals.FieldOrderCurrencyCode]);
            }

            if (oOrdinals.FieldOrderExchangeRate > -1)
            {
                // A NULL exchange rate stays null rather than 0, so code reading it never
                // multiplies by a zero rate it did not store.
                m_decOrderExchangeRate = drReader.IsDBNull(oOrdinals.FieldOrderExchangeRate) ? new decimal?() : Conversions.ToDecimal(drReader[oOrdinals.FieldOrderExchangeRate]);
            }

            if (oOrdinals.FieldOrderExchangeRateDate > -1)
            {
                // Rate date, nullable DateTime.
                m_dOrderExchangeRateDate = drReader.IsDBNull(oOrdinals.FieldOrderExchangeRateDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderExchangeRateDate]);
            }

            if (oOrdinals.FieldOrderExchangeRateDealNumber > -1)
            {
                // Deal number, nullable string.
                m_strOrderExchangeRateDealNumber = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderExchangeRateDealNumber) ? null : drReader[oOrdinals.FieldOrderExchangeRateDealNumber]);
            }

            if (oOrdinals.FieldOrderExchangeRateLocked > -1)
            {
                // Rate-locked flag, three-state.
                m_blnOrderExchangeRateLocked = drReader.IsDBNull(oOrdinals.FieldOrderExchangeRateLocked) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExchangeRateLocked]);
            }

            if (oOrdinals.FieldOrderPOReceiveConfirmed > -1)
            {
                // PO receipt confirmation flag, three-state.
                m_blnOrderPOReceiveConfirmed = drReader.IsDBNull(oOrdinals.FieldOrderPOReceiveConfirmed) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPOReceiveConfirmed]);
            }

            if (oOrdinals.FieldOrderProcessed > -1)
            {
                // Processed flag, three-state.
                m_blnOrderProcessed = drReader.IsDBNull(oOrdinals.FieldOrderProcessed) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderProcessed]);
            }

            if (oOrdinals.FieldOrderProcessedDate > -1)
            {
                // Processed date, nullable DateTime.
                m_dOrderProcessedDate = drReader.IsDBNull(oOrdinals.FieldOrderProcessedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderProcessedDate]);
            }

            if (oOrdinals.FieldOrderEmailed > -1)
            {
                // Emailed flag, three-state.
                m_blnOrderEmailed = drReader.IsDBNull(oOrdinals.FieldOrderEmailed) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderEmailed]);
            }

            if (oOrdinals.FieldOrderASNNumber > -1)
            {
                // ASN number, nullable string.
                m_strOrderASNNumber = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderASNNumber) ? null : drReader[oOrdinals.FieldOrderASNNumber]);
            }

            if (oOrdinals.FieldIncotermID > -1)
            {
                // Incoterm, nullable int.
                m_intIncotermID = drReader.IsDBNull(oOrdinals.FieldIncotermID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldIncotermID]);
            }

            if (oOrdinals.FieldOrderEmailNotified > -1)
            {
                // Email-notified flag, three-state.
                m_blnOrderEmailNotified = drReader.IsDBNull(oOrdinals.FieldOrderEmailNotified) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderEmailNotified]);
            }

            if (oOrdinals.FieldOrderEmailNotifiedDate > -1)
            {
                // Email-notified date, nullable DateTime.
                m_dOrderEmailNotifiedDate = drReader.IsDBNull(oOrdinals.FieldOrderEmailNotifiedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderEmailNotifiedDate]);
            }

            if (oOrdinals.FieldOrderApplyFreight > -1)
            {
                // Apply-freight flag, three-state.
                m_blnOrderApplyFreight = drReader.IsDBNull(oOrdinals.FieldOrderApplyFreight) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderApplyFreight]);
            }

            if (oOrdinals.FieldOrderBuyerCode > -1)
            {
                // Buyer code, nullable string.
                m_strOrderBuyerCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderBuyerCode) ? null : drReader[oOrdinals.FieldOrderBuyerCode]);
            }

            if (oOrdinals.FieldOrderSupplierCode > -1)
            {
                // Supplier code, nullable string.
                m_strOrderSupplierCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderSupplierCode) ? null : drReader[oOrdinals.FieldOrderSupplierCode]);
            }

            if (oOrdinals.FieldOrderShipToDCCode > -1)
            {
                // Ship-to DC code, nullable string.
                m_strOrderShipToDCCode = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderShipToDCCode) ? null : drReader[oOrdinals.FieldOrderShipToDCCode]);
            }

            if (oOrdinals.FieldOrderVersionNo > -1)
            {
                // Version number is loaded as text through the nullable string pattern, not as a
                // number.
                m_strOrderVersionNo = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderVersionNo) ? null : drReader[oOrdinals.FieldOrderVersionNo]);
            }

            if (oOrdinals.FieldOrderDeliveryDate > -1)
            {
                // Delivery date, nullable DateTime.
                m_dOrderDeliveryDate = drReader.IsDBNull(oOrdinals.FieldOrderDeliveryDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderDeliveryDate]);
            }

            if (oOrdinals.FieldOrderLockMachine > -1)
            {
                // Lock machine text, nullable string; loaded independently of the lock flag and
                // time above.
                m_strOrderLockMachine = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderLockMachine) ? null : drReader[oOrdinals.FieldOrderLockMachine]);
            }

            if (oOrdinals.FieldOrderLockBy > -1)
            {
                // Lock-by text, nullable string.
                m_strOrderLockBy = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderLockBy) ? null : drReader[oOrdinals.FieldOrderLockBy]);
            }

            if (oOrdinals.FieldPaymentTermID > -1)
            {
                // Payment term, nullable int.
                m_intPaymentTermID = drReader.IsDBNull(oOrdinals.FieldPaymentTermID) ? new int?() : Conversions.ToInteger(drReader[oOrdinals.FieldPaymentTermID]);
            }

            if (oOrdinals.FieldOrderCreditDays > -1)
            {
                // Credit days go through the nullable string pattern, so the value is kept as text
                // and a NULL loads as null.
                m_strOrderCreditDays = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldOrderCreditDays) ? null : drReader[oOrdinals.FieldOrderCreditDays]);
            }

            if (oOrdinals.FieldOrderPickSlipPrinted > -1)
            {
                // Pick-slip printed flag, three-state.
                m_blnOrderPickSlipPrinted = drReader.IsDBNull(oOrdinals.FieldOrderPickSlipPrinted) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPickSlipPrinted]);
            }

            if (oOrdinals.FieldOrderPickSlipPrintedDate > -1)
            {
                // Pick-slip printed date, nullable DateTime.
                m_dOrderPickSlipPrintedDate = drReader.IsDBNull(oOrdinals.FieldOrderPickSlipPrintedDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderPickSlipPrintedDate]);
            }

            if (oOrdinals.FieldOrderExcludeReport > -1)
            {
                // Plain bool read without an IsDBNull guard, unlike its neighbouring flags, so a
                // NULL here is not turned into false by this code.
                m_blnOrderExcludeReport = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExcludeReport]);
            }

            if (oOrdinals.FieldOrderPriceReset > -1)
            {
                // Price-reset flag, unguarded plain bool like the exclude-report flag.
                m_blnOrderPriceReset = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderPriceReset]);
            }

            if (oOrdinals.FieldOrderPriceResetDate > -1)
            {
                // The reset date is nullable even though its flag above is not, so a row may have
                // the flag set with no date.
                m_dOrderPriceResetDate = drReader.IsDBNull(oOrdinals.FieldOrderPriceResetDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderPriceResetDate]);
            }

            if (oOrdinals.FieldExternalOrderID > -1)
            {
                // External order ID, nullable string.
                m_strExternalOrderID = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldExternalOrderID) ? null : drReader[oOrdinals.FieldExternalOrderID]);
            }

            if (oOrdinals.FieldOrderConfirmationSMS > -1)
            {
                // Confirmation SMS flag, plain bool read without a NULL guard.
                m_blnOrderConfirmationSMS = Conversions.ToBoolean(drReader[oOrdinals.FieldOrderConfirmationSMS]);
            }

            if (oOrdinals.FieldOrderConfirmationSMSDate > -1)
            {
                // Confirmation SMS date, nullable DateTime.
                m_dOrderConfirmationSMSDate = drReader.IsDBNull(oOrdinals.FieldOrderConfirmationSMSDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderConfirmationSMSDate]);
            }

            if (oOrdinals.FieldOrderExportedBC > -1)
            {
                // BC export flag, three-state.
                m_blnOrderExportedBC = drReader.IsDBNull(oOrdinals.FieldOrderExportedBC) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldOrderExportedBC]);
            }

            if (oOrdinals.FieldOrderExportedBCDate > -1)
            {
                // BC export date, nullable DateTime.
                m_dOrderExportedBCDate = drReader.IsDBNull(oOrdinals.FieldOrderExportedBCDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldOrderExportedBCDate]);
            }

            if (oOrdinals.FieldOrderManualDiscount > -1)
            {
                // Plain decimal read unguarded, so the manual discount is 0 only when the column
                // is absent.
                m_decOrderManualDiscount = Conversions.ToDecimal(drReader[oOrdinals.FieldOrderManualDiscount]);
            }

            if (oOrdinals.FieldOrderTypeID > -1)
            {
                // Order type is a plain int read unguarded, like OrderID.
                m_intOrderTypeID = Conversions.ToInteger(drReader[oOrdinals.FieldOrderTypeID]);
            }

            if (oOrdinals.FieldLinkedOrderID > -1)
            {
                // This field is 64-bit: Conversions.ToLong accepts both int and bigint values, so
                // a linked ID beyond int range, such as 3000000000, still loads intact.
                m_lngLinkedOrderID = drReader.IsDBNull(oOrdinals.FieldLinkedOrderID) ? new long?() : Conversions.ToLong(drReader[oOrdinals.FieldLinkedOrderID]);
            }

            if (oOrdinals.FieldPickUpLocation > -1)
            {
                // Pick-up location, nullable string.
                m_strPickUpLocation = Conversions.ToString(drReader.IsDBNull(oOrdinals.FieldPickUpLocation) ? null : drReader[oOrdinals.FieldPickUpLocation]);
            }

            if (oOrdinals.FieldFuelLevyApplied > -1)
            {
                // Fuel levy flag, plain bool read without a NULL guard.
                m_blnFuelLevyApplied = Conversions.ToBoolean(drReader[oOrdinals.FieldFuelLevyApplied]);
            }

            if (oOrdinals.FieldExportedSyrelix > -1)
            {
                // Syrelix export flag, three-state.
                m_blnExportedSyrelix = drReader.IsDBNull(oOrdinals.FieldExportedSyrelix) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldExportedSyrelix]);
            }

            if (oOrdinals.FieldExportedSyrelixDate > -1)
            {
                // Syrelix export date, nullable DateTime.
                m_dExportedSyrelixDate = drReader.IsDBNull(oOrdinals.FieldExportedSyrelixDate) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldExportedSyrelixDate]);
            }

            if (oOrdinals.FieldSyrelixOrderLocked > -1)
            {
                // Syrelix lock flag, three-state.
                m_blnSyrelixOrderLocked = drReader.IsDBNull(oOrdinals.FieldSyrelixOrderLocked) ? new bool?() : Conversions.ToBoolean(drReader[oOrdinals.FieldSyrelixOrderLocked]);
            }

            if (oOrdinals.FieldSyrelixOrderDelayTimeStamp > -1)
            {
                // Each block touches only its own field, so blocks can be added or reordered
                // without affecting the others, provided Ordinals exposes a matching position that
                // is -1 when the column is not selected.
                m_dSyrelixOrderDelayTimeStamp = drReader.IsDBNull(oOrdinals.FieldSyrelixOrderDelayTimeStamp) ? new DateTime?() : Conversions.ToDate(drReader[oOrdinals.FieldSyrelixOrderDelayTimeStamp]);
            }
        }

    }
}
