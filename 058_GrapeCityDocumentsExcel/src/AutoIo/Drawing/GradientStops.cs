#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Start and end brushes of a gradient; either may be null and nothing ties them together.
/// </summary>
internal class GradientStops
{
    private Brush2 start;

    private Brush2 end;

    public Brush2 Start
    {
        get
        {
            return this.start;
        }
        set
        {
            this.start = value;
        }
    }

    public Brush2 End
    {
        get
        {
            return this.end;
        }
        set
        {
            this.end = value;
        }
    }
}
