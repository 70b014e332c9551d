/*
 * Sets one item's unit price within a price list, keyed by both ids.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PriceListItem
    {
        public int PriceListId { get; set; }
        public int ItemId { get; set; }
        public decimal UnitPrice { get; set; }
    }
}
