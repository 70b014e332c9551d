/*
 * Codes a cell's merge state. Zero, the default, means Previous, not None.
 */
namespace GrapeCity.Documents.Word
{
#pragma warning disable 1591
    public enum CellMerge
    {
        Previous = 0,
        First = 1,
        None = 2,
    }
#pragma warning restore 1591
}
