/*
 * Builds a DbSmsOrder from the current row of an open SqlDataReader by copying the 104 columns,
 * ordinals 0 through 103, into the matching backing fields. Every value is read by position, not
 * by name, so the query that feeds the reader must return its columns in exactly this order, with
 * types each conversion can accept. The Visual Basic runtime Conversions helpers do the type
 * coercion. Most columns are first tested with IsDBNull, so a SQL NULL becomes null in a nullable
 * field instead of being passed to a converter.
 */
using System;
using Microsoft.VisualBasic.CompilerServices;
using System.Data.SqlClient;

namespace Valtatia.SMSOrders
{
    partial class DbSmsOrder : System.ComponentModel.INotifyPropertyChanged
    {
        /// <summary>
        /// A successful Read call must already have put the reader on a row. This constructor only
        /// reads that row: it neither advances nor closes the reader, so the caller keeps ownership
        /// and can call it once per row to build one order each time. Fields are assigned directly
        /// rather than through properties, so no PropertyChanged notification comes from filling
        /// the object. Being protected, it can only be called from within this class or a class
        /// derived from it.
        /// </summary>
        protected DbSmsOrder(SqlDataReader drReader)
        {
            // Ordinals 0 to 9 have no IsDBNull guard, so these columns are expected never to be
            // NULL. The non-nullable int, DateTime, string and bool fields have no value that
            // could stand for a missing one.
            m_intOrderID = Conversions.ToInteger(drReader[0]);
            m_intEmployeeID = Conversions.ToInteger(drReader[1]);
            // Conversions.ToDate returns a stored DateTime unchanged. It would parse a string
            // value using the current culture's date rules, so the column's SQL type affects how
            // this field is filled.
            m_dOrderedDate = Conversions.ToDate(drReader[2]);
            m_strOrderInstructions = Conversions.ToString(drReader[3]);
            m_blnOrderPackaged = Conversions.ToBoolean(drReader[4]);
            m_blnOrderPickup = Conversions.ToBoolean(drReader[5]);
            m_dOrderCheckoutDate = Conversions.ToDate(drReader[6]);
            m_blnOrderInactive = Conversions.ToBoolean(drReader[7]);
            m_strOrderNo = Conversions.ToString(drReader[8]);
            m_blnOrderHalfPackaged = Conversions.ToBoolean(drReader[9]);
            // From here on most columns follow one pattern. IsDBNull selects default(int?), which
            // is null, and otherwise the converted value is widened to the nullable field. For
            // example, a NULL column 10 leaves m_intCompanyID null, while a stored 42 gives 42.
            m_intCompanyID = drReader.IsDBNull(10) ? default(int?) : Conversions.ToInteger(drReader[10]);
            // Columns 11 and 12 go back to unguarded conversions, so they share the not-NULL
            // expectation of the first ten columns.
            m_strOrderNote = Conversions.ToString(drReader[11]);
            m_blnOrderDelivery = Conversions.ToBoolean(drReader[12]);
            // For string columns the guard passes null, not DBNull, to Conversions.ToString, which
            // returns null for a null argument. A NULL account ID therefore ends up as a null
            // string, and DBNull itself is never converted.
            m_strOrderAccountID = Conversions.ToString(drReader.IsDBNull(13) ? null : drReader[13]);
            m_blnOrderReady = drReader.IsDBNull(14) ? default(bool?) : Conversions.ToBoolean(drReader[14]);
            m_blnOrderExported = drReader.IsDBNull(15) ? default(bool?) : Conversions.ToBoolean(drReader[15]);
            m_intOrderHookCount = drReader.IsDBNull(16) ? default(int?) : Conversions.ToInteger(drReader[16]);
            m_intOrderCartonCount = drReader.IsDBNull(17) ? default(int?) : Conversions.ToInteger(drReader[17]);
            m_blnOrderSlip = drReader.IsDBNull(18) ? default(bool?) : Conversions.ToBoolean(drReader[18]);
            m_dOrderLockDateTime = drReader.IsDBNull(19) ? default(System.DateTime?) : Conversions.ToDate(drReader[19]);
            m_blnOrderLocked = drReader.IsDBNull(20) ? default(bool?) : Conversions.ToBoolean(drReader[20]);
            m_blnOrderUploaded = drReader.IsDBNull(21) ? default(bool?) : Conversions.ToBoolean(drReader[21]);
            m_dOrderUpdatePackedDate = drReader.IsDBNull(22) ? default(System.DateTime?) : Conversions.ToDate(drReader[22]);
            m_decOrderItemsOrdered = drReader.IsDBNull(23) ? default(decimal?) : Conversions.ToDecimal(drReader[23]);
            m_decOrderItemsPicked = drReader.IsDBNull(24) ? default(decimal?) : Conversions.ToDecimal(drReader[24]);
            m_decOrderTotal = drReader.IsDBNull(25) ? default(decimal?) : Conversions.ToDecimal(drReader[25]);
            // The credit invoice number and credit note use the same null-to-null string pattern
            // as column 13, so code that reads these fields must handle null as well as empty
            // text.
            m_strCreditInvoiceNum = Conversions.ToString(drReader.IsDBNull(26) ? null : drReader[26]);
            m_strCreditNote = Conversions.ToString(drReader.IsDBNull(27) ? null : drReader[27]);
            m_intCreditReasonID = drReader.IsDBNull(28) ? default(int?) : Conversions.ToInteger(drReader[28]);
            m_intSalesRepID = drReader.IsDBNull(29) ? default(int?) : Conversions.ToInteger(drReader[29]);
            m_intFreightCompanyID = drReader.IsDBNull(30) ? default(int?) : Conversions.ToInteger(drReader[30]);
            m_decOrderDiscount = drReader.IsDBNull(31) ? default(decimal?) : Conversions.ToDecimal(drReader[31]);
            m_intOrdersLocationID = drReader.IsDBNull(32) ? default(int?) : Conversions.ToInteger(drReader[32]);
            m_blnOrderPrinted = drReader.IsDBNull(33) ? default(bool?) : Conversions.ToBoolean(drReader[33]);
            m_dOrderExportedDate = drReader.IsDBNull(34) ? default(System.DateTime?) : Conversions.ToDate(drReader[34]);
            m_strOrderSource = Conversions.ToString(drReader.IsDBNull(35) ? null : drReader[35]);
            m_decOrderTotalInc = drReader.IsDBNull(36) ? default(decimal?) : Conversions.ToDecimal(drReader[36]);
            m_decOrderCreditID = drReader.IsDBNull(37) ? default(decimal?) : Conversions.ToDecimal(drReader[37]);
            m_intOrderFreshCarton = drReader.IsDBNull(38) ? default(int?) : Conversions.ToInteger(drReader[38]);
            m_intOrderFrozenCarton = drReader.IsDBNull(39) ? default(int?) : Conversions.ToInteger(drReader[39]);
            m_intOrderPalletCount = drReader.IsDBNull(40) ? default(int?) : Conversions.ToInteger(drReader[40]);
            m_blnOrderIsFromStore = drReader.IsDBNull(41) ? default(bool?) : Conversions.ToBoolean(drReader[41]);
            m_strOrderCreatedSource = Conversions.ToString(drReader.IsDBNull(42) ? null : drReader[42]);
            m_blnOrderIsSync = drReader.IsDBNull(43) ? default(bool?) : Conversions.ToBoolean(drReader[43]);
            m_blnOrderExportedProDoc = drReader.IsDBNull(44) ? default(bool?) : Conversions.ToBoolean(drReader[44]);
            m_dOrderExportedDateProDoc = drReader.IsDBNull(45) ? default(System.DateTime?) : Conversions.ToDate(drReader[45]);
            m_blnOrderExportedSalesForce = drReader.IsDBNull(46) ? default(bool?) : Conversions.ToBoolean(drReader[46]);
            m_dOrderExportedDateSalesForce = drReader.IsDBNull(47) ? default(System.DateTime?) : Conversions.ToDate(drReader[47]);
            m_dOrderFirstPrintedDateTime = drReader.IsDBNull(48) ? default(System.DateTime?) : Conversions.ToDate(drReader[48]);
            m_strSalesForceOrderSFID = Conversions.ToString(drReader.IsDBNull(49) ? null : drReader[49]);
            m_blnIsGroupInvoicing = drReader.IsDBNull(50) ? default(bool?) : Conversions.ToBoolean(drReader[50]);
            m_strOrderMYOBInv = Conversions.ToString(drReader.IsDBNull(51) ? null : drReader[51]);
            // Unlike every other guarded column, the GUID is unboxed by a direct cast rather than
            // converted through Conversions. Column 52 must therefore hold a real Guid, such as a
            // SQL uniqueidentifier, and any other stored type makes the cast throw
            // InvalidCastException.
            m_gOrderRemoteID = drReader.IsDBNull(52) ? default(Guid?) : (Guid?)drReader[52];
            m_decOrderCompanyDiscount = drReader.IsDBNull(53) ? default(decimal?) : Conversions.ToDecimal(drReader[53]);
            m_dOrderPrintedDate = drReader.IsDBNull(54) ? default(System.DateTime?) : Conversions.ToDate(drReader[54]);
            m_decOrderWeightPicked = drReader.IsDBNull(55) ? default(decimal?) : Conversions.ToDecimal(drReader[55]);
            m_strOrderPurchaseOrderNo = Conversions.ToString(drReader.IsDBNull(56) ? null : drReader[56]);
            m_strOrderConNoteNo = Conversions.ToString(drReader.IsDBNull(57) ? null : drReader[57]);
            m_blnOrderPOAUploaded = drReader.IsDBNull(58) ? default(bool?) : Conversions.ToBoolean(drReader[58]);
            m_blnOrderASNUploaded = drReader.IsDBNull(59) ? default(bool?) : Conversions.ToBoolean(drReader[59]);
            m_dOrderEmailedDate = drReader.IsDBNull(60) ? default(System.DateTime?) : Conversions.ToDate(drReader[60]);
            m_dOrderUpdatedDate = drReader.IsDBNull(61) ? default(System.DateTime?) : Conversions.ToDate(drReader[61]);
            m_strOrderCurrencyCode = Conversions.ToString(drReader.IsDBNull(62) ? null : drReader[62]);
            m_decOrderExchangeRate = drReader.IsDBNull(63) ? default(decimal?) : Conversions.ToDecimal(drReader[63]);
            m_dOrderExchangeRateDate = drReader.IsDBNull(64) ? default(System.DateTime?) : Conversions.ToDate(drReader[64]);
            m_strOrderExchangeRateDealNumber = Conversions.ToString(drReader.IsDBNull(65) ? null : drReader[65]);
            m_blnOrderExchangeRateLocked = drReader.IsDBNull(66) ? default(bool?) : Conversions.ToBoolean(drReader[66]);
            m_blnOrderPOReceiveConfirmed = drReader.IsDBNull(67) ? default(bool?) : Conversions.ToBoolean(drReader[67]);
            m_blnOrderProcessed = drReader.IsDBNull(68) ? default(bool?) : Conversions.ToBoolean(drReader[68]);
            m_dOrderProcessedDate = drReader.IsDBNull(69) ? default(System.DateTime?) : Conversions.ToDate(drReader[69]);
            m_blnOrderEmailed = drReader.IsDBNull(70) ? default(bool?) : Conversions.ToBoolean(drReader[70]);
            m_strOrderASNNumber = Conversions.ToString(drReader.IsDBNull(71) ? null : drReader[71]);
            m_intIncotermID = drReader.IsDBNull(72) ? default(int?) : Conversions.ToInteger(drReader[72]);
            m_blnOrderEmailNotified = drReader.IsDBNull(73) ? default(bool?) : Conversions.ToBoolean(drReader[73]);
            m_dOrderEmailNotifiedDate = drReader.IsDBNull(74) ? default(System.DateTime?) : Conversions.ToDate(drReader[74]);
            m_blnOrderApplyFreight = drReader.IsDBNull(75) ? default(bool?) : Conversions.ToBoolean(drReader[75]);
            m_strOrderBuyerCode = Conversions.ToString(drReader.IsDBNull(76) ? null : drReader[76]);
            m_strOrderSupplierCode = Conversions.ToString(drReader.IsDBNull(77) ? null : drReader[77]);
            m_strOrderShipToDCCode = Conversions.ToString(drReader.IsDBNull(78) ? null : drReader[78]);
            m_strOrderVersionNo = Conversions.ToString(drReader.IsDBNull(79) ? null : drReader[79]);
            m_dOrderDeliveryDate = drReader.IsDBNull(80) ? default(System.DateTime?) : Conversions.ToDate(drReader[80]);
            m_strOrderLockMachine = Conversions.ToString(drReader.IsDBNull(81) ? null : drReader[81]);
            m_strOrderLockBy = Conversions.ToString(drReader.IsDBNull(82) ? null : drReader[82]);
            m_intPaymentTermID = drReader.IsDBNull(83) ? default(int?) : Conversions.ToInteger(drReader[83]);
            m_strOrderCreditDays = Conversions.ToString(drReader.IsDBNull(84) ? null : drReader[84]);
            m_blnOrderPickSlipPrinted = drReader.IsDBNull(85) ? default(bool?) : Conversions.ToBoolean(drReader[85]);
            m_dOrderPickSlipPrintedDate = drReader.IsDBNull(86) ? default(System.DateTime?) : Conversions.ToDate(drReader[86]);
            // Columns 87 and 88 are read without a null guard even though their neighbours have
            // one, so these two fields stay plain bool and depend on the columns being non-NULL.
            m_blnOrderExcludeReport = Conversions.ToBoolean(drReader[87]);
            m_blnOrderPriceReset = Conversions.ToBoolean(drReader[88]);
            // The price reset date is guarded even though the flag before it is not. The flag can
            // be false while the date stays null.
            m_dOrderPriceResetDate = drReader.IsDBNull(89) ? default(System.DateTime?) : Conversions.ToDate(drReader[89]);
            m_strExternalOrderID = Conversions.ToString(drReader.IsDBNull(90) ? null : drReader[90]);
            // Column 91 is another unguarded flag, stored as a plain bool. The confirmation date
            // that follows it is guarded and may be null.
            m_blnOrderConfirmationSMS = Conversions.ToBoolean(drReader[91]);
            m_dOrderConfirmationSMSDate = drReader.IsDBNull(92) ? default(System.DateTime?) : Conversions.ToDate(drReader[92]);
            m_blnOrderExportedBC = drReader.IsDBNull(93) ? default(bool?) : Conversions.ToBoolean(drReader[93]);
            m_dOrderExportedBCDate = drReader.IsDBNull(94) ? default(System.DateTime?) : Conversions.ToDate(drReader[94]);
            // Columns 95 and 96 are also unguarded. The manual discount is a plain decimal and the
            // order type a plain int, so neither can come from a NULL column.
            m_decOrderManualDiscount = Conversions.ToDecimal(drReader[95]);
            m_intOrderTypeID = Conversions.ToInteger(drReader[96]);
            // The linked order ID is the only column read as a 64-bit long?, so values beyond the
            // int range still fit. Conversions.ToLong accepts narrower integer types as well.
            m_lngLinkedOrderID = drReader.IsDBNull(97) ? default(long?) : Conversions.ToLong(drReader[97]);
            m_strPickUpLocation = Conversions.ToString(drReader.IsDBNull(98) ? null : drReader[98]);
            // Column 99 is the last unguarded column and gives a plain bool.
            m_blnFuelLevyApplied = Conversions.ToBoolean(drReader[99]);
            m_blnExportedSyrelix = drReader.IsDBNull(100) ? default(bool?) : Conversions.ToBoolean(drReader[100]);
            m_dExportedSyrelixDate = drReader.IsDBNull(101) ? default(System.DateTime?) : Conversions.ToDate(drReader[101]);
            m_blnSyrelixOrderLocked = drReader.IsDBNull(102) ? default(bool?) : Conversions.ToBoolean(drReader[102]);
            // Ordinal 103 is the last column read. If the query returns fewer columns, IsDBNull or
            // the indexer throws IndexOutOfRangeException at the first missing ordinal. Any
            // columns after 103 are ignored.
            m_dSyrelixOrderDelayTimeStamp = drReader.IsDBNull(103) ? default(System.DateTime?) : Conversions.ToDate(drReader[103]);
        }
    }
}
