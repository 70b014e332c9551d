using System;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	/// <summary>
	/// Names are stored beside the ids so each row can be read without joining the related tables.
	/// </summary>
	public class InventoryMovement
	{
        // CONSTRAINT: Several foreign key constraints that have not been written here - related to POS server tables which are too complex for SAM4s and not maintainable with navigation properties
        
		[Key]
		public int Id { get; set; }
		public DateTime LogDate { get; set; }
		public int RecordNo { get; set; }
		public string Reason { get; set; }
		public int WarehouseId { get; set; }
		public string WarehouseName { get; set; }

		/// <summary>
		/// Null means the movement is not a transfer; when set it names the other warehouse.
		/// </summary>
		public int? TransferWarehouseId { get; set; }
		public string TransferWarehouseName { get; set; }

		public int ClerkId { get; set; }
		public string ClerkName { get; set; }
		public int StoreId { get; set; }
		public string StoreName { get; set; }
		public int DeviceId { get; set; }
		public string DeviceName { get; set; }
		public int PLUCode { get; set; }
		public string Description { get; set; }
		/// <summary>
		/// Quantity is decimal and has no sign rule, so negative amounts pass.
		/// </summary>
		public decimal Quantity { get; set; }
		public int Uom { get; set; }
		public decimal UnitCost { get; set; }
	}
}
