/*
 * Settings for one filter: index and depth starting at -1, view mode and axis enums, flags, and a
 * list of FilterItem entries. CellFilter holds one of these, searches its Items in MatchesItem and
 * clones it in CellFilter.Clone.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class FilterSettings
    {
        public int Depth = -1;
        public PivotViewMode Mode = PivotViewMode.Normal;
        public bool IsEnabled = true;
        public bool IsHidden = false;
        public bool IsCollapsed;
        public bool IsTotal;
        public bool IsSubtotal = false;
        public bool IsAutoSize = true;
        public PivotFieldAxis Kind = PivotFieldAxis.AxisValues;
        public int Index = -1;
        public string Caption;
        public List<FilterItem> Items = new List<FilterItem>();
        public bool IsRepeated = false;
        public string Name;

        public FilterSettings Clone()
        {
            FilterSettings clone = (FilterSettings)MemberwiseClone();
            // The clone gets a new Items list of cloned entries, so changing a copied filter's
            // items or their Values leaves the original as it was.
            clone.Items = new List<FilterItem>();
            foreach (var item in Items)
            {
                clone.Items.Add(item.Clone());
            }
            return clone;
        }
    }
}
