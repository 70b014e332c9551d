/*
 * Holds a postal address whose DataAnnotations attributes set length limits for validation; only
 * Street1 is required.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Address
    {
        [Required]
        [StringLength(100)]
        public string Street1 { get; set; }

        [StringLength(100)]
        public string Street2 { get; set; }

        [StringLength(50)]
        public string City { get; set; }

        [StringLength(10)]
        public string Postcode { get; set; }

        /// <summary>
        /// State accepts at most three characters.
        /// </summary>
        [StringLength(3)]
        public string State { get; set; }
    }
}
