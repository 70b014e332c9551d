/*
 * Settings record of names, flags, formatting strings and ranks, where Position and Rank start at
 * -1 and IsExpanded and IsActive start true. Clone copies the scalar fields, gives the copy its
 * own Indices list, and deep-copies each ColumnDefinition in Items, down to their ColumnPart and
 * PartToken entries.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class CellStyleSettings
    {

        public string Name;
        public string Caption;
        public bool IsHidden;
        public bool IsCollapsed;
        public int Position=-1;
        public int Level;
        public bool IsDefault;
        public bool IsSelected;
        public bool IsVisible;
        public string Format;
        public string Label;
        public string Prefix;
        public string Suffix;
        public string Unit;
        public string Text;
        public bool IsFixed = false;
        public int Rank = -1;
        public bool IsRequired = false;
        public int Index;
        public List<int> Indices = new List<int>();
        public List<ColumnDefinition> Items = new List<ColumnDefinition>();
        public bool IsExpanded=true;
        public bool IsActive=true;
        public bool IsEnabled=false;

        public CellStyleSettings Clone()
        {
            // A member copy alone would share both lists with the original, so each one is
            // replaced below.
            CellStyleSettings clone = (CellStyleSettings)MemberwiseClone();
            clone.Indices = new List<int>(Indices);
            clone.Items = new List<ColumnDefinition>();
            foreach (var item in Items)
            {
                clone.Items.Add(item.Clone());
            }
            return clone;
        }

        public string Description;
    }
}
