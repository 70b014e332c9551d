/*
 * Holds an image either as a file path or as raw Content bytes, with an optional ImageNo.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Image
    {
        [Key]
        public int Id { get; set; }
        public UpdateAction UpdateAction { get; set; }
        /// <summary>
        /// ImageNo is nullable, so an image can exist without a number.
        /// </summary>
        public int? ImageNo { get; set; }
        public string FilePath { get; set; }
        public byte[] Content { get; set; }
    }
}
