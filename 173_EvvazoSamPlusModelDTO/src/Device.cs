/*
 * Describes a networked device assigned to a store and a device model, with a custom validation
 * rule that requires at least one location.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Device
    {
        /// <summary>
        /// Locations starts as an empty list, so a newly built Device fails MinLocations until at
        /// least one location is added.
        /// </summary>
        public Device() { Locations = new List<Location>(); }

        [Key]
        public int Id { get; set; }

        [Required]
        [StringLength(50)]
        public string Name { get; set; }

        public bool Online { get; set; }

        public bool LowPriority { get; set; }

        public bool IsServer { get; set; }

        [Required]
        [StringLength(50)]
        public string NetworkAddress { get; set; }

        public string ImageUrl { get; set; }

        [Required]
        public int StoreId { get; set; }

        [CustomValidation(typeof(Device), "MinLocations")]
        public ICollection<Location> Locations { get; set; }

        [Required]
        public int DeviceModelId { get; set; }
        public DeviceModel DeviceModel { get; set; }

        /// <summary>
        /// Returns an error tied to the Locations member when the collection is null or has zero
        /// entries; one or more entries return Success.
        /// </summary>
        public static ValidationResult MinLocations(ICollection<Location> model, ValidationContext validationContext)
        {
            if (model == null || model.Count < 1)
                return new ValidationResult("A device must have at least one location assigned.", new[] { "Locations" });

            return ValidationResult.Success;
        }
    }
}
