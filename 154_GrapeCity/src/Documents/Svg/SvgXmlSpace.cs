/*
 * XML whitespace handling; Default is zero, Preserve keeps whitespace.
 */
namespace GrapeCity.Documents.Svg
{
    public enum SvgXmlSpace
    {
        Default = 0,
        Preserve = 1,
    }
}
