namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	/// <summary>
	/// Represents a location on the map.
	/// </summary>
	public sealed class MapLocation
	{
		/// <summary>
		/// Gets or sets the left coordinate.
		/// </summary>
		public double Left { get; set; }

		/// <summary>
		/// Gets or sets the top coordinate.
		/// </summary>
		public double Top { get; set; }

		/// <summary>
		/// Gets or sets the coordinate units.
		/// </summary>
		public MapUnit Unit { get; set; }
	}
}
