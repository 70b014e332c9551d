/*
 * Vertical font position: normal, subscript or superscript, with Normal as zero.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgFontVariantPosition
    {
        Normal = 0,
        Sub = 1,
        Super = 2,
    }
}
