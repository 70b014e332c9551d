/*
 * Paints a theme-colour ribbon button and keeps the Page Layout ribbon tab in step with the active
 * sheet, and runs the tab's shape and scaling commands. UpdatePageLayoutTab is the single entry
 * for state changes: it picks the group updaters by the kind of state event args it receives and
 * brackets them with IsUpdatingState. The Arrange-related updaters and the shape commands all read
 * the same selection through GetProcessingDrawingObjects, which may be null. When that yields
 * nothing or the enhanced shape engine is off, they fall back to the older windowless drawing
 * container. ExecuteScaleToFit writes page setup values and then calls UpdateScaleToFitGroup
 * directly to refresh the controls it touched.
 */
namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    using System;
    using System.ComponentModel.Design.Serialization;
    using System.Resources;
    using System.Windows.Forms;

    using RalraNo = FarPoint.Win.Spread.RalraNo;
    using SheetView = FarPoint.Win.Spread.SheetView;

    using Theme = GrapeCity.Core.Theme;

    public partial class RibbonBar
        : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        #region Drawing
        /// <summary>
        /// Draws the button icon: a page with a folded corner on an accent-coloured L-shaped
        /// backdrop, six accent swatches, and an "Aa" sample in the theme minor font. When
        /// colorSelected is true, three horizontal bars are drawn beside the sample. Every size is
        /// designed for a 64-pixel-wide button at 96 DPI and scaled from there.
        /// </summary>
        private void DrawSplitColorButton(System.Drawing.Graphics graphics, System.Drawing.Rectangle rect, System.Windows.Forms.DrawItemState state, System.Drawing.Font font, System.Drawing.Color fore, GrapeCity.Core.Theme theme, bool colorSelected)
        {
            var workbook = (Workbook)this.spreadControl.AsWorkbook();
            // dpix is 1 at 96 DPI and 1.5 at 144 DPI, so each design size is multiplied by it.
            var dpix = graphics.DpiX / 96;
            // Horizontal scale against the 64-pixel design: a 64-wide rect at 96 DPI gives 1, and
            // a 96-wide rect at 144 DPI also gives 1 (96 / (64 * 1.5)). ratioHeight does the same
            // for height but only sizes the swatches.
            var ratio = rect.Width / (64f * dpix);
            var ratioHeight = rect.Height / (64f * dpix);
            // The accent brush made here fills the backdrop and is then reused for the first
            // swatch in the loop below, which is why the loop only builds a brush when it finds
            // none.
            var color = System.Drawing.Color.FromArgb(theme.GetRenderColor(workbook, GrapeCity.Core.SchemeColor.CreateThemeColor(GrapeCity.Core.SchemeThemeColors.Accent1), ((Color)(default(Color)))).ToArgb());
            var brush = new System.Drawing.SolidBrush(color);
            var rectf = (System.Drawing.RectangleF)rect;

            // This border pen is used for the outer frame and every page outline line, and is
            // disposed once the outline is done.
            var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(-10326911), 1);
            graphics.DrawRectangle(pen, new System.Drawing.Rectangle((int)rectf.X, (int)rectf.Y, (int)(rectf.Width - 1), (int)(rectf.Height - 1)));

            // The frame inset grows from one to two pixels at 150% scaling and above, so the
            // outline stays clear of the border.
            var corner = dpix >= 1.5 ? 2 : 1;
            rectf.Inflate(-corner, -corner);

            // At ratio 1 and 96 DPI: fold size 8, right strip 13, top band 21 wide. At 144 DPI the
            // strip becomes round(19.5) = 20, rounded away from zero.
            var dogearBottom = 8f * dpix * ratio;
            var dogearLeft = (int)System.Math.Round(13f * dpix * ratio, System.MidpointRounding.AwayFromZero);
            var dogearRight = dogearLeft + dogearBottom;
            graphics.FillRectangle(brush, new System.Drawing.RectangleF(rectf.Right - dogearRight, rectf.Y, dogearRight, dogearBottom));
            graphics.FillRectangle(brush, new System.Drawing.RectangleF(rectf.Right - dogearLeft, rectf.Y + dogearBottom, dogearLeft, rectf.Height - dogearBottom));
            // The page now covers only the area left of the accent strip; every later position is
            // measured from this narrowed rectangle.
            rectf.Width -= dogearLeft;

            // The fold is a right triangle whose legs equal dogearBottom, cut from the page's
            // top-right corner. The half-pixel offsets put the one-pixel pen lines on pixel
            // centres inside the page.
            var dogearX = rectf.Right - dogearBottom;
            var dogearY = rectf.Y + dogearBottom - 0.5f;
            var rectY = rectf.Y + 0.5f;
            var rectX = rectf.X + 0.5f;
            var rectRight = rectf.Right - 0.5f;
            var rectBottom = rectf.Bottom - 0.5f;

            // The white triangle covers the accent band where the fold overlaps it. The seven
            // lines then trace the top edge up to the fold, the fold's three sides, and the right,
            // bottom and left edges.
            graphics.FillPolygon(System.Drawing.Brushes.White, new System.Drawing.PointF[] { new System.Drawing.PointF(dogearX, rectf.Y), new System.Drawing.PointF(dogearX, dogearY), new System.Drawing.PointF(rectRight, dogearY) });
            graphics.DrawLine(pen, rectf.X, rectY, dogearX, rectY);
            graphics.DrawLine(pen, dogearX, rectf.Y, dogearX, dogearY);
            graphics.DrawLine(pen, dogearX, rectf.Y, rectRight, dogearY);
            graphics.DrawLine(pen, dogearX, dogearY, rectRight, dogearY);
            graphics.DrawLine(pen, rectRight, dogearY, rectRight, rectBottom);
            graphics.DrawLine(pen, rectf.X, rectBottom, rectRight, rectBottom);
            graphics.DrawLine(pen, rectX, rectf.Y, rectX, rectBottom);
            pen.Dispose();

            // At ratio 1 and 96 DPI a swatch is 6 x 5 with a 1-pixel gap.
            var swatchWidth = (int)System.Math.Round(6f * dpix * ratio, System.MidpointRounding.AwayFromZero);
            var swatchHeight = (int)System.Math.Round(5f * dpix * ratioHeight, System.MidpointRounding.AwayFromZero);
            // top is negative, so the Inflate below shrinks the page by three scaled pixels on
            // each side before the swatch row is laid out.
            var top = -(int)System.Math.Round(3f * dpix * ratio, System.MidpointRounding.AwayFromZero);
            var dist = (int)System.Math.Round(1f * dpix * ratio, System.MidpointRounding.AwayFromZero);

            rectf.Inflate(top, top);
            // Centres a row of six swatches with five gaps: at ratio 1 the row is 6*6 + 5*1 = 41
            // pixels wide. It sits one pixel above the shrunken page's bottom.
            rectX = rectf.X + ((rectf.Width - ((swatchWidth * 6) + (dist * 5))) / 2);
            rectY = rectf.Bottom - (swatchHeight + 1);
            var increase = swatchWidth + dist;

            //colors
            for (var key = GrapeCity.Core.SchemeThemeColors.Accent1; key <= GrapeCity.Core.SchemeThemeColors.Accent6; key = (GrapeCity.Core.SchemeThemeColors)((int)key + 1))
            {
                // Only the first pass finds a brush (the Accent1 brush from the top of the
                // method). Later passes build one from the current accent key, and each brush is
                // disposed right after its swatch.
                if (brush == null)
                {
                    color = System.Drawing.Color.FromArgb(theme.GetRenderColor(workbook, GrapeCity.Core.SchemeColor.CreateThemeColor(key), ((Color)(default(Color)))).ToArgb());
                    brush = new System.Drawing.SolidBrush(color);
                }

                graphics.FillRectangle(brush, rectX, rectY, swatchWidth, swatchHeight);
                rectX += increase;
                brush.Dispose();
                brush = null;
            }

            var font2 = GrapeCity.Spreadsheet.Font.Empty;
            // The sample text never goes below 13 points and grows with the button width, e.g. 16
            // points at ratio 1 and 24 at ratio 1.5. The Background1 theme colour is resolved by
            // GetRenderFont below.
            font2.Size = System.Math.Max(16 * ratio, 13);
            font2.Style = FontStyle.Regular;
            font2.Color = GrapeCity.Spreadsheet.Color.FromThemeColor(GrapeCity.Core.ThemeColors.Background1, 0d);
            font2.ThemeFont = ThemeFont.Minor;

            // Resolves the minor theme font and colour against the workbook theme in place, so
            // font2 holds concrete values before it is measured and drawn.
            theme.GetRenderFont(workbook, ref font2);

            var gr = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(graphics, 0);

            var winFont = gr.GetWindowsFont(font2);
            // The ascent lets the text be positioned by its baseline: y plus ascent is where the
            // glyphs sit. The native font is needed only for this metric and is released at once.
            var ascent = winFont.GetOutlineTextMetric().otmTextMetrics.tmAscent;

            winFont.Dispose();

            var txt = FormatResult.Create("Aa", DisplayValueStyle.Text);
            var surface = gr.CreateDrawingSurface(workbook);
            var paintingData = GrapeCity.Native.WindowsGraphics.TextPaintingData.Create(workbook, surface, ref font2);
            // The measured "Aa" size sets the width of the text rectangle and, when colorSelected
            // is set, how far the shortened third bar is pushed right.
            var size = gr.MeasureText(workbook, ref txt, new GrapeCity.Drawing.SizeInt((int)rectf.Width, (int)rectf.Height), ref paintingData);

            // Bar thickness is 2 pixels at 96 DPI, and bars repeat every doubleTextBarHeight (4
            // pixels), leaving a one-bar gap between them.
            var textBarHeight = (int)System.Math.Round(2f * dpix, System.MidpointRounding.AwayFromZero);
            var doubleTextBarHeight = textBarHeight << 1;


            var left = (int)System.Math.Round(rectf.X, System.MidpointRounding.AwayFromZero);


            // Lifts the text baseline reference above the swatches. With top = -3 the integer
            // division gives -9/2 = -4, so at 96 DPI rectY moves up 4 + 4 = 8 pixels.
            rectY += (top * 3 / 2) - doubleTextBarHeight;

            var y = 0;
            if (colorSelected)
            {
                // The baseline falls one pixel above the second bar. The text therefore occupies
                // the row of the third bar, which is why that bar starts after the text.
                y = (int)rectY - doubleTextBarHeight - (ascent + 1);
                var lineWidth = (int)rectf.Width;
                brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(-2434342));
                graphics.FillRectangle(brush, left, rectY, lineWidth, textBarHeight);
                rectY -= doubleTextBarHeight;
                graphics.FillRectangle(brush, left, rectY, lineWidth, textBarHeight);
                rectY -= doubleTextBarHeight;
                var inflate = (int)System.Math.Round(1f * dpix, System.MidpointRounding.AwayFromZero);
                // The third bar begins one scaled pixel past the sample's measured width, leaving
                // a small gap between "Aa" and the bar.
                increase = size.Width + inflate;
                graphics.FillRectangle(brush, left + increase, rectY, lineWidth - increase, textBarHeight);
                brush.Dispose();
            }
            else
            {
                // Without bars, the baseline is placed one pixel above the bottom of the first
                // bar's position.
                y = (int)rectY + textBarHeight - (ascent + 1);
            }

            // The rectangle is built from its left, top, right and bottom edges, using the
            // measured text size.
            var rect2 = new GrapeCity.Drawing.Rect(left, y, left + size.Width, y + size.Height);
            gr.DrawText(workbook, ref txt, ref rect2, ref paintingData);
            gr.Dispose();
        }
        #endregion
        #region Events
        /// <summary>
        /// Refreshes the Page Layout tab for one state change. An unselected tab is only marked
        /// stale through its RibbonTab tag and is not refreshed now. With no active sheet the tab
        /// is disabled. Otherwise the event args type chooses which groups to refresh, and plain
        /// StateEventArgs refresh every group only when RefreshAll is set.
        /// </summary>
        private void UpdatePageLayoutTab(GrapeCity.Spreadsheet.UI.StateEventArgs e)
        {
            var tab = this.FindTabContainer(RibbonTabType.PageLayout, true);
            if (!tab.Selected)
            {
                ((RibbonTab)tab.Tag).InvalidateState();
                return;
            }

            SheetView sheetView = this.spreadControl.ActiveSheet;
            if (sheetView != null)
            {
                tab.Enabled = true;
                // IsUpdatingState stays true while controls are set programmatically and is
                // cleared after the switch. Any early return added inside the switch must also
                // clear it.
                this.IsUpdatingState = true;

                switch (e)
                {
                    case GrapeCity.Spreadsheet.UI.WorkbookStateEventArgs workbookStateEventArgs:
                    {
                        this.UpdateThemeGalleries(workbookStateEventArgs, tab);

                        break;
                    }
                    case GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs worksheetStateEventArgs:
                    {
                        this.UpdatePageSetupGroup(tab, e);
                        this.UpdateScaleToFitGroup(worksheetStateEventArgs, tab);
                        this.UpdateSheetOptionsGroup(worksheetStateEventArgs, tab);
                        // After a worksheet-level refresh, the sheet's current print margins are
                        // stored on the spread control as the last custom margin setting.
                        this.spreadControl.LastPrintMarginCustomSetting = sheetView.PrintInfo.Margin;
                        break;
                    }
                    case GrapeCity.Spreadsheet.UI.ShapeStateEventArgs:
                    {
                        this.UpdateArrangeGroup(tab, null);

                        break;
                    }
                    default:
                    {
                        if (e.RefreshAll)
                        {
                            this.UpdatePageSetupGroup(tab, e);
                            this.UpdateThemeGalleries(GrapeCity.Spreadsheet.UI.WorkbookStateEventArgs.FullUpdateEventArgs, tab);
                            this.UpdateScaleToFitGroup(GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs.FullUpdateEventArgs, tab);
                            this.UpdateSheetOptionsGroup(GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs.FullUpdateEventArgs, tab);
                            this.UpdateArrangeGroup(tab, null);
                        }

                        break;
                    }
                }

                this.IsUpdatingState = false;

                return;
            }

            tab.Enabled = false;
        }

        /// <summary>
        /// Enables or checks the items of an Align/Grid drop-down each time its handler runs, based
        /// on the shapes currently being processed. Aligning needs at least two shapes and
        /// distributing needs at least three. A null selection disables both.
        /// </summary>
        private void UpdateAlignAndGridItems(System.Object sender, System.EventArgs e)
        {
            var collection = ((DropDownBase)sender).Items;
            SheetView sheetView = this.spreadControl.ActiveSheet;

            Worksheet worksheet = this.ActiveWorksheet;
            var shapes = worksheet.Drawing.GetProcessingDrawingObjects();

            for (int i = 0, count = collection.Count; i < count; i++)
            {
                RibbonItem2 button = collection[i];
                switch (button.Name)
                {
                    case "Left":
                    case "Center":
                    case "Middle":
                    case "Bottom":
                    case "Right":
                    case "Top":
                    {
                        SetItemEnabled(button, shapes is not null && shapes.Length > 1);
                        break;
                    }

                    case "DistributeHorizontally":
                    case "DistributeVertically":
                    {
                        SetItemEnabled(button, shapes is not null && shapes.Length > 2);
                        break;
                    }

                    case "ViewGridlines":
                    {
                        // Here the item is checked when either gridline direction is shown. The
                        // Sheet Options group's combined checkbox requires both.
                        SetItemChecked(button, sheetView.VerticalGridLine.Type != FarPoint.Win.Spread.GridLineType.None || sheetView.HorizontalGridLine.Type != FarPoint.Win.Spread.GridLineType.None);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Enables the Page Setup items and toggles the Background button between its add and
        /// delete forms. PrintArea, PrintTitles and Breaks follow HasSelection only. Background
        /// falls through to the protection-based enabled flag. Every other item is left untouched
        /// by the default case's continue.
        /// </summary>
        private void UpdatePageSetupGroup(RibbonTabItem tab, GrapeCity.Spreadsheet.UI.StateEventArgs e = null)
        {
            int index = tab.Groups.IndexOf("PageSetup");
            if (index == -1)
            {
                return;
            }

            global::RibbonGroup2 group = tab.Groups[index];

            Worksheet worksheet = this.ActiveWorksheet;

            // Layout editing stays possible on a protected sheet when AllowEditing or
            // CanEditLayout is set.
            bool enabled = ((worksheet.ProtectionMode == ProtectionMode.None) || this.AllowEditing || this.CanEditLayout);

            bool hasSheet = this.HasSelection;

            RibbonItemCollection2 collection = group.Items;
            for (int i = 0, count = collection.Count; i < count; i++)
            {
                RibbonItem2 item = collection[i];

                switch (item.Name)
                {
                    case "PrintArea":
                    case "PrintTitles":
                    case "Breaks":
                    {
                        item.Enabled = hasSheet;
                        continue;
                    }
                    case "Background":
                    {
                        // The button text is recomputed only on a full refresh or on worksheet
                        // args that flag a background change. Otherwise control goes straight to
                        // the enable step.
                        if (!e.RefreshAll && (!(e is GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs worksheetStateEventArgs) || !worksheetStateEventArgs.Background))
                        {
                            break;
                        }

                        var resMgr = CreateRibbonResources();

                        var button = (RibbonButton)item.Tag;
                        // CommandParameter holds whether the button currently adds a background
                        // (true) or deletes one (false). Texts and tooltips are reloaded only when
                        // that mode changes, e.g. after an image is set it flips to false and
                        // shows the delete strings.
                        bool newValue = worksheet.BackgroundImage == null;
                        if (newValue != (bool)button.CommandParameter)
                        {
                            button.CommandParameter = newValue;
                            if (newValue)
                            {
                                button.Text = resMgr.GetString("PageLayout.PageSetup.Background.Text");
                                button.ToolTip = resMgr.GetString("PageLayout.PageSetup.Background.ToolTip");
                            }
                            else
                            {
                                button.Text = resMgr.GetString("PageLayout.PageSetup.DeleteBackground.Text");
                                button.ToolTip = resMgr.GetString("PageLayout.PageSetup.DeleteBackground.ToolTip");
                            }
                        }

                        break;
                    }
                    default:
                    {
                        continue;
                    }
                }

                // Reached only by the Background case via break; the continue statements skip this
                // line for all other items.
                item.Enabled = enabled;
            }
        }

        /// <summary>
        /// Updates the Arrange group: the Group menu, Rotate, BringForward/SendBackward and Align
        /// visibility. When no group is passed, the "Arrange" group is looked up on the tab, and
        /// the method returns quietly if the tab has none.
        /// </summary>
        private void UpdateArrangeGroup(RibbonTabItem tab, global::RibbonGroup2 groupArg = null)
        {
            if (groupArg == null)
            {
                int index = tab.Groups.IndexOf("Arrange");
                if (index == -1)
                {
                    return;
                }

                groupArg = tab.Groups[index];
            }

            Worksheet worksheet = this.ActiveWorksheet;

            RibbonItemCollection2 collection = groupArg.Items;
            for (int i = 0, count = collection.Count; i < count; i++)
            {
                RibbonItem2 item = collection[i];

                switch (item.Name)
                {
                    case "Group":
                    {
                        this.GetGroupingState(out var isGroup, out var isUngroup, out var isRegroup);
                        if (!isGroup && !isUngroup && !isRegroup)
                        {
                            SetItemEnabled(item, false);
                            break;
                        }

                        SetItemEnabled(item, true);
                        // The Group entry is a menu whose sub-items Group, Ungroup and Regroup are
                        // enabled one by one from the same three flags that enabled the menu
                        // itself.
                        RibbonItemCollection2 items = ((RibbonMenuItem)item).Items;
                        for (int i2 = 0; i2 < items.Count; i2++)
                        {
                            RibbonItem2 item2 = items[i2];
                            switch (item2.Name)
                            {
                                case "Group":
                                {
                                    this.SetItemEnabled(item2, isGroup);
                                    break;
                                }
                                case "Ungroup":
                                {
                                    this.SetItemEnabled(item2, isUngroup);
                                    break;
                                }
                                case "Regroup":
                                {
                                    this.SetItemEnabled(item2, isRegroup);
                                    break;
                                }
                            }
                        }

                        break;
                    }
                    // Rotate is enabled when at least one processing shape reports CanRotate; the
                    // scan stops at the first one.
                    case "Rotate":
                    {
                        var anyRotatable = false;
                        var rotatableShapes = worksheet.Drawing.GetProcessingDrawingObjects();
                        if (rotatableShapes is null)
                        {
                            SetItemEnabled(item, anyRotatable);
                            break;
                        }
                        for (int j = 0; j < rotatableShapes.Length; j++)
                        {
                            if (rotatableShapes[j].CanRotate)
                            {
                                anyRotatable = true;
                                break;
                            }
                        }
                        SetItemEnabled(item, anyRotatable);
                        break;
                    }
                    // Both z-order items need a selection and more than one shape to move among.
                    // shapeCount is narrowed below to the set the selected object is actually
                    // ordered within.
                    case "BringForward":
                    case "SendBackward":
                    {
                        int shapeCount;
                        int selectedCount;
                        if (this.HasShapeSelection)
                        {
                            GrapeCity.Spreadsheet.Drawing.WorksheetDrawing drawing = worksheet.Drawing;
                            GrapeCity.Spreadsheet.Drawing.ShapeEditingData shapeEditingData = drawing.ShapeEditingData;
                            // While a shape is in transform editing, z-order changes are disabled
                            // outright.
                            if (shapeEditingData != null && shapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Transform)
                            {
                                SetItemEnabled(item, false);
                                break;
                            }

                            GrapeCity.Spreadsheet.Drawing.IShapes shapes = ((IWorksheet)worksheet).Shapes;

                            shapeCount = shapes.Count;
                            selectedCount = drawing.SelectedDrawingObjectCount;
                            // For a single selection the ordering set can be smaller than all
                            // sheet shapes. If a child inside a composite shape is selected, its
                            // siblings form the set.
                            if (selectedCount == 1)
                            {
                                var shape = drawing.SelectedDrawingObjects[0];

                                // On a chart sheet, a composite shape with no selected child
                                // counts as 1, which disables the items.
                                if (((ISheet)worksheet).Type == WorksheetType.Chart)
                                {
                                    if (shape is GrapeCity.Spreadsheet.Drawing.ICompositeShape compositeShape)
                                    {
                                        var childCount = this.GetSelectedChildCount(compositeShape);
                                        if (childCount != -1)
                                        {
                                            shapeCount = childCount;
                                        }
                                        else
                                        {
                                            shapeCount = 1;
                                        }
                                    }
                                    else
                                    {
                                        // Any other selection on a chart sheet is ordered among
                                        // legacy shapes only. Counting stops at 2 because only
                                        // "more than one" matters: with three legacy shapes the
                                        // loop breaks at the second and shapeCount becomes 2.
                                        int legacyCount = 0;
                                        for (int k = 0; k < shapeCount; k++)
                                        {
                                            shape = (GrapeCity.Spreadsheet.Drawing.Shape)shapes[k];
                                            if (shape.IsLegacy)
                                            {
                                                legacyCount += 1;
                                                if (legacyCount > 1)
                                                {
                                                    break;
                                                }
                                            }
                                        }

                                        shapeCount = legacyCount;
                                    }
                                }
                                else if (shape is GrapeCity.Spreadsheet.Drawing.ICompositeShape selectedComposite)
                                {
                                    // On an ordinary worksheet, a composite with no selected child
                                    // keeps the full sheet shape count.
                                    var childCount = this.GetSelectedChildCount(selectedComposite);
                                    if (childCount != -1)
                                    {
                                        shapeCount = childCount;
                                    }
                                }
                            }
                        }
                        else
                        {
                            // Without a shape selection, the older drawing container is used: its
                            // object count, and one selected object when the active windowless
                            // object is a PSShape.
                            shapeCount = this.ActiveSheetView.DrawingContainer.Count;
                            selectedCount = ((this.Spread.ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.PSShape) ? 1 : 0);
                        }

                        // Example: one selected child among three siblings gives 1 > 0 and 3 > 1,
                        // so the item is enabled; a lone shape on the sheet disables it.
                        var enabled = selectedCount > 0 && shapeCount > 1;
                        SetItemEnabled(item, enabled);
                        break;
                    }
                    // Align is shown only on regular worksheets and is hidden, not disabled, on
                    // other sheet types.
                    case "Align":
                    {
                        item.Visible = ((ISheet)worksheet).Type == WorksheetType.Worksheet;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the number of children in the parent of the first selected child, which is that
        /// child's sibling count including itself. Returns -1 when the composite has no selected
        /// child.
        /// </summary>
        private int GetSelectedChildCount(GrapeCity.Spreadsheet.Drawing.ICompositeShape shape)
        {
            if (shape.ContainsSelectedChild())
            {
                GrapeCity.Spreadsheet.Drawing.Shape[] selectedChilds = shape.GetSelectedChilds();
                return ((GrapeCity.Spreadsheet.Drawing.ICompositeShape)selectedChilds[0].Parent).Count;
            }
            return -1;
        }

        /// <summary>
        /// Derives which grouping commands apply to the processing shapes. When there are none, all
        /// three flags are false.
        /// </summary>
        private void GetGroupingState(out System.Boolean isGroup, out System.Boolean isUngroup, out System.Boolean isRegroup)
        {
            Worksheet worksheet = this.ActiveWorksheet;
            var shapes = worksheet.Drawing.GetProcessingDrawingObjects();
            isUngroup = false;
            isRegroup = false;
            if(shapes is null)
            {
                isGroup = false;
                return;
            }
            var count = shapes.Length;
            // Grouping needs at least two shapes; regrouping needs any shape flagged Regroupable.
            isGroup = count > 1;
            for (int i = 0; i < count; i++)
            {
                if (shapes[i].Regroupable)
                {
                    isRegroup = true;
                    break;
                }
            }
            for (int i = 0; i < count; i++)
            {
                // Ungroup applies when a shape is itself a group or sits directly inside one, so
                // selecting one member of a group is enough.
                if (shapes[i] is GrapeCity.Spreadsheet.Drawing.GroupShape
                    || ((GrapeCity.Spreadsheet.Drawing.Shape)shapes[i]).Parent is GrapeCity.Spreadsheet.Drawing.GroupShape)
                {
                    isUngroup = true;
                    break;
                }
            }
        }

        /// <summary>
        /// Applies a z-order command given as a ZOrderCommand parameter. The enhanced engine path
        /// goes through UndoManager, so it can be undone. If that engine is off or nothing is being
        /// processed, the active windowless PSShape is reordered directly in the sheet's
        /// DrawingContainer. Returns false when neither path applies.
        /// </summary>
        private bool ExecuteZOrder(BuiltInCommands commandType, object parameter)
        {
            var cmd = (GrapeCity.Spreadsheet.Drawing.ZOrderCommand)parameter;
            if (this.spreadControl.Features.EnhancedShapeEngine)
            {
                Worksheet worksheet = this.ActiveWorksheet;
                var selectedShapes = worksheet.Drawing.GetProcessingDrawingObjects();
                if (selectedShapes is not null)
                {
                    var cmd1 = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ZOrder(selectedShapes, cmd);
                    return this.spreadControl.UndoManager.Execute(cmd1).Success;
                }
            }
            if (this.spreadControl.ActiveWindowlessObject is FarPoint.Win.Spread.DrawingSpace.PSShape activeWindowlessObject)
            {
                switch (cmd)
                {
                    case GrapeCity.Spreadsheet.Drawing.ZOrderCommand.BringToFront:
                    {
                        this.spreadControl.ActiveSheet.DrawingContainer.BringToFront(activeWindowlessObject);
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ZOrderCommand.BringForward:
                    {
                        this.spreadControl.ActiveSheet.DrawingContainer.BringForward(activeWindowlessObject);
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ZOrderCommand.SendToBack:
                    {
                        this.spreadControl.ActiveSheet.DrawingContainer.SendToBack(activeWindowlessObject);
                        break;
                    }
                    case GrapeCity.Spreadsheet.Drawing.ZOrderCommand.SendBackward:
                    {
                        this.spreadControl.ActiveSheet.DrawingContainer.SendBackward(activeWindowlessObject);
                        break;
                    }
                }
                // Assigning the shape back as the active windowless object keeps it selected after
                // the container has reordered it.
                this.spreadControl.ActiveWindowlessObject = activeWindowlessObject;
                return true;
            }

            return false;
        }

        /// <summary>
        /// Runs one ShapeActionsCommand through the undo manager and returns whether it succeeded.
        /// The control's right-to-left setting is passed with it.
        /// </summary>
        private bool ExecuteShapeAction(GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions action)
        {
            var spread = this.spreadControl;
            Worksheet worksheet = this.ActiveWorksheet;
            var drawing = worksheet.Drawing;
            GrapeCity.Spreadsheet.Drawing.Shape[] array;
            // During transform editing the action targets only the picture being edited, not the
            // wider processing selection.
            if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Transform)
            {
                array = new GrapeCity.Spreadsheet.Drawing.Shape[]
                {
                    drawing.ShapeEditingData.TargetPicture
                };
            }
            else
            {
                array = drawing.GetProcessingDrawingObjects();
            }
            var cmd = new GrapeCity.Spreadsheet.Commands.ShapeActionsCommand(array, action, ((System.Windows.Forms.Control)(object)spread).RightToLeft == System.Windows.Forms.RightToLeft.Yes);
            return spread.UndoManager.Execute(cmd).Success;
        }

        private bool ExecuteGroupAction(BuiltInCommands commandType, object parameter)
        {
            return this.ExecuteShapeAction(GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.Group);
        }

        private bool ExecuteUngroupAction(BuiltInCommands commandType, object parameter)
        {
            return this.ExecuteShapeAction(GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.Ungroup);
        }

        /// <summary>
        /// The default action of this split command is a 180-degree rotation.
        /// </summary>
        private bool ExecuteDefaultShapeAction(BuiltInCommands commandType, object parameter)
        {
            return this.ExecuteShapeAction(GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions.Rotate_180);
        }

        /// <summary>
        /// The parameter must be a ShapeActionsCommand.Actions value; the cast throws for anything
        /// else.
        /// </summary>
        private bool ExecuteShapeActionCommand(BuiltInCommands commandType, object parameter)
        {
            return this.ExecuteShapeAction((GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Actions)parameter);
        }

        /// <summary>
        /// Dispatches on the parameter's type: an AlignCommand aligns the processing shapes, and a
        /// bool distributes them, true meaning horizontally. Both go through the undo manager.
        /// </summary>
        private bool ExecuteAlignOrDistribute(BuiltInCommands commandType, object parameter)
        {
            var spread = this.spreadControl;
            Worksheet worksheet = this.ActiveWorksheet;
            var shapes = worksheet.Drawing.GetProcessingDrawingObjects();
            switch (parameter)
            {
                case GrapeCity.Spreadsheet.Drawing.AlignCommand alignCommand:
                {
                    return spread.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Align(shapes, alignCommand)).Success;
                }
                case bool horizontal:
                {
                    return spread.UndoManager.Execute(GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Distribute(shapes, horizontal)).Success;
                }
            }

            // Any other parameter type leaves the shapes unchanged and reports failure.
            return false;
        }

        /// <summary>
        /// Re-selects the Themes, Colors and Fonts gallery entries that match the workbook's
        /// current theme, then refreshes the theme icons.
        /// </summary>
        private void UpdateThemeGalleries(GrapeCity.Spreadsheet.UI.WorkbookStateEventArgs e, RibbonTabItem tab)
        {
            // Nothing happens unless theme colours or fonts changed. When either did, the Themes
            // gallery is always re-selected, while Colors and Fonts follow their own flags.
            if (e.ThemeColors || e.ThemeFonts)
            {
                int index = tab.Groups.IndexOf("Themes");
                if (index == -1)
                {
                    return;
                }

                GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGallery themesGallery = null;
                GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGallery colorsGallery = null;
                GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonGallery fontsGallery = null;
                Theme theme = this.spreadControl.AsWorkbook().Theme;

                global::RibbonGroup2 group = tab.Groups[index];
                RibbonItemCollection2 collection = group.Items;
                for (int i = 0, count = collection.Count; i < count; i++)
                {
                    RibbonItem2 item = collection[i];
                    switch (item.Name)
                    {
                        case "Themes":
                        {
                            themesGallery = this.SelectGalleryItemByValue(item, theme);
                            break;
                        }
                        case "Colors":
                        {
                            if (!e.ThemeColors)
                            {
                                break;
                            }

                            colorsGallery = this.SelectGalleryItemByValue(item, theme.ColorScheme);
                            break;
                        }
                        case "Fonts":
                        {
                            if (!e.ThemeFonts)
                            {
                                break;
                            }

                            fontsGallery = this.SelectGalleryItemByValue(item, theme.FontScheme);
                            break;
                        }
                    }
                }

                // Galleries that were skipped are passed as null.
                this.SetThemeIcons(themesGallery, colorsGallery, fontsGallery);
            }
        }

        /// <summary>
        /// Refreshes the Scale to Fit group. The group is enabled only on regular worksheets. The
        /// width and height combos, the scale box's enabled state and its value are rewritten only
        /// for the page setup parts the event args flag. Finally the three controls are enabled
        /// according to HasSelection whatever the sheet type.
        /// </summary>
        private void UpdateScaleToFitGroup(GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs e, RibbonTabItem tab)
        {
            int index = tab.Groups.IndexOf("ScaleToFit");

            if (index == -1)
            {
                return;
            }

            global::RibbonGroup2 group = tab.Groups[index];

            Worksheet worksheet = this.ActiveWorksheet;

            bool enabled = ((ISheet)worksheet).Type == WorksheetType.Worksheet;
            group.Enabled = enabled;

            if (enabled)
            {
                GrapeCity.Spreadsheet.Printing.IPageSetup setup = worksheet.PageSetup;

                bool fitToPage = false;

                if (e.FitToPagesWide)
                {
                    // While FitToPages is off, -1 is passed so the combo shows the automatic text
                    // even if a page count is stored.
                    this.SetComboText(group.Items, "ScaleToFitWidth", this.GetScaleToFitText(setup.FitToPages ? setup.FitToPagesWide : -1));
                    fitToPage = true;
                }

                if (e.FitToPagesTall)
                {
                    this.SetComboText(group.Items, "ScaleToFitHeight", this.GetScaleToFitText(setup.FitToPages ? setup.FitToPagesTall : -1));
                    fitToPage = true;
                }

                if (fitToPage)
                {
                    // The scale box is disabled while fitting to a positive page count in either
                    // direction, since fitting then overrides the zoom.
                    bool value = !(setup.FitToPages && (setup.FitToPagesWide > 0 || setup.FitToPagesTall > 0));
                    this.SetNamedItemEnabled(group.Items, "ScaleToFitScale", value, null);
                }

                if (e.Zoom)
                {
                    if (setup.Zoom > 0)
                    {
                        // Zoom is a percentage and the numeric box holds a fraction, e.g. 85
                        // becomes 0.85.
                        this.SetNumericValueByName(group.Items, "ScaleToFitScale", (decimal)setup.Zoom / 100m);
                    }
                    else
                    {
                        // A zero or negative zoom clears the numeric box instead of showing a
                        // number.
                        if (RibbonItemCollection.TryFindByName<RibbonItem2>(group.Items, "ScaleToFitScale", out var ribbonTextBox))
                        {
                            ((C1.Win.Ribbon.RibbonNumericBoxItem)ribbonTextBox).ValueIsNull = true;
                        }
                    }
                }
            }

            // This runs after the group-level flag, so on a non-worksheet the items may be enabled
            // while the group itself stays disabled.
            bool hasSheet = this.HasSelection;

            RibbonItemCollection2 collection = group.Items;
            for (int i = 0, count = collection.Count; i < count; i++)
            {
                RibbonItem2 item = collection[i];

                switch (item.Name)
                {
                    case "ScaleToFitWidth":
                    case "ScaleToFitHeight":
                    case "ScaleToFitScale":
                    {
                        item.Enabled = hasSheet;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Maps a page count to combo text: below 1 gives the automatic text, 1 gives the one-page
        /// text, and larger values are formatted into the multi-page string, e.g. 3.
        /// </summary>
        private string GetScaleToFitText(int value)
        {
            var resMgr = CreateRibbonResources();

            if (value < 1)
            {
                return resMgr.GetString("PageLayout.ScaleToFit.Automatic");
            }

            if (value == 1)
            {
                return resMgr.GetString("PageLayout.ScaleToFit.OnePage");
            }

            return string.Format(resMgr.GetString("PageLayout.ScaleToFit.MoreThanOnePage"), value);
        }

        /// <summary>
        /// Refreshes the Sheet Options checkboxes from the active sheet view and page setup, only
        /// for the parts the event args flag, then enables the combined items according to
        /// HasSelection.
        /// </summary>
        private void UpdateSheetOptionsGroup(GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs e, RibbonTabItem tab)
        {
            int index = tab.Groups.IndexOf("SheetOptions");

            if (index == -1)
            {
                return;
            }

            global::RibbonGroup2 group = tab.Groups[index];

            Worksheet worksheet = this.ActiveWorksheet;

            bool enabled = ((ISheet)worksheet).Type == WorksheetType.Worksheet;
            group.Enabled = enabled;

            if (enabled)
            {
                SheetView sheetView = this.spreadControl.ActiveSheet;
                GrapeCity.Spreadsheet.Printing.IPageSetup setup = worksheet.PageSetup;

                bool vGridLine = sheetView.VerticalGridLine.Type != FarPoint.Win.Spread.GridLineType.None;
                bool hGridLine = sheetView.HorizontalGridLine.Type != FarPoint.Win.Spread.GridLineType.None;
                bool rowHeader = sheetView.RowHeader.Visible;
                bool columnHeader = sheetView.ColumnHeader.Visible;

                // With Excel-compatible printing, view gridlines and headings are single
                // checkboxes checked only when both directions are shown. Otherwise each direction
                // has its own checkbox.
                if (this.spreadControl.Features.ExcelCompatiblePrinting)
                {
                    if (e.VerticalGridlines || e.HorizontalGridlines)
                    {
                        this.SetItemCheckedByName(group.Items, "ViewGridlines", vGridLine && hGridLine);
                    }

                    if (e.HeadingsRow || e.HeadingsColumn)
                    {
                        this.SetItemCheckedByName(group.Items, "ViewHeadings", rowHeader && columnHeader);
                    }
                }
                else
                {
                    if (e.VerticalGridlines)
                    {
                        this.SetItemCheckedByName(group.Items, "ViewVerticalGridlines", vGridLine);
                    }

                    if (e.HorizontalGridlines)
                    {
                        this.SetItemCheckedByName(group.Items, "ViewHorizontalGridlines", hGridLine);
                    }

                    if (e.HeadingsRow)
                    {
                        this.SetItemCheckedByName(group.Items, "ViewHeadingsRow", rowHeader);
                    }

                    if (e.HeadingsColumn)
                    {
                        this.SetItemCheckedByName(group.Items, "ViewHeadingsColumn", columnHeader);
                    }
                }

                // Print options come from the page setup and are updated in both modes.
                if (e.PrintGridlines)
                {
                    this.SetItemCheckedByName(group.Items, "PrintGridlines", setup.PrintGridlines);
                }

                if (e.PrintHeadings)
                {
                    this.SetItemCheckedByName(group.Items, "PrintHeadings", setup.PrintHeadings);
                }
            }

            // Only the combined item names are toggled here, so the separate per-direction
            // checkboxes keep their enabled state.
            bool hasSheet = this.HasSelection;

            RibbonItemCollection2 collection = group.Items;
            for (int i = 0, count = collection.Count; i < count; i++)
            {
                RibbonItem2 item = collection[i];

                switch (item.Name)
                {
                    case "ViewGridlines":
                    case "PrintGridlines":
                    case "ViewHeadings":
                    case "PrintHeadings":
                    {
                        item.Enabled = hasSheet;
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Sets fit-to-pages width or height from an int parameter, recomputes FitToPages, and
        /// refreshes the Scale to Fit group with args that flag only the dimensions changed. Zoom
        /// is not flagged, so the scale value is left as is. Always returns true.
        /// </summary>
        private bool ExecuteScaleToFit(BuiltInCommands commandType, object parameter)
        {
            ISheet worksheet = this.ActiveWorksheet;
            int value = (int)parameter;
            GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs e = new GrapeCity.Spreadsheet.UI.WorksheetStateEventArgs();
            switch (commandType)
            {
                case BuiltInCommands.ScaleToFitWidth:
                {
                    worksheet.PageSetup.FitToPagesWide = value;
                    // When fitting was off, a leftover positive height is reset to -1 so it does
                    // not combine with the new width. Example: tall 2 left over, user picks width
                    // 1, so tall becomes -1 and fitting turns on with width 1 only.
                    if (!worksheet.PageSetup.FitToPages && value > 0 && worksheet.PageSetup.FitToPagesTall > 0)
                    {
                        worksheet.PageSetup.FitToPagesTall = -1;
                        e.FitToPagesTall = true;
                    }
                    e.FitToPagesWide = true;
                    break;
                }
                case BuiltInCommands.ScaleToFitHeight:
                {
                    worksheet.PageSetup.FitToPagesTall = value;
                    if (!worksheet.PageSetup.FitToPages && value > 0 && worksheet.PageSetup.FitToPagesWide > 0)
                    {
                        worksheet.PageSetup.FitToPagesWide = -1;
                        e.FitToPagesWide = true;
                    }
                    e.FitToPagesTall = true;
                    break;
                }
            }

            // Fitting stays on while either dimension is positive. Setting both to values below 1
            // turns it off, which the combos show as automatic.
            worksheet.PageSetup.FitToPages = ((worksheet.PageSetup.FitToPagesWide > 0) || (worksheet.PageSetup.FitToPagesTall > 0));

            var tab = this.FindTabContainer(GrapeCity.Spreadsheet.WinForms.Ribbon.RibbonTabType.PageLayout, true);
            // The tab is looked up again because this runs from a command rather than from a state
            // event.
            this.UpdateScaleToFitGroup(e, tab);

            return true;
        }
        #endregion
    }
}
