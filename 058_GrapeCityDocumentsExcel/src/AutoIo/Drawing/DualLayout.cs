/*
 * Groups a ShapeName under Primary and a SeriesList under Secondary as independent plain
 * references; nothing links or validates the two.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class DualLayout
{
    private ShapeName primary;

    private SeriesList secondary;

    public ShapeName Primary
    {
        get
        {
            return this.primary;
        }
        set
        {
            this.primary = value;
        }
    }

    public SeriesList Secondary
    {
        get
        {
            return this.secondary;
        }
        set
        {
            this.secondary = value;
        }
    }
}
