/*
 * Converts spreadsheet colors, scheme colors and cell fills into GDI+ colors and brushes. Colors
 * are resolved through the workbook set's color manager into ARGB form. Auto then maps to
 * Transparent and None to Empty. A fill whose gradient id is int.MinValue becomes a solid or hatch
 * brush through GetPatternBrush. Any other fill looks up its gradient effect in the workbook style
 * storage and goes through GetGradientBrush, which uses CreateGdiColorBlend for multi-stop blends.
 * The grayscale variant recolors the fill before calling the same builders. The disposable out
 * flag tells the caller whether it owns the returned brush, since shared system and stock brushes
 * come back with false.
 */
using GrapeCity.CalcEngine;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using GdiColor = System.Drawing.Color;

namespace GrapeCity.Spreadsheet.Extensions.Gdi
{
    /// <summary>
    /// Keeps the class out of editor member lists while leaving it public.
    /// </summary>
    [EditorBrowsable(EditorBrowsableState.Never)]
    public static class GdiExtensions
    {
        /// <summary>
        /// With no workbook, no resolution takes place, so a tint is ignored and only the stored
        /// type, value or known color is used.
        /// </summary>
        public static GdiColor ToGdiColor(this GrapeCity.Spreadsheet.Color color, IWorkbook workbook)
        {
            if (workbook != null)
            {
                // Known colors with zero tint skip the color manager; every other color is
                // converted to ARGB first, which also applies the tint.
                if (!color.IsKnownColor() || color._tint != 0)
                {
                    color = ((Workbook)workbook)._workbookSet._colorManager.ToArgbColor(workbook, color);
                }
            }

            switch (color._colorType)
            {
                case ColorType.Auto:
                    return GdiColor.Transparent;
                case ColorType.None:
                    return GdiColor.Empty;
            }

            // An ARGB color is rebuilt from its packed value, and anything still marked known is
            // mapped by its KnownColor.
            if(!color.IsKnownColor())
                return GdiColor.FromArgb(color._value);           
            
            return GdiColor.FromKnownColor(color._knownColor);
        }

        /// <summary>
        /// Unlike the Color overload, this one requires a non-null workbook, because the color
        /// manager is read through it unconditionally.
        /// </summary>
        public static GdiColor ToGdiColor(this GrapeCity.Core.SchemeColor schemeColor, IWorkbook workbook)
        {
            Color color = ((Workbook)workbook)._workbookSet._colorManager.ToArgbColor(workbook, schemeColor);

            switch (color._colorType)
            {
                case ColorType.Auto:
                    return GdiColor.Transparent;
                case ColorType.None:
                    return GdiColor.Empty;
            }

            if (!color.IsKnownColor())
                return GdiColor.FromArgb(color._value);

            return GdiColor.FromKnownColor(color._knownColor);
        }


        /// <summary>
        /// Pattern fills are recolored before the pattern brush is built. An ARGB pattern color
        /// becomes grayscale; a non-ARGB one becomes Window for Solid and WindowText for other
        /// patterns. The background becomes grayscale or Window. Gradient fills have every stop
        /// recolored the same way, with Window as the fallback.
        /// </summary>
        public static Brush ToGdiGrayscaleBrush(this Fill fill, IWorkbook workbook, ref Rectangle r, out bool disposable)
        {
            var worksheet = (Workbook)workbook;

            var colorManager = worksheet._workbookSet._colorManager;
            // int.MinValue marks a fill with no gradient effect.
            if (fill._gradientEffectId == int.MinValue)
            {
                if (fill._patternType != PatternType.None)
                {
                    var forceColor = colorManager.ToArgbColor(workbook, fill._patternColor);
                    fill._patternColor = forceColor._colorType == ColorType.ARGB
                        ? forceColor.ToGrayscale()
                        : fill._patternType == PatternType.Solid
                            ? Color.Window
                            : Color.WindowText;

                    forceColor = colorManager.ToArgbColor(workbook, fill._backgroundColor);
                    fill._backgroundColor = forceColor._colorType == ColorType.ARGB
                        ? forceColor.ToGrayscale()
                        : Color.Window;

                    disposable = true;
                    return GetPatternBrush(ref fill, workbook);
                }

                // A fill with neither a gradient nor a pattern gives no brush, and the caller has
                // nothing to dispose.
                disposable = false;
                return null;
            }

            var sge = worksheet._styles._workbookStyleStorage._gradientFillEffects._valueLookup[fill._gradientEffectId];
            
            // The stops are cloned up to their used size, so the recoloring writes into a fresh
            // array rather than the array held in style storage.
            var stops = ArrayHelper.Clone(sge._stops._innerArray, sge._stops._size);
            for (int i = 0; i < stops.Length; i++)
            {
                var forceColor = colorManager.ToArgbColor(workbook, stops[i]._color);
                stops[i]._color = forceColor._colorType == ColorType.ARGB
                        ? forceColor.ToGrayscale()
                        : Color.Window;
            }

            sge._stops._innerArray = stops;

            return GetGradientBrush(ref sge, workbook, ref r, out disposable);
        }

        /// <summary>
        /// Uses the same dispatch as the grayscale variant, but without recoloring. The stored
        /// gradient effect is passed by reference straight from the style lookup.
        /// </summary>
        public static Brush ToGdiBrush(this Fill fill, IWorkbook workbook, ref Rectangle r, out bool disposable)
        {
            if (fill._gradientEffectId == int.MinValue)
            {
                if (fill._patternType != PatternType.None)
                {
                    disposable = true;
                    return GetPatternBrush(ref fill, workbook);
                }
                else
                {
                    disposable = false;
                    return null;
                }

            }
            else
            {
                return GetGradientBrush(ref ((Workbook)workbook)._styles._workbookStyleStorage._gradientFillEffects._valueLookup[fill._gradientEffectId], workbook, ref r, out disposable);
            }
        }

        /// <summary>
        /// Linear gradients with exactly two stops at positions 0 and 1 use a fixed
        /// LinearGradientMode for the eight multiples of 45 degrees and the angle constructor for
        /// any other degree. Other stop layouts use an interpolated color blend. Rectangular
        /// gradients use a path brush over r. Null stops, or an unhandled gradient type, give null.
        /// </summary>
        public static Brush GetGradientBrush(ref GradientFillEffect gradientFillEffect, IWorkbook workbook, ref Rectangle r, out bool disposable)
        {
            var stops = gradientFillEffect._stops._innerArray;
            // The fill rectangle starts one pixel up and left and grows by one, so its right and
            // bottom edges stay put. For example, r = (10, 20, 100, 50) gives (9, 19, 101, 51),
            // which still ends at 110 and 70.
            Rectangle rFill = new Rectangle(r.X - 1, r.Y - 1, r.Width + 1, r.Height + 1);
            if (stops != null)
            {
                switch (gradientFillEffect._gradientType)
                {
                    case GradientType.Linear:
                        //--If @degree is equal to 90°, the color specified by the gradient stop at position 0 
                        //  will be located at the top of the path, and the color specified by the gradient stop at position 1 will be located at the bottom.
                        //--If @degree is equal to 270°, the color specified by the gradient stop at position 0 will be located at the bottom of the path, 
                        //  and the color specified by the gradient stop at position 1 will be at the top of the path.

                        if (gradientFillEffect._stops._size == 2 && stops[0]._position == 0 && stops[1]._position == 1)
                        {
                            disposable = true;
                            // Each opposite angle reuses the mode of its partner with the two stop
                            // colors swapped. For example, 270 is 90 with stop 1 at the top.
                            switch (gradientFillEffect._degree)
                            {
                                case 90: return new LinearGradientBrush(rFill, ToGdiColor(stops[0]._color, workbook), ToGdiColor(stops[1]._color, workbook), LinearGradientMode.Vertical);
                                case 270: return new LinearGradientBrush(rFill, ToGdiColor(stops[1]._color, workbook), ToGdiColor(stops[0]._color, workbook), LinearGradientMode.Vertical);
                                case 0: return new LinearGradientBrush(rFill, ToGdiColor(stops[0]._color, workbook), ToGdiColor(stops[1]._color, workbook), LinearGradientMode.Horizontal);
                                case 180: return new LinearGradientBrush(rFill, ToGdiColor(stops[1]._color, workbook), ToGdiColor(stops[0]._color, workbook), LinearGradientMode.Horizontal);
                                case 45: return new LinearGradientBrush(rFill, ToGdiColor(stops[0]._color, workbook), ToGdiColor(stops[1]._color, workbook), LinearGradientMode.ForwardDiagonal);
                                case 225: return new LinearGradientBrush(rFill, ToGdiColor(stops[1]._color, workbook), ToGdiColor(stops[0]._color, workbook), LinearGradientMode.ForwardDiagonal);
                                case 135: return new LinearGradientBrush(rFill, ToGdiColor(stops[0]._color, workbook), ToGdiColor(stops[1]._color, workbook), LinearGradientMode.BackwardDiagonal);
                                case 315: return new LinearGradientBrush(rFill, ToGdiColor(stops[1]._color, workbook), ToGdiColor(stops[0]._color, workbook), LinearGradientMode.BackwardDiagonal);
                                // For non-multiples of 45 degrees, isAngleScaleable lets the angle
                                // follow the rectangle's aspect ratio.
                                default: return new LinearGradientBrush(rFill, ToGdiColor(stops[0]._color, workbook), ToGdiColor(stops[1]._color, workbook), (float)gradientFillEffect._degree, isAngleScaleable: true);
                            }
                        }
                        else if (gradientFillEffect._stops._size <= 0)
                        {
                            // With no stops, a shared system brush is returned, which the caller
                            // must not dispose.
                            disposable = false;
                            return SystemBrushes.WindowText;
                        }
                        else
                        {
                            disposable = true;
                            // The white end colors are placeholders; setting InterpolationColors
                            // replaces them with the full stop blend.
                            var lgb = new LinearGradientBrush(rFill, GdiColor.White, GdiColor.White, (float)gradientFillEffect._degree);
                            lgb.InterpolationColors = CreateGdiColorBlend(ref gradientFillEffect, false, workbook);
                            return lgb;
                        }

                    case GradientType.Rectangular:
                        // Requires at least one stop; otherwise a shared black stock brush is
                        // returned, with disposable set to false.
                        if (gradientFillEffect._stops._size - 1 >= 0)
                        {
                            int rLeft = r.Left;
                            int rRight = r.Right;
                            int rTop = r.Top;
                            int rBottom = r.Bottom;

                            Point[] path = new Point[]
                            {
                                new Point(rLeft, rTop),
                                new Point(rRight, rTop),
                                new Point(rRight, rBottom),
                                new Point(rLeft, rBottom)
                            };

                            disposable = true;
                            // The path follows r itself, not the one-pixel-larger rFill used by
                            // linear brushes.
                            PathGradientBrush psb = new PathGradientBrush(path, WrapMode.Tile);

                            double left = gradientFillEffect._left;
                            double right = gradientFillEffect._right;
                            // Clamping keeps right and bottom at or above left and top, so the
                            // focus scales below are never negative.
                            if (right < left)
                            {
                                right = left;
                            }

                            double top = gradientFillEffect._top;
                            double bottom = gradientFillEffect._bottom;
                            if (bottom < top)
                            {
                                bottom = top;
                            }

                            // The center is placed at the right and bottom fractions of the
                            // rectangle, with each offset truncated to a whole pixel. For example,
                            // a width of 100 with right = 0.6 puts the center 60 pixels in from
                            // the left edge.
                            psb.CenterPoint = new PointF((float)(rLeft + (int)((rRight - rLeft) * right)), (float)(rTop + (int)((rBottom - rTop) * bottom)));
                            // The focus spans right minus left and bottom minus top. For example,
                            // left = 0.2 and right = 0.6 give a horizontal scale of 0.4; equal
                            // values collapse the focus to a point.
                            psb.FocusScales = new PointF((float)(right - left), (float)(bottom - top));
                            // Path brushes blend from the outer edge toward the center, so the
                            // stops are reversed and mirrored through flip.
                            psb.InterpolationColors = CreateGdiColorBlend(ref gradientFillEffect, true, workbook); 
                            return psb;
                        }
                        
                        disposable = false;
                        return Brushes.Black;
                }
            }

            disposable = false;
            return null;
        }

        /// <summary>
        /// A pattern color of Auto or None makes Solid and Automatic fills paint plain Window;
        /// other patterns draw in WindowText. An Auto or None background becomes Window. Each
        /// pattern type then picks a HatchStyle, and a pattern type with no case, such as None,
        /// gives null. Every non-null result is a new brush.
        /// </summary>
        public static Brush GetPatternBrush(ref Fill fill, IWorkbook workbook)
        {
            var foreColor = fill._patternColor;
            var backColor = fill._backgroundColor;
            switch (foreColor._colorType)
            {
                case ColorType.Auto:
                case ColorType.None:
                    switch (fill._patternType)
                    {
                        case PatternType.Automatic:
                        case PatternType.Solid:
                            return new SolidBrush(Color.FromKnownColor(System.Drawing.KnownColor.Window, 0d).ToGdiColor(workbook));
                        default:
                            foreColor = Color.FromKnownColor(System.Drawing.KnownColor.WindowText, 0d);
                            break;
                    }
                    break;
            }

            switch (backColor._colorType)
            {
                case ColorType.Auto:
                case ColorType.None:
                    backColor = Color.FromKnownColor(System.Drawing.KnownColor.Window, 0d);
                    break;
            }

            switch (fill._patternType)
            {
                case PatternType.Automatic:
                case PatternType.Solid:
                    return new SolidBrush(foreColor.ToGdiColor(workbook));

                case PatternType.MediumGray:
                    return new HatchBrush(HatchStyle.Percent50, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.DarkGray:
                    return new HatchBrush(HatchStyle.Percent70, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.LightGray:
                    return new HatchBrush(HatchStyle.Percent25, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.DarkHorizontal:
                    return new HatchBrush(HatchStyle.DarkHorizontal, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.DarkVertical:
                    return new HatchBrush(HatchStyle.DarkVertical, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.DarkDown:
                    return new HatchBrush(HatchStyle.DarkDownwardDiagonal, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.DarkUp:
                    return new HatchBrush(HatchStyle.DarkUpwardDiagonal, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.DarkGrid:
                    return new HatchBrush(HatchStyle.SmallCheckerBoard, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.DarkTrellis:
                    return new HatchBrush(HatchStyle.Trellis, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.LightHorizontal:
                    return new HatchBrush(HatchStyle.LightHorizontal, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.LightVertical:
                    return new HatchBrush(HatchStyle.LightVertical, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.LightDown:
                    return new HatchBrush(HatchStyle.LightDownwardDiagonal, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.LightUp:
                    return new HatchBrush(HatchStyle.LightUpwardDiagonal, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.LightGrid:
                    return new HatchBrush(HatchStyle.SmallGrid, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                // Here the background color is passed as the hatch foreground and the pattern
                // color as the background, the reverse of every other case.
                case PatternType.Gray0625:
                    return new HatchBrush(HatchStyle.Percent60, backColor.ToGdiColor(workbook), foreColor.ToGdiColor(workbook));

                case PatternType.LightTrellis:
                    return new HatchBrush(HatchStyle.Percent20, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));

                case PatternType.Gray125:
                    return new HatchBrush(HatchStyle.Percent10, foreColor.ToGdiColor(workbook), backColor.ToGdiColor(workbook));
            }

            return null;
        }

        /// <summary>
        /// Builds a GDI+ ColorBlend from the stops, and in flip mode reverses them and mirrors
        /// their positions. If the first position is not 0, black is inserted at 0; if the last is
        /// not 1, black is appended at 1. For example, red at 0.2 and blue at 0.8 become Black,
        /// red, blue, Black at 0, 0.2, 0.8, 1. This padding meets the GDI+ rule that blend
        /// positions start at 0 and end at 1.
        /// </summary>
        private static ColorBlend CreateGdiColorBlend(ref GradientFillEffect gradientFillEffect, bool flip = false/* Used in path mode. */, IWorkbook workbook = null)
        {
            var stops = gradientFillEffect._stops._innerArray;
            int stopsCount = gradientFillEffect._stops._size;

            var cb = new ColorBlend();
            var colorList = new DynamicArray<GdiColor>(stopsCount);
            var positionList = new DynamicArray<float>(stopsCount);

            if (flip)
            {
                // Flip mode writes slots by index from the end backwards, so the sizes are fixed
                // first instead of growing through Add.
                colorList._size = stopsCount;
                positionList._size = stopsCount;

                int lastStopIndex = stopsCount - 1;

                // Map each stop position x to 1 - x in reverse order.
                // From the stops (with pos 0/0.2/0.6/1, color 0/1/2/0 ), to the ColorBlend (with color 0/2/1/0, pos 0/0.4/0.8/1)

                for (int i = lastStopIndex; i >= 0; i--)
                {
                    colorList._innerArray[lastStopIndex - i] = ToGdiColor(stops[i]._color, workbook);
                    positionList._innerArray[lastStopIndex - i] = 1f - (float)stops[i]._position;
                }
            }
            else
            {
                for (int i = 0; i < stopsCount; i++)
                {
                    colorList.Add(ToGdiColor(stops[i]._color, workbook));
                    positionList.Add((float)stops[i]._position);
                }
            }

            // Both callers arrive only with at least one stop, so element 0 exists here.
            if (positionList._innerArray[0] != 0)
            {
                colorList.Insert(0, GdiColor.Black);
                positionList.Insert(0, 0);
            }

            if (positionList._innerArray[positionList._size - 1] != 1)
            {
                colorList.Add(GdiColor.Black);
                positionList.Add(1);
            }

            cb.Colors = colorList.ToArray();
            cb.Positions = positionList.ToArray();
            return cb;
        }
    }
}
