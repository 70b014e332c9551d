/*
 * Holds string rows and a list of RangeEntry items behind an enabled flag. Clone starts from a new
 * RowSet and copies each row list and each entry, so the clone shares no list with the original.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class RowSet
    {
        public bool IsEnabled = true;
        public List<List<string>> Rows = new List<List<string>>();
        public List<RangeEntry> Entries = new List<RangeEntry>();

        public RowSet Clone()
        {
            RowSet clone=new RowSet();
            clone.IsEnabled = IsEnabled;
            foreach (var item in Rows)
            {
                clone.Rows.Add(new List<string>(item));
            }
            foreach (var item in Entries)
            {
                clone.Entries.Add(item.Clone());
            }
            return clone;
        }
    }
}
