/*
 * Barcode template with a Flag, a type and a description, whose Fields give each field's position;
 * the constructor starts Fields as an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PosBarcodeTemplate
    {
        public PosBarcodeTemplate() { Fields = new List<PosBarcodeTemplateField>(); }

        [Key]
        public int Id { get; set; }
        
        public string Flag { get; set; }

        public int Type { get; set; }

        public string Description { get; set; }

        public ICollection<PosBarcodeTemplateField> Fields { get; set; }
    }
}
