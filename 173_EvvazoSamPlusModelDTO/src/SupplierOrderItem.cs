/*
 * One line of a supplier order: the supplier item, ordered and received quantities, prices,
 * optional expiry date or days, and serial numbers.
 */
using System;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class SupplierOrderItem
    {
        public int LineNo { get; set; }
        public SupplierItem SupplierItem { get; set; }
        /// <summary>
        /// Code has no length limit here, while SupplierItem.Code is capped at 16.
        /// </summary>
        public string Code { get; set; }
        public decimal UnitPrice { get; set; }
        public decimal Quantity { get; set; }
        public decimal ReceivedQuantity { get; set; }
        public decimal TotalPrice { get; set; }
        public DateTime? Expiry { get; set; }
        public int? ExpiryDays { get; set; }
        public decimal Value { get; set; }
        [StringLength(20)]
        public string SerialNo { get; set; }
		[StringLength(20)]
		public string SupplierSerialNo { get; set; }
    }
}
