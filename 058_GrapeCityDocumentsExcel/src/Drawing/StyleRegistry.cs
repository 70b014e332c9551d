/*
 * Owns the FormatEntry objects, keyed by id, and the one SlotAllocator that all their counters
 * share for shared slots.
 */
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.Drawing
{
    internal class StyleRegistry
    {
        public FormatEntry AddEntry(int id)
        {
            FormatEntry entry = new FormatEntry(id, this);
            // Dictionary.Add throws ArgumentException if an entry with this id already exists.
            Entries.Add(id, entry);
            return entry;
        }
        private readonly SlotAllocator slots = new SlotAllocator();
        private readonly Dictionary<int, FormatEntry> entries = new Dictionary<int, FormatEntry>();
        public SlotAllocator Slots => slots;
        public Dictionary<int, FormatEntry> Entries => this.entries;
    }
}
