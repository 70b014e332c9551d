/*
 * Wraps a read-only PartFormats list under Stops; SpacingInfo references it, and the list is kept
 * uncopied.
 */
#nullable disable
using System.Collections.Generic;

namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class TabStopList
{
    private IReadOnlyList<PartFormats> stops;

    public IReadOnlyList<PartFormats> Stops
    {
        get
        {
            return this.stops;
        }
        set
        {
            this.stops = value;
        }
    }
}
