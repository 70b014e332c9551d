/*
 * Implements the Page Layout ribbon command handlers and builds the Picture Format tab. Each
 * handler takes a BuiltInCommands value and an untyped parameter and returns whether the command
 * took effect. Handlers either write the active sheet's page setup, view or print info directly,
 * or wrap the change in a command run through the spread control's UndoManager so it can be
 * undone. Where a value is clamped or a dialog is confirmed, they refresh the Page Layout tab
 * afterwards. The Picture Format part builds the Adjust galleries; when one drops down, it
 * previews a scaled clone of the selected picture and marks the items that match the picture's
 * current effects.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using System.Text;
using System.Drawing;
using System.Windows.Forms;
using System.IO;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.UI;
using GrapeCity.Spreadsheet.Printing;
using FarPoint.Win.Spread;
using FarPoint.Win.Spread.PageSetup;
using FarPoint.Win.Spread.Dialogs;
using GrapeCity.Spreadsheet.Commands;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    // 150's global Command would hide the spreadsheet's command class.
    using Command = GrapeCity.Spreadsheet.Commands.Command;

    /// <summary>
    /// Represents the Spread Ribbon implementation. 
    /// </summary>
    public partial class RibbonBar : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        /// <summary>
        /// Converts the parameter, a decimal fraction, to an integer zoom. It multiplies by
        /// DefaultMaxItems and rounds away from zero. Any nonzero result is clamped to the range
        /// BandedRowsActionId to 400. Zero is stored unchanged. For example, a fraction that scales
        /// to 500 is stored as 400 and sets the clamp flag.
        /// </summary>
        private bool SetZoom(BuiltInCommands a, object b)
        {
            // A parameter that is not a decimal becomes zero. Zero skips clamping below and is
            // written to the page setup as is.
            var num1 = b is decimal ? (decimal) b : decimal.Zero;
            decimal num2 = num1;
            ISheet activeSheet = ActiveWorksheet;
            var num3 = (int) Math.Round(num2*new decimal(DefaultMaxItems), MidpointRounding.AwayFromZero);
            var flag = false;
            // Zero is left out of clamping, so it never gets raised to the lower bound.
            if (num3 != 0)
            {
                if (num3 < BandedRowsActionId)
                {
                    num3 = BandedRowsActionId;
                    flag = true;
                }
                else if (num3 > 400)
                {
                    num3 = 400;
                    flag = true;
                }
            }
            // The zoom is written straight to the page setup and not through the UndoManager.
            activeSheet.PageSetup.Zoom = num3;
            // The Page Layout tab's zoom state is refreshed only when the value was clamped. This
            // lets the ribbon pick up the stored value in place of the one that was entered.
            if (flag)
            {
                var worksheetStateEventArgs = new WorksheetStateEventArgs();
                worksheetStateEventArgs.Zoom = true;
                UpdatePageLayoutTab(worksheetStateEventArgs);
            }
            return true;
        }

        /// <summary>
        /// Turns sheet-view gridlines on or off. The parameter must be a bool. ToggleGridlines
        /// changes both directions; the other two commands change one. The event-args flags record
        /// which directions changed, and only those are refreshed on the ribbon.
        /// </summary>
        private bool ApplyGridlines(BuiltInCommands a, object b)
        {
            var activeSheetView = this.spreadControl.ActiveSheet;
            var num = (bool) b;
            var worksheetStateEventArgs = new WorksheetStateEventArgs();
            switch (a)
            {
                case BuiltInCommands.ToggleGridlines:
                    worksheetStateEventArgs.VerticalGridlines = true;
                    worksheetStateEventArgs.HorizontalGridlines = true;
                    activeSheetView.VerticalGridLine = CreateGridLine(activeSheetView.VerticalGridLine, num);
                    activeSheetView.HorizontalGridLine = CreateGridLine(activeSheetView.HorizontalGridLine, num);
                    break;
                case BuiltInCommands.ToggleVerticalGridlines:
                    worksheetStateEventArgs.VerticalGridlines = true;
                    activeSheetView.VerticalGridLine = CreateGridLine(activeSheetView.VerticalGridLine, num);
                    break;
                case BuiltInCommands.ToggleHorizontalGridlines:
                    worksheetStateEventArgs.HorizontalGridlines = true;
                    activeSheetView.HorizontalGridLine = CreateGridLine(activeSheetView.HorizontalGridLine, num);
                    break;
            }
            // The sheet options group is updated only while the Page Layout tab is selected. With
            // another tab selected, nothing on the ribbon is refreshed here.
            var c1RibbonTabByType = FindTabContainer(RibbonTabType.PageLayout, true);
            if (c1RibbonTabByType.Selected)
                UpdateSheetOptionsGroup(worksheetStateEventArgs, c1RibbonTabByType);
            return true;
        }

        /// <summary>
        /// Builds a new GridLine instead of changing the existing one. It keeps the colour,
        /// highlight colour and shadow colour, and switches only the line type between Flat and
        /// None.
        /// </summary>
        private GridLine CreateGridLine(GridLine a, bool b)
        {
            return new GridLine(b ? GridLineType.Flat : GridLineType.None, a.Color, a.HighlightColor, a.ShadowColor);
        }

        /// <summary>
        /// Shows or hides row and column headers on the active sheet view from the bool parameter.
        /// Unlike ApplyGridlines, it refreshes no ribbon state. It returns true even for a command
        /// that matches no case.
        /// </summary>
        private bool ApplyHeadingsVisibility(BuiltInCommands a, object b)
        {
            var activeSheetView = this.spreadControl.ActiveSheet;
            var num = (bool) b;
            switch (a)
            {
                case BuiltInCommands.ToggleHeadings:
                    activeSheetView.ColumnHeader.Visible = num;
                    activeSheetView.RowHeader.Visible = num;
                    break;
                case BuiltInCommands.ToggleRowHeadings:
                    activeSheetView.RowHeader.Visible = num;
                    break;
                case BuiltInCommands.ToggleColumnHeadings:
                    activeSheetView.ColumnHeader.Visible = num;
                    break;
            }
            return true;
        }

        /// <summary>
        /// Writes the print-gridlines flag straight to the page setup, without the UndoManager. The
        /// parameter must be a bool.
        /// </summary>
        private bool SetPrintGridlines(BuiltInCommands a, object b)
        {
            ISheet activeSheet = ActiveWorksheet;
            activeSheet.PageSetup.PrintGridlines = (bool) b;
            return true;
        }

        /// <summary>
        /// Same pattern as SetPrintGridlines, for the print-headings flag.
        /// </summary>
        private bool SetPrintHeadings(BuiltInCommands a, object b)
        {
            ISheet activeSheet = ActiveWorksheet;
            activeSheet.PageSetup.PrintHeadings = (bool) b;
            return true;
        }

        /// <summary>
        /// Asks the user for a theme file and applies it to the workbook. It returns the result of
        /// ApplyTheme. It returns false when the dialog is cancelled or ApplyTheme throws, since
        /// any exception is swallowed.
        /// </summary>
        private bool ApplyThemeFile(BuiltInCommands a, object b)
        {
            var str = BrowseThemeFile();
            if (!string.IsNullOrEmpty(str))
                try
                {
                    return this.spreadControl.AsWorkbook().ApplyTheme(str);
                }
                catch
                {
                }
            return false;
        }

        /// <summary>
        /// Shows an open-file dialog with three filter entries built from localized names: theme
        /// files together with workbook and template types, theme files alone, and all files. It
        /// returns the chosen path, or null when the dialog does not end with OK.
        /// </summary>
        private string BrowseThemeFile()
        {
            var openFileDialog = new OpenFileDialog();
            var resources = CreateRibbonResources();
            openFileDialog.Filter = string.Format("{0} (*.thmx;*.xlsx;*.xltx;*.xlsm)|*.thmx;*.xlsx;*.xltx;*.xlsm|{1} (*.thmx)|*.thmx|{2} (*.*)|*.*",
                resources.GetString("FileType.ThemeFileAndDocumentText"),
                resources.GetString("FileType.ThemeFileText"),
                resources.GetString("FileType.AllFiles"));
            return openFileDialog.ShowDialog() != DialogResult.OK ? null : openFileDialog.FileName;
        }

        /// <summary>
        /// Maps the three theme commands to the matching ThemeCommand factory. The parameter is
        /// cast to the Theme, ThemeColorScheme or ThemeFontScheme type. Running the command through
        /// the UndoManager makes the change undoable. Any other command returns false without
        /// running anything.
        /// </summary>
        private bool ApplyThemeCommand(BuiltInCommands a, object b)
        {
            ThemeCommand themeCommand;
            switch (a)
            {
                case BuiltInCommands.Theme:
                    themeCommand = ThemeCommand.ChangeTheme(Workbook, (GrapeCity.Core.Theme) b);
                    break;
                case BuiltInCommands.ThemeColors:
                    themeCommand = ThemeCommand.ChangeThemeColors(Workbook, (GrapeCity.Core.ThemeColorScheme) b);
                    break;
                case BuiltInCommands.ThemeFonts:
                    themeCommand = ThemeCommand.ChangeThemeFonts(Workbook, (GrapeCity.Core.ThemeFontScheme) b);
                    break;
                default:
                    return false;
            }
            return this.spreadControl.UndoManager.Execute(themeCommand).Success;
        }

        /// <summary>
        /// When the parameter is true, the user picks an image file and its bytes are copied into
        /// memory. A false parameter, or a cancelled dialog, leaves the stream null, and that null
        /// is passed on to the command as is.
        /// </summary>
        private bool ApplySheetFromFile(BuiltInCommands a, object b)
        {
            MemoryStream themeStream = null;
            if ((bool) b)
            {
                var str = BrowseForImageFile();
                if (str != null)
                {
                    // FileShare.ReadWrite lets the file be read even while another process has it
                    // open for writing. The whole file is copied, so the FileStream can be closed
                    // before the command runs.
                    using (var fileStream = new FileStream(str, FileMode.Open, FileAccess.Read, FileShare.ReadWrite))
                    {
                        // The capacity comes from the file length cast to int, so the buffer is
                        // sized once for the whole copy.
                        themeStream = new MemoryStream((int) fileStream.Length);
                        fileStream.CopyTo(themeStream);
                    }
                }
            }
            var command = new SheetActionsCommand(ActiveWorksheet, themeStream);
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Sets a manual page break at the active cell through an undoable RowColumnActionsCommand.
        /// The reference covers only the active cell's row and column.
        /// </summary>
        private bool InsertPageBreak(BuiltInCommands a, object b)
        {
            var aSheet = this.spreadControl.ActiveSheet.AsWorksheet() as Worksheet;
            var references = new Reference[] {new Reference(aSheet.ActiveCell.Row, aSheet.ActiveCell.Column)};
            var command = new RowColumnActionsCommand(null, aSheet, references, PageBreak.Manual);
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Removes the page break at the active cell. If neither the active row nor the active
        /// column has a break, it returns false before creating a command, so nothing is added to
        /// the undo history.
        /// </summary>
        private bool RemovePageBreak(BuiltInCommands a, object b)
        {
            var aSheet = this.spreadControl.ActiveSheet.AsWorksheet() as Worksheet;
            if (aSheet.Rows[aSheet.ActiveCell.Row].PageBreak == PageBreak.None &&
                aSheet.Columns[aSheet.ActiveCell.Column].PageBreak == PageBreak.None)
                return false;
            var references = new Reference[] {new Reference(aSheet.ActiveCell.Row, aSheet.ActiveCell.Column)};
            var command = new RowColumnActionsCommand(null, aSheet, references, PageBreak.None);
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Clears page breaks by passing PageBreak.None with a reference built from -1 in every
        /// position. The two methods above pass a single active-cell reference instead.
        /// </summary>
        private bool ResetAllPageBreaks(BuiltInCommands a, object b)
        {
            var aSheet = this.spreadControl.ActiveSheet.AsWorksheet() as Worksheet;
            var references = new Reference[] {new Reference(-1, -1, -1, -1)};
            var command = new RowColumnActionsCommand(null, aSheet, references, PageBreak.None);
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Sets or clears the print area through the UndoManager. It returns false when the active
        /// sheet is not a Worksheet.
        /// </summary>
        private bool ApplyPrintArea(BuiltInCommands a, object b)
        {
            var aSheet = this.spreadControl.ActiveSheet.AsWorksheet() as Worksheet;
            if (aSheet == null)
                return false;
            var flag = (bool) b;
            var printRange = Reference.Empty;
            // When the parameter is true, the print range is the bounds of the current selection.
            // When it is false, the range stays empty and PrintAreaCommand.Clear is used instead.
            if (flag)
            {
                var selection = aSheet.Selection;
                printRange = new Reference(selection.Row, selection.Column, selection.Row2, selection.Column2);
            }
            Command command = flag ? new PrintAreaCommand(aSheet, printRange) : PrintAreaCommand.Clear(aSheet);
            return this.spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Sets the page orientation when the parameter is a PageOrientation, and returns false for
        /// any other type. A layout state change is raised only for drawing sheets in read-only
        /// mode.
        /// </summary>
        private bool SetPageOrientation(BuiltInCommands a, object b)
        {
            if (!(b is PageOrientation))
                return false;
            var pageOrientation = (PageOrientation) b;
            var activeSheet = ActiveWorksheet;
            ((IPageSetup) activeSheet.PageSetup).Orientation = pageOrientation;
            if (((ISheet) activeSheet).Type == WorksheetType.Drawing && IsReadOnlyMode)
            {
                var shapeStateEventArgs = new ShapeStateEventArgs();
                shapeStateEventArgs.Layout = true;
                NotifyStateChange(shapeStateEventArgs);
            }
            return true;
        }

        /// <summary>
        /// Same pattern as SetPageOrientation, for the paper size. A parameter that is not a
        /// PaperSize returns false before anything changes.
        /// </summary>
        private bool SetPaperSize(BuiltInCommands a, object b)
        {
            if (!(b is PaperSize))
                return false;
            var paperSize = (PaperSize) b;
            var activeSheet = ActiveWorksheet;
            ((IPageSetup) activeSheet.PageSetup).PaperSize = paperSize;
            if (((ISheet) activeSheet).Type == WorksheetType.Drawing && IsReadOnlyMode)
            {
                var shapeStateEventArgs = new ShapeStateEventArgs();
                shapeStateEventArgs.Layout = true;
                NotifyStateChange(shapeStateEventArgs);
            }
            return true;
        }

        /// <summary>
        /// Opens the built-in Page Setup dialog, passing the parameter as a PageSetupTab. It is
        /// modeless when ExcelCompatiblePrinting is on and modal otherwise. It always returns
        /// false. Ribbon refresh and the CommandExecuted event are left to OnPageSetupFormClosed,
        /// which runs in both modes.
        /// </summary>
        private bool ShowPageSetupDialog(BuiltInCommands a, object b)
        {
            var form = BuiltInDialogs.PageSetup(this.spreadControl, (PageSetupTab) b);
            form.FormClosed += new FormClosedEventHandler(OnPageSetupFormClosed);
            if (this.spreadControl.Features.ExcelCompatiblePrinting)
                form.Show(this.spreadControl.TopLevelControl);
            else
                form.ShowDialog(this.spreadControl.TopLevelControl);
            return false;
        }

        /// <summary>
        /// Runs when the Page Setup form closes. Only an OK result refreshes the fit-to-pages, zoom
        /// and print option states on the Page Layout tab and raises CommandExecuted with the name
        /// "PageSetup". Focus then returns to the owner, if there is one, and the form is disposed
        /// here for both the modal and the modeless case.
        /// </summary>
        private void OnPageSetupFormClosed(object a, FormClosedEventArgs b)
        {
            var form = (Form) a;
            if (form.DialogResult == DialogResult.OK)
            {
                var worksheetStateEventArgs = new WorksheetStateEventArgs();
                worksheetStateEventArgs.FitToPagesWide = true;
                worksheetStateEventArgs.FitToPagesTall = true;
                worksheetStateEventArgs.Zoom = true;
                worksheetStateEventArgs.PrintGridlines = true;
                worksheetStateEventArgs.PrintHeadings = true;
                UpdatePageLayoutTab(worksheetStateEventArgs);
                RaiseCommandExecuted(new ExecuteCommandEventArgs("PageSetup", null));
            }
            if (form.Owner != null)
                form.Owner.Focus();
            form.Dispose();
        }

        /// <summary>
        /// Applies a margin preset chosen by an int parameter. 1 restores the control's last custom
        /// margin, 2 is normal, 3 is wide and 4 is narrow. Any other value, or a parameter that is
        /// not an int, returns false.
        /// </summary>
        private bool SetPrintMargins(BuiltInCommands a, object b)
        {
            if (!(b is int))
                return false;
            var sender = (int) b;
            switch (sender)
            {
                case 1:
                    // If no custom margin has been recorded, the margin is left as is, but the
                    // method still returns true.
                    var lastPrintMarginCustomSetting = this.spreadControl.LastPrintMarginCustomSetting;
                    if (lastPrintMarginCustomSetting != null)
                        this.spreadControl.ActiveSheet.PrintInfo.Margin = lastPrintMarginCustomSetting;
                    break;
                case 2:
                    // The presets are copied before assignment, so later edits to the sheet's
                    // margin object cannot change the preset itself. The custom setting above is
                    // assigned without a copy.
                    this.spreadControl.ActiveSheet.PrintInfo.Margin = CopyPrintMargin(MarginsNormal);
                    break;
                case 3:
                    this.spreadControl.ActiveSheet.PrintInfo.Margin = CopyPrintMargin(MarginsWide);
                    break;
                case 4:
                    this.spreadControl.ActiveSheet.PrintInfo.Margin = CopyPrintMargin(MarginsNarrow);
                    break;
                default:
                    return false;
            }
            if (((ISheet) ActiveWorksheet).Type == WorksheetType.Drawing)
            {
                if (IsReadOnlyMode)
                {
                    var shapeStateEventArgs = new ShapeStateEventArgs();
                    shapeStateEventArgs.Layout = true;
                    NotifyStateChange(shapeStateEventArgs);
                }
            }
            return true;
        }

        /// <summary>
        /// Returns a new PrintMargin with all six values (left, top, right, bottom, header, footer)
        /// copied from the source.
        /// </summary>
        private PrintMargin CopyPrintMargin(PrintMargin a)
        {
            return new PrintMargin(a.Left, a.Top, a.Right, a.Bottom, a.Header, a.Footer);
        }

        /// <summary>
        /// Builds the stream on first use and caches it in the static resourceStream field. It
        /// loads the embedded icon at the large icon size, converts it to a bitmap and saves it as
        /// PNG. Later calls return the same stream object and do not reset its position.
        /// </summary>
        private static Stream GroupInfoIconStream
        {
            get
            {
                if (resourceStream == null)
                {
                    var assembly = typeof(RibbonBar).Assembly;
                    var icon = FarPoint.Win.DPISupporting.DPIUtils.GetIcon(assembly, "GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.PictureFormat.PictureStyles.Effects.Thumbnail.ico", RibbonIconItem.LargeIconSize, RibbonIconItem.LargeIconSize);
                    var bmp = icon.ToBitmap();
                    icon.Dispose();
                    resourceStream = new MemoryStream();
                    bmp.Save(resourceStream, System.Drawing.Imaging.ImageFormat.Png);
                    bmp.Dispose();
                    // Rewinds the new stream so that the first reader starts at the beginning of
                    // the PNG data.
                    resourceStream.Position = 0;
                }
                return resourceStream;
            }
        }

        /// <summary>
        /// Builds the Picture Format tab. When no resource manager is passed in, one is created and
        /// shared by all four groups.
        /// </summary>
        private RibbonTab CreatePictureFormatTab(RibbonResourceManager a)
        {
            var ribbonTab = new RibbonTab(RibbonTabType.PictureFormat, "PictureFormat");
            if (a == null)
            {
                a = CreateRibbonResources();
            }
            var group1 = CreateAdjustGroup(ribbonTab, a);
            AddPictureStylesGroup(ribbonTab, a);
            AddArrangeGroup2(ribbonTab, a);
            var group2 = AddSizeGroup(ribbonTab, a);
            // Resources are created only when none were passed in. The groups above receive the
            // same resources.
            if (a == null)
            {
                a = CreateRibbonResources();
            }
            // Localized tab resources are applied before the item fix-ups below, so the tooltips
            // copied next are the values present after resources are applied.
            a.ApplyTabResources(ribbonTab.Core);
            AutoSizeComboLabels(group2);
            var c1RibbonDropDownBase1 = (RibbonDropDownBase) group2.Items["Crop"];
            // The inner Crop button takes the tooltip of its drop-down. The crop-to-shape gallery
            // gets its text and key tip directly from resources.
            c1RibbonDropDownBase1.Items["Crop"].ToolTip = c1RibbonDropDownBase1.ToolTip;
            var ribbonGallery = (RibbonGallery) c1RibbonDropDownBase1.Items["Shapes"];
            ribbonGallery.Text = a.GetString("PictureFormat.Size.Crop.CropToShape.Text");
            ribbonGallery.KeyTip = a.GetString("PictureFormat.Size.Crop.CropToShape.KeyTip");
            var c1RibbonDropDownBase2 = (RibbonDropDownBase) group1.Items["Reset"];
            c1RibbonDropDownBase2.Items["Reset"].ToolTip = c1RibbonDropDownBase2.ToolTip;
            return ribbonTab;
        }

        /// <summary>
        /// Builds the Adjust group with four galleries, a Change button bound to ReplacePicture,
        /// and a Reset split button. Both split-button entries run ResetPicture: plain Reset passes
        /// false and ResetAndSize passes true. The split button itself also passes false, so
        /// clicking its main part acts like plain Reset. The group is added to the given tab and
        /// returned.
        /// </summary>
        private RibbonGroup CreateAdjustGroup(RibbonTab a, RibbonResourceManager b)
        {
            var ribbonGroup = new RibbonGroup("Adjust");
            var gallery1 = CreateCorrectionsGallery(b);
            ribbonGroup.Add(gallery1);
            var gallery2 = CreateColorGallery(b);
            ribbonGroup.Add(gallery2);
            var gallery3 = CreateArtisticEffectsGallery(b);
            ribbonGroup.Add(gallery3);
            var gallery4 = CreateTransparencyGallery(b);
            ribbonGroup.Add(gallery4);
            ribbonGroup.Add(new RibbonButton("Change")
            {
                CommandName = "ReplacePicture"
            });
            var ribbonSplitButton = new RibbonSplitButton("Reset");
            var ribbonButton = new RibbonButton("Reset");
            ribbonSplitButton.CommandName = ribbonButton.CommandName = "ResetPicture";
            ribbonSplitButton.CommandParameter = ribbonButton.CommandParameter = false;
            ribbonButton.IconSet.AddAll(RibbonResourceManager.RibbonIcons.ResetPicture);
            ribbonSplitButton.Items.Add(ribbonButton);
            ribbonButton = new RibbonButton("ResetAndSize")
              {
                  CommandName = "ResetPicture",
                  CommandParameter = true
            };
            ribbonButton.IconSet.AddAll(RibbonResourceManager.RibbonIcons.ResetPicture);
            ribbonSplitButton.Items.Add(ribbonButton);
            ribbonGroup.Add(ribbonSplitButton);
            a.Groups.Add(ribbonGroup);
            return ribbonGroup;
        }

        /// <summary>
        /// Builds the Corrections gallery with 30 owner-drawn items. Items 0 to 4 are sharpen or
        /// soften, and items 5 to 29 are a five-by-five brightness and contrast grid. Each item's
        /// TagData holds its index, a null shape and 0. OnGalleryDropDown relies on this index
        /// layout when it matches a picture's effects.
        /// </summary>
        private RibbonGallery CreateCorrectionsGallery(RibbonResourceManager a)
        {
            var ribbonGallery = new RibbonGallery("Corrections");
            ribbonGallery.LegacyName = true;
            ribbonGallery.GripHandleVisible = false;
            ribbonGallery.UseSameIconAsParent = true;
            ribbonGallery.Expanded = false;
            ribbonGallery.VisibleItems = 5;
            ribbonGallery.NativeGallery.OwnerDraw = true;
            ribbonGallery.NativeGallery.DrawItem += OnGalleryDrawItem;
            ribbonGallery.NativeGallery.DropDown += OnGalleryDropDown;
            var items1 = ribbonGallery.Items;
            var str1 = a.GetString("PictureFormat.Adjust.Corrections.SharpenSoften");
            var str2 = a.GetString("PictureFormat.Adjust.Corrections.SoftenToolTip");
            // The tooltip percentage is the distance from the middle item times 25. Indices 0 to 4
            // give 50, 25, 0, 25 and 50. Indices 0 and 1 use the soften text, and from index 2 on
            // the sharpen text is used.
            for (var index = 0; index < 5; ++index)
            {
                var ribbonGalleryItem = new RibbonGalleryItem();
                ribbonGalleryItem.GroupName = str1;
                if (index == 2)
                    str2 = a.GetString("PictureFormat.Adjust.Corrections.SharpenToolTip");
                ribbonGalleryItem.CommandName = "PictureSharpen";
                ribbonGalleryItem.ToolTip = string.Format(str2, Math.Abs(index - 2)*25);
                ribbonGalleryItem.TagData = new Tuple<int, Shape, object>(index, null, 0);
                items1.Add(ribbonGalleryItem);
            }
            str1 = a.GetString("PictureFormat.Adjust.Corrections.BrightnessContrast");
            str2 = a.GetString("PictureFormat.Adjust.Corrections.BrightnessContrastToolTip");
            var stringBuilder = GrapeCity.StringBuilderCache.Acquire(BuilderCapacity);
            var strArray = new string[2];
            // Each grid index splits into a quotient and a remainder by 5, and each part maps to a
            // percentage of (part - 2) * 20, so values run from -40 to +40. For example, index 7
            // has quotient 1 and remainder 2. That gives a first value of 0%, with the localized
            // Normal text appended, and a second value of -20%.
            for (var index1 = 0; index1 < 25; ++index1)
            {
                var gallery = new RibbonGalleryItem();
                gallery.CommandName = "PictureBrightnessContrast";
                gallery.GroupName = str1;
                int num2;
                var num3 = Math.DivRem(index1, 5, out num2);
                num2 = (num2 - 2)*20;
                num3 = (num3 - 2)*20;
                // The first pass formats the remainder value. Assigning num2 = num3 at the end
                // makes the second pass format the quotient value. Positive values get a leading
                // plus sign.
                for (var index2 = 0; index2 < 2; ++index2)
                {
                    stringBuilder.Clear();
                    if (num2 > 0)
                        stringBuilder.Append("+");
                    stringBuilder.Append(num2);
                    stringBuilder.Append("%");
                    if (num2 == 0)
                    {
                        stringBuilder.Append(" (");
                        stringBuilder.Append(a.GetString("PictureFormat.Adjust.Normal"));
                        stringBuilder.Append(") ");
                    }
                    strArray[index2] = stringBuilder.ToString();
                    num2 = num3;
                }

                gallery.ToolTip = string.Format(str2, strArray[0], strArray[1]);
                // Grid tags are offset by 5 so they follow the five sharpen items, giving indices
                // 5 to 29.
                gallery.TagData = new Tuple<int, Shape, object>(index1 + 5, null, 0);
                items1.Add(gallery);
            }

            // The cached builder is released only after all 25 tooltips are built, so one builder
            // is reused across the whole loop.
            GrapeCity.StringBuilderCache.Release(stringBuilder);
            return ribbonGallery;
        }

        /// <summary>
        /// Runs when a picture gallery drops down. The gallery is taken from the sender's Tag.
        /// Nothing happens unless FindSinglePicture returns a shape. It first builds a scaled
        /// preview clone of the picture, then marks the gallery items that match the picture's
        /// current effects.
        /// </summary>
        private void OnGalleryDropDown(object a, EventArgs b)
        {
            var tag = (RibbonGallery) ((DropDownBase) a).Tag;
            var shape = FindSinglePicture(out bool isPictureImage, out bool _);
            if (shape != null)
            {
                var pictureBrush = shape.PictureBrush;
                if (pictureBrush != null)
                {
                    var data1 = pictureBrush.Data;
                    if (data1 != null)
                    {
                        // The source stream's position is saved because decoding the bitmap reads
                        // from it. It is restored after the try block, whether decoding succeeded
                        // or threw.
                        var position = data1.Position;
                        try
                        {
                            var bitmap1 = new Bitmap(data1);
                            int width = bitmap1.Width;
                            int height = bitmap1.Height;
                            // The preview fits a 60-unit box, and the smaller of the two scale
                            // factors wins. For example, a 200 by 100 image gives 0.3 against 0.6.
                            // So the height becomes max(30, round(100 / 200 * 60)) = 30, the width
                            // becomes AreaChartCode, and the scale is 0.3.
                            var a1 = 60.0/width;
                            var val1 = 60.0/height;
                            if (a1 <= val1)
                            {
                                height = Math.Max(30, (int) Math.Round(height/(double) width*60.0, MidpointRounding.AwayFromZero));
                                width = AreaChartCode;
                            }
                            else
                            {
                                width = Math.Max(30, (int) Math.Round(width/(double) height*60.0, MidpointRounding.AwayFromZero));
                                a1 = val1;
                                height = AreaChartCode;
                            }
                            // The preview is a clone of the picture with its formula cleared, so
                            // gallery painting works on the clone and not on the sheet's shape.
                            var shape2 = (Picture) WorksheetDrawing.Clone(shape, ActiveWorksheet, true);
                            shape2.Formula = "";
                            // Only a picture larger than the box (scale below 1) is resampled to a
                            // smaller PNG. Otherwise the clone reuses the original data stream.
                            if (a1 < 1.0)
                            {
                                var bitmap2 = new Bitmap(bitmap1, width, height);
                                var memoryStream = new MemoryStream();
                                bitmap2.Save(memoryStream, System.Drawing.Imaging.ImageFormat.Png);
                                bitmap2.Dispose();
                                shape2.PictureBrush.Data = memoryStream;
                                shape2.PictureBrush.ContentType = "image/png";
                            }
                            else
                            {
                                shape2.PictureBrush.Data = data1;
                            }
                            bitmap1.Dispose();
                            shape2.PictureBrush.Scale(a1);
                            // Each item is sized to the preview plus 8 in each dimension. The
                            // clone and its scale are stored on the gallery's TagData.
                            tag.ItemSize = new Size(width + 8, height + 8);
                            tag.TagData = new Tuple<Shape, double>(shape2, a1);
                        }
                        catch
                        {
                        }
                        data1.Position = position;
                    }
                }
                // source1 collects the item indices to mark. startIndex is where the marking walk
                // at the end begins.
                var items = tag.Items;
                var startIndex = 0;
                List<int> source1 = null;
                int num1;
                int num2;
                int num3;
                int num4;
                switch (tag.Name)
                {
                    case "Color":
                        source1 = new List<int>();
                        // The first 14 Color items are visible only for a picture image with no
                        // formula. For other pictures the walk starts at 14, so those items keep
                        // their marks.
                        startIndex = isPictureImage ? 0 : 14;
                        for (var index1 = 0; index1 < 14; ++index1)
                            items[index1].Visible = isPictureImage && string.IsNullOrEmpty(shape.Formula);
                        if (isPictureImage)
                        {
                            var num6 = 0;
                            // Both defaults are filled in first. A matching saturation or
                            // temperature effect overwrites its slot, and a value that is not in
                            // the table removes that slot.
                            source1.Add(3);
                            source1.Add(BandedRowsActionId);
                            var pictureEffects1 = ((IShapeBase) shape).Fill.PictureEffects;
                            var index2 = 0;
                            for (var count = pictureEffects1.Count; index2 < count; ++index2)
                            {
                                var pictureEffect = pictureEffects1[index2];
                                switch (pictureEffect.Type)
                                {
                                    case PictureEffectType.Saturation:
                                        var source2 = new double[7]
                                        {
                                            0.0,
                                            0.33,
                                            0.66,
                                            1.0,
                                            2.0,
                                            3.0,
                                            4.0
                                        };
                                        // Saturation values 0 to 4 map to items 0 to 6. The value
                                        // must equal a table entry exactly, since BinarySearch
                                        // returns a negative value for anything else.
                                        num2 = Array.BinarySearch(source2, (double) pictureEffect.EffectParameters[0].Value);
                                        if (num2 >= 0)
                                        {
                                            source1[0] = num2;
                                            break;
                                        }
                                        source1.RemoveAt(0);
                                        break;
                                    case PictureEffectType.ColorTemperature:
                                        var source3 = new int[7]
                                        {
                                            4700,
                                            5300,
                                            5900,
                                            6500,
                                            7200,
                                            8800,
                                            11200
                                        };
                                        num2 = Array.BinarySearch(source3, (int) pictureEffect.EffectParameters[0].Value);
                                        if (num2 >= 0)
                                        {
                                            // Colour temperature maps to items 7 to 13, which is
                                            // the table index plus 7. For example, 6500 becomes
                                            // item 10.
                                            source1[source1.Count - 1] = num2 + 7;
                                            break;
                                        }
                                        source1.RemoveAt(source1.Count - 1);
                                        break;
                                    default:
                                        // Effects of other types are skipped without counting. The
                                        // loop stops once two recognised effects have been
                                        // handled.
                                        continue;
                                }
                                ++num6;
                                if (num6 > 1)
                                    break;
                            }
                        }
                        // A recolor preset of zero or more is marked at index preset + 14, after
                        // the 14 saturation and temperature items.
                        var num7 = (int) UIHelper.GetPictureRecolorPreset(shape);
                        if (num7 >= 0)
                            source1.Add(num7 + 14);
                        break;
                    case "ArtisticEffects":
                        var pictureEffects2 = ((IShapeBase) shape).Fill.PictureEffects;
                        num2 = 0;
                        // Selects 1, 2 or 3 for the first Blur, FilmGrain or GlowEdges effect
                        // found, and 0 when none is found. The loop ends as soon as num2 becomes
                        // nonzero.
                        for (int index3 = 0, count1 = pictureEffects2.Count; index3 < count1 && num2 == 0; ++index3)
                        {
                            switch (pictureEffects2[index3].Type)
                            {
                                case PictureEffectType.Blur:
                                    num2 = 1;
                                    break;
                                case PictureEffectType.FilmGrain:
                                    num2 = 2;
                                    break;
                                case PictureEffectType.GlowEdges:
                                    num2 = 3;
                                    break;
                            }
                        }
                        // IsUpdatingState is true only while SelectedIndex is assigned. The method
                        // then returns without running the marking walk.
                        IsUpdatingState = true;
                        tag.SelectedIndex = num2;
                        IsUpdatingState = false;
                        return;
                    case "Transparency":
                        var source4 = new double[7]
                        {
                            0.0,
                            0.15,
                            0.3,
                            0.5,
                            0.65,
                            0.8,
                            0.95
                        };
                        // An exact transparency match selects its table index, for example 0.3
                        // selects 2. A miss makes BinarySearch return a negative value, which
                        // Math.Max turns into -1. For example, 0.4 yields -1.
                        num2 = Math.Max(-1, Array.BinarySearch(source4, shape.PictureBrush.Transparency));
                        IsUpdatingState = true;
                        tag.SelectedIndex = num2;
                        IsUpdatingState = false;
                        return;
                    case "Corrections":
                        // The five sharpen items are shown only when the picture has no formula.
                        for (var index2 = 0; index2 < 5; ++index2)
                            items[index2].Visible = string.IsNullOrEmpty(shape.Formula);
                        var num8 = 0;
                        source1 = new List<int>();
                        // The defaults 2 and 17 are the neutral items. Item 2 is 0% sharpen, and
                        // 17 = 2 * 5 + 2 + 5 is the grid cell where both values are 0%.
                        source1.Add(2);
                        source1.Add(17);
                        var pictureEffects3 = ((IShapeBase) shape).Fill.PictureEffects;
                        var index4 = 0;
                        for (var count2 = pictureEffects3.Count; index4 < count2; ++index4)
                        {
                            var pictureEffect = pictureEffects3[index4];
                            double[] source6;
                            switch (pictureEffect.Type)
                            {
                                case PictureEffectType.Sharpen:
                                    source6 = new double[5]
                                    {
                                        -0.5,
                                        -0.25,
                                        0.0,
                                        0.25,
                                        0.5
                                    };
                                    // Sharpen values -0.5 to 0.5 map to items 0 to 4, which
                                    // matches the 50, 25, 0, 25, 50 tooltips built in
                                    // CreateCorrectionsGallery.
                                    num1 = Array.BinarySearch(source6, (double) pictureEffect.EffectParameters[0].Value);
                                    if (num1 >= 0)
                                    {
                                        source1[0] = num1;
                                        break;
                                    }
                                    source1.RemoveAt(0);
                                    break;
                                case PictureEffectType.BrightnessContrast:
                                    source6 = new double[5]
                                    {
                                        -0.4,
                                        -0.2,
                                        0.0,
                                        0.2,
                                        0.4
                                    };
                                    var numArray = new int[2];
                                    var found = true;
                                    // Both effect parameters must match the table exactly, and the
                                    // loop stops at the first miss. Parameter 0 is the remainder
                                    // and parameter 1 the quotient of the grid index. For example,
                                    // values 0.2 and -0.2 give 1 * 5 + 3 + 5 = 13.
                                    for (num4 = 0; num4 <= 1 && found; ++num4)
                                    {
                                        numArray[num4] = Array.BinarySearch(source6, (double) pictureEffect.EffectParameters[num4].Value);
                                        found = numArray[num4] >= 0;
                                    }
                                    if (found)
                                        source1[source1.Count - 1] = numArray[1]*5 + numArray[0] + 5;
                                    else
                                        source1.RemoveAt(source1.Count - 1);
                                    break;
                                default:
                                    continue;
                            }

                            ++num8;
                            if (num8 > 1)
                                break;
                        }
                        break;
                    default:
                        return;
                }
                // Walks the items from startIndex and sets InComponentTab to true only where the
                // index equals the next entry of source1. The pointer into source1 only moves
                // forward, so entries are matched only when they appear in ascending order.
                num1 = 0;
                num3 = items.Count;
                for (num4 = startIndex; num4 < num3; ++num4)
                {
                    if (num1 < source1.Count && source1[num1] == num4)
                    {
                        items[num4].InComponentTab = true;
                        ++num1;
                    }
                    else
                    {
                        items[num4].InComponentTab = false;
                    }
                }
            }
        }

        /// <summary>
        /// Paints a gallery item. The frame is drawn first, then PaintGalleryShape paints the shape
        /// preview over it, using ApplySharpenOrBrightness as the callback.
        /// </summary>
        private void OnGalleryDrawItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            this.PaintGalleryShape<int>(b.Graphics, b.Bounds, b, ApplySharpenOrBrightness);
        }
    }
}
