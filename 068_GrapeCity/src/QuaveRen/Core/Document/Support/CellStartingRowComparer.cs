using System.Collections;

namespace GrapeCity.QuaveRen.Core.Document.Support
{
	/// <summary>
	/// Compares table cells by their starting row.
	/// </summary>
	internal class CellStartingRowComparer : IComparer
	{
		/// <summary>
		/// Sorts cells by ascending starting row; subtraction is fine for row indexes but would
		/// overflow for values near int limits.
		/// </summary>
		public int Compare(object x, object y)
		{
			return (((Core.Document.JaldaFen.Table.IInternalTableCell)x).StartingRow - ((Core.Document.JaldaFen.Table.IInternalTableCell)y).StartingRow);
		}
	}
}
