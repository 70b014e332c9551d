namespace GrapeCity.Documents.Svg
{
    internal enum SvgXmlSpace
    {
        Default = 0,
        Preserve = 1,
    }
}
