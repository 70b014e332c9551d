/*
 * Pairs a column index with its width, both fixed at construction and not settable from outside.
 */
namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers
{
	internal class ExcelColumnInfo
	{
		public ExcelColumnInfo(int index, int width)
		{
			Index = index;
			Width = width;
		}

		public int Index { get; private set; }

		public int Width { get; private set; }
	}
}
