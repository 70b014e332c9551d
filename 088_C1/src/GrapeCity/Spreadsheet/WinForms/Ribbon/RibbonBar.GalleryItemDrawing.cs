/*
 * Gives the ribbon its shape-related behaviour: it builds the preview shapes that shadow and
 * gradient galleries paint, and decides whether a fill counts as editable from its colour
 * luminosity. It also refreshes the Shape Format tab's Insert Shapes and Properties groups and
 * runs placement, move, size, edit-point and connector commands, and it builds the Slicer tab.
 * Gallery draw handlers frame an item and pass PaintGalleryShape a factory method that returns a
 * shape and a tag. State comes from one of two places: the control's active windowless object (a
 * PSObject or PSShape), or, when the enhanced shape engine is on, the active worksheet's
 * processing drawing objects. The refresh methods read that state into ribbon controls, and
 * ExecuteShapeCommand writes user choices back to it.
 */
using FarPoint.Win.Spread;
using System;
using System.Drawing;
using System.Windows.Forms;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Commands;
using GrapeCity.Spreadsheet.Drawing;
using PSObject = FarPoint.Win.Spread.DrawingSpace.PSObject;
using PSShape = FarPoint.Win.Spread.DrawingSpace.PSShape;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar 
        : System.Windows.Forms.Control, C1.Win.Ribbon.IC1RibbonHolder
    {
        /// <summary>
        /// Builds a preview shape for one shadow gallery entry, where a.Item1 is the shadow type as
        /// an int. When c is true the shadow of the text font is styled instead of the shape's own
        /// shadow. The returned tag is 0 for text previews and BandedRowsActionId for shape
        /// previews.
        /// </summary>
        private Tuple<Shape, object> CreateShadowShape(Tuple<int, Shape, object> a, Tuple<Shape, double> b, bool c, bool d = false)
        {
            Shape shape = CreatePreviewShape(c, d, new Padding(BandedRowsActionId));
            int item = a.Item1;
            // The c flag picks which shadow object every later assignment in this method goes to.
            IShadowFormat shadow = c ? (shape as IShapeBase).TextFrame.TextRange.Font.Shadow : (shape as IShapeBase).Shadow;
            // A type of 0 means no shadow, so only Visible is set to false and Type is left as
            // CreatePreviewShape made it. Any other value is cast straight to ShadowType.
            if (item != 0) {
                shadow.Type = (ShadowType)item;
                // Type value 40 alone also gets a vertical offset of 10.0. Text previews with a
                // type of 38 or higher are enlarged to font size 32.
                if (item == 40) {
                    shadow.OffsetY = 10.0;
                }
                if (c && item >= 38) {
                    (shape as IShapeBase).TextEffect.FontSize = 32.0;
                }
                shadow.Visible = true;
            } else {
                shadow.Visible = false;
            }
            return new Tuple<Shape, object>(shape, c ? 0 : BandedRowsActionId);
        }

        /// <summary>
        /// Makes a rectangle on PreviewSheet and copies a fill onto it. When c is true the fill
        /// comes from the preview sheet's selected shapes' text font fill, otherwise from their
        /// shape fill. It then applies gradient preset a.Item1 to just that rectangle, and returns
        /// the rectangle with tag 0.
        /// </summary>
        private Tuple<Shape, object> ApplyGradientPreset(Tuple<ShapeActionsCommand.ShapeGradientPreset, Shape, object> a, Tuple<Shape, double> b, bool c)
        {
            Worksheet worksheet = PreviewSheet;
            IShapeRange range = ((IWorksheet)worksheet).Shapes.SelectedShapes;
            Shape shape = WorksheetDrawing.CreateNewShape(AutoShapeType.RectangleShape, worksheet, false);
            int item = (int)a.Item1;
            // The fill is copied before the Gradient command runs, so the preset is applied over
            // whatever fill the rectangle has at that point.
            CopyFillFormat(c ? (range as IShapeBase).TextFrame.TextRange.Font.Fill : (range as IShapeBase).Fill, (shape as IShapeBase).Fill);
            ShapeActionsCommand command = ShapeActionsCommand.Gradient(new Shape[1] { shape }, (ShapeActionsCommand.ShapeGradientPreset)item, false);
            // The command is executed directly with a null workbook rather than through
            // spreadControl.UndoManager, unlike the editing commands in ExecuteShapeCommand.
            command.Execute((Workbook)null);
            return new Tuple<Shape, object>(shape, 0);
        }

        /// <summary>
        /// Fixes c to true so the method fits the two-argument factory form that PaintGalleryShape
        /// receives from DrawTextGradientPresetItem.
        /// </summary>
        private Tuple<Shape, object> ApplyTextGradientPreset(Tuple<ShapeActionsCommand.ShapeGradientPreset, Shape, object> a, Tuple<Shape, double> b)
        {
            return ApplyGradientPreset(a, b, true);
        }

        /// <summary>
        /// Fixes c to false for DrawGradientPresetItem; otherwise it matches the text variant.
        /// </summary>
        private Tuple<Shape, object> ApplyShapeGradientPreset(Tuple<ShapeActionsCommand.ShapeGradientPreset, Shape, object> a, Tuple<Shape, double> b)
        {
            return ApplyGradientPreset(a, b, false);
        }

        /// <summary>
        /// Every draw handler here follows the same two steps: DrawItemFrame(b, true) paints the
        /// item frame, then PaintGalleryShape paints inside b.Bounds using the factory named in the
        /// call. The handlers differ only in that factory.
        /// </summary>
        private void DrawShadowGalleryItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<int>(b.Graphics, b.Bounds, b, CreateReflectionItem);
        }

        private void DrawTextGradientGalleryItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<int>(b.Graphics, b.Bounds, b, CreateSoftEdgeItem);
        }

        private void DrawGlowGalleryItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<int>(b.Graphics, b.Bounds, b, CreateGlowItem);
        }

        private void DrawColorItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<int>(b.Graphics, b.Bounds, b, CreateEffectItem);
        }

        private void DrawEffectItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<int>(b.Graphics, b.Bounds, b, CreateTextReflectionItem);
        }

        private void DrawOutlineItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<int>(b.Graphics, b.Bounds, b, CreateGlowTextItem);
        }

        private void DrawPresetItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<int>(b.Graphics, b.Bounds, b, CreateTextOnlyEffectItem);
        }

        /// <summary>
        /// The two gradient handlers use ShapeGradientPreset as the type argument, so their
        /// factories receive the preset enum instead of an int.
        /// </summary>
        private void DrawTextGradientPresetItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<ShapeActionsCommand.ShapeGradientPreset>(b.Graphics, b.Bounds, b, ApplyTextGradientPreset);
        }

        private void DrawGradientPresetItem(object a, C1.Win.Ribbon.DrawItemEventArgs b)
        {
            DrawItemFrame(b, true);
            PaintGalleryShape<ShapeActionsCommand.ShapeGradientPreset>(b.Graphics, b.Bounds, b, ApplyShapeGradientPreset);
        }

        /// <summary>
        /// Returns true only for a Solid fill whose fore colour is a scheme or ARGB colour with HSL
        /// luminosity between 0.203921586 and 0.8412 inclusive. For example, luminosity 0.5 gives
        /// true and 0.9 gives false. Any other fill type or colour type gives false.
        /// </summary>
        private bool IsMidLuminosityForeColor(IFillFormat a)
        {
            if (a.Type == FillType.Solid) {
                if (a.ForeColor.Type == GrapeCity.Core.ColorType.SchemeColor || a.ForeColor.Type == GrapeCity.Core.ColorType.ARGB) {
                    // Scheme colours must be resolved against the active workbook's colour manager
                    // to get a real ARGB value before luminosity can be measured.
                    Color color = spreadControl.AsWorkbook().WorkbookSet.ColorManager.ToArgbColor(spreadControl.AsWorkbook() as Workbook, a.ForeColor.Color);
                    GrapeCity.Spreadsheet.Imaging.HslColor hslColor = new GrapeCity.Spreadsheet.Imaging.HslColor(color);
                    return (double)hslColor.Luminosity >= 0.203921586 && (double)hslColor.Luminosity <= 0.8412;
                }
            }
            return false;
        }

        /// <summary>
        /// The decision depends on fill type. Any type other than Picture and Solid returns true,
        /// Picture returns false, and Solid returns true only when IsMidLuminosityForeColor accepts
        /// its fore colour.
        /// </summary>
        private bool IsFillEditable(IFillFormat a)
        {
            if (a.Type != FillType.Picture && a.Type != FillType.Solid) {
                return true;
            }
            if (a.Type == FillType.Solid) {
                return IsMidLuminosityForeColor(a);
            }
            return false;
        }

        /// <summary>
        /// Creates a rounded rectangle on PreviewSheet and returns its fore colour format after
        /// setting its colour from a. A solid fill supplies its ForeColor. Any other fill type
        /// supplies the colour of its first gradient stop.
        /// </summary>
        private IColorFormat CreateFillColorPreview(IFillFormat a)
        {
            IShape i = WorksheetDrawing.CreateNewShape(AutoShapeType.RoundedRectangleShape, PreviewSheet, false);
            IColorFormat colorFormat = ((a.Type != FillType.Solid) ? a.GradientStops[0].Color : a.ForeColor);
            i.Fill.ForeColor.Color = colorFormat.Color;
            return i.Fill.ForeColor;
        }

        /// <summary>
        /// When the Shape Format tab is not selected, this only invalidates the tab's RibbonTab
        /// state. When it is selected, IsUpdatingState is held true while the tab is refreshed and
        /// set back to false afterwards.
        /// </summary>
        private void UpdateShapeFormatTab(GrapeCity.Spreadsheet.UI.StateEventArgs a)
        {
            RibbonTabItem tab = FindTabContainer(RibbonTabType.ShapeFormat, true);
            RibbonTab ribbonTab = (RibbonTab)tab.Tag;
            // Unselected tabs are not refreshed group by group here; their RibbonTab state is only
            // invalidated.
            if (!tab.Selected) {
                ribbonTab.InvalidateState();
            } else {
                IsUpdatingState = true;
                if (ActiveWorksheet != null) {
                    tab.Enabled = true;
                    // All five group updates run only for shape state events or when RefreshAll is
                    // set. Any other event on an active worksheet just leaves the tab enabled.
                    if (a is GrapeCity.Spreadsheet.UI.ShapeStateEventArgs) {
                        UpdateInsertShapesGroup(tab);
                        UpdateRibbonState(tab, a);
                        UpdateArrangeGroup(tab, null);
                        UpdateSizeGroup(tab);
                        UpdateShapePropertiesGroup(tab);
                    } else if (a.RefreshAll) {
                        UpdateInsertShapesGroup(tab);
                        UpdateRibbonState(tab, a);
                        UpdateArrangeGroup(tab, null);
                        UpdateSizeGroup(tab);
                        UpdateShapePropertiesGroup(tab);
                    }
                } else {
                    tab.Enabled = false;
                }
                IsUpdatingState = false;
            }
        }

        /// <summary>
        /// Shows the current move, size and placement settings in the Properties group. When b is
        /// null the group is found by the name "Properties", and the method returns silently if no
        /// such group exists. Without an active object or processing drawing objects, the defaults
        /// apply: placement MoveAndSize, moving and sizing None, and toggles enabled.
        /// </summary>
        private void UpdateShapePropertiesGroup(RibbonTabItem a, RibbonGroup2 b = null)
        {
            if (b == (RibbonGroup2)null) {
                int num = a.Groups.IndexOf("Properties");
                if (num == -1) {
                    return;
                }
                b = a.Groups[num];
            }
            Worksheet worksheet = ActiveWorksheet;
            bool flag = false;
            bool flag2 = true;
            RibbonResourceManager lang = CreateRibbonResources();
            Placement placement = Placement.MoveAndSize;
            // flag3 and flag4 record whether every selected object shares the same move and size
            // setting. flag2 enables the three placement toggles, and flag marks a chart
            // selection.
            global::GrapeCity.Spreadsheet.Drawing.Moving moving = global::GrapeCity.Spreadsheet.Drawing.Moving.None;
            bool flag3 = true;
            global::GrapeCity.Spreadsheet.Drawing.Sizing sizing = global::GrapeCity.Spreadsheet.Drawing.Sizing.None;
            bool flag4 = true;
            PSObject pSObject = spreadControl.ActiveWindowlessObject as PSObject;
            // The legacy object's FarPoint Moving and Sizing values are mapped one to one onto the
            // GrapeCity enums. Any unlisted value becomes None.
            if (pSObject != null) {
                switch (pSObject.CanMove) {
                    case global::FarPoint.Win.Spread.DrawingSpace.Moving.HorizontalAndVertical:
                        moving = global::GrapeCity.Spreadsheet.Drawing.Moving.HorizontalAndVertical;
                        break;
                    case global::FarPoint.Win.Spread.DrawingSpace.Moving.Horizontal:
                        moving = global::GrapeCity.Spreadsheet.Drawing.Moving.Horizontal;
                        break;
                    case global::FarPoint.Win.Spread.DrawingSpace.Moving.Vertical:
                        moving = global::GrapeCity.Spreadsheet.Drawing.Moving.Vertical;
                        break;
                    default:
                        moving = global::GrapeCity.Spreadsheet.Drawing.Moving.None;
                        break;
                }
                switch (pSObject.CanSize) {
                    case global::FarPoint.Win.Spread.DrawingSpace.Sizing.HeightAndWidth:
                        sizing = global::GrapeCity.Spreadsheet.Drawing.Sizing.HeightAndWidth;
                        break;
                    case global::FarPoint.Win.Spread.DrawingSpace.Sizing.Width:
                        sizing = global::GrapeCity.Spreadsheet.Drawing.Sizing.Width;
                        break;
                    case global::FarPoint.Win.Spread.DrawingSpace.Sizing.Height:
                        sizing = global::GrapeCity.Spreadsheet.Drawing.Sizing.Height;
                        break;
                    default:
                        sizing = global::GrapeCity.Spreadsheet.Drawing.Sizing.None;
                        break;
                }
                // Only a PSShape carries placement. DynamicMove and DynamicSize together mean
                // MoveAndSize, DynamicMove alone means Move, and no DynamicMove means FreeFloating
                // whatever DynamicSize is.
                if (pSObject is PSShape pSShape) {
                    if (pSShape.DynamicMove) {
                        if (pSShape.DynamicSize) {
                            placement = Placement.MoveAndSize;
                        } else {
                            placement = Placement.Move;
                        }
                    } else {
                        placement = Placement.FreeFloating;
                    }
                }
            } else if (spreadControl.Features.EnhancedShapeEngine && worksheet.Drawing.GetProcessingDrawingObjects()?.Length > 0) {
                Shape[] processingDrawingObjects = worksheet.Drawing.GetProcessingDrawingObjects();
                Shape val = processingDrawingObjects[0];
                // The first processing object decides the chart case (FindChartShape returns
                // non-null) and supplies the starting placement, move and size values.
                flag = val.FindChartShape(false) != null;
                bool flag5 = ((ISheet)worksheet).Type == WorksheetType.MacroSheet;
                // On a macro sheet, an OLE object frame as first object disables the whole group,
                // and the combos and toggles keep their defaults. b.Enabled is set only in this
                // enhanced-engine branch.
                if (flag5 && val.Type == ShapeType.OleObjectFrame) {
                    b.Enabled = false;
                } else {
                    b.Enabled = true;
                    // The placement toggles are enabled for charts or for shapes with no Parent.
                    flag2 = flag || val.Parent == null;
                    placement = val.Placement;
                    moving = val.CanMove;
                    sizing = val.CanSize;
                    // Each further object is compared with the first. For example, with Move then
                    // FreeFloating, placement becomes (Placement)(-1), which equals no toggle
                    // value, so none is pressed. A differing CanMove or CanSize clears flag3 or
                    // flag4, which blanks that combo's text.
                    for (int i = 1; i < processingDrawingObjects.Length; i++) {
                        val = processingDrawingObjects[i];
                        if (placement != val.Placement) {
                            placement = (Placement)(-1);
                        }
                        if (moving != val.CanMove) {
                            flag3 = false;
                        }
                        if (sizing != val.CanSize) {
                            flag4 = false;
                        }
                    }
                }
            }
            RibbonToggleButton2 ctl = null;
            RibbonToggleButton2 ctl2 = null;
            RibbonToggleButton2 ctl3 = null;
            RibbonItemCollection2 items = b.Items;
            // Controls are matched by Name. The three toggles are kept so they can be relabelled
            // after the loop.
            for (int j = 0, count = items.Count; j < count; j++) {
                RibbonItem2 item = items[j];
                switch (item.Name) {
                    case "CanMove":
                        ComboBoxCore moveCombo = (ComboBoxCore)(object)item;
                        moveCombo.Text = flag3 ? GetMatchingItemText(moving, moveCombo.Items) : "";
                        break;
                    case "CanSize":
                        ComboBoxCore sizeCombo = (ComboBoxCore)(object)item;
                        sizeCombo.Text = flag4 ? GetMatchingItemText(sizing, sizeCombo.Items) : "";
                        break;
                    case "MoveSize":
                        ctl = (RibbonToggleButton2)(object)item;
                        ctl.Enabled = flag2;
                        ctl.Pressed = (placement == Placement.MoveAndSize);
                        break;
                    case "Move":
                        ctl2 = (RibbonToggleButton2)(object)item;
                        ctl2.Enabled = flag2;
                        ctl2.Pressed = (placement == Placement.Move);
                        break;
                    case "FreeFloating":
                        ctl3 = (RibbonToggleButton2)(object)item;
                        ctl3.Enabled = flag2;
                        ctl3.Pressed = (placement == Placement.FreeFloating);
                        break;
                }
            }
            // For a chart, FreeFloating is hidden and the other two toggles get chart-specific
            // texts. For anything else they are restored. The Visible checks make the texts change
            // only when the mode switches. This branch relies on MoveSize and Move being present
            // whenever FreeFloating is found.
            if ((RibbonItem2)ctl3 != (RibbonItem2)null) {
                if (flag) {
                    if (ctl3.Visible) {
                        ctl3.Visible = false;
                        ctl.Text = lang.GetString("ShapeFormat.Properties.SizeWithChart.Text");
                        ctl2.Text = lang.GetString("ShapeFormat.Properties.NotSizeWithChart.Text");
                    }
                } else if (!ctl3.Visible) {
                    ctl3.Visible = true;
                    ctl.Text = lang.GetString("ShapeFormat.Properties.MoveSize.Text");
                    ctl2.Text = lang.GetString("ShapeFormat.Properties.Move.Text");
                }
            }
        }

        /// <summary>
        /// Returns the text of the first item whose Tag's RibbonButton CommandParameter equals a,
        /// or "" if none does. object.Equals compares boxed enums by type and value, so a boxed
        /// Moving.Horizontal matches only a parameter that is also Moving.Horizontal.
        /// </summary>
        private string GetMatchingItemText(object a, RibbonItemCollection2 b)
        {
            foreach (ButtonControl item in b) {
                if (object.Equals(((RibbonButton)item.Tag).CommandParameter, a)) {
                    return item.Text;
                }
            }
            return "";
        }

        /// <summary>
        /// Applies a shape property command to the legacy active PSShape if there is one.
        /// Otherwise, when the enhanced engine is on, it applies the command to the worksheet's
        /// processing drawing objects. It returns false for unhandled commands, a null placement,
        /// or a placement with neither target. For undo-managed commands it returns that command's
        /// Success.
        /// </summary>
        private bool ExecuteShapeCommand(BuiltInCommands a, object b)
        {
            WorksheetDrawing drawing = ActiveWorksheet.Drawing;
            Shape[] processingDrawingObjects = drawing.GetProcessingDrawingObjects();
            switch (a) {
                case BuiltInCommands.ShapePlacement:
                    if (b == null) {
                        return false;
                    } else {
                        // The placement is mapped onto DynamicMove and DynamicSize, the reverse of
                        // the mapping read in UpdateShapePropertiesGroup. Only the enhanced path
                        // goes through UndoManager.
                        Placement placement = (Placement)b;
                        PSShape pSShape;
                        if (TryGetActiveShape(out pSShape)) {
                            switch (placement) {
                                case Placement.MoveAndSize:
                                    pSShape.DynamicMove = true;
                                    pSShape.DynamicSize = true;
                                    break;
                                case Placement.Move:
                                    pSShape.DynamicMove = true;
                                    pSShape.DynamicSize = false;
                                    break;
                                case Placement.FreeFloating:
                                    pSShape.DynamicMove = false;
                                    pSShape.DynamicSize = false;
                                    break;
                            }
                            NotifyShapeDataChanged();
                        } else {
                            if (!spreadControl.Features.EnhancedShapeEngine) {
                                return false;
                            }
                            return spreadControl.UndoManager.Execute(ShapeActionsCommand.ChangePlacement(processingDrawingObjects, placement)).Success;
                        }
                    }
                    break;
                case BuiltInCommands.ShapeCanMove:
                    global::GrapeCity.Spreadsheet.Drawing.Moving moving = (global::GrapeCity.Spreadsheet.Drawing.Moving)b;
                    PSShape pSShape2;
                    if (TryGetActiveShape(out pSShape2)) {
                        switch (moving) {
                            case global::GrapeCity.Spreadsheet.Drawing.Moving.HorizontalAndVertical:
                                pSShape2.CanMove = global::FarPoint.Win.Spread.DrawingSpace.Moving.HorizontalAndVertical;
                                break;
                            case global::GrapeCity.Spreadsheet.Drawing.Moving.Horizontal:
                                pSShape2.CanMove = global::FarPoint.Win.Spread.DrawingSpace.Moving.Horizontal;
                                break;
                            case global::GrapeCity.Spreadsheet.Drawing.Moving.Vertical:
                                pSShape2.CanMove = global::FarPoint.Win.Spread.DrawingSpace.Moving.Vertical;
                                break;
                            case global::GrapeCity.Spreadsheet.Drawing.Moving.None:
                                pSShape2.CanMove = global::FarPoint.Win.Spread.DrawingSpace.Moving.None;
                                break;
                        }
                    } else {
                        // Without a legacy shape or the enhanced engine, the break leaves the
                        // switch before NotifyShapeDataChanged is called.
                        if (!spreadControl.Features.EnhancedShapeEngine) {
                            break;
                        }
                        // In the enhanced path, CanMove is assigned directly on every processing
                        // object, not through UndoManager.
                        foreach (Shape shape in processingDrawingObjects) {
                            shape.CanMove = moving;
                        }
                    }
                    NotifyShapeDataChanged();
                    break;
                case BuiltInCommands.ShapeCanSize:
                    global::GrapeCity.Spreadsheet.Drawing.Sizing sizing = (global::GrapeCity.Spreadsheet.Drawing.Sizing)b;
                    PSShape pSShape3;
                    if (TryGetActiveShape(out pSShape3)) {
                        switch (sizing) {
                            case global::GrapeCity.Spreadsheet.Drawing.Sizing.HeightAndWidth:
                                pSShape3.CanSize = global::FarPoint.Win.Spread.DrawingSpace.Sizing.HeightAndWidth;
                                break;
                            case global::GrapeCity.Spreadsheet.Drawing.Sizing.Width:
                                pSShape3.CanSize = global::FarPoint.Win.Spread.DrawingSpace.Sizing.Width;
                                break;
                            case global::GrapeCity.Spreadsheet.Drawing.Sizing.Height:
                                pSShape3.CanSize = global::FarPoint.Win.Spread.DrawingSpace.Sizing.Height;
                                break;
                            case global::GrapeCity.Spreadsheet.Drawing.Sizing.None:
                                pSShape3.CanSize = global::FarPoint.Win.Spread.DrawingSpace.Sizing.None;
                                break;
                        }
                    } else {
                        if (!spreadControl.Features.EnhancedShapeEngine) {
                            break;
                        }
                        // Sizing follows the same pattern as moving: it is mapped onto the legacy
                        // shape or assigned to every processing object.
                        foreach (Shape shape in processingDrawingObjects) {
                            shape.CanSize = sizing;
                        }
                    }
                    NotifyShapeDataChanged();
                    break;
                case BuiltInCommands.ShapeEditPoints:
                    // Edit points are started on the first processing object only.
                    processingDrawingObjects[0].EditPoints();
                    break;
                case BuiltInCommands.ShapeRerouteConnectors:
                    return spreadControl.UndoManager.Execute(ShapeActionsCommand.RerouteConnectors(processingDrawingObjects)).Success;
                default:
                    return false;
            }
            return true;
        }

        /// <summary>
        /// Succeeds only when the active windowless object is a PSShape. Any other object, or none,
        /// sets a to null and returns false.
        /// </summary>
        private bool TryGetActiveShape(out PSShape a)
        {
            PSShape pSShape = spreadControl.ActiveWindowlessObject as PSShape;
            if (pSShape != null) {
                a = pSShape;
                return true;
            }
            a = null;
            return false;
        }

        /// <summary>
        /// b must be a tuple of the target AutoShapeType and the gallery item clicked. The
        /// gallery's selection is cleared, and then the type is changed on all processing objects
        /// through UndoManager.
        /// </summary>
        private bool ApplyAutoShapeType(BuiltInCommands a, object b)
        {
            Tuple<AutoShapeType, RibbonGalleryItem> tuple = (Tuple<AutoShapeType, RibbonGalleryItem>)b;
            RibbonGalleryItem item = tuple.Item2;
            AutoShapeType item2 = tuple.Item1;
            item.OwnerGallery.SelectedIndex = -1;
            Worksheet worksheet = ActiveWorksheet;
            Shape[] processingDrawingObjects = worksheet.Drawing.GetProcessingDrawingObjects();
            GrapeCity.Drawing.ArrowheadStyle? beginArrowheadStyle = GrapeCity.Drawing.ArrowheadStyle.NoArrow;
            GrapeCity.Drawing.ArrowheadStyle? arrowheadEnd = GrapeCity.Drawing.ArrowheadStyle.NoArrow;
            string name = item.Name;
            // Arrowheads are chosen from the item name. Lines2, Lines5 and Lines8 get triangle
            // arrows at both ends. Lines1, Lines4 and Lines7 get one only at the end, with the
            // beginning left as NoArrow. Every other item passes null for both ends.
            if (name == "Lines2" || name == "Lines5" || name == "Lines8") {
                beginArrowheadStyle = GrapeCity.Drawing.ArrowheadStyle.TriangleArrow;
                arrowheadEnd = GrapeCity.Drawing.ArrowheadStyle.TriangleArrow;
            } else if (name == "Lines1" || name == "Lines4" || name == "Lines7") {
                arrowheadEnd = GrapeCity.Drawing.ArrowheadStyle.TriangleArrow;
            } else {
                arrowheadEnd = null;
                beginArrowheadStyle = arrowheadEnd;
            }
            ShapeActionsCommand command = ShapeActionsCommand.ChangeType(processingDrawingObjects, item2, beginArrowheadStyle, arrowheadEnd);
            return spreadControl.UndoManager.Execute(command).Success;
        }

        /// <summary>
        /// Enables the Insert Shapes group, finding it by name when b is null. With no processing
        /// objects the group is enabled unless IsChartEnhanced is set. With a selection it is
        /// enabled only if at least one object is neither a GraphicFrame nor a Picture.
        /// </summary>
        private void UpdateInsertShapesGroup(RibbonTabItem a, RibbonGroup2 b = null)
        {
            if (b == (RibbonGroup2)null) {
                int num = a.Groups.IndexOf("InsertShapes");
                if (num == -1) {
                    return;
                }
                b = a.Groups[num];
            }
            Worksheet worksheet = ActiveWorksheet;
            Shape[] processingDrawingObjects = worksheet.Drawing.GetProcessingDrawingObjects();
            bool flag = !IsChartEnhanced;
            if (processingDrawingObjects != null && processingDrawingObjects.Length != 0) {
                flag = HasNonPictureShapes(processingDrawingObjects);
            }
            b.Enabled = flag;
        }

        /// <summary>
        /// Returns true at the first shape that is neither a GraphicFrame nor of type Picture. An
        /// empty array gives false.
        /// </summary>
        private bool HasNonPictureShapes(Shape[] a)
        {
            for (int i = 0; i < a.Length; i++) {
                Shape val = a[i];
                if (!(val is global::GrapeCity.Spreadsheet.Drawing.GraphicFrame) && val.Type != ShapeType.Picture) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true as soon as any shape reports CanEditPoints. An empty array gives false.
        /// </summary>
        private bool CanAnyEditPoints(Shape[] a)
        {
            for (int i = 0; i < a.Length; i++) {
                if (a[i].CanEditPoints) {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// A connector in the array counts when both its begin and end are connected. Any other
        /// shape counts when one of its attached Connectors is connected at both ends. The first
        /// match returns true.
        /// </summary>
        private bool HasFullyConnectedConnector(Shape[] a)
        {
            for (int i = 0; i < a.Length; i++) {
                ConnectionShape connectionShape = a[i] as ConnectionShape;
                if (connectionShape != null) {
                    if (connectionShape.IsBeginConnected() && connectionShape.IsEndConnected()) {
                        return true;
                    }
                } else {
                    IReadonlyArray<ConnectionShape> connectors = a[i].Connectors;
                    int length = connectors.Length;
                    if (length > 0) {
                        IShapeBase val;
                        for (int j = 0; j < length; j++) {
                            val = connectors[j];
                            if (val.ConnectorFormat.BeginConnected && val.ConnectorFormat.EndConnected) {
                                return true;
                            }
                        }
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Builds the Slicer tab's groups in order. The earlier group builders receive a exactly as
        /// passed. A resource manager is created here only if a is null, before tab resources,
        /// split-button tooltips and combo label sizing are applied.
        /// </summary>
        private RibbonTab CreateSlicerTab(RibbonResourceManager a)
        {
            RibbonTab tab = new RibbonTab(RibbonTabType.Slicer, "Slicer");
            AddSlicerGroup(tab);
            AddSlicerStylesGroup(tab, a);
            RibbonGroup rg5 = CreateSlicerArrangeGroup(tab, a);
            CreateButtonsGroup(tab, a);
            CreateSlicerSizeGroup(tab, a);
            if (a == null) a = CreateRibbonResources();
            a.ApplyTabResources(tab.Core);
            // Both split buttons are looked up by name in the arrange group. A missing name would
            // make the cast or the tooltip assignment fail.
            RibbonSplitButton rsb1 = (RibbonSplitButton)rg5.Items["BringForward"];
            RibbonSplitButton rsb2 = (RibbonSplitButton)rg5.Items["SendBackward"];
            rsb1.ToolTip = a.GetString("Slicer.Arrange.BringForward.ToolTip");
            rsb2.ToolTip = a.GetString("Slicer.Arrange.SendBackward.ToolTip");
            // Combo labels in the Size and Buttons groups are sized last, after the tab resources
            // have been applied.
            AutoSizeComboLabels(tab.Groups["Size"]);
            AutoSizeComboLabels(tab.Groups["Buttons"]);
            return tab;
        }

        /// <summary>
        /// Adds a group with a caption label, a caption text box bound to the SlicerCaption command
        /// and a Settings button bound to SlicerSettings. All three use small icons and are added
        /// in that order.
        /// </summary>
        private void AddSlicerGroup(RibbonTab a)
        {
            RibbonGroup rg = new RibbonGroup("Slicer");
            rg.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.InsertFilters);
            RibbonLabel rl = new RibbonLabel("CaptionLabel");
            rl.LargeIcon = false;
            rg.Add(rl);
            RibbonTextBox rtb = new RibbonTextBox("Caption");
            rtb.CommandName = "SlicerCaption";
            rtb.LargeIcon = false;
            rg.Add(rtb);
            RibbonButton rb = new RibbonButton("Settings");
            rb.CommandName = "SlicerSettings";
            rb.LargeIcon = false;
            rg.Add(rb);
            a.Groups.Add(rg);
        }

        /// <summary>
        /// Wraps the slicer style gallery built from resources b in its own group.
        /// </summary>
        private void AddSlicerStylesGroup(RibbonTab a, RibbonResourceManager b)
        {
            RibbonGroup rg = new RibbonGroup("SlicerStyles");
            rg.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.Styles);
            RibbonGallery rg2 = CreateSlicerStyleGallery(b);
            rg.Add(rg2);
            a.Groups.Add(rg);
        }
    }
}
