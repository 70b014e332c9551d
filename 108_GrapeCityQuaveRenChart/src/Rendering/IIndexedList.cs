/*
 * Read-only list of objects, reached by index and sized by Count.
 */
namespace GrapeCity.QuaveRen.Chart.Rendering
{
    internal interface IIndexedList
    {
        int Count { get; }

        object this[int index] { get; }
    }
}
