/*
 * A text cell that stores only an index into the owning workbook's shared string table, and
 * reaches that workbook through its parent row. An index of -1 means the cell has no text.
 */
using GrapeCity.QuaveRen.SpreadBuilder.Compression;
using GrapeCity.SpreadBuilder;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class LabelCell : CellBase
	{
		private int stringIndex = -1;

		public LabelCell(de parentRow, int iColumn, int iXFIndex)
			: base(parentRow, iColumn, iXFIndex)
		{
		}

		public override CellTypes CellType => CellTypes.Label;

		public override CellValueTypes CellValueType => CellValueTypes.SharedString;

		/// <summary>
		/// Returns the index itself as text, so index 5 gives "5" rather than the string; use
		/// ValueText to get the content.
		/// </summary>
		public override string Value
		{
			get
			{
				if (stringIndex <= -1)
				{
					return string.Empty;
				}
				return stringIndex.ToString();
			}
		}

		public string ValueText
		{
			get
			{
				if (stringIndex != -1)
				{
					return ParentWorkbook.SharedStrings[stringIndex];
				}
				return string.Empty;
			}
			set
			{
				// The old index is released before Add runs, and stringIndex then takes whatever
				// index Add returns.
				if (stringIndex != -1)
				{
					ParentWorkbook.SharedStrings.Release(stringIndex);
				}
				stringIndex = ParentWorkbook.SharedStrings.Add(value);
			}
		}

		internal int SharedStringIndex => stringIndex;

		public Workbook ParentWorkbook => base.ParentRow.bbr.ParentSheets.OwnerBook;
	}
}
