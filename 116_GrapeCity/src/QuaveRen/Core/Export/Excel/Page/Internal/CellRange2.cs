/*
 * Tracks a rectangular merge range and shifts or resizes it when a column is inserted or deleted
 * or a row is deleted. Each call returns whether the change fell inside the range.
 */
namespace GrapeCity.QuaveRen.Core.Export.Excel.Page.Internal
{
	internal class CellRange2 : IMergeRange
	{
		public CellRange2(int startRowNumber, int startColumnNumber, int endRowNumber, int endColumnNumber)
		{
			StartRowNumber = startRowNumber;
			StartColumnNumber = startColumnNumber;
			EndRowNumber = endRowNumber;
			EndColumnNumber = endColumnNumber;
		}

		public int StartColumnNumber { get; private set; }
		
		public int StartRowNumber { get; private set; }
		
		public int EndColumnNumber { get; private set; }
		
		public int EndRowNumber { get; private set; }

		/// <summary>
		/// A column before the start shifts the whole range right and returns false. A column
		/// inside the range widens it and returns true. A column past the end changes nothing. For
		/// columns 3..5, inserting at 2 gives 4..6 and inserting at 4 gives 3..6.
		/// </summary>
		public bool InsertColumn(int columnNumber)
		{
			if (columnNumber > EndColumnNumber)
			{
				return false;
			}
			var insert = columnNumber >= StartColumnNumber;
			if (!insert)
			{
				StartColumnNumber++;
			}
			EndColumnNumber++;
			return insert;
		}

		public bool DeleteColumn(int columnNumber)
		{
			if (columnNumber > EndColumnNumber)
			{
				return false;
			}
			var delete = columnNumber >= StartColumnNumber;
			if (!delete)
			{
				StartColumnNumber--;
			}
			EndColumnNumber--;
			return delete;
		}

		public bool DeleteRow(int rowNumber)
		{
			if (rowNumber > EndRowNumber)
			{
				return false;
			}
			var delete = rowNumber >= StartRowNumber;
			if (!delete)
			{
				StartRowNumber--;
			}
			EndRowNumber--;
			return delete;
		}
	}
}
