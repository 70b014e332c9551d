/*
 * Extends Price with the item's location, PLUCode, description and barcode, plus its
 * per-store-group prices.
 */
using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    public class ItemPrice : Price
    {
        public int LocationId { get; set; }
        public int PLUCode { get; set; }
        public string Description { get; set; }
        public string Barcode { get; set; }

        public IList<StoreGroupPrice> StoreGroupPrices { get; set; }
    }
}
