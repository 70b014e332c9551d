/*
 * Holds a store's contact and address details, time zone, culture, rounding rule and devices. The
 * constructor sets Devices to an empty list. Unlike Supplier and Warehouse, no string here carries
 * a length limit.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Store
    {
        public Store()
        {
            Devices = new List<Device>();
        }
		[Key]
		public int Id { get; set; }
		public string Name { get; set; }
		public string ABN { get; set; }
		public string Contact { get; set; }
		public string Street1 { get; set; }
		public string Street2 { get; set; }
		public string City { get; set; }
		public string Postcode { get; set; }
		public string State { get; set; }
		public string Phone { get; set; }
		public string Phone2 { get; set; }
		public string Email { get; set; }
		public string Notes { get; set; }
		public string TimeZoneId { get; set; }
		/// <summary>
		/// Nullable, so a store can have no StoreGroupId.
		/// </summary>
		public int? StoreGroupId { get; set; }
        public bool Online { get; set; }

        public string Culture { get; set; }
        public string RoundingRule { get; set; }

        public IEnumerable<Device> Devices { get; set; }
    }
}
