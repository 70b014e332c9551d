/*
 * Holds one row of the OrdersDetails table as a strongly typed object that reports its own
 * changes. EscapedSelectFields, FieldLengths and FieldPrecisions are parallel arrays of 47
 * entries, so one index describes one column across all three. Each property setter compares the
 * new value with its backing field and does nothing if they are equal. On a real change it stores
 * the value and calls RaisePropertyChanged with the property name; every setter except OrderID and
 * ProductID also sets m_blnIsDirty. Setters never check the length or precision limits declared at
 * the top.
 */
using System;

#region Auto-generated classes for OrdersDetails table

// ------------------------------------------------------------
// This class is auto generated. Don't change anything in this file 
// ------------------------------------------------------------

#region OrdersDetailsRecord
namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General {

	/// <summary>	Strongly typed rowset class for OrdersDetails.
	/// 
	/// </summary>
	public partial class DbSmsOrdersDetails : System.ComponentModel.INotifyPropertyChanged {

		#region Public class constants

		public const int SQLTIMEOUT = 30000;
		protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";

		/// <summary>
		/// Column names in SQL Server bracket quoting, in a fixed order that acts as the column
		/// index for FieldLengths and FieldPrecisions too. For example, index 2 is [OrderItemType]
		/// and index 46 is [ExternalLineNumber]. Reordering, adding or removing an entry here
		/// without the same change in the other two arrays would pair every later column with the
		/// wrong limits.
		/// </summary>
		public readonly static string[] EscapedSelectFields = 
		{ "[OrderID]", "[ProductID]", "[OrderItemType]", "[ItemUnitPrice]", "[ItemQuantity]", 
		"[OrderItemWeight]", "[OrderItemQuantity]", "[ProductPick]", "[PriceChangeReason]", "[OrderItemWeightBased]", 
		"[InPickingList]", "[OrderItemNote]", "[OrderDetailsID]", "[OrderItemPickInfo]", "[OrderItemCost]", 
		"[OrderItemStatusCode]", "[OrderItemReady]", "[OrderItemIsProduced]", "[OrdersDetailMinBBD]", "[OrdersDetailMaxBBD]", 
		"[OrdersDetailBatchNo]", "[OrdersDetailLock]", "[OrdersDetailLockDate]", "[OrdersDetailLockMachine]", "[OrdersDetailLevelUpdated]", 
		"[OrdersDetailCartonCount]", "[OrdersDetailCartonPicked]", "[OrdersDetailOnlineLineID]", "[OrdersDetailLotNo]", "[OrdersDetailQtyPicked]", 
		"[OrdersDetailWgtPicked]", "[OrdersDetailNotePicked]", "[OrderDetailMarkProduction]", "[OrderDetailPackageSize]", "[ItemQuantityOriginal]", 
		"[OrdersDetailEANCode]", "[OrdersDetailUnitPerLayer]", "[OrdersDetailLayerPerPallet]", "[OrdersDetailItemRefNo]", "[OrdersDetailItemVendorRefNo]", 
		"[OrdersDetailUOM]", "[OrdersDetailConsumerUnit]", "[OrderItemPieces]", "[OrdersDetailLockBy]", "[OrdersDetailProductTax]", 
		"[ExternalOrderLineID]", "[ExternalLineNumber]" };

		/// <summary>
		/// Limit per column, matched by position to EscapedSelectFields, with null where no limit
		/// is recorded. Worked example: index 2 ([OrderItemType]) holds 50, matching
		/// FieldLength_OrderItemType. Index 15 ([OrderItemStatusCode]) holds 3, and index 31
		/// ([OrdersDetailNotePicked]) holds 4000. Index 11 ([OrderItemNote]) is null, so no length
		/// is listed for that string column.
		/// </summary>
		public readonly static int?[] FieldLengths = { null, null, 50, null, 20, 
		20, 20, null, 500, null, 
		null, null, null, 50, 18, 
		3, null, null, null, null, 
		500, null, null, 50, null, 
		null, null, null, 50, 18, 
		18, 4000, null, null, 18, 
		20, null, null, 50, 50, 
		50, 20, null, 50, null, 
		null, 150 };
		/// <summary>
		/// Second number for the same columns, also matched by position and null for most of them.
		/// Every non-null entry belongs to a decimal property, though not every decimal has one:
		/// index 3 ([ItemUnitPrice]) is null. Worked example: index 4 ([ItemQuantity]) pairs length
		/// 20 with precision 4, and index 14 ([OrderItemCost]) pairs 18 with 4.
		/// </summary>
		public readonly static int?[] FieldPrecisions = { null, null, null, null, 4, 
		4, 4, null, null, null, 
		null, null, null, null, 4, 
		null, null, null, null, null, 
		null, null, null, null, null, 
		null, null, null, null, 4, 
		4, null, null, 4, 4, 
		null, null, null, null, null, 
		null, null, null, null, null, 
		null, null };

		/// <summary>
		/// Named copies of the non-null entries from FieldLengths and FieldPrecisions, so callers
		/// can read a limit without knowing the column's index. The values must be kept equal to
		/// the array entries by hand, because nothing here derives one from the other.
		/// </summary>
		public readonly static int FieldLength_OrderItemType = 50;
		public readonly static int FieldLength_ItemQuantity = 20;
		public readonly static int FieldPrecision_ItemQuantity = 4;
		public readonly static int FieldLength_OrderItemWeight = 20;
		public readonly static int FieldPrecision_OrderItemWeight = 4;
		public readonly static int FieldLength_OrderItemQuantity = 20;
		public readonly static int FieldPrecision_OrderItemQuantity = 4;
		public readonly static int FieldLength_PriceChangeReason = 500;
		public readonly static int FieldLength_OrderItemPickInfo = 50;
		public readonly static int FieldLength_OrderItemCost = 18;
		public readonly static int FieldPrecision_OrderItemCost = 4;
		public readonly static int FieldLength_OrderItemStatusCode = 3;
		public readonly static int FieldLength_OrdersDetailBatchNo = 500;
		public readonly static int FieldLength_OrdersDetailLockMachine = 50;
		public readonly static int FieldLength_OrdersDetailLotNo = 50;
		public readonly static int FieldLength_OrdersDetailQtyPicked = 18;
		public readonly static int FieldPrecision_OrdersDetailQtyPicked = 4;
		public readonly static int FieldLength_OrdersDetailWgtPicked = 18;
		public readonly static int FieldPrecision_OrdersDetailWgtPicked = 4;
		public readonly static int FieldLength_OrdersDetailNotePicked = 4000;
		public readonly static int FieldLength_OrderDetailPackageSize = 18;
		public readonly static int FieldPrecision_OrderDetailPackageSize = 4;
		public readonly static int FieldLength_ItemQuantityOriginal = 18;
		public readonly static int FieldPrecision_ItemQuantityOriginal = 4;
		public readonly static int FieldLength_OrdersDetailEANCode = 20;
		public readonly static int FieldLength_OrdersDetailItemRefNo = 50;
		public readonly static int FieldLength_OrdersDetailItemVendorRefNo = 50;
		public readonly static int FieldLength_OrdersDetailUOM = 50;
		public readonly static int FieldLength_OrdersDetailConsumerUnit = 20;
		public readonly static int FieldLength_OrdersDetailLockBy = 50;
		public readonly static int FieldLength_ExternalLineNumber = 150;

		#endregion


		#region Private member variables ----------------------------------------------------------------
		/// <summary>
		/// One backing field per column, with a prefix that names its type. On a new instance the
		/// non-nullable fields (OrderID, ProductID, ItemUnitPrice, ProductPick,
		/// OrderItemWeightBased, InPickingList) start at 0 or false. The nullable ones start at
		/// null, so "not set" can be told apart from zero or false.
		/// </summary>
		private int m_intOrderID;
		private int m_intProductID;
		private string m_strOrderItemType;
		private decimal m_decItemUnitPrice;
		private decimal? m_decItemQuantity;
		private decimal? m_decOrderItemWeight;
		private decimal? m_decOrderItemQuantity;
		private bool m_blnProductPick;
		private string m_strPriceChangeReason;
		private bool m_blnOrderItemWeightBased;
		private bool m_blnInPickingList;
		private string m_strOrderItemNote;
		private int? m_intOrderDetailsID;
		private string m_strOrderItemPickInfo;
		private decimal? m_decOrderItemCost;
		private string m_strOrderItemStatusCode;
		private bool? m_blnOrderItemReady;
		private bool? m_blnOrderItemIsProduced;
		private DateTime? m_dOrdersDetailMinBBD;
		private DateTime? m_dOrdersDetailMaxBBD;
		private string m_strOrdersDetailBatchNo;
		private bool? m_blnOrdersDetailLock;
		private DateTime? m_dOrdersDetailLockDate;
		private string m_strOrdersDetailLockMachine;
		private bool? m_blnOrdersDetailLevelUpdated;
		private int? m_intOrdersDetailCartonCount;
		private int? m_intOrdersDetailCartonPicked;
		private long? m_lngOrdersDetailOnlineLineID;
		private string m_strOrdersDetailLotNo;
		private decimal? m_decOrdersDetailQtyPicked;
		private decimal? m_decOrdersDetailWgtPicked;
		private string m_strOrdersDetailNotePicked;
		private bool? m_blnOrderDetailMarkProduction;
		private decimal? m_decOrderDetailPackageSize;
		private decimal? m_decItemQuantityOriginal;
		private string m_strOrdersDetailEANCode;
		private int? m_intOrdersDetailUnitPerLayer;
		private int? m_intOrdersDetailLayerPerPallet;
		private string m_strOrdersDetailItemRefNo;
		private string m_strOrdersDetailItemVendorRefNo;
		private string m_strOrdersDetailUOM;
		private string m_strOrdersDetailConsumerUnit;
		private int? m_intOrderItemPieces;
		private string m_strOrdersDetailLockBy;
		private bool? m_blnOrdersDetailProductTax;
		private string m_strExternalOrderLineID;
		private string m_strExternalLineNumber;
		private bool m_blnIsNew;
		/// <summary>
		/// Set to true by every setter that actually changes a value, except OrderID and ProductID.
		/// No code here ever resets it to false.
		/// </summary>
		private bool m_blnIsDirty;

		#endregion


		#region Implementation of INotifyPropertyChanged ----------------------------------------------------------------

		/// <summary>
		/// An event triggered by the names of public properties in this class, so other classes can update when things occur here.
		/// </summary>

		public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;


		#endregion


		#region Public Properties ----------------------------------------------------------------

		/// <summary>
		/// Gets or sets OrderID.
		/// </summary>
		public int OrderID {
			get {
				return m_intOrderID;
			}
			set {
				// object.Equals boxes both ints and compares their values, so assigning the value
				// the field already holds skips both the store and the notification. Setting
				// OrderID to 5 twice raises PropertyChanged only once.
				if (!object.Equals(m_intOrderID, value)) {
					m_intOrderID = value;
					// Unlike most setters, this one leaves m_blnIsDirty untouched. A record whose
					// only change is a new OrderID does not become dirty through this setter.
					RaisePropertyChanged("OrderID");
				}
			}
		}

		/// <summary>
		/// Gets or sets ProductID.
		/// </summary>
		public int ProductID {
			get {
				return m_intProductID;
			}
			set {
				// Same rule as OrderID: a change here raises PropertyChanged but does not set
				// m_blnIsDirty.
				if (!object.Equals(m_intProductID, value)) {
					m_intProductID = value;
					RaisePropertyChanged("ProductID");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemType. Max length is 50.
		/// </summary>
		public string OrderItemType {
			get {
				return m_strOrderItemType;
			}
			set {
				// String equality here is ordinal and case-sensitive. Changing "Box" to "box"
				// counts as a change, and so does changing null to an empty string. The
				// 50-character limit is not checked, so a longer value is stored unchanged.
				if (!object.Equals(m_strOrderItemType, value)) {
					m_strOrderItemType = value;
					// The flag is set before RaisePropertyChanged, so it is already true by the
					// time any handler runs.
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemType");
				}
			}
		}

		/// <summary>
		/// Gets or sets ItemUnitPrice.
		/// </summary>
		public decimal ItemUnitPrice {
			get {
				return m_decItemUnitPrice;
			}
			set {
				// Decimal equality compares numeric value and ignores scale. Setting 2.5m when the
				// field holds 2.50m counts as no change: the field keeps 2.50m and no event is
				// raised.
				if (!object.Equals(m_decItemUnitPrice, value)) {
					m_decItemUnitPrice = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ItemUnitPrice");
				}
			}
		}

		/// <summary>
		/// Gets or sets ItemQuantity. Max length is 20.
		/// </summary>
		public decimal? ItemQuantity {
			get {
				return m_decItemQuantity;
			}
			set {
				// For nullable values, null equals null but null does not equal 0. Setting 0 on a
				// field that holds null therefore marks the record dirty and raises the event.
				if (!object.Equals(m_decItemQuantity, value)) {
					m_decItemQuantity = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ItemQuantity");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemWeight. Max length is 20.
		/// </summary>
		public decimal? OrderItemWeight {
			get {
				return m_decOrderItemWeight;
			}
			set {
				// The declared length 20 and precision 4 are not applied here. A value with more
				// decimal places is stored exactly as passed in.
				if (!object.Equals(m_decOrderItemWeight, value)) {
					m_decOrderItemWeight = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemWeight");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemQuantity. Max length is 20.
		/// </summary>
		public decimal? OrderItemQuantity {
			get {
				return m_decOrderItemQuantity;
			}
			set {
				if (!object.Equals(m_decOrderItemQuantity, value)) {
					m_decOrderItemQuantity = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemQuantity");
				}
			}
		}

		/// <summary>
		/// Gets or sets ProductPick.
		/// </summary>
		public bool ProductPick {
			get {
				return m_blnProductPick;
			}
			set {
				// Boxed bool comparison: only a real flip from true to false, or back, marks the
				// record dirty and notifies listeners.
				if (!object.Equals(m_blnProductPick, value)) {
					m_blnProductPick = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("ProductPick");
				}
			}
		}

		/// <summary>
		/// Gets or sets PriceChangeReason. Max length is 500.
		/// </summary>
		public string PriceChangeReason {
			get {
				return m_strPriceChangeReason;
			}
			set {
				// No check against FieldLength_PriceChangeReason (500). Trimming a value to fit
				// the column is left to whoever writes it.
				if (!object.Equals(m_strPriceChangeReason, value)) {
					m_strPriceChangeReason = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("PriceChangeReason");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemWeightBased.
		/// </summary>
		public bool OrderItemWeightBased {
			get {
				return m_blnOrderItemWeightBased;
			}
			set {
				if (!object.Equals(m_blnOrderItemWeightBased, value)) {
					m_blnOrderItemWeightBased = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemWeightBased");
				}
			}
		}

		/// <summary>
		/// Gets or sets InPickingList.
		/// </summary>
		public bool InPickingList {
			get {
				return m_blnInPickingList;
			}
			set {
				if (!object.Equals(m_blnInPickingList, value)) {
					m_blnInPickingList = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("InPickingList");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemNote.
		/// </summary>
		public string OrderItemNote {
			get {
				return m_strOrderItemNote;
			}
			set {
				// No length is listed for this column in FieldLengths, and this setter places no
				// limit of its own.
				if (!object.Equals(m_strOrderItemNote, value)) {
					m_strOrderItemNote = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemNote");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderDetailsID.
		/// </summary>
		public int? OrderDetailsID {
			get {
				return m_intOrderDetailsID;
			}
			set {
				// Unlike OrderID, this nullable id takes part in dirty tracking. Changing it from
				// null to a number marks the record dirty.
				if (!object.Equals(m_intOrderDetailsID, value)) {
					m_intOrderDetailsID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderDetailsID");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemPickInfo. Max length is 50.
		/// </summary>
		public string OrderItemPickInfo {
			get {
				return m_strOrderItemPickInfo;
			}
			set {
				if (!object.Equals(m_strOrderItemPickInfo, value)) {
					m_strOrderItemPickInfo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemPickInfo");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemCost. Max length is 18.
		/// </summary>
		public decimal? OrderItemCost {
			get {
				return m_decOrderItemCost;
			}
			set {
				if (!object.Equals(m_decOrderItemCost, value)) {
					m_decOrderItemCost = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemCost");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemStatusCode. Max length is 3.
		/// </summary>
		public string OrderItemStatusCode {
			get {
				return m_strOrderItemStatusCode;
			}
			set {
				// FieldLength_OrderItemStatusCode is 3, but the setter also accepts longer codes.
				// A four-character value is stored as is.
				if (!object.Equals(m_strOrderItemStatusCode, value)) {
					m_strOrderItemStatusCode = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemStatusCode");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemReady.
		/// </summary>
		public bool? OrderItemReady {
			get {
				return m_blnOrderItemReady;
			}
			set {
				// Nullable bool has three states. Moving from null to false counts as a change,
				// even though false is the default of the plain bool properties.
				if (!object.Equals(m_blnOrderItemReady, value)) {
					m_blnOrderItemReady = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemReady");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrderItemIsProduced.
		/// </summary>
		public bool? OrderItemIsProduced {
			get {
				return m_blnOrderItemIsProduced;
			}
			set {
				if (!object.Equals(m_blnOrderItemIsProduced, value)) {
					m_blnOrderItemIsProduced = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrderItemIsProduced");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailMinBBD.
		/// </summary>
		public DateTime? OrdersDetailMinBBD {
			get {
				return m_dOrdersDetailMinBBD;
			}
			set {
				// DateTime equality compares ticks only and ignores Kind. Two values with the same
				// ticks, one Utc and one Local, count as equal, so the stored Kind stays as it was
				// and no event is raised.
				if (!object.Equals(m_dOrdersDetailMinBBD, value)) {
					m_dOrdersDetailMinBBD = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailMinBBD");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailMaxBBD.
		/// </summary>
		public DateTime? OrdersDetailMaxBBD {
			get {
				return m_dOrdersDetailMaxBBD;
			}
			set {
				if (!object.Equals(m_dOrdersDetailMaxBBD, value)) {
					m_dOrdersDetailMaxBBD = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailMaxBBD");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailBatchNo. Max length is 500.
		/// </summary>
		public string OrdersDetailBatchNo {
			get {
				return m_strOrdersDetailBatchNo;
			}
			set {
				if (!object.Equals(m_strOrdersDetailBatchNo, value)) {
					m_strOrdersDetailBatchNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailBatchNo");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailLock.
		/// </summary>
		public bool? OrdersDetailLock {
			get {
				return m_blnOrdersDetailLock;
			}
			set {
				// The lock flag, its date and its machine are separate properties. Setting one
				// does not update the others, so each change raises its own event.
				if (!object.Equals(m_blnOrdersDetailLock, value)) {
					m_blnOrdersDetailLock = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailLock");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailLockDate.
		/// </summary>
		public DateTime? OrdersDetailLockDate {
			get {
				return m_dOrdersDetailLockDate;
			}
			set {
				if (!object.Equals(m_dOrdersDetailLockDate, value)) {
					m_dOrdersDetailLockDate = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailLockDate");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailLockMachine. Max length is 50.
		/// </summary>
		public string OrdersDetailLockMachine {
			get {
				return m_strOrdersDetailLockMachine;
			}
			set {
				if (!object.Equals(m_strOrdersDetailLockMachine, value)) {
					m_strOrdersDetailLockMachine = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailLockMachine");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailLevelUpdated.
		/// </summary>
		public bool? OrdersDetailLevelUpdated {
			get {
				return m_blnOrdersDetailLevelUpdated;
			}
			set {
				if (!object.Equals(m_blnOrdersDetailLevelUpdated, value)) {
					m_blnOrdersDetailLevelUpdated = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailLevelUpdated");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailCartonCount.
		/// </summary>
		public int? OrdersDetailCartonCount {
			get {
				return m_intOrdersDetailCartonCount;
			}
			set {
				// Two int? columns with the same compare-store-notify steps. No rule links the
				// count with the picked value: a picked count larger than the carton count is
				// stored without complaint.
				if (!object.Equals(m_intOrdersDetailCartonCount, value)) {
					m_intOrdersDetailCartonCount = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailCartonCount");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailCartonPicked.
		/// </summary>
		public int? OrdersDetailCartonPicked {
			get {
				return m_intOrdersDetailCartonPicked;
			}
			set {
				if (!object.Equals(m_intOrdersDetailCartonPicked, value)) {
					m_intOrdersDetailCartonPicked = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailCartonPicked");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailOnlineLineID.
		/// </summary>
		public long? OrdersDetailOnlineLineID {
			get {
				return m_lngOrdersDetailOnlineLineID;
			}
			set {
				// The long? is boxed for comparison the same way as the int? fields. Only a change
				// in value or in nullness triggers the store and the event.
				if (!object.Equals(m_lngOrdersDetailOnlineLineID, value)) {
					m_lngOrdersDetailOnlineLineID = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailOnlineLineID");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailLotNo. Max length is 50.
		/// </summary>
		public string OrdersDetailLotNo {
			get {
				return m_strOrdersDetailLotNo;
			}
			set {
				// Length 50 is declared at index 28 of FieldLengths, but the setter does not
				// enforce it.
				if (!object.Equals(m_strOrdersDetailLotNo, value)) {
					m_strOrdersDetailLotNo = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailLotNo");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailQtyPicked. Max length is 18.
		/// </summary>
		public decimal? OrdersDetailQtyPicked {
			get {
				return m_decOrdersDetailQtyPicked;
			}
			set {
				// FieldPrecision_OrdersDetailQtyPicked is 4, yet the value is not rounded here.
				// 1.23456m is kept with all five decimal places.
				if (!object.Equals(m_decOrdersDetailQtyPicked, value)) {
					m_decOrdersDetailQtyPicked = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailQtyPicked");
				}
			}
		}

		/// <summary>
		/// Gets or sets OrdersDetailWgtPicked. Max length is 18.
		/// </summary>
		public decimal? OrdersDetailWgtPicked {
			get {
				return m_decOrdersDetailWgtPicked;
			}
			set {
				// Same decimal rule as the other quantities: 3.0m and 3.000m count as equal, so
				// replacing one with the other neither marks the record dirty nor notifies
				// listeners.
				if (!object.Equals(m_decOrdersDetailWgtPicked, value)) {
					m_decOrdersDetailWgtPicked = value;
					m_blnIsDirty = true;
					RaisePropertyChanged("OrdersDetailWgtPicked");
				}
			}
		}

		#endregion


		#region Private ad-hoc member variables ----------------------------------------------------------------

		/// <summary>
		/// Neither member appears in EscapedSelectFields, so neither matches any listed column. No
		/// setter here touches them, so they never affect m_blnIsDirty or PropertyChanged.
		/// </summary>
		private DbSmsProduct _Product;
		private string _ProductPlu;

		#endregion
	}
}
#endregion


#endregion
