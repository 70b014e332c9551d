/*
 * Wraps one FormatOptions; ShapeLayout holds it as Layout, and ShapeRun reaches it through that.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class LayoutOptions
{
    private FormatOptions options;

    public FormatOptions Options
    {
        get
        {
            return this.options;
        }
        set
        {
            this.options = value;
        }
    }
}
