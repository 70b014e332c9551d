/*
 * Holds a position inside a layout table: the table itself plus one cell index per nesting level.
 */
using System.Collections.Generic;
using System.Linq;

namespace GrapeCity.QuaveRen.Core.Export.Word.Page.Layout {
    internal class CellLocation
	{
		private LayoutTable grid;
		private List<int> cellIndexes;

		/// <summary>
		/// Every level's index starts at zero; a negative count makes Enumerable.Repeat throw.
		/// </summary>
		public CellLocation(int levelsCount) {
			CellIndexes = Enumerable.Repeat(0, levelsCount).ToList();
		}

		public LayoutTable Grid {
			get {
				return grid;
			}
			set {
				grid = value;
			}
		}

		public List<int> CellIndexes {
			get {
				return cellIndexes;
			}
			set {
				cellIndexes = value;
			}
		}
	}
}
