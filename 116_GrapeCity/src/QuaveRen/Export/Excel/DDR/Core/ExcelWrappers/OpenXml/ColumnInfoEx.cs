/*
 * Pairs a column index with an IColumnInfo and forwards every read and write to it, so changes
 * made through the wrapper land in the shared column object.
 */
using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	internal sealed class ColumnInfoEx : IColumnInfoEx
	{
		private readonly IColumnInfo _columnInfo;

		/// <summary>
		/// The index is fixed here and is not stored in the wrapped info.
		/// </summary>
		public ColumnInfoEx(int index, IColumnInfo columnInfo)
		{
			_columnInfo = columnInfo;
			Index = index;
		}

		public int Index { get; }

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
