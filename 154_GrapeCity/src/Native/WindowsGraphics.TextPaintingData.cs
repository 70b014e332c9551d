using GrapeCity.Drawing;
using GrapeCity.Spreadsheet;

namespace GrapeCity.Native
{
    public partial class WindowsGraphics
    {
        /// <summary>
        /// What the text drawing and measuring methods need besides the text: the font (zoomed by
        /// the callers for the time of a call), the zoom, rotation (degrees, 255 vertical), the
        /// cell's padding (Left/Top/Right/Bottom around the text, Padding* the indent inside), the
        /// overflow and layout switches, and the height the last wrap measured (Height).
        /// </summary>
        public struct TextPaintingData
        {
            public Font Font;
            public Font OverrideFont;
            public double ZoomFactor;
            public int TextRotation;
            public bool IsGrayscale;
            public int Left;
            public int Top;
            public int Right;
            public int Bottom;
            public int PaddingLeft;
            public int PaddingTop;
            public int PaddingRight;
            public int PaddingBottom;
            public int TextPadding;
            public int BorderSize;
            public bool HorizontalOverflow;
            public bool VerticalOverflow;
            public bool IgnoreMultipleLinesIndent;
            public bool AutoFormatNumber;
            public object Value;
            public int Height;

            /// <summary>Left plus right padding.</summary>
            public int Horizontal => Left + Right;

            /// <summary>Top plus bottom padding.</summary>
            public int Vertical => Top + Bottom;

            public int PaddingHorizontal => PaddingLeft + PaddingRight;

            public int PaddingVertical => PaddingTop + PaddingBottom;

            /// <summary>
            /// Painting data for text in font on a drawing surface: the surface's zoom, no padding,
            /// no rotation.
            /// </summary>
            public static TextPaintingData Create(Workbook workbook, IDrawingContext context, ref Font font)
            {
                return new TextPaintingData
                {
                    Font = font,
                    ZoomFactor = context.ZoomScale,
                };
            }

            /// <summary>The layout rectangle less the padding around the text.</summary>
            public Rect GetContentRect(ref Rect layoutRect)
            {
                Rect rect = layoutRect;
                rect.LeftEdge += Left;
                rect.TopEdge += Top;
                rect.RightEdge -= Right;
                rect.BottomEdge -= Bottom;
                return rect;
            }

            /// <summary>
            /// The font to make the GDI font from: Font with a theme font (major/minor) resolved to
            /// the workbook theme's typeface.
            /// </summary>
            public Font ResolveFont(Workbook workbook, bool painting)
            {
                Font font = Font;
                if (font.ThemeFont != ThemeFont.None)
                {
                    workbook.Theme.GetRenderFont(workbook, ref font);
                }
                return font;
            }
        }
    }
}
