/*
 * Matches a cell's text against a pattern, using wildcard search when the pattern has wildcards
 * and a case-insensitive invariant comparison otherwise; _not inverts the outcome.
 */
using GrapeCity.Documents.Excel.Resources;
using System;

namespace GrapeCity.Documents.Excel
{
    internal class TextCriterion : IRowFilter
    {
        private readonly string _string;
        private readonly bool _not;

        public TextCriterion(string str, bool not = false)
        {
            this._string = str;
            this._not = not;
        }

        public bool Accept(CalcContext3 ctx, int row, int column, object data, bool ignoreBlank)
        {
            // Convert.ToString turns a null cell into an empty string before matching.
            string value = Convert.ToString(data);
            InvariantFormats provider = ctx.Workbook.Culture;
            bool result;
            if (TextSearch.HasWildcards(_string))
            {
                result = PlainSearch.b(value, _string, false, true, false, provider);
            }
            else
            {
                result = string.Equals(value, _string, StringComparison.InvariantCultureIgnoreCase);
            }
            // Comparing with _not flips the match when _not is true and keeps it otherwise.
            return result != _not;
        }
    }
}
