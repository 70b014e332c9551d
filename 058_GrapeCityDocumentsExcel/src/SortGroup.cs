/*
 * Named sort group with index, level, a PivotSortType value, a visible flag, a table of SortRange
 * rows and a flat list of SortRange items. Clone starts from a member copy and then rebuilds Rows,
 * row by row, and Items from cloned ranges.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class SortGroup
    {
        public int Index;
        public int Level;
        public string Name;
        public PivotSortType Range;
        public List<List<SortRange>> Rows = new List<List<SortRange>>();
        public List<SortRange> Items=new List<SortRange>();
        public bool IsVisible;

        public SortGroup Clone()
        {
            SortGroup clone=(SortGroup)MemberwiseClone();
            // Without this step the clone would share the nested row lists, so editing a range in
            // one group would show up in the other.
            clone.Rows = new List<List<SortRange>>();
            foreach (var item in Rows)
            {
                List<SortRange> row = new List<SortRange>();
                clone.Rows.Add(row);
                foreach (var item2 in item)
                {
                    row.Add(item2.Clone());
                }
            }
            clone.Items = new List<SortRange>();
            foreach (var item in Items)
            {
                clone.Items.Add(item.Clone());
            }
            return clone;
        }
    }
}
