/*
 * Keeps the designer's component view of a report table in step with its definition: the
 * definition's columns and sections are rebuilt into designer-host column, row and cell
 * components, in the same vertical order that the renderer stacks them. Editing operations such as
 * deleting groups or evening out row heights and column widths change the definition first, then
 * call InitializeColumnsAndRows to rebuild the components and reset the grid control. The fields
 * tableColumns, tableRows, cells, _columnWidths and _rowHeights are shared state, replaced on each
 * rebuild, and the old components are destroyed through the designer host before new ones are
 * created.
 */
using GrapeCity.QuaveRen.Data;
using GrapeCity.QuaveRen.Design.DataSourceDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Editors.IO;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Previewer;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.DataSetProviders;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ExpressionBuilder;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.UndoEngine;
using GrapeCity.QuaveRen.Design.Win.Internal;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.FixedPage;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure.SelectionService;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI;
using ReportItemDefinition = GrapeCity.QuaveRen.PageReportModel.ReportItem;
using static GrapeCity.QuaveRen.Design.Win.Internal.DesignerHelpers;
using System.ComponentModel;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.QueryDesigner;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.NotificationService;
using GrapeCity.QuaveRen.Extensibility.Rendering.Resources;
using System.Linq;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.UndoItems;
using GrapeCity.QuaveRen.Design.Win.Internal.Selection;
using GrapeCity.QuaveRen.PageReportModel;
using TableDefinition = GrapeCity.QuaveRen.PageReportModel.Table;
using System;
using Image = GrapeCity.QuaveRen.PageReportModel.Image;
using ReportItem = GrapeCity.QuaveRen.PageReportModel.ReportItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Table
{
    public sealed partial class TableDesigner : ReportItemDesigner, IReportItemCompositeDesigner, ExcludedComponentDesigner, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
    {
        #region Management of columns and rows
        /// <summary>
        /// Finds the cell covering a column by adding up ColSpan values. For example, with spans
        /// [2,1,3] and columnIndex 3, the first cell covers 0–1, the second covers 2 and the third
        /// covers 3–5, so the third cell is returned. An index at or past the total span gives
        /// null.
        /// </summary>
        private static TableCell? GetTableCell(TableCellCollection cells, int columnIndex)
        {
            for (int firstColumn = 0, cellIndex = 0; cellIndex < cells.Count;)
            {
                if (columnIndex >= firstColumn && columnIndex < firstColumn + cells[cellIndex].ColSpan)
                    return cells[cellIndex];
                firstColumn += cells[cellIndex].ColSpan;
                cellIndex++;
            }
            return null;
        }

        /// <summary>
        /// Scans the shared cells in order and stops with -1 at the first cell whose FirstRow is
        /// not 0. Only cells in the leading run of top-row cells can match, by their FirstColumn.
        /// </summary>
        private int GetHeaderCellIndex(MatrixCell2 cell)
        {
            if (cell == null || cells == null)
                return -1;
            for (var i = 0; i < cells.Count; i++)
            {
                if (cells[i].FirstRow != 0) return -1;
                if (cells[i].FirstColumn == cell.FirstColumn) return i;
            }
            return -1;
        }

        /// <summary>
        /// Starts counting from the current group count plus one and increases it until the name is
        /// unused. For example, table "Table1" with 2 groups first tries "Table1_Group3", then
        /// "Table1_Group4", and so on.
        /// </summary>
        private string GetDefaultTableGroupName()
        {
            var groupName = string.Empty;
            var valid = false;
            while (!valid)
            {
                var count = ReportItem.TableGroups.Count + 1;
                while (true)
                {
                    groupName = $"{ReportItem.Name}_Group{count}";
                    if (ValidateGroupName(groupName))
                        break;
                    count++;
                }
                valid = ValidateGroupName(groupName);
            }
            return groupName;
        }

        /// <summary>
        /// A name is rejected if it matches the Grouping name of any table group or of the details
        /// section.
        /// </summary>
        private bool ValidateGroupName(string groupName)
        {
            foreach (GrapeCity.QuaveRen.PageReportModel.TableGroup tg in ReportItem.TableGroups)
            {
                if (tg.Grouping.Name == groupName)
                {
                    return false;
                }
            }
            if (ReportItem.Details != null)
            {
                if (ReportItem.Details.Grouping.Name == groupName)
                {
                    return false;
                }
            }
            return true;
        }

        public void Reset()
        {
            gridUI.Reset();
        }

        /// <summary>
        /// The new selected index is computed first, because it depends on the group count before
        /// removal.
        /// </summary>
        internal void DeleteGroups(int[] deleteIndexes)
        {
            SelectedGroupIndex = GetSelectedGroupIndexAfterDelete(ReportItem.TableGroups.Count, SelectedGroupIndex, deleteIndexes);
            var groups = new System.Collections.Generic.List<GrapeCity.QuaveRen.PageReportModel.TableGroup>();
            foreach (var i in deleteIndexes)
            {
                // Indexes outside the current group range are ignored.
                if (i >= 0 && i < ReportItem.TableGroups.Count)
                    groups.Add(ReportItem.TableGroups[i]);
            }
            Length height = DesignerCultureService.ZeroLength;
            // If the table has no default collection and every group was chosen, the last group is
            // kept, so the table never ends up with zero groups.
            if (!ReportItem.HasDefaultCollection() && (groups.Count == ReportItem.TableGroups.Count))
            {
                groups.RemoveAt(groups.Count - 1);
            }
            foreach (var group in groups)
            {
                // The removed header and footer heights are added up, so the grid can be shrunk by
                // the same amount afterwards.
                height += GetGroupHeight(group);

                ReportItem.TableGroups.Remove(group);
                if (group.Header != null)
                {
                    // Cells are torn down row by row, from the last row to the first.
                    for (int rowIndex = group.Header.TableRows.Count - 1; rowIndex >= 0; rowIndex--)
                        DestroyRowCells(group.Header.TableRows[rowIndex]);
                }
                if (group.Footer != null)
                {
                    for (int rowIndex = group.Footer.TableRows.Count - 1; rowIndex >= 0; rowIndex--)
                        DestroyRowCells(group.Footer.TableRows[rowIndex]);
                }
            }
            // The rebuild, grid reset and reselection of row 0 all come after every removal, so
            // they see the final set of groups.
            InitializeColumnsAndRows();
            gridUI.Reset(true);
            SelectionService.SetSelectedComponents(new object[] { ((ExcludedComponentDesigner)this).GetComponentForRow(0) }, SelectionTypes.Replace);
            gridUI.AdjustHeight(DesignerCultureService.ZeroLength - height);
        }

        /// <summary>
        /// Each valid deleted index below the selection moves the selection up by one, and the
        /// result is capped at the new last index. For example, with 4 groups, selection 2 and
        /// deletes {0,3}: index 0 drops the selection to 1, and 3 leaves it unchanged. The count
        /// becomes 2, so the result is min(1,1)=1. If every group is deleted the result is -1.
        /// </summary>
        internal static int GetSelectedGroupIndexAfterDelete(int groupsCount, int selectedGroupIndex, IEnumerable<int> deleteIndexes)
        {
            var index = selectedGroupIndex;

            var count = groupsCount;
            foreach (var i in deleteIndexes)
            {
                if (i >= 0 && i < groupsCount)
                {
                    if (i < selectedGroupIndex)
                        index--;
                    count--;
                }
            }

            index = Math.Min(index, count - 1);
            return index;
        }

        /// <summary>
        /// Sets every row to the average height in twips while keeping each row's own unit. For
        /// example, heights of 300 and 900 twips both become 600. The EndTransaction callback is
        /// handed to the using-scoped Composite, so the transaction opened here is paired with its
        /// end.
        /// </summary>
        private void DistributeRowsEvenly(System.Collections.ObjectModel.ReadOnlyCollection<GrapeCity.QuaveRen.PageReportModel.TableRow> rows)
        {
            StartTransaction();
            using (new Composite<TableDesigner>(_ => _.EndTransaction(), this))
            {
                var avg = rows.Average(x => x.Height.ToTwips());
                foreach (var row in rows)
                {
                    row.Height = Length.FromTwips(avg, row.Height.OriginalUnit);
                }
                InitializeColumnsAndRows();
                UpdateGridAdapter(true);
                gridUI.Reset(true);
            }
        }

        /// <summary>
        /// Column counterpart of DistributeRowsEvenly: widths are averaged in twips, each column
        /// keeps its unit, and the components are then rebuilt and the grid is reset.
        /// </summary>
        private void DistributeColumnsEvenly(System.Collections.ObjectModel.ReadOnlyCollection<GrapeCity.QuaveRen.PageReportModel.TableColumn> columns)
        {
            StartTransaction();
            using (new Composite<TableDesigner>(x => x.EndTransaction(), this))
            {
                var avg = columns.Average(x => x.Width.ToTwips());
                foreach (var column in columns)
                {
                    column.Width = Length.FromTwips(avg, column.Width.OriginalUnit);
                }
                InitializeColumnsAndRows();
                UpdateGridAdapter(true);
                gridUI.Reset(true);
            }
        }

        GridControl ExcludedComponentDesigner.GridUI => gridUI;
        #endregion

        /// <summary>
        /// After rebuilding, listeners are sent a components-changed notification with empty
        /// arguments, if the notification service is available.
        /// </summary>
        private void InitializeGridAdapter()
        {
            InitializeColumnsAndRows();
            if (notificationService != null)
                notificationService.OnComponentsChanged(this, notificationService.EmptyComponentChangedEventArgs);
        }

        #region Initialization of columns and rows
        /// <summary>
        /// Columns are built before rows and cells. The flags rescale the definition's widths or
        /// heights to the component's current size before the new values are recorded.
        /// </summary>
        private void InitializeColumnsAndRows(bool preserveWidth = false, bool preserveHeight = false)
        {
            InitializeColumns(preserveWidth);
            InitializeRowsAndCells(preserveHeight);
        }

        private void InitializeColumns(bool preserveWidth = false)
        {
            // The previous column components are removed from the host before the array is
            // replaced.
            DestroyColumns();

            if (preserveWidth)
            {
                // Scaling happens before the widths are collected, so _columnWidths holds the
                // rescaled values.
                ResizeColumns();
            }

            //create columns
            tableColumns = new TableColumn[ReportItem.TableColumns.Count];
            _columnWidths = new List<Length>();

            for (var i = 0; i < ReportItem.TableColumns.Count; i++)
            {
                //collect columns widths
                _columnWidths.Add(ReportItem.TableColumns[i].Width);

                tableColumns[i] = GetDesignerHost().CreateComponent(typeof(TableColumn)) as TableColumn;
                tableColumns[i].Initialize(ReportItem, ReportItem.TableColumns[i]);
            }
        }

        private void DestroyColumns()
        {
            if (tableColumns != null)
            {
                foreach (TableColumn c in tableColumns)
                    GetDesignerHost().DestroyComponent(c);
            }
        }

        /// <summary>
        /// Rows are created section by section from the top down: table header, group headers from
        /// outer to inner, details, group footers from inner to outer, then table footer. Level 0
        /// marks the table's own header and footer, and group i is level i+1. CollectRows follows
        /// the same order.
        /// </summary>
        private void InitializeRowsAndCells(bool preserveHeight = false)
        {
            _rowHeights = new List<Length>();
            cells = new TableCells(this);

            DestroyRows();

            // The array is sized by GetNumberOfRows, which counts the same sections as the
            // InitRowsAndCells calls below.
            tableRows = new TableRow[GetNumberOfRows()];

            if (preserveHeight)
            {
                ResizeRows();
            }

            InitRowsAndCells(ReportItem.Header.TableRows, TableSection.Header, null, 0);
            for (int i = 0; i < ReportItem.TableGroups.Count; i++)
            {
                InitRowsAndCells(ReportItem.TableGroups[i].Header.TableRows, TableSection.Header, ReportItem.TableGroups[i].Grouping, i + 1);
            }

            if (ReportItem.Details != null)
            {
                InitRowsAndCells(ReportItem.Details.TableRows, TableSection.Details, ReportItem.Details.Grouping);
            }
            for (int i = ReportItem.TableGroups.Count - 1; i >= 0; i--)
            {
                InitRowsAndCells(ReportItem.TableGroups[i].Footer.TableRows, TableSection.Footer, ReportItem.TableGroups[i].Grouping, i + 1);
            }
            InitRowsAndCells(ReportItem.Footer.TableRows, TableSection.Footer, null, 0);
        }

        /// <summary>
        /// Scales every row proportionally so that their heights add up to ComponentHeight. For
        /// example, rows of 720 and 1440 twips in a 4320-twip component total 2160, so they become
        /// 1440 and 2880.
        /// </summary>
        private void ResizeRows()
        {
            var items = CollectRows();
            var height = items.Sum(r => r.Height.ToTwips());
            foreach (var item in items)
            {
                item.Height = Length.FromTwips(item.Height.ToTwips() / height * ComponentHeight.ToTwips(), item.Height.OriginalUnit);
            }
        }

        /// <summary>
        /// Same proportional scaling as ResizeRows, applied to column widths against
        /// ComponentWidth.
        /// </summary>
        private void ResizeColumns()
        {
            var columns = ReportItem.TableColumns.OfType<GrapeCity.QuaveRen.PageReportModel.TableColumn>().ToArray();
            var width = columns.Sum(c => c.Width.ToTwips());
            foreach (var item in columns)
            {
                item.Width = Length.FromTwips(item.Width.ToTwips() / width * ComponentWidth.ToTwips(), item.Width.OriginalUnit);
            }
        }

        private List<GrapeCity.QuaveRen.PageReportModel.TableRow> CollectRows()
        {
            var items = new List<GrapeCity.QuaveRen.PageReportModel.TableRow>();

            items.AddRange(ReportItem.Header.TableRows);

            for(var i = 0; i < ReportItem.TableGroups.Count; i++)
            {
                items.AddRange(ReportItem.TableGroups[i].Header.TableRows);
            }

            if (ReportItem.Details != null)
                items.AddRange(ReportItem.Details.TableRows);

            for (var i = ReportItem.TableGroups.Count-1; i >=0; i--)
            {
                items.AddRange(ReportItem.TableGroups[i].Footer.TableRows);
            }

            items.AddRange(ReportItem.Footer.TableRows);

            return items;
        }

        private void DestroyRows()
        {
            if (tableRows != null)
            {
                foreach (TableRow r in tableRows)
                    GetDesignerHost().DestroyComponent(r);
            }
        }

        /// <summary>
        /// Destroys the report items placed inside cells, along with everything nested in them,
        /// passing the fixed-page designer to DestroyRecursively. Nothing is done when there is no
        /// designer host.
        /// </summary>
        private void DestroyCells()
        {
            if (cells != null)
            {
                var host = GetDesignerHost();
                if (host != null)
                {
                    var fplDesigner = GrapeCity.QuaveRen.Design.Win.Internal.DesignerHelpers.GetFplDesigner(this);
                    foreach (var cell in cells)
                    {
                        if (cell.Designer != null)
                        {
                            DestroyRecursively(host, cell.Designer.Component as ReportItem, fplDesigner);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds up the rows in the header, details, footer, and each group's header and footer.
        /// Details are skipped when that section is null.
        /// </summary>
        private int GetNumberOfRows()
        {
            var result = ReportItem.Header.TableRows.Count;
            if (ReportItem.Details != null)
                result += ReportItem.Details.TableRows.Count;
            result += ReportItem.Footer.TableRows.Count;
            foreach (GrapeCity.QuaveRen.PageReportModel.TableGroup tableGroup in ReportItem.TableGroups)
            {
                result += tableGroup.Header.TableRows.Count;
                result += tableGroup.Footer.TableRows.Count;
            }
            return result;
        }
        #endregion Initialization of columns and rows
    }
}
