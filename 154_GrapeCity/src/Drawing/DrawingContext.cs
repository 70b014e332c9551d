/*
 * Declares the text-format flags and the drawing-surface contract through which shapes, borders,
 * form controls, icons, sparklines and text are drawn or measured. DrawingTextFormat flags go into
 * the string overloads of DrawText and MeasureText, where None and a rotation of 0 are the
 * defaults. The RichText overloads take the flags or a wordWrap bool, and the TextDocument
 * overloads take neither. Clipping works in pairs: IntersectClip returns an opaque object that is
 * handed back to RestoreClip.
 */
using GrapeCity.Spreadsheet;
using GrapeCity.Spreadsheet.Drawing;
using GrapeCity.Drawing.Effects;
using System;

namespace GrapeCity.Drawing
{
    /// <summary>
    /// Combine members with bitwise OR; for example, HorizontalCenter | VerticalCenter is 1 | 4 =
    /// 5. The members are not listed in numeric order, so read the values rather than the
    /// positions.
    /// </summary>
    [Flags]
    public enum DrawingTextFormat : long
    {
        None = 0,
        VerticalCenter = 0x00000004,
        Ellipsis = 0x00008000,
        Wrap = 0x00000020,
        HorizontalCenter = 0x00000001,
        HorizontalRight = 0x00000002,
        VerticalBottom = 0x00000008,
        /// <summary>
        /// The vertical-text, justify and distributed flags sit in bits 54 to 60, beyond the range
        /// of an int, which is why the enum is backed by long.
        /// </summary>
        VerticalText = 0x0080000000000000,
        VerticalJustify = 0x1000000000000000,
        VerticalDistributed = 0x0400000000000000,
        HorizontalJustify = 0x0100000000000000,
        HorizontalDistributed = 0x0200000000000000,
        EastAsianVerticalText = 0x0040000000000000
    }

    public interface IDrawingContext
    {
        bool Cacheable { get; set; }
        bool AntiAlias { get; set; }
        bool Stateless { get; set; }

        GrapeCity.Spreadsheet.Font DefaultFont { get; set; }
        void DrawOptionButton(Rectangle rect, Spreadsheet.FormControls.ControlState state, bool isChecked);
        void DrawRectangle(Brush brush, Pen pen, Rectangle rect);
        void DrawCheckBox(Rectangle rect, Spreadsheet.FormControls.ControlState controlState, Spreadsheet.FormControls.CheckState state);
        void DrawRoundedRectangle(Brush brush, Pen pen, Rectangle rect, double radiusX, double radiusY);
        void DrawEllipse(Brush brush, Pen pen, Point center, double radiusX, double radiusY);
        void DrawLine(Pen pen, Point point1, Point point2);
        void DrawLine(Pen pen, double x, double y, double x2, double y2);
        void DrawBorder(BorderLine borderLine, double x, double y, double x2, double y2);
        void DrawVisualShape(IVisualShape visualShape, Rectangle rect);
        void DrawEffects(IVisualShape visualElement, Rectangle rect);
        bool IsCompatible(IVisualShape visualElement, bool includedChildren);
        Rectangle MeasureVisualShape(IVisualShape visualShape);
        void DrawText(string value, GrapeCity.Spreadsheet.Font font, Rectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None, double rotation = 0.0);
        void DrawText(RichText richText, Rectangle rect, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None);
        void DrawText(TextDocument text, Rectangle rect);
        void DrawIcon(Spreadsheet.Drawing.BuiltInIcons builtInIcon, Rectangle rect, RectAlignment alignment, Spreadsheet.Imaging.Filters.Filter[] filters);
        ImageBrush DrawCamera(ICamera camera, int width = 0, int height = 0);
        void DrawSparkline(ISparkline sparkline, int x, int y, int width, int height);
        /// <summary>
        /// Dispose is a plain member here, and IDrawingContext does not extend IDisposable. A using
        /// statement cannot take the interface directly, so call Dispose explicitly.
        /// </summary>
        void Dispose();
        void DrawFocusRectangle(Rectangle rect);
        /// <summary>
        /// After drawing inside the narrowed clip, pass the returned object to RestoreClip to put
        /// the earlier clip back. The type of the object is left to the implementation.
        /// </summary>
        object IntersectClip(Rectangle clipBounds);
        void RestoreClip(object clipObj);

        bool IsPrinting { get; }
        bool IsMeasuring { get; }
        bool ShowColor { get; set; }
        double ZoomScale { get; }
        double DpiX { get; }
        double DpiY { get; }
        IWorkbook Workbook { get; }
        bool RightToLeft { get; set; }
        bool Effectless { get; set; }

        Size MeasureText(RichText richText, GrapeCity.Spreadsheet.Font baseFont, Size size, bool wordWrap);
        /// <summary>
        /// Here wrapByCharacter defaults to true, while the RichText overload instead takes a
        /// wordWrap flag that has no default.
        /// </summary>
        Size MeasureText(TextDocument text, TextFormat baseFormat, Size size, bool wrapByCharacter = true);
        Rectangle GetAutoMargins(GrapeCity.Spreadsheet.Font font);
        Size MeasureText(string str, GrapeCity.Spreadsheet.Font font, Size size, DrawingTextFormat drawingTextFormat = DrawingTextFormat.None, double rotation = 0.0);
        string GetAutoNumberFormatText(object value, double renderWidth, TextFormat textFormat);
        IVisualShape CreateVisualShape(IShape shape, Size paintSize);
        bool ShouldPaintChildren(IVisualShape geometryDrawing);

        bool RetainedGraphicsMode { get; }
        Brush GroupBrush { get; set; }
        bool SupportOutsetPen();
    }
}
