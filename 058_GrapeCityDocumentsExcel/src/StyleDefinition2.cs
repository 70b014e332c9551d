/*
 * Pairs a named style with a StyleTable3 of cell, row and column entries, and picks which of those
 * stores to hand out for a requested scope.
 */
namespace GrapeCity.Documents.Excel
{
    internal class StyleDefinition2
    {
        private string _name;
        private string _displayName;
        private StyleScope _applyTo;

        public StyleTable3 Styles = new StyleTable3();

        public string Name
        {
            get { return _name; }
            set { _name = value; }
        }

        public string DisplayName
        {
            get { return _displayName; }
            set { _displayName = value; }
        }

        public StyleScope ApplyTo
        {
            get { return _applyTo; }
            set { _applyTo = value; }
        }
        /// <summary>
        /// Flags are tested in a fixed order, so CellStyle wins over RowStyle, which wins over
        /// ColumnStyle. A scope with none of the three set returns null.
        /// </summary>
        public IntervalList GetStyleTargets(StyleScope scope)
        {
            IntervalList intervals = null;
            if ((scope & StyleScope.CellStyle) == StyleScope.CellStyle)
            {
                // The keys are sorted so spans are added in ascending order. For example, keys 5
                // and 2 give spans with bounds 2 to 3, then 5 to 6.
                System.Collections.Generic.List<int> keys = System.Linq.Enumerable.ToList(Styles.CellStyles.Keys);
                keys.Sort();
                intervals = new IntervalList();
                foreach (int row in keys)
                {
                    TextSpan span = new TextSpan();
                    span.SetBounds(row, row + 1);
                    span.Formats = Styles.CellStyles[row].Clone();
                    intervals.Add(span, true);
                }
            }
            else if ((scope & StyleScope.RowStyle) == StyleScope.RowStyle)
            {
                // The stored list itself is returned, not a new one, so changes the caller makes
                // show up in Styles.
                intervals = Styles.RowStyles;
            }
            else if ((scope & StyleScope.ColumnStyle) == StyleScope.ColumnStyle)
            {
                intervals = Styles.ColumnStyles;
            }
            return intervals;
        }
    }
}
