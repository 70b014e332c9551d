/*
 * Moves through a history list: Count, the current Position, step forward or back, or Clear.
 */
namespace GrapeCity.Viewer.Common
{
	public interface IHistoryApi
	{
		int Count { get; }

		int Position { get; }

		void MoveNext();

		void MovePrev();

		void Clear();
	}
}
