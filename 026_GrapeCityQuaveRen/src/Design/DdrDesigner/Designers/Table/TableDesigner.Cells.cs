/*
 * Supports the table designer's cell grid. SortedCellsSelection turns the current grid selection
 * into a rectangular block: the row indices plus sorted, contiguous column indices, or empty
 * arrays when the selection is not such a block. TableCells builds grid cells from model TableCell
 * objects, sites each cell's single report item in the designer host, and registers a
 * TableCellDesigner with the internal designer. It also finds cells by anchor position or by
 * report item. The partial class also declares the designer's column and resize delegates and its
 * smart panel page enum.
 */
namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    using GrapeCity.QuaveRen.PageReportModel;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.ComponentModel.Design;
    using System.Diagnostics;
    using System.Linq;

    public sealed partial class TableDesigner: ReportItemDesigner, IReportItemCompositeDesigner, IDesigner, IDisposable, Behavior.IGridUIAdapter, Tools.ComponentUpdate.IComponentUpdateProvider, IFixedSizeDesigner, Services.UI.DesignerActionUI.IWizardProvider
    {
        internal sealed partial class TableActionList: Actions.FormatActionList
        {
            private sealed partial class SortedCellsSelection
            {
                /// <summary>
                /// Every call builds a fresh snapshot of the selection from the designer; nothing
                /// is cached between calls.
                /// </summary>
                public static TableActionList.SortedCellsSelection GetCurrent(TableDesigner designer)
                {
                    return new TableActionList.SortedCellsSelection(designer);
                }

                private SortedCellsSelection(TableDesigner designer)
                {
                    if(designer == null) throw new ArgumentNullException(nameof(designer));
                    this.designer = designer;
                    this.InitializeColumnsAndRows();
                }

                public System.Collections.ICollection Rows => this.rows;

                public int[] Columns => this.columns;

                /// <summary>
                /// Both arrays start empty and stay empty when there is no report item or at most
                /// one cell is selected. Otherwise each selected cell's first column is added to a
                /// bucket for its first row. Example: cells at (0,1), (0,2), (2,1) and (2,2) give
                /// row 0 = [1,2] and row 2 = [1,2].
                /// </summary>
                private void InitializeColumnsAndRows()
                {
                    rows = new int[0];
                    columns = new int[0];
                    if(this.designer == null || designer.ReportItem == null) return;
                    Behavior.GridSelection selection = ((Behavior.IGridUIAdapter)designer).GetSelection();
                    if(selection.Cells == null || selection.Cells.Length <= 1) return;
                    // One slot per table row, indexed by each cell's FirstRow, so every selected
                    // cell's FirstRow must be below the designer's row count.
                    IList<int>[] selectedCellsByRow = new List<int>[designer.tableRows.Length];
                    for(int i = 0; i < selection.Cells.Length; i++)
                    {
                        if(selectedCellsByRow[selection.Cells[i].FirstRow] == null)
                            selectedCellsByRow[selection.Cells[i].FirstRow] = new List<int>();
                        selectedCellsByRow[selection.Cells[i].FirstRow].Add(selection.Cells[i].FirstColumn);
                    }
                    EnsureShape(selectedCellsByRow);
                }

                /// <summary>
                /// Accepts the selection only if every non-empty row bucket lists the same columns,
                /// in the same order, as the first non-empty one. The first such row sets the
                /// column list, and each later row must match it entry by entry. Rows whose bucket
                /// is empty are skipped and not recorded.
                /// </summary>
                private void EnsureShape(IList<IList<int>> selectedCells)
                {
                    List<int> rows = new List<int>();
                    List<int> columns = new List<int>();
                    for(int i = 0; i < selectedCells.Count; i++)
                    {
                        if(selectedCells[i] == null || selectedCells[i].Count == 0) continue;
                        if(rows.Count > 0)
                        {
                            // A different count or order rejects the whole selection. This returns
                            // before the fields are assigned, so both keep the empty arrays set in
                            // InitializeColumnsAndRows.
                            if(selectedCells[i].Count != columns.Count)
                                return;
                            for(int x = 0; x < selectedCells[i].Count; x++)
                                if(!selectedCells[i][x].Equals(columns[x]))
                                    return;
                        }
                        else
                        {
                            for(int x = 0; x < selectedCells[i].Count; x++)
                                columns.Add(selectedCells[i][x]);
                        }
                        rows.Add(i);
                    }
                    this.columns = columns.ToArray();
                    System.Array.Sort(this.columns);
                    // Checks that the sorted columns are contiguous. With several rows each column
                    // must be exactly one past the previous one. With a single row the step is the
                    // ColSpan of that row's cell at the current column, so merged cells count as
                    // adjacent. Example: one row, columns [0,2], and the cell at column 0 has
                    // ColSpan 2: 0+2 = 2 passes. With ColSpan 1 it fails.
                    int columnSpan = 1;
                    for(int i = 0; i < this.columns.Length - 1; i++)
                    {
                        if(rows.Count == 1)
                            columnSpan = TableDesigner.GetTableCell(designer.tableRows[rows[0]].Row.TableCells, this.columns[i]).ColSpan;
                        if(this.columns[i] + columnSpan != this.columns[i + 1])
                        {
                            // On a gap only columns is reset; rows has not been assigned yet, so
                            // it stays empty too.
                            this.columns = new int[0];
                            return;
                        }
                    }
                    this.rows = rows.ToArray();
                }
            }
            /// <summary>
            /// Combinable bit flags; for example, Top | Left has the value 3.
            /// </summary>
            [Flags]
            private enum BorderFlags
            {
                None = 0,
                Top = 1,
                Left = 2,
                Right = 4,
                Bottom = 8
            }
        }

        private sealed class TableCells: Behavior.CellCollection
        {
            private readonly TableDesigner designer;

            public TableCells(TableDesigner designer)
            {
                this.designer = designer;
            }

            /// <summary>
            /// The base collection receives whatever CreateGridCell returns, including null, which
            /// is why both GetCell overloads skip null entries.
            /// </summary>
            public void Add(TableCell cell, int row, int column)
            {
                TableCellDesigner cellDesigner;
                base.Add(this.CreateGridCell(cell, row, column, out cellDesigner));
                designer.InternalDesigner.Cells.Add(cellDesigner);
            }

            /// <summary>
            /// Only model cells holding exactly one report item produce a grid cell. The item is
            /// sited in the host before host.GetDesigner is asked for its designer. A missing host,
            /// or a designer that is not a ReportItemDesigner, yields null.
            /// </summary>
            private Behavior.Cell CreateGridCell(TableCell tableCell, int startingRow, int startingColumn, out TableCellDesigner cellDesigner)
            {
                cellDesigner = null;
                if(tableCell == null || tableCell.ReportItems.Count != 1) return null;
                IDesignerHost host = designer.GetDesignerHost();
                if(host == null) return null;
                Utils.SiteReportComponent(host, tableCell.ReportItems[0]);
                ReportItemDesigner itemDesigner = host.GetDesigner(tableCell.ReportItems[0]) as ReportItemDesigner;
                if(itemDesigner == null) return null;

                cellDesigner = new TableCellDesigner(tableCell);

                // For text boxes, the cell designer's AutoMerge property descriptor is stored in
                // the item designer's shadow properties under its own name.
                if(itemDesigner is TextBoxDesigner)
                {
                    PropertyDescriptor pd = cellDesigner.AutoMergeProperty;
                    itemDesigner.ShadowProperties[pd.Name] = pd;
                }
                // The grid cell is anchored at the given row and column and takes its spans from
                // the model cell's RowSpan and ColSpan.
                return new Behavior.Cell(itemDesigner, startingRow, tableCell.RowSpan, startingColumn, tableCell.ColSpan, Behavior.Cell.Designation.Default);
            }

            /// <summary>
            /// Linear search that matches only a cell's anchor, meaning its first row and column. A
            /// position covered by a span but not at its origin is not found; it traces an error
            /// and returns null.
            /// </summary>
            public Behavior.Cell GetCell(int row, int column)
            {
                foreach(Behavior.Cell cell in this)
                {
                    if(cell == null) continue;
                    if(cell.FirstRow == row && cell.FirstColumn == column)
                        return cell;
                }
                Trace.TraceError("TableCells.GetCell: failed to find cell[{0},{1}]", row, column);
                return null;
            }

            public Behavior.Cell GetCell(ReportItem item)
            {
                foreach(Behavior.Cell cell in this)
                {
                    // Compares the cell's DesignatedItem, or its designer's component when
                    // DesignatedItem is null, to the item by reference.
                    var king = cell?.DesignatedItem ?? cell?.Designer?.Component;
                    if(king == item) return cell;
                }
                return null;
            }
        }
    }

    #region enum and delegeates

    public sealed partial class TableDesigner
    {
        public delegate void AddedColumnHandler(int index);

        public delegate void RemovedColumnHandler(int index);

        public delegate void ResizedTableHandler(IList<Length> columnWidths);

        private delegate void RowPatchAction(TableRowCollection rows, int parameter);

        private enum SmartPanelPage
        {
            HomePage,
            TableGroups,
            DetailGroup,
            Filters,
        }
    }

    #endregion
}
