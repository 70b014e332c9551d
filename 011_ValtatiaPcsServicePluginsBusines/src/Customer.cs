/*
 * Models a customer list response. CustomersListResponse takes the JSON object's "value" array and
 * deserializes it into a list of Customer records. Each Customer maps underscore-named JSON keys
 * onto its properties through JsonPropertyName. Every Customer field, Blocked included, is a
 * string, so values are stored as text with no conversion.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    public class CustomersListResponse
    {
        /// <summary>
        /// The constructor leaves this null, so it stays null when the JSON has no "value" key.
        /// </summary>
        List<Customer> _Customers;

        public CustomersListResponse()
        {
        }

        [JsonPropertyName("value")]
        public List<Customer> Customers { get => _Customers; set => _Customers = value; }
    }

    public class Customer
    {
        string _No;
        string _Name;
        /// <summary>
        /// This is a string, unlike the product model's bool Blocked, so it expects JSON text
        /// rather than true or false.
        /// </summary>
        string _Blocked;
        string _Abn;
        string _Address;
        string _CountryRegionCode;
        string _Suburb;
        string _State;
        string _PostCode;
        string _PhoneNo;
        string _MobilePhoneNo;
        string _Email;
        string _FaxNo;
        string _PrimaryContactNo;
        string _ContactName;
        string _PaymentTerms;
        string _Status;

        public Customer()
        {
        }

        /// <summary>
        /// No, Name, Blocked, Address, MobilePhoneNo and ContactName have no attribute, so they
        /// bind to JSON keys spelled as the property names.
        /// </summary>
        public string No { get => _No; set => _No = value; }
        public string Name { get => _Name; set => _Name = value; }
        public string Blocked { get => _Blocked; set => _Blocked = value; }
        [JsonPropertyName("ABN")]
        public string Abn { get => _Abn; set => _Abn = value; }
        public string Address { get => _Address; set => _Address = value; }
        [JsonPropertyName("Country_Region_Code")]
        public string CountryRegionCode { get => _CountryRegionCode; set => _CountryRegionCode = value; }
        /// <summary>
        /// The key "City" lands in Suburb, so callers reading Suburb get the JSON City value.
        /// </summary>
        [JsonPropertyName("City")]
        public string Suburb { get => _Suburb; set => _Suburb = value; }
        /// <summary>
        /// The key "County" is stored as State.
        /// </summary>
        [JsonPropertyName("County")]
        public string State { get => _State; set => _State = value; }
        [JsonPropertyName("Post_Code")]
        public string PostCode { get => _PostCode; set => _PostCode = value; }
        [JsonPropertyName("Phone_No")]
        public string PhoneNo { get => _PhoneNo; set => _PhoneNo = value; }
        public string MobilePhoneNo { get => _MobilePhoneNo; set => _MobilePhoneNo = value; }
        [JsonPropertyName("E_Mail")]
        public string Email { get => _Email; set => _Email = value; }
        [JsonPropertyName("Fax_No")]
        public string FaxNo { get => _FaxNo; set => _FaxNo = value; }
        [JsonPropertyName("Primary_Contact_No")]
        public string PrimaryContactNo { get => _PrimaryContactNo; set => _PrimaryContactNo = value; }
        public string ContactName { get => _ContactName; set => _ContactName = value; }
        /// <summary>
        /// This holds the value of "Payment_Terms_Code", a code rather than a description of the
        /// terms.
        /// </summary>
        [JsonPropertyName("Payment_Terms_Code")]
        public string PaymentTerms { get => _PaymentTerms; set => _PaymentTerms = value; }
        /// <summary>
        /// Status is filled only from the JSON key "ADFP_Status".
        /// </summary>
        [JsonPropertyName("ADFP_Status")]
        public string Status { get => _Status; set => _Status = value; }
    }
}
