namespace GrapeCity.QuaveRen.Extensibility.Rendering
{
	/// <summary>
	/// Represents a single cell in a data collection.
	/// </summary>
	public abstract class DataCell
	{
		/// <summary>
		/// Gets the collection of data values.
		/// </summary>
		public abstract DataValueCollection DataValues { get; }
	}
}
