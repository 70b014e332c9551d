/*
 * Holds the shared string table as a read-only list of SharedStringEntry objects, each a key with
 * its SharedStringItem; the list is null until assigned.
 */
namespace GrapeCity.Documents.Excel.AutoIo.SharedStrings
{
    internal class SharedStringTable
    {
        public System.Collections.Generic.IReadOnlyList<SharedStringEntry> Entries
        {
            get
            {
                return this.entries;
            }
            set
            {
                this.entries = value;
            }
        }

        private System.Collections.Generic.IReadOnlyList<SharedStringEntry> entries;
    }
}
