/*
 * Keeps the Sparkline ribbon tab in step with the selected sparkline groups, runs the sparkline
 * commands, builds the Table Design tab, and answers queries about the active table, comment and
 * shape selection. UpdateSparklineGroupState reads the groups from EnumerateSparklineGroups and
 * sets the Axis toggles and the Group and Ungroup buttons. Most command handlers build a
 * SparklineCommand for ActiveWorksheet and run it through spreadControl.UndoManager, so each
 * change can be undone. The handlers that open a modal axis dialog call UpdateSparklineGroupState
 * again after OK, and a cancelled date range dialog does the same. The table gallery builders
 * share CreateTableStyleGallery and PopulateTableStyleGallery with RefreshTableStyleGalleries.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.ComponentModel.Design.Serialization;
using System.Drawing;
using System.Drawing.Design;
using System.Text;
using System.Windows.Forms;
using FarPoint.Win.DPISupporting;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : Control,
    C1.Win.Ribbon.IC1RibbonHolder
    {
        /// <summary>
        /// Folds all selected groups into one nullable value per axis property: the first group
        /// seeds each value, and any later group that differs sets it to null for good. For
        /// example, IsDateAxis values true, true, false leave sDateAxis null, so neither
        /// GeneralAxis nor DateAxis is pressed, because a lifted comparison with null is false.
        /// With no groups selected, every value stays null, no toggle is pressed, and Group and
        /// Ungroup are both disabled.
        /// </summary>
        private void UpdateSparklineGroupState(global::RibbonTabItem a)
        {
            // The tab must contain an item group named "Group"; if it is missing or disabled,
            // nothing is updated.
            int i = a.Groups.IndexOf("Group");
            if (i < 0) return;

            var gr = a.Groups[i];
            if (!gr.Enabled) return;

            int cnt = 0;
            bool first = true;
            bool? sDateAxis = default, sDisplayXAxis = default, sRTL = default;
            SparkScale? sMinAxis = default, sMaxAxis = default;
            bool editMany = false;
            // The foreach casts each ISparklineGroup to SparklineGroup, so every returned group
            // must be that concrete type or the loop throws InvalidCastException.
            foreach (SparklineGroup sp in EnumerateSparklineGroups())
            {
                // Ungroup is enabled as soon as any selected group holds more than one sparkline.
                if (sp.Count > 1)
                    editMany = true;
                cnt++;
                if (first)
                {
                    sDateAxis = sp.IsDateAxis;
                    sDisplayXAxis = sp.DisplayXAxis;
                    sRTL = sp.RightToLeft;
                    sMinAxis = sp.MinAxisType;
                    sMaxAxis = sp.MaxAxisType;
                    first = false;
                }
                else
                { 
                    // A value that has already become null is not compared again, so a later
                    // matching group cannot bring it back.
                    if (sDateAxis != null)
                        if(sp.IsDateAxis != sDateAxis.Value)
                        sDateAxis = null;
                    if (sDisplayXAxis != null)
                        if (sp.DisplayXAxis != sDisplayXAxis.Value)
                            sDisplayXAxis = null;
                    if (sRTL != null)
                        if (sp.RightToLeft != sRTL.Value)
                            sRTL = null;
                    if (sMinAxis != null)
                        if (sp.MinAxisType != sMinAxis.Value)
                            sMinAxis = null;
                    if (sMaxAxis != null)
                        if (sp.MaxAxisType != sMaxAxis.Value)
                            sMaxAxis = null;
                }
            }
            // The Group button is enabled only when more than one group is selected; a single
            // group, however large, leaves it disabled.
            bool hasSelSparkline = cnt > 1;

            // The enumerator is disposed by hand in the finally block, matching what a foreach
            // would do.
            var items_ = gr.Items.GetEnumerator();
            try
            {
                while (items_.MoveNext())
                {
                    // Every item in the group must be a RibbonItem2, and the Group and Ungroup
                    // items must be ButtonControl, or the casts throw.
                    global::RibbonItem2 item = ((global::RibbonItem2)(items_.Current));
                    switch (item.Name)
                    {
                        case "Axis":
                            global::RibbonMenuItem sg = ((global::RibbonMenuItem)item);
                            var items = sg.Items.GetEnumerator();
                            try
                            {
                                while (items.MoveNext())
                                {
                                    global::RibbonItem2 bi = (global::RibbonItem2)items.Current;
                                    // Only toggle buttons inside the Axis menu are updated; any
                                    // other item kind in that menu is skipped.
                                    if (bi is global::RibbonToggleButton2 ri)
                                    {
                                        switch (bi.Name)
                                        {
                                            case "GeneralAxis":
                                                // GeneralAxis and DateAxis compare with false and
                                                // true, so both stay unpressed while the groups
                                                // disagree.
                                                ri.Pressed = sDateAxis == false;
                                                break;
                                            case "DateAxis":
                                                ri.Pressed = sDateAxis == true;
                                                break;
                                            case "ShowAxis":
                                                ri.Pressed = sDisplayXAxis == true;
                                                break;
                                            case "PlotDataRTL":
                                                ri.Pressed = sRTL == true;
                                                break;
                                            // Each Min and Max scale toggle is pressed only when
                                            // every selected group shares that SparkScale value.
                                            case "MinAutomatic":
                                                ri.Pressed = sMinAxis == SparkScale.Single;
                                                break;
                                            case "MinSame":
                                                ri.Pressed = sMinAxis == SparkScale.Group;
                                                break;
                                            case "MinCustom":
                                                ri.Pressed = sMinAxis == SparkScale.Custom;
                                                break;
                                            case "MaxAutomatic":
                                                ri.Pressed = sMaxAxis == SparkScale.Single;
                                                break;
                                            case "MaxSame":
                                                ri.Pressed = sMaxAxis == SparkScale.Group;
                                                break;
                                            case "MaxCustom":
                                                ri.Pressed = sMaxAxis == SparkScale.Custom;
                                                break;
                                        }
                                    }
                                }
                            }
                            finally
                            {
                                if (items is IDisposable d) d.Dispose();
                            }
                            break;
                        case "Group":
                            ((global::ButtonControl)item).Enabled = hasSelSparkline;
                            break;
                        case "Ungroup":
                            ((global::ButtonControl)item).Enabled = editMany;
                            break;
                    }
                }
            }
            finally
            {
                if (items_ is IDisposable d) d.Dispose();
            }
        }

        private IEnumerable<ISparklineGroup> EnumerateSparklineGroups()
        {
            return ActiveWorksheet.GetSelectedSparklines();
        }

        /// <summary>
        /// The selector's Name becomes the key that ApplySparklineColor matches, so selector names
        /// must be one of High, Low, First, Last, Negative or Markers. The event result must be a
        /// boxed Color.
        /// </summary>
        private void OnMarkerColorChanged(object sender, FarPoint.Win.Spread.QueryValueEventArgs e)
        {
            string name = ((FarPoint.Win.Spread.Controls.ColorSetSelector)sender).Name;
            Color color = (Color)e.Result;
            ExecuteCommand(BuiltInCommands.MarkerColor, new Tuple<string, Color>(name, color));
        }

        /// <summary>
        /// The argument must be the Tuple&lt;string, Color&gt; built by OnMarkerColorChanged. Only
        /// the matched colour is set on a fresh SparklineSetting, and LineWeight is set to -1,
        /// before the setting is applied to the selection.
        /// </summary>
        bool ApplySparklineColor(BuiltInCommands cmd, object arg)
        {
            var groupIndex = (Tuple<string, Color>)arg;
            var old = new SparklineSetting();
            switch(groupIndex.Item1)
            {
                case "High":
                    old.HighColor = groupIndex.Item2;
                    break;
                case "Low":
                    old.LowColor = groupIndex.Item2;
                    break;
                case "First":
                    old.FirstColor = groupIndex.Item2;
                    break;
                case "Last":
                    old.LastColor = groupIndex.Item2;
                    break;
                case "Negative":
                    old.NegativeColor = groupIndex.Item2;
                    break;
                case "Markers":
                    old.MarkersColor = groupIndex.Item2;
                    break;
                // An unknown key returns false and applies nothing.
                default:
                    return false;
            }
            old.LineWeight = -1;
            ApplySparklineSetting(old);
            return true;

        }
        /// <summary>
        /// The argument must be a boxed Color. As in ApplySparklineColor, only SeriesColor is set
        /// and LineWeight is set to -1.
        /// </summary>
        bool ApplySeriesColor(BuiltInCommands cmd, object arg)
        {
            var old = new SparklineSetting();
            var newColor = (Color)arg;
            old.SeriesColor = newColor;
            old.LineWeight = -1;
            ApplySparklineSetting(old);
            return true;
        }

        /// <summary>
        /// The argument must be a boxed SparkType. The result is the Success flag of the undoable
        /// command.
        /// </summary>
        bool ChangeSparklineType(BuiltInCommands cmd, object arg)
        {
            var range = ActiveWorksheet;
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeType(range, (SparkType)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        
        /// <summary>
        /// Accepts either a style preset, applied through ChangeStyle, or a Tuple&lt;bool,
        /// object&gt; whose Item2 must be a boxed double used as LineWeight. Any other argument
        /// returns false.
        /// </summary>
        bool ApplySparklineStyle(BuiltInCommands cmd, object arg)
        {
            if (arg is GrapeCity.Spreadsheet.Commands.SparklineCommand.SparklineStylePreset preset)
            {
                var presetStyle = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeStyle(ActiveWorksheet, ActiveWorksheet.View.GetSelections(false), preset);
                return spreadControl.UndoManager.Execute(presetStyle).Success;
            }
            if (arg is Tuple<bool, object> idx)
            {
                var old = new SparklineSetting();
                old.LineWeight = (double)idx.Item2;
                ApplySparklineSetting(old);
                return true;
            }
            return false;
            
        }
        /// <summary>
        /// A null setting is ignored. The Execute result is discarded, so callers that go through
        /// here return true whatever the outcome.
        /// </summary>
        void ApplySparklineSetting(SparklineSetting style)
		{
			if(!(style is null))
            {
				// The setting is applied to the current selections of the active worksheet, read
				// with GetSelections(false).
				var sparkStyle = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeStyle(ActiveWorksheet, ActiveWorksheet.View.GetSelections(false), style);
                spreadControl.UndoManager.Execute(sparkStyle);
			}
		}

        /// <summary>
        /// "GeneralAxis" switches the axis type at once through an undoable command with an empty
        /// string. Any other argument opens the date range dialog modelessly and returns true
        /// without waiting for the user.
        /// </summary>
        bool ShowSparklineDateRange(BuiltInCommands cmd, object arg)
        {
            var str = (string)arg;
            if (str == "GeneralAxis")
            {
                var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeAxisType(ActiveWorksheet, false, "");
                return spreadControl.UndoManager.Execute(args).Success;
            }
            else
            {
                Form form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.SparklineDateRange(spreadControl);
                form.FormClosed += OnDateRangeDialogClosed;
                ShowModelessDialog(form);
                return true;
            }
        }

        /// <summary>
        /// After a cancel the Axis toggles are rebuilt from the groups, so they show the groups'
        /// actual axis type again.
        /// </summary>
        private void OnDateRangeDialogClosed(object _, FormClosedEventArgs e)
        {
            Form form = (Form)_;
            if (form.DialogResult == DialogResult.Cancel)
            {
                UpdateSparklineGroupState(FindTabContainer(RibbonTabType.Sparkline, true));
            }
        }

        bool ToggleShowAxis(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeShowAxis(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool ToggleRightToLeft(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeRighToLeft(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        /// <summary>
        /// Automatic and same-for-all scales are applied at once with a value of 0. Custom opens a
        /// modal dialog seeded with the shared manual minimum, and returns true and refreshes the
        /// ribbon state only when the user clicks OK.
        /// </summary>
        bool SetMinAxisScale(BuiltInCommands cmd, object arg)
        {
            var value = (SparkScale)arg;
            if (value != SparkScale.Custom)
            {
                var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeMinValueOption(ActiveWorksheet, value, 0);
                return spreadControl.UndoManager.Execute(args).Success;
            }
            else
            {
                var existValue = GetCommonManualMin();
                var form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.ChangeSparklineVerticalAxisValue(spreadControl, false, existValue);
                if (form.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK)
                {
                    UpdateSparklineGroupState(FindTabContainer(RibbonTabType.Sparkline, true));
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Returns the manual minimum shared by all selected groups, and returns null as soon as
        /// two groups differ. For example, 5, 5, 5 gives 5, while 5, 5, 7 returns null at the third
        /// group. No groups gives null.
        /// </summary>
        double? GetCommonManualMin()
        {
            double? globalMin = null;
            foreach (SparklineGroup sp in EnumerateSparklineGroups())
            {
                if (globalMin == null)
                    globalMin = sp.ManualMin;
                else if (globalMin != sp.ManualMin)
                    return null;
            }
            return globalMin;
        }

        /// <summary>
        /// Mirrors SetMinAxisScale for the maximum; the true flag passed to the dialog selects the
        /// maximum side.
        /// </summary>
        bool SetMaxAxisScale(BuiltInCommands cmd, object arg)
        {
            var value = (SparkScale)arg;
            if (value != SparkScale.Custom)
            {
                var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ChangeMaxValueOption(ActiveWorksheet, value, 0);
                return spreadControl.UndoManager.Execute(args).Success;
            }
            else
            {
                var existValue = GetCommonManualMax();
                var form = FarPoint.Win.Spread.Dialogs.BuiltInDialogs.ChangeSparklineVerticalAxisValue(spreadControl, true, existValue);
                if (form.ShowDialog(this.spreadControl.TopLevelControl) == DialogResult.OK)
                {
                    UpdateSparklineGroupState(FindTabContainer(RibbonTabType.Sparkline, true));
                    return true;
                }
                return false;
            }
        }
        /// <summary>
        /// Mirrors GetCommonManualMin: 3, 3 gives 3, and 3, 4 gives null.
        /// </summary>
        double? GetCommonManualMax()
        {
            double? globalMax = null;
            foreach (SparklineGroup sp in EnumerateSparklineGroups())
            {
                if (globalMax == null)
                    globalMax = sp.ManualMax;
                else if (globalMax != sp.ManualMax)
                    return null;
            }
            return globalMax;
        }

        /// <summary>
        /// GroupSparklines passes false and GroupSparklinesEntire passes true to the Group command;
        /// both report the command's Success.
        /// </summary>
        bool GroupSparklines(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.Group(ActiveWorksheet, false);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool GroupSparklinesEntire(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.Group(ActiveWorksheet, true);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        /// <summary>
        /// ClearSparklines passes false and ClearSparklineGroups passes true to the Clear command.
        /// </summary>
        bool ClearSparklines(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.Clear(ActiveWorksheet, false);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool ClearSparklineGroups(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.Clear(ActiveWorksheet, true);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        /// <summary>
        /// The active cell is translated from view row and column to model row and column before
        /// the sparkline container is searched. The method returns the container's result, with the
        /// group and sparkline as out values.
        /// </summary>
        bool TryGetActiveSparkline(out GrapeCity.Spreadsheet.ISparklineGroup spGroup, out GrapeCity.Spreadsheet.ISparkline spLine)
        {
            
            SheetView st = spreadControl.ActiveSheet;
            var modelRowIndex = st.GetModelRowFromViewRow(st.ActiveRowIndex);
            var modelColIndex = st.GetModelColumnFromViewColumn(st.ActiveColumnIndex);

            return st.SparklineContainer.GetSparkline(modelRowIndex, modelColIndex
                                                    , out spGroup, out spLine);
        }

        /// <summary>
        /// The argument is a boxed bool: true opens the edit sparklines dialog and false opens the
        /// edit data dialog, both modelessly. A null dialog returns false.
        /// </summary>
        bool EditSparklines(BuiltInCommands cmd, object arg)
        {
            bool useDialog = (bool)arg;
            var dialog = useDialog ? FarPoint.Win.Spread.Dialogs.BuiltInDialogs.EditSparklines(this.spreadControl)
                        : FarPoint.Win.Spread.Dialogs.BuiltInDialogs.EditSparklineData(this.spreadControl);
            
            
            if(!(dialog is null))
            {
                ShowModelessDialog(dialog);
                return true;
            }
            return false;
        }
        /// <summary>
        /// Opens a modal dialog only when the active cell holds a sparkline, and returns true only
        /// on OK; otherwise it returns false without showing anything.
        /// </summary>
        bool ShowSparklineGroupDialog(BuiltInCommands cmd, object arg)
        {
            GrapeCity.Spreadsheet.ISparklineGroup spGroup;
            GrapeCity.Spreadsheet.ISparkline spLine;
            if(TryGetActiveSparkline(out spGroup, out spLine))
            {
                // The dialog reads the active group through an ExcelSparklineGroup.
                var opt = new global::SparklineHiddenEmptyCellDialog(spreadControl, new FarPoint.Win.Spread.ExcelSparklineGroup(spGroup));
                return opt.ShowDialog(TopLevelControl) == DialogResult.OK;
                
            }
            
            return false;
        }

        /// <summary>
        /// Unlike the style commands, this passes GetSelections(true) for the current selections.
        /// </summary>
        bool SwitchRowColumn(BuiltInCommands cmd, object arg)
        {
            var range = ActiveWorksheet;
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.SwitchRowColumn(range, range.View.GetSelections(true));
            return spreadControl.UndoManager.Execute(args).Success;
        }
        /// <summary>
        /// Each marker toggle takes a boxed bool that turns its point type on or off for the
        /// selection, and reports the undo manager's Success.
        /// </summary>
        bool ToggleHighPoint(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ToggleHighPoint(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool ToggleLowPoint(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ToggleLowPoint(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool ToggleNegativePoints(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ToggleNegativePoints(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool ToggleFirstPoint(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ToggleFirstPoint(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool ToggleLastPoint(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ToggleLastPoint(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }
        bool ToggleMarkers(BuiltInCommands cmd, object arg)
        {
            var args = GrapeCity.Spreadsheet.Commands.SparklineCommand.ToggleMarkers(ActiveWorksheet, (bool)arg);
            return spreadControl.UndoManager.Execute(args).Success;
        }

        /// <summary>
        /// Returns the table that covers the active cell. It returns null when there is no
        /// worksheet, when CanFormatAlignment is false, or when no table covers that cell.
        /// </summary>
        Table ActiveTable
        {
            get
            {
                Worksheet worksheet = ActiveWorksheet;
                if (worksheet != null && CanFormatAlignment)
                {
                    int activeRow, activeCol;
                    worksheet.View.GetActiveCell(out activeRow, out activeCol);
                    return worksheet.Tables.Find(activeRow, activeCol);
                }
                return null;
            }
        }

        /// <summary>
        /// Runs only when IsDrawingLocked and HasShapeSelection are both true. A single selected
        /// note yields its comment. When the drawing layer is unavailable, or more or fewer than
        /// one object is selected, the comment at the active cell is read instead.
        /// </summary>
        CommentBase ActiveComment
        {
            get
            {
                if (IsDrawingLocked && HasShapeSelection)
                {
                    Worksheet worksheet = ActiveWorksheet;

                    if (worksheet.IsDrawingObjectAvailable() && (worksheet.Drawing.SelectedDrawingObjectCount == 1))
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape selectedDrawingObject = worksheet.Drawing.SelectedDrawingObjects[0];
                        // A single selected object that is not a note falls through to null; the
                        // active cell is not checked in that case.
                        if ((selectedDrawingObject.Type == ShapeType.Note))
                        {
                            return ((GrapeCity.Spreadsheet.Drawing.CellNote)selectedDrawingObject).Comment;
                        }
                    }
                    else if (worksheet.IsCommentStorageAvailable() && worksheet.RowCount > 0 && worksheet.ColumnCount > 0)
                    {
                        int activeRow, activeCol;
                        worksheet.View.GetActiveCell(out activeRow, out activeCol);
                        return worksheet.GetCommentStorage()[activeRow, activeCol];
                    }
                }
                return null;
            }
        }

        /// <summary>
        /// Uses the same conditions as ActiveComment: true only when exactly one selected drawing
        /// object is a note.
        /// </summary>
        bool CanInsertComments
        {
            get
            {
                if (IsDrawingLocked && HasShapeSelection)
                {
                    Worksheet worksheet = ActiveWorksheet;
                    if (worksheet.IsDrawingObjectAvailable() && worksheet.Drawing.SelectedDrawingObjectCount == 1)
                    {
                        GrapeCity.Spreadsheet.Drawing.Shape selectedDrawingObject = worksheet.Drawing.SelectedDrawingObjects[0];
                        return selectedDrawingObject.Type == ShapeType.Note;
                    }
                }
                return false;
            }
        }

        /// <summary>
        /// True only when there is a shape selection and every selected shape is a chart; no
        /// selection gives false.
        /// </summary>
        bool AreAllShapesOfKind {
            get
            {
                if (HasShapeSelection)
                {
                    foreach (GrapeCity.Spreadsheet.Drawing.Shape shape in SelectedShapes2)
                    {
                        if (shape.Type != ShapeType.Chart)
                        {
                            return false;
                        }
                    }
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// The groups are added in display order, and ApplyTabResources runs last so that it
        /// reaches every item of every group.
        /// </summary>
        RibbonTab CreateTableDesignTab(global::RibbonResourceManager resource)
        {
            var tab = new RibbonTab(RibbonTabType.TableDesign, "TableDesign");
            // A missing resource manager is replaced before the groups read their strings from it.
            if (resource == null) resource = CreateRibbonResources();
            AddTablePropertiesGroup(tab, resource);
            AddTableToolsGroup(tab, resource);
            AddTableStyleOptionsGroup(tab, resource);
            AddTableStylesGroup(tab, resource);

            resource.ApplyTabResources(tab.Core);
            return tab;
        }

        void AddTablePropertiesGroup(RibbonTab tab, global::RibbonResourceManager resource)
        {
            var group = new RibbonGroup("Properties");

            group.Add(new RibbonLabel("TableNameLabel"));

            var name = new RibbonTextBox("TableName");
            // The text box is bound to the RenameTable command by name, with HandlerAttached set.
            name.HandlerAttached = true;
            name.CommandName = "RenameTable";
            group.Add(name);

            var resize = new RibbonButton("ResizeTable");
            resize.LargeIcon = false;
            resize.SmallIcon = true;
            group.Add(resize);

            tab.Groups.Add(group);
        }

        void AddTableToolsGroup(RibbonTab tab, global::RibbonResourceManager resource)
        {
            var group = new RibbonGroup("Tools");

            // Scales the 16-pixel icon width by the DPI factor and rounds halves away from zero.
            // For example, 1.5 gives 24, and 1.03125 gives 16.5, which rounds to 17 where banker's
            // rounding would give 16.
            int imageWidth = (int)Math.Round(16.0f * DPIUtils.ScaleFactor, MidpointRounding.AwayFromZero);

            var remove = new RibbonButton("RemoveDuplicates");
            remove.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.DataTools, imageWidth);
            group.Add(remove);

            var convert = new RibbonButton("ConvertToRange");
            convert.LargeIcon = false;
            group.Add(convert);

            // InsertSlicer is added only if a shape selection exists at the moment the tab is
            // built; the group is not rebuilt when the selection changes later.
            if (HasShapeSelection)
            {
                var insertSlicer = new RibbonButton("InsertSlicer");
                insertSlicer.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.InsertFilters);
                group.Add(insertSlicer);
            }

            tab.Groups.Add(group);
        }

        void AddTableStyleOptionsGroup(RibbonTab tab, global::RibbonResourceManager resource)
        {
            var group = new RibbonGroup("TableStyleOptions");

            // Each check box runs its table command by name; TotalRow can also be reached with
            // Ctrl+Shift+T.
            var headerRow = new RibbonCheckBox("HeaderRow");
            headerRow.CommandName = "TableHeaderRow";
            group.Add(headerRow);

            var totalRow = new RibbonCheckBox("TotalRow");
            totalRow.ShortcutKeys = Keys.Shift | Keys.Control | Keys.T;
            totalRow.CommandName = "TableTotalRow";
            group.Add(totalRow);

            var bandedRows = new RibbonCheckBox("BandedRows");
            bandedRows.CommandName = "TableBandedRows";
            group.Add(bandedRows);

            var firstCol = new RibbonCheckBox("FirstColumn");
            firstCol.CommandName = "TableFirstColumn";
            group.Add(firstCol);

            var lastCol = new RibbonCheckBox("LastColumn");
            lastCol.CommandName = "TableLastColumn";
            group.Add(lastCol);

            var bandedCols = new RibbonCheckBox("BandedColumns");
            bandedCols.CommandName = "TableBandedColumns";
            group.Add(bandedCols);

            RibbonCheckBox showButton = new RibbonCheckBox("FilterButton");
            showButton.CommandName = "TableFilterButton";
            group.Add(showButton);

            tab.Groups.Add(group);
        }

        void AddTableStylesGroup(RibbonTab tab, global::RibbonResourceManager resource)
        {
            var group = new RibbonGroup("TableStyles");

            // Passing true gives this gallery the on-changed behaviour used for the Table Design
            // tab, which RefreshTableStyleGalleries repopulates with the same flag.
            var tableStylesGallery = CreateTableStyleGallery(resource, true);

            // The Clear entry sits in the gallery's menu, and OnTableStylesDropDown enables or
            // disables it each time the gallery opens.
            var clear = new RibbonButton("ClearTableStyle");
            clear.Text = resource.GetString("TableDesign.TableStyles.Clear.Text");
            clear.ToolTip = resource.GetString("TableDesign.TableStyles.Clear.ToolTip");
            tableStylesGallery.MenuItems.Add(clear);

            group.Add(tableStylesGallery);

            tableStylesGallery.DropDown += OnTableStylesDropDown;

            tab.Groups.Add(group);
        }

        /// <summary>
        /// The Clear entry is enabled only when the active table has a non-empty style name; with
        /// no active table it is disabled.
        /// </summary>
        void OnTableStylesDropDown(object sender, EventArgs e)
        {
            RibbonGallery gallery = (RibbonGallery)sender;
            global::RibbonItemCollection2 items = gallery.NativeGallery.MenuItems;
            global::RibbonItem2 clearItem = items["ClearTableStyle"];
            if (clearItem != null)
            {
                ITable table = ActiveTable;
                string tableStyleName = table?.TableStyleName;
                clearItem.Enabled = !string.IsNullOrEmpty(tableStyleName);
            }
        }

        /// <summary>
        /// One fresh resource manager serves both galleries. The gallery found with false is
        /// refilled only if it exists, and the one found with true is refilled after it, each with
        /// its own flag.
        /// </summary>
        void RefreshTableStyleGalleries()
        {
            global::RibbonResourceManager resource = CreateRibbonResources();
            RibbonGallery ribbonGallery = FindTableStyleGallery(false);
            if (ribbonGallery != null)
            {
                ribbonGallery.NativeGallery.Items.Clear();
                PopulateTableStyleGallery(ref ribbonGallery, resource, false);
            }

            ribbonGallery = FindTableStyleGallery(true);
            ribbonGallery.NativeGallery.Items.Clear();
            PopulateTableStyleGallery(ref ribbonGallery, resource, true);
        }

        /// <summary>
        /// The gallery is owner-drawn by DrawTableStyleItem and is bound to FormatAsTable. In
        /// design mode the item size and the style items are skipped, so only the NewTableStyle
        /// menu entry is added.
        /// </summary>
        RibbonGallery CreateTableStyleGallery(global::RibbonResourceManager resource, bool hasItemOnChanged = false)
        {
            var group = new RibbonGallery("TableStyles");
            group.CommandName = "FormatAsTable";

            group.GripHandleVisible = false;
            group.SmallIcon = true;
            group.VisibleItems = 7;

            group.NativeGallery.OwnerDraw = true;
            group.NativeGallery.DrawItem += DrawTableStyleItem;

            if (!this.DesignMode)
            {
                // Item size comes from the draw metrics at the current DPI factor; the two other
                // outputs are not needed here.
                System.Drawing.Size itemSize = CalculateDrawMetrics(DPIUtils.ScaleFactor, out _, out _);
                group.ItemSize = itemSize;
                // The gallery is passed by ref, so PopulateTableStyleGallery can replace the
                // reference that this method returns.
                PopulateTableStyleGallery(ref group, resource, hasItemOnChanged);
            }


            RibbonButton newTableStyles = new RibbonButton("NewTableStyle");
            newTableStyles.Text = resource.GetString("Home.Styles.FormatAsTable.NewTableStyle.Text");
            newTableStyles.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.NewTableStyle);
            group.MenuItems.Add(newTableStyles);

            return group;
        }


    }

}
