/*
 * Presents six properties over three lazily created holders. Title, Formula, Values and Format
 * forward to one SeriesInfo2, Content forwards to a ContentWrapper, and Image forwards to an
 * ImageWrapper. Each getter returns null while its holder is absent, and each setter creates the
 * holder first. Writing any of the four series properties therefore makes the shared SeriesInfo2
 * exist for the other three.
 */
#nullable disable
namespace GrapeCity.Documents.Excel.AutoIo.Drawing;

internal class SeriesHolder2
{
    /// <summary>
    /// Stays null until Title, Formula, Values or Format is set; once created it is kept, so later
    /// sets update the same object.
    /// </summary>
    private SeriesInfo2 seriesInfo;

    private ContentWrapper contentWrapper;

    private ImageWrapper imageWrapper;

    public string Title
    {
        get
        {
            return this.seriesInfo?.Title;
        }
        set
        {
            if (this.seriesInfo == null)
            {
                this.seriesInfo = new SeriesInfo2();
            }
            this.seriesInfo.Title = value;
        }
    }

    public string Formula
    {
        get
        {
            return this.seriesInfo?.Formula;
        }
        set
        {
            if (this.seriesInfo == null)
            {
                this.seriesInfo = new SeriesInfo2();
            }
            this.seriesInfo.Formula = value;
        }
    }

    public ValueCollection2 Values
    {
        get
        {
            return this.seriesInfo?.Values;
        }
        set
        {
            if (this.seriesInfo == null)
            {
                this.seriesInfo = new SeriesInfo2();
            }
            this.seriesInfo.Values = value;
        }
    }

    public FormatOptions Format
    {
        get
        {
            return this.seriesInfo?.Format;
        }
        set
        {
            if (this.seriesInfo == null)
            {
                this.seriesInfo = new SeriesInfo2();
            }
            this.seriesInfo.Format = value;
        }
    }

    public ContentBlock Content
    {
        get
        {
            return this.contentWrapper?.Content;
        }
        set
        {
            // Setting Content to null still allocates the wrapper, and Content then reads null
            // from it.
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
