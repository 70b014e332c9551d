/*
 * Holds one ContentBlock reference; ContentFormats and SeriesHolder2 create it lazily on first
 * set.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ContentWrapper
{
    private ContentBlock content;

    public ContentBlock Content
    {
        get
        {
            return this.content;
        }
        set
        {
            this.content = value;
        }
    }
}
