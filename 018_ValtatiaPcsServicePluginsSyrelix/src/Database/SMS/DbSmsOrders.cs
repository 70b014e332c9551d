/*
 * Builds one order object from the current row of a SqlDataReader by reading 104 columns by
 * ordinal position, 0 through 103, into the object's members. The query that produces the reader
 * must return its columns in exactly this order, because nothing is looked up by name. A column in
 * the wrong place either throws an InvalidCastException or puts a value into the wrong member
 * without any error. Columns read with a plain cast are expected never to be NULL, and every other
 * column turns DBNull into a null member.
 */
using System;
using System.ComponentModel;
using System.Data.SqlClient;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        /// <summary>
        /// Protected, so only this class or a type derived from it can call it. The caller must
        /// already have called Read() on the reader and got true, because the indexer reads the
        /// current row and throws InvalidOperationException when there is none.
        /// </summary>
        protected DbSmsOrders(SqlDataReader reader)
        {
            // Columns 0 to 9 have no IsDBNull check. A NULL in any of them throws
            // InvalidCastException, since DBNull.Value cannot be unboxed to int, DateTime or bool,
            // or cast to string.
            _paramOrderID = (int)reader[0];
            _paramEmployeeID = (int)reader[1];
            _paramOrderedDate = (DateTime)reader[2];
            _paramOrderInstructions = (string)reader[3];
            _paramOrderPackaged = (bool)reader[4];
            _paramOrderPickup = (bool)reader[5];
            _paramOrderCheckoutDate = (DateTime)reader[6];
            _paramOrderInactive = (bool)reader[7];
            _paramOrderNo = (string)reader[8];
            _paramOrderHalfPackaged = (bool)reader[9];
            // Checking IsDBNull first stops DBNull from reaching the cast. The (int?)null gives
            // both branches of the conditional the type int?. For example, a NULL CompanyID gives
            // null, and a stored value of 42 gives 42.
            _paramCompanyID = reader.IsDBNull(10) ? (int?)null : (int)reader[10];
            _paramOrderNote = (string)reader[11];
            _paramOrderDelivery = (bool)reader[12];
            // String columns need no nullable cast because string is a reference type, so a plain
            // null already fits the conditional.
            _paramOrderAccountID = reader.IsDBNull(13) ? null : (string)reader[13];
            _paramOrderReady = reader.IsDBNull(14) ? (bool?)null : (bool)reader[14];
            _paramOrderExported = reader.IsDBNull(15) ? (bool?)null : (bool)reader[15];
            // Unboxing must match the stored type exactly, so this column has to be a SQL int. A
            // smallint or bigint column would throw even though the number would fit.
            _paramOrderHookCount = reader.IsDBNull(16) ? (int?)null : (int)reader[16];
            _paramOrderCartonCount = reader.IsDBNull(17) ? (int?)null : (int)reader[17];
            _paramOrderSlip = reader.IsDBNull(18) ? (bool?)null : (bool)reader[18];
            _paramOrderLockDateTime = reader.IsDBNull(19) ? (DateTime?)null : (DateTime)reader[19];
            _paramOrderLocked = reader.IsDBNull(20) ? (bool?)null : (bool)reader[20];
            _paramOrderUploaded = reader.IsDBNull(21) ? (bool?)null : (bool)reader[21];
            _paramOrderUpdatePackedDate = reader.IsDBNull(22) ? (DateTime?)null : (DateTime)reader[22];
            // The decimal casts need a decimal or money column. A float column arrives boxed as
            // double, and unboxing it as decimal throws.
            _paramOrderItemsOrdered = reader.IsDBNull(23) ? (decimal?)null : (decimal)reader[23];
            _paramOrderItemsPicked = reader.IsDBNull(24) ? (decimal?)null : (decimal)reader[24];
            _paramOrderTotal = reader.IsDBNull(25) ? (decimal?)null : (decimal)reader[25];
            _paramCreditInvoiceNum = reader.IsDBNull(26) ? null : (string)reader[26];
            _paramCreditNote = reader.IsDBNull(27) ? null : (string)reader[27];
            _paramCreditReasonID = reader.IsDBNull(28) ? (int?)null : (int)reader[28];
            _paramSalesRepID = reader.IsDBNull(29) ? (int?)null : (int)reader[29];
            _paramFreightCompanyID = reader.IsDBNull(30) ? (int?)null : (int)reader[30];
            _paramOrderDiscount = reader.IsDBNull(31) ? (decimal?)null : (decimal)reader[31];
            // The nullable pattern repeats without change from ordinal 10 onward, except for the
            // plain casts listed further down.
            _paramOrdersLocationID = reader.IsDBNull(32) ? (int?)null : (int)reader[32];
            _paramOrderPrinted = reader.IsDBNull(33) ? (bool?)null : (bool)reader[33];
            _paramOrderExportedDate = reader.IsDBNull(34) ? (DateTime?)null : (DateTime)reader[34];
            _paramOrderSource = reader.IsDBNull(35) ? null : (string)reader[35];
            _paramOrderTotalInc = reader.IsDBNull(36) ? (decimal?)null : (decimal)reader[36];
            _paramOrderCreditID = reader.IsDBNull(37) ? (decimal?)null : (decimal)reader[37];
            _paramOrderFreshCarton = reader.IsDBNull(38) ? (int?)null : (int)reader[38];
            _paramOrderFrozenCarton = reader.IsDBNull(39) ? (int?)null : (int)reader[39];
            _paramOrderPalletCount = reader.IsDBNull(40) ? (int?)null : (int)reader[40];
            _paramOrderIsFromStore = reader.IsDBNull(41) ? (bool?)null : (bool)reader[41];
            _paramOrderCreatedSource = reader.IsDBNull(42) ? null : (string)reader[42];
            _paramOrderIsSync = reader.IsDBNull(43) ? (bool?)null : (bool)reader[43];

            _paramOrderExportedProDoc = reader.IsDBNull(44) ? (bool?)null : (bool)reader[44];
            _paramOrderExportedDateProDoc = reader.IsDBNull(45) ? (DateTime?)null : (DateTime)reader[45];
            _paramOrderExportedSalesForce = reader.IsDBNull(46) ? (bool?)null : (bool)reader[46];
            _paramOrderExportedDateSalesForce = reader.IsDBNull(47) ? (DateTime?)null : (DateTime)reader[47];
            _paramOrderFirstPrintedDateTime = reader.IsDBNull(48) ? (DateTime?)null : (DateTime)reader[48];
            _paramSalesForceOrderSFID = reader.IsDBNull(49) ? null : (string)reader[49];
            _paramIsGroupInvoicing = reader.IsDBNull(50) ? (bool?)null : (bool)reader[50];
            _paramOrderMYOBInv = reader.IsDBNull(51) ? null : (string)reader[51];
            // Unboxing to Guid needs a uniqueidentifier column. A string holding a GUID in text
            // form would throw here instead of being parsed.
            _paramOrderRemoteID = reader.IsDBNull(52) ? (Guid?)null : (Guid)reader[52];
            _paramOrderCompanyDiscount = reader.IsDBNull(53) ? (decimal?)null : (decimal)reader[53];
            _paramOrderPrintedDate = reader.IsDBNull(54) ? (DateTime?)null : (DateTime)reader[54];
            _paramOrderWeightPicked = reader.IsDBNull(55) ? (decimal?)null : (decimal)reader[55];
            _paramOrderPurchaseOrderNo = reader.IsDBNull(56) ? null : (string)reader[56];
            _paramOrderConNoteNo = reader.IsDBNull(57) ? null : (string)reader[57];
            _paramOrderPOAUploaded = reader.IsDBNull(58) ? (bool?)null : (bool)reader[58];
            _paramOrderASNUploaded = reader.IsDBNull(59) ? (bool?)null : (bool)reader[59];
            _paramOrderEmailedDate = reader.IsDBNull(60) ? (DateTime?)null : (DateTime)reader[60];
            _paramOrderUpdatedDate = reader.IsDBNull(61) ? (DateTime?)null : (DateTime)reader[61];
            _paramOrderCurrencyCode = reader.IsDBNull(62) ? null : (string)reader[62];
            // A NULL exchange rate becomes null, not 0. Code that uses this value has to handle
            // the missing case itself and cannot assume a rate of zero.
            _paramOrderExchangeRate = reader.IsDBNull(63) ? (decimal?)null : (decimal)reader[63];
            _paramOrderExchangeRateDate = reader.IsDBNull(64) ? (DateTime?)null : (DateTime)reader[64];
            _paramOrderExchangeRateDealNumber = reader.IsDBNull(65) ? null : (string)reader[65];
            _paramOrderExchangeRateLocked = reader.IsDBNull(66) ? (bool?)null : (bool)reader[66];
            _paramOrderPOReceiveConfirmed = reader.IsDBNull(67) ? (bool?)null : (bool)reader[67];
            _paramOrderProcessed = reader.IsDBNull(68) ? (bool?)null : (bool)reader[68];
            _paramOrderProcessedDate = reader.IsDBNull(69) ? (DateTime?)null : (DateTime)reader[69];
            _paramOrderEmailed = reader.IsDBNull(70) ? (bool?)null : (bool)reader[70];
            _paramOrderASNNumber = reader.IsDBNull(71) ? null : (string)reader[71];
            _paramIncotermID = reader.IsDBNull(72) ? (int?)null : (int)reader[72];
            _paramOrderEmailNotified = reader.IsDBNull(73) ? (bool?)null : (bool)reader[73];
            _paramOrderEmailNotifiedDate = reader.IsDBNull(74) ? (DateTime?)null : (DateTime)reader[74];
            _paramOrderApplyFreight = reader.IsDBNull(75) ? (bool?)null : (bool)reader[75];
            _paramOrderBuyerCode = reader.IsDBNull(76) ? null : (string)reader[76];
            _paramOrderSupplierCode = reader.IsDBNull(77) ? null : (string)reader[77];
            _paramOrderShipToDCCode = reader.IsDBNull(78) ? null : (string)reader[78];
            _paramOrderVersionNo = reader.IsDBNull(79) ? null : (string)reader[79];
            _paramOrderDeliveryDate = reader.IsDBNull(80) ? (DateTime?)null : (DateTime)reader[80];
            _paramOrderLockMachine = reader.IsDBNull(81) ? null : (string)reader[81];
            _paramOrderLockBy = reader.IsDBNull(82) ? null : (string)reader[82];
            _paramPaymentTermID = reader.IsDBNull(83) ? (int?)null : (int)reader[83];
            _paramOrderCreditDays = reader.IsDBNull(84) ? null : (string)reader[84];
            _paramOrderPickSlipPrinted = reader.IsDBNull(85) ? (bool?)null : (bool)reader[85];
            _paramOrderPickSlipPrintedDate = reader.IsDBNull(86) ? (DateTime?)null : (DateTime)reader[86];
            // Ordinals 87, 88, 91, 95, 96 and 99 go back to plain casts, so these columns must be
            // declared NOT NULL. Otherwise a row with a NULL in one of them throws partway
            // through, and the object is never created.
            _paramOrderExcludeReport = (bool)reader[87];
            _paramOrderPriceReset = (bool)reader[88];
            _paramOrderPriceResetDate = reader.IsDBNull(89) ? (DateTime?)null : (DateTime)reader[89];
            _paramExternalOrderID = reader.IsDBNull(90) ? null : (string)reader[90];
            _paramOrderConfirmationSMS = (bool)reader[91];
            _paramOrderConfirmationSMSDate = reader.IsDBNull(92) ? (DateTime?)null : (DateTime)reader[92];
            _paramOrderExportedBC = reader.IsDBNull(93) ? (bool?)null : (bool)reader[93];
            _paramOrderExportedBCDate = reader.IsDBNull(94) ? (DateTime?)null : (DateTime)reader[94];
            // The manual discount is a non-nullable decimal, unlike the nullable discount at
            // ordinal 31. A NULL here throws instead of becoming null.
            _paramOrderManualDiscount = (decimal)reader[95];
            _paramOrderTypeID = (int)reader[96];
            // This is the only long member, so column 97 must be bigint. An int column would
            // throw, because a boxed int cannot be unboxed straight to long.
            _paramLinkedOrderID = reader.IsDBNull(97) ? (long?)null : (long)reader[97];
            _paramPickUpLocation = reader.IsDBNull(98) ? null : (string)reader[98];
            _paramFuelLevyApplied = (bool)reader[99];
            // The final four ordinals follow the nullable pattern, so a row with NULL export and
            // lock data still loads.
            _paramExportedSyrelix = reader.IsDBNull(100) ? (bool?)null : (bool)reader[100];
            _paramExportedSyrelixDate = reader.IsDBNull(101) ? (DateTime?)null : (DateTime)reader[101];
            _paramSyrelixOrderLocked = reader.IsDBNull(102) ? (bool?)null : (bool)reader[102];
            // Ordinal 103 is the highest one read. Extra trailing columns in the reader are
            // ignored, but a reader with fewer than 104 columns throws IndexOutOfRangeException at
            // the first ordinal it does not have.
            _paramSyrelixOrderDelayTimeStamp = reader.IsDBNull(103) ? (DateTime?)null : (DateTime)reader[103];
        }
    }
}
