/*
 * Aggregates a marker, a PartFormats, a SeriesHolder2 and a SidePair as four plain references.
 * Unlike SeriesHolder2 itself, nothing here is created on demand. Callers must assign Series or
 * Sides before writing through them, or the access throws NullReferenceException.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LayoutContent
{
    private EmptyMarker marker;

    private PartFormats parts;

    private SeriesHolder2 series;

    private SidePair sides;

    public EmptyMarker Marker
    {
        get
        {
            return this.marker;
        }
        set
        {
            this.marker = value;
        }
    }

    public PartFormats Parts
    {
        get
        {
            return this.parts;
        }
        set
        {
            this.parts = value;
        }
    }

    public SeriesHolder2 Series
    {
        get
        {
            return this.series;
        }
        set
        {
            this.series = value;
        }
    }

    public SidePair Sides
    {
        get
        {
            return this.sides;
        }
        set
        {
            this.sides = value;
        }
    }
}
