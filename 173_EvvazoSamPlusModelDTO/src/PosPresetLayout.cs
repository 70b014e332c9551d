/*
 * Describes a preset layout for a display. It holds an active flag, name, display id and type, a
 * CSS filename, default panel names for three groups and for items, an optional startup
 * collection, and its panels.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosPresetLayout
    {
        public PosPresetLayout() { PresetPanels = new List<PosPresetPanel>(); }

        [Key]
        public int Id { get; set; }

        public bool Active { get; set; }

        public string Name { get; set; }

        public int DisplayId { get; set; }

        public PosDisplayType DisplayType { get; set; }

        public string LayoutCssFilename { get; set; }

        public string DefaultGroup1Panel { get; set; }
        public string DefaultGroup2Panel { get; set; }
        public string DefaultGroup3Panel { get; set; }

        public string DefaultItemPanel { get; set; }

        /// <summary>
        /// StartupCollectionId is nullable, so a layout may have no startup collection.
        /// </summary>
        public int? StartupCollectionId { get; set; }

        public PosPresetCollection StartupCollection { get; set; }

        public ICollection<PosPresetPanel> PresetPanels { get; set; }
    }
}
