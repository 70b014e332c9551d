/*
 * Base for group types: a keyed Code, a required name, an external code, a colour, and an image
 * given either by URL or as an Image object.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public abstract class GroupBase
    {
        /// <summary>
        /// Code must be 1 to 999999, so a Code of 0 fails validation.
        /// </summary>
        [Key]
        [Range(1, 999999)]
        public int Code { get; set; }
        public UpdateAction UpdateAction { get; set; }
        [StringLength(50)]
        public string ExternalCode { get; set; }
        [Required]
        [StringLength(50)]
        public string Name { get; set; }

        [StringLength(50)]
        public string Color { get; set; }
        /// <summary>
        /// ImageUrl and Image are set independently, and nothing here keeps them in step.
        /// </summary>
        public string ImageUrl { get; set; }

        public Image Image { get; set; }
    }
}
