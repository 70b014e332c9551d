/*
 * Builds the SQL Server commands that copy a staged batch of order rows from the session temp
 * table #Source into the Orders table, and holds column metadata for that table. CreateBulkMerge
 * and CreateBulkDelete only build commands bound to the caller's connection and transaction. The
 * caller must create and fill #Source on that same connection first, then run the command itself.
 * Both commands pair rows by OrderID and count two NULL ids as a match. The column lists in the
 * SQL text, EscapedSelectFields, FieldLengths, FieldPrecisions and the per-column constants are
 * separate literals, so a schema change has to be repeated in each of them.
 */
using System;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Data;
using System.ComponentModel;
using System.Linq;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    public partial class DbSmsOrders : INotifyPropertyChanged
    {

        /// <summary>
        /// Assembles one batch of text: a table variable for results, a MERGE from #Source into
        /// Orders whose WHEN clauses depend on the three flags, and a final SELECT of the captured
        /// rows. #Source must carry OrderID, every data column named below, [__RecordIndex__], and
        /// [__MODIFIED__] when updates are on. The flags decide what happens to each row: with
        /// enableInsert false, unmatched source rows are ignored, and with enableUpdate false,
        /// matched rows are left as they are.
        /// </summary>
        protected static SqlCommand CreateBulkMerge(bool enableInsert, bool enableUpdate, bool enableDelete, string[] astrPartitionFields, SqlConnection conn, SqlTransaction trans)
        {
            // @Output holds one row per action the MERGE takes, so the final SELECT can return all
            // of them as one result set. In the ON clause, a NULL OrderID on both sides counts as
            // a match, which plain equality would not give.
            string strSql = "DECLARE @Output TABLE([OrderID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n" +
                "MERGE INTO [Orders] AS d\r\n" +
                "USING [#Source] AS s\r\n" +
                "ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))\r\n";
            // A null or empty partition array adds nothing, so rows are matched on OrderID alone.
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                // Each partition column narrows the match further. For ["CompanyID","OrderSource"]
                // this appends "AND (d.[CompanyID] = s.[CompanyID]) AND (d.[OrderSource] =
                // s.[OrderSource])". A source row whose partition values differ from the target
                // row with the same OrderID therefore counts as unmatched.
                strSql += "AND (" + String.Join(") AND (", astrPartitionFields.Select(x => "d." + EscapeSqlName(x) + " = s." + EscapeSqlName(x))) + ")\r\n";
            }
            if (enableInsert)
            {
                strSql += "WHEN NOT MATCHED BY TARGET\r\n";
                // OrderID is left out of both the column list and the VALUES list, so a new row's
                // id is not taken from #Source. The id the table holds comes back through OUTPUT.
                // The two lists are matched by position and must stay in the same order.
                strSql += "    THEN INSERT ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation], [FuelLevyApplied], [ExportedSyrelix], [ExportedSyrelixDate], [SyrelixOrderLocked], [SyrelixOrderDelayTimeStamp])\r\n";
                strSql += "    VALUES (s.[EmployeeID], s.[OrderedDate], s.[OrderInstructions], s.[OrderPackaged], s.[OrderPickup], s.[OrderCheckoutDate], s.[OrderInactive], s.[OrderNo], s.[OrderHalfPackaged], s.[CompanyID], s.[OrderNote], s.[OrderDelivery], s.[OrderAccountID], s.[OrderReady], s.[OrderExported], s.[OrderHookCount], s.[OrderCartonCount], s.[OrderSlip], s.[OrderLockDateTime], s.[OrderLocked], s.[OrderUploaded], s.[OrderUpdatePackedDate], s.[OrderItemsOrdered], s.[OrderItemsPicked], s.[OrderTotal], s.[CreditInvoiceNum], s.[CreditNote], s.[CreditReasonID], s.[SalesRepID], s.[FreightCompanyID], s.[OrderDiscount], s.[OrdersLocationID], s.[OrderPrinted], s.[OrderExportedDate], s.[OrderSource], s.[OrderTotalInc], s.[OrderCreditID], s.[OrderFreshCarton], s.[OrderFrozenCarton], s.[OrderPalletCount], s.[OrderIsFromStore], s.[OrderCreatedSource], s.[OrderIsSync], s.[OrderExportedProDoc], s.[OrderExportedDateProDoc], s.[OrderExportedSalesForce], s.[OrderExportedDateSalesForce], s.[OrderFirstPrintedDateTime], s.[SalesForceOrderSFID], s.[IsGroupInvoicing], s.[OrderMYOBInv], s.[OrderRemoteID], s.[OrderCompanyDiscount], s.[OrderPrintedDate], s.[OrderWeightPicked], s.[OrderPurchaseOrderNo], s.[OrderConNoteNo], s.[OrderPOAUploaded], s.[OrderASNUploaded], s.[OrderEmailedDate], s.[OrderUpdatedDate], s.[OrderCurrencyCode], s.[OrderExchangeRate], s.[OrderExchangeRateDate], s.[OrderExchangeRateDealNumber], s.[OrderExchangeRateLocked], s.[OrderPOReceiveConfirmed], s.[OrderProcessed], s.[OrderProcessedDate], s.[OrderEmailed], s.[OrderASNNumber], s.[IncotermID], s.[OrderEmailNotified], s.[OrderEmailNotifiedDate], s.[OrderApplyFreight], s.[OrderBuyerCode], s.[OrderSupplierCode], s.[OrderShipToDCCode], s.[OrderVersionNo], s.[OrderDeliveryDate], s.[OrderLockMachine], s.[OrderLockBy], s.[PaymentTermID], s.[OrderCreditDays], s.[OrderPickSlipPrinted], s.[OrderPickSlipPrintedDate], s.[OrderExcludeReport], s.[OrderPriceReset], s.[OrderPriceResetDate], s.[ExternalOrderID], s.[OrderConfirmationSMS], s.[OrderConfirmationSMSDate], s.[OrderExportedBC], s.[OrderExportedBCDate], s.[OrderManualDiscount], s.[OrderTypeID], s.[LinkedOrderID], s.[PickUpLocation], s.[FuelLevyApplied], s.[ExportedSyrelix], s.[ExportedSyrelixDate], s.[SyrelixOrderLocked], s.[SyrelixOrderDelayTimeStamp])\r\n";
            }

            // The delete branch acts on Orders rows that have no partner in #Source.
            if (enableDelete)
            {
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    // The column names are bracket-escaped, but each parameter name is the raw
                    // field name after "@". For "CompanyID" this yields "d.[CompanyID] =
                    // @CompanyID". The caller must add a parameter with exactly that name, and
                    // only target rows in that partition can be deleted.
                    strSql += "WHEN NOT MATCHED BY SOURCE AND (" + String.Join(") AND (", astrPartitionFields.Select(x => "d." + EscapeSqlName(x) + " = @" + x)) + ")\r\n";
                }
                else
                {
                    // With no partition fields the DELETE has no restriction, so every row in
                    // Orders that is absent from #Source is removed.
                    strSql += "WHEN NOT MATCHED BY SOURCE\r\n";
                }
                strSql += "    THEN DELETE\r\n";
            }

            if (enableUpdate)
            {
                // Only matched source rows with [__MODIFIED__] = 1 rewrite the target. Matched
                // rows with any other value are left untouched and add no row to @Output.
                strSql += "WHEN MATCHED AND [__MODIFIED__] = 1\r\n";
                // Every data column except OrderID is overwritten with the source value, including
                // columns the caller did not change. A NULL in #Source therefore clears the stored
                // value.
                strSql += "    THEN UPDATE SET d.[EmployeeID] = s.[EmployeeID], d.[OrderedDate] = s.[OrderedDate], d.[OrderInstructions] = s.[OrderInstructions], d.[OrderPackaged] = s.[OrderPackaged], d.[OrderPickup] = s.[OrderPickup], d.[OrderCheckoutDate] = s.[OrderCheckoutDate], d.[OrderInactive] = s.[OrderInactive], d.[OrderNo] = s.[OrderNo], d.[OrderHalfPackaged] = s.[OrderHalfPackaged], d.[CompanyID] = s.[CompanyID], d.[OrderNote] = s.[OrderNote], d.[OrderDelivery] = s.[OrderDelivery], d.[OrderAccountID] = s.[OrderAccountID], d.[OrderReady] = s.[OrderReady], d.[OrderExported] = s.[OrderExported], d.[OrderHookCount] = s.[OrderHookCount], d.[OrderCartonCount] = s.[OrderCartonCount], d.[OrderSlip] = s.[OrderSlip], d.[OrderLockDateTime] = s.[OrderLockDateTime], d.[OrderLocked] = s.[OrderLocked], d.[OrderUploaded] = s.[OrderUploaded], d.[OrderUpdatePackedDate] = s.[OrderUpdatePackedDate], d.[OrderItemsOrdered] = s.[OrderItemsOrdered], d.[OrderItemsPicked] = s.[OrderItemsPicked], d.[OrderTotal] = s.[OrderTotal], d.[CreditInvoiceNum] = s.[CreditInvoiceNum], d.[CreditNote] = s.[CreditNote], d.[CreditReasonID] = s.[CreditReasonID], d.[SalesRepID] = s.[SalesRepID], d.[FreightCompanyID] = s.[FreightCompanyID], d.[OrderDiscount] = s.[OrderDiscount], d.[OrdersLocationID] = s.[OrdersLocationID], d.[OrderPrinted] = s.[OrderPrinted], d.[OrderExportedDate] = s.[OrderExportedDate], d.[OrderSource] = s.[OrderSource], d.[OrderTotalInc] = s.[OrderTotalInc], d.[OrderCreditID] = s.[OrderCreditID], d.[OrderFreshCarton] = s.[OrderFreshCarton], d.[OrderFrozenCarton] = s.[OrderFrozenCarton], d.[OrderPalletCount] = s.[OrderPalletCount], d.[OrderIsFromStore] = s.[OrderIsFromStore], d.[OrderCreatedSource] = s.[OrderCreatedSource], d.[OrderIsSync] = s.[OrderIsSync], d.[OrderExportedProDoc] = s.[OrderExportedProDoc], d.[OrderExportedDateProDoc] = s.[OrderExportedDateProDoc], d.[OrderExportedSalesForce] = s.[OrderExportedSalesForce], d.[OrderExportedDateSalesForce] = s.[OrderExportedDateSalesForce], d.[OrderFirstPrintedDateTime] = s.[OrderFirstPrintedDateTime], d.[SalesForceOrderSFID] = s.[SalesForceOrderSFID], d.[IsGroupInvoicing] = s.[IsGroupInvoicing], d.[OrderMYOBInv] = s.[OrderMYOBInv], d.[OrderRemoteID] = s.[OrderRemoteID], d.[OrderCompanyDiscount] = s.[OrderCompanyDiscount], d.[OrderPrintedDate] = s.[OrderPrintedDate], d.[OrderWeightPicked] = s.[OrderWeightPicked], d.[OrderPurchaseOrderNo] = s.[OrderPurchaseOrderNo], d.[OrderConNoteNo] = s.[OrderConNoteNo], d.[OrderPOAUploaded] = s.[OrderPOAUploaded], d.[OrderASNUploaded] = s.[OrderASNUploaded], d.[OrderEmailedDate] = s.[OrderEmailedDate], d.[OrderUpdatedDate] = s.[OrderUpdatedDate], d.[OrderCurrencyCode] = s.[OrderCurrencyCode], d.[OrderExchangeRate] = s.[OrderExchangeRate], d.[OrderExchangeRateDate] = s.[OrderExchangeRateDate], d.[OrderExchangeRateDealNumber] = s.[OrderExchangeRateDealNumber], d.[OrderExchangeRateLocked] = s.[OrderExchangeRateLocked], d.[OrderPOReceiveConfirmed] = s.[OrderPOReceiveConfirmed], d.[OrderProcessed] = s.[OrderProcessed], d.[OrderProcessedDate] = s.[OrderProcessedDate], d.[OrderEmailed] = s.[OrderEmailed], d.[OrderASNNumber] = s.[OrderASNNumber], d.[IncotermID] = s.[IncotermID], d.[OrderEmailNotified] = s.[OrderEmailNotified], d.[OrderEmailNotifiedDate] = s.[OrderEmailNotifiedDate], d.[OrderApplyFreight] = s.[OrderApplyFreight], d.[OrderBuyerCode] = s.[OrderBuyerCode], d.[OrderSupplierCode] = s.[OrderSupplierCode], d.[OrderShipToDCCode] = s.[OrderShipToDCCode], d.[OrderVersionNo] = s.[OrderVersionNo], d.[OrderDeliveryDate] = s.[OrderDeliveryDate], d.[OrderLockMachine] = s.[OrderLockMachine], d.[OrderLockBy] = s.[OrderLockBy], d.[PaymentTermID] = s.[PaymentTermID], d.[OrderCreditDays] = s.[OrderCreditDays], d.[OrderPickSlipPrinted] = s.[OrderPickSlipPrinted], d.[OrderPickSlipPrintedDate] = s.[OrderPickSlipPrintedDate], d.[OrderExcludeReport] = s.[OrderExcludeReport], d.[OrderPriceReset] = s.[OrderPriceReset], d.[OrderPriceResetDate] = s.[OrderPriceResetDate], d.[ExternalOrderID] = s.[ExternalOrderID], d.[OrderConfirmationSMS] = s.[OrderConfirmationSMS], d.[OrderConfirmationSMSDate] = s.[OrderConfirmationSMSDate], d.[OrderExportedBC] = s.[OrderExportedBC], d.[OrderExportedBCDate] = s.[OrderExportedBCDate], d.[OrderManualDiscount] = s.[OrderManualDiscount], d.[OrderTypeID] = s.[OrderTypeID], d.[LinkedOrderID] = s.[LinkedOrderID], d.[PickUpLocation] = s.[PickUpLocation], d.[FuelLevyApplied] = s.[FuelLevyApplied], d.[ExportedSyrelix] = s.[ExportedSyrelix], d.[ExportedSyrelixDate] = s.[ExportedSyrelixDate], d.[SyrelixOrderLocked] = s.[SyrelixOrderLocked], d.[SyrelixOrderDelayTimeStamp] = s.[SyrelixOrderDelayTimeStamp]\r\n";
            }
            // $action yields 'INSERT', 'UPDATE' or 'DELETE'. For inserts and updates,
            // INSERTED.[OrderID] is the row's id in Orders, and [__RecordIndex__] lets the caller
            // map it back to the source row. For deletes there is no inserted row and no source
            // row, so both of those columns come back NULL. The statement ends with a semicolon,
            // as MERGE requires.
            strSql += "OUTPUT INSERTED.[OrderID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            // This SELECT is the batch's only result set, so the caller reads the command with a
            // data reader, not as a non-query.
            strSql += "SELECT * FROM @Output";

            // The command carries the caller's transaction, so its changes commit or roll back
            // with the rest of that work. SQLTIMEOUT is the class's shared timeout.
            SqlCommand result = new SqlCommand(strSql, conn, trans) { CommandTimeout = SQLTIMEOUT };

            return result;
        }

        /// <summary>
        /// Builds a statement that removes every Orders row whose OrderID appears in #Source, using
        /// the same NULL-matching rule as the merge. It does not limit the delete to a partition
        /// and returns no result set.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection conn, SqlTransaction trans)
        {
            // The inner join limits the delete to ids present in #Source. The other columns of
            // #Source are ignored, so the temp table only needs an OrderID column for this
            // command.
            string strSql = "DELETE d\r\n" +
                "FROM [Orders] d\r\n" +
                "INNER JOIN [#Source] s ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))";

            SqlCommand result = new SqlCommand(strSql, conn, trans) { CommandTimeout = SQLTIMEOUT };

            return result;
        }

        /// <summary>
        /// Wraps a column name in square brackets and doubles each closing bracket inside it, so
        /// the name cannot end the quoted identifier early. For example "a]b" becomes "[a]]b]". A
        /// null name makes Replace throw a NullReferenceException.
        /// </summary>
        protected static string EscapeSqlName(string name)
        {
            return "[" + name.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Lists every Orders column, bracket-quoted, with OrderID first and then the same order as
        /// the insert list above. FieldLengths and FieldPrecisions follow this order index by
        /// index. For example, index 8 is [OrderNo], whose length slot holds 50.
        /// </summary>
        public static readonly string[] EscapedSelectFields = { "[OrderID]", "[EmployeeID]", "[OrderedDate]", "[OrderInstructions]", "[OrderPackaged]", "[OrderPickup]", "[OrderCheckoutDate]", "[OrderInactive]", "[OrderNo]", "[OrderHalfPackaged]", "[CompanyID]", "[OrderNote]", "[OrderDelivery]", "[OrderAccountID]", "[OrderReady]", "[OrderExported]", "[OrderHookCount]", "[OrderCartonCount]", "[OrderSlip]", "[OrderLockDateTime]", "[OrderLocked]", "[OrderUploaded]", "[OrderUpdatePackedDate]", "[OrderItemsOrdered]", "[OrderItemsPicked]", "[OrderTotal]", "[CreditInvoiceNum]", "[CreditNote]", "[CreditReasonID]", "[SalesRepID]", "[FreightCompanyID]", "[OrderDiscount]", "[OrdersLocationID]", "[OrderPrinted]", "[OrderExportedDate]", "[OrderSource]", "[OrderTotalInc]", "[OrderCreditID]", "[OrderFreshCarton]", "[OrderFrozenCarton]", "[OrderPalletCount]", "[OrderIsFromStore]", "[OrderCreatedSource]", "[OrderIsSync]", "[OrderExportedProDoc]", "[OrderExportedDateProDoc]", "[OrderExportedSalesForce]", "[OrderExportedDateSalesForce]", "[OrderFirstPrintedDateTime]", "[SalesForceOrderSFID]", "[IsGroupInvoicing]", "[OrderMYOBInv]", "[OrderRemoteID]", "[OrderCompanyDiscount]", "[OrderPrintedDate]", "[OrderWeightPicked]", "[OrderPurchaseOrderNo]", "[OrderConNoteNo]", "[OrderPOAUploaded]", "[OrderASNUploaded]", "[OrderEmailedDate]", "[OrderUpdatedDate]", "[OrderCurrencyCode]", "[OrderExchangeRate]", "[OrderExchangeRateDate]", "[OrderExchangeRateDealNumber]", "[OrderExchangeRateLocked]", "[OrderPOReceiveConfirmed]", "[OrderProcessed]", "[OrderProcessedDate]", "[OrderEmailed]", "[OrderASNNumber]", "[IncotermID]", "[OrderEmailNotified]", "[OrderEmailNotifiedDate]", "[OrderApplyFreight]", "[OrderBuyerCode]", "[OrderSupplierCode]", "[OrderShipToDCCode]", "[OrderVersionNo]", "[OrderDeliveryDate]", "[OrderLockMachine]", "[OrderLockBy]", "[PaymentTermID]", "[OrderCreditDays]", "[OrderPickSlipPrinted]", "[OrderPickSlipPrintedDate]", "[OrderExcludeReport]", "[OrderPriceReset]", "[OrderPriceResetDate]", "[ExternalOrderID]", "[OrderConfirmationSMS]", "[OrderConfirmationSMSDate]", "[OrderExportedBC]", "[OrderExportedBCDate]", "[OrderManualDiscount]", "[OrderTypeID]", "[LinkedOrderID]", "[PickUpLocation]", "[FuelLevyApplied]", "[ExportedSyrelix]", "[ExportedSyrelixDate]", "[SyrelixOrderLocked]", "[SyrelixOrderDelayTimeStamp]" };
        /// <summary>
        /// Holds one entry per column in EscapedSelectFields order, 104 in all. A null entry means
        /// no length is recorded for that column. The entries must stay aligned with
        /// EscapedSelectFields, because lookups are by position only.
        /// </summary>
        public static readonly int? [] FieldLengths = new int?[] {
            null, null, null, null, null, null, null, null, 50, null,
            null, null, null, 50, null, null, null, null, null, null,
            null, null, null, 18, 18, 18, 20, 500, null, null,
            null, null, null, null, null, 50, 18, 18, null, null,
            null, null, 200, null, null, null, null, null, null, 50,
            null, 50, null, null, null, 18, 50, 50, null, null,
            null, null, 20, 18, null, 50, null, null, null, null,
            null, 50, null, null, null, null, 20, 20, 20, 20,
            null, 50, 50, null, 50, null, null, null, null, null,
            500, null, null, null, null, 18, null, null, 500, null,
            null, 7, null, 7 };
        /// <summary>
        /// Uses the same positions as FieldLengths. Precision 4 appears only where the length slot
        /// is 18: OrderItemsOrdered, OrderItemsPicked and OrderTotal at indexes 23 to 25, and
        /// likewise for OrderTotalInc, OrderCreditID, OrderWeightPicked, OrderExchangeRate and
        /// OrderManualDiscount.
        /// </summary>
        public static readonly int? [] FieldPrecisions = new int?[] {
            null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null, null, null,
            null, null, null, 4, 4, 4, null, null, null, null,
            null, null, null, null, null, null, 4, 4, null, null,
            null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, 4, null, null, null, null,
            null, null, null, 4, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, null, null, null, null, null,
            null, null, null, null, null, 4, null, null, null, null,
            null, null, null, null };

        /// <summary>
        /// Each named constant repeats the value stored at that column's position in FieldLengths.
        /// Here, index 8 holds 50. Nothing links the two, so changing one without the other leaves
        /// them disagreeing.
        /// </summary>
        public static readonly int FieldLength_OrderNo = 50;

        public static readonly int FieldLength_OrderAccountID = 50;

        /// <summary>
        /// Matches index 23 in FieldLengths and FieldPrecisions, the first of the length 18,
        /// precision 4 pairs.
        /// </summary>
        public static readonly int FieldLength_OrderItemsOrdered = 18;
        public static readonly int FieldPrecision_OrderItemsOrdered = 4;

        public static readonly int FieldLength_OrderItemsPicked = 18;
        public static readonly int FieldPrecision_OrderItemsPicked = 4;

        public static readonly int FieldLength_OrderTotal = 18;
        public static readonly int FieldPrecision_OrderTotal = 4;

        public static readonly int FieldLength_CreditInvoiceNum = 20;

        public static readonly int FieldLength_CreditNote = 500;

        public static readonly int FieldLength_OrderSource = 50;

        public static readonly int FieldLength_OrderTotalInc = 18;
        public static readonly int FieldPrecision_OrderTotalInc = 4;

        public static readonly int FieldLength_OrderCreditID = 18;
        public static readonly int FieldPrecision_OrderCreditID = 4;

        /// <summary>
        /// Matches index 42, the only entry of 200 in FieldLengths.
        /// </summary>
        public static readonly int FieldLength_OrderCreatedSource = 200;

        public static readonly int FieldLength_SalesForceOrderSFID = 50;

        public static readonly int FieldLength_OrderMYOBInv = 50;

        public static readonly int FieldLength_OrderWeightPicked = 18;
        public static readonly int FieldPrecision_OrderWeightPicked = 4;

        public static readonly int FieldLength_OrderPurchaseOrderNo = 50;

        public static readonly int FieldLength_OrderConNoteNo = 50;

        public static readonly int FieldLength_OrderCurrencyCode = 20;

        public static readonly int FieldLength_OrderExchangeRate = 18;
        public static readonly int FieldPrecision_OrderExchangeRate = 4;

        public static readonly int FieldLength_OrderExchangeRateDealNumber = 50;

        public static readonly int FieldLength_OrderASNNumber = 50;

        public static readonly int FieldLength_OrderBuyerCode = 20;

        public static readonly int FieldLength_OrderSupplierCode = 20;

        public static readonly int FieldLength_OrderShipToDCCode = 20;

        public static readonly int FieldLength_OrderVersionNo = 20;

        public static readonly int FieldLength_OrderLockMachine = 50;

        public static readonly int FieldLength_OrderLockBy = 50;

        public static readonly int FieldLength_OrderCreditDays = 50;

        /// <summary>
        /// Matches index 90, one of three entries of 500, along with CreditNote at 27 and
        /// PickUpLocation at 98.
        /// </summary>
        public static readonly int FieldLength_ExternalOrderID = 500;

        public static readonly int FieldLength_OrderManualDiscount = 18;
        public static readonly int FieldPrecision_OrderManualDiscount = 4;

        public static readonly int FieldLength_PickUpLocation = 500;

        /// <summary>
        /// Matches index 101 in FieldLengths, whose precision slot is null.
        /// SyrelixOrderDelayTimeStamp below matches index 103, the last entry, in the same way.
        /// </summary>
        public static readonly int FieldLength_ExportedSyrelixDate = 7;

        public static readonly int FieldLength_SyrelixOrderDelayTimeStamp = 7;
    }
}
