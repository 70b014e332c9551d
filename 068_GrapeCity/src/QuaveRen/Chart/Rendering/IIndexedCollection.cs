/*
 * Minimal read-only indexed collection: a Count and an object indexer.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering {
    internal interface IIndexedCollection {
        int Count { get; }
        object this[int index] { get; }
    }
}
