/*
 * Department node in a group hierarchy that holds its MainGroups; the constructor starts that
 * collection as an empty list rather than null.
 */
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;

namespace Evvazo.SamPlus.Model.DTO
{
    public class Department : GroupBase
    {
        public Department() { MainGroups = new List<MainGroup>(); }

        // Navigation properties
        public virtual IEnumerable<MainGroup> MainGroups { get; set; }
    }
}
