#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

/// <summary>
/// Single-field wrapper that DataPoint creates lazily on the first Fill write.
/// </summary>
internal class FillHolder
{
    private FillFormat fill;

    public FillFormat Fill
    {
        get
        {
            return this.fill;
        }
        set
        {
            this.fill = value;
        }
    }
}
