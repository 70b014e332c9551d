/*
 * A named set of preset keys. There is no constructor, so PresetKeys stays null until assigned.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosPresetCollection
    {
        [Key]
        public int Id { get; set; }

        public string Name { get; set; }

        public ICollection<PosPresetKey> PresetKeys { get; set; }
    }
}
