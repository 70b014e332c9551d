/*
 * A cell holding an error code. It shares the BoolErr cell type with boolean cells, and its setter
 * keeps the two apart by refusing the False and True members of the shared enum.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class BoolErrorCell : CellBase
	{
		private BiffCellBoolErrValues errorValue;

		public BoolErrorCell(de parentRow, int iColumn, int iXFIndex)
			: base(parentRow, iColumn, iXFIndex)
		{
		}

		public override CellTypes CellType => CellTypes.BoolErr;

		public override CellValueTypes CellValueType => CellValueTypes.Error;

		public BiffCellBoolErrValues ValueError
		{
			get
			{
				return errorValue;
			}
			set
			{
				// A rejected value throws ArgumentException and leaves the previous error code
				// unchanged. The text shown comes from SpreadsheetHelpers.GetErrorText.
				if (value == BiffCellBoolErrValues.False || value == BiffCellBoolErrValues.True)
				{
					throw new ArgumentException(ResourceStrings.GetString(7150));
				}
				errorValue = value;
			}
		}

		public override string Value => SpreadsheetHelpers.GetErrorText(errorValue);
	}
}
