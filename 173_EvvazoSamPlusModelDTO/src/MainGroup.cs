/*
 * Middle group level: it holds a DepartmentCode and its SubGroups, which the constructor starts as
 * an empty list.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class MainGroup : GroupBase
    {
        public MainGroup() { SubGroups = new List<SubGroup>(); }

        public int DepartmentCode { get; set; }

        // Navigation properties
        public virtual IEnumerable<SubGroup> SubGroups { get; set; }
    }
}
