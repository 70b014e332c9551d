/*
 * Builds the ribbon's Formulas tab (function galleries, defined names, formula auditing,
 * calculation and sparkline settings) and parts of the Home tab, and handles the commands those
 * items raise. Builder methods give groups and items names, command names and command parameters.
 * The command methods take a BuiltInCommands value and that parameter and return a bool; most
 * return true unconditionally. OnFormulasTabStateChanged and OnTabStateChanged later look groups
 * and items up by the names the builders gave them, so renaming one drops it out of state updates.
 * IsUpdatingState is set around these programmatic changes, and the sparkline group and its
 * settings dialog are chosen from the active cell's formula prefix.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Text;
using System.Windows.Forms;
using C1.Win.Ribbon;
using FarPoint.Win.Spread.CellType;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.CalcEngine;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using ICellType = FarPoint.Win.Spread.CellType.ICellType; // not 154's GrapeCity.Spreadsheet.ICellType
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// The three arrays are parallel, indexed by the same i: gallery i gets its caption from
        /// functionSegments[i], its items from functions[i] and its "more functions" menu entry
        /// from categories[i]. The loop runs functions.Length times, so the other two arrays must
        /// be at least that long.
        /// </summary>
        private void CreateFunctionGalleries(string[] functionSegments, FunctionCategory[] categories, BuiltinFunction[][] functions, RibbonItemCollection collection)
        {
            // The workbook set's language package supplies the localized display text for each
            // function, while the item name stays the function's own Name.
            var language = this.spreadControl.AsWorkbook().WorkbookSet.LanguagePackage;
            for (int i = 0; i < functions.Length; i++)
            {
                // Each gallery is collapsed to one visible row and owner-drawn, so its items
                // appear as a text-only drop-down list painted by DrawFunctionGalleryItem.
                RibbonGallery gallery = new RibbonGallery(functionSegments[i]);
                gallery.GripHandleVisible = false;
                gallery.Expanded = false;
                gallery.VisibleItems = 1;
                gallery.LegacyName = true;
                gallery.CommandName = "InsertFunction";
                gallery.ItemSize = new Size(150, 30);
                gallery.NativeGallery.OwnerDraw = true;
                gallery.NativeGallery.DrawItem += this.DrawFunctionGalleryItem;
                var items = gallery.Items;
                foreach (var index in functions[i])
                {
                    var function = BuiltInDatas.GetFunction(index);
                    string name = function.Name;
                    RibbonGalleryItem item = new RibbonGalleryItem(name);
                    item.InComponentTab = false;
                    item.CommandName = "InsertFunction";
                    item.Text = language.GetName(function);
                    // The BuiltinFunction value is the command parameter, which is the first case
                    // ToggleInsertFunctionCommand tests.
                    item.CommandParameter = index;
                    items.Add(item);
                }
                // This menu entry sends the FunctionCategory instead of a function, which takes
                // ToggleInsertFunctionCommand's second branch.
                RibbonButton moreFunctionsItem = new RibbonButton("InsertFunction");
                moreFunctionsItem.CommandParameter = categories[i];
                moreFunctionsItem.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Function);
                ((RibbonItem)moreFunctionsItem).ResourceKeyBase = "Formulas.FunctionLibrary.Text";
                gallery.MenuItems.Add(moreFunctionsItem);
                collection.Add(gallery);
            }
        }

        /// <summary>
        /// Paints one function gallery item as text only, after the default background.
        /// </summary>
        private void DrawFunctionGalleryItem(object sender, C1.Win.Ribbon.DrawItemEventArgs e)
        {
            var item = (GalleryItemModel)e.Item;
            e.DrawBackground();
            Rectangle r = e.Bounds;
            // The text is shifted right by the small icon width, so names line up as if an icon
            // column sat on the left. For example, with a 16-pixel icon size, a 150-wide item
            // draws its text in the right 134 pixels.
            var offsetX = RibbonIconItem.SmallIconSize;
            r.X += offsetX;
            r.Width -= offsetX;
            // PreserveGraphicsClipping keeps the text inside the clip region already set on the
            // Graphics for this item.
            TextRenderer.DrawText(e.Graphics, item.Text, e.Font, r, e.ForeColor, TextFormatFlags.VerticalCenter | TextFormatFlags.PreserveGraphicsClipping);
        }

        /// <summary>
        /// Builds the Defined Names group; Ctrl+F3 opens the Name Manager. The group name
        /// "DefinedNames" is what OnFormulasTabStateChanged matches.
        /// </summary>
        private void AddDefinedNamesGroup(RibbonTab tab, ComponentResourceManager resources)
        {
            var group = new RibbonGroup("DefinedNames");
            var nameManager = new RibbonButton("NameManager");
            nameManager.ShortcutKeys = Keys.Control | Keys.F3;
            group.Add(nameManager);
            var defineName = new RibbonButton("DefineName");
            group.Add(defineName);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Builds the Formula Auditing group with small icons: two trace buttons, a Remove Arrows
        /// split button and the Show Formulas toggle, whose name "ShowFormulas" is checked against
        /// the view's DisplayFormulas during state updates.
        /// </summary>
        private void AddFormulaAuditingGroup(RibbonTab tab, ComponentResourceManager resources)
        {
            var group = new RibbonGroup("FormulaAuditing");
            var tracePrecedents = new RibbonButton("TracePrecedents");
            tracePrecedents.LargeIcon = false;
            group.Add(tracePrecedents);
            var traceDependents = new RibbonButton("TraceDependents");
            traceDependents.LargeIcon = false;
            group.Add(traceDependents);
            var removeArrows = new RibbonSplitButton("RemoveArrows");
            ((RibbonIconItem)removeArrows).LargeIcon = false;
            var splitItems = removeArrows.Items;
            // The split button's first child repeats the parent's name and icon, so the default
            // action is also offered inside the drop-down, above a separator and the two specific
            // removal buttons.
            var RemoveArrows = new RibbonButton("RemoveArrows");
            RemoveArrows.LargeIcon = false;
            RemoveArrows.UseSameIconAsParent = true;
            splitItems.Add(RemoveArrows);
            splitItems.AddSeparator();
            var removePrecedentArrow = new RibbonButton("RemovePrecedentArrows");
            removePrecedentArrow.LargeIcon = false;
            splitItems.Add(removePrecedentArrow);
            var removeDependantArrrow = new RibbonButton("RemoveDependentArrows");
            removeDependantArrrow.LargeIcon = false;
            splitItems.Add(removeDependantArrrow);
            group.Add(removeArrows);
            var showFormulaButton = new RibbonToggleButton("ShowFormulas");
            showFormulaButton.LargeIcon = false;
            group.Add(showFormulaButton);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Builds the Calculation group: a menu holding three Calculation mode toggles plus
        /// Calculate Now (F9) and Calculate Sheet (Shift+F9).
        /// </summary>
        private void AddCalculationGroup(RibbonTab tab, ComponentResourceManager resources)
        {
            string radioGroupId = "Calculation";
            var group = new RibbonGroup("Calculation");
            group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CalculationOptions);
            // Each toggle's name is the enum value's text and its parameter is the enum value
            // itself, which SetCalculationCommand casts back to Calculation.
            var automaticItem = new RibbonToggleButton(Calculation.Automatic.ToString());
            automaticItem.CommandParameter = Calculation.Automatic;
            var semiautomaticItem = new RibbonToggleButton(Calculation.Semiautomatic.ToString());
            semiautomaticItem.CommandParameter = Calculation.Semiautomatic;
            var manualItem = new RibbonToggleButton(Calculation.Manual.ToString());
            manualItem.CommandParameter = Calculation.Manual;
            var verticalMenu = new RibbonMenu("CalculationOptions");
            verticalMenu.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CalculationOptions);
            // The pressed toggle is synced to the engine's current mode each time the menu drops
            // down, in OnCalculationMenuDropDown.
            verticalMenu.DropDownCore.DropDown += this.OnCalculationMenuDropDown;
            var items = verticalMenu.Items;
            items.Add(automaticItem);
            items.Add(semiautomaticItem);
            items.Add(manualItem);
            // The cast to RibbonToggleButton is valid only because the three items added just
            // above are all toggles; adding another item type here would make the loop throw.
            foreach (RibbonToggleButton item in items)
            {
                item.CommandName = "ChangeCalculation";
                // All three toggles share one toggle group name, so pressing one releases the
                // others.
                item.NativeButton.ToggleGroupName = radioGroupId;
                item.NativeButton.CanDepress = false;
            }
            group.Add(verticalMenu);
            var calculateNow = new RibbonButton("CalculateNow");
            calculateNow.LargeIcon = false;
            calculateNow.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CalculationOptions, RibbonIconItem.SmallIconSize);
            calculateNow.CommandName = "CalculateWorkbook";
            calculateNow.ShortcutKeys = Keys.F9;
            group.Add(calculateNow);
            var calculateSheet = new RibbonButton("CalculateSheet");
            calculateSheet.CommandName = "CalculateSheet";
            calculateSheet.ShortcutKeys = Keys.Shift | Keys.F9;
            calculateSheet.LargeIcon = false;
            calculateSheet.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CalculateSheet, RibbonIconItem.SmallIconSize);
            group.Add(calculateSheet);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Presses the menu item that matches the engine's current mode. The item order built in
        /// AddCalculationGroup is Automatic, Semiautomatic, Manual.
        /// </summary>
        private void OnCalculationMenuDropDown(object sender, EventArgs e)
        {
            var menu = (RibbonMenuItem)sender;
            Calculation calculation = this.spreadControl.AsWorkbook().WorkbookSet.CalculationEngine.Calculation;
            // Manual is mapped to the third item explicitly; any other mode uses its numeric value
            // minus one as the index, so a value of 1 presses the first item and 2 the second.
            if (calculation == Calculation.Manual)
                ((RibbonToggleButton2)menu.Items[2]).Pressed = true;
            else
                ((RibbonToggleButton2)menu.Items[(int)calculation - 1]).Pressed = true;
        }

        /// <summary>
        /// Recalculates the whole workbook; the command and parameter arguments are not used.
        /// </summary>
        private bool CalculateWorkbookCommand(BuiltInCommands command, object parameter)
        {
            this.spreadControl.AsWorkbook().Calculate();
            return true;
        }

        /// <summary>
        /// Recalculates only ActiveWorksheet.
        /// </summary>
        private bool CalculateSheetCommand(BuiltInCommands command, object parameter)
        {
            this.ActiveWorksheet.Calculate();
            return true;
        }

        /// <summary>
        /// Applies the mode carried by the toggle's CommandParameter; a parameter that is not a
        /// Calculation makes the cast throw.
        /// </summary>
        private bool SetCalculationCommand(BuiltInCommands command, object parameter)
        {
            var workbook = this.spreadControl.AsWorkbook();
            Calculation calculation = (Calculation)parameter;
            workbook.WorkbookSet.CalculationEngine.Calculation = calculation;
            // In Automatic or Semiautomatic mode the spread control is invalidated so it repaints;
            // switching to Manual leaves the display as it is.
            if (calculation != Calculation.Manual)
            {
                ((Control)this.spreadControl).Invalidate();
            }
            return true;
        }

        /// <summary>
        /// Builds the sparkline settings group. Its name "Argument" is the key
        /// UpdateSparklineGroupVisibility uses to find it, and the group starts out visible until
        /// that method runs.
        /// </summary>
        private void AddSparklineGroup(RibbonTab tab, ComponentResourceManager resources)
        {
            var group = new RibbonGroup("Argument");
            group.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SheetSettings);
            var settingsButton = new RibbonButton("Settings");
            settingsButton.CommandName = "EnhancedSparklineSettings";
            settingsButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.SheetSettings);
            group.Add(settingsButton);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Opens the Name Manager as a modeless window owned by the spread control's top-level
        /// form.
        /// </summary>
        private bool ShowNameManagerCommand(BuiltInCommands command, object parameter)
        {
            var form = BuiltInDialogs.NameManager(this.spreadControl);
            form.Show(this.spreadControl.TopLevelControl);
            return true;
        }

        /// <summary>
        /// Opens the New Name dialog modelessly; the close handler reports the result and disposes
        /// the form.
        /// </summary>
        private bool ShowDefineNameCommand(BuiltInCommands command, object parameter)
        {
            var form = BuiltInDialogs.NewName(spreadControl);
            form.FormClosed += this.OnDefineNameFormClosed;
            form.Show(this.spreadControl.TopLevelControl);
            return true;
        }

        /// <summary>
        /// Detaches itself before disposing, so the handler is not left attached to the closed
        /// form.
        /// </summary>
        private void OnDefineNameFormClosed(object sender, FormClosedEventArgs e)
        {
            Form form = (Form)sender;
            form.FormClosed -= this.OnDefineNameFormClosed;
            // DefineNameCompleted is raised only when the dialog closed with OK; a cancelled
            // dialog raises nothing.
            if (form.DialogResult == DialogResult.OK)
            {
                ExecuteCommandEventArgs args = new ExecuteCommandEventArgs("DefineNameCompleted", null);
                RaiseCommandExecuted(args);
            }
            form.Dispose();
        }

        /// <summary>
        /// Decides what to refresh from the kind of state change. flag1 means refresh everything,
        /// flag2 means the tab's enabled and checked states need updating, and flag3 means the
        /// sparkline group's visibility needs updating.
        /// </summary>
        private void OnFormulasTabStateChanged(GrapeCity.Spreadsheet.UI.StateEventArgs spreadState)
        {
            bool flag1 = spreadState.RefreshAll;
            bool flag2 = flag1;
            bool flag3 = flag1;
            // When not refreshing all, only three event kinds set the flags. Worksheet events act
            // on a selection change, cell events on an active cell change (with formula changes
            // also affecting sparklines), and user events on an edit change. Any other kind leaves
            // flag2 and flag3 false, so nothing happens.
            if (!flag1)
            {
                switch (spreadState)
                {
                    case GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs _:
                        flag2 = ((GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs)spreadState).Selection;
                        break;
                    case GrapeCity.Spreadsheet.UI.CellStateEventArgs _:
                        var cellState = spreadState as GrapeCity.Spreadsheet.UI.CellStateEventArgs;
                        flag2 = cellState.ActiveCellChanged;
                        flag3 = flag2 || cellState.Formula;
                        break;
                    case GrapeCity.Spreadsheet.UI.UserStateEventArgs _:
                        flag2 = ((GrapeCity.Spreadsheet.UI.UserStateEventArgs)spreadState).EditChange;
                        break;
                }
            }
            RibbonTabItem tab = null;
            if (flag1 || flag2)
            {
                tab = FindTabContainer(RibbonTabType.Formulas, true);
                // A tab that is not selected is only marked as needing a state update, and the
                // work is deferred until it is shown.
                if (!tab.Selected)
                {
                    ((RibbonTab)tab.Tag).InvalidateState();
                }
                else
                {
                    var worksheet = ActiveWorksheet;
                    if (worksheet != null)
                    {
                        tab.Enabled = true;
                        IsUpdatingState = true;
                        // flag4 and HasSelection together gate the Function Library and Formula
                        // Auditing groups; flag6 is the read-only mode used for individual
                        // auditing buttons.
                        bool flag4 = worksheet.ProtectionMode == ProtectionMode.None || AllowEditing || !AllowSorting;
                        bool flag5 = HasSelection;
                        bool flag6 = IsReadOnlyMode;
                        foreach (global::RibbonGroup2 g in tab.Groups)
                        {
                            RibbonMenuItem item4;
                            switch (g.Name)
                            {
                                case "FunctionLibrary":
                                    // The Function Library group also needs no slicers on the
                                    // sheet and CanEditFormula to be true, and it is re-evaluated
                                    // on every refresh, not just a full one.
                                    g.Enabled = flag4 & flag5 && !ContainsSlicers && CanEditFormula();
                                    continue;
                                case "DefinedNames":
                                    // Defined Names, Formula Auditing, Calculation and Calculation
                                    // Engine are only updated on a full refresh; selection or edit
                                    // changes skip them.
                                    if (flag1)
                                    {
                                        g.Enabled = IsDrawingLocked;
                                        continue;
                                    }
                                    continue;
                                case "FormulaAuditing":
                                    if (flag1)
                                    {
                                        // The assignment inside the condition both sets the
                                        // group's enabled state and decides whether its items are
                                        // updated, so a disabled group keeps its items' previous
                                        // states.
                                        if (g.Enabled = flag4 & flag5)
                                        {
                                            IWorksheetView worksheetView = worksheet.View;
                                            foreach (RibbonItem2 item in g.Items)
                                            {
                                                if (item.Name == "ShowFormulas")
                                                {
                                                    SetItemChecked(item, worksheetView.DisplayFormulas);
                                                }
                                                else
                                                {
                                                    SetItemEnabled(item, !flag6);
                                                }
                                            }
                                        }
                                        else
                                        {
                                            continue;
                                        }
                                        continue;
                                    }
                                    continue;
                                case "Calculation":
                                    // The Calculation menu is found by the name
                                    // "CalculationOptions" given in AddCalculationGroup; if it is
                                    // missing, the group is skipped.
                                    if (!flag1 || !RibbonItemCollection.TryFindByName<RibbonMenuItem>(g.Items, "CalculationOptions", out item4))
                                    {
                                        continue;
                                    }
                                    switch (this.spreadControl.AsWorkbook().WorkbookSet.CalculationEngine.Calculation)
                                    {
                                        case Calculation.Automatic:
                                            ((RibbonToggleButton2)item4.Items[0]).Pressed = true;
                                            continue;
                                        case Calculation.Semiautomatic:
                                            ((RibbonToggleButton2)item4.Items[1]).Pressed = true;
                                            continue;
                                        case Calculation.Manual:
                                            ((RibbonToggleButton2)item4.Items[2]).Pressed = true;
                                            continue;
                                        default:
                                            continue;
                                    }
                                case "CalculationEngine":
                                    if (flag1)
                                    {
                                        CheckBoxItem item7;
                                        if (RibbonItemCollection.TryFindByName<CheckBoxItem>(g.Items, "DynamicArray", out item7))
                                        {
                                            // CalcFeatures is treated as bit flags: the bit with
                                            // value 4 drives the DynamicArray checkbox, and the
                                            // sign bit (int.MinValue) drives
                                            // ReserveFormulaWhiteSpaces.
                                            item7.Checked = ((int)this.Workbook.WorkbookSet.CalculationEngine.CalcFeatures & 4) == 4;
                                        }
                                        CheckBoxItem item8;
                                        if (RibbonItemCollection.TryFindByName<CheckBoxItem>(g.Items, "ReserveFormulaWhiteSpaces", out item8))
                                        {
                                            item8.Checked = ((int)this.Workbook.WorkbookSet.CalculationEngine.CalcFeatures & int.MinValue) == int.MinValue;
                                        }
                                    }
                                    continue;
                                default:
                                    continue;
                            }
                        }
                        // IsUpdatingState is cleared only on the path that set it, so it brackets
                        // just the loop over groups.
                        IsUpdatingState = false;
                    }
                    else
                    {
                        // With no active worksheet the whole tab is disabled.
                        tab.Enabled = false;
                    }
                }
            }
            if (flag3)
            {
                IsUpdatingState = true;
                // The tab looked up earlier is reused; otherwise, such as when only flag3 is set,
                // it is looked up here.
                UpdateSparklineGroupVisibility(tab != null ? tab : FindTabContainer(RibbonTabType.Formulas, true));
                IsUpdatingState = false;
            }
        }

        /// <summary>
        /// Shows the "Argument" group only when the active cell's formula begins with one of the
        /// listed sparkline function names followed by "(", or with GC.IMAGE(. The check is
        /// case-sensitive, so "LINESPARKLINE(A1:A5)" shows the group, while "linesparkline(A1:A5)",
        /// "SUM(A1)", an empty formula or no active worksheet hides it.
        /// </summary>
        private void UpdateSparklineGroupVisibility(RibbonTabItem tab)
        {
            int index = tab.Groups.IndexOf("Argument");
            // A tab without the group, for example one built without AddSparklineGroup, is left
            // alone.
            if (index == -1)
            {
                return;
            }
            global::RibbonGroup2 ribbonGroup = tab.Groups[index];
            string str = ActiveWorksheet?.ActiveCell?.Formula;
            if (string.IsNullOrEmpty(str))
            {
                ribbonGroup.Visible = false;
            }
            else
            {
                ribbonGroup.Visible = str.StartsWith("LINESPARKLINE(") || str.StartsWith("COLUMNSPARKLINE(") || (str.StartsWith("WINLOSSSPARKLINE(") || str.StartsWith("PIESPARKLINE(")) || (str.StartsWith("AREASPARKLINE(") || str.StartsWith("SCATTERSPARKLINE(") || str.StartsWith("SPREADSPARKLINE(") || str.StartsWith("STACKEDSPARKLINE(")) || (str.StartsWith("BOXPLOTSPARKLINE(") || str.StartsWith("CASCADESPARKLINE(") || str.StartsWith("PARETOSPARKLINE(") || str.StartsWith("BULLETSPARKLINE(")) || (str.StartsWith("HBARSPARKLINE(") || str.StartsWith("VBARSPARKLINE(") || str.StartsWith("VARIANCESPARKLINE(") || str.StartsWith("MONTHSPARKLINE(")) || (str.StartsWith("YEARSPARKLINE(") || str.StartsWith("VARISPARKLINE(") || str.StartsWith("HISTOGRAMSPARKLINE(") || (str.StartsWith("GAUGEKPISPARKLINE(") || str.StartsWith("GC.IMAGE(")));
            }
        }

        /// <summary>
        /// Opens or closes the Insert Function dialog according to the parameter type. A
        /// BuiltinFunction from a gallery item preselects that function, and a FunctionCategory
        /// from a gallery's menu opens that category. Anything else, including null, passes a null
        /// function.
        /// </summary>
        private bool ToggleInsertFunctionCommand(BuiltInCommands command, object parameter)
        {
            if (parameter is BuiltinFunction)
            {
                var function = BuiltInDatas.GetFunction((BuiltinFunction)parameter);
                BuiltInDialogs.ToggleInsertFunction(this.spreadControl, function);
            }
            else if (parameter is FunctionCategory)
            {
                var category = (FunctionCategory)parameter;
                BuiltInDialogs.ToggleInsertFunction(this.spreadControl, category);
            }
            else
            {
                BuiltInDialogs.ToggleInsertFunction(this.spreadControl, (GrapeCity.CalcEngine.Function)null);
            }
            return true;
        }

        /// <summary>
        /// Sets the enabled state of every item in the Function Library group from the spread's
        /// editing state. If EditMode2 and EditMode are both set, items follow CanEditFormula and
        /// AutoSum is always disabled. If only EditMode2 is set, all items are disabled. If
        /// EditMode2 is clear, all items are enabled.
        /// </summary>
        private void UpdateFunctionLibraryGroup(RibbonGroup functionLibraryGroup)
        {
            bool actived;
            FarPoint.Win.Spread.RalraNo spread = Spread;
            if (spread.EditMode2)
            {
                if (spread.EditMode)
                {
                    bool canEdit = CanEditFormula();
                    foreach (RibbonItem item in functionLibraryGroup.Items)
                    {
                        item.Enabled = canEdit && item.Name != "AutoSum";
                    }
                    return;
                }
                actived = false;
            }
            else
            {
                actived = true;
            }
            foreach (RibbonItem item in functionLibraryGroup.Items)
            {
                item.Enabled = actived;
            }
        }

        /// <summary>
        /// Applies an interaction mode to a whole tab by group name, then refreshes a selected tab
        /// so its items pick up the change.
        /// </summary>
        private void OnTabStateChanged(RibbonTab tab, InteractionState mode)
        {
            switch (mode)
            {
                // Restricted keeps only the Function Library group live, and its items are judged
                // by UpdateFunctionLibraryGroup; this branch does not refresh the tab.
                case InteractionState.Restricted:
                    foreach (RibbonGroup ribbonGroup in tab.Groups)
                    {
                        switch (ribbonGroup.Name)
                        {
                            case "FunctionLibrary":
                                this.UpdateFunctionLibraryGroup(ribbonGroup);
                                continue;
                            default:
                                ribbonGroup.Enabled = false;
                                continue;
                        }
                    }
                    break;
                // ReadOnly leaves only the Calculation group usable, so recalculation and mode
                // changes still work.
                case InteractionState.ReadOnly:
                    foreach (RibbonGroup ribbonGroup in tab.Groups)
                    {
                        switch (ribbonGroup.Name)
                        {
                            case "Calculation":
                                ribbonGroup.Enabled = true;
                                continue;
                            default:
                                ribbonGroup.Enabled = false;
                                continue;
                        }
                    }
                    if (tab.Selected)
                    {
                        RefreshTab(tab, true);
                        break;
                    }
                    break;
                // Every other mode enables all groups except Function Library, which is still
                // judged item by item.
                default:
                    foreach (RibbonGroup ribbonGroup in tab.Groups)
                    {
                        switch (ribbonGroup.Name)
                        {
                            case "FunctionLibrary":
                                this.UpdateFunctionLibraryGroup(ribbonGroup);
                                continue;
                            default:
                                ribbonGroup.Enabled = true;
                                continue;
                        }
                    }
                    if (tab.Selected)
                    {
                        RefreshTab(tab, true);
                        break;
                    }
                    break;
            }
        }

        /// <summary>
        /// Opens the settings dialog for the sparkline in the active cell, chosen from the
        /// formula's function name. It returns false when the formula is empty or its prefix
        /// matches no known type.
        /// </summary>
        private bool ShowSparklineSettingsCommand(BuiltInCommands command, object parameter)
        {
            string str = ActiveWorksheet.ActiveCell.Formula;
            if (!string.IsNullOrEmpty(str))
            {
                // The type name is the text before "SPARKLINE("; formulas without it, such as
                // GC.IMAGE, fall back to the text before the first "(". For example,
                // "PIESPARKLINE(A1:A3)" finds index 3 and yields "PIE", and "GC.IMAGE(B2)" finds
                // index 8 and yields "GC.IMAGE".
                int length = str.IndexOf("SPARKLINE(");
                if (length == -1)
                {
                    length = str.IndexOf("(");
                }
                // Trim strips '=' characters from both ends before everything from the found index
                // onward is removed, leaving only the type prefix to switch on.
                string sparklineType = str.Trim(new char[] { '=' }).Remove(length, str.Length - length);
                Form settingForm;
                switch (sparklineType)
                {
                    case "CASCADE":
                        settingForm = this.CreateDialog("CascadeSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "AREA":
                        settingForm = this.CreateDialog("AreaSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "PIE":
                        settingForm = this.CreateDialog("PieSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "BOXPLOT":
                        settingForm = this.CreateDialog("BoxPlotSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "VARI":
                        settingForm = this.CreateDialog("VariSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "SCATTER":
                        settingForm = this.CreateDialog("ScatterSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "MONTH":
                        // MONTH and YEAR share one form, as do HBAR and VBAR; each pair differs
                        // only in the bool arguments passed to it.
                        settingForm = this.CreateDialog("MonthYearSparklineSettingForm", new object[] { spreadControl, true });
                        break;
                    case "YEAR":
                        settingForm = this.CreateDialog("MonthYearSparklineSettingForm", new object[] { spreadControl, false });
                        break;
                    case "BULLET":
                        // The bullet form is created by reflection from the
                        // GrapeCity.Spreadsheet.DataVisualization assembly, with the spread
                        // control as its constructor argument. Passing false to Type.GetType makes
                        // it return null instead of throwing when the type cannot be found.
                        settingForm = (Form)Activator.CreateInstance(Type.GetType("GrapeCity.Spreadsheet.DataVisualization.BulletSparklineSettingForm, GrapeCity.Spreadsheet.DataVisualization", false), spreadControl);
                        break;
                    case "SPREAD":
                        settingForm = this.CreateDialog("SpreadSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "STACKED":
                        settingForm = this.CreateDialog("StackedSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "HISTOGRAM":
                        settingForm = this.CreateDialog("HistogramSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "PARETO":
                        settingForm = this.CreateDialog("ParetoSparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "HBAR":
                        settingForm = this.CreateDialog("HVbarSparklineSettingForm", new object[] { spreadControl, true, false });
                        break;
                    case "VBAR":
                        settingForm = this.CreateDialog("HVbarSparklineSettingForm", new object[] { spreadControl, false, false });
                        break;
                    case "GAUGEKPI":
                        settingForm = this.CreateDialog("GaugeKPISparklineSettingForm", new object[] { spreadControl });
                        break;
                    case "GC.IMAGE":
                        settingForm = this.CreateDialog("ImageSettingForm", new object[] { spreadControl });
                        break;
                    case "WINLOSS":
                    // WINLOSS, LINE and COLUMN share one settings form.
                    case "LINE":
                    case "COLUMN":
                        settingForm = this.CreateDialog("CompatibleSparklineSettingForm", new object[] { spreadControl });
                        break;
                    default:
                        return false;
                }
                this.ShowModelessDialog(settingForm);
                return true;
            }
            return false;
        }

        /// <summary>
        /// Reports whether a formula may be entered in the active cell. With no spread control it
        /// returns true. Otherwise it needs user formulas allowed, alignment formatting allowed, no
        /// read-only mode and no active pivot table.
        /// </summary>
        internal bool CanEditFormula()
        {
            FarPoint.Win.Spread.RalraNo storeObject = spreadControl;
            if (storeObject == null)
            {
                return true;
            }
            if (storeObject.AllowUserFormulas && CanFormatAlignment && !IsReadOnlyMode && ActivePivotTable == null)
            {
                Worksheet worksheet = ActiveWorksheet;
                int row;
                int column;
                worksheet.View.GetActiveCell(out row, out column);
                // On a protected sheet a locked active cell refuses formulas.
                if (worksheet.ProtectionMode != ProtectionMode.None && worksheet.ContainsLockedCell(row, column, row, column))
                {
                    return false;
                }
                // Outside edit mode, or with an empty editor, a formula can still be started, so
                // the method returns true.
                string text = storeObject.EditMode ? storeObject.EditingControl?.Text : null;
                if (string.IsNullOrEmpty(text))
                {
                    return true;
                }
                FarPoint.Win.Spread.SheetView sheetView = storeObject.ActiveSheet;
                ICellType cellType = sheetView.ActiveCell.CellType;
                // Cells with no cell type (when legacy flag bit 1 is clear) or a UniversalCellType
                // let UIHelper.IsInputtedFormula judge the typed text. Any other cell type accepts
                // only text starting with '=', so "=SUM(" passes and "abc" does not.
                if ((cellType == null && ((int)storeObject.LegacyBehaviors & 1) == 0) || cellType is UniversalCellType)
                {
                    return GrapeCity.Spreadsheet.UI.UIHelper.IsInputtedFormula(sheetView.AsWorksheet(), 0, 0, text, null, true);
                }
                return text[0] == '=';
            }
            return false;
        }

        /// <summary>
        /// Builds the Home tab's groups in display order, then applies resources and sets the
        /// initial border and underline buttons.
        /// </summary>
        private RibbonTab CreateHomeTab(RibbonResourceManager resources, bool selectedFirstTab)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.Home, "Home");
            AddClipboardGroup(tab);
            CreateFontGroup(tab, resources);
            RibbonGroup ribbonGroup = CreateAlignmentGroup(tab, resources);
            AddNumberGroup(tab, resources);
            RibbonGroup group = null;
            group = CreateCellTypeGroup(tab, resources);
            BuildStylesGroup(tab, resources);
            AddCellsGroup(tab, resources);
            AddEditingGroup(tab, resources);
            // Resources are applied before the tooltip copying below, because that code reads
            // tooltips that ApplyTabResources fills in.
            resources.ApplyTabResources(tab.Core);
            UpdateBorderButton(tab, "Bottom");
            UpdateUnderlineButton(tab, UnderlineStyle.Single);
            // The "Merge" item's type depends on CanMergeCells: a drop-down whose MergeCenter
            // entry inherits its tooltip, or a single toggle button that gets its own text. The
            // casts on each branch rely on that.
            if (CanMergeCells)
            {
                DropDownBase orientationItem = (DropDownBase)ribbonGroup.NativeGroup.Items["Orientation"];
                orientationItem.Items["FormatCellAlignment"].ToolTip = ribbonGroup.LauncherToolTip;
                DropDownBase mergedDropdown = (DropDownBase)ribbonGroup.NativeGroup.Items["Merge"];
                mergedDropdown.Items["MergeCenter"].ToolTip = mergedDropdown.ToolTip;
            }
            else
            {
                RibbonToggleButton2 mergedButton = (RibbonToggleButton2)ribbonGroup.NativeGroup.Items["Merge"];
                mergedButton.Text = resources.GetString("Home.Alignment.Merges.Text");
            }
            if (group != null)
            {
                ResizeCellTypesGroup(group);
            }
            return tab;
        }

        /// <summary>
        /// Sizes the cell type gallery's items to fit the widest item label. Joining the labels one
        /// per line and measuring the block gives the widest line's width. That width is divided by
        /// the DPI scale factor and rounded half away from zero; for example, a measured 181 pixels
        /// at scale 2.0 becomes 91 (90.5 rounded up).
        /// </summary>
        private void ResizeCellTypesGroup(RibbonGroup home_Number)
        {
            var galleryButton = (RibbonGallery2)home_Number.NativeGroup.Items["CellTypes"];
            var items = galleryButton.Items;
            // The builder comes from StringBuilderCache and is returned by GetStringAndRelease, so
            // it must not be used after that call.
            StringBuilder sb = StringBuilderCache.Acquire(BuilderCapacity);
            for (int i = 0, count = items.Count; i < count; i++)
            {
                sb.AppendLine(items[i].Text);
            }
            int width = (int)Math.Round((double)(TextRenderer.MeasureText(StringBuilderCache.GetStringAndRelease(sb), this.ribbonHost.Font).Width / FarPoint.Win.DPISupporting.DPIUtils.ScaleFactor), MidpointRounding.AwayFromZero);
            // The item width adds BandedRowsActionId to the measured width; the height is fixed at
            // 72.
            galleryButton.ItemSize = new Size(width + BandedRowsActionId, 72);
        }

        /// <summary>
        /// Refreshes the table style gallery when it opens. Items are enabled when there is no
        /// selection. With more than one selection they are enabled only if the active cell is in a
        /// table. With exactly one selection they are enabled when Tables.IsAvailable for that
        /// range matches whether the active cell is in a table.
        /// </summary>
        private void UpdateTableStyleGallery(object sender, EventArgs e)
        {
            bool flag1 = this.ActiveWorksheet.ActiveCell.Table != null;
            int selectionCount = this.ActiveWorksheet.View.SelectionCount;
            bool flag2 = selectionCount == 0;
            if (selectionCount > 1)
            {
                flag2 = flag1;
            }
            else if (selectionCount == 1)
            {
                Reference reference = this.ActiveWorksheet.View.GetSelection(0);
                bool flag3 = this.ActiveWorksheet.Tables.IsAvailable(reference.Row, reference.Column, reference.Row2, reference.Column2);
                flag2 = flag3 == flag1;
            }
            // The native gallery's Tag holds its RibbonGallery wrapper, whose items are the ones
            // updated.
            RibbonGallery tag = (RibbonGallery)((RibbonGallery2)sender).Tag;
            this.IsUpdatingState = true;
            foreach (RibbonGalleryItem galleryItem in tag.Items)
            {
                galleryItem.Enabled = flag2;
                // An item is selected only when the active cell's table uses the style named by
                // the item's resolved parameter; the && skips the Table lookup when there is no
                // table.
                galleryItem.Selected = flag1 && ((RibbonItem)galleryItem).ResolvedParameter.ToString() == this.ActiveWorksheet.ActiveCell.Table.TableStyleName;
            }
            this.IsUpdatingState = false;
        }

        /// <summary>
        /// Builds the AutoSum split button. Its main action runs AutoFunction with Sum, and its
        /// drop-down offers Sum, Average, Count, Max and Min, each passing its BuiltinFunction
        /// value.
        /// </summary>
        private RibbonSplitButton CreateAutoSumSplitButton()
        {
            RibbonSplitButton ribbonSplitButton = new RibbonSplitButton("AutoSum");
            ((RibbonItem)ribbonSplitButton).ResourceKeyBase = "Home.Editing";
            ribbonSplitButton.CommandName = "AutoFunction";
            ribbonSplitButton.CommandParameter = BuiltinFunction.Sum;
            RibbonButton toolStripButton1 = new RibbonButton("Sum");
            toolStripButton1.CommandParameter = BuiltinFunction.Sum;
            toolStripButton1.UseSameIconAsParent = true;
            ribbonSplitButton.AddItem(toolStripButton1);
            RibbonButton toolStripButton2 = new RibbonButton("Average");
            toolStripButton2.CommandParameter = BuiltinFunction.AVERAGE;
            ribbonSplitButton.AddItem(toolStripButton2);
            RibbonButton toolStripButton3 = new RibbonButton("CountNumbers");
            toolStripButton3.CommandParameter = BuiltinFunction.COUNT;
            ribbonSplitButton.AddItem(toolStripButton3);
            RibbonButton toolStripButton4 = new RibbonButton("Max");
            toolStripButton4.CommandParameter = BuiltinFunction.MAX;
            ribbonSplitButton.AddItem(toolStripButton4);
            RibbonButton toolStripButton5 = new RibbonButton("Min");
            toolStripButton5.CommandParameter = BuiltinFunction.MIN;
            ribbonSplitButton.AddItem(toolStripButton5);
            RibbonItemCollection items = ribbonSplitButton.Items;
            // This loop runs before MoreFunctions is added, so it gives AutoFunction only to the
            // five function buttons; run later, it would overwrite MoreFunctions' InsertFunction
            // command.
            foreach (RibbonItem ribbonItem in items)
                ribbonItem.CommandName = "AutoFunction";
            items.AddSeparator();
            // MoreFunctions sets no CommandParameter, so ToggleInsertFunctionCommand receives no
            // function or category for it and opens the dialog with a null function.
            RibbonButton toolStripButton6 = new RibbonButton("MoreFunctions");
            toolStripButton6.CommandName = "InsertFunction";
            ribbonSplitButton.AddItem(toolStripButton6);
            return ribbonSplitButton;
        }
    }
}
