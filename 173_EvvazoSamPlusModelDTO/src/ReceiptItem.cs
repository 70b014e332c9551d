/*
 * Describes one line on a receipt: the item, flags for refund, correction, order, tax and
 * weighing, and the unit, discount, final and tax amounts. Unlike Receipt, no member here is
 * marked [Key].
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	public class ReceiptItem
	{
		public DateTime LogDate { get; set; }
		public int LineNo { get; set; }
        public int ItemId { get; set; }
        public int ItemPLUCode { get; set; }

        public string ItemDescription { get; set; }

		public bool IsRefund { get; set; }
		public bool IsCorrection { get; set; }
        public bool IsOrder { get; set; }
        public bool IsTaxed { get; set; }
        public bool IsWeighed { get; set; }
        public bool IsManualWeight { get; set; }
        public decimal UnitCost { get; set; }
        public decimal UnitPrice { get; set; }
           public decimal OverrideUnitPrice { get; set; }

        public decimal UnitPriceDiscount { get; set; }
		public int Quantity { get; set; }
		public int Weight { get; set; }
		public decimal NominalPrice { get; set; }
        public decimal ActualPrice { get; set; }
        public decimal PriceDiscount { get; set; }
		/// <summary>
		/// DiscountPercent is nullable, so a line can hold no percentage, while the other discount
		/// amounts are plain decimals that default to 0.
		/// </summary>
		public decimal? DiscountPercent { get; set; }
		public decimal FinalPrice { get; set; }
		public decimal TaxAmount { get; set; }

        /// <summary>
        /// Defaults to DiscountType.None, the enum's 0 member.
        /// </summary>
        public DiscountType DiscountType { get; set; }
        public int AllocationPoints { get; set; }

        [StringLength(20)]
        public string SerialNo { get; set; }
	}
}
