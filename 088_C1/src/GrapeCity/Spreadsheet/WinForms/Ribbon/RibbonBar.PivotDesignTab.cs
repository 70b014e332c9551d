/*
 * Implements the ribbon's pivot table Design tab and the commands behind it. It builds the Layout,
 * style-option and style-gallery groups. Menu and checkbox commands are turned into pivot table
 * option commands that run through the undo manager. State events then resync the checkboxes and
 * the gallery selection with the pivot table under the active cell. Grouping and outline handlers
 * act on the pivot table when the active cell lies in one, and on the worksheet outline otherwise.
 * The gallery is always located through the Cell contextual group's Design tab, and
 * IsUpdatingState is raised around each refresh of the selected tab.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using Color = System.Drawing.Color; // not GrapeCity.Spreadsheet.Color
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Dialogs;
    using FarPoint.Win.Spread.UndoRedo;
    using GrapeCity.Spreadsheet;
    using GrapeCity.Spreadsheet.Commands;
    using GrapeCity.Spreadsheet.Commands.PivotTables;
    using static GrapeCity.Spreadsheet.Commands.RowColumnActionsCommand;
    using GrapeCity.Spreadsheet.PivotTables;
    using GrapeCity.Spreadsheet.UI;
    using System;
    using System.Drawing;
    using System.Windows.Forms;
    using C1.Win.Ribbon;

    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// Groups the selection. Inside a pivot table, it validates the selection first, then
        /// either opens the group-field dialog for one field or runs an undoable pivot Group
        /// command. Outside a pivot table, it falls back to a worksheet outline Group action. The
        /// return value reports whether the operation or dialog succeeded.
        /// </summary>
        private bool GroupPivotItems(BuiltInCommands builtInCommand, object parameter)
        {
            IPivotTable selectedPivotTable = this.ActivePivotTable;
            if (selectedPivotTable != null)
            {
                string message;
                int itemIndex;
                // Validation reports through two out values. A non-null message means the
                // selection cannot be grouped, and an itemIndex other than -1 names the pivot
                // field whose grouping needs input from the dialog.
                PivotSelectionHelper.ValidateGroupSelection(selectedPivotTable, this.spreadControl.ActiveSheet.AsWorksheet().Selection, out message, out itemIndex);
                if (message != null)
                {
                    MessageBox.Show(message, this.spreadControl.MessageBoxCaption, MessageBoxButtons.OK, MessageBoxIcon.Exclamation);
                    return false;
                }
                // For a field that needs group settings, the dialog applies the change itself, so
                // OK counts as success and Cancel as failure.
                if (itemIndex != -1)
                {
                    Form form = BuiltInDialogs.PivotGroupField(this.spreadControl, selectedPivotTable.PivotFields[itemIndex]);
                    form.StartPosition = FormStartPosition.CenterParent;
                    form.ShowDialog(this.spreadControl.TopLevelControl);
                    return (form.DialogResult == DialogResult.OK);
                }
                // Remaining case: the selected items are grouped directly, with null passed for
                // the four remaining arguments.
                Command command = PivotTableCommand.Group(this.spreadControl.ActiveSheet.AsWorksheet().Selection, null, null, null, null);
                // Running the command through UndoManager.Execute makes the grouping undoable, and
                // its Success flag becomes the handler's result.
                return this.spreadControl.UndoManager.Execute(command).Success;
            }
            // With no pivot table under the active cell, grouping is done as a worksheet outline
            // action performed through the undo manager.
            FarPoint.Win.Spread.Action item = UndoAction.CreateOutlineAction(GroupActions.Group);
            return this.spreadControl.UndoManager.Perform(item);
        }

        /// <summary>
        /// Works like GroupPivotItems but without validation or a dialog: a pivot Ungroup on the
        /// selection when the active cell is in a pivot table, otherwise an outline Ungroup.
        /// </summary>
        private bool UngroupSelection(BuiltInCommands builtInCommand, object parameter)
        {
            if (this.ActivePivotTable != null)
            {
                Command command = PivotTableCommand.Ungroup(this.spreadControl.ActiveSheet.AsWorksheet().Selection);
                return this.spreadControl.UndoManager.Execute(command).Success;
            }
            FarPoint.Win.Spread.Action item = UndoAction.CreateOutlineAction(GroupActions.Ungroup);
            return this.spreadControl.UndoManager.Perform(item);
        }

        /// <summary>
        /// The outline handlers below act only on the worksheet outline, never on a pivot table,
        /// and go through UndoManager.Perform so each step can be undone.
        /// </summary>
        private bool ShowOutlineDetails(BuiltInCommands builtInCommand, object parameter) => 
            this.spreadControl.UndoManager.Perform(UndoAction.CreateOutlineAction(GroupActions.ShowDetail));

        private bool HideOutlineDetails(BuiltInCommands builtInCommand, object parameter) => 
            this.spreadControl.UndoManager.Perform(UndoAction.CreateOutlineAction(GroupActions.HideDetail));

        private bool ClearOutline(BuiltInCommands builtInCommand, object parameter) => 
            this.spreadControl.UndoManager.Perform(UndoAction.CreateOutlineAction(GroupActions.ClearOutline));

        /// <summary>
        /// Opens the outline settings dialog modally; the result is true only when the user
        /// confirms with OK.
        /// </summary>
        private bool ShowOutlineSettings(BuiltInCommands builtInCommand, object parameter) => 
            (BuiltInDialogs.OutlineSetting(this.spreadControl).ShowDialog() == DialogResult.OK);

        /// <summary>
        /// Returns the pivot table that contains the active cell of the active worksheet. It
        /// returns null when there is no worksheet, no active cell, or the cell lies outside a
        /// pivot table. Each read resolves again against the current active cell.
        /// </summary>
        private IPivotTable ActivePivotTable
        {
            get
            {
                Worksheet activeSheet = this.ActiveWorksheet;
                // CanFormatAlignment gates the lookup: when it is false, the property reports no
                // pivot table even if the active cell sits in one.
                if ((activeSheet != null) && this.CanFormatAlignment)
                {
                    IRange activeCell = activeSheet.ActiveCell;
                    if (activeCell == null)
                    {
                        return null;
                    }
                    return activeCell.PivotTable;
                }
                return null;
            }
        }

        private void HandleGeneralState(StateEventArgs e)
        {
        }

        /// <summary>
        /// Refreshes the Enabled state of the MovePivotTable button in the Actions group. An
        /// unselected tab is only marked stale with InvalidateState, so its state is recomputed
        /// later.
        /// </summary>
        private void UpdateMovePivotEnabled(global::RibbonTabItem tabItem)
        {
            RibbonTab tag = (RibbonTab) tabItem.Tag;
            if (!tabItem.Selected)
            {
                tag.InvalidateState();
            }
            else
            {
                // IsUpdatingState is set before the item changes below and reset once they are
                // done.
                this.IsUpdatingState = true;
                if (tabItem != null)
                {
                    SheetView activeSheet = this.spreadControl.ActiveSheet;
                    // The button is enabled only when a sheet is active and that sheet is not
                    // protected.
                    bool flag = (activeSheet != null) && !this.spreadControl.ActiveSheet.Protect;
                    foreach (global::RibbonGroup2 group in tabItem.Groups)
                    {
                        string key = group.Name;
                        if (key != null)
                        {
                            // Only the group named Actions is examined; every other named group is
                            // skipped.
                            if (key != "Actions")
                            {
                                continue;
                            }
                            // Only the first item of the Actions group is inspected, because the
                            // loop breaks whatever that item is. Its Enabled is set only when that
                            // item is named MovePivotTable.
                            foreach (global::RibbonItem2 item in group.Items)
                            {
                                string name = item.Name;
                                if (name == null)
                                {
                                    break;
                                }
                                if (name != "MovePivotTable")
                                {
                                    break;
                                }
                                item.Enabled = flag;
                                break;
                            }
                        }
                    }
                }
                this.IsUpdatingState = false;
            }
        }

        /// <summary>
        /// Builds the Design contextual tab, adding groups in the order Layout, style options, then
        /// styles, and applying localized text to the whole tab last. When no resource manager is
        /// passed, one is created only for the final ApplyTabResources call; the group builders
        /// receive the original argument.
        /// </summary>
        private RibbonTab CreateDesignTab(global::RibbonResourceManager resources)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.PivotTableDesign, "Design");
            this.AddLayoutGroup(tab, resources);
            this.AddStyleOptionsGroup(tab, resources);
            this.AddPivotStylesGroup(tab, resources);
            if (resources == null)
            {
                resources = CreateRibbonResources();
            }
            resources.ApplyTabResources(tab.Core);
            return tab;
        }

        /// <summary>
        /// Every item in a menu shares one command name, and the item's index becomes its
        /// CommandParameter, which the matching Apply...Option handler switches on. For example,
        /// picking ShowAllAtTop (index 2) runs ApplySubtotalsOption with parameter 2.
        /// </summary>
        private void AddLayoutGroup(RibbonTab tab, global::RibbonResourceManager resources)
        {
            RibbonGroup group = new RibbonGroup("Layout");
            group.Add(this.CreateOptionMenu("Subtotals", new string[] { "DoNotShow", "ShowAllAtBottom", "ShowAllAtTop" }, BuiltInCommands.PivotTableSubtotals.ToString(), -1));
            group.Add(this.CreateOptionMenu("GrandTotals", new string[] { "OffForRowsAndColumns", "OnForRowsAndColumns", "OnForRowsOnly", "OnForColumnsOnly" }, BuiltInCommands.PivotTableGrandTotals.ToString(), -1));
            // Separator index 2 puts a divider after ShowInTabularForm, splitting the three layout
            // choices from the two label-repeat choices.
            group.Add(this.CreateOptionMenu("ReportLayout", new string[] { "ShowInCompactForm", "ShowInOutlineForm", "ShowInTabularForm", "RepeatAllItemLabels", "DoNotRepeatItemLabels" }, BuiltInCommands.PivotTableReportLayout.ToString(), 2));
            group.Add(this.CreateOptionMenu("BlankRows", new string[] { "InsertBlankLineAfterEachItem", "RemoveBlankLineAfterEachItem" }, BuiltInCommands.PivotTableBlankRows.ToString(), -1));
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Adds four checkboxes bound to the header and banding toggle commands, with a separator
        /// between the two header options and the two banding options. Their Checked state is set
        /// by UpdateStyleOptionsState, not here.
        /// </summary>
        private void AddStyleOptionsGroup(RibbonTab tab, global::RibbonResourceManager resources)
        {
            RibbonGroup group = new RibbonGroup("PivotTableStyleOptions");
            RibbonCheckBox item = new RibbonCheckBox("RowHeaders")
            {
                CommandName = BuiltInCommands.PivotTableRowHeaders.ToString()
            };
            group.Add(item);
            item = new RibbonCheckBox("ColumnHeaders")
            {
                CommandName = BuiltInCommands.PivotTableColumnHeaders.ToString()
            };
            group.Add(item);
            group.AddSeparator(true, true);
            item = new RibbonCheckBox("BandedRows")
            {
                CommandName = BuiltInCommands.PivotTableBannedRows.ToString()
            };
            group.Add(item);
            item = new RibbonCheckBox("BandedColumns")
            {
                CommandName = BuiltInCommands.PivotTableBannedColumn.ToString()
            };
            group.Add(item);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Builds the styles group: a QuickStyles gallery whose drop-down menu also holds New and
        /// Clear buttons. The DropDown handler recomputes whether Clear is enabled each time the
        /// gallery opens.
        /// </summary>
        private void AddPivotStylesGroup(RibbonTab tab, global::RibbonResourceManager resources)
        {
            RibbonGroup group = new RibbonGroup("PivotTableStyles");
            group.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.Styles);
            RibbonGallery item = this.CreateQuickStylesGallery(resources);
            RibbonButton button = new RibbonButton("NewPivotTableStyle")
            {
                CommandName = BuiltInCommands.NewTableStyle.ToString()
            };
            item.MenuItems.Add(button);
            // resources is dereferenced here and in the gallery population, so this group needs a
            // non-null resource manager.
            RibbonButton button2 = new RibbonButton("ClearPivotStyle")
            {
                CommandName = BuiltInCommands.ClearTableStyle.ToString(),
                Text = resources.GetString("Design.PivotTableStyles.QuickStyles.Clear.Text"),
                ToolTip = resources.GetString("Design.PivotTableStyles.QuickStyles.Clear.ToolTip")
            };
            button2.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.ClearTableStyle);
            item.MenuItems.Add(button2);
            item.DropDown += new EventHandler(this.OnQuickStylesDropDown);
            group.Add(item);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Enables the Clear menu item only when the active pivot table currently has a named
        /// style. A missing style or an empty name maps to "" and disables it.
        /// </summary>
        private void OnQuickStylesDropDown(object sender, EventArgs e)
        {
            RibbonGallery gallery = (RibbonGallery)sender;
            global::RibbonItemCollection2 menuItems = gallery.NativeGallery.MenuItems;
            global::RibbonItem2 item = menuItems["ClearPivotStyle"];
            if (item != null)
            {
                IPivotTable selectedPivotTable = this.ActivePivotTable;
                string str = selectedPivotTable.TableStyle?.Name ?? "";
                item.Enabled = !string.IsNullOrEmpty(str);
            }
        }

        /// <summary>
        /// Refreshes the Design tab in response to a state-change event. The tab is enabled only
        /// when the active worksheet has ProtectionMode.None. If it is not the selected tab, it is
        /// only invalidated; otherwise the type of event decides which parts are refreshed.
        /// </summary>
        private void UpdatePivotDesignTab(StateEventArgs e)
        {
            global::RibbonTabItem tab = this.FindTabContainer(RibbonTabType.PivotTableDesign, true);
            tab.Enabled = this.ActiveWorksheet.ProtectionMode == ProtectionMode.None;
            if (tab != this.ribbonHost.SelectedTab)
            {
                ((RibbonTab) tab.Tag).InvalidateState();
            }
            else
            {
                this.IsUpdatingState = true;
                // Cell events where the active cell moved or the pivot table changed resync the
                // gallery selection and the checkboxes.
                CellStateEventArgs args = e as CellStateEventArgs;
                if (args != null)
                {
                    if (args.ActiveCellChanged || args.PivotTable)
                    {
                        this.SyncQuickStyleSelection();
                        this.UpdateStyleOptionsState(tab);
                    }
                }
                else
                {
                    WorkbookStateEventArgs args2 = e as WorkbookStateEventArgs;
                    if (args2 != null)
                    {
                        // Workbook events that touch a style, the style collection or theme colors
                        // rebuild every gallery item, because the preview images are drawn from
                        // the current styles. Every workbook event then resyncs the selection and
                        // the checkboxes.
                        if (args2.Style || (args2.Styles || args2.ThemeColors))
                        {
                            this.RebuildQuickStyles();
                        }
                        this.SyncQuickStyleSelection();
                        this.UpdateStyleOptionsState(tab);
                    }
                    else
                    {
                        // Pivot table events refresh only the checkboxes; any other event with
                        // RefreshAll set updates both the selection and the checkboxes.
                        PivotTableStateEventArgs args3 = e as PivotTableStateEventArgs;
                        if (args3 != null)
                        {
                            if (args3.PivotTable)
                            {
                                this.UpdateStyleOptionsState(tab);
                            }
                        }
                        else if (e.RefreshAll)
                        {
                            this.SyncQuickStyleSelection();
                            this.UpdateStyleOptionsState(tab);
                        }
                    }
                }
                // The Layout group's enabled state comes from IsWorksheetLocked for the
                // PivotTables lock and is recomputed on every refresh of the selected tab.
                tab.Groups["Layout"].Enabled = this.IsWorksheetLocked(this.ActiveWorksheet, WorksheetLocks.PivotTables);
                this.IsUpdatingState = false;
            }
        }

        /// <summary>
        /// Maps the Subtotals menu index to options: 0 hides subtotals, 1 shows them at the bottom
        /// (ShowSubtotalsAtTop false) and 2 shows them at the top. The options command is built
        /// from the active pivot table and run through the undo manager.
        /// </summary>
        private bool ApplySubtotalsOption(BuiltInCommands builtInCommand, object parameter)
        {
            // parameter is the boxed int that CreateOptionMenu set as CommandParameter; a value of
            // any other type would throw on this cast.
            int option = (int) parameter;
            PivotTableOptionsCommand command = PivotTableCommand.Options(this.ActivePivotTable);
            switch (option)
            {
                case 0:
                    command.HideSubtotals = true;
                    break;

                case 1:
                    command.ShowSubtotalsAtTop = false;
                    break;

                case 2:
                    command.ShowSubtotalsAtTop = true;
                    break;

                case 3:
                    return false;
            }
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Grand totals index: 0 turns them off for both, 1 on for both, 2 on for rows only and 3
        /// on for columns only. Cases 2 and 3 set RowGrand and ColGrand separately instead of the
        /// combined RowsColumnsGrand.
        /// </summary>
        private bool ApplyGrandTotalsOption(BuiltInCommands builtInCommand, object parameter)
        {
            int option = (int) parameter;
            PivotTableOptionsCommand command = PivotTableCommand.Options(this.ActivePivotTable);
            switch (option)
            {
                case 0:
                    command.RowsColumnsGrand = false;
                    break;

                case 1:
                    command.RowsColumnsGrand = true;
                    break;

                case 2:
                    command.RowGrand = true;
                    command.ColGrand = false;
                    break;

                case 3:
                    command.RowGrand = false;
                    command.ColGrand = true;
                    break;
            }
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Report layout index: 0 to 2 choose the Compact, Outline or Tabular row layout, and 3 and
        /// 4 turn repeated item labels on or off, matching the order of names in AddLayoutGroup.
        /// </summary>
        private bool ApplyReportLayoutOption(BuiltInCommands builtInCommand, object parameter)
        {
            int option = (int) parameter;
            PivotTableOptionsCommand command = PivotTableCommand.Options(this.ActivePivotTable);
            switch (option)
            {
                case 0:
                    command.RowAxisLayout = LayoutRowType.Compact;
                    break;

                case 1:
                    command.RowAxisLayout = LayoutRowType.Outline;
                    break;

                case 2:
                    command.RowAxisLayout = LayoutRowType.Tabular;
                    break;

                case 3:
                    command.RepeatAllLabels = true;
                    break;

                case 4:
                    command.RepeatAllLabels = false;
                    break;
            }
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        private bool ApplyBlankRowsOption(BuiltInCommands builtInCommand, object parameter)
        {
            PivotTableOptionsCommand command = PivotTableCommand.Options(this.ActivePivotTable);
            // Index 0 (InsertBlankLineAfterEachItem) sets InsertBlankLine to true; any other
            // index, including 1 for Remove, sets it to false.
            command.InsertBlankLine = ((int) parameter) == 0;
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Chooses the toggle from the command that triggered it, not from the parameter. Any
        /// command not matched by the first three cases, PivotTableBannedColumn included, toggles
        /// banded columns.
        /// </summary>
        private bool ToggleTableStyleOption(BuiltInCommands builtInCommand, object parameter)
        {
            PivotTableOptionsCommand command;
            switch (builtInCommand)
            {
                case BuiltInCommands.PivotTableRowHeaders:
                    command = PivotTableOptionsCommand.ToggleTableStyleRowHeaders(this.ActivePivotTable);
                    break;

                case BuiltInCommands.PivotTableColumnHeaders:
                    command = PivotTableOptionsCommand.ToggleTableStyleColumnHeaders(this.ActivePivotTable);
                    break;

                case BuiltInCommands.PivotTableBannedRows:
                    command = PivotTableOptionsCommand.ToggleTableStyleBannedRow(this.ActivePivotTable);
                    break;

                default:
                    command = PivotTableOptionsCommand.ToggleTableStyleBannedColumn(this.ActivePivotTable);
                    break;
            }
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Builds a menu of large items with one button per name. Every button shares commandName
        /// and carries its index as CommandParameter. A separator follows the item whose index
        /// equals separatorIndex, so -1 adds none; five names with separatorIndex 2 give items 0,
        /// 1, 2, a separator, then 3 and 4.
        /// </summary>
        private RibbonMenu CreateOptionMenu(string name, string[] itemNames, string commandName, int separatorIndex = -1)
        {
            RibbonMenu menu1 = new RibbonMenu(name);
            menu1.PreferredItemSize = ItemSize.Large;
            menu1.GripHandleVisible = false;
            RibbonItemCollection items = menu1.Items;
            int length = itemNames.Length;
            for (int i = 0; i < length; i++)
            {
                RibbonButton button1 = new RibbonButton(itemNames[i]);
                button1.CommandName = commandName;
                button1.CommandParameter = i;
                items.Add(button1);
                if (i == separatorIndex)
                {
                    items.AddSeparator();
                }
            }
            return menu1;
        }

        /// <summary>
        /// Clears all gallery items and refills them from the workbook's current table styles,
        /// using fresh resources. The gallery is used without a null check, so the Design tab's
        /// gallery must already exist.
        /// </summary>
        private void RebuildQuickStyles()
        {
            global::RibbonResourceManager resourceContext = CreateRibbonResources();
            RibbonGallery quickStylesRibbonGallery = this.FindQuickStylesGallery();
            quickStylesRibbonGallery.NativeGallery.Items.Clear();
            this.PopulateQuickStyles(ref quickStylesRibbonGallery, resourceContext);
        }

        /// <summary>
        /// Selects the gallery item whose Name equals the active pivot table's style name. With no
        /// style the name is "", which matches the None item created by PopulateQuickStyles. If
        /// nothing matches, the current selection is left as it is.
        /// </summary>
        private void SyncQuickStyleSelection()
        {
            RibbonGallery quickStylesRibbonGallery = this.FindQuickStylesGallery();
            if (quickStylesRibbonGallery != null)
            {
                IPivotTable selectedPivotTable = this.ActivePivotTable;
                string str = selectedPivotTable.TableStyle?.Name ?? "";
                RibbonGalleryItemCollection items = quickStylesRibbonGallery.Items;
                for (int i = 0; i < items.Count; i++)
                {
                    if (items[i].Name == str)
                    {
                        items[i].Selected = true;
                        break;
                    }
                }
                // The gallery is enabled when editing is allowed or IsWorksheetLocked reports true
                // for FormatCells, and never in read-only mode.
                bool flag = (this.AllowEditing || this.IsWorksheetLocked(this.ActiveWorksheet, WorksheetLocks.FormatCells)) && !this.IsReadOnlyMode;
                quickStylesRibbonGallery.Enabled = flag;
            }
        }

        /// <summary>
        /// Syncs the four style option checkboxes with the active pivot table. The header boxes are
        /// enabled when editing is allowed or the sheet is unprotected; the banding boxes follow
        /// the FormatCells check, as the gallery does.
        /// </summary>
        private void UpdateStyleOptionsState(global::RibbonTabItem tab)
        {
            int key = tab.Groups.IndexOf("PivotTableStyleOptions");
            if (key != -1)
            {
                global::RibbonGroup2 group = tab.Groups[key];
                // This is an assignment, not a comparison: the group's Enabled is set to
                // !IsReadOnlyMode, and the same value decides whether the items are updated. In
                // read-only mode the items keep their previous state.
                if (group.Enabled = !this.IsReadOnlyMode)
                {
                    IPivotTable pivotTable = this.ActivePivotTable;
                    Worksheet worksheet = this.ActiveWorksheet;
                    bool flag = this.AllowEditing || (worksheet.ProtectionMode == ProtectionMode.None);
                    bool canFormat = this.IsWorksheetLocked(worksheet, WorksheetLocks.FormatCells) || this.AllowEditing;
                    foreach (global::RibbonItem2 item in group.Items)
                    {
                        string name = item.Name;
                        if (name != null)
                        {
                            if (!(name == "RowHeaders"))
                            {
                                if (name == "ColumnHeaders")
                                {
                                    this.SetItemEnabled(item, flag);
                                    this.SetItemChecked(item, pivotTable.ShowTableStyleColumnHeaders);
                                }
                                else if (name == "BandedRows")
                                {
                                    this.SetItemEnabled(item, canFormat);
                                    this.SetItemChecked(item, pivotTable.ShowTableStyleRowStripes);
                                }
                                else if (name == "BandedColumns")
                                {
                                    this.SetItemEnabled(item, canFormat);
                                    this.SetItemChecked(item, pivotTable.ShowTableStyleColumnStripes);
                                }
                            }
                            else
                            {
                                this.SetItemEnabled(item, flag);
                                this.SetItemChecked(item, pivotTable.ShowTableStyleRowHeaders);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Looks up the QuickStyles gallery through the Cell contextual group's Design tab and its
        /// PivotTableStyles group. It returns null when the Cell group is missing or the Design tab
        /// lacks the styles group or the gallery.
        /// </summary>
        private RibbonGallery FindQuickStylesGallery()
        {
            RibbonContextualTabGroup group = this.ContextualTabGroups["Cell"];
            if (group != null)
            {
                RibbonTab tab = group.Tabs["Design"];
                if ((tab.Core.Groups.IndexOf("PivotTableStyles") >= 0) && tab.Groups["PivotTableStyles"].NativeGroup.Items.Contains("QuickStyles"))
                {
                    return (RibbonGallery) tab.Groups["PivotTableStyles"].Items["QuickStyles"];
                }
            }
            return null;
        }

        /// <summary>
        /// Creates the gallery bound to ApplyTableStyle, with small icons and seven visible items.
        /// Items are filled only at run time; in the designer the gallery stays empty.
        /// </summary>
        private RibbonGallery CreateQuickStylesGallery(global::RibbonResourceManager resources)
        {
            RibbonGallery gallery = new RibbonGallery("QuickStyles");
            gallery.ItemSize = new Size(74, AreaChartCode);
            gallery.CommandName = BuiltInCommands.ApplyTableStyle.ToString();
            gallery.LargeIcon = false;
            gallery.SmallIcon = true;
            gallery.VisibleItems = 7;
            if (!base.DesignMode)
            {
                this.PopulateQuickStyles(ref gallery, resources);
            }
            return gallery;
        }

        /// <summary>
        /// Fills the gallery in display order: custom styles marked as available for pivot tables,
        /// then a None item, then every built-in pivot style in the enum. Each item gets a preview
        /// image, a context-menu handler, a group heading and TagData that identifies the style.
        /// </summary>
        private void PopulateQuickStyles(ref RibbonGallery gallery, global::RibbonResourceManager resources)
        {
            // Previews are 6 pixels narrower and 4 pixels shorter than the gallery cell, so the
            // 74-pixel-wide cell gives a 68-pixel-wide image.
            Size size = new Size(gallery.ItemSize.Width - 6, gallery.ItemSize.Height - 4);
            RibbonGalleryItemCollection items = gallery.Items;
            string str2;
            IWorkbook workbook = this.spreadControl.AsWorkbook();
            ITableStyles tableStyles = workbook.TableStyles;
            // Custom styles sit at indices CustomStyleStartIndex to Count-1; when the start equals
            // Count there are none, and the loop is skipped.
            if (tableStyles.CustomStyleStartIndex < tableStyles.Count)
            {
                str2 = resources.GetString("TableDesign.TableStyles.Custom");
                for (int i = tableStyles.CustomStyleStartIndex; i < tableStyles.Count; i++)
                {
                    ITableStyle style = tableStyles[i];
                    if (style.ShowAsAvailablePivotTableStyle)
                    {
                        RibbonGalleryItem item1 = new RibbonGalleryItem(style.Name);
                        Image image = this.CreateTableStylePreview((TableStyle) style, size);
                        item1.IconSet.Add(Icon.FromImage(new Size(image.Width, image.Height), Color.Empty, image));
                        item1.OwnerBar.ShowContextMenu += new MouseEventHandler(this.ShowTableStyleContextMenu);
                        item1.ToolTip = tableStyles[i].NameLocal;
                        item1.TagData = style.Name;
                        item1.GroupName = str2;
                        items.Add(item1);
                    }
                }
            }
            // From here on, str2 is the heading and str3 the tooltip prefix for the current band,
            // while num2 counts the styles within that band.
            str2 = resources.GetString("Design.PivotTableStyles.QuickStyles.Light.Text");
            string str3 = resources.GetString("Design.PivotTableStyles.QuickStyles.Light.ToolTip");
            int num2 = 1;
            // The None entry has an empty name and empty TagData, matching the "" that
            // SyncQuickStyleSelection and SelectQuickStyleItem use for an unstyled pivot table.
            // Its preview is drawn from a null style.
            RibbonGalleryItem item = new RibbonGalleryItem("");
            Image image2 = this.CreateTableStylePreview(null, size);
            item.IconSet.Add(Icon.FromImage(new Size(image2.Width, image2.Height), Color.Empty, image2));
            item.OwnerBar.ShowContextMenu += new MouseEventHandler(this.ShowTableStyleContextMenu);
            item.ToolTip = resources.GetString("TableDesign.TableStyles.None");
            item.TagData = "";
            item.GroupName = str2;
            items.Add(item);
            // Headings switch and numbering restarts at 1 when Medium1 and then Dark1 are reached,
            // in the order Enum.GetValues returns the members.
            foreach (BuiltInPivotStyles styles in Enum.GetValues(typeof(BuiltInPivotStyles)))
            {
                if (styles == BuiltInPivotStyles.PivotStyleMedium1)
                {
                    str2 = resources.GetString("Design.PivotTableStyles.QuickStyles.Medium.Text");
                    str3 = resources.GetString("Design.PivotTableStyles.QuickStyles.Medium.ToolTip");
                    num2 = 1;
                }
                if (styles == BuiltInPivotStyles.PivotStyleDark1)
                {
                    str2 = resources.GetString("Design.PivotTableStyles.QuickStyles.Dark.Text");
                    str3 = resources.GetString("Design.PivotTableStyles.QuickStyles.Dark.ToolTip");
                    num2 = 1;
                }
                // Built-in items are named after the workbook style but carry the enum value as
                // TagData, while custom items carry the name string.
                RibbonGalleryItem item2 = new RibbonGalleryItem(tableStyles[styles].Name);
                Image image3 = this.CreateTableStylePreview((TableStyle) workbook.TableStyles[styles], size);
                item2.IconSet.Add(Icon.FromImage(new Size(image3.Width, image3.Height), Color.Empty, image3));
                item2.OwnerBar.ShowContextMenu += new MouseEventHandler(this.ShowTableStyleContextMenu);
                item2.TagData = styles;
                item2.GroupName = str2;
                string str4 = ColorExtentions.GetTableStyleColorName(this.spreadControl.AsWorkbook(), (TableStyle) workbook.TableStyles[styles], true, true);
                // The tooltip combines a color name with the band label and a running number.
                // num2++ increments after use, so the first style in a band shows 1 and the next
                // shows 2.
                item2.ToolTip = $"{str4}, {str3} {num2++}";
                items.Add(item2);
            }
        }

        /// <summary>
        /// Replaces the active pivot table's style by name through the undo manager and, on
        /// success, moves the gallery selection to that name.
        /// </summary>
        private bool ReplaceQuickStyle(BuiltInCommands builtInCommand, string styleName)
        {
            Command command = PivotTableCommand.ReplacePivotStyle(this.ActivePivotTable, styleName);
            if (this.spreadControl.UndoManager.Execute(command).Success)
            {
                this.SelectQuickStyleItem(styleName);
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parameter is converted with ToString and passed on as the style name.
        /// </summary>
        private bool ApplyQuickStyleObject(BuiltInCommands builtInCommand, object parameter)
        {
            return this.ApplyQuickStyle(builtInCommand, parameter.ToString());
        }

        /// <summary>
        /// Applies a style only when it differs from the current one; picking the style already
        /// applied returns false without executing anything. A null or empty name is selected in
        /// the gallery as "", the None item.
        /// </summary>
        private bool ApplyQuickStyle(BuiltInCommands builtInCommand, string styleName)
        {
            if (this.ActivePivotTable.TableStyle?.Name != styleName)
            {
                Command command = PivotTableCommand.ApplyPivotStyle(this.ActivePivotTable, styleName);
                if (this.spreadControl.UndoManager.Execute(command).Success)
                {
                    this.SelectQuickStyleItem(string.IsNullOrEmpty(styleName) ? "" : styleName);
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Inserts a gallery entry for a custom style at index 0 under the Custom heading, using
        /// the style name as name, TagData and tooltip. No preview image is created for it here.
        /// </summary>
        private void AddCustomStyleItem(string styleName)
        {
            RibbonGallery quickStylesRibbonGallery = this.FindQuickStylesGallery();
            global::RibbonResourceManager resources = CreateRibbonResources();
            string str = resources.GetString("TableDesign.TableStyles.Custom");
            if (quickStylesRibbonGallery != null)
            {
                string str2 = styleName;
                RibbonGalleryItem item = new RibbonGalleryItem(str2);
                item.OwnerBar.ShowContextMenu += new MouseEventHandler(this.ShowTableStyleContextMenu);
                item.TagData = str2;
                item.ToolTip = str2;
                item.GroupName = str;
                quickStylesRibbonGallery.Items.InsertItem(0, item);
            }
        }

        /// <summary>
        /// Removes the gallery item with the given name, and does nothing when the gallery or the
        /// item is absent.
        /// </summary>
        private void RemoveCustomStyleItem(string styleName)
        {
            RibbonGallery quickStylesRibbonGallery = this.FindQuickStylesGallery();
            if ((quickStylesRibbonGallery != null) && quickStylesRibbonGallery.NativeGallery.Items.Contains(styleName))
            {
                quickStylesRibbonGallery.Items.Remove(quickStylesRibbonGallery.Items[styleName]);
            }
        }

        /// <summary>
        /// Clears the style by applying null, then selects the None item. It returns true even when
        /// the apply step did nothing, as when the table already had no style.
        /// </summary>
        private bool ClearQuickStyleSelection(BuiltInCommands builtInCommand, object parameter)
        {
            this.ApplyQuickStyle(builtInCommand, null);
            this.SelectQuickStyleItem("");
            return true;
        }

        /// <summary>
        /// Moves the gallery selection to the item named styleName. CommandName is cleared while
        /// Selected is set and restored afterwards, so the selection changes with no command bound
        /// to the gallery.
        /// </summary>
        private void SelectQuickStyleItem(string styleName)
        {
            RibbonGallery quickStylesRibbonGallery = this.FindQuickStylesGallery();
            if (quickStylesRibbonGallery != null)
            {
                string commandName = quickStylesRibbonGallery.CommandName;
                quickStylesRibbonGallery.CommandName = null;
                // A null name resets the selection to index -1 before the loop looks for a
                // matching item.
                if (styleName == null)
                {
                    quickStylesRibbonGallery.SelectedIndex = -1;
                }
                for (int i = 0; i < quickStylesRibbonGallery.Items.Count; i++)
                {
                    RibbonGalleryItem item = quickStylesRibbonGallery.Items[i];
                    if ((item != null) && (item.Name == styleName))
                    {
                        item.Selected = true;
                        break;
                    }
                }
                quickStylesRibbonGallery.CommandName = commandName;
            }
        }
    }
}
