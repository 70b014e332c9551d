/*
 * Codes displacement direction. Zero is Next, so None must be set explicitly.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum DisplacedByCustomXml
    {
        Next = 0,
        Previous = 1,
        None = 2,
    }
#pragma warning restore 1591
}
