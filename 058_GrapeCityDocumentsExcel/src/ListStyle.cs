/*
 * Extends ElementStyle with a ScopeFilter Alignment, a Wrapped flag and a string list, Entries,
 * filled through its getter.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel
{
    internal class ListStyle:ElementStyle
    {
        public ScopeFilter Alignment
        {
            get { return this.alignment; }
            set { this.alignment = value; }
        }
        private ScopeFilter alignment;

        public List<string> Entries => entries;
        private List<string> entries = new List<string>();
        public bool Wrapped
        {
            get { return this.wrapped; }
            set { this.wrapped = value; }
        }
        private bool wrapped;

        public override ElementStyle Clone()
        {
            ListStyle clone = (ListStyle)base.Clone();
            // Entries has no setter, so only Clone swaps the list: the clone gets its own copy,
            // keeping later adds on either side separate.
            clone.entries = new List<string>(this.Entries);
            return clone;
        }
    }
}
