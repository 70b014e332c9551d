/*
 * A purchase order to a supplier with billing and delivery ids, dates, totals and its order items,
 * plus the SupplierOrderStatus enum.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	public class SupplierOrder
	{
        public SupplierOrder()
        {
            // A HashSet of SupplierOrderItem, which overrides no equality, so two items with the
            // same LineNo are both kept.
            OrderItems = new HashSet<SupplierOrderItem>();
        }
		[Key]
		public int Id { get; set; }
		[StringLength(20)]
		public string Reference { get; set; }
		public int SupplierId { get; set; }
		[StringLength(50)]
		public string SupplierName { get; set; }
		public int BillingId { get; set; }
		[StringLength(50)]
		public string BillingName { get; set; }
		public int DeliveryId { get; set; }
		[StringLength(50)]
		public string DeliveryName { get; set; }
		[StringLength(256)]
		public string CreatedBy { get; set; }
		public DateTime CreatedDate { get; set; }
		public DateTime DeliveryDate { get; set; }
		/// <summary>
		/// Status is a plain int; a new order holds 0, which casts to SupplierOrderStatus.Draft.
		/// </summary>
		public int Status { get; set; }
		public string Notes { get; set; }
		public decimal Subtotal { get; set; }
		public decimal Tax { get; set; }
		public decimal Shipping { get; set; }
		public decimal TotalPrice { get; set; }

		
		public ICollection<SupplierOrderItem> OrderItems { get; set; }
	}

	public enum SupplierOrderStatus { Draft, Created, Submitted, Received }
}
