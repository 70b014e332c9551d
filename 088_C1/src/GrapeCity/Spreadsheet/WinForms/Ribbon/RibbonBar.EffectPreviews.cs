/*
 * Builds and paints the preview shapes shown in ribbon gallery items for text effects, shape
 * styles, glow, reflection, soft edge and shadow presets. Each gallery item's TagData holds a
 * tuple of the preset value, a cached preview shape and an inset value (int or Padding). The draw
 * handlers call PaintGalleryShape, which builds a shape through a generator delegate when none is
 * cached or the cached one belongs to another workbook, stores it back in TagData and paints it
 * into the item bounds. DrawItemFrame then draws the selection or hover frame over it.
 * ResetGalleryVisuals resets the drawing visuals of every cached shape in a gallery.
 */
using System;
using System.Windows.Forms;
using C1.Win.Ribbon;
using DrawItemEventArgs = C1.Win.Ribbon.DrawItemEventArgs;
using Rectangle = GrapeCity.Drawing.Rectangle;
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;

namespace GrapeCity.Spreadsheet.WinForms.Ribbon
{
    /// <summary>
    /// Represents a Ribbon interface for GrapeCity.Spreadsheet.
    /// </summary>
    public partial class RibbonBar : Control, IC1RibbonHolder
    {
        #region event handlers

        /// <summary>
        /// Generator for text-effect items: a rounded rectangle on PreviewSheet showing a 34pt "A"
        /// with the item's preset effect. Fill and outline are hidden so only the styled letter
        /// shows. The returned inset 0 tells PaintGalleryShape to paint no white background.
        /// </summary>
        private Tuple<Shape, object> CreateTextEffectShape(
            Tuple<PresetTextEffect, Shape, object> i,
            Tuple<Shape, double> state)
        {
            var shape = WorksheetDrawing.CreateNewShape(AutoShapeType.RoundedRectangle, this.PreviewSheet);
            var shape2 = (IShapeBase)shape;
            {
                shape2.TextEffect.Text = "A";
                shape2.TextEffect.PresetTextEffect = i.Item1;
                shape2.TextEffect.FontSize = 34;

                shape2.TextFrame.HorizontalAlignment = HorizontalAlignment.Center;
                shape2.TextFrame.VerticalAlignment = VerticalAlignment.Center;

                shape2.Fill.Visible = false;
                shape2.Line.Visible = false;
            }
            return new Tuple<Shape, object>(shape, 0);
        }

        /// <summary>
        /// Generator for shape-style items: a rounded rectangle with the localized preview text at
        /// 10pt, centered and middle-anchored. The style is applied through ApplyShapeStyle, and
        /// the returned inset 4 makes PaintGalleryShape fill the item white and shrink the shape by
        /// another 4 pixels on each side.
        /// </summary>
        private Tuple<Shape, object> CreateShapeStylePreview(
            Tuple<ShapeStyle, Shape, object> i,
            Tuple<Shape, double> state)
        {
            var shape = WorksheetDrawing.CreateNewShape(AutoShapeType.RoundedRectangle, this.PreviewSheet);
            var shape2 = (IShape)shape;
            {
                // TextEffect and TextFrame are null-checked here before use, so either can be
                // absent without an exception.
                if (shape2.TextEffect != null)
                {
                    shape2.TextEffect.Text = CreateRibbonResources().GetString("ShapeFormat.ShapeStyles.ShapeStyles.PreviewText");
                    shape2.TextEffect.FontSize = 10;
                    shape2.TextEffect.Alignment = TextEffectAlignment.Center;
                }

                if (shape2.TextFrame != null)
                {
                    // Zero side margins with horizontal overflow let the preview text run past the
                    // shape's sides instead of wrapping inside a small gallery item.
                    shape2.TextFrame.VerticalAnchor = VerticalAnchor.Middle;
                    shape2.TextFrame.HorizontalOverflow = true;
                    shape2.TextFrame.MarginLeft = 0;
                    shape2.TextFrame.MarginRight = 0;
                }

                shape2.Adjustments[0] = 0.2;
            }

            var shapeStyle = (ShapeStyle)i.Item1;
            ApplyShapeStyle(shape2, shapeStyle);

            return new Tuple<Shape, object>(shape, 4);
        }

        /// <summary>
        /// Assigns the style and, only for values from Preset1 up to but not including Max
        /// (compared as ints), adds a light-gray, light-horizontal patterned fill. Styles outside
        /// that range get only the ShapeStyle assignment.
        /// </summary>
        private void ApplyShapeStyle(IShape shape, ShapeStyle shapeStyle)
        {
            var schemeColors = new[]
                {
                    GrapeCity.Core.SchemeThemeColors.Dark1,
                    GrapeCity.Core.SchemeThemeColors.Accent1,
                    GrapeCity.Core.SchemeThemeColors.Accent2,
                    GrapeCity.Core.SchemeThemeColors.Accent3,
                    GrapeCity.Core.SchemeThemeColors.Accent4,
                    GrapeCity.Core.SchemeThemeColors.Accent5,
                    GrapeCity.Core.SchemeThemeColors.Accent6,
                };
            shape.ShapeStyle = shapeStyle;

            if ((int)shapeStyle >= (int)ShapeStyle.Preset1 && (int)shapeStyle < (int)ShapeStyle.Max)
            {
                shape.Fill.Transparency = 0;
                shape.Fill.Patterned(GrapeCity.Drawing.PatternType.LightHorizontal);
                shape.Fill.ForeColor.ARGB = System.Drawing.Color.FromArgb(233, 233, 233).ToArgb();
                shape.Fill.BackColor.ARGB = System.Drawing.Color.FromArgb(AllFlagsMask, AllFlagsMask, AllFlagsMask).ToArgb();

                // Sits inside the range check, so shadows apply only from Preset15 up to but not
                // including Max: an outer centered shadow with blur 5, zero offset and 0.3
                // transparency.
                if ((int)shapeStyle >= (int)ShapeStyle.Preset15)
                {
                    shape.Shadow.Visible = true;
                    shape.Shadow.Style = ShadowStyle.OuterCenter;
                    shape.Shadow.Blur = 5;
                    shape.Shadow.OffsetX = 0;
                    shape.Shadow.OffsetY = 0;
                    // The shadow color cycles through the seven scheme colors by the style's int
                    // value. For example, a value of 16 gives 16 % 7 = 2, which is Accent2.
                    shape.Shadow.ForeColor.ObjectThemeColor = schemeColors[(int)shapeStyle % 7];
                    shape.Shadow.Transparency = 0.3;
                }
            }
        }
        /// <summary>
        /// The shape is painted first and the frame second, so the frame is drawn on top of the
        /// preview.
        /// </summary>
        private void DrawShapeStyleItem(object sender, DrawItemEventArgs e)
        {
            this.PaintGalleryShape<ShapeStyle>(e.Graphics, e.Bounds, e, this.CreateShapeStylePreview);
            this.DrawItemFrame(e);
        }

        private void DrawPresetTextEffectItem(object sender, DrawItemEventArgs e)
        {
            this.PaintGalleryShape<PresetTextEffect>(e.Graphics, e.Bounds, e, this.CreateTextEffectShape);
            this.DrawItemFrame(e);
        }

        /// <summary>
        /// Selected items get the accent color and hot items the hover color. Enabled items that
        /// are neither selected nor hot return without drawing. Disabled items, including selected
        /// or hot ones, take the else branch and get a translucent overlay instead of a frame.
        /// </summary>
        private void DrawItemFrame(DrawItemEventArgs e)
        {
            int color = 0;
            // isHighlight holds IsEnabledInHierarchy's result; it both allows the early return and
            // chooses between the two drawing branches below.
            var isHighlight = IsEnabledInHierarchy(e.Item);
            if (((RibbonGalleryItem)e.Item.Tag).Selected)
            {
                color = AccentColorArgb;
            }
            else if (e.State == DrawItemState.HotLight)
            {
                color = HotBorderColor;
            }
            else
            {
                if (isHighlight)
                {
                    return;
                }
            }
            var g = e.Graphics;
            var dpi = g.DpiX / 96;
            // Widths scale with DPI and round half away from zero. At 96 DPI this gives lineWidth
            // 1 and realLineWidth 3; at 144 DPI (scale 1.5) it gives 2 and 5.
            var lineWidth = (int)Math.Round((double)dpi, MidpointRounding.AwayFromZero);
            var realLineWidth = (int)Math.Round((double)(dpi * 3), MidpointRounding.AwayFromZero);
            var boundary = e.Bounds;
            // Shrinking by one keeps DrawRectangle's outline, which covers width + 1 pixels,
            // inside the item bounds.
            boundary.Width--;
            boundary.Height--;
            var innerBoundary = boundary;
            innerBoundary.Inflate(-lineWidth, -lineWidth);
            var lineWidthHalf = realLineWidth / 2;
            innerBoundary.X += lineWidthHalf;
            innerBoundary.Y += lineWidthHalf;
            // Worked at 96 DPI for bounds (0,0,50,50): boundary becomes (0,0,49,49), inflating by
            // -1 gives (1,1,47,47), the half-width shift gives (2,2), and subtracting rr = 1 gives
            // (2,2,46,46). The centered 3px pen then covers pixels 1 to 3, just inside the outer
            // line.
            var rr = (lineWidthHalf * 2) - 1;
            innerBoundary.Width -= rr;
            innerBoundary.Height -= rr;
            if (isHighlight)
            {
                var pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(HotLightFill), realLineWidth);
                g.DrawRectangle(pen, innerBoundary);
                pen.Dispose();
                // Pens are centered on the path. For lineWidth 2, nPosVal = -2 / 2 = -1 pulls the
                // outline in one pixel so the wider stroke stays within the bounds.
                if (lineWidth > 1)
                {
                    int nPosVal = -lineWidth / 2;
                    boundary.Inflate(nPosVal, nPosVal);
                }
                pen = new System.Drawing.Pen(System.Drawing.Color.FromArgb(color), lineWidth);
                g.DrawRectangle(pen, boundary);
                pen.Dispose();
            }
            else
            {
                // Inset by 4 pixels and filled with a half-transparent color over the already
                // painted shape.
                boundary.Inflate(-4, -4);
                System.Drawing.SolidBrush brush = new System.Drawing.SolidBrush(System.Drawing.Color.FromArgb(127, 242, 235, 238));
                g.FillRectangle(brush, boundary);
                brush.Dispose();
            }
        }
        /// <summary>
        /// Shared painter for every gallery. GenerateShape receives the item's tuple and the
        /// gallery state, and returns the new shape plus the inset value that PaintGalleryShape
        /// applies below.
        /// </summary>
        private void PaintGalleryShape<T>(System.Drawing.Graphics g, System.Drawing.Rectangle rc, DrawItemEventArgs ev, Func<Tuple<T, Shape, object>, Tuple<Shape, double>, Tuple<Shape, object>> GenerateShape)
        {
            var wb = (Workbook)spreadControl.AsWorkbook();
            var graphics = new GrapeCity.Spreadsheet.Win.SpreadWindowGraphics(g, 0);
            var dc = graphics.CreateDrawingSurface(wb, 1d);
            var galleryItem = (RibbonGalleryItem)((GalleryItemModel)ev.Item).Tag;

            // Precondition: the item's TagData must already be a Tuple<T, Shape, object> for this
            // T; any other value fails the cast, and null fails at info.Item2.
            var info = ((Tuple<T, Shape, object>)((RibbonItem)galleryItem).TagData);
            var shape = info.Item2;
            // The preview is rebuilt when none is cached or when the cached shape's workbook is no
            // longer the control's current workbook. The new shape and inset replace the cached
            // tuple, so later paints reuse them.
            if (shape == null || shape.WorksheetDrawing.Worksheet.Workbook != wb)
            {
                Tuple<Shape, object> generated;
                // The owning gallery's TagData is passed as state only when it is a Tuple<Shape,
                // double>; otherwise the generator receives null.
                if (((RibbonItem)galleryItem.OwnerGallery).TagData is Tuple<Shape, double> state)
                {
                    generated = GenerateShape(info, state);
                }
                else
                {
                    generated = GenerateShape(info, null);
                }
                shape = generated.Item1;
                ((RibbonItem)galleryItem).TagData = info = new Tuple<T, Shape, object>(info.Item1, shape, generated.Item2);
            }
            // The surface's ShowColor follows whether the item is enabled in its hierarchy.
            dc.ShowColor = IsEnabledInHierarchy(ev.Item);

            var dpi = (float)g.DpiX / 96;
            // The base inset is 4 pixels scaled by DPI: 4 at 96 DPI and 6 at 144 DPI.
            int nCpyClientInterval = (int)Math.Round((double)(4 * dpi), MidpointRounding.AwayFromZero);
            if (shape.Type == ShapeType.Line)
            {
                var pLine = ((IShapeBase)shape).Line;
                // Arrowhead trimming applies only in the gallery named "Arrows". Each end moves
                // inward by one DPI-scaled pixel for Triangle or OpenArrow and by three for
                // Diamond, Oval or Stealth; other styles leave the end unchanged.
                bool isDrawingArrow = galleryItem.OwnerGallery.Name == "Arrows";
                var x1 = rc.X + nCpyClientInterval;
                var x2 = rc.Right - nCpyClientInterval;
                if (isDrawingArrow)
                {
                    switch (pLine.BeginArrowheadStyle)
                    {
                        case GrapeCity.Drawing.ArrowheadStyle.Triangle:
                        case GrapeCity.Drawing.ArrowheadStyle.OpenArrow:
                            x1 += (int)Math.Round((double)dpi, MidpointRounding.AwayFromZero);
                            break;
                        case GrapeCity.Drawing.ArrowheadStyle.Diamond:
                        case GrapeCity.Drawing.ArrowheadStyle.Oval:
                        case GrapeCity.Drawing.ArrowheadStyle.Stealth:
                            x1 += (int)Math.Round((double)(dpi * 3), MidpointRounding.AwayFromZero);
                            break;
                    }
                    switch (pLine.EndArrowheadStyle)
                    {
                        case GrapeCity.Drawing.ArrowheadStyle.Triangle:
                        case GrapeCity.Drawing.ArrowheadStyle.OpenArrow:
                            x2 -= (int)Math.Round((double)dpi, MidpointRounding.AwayFromZero);
                            break;
                        case GrapeCity.Drawing.ArrowheadStyle.Diamond:
                        case GrapeCity.Drawing.ArrowheadStyle.Oval:
                        case GrapeCity.Drawing.ArrowheadStyle.Stealth:
                            x2 -= (int)Math.Round((double)(dpi * 3), MidpointRounding.AwayFromZero);
                            break;
                    }
                }
                // Lines are painted as a zero-height rectangle across the vertical middle. For rc
                // (0,0,60,40) at 96 DPI, a Triangle begin and an Oval end give x1 = 5, x2 = 53 and
                // yy = 20.
                var yy = rc.Y + (rc.Height / 2.0);
                shape.Paint(wb, dc, new Rectangle(x1, yy, x2, yy));
            }
            else
            {
                var shapeContent = (IShape)shape;
                if (shapeContent.Line.Visible)
                {
                    // A visible outline widens the inset by its weight rounded up, so a 1.5 weight
                    // adds 2 and 64x64 bounds shrink to 52x52 at 96 DPI.
                    int lineWidth = (int)Math.Ceiling(shapeContent.Line.Weight);
                    nCpyClientInterval += lineWidth;
                }

                rc.Inflate(-nCpyClientInterval, -nCpyClientInterval);
                // The generator's inset is applied here. A positive int fills the area white and
                // then shrinks every side by that amount, so 4 turns 52x52 into 44x44. An int of 0
                // paints neither background nor inset. A Padding fills white and then shrinks each
                // side by its own value. Any other value leaves rc unchanged.
                switch (info.Item3)
                {
                    case int margin:
                        if (margin > 0)
                        {
                            g.FillRectangle(System.Drawing.Brushes.White, rc);
                            rc.Inflate(-margin, -margin);
                        }
                        break;
                    case Padding padding:
                        g.FillRectangle(System.Drawing.Brushes.White, rc);
                        rc.Y += padding.Top;
                        rc.Height -= padding.Top;
                        rc.X += padding.Left;
                        rc.Width -= padding.Left;
                        rc.Width -= padding.Right;
                        rc.Height -= padding.Bottom;
                        break;
                }
                // This Rectangle is built from left, top, right and bottom coordinates, not from a
                // width and height.
                shape.Paint(wb, dc, new Rectangle(rc.X, rc.Y, rc.Right, rc.Bottom));
            }

            graphics.Dispose();
        }

        /// <summary>
        /// Every item's TagData must be the cached tuple for T. Items without a shape are skipped,
        /// and a shape whose Data is not an IDrawingVisual is left alone. The cached shapes stay in
        /// TagData after the reset.
        /// </summary>
        private void ResetGalleryVisuals<T>(RibbonGallery gallery)
        {
            foreach (var item in gallery.Items)
            {
                var info = ((Tuple<T, Shape, object>)((RibbonItem)item).TagData);
                var shape = info.Item2;
                if (shape != null)
                {
                    var visual = ((DrawingObject)shape).Data as GrapeCity.Drawing.IDrawingVisual;
                    visual?.Reset();
                }
            }
        }

        /// <summary>
        /// Common base shape for the effect generators: a rectangle on PreviewSheet, with isPicture
        /// also passed to CreateNewShape. When isText and isPicture are both true, the text branch
        /// wins. The default Padding sets all text margins to zero.
        /// </summary>
        private Shape CreatePreviewShape(bool isText, bool isPicture = false, Padding margin = default)
        {
                Worksheet sheet = this.PreviewSheet;

                var shape = WorksheetDrawing.CreateNewShape(AutoShapeType.Rectangle, sheet, isPicture);
                var shape2 = (IShape)shape;
                if (isText)
                {
                    // Two pairs of stops share position 0.5, so the letter's fill changes color
                    // sharply at the midpoint instead of blending.
                    var schemeColors = new[] {
                        new GrapeCity.Drawing.SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateRgbColor(16777215),0),
                        new GrapeCity.Drawing.SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateRgbColor(16777215),0.5),
                        new GrapeCity.Drawing.SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateRgbColor(14609399),0.5),
                        new GrapeCity.Drawing.SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateRgbColor(14609399),1)};

                    shape2.TextEffect.Text = "A";
                    shape2.TextEffect.FontSize = 37.5;
                    shape2.TextEffect.FontBold = true;

                    shape2.TextFrame.MarginLeft = margin.Left;
                    shape2.TextFrame.MarginTop = margin.Top;
                    shape2.TextFrame.MarginRight = margin.Right;
                    shape2.TextFrame.MarginBottom = margin.Bottom;
                    shape2.TextFrame.HorizontalAlignment = HorizontalAlignment.Center;
                    shape2.TextFrame.VerticalAlignment = VerticalAlignment.Center;

                    shape2.Fill.Visible = false;
                    shape2.Line.Visible = false;
                    shape2.TextFrame.TextRange.Font.Line.ForeColor.Color = GrapeCity.Core.SchemeColor.CreateRgbColor(9415388);
                    shape2.TextFrame.TextRange.Font.Fill.Gradient(GradientStyle.DiagonalDown, 1, schemeColors);
                }
                else if (isPicture)
                {
                    var ip = shape as IPicture;
                    // Picture previews load GroupInfoIconStream, sized with AspectRatio.AtMost.
                    ip.ChangeImage(GroupInfoIconStream, GrapeCity.Drawing.AspectRatio.AtMost);
                }
                else
                {
                    // Non-text shapes get a three-stop horizontal gradient fill and an outline in
                    // the same color as the last stop.
                    var schemeColors = new[] {
                        new GrapeCity.Drawing.SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateRgbColor(15921906),0),
                        new GrapeCity.Drawing.SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateRgbColor(12566463),0.5),
                        new GrapeCity.Drawing.SchemeGradientStop(GrapeCity.Core.SchemeColor.CreateRgbColor(8355711),1)};
                    shape2.Fill.Gradient(GradientStyle.Horizontal, 3, schemeColors);
                    shape2.Line.ForeColor.Color = GrapeCity.Core.SchemeColor.CreateRgbColor(8355711);
                }

                return shape;
        }

        /// <summary>
        /// The Glow, Reflection, SoftEdge and Effect wrappers below only fix the text and picture
        /// flags so each generator matches PaintGalleryShape's delegate signature.
        /// </summary>
        private Tuple<Shape, object> CreateGlowItem(
            Tuple<int, Shape, object> i,
            Tuple<Shape, double> state)
        {
            return CreateGlowShape(i, state, false);
        }

        private Tuple<Shape, object> CreateGlowTextItem(
            Tuple<int, Shape, object> i,
            Tuple<Shape, double> state)
        {
            return CreateGlowShape(i, state, true);
        }
        
        private Tuple<Shape, object> CreateGlowShape(
            Tuple<int, Shape, object> i,
            Tuple<Shape, double> state,
            bool isText,
            bool isPicture = false)
        {
            int margin = 12;
            // The 12-pixel Padding becomes text margins only on the text path; shape previews use
            // the returned inset of 12 instead.
            var shape = CreatePreviewShape(isText, isPicture, new Padding(margin));
            var shape2 = (IShapeBase)shape;
            GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset preset = (GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset)i.Item1;
            var command = GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.Glow(new Shape[] { shape }, preset, isText);
            // The glow command runs with UndoSupport.None on a one-element array holding only the
            // preview shape, so no undo step is recorded.
            command.UndoSupport = GrapeCity.Spreadsheet.Commands.UndoSupport.None;
            command.Execute(null);
            // Text glow belongs to the text range font and shape glow to the shape itself; both
            // come from the same preset command.
            var glow = isText ? shape2.TextFrame.TextRange.Font.Glow : shape2.Glow;
            if (isText)
            {
                shape2.TextEffect.FontSize = 32;
            }

            // The radius is set per preset size group after the command has run: 5pt presets get
            // 5, 8pt get 8, 11pt get 15 and 18pt get 18. Presets outside these cases keep the
            // radius the command set.
            switch (preset)
            {
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent1_5pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent2_5pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent3_5pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent4_5pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent5_5pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent6_5pt:
                    glow.Radius = 5;
                    break;
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent1_8pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent2_8pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent3_8pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent4_8pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent5_8pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent6_8pt:
                    glow.Radius = 8;
                    break;
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent1_11pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent2_11pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent3_11pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent4_11pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent5_11pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent6_11pt:
                    glow.Radius = 15;
                    break;
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent1_18pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent2_18pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent3_18pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent4_18pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent5_18pt:
                case GrapeCity.Spreadsheet.Commands.ShapeActionsCommand.ShapeGlowPreset.Accent6_18pt:
                    glow.Radius = 18;
                    break;
            }

            // Text previews return inset 0, so no white background is painted; shape previews
            // return 12, so the item is filled white and the shape is inset 12 more pixels.
            return new Tuple<Shape, object>(shape, isText ? 0 : margin);
        }

        private Tuple<Shape, object> CreateReflectionItem(Tuple<int, Shape, object> i, Tuple<Shape, double> state)
        {
            return CreateReflectionShape(i, state, false);
        }

        private Tuple<Shape, object> CreateTextReflectionItem(Tuple<int, Shape, object> i, Tuple<Shape, double> state)
        {
            return CreateReflectionShape(i, state, true);
        }

        private Tuple<Shape, object> CreateReflectionShape(
            Tuple<int, Shape, object> i,
            Tuple<Shape, double> state,
            bool isText,
            bool isPicture = false)
        {
            int index = i.Item1;
            // Index 0 uses an even 16-pixel Padding. Any other index uses only 2 pixels on top and
            // 30 on the bottom, which places the shape higher in the item. The index is cast
            // directly to ReflectionType.
            var shape = CreatePreviewShape(isText, isPicture, index == 0 ? new Padding(16) : new Padding(16, 2, 16, 30));
            var shape2 = (IShape)shape;
            if (isText)
            {
                shape2.TextEffect.FontSize = 24;
                shape2.TextFrame.TextRange.Font.Reflection.Type = (ReflectionType)index;
            }
            else
            {
                shape2.Reflection.Type = (ReflectionType)index;
            }

            if (index == 0)
            {
                return new Tuple<Shape, object>(shape, isText ? 0 : 16);
            }

            // Shape previews repeat the same Padding as their inset, while text previews return 0.
            // The (object) cast lets the conditional mix the int and the Padding.
            return new Tuple<Shape, object>(shape, isText ? (object)0 : new Padding(16, 2, 16, 30));
        }

        private Tuple<Shape, object> CreateSoftEdgeItem(Tuple<int, Shape, object> i, Tuple<Shape, double> state)
        {
            return CreateSoftEdgeShape(i, state, false);
        }

        private Tuple<Shape, object> CreateSoftEdgeShape(
            Tuple<int, Shape, object> i,
            Tuple<Shape, double> state,
            bool isText,
            bool isPicture = false)
        {
            var shape = CreatePreviewShape(isText, isPicture);
            var shape2 = (IShape)shape;
            int index = i.Item1;
            if (isText)
            {
                // The radius grows two units per preset index, so index 3 gives a radius of 6; the
                // returned inset is always 0.
                shape2.TextFrame.TextRange.Font.SoftEdgeFormat.Radius = index * 2;
            }
            else
            {
                shape2.SoftEdge.Radius = index * 2;
            }
            return new Tuple<Shape, object>(shape, 0);
        }

        /// <summary>
        /// Both Effect wrappers pass isPicture false, with isText false for shape shadows and true
        /// for text-only shadows.
        /// </summary>
        private Tuple<Shape, object> CreateEffectItem(Tuple<int, Shape, object> i, Tuple<Shape, double> state)
        {
            return CreateShadowShape(i, state, false, false);
        }

        private Tuple<Shape, object> CreateTextOnlyEffectItem(Tuple<int, Shape, object> i, Tuple<Shape, double> state)
        {
            return CreateShadowShape(i, state, true, false);
        }
        #endregion
    }
}
