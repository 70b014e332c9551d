/*
 * Page mode to use after leaving full-screen view; UseNone is the default.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum NonFullScreenPageMode
    {
        UseNone,
        UseOutlines,
        UseThumbs,
        UseOC,
    }
}
