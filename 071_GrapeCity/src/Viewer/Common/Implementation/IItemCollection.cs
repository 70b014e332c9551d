/*
 * A read-only indexed collection that exposes Count and an indexer.
 */
namespace GrapeCity.Viewer.Common.Implementation
{
	public interface IItemCollection<T>
	{
		int Count { get; }

		T this[int index] { get; }
	}
}
