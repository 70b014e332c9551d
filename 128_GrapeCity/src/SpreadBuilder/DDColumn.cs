using System;
using GrapeCity.QuaveRen.Export.Excel.Internal;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// Column calss used in DDSheet
	/// </summary>
	public class DDColumn
	{
		internal short m_column;
		internal DDSheet m_ownerSheet;
		internal int m_iWidth;

		internal DDColumn(DDSheet ownerSheet, short column)
		{
			m_ownerSheet = ownerSheet;
			m_column = column;
		}

		/// <summary>
		/// column index
		/// </summary>
		public short Column
		{
			get
			{
				return m_column;
			}
		}
		/// <summary>
		/// Owner Sheet
		/// </summary>
		public DDSheet OwnerSheet
		{
			get
			{
				return m_ownerSheet;
			}
		}
		/// <summary>
		/// Width of a columns in Excel unit
		/// </summary>
		public int Width
		{
			get
			{
				// Stored width is in 1/256 of a character; scaling by EXCELTWIPSPERCHARACTERWIDTH
				// converts it back and rounds to the nearest whole unit, so a set followed by a
				// get can differ slightly.
				return (int) System.Math.Round(OwnerSheet.ColInfos.GetColumnWidth(m_column) * Excel97DataModel.EXCELTWIPSPERCHARACTERWIDTH / 256.0, 0);
			}
			set
			{
				double twipsWidth = value*256.0/Excel97DataModel.EXCELTWIPSPERCHARACTERWIDTH;
				// Reject before the cast, since a value above ushort.MaxValue would wrap silently
				// instead of failing.
				if(twipsWidth > ushort.MaxValue)
					throw new ArgumentOutOfRangeException("Width", value, Resources.WIDTHTOOLARGE);
				// The cast truncates any fraction, which is why the getter rounds.
				ushort width = (ushort)twipsWidth;
				OwnerSheet.ColInfos.SetColumnWidth(m_column, width);
			}
		}
	}
}
