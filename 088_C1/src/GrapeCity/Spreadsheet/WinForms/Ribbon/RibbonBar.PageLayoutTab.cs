/*
 * Builds the Page Layout ribbon tab and keeps parts of it in step with the active worksheet.
 * CreatePageLayoutTab adds the Page Setup, Scale to Fit, Sheet Options and Arrange groups, after a
 * theme group. Most items carry only a command name and a command parameter. The group launchers
 * call ExecuteCommand to open the page setup dialog on a chosen tab. The margin, orientation and
 * paper size galleries are owner drawn. Their drop-down handlers select the entry matching the
 * active sheet's page setup, with IsUpdatingState set while they do so. NormalizeCellRange and
 * IsLandscapeDefault are helpers for range handling and for resolving automatic orientation.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using FarPoint.Win.Spread;
    using FarPoint.Win.Spread.Model;
    using C1.Win.Ribbon;
    using System;
    using System.ComponentModel;
    using System.Drawing;
    using System.Windows.Forms;
    using GrapeCity.Spreadsheet.Commands;
    using GrapeCity.Spreadsheet.Drawing;
    using GrapeCity.Spreadsheet.Printing;
    using PageSetup = FarPoint.Win.Spread.PageSetup;
    using Brushes = System.Drawing.Brushes; // not GrapeCity.Spreadsheet.Drawing.Brushes
    using GrapeCity.Spreadsheet.UI;

    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        /// <summary>
        /// Adjusts a selection range against merged cells on the active sheet of b. A null range
        /// gives null. A range whose anchor cell is not spanned, or lies outside the sheet, comes
        /// back unchanged. When c is false, a range that fits inside the anchor's span collapses to
        /// that single anchor cell. For example, with the anchor at (2,3) spanning 2 rows and 3
        /// columns, the range (2,3,2,2) becomes (2,3,1,1), while (2,3,4,1) is kept because 4 rows
        /// exceed the span.
        /// </summary>
        internal static CellRange NormalizeCellRange(CellRange a, RalraNo b,
                                      bool c = false, bool d = false)
        {
            if (a == null)
            {
                return null;
            }
            CellRange range3 = null;
            // A whole-sheet range (row and column both -1) becomes an all-rows range from column 0
            // across every column. This happens unless d is set or the legacy cell-range behavior
            // flag is on.
            if (((a.Row == -1) && (a.Column == -1)) && !d
                && ((b.LegacyBehaviors & LegacyBehaviors.EnableCellRangeBehavior) == LegacyBehaviors.None))
            {
                a = new CellRange(-1, 0, -1, b.ActiveSheet.ColumnCount);
            }
            int row = a.Row;
            int col = a.Column;
            int rcount = a.RowCount;
            int cCount = a.ColumnCount;
            // Row or column ranges, including the one rebuilt just above, cannot sit on a merged
            // anchor, so they are returned as they are.
            if ((row == -1) || (col == -1))
            {
                return a;
            }
            if ((row >= b.ActiveSheet.RowCount) || (col >= b.ActiveSheet.ColumnCount))
            {
                return a;
            }
            // The spans are read from the range's top-left cell only; spans of other cells in the
            // range are not considered.
            int rowSpan = b.ActiveSheet.Cells[row, col].RowSpan;
            int columnSpan = b.ActiveSheet.Cells[row, col].ColumnSpan;
            if ((rowSpan == 1) && (columnSpan == 1))
            {
                return a;
            }
            // When c is true, a merged anchor never collapses the range.
            if (!c)
            {
                // Both extents must fit inside the span. A range wider or taller than the merge is
                // kept as given.
                if ((rcount <= rowSpan) && (cCount <= columnSpan))
                {
                    range3 = new CellRange(row, col, 1, 1);
                }
                else
                {
                    range3 = a;
                }
                return range3;
            }
            return a;
        }

        /// <summary>
        /// Resolves what Auto orientation means for the orientation gallery, going by the default
        /// page settings of the default printer.
        /// </summary>
        internal bool IsLandscapeDefault
        {
            get
            {
                // The printer's default is queried once, through a new PrintDocument, on first
                // access. It is then cached in the nullable field, so later printer changes are
                // not seen.
                if (!this.landscapeDefault.HasValue)
                {
                    System.Drawing.Printing.PrintDocument d = new System.Drawing.Printing.PrintDocument();
                    this.landscapeDefault = d.DefaultPageSettings.Landscape;
                }
                return this.landscapeDefault.Value;
            }
        }

        /// <summary>
        /// When b is true, the tab is returned without groups, and only the tab resources are
        /// applied. Otherwise the Add calls run in the order the groups appear on the tab.
        /// </summary>
        private RibbonTab CreatePageLayoutTab(RibbonResourceManager a, bool b)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.PageLayout, "PageLayout");
            if (!b)
            {
                this.AddThemeGroup(tab, a);
                this.AddPageSetupGroup(tab, a);
                this.AddScaleToFitGroup(tab, a);
                this.AddSheetOptionsGroup(tab, a);
                this.AddArrangeGroup(tab, a);
                // The group is looked up by the name AddScaleToFitGroup gave it. It must therefore
                // already have been added before its combo labels are sized.
                RibbonGroup group = tab.Groups["ScaleToFit"];

                this.AutoSizeComboLabels(group);
            }
            // Runs on both branches, after all groups and items have been created.
            a.ApplyTabResources(tab.Core);
            return tab;
        }

        private void AddArrangeGroup(RibbonTab a, RibbonResourceManager b)
        {
            RibbonGroup group = new RibbonGroup("Arrange");
            this.AddArrangeButtons(group, b);
            a.Groups.Add(group);
        }

        /// <summary>
        /// Adds split buttons for stepwise and full z-order moves. When the enhanced shape engine
        /// feature is on, it also adds Align, Group and Rotate menus. All of these refresh through
        /// UpdateAlignAndGridItems when they drop down.
        /// </summary>
        private void AddArrangeButtons(RibbonGroup a, RibbonResourceManager b)
        {
            a.IconSet.AddAll(RibbonResourceManager.RibbonIcons.BringToFront);
            // Each split button's first child repeats the parent's name and icon. It also repeats
            // the parent's parameter, so clicking the button face and choosing the first entry run
            // the same action.
            RibbonSplitButton button = new RibbonSplitButton("BringForward");
            RibbonButton button2 = new RibbonButton("BringForward"); button2.UseSameIconAsParent = true;
            RibbonButton button3 = new RibbonButton("BringToFront");
            button.Items.Add(button2);
            button.Items.Add(button3);
            button.Core.DropDown += new EventHandler(this.UpdateAlignAndGridItems);
            RibbonSplitButton button4 = new RibbonSplitButton("SendBackward");
            RibbonButton button5 = new RibbonButton("SendBackward"); button5.UseSameIconAsParent = true;
            RibbonButton button6 = new RibbonButton("SendToBack");
            button4.Items.Add(button5);
            button4.Items.Add(button6);
            button4.Core.DropDown += new EventHandler(this.UpdateAlignAndGridItems);
            a.Add(button);
            a.Add(button4);
            // All six items share the ShapeZOrder command and differ only by the ZOrderCommand
            // parameter set below.
            button6.CommandName = button5.CommandName = button4.CommandName = button3.CommandName = button2.CommandName = button.CommandName = "ShapeZOrder";
            button6.CommandParameter = (ZOrderCommand)ZOrderCommand.SendToBack;
            button3.CommandParameter = (ZOrderCommand)ZOrderCommand.BringToFront;
            button2.CommandParameter = button.CommandParameter = (ZOrderCommand)ZOrderCommand.BringForward;
            button5.CommandParameter = button4.CommandParameter = (ZOrderCommand)ZOrderCommand.SendBackward;
            // The Align, Group and Rotate menus exist only with this feature. Without it, the
            // Arrange group holds just the two split buttons.
            if (this.spreadControl.Features.EnhancedShapeEngine)
            {
                RibbonMenu menu = new RibbonMenu("Align");
                RibbonItemCollection items = menu.Items;
                RibbonButton button7 = new RibbonButton("Left");
                button7.CommandParameter = (AlignCommand)AlignCommand.Left;
                items.Add(button7);
                RibbonButton button8 = new RibbonButton("Center");
                button8.CommandParameter = (AlignCommand)AlignCommand.Center;
                items.Add(button8);
                RibbonButton button9 = new RibbonButton("Right");
                button9.CommandParameter = (AlignCommand)AlignCommand.Right;
                items.Add(button9);
                items.AddSeparator();
                RibbonButton button10 = new RibbonButton("Top");
                button10.CommandParameter = (AlignCommand)AlignCommand.Top;
                items.Add(button10);
                RibbonButton button11 = new RibbonButton("Middle");
                button11.CommandParameter = (AlignCommand)AlignCommand.Middle;
                items.Add(button11);
                RibbonButton button12 = new RibbonButton("Bottom");
                button12.CommandParameter = (AlignCommand)AlignCommand.Bottom;
                items.Add(button12);
                items.AddSeparator();
                RibbonButton button13 = new RibbonButton("DistributeHorizontally");
                items.Add(button13);
                RibbonButton button14 = new RibbonButton("DistributeVertically");
                items.Add(button14);
                items.AddSeparator();
                // This toggle uses the same ToggleGridlines command as the single gridlines check
                // box in Sheet Options.
                RibbonButton button15 = new RibbonToggleButton("ViewGridlines");
                button15.CommandName = "ToggleGridlines";
                items.Add(button15);
                menu.NativeMenu.DropDown += new EventHandler(this.UpdateAlignAndGridItems);
                // All eight align and distribute buttons share AlignShape. The six align buttons
                // pass an AlignCommand. The two distribute buttons pass a bool, true for
                // horizontal and false for vertical.
                button14.CommandName = button13.CommandName = button12.CommandName = button11.CommandName = button10.CommandName = button9.CommandName = button8.CommandName = button7.CommandName = "AlignShape";
                button13.CommandParameter = true;
                button14.CommandParameter = false;
                RibbonMenu menu2 = new RibbonMenu("Group");
                menu2.IconSet.AddAll(RibbonResourceManager.RibbonIcons.ArrangeGroup);
                items = menu2.Items;
                RibbonButton button16 = new RibbonButton("Group");
                button16.LargeIcon = false;
                items.Add(button16);
                RibbonButton button17 = new RibbonButton("Regroup");
                items.Add(button17);
                items.AddSeparator();
                RibbonButton button18 = new RibbonButton("Ungroup");
                button18.LargeIcon = false;
                // Only the Ungroup entry is given its own small icon; the other entries rely on
                // the menu's icon set.
                button18.IconSet.AddBySize(RibbonResourceManager.RibbonIcons.UngroupShapes, RibbonIconItem.SmallIconSize);
                items.Add(button18);
                // The Group menu itself and its first entry share GroupShape. Ungroup and Regroup
                // have their own commands.
                menu2.CommandName = button16.CommandName = "GroupShape";
                button18.CommandName = "UngroupShape";
                button17.CommandName = "RegroupShape";
                RibbonMenu menu3 = new RibbonMenu("Rotate");
                items = menu3.Items;
                RibbonButton button19 = new RibbonButton("RotateRight90");
                items.Add(button19);
                RibbonButton button20 = new RibbonButton("RotateLeft90");
                RibbonButton button21 = new RibbonButton("FlipVertical");
                RibbonButton button22 = new RibbonButton("FlipHorizontal");
                items.Add(button20);
                items.Add(button21);
                items.Add(button22);
                button22.CommandName = button21.CommandName = button20.CommandName = button19.CommandName = "RotateShape";
                button19.CommandParameter = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.RotateRight90;
                button20.CommandParameter = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.RotateLeft90;
                button21.CommandParameter = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.FlipVertical;
                button22.CommandParameter = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.FlipHorizontal;
                // The three menus go into the group after the z-order split buttons, so they
                // appear after them.
                items = a.Items;
                items.Add(menu);
                items.Add(menu2);
                items.Add(menu3);
            }
        }

        /// <summary>
        /// Builds the check boxes for gridlines and headings. With Excel-compatible printing, one
        /// check box covers each of gridlines and headings. Otherwise, rows and columns, or
        /// vertical and horizontal lines, get separate toggles. The print check boxes are added in
        /// both modes.
        /// </summary>
        private void AddSheetOptionsGroup(RibbonTab a, ComponentResourceManager b)
        {
            RibbonGroup group = new RibbonGroup("SheetOptions");
            RibbonItemCollection items = group.Items;
            RibbonLabel label = new RibbonLabel("GridlinesLabel");
            items.Add(label);
            if (this.spreadControl.Features.ExcelCompatiblePrinting)
            {
                RibbonCheckBox box = new RibbonCheckBox("ViewGridlines");
                box.CommandName = "ToggleGridlines";
                items.Add(box);
            }
            else
            {
                RibbonCheckBox box2 = new RibbonCheckBox("ViewVerticalGridlines");
                RibbonCheckBox box3 = new RibbonCheckBox("ViewHorizontalGridlines");
                box2.CommandName = "ToggleVerticalGridlines";
                box3.CommandName = "ToggleHorizontalGridlines";
                items.Add(box2);
                items.Add(box3);
            }
            RibbonCheckBox item = new RibbonCheckBox("PrintGridlines");
            item.CommandName = "PrintGridlines";
            items.Add(item);
            items.AddSeparator();
            RibbonLabel label2 = new RibbonLabel("HeadingsLabel");
            items.Add(label2);
            if (this.spreadControl.Features.ExcelCompatiblePrinting)
            {
                RibbonCheckBox box4 = new RibbonCheckBox("ViewHeadings");
                box4.CommandName = "ToggleHeadings";
                items.Add(box4);
            }
            else
            {
                RibbonCheckBox box5 = new RibbonCheckBox("ViewHeadingsRow");
                RibbonCheckBox box6 = new RibbonCheckBox("ViewHeadingsColumn");
                box5.CommandName = "ToggleRowHeadings";
                box6.CommandName = "ToggleColumnHeadings";
                items.Add(box5);
                items.Add(box6);
            }
            RibbonCheckBox box7 = new RibbonCheckBox("PrintHeadings");
            items.Add(box7);
            // The launcher opens the page setup dialog on its Sheet tab.
            group.HasLauncherButton = true;
            group.NativeGroup.DialogLauncherClick += new EventHandler(this.OnSheetOptionsLauncherClick);
            a.Groups.Add(group);
        }

        private void OnSheetOptionsLauncherClick(object a, EventArgs b)
        {
            this.ExecuteCommand(BuiltInCommands.PageSetup, FarPoint.Win.Spread.PageSetup.PageSetupTab.Sheet);
        }

        /// <summary>
        /// Fills the width and height combos with page counts and adds a scale percentage box. Both
        /// combos send the chosen count as an int parameter.
        /// </summary>
        private void AddScaleToFitGroup(RibbonTab a, RibbonResourceManager b)
        {
            RibbonGroup group = new RibbonGroup("ScaleToFit");
            RibbonComboBox box = new RibbonComboBox("ScaleToFitWidth");
            box.MenuOpenOnKeyDown = true;
            box.MaxDropDownItems = 11;
            ((RibbonIconItem)box).LargeIcon = false;
            RibbonComboBox box2 = new RibbonComboBox("ScaleToFitHeight");
            box2.MenuOpenOnKeyDown = true;
            box2.MaxDropDownItems = 11;
            ((RibbonIconItem)box2).LargeIcon = false;
            string str = b.GetString("PageLayout.ScaleToFit.Automatic");
            string str2 = b.GetString("PageLayout.ScaleToFit.OnePage");
            string str3 = b.GetString("PageLayout.ScaleToFit.MoreThanOnePage");
            RibbonItemCollection items = box.Items;
            RibbonItemCollection items2 = box2.Items;
            // Items 0 to 9 go to both combos. 0 shows the Automatic text and 1 the one-page text.
            // From 2 on, the count is formatted into the many-pages pattern; for i = 4,
            // string.Format puts 4 into the pattern's placeholder.
            for (int i = 0; i <= 9; i++)
            {
                string text;
                if (i == 0)
                {
                    text = str;
                }
                else if (i == 1)
                {
                    text = str2;
                }
                else
                {
                    text = string.Format(str3, i);
                }
                string str5 = text;
                RibbonButton button = new RibbonButton();
                button.CommandParameter = i;
                button.Text = str5;
                items.Add(button);
                // A new button is created for the height combo rather than adding the same
                // instance to both collections.
                button = new RibbonButton();
                button.CommandParameter = i;
                button.Text = str5;
                items2.Add(button);
            }
            string str6 = b.GetString("PageLayout.ScaleToFit.MorePages");
            RibbonButton button2 = new RibbonButton("MorePages");
            button2.CommandName = "PageSetup";
            button2.CommandParameter = FarPoint.Win.Spread.PageSetup.PageSetupTab.Page;
            button2.Text = str6;
            // Only the width combo's More Pages entry gets the icon set; the height combo's entry,
            // built next, does not.
            button2.IconSet.AddAll(RibbonResourceManager.RibbonIcons.ScaleToFitHeightMorePages);
            // More Pages goes into the combo's menu items, not its item list. It opens the
            // dialog's Page tab instead of sending a page count.
            box.MenuItems.Add(button2);
            button2 = new RibbonButton("MorePages");
            button2.CommandName = "PageSetup";
            button2.CommandParameter = FarPoint.Win.Spread.PageSetup.PageSetupTab.Page;
            button2.Text = str6;
            box2.MenuItems.Add(button2);
            RibbonNumericBox box3 = new RibbonNumericBox("ScaleToFitScale");
            // The value is a fraction shown as a percent. The limits 0.1 to 4 with step 0.05
            // appear as 10% to 400% in 5% steps.
            box3.NativeNumericBox.StandardFormat = RibbonNumberFormat.Percent;
            box3.NativeNumericBox.PrepareNumberFormat += new EventHandler<PrepareNumberFormatEventArgs>(this.OnPrepareNumberFormat);
            box3.NativeNumericBox.Minimum = 0.1M;
            box3.NativeNumericBox.Maximum = 4M;
            box3.NativeNumericBox.Increment = 0.05M;
            box3.LargeIcon = false;
            items = group.Items;
            items.Add(box);
            items.Add(box2);
            items.Add(box3);
            group.HasLauncherButton = true;
            group.NativeGroup.DialogLauncherClick += new EventHandler(this.OnScaleLauncherClick);
            a.Groups.Add(group);
        }

        /// <summary>
        /// Drops decimal digits from the percent display, so a value of 0.85 shows as 85% rather
        /// than with a fractional part.
        /// </summary>
        private void OnPrepareNumberFormat(object sender, PrepareNumberFormatEventArgs e)
        {
            e.NumberFormat.PercentDecimalDigits = 0;
        }

        private void OnScaleLauncherClick(object a, EventArgs b)
        {
            this.ExecuteCommand(BuiltInCommands.PageSetup, FarPoint.Win.Spread.PageSetup.PageSetupTab.Page);
        }

        /// <summary>
        /// Builds the margin, orientation and paper size galleries and the print area and page
        /// break menus. It also adds the Background and Print Titles buttons. The galleries show
        /// one collapsed item, are owner drawn, and sync their selection when they drop down.
        /// </summary>
        private void AddPageSetupGroup(RibbonTab a, RibbonResourceManager b)
        {
            RibbonGroup group = new RibbonGroup("PageSetup");
            RibbonGallery gallery = new RibbonGallery("Margins");
            gallery.CommandName = "Margin";
            gallery.GripHandleVisible = false;
            ((RibbonIconItem)gallery).UseSameIconAsParent = true;
            ((RibbonIconItem)gallery).SmallIcon = false;
            gallery.Expanded = false;
            gallery.ItemSize = new Size(260, 0x55);
            gallery.VisibleItems = 1;
            gallery.NativeGallery.OwnerDraw = true;
            gallery.NativeGallery.DrawItem += new EventHandler<C1.Win.Ribbon.DrawItemEventArgs>(this.DrawPageMarginsPreview);
            gallery.NativeGallery.DropDown += new EventHandler(this.OnMarginGalleryDropDown);
            RibbonGalleryItemCollection items = gallery.Items;
            RibbonGalleryItem item = new RibbonGalleryItem("LastCustomSetting");
            item.CommandName = "Margin";
            // The margin presets are told apart by an int parameter: 1 for the last custom
            // setting, 2 Normal, 3 Wide and 4 Narrow.
            item.CommandParameter = (int)1;
            item.IconSet.AddAll(RibbonResourceManager.RibbonIcons.LastCustomMargins);
            RibbonGalleryItem item2 = new RibbonGalleryItem("Normal");
            item2.CommandName = "Margin";
            item2.CommandParameter = (int)2;
            ((RibbonIconItem)item2).UseSameIconAsParent = true;
            RibbonGalleryItem item3 = new RibbonGalleryItem("Wide");
            item3.CommandName = "Margin";
            item3.CommandParameter = (int)3;
            RibbonGalleryItem item4 = new RibbonGalleryItem("Narrow");
            item4.CommandName = "Margin";
            item4.CommandParameter = (int)4;
            items.Add(item);
            items.Add(item2);
            items.Add(item3);
            items.Add(item4);
            // Runs after all four presets are added, so each gets a large icon with the image
            // before the text.
            foreach (RibbonGalleryItem item5 in gallery.Items)
            {
                ((RibbonIconItem)item5).SmallIcon = false;
                item5.GalleryItemTextImageRelation = GalleryItemTextImageRelation.ImageBeforeText;
            }
            RibbonButton button = new RibbonButton("CustomMargins");
            button.CommandName = "PageSetup";
            button.CommandParameter = FarPoint.Win.Spread.PageSetup.PageSetupTab.Margin;
            // Custom Margins sits in the gallery's menu and opens the dialog's Margin tab.
            gallery.MenuItems.Add(button);
            RibbonGallery gallery2 = new RibbonGallery("Orientation");
            gallery2.CommandName = "PageOrientation";
            gallery2.VisibleItems = 1;
            gallery2.Expanded = false;
            ((RibbonIconItem)gallery2).SmallIcon = false;
            gallery2.ItemSize = new Size(0x7d, 0x30);
            gallery2.GripHandleVisible = false;
            gallery2.NativeGallery.OwnerDraw = true;
            gallery2.NativeGallery.DrawItem += new EventHandler<C1.Win.Ribbon.DrawItemEventArgs>(this.DrawOrientationItem);
            gallery2.NativeGallery.DropDown += new EventHandler(this.SyncOrientationSelection);
            // Portrait is added first and Landscape second. SyncOrientationSelection relies on
            // this order when it selects indexes 0 and 1.
            items = gallery2.Items;
            RibbonGalleryItem item6 = new RibbonGalleryItem("Portrait");
            item6.CommandName = "PageOrientation";
            item6.CommandParameter = PageOrientation.Portrait;
            ((RibbonIconItem)item6).SmallIcon = false;
            RibbonGalleryItem item7 = new RibbonGalleryItem("Landscape");
            item7.CommandName = "PageOrientation";
            item7.CommandParameter = PageOrientation.Landscape;
            ((RibbonIconItem)item7).SmallIcon = false;
            items.Add(item6);
            items.Add(item7);
            RibbonGallery gallery3 = new RibbonGallery("PaperSize");
            gallery3.VisibleItems = 1;
            gallery3.Expanded = false;
            gallery3.GripHandleVisible = false;
            ((RibbonIconItem)gallery3).SmallIcon = false;
            gallery3.ItemSize = new Size(0xb9, 0x30);
            gallery3.NativeGallery.OwnerDraw = true;
            gallery3.NativeGallery.DrawItem += new EventHandler<C1.Win.Ribbon.DrawItemEventArgs>(this.DrawPaperSizeItem);
            gallery3.NativeGallery.DropDown += new EventHandler(this.SyncPaperSizeSelection);
            items = gallery3.Items;
            // Only sizes the system can map to a System.Drawing paper size become items, so the
            // gallery may hold fewer than these eleven.
            foreach (PaperSize size in new PaperSize[] { PaperSize.PaperLetter, PaperSize.PaperLegal, PaperSize.PaperStatement, PaperSize.PaperExecutive, PaperSize.PaperA4, PaperSize.PaperA5, PaperSize.PaperB5, PaperSize.PaperEnvelope10, PaperSize.PaperEnvelopeDL, PaperSize.PaperEnvelopeC5, PaperSize.PaperEnvelopeMonarch })
            {
                System.Drawing.Printing.PaperSize systemPaperSize = PrintInfo.GetSystemPaperSize(size);
                if (systemPaperSize != null)
                {
                    RibbonGalleryItem item8 = new RibbonGalleryItem(size.ToString());
                    item8.Text = systemPaperSize.PaperName;
                    ((RibbonItem)item8).TagData = (systemPaperSize.Width / 100.0) + "\" x " + (systemPaperSize.Height / 100.0) + "\"";
                    item8.CommandName = "PaperSize";
                    item8.CommandParameter = size;
                    items.Add(item8);
                }
            }
            RibbonButton button2 = new RibbonButton("MorePaperSizes");
            button2.CommandName = "PageSetup";
            button2.CommandParameter = FarPoint.Win.Spread.PageSetup.PageSetupTab.Page;
            gallery3.MenuItems.Add(button2);
            RibbonMenu menu = new RibbonMenu("PrintArea");
            menu.CommandName = "PrintArea";
            menu.SmallIcon = false;
            RibbonItemCollection items2 = menu.Items;
            RibbonButton button3 = new RibbonButton("SetPrintArea");
            button3.CommandName = "PrintArea";
            // Set and Clear share the PrintArea command and are told apart by true and false.
            button3.CommandParameter = true;
            button3.LargeIcon = false;
            RibbonButton button4 = new RibbonButton("ClearPrintArea");
            button4.CommandName = "PrintArea";
            button4.CommandParameter = false;
            button4.LargeIcon = false;
            items2.Add(button3);
            items2.Add(button4);
            RibbonMenu menu2 = new RibbonMenu("Breaks");
            menu2.CommandName = "PageBreak";
            menu2.SmallIcon = false;
            items2 = menu2.Items;
            // Each break entry has its own command name as well as a distinct int parameter from 1
            // to 3.
            RibbonButton button5 = new RibbonButton("InsertPageBreak");
            button5.CommandName = "PageBreak";
            button5.CommandParameter = 1;
            RibbonButton button6 = new RibbonButton("RemovePageBreak");
            button6.CommandName = "RemovePageBreak";
            button6.CommandParameter = 2;
            RibbonButton button7 = new RibbonButton("ResetAllPageBreaks");
            button7.CommandName = "ResetPageBreak";
            button7.CommandParameter = 3;
            items2.Add(button5);
            items2.Add(button6);
            items2.AddSeparator();
            items2.Add(button7);
            RibbonButton button8 = new RibbonButton("Background");
            button8.SmallIcon = false;
            button8.CommandName = "Background";
            button8.CommandParameter = true;
            RibbonButton button9 = new RibbonButton("PrintTitles");
            button9.SmallIcon = false;
            button9.CommandName = "PageSetup";
            button9.CommandParameter = FarPoint.Win.Spread.PageSetup.PageSetupTab.Sheet;
            items2 = group.Items;
            items2.Add(gallery);
            items2.Add(gallery2);
            items2.Add(gallery3);
            items2.Add(menu);
            items2.Add(menu2);
            items2.Add(button8);
            items2.Add(button9);
            group.HasLauncherButton = true;
            group.NativeGroup.DialogLauncherClick += new EventHandler(this.OpenPageSetup);
            a.Groups.Add(group);
        }

        /// <summary>
        /// Draws a paper size entry. The shared item content is drawn first, then the dimension
        /// text stored in TagData at the returned layout position. For selected entries, a white
        /// square goes under the thumbnail area.
        /// </summary>
        private void DrawPaperSizeItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            Rectangle layout = DrawItemContent(b, 40, 10, true, true, null, -5);
            GalleryItemModel galleryItem = (GalleryItemModel)b.Item;
            RibbonGalleryItem tag = (RibbonGalleryItem)galleryItem.Tag;
            string s = (string)((RibbonItem)tag).TagData;
            TextRenderer.DrawText(b.Graphics, s, b.Font, layout.Location, b.ForeColor, TextFormatFlags.PreserveGraphicsClipping);
            // Scales the 40-unit thumbnail box to the device DPI and centers it vertically. At 144
            // DPI the factor is 1.5, so the box is 60 pixels. In a 72-pixel-high item the offset
            // is (72 - 60) / 2 = 6.
            float num = b.Graphics.DpiX / 96F;
            Rectangle bounds = b.Bounds;
            int num2 = (int)Math.Round(((double)((bounds.Height - (40F * num))) / 2.0), MidpointRounding.AwayFromZero);
            int num3 = (int)Math.Round((double)(40F * num), MidpointRounding.AwayFromZero);
            if (galleryItem.Selected)
            {
                b.Graphics.FillRectangle(System.Drawing.Brushes.White, b.Bounds.X + num2, b.Bounds.Y + num2, num3, num3);
            }
            PaperSize commandParameter = (PaperSize)tag.CommandParameter;
            // Only the listed sizes get a thumbnail. Statement, B5 and the envelope entries from
            // the gallery are drawn with text only.
            switch (commandParameter)
            {
                case PaperSize.PaperLetter:
                case PaperSize.PaperTabloid:
                case PaperSize.PaperLegal:
                case PaperSize.PaperExecutive:
                case PaperSize.PaperA3:
                case PaperSize.PaperA4:
                case PaperSize.PaperA5:
                    this.DrawPaperSizeThumbnail(b, num3, num2, commandParameter);
                    break;

                default:
                    break;
            }
        }

        /// <summary>
        /// Selects the gallery entry whose paper size matches the active sheet's page setup.
        /// Clearing the selection first means a size with no matching entry leaves nothing
        /// selected.
        /// </summary>
        private void SyncPaperSizeSelection(object a, EventArgs b)
        {
            RibbonGallery2 window = a as RibbonGallery2;
            this.IsUpdatingState = true;
            IPageSetup pageSetup = this.ActiveWorksheet.PageSetup;
            int num = 0;
            window.SelectedIndex = -1;
            foreach (GalleryItemModel galleryItem in window.Items)
            {
                RibbonGalleryItem tag = (RibbonGalleryItem)galleryItem.Tag;
                object commandParameter = tag.CommandParameter;
                if (commandParameter is PaperSize)
                {
                    PaperSize paperSize = (PaperSize)commandParameter;
                    if (paperSize == pageSetup.PaperSize)
                    {
                        window.SelectedIndex = num;
                        break;
                    }
                }
                // The index counts every item, including any whose parameter is not a paper size,
                // so it stays aligned with the gallery's item positions.
                num++;
            }
            this.IsUpdatingState = false;
        }

        /// <summary>
        /// Draws a page outline in proportion to the paper's size. The size at 96 DPI is scaled by
        /// the device factor and divided by 48, then centered inside the b-sized square at offset
        /// c. If the helper gives 816 by 1056 for Letter, the outline at 96 DPI is 17 by 22.
        /// </summary>
        private void DrawPaperSizeThumbnail(C1.Win.Ribbon.DrawItemEventArgs a, int b, int c, PaperSize d)
        {
            GrapeCity.Drawing.Size paperSize = UIHelper.GetPaperSize(d, 96);
            float num = a.Graphics.DpiX / 96F;
            float num2 = 48F;
            int num3 = (int)Math.Round((double)((paperSize.Width * num) / num2), MidpointRounding.AwayFromZero);
            int num4 = (int)Math.Round((double)((paperSize.Height * num) / num2), MidpointRounding.AwayFromZero);
            int x = a.Bounds.X + ((int)Math.Round((((b - num3) / 2.0) + c), MidpointRounding.AwayFromZero));
            int y = a.Bounds.Y + ((int)Math.Round((((b - num4) / 2.0) + c), MidpointRounding.AwayFromZero));
            Pen pen = new Pen(Color.FromArgb(BorderColor));
            SolidBrush brush = new SolidBrush(Color.FromArgb(-328966));
            a.Graphics.FillRectangle(brush, x, y, num3, num4);
            a.Graphics.DrawRectangle(pen, x, y, num3, num4);
            // The pen and brush are created on each draw and released here, after both shapes are
            // painted.
            brush.Dispose();
            pen.Dispose();
        }

        /// <summary>
        /// Orientation items use the shared content drawing only. The returned layout is not
        /// needed, since no extra text is drawn.
        /// </summary>
        private void DrawOrientationItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            this.DrawItemContent(b, 40, 10, true, false, null, -5);
        }

        /// <summary>
        /// Selects Portrait (index 0) or Landscape (index 1) to match the active sheet. Orientation
        /// values not handled below leave the current selection as it is.
        /// </summary>
        private void SyncOrientationSelection(object a, EventArgs b)
        {
            RibbonGallery2 window = a as RibbonGallery2;
            this.IsUpdatingState = true;
            Worksheet activeSheet = this.ActiveWorksheet;
            IPageSetup pageSetup = activeSheet.PageSetup;
            switch (pageSetup.Orientation)
            {
                case PageOrientation.Portrait:
                    window.SelectedIndex = 0;
                    break;

                case PageOrientation.Landscape:
                    window.SelectedIndex = 1;
                    break;

                case PageOrientation.Auto:
                    // Auto shows Portrait only when the printer default is not landscape and the
                    // sheet is not a chart sheet. Chart sheets always show Landscape here.
                    window.SelectedIndex = (!this.IsLandscapeDefault && (((ISheet)activeSheet).Type != WorksheetType.Chart)) ? 0 : 1;
                    break;
            }
            this.IsUpdatingState = false;
        }
    }
}
