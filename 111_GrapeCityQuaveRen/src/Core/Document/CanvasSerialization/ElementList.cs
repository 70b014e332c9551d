/*
 * A DebugList that holds TableCellEntry items and is created with a starting capacity.
 */
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

namespace GrapeCity.QuaveRen.Core.Document.CanvasSerialization
{
	internal class ElementList : DebugList<TableCellEntry>
	{
		public ElementList(int capacity) : base(capacity)
		{

		}
	}
}
