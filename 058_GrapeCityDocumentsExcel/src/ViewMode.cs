/*
 * View modes 0 to 2; Normal is 0, the default.
 */
namespace GrapeCity.Documents.Excel
{
    internal enum ViewMode
    {
        Normal = 0,
        PageBreakPreview = 1,
        PageLayout = 2
    }
}
