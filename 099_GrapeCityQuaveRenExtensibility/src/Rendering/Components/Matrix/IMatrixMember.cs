using GrapeCity.QuaveRen.Extensibility.Definition.Components;

namespace GrapeCity.QuaveRen.Extensibility.Rendering.Components.Matrix
{
	/// <summary>
	/// Defines a row or column member of a matrix.
	/// </summary>
	public interface IMatrixMember : IGroup
	{
		/// <summary>
		/// Gets the width of the member.
		/// </summary>
		Length Width { get; }

		/// <summary>
		/// Gets the height of the member.
		/// </summary>
		Length Height { get; }

		/// <summary>
		/// Gets the parent member.
		/// </summary>
		IMatrixMember Parent { get; }

		/// <summary>
		/// Gets the child members.
		/// </summary>
		IMatrixMemberCollection Children { get; }

		/// <summary>
		/// Gets a value indicating whether the member is static.
		/// </summary>
		bool IsStatic { get; }

		/// <summary>
		/// Gets a value indicating whether the member is a total.
		/// </summary>
		bool IsTotal { get; }

		/// <summary>
		/// Gets the index of the member's cell.
		/// </summary>
		int MemberCellIndex { get; }

		/// <summary>
		/// Gets the number of rows the member spans.
		/// </summary>
		int RowSpan { get; }

		/// <summary>
		/// Gets the number of columns the member spans.
		/// </summary>
		int ColumnSpan { get; }

		/// <summary>
		/// Gets the report item of the member.
		/// </summary>
		IReportItem ReportItem { get; }
	}
}
