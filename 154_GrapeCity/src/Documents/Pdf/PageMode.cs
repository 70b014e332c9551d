/*
 * Initial viewer panel; Automatic (value 0) comes before the PDF mode names.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum PageMode
    {
        Automatic,
        UseNone,
        UseOutlines,
        UseThumbs,
        FullScreen,
        UseOC,
        UseAttachments,
    }
}
