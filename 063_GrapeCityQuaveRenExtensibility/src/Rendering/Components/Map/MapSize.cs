namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Map
{
	/// <summary>
	/// Represents a map size.
	/// </summary>
	public sealed class MapSize
	{
		/// <summary>
		/// Gets or sets the width of the map.
		/// </summary>
		public double Width { get; set; }

		/// <summary>
		/// Gets or sets the height of the map.
		/// </summary>
		public double Height { get; set; }

		/// <summary>
		/// Gets or sets the coordinate units.
		/// </summary>
		public MapUnit Unit { get; set; }
	}
}
