/*
 * Extends ShapeStrings with a First string and an OptionGroup Style; both are plain stored
 * references with no defaults or checks.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ShapeLabel : ShapeStrings
{
    private string first;

    private OptionGroup style;

    public string First
    {
        get
        {
            return first;
        }
        set
        {
            first = value;
        }
    }

    public OptionGroup Style
    {
        get
        {
            return this.style;
        }
        set
        {
            this.style = value;
        }
    }
}
