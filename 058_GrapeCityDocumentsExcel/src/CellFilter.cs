/*
 * Keeps one filter's escaped text, tag, value, order, selection list and optional FilterSettings,
 * tied to the PivotCache2 passed in. Reset clears the value and the selections, and Clone gives
 * the copy its own FilterSettings.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class CellFilter
    {
        public string escapedText;
        public string Tag;
        object data;
        public FilterSettings Filter;
        PivotCache2 cache;
        public int Order = -1;
        public List<ItemLocation> Selections = new List<ItemLocation>();

        public CellFilter(PivotCache2 cache)
        {
            this.cache = cache;
        }

        public object Value
        {
            get { return data; }
            set { data = value; }
        }

        public string Text
        {
            // Each doubled single quote becomes one, so "O''Neil" reads "O'Neil".
            get { return escapedText.Replace("''", "'"); }
        }
        public void Reset()
        {
            this.data = null;
            this.Selections = new List<ItemLocation>();
        }

        public CellFilter Clone()
        {
            // The copy still shares Selections, the cache and the value object with the original;
            // only Filter is copied.
            CellFilter clone = (CellFilter)MemberwiseClone();
            if (Filter != null)
            {
                clone.Filter = Filter.Clone();
            }
            return clone;
        }

        /// <summary>
        /// True only for an item at the given position whose Values hold exactly itemIndex, e.g.
        /// {3} matches 3 but {3,4} does not; a null Filter gives false.
        /// </summary>
        public bool MatchesItem(int position,int itemIndex)
        {
            if (Filter == null)
            {
                return false;
            }
            foreach (var key in Filter.Items)
            {
                if (key.Position == position&&key.Values.Contains(itemIndex)&&key.Values.Count==1)
                {
                    return true;
                }
            }
            return false;
        }

    }
}
