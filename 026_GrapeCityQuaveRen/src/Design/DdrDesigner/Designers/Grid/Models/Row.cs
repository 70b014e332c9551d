using Length = GrapeCity.QuaveRen.PageReportModel.Length;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Grid.Models
{
	/// <summary>
	/// Represents a row in the list designer.
	/// </summary>
	internal class Row
	{
		/// <summary>
		/// Gets or sets a zero-based index of a row in the list designer.
		/// </summary>
		public int Index { get; set; }

		/// <summary>
		/// Represents height of the row.
		/// </summary>
		public Length Height { get; set; }
	}
}
