/*
 * Maps one page of the customer-list response: a status and message, pagination details, and the
 * customer records under the data field.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;

namespace Valtatia.PcsServicePlugins.Garronor.Contracts.Response
{
    /// <summary>
    /// Paging metadata. PrevPage and NextPage are flags rather than page numbers.
    /// </summary>
    public class PaginationCustomers
    {
        [JsonPropertyName("page")]
        public int Page { get; set; }
        
        [JsonPropertyName("current")]
        public int Current { get; set; }
        
        [JsonPropertyName("count")]
        public int Count { get; set; }
        
        [JsonPropertyName("prevPage")]
        public bool PrevPage { get; set; }
        
        [JsonPropertyName("nextPage")]
        public bool NextPage { get; set; }
        
        [JsonPropertyName("pageCount")]
        public int PageCount { get; set; }
        
        [JsonPropertyName("limit")]
        public int Limit { get; set; }
    }

    /// <summary>
    /// Top-level envelope of the customer endpoint.
    /// </summary>
    public class CustomerResponse
    {
        [JsonPropertyName("status")]
        public int Status { get; set; }
        
        [JsonPropertyName("message")]
        public string Message { get; set; }
        
        [JsonPropertyName("pagination")]
        public PaginationCustomers Pagination { get; set; }
        
        /// <summary>
        /// The data array is exposed as Customers.
        /// </summary>
        [JsonPropertyName("data")]
        public List<Customer> Customers { get; set; }
    }
}
