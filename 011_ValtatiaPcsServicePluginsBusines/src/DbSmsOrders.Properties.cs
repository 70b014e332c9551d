#pragma warning disable 1591

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
	using System;
	using System.ComponentModel;

	public partial class DbSmsOrders: INotifyPropertyChanged
	{
	
		/// <summary>
		/// object.Equals first tests for the same reference, then uses String.Equals, which is
		/// ordinal and case-sensitive. Changing "abc" to "ABC" therefore counts as a change. Null
		/// to null does not, but null to "" does.
		/// </summary>
		public String OrderInstructions
		{
			// The getter returns the field as it is, with no default applied, so a string never
			// assigned reads back as whatever the field was initialised to.
			get
			{
				return m_strOrderInstructions;
			}

			set
			{
				// Assigning the value already held falls through this test. No dirty mark is set
				// and no notification is sent, so writing the same values again during a load or a
				// binding refresh has no side effects.
				if(!object.Equals(m_strOrderInstructions,value))
				{
					// The field is written before the notification so that a handler reading
					// OrderInstructions gets the new text rather than the old one.
					m_strOrderInstructions = value;
					// This one flag is shared by every property of the record and is only ever set
					// to true. Nothing in this file clears it, so one real change leaves the whole
					// record marked, even if the old value is later set back.
					m_blnIsDirty = true;
					// The name is a literal string that must match the property name exactly. If
					// the property is renamed and this literal is not, listeners keyed on the name
					// will never see the change.
					RaisePropertyChanged("OrderInstructions");
				}
			}
		}
	
		/// <summary>
		/// The field is a plain bool, boxed on both sides for object.Equals, so the compare is by
		/// value. Setting false when it already holds false does nothing.
		/// </summary>
		public bool OrderPackaged
		{
			get
			{
				return m_blnOrderPackaged;
			}

			set
			{
				if(!object.Equals(m_blnOrderPackaged,value))
				{
					m_blnOrderPackaged = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPackaged");
				}
			}
		}
	
		public bool OrderPickup
		{
			get
			{
				return m_blnOrderPickup;
			}

			set
			{
				if(!object.Equals(m_blnOrderPickup,value))
				{
					m_blnOrderPickup = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPickup");
				}
			}
		}
	
		/// <summary>
		/// DateTime equality compares ticks only and ignores Kind. A value with the same ticks but
		/// a different Kind counts as unchanged, so the old Kind stays stored and no notification
		/// is raised.
		/// </summary>
		public DateTime OrderCheckoutDate
		{
			get
			{
				return m_dOrderCheckoutDate;
			}

			set
			{
				if(!object.Equals(m_dOrderCheckoutDate,value))
				{
					m_dOrderCheckoutDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderCheckoutDate");
				}
			}
		}
	
		public bool OrderInactive
		{
			get
			{
				return m_blnOrderInactive;
			}

			set
			{
				if(!object.Equals(m_blnOrderInactive,value))
				{
					m_blnOrderInactive = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderInactive");
				}
			}
		}
	
		/// <summary>
		/// The order number is stored as given. Nothing here trims it, checks its format or rejects
		/// a number already used by another record.
		/// </summary>
		public String OrderNo
		{
			get
			{
				return m_strOrderNo;
			}

			set
			{
				if(!object.Equals(m_strOrderNo,value))
				{
					m_strOrderNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderNo");
				}
			}
		}
	
		public bool OrderHalfPackaged
		{
			get
			{
				return m_blnOrderHalfPackaged;
			}

			set
			{
				if(!object.Equals(m_blnOrderHalfPackaged,value))
				{
					m_blnOrderHalfPackaged = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderHalfPackaged");
				}
			}
		}
	
		/// <summary>
		/// For Int32? a null boxes to a null reference. object.Equals(null, null) is true, while
		/// object.Equals(null, 0) is false, so going from null to 0 is a real change that marks the
		/// record dirty.
		/// </summary>
		public Int32? CompanyID
		{
			get
			{
				return m_intCompanyID;
			}

			set
			{
				if(!object.Equals(m_intCompanyID,value))
				{
					m_intCompanyID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CompanyID");
				}
			}
		}
	
		public String OrderNote
		{
			get
			{
				return m_strOrderNote;
			}

			set
			{
				if(!object.Equals(m_strOrderNote,value))
				{
					m_strOrderNote = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderNote");
				}
			}
		}
	
		public bool OrderDelivery
		{
			get
			{
				return m_blnOrderDelivery;
			}

			set
			{
				if(!object.Equals(m_blnOrderDelivery,value))
				{
					m_blnOrderDelivery = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderDelivery");
				}
			}
		}
	
		/// <summary>
		/// Same string rule as OrderInstructions. An account ID that differs only in letter case is
		/// treated as a new value.
		/// </summary>
		public String OrderAccountID
		{
			get
			{
				return m_strOrderAccountID;
			}

			set
			{
				if(!object.Equals(m_strOrderAccountID,value))
				{
					m_strOrderAccountID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderAccountID");
				}
			}
		}
	
		/// <summary>
		/// Boolean? has three states. Null, false and true are all distinct here, so moving from
		/// null to false marks the record dirty and raises a notification, even though both may
		/// read as "not ready" elsewhere.
		/// </summary>
		public Boolean? OrderReady
		{
			get
			{
				return m_blnOrderReady;
			}

			set
			{
				if(!object.Equals(m_blnOrderReady,value))
				{
					m_blnOrderReady = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderReady");
				}
			}
		}
	
		public Boolean? OrderExported
		{
			get
			{
				return m_blnOrderExported;
			}

			set
			{
				if(!object.Equals(m_blnOrderExported,value))
				{
					m_blnOrderExported = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExported");
				}
			}
		}
	
		/// <summary>
		/// The count is not range-checked. Negative numbers and null are stored just like positive
		/// ones, and only a real difference from the current value triggers the dirty mark.
		/// </summary>
		public Int32? OrderHookCount
		{
			get
			{
				return m_intOrderHookCount;
			}

			set
			{
				if(!object.Equals(m_intOrderHookCount,value))
				{
					m_intOrderHookCount = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderHookCount");
				}
			}
		}
	
		public Int32? OrderCartonCount
		{
			get
			{
				return m_intOrderCartonCount;
			}

			set
			{
				if(!object.Equals(m_intOrderCartonCount,value))
				{
					m_intOrderCartonCount = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderCartonCount");
				}
			}
		}
	
		public Boolean? OrderSlip
		{
			get
			{
				return m_blnOrderSlip;
			}

			set
			{
				if(!object.Equals(m_blnOrderSlip,value))
				{
					m_blnOrderSlip = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderSlip");
				}
			}
		}
	
		/// <summary>
		/// The lock time is independent of OrderLocked, OrderLockMachine and OrderLockBy. Setting
		/// one of them leaves the others untouched, so a caller that wants them to agree must set
		/// each one, and each set raises its own notification.
		/// </summary>
		public DateTime? OrderLockDateTime
		{
			get
			{
				return m_dOrderLockDateTime;
			}

			set
			{
				if(!object.Equals(m_dOrderLockDateTime,value))
				{
					m_dOrderLockDateTime = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderLockDateTime");
				}
			}
		}
	
		/// <summary>
		/// Setting this flag does not stamp OrderLockDateTime or record who locked the order. Those
		/// values change only when their own setters are called.
		/// </summary>
		public Boolean? OrderLocked
		{
			get
			{
				return m_blnOrderLocked;
			}

			set
			{
				if(!object.Equals(m_blnOrderLocked,value))
				{
					m_blnOrderLocked = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderLocked");
				}
			}
		}
	
		public Boolean? OrderUploaded
		{
			get
			{
				return m_blnOrderUploaded;
			}

			set
			{
				if(!object.Equals(m_blnOrderUploaded,value))
				{
					m_blnOrderUploaded = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderUploaded");
				}
			}
		}
	
		public DateTime? OrderUpdatePackedDate
		{
			get
			{
				return m_dOrderUpdatePackedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderUpdatePackedDate,value))
				{
					m_dOrderUpdatePackedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderUpdatePackedDate");
				}
			}
		}
	
		/// <summary>
		/// Decimal equality compares numeric value, not scale. With 2.0 held, setting 2.00 counts
		/// as equal: the stored value keeps scale 1 and no notification is raised, so any text
		/// built from it still shows 2.0.
		/// </summary>
		public Decimal? OrderItemsOrdered
		{
			get
			{
				return m_decOrderItemsOrdered;
			}

			set
			{
				if(!object.Equals(m_decOrderItemsOrdered,value))
				{
					m_decOrderItemsOrdered = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemsOrdered");
				}
			}
		}
	
		public Decimal? OrderItemsPicked
		{
			get
			{
				return m_decOrderItemsPicked;
			}

			set
			{
				if(!object.Equals(m_decOrderItemsPicked,value))
				{
					m_decOrderItemsPicked = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemsPicked");
				}
			}
		}
	
		/// <summary>
		/// OrderTotal, OrderTotalInc and OrderDiscount are each stored as assigned. No setter here
		/// computes one from the others, so changing the discount leaves both totals as they were.
		/// </summary>
		public Decimal? OrderTotal
		{
			get
			{
				return m_decOrderTotal;
			}

			set
			{
				if(!object.Equals(m_decOrderTotal,value))
				{
					m_decOrderTotal = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderTotal");
				}
			}
		}
	
		/// <summary>
		/// The credit fields are plain storage, so CreditInvoiceNum, CreditNote and CreditReasonID
		/// can be set in any order and none is checked against another.
		/// </summary>
		public String CreditInvoiceNum
		{
			get
			{
				return m_strCreditInvoiceNum;
			}

			set
			{
				if(!object.Equals(m_strCreditInvoiceNum,value))
				{
					m_strCreditInvoiceNum = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CreditInvoiceNum");
				}
			}
		}
	
		public String CreditNote
		{
			get
			{
				return m_strCreditNote;
			}

			set
			{
				if(!object.Equals(m_strCreditNote,value))
				{
					m_strCreditNote = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CreditNote");
				}
			}
		}
	
		public Int32? CreditReasonID
		{
			get
			{
				return m_intCreditReasonID;
			}

			set
			{
				if(!object.Equals(m_intCreditReasonID,value))
				{
					m_intCreditReasonID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("CreditReasonID");
				}
			}
		}
	
		public Int32? SalesRepID
		{
			get
			{
				return m_intSalesRepID;
			}

			set
			{
				if(!object.Equals(m_intSalesRepID,value))
				{
					m_intSalesRepID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SalesRepID");
				}
			}
		}
	
		public Int32? FreightCompanyID
		{
			get
			{
				return m_intFreightCompanyID;
			}

			set
			{
				if(!object.Equals(m_intFreightCompanyID,value))
				{
					m_intFreightCompanyID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("FreightCompanyID");
				}
			}
		}
	
		/// <summary>
		/// Another Decimal? compared by value. Setting 10 when 10.00 is held changes nothing, while
		/// moving from null to 0 is a change.
		/// </summary>
		public Decimal? OrderDiscount
		{
			get
			{
				return m_decOrderDiscount;
			}

			set
			{
				if(!object.Equals(m_decOrderDiscount,value))
				{
					m_decOrderDiscount = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderDiscount");
				}
			}
		}
	
		public Int32? OrdersLocationID
		{
			get
			{
				return m_intOrdersLocationID;
			}

			set
			{
				if(!object.Equals(m_intOrdersLocationID,value))
				{
					m_intOrdersLocationID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersLocationID");
				}
			}
		}
	
		public Boolean? OrderPrinted
		{
			get
			{
				return m_blnOrderPrinted;
			}

			set
			{
				if(!object.Equals(m_blnOrderPrinted,value))
				{
					m_blnOrderPrinted = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPrinted");
				}
			}
		}
	
		/// <summary>
		/// This date is kept apart from OrderExported. Setting OrderExported to true leaves the
		/// date null unless it is assigned separately.
		/// </summary>
		public DateTime? OrderExportedDate
		{
			get
			{
				return m_dOrderExportedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderExportedDate,value))
				{
					m_dOrderExportedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExportedDate");
				}
			}
		}
	
		public String OrderSource
		{
			get
			{
				return m_strOrderSource;
			}

			set
			{
				if(!object.Equals(m_strOrderSource,value))
				{
					m_strOrderSource = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderSource");
				}
			}
		}
	
		/// <summary>
		/// OrderTotalInc is not tied to OrderTotal. Setting either one raises a notification only
		/// for itself.
		/// </summary>
		public Decimal? OrderTotalInc
		{
			get
			{
				return m_decOrderTotalInc;
			}

			set
			{
				if(!object.Equals(m_decOrderTotalInc,value))
				{
					m_decOrderTotalInc = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderTotalInc");
				}
			}
		}
	
		/// <summary>
		/// Because this is held as Decimal?, the value-not-scale rule applies. For example, 5 and
		/// 5.0 count as the same and the stored form keeps whichever was set first.
		/// </summary>
		public Decimal? OrderCreditID
		{
			get
			{
				return m_decOrderCreditID;
			}

			set
			{
				if(!object.Equals(m_decOrderCreditID,value))
				{
					m_decOrderCreditID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderCreditID");
				}
			}
		}
	
		/// <summary>
		/// The fresh, frozen and pallet counts are independent Int32? values. No setter here adds
		/// them into OrderCartonCount, so any total has to be kept up to date by the caller.
		/// </summary>
		public Int32? OrderFreshCarton
		{
			get
			{
				return m_intOrderFreshCarton;
			}

			set
			{
				if(!object.Equals(m_intOrderFreshCarton,value))
				{
					m_intOrderFreshCarton = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderFreshCarton");
				}
			}
		}
	
		public Int32? OrderFrozenCarton
		{
			get
			{
				return m_intOrderFrozenCarton;
			}

			set
			{
				if(!object.Equals(m_intOrderFrozenCarton,value))
				{
					m_intOrderFrozenCarton = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderFrozenCarton");
				}
			}
		}
	
		public Int32? OrderPalletCount
		{
			get
			{
				return m_intOrderPalletCount;
			}

			set
			{
				if(!object.Equals(m_intOrderPalletCount,value))
				{
					m_intOrderPalletCount = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPalletCount");
				}
			}
		}
	
		public Boolean? OrderIsFromStore
		{
			get
			{
				return m_blnOrderIsFromStore;
			}

			set
			{
				if(!object.Equals(m_blnOrderIsFromStore,value))
				{
					m_blnOrderIsFromStore = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderIsFromStore");
				}
			}
		}
	
		public String OrderCreatedSource
		{
			get
			{
				return m_strOrderCreatedSource;
			}

			set
			{
				if(!object.Equals(m_strOrderCreatedSource,value))
				{
					m_strOrderCreatedSource = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderCreatedSource");
				}
			}
		}
	
		public Boolean? OrderIsSync
		{
			get
			{
				return m_blnOrderIsSync;
			}

			set
			{
				if(!object.Equals(m_blnOrderIsSync,value))
				{
					m_blnOrderIsSync = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderIsSync");
				}
			}
		}
	
		public Boolean? OrderExportedProDoc
		{
			get
			{
				return m_blnOrderExportedProDoc;
			}

			set
			{
				if(!object.Equals(m_blnOrderExportedProDoc,value))
				{
					m_blnOrderExportedProDoc = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExportedProDoc");
				}
			}
		}
	
		/// <summary>
		/// The ProDoc export flag and date pair works like OrderExported and OrderExportedDate: two
		/// separate setters, each marking the record dirty on its own.
		/// </summary>
		public DateTime? OrderExportedDateProDoc
		{
			get
			{
				return m_dOrderExportedDateProDoc;
			}

			set
			{
				if(!object.Equals(m_dOrderExportedDateProDoc,value))
				{
					m_dOrderExportedDateProDoc = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExportedDateProDoc");
				}
			}
		}
	
		public Boolean? OrderExportedSalesForce
		{
			get
			{
				return m_blnOrderExportedSalesForce;
			}

			set
			{
				if(!object.Equals(m_blnOrderExportedSalesForce,value))
				{
					m_blnOrderExportedSalesForce = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExportedSalesForce");
				}
			}
		}
	
		/// <summary>
		/// The same flag and date split applies to the SalesForce export pair. Clearing the flag
		/// leaves this date in place.
		/// </summary>
		public DateTime? OrderExportedDateSalesForce
		{
			get
			{
				return m_dOrderExportedDateSalesForce;
			}

			set
			{
				if(!object.Equals(m_dOrderExportedDateSalesForce,value))
				{
					m_dOrderExportedDateSalesForce = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExportedDateSalesForce");
				}
			}
		}
	
		public DateTime? OrderFirstPrintedDateTime
		{
			get
			{
				return m_dOrderFirstPrintedDateTime;
			}

			set
			{
				if(!object.Equals(m_dOrderFirstPrintedDateTime,value))
				{
					m_dOrderFirstPrintedDateTime = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderFirstPrintedDateTime");
				}
			}
		}
	
		public String SalesForceOrderSFID
		{
			get
			{
				return m_strSalesForceOrderSFID;
			}

			set
			{
				if(!object.Equals(m_strSalesForceOrderSFID,value))
				{
					m_strSalesForceOrderSFID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("SalesForceOrderSFID");
				}
			}
		}
	
		public Boolean? IsGroupInvoicing
		{
			get
			{
				return m_blnIsGroupInvoicing;
			}

			set
			{
				if(!object.Equals(m_blnIsGroupInvoicing,value))
				{
					m_blnIsGroupInvoicing = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("IsGroupInvoicing");
				}
			}
		}
	
		public String OrderMYOBInv
		{
			get
			{
				return m_strOrderMYOBInv;
			}

			set
			{
				if(!object.Equals(m_strOrderMYOBInv,value))
				{
					m_strOrderMYOBInv = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderMYOBInv");
				}
			}
		}
	
		/// <summary>
		/// Guid? compares by value after boxing. Null differs from any Guid, and two Guids with the
		/// same value count as equal even when they are separate instances.
		/// </summary>
		public Guid? OrderRemoteID
		{
			get
			{
				return m_gOrderRemoteID;
			}

			set
			{
				if(!object.Equals(m_gOrderRemoteID,value))
				{
					m_gOrderRemoteID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderRemoteID");
				}
			}
		}
	
		public Decimal? OrderCompanyDiscount
		{
			get
			{
				return m_decOrderCompanyDiscount;
			}

			set
			{
				if(!object.Equals(m_decOrderCompanyDiscount,value))
				{
					m_decOrderCompanyDiscount = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderCompanyDiscount");
				}
			}
		}
	
		public DateTime? OrderPrintedDate
		{
			get
			{
				return m_dOrderPrintedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderPrintedDate,value))
				{
					m_dOrderPrintedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPrintedDate");
				}
			}
		}
	
		public Decimal? OrderWeightPicked
		{
			get
			{
				return m_decOrderWeightPicked;
			}

			set
			{
				if(!object.Equals(m_decOrderWeightPicked,value))
				{
					m_decOrderWeightPicked = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderWeightPicked");
				}
			}
		}
	
		public String OrderPurchaseOrderNo
		{
			get
			{
				return m_strOrderPurchaseOrderNo;
			}

			set
			{
				if(!object.Equals(m_strOrderPurchaseOrderNo,value))
				{
					m_strOrderPurchaseOrderNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPurchaseOrderNo");
				}
			}
		}
	
		public String OrderConNoteNo
		{
			get
			{
				return m_strOrderConNoteNo;
			}

			set
			{
				if(!object.Equals(m_strOrderConNoteNo,value))
				{
					m_strOrderConNoteNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderConNoteNo");
				}
			}
		}
	
		public Boolean? OrderPOAUploaded
		{
			get
			{
				return m_blnOrderPOAUploaded;
			}

			set
			{
				if(!object.Equals(m_blnOrderPOAUploaded,value))
				{
					m_blnOrderPOAUploaded = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPOAUploaded");
				}
			}
		}
	
		public Boolean? OrderASNUploaded
		{
			get
			{
				return m_blnOrderASNUploaded;
			}

			set
			{
				if(!object.Equals(m_blnOrderASNUploaded,value))
				{
					m_blnOrderASNUploaded = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderASNUploaded");
				}
			}
		}
	
		public DateTime? OrderEmailedDate
		{
			get
			{
				return m_dOrderEmailedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderEmailedDate,value))
				{
					m_dOrderEmailedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderEmailedDate");
				}
			}
		}
	
		public DateTime? OrderUpdatedDate
		{
			get
			{
				return m_dOrderUpdatedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderUpdatedDate,value))
				{
					m_dOrderUpdatedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderUpdatedDate");
				}
			}
		}
	
		public String OrderCurrencyCode
		{
			get
			{
				return m_strOrderCurrencyCode;
			}

			set
			{
				if(!object.Equals(m_strOrderCurrencyCode,value))
				{
					m_strOrderCurrencyCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderCurrencyCode");
				}
			}
		}
	
		/// <summary>
		/// This setter accepts a new rate whatever OrderExchangeRateLocked holds. The lock flag is
		/// only stored and is not checked by any setter in this file.
		/// </summary>
		public Decimal? OrderExchangeRate
		{
			get
			{
				return m_decOrderExchangeRate;
			}

			set
			{
				if(!object.Equals(m_decOrderExchangeRate,value))
				{
					m_decOrderExchangeRate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExchangeRate");
				}
			}
		}
	
		public DateTime? OrderExchangeRateDate
		{
			get
			{
				return m_dOrderExchangeRateDate;
			}

			set
			{
				if(!object.Equals(m_dOrderExchangeRateDate,value))
				{
					m_dOrderExchangeRateDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExchangeRateDate");
				}
			}
		}
	
		public String OrderExchangeRateDealNumber
		{
			get
			{
				return m_strOrderExchangeRateDealNumber;
			}

			set
			{
				if(!object.Equals(m_strOrderExchangeRateDealNumber,value))
				{
					m_strOrderExchangeRateDealNumber = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExchangeRateDealNumber");
				}
			}
		}
	
		/// <summary>
		/// Setting this flag to true does not freeze OrderExchangeRate, OrderExchangeRateDate or
		/// OrderExchangeRateDealNumber. Those setters still apply any value that differs.
		/// </summary>
		public Boolean? OrderExchangeRateLocked
		{
			get
			{
				return m_blnOrderExchangeRateLocked;
			}

			set
			{
				if(!object.Equals(m_blnOrderExchangeRateLocked,value))
				{
					m_blnOrderExchangeRateLocked = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExchangeRateLocked");
				}
			}
		}
	
		public Boolean? OrderPOReceiveConfirmed
		{
			get
			{
				return m_blnOrderPOReceiveConfirmed;
			}

			set
			{
				if(!object.Equals(m_blnOrderPOReceiveConfirmed,value))
				{
					m_blnOrderPOReceiveConfirmed = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPOReceiveConfirmed");
				}
			}
		}
	
		public Boolean? OrderProcessed
		{
			get
			{
				return m_blnOrderProcessed;
			}

			set
			{
				if(!object.Equals(m_blnOrderProcessed,value))
				{
					m_blnOrderProcessed = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderProcessed");
				}
			}
		}
	
		/// <summary>
		/// The processed date is not filled in when OrderProcessed becomes true. Each of the two
		/// values is changed only through its own setter.
		/// </summary>
		public DateTime? OrderProcessedDate
		{
			get
			{
				return m_dOrderProcessedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderProcessedDate,value))
				{
					m_dOrderProcessedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderProcessedDate");
				}
			}
		}
	
		public Boolean? OrderEmailed
		{
			get
			{
				return m_blnOrderEmailed;
			}

			set
			{
				if(!object.Equals(m_blnOrderEmailed,value))
				{
					m_blnOrderEmailed = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderEmailed");
				}
			}
		}
	
		public String OrderASNNumber
		{
			get
			{
				return m_strOrderASNNumber;
			}

			set
			{
				if(!object.Equals(m_strOrderASNNumber,value))
				{
					m_strOrderASNNumber = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderASNNumber");
				}
			}
		}
	
		/// <summary>
		/// The ID is stored as given. Nothing here looks it up or checks that it refers to an
		/// existing entry.
		/// </summary>
		public Int32? IncotermID
		{
			get
			{
				return m_intIncotermID;
			}

			set
			{
				if(!object.Equals(m_intIncotermID,value))
				{
					m_intIncotermID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("IncotermID");
				}
			}
		}
	
		public Boolean? OrderEmailNotified
		{
			get
			{
				return m_blnOrderEmailNotified;
			}

			set
			{
				if(!object.Equals(m_blnOrderEmailNotified,value))
				{
					m_blnOrderEmailNotified = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderEmailNotified");
				}
			}
		}
	
		public DateTime? OrderEmailNotifiedDate
		{
			get
			{
				return m_dOrderEmailNotifiedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderEmailNotifiedDate,value))
				{
					m_dOrderEmailNotifiedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderEmailNotifiedDate");
				}
			}
		}
	
		public Boolean? OrderApplyFreight
		{
			get
			{
				return m_blnOrderApplyFreight;
			}

			set
			{
				if(!object.Equals(m_blnOrderApplyFreight,value))
				{
					m_blnOrderApplyFreight = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderApplyFreight");
				}
			}
		}
	
		public String OrderBuyerCode
		{
			get
			{
				return m_strOrderBuyerCode;
			}

			set
			{
				if(!object.Equals(m_strOrderBuyerCode,value))
				{
					m_strOrderBuyerCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderBuyerCode");
				}
			}
		}
	
		public String OrderSupplierCode
		{
			get
			{
				return m_strOrderSupplierCode;
			}

			set
			{
				if(!object.Equals(m_strOrderSupplierCode,value))
				{
					m_strOrderSupplierCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderSupplierCode");
				}
			}
		}
	
		public String OrderShipToDCCode
		{
			get
			{
				return m_strOrderShipToDCCode;
			}

			set
			{
				if(!object.Equals(m_strOrderShipToDCCode,value))
				{
					m_strOrderShipToDCCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderShipToDCCode");
				}
			}
		}
	
		public String OrderVersionNo
		{
			get
			{
				return m_strOrderVersionNo;
			}

			set
			{
				if(!object.Equals(m_strOrderVersionNo,value))
				{
					m_strOrderVersionNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderVersionNo");
				}
			}
		}
	
		/// <summary>
		/// Equality here follows the DateTime rule of ticks only. Two values that differ only in
		/// Kind are equal, and a null to a date or a date to null is always a change.
		/// </summary>
		public DateTime? OrderDeliveryDate
		{
			get
			{
				return m_dOrderDeliveryDate;
			}

			set
			{
				if(!object.Equals(m_dOrderDeliveryDate,value))
				{
					m_dOrderDeliveryDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderDeliveryDate");
				}
			}
		}
	
		public String OrderLockMachine
		{
			get
			{
				return m_strOrderLockMachine;
			}

			set
			{
				if(!object.Equals(m_strOrderLockMachine,value))
				{
					m_strOrderLockMachine = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderLockMachine");
				}
			}
		}
	
		public String OrderLockBy
		{
			get
			{
				return m_strOrderLockBy;
			}

			set
			{
				if(!object.Equals(m_strOrderLockBy,value))
				{
					m_strOrderLockBy = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderLockBy");
				}
			}
		}
	
		public Int32? PaymentTermID
		{
			get
			{
				return m_intPaymentTermID;
			}

			set
			{
				if(!object.Equals(m_intPaymentTermID,value))
				{
					m_intPaymentTermID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("PaymentTermID");
				}
			}
		}
	
		/// <summary>
		/// Credit days are held as text with no parsing or range check. "30" and "030" are
		/// different strings, so switching between them marks the record dirty.
		/// </summary>
		public String OrderCreditDays
		{
			get
			{
				return m_strOrderCreditDays;
			}

			set
			{
				if(!object.Equals(m_strOrderCreditDays,value))
				{
					m_strOrderCreditDays = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderCreditDays");
				}
			}
		}
	
		public Boolean? OrderPickSlipPrinted
		{
			get
			{
				return m_blnOrderPickSlipPrinted;
			}

			set
			{
				if(!object.Equals(m_blnOrderPickSlipPrinted,value))
				{
					m_blnOrderPickSlipPrinted = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPickSlipPrinted");
				}
			}
		}
	
		public DateTime? OrderPickSlipPrintedDate
		{
			get
			{
				return m_dOrderPickSlipPrintedDate;
			}

			set
			{
				if(!object.Equals(m_dOrderPickSlipPrintedDate,value))
				{
					m_dOrderPickSlipPrintedDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPickSlipPrintedDate");
				}
			}
		}
	
		/// <summary>
		/// Unlike the Boolean? flags, this one cannot hold null. It holds false until set, and
		/// setting false again raises nothing.
		/// </summary>
		public bool OrderExcludeReport
		{
			get
			{
				return m_blnOrderExcludeReport;
			}

			set
			{
				if(!object.Equals(m_blnOrderExcludeReport,value))
				{
					m_blnOrderExcludeReport = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderExcludeReport");
				}
			}
		}
	
		/// <summary>
		/// OrderPriceReset and OrderPriceResetDate are separate. Setting the flag does not record a
		/// date, and clearing it leaves any stored date in place.
		/// </summary>
		public bool OrderPriceReset
		{
			get
			{
				return m_blnOrderPriceReset;
			}

			set
			{
				if(!object.Equals(m_blnOrderPriceReset,value))
				{
					m_blnOrderPriceReset = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPriceReset");
				}
			}
		}
	
		public DateTime? OrderPriceResetDate
		{
			get
			{
				return m_dOrderPriceResetDate;
			}

			set
			{
				if(!object.Equals(m_dOrderPriceResetDate,value))
				{
					m_dOrderPriceResetDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderPriceResetDate");
				}
			}
		}
	
		/// <summary>
		/// Null and "" are different values here. Replacing one with the other marks the record
		/// dirty and raises a notification for ExternalOrderID.
		/// </summary>
		public String ExternalOrderID
		{
			get
			{
				return m_strExternalOrderID;
			}

			set
			{
				if(!object.Equals(m_strExternalOrderID,value))
				{
					m_strExternalOrderID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ExternalOrderID");
				}
			}
		}
	
		/// <summary>
		/// This non-nullable flag is paired with the nullable OrderConfirmationSMSDate below.
		/// Neither setter updates the other.
		/// </summary>
		public bool OrderConfirmationSMS
		{
			get
			{
				return m_blnOrderConfirmationSMS;
			}

			set
			{
				if(!object.Equals(m_blnOrderConfirmationSMS,value))
				{
					m_blnOrderConfirmationSMS = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderConfirmationSMS");
				}
			}
		}
	
		/// <summary>
		/// Clearing this date to null after it was set counts as a change. It marks the record
		/// dirty and raises a notification like any other difference.
		/// </summary>
		public DateTime? OrderConfirmationSMSDate
		{
			get
			{
				return m_dOrderConfirmationSMSDate;
			}

			set
			{
				if(!object.Equals(m_dOrderConfirmationSMSDate,value))
				{
					m_dOrderConfirmationSMSDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderConfirmationSMSDate");
				}
			}
		}
	}
}
