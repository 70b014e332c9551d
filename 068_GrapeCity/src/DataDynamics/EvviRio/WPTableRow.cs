/*
 * Represents a table row with its own padding, spacing, border widths and row settings. It renders
 * by passing each visible cell to WPTableCell.Render unless the table's TableRender handles the
 * row. Cloning builds a new row around a copy of the cell collection.
 */
using GrapeCity.QuaveRen.Core.Document.JaldaFen.Table;

using Padding = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Padding;
using Spacing = GrapeCity.QuaveRen.Core.Document.JaldaFen.Table.Spacing;
using GrapeCity.QuaveRen;
using DataDynamics.EvviRio;

namespace DataDynamics.EvviRio
{
    internal class WPTableRow : Row
    {
        private TableRowInfo m_tableRowInfo;

        private WPBorderWidth m_borderWidth; // in inches

        // Row Properties

        private Padding padding;
        private Spacing spacing;

        internal bool hasSplit = false;

        internal bool isFirstSplitDone = false;

        internal int splitCounter = 0; //To count how meny times a row is getting splitted


        /// <summary>
        /// Starts visible, with zero padding and spacing, a new Border and a default TableRowInfo.
        /// </summary>
        internal WPTableRow()
        {
            m_tableRowInfo = new TableRowInfo();
            m_borderWidth = new WPBorderWidth();
            this.padding = new Padding();
            this.spacing = new Spacing();

            Visible = true;
            Attributes.Border = new Border();

            padding.Value = 0;
            spacing.Value = 0;
        }

        #region Actual Rendering

        /// <summary>
        /// If the table's TableRender returns true for this row, the default drawing is skipped.
        /// Otherwise each visible cell is drawn in collection order, and the cells are expected to
        /// be WPTableCell.
        /// </summary>
        internal void Render(IRenderContext context)
        {
            if (Table != null && Table.TableRender != null)
            {
                if (Table.TableRender.RowRender(this, context))
                    return;
            }
            var cellCollection = this.Cells;
            WPTableCell wpTableCell;
            foreach (ITableCell cell in cellCollection)
            {
                wpTableCell = cell as WPTableCell;
                if (cell.Visible)
                    wpTableCell.Render(context);
            }

        }


        #endregion

        #region Properties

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

        internal WPBorderWidth BorderWidth //in inches
        {
            get { return m_borderWidth; }
            set { m_borderWidth = value; }
        }

        internal TableRowInfo TableRowInfo
        {
            get { return m_tableRowInfo; }
            set { m_tableRowInfo = value; }
        }

        #endregion

        #region Helpers

        /// <summary>
        /// Counts only visible cells. The foreach casts every cell to WPTableCell, so a cell of
        /// another type throws.
        /// </summary>
        internal int GetCellCount()
        {
            int tempCellCount = this.Cells.Count;
            int cellCount = 0;
            foreach (WPTableCell cell in this.Cells)
            {
                if (((ITableCell)cell).Visible)
                    cellCount++;
            }
            return cellCount;
        }
        #endregion

        /// <summary>
        /// Keeps the same Table and clones the cell collection, plus the attributes when they
        /// exist. TableRowInfo, BorderWidth and the split fields start from constructor defaults.
        /// </summary>
        public override Row Clone()
        {
            WPTableRow row = new WPTableRow();
            row.Cloned = true;
            row.Table = this.Table;
            row.Cells = this.Cells.Clone();
            row.padding = this.padding;
            row.spacing = this.spacing;

            if (Attributes != null)
                row.Attributes = Attributes.Clone();
            return row;

        }
    }
}
