/*
 * Builds ADO.NET commands that write the Orders table. Some work on a single row keyed by OrderID,
 * and some work on whole sets taken from a #Source temporary table. Every command is bound to the
 * connection and transaction the caller passes in and uses the class-wide SQLTIMEOUT. The
 * single-row update and delete declare typed parameters but give them no values, so the caller
 * must fill each Value before executing. The bulk merge and bulk delete read #Source, so that
 * table must already exist in the same session with the Orders columns plus __RecordIndex__ and
 * the modified-flag column. The merge returns one row per affected record so the caller can map
 * outcomes back to its inputs.
 */
using System.Linq;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrder
    {
        /// <summary>
        /// Returns an UPDATE command whose parameters are declared by name and type only, with no
        /// values. The caller assigns every Value, using DBNull.Value for nulls, before
        /// ExecuteNonQuery. SqlClient binds text-command parameters by name, so the order they are
        /// added in does not have to match the SET list. NVarChar parameters are declared without a
        /// Size, so the size is taken from each value when the command runs.
        /// </summary>
        protected static global::System.Data.SqlClient.SqlCommand CreateUpdate(global::System.Data.SqlClient.SqlConnection scConnection, global::System.Data.SqlClient.SqlTransaction stTransaction)
        {
            // Overwrites every column except OrderID on the rows whose OrderID equals @OrderID. If
            // no row matches, nothing changes and ExecuteNonQuery reports 0. A null @OrderID
            // compares as unknown under default ANSI_NULLS, so it also matches nothing. Adding a
            // column to Orders means changing this SET list, the parameter list below, and all
            // three column lists in CreateBulkMerge.
            const string strQuery = @"UPDATE [Orders]
SET [EmployeeID] = @EmployeeID, [OrderedDate] = @OrderedDate, [OrderInstructions] = @OrderInstructions, [OrderPackaged] = @OrderPackaged, [OrderPickup] = @OrderPickup, [OrderCheckoutDate] = @OrderCheckoutDate, [OrderInactive] = @OrderInactive, [OrderNo] = @OrderNo, [OrderHalfPackaged] = @OrderHalfPackaged, [CompanyID] = @CompanyID, [OrderNote] = @OrderNote, [OrderDelivery] = @OrderDelivery, [OrderAccountID] = @OrderAccountID, [OrderReady] = @OrderReady, [OrderExported] = @OrderExported, [OrderHookCount] = @OrderHookCount, [OrderCartonCount] = @OrderCartonCount, [OrderSlip] = @OrderSlip, [OrderLockDateTime] = @OrderLockDateTime, [OrderLocked] = @OrderLocked, [OrderUploaded] = @OrderUploaded, [OrderUpdatePackedDate] = @OrderUpdatePackedDate, [OrderItemsOrdered] = @OrderItemsOrdered, [OrderItemsPicked] = @OrderItemsPicked, [OrderTotal] = @OrderTotal, [CreditInvoiceNum] = @CreditInvoiceNum, [CreditNote] = @CreditNote, [CreditReasonID] = @CreditReasonID, [SalesRepID] = @SalesRepID, [FreightCompanyID] = @FreightCompanyID, [OrderDiscount] = @OrderDiscount, [OrdersLocationID] = @OrdersLocationID, [OrderPrinted] = @OrderPrinted, [OrderExportedDate] = @OrderExportedDate, [OrderSource] = @OrderSource, [OrderTotalInc] = @OrderTotalInc, [OrderCreditID] = @OrderCreditID, [OrderFreshCarton] = @OrderFreshCarton, [OrderFrozenCarton] = @OrderFrozenCarton, [OrderPalletCount] = @OrderPalletCount, [OrderIsFromStore] = @OrderIsFromStore, [OrderCreatedSource] = @OrderCreatedSource, [OrderIsSync] = @OrderIsSync, [OrderExportedProDoc] = @OrderExportedProDoc, [OrderExportedDateProDoc] = @OrderExportedDateProDoc, [OrderExportedSalesForce] = @OrderExportedSalesForce, [OrderExportedDateSalesForce] = @OrderExportedDateSalesForce, [OrderFirstPrintedDateTime] = @OrderFirstPrintedDateTime, [SalesForceOrderSFID] = @SalesForceOrderSFID, [IsGroupInvoicing] = @IsGroupInvoicing, [OrderMYOBInv] = @OrderMYOBInv, [OrderRemoteID] = @OrderRemoteID, [OrderCompanyDiscount] = @OrderCompanyDiscount, [OrderPrintedDate] = @OrderPrintedDate, [OrderWeightPicked] = @OrderWeightPicked, [OrderPurchaseOrderNo] = @OrderPurchaseOrderNo, [OrderConNoteNo] = @OrderConNoteNo, [OrderPOAUploaded] = @OrderPOAUploaded, [OrderASNUploaded] = @OrderASNUploaded, [OrderEmailedDate] = @OrderEmailedDate, [OrderUpdatedDate] = @OrderUpdatedDate, [OrderCurrencyCode] = @OrderCurrencyCode, [OrderExchangeRate] = @OrderExchangeRate, [OrderExchangeRateDate] = @OrderExchangeRateDate, [OrderExchangeRateDealNumber] = @OrderExchangeRateDealNumber, [OrderExchangeRateLocked] = @OrderExchangeRateLocked, [OrderPOReceiveConfirmed] = @OrderPOReceiveConfirmed, [OrderProcessed] = @OrderProcessed, [OrderProcessedDate] = @OrderProcessedDate, [OrderEmailed] = @OrderEmailed, [OrderASNNumber] = @OrderASNNumber, [IncotermID] = @IncotermID, [OrderEmailNotified] = @OrderEmailNotified, [OrderEmailNotifiedDate] = @OrderEmailNotifiedDate, [OrderApplyFreight] = @OrderApplyFreight, [OrderBuyerCode] = @OrderBuyerCode, [OrderSupplierCode] = @OrderSupplierCode, [OrderShipToDCCode] = @OrderShipToDCCode, [OrderVersionNo] = @OrderVersionNo, [OrderDeliveryDate] = @OrderDeliveryDate, [OrderLockMachine] = @OrderLockMachine, [OrderLockBy] = @OrderLockBy, [PaymentTermID] = @PaymentTermID, [OrderCreditDays] = @OrderCreditDays, [OrderPickSlipPrinted] = @OrderPickSlipPrinted, [OrderPickSlipPrintedDate] = @OrderPickSlipPrintedDate, [OrderExcludeReport] = @OrderExcludeReport, [OrderPriceReset] = @OrderPriceReset, [OrderPriceResetDate] = @OrderPriceResetDate, [ExternalOrderID] = @ExternalOrderID, [OrderConfirmationSMS] = @OrderConfirmationSMS, [OrderConfirmationSMSDate] = @OrderConfirmationSMSDate, [OrderExportedBC] = @OrderExportedBC, [OrderExportedBCDate] = @OrderExportedBCDate, [OrderManualDiscount] = @OrderManualDiscount, [OrderTypeID] = @OrderTypeID, [LinkedOrderID] = @LinkedOrderID, [PickUpLocation] = @PickUpLocation, [FuelLevyApplied] = @FuelLevyApplied, [ExportedSyrelix] = @ExportedSyrelix, [ExportedSyrelixDate] = @ExportedSyrelixDate, [SyrelixOrderLocked] = @SyrelixOrderLocked, [SyrelixOrderDelayTimeStamp] = @SyrelixOrderDelayTimeStamp
WHERE ([OrderID] = @OrderID)";

            // Build command
            return new global::System.Data.SqlClient.SqlCommand(strQuery, scConnection, stTransaction)
            {
                // The timeout is in seconds and covers this one command. ExportedSyrelixDate and
                // SyrelixOrderDelayTimeStamp are typed DateTime2 while the other dates are
                // DateTime. The DateTime ones reject values before 1753 and round to about 3
                // milliseconds, and the DateTime2 ones do neither. OrderCreditID is declared
                // Decimal and LinkedOrderID BigInt, so a caller's values must convert to those
                // types and not to Int.
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@OrderID", global::System.Data.SqlDbType.Int },
                    { "@EmployeeID", global::System.Data.SqlDbType.Int },
                    { "@OrderedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderInstructions", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderPackaged", global::System.Data.SqlDbType.Bit },
                    { "@OrderPickup", global::System.Data.SqlDbType.Bit },
                    { "@OrderCheckoutDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderInactive", global::System.Data.SqlDbType.Bit },
                    { "@OrderNo", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderHalfPackaged", global::System.Data.SqlDbType.Bit },
                    { "@CompanyID", global::System.Data.SqlDbType.Int },
                    { "@OrderNote", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderDelivery", global::System.Data.SqlDbType.Bit },
                    { "@OrderAccountID", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderReady", global::System.Data.SqlDbType.Bit },
                    { "@OrderExported", global::System.Data.SqlDbType.Bit },
                    { "@OrderHookCount", global::System.Data.SqlDbType.Int },
                    { "@OrderCartonCount", global::System.Data.SqlDbType.Int },
                    { "@OrderSlip", global::System.Data.SqlDbType.Bit },
                    { "@OrderLockDateTime", global::System.Data.SqlDbType.DateTime },
                    { "@OrderLocked", global::System.Data.SqlDbType.Bit },
                    { "@OrderUploaded", global::System.Data.SqlDbType.Bit },
                    { "@OrderUpdatePackedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderItemsOrdered", global::System.Data.SqlDbType.Decimal },
                    { "@OrderItemsPicked", global::System.Data.SqlDbType.Decimal },
                    { "@OrderTotal", global::System.Data.SqlDbType.Decimal },
                    { "@CreditInvoiceNum", global::System.Data.SqlDbType.NVarChar },
                    { "@CreditNote", global::System.Data.SqlDbType.NVarChar },
                    { "@CreditReasonID", global::System.Data.SqlDbType.Int },
                    { "@SalesRepID", global::System.Data.SqlDbType.Int },
                    { "@FreightCompanyID", global::System.Data.SqlDbType.Int },
                    { "@OrderDiscount", global::System.Data.SqlDbType.SmallMoney },
                    { "@OrdersLocationID", global::System.Data.SqlDbType.Int },
                    { "@OrderPrinted", global::System.Data.SqlDbType.Bit },
                    { "@OrderExportedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderSource", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderTotalInc", global::System.Data.SqlDbType.Decimal },
                    { "@OrderCreditID", global::System.Data.SqlDbType.Decimal },
                    { "@OrderFreshCarton", global::System.Data.SqlDbType.Int },
                    { "@OrderFrozenCarton", global::System.Data.SqlDbType.Int },
                    { "@OrderPalletCount", global::System.Data.SqlDbType.Int },
                    { "@OrderIsFromStore", global::System.Data.SqlDbType.Bit },
                    { "@OrderCreatedSource", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderIsSync", global::System.Data.SqlDbType.Bit },
                    { "@OrderExportedProDoc", global::System.Data.SqlDbType.Bit },
                    { "@OrderExportedDateProDoc", global::System.Data.SqlDbType.DateTime },
                    { "@OrderExportedSalesForce", global::System.Data.SqlDbType.Bit },
                    { "@OrderExportedDateSalesForce", global::System.Data.SqlDbType.DateTime },
                    { "@OrderFirstPrintedDateTime", global::System.Data.SqlDbType.DateTime },
                    { "@SalesForceOrderSFID", global::System.Data.SqlDbType.NVarChar },
                    { "@IsGroupInvoicing", global::System.Data.SqlDbType.Bit },
                    { "@OrderMYOBInv", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderRemoteID", global::System.Data.SqlDbType.UniqueIdentifier },
                    { "@OrderCompanyDiscount", global::System.Data.SqlDbType.SmallMoney },
                    { "@OrderPrintedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderWeightPicked", global::System.Data.SqlDbType.Decimal },
                    { "@OrderPurchaseOrderNo", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderConNoteNo", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderPOAUploaded", global::System.Data.SqlDbType.Bit },
                    { "@OrderASNUploaded", global::System.Data.SqlDbType.Bit },
                    { "@OrderEmailedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderUpdatedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderCurrencyCode", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderExchangeRate", global::System.Data.SqlDbType.Decimal },
                    { "@OrderExchangeRateDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderExchangeRateDealNumber", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderExchangeRateLocked", global::System.Data.SqlDbType.Bit },
                    { "@OrderPOReceiveConfirmed", global::System.Data.SqlDbType.Bit },
                    { "@OrderProcessed", global::System.Data.SqlDbType.Bit },
                    { "@OrderProcessedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderEmailed", global::System.Data.SqlDbType.Bit },
                    { "@OrderASNNumber", global::System.Data.SqlDbType.NVarChar },
                    { "@IncotermID", global::System.Data.SqlDbType.Int },
                    { "@OrderEmailNotified", global::System.Data.SqlDbType.Bit },
                    { "@OrderEmailNotifiedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderApplyFreight", global::System.Data.SqlDbType.Bit },
                    { "@OrderBuyerCode", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderSupplierCode", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderShipToDCCode", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderVersionNo", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderDeliveryDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderLockMachine", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderLockBy", global::System.Data.SqlDbType.NVarChar },
                    { "@PaymentTermID", global::System.Data.SqlDbType.Int },
                    { "@OrderCreditDays", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderPickSlipPrinted", global::System.Data.SqlDbType.Bit },
                    { "@OrderPickSlipPrintedDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderExcludeReport", global::System.Data.SqlDbType.Bit },
                    { "@OrderPriceReset", global::System.Data.SqlDbType.Bit },
                    { "@OrderPriceResetDate", global::System.Data.SqlDbType.DateTime },
                    { "@ExternalOrderID", global::System.Data.SqlDbType.NVarChar },
                    { "@OrderConfirmationSMS", global::System.Data.SqlDbType.Bit },
                    { "@OrderConfirmationSMSDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderExportedBC", global::System.Data.SqlDbType.Bit },
                    { "@OrderExportedBCDate", global::System.Data.SqlDbType.DateTime },
                    { "@OrderManualDiscount", global::System.Data.SqlDbType.Decimal },
                    { "@OrderTypeID", global::System.Data.SqlDbType.Int },
                    { "@LinkedOrderID", global::System.Data.SqlDbType.BigInt },
                    { "@PickUpLocation", global::System.Data.SqlDbType.NVarChar },
                    { "@FuelLevyApplied", global::System.Data.SqlDbType.Bit },
                    { "@ExportedSyrelix", global::System.Data.SqlDbType.Bit },
                    { "@ExportedSyrelixDate", global::System.Data.SqlDbType.DateTime2 },
                    { "@SyrelixOrderLocked", global::System.Data.SqlDbType.Bit },
                    { "@SyrelixOrderDelayTimeStamp", global::System.Data.SqlDbType.DateTime2 }
                }
            };
        }

        protected static global::System.Data.SqlClient.SqlCommand CreateDelete(global::System.Data.SqlClient.SqlConnection scConnection, global::System.Data.SqlClient.SqlTransaction stTransaction)
        {
            // Uses a plain equality on OrderID, unlike the bulk commands below. A null @OrderID
            // therefore never matches a row whose OrderID is null.
            const string strQuery = @"DELETE FROM [Orders]
WHERE [OrderID] = @OrderID";

            // Build command
            return new global::System.Data.SqlClient.SqlCommand(strQuery, scConnection, stTransaction)
            {
                // Uses the same class-wide timeout as the other commands, so one setting controls
                // every command built here.
                CommandTimeout = SQLTIMEOUT,
                Parameters =
                {
                    { "@OrderID", global::System.Data.SqlDbType.Int }
                }
            };
        }

        protected static global::System.Data.SqlClient.SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, global::System.Data.SqlClient.SqlConnection scConnection, global::System.Data.SqlClient.SqlTransaction stTransaction)
        {
            // Build merge command
            var strQuery = "DECLARE @Output TABLE([OrderID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n"
                            + "MERGE INTO [Orders] AS d\r\n"
                            + "USING [#Source] AS s\r\n"
                            + "ON " + "(((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))\r\n";

            // Partition fields add equality conditions to the ON clause, so rows match only if
            // their partition columns agree as well. For example, {"CompanyID","OrdersLocationID"}
            // appends "AND (d.[CompanyID] = s.[CompanyID]) AND (d.[OrdersLocationID] =
            // s.[OrdersLocationID])". A null or empty array appends nothing, and the match is on
            // OrderID alone.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                strQuery += "AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";

            // The insert branch fires for #Source rows that found no Orders row under the ON
            // clause, including its partition conditions.
            if (blnInsert)
            {
                strQuery += "WHEN NOT MATCHED BY TARGET\r\n";
                // OrderID is left out of the column list, so a new row's id comes from the table's
                // own definition and is read back through OUTPUT INSERTED. This list and the
                // VALUES list below are matched by position, so any column added, removed or
                // reordered must change both in the same place.
                strQuery += "    THEN INSERT ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation], [FuelLevyApplied], [ExportedSyrelix], [ExportedSyrelixDate], [SyrelixOrderLocked], [SyrelixOrderDelayTimeStamp])\r\n";
                strQuery += "    VALUES (s.[EmployeeID], s.[OrderedDate], s.[OrderInstructions], s.[OrderPackaged], s.[OrderPickup], s.[OrderCheckoutDate], s.[OrderInactive], s.[OrderNo], s.[OrderHalfPackaged], s.[CompanyID], s.[OrderNote], s.[OrderDelivery], s.[OrderAccountID], s.[OrderReady], s.[OrderExported], s.[OrderHookCount], s.[OrderCartonCount], s.[OrderSlip], s.[OrderLockDateTime], s.[OrderLocked], s.[OrderUploaded], s.[OrderUpdatePackedDate], s.[OrderItemsOrdered], s.[OrderItemsPicked], s.[OrderTotal], s.[CreditInvoiceNum], s.[CreditNote], s.[CreditReasonID], s.[SalesRepID], s.[FreightCompanyID], s.[OrderDiscount], s.[OrdersLocationID], s.[OrderPrinted], s.[OrderExportedDate], s.[OrderSource], s.[OrderTotalInc], s.[OrderCreditID], s.[OrderFreshCarton], s.[OrderFrozenCarton], s.[OrderPalletCount], s.[OrderIsFromStore], s.[OrderCreatedSource], s.[OrderIsSync], s.[OrderExportedProDoc], s.[OrderExportedDateProDoc], s.[OrderExportedSalesForce], s.[OrderExportedDateSalesForce], s.[OrderFirstPrintedDateTime], s.[SalesForceOrderSFID], s.[IsGroupInvoicing], s.[OrderMYOBInv], s.[OrderRemoteID], s.[OrderCompanyDiscount], s.[OrderPrintedDate], s.[OrderWeightPicked], s.[OrderPurchaseOrderNo], s.[OrderConNoteNo], s.[OrderPOAUploaded], s.[OrderASNUploaded], s.[OrderEmailedDate], s.[OrderUpdatedDate], s.[OrderCurrencyCode], s.[OrderExchangeRate], s.[OrderExchangeRateDate], s.[OrderExchangeRateDealNumber], s.[OrderExchangeRateLocked], s.[OrderPOReceiveConfirmed], s.[OrderProcessed], s.[OrderProcessedDate], s.[OrderEmailed], s.[OrderASNNumber], s.[IncotermID], s.[OrderEmailNotified], s.[OrderEmailNotifiedDate], s.[OrderApplyFreight], s.[OrderBuyerCode], s.[OrderSupplierCode], s.[OrderShipToDCCode], s.[OrderVersionNo], s.[OrderDeliveryDate], s.[OrderLockMachine], s.[OrderLockBy], s.[PaymentTermID], s.[OrderCreditDays], s.[OrderPickSlipPrinted], s.[OrderPickSlipPrintedDate], s.[OrderExcludeReport], s.[OrderPriceReset], s.[OrderPriceResetDate], s.[ExternalOrderID], s.[OrderConfirmationSMS], s.[OrderConfirmationSMSDate], s.[OrderExportedBC], s.[OrderExportedBCDate], s.[OrderManualDiscount], s.[OrderTypeID], s.[LinkedOrderID], s.[PickUpLocation], s.[FuelLevyApplied], s.[ExportedSyrelix], s.[ExportedSyrelixDate], s.[SyrelixOrderLocked], s.[SyrelixOrderDelayTimeStamp])\r\n";
            }

            // The delete branch removes Orders rows that no #Source row matched. How far it
            // reaches depends on whether partition fields were given.
            if (blnDelete)
            {
                // With partition fields, only unmatched rows inside the partition are deleted, and
                // the partition is chosen by command parameters named after each field. For
                // example, {"CompanyID"} gives "WHEN NOT MATCHED BY SOURCE AND (d.[CompanyID] =
                // @CompanyID)". The caller must then add a @CompanyID parameter with a value,
                // because this method declares none. The field is escaped as a column name but is
                // used unescaped in the parameter name.
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                    strQuery += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";

                else
                    strQuery += "WHEN NOT MATCHED BY SOURCE\r\n";

                // Both forms above end in the same DELETE action. Without partition fields, every
                // Orders row absent from #Source is deleted.
                strQuery += "    THEN DELETE\r\n";
            }

            // Matched rows are updated only when their modified flag is 1. Matched rows with the
            // flag at 0 or null are left untouched but still take part in matching, so the delete
            // branch does not remove them.
            if (blnUpdate)
            {
                // The flag column is not prefixed with d. or s., so SQL Server must find it in
                // exactly one of the two tables. In practice that means a #Source column that
                // Orders does not have; a column of that name in both would fail as an ambiguous
                // reference.
                strQuery += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                // Copies every source column except OrderID over the matched destination row. The
                // key stays the same, and the list must stay aligned with the INSERT lists and
                // with CreateUpdate.
                strQuery += "    THEN UPDATE SET d.[EmployeeID] = s.[EmployeeID], d.[OrderedDate] = s.[OrderedDate], d.[OrderInstructions] = s.[OrderInstructions], d.[OrderPackaged] = s.[OrderPackaged], d.[OrderPickup] = s.[OrderPickup], d.[OrderCheckoutDate] = s.[OrderCheckoutDate], d.[OrderInactive] = s.[OrderInactive], d.[OrderNo] = s.[OrderNo], d.[OrderHalfPackaged] = s.[OrderHalfPackaged], d.[CompanyID] = s.[CompanyID], d.[OrderNote] = s.[OrderNote], d.[OrderDelivery] = s.[OrderDelivery], d.[OrderAccountID] = s.[OrderAccountID], d.[OrderReady] = s.[OrderReady], d.[OrderExported] = s.[OrderExported], d.[OrderHookCount] = s.[OrderHookCount], d.[OrderCartonCount] = s.[OrderCartonCount], d.[OrderSlip] = s.[OrderSlip], d.[OrderLockDateTime] = s.[OrderLockDateTime], d.[OrderLocked] = s.[OrderLocked], d.[OrderUploaded] = s.[OrderUploaded], d.[OrderUpdatePackedDate] = s.[OrderUpdatePackedDate], d.[OrderItemsOrdered] = s.[OrderItemsOrdered], d.[OrderItemsPicked] = s.[OrderItemsPicked], d.[OrderTotal] = s.[OrderTotal], d.[CreditInvoiceNum] = s.[CreditInvoiceNum], d.[CreditNote] = s.[CreditNote], d.[CreditReasonID] = s.[CreditReasonID], d.[SalesRepID] = s.[SalesRepID], d.[FreightCompanyID] = s.[FreightCompanyID], d.[OrderDiscount] = s.[OrderDiscount], d.[OrdersLocationID] = s.[OrdersLocationID], d.[OrderPrinted] = s.[OrderPrinted], d.[OrderExportedDate] = s.[OrderExportedDate], d.[OrderSource] = s.[OrderSource], d.[OrderTotalInc] = s.[OrderTotalInc], d.[OrderCreditID] = s.[OrderCreditID], d.[OrderFreshCarton] = s.[OrderFreshCarton], d.[OrderFrozenCarton] = s.[OrderFrozenCarton], d.[OrderPalletCount] = s.[OrderPalletCount], d.[OrderIsFromStore] = s.[OrderIsFromStore], d.[OrderCreatedSource] = s.[OrderCreatedSource], d.[OrderIsSync] = s.[OrderIsSync], d.[OrderExportedProDoc] = s.[OrderExportedProDoc], d.[OrderExportedDateProDoc] = s.[OrderExportedDateProDoc], d.[OrderExportedSalesForce] = s.[OrderExportedSalesForce], d.[OrderExportedDateSalesForce] = s.[OrderExportedDateSalesForce], d.[OrderFirstPrintedDateTime] = s.[OrderFirstPrintedDateTime], d.[SalesForceOrderSFID] = s.[SalesForceOrderSFID], d.[IsGroupInvoicing] = s.[IsGroupInvoicing], d.[OrderMYOBInv] = s.[OrderMYOBInv], d.[OrderRemoteID] = s.[OrderRemoteID], d.[OrderCompanyDiscount] = s.[OrderCompanyDiscount], d.[OrderPrintedDate] = s.[OrderPrintedDate], d.[OrderWeightPicked] = s.[OrderWeightPicked], d.[OrderPurchaseOrderNo] = s.[OrderPurchaseOrderNo], d.[OrderConNoteNo] = s.[OrderConNoteNo], d.[OrderPOAUploaded] = s.[OrderPOAUploaded], d.[OrderASNUploaded] = s.[OrderASNUploaded], d.[OrderEmailedDate] = s.[OrderEmailedDate], d.[OrderUpdatedDate] = s.[OrderUpdatedDate], d.[OrderCurrencyCode] = s.[OrderCurrencyCode], d.[OrderExchangeRate] = s.[OrderExchangeRate], d.[OrderExchangeRateDate] = s.[OrderExchangeRateDate], d.[OrderExchangeRateDealNumber] = s.[OrderExchangeRateDealNumber], d.[OrderExchangeRateLocked] = s.[OrderExchangeRateLocked], d.[OrderPOReceiveConfirmed] = s.[OrderPOReceiveConfirmed], d.[OrderProcessed] = s.[OrderProcessed], d.[OrderProcessedDate] = s.[OrderProcessedDate], d.[OrderEmailed] = s.[OrderEmailed], d.[OrderASNNumber] = s.[OrderASNNumber], d.[IncotermID] = s.[IncotermID], d.[OrderEmailNotified] = s.[OrderEmailNotified], d.[OrderEmailNotifiedDate] = s.[OrderEmailNotifiedDate], d.[OrderApplyFreight] = s.[OrderApplyFreight], d.[OrderBuyerCode] = s.[OrderBuyerCode], d.[OrderSupplierCode] = s.[OrderSupplierCode], d.[OrderShipToDCCode] = s.[OrderShipToDCCode], d.[OrderVersionNo] = s.[OrderVersionNo], d.[OrderDeliveryDate] = s.[OrderDeliveryDate], d.[OrderLockMachine] = s.[OrderLockMachine], d.[OrderLockBy] = s.[OrderLockBy], d.[PaymentTermID] = s.[PaymentTermID], d.[OrderCreditDays] = s.[OrderCreditDays], d.[OrderPickSlipPrinted] = s.[OrderPickSlipPrinted], d.[OrderPickSlipPrintedDate] = s.[OrderPickSlipPrintedDate], d.[OrderExcludeReport] = s.[OrderExcludeReport], d.[OrderPriceReset] = s.[OrderPriceReset], d.[OrderPriceResetDate] = s.[OrderPriceResetDate], d.[ExternalOrderID] = s.[ExternalOrderID], d.[OrderConfirmationSMS] = s.[OrderConfirmationSMS], d.[OrderConfirmationSMSDate] = s.[OrderConfirmationSMSDate], d.[OrderExportedBC] = s.[OrderExportedBC], d.[OrderExportedBCDate] = s.[OrderExportedBCDate], d.[OrderManualDiscount] = s.[OrderManualDiscount], d.[OrderTypeID] = s.[OrderTypeID], d.[LinkedOrderID] = s.[LinkedOrderID], d.[PickUpLocation] = s.[PickUpLocation], d.[FuelLevyApplied] = s.[FuelLevyApplied], d.[ExportedSyrelix] = s.[ExportedSyrelix], d.[ExportedSyrelixDate] = s.[ExportedSyrelixDate], d.[SyrelixOrderLocked] = s.[SyrelixOrderLocked], d.[SyrelixOrderDelayTimeStamp] = s.[SyrelixOrderDelayTimeStamp]\r\n";
            }

            // Every row the MERGE touches writes one @Output row. For an insert,
            // INSERTED.[OrderID] is the new id. For an update, it is the existing id. For a
            // delete, INSERTED values are null, and so is s.[__RecordIndex__], because no source
            // row exists. $action holds 'INSERT', 'UPDATE' or 'DELETE', which fits the
            // NVARCHAR(10) column.
            strQuery += "OUTPUT INSERTED.[OrderID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            // The caller reads this result set with ExecuteReader to learn what happened to each
            // record index. No ORDER BY is given, so rows can arrive in any order and must be
            // matched by __RecordIndex__, not by position.
            strQuery += "SELECT * FROM @Output";

            // Build command
            return new global::System.Data.SqlClient.SqlCommand(strQuery, scConnection, stTransaction)
            {
                // No parameters are added here. When partition fields were used for deletes, the
                // caller adds the matching @field parameters before executing.
                CommandTimeout = SQLTIMEOUT
            };
        }

        /// <summary>
        /// Deletes every Orders row that has a matching row in #Source and returns no result set;
        /// ExecuteNonQuery reports the count removed. Partition fields play no part, so #Source
        /// alone decides what goes. Deleting unmatched rows is left to the delete branch of
        /// CreateBulkMerge.
        /// </summary>
        protected static global::System.Data.SqlClient.SqlCommand CreateBulkDelete(global::System.Data.SqlClient.SqlConnection scConnection, global::System.Data.SqlClient.SqlTransaction stTransaction)
        {
            // The join uses the same null-safe OrderID condition as the merge, so a #Source row
            // with a null OrderID deletes every Orders row whose OrderID is null. Changing the
            // match rule means changing it in both methods.
            const string strQuery = "DELETE d\r\nFROM [Orders] d\r\nINNER JOIN [#Source] s ON " + "(((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))";

            // Build command
            return new global::System.Data.SqlClient.SqlCommand(strQuery, scConnection, stTransaction)
            {
                // Runs under the same timeout as the other commands and inside the caller's
                // transaction, so a rollback undoes the delete.
                CommandTimeout = SQLTIMEOUT
            };
        }

        /// <summary>
        /// Quotes an identifier for SQL Server by wrapping it in brackets and doubling each closing
        /// bracket, so the name cannot end the quoted identifier early. For example, "Order]ID"
        /// becomes "[Order]]ID]", and "CompanyID" becomes "[CompanyID]". A null name throws when
        /// Replace is called.
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            return "[" + strName.Replace("]", "]]") + "]";
        }
    }
} // Valtatia.SMSOrders
