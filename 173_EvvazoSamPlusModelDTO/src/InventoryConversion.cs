/*
 * Relates a PLU to a sub PLU with a quantity for each side and a unit of measure, keyed by Id.
 * Each code carries its own description.
 */
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class InventoryConversion
    {
        [Key]
        public int Id { get; set; }
        
        public int PLUCode { get; set; }
        public string Description { get; set; }
        
        public int SubPLUCode { get; set; }
        public string SubDescription { get; set; }
        
        public int Uom { get; set; }
        
        /// <summary>
        /// Quantity and SubQuantity are separate decimals, and no rule here ties one to the other.
        /// </summary>
        public decimal Quantity { get; set; }
        
        public decimal SubQuantity { get; set; }

    }
}
