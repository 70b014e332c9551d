/*
 * Gathers static helpers for calendar-style views: GDI fills, frames and bevels, hatch patterns,
 * single-line text with raised or inset effects, clip-region changes, double-arrow and zoom
 * glyphs, date formatting and Japanese era calendars. Most drawing methods take a raw device
 * context handle, select a brush, font or region into it, call a native routine, and then select
 * the previous object back, so the caller's DC keeps its own brush and font. The date side rests
 * on lazily built static caches. The Japanese calendar is built once from JapaneseEras, and that
 * build also fills the era-to-shortcut map that GetEraShortcuts, DateTimeCultureInfo and
 * MaxEraYearDigit read afterwards. The nested ColorData derives light, shade and dimmed tones from
 * a fore/back colour pair.
 */
#region using ディレクティブ

using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Globalization;
using System.Runtime.InteropServices;
using System.Windows.Forms;

using Microsoft.Win32;

using GrapeCity.Framework.Spread.InputMan.CellType.Drawing;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.DeviceContexts;
using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders;
using GrapeCity.Framework.Spread.InputMan.CellType.Views;
using GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls;
using GrapeCity.Win.Spread.InputMan.CellType;
using GrapeCity.Win.Value.Date;
using GrapeCity.Win.Views.Drawing;

using Graphics = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Graphics;
using SymbolDirection = GrapeCity.Win.Spread.InputMan.CellType.SymbolDirection;
using Brush = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Brush;
using SolidBrush = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.SolidBrush;
using Font = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi.Font;
using ButtonState = GrapeCity.Framework.Spread.InputMan.CellType.Views.Controls.ButtonState;
using TextEffect = GrapeCity.Win.Spread.InputMan.CellType.TextEffect;
using HorizontalAlignment = GrapeCity.Framework.Spread.InputMan.CellType.Drawing.HorizontalAlignment;

#endregion
namespace GrapeCity.Win.Views
{
    using GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Gdi;
    using GrapeCity.Framework.Spread.InputMan.CellType.Platform;
    /// <summary>
    /// 日付に関するヘルパー関数を集めたもの。
    /// </summary>
    sealed internal class CalendarHelper
    {
        /// <summary>
        /// Cached first day of the week; SystemFirstDayOfWeek refreshes it whenever the current
        /// culture's LCID differs from the one stored in LCID.
        /// </summary>
        private static int _SystemFirstDayOfWeek;
        /// <summary>
        /// LCID the cached day was read for. It starts at 0, so the first access loads the value
        /// unless the current culture's LCID is also 0.
        /// </summary>
        private static int LCID;
        /// <summary>
        /// Maps each EraInfo built by JapaneseCalendar or GetJapaneseCalendarFromRegedit to its
        /// input shortcut strings. The JapaneseCalendar build clears it first, and GetEraShortcuts
        /// reads it. Dictionary.Add throws if the same era key is added twice.
        /// </summary>
        private static Dictionary<EraInfo, string[]> _eraShortcuts = new Dictionary<EraInfo, string[]>();
        /// <summary>
        /// -1 means not yet computed; MaxEraYearDigit replaces it with a value of at least 2 on
        /// first read.
        /// </summary>
        private static int _maxEraYearDigit = -1;
        /// <summary>
        /// Created on first access to DateTimeCultureInfo, from the Japanese calendar.
        /// </summary>
        private static DateTimeCultureInfo _dateTimeCultureInfo;
        /// <summary>
        /// Created with the class and handed out unchanged by GregorianCalendar.
        /// </summary>
        private static GregorianCalendarEx _gregorianCalendar = new GregorianCalendarEx();
        /// <summary>
        /// Null until the JapaneseCalendar getter builds it. Nothing in this class resets it, so
        /// the era table is read only once per process.
        /// </summary>
        private static JapaneseCalendarEx _japaneseCalendar;

        /// <summary>
        /// Returns the current culture's first day of the week as the int value of DayOfWeek, where
        /// Sunday is 0 and Monday is 1.
        /// </summary>
        public static int SystemFirstDayOfWeek
        {
            get
            {
                // The day is re-read only when the culture's LCID changes. It is taken from the
                // current culture's DateTimeFormatInfo.
                if (LCID != CultureInfo.CurrentCulture.LCID)
                {
                    LCID = CultureInfo.CurrentCulture.LCID;
                    DateTimeFormatInfo info = CultureInfo.CurrentCulture.DateTimeFormat;
                    _SystemFirstDayOfWeek = (int)info.FirstDayOfWeek;
                }
                return _SystemFirstDayOfWeek;
            }
        }

        #region Color

        /// <summary>
        /// Flips every RGB bit of the Win32 COLORREF and drops alpha. For example, red has COLORREF
        /// 0x0000FF, which becomes 0xFFFF00, that is (0, 255, 255) cyan. FromWin32 returns an
        /// opaque colour.
        /// </summary>
        public static Color Invert(Color color)
        {
            return ColorTranslator.FromWin32(~ColorTranslator.ToWin32(color) & 0x00ffffff);
        }

        #endregion

        #region Drawing

        /// <summary>
        /// Draws the system focus rectangle. The native call draws it by XOR, so drawing the same
        /// rectangle twice removes it again.
        /// </summary>
        public static void DrawFocusRectangle(IntPtr Hdc, Rectangle rectangle)
        {
            NativeDrawFocusRect(Hdc, rectangle);
        }

        private static void NativeDrawFocusRect(IntPtr Hdc, Rectangle rectangle)
        {
            NativeDrawFocusRect(Hdc, rectangle.Left, rectangle.Top, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// Converts width and height to the exclusive right and bottom edges the native RECT
        /// expects; for example, x 10 and width 5 give right 15.
        /// </summary>
        private static void NativeDrawFocusRect(IntPtr Hdc, int x, int y, int width, int height)
        {
            NativeMethods.RECT rect = new NativeMethods.RECT(x, y, x + width, y + height);
            UnsafeNativeMethods.DrawFocusRect(Hdc, ref rect);
        }

        /// <summary>
        /// Maps a PatternStyle to a new PatternBrush, fills the area with it in foreColor and
        /// backColor, and disposes the brush. None uses the 50 percent pattern. A value outside the
        /// listed cases throws InvalidEnumArgumentException before any brush is created, so nothing
        /// is drawn or left to dispose.
        /// </summary>
        public static void FillHatchRectangle(IntPtr Hdc, PatternStyle style, int x, int y, int width, int height, Color foreColor, Color backColor)
        {
            PatternBrush patternBrush;

            switch (style)
            {
                case PatternStyle.None:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent50Pattern);
                    }
                    break;
                case PatternStyle.Horizontal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.HorizontalPattern);
                    }
                    break;
                case PatternStyle.BackwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.BackwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.DarkDownwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DarkDownwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.DarkHorizontal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DarkHorizontalPattern);
                    }
                    break;
                case PatternStyle.DarkUpwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DarkUpwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.DarkVertical:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DarkVerticalPattern);
                    }
                    break;
                case PatternStyle.DashedDownwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DarkDownwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.DashedHorizontal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DarkHorizontalPattern);
                    }
                    break;
                case PatternStyle.DashedUpwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DashedUpwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.DashedVertical:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DashedVerticalPattern);
                    }
                    break;
                case PatternStyle.DiagonalBrick:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DiagonalBrickPattern);
                    }
                    break;
                case PatternStyle.DiagonalCross:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DiagonalCrossPattern);
                    }
                    break;
                case PatternStyle.Divot:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DivotPattern);
                    }
                    break;
                case PatternStyle.DottedDiamond:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DottedDiamondPattern);
                    }
                    break;
                case PatternStyle.DottedGrid:
                    {
                        patternBrush = new PatternBrush(PatternBrush.DottedGridPattern);
                    }
                    break;
                case PatternStyle.ForwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.ForwordDiagonalPattern);
                    }
                    break;
                case PatternStyle.HorizontalBrick:
                    {
                        patternBrush = new PatternBrush(PatternBrush.HorizontalBrickPattern);
                    }
                    break;
                case PatternStyle.LargeCheckerBoard:
                    {
                        patternBrush = new PatternBrush(PatternBrush.LargeCheckerBoardPattern);
                    }
                    break;
                case PatternStyle.LargeConfetti:
                    {
                        patternBrush = new PatternBrush(PatternBrush.LargeConfettiPattern);
                    }
                    break;
                case PatternStyle.LargeGrid:
                    {
                        patternBrush = new PatternBrush(PatternBrush.LargeGridPattern);
                    }
                    break;
                case PatternStyle.LightDownwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.LightDownwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.LightHorizontal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.LightHorizontalPattern);
                    }
                    break;
                case PatternStyle.LightUpwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.LightUpwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.LightVertical:
                    {
                        patternBrush = new PatternBrush(PatternBrush.LightVerticalPattern);
                    }
                    break;
                case PatternStyle.NarrowHorizontal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.NarrowHorizontalPattern);
                    }
                    break;
                case PatternStyle.NarrowVertical:
                    {
                        patternBrush = new PatternBrush(PatternBrush.NarrowVerticalPattern);
                    }
                    break;
                case PatternStyle.OutlinedDiamond:
                    {
                        patternBrush = new PatternBrush(PatternBrush.OutlinedDiamondPattern);
                    }
                    break;
                case PatternStyle.Percent05:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent5Pattern);
                    }
                    break;
                case PatternStyle.Percent10:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent10Pattern);
                    }
                    break;
                case PatternStyle.Percent20:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent20Pattern);
                    }
                    break;
                case PatternStyle.Percent30:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent30Pattern);
                    }
                    break;
                case PatternStyle.Percent40:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent40Pattern);
                    }
                    break;
                case PatternStyle.Percent50:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent50Pattern);
                    }
                    break;
                case PatternStyle.Percent60:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent60Pattern);
                    }
                    break;
                case PatternStyle.Percent70:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent70Pattern);
                    }
                    break;
                case PatternStyle.Percent80:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent80Pattern);
                    }
                    break;
                case PatternStyle.Percent90:
                    {
                        patternBrush = new PatternBrush(PatternBrush.Percent90Pattern);
                    }
                    break;
                case PatternStyle.Plaid:
                    {
                        patternBrush = new PatternBrush(PatternBrush.PlaidPattern);
                    }
                    break;
                case PatternStyle.Shingle:
                    {
                        patternBrush = new PatternBrush(PatternBrush.ShinglePattern);
                    }
                    break;
                case PatternStyle.SmallCheckerBoard:
                    {
                        patternBrush = new PatternBrush(PatternBrush.SmallCheckerBoardPattern);
                    }
                    break;
                case PatternStyle.SmallConfetti:
                    {
                        patternBrush = new PatternBrush(PatternBrush.SmallConfettiPattern);
                    }
                    break;
                case PatternStyle.SmallGrid:
                    {
                        patternBrush = new PatternBrush(PatternBrush.SmallGridPattern);
                    }
                    break;
                case PatternStyle.SolidDiamond:
                    {
                        patternBrush = new PatternBrush(PatternBrush.SolidDiamondPattern);
                    }
                    break;
                case PatternStyle.Sphere:
                    {
                        patternBrush = new PatternBrush(PatternBrush.SpherePattern);
                    }
                    break;
                case PatternStyle.Trellis:
                    {
                        patternBrush = new PatternBrush(PatternBrush.TrellisPattern);
                    }
                    break;
                case PatternStyle.Vertical:
                    {
                        patternBrush = new PatternBrush(PatternBrush.VerticalPattern);
                    }
                    break;
                case PatternStyle.Wave:
                    {
                        patternBrush = new PatternBrush(PatternBrush.WavePattern);
                    }
                    break;
                case PatternStyle.Weave:
                    {
                        patternBrush = new PatternBrush(PatternBrush.WeavePattern);
                    }
                    break;
                case PatternStyle.WideDownwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.WideDownwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.WideUpwardDiagonal:
                    {
                        patternBrush = new PatternBrush(PatternBrush.WideUpwardDiagonalPattern);
                    }
                    break;
                case PatternStyle.ZigZag:
                    {
                        patternBrush = new PatternBrush(PatternBrush.ZigZagPattern);
                    }
                    break;
                default:
                    throw new InvalidEnumArgumentException("style", (int)style, typeof(PatternStyle));
            }
            // paint with brush
            FillHatchRectangle(Hdc, patternBrush, x, y, width, height, foreColor, backColor);
            // cleanup
            patternBrush.Dispose();
        }

        /// <summary>
        /// Rectangle overload; it forwards the rectangle's position and size to the coordinate
        /// version unchanged.
        /// </summary>
        public static void FillHatchRectangle(IntPtr Hdc, PatternBrush brush, Rectangle rectangle, Color foreColor, Color backColor)
        {
            FillHatchRectangle(Hdc, brush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height, foreColor, backColor);
        }

        /// <summary>
        /// A pattern brush takes its two colours from the DC's text and background colours, so both
        /// are set from foreColor and backColor for the fill. They are then restored in reverse
        /// order, and finally the previously selected object is selected back.
        /// </summary>
        public static void FillHatchRectangle(IntPtr Hdc, PatternBrush brush, int x, int y, int width, int height, Color foreColor, Color backColor)
        {
            // The previous object is kept for the final SelectObject. FillRectangle below selects
            // and restores the same brush again, which leaves this selection in place.
            IntPtr objOld = SelectObject(Hdc, brush.Handle);

            int oldColor = UnsafeNativeMethods.SetTextColor(Hdc, ColorTranslator.ToWin32(foreColor));
            int oldBkColor = UnsafeNativeMethods.SetBkColor(Hdc, ColorTranslator.ToWin32(backColor));


            FillRectangle(Hdc, brush, x, y, width, height);

            UnsafeNativeMethods.SetBkColor(Hdc, oldBkColor);
            UnsafeNativeMethods.SetTextColor(Hdc, oldColor);

            SelectObject(Hdc, objOld);
        }

        /// <summary>
        /// Fills the rectangle with a native two-vertex gradient from startColor at the top-left
        /// corner to endColor at the bottom-right corner. The gradient runs top to bottom when
        /// verticalDirection is true and left to right otherwise.
        /// </summary>
        public static void FillRectangle(IntPtr Hdc, Color startColor, Color endColor, Rectangle rectangle, bool verticalDirection)
        {
            NativeMethods.TRIVERTEX[] vert = new NativeMethods.TRIVERTEX[2];
            // TRIVERTEX channels are 16 bits wide, so each 8-bit channel is shifted into the high
            // byte; for example, 255 becomes 0xFF00. The short cast keeps that bit pattern even
            // though the value reads as negative.
            vert[0] = new NativeMethods.TRIVERTEX(rectangle.X, rectangle.Y, (short)(startColor.R << 8),
                (short)(startColor.G << 8), (short)(startColor.B << 8), (short)(startColor.A << 8));
            vert[1] = new NativeMethods.TRIVERTEX(rectangle.Right, rectangle.Bottom, (short)(endColor.R << 8),
                (short)(endColor.G << 8), (short)(endColor.B << 8), (short)(endColor.A << 8));

            // A single gradient rectangle, with vertex 0 as the upper-left corner and vertex 1 as
            // the lower-right corner.
            NativeMethods.GRADIENT_RECT[] gradient_rect = new NativeMethods.GRADIENT_RECT[] {
				new NativeMethods.GRADIENT_RECT(0,1)
			};

            UnsafeNativeMethods.GradientFill(Hdc, vert, 2, gradient_rect, 1,
                                 verticalDirection ? UnsafeNativeMethods.GRADIENT_FILL_V : UnsafeNativeMethods.GRADIENT_FILL_H);
        }

        /// <summary>
        /// Wraps the colour in a temporary solid brush, fills with it and disposes it, leaving the
        /// DC's selected brush as it was.
        /// </summary>
        public static void FillRectangle(IntPtr Hdc, Color color, Rectangle rectangle)
        {
            GdiObject obj = new SolidBrush(color);
            FillRectangle(Hdc, obj, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            obj.Dispose();
        }

        public static void FillRectangle(IntPtr Hdc, Color color, int x, int y, int width, int height)
        {
            GdiObject obj = new SolidBrush(color);
            FillRectangle(Hdc, obj, x, y, width, height);
            obj.Dispose();
        }

        public static void FillRectangle(IntPtr Hdc, GdiObject gdiBrush, Rectangle rectangle)
        {
            FillRectangle(Hdc, gdiBrush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
        }

        /// <summary>
        /// PatBlt with PATCOPY paints the area with whatever brush is selected. The brush is
        /// therefore selected first and the previous one restored afterwards. Width and height are
        /// the painted size in pixels.
        /// </summary>
        public static void FillRectangle(IntPtr Hdc, GdiObject gdiBrush, int x, int y, int width, int height)
        {
            IntPtr oldBrush = SelectObject(Hdc, gdiBrush.Handle);

            UnsafeNativeMethods.PatBlt(Hdc, x, y, width, height, UnsafeNativeMethods.PATCOPY);

            SelectObject(Hdc, oldBrush);
        }

        /// <summary>
        /// Thin wrapper around the native call. It returns the previously selected object of the
        /// same kind, which callers hand back here to restore the DC.
        /// </summary>
        public static IntPtr SelectObject(IntPtr Hdc, IntPtr gdiObject)
        {
            return UnsafeNativeMethods.SelectObject(Hdc, gdiObject);
        }

        /// <summary>
        /// Draws a one-pixel border whose colour follows the active visual style. When a theme is
        /// active and the control is enabled, the theme file name and colour scheme pick a fixed
        /// colour; any other scheme or theme falls back to ActiveCaption. Without a theme, enabled
        /// borders use ActiveCaption and disabled ones use InactiveBorder. A disabled control never
        /// gets a theme colour.
        /// </summary>
        public static void DrawCustomXpEdges(IntPtr Hdc, Rectangle rectangle, bool enabled)
        {
            Color color;
            if (XPTheme.IsActive & enabled)
            {
                // Both casings of the file name are tested because string.Contains compares
                // case-sensitively.
                if (XPTheme.ThemeName.Contains("Luna.msstyles") || XPTheme.ThemeName.Contains("luna.msstyles"))
                {
                    if (XPTheme.ColorSchemeName == "NormalColor")
                    {
                        color = Color.FromArgb(127, 157, 185);
                    }
                    else if (XPTheme.ColorSchemeName == "HomeStead")
                    {
                        color = Color.FromArgb(164, 185, 127);
                    }
                    else if (XPTheme.ColorSchemeName == "Metallic")
                    {
                        color = Color.FromArgb(127, 157, 185);
                    }
                    else
                    {
                        color = SystemColors.ActiveCaption;
                    }
                }
                else if (XPTheme.ThemeName.Contains("Aero.msstyles") || XPTheme.ThemeName.Contains("aero.msstyles"))
                {
                    if (XPTheme.ColorSchemeName == "NormalColor")
                    {
                        color = Color.FromArgb(130, 135, 144);
                    }
                    else
                    {
                        color = SystemColors.ActiveCaption;
                    }
                }
                else
                {
                    color = SystemColors.ActiveCaption;
                }

            }
            else
            {
                color = enabled ? SystemColors.ActiveCaption : SystemColors.InactiveBorder;
            }

            // FixedSingle routes to DrawRectangle, so the border covers the rectangle's outermost
            // row and column of pixels.
            DrawEdges(Hdc, rectangle, BorderStyle.FixedSingle, color);
        }

        /// <summary>
        /// Draws a filled triangle one pixel line at a time, depth + 1 lines in all. For depth 2
        /// and Left, the columns at x, x + 1 and x + 2 are 1, 3 and 5 pixels tall, so the tip
        /// points left and the shape fits a 3 by 5 box with its corner at (x, y). A negative depth
        /// draws nothing, and depth 0 draws one pixel.
        /// </summary>
        private static void DrawArrowHead(Graphics graphics, int x, int y, int depth, int direction, Color color)
        {
            if (depth < 0)
            {
                return;
            }
            // The direction index is shifted left by 8 bits to line up with the SymbolDirection
            // values. An index that matches none of the four cases draws nothing.
            SymbolDirection symbol = (SymbolDirection)(direction << 8);

            switch (symbol)
            {
                case SymbolDirection.Left:
                    for (int i = 0; i <= depth; ++i)
                    {
                        graphics.FillRectangle(new SolidBrush(color), new Rectangle(x + i, y + depth - i, 1, (i + i + 1)));
                    }
                    break;
                case SymbolDirection.Up:
                    for (int i = 0; i <= depth; ++i)
                    {
                        graphics.FillRectangle(new SolidBrush(color), new Rectangle(x + depth - i, y + i, (i + i + 1), 1));
                    }
                    break;
                case SymbolDirection.Right:
                    for (int i = 0; i <= depth; ++i)
                    {
                        graphics.FillRectangle(new SolidBrush(color), new Rectangle(x + depth - i, y + depth - i, 1, (i + i + 1)));
                    }
                    break;
                case SymbolDirection.Down:
                    for (int i = 0; i <= depth; ++i)
                    {
                        graphics.FillRectangle(new SolidBrush(color), new Rectangle(x + i, y + i, depth + depth - i - i + 1, 1));
                    }
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// Draws straight lines of length 2 * depth + 1 from (x, y), horizontal when topBottom is
        /// true and vertical otherwise. Type 0 draws one line, types 1 and 2 each add a second
        /// line, and any other type draws nothing. A depth of zero or less returns before the pen
        /// is created.
        /// </summary>
        private static void DrawArrowLine(Graphics graphics, int x, int y, int depth, int type, bool topBottom, Color color)
        {
            if (depth <= 0)
            {
                return;
            }
            // For example, depth 3 gives a length of 7.
            int length = (depth << 1) + 1;
            SolidPen pen = new SolidPen(color);

            switch (type)
            {
                case 0:
                    if (topBottom)
                    {
                        graphics.DrawLine(pen, new Point(x, y), new Point(x + length, y));
                    }
                    else
                    {
                        graphics.DrawLine(pen, new Point(x, y), new Point(x, y + length));
                    }
                    break;
                case 1:
                    if (topBottom)
                    {
                        graphics.DrawLine(pen, new Point(x, y), new Point(x + length, y));
                        graphics.DrawLine(pen, new Point(x, y), new Point(x + length, y + 2));
                    }
                    else
                    {
                        graphics.DrawLine(pen, new Point(x, y), new Point(x, y + length));
                        graphics.DrawLine(pen, new Point(x + 2, y), new Point(x + 2, y + length));
                    }
                    break;
                case 2:
                    if (topBottom)
                    {
                        graphics.DrawLine(pen, new Point(x, y), new Point(x + length, y));
                        graphics.DrawLine(pen, new Point(x, y + 1), new Point(x + length, y + 1));
                    }
                    else
                    {
                        graphics.DrawLine(pen, new Point(x, y), new Point(x, y + length));
                        graphics.DrawLine(pen, new Point(x + 1, y), new Point(x + 1, y + length));
                    }
                    break;
                default:
                    break;
            }

            pen.Dispose();
        }

        /// <summary>
        /// FixedSingle draws a one-pixel frame in color. Fixed3D ignores color and draws two nested
        /// bevels from system colours: the outer one has ControlDark at top-left and
        /// ControlLightLight at bottom-right, and the inner one sits one pixel inside it. Any other
        /// style draws nothing.
        /// </summary>
        public static void DrawEdges(IntPtr Hdc, Rectangle rectangle, BorderStyle style, Color color)
        {
            if (style == BorderStyle.FixedSingle)
            {
                DrawRectangle(Hdc, color, rectangle);
            }
            else if (style == BorderStyle.Fixed3D)
            {
                DrawBorder3D(Hdc, SystemColors.ControlDark, SystemColors.ControlLightLight, rectangle);
                rectangle.Inflate(-1, -1);
                // In high contrast the inner bottom-right edge also uses ControlDarkDark, which
                // turns the inner bevel into a flat dark frame.
                DrawBorder3D(Hdc, SystemColors.ControlDarkDark, SystemInformation.HighContrast ? SystemColors.ControlDarkDark : SystemColors.Control, rectangle);
            }
        }

        #region Border 3D

        /// <summary>
        /// Wraps both colours in temporary solid brushes. The first colour paints the top and left
        /// edges and the second paints the right and bottom edges.
        /// </summary>
        public static void DrawBorder3D(IntPtr Hdc, Color lightColor, Color shadeColor, Rectangle rectangle)
        {
            Brush lightGdiBrush = new SolidBrush(lightColor);
            Brush shadeGdiBrush = new SolidBrush(shadeColor);
            DrawBorder3D(Hdc, lightGdiBrush, shadeGdiBrush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            lightGdiBrush.Dispose();
            shadeGdiBrush.Dispose();
        }

        #endregion


        /// <summary>
        /// Like the DrawEdges overload above, except that the Fixed3D bevel comes from color
        /// through ColorData, with color used as both fore and back colour. Raised puts ColorData's
        /// Light on the top-left and its Shade on the bottom-right, and sunken swaps them.
        /// ColorData.Calculate decides which tones Light and Shade end up holding.
        /// </summary>
        public static void DrawEdges(IntPtr Hdc, bool isRaised, Rectangle rectangle, BorderStyle style, Color color)
        {
            if (style == BorderStyle.FixedSingle)
            {
                DrawRectangle(Hdc, color, rectangle);
            }
            else if (style == BorderStyle.Fixed3D)
            {
                ColorData colorData = new ColorData(color, color);
                Brush light = new SolidBrush(colorData.Light);
                Brush shade = new SolidBrush(colorData.Shade);

                if (isRaised)
                {
                    DrawBorder3D(Hdc, light, shade, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                }
                else
                {
                    DrawBorder3D(Hdc, shade, light, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
                }
                light.Dispose();
                shade.Dispose();
            }
        }

        /// <summary>
        /// Paints a one-pixel bevel with four PatBlt strips. Width and height drop by one first so
        /// the right and bottom edges land on the last column and row. For a 10 by 5 rectangle, the
        /// top edge covers 9 pixels and the left edge 4. The right edge at x + 9 covers 4 and the
        /// bottom edge at y + 4 covers all 10. The shade therefore owns the top-right and
        /// bottom-left corners.
        /// </summary>
        public static void DrawBorder3D(IntPtr Hdc, Brush light, Brush shade, int x, int y, int width, int height)
        {
            IntPtr hdc = Hdc;
            width -= 1;
            height -= 1;

            // draw the light edge
            IntPtr oldBrush = UnsafeNativeMethods.SelectObject(Hdc, light.Handle);
            UnsafeNativeMethods.PatBlt(hdc, x, y, width, 1, UnsafeNativeMethods.PATCOPY);
            UnsafeNativeMethods.PatBlt(hdc, x, y, 1, height, UnsafeNativeMethods.PATCOPY);

            // the shade for bottom and right
            UnsafeNativeMethods.SelectObject(Hdc, shade.Handle);
            UnsafeNativeMethods.PatBlt(hdc, x + width, y, 1, height, UnsafeNativeMethods.PATCOPY);
            UnsafeNativeMethods.PatBlt(hdc, x, y + height, width + 1, 1, UnsafeNativeMethods.PATCOPY);

            // Restores the brush that was current before the light brush was selected. The shade
            // selection in between is simply replaced.
            UnsafeNativeMethods.SelectObject(Hdc, oldBrush);
        }

        public static void DrawRectangle(IntPtr Hdc, Color color, Rectangle rectangle)
        {
            SolidBrush gdiBrush = new SolidBrush(color);
            DrawRectangle(Hdc, gdiBrush, rectangle.X, rectangle.Y, rectangle.Width, rectangle.Height);
            gdiBrush.Dispose();
        }

        /// <summary>
        /// Uses the same four strips as DrawBorder3D with a single brush, giving a closed one-pixel
        /// frame exactly inside the rectangle.
        /// </summary>
        public static void DrawRectangle(IntPtr Hdc, Brush gdiBrush, int x, int y, int width, int height)
        {
            IntPtr hdc = Hdc;
            width -= 1;
            height -= 1;

            IntPtr oldBrush = UnsafeNativeMethods.SelectObject(Hdc, gdiBrush.Handle);

            UnsafeNativeMethods.PatBlt(hdc, x, y, width, 1, UnsafeNativeMethods.PATCOPY);
            UnsafeNativeMethods.PatBlt(hdc, x, y, 1, height, UnsafeNativeMethods.PATCOPY);
            UnsafeNativeMethods.PatBlt(hdc, x + width, y, 1, height, UnsafeNativeMethods.PATCOPY);
            UnsafeNativeMethods.PatBlt(hdc, x, y + height, width + 1, 1, UnsafeNativeMethods.PATCOPY);

            UnsafeNativeMethods.SelectObject(Hdc, oldBrush);
        }

        #region DoubleArrow

        /// <summary>
        /// Empty rectangles draw nothing. When the button is pushed, not inactive and not Flat, the
        /// glyph moves one pixel right and down so it looks pressed.
        /// </summary>
        public static void DrawDoubleArrow(Graphics graphics, FlatStyle style, Rectangle rectangle, ButtonState state, SymbolDirection buttonSymbols, Color arrowColor)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return;
            }
            bool fInactive = (state & ButtonState.Inactive) != 0;
            bool isPressed = (state & ButtonState.Pushed) == ButtonState.Pushed;

            Rectangle rect = rectangle;

            // if we are pressed, let's offset it.
            if ((style != FlatStyle.Flat && !fInactive) && isPressed)
            {
                rect.Offset(1, 1);
            }
            DrawStaticDoubleArrow(graphics, style, rect, state, buttonSymbols, arrowColor);
        }

        private static void DrawStaticDoubleArrow(Graphics graphics, FlatStyle style, Rectangle rectangle, ButtonState state, SymbolDirection buttonSymbols, Color arrowColor)
        {
            // Throws for a null graphics before any drawing resources are created.
            if (graphics == null)
            {
                throw new ArgumentNullException("graphics");
            }

            bool horizontalArrow;
            bool reverse;
            int i;

            float arrowPenSize = 1.0f;

            // Only the bits covered by SymbolDirection.Down are compared, so other flags in
            // buttonSymbols do not affect the choice. Up and the fallback keep the table's Y
            // order, while Right and Down mirror it. Right and the fallback use the transposed
            // layout.
            if ((buttonSymbols & SymbolDirection.Down) == SymbolDirection.Right)
            {
                horizontalArrow = false;
                reverse = false;
            }
            else if ((buttonSymbols & SymbolDirection.Down) == SymbolDirection.Up)
            {
                horizontalArrow = true;
                reverse = true;
            }
            else if ((buttonSymbols & SymbolDirection.Down) == SymbolDirection.Down)
            {
                horizontalArrow = true;
                reverse = false;
            }
            else
            {
                horizontalArrow = false;
                reverse = true;
            }

            // Read below as 13 (X, Y) pairs in an unscaled grid of 7 columns by 8 rows; inRegion
            // holds the second stroke.
            int[] outRegion = {
				0,3, 1,3, 1,2, 2,2, 2,1, 3,1, 3,0, 3,1, 4,1, 4,2, 5,2, 5,3, 6,3
			};

            int[] inRegion = {
				0,7, 1,7, 1,6, 2,6, 2,5, 3,5, 3,4, 3,5, 4,5, 4,6, 5,6, 5,7, 6,7
			};

            Point[] pointsOut = new Point[13];
            Point[] pointsIn = new Point[13];

            i = 0;
            pointsOut[0].X = outRegion[i++]; pointsOut[0].Y = outRegion[i++];
            pointsOut[1].X = outRegion[i++]; pointsOut[1].Y = outRegion[i++];
            pointsOut[2].X = outRegion[i++]; pointsOut[2].Y = outRegion[i++];
            pointsOut[3].X = outRegion[i++]; pointsOut[3].Y = outRegion[i++];
            pointsOut[4].X = outRegion[i++]; pointsOut[4].Y = outRegion[i++];
            pointsOut[5].X = outRegion[i++]; pointsOut[5].Y = outRegion[i++];
            pointsOut[6].X = outRegion[i++]; pointsOut[6].Y = outRegion[i++];
            pointsOut[7].X = outRegion[i++]; pointsOut[7].Y = outRegion[i++];
            pointsOut[8].X = outRegion[i++]; pointsOut[8].Y = outRegion[i++];
            pointsOut[9].X = outRegion[i++]; pointsOut[9].Y = outRegion[i++];
            pointsOut[10].X = outRegion[i++]; pointsOut[10].Y = outRegion[i++];
            pointsOut[11].X = outRegion[i++]; pointsOut[11].Y = outRegion[i++];
            pointsOut[12].X = outRegion[i++]; pointsOut[12].Y = outRegion[i++];

            i = 0;
            pointsIn[0].X = inRegion[i++]; pointsIn[0].Y = inRegion[i++];
            pointsIn[1].X = inRegion[i++]; pointsIn[1].Y = inRegion[i++];
            pointsIn[2].X = inRegion[i++]; pointsIn[2].Y = inRegion[i++];
            pointsIn[3].X = inRegion[i++]; pointsIn[3].Y = inRegion[i++];
            pointsIn[4].X = inRegion[i++]; pointsIn[4].Y = inRegion[i++];
            pointsIn[5].X = inRegion[i++]; pointsIn[5].Y = inRegion[i++];
            pointsIn[6].X = inRegion[i++]; pointsIn[6].Y = inRegion[i++];
            pointsIn[7].X = inRegion[i++]; pointsIn[7].Y = inRegion[i++];
            pointsIn[8].X = inRegion[i++]; pointsIn[8].Y = inRegion[i++];
            pointsIn[9].X = inRegion[i++]; pointsIn[9].Y = inRegion[i++];
            pointsIn[10].X = inRegion[i++]; pointsIn[10].Y = inRegion[i++];
            pointsIn[11].X = inRegion[i++]; pointsIn[11].Y = inRegion[i++];
            pointsIn[12].X = inRegion[i++]; pointsIn[12].Y = inRegion[i++];

            // Mirrors the points vertically inside the 8-row grid with Y' = 7 - Y; for example, Y
            // 0 becomes 7 and Y 3 becomes 4.
            if (!reverse)
            {
                for (i = 0; i < 13; ++i)
                {
                    pointsOut[i].Y = 7 - pointsOut[i].Y;
                    pointsIn[i].Y = 7 - pointsIn[i].Y;

                }
            }
            // Swaps X and Y so the same shape runs along the other axis, inside an 8 by 7 grid.
            if (!horizontalArrow)
            {
                for (i = 0; i < 13; ++i)
                {
                    int temp;
                    temp = pointsOut[i].X;
                    pointsOut[i].X = pointsOut[i].Y;
                    pointsOut[i].Y = temp;

                    temp = pointsIn[i].X;
                    pointsIn[i].X = pointsIn[i].Y;
                    pointsIn[i].Y = temp;
                }
            }

            // Centres the grid in the rectangle by integer division. For a 20-pixel-wide rectangle
            // at Left 0, where ScaleX(7) returns 7, marginLeft is (20 - 7) / 2 = 6.
            int marginLeft = (rectangle.Left + ((rectangle.Width - DpiHelper.ScaleX(horizontalArrow ? 7 : 8)) / 2));
            int marginTop = (rectangle.Top + ((rectangle.Height - DpiHelper.ScaleY(horizontalArrow ? 8 : 7)) / 2));

            // Each grid offset is scaled on its own and added to the centred origin, so the glyph
            // grows with the DPI factor.
            for (i = 0; i < 13; ++i)
            {
                pointsOut[i].X = marginLeft + DpiHelper.ScaleX(pointsOut[i].X);
                pointsOut[i].Y = marginTop + DpiHelper.ScaleY(pointsOut[i].Y);
                pointsIn[i].X = marginLeft + DpiHelper.ScaleX(pointsIn[i].X);
                pointsIn[i].Y = marginTop + DpiHelper.ScaleY(pointsIn[i].Y);
            }

            // A GDI+ Graphics on the same DC handle draws the strokes. It is disposed at the end,
            // just before the pen.
            System.Drawing.Graphics gp = System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
            System.Drawing.Pen arrowPen = new System.Drawing.Pen(arrowColor, arrowPenSize);

            // When scaling is needed, each stroke is drawn as one polyline through its first,
            // middle and last points with a widened pen. Otherwise the 12 short segments of each
            // stroke are drawn one by one.
            if (DpiHelper.IsScalingRequired)
            {
                arrowPen.Width = DpiHelper.ScaleX(arrowPen.Width);

                gp.DrawLines(arrowPen, new System.Drawing.Point[] { 
					new Point(pointsOut[0].X, pointsOut[0].Y),
					new Point(pointsOut[6].X, pointsOut[6].Y),
					new Point(pointsOut[12].X, pointsOut[12].Y)
				});
                gp.DrawLines(arrowPen, new System.Drawing.Point[] { 
					new Point(pointsIn[0].X, pointsIn[0].Y),
					new Point(pointsIn[6].X, pointsIn[6].Y),
					new Point(pointsIn[12].X, pointsIn[12].Y)
				});
            }

            else
            {
                for (i = 1; i < 13; ++i)
                {
                    gp.DrawLine(arrowPen, new System.Drawing.Point(pointsOut[i - 1].X, pointsOut[i - 1].Y), new System.Drawing.Point(pointsOut[i].X, pointsOut[i].Y));
                    gp.DrawLine(arrowPen, new System.Drawing.Point(pointsIn[i - 1].X, pointsIn[i - 1].Y), new System.Drawing.Point(pointsIn[i].X, pointsIn[i].Y));
                }
            }
            gp.Dispose();
            arrowPen.Dispose();
        }

        /// <summary>
        /// When direction is -1, the method only reports the size. Otherwise it draws two arrow
        /// heads of depth baseSize / 2 - 1 and returns Size.Empty. The second head is shifted by
        /// depth + 1, downward for odd directions and rightward for even ones. For baseSize 9, the
        /// reported size is 8 by 7 and the depth is 3, so the second head starts 4 pixels further
        /// on.
        /// </summary>
        public static Size DoubleArrow(Graphics graphics, int x, int y, int baseSize, int direction, Color color, bool drawDisabled)
        {
            if (direction == -1)
            {
                // just return the size
                return new Size(((baseSize >> 1) + 1 - 1) << 1, (baseSize - 2));
            }

            int depth = (baseSize >> 1) - 1;

            bool horizontal = ((direction % 2) != 0);

            // The disabled look comes from a white copy one pixel right and down. It is drawn
            // before the coloured head so the coloured one sits on top.
            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, depth, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, depth, direction, color);

            if (horizontal)
            {
                y += depth + 1;
            }
            else
            {
                x += depth + 1;
            }

            if (drawDisabled)
            {
                DrawArrowHead(graphics, x + 1, y + 1, depth, direction, Color.White);
            }
            DrawArrowHead(graphics, x, y, depth, direction, color);

            return Size.Empty;
        }

        #endregion

        #region Drawing String

        /// <summary>
        /// Draws one line of text aligned inside rectangle with the given effect. The measured size
        /// drives the alignment. The DC's clip is narrowed to rectangle for the call and restored
        /// afterwards, so text longer than the rectangle is cut at its edges. The transparent
        /// background mode set here stays on the DC after the call.
        /// </summary>
        public static void DrawStringSingleLine(IntPtr Hdc, string s, Font font, Rectangle rectangle, AlignHorizontal alignH, AlignVertical alignV, TextEffect effect, Color color)
        {
            // notes:
            // rectangle.Location is the origin of clipping region.

            // get drawing point
            Size size = MeasureStringSingleLine(s, font);

            // don't draw empty string
            if (size.IsEmpty)
            {
                return;
            }

            // apply the background in transparent to draw it correctly on the background image.
            UnsafeNativeMethods.SetBkMode(Hdc, UnsafeNativeMethods.TRANSPARENT);

            // Align returns the offset of the text box relative to the rectangle's origin, which
            // is why rectangle.X and rectangle.Y are added when drawing.
            Point point = Alignmentor.Align(rectangle.Size, size, GrapeCity.Win.Views.Drawing.TextRenderHelper.GetContentAlignment((HorizontalAlignment)alignH, (VerticalAlignment)alignV));

            // clip the drawing area
            IntPtr oldClip = GetClipHandle(Hdc);
            // The saved clip is taken before intersecting, so narrowing here cannot affect what
            // SetClipHandle restores.
            SetClip(Hdc, rectangle, CombineMode.Intersect);

            DrawStringSingleLineAtPoint(Hdc, s, font, rectangle.X + point.X, rectangle.Y + point.Y, (int)effect, color);

            // SetClipHandle selects the saved region back and deletes the copy. A zero handle from
            // GetClipHandle means there was no clip, and the DC returns to unclipped.
            SetClipHandle(Hdc, oldClip);
        }

        #endregion

        #endregion

        /// <summary>
        /// Created lazily from JapaneseCalendar, so the first access also builds the era table and
        /// its shortcuts.
        /// </summary>
        public static DateTimeCultureInfo DateTimeCultureInfo
        {
            get
            {
                if (_dateTimeCultureInfo == null)
                {
                    // create Japanese calendar culture info
                    _dateTimeCultureInfo = new DateTimeCultureInfo(JapaneseCalendar);
                }
                return _dateTimeCultureInfo;
            }
        }

        /// <summary>
        /// Returns the shortcut strings recorded for eraInfo when the calendar was built. It
        /// returns null for a null era or for an era that is not a key. The array returned is the
        /// stored one itself.
        /// </summary>
        public static string[] GetEraShortcuts(EraInfo eraInfo)
        {
            if (eraInfo == null)
            {
                return null;
            }
            string[] shortcuts;
            if (_eraShortcuts.TryGetValue(eraInfo, out shortcuts))
            {
                return shortcuts;
            }
            return null;
        }

        /// <summary>
        /// Built once. When JapaneseEras.IsValid holds, each era runs from its start date to one
        /// tick before the next era starts. The last era gets a bounded span computed below.
        /// Otherwise a default JapaneseCalendarEx is created. The shortcut map is cleared first and
        /// refilled from JapaneseEras.Shortcuts.
        /// </summary>
        public static JapaneseCalendarEx JapaneseCalendar
        {
            get
            {
                if (_japaneseCalendar == null)
                {
                    _eraShortcuts.Clear();
                    if (JapaneseEras.IsValid)
                    {
                        // Era count. It sizes the EraInfo array, and the era at index count - 1 is
                        // handled separately after the loop.
                        int lastEraIndex = JapaneseEras.EraCount;
                        // Each earlier era's span in years is compared with this floor of 99, so
                        // the final era gets at least 99 years unless the year-9999 cap below
                        // shortens it.
                        int maxYearCount = 99;
                        EraInfo[] erasInfo = new EraInfo[lastEraIndex];
                        DateTime[] startDates = JapaneseEras.StartDates;
                        for (int i = 0; i < lastEraIndex - 1; i++)
                        {
                            // Rebuilding the date from year, month and day drops any time of day,
                            // so each era starts at midnight.
                            DateTime startDate = new DateTime(startDates[i].Year, startDates[i].Month, startDates[i].Day);
                            // Ending one tick before the next start makes neighbouring eras meet
                            // without overlap: an era ends at 23:59:59.9999999 of the day before
                            // the next era begins.
                            DateTime endDate = new DateTime(startDates[i + 1].Year, startDates[i + 1].Month, startDates[i + 1].Day).AddTicks(-1);
                            EraInfo eraInfo = new EraInfo(i + 1, startDate, endDate, JapaneseEras.Names[i], JapaneseEras.Abbreviations[i], JapaneseEras.Symbols[i], JapaneseEras.Symbols[i]);
                            erasInfo[i] = eraInfo;
                            _eraShortcuts.Add(eraInfo, JapaneseEras.Shortcuts[i]);
                            // Counts the calendar years touched, both ends included; an era from
                            // year S to year S + 63 counts as 64.
                            int count = endDate.Year - startDate.Year + 1;
                            if (count > maxYearCount)
                            {
                                maxYearCount = count;
                            }
                        }

                        // calculate max years in last era.
                        maxYearCount = Convert.ToInt32(new string('9', maxYearCount.ToString(CultureInfo.CurrentCulture).Length), CultureInfo.CurrentCulture);
                        // Japanese calendar supports 1868 -  9999
                        if (maxYearCount + startDates[lastEraIndex - 1].Year - 1 > DateTime.MaxValue.Year)
                        {
                            maxYearCount = DateTime.MaxValue.Year - startDates[lastEraIndex - 1].Year + 1;
                        }
                        DateTime lastEraStartDate = startDates[lastEraIndex - 1];
                        DateTime lastEraEndDate = DateTime.MaxValue;
                        // When the span ends exactly in year 9999, the end stays
                        // DateTime.MaxValue. Otherwise the end is one tick before 1 January of
                        // start year + count, which is the last instant of year start + count - 1.
                        if (lastEraStartDate.Year + maxYearCount - 1 != DateTime.MaxValue.Year)
                        {
                            lastEraEndDate = new DateTime(lastEraStartDate.Year + maxYearCount, DateTime.MinValue.Month, DateTime.MinValue.Day).AddTicks(-1);
                        }
                        EraInfo lastEraInfo = new EraInfo(lastEraIndex, lastEraStartDate, lastEraEndDate, JapaneseEras.Names[lastEraIndex - 1], JapaneseEras.Abbreviations[lastEraIndex - 1], JapaneseEras.Symbols[lastEraIndex - 1], JapaneseEras.Symbols[lastEraIndex - 1]);
                        erasInfo[lastEraIndex - 1] = lastEraInfo;
                        // The last era's shortcuts are stored like the others, so GetEraShortcuts
                        // covers every era built here.
                        _eraShortcuts.Add(lastEraInfo, JapaneseEras.Shortcuts[lastEraIndex - 1]);

                        _japaneseCalendar = new JapaneseCalendarEx(erasInfo);
                    }
                    else
                    {
                        // it's to support compatibility.
                        _japaneseCalendar = new JapaneseCalendarEx();
                    }
                }
                return _japaneseCalendar;
            }
        }

        /// <summary>
        /// Gives the largest number of digits an era year can need, never less than 2. Only eras
        /// that overlap the calendar's supported range count, each measured as end year minus start
        /// year; an era spanning 998 years gives 3 digits. The result is computed once and then
        /// cached.
        /// </summary>
        public static int MaxEraYearDigit
        {
            get
            {
                if (_maxEraYearDigit == -1)
                {
                    _maxEraYearDigit = 2;
                    // Reading JapaneseCalendar here builds the calendar first if it does not exist
                    // yet.
                    foreach (EraInfo info in CalendarHelper.JapaneseCalendar.ErasInfo)
                    {
                        if (info.StartTime <= CalendarHelper.JapaneseCalendar.MaxSupportedDateTime
                            && info.EndTime >= CalendarHelper.JapaneseCalendar.MinSupportedDateTime)
                        {
                            int length = (info.EndTime.Year - info.StartTime.Year).ToString(CultureInfo.CurrentCulture).Length;
                            if (length > _maxEraYearDigit)
                            {
                                _maxEraYearDigit = length;
                            }
                        }
                    }
                }
                return _maxEraYearDigit;
            }
        }

#region GetDateTimeString

        /// <summary>
        /// 指定した <see cref="DateTime" />型を文字列に変換します。
        /// </summary>
        /// <remarks>ToString()で文字列変換できない場合は、不変カルチャで再チャレンジします。</remarks>
        public static string GetDateTimeString(DateTime dateTime)
        {
            string value = string.Empty;
            // Any exception from formatting with the current culture leads to the invariant
            // culture's default format. One example is a date outside the range of the culture's
            // calendar.
            try
            {
                value = dateTime.ToString();
            }
            catch
            {
                value = dateTime.ToString(DateTimeFormatInfo.InvariantInfo);
            }
            return value;
        }

        /// <summary>
        /// 指定した <see cref="DateTime" />型およびフォーマットを文字列に変換します。
        /// </summary>
        /// <remarks>ToString()で文字列変換できない場合は、不変カルチャで再チャレンジします。</remarks>
        public static string GetDateTimeString(DateTime dateTime, string format)
        {
            string value = string.Empty;
            // On any exception, the result is the invariant culture's default pattern; format is
            // not passed to that fallback.
            try
            {
                value = dateTime.ToString(format);
            }
            catch
            {
                value = dateTime.ToString(DateTimeFormatInfo.InvariantInfo);
            }
            return value;
        }

#endregion

        /// <summary>
        /// Shared instance created with the class; every caller gets the same object.
        /// </summary>
        public static GregorianCalendarEx GregorianCalendar
        {
            get
            {
                return _gregorianCalendar;
            }
        }

#region Transfer Enum

        /// <summary>
        /// Maps the five framework text effects one-to-one onto the InputMan enum. Any other value
        /// throws InvalidEnumArgumentException naming textEffect.
        /// </summary>
        public static TextEffect TransferTextEffectFromFrameworkToInput(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect textEffect)
        {
            switch (textEffect)
            {
                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Flat:
                    return TextEffect.Flat;
                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Inset:
                    return TextEffect.Inset;
                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.InsetLite:
                    return TextEffect.InsetLite;
                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Raised:
                    return TextEffect.Raised;
                case GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.RaisedLite:
                    return TextEffect.RaisedLite;
                default:
                    throw new InvalidEnumArgumentException("textEffect", (int)textEffect, typeof(GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect));
            }
        }

        /// <summary>
        /// Reverses the mapping above for the same five values. Any other value throws the same
        /// exception, typed with the InputMan enum.
        /// </summary>
        public static GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect TransferTextEffectFromInputToFramework(TextEffect textEffect)
        {
            switch (textEffect)
            {
                case TextEffect.Flat:
                    return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Flat;
                case TextEffect.Inset:
                    return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Inset;
                case TextEffect.InsetLite:
                    return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.InsetLite;
                case TextEffect.Raised:
                    return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.Raised;
                case TextEffect.RaisedLite:
                    return GrapeCity.Framework.Spread.InputMan.CellType.Drawing.Renders.TextEffect.RaisedLite;
                default:
                    throw new InvalidEnumArgumentException("textEffect", (int)textEffect, typeof(TextEffect));
            }
        }

#endregion

        #region Clip

        /// <summary>
        /// Returns a copy of the DC's current clip region, which the caller owns and passes to
        /// SetClipHandle, or zero when no clip is set.
        /// </summary>
        private static IntPtr GetClipHandle(IntPtr Hdc)
        {
            // GetClipRgn needs an existing region to copy into. When the DC has no clip, that
            // region is released and a null handle is returned, so no clip is reselected.
            IntPtr oldClip = UnsafeNativeMethods.CreateRectRgn(0, 0, 0, 0);
            // Only a result of 0, meaning no clip, releases the region. Any other result returns
            // the region handle to the caller.
            if (UnsafeNativeMethods.GetClipRgn(Hdc, oldClip) == 0)
            {
                UnsafeNativeMethods.DeleteObject(oldClip);
                oldClip = IntPtr.Zero;
            }
            return oldClip;
        }

        /// <summary>
        /// Selects value as the clip, which copies it into the DC, and then deletes the caller's
        /// region. With a zero handle the clip is removed.
        /// </summary>
        private static void SetClipHandle(IntPtr Hdc, IntPtr value)
        {
            UnsafeNativeMethods.SelectClipRgn(Hdc, value);
            UnsafeNativeMethods.DeleteObject(value);
        }

        /// <summary>
        /// Combines rectangle with the DC's clip. Intersect and Exclude change the clip in place
        /// and return at once. The other modes build a temporary region, combine it through
        /// ExtSelectClipRgn, which copies it, and delete it afterwards. Any other mode leaves the
        /// clip unchanged.
        /// </summary>
        public static void SetClip(IntPtr Hdc, Rectangle rectangle, CombineMode combineMode)
        {
            IntPtr newClip = IntPtr.Zero;
            IntPtr hdc = Hdc;

            switch (combineMode)
            {
                case CombineMode.Intersect:
                    UnsafeNativeMethods.IntersectClipRect(hdc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    return;
                case CombineMode.Complement:
                    // XOR with the rectangle followed by intersecting with it leaves the part of
                    // the rectangle outside the old clip: (old XOR R) AND R equals R minus old.
                    newClip = UnsafeNativeMethods.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    UnsafeNativeMethods.ExtSelectClipRgn(hdc, newClip, UnsafeNativeMethods.RGN_XOR);
                    UnsafeNativeMethods.IntersectClipRect(hdc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    break;
                case CombineMode.Exclude:
                    UnsafeNativeMethods.ExcludeClipRect(hdc, rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    return;
                case CombineMode.Union:
                    newClip = UnsafeNativeMethods.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    UnsafeNativeMethods.ExtSelectClipRgn(hdc, newClip, UnsafeNativeMethods.RGN_OR);
                    break;
                case CombineMode.Xor:
                    newClip = UnsafeNativeMethods.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    UnsafeNativeMethods.ExtSelectClipRgn(hdc, newClip, UnsafeNativeMethods.RGN_XOR);
                    break;
                case CombineMode.Replace:
                    newClip = UnsafeNativeMethods.CreateRectRgn(rectangle.Left, rectangle.Top, rectangle.Right, rectangle.Bottom);
                    UnsafeNativeMethods.ExtSelectClipRgn(hdc, newClip, UnsafeNativeMethods.RGN_COPY);
                    break;
                default:
                    break;
            }

            // Only the modes that created a temporary region reach this point with a handle to
            // free.
            if (newClip != IntPtr.Zero)
            {
                UnsafeNativeMethods.DeleteObject(newClip);
            }
        }





        #endregion

        #region Single line GDI+ drawing

        /// <summary>
        /// Measures with the shared default DC. The font is selected, the extent read, and the
        /// previous font put back, so the shared DC keeps its own font for other callers.
        /// </summary>
        public static Size MeasureStringSingleLine(string s, Font font)
        {
            DeviceContext lastDC = Graphics.Default.DeviceContext;
            IntPtr lastHFONT=lastDC.SelectObject(font.Handle);
            Size size=lastDC.TextExtent(s);
            lastDC.SelectObject(lastHFONT);
            return size;
        }

		/// <summary>
		/// System.Drawing font overload; the size comes from a MeasuredTextSizeCache built for this
		/// string and font.
		/// </summary>
		public static Size MeasureStringSingleLine(string s, System.Drawing.Font font)
		{
			return new MeasuredTextSizeCache( s, font ).Size;
		}
		
		/// <summary>
		/// Measures with whatever font is already selected in hdc. A null s throws at s.Length
		/// before the native call.
		/// </summary>
		private static Size NativeGetTextExtent(IntPtr hdc, string s)
        {
            Size stringSize = new Size(0, 0);
            UnsafeNativeMethods.GetTextExtentPoint32(hdc, s, s.Length, ref stringSize);
            return stringSize;
        }

        #endregion

        #region DrawString (mixed-mode)

        /// <summary>
        /// Null or empty strings return before the font is selected. Otherwise the text is drawn at
        /// (x, y) with white as the highlight and gray as the shadow, and the previous font is
        /// selected back.
        /// </summary>
        public static void DrawStringSingleLineAtPoint(IntPtr Hdc, string s, Font font, int x, int y, int effect, Color color)
        {
            if (s == null || s.Length == 0)
            {
                return;
            }

            IntPtr hfontOld = UnsafeNativeMethods.SelectObject(Hdc, font.Handle);
            NativeTextOut(Hdc, x, y, s, s.Length, effect, color, Color.White, Color.Gray);
            UnsafeNativeMethods.SelectObject(Hdc, hfontOld);
        }


        /// <summary>
        /// Draws up to three passes: offset highlight or shadow copies one pixel away, then the
        /// main colour last, on top. Inset puts light at +1, +1 and shade at -1, -1, and Raised
        /// swaps the two. The Lite effects draw only one offset copy. An effect value outside the
        /// five cases draws nothing.
        /// </summary>
        private static void NativeTextOut(IntPtr hdc, int x, int y, string s, int length, int effect, Color color, Color lightColor, Color shadeColor)
        {
            // SetTextColor returns the previous colour, which is captured here and restored after
            // the passes. The black set by this call is replaced in every listed branch before any
            // text is drawn.
            int oldTextColor = UnsafeNativeMethods.SetTextColor(hdc, 0);
            int light = ColorTranslator.ToWin32(lightColor);
            int shade = ColorTranslator.ToWin32(shadeColor);
            int saveColorref = ColorTranslator.ToWin32(color);

            switch ((TextEffect)effect)
            {
                case TextEffect.Flat:
                    UnsafeNativeMethods.SetTextColor(hdc, saveColorref);
                    NativeTextOut(hdc, x, y, s);
                    break;

                case TextEffect.Inset:
                    UnsafeNativeMethods.SetTextColor(hdc, light);
                    NativeTextOut(hdc, x + 1, y + 1, s);
                    UnsafeNativeMethods.SetTextColor(hdc, shade);
                    NativeTextOut(hdc, x - 1, y - 1, s);
                    UnsafeNativeMethods.SetTextColor(hdc, saveColorref);
                    NativeTextOut(hdc, x, y, s);
                    break;

                case TextEffect.Raised:
                    UnsafeNativeMethods.SetTextColor(hdc, shade);
                    NativeTextOut(hdc, x + 1, y + 1, s);
                    UnsafeNativeMethods.SetTextColor(hdc, light);
                    NativeTextOut(hdc, x - 1, y - 1, s);
                    UnsafeNativeMethods.SetTextColor(hdc, saveColorref);
                    NativeTextOut(hdc, x, y, s);
                    break;

                case TextEffect.InsetLite:
                    UnsafeNativeMethods.SetTextColor(hdc, light);
                    NativeTextOut(hdc, x + 1, y + 1, s);
                    UnsafeNativeMethods.SetTextColor(hdc, saveColorref);
                    NativeTextOut(hdc, x, y, s);
                    break;

                case TextEffect.RaisedLite:
                    UnsafeNativeMethods.SetTextColor(hdc, light);
                    NativeTextOut(hdc, x - 1, y - 1, s);
                    UnsafeNativeMethods.SetTextColor(hdc, saveColorref);
                    NativeTextOut(hdc, x, y, s);
                    break;
            }

            UnsafeNativeMethods.SetTextColor(hdc, oldTextColor);
        }

        /// <summary>
        /// Draws the whole string at (x, y) with the DC's current font, text colour and background
        /// mode.
        /// </summary>
        private static void NativeTextOut(IntPtr hdc, int x, int y, string s)
        {
            UnsafeNativeMethods.TextOut(hdc, x, y, s, s.Length);
        }

    #endregion

        #region Zoom

        /// <summary>
        /// Draws the zoom-in glyph: a larger outlined square at the bottom-right and a smaller one
        /// at the top-left, inside a box centred in rectangle and clipped to it. Empty rectangles
        /// draw nothing, and a disabled glyph uses GrayText instead of foreColor.
        /// </summary>
        public static void DrawZoomIn(Graphics graphics, Rectangle rectangle, Color foreColor, ButtonState state, bool enabled)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return;
            }

            Color color = foreColor;

            if (!enabled)
            {
                color = SystemColors.GrayText;
            }

            // The box corner is the centre minus ScaleX(4) + 1. Where ScaleX(4) returns 4, a 20 by
            // 20 rectangle at the origin gives a corner at (5, 5) and a 9 by 9 box.
            Point leftTop = rectangle.Location;
            leftTop.Offset(rectangle.Width / 2, rectangle.Height / 2);
            leftTop.Offset(-(DpiHelper.ScaleX(4) + 1), -(DpiHelper.ScaleY(4) + 1));

            // if necessary, the button area might be shrunk.
            Rectangle margin = new Rectangle(leftTop, new Size(DpiHelper.ScaleX(4) * 2 + 1, DpiHelper.ScaleY(4) * 2 + 1));
            Rectangle intersection = rectangle;
            // Intersecting keeps the glyph inside rectangle when the rectangle is smaller than the
            // box.
            intersection.Intersect(margin);

            // The clip is read through the DeviceContext here and assigned back at the end,
            // undoing both SetClip and the GDI+ exclusion.
            IntPtr oldClip = graphics.DeviceContext.ClippingRegion;
            graphics.SetClip(intersection, CombineMode.Intersect);

            // draw arrows!
            int straightArrowWidth = DpiHelper.ScaleY(5);
            int bentArrowWidth = DpiHelper.ScaleY(7);
            int penSize = 1;
            Rectangle straightArrow = new Rectangle(margin.X, margin.Y, straightArrowWidth, straightArrowWidth);
            // The larger square sits flush with the box's far corner, with the smaller one at its
            // origin.
            Rectangle bentArrow = new Rectangle(margin.X + margin.Width - bentArrowWidth, margin.Y + margin.Width - bentArrowWidth, bentArrowWidth, bentArrowWidth);

            System.Drawing.Graphics gp = System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
            System.Drawing.Pen pen = new System.Drawing.Pen(color, penSize);

            // A GDI+ outline drawn with a 1-pixel pen covers one pixel more than the given size,
            // so penSize is subtracted to keep each square exactly its width.
            gp.DrawRectangle(pen, bentArrow.X, bentArrow.Y, bentArrowWidth - penSize, bentArrowWidth - penSize);
            // The larger square is drawn first and then excluded from the clip, so the smaller
            // square's lines stop where they would enter it.
            gp.ExcludeClip(bentArrow);
            gp.DrawRectangle(pen, straightArrow.X, straightArrow.Y, straightArrowWidth - penSize, straightArrowWidth - penSize);

            pen.Dispose();
            gp.Dispose();

            graphics.DeviceContext.ClippingRegion = oldClip;
        }

        /// <summary>
        /// Uses the same layout and clipping as DrawZoomIn with the squares' positions swapped. The
        /// smaller square at the bottom-right is drawn first and excluded, and then the larger one
        /// is drawn at the top-left.
        /// </summary>
        public static void DrawZoomOut(Graphics graphics, Rectangle rectangle, Color foreColor, ButtonState state, bool enabled)
        {
            if (rectangle.Width <= 0 || rectangle.Height <= 0)
            {
                return;
            }
            Color color = foreColor;

            if (!enabled)
            {
                color = SystemColors.GrayText;
            }

            Point leftTop = rectangle.Location;
            leftTop.Offset(rectangle.Width / 2, rectangle.Height / 2);
            leftTop.Offset(-(DpiHelper.ScaleX(4) + 1), -(DpiHelper.ScaleY(4) + 1));

            // if necessary, the button area might be shrunk.
            Rectangle margin = new Rectangle(leftTop, new Size(DpiHelper.ScaleX(4) * 2 + 1, DpiHelper.ScaleY(4) * 2 + 1));
            Rectangle intersection = rectangle;
            intersection.Intersect(margin);

            IntPtr oldClip = graphics.DeviceContext.ClippingRegion;
            graphics.SetClip(intersection, CombineMode.Intersect);

            // draw arrows!
            int straightArrowWidth = DpiHelper.ScaleY(5);
            int bentArrowWidth = DpiHelper.ScaleY(7);
            int penSize = 1;

            Rectangle straightArrow = new Rectangle(margin.X + margin.Width - straightArrowWidth, margin.Y + margin.Width - straightArrowWidth, straightArrowWidth, straightArrowWidth);
            Rectangle bentArrow = new Rectangle(margin.X, margin.Y, bentArrowWidth, bentArrowWidth);

            System.Drawing.Graphics gp = System.Drawing.Graphics.FromHdc(graphics.DeviceContext.Handle);
            System.Drawing.Pen pen = new System.Drawing.Pen(color, penSize);

            gp.DrawRectangle(pen, straightArrow.X, straightArrow.Y, straightArrowWidth - penSize, straightArrowWidth - penSize);
            gp.ExcludeClip(straightArrow);
            gp.DrawRectangle(pen, bentArrow.X, bentArrow.Y, bentArrowWidth - penSize, bentArrowWidth - penSize);

            pen.Dispose();
            gp.Dispose();

            graphics.DeviceContext.ClippingRegion = oldClip;
        }

        #endregion

        /// <summary>
        /// Inclusive range test that accepts the bounds in either order. When date1 is later than
        /// date2, it tests date2 &lt;= value &lt;= date1.
        /// </summary>
        public static bool IsInRange(DateTime value, DateTime date1, DateTime date2)
        {
            if (date1 > date2)
            {
                return (value >= date2 && value <= date1);
            }
            else
            {
                return (value >= date1 && value <= date2);
            }
        }

        /// <summary>
        /// Computes the Julian day number using a year that starts in March. January and February
        /// count as months 10 and 11 of the previous year, so a leap day falls at the end of that
        /// year. The century term adds 146097 days per 400 years, and the year term adds 1461 days
        /// per 4 years.
        /// </summary>
        public static long ToJulian(DateTime date)
        {
            int pmYear = date.Year;
            int pmMonth = date.Month;
            int day = Math.Min(DateTime.DaysInMonth(pmYear, pmMonth), date.Day);
            int century, year;

            if (pmMonth <= 2)
            {
                pmYear--;
            }
            // March becomes 0 and February becomes 11. (153 * m + 2) / 5 is then the number of
            // days before month m in the shifted year; January, month 10, gives 306.
            pmMonth += pmMonth > 2 ? -3 : 9;
            century = (int)(pmYear / 100);
            year = (int)(pmYear - century * 100);

            // Integer division keeps each term whole. For example, century 19 gives 146097 * 19 /
            // 4 = 693960, and year 99 gives 1461 * 99 / 4 = 36159.
            long julian = (146097 * century) / 4 + day +
                (1461 * year) / 4 + (int)(1721119.0 + (153 * pmMonth + 2) / 5);

            return julian;
        }

        #region Implementation

        /// <summary>
        /// Checks one registry era value after it is split on underscores. It needs at least four
        /// parts, a non-empty name and a non-empty short name. It also needs an abbreviation or a
        /// symbol, or, when both are empty, a name or short name longer than one character. Parts
        /// past the fourth are ignored.
        /// </summary>
        private static bool ValidString(string[] strArray)
        {
            if (strArray.Length < 4)
            {
                return false;
            }

            string name = strArray.GetValue(0).ToString();
            string shortName = strArray.GetValue(1).ToString();
            string abbreviation = strArray.GetValue(2).ToString();
            string symbol = strArray.GetValue(3).ToString();

            //[0] "名稱" [1] "簡稱" [2] "縮寫" [3] "符號"
            if (!String.IsNullOrEmpty(name) && !String.IsNullOrEmpty(shortName))
            {
                if (String.IsNullOrEmpty(abbreviation) && String.IsNullOrEmpty(symbol))
                {
                    if (name.Length > 1 || shortName.Length > 1)
                    {
                        return true;
                    }
                }
                else
                {
                    if (!String.IsNullOrEmpty(abbreviation) || !String.IsNullOrEmpty(symbol))
                    {
                        return true;
                    }
                }
            }
            return false;
        }



        /// <summary>
        /// Builds a Japanese calendar from the era entries under the local-machine Nls calendars
        /// key. It returns null when the key is missing or empty, or when any entry fails to parse
        /// or validate. Value names are "year month day" start dates, and the values are
        /// underscore-separated name, short name, abbreviation and symbol. The eras are sorted by
        /// start date, given the same span rules as JapaneseCalendar, and their shortcuts are added
        /// to the shared map.
        /// </summary>
        internal static JapaneseCalendarEx GetJapaneseCalendarFromRegedit()
        {
            RegistryKey regKey = Registry.LocalMachine.OpenSubKey(@"System\CurrentControlSet\Control\Nls\Calendars\Japanese\eras");
            if (regKey == null)
            {
                return null;
            }
            Dictionary<DateTime, string> eraDic = new Dictionary<DateTime, string>();
            List<DateTime> eraDateTimeList = new List<DateTime>();

            string[] names = regKey.GetValueNames();
            int lastEraIndex = names.Length;
            if (lastEraIndex == 0)
            {
                return null;
            }
            else
            {
                foreach (string key in names)
                {
                    // Each name must split into exactly three integers that form a real date. A
                    // month of 13, for example, makes TryParse fail, and then the whole read
                    // returns null.
                    string[] dateArray = key.Split(' ');
                    int year;
                    int month;
                    int day;
                    DateTime dateTime;
                    if (dateArray.Length == 3
                        && int.TryParse(dateArray.GetValue(0).ToString(), out year)
                        && int.TryParse(dateArray.GetValue(1).ToString(), out month)
                        && int.TryParse(dateArray.GetValue(2).ToString(), out day)
                        && DateTime.TryParse(year.ToString() + '-' + month.ToString() + '-' + day.ToString(),
                        DateTimeFormatInfo.InvariantInfo,
                        System.Globalization.DateTimeStyles.None,
                        out dateTime))
                    {
                        // Dictionary.Add throws if two names parse to the same start date.
                        eraDic.Add(dateTime, regKey.GetValue(key).ToString());
                        eraDateTimeList.Add(dateTime);
                    }
                    else
                    {
                        return null;
                    }
                }
                // Sorting sets the era order. Era numbers are positions in this sorted list,
                // starting at 1.
                eraDateTimeList.Sort();

                List<string> names_name = new List<string>();
                List<string> names_abbrName = new List<string>();
                List<string> names_abbreviation = new List<string>();
                List<string> names_symbol = new List<string>();

                // Holds the strings "1" up to the era count. An era whose symbol equals one of
                // them does not get the symbol as a second shortcut.
                List<string> shortcuts = new List<string>();
                for (int i = 1; i <= lastEraIndex; i++)
                {
                    shortcuts.Add(i.ToString());
                }

                foreach (DateTime key in eraDateTimeList)
                {
                    string value = eraDic[key];
                    string[] nameArray = value.Split('_');//[0] "名稱" [1] "簡稱" [2] "縮寫" [3] "符號"
                    if (ValidString(nameArray))
                    {
                        // A repeated full name rejects the whole registry set rather than skipping
                        // one era.
                        if (names_name.Contains(nameArray.GetValue(0).ToString()))
                        {
                            return null;
                        }
                        names_name.Add(nameArray.GetValue(0).ToString());
                        names_abbrName.Add(nameArray.GetValue(1).ToString());
                        names_abbreviation.Add(nameArray.GetValue(2).ToString());
                        names_symbol.Add(nameArray.GetValue(3).ToString());
                    }
                    else
                    {
                        return null;
                    }
                }
                EraInfo[] erasInfo = new EraInfo[lastEraIndex];
                int maxYearCount = 99;
                for (int i = 0; i < lastEraIndex - 1; i++)
                {
                    DateTime startDate = eraDateTimeList[i];
                    DateTime endDate = eraDateTimeList[i + 1].AddTicks(-1);
                    if (startDate > endDate)
                    {
                        return null;
                    }
                    EraInfo eraInfo = new EraInfo(i + 1, startDate, endDate, names_name[i], names_abbrName[i], names_abbreviation[i], names_symbol[i]);
                    erasInfo[i] = eraInfo;
                    // The third era with symbol "H" gets {"3", "H"}, while a third era whose
                    // symbol is "2" gets only {"3"}.
                    if (shortcuts.Contains(names_symbol[i]))
                    {
                        _eraShortcuts.Add(eraInfo, new string[] { (i + 1).ToString() });
                    }
                    else
                    {
                        _eraShortcuts.Add(eraInfo, new string[] { (i + 1).ToString(), names_symbol[i] });
                    }
                    int count = endDate.Year - startDate.Year + 1;
                    if (count > maxYearCount)
                    {
                        maxYearCount = count;
                    }
                }

                // calculate max years in last era.
                maxYearCount = Convert.ToInt32(new string('9', maxYearCount.ToString(CultureInfo.CurrentCulture).Length), CultureInfo.CurrentCulture);
                // Japanese calendar supports 1868 -  9999
                if (maxYearCount + eraDateTimeList[lastEraIndex - 1].Year - 1 > DateTime.MaxValue.Year)
                {
                    maxYearCount = DateTime.MaxValue.Year - eraDateTimeList[lastEraIndex - 1].Year + 1;
                }
                DateTime lastEraStartDate = eraDateTimeList[lastEraIndex - 1];
                DateTime lastEraEndDate = DateTime.MaxValue;
                if (lastEraStartDate.Year + maxYearCount - 1 != DateTime.MaxValue.Year)
                {
                    lastEraEndDate = new DateTime(lastEraStartDate.Year + maxYearCount, DateTime.MinValue.Month, DateTime.MinValue.Day).AddTicks(-1);
                }
                EraInfo lastEraInfo = new EraInfo(lastEraIndex, lastEraStartDate, lastEraEndDate, names_name[lastEraIndex - 1], names_abbrName[lastEraIndex - 1], names_abbreviation[lastEraIndex - 1], names_symbol[lastEraIndex - 1]);
                erasInfo[lastEraIndex - 1] = lastEraInfo;
                if (shortcuts.Contains(names_symbol[lastEraIndex - 1]))
                {
                    _eraShortcuts.Add(lastEraInfo, new string[] { lastEraIndex.ToString() });
                }
                else
                {
                    _eraShortcuts.Add(lastEraInfo, new string[] { lastEraIndex.ToString(), names_symbol[lastEraIndex - 1] });
                }

                return new JapaneseCalendarEx(erasInfo);
            }
        }


#endregion

        /// <summary>
        /// 色計算の共通処理を行います。
        /// </summary>
        [Serializable]
        internal sealed class ColorData : ICloneable
        {
            #region Color

            private Color _backColor;
            private Color _foreColor;
            /// <summary>
            /// Brightness threshold, on the 0 to 1 scale of GetBrightness. Below it, BackColor or
            /// Light counts as dark and its dimmed tone is brightened instead of darkened.
            /// </summary>
            private float _brightnessFactor = 0.5f;
            /// <summary>
            /// Used only when AutoColoring is false; +25 makes Light 1.25 times each BackColor
            /// channel.
            /// </summary>
            private int _lightPercent = 25;
            /// <summary>
            /// Used only when AutoColoring is false; -25 makes Shade 0.75 times BackColor, and
            /// DarkShade 1.2 times that factor, 0.9.
            /// </summary>
            private int _shadePercent = -25;

            /// <summary>
            /// The colours from here down are written by Calculate. Values set through their
            /// properties last only until the next Calculate.
            /// </summary>
            private Color _dimBackColor;
            private Color _contrastColor;
            private Color _shadeColor;
            private Color _darkShadeColor;
            private Color _lightColor;
            private Color _dimLightColor;
            private Color _frameColor;
            private Color _disabledColor;
            /// <summary>
            /// True takes system or ControlPaint colours; false uses LightPercent and ShadePercent.
            /// </summary>
            private bool _autoColoring = true;

            public static Color Invert(Color color)
            {
                return ColorTranslator.FromWin32(~ColorTranslator.ToWin32(color) & 0x00ffffff);
            }

            /// <summary>
            /// Keeps only the bits both COLORREFs share. Red 0x0000FF combined with white 0xFFFFFF
            /// stays red, while red combined with blue 0xFF0000 gives black.
            /// </summary>
            public static Color Merge(Color color1, Color color2)
            {
                return ColorTranslator.FromWin32(ColorTranslator.ToWin32(color1) & ColorTranslator.ToWin32(color2));
            }

            #endregion

            #region ctor

            /// <overloads>このクラスのインスタンスを初期化します。</overloads>
            /// <summary>
            /// 既定より初期化します。
            /// </summary>
            /// <remarks>
            /// コントロールのForeColor ControlText<see cref="SystemColors.ControlText" />, BackColor Control <see cref="SystemColors.Control" />で初期化され, AutoColoringもtrueになります。
            /// </remarks>
            public ColorData()
                : this(SystemColors.ControlText, SystemColors.Control, true)
            {
            }

            /// <overloads>このクラスのインスタンスを初期化します。</overloads>
            /// <summary>
            /// 指定した前景色および背景色に基づき初期化し、AutoColoringもtrueになります。
            /// </summary>
            /// <param name="foreColor">テキスト表示の色。</param>
            /// <param name="backColor">該当する領域内の背景再描画の色。</param>
            /// <remarks></remarks>
            public ColorData(Color foreColor, Color backColor)
                : this(foreColor, backColor, true)
            {
            }

            /// <overloads>このクラスのインスタンスを初期化します。</overloads>
            /// <summary>
            /// 指定した前景色、背景色およびAutoColoringに基づき初期化します。
            /// </summary>
            /// <param name="foreColor">テキスト表示の色。</param>
            /// <param name="backColor">該当する領域内の背景再描画の色。</param>
            /// <param name="autoColoring">切り替え互換かつテーマ対応する色かどうか指定する。</param>
            public ColorData(Color foreColor, Color backColor, bool autoColoring)
            {
                // The derived colours are computed once here. Later property changes take effect
                // only after Calculate is called again.
                this._foreColor = foreColor;
                this._backColor = backColor;
                this._autoColoring = autoColoring;

                Calculate();
            }

            #endregion

            #region Properties

            /// <summary>
            /// 背景色の明度のしきい値を取得または設定します。
            /// </summary>
            /// <remarks>DimBackColorとDimLightの算出に使用します。</remarks>
            public float BrightnessFactor
            {
                get { return this._brightnessFactor; }
                set { this._brightnessFactor = value; }
            }

            /// <summary>
            /// 背景色に対するDimLightの明度を取得または設定します。
            /// </summary>
            public int LightPercent
            {
                get { return this._lightPercent; }
                set { this._lightPercent = value; }
            }

            /// <summary>
            /// 背景色に対するDarkShadeの明るさを取得または設定します。
            /// </summary>
            public int ShadePercent
            {
                get { return this._shadePercent; }
                set { this._shadePercent = value; }
            }

            /// <summary>
            /// マーカーや境界線や枠の表示に使用される背景色の色を取得または設定します。
            /// </summary>
            /// <value>枠の表示に使用される背景色の色。</value>
            public Color BackColor
            {
                get { return this._backColor; }

                // Changing the background does not recompute Light, Shade or the dimmed tones;
                // Calculate must run afterwards.
                set { this._backColor = value; }
            }

            /// <summary>
            /// テキスト表示の色を取得または設定します。
            /// </summary>
            public Color ForeColor
            {
                get { return this._foreColor; }

                set { this._foreColor = value; }
            }

            /// <summary>
            /// 背景色で選択されたドロップダウンリストで表示される背景色の色を取得または設定します。
            /// </summary>
            public Color DimBackColor
            {
                get { return this._dimBackColor; }

                set { this._dimBackColor = value; }
            }

            /// <summary>
            /// 見えるコントロールの背景色に表示されるリストで取得または設定する背景色の色を表示します。
            /// </summary>
            public Color ContrastColor
            {
                get { return this._contrastColor; }

                set { this._contrastColor = value; }
            }

            /// <summary>
            /// 背景色で選択された影ドロップダウンリストで表示される背景色の色を取得または設定します。
            /// </summary>
            public Color Shade
            {
                get { return this._shadeColor; }

                set { this._shadeColor = value; }
            }

            /// <summary>
            /// 背景色で選択された詳しい影ドロップダウンリストで表示される背景色の色を取得または設定します。
            /// </summary>
            public Color DarkShade
            {
                get { return this._darkShadeColor; }

                set { this._darkShadeColor = value; }
            }

            /// <summary>
            /// 背景色で選択されたドロップダウンリストで表示される背景色の色を取得または設定します。
            /// </summary>
            public Color Light
            {
                get { return this._lightColor; }

                set { this._lightColor = value; }
            }

            /// <summary>
            /// Light に対する同系色を取得または設定します。
            /// </summary>
            public Color DimLight
            {
                get { return this._dimLightColor; }

                set { this._dimLightColor = value; }
            }

            /// <summary>
            /// 枠の描画に使用する色を取得または設定します。
            /// </summary>
            public Color FrameColor
            {
                get { return this._frameColor; }

                set { this._frameColor = value; }
            }

            /// <summary>
            /// コントロールが無効な場合の色を取得または設定します。
            /// </summary>
            public Color DisabledColor
            {
                get { return this._disabledColor; }

                set { this._disabledColor = value; }
            }

            /// <summary>
            /// 色を自動で計算するかどうか。
            /// </summary>
            /// <value>true:コントロールからの色です。false:比率に基づく色です。</value>
            public bool AutoColoring
            {
                get { return this._autoColoring; }

                set { this._autoColoring = value; }
            }

            #endregion
            #region Public Methods

            /// <summary>
            /// 表示をアップデートします。
            /// </summary>
            public void Calculate()
            {
                // Read once so every branch below sees the same high-contrast state.
                bool highContrast = SystemInformation.HighContrast;

                // FrameColor follows ForeColor on every recalculation.
                FrameColor = ForeColor;

                #region CompatibilityMode.Auto

                if (AutoColoring)
                {
                    // when AutoColoring then
                    AutoCalculation(highContrast);
                }
                else
                {
                    // unless AutoColoring then
                    PercentageCalculation();
                }

                #endregion

                // A light BackColor of (205, 205, 205) has brightness about 0.80, above 0.5, so it
                // is scaled by 0.9 to (184, 184, 184). A dark (40, 40, 40) is scaled by 1.2 to
                // (48, 48, 48) instead.
                float percentage = 0.9f;

                // <!-- DimBackColor --> CompatibilityModeに関わらず、背景の色のまま、同系色がDimBackColorとなる
                // 明度比較してBrightnessFactorよりも明るい場合にはDimLightBackColor必要
                if (BackColor.GetBrightness() < BrightnessFactor)
                {
                    percentage = 1.2f;
                }
                DimBackColor = Color.FromArgb(Adjust255(percentage, BackColor.R),
                                              Adjust255(percentage, BackColor.G), Adjust255(percentage, BackColor.B));

                // The same 0.9 or 1.2 choice is repeated for Light, so DimLight moves away from
                // Light in the direction that keeps it visible.
                percentage = 0.9f;
                if (Light.GetBrightness() < BrightnessFactor)
                {
                    percentage = 1.2f;
                }

                // <!-- DimLight --> CompatibilityModeに関わらず、背景の色のまま、同系色がDimLightとなる
                // 背景系の色と同じような方法で同系色を求めている
                DimLight = Color.FromArgb(Adjust255(percentage, Light.R), Adjust255(percentage, Light.G),
                                          Adjust255(percentage, Light.B));

                // In high contrast with the standard Control background, Light is replaced by its
                // dimmed tone.
                if (highContrast && BackColor == SystemColors.Control)
                {
                    Light = DimLight;
                }

                // highContrast 時、BackColor == window  && ForeColor == windowtext の組合わせにおいて、DisabledColor が windowtext となり同色となってしまう問題の暫定対応
                if (BackColor.GetBrightness() < BrightnessFactor)
                {
                    // On a dark background the contrast colour is the dimmed light tone; otherwise
                    // it is Shade.
                    ContrastColor = DimLight;
                }
                else
                {
                    ContrastColor = Shade;
                }
                // Disabled elements use Shade, whichever calculation produced it.
                DisabledColor = Shade;
            }

            #endregion

            /// <summary>
            /// オブジェクトのコピーを作成する
            /// </summary>
            /// <returns>オブジェクトのコピー</returns>
            public object Clone()
            {
                // Shallow copy. Every field is a Color, float, int or bool, so the copy holds its
                // own values.
                return this.MemberwiseClone();
            }

            #region パーセント計算関連

            /// <summary>
            /// With the default percentages, a BackColor channel of 100 gives Light 125, Shade 75
            /// and DarkShade 90. Channels that would pass 255 are clamped by Adjust255.
            /// </summary>
            private void PercentageCalculation()
            {
                float percentage = CalculatePercent(this.LightPercent);

                Light = Color.FromArgb(Adjust255(percentage, BackColor.R),
                                       Adjust255(percentage, BackColor.G), Adjust255(percentage, BackColor.B));
                percentage = CalculatePercent(this.ShadePercent);
                Shade = Color.FromArgb(Adjust255(percentage, BackColor.R),
                                       Adjust255(percentage, BackColor.G), Adjust255(percentage, BackColor.B));
                percentage *= 1.2f;
                DarkShade = Color.FromArgb(Adjust255(percentage, BackColor.R),
                                           Adjust255(percentage, BackColor.G), Adjust255(percentage, BackColor.B));
            }

            /// <summary>
            /// With the standard Control background, the system 3D colours are used directly and
            /// the method returns. Otherwise ControlPaint derives the tones from BackColor, and in
            /// high contrast DarkShade uses the LightLight tone instead of DarkDark.
            /// </summary>
            private void AutoCalculation(bool highContrast)
            {
                if (BackColor == SystemColors.Control)
                {
                    Shade = SystemColors.ControlDark;
                    DarkShade = SystemColors.ControlDarkDark;
                    Light = SystemColors.ControlLightLight;
                    return;
                }

                if (!highContrast)
                {
                    Shade = ControlPaint.Dark(BackColor);
                    DarkShade = ControlPaint.DarkDark(BackColor);
                    Light = ControlPaint.LightLight(BackColor);
                }
                else
                {
                    Shade = ControlPaint.Dark(BackColor);
                    DarkShade = ControlPaint.LightLight(BackColor);
                    Light = ControlPaint.LightLight(BackColor);
                }
            }

            #endregion

            #region AdjustColorFromPercent

            /// <summary>
            /// パーセント加算された色値が255を超えない制御。
            /// </summary>
            /// <param name="percentage">加算するパーセント</param>
            /// <param name="value">パーセント加算する色値</param>
            /// <returns>調整後の色値</returns>
            private int Adjust255(float percentage, int value)
            {
                // Truncates toward zero and clamps to 0 to 255. For example, 1.2 times 230 is 276
                // and becomes 255, and a negative factor gives 0.
                int result = (int)(percentage * value);
                return Math.Max(0, (result > 255 ? 255 : result));
            }

            /// <summary>
            /// 比率からパーセント値に変換する。
            /// </summary>
            /// <param name="value">ライトまたはシェイド比率。</param>
            /// <returns>パーセント値。</returns>
            /// <remarks>ライト計算の場合は、value/100 + 1 で計算して、シェイド計算の場合は、(100 - Math.Abs(value))/100 で計算します。</remarks>
            private float CalculatePercent(int value)
            {
                // -25 gives 0.75 and 25 gives 1.25. Zero takes the else branch and gives 1.0. -150
                // gives -0.5, which Adjust255 then clamps to 0.
                float result = 0.0f;
                if (value < 0)
                {
                    result = (100 - Math.Abs(value)) / 100.0f; // シェイドでは100から引くことで変換する
                }
                else
                {
                    result = (value / 100.0f) + 1; // パーセンテージで200+%はありえないので除算する
                }
                return result;
            }

            #endregion

        }
    }
}
