namespace Valtatia.SMSOrders {
	using System.Data.SqlTypes;
#if !WINDOWS_PHONE_APP
#endif
	using System.ComponentModel;
	using System;
	internal partial class DbSmsOrder : object, System.ComponentModel.INotifyPropertyChanged {
		
		private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

		public const int SQLTIMEOUT = 30000;

		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

		public static readonly string[] EscapedSelectFields;

		public static readonly int?[] FieldLengths;

		public static readonly int?[] FieldPrecisions;
		
		public static readonly int FieldLength_OrderNo;

		public static readonly int FieldLength_OrderAccountID;

		public static readonly int FieldLength_OrderItemsOrdered;
		
		public static readonly int FieldPrecision_OrderItemsOrdered;

		public static readonly int FieldLength_OrderItemsPicked;

        public static readonly int FieldPrecision_OrderItemsPicked;
		
		public static readonly int FieldLength_OrderTotal;

		public static readonly int FieldPrecision_OrderTotal;
		
		public static readonly int FieldLength_CreditInvoiceNum;

		public static readonly int FieldLength_CreditNote;
		
		public static readonly int FieldLength_OrderSource;
		
		public static readonly int FieldLength_OrderTotalInc;

		public static readonly int FieldPrecision_OrderTotalInc;
		
		public static readonly int FieldLength_OrderCreditID;

		public static readonly int FieldPrecision_OrderCreditID;
		
		public static readonly int FieldLength_OrderCreatedSource;
		
		public static readonly int FieldLength_SalesForceOrderSFID;
		
		public static readonly int FieldLength_OrderMYOBInv;
		
		public static readonly int FieldLength_OrderWeightPicked;

		public static readonly int FieldPrecision_OrderWeightPicked;
		
		public static readonly int FieldLength_OrderPurchaseOrderNo;
		
		public static readonly int FieldLength_OrderConNoteNo;
		
		public static readonly int FieldLength_OrderCurrencyCode;
		
		public static readonly int FieldLength_OrderExchangeRate;

		public static readonly int FieldPrecision_OrderExchangeRate;
		
		public static readonly int FieldLength_OrderExchangeRateDealNumber;
		
		public static readonly int FieldLength_OrderASNNumber;

		public static readonly int FieldLength_OrderBuyerCode;

		public static readonly int FieldLength_OrderSupplierCode;

		public static readonly int FieldLength_OrderShipToDCCode;

		public static readonly int FieldLength_OrderVersionNo;

		public static readonly int FieldLength_OrderLockMachine;

		public static readonly int FieldLength_OrderLockBy;
		
		public static readonly int FieldLength_OrderCreditDays;
		
		public static readonly int FieldLength_ExternalOrderID;
		
		public static readonly int FieldLength_OrderManualDiscount;

		public static readonly int FieldPrecision_OrderManualDiscount;
		
		public static readonly int FieldLength_PickUpLocation;
		
		public static readonly int FieldLength_ExportedSyrelixDate;
		
		public static readonly int FieldLength_SyrelixOrderDelayTimeStamp;
		
		private int m_intOrderID;
		
		private int m_intEmployeeID;
		
		private System.DateTime m_dOrderedDate;
		
		private string m_strOrderInstructions;
		
		private bool m_blnOrderPackaged;
		
		private bool m_blnOrderPickup;
		
		private System.DateTime m_dOrderCheckoutDate;
		
		private bool m_blnOrderInactive;
		
		private string m_strOrderNo;
		
		private bool m_blnOrderHalfPackaged;
		
		private System.Nullable<int> m_intCompanyID;
		
		private string m_strOrderNote;
		
		private bool m_blnOrderDelivery;
		
		private string m_strOrderAccountID;
		
		private System.Nullable<bool> m_blnOrderReady;
		
		private System.Nullable<bool> m_blnOrderExported;
		
		private System.Nullable<int> m_intOrderHookCount;
		
		private System.Nullable<int> m_intOrderCartonCount;
		
		private System.Nullable<bool> m_blnOrderSlip;
		
		private System.Nullable<System.DateTime> m_dOrderLockDateTime;
		
		private System.Nullable<bool> m_blnOrderLocked;
		
		private System.Nullable<bool> m_blnOrderUploaded;
		
		private System.Nullable<System.DateTime> m_dOrderUpdatePackedDate;
		
		private System.Nullable<decimal> m_decOrderItemsOrdered;
		
		private System.Nullable<decimal> m_decOrderItemsPicked;
		
		private System.Nullable<decimal> m_decOrderTotal;
		
		private string m_strCreditInvoiceNum;
		
		private string m_strCreditNote;
		
		private System.Nullable<int> m_intCreditReasonID;
		
		private System.Nullable<int> m_intSalesRepID;
		
		private System.Nullable<int> m_intFreightCompanyID;
		
		private System.Nullable<decimal> m_decOrderDiscount;
		
		private System.Nullable<int> m_intOrdersLocationID;
		
		private System.Nullable<bool> m_blnOrderPrinted;
		
		private System.Nullable<System.DateTime> m_dOrderExportedDate;
		
		private string m_strOrderSource;
		
		private System.Nullable<decimal> m_decOrderTotalInc;
		
		private System.Nullable<decimal> m_decOrderCreditID;
		
		private System.Nullable<int> m_intOrderFreshCarton;
		
		private System.Nullable<int> m_intOrderFrozenCarton;
		
		private System.Nullable<int> m_intOrderPalletCount;
		
		private System.Nullable<bool> m_blnOrderIsFromStore;
		
		private string m_strOrderCreatedSource;
		
		private System.Nullable<bool> m_blnOrderIsSync;
		
		private System.Nullable<bool> m_blnOrderExportedProDoc;
		
		private System.Nullable<System.DateTime> m_dOrderExportedDateProDoc;
		
		private System.Nullable<bool> m_blnOrderExportedSalesForce;
		
		private System.Nullable<System.DateTime> m_dOrderExportedDateSalesForce;
		
		private System.Nullable<System.DateTime> m_dOrderFirstPrintedDateTime;
		
		private string m_strSalesForceOrderSFID;
		
		private System.Nullable<bool> m_blnIsGroupInvoicing;
		
		private string m_strOrderMYOBInv;
		
		private System.Nullable<System.Guid> m_gOrderRemoteID;
		
		private System.Nullable<decimal> m_decOrderCompanyDiscount;
		
		private System.Nullable<System.DateTime> m_dOrderPrintedDate;
		
		private System.Nullable<decimal> m_decOrderWeightPicked;
		
		private string m_strOrderPurchaseOrderNo;
		
		private string m_strOrderConNoteNo;
		
		private System.Nullable<bool> m_blnOrderPOAUploaded;
		
		private System.Nullable<bool> m_blnOrderASNUploaded;
		
		private System.Nullable<System.DateTime> m_dOrderEmailedDate;
		
		private System.Nullable<System.DateTime> m_dOrderUpdatedDate;
		
		private string m_strOrderCurrencyCode;
		
		private System.Nullable<decimal> m_decOrderExchangeRate;
		
		private System.Nullable<System.DateTime> m_dOrderExchangeRateDate;
		
		private string m_strOrderExchangeRateDealNumber;
		
		private System.Nullable<bool> m_blnOrderExchangeRateLocked;
		
		private System.Nullable<bool> m_blnOrderPOReceiveConfirmed;
		
		private System.Nullable<bool> m_blnOrderProcessed;
		
		private System.Nullable<System.DateTime> m_dOrderProcessedDate;
		
		private System.Nullable<bool> m_blnOrderEmailed;
		
		private string m_strOrderASNNumber;
		
		private System.Nullable<int> m_intIncotermID;
		
		private System.Nullable<bool> m_blnOrderEmailNotified;
		
		private System.Nullable<System.DateTime> m_dOrderEmailNotifiedDate;
		
		private System.Nullable<bool> m_blnOrderApplyFreight;
		
		private string m_strOrderBuyerCode;
		
		private string m_strOrderSupplierCode;
		
		private string m_strOrderShipToDCCode;
		
		private string m_strOrderVersionNo;
		
		private System.Nullable<System.DateTime> m_dOrderDeliveryDate;
		
		private string m_strOrderLockMachine;
		
		private string m_strOrderLockBy;
		
		private System.Nullable<int> m_intPaymentTermID;
		
		private string m_strOrderCreditDays;
		
		private System.Nullable<bool> m_blnOrderPickSlipPrinted;
		
		private System.Nullable<System.DateTime> m_dOrderPickSlipPrintedDate;
		
		private bool m_blnOrderExcludeReport;
		
		private bool m_blnOrderPriceReset;
		
		private System.Nullable<System.DateTime> m_dOrderPriceResetDate;
		
		private string m_strExternalOrderID;
		
		private bool m_blnOrderConfirmationSMS;
		
		private System.Nullable<System.DateTime> m_dOrderConfirmationSMSDate;
		
		private System.Nullable<bool> m_blnOrderExportedBC;
		
		private System.Nullable<System.DateTime> m_dOrderExportedBCDate;
		
		private decimal m_decOrderManualDiscount;
		
		private int m_intOrderTypeID;
		
		private System.Nullable<long> m_lngLinkedOrderID;
		
		private string m_strPickUpLocation;
		
		private bool m_blnFuelLevyApplied;
		
		private System.Nullable<bool> m_blnExportedSyrelix;
		
		private System.Nullable<System.DateTime> m_dExportedSyrelixDate;
		
		private System.Nullable<bool> m_blnSyrelixOrderLocked;
		
		private System.Nullable<System.DateTime> m_dSyrelixOrderDelayTimeStamp;
		
		private bool m_blnIsNew;

		private bool m_blnIsDirty;

    }
}
