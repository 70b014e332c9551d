/*
 * Base for the cell classes: it stores the owning row, column and format index, and subclasses
 * supply the cell type, the value type and, when they override it, the text value.
 */
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal abstract class CellBase
	{
		private de parentRow;

		public const int DEFAULT_CELL_XF = 15;

		public abstract CellTypes CellType
		{
			get;
		}

		public abstract CellValueTypes CellValueType
		{
			get;
		}

		/// <summary>
		/// These -1 initializers never survive construction, because the only constructor assigns
		/// both fields from its arguments.
		/// </summary>
		private int column = -1;

		private int xfIndex = -1;

		public CellBase(de parent, int iColumn, int iXFIndex)
		{
			parentRow = parent;
			column = iColumn;
			xfIndex = iXFIndex;
		}

		public de ParentRow
		{
			get
			{
				return parentRow;
			}
			set
			{
				parentRow = value;
			}
		}

		public int Column
		{
			get
			{
				return column;
			}
			set
			{
				column = value;
			}
		}

		public int XFIndex
		{
			get
			{
				return xfIndex;
			}
			set
			{
				xfIndex = value;
			}
		}

		public virtual string Value => string.Empty;
	}
}
