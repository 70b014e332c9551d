namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a collection of detail bands.
	/// </summary>
	public interface IDetailBandCollection : IItemCollection<IBand>
	{
		/// <summary>
		/// Gets the band by name.
		/// </summary>
		/// <param name="name">Band name.</param>
		IBand this[string name] { get; }
	}
}
