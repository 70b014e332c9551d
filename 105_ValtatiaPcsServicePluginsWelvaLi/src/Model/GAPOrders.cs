/*
 * Models purchase orders as mutable data holders with three levels: a collection wrapper, a single
 * order, and a wrapper around an order's detail lines. GAPOrders carries a list of GAPOrder plus a
 * type string and a totalCount that is stored separately, not computed. Each GAPOrder carries
 * identifiers, status codes, paired UTC/local timestamps, mail fields, supplier and store values,
 * cost totals and its own list of GAPOrderDetail. GAPOrderDetails wraps a detail list on its own.
 * Every property is a plain get/set with no validation. GAPOrder and GAPOrderDetails start with an
 * empty detail list, but GAPOrders starts with a null order list.
 */
using System.Collections.Generic;

namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{

    /// <summary>
    /// Wraps a batch of orders together with a count and a type label.
    /// </summary>
    public class GAPOrders
    {
        string _type;
        /// <summary>
        /// Unlike the detail lists elsewhere in this file, this list is not created by the
        /// constructor.
        /// </summary>
        List<GAPOrder> _list;
        int _totalCount;

        /// <summary>
        /// The constructor does no work, so list is null on a new instance and callers must assign
        /// a list before they add orders.
        /// </summary>
        public GAPOrders()
        {
        }

        public string type
        {
            get
            {
                return _type;
            }
            set
            {
                _type = value;
            }
        }
        /// <summary>
        /// The setter stores the caller's list reference, not a copy. Later changes made through
        /// either reference show up in both.
        /// </summary>
        public List<GAPOrder> list
        {
            get
            {
                return _list;
            }
            set
            {
                _list = value;
            }
        }
        /// <summary>
        /// This count is not derived from list.Count. For example, a list of 20 orders can sit
        /// beside a totalCount of 150, so the count can describe a larger set than the list holds.
        /// </summary>
        public int totalCount
        {
            get
            {
                return _totalCount;
            }
            set
            {
                _totalCount = value;
            }
        }
    }

    /// <summary>
    /// One order, with its header values and its detail lines.
    /// </summary>
    public class GAPOrder
    {
        /// <summary>
        /// The numeric ID, the GUID string and the identifier string are stored independently, and
        /// nothing here checks that they agree.
        /// </summary>
        int _orderID;
        string _orderGuid;
        string _orderIdentifier;
        /// <summary>
        /// backToBack, attachedToInvoice and autoOrder are ints, not bools. Any int is accepted,
        /// and their meanings are not defined in this class.
        /// </summary>
        int _backToBack;
        /// <summary>
        /// The status is a raw int with no enum or range check, and a new order starts at 0.
        /// </summary>
        int _status;
        /// <summary>
        /// Each UTC/local pair, such as created and createdLocal, is stored as two independent
        /// values. Setting one does not convert or update the other, and both start at
        /// DateTime.MinValue.
        /// </summary>
        System.DateTime _created;
        System.DateTime _createdLocal;
        string _createdByUser;
        int _storeID;
        int _attachedToInvoice;
        string _supplierIdentifier;
        string _supplierIdentifierGuid;
        string _description;
        /// <summary>
        /// rows, cartons and units are not computed from details. Adding three detail lines leaves
        /// rows at whatever value was last assigned.
        /// </summary>
        int _rows;
        int _cartons;
        int _units;
        /// <summary>
        /// Assigning sent does not increment sentCount; each is set on its own.
        /// </summary>
        int _sentCount;
        System.DateTime _sent;
        System.DateTime _sentLocal;
        string _sentByUser;
        System.DateTime _updated;
        System.DateTime _updatedLocal;
        System.DateTime _dueDate;
        int _tradingPartner;
        bool _mailCarbonCopy;
        /// <summary>
        /// The address fields are single strings, stored unparsed, so a list of several recipients
        /// is kept exactly as given.
        /// </summary>
        string _mailTo;
        string _mailBcc;
        string _mailReplyTo;
        bool _liquor;
        string _summary;
        string _notes;
        bool _receiptEmailSent;
        int _autoOrder;
        int _temperatureScale;
        int _rating;
        /// <summary>
        /// These hold the last order email's ID and status as given, and nothing here updates them
        /// when an email is sent.
        /// </summary>
        string _lastOrderEmailSentId;
        string _lastOrderEmailSentStatus;
        string _supplierName;
        /// <summary>
        /// These supplier flags are plain copies held on the order, and nothing links them to a
        /// Customer instance.
        /// </summary>
        bool _supplierCartonsOnly;
        bool _supplierEnforceMinimumQuantity;
        string _storeName;
        /// <summary>
        /// The cost totals are single-precision floats, so they keep only about seven significant
        /// digits. For example, 123456.78 is stored as the nearest float value, not exactly.
        /// </summary>
        float _totalCostInc;
        float _totalPickedCostInc;
        float _totalReceivedCostInc;
        string _transportCompanyGuid;
        string _transportCompanyIdentifier;
        System.DateTime _stockReceived;
        System.DateTime _stockReceivedLocal;
        string _stockReceivedByUser;
        List<GAPOrderDetail> _details;

        /// <summary>
        /// The constructor goes through the details property to assign an empty list, so a new
        /// order can take detail lines straight away without a null check.
        /// </summary>
        public GAPOrder()
        {
            details = new List<GAPOrderDetail>();
        }

        public int orderID
        {
            get
            {
                return _orderID;
            }
            set
            {
                _orderID = value;
            }
        }
        public string orderGuid
        {
            get
            {
                return _orderGuid;
            }
            set
            {
                _orderGuid = value;
            }
        }
        public string orderIdentifier
        {
            get
            {
                return _orderIdentifier;
            }
            set
            {
                _orderIdentifier = value;
            }
        }
        public int backToBack
        {
            get
            {
                return _backToBack;
            }
            set
            {
                _backToBack = value;
            }
        }
        public int status
        {
            get
            {
                return _status;
            }
            set
            {
                _status = value;
            }
        }
        public System.DateTime created
        {
            get
            {
                return _created;
            }
            set
            {
                _created = value;
            }
        }
        public System.DateTime createdLocal
        {
            get
            {
                return _createdLocal;
            }
            set
            {
                _createdLocal = value;
            }
        }
        public string createdByUser
        {
            get
            {
                return _createdByUser;
            }
            set
            {
                _createdByUser = value;
            }
        }
        public int storeID
        {
            get
            {
                return _storeID;
            }
            set
            {
                _storeID = value;
            }
        }
        public int attachedToInvoice
        {
            get
            {
                return _attachedToInvoice;
            }
            set
            {
                _attachedToInvoice = value;
            }
        }
        public string supplierIdentifier
        {
            get
            {
                return _supplierIdentifier;
            }
            set
            {
                _supplierIdentifier = value;
            }
        }
        public string supplierIdentifierGuid
        {
            get
            {
                return _supplierIdentifierGuid;
            }
            set
            {
                _supplierIdentifierGuid = value;
            }
        }
        public string description
        {
            get
            {
                return _description;
            }
            set
            {
                _description = value;
            }
        }
        public int rows
        {
            get
            {
                return _rows;
            }
            set
            {
                _rows = value;
            }
        }
        public int cartons
        {
            get
            {
                return _cartons;
            }
            set
            {
                _cartons = value;
            }
        }
        public int units
        {
            get
            {
                return _units;
            }
            set
            {
                _units = value;
            }
        }
        public int sentCount
        {
            get
            {
                return _sentCount;
            }
            set
            {
                _sentCount = value;
            }
        }
        public System.DateTime sent
        {
            get
            {
                return _sent;
            }
            set
            {
                _sent = value;
            }
        }
        public System.DateTime sentLocal
        {
            get
            {
                return _sentLocal;
            }
            set
            {
                _sentLocal = value;
            }
        }
        public string sentByUser
        {
            get
            {
                return _sentByUser;
            }
            set
            {
                _sentByUser = value;
            }
        }
        public System.DateTime updated
        {
            get
            {
                return _updated;
            }
            set
            {
                _updated = value;
            }
        }
        public System.DateTime updatedLocal
        {
            get
            {
                return _updatedLocal;
            }
            set
            {
                _updatedLocal = value;
            }
        }
        public System.DateTime dueDate
        {
            get
            {
                return _dueDate;
            }
            set
            {
                _dueDate = value;
            }
        }
        public int tradingPartner
        {
            get
            {
                return _tradingPartner;
            }
            set
            {
                _tradingPartner = value;
            }
        }
        public bool mailCarbonCopy
        {
            get
            {
                return _mailCarbonCopy;
            }
            set
            {
                _mailCarbonCopy = value;
            }
        }
        public string mailTo
        {
            get
            {
                return _mailTo;
            }
            set
            {
                _mailTo = value;
            }
        }
        public string mailBcc
        {
            get
            {
                return _mailBcc;
            }
            set
            {
                _mailBcc = value;
            }
        }
        public string mailReplyTo
        {
            get
            {
                return _mailReplyTo;
            }
            set
            {
                _mailReplyTo = value;
            }
        }
        public bool liquor
        {
            get
            {
                return _liquor;
            }
            set
            {
                _liquor = value;
            }
        }
        public string summary
        {
            get
            {
                return _summary;
            }
            set
            {
                _summary = value;
            }
        }
        public string notes
        {
            get
            {
                return _notes;
            }
            set
            {
                _notes = value;
            }
        }
        public bool receiptEmailSent
        {
            get
            {
                return _receiptEmailSent;
            }
            set
            {
                _receiptEmailSent = value;
            }
        }
        public int autoOrder
        {
            get
            {
                return _autoOrder;
            }
            set
            {
                _autoOrder = value;
            }
        }
        public int temperatureScale
        {
            get
            {
                return _temperatureScale;
            }
            set
            {
                _temperatureScale = value;
            }
        }
        public int rating
        {
            get
            {
                return _rating;
            }
            set
            {
                _rating = value;
            }
        }
        public string lastOrderEmailSentId
        {
            get
            {
                return _lastOrderEmailSentId;
            }
            set
            {
                _lastOrderEmailSentId = value;
            }
        }
        public string lastOrderEmailSentStatus
        {
            get
            {
                return _lastOrderEmailSentStatus;
            }
            set
            {
                _lastOrderEmailSentStatus = value;
            }
        }
        public string supplierName
        {
            get
            {
                return _supplierName;
            }
            set
            {
                _supplierName = value;
            }
        }
        public bool supplierCartonsOnly
        {
            get
            {
                return _supplierCartonsOnly;
            }
            set
            {
                _supplierCartonsOnly = value;
            }
        }
        public bool supplierEnforceMinimumQuantity
        {
            get
            {
                return _supplierEnforceMinimumQuantity;
            }
            set
            {
                _supplierEnforceMinimumQuantity = value;
            }
        }
        public string storeName
        {
            get
            {
                return _storeName;
            }
            set
            {
                _storeName = value;
            }
        }
        public float totalCostInc
        {
            get
            {
                return _totalCostInc;
            }
            set
            {
                _totalCostInc = value;
            }
        }
        public float totalPickedCostInc
        {
            get
            {
                return _totalPickedCostInc;
            }
            set
            {
                _totalPickedCostInc = value;
            }
        }
        public float totalReceivedCostInc
        {
            get
            {
                return _totalReceivedCostInc;
            }
            set
            {
                _totalReceivedCostInc = value;
            }
        }
        public string transportCompanyGuid
        {
            get
            {
                return _transportCompanyGuid;
            }
            set
            {
                _transportCompanyGuid = value;
            }
        }
        public string transportCompanyIdentifier
        {
            get
            {
                return _transportCompanyIdentifier;
            }
            set
            {
                _transportCompanyIdentifier = value;
            }
        }
        public System.DateTime stockReceived
        {
            get
            {
                return _stockReceived;
            }
            set
            {
                _stockReceived = value;
            }
        }
        public System.DateTime stockReceivedLocal
        {
            get
            {
                return _stockReceivedLocal;
            }
            set
            {
                _stockReceivedLocal = value;
            }
        }
        public string stockReceivedByUser
        {
            get
            {
                return _stockReceivedByUser;
            }
            set
            {
                _stockReceivedByUser = value;
            }
        }
        /// <summary>
        /// The setter accepts null and replaces the reference without copying, which undoes the
        /// empty-list guarantee from the constructor.
        /// </summary>
        public List<GAPOrderDetail> details
        {
            get
            {
                return _details;
            }
            set
            {
                _details = value;
            }
        }
    }

    /// <summary>
    /// Wraps a detail-line list on its own, without an order header.
    /// </summary>
    public class GAPOrderDetails
    {
        List<GAPOrderDetail> _details;

        /// <summary>
        /// Like GAPOrder, this starts with an empty list rather than null.
        /// </summary>
        public GAPOrderDetails()
        {
            details = new List<GAPOrderDetail>();
        }

        /// <summary>
        /// Assigning here stores the caller's list reference directly, and assigning null is
        /// allowed.
        /// </summary>
        public List<GAPOrderDetail> details
        {
            get
            {
                return _details;
            }
            set
            {
                _details = value;
            }
        }
    }

}
