/*
 * Builds the ribbon groups for inserting tables, pivot tables, comments, links, slicers,
 * sparklines, illustrations, text, symbols and charts, and keeps their enabled state in step with
 * the spreadsheet. The Add and Create methods build each group's items, giving each a command name
 * and parameter that later reach handlers such as ShowTableDialog, InsertSlicer,
 * ShowSparklineSettings or PerformBuiltInAction. The Update methods and SetTabGroupsEnabled work
 * out the enabled flags from shared control state: the active worksheet, its protection mode, the
 * selection, pinned rows or columns and read-only mode. They must run again whenever that state
 * changes. The table and pivot table handlers store the command in the dialog's Tag and report
 * success from their FormClosed handlers.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using DcChartType = FarPoint.Win.Chart.Design.ChartType;
using Worksheet = GrapeCity.Spreadsheet.Worksheet;

// ReSharper disable once CheckNamespace
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        /// <summary>
        /// True only when the cascade sparkline type can be resolved by name at run time. Passing
        /// false to Type.GetType makes a missing assembly or type yield null instead of throwing,
        /// so this check is cheap to repeat and decides whether the extra sparkline gallery is
        /// built.
        /// </summary>
        private bool HasCascadeSparkline
        {
            get
            {
                return System.Type.GetType(
                    "GrapeCity.Spreadsheet.DataVisualization.VisualFunctions.CascadeSparklineFunction, GrapeCity.Spreadsheet.DataVisualization",
                    false) != null;
            }
        }

        /// <summary>
        /// Works out two separate flags, one for the Table item and one for the PivotTable item,
        /// then enables the Tables group if either is on. Does nothing when the tab has no group
        /// named Tables.
        /// </summary>
        private void UpdateTableGroup(global::RibbonTabItem tab)
        {
            int index = tab.Groups.IndexOf("Tables");
            if (index >= 0)
            {
                var worksheet = ActiveWorksheet;
                bool tableEnabled, pivotTableEnabled;
                // Macro sheets, a missing active sheet and read-only mode turn both items off in
                // the final else branch.
                if (worksheet != null && ((ISheet)worksheet).Type != WorksheetType.Macro && !IsReadOnlyMode)
                {
                    FarPoint.Win.Spread.SpreadView spreadView = this.spreadControl.GetRootWorkbook();
                    bool hasPinned = spreadView.IsPinnedColumnAvailable() || spreadView.IsPinnedRowAvailable();
                    // Any pinned column or pinned row blocks both items. Otherwise editing is
                    // allowed when the sheet is unprotected, when AllowEditing is set, or when
                    // layout editing is allowed and sorting is not.
                    bool canEdit = !hasPinned &&
                              (worksheet.ProtectionMode == ProtectionMode.None || AllowEditing ||
                               CanEditLayout && !AllowSorting);
                    pivotTableEnabled = canEdit;
                    tableEnabled = canEdit;
                    if (tableEnabled && !IsReadOnlyMode)
                    {
                        // Both items need a non-empty sheet and at most one selection range. A
                        // multi-range selection or a sheet with zero rows or columns falls to the
                        // else branch that turns both off.
                        if (((WorksheetBase)worksheet).RowCount > 0 && ((WorksheetBase)worksheet).ColumnCount > 0 &&
                            worksheet.View.SelectionCount <= 1)
                        {
                            // When the active cell lies in an existing table, Table is turned off
                            // but PivotTable keeps the canEdit value.
                            if (this.ActiveTable == null)
                            {
                                Reference reference;
                                // SelectionCount can only be 0 or 1 here, because the enclosing
                                // check rejects anything larger.
                                switch (worksheet.View.SelectionCount)
                                {
                                    // With no selection range at all, both items are enabled
                                    // without further checks.
                                    case 0:
                                        tableEnabled = pivotTableEnabled = true;
                                        break;
                                    // A single range is clipped to the sheet's accessible area
                                    // before the table lookup, so the query never sees cells
                                    // outside it.
                                    case 1:
                                        reference = worksheet.View.GetSelection(0);
                                        ((WorksheetBase)worksheet).RefineAccessibleRangeReference(ref reference);
                                        pivotTableEnabled = !IsFilterDisabled;
                                        // Table is offered only if no existing table is returned
                                        // for the selected rectangle. For example, selecting A1:C5
                                        // on a sheet whose only table is at E1:F9 returns an empty
                                        // array, so Table stays enabled, as long as filtering is
                                        // allowed.
                                        tableEnabled = !IsFilterDisabled && worksheet.Tables.Query
                                            (
                                                reference.Row,
                                                reference.Column,
                                                reference.Row2,
                                                reference.Column2,
                                                true
                                            )
                                            .Length == 0;
                                        break;
                                }
                            }
                            else
                            {
                                tableEnabled = false;
                            }
                        }
                        else
                        {
                            tableEnabled = pivotTableEnabled = false;
                        }
                    }
                }
                else
                {
                    tableEnabled = pivotTableEnabled = false;
                }

                var tablesGroup = tab.Groups[index];
                // Assigns the group's Enabled and tests it in one step. Item states are refreshed
                // only when the group is on; a disabled group leaves its items as they were.
                if (tablesGroup.Enabled = tableEnabled || pivotTableEnabled)
                {
                    this.SetNamedItemEnabled(tablesGroup.Items, "Table", tableEnabled, null);
                    this.SetNamedItemEnabled(tablesGroup.Items, "PivotTable", pivotTableEnabled, null);
                }
            }
        }

        /// <summary>
        /// Sets the Links, Sparklines, Symbols, Illustrations, Text and Charts groups by name in
        /// one pass, using flags computed once before the loop. ActiveWorksheet is used without a
        /// null check, so callers must have an active sheet.
        /// </summary>
        void UpdateGroupStates(global::RibbonTabItem tab)
        {
            Worksheet worksheet = ActiveWorksheet;
            // Unlike the Tables check, AllowEditing is not part of canEdit here. Groups that
            // accept it combine it separately as allowEditing.
            bool canEdit = worksheet.ProtectionMode == ProtectionMode.None || CanEditLayout && !AllowSorting;
            bool hasSelection = HasSelection;
            bool isWorksheet = ((ISheet)worksheet).Type == WorksheetType.Worksheet;
            bool allowEditing = AllowEditing;
            FarPoint.Win.Spread.SheetView sheetView = this.spreadControl.ActiveSheet;
            FarPoint.Win.Spread.SpreadView spreadView = this.spreadControl.GetRootWorkbook();
            bool hasPinned = spreadView.IsPinnedColumnAvailable() || spreadView.IsPinnedRowAvailable();
            bool isChartEnhanced = IsChartEnhanced;
            foreach (global::RibbonGroup2 group in tab.Groups)
            {
                switch (group.Name)
                {
                    case "Links":
                        {
                            // The flags come from the selected shapes. Links stay off when any bit
                            // of the mask 68 is set, and also while a windowless object is active
                            // or a chart is in enhanced mode.
                            int shapeFlags = this.GetShapeFlags(SelectedShapes2);
                            bool enabled = !isChartEnhanced && (shapeFlags & 68) == 0 &&
                                           hasSelection && canEdit && isWorksheet &&
                                           this.spreadControl.ActiveWindowlessObject == null;
                            group.Enabled = enabled;
                            // The Link item has one more condition than its group: it stays off
                            // while filtering is disabled, even when the group is on.
                            SetNamedItemEnabled(group.Items, "Link", enabled && !IsFilterDisabled, null);
                            break;
                        }
                    case "Sparklines":
                        {
                            // Sparklines are refused while the sheet view uses mapped indexes. The
                            // group also needs a plain worksheet and not read-only mode.
                            bool enabled = !sheetView.IsMappedIndexes() && hasSelection && (canEdit || allowEditing);
                            group.Enabled = enabled && isWorksheet && !IsReadOnlyMode;
                            break;
                        }
                    case "Symbols":
                        group.Enabled = !isChartEnhanced && hasSelection && canEdit && isWorksheet && !hasPinned;
                        break;
                    case "Illustrations":
                        {
                            // Gate for the whole group. Non-worksheet sheets pass without a
                            // selection, and an Objects lock on the worksheet counts as
                            // permission. If this fails, the items below are left untouched.
                            group.Enabled = (!isWorksheet || hasSelection) &&
                                            (allowEditing || canEdit ||
                                             IsWorksheetLocked(worksheet, WorksheetLocks.Objects)) &&
                                            !hasPinned;
                            if (!group.Enabled)
                            {
                                break;
                            }

                            // Stays true when there is no Camera button, so a missing Camera item
                            // can never by itself switch the group off at the next step.
                            bool cameraEnabled = true;
                            global::ButtonControl cameraButton;
                            if (RibbonItemCollection.TryFindByName(group.Items, "Camera", out cameraButton))
                            {
                                bool enabled = isWorksheet && !IsReadOnlyMode;
                                cameraEnabled = enabled;
                                cameraButton.Enabled = enabled;
                            }

                            // Shapes and Picture are allowed when editing is possible, when
                            // objects are locked, or when the enhanced shape engine feature is
                            // off. Enhanced chart mode always blocks them.
                            bool shapesEnabled = !isChartEnhanced &&
                                                 (canEdit || IsWorksheetLocked(worksheet, WorksheetLocks.Objects) ||
                                                  !this.Spread.Features.EnhancedShapeEngine);
                            // Recomputes the group's Enabled from the two item flags. The group
                            // stays on if either Camera or Shapes/Picture can be used, and the
                            // remaining items are set only in that case.
                            if (!(group.Enabled = shapesEnabled || cameraEnabled))
                            {
                                break;
                            }

                            global::RibbonGallery2 shapesGallery;
                            if (RibbonItemCollection.TryFindByName(group.Items, "Shapes", out shapesGallery))
                            {
                                shapesGallery.Enabled = shapesEnabled;
                            }

                            global::RibbonItem2 pictureItem;
                            // Picture is optional. Without it the case simply ends.
                            if (!RibbonItemCollection.TryFindByName(group.Items, "Picture", out pictureItem))
                            {
                                break;
                            }

                            pictureItem.Enabled = shapesEnabled;
                        }
                        break;
                    case "Text":
                        group.Enabled = !isChartEnhanced && (!isWorksheet || hasSelection) &&
                                        (allowEditing || canEdit ||
                                         IsWorksheetLocked(worksheet, WorksheetLocks.Objects)) &&
                                        !hasPinned;
                        break;
                    case "Charts":
                        // Charts need an unpinned plain worksheet. Past this check, the group
                        // depends only on a selection and on one of the edit permissions.
                        if (!isWorksheet || hasPinned)
                        {
                            group.Enabled = false;
                            break;
                        }

                        group.Enabled = (!isWorksheet || hasSelection) &&
                                        (canEdit || allowEditing ||
                                         IsWorksheetLocked(worksheet, WorksheetLocks.Objects));
                        break;
                }
            }
        }

        /// <summary>
        /// The Comments group is enabled only on a non-empty plain worksheet, outside read-only
        /// mode and with nothing pinned. The comment at the active cell then decides.
        /// </summary>
        void UpdateCommentsGroup(global::RibbonTabItem tab)
        {
            int index = tab.Groups.IndexOf("Comments");
            if (index >= 0)
            {
                FarPoint.Win.Spread.SpreadView spreadView = this.spreadControl.GetRootWorkbook();
                bool hasPinned = spreadView.IsPinnedColumnAvailable() || spreadView.IsPinnedRowAvailable();
                Worksheet worksheet = ActiveWorksheet;
                bool enabled = false;
                if (((ISheet)worksheet).Type == WorksheetType.Worksheet &&
                    ((WorksheetBase)worksheet).RowCount > 0 &&
                    ((WorksheetBase)worksheet).ColumnCount > 0 && !IsReadOnlyMode && !hasPinned)
                {
                    CommentBase cellNote = ActiveComment;
                    // Cases not listed leave enabled false. This covers any other comment type,
                    // and also no comment while the active cell already holds a non-empty note.
                    switch (cellNote)
                    {
                        // No comment object and no note text: a new comment can be added here.
                        case null when string.IsNullOrEmpty(this.spreadControl.ActiveSheet.ActiveCell.Note):
                            enabled = true;
                            break;
                        // A threaded comment keeps the group on, because replies can be added to
                        // the existing thread.
                        case ThreadedComment _:
                            enabled = true;
                            break;
                    }
                }

                tab.Groups[index].Enabled = enabled;
            }
        }

        /// <summary>
        /// Sets only the Slicer item; the Filters group's own Enabled is not changed here.
        /// </summary>
        void UpdateFiltersGroup(global::RibbonTabItem tab)
        {
            int index = tab.Groups.IndexOf("Filters");
            if (index >= 0)
            {
                Worksheet worksheet = ActiveWorksheet;
                // A slicer needs an unprotected sheet and an active table for it to filter.
                bool enabled = worksheet != null &&
                          worksheet.ProtectionMode == ProtectionMode.None &&
                          ActiveTable != null;
                this.SetNamedItemEnabled(tab.Groups[index].Items, "Slicer", enabled, null);
            }
        }

        /// <summary>
        /// Adds the Comments group only when HasShapeSelection is true. Its single button runs
        /// InsertComment with the built-in note-add action as parameter, which PerformBuiltInAction
        /// can cast and execute.
        /// </summary>
        void AddCommentsGroup(RibbonTab tab, ComponentResourceManager resources)
        {
            if (HasShapeSelection)
            {
                var group = new RibbonGroup("Comments");
                group.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.Comments);
                var buttonComment = new RibbonButton("Comment");
                buttonComment.LargeIcon = true;
                buttonComment.CommandName = "InsertComment";
                buttonComment.CommandParameter = FarPoint.Win.Spread.SpreadView.BuiltInAction.Actions.
                    CellNoteAdd;
                group.Add(buttonComment);
                tab.Groups.Add(group);
            }
        }

        /// <summary>
        /// Adds the Links group only when CanMergeCells is true. Its Link button carries no
        /// parameter, and UpdateGroupStates sets its enabled state later.
        /// </summary>
        void AddLinksGroup(RibbonTab tab, ComponentResourceManager resources)
        {
            if (CanMergeCells)
            {
                var group = new RibbonGroup("Links");
                var buttonLink = new RibbonButton("Link");
                buttonLink.LargeIcon = true;
                buttonLink.CommandName = "CreateLink";
                group.Add(buttonLink);
                tab.Groups.Add(group);
            }
        }

        /// <summary>
        /// Adds the Filters group only when HasShapeSelection is true. Its Slicer button is later
        /// enabled by UpdateFiltersGroup.
        /// </summary>
        void AddFiltersGroup(RibbonTab tab, ComponentResourceManager resources)
        {
            if (HasShapeSelection)
            {
                var group = new RibbonGroup("Filters");
                group.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.InsertFilters);
                var buttonSlicer = new RibbonButton("Slicer");
                buttonSlicer.LargeIcon = true;
                buttonSlicer.CommandName = "InsertSlicer";
                group.Add(buttonSlicer);
                tab.Groups.Add(group);
            }
        }

        /// <summary>
        /// Opens the slicer dialog for the active table and returns true only when the user
        /// confirms with OK. Cancelling leaves the ribbon state unchanged and returns false.
        /// </summary>
        bool InsertSlicer(BuiltInCommands command, object parameter)
        {
            FarPoint.Win.Spread.RalraNo spread = this.spreadControl;
            Worksheet worksheet = ActiveWorksheet;
            ITable table = ActiveTable;
            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
            // Anchor at the top-left visible cell of viewport 0, with zero offset inside that
            // cell.
            var topLeft = new GrapeCity.Spreadsheet.Drawing.AnchorPoint(spread.GetViewportTopRow(0), 0,
                spread.GetViewportLeftColumn(0), 0);
            double x, y;
            // Measures the drawing distance from the sheet origin to that anchor with scale
            // factors of 1. The result, truncated to whole pixels, becomes the dialog's suggested
            // slicer location, so the new slicer starts in view even when the sheet is scrolled.
            drawing.GetDistance(ref GrapeCity.Spreadsheet.Drawing.AnchorPoint.Origin, ref topLeft, out x, out y, 1,
                1);
            var location = new System.Drawing.Point((int) x, (int) y);
            var slicerForm = new FarPoint.Win.Spread.SlicerInsertForm(table, location);
            slicerForm.StartPosition = FormStartPosition.CenterParent;
            // The dialog is modal and owned by the top-level form, so this call blocks until the
            // user closes it.
            if (slicerForm.ShowDialog(this.TopLevelControl) == DialogResult.OK)
            {
                SetRibbonState(global::RibbonStateFlags.Slicer);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Applies a blanket enabled state to every group of a tab, based on the interaction state.
        /// </summary>
        void SetTabGroupsEnabled(RibbonTab tab, global::InteractionState state)
        {
            switch (state)
            {
                // Restricted mode keeps only Symbols usable. Every other group is disabled.
                case global::InteractionState.Restricted:
                    foreach (RibbonGroup group in tab.Groups)
                    {
                        if (group.Name != "Symbols")
                        {
                            group.Enabled = false;
                        }
                    }

                    break;
                // Read-only mode disables every group, Symbols included.
                case global::InteractionState.ReadOnly:
                    foreach (RibbonGroup group in tab.Groups)
                    {
                        group.Enabled = false;
                    }

                    break;
                // Any other state enables every group first. The finer, per-group rules are
                // applied only if the tab is currently selected and RefreshTab runs.
                default:
                    foreach (RibbonGroup group in tab.Groups)
                    {
                        group.Enabled = true;
                    }

                    if (tab.Selected)
                    {
                        RefreshTab(tab, true);
                    }

                    break;
            }
        }

        /// <summary>
        /// Runs a built-in spreadsheet action through the undo manager and returns Perform's
        /// result.
        /// </summary>
        bool PerformBuiltInAction(BuiltInCommands command, object parameter)
        {
            // The parameter must be a boxed BuiltInAction.Actions value, such as the one set on
            // the Comment button; any other type makes this cast throw.
            var action = FarPoint.Win.Spread.SpreadView.BuiltInAction.CreateAction(
                (FarPoint.Win.Spread.SpreadView.BuiltInAction.Actions) parameter, null);
            return this.spreadControl.UndoManager.Perform(action);
        }

        /// <summary>
        /// Only creates the pivot table dialog and wires its close handler. The false return means
        /// the command is not reported as executed here; success is raised from
        /// OnPivotTableDialogClosed.
        /// </summary>
        bool ShowPivotTableDialog(BuiltInCommands command, object parameter)
        {
            Form dialog = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreatePivotTable(this.spreadControl);
            // The command and parameter ride on the dialog's Tag so the close handler can report
            // them without keeping any state on the ribbon.
            dialog.Tag = new Tuple<BuiltInCommands, object>(command, parameter);
            dialog.FormClosed += this.OnPivotTableDialogClosed;
            return false;
        }

        /// <summary>
        /// Sets the PivotTable ribbon state however the dialog closed. The command is raised as
        /// executed only when the dialog result is OK.
        /// </summary>
        void OnPivotTableDialogClosed(object sender, FormClosedEventArgs e)
        {
            SetRibbonState(global::RibbonStateFlags.PivotTable);
            var dialog = (Form) sender;
            if (dialog.DialogResult == DialogResult.OK)
            {
                // Reads the tuple stored by ShowPivotTableDialog; the cast relies on that method
                // having set Tag.
                var commandInfo = (Tuple<BuiltInCommands, object>) dialog.Tag;
                RaiseCommandExecuted(new ExecuteCommandEventArgs(commandInfo.Item1.ToString(), commandInfo.Item2));
            }
        }

        /// <summary>
        /// Accepts either a (name, hasHeaders) tuple or any other value whose ToString gives the
        /// table name. A null parameter gives a null name and no headers.
        /// </summary>
        bool ShowTableDialog(BuiltInCommands command, object parameter)
        {
            string tableName;
            bool hasHeaders;
            switch (parameter)
            {
                // For ("Sales", true) the dialog gets name Sales with headers, and the parameter
                // is reduced to the string Sales. The executed event therefore reports only the
                // name.
                case Tuple<string, bool> tuple:
                    tableName = tuple.Item1;
                    hasHeaders = tuple.Item2;
                    parameter = tableName;
                    break;
                // Any non-tuple parameter is taken as the name and is treated as having no header
                // row.
                default:
                    tableName = parameter?.ToString();
                    hasHeaders = false;
                    break;
            }

            Form dialog = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.CreateTable(this.spreadControl, tableName, hasHeaders);
            // Same Tag hand-off as the pivot table dialog, read back by OnTableDialogClosed.
            dialog.Tag = new Tuple<BuiltInCommands, object>(command, parameter);
            dialog.FormClosed += this.OnTableDialogClosed;
            return false;
        }

        /// <summary>
        /// Sets the Table ribbon state on every close and raises CommandExecuted with the stored
        /// command and parameter only when the dialog result is OK.
        /// </summary>
        void OnTableDialogClosed(object sender, FormClosedEventArgs e)
        {
            SetRibbonState(global::RibbonStateFlags.Table);
            var dialog = (Form) sender;
            if (dialog.DialogResult == DialogResult.OK)
            {
                var commandInfo = (Tuple<BuiltInCommands, object>) dialog.Tag;
                RaiseCommandExecuted(new ExecuteCommandEventArgs(commandInfo.Item1.ToString(), commandInfo.Item2));
            }
        }

        /// <summary>
        /// With changeType false, builds plain buttons that run CreateSparkline. With true, builds
        /// three toggle buttons that run ChangeSparklineType and share one toggle group.
        /// </summary>
        RibbonGroup CreateSparklineGroup(bool changeType)
        {
            string commandName = changeType ? "ChangeSparklineType" : "CreateSparkline";
            var group = new RibbonGroup("Sparklines");
            group.ResourceKeyBase = "Insert";
            group.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.SparklinesLine);
            RibbonItemCollection items = group.Items;
            RibbonIconItem lineItem, columnItem, winLossItem;
            // The toggles share ToggleGroupName, so they behave as one exclusive set, and
            // CanDepress false stops the user from switching the checked one off by clicking it
            // again.
            if (changeType)
            {
                lineItem = new RibbonToggleButton("Line");
                ((RibbonToggleButton) lineItem).CanDepress = false;
                ((RibbonToggleButton) lineItem).ToggleGroupName = commandName;
                columnItem = new RibbonToggleButton("Column");
                ((RibbonToggleButton) columnItem).CanDepress = false;
                ((RibbonToggleButton) columnItem).ToggleGroupName = commandName;
                winLossItem = new RibbonToggleButton("WinLoss");
                ((RibbonToggleButton) winLossItem).CanDepress = false;
                ((RibbonToggleButton) winLossItem).ToggleGroupName = commandName;
            }
            else
            {
                lineItem = new RibbonButton("Line");
                columnItem = new RibbonButton("Column");
                winLossItem = new RibbonButton("WinLoss");
            }

            // Only the Line item is given a large icon.
            lineItem.CommandParameter = SparkType.Line;
            lineItem.LargeIcon = true;
            columnItem.CommandParameter = SparkType.Column;
            // The WinLoss item is bound to SparkType.ColumnStacked100.
            winLossItem.CommandParameter = SparkType.ColumnStacked100;
            items.Add(lineItem);
            items.Add(columnItem);
            items.Add(winLossItem);
            // The group is new, so its items are exactly the three just added, in the order Line,
            // Column, WinLoss. All three share the one command name and differ only by parameter.
            for (int index = 0; index < 3; ++index)
            {
                items[index].CommandName = commandName;
            }

            return group;
        }

        /// <summary>
        /// Always adds the three basic sparkline buttons. The extra gallery is added only when the
        /// cascade sparkline type can be loaded.
        /// </summary>
        void AddSparklinesGroup(RibbonTab tab, global::RibbonResourceManager resources)
        {
            RibbonGroup sparklineGroup = CreateSparklineGroup(false);
            if (HasCascadeSparkline)
            {
                var ribbonGallery = new RibbonGallery("MoreSparklines");
                ribbonGallery.CommandName = "CreateEnhancedSparkline";
                // The gallery holds 17 items but shows 6 at a time while collapsed.
                ribbonGallery.VisibleItems = 6;
                ribbonGallery.Expanded = false;
                sparklineGroup.Add(ribbonGallery);
                RibbonGalleryItemCollection galleryItemCollection = ribbonGallery.Items;
                string[] strArray =
                {
                    "Area", "Stacked", "Cascade", "Pareto", "HBar", "VBar", "Histogram", "Pie", "Scatter",
                    "Spread", "Month", "Year", "BoxPlot", "Bullet", "Variance", "GaugeKPI", "Image"
                };
                // Each gallery item is identified only by its name, which ShowSparklineSettings
                // matches to pick a dialog.
                foreach (string name in strArray)
                {
                    var galleryItem = new RibbonGalleryItem(name);
                    galleryItemCollection.Add(galleryItem);
                }
            }

            tab.Groups.Add(sparklineGroup);
        }

        /// <summary>
        /// Handles a click on a gallery item from the MoreSparklines gallery and opens the matching
        /// settings dialog without blocking. It returns true once a dialog is shown. A parameter
        /// that is not a gallery item, or a name with no case, returns false.
        /// </summary>
        bool ShowSparklineSettings(BuiltInCommands command, object parameter)
        {
            if (parameter is RibbonGalleryItem)
            {
                var ribbonGalleryItem = (RibbonGalleryItem) parameter;
                var gallery = ribbonGalleryItem.OwnerGallery;
                // Clears the gallery's selection, so the clicked item does not stay highlighted
                // after the dialog opens.
                gallery.SelectedIndex = -1;
                Form dialog;
                // Each of the 17 names added in AddSparklinesGroup has a case here. Eight of them
                // open the shared data-selection form, each with its own uppercase function name,
                // and the rest open their own settings forms.
                switch (ribbonGalleryItem.Name)
                {
                    case "Area":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "AREASPARKLINE", false);
                        break;
                    case "BoxPlot":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "BOXPLOTSPARKLINE", false);
                        break;
                    case "Cascade":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "CASCADESPARKLINE", false);
                        break;
                    case "Pareto":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "PARETOSPARKLINE", false);
                        break;
                    case "Pie":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "PIESPARKLINE", false);
                        break;
                    case "Scatter":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "SCATTERSPARKLINE", false);
                        break;
                    case "Spread":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "SPREADSPARKLINE", false);
                        break;
                    case "Stacked":
                        dialog = FarPoint.Win.Spread.ExcelSparklineGroup.ShowSelectDataForm(base.FindForm(), this.spreadControl, "STACKEDSPARKLINE", false);
                        break;
                    case "Bullet":
                        // Bullet's form is found by type name at run time and built with the
                        // spread control as its only argument.
                        dialog = (Form)Activator.CreateInstance(Type.GetType("GrapeCity.Spreadsheet.DataVisualization.BulletSparklineSettingForm, GrapeCity.Spreadsheet.DataVisualization", false), this.spreadControl);
                        break;
                    case "HBar":
                        // HBar and VBar share one form and differ only in the second argument,
                        // true for HBar and false for VBar. Month and Year likewise share a form,
                        // split by a true or false argument.
                        dialog = CreateDialog("HVbarSparklineSettingForm", new object[] {this.spreadControl, true, false});
                        break;
                    case "Month":
                        dialog = CreateDialog("MonthYearSparklineSettingForm", new object[] {this.spreadControl, true});
                        break;
                    case "Variance":
                        dialog = CreateDialog("VariSparklineSettingForm", new object[] {this.spreadControl});
                        break;
                    case "VBar":
                        dialog = CreateDialog("HVbarSparklineSettingForm", new object[] {this.spreadControl, false, false});
                        break;
                    case "Year":
                        dialog = CreateDialog("MonthYearSparklineSettingForm", new object[] {this.spreadControl, false});
                        break;
                    case "Histogram":
                        dialog = CreateDialog("HistogramSparklineSettingForm", new object[] {this.spreadControl});
                        break;
                    case "GaugeKPI":
                        dialog = CreateDialog("GaugeKPISparklineSettingForm", new object[] {this.spreadControl});
                        break;
                    case "Image":
                        dialog = CreateDialog("ImageSettingForm", new object[] {this.spreadControl});
                        break;
                    // Unknown gallery names show nothing and report the command as not handled.
                    default:
                        return false;
                }

                this.ShowModelessDialog(dialog);
                return true;
            }

            return false;
        }

        /// <summary>
        /// Builds the Charts group: a dialog launcher, a main InsertChart button that opens the
        /// chart dialog on the ColumnBar page, and eight galleries. The arrays for each gallery run
        /// in parallel: groupNames[i] names a section, and itemNames[i] and chartTypes[i] list that
        /// section's items in the same order.
        /// </summary>
        void AddChartsGroup(RibbonTab tab, global::RibbonResourceManager resources)
        {
            var group = new RibbonGroup("Charts");
            // The group's corner launcher button is handled by OnInsertChartClicked, separately
            // from the command names used by the items.
            group.HasLauncherButton = true;
            group.NativeGroup.DialogLauncherClick += this.OnInsertChartClicked;
            var button = new RibbonButton("InsertChart");
            button.CommandName = "InsertChartDialog";
            button.CommandParameter = "ColumnBar";
            group.Add(button);
            // Index by index, itemNames and chartTypes must line up. For example, Column3D is the
            // second section and pairs its four names with four chart types. A chart types array
            // shorter than its names array would throw in CreateChartGallery.
            string[] groupNames = {"Column2D", "Column3D", "Bar2D", "Bar3D"};
            string[][] itemNames =
            {
                new[] {"ClusteredColumn", "StackedColumn", "StackedColumn100"},
                new[] {"ClusteredColumn3D", "StackedColumn3D", "StackedColumn1003D", "Column3D"},
                new[] {"ClusteredBar", "StackedBar", "StackedBar100"},
                new[] {"ClusteredBar3D", "StackedBar3D", "StackedBar1003D"}
            };
            DcChartType[][] chartTypes =
            {
                new[]
                {
                    DcChartType.ClusteredColumn, DcChartType.StackedColumn, DcChartType.StackedColumn100
                },
                new[]
                {
                    DcChartType.ClusteredColumn3D, DcChartType.StackedColumn3D,
                    DcChartType.StackedColumn1003D, DcChartType.Column3D
                },
                new[] {DcChartType.ClusteredBar, DcChartType.StackedBar, DcChartType.StackedBar100},
                new[] {DcChartType.ClusteredBar3D, DcChartType.StackedBar3D, DcChartType.StackedBar1003D}
            };
            // The last argument before resources is how many items the collapsed gallery shows,
            // here 4; the later galleries use 5 or 3.
            group.Items.Add(this.CreateChartGallery("ColumnBar", groupNames, itemNames, chartTypes, 4, resources));
            groupNames = new[] {"Line2D", "Line3D", "Area2D", "Area3D"};
            itemNames = new[]
            {
                new[]
                {
                    "Line", "StackedLine", "StackedLine100", "LineMarkers", "StackedLineMarkers",
                    "StackedLine100Markers"
                },
                new[] {"Line3D"},
                new[] {"Area", "StackedArea", "StackedArea100"},
                new[] {"Area3D", "StackedArea3D", "StackedArea1003D"}
            };
            chartTypes = new[]
            {
                new[]
                {
                    DcChartType.Line, DcChartType.StackedLine, DcChartType.StackedLine100,
                    DcChartType.LineMarkers, DcChartType.StackedLineMarkers,
                    DcChartType.StackedLine100Markers
                },
                new[] {DcChartType.Line3D},
                new[]
                    {DcChartType.Area, DcChartType.StackedArea, DcChartType.StackedArea100},
                new[]
                {
                    DcChartType.Area3D, DcChartType.StackedArea3D, DcChartType.StackedArea1003D
                }
            };
            group.Items.Add(this.CreateChartGallery("LineArea", groupNames, itemNames, chartTypes, 5, resources));
            groupNames = new[] {"Pie2D", "Pie3D", "Doughnut"};
            itemNames = new[] {new[] {"Pie"}, new[] {"Pie3D", "ExploredPie3D"}, new[] {"Doughnut", "ExploredDoughnut"}};
            chartTypes = new[]
            {
                new[] {DcChartType.Pie},
                new[] {DcChartType.Pie3D, DcChartType.ExploredPie3D},
                new[] {DcChartType.Doughnut, DcChartType.ExploredDoughnut}
            };
            group.Items.Add(this.CreateChartGallery("PieDoughnut", groupNames, itemNames, chartTypes, 3, resources));
            groupNames = new[] {"Treemap", "Sunburst"};
            itemNames = new[] {new[] {"Treemap"}, new[] {"Sunburst"}};
            chartTypes = new[] {new[] {DcChartType.Treemap}, new[] {DcChartType.Sunburst}};
            group.Items.Add(this.CreateChartGallery("Hierarchy", groupNames, itemNames, chartTypes, 3, resources));
            groupNames = new[] {"Histogram", "BoxWhisker"};
            itemNames = new[] {new[] {"Histogram", "Pareto"}, new[] {"BoxWhisker"}};
            chartTypes = new[] {new[] {DcChartType.Histogram, DcChartType.Pareto}, new[] {DcChartType.BoxWhisker}};
            group.Items.Add(this.CreateChartGallery("Statistic", groupNames, itemNames, chartTypes, 3, resources));
            groupNames = new[] {"Scatter", "Bubble"};
            itemNames = new[]
            {
                new[]
                {
                    "Scatter", "ScatterSmoothLinesMarkers", "ScatterSmoothLines",
                    "ScatterStraightLinesMarkers", "ScatterStraightLines"
                },
                new[] {"Bubble", "Bubble3D"}
            };
            chartTypes = new[]
            {
                new[]
                {
                    DcChartType.Scatter, DcChartType.Scatter,
                    DcChartType.Scatter, DcChartType.ScatterStraightLinesMarkers,
                    DcChartType.ScatterStraightLines
                },
                new[] {DcChartType.Bubble, DcChartType.Bubble3D}
            };
            group.Items.Add(this.CreateChartGallery("ScatterBubble", groupNames, itemNames, chartTypes, 3, resources));
            groupNames = new[] {"Waterfall", "Funnel", "Stock", "Surface", "Radar"};
            itemNames = new[]
            {
                new[] {"Waterfall"}, new[] {"Funnel"}, new[] {"HighLowClose", "OpenHighLowClose"},
                new[] {"Surface3D"}, new[] {"Radar", "RadarMarkers", "FilledRadar"}
            };
            chartTypes = new[]
            {
                new[] {DcChartType.Waterfall}, new[] {DcChartType.Funnel},
                new[] {DcChartType.HighLowClose, DcChartType.OpenHighLowClose}, new[] {DcChartType.Surface3D},
                new[] {DcChartType.Radar, DcChartType.RadarMarkers, DcChartType.FilledRadar}
            };
            group.Items.Add(this.CreateChartGallery("ChartEx", groupNames, itemNames, chartTypes, 3, resources));
            groupNames = new[] {"Combo"};
            var comboItemNames = new[] {new[] {"ClusteredColumnLine", "ClusteredColumnLine2ndAxis", "StackedAreaClusteredColumn"}};
            var comboChartTypes = new[] {new DcChartType[3]};
            // The Combo gallery is built with addMoreButton false, so it gets no More Charts menu
            // entry. Its chart types are a three-element array with default values, matching its
            // three item names in length.
            group.Items.Add(this.CreateChartGallery("Combo", groupNames, comboItemNames, comboChartTypes, 3, resources, false));
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Builds one chart gallery from the parallel section arrays. Each item's parameter is a
        /// (section name, chart type, item name) tuple for the InsertChart command.
        /// </summary>
        RibbonGallery CreateChartGallery(string name, string[] groupNames, string[][] itemNames, DcChartType[][] chartTypes, int visibleItems,
            global::RibbonResourceManager resources, bool addMoreButton = true)
        {
            var gallery = new RibbonGallery(name);
            gallery.CommandName = "InsertChart";
            gallery.SmallIcon = false;
            gallery.GripHandleVisible = false;
            gallery.LegacyName = true;
            gallery.Expanded = false;
            gallery.ItemSize = new Size(56, 56);
            gallery.VisibleItems = visibleItems;
            RibbonGalleryItemCollection galleryItems = gallery.Items;
            // Section headers are looked up as Insert.Charts.<gallery>.<section>. For example, the
            // ColumnBar gallery's first section uses the key Insert.Charts.ColumnBar.Column2D.
            string resourcePrefix = "Insert.Charts." + name + ".";
            for (int groupIndex = 0; groupIndex < groupNames.Length; ++groupIndex)
            {
                string groupName = groupNames[groupIndex];
                string groupText = resources.GetString(resourcePrefix + groupName);
                string[] names = itemNames[groupIndex];
                DcChartType[] types = chartTypes[groupIndex];
                // Loops over the names array, so chartTypes[groupIndex] must have at least as many
                // entries as names. Extra entries are ignored.
                for (int itemIndex = 0; itemIndex < names.Length; ++itemIndex)
                {
                    var galleryItem = new RibbonGalleryItem(names[itemIndex]);
                    // Items in the same section share the localized header text as their
                    // GroupName, so the gallery shows them under one heading.
                    galleryItem.CommandParameter =
                        new Tuple<string, DcChartType, string>(groupName, types[itemIndex], names[itemIndex]);
                    galleryItem.GroupName = groupText;
                    galleryItems.Add(galleryItem);
                }
            }

            // The More Charts entry passes the gallery's name as its parameter, in the same way
            // the main InsertChart button passes ColumnBar.
            if (addMoreButton)
            {
                var button = new RibbonButton("MoreCharts");
                button.CommandName = "InsertChartDialog";
                button.CommandParameter = name;
                gallery.MenuItems.Add(button);
            }

            return gallery;
        }
    }
}
