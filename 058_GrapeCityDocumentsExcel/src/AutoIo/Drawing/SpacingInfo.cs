/*
 * Holds a read-only list of PartFormats as Paragraphs and a TabStopList whose Stops is another
 * such list; both are stored as passed and may be null.
 */
#nullable disable
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class SpacingInfo
{
    private IReadOnlyList<PartFormats> paragraphs;

    private TabStopList tabStops;

    public IReadOnlyList<PartFormats> Paragraphs
    {
        get
        {
            return this.paragraphs;
        }
        set
        {
            this.paragraphs = value;
        }
    }

    public TabStopList TabStops
    {
        get
        {
            return this.tabStops;
        }
        set
        {
            this.tabStops = value;
        }
    }
}
