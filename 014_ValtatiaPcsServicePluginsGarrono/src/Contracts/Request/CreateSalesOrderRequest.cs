/*
 * Defines the JSON body for a create-sales-order request. JsonPropertyName attributes map each
 * property to the snake_case field names of the API. The SMS order row travels with the request
 * object but is kept out of the payload.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;

namespace Valtatia.PcsServicePlugins.Garronor.Contracts.Request
{
    public class CreateSalesOrderDetail
    {
        [JsonPropertyName("order_item_id")]
        public int OrderItemId { get; set; }
        
        [JsonPropertyName("item_code")]
        public string ItemCode { get; set; }
        
        [JsonPropertyName("quantity")]
        public decimal Quantity { get; set; }
        
        [JsonPropertyName("packer_comment")]
        public string PackerComment { get; set; }
        
        [JsonPropertyName("status")]
        public int Status { get; set; }
    }

    /// <summary>
    /// Header of the request, with its line items held in OrderDetails.
    /// </summary>
    public class CreateSalesOrderRequest
    {
        [JsonPropertyName("order_id")]
        public int OrderId { get; set; }
        
        [JsonPropertyName("customer_code")]
        public string CustomerCode { get; set; }
        
        [JsonPropertyName("comment")]
        public string Comment { get; set; }
        
        [JsonPropertyName("order_details")]
        public List<CreateSalesOrderDetail> OrderDetails { get; set; }

        /// <summary>
        /// Excluded from serialization, so the SMS row stays available to the code that builds or
        /// handles the request without being sent.
        /// </summary>
        [JsonIgnore]
        public DbSmsOrders OrderRow { get; set; }
    }
}
