/*
 * Stores Bold and Italic as two separate PercentValue references with plain get and set; unset
 * ones stay null because no defaults are assigned.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class EmphasisInfo
{
    private PercentValue bold;

    private PercentValue italic;

    public PercentValue Bold
    {
        get
        {
            return this.bold;
        }
        set
        {
            this.bold = value;
        }
    }

    public PercentValue Italic
    {
        get
        {
            return this.italic;
        }
        set
        {
            this.italic = value;
        }
    }
}
