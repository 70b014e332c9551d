/*
 * Read-only access to IIndexedItem entries by position, with a Count.
 */
namespace GrapeCity.SharpCells.Implementation
{
    internal interface IIndexedItemContainer
    {
        IIndexedItem this[int index] { get; }
        int Count { get; }
    }
}
