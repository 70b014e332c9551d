/*
 * Wraps a read-only list of ValueTag items; the list reference is stored as given, not copied, and
 * may be null.
 */
#nullable disable
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class EntryList
{
    private IReadOnlyList<ValueTag> entries;

    public IReadOnlyList<ValueTag> Entries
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
}
