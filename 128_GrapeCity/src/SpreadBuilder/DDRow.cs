using System;
using GrapeCity.QuaveRen.Export.Excel.AR;

namespace GrapeCity.SpreadBuilder
{
	/// <summary>
	/// Class used for the handling of rows in the spreadsheet
	/// </summary>
	public class DDRow
	{
		private DDSheet m_parentSheet;
		private int     m_row;

		/// <summary>
		/// Initializes a new instance of the DDRow class
		/// </summary>
		/// <param name="parentSheet">Parent sheet for this row</param>
		/// <param name="row">Row index</param>
		public DDRow(DDSheet parentSheet, int row)
		{
			// Checked up front because every property dereferences the parent sheet; a bad sheet
			// or negative row would otherwise fail later, far from the caller.
			if (parentSheet == null)
				throw new ArgumentNullException("parentSheet", Resources.PARENTSHEETCANNOTBENULL);
			if (row < 0)
				throw new ArgumentOutOfRangeException("row", row, Resources.ROWRANGE);
			m_parentSheet = parentSheet;
			m_row = row;
		}

		/// <summary>
		/// The height of the row in Excel units.
		/// </summary>
		public int Height
		{
			get
			{
				// Height and auto-size live on the sheet, not here, so several DDRow objects for
				// one index share the same state.
				return m_parentSheet.GetRowHeight(m_row);
			}
			set
			{
				// The cast to short keeps only the low 16 bits, so values outside short range wrap
				// instead of throwing.
				m_parentSheet.SetRowHeight(m_row, (short)value);
			}
		}

		/// <summary>
		/// Determines whether the height of the row is automatically adjusted to fit the text.
		/// </summary>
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
	}
}
