/*
 * Builds the ribbon's crop and size controls and carries out the picture commands they and the
 * adjustment galleries raise: cropping, resizing, shape type changes, sharpen, brightness and
 * contrast, recolor, transparency, artistic effects, style reset and picture replacement. Each
 * command handler reads its targets from the active worksheet's drawing, either the selected
 * drawing objects or the picture under crop editing. It builds a ShapeActionsCommand or
 * PictureCommand and runs it through spreadControl.UndoManager, so every change can be undone, and
 * returns the command's Success flag. The Update*Group methods and OnShapeStateChanged keep the
 * Picture Format tab's enabled, checked and value states in step with the selection and with crop
 * mode.
 */
using C1.Win.Ribbon;
using GrapeCity.Spreadsheet.Commands;
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar : System.Windows.Forms.Control, IC1RibbonHolder
    {
        #region CropPictureCommands
        /// <summary>
        /// Adds the crop split button, when createCrop is true, and then the Height and Width
        /// numeric boxes to the group. The split button holds a crop toggle, a crop-to-shape
        /// gallery, an aspect ratio menu and Fill and Fit buttons. These share the CropPicture
        /// command name and differ only in their CommandParameter, which HandleCropCommand uses to
        /// pick the action.
        /// </summary>
        private void AddCropAndSizeItems(RibbonGroup group, RibbonResourceManager? resource, bool createCrop)
        {
            if (createCrop)
            {
                var crop = new RibbonSplitButton("Crop");
                crop.ToggleOnClick = true;

                var toggleButton = new RibbonToggleButton("Crop");

                // Reuses the shape gallery and sends its choice to the CropToShape command instead
                // of the gallery's own insert command.
                var gallery = BuildShapeGallery(null, resource, false, false, "InsertShape");
                gallery.IconSet.SetIcon(RibbonResourceManager.RibbonIcons.CropToShape);
                gallery.LegacyName = true;
                gallery.CommandName = "CropToShape";
                gallery.Expanded = false;

                var menu = new RibbonMenu("AspectRatio");
                menu.GripHandleVisible = false;

                var items = menu.Items;
                // The buttons and values arrays are parallel: buttons[i] carries values[i] as its
                // width-to-height ratio, so both must keep the same length and order. For example,
                // Ratio3x2 maps to 1.5 and Ratio16x10 to 1.6.
                var buttons = new string[]
                {
                    "Ratio1x1", "Ratio2x3", "Ratio3x4", "Ratio3x5", "Ratio4x5", "Ratio3x2", "Ratio4x3", "Ratio5x3", "Ratio5x4", "Ratio16x9", "Ratio16x10",
                };
                var values = new double[]
                {
                    1, 2.0/3, 3.0/4, 3.0/5, 4.0/5, 3.0/2, 4.0/3, 5.0/3, 5.0/4, 16.0/9, 160.0/100,
                };
                // Section labels go between the buttons. RatioSquare heads the list, RatioPortrait
                // follows index 0 (1:1), and RatioLandscape follows index 4 (4:5), because ratios
                // below 1 come before those above 1.
                items.Add(new RibbonLabel("RatioSquare"));
                for (int i = 0; i < buttons.Length; i++)
                {
                    var button = new RibbonButton(buttons[i]);
                    // The double CommandParameter set next reaches HandleCropCommand as the ratio
                    // branch.
                    button.CommandName = "CropPicture"!;
                    button.CommandParameter = values[i];
                    items.Add(button);
                    if (i == 0 || i == 4)
                    {
                        items.Add(new RibbonLabel(i == 0 ? "RatioPortrait" : "RatioLandscape"));
                    }
                }

                var items2 = crop.Items;
                items2.Add(toggleButton);
                items2.Add(gallery);
                items2.Add(menu);

                var fill = new RibbonButton("Fill");
                // The strings Fill and Fit must match the case labels in HandleCropCommand, or a
                // click does nothing.
                fill.CommandParameter = "Fill";
                var fit = new RibbonButton("Fit");
                fit.CommandParameter = "Fit";
                items2.Add(fill);
                items2.Add(fit);

                // All crop entries share one command name, so HandleCropCommand tells them apart
                // by the type of the parameter: bool, string or double.
                crop.CommandName = toggleButton.CommandName = fit.CommandName = fill.CommandName = menu.CommandName = "CropPicture"!;

                // Refreshes the enabled and checked state of the drop-down items each time the
                // menu opens.
                crop.Core.DropDown += OnCropDropDown;

                group.Items.Add(crop);
            }

            // The size boxes are always added, with or without the crop button. They run
            // ShapeHeight and ShapeWidth, which reach ChangePictureSize.
            var height = new RibbonNumericBox("Height");
            height.IsSuspended = true;
            group.Items.Add(height);
            var width = new RibbonNumericBox("Width");
            group.Items.Add(width);
            width.Maximum = height.Maximum = 225408;
            height.CommandName = "ShapeHeight";
            width.CommandName = "ShapeWidth";
        }
        /// <summary>
        /// Dispatches on the runtime type of param. A bool turns crop mode on (true) or cancels it
        /// through the CancelProcessing action (false). The string Fill or Fit rescales the image
        /// inside the current frame. A double reshapes the frame to that width-to-height ratio. A
        /// string other than Fill or Fit, or any other type, does nothing and still returns true.
        /// </summary>
        private bool HandleCropCommand(BuiltInCommands cmd, object param)
        {
            if (param is bool isCrop)
            {
                if (isCrop)
                {
                    // A null picture is passed; the target is left for StartCropping to resolve.
                    spreadControl.StartCropping((GrapeCity.Spreadsheet.Drawing.IPicture)null!);
                }
                else
                {
                    var action = spreadControl.GetActionMap().Get(FarPoint.Win.Spread.SpreadActions.CancelProcessing);
                    action.PerformAction(spreadControl.GetRootWorkbook());
                }
                return true;
            }
            else if (param is string str)
            {
                switch (str)
                {
                    case "Fill":
                        // Ratio 0 makes ApplyCropToPicture use the larger scale factor, so the
                        // image covers the whole frame.
                        ApplyCropToPicture(true, 0);
                        break;
                    case "Fit":
                        // Any nonzero ratio, here -1, takes the smaller scale factor, so the whole
                        // image fits inside the frame.
                        ApplyCropToPicture(true, -1);
                        break;
                }
            }
            else if (param is double r)
            {
                var isRatioCalculation = false;
                ApplyCropToPicture(isRatioCalculation, r);
            }
            return true;
        }
        /// <summary>
        /// Computes a new frame rectangle and a new source image rectangle for the first editing
        /// shape, runs them as one undoable Crop command, and re-enters crop mode on success. With
        /// isRatioCalculation true, the frame stays put and the image is rescaled; Ratio 0 means
        /// fill, any other value means fit. With it false, the image rectangle stays put and the
        /// frame shrinks to the given ratio around its center. The first editing shape must be a
        /// Picture, or the cast throws.
        /// </summary>
        private void ApplyCropToPicture(bool isRatioCalculation, double Ratio)
        {
            var spread = spreadControl;
            var sheet = ActiveWorksheet;
            var drawing = sheet.Drawing;
            var shape = (GrapeCity.Spreadsheet.Drawing.Picture)GetEditingShapes(out _)[0];

            GrapeCity.Drawing.Rectangle originalDrawingRect;
            // A chart sheet measures the shape with GetRectangle at scale 1; other sheets derive
            // the rectangle from the shape's anchor points.
            if (((ISheet)sheet).Type == WorksheetType.Chart)
            {
                originalDrawingRect = drawing.GetRectangle(null, shape, 1, 1);
            }
            else
            {
                originalDrawingRect = drawing.GetRectangleFromAnchorPoints(null, shape, displayFormula: false);
            }
            var originalPictureRect = drawing.GetPictureSourceImageRectangle(shape);

            GrapeCity.Drawing.Rectangle newDrawingRect, newPictureRect;
            if (isRatioCalculation)
            {
                var isMaxValue = Ratio == 0;
                newDrawingRect = originalDrawingRect;
                // The image's pixel size comes from the embedded data when present, and otherwise
                // from the linked file. The bitmap is disposed once its size has been read.
                var bitmap = shape.PictureBrush.Data == null ?
                            new System.Drawing.Bitmap(shape.PictureBrush.Link) : new System.Drawing.Bitmap(shape.PictureBrush.Data);
                double imageWidth = bitmap.Width;
                double imageHeight = bitmap.Height;
                if (sheet.View.DisplayFormulas) imageWidth /= 2;
                bitmap.Dispose();

                double calcRatio;
                // Example: for a 200x100 frame and a 400x400 image, the factors are 0.5 and 0.25.
                // Fill takes 0.5, giving a 200x200 image with its top 50 above the frame. Fit
                // takes 0.25, giving a 100x100 image 50 in from the left edge.
                if (isMaxValue)
                {
                    calcRatio = Math.Max(newDrawingRect.Height / imageHeight, newDrawingRect.Width / imageWidth);
                }
                else
                {
                    calcRatio = Math.Min(newDrawingRect.Height / imageHeight, newDrawingRect.Width / imageWidth);
                }
                var calcHeight = calcRatio * imageHeight;
                var calcWidth = calcRatio * imageWidth;
                // Centers the scaled image on the frame. When the image is larger than the frame,
                // the offset is negative.
                var calcLeft = newDrawingRect.X + (newDrawingRect.Width - calcWidth) / 2;
                var calcTop = newDrawingRect.Y + (newDrawingRect.Height - calcHeight) / 2;
                newPictureRect = new GrapeCity.Drawing.Rectangle(
                    new GrapeCity.Drawing.Point(calcLeft, calcTop),
                    new GrapeCity.Drawing.Size(calcWidth, calcHeight)
                    );
            }
            else
            {
                newPictureRect = originalPictureRect;
                var drawingRatio = originalDrawingRect.Width / originalDrawingRect.Height;
                double calculateWidth, calculateHeight, calculateLeft, calculateTop;
                // Keeps the frame's limiting side and shrinks the other side. Example: a 300x100
                // frame with Ratio 4/3 keeps height 100, takes width 133.33 and moves left by
                // 83.33. A 100x300 frame keeps width 100, takes height 75 and moves down by 112.5.
                if (drawingRatio > Ratio)
                {
                    calculateHeight = originalDrawingRect.Height;
                    calculateWidth = calculateHeight * Ratio;
                    calculateLeft = originalDrawingRect.X + (originalDrawingRect.Width - calculateWidth) / 2;
                    calculateTop = originalDrawingRect.Y;
                }
                else
                {
                    calculateWidth = originalDrawingRect.Width;
                    // Divides by Ratio, so a zero ratio on this branch would give an infinite
                    // height. The menu supplies only positive values.
                    calculateHeight = calculateWidth / Ratio;
                    calculateLeft = originalDrawingRect.X;
                    calculateTop = originalDrawingRect.Y + (originalDrawingRect.Height - calculateHeight) / 2;
                }

                newDrawingRect = new GrapeCity.Drawing.Rectangle(
                    new GrapeCity.Drawing.Point(calculateLeft, calculateTop),
                    new GrapeCity.Drawing.Size(calculateWidth, calculateHeight)
                    );
            }

            // Both the old and the new rectangles are passed, so undo can restore the shape
            // exactly. The flip flag follows the control's right-to-left setting.
            var resultCommand = spread.UndoManager.Execute(
                                                    ShapeActionsCommand.Crop(
                                                            shape,
                                                            shapeRect: originalDrawingRect,
                                                            sourceImageRect: originalPictureRect,
                                                            newShapeRect: newDrawingRect,
                                                            newSourceImageRect: newPictureRect,
                                                            horizontalFlip: spread.RightToLeft == RightToLeft.Yes));
            if (resultCommand.Success)
            {
                // Puts the shape back into crop editing so the user sees the new crop right away.
                spread.StartCropping(shape);
            }
        }

        /// <summary>
        /// While a crop is in progress, returns only the crop target picture and sets isEditingCrop
        /// to true. Otherwise returns the drawing's current processing objects, which may be empty.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.Shape[] GetEditingShapes(out bool isEditingCrop)
        {
            var drawing = ActiveWorksheet.Drawing;
            if (drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop)
            {
                isEditingCrop = true;
                return new[] { drawing.ShapeEditingData.TargetPicture };
            }
            isEditingCrop = false;
            return drawing.GetProcessingDrawingObjects();
        }

        /// <summary>
        /// arg must be a tuple of the new AutoShapeType and the gallery item that raised it; any
        /// other type makes the cast throw. Only the shape type is used, and it is applied to all
        /// editing shapes in one undoable step.
        /// </summary>
        private bool ChangeShapeType(BuiltInCommands cmd, object arg)
        {
            var param = (System.Tuple<GrapeCity.Spreadsheet.Drawing.AutoShapeType, RibbonGalleryItem>)arg;
            var shapeType = param.Item1;
            var resultCommand = spreadControl.UndoManager.Execute(ShapeActionsCommand.ChangeType(GetEditingShapes(out _), shapeType));
            return resultCommand.Success;
        }
        /// <summary>
        /// Converts the numeric box value with the calc engine's number conversion, so numeric text
        /// is accepted as well. The cmd value picks the dimension: ShapeWidth sets the width, and
        /// any other command sets the height. A value that cannot be converted returns false and
        /// changes nothing.
        /// </summary>
        private bool ChangePictureSize(BuiltInCommands cmd, object arg)
        {
            var spread = spreadControl;
            var drawing = ActiveWorksheet.Drawing;
            var shapes = drawing.GetProcessingDrawingObjects();
            if (GrapeCity.CalcEngine.CalcHelper.TryConvertToNumber(arg, out var size))
            {
                var resultCommand = spread.UndoManager.Execute(ShapeActionsCommand.ChangeSize(shapes, cmd == BuiltInCommands.ShapeWidth, size));
                return resultCommand.Success;
            }
            return false;
        }
        /// <summary>
        /// Enables the Crop, AspectRatio, Fill and Fit entries only when exactly one shape is
        /// selected and it is a Picture or CanvasItem. Items with any other name keep their state.
        /// Only the Crop entry is also checked, and it is checked only while a crop is in progress.
        /// </summary>
        private void OnCropDropDown(object? sender, EventArgs e)
        {
            var dropDown = (DropDownBase)sender!;
            var drawing = ActiveWorksheet.Drawing;
            var shapes = drawing.GetProcessingDrawingObjects();
            var items = dropDown.Items;
            // The item count is read once into the discard-named variable before the loop.
            for (int i = 0, _ = items.Count; i < _; i++)
            {
                var item = items[i];
                bool all;
                switch (item.Name)
                {
                    case "Crop":
                        all = true;
                        break;
                    case "AspectRatio":
                        all = false;
                        break;
                    case "Fill":
                    case "Fit":
                        all = false;
                        break;
                    default:
                        continue;
                }
                if (shapes.Length == 1
                    && (shapes[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Picture
                        || (shapes[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.CanvasItem
                        )))
                {
                    SetItemEnabled(item, true);
                    if (all)
                    {
                        var isEditingCrop = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop;
                        SetItemChecked(item, isEditingCrop);
                    }
                }
                else
                {
                    SetItemEnabled(item, false);
                    if (all)
                    {
                        SetItemChecked(item, false);
                    }
                }
            }
        }
        /// <summary>
        /// Keeps pictures, canvas items, and groups that contain a picture or canvas item at any
        /// depth. Any other shape is skipped, so the result can be empty even when there is a
        /// selection.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.Shape[] GetTargetShapes()
        {
            var shapes = ActiveWorksheet.Drawing.GetProcessingDrawingObjects();
            var list = new List<GrapeCity.Spreadsheet.Drawing.Shape>();
            foreach (var shape in shapes)
            {
                switch (shape.Type)
                {
                    case GrapeCity.Spreadsheet.Drawing.ShapeType.GroupShape:
                        if (ContainsPictureShape(shape))
                        {
                            list.Add(shape);
                        }
                        break;
                    case GrapeCity.Spreadsheet.Drawing.ShapeType.CanvasItem:
                    case GrapeCity.Spreadsheet.Drawing.ShapeType.Picture:
                        list.Add(shape);
                        break;
                }
            }

            return list.ToArray();
        }
        /// <summary>
        /// Depth-first search through the group. It returns true at the first picture or canvas
        /// item, recursing into nested groups, and false for an empty group.
        /// </summary>
        private bool ContainsPictureShape(GrapeCity.Spreadsheet.Drawing.IGroupShapes groupShape)
        {
            for (int i = 0, count = groupShape.Count; i < count; i++)
            {
                var gi = (GrapeCity.Spreadsheet.Drawing.Shape)groupShape[i];
                switch (gi.Type)
                {
                    case GrapeCity.Spreadsheet.Drawing.ShapeType.CanvasItem:
                    case GrapeCity.Spreadsheet.Drawing.ShapeType.Picture:
                        return true;
                    case GrapeCity.Spreadsheet.Drawing.ShapeType.GroupShape:
                        if (ContainsPictureShape(gi)) return true;
                        break;
                }
            }
            return false;
        }
        /// <summary>
        /// Returns the first picture found among the selected shapes and the direct items of
        /// selected groups, or null if none is found. singularPicture turns false once a second
        /// picture is found anywhere. hasPicture is set only by a top-level picture, so a picture
        /// found only inside a group leaves it false. Example: one picture plus a group holding
        /// another picture gives the first picture, singularPicture false and hasPicture true.
        /// </summary>
        private GrapeCity.Spreadsheet.Drawing.Picture? FindSinglePicture(out bool singularPicture, out bool hasPicture)
        {
            var shapes = ActiveWorksheet.Drawing.GetProcessingDrawingObjects();
            GrapeCity.Spreadsheet.Drawing.Picture? picture = null;
            hasPicture = false;
            singularPicture = true;
            foreach (var shape in shapes)
            {
                if (shape is GrapeCity.Spreadsheet.Drawing.Picture pictureShape)
                {
                    hasPicture = true;
                    if (picture == null)
                    {
                        picture = pictureShape;
                    }
                    else
                    {
                        singularPicture = false;
                    }
                }
                else if (shape is GrapeCity.Spreadsheet.Drawing.GroupShape groupShape)
                {
                    // Only one level of group items is checked here, unlike the recursive
                    // ContainsPictureShape.
                    for (int i = 0; i < groupShape.GroupItems.Count; i++)
                    {
                        if (groupShape.GroupItems[i] is GrapeCity.Spreadsheet.Drawing.Picture pi)
                        {
                            if (picture == null)
                            {
                                picture = pi;
                            }
                            else
                            {
                                singularPicture = false;
                            }
                        }
                    }
                }
            }

            return picture;
        }
        #endregion

        #region Recolor ColorGallery
        /// <summary>
        /// Forwards the value chosen in the recolor color picker to the PictureRecolor command.
        /// </summary>
        private void OnRecolorQueryValue(object sender, FarPoint.Win.Spread.QueryValueEventArgs e)
        {
            ExecuteCommand(BuiltInCommands.PictureRecolor, e.Result);
        }

        /// <summary>
        /// A gallery tuple applies a preset, chosen by its int, through
        /// CreateSharpenOrBrightnessCommand. A double sets sharpness. A pair of doubles sets
        /// brightness and contrast. Each case acts only on the first target shape, so at least one
        /// target must exist or the indexing throws. Any other parameter returns false without
        /// running a command.
        /// </summary>
        private bool ApplyPictureAdjustment(BuiltInCommands cmd, object param)
        {
            GrapeCity.Spreadsheet.Commands.PictureCommand? command;
            if (param is System.Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object> defaultStyle)
            {
                command = CreateSharpenOrBrightnessCommand(GetTargetShapes()[0], defaultStyle.Item1);
            }
            else if (param is double value)
            {
                command = PictureCommand.Sharpen(GetTargetShapes()[0], value);
            }
            else if (param is Tuple<double, double> bc)
            {
                command = PictureCommand.BrightnessContrast(GetTargetShapes()[0], bc.Item1, bc.Item2);
            }
            else
            {
                return false;
            }
            var resultCommand = spreadControl.UndoManager.Execute(command);
            return resultCommand.Success;
        }
        /// <summary>
        /// Presets and colors recolor all target shapes together. A double changes only the first
        /// target: its saturation for PictureSaturation, and its color tone for any other command.
        /// Example: 6500.9 becomes tone 6500, because the int cast truncates.
        /// </summary>
        private bool ApplyPictureRecolor(BuiltInCommands cmd, object param)
        {
            GrapeCity.Spreadsheet.Commands.PictureCommand? command;
            if (param is Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object> defaultStyle)
            {
                var targetShape = defaultStyle.Item1;
                var shapes = GetTargetShapes();
                command = CreateColorCommand(targetShape, shapes);
            }
            else if (param is PictureCommand.RecolorPreset recolorPreset)
            {
                var args = recolorPreset;
                var shapes = GetTargetShapes();
                command = PictureCommand.Recolor(args, shapes);
            }
            else if (param is Color color)
            {
                var argColor = color;
                var shapes = GetTargetShapes();
                command = PictureCommand.Recolor(argColor, shapes);
            }
            else if (param is double value)
            {
                var args = value;
                var shape = GetTargetShapes()[0];
                command = cmd == BuiltInCommands.PictureSaturation ? PictureCommand.ColorSaturation(shape, args) : PictureCommand.ColorTone(shape, (int)args);
            }
            else
            {
                return false;
            }

            var resultCommand = spreadControl.UndoManager.Execute(command);
            return resultCommand.Success;
        }
        private bool ApplyTransparency(BuiltInCommands cmd, object param)
        {
            // The tuple's first item is the transparency amount; its shape slot is not read, and
            // the first target shape is used instead.
            if (param is Tuple<double, GrapeCity.Spreadsheet.Drawing.Shape, object> transparency)
            {
                var command = PictureCommand.Transparency(GetTargetShapes()[0], transparency.Item1);
                var resultCommand = spreadControl.UndoManager.Execute(command);
                return resultCommand.Success;
            }
            return false;
        }
        private bool ApplyArtisticEffect(BuiltInCommands cmd, object param)
        {
            if (param is Tuple<GrapeCity.Spreadsheet.Drawing.PictureEffectType, GrapeCity.Spreadsheet.Drawing.Shape, object> pictureEffectType)
            {
                // The effect is always created with the constant 1 as its final argument.
                var command = CreateArtisticEffectCommand(GetTargetShapes()[0], pictureEffectType.Item1, 1);
                var resultCommand = spreadControl.UndoManager.Execute(command);
                return resultCommand.Success;
            }
            return false;
        }
        /// <summary>
        /// arg must be a bool, or the unboxing cast throws; it is passed to ResetStyle as the isAll
        /// flag along with all target shapes.
        /// </summary>
        private bool ResetPictureStyle(BuiltInCommands cmd, object arg)
        {
            var isAll = (bool)arg;
            PictureCommand command;
            var shapes = GetTargetShapes();
            command = PictureCommand.ResetStyle(isAll, shapes);
            var resultCommand = spreadControl.UndoManager.Execute(command);
            return resultCommand.Success;
        }
        private bool ReplacePictureCommand(BuiltInCommands cmd, object param)
        {
            // A null file name, as when the browse dialog is cancelled, returns false and leaves
            // the pictures unchanged.
            var fileName = BrowseForImageFile();
            if (fileName != null)
            {
                var pair = (string)fileName;
                PictureCommand command;
                var shapes = GetPictureShapes(null);
                command = PictureCommand.ReplacePicture(pair, shapes);
                var resultCommand = spreadControl.UndoManager.Execute(command);
                return resultCommand.Success;
            }
            return false;
        }
        /// <summary>
        /// Rebuilds each gallery item's tuple tag with its shape slot set to null and its other two
        /// slots kept. Nullable reference annotations do not change the runtime tuple type, so the
        /// pattern checks in the Apply* handlers still match the rebuilt tags. Tags of any other
        /// type are left as they are.
        /// </summary>
        private void UpdateGalleryItemValues(RibbonGalleryItemCollection items)
        {
            for (int i = 0, _ = items.Count; i < _; i++)
            {
                var item = items[i];
                switch (item.TagData)
                {
                    case System.Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape, object> colorPreset:
                        item.TagData = new Tuple<int, GrapeCity.Spreadsheet.Drawing.Shape?, object>(colorPreset.Item1, null, colorPreset.Item3);
                        break;
                    case System.Tuple<GrapeCity.Spreadsheet.Drawing.PictureEffectType, GrapeCity.Spreadsheet.Drawing.Shape, object> artisticEffectType:
                        item.TagData = new Tuple<GrapeCity.Spreadsheet.Drawing.PictureEffectType, GrapeCity.Spreadsheet.Drawing.Shape?, object>(artisticEffectType.Item1, null, artisticEffectType.Item3);
                        break;
                    case System.Tuple<double, GrapeCity.Spreadsheet.Drawing.Shape, object> correctionType:
                        item.TagData = new Tuple<double, GrapeCity.Spreadsheet.Drawing.Shape?, object>(correctionType.Item1, null, correctionType.Item3);
                        break;

                };

            }
        }
        /// <summary>
        /// While a crop is in progress, the assignment in the condition disables the whole Adjust
        /// group and skips the item updates. Otherwise the group is enabled, and each gallery is
        /// enabled according to what FindSinglePicture reports and has its item tags reset.
        /// </summary>
        private void UpdateAdjustGroup(RibbonTabItem tab)
        {
            var groupIndex = tab.Groups.IndexOf("Adjust");
            if (groupIndex == -1) return;
            var group = tab.Groups[groupIndex];

            // With no editing data, the null-conditional comparison gives false, so the group
            // counts as not cropping.
            var isEditingCrop =  ActiveWorksheet.Drawing.ShapeEditingData?.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop;
            if (group.Enabled = !isEditingCrop)
            {
                var picture = FindSinglePicture(out var singularPicture, out var hasPicture);
                var items = group.Items;
                for (int i = 0, _ = items.Count; i < _; i++)
                {
                    var item = items[i];
                    switch (item.Name)
                    {
                        case "Color":
                            UpdateGalleryItemValues((((RibbonGallery2)item).Tag as RibbonGallery)!.Items);
                            break;
                        case "Change":
                            SetItemEnabled(item, hasPicture);
                            break;
                        case "ArtisticEffects":
                            // picture is checked for null because singularPicture stays true
                            // when FindSinglePicture finds no picture, such as when nothing is
                            // selected.
                            SetItemEnabled(item, singularPicture && picture != null && string.IsNullOrEmpty(picture.Formula));
                            UpdateGalleryItemValues((((RibbonGallery2)item).Tag as RibbonGallery)!.Items);
                            break;
                        case "Corrections":
                        case "Transparency":
                            // singularPicture is also true when nothing holds a picture, so these
                            // galleries stay enabled then.
                            SetItemEnabled(item, singularPicture);
                            UpdateGalleryItemValues((((RibbonGallery2)item).Tag as RibbonGallery)!.Items);
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Disables the picture styles group during crop editing and enables it again afterwards.
        /// </summary>
        private void UpdatePictureStylesGroup(RibbonTabItem tab)
        {
            var groupIndex = tab.Groups.IndexOf("PictureStyles");
            if (groupIndex == -1) return;
            var group = tab.Groups[groupIndex];

            var isEditingCrop = ActiveWorksheet.Drawing.ShapeEditingData?.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop;
            group.Enabled = !isEditingCrop;
        }
        /// <summary>
        /// Disables the whole Size group when a chart sheet's first processing object is a chart;
        /// this reads shapes[0], so that path expects at least one object. Otherwise it syncs the
        /// crop button's enabled and pressed state and fills the Width and Height boxes. Those
        /// boxes are disabled while cropping.
        /// </summary>
        private void UpdateSizeGroup(RibbonTabItem tab)
        {
            var groupIndex = tab.Groups.IndexOf("Size");
            if (groupIndex == -1) return;
            var sheet = ActiveWorksheet;
            var drawing = sheet.Drawing;
            var shapes = drawing.GetProcessingDrawingObjects();

            var isChartSheet = ((ISheet)sheet).Type == WorksheetType.Chart;
            var group = tab.Groups[groupIndex];
            if (isChartSheet && shapes[0].Type == GrapeCity.Spreadsheet.Drawing.ShapeType.Chart)
            {
                group.Enabled = false;
                return;
            }
            else
            {
                group.Enabled = true;
                var isEditingCrop = drawing.ShapeEditingData != null && drawing.ShapeEditingData.EditingType == GrapeCity.Spreadsheet.Drawing.ShapeEditingData.ShapeEditingType.Crop;
                // Stays empty until the Width or Height case first needs it, so
                // GetCommonPictureSize runs at most once per refresh even though both boxes read
                // it.
                GrapeCity.Drawing.Size size = GrapeCity.Drawing.Size.Empty;
                var items = group.Items;
                for (int i = 0, _ = items.Count; i < _; i++)
                {
                    var item = items[i];
                    switch (item.Name)
                    {
                        case "Crop":
                            // The ribbon item's Tag holds the underlying split button, so its own
                            // button part can be enabled and pressed directly.
                            var dropdownButton = (RibbonSplitButton)item.Tag;
                            if (shapes.Length == 1 && shapes[0] is GrapeCity.Spreadsheet.Drawing.Picture)
                            {
                                dropdownButton.ButtonEnabled = true;
                                dropdownButton.Pressed = isEditingCrop;
                            }
                            else
                            {
                                dropdownButton.ButtonEnabled = dropdownButton.Pressed = false;
                            }
                            break;
                        case "Width":
                            SetItemEnabled(item, !isEditingCrop);
                            if (isEditingCrop) break;
                            {
                                var dnb = (RibbonNumericBoxItem)item;
                                var enabled = dnb.Enabled = !isEditingCrop;
                                if (!enabled) continue;
                                if (size.IsEmpty)
                                {
                                    size = GetCommonPictureSize(sheet, shapes);
                                }
                                if (double.IsNaN(size.Width))
                                {
                                    // A NaN width means the selected shapes disagree, so the box
                                    // is cleared instead of showing one shape's value.
                                    dnb.ValueIsNull = true;
                                }
                                else
                                {
                                    dnb.Value = System.Convert.ToDecimal(size.Width);
                                }
                            }
                            break;
                        case "Height":
                            SetItemEnabled(item, !isEditingCrop);
                            if (isEditingCrop) break;
                            {
                                var dnb = (RibbonNumericBoxItem)item;
                                if (size.IsEmpty)
                                {
                                    size = GetCommonPictureSize(sheet, shapes);
                                }
                                if (double.IsNaN(size.Height))
                                {
                                    dnb.ValueIsNull = true;
                                }
                                else
                                {
                                    dnb.Value = System.Convert.ToDecimal(size.Height);
                                }
                            }
                            break;
                    }
                }
            }
        }
        /// <summary>
        /// Returns the width and height shared by all the shapes after rounding each one to a whole
        /// number, with NaN in a dimension where any two shapes differ. Example: widths 100.4 and
        /// 100.6 round to 100 and 101, so the width is NaN; heights 50.2 and 49.8 both round to 50,
        /// so the height is 50. On chart sheets, sizes come from the sheet's first drawing shape's
        /// CalculateRect at scale 1 instead of the shapes' own Width and Height. shapes must hold
        /// at least one element.
        /// </summary>
        private GrapeCity.Drawing.Size GetCommonPictureSize(Worksheet sheet, GrapeCity.Spreadsheet.Drawing.Shape[] shapes)
        {
            double width, height;
            var isChartSheet = ((ISheet)sheet).Type == WorksheetType.Chart;
            if (isChartSheet)
            {
                var pictureShape = sheet.Drawing.GetShape(0);
                var firstShapeRect = pictureShape.CalculateRect(null, shapes[0], GrapeCity.Drawing.Rectangle.Empty, 1);
                width = firstShapeRect.Width;
                height = firstShapeRect.Height;
            }
            else
            {
                width = shapes[0].Width;
                height = shapes[0].Height;
            }
            // AwayFromZero makes 100.5 round to 101, where the default banker's rounding would
            // give 100.
            width = Math.Round(width, MidpointRounding.AwayFromZero);
            height = Math.Round(height, MidpointRounding.AwayFromZero);
            for (int i = 1; i < shapes.Length; i++)
            {
                var w1 = isChartSheet ? sheet.Drawing.GetShape(0).CalculateRect(null, shapes[i], GrapeCity.Drawing.Rectangle.Empty, 1).Width : shapes[i].Width;
                var h1 = isChartSheet ? sheet.Drawing.GetShape(0).CalculateRect(null, shapes[i], GrapeCity.Drawing.Rectangle.Empty, 1).Height : shapes[i].Height;
                w1 = Math.Round(w1, MidpointRounding.AwayFromZero);
                h1 = Math.Round(h1, MidpointRounding.AwayFromZero);
                // Once a dimension is NaN, every later comparison with it is unequal, so it stays
                // NaN.
                if (w1 != width) width = double.NaN;
                if (h1 != height) height = double.NaN;
                // Stops early because nothing can change once both dimensions are NaN.
                if (double.IsNaN(width) && double.IsNaN(height)) break;
            }

            return new GrapeCity.Drawing.Size(width, height);
        }

        /// <summary>
        /// Starts the control's hyperlink annotation mode and always reports success.
        /// </summary>
        private bool StartAnnotationMode(BuiltInCommands cmd, object arg)
        {
            spreadControl.StartAnnotationMode(FarPoint.Win.Spread.AnnotationMode.Hyperlink);
            return true;
        }
        #endregion

        /// <summary>
        /// When the Picture Format tab is not selected, only marks its state invalid. When it is
        /// selected, updates its groups right away inside an IsUpdatingState bracket. A
        /// ShapeStateEventArgs refreshes only the groups its flags name: EditingState refreshes all
        /// four, Layout refreshes Arrange and Size, and PictureFormat refreshes Adjust. Other event
        /// args refresh all four groups only when RefreshAll is set. With no active worksheet, the
        /// tab is disabled.
        /// </summary>
        private void OnShapeStateChanged(UI.StateEventArgs e)
        {
            var tab = FindTabContainer(RibbonTabType.PictureFormat, true);
            var rbTab = (RibbonTab)tab.Tag;
            if (!tab.Selected)
            {
                rbTab.InvalidateState();
            }
            else
            {
                // IsUpdatingState stays true while the groups are changed and is cleared only
                // after the last update. An exception in an update would leave it set.
                IsUpdatingState = true;
                var sheet = ActiveWorksheet;
                if (sheet != null)
                {
                    tab.Enabled = true;
                    if (e is UI.ShapeStateEventArgs sse)
                    {
                        if (sse.EditingState || sse.Layout)
                        {
                            UpdateArrangeGroup(tab, null);
                            UpdateSizeGroup(tab);
                        }
                        if (sse.EditingState || sse.PictureFormat)
                        {
                            UpdateAdjustGroup(tab);
                        }
                        if (sse.EditingState)
                        {
                            UpdatePictureStylesGroup(tab);
                        }
                    }
                    else if (e.RefreshAll)
                    {
                        UpdateArrangeGroup(tab, null);
                        UpdateSizeGroup(tab);
                        UpdateAdjustGroup(tab);
                        UpdatePictureStylesGroup(tab);
                    }
                }
                else
                {
                    tab.Enabled = false;
                }
                IsUpdatingState = false;
            }
        }
    }
}
