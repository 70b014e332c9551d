/*
 * Font kerning modes; Auto is zero and so the default value.
 */
namespace GrapeCity.Documents.Svg
{
    internal enum SvgFontKerning
    {
        Auto = 0,
        Normal = 1,
        None = 2,
    }
}
