/*
 * Holds one order record as private fields, one per column, together with the order's lines,
 * customer, suburb and sell-to customer number, in a partial class declared to implement
 * INotifyPropertyChanged. Fields typed Nullable<T> can carry no value at all, while plain
 * value-type fields always hold one. No field has an initializer, so every field starts at its
 * type default: zero, false, DateTime.MinValue, or null for strings, lists and objects.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;


namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{	
	/// <summary>
	/// This wraps a database record (i.e. a row in a Data Table).
	/// </summary>
	public partial class DbSmsOrders : System.ComponentModel.INotifyPropertyChanged
	{
		#region Properties

		/// <summary>
		/// Holds the attached handlers as one combined delegate. It is null while no handler is
		/// attached, so it must be null-checked or invoked with ?. before raising a change.
		/// </summary>
		private PropertyChangedEventHandler PropertyChangedEvent;

		/// <summary>
		/// A public const is copied into every assembly that references it at compile time.
		/// Changing this value means rebuilding those callers too.
		/// </summary>
		public const int SQLTIMEOUT = 30000;
		/// <summary>
		/// Protected, so only this class and classes derived from it can read this field name. The
		/// double underscores set it apart from the order's own field names declared below.
		/// </summary>
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
		#region Class Member Declarations

		private int m_intOrderID;
		private int m_intEmployeeID;
		/// <summary>
		/// Not nullable, so an unset ordered date reads as DateTime.MinValue rather than as no
		/// value. The same holds for m_dOrderCheckoutDate.
		/// </summary>
		private DateTime m_dOrderedDate;
		private string m_strOrderInstructions;
		private bool m_blnOrderPackaged;
		private bool m_blnOrderPickup;
		private DateTime m_dOrderCheckoutDate;
		private bool m_blnOrderInactive;
		private string m_strOrderNo;
		private bool m_blnOrderHalfPackaged;
		/// <summary>
		/// Nullable, unlike m_intEmployeeID, so HasValue separates "no company" from a company ID
		/// of 0.
		/// </summary>
		private Nullable<int> m_intCompanyID;
		private string m_strOrderNote;
		private bool m_blnOrderDelivery;
		private string m_strOrderAccountID;
		private Nullable<bool> m_blnOrderReady;
		private Nullable<bool> m_blnOrderExported;
		private Nullable<int> m_intOrderHookCount;
		private Nullable<int> m_intOrderCartonCount;
		private Nullable<bool> m_blnOrderSlip;
		private Nullable<DateTime> m_dOrderLockDateTime;
		private Nullable<bool> m_blnOrderLocked;
		private Nullable<bool> m_blnOrderUploaded;
		private Nullable<DateTime> m_dOrderUpdatePackedDate;
		private Nullable<decimal> m_decOrderItemsOrdered;
		private Nullable<decimal> m_decOrderItemsPicked;
		private Nullable<decimal> m_decOrderTotal;
		private string m_strCreditInvoiceNum;
		private string m_strCreditNote;
		private Nullable<int> m_intCreditReasonID;
		private Nullable<int> m_intSalesRepID;
		private Nullable<int> m_intFreightCompanyID;
		private Nullable<decimal> m_decOrderDiscount;
		private Nullable<int> m_intOrdersLocationID;
		private Nullable<bool> m_blnOrderPrinted;
		private Nullable<DateTime> m_dOrderExportedDate;
		private string m_strOrderSource;
		private Nullable<decimal> m_decOrderTotalInc;
		private Nullable<decimal> m_decOrderCreditID;
		private Nullable<int> m_intOrderFreshCarton;
		private Nullable<int> m_intOrderFrozenCarton;
		private Nullable<int> m_intOrderPalletCount;
		private Nullable<bool> m_blnOrderIsFromStore;
		private string m_strOrderCreatedSource;
		private Nullable<bool> m_blnOrderIsSync;
		private Nullable<bool> m_blnOrderExportedProDoc;
		private Nullable<DateTime> m_dOrderExportedDateProDoc;
		private Nullable<bool> m_blnOrderExportedSalesForce;
		private Nullable<DateTime> m_dOrderExportedDateSalesForce;
		private Nullable<DateTime> m_dOrderFirstPrintedDateTime;
		private string m_strSalesForceOrderSFID;
		private Nullable<bool> m_blnIsGroupInvoicing;
		private string m_strOrderMYOBInv;
		private Nullable<System.Guid> m_gOrderRemoteID;
		private Nullable<decimal> m_decOrderCompanyDiscount;
		private Nullable<DateTime> m_dOrderPrintedDate;
		private Nullable<decimal> m_decOrderWeightPicked;
		private string m_strOrderPurchaseOrderNo;
		private string m_strOrderConNoteNo;
		private Nullable<bool> m_blnOrderPOAUploaded;
		private Nullable<bool> m_blnOrderASNUploaded;
		private Nullable<DateTime> m_dOrderEmailedDate;
		private Nullable<DateTime> m_dOrderUpdatedDate;
		private string m_strOrderCurrencyCode;
		private Nullable<decimal> m_decOrderExchangeRate;
		private Nullable<DateTime> m_dOrderExchangeRateDate;
		private string m_strOrderExchangeRateDealNumber;
		private Nullable<bool> m_blnOrderExchangeRateLocked;
		private Nullable<bool> m_blnOrderPOReceiveConfirmed;
		private Nullable<bool> m_blnOrderProcessed;
		private Nullable<DateTime> m_dOrderProcessedDate;
		private Nullable<bool> m_blnOrderEmailed;
		private string m_strOrderASNNumber;
		private Nullable<int> m_intIncotermID;
		private Nullable<bool> m_blnOrderEmailNotified;
		private Nullable<DateTime> m_dOrderEmailNotifiedDate;
		private Nullable<bool> m_blnOrderApplyFreight;
		private string m_strOrderBuyerCode;
		private string m_strOrderSupplierCode;
		private string m_strOrderShipToDCCode;
		private string m_strOrderVersionNo;
		private Nullable<DateTime> m_dOrderDeliveryDate;
		private string m_strOrderLockMachine;
		private string m_strOrderLockBy;
		private Nullable<int> m_intPaymentTermID;
		private string m_strOrderCreditDays;
		private Nullable<bool> m_blnOrderPickSlipPrinted;
		private Nullable<DateTime> m_dOrderPickSlipPrintedDate;
		private bool m_blnOrderExcludeReport;
		private bool m_blnOrderPriceReset;
		private Nullable<DateTime> m_dOrderPriceResetDate;
		private string m_strExternalOrderID;
		private bool m_blnOrderConfirmationSMS;
		private Nullable<DateTime> m_dOrderConfirmationSMSDate;
		private Nullable<bool> m_blnOrderExportedBC;
		private Nullable<DateTime> m_dOrderExportedBCDate;
		/// <summary>
		/// Plain decimal, unlike m_decOrderDiscount and m_decOrderCompanyDiscount, so an unset
		/// manual discount reads as 0 rather than as no value.
		/// </summary>
		private decimal m_decOrderManualDiscount;
		private int m_intOrderTypeID;
		/// <summary>
		/// Typed long, which is wider than the int used for m_intOrderID.
		/// </summary>
		private Nullable<long> m_lngLinkedOrderID;
		private string m_strPickUpLocation;
		/// <summary>
		/// Starts false, like m_blnIsDirty below, when an instance is created.
		/// </summary>
		private bool m_blnIsNew;
		private bool m_blnIsDirty;

		#endregion
		#region Database Related Properties
		
		/// <summary>
		/// Null until a list is assigned, so code that reads the order lines must handle null as
		/// well as an empty list.
		/// </summary>
		private List<DbSmsOrdersDetails> _OrderLines;
		/// <summary>
		/// Null until a customer object is assigned, like _Suburb below.
		/// </summary>
		private DbSmsCompany _Customer;
		private DbSmsSuburb _Suburb;
		private string _SellToCustomerNo;

		#endregion
		#endregion
	}
}
