/*
 * Edits a chart series' data points in a grid and writes the result back to the series. The Series
 * constructor builds columns and rows that match the series' concrete type. The user then edits,
 * inserts, deletes and reorders rows (and, for surface series, columns), and ApplySeries copies
 * the grid back into the series' collections on OK, on Apply, or on a confirmed close. The grid's
 * last row is treated as the new-row placeholder, so every loop stops at RowCount - 1. A cell is
 * missing only when it is null or prints as "NULL". Edit handlers fill gaps before a typed value,
 * so write-back, which stops at the first trailing gap, keeps every value. The changed flag drives
 * both the Apply button and the save prompt.
 */
using System;
using System.Windows.Forms;
using System.ComponentModel;
using System.Drawing.Drawing2D;
using System.Drawing;
using FarPoint.Win.Chart;
namespace FarPoint.Win.Chart.Design
{
    internal partial class PointDataDialog : Form
    {
        // Fields
        private Series series;
        /// <summary>
        /// True while the grid holds edits not yet written to the series. It is read and written
        /// through HasChanged, so each real flip raises gridChanged, and the constructor's handler
        /// copies the value onto the Apply button's Enabled state.
        /// </summary>
        private bool changed = false;
        /// <summary>
        /// Set only in InitDataGrid for an XYZSurfaceSeries. It decides whether column header menus
        /// are built and whether SelectionChanged updates the left and right buttons; for other
        /// series those buttons stay hidden.
        /// </summary>
        private bool isSurfaceSeries = false;
        /// <summary>
        /// True only for the duration of SwapColumn. CellValueChanged fires for every swapped cell,
        /// and this flag stops that handler from ending edits or marking the grid changed cell by
        /// cell; SwapColumn sets HasChanged once at the end instead.
        /// </summary>
        private bool isSwapping = false;
        /// <summary>
        /// Set by the Cancel button and in WndProc; FormClosing shows the save prompt only when
        /// both this and HasChanged are true. btnOK and the Escape path in ProcessCmdKey do not set
        /// it. The flag is cleared when the user cancels the prompt.
        /// </summary>
        private bool closeClick = false;

        /// <summary>
        /// Creates the controls first, so LocalizeGUIStrings has labels and buttons to write to. It
        /// then hooks gridChanged so that the Apply button always mirrors the changed flag. The
        /// grid stays empty until the Series overload runs InitDataGrid.
        /// </summary>
        public PointDataDialog()
        {
            InitializeComponent();
            LocalizeGUIStrings();
            this.gridChanged += new EventHandler(PointDataDialog_gridChanged);
        }

        /// <summary>
        /// Loads texts for the Apply, Cancel and OK buttons and the points label from the resource
        /// set named in res, found in this assembly. PointDataDialog_Load later assigns these same
        /// controls again from Design.Source.Resources, so the Load values are the ones the shown
        /// dialog ends with.
        /// </summary>
        private void LocalizeGUIStrings()
        {
            System.Resources.ResourceManager stringManager = null;
            string res = "FarPoint.Win.Chart.Design.PointDataDialog";
            stringManager = new System.Resources.ResourceManager(res, this.GetType().Assembly);
            if (stringManager != null)
            {
                btnApply.Text = stringManager.GetString("btnApply");
                btnCancel.Text = stringManager.GetString("btnCancel");
                btnOK.Text = stringManager.GetString("btnOK");
                lblPoint.Text = stringManager.GetString("lblPoint");                              
            }
        }

        /// <summary>
        /// Handler for gridChanged. It copies the flag onto the Apply button, so Apply is enabled
        /// exactly while there are edits that have not yet been applied.
        /// </summary>
        void PointDataDialog_gridChanged(Object sender, EventArgs e)
        {
            btnApply.Enabled = this.changed;
        }

        /// <summary>
        /// Chains to the parameterless constructor so the controls exist before InitDataGrid fills
        /// them. Filling the grid raises RowsAdded, which sets HasChanged during construction; the
        /// Load handler resets the flag to false before the user sees the form.
        /// </summary>
        public PointDataDialog(Series series)
            : this()
        {
            this.series = series;
            InitDataGrid();
        }

        /// <summary>
        /// Raised by OnGridChanged whenever HasChanged flips. The only subscriber here is the
        /// constructor's handler that enables or disables Apply.
        /// </summary>
        private event EventHandler gridChanged;
        /// <summary>
        /// The setter raises gridChanged only when the value actually changes, so the many handlers
        /// that assign true cost one event between applies. Example: going from false to true
        /// raises the event once; a second assignment of true raises nothing.
        /// </summary>
        private bool HasChanged
        {
            get
            {
                return changed;
            }
            set
            {
                if (changed != value)
                {
                    changed = value;
                    OnGridChanged(EventArgs.Empty);
                }
            }
        }

        /// <summary>
        /// With no series the grid is left empty. An XYZSurfaceSeries also makes the left and right
        /// buttons visible, which the designer hides. Columns must exist before rows, because
        /// InitRows writes cells by column index. Menus come last, since they are built for each
        /// existing row and column header.
        /// </summary>
        private void InitDataGrid()
        {
            if (series == null)
            {
                return;
            }

            if (series is XYZSurfaceSeries)
            {
                this.isSurfaceSeries = true;
                this.btnLeft.Visible = this.btnRight.Visible = true;
            }
            InitColumns();
            InitRows();
            // add the context menu
            InitContextMenu();
        }
        
        /// <summary>
        /// Gives every row header, and for surface series every column header, a new context menu
        /// whose items carry that header's current index in Tag. Indices shift whenever rows or
        /// columns are inserted, removed or moved, so callers re-run this after each such change;
        /// without it, menu items would act on stale positions.
        /// </summary>
        private void InitContextMenu()
        {
            // init row context menu
            foreach (DataGridViewRow dataRow in this.dtGridPoints.Rows)
            {
                DataGridViewRowHeaderCell header = dataRow.HeaderCell;
                // RowIndex is the row's position at this moment. It is captured into the menu
                // items, which is why the menus must be rebuilt after rows move.
                header.ContextMenuStrip = GetRowContextMenu(header.RowIndex);
            }

            // init column context menu
            if (isSurfaceSeries)
            {
                foreach (DataGridViewColumn dataCol in this.dtGridPoints.Columns)
                {
                    DataGridViewColumnHeaderCell header = dataCol.HeaderCell;
                    header.ContextMenuStrip = GetColumnContextMenu(header.ColumnIndex);
                }
            }
        }

        /// <summary>
        /// Inserts a numeric column at colIndex and fills each data row's new cell with the type
        /// default, so the new cells count as present. The loop skips the last row, the
        /// placeholder. Example: with RowCount 4, rows 0 to 2 get defaults and row 3 stays empty.
        /// The temporary name reflects only the insert position, so callers then rename all
        /// columns.
        /// </summary>
        private void InsertNewColumn(int colIndex)
        {
            NumberColumn gridColumn = new NumberColumn();
            gridColumn.Name = Design.Source.Resources.Value + colIndex.ToString();

            this.dtGridPoints.Columns.Insert(colIndex, gridColumn);

            // set default
            for (int j = 0; j < this.dtGridPoints.RowCount - 1; j++)
            {
                DataGridViewCell cell = this.dtGridPoints.Rows[j].Cells[gridColumn.Index];
                SetCellDefaultValue(cell);
            }

            dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
        }

        /// <summary>
        /// Enables left when the first selected cell is not in column 0, and right when it is not
        /// in the last column. The column is read from the current selection; with nothing
        /// selected, both buttons keep their state. Example: with 4 columns and the selection in
        /// column 3, left is enabled and right is disabled.
        /// </summary>
        private void InvalidateLeftRightButtons(int colIndex)
        {
            if (dtGridPoints.SelectedCells.Count > 0)
            {
                int invalidatedCellCol = dtGridPoints.SelectedCells[0].ColumnIndex;

                this.btnLeft.Enabled = invalidatedCellCol > 0;
                this.btnRight.Enabled = invalidatedCellCol < (this.dtGridPoints.ColumnCount - 1);
            }
        }

        /// <summary>
        /// Renames every column by position as the Value resource text followed by its index. After
        /// inserts, deletes and the surface set-up in InitColumns, the names therefore run 0, 1, 2
        /// in display order, matching the column each collection entry comes from.
        /// </summary>
        private void ReassignGridColumnNames()
        {
            for (int i = 0; i < this.dtGridPoints.ColumnCount; i++)
            {
                DataGridViewColumn gridColumn = this.dtGridPoints.Columns[i];
                gridColumn.Name = Design.Source.Resources.Value + i.ToString();
            }
        }

        /// <summary>
        /// Uses the same rules as the up/down part of SelectionChanged. Up needs a row above and
        /// must not be on the placeholder row; down needs a data row below, so the last data row
        /// (RowCount - 2) cannot move down. Example: with RowCount 4, row 0 has up off and down on,
        /// row 2 has up on and down off, and row 3 has both off.
        /// </summary>
        private void InvalidateUpDownButtons(int rowIndex)
        {
            if (this.dtGridPoints.SelectedCells.Count > 0)
            {
                int invalidatedCellRow = this.dtGridPoints.SelectedCells[0].RowIndex;

                this.buttonUp.Enabled = (invalidatedCellRow > 0 && invalidatedCellRow < this.dtGridPoints.RowCount - 1);
                this.buttonDown.Enabled = (invalidatedCellRow < this.dtGridPoints.RowCount - 2);
            }
        }

        /// <summary>
        /// Scans the row from colIndex, inclusive, to the last column and reports whether any cell
        /// holds a value according to IsCellValueValid. Surface code uses it to tell an interior
        /// gap, which becomes NaN, from a trailing gap, which ends the row.
        /// </summary>
        private bool HasValueInColumnAfter(int rowIndex, int colIndex)
        {
            for (int i = colIndex; i < this.dtGridPoints.ColumnCount; i++)
            {
                DataGridViewCell cell = this.dtGridPoints.Rows[rowIndex].Cells[i];
                if (IsCellValueValid(cell.Value))
                {
                    return true;
                }
            }
            
            return false;
        }

        /// <summary>
        /// Fills a cell with a placeholder: NaN for NumberTextCell cells and an empty string for
        /// any other cell. Both placeholders pass IsCellValueValid, so a filled cell counts as
        /// present afterwards and no longer cuts a column or row short on write-back.
        /// </summary>
        private static void SetCellDefaultValue(DataGridViewCell cell)
        {
            if (cell is NumberTextCell)
            {
                cell.Value = Double.NaN;
            }
            else
            {
                cell.Value = string.Empty;
            }
        }

        // return if value exists
        private static bool IsCellValueValid(object value)
        {
            // A cell is missing only when its value is null or its text is exactly "NULL", the
            // marker InitRows writes for short surface rows. NaN and empty strings both count as
            // present. Example: a cell holding double.NaN prints "NaN", so this returns true.
            return value != null && value.ToString() != "NULL";
        }

        /// <summary>
        /// Builds the menu for one surface column header. Add places a new column after colIndex
        /// and Insert places one at colIndex. Delete appears only while more than one column
        /// exists, so the menu can never remove the last column. Each item stores colIndex in its
        /// Tag for the click handlers.
        /// </summary>
        private ContextMenuStrip GetColumnContextMenu(int colIndex)
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            // Opening is hooked so that the menu will not open while a cell is in edit mode.
            cms.Opening += new CancelEventHandler(cms_Opening);
            cms.RenderMode = ToolStripRenderMode.System;

            ToolStripMenuItem itemAdd = new ToolStripMenuItem();
            itemAdd.Tag = colIndex;
            itemAdd.Text = Design.Source.Resources.AddColumn;
            itemAdd.Click += new EventHandler(this.menuItemColAdd_Click);
            cms.Items.Add(itemAdd);

            ToolStripMenuItem itemInsert = new ToolStripMenuItem();
            itemInsert.Tag = colIndex;
            itemInsert.Text = Design.Source.Resources.InsertColumn;
            itemInsert.Click += new EventHandler(this.menuItemColInsert_Click);
            cms.Items.Add(itemInsert);

            if (this.dtGridPoints.ColumnCount > 1)
            {
                ToolStripMenuItem itemDelete = new ToolStripMenuItem();
                itemDelete.Text = Design.Source.Resources.DeleteColumn;
                itemDelete.Click += new EventHandler(this.menuItemColDelete_Click);
                itemDelete.Tag = colIndex;

                cms.Items.Add(new ToolStripSeparator());
                cms.Items.Add(itemDelete);
            }

            return cms;
        }

        /// <summary>
        /// Builds a row header menu with Insert always present. Delete is offered only for data
        /// rows: the grid must have more than one row and rowIndex must not be the last row, which
        /// is the placeholder. Example: with RowCount 3, Delete appears on rows 0 and 1 only.
        /// </summary>
        private ContextMenuStrip GetRowContextMenu(int rowIndex)
        {
            ContextMenuStrip cms = new ContextMenuStrip();
            cms.Opening += new CancelEventHandler(cms_Opening);
            cms.RenderMode = ToolStripRenderMode.System;

            ToolStripMenuItem itemInsert = new ToolStripMenuItem();
            itemInsert.Tag = rowIndex;
            itemInsert.Text = Design.Source.Resources.InserRow;
            itemInsert.Click += new EventHandler(this.menuItemRowInsert_Click);
            cms.Items.Add(itemInsert);

            if (this.dtGridPoints.RowCount > 1 && rowIndex < this.dtGridPoints.RowCount - 1)
            {
                ToolStripMenuItem itemDelete = new ToolStripMenuItem();
                itemDelete.Text = Design.Source.Resources.DeleteRow;
                itemDelete.Click += new EventHandler(this.menuItemRowDelete_Click);
                itemDelete.Tag = rowIndex;

                cms.Items.Add(new ToolStripSeparator());
                cms.Items.Add(itemDelete);
            }

            return cms;

        }

        // Event Handlers
        private void OnGridChanged(EventArgs eventArgs)
        {
            // Raises gridChanged only when at least one handler is attached. HasChanged calls this
            // only after a real change of value.
            if (this.gridChanged != null)
            {
                this.gridChanged(this, eventArgs);
            }
        }

        /// <summary>
        /// Cancels any header menu while a cell is being edited, so rows and columns cannot be
        /// inserted, deleted or shifted under an open editor.
        /// </summary>
        private void cms_Opening(object sender, CancelEventArgs e)
        {
            if (this.dtGridPoints.IsCurrentCellInEditMode)
            {
               e.Cancel = true; return;
            }
        }

        /// <summary>
        /// Removes the column whose index the clicked item carries, after checking again that more
        /// than one column remains. Later columns shift left, so menus are rebuilt and names
        /// reassigned by position. Example: deleting column 1 of four columns leaves three, named
        /// with indices 0 to 2.
        /// </summary>
        private void menuItemColDelete_Click(object sender, EventArgs e)
        {
            if (this.dtGridPoints.ColumnCount > 1)
            {
                int colIndex = (int)((ToolStripMenuItem)sender).Tag;
                
                this.dtGridPoints.Columns.RemoveAt(colIndex);
                this.HasChanged = true;
                InitContextMenu();
                // after delete col, reassign new name
                ReassignGridColumnNames();
                InvalidateLeftRightButtons(colIndex);
            }
        }

        /// <summary>
        /// Inserts before the clicked column, so that column and every column after it move one
        /// place right. It then follows the same steps as delete, which keep names and menu indices
        /// in step with positions.
        /// </summary>
        private void menuItemColInsert_Click(object sender, EventArgs e)
        {
            int colIndex = (int)((ToolStripMenuItem)sender).Tag;
            InsertNewColumn(colIndex);
            HasChanged = true;
            // after insert col, reassign new name
            ReassignGridColumnNames();
            InitContextMenu();
            InvalidateLeftRightButtons(colIndex);
        }

        /// <summary>
        /// Adds after the clicked column, at the stored index plus one. Example: right-clicking
        /// column 2 puts the new column at index 3 and pushes any old column 3 to index 4.
        /// </summary>
        private void menuItemColAdd_Click(object sender, EventArgs e)
        {
            int colIndex = (int)((ToolStripMenuItem)sender).Tag + 1;
            InsertNewColumn(colIndex);
            HasChanged = true;
            // after add new col, reassign new name
            ReassignGridColumnNames();
            InitContextMenu();
            InvalidateLeftRightButtons(colIndex);
        }

        /// <summary>
        /// Deletes the data row whose index the item carries; GetRowContextMenu offers this only on
        /// rows that are not the placeholder. Rows below move up one index, so menus are rebuilt
        /// and the up/down buttons re-checked.
        /// </summary>
        private void menuItemRowDelete_Click(object sender, EventArgs e)
        {
            if (this.dtGridPoints.Rows.Count > 1)
            {
                int rowIndex = (int)((ToolStripMenuItem)sender).Tag;

                this.dtGridPoints.Rows.RemoveAt(rowIndex);
                HasChanged = true;

                InitContextMenu();
                InvalidateUpDownButtons(rowIndex);
            }
        }

        /// <summary>
        /// Inserts a new row before the clicked row. Its cells are created from the grid's columns,
        /// so their types match the columns, and each is pre-filled by SetCellDefaultValue so the
        /// row counts as present rather than ending a column on write-back. The grid's RowsAdded
        /// handler also fires on this insert.
        /// </summary>
        private void menuItemRowInsert_Click(object sender, EventArgs e)
        {
            int rowIndex = (int)((ToolStripMenuItem)sender).Tag;

            DataGridViewRow newRow = new DataGridViewRow();
            newRow.CreateCells(dtGridPoints);

            // set default
            foreach (DataGridViewColumn col in this.dtGridPoints.Columns)
            {
                DataGridViewCell cell = newRow.Cells[col.Index];
                SetCellDefaultValue(cell);
            }
            
            this.dtGridPoints.Rows.Insert(rowIndex, newRow);
            this.dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);

            InvalidateUpDownButtons(rowIndex);
            HasChanged = true;
            InitContextMenu();
        }

        /// <summary>
        /// Writes the grid into the series. The button's DialogResult then closes the form; this
        /// handler does not set closeClick, so FormClosing asks nothing.
        /// </summary>
        private void btnOK_Click(Object sender, EventArgs e)
        {
            ApplySeries();
        }

        /// <summary>
        /// Writes the grid into the series and clears the flag, which disables Apply until the next
        /// edit.
        /// </summary>
        private void buttonApply_Click(Object sender, EventArgs e)
        {
            ApplySeries();
            this.HasChanged = false;
        }

        /// <summary>
        /// Fires for rows the user adds and for programmatic Rows.Add and Rows.Insert alike,
        /// including while InitRows fills the grid and while SwapRow reinserts a row. Each time,
        /// the flag is set and menus are rebuilt, so new rows get header menus and the rows after
        /// them get corrected indices.
        /// </summary>
        private void dtGridPoints_RowsAdded(object sender, DataGridViewRowsAddedEventArgs e)
        {
            this.HasChanged = true;
            // init context menu for added rows
            InitContextMenu();
        }

        /// <summary>
        /// Paint handler shared by all four arrow buttons. It draws the arrow in black when the
        /// button is enabled and in gray when it is disabled, and disposes the brush it created.
        /// </summary>
        private void buttonUp_Paint(object sender, PaintEventArgs e)
        {
            Button b = sender as Button;
            Brush arrowBrush = null;
            if (b.Enabled)
            {
                arrowBrush = new SolidBrush(Color.Black);
            }
            else
            {
                arrowBrush = new SolidBrush(Color.Gray);
            }
            PaintArrowButton(e.Graphics, b, arrowBrush);
            arrowBrush.Dispose();
        }

        /// <summary>
        /// Draws an arrow as a seven-point polygon. p0 is the tip, p1 and p2 are the outer corners
        /// of the head, p3 and p4 are where the shaft meets the head, and p5 and p6 are the shaft's
        /// far end. All points are measured from the button's centre. Any button other than up,
        /// down or left gets the right-pointing arrow.
        /// </summary>
        private void PaintArrowButton(Graphics graphics, Button b, Brush brush)
        {
            Point p0, p1, p2, p3, p4, p5, p6;

            if (b == this.buttonUp)
            {
                // Example for a 25 by 23 button: the centre is (12,11), the tip (12,6), the head
                // corners (7,11) and (17,11), and the shaft runs from y 11 to y 16 between x 11
                // and x 13.
                p0 = new Point(b.Width / 2, b.Height / 2 - 5);
                p1 = new Point(p0.X - 5, p0.Y + 5);
                p2 = new Point(p0.X + 5, p0.Y + 5);
                p3 = new Point(p0.X - 1, p0.Y + 5);
                p4 = new Point(p0.X + 1, p0.Y + 5);
                p5 = new Point(p0.X - 1, p0.Y + 10);
                p6 = new Point(p0.X + 1, p0.Y + 10);
            }
            else if (b == this.buttonDown)
            {
                // The down arrow uses a head 4 pixels deep and a shaft ending 9 pixels above the
                // tip. Example for 25 by 23: the tip is (12,16), the head corners (8,12) and
                // (16,12), and the shaft runs up to y 7.
                p0 = new Point(b.Width / 2, b.Height / 2 + 5);
                p1 = new Point(p0.X - 4, p0.Y - 4);
                p2 = new Point(p0.X + 4, p0.Y - 4);
                p3 = new Point(p0.X - 1, p0.Y - 4);
                p4 = new Point(p0.X + 1, p0.Y - 4);
                p5 = new Point(p0.X - 1, p0.Y - 9);
                p6 = new Point(p0.X + 1, p0.Y - 9);
            }
            else if (b == this.btnLeft)
            {
                // The tip sits 5 pixels left of centre, with the head and shaft extending right.
                // Example for 25 by 23: the tip is (7,11), the head corners (12,6) and (12,16),
                // and the shaft runs to x 17.
                p0 = new Point(b.Width / 2 - 5, b.Height / 2);
                p1 = new Point(p0.X + 5, p0.Y - 5);
                p2 = new Point(p0.X + 5, p0.Y + 5);
                p3 = new Point(p0.X + 5, p0.Y - 1);
                p4 = new Point(p0.X + 5, p0.Y + 1);
                p5 = new Point(p0.X + 10, p0.Y - 1);
                p6 = new Point(p0.X + 10, p0.Y + 1);
            }
            else
            {
                p0 = new Point(b.Width / 2 + 5, b.Height / 2);
                p1 = new Point(p0.X - 5, p0.Y - 5);
                p2 = new Point(p0.X - 5, p0.Y + 5);
                p3 = new Point(p0.X - 5, p0.Y - 1);
                p4 = new Point(p0.X - 5, p0.Y + 1);
                p5 = new Point(p0.X - 10, p0.Y - 1);
                p6 = new Point(p0.X - 10, p0.Y + 1);
            }

            using (GraphicsPath path = new GraphicsPath())
            {
                // The point order goes tip, one head corner, along the shaft's near side, across
                // its end, back along the far side, and on to the other head corner, so the
                // outline never crosses itself.
                path.AddPolygon(new Point[] { p0, p1, p3, p5, p6, p4, p2 });
                graphics.FillPath(brush, path);
                path.Dispose();
            }
        }

        /// <summary>
        /// CommitEdit first stores any text still in the editor, so the row that moves carries the
        /// latest value. Row 0 and the placeholder row cannot move up.
        /// </summary>
        private void buttonUp_Click(object sender, EventArgs e)
        {
            this.dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);          
            if (this.dtGridPoints.SelectedCells.Count > 0)
            {
                int rowIndex = this.dtGridPoints.SelectedCells[0].RowIndex;
                if (rowIndex > 0 && rowIndex < this.dtGridPoints.Rows.Count - 1)
                {
                    SwapRow(rowIndex, rowIndex - 1);
                }
            }
        }

        /// <summary>
        /// Moves the row object itself, so its cell values and header travel together: it is
        /// removed at its old index and inserted at the target. The row is taken from the current
        /// selection, and both callers pass that same row's index. Afterwards the moved row's cell
        /// in the original column is selected, so repeated clicks keep moving the same row.
        /// </summary>
        private void SwapRow(int sourceIndex, int targetIndex)
        {
            DataGridViewRow sourceRow = this.dtGridPoints.Rows[this.dtGridPoints.SelectedCells[0].RowIndex];
            int col = this.dtGridPoints.SelectedCells[0].ColumnIndex;

            this.dtGridPoints.Rows.RemoveAt(sourceIndex);
            this.dtGridPoints.Rows.Insert(targetIndex, sourceRow);

            DataGridViewCell selectedCell = this.dtGridPoints.Rows[targetIndex].Cells[col];
            selectedCell.Selected = true;

            HasChanged = true;
        }

        /// <summary>
        /// A row may move down only if it is below RowCount - 2, so it never swaps with the
        /// placeholder. Example: with RowCount 4, rows 0 and 1 can move down, but row 2, the last
        /// data row, cannot.
        /// </summary>
        private void buttonDown_Click(object sender, EventArgs e)
        {
            this.dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (this.dtGridPoints.SelectedCells.Count > 0)
            {
                int rowIndex = this.dtGridPoints.SelectedCells[0].RowIndex;

                if (rowIndex >= 0 && rowIndex < this.dtGridPoints.Rows.Count - 2)
                {
                    SwapRow(rowIndex, rowIndex + 1);
                }
            }
        }

        /// <summary>
        /// Moves the selected cell's column one step left, after committing any pending edit.
        /// Column 0 cannot move left.
        /// </summary>
        private void btnLeft_Click(object sender, EventArgs e)
        {
            this.dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (this.dtGridPoints.SelectedCells.Count > 0)
            {
                int colIndex = this.dtGridPoints.SelectedCells[0].ColumnIndex;
                if (colIndex > 0 && colIndex < this.dtGridPoints.ColumnCount)
                {
                    SwapColumn(colIndex, colIndex - 1);
                }
            }
        }

        /// <summary>
        /// Exchanges the contents of two columns row by row instead of moving column objects, so
        /// column names, cell types and header menus stay where they are. isSwapping silences
        /// CellValueChanged during the loop, and HasChanged is set once at the end. The originally
        /// selected row's cell in the target column is then selected, so the selection follows the
        /// moved values.
        /// </summary>
        private void SwapColumn(int sourceIndex, int targetIndex)
        {
            int oldRowIndex = this.dtGridPoints.SelectedCells[0].RowIndex;
       
            this.dtGridPoints.SuspendLayout();
            this.isSwapping = true;

            foreach (DataGridViewRow dataRow in this.dtGridPoints.Rows)
            {
                // The exchange goes through tmpValue in three steps; without it, the target's
                // value would be overwritten before it could be copied.
                object tmpValue = dataRow.Cells[targetIndex].Value;
                dataRow.Cells[targetIndex].Value = dataRow.Cells[sourceIndex].Value;
                dataRow.Cells[sourceIndex].Value = tmpValue;
            }

            
            DataGridViewCell selectedCell = this.dtGridPoints.Rows[oldRowIndex].Cells[targetIndex];
            selectedCell.Selected = true;

            this.dtGridPoints.ResumeLayout();
            this.isSwapping = false;

            this.HasChanged = true;
        }

        /// <summary>
        /// Moves right unless the selection is already in the last column, after the same commit
        /// step as the other arrow buttons.
        /// </summary>
        private void btnRight_Click(object sender, EventArgs e)
        {
            this.dtGridPoints.CommitEdit(DataGridViewDataErrorContexts.Commit);
            if (this.dtGridPoints.SelectedCells.Count > 0)
            {
                int colIndex = this.dtGridPoints.SelectedCells[0].ColumnIndex;

                if (colIndex >= 0 && colIndex < this.dtGridPoints.ColumnCount - 1)
                {
                    SwapColumn(colIndex, colIndex + 1);
                }
            }
        }

        /// <summary>
        /// Recomputes which arrow buttons are usable from the first selected cell. Up and down
        /// follow the same bounds as InvalidateUpDownButtons, and both turn off when nothing is
        /// selected. Left and right change only for surface series with a selection: with one
        /// column both are disabled, otherwise left needs a column to the left and right needs one
        /// to the right. CellEndEdit also calls this.
        /// </summary>
        private void dtGridPoints_SelectionChanged(object sender, EventArgs e)
        {
            if (this.dtGridPoints.SelectedCells.Count > 0)
            {
                int invalidatedCellRow = this.dtGridPoints.SelectedCells[0].RowIndex;

                // control down button
                if (invalidatedCellRow < this.dtGridPoints.Rows.Count - 2)
                {
                    this.buttonDown.Enabled = true;
                }
                else
                {
                    this.buttonDown.Enabled = false;
                }

                // control up button
                if (invalidatedCellRow > 0 && invalidatedCellRow < this.dtGridPoints.Rows.Count - 1)
                {
                    this.buttonUp.Enabled = true;
                }
                else
                {
                    this.buttonUp.Enabled = false;
                }
            }
            else
            {
                this.buttonDown.Enabled = false;
                this.buttonUp.Enabled = false;
            }
            
            // surface data control left and right button
            if (this.dtGridPoints.SelectedCells.Count > 0 && isSurfaceSeries)
            {
                if (this.dtGridPoints.ColumnCount > 1)
                {
                    int invalidatedCellCol = this.dtGridPoints.SelectedCells[0].ColumnIndex;
                    if (invalidatedCellCol > 0)
                    {
                        this.btnLeft.Enabled = true;
                    }
                    else
                    {
                        this.btnLeft.Enabled = false;
                    }

                    if (invalidatedCellCol >= 0 && invalidatedCellCol < this.dtGridPoints.ColumnCount - 1)
                    {
                        this.btnRight.Enabled = true;
                    }
                    else
                    {
                        this.btnRight.Enabled = false;
                    }
                }
                else
                {
                    this.btnLeft.Enabled = false;
                    this.btnRight.Enabled = false;
                }
            }
        }

        /// <summary>
        /// Escape outside cell editing closes the form directly. This path does not set closeClick,
        /// so no save prompt follows from it. During an edit the key passes on to normal
        /// processing, where the grid can drop the edit.
        /// </summary>
        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            if (keyData == Keys.Escape && !this.dtGridPoints.IsCurrentCellInEditMode)
            {
                this.Close();
            }
            return base.ProcessCmdKey(ref msg, keyData); 
        }

        /// <summary>
        /// Returning false for Escape while a cell is being edited stops dialog-key handling here,
        /// so the form's CancelButton does not fire and close the dialog in the middle of an edit.
        /// </summary>
        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (keyData == Keys.Escape && this.dtGridPoints.IsCurrentCellInEditMode)
            {
                return false; 
            }

            return base.ProcessDialogKey(keyData);
        }

        /// <summary>
        /// Disables all four arrow buttons while a cell is being edited, so rows and columns cannot
        /// move under the editor. CellEndEdit turns them back on through the SelectionChanged
        /// logic.
        /// </summary>
        private void dtGridPoints_CellBeginEdit(object sender, DataGridViewCellCancelEventArgs e)
        {                     
            this.buttonUp.Enabled = false;
            this.buttonDown.Enabled = false;
            this.btnLeft.Enabled = false;
            this.btnRight.Enabled = false;
        }

        /// <summary>
        /// Keeps each column, or each row for surface series, a continuous run of values up to its
        /// last value. Clearing a cell that has values after it puts the type default back in
        /// instead of leaving a gap. Typing a value fills every missing cell before it. Example for
        /// a column whose rows 0 and 1 are null: typing 5 in row 2 gives those rows the default,
        /// NaN in number cells.
        /// </summary>
        private void dtGridPoints_CellEndEdit(object sender, DataGridViewCellEventArgs e)
        {
            DataGridViewCell editCell = this.dtGridPoints.Rows[e.RowIndex].Cells[e.ColumnIndex];
            object editCellValue = editCell.Value;
            bool isValueValid = IsCellValueValid(editCellValue);

            // control left and right button
            if (!isValueValid)
            {
                // stop propagation
                if (this.series is XYZSurfaceSeries)
                {
                    // HasValueInColumnAfter starts at the edited column itself, which is missing
                    // here, so in effect it checks only the later columns of the row.
                    if (HasValueInColumnAfter(e.RowIndex, e.ColumnIndex))
                    {
                        SetCellDefaultValue(editCell);
                    }
                }
                else
                {
                    // Scans the same column from the edited row downward, stopping before the
                    // placeholder row.
                    if (HasValueInFollowingRows(e.RowIndex, e.ColumnIndex))
                    {
                        SetCellDefaultValue(editCell);
                    }
                }
            }

            // update 'NULL' col for follow-up
            if (isValueValid)
            {
                if (this.series is XYZSurfaceSeries)
                {
                    // Surface series: every missing cell to the left of the new value in this row
                    // gets the default.
                    for (int i = 0; i < e.ColumnIndex; i++)
                    {
                        DataGridViewCell tmpCell = this.dtGridPoints.Rows[e.RowIndex].Cells[i];
                        bool isTmpCellValid = IsCellValueValid(tmpCell.Value);
                        if (!isTmpCellValid)
                        {
                            SetCellDefaultValue(tmpCell);
                        }
                    }
                }
                else
                {
                    // Other series: walks up from the edited row to row 0 in this column. The
                    // edited cell itself is valid and is left as it is.
                    for (int i = e.RowIndex; i >= 0; i--)
                    {
                        DataGridViewCell tmpCell = this.dtGridPoints.Rows[i].Cells[e.ColumnIndex];
                        bool isTmpCellValid = IsCellValueValid(tmpCell.Value);
                        if (!isTmpCellValid)
                        {
                            SetCellDefaultValue(tmpCell);
                        }
                    }
                }
            }

            // Recomputes the arrow buttons, turning back on the ones CellBeginEdit disabled.
            dtGridPoints_SelectionChanged(this.dtGridPoints, EventArgs.Empty);
        }

        /// <summary>
        /// Applies the final localized texts and clears the arrow buttons' text, since
        /// PaintArrowButton draws their faces. It then resets the changed flag that was set while
        /// the constructor filled the grid, which also leaves Apply disabled.
        /// </summary>
        private void PointDataDialog_Load(object sender, EventArgs e)
        {
            this.Text = Design.Source.Resources.PointDataEditorText;
            this.lblPoint.Text = Design.Source.Resources.lblPointText;
            this.btnApply.Text = Design.Source.Resources.btnApplyText;
            this.buttonDown.Text = "";
            this.buttonUp.Text = "";
            this.btnOK.Text = Design.Source.Resources.btnOKText;
            this.btnCancel.Text = Design.Source.Resources.btnCancelText;
            this.HasChanged = false;
        }

        /// <summary>
        /// User edits and programmatic changes both arrive here, except during a column swap. Any
        /// editor still open is closed, and the flag is set, which enables Apply.
        /// </summary>
        private void dtGridPoints_CellValueChanged(object sender, DataGridViewCellEventArgs e)
        {
            if (!this.isSwapping)
            {
                if (this.dtGridPoints.IsCurrentCellInEditMode)
                {
                    this.dtGridPoints.EndEdit();
                }
                this.HasChanged = true;
            }
        }

        /// <summary>
        /// Prompts only when there are unapplied edits and closeClick is set. Yes applies the grid
        /// and clears the flag before closing. No closes without writing anything. Cancel keeps the
        /// form open and clears closeClick, so a later close through Escape or OK does not prompt.
        /// </summary>
        private void PointDataDialog_FormClosing(object sender, FormClosingEventArgs e)
        {
            if (this.HasChanged && this.closeClick)
            {
                DialogResult temp = MessageBox.Show(Design.Source.Resources.SaveSettingsMsgBoxText, Design.Source.Resources.SaveSettingsMsgBoxCaption,
                     MessageBoxButtons.YesNoCancel, MessageBoxIcon.Question);

                if (temp == DialogResult.Yes)
                {
                    ApplySeries();
                    this.HasChanged = false;
                }
                else if (temp == DialogResult.Cancel)
                {
                    e.Cancel = true;
                    this.closeClick = false;
                }
            }
        }

        /// <summary>
        /// For the single message and WParam value tested here, any open cell editor is ended so
        /// its text reaches the grid, which can raise CellValueChanged and set the flag. closeClick
        /// is also set, so FormClosing will ask about unapplied edits. Every message, matching or
        /// not, then goes to the base handler.
        /// </summary>
        protected override void WndProc(ref Message m)
        {
            if (m.Msg == 274)
            {
                if (m.WParam.ToInt32() == 61536)
                {
                    if (this.dtGridPoints.IsCurrentCellInEditMode)
                        this.dtGridPoints.EndEdit();
                    this.closeClick = true;
                }
            }
            base.WndProc(ref m);
        }

        /// <summary>
        /// Sets closeClick so that FormClosing prompts when edits are pending; choosing Cancel in
        /// that prompt keeps the form open.
        /// </summary>
        private void btnCancel_Click(object sender, EventArgs e)
        {
            this.DialogResult = DialogResult.Cancel;
            this.closeClick = true;
            this.Close();
        }

        // apply series
        private void ApplySeries()
        {
            // Writes the grid back according to the series' concrete type, using the column layout
            // InitColumns built: numeric columns first in the listed order, then the category
            // column. Series types not listed are left unchanged. Each branch calls
            // UpdateMultiCollections, except surfaces, which rebuild their Values row by row.
            if (series is YSeries)
            {
                if (series is LineSeries)
                {
                    LineSeries lineSeries = (LineSeries)series;
                    UpdateMultiCollections(lineSeries.Values, lineSeries.CategoryNames);
                }
                else if (series is PointSeries)
                {
                    PointSeries pointSeries = (PointSeries)series;
                    UpdateMultiCollections(pointSeries.Values, pointSeries.CategoryNames);                    
                }
                else if (series is BarSeries)
                {
                    BarSeries barSeries = (BarSeries)series;
                    UpdateMultiCollections(barSeries.Values, barSeries.CategoryNames);
                }
                else if (series is HighLowCloseSeries)
                {
                    // High, low and close values map to columns 0 to 2, and category names to
                    // column 3.
                    HighLowCloseSeries hlcSeries = (HighLowCloseSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { hlcSeries.HighValues, hlcSeries.LowValues, 
                        hlcSeries.CloseValues}, hlcSeries.CategoryNames);
                }
                else if (series is OpenHighLowCloseSeries)
                {
                    OpenHighLowCloseSeries ohlcSeries = (OpenHighLowCloseSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { ohlcSeries.OpenValues, ohlcSeries.HighValues, 
                        ohlcSeries.LowValues, ohlcSeries.CloseValues}, ohlcSeries.CategoryNames);
                }
                else if (series is CandlestickSeries)
                {
                    CandlestickSeries csSeries = (CandlestickSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { csSeries.OpenValues, csSeries.HighValues, 
                        csSeries.LowValues, csSeries.CloseValues}, csSeries.CategoryNames);
                }
                else if (series is AreaSeries)
                {
                    AreaSeries areaSeries = (AreaSeries)series;
                    UpdateMultiCollections(areaSeries.Values, areaSeries.CategoryNames);
                }
                else if (series is HighLowAreaSeries)
                {
                    HighLowAreaSeries areaSeries = (HighLowAreaSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { areaSeries.HighValues, areaSeries.LowValues}, 
                        areaSeries.CategoryNames);
                }
                else if (series is HighLowBarSeries)
                {
                    HighLowBarSeries barSeries = (HighLowBarSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { barSeries.HighValues, barSeries.LowValues }, 
                        barSeries.CategoryNames);
                }
                else if (series is BoxWhiskerSeries)
                {
                    BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)series;
                    UpdateMultiCollections(boxWhiskerSeries.Values, boxWhiskerSeries.CategoryNames);
                }
            }
            else if (series is XYSeries)
            {
                if (series is XYPointSeries)
                {
                    XYPointSeries pointSeries = (XYPointSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { pointSeries.XValues, pointSeries.YValues});
                }
                else if (series is XYLineSeries)
                {
                    XYLineSeries lineSeries = (XYLineSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { lineSeries.XValues, lineSeries.YValues});
                }
                else if (series is XYBubbleSeries)
                {
                    XYBubbleSeries bubbleSeries = (XYBubbleSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { bubbleSeries.XValues, bubbleSeries.YValues, bubbleSeries.SizeValues});
                }   
            }
            else if (series is XYZSeries)
            {
                if (series is XYZPointSeries)
                {
                    XYZPointSeries pointSeries = (XYZPointSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { pointSeries.XValues, pointSeries.YValues, 
                        pointSeries.ZValues});
                }
                else if (series is XYZLineSeries)
                {
                    XYZLineSeries lineSeries = (XYZLineSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { lineSeries.XValues, lineSeries.YValues, 
                        lineSeries.ZValues});
                }
                else if (series is XYZSurfaceSeries)
                {
                    // Rebuilds the surface from scratch, one collection per data row and skipping
                    // the placeholder row. A missing cell becomes NaN while a later column in the
                    // same row still has a value; otherwise the row ends there. Example: [1, NULL,
                    // 3, NULL] gives [1, NaN, 3], and a row that is entirely NULL gives an empty
                    // collection, which is still added.
                    XYZSurfaceSeries surfaceSeries = (XYZSurfaceSeries)series;
                    int colCount = this.dtGridPoints.ColumnCount;
                    int rowCount = this.dtGridPoints.RowCount - 1;

                    surfaceSeries.Values.Clear();
                    for (int i = 0; i < rowCount; i++)
                    {
                        DoubleCollection doubleCollection = new DoubleCollection();
                        for (int j = 0; j < colCount; j++)
                        {
                            double columnValue = Double.NaN;
                            if (IsCellValueValid(this.dtGridPoints.Rows[i].Cells[j].Value))
                            {
                                columnValue = Convert.ToDouble(this.dtGridPoints.Rows[i].Cells[j].Value);
                                doubleCollection.Add(columnValue);
                            }
                            else
                            {
                                if (HasValueInColumnAfter(i, j))
                                {
                                    doubleCollection.Add(columnValue);
                                }
                                else
                                {
                                    break;
                                }
                            }
                        }                      
                        surfaceSeries.Values.Add(doubleCollection);
                    }                   
                }
            }
            else if (series is PieSeries)
            {
                PieSeries pieSeries = (PieSeries)series;
                UpdateMultiCollections(pieSeries.Values, pieSeries.CategoryNames);
            }
            else if (series is PolarSeries)
            {
                if (series is PolarPointSeries)
                {
                    PolarPointSeries pointSeries = (PolarPointSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { pointSeries.XValues, pointSeries.YValues});
                }
                else if (series is PolarLineSeries)
                {
                    PolarLineSeries lineSeries = (PolarLineSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { lineSeries.XValues, lineSeries.YValues});
                }
                else if (series is PolarAreaSeries)
                {
                    PolarAreaSeries areaSeries = (PolarAreaSeries)series;
                    UpdateMultiCollections(new DoubleCollection[] { areaSeries.XValues, areaSeries.YValues});
                }
            }
            else if (series is RadarSeries)
            {
                if (series is RadarPointSeries)
                {
                    RadarPointSeries radarPointSeries = (RadarPointSeries)series;
                    UpdateMultiCollections(radarPointSeries.Values, radarPointSeries.CategoryNames);
                }
                else if (series is RadarLineSeries)
                {
                    RadarLineSeries radarLineSeries = (RadarLineSeries)series;
                    UpdateMultiCollections(radarLineSeries.Values, radarLineSeries.CategoryNames);
                }
                else if (series is RadarAreaSeries)
                {
                    RadarAreaSeries radarAreaSeries = (RadarAreaSeries)series;
                    UpdateMultiCollections(radarAreaSeries.Values, radarAreaSeries.CategoryNames);
                }
            }
        }

        /// <summary>
        /// Recreates the grid columns for the series type and sets the window title to that type's
        /// resource text. Numeric columns come first and the category text column, where there is
        /// one, comes last. InitRows and the UpdateMultiCollections overloads address cells by
        /// these positions, so any change in order here must be matched there.
        /// </summary>
        private void InitColumns()
        {
            this.dtGridPoints.Columns.Clear();

            if (series is YSeries)
            {
                if (series is LineSeries)
                {
                    this.Text = Design.Source.Resources.LineSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;

                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is PointSeries)
                {
                    this.Text = Design.Source.Resources.PointSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;

                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is BarSeries)
                {
                    this.Text = Design.Source.Resources.BarSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;

                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is BoxWhiskerSeries)
                {
                    this.Text = Design.Source.Resources.BoxWhiskerSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;

                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is HighLowCloseSeries)
                {
                    this.Text = Design.Source.Resources.HighLowCloseSeries;
                    NumberColumn columnValueHigh = new NumberColumn();
                    columnValueHigh.Name = Design.Source.Resources.ValueHigh;
                    NumberColumn columnValueLow = new NumberColumn();
                    columnValueLow.Name = Design.Source.Resources.ValueLow;
                    NumberColumn columnValueClose = new NumberColumn();
                    columnValueClose.Name = Design.Source.Resources.ValueClose;

                    this.dtGridPoints.Columns.Add(columnValueHigh);
                    this.dtGridPoints.Columns.Add(columnValueLow);
                    this.dtGridPoints.Columns.Add(columnValueClose);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is OpenHighLowCloseSeries)
                {
                    this.Text = Design.Source.Resources.OpenHighLowCloseSeries;
                    NumberColumn columnValueOpen = new NumberColumn();
                    columnValueOpen.Name = Design.Source.Resources.ValueOpen;
                    NumberColumn columnValueHigh = new NumberColumn();
                    columnValueHigh.Name = Design.Source.Resources.ValueHigh;
                    NumberColumn columnValueLow = new NumberColumn();
                    columnValueLow.Name = Design.Source.Resources.ValueLow;
                    NumberColumn columnValueClose = new NumberColumn();
                    columnValueClose.Name = Design.Source.Resources.ValueClose;

                    this.dtGridPoints.Columns.Add(columnValueOpen);
                    this.dtGridPoints.Columns.Add(columnValueHigh);
                    this.dtGridPoints.Columns.Add(columnValueLow);
                    this.dtGridPoints.Columns.Add(columnValueClose);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);                    
                }
                else if (series is HighLowAreaSeries)
                {
                    this.Text = Design.Source.Resources.HighLowAreaSeries;
                    NumberColumn columnValueHigh = new NumberColumn();
                    columnValueHigh.Name = Design.Source.Resources.ValueHigh;
                    NumberColumn columnValueLow = new NumberColumn();
                    columnValueLow.Name = Design.Source.Resources.ValueLow;

                    this.dtGridPoints.Columns.Add(columnValueHigh);
                    this.dtGridPoints.Columns.Add(columnValueLow);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is HighLowBarSeries)
                {
                    this.Text = Design.Source.Resources.HighLowBarSeries;
                    NumberColumn columnValueHigh = new NumberColumn();
                    columnValueHigh.Name = Design.Source.Resources.ValueHigh;
                    NumberColumn columnValueLow = new NumberColumn();
                    columnValueLow.Name = Design.Source.Resources.ValueLow;

                    this.dtGridPoints.Columns.Add(columnValueHigh);
                    this.dtGridPoints.Columns.Add(columnValueLow);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is CandlestickSeries)
                {
                    this.Text = Design.Source.Resources.CandlestickSeries;
                    NumberColumn columnValueOpen = new NumberColumn();
                    columnValueOpen.Name = Design.Source.Resources.ValueOpen;
                    NumberColumn columnValueHigh = new NumberColumn();
                    columnValueHigh.Name = Design.Source.Resources.ValueHigh;
                    NumberColumn columnValueLow = new NumberColumn();
                    columnValueLow.Name = Design.Source.Resources.ValueLow;
                    NumberColumn columnValueClose = new NumberColumn();
                    columnValueClose.Name = Design.Source.Resources.ValueClose;

                    this.dtGridPoints.Columns.Add(columnValueOpen);
                    this.dtGridPoints.Columns.Add(columnValueHigh);
                    this.dtGridPoints.Columns.Add(columnValueLow);
                    this.dtGridPoints.Columns.Add(columnValueClose);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
                else if (series is AreaSeries)
                {
                    this.Text = Design.Source.Resources.AreaSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;

                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn catColumn = new TextColumn();
                    catColumn.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(catColumn);
                }
            }
            else if (series is XYSeries)
            {
                if (series is XYPointSeries)
                {
                    this.Text = Design.Source.Resources.XYPointSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                }
                if (series is XYLineSeries)
                {
                    this.Text = Design.Source.Resources.XYLineSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                }
                else if (series is XYBubbleSeries)
                {
                    this.Text = Design.Source.Resources.XYBubbleSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;
                    NumberColumn columnZ = new NumberColumn();
                    columnZ.Name = Design.Source.Resources.ValueSize;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                    this.dtGridPoints.Columns.Add(columnZ);
                }
            }
            else if (series is XYZSeries)
            {
                if (series is XYZPointSeries)
                {
                    this.Text = Design.Source.Resources.XYZPointSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;
                    NumberColumn columnZ = new NumberColumn();
                    columnZ.Name = Design.Source.Resources.ValueZ;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                    this.dtGridPoints.Columns.Add(columnZ);
                }
                if (series is XYZLineSeries)
                {
                    this.Text = Design.Source.Resources.XYZLineSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;
                    NumberColumn columnZ = new NumberColumn();
                    columnZ.Name = Design.Source.Resources.ValueZ;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                    this.dtGridPoints.Columns.Add(columnZ);
                }
                else if (series is XYZSurfaceSeries)
                {
                    // A surface gets as many numeric columns as its longest row, and always at
                    // least one. Example: rows of length 3, 5 and 2 give five columns, and an
                    // empty Values still gives one.
                    this.Text = Design.Source.Resources.XYZSurfaceSeries;
                    XYZSurfaceSeries surfaceSeries = (this.series as XYZSurfaceSeries);
                    int index = 0;
                    int surfaceColCount = 1;
                    foreach (DoubleCollection col in surfaceSeries.Values)
                    {
                        if (col.Count > surfaceColCount)
                        {
                            surfaceColCount = col.Count;
                        }
                    }

                    do
                    {
                        NumberColumn columnValue = new NumberColumn();
                        this.dtGridPoints.Columns.Add(columnValue);
                        index++;
                    } while (index < surfaceColCount);

                    // Names are assigned by position once all the columns exist.
                    ReassignGridColumnNames();
                }
            }
            else if (series is PieSeries)
            {
                this.Text = Design.Source.Resources.PieSeries;
                NumberColumn columnValue = new NumberColumn();
                columnValue.Name = Design.Source.Resources.Value;

                this.dtGridPoints.Columns.Add(columnValue);
                TextColumn catColumn = new TextColumn();
                catColumn.Name = Design.Source.Resources.Category;
                this.dtGridPoints.Columns.Add(catColumn);
            }
            else if (series is PolarSeries)
            {
                if (series is PolarPointSeries)
                {
                    this.Text = Design.Source.Resources.PolarPointSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                }
                else if (series is PolarLineSeries)
                {
                    this.Text = Design.Source.Resources.PolarLineSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                }
                else if (series is PolarAreaSeries)
                {
                    this.Text = Design.Source.Resources.PolarAreaSeries;
                    NumberColumn columnX = new NumberColumn();
                    columnX.Name = Design.Source.Resources.ValueX;
                    NumberColumn columnY = new NumberColumn();
                    columnY.Name = Design.Source.Resources.ValueY;

                    this.dtGridPoints.Columns.Add(columnX);
                    this.dtGridPoints.Columns.Add(columnY);
                }
            }
            else if (series is RadarSeries)
            {
                if (series is RadarPointSeries)
                {
                    this.Text = Design.Source.Resources.PolarPointSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;
                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn columnCategory = new TextColumn();
                    columnCategory.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(columnCategory);
                }
                else if (series is RadarLineSeries)
                {
                    this.Text = Design.Source.Resources.RadarLineSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;
                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn columnCategory = new TextColumn();
                    columnCategory.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(columnCategory);
                }
                else if (series is RadarAreaSeries)
                {
                    this.Text = Design.Source.Resources.RadarAreaSeries;
                    NumberColumn columnValue = new NumberColumn();
                    columnValue.Name = Design.Source.Resources.Value;
                    this.dtGridPoints.Columns.Add(columnValue);
                    TextColumn columnCategory = new TextColumn();
                    columnCategory.Name = Design.Source.Resources.Category;
                    this.dtGridPoints.Columns.Add(columnCategory);
                }
            }
        }

        /// <summary>
        /// Fills rows from the series collections, using the same column indices as InitColumns.
        /// The first SetCellValue call for a type creates the rows; later calls reuse them and add
        /// more only when their own collection is longer.
        /// </summary>
        private void InitRows()
        {
            if (series is YSeries)
            {
                if (series is LineSeries)
                {
                    LineSeries lineSeries = (LineSeries)series;
                    SetCellValue(lineSeries.Values, 0);
                    SetCellValue(lineSeries.CategoryNames, 1);
                }
                else if (series is PointSeries)
                {
                    PointSeries pointSeries = (PointSeries)series;
                    SetCellValue(pointSeries.Values, 0);
                    SetCellValue(pointSeries.CategoryNames, 1);
                }
                else if (series is BoxWhiskerSeries)
                {
                    BoxWhiskerSeries boxWhiskerSeries = (BoxWhiskerSeries)series;
                    SetCellValue(boxWhiskerSeries.Values, 0);
                    SetCellValue(boxWhiskerSeries.CategoryNames, 1);
                }
                else if (series is BarSeries)
                {
                    BarSeries barSeries = (BarSeries)series;
                    SetCellValue(barSeries.Values, 0);
                    SetCellValue(barSeries.CategoryNames, 1);
                }
                else if (series is HighLowCloseSeries)
                {
                    HighLowCloseSeries hlcSeries = (HighLowCloseSeries)series;
                    SetCellValue(hlcSeries.HighValues, 0);
                    SetCellValue(hlcSeries.LowValues, 1);
                    SetCellValue(hlcSeries.CloseValues, 2);
                    SetCellValue(hlcSeries.CategoryNames, 3);
                }
                else if (series is OpenHighLowCloseSeries)
                {
                    OpenHighLowCloseSeries ohlcSeries = (OpenHighLowCloseSeries)series;
                    SetCellValue(ohlcSeries.OpenValues, 0);
                    SetCellValue(ohlcSeries.HighValues, 1);
                    SetCellValue(ohlcSeries.LowValues, 2);
                    SetCellValue(ohlcSeries.CloseValues, 3);
                    SetCellValue(ohlcSeries.CategoryNames, 4);
                }
                else if (series is CandlestickSeries)
                {
                    CandlestickSeries csSeries = (CandlestickSeries)series;
                    SetCellValue(csSeries.OpenValues, 0);
                    SetCellValue(csSeries.HighValues, 1);
                    SetCellValue(csSeries.LowValues, 2);
                    SetCellValue(csSeries.CloseValues, 3);
                    SetCellValue(csSeries.CategoryNames, 4);
                }
                else if (series is AreaSeries)
                {
                    AreaSeries areaSeries = (AreaSeries)series;
                    SetCellValue(areaSeries.Values, 0);
                    SetCellValue(areaSeries.CategoryNames, 1);
                }
                else if (series is HighLowAreaSeries)
                {
                    HighLowAreaSeries areaSeries = (HighLowAreaSeries)series;
                    SetCellValue(areaSeries.HighValues, 0);
                    SetCellValue(areaSeries.LowValues, 1);
                    SetCellValue(areaSeries.CategoryNames, 2);
                }
                else if (series is HighLowBarSeries)
                {
                    HighLowBarSeries barSeries = (HighLowBarSeries)series;
                    SetCellValue(barSeries.HighValues, 0);
                    SetCellValue(barSeries.LowValues, 1);
                    SetCellValue(barSeries.CategoryNames, 2);
                }
            }
            else if (series is XYSeries)
            {
                if (series is XYPointSeries)
                {
                    XYPointSeries pointSeries = (XYPointSeries)series;
                    SetCellValue(pointSeries.XValues, 0);
                    SetCellValue(pointSeries.YValues, 1);
                }
                else if (series is XYLineSeries)
                {
                    XYLineSeries lineSeries = (XYLineSeries)series;
                    SetCellValue(lineSeries.XValues, 0);
                    SetCellValue(lineSeries.YValues, 1);
                }
                else if (series is XYBubbleSeries)
                {
                    XYBubbleSeries bubbleSeries = (XYBubbleSeries)series;
                    SetCellValue(bubbleSeries.XValues, 0);
                    SetCellValue(bubbleSeries.YValues, 1);
                    SetCellValue(bubbleSeries.SizeValues, 2);
                }
            }
            else if (series is XYZSeries)
            {
                if (series is XYZPointSeries)
                {
                    XYZPointSeries pointSeries = (XYZPointSeries)series;
                    SetCellValue(pointSeries.XValues, 0);
                    SetCellValue(pointSeries.YValues, 1);
                    SetCellValue(pointSeries.ZValues, 2);
                }
                else if (series is XYZLineSeries)
                {
                    XYZLineSeries lineSeries = (XYZLineSeries)series;
                    SetCellValue(lineSeries.XValues, 0);
                    SetCellValue(lineSeries.YValues, 1);
                    SetCellValue(lineSeries.ZValues, 2);
                }
                else if (series is XYZSurfaceSeries)
                {
                    // Each surface row becomes one grid row. Cells beyond that row's length get
                    // the "NULL" marker, so IsCellValueValid treats them as missing. Example: with
                    // 5 columns, the row [1, 2] gives 1, 2, NULL, NULL, NULL.
                    XYZSurfaceSeries surfaceSeries = (XYZSurfaceSeries)series;
                    if (surfaceSeries.Values.Count > 0)
                    {
                        for (int rowIndex = 0; rowIndex < surfaceSeries.Values.Count; rowIndex++)
                        {
                            int index = this.dtGridPoints.Rows.Add();

                            // After InitColumns, ColumnCount is at least every row's length, so
                            // this equals ColumnCount.
                            int cellNumber = Math.Max(surfaceSeries.Values[rowIndex].Count, this.dtGridPoints.ColumnCount);
                            for (int j = 0; j < cellNumber; j++)
                            {
                                if (j < surfaceSeries.Values[rowIndex].Count)
                                {
                                    this.dtGridPoints.Rows[index].Cells[j].Value = surfaceSeries.Values[rowIndex][j];
                                }
                                else
                                {
                                    this.dtGridPoints.Rows[index].Cells[j].Value = "NULL";
                                }                                
                            }
                        }
                    }
                }
            }
            else if (series is PieSeries)
            {
                PieSeries pieSeries = (PieSeries)series;
                SetCellValue(pieSeries.Values, 0);
                SetCellValue(pieSeries.CategoryNames, 1);
            }
            else if (series is PolarSeries)
            {
                if (series is PolarPointSeries)
                {
                    PolarPointSeries pointSeries = (PolarPointSeries)series;
                    SetCellValue(pointSeries.XValues, 0);
                    SetCellValue(pointSeries.YValues, 1);
                }
                else if (series is PolarLineSeries)
                {
                    PolarLineSeries lineSeries = (PolarLineSeries)series;
                    SetCellValue(lineSeries.XValues, 0);
                    SetCellValue(lineSeries.YValues, 1);
                }
                else if (series is PolarAreaSeries)
                {
                    PolarAreaSeries areaSeries = (PolarAreaSeries)series;
                    SetCellValue(areaSeries.XValues, 0);
                    SetCellValue(areaSeries.YValues, 1);
                }
            }
            else if (series is RadarSeries)
            {
                if (series is RadarPointSeries)
                {
                    RadarPointSeries radarPointSeries = (RadarPointSeries)series;
                    SetCellValue(radarPointSeries.Values, 0);
                    SetCellValue(radarPointSeries.CategoryNames, 1);
                }
                else if (series is RadarLineSeries)
                {
                    RadarLineSeries radarLineSeries = (RadarLineSeries)series;
                    SetCellValue(radarLineSeries.Values, 0);
                    SetCellValue(radarLineSeries.CategoryNames, 1);
                }
                else if (series is RadarAreaSeries)
                {
                    RadarAreaSeries radarAreaSeries = (RadarAreaSeries)series;
                    SetCellValue(radarAreaSeries.Values, 0);
                    SetCellValue(radarAreaSeries.CategoryNames, 1);
                }
            }
        }

        /// <summary>
        /// Writes names into one column, one name per data row, adding rows ahead of the
        /// placeholder row as needed. Null names become empty strings. Each name passes through
        /// Utility.EncodeSpecialChar, which UpdateStringCollection reverses with DecodeSpecialChar
        /// on write-back.
        /// </summary>
        private void SetCellValue(StringCollection names, int columnIndex)
        {
            int nRowIndex;

            for (int index = 0; index < names.Count; index++)
            {
                // Rows.Count - 1 is the number of data rows; at or beyond that index a new row is
                // added. Example: with 2 data rows, index 2 adds a third row.
                if (index >= (this.dtGridPoints.Rows.Count - 1))
                {
                    nRowIndex = this.dtGridPoints.Rows.Add();
                }
                else
                {
                    nRowIndex = index;
                }
                this.dtGridPoints.Rows[nRowIndex].Cells[columnIndex].Value =
                    Utility.EncodeSpecialChar(((string)names[index] != null ? (string)names[index] : string.Empty));
            }
           
        }

        /// <summary>
        /// Numeric version of the names overload, storing each double directly as the cell value.
        /// When this collection is longer than the existing data, the rows it adds leave other
        /// columns' cells null, and IsCellValueValid treats those as missing.
        /// </summary>
        private void SetCellValue(DoubleCollection values, int columnIndex)
        {
            int nRowIndex;

            for (int i = 0; i < values.Count; i++)
            {
                if (i >= (this.dtGridPoints.Rows.Count - 1))
                {
                    nRowIndex = this.dtGridPoints.Rows.Add();
                }
                else
                {
                    nRowIndex = i;
                }
                this.dtGridPoints.Rows[nRowIndex].Cells[columnIndex].Value = values[i];
            }
         
        }

        // update value collection
        private void UpdateDoubleCollection(DoubleCollection values, int columnIndex)
        {
            // Overwrites the collection in place from one grid column, growing it as needed, then
            // trims it to the number of rows read. A missing cell becomes NaN while a later row in
            // the column still holds a value; the first missing cell with nothing after it ends
            // the read. Example: cells [2, null, 4, null] give [2, NaN, 4], and any older fourth
            // entry is removed.
            int i = 0;
            while (i < this.dtGridPoints.RowCount - 1)
            {
                object cellValue = this.dtGridPoints.Rows[i].Cells[columnIndex].Value;
                if (cellValue == null || cellValue.ToString() == "NULL")
                {
                    if (HasValueInFollowingRows(i, columnIndex))
                    {
                        cellValue = double.NaN;
                    }
                    else
                    {
                        break;
                    }
                }
                double editValue = Convert.ToDouble(cellValue);
                if (i < values.Count)
                {
                    values[i] = editValue;
                }
                else
                {
                    values.Add(editValue);
                }
                i++;
            }
            // Removing at index i again and again drops every element from i on, because later
            // elements shift down into i.
            while (i < values.Count)
            {
                values.RemoveAt(i);
            }
         
        }

        // determine whether the value has any valid values or not
        private bool HasValueInFollowingRows(int rowIndex, int colIndex)
        {
            // Scans from rowIndex, inclusive, to the last data row, never the placeholder, for a
            // cell that is neither null nor "NULL". Example: with RowCount 5 it checks rows
            // rowIndex through 3.
            while (rowIndex < this.dtGridPoints.Rows.Count - 1)
            {
                object cellValue = this.dtGridPoints.Rows[rowIndex].Cells[colIndex].Value;
                if (cellValue != null && cellValue.ToString() != "NULL")
                {
                    return true;
                }
                rowIndex++;
            }
            return false;
        }

        /// <summary>
        /// Text version of UpdateDoubleCollection. A row is written while its cell holds a value or
        /// some later row does; a null cell inside such a gap is stored as a null name. The first
        /// trailing missing cell ends the read, and the collection is trimmed there.
        /// </summary>
        private void UpdateStringCollection(StringCollection names, int columnIndex)
        {
            int i = 0;
            while (i < this.dtGridPoints.RowCount - 1)
            {
                object cellValue = this.dtGridPoints.Rows[i].Cells[columnIndex].Value;
                if ((cellValue != null && cellValue.ToString() != "NULL")
                    || HasValueInFollowingRows(i, columnIndex))
                {
                    string editValue = cellValue != null ? Utility.DecodeSpecialChar(cellValue.ToString()) : null;
                    if (i < names.Count)
                    {
                        names[i] = editValue;
                    }
                    else
                    {
                        names.Add(editValue);
                    }
                }
                else
                {
                    break;
                }
                i++;
            }
            while (i < names.Count)
            {
                names.RemoveAt(i);
            }
        }

        /// <summary>
        /// A single value column at index 0 and a category column at index 1, which is the layout
        /// InitColumns builds for one-value series.
        /// </summary>
        private void UpdateMultiCollections(DoubleCollection values, StringCollection categoryNames)
        {           
            UpdateDoubleCollection(values, 0);
            UpdateStringCollection(categoryNames, 1);
        }

        /// <summary>
        /// Collection i is read from grid column i, so the array order must match the column order
        /// set in InitColumns.
        /// </summary>
        private void UpdateMultiCollections(DoubleCollection[] collections)
        {
            for (int i = 0; i < collections.Length; i++)
            {
                UpdateDoubleCollection(collections[i], i);
            }
        }

        /// <summary>
        /// Categories sit in the column right after the numeric ones. Example: open, high, low and
        /// close fill columns 0 to 3, and names come from column 4.
        /// </summary>
        private void UpdateMultiCollections(DoubleCollection[] collections, StringCollection categoryNames)
        {
            UpdateMultiCollections(collections);
            UpdateStringCollection(categoryNames, collections.Length);
        }
    }
}
