namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Chart
{
	/// <summary>
	/// Defines a series or category member of a chart.
	/// </summary>
	public interface IChartMember : IGroup
	{
		/// <summary>
		/// Gets the child members.
		/// </summary>
		IChartMemberCollection Children { get; }

		/// <summary>
		/// Gets a value indicating whether the member is the innermost one.
		/// </summary>
		bool IsInnerMostMember { get; }

		/// <summary>
		/// Gets a value indicating whether the member is static.
		/// </summary>
		bool IsStatic { get; }

		/// <summary>
		/// Gets the index of the member's data point.
		/// </summary>
		int MemberDataPointIndex { get; }

		/// <summary>
		/// Gets the parent member.
		/// </summary>
		IChartMember Parent { get; }

		/// <summary>
		/// Returns the data element output for the static heading.
		/// </summary>
		/// <param name="staticHeading">The static heading.</param>
		DataElementOutput DataElementOutputForStatic(IChartMember staticHeading);

		/// <summary>
		/// Gets a value indicating whether the member is toggled by another item.
		/// </summary>
		bool IsToggleChild { get; }

		/// <summary>
		/// Gets the text box that toggles the member.
		/// </summary>
		ITextBox ToggleParent { get; }

		/// <summary>
		/// Gets the span of the member heading.
		/// </summary>
		int MemberHeadingSpan { get; }

		/// <summary>
		/// Gets the sort order of the member.
		/// </summary>
		SortOrder SortOrder { get; }
	}
}
