/*
 * Codes marker kinds as Start 0, End 1 and Whole 2.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum MarkerType
    {
        Start = 0,
        End = 1,
        Whole = 2,
    }
#pragma warning restore 1591
}
