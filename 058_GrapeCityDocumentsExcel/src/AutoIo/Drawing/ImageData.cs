/*
 * Pairs a Source string with a FormatOptions reference; both are stored as given, and no check
 * ties Source to any particular form.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ImageData
{
    private string source;

    private FormatOptions options;

    public string Source
    {
        get
        {
            return this.source;
        }
        set
        {
            this.source = value;
        }
    }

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
