using GrapeCity.QuaveRen.Export.Excel.DDR.Core.Interfaces.OpenXml;

namespace GrapeCity.QuaveRen.Export.Excel.DDR.Core.ExcelWrappers.OpenXml
{
	/// <summary>
	/// A link on one cell of a sheet (1-based row and column); written from its callers.
	/// </summary>
	internal sealed class Hyperlink : IHyperlink
	{
		public Hyperlink(string address, int row, int column)
		{
			Address = address;
			Row = row;
			Column = column;
		}

		public string Address { get; }

		public int Column { get; private set; }

		public int Row { get; }

		/// <summary>A column inserted at or before the link's column moves the link right.</summary>
		public void InsertColumn(int columnNumber)
		{
			if (columnNumber <= Column)
				Column++;
		}
	}
}
