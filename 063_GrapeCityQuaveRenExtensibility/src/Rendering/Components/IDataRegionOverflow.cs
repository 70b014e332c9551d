namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents a data region whose overflow item can be changed.
	/// </summary>
	public interface IDataRegionOverflow : IDataRegion
	{
		/// <summary>
		/// Gets or sets the name of the overflow item.
		/// </summary>
		new string OverflowName { get; set; }
	}
}
