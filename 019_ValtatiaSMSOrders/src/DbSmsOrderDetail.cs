/*
 * Holds one row's worth of values as typed private fields that line up with the fifty
 * bracket-escaped column names in EscapedSelectFields, and keeps per-column size limits in two
 * arrays indexed the same way. Each property setter compares the new value with the stored one and
 * acts only when they differ: it stores the value, sets m_blnIsDirty (except for OrderID and
 * ProductID), and calls RaisePropertyChanged with the property's name. Handlers attach through a
 * PropertyChanged event whose add and remove run under a lock on the instance. Every object starts
 * with both m_blnIsNew and m_blnIsDirty set to true.
 */
using System;
using System.ComponentModel;

namespace Valtatia.SMSOrders
{
    internal partial class DbSmsOrderDetail : INotifyPropertyChanged
    {
        #region < INotifyPropertyChanged Members >

        /// <summary>
        /// Private delegate that backs PropertyChanged. It is null until the first handler is
        /// added, and it becomes null again when the last handler is removed, because += and -= on
        /// a delegate combine or strip entries in its invocation list.
        /// </summary>
        event PropertyChangedEventHandler PropertyChangedEvent;
        /// <summary>
        /// Explicit accessors replace the default event ones so that each add and remove runs
        /// inside a monitor on this instance. Without the lock, two threads subscribing at once
        /// could both read the old delegate and each write back a combination that drops the
        /// other's handler.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                lock (this)
                {
                    PropertyChangedEvent += value;
                }
            }
            remove
            {
                lock (this)
                {
                    // Removing a handler that was never added leaves the delegate unchanged. If
                    // the same handler was added twice, one removal takes out only its last
                    // occurrence, and the handler still runs once per notification.
                    PropertyChangedEvent -= value;
                }
            }
        }
        #endregion

        /// <summary>
        /// A const value is copied into each call site at compile time, so code that reads
        /// SQLTIMEOUT must be rebuilt for a new value to take effect.
        /// </summary>
        public const int SQLTIMEOUT = 30000;
        /// <summary>
        /// The double-underscore name does not match any of the fifty names in EscapedSelectFields,
        /// so a column with this name can sit next to them without clashing.
        /// </summary>
        protected const string BULK_MERGE_MODIFIED_FLAG_FIELD = "__MODIFIED__";
        // ### < Public Constants >
        public static readonly string[] EscapedSelectFields = new[] { "[OrderID]", "[ProductID]", "[OrderItemType]", "[ItemUnitPrice]", "[ItemQuantity]", "[OrderItemWeight]", "[OrderItemQuantity]", "[ProductPick]", "[PriceChangeReason]", "[OrderItemWeightBased]", "[InPickingList]", "[OrderItemNote]", "[OrderDetailsID]", "[OrderItemPickInfo]", "[OrderItemCost]", "[OrderItemStatusCode]", "[OrderItemReady]", "[OrderItemIsProduced]", "[OrdersDetailMinBBD]", "[OrdersDetailMaxBBD]", "[OrdersDetailBatchNo]", "[OrdersDetailLock]", "[OrdersDetailLockDate]", "[OrdersDetailLockMachine]", "[OrdersDetailLevelUpdated]", "[OrdersDetailCartonCount]", "[OrdersDetailCartonPicked]", "[OrdersDetailOnlineLineID]", "[OrdersDetailLotNo]", "[OrdersDetailQtyPicked]", "[OrdersDetailWgtPicked]", "[OrdersDetailNotePicked]", "[OrderDetailMarkProduction]", "[OrderDetailPackageSize]", "[ItemQuantityOriginal]", "[OrdersDetailEANCode]", "[OrdersDetailUnitPerLayer]", "[OrdersDetailLayerPerPallet]", "[OrdersDetailItemRefNo]", "[OrdersDetailItemVendorRefNo]", "[OrdersDetailUOM]", "[OrdersDetailConsumerUnit]", "[OrderItemPieces]", "[OrdersDetailLockBy]", "[OrdersDetailProductTax]", "[ExternalOrderLineID]", "[ExternalLineNumber]", "[OrdersDetailCredit]", "[ExternalOrderedCount]", "[OrdersDetailMetaData]" };
        /// <summary>
        /// Entry i gives the length limit for the column at index i of EscapedSelectFields, and
        /// null means the column has no length entry. For example, index 2 is [OrderItemType] with
        /// 50, the same value as FieldLength_OrderItemType. The field is readonly but the array is
        /// not, so writing into an element changes the value for every user of the class.
        /// </summary>
        public static readonly System.Nullable<int>[] FieldLengths = new System.Nullable<int>[] { null, null, 50, null, 20, 20, 20, null, 500, null, null, null, null, 50, 18, 3, null, null, null, null, 500, null, null, 50, null, null, null, null, 50, 18, 18, 4000, null, 18, 18, 20, null, null, 50, 50, 50, 20, null, 50, null, null, 150, null, 18, null };
        /// <summary>
        /// Indexed like FieldLengths, and an entry is non-null only where a length entry also
        /// exists. Index 4, [ItemQuantity], has length 20 and precision 4, and index 48,
        /// [ExternalOrderedCount], has length 18 and precision 3. Every other pairing is 18 or 20
        /// with 4.
        /// </summary>
        public static readonly System.Nullable<int>[] FieldPrecisions = new System.Nullable<int>[] { null, null, null, null, 4, 4, 4, null, null, null, null, null, null, null, 4, null, null, null, null, null, null, null, null, null, null, null, null, null, null, 4, 4, null, null, 4, 4, null, null, null, null, null, null, null, null, null, null, null, null, null, 3, null };
        /// <summary>
        /// The named FieldLength_ and FieldPrecision_ values repeat the array entries for the same
        /// columns. Resizing a column means changing both the array slot and the matching constant,
        /// or the two will disagree.
        /// </summary>
        public static readonly int FieldLength_OrderItemType = 50;
        public static readonly int FieldLength_ItemQuantity = 20;
        /// <summary>
        /// A FieldPrecision_ value appears only for columns that have a non-null precision slot.
        /// Here, ItemQuantity at index 4 pairs length 20 with precision 4.
        /// </summary>
        public static readonly int FieldPrecision_ItemQuantity = 4;
        public static readonly int FieldLength_OrderItemWeight = 20;
        public static readonly int FieldPrecision_OrderItemWeight = 4;
        public static readonly int FieldLength_OrderItemQuantity = 20;
        public static readonly int FieldPrecision_OrderItemQuantity = 4;
        public static readonly int FieldLength_PriceChangeReason = 500;
        public static readonly int FieldLength_OrderItemPickInfo = 50;
        public static readonly int FieldLength_OrderItemCost = 18;
        public static readonly int FieldPrecision_OrderItemCost = 4;
        public static readonly int FieldLength_OrderItemStatusCode = 3;
        public static readonly int FieldLength_OrdersDetailBatchNo = 500;
        public static readonly int FieldLength_OrdersDetailLockMachine = 50;
        public static readonly int FieldLength_OrdersDetailLotNo = 50;
        public static readonly int FieldLength_OrdersDetailQtyPicked = 18;
        public static readonly int FieldPrecision_OrdersDetailQtyPicked = 4;
        public static readonly int FieldLength_OrdersDetailWgtPicked = 18;
        public static readonly int FieldPrecision_OrdersDetailWgtPicked = 4;
        /// <summary>
        /// At 4000, this is the largest length in the table, for [OrdersDetailNotePicked] at index
        /// 31. [OrderItemNote] at index 11 has no length entry at all.
        /// </summary>
        public static readonly int FieldLength_OrdersDetailNotePicked = 4000;
        public static readonly int FieldLength_OrderDetailPackageSize = 18;
        public static readonly int FieldPrecision_OrderDetailPackageSize = 4;
        public static readonly int FieldLength_ItemQuantityOriginal = 18;
        public static readonly int FieldPrecision_ItemQuantityOriginal = 4;
        public static readonly int FieldLength_OrdersDetailEANCode = 20;
        public static readonly int FieldLength_OrdersDetailItemRefNo = 50;
        public static readonly int FieldLength_OrdersDetailItemVendorRefNo = 50;
        public static readonly int FieldLength_OrdersDetailUOM = 50;
        public static readonly int FieldLength_OrdersDetailConsumerUnit = 20;
        public static readonly int FieldLength_OrdersDetailLockBy = 50;
        /// <summary>
        /// [ExternalLineNumber] at index 46 has a limit of 150, while [ExternalOrderLineID] at
        /// index 45, also a string, has null in FieldLengths.
        /// </summary>
        public static readonly int FieldLength_ExternalLineNumber = 150;
        public static readonly int FieldLength_ExternalOrderedCount = 18;
        public static readonly int FieldPrecision_ExternalOrderedCount = 3;
        private int m_intOrderID = default;
        /// <summary>
        /// Unlike the properties after ProductID, this setter never touches m_blnIsDirty. Changing
        /// only OrderID leaves the dirty flag as it was, although a notification is still raised.
        /// </summary>
        public int OrderID
        {
            get
            {
                return this.m_intOrderID;
            }
            set
            {
                // object.Equals boxes both ints and compares their values. Assigning the current
                // value, for example 42 over 42, stores nothing and raises no notification.
                if (!object.Equals(m_intOrderID, value))
                {
                    this.m_intOrderID = value;
                    this.RaisePropertyChanged("OrderID");
                }
            }
        }

        private int m_intProductID = default;
        /// <summary>
        /// Same pattern as OrderID: a change raises a notification but does not set the dirty flag.
        /// </summary>
        public int ProductID
        {
            get
            {
                return this.m_intProductID;
            }
            set
            {
                if (!object.Equals(m_intProductID, value))
                {
                    this.m_intProductID = value;
                    this.RaisePropertyChanged("ProductID");
                }
            }
        }

        private string m_strOrderItemType = default;
        public string OrderItemType
        {
            get
            {
                return this.m_strOrderItemType;
            }
            set
            {
                // For strings, object.Equals compares the characters case-sensitively. "ab" over
                // "AB" counts as a change, null over "" counts as a change, and null over null
                // does not.
                if (!object.Equals(m_strOrderItemType, value))
                {
                    this.m_strOrderItemType = value;
                    // The flag is set before RaisePropertyChanged is called, so it is already true
                    // while the notification runs.
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemType");
                }
            }
        }

        private decimal m_decItemUnitPrice = default;
        public decimal ItemUnitPrice
        {
            get
            {
                return this.m_decItemUnitPrice;
            }
            set
            {
                // decimal equality ignores trailing zeros. Setting 1.00m when 1.0m is stored
                // counts as no change, so the stored value keeps scale 1 and no notification or
                // dirty mark occurs.
                if (!object.Equals(m_decItemUnitPrice, value))
                {
                    this.m_decItemUnitPrice = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ItemUnitPrice");
                }
            }
        }

        private decimal? m_decItemQuantity = default;
        public decimal? ItemQuantity
        {
            get
            {
                return this.m_decItemQuantity;
            }
            set
            {
                // With nullable decimals, null and 0 are different, so setting 0 over null marks
                // the object dirty. Setting 0.00m over 0m is treated as equal and does nothing.
                if (!object.Equals(m_decItemQuantity, value))
                {
                    this.m_decItemQuantity = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ItemQuantity");
                }
            }
        }

        private decimal? m_decOrderItemWeight = default;
        public decimal? OrderItemWeight
        {
            get
            {
                return this.m_decOrderItemWeight;
            }
            set
            {
                if (!object.Equals(m_decOrderItemWeight, value))
                {
                    this.m_decOrderItemWeight = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemWeight");
                }
            }
        }

        private decimal? m_decOrderItemQuantity = default;
        public decimal? OrderItemQuantity
        {
            get
            {
                return this.m_decOrderItemQuantity;
            }
            set
            {
                if (!object.Equals(m_decOrderItemQuantity, value))
                {
                    this.m_decOrderItemQuantity = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemQuantity");
                }
            }
        }

        private bool m_blnProductPick = default;
        public bool ProductPick
        {
            get
            {
                return this.m_blnProductPick;
            }
            set
            {
                // A plain bool has only two states. Setting false on a new object matches the
                // default and is ignored, while setting true marks it dirty.
                if (!object.Equals(m_blnProductPick, value))
                {
                    this.m_blnProductPick = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("ProductPick");
                }
            }
        }

        private string m_strPriceChangeReason = default;
        public string PriceChangeReason
        {
            get
            {
                return this.m_strPriceChangeReason;
            }
            set
            {
                if (!object.Equals(m_strPriceChangeReason, value))
                {
                    this.m_strPriceChangeReason = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("PriceChangeReason");
                }
            }
        }

        private bool m_blnOrderItemWeightBased = default;
        public bool OrderItemWeightBased
        {
            get
            {
                return this.m_blnOrderItemWeightBased;
            }
            set
            {
                if (!object.Equals(m_blnOrderItemWeightBased, value))
                {
                    this.m_blnOrderItemWeightBased = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemWeightBased");
                }
            }
        }

        private bool m_blnInPickingList = default;
        public bool InPickingList
        {
            get
            {
                return this.m_blnInPickingList;
            }
            set
            {
                if (!object.Equals(m_blnInPickingList, value))
                {
                    this.m_blnInPickingList = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("InPickingList");
                }
            }
        }

        private string m_strOrderItemNote = default;
        public string OrderItemNote
        {
            get
            {
                return this.m_strOrderItemNote;
            }
            set
            {
                if (!object.Equals(m_strOrderItemNote, value))
                {
                    this.m_strOrderItemNote = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemNote");
                }
            }
        }

        private int? m_intOrderDetailsID = default;
        /// <summary>
        /// Unlike the non-nullable OrderID, this nullable id sets the dirty flag when it changes,
        /// including a change from null to a number.
        /// </summary>
        public int? OrderDetailsID
        {
            get
            {
                return this.m_intOrderDetailsID;
            }
            set
            {
                if (!object.Equals(m_intOrderDetailsID, value))
                {
                    this.m_intOrderDetailsID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderDetailsID");
                }
            }
        }

        private string m_strOrderItemPickInfo = default;
        public string OrderItemPickInfo
        {
            get
            {
                return this.m_strOrderItemPickInfo;
            }
            set
            {
                if (!object.Equals(m_strOrderItemPickInfo, value))
                {
                    this.m_strOrderItemPickInfo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemPickInfo");
                }
            }
        }

        private decimal? m_decOrderItemCost = default;
        public decimal? OrderItemCost
        {
            get
            {
                return this.m_decOrderItemCost;
            }
            set
            {
                if (!object.Equals(m_decOrderItemCost, value))
                {
                    this.m_decOrderItemCost = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemCost");
                }
            }
        }

        private string m_strOrderItemStatusCode = default;
        public string OrderItemStatusCode
        {
            get
            {
                return this.m_strOrderItemStatusCode;
            }
            set
            {
                if (!object.Equals(m_strOrderItemStatusCode, value))
                {
                    this.m_strOrderItemStatusCode = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemStatusCode");
                }
            }
        }

        private bool? m_blnOrderItemReady = default;
        public bool? OrderItemReady
        {
            get
            {
                return this.m_blnOrderItemReady;
            }
            set
            {
                // Nullable bool gives three distinct states: null, false and true. Moving from
                // null to false is a change even though false is bool's default.
                if (!object.Equals(m_blnOrderItemReady, value))
                {
                    this.m_blnOrderItemReady = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemReady");
                }
            }
        }

        private bool? m_blnOrderItemIsProduced = default;
        public bool? OrderItemIsProduced
        {
            get
            {
                return this.m_blnOrderItemIsProduced;
            }
            set
            {
                if (!object.Equals(m_blnOrderItemIsProduced, value))
                {
                    this.m_blnOrderItemIsProduced = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrderItemIsProduced");
                }
            }
        }

        private DateTime? m_dOrdersDetailMinBBD = default;
        public DateTime? OrdersDetailMinBBD
        {
            get
            {
                return this.m_dOrdersDetailMinBBD;
            }
            set
            {
                // DateTime equality compares ticks only. Two values with the same ticks but
                // different Kind (Utc versus Local) count as equal, so the stored Kind is not
                // replaced.
                if (!object.Equals(m_dOrdersDetailMinBBD, value))
                {
                    this.m_dOrdersDetailMinBBD = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailMinBBD");
                }
            }
        }

        private DateTime? m_dOrdersDetailMaxBBD = default;
        public DateTime? OrdersDetailMaxBBD
        {
            get
            {
                return this.m_dOrdersDetailMaxBBD;
            }
            set
            {
                if (!object.Equals(m_dOrdersDetailMaxBBD, value))
                {
                    this.m_dOrdersDetailMaxBBD = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailMaxBBD");
                }
            }
        }

        private string m_strOrdersDetailBatchNo = default;
        public string OrdersDetailBatchNo
        {
            get
            {
                return this.m_strOrdersDetailBatchNo;
            }
            set
            {
                if (!object.Equals(m_strOrdersDetailBatchNo, value))
                {
                    this.m_strOrdersDetailBatchNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailBatchNo");
                }
            }
        }

        private bool? m_blnOrdersDetailLock = default;
        public bool? OrdersDetailLock
        {
            get
            {
                return this.m_blnOrdersDetailLock;
            }
            set
            {
                if (!object.Equals(m_blnOrdersDetailLock, value))
                {
                    // Changing this flag is tracked like any other column: it marks the object
                    // dirty and raises a notification for "OrdersDetailLock".
                    this.m_blnOrdersDetailLock = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailLock");
                }
            }
        }

        private DateTime? m_dOrdersDetailLockDate = default;
        public DateTime? OrdersDetailLockDate
        {
            get
            {
                return this.m_dOrdersDetailLockDate;
            }
            set
            {
                if (!object.Equals(m_dOrdersDetailLockDate, value))
                {
                    this.m_dOrdersDetailLockDate = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailLockDate");
                }
            }
        }

        private string m_strOrdersDetailLockMachine = default;
        public string OrdersDetailLockMachine
        {
            get
            {
                return this.m_strOrdersDetailLockMachine;
            }
            set
            {
                if (!object.Equals(m_strOrdersDetailLockMachine, value))
                {
                    this.m_strOrdersDetailLockMachine = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailLockMachine");
                }
            }
        }

        private bool? m_blnOrdersDetailLevelUpdated = default;
        public bool? OrdersDetailLevelUpdated
        {
            get
            {
                return this.m_blnOrdersDetailLevelUpdated;
            }
            set
            {
                if (!object.Equals(m_blnOrdersDetailLevelUpdated, value))
                {
                    this.m_blnOrdersDetailLevelUpdated = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailLevelUpdated");
                }
            }
        }

        private int? m_intOrdersDetailCartonCount = default;
        public int? OrdersDetailCartonCount
        {
            get
            {
                return this.m_intOrdersDetailCartonCount;
            }
            set
            {
                if (!object.Equals(m_intOrdersDetailCartonCount, value))
                {
                    this.m_intOrdersDetailCartonCount = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailCartonCount");
                }
            }
        }

        private int? m_intOrdersDetailCartonPicked = default;
        public int? OrdersDetailCartonPicked
        {
            get
            {
                return this.m_intOrdersDetailCartonPicked;
            }
            set
            {
                if (!object.Equals(m_intOrdersDetailCartonPicked, value))
                {
                    this.m_intOrdersDetailCartonPicked = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailCartonPicked");
                }
            }
        }

        private long? m_lngOrdersDetailOnlineLineID = default;
        public long? OrdersDetailOnlineLineID
        {
            get
            {
                return this.m_lngOrdersDetailOnlineLineID;
            }
            set
            {
                // A boxed long is compared by value, and a null-to-value transition counts as a
                // change, as it does for the other nullable fields.
                if (!object.Equals(m_lngOrdersDetailOnlineLineID, value))
                {
                    this.m_lngOrdersDetailOnlineLineID = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailOnlineLineID");
                }
            }
        }

        private string m_strOrdersDetailLotNo = default;
        public string OrdersDetailLotNo
        {
            get
            {
                return this.m_strOrdersDetailLotNo;
            }
            set
            {
                if (!object.Equals(m_strOrdersDetailLotNo, value))
                {
                    this.m_strOrdersDetailLotNo = value;
                    this.m_blnIsDirty = true;
                    this.RaisePropertyChanged("OrdersDetailLotNo");
                }
            }
        }

        /// <summary>
        /// Holds the value for [OrdersDetailQtyPicked] at index 29, which has length 18 and
        /// precision 4 in the tables and named constants.
        /// </summary>
        private decimal? m_decOrdersDetailQtyPicked = default;

        private decimal? m_decOrdersDetailWgtPicked = default;

        /// <summary>
        /// Holds the value for [OrdersDetailNotePicked], the column with the 4000 limit.
        /// </summary>
        private string m_strOrdersDetailNotePicked = default;

        private bool? m_blnOrderDetailMarkProduction = default;

        /// <summary>
        /// Holds the value for [OrderDetailPackageSize] at index 33, with length 18 and precision
        /// 4.
        /// </summary>
        private decimal? m_decOrderDetailPackageSize = default;

        private decimal? m_decItemQuantityOriginal = default;

        /// <summary>
        /// Holds the value for [OrdersDetailEANCode] at index 35, whose string limit is 20.
        /// </summary>
        private string m_strOrdersDetailEANCode = default;

        private int? m_intOrdersDetailUnitPerLayer = default;

        private int? m_intOrdersDetailLayerPerPallet = default;

        private string m_strOrdersDetailItemRefNo = default;

        private string m_strOrdersDetailItemVendorRefNo = default;

        private string m_strOrdersDetailUOM = default;

        private string m_strOrdersDetailConsumerUnit = default;

        /// <summary>
        /// Holds the value for [OrderItemPieces] at index 42. The column has no length or precision
        /// entry.
        /// </summary>
        private int? m_intOrderItemPieces = default;

        private string m_strOrdersDetailLockBy = default;

        private bool? m_blnOrdersDetailProductTax = default;

        /// <summary>
        /// Holds the value for [ExternalOrderLineID]. It is a string with a null length slot,
        /// unlike the adjacent ExternalLineNumber.
        /// </summary>
        private string m_strExternalOrderLineID = default;

        private string m_strExternalLineNumber = default;

        private int? m_intOrdersDetailCredit = default;

        /// <summary>
        /// Holds the value for [ExternalOrderedCount], the only column whose precision is 3 rather
        /// than 4.
        /// </summary>
        private decimal? m_decExternalOrderedCount = default;

        /// <summary>
        /// Holds the value for [OrdersDetailMetaData], the last of the fifty columns, at index 49,
        /// with no length or precision entry.
        /// </summary>
        private string m_strOrdersDetailMetaData = default;

        /// <summary>
        /// A freshly created object counts as new. No setter in this class assigns this field.
        /// </summary>
        private bool m_blnIsNew = true;
        /// <summary>
        /// Starts true, so an object counts as dirty before any property is set. The setters here
        /// only ever assign true, never false.
        /// </summary>
        private bool m_blnIsDirty = true;
    }


}
