/*
 * Flat listing row for an item that carries group, location and format names as text rather than
 * ids, together with the item's price, Uom and status flags.
 */
namespace Evvazo.SamPlus.Model.DTO
{
    public class ItemSummary
    {
        public int LocationId { get; set; }
        public int PLUCode { get; set; }
        public string ItemCode { get; set; }
        public string Description { get; set; }
        public string Barcode { get; set; }
        public string DepartmentName { get; set; }
        public string MainGroupName { get; set; }
        public string SubGroupName { get; set; }
        public string LocationName { get; set; }
        public string FormatName { get; set; }
        public decimal UnitPrice { get; set; }
        public Uom Uom { get; set; }
        /// <summary>
        /// These flags are stored values, and this class computes none of them from item data.
        /// </summary>
        public bool Active { get; set; }
        public bool HasDiscount { get; set; }
        public bool HasSchedule { get; set; }
        public bool HasStorePrice { get; set; }
        public bool StockItem { get; set; } 
        public bool IsSubItem { get; set; }
    }
}
