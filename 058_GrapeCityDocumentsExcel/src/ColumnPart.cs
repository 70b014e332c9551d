/*
 * One part of a column entry with key, label, value, text and level, plus an ordered PartToken
 * list. Clone replaces the shared Parts list with fresh copies of each token.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ColumnPart
    {
        public string Key;
        public string Label;
        public string Value;
        public string Text;
        public int Level;

        public List<PartToken> Parts = new List<PartToken>();

        public ColumnPart Clone()
        {
            ColumnPart clone=(ColumnPart)MemberwiseClone();
            clone.Parts = new List<PartToken>();
            foreach (PartToken item in Parts)
            {
                clone.Parts.Add(item.Clone());
            }
            return clone;
        }
    }
}
