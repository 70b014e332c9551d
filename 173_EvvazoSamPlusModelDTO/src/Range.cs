using System.Collections.Generic;

namespace Evvazo.SamPlus.Model.DTO
{
    /// <summary>
    /// Range is a class in this namespace and shares its name with RangeAttribute, which can be
    /// written as [Range] elsewhere.
    /// </summary>
    public class Range
    {

        // Constraint: ForeignKeyConstraint1 ignored since it refers to columns in a POS table which has no navigation properties

        public int Id { get; set; }
        public string Name { get; set; }
        public bool IsItemBased { get; set; }

        /// <summary>
        /// Lookups is null until something assigns it.
        /// </summary>
        public ICollection<RangeLookup> Lookups { get; set; }
    }
}
