/*
 * Builds and drives the View tab of the ribbon: the Show group (gridlines, formula bar, headings,
 * focus-cell toggle and colour), the Zoom group and the Window group (freeze-pane menu and split
 * toggle). Ribbon items carry a command name and parameter, and the Handle*Command methods turn
 * those parameters into changes on spreadControl. After each change they call the Update*State
 * methods so the buttons match the sheet again. OnWorksheetStateChanged drives the same refresh
 * from worksheet notifications, but only while the View tab is selected. The file also holds small
 * helpers: native bitmap header layouts, command event arguments, a resource-backed description
 * attribute and chart axis-title queries.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Resources;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using C1.Win.Ribbon;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.Controls;
using GrapeCity.Core;
using GrapeCity.Spreadsheet.Charts;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Win;
using Control = System.Windows.Forms.Control;
using DialogResult = System.Windows.Forms.DialogResult;
using DrawItemEventArgs = C1.Win.Ribbon.DrawItemEventArgs;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using Font = System.Drawing.Font; // not GrapeCity.Spreadsheet.Font
    using FontStyle = System.Drawing.FontStyle;
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// Every non-zero member is a distinct power of two, so the values can be combined with
        /// bitwise OR and tested one bit at a time.
        /// </summary>
        enum ClipboardContentFlags
        {
            None2 = 0,
            Horizontal = 1,
            Vertical = 2,
            Top = 4,
            Bottom = 8,
        }

        /// <summary>
        /// Explicit layout: the header starts at offset 0, and the colour table starts at 0x28,
        /// which is directly after the 40-byte header.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        // Copy of strcut tagBITMAPINFO
        private class BitmapData2
        {
            [FieldOffset(0)]
            public BitmapInfoHeader Header;
            [FieldOffset(0x28)]
            [MarshalAs(UnmanagedType.ByValArray, SizeConst = 0x100)]
            public uint[] ColorTable;

            /// <summary>
            /// Always allocates a 256-entry colour table, whatever bit count is passed.
            /// </summary>
            public BitmapData2(int iWidth, int iHeight, int iBitCount)
            {
                Header = new BitmapInfoHeader(iWidth, iHeight, iBitCount);
                ColorTable = new uint[0x100];
            }
        }

        /// <summary>
        /// Each field sits at a fixed byte offset, from 0 to 0x24. The last field is four bytes
        /// wide, so the laid-out header spans 0x28 (40) bytes.
        /// </summary>
        [StructLayout(LayoutKind.Explicit)]
        // Copy of strcut tagBITMAPINFOHEADER
        private class BitmapInfoHeader
        {
            [FieldOffset(0)]
            public uint biSize;
            [FieldOffset(4)]
            public int biWidth;
            [FieldOffset(8)]
            public int biHeight;
            [FieldOffset(12)]
            public short biPlanes;
            [FieldOffset(14)]
            public short biBitCount;
            [FieldOffset(0x10)]
            public uint biCompression;
            [FieldOffset(20)]
            public uint biSizeImage;
            [FieldOffset(0x18)]
            public int biXPelsPerMeter;
            [FieldOffset(0x1c)]
            public int biYPelsPerMeter;
            [FieldOffset(0x20)]
            public uint biClrUsed;
            [FieldOffset(0x24)]
            public uint biClrImportant;

            public BitmapInfoHeader(int iWidth, int iHeight, int iBitCount)
            {
                // biSize is the marshalled size of this class, worked out at run time rather than
                // written as a constant.
                biSize = (uint)Marshal.SizeOf(typeof(BitmapInfoHeader));
                biWidth = iWidth;
                biHeight = iHeight;
                biPlanes = 1;
                biBitCount = (short)iBitCount;
                biCompression = 0u; // BI_RGB
                // Always counts 4 bytes per pixel, whatever iBitCount says; for example, 16 by 16
                // gives 1024.
                biSizeImage = (uint)(iWidth * iHeight * 4); // image size
                biClrUsed = 0u;
                biClrImportant = 0u;
                biXPelsPerMeter = 0;
                biYPelsPerMeter = 0;
            }
        }

        /// <summary>
        /// Each check box and button gets a CommandName, which the command dispatch uses. The
        /// FocusCell split button is the exception in part: its colour submenu reports the picked
        /// colour through a query callback instead of a command.
        /// </summary>
        void AddShowGroup(RibbonTab ribbonTab, RibbonResourceManager lsm)
        {
            RibbonGroup ribbonGroup;
            RibbonToggleButton ribbonToggleButton;
            // 表示
            ribbonGroup = new RibbonGroup("Show");
            RibbonCheckBox gridlinesCheckBox = new RibbonCheckBox("Gridlines");
            gridlinesCheckBox.CommandName = "ToggleGridlines";
            ribbonGroup.Add(gridlinesCheckBox);
            // The formula-bar box has an empty CommandName, so it goes through no command. Its
            // CheckedChanged event is wired straight to OnFormulaBarCheckedChanged, and its
            // initial check comes from ShowFormulaBar.
            RibbonCheckBox ribbonCheckBox = new RibbonCheckBox();
            ribbonCheckBox.CommandName = string.Empty;
            ribbonCheckBox.Name = "FormulaBar";
            ribbonCheckBox.Checked = this.ShowFormulaBar;
            ribbonGroup.Add(ribbonCheckBox);
            ribbonCheckBox.NativeButton.CheckedChanged += new EventHandler(this.OnFormulaBarCheckedChanged);
            RibbonCheckBox headingsCheckBox = new RibbonCheckBox("Headings");
            headingsCheckBox.CommandName = "ToggleHeadings";
            ribbonGroup.Add(headingsCheckBox);
            ////
            RibbonSplitButton ribbonSplitButton = new RibbonSplitButton("FocusCell");
            ribbonSplitButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.FocusCell);
            RibbonItemCollection items = ribbonSplitButton.Items;
            ribbonToggleButton = new RibbonToggleButton("FocusCell");
            ribbonToggleButton.CommandName = "FocusCell";
            ribbonToggleButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.FocusCell);
            // The split button and its inner toggle both start checked when the focus-cell mode is
            // anything other than None.
            ribbonSplitButton.IsChecked = ribbonToggleButton.IsChecked = IsButtonHeightEnabled;
            items.Add(ribbonToggleButton);
            // When a colour is chosen, the menu calls OnFocusCellColorQuery with that colour.
            // DropDown fires before the menu opens, so OnFocusCellColorDropDown can preselect the
            // current colour.
            ThemedColorMenu ribbonDropDownButton = new ThemedColorMenu(
                "FocusCellColor", new FarPoint.Win.Spread.QueryValueHandler(OnFocusCellColorQuery), null, null, null);
            ribbonDropDownButton.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.MoreColors);
            ribbonDropDownButton.DropDown += new EventHandler(OnFocusCellColorDropDown);
            items.Add(ribbonDropDownButton);
            ribbonGroup.Add(ribbonSplitButton);
            ////
            ribbonTab.Groups.Add(ribbonGroup);
        }

        /// <summary>
        /// A SchemeColor argument means a colour was picked. The mode is switched on if it was off,
        /// and the colour is applied. Any other argument toggles the mode between None and Color.
        /// In every case the ribbon buttons are then resynced, and the method returns true.
        /// </summary>
        bool HandleFocusCellCommand(BuiltInCommands command, object d)
        {
            FarPoint.Win.Spread.RalraNo spread = spreadControl;
            if (d is SchemeColor)
            {
                var c = (SchemeColor)d;
                if (spread.FocusCellMode == FocusCellMode.None)
                {
                    spread.FocusCellMode = FocusCellMode.Color;
                }
                // The scheme colour is resolved against the active workbook, because scheme
                // colours depend on the workbook's theme.
                spreadControl.FocusCellColor = GrapeCity.Spreadsheet.Extensions.Gdi.GdiExtensions.ToGdiColor(c, spread.AsWorkbook());
            }
            else
            {
                spread.FocusCellMode = spread.FocusCellMode == FocusCellMode.None ? FocusCellMode.Color : FocusCellMode.None;
            }
            UpdateFocusCellState();
            return true;
        }

        /// <summary>
        /// Converts the GDI colour from the picker (e.Result must hold a Color) into a SchemeColor.
        /// It then runs the FocusCell command with it, which is the argument shape
        /// HandleFocusCellCommand treats as a colour pick.
        /// </summary>
        void OnFocusCellColorQuery(object sender, FarPoint.Win.Spread.QueryValueEventArgs e)
        {
            ExecuteCommand(BuiltInCommands.FocusCell, ColorSchemeConverter.ToSchemeColor(spreadControl.AsWorkbook(), (Color)e.Result));
            UpdateFocusCellState();
        }

        /// <summary>
        /// Preselects the control's current focus-cell colour in the drop-down's colour selector.
        /// The ARGB value is wrapped as a SchemeColor and converted to a workbook colour.
        /// </summary>
        void OnFocusCellColorDropDown(object sender, EventArgs e)
        {
            RalraNo spread = spreadControl;
            DropDownBase dropDown;
            ColorSetSelector selector = RibbonColorPicker.FindColorSetSelector(sender, out dropDown);
            ((ColorSelector)selector).SelectedColor = ColorSchemeConverter.ToWorkbookColor(spread.AsWorkbook(), SchemeColor.CreateArgbColor(spread.FocusCellColor.ToArgb()));
        }

        /// <summary>
        /// True whenever the spread's focus-cell mode is anything other than None.
        /// </summary>
        internal bool IsButtonHeightEnabled
        {
            get
            {
                return spreadControl.FocusCellMode != FocusCellMode.None;
            }
        }

        /// <summary>
        /// Pass the split button when the caller already has it. With null, it is found through the
        /// View tab's Show group: item "FocusCell" is a SplitButton2 whose Tag holds the
        /// RibbonSplitButton.
        /// </summary>
        void UpdateFocusCellState(RibbonSplitButton focusCell = null)
        {
            if (focusCell == null)
            {
                RibbonTabItem ribbonTab = FindTabContainer(RibbonTabType.View, true);
                SplitButton2 focusCellItem = (SplitButton2)ribbonTab.Groups["Show"].Items["FocusCell"];
                focusCell = focusCellItem.Tag as RibbonSplitButton;
            }
            if (focusCell != null)
            {
                focusCell.Pressed = IsButtonHeightEnabled;
                RibbonToggleButton ribbonToggleButton = focusCell.Items["FocusCell"] as RibbonToggleButton;

                if (ribbonToggleButton != null)
                {
                    // Both Pressed and IsChecked are set on the inner toggle, so it looks pressed
                    // and also reads as checked.
                    ribbonToggleButton.Pressed = ribbonToggleButton.IsChecked = IsButtonHeightEnabled;
                }
            }
        }

        /// <summary>
        /// Ignores the check box's own Checked value and inverts the current ShowFormulaBar
        /// setting.
        /// </summary>
        void OnFormulaBarCheckedChanged(object sender, EventArgs e)
        {
            var visibility = !this.ShowFormulaBar;
            this.SetFormulaBarVisibility(visibility, false);
        }
        #region ズーム

        /// <summary>
        /// All three buttons share the "Zoom" command and are told apart by CommandParameter: null
        /// opens the dialog, DefaultMaxItems means the Zoom100 button, and 0 means zoom to
        /// selection. See HandleZoomCommand.
        /// </summary>
        void AddZoomGroup(RibbonTab ribbonTab, RibbonResourceManager lsm)
        {
            RibbonGroup ribbonGroup;
            //ズーム
            ribbonGroup = new RibbonGroup("Zoom");
            var item = new RibbonButton("Zoom");
            item.UseSameIconAsParent = true;
            item.CommandName = "Zoom";
            item.CommandParameter = null;
            ribbonGroup.Add(item);
            item = new RibbonButton("Zoom100");
            item.CommandName = "Zoom";
            item.CommandParameter = DefaultMaxItems;
            ribbonGroup.Add(item);
            item = new RibbonButton("ZoomToSelection");
            item.CommandName = "Zoom";
            item.CommandParameter = 0;
            ribbonGroup.Add(item);
            ////
            ribbonTab.Groups.Add(ribbonGroup);
        }

        /// <summary>
        /// A null parameter shows the modal zoom dialog and returns whether it closed with OK.
        /// Otherwise the parameter must be a boxed int. DefaultMaxItems runs a ZoomScaleCommand
        /// through the undo manager. Any other value, such as the 0 from ZoomToSelection, performs
        /// the built-in ZoomSelection action.
        /// </summary>
        bool HandleZoomCommand(BuiltInCommands command, object obj)
        {
            if (obj == null)
            {
                var zoomDialog = new FarPoint.Win.Spread.DrawingSpace.Zoom(spreadControl);
                return ((Form)zoomDialog).ShowDialog(this) == DialogResult.OK;
            }

            var ws = ActiveWorksheet;
            int zoom = (int)obj;
            if (zoom == DefaultMaxItems)
            {
                var cmd = new ZoomScaleCommand(ws, DefaultMaxItems);
                spreadControl.UndoManager.Execute(cmd);
            }
            else
            {
                var action = FarPoint.Win.Spread.SpreadView.BuiltInAction.CreateAction(FarPoint.Win.Spread.SpreadView.BuiltInAction.Actions.ZoomSelection, null);
                spreadControl.UndoManager.Perform(action);
            }
            return true;
        }

        #endregion
        #region FreezePanes

        /// <summary>
        /// Builds the FreezePanes menu, in which every button's CommandParameter is the string that
        /// HandleFreezePanesCommand switches on, plus the Split toggle. The DropDown handler
        /// re-checks which entries can be used each time the menu opens.
        /// </summary>
        void AddWindowGroup(RibbonTab ribbonTab, RibbonResourceManager lsm)
        {
            RibbonGroup ribbonGroup;

            ribbonGroup = new RibbonGroup("Window");
            RibbonMenu menu = new RibbonMenu("FreezePanes");
            menu.GripHandleVisible = false;
            menu.LargeItemDropDownWidth = 360;
            menu.NativeMenu.DropDown += new EventHandler(OnFreezePanesDropDown);


            RibbonItemCollection items = menu.Items;

            RibbonButton item = new RibbonButton("Panes");
            item.CommandParameter = "Panes";
            item.UseSameIconAsParent = true;
            items.Add(item);
            item = new RibbonButton("TopRow");
            item.CommandParameter = "TopRow";
            items.Add(item);
            item = new RibbonButton("FirstColumn");
            item.CommandParameter = "FirstColumn";
            items.Add(item);
            // The label sits at index 3 and separates the leading-pane entries from the
            // trailing-pane entries. The loop below must skip it.
            RibbonLabel label = new RibbonLabel("TrailingPanesGroup");
            items.Add(label);
            item = new RibbonButton("TrailingPanes");
            item.CommandParameter = "TrailingPanes";
            items.Add(item);
            // LastColumn is added before BottomRow, so the final order is Panes, TopRow,
            // FirstColumn, label, TrailingPanes, LastColumn, BottomRow.
            item = new RibbonButton("BottomRow");
            item.CommandParameter = "BottomRow";
            RibbonButton item2 = new RibbonButton("LastColumn");
            item2.CommandParameter = "LastColumn";
            items.Add(item2);
            items.Add(item);

            // At i == 2 the index is bumped to 3, and the loop's i++ then makes it 4. The loop
            // therefore visits 0, 1, 2, 4, 5 and 6: the six buttons, skipping the label that the
            // RibbonButton cast could not accept.
            for (int i = 0; i < 7; i++)
            {
                RibbonButton button = (RibbonButton)items[i];
                button.CommandName = "FreezePanes";
                button.OwnerDraw = true;
                button.NativeButton.DrawItem += new EventHandler<DrawItemEventArgs>(OnFreezeItemDraw);
                if (i == 2) i = 3;
            }
            ribbonGroup.Add(menu);
            RibbonToggleButton toggleButton = new RibbonToggleButton("Split");
            toggleButton.CommandName = "Split";
            ribbonGroup.Add(toggleButton);
            ribbonTab.Groups.Add(ribbonGroup);
        }

        /// <summary>
        /// Runs as the menu opens. It enables the row entries only when the active sheet has more
        /// than one row, and the column entries only when it has more than one column. Other items
        /// keep their state.
        /// </summary>
        void OnFreezePanesDropDown(object sender, EventArgs e)
        {
            var ws = ActiveWorksheet;
            var menu = (RibbonMenuItem)sender;
            var items = menu.Items;
            foreach (RibbonItem2 item in items)
            {
                switch (item.Name)
                {
                    case "TopRow":
                    case "BottomRow":
                        item.Enabled = ((WorksheetBase)ws).RowCount > 1;
                        break;
                    case "FirstColumn":
                    case "LastColumn":
                        item.Enabled = ((WorksheetBase)ws).ColumnCount > 1;
                        break;
                }
            }
        }

        /// <summary>
        /// Owner-draws each freeze-pane entry. DrawItemContent draws the standard parts and returns
        /// the rectangle left for the item's Description, which is drawn word-wrapped and
        /// vertically centred.
        /// </summary>
        void OnFreezeItemDraw(object sender, DrawItemEventArgs e)
        {
            Rectangle r = DrawItemContent(e, IconSize, 6, true, true, null, -5);
            var item = e.Item;
            Font font = e.Font;
            // A new font is built for each paint, one point smaller and without bold, and disposed
            // right after drawing.
            Font font1 = new Font(font.FontFamily, font.SizeInPoints - 1.0F, font.Style & ~FontStyle.Bold, GraphicsUnit.Point, font.GdiCharSet, font.GdiVerticalFont);
            TextRenderer.DrawText(e.Graphics,
                item.Description, font1, r,
                e.ForeColor,
                TextFormatFlags.WordBreak | TextFormatFlags.VerticalCenter |
                TextFormatFlags.PreserveGraphicsClipping);
            font1.Dispose();
        }

        /// <summary>
        /// When the View tab is not selected, its RibbonTab is only marked stale and the work is
        /// skipped. With no active sheet the whole tab is disabled.
        /// </summary>
        private void OnWorksheetStateChanged(UI.StateEventArgs args)
        {
            var ribbonTab = FindTabContainer(RibbonTabType.View, true);
            if (!ribbonTab.Selected)
            {
                ((RibbonTab)ribbonTab.Tag).InvalidateState();

                return;
            }
            var sheetView = spreadControl.ActiveSheet;
            if (sheetView != null)
            {
                ribbonTab.Enabled = true;

                // IsUpdatingState is raised while the controls are changed in code and cleared
                // afterwards.
                IsUpdatingState = true;

                // A WorksheetStateEventArgs says which aspects changed. A plain RefreshAll becomes
                // the shared full-update instance. Any other event leaves the groups untouched.
                var state = args as WorksheetStateEventArgs;
                if (state != null)
                {
                    UpdateWindowGroupState(state, ribbonTab);
                    UpdateShowGroupState(state, ribbonTab);
                }
                else if (args.RefreshAll)
                {
                    var fullState = WorksheetStateEventArgs.FullUpdateEventArgs;
                    UpdateWindowGroupState(fullState, ribbonTab);
                    UpdateShowGroupState(fullState, ribbonTab);
                }

                IsUpdatingState = false;
            }
            else
            {
                ribbonTab.Enabled = false;
            }
        }

        /// <summary>
        /// Does nothing if the tab has no Window group, or if neither the viewport nor the sheet's
        /// dimensions changed. With an active sheet that is not a worksheet, the group is disabled.
        /// </summary>
        private void UpdateWindowGroupState(WorksheetStateEventArgs state, RibbonTabItem ribbonTab)
        {
            int windowGroupIndex = ribbonTab.Groups.IndexOf("Window");
            if (windowGroupIndex == -1)
            {
                return;
            }
            if (state.Viewport || state.Dimensions)
            {
                var windowGroup = ribbonTab.Groups[windowGroupIndex];
                var sheetView = spreadControl.ActiveSheet;
                if (sheetView != null)
                {
                    var worksheet = sheetView.AsWorksheet();
                    if (worksheet != null)
                    {
                        windowGroup.Enabled = true;

                        RibbonMenuItem freezePanes;
                        if (RibbonItemCollection.TryFindByName<RibbonMenuItem>(windowGroup.Items, "FreezePanes", out freezePanes))
                        {
                            // This assigns Enabled and also tests it: the menu is usable when the
                            // worksheet has more than one column or more than one row, and only
                            // then are its labels refreshed.
                            if (freezePanes.Enabled = worksheet.ColumnCount > 1 || worksheet.RowCount > 1)
                            {
                                var lsm = CreateRibbonResources();
                                var items = freezePanes.Items;
                                var panesItem = ((ButtonControl)items["Panes"]);
                                var trailingPanesItem = ((ButtonControl)items["TrailingPanes"]);

                                // When any leading rows or columns are frozen, the Panes entry
                                // shows the "Text2"/"Description2" resources instead of the
                                // default ones. Trailing panes below follow the same rule.
                                if (sheetView.FrozenRowCount != 0 || sheetView.FrozenColumnCount != 0)
                                {
                                    panesItem.Text = lsm.GetString("View.Window.FreezePanes.Panes.Text2");
                                    panesItem.Description = lsm.GetString("View.Window.FreezePanes.Panes.Description2");
                                }
                                else
                                {
                                    panesItem.Text = lsm.GetString("View.Window.FreezePanes.Panes.Text");
                                    panesItem.Description = lsm.GetString("View.Window.FreezePanes.Panes.Description");
                                }

                                if (sheetView.FrozenTrailingRowCount != 0 || sheetView.FrozenTrailingColumnCount != 0)
                                {
                                    trailingPanesItem.Text = lsm.GetString("View.Window.FreezePanes.TrailingPanes.Text2");
                                    trailingPanesItem.Description = lsm.GetString("View.Window.FreezePanes.TrailingPanes.Description2");
                                }
                                else
                                {
                                    trailingPanesItem.Text = lsm.GetString("View.Window.FreezePanes.TrailingPanes.Text");
                                    trailingPanesItem.Description = lsm.GetString("View.Window.FreezePanes.TrailingPanes.Description");
                                }


                            }
                        }
                        RibbonToggleButton2 split;
                        // Split shows as pressed when the root view has more than one row viewport
                        // or more than one column viewport.
                        if (RibbonItemCollection.TryFindByName<RibbonToggleButton2>(windowGroup.Items, "Split", out split))
                        {
                            var rootSheetView = spreadControl.GetRootWorkbook();
                            split.Pressed = rootSheetView.GetRowViewportCount() > 1 || rootSheetView.GetColumnViewportCount() > 1;
                        }
                    }
                    else
                    {
                        windowGroup.Enabled = false;
                    }
                }
            }
        }

        /// <summary>
        /// Each check box is refreshed only if its aspect is flagged, or on a full update. The
        /// FocusCell split button, found through the item's Tag, is always resynced.
        /// </summary>
        private void UpdateShowGroupState(WorksheetStateEventArgs args, RibbonTabItem ribbonTab)
        {
            int group = ribbonTab.Groups.IndexOf("Show");
            if (group == -1)
            {
                return;
            }
            var showGroup = ribbonTab.Groups[group];
            var sheetView = spreadControl.ActiveSheet;
            if (sheetView != null)
            {
                // A full update is recognised by reference equality with the shared
                // FullUpdateEventArgs instance.
                bool isFullUpdate = args == WorksheetStateEventArgs.FullUpdateEventArgs;
                var ws = ActiveWorksheet;
                // On a chart sheet the Headings and Gridlines boxes are disabled and shown
                // unchecked.
                var wsAvailable = ((ISheet)ws).Type != WorksheetType.Chart;
                var items = showGroup.Items;
                for (int i = 0, iend = items.Count; i < iend; i++)
                {
                    var item = items[i];
                    switch (item.Name)
                    {
                        case "Headings":
                            if (!isFullUpdate && !args.HeadingsColumn && !args.HeadingsRow)
                            {
                                continue;
                            }
                            var rcb = (CheckBoxItem)item;
                            rcb.Enabled = wsAvailable;
                            // This also assigns the whole Show group's Enabled from whether an
                            // active worksheet exists.
                            if (showGroup.Enabled = ws != null)
                            {
                                rcb.Checked = wsAvailable && ws.View.DisplayHeadings;
                            }
                            else
                            {
                                rcb.Checked = false;
                            }
                            break;
                        case "Gridlines":
                            if (!isFullUpdate && !args.HorizontalGridlines && !args.VerticalGridlines)
                            {
                                continue;
                            }
                            var gcb = (CheckBoxItem)item;
                            gcb.Enabled = wsAvailable;
                            // Checked when either the vertical or the horizontal grid-line type is
                            // anything other than None.
                            gcb.Checked = wsAvailable && (sheetView.VerticalGridLine.Type != FarPoint.Win.Spread.GridLineType.None
                                || sheetView.HorizontalGridLine.Type != FarPoint.Win.Spread.GridLineType.None);
                            break;
                        case "FocusCell":
                            var split = item.Tag as RibbonSplitButton;
                            if (split != null)
                            {
                                UpdateFocusCellState(split);
                            }
                            break;
                    }
                }
            }
        }
        #endregion


        #region  ビューの処理
        /// <summary>
        /// args must be a boxed bool. True splits the root view at the active cell. False removes
        /// the extra viewports. Either way the Window group is then refreshed with only the
        /// Viewport aspect flagged.
        /// </summary>
        bool HandleSplitCommand(BuiltInCommands command, object args)
        {
            var worksheet = ActiveWorksheet;
            int row, column;

            worksheet.View.GetActiveCell(out row, out column);

            var rootSheetView = spreadControl.GetRootWorkbook();
            var ribbonTab = FindTabContainer(RibbonTabType.View, true);
            var tridx = ribbonTab.Groups.IndexOf("Window");
            var windowGroup = ribbonTab.Groups[tridx];
            RibbonToggleButton2 toggleButton;
            RibbonItemCollection.TryFindByName<RibbonToggleButton2>(windowGroup.Items, "Split", out toggleButton);

            bool split = (bool)args;
            if (split)
            {
                // In right-to-left layout the row header is on the right, so its left edge (X)
                // bounds the cells instead of its Right edge.
                bool isRightToLeft = ((Control)this.Spread).RightToLeft == RightToLeft.Yes;

                var rowRect = rootSheetView.GetRowRectangle(0, 0, row);
                var columnRect = rootSheetView.GetColumnRectangle(0, 0, column);
                var intersect = rowRect;
                intersect.Intersect(columnRect);

                int topMargin = rootSheetView.GetColumnHeaderRectangle(0).Bottom;
                int rowHeaderWidth = (isRightToLeft) ? rootSheetView.GetRowHeaderRectangle(0).X : rootSheetView.GetRowHeaderRectangle(0).Right;

                // The names are crossed: the "Row" pair holds viewport 0's left and right columns,
                // and the "Column" pair holds its top and bottom rows.
                int firstRowIndex = rootSheetView.GetViewportLeftColumn(0);
                int lastRowIndex = rootSheetView.GetViewportRightColumn(0);
                int firstColumnIndex = rootSheetView.GetViewportTopRow(0);
                int lastColumnIndex = rootSheetView.GetViewportBottomRow(0);


                bool outRange = row < firstColumnIndex || row > lastColumnIndex ||
                    column < firstRowIndex || column > lastRowIndex;

                // If the active cell is scrolled out of view, the split goes at the middle visible
                // cell. For example, visible rows 10 to 30 and columns 2 to 8 give row 20 and
                // column 5.
                if (outRange)
                {
                    column = (firstRowIndex + lastRowIndex) / 2;
                    row = (firstColumnIndex + lastColumnIndex) / 2;
                    rowRect = rootSheetView.GetRowRectangle(0, 0, row);
                    columnRect = rootSheetView.GetColumnRectangle(0, 0, column);
                    intersect = rowRect;
                    intersect.Intersect(columnRect);
                }

                // Preferred sizes are cleared to -1 before the viewport is added. Viewport 0 is
                // then sized so that it ends exactly at the top and leading edge of the chosen
                // cell, measured from below the column header and beside the row header.
                rootSheetView.SetViewportPreferredWidth(0, -1);
                rootSheetView.SetViewportPreferredHeight(0, -1);
                rootSheetView.AddViewport(0, 0);
                rootSheetView.SetViewportPreferredHeight(0, intersect.Y - topMargin);
                rootSheetView.SetViewportPreferredWidth(0, isRightToLeft ? rowHeaderWidth - intersect.Right : intersect.X - rowHeaderWidth);
                // The new viewport 1 starts at the chosen cell, and viewport 0 is scrolled back to
                // its original top-left.
                rootSheetView.SetViewportLeftColumn(1, column, false);
                rootSheetView.SetViewportTopRow(1, row, false);
                rootSheetView.SetViewportLeftColumn(0, firstRowIndex, false);
                rootSheetView.SetViewportTopRow(0, firstColumnIndex, false);
            }
            else
            {
                spreadControl.RemoveViewport(-1, -1);
            }

            var state = new WorksheetStateEventArgs { Viewport = true };
            UpdateWindowGroupState(state, ribbonTab);

            return true;
        }
        /// <summary>
        /// args is the CommandParameter string of the menu item. The leading and trailing frozen
        /// counts are set on the SheetView, and then the Window group labels are refreshed. Unknown
        /// strings change nothing but still return true.
        /// </summary>
        bool HandleFreezePanesCommand(BuiltInCommands command, object args)
        {
            var sheetView = spreadControl.ActiveSheet;
            var worksheet = ActiveWorksheet;
            var worksheetView = worksheet.View;
            var freezePanes = worksheet.View.FreezePanes;
            int row, column;

            worksheet.View.GetActiveCell(out row, out column);

            switch ((string)args)
            {
                case "Panes":
                    // Panes works as a toggle. If the worksheet view already reports frozen panes,
                    // both counts and the flag are cleared. Otherwise everything above and to the
                    // left of the active cell is frozen: active cell row 3, column 2 (zero-based)
                    // freezes 3 rows and 2 columns.
                    if (freezePanes)
                    {
                        sheetView.FrozenRowCount = sheetView.FrozenColumnCount = 0;
                        worksheetView.FreezePanes = false;
                    }
                    else
                    {
                        sheetView.FrozenRowCount = row;
                        sheetView.FrozenColumnCount = column;
                    }
                    break;
                case "TopRow":
                    sheetView.FrozenRowCount = 1;
                    sheetView.FrozenColumnCount = 0;
                    break;
                case "FirstColumn":
                    sheetView.FrozenRowCount = 0;
                    sheetView.FrozenColumnCount = 1;
                    break;
                // TrailingPanes clears any trailing freeze. If none exists, it freezes everything
                // below and to the right of the active cell.
                case "TrailingPanes":
                    if (sheetView.FrozenTrailingRowCount != 0 || sheetView.FrozenTrailingColumnCount != 0)
                    {
                        sheetView.FrozenTrailingRowCount = sheetView.FrozenTrailingColumnCount = 0;
                    }
                    else
                    {
                        // For example, 100 rows with the active cell on row 9 gives 90 trailing
                        // rows. On the last row the result is 0, so no trailing rows are set.
                        int newCount = sheetView.RowCount - row - 1;
                        if (newCount > 0) sheetView.FrozenTrailingRowCount = newCount;
                        newCount = sheetView.ColumnCount - column - 1;
                        if (newCount > 0) sheetView.FrozenTrailingColumnCount = newCount;
                    }
                    break;
                case "BottomRow":
                    sheetView.FrozenTrailingRowCount = 1;
                    sheetView.FrozenTrailingColumnCount = 0;
                    break;
                case "LastColumn":
                    sheetView.FrozenTrailingRowCount = 0;
                    sheetView.FrozenTrailingColumnCount = 1;
                    break;
            }
            var ribbonTab = FindTabContainer(RibbonTabType.View, true);
            var state = new WorksheetStateEventArgs { Viewport = true };
            UpdateWindowGroupState(state, ribbonTab);
            return true;
        }
        #endregion


    }
    /// <summary>
    /// CommandName and Parameter are fixed when the event is created. Handled is the only writable
    /// member, so a handler can set it.
    /// </summary>
    public sealed class ExecuteCommandEventArgs : EventArgs
    {
        string _CommandName;
        object _Parameter;
        bool _Handled;
        public ExecuteCommandEventArgs(string commandName, object parameter)
        {
            CommandName = commandName;
            Parameter = parameter;
        }
        public string CommandName
        {
            get { return _CommandName; }
            private set { _CommandName = value; }
        }
        public object Parameter
        {
            get { return _Parameter; }
            private set { _Parameter = value; }
        }
        public bool Handled
        {
            get { return _Handled; }
            set { _Handled = value; }
        }
    }
}

/// <summary>
/// The Description text is looked up from RibbonBar's resource manager by key on every read, not
/// stored. It is empty when there is no resource manager or the key has no string.
/// </summary>
[AttributeUsage(AttributeTargets.All)]
internal class ResourceDescriptionAttribute : DescriptionAttribute
{
    private string resourceKey;
    public ResourceDescriptionAttribute(string resourceKey)
    {
        this.resourceKey = resourceKey;
    }
    public override string Description
    {
        get
        {
            string description = null;
            ResourceManager resourceManager = GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonBar.GetResourceManager();
            if (resourceManager != null)
            {
                description = resourceManager.GetString(this.resourceKey);
            }
            if (description == null)
            {
                return string.Empty;
            }
            return description;
        }
    }
}

internal class ChartAxisHelper
{
    /// <summary>
    /// True only for the bar family (clustered, stacked and 100% variants, including 3D, cone,
    /// cylinder and pyramid) and Funnel. HasAxisTitle treats true as swapping the category and
    /// value axes.
    /// </summary>
    internal static bool SupportsAxisTitles(ChartObject chartObject)
    {
        ChartType chartType = chartObject.Chart.ChartType;
        // An Unspecified chart type is replaced by the first series' type only when there are two
        // or more series. With one series it stays Unspecified, so the method returns false.
        if (chartType == ChartType.Unspecified && chartObject.Chart.Series.Count > 1)
        {
            chartType = chartObject.Chart.Series[0].ChartType;
        }
        switch (chartType)
        {
            case ChartType.Bar3DClustered:
            case ChartType.Bar3DStacked:
            case ChartType.Bar3DStacked100:
            case ChartType.BarClustered:
            case ChartType.BarStacked:
            case ChartType.BarStacked100:
            case ChartType.ConeBarClustered:
            case ChartType.ConeBarStacked:
            case ChartType.ConeBarStacked100:
            case ChartType.CylinderBarClustered:
            case ChartType.CylinderBarStacked:
            case ChartType.CylinderBarStacked100:
            case ChartType.PyramidBarClustered:
            case ChartType.PyramidBarStacked:
            case ChartType.PyramidBarStacked100:
            case ChartType.Funnel:
                return true;
        }
        return false;
    }
    /// <summary>
    /// depth asks about the primary series axis, whatever axisGroup is passed. Otherwise, for
    /// example, a BarClustered chart asked with vertical = true checks the category axis, while
    /// most other types check the value axis. A missing axis counts as having no title.
    /// </summary>
    internal static bool HasAxisTitle(ChartObject chartObject, AxisGroup axisGroup, bool vertical, bool depth = false)
    {
        bool swapped = ChartAxisHelper.SupportsAxisTitles(chartObject);
        if (depth)
        {
            IAxis seriesAxis = chartObject.Chart.Axes[AxisType.Series, AxisGroup.Primary];
            return seriesAxis != null && seriesAxis.HasTitle;
        }
        if (vertical)
        {
            IAxis axis = chartObject.Chart.Axes[swapped ? AxisType.Category : AxisType.Value, axisGroup];
            return axis != null && axis.HasTitle;
        }
        IAxis otherAxis = chartObject.Chart.Axes[swapped ? AxisType.Value : AxisType.Category, axisGroup];
        return otherAxis != null && otherAxis.HasTitle;
    }
}
