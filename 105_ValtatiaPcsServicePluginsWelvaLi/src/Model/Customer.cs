/*
 * Holds one customer record as a plain mutable object, with no behaviour beyond storing and
 * returning values. Every property is a direct get/set pair over its private field, so callers can
 * assign any value, including null strings, zero integers and default dates. The only link to
 * another type is primaryContact, which holds a CustomerPrimarycontact. Nothing here keeps that
 * object in step with the separate primaryContactGuid and primaryContactID strings.
 */
using System;

namespace Valtatia.PcsServicePlugins.WelvaLix.Model
{
    public class Customer
    {
        /// <summary>
        /// id, identifier and identifierGuid are three independent strings. Nothing here checks
        /// their format or keeps them consistent with one another.
        /// </summary>
        string _id;
        string _identifier;
        /// <summary>
        /// The GUID is kept as a string, not parsed, so a malformed value is stored unchanged.
        /// </summary>
        string _identifierGuid;
        string _code;
        string _name;
        /// <summary>
        /// Each bool flag is false on a new instance until a caller sets it.
        /// </summary>
        bool _fuelSupplier;
        bool _isSupplier;
        bool _isHostedSupplier;
        string _accountCode;
        string _orderEmail;
        bool _showOrderCost;
        bool _sendReceipt;
        /// <summary>
        /// These two strings are not derived from _primaryContact, so changing the contact object
        /// leaves them untouched.
        /// </summary>
        string _primaryContactGuid;
        string _primaryContactID;
        string _abn;
        /// <summary>
        /// The three rebate fields accept any int and start at 0. Their meanings are not defined in
        /// this class.
        /// </summary>
        int _rebateType;
        int _rebateFrequency;
        int _rebateSource;
        bool _cartonsOnly;
        bool _enforceMinimumQuantity;
        bool _deleted;
        /// <summary>
        /// This stays null until assigned, so code that reads contact details through it must check
        /// for null first.
        /// </summary>
        CustomerPrimarycontact _primaryContact;
        /// <summary>
        /// An unset value is default(DateTime), which is DateTime.MinValue, not the current time.
        /// </summary>
        DateTime _updated;
        bool _isHost;
        /// <summary>
        /// Constructor
        /// </summary>
        public Customer()
        {
            /*No implementation*/
        }

        /// <summary>
        /// The setter stores the value with no validation or trimming, so an empty string and null
        /// are kept as distinct values.
        /// </summary>
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        public string identifier
        {
            get { return _identifier; }
            set { _identifier = value; }
        }
        public string identifierGuid
        {
            get { return _identifierGuid; }
            set { _identifierGuid = value; }
        }
        public string code
        {
            get { return _code; }
            set { _code = value; }
        }
        public string name
        {
            get { return _name; }
            set { _name = value; }
        }
        public bool fuelSupplier
        {
            get { return _fuelSupplier; }
            set { _fuelSupplier = value; }
        }
        public bool isSupplier
        {
            get { return _isSupplier; }
            set { _isSupplier = value; }
        }
        public bool isHostedSupplier
        {
            get { return _isHostedSupplier; }
            set { _isHostedSupplier = value; }
        }

        public string accountCode
        {
            get { return _accountCode; }
            set { _accountCode = value; }
        }

        public string orderEmail
        {
            get { return _orderEmail; }
            set { _orderEmail = value; }
        }
        public bool showOrderCost
        {
            get { return _showOrderCost; }
            set { _showOrderCost = value; }
        }
        public bool sendReceipt
        {
            get { return _sendReceipt; }
            set { _sendReceipt = value; }
        }
        public string primaryContactGuid
        {
            get { return _primaryContactGuid; }
            set { _primaryContactGuid = value; }
        }
        public string primaryContactID
        {
            get { return _primaryContactID; }
            set { _primaryContactID = value; }
        }
        public string abn
        {
            get { return _abn; }
            set { _abn = value; }
        }
        public int rebateType
        {
            get { return _rebateType; }
            set { _rebateType = value; }
        }
        public int rebateFrequency
        {
            get { return _rebateFrequency; }
            set { _rebateFrequency = value; }
        }
        public int rebateSource
        {
            get { return _rebateSource; }
            set { _rebateSource = value; }
        }
        public bool cartonsOnly
        {
            get { return _cartonsOnly; }
            set { _cartonsOnly = value; }
        }
        public bool enforceMinimumQuantity
        {
            get { return _enforceMinimumQuantity; }
            set { _enforceMinimumQuantity = value; }
        }
        public bool deleted
        {
            get { return _deleted; }
            set { _deleted = value; }
        }
        public CustomerPrimarycontact primaryContact
        {
            get { return _primaryContact; }
            set { _primaryContact = value; }
        }
        public DateTime updated
        {
            get { return _updated; }
            set { _updated = value; }
        }
        public bool isHost
        {
            get { return _isHost; }
            set { _isHost = value; }
        }
    }
}
