using System;

namespace GrapeCity.QuaveRen.Extensibility.Layout
{
	/// <summary>
	/// Specifies the type of a table element.
	/// </summary>
	[Obsolete("Use IGrid.GetCellAt() instead", true)]
	public enum TableElementType
	{
		/// <summary>
		/// Unknown element.
		/// </summary>
		TableUnknown = 0,

		/// <summary>
		/// Table header.
		/// </summary>
		TableHeader = 1,

		/// <summary>
		/// Table footer.
		/// </summary>
		TableFooter = 2,

		/// <summary>
		/// Table detail.
		/// </summary>
		TableDetail = 3,

		/// <summary>
		/// Empty element.
		/// </summary>
		TableEmpty = 4
	}
}
