namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components
{
	/// <summary>
	/// Represents an overflow place holder: the place on a fixed page where the report items that
	/// overflow a data region continue (026 and 124 render items implement it, the fixed page
	/// layouts look placeholders up by name).
	/// </summary>
	public interface IOverflowPlaceHolder : IReportItem
	{
		/// <summary>
		/// Gets the name of the data region whose overflowing items this place holder takes.
		/// </summary>
		string OverflowName { get; }
	}
}
