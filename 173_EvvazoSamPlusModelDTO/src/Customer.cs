/*
 * Describes a customer for validation and transfer: an Id, a required name, contact fields, two
 * optional addresses, loyalty points, credit figures and the customer group it belongs to.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Customer
    {
        /// <summary>
        /// The range is 1 to 99,999,999, so an unassigned Id of 0 fails validation.
        /// </summary>
        [Key]
        [Range(1, 99999999)]
        public int Id { get; set; }

        /// <summary>
        /// EnumDataType rejects an integer cast to UpdateAction that is not one of its defined
        /// members.
        /// </summary>
        [EnumDataType(typeof(UpdateAction))]
        public UpdateAction UpdateAction { get; set; }
        public bool Locked { get; set; }

        [Required]
        [StringLength(50)]
        public string Name { get; set; }

        [StringLength(50)]
        public string LastName { get; set; }

        [StringLength(50)]
        public string Company { get; set; }

        [StringLength(20)]
        public string ABN { get; set; }

        [StringLength(50)]
        public string Contact { get; set; }

        /// <summary>
        /// Validator.TryValidateObject does not descend into nested objects, so Address's Required
        /// Street1 is only checked when the Address is validated on its own.
        /// </summary>
        public Address Address { get; set; }

        public Address Address2 { get; set; }

        [StringLength(20)]
        public string Phone { get; set; }

        [StringLength(20)]
        public string Phone2 { get; set; }

        [StringLength(100)]
        public string Email { get; set; }

        public string Notes { get; set; }

        public bool AcceptMarketing { get; set; }

        //<!-- BLOYALTY -->
        public int AllocationPoints { get; set; }

        public int RedemptionPoints { get; set; }
        //<!-- ELOYALTY -->

        //<!-- BCREDIT -->
        public decimal CreditLimit { get; set; }
        /// <summary>
        /// No range is set here, so validation allows a balance that is negative or above
        /// CreditLimit.
        /// </summary>
        public decimal CreditBalance { get; set; }
        //<!-- ECREDIT -->

        // Constraint: Name = "FK_Customer_CustomerGroup" ignored since there is no navigation property
        [Range(1, 9999)]
        public int CustomerGroupId { get; set; }

        /// <summary>
        /// Barcode has no length limit, unlike the other text fields.
        /// </summary>
        public string Barcode { get; set; }
    }
}
