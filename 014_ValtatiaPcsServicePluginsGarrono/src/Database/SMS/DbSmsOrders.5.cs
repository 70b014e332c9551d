/*
 * Builds the SQL and holds the column metadata used for bulk operations on the [Orders] table from
 * DbSmsOrders. Three static arrays describe the columns side by side, matched by index: the
 * bracketed column names, their lengths, and their precisions. Named constants repeat the length
 * and precision values for direct use. CreateBulkMerge and CreateBulkDelete only build commands
 * and do not run them. Both read from a temporary table named #Source, which must already exist in
 * the same connection's session when the command executes. Ordinals gives one int slot per column,
 * each holding a reader column position.
 */
using System;
using System.ComponentModel;
using System.Data;
using System.Data.SqlTypes;
using System.Data.SqlClient;
using System.Linq;

namespace Valtatia.PcsServicePlugins.Garronor.Database.SMS
{
	public partial class DbSmsOrders :  INotifyPropertyChanged
	{
	
		/// <summary>
		/// Bracketed column names in select order, and the index order the length and precision
		/// arrays follow. For example, index 3 is [OrderInstructions], and FieldLengths[3] is 500,
		/// matching FieldLength_OrderInstructions. Adding or moving a name here means moving the
		/// entry at the same index in both arrays below, or the lengths end up on the wrong
		/// columns.
		/// </summary>
		public static readonly string[] EscapedSelectFields = new string[]{"[OrderID]","[EmployeeID]","[OrderedDate]","[OrderInstructions]","[OrderPackaged]","[OrderPickup]","[OrderCheckoutDate]","[OrderInactive]","[OrderNo]","[OrderHalfPackaged]","[CompanyID]","[OrderNote]","[OrderDelivery]","[OrderAccountID]","[OrderReady]","[OrderExported]","[OrderHookCount]","[OrderCartonCount]","[OrderSlip]","[OrderLockDateTime]","[OrderLocked]","[OrderUploaded]","[OrderUpdatePackedDate]","[OrderItemsOrdered]","[OrderItemsPicked]","[OrderTotal]","[CreditInvoiceNum]","[CreditNote]","[CreditReasonID]","[SalesRepID]","[FreightCompanyID]","[OrderDiscount]","[OrdersLocationID]","[OrderPrinted]","[OrderExportedDate]","[OrderSource]","[OrderTotalInc]","[OrderCreditID]","[OrderFreshCarton]","[OrderFrozenCarton]","[OrderPalletCount]","[OrderIsFromStore]","[OrderCreatedSource]","[OrderIsSync]","[OrderExportedProDoc]","[OrderExportedDateProDoc]","[OrderExportedSalesForce]","[OrderExportedDateSalesForce]","[OrderFirstPrintedDateTime]","[SalesForceOrderSFID]","[IsGroupInvoicing]","[OrderMYOBInv]","[OrderRemoteID]","[OrderCompanyDiscount]","[OrderPrintedDate]","[OrderWeightPicked]","[OrderPurchaseOrderNo]","[OrderConNoteNo]","[OrderPOAUploaded]","[OrderASNUploaded]","[OrderEmailedDate]","[OrderUpdatedDate]","[OrderCurrencyCode]","[OrderExchangeRate]","[OrderExchangeRateDate]","[OrderExchangeRateDealNumber]","[OrderExchangeRateLocked]","[OrderPOReceiveConfirmed]","[OrderProcessed]","[OrderProcessedDate]","[OrderEmailed]","[OrderASNNumber]","[IncotermID]","[OrderEmailNotified]","[OrderEmailNotifiedDate]","[OrderApplyFreight]","[OrderBuyerCode]","[OrderSupplierCode]","[OrderShipToDCCode]","[OrderVersionNo]","[OrderDeliveryDate]","[OrderLockMachine]","[OrderLockBy]","[PaymentTermID]","[OrderCreditDays]","[OrderPickSlipPrinted]","[OrderPickSlipPrintedDate]","[OrderExcludeReport]","[OrderPriceReset]","[OrderPriceResetDate]","[ExternalOrderID]","[OrderConfirmationSMS]","[OrderConfirmationSMSDate]","[OrderExportedBC]","[OrderExportedBCDate]","[OrderManualDiscount]","[OrderTypeID]","[LinkedOrderID]","[PickUpLocation]","[FuelLevyApplied]","[ExportedSyrelix]","[ExportedSyrelixDate]","[SyrelixOrderLocked]"};
		/// <summary>
		/// Per-column length, matched by index to EscapedSelectFields, with null where no length is
		/// recorded. For example, index 8 is [OrderNo] with 50, and index 23 is [OrderItemsOrdered]
		/// with 18. These values agree with the FieldLength_ constants below.
		/// </summary>
		public static readonly int? []FieldLengths = new int? []{null,null,null,500,null,null,null,null,50,null,null,500,null,50,null,null,null,null,null,null,null,null,null,18,18,18,20,500,null,null,null,null,null,null,null,50,18,18,null,null,null,null,200,null,null,null,null,null,null,50,null,50,null,null,null,18,50,50,null,null,null,null,20,18,null,50,null,null,null,null,null,50,null,null,null,null,20,20,20,20,null,50,50,null,50,null,null,null,null,null,20,null,null,null,null,18,null,null,500,null,null,7,null};
		/// <summary>
		/// Per-column precision, matched by index to EscapedSelectFields. It is null for most
		/// columns, and 4 for the columns that also have a FieldPrecision_ constant. For example,
		/// index 23 ([OrderItemsOrdered]) has the value 4 here and 18 in FieldLengths. Checked
		/// entries such as this one agree with FieldPrecision_OrderItemsOrdered.
		/// </summary>
		public static readonly int? []FieldPrecisions = new int? []{null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,4,4,4,null,null,null,null,null,null,null,null,null,null,4,4,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,4,null,null,null,null,null,null,null,4,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,null,4,null,null,null,null,null,null,null};

		/// <summary>
		/// Named copies of the non-null FieldLengths entries, so callers can use a column's limit
		/// without knowing its index. For example, FieldLength_OrderNote is 500, which is
		/// FieldLengths[11]. A change to a column size has to be made both here and in the array.
		/// </summary>
		public static readonly int FieldLength_OrderInstructions = 500;
		public static readonly int FieldLength_OrderNo = 50;
		public static readonly int FieldLength_OrderNote = 500;
		public static readonly int FieldLength_OrderAccountID = 50;
		public static readonly int FieldLength_OrderItemsOrdered = 18;
		/// <summary>
		/// Precision constants exist only for columns whose FieldPrecisions entry is not null. Each
		/// one sits next to its column's length constant: here, 18 and 4 for OrderItemsOrdered.
		/// </summary>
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
		public static readonly int FieldLength_ExternalOrderID = 20;
		public static readonly int FieldLength_OrderManualDiscount = 18;
		public static readonly int FieldPrecision_OrderManualDiscount = 4;
		public static readonly int FieldLength_PickUpLocation = 500;
		/// <summary>
		/// The last length constant matches the 7 near the end of FieldLengths, at the
		/// [ExportedSyrelixDate] index. The columns around it, for example [FuelLevyApplied], have
		/// null there and so get no constant.
		/// </summary>
		public static readonly int FieldLength_ExportedSyrelixDate = 7;
		#region Ordinals structure

		public sealed partial class Ordinals
		{

			/// <summary>
			/// Each field is meant to hold the reader position of the column with the same name. As
			/// an int field, it starts at 0 until assigned. An ordinal left unset therefore reads
			/// the first column, [OrderID], instead of failing.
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
			public int FieldFuelLevyApplied;
			public int FieldExportedSyrelix;
			public int FieldExportedSyrelixDate;
			public int FieldSyrelixOrderLocked;
		}
		#endregion

		#region BulkMerge/Delete support
		/// <summary>
		/// Builds a MERGE from #Source into [Orders]. Each flag adds one WHEN clause: insert,
		/// delete or update. At least one flag must be true, because T-SQL rejects a MERGE with no
		/// WHEN clause. astrPartitionFields narrows both row matching and deletion to the named
		/// columns. The command returns one row per affected target row, carrying the OrderID, the
		/// action and the source record index.
		/// </summary>
		protected static SqlCommand CreateBulkMerge(bool enableInsert, bool enableUpdate, bool enableDelete, string[] astrPartitionFields,  SqlConnection conn, SqlTransaction trans)
		{
			// @Output collects the MERGE's OUTPUT rows, since the final SELECT returns its
			// contents. The ON clause pairs rows with equal non-null OrderIDs, and also pairs NULL
			// with NULL, which a plain = would never do. For example, s.[OrderID] = 42 matches
			// d.[OrderID] = 42. A source row with NULL OrderID matches only a target row whose
			// OrderID is also NULL; otherwise it is not matched and is inserted if inserts are on.
			string strCommand = "DECLARE @Output TABLE([OrderID] INT, [__Action__] NVARCHAR(10), [__RecordIndex__] BIGINT);\r\nMERGE INTO [Orders] AS d\r\nUSING [#Source] AS s\r\nON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))\r\n";

			// Partition columns extend the ON condition, so a match must also agree on each listed
			// column. For example, ["CompanyID"] appends "AND (d.[CompanyID] = s.[CompanyID])". A
			// null or empty array skips this step and leaves matching on OrderID alone. Every name
			// passes through EscapeSqlName and must not be null.
			if (astrPartitionFields != null && astrPartitionFields.Length != 0)
				strCommand += "AND (" + string.Join(") AND (", astrPartitionFields.Select(x => $"d.{EscapeSqlName(x)} = s.{EscapeSqlName(x)}").ToArray()) + ")\r\n";

			// Source rows with no matching target row are inserted. [OrderID] is left out of both
			// lists, so a source OrderID is never written on insert. The column list and the s.
			// value list are paired by position and must keep the same order.
			if (enableInsert)
			{
				strCommand +=  "WHEN NOT MATCHED BY TARGET\r\n";
				strCommand += "    THEN INSERT ([EmployeeID], [OrderedDate], [OrderInstructions], [OrderPackaged], [OrderPickup], [OrderCheckoutDate], [OrderInactive], [OrderNo], [OrderHalfPackaged], [CompanyID], [OrderNote], [OrderDelivery], [OrderAccountID], [OrderReady], [OrderExported], [OrderHookCount], [OrderCartonCount], [OrderSlip], [OrderLockDateTime], [OrderLocked], [OrderUploaded], [OrderUpdatePackedDate], [OrderItemsOrdered], [OrderItemsPicked], [OrderTotal], [CreditInvoiceNum], [CreditNote], [CreditReasonID], [SalesRepID], [FreightCompanyID], [OrderDiscount], [OrdersLocationID], [OrderPrinted], [OrderExportedDate], [OrderSource], [OrderTotalInc], [OrderCreditID], [OrderFreshCarton], [OrderFrozenCarton], [OrderPalletCount], [OrderIsFromStore], [OrderCreatedSource], [OrderIsSync], [OrderExportedProDoc], [OrderExportedDateProDoc], [OrderExportedSalesForce], [OrderExportedDateSalesForce], [OrderFirstPrintedDateTime], [SalesForceOrderSFID], [IsGroupInvoicing], [OrderMYOBInv], [OrderRemoteID], [OrderCompanyDiscount], [OrderPrintedDate], [OrderWeightPicked], [OrderPurchaseOrderNo], [OrderConNoteNo], [OrderPOAUploaded], [OrderASNUploaded], [OrderEmailedDate], [OrderUpdatedDate], [OrderCurrencyCode], [OrderExchangeRate], [OrderExchangeRateDate], [OrderExchangeRateDealNumber], [OrderExchangeRateLocked], [OrderPOReceiveConfirmed], [OrderProcessed], [OrderProcessedDate], [OrderEmailed], [OrderASNNumber], [IncotermID], [OrderEmailNotified], [OrderEmailNotifiedDate], [OrderApplyFreight], [OrderBuyerCode], [OrderSupplierCode], [OrderShipToDCCode], [OrderVersionNo], [OrderDeliveryDate], [OrderLockMachine], [OrderLockBy], [PaymentTermID], [OrderCreditDays], [OrderPickSlipPrinted], [OrderPickSlipPrintedDate], [OrderExcludeReport], [OrderPriceReset], [OrderPriceResetDate], [ExternalOrderID], [OrderConfirmationSMS], [OrderConfirmationSMSDate], [OrderExportedBC], [OrderExportedBCDate], [OrderManualDiscount], [OrderTypeID], [LinkedOrderID], [PickUpLocation], [FuelLevyApplied], [ExportedSyrelix], [ExportedSyrelixDate], [SyrelixOrderLocked])\r\n";
				strCommand += "    VALUES (s.[EmployeeID], s.[OrderedDate], s.[OrderInstructions], s.[OrderPackaged], s.[OrderPickup], s.[OrderCheckoutDate], s.[OrderInactive], s.[OrderNo], s.[OrderHalfPackaged], s.[CompanyID], s.[OrderNote], s.[OrderDelivery], s.[OrderAccountID], s.[OrderReady], s.[OrderExported], s.[OrderHookCount], s.[OrderCartonCount], s.[OrderSlip], s.[OrderLockDateTime], s.[OrderLocked], s.[OrderUploaded], s.[OrderUpdatePackedDate], s.[OrderItemsOrdered], s.[OrderItemsPicked], s.[OrderTotal], s.[CreditInvoiceNum], s.[CreditNote], s.[CreditReasonID], s.[SalesRepID], s.[FreightCompanyID], s.[OrderDiscount], s.[OrdersLocationID], s.[OrderPrinted], s.[OrderExportedDate], s.[OrderSource], s.[OrderTotalInc], s.[OrderCreditID], s.[OrderFreshCarton], s.[OrderFrozenCarton], s.[OrderPalletCount], s.[OrderIsFromStore], s.[OrderCreatedSource], s.[OrderIsSync], s.[OrderExportedProDoc], s.[OrderExportedDateProDoc], s.[OrderExportedSalesForce], s.[OrderExportedDateSalesForce], s.[OrderFirstPrintedDateTime], s.[SalesForceOrderSFID], s.[IsGroupInvoicing], s.[OrderMYOBInv], s.[OrderRemoteID], s.[OrderCompanyDiscount], s.[OrderPrintedDate], s.[OrderWeightPicked], s.[OrderPurchaseOrderNo], s.[OrderConNoteNo], s.[OrderPOAUploaded], s.[OrderASNUploaded], s.[OrderEmailedDate], s.[OrderUpdatedDate], s.[OrderCurrencyCode], s.[OrderExchangeRate], s.[OrderExchangeRateDate], s.[OrderExchangeRateDealNumber], s.[OrderExchangeRateLocked], s.[OrderPOReceiveConfirmed], s.[OrderProcessed], s.[OrderProcessedDate], s.[OrderEmailed], s.[OrderASNNumber], s.[IncotermID], s.[OrderEmailNotified], s.[OrderEmailNotifiedDate], s.[OrderApplyFreight], s.[OrderBuyerCode], s.[OrderSupplierCode], s.[OrderShipToDCCode], s.[OrderVersionNo], s.[OrderDeliveryDate], s.[OrderLockMachine], s.[OrderLockBy], s.[PaymentTermID], s.[OrderCreditDays], s.[OrderPickSlipPrinted], s.[OrderPickSlipPrintedDate], s.[OrderExcludeReport], s.[OrderPriceReset], s.[OrderPriceResetDate], s.[ExternalOrderID], s.[OrderConfirmationSMS], s.[OrderConfirmationSMSDate], s.[OrderExportedBC], s.[OrderExportedBCDate], s.[OrderManualDiscount], s.[OrderTypeID], s.[LinkedOrderID], s.[PickUpLocation], s.[FuelLevyApplied], s.[ExportedSyrelix], s.[ExportedSyrelixDate], s.[SyrelixOrderLocked])\r\n";
			}
			// Target rows that no source row matched are deleted. Without partitions, this covers
			// every such row in [Orders], so a #Source holding only part of the table would remove
			// the rest.
			if (enableDelete)
			{
				// With partitions, deletion is limited to target rows whose partition columns
				// equal a parameter named @ followed by the raw field name. For example,
				// "CompanyID" yields "d.[CompanyID] = @CompanyID". This method adds no parameters,
				// so the caller must add one per partition field before executing.
				if (astrPartitionFields != null && astrPartitionFields.Length != 0)
					strCommand += "WHEN NOT MATCHED BY SOURCE AND (" + string.Join(") AND (", astrPartitionFields.Select(x => $"d.{EscapeSqlName(x)} = @{x}").ToArray()) + ")\r\n";
				else
					strCommand +=  "WHEN NOT MATCHED BY SOURCE\r\n";
				strCommand += "    THEN DELETE\r\n";
			}
			// Matched rows are updated only when the [__MODIFIED__] column is 1; other matched
			// rows are left as they are. [OrderID] is not in the SET list, so the key of a matched
			// row never changes. The SET list must cover the same columns as the insert list.
			if (enableUpdate)
			{
					strCommand += "WHEN MATCHED AND [__MODIFIED__] = 1\r\n";
					strCommand += "    THEN UPDATE SET d.[EmployeeID] = s.[EmployeeID], d.[OrderedDate] = s.[OrderedDate], d.[OrderInstructions] = s.[OrderInstructions], d.[OrderPackaged] = s.[OrderPackaged], d.[OrderPickup] = s.[OrderPickup], d.[OrderCheckoutDate] = s.[OrderCheckoutDate], d.[OrderInactive] = s.[OrderInactive], d.[OrderNo] = s.[OrderNo], d.[OrderHalfPackaged] = s.[OrderHalfPackaged], d.[CompanyID] = s.[CompanyID], d.[OrderNote] = s.[OrderNote], d.[OrderDelivery] = s.[OrderDelivery], d.[OrderAccountID] = s.[OrderAccountID], d.[OrderReady] = s.[OrderReady], d.[OrderExported] = s.[OrderExported], d.[OrderHookCount] = s.[OrderHookCount], d.[OrderCartonCount] = s.[OrderCartonCount], d.[OrderSlip] = s.[OrderSlip], d.[OrderLockDateTime] = s.[OrderLockDateTime], d.[OrderLocked] = s.[OrderLocked], d.[OrderUploaded] = s.[OrderUploaded], d.[OrderUpdatePackedDate] = s.[OrderUpdatePackedDate], d.[OrderItemsOrdered] = s.[OrderItemsOrdered], d.[OrderItemsPicked] = s.[OrderItemsPicked], d.[OrderTotal] = s.[OrderTotal], d.[CreditInvoiceNum] = s.[CreditInvoiceNum], d.[CreditNote] = s.[CreditNote], d.[CreditReasonID] = s.[CreditReasonID], d.[SalesRepID] = s.[SalesRepID], d.[FreightCompanyID] = s.[FreightCompanyID], d.[OrderDiscount] = s.[OrderDiscount], d.[OrdersLocationID] = s.[OrdersLocationID], d.[OrderPrinted] = s.[OrderPrinted], d.[OrderExportedDate] = s.[OrderExportedDate], d.[OrderSource] = s.[OrderSource], d.[OrderTotalInc] = s.[OrderTotalInc], d.[OrderCreditID] = s.[OrderCreditID], d.[OrderFreshCarton] = s.[OrderFreshCarton], d.[OrderFrozenCarton] = s.[OrderFrozenCarton], d.[OrderPalletCount] = s.[OrderPalletCount], d.[OrderIsFromStore] = s.[OrderIsFromStore], d.[OrderCreatedSource] = s.[OrderCreatedSource], d.[OrderIsSync] = s.[OrderIsSync], d.[OrderExportedProDoc] = s.[OrderExportedProDoc], d.[OrderExportedDateProDoc] = s.[OrderExportedDateProDoc], d.[OrderExportedSalesForce] = s.[OrderExportedSalesForce], d.[OrderExportedDateSalesForce] = s.[OrderExportedDateSalesForce], d.[OrderFirstPrintedDateTime] = s.[OrderFirstPrintedDateTime], d.[SalesForceOrderSFID] = s.[SalesForceOrderSFID], d.[IsGroupInvoicing] = s.[IsGroupInvoicing], d.[OrderMYOBInv] = s.[OrderMYOBInv], d.[OrderRemoteID] = s.[OrderRemoteID], d.[OrderCompanyDiscount] = s.[OrderCompanyDiscount], d.[OrderPrintedDate] = s.[OrderPrintedDate], d.[OrderWeightPicked] = s.[OrderWeightPicked], d.[OrderPurchaseOrderNo] = s.[OrderPurchaseOrderNo], d.[OrderConNoteNo] = s.[OrderConNoteNo], d.[OrderPOAUploaded] = s.[OrderPOAUploaded], d.[OrderASNUploaded] = s.[OrderASNUploaded], d.[OrderEmailedDate] = s.[OrderEmailedDate], d.[OrderUpdatedDate] = s.[OrderUpdatedDate], d.[OrderCurrencyCode] = s.[OrderCurrencyCode], d.[OrderExchangeRate] = s.[OrderExchangeRate], d.[OrderExchangeRateDate] = s.[OrderExchangeRateDate], d.[OrderExchangeRateDealNumber] = s.[OrderExchangeRateDealNumber], d.[OrderExchangeRateLocked] = s.[OrderExchangeRateLocked], d.[OrderPOReceiveConfirmed] = s.[OrderPOReceiveConfirmed], d.[OrderProcessed] = s.[OrderProcessed], d.[OrderProcessedDate] = s.[OrderProcessedDate], d.[OrderEmailed] = s.[OrderEmailed], d.[OrderASNNumber] = s.[OrderASNNumber], d.[IncotermID] = s.[IncotermID], d.[OrderEmailNotified] = s.[OrderEmailNotified], d.[OrderEmailNotifiedDate] = s.[OrderEmailNotifiedDate], d.[OrderApplyFreight] = s.[OrderApplyFreight], d.[OrderBuyerCode] = s.[OrderBuyerCode], d.[OrderSupplierCode] = s.[OrderSupplierCode], d.[OrderShipToDCCode] = s.[OrderShipToDCCode], d.[OrderVersionNo] = s.[OrderVersionNo], d.[OrderDeliveryDate] = s.[OrderDeliveryDate], d.[OrderLockMachine] = s.[OrderLockMachine], d.[OrderLockBy] = s.[OrderLockBy], d.[PaymentTermID] = s.[PaymentTermID], d.[OrderCreditDays] = s.[OrderCreditDays], d.[OrderPickSlipPrinted] = s.[OrderPickSlipPrinted], d.[OrderPickSlipPrintedDate] = s.[OrderPickSlipPrintedDate], d.[OrderExcludeReport] = s.[OrderExcludeReport], d.[OrderPriceReset] = s.[OrderPriceReset], d.[OrderPriceResetDate] = s.[OrderPriceResetDate], d.[ExternalOrderID] = s.[ExternalOrderID], d.[OrderConfirmationSMS] = s.[OrderConfirmationSMS], d.[OrderConfirmationSMSDate] = s.[OrderConfirmationSMSDate], d.[OrderExportedBC] = s.[OrderExportedBC], d.[OrderExportedBCDate] = s.[OrderExportedBCDate], d.[OrderManualDiscount] = s.[OrderManualDiscount], d.[OrderTypeID] = s.[OrderTypeID], d.[LinkedOrderID] = s.[LinkedOrderID], d.[PickUpLocation] = s.[PickUpLocation], d.[FuelLevyApplied] = s.[FuelLevyApplied], d.[ExportedSyrelix] = s.[ExportedSyrelix], d.[ExportedSyrelixDate] = s.[ExportedSyrelixDate], d.[SyrelixOrderLocked] = s.[SyrelixOrderLocked]\r\n";
			}
			// For inserted and updated rows, INSERTED.[OrderID] holds the target key. For deleted
			// rows it is NULL, and so is s.[__RecordIndex__], since no source row exists for them.
			// $action gives INSERT, UPDATE or DELETE, which fits the NVARCHAR(10) column. The
			// semicolon ends the MERGE statement, which SQL Server requires.
			strCommand += "OUTPUT INSERTED.[OrderID], $action, s.[__RecordIndex__] INTO @Output;\r\n";
			// The caller reads this result set to map each source record index to its resulting
			// OrderID and action.
			strCommand += "SELECT * FROM @Output";

			// The command is tied to the given connection and transaction, so the #Source table
			// must be visible in that session. The timeout, in seconds, comes from the class's
			// SQLTIMEOUT value.
			return new SqlCommand(strCommand, conn, trans) {CommandTimeout = DbSmsOrders.SQLTIMEOUT};
		}

		/// <summary>
		/// Builds a command that deletes every [Orders] row whose OrderID pairs with a #Source row,
		/// using the same NULL-aware key match as the merge. It adds no partition filter and
		/// returns no output rows, so the row count is the only result.
		/// </summary>
		protected static SqlCommand CreateBulkDelete(SqlConnection conn, SqlTransaction trans)
		{
			// The inner join makes the delete touch only target rows that have a source
			// counterpart. If #Source holds several rows with the same OrderID, that target row is
			// still deleted just once.
			return new SqlCommand("DELETE d\r\nFROM [Orders] d\r\nINNER JOIN [#Source] s ON (((d.[OrderID] IS NOT NULL AND s.[OrderID] IS NOT NULL AND d.[OrderID] = s.[OrderID]) OR (d.[OrderID] IS NULL AND s.[OrderID] IS NULL)))", conn, trans) {CommandTimeout = DbSmsOrders.SQLTIMEOUT};
		}
		#endregion
		#region SQL escaping support
		/// <summary>
		/// Quotes an identifier for T-SQL by wrapping it in brackets and doubling any closing
		/// bracket inside it. For example, "a]b" becomes "[a]]b]", so the name cannot close the
		/// bracket early. A null name throws when Replace is called on it.
		/// </summary>
		protected static string EscapeSqlName(string name)
		{
			// The replacement runs before the outer brackets are added, so only closing brackets
			// that are part of the name itself get doubled.
			return "[" + name.Replace("]", "]]") + "]";
		}
		#endregion
	}
}
