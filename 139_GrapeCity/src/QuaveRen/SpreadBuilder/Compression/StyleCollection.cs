/*
 * Keeps an ordered list of cell style entries. Callers add entries one at a time or from the
 * built-in defaults, and read them back through Styles.
 */
using System.Collections.Generic;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
    internal class StyleCollection
    {
        private readonly List<CellStyleEntry> mStyles = new List<CellStyleEntry>(10);
        public StyleCollection()
        {}

        internal IEnumerable<CellStyleEntry> Styles => mStyles;

        public void AddRec(CellStyleEntry style)
        {
            mStyles.Add(style);
        }

        public void AddDefaults()
        {
            // Appends without checking for duplicates, so a second call adds every default entry
            // again.
            foreach (CellStyleEntry style in SpreadsheetHelpers.DEFAULT_BUILTINSTYLES)
                AddRec(style);
        }

        public void Clear()
        {
            mStyles.Clear();
        }
    }
}
