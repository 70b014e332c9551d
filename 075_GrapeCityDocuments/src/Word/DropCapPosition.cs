/*
 * Codes drop-cap placement. The default zero value is None.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum DropCapPosition
    {
        None = 0,
        Normal = 1,
        Margin = 2,
    }
#pragma warning restore 1591
}
