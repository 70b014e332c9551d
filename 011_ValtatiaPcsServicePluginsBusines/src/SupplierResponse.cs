/*
 * Shapes JSON supplier data for System.Text.Json: SuppliersResponse takes the list under the
 * "value" key, and each element fills a SupplierResponse. Its string properties bind by their own
 * names unless an attribute names another key. Keys that are absent from the JSON leave the
 * matching property null.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class SuppliersResponse
    {
        private List<SupplierResponse> _Suppliers;

        /// <summary>
        /// Only the "value" key is read into the list; if it is absent, Suppliers stays null rather
        /// than empty.
        /// </summary>
        [JsonPropertyName("value")]
        public List<SupplierResponse> Suppliers
        {
            set { _Suppliers = value;}
            get { return _Suppliers;}
        }
        
    }

    /// <summary>
    /// Every property is a string, so each mapped key must hold a JSON string or null; a number or
    /// boolean there makes deserialization throw by default.
    /// </summary>
    public class SupplierResponse
    {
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

        private string _ABN;

        private string _PaymentTermsCode;

        /// <summary>
        /// Properties without JsonPropertyName, such as No, match keys spelled exactly like the
        /// property name under the default case-sensitive options.
        /// </summary>
        public string No
        {
            set { _No = value;}
            get { return _No;}
        }

        public string Name
        {
            set { _Name = value;}
            get { return _Name;}
        }

        public string Blocked
        {
            set { _Blocked = value;}
            get { return _Blocked;}
        }
        
        public string Address
        {
            set { _Address = value;}
            get { return _Address;}
        }
        
        [JsonPropertyName("Address_2")]
        public string AddressLineTwo
        {
            set { _AddressLineTwo = value;}
            get { return _AddressLineTwo;}
        }
        
        public string City
        {
            set { _City = value;}
            get { return _City;}
        }
        
        /// <summary>
        /// The JSON key "County" is stored under the name State.
        /// </summary>
        [JsonPropertyName("County")]
        public string State
        {
            set { _State = value;}
            get { return _State;}
        }
        
        [JsonPropertyName("Post_Code")]
        public string PostCode
        {
            set { _PostCode = value;}
            get { return _PostCode;}
        }
        
        [JsonPropertyName("Phone_No")]
        public string PhoneNo
        {
            set { _PhoneNo = value;}
            get { return _PhoneNo;}
        }
        
        public string MobilePhoneNo
        {
            set { _MobilePhoneNo = value;}
            get { return _MobilePhoneNo;}
        }
        
        [JsonPropertyName("Fax_No")]
        public string FaxNo
        {
            set { _FaxNo = value;}
            get { return _FaxNo;}
        }
        
        [JsonPropertyName("E_Mail")]
        public string Email
        {
            set { _Email = value;}
            get { return _Email;}
        }
        
        public string ABN
        {
            set { _ABN = value;}
            get { return _ABN;}
        }
        
        /// <summary>
        /// Reads "Payment_Terms_Code", so the JSON keys use underscores where the property names
        /// run together.
        /// </summary>
        [JsonPropertyName("Payment_Terms_Code")]
        public string PaymentTermsCode
        {
            set { _PaymentTermsCode = value;}
            get { return _PaymentTermsCode;}
        }
    }
}
