/*
 * Holds a warehouse's name, contact and address with its devices. The constructor starts Devices
 * as an empty HashSet, where Store uses a List.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Warehouse
    {
        public Warehouse()
        {
            Devices = new HashSet<Device>();
        }
        [Key]
        public int Id { get; set; }
        /// <summary>
        /// Name is required and at most 50 characters; Contact and Phone have no limit.
        /// </summary>
        [Required, StringLength(50)]
        public string Name { get; set; }
        public string Contact { get; set; }
        public string Phone { get; set; }
        [StringLength(100)]
        public string Street1 { get; set; }
        [StringLength(100)]
        public string Street2 { get; set; }
        [StringLength(50)]
        public string City { get; set; }
        [StringLength(10)]
        public string Postcode { get; set; }
        [StringLength(3)]
        public string State { get; set; }


        
        public IEnumerable<Device> Devices { get; set; }

        
    }
}
