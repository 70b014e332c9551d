/*
 * Pairs a Caption string with an EntryList; reaching the ValueTag items means going through
 * Items.Entries, and either step may be null.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LegendEntry
{
    private string caption;

    private EntryList items;

    public string Caption
    {
        get
        {
            return this.caption;
        }
        set
        {
            this.caption = value;
        }
    }

    public EntryList Items
    {
        get
        {
            return this.items;
        }
        set
        {
            this.items = value;
        }
    }
}
