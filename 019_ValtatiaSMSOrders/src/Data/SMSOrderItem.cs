/*
 * Represents one order line: product, quantity, price, picking and identifier values, plus an XML
 * metadata document and a list of extra fields. Most setters go through SetValue, which compares
 * with Object.Equals and raises PropertyChanged only on change; the extra-field list uses
 * SetValueRef with reference comparison, and three nullable settings are assigned with no
 * notification. The read-only SuppliedQuantity takes the picked weight or picked count according
 * to WeightBased, and the three line totals build on it in turn: ex-tax, then tax, then their sum.
 * Clone copies the metadata and rebuilds the extra-field list, and the two receiver conversions
 * turn the metadata into text and convert each extra field.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Xml.Linq;
using System.ComponentModel;
using System.Runtime.Serialization;

namespace Valtatia.SMSOrders.Data
{
    /// <summary>
    /// Under DataContract only DataMember properties are serialized, so ExternalOrderLineID and
    /// MetaData, which lack the attribute, are left out.
    /// </summary>
    [DebuggerStepThrough()]
    [DataContract(Name = "SMSOrderItem", Namespace = "http://valtatia.com/SMSOrders/Data")]
    [Serializable]
    public class SMSOrderItem : INotifyPropertyChanged
    {
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        private int _productId;

        private string _productCode;

        private string _productDescription;

        private string _itemType;

        private decimal _qty;

        private string _itemNotes;

        private decimal _priceExTax;

        private int _spotlessLineNum;

        private bool _hasBeenPicked;

        private Nullable<decimal> _pickedCount;

        private Nullable<decimal> _pickedWeight;

        private string _priceChangeReason;

        private Nullable<int> _orderDetailsId;

        private Nullable<bool> _weightBased;

        private string _ordersDetailOnlineLineId;

        private Nullable<int> _accuracyDigits;

        private Nullable<bool> _taxable;
        
        private string _externalOrderLineId;

        private System.Xml.Linq.XDocument _metaData;
        
        private System.Collections.Generic.List<SMSExtraField> _extraFields;

        public SMSOrderItem()
        {
            _productId = -1;
            _itemType = String.Empty;
            _itemNotes = String.Empty;
            _spotlessLineNum = -1;
            _extraFields = new System.Collections.Generic.List<SMSExtraField>();
        }

        /// <summary>
        /// Same lock-free add and remove as the delivery type: the loop retries whenever another
        /// thread swapped the delegate between the read and the CompareExchange.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged
        {
            add
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Combine(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, newHandler, comparand);
                } while (handler != comparand);
            }
            remove
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                PropertyChangedEventHandler comparand;
                do
                {
                    comparand = handler;
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, newHandler, comparand);
                } while (handler != comparand);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int ProductID
        {
            get
            {
                return _productId;
            }
            set
            {
                SetValue(ref _productId, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductCode
        {
            get
            {
                return _productCode;
            }
            set
            {
                SetValue(ref _productCode, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ProductDescription
        {
            get
            {
                return _productDescription;
            }
            set
            {
                SetValue(ref _productDescription, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemType
        {
            get
            {
                return _itemType;
            }
            set
            {
                SetValue(ref _itemType, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal Qty
        {
            get
            {
                return _qty;
            }
            set
            {
                // Qty plays no part in SuppliedQuantity or the line totals, which are computed
                // from the picked count or weight instead.
                SetValue(ref _qty, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ItemNotes
        {
            get
            {
                return _itemNotes;
            }
            set
            {
                SetValue(ref _itemNotes, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public decimal PriceExTax
        {
            get
            {
                return _priceExTax;
            }
            set
            {
                SetValue(ref _priceExTax, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public int SpotlessLineNum
        {
            get
            {
                return _spotlessLineNum;
            }
            set
            {
                SetValue(ref _spotlessLineNum, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool HasBeenPicked
        {
            get
            {
                return _hasBeenPicked;
            }
            set
            {
                SetValue(ref _hasBeenPicked, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<decimal> PickedCount
        {
            get
            {
                return _pickedCount;
            }
            set
            {
                SetValue(ref _pickedCount, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<decimal> PickedWeight
        {
            get
            {
                return _pickedWeight;
            }
            set
            {
                SetValue(ref _pickedWeight, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PriceChangeReason
        {
            get
            {
                return _priceChangeReason;
            }
            set
            {
                SetValue(ref _priceChangeReason, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> OrderDetailsID
        {
            get
            {
                return _orderDetailsId;
            }
            set
            {
                SetValue(ref _orderDetailsId, value);
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<bool> WeightBased
        {
            get
            {
                return _weightBased;
            }
            set
            {
                // Assigned directly, so this raises no PropertyChanged; SuppliedQuantity and the
                // totals read it afresh on every get.
                _weightBased = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<int> AccuracyDigits
        {
            get
            {
                return _accuracyDigits;
            }
            set
            {
                // Read by SuppliedQuantity as the decimal places for weight, with null meaning 3.
                // Math.Round accepts 0 to 28 places, so a value outside that range makes
                // SuppliedQuantity throw ArgumentOutOfRangeException for weight-based lines.
                _accuracyDigits = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<bool> Taxable
        {
            get
            {
                return _taxable;
            }
            set
            {
                // Null makes LineTotalTax and LineTotalIncTax null, while false gives a zero tax
                // amount.
                _taxable = value;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<decimal> SuppliedQuantity
        {
            get
            { 
                // For a weight-based line with a picked weight, returns the weight rounded with
                // Math.Round's default half-to-even rule: 1.23456 with no digits set gives 1.235,
                // while 2.0005 gives 2.000 because the midpoint goes to the even digit. A null
                // weight skips this block, and the next test is false, so the result is null.
                if (_weightBased != null && (_weightBased ?? false))
                {
                    if (_pickedWeight != null)
                        return Math.Round(_pickedWeight.Value, _accuracyDigits ?? 3);
                }

                // A line marked not weight-based returns the picked count unrounded; a null
                // WeightBased falls through to null.
                if (_weightBased != null && !_weightBased.Value)
                {
                    if (_pickedCount != null)
                        return _pickedCount;
                }

                return null;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<decimal> LineTotalExTax
        {
            get
            {
                // Quantity times ex-tax price, rounded half-to-even to 2 places: 1.235 × 4.99 =
                // 6.16265 becomes 6.16. A null supplied quantity gives null.
                var qty = SuppliedQuantity;
                if (qty != null)
                {
                    return Math.Round(qty.Value * _priceExTax, 2);
                }
                return null;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<decimal> LineTotalTax
        {
            get
            {
                var exTax = LineTotalExTax;
                // Tax is 10 per cent of the already rounded ex-tax total, rounded again to 2
                // places, or zero when Taxable is false: 6.16 gives 0.616, which becomes 0.62.
                if (exTax != null && Taxable != null)
                {
                    return Math.Round(exTax.Value * (Taxable.Value ? 0.1m : 0.0m), 2);
                }
                return null;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public Nullable<decimal> LineTotalIncTax
        {
            get
            {
                // Adds the two already rounded parts without rounding again, so 6.16 and 0.62 give
                // 6.78; any line whose Taxable is unset yields null.
                var exTax = LineTotalExTax;
                var tax = LineTotalTax;
                if (exTax != null && tax != null)
                {
                    return exTax.Value + tax.Value;
                }
                return null;
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string OrdersDetailOnlineLineID
        {
            get
            {
                return _ordersDetailOnlineLineId;
            }
            set
            {
                SetValue(ref _ordersDetailOnlineLineId, value);
            }
        }
        
        public string ExternalOrderLineID
        {
            get
            {
                return _externalOrderLineId;
            }
            set
            {
                SetValue(ref _externalOrderLineId, value);
            }
        }

        public System.Xml.Linq.XDocument MetaData
        {
            get
            {
                return _metaData;
            }
            set
            {
                // The document is held by reference, so later edits to it show through this item;
                // Clone makes an independent copy.
                SetValue(ref _metaData, value);
            }
        }
        
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Collections.Generic.List<SMSExtraField> ExtraFields
        {
            get
            {
                return _extraFields;
            }
            set
            {
                // Reference comparison: assigning a different list raises PropertyChanged even
                // with matching contents, while adding to or removing from the current list raises
                // nothing. The conversions map a null list to null, but Clone needs a non-null
                // one.
                SetValueRef(ref _extraFields, value);
            }
        }

        /// <summary>
        /// Assigns backing fields directly, so no events fire and the copy has no subscribers. The
        /// metadata is copied through the XDocument copy constructor and each extra field through
        /// its own Clone into a new list; Select throws ArgumentNullException if _extraFields is
        /// null.
        /// </summary>
        public SMSOrderItem Clone()
        {
            return new SMSOrderItem
            {
                _productId = _productId,
                _productCode = _productCode,
                _productDescription = _productDescription,
                _itemType = _itemType,
                _qty = _qty,
                _itemNotes = _itemNotes,
                _priceExTax = _priceExTax,
                _spotlessLineNum = _spotlessLineNum,
                _hasBeenPicked = _hasBeenPicked,
                _pickedCount = _pickedCount,
                _pickedWeight = _pickedWeight,
                _priceChangeReason = _priceChangeReason,
                _orderDetailsId = _orderDetailsId,
                _weightBased = _weightBased,
                _ordersDetailOnlineLineId = _ordersDetailOnlineLineId,
                _accuracyDigits = _accuracyDigits,
                _taxable = _taxable,
                _externalOrderLineId = _externalOrderLineId,
                _metaData = _metaData == null ? null : new XDocument(_metaData),
                _extraFields = _extraFields.Select(x => x.Clone()).ToList()
            };
        }

        public override string ToString()
        {
            // Product ID, quantity, product code and the ex-tax price in the current culture's
            // currency format, e.g. "42: 2 x AB1 @ " followed by the formatted price.
            return String.Format("{0}: {1} x {2} @ {3:C}", _productId, _qty, _productCode, _priceExTax);
        }

        internal void SetProductDescription(string productDescription)
        {
            // The name is passed explicitly because CallerMemberName would supply
            // "SetProductDescription" here, and the event must carry the property's name.
            SetValue(ref _productDescription, productDescription, "ProductDescription");
        }

        /// <summary>
        /// Copies the delegate into a local before the null test so a concurrent unsubscribe cannot
        /// null it between test and call; a null name raises nothing.
        /// </summary>
        protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (propertyName != null)
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                if (handler != null)
                    handler(this, new System.ComponentModel.PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Stores the value and raises PropertyChanged only when Object.Equals reports a
        /// difference, returning whether anything changed. Decimals compare by value, so replacing
        /// 2.0 with 2.00 returns false and keeps 2.0.
        /// </summary>
        protected bool SetValue<T>(ref T store, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null)
        {
            if (!Object.Equals(store, value))
            {
                store = value;
                RaisePropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Compares references only, so two distinct objects with equal contents still count as a
        /// change.
        /// </summary>
        protected bool SetValueRef<T>(ref T store, T value, [System.Runtime.CompilerServices.CallerMemberName] string propertyName = null) where T : class
        {
            if (!Object.ReferenceEquals(store, value))
            {
                store = value;
                RaisePropertyChanged(propertyName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Copies the stored fields one to one into the Receiver_General line type; metadata goes
        /// as the document's XML text and each extra field through its own ToReceiverGeneral into
        /// an array, null staying null. SuppliedQuantity and the totals are not copied.
        /// </summary>
        internal Valtatia.SMSOrders.Receiver_General.SMSOrderItem ToReceiverGeneral()
        {
            return new Valtatia.SMSOrders.Receiver_General.SMSOrderItem
            {
                ProductID = _productId,
                ProductCode = _productCode,
                ProductDescription = _productDescription,
                ItemType = _itemType,
                Qty = _qty,
                ItemNotes = _itemNotes,
                PriceExTax = _priceExTax,
                SpotlessLineNum = _spotlessLineNum,
                HasBeenPicked = _hasBeenPicked,
                PickedCount = _pickedCount,
                PickedWeight = _pickedWeight,
                PriceChangeReason = _priceChangeReason,
                OrderDetailsID = _orderDetailsId,
                WeightBased = _weightBased,
                AccuracyDigits = _accuracyDigits,
                Taxable = _taxable,
                OrdersDetailOnlineLineID = _ordersDetailOnlineLineId,
                ExternalOrderLineID = _externalOrderLineId,
                MetaData = MetaData == null ? (string)null : MetaData.ToString(),
                ExtraFields = (ExtraFields == null ? null : ExtraFields.Select(x => x.ToReceiverGeneral()).ToArray()),
            };
        }


        /// <summary>
        /// Same mapping for the Receiver_Spotless type, differing only in the conversion each extra
        /// field goes through; a new field belongs here, in ToReceiverGeneral and in Clone.
        /// </summary>
        internal Valtatia.SMSOrders.Receiver_Spotless.SMSOrderItem ToReceiverSpotless()
        {
            return new Valtatia.SMSOrders.Receiver_Spotless.SMSOrderItem
            {
                ProductID = _productId,
                ProductCode = _productCode,
                ProductDescription = _productDescription,
                ItemType = _itemType,
                Qty = _qty,
                ItemNotes = _itemNotes,
                PriceExTax = _priceExTax,
                SpotlessLineNum = _spotlessLineNum,
                HasBeenPicked = _hasBeenPicked,
                PickedCount = _pickedCount,
                PickedWeight = _pickedWeight,
                PriceChangeReason = _priceChangeReason,
                OrderDetailsID = _orderDetailsId,
                WeightBased = _weightBased,
                AccuracyDigits = _accuracyDigits,
                Taxable = _taxable,
                OrdersDetailOnlineLineID = _ordersDetailOnlineLineId,
                ExternalOrderLineID = _externalOrderLineId,
                MetaData = MetaData == null ? (string)null : MetaData.ToString(),
                ExtraFields = (ExtraFields == null ? null : ExtraFields.Select(x => x.ToReceiverSpotless()).ToArray()),
            };
        }

    }
}
