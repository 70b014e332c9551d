/*
 * Names an image by its ImageNo key and gives its display name and URL.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class CoolImage
    {
        [Key]
        public int ImageNo { get; set; }
        public string Name { get; set; }
        public string Url { get; set; }
    }
}
