/*
 * Extends the document model's Row with word-processor table data: row info, border widths,
 * default cell padding and spacing, and fields that track splitting. A new row is visible and has
 * a fresh border and zero padding and spacing.
 */
using GrapeCity.QuaveRen;
using GrapeCity.QuaveRen.Document.Section;

namespace DataDynamics.EvviRio
{
	internal class WPTableRow : Row
	{
		private TableRowInfo m_tableRowInfo = new TableRowInfo();
		private WPBorderWidth m_borderWidth = new WPBorderWidth();

		Padding padding = new Padding();
		Spacing spacing = new Spacing();
		internal bool hasSplit;
		internal bool isFirstSplitDone;
		internal int splitCounter;

		internal WPTableRow()
		{
			this.Visible = true;
			this.Attributes.Border = new Border();
            this.padding.Value = 0;
            this.spacing.Value = 0;
		}

		internal Padding CellPadding
		{
			get { return padding; }
			set { padding = value; }
		}

		internal Spacing CellSpacing
		{
			get { return spacing; }
			set { spacing = value; }
		}
	
		internal WPBorderWidth BorderWidth
		{
			get { return this.m_borderWidth; }
			set { this.m_borderWidth = value; }
		}

		internal TableRowInfo TableRowInfo
		{
			get { return this.m_tableRowInfo; }
			set { this.m_tableRowInfo = value; }
		}

		/// <summary>
		/// Counts only visible cells. Each item in Cells must be a WPTableCell, or the foreach cast
		/// throws.
		/// </summary>
		internal int GetCellCount()
		{
			int count = 0;

			foreach(WPTableCell cell in this.Cells)
            {
                if (((ITableCell)cell).Visible)
                    count++;
            }
			return count;
		}

        /// <summary>
        /// The copy shares Table and the padding and spacing objects, gets a cloned Cells
        /// collection and cloned attributes when present, and is flagged as cloned. TableRowInfo,
        /// BorderWidth and the split fields start fresh.
        /// </summary>
        public override Row Clone()
        {
          	WPTableRow wpTableRow = new WPTableRow();
			wpTableRow.Cloned = true;
			wpTableRow.Table = this.Table;
			wpTableRow.Cells = this.Cells.Clone();
			wpTableRow.padding = this.padding;
			wpTableRow.spacing = this.spacing;

			if(this.Attributes != null)
				wpTableRow.Attributes = this.Attributes.Clone();
			return wpTableRow;
        }
	}
}
