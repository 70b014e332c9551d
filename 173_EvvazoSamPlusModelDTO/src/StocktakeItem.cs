/*
 * Represents one PLU counted in one warehouse during a stocktake; StocktakeId, WarehouseId and
 * PLUCode are all marked [Key], so together they identify a row.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	public class StocktakeItem
	{
		[Key]
		public int StocktakeId { get; set; }
		[Key]
		public int WarehouseId { get; set; }
		public string WarehouseName { get; set; }
		[Key]
		public int PLUCode { get; set; }
		public string Description { get; set; }
		public string Barcode { get; set; }
		public int Uom { get; set; }
		public decimal UnitPrice { get; set; }
	    public string Section { get; set; }
	    public decimal OnHand { get; set; }
		/// <summary>
		/// Counted and CountedSubItem are nullable, so an item not yet counted is kept apart from
		/// one counted as zero.
		/// </summary>
		public decimal? Counted { get; set; }
		public decimal? CountedSubItem { get; set; }
		
    }
}
