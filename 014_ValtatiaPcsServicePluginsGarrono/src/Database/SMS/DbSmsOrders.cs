/*
 * Turns one result row from a SqlDataReader into an order object by reading 103 columns by ordinal
 * position (0 through 102) and storing each in a private backing field. Columns read with a plain
 * cast must hold a non-null value of exactly the cast type. Columns wrapped in an IsDBNull check
 * map SQL NULL to a C# null. The caller has to run a query whose column list matches this order
 * exactly, and must have advanced the reader onto a row before constructing. Because the fields
 * are written directly, building the object raises no PropertyChanged events.
 */
using Valtatia.PcsService.Common;
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Garronor.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        /// <summary>
        /// Protected, so only members of this class or a derived class can build an instance from a
        /// reader. The reader must already be positioned on a row (Read returned true). It is only
        /// read from, never advanced or closed here. Columns past index 102 are ignored, and a
        /// reader with fewer columns throws when the missing ordinal is reached.
        /// </summary>
        protected DbSmsOrders(SqlDataReader reader)
        {

            // Columns 0 through 9 are taken with direct casts and no null check. Unboxing requires
            // the stored type to match exactly: a SQL int column unboxes to int, but a smallint or
            // bigint in position 0 would throw InvalidCastException. A NULL here also throws,
            // because DBNull.Value cannot be cast to int, bool or DateTime.
            _paramOrderID = (int)reader[0];
            _paramEmployeeID = (int)reader[1];
            _paramOrderedDate = (DateTime)reader[2];
            // A direct string cast also throws on NULL, since DBNull.Value is not a string. This
            // means an empty instruction must arrive as an empty string, not NULL. The same holds
            // for columns 8 and 11.
            _paramOrderInstructions = (string)reader[3];
            _paramOrderPackaged = (bool)reader[4];
            _paramOrderPickup = (bool)reader[5];
            _paramOrderCheckoutDate = (DateTime)reader[6];
            _paramOrderInactive = (bool)reader[7];
            _paramOrderNo = (string)reader[8];
            _paramOrderHalfPackaged = (bool)reader[9];
            // This is the pattern used by most nullable columns. IsDBNull is tested first and
            // default(int?) yields null. For example, a NULL company column gives _paramCompanyID
            // == null, and a value of 42 gives 42.
            _paramCompanyID = reader.IsDBNull(10) ? default(int?) : (int)reader[10];
            // Column 11 breaks the nullable run and column 12 is a required bool, so both still
            // need non-null values in the query result.
            _paramOrderNote = (string)reader[11];
            _paramOrderDelivery = (bool)reader[12];
            // For string columns the null branch is the literal null rather than default(string?),
            // which has the same result.
            _paramOrderAccountID = reader.IsDBNull(13) ? null : (string)reader[13];
            _paramOrderReady = reader.IsDBNull(14) ? default(bool?) : (bool)reader[14];
            _paramOrderExported = reader.IsDBNull(15) ? default(bool?) : (bool)reader[15];
            _paramOrderHookCount = reader.IsDBNull(16) ? default(int?) : (int)reader[16];
            _paramOrderCartonCount = reader.IsDBNull(17) ? default(int?) : (int)reader[17];
            _paramOrderSlip = reader.IsDBNull(18) ? default(bool?) : (bool)reader[18];
            _paramOrderLockDateTime = reader.IsDBNull(19) ? default(DateTime?) : (DateTime)reader[19];
            _paramOrderLocked = reader.IsDBNull(20) ? default(bool?) : (bool)reader[20];
            _paramOrderUploaded = reader.IsDBNull(21) ? default(bool?) : (bool)reader[21];
            _paramOrderUpdatePackedDate = reader.IsDBNull(22) ? default(DateTime?) : (DateTime)reader[22];
            // Decimal columns must come from a SQL decimal/numeric or money type. A float column
            // would hold a double, and unboxing that to decimal throws.
            _paramOrderItemsOrdered = reader.IsDBNull(23) ? default(decimal?) : (decimal)reader[23];
            _paramOrderItemsPicked = reader.IsDBNull(24) ? default(decimal?) : (decimal)reader[24];
            _paramOrderTotal = reader.IsDBNull(25) ? default(decimal?) : (decimal)reader[25];
            _paramCreditInvoiceNum = reader.IsDBNull(26) ? null : (string)reader[26];
            _paramCreditNote = reader.IsDBNull(27) ? null : (string)reader[27];
            _paramCreditReasonID = reader.IsDBNull(28) ? default(int?) : (int)reader[28];
            _paramSalesRepID = reader.IsDBNull(29) ? default(int?) : (int)reader[29];
            _paramFreightCompanyID = reader.IsDBNull(30) ? default(int?) : (int)reader[30];
            _paramOrderDiscount = reader.IsDBNull(31) ? default(decimal?) : (decimal)reader[31];
            _paramOrdersLocationID = reader.IsDBNull(32) ? default(int?) : (int)reader[32];
            _paramOrderPrinted = reader.IsDBNull(33) ? default(bool?) : (bool)reader[33];
            _paramOrderExportedDate = reader.IsDBNull(34) ? default(DateTime?) : (DateTime)reader[34];
            _paramOrderSource = reader.IsDBNull(35) ? null : (string)reader[35];
            _paramOrderTotalInc = reader.IsDBNull(36) ? default(decimal?) : (decimal)reader[36];
            _paramOrderCreditID = reader.IsDBNull(37) ? default(decimal?) : (decimal)reader[37];
            _paramOrderFreshCarton = reader.IsDBNull(38) ? default(int?) : (int)reader[38];
            _paramOrderFrozenCarton = reader.IsDBNull(39) ? default(int?) : (int)reader[39];
            _paramOrderPalletCount = reader.IsDBNull(40) ? default(int?) : (int)reader[40];
            _paramOrderIsFromStore = reader.IsDBNull(41) ? default(bool?) : (bool)reader[41];
            _paramOrderCreatedSource = reader.IsDBNull(42) ? null : (string)reader[42];
            _paramOrderIsSync = reader.IsDBNull(43) ? default(bool?) : (bool)reader[43];
            _paramOrderExportedProDoc = reader.IsDBNull(44) ? default(bool?) : (bool)reader[44];
            _paramOrderExportedDateProDoc = reader.IsDBNull(45) ? default(DateTime?) : (DateTime)reader[45];
            _paramOrderExportedSalesForce = reader.IsDBNull(46) ? default(bool?) : (bool)reader[46];
            _paramOrderExportedDateSalesForce = reader.IsDBNull(47) ? default(DateTime?) : (DateTime)reader[47];
            _paramOrderFirstPrintedDateTime = reader.IsDBNull(48) ? default(DateTime?) : (DateTime)reader[48];
            _paramSalesForceOrderSFID = reader.IsDBNull(49) ? null : (string)reader[49];
            _paramIsGroupInvoicing = reader.IsDBNull(50) ? default(bool?) : (bool)reader[50];
            _paramOrderMYOBInv = reader.IsDBNull(51) ? null : (string)reader[51];
            // Column 52 is unboxed to Guid, so the query must supply a uniqueidentifier value in
            // this position.
            _paramOrderRemoteID = reader.IsDBNull(52) ? default(Guid?) : (Guid)reader[52];
            _paramOrderCompanyDiscount = reader.IsDBNull(53) ? default(decimal?) : (decimal)reader[53];
            _paramOrderPrintedDate = reader.IsDBNull(54) ? default(DateTime?) : (DateTime)reader[54];
            _paramOrderWeightPicked = reader.IsDBNull(55) ? default(decimal?) : (decimal)reader[55];
            _paramOrderPurchaseOrderNo = reader.IsDBNull(56) ? null : (string)reader[56];
            _paramOrderConNoteNo = reader.IsDBNull(57) ? null : (string)reader[57];
            _paramOrderPOAUploaded = reader.IsDBNull(58) ? default(bool?) : (bool)reader[58];
            _paramOrderASNUploaded = reader.IsDBNull(59) ? default(bool?) : (bool)reader[59];
            _paramOrderEmailedDate = reader.IsDBNull(60) ? default(DateTime?) : (DateTime)reader[60];
            _paramOrderUpdatedDate = reader.IsDBNull(61) ? default(DateTime?) : (DateTime)reader[61];
            _paramOrderCurrencyCode = reader.IsDBNull(62) ? null : (string)reader[62];
            _paramOrderExchangeRate = reader.IsDBNull(63) ? default(decimal?) : (decimal)reader[63];
            _paramOrderExchangeRateDate = reader.IsDBNull(64) ? default(DateTime?) : (DateTime)reader[64];
            _paramOrderExchangeRateDealNumber = reader.IsDBNull(65) ? null : (string)reader[65];
            _paramOrderExchangeRateLocked = reader.IsDBNull(66) ? default(bool?) : (bool)reader[66];
            _paramOrderPOReceiveConfirmed = reader.IsDBNull(67) ? default(bool?) : (bool)reader[67];
            _paramOrderProcessed = reader.IsDBNull(68) ? default(bool?) : (bool)reader[68];
            _paramOrderProcessedDate = reader.IsDBNull(69) ? default(DateTime?) : (DateTime)reader[69];
            _paramOrderEmailed = reader.IsDBNull(70) ? default(bool?) : (bool)reader[70];
            _paramOrderASNNumber = reader.IsDBNull(71) ? null : (string)reader[71];
            _paramIncotermID = reader.IsDBNull(72) ? default(int?) : (int)reader[72];
            _paramOrderEmailNotified = reader.IsDBNull(73) ? default(bool?) : (bool)reader[73];
            _paramOrderEmailNotifiedDate = reader.IsDBNull(74) ? default(DateTime?) : (DateTime)reader[74];
            _paramOrderApplyFreight = reader.IsDBNull(75) ? default(bool?) : (bool)reader[75];
            _paramOrderBuyerCode = reader.IsDBNull(76) ? null : (string)reader[76];
            _paramOrderSupplierCode = reader.IsDBNull(77) ? null : (string)reader[77];
            _paramOrderShipToDCCode = reader.IsDBNull(78) ? null : (string)reader[78];
            _paramOrderVersionNo = reader.IsDBNull(79) ? null : (string)reader[79];
            _paramOrderDeliveryDate = reader.IsDBNull(80) ? default(DateTime?) : (DateTime)reader[80];
            _paramOrderLockMachine = reader.IsDBNull(81) ? null : (string)reader[81];
            _paramOrderLockBy = reader.IsDBNull(82) ? null : (string)reader[82];
            _paramPaymentTermID = reader.IsDBNull(83) ? default(int?) : (int)reader[83];
            _paramOrderCreditDays = reader.IsDBNull(84) ? null : (string)reader[84];
            _paramOrderPickSlipPrinted = reader.IsDBNull(85) ? default(bool?) : (bool)reader[85];
            _paramOrderPickSlipPrintedDate = reader.IsDBNull(86) ? default(DateTime?) : (DateTime)reader[86];
            // Columns 87 and 88 are required booleans in the middle of nullable ones. A NULL in
            // either throws rather than yielding null.
            _paramOrderExcludeReport = (bool)reader[87];
            _paramOrderPriceReset = (bool)reader[88];
            _paramOrderPriceResetDate = reader.IsDBNull(89) ? default(DateTime?) : (DateTime)reader[89];
            _paramExternalOrderID = reader.IsDBNull(90) ? null : (string)reader[90];
            // Column 91 is another required bool, while the date at 92 beside it may be NULL.
            _paramOrderConfirmationSMS = (bool)reader[91];
            _paramOrderConfirmationSMSDate = reader.IsDBNull(92) ? default(DateTime?) : (DateTime)reader[92];
            _paramOrderExportedBC = reader.IsDBNull(93) ? default(bool?) : (bool)reader[93];
            _paramOrderExportedBCDate = reader.IsDBNull(94) ? default(DateTime?) : (DateTime)reader[94];
            // Columns 95 and 96 are required too: the manual discount must be a non-null decimal
            // and the type id a non-null int.
            _paramOrderManualDiscount = (decimal)reader[95];
            _paramOrderTypeID = (int)reader[96];
            // Column 97 unboxes to long, so the query must return a bigint here. An int column
            // would throw even when its value fits.
            _paramLinkedOrderID = reader.IsDBNull(97) ? default(long?) : (long)reader[97];
            _paramPickUpLocation = reader.IsDBNull(98) ? null : (string)reader[98];
            // Column 99 is the last required column, a non-null bool.
            _paramFuelLevyApplied = (bool)reader[99];
            _paramExportedSyrelix = reader.IsDBNull(100) ? default(bool?) : (bool)reader[100];
            _paramExportedSyrelixDate = reader.IsDBNull(101) ? default(DateTime?) : (DateTime)reader[101];
            // Index 102 is the final column read. Adding a column to the query anywhere before
            // this point shifts every later ordinal, so it needs a matching change to each index
            // from that point on.
            _paramSyrelixOrderLocked = reader.IsDBNull(102) ? default(bool?) : (bool)reader[102];
        }
    }

}
