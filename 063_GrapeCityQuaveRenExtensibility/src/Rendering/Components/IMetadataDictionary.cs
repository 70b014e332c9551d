namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Drawing;

	/// <summary>
	/// Interface for embedded metadata used in FPL/SPL to provide area or item metadata.
	/// An dictionary of dictionaries of... provide access to visual metadata for tagging-like purposes.
	/// </summary>
	public interface IMetadataDictionary: IMetadataDictionaryEntry, System.Collections.Generic.IEnumerable<IMetadataDictionaryEntry>
	{
		/// <summary>
		/// Dictionary/list Item Access
		/// </summary>
		/// <param name="id">Entry identifier</param>
		/// <returns>Child item</returns>
		IMetadataDictionaryEntry this[string id] { get; }

		/// <summary>
		/// Adds an entry.
		/// </summary>
		/// <param name="entry">Entry to add</param>
		void Add(IMetadataDictionaryEntry entry);

		/// <summary>
		/// Retrieve entry based on point in page coordinate system.
		/// </summary>
		/// <param name="fromPoint">Point where entry needing to be found is located at</param>
		/// <returns>Entry corresponding to the specified point.</returns>
		IMetadataDictionaryEntry AreaFromPoint(PointFEx fromPoint);
	}
}
