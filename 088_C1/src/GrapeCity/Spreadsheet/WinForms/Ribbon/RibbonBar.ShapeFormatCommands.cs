/*
 * Applies fills, outlines, dash styles, line weights and arrowheads to the shapes being processed
 * on the active worksheet, and builds the ribbon color pickers, galleries and effects menu that
 * drive those actions. A picked value arrives as a palette index, a Color, a DashStyle, a double
 * weight or an arrowhead tuple. ExecuteShapeCommand2 turns it into a brush or setting, wraps it in
 * a shape actions command, and runs it through the control's undo manager so the change can be
 * undone. Tinted theme colors are stored as a luminance modulation followed by a luminance offset;
 * CreateTintedThemeColor writes that pair and GetThemeColorFromTransforms reads it back into a
 * tint. OnOutlineWeightDropDown highlights the gallery entry that matches the weight the selected
 * shapes share.
 */
using System;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    public partial class RibbonBar
    {
        #region Method

        /// <summary>
        /// Determines whether the auto shape type is treated as a text box shape.
        /// </summary>
        /// <param name="shapeType">The auto shape type.</param>
        /// <returns>true for text box shapes.</returns>
        private bool IsTextBoxShape(GrapeCity.Spreadsheet.Drawing.AutoShapeType shapeType)
        {
            // Tests the enum's integer value against fixed inclusive ranges, so both ends match
            // (68 and 71 are both text box values). Any value outside the listed ranges returns
            // false.
            int value = (int)shapeType;
            if (value >= 1 && value <= 2)
            {
                return true;
            }
            if (value >= 68 && value <= 71)
            {
                return true;
            }
            if (value >= 73 && value <= 74)
            {
                return true;
            }
            if (value == 83)
            {
                return true;
            }
            if (value >= 89 && value <= 116)
            {
                return true;
            }
            if (value >= 120 && value <= 128)
            {
                return true;
            }
            if (value >= 146 && value <= 147)
            {
                return true;
            }
            if (value >= 185 && value <= 187)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Creates a theme color with the luminance adjusted by the tint.
        /// </summary>
        /// <param name="themeColor">The theme color.</param>
        /// <param name="tint">The tint, positive to lighten and negative to darken.</param>
        /// <returns>The scheme color.</returns>
        internal GrapeCity.Core.SchemeColor CreateTintedThemeColor(GrapeCity.Core.SchemeThemeColors themeColor, double tint)
        {
            GrapeCity.Core.SchemeColor color = GrapeCity.Core.SchemeColor.CreateThemeColor(themeColor);
            // A positive tint moves luminance toward white: modulation 1 - tint and offset tint,
            // so 0.4 gives 0.6 and 0.4. Zero and negative tints take the else branch and only
            // scale luminance down: -0.25 gives modulation 0.75 and offset 0.
            if (0.0d < tint)
            {
                color.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceModulation, 1.0d - tint));
                color.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceOffset, tint));
            }
            else
            {
                color.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceModulation, 1.0d + tint));
                // The zero offset is still written, so every result carries exactly two transforms
                // in modulation-then-offset order. GetThemeColorFromTransforms relies on that
                // count and order to recover the tint; a zero tint comes back as modulation 1.0
                // with offset 0.
                color.Apply(GrapeCity.Core.ColorTransform.Create(GrapeCity.Core.ColorTransformType.LuminanceOffset, 0.0d));
            }
            return color;
        }

        /// <summary>
        /// Gets the tint of a cell of the theme color palette.
        /// </summary>
        /// <param name="row">The row of the tinted colors.</param>
        /// <param name="column">The column of the palette.</param>
        /// <returns>The tint.</returns>
        private double GetTintValue(int row, int column)
        {
            // The caller passes rows 0 to 4, one per tinted palette row. Column 0 gives about
            // -0.05, -0.15, -0.25, -0.35, then -0.5. Column 1 gives 0.5, then about 0.35, 0.25,
            // 0.15, 0.05. Column 2 gives -0.1, -0.25, -0.5, -0.75, -0.9.
            switch (column)
            {
                case 0:
                    if (row == 4)
                    {
                        return -0.5d;
                    }
                    else
                    {
                        return (row * -0.1d) - 0.05d;
                    }
                case 1:
                    if (row == 0)
                    {
                        return 0.5d;
                    }
                    else
                    {
                        return ((4 - row) * 0.1d) + 0.05d;
                    }
                case 2:
                    switch (row)
                    {
                        case 4:
                            return -0.9d;
                        case 0:
                            return -0.1d;
                        default:
                            return row * -0.25d;
                    }
                // Columns 3 and up lighten in the first three rows and darken after that. Rows 0
                // to 2 give 0.8, 0.6 and 0.4, and rows 3 and 4 give -0.25 and -0.5.
                default:
                    if (row < 3)
                    {
                        return 0.8d - (row * 0.2d);
                    }
                    return (row - 2) * -0.25d;
            }
        }

        /// <summary>
        /// Creates the shape command that applies the brush.
        /// </summary>
        /// <param name="command">The ribbon command.</param>
        /// <param name="shapes">The target shapes.</param>
        /// <param name="brush">The brush.</param>
        /// <returns>The shape command, or null.</returns>
        private GrapeCity.Spreadsheet.Commands.ShapeActionsCommand CreateShapeCommand(BuiltInCommands command, GrapeCity.Spreadsheet.Drawing.Shape[] shapes, GrapeCity.Drawing.Brush brush)
        {
            // Only the four color commands map to a factory. Any other command leaves null, and
            // both color branches of ExecuteShapeCommand2 treat null as failure and return false.
            GrapeCity.Spreadsheet.Commands.ShapeActionsCommand shapeCommand = null;
            switch (command)
            {
                case BuiltInCommands.ShapeOutline:
                    shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Outline(shapes, brush);
                    break;
                case BuiltInCommands.ShapeTextOutline:
                    shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.TextOutline(shapes, brush);
                    break;
                case BuiltInCommands.ShapeFill:
                    shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Fill(shapes, brush);
                    break;
                case BuiltInCommands.ShapeTextFill:
                    shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.TextFill(shapes, brush);
                    break;
            }
            return shapeCommand;
        }

        /// <summary>
        /// Applies a color, dash style, weight or arrowheads to the selected shapes.
        /// </summary>
        /// <param name="command">The ribbon command.</param>
        /// <param name="value">The selected value.</param>
        /// <returns>true if the command succeeded.</returns>
        private bool ExecuteShapeCommand2(BuiltInCommands command, object value)
        {
            // The shapes come from the sheet's drawing layer, with unsupported shapes filtered
            // out. When nothing drawable remains the filter returns null, so the method returns
            // false without running a command.
            IWorksheet sheet = ActiveWorksheet;
            GrapeCity.Spreadsheet.Drawing.Shape[] shapes = ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)sheet.Shapes).GetProcessingDrawingObjects();
            shapes = ExcludeNonDrawable(shapes);
            if (shapes != null)
            {
                GrapeCity.Spreadsheet.Commands.ShapeActionsCommand shapeCommand = null;
                if (value is int)
                {
                    // A palette index packs the column in its ones digit and the row in the tens.
                    // For example, 37 gives row 3 and column 7, which calls GetTintValue(2, 7) and
                    // yields tint 0.4, a lightened theme color 7.
                    int colorIndex = (int)value;
                    GrapeCity.Drawing.Brush brush = null;
                    int column = colorIndex % 10;
                    int row = colorIndex / 10;
                    if (row == 0)
                    {
                        // Row 0 is the plain theme row. The column is cast directly to the theme
                        // color enum, so the palette column order must match that enum's value
                        // order.
                        brush = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateThemeColor((GrapeCity.Core.SchemeThemeColors)column));
                    }
                    else if (5 < row)
                    {
                        // Rows above 5 share one standard row, indexed by column, whose colors are
                        // fixed ARGB values rather than theme colors.
                        int[] standardColors = new int[10] {
                            -4194304,
                            -65536,
                            -16384,
                            -256,
                            -7155632,
                            -16732080,
                            -16731920,
                            -16748352,
                            -16768928,
                            -9424736
                        };
                        brush = new GrapeCity.Drawing.SolidColorBrush(GrapeCity.Core.SchemeColor.CreateArgbColor(standardColors[column]));
                    }
                    else
                    {
                        // Rows 1 to 5 are the tinted rows. Subtracting 1 maps them onto rows 0 to
                        // 4 of GetTintValue.
                        double tint = GetTintValue(row - 1, column);
                        brush = new GrapeCity.Drawing.SolidColorBrush(CreateTintedThemeColor((GrapeCity.Core.SchemeThemeColors)column, tint));
                    }
                    shapeCommand = CreateShapeCommand(command, shapes, brush);
                    if (shapeCommand == null)
                    {
                        return false;
                    }
                }
                else if (value is Color)
                {
                    Color color = (Color)value;
                    GrapeCity.Drawing.Brush brush = null;
                    // A theme color with a nonzero tint is rebuilt through CreateTintedThemeColor,
                    // so the tint is stored as luminance transforms. Every other color is
                    // converted by the workbook's color manager.
                    if (color.Type == ColorType.Theme && color.Tint != 0)
                    {
                        GrapeCity.Core.SchemeColor schemeColor = CreateTintedThemeColor(color.ToThemeColors(), color.Tint);
                        brush = new GrapeCity.Drawing.SolidColorBrush(schemeColor);
                    }
                    else
                    {
                        brush = new GrapeCity.Drawing.SolidColorBrush(((ISheet)sheet).Workbook.WorkbookSet.ColorManager.ToSchemeColor(((ISheet)sheet).Workbook, color));
                    }
                    // An empty color still produces a brush, but one marked invisible; this is how
                    // the no-color choice reaches the command.
                    brush.Visible = !color.IsEmpty();
                    shapeCommand = CreateShapeCommand(command, shapes, brush);
                    if (shapeCommand == null)
                    {
                        return false;
                    }
                }
                else if (value is GrapeCity.Drawing.DashStyle)
                {
                    GrapeCity.Drawing.DashStyle dashStyle = (GrapeCity.Drawing.DashStyle)value;
                    // Dash styles apply only to outlines. A dash value sent with a fill command
                    // returns false without executing anything.
                    switch (command)
                    {
                        case BuiltInCommands.ShapeOutline:
                            shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.LineDash(shapes, dashStyle);
                            break;
                        case BuiltInCommands.ShapeTextOutline:
                            shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.TextLineDash(shapes, dashStyle);
                            break;
                        default:
                            return false;
                    }
                }
                else if (value is double)
                {
                    double weight = (double)value;
                    // The weight is passed through unchanged. As with dash styles, only the two
                    // outline commands accept it.
                    switch (command)
                    {
                        case BuiltInCommands.ShapeOutline:
                            shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.LineWeight(shapes, weight);
                            break;
                        case BuiltInCommands.ShapeTextOutline:
                            shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.TextLineWeight(shapes, weight);
                            break;
                        default:
                            return false;
                    }
                }
                else if (value is Tuple<GrapeCity.Drawing.ArrowheadStyle, GrapeCity.Drawing.ArrowheadStyle>)
                {
                    Tuple<GrapeCity.Drawing.ArrowheadStyle, GrapeCity.Drawing.ArrowheadStyle> arrowheads = ((Tuple<GrapeCity.Drawing.ArrowheadStyle, GrapeCity.Drawing.ArrowheadStyle>)value);
                    // Item1 and Item2 are passed as the two arrowhead styles in that order. This
                    // branch does not check the command, so arrowheads are applied for any command
                    // that sends a tuple.
                    shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ArrowHeads(shapes, arrowheads.Item1, arrowheads.Item2);
                }
                else
                {
                    return false;
                }
                // Every branch that reaches here has set a non-null command. Running it through
                // the undo manager records it for undo and returns its success flag.
                return spreadControl.UndoManager.Execute(shapeCommand).Success;
            }
            return false;
        }

        /// <summary>
        /// Removes the unsupported shapes.
        /// </summary>
        /// <param name="shapes">The shapes.</param>
        /// <returns>The supported shapes, or null if there are none.</returns>
        private GrapeCity.Spreadsheet.Drawing.Shape[] ExcludeNonDrawable(GrapeCity.Spreadsheet.Drawing.Shape[] shapes)
        {
            if (shapes == null)
            {
                return null;
            }
            // Makes two passes, first counting the supported shapes and then copying them, so the
            // result is sized exactly and keeps the input order.
            int count = 0;
            int length = shapes.Length;
            for (int i = 0; i < length; i++)
            {
                if (shapes[i].Type != GrapeCity.Spreadsheet.Drawing.ShapeType.Unsupported)
                {
                    count++;
                }
            }
            // Returns null rather than an empty array, so callers need only one null check for the
            // cases where there are no shapes or none are supported.
            if (count == 0)
            {
                return null;
            }
            GrapeCity.Spreadsheet.Drawing.Shape[] result = new GrapeCity.Spreadsheet.Drawing.Shape[count];
            count = 0;
            for (int i = 0; i < length; i++)
            {
                if (shapes[i].Type != GrapeCity.Spreadsheet.Drawing.ShapeType.Unsupported)
                {
                    result[count++] = shapes[i];
                }
            }
            return result;
        }

        /// <summary>
        /// Fills the selected shapes with a color.
        /// </summary>
        /// <param name="command">The ribbon command.</param>
        /// <param name="value">The color.</param>
        private void ApplyShapeFill(BuiltInCommands command, object value)
        {
            // Unlike ExecuteShapeCommand2, this path does not filter out unsupported shapes and
            // ignores the command's result. The value must be a boxed Color, or the unboxing below
            // throws InvalidCastException.
            IWorksheet sheet = ActiveWorksheet;
            GrapeCity.Spreadsheet.Drawing.Shape[] shapes = ((GrapeCity.Spreadsheet.Drawing.WorksheetDrawing)sheet.Shapes).GetProcessingDrawingObjects();
            if (shapes != null)
            {
                Color color = (Color)value;
                GrapeCity.Drawing.Brush brush = new GrapeCity.Drawing.SolidColorBrush(Workbook.WorkbookSet.ColorManager.ToSchemeColor(Workbook, color));
                brush.Visible = !color.IsEmpty();
                GrapeCity.Spreadsheet.Commands.ShapeActionsCommand shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Fill(shapes, brush);
                spreadControl.UndoManager.Execute(shapeCommand);
            }
        }

        /// <summary>
        /// Creates the outline color picker with its weight, dash and arrow galleries.
        /// </summary>
        /// <param name="resources">The resource manager.</param>
        /// <param name="isText">true for the text outline.</param>
        /// <returns>The outline picker.</returns>
        private RibbonSplitButton CreateOutlinePicker(global::RibbonResourceManager resources, bool isText)
        {
            // The picker is returned typed as a split button. AddFillItems casts it back to
            // RibbonColorPicker, so the concrete type must stay a color picker.
            RibbonColorPicker picker = new RibbonColorPicker("Outline", false);
            // The text outline picker hides its image and uses the text handler. The shape outline
            // picker keeps a small icon and uses the line handler.
            if (isText)
            {
                picker.ShowImage = false;
                picker.DropDown += OnTextLineColorChanged;
            }
            else
            {
                picker.DropDown += OnLineColorChanged;
                picker.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.ShapeOutline, RibbonIconItem.SmallIconSize);
            }
            picker.AutomaticColorText = resources.GetString("Home.Font.FillColor.Auto.Text");
            picker.NoColorText = resources.GetString("ShapeFormat.WordArtStyles.Outline.NoOutline");
            picker.MoreColorsText = resources.GetString("ShapeFormat.WordArtStyles.Outline.MoreColors.Text");
            picker.AutomaticColor = Color.WindowText;
            RibbonGallery weightGallery = CreateWeightGallery(picker, resources, isText ? "ShapeTextOutline" : "ShapeOutline");
            weightGallery.ToolTip = resources.GetString(isText ? "ColorPicker.Word.OutlineWeight.ToolTip" : "ColorPicker.OutlineWeight.ToolTip");
            // The isText flag stored here is read back as a bool by OnOutlineWeightDropDown to
            // choose between text and shape line weights.
            weightGallery.TagData = isText;
            weightGallery.NativeGallery.DropDown += OnOutlineWeightDropDown;
            AddDashesGallery(picker, resources, isText ? "ShapeTextOutline" : "ShapeOutline", isText);
            // Arrowheads are offered only for shape outlines, not for text outlines.
            if (!isText)
            {
                AddArrowsGallery(picker, resources);
            }
            return picker;
        }

        /// <summary>
        /// Selects the weight of the selected shapes in the weight gallery.
        /// </summary>
        /// <param name="sender">The gallery control.</param>
        /// <param name="e">The event data.</param>
        private void OnOutlineWeightDropDown(object sender, System.EventArgs e)
        {
            // The native gallery's Tag holds the ribbon gallery wrapper, whose TagData carries the
            // isText flag set in CreateOutlinePicker.
            global::RibbonGallery2 galleryControl = (global::RibbonGallery2)sender;
            RibbonGallery gallery = (RibbonGallery)galleryControl.Tag;
            bool isText = (bool)gallery.TagData;
            Worksheet sheet = ActiveWorksheet;
            GrapeCity.Spreadsheet.Drawing.Shape[] shapes = sheet.Drawing.GetProcessingDrawingObjects();
            // When the only selected shape is a group, its child shapes are compared instead, so
            // the gallery reflects the weight of the grouped lines.
            if (shapes.Length == 1)
            {
                GrapeCity.Spreadsheet.Drawing.GroupShape group = shapes[0] as GrapeCity.Spreadsheet.Drawing.GroupShape;
                if (group != null)
                {
                    shapes = GrapeCity.Spreadsheet.Drawing.WorksheetDrawing.GetChildrenShapes(group, false);
                }
            }
            double weight = GetCommonLineWeight(shapes, isText);
            if (!double.IsNaN(weight))
            {
                // Both sides are rounded to four decimals so that conversion noise does not
                // prevent a match.
                weight = Math.Round(weight, 4, MidpointRounding.AwayFromZero);
                RibbonGalleryItemCollection items = gallery.Items;
                int count = items.Count;
                for (int i = 0; i < count; i++)
                {
                    // Each gallery item stores its weight in points, which is converted to pixels
                    // at 96 DPI before comparing it with the shape weight. For example, 1 pt is
                    // 1/72 inch, or about 1.3333 pixels.
                    double itemWeight = GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.InchesToPixels(GrapeCity.Spreadsheet.IO.OpenXml.UnitConverter.PointsToInches((double)items[i].TagData), 96);
                    if (Math.Round(itemWeight, 4, MidpointRounding.AwayFromZero) == weight)
                    {
                        galleryControl.SelectedIndex = i;
                        return;
                    }
                }
            }
            // Mixed weights (NaN) or a weight with no matching item clear the selection.
            galleryControl.SelectedIndex = -1;
        }

        /// <summary>
        /// Gets the line weight shared by all shapes.
        /// </summary>
        /// <param name="shapes">The shapes.</param>
        /// <param name="isText">true to use the text outline.</param>
        /// <returns>The common weight, or NaN if the weights differ.</returns>
        private double GetCommonLineWeight(GrapeCity.Spreadsheet.Drawing.Shape[] shapes, bool isText)
        {
            // The first shape sets the reference weight, so the array must hold at least one
            // shape. A single shape returns its own weight.
            GrapeCity.Spreadsheet.Drawing.Shape shape = shapes[0];
            double weight;
            if (isText)
            {
                // In text mode, any shape without supported text makes the result NaN, because it
                // has no text outline weight to compare.
                if (shape.IsSupportedText())
                {
                    weight = shape.TextFrame.TextRange.Font.Line.Weight;
                }
                else
                {
                    return double.NaN;
                }
            }
            else
            {
                weight = shape.Line.Weight;
            }
            for (int i = 1; i < shapes.Length; i++)
            {
                shape = shapes[i];
                double otherWeight;
                if (isText)
                {
                    if (shape.IsSupportedText())
                    {
                        otherWeight = shape.TextFrame.TextRange.Font.Line.Weight;
                    }
                    else
                    {
                        return double.NaN;
                    }
                }
                else
                {
                    otherWeight = shape.Line.Weight;
                }
                // Weights are compared exactly. Any difference returns NaN, which the caller
                // treats as having no common weight.
                if (weight != otherWeight)
                {
                    return double.NaN;
                }
            }
            return weight;
        }

        /// <summary>
        /// Creates the effects menu.
        /// </summary>
        /// <param name="resources">The resource manager.</param>
        /// <param name="isText">true for the text effects.</param>
        /// <param name="option">The option passed to the galleries.</param>
        /// <returns>The effects menu.</returns>
        private RibbonMenu CreateEffectsMenu(global::RibbonResourceManager resources, bool isText, bool option)
        {
            // The option flag is passed unchanged to every gallery builder, and the text menu
            // hides its image and uses the text effects handler.
            RibbonMenu menu = new RibbonMenu("Effects");
            if (isText)
            {
                menu.ShowImage = false;
                menu.DropDown += OnTextEffectsChanged;
            }
            else
            {
                menu.DropDown += OnShapeEffectsChanged;
                menu.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.ShapeEffects, RibbonIconItem.SmallIconSize);
            }
            menu.PreferredItemSize = ItemSize.Large;
            RibbonGallery shadowGallery = CreateShadowGallery(resources, isText, option);
            menu.Items.Add(shadowGallery);
            RibbonGallery reflectionGallery = CreateReflectionGallery(resources, isText, option);
            menu.Items.Add(reflectionGallery);
            RibbonGallery glowGallery = CreateGlowGallery(resources, isText, option);
            menu.Items.Add(glowGallery);
            // Soft edges, and the large icons on all four galleries, are added only for the shape
            // menu. The text menu has just the three galleries, with no icons set here.
            if (!isText)
            {
                RibbonGallery softEdgesGallery = CreateSoftEdgesGallery(resources, option);
                menu.Items.Add(softEdgesGallery);
                shadowGallery.IconSet.AddFromResources("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.ShapeFormat.ShapeStyles.Effects.Shadow.ico", RibbonIconItem.LargeIconSizes, false);
                reflectionGallery.IconSet.AddFromResources("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.ShapeFormat.ShapeStyles.Effects.Reflection.ico", RibbonIconItem.LargeIconSizes, false);
                glowGallery.IconSet.AddFromResources("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.ShapeFormat.ShapeStyles.Effects.Glow.ico", RibbonIconItem.LargeIconSizes, false);
                softEdgesGallery.IconSet.AddFromResources("GrapeCity.Spreadsheet.WinForms.Ribbon.Resources.Images.ShapeFormat.ShapeStyles.Effects.SoftEdges.ico", RibbonIconItem.LargeIconSizes, false);
            }
            // Runs after every gallery has been added, so soft edges also gets the shared resource
            // key base.
            foreach (RibbonItem item in menu.Items)
            {
                item.ResourceKeyBase = "ShapeFormat.WordArtStyles.Effects";
            }
            return menu;
        }

        /// <summary>
        /// Adds the fill, outline and effects items to the group.
        /// </summary>
        /// <param name="group">The ribbon group.</param>
        /// <param name="resources">The resource manager.</param>
        /// <param name="isText">true for the text items.</param>
        private void AddFillItems(RibbonGroup group, global::RibbonResourceManager resources, bool isText)
        {
            RibbonColorPicker fillPicker = new RibbonColorPicker("Fill", false);
            if (isText)
            {
                // Fill and outline pickers carry command names that match the BuiltInCommands
                // members handled by CreateShapeCommand.
                fillPicker.DropDown += OnTextFillColorChanged;
            }
            else
            {
                fillPicker.DropDown += OnFillColorChanged;
            }
            fillPicker.IconSet.SetIcon(isText ? global::RibbonResourceManager.RibbonIcons.Font : global::RibbonResourceManager.RibbonIcons.FontFillColor, RibbonIconItem.SmallIconSize);
            fillPicker.ToolTip = resources.GetString(isText ? "ColorPicker.TextFill.ToolTip" : "ColorPicker.ShapeFill.ToolTip");
            fillPicker.AutomaticColorText = resources.GetString("Home.Font.FillColor.Auto.Text");
            fillPicker.NoColorText = resources.GetString("ColorPicker.NoFill");
            fillPicker.MoreColorsText = resources.GetString("ShapeFormat.WordArtStyles.Fill.MoreColors.Text");
            fillPicker.CommandName = isText ? "ShapeTextFill" : "ShapeFill";
            fillPicker.AutomaticColor = isText ? Color.WindowText : Color.Window;
            // Sets the colors each picker starts with: automatic for text, and for shapes theme
            // Accent2 with tint 0 for fill and Accent1 for the outline below.
            fillPicker.SetCommandColor(isText ? Color.Auto : Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent2, 0), spreadControl.AsWorkbook());
            // The picture button and the gradient gallery are nested inside the fill picker's
            // drop-down, not added to the group directly.
            RibbonButton pictureButton = new RibbonButton("Picture");
            pictureButton.ToolTip = resources.GetString(isText ? "ColorPicker.Word.PictureFill.ToolTip" : "ColorPicker.PictureFill.ToolTip");
            pictureButton.CommandName = isText ? "ShapeTextPictureFill" : "ShapePictureFill";
            pictureButton.ResourceKeyBase = "ShapeFormat.WordArtStyles.Fill";
            pictureButton.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.PictureInsert, RibbonIconItem.SmallIconSize);
            fillPicker.Items.Add(pictureButton);
            RibbonGallery gradientGallery = CreateGradientGallery(resources, isText);
            gradientGallery.ToolTip = resources.GetString(isText ? "ColorPicker.Word.Gradient.ToolTip" : "ColorPicker.Gradient.ToolTip");
            gradientGallery.IconSet.SetIcon(global::RibbonResourceManager.RibbonIcons.WordArtFillGradient, RibbonIconItem.SmallIconSize);
            fillPicker.Items.Add(gradientGallery);
            group.Add(fillPicker);
            RibbonSplitButton outlinePicker = CreateOutlinePicker(resources, isText);
            outlinePicker.ToolTip = resources.GetString(isText ? "ColorPicker.TextOutline.ToolTip" : "ColorPicker.ShapeOutline.ToolTip");
            outlinePicker.CommandName = isText ? "ShapeTextOutline" : "ShapeOutline";
            ((RibbonColorPicker)outlinePicker).SetCommandColor(isText ? Color.Auto : Color.FromThemeColor(GrapeCity.Core.ThemeColors.Accent1, 0), spreadControl.AsWorkbook());
            group.Add(outlinePicker);
            // The effects menu is always built here with option false.
            RibbonMenu effectsMenu = CreateEffectsMenu(resources, isText, false);
            effectsMenu.ToolTip = resources.GetString(isText ? "ColorPicker.TextEffects.ToolTip" : "ColorPicker.ShapeEffects.ToolTip");
            group.Add(effectsMenu);
        }

        /// <summary>
        /// Fills the selected shapes or their text with a picture chosen by the user.
        /// </summary>
        /// <param name="command">The ribbon command.</param>
        /// <param name="value">The command value.</param>
        /// <returns>true if the command succeeded.</returns>
        private bool ApplyPictureFill(BuiltInCommands command, object value)
        {
            FarPoint.Win.Spread.RalraNo spread = spreadControl;
            GrapeCity.Spreadsheet.Drawing.Shape[] shapes = ActiveWorksheet.Drawing.GetProcessingDrawingObjects();
            string imagePath;
            GrapeCity.Spreadsheet.Commands.ShapeActionsCommand shapeCommand;
            // The file dialog opens only when shapes exist, because of short-circuit evaluation. A
            // cancelled dialog returns null, and the method then returns false.
            if (shapes != null && (imagePath = BrowseForImageFile()) != null)
            {
                GrapeCity.Drawing.Brush brush =
                        new GrapeCity.Drawing.ImageBrush(imagePath);
                // Any command other than the text picture fill fills the shape body. Unsupported
                // shapes are not filtered out on this path.
                if (command != BuiltInCommands.ShapeTextPictureFill)
                {
                    shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Fill(shapes, brush);
                }
                else
                {
                    shapeCommand = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.TextFill(shapes, brush);
                }
                return spread.UndoManager.Execute(shapeCommand).Success;
            }
            return false;
        }

        /// <summary>
        /// Converts a scheme color to a color, keeping the tint of a theme color.
        /// </summary>
        /// <param name="workbook">The workbook.</param>
        /// <param name="schemeColor">The scheme color.</param>
        /// <returns>The color.</returns>
        private Color GetThemeColorFromTransforms(IWorkbook workbook, GrapeCity.Core.SchemeColor schemeColor)
        {
            Color color = workbook.WorkbookSet.ColorManager.ToColor(workbook, schemeColor);
            // Recovers a tint only when the color is a theme color with exactly two transforms,
            // modulation first and offset second, which is the pair CreateTintedThemeColor writes.
            // Any other transform layout returns the color manager's result unchanged.
            if (color.Type == ColorType.Theme && schemeColor.GetColorTransformCount() == 2)
            {
                GrapeCity.Core.ColorTransform transform = schemeColor.GetColorTransform(0);
                if (transform.Type == GrapeCity.Core.ColorTransformType.LuminanceModulation)
                {
                    double lumMod = transform.Value;
                    transform = schemeColor.GetColorTransform(1);
                    if (transform.Type == GrapeCity.Core.ColorTransformType.LuminanceOffset)
                    {
                        double lumOff = transform.Value;
                        double tint = 0.0d;
                        // A zero offset means darkening, so the tint is the modulation minus one;
                        // for example, 0.75 gives -0.25. A nonzero offset is the tint itself, so
                        // 0.4 gives 0.4 and the modulation is ignored.
                        if (lumOff == 0.0d)
                        {
                            tint = lumMod - 1.0d;
                        }
                        else
                        {
                            tint = lumOff;
                        }
                        // The theme color index is taken from the B member of the converted color
                        // and rebuilt together with the recovered tint.
                        return Color.FromThemeColor((GrapeCity.Core.ThemeColors)(int)color.B, tint);
                    }
                }
            }
            return color;
        }
        #endregion
    }
}
