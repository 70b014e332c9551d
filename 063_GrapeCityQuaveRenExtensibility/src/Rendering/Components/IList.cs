namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a list data region.
	/// </summary>
	public interface IList : IDataRegion, IFixedSizeItem
	{
		/// <summary>
		/// Gets the contents of the list.
		/// </summary>
		System.Collections.Generic.IEnumerable<IListContent> Contents { get; }

		/// <summary>
		/// Gets a value indicating whether the list can grow horizontally.
		/// </summary>
		bool CanGrowHorizontally { get; }
	}
}
