/*
 * Models the JSON returned by Business Central customer and item queries so System.Text.Json can
 * deserialize it into typed objects. CustomersResponse and ProductsResponse wrap the top-level
 * "value" array, and each element of that array becomes a CustomerResponse or ProductResponse.
 * JsonPropertyName attributes map the underscore-style JSON field names onto the C# property
 * names. Properties without an attribute are matched by their own names, under whatever options
 * the serializer is given. The classes hold no logic: the private fields are plain backing stores,
 * filled through the public setters during deserialization.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.BusinessCentralIntegration.General
{
    /// <summary>
    /// Root object of a customer list payload; the list stays null if the JSON has no "value"
    /// member.
    /// </summary>
    public class CustomersResponse : object
    {
        #region Variables

        private List<CustomerResponse> _Customers;

        #endregion


        #region Constructors

        public CustomersResponse()
        {
        }

        #endregion


        #region Properties

        /// <summary>
        /// The customer records arrive in the top-level "value" array, so this name must match it
        /// for the list to be filled.
        /// </summary>
        [JsonPropertyName("value")]
        public List<CustomerResponse> Customers
        {
            get { return _Customers; }
            set { _Customers = value; }
        }

        #endregion
    }

    /// <summary>
    /// One customer record; every member is a string, so any field missing from the JSON is left
    /// null.
    /// </summary>
    public class CustomerResponse : object
    {
        #region Variables

        private string _No;
        private string _Name;
        private string _Blocked;
        private string _Abn;
        private string _Address;
        private string _CountryRegionCode;
        private string _Suburb;
        private string _State;
        private string _PostCode;
        private string _PhoneNo;
        private string _MobilePhoneNo;
        private string _Email;
        private string _FaxNo;
        private string _PrimaryContactNo;
        private string _ContactName;
        private string _PaymentTerms;
        private string _Status;

        #endregion


        #region Constructors

        public CustomerResponse()
        {
        }

        #endregion


        #region Properties

        public string No
        {
            get { return _No; }
            set { _No = value; }
        }

        public string Name
        {
            get { return _Name; }
            set { _Name = value; }
        }

        /// <summary>
        /// Kept as text rather than a bool, so whatever value the source sends is passed through
        /// unchanged.
        /// </summary>
        public string Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; }
        }

        [JsonPropertyName("ABN")]
        public string Abn { get => _Abn; set => _Abn = value; }

        public string Address
        {
            get { return _Address; }
            set { _Address = value; }
        }

        [JsonPropertyName("Country_Region_Code")]
        public string CountryRegionCode
        {
            get { return _CountryRegionCode; }
            set { _CountryRegionCode = value; }
        }

        /// <summary>
        /// The remote "City" field is stored as Suburb, and "County" below is stored as State, so
        /// code reading these properties uses the local address terms rather than the JSON names.
        /// </summary>
        [JsonPropertyName("City")]
        public string Suburb
        {
            get { return _Suburb; }
            set { _Suburb = value; }
        }

        [JsonPropertyName("County")]
        public string State
        {
            get { return _State; }
            set { _State = value; }
        }

        [JsonPropertyName("Post_Code")]
        public string PostCode
        {
            get { return _PostCode; }
            set { _PostCode = value; }
        }

        [JsonPropertyName("Phone_No")]
        public string PhoneNo
        {
            get { return _PhoneNo; }
            set { _PhoneNo = value; }
        }

        public string MobilePhoneNo
        {
            get { return _MobilePhoneNo; }
            set { _MobilePhoneNo = value; }
        }

        [JsonPropertyName("E_Mail")]
        public string Email
        {
            get { return _Email; }
            set { _Email = value; }
        }

        [JsonPropertyName("Fax_No")]
        public string FaxNo
        {
            get { return _FaxNo; }
            set { _FaxNo = value; }
        }

        [JsonPropertyName("Primary_Contact_No")]
        public string PrimaryContactNo
        {
            get { return _PrimaryContactNo; }
            set { _PrimaryContactNo = value; }
        }

        public string ContactName
        {
            get { return _ContactName; }
            set { _ContactName = value; }
        }

        [JsonPropertyName("Payment_Terms_Code")]
        public string PaymentTerms
        {
            get { return _PaymentTerms; }
            set { _PaymentTerms = value; }
        }

        /// <summary>
        /// Filled from the JSON field ADFP_Status.
        /// </summary>
        [JsonPropertyName("ADFP_Status")]
        public string Status
        {
            get { return _Status; }
            set { _Status = value; }
        }

        #endregion
    }
    /// <summary>
    /// Root object of an item list payload, shaped like CustomersResponse with the records under
    /// "value".
    /// </summary>
    public class ProductsResponse : object
    {
        #region Variables

        private List<ProductResponse> _Products;

        #endregion


        #region Constructors

        public ProductsResponse()
        {
        }

        #endregion


        #region Properties

        [JsonPropertyName("value")]
        public List<ProductResponse> Products
        {
            get { return _Products; }
            set { _Products = value; }
        }

        #endregion
    }

    /// <summary>
    /// One item record; unlike CustomerResponse, Blocked here is a bool and the amounts are
    /// decimals, so absent fields default to false and 0 rather than null.
    /// </summary>
    public class ProductResponse : object
    {
        #region Variables

        private string _No;
        private string _Description;
        private bool _Blocked;
        private string _Type;
        private string _BaseUnitOfMeasure;
        private string _GTIN;
        private decimal _UnitCost;
        private decimal _UnitPrice;

        #endregion


        #region Constructors

        public ProductResponse()
        {
        }

        #endregion


        #region Properties

        public string No
        {
            get { return _No; }
            set { _No = value; }
        }

        public string Description
        {
            get { return _Description; }
            set { _Description = value; }
        }

        /// <summary>
        /// The JSON value must be true or false; System.Text.Json throws when asked to read a JSON
        /// string into a bool.
        /// </summary>
        public bool Blocked
        {
            get { return _Blocked; }
            set { _Blocked = value; }
        }

        public string Type
        {
            get { return _Type; }
            set { _Type = value; }
        }

        [JsonPropertyName("Base_Unit_of_Measure")]
        public string BaseUnitOfMeasure
        {
            get { return _BaseUnitOfMeasure; }
            set { _BaseUnitOfMeasure = value; }
        }

        public string GTIN
        {
            get { return _GTIN; }
            set { _GTIN = value; }
        }

        /// <summary>
        /// Decimal keeps currency amounts exact; a missing "Unit_Cost" leaves 0, which looks the
        /// same as a real zero cost.
        /// </summary>
        [JsonPropertyName("Unit_Cost")]
        public decimal UnitCost
        {
            get { return _UnitCost; }
            set { _UnitCost = value; }
        }

        [JsonPropertyName("Unit_Price")]
        public decimal UnitPrice
        {
            get { return _UnitPrice; }
            set { _UnitPrice = value; }
        }

        #endregion
    }
}
