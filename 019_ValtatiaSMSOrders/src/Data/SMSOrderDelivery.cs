/*
 * Holds one order's contact, address, status-flag and payment values in a data-contract type whose
 * setters store a new value and raise PropertyChanged only when it differs from the stored one.
 * Each setter compares with Object.Equals, assigns the backing field, then calls
 * RaisePropertyChanged, which reads the delegate field that the lock-free add and remove accessors
 * maintain. Clone and the two receiver conversions copy the backing fields directly and raise no
 * events, while CopyFrom goes through the setters and notifies once per changed value. Clone,
 * Equals, CopyFrom and both conversions each list the same set of fields, so a field added to the
 * type has to be added to all five to keep them in step.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Xml.Serialization;
using System.Runtime.Serialization;
using System.Runtime.CompilerServices;


namespace Valtatia.SMSOrders.Data
{
    /// <summary>
    /// DebuggerStepThrough makes the debugger step over these members rather than into them, and
    /// under DataContract only the properties marked DataMember take part in data-contract
    /// serialization, using the contract name and namespace given here.
    /// </summary>
    [System.Diagnostics.DebuggerStepThroughAttribute()]
    [System.Runtime.Serialization.DataContractAttribute(Name = "SMSOrderDelivery", Namespace = "http://valtatia.com/SMSOrders/Data")]
    [System.SerializableAttribute()]
    public class SMSOrderDelivery : System.ComponentModel.INotifyPropertyChanged, IEquatable<SMSOrderDelivery>
    {

        /// <summary>
        /// Backing delegate for the PropertyChanged event; it is null while nobody is subscribed,
        /// and the accessors below only ever replace it with a new combined or reduced delegate.
        /// </summary>
        private System.ComponentModel.PropertyChangedEventHandler PropertyChangedEvent;

        private System.Nullable<long> _onlineOrderID;

        private string _email;

        private string _companyName;

        private string _firstName;

        private string _lastName;

        private string _address1;

        private string _address2;

        private string _city;

        private string _state;

        private string _country;

        private string _postcode;

        private string _phone;

        private bool _allowMarketing;

        private bool _completed;

        private bool _paid;

        private string _paymentReference;

        private System.Nullable<decimal> _paymentAmount;

        private string _externalIdentifier;
        
        /// <summary>
        /// Eleven of the string fields start as String.Empty so a new instance reads as blank text;
        /// _paymentReference and _externalIdentifier are not set here and start as null, as do
        /// _onlineOrderID and _paymentAmount, while the three flags start false.
        /// </summary>
        public SMSOrderDelivery()
        {
            _email = String.Empty;
            _companyName = String.Empty;
            _firstName = String.Empty;
            _lastName = String.Empty;
            _address1 = String.Empty;
            _address2 = String.Empty;
            _city = String.Empty;
            _state = String.Empty;
            _country = String.Empty;
            _postcode = String.Empty;
            _phone = String.Empty;
        }

        /// <summary>
        /// Subscribing and unsubscribing use a compare-and-swap loop instead of a lock: each pass
        /// reads the current delegate, builds the combined or reduced delegate, and publishes it
        /// only if the field still holds the value that was read. If another thread changed the
        /// field in between, CompareExchange returns that newer value, the loop test fails and the
        /// pass repeats with it, so no concurrent subscription is lost.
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
                    // Delegate.Remove returns null once the last handler goes, putting the field
                    // back into its unsubscribed state; removing a handler that was never added
                    // leaves the delegate as it was.
                    PropertyChangedEventHandler newHandler = (PropertyChangedEventHandler)System.Delegate.Remove(comparand, value);
                    handler = System.Threading.Interlocked.CompareExchange(ref PropertyChangedEvent, newHandler, comparand);
                } while (handler != comparand);
            }
        }

        /// <summary>
        /// Link to the actual order within Spotless or null if it doesn't exist yet.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<long> OnlineOrderID
        {
            get
            {
                return _onlineOrderID;
            }
            set
            {
                // Object.Equals compares by value here: two equal strings or two null IDs count as
                // unchanged, so assigning the current value stores nothing and raises no event.
                if (!Object.Equals(_onlineOrderID, value))
                {
                    _onlineOrderID = value;
                    // The name is passed as a literal rather than left to CallerMemberName, so
                    // renaming the property means updating this string too, or listeners matching
                    // on the new name will not be notified.
                    RaisePropertyChanged("OnlineOrderID");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Email
        {
            get
            {
                return _email;
            }
            set
            {
                if (!Object.Equals(_email, value))
                {
                    _email = value;
                    RaisePropertyChanged("Email");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string CompanyName
        {
            get
            {
                return _companyName;
            }
            set
            {
                if (!Object.Equals(_companyName, value))
                {
                    _companyName = value;
                    RaisePropertyChanged("CompanyName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string FirstName
        {
            get
            {
                return _firstName;
            }
            set
            {
                if (!Object.Equals(_firstName, value))
                {
                    _firstName = value;
                    RaisePropertyChanged("FirstName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string LastName
        {
            get
            {
                return _lastName;
            }
            set
            {
                if (!Object.Equals(_lastName, value))
                {
                    _lastName = value;
                    RaisePropertyChanged("LastName");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address1
        {
            get
            {
                return _address1;
            }
            set
            {
                if (!Object.Equals(_address1, value))
                {
                    _address1 = value;
                    RaisePropertyChanged("Address1");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Address2
        {
            get
            {
                return _address2;
            }
            set
            {
                if (!Object.Equals(_address2, value))
                {
                    _address2 = value;
                    RaisePropertyChanged("Address2");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string City
        {
            get
            {
                return _city;
            }
            set
            {
                if (!Object.Equals(_city, value))
                {
                    _city = value;
                    RaisePropertyChanged("City");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string State
        {
            get
            {
                return _state;
            }
            set
            {
                if (!Object.Equals(_state, value))
                {
                    _state = value;
                    RaisePropertyChanged("State");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Country
        {
            get
            {
                return _country;
            }
            set
            {
                if (!Object.Equals(_country, value))
                {
                    _country = value;
                    RaisePropertyChanged("Country");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Postcode
        {
            get
            {
                return _postcode;
            }
            set
            {
                if (!Object.Equals(_postcode, value))
                {
                    _postcode = value;
                    RaisePropertyChanged("Postcode");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public string Phone
        {
            get
            {
                return _phone;
            }
            set
            {
                if (!Object.Equals(_phone, value))
                {
                    _phone = value;
                    RaisePropertyChanged("Phone");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool AllowMarketing
        {
            get
            {
                return _allowMarketing;
            }
            set
            {
                if (!Object.Equals(_allowMarketing, value))
                {
                    _allowMarketing = value;
                    RaisePropertyChanged("AllowMarketing");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Completed
        {
            get
            {
                return _completed;
            }
            set
            {
                if (!Object.Equals(_completed, value))
                {
                    _completed = value;
                    RaisePropertyChanged("Completed");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public bool Paid
        {
            get
            {
                return _paid;
            }
            set
            {
                if (!Object.Equals(_paid, value))
                {
                    _paid = value;
                    RaisePropertyChanged("Paid");
                }
            }
        }

        /// <summary>
        /// PaymentReference is one of the two strings the constructor leaves null, so readers have
        /// to allow for null here as well as for an empty string.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string PaymentReference
        {
            get
            {
                return _paymentReference;
            }
            set
            {
                if (!Object.Equals(_paymentReference, value))
                {
                    _paymentReference = value;
                    RaisePropertyChanged("PaymentReference");
                }
            }
        }

        [System.Runtime.Serialization.DataMemberAttribute()]
        public System.Nullable<decimal> PaymentAmount
        {
            get
            {
                return _paymentAmount;
            }
            set
            {
                // Decimal equality ignores scale, so with 1.0 stored, assigning 1.00 counts as
                // unchanged: the stored value keeps its 1.0 form and no event is raised. Null to
                // null is also unchanged, while null to 0 is a change.
                if (!Object.Equals(_paymentAmount, value))
                {
                    _paymentAmount = value;
                    RaisePropertyChanged("PaymentAmount");
                }
            }
        }

        /// <summary>
        /// Like PaymentReference, this starts as null rather than empty.
        /// </summary>
        [System.Runtime.Serialization.DataMemberAttribute()]
        public string ExternalIdentifier
        {
            get
            {
                return _externalIdentifier;
            }
            set
            {
                if (!Object.Equals(_externalIdentifier, value))
                {
                    _externalIdentifier = value;
                    RaisePropertyChanged("ExternalIdentifier");
                }
            }
        }

        /// <summary>
        /// Takes a snapshot of the delegate field into a local before testing and invoking it, so a
        /// handler removed on another thread between the test and the call cannot make the
        /// invocation hit null. A null name raises nothing; CallerMemberName would fill the name in
        /// for a caller that omits it, though every setter here passes it explicitly. Handlers run
        /// synchronously on the setter's thread in subscription order, and an exception from one
        /// stops the rest and propagates out of the setter.
        /// </summary>
        protected void RaisePropertyChanged([CallerMemberName]string propertyName = null)
        {
            if (propertyName !=null)
            {
                PropertyChangedEventHandler handler = PropertyChangedEvent;
                if (handler != null)
                    handler(this, new PropertyChangedEventArgs(propertyName));
            }
        }

        /// <summary>
        /// Clone a new copy
        /// </summary>
		public SMSOrderDelivery Clone()
        {
            // Builds the copy by assigning backing fields inside an object initializer, so no
            // PropertyChanged fires on either instance and the new object starts with no
            // subscribers. The constructor runs first and sets the blank strings, which the
            // initializer then overwrites, including with null where the source holds null.
            // Strings and nullable values are immutable, so later changes through one instance's
            // setters never show in the other.
            return new SMSOrderDelivery
            {
                _onlineOrderID = _onlineOrderID,
                _email = _email,
                _companyName = _companyName,
                _firstName = _firstName,
                _lastName = _lastName,
                _address1 = _address1,
                _address2 = _address2,
                _city = _city,
                _state = _state,
                _country = _country,
                _postcode = _postcode,
                _phone = _phone,
                _allowMarketing = _allowMarketing,
                _completed = _completed,
                _paid = _paid,
                _paymentReference = _paymentReference,
                _paymentAmount = _paymentAmount,
                _externalIdentifier = _externalIdentifier,
            };
        }

        /// <summary>
        /// Compares all eighteen backing fields with Object.Equals, stopping at the first
        /// difference, so string case and decimal scale follow those types' own equality: 1.0 and
        /// 1.00 match, "A" and "a" do not. The argument must be non-null, as reading its first
        /// field on null throws NullReferenceException.
        /// </summary>
        public bool Equals(SMSOrderDelivery other)
        {
            return 
                Object.Equals(_onlineOrderID, other._onlineOrderID) &&
                Object.Equals(_email, other._email) &&
                Object.Equals(_companyName, other._companyName) &&
                Object.Equals(_firstName, other._firstName) &&
                Object.Equals(_lastName, other._lastName) &&
                Object.Equals(_address1, other._address1) &&
                Object.Equals(_address2, other._address2) &&
                Object.Equals(_city, other._city) &&
                Object.Equals(_state, other._state) &&
                Object.Equals(_country, other._country) &&
                Object.Equals(_postcode, other._postcode) &&
                Object.Equals(_phone, other._phone) &&
                Object.Equals(_allowMarketing, other._allowMarketing) &&
                Object.Equals(_completed, other._completed) &&
                Object.Equals(_paid, other._paid) &&
                Object.Equals(_paymentReference, other._paymentReference) &&
                Object.Equals(_paymentAmount, other._paymentAmount) &&
                Object.Equals(_externalIdentifier, other._externalIdentifier);
        }

        /// <summary>
        /// Copies other's values through the public setters in declaration order, so each field
        /// that actually differs raises its own PropertyChanged as it is assigned, and fields that
        /// already match raise nothing. A listener handling an early event therefore sees a partly
        /// copied object. Subscribers on both instances are left as they are, and a null argument
        /// throws NullReferenceException on the first read.
        /// </summary>
        public void CopyFrom(SMSOrderDelivery other)
        {
            OnlineOrderID = other._onlineOrderID;
            Email = other._email;
            CompanyName = other._companyName;
            FirstName = other._firstName;
            LastName = other._lastName;
            Address1 = other._address1;
            Address2 = other._address2;
            City = other._city;
            State = other._state;
            Country = other._country;
            Postcode = other._postcode;
            Phone = other._phone;
            AllowMarketing = other._allowMarketing;
            Completed = other._completed;
            Paid = other._paid;
            PaymentReference = other._paymentReference;
            PaymentAmount = other._paymentAmount;
            ExternalIdentifier = other._externalIdentifier;
        }

        /// <summary>
        /// Maps every backing field, field by field, onto the Receiver_General counterpart of this
        /// type; event subscribers are not carried across.
        /// </summary>
        internal Valtatia.SMSOrders.Receiver_General.SMSOrderDelivery ToReceiverGeneral()
        {
            return new Valtatia.SMSOrders.Receiver_General.SMSOrderDelivery
            {
                OnlineOrderID = _onlineOrderID,
                Email = _email,
                CompanyName = _companyName,
                FirstName = _firstName,
                LastName = _lastName,
                Address1 = _address1,
                Address2 = _address2,
                City = _city,
                State = _state,
                Country = _country,
                Postcode = _postcode,
                Phone = _phone,
                AllowMarketing = _allowMarketing,
                Completed = _completed,
                Paid = _paid,
                PaymentReference = _paymentReference,
                PaymentAmount = _paymentAmount,
                ExternalIdentifier = _externalIdentifier,
            };
        }

        /// <summary>
        /// Same field-by-field mapping as ToReceiverGeneral but into the Receiver_Spotless type, so
        /// both conversions need the same edit when a field is added.
        /// </summary>
        internal Valtatia.SMSOrders.Receiver_Spotless.SMSOrderDelivery ToReceiverSpotless()
        {
            return new Valtatia.SMSOrders.Receiver_Spotless.SMSOrderDelivery
            {
                OnlineOrderID = _onlineOrderID,
                Email = _email,
                CompanyName = _companyName,
                FirstName = _firstName,
                LastName = _lastName,
                Address1 = _address1,
                Address2 = _address2,
                City = _city,
                State = _state,
                Country = _country,
                Postcode = _postcode,
                Phone = _phone,
                AllowMarketing = _allowMarketing,
                Completed = _completed,
                Paid = _paid,
                PaymentReference = _paymentReference,
                PaymentAmount = _paymentAmount,
                ExternalIdentifier = _externalIdentifier,
            };
        }
    }
}
