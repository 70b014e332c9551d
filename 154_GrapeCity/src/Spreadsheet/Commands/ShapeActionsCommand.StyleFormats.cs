/*
 * Applies style-format, effect, fill, line and gradient settings to selected shapes, and holds
 * helper predicates the command uses to decide what to act on. GetShapesForStyleFormat and
 * CollectLeafShapes narrow a selection to the shapes that should receive a style, flattening
 * groups and dropping form controls. ApplyTextStyle, ApplyShapeEffects and ApplyShapeFormat then
 * write the command's optional fields onto the shapes, the latter two through a ShapeRangeImpl
 * built over them; when PreserveUserData is set, many of those settings go to the shapes' text
 * font instead of the shape body. ApplyGradientPreset builds gradients from three parallel tables
 * and the source fill's colour, using temporary rectangles to read a colour through a fresh fill.
 * The remaining members check selection state, enter shape editing, record group state before
 * transforms, and classify action and shape types.
 */
using System;
using System.Collections.Generic;
using GrapeCity.CalcEngine;
using GrapeCity.Core;
using GrapeCity.Drawing;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Spreadsheet.Drawing.Internals;
using GrapeCity.Spreadsheet.FormControls;
using GrapeCity.Spreadsheet.Imaging;

namespace GrapeCity.Spreadsheet.Commands
{
    public partial class ShapeActionsCommand : Command
    {
        /// <summary>
        /// Returns true only when the drawing's processing list has the same length as the given
        /// array and every given shape is flagged Selected. Identity is not compared, so any set of
        /// the same size passes the length test. An empty array matched by an empty processing list
        /// returns true, and a null processing list returns false.
        /// </summary>
        private bool AllShapesSelected(WorksheetDrawing drawing, Shape[] shapes)
        {
            Shape[] processing = drawing.GetProcessingDrawingObjects();
            // The length test runs first so that a mismatched count returns false without walking
            // the array.
            if (processing != null && processing.Length == shapes.Length)
            {
                for (int i = 0, count = shapes.Length; i < count; i++)
                {
                    if (!shapes[i].Selected)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Narrows a selection to the shapes a style format should reach. Form controls are dropped
        /// when the selection is mixed, and groups are replaced by their leaf shapes when
        /// includeChildren is true. The result may be the very array passed in, not a copy, so
        /// callers must not assume they can modify it freely. Example: [Control, Control, Rect]
        /// returns [Rect]; [Rect, Control, Group(A, B)] returns [Rect, A, B]; [Rect, Ellipse]
        /// returns the input array itself.
        /// </summary>
        public static Shape[] GetShapesForStyleFormat(Shape[] shapes, bool includeChildren = true)
        {
            int formControlIndex = -1;
            int count = shapes.Length;
            Shape shape;
            int start = 0;
            // Only the first form control's position matters; the scan stops at it.
            for (int i = 0; i < count; i++)
            {
                if (shapes[i].Type == ShapeType.FormControl)
                {
                    formControlIndex = i;
                    break;
                }
            }
            if (formControlIndex != -1)
            {
                // A lone form control is styled as it is rather than being filtered out.
                if (shapes.Length == 1)
                    return shapes;
                // When the selection starts with controls, start is moved to the first non-control
                // so the collecting loop below skips the leading run. A control found later leaves
                // start at 0, and such controls are skipped one by one in that loop instead.
                if (formControlIndex == 0)
                {
                    // 如果shape为控件,判断后面所有的是否含有图形
                    for (int i = formControlIndex; i < count; i++)
                    {
                        shape = shapes[i];
                        if (shape.Type != ShapeType.FormControl)
                        {
                            start = i;
                            break;
                        }
                        // Reached only when every shape is a form control, in which case the
                        // selection is returned unchanged.
                        if (i == count - 1)
                            return shapes;
                    }
                }
            }
            else
            {
                // 如果不包含控件,且不含组,直接返回
                bool isTrue = false;
                // With no form control present, flattening is needed only if some shape is a
                // GroupShape; otherwise the input array is returned as is. An empty array also
                // takes this early return.
                for (int i = 0; i < count; i++)
                {
                    if (shapes[i] is GroupShape)
                    {
                        isTrue = true;
                        break;
                    }
                }
                if (!isTrue)
                    return shapes;
            }
            List<Shape> childrendShapes = new List<Shape>();

            // Collects every non-control shape from start onward in selection order; with
            // includeChildren false, groups are kept whole and the result is a filtered copy.
            for (int i = start; i < count; i++)
            {
                shape = shapes[i];
                if (shape.Type != ShapeType.FormControl)
                {
                    if (includeChildren)
                    {
                        CollectLeafShapes(childrendShapes, shapes[i]);
                    }
                    else
                    {
                        childrendShapes.Add(shape);
                    }
                }
            }
            return childrendShapes.ToArray();
        }

        /// <summary>
        /// Depth-first walk that appends leaf shapes to list in child order. Groups are opened
        /// recursively at any depth, and form controls anywhere in the tree are skipped.
        /// </summary>
        private static void CollectLeafShapes(List<Shape> list, Shape shape)
        {
            switch (shape.Type)
            {
                case ShapeType.Group:
                    {
                        int count = shape.ChildCount;
                        for (int i = 0; i < count; i++)
                        {
                            CollectLeafShapes(list, shape.GetChildShape(i));
                        }
                        break;
                    }
                case ShapeType.FormControl:
                    break;
                default:
                    list.Add(shape);
                    break;
            }
        }

        /// <summary>
        /// Copies the font, text-colour and alignment parts of a style format onto one shape's text
        /// frame. Only attributes the format marks as set are written, so unset parts leave the
        /// shape's current values untouched. A shape without a text frame receives nothing; a null
        /// font skips only the font part, and alignment is still applied.
        /// </summary>
        private void ApplyTextStyle(IShape shape, ref StyleFormat styleFormat)
        {
            ITextFrame textFrame = shape.TextFrame;
            if (textFrame != null)
            {
                ITextFont font = textFrame.TextRange.Font;
                if (font != null)
                {
                    Font styleFont = styleFormat.Font;
                    if (styleFont.IsSet(FontAttributes.Name))
                    {
                        font.Name = styleFont.Name;
                    }
                    if (styleFont.IsSet(FontAttributes.Size))
                    {
                        font.Size = styleFont.Size;
                    }
                    if (styleFont.IsSet(FontAttributes.Bold))
                    {
                        font.Bold = styleFont.Bold;
                    }
                    if (styleFont.IsSet(FontAttributes.Italic))
                    {
                        font.Italic = styleFont.Italic;
                    }
                    if (styleFont.IsSet(FontAttributes.Underline))
                    {
                        // The two accounting underline styles have no separate text form and fall
                        // back to their plain single or double counterparts; any other value
                        // leaves the underline unchanged.
                        switch (styleFont.Underline)
                        {
                            case UnderlineStyle.None:
                                {
                                    font.Underline = TextUnderline.None;
                                    break;
                                }
                            case UnderlineStyle.Single:
                            case UnderlineStyle.SingleAccounting:
                                {
                                    font.Underline = TextUnderline.Single;
                                    break;
                                }
                            case UnderlineStyle.Double:
                            case UnderlineStyle.DoubleAccounting:
                                {
                                    font.Underline = TextUnderline.Double;
                                    break;
                                }
                        }
                    }
                    if (styleFont.IsSet(FontAttributes.Color))
                    {
                        // The cell colour is converted to a scheme colour for this workbook, and
                        // the fill is made visible so the colour actually shows.
                        font.Fill.ForeColor.Color = this.Workbook.WorkbookSet.ColorManager.ToSchemeColor(this.Workbook, styleFormat.Font.Color);
                        font.Fill.Visible = true;
                    }
                    // Bit 4 of the raw attribute flags gates copying the format's pattern colour
                    // into the font fill's back colour, again forcing the fill visible.
                    if (((int)styleFormat._attributes & 4) != 0)
                    {
                        font.Fill.BackColor.Color = this.Workbook.WorkbookSet.ColorManager.ToSchemeColor(this.Workbook, styleFormat.Fill.PatternColor);
                        font.Fill.Visible = true;
                    }
                }
                if (styleFormat.Alignment.IsSet(AlignmentAttributes.HAlignment))
                {
                    textFrame.HorizontalAlignment = styleFormat.Alignment.HAlignment;
                }
                if (styleFormat.Alignment.IsSet(AlignmentAttributes.VAlignment))
                {
                    textFrame.VerticalAlignment = styleFormat.Alignment.VAlignment;
                }
                // Rotation is mapped to an orientation: -90 gives Downward, 90 gives Upward, 255
                // gives HorizontalRotatedFarEast, and every other value, including 0 or 45, gives
                // Horizontal. The early returns only skip the remaining branches, since nothing
                // follows this block.
                if (styleFormat.Alignment.IsSet(AlignmentAttributes.TextRotation))
                {
                    int textRotation = styleFormat.Alignment.TextRotation;
                    if (textRotation == -90)
                    {
                        textFrame.Orientation = TextOrientation.Downward;
                        return;
                    }
                    if (textRotation == 90)
                    {
                        textFrame.Orientation = TextOrientation.Upward;
                        return;
                    }
                    if (textRotation != 255)
                    {
                        textFrame.Orientation = TextOrientation.Horizontal;
                        return;
                    }
                    textFrame.Orientation = TextOrientation.HorizontalRotatedFarEast;
                }
            }
        }

        /// <summary>
        /// Writes the command's optional shadow, reflection, soft-edge and glow settings onto a
        /// range built over the shapes. Each setting is applied only when its field is non-null.
        /// shapes must contain at least one shape, because its first entry supplies the drawing.
        /// With PreserveUserData, shadow, reflection and glow go to the text font, while soft edge
        /// always goes to the shape range.
        /// </summary>
        private void ApplyShapeEffects(Shape[] shapes)
        {
            WorksheetDrawing worksheetDrawing = shapes[0].WorksheetDrawing;
            ShapeRangeImpl shapeRangeImpl = new ShapeRangeImpl(worksheetDrawing, 0, shapes);
            if (this.shadowType != null)
            {
                IShadowFormat shadowFormat = this.PreserveUserData ? shapeRangeImpl.TextFrame.TextRange.Font.Shadow : shapeRangeImpl.Shadow;
                // Unspecified turns the shadow off rather than being stored as a type.
                if (this.shadowType.Value == ShadowType.Unspecified)
                {
                    shadowFormat.Visible = false;
                }
                else
                {
                    shadowFormat.Type = this.shadowType.Value;
                    shadowFormat.Visible = true;
                }
            }
            if (this.reflectionType != null)
            {
                IReflectionFormat reflectionFormat = this.PreserveUserData ? shapeRangeImpl.TextFrame.TextRange.Font.Reflection : shapeRangeImpl.Reflection;
                reflectionFormat.Type = this.reflectionType.Value;
            }
            if (this.softEdgeType != null)
            {
                shapeRangeImpl.SoftEdge.Type = this.softEdgeType.Value;
            }
            // The glow preset block ends in a return on every path, so when glowPreset is set,
            // glowColor below is never applied. This includes presets outside the listed cases,
            // which return without changing anything.
            if (this.glowPreset != null)
            {
                IGlowFormat glowFormat = this.PreserveUserData ? shapeRangeImpl.TextFrame.TextRange.Font.Glow : shapeRangeImpl.Glow;
                switch (this.glowPreset.Value)
                {
                    // None clears the glow by setting its radius to zero and skips the colour
                    // step.
                    case ShapeGlowPreset.None:
                        {
                            glowFormat.Radius = 0.0;
                            return;
                        }
                    case ShapeGlowPreset.Accent1Point5:
                    case ShapeGlowPreset.Accent2Point5:
                    case ShapeGlowPreset.Accent3Point5:
                    case ShapeGlowPreset.Accent4Point5:
                    case ShapeGlowPreset.Accent5Point5:
                    case ShapeGlowPreset.Accent6Point5:
                        {
                            glowFormat.Radius = 7.0;
                            break;
                        }
                    case ShapeGlowPreset.Accent1Point8:
                    case ShapeGlowPreset.Accent2Point8:
                    case ShapeGlowPreset.Accent3Point8:
                    case ShapeGlowPreset.Accent4Point8:
                    case ShapeGlowPreset.Accent5Point8:
                    case ShapeGlowPreset.Accent6Point8:
                        {
                            glowFormat.Radius = 11.0;
                            break;
                        }
                    case ShapeGlowPreset.Accent1Point11:
                    case ShapeGlowPreset.Accent2Point11:
                    case ShapeGlowPreset.Accent3Point11:
                    case ShapeGlowPreset.Accent4Point11:
                    case ShapeGlowPreset.Accent5Point11:
                    case ShapeGlowPreset.Accent6Point11:
                        {
                            glowFormat.Radius = 15.0;
                            break;
                        }
                    case ShapeGlowPreset.Accent1Point18:
                    case ShapeGlowPreset.Accent2Point18:
                    case ShapeGlowPreset.Accent3Point18:
                    case ShapeGlowPreset.Accent4Point18:
                    case ShapeGlowPreset.Accent5Point18:
                    case ShapeGlowPreset.Accent6Point18:
                        {
                            glowFormat.Radius = 24.0;
                            break;
                        }
                    default:
                        {
                            return;
                        }
                }
                // The glow colour comes from the preset's integer value: (value - 1) % 6 + 4 picks
                // a theme colour, so a value of 8 gives (7 % 6) + 4 = 5. The colour then gets a
                // shade and a saturation transform, and the transparency is set to about 0.4.
                int presetIndex = (int)this.glowPreset.Value;
                SchemeColor schemeColor = SchemeColor.CreateThemeColor((SchemeThemeColors)((presetIndex - 1) % 6 + 4));
                schemeColor.Apply(new ColorTransform(ColorTransformType.Shade, 40000));
                schemeColor.Apply(new ColorTransform(ColorTransformType.Saturation, 175000));
                glowFormat.Transparency = 0.39999997615814209;
                glowFormat.Color.Color = schemeColor;
                return;
            }
            // A plain glow colour is used only when no glow preset was given, and it gets a fixed
            // radius of 11.
            if (this.glowColor != null)
            {
                IGlowFormat colorGlowFormat = this.PreserveUserData ? shapeRangeImpl.TextFrame.TextRange.Font.Glow : shapeRangeImpl.Glow;
                colorGlowFormat.Color.Color = worksheetDrawing.Worksheet.WorkbookSet.ColorManager.ToSchemeColor(this.Workbook, this.glowColor.Value);
                colorGlowFormat.Radius = 11.0;
            }
        }

        /// <summary>
        /// Walks a group tree and, for every leaf with a text frame, turns its text fill into a
        /// solid fill. CopyFillColor receives the same font fill as both source and target, so each
        /// leaf keeps the first colour of the gradient its fill had or would get. Leaves are cast
        /// to Shape to reach their worksheet.
        /// </summary>
        private void ApplyTextFillToGroup(IShape shape)
        {
            if (shape == null)
            {
                return;
            }
            if (shape.GroupItems.Count > 0)
            {
                for (int i = 0, count = shape.GroupItems.Count; i < count; i++)
                {
                    ApplyTextFillToGroup(shape.GroupItems[i]);
                }
                return;
            }
            if (shape.TextFrame != null)
            {
                CopyFillColor(shape.TextFrame.TextRange.Font.Fill, shape.TextFrame.TextRange.Font.Fill, ((Shape)shape).WorksheetDrawing.Worksheet);
            }
        }

        /// <summary>
        /// Replaces target with a solid fill whose colour is the first gradient stop of source. For
        /// a non-gradient source, that stop is produced by applying gradient preset 0 to a
        /// temporary rectangle's fill and reading its first stop, so the tint from the preset's
        /// lighten or darken branch is included. The colour is read before target.Solid() runs,
        /// because callers pass the same fill as source and target.
        /// </summary>
        private void CopyFillColor(IFillFormat source, IFillFormat target, Worksheet worksheet)
        {
            IColorFormat colorFormat = null;
            if (source.Type == FillType.Gradient)
            {
                colorFormat = source.GradientStops[0].Color;
            }
            else
            {
                IShape shape = WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, worksheet, false);
                ApplyGradientPreset(source, shape.Fill, 0, worksheet.Workbook);
                colorFormat = shape.Fill.GradientStops[0].Color;
            }
            SchemeColor color = colorFormat.Color;
            target.Solid();
            target.ForeColor.Color = color;
        }

        /// <summary>
        /// Recursive counterpart of ApplyGradientPreset for text. Every leaf with a text frame gets
        /// the preset applied to its font fill, all built from the same source fill.
        /// </summary>
        private void ApplyGradientPresetToGroup(IShape shape, IFillFormat source, int preset, Workbook workbook)
        {
            if (shape == null)
            {
                return;
            }
            if (shape.GroupItems.Count > 0)
            {
                for (int i = 0, count = shape.GroupItems.Count; i < count; i++)
                {
                    ApplyGradientPresetToGroup(shape.GroupItems[i], source, preset, workbook);
                }
                return;
            }
            if (shape.TextFrame != null)
            {
                ApplyGradientPreset(source, shape.TextFrame.TextRange.Font.Fill, preset, workbook);
            }
        }

        /// <summary>
        /// Builds a gradient on target from preset and the colour of source. styles, variants and
        /// angles are parallel 13-entry tables indexed by presetIndex; presets 13 to 25 reuse rows
        /// 0 to 12 but never take the lightening branch. Any preset below 0 or above 25 indexes
        /// outside the tables and throws. Example: preset 14 gives row 1, angle 90, style 4,
        /// variant 3; for a solid source the stops then get tint/shade -0.7, -0.325 and 0.
        /// </summary>
        private void ApplyGradientPreset(IFillFormat source, IFillFormat target, int preset, Workbook workbook)
        {
            int[] styles = new int[]
            {
                1,
                4,
                0,
                3,
                3,
                5,
                2,
                5,
                3,
                3,
                0,
                4,
                1
            };
            int[] variants = new int[]
            {
                3,
                3,
                3,
                0,
                1,
                3,
                3,
                3,
                2,
                3,
                3,
                3,
                3
            };
            double[] angles = new double[]
            {
                45,
                90,
                135,
                -1,
                -1,
                0,
                -1,
                180,
                -1,
                -1,
                315,
                270,
                225
            };
            // The colour is resolved through a temporary shape so that reading it leaves source
            // unchanged; it feeds both the stop colours and the luminosity test below.
            IColorFormat colorFormat = ResolveFillColor(source, workbook.ActiveSheet);
            int presetIndex = (preset > 12) ? (preset - 13) : preset;
            double gradientAngle = angles[presetIndex];
            GradientStyle gradientStyle = (GradientStyle)styles[presetIndex];
            FillType type = source.Type;
            bool isMidtone = IsMidtoneFill(source, workbook);
            // A gradient source keeps its own stop count and stops. Any other fill is expanded to
            // three stops of one colour at positions 0, 0.5 and 1, which the tint/shade step below
            // then differentiates.
            int count = (type == FillType.Gradient) ? source.GradientStops.Count : 3;
            SchemeGradientStop[] stops = new SchemeGradientStop[count];
            Color color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, colorFormat.Color);
            if (type == FillType.Gradient)
            {
                for (int i = 0; i < count; i++)
                {
                    stops[i] = new SchemeGradientStop(source.GradientStops[i].Color.Color, source.GradientStops[i].Position);
                }
            }
            else
            {
                SchemeColor stopColor;
                // A theme colour is kept as a theme reference so the gradient follows theme
                // changes; other colours are fixed to their ARGB value.
                if (colorFormat.Type == GrapeCity.Core.ColorType.SchemeColor)
                {
                    stopColor = SchemeColor.CreateThemeColor(colorFormat.ObjectThemeColor);
                }
                else
                {
                    stopColor = SchemeColor.CreateArgbColor(colorFormat.ARGB);
                }
                stops[0] = new SchemeGradientStop(stopColor, 0.0);
                stops[1] = new SchemeGradientStop(stopColor, 0.5);
                stops[2] = new SchemeGradientStop(stopColor, 1.0);
            }
            // The style and variant are applied through Gradient first, and the angle is set
            // afterwards.
            target.Gradient(gradientStyle, variants[presetIndex], stops);
            target.GradientAngle = gradientAngle;
            // Only generated three-stop gradients are re-tinted; a source that already had a
            // gradient keeps its stop colours. The condition reduces to preset <= 12 together with
            // either a midtone source or a luminosity of at most 0.8412. Example: a solid colour
            // with luminosity 0.9 under preset 2 takes the darkening values -0.7, -0.325 and 0.
            if (type != FillType.Gradient)
            {
                HslColor hslColor = new HslColor(color);
                bool lighten = (isMidtone || (hslColor.Luminosity >= 0.203921586 && hslColor.Luminosity <= 0.8412) || hslColor.Luminosity < 0.203921586) && (preset <= 12);
                if (lighten)
                {
                    target.GradientStops[0].Color.TintAndShade = 0.33999999999999997;
                    target.GradientStops[1].Color.TintAndShade = 0.5549999999999999;
                    target.GradientStops[2].Color.TintAndShade = 0.765;
                }
                else
                {
                    target.GradientStops[0].Color.TintAndShade = -0.7;
                    target.GradientStops[1].Color.TintAndShade = -0.325;
                    target.GradientStops[2].Color.TintAndShade = 0.0;
                }
            }
            // These five rows are the ones whose angle entry is -1; they get a fill rectangle
            // chosen per row and a circular path shade.
            if (presetIndex == 3 || presetIndex == 4 || presetIndex == 6 || presetIndex == 8 || presetIndex == 9)
            {
                switch (presetIndex)
                {
                    case 3:
                        {
                            target.FillRectangle = new Rectangle(100000.0, 100000.0, 0.0, 0.0);
                            break;
                        }
                    case 4:
                        {
                            target.FillRectangle = new Rectangle(0.0, 100000.0, 100000.0, 0.0);
                            break;
                        }
                    case 6:
                        {
                            target.FillRectangle = new Rectangle(50000.0, 50000.0, 50000.0, 50000.0);
                            break;
                        }
                    case 8:
                        {
                            target.FillRectangle = new Rectangle(100000.0, 0.0, 0.0, 100000.0);
                            break;
                        }
                    case 9:
                        {
                            target.FillRectangle = new Rectangle(0.0, 0.0, 100000.0, 100000.0);
                            break;
                        }
                }
                target.PathShadeType = GrapeCity.Drawing.PathShadeType.Circle;
            }
        }

        /// <summary>
        /// Copies the fore colour of a solid fill, or the first gradient stop colour of any other
        /// fill, into a newly created rectangle and returns that rectangle's fore colour format.
        /// Callers can then read type, theme colour or ARGB without holding a reference into the
        /// original fill.
        /// </summary>
        private IColorFormat ResolveFillColor(IFillFormat fill, Worksheet worksheet)
        {
            IShape shape = WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, worksheet, false);
            IColorFormat colorFormat = (fill.Type == FillType.Solid) ? fill.ForeColor : fill.GradientStops[0].Color;
            shape.Fill.ForeColor.Color = colorFormat.Color;
            return shape.Fill.ForeColor;
        }

        /// <summary>
        /// True for any fill that is neither gradient nor solid, and for a solid fill whose colour
        /// is midtone; a gradient fill is never midtone.
        /// </summary>
        private bool IsMidtoneFill(IFillFormat fill, Workbook workbook)
        {
            return (fill.Type != FillType.Gradient && fill.Type != FillType.Solid) || (fill.Type == FillType.Solid && this.IsMidtoneSolidFill(fill, workbook));
        }

        /// <summary>
        /// A solid ARGB or scheme fore colour counts as midtone when its HSL luminosity lies within
        /// [0.203921586, 0.8412]. Every other colour type returns false.
        /// </summary>
        private bool IsMidtoneSolidFill(IFillFormat fill, Workbook workbook)
        {
            if (fill.Type == FillType.Solid && (fill.ForeColor.Type == GrapeCity.Core.ColorType.ARGB || fill.ForeColor.Type == GrapeCity.Core.ColorType.SchemeColor))
            {
                Color color = workbook.WorkbookSet.ColorManager.ToArgbColor(workbook, fill.ForeColor.Color);
                HslColor hslColor = new HslColor(color);
                return hslColor.Luminosity >= 0.203921586 && hslColor.Luminosity <= 0.8412;
            }
            return false;
        }

        /// <summary>
        /// Applies the command's optional line, fill, style, text-effect, gradient-preset and
        /// arrowhead fields to the shapes as one range. Nothing happens unless at least one of
        /// those nine fields is set, and shapes must then be non-empty. With PreserveUserData, line
        /// and fill edits go to the text font; shapeStyle, the text-effect reset and the arrowheads
        /// always use the shape range.
        /// </summary>
        private void ApplyShapeFormat(Shape[] shapes)
        {
            if (this.lineWeight != null || this.lineDash != null || this.lineBrush != null || this.fillBrush2 != null || this.shapeStyle != null || this.presetTextEffect != null || this.gradientPreset != null || this.beginArrowheadStyle != null || this.endArrowheadStyle != null)
            {
                WorksheetDrawing worksheetDrawing = shapes[0].WorksheetDrawing;
                ShapeRangeImpl shapeRangeImpl = new ShapeRangeImpl(worksheetDrawing, 0, shapes);
                IFillFormat fillFormat;
                ILineFormat lineFormat;
                if (this.PreserveUserData)
                {
                    TextFontImpl textFontImpl = new TextFontImpl(shapes);
                    fillFormat = textFontImpl.Fill;
                    lineFormat = textFontImpl.Line;
                }
                else
                {
                    lineFormat = shapeRangeImpl.Line;
                    fillFormat = shapeRangeImpl.Fill;
                }
                // Setting a weight or a dash style also makes the line visible, so the change can
                // be seen on a shape that had no outline.
                if (this.lineWeight != null)
                {
                    lineFormat.Visible = true;
                    lineFormat.Weight = this.lineWeight.Value;
                }
                if (this.lineDash != null)
                {
                    lineFormat.Visible = true;
                    lineFormat.DashStyle = this.lineDash.Value;
                }
                // Only a solid line brush is handled; an invisible one hides the line.
                SolidColorBrush solidColorBrush = this.lineBrush as SolidColorBrush;
                if (solidColorBrush != null)
                {
                    if (solidColorBrush.Visible)
                    {
                        lineFormat.Visible = true;
                        lineFormat.ForeColor.Color = solidColorBrush.Color;
                    }
                    else
                    {
                        lineFormat.Visible = false;
                    }
                }
                // The fill is made visible before its kind is chosen. A brush that is neither
                // solid, gradient nor image leaves it visible with its previous content. An image
                // brush with a link is applied from the link; otherwise its data is used.
                if (this.fillBrush2 != null)
                {
                    if (this.fillBrush2.Visible)
                    {
                        fillFormat.Visible = true;
                        Brush fillBrush = this.fillBrush2;
                        SolidColorBrush fillSolidBrush = fillBrush as SolidColorBrush;
                        if (fillSolidBrush != null)
                        {
                            fillFormat.Solid();
                            fillFormat.ForeColor.Color = fillSolidBrush.Color;
                        }
                        else
                        {
                            GradientBrush gradientBrush = fillBrush as GradientBrush;
                            if (gradientBrush != null)
                            {
                                fillFormat.Gradient(gradientBrush.GradientStyle, gradientBrush.Variant, gradientBrush.GradientStops);
                            }
                            else
                            {
                                ImageBrush imageBrush = fillBrush as ImageBrush;
                                if (imageBrush != null)
                                {
                                    if (imageBrush.Link != null)
                                    {
                                        fillFormat.UserPicture(imageBrush.Link, false);
                                    }
                                    else
                                    {
                                        fillFormat.UserPicture(imageBrush.Data);
                                    }
                                }
                            }
                        }
                    }
                    else
                    {
                        fillFormat.Visible = false;
                    }
                }
                if (this.shapeStyle != null)
                {
                    shapeRangeImpl.ShapeStyle = this.shapeStyle.Value;
                }
                if (this.presetTextEffect != null)
                {
                    // Unspecified resets the text font to a plain default: not bold, a visible
                    // solid Text1 fill with no tint, brightness or transparency, and no outline,
                    // shadow, glow or reflection.
                    if (this.presetTextEffect.GetValueOrDefault() == GrapeCity.Spreadsheet.Drawing.PresetTextEffect.Unspecified)
                    {
                        ITextFont font = shapeRangeImpl.TextFrame.TextRange.Font;
                        font.Bold = false;
                        font.Fill.Solid();
                        font.Fill.Visible = true;
                        font.Fill.ForeColor.ObjectThemeColor = SchemeThemeColors.Text1;
                        font.Fill.ForeColor.TintAndShade = 0.0;
                        font.Fill.ForeColor.Brightness = 0.0;
                        font.Fill.Transparency = 0.0;
                        font.Line.Visible = false;
                        font.Shadow.Visible = false;
                        font.Glow.Radius = 0.0;
                        font.Reflection.Type = ReflectionType.None;
                    }
                    else
                    {
                        shapeRangeImpl.TextEffect.PresetTextEffect = this.presetTextEffect.Value;
                    }
                }
                // The preset value minus one becomes the table index, and the fill is re-read from
                // the text font or the range so it reflects the edits above. Every shape's
                // gradient is built from this same fill. A preset value of 0 or less takes the
                // else branch instead, turning each shape's fill, or each leaf's text fill under
                // PreserveUserData, into a solid fill of its first gradient colour.
                if (this.gradientPreset != null)
                {
                    Workbook workbook = worksheetDrawing.Worksheet.Workbook;
                    fillFormat = (this.PreserveUserData ? shapeRangeImpl.TextFrame.TextRange.Font.Fill : shapeRangeImpl.Fill);
                    IColorFormat colorFormat = this.ResolveFillColor(fillFormat, workbook.ActiveSheet);
                    int presetIndex = (int)this.gradientPreset.Value - 1;
                    if (presetIndex >= 0)
                    {
                        for (int i = 0, count = shapeRangeImpl.Count; i < count; i++)
                        {
                            IShape shape = shapeRangeImpl[i];
                            if (this.PreserveUserData)
                            {
                                this.ApplyGradientPresetToGroup(shape, fillFormat, presetIndex, workbook);
                            }
                            else
                            {
                                this.ApplyGradientPreset(fillFormat, shape.Fill, presetIndex, workbook);
                            }
                        }
                    }
                    else if (shapeRangeImpl != null && shapeRangeImpl.Count > 0)
                    {
                        for (int j = 0, count = shapeRangeImpl.Count; j < count; j++)
                        {
                            IShape shape = shapeRangeImpl[j];
                            if (this.PreserveUserData)
                            {
                                this.ApplyTextFillToGroup(shape);
                            }
                            else
                            {
                                this.CopyFillColor(shape.Fill, shape.Fill, worksheetDrawing.Worksheet);
                            }
                        }
                    }
                }
                // The arrowhead length is set to Medium before the style is applied, and both ends
                // are written on the shape range's line even when PreserveUserData is set.
                if (this.beginArrowheadStyle != null)
                {
                    shapeRangeImpl.Line.BeginArrowheadLength = ArrowheadLength.Medium;
                    shapeRangeImpl.Line.BeginArrowheadStyle = this.beginArrowheadStyle.Value;
                }
                if (this.endArrowheadStyle != null)
                {
                    shapeRangeImpl.Line.EndArrowheadLength = ArrowheadLength.Medium;
                    shapeRangeImpl.Line.EndArrowheadStyle = this.endArrowheadStyle.Value;
                }
            }
        }

        /// <summary>
        /// True if any drawing object contains an option button or group box at any depth of
        /// grouping.
        /// </summary>
        private bool AnyOptionGroup(DrawingObject[] drawingObjects)
        {
            for (int i = 0; i < drawingObjects.Length; i++)
            {
                if (this.IsOptionGroup(drawingObjects[i]))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Recurses into groups through their internal child list and returns true at the first
        /// ControlShape whose control is an OptionButton or GroupBox. Other objects and empty
        /// groups return false.
        /// </summary>
        private bool IsOptionGroup(DrawingObject drawingObject)
        {
            GroupShape groupShape = drawingObject as GroupShape;
            if (groupShape != null)
            {
                for (int i = 0, count = groupShape._childShapes._size; i < count; i++)
                {
                    if (this.IsOptionGroup(groupShape._childShapes._innerArray[i]))
                    {
                        return true;
                    }
                }
            }
            else
            {
                ControlShape controlShape = drawingObject as ControlShape;
                if (controlShape != null && (controlShape.Control is OptionButton || controlShape.Control is GroupBox))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Switches the target worksheet's drawing into editing mode for shape. Nothing changes
        /// when that shape is already being edited. Otherwise the current selection is cleared and
        /// any running edit is stopped before the shape is selected and editing starts, so only one
        /// shape is edited at a time.
        /// </summary>
        private void EnterShapeEditing(Shape shape)
        {
            WorksheetDrawing drawingHelper = targetWorksheet._drawing;
            if (drawingHelper.ShapeEditingData == null || drawingHelper.ShapeEditingData.Shape != shape)
            {
                drawingHelper.Deselect(null, false, false, true);
                drawingHelper.StopEditingShape();
                if (!shape.Selected)
                {
                    drawingHelper.Select(shape, true, false, false, true, true);
                }
                drawingHelper.StartEditingShape(shape, -1, -1);
            }
        }

        /// <summary>
        /// Saves the state of a group before its transform changes and queues the group whose
        /// transform must be recomputed. A group with two or more children is marked dirty and
        /// queued itself. A group with exactly one child instead marks and queues its parent group,
        /// if it has one, and snapshots that parent. An empty group is only snapshotted.
        /// </summary>
        private void RecordGroupState(GroupShape group, ref DynamicArray<GroupShape> groups, Dictionary<uint, Shape.StateData> states)
        {
            int size = group._childShapes._size;
            if (size != 0)
            {
                if (size == 1)
                {
                    if (group._parent is GroupShape)
                    {
                        GroupShape parentGroup = (GroupShape)group._parent;
                        // States are keyed by the shape id and added only once, so the first
                        // snapshot taken for a shape is kept. The groups list is not checked for
                        // duplicates.
                        if (!states.ContainsKey(parentGroup._cNvPr._id))
                        {
                            states.Add(parentGroup._cNvPr._id, new Shape.StateData(parentGroup, false, false, false));
                        }
                        parentGroup.IsDirtyTransform = true;
                        groups.Add(parentGroup);
                    }
                }
                else
                {
                    group.IsDirtyTransform = true;
                    groups.Add(group);
                }
            }
            // The group's own state is recorded whatever its child count, so it can be restored
            // even when it was not queued.
            if (!states.ContainsKey(group._cNvPr._id))
            {
                states.Add(group._cNvPr._id, new Shape.StateData(group, false, false, false));
            }
        }

        /// <summary>
        /// Returns true for the listed move, resize, rotate, flip, group, node-editing, insert,
        /// format and arrange actions, and false for every other value of actionType.
        /// </summary>
        private bool IsApplicableAction()
        {
            bool result;
            switch (this.actionType)
            {
                case Actions.Resize:
                case Actions.Move:
                case Actions.MoveCopy:
                case Actions.MoveUp:
                case Actions.MoveDown:
                case Actions.MoveLeft:
                case Actions.MoveRight:
                case Actions.InflateHorizontal:
                case Actions.InflateVertical:
                case Actions.ShrinkHorizontal:
                case Actions.ShrinkVertical:
                case Actions.InflateHorizontalPrecise:
                case Actions.InflateVerticalPrecise:
                case Actions.ShrinkHorizontalPrecise:
                case Actions.ShrinkVerticalPrecise:
                case Actions.RotateClockwise:
                case Actions.RotateCounterclockwise:
                case Actions.RotateClockwisePrecise:
                case Actions.RotateCounterclockwisePrecise:
                case Actions.RotateClockwise90Degrees:
                case Actions.RotateCounterclockwise90Degrees:
                case Actions.Rotate_180:
                case Actions.HorizontalFlip:
                case Actions.VerticalFlip:
                case Actions.Rotate:
                case Actions.AdjustHandles:
                case Actions.Connector:
                case Actions.RerouteConnectors:
                case Actions.Group:
                case Actions.Ungroup:
                case Actions.ReGroup:
                case Actions.ZOrder:
                case Actions.SetAsDefaultShape:
                case Actions.EditName:
                case Actions.SetSize:
                case Actions.SetPlacement:
                case Actions.AdjustEditingNode:
                case Actions.DeleteEditingNode:
                case Actions.AddNode:
                case Actions.Add:
                case Actions.Align:
                case Actions.AddPicture:
                case Actions.InsertWordArt:
                case Actions.CropPicture:
                case Actions.TextOrientation:
                case Actions.FormatShape:
                case Actions.Distribute:
                case Actions.ChangeType:
                case Actions.RemoveHyperLinks:
                    {
                        result = true;
                        break;
                    }
                default:
                    {
                        result = false;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Returns true only for Ungroup, the three node-editing actions, FormatShape and
        /// ChangeType.
        /// </summary>
        private bool IsShapeEditingAction()
        {
            bool result;
            switch (this.actionType)
            {
                case Actions.Ungroup:
                case Actions.AdjustEditingNode:
                case Actions.DeleteEditingNode:
                case Actions.AddNode:
                case Actions.FormatShape:
                case Actions.ChangeType:
                    {
                        result = true;
                        break;
                    }
                default:
                    {
                        result = false;
                        break;
                    }
            }
            return result;
        }

        /// <summary>
        /// Rejects Unspecified, Line, Chart and Slicer shapes; every other type is accepted.
        /// </summary>
        private bool IsSupportedShapeType(ShapeType shapeType)
        {
            return shapeType != ShapeType.Unspecified && shapeType != ShapeType.Line && shapeType != ShapeType.Chart && shapeType != ShapeType.Slicer;
        }

        /// <summary>
        /// Succeeds for a single chart shape, or when every shape yields a chart through
        /// FindChartShape. On success chartShape holds the chart of the last shape checked. The
        /// first shape without one returns false with chartShape null. An empty array throws on
        /// shapes[0].
        /// </summary>
        private bool TryGetChartShape(Shape[] shapes, out Shape chartShape)
        {
            chartShape = null;
            if (shapes[0].Type == ShapeType.Chart && shapes.Length == 1)
            {
                chartShape = shapes[0];
                return true;
            }
            for (int i = 0; i < shapes.Length; i++)
            {
                chartShape = shapes[i].FindChartShape(false);
                if (chartShape == null)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
