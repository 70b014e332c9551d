/*
 * Wraps one PercentValue; in the setter this.value names the field, while bare value is the
 * incoming argument.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class FontSize
{
    private PercentValue value;

    public PercentValue Value
    {
        get
        {
            return this.value;
        }
        set
        {
            this.value = value;
        }
    }
}
