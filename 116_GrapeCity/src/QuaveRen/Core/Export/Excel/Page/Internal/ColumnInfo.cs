/*
 * ColumnInfo adds a width to the outline level, hidden and collapsed state it inherits from
 * RowInfo2. IndexedColumnInfo pairs a column index with another IColumnInfo and forwards every
 * property to it, so a write through the wrapper changes the wrapped object.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class ColumnInfo : RowInfo2, IColumnInfo, IOutlineProperties
	{
		public double Width { get; set; }
	}

	internal sealed class IndexedColumnInfo : IColumnInfoEntry, IColumnInfo, IOutlineProperties
	{
		private readonly IColumnInfo _columnInfo;
		private readonly int _index;

		public IndexedColumnInfo(int index, IColumnInfo columnInfo)
		{
			_columnInfo = columnInfo;
			_index = index;
		}

		public int Index => _index;

		public double Width
		{
			get => _columnInfo.Width;
			set => _columnInfo.Width = value;
		}

		public int OutLevel
		{
			get => _columnInfo.OutLevel;
			set => _columnInfo.OutLevel = value;
		}

		public bool Hidden
		{
			get => _columnInfo.Hidden;
			set => _columnInfo.Hidden = value;
		}

		public bool Collapsed
		{
			get => _columnInfo.Collapsed;
			set => _columnInfo.Collapsed = value;
		}
	}
}
