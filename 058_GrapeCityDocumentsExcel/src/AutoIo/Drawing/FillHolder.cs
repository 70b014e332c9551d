/*
 * Holds one PercentValue Fill; DataPoint creates it on the first Fill set and forwards to it.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class FillHolder
{
    private PercentValue fill;

    public PercentValue Fill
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
