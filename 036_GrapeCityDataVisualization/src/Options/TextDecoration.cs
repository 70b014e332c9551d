/*
 * Decoration bits that combine with |, for example Overline | Underline equals 5.
 */
namespace GrapeCity.DataVisualization.Options
{
    public enum TextDecoration {
        Normal = 0,
        Overline = 1 << 0,
        LineThrough = 1 << 1,
        Underline = 1 << 2
    }
}
