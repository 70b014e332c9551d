using System.Collections.Generic;

namespace GrapeCity.Win.Text.Filters
{
    /// <summary>
    /// The ideographic variation table IVSCharHelper reads: base character code point to the number
    /// of variation selectors registered for it. The registered sequences (the product's copy of the
    /// Ideographic Variation Database) are not in the source, so the table is empty: no sequence is
    /// recognised and IVS input is handled as ordinary characters.
    /// </summary>
    internal sealed class IVSTable
    {
        private readonly Dictionary<int, int> _ivdTable = new Dictionary<int, int>();

        public Dictionary<int, int> IVDTable
        {
            get { return this._ivdTable; }
        }
    }
}
