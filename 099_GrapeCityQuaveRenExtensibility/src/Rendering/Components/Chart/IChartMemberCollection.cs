namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	/// <summary>
	/// Defines a collection of chart members.
	/// </summary>
	public interface IChartMemberCollection
	{
		/// <summary>
		/// Gets the number of members.
		/// </summary>
		int Count { get; }

		/// <summary>
		/// Gets the member by index.
		/// </summary>
		IChartMember this[int index] { get; }
	}
}
