/*
 * Holds Start and End as two IntegerValue references; ShapeAnchor2 stores one as Fill. No ordering
 * between Start and End is checked.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class GradientStops
{
    private IntegerValue start;

    private IntegerValue end;

    public IntegerValue Start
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

    public IntegerValue End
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
