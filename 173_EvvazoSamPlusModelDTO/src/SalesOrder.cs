/*
 * Describes a sales order: its number, the terminal and person that created it, order and pickup
 * times, status, customer, delivery flag, optional grouping ids, items, deposits and sync details.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class SalesOrder
    {
        [Key]
        public int Id { get; set; }
		public int OrderNumber { get; set; }
        public int CreatedTerminalId { get; set; }
        public DateTime OrderTime { get; set; }
        public DateTime PickupTime { get; set; }
        public string CreatedBy { get; set; }
        public string Notes { get; set; }
        public string CustomerOrderReference { get; set; }
        /// <summary>
        /// Status is a plain int with no enum or range here.
        /// </summary>
        public int Status { get; set; }
        public int CustomerId { get; set; }
        public string CustomerName { get; set; }
        public bool Delivered { get; set; }
        /// <summary>
        /// The group, category and reason ids are nullable, so an order can leave each one unset.
        /// </summary>
        public int? OrderGroupId { get; set; }

        public int? OrderCategoryId { get; set; }
        public int? ReasonId { get; set; }

        /// <summary>
        /// OrderItems and Deposits have no initializer, so each is null unless assigned.
        /// </summary>
        public ICollection<SalesOrderItem> OrderItems { get; set; }

		public ICollection<SalesOrderDeposit> Deposits { get; set; }
		/// <summary>
		/// LastSynced and LastUpdated are nullable, so null keeps "never set" apart from a real
		/// time.
		/// </summary>
		public DateTime? LastSynced { get; set; }
		public bool Selected { get; set; }
		public int PosReceiptNumber { get; set; }
		public int PosReceiptTerminalId { get; set; }

        public DateTime? LastUpdated { get; set; }

        public UpdateAction UpdateAction { get; set; }
    }
}
