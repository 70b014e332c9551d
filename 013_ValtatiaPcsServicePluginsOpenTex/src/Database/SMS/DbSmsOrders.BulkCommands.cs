/*
 * Builds SQL Server commands that apply a batch of rows staged in the session's #Source temporary
 * table to the [Orders] table, and holds column metadata for that table. CreateBulkMerge puts
 * together one MERGE statement from switches for insert, delete and update plus optional partition
 * columns. Its result rows tie each inserted order back to the index of its staged record.
 * CreateBulkDelete removes the [Orders] rows whose OrderID matches a staged row. Both commands run
 * on the connection and transaction passed in, so #Source must already exist and be filled on that
 * same connection before they execute. The static arrays give column names, lengths and precisions
 * by matching index, and named constants repeat the non-null entries.
 */
using FluentResults;
using System;
using System.ComponentModel;
using System.Data.SqlClient;
using System.Linq;
using System.Runtime.CompilerServices;
using Valtatia.Logging;
using System.Text.Json;

namespace Valtatia.PcsServicePlugins.OpenText.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {
        #region Bulk operations
        protected static SqlCommand CreateBulkMerge(bool enableInsert, bool enableUpdate, bool enableDelete, string[] astrPartitionFields, SqlConnection conn, SqlTransaction trans)
        {
            // The output table gets one row per action taken. Rows match on OrderID with a
            // null-safe comparison: equal non-null IDs match, and a null ID on both sides also
            // counts as a match, which a plain "=" would never give because NULL = NULL is not
            // true.
            string commandText = "DECLARE @Output TABLE([OrderID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" +
                                 "MERGE INTO [Orders] AS d\r\n" +
                                 "USING [#Source] AS s\r\n" +
                                 "ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))\r\n";

            // Each partition field adds an equality on both sides, escaped through EscapeSqlName,
            // so a row only matches inside the same partition. For fields {"CompanyID"} the line
            // reads AND (d.[CompanyID] = s.[CompanyID]). For two fields the join yields AND (a)
            // AND (b). A null or empty array adds nothing.
            if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
                commandText += "AND (" + string.Join(") AND (", astrPartitionFields.Select(x => "d." + EscapeSqlName(x) + " = s." + EscapeSqlName(x))) + ")\r\n";

            if (enableInsert)
            {
                // Staged rows with no matching target row are inserted. OrderID is left out of the
                // column list, so the table supplies its value, and the OUTPUT clause reports the
                // value it got.
                commandText += "WHEN NOT MATCHED BY TARGET\r\n";
                // The column list here and the VALUES list below must keep the same order and
                // count. A column added to one list but not the other shifts values into the wrong
                // columns or makes the statement fail.
                commandText += "    THEN INSERT ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation], [FuelLevyApplied], [ExportedSyrelix], [ExportedSyrelixDate], [SyrelixOrderLocked])\r\n";
                commandText += "    VALUES (s.[EmployeeID], s.[OrderedDate], s.[OrderInstructions], s.[OrderPackaged], s.[OrderPickup], s.[OrderCheckoutDate], s.[OrderInactive], s.[OrderNo], s.[OrderHalfPackaged], s.[CompanyID], s.[OrderNote], s.[OrderDelivery], s.[OrderAccountID], s.[OrderReady], s.[OrderExported], s.[OrderHookCount], s.[OrderCartonCount], s.[OrderSlip], s.[OrderLockDateTime], s.[OrderLocked], s.[OrderUploaded], s.[OrderUpdatePackedDate], s.[OrderItemsOrdered], s.[OrderItemsPicked], s.[OrderTotal], s.[CreditInvoiceNum], s.[CreditNote], s.[CreditReasonID], s.[SalesRepID], s.[FreightCompanyID], s.[OrderDiscount], s.[OrdersLocationID], s.[OrderPrinted], s.[OrderExportedDate], s.[OrderSource], s.[OrderTotalInc], s.[OrderCreditID], s.[OrderFreshCarton], s.[OrderFrozenCarton], s.[OrderPalletCount], s.[OrderIsFromStore], s.[OrderCreatedSource], s.[OrderIsSync], s.[OrderExportedProDoc], s.[OrderExportedDateProDoc], s.[OrderExportedSalesForce], s.[OrderExportedDateSalesForce], s.[OrderFirstPrintedDateTime], s.[SalesForceOrderSFID], s.[IsGroupInvoicing], s.[OrderMYOBInv], s.[OrderRemoteID], s.[OrderCompanyDiscount], s.[OrderPrintedDate], s.[OrderWeightPicked], s.[OrderPurchaseOrderNo], s.[OrderConNoteNo], s.[OrderPOAUploaded], s.[OrderASNUploaded], s.[OrderEmailedDate], s.[OrderUpdatedDate], s.[OrderCurrencyCode], s.[OrderExchangeRate], s.[OrderExchangeRateDate], s.[OrderExchangeRateDealNumber], s.[OrderExchangeRateLocked], s.[OrderPOReceiveConfirmed], s.[OrderProcessed], s.[OrderProcessedDate], s.[OrderEmailed], s.[OrderASNNumber], s.[IncotermID], s.[OrderEmailNotified], s.[OrderEmailNotifiedDate], s.[OrderApplyFreight], s.[OrderBuyerCode], s.[OrderSupplierCode], s.[OrderShipToDCCode], s.[OrderVersionNo], s.[OrderDeliveryDate], s.[OrderLockMachine], s.[OrderLockBy], s.[PaymentTermID], s.[OrderCreditDays], s.[OrderPickSlipPrinted], s.[OrderPickSlipPrintedDate], s.[OrderExcludeReport], s.[OrderPriceReset], s.[OrderPriceResetDate], s.[ExternalOrderID], s.[OrderConfirmationSMS], s.[OrderConfirmationSMSDate], s.[OrderExportedBC], s.[OrderExportedBCDate], s.[OrderManualDiscount], s.[OrderTypeID], s.[LinkedOrderID], s.[PickUpLocation], s.[FuelLevyApplied], s.[ExportedSyrelix], s.[ExportedSyrelixDate], s.[SyrelixOrderLocked])\r\n";
            }

            // Deleting removes target rows that no staged row matched, so #Source must hold the
            // complete wanted set for the scope, not just the changed rows.
            if (enableDelete)
            {
                // With partition fields, only target rows whose partition columns equal the
                // parameter values are deleted, which keeps rows of other partitions out of reach.
                // The column is escaped, but the parameter name uses the field as given. Without
                // partition fields, every unmatched row of [Orders] is deleted.
                if ((astrPartitionFields != null) && (astrPartitionFields.Length > 0))
                    commandText += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(x => "d." + EscapeSqlName(x) + " = @" + x)) + ")\r\n";
                else
                    commandText += "WHEN NOT MATCHED BY SOURCE\r\n";
                commandText += "    THEN DELETE\r\n";
            }

            if (enableUpdate)
            {
                // Matched rows are rewritten only when their [__MODIFIED__] flag is 1. A matched
                // row with 0 or NULL there is left as it is and produces no output row.
                commandText += "WHEN MATCHED AND [__MODIFIED__] = 1\r\n";
                // The SET list writes every non-key column from the source. A staged row with the
                // flag set must therefore carry complete values, not only the changed ones, or the
                // missing columns are overwritten.
                commandText += "    THEN UPDATE SET d.[EmployeeID] = s.[EmployeeID], d.[OrderedDate] = s.[OrderedDate], d.[OrderInstructions] = s.[OrderInstructions], d.[OrderPackaged] = s.[OrderPackaged], d.[OrderPickup] = s.[OrderPickup], d.[OrderCheckoutDate] = s.[OrderCheckoutDate], d.[OrderInactive] = s.[OrderInactive], d.[OrderNo] = s.[OrderNo], d.[OrderHalfPackaged] = s.[OrderHalfPackaged], d.[CompanyID] = s.[CompanyID], d.[OrderNote] = s.[OrderNote], d.[OrderDelivery] = s.[OrderDelivery], d.[OrderAccountID] = s.[OrderAccountID], d.[OrderReady] = s.[OrderReady], d.[OrderExported] = s.[OrderExported], d.[OrderHookCount] = s.[OrderHookCount], d.[OrderCartonCount] = s.[OrderCartonCount], d.[OrderSlip] = s.[OrderSlip], d.[OrderLockDateTime] = s.[OrderLockDateTime], d.[OrderLocked] = s.[OrderLocked], d.[OrderUploaded] = s.[OrderUploaded], d.[OrderUpdatePackedDate] = s.[OrderUpdatePackedDate], d.[OrderItemsOrdered] = s.[OrderItemsOrdered], d.[OrderItemsPicked] = s.[OrderItemsPicked], d.[OrderTotal] = s.[OrderTotal], d.[CreditInvoiceNum] = s.[CreditInvoiceNum], d.[CreditNote] = s.[CreditNote], d.[CreditReasonID] = s.[CreditReasonID], d.[SalesRepID] = s.[SalesRepID], d.[FreightCompanyID] = s.[FreightCompanyID], d.[OrderDiscount] = s.[OrderDiscount], d.[OrdersLocationID] = s.[OrdersLocationID], d.[OrderPrinted] = s.[OrderPrinted], d.[OrderExportedDate] = s.[OrderExportedDate], d.[OrderSource] = s.[OrderSource], d.[OrderTotalInc] = s.[OrderTotalInc], d.[OrderCreditID] = s.[OrderCreditID], d.[OrderFreshCarton] = s.[OrderFreshCarton], d.[OrderFrozenCarton] = s.[OrderFrozenCarton], d.[OrderPalletCount] = s.[OrderPalletCount], d.[OrderIsFromStore] = s.[OrderIsFromStore], d.[OrderCreatedSource] = s.[OrderCreatedSource], d.[OrderIsSync] = s.[OrderIsSync], d.[OrderExportedProDoc] = s.[OrderExportedProDoc], d.[OrderExportedDateProDoc] = s.[OrderExportedDateProDoc], d.[OrderExportedSalesForce] = s.[OrderExportedSalesForce], d.[OrderExportedDateSalesForce] = s.[OrderExportedDateSalesForce], d.[OrderFirstPrintedDateTime] = s.[OrderFirstPrintedDateTime], d.[SalesForceOrderSFID] = s.[SalesForceOrderSFID], d.[IsGroupInvoicing] = s.[IsGroupInvoicing], d.[OrderMYOBInv] = s.[OrderMYOBInv], d.[OrderRemoteID] = s.[OrderRemoteID], d.[OrderCompanyDiscount] = s.[OrderCompanyDiscount], d.[OrderPrintedDate] = s.[OrderPrintedDate], d.[OrderWeightPicked] = s.[OrderWeightPicked], d.[OrderPurchaseOrderNo] = s.[OrderPurchaseOrderNo], d.[OrderConNoteNo] = s.[OrderConNoteNo], d.[OrderPOAUploaded] = s.[OrderPOAUploaded], d.[OrderASNUploaded] = s.[OrderASNUploaded], d.[OrderEmailedDate] = s.[OrderEmailedDate], d.[OrderUpdatedDate] = s.[OrderUpdatedDate], d.[OrderCurrencyCode] = s.[OrderCurrencyCode], d.[OrderExchangeRate] = s.[OrderExchangeRate], d.[OrderExchangeRateDate] = s.[OrderExchangeRateDate], d.[OrderExchangeRateDealNumber] = s.[OrderExchangeRateDealNumber], d.[OrderExchangeRateLocked] = s.[OrderExchangeRateLocked], d.[OrderPOReceiveConfirmed] = s.[OrderPOReceiveConfirmed], d.[OrderProcessed] = s.[OrderProcessed], d.[OrderProcessedDate] = s.[OrderProcessedDate], d.[OrderEmailed] = s.[OrderEmailed], d.[OrderASNNumber] = s.[OrderASNNumber], d.[IncotermID] = s.[IncotermID], d.[OrderEmailNotified] = s.[OrderEmailNotified], d.[OrderEmailNotifiedDate] = s.[OrderEmailNotifiedDate], d.[OrderApplyFreight] = s.[OrderApplyFreight], d.[OrderBuyerCode] = s.[OrderBuyerCode], d.[OrderSupplierCode] = s.[OrderSupplierCode], d.[OrderShipToDCCode] = s.[OrderShipToDCCode], d.[OrderVersionNo] = s.[OrderVersionNo], d.[OrderDeliveryDate] = s.[OrderDeliveryDate], d.[OrderLockMachine] = s.[OrderLockMachine], d.[OrderLockBy] = s.[OrderLockBy], d.[PaymentTermID] = s.[PaymentTermID], d.[OrderCreditDays] = s.[OrderCreditDays], d.[OrderPickSlipPrinted] = s.[OrderPickSlipPrinted], d.[OrderPickSlipPrintedDate] = s.[OrderPickSlipPrintedDate], d.[OrderExcludeReport] = s.[OrderExcludeReport], d.[OrderPriceReset] = s.[OrderPriceReset], d.[OrderPriceResetDate] = s.[OrderPriceResetDate], d.[ExternalOrderID] = s.[ExternalOrderID], d.[OrderConfirmationSMS] = s.[OrderConfirmationSMS], d.[OrderConfirmationSMSDate] = s.[OrderConfirmationSMSDate], d.[OrderExportedBC] = s.[OrderExportedBC], d.[OrderExportedBCDate] = s.[OrderExportedBCDate], d.[OrderManualDiscount] = s.[OrderManualDiscount], d.[OrderTypeID] = s.[OrderTypeID], d.[LinkedOrderID] = s.[LinkedOrderID], d.[PickUpLocation] = s.[PickUpLocation], d.[FuelLevyApplied] = s.[FuelLevyApplied], d.[ExportedSyrelix] = s.[ExportedSyrelix], d.[ExportedSyrelixDate] = s.[ExportedSyrelixDate], d.[SyrelixOrderLocked] = s.[SyrelixOrderLocked]\r\n";
            }

            // $action gives INSERT, UPDATE or DELETE for each row. For an insert,
            // INSERTED.[OrderID] holds the new ID and s.[__RecordIndex__] points back to the
            // staged record, which lets the caller copy IDs onto its objects. For a delete there
            // is neither an inserted row nor a source row, so both of those columns come back
            // NULL.
            commandText += "OUTPUT INSERTED.[OrderID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            // Returns @Output as the command's result set. A caller using ExecuteNonQuery would
            // get only a count and lose the ID-to-record mapping.
            commandText += "SELECT * FROM @Output";

            // The command is bound to the given transaction, so rolling that transaction back also
            // undoes the merge.
            return new SqlCommand(commandText, conn, trans) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Builds a command that deletes every [Orders] row matched by a staged row in #Source,
        /// using the same null-safe OrderID match as the merge. No partition filter is applied, and
        /// there is no OUTPUT clause, so only an affected-row count comes back.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection conn, SqlTransaction trans)
        {
            // A null OrderID on both sides counts as a match, so a staged row with no ID deletes
            // every [Orders] row whose OrderID is null.
            var commandText = "DELETE d\r\n" +
                              "FROM [Orders] d\r\n" +
                              "INNER JOIN [#Source] s ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))";

            return new SqlCommand(commandText, conn, trans) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Wraps a name in brackets and doubles every closing bracket so the name stays one
        /// identifier: "Company]ID" becomes "[Company]]ID]". A null name throws on the Replace
        /// call.
        /// </summary>
        protected static string EscapeSqlName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }
        #endregion


        #region Selection operations
        /// <summary>
        /// Column names in bracketed form: OrderID first, then the same order as the merge's insert
        /// list. FieldLengths and FieldPrecisions are read by the same index, so inserting a column
        /// here means inserting an entry at the same spot in both of those arrays.
        /// </summary>
        public static readonly string[] EscapedSelectFields = new string[] { "[OrderID]", "[EmployeeID]", "[OrderedDate]", "[OrderInstructions]", "[OrderPackaged]", "[OrderPickup]", "[OrderCheckoutDate]", "[OrderInactive]", "[OrderNo]", "[OrderHalfPackaged]", "[CompanyID]", "[OrderNote]", "[OrderDelivery]", "[OrderAccountID]", "[OrderReady]", "[OrderExported]", "[OrderHookCount]", "[OrderCartonCount]", "[OrderSlip]", "[OrderLockDateTime]", "[OrderLocked]", "[OrderUploaded]", "[OrderUpdatePackedDate]", "[OrderItemsOrdered]", "[OrderItemsPicked]", "[OrderTotal]", "[CreditInvoiceNum]", "[CreditNote]", "[CreditReasonID]", "[SalesRepID]", "[FreightCompanyID]", "[OrderDiscount]", "[OrdersLocationID]", "[OrderPrinted]", "[OrderExportedDate]", "[OrderSource]", "[OrderTotalInc]", "[OrderCreditID]", "[OrderFreshCarton]", "[OrderFrozenCarton]", "[OrderPalletCount]", "[OrderIsFromStore]", "[OrderCreatedSource]", "[OrderIsSync]", "[OrderExportedProDoc]", "[OrderExportedDateProDoc]", "[OrderExportedSalesForce]", "[OrderExportedDateSalesForce]", "[OrderFirstPrintedDateTime]", "[SalesForceOrderSFID]", "[IsGroupInvoicing]", "[OrderMYOBInv]", "[OrderRemoteID]", "[OrderCompanyDiscount]", "[OrderPrintedDate]", "[OrderWeightPicked]", "[OrderPurchaseOrderNo]", "[OrderConNoteNo]", "[OrderPOAUploaded]", "[OrderASNUploaded]", "[OrderEmailedDate]", "[OrderUpdatedDate]", "[OrderCurrencyCode]", "[OrderExchangeRate]", "[OrderExchangeRateDate]", "[OrderExchangeRateDealNumber]", "[OrderExchangeRateLocked]", "[OrderPOReceiveConfirmed]", "[OrderProcessed]", "[OrderProcessedDate]", "[OrderEmailed]", "[OrderASNNumber]", "[IncotermID]", "[OrderEmailNotified]", "[OrderEmailNotifiedDate]", "[OrderApplyFreight]", "[OrderBuyerCode]", "[OrderSupplierCode]", "[OrderShipToDCCode]", "[OrderVersionNo]", "[OrderDeliveryDate]", "[OrderLockMachine]", "[OrderLockBy]", "[PaymentTermID]", "[OrderCreditDays]", "[OrderPickSlipPrinted]", "[OrderPickSlipPrintedDate]", "[OrderExcludeReport]", "[OrderPriceReset]", "[OrderPriceResetDate]", "[ExternalOrderID]", "[OrderConfirmationSMS]", "[OrderConfirmationSMSDate]", "[OrderExportedBC]", "[OrderExportedBCDate]", "[OrderManualDiscount]", "[OrderTypeID]", "[LinkedOrderID]", "[PickUpLocation]", "[FuelLevyApplied]", "[ExportedSyrelix]", "[ExportedSyrelixDate]", "[SyrelixOrderLocked]" };
        #endregion


        #region Metadata operations
        /// <summary>
        /// Entry i gives the length of the column at EscapedSelectFields[i], or null where no
        /// length is set. For example, index 3 is OrderInstructions with 500, and index 23 is
        /// OrderItemsOrdered with 18.
        /// </summary>
        public static readonly int?[] FieldLengths = new int?[] { null, null, null, 500, null, null, null, null, 50, null, null, 500, null, 50, null, null, null, null, null, null, null, null, null, 18, 18, 18, 20, 500, null, null, null, null, null, null, null, 50, 18, 18, null, null, null, null, 200, null, null, null, null, null, null, 50, null, 50, null, null, null, 18, 50, 50, null, null, null, null, 20, 18, null, 50, null, null, null, null, null, 50, null, null, null, null, 20, 20, 20, 20, null, 50, 50, null, 50, null, null, null, null, null, 20, null, null, null, null, 18, null, null, 500, null, null, 7, null };
        /// <summary>
        /// Uses the same indexing as FieldLengths, and a non-null entry marks a column with a
        /// precision value. Index 23 pairs 18 from FieldLengths with 4 here for OrderItemsOrdered,
        /// matching the two named constants below.
        /// </summary>
        public static readonly int?[] FieldPrecisions = new int?[] { null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, 4, 4, null, null, null, null, null, null, null, null, null, null, 4, 4, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, null, null, null, null, null, null, null, 4, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, null, null, null, null, null, null, null };
        #endregion

        /// <summary>
        /// Named copies of the non-null entries in the two arrays above. Nothing links the
        /// constants to the arrays, so a changed column size must be edited in both places.
        /// </summary>
        public readonly static int FieldLength_OrderInstructions = 500;
        public readonly static int FieldLength_OrderNo = 50;
        public readonly static int FieldLength_OrderNote = 500;
        public readonly static int FieldLength_OrderAccountID = 50;
        public readonly static int FieldLength_OrderItemsOrdered = 18;
        public readonly static int FieldPrecision_OrderItemsOrdered = 4;
        public readonly static int FieldLength_OrderItemsPicked = 18;
        public readonly static int FieldPrecision_OrderItemsPicked = 4;
        public readonly static int FieldLength_OrderTotal = 18;
        public readonly static int FieldPrecision_OrderTotal = 4;
        public readonly static int FieldLength_CreditInvoiceNum = 20;
        public readonly static int FieldLength_CreditNote = 500;
        public readonly static int FieldLength_OrderSource = 50;
        public readonly static int FieldLength_OrderTotalInc = 18;
        public readonly static int FieldPrecision_OrderTotalInc = 4;
        public readonly static int FieldLength_OrderCreditID = 18;
        public readonly static int FieldPrecision_OrderCreditID = 4;
        public readonly static int FieldLength_OrderCreatedSource = 200;
        public readonly static int FieldLength_SalesForceOrderSFID = 50;
        public readonly static int FieldLength_OrderMYOBInv = 50;
        public readonly static int FieldLength_OrderWeightPicked = 18;
        public readonly static int FieldPrecision_OrderWeightPicked = 4;
        public readonly static int FieldLength_OrderPurchaseOrderNo = 50;
        public readonly static int FieldLength_OrderConNoteNo = 50;
        public readonly static int FieldLength_OrderCurrencyCode = 20;
        public readonly static int FieldLength_OrderExchangeRate = 18;
        public readonly static int FieldPrecision_OrderExchangeRate = 4;
        public readonly static int FieldLength_OrderExchangeRateDealNumber = 50;
        public readonly static int FieldLength_OrderASNNumber = 50;
        public readonly static int FieldLength_OrderBuyerCode = 20;
        public readonly static int FieldLength_OrderSupplierCode = 20;
        public readonly static int FieldLength_OrderShipToDCCode = 20;
        public readonly static int FieldLength_OrderVersionNo = 20;
        public readonly static int FieldLength_OrderLockMachine = 50;
        public readonly static int FieldLength_OrderLockBy = 50;
        public readonly static int FieldLength_OrderCreditDays = 50;
        public readonly static int FieldLength_ExternalOrderID = 20;
        public readonly static int FieldLength_OrderManualDiscount = 18;
        public readonly static int FieldPrecision_OrderManualDiscount = 4;
        public readonly static int FieldLength_PickUpLocation = 500;
        /// <summary>
        /// The last sized column. Its value matches the 7 near the end of FieldLengths, at the
        /// index of ExportedSyrelixDate.
        /// </summary>
        public readonly static int FieldLength_ExportedSyrelixDate = 7;

        /// <summary>
        /// Positional record struct that carries an external order ID and two flags. As a record
        /// struct it compares by value, so two instances with the same ID and flags are equal.
        /// </summary>
        public record struct OrderByCompany(string ExternalOrderID, bool OrderExported, bool OrderItemsPicked);

    }
}
