/*
 * Exposes Content and Image through two wrapper objects that are created only on first set, so a
 * fresh instance reports null for both without allocating anything.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class ContentFormats
{
    private ContentWrapper contentWrapper;

    private ImageWrapper imageWrapper;

    public ContentBlock Content
    {
        get
        {
            return this.contentWrapper?.Content;
        }
        set
        {
            // Setting null still creates the wrapper; the getter then returns null through the
            // existing wrapper.
            if (this.contentWrapper == null)
            {
                this.contentWrapper = new ContentWrapper();
            }
            this.contentWrapper.Content = value;
        }
    }

    public ImageData Image
    {
        get
        {
            return this.imageWrapper?.Image;
        }
        set
        {
            if (this.imageWrapper == null)
            {
                this.imageWrapper = new ImageWrapper();
            }
            this.imageWrapper.Image = value;
        }
    }
}
