/*
 * Describes a label format: its format id, name, stock width and height, type, print orientation,
 * preset data, status flags and the labels it contains.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosLabelFormat
    {
        [Key]
        public int Id { get; set; }
        public int FormatId { get; set; }
        public string Name { get; set; }
        public decimal StockWidth { get; set; }
        public decimal StockHeight { get; set; }
        public int Type { get; set; }

        /// <summary>
        /// Labels is virtual, so a subclass such as an Entity Framework proxy can override it for
        /// lazy loading; it has no initializer here.
        /// </summary>
        public virtual ICollection<PosLabel> Labels { get; set; }

        public string PresetData { get; set; }
        public bool IsRegulated { get; set; }
        public bool IsEnabled { get; set; }
        public int PrintOrientation { get; set; }

    }
}
