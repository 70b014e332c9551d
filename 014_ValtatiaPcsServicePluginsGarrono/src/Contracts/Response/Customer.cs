/*
 * Maps one customer record from the API JSON, including separate delivery and postal address
 * fields. A customer can contain nested outlet customers of the same type, so the structure is
 * recursive. The Status text decides whether IsActive reports the customer as active.
 */
using System;
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Garronor.Contracts.Response
{
    public class Customer
    {
        [JsonPropertyName("customer_code")]
        public string CustomerCode { get; set; }
        
        [JsonPropertyName("business_name")]
        public string BusinessName { get; set; }
                
        [JsonPropertyName("contact_name")]
        public string ContactName { get; set; }
                
        [JsonPropertyName("phone")]
        public string Phone { get; set; }
                
        [JsonPropertyName("mobile")]
        public string Mobile { get; set; }
                
        [JsonPropertyName("email")]
        public string Email { get; set; }
                
        [JsonPropertyName("status")]
        public string Status { get; set; }
                
        [JsonPropertyName("delivery_address")]
        public string DeliveryAddress { get; set; }
                
        [JsonPropertyName("delivery_suburb")]
        public string DeliverySuburb { get; set; }
                
        [JsonPropertyName("delivery_post_code")]
        public string DeliveryPostCode { get; set; }
                
        [JsonPropertyName("delivery_state")]
        public string DeliveryState { get; set; }
                
        [JsonPropertyName("delivery_country")]
        public string DeliveryCountry { get; set; }
                
        [JsonPropertyName("postal_address")]
        public string PostalAddress { get; set; }
                
        [JsonPropertyName("postal_suburb")]
        public string PostalSuburb { get; set; }
                
        [JsonPropertyName("postal_post_code")]
        public string PostalPostCode { get; set; }
                
        [JsonPropertyName("postal_state")]
        public string PostalState { get; set; }
                
        [JsonPropertyName("postal_country")]
        public string PostalCountry { get; set; }
                
        [JsonPropertyName("delivery_note")]
        public string DeliveryNote { get; set; }
                
        /// <summary>
        /// Each outlet is deserialized as a full Customer and can in turn hold its own outlets.
        /// </summary>
        [JsonPropertyName("outlets")]
        public List<Customer> Outlets { get; set; }

        /// <summary>
        /// Maps the route field as plain text, with no conversion.
        /// </summary>
        [JsonPropertyName("route")] public string Route { get; set; }

        /// <summary>
        /// The comparison is case-insensitive through ToLower, so "Active" returns true. A null
        /// Status returns false because the null-conditional yields null, and null does not equal
        /// "active".
        /// </summary>
        public bool IsActive() => Status?.ToLower() == "active";
    }
}
