namespace GrapeCity.Documents.Svg
{
    internal enum SvgFontStyle
    {
        Normal = 0,
        Italic = 1,
        Oblique = 2,
    }
}
