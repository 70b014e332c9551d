namespace Valtatia.Plugins.SMSWinForm.Models
{
    using global::System.Collections.Generic;

    /// <summary>
    /// An order as the SMS order import screen takes it in: text dates and a company code, with
    /// its lines.
    /// </summary>
    public class Order
    {
        public string CompanyCode { get; set; } = "";
        public string OrderNumber { get; set; } = "";
        public string OrderDate { get; set; } = "";
        public string OrderCheckoutDate { get; set; } = "";
        public string OrderDeliveryDate { get; set; } = "";
        public string OrderInstructions { get; set; } = "";
        public string OrderNotes { get; set; } = "";
        public bool OrderInactive { get; set; }
        public List<OrderLine> OrderLines { get; set; } = new List<OrderLine>();
    }

    public class OrderLine
    {
        public string ItemCode { get; set; } = "";
        public string ItemDescription { get; set; } = "";
        public decimal Quantity { get; set; }
        public string UOM { get; set; } = "";
        public string Notes { get; set; } = "";
        public decimal PriceExGST { get; set; }
    }
}
