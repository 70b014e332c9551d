/*
 * Codes insert positions. Zero, the default, is Before.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum InsertLocation
    {
        Before = 0,
        After = 1,
        Start = 2,
        End = 3,
    }
#pragma warning restore 1591
}
