/*
 * Holds one sales receipt: header values, money totals and points, plus its payments and line
 * items. The constructor starts both collections as empty lists, so a new receipt enumerates to
 * nothing rather than null, though either setter can still replace them.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	public class Receipt
	{
		public Receipt()
		{
			ReceiptPayments = new List<ReceiptPayment>();
			ReceiptItems = new List<ReceiptItem>();
		}

		/// <summary>
		/// [Key] marks Id as the entity key.
		/// </summary>
		[Key]
		public int Id { get; set; }
		public DateTime LogDate { get; set; }
		public int ReceiptNo { get; set; }
        public int ClerkId { get; set; }
        public string ClerkName { get; set; }
        /// <summary>
        /// Nullable, so a receipt can carry no customer id at all.
        /// </summary>
        public int? CustomerId { get; set; }
        public decimal CustomerDiscount { get; set; }
        public int AllocationPoints { get; set; }
        public int RedemptionPoints { get; set; }
        public decimal RedemptionValue { get; set; }
        public int StoreId { get; set; }
        public int DevicePortNo { get; set; }
        public int DeviceId { get; set; }
        public decimal Subtotal { get; set; }
        public decimal Discount { get; set; }
		public decimal Tax { get; set; }
		public decimal Rounding { get; set; }
        public decimal TotalPrice { get; set; }
		public bool IsTraining { get; set; }
        public bool IsOffline { get; set; }
		public decimal AccountPayment { get; set; }
		public decimal DepositPayment { get; set; }
        /// <summary>
        /// StringLength(50) lets validation reject a purchase order number longer than 50
        /// characters.
        /// </summary>
        [StringLength(50)]
        public string PurchaseOrderNo { get; set; }

        public virtual IEnumerable<ReceiptPayment> ReceiptPayments { get; set; }
        public virtual IEnumerable<ReceiptItem> ReceiptItems { get; set; }
	}
}
