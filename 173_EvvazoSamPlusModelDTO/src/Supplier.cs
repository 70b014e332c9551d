/*
 * Holds a supplier's details, with DataAnnotations limits that validation can check.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
	public class Supplier
	{
		[Key]
		public int Id { get; set; }
		public bool Active { get; set; }
		/// <summary>
		/// [Required] rejects a null, empty or whitespace-only name, and StringLength(50) rejects a
		/// longer one.
		/// </summary>
		[Required, StringLength(50)]
		public string Name { get; set; }
		[StringLength(20)]
		public string ABN { get; set; }
		[StringLength(50)]
		public string Contact { get; set; }
		[StringLength(100)]
		public string Street1 { get; set; }
		[StringLength(100)]
		public string Street2 { get; set; }
		[StringLength(50)]
		public string City { get; set; }
		[StringLength(10)]
		public string Postcode { get; set; }
        /// <summary>
        /// State allows at most three characters, Postcode at most ten, and Notes has no limit.
        /// </summary>
        [StringLength(3)]
        public string State { get; set; }
        [StringLength(20)]
        public string Phone { get; set; }
        [StringLength(20)]
		public string Fax { get; set; }
        [StringLength(100)]
        public string Email { get; set; }
        /// <summary>
        /// MinOrder is a plain decimal, 0 when unset.
        /// </summary>
        public decimal MinOrder { get; set; }
        [StringLength(20)]
        public string AccountNo { get; set; }
        public string Notes { get; set; }
	}
}
