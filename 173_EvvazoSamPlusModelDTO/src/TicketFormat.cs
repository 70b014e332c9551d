/*
 * Describes a ticket format: an active flag, a required name, report file and title, and a grid
 * size.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class TicketFormat
    {
        public int Id { get; set; }
        public bool Active { get; set; }

        [Required]
        [StringLength(50)]
        public string Name { get; set; }
        public string ReportFileName { get; set; }
        public string ReportTitle { get; set; }

        /// <summary>
        /// Rows and Columns must each be 1 to 99, so a default of 0 fails validation.
        /// </summary>
        [Range(1, 99)]
        public int Rows { get; set; }

        [Range(1, 99)]
        public int Columns { get; set; }
    }
}
