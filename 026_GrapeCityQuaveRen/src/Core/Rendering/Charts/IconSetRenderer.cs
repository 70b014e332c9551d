/*
 * Draws one icon from a set into a cell rectangle, chosen by six arguments: a set name followed by
 * five flags, where the first true flag picks the icon. DrawIconSet loads the named image strip
 * through the resource locator when it can, then maps icon space onto the cell with a transform.
 * With a repeat option it tiles the icon, clipped to the cell. DrawIcon cuts the chosen square out
 * of the strip, or falls back to vector drawings keyed by the set name. Those drawings work in a
 * 360-unit square built from a 24-unit grid scaled by _scaleMatrix.
 */
using System;
using System.Diagnostics;

using System.Drawing;
using System.Numerics;
using GrapeCity.QuaveRen.Drawing;
using GrapeCity.QuaveRen.Extensibility.Rendering;
using GrapeCity.QuaveRen.Rendering.GraphicalRenderers;

namespace GrapeCity.QuaveRen.Core.Rendering.Charts
{
    /// <summary>
    /// Object below is responsible for drawing icons in particular names and index from different image strips
    /// </summary>
    internal static class IconSetRenderer
    {
        /// <summary>
        /// Draws icon with specified repeat behavior in given cell
        /// </summary>
        internal static void DrawIconSet(RectangleF area, IDrawingCanvas canvas, object[] args, BackgroundRepeatOption? repeatOption, ResourceLocator resourceLocator)
        {
            // A null argument array is logged and ignored, so a bad expression result never throws
            // out of rendering.
            if (args == null)
            {
                Trace.TraceError("arguments passed in EvalIconSet are null");
                return;
            }

            // Only exactly six arguments are accepted. Any other count falls to the default branch
            // and is logged.
            switch (args.Length)
            {
                case 6:
                    // DETERMINE Imagestrip name 
                    var name = args[0] as string;
                    if (string.IsNullOrEmpty(name))
                    {
                        Trace.TraceError("Name of Image Strip is not set");
                        return;
                    }

                    // Flags are scanned from args[1] to args[5], and the first one that converts
                    // to true wins. For example, {"Flags", false, 0, "True", null, null} stops at
                    // j = 3 and draws option 3, which is index 2. Trailing nulls are never reached
                    // in that case, but a null or invalid flag before the winning one aborts the
                    // whole call.
                    for (int j = 1; j < 6; j++)
                    {
                        if (args[j] == null)
                        {
                            Trace.TraceError("argument passed in IconSet is null");
                            return;
                        }
                        bool b;
                        try
                        {
                            // Convert.ToBoolean accepts booleans, the strings "True"/"False" in
                            // any case, and numbers, where any non-zero value is true. Other
                            // strings throw FormatException, and non-convertible objects throw
                            // InvalidCastException. Both are caught below.
                            b = Convert.ToBoolean(args[j]);
                        }
                        catch (InvalidCastException ex)
                        {
                            Trace.TraceError("argument passed in IconSet is invalid " + ex);
                            return;
                        }
                        catch (FormatException ex)
                        {
                            Trace.TraceError("argument passed in IconSet is invalid " + ex);
                            return;
                        }
                        if (b)
                        {
                            //icons of SSRS 2016 are 360 x 360 (pixels).
                            var iconSize = new SizeF(360, 360);
                            // Stays null when there is no locator or the resource has no stream.
                            // DrawIcon then skips the strip and uses the built-in vector shapes.
                            ImageEx containingImage = null;
                            //Gets the image strip from Resource Locator
                            if (resourceLocator != null)
                            {
                                var resource = resourceLocator.GetResource(new ResourceInfo(name, ResourceType.Other));
                                // The built-in shapes are laid out for a 360-unit square, which is
                                // why iconSize defaults to 360. A strip that loads replaces it
                                // with one square icon of the strip image's height.
                                var stripStream = resource.Value;
                                if (stripStream != null)
                                {
                                    // The strip is decoded as PNG. Its height becomes the side of
                                    // every icon, because TryDrawIconByIndex treats the strip as a
                                    // horizontal row of squares.
                                    containingImage = canvas.CreateImage(new ImageInfo(stripStream, "image/png"));
                                    iconSize = new SizeF(containingImage.Size.Height, containingImage.Size.Height);
                                }
                            }

                            try
                            {
                                // State is pushed before the clip and transform change, so the
                                // finally block can restore the caller's canvas even if drawing
                                // throws.
                                canvas.PushState();

                                // The clip keeps tiled copies, and an oversized icon, from
                                // painting outside the cell.
                                canvas.IntersectClip(area);

                                // transform is relative concept that's why we directly set into canvas.Transform
                                var areaTransform = canvas.Transform = GetFitToAreaTransform(area, iconSize.Height, repeatOption) * canvas.Transform;
                                // Without a repeat option there is exactly one tile. Otherwise
                                // FrameRenderer derives the row and column counts from the cell
                                // size and the icon size in icon units.
                                int numberOfRows = repeatOption.HasValue ? FrameRenderer.GetNumberOfRows(repeatOption.Value, area.Height, iconSize.Height) : 1;
                                int numberOfColumns = repeatOption.HasValue ? FrameRenderer.GetNumberOfColumns(repeatOption.Value, area.Width, iconSize.Width) : 1;

                                for (int k = 0; k < numberOfRows; k++)
                                {
                                    for (int i = 0; i < numberOfColumns; i++)
                                    {
                                        // Tile offsets are whole icon widths and heights in icon
                                        // space. For example, column 2 and row 1 of a 360-unit
                                        // icon shift by (720, 360) before areaTransform places
                                        // them in the cell.
                                        float xShift = i * iconSize.Width;
                                        float yShift = k * iconSize.Height;
                                        // The translation comes first in the product, so the
                                        // offset is applied in icon units and then scaled and
                                        // placed by areaTransform. The transform is reassigned
                                        // each iteration rather than accumulated.
                                        canvas.Transform = new Matrix3x2(1, 0, 0, 1, xShift, yShift) * areaTransform;
                                        DrawIcon(canvas, containingImage, j, name);
                                    }
                                }
                            }
                            finally
                            {
                                // PopState undoes the clip and every transform assignment made in
                                // this block.
                                canvas.PopState();

                                // The strip image is created per call, so it is disposed here
                                // after all tiles are drawn.
                                containingImage?.Dispose();
                            }
                            // Only the first true flag is drawn, so the method returns without
                            // looking at later flags.
                            return;
                        }
                    }
                    // Reached when all five flags are false. Nothing is drawn in that case.
                    return;
                default:
                    Trace.TraceError("Expected 6 arguments for EvalIconSet functions but get {0} arguments", args.Length);
                    return;
            }
        }

        /// <summary>
        /// option is the 1-based flag position from DrawIconSet, so option - 1 gives the 0-based
        /// icon index used by both the strip lookup and the built-in drawers.
        /// </summary>
        private static void DrawIcon(IDrawingCanvas canvas, ImageEx stripImage, int option, string imageStripName)
        {
            // try to draw icon from image strip by index
            // if not possible fall back to one in resources
            if (!TryDrawIconByIndex(stripImage, option - 1, canvas))
            {
                // Fallback shapes are chosen by exact, case-sensitive set name. An unknown name,
                // like "Blank", leaves the cell empty.
                switch (imageStripName)
                {
                    case "Arrows":
                        DrawArrow(option - 1, canvas);
                        break;
                    case "GrayArrows":
                        DrawGrayArrow(option - 1, canvas);
                        break;
                    case "Blank":
                        break;
                    case "Checkbox":
                        DrawCheckbox(option - 1, canvas);
                        break;
                    case "Flags":
                        DrawFlags(option - 1, canvas);
                        break;
                    case "Quarters":
                        DrawQuarters(option - 1, canvas);
                        break;
                    case "Ratings":
                        DrawRatings(option - 1, canvas);
                        break;
                    case "RedToBlack":
                        DrawRedToBlack(option - 1, canvas);
                        break;
                    case "Signs":
                        DrawSigns(option - 1, canvas);
                        break;
                    case "Symbols1":
                        DrawSymbols1(option - 1, canvas);
                        break;
                    case "Symbols2":
                        DrawSymbols2(option - 1, canvas);
                        break;
                    case "TrafficLights":
                        DrawTrafficLights(option - 1, canvas);
                        break;
                    case "3TrafficLights":
                        Draw3TrafficLights(option - 1, canvas);
                        break;
                }
            }
        }

        /// <summary>
        /// Builds the icon-to-cell transform for a square icon of side iconHeight.
        /// </summary>
        private static Matrix3x2 GetFitToAreaTransform(RectangleF area, float iconHeight, BackgroundRepeatOption? repeatOption)
        {
            // With no repeat, or NoRepeat, the icon is scaled uniformly to the cell's shorter side
            // and centered. For example, a 100x50 cell at (X, Y) with a 360 icon gives scale
            // 50/360. The icon becomes 50x50 at (X+25, Y). Any real repeat mode keeps native icon
            // size and only moves the origin to the cell corner.
            if (!repeatOption.HasValue || repeatOption.Value == BackgroundRepeatOption.NoRepeat)
            {
                //resize the icon to match the cell size. Icon sizes should be the same also keeps the Aspect Ratio
                float scale = area.Width < area.Height ? area.Width / iconHeight : area.Height / iconHeight;
                // The same scale is used on both axes, so the square icon is centered along the
                // longer axis and fills the shorter one exactly.
                float translateX = area.X + ((area.Width / 2) - (scale * iconHeight) / 2);
                float translateY = area.Y + ((area.Height / 2) - (scale * iconHeight) / 2);
                return new Matrix3x2(scale, 0, 0, scale, translateX, translateY);
            }
            //cells are repeated, doesn't seem to support resizing the icons to fit the cells
            return new Matrix3x2(1, 0, 0, 1, area.X, area.Y);
        }

        /// <summary>
        /// Index 0 draws a filled circle. Index 1 draws a triangle pointing up, and index 2 draws a
        /// diamond. Any other index draws nothing.
        /// </summary>
        private static void DrawSigns(int index, IDrawingCanvas canvas)
        {
            switch (index)
            {
                case 0:
                    using (var greenBrush = canvas.CreateSolidBrush(Color.FromArgb(255, 97, 189, 122)))
                        canvas.FillEllipse(greenBrush, new RectangleF(75, 75, 210, 210));
                    using (var greenPen = canvas.CreatePen(Color.FromArgb(255, 39, 94, 29)))
                        canvas.DrawEllipse(greenPen, new RectangleF(75, 75, 210, 210));
                    return;
                case 1:
                    {
                        // Vertices are in the 24-unit grid. The 15x scale maps the apex (12,5) to
                        // (180,75), matching the top of the 75..285 circle used by the other
                        // icons.
                        var geometry = new PathEx();
                        geometry.AddLines(new[] {
                            new Vector2(12,5),
                            new Vector2(5,19),
                            new Vector2(19,19),
                        });
                        geometry.Transform(_scaleMatrix);
                        geometry.CloseFigure();
                        using (var brush = canvas.CreateSolidBrush(Color.FromArgb(255, 254, 221, 105)))
                        using (var pen = canvas.CreatePen(Color.FromArgb(255, 216, 113, 3)))
                            canvas.DrawAndFillPath(pen, brush, geometry);
                    }
                    return;
                case 2:
                    {
                        var geometry = new PathEx();
                        // The four points are the top, left, bottom and right midpoints of the
                        // 5..19 grid square. Closing them forms a diamond.
                        geometry.AddLines(new[] {
                            new Vector2(12,5),
                            new Vector2(5,12),
                            new Vector2(12,19),
                            new Vector2(19,12),
                        });
                        geometry.Transform(_scaleMatrix);
                        geometry.CloseFigure();
                        using (var brush = canvas.CreateSolidBrush(Color.FromArgb(255, 245, 130, 130)))
                        using (var pen = canvas.CreatePen(Color.FromArgb(255, 144, 39, 27)))
                            canvas.DrawAndFillPath(pen, brush, geometry);
                    }
                    break;
            }
        }

        /// <summary>
        /// Every index draws a white disc, a black filled part and a black outline, in that order,
        /// so the outline sits on top of the black part. Any index other than 0 to 3 leaves the
        /// path empty, giving an empty outlined circle.
        /// </summary>
        private static void DrawQuarters(int index, IDrawingCanvas canvas)
        {
            PathEx circle = new PathEx();
            switch (index)
            {
                case 0:
                    // The grid ellipse (5,5,14,14) scales to exactly the 75..285 disc drawn below,
                    // so index 0 fills the whole circle.
                    circle.AddEllipse(5, 5, 14, 14);
                    break;
                case 1:
                    // The arc starts at -90 degrees, the top of the circle, and sweeps 270 degrees
                    // clockwise in y-down coordinates. The line to the center (12,12) then turns
                    // the arc into a three-quarter pie shape once the figure is closed.
                    circle.AddArc(5, 5, 14, 14, -90, 270);
                    circle.AddLineTo(new Vector2(12, 12));
                    break;
                case 2:
                    // A 180-degree sweep from the top ends at the bottom. The closing chord
                    // already passes through the center, so no extra line to the center is needed.
                    circle.AddArc(5, 5, 14, 14, -90, 180);
                    break;
                case 3:
                    // A 90-degree sweep ends at the right side, and the line to the center makes a
                    // quarter wedge.
                    circle.AddArc(5, 5, 14, 14, -90, 90);
                    circle.AddLineTo(new Vector2(12, 12));
                    break;
                default:
                    break;
            }

            // Transform runs before CloseFigure here, which keeps the closing segment in
            // already-scaled coordinates.
            circle.Transform(_scaleMatrix);
            circle.CloseFigure();
            // Ellipse (75,75,210,210) is the grid box 5..19 times 15, the common icon circle in
            // this class.
            using (BrushEx solidWhiteBrush = canvas.CreateSolidBrush(Color.White))
                canvas.FillEllipse(solidWhiteBrush, new RectangleF(75, 75, 210, 210));
            using (BrushEx solidBlackBrush = canvas.CreateSolidBrush(Color.Black))
                canvas.DrawAndFillPath(null, solidBlackBrush, circle);
            using (PenEx solidBlackPen = canvas.CreatePen(Color.Black))
                canvas.DrawEllipse(solidBlackPen, new RectangleF(75, 75, 210, 210));
        }

        /// <summary>
        /// Indexes 0 to 2 pick fill and outline colors for one flag shape. Any other index returns
        /// before anything is drawn.
        /// </summary>
        private static void DrawFlags(int index, IDrawingCanvas canvas)
        {
            Color flagFillColor;
            Color flagShadeColor;
            switch (index)
            {
                case 0:
                    flagFillColor = Color.FromArgb(255, 153, 211, 124);
                    flagShadeColor = Color.FromArgb(255, 88, 140, 75);
                    break;
                case 1:
                    flagFillColor = Color.FromArgb(255, 247, 218, 121);
                    flagShadeColor = Color.FromArgb(255, 176, 160, 117);
                    break;
                case 2:
                    flagFillColor = Color.FromArgb(255, 245, 121, 124);
                    flagShadeColor = Color.FromArgb(255, 212, 65, 31);
                    break;
                default:
                    return;
            }

            var flagGeometry = new PathEx();
            // Ten points are passed, which fits a start point followed by three cubic segments of
            // three points each. Together they trace the flag's wavy outline in grid units.
            flagGeometry.AddBeziers(new[] {
                new Vector2(6f, 6f),
                new Vector2(11f, 2f),
                new Vector2(12f, 12f),
                new Vector2(18f, 10f),
                new Vector2(17f, 12f),
                new Vector2(15f, 13f),
                new Vector2(13f, 13f),
                new Vector2(12f, 13f),
                new Vector2(11f, 12f),
                new Vector2(8f, 11f)
            });

            flagGeometry.Transform(_scaleMatrix);
            flagGeometry.CloseFigure();

            using (var flagShape = canvas.CreateSolidBrush(flagFillColor))
            using (var flagStrokeColor = canvas.CreatePen(flagShadeColor))
                canvas.DrawAndFillPath(flagStrokeColor, flagShape, flagGeometry);

            // The pole line is given directly in 360-unit icon space, (5,5) to (11,20) in grid
            // terms, so it bypasses _scaleMatrix. It is drawn after the flag so it stays on top.
            using (var blackPen = canvas.CreatePen(Color.Black))
                canvas.DrawLine(blackPen, new PointF(75, 75), new PointF(165, 300));
        }

        /// <summary>
        /// Index 0 is a box with a tick, and index 1 is an empty box.
        /// </summary>
        private static void DrawCheckbox(int index, IDrawingCanvas canvas)
        {
            // Indexes outside 0..1 return before anything is drawn, so no empty box appears for
            // them.
            if (index < 0 || index > 1) return;
            using (var solidWhiteBrush = canvas.CreateSolidBrush(Color.White))
                canvas.FillRectangle(solidWhiteBrush, new RectangleF(90, 90, 180, 180));
            using (var solidBlueBrush = canvas.CreatePen(Color.FromArgb(255, 26, 79, 127)))
                canvas.DrawRectangle(solidBlueBrush, new RectangleF(90, 90, 180, 180));

            // The tick uses a 30-unit pen, which is 2 grid units after scaling. It runs from
            // (135,180) down to (165,210) and up to (225,150).
            if (index == 0)
            {
                using (var solidGreenBrush = canvas.CreatePen(Color.FromArgb(255, 31, 160, 31), 30))
                    canvas.DrawLines(solidGreenBrush, new[] { new PointF(135, 180), new PointF(165, 210), new PointF(225, 150) });
            }
        }

        /// <summary>
        /// Three circular symbols share one circle layout. The first switch picks colors and
        /// rejects unknown indexes, so the second switch only ever sees 0, 1 or 2.
        /// </summary>
        private static void DrawSymbols1(int index, IDrawingCanvas canvas)
        {
            Color fillColor;
            Color strokeColor;
            switch (index)
            {
                case 0:
                    fillColor = Color.FromArgb(255, 114, 196, 136);
                    strokeColor = Color.FromArgb(255, 38, 93, 28);
                    break;
                case 1:
                    fillColor = Color.FromArgb(255, 248, 210, 126);
                    strokeColor = Color.FromArgb(255, 212, 113, 5);
                    break;
                case 2:
                    fillColor = Color.FromArgb(255, 255, 142, 132);
                    strokeColor = Color.FromArgb(255, 142, 41, 29);
                    break;
                default:
                    return;
            }

            using (var solidFillBrush = canvas.CreateSolidBrush(fillColor))
                canvas.FillEllipse(solidFillBrush, new RectangleF(75, 75, 210, 210));

            using (var solidStrokePen = canvas.CreatePen(strokeColor))
                canvas.DrawEllipse(solidStrokePen, new RectangleF(75, 75, 210, 210));

            // Each mark is drawn in white with a 30-unit pen on top of the filled, outlined
            // circle.
            switch (index)
            {
                case 0:
                    using (var whitePen = canvas.CreatePen(Color.White, 30))
                        canvas.DrawLines(whitePen, new[] { new PointF(135, 180), new PointF(165, 210), new PointF(225, 150) });
                    break;
                case 1:
                    using (var whitePen = canvas.CreatePen(Color.White, 30))
                    {
                        // Round caps soften the exclamation bar. The dot below it is a separate
                        // 30-unit filled circle centered at (180,240).
                        whitePen.StartCap = whitePen.EndCap = LineCap.Round;
                        canvas.DrawLine(whitePen, new PointF(180, 120), new PointF(180, 195));
                        using (var whiteBrush = canvas.CreateSolidBrush(Color.White))
                            canvas.FillEllipse(whiteBrush, new RectangleF(165, 225, 30, 30));
                    }
                    break;
                case 2:
                    using (var whitePen = canvas.CreatePen(Color.White, 30))
                    {
                        // Two crossing diagonals from 135 to 225 form the X.
                        canvas.DrawLine(whitePen, new PointF(135, 135), new PointF(225, 225));
                        canvas.DrawLine(whitePen, new PointF(135, 225), new PointF(225, 135));
                    }
                    break;
            }
        }

        /// <summary>
        /// Draws the same three marks as DrawSymbols1 without a circle. Each mark is built as one
        /// path and then filled and outlined in the chosen colors.
        /// </summary>
        private static void DrawSymbols2(int index, IDrawingCanvas canvas)
        {
            Color fillColor;
            Color strokeColor;
            var geometry = new PathEx();
            switch (index)
            {
                case 0:
                    fillColor = Color.FromArgb(255, 114, 196, 136);
                    strokeColor = Color.FromArgb(255, 38, 93, 28);
                    geometry.AddLines(new[] {
                        new Vector2(6,13),
                        new Vector2(11,18),
                        new Vector2(18,8),
                    });
                    // Widen runs before the 15x Transform, so its width of 2 is in grid units and
                    // is scaled with the path.
                    geometry.Widen(2);
                    break;
                case 1:
                    fillColor = Color.FromArgb(255, 248, 210, 126);
                    strokeColor = Color.FromArgb(255, 212, 113, 5);
                    geometry.AddLine(new Vector2(12, 5), new Vector2(12, 14));
                    geometry.CloseFigure();
                    // A zero-length segment at (12,18) gives the point under the bar, which only
                    // takes area once widened.
                    geometry.AddLine(new Vector2(12, 18), new Vector2(12, 18));
                    geometry.Widen(2);
                    break;
                case 2:
                    fillColor = Color.FromArgb(255, 255, 142, 132);
                    strokeColor = Color.FromArgb(255, 142, 41, 29);
                    // Twelve vertices outline an X directly as a closed polygon, so this case
                    // needs no Widen.
                    geometry.AddLines(new[] {
                        new Vector2(12,10),
                        new Vector2(7,5),
                        new Vector2(5,7),
                        new Vector2(10,12),
                        new Vector2(5,17),
                        new Vector2(7,19),
                        new Vector2(12,14),
                        new Vector2(17,19),
                        new Vector2(19,17),
                        new Vector2(14,12),
                        new Vector2(19,7),
                        new Vector2(17,5),
                    });
                    geometry.CloseFigure();
                    break;
                default:
                    return;
            }

            // All three paths are scaled into 360-unit space only after their shape is complete.
            geometry.Transform(_scaleMatrix);
            using (var solidStrokePen = canvas.CreatePen(strokeColor))
            using (var solidFillBrush = canvas.CreateSolidBrush(fillColor))
                canvas.DrawAndFillPath(solidStrokePen, solidFillBrush, geometry);
        }

        /// <summary>
        /// Four flat discs, one color pair per index from 0 to 3. Other indexes return before
        /// drawing.
        /// </summary>
        private static void DrawTrafficLights(int index, IDrawingCanvas canvas)
        {
            Color color;
            Color outerStrokeColor;
            switch (index)
            {
                case 0:
                    color = Color.FromArgb(255, 97, 189, 122);
                    outerStrokeColor = Color.FromArgb(255, 39, 94, 29);
                    break;
                case 1:
                    color = Color.FromArgb(255, 254, 221, 105);
                    outerStrokeColor = Color.FromArgb(255, 216, 113, 3);
                    break;
                case 2:
                    color = Color.FromArgb(255, 245, 130, 130);
                    outerStrokeColor = Color.FromArgb(255, 144, 39, 27);
                    break;
                case 3:
                    color = Color.FromArgb(255, 57, 57, 57);
                    outerStrokeColor = Color.Black;
                    break;
                default:
                    return;
            }
            using (var filledBox = canvas.CreateSolidBrush(color))
                canvas.FillEllipse(filledBox, new RectangleF(75, 75, 210, 210));
            using (var pen = canvas.CreatePen(outerStrokeColor))
                canvas.DrawEllipse(pen, new RectangleF(75, 75, 210, 210));
        }

        /// <summary>
        /// Draws prebuilt SVG lights instead of vector paths. Only indexes 0 to 2 have an image, so
        /// options 4 and 5 draw nothing.
        /// </summary>
        private static void Draw3TrafficLights(int index, IDrawingCanvas canvas)
        {
            // Bounds are checked against the array length, so adding an SVG to _trafficLightImages
            // makes its index drawable without changing this method.
            if (index >= 0 && index < _trafficLightImages.Length)
                canvas.DrawSvg(0, 0, _trafficLightImages[index]);
        }

        /// <summary>
        /// Index 0 draws a red disc with a white center. Index 1 draws a white disc with a red
        /// upper half. Indexes 2 and 3 are the black counterparts, and index 4 is an empty white
        /// disc. Every valid index ends with an outline in strokeColor.
        /// </summary>
        private static void DrawRatings(int index, IDrawingCanvas canvas)
        {
            Color strokeColor;
            var halfCircle = new PathEx();
            switch (index)
            {
                case 0:
                    using (var redBrush = canvas.CreateSolidBrush(Color.Red))
                        canvas.FillEllipse(redBrush, new RectangleF(75, 75, 210, 210));
                    using (var whiteBrush = canvas.CreateSolidBrush(Color.White))
                        canvas.FillEllipse(whiteBrush, new RectangleF(150, 150, 60, 60));
                    strokeColor = Color.FromArgb(255, 214, 0, 0);
                    break;
                case 1:
                    using (var whiteBrush = canvas.CreateSolidBrush(Color.White))
                        canvas.FillEllipse(whiteBrush, new RectangleF(75, 75, 210, 210));
                    // Starting at 0 degrees (the right side) with a -180 sweep goes
                    // counterclockwise over the top in y-down space. So the filled half is the
                    // upper one.
                    halfCircle.AddArc(5, 5, 14, 14, 0, -180);
                    halfCircle.Transform(_scaleMatrix);
                    using (var redBrush = canvas.CreateSolidBrush(Color.Red))
                        canvas.DrawAndFillPath(null, redBrush, halfCircle);
                    strokeColor = Color.FromArgb(255, 214, 0, 0);
                    break;
                case 2:
                    using (var blackBrush = canvas.CreateSolidBrush(Color.Black))
                        canvas.FillEllipse(blackBrush, new RectangleF(75, 75, 210, 210));
                    strokeColor = Color.Black;
                    break;
                case 3:
                    using (var whiteBrush = canvas.CreateSolidBrush(Color.White))
                        canvas.FillEllipse(whiteBrush, new RectangleF(75, 75, 210, 210));
                    halfCircle.AddArc(5, 5, 14, 14, 0, -180);
                    halfCircle.Transform(_scaleMatrix);
                    using (var blackBrush = canvas.CreateSolidBrush(Color.Black))
                        canvas.DrawAndFillPath(null, blackBrush, halfCircle);
                    strokeColor = Color.Black;
                    break;
                case 4:
                    using (var whiteBrush = canvas.CreateSolidBrush(Color.White))
                        canvas.FillEllipse(whiteBrush, new RectangleF(75, 75, 210, 210));
                    strokeColor = Color.Black;
                    break;
                default:
                    return;
            }
            // The outline is stroked last so it covers the edges of the fill and the half-disc.
            using (var strokePen = canvas.CreatePen(strokeColor))
                canvas.DrawEllipse(strokePen, new RectangleF(75, 75, 210, 210));
        }

        /// <summary>
        /// Four discs in graded colors from index 0 to 3. Unknown indexes return before drawing.
        /// </summary>
        private static void DrawRedToBlack(int index, IDrawingCanvas canvas)
        {
            Color fillColor;
            Color strokeColor;
            switch (index)
            {
                case 0:
                    fillColor = Color.Red;
                    strokeColor = Color.FromArgb(255, 214, 0, 0);
                    break;
                case 1:
                    fillColor = Color.FromArgb(255, 254, 141, 137);
                    strokeColor = Color.FromArgb(255, 238, 138, 136);
                    break;
                case 2:
                    fillColor = Color.FromArgb(255, 181, 181, 181);
                    strokeColor = Color.FromArgb(255, 167, 167, 167);
                    break;
                case 3:
                    fillColor = strokeColor = Color.Black;
                    break;
                default:
                    return;
            }
            using (var solidFillBrush = canvas.CreateSolidBrush(fillColor))
                canvas.FillEllipse(solidFillBrush, new RectangleF(75, 75, 210, 210));
            using (var solidStrokePen = canvas.CreatePen(strokeColor))
                canvas.DrawEllipse(solidStrokePen, new RectangleF(75, 75, 210, 210));
        }

        /// <summary>
        /// Indexes 0 to 4 select both a color pair and the matching arrow outline from GetGeometry.
        /// Indexes 1 to 3 share one color pair. Unknown indexes return before creating brushes.
        /// </summary>
        private static void DrawArrow(int index, IDrawingCanvas canvas)
        {
            Color fillColor;
            Color strokeColor;
            switch (index)
            {
                case 0:
                    fillColor = Color.FromArgb(255, 103, 185, 121);
                    strokeColor = Color.FromArgb(255, 50, 102, 38);
                    break;
                case 1:
                case 2:
                case 3:
                    fillColor = Color.FromArgb(255, 240, 213, 108);
                    strokeColor = Color.FromArgb(255, 207, 119, 17);
                    break;
                case 4:
                    fillColor = Color.FromArgb(255, 231, 121, 116);
                    strokeColor = Color.FromArgb(255, 144, 54, 38);
                    break;
                default:
                    return;
            }
            using (var solidBrush = canvas.CreateSolidBrush(fillColor))
            using (var solidPen = canvas.CreatePen(strokeColor))
                canvas.DrawAndFillPath(solidPen, solidBrush, GetGeometry(index));
        }

        /// <summary>
        /// Draws the same five arrow outlines as DrawArrow, all in one gray fill and darker
        /// outline. Indexes outside 0..4 return early.
        /// </summary>
        private static void DrawGrayArrow(int index, IDrawingCanvas canvas)
        {
            if (index < 0 || index > 4) return;
            using (var solidBrushGreen = canvas.CreateSolidBrush(Color.FromArgb(255, 160, 160, 160)))
            using (var solidPenGreen = canvas.CreatePen(Color.FromArgb(255, 64, 64, 64)))
            {
                canvas.DrawAndFillPath(solidPenGreen, solidBrushGreen, GetGeometry(index));
            }
        }

        /// <summary>
        /// Builds one of five arrow polygons in the 24-unit grid and returns it scaled to 360 units
        /// and closed. Index 0 points up, 2 right and 4 down, while 1 and 3 point diagonally
        /// up-right and down-right. Any other index returns an empty path.
        /// </summary>
        private static PathEx GetGeometry(int index)
        {
            var pathGeometry = new PathEx();
            switch (index)
            {
                // Seven vertices outline the up arrow: a shaft from y=19 to y=11, then a head with
                // its tip at (12,5).
                case 0:
                    pathGeometry.AddLines(new[] {
                        new Vector2(9,19),
                        new Vector2(15,19),
                        new Vector2(15,11),
                        new Vector2(19,11),
                        new Vector2(12,5),
                        new Vector2(5,11),
                        new Vector2(9,11),
                    });
                    break;
                case 1:
                    pathGeometry.AddLines(new[] {
                        new Vector2(8,5),
                        new Vector2(19,5),
                        new Vector2(19,16),
                        new Vector2(16,12),
                        new Vector2(9,19),
                        new Vector2(5,15),
                        new Vector2(12,8),
                    });
                    break;
                case 2:
                    pathGeometry.AddLines(new[] {
                        new Vector2(5,9),
                        new Vector2(5,15),
                        new Vector2(12,15),
                        new Vector2(12,19),
                        new Vector2(19,12),
                        new Vector2(12,5),
                        new Vector2(12,9),
                    });
                    break;
                case 3:
                    pathGeometry.AddLines(new[] {
                        new Vector2(8,19),
                        new Vector2(19,19),
                        new Vector2(19,8),
                        new Vector2(16,13),
                        new Vector2(9,5),
                        new Vector2(5,9),
                        new Vector2(12,16),
                    });
                    break;
                case 4:
                    pathGeometry.AddLines(new[] {
                        new Vector2(9,5),
                        new Vector2(15,5),
                        new Vector2(15,13),
                        new Vector2(19,13),
                        new Vector2(12,19),
                        new Vector2(5,13),
                        new Vector2(9,13),
                    });
                    break;
                default:
                    break;
            }
            // Scaling happens before CloseFigure, as in the other grid-based shapes. For example,
            // the up arrow's tip (12,5) lands at (180,75).
            pathGeometry.Transform(_scaleMatrix);
            pathGeometry.CloseFigure();
            return pathGeometry;
        }

        /// <summary>
        /// Built-in shapes use a 24-unit grid, and multiplying by 15 gives the 360-unit square that
        /// DrawIconSet assumes when no strip image is loaded.
        /// </summary>
        private readonly static Matrix3x2 _scaleMatrix = new Matrix3x2(15, 0, 0, 15, 0, 0);

        /// <summary>
        /// Draws by index from image strip. Derives index assuming horizontal order.
        /// Image should have enough space and fill its bounds to support clipping.
        /// </summary>
        /// <param name="stripImage">Image represents image strip.</param>
        /// <param name="index">Index of fragment to draw.</param>
        private static bool TryDrawIconByIndex(ImageEx stripImage, int index, IDrawingCanvas canvas)
        {
            // A null strip returns false, so DrawIcon falls back to the built-in shapes.
            if (stripImage != null)
            {
                SizeF stripImageSize = stripImage.Size; // for debug convenience put in variable
                // The strip is read as square cells laid side by side, and the integer cast drops
                // a partial cell. For example, a 1800x360 strip holds 5 icons, and a 1900x360
                // strip still holds 5.
                int partCount = (int)(stripImageSize.Width / stripImageSize.Height); // as each of flags is quite actually square

                // Out-of-range indexes are logged and return false, which also makes DrawIcon try
                // the built-in shape for the set name.
                if (index < 0 || index >= partCount)
                {
                    Trace.TraceError("Index out of range");
                    return false;
                }

                // Both sides use the height, because each cell is square.
                float width = stripImageSize.Height;
                float height = stripImageSize.Height;

                // The clip is pushed and popped here, so only the chosen cell shows, without
                // changing the tile transform set by DrawIconSet.
                canvas.PushState();
                canvas.IntersectClip(new RectangleF(0, 0, width, height));
                // Shifting the whole strip left by index cell widths puts the wanted cell at the
                // origin. For index 2 in a 360-high strip, the image is drawn at x = -720, and the
                // clip (0,0,360,360) shows only the third square. The final argument, 100, is
                // passed as given.
                canvas.DrawImage(stripImage, -width * index, 0, stripImageSize.Width, stripImageSize.Height, 100);
                canvas.PopState();

                return true;
            }
            return false;
        }

        /// <summary>
        /// Three SVG lights for Draw3TrafficLights, indexed 0 to 2. Each stacks a dark base circle,
        /// a gradient overlay of the same size and a smaller inner gradient circle. They differ
        /// only in the inner gradient's stop colors.
        /// </summary>
        private readonly static SvgImage[] _trafficLightImages = new[]
        {
            SvgImage.FromString("<svg><defs><radialGradient id=\"a\" cx=\"8\" cy=\"8\" r=\"10\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#8bcb8a\"/><stop offset=\"1\" stop-color=\"#249009\"/></radialGradient><radialGradient id=\"b\" cx=\"5\" cy=\"5\" r=\"13\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#555353\"/><stop offset=\"1\" stop-color=\"#363434\"/></radialGradient></defs>" +
                "<circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"#363434\"/>" +
                " <circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"url(#b)\"/>" +
                " <circle cx=\"11\" cy=\"11\" r=\"6\" fill=\"url(#a)\"/> </svg>", 15),
            SvgImage.FromString("<svg><defs><radialGradient id=\"a\" cx=\"8\" cy=\"8\" r=\"10\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#f8e553\"/><stop offset=\"1\" stop-color=\"#f3cd2a\"/></radialGradient><radialGradient id=\"b\" cx=\"5\" cy=\"5\" r=\"13\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#555353\"/><stop offset=\"1\" stop-color=\"#363434\"/></radialGradient></defs>" +
                "<circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"#363434\"/>" +
                " <circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"url(#b)\"/>" +
                " <circle cx=\"11\" cy=\"11\" r=\"6\" fill=\"url(#a)\"/> </svg>", 15),
            SvgImage.FromString("<svg><defs><radialGradient id=\"a\" cx=\"8\" cy=\"8\" r=\"10\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#f57b78\"/><stop offset=\"1\" stop-color=\"#f02e2f\"/></radialGradient><radialGradient id=\"b\" cx=\"5\" cy=\"5\" r=\"13\" gradientUnits=\"userSpaceOnUse\"><stop offset=\"0\" stop-color=\"#555353\"/><stop offset=\"1\" stop-color=\"#363434\"/></radialGradient></defs>" +
                "<circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"#363434\"/>" +
                " <circle cx=\"11\" cy=\"11\" r=\"9\" fill=\"url(#b)\"/>" +
                " <circle cx=\"11\" cy=\"11\" r=\"6\" fill=\"url(#a)\"/> </svg>", 15),
        };
    }
}
