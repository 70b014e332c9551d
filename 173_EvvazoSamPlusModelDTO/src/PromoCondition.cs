/*
 * One promotion condition with a type, a decimal quantity, and collections of groups, categories
 * and items; no constructor initializes these collections.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class PromoCondition
    {
        [Key]
        public int Id { get; set; }
        public PromoConditionType ConditionType { get; set; }
        public decimal Quantity { get; set; }

        public ICollection<Group> Groups { get; set; }
        public ICollection<Category> Categories { get; set; }
        public ICollection<Item> Items { get; set; }
    }
}
