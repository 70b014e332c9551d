/*
 * Named column entry with title, caption, visibility flags and a list of ColumnPart children.
 * Clone copies the fields and then rebuilds Children, each ColumnPart cloning its own PartToken
 * list.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ColumnDefinition
    {
        public string Name;
        public string Title;
        public bool IsHidden;
        public bool IsCollapsed;
        public List<ColumnPart> Children = new List<ColumnPart>();
        public string Caption;

        public ColumnDefinition Clone()
        {
            ColumnDefinition clone=(ColumnDefinition)MemberwiseClone();
            clone.Children = new List<ColumnPart>();
            foreach (ColumnPart item in Children)
            {
                clone.Children.Add(item.Clone());
            }
            return clone;
        }
    }
}
