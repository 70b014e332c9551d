/*
 * Builds the Number, Cell Type, Alignment, Clipboard and Font groups of the ribbon's Home tab, and
 * holds the drop-down handlers that refresh those groups' menus when they open. Each builder
 * creates ribbon items, binds most of them to a CommandName and CommandParameter pair, and appends
 * the finished group to the home tab passed in, so the order of the builder calls sets the order
 * of the groups. Several builders read spreadControl and its workbook styles, so the control must
 * be in place before they run outside design mode. The drop-down handlers read the active cell,
 * the selected shapes or the clipboard, and set IsUpdatingState around the pressed and selected
 * changes they make.
 */
using System;
using System.Drawing;
using System.Text;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        /// <summary>
        /// Adds the Number group: a combo box with one entry per PredefinedNumberFormats value, a
        /// "more formats" menu entry, and a toolbar of accounting, percent, comma and decimal
        /// buttons.
        /// </summary>
        private void AddNumberGroup(RibbonTab homeTab, RibbonResourceManager rm)
        {
            // The group is built only when there is no spreadControl or its workbook styles are
            // flattened; otherwise the method returns before creating anything, and the tab gets
            // no Number group.
            if (spreadControl != null && !((Workbook)spreadControl.AsWorkbook()).Styles.IsFlattenStyles)
                return;

            var numberGroup = new RibbonGroup("Number");
            var numberFormat = new RibbonComboBox("NumberFormat");
            numberFormat.KeyTip = "N";
            numberFormat.MaxDropDownItems = 11;

            // Enum.GetValues returns every value of PredefinedNumberFormats, so the declaration
            // order of that enum sets the order of the combo box entries.
            Array numberFormatValues = (PredefinedNumberFormats[])Enum.GetValues(typeof(PredefinedNumberFormats));
            foreach (PredefinedNumberFormats numberFormatValue in numberFormatValues)
            {
                string key = numberFormatValue.ToString();
                var btn = new RibbonButton();
                // The enum value's name serves as the button name, and the value itself serves as
                // the command parameter.
                btn.NativeButton.Name = key;
                btn.CommandParameter = numberFormatValue;
                // Only five values get an icon here; any other enum value gets a button with no
                // icon.
                switch (numberFormatValue)
                {
                    case PredefinedNumberFormats.General:
                        btn.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.GeneralFormat);
                        break;
                    case PredefinedNumberFormats.Number:
                        btn.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.NumberFormat);
                        break;
                    case PredefinedNumberFormats.Currency:
                        btn.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CurrencyFormat);
                        break;
                    case PredefinedNumberFormats.Percentage:
                        btn.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.PercentageFormat);
                        break;
                    case PredefinedNumberFormats.Text:
                        btn.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.TextFormat);
                        break;
                    default:
                        break;
                }
                // Every button takes its localized resources from the same
                // "Home.Number.NumberFormat" key, applied to the native button.
                rm.ApplyItemResources(btn.NativeButton, "Home.Number.NumberFormat");
                numberFormat.Items.Add(btn);
            }

            // This entry goes into MenuItems rather than Items, so it is not one of the format
            // choices. It opens the FormatCells command on the Number tab.
            var moreNumFmtBtn = new RibbonButton("MoreNumberFormats");
            moreNumFmtBtn.CommandName = "FormatCells";
            moreNumFmtBtn.CommandParameter = FarPoint.Win.Spread.FormatCells.FormatCellsTab.Number;
            numberFormat.MenuItems.Add(moreNumFmtBtn);

            var accountingNumberFormat = new RibbonSplitButton("AccountingNumberFormat");
            accountingNumberFormat.IsShowText = false;

            // The resource holds pairs of lines: first a display text, then the format string
            // passed as the command parameter. Four lines A, B, C, D give two buttons: text A with
            // parameter B, and text C with parameter D.
            var accountingNumFormatFmts = rm.GetString("Home.Number.AccountingNumberFormat.PredefinedNumberFormats");
            if (!string.IsNullOrEmpty(accountingNumFormatFmts))
            {
                // Splitting on both '\n' and '\r' and dropping empty entries lets LF and CRLF text
                // give the same pieces. It also drops blank lines, so the pairing counts only
                // non-blank lines.
                var fmts = accountingNumFormatFmts.Split(new char[] { '\n', '\r' }, StringSplitOptions.RemoveEmptyEntries);
                // The loop steps by two and reads fmts[i + 1], so the resource must hold an even
                // number of non-blank lines. Button names use i itself: the pairs in the example
                // above become AccountingNumberFormat0 and AccountingNumberFormat2.
                for (int i = 0; i < fmts.Length; i += 2)
                {
                    var bt = new RibbonButton("AccountingNumberFormat" + i.ToString());
                    bt.Text = fmts[i];
                    bt.CommandName = "NumberFormat";
                    bt.CommandParameter = fmts[i + 1];
                    accountingNumberFormat.Items.Add(bt);
                }
                // The separator and the "more accounting formats" entry are added only when the
                // resource string is present. That entry gets no CommandName here.
                accountingNumberFormat.Items.AddSeparator();
                var moreAccoutNumFmtBtn = new RibbonButton("MoreAccountingFormats");
                accountingNumberFormat.Items.Add(moreAccoutNumFmtBtn);
            }
            // Clicking the main part of the split button applies the built-in Currency style,
            // separate from the format strings in its menu.
            accountingNumberFormat.CommandName = "CellStyle";
            accountingNumberFormat.CommandParameter = BuiltInStyle.Currency;

            var percentButton = new RibbonButton("PercentStyle");
            percentButton.IsShowText = false;
            percentButton.CommandName = "CellStyle";
            percentButton.CommandParameter = BuiltInStyle.Percent;
            // Percent style also responds to Ctrl+Shift+5.
            percentButton.ShortcutKeys = Keys.Control | Keys.Shift | Keys.D5;

            var commaButton = new RibbonButton("CommaStyle");
            commaButton.IsShowText = false;
            commaButton.CommandName = "CellStyle";
            commaButton.CommandParameter = BuiltInStyle.Comma;

            // The increase and decrease decimal buttons get no CommandName or CommandParameter
            // here.
            var increaseDecimal = new RibbonButton("IncreaseDecimal");
            increaseDecimal.IsShowText = false;

            var decreaseDecimal = new RibbonButton("DecreaseDecimal");
            decreaseDecimal.IsShowText = false;

            // The order of the Add calls sets the left-to-right order on the toolbar.
            var tool = new RibbonToolBar();
            tool.Items.Add(accountingNumberFormat);
            tool.Items.Add(percentButton);
            tool.Items.Add(commaButton);
            tool.Items.Add(increaseDecimal);
            tool.Items.Add(decreaseDecimal);

            numberGroup.Items.Add(numberFormat);
            numberGroup.Items.Add(tool);
            // Because of the early return at the top, this line runs only when spreadControl is
            // null (giving false) or its styles are flattened (giving true).
            numberGroup.HasLauncherButton = spreadControl != null && ((Workbook)spreadControl.AsWorkbook()).Styles.IsFlattenStyles;
            // The launcher handler is wired even when the launcher button is hidden.
            numberGroup.NativeGroup.DialogLauncherClick += OnFormatMenuClicked;

            homeTab.Groups.Add(numberGroup);
        }

        /// <summary>
        /// Determines whether an InputMan cell type is registered.
        /// </summary>
        /// <returns>
        /// <para>True: An InputMan cell type is available.</para>
        /// <para>False: No InputMan cell types are available.</para>
        /// </returns>
        [System.ComponentModel.EditorBrowsable(System.ComponentModel.EditorBrowsableState.Never)]
        public bool IsInputManCellTypeAvailable()
        {
            // The plug-in list is loaded on first use and cached in cellTypePlugins. If the load
            // returns null, the field stays null and the load is tried again on the next call. An
            // empty collection is cached, and the method then returns false.
            if (cellTypePlugins == null)
            {
                cellTypePlugins = FarPoint.Win.Spread.RalraNo.LoadInputManPluginCellType();
            }
            return (cellTypePlugins != null && cellTypePlugins.Count > 0);
        }

        /// <summary>
        /// Builds the Cell Type group. It holds a gallery of built-in cell type names, extra
        /// InputMan entries when plug-ins are loaded, and a ClearCellType button. It returns the
        /// group after adding it to the tab.
        /// </summary>
        private RibbonGroup CreateCellTypeGroup(RibbonTab homeTab, RibbonResourceManager rm)
        {
            var cellTypeGroup = new RibbonGroup("CellType");
            cellTypeGroup.HasLauncherButton = true;
            // Clicking the group's launcher runs RefreshCellTypeMenu.
            cellTypeGroup.NativeGroup.DialogLauncherClick += RefreshCellTypeMenu;

            var gallery = new RibbonGallery("CellTypes");
            gallery.LegacyName = true;
            gallery.Expanded = false;
            gallery.VisibleItems = 8;
            gallery.IsTextVisible = true;
            gallery.GripHandleVisible = false;
            gallery.ExecuteCommandOnSelectedItem = true;
            // Opening the gallery runs OnCellTypeGalleryDropDown, which selects the entry for the
            // active cell's type.
            gallery.NativeGallery.DropDown += OnCellTypeGalleryDropDown;

            // All built-in entries share this localized group header.
            string builtInCellTypeGroup = rm.GetString("Home.CellType.CellTypes.BuiltInCellType");
            string[] builtInCellTypes =
            [
                "GeneralCellType",
                "TextCellType",
                "NumberCellType",
                "PercentCellType",
                "CurrencyCellType",
                "RegularExpressionCellType",
                "BarCodeCellType",
                "ButtonCellType",
                "CheckBoxCellType",
                "MultiOptionCellType",
                "ComboBoxCellType",
                "MultiColumnComboBoxCellType",
                "ListBoxCellType",
                "RichTextCellType",
                "DateTimeCellType",
                "ImageCellType",
                "ColorPickerCellType",
                "ProgressCellType",
                "SliderCellType",
                "MaskCellType",
                "HyperLinkCellType",
            ];
            var items = gallery.Items;
            for (int i = 0; i < builtInCellTypes.Length; i++)
            {
                string name = builtInCellTypes[i];
                var item = new RibbonGalleryItem(name);
                item.GroupName = builtInCellTypeGroup;
                // No CommandName is set. CommandParameter holds the cell type name, and
                // OnCellTypeGalleryDropDown compares it to the runtime class name of the active
                // cell's type. Each string must equal that class's GetType().Name for the current
                // type to be selected.
                item.CommandName = null;
                item.CommandParameter = name;

                // Only 9 of the 21 built-in names get a large icon; the rest have none.
                switch (name)
                {
                    case "GeneralCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.GeneralFormat);
                        break;
                    case "TextCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.TextFormat);
                        break;
                    case "NumberCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.NumberFormat);
                        break;
                    case "PercentCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.PercentageFormat);
                        break;
                    case "CurrencyCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.CurrencyFormat);
                        break;
                    case "RegularExpressionCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.FunctionLibraryText);
                        break;
                    case "MultiOptionCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.OptionButton);
                        break;
                    case "ImageCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.PictureInsert);
                        break;
                    case "ColorPickerCellType":
                        item.IconSet.SetLargeIcon(RibbonResourceManager.RibbonIcons.ColorPicker);
                        break;
                    default:
                        break;
                }

                items.Add(item);
            }

            // InputMan entries are added after all built-in entries, under their own localized
            // header, and only when IsInputManCellTypeAvailable finds at least one plug-in. They
            // get no icons.
            if (IsInputManCellTypeAvailable())
            {
                builtInCellTypeGroup = rm.GetString("Home.CellType.CellTypes.InputManCellType");
                // The header and name array variables are reused for the second batch. Both
                // batches go into the same gallery item list.
                builtInCellTypes = [
                    "GcCharMaskCellType",
                    "GcComboBoxCellType",
                    "GcDateTimeCellType",
                    "GcMaskCellType",
                    "GcNumberCellType",
                    "GcTextBoxCellType",
                    "GcTimeSpanCellType",
                ];
                for (int i = 0; i < builtInCellTypes.Length; i++)
                {
                    string name = builtInCellTypes[i];
                    var item = new RibbonGalleryItem(name);
                    item.GroupName = builtInCellTypeGroup;
                    item.CommandName = null;
                    item.CommandParameter = name;

                    items.Add(item);
                }
            }

            // ClearCellType gets no CommandName here.
            var btn = new RibbonButton("ClearCellType");

            cellTypeGroup.Add(gallery);
            cellTypeGroup.Add(btn);

            homeTab.Groups.Add(cellTypeGroup);

            return cellTypeGroup;
        }

        /// <summary>
        /// The sender is the native gallery, whose Tag holds the wrapping RibbonGallery. The
        /// handler reads spreadControl and ActiveSheet without null checks, so a control must be
        /// attached.
        /// </summary>
        private void OnCellTypeGalleryDropDown(object sender, EventArgs e)
        {
            var gallery = (RibbonGallery)((RibbonGallery2)sender).Tag;
            FarPoint.Win.Spread.CellType.ICellType? cellType = null;
            // When the UseActiveCell legacy flag is clear, the type comes from the ActiveCell
            // object. When the flag is set, it comes from GetCellType at the active row and
            // column, and only if an active cell exists. In both cases the result can be null.
            if ((spreadControl.LegacyBehaviors & FarPoint.Win.Spread.LegacyBehaviors.UseActiveCell) == 0)
            {
                cellType = spreadControl.ActiveSheet.ActiveCell?.CellType;
            }
            else if (spreadControl.ActiveSheet.ActiveCell != null)
            {
                cellType = spreadControl.ActiveSheet.GetCellType(
                    spreadControl.ActiveSheet.ActiveRowIndex, spreadControl.ActiveSheet.ActiveColumnIndex);
            }
            IsUpdatingState = true;
            if (cellType != null)
            {
                // The match uses the class's short name. For example, a cell type whose class name
                // is "CheckBoxCellType" selects the entry whose parameter string is
                // "CheckBoxCellType".
                var cellTypeName = cellType.GetType().Name;
                var items = gallery.Items;
                for (int i = 0, count = items.Count; i < count; i++)
                {
                    var item = items[i];
                    // Every gallery entry built above has a string parameter, so ToString returns
                    // the name itself.
                    if (item.CommandParameter.ToString() == cellTypeName)
                    {
                        item.Selected = true;
                        break;
                    }
                    gallery.SelectedIndex = -1;
                }
            }
            else
            {
                // With no cell type, no entry stays selected.
                gallery.SelectedIndex = -1;
            }
            IsUpdatingState = false;
        }

        /// <summary>
        /// Builds the Alignment group: vertical and horizontal toggle toolbars, an orientation
        /// menu, indent buttons, wrap text, and a Merge control whose form depends on
        /// CanMergeCells.
        /// </summary>
        private RibbonGroup CreateAlignmentGroup(RibbonTab homeTab, System.ComponentModel.ComponentResourceManager rm)
        {
            var alignmentGroup = new RibbonGroup("Alignment");

            var vertAlignTool = new RibbonToggleButton("TopAlign");
            // All three vertical toggles share the VerticalAlign command and differ only in their
            // VerticalAlignment parameter. The horizontal ones below follow the same pattern.
            vertAlignTool.CommandName = "VerticalAlign";
            vertAlignTool.CommandParameter = VerticalAlignment.Top;
            var vertAlignMiddle = new RibbonToggleButton("MiddleAlign");
            vertAlignMiddle.CommandName = "VerticalAlign";
            vertAlignMiddle.CommandParameter = VerticalAlignment.Center;
            var vertAlignBottom = new RibbonToggleButton("BottomAlign");
            vertAlignBottom.CommandName = "VerticalAlign";
            vertAlignBottom.CommandParameter = VerticalAlignment.Bottom;
            var vertToolBar = new RibbonToolBar();
            vertToolBar.Add(vertAlignTool);
            vertToolBar.Add(vertAlignMiddle);
            vertToolBar.Add(vertAlignBottom);

            var alignLeft = new RibbonToggleButton("LeftAlign");
            alignLeft.CommandName = "HorizontalAlign";
            alignLeft.CommandParameter = HorizontalAlignment.Left;
            var alignCenter = new RibbonToggleButton("CenterAlign");
            alignCenter.CommandName = "HorizontalAlign";
            alignCenter.CommandParameter = HorizontalAlignment.Center;
            var alignRight = new RibbonToggleButton("RightAlign");
            alignRight.CommandName = "HorizontalAlign";
            alignRight.CommandParameter = HorizontalAlignment.Right;
            var horizToolBar = new RibbonToolBar();
            horizToolBar.Add(alignLeft);
            horizToolBar.Add(alignCenter);
            horizToolBar.Add(alignRight);

            var orientationMenu = new RibbonMenu();
            // Opening the menu runs OnOrientationDropDown, which sets the pressed and enabled
            // state of these entries.
            orientationMenu.NativeMenu.DropDown += OnOrientationDropDown;
            orientationMenu.Name = "Orientation";
            orientationMenu.IsShowText = false;

            var angleCounterClockwiseBtn = new RibbonToggleButton("AngleCounterClockwise");
            angleCounterClockwiseBtn.CommandName = "Orientation";
            // Each orientation entry passes its value as the parameter. OnOrientationDropDown
            // presses the entry whose value equals the current angle; 255 is the value it treats
            // as vertical text.
            angleCounterClockwiseBtn.CommandParameter = 45;
            var angleClockwiseBtn = new RibbonToggleButton("AngleClockwise");
            angleClockwiseBtn.CommandName = "Orientation";
            angleClockwiseBtn.CommandParameter = -45;
            var verticalTextBtn = new RibbonToggleButton("VerticalText");
            verticalTextBtn.CommandName = "Orientation";
            verticalTextBtn.CommandParameter = 255;
            var rotateTextUpBtn = new RibbonToggleButton("RotateTextUp");
            rotateTextUpBtn.CommandName = "Orientation";
            rotateTextUpBtn.CommandParameter = 90;
            var rotateTextDownBtn = new RibbonToggleButton("RotateTextDown");
            rotateTextDownBtn.CommandName = "Orientation";
            rotateTextDownBtn.CommandParameter = -90;
            var formatCellsAlignmentBtn = new RibbonButton("FormatCellAlignment");
            formatCellsAlignmentBtn.CommandName = "FormatCells";
            // Opens the FormatCells command on its Alignment tab.
            formatCellsAlignmentBtn.CommandParameter = FarPoint.Win.Spread.FormatCells.FormatCellsTab.Alignment;
            orientationMenu.Items.Add(angleCounterClockwiseBtn);
            orientationMenu.Items.Add(angleClockwiseBtn);
            orientationMenu.Items.Add(verticalTextBtn);
            orientationMenu.Items.Add(rotateTextUpBtn);
            orientationMenu.Items.Add(rotateTextDownBtn);
            orientationMenu.Items.AddSeparator();
            orientationMenu.Items.Add(formatCellsAlignmentBtn);

            var decTextIndentBtn = new RibbonButton("DecreaseIndent");
            var incTextIndentBtn = new RibbonButton("IncreaseIndent");

            var textIndentTool = new RibbonToolBar();
            textIndentTool.TagData = "Indent";
            textIndentTool.Add(decTextIndentBtn);
            textIndentTool.Add(incTextIndentBtn);

            var wrapTextBtn = new RibbonToggleButton("WrapText");
            wrapTextBtn.IsShowText = false;

            alignmentGroup.Add(vertToolBar);
            alignmentGroup.Add(horizToolBar);
            alignmentGroup.AddSeparator(true, false);
            alignmentGroup.Add(orientationMenu);
            alignmentGroup.Add(textIndentTool);
            alignmentGroup.AddSeparator(true, false);
            alignmentGroup.Add(wrapTextBtn);

            // CanMergeCells decides between a split button with a merge menu and a plain Merge
            // toggle. Further down it also decides whether the group shows a launcher.
            bool showMergeCellsMenu = CanMergeCells;
            if (showMergeCellsMenu)
            {
                var mergeSplitBtn = new RibbonSplitButton("Merge");
                mergeSplitBtn.IsShowText = false;
                mergeSplitBtn.ToggleOnClick = true;
                // Clicking the main part of the split button passes "Center", the same parameter
                // as the MergeCenter entry.
                mergeSplitBtn.CommandParameter = "Center";

                // OnMergeDropDown finds the MergeCenter entry by name, so this entry's name must
                // stay "MergeCenter".
                mergeSplitBtn.Core.DropDown += OnMergeDropDown;
                var mergeCenterTool = new RibbonToggleButton("MergeCenter");
                mergeCenterTool.IsTextVisible = true;
                mergeCenterTool.CommandParameter = "Center";
                var mergeAcross = new RibbonButton();
                mergeAcross.Name = "MergeAcross";
                mergeAcross.CommandParameter = "Across";
                var mergeCells = new RibbonButton();
                mergeCells.Name = "MergeCells";
                // The empty string parameter tells "merge cells" apart from "Center" and "Across".
                mergeCells.CommandParameter = "";
                var merge = new RibbonButton();
                merge.Name = "UnmergeCells";
                // Unmerge has its own command name. The loop below sets "Merge" only on indexes 0
                // to 2, so the fourth entry keeps "Unmerge". Changing the order of the Add calls
                // would change which entries get "Merge".
                merge.CommandName = "Unmerge";
                mergeSplitBtn.Items.Add(mergeCenterTool);
                mergeSplitBtn.Items.Add(mergeAcross);
                mergeSplitBtn.Items.Add(mergeCells);
                mergeSplitBtn.Items.Add(merge);
                for (int i = 0; i < 3; i++)
                {
                    RibbonItem btn = mergeSplitBtn.Items[i];
                    btn.CommandName = "Merge";
                }

                alignmentGroup.Add(mergeSplitBtn);
            }
            else
            {
                // Without merge support, a single toggle with no command parameter is used, and no
                // menu is attached.
                var mergeBtn = new RibbonToggleButton("Merge");
                mergeBtn.IsShowText = false;

                alignmentGroup.Add(mergeBtn);
            }

            // The launcher appears only with the merge menu, but its click handler is wired in
            // both cases.
            alignmentGroup.HasLauncherButton = showMergeCellsMenu;
            alignmentGroup.NativeGroup.DialogLauncherClick += OnFormatMenuClicked;

            homeTab.Groups.Add(alignmentGroup);
            return alignmentGroup;
        }

        /// <summary>
        /// Copies the split button's pressed state onto the MergeCenter entry when the menu opens,
        /// so that entry shows the same state as the main button.
        /// </summary>
        void OnMergeDropDown(object sender, EventArgs e)
        {
            var dropDown = ((SplitButton2)sender);
            ((RibbonToggleButton2)dropDown.Items["MergeCenter"]).Pressed = dropDown.Pressed;
        }

        /// <summary>
        /// Sets the pressed and enabled state of each orientation entry before the menu opens. The
        /// current angle comes from the selected shapes when IsReadOnlyMode is true, and otherwise
        /// from the active cell style.
        /// </summary>
        void OnOrientationDropDown(object? sender, EventArgs e)
        {
            IsUpdatingState = true;

            var isShapeEditMode = IsReadOnlyMode;
            var isTextBoxSelected = false;

            var menu = (RibbonMenuItem)sender;
            int? angle = null;
            if (isShapeEditMode)
            {
                // Only shapes returned by GetShapesForStyleFormat are checked for their text
                // orientation.
                var shapes = ActiveWorksheet.Drawing.SelectedDrawingObjects;

                GrapeCity.Spreadsheet.Drawing.TextOrientation? dir = null;
                var formatShapes = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.GetShapesForStyleFormat(shapes, true);
                foreach (GrapeCity.Spreadsheet.Drawing.IShape shape in formatShapes)
                {
                    // The text box flag is set before the supported-text check, so shapes without
                    // text support still count. Once the loop breaks, later shapes are not
                    // checked.
                    isTextBoxSelected |= shape.Type == GrapeCity.Spreadsheet.Drawing.ShapeType.TextBox;
                    if (!((GrapeCity.Spreadsheet.Drawing.Shape)shape).IsSupportedText()) continue;

                    // The first shape with text support sets dir. Any later shape with a different
                    // orientation resets dir to null and stops the scan. Two Upward shapes leave
                    // dir at Upward; an Upward and a Downward shape leave it null.
                    if (dir == null)
                    {
                        dir = shape.TextFrame.Orientation;
                    }
                    else if (dir != shape.TextFrame.Orientation)
                    {
                        dir = null;
                        break;
                    }
                }

                if (dir != null)
                {
                    // Only three orientations map to an angle. Any other orientation, or a mixed
                    // selection, leaves angle null, so no entry is pressed.
                    switch (dir)
                    {
                        case GrapeCity.Spreadsheet.Drawing.TextOrientation.HorizontalRotatedFarEast:
                            angle = 255;
                            break;
                        case GrapeCity.Spreadsheet.Drawing.TextOrientation.Downward:
                            angle = 90;
                            break;
                        case GrapeCity.Spreadsheet.Drawing.TextOrientation.Upward:
                            angle = -90;
                            break;
                    }
                }
            }
            else
            {
                // In cell mode the angle is the TextRotation of the active cell style. For
                // example, 45 presses AngleCounterClockwise, and 0 presses nothing.
                angle = GetActiveCellStyle().Alignment.TextRotation;
            }

            // The menu entries are handled by name, so the names given in CreateAlignmentGroup
            // must match these case labels.
            foreach (RibbonItem2 btn in menu.Items)
            {
                switch (btn.Name)
                {
                    case "AngleCounterClockwise":
                        // In shape mode the 45-degree entries are disabled and unpressed, because
                        // no shape orientation maps to ±45.
                        if (isShapeEditMode)
                        {
                            btn.Enabled = false;
                            ((RibbonToggleButton2)btn).Pressed = false;
                        }
                        else
                        {
                            btn.Enabled = true;
                            ((RibbonToggleButton2)btn).Pressed = angle == 45;
                        }
                        break;
                    case "AngleClockwise":
                        if (isShapeEditMode)
                        {
                            btn.Enabled = false;
                            ((RibbonToggleButton2)btn).Pressed = false;
                        }
                        else
                        {
                            btn.Enabled = true;
                            ((RibbonToggleButton2)btn).Pressed = angle == -45;
                        }
                        break;
                    case "FormatCellAlignment":
                        // The Format Cells entry is always disabled in shape mode; otherwise
                        // CanFormatAlignment decides.
                        btn.Enabled = isShapeEditMode ? false : CanFormatAlignment;
                        break;
                    // The vertical text entry's enabled state is not changed here; only its
                    // pressed state is.
                    case "VerticalText":
                        ((RibbonToggleButton2)btn).Pressed = angle == 255;
                        break;
                    case "RotateTextUp":
                        // The rotate entries are disabled when a text box is among the checked
                        // shapes. In cell mode the flag stays false, so they stay enabled.
                        btn.Enabled = !isTextBoxSelected;
                        ((RibbonToggleButton2)btn).Pressed = angle == 90;
                        break;
                    case "RotateTextDown":
                        btn.Enabled = !isTextBoxSelected;
                        ((RibbonToggleButton2)btn).Pressed = angle == -90;
                        break;
                }
            }
            IsUpdatingState = false;
        }

        /// <summary>
        /// Builds the Clipboard group: a Paste split button with eight paste variants, plus Cut and
        /// Copy buttons.
        /// </summary>
        private void AddClipboardGroup(RibbonTab homeTab)
        {
            var clipboardGroup = new RibbonGroup("Clipboard");

            var pasteSplitBtn = new RibbonSplitButton("Paste");
            // OnPasteDropDown enables or disables the paste entries from the clipboard contents
            // each time the menu opens.
            pasteSplitBtn.Core.DropDown += OnPasteDropDown;

            var pasteAllBtn = new RibbonButton("All");
            pasteAllBtn.IsTextVisible = true;

            var valuesBtn = new RibbonButton("Values");
            var formattingBtn = new RibbonButton("Formatting");
            var formulasBtn = new RibbonButton("Formulas");
            var linkBtn = new RibbonButton("Link");
            var textBtn = new RibbonButton("Text");
            var shapeBtn = new RibbonButton("Shape");
            var chartBtn = new RibbonButton("Chart");

            pasteSplitBtn.Items.Add(pasteAllBtn);
            pasteSplitBtn.Items.Add(valuesBtn);
            pasteSplitBtn.Items.Add(formattingBtn);
            pasteSplitBtn.Items.Add(formulasBtn);
            pasteSplitBtn.Items.Add(linkBtn);
            pasteSplitBtn.Items.Add(textBtn);
            pasteSplitBtn.Items.Add(shapeBtn);
            pasteSplitBtn.Items.Add(chartBtn);

            // The main part of the split button uses the ClipboardPaste action. Each menu entry
            // uses the "Paste" command with its own SpreadActions value.
            pasteSplitBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPaste;
            pasteAllBtn.CommandName = "Paste";
            pasteAllBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteAll;
            valuesBtn.CommandName = "Paste";
            valuesBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteValues;
            formattingBtn.CommandName = "Paste";
            formattingBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteFormatting;
            formulasBtn.CommandName = "Paste";
            formulasBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteFormulas;
            linkBtn.CommandName = "Paste";
            linkBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteAsLink;
            textBtn.CommandName = "Paste";
            textBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteAsString;
            shapeBtn.CommandName = "Paste";
            shapeBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteShape;
            chartBtn.CommandName = "Paste";
            chartBtn.CommandParameter = FarPoint.Win.Spread.SpreadActions.ClipboardPasteShape;

            // The foreach casts each entry to RibbonButton, which holds because only buttons were
            // added to this menu.
            foreach (RibbonButton btn in pasteSplitBtn.Items)
            {
                btn.IsShowText = false;
            }

            clipboardGroup.Add(pasteSplitBtn);

            var cutBtn = new RibbonButton("Cut");
            cutBtn.IsShowText = false;
            clipboardGroup.Add(cutBtn);

            var copyBtn = new RibbonButton("Copy");
            copyBtn.IsShowText = false;
            clipboardGroup.Add(copyBtn);

            homeTab.Groups.Add(clipboardGroup);
        }

        /// <summary>
        /// Enables paste entries according to the clipboard content flags. Entry names must match
        /// the case labels in IsPasteOptionAvailable.
        /// </summary>
        void OnPasteDropDown(object sender, EventArgs e)
        {
            var ddw = (SplitButton2)sender;
            var items = ddw.Items;

            // When IsLoaded is true, every entry from index 1 on is disabled and the clipboard is
            // not read. The first entry keeps whatever state it had.
            if (IsLoaded)
            {
                for (int i = 1, count = items.Count; i < count; i++)
                {
                    items[i].Enabled = false;
                }
                return;
            }

            var state = GetClipboardContentFlags();
            var ok = IsDrawingLocked;
            for (int i = 0, count = items.Count; i < count; i++)
            {
                var item = items[i];
                // When the flags equal None2 or Bottom exactly, availability depends on the flags
                // alone. Any other flag set also requires IsDrawingLocked. For example, Top
                // combined with Bottom while IsDrawingLocked is false disables every entry.
                if (state == ClipboardContentFlags.None2 || state == ClipboardContentFlags.Bottom)
                {
                    item.Enabled = IsPasteOptionAvailable(item.Name, state);
                }
                else
                {
                    item.Enabled = ok && IsPasteOptionAvailable(item.Name, state);
                }
            }
        }

        /// <summary>
        /// Maps an entry name to the flag bit it needs. Text needs Bottom; Link, All, Values,
        /// Formatting and Formulas need Top; Shape needs Horizontal; Chart needs Vertical. Any
        /// other name returns false.
        /// </summary>
        bool IsPasteOptionAvailable(string name, ClipboardContentFlags state)
        {
            switch (name)
            {
                case "Text":
                    return (state & ClipboardContentFlags.Bottom) != 0;
                case "Link":
                case "All":
                case "Values":
                case "Formatting":
                case "Formulas":
                    return (state & ClipboardContentFlags.Top) != 0;
                case "Shape":
                    return (state & ClipboardContentFlags.Horizontal) != 0;
                case "Chart":
                    return (state & ClipboardContentFlags.Vertical) != 0;
                default:
                    return false;
            }
        }

        /// <summary>
        /// Builds the Font group. Its first row holds the font name, size and grow/shrink buttons.
        /// Its second row, kept in the fontToolBar field, holds bold, italic, underline, borders,
        /// fill color and font color.
        /// </summary>
        private void CreateFontGroup(RibbonTab homeTab, RibbonResourceManager rm)
        {
            // Outside design mode, this flag turns on the launcher handling at the end of the
            // method.
            var showMergeCellMenu = !DesignMode;

            var font = new RibbonGroup("Font");
            font.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Font);
            // This true value stays only in design mode. At run time it is replaced further down,
            // based on spreadControl and flattened styles.
            font.HasLauncherButton = true;

            var fontName = new RibbonFontComboBox("Name");
            fontName.CommandName = "FontName";
            var fontSizeCombo = new RibbonComboBox("Size");
            fontSizeCombo.CommandName = "FontSize";
            fontSizeCombo.TextAreaWidth = 40;
            // The size list has 16 entries: 8 to 12 in steps of one, 14 to 28 in steps of two,
            // then 36, 48 and 72. Each entry shows the number as text and passes it as an int.
            for (int i = 8; i <= 12; i++)
            {
                fontSizeCombo.Items.Add(new RibbonButton() { Text = i.ToString(), CommandParameter = i });
            }
            for (int i = 14; i <= 28; i += 2)
            {
                fontSizeCombo.Items.Add(new RibbonButton() { Text = i.ToString(), CommandParameter = i });
            }
            fontSizeCombo.Items.Add(new RibbonButton() { Text = "36", CommandParameter = 36 });
            fontSizeCombo.Items.Add(new RibbonButton() { Text = "48", CommandParameter = 48 });
            fontSizeCombo.Items.Add(new RibbonButton() { Text = "72", CommandParameter = 72 });

            var fontSizeIncreaseBtn = new RibbonButton("Increase");
            fontSizeIncreaseBtn.CommandName = "IncreaseFontSize";
            var fontSizeDecreaseBtn = new RibbonButton("Decrease");
            fontSizeDecreaseBtn.CommandName = "DecreaseFontSize";

            var defaultFont = DefaultFont;

            var fontBoldBtn = new RibbonToggleButton("Bold");
            // Bold is Ctrl+B and Italic is Ctrl+I. Bold and Italic get no CommandName here.
            fontBoldBtn.ShortcutKeys = Keys.Control | Keys.B;
            var fontItalicBtn = new RibbonToggleButton("Italic");
            fontItalicBtn.ShortcutKeys = Keys.Control | Keys.I;
            var fontUnderlineSingleBtn = new RibbonToggleButton("UnderlineSingle");
            fontUnderlineSingleBtn.IsTextVisible = true;
            fontUnderlineSingleBtn.CommandName = "Underline";
            fontUnderlineSingleBtn.CommandParameter = UnderlineStyle.Single;
            var fontUnderlineDoubleBtn = new RibbonToggleButton("UnderlineDouble");
            // This caption is fixed English text, not read from the resource manager.
            fontUnderlineDoubleBtn.Text = "Double Underline";
            fontUnderlineDoubleBtn.CommandName = "Underline";
            fontUnderlineDoubleBtn.CommandParameter = UnderlineStyle.Double;
            var underlineMenu = new RibbonSplitButton("Underline");
            underlineMenu.ShortcutKeys = Keys.Control | Keys.U;
            // UnderlineClick runs when the underline menu opens. The split button itself answers
            // Ctrl+U.
            underlineMenu.Core.DropDown += UnderlineClick;
            underlineMenu.IsShowText = false;
            underlineMenu.Items.Add(fontUnderlineSingleBtn);
            underlineMenu.Items.Add(fontUnderlineDoubleBtn);

            var fontBorders = new RibbonSplitButton("Borders");
            var fontBordersBottom = new RibbonButton("Bottom");
            fontBordersBottom.IsShowText = false;
            var fontBordersTop = new RibbonButton("Top");
            fontBordersTop.IsShowText = false;
            var fontBordersLeft = new RibbonButton("Left");
            fontBordersLeft.IsShowText = false;
            var fontBordersRight = new RibbonButton("Right");
            fontBordersRight.IsShowText = false;
            var fontBordersNone = new RibbonButton("No");
            fontBordersNone.IsShowText = false;
            var fontBordersAll = new RibbonButton("All");
            fontBordersAll.IsShowText = false;
            var fontBordersOutside = new RibbonButton("Outside");
            fontBordersOutside.IsShowText = false;
            var fontBordersThickBox = new RibbonButton("ThickOutside");
            fontBordersThickBox.IsShowText = false;
            var fontBordersBottomDouble = new RibbonButton("BottomDouble");
            fontBordersBottomDouble.IsShowText = false;
            var fontBordersThickBottom = new RibbonButton("ThickBottom");
            fontBordersThickBottom.IsShowText = false;
            var fontBordersTopBottom = new RibbonButton("TopBottom");
            fontBordersTopBottom.IsShowText = false;
            var fontBordersTopThickBottom = new RibbonButton("TopThickBottom");
            fontBordersTopThickBottom.IsShowText = false;
            var fontBordersTopDoubleBottom = new RibbonButton("TopDoubleBottom");
            fontBordersTopDoubleBottom.IsShowText = false;
            var fontBordersMore = new RibbonButton("More");
            fontBordersMore.IsShowText = false;
            var fontBordersItems = fontBorders.Items;
            fontBordersItems.Add(fontBordersBottom);
            fontBordersItems.Add(fontBordersTop);
            fontBordersItems.Add(fontBordersLeft);
            fontBordersItems.Add(fontBordersRight);
            fontBordersItems.AddSeparator();
            fontBordersItems.Add(fontBordersNone);
            fontBordersItems.Add(fontBordersAll);
            fontBordersItems.Add(fontBordersOutside);
            fontBordersItems.Add(fontBordersThickBox);
            fontBordersItems.AddSeparator();
            fontBordersItems.Add(fontBordersBottomDouble);
            fontBordersItems.Add(fontBordersThickBottom);
            fontBordersItems.Add(fontBordersTopBottom);
            fontBordersItems.Add(fontBordersTopThickBottom);
            fontBordersItems.Add(fontBordersTopDoubleBottom);
            fontBordersItems.AddSeparator();
            fontBordersItems.Add(fontBordersMore);

            // Separators are skipped by the type check. Each border button gets the "Borders"
            // command with its own Name as the parameter, so "ThickOutside" passes "ThickOutside";
            // renaming a button changes the value it sends.
            foreach (RibbonItem item in fontBordersItems)
            {
                if (item is RibbonButton btn)
                {
                    btn.CommandName = "Borders";
                    btn.CommandParameter = btn.Name;
                }
            }

            // Fill color
            var fillColor = new RibbonColorPicker("FillColor", true);
            fillColor.IsShowText = false;
            // The fill picker shows a "no fill" entry and the font color picker shows an
            // "automatic" entry, both using localized text.
            fillColor.NoColorText = rm.GetString("ColorPicker.NoFill");
            fillColor.MoreColorsText = rm.GetString("ColorPicker.MoreColors");
            if (!DesignMode)
            {
                // Outside design mode, the fill picker's starting command color is Yellow, set
                // with the workbook from spreadControl. This line reads spreadControl without a
                // null check. ColorPickerClick is wired to run when the picker opens.
                fillColor.SetCommandColor(Color.FromKnownColor(System.Drawing.KnownColor.Yellow, 0d), spreadControl.AsWorkbook());
                fillColor.Core.DropDown += ColorPickerClick;
            }

            // Font color
            var fontColor = new RibbonColorPicker("FontColor", true);
            fontColor.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Font, RibbonIconItem.SmallIconSize);
            fontColor.AutomaticColorText = rm.GetString("ColorPicker.Automatic");
            fontColor.MoreColorsText = rm.GetString("ColorPicker.MoreColors");
            if (!DesignMode)
            {
                // The font color picker starts at Red in the same way and shares the
                // ColorPickerClick drop-down handler.
                fontColor.SetCommandColor(Color.FromKnownColor(System.Drawing.KnownColor.Red, 0d), spreadControl.AsWorkbook());
                fontColor.Core.DropDown += ColorPickerClick;
            }

            var topTool = new RibbonToolBar();
            // Unlike topTool, this toolbar is stored in the fontToolBar field rather than a local
            // variable.
            fontToolBar = new RibbonToolBar();

            topTool.Items.Add(fontName);
            topTool.Items.Add(fontSizeCombo);
            topTool.Items.Add(fontSizeIncreaseBtn);
            topTool.Items.Add(fontSizeDecreaseBtn);

            fontToolBar.Items.Add(fontBoldBtn);
            fontToolBar.Items.Add(fontItalicBtn);
            fontToolBar.Items.Add(underlineMenu);
            fontToolBar.AddSeparator();
            fontToolBar.Items.Add(fontBorders);
            fontToolBar.AddSeparator();
            fontToolBar.Items.Add(fillColor);
            fontToolBar.Items.Add(fontColor);

            font.Add(topTool);
            font.Add(fontToolBar);

            if (showMergeCellMenu)
            {
                // At run time the launcher appears only when spreadControl exists and its workbook
                // styles are flattened, the same test as the Number group. In design mode the
                // launcher keeps its earlier true value, and no click handler is wired.
                font.HasLauncherButton = spreadControl != null && ((Workbook)spreadControl.AsWorkbook()).Styles.IsFlattenStyles;
                font.NativeGroup.DialogLauncherClick += OnFormatMenuClicked;
            }

            homeTab.Groups.Add(font);
        }
    }
}
