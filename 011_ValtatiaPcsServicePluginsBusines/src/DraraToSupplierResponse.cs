/*
 * Holds one supplier record from a reply as sixteen string properties with get/set access and no
 * logic. Properties with JsonPropertyName bind to the reply's underscored keys. The rest (No,
 * Name, Blocked, Address, City and ABN) bind by their own names under default System.Text.Json
 * naming. The type implements no interface and is the element type of DraraToSuppliersResponse.
 * Compared with RenvariaSupplierResponse, it has mobile, second email, remittance email and
 * payment terms fields but no country, website or contact name.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToSupplierResponse
    {
        #region Members

        /// <summary>
        /// Every field is a string, so any key missing from the reply leaves its property null
        /// after binding.
        /// </summary>
        private string _No;
        private string _Name;
        private string _Blocked;
        private string _Address;
        private string _AddressLineTwo;
        private string _City;
        private string _State;
        private string _PostCode;
        private string _PhoneNo;
        private string _MobilePhoneNo;
        private string _FaxNo;
        private string _Email;
        private string _EmailTwo;
        private string _RemittanceEmail;
        private string _ABN;
        private string _PaymentTermsCode;

        #endregion

        #region Consructors

        public DraraToSupplierResponse()
        {

        }
        #endregion

        #region Properties

        public string No
        {
            get
            {
                return _No;
            }
            set
            {
                _No = value;
            }
        }

        public string Name
        {
            get
            {
                return _Name;
            }
            set
            {
                _Name = value;
            }
        }

        /// <summary>
        /// Kept as raw text rather than a bool, so whatever value the reply sends is stored
        /// unchanged and any test of it is left to the caller.
        /// </summary>
        public string Blocked
        {
            get
            {
                return _Blocked;
            }
            set
            {
                _Blocked = value;
            }
        }

        public string Address
        {
            get
            {
                return _Address;
            }
            set
            {
                _Address = value;
            }
        }

        /// <summary>
        /// Address_2 holds the second address line, while Address above has no attribute and binds
        /// to its own name.
        /// </summary>
        [JsonPropertyName("Address_2")]
        public string AddressLineTwo
        {
            get
            {
                return _AddressLineTwo;
            }
            set
            {
                _AddressLineTwo = value;
            }
        }

        public string City
        {
            get
            {
                return _City;
            }
            set
            {
                _City = value;
            }
        }

        /// <summary>
        /// The reply's County key lands in State, so code that reads State gets the value sent as
        /// County.
        /// </summary>
        [JsonPropertyName("County")]
        public string State
        {
            get
            {
                return _State;
            }
            set
            {
                _State = value;
            }
        }

        [JsonPropertyName("Post_Code")]
        public string PostCode
        {
            get
            {
                return _PostCode;
            }
            set
            {
                _PostCode = value;
            }
        }

        [JsonPropertyName("Phone_No")]
        public string PhoneNo
        {
            get
            {
                return _PhoneNo;
            }
            set
            {
                _PhoneNo = value;
            }
        }

        /// <summary>
        /// Bound to the reply's underscored "Mobile_Phone_No" key.
        /// </summary>
        [JsonPropertyName("Mobile_Phone_No")]
        public string MobilePhoneNo
        {
            get
            {
                return _MobilePhoneNo;
            }
            set
            {
                _MobilePhoneNo = value;
            }
        }

        [JsonPropertyName("Fax_No")]
        public string FaxNo
        {
            get
            {
                return _FaxNo;
            }
            set
            {
                _FaxNo = value;
            }
        }

        /// <summary>
        /// E_Mail has an underscore between E and Mail, and without this attribute default matching
        /// would look for Email and miss it.
        /// </summary>
        [JsonPropertyName("E_Mail")]
        public string Email
        {
            get
            {
                return _Email;
            }
            set
            {
                _Email = value;
            }
        }

        /// <summary>
        /// Both ADFP_ keys are bound verbatim, so changing either string breaks the match with the
        /// reply.
        /// </summary>
        [JsonPropertyName("ADFP_E_Mail_2")]
        public string EmailTwo
        {
            get
            {
                return _EmailTwo;
            }
            set
            {
                _EmailTwo = value;
            }
        }

        [JsonPropertyName("ADFP_Remittance_Email_Address")]
        public string RemittanceEmail
        {
            get
            {
                return _RemittanceEmail;
            }
            set
            {
                _RemittanceEmail = value;
            }
        }

        /// <summary>
        /// ABN has no attribute, so under default case-sensitive matching the key must be exactly
        /// ABN.
        /// </summary>
        public string ABN
        {
            get
            {
                return _ABN;
            }
            set
            {
                _ABN = value;
            }
        }

        /// <summary>
        /// No RenvariaSupplierResponse property corresponds to this one, so code shared between the
        /// two supplier shapes cannot rely on it.
        /// </summary>
        [JsonPropertyName("Payment_Terms_Code")]
        public string PaymentTermsCode
        {
            get
            {
                return _PaymentTermsCode;
            }
            set
            {
                _PaymentTermsCode = value;
            }
        }
        #endregion
    }
}
