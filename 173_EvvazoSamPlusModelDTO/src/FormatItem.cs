/*
 * Describes one field of a format: its name, type, default value, size in lines and characters,
 * and optional lookup and nutrition template entries.
 */
using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    public class FormatItem
    {
        public string Name { get; set; }
        public FormatItemType Type { get; set; }
        public bool Disabled { get; set; }
        public string DefaultValue { get; set; }
        /// <summary>
        /// Neither sequence has an initializer, so each is null unless assigned.
        /// </summary>
        public IEnumerable<LookupItem> LookupItems { get; set; }
        public int Lines { get; set; }
        public int Characters { get; set; }
        public IEnumerable<NutritionTemplateLine> NutritionTemplateLines { get; set; }
    }
}
