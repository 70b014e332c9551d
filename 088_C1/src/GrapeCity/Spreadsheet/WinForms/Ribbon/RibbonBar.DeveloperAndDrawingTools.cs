/*
 * Builds the Developer and Drawing Tools ribbon tabs for a spreadsheet ribbon, draws table-style
 * preview images, and handles inserting form controls. A table-style preview is made by formatting
 * an 8-by-5 grid on a hidden spreadsheet control, kept in editorSpread and reused between calls,
 * then painting that grid into a bitmap. Ribbon buttons only carry a CommandName and a
 * CommandParameter, so buttons that share a command are told apart by their parameter value.
 * Inserting a form control runs in two steps: BeginInsertDrawingObject starts an interactive
 * rectangle selection, and OnFormControlInserted later turns the chosen rectangle into an undoable
 * command. The two Update methods set IsUpdatingState while they change enabled flags, and they
 * only do real work when their tab is selected.
 */
using C1.Win.Ribbon;
using System;
using System.Windows.Forms;
using FarPoint.Win.Spread;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Commands;
using FarPoint.Win.Spread.Actions;
using GrapeCity.Spreadsheet.UI;
#pragma warning disable CS0618
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar
    {
        /// <summary>
        /// Returns a new bitmap showing how tableStyle formats a small table; a null style gives an
        /// unformatted grid. The caller owns the bitmap and must dispose it.
        /// </summary>
        private System.Drawing.Image CreateTableStylePreview(TableStyle tableStyle, System.Drawing.Size size)
        {
            SheetView sheetView;
            IWorksheet worksheet;
            // Four pixels are held back for a 2-pixel margin on each side, and the rest is split
            // by integer division. For example, a 64x52 size gives columns 12 wide and rows 6
            // high, and 65x53 gives the same values.
            int rowHeight = (size.Height - 4) / 8;
            int columnWidth = (size.Width - 4) / 5;
            // The hidden control is built on the first call only; later calls reuse its active
            // sheet.
            if (editorSpread == null)
            {
                editorSpread = new RalraNo();
                editorSpread.Padding = new Padding(0);
                editorSpread.Size = new System.Drawing.Size(200, 150);
                worksheet = editorSpread.AsWorkbook().Worksheets.Add();
                sheetView = editorSpread.Sheets[0];
                // Gridlines, headers, the footer and selection drawing are all turned off, so the
                // image shows only the cells and the formatting applied to them.
                sheetView.HorizontalGridLine = new GridLine(GridLineType.None);
                sheetView.VerticalGridLine = new GridLine(GridLineType.None);
                sheetView.ColumnHeader.Visible = false;
                sheetView.RowHeader.Visible = false;
                sheetView.ColumnFooter.Visible = false;
                sheetView.SelectionStyle = SelectionStyles.None;
                // The 8x5 grid here must match lastRow = 7 and lastColumn = 4 below, and the
                // divisors used for rowHeight and columnWidth.
                sheetView.RowCount = 8;
                sheetView.ColumnCount = 5;
                sheetView.ColumnHeaderRowCount = 0;
                sheetView.RowHeaderColumnCount = 0;
                sheetView.ColumnFooterRowCount = 0;
                worksheet.Cells[0, 0, 7, 4].Interior.Color = Color.FromKnownColor(System.Drawing.KnownColor.Control, 0d);
                // Cell sizes are set only when the control is built, from the first requested
                // size; the drawing call below passes this call's sizes explicitly.
                worksheet.Cells[0, 0, 7, 4].ColumnWidth = columnWidth;
                worksheet.Cells[0, 0, 7, 4].RowHeight = rowHeight;
                worksheet.Activate();
            }
            else
            {
                // On reuse, interior, border and font colors are first reset to automatic or empty
                // before the range is cleared.
                sheetView = editorSpread.ActiveSheet;
                worksheet = sheetView.AsWorksheet();
                worksheet.Cells[0, 0, 7, 4].Interior.Color = Color.Auto;
                worksheet.Cells[0, 0, 7, 4].Borders.Color = Color.Auto;
                // Border lines are reset here because ApplyBorderLine skips lines whose style is
                // BorderStyleNone, so a line left by a previous style would otherwise stay in the
                // new preview.
                worksheet.Cells[0, 0, 7, 4].Borders.LineStyle = BorderLineStyle.None;
                worksheet.Cells[0, 0, 7, 4].Font.Color = Color.Empty;
            }
            int lastRow = 7;
            int lastColumn = 4;
            worksheet.Cells[0, 0, lastRow, lastColumn].Clear();
            System.Drawing.Bitmap preview;
            if (tableStyle != null)
            {
                // The whole-table format goes down first as the base layer; every later call
                // overwrites fill, font color and borders where their ranges overlap, so the order
                // of these calls decides which element wins.
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.WholeTable].Formatting, 0, 0, lastRow, lastColumn);
                // The first and second row-stripe formats alternate as vertical bands across the
                // five columns, each band as wide as its element's StripeSize. With both sizes 1,
                // the columns become first, second, first, second, first (columns 0 to 4); with
                // sizes 2 and 1, they become columns 0-1, column 2, then columns 3-4.
                int columnStripeEnd = tableStyle[TableStyleElementType.FirstRowStripe].StripeSize;
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstRowStripe].Formatting, 0, 0, lastRow, Math.Min(lastColumn, columnStripeEnd - 1));
                int rowStripeEnd;
                // Each block runs only while the band start is still inside the grid, and Math.Min
                // clips the band's last column to lastColumn. At most five bands are laid down,
                // which is enough to fill five columns when each stripe size is at least 1.
                if (columnStripeEnd <= lastColumn)
                {
                    int next = columnStripeEnd + tableStyle[TableStyleElementType.SecondRowStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.SecondRowStripe].Formatting, 0, columnStripeEnd, lastRow, Math.Min(lastColumn, next - 1));
                    columnStripeEnd = next;
                }
                if (columnStripeEnd <= lastColumn)
                {
                    int next = columnStripeEnd + tableStyle[TableStyleElementType.FirstRowStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstRowStripe].Formatting, 0, columnStripeEnd, lastRow, Math.Min(lastColumn, next - 1));
                    columnStripeEnd = next;
                }
                if (columnStripeEnd <= lastColumn)
                {
                    int next = columnStripeEnd + tableStyle[TableStyleElementType.SecondRowStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.SecondRowStripe].Formatting, 0, columnStripeEnd, lastRow, Math.Min(lastColumn, next - 1));
                    columnStripeEnd = next;
                }
                if (columnStripeEnd <= lastColumn)
                {
                    int next = columnStripeEnd + tableStyle[TableStyleElementType.FirstRowStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstRowStripe].Formatting, 0, columnStripeEnd, lastRow, Math.Min(lastColumn, next - 1));
                    columnStripeEnd = next;
                }
                // The first and second column-stripe formats then alternate as horizontal bands
                // down the rows, in up to seven bands. These are applied after the column bands,
                // so they win where both set the same property. With both sizes 1, rows 0 to 6 get
                // one band each and row 7 gets none here; row 7 is covered by the last call of
                // this block.
                rowStripeEnd = tableStyle[TableStyleElementType.FirstColumnStripe].StripeSize;
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstColumnStripe].Formatting, 0, 0, Math.Min(lastRow, rowStripeEnd - 1), lastColumn);
                if (rowStripeEnd <= lastRow)
                {
                    int next = rowStripeEnd + tableStyle[TableStyleElementType.SecondColumnStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.SecondColumnStripe].Formatting, rowStripeEnd, 0, Math.Min(lastRow, next - 1), lastColumn);
                    rowStripeEnd = next;
                }
                if (rowStripeEnd <= lastRow)
                {
                    int next = rowStripeEnd + tableStyle[TableStyleElementType.FirstColumnStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstColumnStripe].Formatting, rowStripeEnd, 0, Math.Min(lastRow, next - 1), lastColumn);
                    rowStripeEnd = next;
                }
                if (rowStripeEnd <= lastRow)
                {
                    int next = rowStripeEnd + tableStyle[TableStyleElementType.SecondColumnStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.SecondColumnStripe].Formatting, rowStripeEnd, 0, Math.Min(lastRow, next - 1), lastColumn);
                    rowStripeEnd = next;
                }
                if (rowStripeEnd <= lastRow)
                {
                    int next = rowStripeEnd + tableStyle[TableStyleElementType.FirstColumnStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstColumnStripe].Formatting, rowStripeEnd, 0, Math.Min(lastRow, next - 1), lastColumn);
                    rowStripeEnd = next;
                }
                if (rowStripeEnd <= lastRow)
                {
                    int next = rowStripeEnd + tableStyle[TableStyleElementType.SecondColumnStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.SecondColumnStripe].Formatting, rowStripeEnd, 0, Math.Min(lastRow, next - 1), lastColumn);
                    rowStripeEnd = next;
                }
                if (rowStripeEnd <= lastRow)
                {
                    int next = rowStripeEnd + tableStyle[TableStyleElementType.FirstColumnStripe].StripeSize;
                    ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstColumnStripe].Formatting, rowStripeEnd, 0, Math.Min(lastRow, next - 1), lastColumn);
                }
                // Single elements are then placed on fixed cells: the header element on row 0, the
                // first-column element on column 0, the last-column element on rows 1 and 4 and on
                // column 4, and the total-row element on cell (0,0).
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.HeaderRow].Formatting, 0, 0, 0, lastColumn);
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.FirstColumn].Formatting, 0, 0, lastRow, 0);
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.LastColumn].Formatting, 1, 0, 1, lastColumn);
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.LastColumn].Formatting, 4, 0, 4, lastColumn);
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.TotalRow].Formatting, 0, 0, 0, 0);
                ApplyDifferentialFormat(worksheet, tableStyle[TableStyleElementType.LastColumn].Formatting, 0, lastColumn, lastRow, lastColumn);
                // BandedRowsActionId is cast to a TableStyleElementType, and the format of that
                // element is applied to the bottom row.
                ApplyDifferentialFormat(worksheet, tableStyle[(TableStyleElementType)BandedRowsActionId].Formatting, lastRow, 0, lastRow, lastColumn);
            }
            // The bitmap is the grid plus the 4-pixel margin, for example 5*12+4 = 64 by 8*6+4 =
            // 52. When the requested size isn't a multiple of the grid, the bitmap can be a few
            // pixels smaller than requested.
            preview = new System.Drawing.Bitmap(5 * columnWidth + 4, 8 * rowHeight + 4);
            using (System.Drawing.Graphics graphics = System.Drawing.Graphics.FromImage(preview))
            {
                // Shifting the origin by 2 pixels puts the grid inside the margin that was
                // reserved.
                graphics.TranslateTransform(2, 2);
                // The cells are formatted on the hidden control's sheet, but the workbook passed
                // here comes from Spread.
                TableUtils.DrawTableStylePreview(graphics, Spread.AsWorkbook(), sheetView, 0, 0, lastRow, lastColumn, columnWidth, rowHeight, false);
            }
            return preview;
        }

        /// <summary>
        /// Copies one differential format onto a cell range of the worksheet. The fill is applied
        /// only when it is not empty, so an element with no fill keeps the fill of the layers below
        /// it.
        /// </summary>
        private void ApplyDifferentialFormat(IWorksheet worksheet, DifferentialFormat format, int row, int column, int lastRow, int lastColumn)
        {
            if (!format.Fill.IsEmpty())
            {
                worksheet.Cells[row, column, lastRow, lastColumn].Interior.ApplyInterior(format.Fill);
            }
            // The font color is written only when it is neither empty nor automatic, so the color
            // from a lower layer survives in both cases.
            if (!format.Font.Color.IsEmpty())
            {
                if (!format.Font.Color.IsAutoColor())
                {
                    worksheet.Cells[row, column, lastRow, lastColumn].Font.Color = format.Font.Color;
                }
            }
            // Borders are always passed on; ApplyBorderLine decides for each line whether it is
            // written.
            ApplyBorders(worksheet, format, row, column, lastRow, lastColumn);
        }

        /// <summary>
        /// Sets the color and line style of one border edge on the range. A line whose style equals
        /// BorderStyleNone changes nothing, so it cannot erase a border set by an earlier layer.
        /// </summary>
        private void ApplyBorderLine(IWorksheet worksheet, BorderLine line, BordersIndex index, int row, int column, int lastRow,
            int lastColumn)
        {
            if ((int)line.Style != BorderStyleNone)
            {
                worksheet.Cells[row, column, lastRow, lastColumn].Borders[index].Color = line.Color;
                worksheet.Cells[row, column, lastRow, lastColumn].Borders[index].LineStyle = line.Style;
            }
        }

        /// <summary>
        /// Writes the six border lines of a format onto the range. Each line goes through
        /// ApplyBorderLine, so only lines with a style other than BorderStyleNone are written.
        /// </summary>
        private void ApplyBorders(IWorksheet worksheet, DifferentialFormat format, int row, int column, int lastRow, int lastColumn)
        {
            Border border = format.Border;
            ApplyBorderLine(worksheet, border.Top, BordersIndex.Top, row, column, lastRow, lastColumn);
            ApplyBorderLine(worksheet, border.Bottom, BordersIndex.Bottom, row, column, lastRow, lastColumn);
            ApplyBorderLine(worksheet, border.Left, BordersIndex.Left, row, column, lastRow, lastColumn);
            ApplyBorderLine(worksheet, border.Right, BordersIndex.Right, row, column, lastRow, lastColumn);
            // The inside-horizontal and inside-vertical edges reach only the lines between cells
            // of the range, so they affect only ranges with more than one row or column.
            ApplyBorderLine(worksheet, border.Horizontal, BordersIndex.InsideHorizontal, row, column, lastRow, lastColumn);
            ApplyBorderLine(worksheet, border.Vertical, BordersIndex.InsideVertical, row, column, lastRow, lastColumn);
        }

        /// <summary>
        /// Reports every command as disabled, whatever the command and parameter are.
        /// </summary>
        private bool IsCommandEnabled2(BuiltInCommands command, object parameter)
        {
            return false;
        }

        /// <summary>
        /// Handles the close of a command dialog. Only an OK result raises CommandExecuted; any
        /// other result closes the dialog silently.
        /// </summary>
        private void OnCommandDialogClosed(object sender, FormClosedEventArgs e)
        {
            Form dialog = (Form)sender;
            if (dialog.DialogResult == DialogResult.OK)
            {
                // The dialog's Tag must hold a Tuple<BuiltInCommands, object>, or this cast throws
                // InvalidCastException. The command is passed on by its enum name together with
                // the stored parameter.
                var commandInfo = (Tuple<BuiltInCommands, object>)dialog.Tag;
                RaiseCommandExecuted(new ExecuteCommandEventArgs(commandInfo.Item1.ToString(), commandInfo.Item2));
            }
        }

        /// <summary>
        /// Builds the Developer tab; when hideFormControls is true the tab has no form-control
        /// group. Tab resources are applied last, once the tab's content is built.
        /// </summary>
        private RibbonTab CreateDeveloperTab(RibbonResourceManager resources, bool hideFormControls)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.Developer, "Developer");
            if (!hideFormControls)
            {
                AddFormControlGroup(tab);
            }
            resources.ApplyTabResources(tab.Core);
            return tab;
        }

        /// <summary>
        /// Adds one toggle button for each value of the FormControl enum, in enum order. All the
        /// buttons share the group name as their ToggleGroupName and the command InsertFormControl.
        /// </summary>
        private void AddFormControlGroup(RibbonTab tab)
        {
            string groupName = "FormControls";
            RibbonGroup group = new RibbonGroup(groupName);
            foreach (FormControl control in Enum.GetValues(typeof(FormControl)))
            {
                RibbonToggleButton button = new RibbonToggleButton(control.ToString());
                button.CommandName = "InsertFormControl";
                // The parameter is the boxed enum value itself, which OnFormControlInserted later
                // compares against the control being inserted.
                button.CommandParameter = control;
                button.ToggleGroupName = groupName;
                // OptionButton is the only control that gets an icon set here.
                if (control == FormControl.OptionButton)
                {
                    button.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.OptionButton);
                }
                group.Add(button);
            }
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Starts inserting a form control and always returns true. A non-null parameter starts an
        /// interactive rectangle selection on the sheet; a null parameter instead cancels any
        /// processing in progress.
        /// </summary>
        private bool BeginInsertDrawingObject(BuiltInCommands command, object parameter)
        {
            DrawingObjectHandler handler = new DrawingObjectHandler();
            handler.ribbonBar = this;
            handler.formControl = parameter;
            if (handler.formControl != null)
            {
                // The selection is allowed for all shape types, with move-and-size placement. The
                // handler's HandleDrawingRectangle runs when the selection completes, and it
                // carries the form control that was stored on it above.
                var selectAction =
                    new SelectDrawingObjectRectangleAction(AutoShapeType.All, Placement.MoveAndSize, true, false);
                selectAction.Completed += handler.HandleDrawingRectangle;
                selectAction.PerformAction(Spread.GetRootWorkbook());
            }
            else
            {
                // The cancel action is looked up from spreadControl's action map and performed
                // against its root workbook.
                FarPoint.Win.Spread.Action cancelAction = spreadControl.GetActionMap().Get(SpreadActions.CancelProcessing);
                cancelAction.PerformAction(spreadControl.GetRootWorkbook());
            }
            return true;
        }

        /// <summary>
        /// Runs after the user finishes or cancels the rectangle selection for a form control. It
        /// first releases the pressed toggle button, then, unless the selection was cancelled, adds
        /// the control through the undo manager.
        /// </summary>
        private void OnFormControlInserted(object sender, SelectDrawingObjectRectangleEventArgs e, FormControl control)
        {
            RibbonTabItem tabItem = FindTabContainer(RibbonTabType.Developer, true);
            // The first item of the FormControls group must be a RibbonToggleButton2, and the Tag
            // of its pressed button must be a RibbonToggleButton whose parameter is a FormControl;
            // otherwise these casts throw.
            RibbonToggleButton2 pressedButton = ((RibbonToggleButton2)(object)tabItem.Groups["FormControls"].Items[0]).PressedButton;
            // The button is unchecked only when it still shows the same control that was just
            // inserted; a button the user has since switched to another control is left pressed.
            if (pressedButton != null && (FormControl)((RibbonToggleButton)pressedButton.Tag).CommandParameter == control)
            {
                SetItemChecked(pressedButton, false);
            }
            // A cancelled selection leaves the sheet unchanged, although the button above may
            // already have been released.
            if (!e.Cancelled)
            {
                Worksheet worksheet = ActiveWorksheet;
                AnchorPoint topLeft = e.TopLeft;
                AnchorPoint bottomRight = e.BottomRight;
                double x, y, width, height;
                FormatControlCommand command;
                // On a chart sheet the position comes from the rectangle of the selected shape,
                // given in drawing units. On other sheets it comes from distances between anchor
                // points.
                if (((ISheet)worksheet).Type == WorksheetType.Chart)
                {
                    WorksheetDrawing drawing = worksheet.Drawing;
                    GrapeCity.Drawing.Rectangle bounds = drawing.GetRectangle(null, (GrapeCity.Spreadsheet.Drawing.Shape)(object)e.Shape, 1, 1, true);
                    x = bounds.X;
                    y = bounds.Y;
                    // Identical top-left and bottom-right anchors, offsets included, mean a click
                    // without a drag. In that case the control gets the default size for its type
                    // instead of a zero-sized rectangle.
                    if (bottomRight.Row == topLeft.Row && bottomRight.Column == topLeft.Column && bottomRight.RowOffset == topLeft.RowOffset &&
                        bottomRight.ColumnOffset == topLeft.ColumnOffset)
                    {
                        GrapeCity.Drawing.Size defaultSize = UIHelper.GetDefaultSize(control, worksheet.Drawing);
                        width = defaultSize.Width;
                        height = defaultSize.Height;
                        // The right-to-left adjustment runs only on this default-size path; in the
                        // dragged case the rectangle already gives the extent.
                        AdjustForRightToLeft(ref x, ref width);
                    }
                    else
                    {
                        width = bounds.Width;
                        height = bounds.Height;
                    }
                }
                else
                {
                    // x and y are the distance from the sheet origin to the top-left anchor.
                    worksheet.Drawing.GetDistance(ref AnchorPoint.Origin, ref topLeft, out x, out y, 1, 1);
                    if (bottomRight.Row == topLeft.Row && bottomRight.Column == topLeft.Column && bottomRight.RowOffset == topLeft.RowOffset &&
                        bottomRight.ColumnOffset == topLeft.ColumnOffset)
                    {
                        GrapeCity.Drawing.Size defaultSize = UIHelper.GetDefaultSize(control, worksheet.Drawing);
                        width = defaultSize.Width;
                        height = defaultSize.Height;
                        AdjustForRightToLeft(ref x, ref width);
                    }
                    else
                    {
                        // In the dragged case, width and height are the distance between the two
                        // anchors.
                        worksheet.Drawing.GetDistance(ref topLeft, ref bottomRight, out width, out height, 1, 1);
                    }
                }
                command = FormatControlCommand.AddFormControl(worksheet, x, y, width, height, control);
                // The add is run through the undo manager as a FormatControlCommand, so it can be
                // undone like other edits.
                spreadControl.UndoManager.Execute(command);
            }
        }

        /// <summary>
        /// Refreshes the Developer tab's enabled state. IsUpdatingState stays true while it works.
        /// </summary>
        private void UpdateDeveloperTabState(StateEventArgs e)
        {
            IsUpdatingState = true;
            RibbonTabItem tabItem = FindTabContainer(RibbonTabType.Developer, true);
            // A tab that is not selected is not updated here; InvalidateState is called on the
            // RibbonTab kept in the tab item's Tag instead.
            if (tabItem.Selected)
            {
                Worksheet worksheet = ActiveWorksheet;
                if (worksheet != null)
                {
                    tabItem.Enabled = true;
                    if (e.RefreshAll)
                    {
                        int groupIndex = tabItem.Groups.IndexOf("FormControls");
                        if (groupIndex >= 0)
                        {
                            bool isChartSheet = ((ISheet)worksheet).Type == WorksheetType.Chart;
                            // The form-control group is enabled only when IsWorksheetLocked
                            // returns true for content, and the sheet is a chart sheet or has at
                            // least one row and one column. It is re-evaluated only when
                            // RefreshAll is set.
                            tabItem.Groups[groupIndex].Enabled = IsWorksheetLocked(worksheet, WorksheetLocks.Content) &&
                                                     (isChartSheet || (worksheet.RowCount > 0 && worksheet.ColumnCount > 0));
                        }
                    }
                }
                else
                {
                    tabItem.Enabled = false;
                }
            }
            else
            {
                ((RibbonTab)tabItem.Tag).InvalidateState();
            }
            IsUpdatingState = false;
        }

        /// <summary>
        /// Enables or disables all of a tab's groups according to the interaction state.
        /// </summary>
        private void UpdateTabState(RibbonTab tab, InteractionState state)
        {
            // Only the default InteractionState value re-enables the groups; a selected tab is
            // then refreshed at once, and an unselected one only has InvalidateState called on it.
            if (state == default(InteractionState))
            {
                SetTabGroupsEnabled(tab, true);
                if (tab.Selected)
                {
                    RefreshTab(tab, true);
                }
                else
                {
                    tab.InvalidateState();
                }
            }
            else
            {
                // Any other state disables all groups without refreshing the tab.
                SetTabGroupsEnabled(tab, false);
            }
        }

        /// <summary>
        /// Builds the Drawing Tools tab with the shape-style group followed by the arrange group,
        /// then applies the tab resources.
        /// </summary>
        private RibbonTab CreateDrawingToolsTab(RibbonResourceManager resources)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.DrawingTools, "DrawingTools");
            // A null resources argument is replaced by a freshly created resource manager.
            if (resources == null)
            {
                resources = CreateRibbonResources();
            }
            AddShapeStyleGroup(tab, resources);
            AddShapeArrangeGroup(tab, resources);
            resources.ApplyTabResources(tab.Core);
            return tab;
        }

        /// <summary>
        /// Builds the shape-style group: three color pickers, then menus for line thickness,
        /// outline dash style and drop shadow. Each menu's buttons share one command and differ
        /// only in CommandParameter.
        /// </summary>
        private void AddShapeStyleGroup(RibbonTab tab, RibbonResourceManager resources)
        {
            RibbonGroup group = new RibbonGroup("ShapeStyles");
            // The group's launcher button opens the drawing toolbar properties through
            // OnDrawingToolbarProperty.
            group.HasLauncherButton = true;
            group.DialogLauncherClick += OnDrawingToolbarProperty;
            RibbonColorPicker backColorPicker = new RibbonColorPicker("BackColor", true);
            backColorPicker.CommandName = "BackColorLegacyShape";
            backColorPicker.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.ShapeBackColor, RibbonIconItem.AllIconSizes);
            backColorPicker.MoreColorsText = resources.GetString("ColorPicker.MoreColors");
            // The pickers start with white for the back color and black for the fore and outline
            // colors.
            backColorPicker.SetCommandColor(Color.FromKnownColor(System.Drawing.KnownColor.White, 0d), spreadControl.AsWorkbook());
            RibbonColorPicker foreColorPicker = new RibbonColorPicker("ForeColor", true);
            foreColorPicker.CommandName = "ForeColorLegacyShape";
            foreColorPicker.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.ShapeForeColor, RibbonIconItem.AllIconSizes);
            foreColorPicker.MoreColorsText = resources.GetString("ColorPicker.MoreColors");
            foreColorPicker.SetCommandColor(Color.FromKnownColor(System.Drawing.KnownColor.Black, 0d), spreadControl.AsWorkbook());
            RibbonColorPicker outlineColorPicker = new RibbonColorPicker("OutlineColor", true);
            outlineColorPicker.CommandName = "OutlineColorLegacyShape";
            // The outline picker is the only one of the three that also carries a
            // CommandParameter.
            outlineColorPicker.CommandParameter = "OutlineColor";
            outlineColorPicker.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.ShapeOutlineColor, RibbonIconItem.AllIconSizes);
            outlineColorPicker.MoreColorsText = resources.GetString("ColorPicker.MoreColors");
            outlineColorPicker.SetCommandColor(Color.FromKnownColor(System.Drawing.KnownColor.Black, 0d), spreadControl.AsWorkbook());
            RibbonMenu thicknessMenu = new RibbonMenu("Thickness");
            thicknessMenu.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.ShapeThickness, RibbonIconItem.AllIconSizes);
            RibbonItemCollection items = thicknessMenu.Items;
            RibbonButton thicknessNone = new RibbonButton("ThicknessNone");
            RibbonButton thickness1 = new RibbonButton("Thickness1");
            RibbonButton thickness2 = new RibbonButton("Thickness2");
            RibbonButton thickness3 = new RibbonButton("Thickness3");
            RibbonButton thickness4 = new RibbonButton("Thickness4");
            RibbonButton thickness5 = new RibbonButton("Thickness5");
            RibbonButton thickness10 = new RibbonButton("Thickness10");
            RibbonButton thicknessCustom = new RibbonButton("Custom");
            // Thickness values are boxed as float, so a handler must unbox them as float; unboxing
            // them as double or int would throw.
            thicknessNone.CommandParameter = 0F;
            thickness1.CommandParameter = 1F;
            thickness2.CommandParameter = 2F;
            thickness3.CommandParameter = 3F;
            thickness4.CommandParameter = 4F;
            thickness5.CommandParameter = 5F;
            thickness10.CommandParameter = 10F;
            // Custom carries -1, a value none of the presets use, so the shared command can tell
            // it apart.
            thicknessCustom.CommandParameter = -1F;
            // All eight thickness buttons use ThicknessLegacyShape, so the parameter is the only
            // difference between them.
            thicknessNone.CommandName = thickness1.CommandName = "ThicknessLegacyShape";
            thickness2.CommandName = thickness3.CommandName = "ThicknessLegacyShape";
            thickness4.CommandName = thickness5.CommandName = "ThicknessLegacyShape";
            thickness10.CommandName = thicknessCustom.CommandName = "ThicknessLegacyShape";
            items.Add(thicknessNone);
            items.Add(thickness1);
            items.Add(thickness2);
            items.Add(thickness3);
            items.Add(thickness4);
            items.Add(thickness5);
            items.Add(thickness10);
            items.Add(thicknessCustom);
            RibbonMenu outlineStyleMenu = new RibbonMenu("OutlineStyle");
            outlineStyleMenu.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.ShapeOutlineStyle, RibbonIconItem.AllIconSizes);
            items = outlineStyleMenu.Items;
            RibbonButton solid = new RibbonButton("Solid");
            RibbonButton dash = new RibbonButton("Dash");
            RibbonButton dot = new RibbonButton("Dot");
            RibbonButton dashDot = new RibbonButton("DashDot");
            RibbonButton dashDotDot = new RibbonButton("DashDotDot");
            // Outline-style parameters are strings that match the button names, for example Dash
            // sends "Dash".
            solid.CommandParameter = "Solid";
            dash.CommandParameter = "Dash";
            dot.CommandParameter = "Dot";
            dashDot.CommandParameter = "DashDot";
            dashDotDot.CommandParameter = "DashDotDot";
            solid.CommandName = dash.CommandName = dot.CommandName = "OutlineStyleLegacyShape";
            dashDot.CommandName = dashDotDot.CommandName = "OutlineStyleLegacyShape";
            items.Add(solid);
            items.Add(dash);
            items.Add(dot);
            items.Add(dashDot);
            items.Add(dashDotDot);
            RibbonMenu dropShadowMenu = new RibbonMenu("DropShadow");
            dropShadowMenu.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.ShapeDropShadow, RibbonIconItem.AllIconSizes);
            items = dropShadowMenu.Items;
            RibbonButton shadowNone = new RibbonButton("None");
            RibbonButton
                shadowRight = new RibbonButton("Right"),
                shadowBottomRight = new RibbonButton("BottomRight"),
                shadowBottom = new RibbonButton("Bottom"),
                shadowBottomLeft = new RibbonButton("BottomLeft"),
                shadowLeft = new RibbonButton("Left"),
                shadowTopLeft = new RibbonButton("TopLeft"),
                shadowTop = new RibbonButton("Top"),
                shadowTopRight = new RibbonButton("TopRight"),
                shadowCustom = new RibbonButton("Custom");
            shadowNone.CommandParameter = "None";
            shadowRight.CommandParameter = "Right";
            shadowBottomRight.CommandParameter = "BottomRight";
            shadowBottom.CommandParameter = "Bottom";
            shadowBottomLeft.CommandParameter = "BottomLeft";
            shadowLeft.CommandParameter = "Left";
            shadowTopLeft.CommandParameter = "TopLeft";
            shadowTop.CommandParameter = "Top";
            shadowTopRight.CommandParameter = "TopRight";
            // The custom shadow button sends "Custom..." with the dots, unlike its button name
            // "Custom".
            shadowCustom.CommandParameter = "Custom...";
            shadowNone.CommandName = shadowRight.CommandName = shadowBottomRight.CommandName = "DropShadowLegacyShape";
            shadowBottom.CommandName = shadowBottomLeft.CommandName = "DropShadowLegacyShape";
            shadowLeft.CommandName = shadowTopLeft.CommandName = shadowTop.CommandName = "DropShadowLegacyShape";
            shadowTopRight.CommandName = shadowCustom.CommandName = shadowCustom.CommandName = "DropShadowLegacyShape";
            items.Add(shadowNone);
            items.Add(shadowRight);
            items.Add(shadowBottomRight);
            items.Add(shadowBottom);
            items.Add(shadowBottomLeft);
            items.Add(shadowLeft);
            items.Add(shadowTopLeft);
            items.Add(shadowTop);
            items.Add(shadowTopRight);
            items.Add(shadowCustom);
            group.Add(backColorPicker);
            group.Add(foreColorPicker);
            group.Add(outlineColorPicker);
            // A separator splits the color pickers from the three menus.
            group.AddSeparator(true, false);
            group.Add(thicknessMenu);
            group.Add(outlineStyleMenu);
            group.Add(dropShadowMenu);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Builds the arrange group: z-order buttons, then rotate, flip and scale menus, then
        /// picture buttons and nine move buttons. Buttons that share a command are told apart by
        /// their CommandParameter.
        /// </summary>
        private void AddShapeArrangeGroup(RibbonTab tab, RibbonResourceManager resources)
        {
            RibbonGroup group = new RibbonGroup("ShapeArrange");
            RibbonButton bringToFront = new RibbonButton("BringToFront");
            bringToFront.CommandName = "BringToFrontLegacyShape";
            // The z-order buttons reuse the resource key bases of the page-layout arrange
            // commands.
            bringToFront.ResourceKeyBase = "PageLayout.Arrange.BringForward";
            bringToFront.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.BringToFront, RibbonIconItem.AllIconSizes);
            RibbonButton sendToBack = new RibbonButton("SendToBack");
            sendToBack.CommandName = "SendToBackLegacyShape";
            sendToBack.ResourceKeyBase = "PageLayout.Arrange.SendBackward";
            sendToBack.IconSet.CopyImages(RibbonResourceManager.RibbonIcons.SendToBack, RibbonIconItem.AllIconSizes);
            RibbonMenu rotateMenu = new RibbonMenu("Rotate");
            RibbonItemCollection items = rotateMenu.Items;
            rotateMenu.ShowImage = false;
            RibbonButton rotateReset = new RibbonButton("Reset");
            RibbonButton rotate1 = new RibbonButton("Rotate1");
            RibbonButton rotate5 = new RibbonButton("Rotate5");
            RibbonButton rotate45 = new RibbonButton("Rotate45");
            RibbonButton rotate90 = new RibbonButton("Rotate90");
            RibbonButton rotate180 = new RibbonButton("Rotate180");
            RibbonButton rotate270 = new RibbonButton("Rotate270");
            RibbonButton rotateCustom = new RibbonButton("Custom");
            // Rotate presets are float values from 0 to 270; Custom sends -1, which none of the
            // presets use.
            rotateReset.CommandParameter = 0F;
            rotate1.CommandParameter = 1F;
            rotate5.CommandParameter = 5F;
            rotate45.CommandParameter = 45F;
            rotate90.CommandParameter = 90F;
            rotate180.CommandParameter = 180F;
            rotate270.CommandParameter = 270F;
            rotateCustom.CommandParameter = -1F;
            rotateReset.CommandName = rotate1.CommandName = rotate5.CommandName = "RotateLegacyShape";
            rotate45.CommandName = rotate90.CommandName = rotate90.CommandName = "RotateLegacyShape";
            rotate180.CommandName = rotate270.CommandName = rotateCustom.CommandName = "RotateLegacyShape";
            items.Add(rotateReset);
            items.Add(rotate1);
            items.Add(rotate5);
            items.Add(rotate45);
            items.Add(rotate90);
            items.Add(rotate180);
            items.Add(rotate270);
            items.Add(rotateCustom);
            RibbonMenu flipMenu = new RibbonMenu("Flip");
            items = flipMenu.Items;
            flipMenu.ShowImage = false;
            RibbonButton flipHorizontal = new RibbonButton("Horizontal");
            // Flip shares one command, with true for the horizontal flip and false for the
            // vertical flip.
            flipHorizontal.CommandParameter = true;
            RibbonButton flipVertical = new RibbonButton("Vertical");
            flipVertical.CommandParameter = false;
            flipHorizontal.CommandName = flipVertical.CommandName = "FlipLegacyShape";
            items.Add(flipHorizontal);
            items.Add(flipVertical);
            RibbonMenu scaleMenu = new RibbonMenu("Scale");
            items = scaleMenu.Items;
            scaleMenu.ShowImage = false;
            RibbonButton scale10 = new RibbonButton("Scale10");
            RibbonButton scale25 = new RibbonButton("Scale25");
            RibbonButton scale50 = new RibbonButton("Scale50");
            RibbonButton scale75 = new RibbonButton("Scale75");
            RibbonButton scale150 = new RibbonButton("Scale150");
            RibbonButton scale200 = new RibbonButton("Scale200");
            RibbonButton scale300 = new RibbonButton("Scale300");
            RibbonButton scaleCustom = new RibbonButton("Custom");
            // Scale presets are float factors, for example Scale50 sends 0.5F. Here Custom sends 0
            // rather than the -1 used by the thickness and rotate menus, so each command's handler
            // has to know its own marker value.
            scale10.CommandParameter = 0.1F;
            scale25.CommandParameter = 0.25F;
            scale50.CommandParameter = 0.5F;
            scale75.CommandParameter = 0.75F;
            scale150.CommandParameter = 1.5F;
            scale200.CommandParameter = 2F;
            scale300.CommandParameter = 3F;
            scaleCustom.CommandParameter = 0F;
            scale10.CommandName = scale25.CommandName = scale50.CommandName = "ScaleLegacyShape";
            scale75.CommandName = scale150.CommandName = scale200.CommandName = "ScaleLegacyShape";
            scale300.CommandName = scaleCustom.CommandName = "ScaleLegacyShape";
            items.Add(scale10);
            items.Add(scale25);
            items.Add(scale50);
            items.Add(scale75);
            items.Add(scale150);
            items.Add(scale200);
            items.Add(scale300);
            items.Add(scaleCustom);
            RibbonButton
                setPicture = new RibbonButton("SetPicture"),
                clearPicture = new RibbonButton("ClearPicture");
            setPicture.ShowImage = false;
            // Set and clear picture share SetPictureLegacyShape and differ only in the boolean
            // parameter, true to set and false to clear.
            setPicture.CommandParameter = true;
            setPicture.CommandName = "SetPictureLegacyShape";
            clearPicture.ShowImage = false;
            clearPicture.CommandParameter = false;
            clearPicture.CommandName = "SetPictureLegacyShape";
            RibbonButton
                moveLeftTop = new RibbonButton("LeftTop"),
                moveLeft = new RibbonButton("Left"),
                moveLeftBottom = new RibbonButton("LeftBottom"),
                moveTop = new RibbonButton("Top"),
                moveCenter = new RibbonButton("Center"),
                moveBottom = new RibbonButton("Bottom"),
                moveRightTop = new RibbonButton("RightTop"),
                moveRight = new RibbonButton("Right"),
                moveRightBottom = new RibbonButton("RightBottom");
            // These chained assignments leave ShowImage false on all nine move buttons: LeftBottom
            // and Top are set directly, Left copies LeftBottom, and LeftTop copies Left.
            moveLeftBottom.ShowImage = moveTop.ShowImage = false;
            moveLeft.ShowImage = moveLeftBottom.ShowImage;
            moveLeftTop.ShowImage = moveLeft.ShowImage;
            moveCenter.ShowImage = moveBottom.ShowImage = false;
            moveRightTop.ShowImage = moveRight.ShowImage = false;
            moveRightBottom.ShowImage = false;
            // The parameter strings use Up and Down where the button names use Top and Bottom, for
            // example LeftTop sends "LeftUp".
            moveLeftTop.CommandParameter = "LeftUp";
            moveLeft.CommandParameter = "Left";
            moveLeftBottom.CommandParameter = "LeftDown";
            moveTop.CommandParameter = "Up";
            moveBottom.CommandParameter = "Down";
            moveRightTop.CommandParameter = "RightUp";
            moveRight.CommandParameter = "Right";
            moveRightBottom.CommandParameter = "RightDown";
            moveLeft.CommandName = moveLeftBottom.CommandName = "MoveLegacyShape";
            moveLeftTop.CommandName = "MoveLegacyShape";
            moveTop.CommandName = moveBottom.CommandName = "MoveLegacyShape";
            moveRight.CommandName = moveRightBottom.CommandName = "MoveLegacyShape";
            moveRightTop.CommandName = "MoveLegacyShape";
            // The order of these Add calls, with separators between them, is the order in which
            // the items appear in the group.
            group.Add(bringToFront);
            group.Add(sendToBack);
            group.Add(rotateMenu);
            group.AddSeparator(true, false);
            group.Add(flipMenu);
            group.Add(scaleMenu);
            group.AddSeparator(true, false);
            group.Add(setPicture);
            group.Add(clearPicture);
            group.AddSeparator(true, false);
            group.Add(moveLeftTop);
            group.Add(moveLeft);
            group.Add(moveLeftBottom);
            group.Add(moveTop);
            group.Add(moveCenter);
            group.Add(moveBottom);
            group.Add(moveRightTop);
            group.Add(moveRight);
            group.Add(moveRightBottom);
            tab.Groups.Add(group);
        }

        /// <summary>
        /// Refreshes the Drawing Tools tab for the current active object. The early returns come
        /// before IsUpdatingState is set, so the flag needs no reset on those paths.
        /// </summary>
        private void UpdateDrawingToolsState(StateEventArgs e)
        {
            RibbonTabItem tabItem = FindTabContainer(RibbonTabType.DrawingTools, true);
            RibbonTab tab = (RibbonTab)tabItem.Tag;
            // An unselected tab only has InvalidateState called on it and is left otherwise
            // unchanged.
            if (!tabItem.Selected)
            {
                tab.InvalidateState();
                return;
            }
            // With no active windowless object, the tab keeps its current state.
            if (spreadControl.ActiveWindowlessObject == null)
            {
                return;
            }
            var shape = spreadControl.ActiveWindowlessObject as FarPoint.Win.Spread.DrawingSpace.PSShape;
            // Sticky-note comments and data-validation notes are shapes too, but they leave the
            // tab untouched.
            if (shape != null && (shape is FarPoint.Win.Spread.DrawingSpace.Internal.StickyNoteCommentBase || shape is DataValidationNote))
            {
                return;
            }
            IsUpdatingState = true;
            Worksheet worksheet = ActiveWorksheet;
            if (worksheet != null)
            {
                tabItem.Enabled = true;
                var worksheetArgs = e as WorksheetStateEventArgs;
                // Items are refreshed for any cell-state event; for a worksheet-state event only
                // when its Selection flag is set; and for any other event only when RefreshAll is
                // set.
                if (e is CellStateEventArgs || (worksheetArgs != null ? worksheetArgs.Selection : e.RefreshAll))
                {
                    UpdateShapeStyleItems(tabItem);
                    UpdateShapeArrangeItems(tabItem);
                }
            }
            else
            {
                tabItem.Enabled = false;
            }
            IsUpdatingState = false;
        }
    }
}
