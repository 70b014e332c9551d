/*
 * Holds one ImageData; ContentFormats and SeriesHolder2 allocate it only when their Image setter
 * runs.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ImageWrapper
{
    private ImageData image;

    public ImageData Image
    {
        get
        {
            return this.image;
        }
        set
        {
            this.image = value;
        }
    }
}
