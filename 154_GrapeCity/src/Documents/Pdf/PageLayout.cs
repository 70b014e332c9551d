/*
 * Page arrangements for display: single page, one or two columns, or two-page spreads.
 */
namespace GrapeCity.Documents.Pdf
{
    public enum PageLayout
    {
        SinglePage,
        OneColumn,
        TwoColumnLeft,
        TwoColumnRight,
        TwoPageLeft,
        TwoPageRight,
    }
}
