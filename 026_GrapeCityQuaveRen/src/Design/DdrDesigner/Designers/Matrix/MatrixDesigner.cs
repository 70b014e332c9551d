/*
 * Provides the design-time editor for a matrix report item. The editor turns the matrix model into
 * a rectangular grid: a corner, column-grouping header rows, row-grouping header columns, detail
 * cells, and at most one extra subtotal row and one extra subtotal column. InitializeGridData
 * builds the cell list, the row and column sizes, and the MatrixRow/MatrixColumn components from
 * the model, and GridUI reads them through IGridUIAdapter. Commands in the nested action list
 * first change the model inside a transaction, then call InitializeGridData, reset the grid UI,
 * set a new selection and adjust the matrix size, in that order. Before opening the smart panel,
 * commands set SmartPanelTarget and SelectedGroupIndex, and CreateWizard reads those two values.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Diagnostics;
using System.Drawing;
using System.Drawing.Design;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using GrapeCity.QuaveRen.Design.DdrDesigner.Actions;
using GrapeCity.QuaveRen.Design.ReportsLibrary;
using GrapeCity.QuaveRen.Design.DdrDesigner.Behavior;
using GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix.SmartPanel;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Data;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.Infrastructure;
using GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUI;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.ComponentUpdate;
using GrapeCity.QuaveRen.Design.DdrDesigner.Tools.SmartPanelUITypeEditors;
using GrapeCity.Enterprise.Data.DataEngine.Expressions;
using GrapeCity.Enterprise.Data.Expressions;
using GrapeCity.QuaveRen.PageReportModel;
using static GrapeCity.QuaveRen.Design.Resources.Ddr.Resources;
using CommonResources = GrapeCity.QuaveRen.Design.Resources.CommonResources;
using DesignerActionUIService = GrapeCity.QuaveRen.Design.DdrDesigner.Services.UI.DesignerActionUIService;
using DesignerActionItemCollection = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionItemCollection;
using DesignerActionHeaderItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionHeaderItem;
using DesignerActionPropertyItem = GrapeCity.QuaveRen.Design.DdrDesigner.Actions.DesignerActionPropertyItem;

namespace GrapeCity.QuaveRen.Design.DdrDesigner.Designers.Matrix
{
    using IGlyph = GrapeCity.QuaveRen.Design.DdrDesigner.Behavior.Glyph;
    /// <summary>
    /// Designer for the matrix report item.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class MatrixDesigner : ReportItemDesigner, IReportItemCompositeDesigner, IGridUIAdapter, IComponentUpdateProvider, IFixedSizeDesigner, IWizardProvider
    {
        #region Smart Panel
        /// <summary>
        /// Selects which page CreateWizard builds. HomePage is the value that commands restore
        /// after they open a specific page.
        /// </summary>
        private enum SmartPanelPage
        {
            HomePage,
            RowGrouping,
            ColumnGrouping,
            Filters
        }
        /// <summary>
        /// Works as a one-shot parameter for CreateWizard. Action-list commands set it just before
        /// DesignerActionUIService.ShowUI, and several of them set it back to HomePage right after,
        /// so a later plain open of the panel shows the home page.
        /// </summary>
        private SmartPanelPage SmartPanelTarget { get; set; }
        /// <summary>
        /// Index into RowGroupings or ColumnGroupings, depending on SmartPanelTarget. Only the
        /// grouping pages use it. The delete commands reset it to 0 when the deleted group was the
        /// selected one, and clamp it to the remaining count.
        /// </summary>
        internal int SelectedGroupIndex { get; private set; }
        /// <summary>
        /// Builds the smart panel for the page last chosen by a command. The default branch covers
        /// HomePage and any other value, so a target that was never set opens the main panel.
        /// </summary>
        public IWizardNavigator CreateWizard()
        {
            // RowGrouping and ColumnGrouping pass SelectedGroupIndex to the builder; Filters and
            // the main page need only the designer.
            switch (SmartPanelTarget)
            {
                case SmartPanelPage.RowGrouping:
                    return MatrixSmartPanelBuilder.BuildRowGroupingSmartPanel(this, SelectedGroupIndex);

                case SmartPanelPage.ColumnGrouping:
                    return MatrixSmartPanelBuilder.BuildColumnGroupingSmartPanel(this, SelectedGroupIndex);

                case SmartPanelPage.Filters:
                    return MatrixSmartPanelBuilder.BuildFiltersSmartPanel(this);

                default:
                    return MatrixSmartPanelBuilder.BuildMainSmartPanel(this);
            }
        }
        #endregion
        #region Properties

        /// <summary>
        /// Column widths of the grid.
        /// </summary>
        private IList<GrapeCity.QuaveRen.PageReportModel.Length> _columnWidths;

        /// <summary>
        /// Row heights of the grid.
        /// </summary>
        private IList<GrapeCity.QuaveRen.PageReportModel.Length> _rowHeights;

        /// <summary>
        /// Makes Dispose run its cleanup once; later calls return at once.
        /// </summary>
        private bool isDisposed;
        /// <summary>
        /// Holds a size only while an undo is in progress; see ActualComponentSize, which falls
        /// back to the designer Size otherwise.
        /// </summary>
        private Size _actualComponentSize;
        /// <summary>
        /// Rebuilt from scratch by every InitializeGridData call. It is null until the first build,
        /// which the lazy Cells, RowHeights and ColumnWidths getters trigger.
        /// </summary>
        private MatrixCells cells;
        /// <summary>
        /// Created in Initialize and set to null in Dispose, so members that use it after disposal
        /// check for null first.
        /// </summary>
        private GridUI gridUI;
        /// <summary>
        /// One component per grid row: first the column-grouping header rows, then one per matrix
        /// row, then an optional final subtotal row.
        /// </summary>
        private MatrixRow[] _matrixRows;
        /// <summary>
        /// One component per grid column: first the row-grouping header columns, then one per
        /// matrix column, then an optional final subtotal column.
        /// </summary>
        private MatrixColumn[] _matrixColumns;
        /// <summary>
        /// Looked up from the component's site in Initialize; can be null, and
        /// InitializeGridAdapter checks for that.
        /// </summary>
        private CoreNotificationService notificationService;
        /// <summary>
        /// Non-null only between StartComponentUpdate and EndComponentUpdate. It is exposed through
        /// IComponentUpdateProvider so code running inside that scope can reach it.
        /// </summary>
        private ComponentUpdate _componentUpdate;

        #endregion // Properties

        #region Matrix Cell Storage Class

        /// <summary>
        /// Subclass of the abstract CellCollection class for use in MatrixDesigner.
        /// Provides a nested class as an interface to the CellCollection classes
        /// Add method.
        /// </summary>
        private sealed class MatrixCells : CellCollection
        {
            /// <summary>
            /// Owning designer, used only to build grid cells through its CreateGridCell.
            /// </summary>
            private readonly MatrixDesigner designer;
            public MatrixCells(MatrixDesigner designer)
            {
                this.designer = designer;
            }

            /// <summary>
            /// CreateGridCell returns null when the container does not hold exactly one report item
            /// or no item designer is found. The lookups below skip null entries, so such a slot is
            /// never matched.
            /// </summary>
            public void Add(IRdlContainer matrixCell, int startingRow, int rowSpan, int startingColumn, int columnSpan)
            {
                base.Add(designer.CreateGridCell(matrixCell, startingRow, rowSpan, startingColumn, columnSpan));
            }

            /// <summary>
            /// Matches on the starting row and column only. A cell spanning several rows or columns
            /// is found only by its top-left position, e.g. a dynamic column header spanning grid
            /// columns 1–3 of row 0 is found by (0,1) and not by (0,2).
            /// </summary>
            public Cell GetCell(int row, int column)
            {
                foreach (Cell cell in this)
                {
                    if (cell != null && cell.FirstRow == row && cell.FirstColumn == column)
                    {
                        return cell;
                    }
                }

                // A miss is traced as an error and returns null. OnSubtotalRow and
                // OnSubtotalColumn check for null before using the result.
                Trace.TraceError("MatrixCells.GetCell: failed to find cell[{0},{1}]", row, column);
                return null;
            }

            /// <summary>
            /// Finds the cell that holds a given item, using a linear scan in build order. It
            /// returns null without tracing when no cell matches.
            /// </summary>
            public Cell GetCell(ReportItem item)
            {
                foreach (Cell cell in this)
                {
                    // A subtotal cell carries a designated MatrixSubtotal component. When one is
                    // present, that component is compared instead of the cell's text box, so the
                    // text box itself will not match such a cell here.
                    var designated = cell?.DesignatedItem;
                    if (designated == null)
                    {
                        designated = cell?.Designer?.Component;
                    }

                    if (designated == item)
                    {
                        return cell;
                    }
                }

                return null;
            }
        }
        #endregion

        #region Action List

        /// <summary>
        /// Command handlers and status callbacks for the matrix. UICommand attributes bind each
        /// handler to a command set and numeric id, and name the method that reports its state.
        /// Each handler reads the selected grid cell from the designer and changes the model
        /// through designer helpers.
        /// </summary>
        internal sealed class MatrixActionList : FormatActionList
        {
            /// <summary>
            /// Command set identifiers. The UICommand attributes pair them with the numeric ids
            /// below to bind each handler.
            /// </summary>
            private const string StandardCommandSet97 = "5efc7975-14bc-11cf-9b2b-00aa00573819";
            private const string MatrixContextCommandSet = "5A7F6AA2-6474-4897-AB24-DEAA14C3926F";

            /// <summary>
            /// Numeric command ids within the standard command set, used for copy, cut, delete,
            /// paste and the property sheet.
            /// </summary>
            private const int CopyCmdId = 15;
            private const int CutCmdId = 16;
            private const int DeleteCmdId = 17;
            private const int PasteCmdId = 26;
            private const int PropSheetOrPropertiesCmdId = 397;

            /// <summary>
            /// Numeric command ids within the matrix context command set. OnPropSheetOrProperties
            /// compares the executing command against MatrixPropertiesMenuCmdId and
            /// PropSheetOrPropertiesCmdId to pick the smart panel page.
            /// </summary>
            private const int MatrixEditGroupCmdId = 291;
            private const int MatrixAddColumnGroupCmdId = 299;
            private const int MatrixAddRowGroupCmdId = 300;
            private const int MatrixInsertColumnGroupCmdId = 301;
            private const int MatrixInsertRowGroupCmdId = 302;
            private const int MatrixSubtotalCmdId = 303;
            private const int MatrixAddRowCmdId = 304;
            private const int MatrixAddColumnCmdId = 305;
            private const int MatrixUpdateGridCmdId = 61459;
            private const int MatrixDeleteDynamicColumnGroupListCmdId = 61460;
            private const int MatrixDeleteDynamicRowGroupListCmdId = 61461;
            private const int MatrixPropertiesMenuCmdId = 61463;

            /// <summary>
            /// Matrix model captured at construction. UpdateDeleteStatus compares the primary
            /// selection against it, so Delete is disabled while the matrix itself is selected.
            /// </summary>
            private readonly GrapeCity.QuaveRen.PageReportModel.Matrix matrix;
            private readonly MatrixDesigner designer;

            /// <summary>
            /// Throws ArgumentException when the designer's component is not a Matrix, because
            /// designer.ReportItem casts with 'as' and yields null in that case.
            /// </summary>
            public MatrixActionList(MatrixDesigner designer)
                : base(designer.Component)
            {
                this.designer = designer;
                matrix = designer.ReportItem;

                if (matrix == null)
                {
                    throw new ArgumentException( "designer" );
                }
            }

            /// <summary>
            /// Cache for the data object service. It is filled on first access.
            /// </summary>
            private IDataObjectService dataObjectService;

            /// <summary>
            /// The lookup runs again on every access until it yields a non-null service.
            /// </summary>
            private IDataObjectService DataObjectService
            {
                get
                {
                    return dataObjectService ?? (dataObjectService = GetService(typeof(IDataObjectService)) as IDataObjectService);
                }
            }

            /// <summary>
            /// Builds the smart-tag item list: two headers, then a property item for each shadow
            /// property that applies to a Matrix, then the command items inferred from this list.
            /// </summary>
            public override DesignerActionItemCollection GetSortedActionItems()
            {
                var actions = new DesignerActionItemCollection();

                actions.Add(new DesignerActionHeaderItem("Appearance"));
                actions.Add(new DesignerActionHeaderItem("Data"));

                foreach (PropertyDescriptor pd in designer.ShadowProperties.PropertyDescriptors)
                {
                    if (ReportComponentDesigner.IsDesignerProperty(pd, typeof(GrapeCity.QuaveRen.PageReportModel.Matrix)))
                    {
                        // Properties declared on MatrixDesigner itself, such as Filters or
                        // NewSection, must be read and written on the designer. All other
                        // properties go straight to the matrix model.
                        actions.Add(new DesignerActionPropertyItem(pd, pd.ComponentType == typeof(MatrixDesigner) ? (IComponent)designer : designer.ReportItem));
                    }
                }

                InferCommandItems(this, actions);

                return actions;
            }
            /// <summary>
            /// Delete first tries a structural delete of the selected group, static row or static
            /// column. When that does nothing (detail or corner cells, or a refused delete), it
            /// replaces the cell's item with a fresh default text box. Only that
            /// content-replacement path resets the grid and picks the new selection here; the
            /// structural deletes do both themselves.
            /// </summary>
            [UICommand(StandardCommandSet97,
                DeleteCmdId,
                "UpdateDeleteStatus")]
            private CommandStatus OnDelete(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                var rowColumnNotAffected = false;
                var selectedCellType = designer.GetSelectedCellType(out selectedCell);
                if (selectedCell == null)
                {
                    return CommandStatus.NoError;
                }

                // The position is taken before any change so that a cell at the same place, or the
                // last cell, can be selected afterwards.
                var selectedIndex = designer.cells.IndexOf(selectedCell);

                designer.StartTransaction();
                try
                {
                    if (DeleteDataCell(selectedCellType, selectedCell) == false)
                    {
                        // Runs only when no structural delete happened. A true result means the
                        // grid layout is unchanged and only the cell content was swapped.
                        if (ReinializeCell(selectedCell))
                        {
                            rowColumnNotAffected = true;
                        }
                    }
                }
                finally
                {
                    designer.EndTransaction();
                }

                if (rowColumnNotAffected)
                {
                    designer.gridUI.Reset(true);
                    IComponent newSelection;
                    if (designer.cells.Count == 0)
                    {
                        newSelection = designer.ReportItem;
                    }
                    else
                    {
                        // Clamp example: with 5 cells and a remembered index of 7, the last cell
                        // (index 4) is selected. A negative index, meaning the cell was not in the
                        // list, also falls back to the last cell.
                        if (selectedIndex < 0 || selectedIndex >= designer.cells.Count)
                        {
                            selectedIndex = designer.cells.Count - 1;
                        }
                        newSelection = designer.cells[selectedIndex].Designer.Component;
                    }

                    designer.SelectionService.SetSelectedComponents(new[] { newSelection }, SelectionTypes.Replace);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Copy puts the selected cell's item on the clipboard without changing the model, so
            /// no transaction is opened. Nothing happens when no cell is selected.
            /// </summary>
            [UICommand(StandardCommandSet97,
                CopyCmdId,
                "UpdateCopyCutStatus")]
            private CommandStatus OnCopy(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                designer.GetSelectedCellType(out selectedCell);

                if (selectedCell == null)
                {
                    return CommandStatus.NoError;
                }

                SerializeCell(selectedCell);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Cut is copy followed by the same delete logic as OnDelete. Because of the
            /// short-circuit &amp;&amp;, a failed serialization skips both the structural delete
            /// and the content reset.
            /// </summary>
            [UICommand(StandardCommandSet97,
                CutCmdId,
                "UpdateCopyCutStatus")]
            private CommandStatus OnCut(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                var selectedCellType = designer.GetSelectedCellType(out selectedCell);
                if (selectedCell == null)
                {
                    return CommandStatus.NoError;
                }

                designer.StartTransaction();
                var rowColumnNotAffected = false;
                try
                {
                    if (SerializeCell(selectedCell) && DeleteDataCell(selectedCellType, selectedCell) == false)
                    {
                        rowColumnNotAffected = ReinializeCell(selectedCell);
                    }
                }
                finally
                {
                    designer.EndTransaction();
                }
                if (rowColumnNotAffected)
                {
                    designer.gridUI.Reset(true);
                    // After ReinializeCell the cell's Designer is the new text box designer, so
                    // the new text box is selected; the matrix is selected as a fallback.
                    designer.SelectionService.SetSelectedComponents(selectedCell.Designer != null ? new object[] { selectedCell.Designer.Component } : new object[] { designer.ReportItem }, SelectionTypes.Replace);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Paste replaces the selected cell's item with the single report item held on the
            /// clipboard, inside a transaction.
            /// </summary>
            [UICommand(StandardCommandSet97,
                PasteCmdId,
                "UpdatePasteStatus")]
            private CommandStatus OnPaste(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                designer.GetSelectedCellType(out selectedCell);
                if (selectedCell == null)
                {
                    return CommandStatus.NoError;
                }

                designer.StartTransaction();
                ReportItem itemPasted = null;
                try
                {
                    itemPasted = DeserializeClipboard(selectedCell);
                }
                finally
                {
                    // The flag passed to EndTransaction is true only when an item was pasted and
                    // fit the cell. DeserializeClipboard returns null in every other case.
                    designer.EndTransaction(itemPasted != null);
                }


                if (itemPasted != null)
                {
                    designer.gridUI.Reset(true);
                    designer.SelectionService.SetSelectedComponents(new[] { itemPasted }, SelectionTypes.Replace);
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Appends a column grouping after the existing ones. A non-empty paramsIn marks a call
            /// from the smart panel. Such a call passes true as InsertColumnGroup's useTransaction
            /// argument and returns without opening the panel. A menu call instead wraps the insert
            /// in a ComponentUpdate scope with no transaction, then opens the column-grouping page
            /// on the new group.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
            MatrixAddColumnGroupCmdId, "UpdateOnEditStatus")]
            private CommandStatus OnAddColumnGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                var calledFromSmartPanel = paramsIn != null && paramsIn.Count > 0;
                if (!calledFromSmartPanel)
                {
                    designer.StartComponentUpdate();
                }
                try
                {
                    paramsOut = null;
                    // The index equals the current count, so the new grouping becomes the last
                    // one; e.g. with 2 groupings it lands at index 2.
                    var index = designer.ReportItem.ColumnGroupings.Count;
                    designer.InsertColumnGroup(index, calledFromSmartPanel);
                    if (calledFromSmartPanel)
                    {
                        return CommandStatus.NoError;
                    }
                    designer.SmartPanelTarget = SmartPanelPage.ColumnGrouping;
                    designer.SelectedGroupIndex = index;

                    DesignerActionUIService actionUIService = null;
                    if (Component != null && Component.Site != null)
                    {
                        actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                    }

                    actionUIService?.ShowUI(Component);
                    // Restored right after ShowUI so that a later plain open of the smart panel
                    // starts on the home page again.
                    designer.SmartPanelTarget = SmartPanelPage.HomePage;
                }
                finally
                {
                    // Ends the ComponentUpdate scope only when this call opened it, including when
                    // InsertColumnGroup throws.
                    if (!calledFromSmartPanel)
                    {
                        designer.EndComponentUpdate();
                    }
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Row counterpart of OnAddColumnGroup. It appends a row grouping, and the
            /// useTransaction and ComponentUpdate split follows the same paramsIn test.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixAddRowGroupCmdId, "UpdateOnEditStatus")]
            private CommandStatus OnAddRowGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                var calledFromSmartPanel = paramsIn != null && paramsIn.Count > 0;
                if (!calledFromSmartPanel)
                {
                    designer.StartComponentUpdate();
                }
                try
                {
                    paramsOut = null;
                    var index = designer.ReportItem.RowGroupings.Count;
                    designer.InsertRowGroup(index, calledFromSmartPanel);
                    if (calledFromSmartPanel)
                    {
                        return CommandStatus.NoError;
                    }

                    designer.SmartPanelTarget = SmartPanelPage.RowGrouping;
                    designer.SelectedGroupIndex = index;

                    DesignerActionUIService actionUIService = null;
                    if (Component != null && Component.Site != null)
                    {
                        actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                    }
                    actionUIService?.ShowUI(Component);
                    designer.SmartPanelTarget = SmartPanelPage.HomePage;
                }
                finally
                {
                    if (!calledFromSmartPanel)
                    {
                        designer.EndComponentUpdate();
                    }
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Inserts a new dynamic row grouping in front of the selected row header's grouping,
            /// inside InsertRowGroup's own transaction. It then opens the row-grouping page on the
            /// new group. Any other selected cell type gives an execution error.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixInsertRowGroupCmdId, "UpdateInsertRowGroupStatus")]
            internal CommandStatus OnInsertRowGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                var selectedCellType = designer.GetSelectedCellType(out selectedCell);
                if (selectedCellType != MatrixDesigner.MatrixCellType.DynamicRowGroup && selectedCellType != MatrixDesigner.MatrixCellType.StaticRowGroup)
                {
                    return CommandStatus.CreateExecutionError("Unknown error");
                }

                // Row groupings occupy the leading grid columns, so the header cell's starting
                // column is its grouping index. For a cell at column 1, the new grouping takes
                // index 1 and the old one moves to index 2.
                var insertIndex = selectedCell.FirstColumn;
                designer.InsertRowGroup(insertIndex);

                designer.SmartPanelTarget = SmartPanelPage.RowGrouping;
                designer.SelectedGroupIndex = insertIndex;

                DesignerActionUIService actionUIService = null;
                if (Component != null && Component.Site != null)
                {
                    actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                }

                actionUIService?.ShowUI(Component);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Column counterpart of OnInsertRowGroup. It accepts static or dynamic column header
            /// cells and inserts a dynamic column grouping in front of the selected one.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixInsertColumnGroupCmdId, "UpdateInsertColumnGroupStatus")]
            internal CommandStatus OnInsertColumnGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                var selectedCellType = designer.GetSelectedCellType(out selectedCell);
                if (selectedCellType != MatrixDesigner.MatrixCellType.DynamicColumnGroup && selectedCellType != MatrixDesigner.MatrixCellType.StaticColumnGroup)
                {
                    return CommandStatus.CreateExecutionError("Unknown error");
                }

                // Column groupings occupy the leading grid rows, so the header cell's starting row
                // is its grouping index.
                var insertIndex = selectedCell.FirstRow;
                designer.InsertColumnGroup(insertIndex);

                designer.SmartPanelTarget = SmartPanelPage.ColumnGrouping;
                designer.SelectedGroupIndex = insertIndex;

                DesignerActionUIService actionUIService = null;
                if (Component != null && Component.Site != null)
                {
                    actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                }

                actionUIService?.ShowUI(Component);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Toggles the subtotal of the dynamic grouping that owns the selected header cell,
            /// inside one transaction. Static headers and non-header cells give an execution error.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixSubtotalCmdId, "UpdateOnSubtotalStatus")]
            private CommandStatus OnSubtotal(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                var type = designer.GetSelectedCellType(out selectedCell);
                if ((type != MatrixCellType.DynamicRowGroup && type != MatrixCellType.DynamicColumnGroup) || selectedCell == null)
                {
                    return CommandStatus.CreateExecutionError("Unknown error");
                }

                designer.StartTransaction();
                try
                {
                    if (type == MatrixCellType.DynamicRowGroup)
                    {
                        OnSubtotalRow(selectedCell);
                    }
                    else
                    {
                        OnSubtotalColumn(selectedCell);
                    }
                }
                finally
                {
                    designer.EndTransaction();
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Opens the smart panel on the grouping page for the selected dynamic header. The
            /// group index is the starting row for column headers and the starting column for row
            /// headers. Unlike the add commands, this leaves SmartPanelTarget on the grouping page
            /// after ShowUI.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixEditGroupCmdId, "UpdateOnEditStatus")]
            private CommandStatus OnEditGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                Cell selectedCell;
                var type = designer.GetSelectedCellType(out selectedCell);
                if ((type != MatrixCellType.DynamicRowGroup && type != MatrixCellType.DynamicColumnGroup) || selectedCell == null)
                {
                    return CommandStatus.CreateExecutionError("Unknown error");
                }

                if (type == MatrixCellType.DynamicColumnGroup)
                {
                    designer.SmartPanelTarget = SmartPanelPage.ColumnGrouping;
                    designer.SelectedGroupIndex = selectedCell.FirstRow;

                    DesignerActionUIService actionUIService = null;
                    if (Component != null && Component.Site != null)
                    {
                        actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                    }

                    actionUIService?.ShowUI(Component);
                    return CommandStatus.NoError;
                }
                if (type == MatrixCellType.DynamicRowGroup)
                {
                    designer.SmartPanelTarget = SmartPanelPage.RowGrouping;
                    designer.SelectedGroupIndex = selectedCell.FirstColumn;

                    DesignerActionUIService actionUIService = null;
                    if (Component != null && Component.Site != null)
                    {
                        actionUIService = Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService;
                    }

                    actionUIService?.ShowUI(Component);
                    return CommandStatus.NoError;
                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Appends a static column with an empty label and no detail value. A detailRow of -1
            /// matches no matrix row, so every new detail cell keeps its default text box. It fails
            /// when there is no designer host.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixAddColumnCmdId, "UpdateAddColumnStatus")]
            private CommandStatus OnAddColumn(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                var host = designer.GetDesignerHost();
                if (host == null)
                {
                    return CommandStatus.CreateExecutionError("Unknown error");
                }

                designer.InsertStaticColumn(-1, ExpressionInfo.FromString(string.Empty), -1, ExpressionInfo.FromString(string.Empty), string.Empty);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Appends a static row with an empty label and no detail value. A detailColumn of -1
            /// fails InsertStaticRow's range check, so no detail cell is changed.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixAddRowCmdId, "UpdateAddRowStatus")]
            private CommandStatus OnAddRow(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                designer.InsertStaticRow(-1, ExpressionInfo.FromString(string.Empty), -1, ExpressionInfo.FromString(string.Empty), string.Empty);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Handles two commands with one method. The executing CommandID picks the page: the
            /// standard properties command opens the home page and the matrix properties menu opens
            /// the Filters page. The target is set back to HomePage after ShowUI.
            /// </summary>
            [UICommand(StandardCommandSet97,
                PropSheetOrPropertiesCmdId)]
            [UICommand(MatrixContextCommandSet,
                MatrixPropertiesMenuCmdId)]
            private CommandStatus OnPropSheetOrProperties(ICollection paramsIn, out ICollection paramsOut)
            {
                var command = PeekExecutionContext() as CommandID;
                paramsOut = null;
                if (designer == null || designer.ReportItem == null) return CommandStatus.NoError;
                if (command.ID == PropSheetOrPropertiesCmdId) designer.SmartPanelTarget = SmartPanelPage.HomePage;
                if (command.ID == MatrixPropertiesMenuCmdId) designer.SmartPanelTarget = SmartPanelPage.Filters;
                if (Component != null && Component.Site != null)
                {
                    (Component.Site.GetService(typeof(DesignerActionUIService)) as DesignerActionUIService).ShowUI(Component);
                    designer.SmartPanelTarget = SmartPanelPage.HomePage;

                }

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Requests update UI selection command
            /// </summary>
            /// <param name="paramsIn"></param>
            /// <param name="paramsOut"></param>
            /// <returns></returns>
            [UICommand(MatrixContextCommandSet, MatrixUpdateGridCmdId)]
            private CommandStatus OnUpdateGrid(ICollection paramsIn, out ICollection paramsOut)
            {
                paramsOut = null;

                // The grid data is rebuilt and an empty component-changed notification is
                // broadcast before the grid UI is reset. Reset(false) is passed here, whereas the
                // structural edits pass true.
                designer.InitializeGridAdapter();
                designer.gridUI.Reset(false);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Deletes the dynamic row grouping whose index is the first element of an int[] in
            /// paramsIn. A call with non-empty parameters counts as coming from the smart tag and
            /// opens no transaction. Otherwise a transaction spans the delete and the clamping of
            /// SelectedGroupIndex.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixDeleteDynamicRowGroupListCmdId, "UpdateOnEditStatus")]
            internal CommandStatus OnDeleteDynamicRowGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                var isExecutedBySmartTag = paramsIn != null && paramsIn.Count > 0;
                paramsOut = null;
                if (isExecutedBySmartTag == false)
                {
                    designer.StartTransaction();
                }
                // Parameters that are not an int[] cause an early return. If this call started the
                // transaction, it is ended first.
                var paramsInInt = paramsIn as int[];
                if (paramsInInt == null)
                {
                    if (isExecutedBySmartTag == false) designer.EndTransaction();
                    return CommandStatus.CreateExecutionError("Invalid parameters. Parameters must contain a group index to delete");
                }
                // Only the first element is read; extra indexes are ignored.
                var listIndex = paramsInInt[0];
                // When the selected group is the one being deleted, the selection moves to group 0
                // before the delete.
                if (listIndex == designer.SelectedGroupIndex)
                {
                    designer.SelectedGroupIndex = 0;
                }

                try
                {
                    DeleteDynamicRowGroup(listIndex);
                    // The clamp uses the number of row groupings.
                    var numberOfGroups = designer.ReportItem.RowGroupings.Count;
                    // Example: 3 groupings with SelectedGroupIndex 2; deleting index 1 leaves 2
                    // groupings, so the index becomes 1.
                    if (designer.SelectedGroupIndex >= numberOfGroups)
                    {
                        designer.SelectedGroupIndex = numberOfGroups - 1;
                    }
                }
                finally
                {
                    if (isExecutedBySmartTag == false)
                    {
                        designer.EndTransaction();
                    }
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Column counterpart of OnDeleteDynamicRowGroup, taking the column grouping index from
            /// the first element of an int[] in paramsIn.
            /// </summary>
            [UICommand(MatrixContextCommandSet,
                MatrixDeleteDynamicColumnGroupListCmdId, "UpdateOnEditStatus")]
            internal CommandStatus OnDeleteDynamicColumnGroup(ICollection paramsIn, out ICollection paramsOut)
            {
                var isExecutedBySmartTag = paramsIn != null && paramsIn.Count > 0;
                paramsOut = null;
                if (isExecutedBySmartTag == false)
                {
                    designer.StartTransaction();
                }
                var paramsInInt = paramsIn as int[];
                if (paramsInInt == null)
                {
                    if (isExecutedBySmartTag == false) designer.EndTransaction();
                    return CommandStatus.CreateExecutionError("Invalid parameters. Parameters must contain a group index to delete");
                }
                var listIndex = paramsInInt[0];
                if (listIndex == designer.SelectedGroupIndex)
                {
                    designer.SelectedGroupIndex = 0;
                }

                try
                {
                    DeleteDynamicColumnGroup(listIndex);
                    // Example: with 2 column groupings and SelectedGroupIndex 1, deleting index 0
                    // leaves one grouping, so the index is clamped to 0.
                    var numberOfGroups = designer.ReportItem.ColumnGroupings.Count;
                    if (designer.SelectedGroupIndex >= numberOfGroups)
                    {
                        designer.SelectedGroupIndex = numberOfGroups - 1;
                    }
                }
                finally
                {
                    if (isExecutedBySmartTag == false)
                    {
                        designer.EndTransaction();
                    }
                }
                return CommandStatus.NoError;
            }

            /// <summary>
            /// Status for the group-edit and group-add commands. The first two flags are false
            /// whenever the matrix sits inside a parent grid; the third is always true.
            /// </summary>
            private CommandState UpdateOnEditStatus(int cookie)
            {
                return new CommandState(!designer.IsParentGrid, !designer.IsParentGrid, true);
            }

            /// <summary>
            /// The first flag also requires a row header cell (static or dynamic) to be selected.
            /// The second depends only on the parent-grid test.
            /// </summary>
            private CommandState UpdateInsertRowGroupStatus(int cookie)
            {
                var typeOfCell = designer.GetSelectedCellType();
                return new CommandState(!designer.IsParentGrid && (typeOfCell == MatrixCellType.DynamicRowGroup
                    || typeOfCell == MatrixCellType.StaticRowGroup), !designer.IsParentGrid, false);
            }

            /// <summary>
            /// The first flag also requires a column header cell (static or dynamic) to be
            /// selected.
            /// </summary>
            private CommandState UpdateInsertColumnGroupStatus(int cookie)
            {
                var typeOfCell = designer.GetSelectedCellType();
                return new CommandState(!designer.IsParentGrid && (typeOfCell == MatrixCellType.DynamicColumnGroup
                    || typeOfCell == MatrixCellType.StaticColumnGroup), !designer.IsParentGrid, false);
            }

            /// <summary>
            /// Adding a column is offered from static column headers and from detail cells.
            /// </summary>
            private CommandState UpdateAddColumnStatus(int cookie)
            {
                var typeOfCell = designer.GetSelectedCellType();
                return new CommandState(!designer.IsParentGrid && (typeOfCell == MatrixCellType.StaticColumnGroup
                    || typeOfCell == MatrixCellType.Details), !designer.IsParentGrid, false);
            }

            /// <summary>
            /// Adding a row is offered from static row headers and from detail cells.
            /// </summary>
            private CommandState UpdateAddRowStatus(int cookie)
            {
                var typeOfCell = designer.GetSelectedCellType();
                return new CommandState(!designer.IsParentGrid && (typeOfCell == MatrixCellType.StaticRowGroup
                    || typeOfCell == MatrixCellType.Details), !designer.IsParentGrid, false);
            }

            /// <summary>
            /// Subtotal status. It is available only on dynamic header cells, and the third flag is
            /// true when that grouping already has a subtotal with at least one item, which
            /// OnSubtotal would then remove.
            /// </summary>
            private CommandState UpdateOnSubtotalStatus(int cookie)
            {
                Cell selectedCell;
                var type = designer.GetSelectedCellType(out selectedCell);
                if (type != MatrixCellType.DynamicRowGroup && type != MatrixCellType.DynamicColumnGroup)
                {
                    return new CommandState(false, false, false);
                }

                DynamicColumnsRows dynamicRowsColumns;
                if (type == MatrixCellType.DynamicRowGroup)
                {
                    dynamicRowsColumns = designer.GetDynamicRowsForCell(selectedCell);
                }
                else
                {
                    dynamicRowsColumns = designer.GetDynamicColumnsForCell(selectedCell);
                }

                if (dynamicRowsColumns == null)
                {
                    return new CommandState(false, false, false);
                }

                var isChecked = dynamicRowsColumns.Subtotal != null && dynamicRowsColumns.Subtotal.ReportItems.Count > 0;
                return new CommandState(!designer.IsParentGrid, !designer.IsParentGrid, isChecked);
            }

            /// <summary>
            /// Copy and cut are enabled only when the primary selection is an item found in a grid
            /// cell.
            /// </summary>
            private CommandState UpdateCopyCutStatus(int cookie)
            {
                Cell selectedCell;
                designer.GetSelectedCellType(out selectedCell);
                var enabled = selectedCell != null;

                return new CommandState(true, enabled, false);
            }

            /// <summary>
            /// Delete is disabled only while the matrix itself is the primary selection. Every
            /// other selection leaves it enabled, and OnDelete then returns quietly when no cell
            /// matches.
            /// </summary>
            private CommandState UpdateDeleteStatus(int cookie)
            {
                var enabled = designer.SelectionService.PrimarySelection != matrix;

                return new CommandState(true, enabled, false);
            }

            /// <summary>
            /// Paste is enabled only when a cell is selected and the clipboard holds a report-item
            /// data object carrying exactly one serialized item. DeserializeClipboard applies the
            /// same count rule.
            /// </summary>
            private CommandState UpdatePasteStatus(int cookie)
            {
                var enabled = false;
                Cell selectedCell;
                designer.GetSelectedCellType(out selectedCell);
                if (selectedCell != null && DataObjectService != null && DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem))
                {
                    if (Clipboard.GetDataObject().GetData(typeof(SerializedReportItemCollection)) is SerializedReportItemCollection items && items.Count == 1)
                    {
                        enabled = true;
                    }
                }

                return new CommandState(true, enabled, false);
            }

            /// <summary>
            /// Creates a subtotal text box whose value is the literal expression "Total".
            /// </summary>
            private GrapeCity.QuaveRen.PageReportModel.TextBox CreateGroupSubtotal()
            {
                var subtotal = designer.CreateDefaultCellItem();
                subtotal.Value = ExpressionInfo.FromString("Total");
                return subtotal;
            }

            /// <summary>
            /// Toggles the row subtotal of the grouping behind the selected cell. All row subtotals
            /// share one extra grid row, so the matrix height changes only when the first subtotal
            /// appears or the last one goes away. The size change equals the total height of all
            /// matrix rows.
            /// </summary>
            private void OnSubtotalRow(Cell selectedCell)
            {
                var dynamicRow = designer.GetDynamicRowsForCell(selectedCell);
                if (dynamicRow == null)
                {
                    return;
                }

                // Example: with two matrix rows of 0.25in each, adding the first row subtotal
                // grows the matrix by 0.5in. Adding a second one on another grouping gives an
                // offset of zero.
                Length offset = default;
                ReportItem selectMe = null;
                if (dynamicRow.Subtotal != null && dynamicRow.Subtotal.ReportItems.Count > 0)
                {
                    // When a subtotal exists, the cells of this type that start in the last grid
                    // row are subtotal cells. If the selected cell is one of them it is about to
                    // be destroyed, so the cell at grid row 1 in the same column is selected
                    // instead.
                    if (selectedCell.FirstRow == designer._matrixRows.Length - 1)
                    {
                        var cell = (((IGridUIAdapter)designer).Cells as MatrixCells).GetCell(1, selectedCell.FirstColumn);
                        if (cell != null && cell.Designer != null)
                        {
                            selectMe = cell.Designer.Component as ReportItem;
                        }
                    }

                    // The subtotal's text box tree and the cell's designated MatrixSubtotal
                    // component are both destroyed before the subtotal is removed from the model.
                    // The designated item is cleared so the rebuild does not see it.
                    Utils.DestroyRecursively(designer.GetDesignerHost(), dynamicRow.Subtotal.ReportItems[0], null, true);
                    if (selectedCell.DesignatedItem != null)
                    {
                        designer.GetDesignerHost().DestroyComponent(selectedCell.DesignatedItem);
                        selectedCell.DesignatedItem = null;
                    }

                    dynamicRow.Subtotal.ReportItems.RemoveAt(0);
                    dynamicRow.Subtotal.Dispose();
                    dynamicRow.Subtotal = null;

                    // Checked after this grouping's subtotal is detached, so it reports whether
                    // any other grouping still keeps the shared subtotal row.
                    if (!designer.GetHasSubtotalRow())
                    {
                        // Remove subtotal row only if there are no more subtotal rows left
                        offset = designer.DesignerCultureService.ZeroLength - designer.GetDataCellHeight();
                    }
                }
                else
                {
                    // Checked before the new subtotal is attached, so the height grows only when
                    // no other grouping had a subtotal yet.
                    if (!designer.GetHasSubtotalRow())
                    {
                        // Add a new subtotal row only if there are no any other subtotal rows
                        offset = designer.GetDataCellHeight();
                    }
                    if (dynamicRow.Subtotal == null)
                    {
                        dynamicRow.Subtotal = new Subtotal();
                    }
                    dynamicRow.Subtotal.ReportItems.Add(CreateGroupSubtotal());
                }

                // The grid must be rebuilt before the UI reset so GridUI sees the new cells.
                // Selection is set after the reset, and the size change comes last.
                designer.InitializeGridData();
                designer.gridUI.Reset(selectMe != null);
                if (selectMe != null)
                {
                    designer.SelectionService.SetSelectedComponents(new[] { selectMe }, SelectionTypes.Replace);
                }
                designer.gridUI.AdjustHeight(offset);
            }

            /// <summary>
            /// Column counterpart of OnSubtotalRow. All column subtotals share one extra last grid
            /// column, and the width changes by the summed matrix column widths only when the first
            /// column subtotal appears or the last one is removed.
            /// </summary>
            private void OnSubtotalColumn(Cell selectedCell)
            {
                var dynamicColumns = designer.GetDynamicColumnsForCell(selectedCell);
                if (dynamicColumns == null)
                {
                    return;
                }

                Length offset = default;
                ReportItem selectMe = null;
                if (dynamicColumns.Subtotal != null && dynamicColumns.Subtotal.ReportItems.Count > 0)
                {
                    // A selected subtotal cell sits in the last grid column and is about to be
                    // destroyed. In that case the cell at column 1 of the same row is selected
                    // afterwards.
                    if (selectedCell.FirstColumn == designer._matrixColumns.Length - 1)
                    {
                        var cell = (((IGridUIAdapter)designer).Cells as MatrixCells).GetCell(selectedCell.FirstRow, 1);
                        if (cell != null && cell.Designer != null)
                        {
                            selectMe = cell.Designer.Component as ReportItem;
                        }
                    }

                    Utils.DestroyRecursively(designer.GetDesignerHost(), dynamicColumns.Subtotal.ReportItems[0], null, true);
                    if (selectedCell.DesignatedItem != null)
                    {
                        designer.GetDesignerHost().DestroyComponent(selectedCell.DesignatedItem);
                        selectedCell.DesignatedItem = null;
                    }

                    dynamicColumns.Subtotal.ReportItems.RemoveAt(0);
                    dynamicColumns.Subtotal.Dispose();
                    dynamicColumns.Subtotal = null;

                    if (!designer.GetHasSubtotalColumn())
                    {
                        // Remove subtotal column only if there are no more subtotal columns left
                        offset = designer.DesignerCultureService.ZeroLength - designer.GetDataCellWidth();
                    }
                }
                else
                {
                    if (!designer.GetHasSubtotalColumn())
                    {
                        // Add a new subtotal column only if there are no any other subtotal columns
                        offset = designer.GetDataCellWidth();
                    }
                    if (dynamicColumns.Subtotal == null)
                    {
                        dynamicColumns.Subtotal = new Subtotal();
                    }
                    dynamicColumns.Subtotal.ReportItems.Add(CreateGroupSubtotal());
                }

                designer.InitializeGridData();
                designer.gridUI.Reset(selectMe != null);
                if (selectMe != null)
                {
                    designer.SelectionService.SetSelectedComponents(new[] { selectMe }, SelectionTypes.Replace);
                }
                designer.gridUI.AdjustWidth(offset);
            }

            /// <summary>
            /// Refuses to remove the only remaining row grouping and returns an error, so
            /// DeleteDataCell reports failure and OnDelete falls back to resetting the cell
            /// content.
            /// </summary>
            private CommandStatus DeleteDynamicRowGroup(Cell cell)
            {
                if (designer.ReportItem.RowGroupings.Count <= 1)
                {
                    Trace.TraceError("Invalid attempt to delete a single row grouping");
                    return CommandStatus.CreateExecutionError("Invalid delete operaiton");
                }

                // The row header's starting column is its grouping index.
                var selectedGroup = cell.FirstColumn;
                return DeleteDynamicRowGroup(selectedGroup);
            }

            /// <summary>
            /// Removes a row grouping with its header item and subtotal, then shrinks the matrix.
            /// The width drops by the grouping's width, and the height drops by the subtotal row
            /// height only when this grouping held the last remaining subtotal. Example: deleting a
            /// 1in-wide grouping that had the only subtotal, with a 0.25in subtotal row, calls
            /// AdjustSize(-1in, -0.25in).
            /// </summary>
            private CommandStatus DeleteDynamicRowGroup(int selectedGroup)
            {
                // determine matrix size adjustment
                var offset = designer.DesignerCultureService.ZeroLength - designer.ReportItem.RowGroupings[selectedGroup].Width;
                var height = designer.DesignerCultureService.ZeroLength;

                var hasSubtotal = designer.GetHasSubtotalRow();
                var subtotalHeight = designer.DesignerCultureService.ZeroLength;
                if (hasSubtotal)
                {
                    // Read before the rebuild from the last height entry, because
                    // InitializeGridData always places the shared subtotal row last.
                    subtotalHeight = designer._rowHeights[designer._rowHeights.Count - 1];
                }

                // destroy row grouping
                if (designer.ReportItem.RowGroupings[selectedGroup].DynamicRows.ReportItems != null &&
                    designer.ReportItem.RowGroupings[selectedGroup].DynamicRows.ReportItems.Count > 0)
                {
                    Utils.DestroyRecursively(designer.GetDesignerHost(), designer.ReportItem.RowGroupings[selectedGroup].DynamicRows.ReportItems[0], null, true);
                }
                // DestroySubtotal accepts null, so groupings without a subtotal pass through.
                DestroySubtotal(designer.ReportItem.RowGroupings[selectedGroup].DynamicRows.Subtotal);
                designer.ReportItem.RowGroupings.RemoveAt(selectedGroup);

                if (hasSubtotal && !designer.GetHasSubtotalRow())
                {
                    // Remove a subtotal row only if no more left after removing the group
                    height -= subtotalHeight;
                }

                designer.InitializeGridData();
                designer.gridUI.Reset(true);
                // Example: with 3 groupings, deleting index 2 leaves 2, so the neighbour at index
                // 1 is selected.
                if (selectedGroup >= designer.ReportItem.RowGroupings.Count)
                {
                    selectedGroup = designer.ReportItem.RowGroupings.Count - 1;
                }
                // The new selection is the first static row's item when the neighbouring grouping
                // has static rows, otherwise its dynamic header item.
                var next = designer.ReportItem.RowGroupings[selectedGroup].StaticRows != null && designer.ReportItem.RowGroupings[selectedGroup].StaticRows.Count > 0 ? designer.ReportItem.RowGroupings[selectedGroup].StaticRows[0].ReportItems[0] : designer.ReportItem.RowGroupings[selectedGroup].DynamicRows.ReportItems[0];
                designer.SelectionService.SetSelectedComponents(new[] { next }, SelectionTypes.Replace);

                // finally adjust the size of the report item
                designer.gridUI.AdjustSize(offset, height);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Refuses to remove the only remaining column grouping. Otherwise the header cell's
            /// starting row is the grouping index.
            /// </summary>
            private CommandStatus DeleteDynamicColumnGroup(Cell cell)
            {
                if (designer.ReportItem.ColumnGroupings.Count <= 1)
                {
                    Trace.TraceError("Invalid attempt to delete a single column grouping");
                    return CommandStatus.CreateExecutionError("Invalid delete operaiton");
                }

                var selectedGroup = cell.FirstRow;
                DeleteDynamicColumnGroup(selectedGroup);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Removes a column grouping with its header item and subtotal. The matrix height drops
            /// by the grouping's height, and the width drops by the subtotal column width only when
            /// this grouping held the last column subtotal.
            /// </summary>
            private void DeleteDynamicColumnGroup(int selectedGroup)
            {
                // determine matrix size adjustment
                var width = designer.DesignerCultureService.ZeroLength;
                var offset = designer.DesignerCultureService.ZeroLength - designer.ReportItem.ColumnGroupings[selectedGroup].Height;

                var hasSubtotal = designer.GetHasSubtotalColumn();
                var subtotalWidth = designer.DesignerCultureService.ZeroLength;
                if (hasSubtotal)
                {
                    // Read before the rebuild from the last width entry, because the shared
                    // subtotal column is always the last grid column.
                    subtotalWidth = designer._columnWidths[designer._columnWidths.Count - 1];
                }

                // destroy column grouping
                if (designer.ReportItem.ColumnGroupings[selectedGroup].DynamicColumns.ReportItems != null &&
                    designer.ReportItem.ColumnGroupings[selectedGroup].DynamicColumns.ReportItems.Count > 0)
                {
                    Utils.DestroyRecursively(designer.GetDesignerHost(), designer.ReportItem.ColumnGroupings[selectedGroup].DynamicColumns.ReportItems[0], null, true);
                }
                DestroySubtotal(designer.ReportItem.ColumnGroupings[selectedGroup].DynamicColumns.Subtotal);
                designer.ReportItem.ColumnGroupings.RemoveAt(selectedGroup);

                if (hasSubtotal && !designer.GetHasSubtotalColumn())
                {
                    // Remove a subtotal column only if no more left after removing the group
                    width -= subtotalWidth;
                }

                designer.InitializeGridData();
                designer.gridUI.Reset(true);
                // Same clamping as for rows: deleting the last of 3 groupings selects index 1.
                if (selectedGroup >= designer.ReportItem.ColumnGroupings.Count)
                {
                    selectedGroup = designer.ReportItem.ColumnGroupings.Count - 1;
                }

                var next = designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns != null && designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns.Count > 0 ? designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns[0].ReportItems[0] : designer.ReportItem.ColumnGroupings[selectedGroup].DynamicColumns.ReportItems[0];
                designer.SelectionService.SetSelectedComponents(new[] { next }, SelectionTypes.Replace);

                // finally adjust the size of the report item
                designer.gridUI.AdjustSize(width, offset);
            }

            /// <summary>
            /// Deletes one static row, or the whole grouping when it holds only one static row. The
            /// delete is refused when the matrix has a single row grouping that is dynamic or has
            /// exactly one static row, since removing it would leave no row grouping. The header's
            /// starting column gives the grouping index.
            /// </summary>
            private CommandStatus DeleteStaticRowGroup(Cell cell)
            {
                if (designer.ReportItem.RowGroupings.Count == 1 && (designer.ReportItem.RowGroupings[0].StaticRows == null || designer.ReportItem.RowGroupings[0].StaticRows.Count == 1))
                {
                    Trace.TraceError("Invalid attempt to delete a single row grouping");
                    return CommandStatus.CreateExecutionError("Invalid delete operaiton");
                }

                var selectedGroup = cell.FirstColumn;

                Length offset = designer.DesignerCultureService.ZeroLength, height = designer.DesignerCultureService.ZeroLength;

                if (designer.ReportItem.RowGroupings[selectedGroup].StaticRows == null || designer.ReportItem.RowGroupings[selectedGroup].StaticRows.Count == 0)
                {
                    return CommandStatus.CreateExecutionError("Failed to delete static group");
                }

                // Converts the grid row into a static row index. Example: with 2 column groupings,
                // a header at grid row 3 is static row 1.
                var staticRow = cell.FirstRow - designer.ReportItem.ColumnGroupings.Count;
                ReportItem selectMe;
                // Removing the whole grouping narrows the matrix by the grouping's width and
                // leaves the height unchanged.
                if (designer.ReportItem.RowGroupings[selectedGroup].StaticRows.Count == 1) // removing the group
                {
                    offset -= designer.ReportItem.RowGroupings[selectedGroup].Width;

                    DestroyStaticRow(selectedGroup, 0);
                    designer.ReportItem.RowGroupings.RemoveAt(selectedGroup);
                    if (selectedGroup >= designer.ReportItem.RowGroupings.Count)
                    {
                        selectedGroup = designer.ReportItem.RowGroupings.Count - 1;
                    }

                    selectMe = designer.ReportItem.RowGroupings[selectedGroup].StaticRows != null && designer.ReportItem.RowGroupings[selectedGroup].StaticRows.Count > 0 ? designer.ReportItem.RowGroupings[selectedGroup].StaticRows[0].ReportItems[0] : designer.ReportItem.RowGroupings[selectedGroup].DynamicRows.ReportItems[0];
                }
                else
                { // removing the row
                    // Only static rows that exist in the grouping may be removed.
                    if (staticRow < 0 || staticRow >= designer.ReportItem.RowGroupings[selectedGroup].StaticRows.Count)
                    {
                        return CommandStatus.CreateExecutionError("Invalid static row to delete");
                    }

                    // The grid row index is used for the height, since _rowHeights includes the
                    // header rows.
                    height -= designer._rowHeights[cell.FirstRow];
                    // The shared subtotal row is as tall as all matrix rows together. Removing a
                    // data row therefore also shrinks the subtotal row by the same amount, so the
                    // decrease is counted twice; e.g. a 0.25in row gives -0.5in.
                    if (designer.GetHasSubtotalRow())
                    {
                        height += height;
                    }

                    // The same index is then used for MatrixRows, so the n-th static row is paired
                    // with the n-th matrix row.
                    DestroyStaticRow(selectedGroup, staticRow);

                    // Cells are destroyed from last to first so each RemoveAt does not shift the
                    // positions still to be visited.
                    for (var i = designer.ReportItem.MatrixRows[staticRow].MatrixCells.Count - 1; i >= 0; --i)
                    {
                        DestroyMatrixCell(designer.ReportItem.MatrixRows[staticRow].MatrixCells, i);
                    }

                    designer.ReportItem.MatrixRows.RemoveAt(staticRow);

                    // Example: deleting static row 2 of 3 leaves 2 rows, so static row 1 is
                    // selected.
                    var index = staticRow;
                    if (staticRow >= designer.ReportItem.RowGroupings[selectedGroup].StaticRows.Count)
                    {
                        index = designer.ReportItem.RowGroupings[selectedGroup].StaticRows.Count - 1;
                    }

                    selectMe = designer.ReportItem.RowGroupings[selectedGroup].StaticRows[index].ReportItems[0];
                }

                // Rebuild, reset, selection and resize follow the same order as the other
                // structural edits. A null item clears the selection.
                designer.InitializeGridData();
                designer.gridUI.Reset(true);
                if (selectMe == null)
                {
                    designer.SelectionService.SetSelectedComponents(null);
                }
                else
                {
                    designer.SelectionService.SetSelectedComponents(new[] { selectMe }, SelectionTypes.Replace);
                }

                designer.gridUI.AdjustSize(offset, height);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Column counterpart of DeleteStaticRowGroup. It removes one static column together
            /// with its MatrixColumn and the cell at that index in every matrix row, or removes the
            /// whole grouping when it holds a single static column.
            /// </summary>
            private CommandStatus DeleteStaticColumnGroup(Cell cell)
            {
                if (designer.ReportItem.ColumnGroupings.Count == 1 && (designer.ReportItem.ColumnGroupings[0].StaticColumns == null || designer.ReportItem.ColumnGroupings[0].StaticColumns.Count == 1))
                {
                    Trace.TraceError("Invalid attempt to delete a single column grouping");
                    return CommandStatus.CreateExecutionError("Invalid delete operaiton");
                }

                var selectedGroup = cell.FirstRow;

                Length height = designer.DesignerCultureService.ZeroLength, width = designer.DesignerCultureService.ZeroLength;

                if (designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns == null || designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns.Count == 0)
                {
                    return CommandStatus.CreateExecutionError("Failed to delete static group");
                }

                // Converts the grid column into a static column index. Example: with 1 row
                // grouping, a header at grid column 2 is static column 1.
                var staticColumn = cell.FirstColumn - designer.ReportItem.RowGroupings.Count;
                ReportItem selectMe;
                if (designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns.Count == 1)
                { // removing the group
                    height -= designer.ReportItem.ColumnGroupings[selectedGroup].Height;

                    DestroyStaticColumn(selectedGroup, 0);
                    designer.ReportItem.ColumnGroupings.RemoveAt(selectedGroup);
                    if (selectedGroup >= designer.ReportItem.ColumnGroupings.Count)
                    {
                        selectedGroup = designer.ReportItem.ColumnGroupings.Count - 1;
                    }

                    selectMe = designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns != null && designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns.Count > 0 ? designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns[0].ReportItems[0] : designer.ReportItem.ColumnGroupings[selectedGroup].DynamicColumns.ReportItems[0];
                }
                else
                { // removing the column
                    if (staticColumn < 0 || staticColumn >= designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns.Count)
                    {
                        return CommandStatus.CreateExecutionError("Invalid static column to delete");
                    }

                    // The shared subtotal column is as wide as all matrix columns together, so the
                    // width removed is counted twice when it exists.
                    width -= designer._columnWidths[cell.FirstColumn];
                    if (designer.GetHasSubtotalColumn())
                    {
                        width += width;
                    }

                    DestroyStaticColumn(selectedGroup, staticColumn);
                    designer.ReportItem.MatrixColumns.RemoveAt(staticColumn);

                    // Every matrix row loses its cell at the same index, which keeps each row's
                    // cell count equal to the MatrixColumns count.
                    foreach (var matrixRow in designer.ReportItem.MatrixRows)
                    {
                        DestroyMatrixCell(matrixRow.MatrixCells, staticColumn);
                    }

                    var index = staticColumn;
                    if (staticColumn >= designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns.Count)
                    {
                        index = designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns.Count - 1;
                    }

                    selectMe = designer.ReportItem.ColumnGroupings[selectedGroup].StaticColumns[index].ReportItems[0];
                }

                designer.InitializeGridData();
                designer.gridUI.Reset(true);
                if (selectMe == null)
                {
                    designer.SelectionService.SetSelectedComponents(null);
                }
                else
                {
                    designer.SelectionService.SetSelectedComponents(new[] { selectMe }, SelectionTypes.Replace);
                }

                designer.gridUI.AdjustSize(width, height);

                return CommandStatus.NoError;
            }

            /// <summary>
            /// Destroys the first report item tree of a static row and then removes the row from
            /// its grouping. The two indexes are the grouping and the static row within it.
            /// </summary>
            private void DestroyStaticRow(int group, int row)
            {
                if (designer.ReportItem.RowGroupings[group].StaticRows[row].ReportItems != null &&
                    designer.ReportItem.RowGroupings[group].StaticRows[row].ReportItems.Count > 0)
                {
                    Utils.DestroyRecursively(designer.GetDesignerHost(), designer.ReportItem.RowGroupings[group].StaticRows[row].ReportItems[0], null, true);
                }

                designer.ReportItem.RowGroupings[group].StaticRows.RemoveAt(row);
            }

            /// <summary>
            /// Column counterpart of DestroyStaticRow.
            /// </summary>
            private void DestroyStaticColumn(int group, int column)
            {
                if (designer.ReportItem.ColumnGroupings[group].StaticColumns[column].ReportItems != null &&
                    designer.ReportItem.ColumnGroupings[group].StaticColumns[column].ReportItems.Count > 0)
                {
                    Utils.DestroyRecursively(designer.GetDesignerHost(), designer.ReportItem.ColumnGroupings[group].StaticColumns[column].ReportItems[0], null, true);
                }

                designer.ReportItem.ColumnGroupings[group].StaticColumns.RemoveAt(column);
            }

            /// <summary>
            /// Destroys the first report item tree of a matrix cell and removes that cell from its
            /// row's collection.
            /// </summary>
            private void DestroyMatrixCell(MatrixCellCollection cellCollection, int index)
            {
                if (cellCollection[index].ReportItems != null && cellCollection[index].ReportItems.Count > 0)
                {
                    Utils.DestroyRecursively(designer.GetDesignerHost(), cellCollection[index].ReportItems[0], null, true);
                }

                cellCollection.RemoveAt(index);
            }

            /// <summary>
            /// Destroys a subtotal's first report item tree. It then scans the current cells,
            /// destroying the designated component of the first cell whose DesignatedItem equals
            /// the given subtotal, and stops there.
            /// </summary>
            private void DestroySubtotal(Subtotal subtotal)
            {
                if (subtotal == null) return;
                if (subtotal.ReportItems != null && subtotal.ReportItems.Count > 0)
                {
                    Utils.DestroyRecursively(designer.GetDesignerHost(), subtotal.ReportItems[0], null, true);
                }

                foreach (var cell in designer.cells)
                {
                    if (cell.DesignatedItem == subtotal)
                    {
                        designer.GetDesignerHost().DestroyComponent(cell.DesignatedItem);
                        cell.DesignatedItem = null;
                        return;
                    }
                }
            }

            /// <summary>
            /// Runs the structural delete that fits the cell type. It returns true only when that
            /// delete reported no execution error. Detail, corner and invalid cells return false,
            /// and so does a refused delete, which tells OnDelete and OnCut to reset the cell
            /// content instead.
            /// </summary>
            private bool DeleteDataCell(MatrixCellType type, Cell cell)
            {
                switch (type)
                {
                    case MatrixCellType.DynamicRowGroup:
                        return !DeleteDynamicRowGroup(cell).HasExecutionErrors;
                    case MatrixCellType.DynamicColumnGroup:
                        return !DeleteDynamicColumnGroup(cell).HasExecutionErrors;
                    case MatrixCellType.StaticRowGroup:
                        return !DeleteStaticRowGroup(cell).HasExecutionErrors;
                    case MatrixCellType.StaticColumnGroup:
                        return !DeleteStaticColumnGroup(cell).HasExecutionErrors;
                    default:
                        return false;
                }
            }

            /// <summary>
            /// Puts the report item of the cell on the clipboard.
            /// </summary>
            private static bool SerializeCell(Cell cell)
            {
                // Fails when the cell has no designer or its component is not a report item.
                // Otherwise one serialized item is placed on the clipboard.
                if (cell == null || cell.Designer == null)
                {
                    return false;
                }

                var items = new SerializedReportItemCollection();
                var item = cell.Designer.Component as ReportItem;
                if (item == null)
                {
                    return false;
                }

                items.Add(new SerializedReportItem(item, (IComponentSerializationProvider)null));
                if (items.Count == 0)
                {
                    return false;
                }

                // Passing false as the copy argument of Clipboard.SetDataObject means the data is
                // not kept on the clipboard once the application exits.
                Clipboard.SetDataObject(items, false);
                return true;
            }

            /// <summary>
            /// Replaces the report item of the cell with the report item stored on the clipboard.
            /// </summary>
            private ReportItem DeserializeClipboard(Cell toCell)
            {
                // Replaces the cell's item with the single serialized item on the clipboard. The
                // target cell must have a designer whose component is a report item inside an
                // IRdlContainer. It returns null when any check fails, when no designer exists for
                // the pasted item, or when the item's minimal size exceeds the cell.
                ReportItem cellItem;
                IRdlContainer container;
                if (toCell == null || toCell.Designer == null ||
                    (cellItem = toCell.Designer.Component as ReportItem) == null ||
                    (container = cellItem.Parent as IRdlContainer) == null)
                {
                    Trace.TraceError("Invalid cell to deserialize data");
                    return null;
                }

                if (DataObjectService == null || !DataObjectService.CheckDataObjectCategory(Clipboard.GetDataObject(), DataObjectNavigator.Category.ReportItem))
                {
                    return null;
                }

                // The navigator must carry a SerializedReportItemCollection holding exactly one
                // item.
                var navigator = DataObjectService.GetDataObjectNavigator(Clipboard.GetDataObject());
                if (navigator == null || navigator.ObjectType != typeof(SerializedReportItemCollection))
                {
                    return null;
                }

                var items = navigator.SerializedData as SerializedReportItemCollection;
                if (items == null || items.Count != 1)
                {
                    return null;
                }

                var host = designer.GetDesignerHost();
                // The existing item is removed and destroyed before deserialization is attempted,
                // so from here on the cell holds whatever Deserialize produces.
                container.ReportItems.Remove(cellItem);
                Utils.DestroyRecursively(host, cellItem, null, true);

                var siteAssigned = false;
                // The container model object may be unsited. It borrows the matrix site for the
                // duration of Deserialize, and the finally block removes the borrowed site even
                // when deserialization throws.
                if (container.Site == null)
                {
                    container.Site = designer.ReportItem.Site;
                    siteAssigned = true;
                }

                ReportItem pastedItem;
                try
                {
                    pastedItem = items[0].Deserialize(container, (IReportItemCompositeDesigner)designer);
                }
                finally
                {
                    if (siteAssigned)
                    {
                        container.Site = null;
                    }
                }

                if (pastedItem != null)
                {
                    var itemDesigner = host.GetDesigner(pastedItem) as ReportItemDesigner;
                    if (itemDesigner != null)
                    {
                        // Pasted items are placed at the cell origin, since the cell decides their
                        // position.
                        pastedItem.Top = pastedItem.Left = designer.DesignerCultureService.ZeroLength;
                        toCell.Designer = itemDesigner;
                        designer.Controls.Add(itemDesigner);

                        // the pasted item must fit into the cell
                        var minimalSize = itemDesigner.MinimalSize;
                        Length cellWidth, cellHeight;
                        itemDesigner.GetParentCellSize(out cellWidth, out cellHeight);
                        // Example: a pasted item needing 2in width in a 1.5in cell gives null, so
                        // the caller neither resets the grid nor selects the item.
                        if (minimalSize.Width > cellWidth || minimalSize.Height > cellHeight)
                        {
                            pastedItem = null;
                        }
                    }
                }

                return pastedItem;
            }

            /// <summary>
            /// Replaces the report item of the cell with a new default item.
            /// </summary>
            private bool ReinializeCell(Cell cell)
            {
                // Replaces the cell's item with a fresh default text box and rebuilds that cell's
                // row and column components. It returns false when the cell preconditions fail, or
                // when no designer exists for the new item; in that case the old item has already
                // been destroyed.
                ReportItem cellItem;
                IRdlContainer container;
                if (cell == null || cell.Designer == null ||
                    (cellItem = cell.Designer.Component as ReportItem) == null ||
                    (container = cellItem.Parent as IRdlContainer) == null)
                {
                    return false;
                }

                var host = designer.GetDesignerHost();
                // The old item leaves the model container and the designer's control collection
                // before its component tree is destroyed.
                container.ReportItems.Remove(cellItem);
                designer.Controls.Remove(cell.Designer);
                Utils.DestroyRecursively(host, cellItem, null, true);

                var newItem = designer.CreateDefaultCellItem();
                newItem.Top = newItem.Left = designer.DesignerCultureService.ZeroLength;
                var itemDesigner = host.GetDesigner(newItem) as ReportItemDesigner;
                if (itemDesigner == null)
                {
                    return false;
                }

                cell.Designer = itemDesigner;
                container.ReportItems.Add(newItem);
                designer.Controls.Add(itemDesigner);
                // The row and column components are recreated so they are initialized again
                // against the changed model.
                designer.ReinitializeRowAndColumn(cell);
                return true;
            }
        }
        #endregion // Action List

        #region Public Methods

        /// <summary>
        /// Indicate whether the <c>MatrixDesigner</c> is visible or not
        /// <para>It depends on the designer visibility of the report layer named by the LayerName property.</para>
        /// </summary>
        public bool IsVisible
        {
            // Looks up the report layer whose name equals LayerName.
            get
            {
                // If no layer matches, the matrix is treated as visible.
                var layer = GetReportDefinition().Report.Layers.FirstOrDefault(l => l.Name == LayerName);
                return layer == null || layer.DesignerVisible;
            }
        }

        #region IFixedSizeDesigner Members

        /// <summary>
        /// Null before Initialize creates gridUI and after Dispose clears it.
        /// </summary>
        FixedSizeGlyph IFixedSizeDesigner.FixedSizeGlyph
        {
            get
            {
                if (gridUI == null)
                {
                    return null;
                }
                return gridUI.FixedSizeGlyph;
            }
        }

        DesignPoint IFixedSizeDesigner.CurrentLocation
        {
            get { return this.CurrentLocation; }
        }

        #endregion //IFixedSizeDesigner Members

        /// <summary>
        /// Adds the widths of all grid columns left of the child's cell and the heights of all grid
        /// rows above it, in twips, to the base offset. The base offset is returned unchanged when
        /// the child is not a report item, the grid is not built, the child has no cell, or the
        /// cell lies outside the size lists.
        /// </summary>
        internal override SizeF GetReportOffsetForChild(ReportComponent child)
        {
            var offset = base.GetReportOffsetForChild(child);
            var childItem = child as ReportItem;
            if (childItem == null) return offset;
            if (cells == null || _columnWidths == null || _rowHeights == null)
            {
                return offset;
            }

            // Root designer (FixedPage) uses AbsolutePosition to set the child component location so the offset using rows/columns has to be added
            // For locations inside the matrix Parent property should be used
            var cell = cells.GetCell(childItem);
            if (cell == null || _columnWidths.Count <= cell.FirstColumn || _rowHeights.Count <= cell.FirstRow)
            {
                return offset;
            }

            // Example: column widths of 1440 and 720 twips and a child in grid column 2, row 0 add
            // 2160 twips to the width offset and nothing to the height offset.
            return new SizeF(
                offset.Width + _columnWidths.Take(cell.FirstColumn).Aggregate(0f, (x, column) => x + column.ToTwips()),
                offset.Height + _rowHeights.Take(cell.FirstRow).Aggregate(0f, (y, row) => y + row.ToTwips()));
        }

        #endregion // Public Methods

        #region Properties

        /// <summary>
        /// Hides the base property with a Matrix-typed version; it is null when the component is
        /// not a Matrix.
        /// </summary>
        internal GrapeCity.QuaveRen.PageReportModel.Matrix ReportItem
        {
            get
            {
                return base.ReportItem as GrapeCity.QuaveRen.PageReportModel.Matrix;
            }
        }

        /// <summary>
        /// The GlyphControl that is the source for this <c>GlyphBehavior</c>.
        /// </summary>
        public override Glyph ControlGlyph
        {
            // Null until Initialize has created gridUI.
            get
            {
                if (gridUI == null)
                {
                    Trace.TraceError("Attempt to get ControlGlyph before gridUI has been initialized");
                    return null;
                }
                return gridUI.ControlGlyph;
            }
        }

        /// <summary>
        /// Gets the minimal possible size that this designer can be
        /// </summary>
        protected internal override DesignSize MinimalSize
        {
            // Builds the grid components on first use, because the minimum comes from them. Each
            // column's minimal width and each row's minimal height are summed, then the result is
            // capped at the parent's maximal size when there is a parent.
            get
            {
                if (_matrixColumns == null || _matrixRows == null)
                {
                    InitializeGridData();
                }

                // calculate the size necessary to preserve content
                var minimalSize = new DesignSize(
                    _matrixColumns.Aggregate(DesignerCultureService.ZeroLength, (size, c) => size += c.GetMinWidth()),
                    _matrixRows.Aggregate(DesignerCultureService.ZeroLength, (size, r) => size += r.GetMinHeight()));
                if (Parent == null)
                {
                    return minimalSize;
                }

                return Utils.RestrictAtMaxSize(minimalSize, Parent.MaximalSize);
            }
        }
        #endregion // Properties

        #region Component Default

        /// <summary>
        /// Initialize a <c>MatrixDesigner</c> newly created with default values.
        /// </summary>
        public override void InitializeComponentDefaults()
        {
            // Builds the smallest usable matrix: a corner text box, one dynamic row grouping, one
            // dynamic column grouping, one matrix column and one matrix row. It then builds the
            // grid, sets the size, and records the column and row sizes.
            base.InitializeComponentDefaults();

            ReportItem.Corner = new Corner();
            ReportItem.Corner.ReportItems.Add(CreateDefaultCellItem());

            var row = CreateRowGrouping(ExpressionInfo.FromString(string.Empty), string.Empty);
            ReportItem.RowGroupings.Add(row);
            var column = CreateColumnGrouping(ExpressionInfo.FromString(string.Empty), string.Empty);
            ReportItem.ColumnGroupings.Add(column);
            // The matrix column is added before CreateMatrixRow, which creates one cell per
            // existing matrix column; done in the other order, the row would have no cells.
            var matrixColumn = new GrapeCity.QuaveRen.PageReportModel.MatrixColumn();
            matrixColumn.Width = DesignerCultureService.MatrixCellDefaultWidth;
            ReportItem.MatrixColumns.Add(matrixColumn);
            var matrixRow = CreateMatrixRow();
            ReportItem.MatrixRows.Add(matrixRow);

            InitializeGridData();

            // Set size to the preferable.
            var defaults = GetPreferableComponentSize();
            // Captured before the model width and height are overwritten with the preferred
            // defaults. The code below restores these values, which may be undefined.
            var componentSize = ComponentSize;
            // Design width and height should be non-empty to generate default or 
            // existing size correctly
            ReportItem.Width = defaults.Width;
            ReportItem.Height = defaults.Height;

            // Change designer size if required
            Size = ConversionService.ToDisplaySize(
                componentSize.Width.IsUndefined ? defaults.Width : componentSize.Width,
                componentSize.Height.IsUndefined ? defaults.Height : componentSize.Height);

            // Puts back the captured values after the designer Size has been taken from them or
            // from the defaults.
            ReportItem.Width = componentSize.Width;
            ReportItem.Height = componentSize.Height;

            // record size properties
            UpdateGridAdapter(false, true);
        }

        /// <summary>
        /// Every matrix edit in this designer opens its transaction here, so all of them use the
        /// CompleteSerialization option.
        /// </summary>
        private void StartTransaction()
        {
            StartMatrixTransaction();
        }

        /// <summary>
        /// Internal entry point to the same transaction kind, open to other code in the assembly.
        /// </summary>
        internal void StartMatrixTransaction()
        {
            StartTransaction(ReportComponentDesigner.TransactionOption.CompleteSerialization);
        }

        ///<summary>
        ///This method is called by the Designer Host when the <see cref="ControlGlyph"/> is initialized.
        /// Should be overridden in a component designer class when there is a need to initialize
        /// the component designer object based on its glyph object and properties which are available at this time.
        /// <seealso cref="ControlGlyph"/>
        ///</summary>
        internal override void OnControlGlyphInitialized()
        {
            // Forwards glyph initialization to the grid UI, which is absent before Initialize and
            // after Dispose.
            if (gridUI != null) gridUI.OnContainerInitialized();
        }
        #endregion // Component Default

        #region MatrixDesigner Constructor

        /// <summary>
        /// Constructor.
        /// </summary>
        public MatrixDesigner()
        {
            // Registers the property proxies when the designer is built, before Initialize
            // attaches a component, so they are in place for the first property request.
            AddShadowProxies();
        }

        #endregion // MatrixDesigner Constructor

        #region MatrixDesigner Methods Overide

        /// <summary>
        /// Initializes the designer with the specified component
        /// </summary>
        /// <param name="component"></param>
        public override void Initialize(IComponent component)
        {
            // component.Site is dereferenced, so the component must already be sited. The action
            // list is added before gridUI is created, and its constructor requires the component
            // to be a Matrix.
            base.Initialize(component);
            AccessibleName = component.Site.Name;
            this.notificationService = component.Site.GetService(typeof(CoreNotificationService)) as CoreNotificationService;
            ActionLists.Add(new MatrixActionList(this));
            gridUI = new GridUI(this);
        }

        /// <summary>
        /// Cleans up any resources used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            // A second Dispose returns early, skipping the base call as well. On the first call,
            // base.Dispose runs in finally even when cleanup throws.
            if (isDisposed) return;
            try
            {
                if (disposing)
                {
                    if (gridUI != null)
                    {
                        gridUI.Dispose();
                        gridUI = null;
                    }
                    DisposeItems();
                }
                isDisposed = true;
            }
            finally
            {
                base.Dispose(disposing);
            }
        }

        /// <summary>
        /// Destroys the current row and column components through the designer host.
        /// InitializeGridData calls it and then replaces both arrays.
        /// </summary>
        private void DisposeRowsAndColumns()
        {
            var host = GetDesignerHost();
            if (_matrixRows != null)
            {
                foreach (var row in _matrixRows) host.DestroyComponent(row);
            }

            if (_matrixColumns != null)
            {
                foreach (var column in _matrixColumns) host.DestroyComponent(column);
            }
        }

        /// <summary>
        /// Returns early, with only a warning, once the matrix has lost its site. Otherwise it
        /// destroys each cell's item tree and its designated subtotal component, then the row and
        /// column components.
        /// </summary>
        private void DisposeItems()
        {
            if (ReportItem == null || ReportItem.Site == null)
            {
                Trace.TraceWarning("DisposeItems was called after matrix has been unsited");
                return;
            }

            var host = GetDesignerHost();
            if (cells != null)
            {
                foreach (var cell in cells)
                {
                    if (cell != null && cell.Designer != null)
                    {
                        Utils.DestroyRecursively(host, cell.Designer.Component as ReportItem, Utils.GetFplDesigner(this), true);
                    }

                    if (cell != null && cell.DesignatedItem != null)
                    {
                        host.DestroyComponent(cell.DesignatedItem);
                        cell.DesignatedItem = null;
                    }
                }
            }
            DisposeRowsAndColumns();
        }
        /// <summary>
        /// The matrix copies no properties from another item.
        /// </summary>
        public override void CopyReportItemProperties(ReportItem fromItem)
        {
        }

        #region IReportItemCompositeDesigner

        /// <summary>
        /// Adds the specified reportItem to this designer
        /// </summary>
        /// <param name="reportItem">A reportItem to add</param>
        /// <param name="location">The designer's position in smart list</param>
        /// <returns>True if successfully added after RDL schema check</returns>
        bool IReportItemCompositeDesigner.Add(ReportItem reportItem, DesignPoint location)
        {
            // The item goes to the selected cell or, when nothing usable is selected, to the first
            // cell built. The location is ignored.
            var cell = GetCellForItemAdding();
            return gridUI.AssignReportItemToCell(reportItem, cell);
        }

        /// <summary>
        /// Adds a new definition with the specified type to this matrix.
        /// </summary>
        /// <param name="type">The type of the report item to create and add.</param>
        /// <returns></returns>
        public ReportItem Add(Type type)
        {
            // The grid UI creates the item for the target cell first. It returns null when
            // creation fails, and then nothing is assigned.
            var cell = GetCellForItemAdding();
            var item = gridUI.CreateCellItem(type, cell);
            if (item == null) return null;
            gridUI.AssignReportItemToCell(item, cell);
            return item;
        }

        /// <summary>
        /// Creates and initializes a new report item definition
        /// with specified values for specified type.
        /// </summary>
        /// <param name="type">The type of the report item to create and add.</param>
        /// <param name="location">The report item's starting location.</param>
        /// <param name="size">The report item's starting size.</param>
        public ReportItem Add(Type type, DesignPoint location, DesignSize size)
        {
            // Location and size are ignored, because a cell decides both.
            return Add(type);
        }

        /// <summary>
        /// Deletes the specified reportItem from this designer
        /// </summary>
        /// <param name="item">A reportItem to delete</param>
        /// <returns>Always false; deleting is not supported</returns>
        public bool Delete(ReportItem item)
        {
            // Always refuses, so removal of items goes through the action-list commands instead.
            return false;
        }

        /// <summary>
        /// Determines whether the composite designer contains a designer for the matching report item.
        /// </summary>
        /// <param name="itemDesigner">A designer for the report item to be looked for in the composite designer</param>
        /// <returns>True if found</returns>
        public bool Contains(ReportItemDesigner itemDesigner)
        {
            // Containment is decided by membership in the designer's control collection, which
            // AssignReportItemToCell, ReinializeCell and DeserializeClipboard keep up to date.
            return Controls.Contains(itemDesigner);
        }

        /// <summary>
        /// Determines whether the composite designer can accept the data through drag and drop
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public CompositionCapabilities CanAccept(object data)
        {
            // Null data and data carrying a content placeholder are refused before any type check.
            if (data == null || Utils.DataContainsContentPlaceHolder(GetDesignerHost(), data))
            {
                return new CompositionCapabilities(false);
            }

            if (data is ReportItem)
            {
                return new CompositionCapabilities(CanAccept(data.GetType()));
            }

            if (data is Type)
            {
                return new CompositionCapabilities(CanAccept(data as Type));
            }

            if (data is PageReportItem)
            {
                return new CompositionCapabilities(CanAccept(data as PageReportItem));
            }

            // Navigators are judged by category. Library items follow the page report rules,
            // report data (fields) are always accepted, report items follow the type rule, and a
            // dragged glyph collection follows the type of its single component.
            var navigator = data as DataObjectNavigator;
            if (navigator != null)
            {
                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportsLibraryReportItem)
                {
                    var item = (PageReportItem)navigator.SerializedData;
                    return new CompositionCapabilities(CanAccept(item));
                }

                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportData)
                {
                    return new CompositionCapabilities(true);
                }
                if (navigator.ObjectCategory == DataObjectNavigator.Category.ReportItem)
                {
                    return new CompositionCapabilities(CanAccept(navigator.ObjectType));
                }

                // FIELD/PARAMETER drag
                if (navigator.GetObject() is GlyphCollection glyphs)
                {
                    // A drag of more than one glyph, or of a glyph without a component, is
                    // refused.
                    if (glyphs.Count > 1 || glyphs[0] == null || glyphs[0].Component == null) return new CompositionCapabilities(false);
                    return new CompositionCapabilities(CanAccept(glyphs[0].Component.GetType()));
                }
            }

            return new CompositionCapabilities(false);
        }


        /// <summary>
        /// Determines whether the composite designer can accept the data at a specific point through drag and drop
        /// </summary>
        /// <param name="point"></param>
        /// <param name="data"></param>
        /// <returns></returns>
        public CompositionCapabilities CanAccept(Point point, object data)
        {
            // The position is checked only after the data passes the type-based test; the grid UI
            // then decides whether the point accepts it.
            if ((bool)CanAccept(data))
            {
                return new CompositionCapabilities(gridUI.CanAccept(point, data));
            }

            return new CompositionCapabilities(false);
        }

        /// <summary>
        /// Validates the bounds of the child items; the matrix does nothing here.
        /// </summary>
        public void ValidateBounds()
        {
            // no op
        }

        /// <summary>
        /// This call is made by the composite designer to inform the matrix that it is trying to modify its bounds without matching managed
        /// changes.
        /// </summary>
        /// <param name="location">The current design coordinates</param>
        /// <param name="size">The current design size</param>
        public void SetBounds(DesignPoint location, DesignSize size)
        {
            // no op
        }

        /// <summary>
        /// Notifies the matrix that the bounds of a child item have changed.
        /// </summary>
        /// <param name="childItem">The report item requesting a bounds update.</param>
        /// <param name="location">The actual bounds of the composite item.</param>
        /// <param name="size">The actual bounds of the composite item.</param>
        public void NotifyChildBoundsUpdate(ReportItem childItem, DesignPoint location, DesignSize size)
        {
            // Forwards to SetBounds, which does nothing, so child bounds changes leave the matrix
            // unchanged.
            SetBounds(location, size);
        }

        /// <summary>
        /// Transferring report items from one designer to the same or another designer.
        /// </summary>
        /// <param name="reportItems">The collection of report items to transfer.</param>
        /// <param name="offset">An offset into the call.</param>
        /// <param name="move">False if items should be copied; true if they should be moved.</param>
        public bool TransferItems(ReportItemCollection reportItems, Point offset, bool move)
        {
            // Moving or copying items into the matrix is not handled here; it always reports
            // false.
            return false;
        }

        /// <summary>
        /// Always reports an empty position and offset.
        /// </summary>
        public Point GetDesignerPosition(ReportItem item, out Point containerOffset)
        {
            containerOffset = Point.Empty;
            return Point.Empty;
        }

        /// <summary>
        /// Gets the location of a component relative to a report item.
        /// </summary>
        /// <param name="item">A report item inside a matrix.</param>
        /// <param name="containerOffset">An offset into the matrix.</param>
        /// <returns></returns>
        public Point GetComponentPosition(ReportItem item, out Point containerOffset)
        {
            // Always reports an empty position and offset.
            containerOffset = Point.Empty;
            return Point.Empty;
        }

        /// <summary>
        /// Does nothing for the matrix.
        /// </summary>
        public void RePositionInContainer(ReportItem item, bool updateLocation, bool updateSize)
        {
            // no op
        }

        /// <summary>
        /// Swaps the item in the cell that holds oldInstance for newInstance and resets the grid
        /// without the flag the structural edits pass. A null old item is traced and ignored, and
        /// an item found in no cell is ignored silently.
        /// </summary>
        public void ReplaceItem(ReportItem oldInstance, ReportItem newInstance)
        {
            if (oldInstance == null)
            {
                Trace.TraceError("ReplaceItem: Invalid report item to replace, ignoring");
                return;
            }

            // The assignment below runs inside its own transaction in AssignReportItemToCell.
            var cell = gridUI.GetIemCell(oldInstance);
            if (cell == null) return;

            ((IGridUIAdapter)this).AssignReportItemToCell(newInstance, cell);

            gridUI.Reset(false);
        }

        #endregion // IReportItemCompositeDesigner

        #region Styles

        /// <summary>
        /// Returns the collection of style properties supported by the designer.
        /// </summary>
        public override Styles[] StyleProperties
        {
            // Returns the shared static list, so every matrix designer offers the same style
            // properties.
            get { return StylesArray; }
        }

        #endregion // Styles

        #region TypeDescriptor Members

        /// <summary>
        /// Override to customize smart tags properties
        /// </summary>
        protected override bool IsApplicable(string propertyName)
        {
            // Do not show matrix RepeatWith property in the common designer;
            // it will be shown only in the wizard
            if (propertyName == "RepeatWith")
            {
                return false;
            }

            // Inside a parent grid these layout properties are hidden, because Update sets the
            // matrix width and height from the parent cell.
            if (IsParentGrid)
            {
                if (propertyName == "ComponentSize" || propertyName == "ComponentLocation" || propertyName == "FixedSize")
                {
                    return false;
                }
            }

            return base.IsApplicable(propertyName);
        }

        /// <summary>
        /// Passes straight through to the model's NewSection value.
        /// </summary>
        [LocalizedCategory("Layout")]
        [ShadowProperty(ResourceKey.PropertyNewSection, ResourceKey.PropertyNewSectionDescription)]
        internal bool NewSection
        {
            get
            {
                return ReportItem.NewSection;
            }
            set
            {
                ReportItem.NewSection = value;
            }
        }

        /// <summary>
        /// Gets or sets the size of the matrix, keeping the fixed size in sync.
        /// </summary>
        [LocalizedCategory("Layout")]
        [ShadowProperty(ResourceKey.PropertySize, ResourceKey.PropertySizeDescription, true)]
        [DisplayName("Size")]
        [RefreshProperties(System.ComponentModel.RefreshProperties.All)]
        protected override DesignSize ComponentSize
        {
            // The setter first clamps the size to the minimum and maximum. It then recomputes the
            // fixed size from the current fixed width and height and the new size, and finally
            // stores the size through the base property.
            get
            {
                return base.ComponentSize;
            }
            set
            {
                value = RestrictToMinMaxSize(value);
                var newFixedSize = UpdateFixedSize(new DesignSize(ReportItem.FixedWidth, ReportItem.FixedHeight), value);
                // Outside an undo the new fixed size goes through SetShadowProperty. While an undo
                // is replaying, it is assigned directly.
                if (!UndoService.UndoInProgress)
                {
                    SetShadowProperty("FixedSize", newFixedSize);
                }
                else
                {
                    FixedSize = newFixedSize;
                }
                base.ComponentSize = value;
            }
        }

        /// <summary>
        /// The getter reads the model's fixed width and height; the setter restricts the value
        /// before writing both back.
        /// </summary>
        [FplOnly]
        [ShadowProperty(ResourceKey.PropertyFixedSize, ResourceKey.PropertyFixedSizeDescription)]
        [LocalizedCategory("Layout")]
        private DesignSize FixedSize
        {
            get
            {
                return GetComponentFixedSize(ReportItem.FixedWidth, ReportItem.FixedHeight);
            }
            set
            {
                value = RestrictFixedSize(value);
                ReportItem.FixedWidth = value.Width;
                ReportItem.FixedHeight = value.Height;
            }
        }

        #endregion

        #region Filters

        /// <summary>
        /// Filled from a new Matrix's filter list in AddShadowProxies. It is shown in the property
        /// grid through the filters editor registered there.
        /// </summary>
        public List<Filter> Filters { get; private set; }

        #endregion // Filters

        #region Overflow Name

        /// <summary>
        /// Passes straight through to the model's OverflowName.
        /// </summary>
        [Category("Data")]
        [ShadowProperty(ResourceKey.PropertyOverflowName, ResourceKey.PropertyOverflowNameDescription)]
        [FplOnly]
        private string OverflowName
        {
            get
            {
                return ReportItem.OverflowName;
            }
            set
            {
                ReportItem.OverflowName = value;
            }
        }

        #endregion // Overflow Name

        #region Property Proxies

        /// <summary>
        /// Uses a throwaway Matrix as the source for property descriptors. Each model property is
        /// registered with its category, description and display name. Filters is the one entry
        /// bound to the designer itself, with the generic filters editor.
        /// </summary>
        private void AddShadowProxies()
        {
            var matrix = new GrapeCity.QuaveRen.PageReportModel.Matrix();
            Filters = matrix.Filters.ToList();

            AddProperty(matrix, x => x.LayoutDirection,
                new Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyLayoutDirectionDescription), new DisplayNameAttribute(CommonResources.PropertyLayoutDirection) });
            AddProperty(matrix, x => x.GroupsBeforeRowHeaders,
                new Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyGroupsBeforeRowHeadersDescription), new DisplayNameAttribute(CommonResources.PropertyGroupsBeforeRowHeaders) });
            AddProperty(matrix, x => x.CellDataElementName,
                new Attribute[] { Categories.Data, new DescriptionAttribute(CommonResources.PropertyCellDataElementNameDescription), new DisplayNameAttribute(CommonResources.PropertyCellDataElementName) });
            AddProperty(matrix, x => x.CellDataElementOutput,
                new Attribute[] { Categories.Data, new DescriptionAttribute(CommonResources.PropertyCellDataElementOutputDescription), new DisplayNameAttribute(CommonResources.PropertyCellDataElementOutput) });
            AddProperty(matrix, x => x.DataSetName,
                new Attribute[] { Categories.Data, new DescriptionAttribute(CommonResources.PropertyDataSetNameDescription), new DisplayNameAttribute(CommonResources.PropertyDataSetName) });
            // Filters is read from this designer rather than the template matrix.
            AddProperty<MatrixDesigner, List<Filter>>(this, x => x.Filters,
                new Attribute[]
                {
                    Categories.Data,
                    new EditorAttribute(typeof (FiltersUiTypeEditor<ReportItem>), typeof (UITypeEditor)), // use generic type editor
                    new DescriptionAttribute(CommonResources.PropertyFiltersDescription), new DisplayNameAttribute(CommonResources.PropertyFilters)
                });            
            AddProperty<GrapeCity.QuaveRen.PageReportModel.Matrix, GrapeCity.Enterprise.Data.Expressions.ExpressionInfo>(matrix, x => x.NoRows,
                new Attribute[] { Categories.Data, new DescriptionAttribute(CommonResources.PropertyNoRowsDescription), new DisplayNameAttribute(CommonResources.PropertyNoRows) });
            AddProperty(matrix, x => x.KeepTogether,
                new Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyKeepTogetherDescription), new DisplayNameAttribute(CommonResources.PropertyKeepTogether) });
            AddProperty(matrix, x => x.PageBreakAtStart,
                new Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyPageBreakAtGroupStartDescription), new DisplayNameAttribute(CommonResources.PropertyPageBreakAtGroupStart) });
            AddProperty(matrix, x => x.PageBreakAtEnd,
                new Attribute[] { Categories.Layout, new DescriptionAttribute(CommonResources.PropertyPageBreakAtGroupEndDescription), new DisplayNameAttribute(CommonResources.PropertyPageBreakAtGroupEnd) });
        }

        #endregion // Property Proxies

        #region Styles

        /// <summary>
        /// Shared style list returned by StyleProperties for every matrix designer.
        /// </summary>
        private static readonly Styles[] StylesArray = new Styles[]
        {
            Styles.BackgroundColor,
            Styles.BackgroundImage,
            Styles.BorderColor,
            Styles.BorderStyle,
            Styles.BorderWidth,
            Styles.Font,
            Styles.Padding,
            Styles.Format,
            Styles.TextDecoration,
            Styles.TextAlign,
            Styles.VerticalAlign,
            Styles.Color,
            Styles.Direction,
            Styles.WritingMode,
            Styles.Language,
            Styles.UnicodeBiDi,
            Styles.Calendar,
            Styles.NumeralLanguage,
            Styles.NumeralVariant,
            Styles.StyleName,
        };

        #endregion // Styles

        /// <summary>
        /// Registers the default matrix width and height as the preferable size for this designer
        /// type. Nothing is registered when the culture service is missing.
        /// </summary>
        static MatrixDesigner()
        {
            var serv = GlobalServices.Instance.GetService(typeof(DesignerCultureService)) as DesignerCultureService;
            serv?.AddPreferableComponentSize(typeof(MatrixDesigner), new DesignSize(serv.MatrixDefaultWidth, serv.MatrixDefaultHeight));
        }

        /// <summary>
        /// Called when this designer's component has changed.
        /// </summary>
        protected override void OnComponentChanged(object sender, ComponentChangedEventArgs e)
        {
            // Re-syncs the grid sizes when the matrix itself changed in a member that
            // Utils.GetSynchSize flags. Changes to other components skip that step, but the
            // fixed-size area is always invalidated before the base handler runs.
            if (e != null && e.Component == Component && Utils.GetSynchSize(e.Member))
            {
                UpdateGridAdapter(false, false);
            }
            InvalidateFixedSizeArea(e, Component);
            base.OnComponentChanged(sender, e);
        }
        #endregion // MatrixDesigner Methods Overide

        #region IGridUIAdapter Members

        /// <summary>
        /// Exposes the grid UI created in Initialize; it is null after Dispose.
        /// </summary>
        GridUI IGridUIAdapter.GridUI
        {
            get { return gridUI; }
        }

        /// <summary>
        /// Rebuilds the grid from the model, then broadcasts an empty component-changed
        /// notification when the notification service is available.
        /// </summary>
        private void InitializeGridAdapter()
        {
            InitializeGridData();
            if (notificationService != null)
                notificationService.OnComponentsChanged(this, notificationService.EmptyComponentChangedEventArgs);
        }

        /// <summary>
        /// Reinializes row and column
        /// </summary>
        /// <param name="forCell">Cell with new item or null</param>
        private void ReinitializeRowAndColumn(Cell forCell)
        {
            // Destroys and recreates the MatrixColumn and MatrixRow components at the cell's
            // starting column and row. Each new component keeps the old site name and is
            // initialized from the same model column or row, or from the grouping when there is
            // none. Positions outside the arrays are skipped.
            var host = GetDesignerHost();
            if (forCell == null || host == null)
            {
                return;
            }

            // make sure to replace all row and column elements
            if (forCell.FirstColumn >= 0 && forCell.FirstColumn < _matrixColumns.Length)
            {
                var column = _matrixColumns[forCell.FirstColumn].Column;
                var grouping = _matrixColumns[forCell.FirstColumn].Grouping;
                var name =  _matrixColumns[forCell.FirstColumn].Site.Name;
                host.DestroyComponent(_matrixColumns[forCell.FirstColumn]);
                // The component is created again under the old name, so anything that looks it up
                // by that name still finds a component after the swap.
                _matrixColumns[forCell.FirstColumn] = host.CreateComponent(typeof(MatrixColumn), name) as MatrixColumn;
                if (column != null)
                {
                    _matrixColumns[forCell.FirstColumn].Initialize(ReportItem, column, forCell.FirstColumn);
                }
                else
                {
                    _matrixColumns[forCell.FirstColumn].Initialize(ReportItem, grouping, forCell.FirstColumn);
                }
            }

            if (forCell.FirstRow >= 0 && forCell.FirstRow < _matrixRows.Length)
            {
                var row = _matrixRows[forCell.FirstRow].Row;
                var grouping = _matrixRows[forCell.FirstRow].Grouping;
                var name = _matrixRows[forCell.FirstRow].Site.Name;
                host.DestroyComponent(_matrixRows[forCell.FirstRow]);
                _matrixRows[forCell.FirstRow] = host.CreateComponent(typeof(MatrixRow), name) as MatrixRow;
                if (row != null)
                {
                    _matrixRows[forCell.FirstRow].Initialize(ReportItem, row, forCell.FirstRow);
                }
                else
                {
                    _matrixRows[forCell.FirstRow].Initialize(ReportItem, grouping, forCell.FirstRow);
                }
            }
        }

        /// <summary>
        /// Destroys every designated subtotal component and clears the cells' references, so a
        /// rebuild does not leave orphaned components in the host.
        /// </summary>
        private void DisposeCellSubtotals()
        {
            var host = GetDesignerHost();
            if (cells == null || host == null)
            {
                return;
            }

            foreach (var cell in cells)
            {
                if (cell.DesignatedItem != null)
                {
                    host.DestroyComponent(cell.DesignatedItem);
                    cell.DesignatedItem = null;
                }
            }
        }

        /// <summary>
        /// Initializes data for grid adapter
        /// </summary>
        private void InitializeGridData()
        {
            // Rebuilds every piece of grid state from the model: cells, row heights, column
            // widths, and the row and column components. The structural edits call it after each
            // model change and before resetting the grid UI.
            IDesignerHost host = GetDesignerHost();
            DisposeCellSubtotals();
            cells = new MatrixCells(this);
            _columnWidths = new List<GrapeCity.QuaveRen.PageReportModel.Length>();
            _rowHeights = new List<GrapeCity.QuaveRen.PageReportModel.Length>();

            // Counted before the old components are destroyed; see GetNumberOfRows and
            // GetNumberOfColumns. Example: 2 column groupings, 3 matrix rows and a row subtotal
            // give 6 rows; 1 row grouping, 2 matrix columns and no column subtotal give 3 columns.
            var numRows = GetNumberOfRows();
            var numCols = GetNumberOfColumns();
            DisposeRowsAndColumns();
            // A change notification is raised for the first old row component after the destroy
            // call and before the arrays are replaced.
            if (_matrixRows != null && _matrixRows.Length > 0)
            {
                ((IComponentChangeService)host).OnComponentChanged(_matrixRows[0], null, null, null);
            }
            _matrixRows = new MatrixRow[numRows];
            _matrixColumns = new MatrixColumn[numCols];
            // desRow and desCol count the header rows and columns. They become the corner cell's
            // row span and column span.
            int desCol = 0, desRow = 0, desRowHeight = 0;
            Length desiredWidth = DesignerCultureService.ZeroLength;
            Length desiredHeight = DesignerCultureService.ZeroLength;
            // Each column grouping yields a header row with the grouping's height; these rows come
            // first in the grid.
            foreach (var rowGrouping in ReportItem.ColumnGroupings)
            {
                _matrixRows[desRowHeight] = host.CreateComponent(typeof(MatrixRow)) as MatrixRow;
                _matrixRows[desRowHeight].Initialize(ReportItem, rowGrouping, desRowHeight);
                desRowHeight++;
                _rowHeights.Add(rowGrouping.Height);
                desRow++;
            }

            // Data rows follow the header rows. desiredHeight sums their heights and later becomes
            // the height of the shared subtotal row.
            foreach (var row in ReportItem.MatrixRows)
            {
                _matrixRows[desRowHeight] = host.CreateComponent(typeof(MatrixRow)) as MatrixRow;
                _matrixRows[desRowHeight].Initialize(ReportItem, row, desRowHeight);
                desRowHeight++;
                _rowHeights.Add(row.Height);
                desiredHeight += row.Height;
            }

            // desRowWidth is the next free index in _matrixColumns. It runs past the header and
            // data columns so the subtotal column can take the slot after them.
            int desRowWidth = 0;

            // Each row grouping yields a header column with the grouping's width; these columns
            // come first in the grid.
            foreach (var rowGrouping in ReportItem.RowGroupings)
            {
                _matrixColumns[desRowWidth] = host.CreateComponent(typeof(MatrixColumn)) as MatrixColumn;
                _matrixColumns[desRowWidth].Initialize(ReportItem, rowGrouping, desRowWidth);
                desRowWidth++;
                _columnWidths.Add(rowGrouping.Width);
                desCol++;
            }
            // desiredWidth sums the data column widths and later becomes the width of the shared
            // subtotal column.
            foreach (var column in ReportItem.MatrixColumns)
            {
                _matrixColumns[desRowWidth] = host.CreateComponent(typeof(MatrixColumn)) as MatrixColumn;
                _matrixColumns[desRowWidth].Initialize(ReportItem, column, desRowWidth);
                desRowWidth++;
                _columnWidths.Add(column.Width);
                desiredWidth += column.Width;
            }

            // corner
            cells.Add(ReportItem.Corner, 0, desRow, 0, desCol);

            // In this loop startingColumn serves as the grid row of each column grouping. When no
            // grouping is skipped by the continue below, it ends at the first detail row, which
            // the MatrixRows loop further down carries on from.
            int startingColumn = 0;
            foreach (var colGrouping in ReportItem.ColumnGroupings)
            {
                // A static column grouping gives one single-cell header per static column, placed
                // after the row-grouping columns.
                if (colGrouping.StaticColumns != null && colGrouping.StaticColumns.Count > 0)
                {
                    var currentRow = startingColumn;
                    int colIndex = 0;
                    foreach (var staticColumn in colGrouping.StaticColumns)
                    {
                        cells.Add(staticColumn, currentRow, 1, colIndex + ReportItem.RowGroupings.Count, 1);
                        colIndex++;
                    }
                }
                else
                {
                    if (colGrouping.DynamicColumns == null)
                    {
                        continue;
                    }

                    // A dynamic column grouping gives one header cell spanning all data columns,
                    // e.g. 3 matrix columns after 1 row grouping make a header from grid column 1
                    // spanning 3.
                    cells.Add(colGrouping.DynamicColumns, startingColumn, 1, ReportItem.RowGroupings.Count, ReportItem.MatrixColumns.Count);
                    // the subtotal column should be stored at the end of _matrixColumns collection
                    if (colGrouping.DynamicColumns.Subtotal != null && colGrouping.DynamicColumns.Subtotal.ReportItems.Count > 0)
                    {
                        // Only the first column subtotal allocates the extra grid column, because
                        // desRowWidth then reaches numCols. Later subtotal cells reuse the last
                        // column (desRowWidth - 1).
                        if (desRowWidth < numCols)
                        {
                            _matrixColumns[desRowWidth] = host.CreateComponent(typeof(MatrixColumn)) as MatrixColumn;
                            _matrixColumns[desRowWidth].Initialize(ReportItem, desRowWidth);
                            desRowWidth++;
                            _columnWidths.Add(desiredWidth);
                        }
                        // Each subtotal cell carries a MatrixSubtotal component as its designated
                        // item and is marked with the Subtotal designation. AssignReportItemToCell
                        // uses that designation to accept only text boxes in such cells.
                        var cell = CreateGridCell(colGrouping.DynamicColumns.Subtotal, startingColumn, 1, desRowWidth - 1, 1);
                        var item = host.CreateComponent(typeof(MatrixSubtotal)) as MatrixSubtotal;
                        item.Initialize(ReportItem, colGrouping.DynamicColumns.Subtotal);
                        cell.DesignatedItem = item;
                        cell.CellDesignation = Cell.Designation.Subtotal;
                        cells.Add(cell);
                    }
                }
                startingColumn++;
            }

            // In this loop startingRow serves as the grid column of each row grouping, and it ends
            // at the first data column.
            int startingRow = 0;
            foreach (var rowGrouping in ReportItem.RowGroupings)
            {
                if (rowGrouping.StaticRows != null && rowGrouping.StaticRows.Count > 0)
                {
                    var currentRow = startingRow;
                    int rowIndex = 0;
                    foreach (var staticRow in rowGrouping.StaticRows)
                    {
                        // Static rows become single-cell headers, stacked below the
                        // column-grouping rows.
                        cells.Add(staticRow, rowIndex + ReportItem.ColumnGroupings.Count, 1, currentRow, 1);
                        rowIndex++;
                    }
                }
                else
                {
                    if (rowGrouping.DynamicRows == null)
                    {
                        continue;
                    }

                    // A dynamic row grouping gives one header cell spanning all data rows.
                    cells.Add(rowGrouping.DynamicRows, ReportItem.ColumnGroupings.Count, ReportItem.MatrixRows.Count, startingRow, 1);
                }

                startingRow++;
            }

            // Data cells fill the rows after the header rows and the columns after the header
            // columns.
            foreach (var matrixRow in ReportItem.MatrixRows)
            {
                var currentCol = startingRow;
                foreach (var matrixCell in matrixRow.MatrixCells)
                {
                    cells.Add(matrixCell, startingColumn, 1, currentCol, 1);
                    currentCol++;
                }
                startingColumn++;
            }

            // Row subtotal cells all go into the single extra last row, one per grouping that has
            // a subtotal. Only the first of them allocates that row, just as for the subtotal
            // column.
            if (GetHasSubtotalRow())
            {
                startingRow = 0;
                foreach (var rowGrouping in ReportItem.RowGroupings)
                {
                    if (rowGrouping.DynamicRows != null && rowGrouping.DynamicRows.Subtotal != null && rowGrouping.DynamicRows.Subtotal.ReportItems.Count > 0)
                    {
                        if (desRowHeight < numRows)
                        {
                            _matrixRows[desRowHeight] = host.CreateComponent(typeof(MatrixRow)) as MatrixRow;
                            _matrixRows[desRowHeight].Initialize(ReportItem, desRowHeight);
                            desRowHeight++;
                            _rowHeights.Add(desiredHeight);
                        }
                        var cell = CreateGridCell(rowGrouping.DynamicRows.Subtotal, desRowHeight - 1, 1, startingRow, 1);
                        var item = host.CreateComponent(typeof(MatrixSubtotal)) as MatrixSubtotal;
                        item.Initialize(ReportItem, rowGrouping.DynamicRows.Subtotal);
                        cell.DesignatedItem = item;
                        cell.CellDesignation = Cell.Designation.Subtotal;
                        cells.Add(cell);
                    }
                    startingRow++;

                }
            }
        }

        /// <summary>
        /// Updates _actualComponentSize, _rowHeights and _columnWidths collections
        /// </summary>
        /// <param name="fromDesigner">True if updated in response to design size change</param>
        /// <param name="skipResize">True if columns/rows do not have to be resized</param>
        private void UpdateGridAdapter(bool fromDesigner, bool skipResize)
        {
            // update column widths
            Length desiredWidth = DesignerCultureService.ZeroLength;
            // When called from the designer, the target width is the sum of the current column
            // widths. It falls back to the model width when that sum is zero or the list does not
            // exist yet.
            if (fromDesigner && _columnWidths != null)
            {
                desiredWidth = _columnWidths.Aggregate(desiredWidth, (current, width) => current + width);
            }
            if (desiredWidth == DesignerCultureService.ZeroLength)
            {
                desiredWidth = ReportItem.Width;
            }

            // Inside a parent grid the parent cell's width is the available width.
            Length actualWidth = Length.Empty;
            bool resizeParentDesigner = false;
            if (IsParentGrid)
            {
                Length width, height;
                GetParentCellSize(out width, out height);
                actualWidth = width;
            }
            // updatedWidth is the total of the matrix columns after scaling by CalculateWidth. It
            // is compared with the parent cell width to detect overflow.
            Length updatedWidth = Length.Empty;
            for (int i = 0; i < ReportItem.MatrixColumns.Count; ++i)
            {
                updatedWidth += ConversionService.CalculateWidth(ReportItem.Width,
                    ActualComponentSize.Width, ReportItem.MatrixColumns[i].Width,
                    fromDesigner);
            }

            // Column widths are recomputed unless skipResize is set. Otherwise they are recomputed
            // when the display width no longer matches, or when the parent cell width differs from
            // the model width.
            if (!skipResize && (ConversionService.ToDisplayWidth(desiredWidth) != ActualComponentSize.Width || (IsParentGrid && actualWidth != ReportItem.Width)))
            {
                _columnWidths = new List<GrapeCity.QuaveRen.PageReportModel.Length>();
                Length offset = DesignerCultureService.ZeroLength;
                foreach (var rowGrouping in ReportItem.RowGroupings)
                {
                    var curWidth = ConversionService.CalculateWidth(ReportItem.Width,
                        ActualComponentSize.Width, rowGrouping.Width, fromDesigner);
                    _columnWidths.Add(curWidth);
                    offset += curWidth;
                }
                // The final entry always takes the remaining width. Without a subtotal column,
                // that final entry is the last matrix column, so the loop below stops one column
                // early.
                var hasSubtotalColumn = GetHasSubtotalColumn();
                var totalColumns = ReportItem.MatrixColumns.Count;
                if (!hasSubtotalColumn)
                {
                    // We always save matrix column for subtotal (even if subtotal is removed) 
                    // to keep sizes of regular matrix columns
                    totalColumns--;
                }

                for (int i = 0; i < totalColumns; ++i)
                {
                    var curWidth = ConversionService.CalculateWidth(ReportItem.Width,
                        ActualComponentSize.Width, ReportItem.MatrixColumns[i].Width,
                        fromDesigner);
                    _columnWidths.Add(curWidth);
                    offset += curWidth;
                }

                // Example: a 1in row grouping, two matrix columns scaled to 1in each, no subtotal,
                // and a 4in target give entries [1in, 1in], then a remainder of 4 - 2 = 2in, so
                // the list ends [1in, 1in, 2in].
                Length remainingWidth;
                if (IsParentGrid)
                {
                    remainingWidth = actualWidth - offset;
                    // When the scaled total exceeds the parent cell, every column is scaled down
                    // by the same ratio. Example: 2880 twips available and 3600 used give 0.8, so
                    // a 1440-twip column becomes 1152.
                    if (actualWidth.ToTwips() < updatedWidth.ToTwips())
                    {
                        // Need to adjust parent cell's size
                        // Resizing it to actualWidth (in twips)
                        var adjustmentRatio = actualWidth.ToTwips() / updatedWidth.ToTwips();
                        var sizeToSet = Length.Empty;
                        for (int i = 0; i < _columnWidths.Count; ++i)
                        {
                            var adjustedWidth = _columnWidths[i];
                            adjustedWidth = Length.FromTwips(adjustedWidth.ToTwips() * adjustmentRatio,
                                adjustedWidth.OriginalUnit);
                            _columnWidths[i] = adjustedWidth;
                            sizeToSet += adjustedWidth;
                        }
                        remainingWidth = actualWidth - sizeToSet;
                    }
                    resizeParentDesigner = true;
                }
                else
                {
                    remainingWidth = (fromDesigner ? 
                        ConversionService.DisplayXToDesignX(ActualComponentSize.Width, desiredWidth.OriginalUnit) : 
                        ReportItem.Width) - offset;
                }

                // A negative remainder, from columns already wider than the target, is clamped to
                // zero.
                if (remainingWidth < DesignerCultureService.ZeroLength)
                {
                    remainingWidth = DesignerCultureService.ZeroLength;
                }

                _columnWidths.Add(remainingWidth);
            }
            else if (IsParentGrid && actualWidth.ToTwips() != updatedWidth.ToTwips())
            {
                // Even without recomputing widths, a parent-cell width mismatch still forces the
                // components to be resized below.
                resizeParentDesigner = true;
            }

            // update row heights
            Length desiredHeight = DesignerCultureService.ZeroLength;
            // Row heights follow the same steps as column widths, without the parent-grid scaling.
            if (fromDesigner && _rowHeights != null)
            {
                desiredHeight = _rowHeights.Aggregate(desiredHeight, (current, height) => current + height);
            }

            if (desiredHeight == DesignerCultureService.ZeroLength)
            {
                desiredHeight = ReportItem.Height;
            }

            if (!skipResize && ConversionService.ToDisplayHeight(desiredHeight) != ActualComponentSize.Height)
            {
                _rowHeights = new List<GrapeCity.QuaveRen.PageReportModel.Length>();
                Length offset = DesignerCultureService.ZeroLength;
                foreach (var cols in ReportItem.ColumnGroupings)
                {
                    var curHeight = ConversionService.CalculateHeight(ReportItem.Height,
                        ActualComponentSize.Height, cols.Height, fromDesigner);
                    _rowHeights.Add(curHeight);
                    offset += curHeight;
                }
                // Without a row subtotal, the last matrix row takes the remaining height; with
                // one, the subtotal row does.
                var totalRows = ReportItem.MatrixRows.Count;
                if (!GetHasSubtotalRow())
                {
                    // We always save matrix row for subtotal (even if subtotal is removed) 
                    // to keep sizes of regular matrix rows
                    totalRows--;
                }

                for (int i = 0; i < totalRows; ++i)
                {
                    var curHeight = ConversionService.CalculateHeight(ReportItem.Height,
                        ActualComponentSize.Height, ReportItem.MatrixRows[i].Height, fromDesigner);
                    _rowHeights.Add(curHeight);
                    offset += curHeight;
                }

                // Example: with a 0.25in header row, data rows 0.25in and 0.25in, no subtotal and
                // a 1in target, the list ends [0.25in, 0.25in, 0.5in].
                var remainingHeight = (fromDesigner ?
                    ConversionService.DisplayYToDesignY(ActualComponentSize.Height, desiredHeight.OriginalUnit) : 
                    ReportItem.Height) - offset;
                if (remainingHeight < DesignerCultureService.ZeroLength)
                {
                    remainingHeight = DesignerCultureService.ZeroLength;
                }

                _rowHeights.Add(remainingHeight);
            }

            // check that column size restrictions are met
            Length[] minWidths = new Length[_matrixColumns.Length];
            // Every column and row is raised to its minimum. The total amount added is then taken
            // back from the first entries that still have slack, so the overall size stays the
            // same when possible.
            Length[] minHeights = new Length[_matrixRows.Length];
            Length increaseWidths = DesignerCultureService.ZeroLength;
            Length increaseHeights = DesignerCultureService.ZeroLength;
            for (int i = 0; i < minWidths.Length; ++i)
            {
                minWidths[i] = _matrixColumns[i].GetMinWidth();
                if (_columnWidths[i] < minWidths[i])
                {
                    increaseWidths += minWidths[i] - _columnWidths[i];
                    _columnWidths[i] = minWidths[i];
                }
            }

            for (int i = 0; i < minHeights.Length; ++i)
            {
                minHeights[i] = _matrixRows[i].GetMinHeight();
                if (_rowHeights[i] < minHeights[i])
                {
                    increaseHeights += minHeights[i] - _rowHeights[i];
                    _rowHeights[i] = minHeights[i];
                }
            }

            // Example: minimums 0.5in and widths [0.3in, 2in, 1in]. The first column rises to
            // 0.5in, adding 0.2in, which the second column gives up, leaving [0.5in, 1.8in, 1in].
            // If a column would drop below its minimum, it stops at the minimum and the shortfall
            // carries on to the next.
            if (Utils.ApproxGreater(increaseWidths, Length.Zero))
            {
                for (int i = 0; i < minWidths.Length; ++i)
                {
                    if (_columnWidths[i] > minWidths[i])
                    {
                        _columnWidths[i] -= increaseWidths;
                        if (_columnWidths[i] >= minWidths[i])
                        {
                            break;
                        }
                        increaseWidths = minWidths[i] - _columnWidths[i];
                        _columnWidths[i] = minWidths[i];
                    }
                }
            }

            if (Utils.ApproxGreater(increaseHeights, Length.Zero))
            {
                for (int i = 0; i < minHeights.Length; ++i)
                {
                    if (_rowHeights[i] > minHeights[i])
                    {
                        _rowHeights[i] -= increaseHeights;
                        if (_rowHeights[i] >= minHeights[i])
                        {
                            break;
                        }
                        increaseHeights = minHeights[i] - _rowHeights[i];
                        _rowHeights[i] = minHeights[i];
                    }
                }
            }

            // Sizes are pushed into the row and column components unless this is a designer-driven
            // change with a movable glyph and no parent resize. A glyph that cannot move marks a
            // fixed-size matrix.
            if (!fromDesigner || resizeParentDesigner ||
                (ControlGlyph != null && ControlGlyph.Behavior != null && !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph)))
            {
                // Uses the shorter of the two lengths, since the component arrays and the size
                // lists can differ in count.
                var count = Math.Min(_matrixColumns.Length, _columnWidths.Count);
                for (int i = 0; i < count; ++i)
                {
                    _matrixColumns[i].SetWidth(_columnWidths[i]);
                }

                count = Math.Min(_matrixRows.Length, _rowHeights.Count);
                for (int i = 0; i < count; ++i)
                {
                    _matrixRows[i].SetHeight(_rowHeights[i]);
                }

                // A parent-grid resize is announced with a forced component-changed notification
                // so the parent picks up the new size.
                if (resizeParentDesigner)
                {
                    NotificationService.ForceOnComponentsChanged(this, NotificationService.EmptyComponentChangedEventArgs);
                }
            }

            // The tracked actual size becomes the sum of the final widths and heights, converted
            // to display units.
            Length actualWidth2 = DesignerCultureService.ZeroLength, actualHeight = DesignerCultureService.ZeroLength;
            actualWidth2 = _columnWidths.Aggregate(actualWidth2, (current, width) => current + width);
            actualHeight = _rowHeights.Aggregate(actualHeight, (current, height) => current + height);
            ActualComponentSize = new Size(ConversionService.ToDisplayWidth(actualWidth2), ConversionService.ToDisplayHeight(actualHeight));
        }

        /// <summary>
        /// Gets the current actual matrix item size
        /// </summary>
        private Size ActualComponentSize
        {
            // During an undo the stored size is used if one was saved; otherwise the designer Size
            // is.
            get { return UndoService.UndoInProgress && !_actualComponentSize.IsEmpty ? _actualComponentSize : Size; }
            // Outside an undo the stored value is replaced by the current Size, ignoring the
            // assigned value.
            set { _actualComponentSize = UndoService.UndoInProgress ? value : Size; }
        }

        /// <summary>
        /// Gets the current UI context
        /// </summary>
        Guid IGridUIAdapter.GetUIContext()
        {
            // The checks run in a fixed priority: no selection, then a whole row, then a whole
            // column, then the header cell kinds, then detail cells. Each cell-kind test looks up
            // the selected cell again.
            if (((IGridUIAdapter)this).GetSelection().IsEmpty)
            {
                return CommandConstants.MatrixUIContext;
            }

            if (SelectionService.PrimarySelection is MatrixRow)
            {
                return CommandConstants.MatrixRowUIContext;
            }

            if (SelectionService.PrimarySelection is MatrixColumn)
            {
                return CommandConstants.MatrixColumnUIContext;
            }

            if (IsDynamicRowGroupCell())
            {
                return CommandConstants.MatrixDynaRowGroupUIContext;
            }

            if (IsDynamicColumnGroupCell())
            {
                return CommandConstants.MatrixDynaColumnGroupUIContext;
            }

            if (IsStaticRowGroupCell())
            {
                return CommandConstants.MatrixStaticRowGroupUIContext;
            }

            if (IsStaticColumnGroupCell())
            {
                return CommandConstants.MatrixStaticColumnGroupUIContext;
            }

            return CommandConstants.MatrixCellUIContext;
        }

        // helper function -- increases row size, but not to go lower then minRowSize
        private void IncreaseRowHeightInternal(int rowIndex, Length effectiveIncrease, Length minRowSize)
        {
            // Indexes without a row component are ignored.
            var matrixRow = ((IGridUIAdapter)this).GetComponentForRow(rowIndex) as MatrixRow;
            if (matrixRow == null)
            {
                return;
            }

            // The effective minimum is the larger of the requested minimum and the grid's minimum
            // cell height.
            var minSize = minRowSize > DesignerCultureService.GridUIMinCellSize.Height ? minRowSize : DesignerCultureService.GridUIMinCellSize.Height;

            // When a subtotal row exists and a data row is resized, half of the increase goes to
            // the data row and the same half to the subtotal row. This keeps the subtotal row
            // tracking the data height. Example: +0.2in gives the data row +0.1in and the subtotal
            // row +0.1in.
            bool effectUnevenRowChanges = false;
            if (_rowHeights.Count > (ReportItem.MatrixRows.Count + ReportItem.ColumnGroupings.Count) &&
                    rowIndex >= ReportItem.ColumnGroupings.Count && rowIndex < _rowHeights.Count - 1)
            {
                if (minRowSize >= Length.Zero)
                {
                    effectiveIncrease = Length.FromTwips(effectiveIncrease.ToTwips() / 2, effectiveIncrease.OriginalUnit);
                }
                effectUnevenRowChanges = true;
            }

            // The new height is clamped at the minimum before it is stored in the component and
            // mirrored into _rowHeights.
            var height = matrixRow.Height + effectiveIncrease;
            matrixRow.SetHeight(height < minSize ? minSize : height);
            if (_rowHeights != null && rowIndex >= 0 && rowIndex < _rowHeights.Count)
            {
                _rowHeights[rowIndex] = matrixRow.Height;
                if (effectUnevenRowChanges)
                {
                    height = _rowHeights[_rowHeights.Count - 1] + effectiveIncrease;
                    _rowHeights[_rowHeights.Count - 1] = height;
                }
            }
        }

        /// <summary>
        /// Increase the selected rows height
        /// </summary>
        void IGridUIAdapter.IncreaseRowsHeight(ICollection rowsIndex, Length heightIncrease, Length minRowSize)
        {
            // An empty or null set of indexes does nothing.
            if (rowsIndex == null || rowsIndex.Count == 0)
            {
                return;
            }
            // Inside a parent grid the total must stay within the parent cell, so the set is
            // resized through Utils.ResizeColumnsRowsSet using this designer's row getters and
            // IncreaseRowHeightInternal.
            if (IsParentGrid && _rowHeights != null)
            {
                Func<int, GridRowColumn> getRow = index =>
                {
                    var row = ((IGridUIAdapter)this).GetComponentForRow(index) as MatrixRow;
                    if (row == null)
                    {
                        return null;
                    }
                    return row;
                };
                Func<GridRowColumn, Length> getHeight = row =>
                {
                    var matrixRow = row as MatrixRow;
                    if (matrixRow == null)
                    {
                        return Length.Empty;
                    }
                    return matrixRow.Height;
                };
                var minSize = minRowSize > DesignerCultureService.GridUIMinCellSize.Height ? minRowSize : DesignerCultureService.GridUIMinCellSize.Height;
                // Indexes are treated as a range from the smallest to the largest; a range ending
                // past the size list is ignored.
                var firstRow = rowsIndex.Cast<int>().Min();
                var lastRow = rowsIndex.Cast<int>().Max();
                if (lastRow >= _rowHeights.Count)
                {
                    // oops, out of range -- parent container size had changed behind our back?
                    return;
                }

                // Shrinking a range that ends at the last row (but does not start at row 0) passes
                // true to ResizeColumnsRowsSet. A range ending before the last row passes false,
                // and any other case, such as growing the last row, changes nothing.
                if (lastRow == _rowHeights.Count - 1 && firstRow > 0 && heightIncrease.ToTwips() < 0)
                {
                    Utils.ResizeColumnsRowsSet(rowsIndex, heightIncrease, minRowSize, minSize, true, getRow, getHeight, IncreaseRowHeightInternal);
                }
                else if (lastRow < _rowHeights.Count - 1)
                {
                    Utils.ResizeColumnsRowsSet(rowsIndex, heightIncrease, minRowSize, minSize, false, getRow, getHeight, IncreaseRowHeightInternal);
                }
            }
            else
            {
                // Outside a parent grid each row changes on its own; the loop stops at the first
                // index that has no row component.
                foreach (int index in rowsIndex)
                {
                    var row = ((IGridUIAdapter)this).GetComponentForRow(index) as MatrixRow;
                    if (row == null)
                    {
                        return;
                    }

                    IncreaseRowHeightInternal(index, heightIncrease, minRowSize);
                }
            }
        }

        // helper function -- increases a specified column's width, but not lower then minColumnSize
        private void IncreaseColumnsWidthInternal(int columnIndex, Length effectiveIncrease, Length minColumnSize)
        {
            // Column counterpart of IncreaseRowHeightInternal, with half of a data-column change
            // also applied to the shared subtotal column.
            var column = ((IGridUIAdapter)this).GetComponentForColumn(columnIndex) as MatrixColumn;
            if (column == null)
            {
                return;
            }

            var minSize = minColumnSize > (DesignerCultureService.GridUIMinCellSize.Width) ? minColumnSize : DesignerCultureService.GridUIMinCellSize.Width;

            bool effectUnevenColumnChanges = false;
            // The subtotal column exists when there are more widths than row-grouping and matrix
            // columns together. Header columns and the subtotal column itself are never split.
            if (_columnWidths.Count > (ReportItem.MatrixColumns.Count + ReportItem.RowGroupings.Count) &&
                columnIndex >= ReportItem.RowGroupings.Count && columnIndex < _columnWidths.Count - 1)
            {
                if (minColumnSize >= Length.Zero)
                {
                    effectiveIncrease = Length.FromTwips(effectiveIncrease.ToTwips() / 2, effectiveIncrease.OriginalUnit);
                }
                effectUnevenColumnChanges = true;
            }

            var width = column.Width + effectiveIncrease;
            column.SetWidth(width < minSize ? minSize : width);
            if (_columnWidths != null && columnIndex >= 0 && columnIndex < _columnWidths.Count)
            {
                _columnWidths[columnIndex] = column.Width;
                if (effectUnevenColumnChanges)
                {
                    width = _columnWidths[_columnWidths.Count - 1] + effectiveIncrease;
                    _columnWidths[_columnWidths.Count - 1] = width;
                }
            }
        }

        /// <summary>
        /// Increase the width of the selected IMatrixColumnAdapter's
        /// </summary>
        void IGridUIAdapter.IncreaseColumnsWidth(ICollection columnsIndex, Length widthIncrease, Length minColumnSize)
        {
            // Column counterpart of IncreaseRowsHeight, using the same rules for ranges, parent
            // grids and the last column.
            if (columnsIndex == null || columnsIndex.Count == 0)
            {
                return;
            }
            if (IsParentGrid && _columnWidths != null)
            {
                Func<int, GridRowColumn> getColumn = index =>
                {
                    var column = ((IGridUIAdapter)this).GetComponentForColumn(index) as MatrixColumn;
                    if (column == null)
                    {
                        return null;
                    }
                    return column;
                };
                Func<GridRowColumn, Length> getWidth = column =>
                {
                    var matrixColumn = column as MatrixColumn;
                    if (matrixColumn == null)
                    {
                        return Length.Empty;
                    }
                    return matrixColumn.Width;
                };
                var minSize = minColumnSize > (DesignerCultureService.GridUIMinCellSize.Width) ? minColumnSize : DesignerCultureService.GridUIMinCellSize.Width;
                var firstColumn = columnsIndex.Cast<int>().Min();
                var lastColumn = columnsIndex.Cast<int>().Max();
                if (lastColumn >= _columnWidths.Count)
                {
                    // oops, out of range -- parent container size had changed behind our back?
                    return;
                }

                // Only a shrink that ends at the last column and does not start at column 0 takes
                // the branch that passes true.
                if (lastColumn == _columnWidths.Count - 1 && firstColumn > 0 && widthIncrease.ToTwips() < 0)
                {
                    Utils.ResizeColumnsRowsSet(columnsIndex, widthIncrease, minColumnSize, minSize, true, getColumn, getWidth, IncreaseColumnsWidthInternal);
                }
                else if (lastColumn < _columnWidths.Count - 1)
                {
                    Utils.ResizeColumnsRowsSet(columnsIndex, widthIncrease, minColumnSize, minSize, false, getColumn, getWidth, IncreaseColumnsWidthInternal);
                }
            }
            else
            {
                // Outside a parent grid each column changes on its own; the loop stops at the
                // first missing column component.
                foreach (int idx in columnsIndex)
                {
                    var column = ((IGridUIAdapter)this).GetComponentForColumn(idx) as MatrixColumn;
                    if (column == null)
                    {
                        return;
                    }

                    IncreaseColumnsWidthInternal(idx, widthIncrease, minColumnSize);
                }

            }
        }

        /// <summary>
        /// Gets whether the column at columnIndex can be sizeable
        /// </summary>
        bool IGridUIAdapter.CanSizeColumn(int columnIndex)
        {
            // NOTE: grid always return false for dragging both columns and rows if the matrix component
            // is displayed in the fixed size
            if (ControlGlyph == null || ControlGlyph.Behavior == null ||
                !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
            {
                // Column indexes at or beyond the header-plus-data count, which is the subtotal
                // column, are never offered for dragging.
                return false;
            }
            // NOTE: provides the condition enabling sizing for the parent matrix
            return columnIndex < (ReportItem.MatrixColumns.Count + ReportItem.RowGroupings.Count);
        }

        /// <summary>
        /// Gets whether the row at rowIndex can be sizeable
        /// </summary>
        bool IGridUIAdapter.CanSizeRow(int rowIndex)
        {
            // NOTE: grid always return false for dragging both columns and rows if the matrix component
            // is displayed in the fixed size
            if (ControlGlyph == null || ControlGlyph.Behavior == null ||
                !ControlGlyph.Behavior.CanMoveGlyph(ControlGlyph))
            {
                // Row indexes at or beyond the header-plus-data count, which is the subtotal row,
                // are never offered for dragging.
                return false;
            }
            // NOTE: provides the condition enabling sizing for the parent matrix
            return rowIndex < (ReportItem.MatrixRows.Count + ReportItem.ColumnGroupings.Count);
        }

        /// <summary>
        /// Assigns report item into cell
        /// </summary>
        /// <param name="reportItem">Item to store in cell</param>
        /// <param name="cell">Cell to initialize</param>
        /// <returns>True if success</returns>
        bool IGridUIAdapter.AssignReportItemToCell(ReportItem reportItem, Cell cell)
        {
            // Fails without a transaction when the item, the cell or the cell's designer is
            // missing.
            if (reportItem == null || cell == null || cell.Designer == null)
            {
                return false;
            }

            // Subtotal cells accept text boxes only.
            if (cell.CellDesignation == Cell.Designation.Subtotal && !(reportItem is GrapeCity.QuaveRen.PageReportModel.TextBox))
            {
                Trace.TraceError("Can't assign non-text item to the subtototal cell");
                return false;
            }

            // Everything from here to the end of the method runs in one transaction, ended in
            // finally even on the early false returns.
            StartTransaction();
            try
            {
                Controls.Remove(cell.Designer);
                // The cell type is read from the cell's position before the old item is destroyed.
                var cellType = GetCellType(cell);

                // Need to destroy cell designers to make sure they're removed from the shadow stacks
                var cellReplaced = cell.Designer.Component.GetType() != reportItem.GetType() ||
                    (cell.Designer.Component as ReportItem).Name != reportItem.Name;


                // The last argument is true when the new item differs in type or name from the old
                // one, so the old designer is fully torn down only when the item really changes.
                Utils.DestroyRecursively(GetDesignerHost(), cell.Designer.Component as ReportItem, null, cellReplaced);

                // Each cell type maps to a model collection. The corner maps to Corner; dynamic
                // headers map to their grouping's dynamic element, indexed by the header's row or
                // column; static headers map to their static row or column. Detail cells map to
                // the matrix cell at (row minus column-grouping count, column minus row-grouping
                // count).
                ReportItemCollection items;
                switch (cellType)
                {
                    case MatrixCellType.Corner:
                        {
                            items = ReportItem.Corner.ReportItems;
                        }
                        break;
                    case MatrixCellType.DynamicColumnGroup:
                        {
                            int row = cell.FirstRow;
                            items = ReportItem.ColumnGroupings[row].DynamicColumns.ReportItems;
                        }
                        break;
                    case MatrixCellType.DynamicRowGroup:
                        {
                            int col = cell.FirstColumn;
                            items = ReportItem.RowGroupings[col].DynamicRows.ReportItems;
                        }
                        break;
                    case MatrixCellType.StaticColumnGroup:
                        {
                            // Static column index example: with 1 row grouping, a header at grid
                            // column 3 is static column 2 of the grouping in that header row.
                            int col = cell.FirstColumn - ReportItem.RowGroupings.Count;
                            int row = cell.FirstRow;
                            if (ReportItem.ColumnGroupings[row].StaticColumns == null ||
                                ReportItem.ColumnGroupings[row].StaticColumns.Count < col)
                            {
                                return false;
                            }
                            items = ReportItem.ColumnGroupings[row].StaticColumns[col].ReportItems;
                        }
                        break;
                    case MatrixCellType.StaticRowGroup:
                        {
                            int col = cell.FirstColumn;
                            int row = cell.FirstRow - ReportItem.ColumnGroupings.Count;
                            if (ReportItem.RowGroupings[col].StaticRows == null ||
                                ReportItem.RowGroupings[col].StaticRows.Count < row)
                            {
                                return false;
                            }
                            items = ReportItem.RowGroupings[col].StaticRows[row].ReportItems;
                        }
                        break;
                    case MatrixCellType.Details:
                        {
                            // Detail cell example: with 2 column groupings and 1 row grouping,
                            // grid cell (3,2) maps to matrix row 1, cell 1.
                            int row = cell.FirstRow - ReportItem.ColumnGroupings.Count;
                            int col = cell.FirstColumn - ReportItem.RowGroupings.Count;
                            items = ReportItem.MatrixRows[row].MatrixCells[col].ReportItems;
                        }
                        break;
                    default:
                        {
                            return false;
                        }
                }

                // The model collection is emptied before the new item is sited and added, so each
                // cell holds one item. CreateGridCell relies on that count.
                items.Clear();

                Utils.SiteReportComponent(GetDesignerHost(), reportItem);
                items.Add(reportItem);
                // Create corresponding cell designer
                var rid = GetDesignerHost().GetDesigner(reportItem) as ReportItemDesigner;
                // The new item's designer becomes the cell's designer and joins the control
                // collection, which Contains checks.
                cell.Designer = rid;
                Controls.Add(rid);
                TypeDescriptor.Refresh(reportItem);
                // fix shadow properties in the designer
                ReinitializeRowAndColumn(cell);
            }
            finally
            {
                EndTransaction();
            }
            return true;
        }

        /// <summary>
        /// Assigns data to the cell
        /// </summary>
        bool IGridUIAdapter.AssignDataToCell(DataObjectNavigator dataNavigator, Cell cell, Cell.DropInsertDirection direction)
        {
            // Drops onto cells without an image or text designer, or data other than report
            // fields, are refused. An image cell gets its data binding adjusted, yet the method
            // still returns false.
            if (cell == null)
            {
                return false;
            }

            // Support for setting image
            var image = cell.Designer as ImageDesigner;
            if (image != null)
            {
                Utils.AdjustDataBinding(image, dataNavigator);
                return false;
            }

            var text = cell.Designer as TextItemDesigner;
            if (text == null || dataNavigator == null || dataNavigator.ObjectCategory != DataObjectNavigator.Category.ReportData)
            {
                return false;
            }

            // Initialize screen coordinates for new text box
            var cellType = GetCellType(cell);
            // Field values are resolved in the matrix's dataset scope only for detail and corner
            // cells, and differently for header cells.
            var indataset = cellType == MatrixCellType.Details || cellType == MatrixCellType.Corner;
            ExpressionInfo value, elementName;
            string datasetName;
            value = Utils.GetFieldValue(ReportItem, dataNavigator, indataset, false, out elementName, out datasetName);
            // The default direction fills the existing text box. The other directions insert a new
            // row, column or group next to the target cell.
            if (direction == Cell.DropInsertDirection.Default)
            {
                StartTransaction();
                try
                {
                    // The dataset name is set first, and only when the matrix has none; the
                    // existing comment below explains why the rest depends on it.
                    if (string.IsNullOrEmpty(ReportItem.DataSetName))
                    {
                        SetShadowProperty("DataSetName", datasetName);
                    }

                    // the rest of the code depends on report name which can be set only after DataSetName is updated
                    if (cellType == MatrixCellType.DynamicColumnGroup)
                    {
                        // A dynamic column header whose grouping has no real expression is bound
                        // to the dropped field. The grouping gets a name from the field and the
                        // field as its single group expression.
                        var grouping = ReportItem.ColumnGroupings[cell.FirstRow].DynamicColumns.Grouping;
                        if (grouping != null)
                        {
                            var groupExpressionInfos = grouping.GroupExpressions;
                            // Example: a grouping holding one empty expression counts as unset and
                            // is replaced; a grouping with a real expression keeps it.
                            if (groupExpressionInfos == null || groupExpressionInfos.Count == 0 ||
                                (groupExpressionInfos.Count == 1 && Utils.IsEmptyExpression(groupExpressionInfos[0])))
                            {
                                grouping.Name = GetDefaultColumnGroupName((string)elementName);
                                if (groupExpressionInfos != null)
                                {
                                    groupExpressionInfos.Clear();
                                    groupExpressionInfos.Add(value);
                                }
                            }
                        }
                    }
                    else if (cellType == MatrixCellType.DynamicRowGroup)
                    {
                        // Row header drops follow the same rule for the row grouping at the
                        // header's column.
                        var grouping = ReportItem.RowGroupings[cell.FirstColumn].DynamicRows.Grouping;
                        if (grouping != null)
                        {
                            var groupExpressionInfos = grouping.GroupExpressions;
                            if (groupExpressionInfos == null || groupExpressionInfos.Count == 0 ||
                                (groupExpressionInfos.Count == 1 && Utils.IsEmptyExpression(groupExpressionInfos[0])))
                            {
                                grouping.Name = GetDefaultColumnGroupName((string)elementName);
                                if (groupExpressionInfos != null)
                                {
                                    groupExpressionInfos.Clear();
                                    groupExpressionInfos.Add(value);
                                }
                            }
                        }
                    }
                    // The text box value and data element name are set through shadow properties.
                    text.SetShadowProperty("Value", value);
                    text.SetShadowProperty("DataElementName", elementName.Expression);
                }
                finally
                {
                    EndTransaction();
                }
                return true;
            }
            // Detail drops insert a static column left or right of the cell, or a static row above
            // or below it, putting the field value into the matching detail cell. Example: with 1
            // row grouping, a drop on grid column 3 gives index 2; Right inserts at 3.
            if (cellType == MatrixCellType.Details)
            {
                // drop to details, insert new rows or columns
                int insertColumn = cell.FirstColumn - ReportItem.RowGroupings.Count;
                int insertRow = cell.FirstRow - ReportItem.ColumnGroupings.Count;
                if (direction == Cell.DropInsertDirection.Left || direction == Cell.DropInsertDirection.Right)
                {
                    InsertStaticColumn(direction == Cell.DropInsertDirection.Left ? insertColumn : insertColumn + 1, elementName, insertRow, value, datasetName);
                }
                else
                {
                    InsertStaticRow(direction == Cell.DropInsertDirection.Top ? insertRow : insertRow + 1, elementName, insertColumn, value, datasetName);
                }
            }
            else if (cellType == MatrixCellType.DynamicColumnGroup || cellType == MatrixCellType.StaticColumnGroup)
            {
                // Header drops insert a new group before (Top) or after the target grouping.
                InsertColumnGroup(direction == Cell.DropInsertDirection.Top ? cell.FirstRow : cell.FirstRow + 1, value, elementName, datasetName, true);
            }
            else if (cellType == MatrixCellType.DynamicRowGroup || cellType == MatrixCellType.StaticRowGroup)
            {
                // Row header drops insert a new row group before (Left) or after the target
                // grouping.
                InsertRowGroup(direction == Cell.DropInsertDirection.Left ? cell.FirstColumn : cell.FirstColumn + 1, value, elementName, datasetName, true);
            }
            return true;
        }

        /// <summary>
        /// Gets the direction to insert new item from the drop point
        /// </summary>
        Cell.DropInsertDirection IGridUIAdapter.GetDropInsertDirection(Cell cell, Point point, Point prevPoint)
        {
            // Corner cells and empty text cells always take the default direction, which fills the
            // cell. Headers pick a half of the cell; details follow the mouse movement or the
            // nearest border.
            var type = GetCellType(cell);

            // Corner: no new rows or columns can be added -- always default (saving into the item)
            if (type == MatrixCellType.Corner)
            {
                return Cell.DropInsertDirection.Default;
            }

            // if the cell is not initialized, save new item in it.
            var textItem = cell.Designer as TextItemDesigner;
            // A cell without a text designer, or one whose value is still empty, is filled instead
            // of extended.
            if (textItem == null || Utils.IsEmptyExpression(textItem.ReportItem.Value))
            {
                return Cell.DropInsertDirection.Default;
            }

            // column header: top or bottom
            if (type == MatrixCellType.DynamicColumnGroup || type == MatrixCellType.StaticColumnGroup)
            {
                // Column headers split at half height: the top half inserts above, the rest below.
                var top = new Rectangle(((IGlyph)textItem.ControlGlyph).Bounds.Location, new Size(((IGlyph)textItem.ControlGlyph).Bounds.Width, ((IGlyph)textItem.ControlGlyph).Bounds.Height / 2));
                if (top.Contains(point))
                {
                    return Cell.DropInsertDirection.Top;
                }
                return Cell.DropInsertDirection.Bottom;
            }

            // row header: left or right
            if (type == MatrixCellType.DynamicRowGroup || type == MatrixCellType.StaticRowGroup)
            {
                // Row headers split at half width: the left half inserts to the left, the rest to
                // the right.
                var left = new Rectangle(((IGlyph)textItem.ControlGlyph).Bounds.Location, new Size(((IGlyph)textItem.ControlGlyph).Bounds.Width / 2, ((IGlyph)textItem.ControlGlyph).Bounds.Height));
                if (left.Contains(point))
                {
                    return Cell.DropInsertDirection.Left;
                }
                return Cell.DropInsertDirection.Right;
            }

            // details
            // use previous direction to avoid flickering
            if (!prevPoint.IsEmpty && prevPoint != point)
            {
                // Example: moving from (10,10) to (14,11) is mostly horizontal and rightward, so
                // Right; moving to (10,6) is vertical and upward, so Top.
                if ((Math.Abs((point.X - prevPoint.X)) > Math.Abs((point.Y - prevPoint.Y))))
                {
                    if (point.X <= prevPoint.X)
                    {
                        return Cell.DropInsertDirection.Left;
                    }
                    return Cell.DropInsertDirection.Right;
                }
                if (point.Y <= prevPoint.Y)
                {
                    return Cell.DropInsertDirection.Top;
                }
                return Cell.DropInsertDirection.Bottom;
            }

            // convert coordinate to local
            int distToLeftBorder = point.X - ((IGlyph)textItem.ControlGlyph).Bounds.Left;
            int distToRightBorder = ((IGlyph)textItem.ControlGlyph).Bounds.Right - point.X;
            int distToTopBorder = point.Y - ((IGlyph)textItem.ControlGlyph).Bounds.Top;
            int distToBottomBorder = ((IGlyph)textItem.ControlGlyph).Bounds.Bottom - point.Y;
            // Without a previous point, the nearest border decides. Example: in a 100×40 cell, a
            // point 10 from the left and 15 from the top picks Left, since 10 is less than 15.
            int distToVertical = Math.Min(distToLeftBorder, distToRightBorder);
            int distToHorizontal = Math.Min(distToTopBorder, distToBottomBorder);

            if (distToVertical < distToHorizontal)
            {
                // insert vertical
                if (point.X - ((IGlyph)textItem.ControlGlyph).Bounds.Left <= ((IGlyph)textItem.ControlGlyph).Bounds.Right - point.X)
                {
                    return Cell.DropInsertDirection.Left;
                }
                return Cell.DropInsertDirection.Right;
            }

            // insert horizontal
            if (point.Y - ((IGlyph)textItem.ControlGlyph).Bounds.Top <= ((IGlyph)textItem.ControlGlyph).Bounds.Bottom - point.Y)
            {
                return Cell.DropInsertDirection.Top;
            }
            return Cell.DropInsertDirection.Bottom;
        }

        /// <summary>
        /// Currently selected columns, rows and report items
        /// </summary>
        GridSelection IGridUIAdapter.GetSelection()
        {
            // A cell counts as selected when its item or its designated subtotal component is
            // selected.
            var selectedCells = new List<Cell>();
            foreach (Cell cell in ((IGridUIAdapter)this).Cells)
            {
                if (cell != null && cell.Designer != null && cell.Designer.Component != null)
                {
                    if (SelectionService.GetComponentSelected(cell.Designer.Component) ||
                        (cell.DesignatedItem != null && SelectionService.GetComponentSelected(cell.DesignatedItem)))
                    {
                        selectedCells.Add(cell);
                    }
                }
            }

            // Whole columns and rows count as selected when their MatrixColumn or MatrixRow
            // component is selected.
            var selectedColumns = new List<int>();
            for (int i = 0; i < ((IGridUIAdapter)this).ColumnWidths.Count; ++i)
            {
                if (SelectionService.GetComponentSelected(((IGridUIAdapter)this).GetComponentForColumn(i)))
                {
                    selectedColumns.Add(i);
                }
            }

            var selectedRows = new List<int>();
            for (int i = 0; i < ((IGridUIAdapter)this).RowHeights.Count; ++i)
            {
                if (SelectionService.GetComponentSelected(((IGridUIAdapter)this).GetComponentForRow(i)))
                {
                    selectedRows.Add(i);
                }
            }

            // If only one cell or column or row is selected, then also include the cell's contents as a possible item
            // to gather data fields
            var selectionItems = Utils.IsFplReport(Component) ?
                selectedCells
                    .Concat(selectedColumns.SelectMany(column => _matrixRows.Select((_, row) => cells.GetCell(row, column))))
                    .Concat(selectedRows.SelectMany(row => _matrixColumns.Select((_, column) => cells.GetCell(row, column)))).Distinct().Where(c => c != null && Utils.IsDataRegionEx(c.Designer.ReportItem)).ToList() : null;

            // The last list is filled only for FPL reports. It collects the selected cells plus
            // every cell starting in a selected row or column, without duplicates, keeping only
            // cells that hold a data region.
            return new GridSelection(selectedCells, selectedRows, selectedColumns, selectionItems);
        }

        /// <summary>
        /// Gets report component associated with the column index
        /// </summary>
        object IGridUIAdapter.GetComponentForColumn(int columnIndex)
        {
            // Out-of-range or negative indexes, and a grid not built yet, yield null.
            if (columnIndex < 0 || _matrixColumns == null || _matrixColumns.Length <= columnIndex)
            {
                return null;
            }

            return _matrixColumns[columnIndex];
        }

        /// <summary>
        /// Gets report component associated with the row index
        /// </summary>
        object IGridUIAdapter.GetComponentForRow(int rowIndex)
        {
            // Out-of-range or negative indexes, and a grid not built yet, yield null.
            if (rowIndex < 0 || _matrixRows == null || _matrixRows.Length <= rowIndex)
            {
                return null;
            }
            return _matrixRows[rowIndex];
        }

        /// <summary>
        /// Ensures that the interface has updated adapter with new changes in the model
        /// </summary>
        void IGridUIAdapter.Update()
        {
            // Taken before the sizes are recomputed; it marks the first update, when neither cells
            // nor the control glyph exist.
            bool firstUpdate = cells == null && ControlGlyph == null;
            UpdateGridAdapter(true, false);
            // In a parent grid the model size follows the parent cell, so the overlay resizes with
            // it.
            if (IsParentGrid)
            {
                // need to update matrix size so that overlay control is resized propertly
                Length width, height;
                GetParentCellSize(out width, out height);
                ReportItem.Width = width;
                ReportItem.Height = height;
            }
            if (firstUpdate)
            {
                // gridUI = null if Dispose was called before (will be accurred only while design-time process exit) 
                if (gridUI != null)
                {
                    gridUI.Reset(false);
                }
            }
        }

        /// <summary>
        /// Gets heights of the rows in the grid
        /// </summary>
        IList<GrapeCity.QuaveRen.PageReportModel.Length> IGridUIAdapter.RowHeights
        {
            get
            {
                // The first read builds the grid.
                if (_rowHeights == null)
                {
                    // For the first call
                    InitializeGridAdapter();
                }
                return _rowHeights;
            }
        }

        /// <summary>
        /// Gets widths of the columns in the grid
        /// </summary>
        IList<GrapeCity.QuaveRen.PageReportModel.Length> IGridUIAdapter.ColumnWidths
        {
            get
            {
                // The first read builds the grid.
                if (_columnWidths == null)
                {
                    // For the first call
                    InitializeGridAdapter();
                }
                return _columnWidths;
            }
        }

        /// <summary>
        /// Gets the header image for the row
        /// </summary>
        RowHeaderImage IGridUIAdapter.GetRowHeaderImage(int row)
        {
            // The matrix shows no row header images.
            return RowHeaderImage.Empty;
        }

        /// <summary>
        /// Gets the collection of coordinates for the cells
        /// </summary>
        CellCollection IGridUIAdapter.Cells
        {
            get
            {
                // The first read builds the grid.
                if (cells == null)
                {
                    // For the first call
                    InitializeGridAdapter();
                }
                return cells;
            }
        }

        /// <summary>
        /// Moves selected cells or row or column into the direction specified in the key arguments
        /// Returns true if selection has been changed, false otherwise
        /// </summary>
        bool IGridUIAdapter.MoveSelection(KeyEventArgs e)
        {
            // Cell selections are moved by the grid UI; whole-row and whole-column selections are
            // handled here.
            var selection = ((IGridUIAdapter)this).GetSelection();
            if (selection.Cells != null && selection.Cells.Length != 0)
            {
                return gridUI.MoveCellSelection(selection.Cells[0], e);
            }

            if (selection.Rows != null && selection.Rows.Length != 0)
            {
                MatrixRow newSelection;
                // Up and Down move to the neighbouring row, staying on the first or last row at
                // the edges.
                if (e.KeyCode == Keys.Up)
                {
                    newSelection = selection.Rows[0] > 0 ? _matrixRows[selection.Rows[0] - 1] : _matrixRows[selection.Rows[0]];
                    SelectionService.SetSelectedComponents(new MatrixRow[] { newSelection }, SelectionTypes.Replace);
                    return true;
                }
                if (e.KeyCode == Keys.Down)
                {
                    newSelection = selection.Rows[0] < (_matrixRows.Length - 1) ? _matrixRows[selection.Rows[0] + 1] : _matrixRows[selection.Rows[0]];
                    SelectionService.SetSelectedComponents(new MatrixRow[] { newSelection }, SelectionTypes.Replace);
                    return true;
                }
                // Right leaves the row header and selects the first cell starting in that row.
                if (e.KeyCode == Keys.Right)
                {
                    var selectedCell = GetFirstRowCell(selection.Rows[0]);
                    if (selectedCell != null && selectedCell.Designer != null)
                    {
                        SelectionService.SetSelectedComponents(new[] { selectedCell.Designer.Component }, SelectionTypes.Replace);
                        return true;
                    }
                }

                // Any other key on a row selection is still reported as handled.
                return true;
            }

            // Columns mirror rows: Left and Right move along, and Down selects the first cell
            // starting in that column.
            if (selection.Columns != null && selection.Columns.Length != 0)
            {
                MatrixColumn newSelection;
                if (e.KeyCode == Keys.Left)
                {
                    newSelection = selection.Columns[0] > 0 ? _matrixColumns[selection.Columns[0] - 1] : _matrixColumns[selection.Columns[0]];
                    SelectionService.SetSelectedComponents(new MatrixColumn[] { newSelection }, SelectionTypes.Replace);
                    return true;
                }
                if (e.KeyCode == Keys.Right)
                {
                    newSelection = selection.Columns[0] < (_matrixColumns.Length - 1) ? _matrixColumns[selection.Columns[0] + 1] : _matrixColumns[selection.Columns[0]];
                    SelectionService.SetSelectedComponents(new MatrixColumn[] { newSelection }, SelectionTypes.Replace);
                    return true;
                }
                if (e.KeyCode == Keys.Down)
                {
                    var selectedCell = GetFirstColumnCell(selection.Columns[0]);
                    if (selectedCell != null && selectedCell.Designer != null)
                    {
                        SelectionService.SetSelectedComponents(new[] { selectedCell.Designer.Component }, SelectionTypes.Replace);
                        return true;
                    }
                }

                return true;
            }
            // False only when neither cells, rows nor columns are selected.
            return false;
        }
        #endregion // IGridUIAdapter Members

        #region Private Methods

        private Cell GetCellForItemAdding()
        {
            // Falls back to the first cell built, the corner, when the selection is not a cell
            // item. Returns null when no cells exist.
            Cell selectedCell;
            var type = GetSelectedCellType(out selectedCell);
            if (type == MatrixCellType.Invalid)
            {
                if (cells == null || cells.Count == 0)
                {
                    return null;
                }
                selectedCell = cells[0];
            }
            return selectedCell;
        }

        private static bool CanAccept(Type type)
        {
            // Lines (including derived types) and tables of contents are refused; null types are
            // refused too.
            if (type == null)
            {
                return false;
            }
            return !typeof(Line).IsAssignableFrom(type)
                && type != typeof(TableOfContents);
        }

        private bool CanAccept(PageReportItem item)
        {
            // Requires the page report service. Local library items are refused in server reports,
            // and tables of contents are refused by type name.
            var pr = GetService(typeof(PageReport)) as PageReport;
            if (pr == null)
            {
                return false;
            }

            if (!item.IsRemote && GrapeCity.QuaveRen.Design.Tools.ReportExtensions.IsServerReport(pr.Report))
            {
                return false;
            }

            return item.Type != typeof(TableOfContents).Name;
        }

        private int GetNumberOfRows()
        {
            // At most one extra row is counted, however many groupings have a row subtotal,
            // because they share it.
            int result = 0;
            foreach (var rowGrouping in ReportItem.RowGroupings)
            {
                if (rowGrouping.DynamicRows.Subtotal != null && rowGrouping.DynamicRows.Subtotal.ReportItems.Count > 0)
                {
                    result = 1;
                    break;
                }
            }

            return ReportItem.ColumnGroupings.Count + ReportItem.MatrixRows.Count + result;
        }

        private int GetNumberOfColumns()
        {
            // At most one extra column is counted for all column subtotals.
            int result = 0;
            foreach (var colGrouping in ReportItem.ColumnGroupings)
            {
                if (colGrouping.DynamicColumns.Subtotal != null && colGrouping.DynamicColumns.Subtotal.ReportItems.Count > 0)
                {
                    result = 1;
                    break;
                }
            }

            return ReportItem.MatrixColumns.Count + ReportItem.RowGroupings.Count + result;
        }
        
        /// <summary>
        /// True when any row grouping has static rows.
        /// </summary>
        private bool HasStaticRowGroups
        {
            get
            {
                foreach (var rowGrouping in ReportItem.RowGroupings)
                {
                    if (rowGrouping.StaticRows != null && rowGrouping.StaticRows.Count > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True when any column grouping has static columns.
        /// </summary>
        private bool HasStaticColumnGroups
        {
            get
            {
                foreach (var colGrouping in ReportItem.ColumnGroupings)
                {
                    if (colGrouping.StaticColumns != null && colGrouping.StaticColumns.Count > 0)
                    {
                        return true;
                    }
                }

                return false;
            }
        }

        /// <summary>
        /// True when any column grouping's dynamic element has a subtotal with items. It is checked
        /// before and after edits to decide whether the shared subtotal column appears or
        /// disappears.
        /// </summary>
        private bool GetHasSubtotalColumn()
        {
            foreach (var colGrouping in ReportItem.ColumnGroupings)
            {
                if (colGrouping.DynamicColumns.Subtotal != null && colGrouping.DynamicColumns.Subtotal.ReportItems.Count > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// True when any row grouping's dynamic element has a subtotal with items. The shared
        /// subtotal row exists only while this holds.
        /// </summary>
        private bool GetHasSubtotalRow()
        {
            foreach (var rowGrouping in ReportItem.RowGroupings)
            {
                if (rowGrouping.DynamicRows.Subtotal != null && rowGrouping.DynamicRows.Subtotal.ReportItems.Count > 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Returns the first cell in build order that starts in the given row, or null.
        /// </summary>
        private Cell GetFirstRowCell(int rowIndex)
        {
            return cells.OfType<Cell>().FirstOrDefault(cell => cell.FirstRow == rowIndex);
        }

        /// <summary>
        /// Returns the first cell in build order that starts in the given column, or null.
        /// </summary>
        private Cell GetFirstColumnCell(int columnIndex)
        {
            return cells.OfType<Cell>().FirstOrDefault(cell => cell.FirstColumn == columnIndex);
        }

        /// <summary>
        /// Total width of all matrix columns, which also equals the width of the shared subtotal
        /// column.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length GetDataCellWidth()
        {
            Length result = DesignerCultureService.ZeroLength;
            foreach (var col in ReportItem.MatrixColumns)
            {
                result += col.Width;
            }

            return result;
        }

        /// <summary>
        /// Total height of all matrix rows, which also equals the height of the shared subtotal
        /// row.
        /// </summary>
        GrapeCity.QuaveRen.PageReportModel.Length GetDataCellHeight()
        {
            Length result = DesignerCultureService.ZeroLength;
            foreach (var row in ReportItem.MatrixRows)
            {
                result += row.Height;
            }

            return result;
        }
        #endregion // Private Methods

        #region Cell creators

        /// <summary>
        /// Returns null without a designer host. Otherwise the text box is created through the
        /// host, so it is sited.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.TextBox CreateDefaultCellItem()
        {
            var host = GetDesignerHost();
            if (host == null)
            {
                return null;
            }

            var item = host.CreateComponent(typeof(GrapeCity.QuaveRen.PageReportModel.TextBox)) as GrapeCity.QuaveRen.PageReportModel.TextBox;
            // The new text box takes the matrix's layer, so both show or hide together.
            item.LayerName = this.LayerName;
            var itemDesigner = host.GetDesigner(item) as ReportItemDesigner;

            if (itemDesigner != null)
            {
                itemDesigner.InitializeComponentDefaults();
            }

            return item;
        }

        /// <summary>
        /// Returns null unless the container holds exactly one report item and a designer exists
        /// for it.
        /// </summary>
        private Cell CreateGridCell(IRdlContainer matrixCell, int startingRow, int rowSpan, int startingColumn, int columnSpan, Cell.Designation designation)
        {
            if (matrixCell == null || matrixCell.ReportItems.Count != 1)
            {
                return null;
            }

            var host = GetDesignerHost();
            if (host == null)
            {
                return null;
            }
            // The item is sited before its designer is requested.
            Utils.SiteReportComponent(host, matrixCell.ReportItems[0]);
            var itemDesigner = host.GetDesigner(matrixCell.ReportItems[0]) as ReportItemDesigner;
            if (itemDesigner == null)
            {
                return null;
            }

            // An item with an empty name gets its designer defaults here.
            if (matrixCell.ReportItems[0].Name.Length == 0)
            {
                itemDesigner.InitializeComponentDefaults();
            }
            return new Cell(itemDesigner, startingRow, rowSpan, startingColumn, columnSpan, designation);
        }

        /// <summary>
        /// Builds a cell with the default designation; subtotal cells are marked afterwards by
        /// InitializeGridData.
        /// </summary>
        private Cell CreateGridCell(IRdlContainer matrixCell, int startingRow, int rowSpan, int startingColumn, int columnSpan)
        {
            return CreateGridCell(matrixCell, startingRow, rowSpan, startingColumn, columnSpan, Cell.Designation.Default);
        }

        /// <summary>
        /// The row header's starting column picks the grouping.
        /// </summary>
        private DynamicColumnsRows GetDynamicRowsForCell(Cell cell)
        {
            // static row group does not have dynamic element -- but the controls can be reused in the matrix model
            return ReportItem.RowGroupings[cell.FirstColumn].DynamicRows;
        }

        /// <summary>
        /// The column header's starting row picks the grouping.
        /// </summary>
        private DynamicColumnsRows GetDynamicColumnsForCell(Cell cell)
        {
            // static column group does not have dynamic element -- but the controls can be reused in the matrix model
            return ReportItem.ColumnGroupings[cell.FirstRow].DynamicColumns;
        }

        /// <summary>
        /// Prefixes the matrix name and strips spaces. Example: for matrix "Matrix1" with 2 column
        /// groupings, an empty name gives "Matrix1_ColumnGroup3" and "Sales Region" gives
        /// "Matrix1_SalesRegion".
        /// </summary>
        private string GetDefaultColumnGroupName(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                groupName = string.Format("ColumnGroup{0}", ReportItem.ColumnGroupings.Count + 1);
            }
            return ReportItem.Name + "_" + groupName.Replace(" ", string.Empty);
        }

        /// <summary>
        /// Same rule for rows; e.g. an empty name with 1 existing row grouping gives "&lt;matrix
        /// name&gt;_RowGroup2".
        /// </summary>
        private string GetDefaultRowGroupName(string groupName)
        {
            if (string.IsNullOrEmpty(groupName))
            {
                groupName = string.Format("RowGroup{0}", ReportItem.RowGroupings.Count + 1);
            }
            return ReportItem.Name + "_" + groupName.Replace(" ", string.Empty);
        }

        /// <summary>
        /// The nested initializer writes into the DynamicColumns and Grouping objects the new
        /// ColumnGrouping already holds. The group expression is added to the existing
        /// GroupExpressions collection.
        /// </summary>
        private ColumnGrouping CreateColumnGrouping(ExpressionInfo groupExpression, string groupName)
        {
            var grouping = new ColumnGrouping
            {
                DynamicColumns = { Grouping = { Name = GetDefaultColumnGroupName(groupName), GroupExpressions = { groupExpression } } }
            };
            var item = CreateDefaultCellItem();
            item.Value = groupExpression;
            grouping.DynamicColumns.ReportItems.Add(item);
            // The header text box shows the group expression, and the header row gets the default
            // cell height.
            grouping.Height = DesignerCultureService.MatrixCellDefaultHeight;
            return grouping;
        }

        /// <summary>
        /// Row counterpart of CreateColumnGrouping; the header column gets the default cell width.
        /// </summary>
        private RowGrouping CreateRowGrouping(ExpressionInfo groupExpression, string groupName)
        {
            var grouping = new RowGrouping
            {
                DynamicRows = { Grouping = { GroupExpressions = { groupExpression }, Name = GetDefaultRowGroupName(groupName) } }
            };
            var item = CreateDefaultCellItem();
            item.Value = groupExpression;
            grouping.DynamicRows.ReportItems.Add(item);
            grouping.Width = DesignerCultureService.MatrixCellDefaultWidth;
            return grouping;
        }

        /// <summary>
        /// Creates one default cell per current matrix column, so the row must be made after the
        /// column count is final.
        /// </summary>
        private GrapeCity.QuaveRen.PageReportModel.MatrixRow CreateMatrixRow()
        {
            var row = new GrapeCity.QuaveRen.PageReportModel.MatrixRow();
            row.Height = DesignerCultureService.MatrixCellDefaultHeight;
            for (int i = 0; i < ReportItem.MatrixColumns.Count; ++i)
            {
                var cell = new MatrixCell();
                cell.ReportItems.Add(CreateDefaultCellItem());
                row.MatrixCells.Add(cell);
            }

            return row;
        }

        /// <summary>
        /// Static row or column with an empty label.
        /// </summary>
        private StaticRowColumn CreateStaticRowColumn()
        {
            return CreateStaticRowColumn( ExpressionInfo.FromString(string.Empty) );
        }

        /// <summary>
        /// Static rows and columns share one model type here: a single text box showing the label.
        /// </summary>
        private StaticRowColumn CreateStaticRowColumn(ExpressionInfo label)
        {
            var column = new StaticRowColumn();
            var item = CreateDefaultCellItem();
            item.Value = label;
            column.ReportItems.Add(item);
            return column;
        }

        /// <summary>
        /// First row grouping with static rows. New static rows join it.
        /// </summary>
        private RowGrouping FindStaticRowGroup()
        {
            foreach (var row in ReportItem.RowGroupings)
            {
                if (row.StaticRows != null && row.StaticRows.Count > 0)
                {
                    return row;
                }
            }

            return null;
        }

        /// <summary>
        /// First column grouping with static columns. New static columns join it.
        /// </summary>
        private ColumnGrouping FindStaticColumnGroup()
        {
            foreach (var column in ReportItem.ColumnGroupings)
            {
                if (column.StaticColumns != null && column.StaticColumns.Count > 0)
                {
                    return column;
                }
            }

            return null;
        }

        /// <summary>
        /// Inserts a static column with its header label and a new cell in every matrix row, inside
        /// one transaction. A negative index appends the column. detailRow chooses the one detail
        /// cell that receives detailCellValue; -1 sets none.
        /// </summary>
        private void InsertStaticColumn(int index, ExpressionInfo label, int detailRow, ExpressionInfo detailCellValue, string dataSetName)
        {
            StartTransaction();
            try
            {
                // The dataset name is adopted only when the matrix has none.
                if (string.IsNullOrEmpty(ReportItem.DataSetName))
                {
                    ReportItem.DataSetName = dataSetName;
                }
                var grouping = FindStaticColumnGroup();
                var changedItemHeight = DesignerCultureService.ZeroLength;
                // With no static column grouping yet, one is made. A lone dynamic grouping without
                // a subtotal and with an empty expression is turned into it in place. Otherwise a
                // new grouping row is added, making the matrix taller by the default cell height.
                if (grouping == null)
                {
                    // The matrix consists of just single dynamic column group
                    // with empty grouping, so we need insert new static column
                    // instead of allocate new one
                    if (ReportItem.ColumnGroupings.Count == 1 && ReportItem.ColumnGroupings[0].DynamicColumns.Subtotal == null)
                    {
                        // Reusing the grouping destroys its dynamic header item, so the header row
                        // keeps its height and changedItemHeight stays zero.
                        var currentGrouping = ReportItem.ColumnGroupings[0].DynamicColumns.Grouping;
                        if (currentGrouping.GroupExpressions == null || (currentGrouping.GroupExpressions.Count == 1 && Utils.IsEmptyExpression(currentGrouping.GroupExpressions[0])))
                        {
                            grouping = ReportItem.ColumnGroupings[0];
                            if (grouping.DynamicColumns.ReportItems.Count > 0)
                            {
                                Utils.DestroyRecursively(GetDesignerHost(), grouping.DynamicColumns.ReportItems[0], null, true);
                            }
                            grouping.DynamicColumns.ReportItems.Clear();
                        }
                        else
                        {
                            grouping = new ColumnGrouping();
                            grouping.Height = DesignerCultureService.MatrixCellDefaultHeight;
                            changedItemHeight = grouping.Height;
                            ReportItem.ColumnGroupings.Add(grouping);
                        }
                    }
                    else
                    {
                        grouping = new ColumnGrouping();
                        grouping.Height = DesignerCultureService.MatrixCellDefaultHeight;
                        changedItemHeight = grouping.Height;
                        ReportItem.ColumnGroupings.Add(grouping);
                    }
                    // A first, empty static column is added before the new labelled one.
                    grouping.StaticColumns.Add(CreateStaticRowColumn());
                }
                // label on column header
                var column = CreateStaticRowColumn(label);
                // Example: a negative index appends the column and takes the position Add returns.
                // Index 1 inserts before the current second static column, and the same index
                // places the new cells in each matrix row.
                if (index < 0)
                {
                    index = grouping.StaticColumns.Add(column);
                }
                else
                {
                    grouping.StaticColumns.Insert(index, column);
                }

                // Collects the new detail text boxes so they become the selection afterwards.
                var changed = new List<GrapeCity.QuaveRen.PageReportModel.TextBox>();
                // items in the row
                for (int i = 0; i < ReportItem.MatrixRows.Count; ++i)
                {
                    var tableCell = new MatrixCell();
                    var textbox = CreateDefaultCellItem();

                    if (detailRow == i)
                    {
                        // if added in details -- set the value to the specified value 
                        textbox.Value = detailCellValue;
                    }
                    // if added in header, detailRow will be -1
                    tableCell.ReportItems.Add(textbox);
                    // Each row gets its new cell at the same index as the static column.
                    ReportItem.MatrixRows[i].MatrixCells.Insert(index, tableCell);
                    changed.Add(textbox);
                }
                // width from the row
                var dataColumn = new GrapeCity.QuaveRen.PageReportModel.MatrixColumn();
                // MatrixColumns only grows at the end with the default width, so the widths stay
                // positional by count rather than by insert index.
                dataColumn.Width = DesignerCultureService.MatrixCellDefaultWidth;
                var changedItemsWidth = dataColumn.Width;
                ReportItem.MatrixColumns.Add(dataColumn);
                // With a subtotal column, that column grows by the same width, so the matrix
                // widens twice the new column's width.
                if (GetHasSubtotalColumn())
                {
                    changedItemsWidth += dataColumn.Width;
                }

                // Same order as other edits: rebuild, reset, select, then resize.
                InitializeGridData();
                gridUI.Reset(true);
                SelectionService.SetSelectedComponents(changed.ToArray(), SelectionTypes.Replace);
                gridUI.AdjustSize(changedItemsWidth, changedItemHeight);
            }
            finally
            {
                // The transaction end flag is true only when the matrix still fits within
                // MaximalSize.
                var size = MaximalSize;
                this.EndTransaction(size.Width >= ComponentWidth && size.Height >= ComponentHeight);
            }
        }

        /// <summary>
        /// Row counterpart of InsertStaticColumn. It inserts a static row with its label and a new
        /// matrix row at the same index. detailColumn chooses the detail cell that receives
        /// detailCellValue.
        /// </summary>
        private void InsertStaticRow(int index, ExpressionInfo label, int detailColumn, ExpressionInfo detailCellValue, string dataSetName)
        {
            StartTransaction();
            try
            {
                // The dataset name is adopted only when the matrix has none.
                if (string.IsNullOrEmpty(ReportItem.DataSetName))
                {
                    ReportItem.DataSetName = dataSetName;
                }
                // When no static row grouping exists, a lone empty dynamic row grouping without a
                // subtotal is reused. Otherwise a new grouping column is added, widening the
                // matrix by the default cell width.
                var grouping = FindStaticRowGroup();
                var changedItemsWidth = DesignerCultureService.ZeroLength;
                if (grouping == null)
                {
                    // The matrix consists of just single dynamic row group
                    // with empty grouping, so we need insert new static row
                    // instead of allocate new one
                    if (ReportItem.RowGroupings.Count == 1 && ReportItem.RowGroupings[0].DynamicRows.Subtotal == null)
                    {
                        var currentGrouping = ReportItem.RowGroupings[0].DynamicRows.Grouping;
                        if (currentGrouping.GroupExpressions == null || (currentGrouping.GroupExpressions.Count == 1 && Utils.IsEmptyExpression(currentGrouping.GroupExpressions[0])))
                        {
                            grouping = ReportItem.RowGroupings[0];
                            if (grouping.DynamicRows.ReportItems.Count > 0)
                            {
                                Utils.DestroyRecursively(GetDesignerHost(), grouping.DynamicRows.ReportItems[0], null, true);
                            }
                            grouping.DynamicRows.ReportItems.Clear();
                        }
                        else
                        {
                            grouping = new RowGrouping();
                            grouping.Width = DesignerCultureService.MatrixCellDefaultWidth;
                            changedItemsWidth = grouping.Width;
                            ReportItem.RowGroupings.Add(grouping);
                        }
                    }
                    else
                    {
                        grouping = new RowGrouping();
                        grouping.Width = DesignerCultureService.MatrixCellDefaultWidth;
                        changedItemsWidth = grouping.Width;
                        ReportItem.RowGroupings.Add(grouping);
                    }
                    // A first, empty static row is added before the new labelled one.
                    grouping.StaticRows.Add(CreateStaticRowColumn());
                }

                // A negative index appends; otherwise the static row and the matrix row share the
                // insert index.
                var row = CreateStaticRowColumn(label);
                if (index < 0)
                {
                    index = grouping.StaticRows.Add(row);
                }
                else
                {
                    grouping.StaticRows.Insert(index, row);
                }

                // items
                var matrixRow = CreateMatrixRow();
                // Only a detail column within the new row's cells whose cell holds a single text
                // box gets the value.
                if (detailColumn >= 0 && detailColumn < matrixRow.MatrixCells.Count)
                {
                    // if added in details set the value to the specified value
                    if (matrixRow.MatrixCells[detailColumn].ReportItems.Count == 1)
                    {
                        if (matrixRow.MatrixCells[detailColumn].ReportItems[0] is GrapeCity.QuaveRen.PageReportModel.TextBox detailItem)
                        {
                            detailItem.Value = detailCellValue;
                        }
                    }
                }
                // With a subtotal row, that row grows by the same height, so the matrix grows
                // twice the new row's height.
                var changedItemsHeight = matrixRow.Height;

                ReportItem.MatrixRows.Insert(index, matrixRow);
                if (GetHasSubtotalRow())
                {
                    changedItemsHeight += matrixRow.Height;
                }

                InitializeGridData();
                gridUI.Reset(true);
                // The first cell of the new matrix row is selected.
                SelectionService.SetSelectedComponents(new object[] { matrixRow.MatrixCells[0].ReportItems[0] }, SelectionTypes.Replace);
                gridUI.AdjustSize(changedItemsWidth, changedItemsHeight);
            }
            finally
            {
                // The transaction end flag is true only when the matrix still fits within
                // MaximalSize.
                var size = MaximalSize;
                this.EndTransaction(size.Width >= ComponentWidth && size.Height >= ComponentHeight);
            }
        }

        /// <summary>
        /// Inserts an empty dynamic column grouping inside its own transaction.
        /// </summary>
        private void InsertColumnGroup(int index)
        {
            InsertColumnGroup(index, ExpressionInfo.FromString(string.Empty), ExpressionInfo.FromString(string.Empty), string.Empty, true);
        }

        /// <summary>
        /// Empty dynamic column grouping, with the caller choosing whether a transaction is opened.
        /// </summary>
        private void InsertColumnGroup(int index, bool useTransaction)
        {
            InsertColumnGroup(index, ExpressionInfo.FromString(string.Empty), ExpressionInfo.FromString(string.Empty), string.Empty, useTransaction);
        }

        /// <summary>
        /// Opens a ComponentUpdate scope for the matrix. It must be closed by EndComponentUpdate,
        /// which fails if no scope is open because the field is then null.
        /// </summary>
        private void StartComponentUpdate()
        {
            _componentUpdate = new ComponentUpdate(Component);
        }

        /// <summary>
        /// Disposes the scope and clears the field, so IComponentUpdateProvider then reports null.
        /// </summary>
        private void EndComponentUpdate()
        {
            _componentUpdate.Dispose();
            _componentUpdate = null;
        }

        /// <summary>
        /// Inserts a dynamic column grouping at the index and grows the matrix by the new header
        /// height. A transaction is opened only when useTransaction is true.
        /// </summary>
        private void InsertColumnGroup(int index, ExpressionInfo groupExpression, ExpressionInfo label, string dataSetName, bool useTransaction)
        {
            if (useTransaction) StartTransaction();
            try
            {
                if (string.IsNullOrEmpty(ReportItem.DataSetName))
                {
                    ReportItem.DataSetName = dataSetName;
                }

                // A non-empty label becomes the grouping name; an empty one gets a numbered
                // default name.
                var grouping = CreateColumnGrouping(groupExpression, Utils.IsEmptyExpression(label) ? string.Empty : label.Expression);
                ReportItem.ColumnGroupings.Insert(index, grouping);

                InitializeGridData();
                gridUI.Reset(true);
                SelectionService.SetSelectedComponents(new object[] { grouping.DynamicColumns.ReportItems[0] }, SelectionTypes.Replace);
                // The new header's text box is selected before the height change.
                gridUI.AdjustHeight(grouping.Height);
            }
            finally
            {
                if (useTransaction)
                {
                    // The transaction end flag is true only when the matrix still fits within
                    // MaximalSize.
                    var size = MaximalSize;
                    this.EndTransaction(size.Width >= ComponentWidth && size.Height >= ComponentHeight);
                }
            }
        }

        /// <summary>
        /// Inserts an empty dynamic row grouping inside its own transaction.
        /// </summary>
        private void InsertRowGroup(int index)
        {
            InsertRowGroup(index, ExpressionInfo.FromString(string.Empty), ExpressionInfo.FromString(string.Empty), string.Empty, true);
        }

        /// <summary>
        /// Empty dynamic row grouping, with the caller choosing whether a transaction is opened.
        /// </summary>
        private void InsertRowGroup(int index, bool useTransaction)
        {
            InsertRowGroup(index, ExpressionInfo.FromString(string.Empty), ExpressionInfo.FromString(string.Empty), string.Empty, useTransaction);
        }

        /// <summary>
        /// Row counterpart of the column-group insert; the matrix widens by the new header column's
        /// width.
        /// </summary>
        private void InsertRowGroup(int index, ExpressionInfo groupExpression, ExpressionInfo label, string dataSetName, bool useTransaction)
        {
            if (useTransaction) StartTransaction();
            try
            {
                if (string.IsNullOrEmpty(ReportItem.DataSetName))
                {
                    ReportItem.DataSetName = dataSetName;
                }

                // A non-empty label becomes the grouping name; an empty one gets a numbered
                // default name.
                var grouping = CreateRowGrouping(groupExpression, Utils.IsEmptyExpression(label) ? string.Empty : label.Expression);
                ReportItem.RowGroupings.Insert(index, grouping);

                InitializeGridData();
                gridUI.Reset(true);
                SelectionService.SetSelectedComponents(new object[] { grouping.DynamicRows.ReportItems[0] }, SelectionTypes.Replace);
                // The new header's text box is selected before the width change.
                gridUI.AdjustWidth(grouping.Width);
            }
            finally
            {
                if (useTransaction)
                {
                    var size = MaximalSize;
                    this.EndTransaction(size.Width >= ComponentWidth && size.Height >= ComponentHeight);
                }
            }
        }
        #endregion // Cell Creators

        #region Auxilliary Methods

        /// <summary>
        /// Kind of grid cell, decided by its position. Invalid means no usable cell is selected.
        /// </summary>
        internal enum MatrixCellType
        {
            Invalid, Details, Corner, DynamicColumnGroup, StaticColumnGroup, DynamicRowGroup, StaticRowGroup
        }

        /// <summary>
        /// Variant for callers that need only the kind.
        /// </summary>
        internal MatrixCellType GetSelectedCellType()
        {
            Cell selectedCell;
            return GetSelectedCellType(out selectedCell);
        }

        /// <summary>
        /// Invalid when the grid is not built, gridUI does not exist, the primary selection is not
        /// a report item, or no cell holds it. Each case except the first traces a warning.
        /// </summary>
        private MatrixCellType GetSelectedCellType(out Cell selectedCell)
        {
            selectedCell = null;
            if (_matrixColumns == null || _matrixRows == null)
            {
                return MatrixCellType.Invalid;
            }

            if (gridUI == null)
            {
                Trace.TraceWarning("GetSelectedCellType called before grid ui has been initialized for the matrix");
                return MatrixCellType.Invalid;
            }

            var reportItem = SelectionService.PrimarySelection as ReportItem;
            if (reportItem == null)
            {
                Trace.TraceWarning("Unexpeted object '{0}' in matrix cell?", Convert.ToString(SelectionService.PrimarySelection));
                return MatrixCellType.Invalid;
            }

            // The cell is looked up through the grid UI by the selected item.
            selectedCell = gridUI.GetIemCell(reportItem);
            if (selectedCell == null)
            {
                Trace.TraceWarning("Failed to find cell with the report item");
                return MatrixCellType.Invalid;
            }

            return GetCellType(selectedCell);
        }

        /// <summary>
        /// Classifies by position against the grouping counts. Example: with 1 row grouping and 2
        /// column groupings, cells in rows 0–1 and column 0 are corner. Rows 0–1 from column 1 on
        /// are column headers; column 0 from row 2 on are row headers; the rest are details.
        /// </summary>
        private MatrixCellType GetCellType(Cell cell)
        {
            if (cell.FirstColumn < ReportItem.RowGroupings.Count && cell.FirstRow < ReportItem.ColumnGroupings.Count)
            {
                return MatrixCellType.Corner;
            }
            if (cell.FirstColumn >= ReportItem.RowGroupings.Count && cell.FirstRow < ReportItem.ColumnGroupings.Count)
            {
                // With no static column grouping anywhere every header is dynamic. Otherwise it
                // depends on whether the grouping in that header row has static columns.
                if (!HasStaticColumnGroups)
                {
                    return MatrixCellType.DynamicColumnGroup;
                }

                return ReportItem.ColumnGroupings[cell.FirstRow].StaticColumns == null || ReportItem.ColumnGroupings[cell.FirstRow].StaticColumns.Count <= 0 ? MatrixCellType.DynamicColumnGroup : MatrixCellType.StaticColumnGroup;
            }
            // Row headers follow the same test against the grouping in that column.
            if (cell.FirstRow >= ReportItem.ColumnGroupings.Count && cell.FirstColumn < ReportItem.RowGroupings.Count)
            {
                if (!HasStaticRowGroups)
                {
                    return MatrixCellType.DynamicRowGroup;
                }

                return ReportItem.RowGroupings[cell.FirstColumn].StaticRows == null || ReportItem.RowGroupings[cell.FirstColumn].StaticRows.Count <= 0 ? MatrixCellType.DynamicRowGroup : MatrixCellType.StaticRowGroup;
            }

            // Detail cells also cover the subtotal cells that lie beyond both header areas.
            return MatrixCellType.Details;
        }

        /// <summary>
        /// Each of these checks looks up the selected cell and its kind again.
        /// </summary>
        private bool IsDynamicColumnGroupCell()
        {
            return GetSelectedCellType() == MatrixCellType.DynamicColumnGroup;
        }

        private bool IsDynamicRowGroupCell()
        {
            return GetSelectedCellType() == MatrixCellType.DynamicRowGroup;
        }

        private bool IsStaticColumnGroupCell()
        {
            return GetSelectedCellType() == MatrixCellType.StaticColumnGroup;
        }

        private bool IsStaticRowGroupCell()
        {
            return GetSelectedCellType() == MatrixCellType.StaticRowGroup;
        }
        #endregion // Auxilliary Methods


        #region IComponentUpdateProvider Members

        /// <summary>
        /// Non-null only inside a StartComponentUpdate scope.
        /// </summary>
        ComponentUpdate IComponentUpdateProvider.ComponentUpdate
        {
            get { return _componentUpdate; }
        }

        #endregion
    }
}
