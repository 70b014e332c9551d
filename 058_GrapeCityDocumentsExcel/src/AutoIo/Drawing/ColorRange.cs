/*
 * Holds a pair of IntegerValue references, Low and High, as plain read-write properties with no
 * checks; either may be null.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ColorRange
{
    private IntegerValue low;

    private IntegerValue high;

    public IntegerValue Low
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

    public IntegerValue High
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
