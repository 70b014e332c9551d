#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Low and high brushes of a colour range; their order is not checked here.
/// </summary>
internal class ColorRange
{
    private Brush2 low;

    private Brush2 high;

    public Brush2 Low
    {
        get
        {
            return this.low;
        }
        set
        {
            this.low = value;
        }
    }

    public Brush2 High
    {
        get
        {
            return this.high;
        }
        set
        {
            this.high = value;
        }
    }
}
