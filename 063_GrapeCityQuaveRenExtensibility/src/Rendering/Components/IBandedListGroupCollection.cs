namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	using GrapeCity.QuaveRen.Extensibility.Rendering.Components.BandedList;

	/// <summary>
	/// Represents a collection of banded list groups.
	/// </summary>
	public interface IBandedListGroupCollection : IItemCollection<IBandedListGroup>
	{
		/// <summary>
		/// Gets the group by name.
		/// </summary>
		/// <param name="name">Group name.</param>
		IBandedListGroup this[string name] { get; }
	}
}
