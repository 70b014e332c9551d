/*
 * Choices for escaping strings; Default is zero and so the default value.
 */
namespace GrapeCity.Documents.Spread
{
    internal enum StringEscapeHandling
    {
        Default = 0,
        EscapeNonAscii = 1,
        EscapeHtml = 2,
    }
}
