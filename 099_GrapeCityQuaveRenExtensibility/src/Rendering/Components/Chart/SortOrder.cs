namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	/// <summary>
	/// Specifies the sort order of a chart member.
	/// </summary>
	public enum SortOrder
	{
		/// <summary>
		/// Ascending order.
		/// </summary>
		Ascending = 1,
		/// <summary>
		/// Descending order.
		/// </summary>
		Descending = 2,
		/// <summary>
		/// No sorting.
		/// </summary>
		None = 0
	}
}
