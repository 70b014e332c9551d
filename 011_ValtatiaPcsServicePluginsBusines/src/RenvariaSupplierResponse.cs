/*
 * Holds one supplier record from a reply as fifteen string properties with get/set access and no
 * logic. Every property except FaxNo names its JSON key explicitly, and several of those keys
 * differ from the property name in spelling or casing. The type implements no interface and is the
 * element type of RenvariaSuppliersResponse. Compared with DraraToSupplierResponse, it adds
 * country, website and contact name but has no mobile, second email, remittance email or payment
 * terms fields.
 */
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class RenvariaSupplierResponse
    {
        #region Members

        /// <summary>
        /// All fields are strings, so each key missing from the reply leaves its property null.
        /// </summary>
        private string _No;
        private string _Name;
        private string _Address;
        private string _AddressLineTwo;
        private string _City;
        private string _State;
        private string _Country;
        private string _PostCode;
        private string _PhoneNo;
        private string _Email;
        private string _ABN;
        private string _Blocked;
        private string _WebSite;
        private string _ContactName;
        private string _FaxNo;

        #endregion

        #region Consructors

        public RenvariaSupplierResponse()
        {

        }
        #endregion

        #region Properties

        /// <summary>
        /// No and Name pin keys equal to their property names, which keeps the binding fixed if a
        /// property is renamed.
        /// </summary>
        [JsonPropertyName("No")]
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

        [JsonPropertyName("Name")]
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
        /// AddressLine1 lands in Address and AddressLine2 lands in AddressLineTwo, so the reply's
        /// numbered keys map to these names.
        /// </summary>
        [JsonPropertyName("AddressLine1")]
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

        [JsonPropertyName("AddressLine2")]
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

        [JsonPropertyName("City")]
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
        /// State is read from a State key here, whereas the Drara supplier type takes it from
        /// County.
        /// </summary>
        [JsonPropertyName("State")]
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

        [JsonPropertyName("Country")]
        public string Country
        {
            get
            {
                return _Country;
            }
            set
            {
                _Country = value;
            }
        }

        [JsonPropertyName("PostCode")]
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

        [JsonPropertyName("PhoneNo")]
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

        [JsonPropertyName("Email")]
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
        /// The reply sends Abn in mixed case, so under default case-sensitive matching ABN would
        /// stay null without this attribute.
        /// </summary>
        [JsonPropertyName("Abn")]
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
        /// The key is lower-case blocked, unlike the other keys here, and its value is kept as raw
        /// text with no conversion.
        /// </summary>
        [JsonPropertyName("blocked")]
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

        /// <summary>
        /// Website in the reply fills WebSite, and because the capital S differs, the attribute is
        /// needed for a case-sensitive match.
        /// </summary>
        [JsonPropertyName("Website")]
        public string WebSite
        {
            get
            {
                return _WebSite;
            }
            set
            {
                _WebSite = value;
            }
        }

        [JsonPropertyName("ContactName")]
        public string ContactName
        {
            get
            {
                return _ContactName;
            }
            set
            {
                _ContactName = value;
            }
        }

        /// <summary>
        /// This is the one property without an attribute, so it binds only to a key spelled FaxNo.
        /// </summary>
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


        #endregion
    }
}
