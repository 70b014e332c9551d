/*
 * Builds and runs SQL for the Orders table on behalf of DbSmsOrders. Two static builders return
 * commands that merge rows from, or delete rows matching, a local temporary table named #Source.
 * The caller must create and fill that table on the same connection, and inside the same
 * transaction if one is passed, before executing them. Identifiers in the merge text go through
 * EscapeSqlName. Two async queries load orders in a date range that are neither flagged as
 * exported to BC nor inactive, handing each reader row to RetrieveDataByReader with one shared
 * OrderSearchOrdinals instance per call.
 */
using Valtatia.PcsService.Common;
using System;
using System.Data;
using System.Data.SqlClient;

using System.Data.SqlTypes;
using System.ComponentModel;

using System.Linq;
using System.Threading.Tasks;
using System.Collections.Generic;
// ReSharper disable InconsistentNaming

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	
	/// <summary>
	/// This class represents a table or view Orders in the database.
	/// </summary>
	public partial class DbSmsOrders: INotifyPropertyChanged
	{
        #region Static Helper Methods

        /// <summary>
        /// Helper method to create a MERGE SQL statement that is parameterized.
        /// You can specify the additional partition fields that are used for the source/target.
        /// </summary>
        /// <param name="blnInsert">True to include an insert into target statement if the data doesn't already exist.</param>
        /// <param name="blnUpdate">True to include an update of the target statement if the data does exist.</param>
        /// <param name="blnDelete">True to include an delete of the target statement if the data doesn't exists in source. Deletion is limited to astrPartitionFields WHERE clause if supplied. You should take extra care to prevent accidental data loss.</param>
        /// <param name="astrPartitionFields">Additional fields that you wish to use to join the source to the target. This allows you to specify that all records with some common key are deleted from the target if they don't exist in the source.</param>
        protected static SqlCommand CreateBulkMerge(bool blnInsert, bool blnUpdate, bool blnDelete, string[] astrPartitionFields, SqlConnection scConnection, SqlTransaction stTransaction)
        {
			// The table variable collects one row per action the MERGE takes: the target key, the
			// action text and the source row's index. The final SELECT returns these rows as a
			// result set, so the command should be run with a reader. #Source must therefore carry
			// a __RecordIndex__ column, which the caller can use to map each output row back to
			// the item it came from.
			string strSQL = "DECLARE @Output TABLE([OrderID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\n";
            // Target alias d is Orders and source alias s is #Source. A local temp table is
            // visible only to the connection that created it, so #Source must be built on
            // scConnection.
            strSQL += "MERGE INTO [Orders] AS d\r\n";
            strSQL += "USING [#Source] AS s\r\n";
            // The key test treats two NULL OrderIDs as equal, which plain = would not. Example:
            // source OrderID 42 matches target row 42. A source row with NULL OrderID matches only
            // target rows whose OrderID is also NULL. Otherwise it falls into NOT MATCHED BY
            // TARGET and is inserted when blnInsert is true.
            strSQL += "ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))\r\n";
            if (astrPartitionFields != null && astrPartitionFields.Length > 0)
            {
                // Each partition field adds an equality between target and source, ANDed after the
                // key test. Example: {"CompanyID","OrdersLocationID"} yields AND (d.[CompanyID] =
                // s.[CompanyID]) AND (d.[OrdersLocationID] = s.[OrdersLocationID]). Unlike the key
                // test, these use plain =, so a NULL on either side never matches. A null or empty
                // array adds nothing.
                strSQL += "AND (" + String.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = s." + EscapeSqlName(strField)).ToArray()) + ")\r\n";
            }
            if (blnInsert)
            {
                // Source rows with no matching target row are inserted. OrderID is absent from the
                // column list, so inserted rows get whatever OrderID the table itself assigns, and
                // OUTPUT INSERTED.[OrderID] reports that value.
                strSQL += "WHEN NOT MATCHED BY TARGET\r\n";
                // This column list and the VALUES list on the next line pair up by position. A
                // column added, removed or moved here must change in the same spot there, or
                // values land in the wrong columns.
                strSQL += "    THEN INSERT (" + EscapeSqlName("EmployeeID") + ", " + EscapeSqlName("OrderedDate") + ", " + EscapeSqlName("OrderInstructions") + ", " + EscapeSqlName("OrderPackaged") + ", " + EscapeSqlName("OrderPickup") + ", " + EscapeSqlName("OrderCheckoutDate") + ", " + EscapeSqlName("OrderInactive") + ", " + EscapeSqlName("OrderNo") + ", " + EscapeSqlName("OrderHalfPackaged") + ", " + EscapeSqlName("CompanyID") + ", " + EscapeSqlName("OrderNote") + ", " + EscapeSqlName("OrderDelivery") + ", " + EscapeSqlName("OrderAccountID") + ", " + EscapeSqlName("OrderReady") + ", " + EscapeSqlName("OrderExported") + ", " + EscapeSqlName("OrderHookCount") + ", " + EscapeSqlName("OrderCartonCount") + ", " + EscapeSqlName("OrderSlip") + ", " + EscapeSqlName("OrderLockDateTime") + ", " + EscapeSqlName("OrderLocked") + ", " + EscapeSqlName("OrderUploaded") + ", " + EscapeSqlName("OrderUpdatePackedDate") + ", " + EscapeSqlName("OrderItemsOrdered") + ", " + EscapeSqlName("OrderItemsPicked") + ", " + EscapeSqlName("OrderTotal") + ", " + EscapeSqlName("CreditInvoiceNum") + ", " + EscapeSqlName("CreditNote") + ", " + EscapeSqlName("CreditReasonID") + ", " + EscapeSqlName("SalesRepID") + ", " + EscapeSqlName("FreightCompanyID") + ", " + EscapeSqlName("OrderDiscount") + ", " + EscapeSqlName("OrdersLocationID") + ", " + EscapeSqlName("OrderPrinted") + ", " + EscapeSqlName("OrderExportedDate") + ", " + EscapeSqlName("OrderSource") + ", " + EscapeSqlName("OrderTotalInc") + ", " + EscapeSqlName("OrderCreditID") + ", " + EscapeSqlName("OrderFreshCarton") + ", " + EscapeSqlName("OrderFrozenCarton") + ", " + EscapeSqlName("OrderPalletCount") + ", " + EscapeSqlName("OrderIsFromStore") + ", " + EscapeSqlName("OrderCreatedSource") + ", " + EscapeSqlName("OrderIsSync") + ", " + EscapeSqlName("OrderExportedProDoc") + ", " + EscapeSqlName("OrderExportedDateProDoc") + ", " + EscapeSqlName("OrderExportedSalesForce") + ", " + EscapeSqlName("OrderExportedDateSalesForce") + ", " + EscapeSqlName("OrderFirstPrintedDateTime") + ", " + EscapeSqlName("SalesForceOrderSFID") + ", " + EscapeSqlName("IsGroupInvoicing") + ", " + EscapeSqlName("OrderMYOBInv") + ", " + EscapeSqlName("OrderRemoteID") + ", " + EscapeSqlName("OrderCompanyDiscount") + ", " + EscapeSqlName("OrderPrintedDate") + ", " + EscapeSqlName("OrderWeightPicked") + ", " + EscapeSqlName("OrderPurchaseOrderNo") + ", " + EscapeSqlName("OrderConNoteNo") + ", " + EscapeSqlName("OrderPOAUploaded") + ", " + EscapeSqlName("OrderASNUploaded") + ", " + EscapeSqlName("OrderEmailedDate") + ", " + EscapeSqlName("OrderUpdatedDate") + ", " + EscapeSqlName("OrderCurrencyCode") + ", " + EscapeSqlName("OrderExchangeRate") + ", " + EscapeSqlName("OrderExchangeRateDate") + ", " + EscapeSqlName("OrderExchangeRateDealNumber") + ", " + EscapeSqlName("OrderExchangeRateLocked") + ", " + EscapeSqlName("OrderPOReceiveConfirmed") + ", " + EscapeSqlName("OrderProcessed") + ", " + EscapeSqlName("OrderProcessedDate") + ", " + EscapeSqlName("OrderEmailed") + ", " + EscapeSqlName("OrderASNNumber") + ", " + EscapeSqlName("IncotermID") + ", " + EscapeSqlName("OrderEmailNotified") + ", " + EscapeSqlName("OrderEmailNotifiedDate") + ", " + EscapeSqlName("OrderApplyFreight") + ", " + EscapeSqlName("OrderBuyerCode") + ", " + EscapeSqlName("OrderSupplierCode") + ", " + EscapeSqlName("OrderShipToDCCode") + ", " + EscapeSqlName("OrderVersionNo") + ", " + EscapeSqlName("OrderDeliveryDate") + ", " + EscapeSqlName("OrderLockMachine") + ", " + EscapeSqlName("OrderLockBy") + ", " + EscapeSqlName("PaymentTermID") + ", " + EscapeSqlName("OrderCreditDays") + ", " + EscapeSqlName("OrderPickSlipPrinted") + ", " + EscapeSqlName("OrderPickSlipPrintedDate") + ", " + EscapeSqlName("OrderExcludeReport") + ", " + EscapeSqlName("OrderPriceReset") + ", " + EscapeSqlName("OrderPriceResetDate") + ", " + EscapeSqlName("ExternalOrderID") + ", " + EscapeSqlName("OrderConfirmationSMS") + ", " + EscapeSqlName("OrderConfirmationSMSDate") + ", " + EscapeSqlName("OrderExportedBC") + ", " + EscapeSqlName("OrderExportedBCDate") + ", " + EscapeSqlName("OrderManualDiscount") + ", " + EscapeSqlName("OrderTypeID") + ", " + EscapeSqlName("LinkedOrderID") + ", " + EscapeSqlName("PickUpLocation") + ")\r\n";
                strSQL += "    VALUES (s." + EscapeSqlName("EmployeeID") + ", s." + EscapeSqlName("OrderedDate") + ", s." + EscapeSqlName("OrderInstructions") + ", s." + EscapeSqlName("OrderPackaged") + ", s." + EscapeSqlName("OrderPickup") + ", s." + EscapeSqlName("OrderCheckoutDate") + ", s." + EscapeSqlName("OrderInactive") + ", s." + EscapeSqlName("OrderNo") + ", s." + EscapeSqlName("OrderHalfPackaged") + ", s." + EscapeSqlName("CompanyID") + ", s." + EscapeSqlName("OrderNote") + ", s." + EscapeSqlName("OrderDelivery") + ", s." + EscapeSqlName("OrderAccountID") + ", s." + EscapeSqlName("OrderReady") + ", s." + EscapeSqlName("OrderExported") + ", s." + EscapeSqlName("OrderHookCount") + ", s." + EscapeSqlName("OrderCartonCount") + ", s." + EscapeSqlName("OrderSlip") + ", s." + EscapeSqlName("OrderLockDateTime") + ", s." + EscapeSqlName("OrderLocked") + ", s." + EscapeSqlName("OrderUploaded") + ", s." + EscapeSqlName("OrderUpdatePackedDate") + ", s." + EscapeSqlName("OrderItemsOrdered") + ", s." + EscapeSqlName("OrderItemsPicked") + ", s." + EscapeSqlName("OrderTotal") + ", s." + EscapeSqlName("CreditInvoiceNum") + ", s." + EscapeSqlName("CreditNote") + ", s." + EscapeSqlName("CreditReasonID") + ", s." + EscapeSqlName("SalesRepID") + ", s." + EscapeSqlName("FreightCompanyID") + ", s." + EscapeSqlName("OrderDiscount") + ", s." + EscapeSqlName("OrdersLocationID") + ", s." + EscapeSqlName("OrderPrinted") + ", s." + EscapeSqlName("OrderExportedDate") + ", s." + EscapeSqlName("OrderSource") + ", s." + EscapeSqlName("OrderTotalInc") + ", s." + EscapeSqlName("OrderCreditID") + ", s." + EscapeSqlName("OrderFreshCarton") + ", s." + EscapeSqlName("OrderFrozenCarton") + ", s." + EscapeSqlName("OrderPalletCount") + ", s." + EscapeSqlName("OrderIsFromStore") + ", s." + EscapeSqlName("OrderCreatedSource") + ", s." + EscapeSqlName("OrderIsSync") + ", s." + EscapeSqlName("OrderExportedProDoc") + ", s." + EscapeSqlName("OrderExportedDateProDoc") + ", s." + EscapeSqlName("OrderExportedSalesForce") + ", s." + EscapeSqlName("OrderExportedDateSalesForce") + ", s." + EscapeSqlName("OrderFirstPrintedDateTime") + ", s." + EscapeSqlName("SalesForceOrderSFID") + ", s." + EscapeSqlName("IsGroupInvoicing") + ", s." + EscapeSqlName("OrderMYOBInv") + ", s." + EscapeSqlName("OrderRemoteID") + ", s." + EscapeSqlName("OrderCompanyDiscount") + ", s." + EscapeSqlName("OrderPrintedDate") + ", s." + EscapeSqlName("OrderWeightPicked") + ", s." + EscapeSqlName("OrderPurchaseOrderNo") + ", s." + EscapeSqlName("OrderConNoteNo") + ", s." + EscapeSqlName("OrderPOAUploaded") + ", s." + EscapeSqlName("OrderASNUploaded") + ", s." + EscapeSqlName("OrderEmailedDate") + ", s." + EscapeSqlName("OrderUpdatedDate") + ", s." + EscapeSqlName("OrderCurrencyCode") + ", s." + EscapeSqlName("OrderExchangeRate") + ", s." + EscapeSqlName("OrderExchangeRateDate") + ", s." + EscapeSqlName("OrderExchangeRateDealNumber") + ", s." + EscapeSqlName("OrderExchangeRateLocked") + ", s." + EscapeSqlName("OrderPOReceiveConfirmed") + ", s." + EscapeSqlName("OrderProcessed") + ", s." + EscapeSqlName("OrderProcessedDate") + ", s." + EscapeSqlName("OrderEmailed") + ", s." + EscapeSqlName("OrderASNNumber") + ", s." + EscapeSqlName("IncotermID") + ", s." + EscapeSqlName("OrderEmailNotified") + ", s." + EscapeSqlName("OrderEmailNotifiedDate") + ", s." + EscapeSqlName("OrderApplyFreight") + ", s." + EscapeSqlName("OrderBuyerCode") + ", s." + EscapeSqlName("OrderSupplierCode") + ", s." + EscapeSqlName("OrderShipToDCCode") + ", s." + EscapeSqlName("OrderVersionNo") + ", s." + EscapeSqlName("OrderDeliveryDate") + ", s." + EscapeSqlName("OrderLockMachine") + ", s." + EscapeSqlName("OrderLockBy") + ", s." + EscapeSqlName("PaymentTermID") + ", s." + EscapeSqlName("OrderCreditDays") + ", s." + EscapeSqlName("OrderPickSlipPrinted") + ", s." + EscapeSqlName("OrderPickSlipPrintedDate") + ", s." + EscapeSqlName("OrderExcludeReport") + ", s." + EscapeSqlName("OrderPriceReset") + ", s." + EscapeSqlName("OrderPriceResetDate") + ", s." + EscapeSqlName("ExternalOrderID") + ", s." + EscapeSqlName("OrderConfirmationSMS") + ", s." + EscapeSqlName("OrderConfirmationSMSDate") + ", s." + EscapeSqlName("OrderExportedBC") + ", s." + EscapeSqlName("OrderExportedBCDate") + ", s." + EscapeSqlName("OrderManualDiscount") + ", s." + EscapeSqlName("OrderTypeID") + ", s." + EscapeSqlName("LinkedOrderID") + ", s." + EscapeSqlName("PickUpLocation") + ")\r\n";
            }
            if (blnDelete)
            {
                if (astrPartitionFields != null && astrPartitionFields.Length > 0)
                {
                    // With partition fields, only target rows whose partition columns equal the
                    // named parameters are deleted. Rows outside that partition survive even
                    // though they are absent from #Source. Parameter names are "@" plus the raw
                    // field name, and this method adds no parameters, so the caller must add one
                    // per field. Example: field "CompanyID" needs @CompanyID; with value 7, only
                    // company 7's rows missing from #Source are deleted.
                    strSQL += "WHEN NOT MATCHED BY SOURCE AND (" + String.Join(") AND (", astrPartitionFields.Select(strField => "d." + EscapeSqlName(strField) + " = @" + strField).ToArray()) + ")\r\n";
                }
                else
                {
                    // Without partition fields, every Orders row that has no matching #Source row
                    // is deleted. A #Source holding only part of the data therefore removes the
                    // rest of the table.
                    strSQL += "WHEN NOT MATCHED BY SOURCE\r\n";
                }
                strSQL += "    THEN DELETE\r\n";
            }
            if (blnUpdate)
            {
                // Matched rows are updated only when the flag column named by
                // BULK_MERGE_MODIFIED_FLAG_FIELD equals 1. Matched rows whose flag is 0 or NULL
                // are left untouched and produce no output row, so #Source must contain that
                // column.
                strSQL += "WHEN MATCHED AND " + EscapeSqlName(BULK_MERGE_MODIFIED_FLAG_FIELD) + " = 1\r\n";
                // Every listed column is overwritten from the source, NULLs included, so #Source
                // must hold complete row values, not just the changed ones. OrderID is not
                // assigned because it is the match key.
                strSQL += "    THEN UPDATE SET d.[EmployeeID] = s.[EmployeeID], d.[OrderedDate] = s.[OrderedDate], d.[OrderInstructions] = s.[OrderInstructions], d.[OrderPackaged] = s.[OrderPackaged], d.[OrderPickup] = s.[OrderPickup], d.[OrderCheckoutDate] = s.[OrderCheckoutDate], d.[OrderInactive] = s.[OrderInactive], d.[OrderNo] = s.[OrderNo], d.[OrderHalfPackaged] = s.[OrderHalfPackaged], d.[CompanyID] = s.[CompanyID], d.[OrderNote] = s.[OrderNote], d.[OrderDelivery] = s.[OrderDelivery], d.[OrderAccountID] = s.[OrderAccountID], d.[OrderReady] = s.[OrderReady], d.[OrderExported] = s.[OrderExported], d.[OrderHookCount] = s.[OrderHookCount], d.[OrderCartonCount] = s.[OrderCartonCount], d.[OrderSlip] = s.[OrderSlip], d.[OrderLockDateTime] = s.[OrderLockDateTime], d.[OrderLocked] = s.[OrderLocked], d.[OrderUploaded] = s.[OrderUploaded], d.[OrderUpdatePackedDate] = s.[OrderUpdatePackedDate], d.[OrderItemsOrdered] = s.[OrderItemsOrdered], d.[OrderItemsPicked] = s.[OrderItemsPicked], d.[OrderTotal] = s.[OrderTotal], d.[CreditInvoiceNum] = s.[CreditInvoiceNum], d.[CreditNote] = s.[CreditNote], d.[CreditReasonID] = s.[CreditReasonID], d.[SalesRepID] = s.[SalesRepID], d.[FreightCompanyID] = s.[FreightCompanyID], d.[OrderDiscount] = s.[OrderDiscount], d.[OrdersLocationID] = s.[OrdersLocationID], d.[OrderPrinted] = s.[OrderPrinted], d.[OrderExportedDate] = s.[OrderExportedDate], d.[OrderSource] = s.[OrderSource], d.[OrderTotalInc] = s.[OrderTotalInc], d.[OrderCreditID] = s.[OrderCreditID], d.[OrderFreshCarton] = s.[OrderFreshCarton], d.[OrderFrozenCarton] = s.[OrderFrozenCarton], d.[OrderPalletCount] = s.[OrderPalletCount], d.[OrderIsFromStore] = s.[OrderIsFromStore], d.[OrderCreatedSource] = s.[OrderCreatedSource], d.[OrderIsSync] = s.[OrderIsSync], d.[OrderExportedProDoc] = s.[OrderExportedProDoc], d.[OrderExportedDateProDoc] = s.[OrderExportedDateProDoc], d.[OrderExportedSalesForce] = s.[OrderExportedSalesForce], d.[OrderExportedDateSalesForce] = s.[OrderExportedDateSalesForce], d.[OrderFirstPrintedDateTime] = s.[OrderFirstPrintedDateTime], d.[SalesForceOrderSFID] = s.[SalesForceOrderSFID], d.[IsGroupInvoicing] = s.[IsGroupInvoicing], d.[OrderMYOBInv] = s.[OrderMYOBInv], d.[OrderRemoteID] = s.[OrderRemoteID], d.[OrderCompanyDiscount] = s.[OrderCompanyDiscount], d.[OrderPrintedDate] = s.[OrderPrintedDate], d.[OrderWeightPicked] = s.[OrderWeightPicked], d.[OrderPurchaseOrderNo] = s.[OrderPurchaseOrderNo], d.[OrderConNoteNo] = s.[OrderConNoteNo], d.[OrderPOAUploaded] = s.[OrderPOAUploaded], d.[OrderASNUploaded] = s.[OrderASNUploaded], d.[OrderEmailedDate] = s.[OrderEmailedDate], d.[OrderUpdatedDate] = s.[OrderUpdatedDate], d.[OrderCurrencyCode] = s.[OrderCurrencyCode], d.[OrderExchangeRate] = s.[OrderExchangeRate], d.[OrderExchangeRateDate] = s.[OrderExchangeRateDate], d.[OrderExchangeRateDealNumber] = s.[OrderExchangeRateDealNumber], d.[OrderExchangeRateLocked] = s.[OrderExchangeRateLocked], d.[OrderPOReceiveConfirmed] = s.[OrderPOReceiveConfirmed], d.[OrderProcessed] = s.[OrderProcessed], d.[OrderProcessedDate] = s.[OrderProcessedDate], d.[OrderEmailed] = s.[OrderEmailed], d.[OrderASNNumber] = s.[OrderASNNumber], d.[IncotermID] = s.[IncotermID], d.[OrderEmailNotified] = s.[OrderEmailNotified], d.[OrderEmailNotifiedDate] = s.[OrderEmailNotifiedDate], d.[OrderApplyFreight] = s.[OrderApplyFreight], d.[OrderBuyerCode] = s.[OrderBuyerCode], d.[OrderSupplierCode] = s.[OrderSupplierCode], d.[OrderShipToDCCode] = s.[OrderShipToDCCode], d.[OrderVersionNo] = s.[OrderVersionNo], d.[OrderDeliveryDate] = s.[OrderDeliveryDate], d.[OrderLockMachine] = s.[OrderLockMachine], d.[OrderLockBy] = s.[OrderLockBy], d.[PaymentTermID] = s.[PaymentTermID], d.[OrderCreditDays] = s.[OrderCreditDays], d.[OrderPickSlipPrinted] = s.[OrderPickSlipPrinted], d.[OrderPickSlipPrintedDate] = s.[OrderPickSlipPrintedDate], d.[OrderExcludeReport] = s.[OrderExcludeReport], d.[OrderPriceReset] = s.[OrderPriceReset], d.[OrderPriceResetDate] = s.[OrderPriceResetDate], d.[ExternalOrderID] = s.[ExternalOrderID], d.[OrderConfirmationSMS] = s.[OrderConfirmationSMS], d.[OrderConfirmationSMSDate] = s.[OrderConfirmationSMSDate], d.[OrderExportedBC] = s.[OrderExportedBC], d.[OrderExportedBCDate] = s.[OrderExportedBCDate], d.[OrderManualDiscount] = s.[OrderManualDiscount], d.[OrderTypeID] = s.[OrderTypeID], d.[LinkedOrderID] = s.[LinkedOrderID], d.[PickUpLocation] = s.[PickUpLocation]\r\n";
            }
            // $action yields INSERT, UPDATE or DELETE. For deleted rows INSERTED.[OrderID] is
            // NULL, and so is s.[__RecordIndex__], since no source row exists. The trailing
            // semicolon ends the MERGE, which T-SQL requires. If all three flags are false no WHEN
            // clause is emitted and SQL Server rejects the statement, so callers must enable at
            // least one action.
            strSQL += "OUTPUT INSERTED.[OrderID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
            strSQL += "SELECT * FROM @Output";
            // The command is tied to the given connection and transaction, uses SQLTIMEOUT as its
            // timeout, and is returned unexecuted, so executing and disposing it is left to the
            // caller.
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Helper method to create a DELETE statement to support bulk deletes of records
        /// from the database.
        /// </summary>
        protected static SqlCommand CreateBulkDelete(SqlConnection scConnection, SqlTransaction stTransaction)
	    {
			// Deletes every Orders row whose OrderID matches a #Source row, using the same
			// NULL-equals-NULL key test as the merge. There is no partition filter and no OUTPUT,
			// so the affected-row count is the only result. A target row matched by several
			// #Source rows is still deleted once.
			var strSQL = "DELETE d\r\n";
			strSQL += "FROM [Orders] d\r\n";
			strSQL += "INNER JOIN [#Source] s ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))";
            return new SqlCommand(strSQL, scConnection, stTransaction) { CommandTimeout = SQLTIMEOUT };
        }

        /// <summary>
        /// Escapes the SQL name.
        /// </summary>
        protected static string EscapeSqlName(string strName)
        {
            // Wraps the name in square brackets and doubles any closing bracket, so the name
            // cannot end the quoted identifier early. Example: "Order]No" becomes "[Order]]No]". A
            // null name throws NullReferenceException from Replace.
            return "[" + strName.Replace("]", "]]") + "]";
        }

        /// <summary>
        /// Represents all ordinals (column positions) in a reader.
        /// </summary>
        public sealed partial class Ordinals
        {
			/// <summary>
			/// One int per Orders column, including OrderID, which the merge column lists leave
			/// out. Unassigned fields keep the C# default of 0, the same as the first column's
			/// ordinal, so an unset field cannot be told apart from one that points at column 0.
			/// </summary>
			public int FieldOrderID;
			public int FieldEmployeeID;
			public int FieldOrderedDate;
			public int FieldOrderInstructions;
			public int FieldOrderPackaged;
			public int FieldOrderPickup;
			public int FieldOrderCheckoutDate;
			public int FieldOrderInactive;
			public int FieldOrderNo;
			public int FieldOrderHalfPackaged;
			public int FieldCompanyID;
			public int FieldOrderNote;
			public int FieldOrderDelivery;
			public int FieldOrderAccountID;
			public int FieldOrderReady;
			public int FieldOrderExported;
			public int FieldOrderHookCount;
			public int FieldOrderCartonCount;
			public int FieldOrderSlip;
			public int FieldOrderLockDateTime;
			public int FieldOrderLocked;
			public int FieldOrderUploaded;
			public int FieldOrderUpdatePackedDate;
			public int FieldOrderItemsOrdered;
			public int FieldOrderItemsPicked;
			public int FieldOrderTotal;
			public int FieldCreditInvoiceNum;
			public int FieldCreditNote;
			public int FieldCreditReasonID;
			public int FieldSalesRepID;
			public int FieldFreightCompanyID;
			public int FieldOrderDiscount;
			public int FieldOrdersLocationID;
			public int FieldOrderPrinted;
			public int FieldOrderExportedDate;
			public int FieldOrderSource;
			public int FieldOrderTotalInc;
			public int FieldOrderCreditID;
			public int FieldOrderFreshCarton;
			public int FieldOrderFrozenCarton;
			public int FieldOrderPalletCount;
			public int FieldOrderIsFromStore;
			public int FieldOrderCreatedSource;
			public int FieldOrderIsSync;
			public int FieldOrderExportedProDoc;
			public int FieldOrderExportedDateProDoc;
			public int FieldOrderExportedSalesForce;
			public int FieldOrderExportedDateSalesForce;
			public int FieldOrderFirstPrintedDateTime;
			public int FieldSalesForceOrderSFID;
			public int FieldIsGroupInvoicing;
			public int FieldOrderMYOBInv;
			public int FieldOrderRemoteID;
			public int FieldOrderCompanyDiscount;
			public int FieldOrderPrintedDate;
			public int FieldOrderWeightPicked;
			public int FieldOrderPurchaseOrderNo;
			public int FieldOrderConNoteNo;
			public int FieldOrderPOAUploaded;
			public int FieldOrderASNUploaded;
			public int FieldOrderEmailedDate;
			public int FieldOrderUpdatedDate;
			public int FieldOrderCurrencyCode;
			public int FieldOrderExchangeRate;
			public int FieldOrderExchangeRateDate;
			public int FieldOrderExchangeRateDealNumber;
			public int FieldOrderExchangeRateLocked;
			public int FieldOrderPOReceiveConfirmed;
			public int FieldOrderProcessed;
			public int FieldOrderProcessedDate;
			public int FieldOrderEmailed;
			public int FieldOrderASNNumber;
			public int FieldIncotermID;
			public int FieldOrderEmailNotified;
			public int FieldOrderEmailNotifiedDate;
			public int FieldOrderApplyFreight;
			public int FieldOrderBuyerCode;
			public int FieldOrderSupplierCode;
			public int FieldOrderShipToDCCode;
			public int FieldOrderVersionNo;
			public int FieldOrderDeliveryDate;
			public int FieldOrderLockMachine;
			public int FieldOrderLockBy;
			public int FieldPaymentTermID;
			public int FieldOrderCreditDays;
			public int FieldOrderPickSlipPrinted;
			public int FieldOrderPickSlipPrintedDate;
			public int FieldOrderExcludeReport;
			public int FieldOrderPriceReset;
			public int FieldOrderPriceResetDate;
			public int FieldExternalOrderID;
			public int FieldOrderConfirmationSMS;
			public int FieldOrderConfirmationSMSDate;
			public int FieldOrderExportedBC;
			public int FieldOrderExportedBCDate;
			public int FieldOrderManualDiscount;
			public int FieldOrderTypeID;
			public int FieldLinkedOrderID;
			public int FieldPickUpLocation;
        }
		#endregion

        /// <summary>
        /// The getter and setter only read and write the backing field, and no PropertyChanged
        /// event is raised. The caller's list reference is stored as is, so later changes to that
        /// list show through this property. Null is accepted.
        /// </summary>
        public List<DbSmsOrdersDetails> OrderLines
        {
            get
            {
                return _OrderLines;
            }

            set
            {
                _OrderLines = value;
            }
        }

        /// <summary>
        /// Holds whatever company object a caller assigns; nothing here loads it from the database,
        /// so it keeps its backing field's value until set.
        /// </summary>
        public DbSmsCompany Customer
        {
            get
            {
                return _Customer;
            }

            set
            {
                _Customer = value;
            }
        }

        /// <summary>
        /// Same pass-through as Customer: no lookup, no change notification, and null is stored
        /// without a check.
        /// </summary>
        public DbSmsSuburb Suburb
        {
            get
            {
                return _Suburb;
            }

            set
            {
                _Suburb = value;
            }
        }

        /// <summary>
        /// Plain string holder with no validation or trimming; callers assign it, and nothing in
        /// these queries fills it.
        /// </summary>
        public string SellToCustomerNo
        {
            get
            {
                return _SellToCustomerNo;
            }

            set
            {
                _SellToCustomerNo = value;
            }
        }

        /// <summary>
        /// Returns orders whose OrderDate lies in the inclusive range dtStartDate to dtEndDate. If
        /// dtEndDate is midnight of a day, orders later that day are excluded; for example, an
        /// OrderDate of 10:00 on the end day fails BETWEEN.
        /// </summary>
        public static async Task<List<DbSmsOrders>> GetOrdersForUploadAsync(SqlConnection scConnection, DateTime dtStartDate, DateTime dtEndDate, SqlTransaction stTransaction = null)
        {
            // ISNULL(flag, 0) <> 1 keeps rows whose flag is 0 or NULL and drops only rows with the
            // flag set to 1. An unset OrderExportedBC therefore counts as not yet exported.
            const string sql = "SELECT o.* " +
                               "    FROM Orders o " +
                               "    WHERE o.OrderDate BETWEEN @StartDate AND @EndDate " +
                               "    AND ISNULL(o.OrderExportedBC, 0) <> 1 " +
                               "    AND ISNULL(o.OrderInactive, 0) <> 1";

            // Created once per call and captured by the lambda, so every row in this call receives
            // the same instance. RetrieveDataByReader gets the reader by ref.
            var osOrdinals = new OrderSearchOrdinals();
            // The dates are bound as named parameters rather than formatted into the SQL text.
            // stTransaction defaults to null when the caller passes none.
            return await SqlAsyncHelper.GetCollectionAsync<DbSmsOrders, OrderSearchOrdinals>(scConnection, stTransaction, new DbParametersCollection
                {
                    { "@StartDate", dtStartDate},
                    { "@EndDate",  dtEndDate }
                }, sql, r => DbSmsOrders.RetrieveDataByReader(ref r, osOrdinals));
        }

        /// <summary>
        /// Loads the same unexported, active orders as GetOrdersForUploadAsync, but only for
        /// companies of the BusinessCentral integration type and only where a current ship-to
        /// customer relation exists. Rows are grouped into a string-keyed dictionary by
        /// GetDictionaryCollectionAsync, and each row also carries the IntegrationSystemCompanyID
        /// column and the relation-location columns.
        /// </summary>
        public static async Task<Dictionary<string, List<DbSmsOrders>>> GetOrdersByIntegrationSystemCompanyID(SqlConnection scConnection, DateTime dtStartDate, DateTime dtEndDate, SqlTransaction stTransaction = null)
        {
            // The inner joins drop any order without a ship-to relation or without a Customers row
            // for that relation's ToCustomerID. The LEFT JOINs keep orders with no location rows,
            // and their IntegrationSystemCompanyID comes back NULL. An order matching several
            // qualifying relations or location rows appears once per match. The final condition
            // accepts IsActive = 1 outright. Otherwise the relation must have no EndDate and a
            // StartDate that is NULL or already reached. Example: IsActive 0, StartDate yesterday,
            // EndDate NULL is included; the same row with any EndDate is excluded.
            const string sql = "SELECT o.*, " +
                               " cblc.IntegrationSystemCompanyID, " +
                               " ccs.* " +
                               "    FROM Companies cb " +
                               "    JOIN Orders o ON cb.CompanyID = o.CompanyID " +
                               "    JOIN CustomerRelations cr ON o.CustomerRelationID = cr.CustomerRelationID AND cr.CustomerRelationTypeID = @CustomerRelationTypeID_ShippedToID " +
                               "    JOIN Customers cs On cs.CustomerID = cr.ToCustomerID " +
                               "    JOIN Companies c ON c.CompanyID = o.CompanyID " +
                               "    LEFT JOIN CustomerRelationBCLocations ccs ON ccs.CustomerRelationID = cr.CustomerRelationID " +
                               "    LEFT JOIN CustomerBCLocations cblc On cblc.CustomerBCLocationID = ccs.CustomerBCLocationID " +
                               "    WHERE o.OrderDate BETWEEN @StartDate AND @EndDate " +
                               "    AND ISNULL(o.OrderExportedBC, 0) <> 1 " +
                               "    AND ISNULL(o.OrderInactive, 0) <> 1 " +
                               "    AND cb.IntegrationSystemTypeID = @IntegrationSystemTypeID " +
                               "    AND (cr.IsActive = 1 OR ((GETDATE() >= cr.StartDate OR cr.StartDate IS NULL) AND cr.EndDate IS NULL))";
            // One ordinals instance is shared by every row of this call through the lambda, as in
            // GetOrdersForUploadAsync.
            var osOrdinals = new OrderSearchOrdinals();
            // The enum is cast to int for the type filter. The ship-to relation type is passed as
            // is, so its value must be something the data provider can bind to the
            // CustomerRelationTypeID comparison.
            return await SqlAsyncHelper.GetDictionaryCollectionAsync<DbSmsOrders, OrderSearchOrdinals>(scConnection, stTransaction, new DbParametersCollection
                {
                    { "@IntegrationSystemTypeID", (int)IntegrationSystemCompany.IntegrationSystemTypeID.BusinessCentral},
                    { "@StartDate", dtStartDate},
                    { "@EndDate",  dtEndDate },
                    { "@CustomerRelationTypeID_ShippedToID", CustomerRelation.CustomerRelationType.ShippedToID }
                }, sql, r => DbSmsOrders.RetrieveDataByReader(ref r, osOrdinals));
        }
    }
}
