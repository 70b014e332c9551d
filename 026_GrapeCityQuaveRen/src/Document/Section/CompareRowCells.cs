/*
 * Orders cells ascending by StartingRow; for example, rows 3 and 5 give -2, placing the first cell
 * before the second.
 */
using System.Collections;

namespace GrapeCity.QuaveRen.Document.Section
{
	/// <summary>
	/// Summary description for CompareRowCells.
	/// </summary>
	/// <exclude/>
	internal class CompareRowCells:IComparer
	{
		#region IComparer Members

		public int Compare(object x, object y)
		{
			return ((IInternalTableCell)x).StartingRow - ((IInternalTableCell)y).StartingRow;
		}

		#endregion
	}
}
