/*
 * A cell holding a boolean. It shares the BoolErr cell type with error cells and is told apart
 * from them by its Boolean value type.
 */
using System;
using System.Text;
using GrapeCity.QuaveRen.SpreadBuilder.Compression;
using GrapeCity.SpreadBuilder.Cells;

namespace GrapeCity.QuaveRen.SpreadBuilder.Compression
{
	internal class BoolCell : CellBase
	{
		private bool boolValue;

		public BoolCell(de parentRow, int iColumn, int iXFIndex)
			: base(parentRow, iColumn, iXFIndex)
		{
		}

		public override CellTypes CellType => CellTypes.BoolErr;

		public override CellValueTypes CellValueType => CellValueTypes.Boolean;

		public bool ValueBool
		{
			get
			{
				return boolValue;
			}
			set
			{
				boolValue = value;
			}
		}

		/// <summary>
		/// Returns one of two resource strings chosen by boolValue, not the result of
		/// bool.ToString().
		/// </summary>
		public override string Value
		{
			get
			{
				if (!boolValue)
				{
					return ResourceStrings.GetString(7116);
				}
				return ResourceStrings.GetString(7124);
			}
		}
	}
}
