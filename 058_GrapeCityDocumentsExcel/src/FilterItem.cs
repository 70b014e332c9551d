/*
 * One filter entry: a Position that is -1 until set, a list of integer Values and a set of flags.
 * FilterSettings keeps these in Items, and CellFilter.MatchesItem reads Position and Values from
 * them.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class FilterItem
    {
        public int Position = -1;
        public bool IsExcluded;
        public bool IsTop;
        public bool IsBottom;
        public bool IsFirst;
        public bool IsLast;
        public List<int> Values = new List<int>();
        public bool IsNullable=false;
        public bool IsEmpty=false;
        public bool IsSelected=false;
        public bool IsRange = false;
        public bool IsVisible = true;
        public bool IsLocked=false;
        public bool IsDefault=false;
        public bool IsFixed=false;
        public bool IsGrouped=false;
        public bool IsExpanded = false;

        public FilterItem Clone()
        {
            FilterItem clone = (FilterItem)MemberwiseClone();
            // Values gets its own list; every other member is a value type, so the member copy
            // already separates them.
            clone.Values = new List<int>(Values);
            return clone;
        }
    }
}
