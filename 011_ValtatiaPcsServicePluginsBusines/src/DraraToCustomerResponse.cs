/*
 * Maps one customer record read from JSON. Most properties take their values from keys with
 * different names, given by JsonPropertyName. The attributes apply equally when the object is
 * written back out. Name and No have no attribute and match keys with their own names.
 */
using Valtatia.PcsServicePlugins.BusinessCentralIntegration.General;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class DraraToCustomerResponse
    {
        private string _No;
        private string _Name;
        private string _Abn;
        private string _Address;
        private string _Suburb;
        private string _State;
        private string _PostCode;
        private string _PhoneNo;
        private string _MobilePhoneNo;
        private string _Email;
        private string _ContactName;
        private string _PaymentTerms;



        public string No { get => _No; set => _No = value; }
        public string Name { get => _Name; set => _Name = value; }

        /// <summary>
        /// The JSON key carries an ADFP_ prefix that the property name drops; the address, city,
        /// mobile and e-mail keys follow the same pattern.
        /// </summary>
        [JsonPropertyName("ADFP_ABN")]
        public string Abn { get => _Abn; set => _Abn = value; }

        [JsonPropertyName("ADFP_Address")]
        public string Address { get => _Address; set => _Address = value; }
        
        /// <summary>
        /// The suburb is read from the ADFP_City key, so code that keys on suburb works from the
        /// city field.
        /// </summary>
        [JsonPropertyName("ADFP_City")]
        public string Suburb { get => _Suburb; set => _Suburb = value; }

        /// <summary>
        /// The state value comes from the County key.
        /// </summary>
        [JsonPropertyName("County")]
        public string State { get => _State; set => _State = value; }
        
        [JsonPropertyName("Post_Code")]
        public string PostCode { get => _PostCode; set => _PostCode = value; }

        [JsonPropertyName("Phone_No")]
        public string PhoneNo { get => _PhoneNo; set => _PhoneNo = value; }

        [JsonPropertyName("ADFP_Mobile_Phone_No")]
        public string MobilePhoneNo { get => _MobilePhoneNo; set => _MobilePhoneNo = value; }

        [JsonPropertyName("ADFP_E_Mail")]
        public string Email { get => _Email; set => _Email = value; }

        [JsonPropertyName("Contact")]
        public string ContactName { get => _ContactName; set => _ContactName = value; }

        /// <summary>
        /// Only the payment terms code is held here, not any description of the terms.
        /// </summary>
        [JsonPropertyName("Payment_Terms_Code")]
        public string PaymentTerms { get => _PaymentTerms; set => _PaymentTerms = value; }
    }
}
