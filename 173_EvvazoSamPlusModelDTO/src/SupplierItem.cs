/*
 * Links a supplier's code, description and barcode to an item's PLU code, description, price,
 * shelf life and flags. It also carries the supplier's own quantity, unit, minimum order, price
 * and optional tax.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	public class SupplierItem
	{
        [StringLength(16)]
        public string Code { get; set; }
        public bool Active { get; set; }
        public int SupplierId { get; set; }
		public string SupplierName { get; set; }
		/// <summary>
		/// Description and Barcode are required and capped at 100 and 25 characters; Code is capped
		/// at 16 but not required.
		/// </summary>
		[Required, StringLength(100)]
		public string Description { get; set; }
		[Required, StringLength(25)]
		public string Barcode { get; set; }
        public int ItemPLUCode { get; set; }
        public string ItemDescription { get; set; }
        public int ItemUom { get; set; }
        public decimal ItemUnitPrice { get; set; }
        public int? ItemShelfLife { get; set; }
        public bool IsSerialised { get; set; }
        public bool IsVoucher { get; set; }
        public decimal Quantity { get; set; }
		public int Uom { get; set; }
		public decimal MinOrder { get; set; }
		public decimal UnitPrice { get; set; }
		public int? TaxId { get; set; }
		public decimal? TaxRate { get; set; }
	}
}
