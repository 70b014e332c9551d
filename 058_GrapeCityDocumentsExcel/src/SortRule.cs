/*
 * Named list of SortRange entries. Clone creates a new rule, copies Name and adds a clone of each
 * range, so no range is shared with the original.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class SortRule
    {
        public string Name;
        public List<SortRange> Ranges = new List<SortRange>();

        public SortRule Clone()
        {
            SortRule clone=new SortRule();
            clone.Name = this.Name;
            foreach (var item in Ranges)
            {
                clone.Ranges.Add(item.Clone());
            }
            return clone;
        }
    }
}
