using System.Collections.Generic;
using System.Data.SqlClient;
using System.Threading.Tasks;
using Valtatia.PcsService.Common;

namespace Valtatia.PcsServicePlugins.Syrelix.Database.SMS
{
    /// <summary>
    /// An SMS [OrdersDetails] row: one line of an order, with its product.
    /// </summary>
    public class DbSmsOrdersDetails : SqlTableRecord
    {
        public int OrderDetailsID { get; set; }
        public int OrderID { get; set; }
        public int ProductID { get; set; }
        public string ExternalOrderLineID { get; set; }
        public string OrderItemNote { get; set; }
        public bool OrderItemWeightBased { get; set; }
        public decimal? OrderItemWeight { get; set; }
        public decimal? OrderItemQuantity { get; set; }

        public DbSmsProduct Product { get; private set; }

        protected override string TableName => "OrdersDetails";
        protected override string[] KeyColumns => new[] { "OrderDetailsID" };

        protected override IEnumerable<(string Column, object Value)> Values() => new (string, object)[]
        {
            ("OrderDetailsID", OrderDetailsID), ("OrderID", OrderID), ("ProductID", ProductID), ("ExternalOrderLineID", ExternalOrderLineID),
            ("OrderItemNote", OrderItemNote), ("OrderItemWeightBased", OrderItemWeightBased), ("OrderItemWeight", OrderItemWeight), ("OrderItemQuantity", OrderItemQuantity)
        };

        /// <summary>The order's lines in line order, each with its product.</summary>
        public static async Task<List<DbSmsOrdersDetails>> LoadByOrderIDAsync(int orderId, SqlConnection conn, SqlTransaction trans = null)
        {
            var lines = await LoadAsync("SELECT [OrderDetailsID], [OrderID], [ProductID], [ExternalOrderLineID], [OrderItemNote], [OrderItemWeightBased], [OrderItemWeight], [OrderItemQuantity] FROM [OrdersDetails] WHERE [OrderID] = @OrderID ORDER BY [OrderDetailsID]", r => new DbSmsOrdersDetails
            {
                OrderDetailsID = Get<int>(r, "OrderDetailsID"),
                OrderID = Get<int>(r, "OrderID"),
                ProductID = Get<int>(r, "ProductID"),
                ExternalOrderLineID = Get<string>(r, "ExternalOrderLineID"),
                OrderItemNote = Get<string>(r, "OrderItemNote"),
                OrderItemWeightBased = Get<bool>(r, "OrderItemWeightBased"),
                OrderItemWeight = Get<decimal?>(r, "OrderItemWeight"),
                OrderItemQuantity = Get<decimal?>(r, "OrderItemQuantity")
            }, conn, trans, ("@OrderID", orderId));
            foreach (var line in lines)
                line.Product = await DbSmsProduct.LoadByIDAsync(line.ProductID, conn, trans);
            return lines;
        }
    }
}
