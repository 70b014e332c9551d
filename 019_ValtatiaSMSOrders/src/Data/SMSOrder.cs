/*
 * Holds an order and its name/value extra fields as serializable objects that raise
 * PropertyChanged, and converts them into the matching Receiver_General and Receiver_Spotless
 * types. Every property setter goes through SetValue or SetValueRef, which store the new value and
 * notify only when it differs from the old one. Clone produces a copy whose order items, delivery
 * details and extra fields are cloned too, and the two To... methods copy the same fields into the
 * receiver classes, turning lists into arrays. The event accessors update the shared delegate
 * field with a compare-and-swap loop, so concurrent subscribes and unsubscribes don't overwrite
 * each other.
 */
using System;
using System.ComponentModel;
using System.Collections.Generic;
using System.Diagnostics;
using System.Linq;
using System.Runtime.Serialization;

namespace Valtatia.SMSOrders.Data {

/// <summary>
/// DebuggerStepThrough makes the debugger step over this class's members instead of into them, so a
/// breakpoint is needed to stop inside a setter or Clone.
/// </summary>
[Serializable()]
[DataContract(Namespace = "http://valtatia.example/SMSOrders/Data", Name="SMSOrder")]
[DebuggerStepThrough()]
public class SMSOrder : INotifyPropertyChanged {
    
    /// <summary>
    /// Backing delegate for PropertyChanged; it is written only by the event accessors through
    /// Interlocked.CompareExchange and is read once per notification by RaisePropertyChanged.
    /// </summary>
    private PropertyChangedEventHandler PropertyChangedEvent;
    
    private int _orderId;
    
    private int _employeeId;
    
    private int _customerId;
    
    private Nullable<int> _salesRepId;
    
    private System.DateTime _orderDate;
    
    private string _orderNumber;
    
    private string _orderNote;
    
    /// <summary>
    /// Not set by the constructor, so it stays default(DateTime), which is DateTime.MinValue, until
    /// assigned.
    /// </summary>
    private System.DateTime _despatchDate;
    
    private string _deliveryInstructions;
    
    private bool _useSpecifiedPrice;
    
    private string _orderSource;
    
    private string _orderCreationSource;
    
    private bool _active;
    
    private string _invoiceNumber;
    
    private Nullable<int> _orderLocationId;
    
    private bool _isPickup;
    
    private Nullable<decimal> _orderPickedTotalExTax;
    
    /// <summary>
    /// Starts as null, while the ex-tax total starts at 0M, so a new order reports the two totals
    /// differently.
    /// </summary>
    private Nullable<decimal> _orderPickedTotalIncTax;
    
    private Nullable<int> _freightCompanyId;
    
    private string _externalOrderId;

    private string _pickUpLocation;

    private bool _orderPoReceiveConfirmed;

    /// <summary>
    /// The constructor makes this list non-null, and Clone and both conversions call Select on it
    /// directly, so they need it non-null with no null elements; the same applies to _extraFields.
    /// </summary>
    private List<SMSOrderItem> _orderItems;
    
    /// <summary>
    /// Null until assigned; Clone and the conversions use ?. on it, so a missing delivery stays
    /// null in the copy.
    /// </summary>
    private SMSOrderDelivery _deliveryDetails;
    
    private List<SMSExtraField> _extraFields;

    /// <summary>
    /// Field initialisation happens here, and the object initialisers in Clone run after it and
    /// overwrite these values. When DataContractSerializer deserializes an instance it doesn't run
    /// this constructor, so members absent from the input keep type defaults (null lists, 0 ids),
    /// not these.
    /// </summary>
    public SMSOrder() : base() {
        this._orderId = -1;
        this._employeeId = -1;
        this._customerId = -1;
        this._orderDate = System.DateTime.Now;
        this._orderNumber = string.Empty;
        this._orderNote = string.Empty;
        this._deliveryInstructions = string.Empty;
        this._useSpecifiedPrice = false;
        this._orderSource = "SMS_Approve";
        this._orderCreationSource = "Unknown";
        this._active = true;
        this._orderPickedTotalExTax = 0M;
        this._orderItems = new List<SMSOrderItem>();
        this._extraFields = new List<SMSExtraField>();
    }

    /// <summary>
    /// Lock-free subscribe: take a snapshot, combine the new handler with it, and swap it in only
    /// if the field still holds the snapshot; if another thread changed it first, CompareExchange
    /// returns that newer value and the loop retries with it, so neither handler is lost.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
        add {
            PropertyChangedEventHandler handler = this.PropertyChangedEvent;
            PropertyChangedEventHandler propertyChanged;
            do {
                propertyChanged = handler;
                PropertyChangedEventHandler d = (PropertyChangedEventHandler)Delegate.Combine(propertyChanged, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, d, propertyChanged);
            }
            while ((object)handler != propertyChanged);
        }
        // Same retry loop using Delegate.Remove; removing a handler that isn't subscribed leaves
        // the list unchanged, and removing the last one sets the field to null.
        remove {
            PropertyChangedEventHandler handler = this.PropertyChangedEvent;
            PropertyChangedEventHandler propertyChanged;
            do {
                propertyChanged = handler;
                PropertyChangedEventHandler d = (PropertyChangedEventHandler)Delegate.Remove(propertyChanged, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, d, propertyChanged);
            }
            while ((object)handler != propertyChanged);
        }
    }
    
    /// <summary>
    /// Assigning the value already stored raises no PropertyChanged; this holds for every scalar
    /// property below.
    /// </summary>
    [DataMember()]
    public int OrderID {
        get {
            return this._orderId;
        }
        set {
            SetValue(ref _orderId, value, nameof(OrderID));
        }
    }
    
    [DataMember()]
    public int EmployeeID {
        get {
            return this._employeeId;
        }
        set {
            SetValue(ref _employeeId, value, nameof(EmployeeID));
        }
    }
    
    [DataMember()]
    public int CustomerID {
        get {
            return this._customerId;
        }
        set {
            SetValue(ref _customerId, value, nameof(CustomerID));
        }
    }
    
    /// <summary>
    /// Nullable values are compared after boxing, so null to null is no change, while null to 5 or
    /// 5 to null stores and notifies.
    /// </summary>
    [DataMember()]
    public Nullable<int> SalesRepID {
        get {
            return this._salesRepId;
        }
        set {
            SetValue(ref _salesRepId, value, nameof(SalesRepID));
        }
    }
    
    /// <summary>
    /// DateTime equality compares ticks only, so assigning the same instant with a different Kind
    /// is treated as unchanged and keeps the old Kind.
    /// </summary>
    [DataMember()]
    public System.DateTime OrderDate {
        get {
            return this._orderDate;
        }
        set {
            SetValue(ref _orderDate, value, nameof(OrderDate));
        }
    }

    /// <summary>
    /// Strings compare by ordinal value, so "abc" to "ABC" notifies but assigning an equal new
    /// string instance does not.
    /// </summary>
    [DataMember()]
    public string OrderNumber {
        get {
            return this._orderNumber;
        }
        set {
            SetValue(ref _orderNumber, value, nameof(OrderNumber));
        }
    }
    
    [DataMember()]
    public string OrderNote {
        get {
            return this._orderNote;
        }
        set {
            SetValue(ref _orderNote, value, nameof(OrderNote));
        }
    }
    
    [DataMember()]
    public System.DateTime DespatchDate {
        get {
            return this._despatchDate;
        }
        set {
            SetValue(ref _despatchDate, value, nameof(DespatchDate));
        }
    }
    
    [DataMember()]
    public string DeliveryInstructions {
        get {
            return this._deliveryInstructions;
        }
        set {
            SetValue(ref _deliveryInstructions, value, nameof(DeliveryInstructions));
        }
    }
    
    [DataMember()]
    public bool UseSpecifiedPrice {
        get {
            return this._useSpecifiedPrice;
        }
        set {
            SetValue(ref _useSpecifiedPrice, value, nameof(UseSpecifiedPrice));
        }
    }

    [DataMember()]
    public bool OrderPOReceiveConfirmed
    {
        get
        {
            return this._orderPoReceiveConfirmed;
        }
        set
        {
            SetValue(ref _orderPoReceiveConfirmed, value, nameof(OrderPOReceiveConfirmed));
        }
    }

    [DataMember()]
    public string OrderSource
    {
        get
        {
            return this._orderSource;
        }
        set
        {
            SetValue(ref _orderSource, value, nameof(OrderSource));
        }
    }
    
    [DataMember()]
    public string OrderCreationSource {
        get {
            return this._orderCreationSource;
        }
        set {
            SetValue(ref _orderCreationSource, value, nameof(OrderCreationSource));
        }
    }
    
    [DataMember()]
    public bool Active {
        get {
            return this._active;
        }
        set {
            SetValue(ref _active, value, nameof(Active));
        }
    }
    
    [DataMember()]
    public string InvoiceNumber {
        get {
            return this._invoiceNumber;
        }
        set {
            SetValue(ref _invoiceNumber, value, nameof(InvoiceNumber));
        }
    }
    
    [DataMember()]
    public System.Nullable<int> OrderLocationID {
        get {
            return this._orderLocationId;
        }
        set {
            SetValue(ref _orderLocationId, value, nameof(OrderLocationID));
        }
    }
    
    [DataMember()]
    public bool IsPickup {
        get {
            return this._isPickup;
        }
        set {
            SetValue(ref _isPickup, value, nameof(IsPickup));
        }
    }
    
    /// <summary>
    /// Decimal equality ignores scale, so setting 1.00M when 1.0M is stored counts as unchanged and
    /// keeps 1.0M.
    /// </summary>
    [DataMember()]
    public Nullable<decimal> OrderPickedTotalExTax {
        get {
            return this._orderPickedTotalExTax;
        }
        set {
            SetValue(ref _orderPickedTotalExTax, value, nameof(OrderPickedTotalExTax));
        }
    }
    
    [DataMember()]
    public Nullable<decimal> OrderPickedTotalIncTax {
        get {
            return this._orderPickedTotalIncTax;
        }
        set {
            SetValue(ref _orderPickedTotalIncTax, value, nameof(OrderPickedTotalIncTax));
        }
    }
    
    [DataMember()]
    public Nullable<int> FreightCompanyID {
        get {
            return this._freightCompanyId;
        }
        set {
            SetValue(ref _freightCompanyId, value, nameof(FreightCompanyID));
        }
    }
    
    [DataMember()]
    public string ExternalOrderID {
        get {
            return this._externalOrderId;
        }
        set {
            SetValue(ref _externalOrderId, value, nameof(ExternalOrderID));
        }
    }

    /// <summary>
    /// Compared by reference through SetValueRef: adding or removing items in the current list
    /// raises nothing, while assigning a different list holding the same items raises OrderItems.
    /// </summary>
    [DataMember()]
    public List<SMSOrderItem> OrderItems {
        get {
            return this._orderItems;
        }
        set {
            SetValueRef(ref _orderItems, value, nameof(OrderItems));
        }
    }
    
    /// <summary>
    /// Reference comparison as well, so changing a property on the current delivery object raises
    /// nothing here.
    /// </summary>
    [DataMember()]
    public SMSOrderDelivery DeliveryDetails {
        get {
            return this._deliveryDetails;
        }
        set {
            SetValueRef(ref _deliveryDetails, value, nameof(DeliveryDetails));
        }
    }

    [DataMember()]
    public string PickUpLocation
    {
        get
        {
            return this._pickUpLocation;
        }
        set
        {
            SetValue(ref _pickUpLocation, value, nameof(PickUpLocation));
        }
    }


    [DataMember()]
    public List<SMSExtraField> ExtraFields {
        get {
            return this._extraFields;
        }
        set {
            SetValueRef(ref _extraFields, value, nameof(ExtraFields));
        }
    }
    
    /// <summary>
    /// Fields are copied directly, so no PropertyChanged fires and the copy starts with no
    /// subscribers. Strings and nullable values are immutable and can be shared; only the nested
    /// objects are cloned below.
    /// </summary>
    public SMSOrder Clone() {
        SMSOrder ret = new SMSOrder() {
            _orderId = this._orderId,
            _employeeId = this._employeeId,
            _customerId = this._customerId,
            _salesRepId = this._salesRepId,
            _orderDate = this._orderDate,
            _orderNumber = this._orderNumber,
            _orderNote = this._orderNote,
            _despatchDate = this._despatchDate,
            _deliveryInstructions = this._deliveryInstructions,
            _useSpecifiedPrice = this._useSpecifiedPrice,
            _orderSource = this._orderSource,
            _orderCreationSource = this._orderCreationSource,
            _active = this._active,
            _invoiceNumber = this._invoiceNumber,
            _orderLocationId = this._orderLocationId,
            _isPickup = this._isPickup,
            _orderPickedTotalExTax = this._orderPickedTotalExTax,
            _orderPickedTotalIncTax = this._orderPickedTotalIncTax,
            _freightCompanyId = this._freightCompanyId,
            _externalOrderId = this._externalOrderId,
            _pickUpLocation = this._pickUpLocation,
            _orderPoReceiveConfirmed = this._orderPoReceiveConfirmed
        };
        // Replaces the empty list made by the constructor with clones of each item, so edits to
        // the copy's items don't reach the original; an empty list gives an empty list.
        ret._orderItems = _orderItems.Select(x => x.Clone()).ToList();
        // A null delivery gives null in the copy rather than throwing.
        ret._deliveryDetails = _deliveryDetails?.Clone();
        ret._extraFields = _extraFields.Select(x => x.Clone()).ToList();
        return ret;
    }

    /// <summary>
    /// Shows the id and order number, e.g. a new order gives "-1: " because the number starts
    /// empty.
    /// </summary>
    public override string ToString() {
        return String.Format("{0}: {1}", _orderId, _orderNumber);
    }
    
    /// <summary>
    /// Reading the field into a local first means a handler removed on another thread between the
    /// null check and the call can't make the invocation hit null. A null name raises nothing.
    /// </summary>
    protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName()] string propertyName=null) {
        PropertyChangedEventHandler propertyChanged = PropertyChangedEvent;
        if (propertyName != null) {
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// object.Equals boxes both values and uses the type's own Equals, so value types and strings
    /// compare by content. The store is written before notifying, so a handler that reads the
    /// property sees the new value; the result tells the caller whether anything changed.
    /// </summary>
    protected bool SetValue<T>(ref T store, T value, [System.Runtime.CompilerServices.CallerMemberName()] string propertyName=null) {
        if (!object.Equals(store, value)) {
            store = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        } else {
            return false;
        }
    }
    /// <summary>
    /// The class constraint and ReferenceEquals make this an identity test, so two distinct but
    /// equal objects count as a change; this is the setter path for the list and delivery
    /// properties.
    /// </summary>
    protected bool SetValueRef<T>(ref T store, T value, [System.Runtime.CompilerServices.CallerMemberName()] string propertyName=null) where T: class {
        if (!object.ReferenceEquals(store, value)) {
            store = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Builds a new receiver object from the fields without changing this order or raising events;
    /// nested objects are converted by their own ToReceiverGeneral.
    /// </summary>
    internal Receiver_General.SMSOrder ToReceiverGeneral() {
        var ret = new Receiver_General.SMSOrder() {
            OrderID = this._orderId,
            EmployeeID = this._employeeId,
            CustomerID = this._customerId,
            SalesRepID = this._salesRepId,
            OrderDate = this._orderDate,
            OrderNumber = this._orderNumber,
            OrderNote = this._orderNote,
            DespatchDate = this._despatchDate,
            DeliveryInstructions = this._deliveryInstructions,
            UseSpecifiedPrice = this._useSpecifiedPrice,
            OrderSource = this._orderSource,
            OrderCreationSource = this._orderCreationSource,
            Active = this._active,
            InvoiceNumber = this._invoiceNumber,
            OrderLocationID = this._orderLocationId,
            IsPickup = this._isPickup,
            OrderPickedTotalExTax = this._orderPickedTotalExTax,
            OrderPickedTotalIncTax = this._orderPickedTotalIncTax,
            FreightCompanyID = this._freightCompanyId,
            ExternalOrderID = this._externalOrderId,
            PickUpLocation = this._pickUpLocation,
            OrderPOReceiveConfirmed = this._orderPoReceiveConfirmed
        };
        // Each item is converted in list order into an array; an empty list gives an empty array.
        ret.OrderItems = _orderItems.Select(x => x.ToReceiverGeneral()).ToArray();
        ret.DeliveryDetails = _deliveryDetails?.ToReceiverGeneral();
        ret.ExtraFields = _extraFields.Select(x => x.ToReceiverGeneral()).ToArray();
        return ret;
    }

    /// <summary>
    /// Copies the same field set as ToReceiverGeneral, so a field added to the order must be added
    /// to both methods to reach both receivers.
    /// </summary>
    internal Receiver_Spotless.SMSOrder ToReceiverSpotless() {
        var ret = new Receiver_Spotless.SMSOrder() {
            OrderID = this._orderId,
            EmployeeID = this._employeeId,
            CustomerID = this._customerId,
            SalesRepID = this._salesRepId,
            OrderDate = this._orderDate,
            OrderNumber = this._orderNumber,
            OrderNote = this._orderNote,
            DespatchDate = this._despatchDate,
            DeliveryInstructions = this._deliveryInstructions,
            UseSpecifiedPrice = this._useSpecifiedPrice,
            OrderSource = this._orderSource,
            OrderCreationSource = this._orderCreationSource,
            Active = this._active,
            InvoiceNumber = this._invoiceNumber,
            OrderLocationID = this._orderLocationId,
            IsPickup = this._isPickup,
            OrderPickedTotalExTax = this._orderPickedTotalExTax,
            OrderPickedTotalIncTax = this._orderPickedTotalIncTax,
            FreightCompanyID = this._freightCompanyId,
            ExternalOrderID = this._externalOrderId,
            PickUpLocation = this._pickUpLocation,
            OrderPOReceiveConfirmed = this._orderPoReceiveConfirmed
        };
        ret.OrderItems = _orderItems.Select(x => x.ToReceiverSpotless()).ToArray();
        ret.DeliveryDetails = _deliveryDetails?.ToReceiverSpotless();
        ret.ExtraFields = _extraFields.Select(x => x.ToReceiverSpotless()).ToArray();
        return ret;
    }

}

/// <summary>
/// A name/value pair attached to an order; the parameterless constructor leaves both strings null.
/// </summary>
[Serializable()]
[DataContract(Namespace = "http://valtatia.example/SMSOrders/Data", Name="SMSExtraField")]
public class SMSExtraField : INotifyPropertyChanged {
    
    private PropertyChangedEventHandler PropertyChangedEvent;
    
    private string _fieldName;
    
    private string _fieldValue;
    
    /// <summary>
    /// Same compare-and-swap subscription as SMSOrder, so handlers added concurrently aren't lost.
    /// </summary>
    public event PropertyChangedEventHandler PropertyChanged {
        add {
            PropertyChangedEventHandler handler = this.PropertyChangedEvent;
            PropertyChangedEventHandler propertyChanged;
            do {
                propertyChanged = handler;
                PropertyChangedEventHandler d = (PropertyChangedEventHandler)Delegate.Combine(propertyChanged, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, d, propertyChanged);
            }
            while ((object)handler != propertyChanged);
        }
        remove {
            PropertyChangedEventHandler handler = this.PropertyChangedEvent;
            PropertyChangedEventHandler propertyChanged;
            do {
                propertyChanged = handler;
                PropertyChangedEventHandler d = (PropertyChangedEventHandler)Delegate.Remove(propertyChanged, value);
                handler = System.Threading.Interlocked.CompareExchange(ref this.PropertyChangedEvent, d, propertyChanged);
            }
            while ((object)handler != propertyChanged);
        }
    }
    
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string FieldName {
        get {
            return this._fieldName;
        }
        set {
            SetValue(ref _fieldName, value, nameof(FieldName));
        }
    }
    
    [System.Runtime.Serialization.DataMemberAttribute()]
    public string FieldValue {
        get {
            return this._fieldValue;
        }
        set {
            SetValue(ref _fieldValue, value, nameof(FieldValue));
        }
    }

    /// <summary>
    /// Reads through the getters but writes the fields directly, so the copy raises nothing and has
    /// no subscribers.
    /// </summary>
    public SMSExtraField Clone() {
        return new SMSExtraField() {
            _fieldName = this.FieldName,
            _fieldValue = this.FieldValue
        };
    }

    public SMSExtraField() {
        
    }
    
    /// <summary>
    /// Sets the fields directly, so no notification is raised while constructing.
    /// </summary>
    public SMSExtraField(string fieldName, string fieldValue) {
        this._fieldName = fieldName;
        this._fieldValue = fieldValue;
    }

    /// <summary>
    /// String.Format prints null arguments as empty, so an instance from the parameterless
    /// constructor shows " = ", and "Colour"/"Red" shows "Colour = Red".
    /// </summary>
    public override string ToString() {
        return String.Format("{0} = {1}", _fieldName, _fieldValue);
    }

    protected void RaisePropertyChanged([System.Runtime.CompilerServices.CallerMemberName()] string propertyName=null) {
        PropertyChangedEventHandler propertyChanged = PropertyChangedEvent;
        if (propertyName != null) {
            if ((propertyChanged != null)) {
                propertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
    /// <summary>
    /// Same rule as in SMSOrder: store and notify only when object.Equals reports a difference,
    /// returning true in that case.
    /// </summary>
    protected bool SetValue<T>(ref T store, T value, [System.Runtime.CompilerServices.CallerMemberName()] string propertyName=null) {
        if (!object.Equals(store, value)) {
            store = value;
            this.RaisePropertyChanged(propertyName);
            return true;
        } else {
            return false;
        }
    }

    /// <summary>
    /// Copies the pair into a new receiver object; null name or value is copied as null.
    /// </summary>
    internal Receiver_General.SMSExtraField ToReceiverGeneral() {
        return new Receiver_General.SMSExtraField() {
            FieldName = this._fieldName,
            FieldValue = this._fieldValue
        };
    }

    /// <summary>
    /// Same copy for the Receiver_Spotless type; this object is left unchanged.
    /// </summary>
    internal Receiver_Spotless.SMSExtraField ToReceiverSpotless() {
        return new Receiver_Spotless.SMSExtraField() {
            FieldName = this._fieldName,
            FieldValue = this._fieldValue
        };
    }
}

}
