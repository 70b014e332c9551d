/*
 * Builds and runs the table-style galleries on the ribbon. It fills them with the workbook's
 * custom styles, an optional None entry and every built-in style. It answers each item's context
 * menu by applying, replacing, modifying, duplicating, deleting or making a style the default. It
 * also paints a small table preview for each gallery item. Every gallery item carries its style in
 * TagData: a BuiltInTableStyles or BuiltInPivotStyles value, a style name, or an empty string for
 * None. The menu, drawing and lookup code all branch on that TagData type. Most actions take one
 * of two paths set by the LegacyBehaviors.Ribbon flag: the legacy path changes the style
 * collection and galleries directly, while the other runs undoable commands through
 * spreadControl.UndoManager.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Resources;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet.Commands;
using static GrapeCity.Spreadsheet.Commands.TableStyleCommand;
using GrapeCity.Spreadsheet.Commands.PivotTables;
using GrapeCity.Spreadsheet.Extensions;
using GrapeCity.Spreadsheet.Extensions.Gdi;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon;

partial class RibbonBar
{
    /// <summary>
    /// Fills the gallery in a fixed order: the custom styles under the Custom group, then the None
    /// entry if noneable is set, then every built-in style grouped as Light, Medium and Dark. Only
    /// gallery.Items is used, so the ref parameter is never reassigned here.
    /// </summary>
    private void PopulateTableStyleGallery(ref RibbonGallery gallery, RibbonResourceManager r, bool noneable = false)
    {
        // Add table styles and their information to the gallery.
        RibbonGalleryItemCollection items = gallery.Items;
        string groupname;
        var workbook = spreadControl.AsWorkbook();
        var tableStyleCollection = workbook.TableStyles;
        // Custom styles sit at the end of the collection, from CustomStyleStartIndex up to
        // Count-1. For example, a start of 60 and a count of 62 adds indexes 60 and 61. The
        // surrounding if keeps the do-while from running when there are no custom styles.
        int index = tableStyleCollection.CustomStyleStartIndex;
        int count = tableStyleCollection.Count;
        if (index < count)
        {
            groupname = r.GetString("TableDesign.TableStyles.Custom");
            do
            {
                var tableStyle = tableStyleCollection[index];
                // Custom styles whose ShowAsAvailableTableStyle is false are left out of the
                // gallery, but they stay in the collection.
                if (tableStyle.ShowAsAvailableTableStyle)
                {
                    RibbonGalleryItem item = new RibbonGalleryItem(tableStyle.Name);
                    item.OwnerBar.ShowContextMenu += ShowTableStyleContextMenu;
                    item.ToolTip = tableStyleCollection[index].NameLocal;
                    ((RibbonItem)item).TagData = tableStyle.Name;
                    item.GroupName = groupname;
                    items.Add(item);
                }
            } while (++index != count);
        }
        string tooltip;

        groupname = r.GetString("TableDesign.TableStyles.Light");
        // The None entry has an empty name and an empty-string TagData. ShowTableStyleContextMenu
        // reads an empty-string TagData as None, and SelectGalleryItem("") can only match this
        // entry.
        if (noneable)
        {
            // Only for PivotTable do we add None option.
            RibbonGalleryItem item = new RibbonGalleryItem("");
            item.OwnerBar.ShowContextMenu += ShowTableStyleContextMenu;
            item.ToolTip = r.GetString("TableDesign.TableStyles.None");
            ((RibbonItem)item).TagData = "";
            item.GroupName = groupname;
            items.Add(item);
        }
        // The numbers in the tooltips count from 1 within each group, and the switch below resets
        // the count at the first Medium style and the first Dark style. For example, the third
        // Light style gets number 3 and TableStyleMedium1 gets number 1.
        int tooltipId = 1;
        tooltip = r.GetString("TableDesign.TableStyle.TableStyleLight.ToolTip");
        // Enum.GetValues returns the values in ascending order of their underlying values. The
        // grouping relies on every Light member coming before TableStyleMedium1, and on the Dark
        // members coming after the Medium ones.
        foreach (BuiltInTableStyles styleId in (BuiltInTableStyles[])Enum.GetValues(typeof(BuiltInTableStyles)))
        {
            // Only the first Medium value and the first Dark value change the group and tooltip.
            // Every other value keeps the group set by the one before it.
            switch (styleId)
            {
                case BuiltInTableStyles.TableStyleMedium1:
                    groupname = r.GetString("TableDesign.TableStyles.Medium");
                    tooltip = r.GetString("TableDesign.TableStyle.TableStyleMedium.ToolTip");
                    tooltipId = 1;
                    break;
                case BuiltInTableStyles.TableStyleDark1:
                    groupname = r.GetString("TableDesign.TableStyles.Dark");
                    tooltip = r.GetString("TableDesign.TableStyle.TableStyleDark.ToolTip");
                    tooltipId = 1;
                    break;
            }
            RibbonGalleryItem item = new RibbonGalleryItem(tableStyleCollection[styleId].Name);
            item.OwnerBar.ShowContextMenu += ShowTableStyleContextMenu;
            ((RibbonItem)item).TagData = styleId;
            item.GroupName = groupname;
            // The tooltip starts with a colour name taken from the style's own formatting. For
            // example, the tooltip reads as the colour name, a comma, then the group tooltip text
            // and the number.
            string colorString = ColorExtentions.GetTableStyleColorName(spreadControl.AsWorkbook(), (TableStyle)workbook.TableStyles[styleId], true, false);
            item.ToolTip = colorString + ", " + tooltip + " " + (tooltipId++);
            items.Add(item);
        }
    }

    /// <summary>
    /// Opens the table style editor and asks TableUtils.CreateNewTableStyle for a new style. It
    /// returns true only when a style comes back. Any exception is shown as a warning message box,
    /// and the method then returns false.
    /// </summary>
    private bool CreateTableStyleFromEditor(BuiltInCommands command, object value)
    {
        // Returns true if a table style was added.
        try
        {
            bool isPivotTable = ActivePivotTable != null;
            var spread = ActiveSheetView;
            var tableView = spread.GetTable(spread.ActiveRowIndex, spread.ActiveColumnIndex);
            System.Windows.Forms.Form tableStyleEditorForm = null;
            GrapeCity.Spreadsheet.TableStyle tableStyle = null;
            tableStyleEditorForm = FarPoint.Win.Spread.TableUtils.TableStyleEditorForm(spreadControl, ActivePivotTable);
            bool dirty = false;
            tableStyle = FarPoint.Win.Spread.TableUtils.CreateNewTableStyle(tableStyleEditorForm, ref dirty, true);
            if (tableStyle != null)
            {
                // Only under legacy ribbon behavior is the new style pushed into the galleries
                // here. Otherwise the galleries are not touched by this method.
                if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Ribbon) != LegacyBehaviors.None)
                {
                    AddStyleToGalleries(tableStyle.Name);
                }
                return true;
            }
        }
        catch (System.Exception ex)
        {
            System.Windows.Forms.MessageBox.Show(ex.Message, spreadControl.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
        }
        return false;
    }

    // Called to update table style galleries in the ribbon for a new style.
    private void AddStyleToGalleries(string tableStyleName)
    {
        var gallery = FindTableStyleGallery();
        RibbonResourceManager r = CreateRibbonResources();
        var groupname = r.GetString("TableDesign.TableStyles.Custom");
        if (gallery != null)
        {
            string name = tableStyleName;
            RibbonGalleryItem item = new RibbonGalleryItem(name);
            item.OwnerBar.ShowContextMenu += ShowTableStyleContextMenu;
            ((RibbonItem)item).TagData = name;
            item.ToolTip = name;
            item.GroupName = groupname;
            gallery.Items.InsertItem(0, item);
        }
        var gallery2 = FindTableStyleGallery(false);
        if (gallery2 != null)
        {
            string name = tableStyleName;
            RibbonGalleryItem item = new RibbonGalleryItem(name);
            item.OwnerBar.ShowContextMenu += ShowTableStyleContextMenu;
            ((RibbonItem)item).TagData = name;
            item.ToolTip = name;
            item.GroupName = groupname;
            gallery2.Items.InsertItem(0, item);
        }
    }

    /// <summary>
    /// Removes a style's item from both galleries by name. Each gallery is first checked with
    /// Contains, so a name that is not in a gallery is skipped rather than indexed.
    /// </summary>
    private void RemoveStyleFromGalleries(string tableStyleName)
    {
        var gallery = FindTableStyleGallery();
        if (gallery != null)
        {
            if (gallery.NativeGallery.Items.Contains(tableStyleName))
            {
                gallery.Items.Remove(gallery.Items[tableStyleName]);
            }
        }
        var gallery2 = FindTableStyleGallery(false);
        if (gallery2 != null)
        {
            if (gallery2.NativeGallery.Items.Contains(tableStyleName))
            {
                gallery2.Items.Remove(gallery2.Items[tableStyleName]);
            }
        }
    }

    /// <summary>
    /// With no active PivotTable, clears the style on the selected tables by applying a null style
    /// name, then selects the None entry in the contextual gallery. PivotTables go to
    /// ClearQuickStyleSelection instead.
    /// </summary>
    private bool RunTableStyleCommand(BuiltInCommands command, object value)
    {
        bool noPivotTable = ActivePivotTable == null;
        if (noPivotTable)
        {
            // A null style name becomes an empty StyleName on the legacy path. On the command path
            // it is passed as is to TableStyleCommand.Apply.
            ApplyTableStyle(command, null); // ignore the return value
            SelectGalleryItem("", true);
            return true;
        }
        return ClearQuickStyleSelection(command, value);
    }

    /// <summary>
    /// Builds the command-path list of tables. For each selection range, it gathers every table of
    /// the active worksheet that Tables.Query finds in that range.
    /// </summary>
    private Table[] GetSelectedTables()
    {
        List<Table> sel = new List<Table>();
        var selections = ActiveWorksheet.View.GetSelections(true);
        foreach (Reference r in selections)
        {
            sel.AddRange((IEnumerable<Table>)ActiveWorksheet.Tables.Query(r.Row, r.Column, r.Row2, r.Column2, true));
        }
        return sel.ToArray();
    }

    /// <summary>
    /// Legacy-path counterpart of GetSelectedTables. It walks every table view of the active sheet
    /// and keeps those whose DataRange intersects a selection range.
    /// </summary>
    private System.Collections.Generic.List<FarPoint.Win.Spread.TableView> GetSelectedTableViews()
    {
        System.Collections.Generic.List<FarPoint.Win.Spread.TableView> curTables = new System.Collections.Generic.List<FarPoint.Win.Spread.TableView>();
        FarPoint.Win.Spread.SheetView sheet = ActiveSheetView;
        // An empty list is returned when there is no sheet view, so callers can loop over the
        // result without a null check.
        if (ActiveSheetView == null) 
            return curTables;

        System.Collections.IEnumerator tableEnum = sheet.GetTableEnumerator(false);
        if (tableEnum != null)
        {
            while (tableEnum.MoveNext())
            {
                FarPoint.Win.Spread.TableView tableView = tableEnum.Current as FarPoint.Win.Spread.TableView;
                if (tableView != null)
                {
                    FarPoint.Win.Spread.Model.CellRange[] selectionArray = sheet.GetSelections();
                    for (int i = 0; i <= selectionArray.Length - 1; i++)
                    {
                        if (selectionArray[i].IntersectWith(tableView.DataRange) != null)
                        {
                            curTables.Add(tableView);
                        }
                    }
                }
            }
        }

        return curTables;
    }

    /// <summary>
    /// Finds a gallery by a fixed path through the ribbon. With contextual set, the path is the
    /// "Cell" contextual group, then the TableDesign tab, the TableStyles group and the TableStyles
    /// item. Otherwise it is the Home tab, the Styles group and the FormatAsTable item. Returns
    /// null when the group or a later step along the path is missing.
    /// </summary>
    private RibbonGallery FindTableStyleGallery(bool contextual = true)
    {
        // Get the gallery item in gallery.
        if (contextual)
        {
            RibbonContextualTabGroup ctx = this.ContextualTabGroups["Cell"];
            if (ctx != null)
            {
                RibbonTab th = (RibbonTab)ctx.Tabs["TableDesign"];
                if (th.Core.Groups.IndexOf("TableStyles") >= 0)
                {
                    if (th.Groups["TableStyles"].NativeGroup.Items.Contains("TableStyles"))
                    {
                        RibbonItem item = th.Groups["TableStyles"].Items["TableStyles"];
                        return (RibbonGallery)item;
                    }
                }
            }
        }
        else
        {
            var tab = Tabs["Home"];
            if (tab != null && tab.Core.Groups.IndexOf("Styles") >= 0)
            {
                if (tab.Groups["Styles"].NativeGroup.Items.Contains("FormatAsTable"))
                {
                    RibbonItem item = tab.Groups["Styles"].Items["FormatAsTable"];
                    return (RibbonGallery)item;
                }
            }
        }
        return null;
    }

    /// <summary>
    /// Marks the first item whose Name equals name as selected. If no item matches, the selection
    /// is left as it was.
    /// </summary>
    private void SelectGalleryItem(string name, bool contextual = true)
    {
        RibbonGallery gallery = FindTableStyleGallery(contextual);

        if (gallery != null)
        {
            // The gallery's CommandName is removed while the selection changes and restored
            // afterwards, so the gallery has no command name while Selected is set.
            string hasCmd = gallery.CommandName;
            gallery.CommandName = null;
            // A null name clears the selection. An empty string matches only the None entry.
            if (name == null) gallery.SelectedIndex = -1;
            for (int i = 0; i < gallery.Items.Count; i++)
            {
                if (gallery.Items[i] != null && gallery.Items[i].Name == name)
                {
                    gallery.Items[i].Selected = true;
                    break;
                }
            }
            gallery.CommandName = hasCmd;
        }
    }

    /// <summary>
    /// Builds the style context menu for a gallery item. The sender's Tag holds the
    /// RibbonGalleryItem, and the menu items' names are the command names that
    /// OnTableStyleMenuItemClicked switches on. No menu is shown if the button, the gallery or its
    /// group is disabled.
    /// </summary>
    private void ShowTableStyleContextMenu(object sender, MouseEventArgs e)
    {
        GalleryItemModel ribbonButton = (GalleryItemModel)sender;
        if (!ribbonButton.Enabled) return;

        var galleryItem = (RibbonItem2)ribbonButton.Parent;

        if (galleryItem.Enabled && galleryItem.Group.Enabled)
        {
            var item = (RibbonGalleryItem)ribbonButton.Tag;
            ResourceManager resources = GetResourceManager();
            var menu = new ContextMenuStripEx();
            menu.Renderer = spreadControl.ActiveSkin.ContextMenuRenderer;

            // Built-in styles, whether table or pivot, count as standard and cannot be modified or
            // deleted, only duplicated. The None entry (an empty-string TagData) disables every
            // action except Apply and Set as default.
            bool isStandard = ((RibbonItem)item).TagData is BuiltInTableStyles || ((RibbonItem)item).TagData is BuiltInPivotStyles;
            bool isNone = (((RibbonItem)item).TagData as String) != null && string.IsNullOrEmpty((String)((RibbonItem)item).TagData);
            bool isPivotTable = ActivePivotTable != null;
            // The Replace action, which clears existing formatting before applying, is offered
            // only when no PivotTable is active.
            if (!isPivotTable)
            {
                menu.AddTallMenuItem(resources.GetString("Table.menuContext_tableStyle_ApplyAndClear"), null, null, "ReplaceTableStyle", null);
                menu.Items["ReplaceTableStyle"].Enabled = !isNone;
            }
            menu.AddTallMenuItem(resources.GetString(isPivotTable ? "PivotTable.menuContext_tableStyle_ApplyAndMaintain" : "Table.menuContext_tableStyle_ApplyAndMaintain"), null, null, "ApplyTableStyle", null);
            menu.Items.Add(new ToolStripSeparator());
            menu.AddTallMenuItem(resources.GetString("Table.menuContext_tableStyle_Modify"), null, null, "ModifyTableStyle", null);
            menu.AddTallMenuItem(resources.GetString("Table.menuContext_tableStyle_Duplicated"), null, null, "DuplicateTableStyle", null);
            menu.AddTallMenuItem(resources.GetString("Table.menuContext_tableStyle_Delete"), null, null, "DeleteTableStyle", null);
            menu.Items.Add(new ToolStripSeparator());
            menu.AddTallMenuItem(resources.GetString("Table.menuContext_tableStyle_SetAsDefault"), null, null, "SetDefaultTableStyle", null);
            menu.Items["ModifyTableStyle"].Enabled = !(isStandard || isNone);
            menu.Items["DuplicateTableStyle"].Enabled = !isNone;
            menu.Items["DeleteTableStyle"].Enabled = !(isStandard || isNone);
            menu.ItemClicked += OnTableStyleMenuItemClicked;
            // The gallery item rides on the menu's Tag, so the click handler can recover it from
            // the clicked item's owner.
            menu.Tag = item;
            menu.Show(e.Location);
        }
    }

    /// <summary>
    /// Turns a menu click into a style action. First it resolves the style name from TagData, then
    /// raises CommandExecuting so handlers can take over by setting Handled. Only if no handler did
    /// so does it run the built-in action. CommandExecuted is raised only when the action reports
    /// that it was handled.
    /// </summary>
    private void OnTableStyleMenuItemClicked(object sender, ToolStripItemClickedEventArgs e)
    {
        var menu = sender as ContextMenuStrip;
        menu.Close(ToolStripDropDownCloseReason.ItemClicked);

        // e.ClickedItem.Owner is the menu built in ShowTableStyleContextMenu, and its Tag holds
        // the gallery item.
        var item = (RibbonGalleryItem)((Control)e.ClickedItem.Owner).Tag;
        item.OwnerGallery.DroppedDown = false; // HACK: Sometime the menu remains dropped.
        string name = null;
        // A built-in enum value is mapped to the style's name in the workbook. A string TagData is
        // used as it is, so the None entry gives an empty name.
        if (((RibbonItem)item).TagData is BuiltInTableStyles builtInTableStyle)
        {
            name = Workbook.TableStyles[builtInTableStyle].Name;
        }
        else if (((RibbonItem)item).TagData is BuiltInPivotStyles builtInPivotStyle)
        {
            name = Workbook.TableStyles[builtInPivotStyle].Name;
        }
        else if (((RibbonItem)item).TagData as string is String builtInName)
        {
            name = builtInName;
        }
        // The PivotTable case is decided by the selected ribbon tab, not by ActivePivotTable as in
        // ShowTableStyleContextMenu.
        var isPivotTable = ((RibbonItem)item).OwnerBar.SelectedTab.TabType == RibbonTabType.PivotTableDesign;
        if (!spreadControl.ContainsFocus) spreadControl.Focus();
        string command = e.ClickedItem.Name;
        var args = RaiseCommandExecuting(command, name);
        if (!args.Handled)
        {
            // Handled is set true before the switch. Apply and Replace overwrite it with their own
            // result, and the default case resets it so an unknown command does not raise
            // CommandExecuted.
            args.Handled = true;
            switch (command)
            {
                case "ApplyTableStyle":
                    if (isPivotTable)
                        args.Handled = ApplyQuickStyle(BuiltInCommands.ApplyTableStyle, name);
                    else
                        args.Handled = ApplyTableStyle(BuiltInCommands.ApplyTableStyle, name);
                    break;
                case "ReplaceTableStyle":
                    if (isPivotTable)
                        args.Handled = ReplaceQuickStyle(BuiltInCommands.ReplaceTableStyle, name);
                    else
                        args.Handled = ReplaceTableStyle(BuiltInCommands.ReplaceTableStyle, name);
                    break;
                case "ModifyTableStyle":
                case "DuplicateTableStyle":
                    // Both Modify and Duplicate open the editor form tied to the active
                    // PivotTable, if there is one. The dirty flag is filled by TableUtils but not
                    // read after the call.
                    bool dirty = false;
                    var tseForm = FarPoint.Win.Spread.TableUtils.TableStyleEditorForm(spreadControl, ActivePivotTable);
                    if (command == "ModifyTableStyle")
                    {
                        var tableStyle = spreadControl.TableStyleCollection[name];
                        FarPoint.Win.Spread.TableUtils.ModifyTableStyle(tseForm, tableStyle, ref dirty, true);
                        if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Ribbon) != LegacyBehaviors.None)
                            RefreshTableStyleGalleries(); // Update the stylesheets specifically.
                    }
                    else
                    {
                        var tableStyle = FarPoint.Win.Spread.TableUtils.DuplicateTableStyle(tseForm, name, ref dirty, true);
                        // A duplicate that comes back as null adds nothing to the galleries.
                        if (tableStyle != null && (spreadControl.LegacyBehaviors & LegacyBehaviors.Ribbon) != LegacyBehaviors.None)
                        {
                            AddStyleToGalleries(tableStyle.Name); // Update the stylesheets specifically.
                        }
                    }
                    break;
                case "DeleteTableStyle":
                    RibbonResourceManager r = CreateRibbonResources();
                    // The user must confirm with OK; any other answer leaves the style in place.
                    if (MessageBox.Show(String.Format(r.GetString("TableDesign.ConfirmDeleteTableStyle"), name), spreadControl.MessageBoxCaption, MessageBoxButtons.OKCancel, (MessageBoxIcon)HotLightState) != DialogResult.OK)
                        break;

                    // Deletion takes one of three paths. For a PivotTable it runs an undoable
                    // PivotTableCommand.Remove. Under legacy behavior it removes the style
                    // directly, clears the default if that style was the default, and removes the
                    // gallery items. Otherwise it runs an undoable TableStyleCommand.Remove.
                    if (isPivotTable)
                        spreadControl.UndoManager.Execute(PivotTableCommand.Remove(ActiveWorksheet.Workbook, name));
                    else if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Ribbon) != LegacyBehaviors.None)
                    {
                        spreadControl.TableStyleCollection.RemoveByName(name);
                        if (spreadControl.TableStyleCollection.DefaultTableStyle == name)
                        {
                            spreadControl.TableStyleCollection.DefaultTableStyle = "";
                        }
                        RemoveStyleFromGalleries(name); // Update the stylesheets specifically.
                    }
                    else  // New(er) behavior
                        spreadControl.UndoManager.Execute(TableStyleCommand.Remove(ActiveWorksheet.Workbook, name));

                    break;
                case "SetDefaultTableStyle":
                    // Under legacy behavior the default is set straight on the collection, which
                    // cannot be undone. Otherwise SetAsDefault builds an undoable command that
                    // also receives the PivotTable flag.
                    if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Ribbon) != LegacyBehaviors.None)
                        spreadControl.TableStyleCollection.DefaultTableStyle = name;
                    else // New(er) Behavior
                        spreadControl.UndoManager.Execute(SetAsDefault(ActiveWorksheet.Workbook, name, isPivotTable));
                    break;
                default:
                    args.Handled = false;
                    break;
            }
        }
        if (args.Handled)
            RaiseCommandExecuted(args);
    }

    private bool ApplyTableStyle(BuiltInCommands command, string styleName)
    {
        return ApplyTableStyleCore(command, styleName, false);
    }

    private bool ReplaceTableStyle(BuiltInCommands command, string styleName)
    {
        return ApplyTableStyleCore(command, styleName, true);
    }

    /// <summary>
    /// Shared body of ApplyTableStyle and ReplaceTableStyle. On the legacy path it changes the
    /// selected table views directly and then calls NotifyCellDataChanged. On the command path it
    /// runs an undoable Apply or Replace command on the selected tables. When no table is selected,
    /// it opens the table dialog instead and returns the dialog's result. In every case the
    /// contextual gallery selection is then moved to the style.
    /// </summary>
    private bool ApplyTableStyleCore(BuiltInCommands command, string styleName, bool isReplace)
    {
        bool result = true;
        if ((spreadControl.LegacyBehaviors & LegacyBehaviors.Ribbon) != LegacyBehaviors.None)
        {
            foreach (var tv in GetSelectedTableViews())
            {
                var table = tv;
                // Replace first removes the per-cell style info across the data range and the
                // three row styles, so only the table style formats the table.
                if (isReplace)
                {
                    // The bounds run from Row to Row+RowCount-1 inclusive; for example, Row 2 with
                    // RowCount 3 covers rows 2, 3 and 4.
                    for (int row = table.DataRange.Row; row <= Convert.ToInt32(Convert.ToInt32(table.DataRange.Row + table.DataRange.RowCount) - 1); row++)
                    {
                        for (int col = table.DataRange.Column; col <= Convert.ToInt32(Convert.ToInt32(table.DataRange.Column + table.DataRange.ColumnCount) - 1); col++)
                        {
                            ActiveSheetView.SetStyleInfo(row, col, null);
                        }
                    }
                    table.TableDataRowStyle = null;
                    table.TableTotalRowStyle = null;
                    table.TableHeaderRowStyle = null;
                }
                table.StyleName = string.IsNullOrEmpty(styleName) ? "" : styleName;
            }
            NotifyCellDataChanged();
        }
        else
        {
            // Watch out for subtotaled tables and PivotTables!
            var tables = GetSelectedTables();
            if (tables.Length == 0)
            {
                // With no table selected, the style name and the replace flag travel to the dialog
                // as a Tuple.
                result = ShowTableDialog(command, Tuple.Create(styleName, isReplace));
            }
            else
            {
                TableStyleCommand tableStyleCommand = isReplace ? Replace(tables, styleName) : Apply(tables, styleName);
                spreadControl.UndoManager.Execute(tableStyleCommand);
            }
        }

        // A null style name selects the None entry, whose name is the empty string.
        SelectGalleryItem(styleName ?? "", true);

        return result;
    }

    /// <summary>
    /// Applies a style to the selected tables, or opens the table dialog when none are selected.
    /// value.ToString() is used as the style name, so an enum value becomes its member name.
    /// </summary>
    private bool ExecuteTableStyleCommand(BuiltInCommands command, object value)
    {
        Table[] tables = GetSelectedTables();
        RibbonGallery gallery = FindTableStyleGallery(false);
        if (tables.Length == 0) return ShowTableDialog(command, value);
        return ApplyTableStyle(command, value.ToString());
    }

    /// <summary>
    /// Paints a gallery item as a miniature table. It shrinks the bounds by the border width, then
    /// paints the fills row by row, then the outline, then a short line in each cell to stand for
    /// text. Disabled items are painted in grayscale.
    /// </summary>
    private void DrawTableStyleItem(object sender, C1.Win.Ribbon.DrawItemEventArgs e)
    {
        // Paint item
        Graphics g = e.Graphics;
        // dpiScale is 1 at 96 DPI and 1.5 at 144 DPI.
        float dpiScale = g.DpiX / 96;

        // Only the out values are used here. At a scale of 1 they are a border width of 4 and a
        // row height of 9.
        CalculateDrawMetrics(dpiScale, out int borderWidth, out int rowHeight);

        Rectangle r = e.Bounds;
        // A negative Inflate shrinks each side by borderWidth, so the width and height each lose
        // 2*borderWidth.
        r.Inflate(-borderWidth, -borderWidth);
        DrawItemFrame(e, true);   // Fill the surface with the default color.

        var workbook = spreadControl.AsWorkbook();
        GalleryItemModel ribbonButton = (GalleryItemModel)(object)e.Item;
        var galleryItem = (RibbonGalleryItem)ribbonButton.Tag;

        TableStyle tableStyle = null;
        object styleId = ((RibbonItem)galleryItem).TagData;
        // Only built-in table enums and names are resolved here. Any other TagData leaves
        // tableStyle null and falls through to a blank format.
        if (styleId is BuiltInTableStyles builtInTableStyle)
        {
            tableStyle = (TableStyle)workbook.TableStyles[builtInTableStyle];
        }
        else if (styleId as string is string str)
        {
            tableStyle = (TableStyle)workbook.TableStyles[str];
        }

        DifferentialFormat wholeTable, headerRow, firstStripe, secondStripe;
        if (tableStyle != null)
        {
            wholeTable = tableStyle[TableStyleElementType.WholeTable].Formatting;
            headerRow = tableStyle[TableStyleElementType.FirstHeaderCell].Formatting;
            firstStripe = tableStyle[TableStyleElementType.FirstRowStripe].Formatting;
            secondStripe = tableStyle[TableStyleElementType.SecondRowStripe].Formatting;
        }
        else
        {
            // When no style is found, all four formats share one newly created differential
            // format.
            wholeTable = headerRow = firstStripe = secondStripe = ((Workbook)workbook).Styles.CreateDifferentialFormat();
        }

        int x = r.X, y = r.Y, w = r.Width, h = r.Height, bottom = r.Bottom - 1;
        // The width is rounded to a multiple of 4 plus 1, which gives four equal columns for
        // DrawCellFont plus a final pixel for the right edge. For example, 58 becomes 15*4+1 = 61
        // and 57 stays 57. r is updated too, so the outline matches.
        w = r.Width = (int)Math.Round(r.Width / 4.0, MidpointRounding.AwayFromZero) * 4 + 1;
        Rectangle firstRow = new Rectangle(x, y, w, rowHeight);
        Rectangle secondRow = firstRow;
        secondRow.Y += rowHeight;
        // The last row ends at the last pixel, the row before it sits just above, and the middle
        // band fills the gap after the second row. For example, with y = 4, bottom = 52 and
        // rowHeight 9, the rows start at 4, 13, 22 (12 high), 34 and 43.
        Rectangle lastRow = new Rectangle(x, bottom - rowHeight, w, rowHeight);
        Rectangle lastButOneRow = lastRow;
        lastButOneRow.Y -= rowHeight;
        Rectangle firstMiddleRow = new Rectangle(x, secondRow.Bottom, w, lastButOneRow.Y - secondRow.Bottom);
        bool enabled = galleryItem.Enabled && galleryItem.OwnerGallery.Enabled && galleryItem.OwnerGallery.Group.Enabled;

        // Paint firstRow
        DrawFill(g, firstRow, headerRow, wholeTable, enabled);
        // Paint secondRow
        DrawFill(g, secondRow, firstStripe, wholeTable, enabled);
        // Paint lastButOneRow
        DrawFill(g, lastButOneRow, firstStripe, wholeTable, enabled);
        // Paint firstMiddleRow
        DrawFill(g, firstMiddleRow, secondStripe, wholeTable, enabled);
        // Paint lastRow
        DrawFill(g, lastRow, secondStripe, wholeTable, enabled);
        // Paint outline
        DrawBorders(g, r, wholeTable.Border, Border.Empty, enabled);

        // Paint firstRow
        DrawCellFont(g, firstRow, headerRow, wholeTable, enabled);
        // Paint secondRow
        DrawCellFont(g, secondRow, firstStripe, wholeTable, enabled);
        // Paint firstMiddleRow
        DrawCellFont(g, firstMiddleRow, secondStripe, wholeTable, enabled);
        // Paint lastButOneRow
        DrawCellFont(g, lastButOneRow, firstStripe, wholeTable, enabled);
        // Paint lastRow
        DrawCellFont(g, lastRow, secondStripe, wholeTable, enabled);
    }

    /// <summary>
    /// Draws the four sides of location from cellBorder. A side whose style is BorderStyleNone
    /// falls back to tableBorder, if tableBorder is not empty. The top/bottom/left/right flags
    /// choose that border's outer edge; otherwise its inner Horizontal or Vertical line is used. A
    /// side is drawn only when its style lies above None and below BorderStyleNone.
    /// </summary>
    private void DrawBorders(Graphics g, Rectangle location, Border cellBorder, Border tableBorder, bool isColor = true, bool left = false, bool right = false, bool top = false, bool bottom = false)
    {
        // Paint outline
        Color lastClr = Color.Empty;
        Pen pen = null;

        var workbook = spreadControl.AsWorkbook();
        var line = cellBorder.Top;
        if ((int)line.Style == BorderStyleNone && !tableBorder.IsEmpty())
        {
            line = top ? tableBorder.Top : tableBorder.Horizontal;
        }
        if (line.Style > BorderLineStyle.None && (int)line.Style < BorderStyleNone)
        {
            // The pen is replaced only when a side's colour differs from the last colour drawn, so
            // sides of the same colour share one pen.
            pen = GetBorderPen(workbook, pen, lastClr, line.Color, isColor);
            lastClr = line.Color;
            g.DrawLine(pen, location.X, location.Y, location.Right - 1, location.Y);
        }
        line = cellBorder.Bottom;
        if ((int)line.Style == BorderStyleNone && !tableBorder.IsEmpty())
        {
            line = bottom ? tableBorder.Bottom : tableBorder.Horizontal;
        }
        if (line.Style > BorderLineStyle.None && (int)line.Style < BorderStyleNone)
        {
            pen = GetBorderPen(workbook, pen, lastClr, line.Color, isColor);
            lastClr = line.Color;
            g.DrawLine(pen, location.X, location.Bottom - 1, location.Right - 1, location.Bottom - 1);
        }
        line = cellBorder.Left;
        if ((int)line.Style == BorderStyleNone && !tableBorder.IsEmpty())
        {
            line = left ? tableBorder.Left : tableBorder.Vertical;
        }
        if (line.Style > BorderLineStyle.None && (int)line.Style < BorderStyleNone)
        {
            pen = GetBorderPen(workbook, pen, lastClr, line.Color, isColor);
            lastClr = line.Color;
            g.DrawLine(pen, location.X, location.Y, location.X, location.Bottom - 1);
        }
        line = cellBorder.Right;
        if ((int)line.Style == BorderStyleNone && !tableBorder.IsEmpty())
        {
            line = right ? tableBorder.Right : tableBorder.Vertical;
        }
        if (line.Style > BorderLineStyle.None && (int)line.Style < BorderStyleNone)
        {
            pen = GetBorderPen(workbook, pen, lastClr, line.Color, isColor);
            lastClr = line.Color;
            g.DrawLine(pen, location.Right - 1, location.Y, location.Right - 1, location.Bottom - 1);
        }

        // Pens.Black is a shared system pen and must not be disposed; any pen this method created
        // is disposed.
        if (pen != null && pen != Pens.Black)
        {
            pen.Dispose();
        }
    }

    /// <summary>
    /// Fills view with the primary format's fill, falling back to secondTypeStyle's fill when the
    /// primary one is empty. A missing pattern colour becomes opaque black, and a missing
    /// background colour becomes opaque white. An Automatic or Solid pattern becomes a solid fill
    /// of the background colour. Other patterns without a gradient are rebuilt with the resolved
    /// colours, and gradients are kept as they are.
    /// </summary>
    private void DrawFill(Graphics g, Rectangle view, DifferentialFormat tableStyleStyle, DifferentialFormat secondTypeStyle = null, bool isPaintColor = true)
    {
        var workbook = spreadControl.AsWorkbook();
        Fill fill = tableStyleStyle.Fill;
        if (secondTypeStyle != null && fill.IsEmpty())
        {
            fill = secondTypeStyle.Fill;
        }
        Color foreColor = fill.PatternColor, backColor = fill.BackgroundColor;
        if (foreColor.IsEmpty()) foreColor = Color.FromArgb(unchecked((int)0xFF000000));
        if (backColor.IsEmpty()) backColor = Color.FromArgb(unchecked((int)0xFFFFFFFF));
        PatternType type = fill.PatternType;
        if (type == PatternType.Automatic || type == PatternType.Solid)
        {
            fill = new Fill(PatternType.Solid, backColor, default(Color));
        }
        else if (!fill.HasGradientEffect)
        {
            fill = new Fill(fill.PatternType, foreColor, backColor);
        }
        if (!fill.IsEmpty())
        {
            Brush brush;
            bool disposable;
            if (isPaintColor)
                brush = fill.ToGdiBrush(workbook, ref view, out disposable);
            else
                brush = fill.ToGdiGrayscaleBrush(workbook, ref view, out disposable);
            if (brush != null)
            {
                g.FillRectangle(brush, view);
                if (disposable)
                {
                    brush.Dispose();
                }
            }
        }
    }

    /// <summary>
    /// Splits the row into four columns. In each column it draws the cell borders and a short
    /// horizontal line at the vertical centre that stands for text. The font colour comes from the
    /// primary format, then from secondTypeStyle, then from the workbook's Normal style font.
    /// </summary>
    private void DrawCellFont(Graphics g, Rectangle view, DifferentialFormat tableStyleStyle, DifferentialFormat secondTypeStyle = null, bool isPaintColor = true)
    {
        var workbook = spreadControl.AsWorkbook();

        Color fontColor = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, tableStyleStyle.Font.Color);
        if (secondTypeStyle != null && fontColor.IsEmpty())
        {
            fontColor = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, secondTypeStyle.Font.Color);
        }
        if (fontColor.IsEmpty())
        {
            fontColor = ((Styles)workbook.Styles).NormalStyle.Font.Color;
            fontColor = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, fontColor);
        }

        // secondTypeStyle's border is passed to DrawBorders as its fallback tableBorder. With
        // every edge flag false, only its inner Horizontal and Vertical lines can be picked.
        Border cellBorder = secondTypeStyle == null ? Border.Empty : secondTypeStyle.Border;

        System.Drawing.Color fontColorKG = System.Drawing.Color.FromArgb((int)fontColor.ToArgb());
        fontColorKG = isPaintColor ? fontColorKG : ColorExtentions.ToGrayscale(fontColorKG);


        // Example with view.Width 57: width = 14, fontWidth = round(2.8) = 3, and fontLeftOffset =
        // 14 - 6 = 8. The first text line runs from X+3 to X+11.
        int width = (int)Math.Round(view.Width / 4.0, MidpointRounding.AwayFromZero);
        int fontWidth = (int)Math.Round(width / 5.0, MidpointRounding.AwayFromZero);
        int fontLeftOffset = width - fontWidth * 2;
        int offsetX = view.X;
        int x = offsetX + fontWidth;
        int verticalCenter = view.Y + view.Height / 2;

        // Each column rectangle is one pixel wider and taller than its step, so neighbouring
        // columns draw their shared edge on the same pixel.
        Rectangle xAxis = new Rectangle(offsetX, view.Y, width + 1, view.Height + 1);
        Pen pen = new System.Drawing.Pen(fontColorKG);
        for (int i = 0; i < 4; i++)
        {
            DrawBorders(g, xAxis, tableStyleStyle.Border, cellBorder, isPaintColor);
            g.DrawLine(pen, x, verticalCenter, x + fontLeftOffset, verticalCenter);
            xAxis.X += width; x += width;
        }
        pen.Dispose();
    }

    /// <summary>
    /// Returns the pen for the next border side. When the colour is unchanged, the current pen is
    /// kept, except that an auto colour, or a first side with an empty colour, uses Pens.Black.
    /// When the colour changes, the old pen is disposed (unless it is Pens.Black). A new pen is
    /// then made from the ARGB colour, turned to grayscale when isColor is false and the colour is
    /// defined. The caller owns the returned pen.
    /// </summary>
    private Pen GetBorderPen(IWorkbook workbook, Pen currentPen, Color lastColor, Color currentColor, bool isColor)
    {
        if (lastColor.Equals(currentColor))
        {
            if (currentColor.IsAutoColor() || currentPen == null && lastColor.IsEmpty())
            {
                currentPen = Pens.Black;
            }
        }
        else
        {
            if (currentPen != null && currentPen != Pens.Black)
            {
                currentPen.Dispose();
            }
            currentColor = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, currentColor);
            if (!isColor && !currentColor.IsNoDefinedColor())
            {
                currentColor = currentColor.ToGrayscale();
            }
            currentPen = new Pen(System.Drawing.Color.FromArgb((int)currentColor.ToArgb()));
        }
        return currentPen;
    }

    /// <summary>
    /// Computes the preview frame size in 96-DPI units by scaling the pixel metrics back by
    /// dpiScale. At a scale of 1: border 4 and row 9 give a height of 8+45+1 = 54 and a width of
    /// 8+60+1 = 69. At 1.5: border 6 and row round(13.5) = 14 give a height of round(83/1.5) = 55
    /// and a width of round(106.33/1.5) = 71.
    /// </summary>
    private Size CalculateDrawMetrics(float dpiScale, out int borderWidth, out int rowHeight)
    {
        borderWidth = (int)Math.Round(4F * dpiScale, MidpointRounding.AwayFromZero);
        int fixedPartWidth = 2 * borderWidth;

        rowHeight = (int)Math.Round(9F * dpiScale, MidpointRounding.AwayFromZero);
        int movablePartWidth = 5 * rowHeight;

        int height = (int)Math.Round((fixedPartWidth + movablePartWidth + 1F) / dpiScale, MidpointRounding.AwayFromZero);

        int width = (int)Math.Round((fixedPartWidth + movablePartWidth * 4 / 3.0 + 1F) / dpiScale, MidpointRounding.AwayFromZero);
        return new Size(width, height);
    }

    /// <summary>
    /// Shows the Remove Duplicates dialog, owned by the control's top-level window. When
    /// BuiltInDialogs returns no form, a localized warning is shown and the method returns false.
    /// Otherwise it returns true only when the dialog closes with OK.
    /// </summary>
    private bool RemoveDuplicatesDialog(BuiltInCommands command, object value)
    {
        var form = BuiltInDialogs.RemoveDuplicates(spreadControl);
        if (form == null)
        {
            RibbonResourceManager r = CreateRibbonResources();
            MessageBox.Show(r.GetString("TableDesign.Tools.RemoveDuplicates.ErrorMessage", System.Globalization.CultureInfo.CurrentCulture), spreadControl.MessageBoxCaption, System.Windows.Forms.MessageBoxButtons.OK, System.Windows.Forms.MessageBoxIcon.Warning);
            return false;
        }
        DialogResult res = form.ShowDialog(spreadControl.TopLevelControl);
        return res == DialogResult.OK;
    }
}
