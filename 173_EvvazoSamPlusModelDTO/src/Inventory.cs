using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	/// <summary>
	/// Inventory is keyed by warehouse and PLU, so each PLU has one row per warehouse.
	/// </summary>
	public class Inventory
	{


        // CONSTRAINT: Several foreign key constraints that have not been written here - related to POS server tables which are too complex for SAM4s and not maintainable with navigation properties


        #region Keys

        [Key]
        public int WarehouseId { get; set; }
	    public string WarehouseName { get; set; }
		[Key]
		public int PLUCode { get; set; }

		#endregion

		public string Description { get; set; }
		public int Uom { get; set; }
		/// <summary>
		/// Section is the only length-checked field, limited to 50 characters.
		/// </summary>
		[StringLength(50)]
		public string Section { get; set; }
		/// <summary>
		/// Nothing checks that MinLevel is at or below MaxLevel, or that stock counts stay
		/// positive.
		/// </summary>
		public decimal MinLevel { get; set; }
		public decimal MaxLevel { get; set; }
		public decimal OnHand { get; set; }
		public decimal OnHandPotential { get; set; }
		public decimal OnOrder { get; set; }
		public decimal LastUnitCost { get; set; }
		public decimal AverageUnitCost { get; set; }
	}
}
