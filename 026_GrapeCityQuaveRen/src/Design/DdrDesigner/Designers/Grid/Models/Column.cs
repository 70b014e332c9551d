using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
	/// <summary>
	/// Represents a column in the list designer.
	/// </summary>
	internal class Column
	{
		/// <summary>
		/// Gets or sets a zero-based index of a column in the list designer.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Represents width of the column.
		/// </summary>
		public Length Width { get; set; }
	}
}
