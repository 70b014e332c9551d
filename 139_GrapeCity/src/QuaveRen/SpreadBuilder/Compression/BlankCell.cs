/*
 * An empty cell that keeps its row, column and format index and reports Blank as both its cell
 * type and its value type.
 */
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class BlankCell : CellBase
	{
		public BlankCell(de parentRow, int iColumn, int iXFIndex)
			: base(parentRow, iColumn, iXFIndex)
		{
		}

		public override CellTypes CellType => CellTypes.Blank;

		public override CellValueTypes CellValueType => CellValueTypes.Blank;
	}
}
