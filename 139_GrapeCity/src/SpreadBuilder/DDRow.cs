/*
 * Represents one row of a sheet without storing any row data itself; height and auto-size are read
 * from and written to the parent sheet by row index.
 */
using System;

namespace GrapeCity.SpreadBuilder
{
	public class DDRow
	{
		private DDSheet m_parentSheet;

		private int m_row;

		public int Height
		{
			get
			{
				return m_parentSheet.GetRowHeight(m_row);
			}
			set
			{
				// The cast to short wraps values outside -32768 to 32767, so 70000 becomes 4464.
				m_parentSheet.SetRowHeight(m_row, (short)value);
			}
		}

		public bool AutoSize
		{
			get
			{
				return m_parentSheet.GetRowAutoSize(m_row);
			}
			set
			{
				m_parentSheet.SetRowAutoSize(m_row, value);
			}
		}

		public DDRow(DDSheet parentSheet, int row)
		{
			if (parentSheet == null)
			{
				throw new ArgumentNullException("parentSheet", Resources.LocalizedText77);
			}
			if (row < 0)
			{
				throw new ArgumentOutOfRangeException("row", row, Resources.LocalizedText84);
			}
			m_parentSheet = parentSheet;
			m_row = row;
		}
	}
}
