/*
 * Maps the order-download response. The orders sit three levels deep, under data, then order, then
 * list, next to the page count. Each order and line carries fields the JSON never sets, such as
 * the matched SMS company and lists of FluentResults results, which later processing fills in.
 * Those lists start empty, so results can be added without null checks.
 */
using System.Collections.Generic;
using System.Text.Json.Serialization;
using Valtatia.PcsServicePlugins.Garronor.Converters;
using Valtatia.PcsServicePlugins.Syrelix.Database.SMS;
using FluentResults;

namespace Valtatia.PcsServicePlugins.Garronor.Contracts.Response
{
    /// <summary>
    /// Outer wrapper; the order list is reached through Data.OrderList.Orders.
    /// </summary>
    public class OrdersResponse
    {
        [JsonPropertyName("data")]
        public OrdersResponseData Data { get; set; }
    }

    public class OrdersResponseData
    {
        [JsonPropertyName("order")]
        public OrdersResponseOrderList OrderList { get; set; }
    }

    /// <summary>
    /// One downloaded order. The created and delivery dates are kept as raw strings, so any date
    /// parsing happens elsewhere.
    /// </summary>
    public class OrderResponse
    {
        [JsonPropertyName("order_id")]
        public int OrderId { get; set; }
        
        [JsonPropertyName("order_created")]
        public string OrderedDate { get; set; }
        
        [JsonPropertyName("po_number")]
        public string PurchaseOrderNumber { get; set; }
        
        [JsonPropertyName("customer_code")]
        public string CustomerCode { get; set; }
        
        [JsonPropertyName("delivery_date")]
        public string DeliveryDate { get; set; }
        
        [JsonPropertyName("business_name")]
        public string BusinessName { get; set; }
        
        [JsonPropertyName("order_details")]
        public List<OrdersResponseOrderDetail> OrderDetails { get; set; }

        /// <summary>
        /// The converter lets the API send the route as a number or a string. An empty or
        /// whitespace string becomes 0.
        /// </summary>
        [JsonPropertyName("delivery_route_id")]
        [JsonConverter(typeof(EmptyStringToIntegerConverter))]
        public int DeliveryRouteId { get; set; }

        [JsonPropertyName("order_comment")]
        public string OrderComment { get; set; }

        /// <summary>
        /// Not part of the JSON; it holds the SMS company matched to CustomerCode once that is
        /// assigned.
        /// </summary>
        [JsonIgnore]
        public DbSmsCompany Customer { get; set; }

        /// <summary>
        /// Initialised to an empty list. When deserialization runs, the property stays empty
        /// because no JSON field maps to it.
        /// </summary>
        [JsonIgnore]
        public List<Result> ErrorResults { get; set; } = new List<Result>();
    }

    /// <summary>
    /// Uses total_page, not the pageCount field used by the product and customer responses.
    /// </summary>
    public class PaginationOrders
    {
        [JsonPropertyName("total_page")]
        public int PageCount { get; set; }
    }

    public class OrdersResponseOrderList
    {
        [JsonPropertyName("pagination")]
        public PaginationOrders Pagination { get; set; }
        
        [JsonPropertyName("list")]
        public List<OrderResponse> Orders { get; set; }
    }

    public class OrdersResponseOrderDetail
    {
        [JsonPropertyName("order_item_id")]
        public int OrderItemId { get; set; }
        
        [JsonPropertyName("item_code")]
        public string ItemCode { get; set; }
        
        [JsonPropertyName("item_price")]
        public decimal ItemPrice { get; set; }
        
        [JsonPropertyName("qty_ordered")]
        public decimal QuantityOrdered { get; set; }
        
        /// <summary>
        /// System.Text.Json reads this as a JSON true/false, so a numeric 0/1 flag would fail
        /// deserialization with default options.
        /// </summary>
        [JsonPropertyName("input_flag")]
        public bool IsWeightBased { get; set; }
        
        [JsonPropertyName("line_item_comment")]
        public string LineItemComment { get; set; }
        
        [JsonPropertyName("uom")]
        public string UnitOfMeasure { get; set; }

        /// <summary>
        /// Not in the line JSON, so it stays 0 unless code copies in the parent order's id.
        /// </summary>
        [JsonIgnore]
        public int OrderId { get; set; }
        
        /// <summary>
        /// Validation and duplicate outcomes are kept in separate lists, so each kind of check can
        /// be reported independently for the line.
        /// </summary>
        [JsonIgnore]
        public List<Result> ValidationResults { get; set; } = new List<Result>();

        [JsonIgnore]
        public List<Result> DuplicateResults { get; set; } = new List<Result>();
    }
}
