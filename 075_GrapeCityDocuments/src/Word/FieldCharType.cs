/*
 * Codes field character roles: Begin 0, Separator 1 and End 2.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum FieldCharType
    {
        Begin = 0,
        Separator = 1,
        End = 2,
    }
#pragma warning restore 1591
}
