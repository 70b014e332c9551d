/*
 * Names a group level by its key Id.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class GroupLevel
    {
        [Key]
        public int Id { get; set; }
        public string Name { get; set; }
    }
}
