using System;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// Each receipt line is limited by length: Code 16, Description 100, ReceivedBy 256 and both
    /// serials 20.
    /// </summary>
    public class InventoryReceive
    {
        // CONSTRAINT: Note that the StoreGroupId "ForeignKeyConstraint1", BatchReceiptId "ForeignKeyConstraint2", WorkOrderDetailId "ForeignKeyConstraint3" and WarehouseId "ForeignKeyConstraint4" constraints have not been written since these reference complicated POS tables
        // which have not yet been bootstrapped in Entity Framework

        [Key]
        public int Id { get; set; }
        public DateTime LogDate { get; set; }
        public int WarehouseId { get; set; }
        /// <summary>
        /// Null SupplierOrderId means goods received without a supplier order.
        /// </summary>
        public int? SupplierOrderId { get; set; }
        public int SupplierId { get; set; }
        [StringLength(16)]
        public string Code { get; set; }
        [StringLength(100)]
        public string Description { get; set; }
        [StringLength(256)]
        public string ReceivedBy { get; set; }
        public decimal Quantity { get; set; }

        public decimal Price { get; set; }
        /// <summary>
        /// Expiry and ExpiryDays are both nullable; nothing here makes them agree or requires one.
        /// </summary>
        public DateTime? Expiry { get; set; }
        public int? ExpiryDays { get; set; }
        public int Status { get; set; }
        /// <summary>
        /// Nothing ties Value to Quantity times Price here; it is stored as given.
        /// </summary>
        public decimal Value { get; set; }

        [StringLength(20)]
        public string SerialNo { get; set; }

        [StringLength(20)]
        public string SupplierSerialNo { get; set; }
    }
}
