/*
 * An item that reports its integer Index.
 */
namespace GrapeCity.SharpCells.Implementation
{
    internal interface IIndexedItem
    {
        int Index { get; }
    }
}
