namespace GrapeCity.Viewer.Common
{
	/// <summary>
	/// Help interface for posting data
	/// </summary>
	public interface IHistoryApi
	{
		/// <summary>
		/// Gets the number of history entries.
		/// </summary>
		int Count { get; }
		/// <summary>
		/// Gets the index of the current entry.
		/// </summary>
		int Position { get; }
		/// <summary>
		/// Moves forward one entry.
		/// </summary>
		void MoveNext();
		/// <summary>
		/// Moves back one entry.
		/// </summary>
		void MovePrev();
		/// <summary>
		/// Removes all entries.
		/// </summary>
		void Clear();
	}
}
